/*
 * Drives a vertically scrolling NGUI list built from linked item objects. It keeps the head, tail
 * and count, and turns drags on items into scroll deltas. In LateUpdate it runs momentum,
 * spring-back and optional snap-to-center physics by moving one end item, whose propagation
 * repositions, requests and culls the other items. Items come from a handler set with
 * SetItemRequestHandler, and the clipping and constraining rect bounds are measured lazily after
 * each enable. An optional drag-loading placeholder grows into the gap when the list is pulled
 * past either end, and releasing past its original height locks scrolling until a loading handler
 * calls back.
 */
using UnityEngine;
using System.Linq;
using System;

public class VerticalList : MonoBehaviour
{
    /// <summary>
    /// Number of linked items, kept by AddFirstItem and the item insert and remove methods; it is
    /// reset to zero whenever HeadItem or TailItem is set to null or links are cleaned up.
    /// </summary>
    public int Count = 0;
    private Transform mTrans;
    private VerticalListItem mHeadItem;
    private VerticalListItem mTailItem;
    public UIRect clippingRect;
    public UIRect constrainerRect;
    /// <summary>
    /// Cached UIRoot pixel size adjustment; a negative value means not yet read, and OnEnable sets
    /// it back to -1 so it is read again.
    /// </summary>
    private float mPxlAdjustment = -1f;
    /// <summary>
    /// Clipping and constrainer rects in this object's local space, recomputed by
    /// UpdateControlBounds while refreshControlBounds is set.
    /// </summary>
    Bounds mClipping = new Bounds();
    Bounds mConstrainer = new Bounds();
    /// <summary>
    /// Set only in OnEnable, so the rect bounds are measured once per enable, on first access;
    /// later changes to the rects' size are not picked up until the next enable.
    /// </summary>
    private bool refreshControlBounds = false;
    /// <summary>
    /// Gap in local units between neighbouring items, used both for on-screen positions and for the
    /// virtual vTop/vBottom ranges.
    /// </summary>
    public float padding = 10f;
    public bool centerOnItem = false;
    /// <summary>
    /// When true, the first Drag of a press subtracts the touch's total accumulated delta from its
    /// delta, and later drags use the raw delta.
    /// </summary>
    public bool smoothDragStart = true;
    public bool momentumEnabled = true;
    public float deceleration = 200f;
    /// <summary>
    /// When true, drag deltas are halved while the list is overrun (see TensionAdjustment).
    /// </summary>
    public bool iOSDragEmulation = true;
    /// <summary>
    /// ConstrainedSpeed caps: speedCapV is the speed allowed at zero overrun, and the cap falls
    /// linearly to zero when the overrun reaches speedCapX.
    /// </summary>
    [Range(1f, float.MaxValue)] public float speedCapV = 250f;
    [Range(1f, float.MaxValue)] public float speedCapX = 250f;
    /// <summary>
    /// Spring stiffness: each spring step adds springConstant * overrun * deltaTime to the
    /// velocity.
    /// </summary>
    public float springConstant = 400f;
    /// <summary>
    /// DampedSpeed caps the returning speed at dampMax/dampStart * overrun, never below dampFloor,
    /// for overruns up to dampStart; larger overruns are not capped.
    /// </summary>
    [Range(10f, 500f)] public float dampStart = 150f;
    [Range(10f, 1000f)] public float dampMax = 300f;
    [Range(1f, 500f)] public float dampFloor = 20f;
    /// <summary>
    /// Snap-to-center only engages once the absolute velocity drops below this value.
    /// </summary>
    [Range(0.1f, 1000f)] public float centerOnActivation = 100f;
    /// <summary>
    /// Height of the drag-loading widget as instantiated, or -1 while no instance exists;
    /// overrunning by at least this much arms loading on release.
    /// </summary>
    int originalDragLoadingHeight = -1;

