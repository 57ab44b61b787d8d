// Stand-in of UnityEngine.UI's layout components: GridLayoutGroup's settings, ContentSizeFitter,
// LayoutElement and LayoutUtility. Nothing is laid out; a preferred size is the LayoutElement's
// when it sets one, otherwise the RectTransform's own size.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class LayoutGroup : UIBehaviour { }

	/// <summary>
	/// Unlike Unity's GridLayoutGroup, these setters do not mark the layout for rebuild, and the
	/// stub never arranges any children.
	/// </summary>
	public class GridLayoutGroup : LayoutGroup
	{
		public enum Constraint { Flexible = 0, FixedColumnCount = 1, FixedRowCount = 2 }

		[SerializeField] Vector2 m_CellSize = new Vector2(100f, 100f);
		[SerializeField] Vector2 m_Spacing = Vector2.zero;
		[SerializeField] Constraint m_Constraint = Constraint.Flexible;
		[SerializeField] int m_ConstraintCount = 2;

		public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
		public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }
		public Constraint constraint { get { return m_Constraint; } set { m_Constraint = value; } }
		public int constraintCount { get { return m_ConstraintCount; } set { m_ConstraintCount = Mathf.Max(1, value); } }
	}

	/// <summary>
	/// This stub is empty and never resizes its RectTransform. Unity's ContentSizeFitter sets the
	/// size from the preferred or minimum size.
	/// </summary>
	public class ContentSizeFitter : UIBehaviour { }

	public class LayoutElement : UIBehaviour
	{
		[SerializeField] float m_PreferredWidth = -1f;
		[SerializeField] float m_PreferredHeight = -1f;

		public float preferredWidth { get { return m_PreferredWidth; } set { m_PreferredWidth = value; } }
		public float preferredHeight { get { return m_PreferredHeight; } set { m_PreferredHeight = value; } }
	}

	public static class LayoutUtility
	{
		/// <summary>
		/// Unity takes the larger of the minimum and preferred widths over all active layout
		/// components, ranked by priority, and gives 0 when none sets one. This stub instead
		/// returns the first enabled LayoutElement width that is not negative, and otherwise the
		/// RectTransform's sizeDelta.x.
		/// </summary>
		public static float GetPreferredWidth(RectTransform rect)
		{
			foreach (LayoutElement e in rect.GetComponents<LayoutElement>())
				if (e.enabled && e.preferredWidth >= 0) return e.preferredWidth;
			return rect.sizeDelta.x;
		}

		/// <summary>
		/// This stub has the same difference from Unity as GetPreferredWidth, using preferredHeight
		/// and sizeDelta.y.
		/// </summary>
		public static float GetPreferredHeight(RectTransform rect)
		{
			foreach (LayoutElement e in rect.GetComponents<LayoutElement>())
				if (e.enabled && e.preferredHeight >= 0) return e.preferredHeight;
			return rect.sizeDelta.y;
		}
	}
}
