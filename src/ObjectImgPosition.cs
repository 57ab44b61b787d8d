using UnityEngine;

/// <summary>
/// The base-editor overlay of a placeable object, on the hit-box child that taps select (the
/// object is its parent). It shows the footprint image, tinted by whether the current spot is valid,
/// and the guide line from a camera to the nearest wall. Its flags tell PositionObject which range
/// views to show and tell MaxRoom what the object counts against.
/// </summary>
public class ObjectImgPosition : MonoBehaviour
{
	/// <summary>A wall-mounted camera: it snaps to the nearest wall and counts against the camera limit.</summary>
	[Header("Kind")]
	public bool _camera;
	/// <summary>A weapon counted against the room limit.</summary>
	public bool limit;
	public bool barrel;
	/// <summary>Shows the shared FieldOfView zone while it is moved.</summary>
	public bool gun;
	/// <summary>Runs on power, so the generators' zones show while it is moved.</summary>
	public bool electro;
	/// <summary>Shows its own generator zone while it is moved.</summary>
	public bool generator;

	/// <summary>The hit-box collider that taps hit; the editor turns it on and off.</summary>
	[Header("Parts")]
	public Collider _meshBox;
	/// <summary>Its own view or fire zone, if it has one.</summary>
	public FieldOfView field;
	/// <summary>The point the wall rays of a camera start from.</summary>
	public Transform rayWall;
	[SerializeField] Renderer img;
	[SerializeField] LineRenderer line;
	[SerializeField] LayerMask layerWall;
	public Color _green = Color.green;
	public Color _red = Color.red;

	/// <summary>
	/// floor is the verdict of the probe under the object (PositionObject, CreateFurniture); saved
	/// tells whether the object may be left where it is, and gates OK, Save and Install.
	/// </summary>
	[HideInInspector] public bool floor = true;
	[HideInInspector] public bool saved = true;
	/// <summary>Set while a camera is dragged, so that it snaps to a wall on release.</summary>
	[HideInInspector] public bool posCamera;
	/// <summary>The wall points ahead, behind, right and left of rayWall.</summary>
	[HideInInspector] public Vector3 posWhite, posGreen, posBlue, posRed;

	bool active;

	void Awake()
	{
		img.enabled = false;
		line.enabled = false;
	}

	void Start()
	{
		ControlGame.instance.SetObjImgPos(this);
	}

	void OnDestroy()
	{
		if (ControlGame.instance != null)
		{
			ControlGame.instance.objsPos.Remove(this);
		}
	}

	/// <summary>
	/// While the object is moved or placed, its tint follows the floor probe: valid and green on
	/// the floor, invalid and red elsewhere.
	/// </summary>
	void Update()
	{
		if (active)
		{
			saved = floor;
			SetColor(saved ? _green : _red);
		}
	}

	/// <summary>
	/// The object is being moved or placed (true) or is left (false).
	/// </summary>
	public void Active(bool value)
	{
		active = value;
		img.enabled = value;
		if (!value)
		{
			line.enabled = false;
		}
	}

	/// <summary>
	/// Shows the footprints of the other objects while one is moved.
	/// </summary>
	public void ImgActive(bool value)
	{
		img.enabled = value || active;
	}

	/// <summary>
	/// The editor opens (true) or closes (false); outside it the overlay shows and follows nothing.
	/// </summary>
	public void Enable(bool value)
	{
		if (!value)
		{
			Active(false);
		}
		enabled = value;
	}

	public void SetColor(Color color)
	{
		img.material.color = color;
	}

	/// <summary>
	/// The guide line from the camera to the wall point it would snap to.
	/// </summary>
	public void SetLine(Vector3 point)
	{
		line.positionCount = 2;
		line.SetPosition(0, rayWall.position);
		line.SetPosition(1, point);
	}

	public void LineActive(bool value)
	{
		line.enabled = value;
	}

	/// <summary>
	/// Snaps a camera being placed onto the nearest wall, as PositionObject does on release: four
	/// rays from rayWall, and the object turns to face away from the wall it goes on. With no wall
	/// in reach it stays where it is.
	/// </summary>
	public void SetPosCamera()
	{
		Transform obj = transform.parent;
		Vector3[] dir = { rayWall.forward, -rayWall.forward, rayWall.right, -rayWall.right };
		float[] turn = { 0, 180, 90, -90 };
		Vector3[] pos = { posWhite, posGreen, posBlue, posRed };
		int side = -1;
		float best = 0;
		for (int i = 0; i < dir.Length; i++)
		{
			RaycastHit hit;
			if (Physics.Raycast(rayWall.position, dir[i], out hit, 2000, layerWall) && hit.collider.name == "Wall")
			{
				pos[i] = hit.point;
				float distance = (hit.point - obj.position).magnitude;
				if (side == -1 || distance < best)
				{
					side = i;
					best = distance;
				}
			}
		}
		posWhite = pos[0];
		posGreen = pos[1];
		posBlue = pos[2];
		posRed = pos[3];
		if (side != -1)
		{
			obj.rotation = Quaternion.Euler(0, obj.eulerAngles.y + turn[side], 0);
			obj.position = new Vector3(pos[side].x, 0, pos[side].z);
		}
	}
}
