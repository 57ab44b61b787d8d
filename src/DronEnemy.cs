/*
 * MonoBehaviour component whose per-frame Update has an empty body.
 */
using UnityEngine;

public class DronEnemy : MonoBehaviour
{
    void Update()
    {
        
    }
}
