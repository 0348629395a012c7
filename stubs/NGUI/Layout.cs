// Stand-in for the NGUI toolkit: layout and scrolling (UIGrid, UITable, UIScrollView, SpringPanel,
// UICenterOnChild). Grids and tables place their children on the engine's
// transforms; scroll views move their content and panel clip offset.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Places its children in cells of cellWidth x cellHeight, maxPerLine to a line.</summary>
public class UIGrid : UIWidgetContainer
{
	public enum Arrangement { Horizontal, Vertical, CellSnap }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

	public delegate void OnReposition();

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;
	public OnReposition onReposition;
	public Comparison<Transform> onCustomSort;

	protected bool mReposition;
	protected bool mInitDone;

	public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

	public static int SortByName(Transform a, Transform b) { return string.CompareOrdinal(a.name, b.name); }
	public static int SortHorizontal(Transform a, Transform b) { return a.localPosition.x.CompareTo(b.localPosition.x); }
	public static int SortVertical(Transform a, Transform b) { return b.localPosition.y.CompareTo(a.localPosition.y); }

	/// <summary>The children to place, in their sorted order.</summary>
	public List<Transform> GetChildList()
	{
		Transform myTrans = transform;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < myTrans.childCount; ++i)
		{
			Transform t = myTrans.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
		}
		if (sorting == Sorting.Alphabetic) list.Sort(SortByName);
		else if (sorting == Sorting.Horizontal) list.Sort(SortHorizontal);
		else if (sorting == Sorting.Vertical) list.Sort(SortVertical);
		else if (sorting == Sorting.Custom && onCustomSort != null) list.Sort(onCustomSort);
		return list;
	}

	/// <summary>Places the children now and calls onReposition.</summary>
	[ContextMenu("Execute")]
	public virtual void Reposition()
	{
		mReposition = false;
		mInitDone = true;
		ResetPosition(GetChildList());
		if (onReposition != null) onReposition();
	}

	protected void ResetPosition(List<Transform> list)
	{
		int x = 0, y = 0, maxX = 0, maxY = 0;
		Vector3[] targets = new Vector3[list.Count];
		for (int i = 0; i < list.Count; ++i)
		{
			Transform t = list[i];
			Vector3 pos = t.localPosition;
			float depth = pos.z;
			if (arrangement == Arrangement.CellSnap)
			{
				if (cellWidth > 0f) pos.x = Mathf.Round(pos.x / cellWidth) * cellWidth;
				if (cellHeight > 0f) pos.y = Mathf.Round(pos.y / cellHeight) * cellHeight;
			}
			else pos = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * x, -cellHeight * y, depth) : new Vector3(cellWidth * y, -cellHeight * x, depth);
			targets[i] = pos;
			maxX = Mathf.Max(maxX, x);
			maxY = Mathf.Max(maxY, y);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}

		// The pivot decides which point of the whole block sits at the grid's origin.
		if (pivot != UIWidget.Pivot.TopLeft && arrangement != Arrangement.CellSnap)
		{
			Vector2 po = NGUIMath.GetPivotOffset(pivot);
			float w = (arrangement == Arrangement.Horizontal ? maxX : maxY) * cellWidth;
			float h = (arrangement == Arrangement.Horizontal ? maxY : maxX) * cellHeight;
			float fx = Mathf.Lerp(0f, w, po.x), fy = Mathf.Lerp(-h, 0f, po.y);
			for (int i = 0; i < targets.Length; ++i) { targets[i].x -= fx; targets[i].y -= fy; }
		}

		for (int i = 0; i < list.Count; ++i) list[i].localPosition = targets[i];
	}

	protected virtual void Start()
	{
		if (!mInitDone) Reposition();
	}

	protected virtual void Update()
	{
		if (mReposition) Reposition();
	}
}

/// <summary>Places its children in columns, each cell as large as the largest child of its row and column.</summary>
public class UITable : UIWidgetContainer
{
	public enum Direction { Down, Up }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

	public delegate void OnReposition();

