/*
 * Sample scroll cell that only writes "Cell N" into its text.
 */
using UnityEngine;
using UnityEngine.UI;
public class ScrollIndexCallback3 : MonoBehaviour
{
    public Text text;

    void ScrollCellIndex(int idx)
    {
        var data = "Cell " + idx;
        if (text != null) text.text = data;
    }
}
