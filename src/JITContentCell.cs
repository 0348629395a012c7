/*
 * A component on a cell that records which data index it shows.
 */
using UnityEngine;

public abstract class JITContentCell : MonoBehaviour {
    public abstract int Index {
        get;
        set;
    }
}
