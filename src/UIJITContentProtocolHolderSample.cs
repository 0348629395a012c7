/*
 * A sample protocol holder that builds numbered cells from a template. Each cell's label shows its
 * index plus headCellBib. When sizeAccent is positive, every label value with remainder 3 after
 * dividing by 4 gets that size along the scroll axis, which exercises variable-size layout.
 * Retired cells are moved under garage and destroyed. Indexes outside 0..len-1 return null, and
 * that ends a fill.
 */
using UnityEngine;

public class UIJITContentProtocolHolderSample : UIJITContentProtocolHolder {
    public UIJITContentProtocolHolderSample() {
    }

    private JITContentProtocol mProto;
    private class SampleSource : JITContentProtocol {
        private UIJITContentProtocolHolderSample holderCache;
        public SampleSource(UIJITContentProtocolHolderSample holder) {
            holderCache = holder;
        }

        public override UIWidget CellAt(int index) {
            if (index < 0 || holderCache.len <= index) {
                return null;
            }
            int col = index + holderCache.headCellBib;
            var tr = GameObject.Instantiate(holderCache.template);
            tr.gameObject.SetActive(true);
            tr.name = string.Format("Cell ({0})", col);
            tr.GetComponentInChildren<UILabel>().text = col.ToString();
            var widget = tr.GetComponent<UIWidget>();
            // With headCellBib 0, this matches indexes 3, 7, 11 and so on.
            if (0 < holderCache.sizeAccent && (col % 4) == 3) {
                if (holderCache.horizontal) {
                    widget.width = holderCache.sizeAccent;
                } else {
                    widget.height = holderCache.sizeAccent;
                }
            }
            return widget;
        }

        public override int Len {
            get { return holderCache.len; }
        }

        public override void Retire(UIWidget cell) {
            cell.transform.parent = holderCache.garage;
            GameObject.Destroy(cell.gameObject);
        }
    }

    /// <summary>
    /// Created lazily on first access and reused afterwards.
    /// </summary>
    public override JITContentProtocol proto {
        get {
            if (mProto == null) {
                mProto = new SampleSource(this);
            }
            return mProto;
        }
    }

    public Transform template;
    public int len;
    public int headCellBib = 0;
    public Transform garage;
    public bool horizontal;
    public int sizeAccent = 0;
}
