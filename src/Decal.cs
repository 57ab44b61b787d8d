/*
 * Places a Projector-based graffiti decal on a floor or a wall and stores it in BaseSaveSystem
 * under keys ending with the GameObject's name. Set(type, id) builds a new decal: it registers
 * with DecalController, sizes the projector and box collider, faces down or toward the nearest
 * wall, gives it its own material copy with the decal sprite, and fits the far clip plane to the
 * surface. Set() rebuilds the same state from the saved keys. SetStartPos and GetStartPos take a
 * snapshot and restore it. Size and Rotation edit the decal. In the Game, TestBase and WatchBase
 * modes, the collider and the component are disabled.
 */
using System;
using UnityEngine;

public class Decal : MonoBehaviour
{
    private Projector projector;
    private BoxCollider boxCollider;

    [SerializeField]
    private LayerMask layerFloor;
    [SerializeField]
    private LayerMask layerWall;

    [SerializeField]
    private LayerMask ignoreFloor;
    [SerializeField]
    private LayerMask ignoreWall;
    [HideInInspector]
    public LayerMask currentLayer;

    private Type type;

    /// <summary>
    /// Snapshot taken by SetStartPos and restored by GetStartPos.
    /// </summary>
    private Vector3 startPos;
    private Quaternion startRot;

    private float startSize;
    private float startFarClip;

    private int materialType;

    [HideInInspector]
    public int idDecal;

    public enum Type 
    {
        Floor,
        Wall
    }

    /// <summary>
    /// Hit points and distances from the four horizontal rays in WallPosition; a distance is set to
    /// 200 when the ray hits something not named "Wall".
    /// </summary>
    private Vector3 posWhite;
    private Vector3 posGreen;
    private Vector3 posBlue;
    private Vector3 posRed;

    private float white;
    private float green;
    private float blue;
    private float red;

    public void Set(Type _type, int idDecal)
    {
        projector = GetComponent<Projector>();
        boxCollider = GetComponent<BoxCollider>();
        DecalController.instance.SetDecal(this);
        projector.orthographicSize = 1;
        // The collider is always 1.2 times the projector size wide and tall, and 0.2 deep; every
        // method that changes the size reapplies this.
        boxCollider.size = new Vector3(projector.orthographicSize * 1.2f, projector.orthographicSize * 1.2f, 0.2f);
        // Assigned before WallPosition runs, because WallPosition returns early unless the type is
        // Wall.
        type = _type;
        if (_type == Type.Floor)
        {
            // An x rotation of 90 points the projector straight down; the height is fixed at 1.55.
            transform.rotation = Quaternion.Euler(90, 0, 0);
            transform.position = new Vector3(transform.position.x, 1.55f, transform.position.z);
            projector.ignoreLayers = currentLayer = ignoreFloor;
            materialType = 0;
        }
        if (_type == Type.Wall)
        {
            transform.rotation = Quaternion.Euler(0, 0, 0);
            transform.position = new Vector3(transform.position.x, 1.55f, transform.position.z);
            WallPosition();
            projector.ignoreLayers = currentLayer = ignoreWall;
            materialType = 1;
        }

        // The shared material from matDecals is copied so that setting the texture affects only
        // this decal.
        Material newMaterial = Instantiate(DecalController.instance.matDecals[materialType]);
        newMaterial.SetTexture("_MainTex", RuntimeResources.assets["decal_base"].LoadAsset<Sprite>(idDecal.ToString()).texture);
        projector.material = newMaterial;

        RaycastHit hit;
        // Fits the projection to the floor below. For a floor at y = 0, the distance is 1.55, the
        // far clip is 1.65 and the collider centre is at z 1.45.
        if (Physics.Raycast(transform.position, -Vector3.up * 200f, out hit, 2000, layerFloor))
        {
            if (hit.collider.gameObject.CompareTag("Floor"))
            {
                projector.farClipPlane = Vector3.Distance(transform.position, hit.point) + 0.1f;
                boxCollider.center = new Vector3(0, 0, projector.farClipPlane - 0.2f);
            }
        }
        this.idDecal = idDecal;

        SetStartPos();

        if (ControlGame._typeGame == ControlGame.TypeGame.Game || ControlGame._typeGame == ControlGame.TypeGame.TestBase || ControlGame._typeGame == ControlGame.TypeGame.WatchBase)
        {
            boxCollider.enabled = false;
            this.enabled = false;
        }
    }