	public int columns;
	public Direction direction = Direction.Down;
	public Sorting sorting = Sorting.None;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public bool hideInactive = true;
	public Vector2 padding = Vector2.zero;
	public OnReposition onReposition;
	public Comparison<Transform> onCustomSort;

	protected bool mReposition;
	protected bool mInitDone;

	public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

	public List<Transform> GetChildList()
	{
		Transform myTrans = transform;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < myTrans.childCount; ++i)
		{
			Transform t = myTrans.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
		}
		if (sorting == Sorting.Alphabetic) list.Sort(UIGrid.SortByName);
		else if (sorting == Sorting.Horizontal) list.Sort(UIGrid.SortHorizontal);
		else if (sorting == Sorting.Vertical) list.Sort(UIGrid.SortVertical);
		else if (sorting == Sorting.Custom && onCustomSort != null) list.Sort(onCustomSort);
		return list;
	}

	[ContextMenu("Execute")]
	public virtual void Reposition()
	{
		mReposition = false;
		mInitDone = true;
		RepositionVariableSize(GetChildList());
		if (onReposition != null) onReposition();
	}

	protected void RepositionVariableSize(List<Transform> children)
	{
		int cols = columns > 0 ? children.Count / columns + 1 : 1;
		int rows = columns > 0 ? columns : children.Count;
		Bounds[] bounds = new Bounds[children.Count];
		float[] colWidth = new float[Mathf.Max(rows, 1)];
		float[] rowHeight = new float[Mathf.Max(cols, 1)];

		for (int i = 0; i < children.Count; ++i)
		{
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(children[i], !hideInactive);
			Vector3 scale = children[i].localScale;
			b.min = Vector3.Scale(b.min, scale);
			b.max = Vector3.Scale(b.max, scale);
			bounds[i] = b;
			int c = columns > 0 ? i % columns : i, r = columns > 0 ? i / columns : 0;
			colWidth[c] = Mathf.Max(colWidth[c], b.size.x);
			rowHeight[r] = Mathf.Max(rowHeight[r], b.size.y);
		}

		float x = 0f, y = 0f, totalW = 0f, totalH = 0f;
		for (int i = 0; i < children.Count; ++i)
		{
			int c = columns > 0 ? i % columns : i, r = columns > 0 ? i / columns : 0;
			if (c == 0 && i > 0) { x = 0f; y += rowHeight[r - 1] + padding.y * 2f; }
			Bounds b = bounds[i];
			Transform t = children[i];
			Vector3 pos = t.localPosition;
			pos.x = x + padding.x - b.min.x;
			float top = y + padding.y;
			pos.y = direction == Direction.Down ? -top - b.max.y : top - b.min.y;
			t.localPosition = pos;
			x += colWidth[c] + padding.x * 2f;
			totalW = Mathf.Max(totalW, x);
			totalH = Mathf.Max(totalH, y + rowHeight[r] + padding.y * 2f);
		}

		if (pivot != UIWidget.Pivot.TopLeft && children.Count > 0)
		{
			Vector2 po = NGUIMath.GetPivotOffset(pivot);
			float fx = Mathf.Lerp(0f, totalW, po.x);
			float fy = direction == Direction.Down ? Mathf.Lerp(-totalH, 0f, po.y) : Mathf.Lerp(0f, totalH, po.y);
			foreach (Transform t in children)
			{
				Vector3 p = t.localPosition;
				p.x -= fx;
				p.y -= fy;
				t.localPosition = p;
			}
		}
	}

	protected virtual void Start()
	{
		if (!mInitDone) Reposition();
	}

	protected virtual void LateUpdate()
	{
		if (mReposition) Reposition();
	}
}

