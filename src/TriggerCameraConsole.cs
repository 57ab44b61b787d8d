/*
 * Tracks which generator zones overlap the console's trigger in cc.listGenerator and turns the
 * console light on when one enters and off when none remain. The list stores each zone collider's
 * parent object.
 */
using System.Collections.Generic;
using UnityEngine;

public class TriggerCameraConsole : MonoBehaviour
{
    [SerializeField]
    ConsoleCamera cc;

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("GeneratorZone"))
        {
            cc.SetLight(true);

            // The IndexOf check keeps repeated entries of the same generator from adding
            // duplicates.
            if (cc.listGenerator.IndexOf(other.gameObject.transform.parent.gameObject)== -1)
            {
                cc.listGenerator.Add(other.gameObject.transform.parent.gameObject);
            }
        }

    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("GeneratorZone"))
        {
            cc.listGenerator.Remove(other.gameObject.transform.parent.gameObject);

            // The light turns off only when the last tracked generator has left.
            if (cc.listGenerator.Count <= 0)
            {
                cc.SetLight(false);
            }
        }
    }
}
