/*
 * Holds a list item's index and notifies one callback when the index changes.
 */
using System;
using UnityEngine;

[AddComponentMenu("NGUI/AOE/Interaction/Circular List Item")]
public class UICircularListItem : MonoBehaviour
{
	public int Index
	{
		get
		{
			return this.index;
		}
		set
		{
			// Assigning the current value is ignored, so the callback fires only on a real change.
			if (value != this.index)
			{
				int old = this.index;
				this.index = value;
				this.RefreshItem();
			}
		}
	}

	public void RefreshItem()
	{
		// The starting value of -1 counts as unassigned and never fires the callback; the callback
		// receives the item and its current index.
		if (this.index >= 0 && this.onIndexChanged != null)
		{
			this.onIndexChanged(this, this.index);
		}
	}

	public UICircularListItem.OnIndexChanged onIndexChanged;

	protected int index = -1;

	public delegate void OnIndexChanged(UICircularListItem item, int old);
}
