/*
 * Sample scroll cell that receives its index as a ScrollCellIndex message. It shows and names
 * itself "Cell N" and tints its image along a hue ramp spread over 50 cells.
 */
using UnityEngine;
using UnityEngine.UI;
public class ScrollIndexCallback1 : MonoBehaviour
{
    public Image image;
    public Text text;

    void ScrollCellIndex(int idx)
    {
        var data = "Cell " + idx;
        if (text != null) text.text = data;
        if (image != null) image.color = Rainbow(idx / 50f);
        gameObject.name = data;
    }

    /// <summary>
    /// Splits progress into six hue segments: 0.25 gives 1.5, so i = 1 and f = 0.5, which is (0.5,
    /// 1, 0). Progress clamps at 1, so i = 6 wraps to case 0 with f = 0, and any index of 50 or
    /// more is red.
    /// </summary>
    public static Color Rainbow(float progress)
    {
        progress = Mathf.Clamp01(progress);
        float r = 0, g = 0, b = 0;
        int i = (int)(progress * 6);
        float f = progress * 6 - i;
        float q = 1 - f;

        switch (i % 6)
        {
            case 0:
                r = 1; g = f; b = 0;
                break;
            case 1:
                r = q; g = 1; b = 0;
                break;
            case 2:
                r = 0; g = 1; b = f;
                break;
            case 3:
                r = 0; g = q; b = 1;
                break;
            case 4:
                r = f; g = 0; b = 1;
                break;
            case 5:
                r = 1; g = 0; b = q;
                break;
        }
        return new Color(r, g, b);
    }
}
