using UnityEngine;

/// <summary>
/// Draws, in the base editor, the zone seen from this object with a LineRenderer: rays spread over
/// the view angle up to the range, each stopped by the first obstacle, joined into an outline.
/// Under a turret it takes the turret's upgraded range and angle. The one under the teleport is
/// the shared instance: the spawn zone, shown while a gun is moved.
/// </summary>
public class FieldOfView : MonoBehaviour
{
	public static FieldOfView instance;

	const float stepAngle = 5f;

	[SerializeField] LineRenderer line;
	[SerializeField] float radius = 5f;
	/// <summary>The full width of the zone in degrees; 360 draws a closed ring.</summary>
	[SerializeField] float angle = 360f;
	[SerializeField] LayerMask obstacleMask;

	Turret turret;

	void Awake()
	{
		if (instance == null || GetComponentInParent<Teleport>() != null)
		{
			instance = this;
		}
		turret = GetComponentInParent<Turret>();
	}

	public void GetZone()
	{
		if (turret != null)
		{
			radius = turret.lenghtView;
			angle = turret.viewAngle;
		}
		Vector3 origin = transform.position;
		int rays = Mathf.Max(2, Mathf.CeilToInt(angle / stepAngle) + 1);
		// A cone starts and ends at the origin; a full ring closes on its own first point.
		int first = angle < 360f ? 1 : 0;
		line.positionCount = rays + 2 * first;
		if (first == 1)
		{
			line.SetPosition(0, origin);
			line.SetPosition(rays + 1, origin);
		}
		for (int i = 0; i < rays; i++)
		{
			Vector3 dir = Quaternion.Euler(0, transform.eulerAngles.y - angle / 2f + angle * i / (rays - 1), 0) * Vector3.forward;
			RaycastHit hit;
			line.SetPosition(first + i, Physics.Raycast(origin, dir, out hit, radius, obstacleMask) ? hit.point : origin + dir * radius);
		}
	}
}
