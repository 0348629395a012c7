/*
 * Abstract base for a drag-scrolled list whose items are pooled children of Container. Press opens
 * or closes a drag, recording the hit point and a plane through it. Drag raycasts each touch onto
 * that plane, keeps only the movementDirection axis, hands the offset to the subclass's
 * ApplyScroll and builds momentum. UpdateChildrenCount spawns or unspawns children through
 * ResourceManager to match numItems, so Awake must first queue the prefab load. OnEnable syncs the
 * count, then calls Reset, then UpdateChildPosition.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UICircularList : MonoBehaviour 
{
	// Movement pivot direction
	// Horizontal = item movement is left and right
	// Vertical = item movement is up and down
	public enum MovementDirection
	{
		Horizontal,
		Vertical
	}

	// Function thats caleld when dragging is finished
	public System.Action OnDragFinished;

    public System.Action OnCenterFinished;

    public System.Action<UICircularListItem> OnItemAdded;

	// Drag directions
	protected enum DragDirection
	{
		Left,
		Right,
		Up,
		Down
	}

	[SerializeField] protected MovementDirection movementDirection = MovementDirection.Horizontal;
	
	// Spawning helpers
	protected abstract int ToSpawn { get; }

	// Dragging
	[HideInInspector] [SerializeField] protected bool smoothDragStart = true;
	protected bool mDragStarted = false;
	
    // Dragging direction
	protected DragDirection dragDirection = 0;

    // Dragging variables
	protected Vector2 mDragStartOffset = Vector2.zero;
	/// <summary>
	/// -10 means no touch owns the drag; Drag claims the current touch ID, and Press clears it only
	/// when that same touch is released.
	/// </summary>
	protected int mDragID = -10;
	protected bool mPressed;
    protected Vector3 mMomentum = Vector3.zero;
	[SerializeField] [HideInInspector] protected float momentumAmount = 35f;
	protected float mScroll = 0f;
	protected Vector3 mLastPos;
	protected Plane mPlane;
	protected bool mShouldMove = false;
	
	// Helper structure for min and maximum
    public struct IndexRange
    {
        public int min;
        public int max;
		public int center;
    }

	// Other options
	[SerializeField] [HideInInspector] protected bool invertAxis = true;
	[HideInInspector] [SerializeField] protected float dragFactor = 0.5f;
	[SerializeField] protected bool CenterOnChild = true;
	
	
	public int ActualNumItems
	{
		get
		{
			// Caps the item count at maxItemIndex, e.g. numItems 5 with maxItemIndex 3 gives 3.
			return numItems < maxItemIndex ? numItems : maxItemIndex;
		}
	}
	// Range of index's in scrolling possibilitys
	public abstract IndexRange Range { get; }

	// Dummy list exists only to show what is implemented in inheriting templated class
	protected List<UICircularListItem> itemList = new List<UICircularListItem>();
	/// <summary>
	/// Resource path used both for the load request in Awake and for every spawn in
	/// UpdateChildrenCount.
	/// </summary>
	public string itemPrefabPath;
	
	// Amount of items
	[SerializeField] protected int maxItemIndex = 64;
	public int MaxItemIndex
	{
		get
		{
			return maxItemIndex;
		}

		set
		{
			// Repositions children only on a real change, so assigning the same value costs
			// nothing.
			if (value != maxItemIndex)
			{
				maxItemIndex = value;
				UpdateChildPosition();
			}
		}
	}
	[SerializeField] protected int numItems = 5;
	public int NumItems
	{
		get
		{
			return numItems;
		}

		set
		{
			if (value != numItems)
			{
				numItems = value;
				UpdateChildrenCount();
			}
		}
	}

	#region Events
	// Drag start
	public virtual void Press(bool pressed)
	{
		// Clearing mDragStarted makes the next Drag record the touch's totalDelta. Subtracting it
		// from the touch position puts the first ray back at the press point, so the first offset
		// is near zero and movement made before the drag began is ignored.
		if (smoothDragStart && pressed)
		{
			mDragStarted = false;
			mDragStartOffset = Vector2.zero;
		}

		if (enabled && NGUITools.GetActive(gameObject))
		{
			if (!pressed && mDragID == UICamera.currentTouchID)
			{
				mDragID = -10;
			}

			mShouldMove = true;
			mPressed = pressed;
			if (pressed)
			{
				mMomentum = Vector3.zero;
				mScroll = 0f;
				mLastPos = UICamera.lastHit.point;
				// The plane passes through the pressed point and faces along the list's back axis,
				// so later rays map screen motion to motion in the list's plane.
				mPlane = new Plane(transform.rotation * Vector3.back, mLastPos);
			}
			else if (OnDragFinished != null)
			{
				OnDragFinished();
			}
		}
	}
	// Drag
	public virtual void Drag()
	{
        if (enabled && NGUITools.GetActive(gameObject) && mShouldMove)
        {
            if (mDragID == -10)
            {
                mDragID = UICamera.currentTouchID;
            }

            UICamera.currentTouch.clickNotification = UICamera.ClickNotification.BasedOnDelta;
            if (smoothDragStart && !mDragStarted)
            {
                mDragStarted = true;
                mDragStartOffset = UICamera.currentTouch.totalDelta;
            }

            Ray ray = smoothDragStart ? UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos - mDragStartOffset) : UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos);
            float dist = 0f;

            if (mPlane.Raycast(ray, out dist))
            {
                Vector3 currentPos = ray.GetPoint(dist);
                Vector3 offset = currentPos - mLastPos;
                mLastPos = currentPos;

                // A zero offset would only decay momentum and reset dragDirection, so it is
                // skipped.
                if (offset.x != 0f || offset.y != 0f)
                {
                    // Local space lets the axis masking below follow the list's own orientation,
                    // not world axes.
                    offset = transform.InverseTransformDirection(offset);
                    if (movementDirection == MovementDirection.Horizontal)
                    {
                        offset.y = 0f;
                        offset.z = 0f;
                        dragDirection = offset.x < 0 ? DragDirection.Left : DragDirection.Right;
                    }
                    else if (movementDirection == MovementDirection.Vertical)
                    {
                        offset.x = 0f;
                        offset.z = 0f;
                        dragDirection = offset.y < 0 ? DragDirection.Down : DragDirection.Up;
                    }
                    ApplyScroll(offset);
                    // Moves momentum 67% of the way toward itself plus the scaled offset. With
                    // momentumAmount 35 and an offset x of 2, the target adds 0.7, so momentum
                    // grows by about 0.469.
                    mMomentum = Vector3.Lerp(mMomentum, mMomentum + offset * (0.01f * momentumAmount), 0.67f);
                }
            }
        }
	}
	#endregion

	#region MonoBehaviour
	protected virtual void Reset()
    {
		
	}
   
	protected virtual void Awake()
    {
        // Without a path, no item could be spawned later, so the component fails at startup.
        if (string.IsNullOrEmpty(itemPrefabPath))
        {
            throw new UnityException("Please specifty an item template");
        }

        //self spawn the prefab because we have a unique need to do so
        ResourceManager.AddLoadRequest(itemPrefabPath, Daughters.PriorityEnum.Synchronous, Daughters.LifeTimeEnum.OnLevelChange);
	}
	
	protected virtual void UpdateChildrenCount()
	{
		int childCount = Container.childCount;
		if (childCount != numItems)
		{
			// Positive means items are missing: numItems 5 with 2 children spawns 3. Negative
			// means extras: numItems 2 with 5 children gives -3, so the else loop runs three
			// times.
			int toRemove = numItems - childCount;
			if (toRemove > 0)
			{

				for (int i = 0; i < toRemove; i++)
                {
					GameObject newObj = ResourceManager.Spawn(itemPrefabPath, Container, Daughters.CategoryEnum.Default, true);
					UICircularListItem newItem = newObj.GetComponent<UICircularListItem>();
                    newObj.SetActive(true); 
                    itemList.Add(newItem);
                    if (OnItemAdded != null)
                    {
                        OnItemAdded(newItem);
                    }
				}
            
			}
			else
			{
				for (int i = 0; i > toRemove; i--)
				{
					// Each pass unspawns whichever child is currently last and drops its item from
					// itemList.
					Transform newOldest = Container.GetChild(Container.childCount - 1);
					UICircularListItem toDelete = newOldest.GetComponent<UICircularListItem>();
					
					ResourceManager.Unspawn(newOldest.gameObject);
					itemList.Remove(toDelete);
				}
			}
		}
	}

	protected virtual void OnDisable()
	{	
		// Items are kept and only marked with Index -1 rather than unspawned.
		for (int i = Container.childCount - 1; i >= 0; i--)
        {
			Transform child = Container.GetChild(i);

			UICircularListItem item = child.GetComponent<UICircularListItem>();

			// Hide items instead of destroying (Optimalization)
			item.Index = -1;
		}
	}

	private void OnEnable()
	{
		UpdateChildrenCount();

        // Children must exist before Reset and UpdateChildPosition act on them.
        Reset();
		UpdateChildPosition();
	}
	#endregion

	protected abstract void ApplyScroll(Vector3 offset);
	protected abstract void UpdateChildPosition();
	
	// Object to use for transforming the objects
	// NOTE: Override this to add additional container specifications
	protected virtual Transform Container
	{
		get
		{
			return transform;
		}
	}
}
