/*
 * Runs the chat screen with its world, alliance and friend battle tabs, and keeps its list,
 * buttons, title and badges in step with ChatManager events. Show first runs PreloadCommand, which
 * refetches the player's alliance, loads the emblem atlas and refreshes the alliance channel if
 * membership changed. Only after that does it add the screen and call Setup. Tab clicks store the
 * static selectedTab and call InitializeTab, which picks a list protocol for jitContent; later
 * events mostly call RefreshCells or RefreshBadges against that protocol. OnChatConnected records
 * how the alliance channel changed, and OnChannelInitialized reads that status to decide whether
 * to warn the player and rebuild through RebuildAllianceChannel.
 */
using DataModel;
using Chat;
using DataModelImplements;
using Daughters;
using Sisters;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChatTop : UISceneNode
{
    /// <summary>
    /// Set by OnChatConnected, read by OnChannelInitialized, and reset to NoChange by Setup and
    /// RebuildAllianceChannel.
    /// </summary>
    private enum AllianceChannelStatus
    {
        NoChange,
        Left,
        Joined,
        Moved,
    }

    /// <summary>
    /// Counts outstanding async steps: each started step raises required and its callback raises
    /// done. Both start at zero, so isDone reads true until Process raises required. With an
    /// alliance whose emblem atlas is not reserved, required ends at 2 and done reaches 2 after
    /// both the alliance fetch and the atlas load return.
    /// </summary>
    public class PreloadCommand : ILoadingIndicatorCommand
    {
        private int required = 0;
        private int done = 0;

        public bool isDone { get { return done == required; } }
        public void Process()
        {
            var allianceChannelId = ChatManager.Instance.GetChatChannelId(ChatType.alliance);
            required++;
            // The cache is cleared first so GetAllianceInfo fetches current membership instead of
            // a stored result.
            Model.Instance.D.AllianceService.ClearAllianceCache();
            Model.Instance.D.AllianceService.GetAllianceInfo((alliance, memberList) => {
                if (alliance != null && !ResourceManager.ReserveIfContains("Prefabs/Atlas/ui-EmblemAtlas"))
                {
                    required++;
                    ResourceManager.AddLoadRequest<GameObject>(
                        "Prefabs/Atlas/ui-EmblemAtlas", PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange,
                        (type, name) => { done++; }
                    );
                }
                // && binds tighter than ||, so these are three separate cases. A refresh happens
                // when there is an alliance but no channel id, a channel id but no alliance, or
                // both but the id differs from the service's alliance channel id.
                if (alliance != null && string.IsNullOrEmpty(allianceChannelId) || // joined alliance
                    alliance == null && !string.IsNullOrEmpty(allianceChannelId) || // left alliance
                    alliance != null && !string.IsNullOrEmpty(allianceChannelId) && allianceChannelId != Model.Instance.D.ChatService.KMSAllianceChannelId) // moved alliance
                {
                    ChatManager.Instance.RefreshChannel(ChatType.alliance);
                }
                // Counts the alliance fetch itself; the atlas load, if started, still has to
                // finish before isDone holds.
                done++;
            });
        }
    }

    [SerializeField] private ChatTab tab;
    [SerializeField] private UIJITContent jitContent;
    [SerializeField] private GameObject listRoot;
    [SerializeField] private UIInputAOE talkInput;
    [SerializeField] private GameObject refreshButton;
    [SerializeField] private GameObject changeChannelButton;
    [SerializeField] private GameObject talkButton;
    [SerializeField] private GameObject friendBattleButton;
    [SerializeField] private GameObject noAllianceArea;
    [SerializeField] private UIButtonAOE searchAllianceButton;
    [SerializeField] private UIButtonAOE establishAllianceButton;
    [SerializeField] private AllianceChatOnline onlineArea;
    [SerializeField] private BadgeCtrl unreadAllianceBadge;
    [SerializeField] private BadgeCtrl invitationFriendBattleBadge;

    private string inputText;
    private ChatMessage lastTalk = null;
    private bool debugCommentFlg = false;
    private GameObject emptyNotification = null;
    /// <summary>
    /// Static, so the last chosen tab outlives this instance and is selected again the next time
    /// the screen opens.
    /// </summary>
    private static ChatTab.TabType selectedTab = ChatTab.TabType.WorldChat;
    private AllianceChannelStatus allianceChannelStatus = AllianceChannelStatus.NoChange;

    public static void Show()
    {
        // The screen is only added once the preload command finishes, so Setup runs with fresh
        // alliance data.
        UISceneManager.Instance.ProcessLoadingIndicatorCommand(new PreloadCommand(), () => {
            UISceneManager.Instance.AddScreen("Prefabs/Chat/ChatTop", new TransitionBottom(),
            CategoryEnum.Chat, (go) => {
                var instance = go.GetComponent<ChatTop>();
                instance.Setup();
            });
        }, true);
    }

    public override string Name
    {
        get
        {
            return base.Name;
        }
        set
        {
            base.Name = value;
        }
    }

    public override UISceneAttributes Attributes
    {
        get { return UISceneAttributes.ButtonClose | UISceneAttributes.ResourcesUI | UISceneAttributes.WeakHeader | UISceneAttributes.WeakFrame | UISceneAttributes.SubRoot | UISceneAttributes.NonLocalizeHeader | UISceneAttributes.SkipSleep; }
    }

    /// <summary>
    /// Used by InitializeTab to choose between the alliance controls and the no-alliance area.
    /// </summary>
    private bool JoinedAlliance
    {
        get { return Model.Instance.D.AllianceService.MyAlliance != null; }
    }

    protected override void Awake()
    {
        base.Awake();

        tab.WorldChatTabClicked = OnWorldChatTabClicked;
        tab.AllianceChatTabClicked = OnAllianceChatTabClicked;
        tab.FriendBattleTabClicked = OnFriendBattleTabClicked;

        // Keeps typed input within the same length limit that OnTalkSubmit later checks through
        // GetTextingStatus.
        talkInput.CharactorLimitAOE = Model.Instance.D.TextService.GetMaxTextLength(DataModel.TextType.KMS_CHAT_COMMENT);
    }

    protected override void OnActive()
    {
        base.OnActive();
        tab.Select(selectedTab);
    }

    protected override void OnHidden()
    {
        base.OnHidden();
        tab.Reset();
    }

    public override void OnBackKey()
    {
        // When ForceCancel returns true, the back key is spent on that cancel and the base back
        // handling is skipped.
        if (FriendBattleMatchingLoading.ForceCancel())
        {
            return;
        }

        base.OnBackKey();
    }

    private void OnEnable()
    {
        // Every handler added here is removed in OnDisable, so an inactive screen gets no chat
        // events.
        ChatManager.Instance.OnConnectSucceeded += OnChatConnected;
        ChatManager.Instance.OnDisconnected += OnChatDisconnected;
        ChatManager.Instance.OnServerErrorOccurred += OnChatDisconnected;
        ChatManager.Instance.OnMaintenance += OnChatDisconnected;
        ChatManager.Instance.OnReceivedTalks += OnReceivedTalks;
        ChatManager.Instance.OnSendTalkSucceeded += OnSentTalk;
        ChatManager.Instance.OnSendTalkFailed += OnFailedSentTalk;
        ChatManager.Instance.OnChannelInitialized += OnChannelInitialized;
        ChatManager.Instance.OnMarkedLastTalkRead += OnMarkedChannelRead;
        ChatManager.Instance.OnChatUserInfoUpdated += OnChatUserInfoUpdated;
        ChatManager.Instance.OnChatUserLeftChannel += OnChatUserLeftChannel;
    }

    private void OnDisable()
    {
        // Only unsubscribes while the manager instance is still alive.
        if (ChatManager.IsInstanceAlive)
        {
            ChatManager.Instance.OnConnectSucceeded -= OnChatConnected;
            ChatManager.Instance.OnDisconnected -= OnChatDisconnected;
            ChatManager.Instance.OnServerErrorOccurred -= OnChatDisconnected;
            ChatManager.Instance.OnMaintenance -= OnChatDisconnected;
            ChatManager.Instance.OnReceivedTalks -= OnReceivedTalks;
            ChatManager.Instance.OnSendTalkSucceeded -= OnSentTalk;
            ChatManager.Instance.OnSendTalkFailed -= OnFailedSentTalk;
            ChatManager.Instance.OnChannelInitialized -= OnChannelInitialized;
            ChatManager.Instance.OnMarkedLastTalkRead -= OnMarkedChannelRead;
            ChatManager.Instance.OnChatUserInfoUpdated -= OnChatUserInfoUpdated;
            ChatManager.Instance.OnChatUserLeftChannel -= OnChatUserLeftChannel;
        }
    }

    public void Setup()
    {
        // Clears any status left from an earlier visit before the tab rebuild.
        allianceChannelStatus = AllianceChannelStatus.NoChange;
        tab.Select(selectedTab);
    }

    public void OnChangeChannelClicked()
    {
        // Channel switching applies only to world chat; the current world channel number, which
        // falls back to 1, is passed on.
        if (selectedTab != ChatTab.TabType.WorldChat)
        {
            return;
        }
        ChatChannelChange.Show((int)GetChatChannelNumber(ChatType.world), null);
    }

    public void OnRefreshClicked()
    {
        RefreshCells();
    }

    public void OnAllianceSearch()
    {
        // Without an embassy the player gets an explanatory dialog instead of the scout board; the
        // buttons are dimmed for the same case in InitializeTab.
        if (!Model.Instance.D.AllianceService.HasEmbassy())
        {
            UICommonDialog.Show(
                    DMUtility.GetDicMappedString("CHAT_DIALOG_ALLIANCE_NOT_AFFILIATION_SEARCH"),
                    UICommonDialog.ButtonStyle.Positive,
                    DMUtility.GetDicMappedString("CHAT_DIALOG_ALLIANCE_NOT_AFFILIATION_SEARCH_OK")
                );
            return;
        }

        BasicAllianceListUI.ShowAllianceScoutBoard();
    }

    public void OnAllianceEstablish()
    {
        // Same embassy rule as OnAllianceSearch, here gating the establish dialog.
        if (!Model.Instance.D.AllianceService.HasEmbassy())
        {
            UICommonDialog.Show(
                    DMUtility.GetDicMappedString("CHAT_DIALOG_ALLIANCE_NOT_AFFILIATION_ESTABLISH"),
                    UICommonDialog.ButtonStyle.Positive,
                    DMUtility.GetDicMappedString("CHAT_DIALOG_ALLIANCE_NOT_AFFILIATION_ESTABLISH_OK")
                );
            return;
        }
        AllianceEstablishDialog.Show();
    }

    public void OnTalkButtonClicked()
    {
        talkInput.gameObject.SetActive(true);
        // Restores the draft kept in inputText, so text typed before deselecting comes back.
        talkInput.value = inputText;
        talkInput.isSelected = true;
    }

    public void OnTalkInputChange()
    {
        // 空文字列をテキストフィールドに入力した時、talkInputが非活性状態になり、
        // その時OnTalkInputChangeが呼び出されてnullアクセス。
        if (talkInput.isSelected)
        {
            inputText = talkInput.value;
        }
    }

    public void OnTalkInputDeselect()
    {
        talkInput.gameObject.SetActive(false);
    }

    public void OnTalkSubmit()
    {
        var type = ChatTab.GetChatType(selectedTab);
        // A tab that maps to no chat type cannot send, so the attempt is only logged.
        if (type == null)
        {
            Debug.LogError(string.Format("can't submit in this tab. selectedTab={0}", selectedTab));
            return;
        }

        var comment = Model.Instance.D.TextService.GetTextingStatus(talkInput.value, DataModel.TextType.KMS_CHAT_COMMENT);
        // Too-short text is dropped with no dialog.
        if (comment.Status == TextStatus.SHORT)
        {
            return;
        }

        var text = comment.FinalText;

        // Blocks resending the same final text too soon. For example, if the same text went out 4
        // clock units ago and CHAT_REDRAFT_TIME is 10, then 4 < 10 and the dialog shows. After 10
        // or more units the send goes through.
        if (lastTalk != null && lastTalk.Message == text && G.Clock.Now - lastTalk.SentAt < Model.Instance.D.Constant.CHAT_REDRAFT_TIME)
        {
            UICommonDialog.Show(
                    Model.Instance.D.UIDicMapping.Get("CHAT_ERROR_DIALOG_CONSECUTIVE_PITCHING"),
                    UICommonDialog.ButtonStyle.Positive,
                    Model.Instance.D.UIDicMapping.Get("CHAT_ERROR_DIALOG_CONSECUTIVE_PITCHING_OK")
                );
            return;
        }

        ChatManager.Instance.Talk(type.Value, text);
    }

    public void OnFriendBattleButtonClicked()
    {
        // The button is only shown when an alliance is joined, and a one-member alliance has
        // nobody to invite.
        if (Model.Instance.D.AllianceService.MyAlliance.MemberCount <= 1)
        {
            UICommonDialog.Show(
                    DMUtility.GetDicMappedString("CHAT_FRIEND_BATTLE_ERROR_DIALOG_ALLIANCE_ONE_PERSON"),
                    UICommonDialog.ButtonStyle.Positive,
                    DMUtility.GetDicMappedString("CHAT_FRIEND_BATTLE_ERROR_DIALOG_ALLIANCE_ONE_PERSON_OK")
                );
            return;
        }

        FriendBattleInviteDialog.RefreshCheckStartInvite(string.Empty);
    }

    /// <summary>
    /// Rebuilds the whole tab: title, control visibility, list protocol, empty notice, read mark
    /// and badges. It must run after selectedTab is set.
    /// </summary>
    private void InitializeTab()
    {
        SetTitle();

        switch (selectedTab)
        {
            case ChatTab.TabType.WorldChat:
                onlineArea.gameObject.SetActive(false);
                noAllianceArea.SetActive(false);
                refreshButton.SetActive(true);
                talkButton.SetActive(true);
                changeChannelButton.SetActive(true);
                friendBattleButton.SetActive(false);
                break;

            case ChatTab.TabType.AllianceChat:
                onlineArea.gameObject.SetActive(JoinedAlliance);
                noAllianceArea.SetActive(!JoinedAlliance);
                refreshButton.SetActive(JoinedAlliance);
                talkButton.SetActive(JoinedAlliance);
                changeChannelButton.SetActive(false);
                friendBattleButton.SetActive(JoinedAlliance);
                break;

            case ChatTab.TabType.FriendBattle:
                onlineArea.gameObject.SetActive(false);
                noAllianceArea.SetActive(!JoinedAlliance);
                refreshButton.SetActive(false);
                talkButton.SetActive(false);
                changeChannelButton.SetActive(false);
                friendBattleButton.SetActive(false);
                break;
        }

        // activeInHierarchy is used, so the online area is set up only when it is actually
        // visible, which is the alliance tab with an alliance.
        if (onlineArea.gameObject.activeInHierarchy)
        {
            onlineArea.Setup(Model.Instance.D.AllianceService.MyAlliance);
            onlineArea.UpdateOnlineCount();
        }

        // No-alliance state: badges and list are cleared and proto is set to null, so RefreshCells
        // does nothing until a later InitializeTab builds a protocol.
        if (noAllianceArea.activeInHierarchy)
        {
            unreadAllianceBadge.Value = 0;
            invitationFriendBattleBadge.Value = 0;
            UnspawnEmptyNotification();
            jitContent.Empty();
            jitContent.proto = null;

            // Buttons stay clickable but dimmed without an embassy; their handlers show the
            // explanation.
            if (!Model.Instance.D.AllianceService.HasEmbassy())
            {
                searchAllianceButton.SetBrightnessImmediate(false);
                establishAllianceButton.SetBrightnessImmediate(false);
            }
            else
            {
                searchAllianceButton.SetBrightnessImmediate(true);
                establishAllianceButton.SetBrightnessImmediate(true);
            }
            return;
        }

        jitContent.Empty();

        if (selectedTab == ChatTab.TabType.FriendBattle)
        {
            jitContent.proto = new ChatFriendBattleListProtocol(listRoot);
        }
        else
        {
            jitContent.proto = new ChatListProtocol(listRoot, selectedTab);
        }

        // Only a non-empty list is marked read. An empty one shows the shared empty-list notice
        // instead.
        if (jitContent.proto.Len > 0)
        {
            UnspawnEmptyNotification();
            jitContent.Populate();
            MarkSelectedTabRead();
        }
        else
        {
            SpawnEmptyNotification();
        }

        RefreshBadges();
    }

    /// <summary>
    /// Reports the newest normal message of the selected tab's channel as read. It returns early
    /// for tabs with no chat type, unknown channels, and channels without read management.
    /// </summary>
    private void MarkSelectedTabRead()
    {
        var type = ChatTab.GetChatType(selectedTab);
        if (type == null)
        {
            return;
        }
        var channelId = ChatManager.Instance.GetChatChannelId((ChatType)type);
        var channel = ChatManager.Instance.GetChannel(channelId);
        if (channel == null || !channel.IsReadManaged)
        {
            return;
        }

        // -1 means no normal message was found, so nothing is reported.
        long lastTalkId = -1;
        var talkList = ChatManager.Instance.GetTalkList((ChatType)type);
        for (int i = talkList.Count - 1; i >= 0; i--) // チャンネル加入時のメッセージは除いて取得する。
        {
            // Message ids are parsed as long; the loop stops at the first match from the end,
            // which is the newest one.
            if (talkList[i] is NormalMessage) { lastTalkId = long.Parse(talkList[i].MessageId); break; }
        }

        if (lastTalkId != -1)
        {
            ChatManager.Instance.MarkLastReadTalk(channelId, lastTalkId);
        }
    }

    /// <summary>
    /// Prefers the live channel's number. When the channel is unknown, world falls back to 1 and
    /// any other type to 0. OnChatConnected relies on 0 to mean no alliance channel.
    /// </summary>
    private long GetChatChannelNumber(ChatType type)
    {
        ChatChannelInfo channel = ChatManager.Instance.GetChannel(ChatManager.Instance.GetChatChannelId(type));
        if (channel != null)
        {
            return channel.ChannelNumber;
        }
        if (type == ChatType.world)
        {
            return 1;
        }
        return 0;
    }

    private void SetTitle()
    {
        switch (selectedTab)
        {
            case ChatTab.TabType.WorldChat:
                Name = string.Format(Model.Instance.D.UIDicMapping.Get("CHAT_CHANNEL_TITLE"), GetChatChannelNumber(ChatType.world));
                break;

            case ChatTab.TabType.AllianceChat:
                Name = Model.Instance.D.UIDicMapping.Get("CHAT_ALLIANCE_TITLE");
                break;

            case ChatTab.TabType.FriendBattle:
                Name = Model.Instance.D.UIDicMapping.Get("CHAT_FRIEND_BATTLE_TITLE");
                break;

            default:
                Name = String.Empty;
                break;
        }
    }

    /// <summary>
    /// The notice is spawned once and reused. Later calls only reactivate it, and the position and
    /// text are set only on first spawn.
    /// </summary>
    private void SpawnEmptyNotification()
    {
        if (emptyNotification != null)
        {
            emptyNotification.SetActive(true);
            return;
        }

        emptyNotification = ResourceManager.Spawn("Prefabs/Common/UI/EmptyListNotification", transform, CategoryEnum.Chat, true);
        var notification = emptyNotification.GetComponent<EmptyListNotification>();
        notification.AdjustPositionAndDepth(listRoot.transform.parent.GetComponent<UIPanelMod>(), Model.Instance.D.UIDicMapping.Get("CHAT_CHANNEL_BLANK"), true);
    }

    private void UnspawnEmptyNotification()
    {
        if (emptyNotification != null)
        {
            emptyNotification.SetActive(false);
        }
    }

    private void OnWorldChatTabClicked()
    {
        selectedTab = ChatTab.TabType.WorldChat;
        InitializeTab();
    }

    private void OnAllianceChatTabClicked()
    {
        selectedTab = ChatTab.TabType.AllianceChat;
        InitializeTab();
    }

    private void OnFriendBattleTabClicked()
    {
        selectedTab = ChatTab.TabType.FriendBattle;

        UISceneManager.StartIndicator(true);
        // The friend battle list is built only after results are refreshed, with the indicator
        // covering the wait.
        Model.Instance.D.FriendBattleService.RefreshFriendBattleResults(() => {
            UISceneManager.StopIndicator();
            InitializeTab();
        });
    }

    /// <summary>
    /// Both badges track the alliance channel: unread talk count and pending friend battle
    /// invitation count.
    /// </summary>
    private void RefreshBadges()
    {
        unreadAllianceBadge.Value = ChatManager.Instance.GetUnreadTalkCount(ChatType.alliance);
        invitationFriendBattleBadge.Value = ChatManager.Instance.GetActivityCount(ChatType.alliance, ChatActivityType.FriendBattleInvitation);
    }

    /// <summary>
    /// Repopulates cells from the current protocol without building a new one, so it follows tab
    /// changes only after InitializeTab has run.
    /// </summary>
    private void RefreshCells()
    {
        jitContent.Empty();

        if (jitContent.proto != null)
        {
            if (jitContent.proto.Len <= 0)
            {
                SpawnEmptyNotification();
            }
            else
            {
                UnspawnEmptyNotification();
                jitContent.Populate();
            }
        }
    }

    private void OnReceivedTalks(List<string> channelIds)
    {
        var selectedType = ChatTab.GetChatType(selectedTab);
        // Flags are collected over the whole batch, so the list and badges refresh at most once
        // per event.
        bool shouldRefreshList = false, shouldRefreshBadge = false;

        foreach (var channelId in channelIds)
        {
            var type = ChatManager.Instance.GetChatType(channelId);
            if (type == null) { continue; }

            if (type == selectedType)
            {
                shouldRefreshList = true;
            }

            if (type == ChatType.alliance)
            {
                shouldRefreshBadge = true;
            }
        }

        if (shouldRefreshList)
        {
            RefreshCells();
        }

        // On the alliance tab the list refresh covers the alliance channel, so badges are
        // refreshed only on other tabs.
        if (selectedTab != ChatTab.TabType.AllianceChat && shouldRefreshBadge)
        {
            RefreshBadges();
        }

        MarkSelectedTabRead();
    }

    /// <summary>
    /// Compares the player's alliance ID with the alliance chat channel number (0 when either is
    /// absent) to classify the change. Equal values, including 0 and 0, give NoChange. An ID of 42
    /// with channel 0 gives Left. Channel 7 with no alliance gives Joined. Two different non-zero
    /// values, such as 42 and 7, give Moved.
    /// </summary>
    private void OnChatConnected()
    {
        long privateAllianceId = 0L;
        var privateAlliance = Model.Instance.D.AllianceService.MyAlliance;
        if (privateAlliance != null)
        {
            privateAllianceId = privateAlliance.ID;
        }
        long allianceChatChannelNumber = GetChatChannelNumber(ChatType.alliance);

        if (privateAllianceId == allianceChatChannelNumber)
        {
            allianceChannelStatus = AllianceChannelStatus.NoChange;
            return;
        }

        if (privateAllianceId > 0 && allianceChatChannelNumber == 0)
        {
            allianceChannelStatus = AllianceChannelStatus.Left;
            // Passes a null id, so OnChannelInitialized reaches its Left check whenever that id
            // maps to neither the world nor the alliance type.
            OnChannelInitialized(null);
            return;
        }

        if (allianceChatChannelNumber > 0 && privateAllianceId == 0)
        {
            allianceChannelStatus = AllianceChannelStatus.Joined;
            return;
        }

        allianceChannelStatus = AllianceChannelStatus.Moved; // moved
    }

    private void OnChatDisconnected()
    {
        RefreshCells();
    }

    /// <summary>
    /// lastTalk feeds the duplicate-send check in OnTalkSubmit, and the draft is cleared so the
    /// next input starts empty.
    /// </summary>
    private void OnSentTalk(ChatMessage talk)
    {
        lastTalk = talk;
        inputText = String.Empty;

        RefreshCells();
        MarkSelectedTabRead();
    }

    private void OnFailedSentTalk(TalkFailedReason reason)
    {
        // Sending fails this way when the alliance membership changed on the server. Any matching
        // in progress is cancelled, and the alliance data is rebuilt after the dialog.
        if (selectedTab == ChatTab.TabType.AllianceChat &&
            (reason == TalkFailedReason.NotJoinChannel || reason == TalkFailedReason.ClosedChannel))
        {
            FriendBattleMatchingLoading.ForceCancel();
            UICommonDialog.Show(
                    Model.Instance.D.UIDicMapping.Get("CHAT_ERROR_DIALOG_ALLIANCE_NOT_AFFILIATION"),
                    UICommonDialog.ButtonStyle.Positive,
                    Model.Instance.D.UIDicMapping.Get("CHAT_ERROR_DIALOG_ALLIANCE_NOT_AFFILIATION_OK"),
                    (selected) => {
                        RebuildAllianceChannel();
                    }
                );
            return;
        }

        UICommonDialog.Show(
                Model.Instance.D.UIDicMapping.Get("CHAT_ERROR_DIALOG_COMMENT_FAILURE"),
                UICommonDialog.ButtonStyle.Positive,
                Model.Instance.D.UIDicMapping.Get("CHAT_ERROR_DIALOG_COMMENT_FAILURE_OK"),
                (selected) => {
                    RefreshCells();
                }
            );
    }

    /// <summary>
    /// World channel init on the world tab rebuilds the tab. Alliance channel init acts on
    /// allianceChannelStatus. Any other id shows the Left dialog when that status is set, and
    /// otherwise rebuilds the tab.
    /// </summary>
    private void OnChannelInitialized(string channelId)
    {
        if (IsWorldChannel(channelId) && selectedTab == ChatTab.TabType.WorldChat)
        {
            InitializeTab();
            return;
        }
      
        if (IsAllianceChannel(channelId))
        {
            switch (allianceChannelStatus)
            {
                case AllianceChannelStatus.Joined:
                    UICommonDialog.Show(
                            Model.Instance.D.UIDicMapping.Get("CHAT_ALLIANCE_DIALOG_AFFILIATION_WAS"),
                            UICommonDialog.ButtonStyle.Positive,
                            Model.Instance.D.UIDicMapping.Get("CHAT_ALLIANCE_DIALOG_AFFILIATION_WAS_OK"),
                            (selected) => { RebuildAllianceChannel(); }
                        );
                    break;
                case AllianceChannelStatus.Moved:
                    FriendBattleMatchingLoading.ForceCancel();
                    UICommonDialog.Show(
                            Model.Instance.D.UIDicMapping.Get("CHAT_ALLIANCE_DIALOG_ALLIANCE_CHANGED"),
                            UICommonDialog.ButtonStyle.Positive,
                            Model.Instance.D.UIDicMapping.Get("CHAT_ALLIANCE_DIALOG_ALLIANCE_CHANGED_OK"),
                            (selected) => { RebuildAllianceChannel(); }
                        );
                    break;
                case AllianceChannelStatus.NoChange:
                    // The world tab shows nothing from the alliance channel except the badges.
                    if (selectedTab != ChatTab.TabType.WorldChat)
                    {
                        InitializeTab();
                    }
                    else
                    {
                        RefreshBadges();
                    }
                    break;
            }
            return;
        }
        
        if (allianceChannelStatus == AllianceChannelStatus.Left)
        {
            FriendBattleMatchingLoading.ForceCancel();
            UICommonDialog.Show(
                    Model.Instance.D.UIDicMapping.Get("CHAT_ERROR_DIALOG_ALLIANCE_NOT_AFFILIATION"),
                    UICommonDialog.ButtonStyle.Positive,
                    Model.Instance.D.UIDicMapping.Get("CHAT_ERROR_DIALOG_ALLIANCE_NOT_AFFILIATION_OK"),
                    (selected) => { RebuildAllianceChannel(); }
                );
            return;
        }

        InitializeTab();
    }

    private void OnMarkedChannelRead(string channelId, long lastTalkId)
    {
        // An empty id or the alliance channel can change the alliance unread count shown on the
        // badge.
        if (string.IsNullOrEmpty(channelId) || IsAllianceChannel(channelId))
        {
            RefreshBadges();
        }
    }

    private void OnChatUserInfoUpdated(List<string> userIds)
    {
        // The cast yields null unless the friend battle list is shown, so only that list rebuilds
        // its activity data.
        var proto = jitContent.proto as ChatFriendBattleListProtocol;
        if (proto != null)
        {
            proto.RefreshActivityList();
        }
        RefreshBadges();

        // User info only appears in the alliance and friend battle lists, so the world list is
        // left as it is.
        if (selectedTab != ChatTab.TabType.WorldChat)
        {
            RefreshCells();
        }
    }

    private void OnChatUserLeftChannel(string channelId, List<string> userIds)
    {
        var proto = jitContent.proto as ChatFriendBattleListProtocol;
        if (proto != null)
        {
            proto.RefreshActivityList();
        }
        RefreshBadges();

        if (IsAllianceChannel(channelId) && selectedTab != ChatTab.TabType.WorldChat)
        {
            RefreshCells();
        }
    }

    /// <summary>
    /// Refetches alliance data and resets the status to NoChange, then refreshes the current tab.
    /// If an alliance exists and the emblem atlas is not yet reserved, the refresh waits for the
    /// atlas load so emblems can draw.
    /// </summary>
    private void RebuildAllianceChannel()
    {
        UISceneManager.StartIndicator(true);
        Model.Instance.D.AllianceService.ClearAllianceCache();
        Model.Instance.D.AllianceService.GetAllianceInfo((alliance, memberList) =>
        {
            UISceneManager.StopIndicator();
            allianceChannelStatus = AllianceChannelStatus.NoChange;
            if (alliance != null && !ResourceManager.ReserveIfContains("Prefabs/Atlas/ui-EmblemAtlas"))
            {
                ResourceManager.AddLoadRequest<GameObject>(
                    "Prefabs/Atlas/ui-EmblemAtlas", PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange,
                    (type, name) => {
                        // Same refresh rule as below: rebuild unless on the world tab, where only
                        // badges change.
                        if (selectedTab != ChatTab.TabType.WorldChat)
                        {
                            InitializeTab();
                        }
                        else
                        {
                            RefreshBadges();
                        }
                    }
                );
                return;
            }

            if (selectedTab != ChatTab.TabType.WorldChat)
            {
                InitializeTab();
            }
            else
            {
                RefreshBadges();
            }
        });
    }

    private bool IsWorldChannel(string channelId)
    {
        return ChatManager.Instance.GetChatType(channelId) == ChatType.world;
    }

    private bool IsAllianceChannel(string channelId)
    {
        return ChatManager.Instance.GetChatType(channelId) == ChatType.alliance;
    }
}