    /// <summary>
    /// Absolute velocity below which LateUpdate sets the velocity to zero, ending the motion.
    /// </summary>
    [SerializeField] float sleepVelocity = 10f;

    /// <summary>
    /// Inclusive data-id range that Spawner produces items for.
    /// </summary>
    public int spawnerMin = 1;
    public int spawnerMax = 25;

    /// <summary>
    /// Called with an item's dataID and -1 (above) or 1 (below) to get the neighbour to link;
    /// returning null marks that end of the data.
    /// </summary>
    System.Func<int, int, VerticalListItem> onItemRequest;

    /// <summary>
    /// Starts locked, so LateUpdate and Drag do nothing until Start calls CleanUpLinks, which
    /// unlocks it.
    /// </summary>
    private bool mScrollLock = true;

    /// <summary>
    /// Virtual vertical extent covering the items' vTop/vBottom ranges; items grow it as they link,
    /// and only removals made with deletion set shrink it. Overrun reads its size.
    /// </summary>
    private Bounds1D vBounds;

    [SerializeField] VerticalListItem sampleItem;

    public VerticalListItem ExpandedItem = null;
    public VerticalListDragLoadingItem SampleDragLoadingItem = null;
    [HideInInspector] public System.Action<System.Action> OnHeadDragLoadingStart = null;
    [HideInInspector] public System.Action<System.Action> OnTailDragLoadingStart = null;

    GameObject dragLoadingItem = null;
    /// <summary>
    /// Which end the drag-loading item shows at: true while the overrun is positive (gap above the
    /// first item), false for the bottom.
    /// </summary>
    bool isTopOverrun = true;
    /// <summary>
    /// Set by Drag once the overrun reaches originalDragLoadingHeight; a release while it is set
    /// starts loading.
    /// </summary>
    bool mReadyToLoad = false;

    /// <summary>
    /// Raised by the head item when the request handler has no item above it; since propagation
    /// runs on every move, this can fire repeatedly.
    /// </summary>
    [HideInInspector]
    public System.Action OnScrollOverFirstItem = null;
    [HideInInspector]
    public System.Action OnScrollOverLastItem = null;

    /// <summary>
    /// smoothDragStart state: whether the first Drag of the current press has happened, and the
    /// touch delta to subtract on it.
    /// </summary>
    bool mDragStarted;
    Vector2 mDragStartOffset;
    public System.Action onDragStarted;
    public System.Action onDragFinished;
    bool isPressed;
    /// <summary>
    /// Scroll velocity along y in local units per second, positive meaning the list moves up; set
    /// from drags and integrated in LateUpdate.
    /// </summary>
    public float lastVelocity;

    public Transform cachedTransform
    {
        get
        {
            if (mTrans == null)
                mTrans = transform;
            return mTrans;
        }
    }

    /// <summary>
    /// Setting either end to null resets both ends and Count, which is how removing the last item
    /// empties the list; a non-null value only replaces that end.
    /// </summary>
    public VerticalListItem HeadItem
    {
        get{ return mHeadItem; }
        set
        {
            if (value == null)
            {
                mHeadItem = null;
                mTailItem = null;
                Count = 0;
            }
            else mHeadItem = value;
        }
    }
    public VerticalListItem TailItem
    {
        get{ return mTailItem;  }
        set
        {
            if (value == null)
            {
                mTailItem = null;
                mHeadItem = null;
                Count = 0;
            }
            else mTailItem = value;
        }
    }

    /// <summary>
    /// Requires a UIRoot component on the root object of this hierarchy.
    /// </summary>
    public float PxlAdjustment
    {
        get{
            if ( mPxlAdjustment < 0f)
                mPxlAdjustment = transform.root.GetComponent<UIRoot>().pixelSizeAdjustment;
            return mPxlAdjustment;
        }
    }

