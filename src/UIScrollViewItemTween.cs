/*
 * Plays a staggered slide-in or slide-out of a scroll view's children. Setup must run first: it
 * records the children sorted by x and their resting positions. Setting Status to Forward or
 * Reverse raises onStatusChanged, which Awake wires to StartTween. StartTween gives each cell a
 * delayed GoKit tween and turns off its dragging and colliders. When the first, undelayed cell's
 * tween completes, Status returns to Off and all cells become interactive again.
 */
using UnityEngine;
using System;
using System.Linq;

public class UIScrollViewItemTween : MonoBehaviour, IStateBase, IState<ScrollViewItemTweenEnum, UIScrollViewItemTween>
{
    public float Duration = 0.5f;
    public Vector3 Offset = new Vector3(0f, -160f, 0f);
		
    private UIScrollView     scrollview;
    private Transform        container;
    private ScrollViewItemTweenEnum status       = ScrollViewItemTweenEnum.Off;
    private Vector3[]        original;
    private Transform[]      cells;

    private float step;

    public event Action<UIScrollViewItemTween> onStatusChanged;
    public ScrollViewItemTweenEnum Status
    {
        get { return status; }
        set
        {
            // The event fires only on a real change, so setting Forward again while it is already
            // Forward does not restart the tween.
            if (value != status)
            {
                status = value;
                if (onStatusChanged != null)
                    onStatusChanged(this);
            }
        }
    }


    public void Setup()
    {
        int max = transform.childCount;
        step = 1f / transform.childCount;
        original = new Vector3[max];
        cells    = new Transform[max];
        for (int i = 0; i < max; i++)
            cells[i] = transform.GetChild(i);

        // Sorting makes the stagger run left to right; original is filled after the sort so its
        // indexes match cells.
        cells = cells.OrderBy(t => t.localPosition.x).ToArray();

        for (int i = 0; i < max; i++)
        {
            original[i] = cells[i].localPosition;
        }
    }

    private void Awake()
    {
        this.onStatusChanged += OnStatusChanged;
    }

    void OnStatusChanged(UIScrollViewItemTween obj)
    {
        switch (obj.status)
        {
            case ScrollViewItemTweenEnum.Off:
                break;

            case ScrollViewItemTweenEnum.Forward:
                StartTween(false);
                break;

            case ScrollViewItemTweenEnum.Reverse:
                StartTween(true);
                break;
        }
    }

    private void OnTweenCompleted(AbstractGoTween tween)
    {
        // Off also raises the event, but the handler ignores Off.
        this.Status = ScrollViewItemTweenEnum.Off;
        for (int i = 0, max = this.cells.Length; i < max; i++)
        {
            this.SetDraggable(this.cells[i], true);
            this.SetCollider(this.cells[i], true);
        }
    }

    private void StartTween(bool isReverse)
    {
        float delay    = 0f;
        // Each cell starts one fifth of Duration after the previous one; with Duration 0.5 the
        // delays are 0, 0.1, 0.2 and so on.
        float delayMax = Duration/5f;
        
        int count = 0;
        int max   = cells.Length;
        while (count < max)
        {
            Transform cell = cells[count];
            SetDraggable(cell, false);
            SetCollider(cell, false);
            // Forward jumps each cell to original plus Offset and eases it back home; Reverse
            // starts at home and eases out to original plus Offset.
            cell.localPosition = original[count] + (isReverse ? Vector3.zero : Offset);
            var goConfig = new GoTweenConfig()
                .localPosition(original[count] + (isReverse ? Offset : Vector3.zero), false)
                .setDelay(delay)
                .setEaseType(GoEaseType.QuadOut);
            // Only one completion callback is attached, so the re-enable logic in OnTweenCompleted
            // runs once per play.
            if (count == 0)
                goConfig.onComplete(OnTweenCompleted);

            Go.to(cell, Duration, goConfig);
            ++count;

            delay += delayMax;
        }
    }

    private void SetDraggable(Transform cell, bool active)
    {
        // The cell's own component is used if present; otherwise the first one found among its
        // children is.
        var childDg = cell.GetComponent<UIDragScrollView>();
        if (childDg != null)
        {
            childDg.enabled = active;
        }
        else
        {
            childDg = cell.GetComponentInChildren<UIDragScrollView>();
            if (childDg != null)
                childDg.enabled = active;
        }
    }

    private void SetCollider(Transform cell, bool active)
    {
        var childDg = cell.GetComponent<Collider>();
        if (childDg != null)
        {
            childDg.enabled = active;
        }
        // This also covers the cell's descendants, and it includes the cell itself.
        var cols = cell.GetComponentsInChildren<Collider>();
        if (cols != null)
        {
            for (int i = 0, max = cols.Length; i < max; i++)
                cols[i].enabled = active;
        }
    }
}
