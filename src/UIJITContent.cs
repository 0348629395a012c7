/*
 * A scrolling list that keeps only the cells near the panel's visible area as live widgets. The
 * protocol creates each cell on demand, and the base class keeps the live cells in index order.
 * Start hooks OnMove to panel clip movement. Each move rebuilds the hot zone, retires cells that
 * have left it at either end, and fills new cells in from the ends until the zone is covered.
 * Populate has to place the first cell before any fill can run. virtualBounds holds an estimate of
 * the whole list's extent, and it becomes exact at an end once the protocol returns null there.
 */
using System;
using UnityEngine;

public sealed class UIJITContent : UIJITContentBase {
    /// <summary>
    /// A box in the content transform's local space with y pointing up, so t is above b. Overlaps
    /// uses strict comparisons, so boxes that only touch do not overlap.
    /// </summary>
    private class LRTB : AbsLRTB {
        public override bool Overlaps(AbsLRTB other) {
            return other.l < r && l < other.r && b < other.t && other.b < t;
        }

        public void Translate(Vector3 delta) {
            l += delta.x;
            r += delta.x;
            t += delta.y;
            b += delta.y;
        }

        /// <summary>
        /// Moves the box down by its own height plus spacing. For example, t=0, b=-100 and spacing
        /// 10 become t=-110, b=-210, which is the slot 10 units below the old bottom.
        /// </summary>
        public void MoveNextV(float spacing) {
            float height = -(t - b + spacing);
            t += height; b += height;
        }

        public void MoveBackV(float spacing) {
            float height = (t - b + spacing);
            t += height; b += height;
        }

        /// <summary>
        /// Moves the box right by its own width plus spacing. For example, l=0, r=50 and spacing 5
        /// become l=55, r=105.
        /// </summary>
        public void MoveNextH(float spacing) {
            float width = (r - l + spacing);
            r += width; l += width;
        }

        public void MoveBackH(float spacing) {
            float width = -(r - l + spacing);
            r += width; l += width;
        }
    }

    public float spacing = 0f;
    /// <summary>
    /// Grows the hot zone beyond the panel corners, so cells are created and retired this far
    /// outside the visible area.
    /// </summary>
    [SerializeField] private float hotZoneMargin = 0f;

    /// <summary>
    /// World-to-local matrix of the content, refreshed by UpdateGeom. CalculateLRTB depends on it,
    /// so UpdateGeom must run before any layout.
    /// </summary>
    private Matrix4x4 toLocal;
    /// <summary>
    /// The estimated extent of all cells in local space. TopLeft and BottomRight read from it.
    /// </summary>
    private LRTB virtualBounds = new LRTB();
    private LRTB hotZone = new LRTB();

    public override Vector3 TopLeft {
        get {
            return cachedTransform.TransformPoint(virtualBounds.l, virtualBounds.t, 0);
        }
    }

    public override Vector3 BottomRight {
        get {
            return cachedTransform.TransformPoint(virtualBounds.r, virtualBounds.b, 0);
        }
    }

    public float BasicSize {
        get { return basicSize; }
        set { basicSize = value; }
    }

