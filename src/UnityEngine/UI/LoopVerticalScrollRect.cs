/*
 * Vertical form of LoopScrollRect that measures items and positions along y. UpdateItems compares
 * the visible area with the content bounds on each call, and adds or removes one item at each end.
 * threshold acts as a dead zone, so an item just added is not removed again at once.
 */
using UnityEngine.Events;

namespace UnityEngine.UI
{
    [AddComponentMenu("UI/Loop Vertical Scroll Rect", 51)]
    [DisallowMultipleComponent]
    public class LoopVerticalScrollRect : LoopScrollRect
    {
        public LoopVerticalScrollRect()
        {}

        protected override float GetSize(RectTransform item)
        {
            // Item extent is spacing plus the grid cell height, or the item's preferred height
            // when there is no grid. E.g. spacing 10 and cell height 100 give 110.
            float size = contentSpacing;
            if (m_GridLayout != null)
            {
                size += m_GridLayout.cellSize.y;
            }
            else
            {
                size += LayoutUtility.GetPreferredHeight(item);
            }
            return size;
        }

        protected override float GetDimension(Vector2 vector)
        {
            return vector.y;
        }

        protected override Vector2 GetVector(float value)
        {
            return new Vector2(0, value);
        }

        protected override void Awake()
        {
            base.Awake();

            // A sign of -1 makes the base class move content downward, so scrolling advances in
            // the negative y direction.
            directionSign = -1;
            GridLayoutGroup layout = content.GetComponent<GridLayoutGroup>();
            // Only FixedColumnCount grids are accepted. Any other constraint logs an error but
            // does not stop setup.
            if (layout != null && layout.constraint != GridLayoutGroup.Constraint.FixedColumnCount)
            {
                Debug.LogError("[LoopHorizontalScrollRect] unsupported GridLayoutGroup constraint");
            }
        }

        protected override bool UpdateItems(Bounds viewBounds, Bounds contentBounds)
        {
            bool changed = false;
            // Within 1 unit of the content's bottom edge, a new item is appended. E.g. with item
            // size 100 and threshold 50, threshold becomes 110.
            if (viewBounds.min.y < contentBounds.min.y + 1f)
            {
                // add bottom
                float size = NewItemAtEnd();
                if (size > 0)
                {
                    // don't move content with scroll bar
                    if (threshold < size)
                        threshold = size*1.1f;
                    changed = true;
                }
            }
            else if (viewBounds.min.y > contentBounds.min.y + threshold)
            {
                float size = DeleteItemAtEnd();
                if (size > 0)
                {
                    changed = true;
                }
            }

            // The top edge mirrors the bottom: add at the start when near it, remove when content
            // extends above the view by more than threshold.
            if (viewBounds.max.y > contentBounds.max.y - 1f)
            {
                // add top
                float size = NewItemAtStart();
                if (size > 0)
                {
                    // don't move content with scroll bar
                    if(threshold < size)
                        threshold = size * 1.1f;
                    changed = true;
                }
            }
            else if (viewBounds.max.y < contentBounds.max.y - threshold)
            {
                float size = DeleteItemAtStart();
                if (size > 0)
                {
                    changed = true;
                }
            }

            // True when any item was added or removed, so the caller knows the content changed.
            return changed;
        }
    }
}