    /// <summary>
    /// Reading either bounds property first refreshes both when flagged, so UpdateControlBounds
    /// runs at most once per enable.
    /// </summary>
    public Bounds clipping
    {
        get
        {
            if (refreshControlBounds)
            {
                UpdateControlBounds();
            }
            return mClipping;
        }
    }

    public Bounds constrainer
    {
        get{
            if (refreshControlBounds)
            {
                UpdateControlBounds();
            }
            return mConstrainer;
        }
    }

    /// <summary>
    /// Clipping comes from clippingRect, else a UIPanel on this object, else this object's own
    /// UIRect, and the constrainer falls back to the clipping bounds. centerLine, the
    /// snap-to-center target, is the constrainer's vertical midpoint; for example, a constrainer
    /// from -300 to 200 gives -50.
    /// </summary>
    void UpdateControlBounds()
    {
        refreshControlBounds = false;
        if (clippingRect != null)
        {
            mClipping = GetBounds(clippingRect);
        }
        else
        {
            UIPanel panel = GetComponent<UIPanel>();
            if (panel != null)
            {
                mClipping = GetBounds(panel);
            }
            else
            {
                mClipping = GetBounds(GetComponent<UIRect>());
            }
        }
        if (constrainerRect != null)
        {
            mConstrainer = GetBounds(constrainerRect);
        }
        else
        {
            mConstrainer = mClipping;
        }
        centerLine = (mConstrainer.max.y + mConstrainer.min.y) * 0.5f;
    }
    /// <summary>
    /// Half the constrainer height, which equals its top edge in local space only when the
    /// constrainer is centered on this object's origin.
    /// </summary>
    public float GetConstrainerLocalVTop()
    {
        return mConstrainer.extents.y;
    }

    public float centerLine{ get; private set; }
    public VerticalListItem centerItem{ get; private set; }
    public float centerItemOffset{ get; private set; }

    /// <summary>
    /// Walks from the head while each item's pivot gets closer to centerLine and stops at the first
    /// one that does not, so it relies on items being ordered top to bottom; a tie keeps the
    /// earlier item. The offset is signed (item y minus centerLine): items at 120, 10 and -100 with
    /// centerLine 0 stop at -100 and give offset 10. Returns false with a NaN offset when the list
    /// is empty.
    /// </summary>
    public bool RefreshCenterItemInfo()
    {
        VerticalListItem item = HeadItem;
        if (item == null)
        {
            centerItemOffset = float.NaN;
            centerItem = null;
            return false;
        }
        centerItemOffset = float.PositiveInfinity;
        VerticalListItem candidate = null;
        while (item != null)
        {
            float delta = item.widget.cachedTransform.localPosition.y - centerLine;
            float deltaAbs = delta < 0 ? -delta : delta;
            float boundAbs = centerItemOffset < 0 ? -centerItemOffset : centerItemOffset;
            if (deltaAbs < boundAbs)
            {
                centerItemOffset = delta;
                candidate = item;
                item = item.next;
            }
            else
            {
                break;
            }
        }
        centerItem = candidate;
        return true;
    }

    public void SetItemRequestHandler(System.Func<int, int, VerticalListItem> handler)
    {
        onItemRequest = handler;
    }

    public VerticalListItem RequestItem(int id, int direction)
    {
        if (onItemRequest == null)
        {
            return null;
        }
        return onItemRequest(id, direction);
    }

    /// <summary>
    /// Links an item below the tail, or makes it the only item when the list is empty; Prepend
    /// mirrors this at the head. After and Before recompute the virtual ranges but not screen
    /// positions.
    /// </summary>
    public void Append(VerticalListItem item)
    {
        if (TailItem == null)
        {
            AddFirstItem(item);
            return;
        }
        TailItem.After(item);
    }

    public void Prepend(VerticalListItem item)
    {
        if (HeadItem == null)
        {
            AddFirstItem(item);
            return;
        }
        HeadItem.Before(item);
    }

