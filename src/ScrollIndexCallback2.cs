/*
 * Sample scroll cell that labels itself and cycles its preferred width through three values by
 * index.
 */
using UnityEngine;
using UnityEngine.UI;
public class ScrollIndexCallback2 : MonoBehaviour
{
    static float[] randomWidths = new float[] { 100, 150, 50 };
    public Text text;
    public LayoutElement element;

    void ScrollCellIndex(int idx)
    {
        var data = "Cell " + idx;
        if (text != null) text.text = data;
        // Abs keeps negative indices in range, so idx 4 and idx -4 both pick 150.
        element.preferredWidth = randomWidths[Mathf.Abs(idx) % 3];
        gameObject.name = data;
    }
}
