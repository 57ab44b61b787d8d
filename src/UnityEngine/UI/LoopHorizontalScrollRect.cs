/*
 * Horizontal form of LoopScrollRect. It measures items along x and adds or removes cells at either
 * end as the viewport passes the content edges. The threshold grows to 1.1 times the largest item
 * added, so a freshly added item is not deleted at once.
 */
namespace UnityEngine.UI
{
    /// <summary>
    /// Represents a looped horizontal scroll rect.
    /// </summary>
    [AddComponentMenu("UI/Loop Horizontal Scroll Rect", 50)]
    [DisallowMultipleComponent]
    public class LoopHorizontalScrollRect : LoopScrollRect
    {
        protected override float GetSize(RectTransform item)
        {
            // Spacing plus either the grid cell width or the item's preferred width, so spacing 10
            // with width 100 gives 110.
            float size = contentSpacing;
            if (m_GridLayout != null)
            {
                size += m_GridLayout.cellSize.x;
            }
            else
            {
                size += LayoutUtility.GetPreferredWidth(item);
            }
            return size;
        }

        protected override float GetDimension(Vector2 vector)
        {
            return vector.x;
        }

        protected override Vector2 GetVector(float value)
        {
            return new Vector2(-value, 0);
        }

        protected override void Awake()
        {
            base.Awake();
            directionSign = 1;

            // Only FixedRowCount grids are accepted; any other constraint logs an error but does
            // not stop the component.
            GridLayoutGroup layout = content.GetComponent<GridLayoutGroup>();
            if (layout != null && layout.constraint != GridLayoutGroup.Constraint.FixedRowCount)
            {
                Debug.LogError("[LoopHorizontalScrollRect] unsupported GridLayoutGroup constraint");
            }
        }

        protected override bool UpdateItems(Bounds viewBounds, Bounds contentBounds)
        {
            // Each end is checked separately, adding at most one item or deleting at most one item
            // per call. The result is true if anything changed.
            bool changed = false;
            if (viewBounds.max.x > contentBounds.max.x)
            {
                float size = NewItemAtEnd();
                if (size > 0)
                {
                    if (threshold < size)
                    {
                        // For example, adding a 110-wide item while threshold is 50 raises it to
                        // 121. The content must then extend 121 past the view before that end
                        // deletes, which prevents an add-then-delete loop.
                        threshold = size * 1.1f;   //avoid jitter
                    }
                    changed = true;
                }
            }
            else if (viewBounds.max.x < contentBounds.max.x - threshold)
            {
                float size = DeleteItemAtEnd();
                if (size > 0)
                {
                    changed = true;
                }
            }

            if (viewBounds.min.x < contentBounds.min.x)
            {
                float size = NewItemAtStart();
                if (size > 0)
                {
                    if (threshold < size)
                    {
                        threshold = size * 1.1f;   //avoid jitter
                    }
                    changed = true;
                }
            }
            else if (viewBounds.min.x > contentBounds.min.x + threshold)
            {
                float size = DeleteItemAtStart();
                if (size > 0)
                {
                    changed = true;
                }
            }
            return changed;
        }
    }
}
