/*
 * Lays out recycled list cells on an imagined circle seen edge-on. Each cell sits at
 * radius·sin(angle) along the scroll axis and shrinks with distance from the center. Populate
 * places the first cell at the panel center, then fills outward. Each panel move runs OnMove,
 * which rebuilds every angle from the cell nearest the picking point, culls cells outside the hot
 * zone or past ±90°, and fills gaps. When scrolling stops, OnDragFinish first springs the nearest
 * cell to the center, then reports its data index through OnCenter. Recenter(target) instead eases
 * the panel toward a chosen cell in a coroutine, and OnDragFinish ignores stops while that runs.
 */
using System;
using System.Collections;
using UnityEngine;

public sealed class UIJITCircularContent : UIJITContentBase
{
    /// <summary>
    /// Receives the data index of the centered cell: HeadIndex plus the cell's position in cells,
    /// or HeadIndex alone if the centered object is not among the cells.
    /// </summary>
    public delegate void OnCenterCallback(int centerIndex);
    public OnCenterCallback OnCenter;

    /// <summary>
    /// Circle radius in content-local units. With the defaults, one 18° step is 320 × 0.31416 ≈
    /// 100.5 units of arc.
    /// </summary>
    [SerializeField] private float radius = 320.0f;
    [SerializeField] private float spaceAngle = 18.0f;
    /// <summary>
    /// Populate throws unless this is on, and Initialize hooks OnDragFinish only when it is set.
    /// </summary>
    [SerializeField] private bool isCenterOn = true;
    /// <summary>
    /// Scale of a cell at ±90°. Cells between the center and 90° scale from 1 down to this value.
    /// </summary>
    [SerializeField] private float minScale = 0.38f;
    /// <summary>
    /// Divisor of the distance left in each MoveToTaget frame; larger values give a slower,
    /// smoother approach.
    /// </summary>
    [SerializeField] private float cellMoveSpeed = 5.0f;

    /// <summary>
    /// Corners of virtualBounds mapped to world space; the scroll view's bounds follow these, not
    /// the visible cells.
    /// </summary>
    public override Vector3 TopLeft
    {
        get { return cachedTransform.TransformPoint(virtualBounds.l, virtualBounds.t, 0); }
    }

    public override Vector3 BottomRight
    {
        get { return cachedTransform.TransformPoint(virtualBounds.r, virtualBounds.b, 0); }
    }

    /// <summary>
    /// Null whenever centering is off, even if centeredObject has a value.
    /// </summary>
    public GameObject CenterdObject
    {
        get { return isCenterOn ? centeredObject : null; }
    }

    /// <summary>
    /// World-to-content matrix, refreshed only by UpdateGeom; CalculateLRTB reads it, so UpdateGeom
    /// must run before any layout pass.
    /// </summary>
    private Matrix4x4 toLocal;
    /// <summary>
    /// Depth range for Adopt, ceil(360 / spaceAngle); 20 with the defaults.
    /// </summary>
    private int maxLength;
    private float cachedRadius2;
    private float cachedSpaceToRad;
    /// <summary>
    /// 1 - minScale, so scale = minScale + cachedMinScale·cos(angle); 0.62 with the defaults.
    /// </summary>
    private float cachedMinScale;
    /// <summary>
    /// Extent the scroll view treats as scrollable. Populate seeds it from the first cell,
    /// stretches it by arc length per data item, and the Fill methods widen it.
    /// </summary>
    private LRTB virtualBounds = new LRTB();
    /// <summary>
    /// Panel rectangle in content space grown by hotZoneMargin; cells outside it are culled, and
    /// filling stops once it is covered.
    /// </summary>
    private LRTB hotZone = new LRTB();
    private GameObject centeredObject;
    /// <summary>
    /// Marks that a spring recenter is in progress, so the next stop is treated as its end rather
    /// than a new drag.
    /// </summary>
    private bool isCenterMove = false;
    /// <summary>
    /// Clip offset on the scroll axis at the previous OnMove; the change since then becomes this
    /// frame's rotation.
    /// </summary>
    private float initOffsetCenter = 0;
    private readonly float rad90 = Mathf.PI / 2;
    /// <summary>
    /// Angle returned for scroll steps longer than the radius: 90° plus 90°·minScale, ≈ 2.168 rad
    /// with the defaults.
    /// </summary>
    private float cachedMaxAbsRadian;
    private static readonly float hotZoneMargin = 10;
    /// <summary>
    /// True while the MoveToTaget coroutine drives the panel; OnDragFinish returns early during
    /// that time.
    /// </summary>
    private bool isCellMove;
    private SpringPanel spPanel;

    /// <summary>
    /// Center pivot and no panel restriction keep the center cell aligned with clipOffset. In
    /// center mode, NGUI's own centering hooks are cleared so they do not compete with
    /// OnDragFinish.
    /// </summary>
    protected override void Initialize()
    {
        cachedScroll.contentPivot = UIWidget.Pivot.Center;
        cachedScroll.restrictWithinPanel = false;
        cachedScroll.disableDragIfFits = false;

        cachedScroll.transform.localPosition = Vector3.zero;

        // isCenterMove starts true, so the first stop reports through OnCenter unless the centered
        // cell is off-center.
        if (isCenterOn)
        {
            isCenterMove = true;
            cachedScroll.centerOnChild = null;
            cachedScroll.onDragFinished = null;
            cachedScroll.onStoppedMoving += OnDragFinish;
            cachedScroll.dragEffect = UIScrollView.DragEffect.Momentum;
        }
    }

