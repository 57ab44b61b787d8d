/*
 * Picks a UI scale from the screen resolution in Start and applies it either as a Canvas scale
 * factor or as the RectTransform's local scale. Screen height selects a band with a base value,
 * and in most bands an aspect ratio below 1.5 swaps in a smaller value. Set divides the value by
 * index and records the result in scaleFactor.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class SizeContent : MonoBehaviour
{
    public float height;
    [SerializeField] Type _type;
    public float scaleFactor = 1;
    [SerializeField] float index = 1;

    public enum Type { Canvas, Panel }
    private void Start()
    {
        height = Screen.height;

        // For integer heights the bands never overlap, so exactly one applies; inside a band, a
        // later Set call overrides the earlier one.
        if (height <= 530)
            Set(0.7f);

        if (height > 530 && height <= 599)
            Set(0.85f);

        if (height > 599 && height <= 650)
        {
            Set(0.9f);
            // This band tests absolute width instead of aspect ratio: 1024×640 gives 0.75, and
            // 1136×640 gives 0.9.
            if (Screen.width < 1060)
                Set(0.75f);
        }

        if (height > 650 && height <= 719)
        {
            Set(1);
            if (Screen.width / height < 1.5f)
                Set(0.9f);
        }


        if (height > 719 && height <= 799)
        {
            // height is a float, so this is real division: 1280×720 gives 1.78 and Set(1.1), while
            // 960×720 gives 1.33 and Set(0.95).
            if (Screen.width / height < 1.5f)
                Set(0.95f);
            else
                Set(1.1f);
        }

        if (height > 799 && height <= 899)
        {
            Set(1.2f);
            if (Screen.width / height < 1.5f)
                Set(1.1f);
        }

        if (height > 899 && height <= 999)
        {
            Set(1.4f);
            if (Screen.width / height < 1.5f)
                Set(1.2f);
        }
        if (height > 999 && height <= 1079)
        {
            Set(1.5f);
            if (Screen.width / height < 1.5f)
                Set(1.3f);
        }
        if (height > 1079 && height <= 1199)
        {
            Set(1.6f);
            if (Screen.width / height < 1.5f)
                Set(1.4f);
        }
        if (height > 1199 && height <= 1299)
        {
            Set(1.8f);
            if (Screen.width / height < 1.5f)
                Set(1.5f);
        }
        if (height > 1299 && height <= 1439)
        {
            Set(2.1f);
            if (Screen.width / height < 1.5f)
                Set(1.8f);
        }
        if (height > 1439)
        {
            {
                Set(2.3f);
                if (Screen.width / height < 1.5f)
                    Set(1.9f);
            }
        }

    }

    public void Set(float value)
    {
        // index scales every band's value; for example, with index 2, a value of 1.1 becomes 0.55.
        if (index != 1)
            value /= index;

        // The Canvas type requires a Canvas component on this object; the Panel type keeps the z
        // scale at 1.
        if (_type == Type.Canvas)
            GetComponent<Canvas>().scaleFactor = value;
        else
            GetComponent<RectTransform>().localScale = new Vector3(value, value, 1);
        scaleFactor = value;
    }
}
