using UnityEngine;

/// <summary>
/// A bomb carried by a bomb drone. DroneController.FireBomb drops it (unparents it, makes its
/// Rigidbody fall) and enables this component with maxTimer, the per-drone "BombDroneCustom" time;
/// the bomb then counts down on screen and explodes through the Grenade on the same object.
/// </summary>
public class BombDrone : MonoBehaviour
{
    [HideInInspector] public float maxTimer;
    [SerializeField] private float power = 70f;
    [SerializeField] private float radius = 3f;
    private float timer;

    void Update()
    {
        // Still hanging under the drone.
        if (transform.parent != null) return;

        timer += Time.deltaTime;
        CanvasFallow.instance.CreateHacking(transform, maxTimer, maxTimer - timer, LocalizationManager.GetWord("BeforeBomb"), -40f);
        if (timer >= maxTimer)
        {
            CanvasFallow.instance.DestroyHacking(transform);
            Grenade g = GetComponent<Grenade>();
            g.StartCoroutine(g.ExplosionBarrel(power, radius));
            GetComponentInChildren<Renderer>().enabled = false;
            // Kept for the blast effect, then removed.
            Destroy(gameObject, 3f);
            enabled = false;
        }
    }
}