    /// <summary>
    /// Gives the fraction of the padded view at which to place a basicSize cell so that it is
    /// centred, for use as Populate's offset. For example, a 500 view with padding 4 gives 492, and
    /// basicSize 100 gives 196/492 ≈ 0.4. Unlike the base class version, the Top pivot is treated
    /// like Center here. Because this member hides the base one, a call through a base reference
    /// gets the base version.
    /// </summary>
    public float CenterOnStartIndexOffset {
        get {
            float viewSize = mHorizontal ? cachedPanel.width : cachedPanel.height;
            float panelPadding = mHorizontal ? cachedPanel.discretePadding.x : cachedPanel.discretePadding.y;
            float discreteSize = viewSize - panelPadding * 2;
            switch (cachedScroll.contentPivot) {
            case UIWidget.Pivot.Top:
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

    /// <summary>
    /// UpdateGeom must run first so that the cull and fill steps see the current hot zone. Culling
    /// runs before filling and always leaves one cell, so the fill steps keep an anchor to lay out
    /// from.
    /// </summary>
    protected override void OnMove(UIPanel panel) {
        UpdateGeom();

        CullHead();
        CullTail();

        if (mHorizontal) {
            FillLeft();
            FillRight();
        } else {
            FillUp();
            FillDown();
        }

        cachedScroll.UpdateScrollbars();
    }

    /// <summary>
    /// Collapses virtualBounds to zero length along the scroll axis, keeping its left or top edge.
    /// With no cells left, later OnMove fills do nothing until Populate is called.
    /// </summary>
    public override void Empty() {
        ContentClear();
        if (mHorizontal) {
            virtualBounds.r = virtualBounds.l;
        } else {
            virtualBounds.b = virtualBounds.t;
        }
        cachedScroll.ResetPosition();
    }

    /// <summary>
    /// Places cell index at a fraction offset (clamped to 0..1) of the view, measured from the top
    /// or left. origneOffset replaces that offset when the whole list is shorter than the view.
    /// </summary>
    public override void Populate(int index = 0, float offset = 0.0f, float origneOffset = 0.0f) {
        ContentClear();
        cachedScroll.ResetPosition();
        cachedScroll.StopScroll();

        UpdateGeom();
        var firstWidget = FirstCell(index);
        Adopt(firstWidget);

        // The region the content should occupy, taken from the scroll view's spring targets and
        // expressed in content space.
        LRTB idealBounds = CalculateSpringTarget();
        LRTB toAlign = CalculateLRTB(firstWidget);
        offset = Mathf.Clamp01(offset);
        float targetSize = mHorizontal ? idealBounds.r - idealBounds.l : idealBounds.t - idealBounds.b;

        if (IsOrigineOffset(targetSize)) {
            offset = origneOffset;
        }

        // Offsets of 0.5 or less are measured from the start edge. For example, with avail 500,
        // need 100 and offset 0.3, 100 < 350, so the start edge moves in by 150. A cell that would
        // then overrun the far edge is aligned to that far edge instead.
        if (offset <= 0.5f) {
            if (mHorizontal) {
                float avail = idealBounds.r - idealBounds.l;
                float need = toAlign.r - toAlign.l;
                if (avail < need) {
                    //alignment more priority than offset
                    virtualBounds = Align(firstWidget, HAlign.Left, vAlign, idealBounds);
                } else if (need < (1 - offset) * avail) {
                    idealBounds.l += avail * offset;
                    virtualBounds = Align(firstWidget, HAlign.Left, vAlign, idealBounds);
                } else {
                    virtualBounds = Align(firstWidget, HAlign.Right, vAlign, idealBounds);
                }
            } else {
                float avail = idealBounds.t - idealBounds.b;
                float need = toAlign.t - toAlign.b;
                if (avail < need) {
                    //alignment more priority than offset
                    virtualBounds = Align(firstWidget, hAlign, VAlign.Top, idealBounds);
                } else if (need < (1 - offset) * avail) {
                    idealBounds.t -= avail * offset;
                    virtualBounds = Align(firstWidget, hAlign, VAlign.Top, idealBounds);
                } else {
                    virtualBounds = Align(firstWidget, hAlign, VAlign.Bottom, idealBounds);
                }
            }
        } else {
            // Offsets above 0.5 are measured from the end edge. For example, with avail 500, need
            // 100 and offset 0.8, 100 < 400, so the end edge moves in by 100 and the cell's bottom
            // or right sits 100 from that end.
            if (mHorizontal) {
                float avail = idealBounds.r - idealBounds.l;
                float need = toAlign.r - toAlign.l;
                if (avail < need) {
                    //alignment more priority than offset
                    virtualBounds = Align(firstWidget, HAlign.Left, vAlign, idealBounds);
                } else if (need < avail * offset) {
                    idealBounds.r -= avail * (1 - offset);
                    virtualBounds = Align(firstWidget, HAlign.Right, vAlign, idealBounds);
                } else {
                    virtualBounds = Align(firstWidget, HAlign.Left, vAlign, idealBounds);
                }
            } else {
                float avail = idealBounds.t - idealBounds.b;
                float need = toAlign.t - toAlign.b;
                if (avail < need) {
                    //alignment more priority than offset
                    virtualBounds = Align(firstWidget, hAlign, VAlign.Top, idealBounds);
                } else if (need < avail * offset) {
                    idealBounds.b += avail * (1 - offset);
                    virtualBounds = Align(firstWidget, hAlign, VAlign.Bottom, idealBounds);
                } else {
                    virtualBounds = Align(firstWidget, hAlign, VAlign.Top, idealBounds);
                }
            }
        }

        // Extends the bounds by basicSize plus spacing for every cell before and after index. For
        // example, with len 10, index 3 and advance 110, r grows by 660 and l shrinks by 330. This
        // lets the scroll range cover cells that do not exist yet; the fill steps later make each
        // end exact.
        float advance = spacing + basicSize;
        if (mHorizontal) {
            virtualBounds.r += advance * (len - index - 1);
            virtualBounds.l -= advance * (index);

            // Filling and restricting are repeated until RestrictWithinBounds returns false, since
            // restricting can move the content after it has been filled.
            do {
                FillRight();
                FillLeft();
                cachedScroll.InvalidateBounds();
            } while (cachedScroll.RestrictWithinBounds(true, true, false));
            // When all the content is smaller than the view, the scroll position is reset.
            if (virtualBounds.r - virtualBounds.l < cachedScroll.panel.GetViewSize().x) {
                cachedScroll.ResetPosition();
            }
        } else {
            virtualBounds.t += advance * (index);
            virtualBounds.b -= advance * (len - index - 1);
            do {
                FillDown();
                FillUp();
                cachedScroll.InvalidateBounds();
            } while (cachedScroll.RestrictWithinBounds(true, false, true));
            if (virtualBounds.t - virtualBounds.b < cachedScroll.panel.GetViewSize().y) {
                cachedScroll.ResetPosition();
            }
        }

        cachedScroll.UpdateScrollbars();
    }

    public void ScrollTargetlToCenter(int index, Action<UIWidget> callback = null) {
        if (index < 0 || proto.Len <= index) {
            Debug.LogWarning("JITContent.ScrollTarget >> target is null..");
            if (callback != null) {
                callback(null);
            }
            return;
        }

        // The panel's centre, taken from its bottom-left and top-right world corners.
        Vector3[] wc = cachedPanel.worldCorners;
        var view = (wc[2] + wc[0]) * .5f;
        // it looks nice if moves target a little along previous movement.
        var vel = cachedScroll.currentMomentum * cachedScroll.momentumAmount;
        // A damped share of the current momentum moves the reference point a little in the
        // direction of the last movement.
        var meltHalfEm = NGUIMath.SpringDampen(ref vel, 9f, 2f);
        var targetPos = view - meltHalfEm * .01f;

        float dist = float.MaxValue;
        Transform closestChild = null;
        // Finds the active child nearest to the reference point, by squared distance, to serve as
        // a known anchor for the index arithmetic.
        for (int i = 0, imax = cachedTransform.childCount; i < imax; i++) {
            Transform child = cachedTransform.GetChild(i);
            if (!child.gameObject.activeInHierarchy) {
                continue;
            }
            float td = Vector3.SqrMagnitude(child.position - targetPos);
            if (td < dist) {
                dist = td;
                closestChild = child;
            }
        }

        var jitCell = closestChild.GetComponent<JITContentCell>();
        if (jitCell == null) {
            Debug.LogWarning("JITContent.ScrollTarget >> near target is null..");
            if (callback != null) {
                callback(null);
            }
            return;
        }

        Vector3 offset = Vector3.zero;
        if (mHorizontal) {
            // Extrapolates the target's position from the anchor cell, assuming every cell in
            // between is basicSize plus spacing long.
            offset.x = (index - jitCell.Index) * (basicSize + spacing) + jitCell.transform.localPosition.x - cachedPanel.clipOffset.x;
        } else {
            offset.y = (index - jitCell.Index) * (basicSize + spacing) + jitCell.transform.localPosition.y - cachedPanel.clipOffset.y;
        }

        Vector4 clip = cachedPanel.finalClipRegion;
        Bounds b = cachedScroll.bounds;
        Vector2 softness = Vector2.zero;
        if (cachedPanel.clipping != UIDrawCall.Clipping.None) {
            softness = cachedPanel.useDiscretePadding ? cachedPanel.discretePadding : cachedPanel.clipSoftness;
        }

        // Half of the clip size, less softness or padding. A zero clip size falls back to half the
        // screen.
        float hx = (clip.z == 0f) ? (Screen.width * .5f) : (clip.z * .5f - (softness.x));
        float hy = (clip.w == 0f) ? (Screen.height * .5f) : (clip.w * .5f - (softness.y));

        // Turns the offset into a panel position, then clamps it so the view stays inside the
        // scroll bounds along the scroll axis.
        offset = cachedPanel.cachedTransform.localPosition - offset;
        if (mHorizontal) {
            if (-offset.x < b.min.x + hx) {
                offset.x = -(b.min.x + hx);
            } else if (b.max.x - hx < -offset.x) {
                offset.x = -(b.max.x - hx);
            }
        } else {
            if (-offset.y < b.min.y + hy) {
                offset.y = -(b.min.y + hy);
            } else if (b.max.y - hy < -offset.y) {
                offset.y = -(b.max.y - hy);
            }
        }

        var sp = SpringPanel.Begin(cachedPanel.cachedGameObject, offset, 7.0f);
        if (callback != null) {
            // Delegate.Combine keeps any existing onFinished handlers. The callback gets the live
            // cell with the matching Index, or null if that cell is not instantiated when the
            // spring ends.
            sp.onFinished = (SpringPanel.OnFinished)Delegate.Combine(sp.onFinished, (SpringPanel.OnFinished)delegate {
                var tr = cells.Find((w) => {
                    var j = w.GetComponent<JITContentCell>();
                    return j != null && j.Index == index;
                });
                callback(tr);
            });
        }
    }

    /// <summary>
    /// Retires head cells until one overlaps the hot zone. At least one cell is always kept, so the
    /// fill steps have a box to continue from.
    /// </summary>
    private void CullHead() {
        for (UIWidget w = head; w != null; w = head) {
            if (CalculateLRTB(w).Overlaps(hotZone)) {
                break;
            }
            if (cells.Count < 2) {
                break;
            }
            Shift();
        }
    }

    private void CullTail() {
        for (UIWidget w = tail; w != null; w = tail) {
            if (CalculateLRTB(w).Overlaps(hotZone)) {
                break;
            }
            if (cells.Count < 2) {
                break;
            }
            Pop();
        }
    }

    /// <summary>
    /// Steps one slot below the tail and appends cells while that slot's top is still above the hot
    /// zone's bottom. Each new cell is top-aligned to the slot, so its real height sets where the
    /// next slot goes. A null from the protocol marks the end of the data, and the estimated bottom
    /// is replaced by the last real cell's bottom.
    /// </summary>
    private void FillDown() {
        UIWidget w = tail;
        if (w == null) {
            return;
        }
        LRTB last = CalculateLRTB(w);
        float minY = last.b;
        last.MoveNextV(spacing);
        while (hotZone.b < last.t) {
            w = Append();
            if (w == null) {
                virtualBounds.b = minY;
                break;
            }
            Adopt(w);
            last = Align(w, hAlign, VAlign.Top, last);
            minY = last.b;
            if (minY < virtualBounds.b) {
                virtualBounds.b = minY;
            }
            last.MoveNextV(spacing);
        }
    }

    /// <summary>
    /// The mirror of FillDown toward lower indices. Cells are bottom-aligned to the slot above the
    /// head, and a null from the protocol fixes virtualBounds.t to the first real cell's top.
    /// </summary>
    private void FillUp() {
        UIWidget w = head;
        if (w == null) {
            return;
        }
        LRTB first = CalculateLRTB(w);
        float maxY = first.t;
        first.MoveBackV(spacing);
        while (first.b < hotZone.t) {
            w = Unshift();
            if (w == null) {
                virtualBounds.t = maxY;
                break;
            }
            Adopt(w);
            first = Align(w, hAlign, VAlign.Bottom, first);
            maxY = first.t;
            if (virtualBounds.t < maxY) {
                virtualBounds.t = maxY;
            }
            first.MoveBackV(spacing);
        }
    }

    /// <summary>
    /// The horizontal form of FillDown. Cells are left-aligned to the slot right of the tail, and a
    /// null from the protocol fixes virtualBounds.r.
    /// </summary>
    private void FillRight() {
        UIWidget w = tail;
        if (w == null) {
            return;
        }
        LRTB last = CalculateLRTB(w);
        float maxX = last.r;
        last.MoveNextH(spacing);
        while (last.l < hotZone.r) {
            w = Append();
            if (w == null) {
                virtualBounds.r = maxX;
                break;
            }
            Adopt(w);
            last = Align(w, HAlign.Left, vAlign, last);
            maxX = last.r;
            if (virtualBounds.r < maxX) {
                virtualBounds.r = maxX;
            }
            last.MoveNextH(spacing);
        }
    }

    /// <summary>
    /// The horizontal form of FillUp. Cells are right-aligned to the slot left of the head, and a
    /// null from the protocol fixes virtualBounds.l.
    /// </summary>
    private void FillLeft() {
        UIWidget w = head;
        if (w == null) {
            return;
        }
        LRTB first = CalculateLRTB(w);
        float minX = first.l;
        first.MoveBackH(spacing);
        while (hotZone.l < first.r) {
            w = Unshift();
            if (w == null) {
                virtualBounds.l = minX;
                break;
            }
            Adopt(w);
            first = Align(w, HAlign.Right, vAlign, first);
            minX = first.l;
            if (minX < virtualBounds.l) {
                virtualBounds.l = minX;
            }
            first.MoveBackH(spacing);
        }
    }

    private LRTB CalculateSpringTarget() {
        Vector3 vmin, vmax;
        cachedScroll.CalculateSpringTargets(out vmin, out vmax);
        Matrix4x4 spMat = cachedScroll.transform.localToWorldMatrix;
        // The spring targets are taken into world space with the scroll view's transform, then
        // into content space. vmin supplies the left and top, vmax the right and bottom.
        vmin = toLocal.MultiplyPoint3x4(spMat.MultiplyPoint3x4(vmin));
        vmax = toLocal.MultiplyPoint3x4(spMat.MultiplyPoint3x4(vmax));
        return new LRTB() { l = vmin.x, r = vmax.x, t = vmin.y, b = vmax.y };
    }

    /// <summary>
    /// Builds the widget's rectangle from its pivot. For example, width 100 with pivot x 0.5 gives
    /// x0=-50 and x1=50. It then maps the bottom-left and top-right corners into content space.
    /// </summary>
    private LRTB CalculateLRTB(UIWidget w) {
        Vector2 pivotOffset = w.pivotOffset;
        int width = w.width;
        int height = w.height;
        float x0 = -pivotOffset.x * width;
        float y0 = -pivotOffset.y * height;
        float x1 = x0 + width;
        float y1 = y0 + height;
        Transform t = w.cachedTransform;
        var r = new LRTB();
        Vector3 lt = toLocal.MultiplyPoint3x4(t.TransformPoint(x0, y0, 0));
        r.l = lt.x; r.b = lt.y;
        lt = toLocal.MultiplyPoint3x4(t.TransformPoint(x1, y1, 0));
        r.r = lt.x; r.t = lt.y;
        return r;
    }

    /// <summary>
    /// True when the target size exceeds the length of the list with every cell at basicSize. For
    /// example, len 3, basicSize 100 and spacing 10 give 320, so a size of 500 returns true.
    /// </summary>
    private bool IsOrigineOffset(float size) {
        var discreteSize = len * basicSize + spacing * (len - 1);
        return size > discreteSize;
    }

    private void UpdateGeom() {
        toLocal = cachedTransform.worldToLocalMatrix;
        // NGUI orders worldCorners as bottom-left, top-left, top-right, bottom-right. Elements 1
        // and 3 are converted in place into content space and widened by the margin.
        Vector3[] wc = cachedPanel.worldCorners;
        wc[1] = toLocal.MultiplyPoint3x4(wc[1]);
        wc[3] = toLocal.MultiplyPoint3x4(wc[3]);
        hotZone.l = wc[1].x - hotZoneMargin;
        hotZone.r = wc[3].x + hotZoneMargin;
        hotZone.t = wc[1].y + hotZoneMargin;
        hotZone.b = wc[3].y - hotZoneMargin;
    }

    /// <summary>
    /// Adopt must come before Align, because Align shifts localPosition and that shift is only in
    /// content units once the cell is parented here.
    /// </summary>
    private void Adopt(UIWidget w) {
        Transform t = w.cachedTransform;
        t.parent = cachedTransform;
        t.localScale = Vector3.one;
    }

    /// <summary>
    /// Shifts the widget so the chosen edge or centre meets target on each axis. None leaves that
    /// axis alone. The widget's new box is returned, so callers can chain slots from it.
    /// </summary>
    private LRTB Align(UIWidget w, HAlign halign, VAlign valign, LRTB target) {
        LRTB lrtb = CalculateLRTB(w);
        Vector3 offset = Vector3.zero;
        switch (halign) {
        case HAlign.Left:
            offset.x = target.l - lrtb.l;
            break;
        case HAlign.Center:
            offset.x = ((target.l + target.r) - (lrtb.l + lrtb.r)) * 0.5f;
            break;
        case HAlign.Right:
            offset.x = target.r - lrtb.r;
            break;
        }
        switch (valign) {
        case VAlign.Top:
            offset.y = target.t - lrtb.t;
            break;
        case VAlign.Center:
            offset.y = ((target.t + target.b) - (lrtb.t + lrtb.b)) * 0.5f;
            break;
        case VAlign.Bottom:
            offset.y = target.b - lrtb.b;
            break;
        }
        Transform t = w.cachedTransform;
        Vector3 p = t.localPosition;
        p += offset;
        t.localPosition = p;
        lrtb.Translate(offset);
        return lrtb;
    }
}