    /// <summary>
    /// Runs every time the panel moves. It rotates all cells by the scroll since the last call,
    /// recycles cells at both ends, refills them, and then updates the scrollbars.
    /// </summary>
    protected override void OnMove(UIPanel panel)
    {
        UpdateGeom();
        
        // diff is positive when the clip offset decreased since the previous call.
        float diff;
        if (mHorizontal)
        {
            diff = initOffsetCenter - panel.clipOffset.x;
            initOffsetCenter = panel.clipOffset.x;
        }
        else
        {
            diff = initOffsetCenter - panel.clipOffset.y;
            initOffsetCenter = panel.clipOffset.y;
        }

        // Finds the active cell closest to the momentum-predicted center; its current scale gives
        // the reference angle.
        if (cells.Count > 0)
        {
            int centerIndex = 0;
            float compare = float.MaxValue;
            Vector3 window = PickingPoint();
            for (int i = 0, childCount = cells.Count, cellCount = 0; i < childCount; ++i)
            {
                Transform child = cells[i].cachedTransform;

                if (child.gameObject.activeInHierarchy == false)
                    continue;

                float distance = Vector3.SqrMagnitude(child.position - window);
                if (distance < compare)
                {
                    compare = distance;
                    centerIndex = i;
                }
                ++cellCount;
            }

            // The reference angle is read back from the cell's scale and side, so the layout
            // carries no separate angle state between frames.
            float firstRad = CalcRadianFromScale(cells[centerIndex]);
            // For a step of 160 with radius 320, atan2(160, √76800) = 0.5236 rad (30°), which is
            // asin(diff / radius).
            float diffRad = CalcRadianFromDiff(diff);
            for (int i = 0, imax = cells.Count; i < imax; ++i)
            {
                UIWidget widget = cells[i];
                float radian;
                // Horizontally, later cells sit at larger angles, to the right. Vertically the
                // sign flips, so later cells go to negative angles, lower on screen.
                if (mHorizontal)
                    radian = firstRad + (cachedSpaceToRad * (i - centerIndex)) + diffRad;
                else
                    radian = firstRad + (cachedSpaceToRad * (centerIndex - i)) + diffRad;

                Adopt(widget, CalcPositionFromRadian(radian), CalcScaleFromRadian(radian));
            }
        }

        // Culling runs before filling, so the Fill methods start from the ends that remain
        // visible.
        CullHead();
        CullTail();

        if (mHorizontal)
        {
            FillLeft();
            FillRight();
        }
        else
        {
            FillUp();
            FillDown();
        }

        cachedScroll.UpdateScrollbars();
    }

    /// <summary>
    /// Handles onStoppedMoving in two passes. The first stop with an off-center cell starts a
    /// spring recenter. The stop after that spring reaches full scale clears isCenterMove and fires
    /// OnCenter.
    /// </summary>
    private void OnDragFinish()
    {
        if (isCellMove)
            return;

        bool isFarest;
        try
        {
            // A centered object below scale 0.9999 is not yet at the exact center; a destroyed
            // object throws MissingReferenceException and is treated the same way.
            isFarest = object.ReferenceEquals(CenterdObject, null) ? false : CenterdObject.transform.localScale.x < 0.9999f ? true : false;
        }
        catch (MissingReferenceException)
        {
            isFarest = true;
        }

        // Returning here keeps OnCenter from firing until the spring started by Recenter has also
        // stopped.
        if (isCenterOn)
        {
            if (isCenterMove == false || isFarest)
            {
                isCenterMove = true;
                Recenter();
                return;
            }
        }

        isCenterMove = false;

        if (!object.ReferenceEquals(OnCenter, null))
        {
            // HeadIndex is the data index of cells[0], so adding the list position gives the data
            // index.
            int centerIndex = this.HeadIndex;
            for (int i = 0, imax = cells.Count; i < imax; ++i)
            {
                if (object.ReferenceEquals(cells[i].cachedGameObject, CenterdObject))
                {
                    centerIndex += i;
                    break;
                }
            }

            OnCenter(centerIndex);
        }
    }

    /// <summary>
    /// Collapses virtualBounds to zero length on the scroll axis so ResetPosition sees an empty
    /// content area.
    /// </summary>
    public override void Empty()
    {
        ContentClear();

        // Only the scroll-axis extent is reset; the cross-axis values are kept.
        if (mHorizontal)
            virtualBounds.r = virtualBounds.l;
        else
            virtualBounds.b = virtualBounds.t;

        cachedScroll.ResetPosition();
    }

