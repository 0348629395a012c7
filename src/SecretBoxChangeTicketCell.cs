/*
 * One row in the ticket-change list. It stands for a usable ticket item or, when item is null, for
 * paying with gems. Setup fills the label and icon for that case and applies the selection state.
 * A click on an unselected cell is handed to the callback, which in the dialog's data source moves
 * the highlight here; the cell never marks itself selected on click.
 */
using DataModel;
using System;
using UnityEngine;

public class SecretBoxChangeTicketCell : MonoBehaviour
{
	// リスト装飾
	[SerializeField] UISprite button;
	[SerializeField] UISprite selectedButton;
	[SerializeField] UISprite gemIcon;
	[SerializeField] UISprite itemIcon;
	[SerializeField] UILabelAOE label;

	// リスト変数
	private int index = 0;
	public int Index { get{ return index; } }
	private bool selected = false;
	public bool Selected { get{ return selected; } }
	private IMyItem item = null;
	public IMyItem Item { get{ return item; } }
	private Action<SecretBoxChangeTicketCell> callback;

	public void Setup(int index, IMyItem item, bool selected, Action<SecretBoxChangeTicketCell> selectedCallback)
	{
		this.index = index;
		this.item = item;
		this.callback = selectedCallback;
		// A null item is the gem row, whose label shows the player's current virtual money.
		if (item == null)
		{
			string txt = string.Format(
				DMUtility.GetDicMappedString("GACHA_LIST_DIALOG_GEM_NUMBER"),
				Model.Instance.D.PlayerService.VirtualMoney);
			
			label.GetComponent<UILabel>().text = txt;
			gemIcon.gameObject.SetActive(true);
			itemIcon.gameObject.SetActive(false);
		}
		else
		{
			// The ticket format receives the item's name first and its amount second.
			string txt = string.Format(
				DMUtility.GetDicMappedString("GACHA_LIST_DIALOG_TICKET_NUMBER"),
				item.Name, item.Amount);
			
			label.GetComponent<UILabel>().text = txt;
			gemIcon.gameObject.SetActive(false);
			itemIcon.gameObject.SetActive(true);
			// The item's thumbnail replaces the gem icon for ticket rows.
			itemIcon.spriteName = item.ThumbnailGraphic;
		}
		UpdateButtonState(selected);
	}

	public void UpdateButtonState(bool selected)
	{
		this.selected = selected;
		// A selected row shows the selectedButton sprite and dark brown text; an unselected row
		// hides the sprite and uses the default color.
		if(selected)
		{
			label.FontColor = UILabelAOE.FontColorType.DarkBrown;
			selectedButton.gameObject.SetActive(true);
		}
		else
		{
			label.FontColor = UILabelAOE.FontColorType.Default;
			selectedButton.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// リストセル押下
	/// </summary>
	public void OnClick()
	{
		if(selected){ return; } // 選択中の場合反応しない
		// Without a callback the click is ignored.
		if (callback != null)
		{
			callback(this);
		}
	}
}
