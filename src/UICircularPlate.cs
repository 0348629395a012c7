using UnityEngine;

using System;
using System.Collections.Generic;

[AddComponentMenu("NGUI/AOE/UI/Circular Plate")]
/// <summary>
/// UICircularPlate can be placed in the scene to create a circle scroll view
/// </summary>
public class UICircularPlate : UICircularList {

	#region public fields
	public enum AxisEnum{
		X,
		Y
	}
	
	public enum DirectionEnum{
		CW,
		CCW
	}

	public DirectionEnum Direction;

	public AxisEnum Axis;

	#endregion

	#region serialized fields
	/// <summary>
	/// The angle from.
	/// </summary>
	[HideInInspector][SerializeField] private int angleFrom = 0;
	
	/// <summary>
	/// The angle to.
	/// </summary>
	[HideInInspector][SerializeField] private int angleTo = 180;
	
	/// <summary>
	/// The current rotation.
	/// </summary>
	[SerializeField] private int rotation = 0;
	
	/// <summary>
	/// The width of this narrow circle.
	/// </summary>
	[HideInInspector][SerializeField] private float a = 550;
	
	/// <summary>
	/// The height of this narrow circle.
	/// </summary>
	[HideInInspector][SerializeField] private float b = 200;
	
	/// <summary>
	/// Is this list loop ?
	/// </summary>
	[SerializeField] private bool isLoop = false;

	/// <summary>
	/// The time of auto rotate per shot of the time (sec) zero is the auto rotate disable.
	/// </summary>
	[SerializeField] private float autoRotateIntervalSeconds = 0.0f;
	#endregion

	#region private fields
	private float autoRotateRemainingTime = 0;
	
	/// <summary>
	/// The center angle.
	/// </summary>
	private int centerAngle = 0;
	
	/// <summary>
	/// Are we recentering the plate ?
	/// </summary>
	private bool centering = false;
	
	/// <summary>
	/// The fps millis.
	/// </summary>
	private float fpsMillis;
	
	/// <summary>
	/// The start rotation.
	/// </summary>
	private int startRotation = 0;
	
