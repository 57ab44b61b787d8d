using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps a screen-space UI element (arrow, action button, timer, health bar, popup) over a world
/// object: each frame it is placed at the target's screen point, raised by offset pixels.
/// </summary>
public class FallowImg : MonoBehaviour
{
    /// <summary>
    /// Timer is a stun countdown; the others are the marks of the drone scanner.
    /// </summary>
    public enum TypeImg { Timer, Enemy, Item, Server, Camera }

    public Transform target;
    public float offset;
    /// <summary>
    /// The icon of a mark, or the fill of a countdown.
    /// </summary>
    [SerializeField] private Image img;

    /// <summary>
    /// A mark takes its icon from CanvasFallow._imageScan, one sprite per TypeImg.
    /// </summary>
    public void SetTarget(Transform target, TypeImg type)
    {
        this.target = target;
        if (type != TypeImg.Timer)
        {
            img.sprite = CanvasFallow.instance._imageScan[(int)type];
        }
        Place();
    }

    public void SetTimer(float total, float remaining)
    {
        img.fillAmount = remaining / total;
    }

    // After the camera has followed the player for this frame.
    void LateUpdate()
    {
        Place();
    }

    void Place()
    {
        if (target == null) return;
        transform.position = Camera.main.WorldToScreenPoint(target.position) + new Vector3(0, offset, 0);
    }
}
