using UnityEngine;

/// <summary>
/// A patrol route placed by the designer in a scene. An Editor guard (EnemyController._type)
/// appends these waypoints, in order, to its route.
/// </summary>
public class PathSript : MonoBehaviour
{
    public Transform[] target;
}