    /// <summary>
    /// Head and tail must be set before InitAsFirstItem, which only initialises when the list's
    /// head is the item given. Throws on null or when the list is not empty.
    /// </summary>
    public void AddFirstItem(VerticalListItem item)
    {
        if (item == null)
        {
            throw new UnityException("null passed as first item");
        }
        if (HeadItem != null)
        {
            throw new UnityException("item(s) already exists in the list.");
        }
        mHeadItem = item;
        mTailItem = item;
        Count = 1;
        item.InitAsFirstItem(this);
    }

    /// <summary>
    /// Called by items with their vTop or vBottom values as they are linked.
    /// </summary>
    public void UpdateVBounds(float point)
    {
        vBounds.Encapsulate(point);
    }

    public void RemoveFromVBounds(Bounds1D bounds)
    {
        vBounds.Remove(bounds);
    }

    /// <summary>
    /// Removes every item from the head down, destroying or unspawning each; the last removal sets
    /// HeadItem to null, which resets the ends and Count.
    /// </summary>
    public void RetireAllItems()
    {
        if (HeadItem != null)
            HeadItem.RemoveAllDownward();
    }

    /// <summary>
    /// Forgets all items without touching their objects, resets the virtual bounds, unlocks
    /// scrolling and clears ExpandedItem.
    /// </summary>
    public void CleanUpLinks()
    {
        vBounds = new Bounds1D(0f,0f);
        mHeadItem = null;
        mTailItem = null;
        Count = 0;

        mScrollLock = false;

        ExpandedItem = null;
    }

    /// <summary>
    /// Each enable recreates the drag-loading placeholder from SampleDragLoadingItem as a hidden
    /// child and records its height as the loading threshold. It also forces the pixel adjustment
    /// and rect bounds to be reread.
    /// </summary>
    void OnEnable()
    {
        mPxlAdjustment = -1f;
        refreshControlBounds = true;
        lastVelocity = 0f;
        isPressed = false;
        if (SampleDragLoadingItem != null)
        {
            if (dragLoadingItem != null)
            {
                GameObject.Destroy(dragLoadingItem);
                dragLoadingItem = null;
            }
            dragLoadingItem = Utility.Instantiate(SampleDragLoadingItem.gameObject, transform);
            if (dragLoadingItem.activeInHierarchy)
            {
                dragLoadingItem.SetActive(false);
            }
            originalDragLoadingHeight = dragLoadingItem.GetComponent<UIWidget>().height;
        }
    }

    /// <summary>
    /// The placeholder is destroyed, and originalDragLoadingHeight returns to -1 with it.
    /// </summary>
    void OnDisable()
    {
        if (dragLoadingItem != null)
        {
            GameObject.Destroy(dragLoadingItem);
            dragLoadingItem = null;
            originalDragLoadingHeight = -1;
        }
    }

    void Awake()
    {
    }

    void Start()
    {
        CleanUpLinks();
    }

    /// <summary>
    /// Builds the neighbour id as id + direction and returns null outside spawnerMin..spawnerMax;
    /// with the default max, id 25 asked for direction 1 gives 26 and null. Heights fall in
    /// 100..199 because the int overload of Random.Range excludes its upper bound.
    /// </summary>
    VerticalListItem Spawner(int id, int direction)
    {
        // generate an item with the provided direction
        int dataID = id + direction;

        if (dataID < spawnerMin || spawnerMax < dataID)
        {
            return null;
        }

        GameObject obj = GameObject.Instantiate(sampleItem.gameObject);
        VerticalListItem item = obj.GetComponent<VerticalListItem>();
        item.dataID = dataID;
        item.name = string.Format("item {0}", dataID);
        item.widget.height = UnityEngine.Random.Range(100, 200);
        item.transform.parent = this.transform;
        item.transform.localScale = Vector3.one;
        item.transform.localPosition = new Vector3(291,200,0);

        return item;
    }

    #region Controllings

    public void StopMovement()
    {
        lastVelocity = 0f;
    }

