/*
 * Keeps the left-side badges (information, rewards, objectives and alliance chat) in step with
 * counts from the model's services. All of them refresh when the component is enabled, and only
 * the chat badge refreshes when the chat manager raises one of its channel events. The chat
 * handlers are overloads of one method, one per event signature, and all but the user-left one
 * simply fall through to the parameterless version. The static Instance points at the enabled
 * component and is cleared on disable.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using Chat;
using Sisters;

public class LeftBadgesUpdate : MonoBehaviour
{
	public BadgeCtrl infoBadge;
	public BadgeCtrl objectiveBadge;
	public BadgeCtrl rewardBadge;
	public BadgeCtrl chatBadge;
	public UISprite chatBadgeSprite;

	public static LeftBadgesUpdate Instance;

	private void Awake()
	{
        // Subscribed in Awake rather than OnEnable, so the chat badge keeps updating while the
        // component is disabled; the matching removal happens only in OnDestroy.
        ChatManager.Instance.OnChannelInitialized += UpdateChatBadgeCount;
        ChatManager.Instance.OnReceivedTalks += UpdateChatBadgeCount;
        ChatManager.Instance.OnMarkedLastTalkRead += UpdateChatBadgeCount;
        ChatManager.Instance.OnChatUserInfoUpdated += UpdateChatBadgeCount;
        ChatManager.Instance.OnChatUserLeftChannel += UpdateChatBadgeCount;
	}

	private void OnEnable()
	{
		Instance = this;
		UpdateBadge();
    }

	private void OnDisable()
	{
		Instance = null;
	}

    private void OnDestroy()
    {
        // Skipped when the chat manager is already gone, so the order in which the two are torn
        // down does not matter.
        if (ChatManager.IsInstanceAlive)
        {
            ChatManager.Instance.OnChannelInitialized -= UpdateChatBadgeCount;
            ChatManager.Instance.OnReceivedTalks -= UpdateChatBadgeCount;
            ChatManager.Instance.OnMarkedLastTalkRead -= UpdateChatBadgeCount;
            ChatManager.Instance.OnChatUserInfoUpdated -= UpdateChatBadgeCount;
            ChatManager.Instance.OnChatUserLeftChannel -= UpdateChatBadgeCount;
        }
    }

	public void UpdateBadge()
	{
		if (Model.Instance.D.PlayerService.IsTutorialClear)
		{
			infoBadge.Value = Model.Instance.D.NewsService.UnreadInformationCount;
			rewardBadge.Value = Model.Instance.D.RewardService.GetCountNotOpenedList();
	
			// The objective badge is left untouched until the objective tutorial has been cleared.
			if(!Model.Instance.D.TutorialService.IsNotClearObjective)
			{
				objectiveBadge.Value = Model.Instance.D.ObjectiveService.GetNewCount();
            }

            UpdateChatBadgeCount();
		}
	}

    void UpdateChatBadgeCount(string channelId)
    {
        UpdateChatBadgeCount();
    }

    void UpdateChatBadgeCount(List<string> channelIds)
    {
        UpdateChatBadgeCount();
    }

    void UpdateChatBadgeCount(string channelId, long lastTalkId)
    {
        UpdateChatBadgeCount();
    }

    void UpdateChatBadgeCount(string channelId, List<string> userIds)
    {
        // When the local player is among the users who left an alliance channel, the badge is
        // zeroed without asking the chat manager for counts.
        if (userIds.Contains(Model.Instance.D.PlayerService.ID.ToString()))
        {
            var channelChatType = ChatManager.Instance.GetChatType(channelId);
            if (channelChatType == ChatType.alliance)
            {
                chatBadge.Value = 0;
				chatBadgeSprite.spriteName = "bg-badge";
                return;
            }
        }
        UpdateChatBadgeCount();
    }

    void UpdateChatBadgeCount()
    {
        if (Model.Instance.D.PlayerService.IsTutorialClear)
        {
            // Pending friend-battle invitations take priority: 2 invitations and 7 unread talks
            // show 2 on the highlighted sprite, while 0 invitations show the 7 unread talks on the
            // plain sprite.
            var count = ChatManager.Instance.GetActivityCount(Sisters.ChatType.alliance, ChatActivityType.FriendBattleInvitation);
            if (count > 0)
            {
                chatBadge.Value = count;
                chatBadgeSprite.spriteName = "bg-badge-wanted";
            }
            else
            {
                chatBadge.Value = ChatManager.Instance.GetUnreadTalkCount(Sisters.ChatType.alliance);
                chatBadgeSprite.spriteName = "bg-badge";
            }
        }
    }
}