    /// <summary>
    /// Builds the list with data item index at the center. The offset arguments are overwritten
    /// with 0.5, and the method throws when centering is off.
    /// </summary>
    public override void Populate(int index = 0, float offset = 0.5f, float origneOffset = 0.5f)
    {
        if (isCenterOn == false)
            throw new NotImplementedException("this class can use only centerOn list!! plz implements..");

        // These cached values depend on serialized fields, so they are refreshed on every
        // Populate; OnMove relies on them having been set here.
        cachedMinScale = 1.0f - minScale;
        cachedMaxAbsRadian = rad90 + (rad90 * minScale);
        cachedRadius2 = Mathf.Pow(radius, 2);
        cachedSpaceToRad = spaceAngle * Mathf.Deg2Rad;
        // 360 / 18 = 20 with the defaults; a spaceAngle of 0 would divide by zero.
        maxLength = Mathf.CeilToInt(360.0f / spaceAngle);

        this.Empty();
        this.UpdateGeom();
        // Both offsets are forced to 0.5 whatever the caller passed.
        offset = 0.5f;
        origneOffset = 0.5f;
        if (mHorizontal)
        {
            initOffsetCenter = cachedPanel.clipOffset.x;
            hAlign = HAlign.Center;
        }
        else
        {
            initOffsetCenter = cachedPanel.clipOffset.y;
            vAlign = VAlign.Center;
        }

        // The first cell is placed at the clip center at scale 1, which is angle 0.
        UIWidget cell = this.FirstCell(index);

        this.Adopt(cell, CalcCenterPosition(), CalcCenterScale());

        LRTB target = this.CalculateSpringTarget();
        LRTB lrtb = CalculateLRTB(cell);
        if (mHorizontal)
        {
            float viewRange = target.r - target.l;
            float panelRange = lrtb.r - lrtb.l;
            // A cell wider than the view aligns left; a cell under half the view aligns left after
            // shifting by (viewRange - basicSize)·0.5; otherwise it aligns right.
            if (viewRange < panelRange)
            {
                virtualBounds = Align(cell, HAlign.Left, vAlign, target);
            }
            else if (panelRange < ((1.0f - offset) * viewRange)) // half over
            {
                target.l += (viewRange - basicSize) * offset;
                virtualBounds = Align(cell, HAlign.Left, vAlign, target);
            }
            else
            {
                virtualBounds = Align(cell, HAlign.Right, vAlign, target);
            }
        }
        else
        {
            float viewRange = target.t - target.b;
            float panelRange = lrtb.t - lrtb.b;
            if (viewRange < panelRange)
            {
                virtualBounds = Align(cell, hAlign, VAlign.Top, target);
            }
            else if (panelRange < ((1.0f - offset) * viewRange)) // half over
            {
                target.t -= (viewRange - basicSize) * offset;
                virtualBounds = Align(cell, hAlign, VAlign.Top, target);
            }
            else
            {
                virtualBounds = Align(cell, hAlign, VAlign.Bottom, target);
            }
        }

        // Arc length of one step: 2π·320·(18/360) ≈ 100.5 with the defaults.
        float circleLen = 2 * Mathf.PI * radius;
        float cellLen = circleLen * (spaceAngle / 360.0f);
        if (mHorizontal)
        {
            // virtualBounds spans all len items as arcs. For len 10 and index 3, r grows by 6 ×
            // 100.5 ≈ 603 and l shrinks by 3 × 100.5 ≈ 302.
            virtualBounds.r += cellLen * (len - index - 1);
            virtualBounds.l -= cellLen * index;

            FillRight();
            FillLeft();

            // Makes the scroll view re-read bounds that the Fill methods have just changed.
            cachedScroll.InvalidateBounds();
        }
        else
        {
            virtualBounds.t += cellLen * (index);
            virtualBounds.b -= cellLen * (len - index - 1);

            FillDown();
            FillUp();

            cachedScroll.InvalidateBounds();
        }

        cachedScroll.UpdateScrollbars();
        // Seeds the centered object so OnDragFinish has a cell to test before any drag.
        if (isCenterOn)
        {
            centeredObject = cell.cachedGameObject;
        }
    }

    /// <summary>
    /// Center position on the scroll axis, equal to CalcPositionFromRadian(0).
    /// </summary>
    private Vector3 CalcCenterPosition()
    {
        return mHorizontal ? new Vector3(cachedPanel.clipOffset.x, 0, 0) : new Vector3(0, cachedPanel.clipOffset.y, 0);
    }

    private Vector3 CalcCenterScale()
    {
        return CalcScaleFromRadian(0);
    }

    /// <summary>
    /// The panel clip offset is added so angle 0 always stays at the visible center while the panel
    /// scrolls.
    /// </summary>
    private Vector3 CalcPositionFromRadian(float radian)
    {
        float length = radius * Mathf.Sin(radian);
        return mHorizontal ? new Vector3(length + cachedPanel.clipOffset.x, 0) : new Vector3(0, length + cachedPanel.clipOffset.y);
    }

    /// <summary>
    /// scale = 1 - (1 - minScale)(1 - cos θ). At 18° with the defaults this is 1 - 0.62 × 0.049 ≈
    /// 0.970; at 90° it is minScale; beyond 90° it keeps falling and is clamped at 0.
    /// </summary>
    private Vector3 CalcScaleFromRadian(float radian)
    {
        // Exact 1 at angle 0, so the center cell passes OnDragFinish's 0.9999 test.
        if (radian == 0)
            return Vector3.one;

        float scale = Mathf.Clamp01(1 - (cachedMinScale * (1 - Mathf.Cos(radian))));
        return new Vector3(scale, scale, 1);
    }

