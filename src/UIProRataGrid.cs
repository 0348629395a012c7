/*
 * Splits the width of widthDef among the item widgets in proportion to the widths those items had
 * at Awake, then places them side by side from x = 0.
 */
using UnityEngine;

public class UIProRataGrid : MonoBehaviour
{
	[SerializeField]
	private UIWidget widthDef;
	[SerializeField]
	private UIWidget[] items;
    [SerializeField]
    private int sizeAdjustment;

    private float[] weights;
    private float totalWeight;

    private void Awake()
    {
        totalWeight = 0;
        weights = new float[items.Length];

        for (int i = 0; i < items.Length; ++i)
        {
            float weight = items[i].width;
            weights[i] = weight;
            totalWeight += weight;
        }
    }

    private void Start()
    {
		Reposition();
	}

	[ContextMenu("Execute")]
	private void Reposition()
	{
        float totalWidth = widthDef.width;
        float curPos = 0;

        for (int i = 0; i < items.Length; ++i)
		{
			UIWidget w = items[i];

            // Example: starting widths 100 and 300 with totalWidth 200 give sizes 50 and 150 at x
            // 0 and 50; positions use the unrounded size.
            float size = totalWidth * weights[i] / totalWeight;

			w.width = (int) size - sizeAdjustment;

			Vector3 pos = w.transform.localPosition;
			w.transform.localPosition = new Vector3(curPos, pos.y, pos.z);

			curPos += size;
		}
	}
}
