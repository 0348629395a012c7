/*
 * Acts as one node of a VerticalList's doubly linked chain, holding its neighbours, its owning
 * list and a virtual vTop/vBottom range chained from its neighbours with padding. Move shifts this
 * item, and the Propagate calls then walk outward: they place each neighbour a padding away, ask
 * the list for a new neighbour at an open end and cull everything beyond the clipping rect. Press
 * and drag events on any item go to the list, and the returned vertical delta moves this item.
 */
using UnityEngine;
using System;

public class VerticalListItem: MonoBehaviour {
	Transform transCache;
	public Transform mTrans{
		get{
			if (transCache == null)
				transCache = transform;
			return transCache;
		}
	}
    public float vTop;
    public float vBottom;
    private UIWidget widgetCache;
    public UIWidget widget
    {
        get
        {
            if (widgetCache == null)
                widgetCache = GetComponent<UIWidget>();
            return widgetCache;
        }
    }
    /// <summary>
    /// Set only by this class's linking and cleanup methods; list stays null until the item is
    /// linked, and unlinked items ignore input and propagation.
    /// </summary>
    public VerticalListItem prev{get;private set;}
    public VerticalListItem next{get;private set;}
    public VerticalList list{get;private set;}
    /// <summary>
    /// Chooses whether Remove hands the object back to ResourceManager or destroys it.
    /// </summary>
    public bool isResourceManaged = false;
    public enum ItemEvent
    {
        Cleanup,
        SelectionState,
    };
    /// <summary>
    /// Notified with Cleanup and 0 when the item is unlinked.
    /// </summary>
    public Action<ItemEvent, int> observers;
    public int dataID = 0;

    public virtual void Initialize(int dataId, string name, bool isResourceManaged){
        dataID = dataId;
        base.name = name;
        this.isResourceManaged = isResourceManaged;
    }