    /// <summary>
    /// Inverts CalcScaleFromRadian: cos θ = (scale - minScale) / (1 - minScale). Scale 0.970 gives
    /// acos(0.951) ≈ 0.314 rad. The side of the clip center sets the sign, and Mathf.Sign(0) is +1.
    /// </summary>
    private float CalcRadianFromScale(UIWidget widget)
    {
        float scale = widget.cachedTransform.localScale.x;
        float sign = 0;
        if (mHorizontal)
            sign = Mathf.Sign(widget.cachedTransform.localPosition.x - cachedPanel.clipOffset.x);
        else
            sign = Mathf.Sign(widget.cachedTransform.localPosition.y - cachedPanel.clipOffset.y);

        // Only scales from minScale to 1 map to angles within ±90°; smaller scales give angles
        // past 90°.
        return sign * Mathf.Acos((scale - minScale) / cachedMinScale);
    }

    /// <summary>
    /// Converts a linear offset along the scroll axis into an angle on the circle.
    /// </summary>
    private float CalcRadianFromDiff(float diff)
    {
        // Offsets beyond the radius have no arcsine, so they saturate at ±cachedMaxAbsRadian.
        if (Mathf.Abs(diff) > radius)
        {
            return Mathf.Sign(diff) * cachedMaxAbsRadian;
        }
        
        float diff2 = (float)Mathf.Pow(diff, 2);
        float omega = Mathf.Sqrt(cachedRadius2 - diff2);
        // atan2(diff, √(r² − diff²)) equals asin(diff / radius) and keeps the sign of diff.
        return Mathf.Atan2(diff, omega);
    }

    /// <summary>
    /// Removes cells from the front while the head is at or past -90°, outside the hot zone, or too
    /// many steps from the center. At least one cell always stays.
    /// </summary>
    private void CullHead()
    {
        for (UIWidget head = this.head; head != null; head = this.head)
        {
            float radian;
            radian = CalcRadianFromScale(head);
            // Any failing test lets Shift recycle the head; the loop then reads the new head.
            if (radian > -rad90 && CalculateLRTB(head).Overlaps(hotZone) && MultiplexCircleCheck(head))
            {
                return;
            }

            // Stops before the last cell is removed, so the Fill methods always have an anchor.
            if (cells.Count < 2)
            {
                return;
            }
            this.Shift();
        }
    }

    /// <summary>
    /// Mirror of CullHead for the back end: a tail at or past +90° is recycled with Pop.
    /// </summary>
    private void CullTail()
    {
        for (UIWidget tail = this.tail; tail != null; tail = this.tail)
        {
            float radian;
            radian = CalcRadianFromScale(tail);
            if (radian < rad90 && CalculateLRTB(tail).Overlaps(hotZone) && MultiplexCircleCheck(tail))
            {
                return;
            }

            if (cells.Count < 2)
            {
                return;
            }
            this.Pop();
        }
    }

    /// <summary>
    /// Keeps a cell only while its list distance from the nearest-to-center cell, times basicSize,
    /// is under the radius. With basicSize 100 and radius 320, three steps are kept (300) and four
    /// are culled (400).
    /// </summary>
    private bool MultiplexCircleCheck(UIWidget widget)
    {
        if (cells.Count > 0)
        {
            int centerIndex = 0;
            float compare = float.MaxValue;
            Vector3 window = PickingPoint();
            for (int i = 0, childCount = cells.Count, cellCount = 0; i < childCount; ++i)
            {
                Transform child = cells[i].cachedTransform;

                if (child.gameObject.activeInHierarchy == false)
                    continue;

                float distance = Vector3.SqrMagnitude(child.position - window);
                if (distance < compare)
                {
                    compare = distance;
                    centerIndex = i;
                }
                ++cellCount;
            }

            // Positive when the widget comes before the center cell in the list; only the
            // magnitude is used.
            int diffIndex = centerIndex - cells.FindIndex(c => c == widget);
            float length = Mathf.Abs(basicSize * diffIndex);
            // With no cells, the check passes.
            return radius - length > 0;
        }

        return true;
    }

    /// <summary>
    /// Vertical fill below the tail: appends cells at angles one step lower each time, until the
    /// hot zone's bottom is reached or -90° is hit.
    /// </summary>
    private void FillDown()
    {
        UIWidget tail = this.tail;

        if (tail == null)
        {
            return;
        }

        float stopRad = -rad90;
        float tailRadian = CalcRadianFromScale(tail) - cachedSpaceToRad;
        LRTB lrtb = CalculateLRTB(tail);
        float bound = lrtb.b; // bottom

        // Append returns null when no data remains; the bottom of the last placed cell then closes
        // virtualBounds.
        while (hotZone.b < lrtb.t && tailRadian > stopRad)
        {
            tail = this.Append();

            if (tail == null)
            {
                virtualBounds.b = bound;
                break;
            }

            lrtb = this.Adopt(tail, CalcPositionFromRadian(tailRadian), CalcScaleFromRadian(tailRadian));
            bound = lrtb.b;
            // virtualBounds only grows here.
            if (bound < virtualBounds.b)
            {
                virtualBounds.b = bound;
            }
            tailRadian -= cachedSpaceToRad;
        }
    }

