using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The floating health bar (UI/PanelLiveEnemy) of a guard, turret or generator; the FallowImg on
/// the same prefab keeps it over its owner.
/// </summary>
public class EnemyLive : MonoBehaviour
{
    [SerializeField] private Image fill;

    public void SetValue(float max, float current)
    {
        fill.fillAmount = current / max;
    }
}
