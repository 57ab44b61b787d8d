/*
 * Refills button with every child HelpButton whenever the editor draws gizmos.
 */
using UnityEngine;

public class ListButton : MonoBehaviour
{
    public HelpButton[] button;

    void OnDrawGizmos()
    {
        button = GetComponentsInChildren<HelpButton>();
    }
}
