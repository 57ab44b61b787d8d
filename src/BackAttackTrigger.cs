/*
 * While a PlayerEvent-tagged collider is inside this trigger, the PlayerController on that
 * collider's root gets this trigger's root as its attack target, and gets null on exit.
 */
using UnityEngine;

public class BackAttackTrigger : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("PlayerEvent"))
        {
            other.gameObject.transform.root.gameObject.GetComponent<PlayerController>().TargetAttack(transform.root.transform);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("PlayerEvent"))
        {
            other.gameObject.transform.root.gameObject.GetComponent<PlayerController>().TargetAttack(null);
        }
        
    }
}