    /// <summary>
    /// Unlinks the item, fixes the list's ends, then releases its object. The range passed to
    /// RemoveFromVBounds covers the item plus the padding toward its remaining neighbour, or half
    /// the padding each way in the middle. list is read before CleanUpLinks clears it.
    /// </summary>
    public void Remove(bool deletion=false)
    {
        Bounds1D b = new Bounds1D((vTop+vBottom)*0.5f, (vTop-vBottom)*0.5f);

        // unlinking from list
        if (prev == null)
        {
            if (next == null)
            {
                list.HeadItem = null;
            }
            else
            {
                b.Encapsulate(vBottom-list.padding);
                list.HeadItem = next;
                next.prev = null;
            }
        }
        else if (next == null)
        {
            b.Encapsulate(vTop+list.padding);
            prev.next = null;
            list.TailItem = prev;
        }
        else
        {
            b.Expand(list.padding*0.5f);
            prev.next = next;
            next.prev = prev;
        }
        --list.Count;

        if (deletion)
            list.RemoveFromVBounds(b);

        CleanUpLinks();
        if (isResourceManaged)
        {
            ResourceManager.Unspawn(gameObject);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }
    /// <summary>
    /// Culls from the far end first, so each removal is of the current tail, then removes this
    /// item.
    /// </summary>
    public void RemoveAllDownward()
    {
        CullDownWard();
        Remove(false);
    }

    /// <summary>
    /// Inserts node directly below this already linked item, then rebuilds virtual ranges from node
    /// to the tail: prev vBottom -150, padding 10 and height 100 give vTop -160 and vBottom -260.
    /// </summary>
    public void After(VerticalListItem node)
    {
        node.next = next;
        node.prev = this;
        if (list.TailItem == this)
        {
            list.TailItem = node;
        }
        else
        {
            next.prev = node;
        }
        next = node;
        ++list.Count;
        node.list = list;
        
        node.RefreshBoundingsUnderPrev();
    }
    /// <summary>
    /// Mirror of After above this item; ranges are rebuilt upward to the head, whose vTop extends
    /// the list's bounds.
    /// </summary>
    public void Before(VerticalListItem node)
    {
        node.prev = prev;
        node.next = this;
        if (list.HeadItem == this)
        {
            list.HeadItem = node;
        }
        else
        {
            prev.next = node;
        }
        prev = node;
        ++list.Count;
        node.list = list;
        node.RefreshBoundingsOnNext();
    }

    /// <summary>
    /// The virtual range starts at 0 and runs down to -height; returns false without setting list
    /// unless the list already has this item as head.
    /// </summary>
    public bool InitAsFirstItem(VerticalList arg)
    {
        prev = null;
        next = null;
        if (arg.HeadItem != this)
            return false;
        list= arg;
        vTop = 0f;
        vBottom = -widget.height;
        list.UpdateVBounds(vTop);
        list.UpdateVBounds(vBottom);
        return true;
    }

    void RefreshBoundingsOnNext()
    {
        vBottom = next.vTop+list.padding;
        vTop = widget.height + vBottom;

        if (prev == null){
            list.UpdateVBounds(vTop);
            return;
        }
        prev.RefreshBoundingsOnNext();
    }

    void RefreshBoundingsUnderPrev()
    {
        vTop = prev.vBottom-list.padding;
        vBottom = vTop - widget.height;

        if (next == null)
        {
            list.UpdateVBounds(vBottom);
            return;
        }

        next.RefreshBoundingsUnderPrev();
    }

    public virtual void CleanUpLinks()
    {
        if (observers != null)
            observers(ItemEvent.Cleanup, 0);
        prev = null;
        next = null;
        list = null;
        dataID = -999;
    }

    public void Awake(){
    }

    #region UI Event Handler

    void OnPress(bool pressed)
    {
        if ( !NGUITools.GetActive(this)) { return; }
        if (list == null) { return; }
        list.Press(pressed, this);
    }

    /// <summary>
    /// Only the vertical part of the list's scaled delta is applied.
    /// </summary>
    void OnDrag(Vector2 delta)
    {
        if ( !NGUITools.GetActive(this)) { return; }
        if (list == null) { return; }
        Vector2 realDelta = list.Drag(delta,this);
        realDelta.x = 0f;
        Move(realDelta);
    }
    #endregion

    /// <summary>
    /// Union of widget bounds from this item to the tail; called on the head, it covers the whole
    /// list.
    /// </summary>
    public Bounds CalcListBounds()
    {
        Bounds bound = CalculateBounds2D(widget);
        for (VerticalListItem item = next; item != null; item = item.next)
        {
            bound.Encapsulate(CalculateBounds2D(item.widget));
        }
        return bound;
    }
    /// <summary>
    /// Range of pivot y positions from this item down, starting as a zero-width range at this item.
    /// </summary>
    public Bounds1D CalcTransToTransBounds()
    {
        Bounds1D bounds = new Bounds1D(mTrans.localPosition.y , 0);
        for (VerticalListItem item = next; item != null; item = item.next)
        {
            bounds.Encapsulate(item.mTrans.localPosition.y);
        }
        return bounds;
    }

    /// <summary>
    /// Propagation runs toward the side being moved to first, with zero counting as upward.
    /// </summary>
    public virtual void Move(Vector3 delta)
    {
        mTrans.localPosition += delta;
        if (0f <= delta.y)
        {
            PropagateUpward();
            PropagateDownward();
        }
        else
        {
            PropagateDownward();
            PropagateUpward();
        }
    }

    public virtual void MoveTo(Vector3 pos)
    {
        mTrans.localPosition = pos;
        PropagateUpward();
        PropagateDownward();
    }

    public void MoveToListTop()
    {
        MoveTo(
            new Vector3(
                0,
                list.GetConstrainerLocalVTop() - widget.height/2,
                0)
        );
    }

    /// <summary>
    /// If this item's top is above the clipping top, everything above it is culled. Otherwise a
    /// missing prev is requested with direction -1 and placed above this item, recursing to the
    /// head or the cull point.
    /// </summary>
    public void PropagateUpward()
    {
        if (list == null)
            return;

        if (IsCrossingUpperCullingBound())
        {
            CullUpward();
            return;
        }

        if (prev == null)
        {
            // generate item if possible.
            var item = list.RequestItem(dataID,-1);
            if (item == null)
            {
                if (list.OnScrollOverFirstItem != null)
                    list.OnScrollOverFirstItem();
                return;
            }

            Before(item);
        }
        prev.RepositionOnNext();

    }
    bool IsCrossingUpperCullingBound()
    {
        return list.clipping.max.y < CalculateBounds().max.y;
    }
    /// <summary>
    /// Mirror of PropagateUpward toward the bottom, requesting with direction 1.
    /// </summary>
    public void PropagateDownward()
    {
        if (list == null)
            return;

        if (IsCrossingLowerCullingBound())
        {
            CullDownWard();
            return;
        }

        if (next == null)
        {
            var item = list.RequestItem(dataID,1);
            if (item == null)
            {
                if (list.OnScrollOverLastItem != null)
                    list.OnScrollOverLastItem();
                return;
            }

            After(item);
        }
        next.RepositionUnderPrev();
    }
    bool IsCrossingLowerCullingBound()
    {

        return CalculateBounds().min.y < list.clipping.min.y;
    }

    /// <summary>
    /// Sets y to next's top plus padding plus half this item's height: next top 100, padding 10 and
    /// height 80 give 150.
    /// </summary>
    protected virtual void RepositionOnNext()
    {
        Bounds next_bound = next.CalculateBounds();
        Vector3 localPosition = mTrans.localPosition;
        localPosition.y = next_bound.max.y + list.padding + widget.localSize.y * 0.5f;
        mTrans.localPosition = localPosition;
        PropagateUpward();
    }
    protected virtual void RepositionUnderPrev ()
    {
        Bounds prev_bound = prev.CalculateBounds();
        Vector3 localPosition = mTrans.localPosition;
        localPosition.y = prev_bound.min.y - list.padding - widget.localSize.y *0.5f;
        mTrans.localPosition = localPosition;
        PropagateDownward();
    }

    void CullUpward()
    {
        // Remove items over the to prevent the list from growing infinitely.
        if (prev == null)
            return;
        prev.CullUpward();
        prev.Remove();
    }

    void CullDownWard()
    {
        // Remove items under the bottom to prevent the list from growing infinitely.
        if (next == null)
            return;
        next.CullDownWard();
        next.Remove();
    }

    public Bounds CalculateBounds()
    {
        return CalculateBounds2D(widget);
    }

    /// <summary>
    /// The center is localPosition shifted by (0.5 - pivotOffset) times the size, so a top-center
    /// pivot at y 200 with height 100 gives center y 150; the size is width by height with zero
    /// depth.
    /// </summary>
    static public Bounds CalculateBounds2D(UIWidget widget){

        Vector2 lPivot = widget.pivotOffset;
        float lWidth = widget.width;
        float lHeight = widget.height;

        Vector3 lScale = new Vector3(lWidth, lHeight, 0);
        
        return new Bounds(
           widget.cachedTransform.localPosition + Vector3.Scale(Vector3.one * 0.5f - new Vector3(lPivot.x, lPivot.y, 0), lScale),
           lScale
       );
    }

    /// <summary>
    /// Same vertical center as CalculateBounds2D, paired with half the height.
    /// </summary>
    static public Bounds1D CalculateBoundsY(UIWidget widget)
    {
        float lHeight = widget.height;
        return new Bounds1D(
            widget.cachedTransform.localPosition.y + (0.5f - widget.pivotOffset.y) * lHeight,
            lHeight*0.5f
        );
    }
}