/// <summary>
/// Moves its content (the children) inside the clipped panel on the same object: by dragging, by
/// momentum after a drag, by SetDragAmount and MoveRelative/MoveAbsolute.
/// </summary>
[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted, Custom }
	public enum DragEffect { None, Momentum, MomentumAndSpring }
	public enum ShowCondition { Always, OnlyIfNeeded, WhenDragging }

	public delegate void OnDragNotification();

	public static List<UIScrollView> list = new List<UIScrollView>();

	public Movement movement = Movement.Horizontal;
	public DragEffect dragEffect = DragEffect.MomentumAndSpring;
	public bool restrictWithinPanel = true;
	public bool disableDragIfFits;
	public bool smoothDragStart = true;
	public float scrollWheelFactor = 0.25f;
	public float momentumAmount = 35f;
	// The horizontal scroll bar is the prefab's (the code reads the home list's); the vertical one only one the code sets.
	public UIProgressBar horizontalScrollBar;
	[NonSerialized] public UIProgressBar verticalScrollBar;
	public ShowCondition showScrollBars = ShowCondition.OnlyIfNeeded;
	public Vector2 customMovement = new Vector2(1f, 0f);
	public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
	public OnDragNotification onDragStarted;
	public OnDragNotification onDragFinished;
	public OnDragNotification onMomentumMove;
	public OnDragNotification onStoppedMoving;

	[NonSerialized] public UICenterOnChild centerOnChild;

	protected Transform mTrans;
	protected UIPanel mPanel;
	protected Vector3 mMomentum = Vector3.zero;
	protected float mScroll;
	protected Bounds mBounds;
	protected bool mCalculatedBounds;
	protected bool mShouldMove;
	protected bool mIgnoreCallbacks;
	protected bool mPressed;
	protected bool mDragStarted;
	protected int mDragID = -10;
	protected Vector2 mDragStartOffset = Vector2.zero;

	public UIPanel panel { get { if (mPanel == null) mPanel = GetComponent<UIPanel>(); return mPanel; } }

	public bool isDragging { get { return mPressed && mDragStarted; } }

	/// <summary>Bounds of the content in the scroll view's local space.</summary>
	public virtual Bounds bounds
	{
		get
		{
			if (!mCalculatedBounds)
			{
				mCalculatedBounds = true;
				mTrans = transform;
				mBounds = NGUIMath.CalculateRelativeWidgetBounds(mTrans, mTrans);
			}
			return mBounds;
		}
	}

	public bool canMoveHorizontally { get { return movement == Movement.Horizontal || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.x != 0f); } }
	public bool canMoveVertically { get { return movement == Movement.Vertical || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.y != 0f); } }

	public virtual bool shouldMoveHorizontally
	{
		get
		{
			float size = bounds.size.x;
			if (panel.clipping == UIDrawCall.Clipping.SoftClip) size += mPanel.clipSoftness.x * 2f;
			return Mathf.RoundToInt(size - mPanel.width) > 0;
		}
	}

	public virtual bool shouldMoveVertically
	{
		get
		{
			float size = bounds.size.y;
			if (panel.clipping == UIDrawCall.Clipping.SoftClip) size += mPanel.clipSoftness.y * 2f;
			return Mathf.RoundToInt(size - mPanel.height) > 0;
		}
	}

	/// <summary>Whether the content sticks out of the clip area on an axis it may move on.</summary>
	protected virtual bool shouldMove
	{
		get
		{
			if (!disableDragIfFits) return true;
			Vector4 clip = panel.finalClipRegion;
			Bounds b = bounds;
			float hw = clip.z == 0f ? Screen.width : clip.z * 0.5f;
			float hh = clip.w == 0f ? Screen.height : clip.w * 0.5f;
			if (mPanel.clipping == UIDrawCall.Clipping.SoftClip) { hw -= mPanel.clipSoftness.x; hh -= mPanel.clipSoftness.y; }
			if (canMoveHorizontally && (b.min.x - clip.x + hw < -0.001f || b.max.x - clip.x - hw > 0.001f)) return true;
			if (canMoveVertically && (b.min.y - clip.y + hh < -0.001f || b.max.y - clip.y - hh > 0.001f)) return true;
			return false;
		}
	}

	/// <summary>Momentum in world units per 1/60 s.</summary>
	public Vector3 currentMomentum { get { return mMomentum; } set { mMomentum = value; mShouldMove = true; } }

	protected virtual void Awake()
	{
		mTrans = transform;
		mPanel = GetComponent<UIPanel>();
		if (mPanel != null && mPanel.clipping == UIDrawCall.Clipping.None) mPanel.clipping = UIDrawCall.Clipping.ConstrainButDontClip;
	}

	protected virtual void OnEnable()
	{
		if (!list.Contains(this)) list.Add(this);
		if (mTrans == null) mTrans = transform;
		if (mPanel == null) mPanel = GetComponent<UIPanel>();
	}

	protected virtual void OnDisable() { list.Remove(this); }

	/// <summary>
	/// Only the bars' values are set here. NGUI's Start also adds OnScrollBar to each bar's
	/// onChange, so moving a bar scrolls the content there; in this stub, moving a bar never moves
	/// the content.
	/// </summary>
	protected virtual void Start()
	{
		if (Application.isPlaying) UpdateScrollbars(true);
	}

	/// <summary>Brings the content back inside the clip area (springing, or at once when instant).</summary>
	public bool RestrictWithinBounds(bool instant) { return RestrictWithinBounds(instant, true, true); }

	public bool RestrictWithinBounds(bool instant, bool horizontal, bool vertical)
	{
		if (mPanel == null) mPanel = GetComponent<UIPanel>();
		if (mTrans == null) mTrans = transform;
		Bounds b = bounds;
		Vector3 constraint = mPanel.CalculateConstrainOffset(b.min, b.max);
		if (!horizontal) constraint.x = 0f;
		if (!vertical) constraint.y = 0f;
		if (constraint.sqrMagnitude <= 0.1f) return false;
		if (!instant && dragEffect == DragEffect.MomentumAndSpring)
		{
			Vector3 pos = mTrans.localPosition + constraint;
			pos.x = Mathf.Round(pos.x);
			pos.y = Mathf.Round(pos.y);
			SpringPanel.Begin(mPanel.gameObject, pos, 8f);
		}
		else
		{
			MoveRelative(constraint);
			if (Mathf.Abs(constraint.x) > 0.01f) mMomentum.x = 0f;
			if (Mathf.Abs(constraint.y) > 0.01f) mMomentum.y = 0f;
			mScroll = 0f;
		}
		return true;
	}

	/// <summary>Stops a running SpringPanel.</summary>
	public void DisableSpring()
	{
		SpringPanel sp = NGUITools.Existing<SpringPanel>(gameObject);
		if (sp != null) sp.enabled = false;
	}

	/// <summary>Where the content's left-top and right-bottom edges belong: the clip area minus softness, in local space.</summary>
	public void CalculateSpringTargets(out Vector3 leftTop, out Vector3 rightBottom)
	{
		Vector4 clip = panel.finalClipRegion;
		float hw = clip.z * 0.5f, hh = clip.w * 0.5f;
		if (mPanel.clipping == UIDrawCall.Clipping.SoftClip) { hw -= mPanel.clipSoftness.x; hh -= mPanel.clipSoftness.y; }
		leftTop = new Vector3(clip.x - hw, clip.y + hh, 0f);
		rightBottom = new Vector3(clip.x + hw, clip.y - hh, 0f);
	}

	public void UpdateScrollbars() { UpdateScrollbars(true); }

	/// <summary>Sets the scroll bars from the content's position; recalculateBounds measures the content again first.</summary>
	public virtual void UpdateScrollbars(bool recalculateBounds)
	{
		if (mPanel == null) return;
		if (horizontalScrollBar != null || verticalScrollBar != null)
		{
			if (recalculateBounds)
			{
				mCalculatedBounds = false;
				mShouldMove = shouldMove;
			}
			Bounds b = bounds;
			Vector2 bmin = b.min, bmax = b.max;
			Vector4 clip = mPanel.finalClipRegion;
			if (horizontalScrollBar != null && bmax.x > bmin.x)
			{
				float hw = clip.z * 0.5f;
				if (mPanel.clipping == UIDrawCall.Clipping.SoftClip) hw -= mPanel.clipSoftness.x;
				UpdateScrollbars(horizontalScrollBar, clip.x - hw - bmin.x, bmax.x - (clip.x + hw), bmax.x - bmin.x, hw * 2f, false);
			}
			if (verticalScrollBar != null && bmax.y > bmin.y)
			{
				float hh = clip.w * 0.5f;
				if (mPanel.clipping == UIDrawCall.Clipping.SoftClip) hh -= mPanel.clipSoftness.y;
				UpdateScrollbars(verticalScrollBar, clip.y - hh - bmin.y, bmax.y - (clip.y + hh), bmax.y - bmin.y, hh * 2f, true);
			}
		}
		else if (recalculateBounds) mCalculatedBounds = false;
	}

	/// <summary>
	/// One bar: contentMin/contentMax are how far the content sticks out before and after the
	/// view; the value is the share scrolled past, 0 at the start (left, or top when inverted).
	/// </summary>
	protected virtual void UpdateScrollbars(UIProgressBar slider, float contentMin, float contentMax, float contentSize, float viewSize, bool inverted)
	{
		// contentSize and viewSize are ignored here, and the bar's size is never set. NGUI instead
		// scales contentMin and contentMax by contentSize, and sets a UIScrollBar's barSize from
		// them.
		if (slider == null) return;
		mIgnoreCallbacks = true;
		contentMin = Mathf.Max(0f, contentMin);
		contentMax = Mathf.Max(0f, contentMax);
		float total = contentMin + contentMax;
		float v = total > 0.001f ? contentMin / total : (inverted ? 1f : 0f);
		slider.value = inverted ? 1f - v : v;
		mIgnoreCallbacks = false;
	}

	/// <summary>Scrolls so that the content's left/top edge is at 0 and its right/bottom edge at 1.</summary>
	public virtual void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		if (mPanel == null) mPanel = GetComponent<UIPanel>();
		if (mTrans == null) mTrans = transform;
		DisableSpring();
		Bounds b = bounds;
		if (b.min.x == b.max.x || b.min.y == b.max.y) return;

		Vector4 clip = mPanel.finalClipRegion;
		float hw = clip.z * 0.5f, hh = clip.w * 0.5f;
		float left = b.min.x + hw, right = b.max.x - hw, bottom = b.min.y + hh, top = b.max.y - hh;
		if (mPanel.clipping == UIDrawCall.Clipping.SoftClip)
		{
			left -= mPanel.clipSoftness.x; right += mPanel.clipSoftness.x;
			bottom -= mPanel.clipSoftness.y; top += mPanel.clipSoftness.y;
		}
		float ox = Mathf.Lerp(left, right, x), oy = Mathf.Lerp(top, bottom, y);

		if (!updateScrollbars)
		{
			Vector3 pos = mTrans.localPosition;
			if (canMoveHorizontally) pos.x += clip.x - ox;
			if (canMoveVertically) pos.y += clip.y - oy;
			mTrans.localPosition = pos;
		}
		if (canMoveHorizontally) clip.x = ox;
		if (canMoveVertically) clip.y = oy;
		Vector4 pcr = mPanel.baseClipRegion;
		mPanel.clipOffset = new Vector2(clip.x - pcr.x, clip.y - pcr.y);
		if (updateScrollbars) UpdateScrollbars(mDragID == -10);
	}

	public void InvalidateBounds() { mCalculatedBounds = false; }

	/// <summary>Scrolls back to the start given by contentPivot.</summary>
	[ContextMenu("Reset Clipping Position")]
	public void ResetPosition()
	{
		if (!NGUITools.GetActive(this)) return;
		mCalculatedBounds = false;
		Vector2 pv = NGUIMath.GetPivotOffset(contentPivot);
		SetDragAmount(pv.x, 1f - pv.y, false);
		SetDragAmount(pv.x, 1f - pv.y, true);
	}

	/// <summary>After the content changed: keeps the scrolled position, inside the bounds.</summary>
	public void UpdatePosition()
	{
		if (mIgnoreCallbacks || (horizontalScrollBar == null && verticalScrollBar == null))
		{
			mCalculatedBounds = false;
			if (restrictWithinPanel) RestrictWithinBounds(true);
			return;
		}
		mIgnoreCallbacks = true;
		mCalculatedBounds = false;
		Vector2 pv = NGUIMath.GetPivotOffset(contentPivot);
		float x = horizontalScrollBar != null ? horizontalScrollBar.value : pv.x;
		float y = verticalScrollBar != null ? verticalScrollBar.value : 1f - pv.y;
		SetDragAmount(x, y, false);
		UpdateScrollbars(true);
		mIgnoreCallbacks = false;
	}

	/// <summary>Moves the content by a local offset; the clip offset follows the other way.</summary>
	public virtual void MoveRelative(Vector3 relative)
	{
		if (mTrans == null) mTrans = transform;
		if (mPanel == null) mPanel = GetComponent<UIPanel>();
		mTrans.localPosition += relative;
		Vector2 co = mPanel.clipOffset;
		co.x -= relative.x;
		co.y -= relative.y;
		mPanel.clipOffset = co;
		UpdateScrollbars(false);
	}

	/// <summary>Moves the content by a world-space offset.</summary>
	public void MoveAbsolute(Vector3 absolute)
	{
		if (mTrans == null) mTrans = transform;
		Vector3 a = mTrans.InverseTransformPoint(absolute);
		Vector3 b = mTrans.InverseTransformPoint(Vector3.zero);
		MoveRelative(a - b);
	}

	/// <summary>A finger went down (true) or up (false) on the content.</summary>
	public void Press(bool pressed)
	{
		if (mPanel == null) mPanel = GetComponent<UIPanel>();
		if (mTrans == null) mTrans = transform;
		if (smoothDragStart && pressed) { mDragStarted = false; mDragStartOffset = Vector2.zero; }
		if (!enabled || !NGUITools.GetActive(gameObject)) return;
		if (!pressed && mDragID == UICamera.currentTouchID) mDragID = -10;
		mCalculatedBounds = false;
		mShouldMove = shouldMove;
		if (!mShouldMove) return;
		mPressed = pressed;
		if (pressed)
		{
			mMomentum = Vector3.zero;
			mScroll = 0f;
			DisableSpring();
			mDragID = UICamera.currentTouchID;
		}
		else
		{
			if (restrictWithinPanel && mPanel.clipping != UIDrawCall.Clipping.None)
				RestrictWithinBounds(dragEffect == DragEffect.None, canMoveHorizontally, canMoveVertically);
			if (mDragStarted && onDragFinished != null) onDragFinished();
			if (!mShouldMove && onStoppedMoving != null) onStoppedMoving();
		}
	}

	/// <summary>The pressed finger moved by UICamera.currentTouch.delta screen pixels.</summary>
	public void Drag()
	{
		if (!enabled || !NGUITools.GetActive(gameObject) || !mShouldMove || UICamera.currentTouch == null) return;
		if (mDragID == -10) mDragID = UICamera.currentTouchID;
		UICamera.currentTouch.clickNotification = UICamera.ClickNotification.BasedOnDelta;
		if (smoothDragStart && !mDragStarted)
		{
			mDragStarted = true;
			mDragStartOffset = UICamera.currentTouch.totalDelta;
			if (onDragStarted != null) onDragStarted();
		}
		else if (!smoothDragStart && !mDragStarted)
		{
			mDragStarted = true;
			if (onDragStarted != null) onDragStarted();
		}

		// The stub moves the content by the touch delta, scaled by the root's pixel size
		// adjustment. mDragStartOffset is recorded but never used. NGUI instead raycasts the touch
		// position onto a plane through the content, taking off mDragStartOffset when
		// smoothDragStart is set, and moves by the world-space difference.
		Vector2 d = UICamera.currentTouch.delta * UIRoot.GetPixelSizeAdjustment(gameObject);
		Vector3 offset = new Vector3(d.x, d.y, 0f);
		if (movement == Movement.Horizontal) offset.y = 0f;
		else if (movement == Movement.Vertical) offset.x = 0f;
		else if (movement == Movement.Custom) { offset.x *= customMovement.x; offset.y *= customMovement.y; }

		// Momentum is kept in world units, as the momentum moves in LateUpdate use MoveAbsolute.
		Transform parent = mTrans.parent;
		Vector3 world = parent != null ? parent.TransformPoint(offset) - parent.TransformPoint(Vector3.zero) : offset;
		mMomentum = Vector3.Lerp(mMomentum, mMomentum + world * (0.01f * momentumAmount), 0.67f);

		if (restrictWithinPanel && mPanel.clipping != UIDrawCall.Clipping.None && dragEffect != DragEffect.MomentumAndSpring)
		{
			MoveRelative(offset);
			RestrictWithinBounds(true, canMoveHorizontally, canMoveVertically);
		}
		else
		{
			Bounds b = bounds;
			Vector3 constraint = mPanel.CalculateConstrainOffset(b.min, b.max);
			// Past the edge the content follows the finger at half speed.
			if (restrictWithinPanel && mPanel.clipping != UIDrawCall.Clipping.None && constraint.magnitude > 1f) offset *= 0.5f;
			MoveRelative(offset);
		}
	}

	/// <summary>Mouse-wheel style scroll.</summary>
	public void Scroll(float delta)
	{
		if (!enabled || !NGUITools.GetActive(gameObject) || scrollWheelFactor == 0f) return;
		DisableSpring();
		mShouldMove |= shouldMove;
		if (Mathf.Sign(mScroll) != Mathf.Sign(delta)) mScroll = 0f;
		mScroll += delta * scrollWheelFactor;
	}

	/// <summary>Lets the momentum carry the content on after a drag, and springs it back at the edges.</summary>
	void LateUpdate()
	{
		// showScrollBars is never read in this stub, so the bars are never faded. NGUI's
		// LateUpdate fades the bars' alpha according to that setting before it handles momentum.
		if (!Application.isPlaying || mPanel == null) return;
		float delta = RealTime.deltaTime;
		if (!mShouldMove) return;

		if (!mPressed)
		{
			if (mMomentum.magnitude > 0.0001f || mScroll != 0f)
			{
				if (movement == Movement.Horizontal) mMomentum -= mTrans.TransformDirection(new Vector3(mScroll * 0.05f, 0f, 0f));
				else if (movement == Movement.Vertical) mMomentum -= mTrans.TransformDirection(new Vector3(0f, mScroll * 0.05f, 0f));
				else if (movement == Movement.Unrestricted) mMomentum -= mTrans.TransformDirection(new Vector3(mScroll * 0.05f, mScroll * 0.05f, 0f));
				else mMomentum -= mTrans.TransformDirection(new Vector3(mScroll * customMovement.x * 0.05f, mScroll * customMovement.y * 0.05f, 0f));
				mScroll = NGUIMath.SpringLerp(mScroll, 0f, 20f, delta);

				Vector3 offset = NGUIMath.SpringDampen(ref mMomentum, 9f, delta);
				MoveAbsolute(offset);

				if (restrictWithinPanel && mPanel.clipping != UIDrawCall.Clipping.None)
				{
					if (NGUITools.GetActive(centerOnChild))
					{
						if (centerOnChild.nextPageThreshold != 0f) { mMomentum = Vector3.zero; mScroll = 0f; }
						else centerOnChild.Recenter();
					}
					else RestrictWithinBounds(false, canMoveHorizontally, canMoveVertically);
				}
				if (onMomentumMove != null) onMomentumMove();
			}
			else
			{
				mScroll = 0f;
				mMomentum = Vector3.zero;
				SpringPanel sp = NGUITools.Existing<SpringPanel>(gameObject);
				if (sp != null && sp.enabled) return;
				mShouldMove = false;
				if (onStoppedMoving != null) onStoppedMoving();
			}
		}
		else
		{
			mScroll = 0f;
			NGUIMath.SpringDampen(ref mMomentum, 9f, delta);
		}
	}
}

