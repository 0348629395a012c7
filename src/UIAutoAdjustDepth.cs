/*
 * Renumbers widget depths below this object, starting from this object's own widget depth or 0 if
 * it has no widget, in Start or again from the context menu.
 */
using UnityEngine;

[AddComponentMenu("NGUI/AOE/Interaction/Auto Adjust Depth")]
public class UIAutoAdjustDepth : MonoBehaviour
{
	private void Start()
	{
		this.AdjustDepths();
	}

	[ContextMenu("Execute")]
	public void AdjustDepths()
	{
		UIWidget widget = base.GetComponent<UIWidget>();
		int depth = 0;
		if (widget != null)
		{
			depth = widget.depth;
		}
		this.AdjustDepth(base.transform, depth);
	}

	private void AdjustDepth(Transform node, int depth)
	{
		UIWidget widget = node.GetComponent<UIWidget>();
		if (widget != null)
		{
			widget.depth = depth;
		}
		for (int i = 0; i < node.childCount; i++)
		{
			Transform child = node.GetChild(i);
			// A child with no widget passes the depth through unchanged, so a widget under it
			// still gets parent depth + 1; for example, starting from 5, a direct widget child and
			// a widget under a plain child both get 6.
			if (child.GetComponent<UIWidget>() != null)
			{
				this.AdjustDepth(node.GetChild(i), depth + 1);
			}
			else
			{
				this.AdjustDepth(node.GetChild(i), depth);
			}
		}
	}
}