    /// <summary>
    /// Locking also zeroes the velocity, so motion does not resume on unlock.
    /// </summary>
    public bool ScrollLock{
        get { return mScrollLock; }
        set {
            if (value)
            {
                lastVelocity = 0f;
                mScrollLock = true;
            }
            else
            {
                mScrollLock = false;
            }
        }
    }

    /// <summary>
    /// Fills the list below the tail by propagating from it; does nothing on an empty list.
    /// </summary>
    public void BuildItemsDownward()
    {
        if (TailItem == null){
            return;
        }

        TailItem.PropagateDownward();
    }

    /// <summary>
    /// Replaces every item with newItem at the old tail's position, then fills above it before
    /// below it; RebuildItemsFromHead does the same at the head's position, filling below first.
    /// The position is copied before the old items are retired. Both do nothing on an empty list or
    /// a null item.
    /// </summary>
    public void RebuildItemsFromTail(VerticalListItem newItem)
    {
        if (TailItem == null || newItem == null)
        {
            return;
        }

        newItem.gameObject.transform.localPosition = TailItem.gameObject.transform.localPosition;
        RetireAllItems();
        CleanUpLinks();
        AddFirstItem(newItem);

        newItem.PropagateUpward();
        newItem.PropagateDownward();
    }

    public void RebuildItemsFromHead(VerticalListItem newItem)
    {
        if (HeadItem == null || newItem == null)
        {
            return;
        }

        newItem.gameObject.transform.localPosition = HeadItem.gameObject.transform.localPosition;
        RetireAllItems();
        CleanUpLinks();
        AddFirstItem(newItem);

        newItem.PropagateDownward();
        newItem.PropagateUpward();
    }

    /// <summary>
    /// Completion callback handed to the loading handlers: it hides the placeholder, unlocks
    /// scrolling and disarms loading. Throws when no placeholder exists.
    /// </summary>
    void CleanDragLoadingItem()
    {
        if (dragLoadingItem == null)
            throw new UnityException("dragLoadingItem is null");

        dragLoadingItem.SetActive(false);
        ScrollLock = false;

        mReadyToLoad = false;
    }

    /// <summary>
    /// Restores the placeholder's original height at the overrun edge and moves the end item just
    /// inside it. With constrainer half-height 300, placeholder 80 and head 100 tall, the
    /// placeholder sits at 300 - 40 = 260 and the head at 300 - 80 - 50 = 170. Scrolling stays
    /// locked until the matching handler invokes the callback; with no handler it unlocks at once.
    /// </summary>
    void BeginDragLoading()
    {
        if (dragLoadingItem == null)
            throw new UnityException("dragLoadingItem is null");

        UIWidget widget = dragLoadingItem.GetComponent<UIWidget>();
        widget.height = originalDragLoadingHeight;
        float itemPos = mConstrainer.extents.y - widget.height / 2;
        widget.transform.localPosition = new Vector3(0, isTopOverrun ? itemPos : -itemPos, 0);
        if (isTopOverrun)
        {
            if (HeadItem != null)
                HeadItem.MoveTo(new Vector3(
                    0,
                    mConstrainer.extents.y - widget.height - HeadItem.GetComponent<UIWidget>().height / 2,
                    0));
        }
        else
        {
            if (TailItem != null)
                TailItem.MoveTo(new Vector3(
                    0,
                    - mConstrainer.extents.y + widget.height + TailItem.GetComponent<UIWidget>().height / 2,
                    0));
        }

        dragLoadingItem.GetComponent<VerticalListDragLoadingItem>().ShowLoadingInfo();
        ScrollLock = true;

        if (isTopOverrun && OnHeadDragLoadingStart != null)
        {
            OnHeadDragLoadingStart(CleanDragLoadingItem);
        }
        else if (!isTopOverrun && OnTailDragLoadingStart != null)
        {
            OnTailDragLoadingStart(CleanDragLoadingItem);
        }
        else
        {
            CleanDragLoadingItem();
        }
    }
    #endregion

