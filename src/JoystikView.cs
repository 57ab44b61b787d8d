/*
 * Turns pointer drags over a circular background image into a movement vector on the XZ plane,
 * capped at length 1, and moves the knob image to match. The vector is kept in inputVector until
 * release. On each axis, the static accessors fall back to the raw keyboard or gamepad axis
 * whenever the touch value on that axis is zero.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class JoystikView : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler
{

    #region Public

    public Image bgCircle;
    public Image joystikImg;
    Vector3 inputVector;
    public static JoystikView instance;
    int idTouch;
    int staticJoystic = 0;
    public Image bgImage;

    Vector2 dataPos;

    #endregion

    private void Awake()
    {
        // The static InputJoystik and Speed read whichever JoystikView ran Awake last.
        instance = this;

        // When staticJoystic is 1, the circle stays hidden until a press, and the background image
        // is enabled instead.
        if (staticJoystic == 1)
        {
            bgCircle.gameObject.SetActive(false);
            bgImage.enabled = true;
        }
        else
        {
            bgCircle.gameObject.SetActive(true);
            bgImage.enabled = false;
        }
    }

    /// <summary>
    /// DRAG - MOVEMENT JOYSTICK
    /// </summary>
    public virtual void OnDrag(PointerEventData dat)
    {
        Vector2 pos;
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(bgCircle.rectTransform, dat.position, dat.pressEventCamera, out pos))
        {
            // Dividing the local point by the rectangle size and then doubling it gives a value
            // per axis. With a 200x200 circle and a local point of (50, 100), this gives (0.5, 0,
            // 1). Its length is about 1.118, so it is normalized to about (0.447, 0, 0.894).
            pos.x = (pos.x / bgCircle.rectTransform.sizeDelta.x);
            pos.y = (pos.y / bgCircle.rectTransform.sizeDelta.y);
            inputVector = new Vector3(pos.x * 2, 0, pos.y * 2);
            inputVector = (inputVector.magnitude > 1.0f) ? inputVector.normalized : inputVector;

            // The knob moves at most a third of the circle's size from its anchor. In the example
            // above it sits at about (29.8, 59.6).
            joystikImg.rectTransform.anchoredPosition = new Vector3(inputVector.x * (bgCircle.rectTransform.sizeDelta.x / 3), inputVector.z * (bgCircle.rectTransform.sizeDelta.y / 3));

        }
    }

    /// <summary>
    /// TOUCH SCREEN JOYSTICK
    /// </summary>
    public virtual void OnPointerDown(PointerEventData dat)
    {
        OnDrag(dat);

        if (staticJoystic == 1)
        {

            // In the staticJoystic mode, both images are recentred on the press point and the
            // input is zeroed. This overrides the value OnDrag just computed, so motion starts
            // from the centre.
            dataPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            bgCircle.rectTransform.position = dataPos;
            joystikImg.rectTransform.position = dataPos;

            inputVector = Vector3.zero;
            bgCircle.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// RELEASE TOUCH
    /// </summary>
    public virtual void OnPointerUp(PointerEventData dat)
    {
        inputVector = Vector3.zero;
        joystikImg.rectTransform.anchoredPosition = Vector3.zero;
        if (staticJoystic == 1)
        {
            bgCircle.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// INPUT MOVE HORIZONTAL
    /// </summary>
    public float Horizontal()
    {       
        // An exact zero from the touch stick defers to the keyboard axis. Touch and keys can
        // therefore mix across the two axes.
        if (inputVector.x != 0)        
            return inputVector.x;
        
        return Input.GetAxisRaw("Horizontal");   
    }

    /// <summary>
    /// INPUT MOVE VERTICAL
    /// </summary>
    public float Vertical()
    {

        if (inputVector.z != 0)        
            return inputVector.z;
        
        return Input.GetAxisRaw("Vertical");     
    }

    public static Vector3 InputJoystik()
    {
        Vector3 direction = Vector3.zero;

        direction.x = instance.Horizontal();
        direction.z = instance.Vertical();
        
        // Keyboard diagonals such as (1, 1) have length about 1.414 and are scaled to about
        // (0.707, 0, 0.707).
        if (direction.magnitude > 1)
        {
            direction.Normalize();
        }

        return direction;
    }
    
    public static float Speed()
    {
        // Reads only the touch vector, so keyboard input reports a speed of 0.
        return instance.inputVector.magnitude;
    }

}
