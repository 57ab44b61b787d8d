/*
 * Forwards trigger contacts from a child collider to the AI or Turret component on the object's
 * root, chosen by the serialized _type. Start caches only the component for that type, so the
 * other field stays null and is read only in its own branch. Objects entering are filtered by tag
 * before _OnEnter is called, and objects leaving are reported through _OnExit.
 */
using UnityEngine;

public class AICollider : MonoBehaviour
{
    [SerializeField] private Type _type;

    private AI ai;
    private Turret turret;

    private void Start()
    {
        if (_type == Type.Enemy)
            ai = transform.root.GetComponent<AI>();
        if (_type == Type.Turret)
            turret = transform.root.GetComponent<Turret>();
    }

    private void OnTriggerEnter(Collider other)
    {
        // The bool is false for the player or an active drone, and true for a different
        // Enemy-tagged object; the root check keeps this enemy from reporting its own colliders.
        if (_type == Type.Enemy)
        {
            if (other.CompareTag("Player"))
                ai._OnEnter(other.transform,false);
            if (other.CompareTag("Drone") && other.gameObject.GetComponent<DroneController>() != null && other.gameObject.GetComponent<DroneController>().enabled)
                ai._OnEnter(other.transform,false);
            if (other.CompareTag("Enemy") && other.transform != transform.root)
                ai._OnEnter(other.transform,true);
        }
        if (_type == Type.Turret)
        {
            if (other.CompareTag("Player"))
                turret._OnEnter(other.transform);
            if (other.CompareTag("Drone") && other.gameObject.GetComponent<DroneController>() != null && other.gameObject.GetComponent<DroneController>().enabled)
                turret._OnEnter(other.transform);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (_type == Type.Enemy)
        {
            // Exit does no DroneController check, so a drone that leaves while disabled is still
            // reported.
            if (other.CompareTag("Player") || other.CompareTag("Drone"))
                ai._OnExit(other.transform,false);
            if (other.CompareTag("Enemy") && other.transform != transform.root)
                ai._OnExit(other.transform,true);
        }
        if (_type == Type.Turret)
        {
            if (other.CompareTag("Player") || other.CompareTag("Drone"))
                turret._OnExit(other.transform);
        }
    }
    
    public enum Type{Enemy,Turret}
}