    public void Set()
    {
        projector = GetComponent<Projector>();
        boxCollider = GetComponent<BoxCollider>();
        // The GameObject's name is the key suffix, so the object must already carry the name it
        // was saved under.
        string id = gameObject.name;

        transform.position = BaseSaveSystem.BaseSave.GetPosition("GraffitiPosition" + id);
        // The rotation is saved as Euler angles by Save and turned back into a quaternion here.
        transform.rotation = Quaternion.Euler(BaseSaveSystem.BaseSave.GetPosition("GraffitiRotation" + id));
        projector.orthographicSize = BaseSaveSystem.BaseSave.GetFloat("GraffitiSize" + id);
        projector.farClipPlane = BaseSaveSystem.BaseSave.GetFloat("GraffitiFarClip" + id);
        idDecal = BaseSaveSystem.BaseSave.GetInt("GraffitiIdDecal" + id);
        boxCollider.size = new Vector3(projector.orthographicSize * 1.2f, projector.orthographicSize * 1.2f, 0.2f);

        materialType = BaseSaveSystem.BaseSave.GetInt("GraffitiMaterial" + id);
        Material newMaterial = Instantiate(DecalController.instance.matDecals[materialType]);
        newMaterial.SetTexture("_MainTex", RuntimeResources.assets["decal_base"].LoadAsset<Sprite>(idDecal.ToString()).texture);
        projector.material = newMaterial;

        // Stored as an int; the zeros written by Remove read back as Floor.
        type = (Type)BaseSaveSystem.BaseSave.GetInt("GraffitiType" + id);
        if (type == Type.Floor)
        {
            projector.ignoreLayers = currentLayer = ignoreFloor;
        }
        if (type == Type.Wall)
        {
            projector.ignoreLayers = currentLayer = ignoreWall;
        }
        // The collider centre is recomputed from the saved far clip instead of being stored.
        boxCollider.center = new Vector3(0, 0, projector.farClipPlane - 0.2f);

        SetStartPos();

        if (ControlGame._typeGame == ControlGame.TypeGame.Game || ControlGame._typeGame == ControlGame.TypeGame.TestBase || ControlGame._typeGame == ControlGame.TypeGame.WatchBase)
        {
            boxCollider.enabled = false;
            this.enabled = false;
        }
    }

    public void SetStartPos() 
    {
        startPos = transform.position;
        startRot = transform.rotation;

        startSize = projector.orthographicSize;
        startFarClip = projector.farClipPlane;
    }

    /// <summary>
    /// After restoring, the collider centre and size are recomputed so they match the restored
    /// projector.
    /// </summary>
    public void GetStartPos() 
    {
        transform.position = startPos;
        transform.rotation = startRot;

        projector.orthographicSize = startSize;
        projector.farClipPlane = startFarClip;
        boxCollider.center = new Vector3(0, 0, projector.farClipPlane - 0.2f);
        boxCollider.size = new Vector3(projector.orthographicSize * 1.2f, projector.orthographicSize * 1.2f, 0.2f);
    }

    public void Size(float value) 
    {
        // Adds the delta, then clamps the size to 0.5–7; for example, 6.8 + 0.5 gives 7.
        projector.orthographicSize = Mathf.Clamp(value + projector.orthographicSize, 0.5f, 7f);
        boxCollider.size = new Vector3(projector.orthographicSize * 1.2f, projector.orthographicSize * 1.2f, 0.2f);
        PositionObject.instance.changed = true;
    }

    public void Rotation(float value) 
    {
        // A floor decal spins around y and keeps x at 90; a wall decal rolls around z and keeps
        // its yaw.
        if (type == Type.Floor)
        {
            transform.rotation = Quaternion.Euler(90, transform.eulerAngles.y + value, 0);
        }
        if (type == Type.Wall)
        {
            transform.rotation = Quaternion.Euler(0, transform.eulerAngles.y, transform.eulerAngles.z + value);
        }
        FallowCamera.move = false;
        PositionObject.instance.changed = true;
    }

    public void Save() 
    {
        string id = gameObject.name;
        BaseSaveSystem.BaseSave.SetInt("GraffitiType" + id, (int)type);
        BaseSaveSystem.BaseSave.SetInt("GraffitiIdDecal" + id, idDecal);
        BaseSaveSystem.BaseSave.SetInt("GraffitiMaterial" + id, materialType);

        BaseSaveSystem.BaseSave.SetFloat("GraffitiSize" + id, projector.orthographicSize);
        BaseSaveSystem.BaseSave.SetFloat("GraffitiFarClip" + id, projector.farClipPlane);
        BaseSaveSystem.BaseSave.SetPosition("GraffitiPosition" + id, transform.position);
        // Saved as eulerAngles, matching how Set() rebuilds the rotation.
        BaseSaveSystem.BaseSave.SetPosition("GraffitiRotation" + id, transform.eulerAngles);
    }

