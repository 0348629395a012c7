/*
 * A base class that keeps a contiguous window of cells, from HeadIndex to TailIndex, taken from a
 * JITContentProtocol. Awake finds the ancestor panel and its scroll view, reads the scroll axis,
 * takes proto from a holder component if there is one, and calls Initialize. Start then routes the
 * panel's clip movement to OnMove. Append and Unshift extend the window, Pop and Shift retire its
 * ends, and subclasses provide the layout.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UIJITContentBase : MonoBehaviour {
    public enum HAlign { None, Left, Center, Right }
    public enum VAlign { None, Top, Center, Bottom }

    protected abstract class AbsLRTB {
        public float l;
        public float r;
        public float t;
        public float b;

        public abstract bool Overlaps(AbsLRTB other);
    }

    [SerializeField] protected float basicSize = 0f;
    [SerializeField] protected HAlign hAlign = HAlign.Left;
    [SerializeField] protected VAlign vAlign = VAlign.Top;
    /// <summary>
    /// Assigned in the Inspector or by Awake when a UIJITContentProtocolHolder is present; every
    /// cell operation goes through it.
    /// </summary>
    public JITContentProtocol proto;

    private Transform mTrans;
    private UIPanelMod mPanel;
    private UIScrollViewMod mScroll;
    /// <summary>
    /// Data indexes of cells[0] and the last cell. FirstCell sets both, and the four edit methods
    /// keep them in step with the list.
    /// </summary>
    private int headIndex = 0;
    private int tailIndex = 0;
    protected bool mHorizontal = false;

    protected List<UIWidget> cells = new List<UIWidget>();

    public abstract Vector3 TopLeft { get; }
    public abstract Vector3 BottomRight { get; }

    public abstract void Empty();

    public abstract void Populate(int index = 0, float offset = 0f, float origneOffset = 0.0f);

    public float CenterOnStartIndexOffset {
        get {
            float viewSize = mHorizontal ? mPanel.width : mPanel.height;
            float panelPadding = mHorizontal ? mPanel.discretePadding.x : mPanel.discretePadding.y;
            float discreteSize = viewSize - panelPadding * 2;
            // Places a basicSize cell at the centre of the padded view. For example, a padded size
            // of 492 and basicSize 100 give 196/492. Pivots without a case return 0.5.
            switch (mScroll.contentPivot) {
            case UIWidget.Pivot.Center: {
                    float y = (discreteSize - basicSize) / 2;
                    return y / discreteSize;
                }
            case UIWidget.Pivot.TopRight:
            case UIWidget.Pivot.Right:
            case UIWidget.Pivot.BottomRight: {
                    return ((discreteSize / 2) - basicSize) / discreteSize;
                }
            default:
                return .5f;
            }
        }
    }

    public List<UIWidget> Cells {
        get { return cells; }
    }

    protected int HeadIndex {
        get { return headIndex; }
    }

    protected int TailIndex {
        get { return tailIndex; }
    }

    protected Transform cachedTransform {
        get {
            if (mTrans == null) {
                mTrans = this.transform;
            }
            return mTrans;
        }
    }

    protected UIPanelMod cachedPanel {
        get { return mPanel; }
    }

    protected UIScrollViewMod cachedScroll {
        get { return mScroll; }
    }

    protected int len {
        get { return proto.Len; }
    }

    private void Awake() {
        mPanel = NGUITools.FindInParents<UIPanelMod>(gameObject);
        mScroll = mPanel.GetComponent<UIScrollViewMod>();
        if (mScroll == null) {
            throw new UnityException("UIScrollViewMod not found");
        }
        // This overrides any momentumAmount set on the scroll view.
        mScroll.momentumAmount = 35f;
        mHorizontal = (mScroll.movement == UIScrollView.Movement.Horizontal);
        var holder = GetComponent<UIJITContentProtocolHolder>();
        if (holder != null) {
            proto = holder.proto;
        }
        Initialize();
    }

    private void Start() {
        // If the panel moves, update the bounds
        if (mScroll != null && mPanel != null) {
            // Assignment replaces any handler already on onClipMove.
            mPanel.onClipMove = OnMove;
        }
    }

    protected virtual void Initialize() {
    }

    protected virtual void OnMove(UIPanel panel) {
    }

    protected UIWidget head {
        get {
            if (cells.Count == 0) {
                return null;
            }
            return cells[0];
        }
    }

    protected UIWidget tail {
        get {
            int len = cells.Count;
            if (len == 0) {
                return null;
            }
            return cells[len - 1];
        }
    }

    /// <summary>
    /// Starts a new window at idx. The list must be empty, so callers clear it first, and a null
    /// cell throws.
    /// </summary>
    protected UIWidget FirstCell(int idx) {
        if (cells.Count != 0) {
            throw new UnityException("list not empty.");
        }
        UIWidget w = proto.CellAt(idx);
        if (w == null) {
            throw new UnityException(string.Format("got null for cell at {0}.", idx));
        }
        cells.Add(w);
        var jit = w.GetComponent<JITContentCell>();
        if (jit != null) {
            jit.Index = idx;
        }
        headIndex = idx;
        tailIndex = idx;
        return w;
    }

    /// <summary>
    /// Asks for the index after the tail. A null means there is no such cell, and the list stays
    /// unchanged.
    /// </summary>
    protected UIWidget Append() {
        if (cells.Count == 0) {
            throw new UnityException("list is empty.");
        }
        UIWidget w = proto.CellAt(tailIndex + 1);
        if (w != null) {
            var jit = w.GetComponent<JITContentCell>();
            if (jit != null) {
                jit.Index = (tailIndex + 1);
            }
            cells.Add(w);
            ++tailIndex;
        }
        return w;
    }

    /// <summary>
    /// Retires the last cell and moves TailIndex back. Throws on an empty list.
    /// </summary>
    protected void Pop() {
        int i = cells.Count;
        if (i == 0) {
            throw new UnityException("cannot pop. no cell in the list.");
        }
        proto.Retire(cells[i - 1]);
        cells.RemoveAt(i - 1);
        --tailIndex;
    }

    /// <summary>
    /// Asks for the index before the head. When a cell is returned, it is inserted at position 0
    /// and HeadIndex decreases.
    /// </summary>
    protected UIWidget Unshift() {
        if (cells.Count == 0) {
            throw new UnityException("list is empty.");
        }
        UIWidget w = proto.CellAt(headIndex - 1);
        if (w != null) {
            var jit = w.GetComponent<JITContentCell>();
            if (jit != null) {
                jit.Index = (headIndex - 1);
            }
            cells.Insert(0, w);
            --headIndex;
        }
        return w;
    }

    /// <summary>
    /// Retires the first cell and moves HeadIndex forward.
    /// </summary>
    protected void Shift() {
        if (cells.Count == 0) {
            throw new UnityException("cannot shift. no cell in the list.");
        }
        proto.Retire(cells[0]);
        cells.RemoveAt(0);
        ++headIndex;
    }

    /// <summary>
    /// Leaves HeadIndex and TailIndex as they were. The next FirstCell resets them.
    /// </summary>
    protected void ContentClear() {
        foreach (var w in cells) {
            proto.Retire(w);
        }
        cells.Clear();
    }
}
