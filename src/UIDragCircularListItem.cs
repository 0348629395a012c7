/*
 * Forwards press and drag events on a list item to the UICircularList found among its parents, and
 * throws in Awake if there is none.
 */
using UnityEngine;

[AddComponentMenu("NGUI/AOE/Interaction/Drag Circular List Item")]
public class UIDragCircularListItem : MonoBehaviour
{
	public void Awake()
	{
		this.list = Utility.FindInParents<UICircularList>(base.transform);
		if (this.list == null)
		{
			throw new UnityException("UIDragCircularListItem couldn't find a parent list");
		}
	}

	private void OnPress(bool pressed)
	{
		if (this.list && base.enabled && NGUITools.GetActive(base.gameObject))
		{
			this.list.Press(pressed);
		}
	}

	private void OnDrag(Vector2 delta)
	{
		// Only the fact of dragging is passed on; the delta is not used.
		if (this.list && NGUITools.GetActive(this))
		{
			this.list.Drag();
		}
	}

	private UICircularList list;
}
