/*
 * Marks the player as hidden while the player stands inside this trigger and within a saved
 * distance of centerShadow. The check repeats every frame the player stays inside. Entering and
 * leaving both call SetColorShadow, and leaving also clears the flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShadowDetector : MonoBehaviour
{
    [SerializeField]
    Transform centerShadow;

    [SerializeField]
    float distance = 2;

    [SerializeField]
    List<BoxCollider> listBox = new List<BoxCollider>();

    // Use this for initialization
    void Start()
    {
        // The saved value replaces the one set in the inspector.
        distance = PlayerSave.GetFloat("ShadowDistance");

        BoxCollider[] boxs = GetComponentsInChildren<BoxCollider>();
        listBox.Clear();

        for(int i = 0; i < boxs.Length; i++)
        {
            listBox.Add(boxs[i]);
        }

    }

    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.CompareTag("PlayerEvent"))
        {
            // The PlayerController is on the parent of the collider tagged PlayerEvent.
            other.transform.parent.gameObject.GetComponent<PlayerController>().SetColorShadow();
        }
    }

    void OnTriggerStay (Collider other)
    {
        if (other.gameObject.CompareTag("PlayerEvent"))
        {
            // This local hides the field; the comparison below uses this.distance, so 1.5 against
            // 2 counts as shadow.
            var distance = Vector3.Distance(other.transform.position, centerShadow.position);

            other.transform.parent.gameObject.GetComponent<PlayerController>().shadow = distance < this.distance ? true : false;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("PlayerEvent"))
        {
            other.transform.parent.gameObject.GetComponent<PlayerController>().SetColorShadow();
            other.transform.parent.gameObject.GetComponent<PlayerController>().shadow = false;
        }
    }
}