    #region UI Event Handlers

    /// <summary>
    /// With smoothDragStart the drag state resets on every press, even when disabled. A press stops
    /// the motion; a release fires onDragFinished and, if the overrun reached the threshold during
    /// the drag, starts loading.
    /// </summary>
    public void Press(bool pressed, VerticalListItem item)
    {
        if (smoothDragStart && pressed)
        {
            mDragStarted = false;
            mDragStartOffset = Vector2.zero;
        }

        if (!enabled || !NGUITools.GetActive(gameObject))
        {
            return;
        }

        isPressed = pressed;

        if (pressed)
        {
            lastVelocity = 0f;
            if (!smoothDragStart)
            {
                mDragStarted = true;
                mDragStartOffset = Vector2.zero;
                if (onDragStarted != null)
                {
                    onDragStarted();
                }
            }
        }
        else
        {
            if (onDragFinished != null)
            {
                onDragFinished();
            }
            if (mReadyToLoad)
                BeginDragLoading();
        }
    }

    /// <summary>
    /// Returns the drag converted to local units, scaled by the UIRoot pixel adjustment and halved
    /// while overrun with iOSDragEmulation, and sets lastVelocity from it so the list keeps moving
    /// after release. Returns zero and leaves the velocity unchanged when disabled or locked.
    /// </summary>
    public Vector2 Drag(Vector2 delta, VerticalListItem item) {
        if (!enabled || !NGUITools.GetActive(gameObject) || ScrollLock)
            return Vector2.zero;

        UICamera.currentTouch.clickNotification = UICamera.ClickNotification.BasedOnDelta;
        // if we scroll a list, every other touches should be canceled as not a clicking event
        if ( smoothDragStart && !mDragStarted)
        {
            mDragStarted = true;
            mDragStartOffset = UICamera.currentTouch.totalDelta;
            // onDragStarted
            if (onDragStarted != null)
            {
                onDragStarted();
            }
        }

        // check and update drag loading here
        if (dragLoadingItem != null)
        {
            // The placeholder fills the gap: its height becomes the overrun, placed against the
            // constrainer's top or bottom edge, so overrun 50 with half-height 300 gives height 50
            // at y 275. Below originalDragLoadingHeight it shows the dragging state, and at or
            // above it the release-to-load state.
            float overrun = Overrun;
            if (overrun == 0)
            {
                if (dragLoadingItem.activeInHierarchy)
                {
                    dragLoadingItem.SetActive(false);
                }
            }
            else
            {
                isTopOverrun = overrun > 0;

                overrun = Math.Abs(overrun);

                UIWidget widget = dragLoadingItem.GetComponent<UIWidget>();
                widget.height = (int)overrun;
                float itemPos = mConstrainer.extents.y - widget.height / 2;
                widget.transform.localPosition = new Vector3(0, isTopOverrun ? itemPos : -itemPos, 0);
                if (overrun < originalDragLoadingHeight)
                {
                    mReadyToLoad = false;
                    dragLoadingItem.GetComponent<VerticalListDragLoadingItem>().ShowDraggingInfo();
                }
                else
                {
                    mReadyToLoad = true;
                    dragLoadingItem.GetComponent<VerticalListDragLoadingItem>().ShowDraggingOverInfo();
                }

                if (!dragLoadingItem.activeInHierarchy)
                {
                    dragLoadingItem.SetActive(true);
                }
            }
        }

        // mDragStartOffset is non-zero only on the first drag with smoothDragStart, so it is
        // subtracted once and then cleared.
        Vector2 offset = delta - mDragStartOffset;
        mDragStartOffset = Vector2.zero;
        Vector2 realDelta = offset * PxlAdjustment * TensionAdjustment;
        // For example, 6 units in a 0.02 s frame gives 300 per second.
        lastVelocity = realDelta.y / RealTime.deltaTime;
        return realDelta;
    }

