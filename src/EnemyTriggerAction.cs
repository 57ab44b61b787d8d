/*
 * Keeps a trigger on the enemy's spine; when a PlayerEvent collider enters, it hands the drag
 * points to the player and opens a follow-canvas panel, closed on exit.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyTriggerAction : MonoBehaviour 
{
    [SerializeField] private Transform spine;
    public List<Transform>pointDrag = new List<Transform>();
    // Update is called once per frame
    void Update () 
    {
        transform.position = spine.position;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("PlayerEvent"))
        {
            // PlayerController is taken from the entering object's root.
            other.gameObject.transform.root.gameObject.GetComponent<PlayerController>().PointDrag(pointDrag);
            CanvasFallow.instance.CreatePanel(transform);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("PlayerEvent"))
        {
            CanvasFallow.instance.DestroyPanel(transform);
        }
    }
}
