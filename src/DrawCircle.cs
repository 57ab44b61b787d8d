using UnityEngine;

/// <summary>
/// Draws the range circle of a pillar or a velcro trap with a LineRenderer, in world space around
/// this object, and draws it again where the object is moved to.
/// </summary>
public class DrawCircle : MonoBehaviour
{
	const int segments = 60;

	[SerializeField] LineRenderer line;

	float radius;
	Vector3 center;

	public void Set(float radius)
	{
		this.radius = radius;
		center = transform.position;
		line.positionCount = segments + 1;
		for (int i = 0; i <= segments; i++)
		{
			float a = i * 2f * Mathf.PI / segments;
			line.SetPosition(i, center + new Vector3(Mathf.Sin(a), 0, Mathf.Cos(a)) * radius);
		}
	}

	void LateUpdate()
	{
		if (radius > 0 && transform.position != center)
		{
			Set(radius);
		}
	}
}
