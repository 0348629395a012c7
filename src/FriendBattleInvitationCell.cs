/*
 * Shows one friend battle invitation from chat: sender name, levels, civilization icon, age and
 * message text. It also re-renders the elapsed-time label about once a minute while the cell is
 * active. Setup must run first because Update and OnMatchButtonClick read the stored message.
 */
using Chat;
using DataModelImplements;
using Sisters;
using System;
using UnityEngine;

public class FriendBattleInvitationCell : JITContentCell
{
    /// <summary>
    /// Seconds between updates of the elapsed-time label.
    /// </summary>
    private const float refreshTimeInterval = 60.0f;

    [SerializeField] private UILabel nameLabel;
    [SerializeField] private UILabel timeLabel;
    [SerializeField] private UILabel playerLevelLabel;
    [SerializeField] private UISprite civIcon;
    [SerializeField] private UILabel ageLabel;
    [SerializeField] private UILabel civLevelLabel;
    [SerializeField] private UILabel messageLabel;

    private float refreshTime;
    private FriendBattleInviteMessage message;

    public override int Index { get; set; }

    private void Update()
    {
        // Accumulates frame time until it passes the interval. Only then is the label redrawn and
        // the timer reset, so the label changes just after 60 seconds.
        if (refreshTime <= refreshTimeInterval)
        {
            refreshTime += Time.deltaTime;
            return;
        }

        // The elapsed time is clamped at 0 so a send time ahead of the local clock never shows a
        // negative value.
        timeLabel.text = TimeFormat.BeforeTime(Math.Max(G.Clock.Now - message.SentAt, 0));
        refreshTime = 0.0f;
    }

    public void Setup(FriendBattleInviteMessage message)
    {
        this.message = message;

        nameLabel.text = message.UserName;
        timeLabel.text = TimeFormat.BeforeTime(Math.Max(G.Clock.Now - message.SentAt, 0));
        playerLevelLabel.text = message.PlayerLevel.ToString();

        civIcon.spriteName = DMUtility.CivilizationToIconName(message.CivilizationMId, 0);
        ageLabel.text = DMUtility.AgeToRomanNum(message.Age);

        civLevelLabel.text = message.CivilizationLevel.ToString();
        messageLabel.text = message.Message;
        refreshTime = 0.0f;
    }

    public void OnMatchButtonClick()
    {
        // The player's own invitation cannot be accepted, so the click is ignored.
        if (message.UserId == Model.Instance.D.PlayerService.ID.ToString())
        {
            return;
        }

        FriendBattleConfirmDialog.CheckStartConfirm(message);
    }
}