	/// <summary>
	/// The end rotation.
	/// </summary>
	private int endRotation = 0;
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
			return numItems;
		}
	}
	
	/// <summary>
	/// Gets the visible index range.
	/// </summary>
	/// <value>
	/// The visible index range.
	/// </value>
	public override IndexRange Range{ 
		get{
			IndexRange range = new IndexRange();
			
			// Index of the item slot at the start of the arc. Integer division truncates toward
			// zero, so a negative rotation such as -50 with Between 30 gives -1, not -2.
			int currentCenter = Rotation / Between;
			
			range.min = currentCenter;
			range.max = numItems - 1 + currentCenter;
			range.center = numItems/2 + currentCenter;
			// Only the center wraps into [0, MaxItemIndex); min and max stay unwrapped and can
			// fall outside the item range when looping.
			if(isLoop){
				if(range.center < 0){
					range.center += MaxItemIndex;
				}else if(range.center >= MaxItemIndex){
					range.center -= MaxItemIndex;
				}
			}
			return range;
		}
	}

	/// <summary>
	/// Gets the angle between two items.
	/// </summary>
	/// <value>
	/// The angle between two item.
	/// </value>
	private int Between{
		get{
			// Arc span folded into 0-359, split into NumItems - 1 equal integer steps. Example:
			// from 0 to 180 with 7 items gives 180 / 6 = 30 degrees. A span of 360 folds to 0, and
			// a single item divides by zero.
			int angle = AdjustAngleRange(Mathf.Abs(angleFrom - angleTo));
			return angle / (NumItems - 1);
		}
	}

	/// <summary>
	/// Gets or sets the max item index.
	/// </summary>
	/// <value>
	/// The max item index.
	/// </value>
	public virtual int MaxItemIndex{ 
		get {
			return maxItemIndex;
		} 
		set {
			if(value != maxItemIndex){
				maxItemIndex = value;
				
				// Stop angles depend on the item count, so they are rebuilt before children are
				// laid out again. This also resets rotation to the first item.
				UpdateStopAngle();
				
				UpdateChildPosition();
			}
		} 
	}
	
	/// <summary>
	/// Gets or sets the rotation.
	/// </summary>
	/// <value>
	/// The rotation.
	/// </value>
	public int Rotation {
		get {
			return rotation;
		}
		set {
			// While looping, a rotation that reaches either stop angle jumps one full cycle
			// (Between * MaxItemIndex) the other way, so rotation stays between the stops.
			if(isLoop){
				if(value <= startRotation){
					value += Between * MaxItemIndex;
				}else if(value >= endRotation){
					value -= Between * MaxItemIndex;
				}
			}
			if (value != rotation) {
				rotation = value;

				UpdateChildPosition();
			}
		}
	}
	
	/// <summary>
	/// Gets or sets the angle from.
	/// </summary>
	/// <value>
	/// The angle from.
	/// </value>
	public int AngleFrom {
		get {
			return angleFrom;
		}
		set {
			if (value != angleFrom) {
				angleFrom = AdjustAngleRange (value);
				
				UpdateChildPosition();
			}
		}
	}
	
	/// <summary>
	/// Gets or sets the angle to.
	/// </summary>
	/// <value>
	/// The angle to.
	/// </value>
	public int AngleTo {
		get {
			return angleTo;
		}
		set {
			// The comparison is against angleFrom, not angleTo, so setting a value equal to
			// angleFrom is ignored.
			if (value != angleFrom) {
				angleTo = AdjustAngleRange (value);
				
				UpdateChildPosition();
			}
		}
	}
	
	/// <summary>
	/// Gets or sets the width of this narrow circle..
	/// </summary>
	/// <value>
	/// a.
	/// </value>
	public float A{
		get{
			return a;
		}
		set{
			if(value != a){
				a = value;
				
				UpdateChildPosition();
			}
		}
	}
	/// <summary>
	/// Gets or sets the height of this narrow circle.
	/// </summary>
	/// <value>
	/// b.
	/// </value>
	public float B{
		get{
			return b;
		}
		set{
			if(value != b){
				b = value;
				
				UpdateChildPosition();
			}
		}
	}

	/// <summary>
	/// Gets the item list.
	/// </summary>
	/// <value>
	/// The item list.
	/// </value>
	public List<UICircularListItem>ItemList{
		get{
			return itemList;
		}
	}
	#endregion
	
	#region public void methods
	/// <summary>
	/// Releases the touch.
	/// </summary>
	/// <param name='pressed'>
	/// Is press end ?
	/// </param>
	public override void Press(bool pressed)
	{
		base.Press (pressed);
		if(!pressed)
		{
			if(CenterOnChild){
				// On release, the snap target is the nearest item step, clamped to the stop
				// angles; LateUpdate then animates toward it.
				centerAngle = ClosestMultiple(rotation, Between);
				centering = true;
			}
		}
	}
	
	/// <summary>
	/// Center the list on specified the index.
	/// </summary>
	/// <param name='index'>
	/// The target index.
	/// </param>
	/// <param name='immediate'>
	/// Does it immediately(without animation) ?
	/// </param>
	public void CenterOn(int index, bool immediate)
	{
		// Calls made while a centering is already running are ignored until ArrivalCenter clears
		// the flag.
		if(!centering){
			centering = true;
			mShouldMove = true;
			
			// Rotation that puts item 0 in the middle slot. Example: 5 slots and Between 30 give
			// -60, so index 3 centers at -60 + 90 = 30.
			int offset = (0-numItems/2)*Between;
			int angle = offset + index * Between;
			
			centerAngle = angle;
			
			if(immediate)
			{
				rotation = centerAngle;
				UpdateChildPosition();
				ArrivalCenter();
			}
		}
	}
	
	/// <summary>
	/// ReCalculate and update all children's index, you should call this method when you change the itemList data.
	/// </summary>
	public void RefreshData() {
		// Every child needs a UICircularListItem component; otherwise the lookup returns null and
		// the next line throws.
		List<Transform> children = Utility.GetChildren(transform, false);
		foreach (Transform childTransform in children)
		{
			UICircularListItem item = childTransform.GetComponent<UICircularListItem>();
			if(item.onIndexChanged != null){
				item.onIndexChanged(item, item.Index);
			}
		}
	}
	#endregion
	
	#region Unity methods
	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		
		// Half of one target frame, in seconds. LateUpdate divides the frame delta by it, so
		// snapping moves about 2 degrees per frame at the target rate. The value is negative when
		// targetFrameRate is -1 (no cap), and it is read only once here.
		fpsMillis= 1f / Application.targetFrameRate / 2f;
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		if(autoRotateIntervalSeconds > 0)
		{
			AutoRotate();
		}
	}
	
	private void AutoRotate()
	{
		autoRotateRemainingTime -= Time.deltaTime;
		if(autoRotateRemainingTime <= 0){
			// Move one item past the current center. CenterOn resets this timer through
			// UpdateChildPosition only when the rotation actually changes.
			if(isLoop || Range.center + 1 < MaxItemIndex){
				CenterOn(Range.center + 1, false);
			}
		}
	}
	#endregion
	
	#region private methods
	/// <summary>
	/// Adjust the angle into 0-360
	/// </summary>
	/// <returns>
	/// The angle range.
	/// </returns>
	/// <param name='angle'>
	/// Angle.
	/// </param>
	private int AdjustAngleRange(int angle)
	{
		// C# % keeps the sign of the dividend, so -30 % 360 is -30; adding 360 brings it to 330.
		angle%=360;
		if(angle<0)
		{
			angle+=360;
		}
		return angle;
	}
	
	/// <summary>
	/// Applies the scroll from the dragging.
	/// </summary>
	/// <param name='offset'>
	/// Offset.
	/// </param>
	protected override void ApplyScroll(Vector3 offset)
	{
		int diff;
		if(movementDirection == MovementDirection.Horizontal)
		{
			diff = Mathf.RoundToInt(offset.x * dragFactor);
		}else{
			diff = Mathf.RoundToInt(offset.y * dragFactor);                              
		}
		
		if(invertAxis)
		{
			diff = -diff;
		}

		// Same rotation bounds as CenterOn: item 0 centered to item maxItemIndex - 1 centered.
		int offsetval = (0-numItems/2)*Between;
		int offsetmax = offsetval + (maxItemIndex - 1) * Between;
		
		if(!isLoop){
			// The limit is checked against the x component even in vertical mode, while diff above
			// uses y.
			if(offset.x* dragFactor > 0f)
			{
				if(rotation <= offsetval)
				{
					return;
				}
			}else if(offset.x * dragFactor < 0f){
				if(rotation >= offsetmax)
				{
					return;
				}
			}
		}
		
		int tmRotation = Rotation;
		
		// Each set of Rotation may wrap while looping and relays the children, so the value is
		// read back rather than using tmRotation + diff.
		Rotation += diff;
		// Overshoot past the stops is limited to one step. Past a stop, the drag is released and
		// the plate springs back to that stop.
		if(tmRotation > Rotation && Rotation < startRotation - Between)
		{
			Rotation = startRotation - Between;
		}
		else if(tmRotation < Rotation && Rotation > endRotation + Between)
		{
			Rotation = endRotation + Between;
		}
		
		if(Rotation < startRotation || Rotation > endRotation)
		{
			mPressed=false;
			centerAngle = Rotation<startRotation?startRotation:endRotation;
			centering = true;
		}
	}
	
	/// <summary>
	/// Late update.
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
				mMomentum -= transform.TransformDirection(new Vector3(mScroll * 0.05f, 0f, 0f));
			}else{
				mMomentum -= transform.TransformDirection(new Vector3(0f, mScroll * 0.05f, 0f));
			}
			
			if (mMomentum.magnitude > 0.0001f)
			{
				mScroll = NGUIMath.SpringLerp(mScroll, 0f, 20f, delta);
				Vector3 scrollForce = NGUIMath.SpringDampen(ref mMomentum, 9f, delta);
				ApplyScroll(scrollForce);
				
				if (mMomentum.magnitude < 0.0001f)
				{
					if(OnDragFinished != null)
					{
						OnDragFinished();
					}
				}
			}
			else
			{
				mScroll = 0f;
				mMomentum = Vector3.zero;
				mShouldMove = false;
			}
		}
		else
		{
			if (CenterOnChild || centering){
				if(rotation != centerAngle && !mPressed){
					// Steps are whole degrees per frame, scaled by how long the frame took
					// compared with half a target frame.
					int val = Mathf.RoundToInt(delta/fpsMillis);
					
					int temrotation = rotation;
					
					rotation += centerAngle>rotation?val:-val;
					
					// If the step jumped over the target in either direction, land exactly on it.
					// This avoids oscillating around centerAngle.
					if(centerAngle > temrotation && centerAngle<rotation){
						rotation = centerAngle;
					}else if(centerAngle > rotation && centerAngle < temrotation){
						rotation = centerAngle;
					}
					
					UpdateChildPosition();
				}else{
					mScroll = 0f;
					if (centering){
						centering = false;
						ArrivalCenter();
					}
				}
			}else{
				mScroll = 0f;
				if (centering){
					centering = false;
					ArrivalCenter();
				}
			}
		}

		// Dampen the momentum
		NGUIMath.SpringDampen(ref mMomentum, 9f, delta);
	}
	
	/// <summary>
	/// Reset rotation to 0
	/// </summary>
	protected override void Reset()
	{
		// Starts with item 0 in the middle slot, the same rule as CenterOn.
		rotation = (0-ActualNumItems/2) * Between;
		centerAngle = rotation;
		centering = false;
	}
	
	/// <summary>
	/// Determine closest multiple of step to value
	/// </summary>
	/// <returns>
	/// The closest multiple.
	/// </returns>
	/// <param name='value'>
	/// Value.
	/// </param>
	/// <param name='multiple'>
	/// Multiple.
	/// </param>
	private int ClosestMultiple(int value, int multiple)
	{
		// For negative values the multiple is negated, so integer division still rounds away from
		// zero, giving the step on the far side. Example: -50 with 30 gives above -60, below -30,
		// and the result is -60.
		if(value<0)
		{
			multiple = -multiple;
		}

		int above = (value + multiple - 1) / multiple * multiple;
		int below = above - multiple;
		
		int result = below;
		if(Mathf.Abs(above-value) < Mathf.Abs(value-below))
		{
			result = above;
		}
		
		// Snap results never leave the stop angles; while looping these are one step outside the
		// item range, and ArrivalCenter wraps them.
		if(result < startRotation){
			result = startRotation;
		}else if(result > endRotation){
			result = endRotation;
		}

		return result;
	}
	
	/// <summary>
	/// Update all children's position layout according to the current rotation
	/// </summary>
	protected override void UpdateChildPosition()
	{
		// Any layout change, including a drag or a snap, restarts the auto-rotate countdown.
		if(autoRotateIntervalSeconds > 0)
		{
			autoRotateRemainingTime = autoRotateIntervalSeconds;
		}

		if(transform.childCount > 0)
		{
			for(int i = 0; i < numItems; ++i)
			{
				// This assumes the first numItems children are the item slots, in order, and that
				// itemList lines up with them.
				Transform childTransform = transform.GetChild(i);
				
				int angle;
				
				if(Direction == DirectionEnum.CCW){
					// rotation % Between is the sub-step part of the rotation; the whole steps
					// shift the item index instead of the angle. Slot i is placed (numItems - 1 -
					// i) steps from AngleFrom.
					angle = AdjustAngleRange(this.rotation%Between + AngleFrom + Between * (numItems - 1 - i));
				}else{
					angle = AdjustAngleRange(-this.rotation%Between + AngleFrom - Between * (numItems - 1 - i));
				}
		
				int index = i + rotation / Between;
			
				if(isLoop){
					if(index < 0){
						index += MaxItemIndex;	
					}else if(index >= MaxItemIndex){
						index -= MaxItemIndex;
					}
				}
	
				childTransform.name = index.ToString();
				int diff;
				if(Direction == DirectionEnum.CCW){
					diff = angleTo - angle;
				}else{
					// In clockwise mode, angle 0 counts as 360 so a slot exactly at the start is
					// not treated as past angleTo.
					if(angle == 0){
						angle = 360;
					}
					diff = angle - angleTo;
				}
				
				// Hide the child out of procedure range and show the child in procedure range
				if( diff < 0 || index < 0 || index >= MaxItemIndex){
					childTransform.gameObject.SetActive(false);
				}else if(index >= 0 && !childTransform.gameObject.activeSelf && index < MaxItemIndex){
					childTransform.gameObject.SetActive(true);
				}
				
				if(index >= 0 && index < MaxItemIndex)
					itemList[i].Index = index;
				else 
					itemList[i].Index = -1;

				float rad = angle * Mathf.Deg2Rad;
				Vector3 localPos;

				if(Axis == AxisEnum.X) {
					// Ellipse with A along x. Depending on Axis, B lies on the depth axis (z) or
					// the cross axis, with y taking A.
					localPos = new Vector3 (A * Mathf.Cos (rad),0,B * Mathf.Sin (rad));
				}
				else {
					localPos = new Vector3 (B * Mathf.Sin (rad),A * Mathf.Cos (rad), 0);
				}

				childTransform.localPosition = localPos;
			}
		}
	}
	
	/// <summary>
	/// Gets the Circular list item by index.
	/// </summary>
	/// <returns>
	/// The Circular list item by index.
	/// </returns>
	/// <param name='index'>
	/// Index.
	/// </param>
	public UICircularListItem GetCircularListItemByIndex(int index)
	{
		if(index < 0 || index >= MaxItemIndex)
		{
			return null;
		}
		
		for(int i=0; i<itemList.Count; ++i)
		{
			if(itemList[i].Index == index)
			{
				return itemList[i];
			}
		}
		
		return null;
	}
	public List<UICircularListItem> GetCircularListItems()
	{
		return itemList;
	}
	private void UpdateStopAngle()
	{
		// First stop: item 0 centered. Last stop: item maxItemIndex - 1 centered. While looping,
		// each is widened by one step so the wrap spot lies just outside the normal range.
		startRotation = -(Between * (numItems/2));
		endRotation = (maxItemIndex-1)*Between + startRotation;
		
		rotation = startRotation;
		centerAngle = rotation;
		
		if(isLoop){
			startRotation -= Between;
			endRotation += Between;
		}
	}
	
	private void ArrivalCenter()
	{
		if(isLoop){
			// Landing on a widened loop stop jumps to the same item on the other side, keeping the
			// rotation inside the normal range.
			if(startRotation == centerAngle){
				rotation = endRotation - Between;
				centerAngle = rotation;
			}else if(endRotation == centerAngle){
				rotation = startRotation + Between;
				centerAngle = rotation;
			}
		}
		if(OnCenterFinished != null){
			OnCenterFinished();
		}
	}
	#endregion
}
