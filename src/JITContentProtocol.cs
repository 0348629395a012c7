/*
 * A data source that supplies cells by index, reports the count and disposes of cells.
 */
using UnityEngine;

public abstract class JITContentProtocol {
    public abstract UIWidget CellAt(int index);
    public abstract int Len { get; }
    public abstract void Retire(UIWidget cell);
}
