/*
 * Button that opens the ticket-change dialog for a secret box. Setup must run before any press: it
 * stores the box and callback and marks the button active only when the box has at least one
 * usable ticket, dimming it otherwise.
 */
using UnityEngine;
using System;

using DataModel;

public class SecretBoxChangeTicketButton : MonoBehaviour
{
	[SerializeField]
	private UIButtonAOE button;

	private ISecretBox secretBox;
	private Action callback;
	private bool isActive;

	public void Setup(ISecretBox secretBox, Action callback)
	{
		this.secretBox = secretBox;
		this.callback = callback;

		var tickets = secretBox.GetUsableSecretBoxTickets();
		// A null list and an empty list both count as having no tickets.
		isActive = (tickets != null && tickets.Count > 0);

		if (isActive)
		{
			button.bright = true;
		}
		else
		{
			button.bright = false;
		}
	}

	/// <summary>
	/// チケット変更ボタン押下
	/// </summary>
	public void OnPressChangeTicketButton()
	{
		// An inactive press does not open the dialog and instead shows a common notice that no
		// ticket is available.
		if (isActive)
		{
			SecretBoxChangeTicketDialog.Show(secretBox, callback);
		}
		else
		{
			UICommonDialog.Show(DMUtility.GetDicMappedString("GACHA_LIST_SELECT_TICKET_NOTHING"),
				UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("GACHA_ERROR_CONTINUE_GACHA_SHORTAGE_TICKET_OK"));
		}
	}

	public UIButtonAOE GetTarget()
	{
		return button;
	}

}
