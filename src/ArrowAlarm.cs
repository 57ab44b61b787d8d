using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Warning of a guard whose alarm meter is filling (AI.Update, through CanvasFallow.CreateArrowAlarm):
/// the arrow turns from the screen centre toward the guard and the fill shows how close the meter
/// is to raising the alarm. CanvasFallow destroys it when the meter empties or the alarm rises.
/// </summary>
public class ArrowAlarm : MonoBehaviour
{
    [SerializeField] private RectTransform arrow;
    [SerializeField] private Image fill;

    private Transform target;
    private float start;

    public void Set(Transform target, float timer, float start)
    {
        this.target = target;
        this.start = start;
        Set(timer);
    }

    /// <summary>
    /// The guard refreshes its meter every frame the arrow exists, so the arrow is turned here.
    /// </summary>
    public void Set(float timer)
    {
        fill.fillAmount = timer / start;

        Vector3 screen = Camera.main.WorldToScreenPoint(target.position);
        // Behind the camera the projection comes out mirrored, so the direction is turned round.
        Vector2 direction = new Vector2(screen.x - Screen.width / 2f, screen.y - Screen.height / 2f) * Mathf.Sign(screen.z);
        // The arrow art points up.
        arrow.localRotation = Quaternion.Euler(0, 0, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 90);
    }
}
