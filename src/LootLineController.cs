using UnityEngine;

/// <summary>
/// Spawned at a wardrobe item the loot drone takes. The line runs from the item, which travels
/// along it at speed, to the drone; it is removed when the item reaches the drone.
/// </summary>
public class LootLineController : MonoBehaviour
{
    [SerializeField] private float speed = 10f;
    private LineRenderer line;
    private Transform drone;
    private Vector3 point;

    public void Set(Transform drone)
    {
        this.drone = drone;
        point = transform.position;
        line = GetComponent<LineRenderer>();
        line.positionCount = 2;
    }

    void Update()
    {
        if (drone == null)
        {
            Destroy(gameObject);
            return;
        }
        point = Vector3.MoveTowards(point, drone.position, speed * Time.deltaTime);
        line.SetPosition(0, point);
        line.SetPosition(1, drone.position);
        if (point == drone.position)
        {
            Destroy(gameObject);
        }
    }
}
