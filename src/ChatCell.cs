/*
 * Displays one chat message in a list cell: the sender name, the time since it was sent and the
 * text, with the cell height grown to fit long messages. Setup fills the cell and marks it ready,
 * after which Update refreshes the time text about once a minute. Tapping another player's message
 * asks for confirmation and then opens that player's profile.
 */
using System;
using Daughters;
using DataModel;
using DataModelImplements;
using UnityEngine;

public class ChatCell : JITContentCell
{
    const float refreshTimeInterval = 60f;
    const float originalMessageHeight = 22f;

    [SerializeField]
    private UILabel nameLabel;
    [SerializeField]
    private UILabel timeLabel;
    [SerializeField]
    private UILabel messageLabel;
    [SerializeField]
    private GameObject selfBackGround;
    [SerializeField]
    private UIButtonEvent cellButtonEvent;

    private float refreshTime;
    /// <summary>
    /// The prefab height, read in Awake. Setup restores it before adding any extra, so a reused
    /// cell does not keep an earlier message's height.
    /// </summary>
    private int originalCellHeight;
    private Chat.ChatMessage message;
    private bool isSelf;
    private bool isInit;

    void Awake()
    {
        originalCellHeight = this.gameObject.GetComponent<UIWidget>().height;
    }

    void Update()
    {
        if (!isInit)
        {
            return;
        }

        if (refreshTime <= refreshTimeInterval)
        {
            refreshTime += Time.deltaTime;
            return;
        }
        // A negative difference, such as a send time ahead of the local clock, is shown as 0.
        timeLabel.text = TimeFormat.BeforeTime(Math.Max(G.Clock.Now - message.SentAt, 0));
        refreshTime = 0f;
    }

    public void Setup(Chat.NormalMessage message)
    {
        this.message = message;
        nameLabel.text = message.UserName;
        timeLabel.text = TimeFormat.BeforeTime(Math.Max(G.Clock.Now - message.SentAt, 0));
        messageLabel.text = message.Message;
        Vector2 size = messageLabel.printedSize;
        this.gameObject.GetComponent<UIWidget>().height = originalCellHeight;
        // Only the excess over one line's height is added; for example, a printed height of 66
        // adds 44 to the cell.
        if (size.y > originalMessageHeight)
        {
            this.gameObject.GetComponent<UIWidget>().height += (int)(size.y - originalMessageHeight);
        }
        // Own messages are matched by comparing the player id as a string. They get the self
        // background and ignore taps.
        isSelf = message.UserId == Model.Instance.D.PlayerService.ID.ToString();
        selfBackGround.SetActive(isSelf);
        if (isSelf)
        {
            cellButtonEvent.enabled = false;
        }
        else
        {
            cellButtonEvent.enabled = true;
        }
        refreshTime = 0f;
        isInit = true;
    }

    public void OnCellClick()
    {
        if (isSelf)
        {
            return;
        }
        UICommonDialog.Show(
            Model.Instance.D.UIDicMapping.Get("CHAT_DIALOG_PROFILE_TRANSITION_CONFIRM"),
            UICommonDialog.ButtonStyle.Negative,
            Model.Instance.D.UIDicMapping.Get("CHAT_DIALOG_PROFILE_TRANSITION_CONFIRM_NO"),
            UICommonDialog.ButtonStyle.Positive,
            Model.Instance.D.UIDicMapping.Get("CHAT_DIALOG_PROFILE_TRANSITION_CONFIRM_OK"),
            (int select) =>
            {
                // Only selection 1 opens the profile. A user id that does not parse leaves id at
                // 0.
                if (select == 1)
                {
                    int id = 0;
                    int.TryParse(message.UserId, out id);
					Profile.Show(id, false);
                }
            });
    }

	public override Int32 Index
	{
		get;
		set;
	}
}
