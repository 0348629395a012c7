using UnityEngine;

[AddComponentMenu("NGUI/AOE/Interaction/Auto Adjust Depth")]
public class UIAutoAdjustDepth : MonoBehaviour
{
	/// <summary>
	/// Renumbers widget depths under this object: each widget sits one level above its nearest
	/// widget ancestor.
	/// </summary>
	private void Start()
	{
		this.AdjustDepths();
	}

	[ContextMenu("Execute")]
	public void AdjustDepths()
	{
		UIWidget component = base.GetComponent<UIWidget>();
		int num = 0;
		if (component != null)
		{
			num = component.depth;
		}
		this.AdjustDepth(base.transform, num);
	}

	private void AdjustDepth(Transform node, int depth)
	{
		UIWidget component = node.GetComponent<UIWidget>();
		if (component != null)
		{
			component.depth = depth;
		}
		// Objects without a widget pass the depth through unchanged, so the nesting of plain
		// transforms does not count.
		for (int i = 0; i < node.childCount; i++)
		{
			Transform child = node.GetChild(i);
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
