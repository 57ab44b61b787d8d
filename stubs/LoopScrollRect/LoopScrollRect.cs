// Stand-in for the abstract base LoopScrollRect of the LoopScrollRect asset (a scroll list that
// recycles its cells), a replacement written for this project from its subclasses in src
// (LoopVerticalScrollRect, LoopHorizontalScrollRect), its data sources (LoopScrollDataSource.cs)
// and samples (SG). It is built into the game's assembly, beside those files. It holds cells only
// for the part of the totalCount items (below zero: endless) that is in view: RefillCells lays
// them out from item `offset` under content; each frame after the content moves, the subclass's
// UpdateItems adds cells at the edge coming into view and takes away those leaving it. Cells come
// from the list's pool (each marked by an SG.PoolObject) or are instantiated from the prefab that
// Resources holds as prefabPoolName, and each cell put to use is filled by dataSource (by default
// LoopScrollSendIndexSource: SendMessage("ScrollCellIndex", index)). There is no layout pass
// here: cells are placed one per line from the content's start edge (top or left).
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class LoopScrollRect : UIBehaviour
	{
		public string prefabPoolName = "";
		public int totalCount;
		[NonSerialized] public LoopScrollDataSource dataSource = LoopScrollSendIndexSource.Instance;
		public RectTransform content;
		protected float contentSpacing;
		protected GridLayoutGroup m_GridLayout;
		protected int directionSign;
		protected float threshold;
		protected int itemTypeStart, itemTypeEnd;
		List<RectTransform> pool = new List<RectTransform>();
		bool filled;

		protected abstract float GetSize(RectTransform item);
		protected abstract float GetDimension(Vector2 vector);
		protected abstract Vector2 GetVector(float value);
		protected abstract bool UpdateItems(Bounds viewBounds, Bounds contentBounds);

		protected override void Awake()
		{
			base.Awake();
			m_GridLayout = content.GetComponent<GridLayoutGroup>();
		}

		public void RefillCells(int offset = 0)
		{
			filled = true;
			while (content.childCount > 0) ReturnCell(content.GetChild(0));
			itemTypeStart = itemTypeEnd = totalCount >= 0 ? Mathf.Clamp(offset, 0, totalCount) : offset;
			content.sizeDelta -= Axis() * GetDimension(content.sizeDelta);
			Bounds view = ViewBounds(), bounds = ContentBounds();
			content.anchoredPosition += GetVector(directionSign < 0 ? GetDimension(view.max) - GetDimension(bounds.max) : GetDimension(bounds.min) - GetDimension(view.min));
			Refresh();
		}

		protected virtual void LateUpdate()
		{
			if (filled) Refresh();
		}

		void Refresh()
		{
			for (int guard = 0; guard < 1000; guard++)
				if (!UpdateItems(ViewBounds(), ContentBounds())) break;
		}

		protected float NewItemAtStart()
		{
			if (totalCount >= 0 && itemTypeStart <= 0) return 0;
			RectTransform cell = GetCell(--itemTypeStart);
			cell.SetAsFirstSibling();
			float size = GetSize(cell);
			Layout(size);
			return size;
		}

		protected float NewItemAtEnd()
		{
			if (totalCount >= 0 && itemTypeEnd >= totalCount) return 0;
			RectTransform cell = GetCell(itemTypeEnd++);
			Layout(0);
			return GetSize(cell);
		}

		protected float DeleteItemAtStart()
		{
			if (content.childCount == 0) return 0;
			RectTransform cell = (RectTransform)content.GetChild(0);
			float size = GetSize(cell);
			ReturnCell(cell);
			itemTypeStart++;
			Layout(-size);
			return size;
		}

		protected float DeleteItemAtEnd()
		{
			if (content.childCount == 0) return 0;
			RectTransform cell = (RectTransform)content.GetChild(content.childCount - 1);
			float size = GetSize(cell);
			ReturnCell(cell);
			itemTypeEnd--;
			Layout(0);
			return size;
		}

		RectTransform GetCell(int index)
		{
			RectTransform cell;
			if (pool.Count > 0)
			{
				cell = pool[pool.Count - 1];
				pool.RemoveAt(pool.Count - 1);
			}
			else
			{
				cell = (RectTransform)Instantiate(Resources.Load<GameObject>(prefabPoolName)).transform;
				cell.gameObject.AddComponent<SG.PoolObject>().poolName = prefabPoolName;
			}
			cell.GetComponent<SG.PoolObject>().isPooled = false;
			cell.SetParent(content, false);
			cell.gameObject.SetActive(true);
			dataSource.ProvideData(cell, index);
			return cell;
		}

		void ReturnCell(Transform cell)
		{
			cell.GetComponent<SG.PoolObject>().isPooled = true;
			cell.gameObject.SetActive(false);
			cell.SetParent(transform, false);
			pool.Add((RectTransform)cell);
		}

		// The axis as a positive unit vector; GetVector(1) points from the end toward the start.
		Vector2 Axis()
		{
			Vector2 u = GetVector(1f);
			return new Vector2(Mathf.Abs(u.x), Mathf.Abs(u.y));
		}

		// Where the pivot lies between the start edge (0) and the end edge (1).
		float FromStart(Vector2 pivot) { return directionSign < 0 ? 1f - GetDimension(pivot) : GetDimension(pivot); }

		/// <summary>Sizes the content to its cells and places them one after another from its start
		/// edge. The content moves so that the cells that stay keep their place on screen: the
		/// start grew by grownAtStart, any other change is at the end.</summary>
		void Layout(float grownAtStart)
		{
			Vector2 u = GetVector(1f);
			float old = GetDimension(content.sizeDelta), length = 0;
			foreach (Transform t in content) length += GetSize((RectTransform)t);
			content.sizeDelta += Axis() * (length - old);
			float f = FromStart(content.pivot), offset = 0;
			content.anchoredPosition += GetVector((1f - f) * grownAtStart - f * (length - old - grownAtStart));
			foreach (Transform t in content)
			{
				RectTransform cell = (RectTransform)t;
				float size = GetSize(cell), own = size - contentSpacing;
				cell.sizeDelta += Axis() * (own - GetDimension(cell.sizeDelta));
				Vector2 p = cell.anchoredPosition;
				cell.anchoredPosition = p + u * (f * length - offset - FromStart(cell.pivot) * own - Vector2.Dot(p, u));
				offset += size;
			}
		}

		Bounds ViewBounds()
		{
			Rect r = ((RectTransform)transform).rect;
			return new Bounds(r.center, r.size);
		}

		// The content's rectangle in the view's space.
		Bounds ContentBounds()
		{
			Vector3[] corners = new Vector3[4];
			content.GetWorldCorners(corners);
			Bounds b = new Bounds(transform.InverseTransformPoint(corners[0]), Vector3.zero);
			for (int i = 1; i < 4; i++) b.Encapsulate(transform.InverseTransformPoint(corners[i]));
			return b;
		}
	}
}
