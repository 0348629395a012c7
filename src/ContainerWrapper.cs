/*
 * Gives one interface over whichever of UIGrid, UITable and UISmartGrid sit on a target:
 * Initialize looks all three up and must run first, then Padding and Reposition forward to each
 * component found.
 */
using UnityEngine;


public class ContainerWrapper
{
    private UIGrid grid;
    private UITable table;
    private UISmartGrid smart;

    public Transform transform;
    
    public Vector2 Padding
    {
        get
        {
            // A table's padding wins over a smart grid's when both are present; a plain grid
            // always reports zero.
            if (table != null)
                return table.padding;
            if (smart != null)
                return smart.Padding;
            return Vector2.zero;
        }
    }

    public bool isValid
    {
        get { return transform != null && (grid != null || table != null || smart != null); }
    }

    public void Initialize(Transform target)
    {
        grid  = target.GetComponent<UIGrid>();
        table = target.GetComponent<UITable>();
        smart = target.GetComponent<UISmartGrid>();

        if (grid == null && table == null && smart == null)
            throw new UnityException("Target is not a container type");
        
        // Set only after the check, so a failed Initialize leaves isValid false.
        transform = target.transform;
    }

    public void Reposition()
    {
        if (grid != null)
            grid.Reposition();
        if (table != null)
            table.Reposition();
        if (smart != null)
            smart.Reposition();
    }
}
