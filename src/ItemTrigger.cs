/*
 * Shows the item button over this spot while an object tagged PlayerEvent is inside the trigger,
 * and removes it on exit. Tutorial spots show it only when butShow is set.
 */
using UnityEngine;

public class ItemTrigger : MonoBehaviour
{
    [SerializeField]
    ItemFind itemFind;

    void OnTriggerEnter(Collider other)
    {
        // Check for item find
        if (!itemFind.tutorial)
            if (other.gameObject.CompareTag("PlayerEvent"))
            {
                CanvasFallow.instance.CreateButtonItem(transform, itemFind);
            }
            
        // Exit removes the button whatever these flags are, so a button that was never shown is
        // also asked to be destroyed.
        if(itemFind.tutorial)
            if(itemFind.butShow)
                if (other.gameObject.CompareTag("PlayerEvent"))
                {
                    CanvasFallow.instance.CreateButtonItem(transform, itemFind);
                }
    }

    void OnTriggerExit(Collider other)
    {
        // Check for item find
        if (other.gameObject.CompareTag("PlayerEvent"))
        {
            CanvasFallow.instance.DestroyButtonItem(transform);
        }
    }
}