    /// <summary>
    /// Vertical fill above the head: unshifts cells at angles one step higher each time, up to the
    /// hot zone's top or +90°.
    /// </summary>
    private void FillUp()
    {
        UIWidget head = this.head;

        if (head == null)
        {
            return;
        }

        float stopRad = rad90;
        float headRadian = CalcRadianFromScale(head) + cachedSpaceToRad;
        LRTB lrtb = CalculateLRTB(head);
        float bound = lrtb.t; // top

        while (lrtb.b < hotZone.t && headRadian < stopRad)
        {
            head = this.Unshift();

            if (head == null)
            {
                virtualBounds.t = bound;
                break;
            }

            lrtb = this.Adopt(head, CalcPositionFromRadian(headRadian), CalcScaleFromRadian(headRadian));
            bound = lrtb.t;
            if (virtualBounds.t < bound)
            {
                virtualBounds.t = bound;
            }
            headRadian += cachedSpaceToRad;
        }
    }

    /// <summary>
    /// Horizontal fill right of the tail: appends cells at increasing angles until the hot zone's
    /// right edge or +90°.
    /// </summary>
    private void FillRight()
    {
        UIWidget tail = this.tail;

        if (tail == null)
        {
            return;
        }

        float stopRad = rad90;
        float tailRadian = CalcRadianFromScale(tail) + cachedSpaceToRad;
        LRTB lrtb = CalculateLRTB(tail);
        float bound = lrtb.r; // right

        while (lrtb.l < hotZone.r && tailRadian < stopRad)
        {
            tail = this.Append();

            if (tail == null)
            {
                virtualBounds.r = bound;
                break;
            }

            lrtb = this.Adopt(tail, CalcPositionFromRadian(tailRadian), CalcScaleFromRadian(tailRadian));
            bound = lrtb.r;
            if (virtualBounds.r < bound)
            {
                virtualBounds.r = bound;
            }
            tailRadian += cachedSpaceToRad;
        }
    }

    /// <summary>
    /// Horizontal fill left of the head: unshifts cells at decreasing angles until the hot zone's
    /// left edge or -90°.
    /// </summary>
    private void FillLeft()
    {
        UIWidget head = this.head;

        if (head == null)
        {
            return;
        }

        float stopRad = -rad90;
        float headRadian = CalcRadianFromScale(head) - cachedSpaceToRad;
        LRTB lrtb = CalculateLRTB(head);
        float bound = lrtb.l; // left

        while (hotZone.l < lrtb.r && headRadian > stopRad)
        {
            head = this.Unshift();

            if (head == null)
            {
                virtualBounds.l = bound;
                break;
            }

            lrtb = this.Adopt(head, CalcPositionFromRadian(headRadian), CalcScaleFromRadian(headRadian));
            bound = lrtb.l;
            if (bound < virtualBounds.l)
            {
                virtualBounds.l = bound;
            }
            headRadian -= cachedSpaceToRad;
        }
    }

    /// <summary>
    /// Maps the scroll view's spring targets from scroll-view space through world space into
    /// content space, giving the rectangle Populate aligns the first cell against.
    /// </summary>
    private LRTB CalculateSpringTarget()
    {
        Vector3 ltv, rbv;
        this.cachedScroll.CalculateSpringTargets(out ltv, out rbv);
        Matrix4x4 toWorld = base.cachedScroll.transform.localToWorldMatrix;
        ltv = toLocal.MultiplyPoint3x4(toWorld.MultiplyPoint3x4(ltv));
        rbv = toLocal.MultiplyPoint3x4(toWorld.MultiplyPoint3x4(rbv));
        return new LRTB
        {
            l = ltv.x, r = rbv.x,
            t = ltv.y, b = rbv.y,
        };
    }

    /// <summary>
    /// Pivot offset times size gives the local corners. A 100×60 widget with a centered pivot spans
    /// (-50,-30) to (50,30); both corners then pass through the widget transform and toLocal.
    /// </summary>
    private LRTB CalculateLRTB(UIWidget w)
    {
        Vector2 po = w.pivotOffset; int wid = w.width; int hei = w.height;
        // Depends on toLocal being current, so UpdateGeom must have run first.
        float lx = -po.x * wid;
        float by = -po.y * hei;
        float rx = lx + wid;
        float ty = by + hei;

        UnityEngine.Transform lt = w.cachedTransform;
        LRTB lrtb = new LRTB();

        Vector3 p = toLocal.MultiplyPoint3x4(lt.TransformPoint(lx, by, 0));
        lrtb.l = p.x; lrtb.b = p.y;

        p = toLocal.MultiplyPoint3x4(lt.TransformPoint(rx, ty, 0));
        lrtb.r = p.x; lrtb.t = p.y;

        return lrtb;
    }