    public void Remove() 
    {
        string id = gameObject.name;
        // Removal overwrites every key with zero and does not delete the keys.
        BaseSaveSystem.BaseSave.SetInt("GraffitiType" + id, 0);
        BaseSaveSystem.BaseSave.SetInt("GraffitiMaterial" + id, 0);
        BaseSaveSystem.BaseSave.SetInt("GraffitiIdDecal" + id, 0);

        BaseSaveSystem.BaseSave.SetFloat("GraffitiSize" + id, 0);
        BaseSaveSystem.BaseSave.SetFloat("GraffitiFarClip" + id, 0);
        BaseSaveSystem.BaseSave.SetPosition("GraffitiPosition" + id, Vector3.zero);
        BaseSaveSystem.BaseSave.SetPosition("GraffitiRotation" + id, Vector3.zero);
    }

    public void WallPosition()
    {
        if (type != Type.Wall)
        {
            return;
        }
        RaycastHit hit;
        // Casts along world +z, −z, +x and −x on layerWall; a ray that misses entirely leaves that
        // distance at its value from an earlier call.
        if (Physics.Raycast(transform.position, Vector3.forward, out hit, 2000, layerWall))
        {
            if (hit.collider.gameObject.name == "Wall")
            {
                posWhite = hit.point;
                Debug.DrawLine(transform.position, hit.point, Color.white);
                white = (posWhite - transform.position).magnitude;
            }
            else
            {
                white = 200;
            }
        }
        if (Physics.Raycast(transform.position, -Vector3.forward, out hit, 2000, layerWall))
        {
            if (hit.collider.gameObject.name == "Wall")
            {
                posGreen = hit.point;
                Debug.DrawLine(transform.position, hit.point, Color.green);
                green = (posGreen - transform.position).magnitude;
            }
            else
            {
                green = 200;
            }
        }
        if (Physics.Raycast(transform.position, Vector3.right, out hit, 2000, layerWall))
        {
            if (hit.collider.gameObject.name == "Wall")
            {
                posBlue = hit.point;
                Debug.DrawLine(transform.position, hit.point, Color.blue);
                blue = (posBlue - transform.position).magnitude;
            }
            else
            {
                blue = 200;
            }
        }
        if (Physics.Raycast(transform.position, -Vector3.right, out hit, 2000, layerWall))
        {
            if (hit.collider.gameObject.name == "Wall")
            {
                posRed = hit.point;
                Debug.DrawLine(transform.position, hit.point, Color.red);
                red = (posRed - transform.position).magnitude;
            }
            else
            {
                red = 200;
            }
        }

        // Turns to face the strictly nearest wall: +z gives yaw 0, −z gives 180, +x gives 90 and
        // −x gives −90, and the z angle is kept. For example, with white 3, green 5, blue 2 and
        // red 8, the blue branch wins, so the yaw is 90 and the far clip is 2.1. A tie for nearest
        // leaves the rotation and far clip unchanged.
        if (white < green && white < red && white < blue)
        {
            transform.rotation = Quaternion.Euler(0, 0, transform.eulerAngles.z);
            ClipPlane(white);
        }
        else if (white > green && green < red && green < blue)
        {
            transform.rotation = Quaternion.Euler(0, 180, transform.eulerAngles.z);
            ClipPlane(green);
        }
        else if (blue < red && blue < white && blue < green)
        {
            transform.rotation = Quaternion.Euler(0, 90, transform.eulerAngles.z);
            ClipPlane(blue);
        }
        else if (red < blue && red < white && red < green)
        {
            transform.rotation = Quaternion.Euler(0, -90, transform.eulerAngles.z);
            ClipPlane(red);
        }
        else
        {
            Debug.Log("last good position");
        }
    }
    void ClipPlane(float value)
    {
        // The extra 0.1 lets the projection reach the surface; the collider centre sits 0.2 before
        // the far clip.
        projector.farClipPlane = value + 0.1f;
        boxCollider.center = new Vector3(0, 0, projector.farClipPlane - 0.2f);
    }
}
