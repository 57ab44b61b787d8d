/*
 * A world-space button placed by SetStart that turns to face the given camera each frame. It shows
 * its image only while nothing blocks the line to the camera.
 */
using UnityEngine;

public class ButtonAttack : MonoBehaviour
{
	[HideInInspector]
	public string id;

	private Camera cam;

	[SerializeField]
	private GameObject img;

	public void SetStart(Transform parent, Vector3 pos, Camera _camera)
	{
		base.transform.SetParent(parent);
		base.transform.position = pos;
		cam = _camera;
	}

	public void Open()
	{
		print("Open");
	}

	private void Update()
	{
		// cam is null until SetStart runs.
		base.transform.LookAt(cam.transform.position);
		// Zeroes the roll so the button stays upright.
		base.transform.rotation = Quaternion.Euler(base.transform.eulerAngles.x, base.transform.eulerAngles.y, 0);
		// The line starts 0.1 units along forward, not at the button's own position.
		img.SetActive(!Physics.Linecast(base.transform.position + base.transform.forward * 0.1f, cam.transform.position));
	}
}