    /// <summary>
    /// Panel worldCorners index 1 is top-left and 3 is bottom-right; both are mapped into content
    /// space, and each edge is pushed out by hotZoneMargin.
    /// </summary>
    private void UpdateGeom()
    {
        toLocal = cachedTransform.worldToLocalMatrix;
        Vector3[] corners = cachedPanel.worldCorners;
        corners[1] = toLocal.MultiplyPoint3x4(corners[1]);
        corners[3] = toLocal.MultiplyPoint3x4(corners[3]);
        // The 10-unit margin keeps cells right at the edge from being culled and refilled on
        // alternate frames.
        hotZone.l = corners[1].x - hotZoneMargin;
        hotZone.r = corners[3].x + hotZoneMargin;       
        hotZone.t = corners[1].y + hotZoneMargin;
        hotZone.b = corners[3].y - hotZoneMargin;
    }

    /// <summary>
    /// Parents w to this content, applies position and scale, sets a depth that rises toward the
    /// center, and aligns w on the cross axis to virtualBounds. It returns the final rectangle.
    /// </summary>
    private LRTB Adopt(UIWidget w, Vector3 pos, Vector3 scale)
    {
        UnityEngine.Transform t = w.cachedTransform;
        t.parent = cachedTransform;
        t.localScale = scale;
        t.localPosition = pos;

        // Depth = ceil(maxLength · (scale - minScale) / (1 - minScale)). With the defaults a
        // center cell gets 20, 36° away gets ceil(16.2) = 17, and a cell at 90° gets 0.
        float factor = (scale.x - minScale) / (1.0f - minScale);
        int depth = Mathf.CeilToInt(maxLength * factor);
        if (w.depth != depth)
            NGUIToolsAOE.SetWidgetDepthsTo(w.cachedTransform, depth);

        LRTB lrtb = CalculateLRTB(w);

        // Only the cross axis is aligned, so the scroll-axis position from the angle stays as set.
        if (mHorizontal)
            return AlignV(w, vAlign, virtualBounds);
        else
            return AlignH(w, hAlign, virtualBounds);
    }

    /// <summary>
    /// Moves w vertically so its rectangle's top, middle or bottom matches target, then returns the
    /// shifted rectangle without recomputing it.
    /// </summary>
    private LRTB AlignV(UIWidget w, VAlign valign, LRTB target)
    {
        LRTB lrtb = CalculateLRTB(w);
        Vector3 diff = Vector3.zero;
        switch (valign)
        {
            case VAlign.Top:
                diff.y = target.t - lrtb.t;
                break;
            case VAlign.Center:
                diff.y = ((target.t + target.b) - (lrtb.t + lrtb.b)) * 0.5f;
                break;
            case VAlign.Bottom:
                diff.y = target.b - lrtb.b;
                break;
            default:
                break;
        }
        Transform t = w.cachedTransform;
        Vector3 lp = t.localPosition;
        lp += diff;
        t.localPosition = lp;

        lrtb.Translate(diff);
        return lrtb;
    }

    /// <summary>
    /// Horizontal counterpart of AlignV, matching left, center or right.
    /// </summary>
    private LRTB AlignH(UIWidget w, HAlign halign, LRTB target)
    {
        LRTB lrtb = CalculateLRTB(w);
        Vector3 diff = Vector3.zero;
        switch (halign)
        {
            case HAlign.Left:
                diff.x = target.l - lrtb.l;
                break;
            case HAlign.Center:
                diff.x = ((target.l + target.r) - (lrtb.l + lrtb.r)) * 0.5f;
                break;
            case HAlign.Right:
                diff.x = target.r - lrtb.r;
                break;
            default:
                break;
        }

        Transform t = w.cachedTransform;
        Vector3 lp = t.localPosition;
        lp += diff;
        t.localPosition = lp;

        lrtb.Translate(diff);
        return lrtb;
    }

    /// <summary>
    /// Aligns on both axes in one move; Populate uses it for the first cell.
    /// </summary>
    private LRTB Align(UIWidget w, HAlign halign, VAlign valign, LRTB target)
    {
        LRTB lrtb = CalculateLRTB(w);
        Vector3 diff = Vector3.zero;
        switch (halign)
        {
            case HAlign.Left:
                diff.x = target.l - lrtb.l;
                break;
            case HAlign.Center:
                diff.x = ((target.l + target.r) - (lrtb.l + lrtb.r)) * 0.5f;
                break;
            case HAlign.Right:
                diff.x = target.r - lrtb.r;
                break;
            default:
                break;
        }
        switch (valign)
        {
            case VAlign.Top:
                diff.y = target.t - lrtb.t;
                break;
            case VAlign.Center:
                diff.y = ((target.t + target.b) - (lrtb.t + lrtb.b)) * 0.5f;
                break;
            case VAlign.Bottom:
                diff.y = target.b - lrtb.b;
                break;
            default:
                break;
        }

        Transform t = w.cachedTransform;
        Vector3 lp = t.localPosition;
        lp += diff;
        t.localPosition = lp;

        lrtb.Translate(diff);
        return lrtb;
    }
    
