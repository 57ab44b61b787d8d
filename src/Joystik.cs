/*
 * A touch joystick that turns a pointer pressed on a UI circle into a planar x/z direction, moves
 * a knob image to match, and falls back to keyboard axes when no touch input is held.
 * OnPointerDown runs OnDrag and lays inverseRect over the circle. OnDrag fills inputVector from
 * the rotating circleRect and vector from the unrotated inverseRect. OnPointerUp starts a short
 * timer that Update uses to clear the input. Static accessors read the singleton set in Awake, so
 * Awake must run before any of them is called.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Joystik : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler
{
    public Image bgCircle, joystikImg;
    /// <summary>
    /// Drag point inside circleRect, scaled so the rim has length 1 and capped at 1; y stays 0.
    /// </summary>
    Vector3 inputVector;
    public static Joystik instance;
    int idTouch;
    int staticJoystic;
    public Image bgImage;
    Vector2 dataPos;
    [HideInInspector]
    public bool upFinger;
    float timer;
    [HideInInspector]
    public int fingerId = -1;
    /// <summary>
    /// vector holds the same measurement taken in inverseRect, which Update never lets rotate.
    /// </summary>
    Vector3 inVector, vector;
    [HideInInspector]
    public RectTransform circleRect;

    [SerializeField]
    private RectTransform inverseRect;
    [SerializeField]
    private float offeset = 1f;
    private void Awake()
    {
        instance = this;
        // Mode 1 shows bgCircle only while a finger is down; otherwise the circle stays visible.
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
        circleRect = bgCircle.gameObject.GetComponent<RectTransform>();
    }
    public virtual void OnDrag(PointerEventData dat)
    {
        Vector2 localPoint;
        Vector2 pos;
        // Dividing by the size and doubling maps half the width to 1: on a 200-wide rect, 50 units
        // right of the pivot gives 0.25, then 0.5.
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(inverseRect, dat.position, dat.pressEventCamera, out pos))
        {
            pos.x = (pos.x / inverseRect.sizeDelta.x);
            pos.y = (pos.y / inverseRect.sizeDelta.y);
            vector = new Vector3(pos.x * 2, 0, pos.y * 2);
            vector = (vector.magnitude > 1.0f) ? vector.normalized : vector;
        }
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(circleRect, dat.position, dat.pressEventCamera, out localPoint))
        {
            localPoint.x = (localPoint.x / circleRect.sizeDelta.x);
            localPoint.y = (localPoint.y / circleRect.sizeDelta.y);
            inVector = new Vector3(localPoint.x * 2, 0, localPoint.y * 2);
            inputVector = (inputVector.magnitude > 1.0f) ? inputVector.normalized : inputVector;

            // Capping keeps diagonals at full length, so (0.8, 0, 0.8), length 1.13, becomes about
            // (0.707, 0, 0.707).
            inputVector = inVector = (inVector.magnitude > 1.0f) ? inVector.normalized : inVector;
            joystikImg.rectTransform.anchoredPosition = new Vector3(inVector.x * (circleRect.sizeDelta.x / offeset), inVector.z * (circleRect.sizeDelta.y / offeset));
            // The move animation is driven only while the camera follows the player.
            if (FallowCamera.instance.target == PlayerController.instance.transform)
            {
                PlayerAnimator.instance.Move();
            }
            Trajectory.instance.buttonClick = true;
        }
        // A new drag cancels any pending release timer.
        upFinger = false;
    }

    public virtual void OnPointerDown(PointerEventData dat)
    {
        // The press itself counts as a drag, so input is registered at once.
        OnDrag(dat);
        if (staticJoystic == 1)
        {
            dataPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            bgCircle.rectTransform.position = dataPos;
            joystikImg.rectTransform.position = dataPos;

            // OnDrag has already run by this point, so inputVector keeps that value; only inVector
            // and vector are cleared.
            inVector = vector = Vector3.zero;
            bgCircle.gameObject.SetActive(true);
            Trajectory.instance.buttonClick = true;
            upFinger = false;
        }
        // inverseRect takes the circle's position, size and scale, so both rects measure the same
        // area.
        inverseRect.anchoredPosition = circleRect.anchoredPosition;
        inverseRect.sizeDelta = circleRect.sizeDelta;
        inverseRect.localScale = circleRect.localScale;
        fingerId = dat.pointerId;
    }
    public virtual void OnPointerUp(PointerEventData dat)
    {
        // The release is delayed by 0.1 s, and Update clears the input once the timer drops below
        // zero.
        timer = 0.1f;
        upFinger = true;
        fingerId = -1;
    }
    public float Horizontal()
    {
        // An x of exactly zero from touch is treated as no touch, and the keyboard axis is read
        // instead.
        if (inputVector.x != 0)
        {
            return inputVector.x;
        }
        else
        {
            return Input.GetAxisRaw("Horizontal");
        }
    }
    public float Vertical()
    {
        if (inputVector.z != 0)
        {
            return inputVector.z;
        }
        else
        {
            return Input.GetAxisRaw("Vertical");
        }
    }
    public static Vector3 InputJoystik(bool deadZone = false)
    {
        Vector3 dir = Vector3.zero;
        // With deadZone, the result stays zero while the touch vector is 0.5 long or shorter, even
        // if keys are held.
        if (!deadZone)
        {
            dir.x = instance.Horizontal();
            dir.z = instance.Vertical();
        }
        else
        {
            if (instance.inputVector.magnitude > 0.5f)
            {
                dir.x = instance.Horizontal();
                dir.z = instance.Vertical();
            }
        }
        if (dir.magnitude > 1f)
        {
            dir.Normalize();
        }
        return dir;
    }
    private void Update()
    {
        if (Camera.main != null)
        {
            // circleRect turns with the camera yaw, so inputVector is measured in that rotated
            // frame.
            circleRect.localRotation = Quaternion.Euler(0, 0, Camera.main.transform.eulerAngles.y);
        }
        inverseRect.localRotation = Quaternion.Euler(Vector3.zero);
        if (upFinger)
        {
            timer -= Time.deltaTime;
            if (timer < 0)
            {
                inputVector = vector = Vector3.zero;
                upFinger = false;
                joystikImg.rectTransform.anchoredPosition = Vector3.zero;
                if (staticJoystic == 1)
                {
                    bgCircle.gameObject.SetActive(false);
                }
                if (FallowCamera.instance.target == PlayerController.instance.transform)
                {
                    PlayerAnimator.instance.Move();
                }
                Trajectory.instance.buttonClick = false;
            }
        }
        if (Application.isEditor)
        {
            // In the editor, WASD presses and releases also refresh the move animation.
            if (Input.GetKey("w") || Input.GetKey("s") || Input.GetKey("a") || Input.GetKey("d"))
            {
                if (FallowCamera.instance.target == PlayerController.instance.transform)
                {
                    PlayerAnimator.instance.Move();
                }
            }
            if (Input.GetKeyUp("w") || Input.GetKeyUp("s") || Input.GetKeyUp("a") || Input.GetKeyUp("d"))
            {
                if (FallowCamera.instance.target == PlayerController.instance.transform)
                {
                    PlayerAnimator.instance.Move();
                }
            }
        }
    }
    public static void ResetVector()
    {
        // Only inputVector is cleared here; vector and the knob position are left unchanged.
        instance.inputVector = Vector3.zero;
        PlayerAnimator.instance.SetSpeed();
    }
    public static float Speed(bool limit = false, float value = 1f)
    {
        float force = 0;
        // Keyboard diagonals give 1.414; with limit set and a value of 1, this is cut to 1.
        if (instance.inputVector.x != 0)
        {
            force = instance.inputVector.magnitude;
        }
        else
        {
            Vector3 dir = new Vector3(Input.GetAxisRaw("Horizontal"), 0, Input.GetAxisRaw("Vertical"));
            force = dir.magnitude;
        }
        if (limit && force > value)
        {
            force = value;
        }
        return force;
    }
    public static Vector3 VectorMove()
    {
        // Returns the unrotated drag vector, or the raw keyboard axes when its x is zero.
        if (instance.vector.x != 0)
        {
            return instance.vector;
        }
        else
        {
            return new Vector3(Input.GetAxisRaw("Horizontal"), 0, Input.GetAxisRaw("Vertical"));
        }
    }
}
