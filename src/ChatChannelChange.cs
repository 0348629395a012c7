/*
 * A dialog for moving to another numbered world chat room. The input is checked on every change
 * and again on OK against the range 1 to WORLD_CHAT_ROOM_NUMBER_LIMIT, and invalid text is
 * replaced with the last valid number. OK with a new valid number asks the chat service to change
 * rooms and keeps an indicator up until one of its callbacks runs.
 */
using System;
using DataModel;
using UnityEngine;

internal class ChatChannelChange : UISceneNode
{
	[SerializeField, NullCheck]
	private UIInputAOE inputArea;
	[SerializeField, NullCheck]
	private UISprite editIcon;
	[SerializeField, NullCheck]
	private UILabel descriptionLabel;

	private Action onChatChannelChanged;
	/// <summary>
	/// The last valid number typed, or 0 once the field is emptied; only checkChannelNumber writes
	/// it.
	/// </summary>
	private Int32 newChannelNumber;
	private Int32 currentChannelNumber;

	public override UISceneAttributes Attributes
	{
		get { return UISceneAttributes.StrongDialog; }
	}

	public override string Name
	{
		get{ return string.Empty; }
	}

	public override void OnBackKey()
	{
		OnCancelClick();
	}

	public static void Show(Int32 currentChannelNumber, Action onChatChannelChanged)
	{
		UISceneManager.Instance.AddScreen("Prefabs/Chat/ChatChannelChange", new TransitionDialog(), Daughters.CategoryEnum.Chat, obj =>
        {
			var chatChannel = obj.GetComponent<ChatChannelChange>();
			chatChannel.Setup(currentChannelNumber, onChatChannelChanged);
        });
	}

	public void Setup(Int32 currentChannelNumber, Action callback)
	{
		this.currentChannelNumber = currentChannelNumber;
		this.onChatChannelChanged = callback;
		this.descriptionLabel.text = String.Format(Model.Instance.D.UIDicMapping.Get("CHAT_WORLD_CAT_ROOM_CHANGE_DES"), Model.Instance.D.Constant.WORLD_CHAT_ROOM_NUMBER_LIMIT);
	}

	public void OnInputTextChange()
	{
		if (!checkChannelNumber())
		{
			// Invalid input is rolled back: with a limit of 100, typing "150" after "15" puts "15"
			// back, and an emptied field stays empty.
			if (newChannelNumber == 0)
			{
				this.inputArea.value = string.Empty;
			}
			else
			{
				this.inputArea.value = newChannelNumber.ToString();
			}
			return;
		}
	}

	public void OnSelectInputText()
	{
		editIcon.gameObject.SetActive(false);
	}

	public void OnDeselectInputText()
	{
		if (string.IsNullOrEmpty(this.inputArea.value))
		{
			editIcon.gameObject.SetActive(true);
		}
	}

	public void OnOkClicked()
	{
		// Invalid input or the current room number closes the dialog without sending a request.
		if (!checkChannelNumber())
		{
			OnCancelClick();
			return;
		}
		if (currentChannelNumber == newChannelNumber)
		{
			OnCancelClick();
			return;
		}
		UISceneManager.StartIndicator();
		// Every callback stops the indicator. Only the first calls onChatChannelChanged; the
		// second and fourth show an error and leave the dialog open for another try; the last also
		// terminates the chat manager before closing.
		Model.Instance.D.ChatService.ChangeWorldChatChannel(newChannelNumber, delegate
		{
			UISceneManager.StopIndicator();
			if (onChatChannelChanged != null)
			{
				onChatChannelChanged();
			}
			UISceneManager.Instance.RemoveScreen();
		}, delegate
		{
			UISceneManager.StopIndicator();
			UICommonDialog.Show(
				Model.Instance.D.UIDicMapping.Get("CHAT_ERROR_DIALOG_ROOM_NO_EXIST"),
				UICommonDialog.ButtonStyle.Positive,
				Model.Instance.D.UIDicMapping.Get("CHAT_ERROR_DIALOG_ROOM_NO_EXIST_OK"));
		}, delegate
		{
			UISceneManager.StopIndicator();
			UISceneManager.Instance.RemoveScreen();
		}, delegate
		{
			UISceneManager.StopIndicator();
			UICommonDialog.Show(
                Model.Instance.D.UIDicMapping.Get("CHAT_ERROR_DIALOG_ROOM_LIMIT"),
				UICommonDialog.ButtonStyle.Positive,
				Model.Instance.D.UIDicMapping.Get("CHAT_ERROR_DIALOG_ROOM_LIMIT_OK"));
		}, delegate
		{
			UISceneManager.StopIndicator();
			Chat.ChatManager.Instance.Terminate();
			UISceneManager.Instance.RemoveScreen();
		});
	}

	public void OnCancelClick()
	{
		UISceneManager.Instance.RemoveScreen();
	}

	private Boolean checkChannelNumber()
	{
		string channelString = inputArea.value;
		if (string.IsNullOrEmpty(channelString))
		{
			// An empty field records 0 here. TryParse also yields 0 for it, so the method then
			// returns false.
			newChannelNumber = 0;
		}
		int channelNumber = 0;
		int.TryParse(channelString, out channelNumber);
		if (channelNumber <= 0 || channelNumber > Model.Instance.D.Constant.WORLD_CHAT_ROOM_NUMBER_LIMIT)
		{
			return false;
		}
		newChannelNumber = channelNumber;
		return true;
	}
}
