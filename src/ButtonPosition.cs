/*
 * Lets a player drag a UI button to a new place and keeps its anchored position and scale in
 * PlayerSave, under keys built from nameButton, with a second set prefixed "def" kept as the
 * defaults. Start loads the saved layout, writing the scene layout as both default and custom
 * values first when the stored default x reads as zero. Editing works only after SetControll turns
 * on setting and enables the component: a press hands the transform to ScaleButton, a drag moves
 * it, and a release saves it. GetPositionDefault copies the defaults over the custom keys and
 * reloads.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonPosition : MonoBehaviour, UnityEngine.EventSystems.IPointerDownHandler, UnityEngine.EventSystems.IPointerUpHandler, UnityEngine.EventSystems.IDragHandler
{
    RectTransform _transform;

    [HideInInspector]
    public bool setting;
    public bool left = true;

    Image img;

    [SerializeField]
    string nameButton;

    float scaleFactor;

    void Start()
    {
        GetPosition();
    }

    /// <summary>
    /// คอนโทรลการแก้ไขตำแหน่งปุ่ม
    /// </summary>
    public void SetControll(float scaleFactor)
    {
        // Used in OnDrag as the divisor that turns screen pixels into canvas units, so it has to
        // be set before setting allows dragging.
        this.scaleFactor = scaleFactor;
        setting = true;
        enabled = true;
    }

    /// <summary>
    /// เซฟตำแหน่งแบบส่วนตัว
    /// </summary>
    public void SetPosition()
    {
        if (img == null)
        {
            img = GetComponent<Image>();
        }

        if (_transform == null)
        {
            _transform = transform.GetComponent<RectTransform>();
        }

        print("set position");
        PlayerSave.SetFloat(nameButton + "position.x", _transform.anchoredPosition.x);
        PlayerSave.SetFloat(nameButton + "position.y", _transform.anchoredPosition.y);
        PlayerSave.SetFloat(nameButton + "scale.x", transform.localScale.x);
        PlayerSave.SetFloat(nameButton + "scale.y", _transform.localScale.y);

    }

    /// <summary>
    /// เซฟตำแหน่งแบบ Default
    /// </summary>
    public void SetPositionDefault()
    {
        if (img == null)
        {
            img = GetComponent<Image>();
        }

        if (_transform == null)
        {
            _transform = transform.GetComponent<RectTransform>();
        }

        PlayerSave.SetFloat("def" + nameButton + "position.x", _transform.anchoredPosition.x);
        PlayerSave.SetFloat("def" + nameButton + "position.y", _transform.anchoredPosition.y);
        PlayerSave.SetFloat("def" + nameButton + "scale.x", transform.localScale.x);
        PlayerSave.SetFloat("def" + nameButton + "scale.y", _transform.localScale.y);

        print("set position default");
    }

    /// <summary>
    /// รับแบบ Default
    /// </summary>
    public void GetPositionDefault()
    {
        // Each default value overwrites its custom key, and the reload below moves the button back
        // at once.
        PlayerSave.SetFloat(nameButton + "position.x", PlayerSave.GetFloat("def" + nameButton + "position.x"));
        PlayerSave.SetFloat(nameButton + "position.y", PlayerSave.GetFloat("def" + nameButton + "position.y"));
        PlayerSave.SetFloat(nameButton + "scale.x", PlayerSave.GetFloat("def" + nameButton + "scale.x"));
        PlayerSave.SetFloat(nameButton + "scale.y", PlayerSave.GetFloat("def" + nameButton + "scale.y"));

        GetPosition();
    }

    /// <summary>
    /// โหลดตำแหน่ง
    /// </summary>
    public void GetPosition()
    {
        if (img == null)
        {
            img = GetComponent<Image>();
        }

        if (_transform == null)
        {
            _transform = transform.GetComponent<RectTransform>();
        }

        if (PlayerSave.GetFloat("def" + nameButton + "position.x") == 0)
        {
            // Defaults are written before the custom values, so both sets start equal to the
            // layout placed in the scene.
            SetPositionDefault();
            SetPosition();
        }

        _transform.anchoredPosition = new Vector3(PlayerSave.GetFloat(nameButton + "position.x"), PlayerSave.GetFloat(nameButton + "position.y"), 0);
        _transform.localScale = new Vector3(PlayerSave.GetFloat(nameButton + "scale.x"), PlayerSave.GetFloat(nameButton + "scale.y"), 0);

        // && binds tighter than ||, so each game type is paired with !setting, and the component
        // is turned off only outside setting mode.
        if (ControlGame._typeGame == ControlGame.TypeGame.Game && !setting || ControlGame._typeGame == ControlGame.TypeGame.TestBase && !setting)
        {
            enabled = false;
        }
    }


    public void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (setting)
        {
            ScaleButton.instance.SetObjScale(_transform, PlayerSave.GetFloat(nameButton + "scale.x"));
        }
    }

    public void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (setting)
        {
            // Saving on release rather than during the drag writes PlayerSave once per gesture.
            SetPosition();
        }
    }

    public void OnDrag(UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (setting)
        {
            if (!left)
            {
                // This works out to x minus the screen width, a negative offset from the right
                // edge: with width 1920 and pointer x 1800, (120) - (240) gives -120.
                var leftToRight = (Screen.width - Input.mousePosition.x) - ((Screen.width - Input.mousePosition.x) * 2);
                _transform.anchoredPosition = new Vector2(leftToRight, Input.mousePosition.y) / scaleFactor;
            }
            else
            {
                // Left buttons use the raw pointer position, so with scaleFactor 2 a pointer at
                // (400, 200) gives (200, 100).
                _transform.anchoredPosition = eventData.position / scaleFactor;
            }
        }
    }

}
