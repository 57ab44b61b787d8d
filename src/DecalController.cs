/*
 * Handles the graffiti decal panel: placing new decals, picking placed ones for editing, saving
 * and removing them, and showing the icon list of textures the player still owns. Active shows the
 * panel and calls Open, or hides it and calls Close. Open rebuilds the icons from saved
 * per-texture counts and puts placed decals on the "Water" layer; Close puts them back on "Ignore
 * Raycast". A new decal comes from SelectDecal into decalObj, while a placed one is picked through
 * Down, Up and _parent into decal. Save, Back, Remove or Close end either edit, and Save and
 * Remove change the saved counts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DecalController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other components reach the panel without holding a reference.
    /// </summary>
    public static DecalController instance;

    [SerializeField] private GameObject mainMenu;
    [SerializeField] private GameObject panel;
    [SerializeField] private Transform parent;
    [SerializeField] private Transform select;
    [SerializeField] private GameObject imgLoad;

    private int current;
    [SerializeField] private Text textCount;

    /// <summary>
    /// The placed decal being edited; it comes from _parent or SetDecal.
    /// </summary>
    private Decal decal;
    /// <summary>
    /// The decal hit on pointer down; Up picks it only if the same decal is hit on release.
    /// </summary>
    private Decal bufferDecal;

    public Material[] matDecals;
    [SerializeField] private GameObject[] buttons;

    /// <summary>
    /// A newly created decal that is not yet stored in decals; its name is the texture id.
    /// </summary>
    private GameObject decalObj;

    [SerializeField] private LayerMask layerFloor;
    [SerializeField] private LayerMask layerDecal;

    [SerializeField] private Transform selectProjector;

    private List<GameObject> icons = new List<GameObject>();
    Dictionary<int, Sprite> spriteIcon = new Dictionary<int, Sprite>();
    /// <summary>
    /// The icon the pending new decal came from; Save takes one from its count.
    /// </summary>
    private Select selectIcon;

    /// <summary>
    /// Slots for placed decals; after Save, a decal's name is its slot index.
    /// </summary>
    [HideInInspector] public GameObject[] decals = new GameObject[20];

    [HideInInspector]public bool saveRemove;

    private readonly Vector3 defaultFloor = new Vector3(90.0f, 0.0f, 0.0f);
    private readonly Vector3 defaultWall = new Vector3(0.0f, 0.0f, 0.0f);

    /// <summary>
    /// Divisor for the two-finger resize in Move; larger values resize more slowly.
    /// </summary>
    [SerializeField] private float speedSize = 1.0f;

    private void Awake()
    {
        instance = this;
    }
    /// <summary>
    /// Hides the icon list behind the loading image, parks the hidden selection projector under
    /// this object, hides all buttons and destroys the old icons before _Open rebuilds them.
    /// </summary>
    public void Open()
    {
        parent.transform.parent.gameObject.SetActive(false);
        select.gameObject.SetActive(false);
        imgLoad.SetActive(true);
        SelectedProj(this.transform, false);
        ActiveButtons(-1);
        for(int i = 0; i < icons.Count; i++)
        {
            Destroy(icons[i]);
        }
        icons.Clear();

        UpdateCount();
        StartCoroutine(_Open());

        for (int i = 0; i < decals.Length; i++)
        {
            if (decals[i] != null)
            {
                decals[i].gameObject.layer = LayerMask.NameToLayer("Water");
            }
        }
    }
    /// <summary>
    /// Checks texture ids 0 to 113 and makes one icon for each id whose saved count is at least 1.
    /// The icon is named by the id and shows that count and sprite. It waits a frame after each
    /// icon, then shows the list again.
    /// </summary>
    private IEnumerator _Open()
    {
        for (int i = 0; i < 114; i++)
        {
            if (BaseSaveSystem.BaseSave.GetInt("TextureDecalBase" + i) >= 1)
            {
                GameObject obj = Instantiate(RuntimeResources.Load("UI/DecalBase/PrefabGraffiti"), parent);
                obj.name = i.ToString();
                obj.GetComponent<Select>().SetGraffiti(BaseSaveSystem.BaseSave.GetInt("TextureDecalBase" + i));
                obj.GetComponent<Image>().sprite = RuntimeResources.assets["decal_base"].LoadAsset<Sprite>(i.ToString());
                icons.Add(obj);
                yield return new WaitForEndOfFrame();
            }
        }
        imgLoad.SetActive(false);
        parent.transform.parent.gameObject.SetActive(true);
    }
    /// <summary>
    /// The main menu and the decal panel are always shown opposite to each other.
    /// </summary>
    public void Active(bool value)
    {
        mainMenu.SetActive(!value);
        panel.SetActive(value);

        PositionObject.instance.ButtonActive(!value, null);

        if (value)
        {
            Open();
        }
        else
        {
            Close();
        }
    }
    /// <summary>
    /// Drops any unsaved new decal, detaches all placed decals and returns an edited decal through
    /// GetStartPos before camera movement is allowed again.
    /// </summary>
    public void Close()
    {
        select.SetParent(parent.transform.parent);
        SelectedProj(transform, false);
        if (decalObj != null)
        {
            Destroy(decalObj);
        }
        SetParentDecals(null);
        SelectedProj(null, false);
        if (decal != null)
        {
            decal.GetStartPos();
        }
        decal = null;

        FallowCamera.move = true;
        for (int i = 0; i < decals.Length; i++)
        {
            if (decals[i] != null)
            {
                decals[i].gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
            }
        }
    }
    /// <summary>
    /// A pending new decal is just destroyed. Otherwise the edited decal is removed: its texture
    /// count goes up by one, its slot is emptied, and Open rebuilds the icons so the returned
    /// texture appears.
    /// </summary>
    public void Remove()
    {
        select.SetParent(parent.transform.parent);
        select.gameObject.SetActive(false);
        SelectedProj(transform, false);
        if (decalObj != null)
        {
            Destroy(decalObj);
        }
        else if(decal != null)
        {
            
            decal.Remove();
            BaseSaveSystem.BaseSave.SetInt("TextureDecalBase" + decal.idDecal, BaseSaveSystem.BaseSave.GetInt("TextureDecalBase" + decal.idDecal) + 1);

            decals[IndexOf(decal.gameObject)] = null;
            Destroy(decal.gameObject);
            

            Open();
        }
        ActiveButtons(-1);
        decal = null;

        FallowCamera.move = true;
        UpdateCount();

        PositionObject.instance.changed = true;
    }
    /// <summary>
    /// Like Close, it cancels the current edit but leaves the decal layers unchanged and hides the
    /// icon marker.
    /// </summary>
    public void Back()
    {
        if (decalObj != null)
        {
            Destroy(decalObj);
        }
        ActiveButtons(-1);
        SetParentDecals(null);
        SelectedProj(null, false);
        select.SetParent(parent.transform.parent);
        select.gameObject.SetActive(false);
        if (decal != null)
        {
            decal.GetStartPos();
        }
        decal = null;

        FallowCamera.move = true;
        UpdateCount();
    }
    public void Save()
    {
        int id = IndexOfFree();
        // With every slot taken, a new decal is not saved and the edit stays open.
        if (id == -1 && decalObj != null)
        {
            return;
        }
        SelectedProj(null, false);
        select.SetParent(parent.transform.parent);
        select.gameObject.SetActive(false);

        // Only a new decal that is not already in a slot is stored, at the first free index.
        if (IndexOf(decalObj) == -1 && decalObj != null && id != -1)
        {
            decals[id] = decalObj;
            decals[id].name = id.ToString();

            if(selectIcon != null)
            {
                // With a count of 3, the icon and the saved count both drop to 2. With a count of
                // 1, the saved count becomes 0 and the icon is destroyed.
                if(selectIcon.GetGraffiti() - 1 > 0)
                {
                    selectIcon.SetGraffiti(selectIcon.GetGraffiti() - 1);
                    BaseSaveSystem.BaseSave.SetInt("TextureDecalBase" + selectIcon.gameObject.name, BaseSaveSystem.BaseSave.GetInt("TextureDecalBase" + selectIcon.gameObject.name) - 1);
                }
                else
                {
                    BaseSaveSystem.BaseSave.SetInt("TextureDecalBase" + selectIcon.gameObject.name, 0);
                    Destroy(selectIcon.gameObject);
                }
                selectIcon = null;
            }
        }
        if (decalObj != null)
        {
            // Detaching it from the camera collider object leaves the decal where it was placed.
            decalObj.transform.SetParent(null);
        }
        
        decalObj = null;

        ActiveButtons(-1);
        SetParentDecals(null);
        if (decal != null)
        {
            // Save calls SetStartPos, while Back and Close call GetStartPos on the edited decal.
            decal.SetStartPos();
        }
        decal = null;

        FallowCamera.move = true;
        UpdateCount();

        PositionObject.instance.changed = true;
    }

    /// <summary>
    /// Switches both the pending and the edited decal. The id passed to Set is the texture id, read
    /// from the object's name or from idDecal.
    /// </summary>
    public void TypeSurface(bool floor)
    {
        if (floor)
        {
            if(decalObj != null)
            {
                decalObj.GetComponent<Decal>().Set(Decal.Type.Floor, int.Parse(decalObj.gameObject.name, CultureInfo.InvariantCulture));
            }
            if(decal != null)
            {
                decal.Set(Decal.Type.Floor, decal.idDecal);
                // Refreshes the projector so its ignoreLayers follows the decal's new
                // currentLayer.
                SelectedProj(decal.transform, true);
            }
        }
        else
        {
            if (decalObj != null)
            {
                decalObj.GetComponent<Decal>().Set(Decal.Type.Wall, int.Parse(decalObj.gameObject.name, CultureInfo.InvariantCulture));
            }
            if (decal != null)
            {
                decal.Set(Decal.Type.Wall, decal.idDecal);
                SelectedProj(decal.transform, true);
            }
        }
    }
    /// <summary>
    /// Aims a ray along the camera's forward direction up to 2000 units against layerFloor. Only a
    /// hit on an object tagged "Floor" places a decal, and it is parented to the camera collider
    /// object so it follows the view.
    /// </summary>
    public void SelectDecal(Select value)
    {
        if (Limit())
        {
            CreateFurniture.instance.OpenTextScreen("GraffityLimit");
            return;
        }
        RaycastHit hit;
        if (Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward * 200.0f, out hit, 2000.0f, (int)layerFloor))
        {
            if (hit.collider.gameObject.CompareTag("Floor"))
            {
                selectIcon = value;
                select.gameObject.SetActive(true);
                select.SetParent(value.transform);
                select.localPosition = Vector3.zero;
                if (decalObj != null)
                {
                    Destroy(decalObj);
                }

                decalObj = Instantiate(RuntimeResources.Load("DecalBase/Decal"), hit.point, Quaternion.Euler(defaultFloor), FallowCamera.instance.objCollider.transform);
                decalObj.name = value.gameObject.name;
                decalObj.GetComponent<Decal>().Set(Decal.Type.Wall, int.Parse(value.gameObject.name, CultureInfo.InvariantCulture));

                SetParentDecals(null);

                // ActiveButtons always hides buttons 3 and 4 afterwards, so only buttons 1 and 2
                // stay visible here.
                ActiveButtons(new int[] { 1, 2, 3, 4 });

                UpdateCount();
                SelectedProj(null, false);
                PositionObject.instance.changed = true;
            }
        }
    }
    public void SetDecal(Decal decal)
    {
        this.decal = decal;

        UpdateCount();
    }
    /// <summary>
    /// Works only while the panel is open and a placed decal is being edited.
    /// </summary>
    public void Move(PointerEventData dat)
    {
        if (!panel.activeSelf)
        {
            return;
        }

        if (decal == null)
        {
            return;
        }
        if (Input.touchCount >= 2)
        {
            FallowCamera.move = false;
            
            // For example, a pinch delta of 30 with speedSize 1 at a deltaTime of 0.02 resizes by
            // 0.6. Camera movement stays off until Up turns it back on.
            float size = TouchPanel.DeltaPosition() / speedSize * Time.deltaTime;

            decal.Size(size);
        }

        if (decal != null)
        {
            decal.WallPosition();
        }
    }
    /// <summary>
    /// Any rotation gesture on the open panel turns both the pending and the edited decal. The rate
    /// is half the camera's speedRotArround per second, times the gesture delta.
    /// </summary>
    private void Update()
    {
        // rot
        if (panel.activeSelf)
        {
            if (TouchPanel.DeltaRotation() != 0)
            {
                if (decalObj != null)
                {
                    decalObj.GetComponent<Decal>().Rotation(TouchPanel.DeltaRotation() * (FallowCamera.instance.speedRotArround / 2.0f) * Time.deltaTime);
                }
                if (decal != null)
                {
                    decal.Rotation(TouchPanel.DeltaRotation() * (FallowCamera.instance.speedRotArround / 2.0f) * Time.deltaTime);
                }
            }
        }
        
    }

    /// <summary>
    /// Ignored while a placed decal is already being edited.
    /// </summary>
    public void Down()
    {
        if (!panel.activeSelf)
        {
            return;
        }
        if(decal != null)
        {
            return;
        }
        RaycastHit hit;
        if (Physics.Raycast(Camera.main.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Camera.main.farClipPlane)), out hit, 2000.0f, (int)layerDecal))
        {
            if (hit.collider.gameObject.GetComponent<Decal>() != null)
            {
                bufferDecal = hit.collider.gameObject.GetComponent<Decal>();
            }
        }
    }
    /// <summary>
    /// Ignored while a new decal is pending, though camera movement is still turned back on.
    /// </summary>
    public void Up()
    {
        if(!panel.activeSelf)
        {
            return;
        }
        FallowCamera.move = true;
        if (decalObj != null)
        {
            return;
        }
        RaycastHit hit;
        if(Physics.Raycast(Camera.main.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Camera.main.farClipPlane)), out hit, 2000.0f, (int)layerDecal))
        {
            if (hit.collider.gameObject.GetComponent<Decal>() != null)
            {
                if(bufferDecal == hit.collider.gameObject.GetComponent<Decal>())
                {
                    SetParentDecals(null);
                    // The camera moves toward the decal, and _parent selects it after a delay.
                    FallowCamera.instance.SetMoveCamera(bufferDecal.transform.position);
                    StartCoroutine(_parent(bufferDecal));
                }
                
            }
        }
        bufferDecal = null;
    }
    /// <summary>
    /// After 0.4 seconds it makes the decal the edited one, shows the projector on it, attaches it
    /// to the camera collider object, drops any pending new decal and shows the edit buttons.
    /// </summary>
    private IEnumerator _parent(Decal decal)
    {
        yield return new WaitForSeconds(0.4f);
        this.decal = decal;
        SelectedProj(this.decal.transform, true);
        this.decal.transform.SetParent(FallowCamera.instance.objCollider.transform);
        if (decalObj != null)
        {
            Destroy(decalObj);
        }
        select.SetParent(parent.transform.parent);
        select.gameObject.SetActive(false);
        ActiveButtons(-2);
    }
    public void SaveDecals()
    {
        for (int i = 0; i < decals.Length; i++)
        {
            if (decals[i] != null)
            {
                decals[i].GetComponent<Decal>().Save();
            }
        }
    }
    /// <summary>
    /// Loading only empties the slots here.
    /// </summary>
    public void LoadDecals()
    {
        RemoveDecals();
    }
    public void RemoveDecals()
    {
        for (int i = 0; i < decals.Length; i++)
        {
            if (decals[i] != null)
            {
                Destroy(decals[i]);
            }
            decals[i] = null;
        }
    }

    /// <summary>
    /// With active true, parent must carry a Decal. A hidden projector is parked under this object
    /// or under no parent.
    /// </summary>
    private void SelectedProj(Transform parent, bool active)
    {
        if (active)
        {
            selectProjector.GetComponent<Projector>().ignoreLayers = (int)parent.GetComponent<Decal>().currentLayer;
        }
        

        selectProjector.SetParent(parent);
        selectProjector.gameObject.SetActive(active);
        selectProjector.localPosition = Vector3.zero;
        selectProjector.localRotation = Quaternion.identity;
    }
    private void SetParentDecals(Transform parent)
    {
        for (int i = 0; i < decals.Length; i++)
        {
            if(decals[i] != null)
            {
                decals[i].transform.SetParent(parent);
            }
        }
    }

    /// <summary>
    /// -1 hides every button, -2 shows every button, and any other values show the listed indexes.
    /// Buttons 3 and 4 are hidden in every case.
    /// </summary>
    private void ActiveButtons(params int[] value)
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].SetActive((value[0] == -2) ? true : false);
        }
        if (value[0] != -1 && value[0] != -2)
        {
            for (int i = 0; i < value.Length; i++)
            {
                buttons[value[i]].SetActive(true);
            }
        }
        buttons[3].SetActive(false);
        buttons[4].SetActive(false);
    }
    /// <summary>
    /// Returns the last matching slot, so a null argument finds the last empty slot.
    /// </summary>
    private int IndexOf(GameObject obj)
    {
        int id = -1;
        for(int i = 0; i < decals.Length; i++)
        {
            if(obj == decals[i])
            {
                id = i;
            }
        }
        return id;
    }
    /// <summary>
    /// Returns the first empty slot, or -1 when all 20 are taken.
    /// </summary>
    private int IndexOfFree()
    {
        int id = -1;
        bool flag = true;
        for (int i = 0; i < decals.Length; i++)
        {
            if (decals[i] == null && flag)
            {
                id = i;
                flag = false;
            }
        }
        return id;
    }
    private void UpdateCount()
    {
        int cur = 0;
        for (int i = 0; i < decals.Length; i++)
        {
            if (decals[i] != null)
            {
                cur++;
            }
        }
        // Shows text such as "3 / 20".
        textCount.text = cur.ToString() + " / " + decals.Length.ToString();
    }
    /// <summary>
    /// True once the placed count plus one reaches 100.
    /// </summary>
    private bool Limit()
    {
        int cur = 0;
        for (int i = 0; i < decals.Length; i++)
        {
            if (decals[i] != null)
            {
                cur++;
            }
        }
        return (cur + 1) >= 100;
    }
}
