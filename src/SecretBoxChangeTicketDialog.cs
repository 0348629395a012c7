/*
 * Dialog for choosing how to pay for a secret box, either with one of its usable tickets or with
 * gems. Show opens the prefab and calls Setup with the box's current pay item. Setup works out the
 * initial selected row, and OnShowing builds a list data source over the tickets plus one trailing
 * gem row. Selections flow back through ChangeTicket, which records selectedItemMID and updates
 * the detail text. OK removes the screen and, only when a callback exists, applies the choice
 * through SelectPayMethod before calling it; Cancel and back only remove the screen.
 */
using DataModel;
using System;
using System.Collections.Generic;
using UnityEngine;

public class SecretBoxChangeTicketDialog : UISceneNode
{
	[SerializeField] UIJITContent content;
	[SerializeField] UILabel detailLabel;

	private ISecretBox secretBox;
	private Action callback;
	private int selectedIndex;
	private int? selectedItemMID;

	public static void Show(ISecretBox secretBox, Action callback)
	{
		UISceneManager.Instance.AddScreen(
			"Prefabs/SecretBox/SecretBoxChangeTicketDialog",
			new TransitionDialog(),
			Daughters.CategoryEnum.SecretBox,
			(go) =>
			{
				var dialog = go.GetComponent<SecretBoxChangeTicketDialog>();
				int? itemMID = null;
				if (secretBox.PayItem != null)
				{
					itemMID = secretBox.PayItem.ItemMID;
				}
				dialog.Setup(secretBox, itemMID, callback);
			});
	}

	public override string Name
	{
		get
		{
			return "SecretBoxChangeTicketDialog";
		}
	}

	public override UISceneAttributes Attributes
	{
		get
		{
			return UISceneAttributes.StrongDialog;
		}
	}

	protected override void OnShowing()
	{
		base.OnShowing();

		// Passing ChangeTicket lets row clicks and the initially selected row update this dialog's
		// choice and detail text.
		content.proto = new SecretBoxChangeTicketDataSource(content.transform, secretBox, selectedIndex, ChangeTicket);

		content.Populate(selectedIndex, 0, 0);
	}

	protected override void OnHidden()
	{
		base.OnHidden();
		// The cells and data source are released so the next showing builds them again from the
		// current state.
		content.Empty();
		content.proto = null;
	}

	public override void OnBackKey()
	{
		OnClickCancel();
	}

	public void Setup(ISecretBox secretBox, int? itemMID, Action callback)
	{
		this.secretBox = secretBox;
		selectedItemMID = itemMID;
		this.callback = callback;
		if (itemMID == null)
		{
			// With no pay item the gem row is selected, and its index equals the ticket count:
			// with 3 tickets, the gem row is index 3.
			selectedIndex = secretBox.GetUsableSecretBoxTickets().Count;
			ChangeTicket(null);
		}
		else
		{
			int index = 0;
			// If no usable ticket matches, row 0 is selected and ChangeTicket is not called here;
			// it runs later, when the list builds row 0.
			selectedIndex = 0;
			foreach (var item in secretBox.GetUsableSecretBoxTickets())
			{
				if (item.ItemMID == itemMID)
				{
					selectedIndex = index;
					ChangeTicket(item);
				}
				++index;
			}
		}
	}

	private void ChangeTicket(IMyItem item)
	{
		if (item == null)
		{
			selectedItemMID = null;
			// The gem detail text is formatted with the box's default cost and its name.
			detailLabel.text = string.Format(DMUtility.GetDicMappedString("GACHA_LIST_DIALOG_SELECT_GEM"), secretBox.DefaultCost, secretBox.Name);
		}
		else
		{
			selectedItemMID = item.ItemMID;
			detailLabel.text = item.UseMessage;
		}
	}

	public void OnClickCancel()
	{
		UISceneManager.Instance.RemoveScreen();
	}

	public void OnClickDetail()
	{
		// Opens the probability view for the pay method currently chosen. Its close action removes
		// the top screen and adds this dialog again, running Setup with selectedItemMID so the
		// choice is kept.
		SecretBoxProbability.Show(secretBox, selectedItemMID, () =>
		{
			UISceneManager.Instance.RemoveScreen();
			UISceneManager.Instance.AddScreen(
				"Prefabs/SecretBox/SecretBoxChangeTicketDialog",
				new TransitionDialog(),
				Daughters.CategoryEnum.SecretBox,
				(go) =>
				{
					var dialog = go.GetComponent<SecretBoxChangeTicketDialog>();
					dialog.Setup(secretBox, selectedItemMID, callback);
				});
		});
	}

	public void OnClickOK()
	{
		// The screen is removed before the choice is applied and the callback runs.
		UISceneManager.Instance.RemoveScreen();
		if (callback != null)
		{
			secretBox.SelectPayMethod(selectedItemMID);
			callback();
		}
	}

	/// <summary>
	/// List data source. Len is the ticket count plus one, and the last index is the gem row.
	/// </summary>
	private class SecretBoxChangeTicketDataSource : JITContentProtocol
	{
		private Transform container;
		private IList<IMyItem> contents;
		private int len;
		private Action<IMyItem> changeTicketAction;
		private int selectedIndex;
		private SecretBoxChangeTicketCell selectedCell;

		public SecretBoxChangeTicketDataSource(Transform container, ISecretBox secretBox, int selectedIndex, Action<IMyItem> changeTicketAction)
		{
			this.container = container;
			this.contents = secretBox.GetUsableSecretBoxTickets();
			this.changeTicketAction = changeTicketAction;
			this.selectedIndex = selectedIndex;
			this.len = contents.Count;

			++this.len; // ガシャチケットセル分
		}

		public override UIWidget CellAt(int index)
		{
			// Indices outside 0 to Len-1 produce no cell.
			if (index < 0 || Len - 1 < index)
			{
				return null;
			}
			var go = ResourceManager.Spawn("Prefabs/SecretBox/SecretBoxChangeTicketCell", container, Daughters.CategoryEnum.Default, true);
			var cell = go.GetComponent<SecretBoxChangeTicketCell>();

			// Only the last index maps to a null item, which makes that cell the gem row.
			IMyItem item = (index != (Len - 1)) ? contents[index] : null;

			if (index == selectedIndex) // 初期表示カーソル確認
			{
				cell.Setup(index, item, true, ChangeTicketCell);
				selectedCell = cell;
				// Building the row at selectedIndex also reports its item to the dialog, so the
				// detail text matches the highlighted row.
				changeTicketAction(item);
			}
			else
			{
				cell.Setup(index, item, false, ChangeTicketCell);
			}
			return go.GetComponent<UIWidget>();
		}

		public override int Len
		{
			get
			{
				return len;
			}
		}

		public override void Retire(UIWidget cell)
		{
			ResourceManager.Unspawn(cell.gameObject);
		}

		/// <summary>
		/// リストセル押下時処理
		/// </summary>
		/// <param name="cell">選択したセル</param>
		private void ChangeTicketCell(SecretBoxChangeTicketCell cell)
		{
			// The previous highlight is cleared first so that only one row appears selected.
			if (selectedCell != null)
			{
				selectedCell.UpdateButtonState(false);
			}
			cell.UpdateButtonState(true);
			if (changeTicketAction != null)
			{
				changeTicketAction(cell.Item);
			}
			selectedCell = cell;
			// Recording the index lets rows rebuilt later show the correct highlight in CellAt.
			selectedIndex = cell.Index;
		}
	}

}