/// <summary>Springs a panel's transform to a target position, moving its clip offset along.</summary>
[RequireComponent(typeof(UIPanel))]
public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public static SpringPanel current;

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	UIPanel mPanel;
	Transform mTrans;
	UIScrollView mDrag;

	void Start()
	{
		mPanel = GetComponent<UIPanel>();
		mDrag = GetComponent<UIScrollView>();
		mTrans = transform;
	}

	void Update() { AdvanceTowardsPosition(); }

	/// <summary>One step towards the target; at the target the spring stops and calls onFinished.</summary>
	protected virtual void AdvanceTowardsPosition()
	{
		if (mTrans == null) Start();
		float delta = RealTime.deltaTime;
		bool trigger = false;
		Vector3 before = mTrans.localPosition;
		Vector3 after = NGUIMath.SpringLerp(before, target, strength, delta);
		if ((after - target).sqrMagnitude < 0.01f)
		{
			after = target;
			enabled = false;
			trigger = true;
		}
		mTrans.localPosition = after;
		Vector3 offset = after - before;
		Vector2 cr = mPanel.clipOffset;
		cr.x -= offset.x;
		cr.y -= offset.y;
		mPanel.clipOffset = cr;
		if (mDrag != null) mDrag.UpdateScrollbars(false);
		if (trigger && onFinished != null)
		{
			current = this;
			onFinished();
			current = null;
		}
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}