    float TensionAdjustment
    {
        get {
            if (Mathf.Approximately(Overrun, 0f))
            {
                return 1f;
            }
            else
            {
                return iOSDragEmulation ? 0.5f : 1f;
            }
        }
    }

    /// <summary>
    /// Signed distance the list must move to be back in range: positive means content must move up
    /// (a gap above the first item), negative means down. In centerOnItem mode it compares
    /// centerLine with the range spanned by the item pivots.
    /// </summary>
    float Overrun
    {
        get {
            if (HeadItem == null)
            {
                return 0f;
            }

            if (centerOnItem)
            {
                Bounds1D bounds = HeadItem.CalcTransToTransBounds();
                if ( centerLine < bounds.min)
                {
                    return centerLine - bounds.min;
                }
                if ( bounds.max < centerLine)
                {
                    return centerLine - bounds.max;
                }
                return 0f;
            }

            // With a constrainer from -300 to 300, content spanning -500..250 gives overrun_top
            // -50 and returns 50.
            Bounds bound = HeadItem.CalcListBounds();
            float overrun_top = bound.max.y - constrainer.max.y;
            float overrun_bottom = constrainer.min.y - bound.min.y;
            if (Mathf.Approximately(overrun_top, 0f))
            {
                return 0f;
            }
            else if (0f < overrun_top)
            {
                // Content over the top that also reaches the bottom is in range. With a gap at the
                // bottom, the gap (negative) is returned while it is smaller than totalLength,
                // else -totalLength. Content -250..400 with vBounds.size 650 gives overrun_top
                // 100, blank 50 and totalLength max(100, -250 + 650 - 300) = 100, so it returns
                // -50.
                if (0f <= overrun_bottom)
                {
                    return 0f;
                }
                else
                {
                    float blank = -overrun_bottom;
                    float totalLength = Mathf.Max(overrun_top, (bound.min.y + vBounds.size) - constrainer.max.y);
                    if (blank < totalLength)
                    {
                        return overrun_bottom; // load prev items
                    }
                    else
                    {
                        return -totalLength; // load next items to fill(if possible)
                    }
                }
            }
            else
            {
                return -overrun_top; // load next items
            }
        }
    }

    /// <summary>
    /// Caps speed moving further out of range at speedCapV minus speedCapV/speedCapX per unit of
    /// overrun, not below zero; with both caps at 250, overrun 100 allows 150, and 250 or more
    /// allows 0.
    /// </summary>
    float ConstrainedSpeed(float run, float speed)
    {
        return Mathf.Min(
            Mathf.Max(0f, speedCapV - (speedCapV / speedCapX) * run),
            speed);
    }

    /// <summary>
    /// Caps speed returning toward range in proportion to the remaining overrun, so the list eases
    /// in. With the defaults, overrun 50 caps at 300/150*50 = 100, overrun 5 at the floor of 20,
    /// and above 150 there is no cap.
    /// </summary>
    float DampedSpeed(float run, float speed)
    {
        if (dampStart < run)
            return speed;
        float speedDampCoefficient = Mathf.Max(dampFloor, dampMax / dampStart * run);

        return Mathf.Min(speed,speedDampCoefficient);
    }

    /// <summary>
    /// NGUI worldCorners run bottom-left, top-left, top-right, bottom-right, so corners 0 and 2
    /// span the rect; converting them puts all bounds in the same local space that item positions
    /// are compared in.
    /// </summary>
    Bounds GetBounds(UIRect rect){
        var corners = rect.worldCorners;
        var nmat = transform.worldToLocalMatrix;

        var b= new Bounds(nmat.MultiplyPoint3x4(corners[0]),Vector3.zero);
        b.Encapsulate(nmat.MultiplyPoint3x4(corners[2]));
        return b;
    }
    #endregion

