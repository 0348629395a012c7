/*
 * Runs a clipped scroll view on an NGUI panel that recycles a fixed pool of item slots to show a
 * longer data list. Dragging moves every slot, and a slot that leaves the clip region is moved to
 * the opposite end and given the next or previous data index. A position-sorted slot list, rebuilt
 * lazily through a dirty flag, supplies the first and last active slots. A virtual bounds box,
 * widened by the items not currently shown, lets the panel spring the content back at either end.
 * LateUpdate drives momentum, then auto-centering and bounds restriction.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[AddComponentMenu("NGUI/AOE/UI/Circular ScrollView")]
/// <summary>
/// UICircularScrollview can be placed in the scene to create a circular scroll view
/// </summary>
public class UICircularScrollview : UICircularList
{
	#region Child class

	// Child wrapper so we can re-position children.
	private ContainerWrapper container = new ContainerWrapper();
	#endregion

	#region public fields
	/// <summary>
	/// When set, LateUpdate keeps pulling the content back inside the panel while momentum runs and
	/// while centering.
	/// </summary>
	public bool restrictWithinPanel;

	#endregion

	#region serialized fields
	/// <summary>
	/// Spring strength for the decay of mScroll and for each step of bounds restriction; CenterOn
	/// uses half of it.
	/// </summary>
	[SerializeField] private float springStrenght = 0.5f;
	#endregion

	#region private fields
	private UIPanel panel;
	/// <summary>
	/// Slots sorted along the movement axis; read it through ByPosList so the sort runs whenever
	/// listDirty is set.
	/// </summary>
	private List<Transform> byPosList = new List<Transform>();
	/// <summary>
	/// Size of one item, measured from the container's first child on the first NumCanFit call and
	/// reused for all slots afterwards.
	/// </summary>
	private Vector3 itemSize;
	private bool itemSizeCalculated;
	/// <summary>
	/// Computed once from the panel's final clip region and never recomputed, so a later resize of
	/// the panel is not seen.
	/// </summary>
	private Bounds clippingRegion;
	/// <summary>
	/// Content extent including the items not shown; ApplyScroll clears virtualBoundsCalculated so
	/// the next read rebuilds it.
	/// </summary>
	private Bounds virtualBounds = new Bounds();
	private bool clippingRegionCalculated;
	private bool virtualBoundsCalculated;
	/// <summary>
	/// Data index that CenterOn is moving toward; -1 means no centering is pending.
	/// </summary>
	private int centerOn = -1;
	/// <summary>
	/// Set by Drag when CenterOnChild is on, so that LateUpdate calls Recenter once momentum has
	/// stopped.
	/// </summary>
	private bool needAutoCenter = false;
	/// <summary>
	/// Set whenever a slot moves or the list is rebuilt; ByPosList re-sorts on its next read.
	/// </summary>
	private bool listDirty;
	#endregion

	#region public properties
	/// <summary>
	/// Gets the number of items to spawn.
	/// </summary>
	/// <value>
	/// The number of items to spawn.
	/// </value>
	protected override int ToSpawn{
		get{
			return ActualNumItems;
		}
	}
	
	/// <summary>
	/// Gets the visible index range.
	/// </summary>
	/// <value>
	/// The visible index range.
	/// </value>
	public override IndexRange Range
	{
		get
		{
			IndexRange range = new IndexRange();
			
			// Requires at least one active slot, because MinActive and MaxActive return -1 when
			// none is active.
			range.min = byPosList[MinActive].GetComponent<UICircularListItem>().Index;
			range.max = byPosList[MaxActive].GetComponent<UICircularListItem>().Index;
			// Center is estimated from the first index, not measured: min 4 with numItems 5 gives
			// 4 + round(2.5), which is 7.
			range.center = range.min + Mathf.RoundToInt(numItems/2f);
			
			return range;
		}
	}
	#endregion
	
	#region private properties
	/// <summary>
	/// Gets the container transform.
	/// </summary>
	/// <value>
	/// The container.
	/// </value>
	protected override Transform Container{
		// Points base-class code that spawns or walks items at the single child wrapped in Awake
		// instead of the panel itself.
		get { return container.transform; }
	}
	
	/// <summary>
	/// Gets the transform location order by position.
	/// </summary>
	/// <value>
	/// The By position list.
	/// </value>
	private List<Transform> ByPosList{
		get{
			// Sorting happens only here, so code that moves a slot and then reads MinActive or
			// MaxActive must set listDirty first.
			if(listDirty){
				if(movementDirection == MovementDirection.Horizontal)
				{
					byPosList.Sort(new Comparison<Transform>(Utility.SortByLocalPositionX));
				}
				else
				{
					byPosList.Sort(new Comparison<Transform>(Utility.SortByLocalPositionY));
				}
				listDirty = false;
			}
			return byPosList;
		}
	}
	
	/// <summary>
	/// Gets the clipping region of the current panel
	/// </summary>
	/// <value>
	/// The clipping region.
	/// </value>
	private Bounds ClippingRegion{
		get
		{
			if(!clippingRegionCalculated)
			{
				// finalClipRegion packs center x, center y, width and height into x, y, z and w.
				Vector4 clipRegion = panel.finalClipRegion;
				Vector3 center = new Vector3(clipRegion.x, clipRegion.y, 0);
				Vector3 size = new Vector3(clipRegion.z, clipRegion.w, 0);
				clippingRegion = new Bounds(center, size);
				clippingRegionCalculated = true;
			}
			return clippingRegion;
		}
	}
	
	/// <summary>
	/// Gets the number of active items
	/// </summary>
	/// <value>
	/// The active count.
	/// </value>
	private int ActiveCount{
		get
		{
			int ret = 0;
			// Each ByPosList read may re-sort, but only the first read after listDirty does any
			// work.
			for(int i=0; i<ByPosList.Count; ++i)
			{
				if(ByPosList[i].gameObject.activeSelf)
				{
					++ret;
				}
			}
			
			return ret;
		}
	}
	
	/// <summary>
	/// Gets the first inactive position.
	/// </summary>
	/// <value>
	/// The first non active transform.
	/// </value>
	private Transform FirstInactive{
		get
		{
			// Returns null when every slot is active; the callers in UpdateDeactivated check for
			// that.
			for(int i=0; i<ByPosList.Count; ++i)
			{
				if(!ByPosList[i].gameObject.activeSelf)
				{
					return ByPosList[i];
				}
			}
			
			return null;
		}
	}
	
	/// <summary>
	/// Get the minimum active transform's index.
	/// </summary>
	/// <value>
	/// The minimum active transform's index.
	/// </value>
	private int MinActive{
		get
		{
			int ret = -1;
			for(int i=0; i<ByPosList.Count; ++i)
			{
				if(ByPosList[i].gameObject.activeSelf)
				{
					ret = i;
					break;
				}
			}
			
			return ret;
		}
	}
	
	/// <summary>
	/// Get the maximum active transform's index
	/// </summary>
	/// <value>
	/// The maximum active transform's index.
	/// </value>
	private int MaxActive{
		get
		{
			int ret = -1;
			for(int i=ByPosList.Count - 1; i>=0; --i)
			{
				if(ByPosList[i].gameObject.activeSelf)
				{
					ret = i;
					break;
				}
			}
			
			return ret;
		}
	}
	
	/// <summary>
	/// Get how many items can be showed in the clipping region
	/// </summary>
	/// <value>
	/// The number can fit.
	/// </value>
	private int NumCanFit{
		get
		{
			if(!itemSizeCalculated)
			{
				itemSize = NGUIMath.CalculateRelativeWidgetBounds(Container, Container.GetChild(0)).size;
				itemSizeCalculated = true;
			}
			
			if(movementDirection == MovementDirection.Horizontal){
				// Rounded, so 450 units of clip width with 100-unit items gives 5 (4.5 rounds to
				// the even 4 under Mathf.RoundToInt).
				return Mathf.RoundToInt(ClippingRegion.size.x/itemSize.x);
			}
			else
			{	
				return Mathf.RoundToInt(ClippingRegion.size.y/itemSize.y);
			}
		}
	}
	#endregion

	#region public methods
	/// <summary>
	/// Center on the specified child.
	/// </summary>
	/// <param name='index'>
	/// Index.
	/// </param>
	public void CenterOn(int index)
	{
		// Each call moves only one spring step; LateUpdate calls it every frame while centerOn is
		// non-negative, until the distance falls below 0.0001.
		IndexRange range=Range;
		
		float x;
		float targetPos;
		if(movementDirection == MovementDirection.Horizontal){
			// Horizontal alignment is measured from the first active slot to the left edge of the
			// clip region, and vertical alignment to the top edge.
			x = ByPosList[MinActive].localPosition.x;
			targetPos =  x - ClippingRegion.min.x;
		}else{
			x = ByPosList[MinActive].localPosition.y;
			targetPos =  x - ClippingRegion.max.y;
		}
		
		float offset;
		if(movementDirection == MovementDirection.Horizontal){
			// Adds the distance from the first visible index to the target in item sizes: target
			// 6, range.min 4 and width 100 give 200 - 50 = 150.
			offset = (index-range.min)*itemSize.x-itemSize.x/2;
		}else{
			offset = -itemSize.y * (index - range.min) + itemSize.y/2;
		}
		
		float dist = targetPos+offset;
		
		// The sign sets dragDirection, so UpdateChildPosition recycles slots on the side the
		// content is moving away from.
		if(dist > 0f){
			if(movementDirection == MovementDirection.Horizontal){
				dragDirection = DragDirection.Left;
			}else{
				dragDirection = DragDirection.Down;
			}
		}else{
			if(movementDirection == MovementDirection.Horizontal){
				dragDirection = DragDirection.Right;
			}else{
				dragDirection = DragDirection.Up;
			}
		}
		
		if(Mathf.Abs(dist) > 0.0001f){
			// Moves by one frame's share of -dist, so the approach slows as the remaining distance
			// shrinks.
			float val = NGUIMath.SpringLerp(0,-dist, springStrenght *0.5f, RealTime.deltaTime);
			Vector3 v = Vector3.zero;
			if(movementDirection == MovementDirection.Horizontal){
				v.x = val;
			}else{
				v.y = val;
			}
			
			ApplyScroll(v);
		}else{
			// Clearing centerOn stops LateUpdate from calling CenterOn again.
			centerOn = -1;
			if(OnCenterFinished != null){
				OnCenterFinished();
			}
		}
	}
	
	/// <summary>
	/// Find and center at the closest child we can find
	/// </summary>
	public void Recenter()
	{
		// Picks the slot whose leading corner lies nearest the clip region's matching corner: min
		// for horizontal, max for vertical.
		float target = float.MaxValue;
		
		foreach(Transform child in ByPosList)
		{
			Bounds cb = NGUIMath.CalculateRelativeWidgetBounds(Container, child);
			Vector3 clipPos = Vector3.zero;
			float distance;
			if(movementDirection == MovementDirection.Horizontal){
				clipPos = ClippingRegion.min;
				distance = Vector3.Distance(cb.min, clipPos);
			}else{
				clipPos = clippingRegion.max;
				distance = Vector3.Distance(cb.max, clipPos);
			}
			if(distance < target)
			{
				target = distance;
				centerOn = child.GetComponent<UICircularListItem>().Index;
				// Cleared inside the loop, so if ByPosList is empty needAutoCenter stays set and
				// LateUpdate keeps calling Recenter.
				needAutoCenter = false;
			}
		}
		
		CenterOn(centerOn);
	}
	#endregion

	#region private methods
	/// <summary>
	/// Applies the scroll from the dragging.
	/// </summary>
	/// <param name='offset'>
	/// Offset.
	/// </param>
	protected override void ApplyScroll(Vector3 offset)
	{
		Vector3 actualOffset = offset * dragFactor;
		// Every slot moves, active or not, so inactive slots keep their spacing relative to the
		// active ones.
		foreach(Transform child in Container)
		{
			child.localPosition += actualOffset;
		}
		
		UpdateChildPosition();
		
		// The slots have moved, so the cached virtual bounds are out of date until rebuilt.
		virtualBoundsCalculated = false;
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected override void Awake()
	{
		panel = GetComponent<UIPanel>();
		if(panel == null)
		{
			throw new UnityException("UICircularScrollview must be placed on a panel");
		}
		
		// A clip region is needed for ClippingRegion and constraint offsets; ConstrainButDontClip
		// supplies one without cutting off drawing.
		if(panel.clipping == UIDrawCall.Clipping.None)
		{
			panel.clipping = UIDrawCall.Clipping.ConstrainButDontClip;
		}
		
		if(transform.childCount != 1)
		{
			throw new UnityException("UICircularScrollview can only have one child, a container");
		}
		
		// The wrapper is set up before base.Awake, so anything base.Awake does through Container
		// finds the child.
		container.Initialize(transform.GetChild(0));
		
		base.Awake();
	}
	
	/// <summary>
	/// Drag.
	/// </summary>
	public override void Drag()
	{
		base.Drag ();

		// Flags auto-centering only while the view is active and has momentum, so a drag that ends
		// at rest does not recenter.
		if (enabled && NGUITools.GetActive(gameObject) && mShouldMove){
			if(CenterOnChild){
				needAutoCenter = true;
			}
		}
	}
	
	/// <summary>
	/// Update all children's position layout according to the current rotation in the clipping region
	/// </summary>
	protected override void UpdateChildPosition()
	{
		// With fewer slots than fit, every item is already visible and nothing is recycled.
		if(ByPosList.Count == 0 || numItems < NumCanFit) return;
		
		for(int i=0; i<ByPosList.Count; ++i)
		{
			Transform child = ByPosList[i];
			Bounds cb = new Bounds(child.localPosition, itemSize);
			// Uses the slot's pivot position with the cached itemSize rather than its real widget
			// bounds.
			bool visible = ClippingRegion.Intersects(cb);
			UICircularListItem item = child.GetComponent<UICircularListItem>();

			if(!visible)
			{
				// A slot has fallen off the trailing edge: past the left edge when dragging Left,
				// or above the top edge when dragging Up.
				if(dragDirection == DragDirection.Left && cb.max.x < ClippingRegion.min.x || 
					dragDirection == DragDirection.Up && cb.min.y > ClippingRegion.max.y)
				{
					Transform target;
					
					if(movementDirection == MovementDirection.Horizontal){
						target = ByPosList[MaxActive];
					}else{
						target = ByPosList[MinActive];
					}

					UICircularListItem lastItem = target.GetComponent<UICircularListItem>();
					// Recycling stops at the data end: if the far slot already shows index
					// maxItemIndex - 1 (for example 19 of 20), this slot stays where it is.
					if(lastItem.Index < maxItemIndex-1)
					{
						Vector3 pos = child.localPosition;
						if(movementDirection == MovementDirection.Horizontal){
							// Example: far slot at x 400 with index 7 and width 100, so this slot
							// moves to x 500 and gets index 8.
							pos.x = target.localPosition.x + itemSize.x;
							child.localPosition = pos;
							listDirty = true;
							// After moving a slot, sorted order changes. i becomes -1, and then ++i
							// resumes at 0, rechecking the list against the re-sorted order.
							i=-1;
						}else{
							pos.y = target.localPosition.y - itemSize.y;
							child.localPosition = pos;
							listDirty = true;
							i=-1;
						}
						// Each move re-sorts the list and restarts the loop at 0, so several slots
						// can be recycled in one call after a fast drag.
						item.Index = lastItem.Index + 1;
					}
				}
				else if((dragDirection == DragDirection.Right && cb.min.x > ClippingRegion.max.x ||
                      	dragDirection == DragDirection.Down && cb.max.y < ClippingRegion.min.y))
				{
					Transform target;
					
					if(movementDirection == MovementDirection.Horizontal){
						target = ByPosList[MinActive];
					}else{
						target = ByPosList[MaxActive];
					}

					UICircularListItem lastItem = target.GetComponent<UICircularListItem>();
					// Mirror case at index 0: no slot is moved before the first data item.
					if(lastItem.Index > 0)
					{
						Vector3 pos = child.localPosition;
						if(movementDirection == MovementDirection.Horizontal){
							pos.x = target.localPosition.x - itemSize.x;
							child.localPosition = pos;
							listDirty = true;
							i=-1;
						}else{
							pos.y = target.localPosition.y + itemSize.y;
							child.localPosition = pos;
							listDirty = true;
							i=-1;
						}
						item.Index = lastItem.Index - 1;
					}
				}
			}else{
				// A visible slot with no valid data index is hidden rather than shown empty.
				if(item.Index < 0 || item.Index >= maxItemIndex)
				{
					child.gameObject.SetActive(false);
				}
			}
		}

		// After repositioning, inactive slots may be needed to fill a gap that opened at the
		// leading edge.
		UpdateDeactivated();
	}

	/// <summary>
	/// Update and active the children out of the clipping region
	/// </summary>
	private void UpdateDeactivated()
	{
		if(ActiveCount < ActualNumItems)
		{
			// With nothing active, the first ActualNumItems slots become indices 0 to n-1 in
			// FirstInactive order; this needs at least ActualNumItems slots, or FirstInactive
			// returns null.
			if(ActiveCount == 0)
			{
				for (int i=0; i<ActualNumItems; ++i)
				{
					Transform child = FirstInactive;
					UICircularListItem item = child.GetComponent<UICircularListItem>();
					
					child.gameObject.SetActive(true);
					
					item.Index = i;										
				}
			}
			else if(movementDirection == MovementDirection.Horizontal)
			{
				if(dragDirection == DragDirection.Left)
				{
					Transform lastChild = ByPosList[MaxActive];
					UICircularListItem lastItem = lastChild.GetComponent<UICircularListItem>();
					
					Bounds child = new Bounds(lastChild.localPosition, itemSize);
					
					// The last active slot's right edge is inside the clip region, so a gap shows
					// past it and one inactive slot is moved there.
					if(child.max.x < ClippingRegion.max.x)
					{
						Transform firstChild = FirstInactive;
						
						if(firstChild != null)
						{
							UICircularListItem firstItem = firstChild.GetComponent<UICircularListItem>();
							Vector3 pos = firstChild.localPosition;
							// The condition tests the inactive slot's own old index against the
							// data end, not the index it is about to receive.
							if(firstItem.Index < maxItemIndex - 1){
								pos.x = lastChild.localPosition.x + itemSize.x;
								firstChild.localPosition = pos;
								firstItem.Index = lastItem.Index + 1;
								
								firstChild.gameObject.SetActive(true);
								listDirty = true;
							}
						}
					}
				}
				else
				{
					Transform firstChild = ByPosList[MinActive];
					UICircularListItem firstItem = firstChild.GetComponent<UICircularListItem>();
					
					Bounds child = new Bounds(firstChild.localPosition, itemSize);
					
					// Mirror of the Left case: a gap before the first active slot is filled with
					// an inactive slot that gets the previous index.
					if(child.min.x > ClippingRegion.min.x)
					{
						Transform lastChild = FirstInactive;
						
						if(lastChild != null)
						{
							UICircularListItem lastItem = lastChild.GetComponent<UICircularListItem>();
							Vector3 pos = lastChild.localPosition;
							if(lastItem.Index > 0){
								pos.x = firstChild.localPosition.x - itemSize.x;
								lastChild.localPosition = pos;
								lastItem.Index = firstItem.Index - 1;
								
								lastChild.gameObject.SetActive(true);
								listDirty = true;
							}
						}
					}
				}
			}
			else if(movementDirection == MovementDirection.Vertical)
			{
				if(dragDirection == DragDirection.Up)
				{
					Transform firstChild = ByPosList[MinActive];
					UICircularListItem firstItem = firstChild.GetComponent<UICircularListItem>();
					
					Bounds child = new Bounds(firstChild.localPosition, itemSize);
					
					// Only one inactive slot is activated per call, so a wide gap closes over
					// several calls.
					if(child.min.y > ClippingRegion.min.y)
					{
						Transform lastChild = FirstInactive;
						
						if(lastChild != null)
						{
							UICircularListItem lastItem = lastChild.GetComponent<UICircularListItem>();
							Vector3 pos = lastChild.localPosition;
							if(lastItem.Index < maxItemIndex - 1){
								pos.y = firstChild.localPosition.y - itemSize.y;
								lastChild.localPosition = pos;
								lastItem.Index = firstItem.Index + 1;
								
								lastChild.gameObject.SetActive(true);
								listDirty = true;
							}
						}
					}
				}
				else if(dragDirection == DragDirection.Down)
				{
					Transform lastChild = ByPosList[MaxActive];
					UICircularListItem lastItem = lastChild.GetComponent<UICircularListItem>();
					
					Bounds child = new Bounds(lastChild.localPosition, itemSize);
					
					if(child.max.y < ClippingRegion.max.y)
					{
						Transform firstChild = FirstInactive;
						
						if(firstChild != null)
						{
							UICircularListItem firstItem = firstChild.GetComponent<UICircularListItem>();
							Vector3 pos = firstChild.localPosition;
							if(firstItem.Index > 0){
								pos.y = lastChild.localPosition.y + itemSize.y;
								firstChild.localPosition = pos;
								firstItem.Index = lastItem.Index - 1;
								
								firstChild.gameObject.SetActive(true);
								listDirty = true;
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Updates the children count.
	/// </summary>
	protected override void UpdateChildrenCount()
	{
		base.UpdateChildrenCount();
		
		// If the clipping region is not enough to show all the items, we add one more child to the circle queue in case of showing a blank space when we drag the scrollview
		if(numItems == NumCanFit && maxItemIndex > numItems)
		{
			GameObject go = ResourceManager.Spawn(itemPrefabPath, Container, Daughters.CategoryEnum.Default, true);
			
			UICircularListItem item = go.GetComponent<UICircularListItem>();
			
			go.SetActive(true);
			itemList.Add(item);
			
			if(OnItemAdded != null)
			{
				OnItemAdded(item);
			}
		}
		
		// The slot list is rebuilt from the container, including any slot just spawned.
		byPosList.Clear();
		foreach(Transform child in Container)
		{
			byPosList.Add(child);
		}
			
		// Repositioning and then marking the list dirty means the indices below follow the new
		// sorted order.
		container.Reposition();
		listDirty = true;
		
		for(int i=0; i<ByPosList.Count; ++i)
		{
			UICircularListItem item = ByPosList[i].GetComponent<UICircularListItem>();
			item.Index = i;
		}
	}
	
	/// <summary>
	/// Press the scrollview
	/// </summary>
	/// <param name='pressed'>
	/// Is press end ?
	/// </param>
	public override void Press(bool pressed)
	{
		// When everything already fits, presses are ignored so the content cannot be dragged at
		// all.
		if(numItems < NumCanFit) return;
		base.Press(pressed);
		bool isInteractive = enabled && NGUITools.GetActive(gameObject);

		// When the view has become inactive, one spring step pulls the content back toward the
		// panel bounds.
		if (!isInteractive) RestrictWithinBounds(false);
	}

	/// <summary>
	/// Late update
	/// </summary>
	void LateUpdate()
	{
		if (!Application.isPlaying) return;
		float delta = RealTime.deltaTime;
		
		// If the object should be moving, let us move it
		if (mShouldMove && !mPressed)
		{
			if(movementDirection == MovementDirection.Horizontal)
			{
				// mScroll turns into momentum along the movement axis only, converted to world
				// space by the panel's transform.
				mMomentum -= transform.TransformDirection(new Vector3(mScroll * 0.05f, 0f, 0f));
			}else{
				mMomentum -= transform.TransformDirection(new Vector3(0f, mScroll * 0.05f, 0f));
			}
			
			if (mMomentum.magnitude > 0.0001f)
			{
				mScroll = NGUIMath.SpringLerp(mScroll, 0f, springStrenght, delta);
				
				if (restrictWithinPanel && panel.clipping != UIDrawCall.Clipping.None)
					RestrictWithinBounds(false);
				
				Vector3 scrollForce = NGUIMath.SpringDampen(ref mMomentum, 9f, delta);
				ApplyScroll(scrollForce);

				// Fires OnDragFinished only on the frame momentum first drops below the threshold.
				if (mMomentum.magnitude < 0.0001f)
			    {
			        if(OnDragFinished != null)
			        {
			            OnDragFinished();
			        }
			    }
				// Returns so the dampening at the end of the method is not applied twice in a
				// moving frame.
				return;
			}
			else
			{
				mScroll = 0f;
				mMomentum = Vector3.zero;
				mShouldMove = false;
			}
		}else if (needAutoCenter)
		{
			// Recenter runs only after momentum has stopped, because the moving branch comes
			// first.
			Recenter();
		}else if(CenterOnChild){
			if (centerOn >= 0)
			{
				CenterOn(centerOn);
			}
	
			// A true result means the content was still out of bounds and was moved a step, so
			// leftover momentum is dropped.
			if(restrictWithinPanel && RestrictWithinBounds(mPressed))
			{
				mMomentum = Vector3.zero;
				mShouldMove = false;
			}
			else
			{
				mScroll = 0f;
			}
		}

		// Dampen the momentum
		NGUIMath.SpringDampen(ref mMomentum, 9f, delta);
	}
	
	/// <summary>
	/// Restricts the within bounds.
	/// </summary>
	/// <returns>
	/// The within bounds.
	/// </returns>
	/// <param name='instant'>
	/// Instant.
	/// </param>
	private bool RestrictWithinBounds(bool instant)
	{
		// CalculateConstrainOffset gives how far the virtual bounds must move to sit within the
		// panel.
		Vector3 constraint = panel.CalculateConstrainOffset(VirtualBounds.min, VirtualBounds.max);
		float constraintVal;
		if(movementDirection == MovementDirection.Horizontal)
		{
			// The cross-axis part is zeroed so constraint never moves content sideways.
			constraint.y = 0;
			constraintVal = Mathf.Round(constraint.x);
		}
		else
		{
			constraint.x = 0;
			constraintVal = Mathf.Round(constraint.y);
		}
		
		// A squared length below 0.1 counts as already inside.
		if(constraint.sqrMagnitude > 0.1f)
		{
			if(!instant)
			{
				Vector3 v = new Vector3();
				
				// Non-instant mode moves one spring step toward the rounded offset and lets later
				// frames finish the approach.
				float val = NGUIMath.SpringLerp(0,constraintVal, springStrenght, RealTime.deltaTime);
				Vector3 s = NGUIMath.SpringDampen(ref mMomentum, 9f, RealTime.deltaTime);
				if(movementDirection == MovementDirection.Horizontal){
					v.x = val;
				}else{
					v.y = val;
				}				
				
				ApplyScroll(v);
			}
			else
			{
				ApplyScroll(constraint);
				
				// Momentum is zeroed only on the axes that needed correction.
				if (Mathf.Abs(constraint.x) > 0.01f) mMomentum.x = 0f;
				if (Mathf.Abs(constraint.y) > 0.01f) mMomentum.y = 0f;
				if (Mathf.Abs(constraint.z) > 0.01f) mMomentum.z = 0f;
				mScroll = 0f;
			}
			
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Gets the virtual bounds which means the visible bounds.
	/// </summary>
	/// <value>
	/// The virtual bounds.
	/// </value>
	private Bounds VirtualBounds
	{
		get
		{
			// Rebuilt only while playing and only after ApplyScroll invalidates it; otherwise the
			// cached box is returned.
			if(Application.isPlaying && !virtualBoundsCalculated && ByPosList.Count > 0)
			{
				Transform minPoint;
				Transform maxPoint;
				if(movementDirection == MovementDirection.Horizontal){
					minPoint = ByPosList[MinActive];
					maxPoint = ByPosList[MaxActive];
				}else{
					minPoint = ByPosList[MaxActive];
					maxPoint = ByPosList[MinActive];
				}
				Bounds minPointBound = NGUIMath.CalculateRelativeWidgetBounds(Container, minPoint);
				Bounds maxPointBound = NGUIMath.CalculateRelativeWidgetBounds(Container, maxPoint);
				UICircularListItem minChild = minPoint.GetComponent<UICircularListItem>();
				UICircularListItem maxChild = maxPoint.GetComponent<UICircularListItem>();
				
				Vector3 min;
				Vector3 max;
				int indexMin;
				int indexMax;
				
				int boundOffset = 0;
				if(movementDirection == MovementDirection.Horizontal){
					min = minPointBound.min;
					max = maxPointBound.max;
					indexMin = minChild.Index;
					indexMax = boundOffset;				
				}else{
					min = maxPointBound.min;
					max = minPointBound.max;
					indexMin = minChild.Index;
					indexMax = boundOffset;
				}
				
				// indexMax stays 0 unless the pool fills the region and the last shown item is not
				// the final data item.
				if(numItems >= NumCanFit)
				{
					if(maxChild.Index < maxItemIndex - 1)
					{
						indexMax = maxItemIndex-1 - maxChild.Index;
					}
				}	
				
				if(movementDirection == MovementDirection.Horizontal){
					// Example: width 100, first shown index 3 and last 7 of 20 items give min.x -=
					// 300 and max.x += 1200.
					min.x -= indexMin*itemSize.x;
					max.x += indexMax*itemSize.x;
				}else{
					// Vertical swaps the roles: items after the last shown one extend downward and
					// earlier ones extend upward.
					min.y -= indexMax*itemSize.y;
					max.y += indexMin*itemSize.y;
				}
				
				virtualBounds.SetMinMax(min, max);
				
				virtualBoundsCalculated = true;
			}
			return virtualBounds;
		}
	}
	#endregion
}