/// <summary>Centres the scroll view on the child nearest to the middle of its panel.</summary>
public class UICenterOnChild : MonoBehaviour
{
	public float springStrength = 8f;
	public float nextPageThreshold;
	public SpringPanel.OnFinished onFinished;

	UIScrollView mScrollView;
	GameObject mCenteredObject;

	public GameObject centeredObject { get { return mCenteredObject; } }

	void Start() { Recenter(); }
	void OnEnable() { if (mScrollView) { mScrollView.centerOnChild = this; Recenter(); } }
	void OnDisable() { if (mScrollView) mScrollView.centerOnChild = null; }
	void OnDragFinished() { if (enabled) Recenter(); }

	/// <summary>Finds the active child closest to the panel's centre and springs to it.</summary>
	[ContextMenu("Execute")]
	public void Recenter()
	{
		if (mScrollView == null)
		{
			mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
			if (mScrollView == null) return;
			mScrollView.centerOnChild = this;
			mScrollView.onDragFinished += OnDragFinished;
		}
		UIPanel panel = mScrollView.panel;
		if (panel == null) return;
		Transform trans = transform;
		if (trans.childCount == 0) return;

		// The nearest active child is always the one chosen, and nextPageThreshold is never read
		// here. NGUI's Recenter instead pages to the neighbouring child when the last drag went
		// past that threshold.
		Vector3[] corners = panel.worldCorners;
		Vector3 panelCenter = (corners[2] + corners[0]) * 0.5f;
		float min = float.MaxValue;
		Transform closest = null;
		for (int i = 0; i < trans.childCount; ++i)
		{
			Transform t = trans.GetChild(i);
			if (!t.gameObject.activeInHierarchy) continue;
			float sqr = Vector3.SqrMagnitude(t.position - panelCenter);
			if (sqr < min) { min = sqr; closest = t; }
		}
		CenterOn(closest, panelCenter);
	}

	void CenterOn(Transform target, Vector3 panelCenter)
	{
		if (target == null || mScrollView == null || mScrollView.panel == null) { mCenteredObject = null; return; }
		Transform panelTrans = mScrollView.panel.cachedTransform;
		mCenteredObject = target.gameObject;
		Vector3 cp = panelTrans.InverseTransformPoint(target.position);
		Vector3 cc = panelTrans.InverseTransformPoint(panelCenter);
		Vector3 localOffset = cp - cc;
		if (!mScrollView.canMoveHorizontally) localOffset.x = 0f;
		if (!mScrollView.canMoveVertically) localOffset.y = 0f;
		localOffset.z = 0f;
		SpringPanel.Begin(mScrollView.panel.cachedGameObject, panelTrans.localPosition - localOffset, springStrength).onFinished = onFinished;
	}

	/// <summary>Springs the scroll view so that target sits in the middle of the panel.</summary>
	public void CenterOn(Transform target)
	{
		if (mScrollView == null) mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (mScrollView == null || mScrollView.panel == null) return;
		Vector3[] corners = mScrollView.panel.worldCorners;
		CenterOn(target, (corners[2] + corners[0]) * 0.5f);
	}
}