    #region handling updates

    /// <summary>
    /// Runs the list physics each frame unless locked or pressed. In range, velocity decays toward
    /// zero (300 with deceleration 200 over 0.5 s becomes 200), and snap-to-center may spring
    /// toward the nearest item. Out of range, the spring pulls the list back and the placeholder
    /// tracks the shrinking gap.
    /// </summary>
    void LateUpdate()
    {
        if (ScrollLock || isPressed)
        {
            return;
        }
        float deltaTime = RealTime.deltaTime;

        float overrun = Overrun;
        if (0f == overrun)
        {
            lastVelocity = momentumEnabled ? lastVelocity : 0f;
            if (0f < lastVelocity)
            {
                lastVelocity = Mathf.Max(0f, lastVelocity - deceleration * deltaTime);
            }
            else if (lastVelocity < 0f)
            {
                lastVelocity = Mathf.Min(0f, lastVelocity + deceleration * deltaTime);
            }

            if (centerOnItem)
            {
                if ((-centerOnActivation < lastVelocity) && (lastVelocity < centerOnActivation) && RefreshCenterItemInfo())
                {
                    ApplySpringAndDamp(-centerItemOffset, deltaTime);
                }
            }

            // Being back in range while the placeholder is still showing hides it and unlocks
            // scrolling.
            if (dragLoadingItem != null)
            {
                if (dragLoadingItem.activeInHierarchy)
                {
                    CleanDragLoadingItem();
                }
            }
        }
        else
        {
            ApplySpringAndDamp(overrun, deltaTime);

            if (dragLoadingItem != null)
            {
                if (dragLoadingItem.activeInHierarchy)
                {
                    UIWidget widget = dragLoadingItem.GetComponent<UIWidget>();
                    widget.height = (int)Math.Abs(overrun);
                    float itemPos = mConstrainer.extents.y - widget.height / 2;
                    widget.transform.localPosition = new Vector3(0, isTopOverrun ? itemPos : -itemPos, 0);
                }
            }
        }

        // Only the tail moves on upward motion and only the head on downward motion; that item's
        // propagation then repositions, requests and culls the rest.
        if (-sleepVelocity < lastVelocity && lastVelocity < sleepVelocity) lastVelocity = 0f;
        float move_y = lastVelocity * deltaTime;
        if (0f < move_y)
        {
            // list moving upward.
            if (TailItem == null)
            { // There is nothing to stop the scroll.
                return;
            }
            TailItem.Move(new Vector3(0, move_y, 0));
        }
        else if (move_y < 0 )
        {
            // list moving downward.
            if (HeadItem == null)
            {
                // same as above
                return;
            }
            HeadItem.Move(new Vector3(0, move_y, 0));
        }
        else
        {
            return;
        }
    }

    /// <summary>
    /// Adds the spring impulse toward preferredPosition, then caps speed with DampedSpeed when
    /// moving toward range and ConstrainedSpeed when moving away. Spring 400, overrun 50 and 0.02 s
    /// add 400 to a still list, and DampedSpeed caps that at 100.
    /// </summary>
    void ApplySpringAndDamp(float preferredPosition, float deltaTime)
    {
        if ( 0f < preferredPosition )
        {
            lastVelocity += springConstant * preferredPosition * deltaTime;
            if (0f <= lastVelocity)
            {
                lastVelocity = DampedSpeed(preferredPosition, lastVelocity);
            }
            else
            {
                lastVelocity = -ConstrainedSpeed(preferredPosition,-lastVelocity);
            }
        }
        else
        {
            lastVelocity += springConstant * preferredPosition * deltaTime;
            if (lastVelocity <= 0f)
            {
                lastVelocity = -DampedSpeed(-preferredPosition, -lastVelocity);
            }
            else
            {
                lastVelocity = ConstrainedSpeed(-preferredPosition, lastVelocity);
            }
        }
    }
    #endregion
}
