/*
 * Relays trigger contact by player, enemy or drone colliders to cameraEnemy: each frame inside
 * calls AddTarget, and leaving calls SetFind. Other code must assign cameraEnemy before any
 * contact, or these calls throw.
 */
using UnityEngine;

public class TriggerCamera : MonoBehaviour
{

    [HideInInspector]
    public CameraEnemy cameraEnemy;

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("PlayerCollider") || other.gameObject.CompareTag("EnemyCollider") || other.gameObject.CompareTag("Drone"))
        {
            cameraEnemy.SetFind();
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (other.gameObject.CompareTag("PlayerCollider") || other.gameObject.CompareTag("EnemyCollider") || other.gameObject.CompareTag("Drone"))
        {

            cameraEnemy.AddTarget(other.transform);
        }
    }
}