    /// <summary>
    /// Springs the panel so the data item at index reaches the center. The callback gets that cell
    /// once the spring ends, or null right away on a bad index or a missing JITContentCell.
    /// </summary>
    public void ScrollTargetlToCenter(int index, Action<UIWidget> callback = null)
    {
        // proto.Len is the item count; anything outside 0..Len-1 is rejected.
        if (index < 0 || proto.Len <= index)
        {
            Debug.LogWarning("JITContent.ScrollTarget >> target is null..");
            if (callback != null)
                callback(null);

            return;
        }

        // panel corners
        Vector3[] corners = cachedPanel.worldCorners;
        Vector3 panelCenter = (corners[2] + corners[0]) * 0.5f; // UIPanel

        //Momentam
        Vector3 momentum = cachedScroll.currentMomentum * cachedScroll.momentumAmount;
        Vector3 offset = NGUIMath.SpringDampen(ref momentum, 9, 2);

        // The same momentum-shifted center as PickingPoint, so the reference cell matches what
        // OnMove treats as central.
        Vector3 momentumCenter = panelCenter - offset * 0.01f;

        // find nearest cell
        float compare = float.MaxValue;
        Transform centerd = null;
        for (int i = 0, childCount = cachedTransform.childCount; i < childCount; ++i)
        {
            Transform child = cachedTransform.GetChild(i);

            if (child.gameObject.activeInHierarchy == false)
                continue;

            float distance = Vector3.SqrMagnitude(child.position - momentumCenter);
            if (distance < compare)
            {
                compare = distance;
                centerd = child;
            }
        }

        JITContentCell cell = centerd.GetComponent<JITContentCell>();
        if (cell == null)
        {
            Debug.LogWarning("JITContent.ScrollTarget >> near target is null..");
            if (callback != null)
                callback(null);

            return;
        }

        Vector3 option = Vector3.zero;
        // Each index step is treated as one arc step. With the defaults, going from cell.Index 4
        // to index 7 at a local offset of 10 gives 3 × 100.5 + 10 ≈ 311.6.
        if (mHorizontal)
            option.x = this.radius * cachedSpaceToRad * (index - cell.Index) + cell.transform.localPosition.x - cachedPanel.clipOffset.x;
        else
            option.y = this.radius * cachedSpaceToRad * (index - cell.Index) + cell.transform.localPosition.y - cachedPanel.clipOffset.y;

        Vector4 clip = cachedPanel.finalClipRegion;
        Bounds b = cachedScroll.bounds;
        Vector2 padding = Vector2.zero;
        if (cachedPanel.clipping != UIDrawCall.Clipping.None)
        {
            padding = cachedPanel.useDiscretePadding ? cachedPanel.discretePadding : cachedPanel.clipSoftness;
        }

        float hx = (clip.z == 0f) ? UnityEngine.Screen.width : clip.z * 0.5f - padding.x;
        float hy = (clip.w == 0f) ? UnityEngine.Screen.height : clip.w * 0.5f - padding.y;


        // Moving the panel opposite to the offset brings the target toward the clip center.
        option = cachedPanel.cachedTransform.localPosition - option;

        var spp = SpringPanel.Begin(this.cachedPanel.cachedGameObject, option, 7);
        // The cell is looked up only after the spring finishes, when the Fill methods have created
        // it.
        if (callback != null)
            spp.onFinished += () =>
            {
                UIWidget target = cells.Find(delegate (UIWidget w) {
                    JITContentCell jcc = w.GetComponent<JITContentCell>();
                    return jcc != null && jcc.Index == index;
                });

                callback(target);
            };
    }

    /// <summary>
    /// Stops any running move first, so only one MoveToTaget coroutine drives the panel.
    /// </summary>
    public void Recenter(UIWidget target)
    {
        StopCoroutine("MoveToTaget");
        TargetCellCeterOn(target);
    }

    /// <summary>
    /// Springs the cell nearest the momentum-predicted center to the middle. OnDragFinish calls
    /// this on the first stop; isCellMove is cleared because a spring, not the coroutine, now moves
    /// the panel.
    /// </summary>
    private void Recenter()
    {
        StopCoroutine("MoveToTaget");
        isCellMove = false;

        // panel corners
        Vector3[] corners = cachedPanel.worldCorners;
        Vector3 panelCenter = (corners[2] + corners[0]) * 0.5f; // UIPanel               

        //Momentam
        Vector3 momentum = cachedScroll.currentMomentum * cachedScroll.momentumAmount;
        Vector3 offset = NGUIMath.SpringDampen(ref momentum, 9, 2);

        Vector3 momentumCenter = panelCenter - offset * 0.01f;

        // find nearest cell
        float compare = float.MaxValue;
        Transform centerd = null;
        int centerIndex = 0;
        int centerCellIndex = 0;
        int cellCount = 0;
        for (int i = 0, childCount = cachedTransform.childCount; i < childCount; ++i)
        {
            Transform child = cachedTransform.GetChild(i);

            if (child.gameObject.activeInHierarchy == false)
                continue;

            float distance = Vector3.SqrMagnitude(child.position - momentumCenter);
            if (distance < compare)
            {
                compare = distance;
                centerd = child;
                centerIndex = i;
                centerCellIndex = cellCount;
            }
            ++cellCount;
        }
        CeterOn(centerd, panelCenter);
    }

