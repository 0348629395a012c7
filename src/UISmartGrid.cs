/*
 * Lays out the children of this widget in one row or column inside the widget's own bounds.
 * Reposition sorts the children, gets the first item's leading-edge offset from one of the
 * CalcStartPosition overloads, places each child's leading edge there, and advances the offset
 * through UpdateLocalOffset. VAlignement sets the cross axis, and OnReposition runs once every
 * child is placed.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("NGUI/AOE/UI/Smart Grid")]
[ExecuteInEditMode]
public class UISmartGrid : UIWidget
{
	public enum DirectionType {
		Horizontal,
		Vertical
	}
	public enum AlignementType {
		LeftOrTop,
		Center,
		RightOrBottom,
		Equipartition
	}
	public enum VAlignementType {
		Top,
		Center,
		Bottom,
	}
	public enum ItemSizeType {
		Fixed,
		Dynamic
	}
	public ItemSizeType ItemSize = ItemSizeType.Dynamic;
	public AlignementType Alignement = AlignementType.Center;
	public VAlignementType VAlignement = VAlignementType.Center;
	public bool ConsiderChildren = true;
	[SerializeField]
	private bool m_padFirst;
	public DirectionType Direction;
	public Vector2 Padding = Vector2.zero;
	/// <summary>
	/// Gap used in Equipartition mode; CalcStartPosition overwrites it on every layout with more
	/// than one child, so inspector values do not persist there.
	/// </summary>
	public Vector2 EqualPadding = Vector2.zero;
	public List<EventDelegate> OnReposition;
	public bool ConsiderInactive;
	/// <summary>
	/// In Equipartition, true spreads the free space over count+1 gaps including both ends; false
	/// uses count-1 gaps, so the first and last items touch the bounds.
	/// </summary>
	[SerializeField]
	private bool m_padFirstLast = true;
	public UIGrid.Sorting sorting;
    [SerializeField]
    private Vector2 m_fixedItemSize = Vector2.zero;

    private bool needUpdate = true;

	/// <summary>
	/// Fallback order when sorting is none of Alphabetic, Horizontal or Vertical; subclasses can
	/// override it.
	/// </summary>
	protected virtual void Sort(List<Transform> list)
	{
		list.Sort(UIGrid.SortByName);
	}

	[ContextMenu("Execute")]
	public void Reposition()
	{
		Bounds bounds = CalculateBounds();

		float localOffset = 0f;
		List<Transform> children = Utility.GetChildren(transform, ConsiderInactive);

		if (sorting == UIGrid.Sorting.Alphabetic) {
			children.Sort(UIGrid.SortByName);
		} else if (sorting == UIGrid.Sorting.Horizontal) {
			children.Sort(UIGrid.SortHorizontal);
		} else if (sorting == UIGrid.Sorting.Vertical) {
			children.Sort(UIGrid.SortVertical);
		} else {                    
			Sort(children);
		}
		if (Alignement == AlignementType.Center || Alignement == AlignementType.Equipartition)
		{
			localOffset = CalcStartPosition(bounds, children);
		}
		else
		{
			localOffset = CalcStartPosition(bounds);
		}
		

		for (int i = 0, count = children.Count; i < count; i++)
		{
    		Transform t = children[i];
			// Bounds are measured before ResizeItem, so on this pass placement uses the child's
			// size from before any fixed resize.
			Bounds childBounds = NGUIMath.CalculateRelativeWidgetBounds(t, t, ConsiderInactive, ConsiderChildren);

			Vector3 localPosition = Vector3.zero;

			if (ItemSize == ItemSizeType.Fixed)
			{
				ResizeItem(t);
			}

			if (Direction == DirectionType.Horizontal)
			{
				switch(Alignement)
				{
				case AlignementType.LeftOrTop:
				case AlignementType.Center:
				case AlignementType.Equipartition:
					// Puts the child's left edge at localOffset; the RightOrBottom case below puts
					// its right edge there instead.
					localPosition.x = localOffset - (childBounds.center.x - childBounds.extents.x);
					break;
				case AlignementType.RightOrBottom:
					localPosition.x = localOffset - (childBounds.center.x + childBounds.extents.x);
					break;
				}

				switch(VAlignement)
				{
				case VAlignementType.Top:
					localPosition.y = bounds.center.y + bounds.extents.y - childBounds.extents.y - childBounds.center.y;
					break;
				case VAlignementType.Center:
					localPosition.y = bounds.center.y - childBounds.center.y;
					break;
				case VAlignementType.Bottom:
					localPosition.y = bounds.center.y - bounds.extents.y + childBounds.extents.y - childBounds.center.y;
					break;
				}
			}
			else
			{
				switch(Alignement)
				{
				case AlignementType.LeftOrTop:
				case AlignementType.Center:
				case AlignementType.Equipartition:
					// Columns run downward, so the child's top edge sits at localOffset; for
					// RightOrBottom its bottom edge does.
					localPosition.y = localOffset - (childBounds.center.y + childBounds.extents.y);
					break;
				case AlignementType.RightOrBottom:
					localPosition.y = localOffset - (childBounds.center.y - childBounds.extents.y);
					break;
				}

				switch(VAlignement)
				{
				// In a column VAlignement acts on x: Top aligns left edges and Bottom aligns right
				// edges.
				case VAlignementType.Top:
					localPosition.x = bounds.center.x - bounds.extents.x + childBounds.extents.x - childBounds.center.x;
					break;
				case VAlignementType.Center:
					localPosition.x = bounds.center.x - childBounds.center.x;
					break;
				case VAlignementType.Bottom:
					localPosition.x = bounds.center.x + bounds.extents.x - childBounds.extents.x - childBounds.center.x;
					break;
				}
			}
			
			
			UpdateLocalOffset(ref localOffset, childBounds.extents);

			t.localPosition = localPosition;

		}
		EventDelegate.Execute(OnReposition);
	}

	private float CalcStartPosition(Bounds bounds, List<Transform> children)
	{
		float startPosition = 0f;
		if (Direction == DirectionType.Horizontal)
		{
			startPosition = bounds.center.x;
		}
		else
		{
			startPosition = bounds.center.y;
		}

		int childrenCount = children.Count;
		float globalChildrenBoundsSize = 0;

		// Row sizes are summed as negatives and column sizes as positives, so adding half the sum
		// to the centre gives the leading edge: left for rows, top for columns.
		for (int i = 0; i < childrenCount; i++)
		{
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(children[i], children[i],
				ConsiderInactive, ConsiderChildren);
			if (Direction == DirectionType.Horizontal)
			{
				globalChildrenBoundsSize -= b.size.x;
			}
			else
			{
				globalChildrenBoundsSize += b.size.y;
			}
			
			// Center adds Padding between neighbours only, count-1 times. Example: widths 40 and
			// 60, Padding.x 10 and centre 0 give a sum of -110 and a start of -55, so the items
			// span -55..-15 and -5..55.
			if (i > 0 && Alignement == AlignementType.Center)
			{
				if (Direction == DirectionType.Horizontal)
				{
					globalChildrenBoundsSize -= Padding.x;
				}
				else
				{
					globalChildrenBoundsSize += Padding.y;
				}
			}
		}


		// Example: width 200 and children 40 and 60 with m_padFirstLast true give EqualPadding
		// (200-100)/3 = 33.3 and a start of -66.7, leaving 33.3 at each end. With false, the gap
		// is 100 and the start is -100. A single child is simply centred.
		if (Alignement == AlignementType.Equipartition && childrenCount > 1)
		{
			EqualPadding = Vector2.zero;

			int additionalPadding = m_padFirstLast ? 1 : -1;
			if (Direction == DirectionType.Horizontal)
			{
				EqualPadding.x = Mathf.Max((bounds.extents.x * 2 - Mathf.Abs(globalChildrenBoundsSize)) / (childrenCount + additionalPadding), 0);
				return startPosition + globalChildrenBoundsSize/2 - (EqualPadding.x * (childrenCount - 1)/2);
			}
			else
			{
				EqualPadding.y = Mathf.Max((bounds.extents.y * 2 - Mathf.Abs(globalChildrenBoundsSize)) / (childrenCount + additionalPadding), 0);
				return startPosition + globalChildrenBoundsSize/2 + (EqualPadding.y * (childrenCount - 1)/2);
			}
		}
		else
		{
			return startPosition + globalChildrenBoundsSize/2;
		}
	}
	private float CalcStartPosition(Bounds bounds)
	{
		float localOffset = 0f;
		float padding = 0;
		// This overload serves LeftOrTop and RightOrBottom; with m_padFirst the first item is
		// inset from that edge by the axis padding.
		if (m_padFirst)
		{
			if (Direction == DirectionType.Horizontal)
			{
				padding = Padding.x;
			}
			else
			{
				padding = Padding.y;
			}
		}


		if (Direction == DirectionType.Horizontal)
		{
			switch(Alignement)
			{
			case AlignementType.LeftOrTop:
				localOffset = bounds.center.x - bounds.extents.x + padding;
				break;
			case AlignementType.RightOrBottom:
				localOffset = bounds.center.x + bounds.extents.x - padding;
				break;
			}
		}
		else
		{
			switch(Alignement)
			{
			case AlignementType.LeftOrTop:
				localOffset = bounds.center.y + bounds.extents.y - padding;
				break;
			case AlignementType.RightOrBottom:
				localOffset = bounds.center.y - bounds.extents.y + padding;
				break;
			}
		}
		return localOffset;
	}
    private void LateUpdate()
	{
        // needUpdate starts true and is cleared only here, so this lays out once, on the first
        // LateUpdate.
        if (needUpdate)
        {
            Reposition();
            needUpdate = false;
        }
	}
    private void ResizeItem(Transform item)
    {
        // Only children with a UIWidget are resized; a non-positive fixed width or height throws
        // and ends Reposition before OnReposition runs.
        UIWidget widget = item.GetComponent<UIWidget>();
        if (widget)
        {
            if (m_fixedItemSize.x > 0)
                widget.width = Mathf.RoundToInt(m_fixedItemSize.x);
            else
                throw new UnityException("Please set a width for fixed item size");

            if (m_fixedItemSize.y > 0)
                widget.height = Mathf.RoundToInt(m_fixedItemSize.y);
            else
                throw new UnityException("Please set a height for fixed item size");
        }
    }
	private void UpdateLocalOffset(ref float localOffset, Vector3 extents)
	{
		float deltaSize = 0;
		float paddingX = Padding.x;
		float paddingY = Padding.y;

		if (Alignement == AlignementType.Equipartition)
		{
			paddingX = EqualPadding.x;
			paddingY = EqualPadding.y;
		}
		// Fixed mode steps by m_fixedItemSize instead of the measured extents, so spacing stays
		// uniform when children differ in size.
		if (ItemSize == ItemSizeType.Dynamic)
		{
			if (Direction == DirectionType.Horizontal)
			{
				deltaSize = extents.x*2 + paddingX;
			}
			else
			{
				deltaSize = extents.y*2 + paddingY;
			}
		}
		else
		{
			if (Direction == DirectionType.Horizontal)
			{
				deltaSize = m_fixedItemSize.x + paddingX;
			}
			else
			{
				deltaSize = m_fixedItemSize.y + paddingY;
			}
		}
		// Rows advance rightward except in RightOrBottom, which walks left from the right edge;
		// columns advance downward except in RightOrBottom, which walks up from the bottom.
		switch (Alignement)
		{
		case AlignementType.LeftOrTop:
			if (Direction == DirectionType.Horizontal)
			{
				localOffset += deltaSize;
			}
			else
			{
				localOffset -= deltaSize;
			}
			break;
		case AlignementType.RightOrBottom:
			if (Direction == DirectionType.Horizontal)
			{
				localOffset -= deltaSize;
			}
			else
			{
				localOffset += deltaSize;
			}
			break;
		case AlignementType.Center:
		case AlignementType.Equipartition:
			if (Direction == DirectionType.Horizontal)
			{
				localOffset += deltaSize;
			}
			else
			{
				localOffset -= deltaSize;
			}
			break;    
		}
	}


	void Awake()
	{
		// Rebuilds the layout whenever the widget raises onChange.
		onChange = () => { Reposition(); };
	}
	void OnEnable()
	{
		Reposition();
	}
}
