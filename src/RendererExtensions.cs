/*
 * Provides visibility tests for UI RectTransforms. Two of the tests project the four world corners
 * through a camera and count how many fall inside the full-screen rectangle. All four means fully
 * visible, and at least one means visible. A third test compares the element's position plus half
 * its size against an edge offset of a parent RectTransform, along either the vertical or the
 * horizontal axis.
 */
using UnityEngine;
public static class RendererExtensions
{
    // determines which corners are visible
    static int CountCornersVisibleFrom(this RectTransform rectTransform, Camera camera)
    {
        Rect screenBounds = new Rect(0f, 0f, Screen.width, Screen.height); // Screen space bounds (assumes camera renders across the entire screen)
        Vector3[] objectCorners = new Vector3[4];
        rectTransform.GetWorldCorners(objectCorners);

        int visibleCorners = 0;
        for (var i = 0; i < objectCorners.Length; i++) // For each corner in rectTransform
        {
            Vector3 tempScreenSpaceCorner = camera.WorldToScreenPoint(objectCorners[i]); // Transform world space position of corner to screen space
            // Rect.Contains with a Vector3 checks only x and y, so the depth of the projected
            // point plays no part.
            if (screenBounds.Contains(tempScreenSpaceCorner)) // If the corner is inside the screen
            {
                visibleCorners++;
            }
        }
        return visibleCorners;
    }

    // Determine how much of the rectTransform is visible from the camera. (All corners visible = fully visible)
    public static bool IsFullyVisibleFrom(this RectTransform rectTransform, Camera camera)
    {
        return CountCornersVisibleFrom(rectTransform, camera) == 4; // True if all 4 corners are visible
    }

    // Determine how much of the rectTransform is visible from the camera. (At least one cornders is visible = visible)
    public static bool IsVisibleFrom(this RectTransform rectTransform, Camera camera)
    {
        return CountCornersVisibleFrom(rectTransform, camera) > 0; // True if any corners are visible
    }

    public static bool isVisible(this RectTransform rectTransform, RectTransform parent, bool vertical = true) => _visible(rectTransform, parent, vertical);

    static bool _visible(this RectTransform rectTransform, RectTransform parent, bool vertical) {
        // Vertically, the element's y position plus half its height is compared with the parent's
        // offsetMin.y. Horizontally, it is compared with the parent's offsetMax.x.
        var parentPoint = vertical ? parent.offsetMin.y : parent.offsetMax.x;
        var objectSize = (vertical ? rectTransform.sizeDelta.y : rectTransform.sizeDelta.x) / 2f;
        var objectPoint = 0f;

        // In the horizontal case the point is the distance from the right screen edge plus half
        // the width. For example, Screen.width 1080, position.x 900 and width 200 give 1080 − 900
        // + 100 = 280.
        if (vertical) objectPoint = rectTransform.position.y + objectSize;
        else objectPoint = -(rectTransform.position.x - Screen.width) + objectSize;

        return objectPoint > parentPoint;
    }
}
