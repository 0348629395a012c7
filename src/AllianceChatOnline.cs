/*
 * Shows the alliance emblem and an "online / members" count for the alliance chat channel, and
 * refreshes the count from the chat service about once a minute. Setup resets the state and sends
 * the first request. Update then adds up frame time and requests again when the interval has
 * passed, but never while a request is still pending.
 */
using System;
using Daughters;
using DataModel;
using Sisters;
using UnityEngine;

public class AllianceChatOnline : MonoBehaviour
{
    private const float refreshTimeInterval = 60f;
    [SerializeField]
    private UISprite emblem;
    [SerializeField]
    private UILabel onlineLabel;

    /// <summary>
    /// Null means no alliance is shown; Update then returns early, so no refresh is ever requested.
    /// </summary>
    private PrivateAlliance alliance;
    private int currentCount;
    private bool isRequesting;
    private float refreshTime;

    public void Setup(PrivateAlliance alliance)
    {
        this.alliance = alliance;
        isRequesting = false;
        refreshTime = 0f;
        onlineLabel.text = string.Empty;
        if (alliance != null)
        {
            GameObject atlasFile = ResourceManager.Get<GameObject>("Prefabs/Atlas/ui-EmblemAtlas", CategoryEnum.Chat);
            emblem.atlas = atlasFile.GetComponent<UIAtlas>();
            emblem.spriteName = alliance.CurrentEmblem.graphic;
            UpdateOnlineCount();
        }
        else
        {
            emblem.atlas = null;
            emblem.spriteName = string.Empty;
        }
    }

    public void UpdateOnlineCount()
    {
        // With no alliance channel id, the timer is reset and no request is made, so Update tries
        // again only after another full interval.
        string channelName = Chat.ChatManager.Instance.GetChatChannelId(ChatType.alliance);
        if (string.IsNullOrEmpty(channelName))
        {
            refreshTime = 0f;
            return;
        }
        isRequesting = true;
        Model.Instance.D.ChatService.GetOnlineUserCount(channelName, (int count) =>
        {
            currentCount = count;
            // A zero count while the local chat client is online is raised to one, counting the
            // viewer. The result is then capped at the member count: for example, 12 reported with
            // 10 members shows "10 / 10".
            if (currentCount == 0 && Chat.ChatManager.Instance.IsOnline)
            {
                currentCount = 1;
            }
            currentCount = Math.Min(currentCount, alliance.MemberCount);
            onlineLabel.text = string.Format("{0} / {1}", currentCount, alliance.MemberCount);
            refreshTime = 0f;
            isRequesting = false;
        });
    }

    private void Update()
    {
        if (isRequesting)
        {
            return;
        }
        if (alliance == null)
        {
            return;
        }
        if (refreshTime < refreshTimeInterval)
        {
            refreshTime += Time.deltaTime;
            return;
        }
        UpdateOnlineCount();
    }
}