    /// <summary>
    /// Converts the target's offset into the scroll distance that brings it to angle 0, then starts
    /// a spring of strength 7. A null target clears centeredObject.
    /// </summary>
    private void CeterOn(Transform target, Vector3 panelCenter)
    {
        if (target != null)
        {
            UnityEngine.Transform panelTransform = cachedPanel.cachedTransform;

            centeredObject = target.gameObject;

            // planel local to world
            Vector3 targetPos = panelTransform.InverseTransformPoint(target.position);
            Vector3 panelPos = panelTransform.InverseTransformPoint(panelCenter);
            Vector3 diff = targetPos - panelPos;

            // OnMove turns each small scroll step d into about d / radius radians, so rotating by
            // asin(x / radius) takes about radius times that. An offset of 160 gives 0.5236 rad,
            // or a scroll of ≈ 167.6.
            if (mHorizontal)
            {
                diff.x = radius * CalcRadianFromDiff(diff.x);
            }
            else
            {
                diff.y = radius * CalcRadianFromDiff(diff.y);
            }

            if (cachedScroll.canMoveHorizontally == false)
                diff.x = 0;

            if (cachedScroll.canMoveVertically == false)
                diff.y = 0;

            diff.z = 0;

            // The spring is kept so MoveToTaget can disable it and take over.
            spPanel = SpringPanel.Begin(cachedPanel.cachedGameObject, panelTransform.localPosition - diff, 7);
        }
        else
        {
            centeredObject = null;
        }
    }

    /// <summary>
    /// Sets isCellMove before starting the coroutine, so stop events during the move do not start a
    /// competing recenter.
    /// </summary>
    private void TargetCellCeterOn(UIWidget target)
    {
        if (target != null)
        {
            isCellMove = true;
            centeredObject = target.gameObject;
            StartCoroutine("MoveToTaget", target);
        }
        else
        {
            centeredObject = null;
        }
    }
    
    /// <summary>
    /// Each frame it disables any spring, moves the panel by 1/cellMoveSpeed of the remaining
    /// distance, and stops at scale 0.999. With speed 5 and 100 left, the steps are 20, 16, 12.8
    /// and so on.
    /// </summary>
    private IEnumerator MoveToTaget(UIWidget target)
    {
        while (target.transform.localScale.x < 0.999f)
        {
            // A running spring would fight the per-frame position changes, so it is switched off.
            if(spPanel != null && spPanel.isActiveAndEnabled)
                spPanel.enabled = false;

            // The target is recomputed every frame because OnMove moves cells as the panel
            // scrolls.
            Vector3 endPos = cachedPanel.transform.localPosition - CellMoveDistance(target);
            Vector3 panelPos = cachedPanel.transform.localPosition;
            float off = 0;
            if (mHorizontal)
            {
                off = (panelPos.x - endPos.x) / cellMoveSpeed;
                panelPos.x -= off;
            }
            else
            {
                off = (panelPos.y - endPos.y) / cellMoveSpeed;
                panelPos.y -= off;
            }
            cachedPanel.transform.localPosition = panelPos;

            // Shifting clipOffset by the same amount against the position keeps the clip region
            // fixed on screen while content scrolls, as NGUI scrolling does.
            Vector4 co = cachedPanel.clipOffset;
            if (mHorizontal)
                co.x += off;
            else
                co.y += off;
            cachedPanel.clipOffset = co;


            yield return null;
        }

        // Clearing isCellMove first lets OnDragFinish run its check, which may spring once more if
        // the cell is still under 0.9999 scale.
        isCellMove = false;
        OnDragFinish();
    }

    /// <summary>
    /// Offset of the target from the panel center, in panel-local space.
    /// </summary>
    private Vector3 CellMoveDistance(UIWidget target)
    {
        Vector3[] corners = cachedPanel.worldCorners;
        Vector3 panelCenter = (corners[2] + corners[0]) * 0.5f;
        
        UnityEngine.Transform panelTransform = cachedPanel.cachedTransform;

        Vector3 targetPos = panelTransform.InverseTransformPoint(target.cachedTransform.position);
        Vector3 panelPos = panelTransform.InverseTransformPoint(panelCenter);
        Vector3 diff = targetPos - panelPos;
        return diff;
    }

    /// <summary>
    /// Midpoint of the panel's world corners 0 and 2, moved back by 0.01 times the offset
    /// NGUIMath.SpringDampen predicts from the current momentum. OnMove and the cull checks use it
    /// to pick the center cell.
    /// </summary>
    public Vector3 PickingPoint()
    {
        Vector3[] corners = cachedPanel.worldCorners;
        Vector3 panelCenter = (corners[2] + corners[0]) * 0.5f; // UIPanel               

        //Momentam
        Vector3 momentum = cachedScroll.currentMomentum * cachedScroll.momentumAmount;
        Vector3 offset = NGUIMath.SpringDampen(ref momentum, 9, 2);

        Vector3 momentumCenter = panelCenter - offset * 0.01f;
        return momentumCenter;
    }

    /// <summary>
    /// Rectangle type used throughout; Translate keeps a cached rectangle in step with a transform
    /// move, without recomputing it.
    /// </summary>
    private class LRTB : AbsLRTB
    {
        public void Translate(Vector3 delta)
        {
            l += delta.x;
            r += delta.x;
            t += delta.y;
            b += delta.y;
        }

        /// <summary>
        /// Strict comparisons, so rectangles that only share an edge do not overlap.
        /// </summary>
        public override bool Overlaps(AbsLRTB other)
        {
            return other.l < r && l < other.r && b < other.t && other.b < t;
        }
    }
}
