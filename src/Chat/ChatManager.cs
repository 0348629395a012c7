/*
 * Runs game chat as one persistent Unity component that connects to a messaging service once the
 * player's chat service is ready. It records which server channel ID belongs to each chat type and
 * keeps three helper stores (context, channel and user) in step with server events. Each frame,
 * Update retries the connection after a timed wait while disconnected, and drains a queue of
 * received-message tasks one at a time. Connecting runs as a chain: authorization fills the
 * channel map, the connect step subscribes to service events, and nested callbacks then load each
 * channel's read state, users and talks before raising OnChannelInitialized. Every error goes
 * through HandleMessagingError, which chooses between terminating, posting maintenance, or a
 * disconnect that later retries.
 */
using DataModel;
using Jackpot.Messaging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Sisters;
using UnityEngine;

namespace Chat
{
  public class ChatManager : MonoBehaviour
  {
    /// <summary>
    /// Guards only the lazy creation in Instance; per-instance state uses stateLock and
    /// receiveMessageTaskLock, declared at the end of the class.
    /// </summary>
    private static object lockObject = new object();
    private static ChatManager instance = null;

    /// <summary>
    /// Moves Disconnected -&gt; Connecting (Initialize or UpdateChatConnection) -&gt; Connected
    /// (OnChatConnectSucceeded), and returns to Disconnected only inside Disconnect.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    private ConnectState cmState = ConnectState.Disconnected;
    /// <summary>
    /// Filled in ChatAuthroized and RefreshChannel from the chat service; lookups by channel ID
    /// scan the values, and the first match wins.
    /// </summary>
    private Dictionary<ChatType, string> chatChannelIds = new Dictionary<ChatType, string>();
    /// <summary>
    /// These flags make each local notice appear once per episode: disconnect and maintenance
    /// notices clear their flag after showing, and a successful connect sets all three again.
    /// showConnectInfo starts false, so the first connect after Initialize posts no connecting
    /// notice, but later reconnects do.
    /// </summary>
    private bool showConnectInfo = false;
    private bool showDisconnectInfo;
    private bool showMantenanceInfo;
    /// <summary>
    /// Seconds spent in Disconnected, compared with ChatConfig.ReconnectTimeInterval before a
    /// retry; Disconnect and a successful connect reset it to zero.
    /// </summary>
    private float reconnectTime;
    private ChatContext chatContext;
    private ChatChannel chatChannel;
    private ChatUser chatUser;

    /// <summary>
    /// Raised with a channel ID when that channel's load chain ends (in success or in most
    /// failures), or with null when no channel could be set up.
    /// </summary>
    public event DelegateChannelInitialized OnChannelInitialized;

    public event DelegateReceivedTalks OnReceivedTalks;

    public event DelegateDisconnected OnDisconnected;

    public event DelegateServerErrorOccurred OnServerErrorOccurred;

    public event DelegateInMaintenance OnMaintenance;

    public event DelegateConnectSucceeded OnConnectSucceeded;

    public event DelegateTalkSucceeded OnSendTalkSucceeded;

    public event DelegateTalkFailed OnSendTalkFailed;

    public event DelegateChatUserInfoUpdated OnChatUserInfoUpdated;

    public event DelegateChatUserEnteredChannel OnChatUserEnteredChannel;

    public event DelegateChatUserLeftChannel OnChatUserLeftChannel;

    /// <summary>
    /// Receives null as the channel ID when the mark could not be made.
    /// </summary>
    public event DelegateMarkLastTalkRead OnMarkedLastTalkRead;

    /// <summary>
    /// Only reports whether the singleton exists; unlike Instance it never creates one.
    /// </summary>
    public static bool IsInstanceAlive
    {
      get
      {
        return ChatManager.instance != null;
      }
    }

    public bool IsInitialized { get; private set; }

    public bool IsOnline
    {
      get
      {
        return this.cmState == ConnectState.Connected;
      }
    }

    /// <summary>
    /// Example: with an interval of 5, a retry becomes possible once the Disconnected frames add up
    /// to at least 5 seconds.
    /// </summary>
    private bool reconnectAvailable
    {
      get
      {
        return this.reconnectTime >= ChatConfig.ReconnectTimeInterval;
      }
    }

    public ChatContext ChatContextCtrl
    {
      get
      {
        return this.chatContext;
      }
    }

    public ChatChannel ChatChannelCtrl
    {
      get
      {
        return this.chatChannel;
      }
    }

    public ChatUser ChatUserCtrl
    {
      get
      {
        return this.chatUser;
      }
    }

    /// <summary>
    /// First looks for a scene object named "ChatManager" and takes its component, otherwise
    /// creates that object with the component. AddComponent runs Awake at once, so the helper
    /// stores exist before this returns.
    /// </summary>
    public static ChatManager Instance
    {
      get
      {
        lock (ChatManager.lockObject)
        {
          if (ChatManager.instance == null)
          {
            GameObject gameObject = GameObject.Find("ChatManager");
            if (gameObject == null)
            {
              gameObject = new GameObject();
              gameObject.name = "ChatManager";
              ChatManager.instance = gameObject.AddComponent<ChatManager>();
            }
            else
              ChatManager.instance = gameObject.GetComponent<ChatManager>();
          }
          return ChatManager.instance;
        }
      }
    }

    /// <summary>
    /// Terminates with subscriber delegates cleared, destroys the object and clears the static, so
    /// the next Instance access builds a fresh manager.
    /// </summary>
    public static void CleanOnReboot()
    {
      if (ChatManager.instance == null)
        return;
      ChatManager.instance.Terminate(true);
      UnityEngine.Object.Destroy(ChatManager.instance.gameObject);
      ChatManager.instance = null;
    }

    private void Awake()
    {
      // Keeps the connection and its stores alive across scene loads.
      UnityEngine.Object.DontDestroyOnLoad(this.gameObject);
      this.chatContext = new ChatContext(this);
      this.chatChannel = new ChatChannel(this);
      this.chatUser = new ChatUser(this);
    }

    private void OnDestroy()
    {
    }

    private void OnApplicationQuit()
    {
      this.Terminate(true);
    }

    /// <summary>
    /// Does nothing until Initialize. Losing network reachability while online forces a disconnect,
    /// and an open reboot dialog terminates entirely. Otherwise it retries the connection, advances
    /// the retry timer and steps the task queue. Because UpdateChatConnection runs before
    /// UpdateRetryTime, the retry check sees the total up to the previous frame.
    /// </summary>
    private void Update()
    {
      if (!this.IsInitialized)
        return;
      if (Application.internetReachability == NetworkReachability.NotReachable && this.IsOnline)
      {
        this.ChatDisconnect();
      }
      else
      {
        if (Game.IsOpenedRebootDialog)
        {
          this.Terminate(true);
        }
        else
        {
          this.UpdateChatConnection();
          this.UpdateRetryTime();
          this.CheckReceiveTalkTask();
        }
      }
    }

    /// <summary>
    /// Throws unless the player model and its chat service exist, and ignores repeat calls. With no
    /// chat error it goes straight to authorization, without the ChatLogin call that reconnects
    /// use. A maintenance error posts maintenance. Any other error returns with the state still
    /// Disconnected, so Update's timer will later try ChatLogin.
    /// </summary>
    public void Initialize()
    {
      if (Model.Instance == null || Model.Instance.D == null || Model.Instance.D.ChatService == null)
        throw new UnityException("Please initialize ChatMananger after Player Login");
      if (this.IsInitialized)
        return;
      this.IsInitialized = true;
      this.showConnectInfo = false;
      this.showDisconnectInfo = true;
      this.showMantenanceInfo = true;
      IChatService chatService = Model.Instance.D.ChatService;
      if (!chatService.HasChatError)
      {
        this.cmState = ConnectState.Connecting;
        this.ChatAuthroized();
      }
      else
      {
        ErrorCode? chatErrorCodeEnum = chatService.KMSChatErrorCodeEnum;
        // Returns unless the error code is present and equals CHAT_MAINTENANCE.
        if (chatErrorCodeEnum.GetValueOrDefault() != ErrorCode.CHAT_MAINTENANCE || !chatErrorCodeEnum.HasValue)
          return;
        this.ChatMaintenance();
      }
    }

    /// <summary>
    /// Clearing IsInitialized stops Update from reconnecting. The notice flags are set before
    /// ChatDisconnect, so the disconnect notice is posted to each known channel and OnDisconnected
    /// fires before the delegates are cleared.
    /// </summary>
    public void Terminate(bool clearDelegates = true)
    {
      this.IsInitialized = false;
      this.showConnectInfo = false;
      this.showDisconnectInfo = true;
      this.showMantenanceInfo = true;
      this.ChatDisconnect();
      if (!clearDelegates)
        return;
      this.ClearChatCallbacks();
    }

    /// <summary>
    /// Null or empty IDs are false; otherwise the ID must be a current value in the channel map.
    /// </summary>
    public bool IsValidChannelId(string channelId)
    {
      if (string.IsNullOrEmpty(channelId))
        return false;
      return this.chatChannelIds.ContainsValue(channelId);
    }

    /// <summary>
    /// Quietly dropped when offline, when the message is empty or when the type has no channel. The
    /// outcome arrives through OnTalkSucceeded or OnTalkFailed.
    /// </summary>
    public void Talk(ChatType type, string message)
    {
      if (!this.IsOnline || string.IsNullOrEmpty(message) || !this.chatChannelIds.ContainsKey(type))
        return;
      SendMessageContext.Talk(this.chatChannelIds[type], message, new TalkFinishedDelegate(this.OnTalkSucceeded), new SendMessageFailedDelegate(this.OnTalkFailed)).Execute();
    }

    /// <summary>
    /// Rebuilds one chat type's channel. The old ID is removed from the map and all three stores,
    /// the ID is read again from the chat service, and the channel is reloaded through
    /// InitializeChannel. Only world and alliance can be re-added. Any other type, a missing ID, a
    /// chat error or being offline each end with OnChannelInitialized(null).
    /// </summary>
    public void RefreshChannel(ChatType type)
    {
      if (!this.IsOnline)
      {
        if (this.OnChannelInitialized == null)
          return;
        this.OnChannelInitialized(null);
      }
      else
      {
        if (this.chatChannelIds.ContainsKey(type))
        {
          string id = this.chatChannelIds[type];
          this.chatChannelIds.Remove(type);
          this.chatChannel.DeleteChannel(id);
          this.chatContext.DeleteChannel(id);
          this.chatUser.DeleteChannelUser(id);
        }
        if (Model.Instance.D.ChatService.HasChatError)
        {
          if (this.OnChannelInitialized == null)
            return;
          this.OnChannelInitialized(null);
        }
        else
        {
          if (type == ChatType.world && !string.IsNullOrEmpty(Model.Instance.D.ChatService.KMSWorldChannelId))
          {
            this.chatChannelIds.Add(ChatType.world, Model.Instance.D.ChatService.KMSWorldChannelId);
            this.chatChannel.AddChannel(Model.Instance.D.ChatService.KMSWorldChannelId);
          }
          else
          {
            if (type == ChatType.alliance && !string.IsNullOrEmpty(Model.Instance.D.ChatService.KMSAllianceChannelId))
            {
              this.chatChannelIds.Add(ChatType.alliance, Model.Instance.D.ChatService.KMSAllianceChannelId);
              this.chatChannel.AddChannel(Model.Instance.D.ChatService.KMSAllianceChannelId, true);
            }
          }
          // After the branches above, a mapped type reloads; otherwise the ternary below always
          // yields null, because the key is absent.
          if (this.chatChannelIds.ContainsKey(type))
            this.InitializeChannel(new string[1]
            {
              this.chatChannelIds[type]
            });
          else if (this.OnChannelInitialized != null)
            this.OnChannelInitialized(this.chatChannelIds.ContainsKey(type) ? this.chatChannelIds[type] : null);
        }
      }
    }

    /// <summary>
    /// Returns 0 when the type is unmapped or the channel store has no entry for its ID.
    /// </summary>
    public int GetUnreadTalkCount(ChatType type)
    {
      if (!this.chatChannelIds.ContainsKey(type))
        return 0;
      ChatChannelInfo channel = this.chatChannel.GetChannel(this.chatChannelIds[type]);
      if (channel != null)
        return channel.UnreadTalkCount;
      return 0;
    }

    public int GetActivityCount(ChatType type, ChatActivityType activityType)
    {
      if (!this.chatChannelIds.ContainsKey(type))
        return 0;
      ChatChannelInfo channel = this.chatChannel.GetChannel(this.chatChannelIds[type]);
      if (channel != null)
        return channel.GetActivityCount(activityType);
      return 0;
    }

    /// <summary>
    /// Skips the server when the channel's read position is not managed, or already at or past the
    /// requested ID. Example: stored LastReadTalkId 120 and request 100 reports success at once,
    /// while a request of 130 is sent. On success the stored ID is moved to 130 and the unread
    /// count recomputed. Offline or unknown channels report null. A channel missing from the store
    /// goes to the server.
    /// </summary>
    public void MarkLastReadTalk(string channelId, long lastReadTalkId)
    {
      if (!this.IsOnline || !this.chatChannelIds.ContainsValue(channelId))
      {
        if (this.OnMarkedLastTalkRead == null)
          return;
        this.OnMarkedLastTalkRead(null, lastReadTalkId);
      }
      else
      {
        ChatChannelInfo channel = this.chatChannel.GetChannel(channelId);
        if (channel != null && (!channel.IsReadManaged || channel.LastReadTalkId >= lastReadTalkId))
        {
          if (this.OnMarkedLastTalkRead == null)
            return;
          this.OnMarkedLastTalkRead(channelId, lastReadTalkId);
        }
        else
          SendMessageContext.MarkLastReadTalk(channelId, lastReadTalkId, 0, () =>
          {
            this.chatChannel.UpdateLastReadTalkId(channelId, lastReadTalkId);
            this.chatChannel.UpdateUnreadTalkCount(channelId);
            if (this.OnMarkedLastTalkRead == null)
              return;
            this.OnMarkedLastTalkRead(channelId, lastReadTalkId);
          }, error =>
          {
            this.HandleMessagingError(error);
            if (this.OnMarkedLastTalkRead == null)
              return;
            this.OnMarkedLastTalkRead(null, lastReadTalkId);
          }).Execute();
      }
    }

    /// <summary>
    /// Returns an empty string, not null, for an unmapped type.
    /// </summary>
    public string GetChatChannelId(ChatType type)
    {
      if (!this.chatChannelIds.ContainsKey(type))
        return string.Empty;
      return this.chatChannelIds[type];
    }

    /// <summary>
    /// Returns a null ChatType? when no mapped channel has this ID.
    /// </summary>
    public ChatType? GetChatType(string channelId)
    {
      foreach (KeyValuePair<ChatType, string> pair in this.chatChannelIds)
      {
        if (pair.Value == channelId)
          return new ChatType?(pair.Key);
      }
      return new ChatType?();
    }

    public ChatChannelInfo GetChannel(string channelId)
    {
      return this.chatChannel.GetChannel(channelId);
    }

    /// <summary>
    /// Returns a new empty list for an unmapped type, otherwise the context's list for that
    /// channel.
    /// </summary>
    public List<ChatMessage> GetTalkList(ChatType type)
    {
      if (!this.chatChannelIds.ContainsKey(type))
        return new List<ChatMessage>();
      return this.chatContext.GetTalkList(this.chatChannelIds[type]);
    }

    /// <summary>
    /// Keeps talk order and only the messages whose MatchesActivityType accepts the given type.
    /// </summary>
    public List<ChatMessage> GetActivityList(ChatType chatType, ChatActivityType activityType)
    {
      List<ChatMessage> talkList = this.GetTalkList(chatType);
      List<ChatMessage> chatMessageList = new List<ChatMessage>();
      for (int index = 0; index < talkList.Count; ++index)
      {
        ChatMessage chatMessage = talkList[index];
        if (chatMessage.MatchesActivityType(activityType))
          chatMessageList.Add(chatMessage);
      }
      return chatMessageList;
    }

    /// <summary>
    /// Returns null whenever offline, even if user info is cached.
    /// </summary>
    public ChatUserInfo GetChatUser(string userId)
    {
      if (!this.IsOnline)
        return null;
      return this.chatUser.GetChatUser(userId);
    }

    public bool ExistsChatActivity(ChatActivityType type, string userId, long timestamp)
    {
      return this.chatContext.ExistsChatActivity(type, userId, timestamp);
    }

    public void UpdateChannelUsers(Channel channel, List<User> users)
    {
      this.chatUser.AddChannelUserInfo(channel, users);
    }

    /// <summary>
    /// Each array slot matches the enum value at the same position in Enum.GetValues. A slot stays
    /// null when the type has no ID or the messaging service holds no channel under it.
    /// </summary>
    public Channel[] GetChannels()
    {
      Array values = Enum.GetValues(typeof (ChatType));
      Channel[] channelArray = new Channel[values.Length];
      int index = 0;
      for (int length = channelArray.Length; index < length; ++index)
      {
        string chatChannelId = ChatManager.Instance.GetChatChannelId((ChatType) values.GetValue(index));
        if (!string.IsNullOrEmpty(chatChannelId))
        {
          Channel channel;
          if (MessagingService.Instance.Channels.TryGetValue(chatChannelId, out channel))
            channelArray[index] = channel;
        }
      }
      return channelArray;
    }

    /// <summary>
    /// Runs only from Disconnected after the full interval. Setting Connecting before ChatLogin
    /// stops a new login every frame while one is pending. The login callbacks lead to
    /// authorization, maintenance or disconnect.
    /// </summary>
    private void UpdateChatConnection()
    {
      if (this.cmState != ConnectState.Disconnected || !this.reconnectAvailable)
        return;
      IChatService chatService = Model.Instance.D.ChatService;
      this.cmState = ConnectState.Connecting;
      chatService.ChatLogin(() => this.ChatAuthroized(), () => this.ChatMaintenance(), () => this.ChatDisconnect());
      this.reconnectTime = 0.0f;
    }

    private void UpdateRetryTime()
    {
      if (this.cmState != ConnectState.Disconnected)
        return;
      this.reconnectTime += Time.deltaTime;
    }

    /// <summary>
    /// Forces a full reconnect. Disconnect zeroes the timer in its finally block, so the timer must
    /// be preset to the interval afterwards for UpdateChatConnection to pass its check at once.
    /// Clearing showConnectInfo hides the connecting notice for this reconnect.
    /// </summary>
    private void ChatReload()
    {
      if (!this.IsOnline)
        return;
      this.Disconnect();
      this.reconnectTime = ChatConfig.ReconnectTimeInterval;
      this.showConnectInfo = false;
      this.UpdateChatConnection();
    }

    /// <summary>
    /// Disposes all three stores and clears the map, then rebuilds them from the chat service's
    /// world and alliance IDs. With neither ID it terminates; otherwise it connects with the
    /// device's person ID and token.
    /// </summary>
    private void ChatAuthroized()
    {
      this.chatContext.Dispose();
      this.chatChannel.Dispose();
      this.chatUser.Dispose();
      this.chatChannelIds.Clear();
      if (!string.IsNullOrEmpty(Model.Instance.D.ChatService.KMSWorldChannelId))
      {
        this.chatChannelIds.Add(ChatType.world, Model.Instance.D.ChatService.KMSWorldChannelId);
        this.chatChannel.AddChannel(Model.Instance.D.ChatService.KMSWorldChannelId);
      }
      if (!string.IsNullOrEmpty(Model.Instance.D.ChatService.KMSAllianceChannelId))
      {
        this.chatChannelIds.Add(ChatType.alliance, Model.Instance.D.ChatService.KMSAllianceChannelId);
        this.chatChannel.AddChannel(Model.Instance.D.ChatService.KMSAllianceChannelId, true);
      }
      if (this.chatChannelIds.Count < 1)
      {
        Debug.LogError("No channels joined, please join world channel at least.");
        this.Terminate();
      }
      else
        this.ChatConnect(DeviceInfo.Instance.PersonId, DeviceInfo.Instance.Token);
    }

    /// <summary>
    /// Terminates on a person ID of zero or less, or an empty token. It first asks the service
    /// whether it is in maintenance, and only on false initializes the connection with the person
    /// ID as text and the token's session-key bytes.
    /// </summary>
    private void ChatConnect(int personId, string token)
    {
      if (personId <= 0 || string.IsNullOrEmpty(token))
      {
        Debug.LogError(">>> Chat -> Invalid Auth info...");
        this.Terminate();
      }
      else
      {
        string kmsWebSocketUri = AppConfig.KmsWebSocketUri;
        string kmsAppCode = AppConfig.KmsAppCode;
        Jackpot.Messaging.Config.UseKmsVersion = KmsVersion.Stamp;
        MessagingService.Instance.IsMaintenance(kmsWebSocketUri, kmsAppCode, result =>
        {
          if (!result)
            MessagingService.Instance.Initialize(kmsWebSocketUri, kmsAppCode, personId.ToString(), new SessionKey(token).ToBytes(), new ConnectFinishedDelegate(this.OnChatConnectSucceeded), error => this.HandleMessagingError(error));
          else
            this.ChatMaintenance();
        }, error => this.HandleMessagingError(error));
      }
    }

    /// <summary>
    /// Clears eight events; the user-info, entered, left and mark-read events keep their
    /// subscribers.
    /// </summary>
    private void ClearChatCallbacks()
    {
      this.OnConnectSucceeded = null;
      this.OnDisconnected = null;
      this.OnServerErrorOccurred = null;
      this.OnMaintenance = null;
      this.OnReceivedTalks = null;
      this.OnSendTalkSucceeded = null;
      this.OnSendTalkFailed = null;
      this.OnChannelInitialized = null;
    }

    /// <summary>
    /// Works under the write lock. Service handlers are removed only when Connected, the only state
    /// in which OnChatConnectSucceeded added them. A Connecting attempt still gets the service
    /// Disconnect. Even the early return for Disconnected runs the finally block, so the retry
    /// timer restarts from zero.
    /// </summary>
    private void Disconnect()
    {
      this.stateLock.EnterWriteLock();
      try
      {
        if (this.cmState == ConnectState.Disconnected)
          return;
        if (this.cmState == ConnectState.Connected)
        {
          MessagingService.Instance.ReceiveAddChannelUserEvent -= new ReceiveAddChannelUserDelegate(this.OnReceiveAddChannelUser);
          MessagingService.Instance.ReceiveDeleteChannelUserEvent -= new ReceiveDeleteChannelUserDelegate(this.OnReceiveDeleteChannelUser);
          MessagingService.Instance.ReceiveUpdateUserInfoEvent -= new ReceiveUpdateUserInfoDelegate(this.OnReceiveUpdateUserInfo);
          MessagingService.Instance.ReceiveTalksEvent -= new ReceiveTalksDelegate(this.OnReceiveTalks);
          MessagingService.Instance.DisconnectedEvent -= new DisconnectedDelegate(this.OnMessagingServiceDisconnected);
          MessagingService.Instance.ReceiveServerError -= new ReceiveServerErrorDelegate(this.OnMessagingServiceServerError);
        }
        MessagingService.Instance.Disconnect();
        this.cmState = ConnectState.Disconnected;
      }
      finally
      {
        this.reconnectTime = 0.0f;
        this.stateLock.ExitWriteLock();
      }
    }

    /// <summary>
    /// Always disconnects, but the per-channel notice and OnDisconnected happen only while
    /// showDisconnectInfo is still set.
    /// </summary>
    private void ChatDisconnect()
    {
      this.Disconnect();
      if (!this.showDisconnectInfo)
        return;
      this.showDisconnectInfo = false;
      foreach (string id in this.chatChannelIds.Values)
        this.chatContext.AddLocalSystemInfo(id, Model.Instance.D.UIDicMapping.Get("CHAT_CHANNEL_DISCONNECTING"));
      if (this.OnDisconnected == null)
        return;
      this.OnDisconnected();
    }

    /// <summary>
    /// BanUser and AuthenticationError terminate, so no automatic retry follows because Update
    /// stops. Maintenance posts the maintenance notice. Any other kind disconnects and leaves
    /// Update's retry running.
    /// </summary>
    private void HandleMessagingError(MessagingError error)
    {
      switch (error.Kind)
      {
        case MessagingErrorKind.BanUser:
          this.Terminate();
          break;
        case MessagingErrorKind.Maintenance:
          this.ChatMaintenance();
          break;
        case MessagingErrorKind.AuthenticationError:
          Debug.LogError(string.Format("Chat WebSocket Authentication Error occurred on ({0}, {1})", ApiEndPoint.server.ToString(), ApiEndPoint.env.ToString()));
          this.Terminate();
          break;
        default:
          this.ChatDisconnect();
          break;
      }
    }

    /// <summary>
    /// Leaves the state Disconnected, so retries continue while initialized and may land here
    /// again. The flag keeps the notice and OnMaintenance to once until the next successful
    /// connect.
    /// </summary>
    private void ChatMaintenance()
    {
      this.Disconnect();
      if (!this.showMantenanceInfo)
        return;
      this.showMantenanceInfo = false;
      foreach (string id in this.chatChannelIds.Values)
        this.chatContext.AddLocalSystemInfo(id, Model.Instance.D.UIDicMapping.Get("CHAT_CHANNEL_MAINTENANCE"));
      if (this.OnMaintenance == null)
        return;
      this.OnMaintenance();
    }

    /// <summary>
    /// The Connected check under the lock keeps a second success from subscribing the handlers
    /// twice. After the lock it posts notices (not on the first connect after Initialize), sets the
    /// flags again, raises OnConnectSucceeded and starts loading every mapped channel.
    /// </summary>
    private void OnChatConnectSucceeded()
    {
      this.stateLock.EnterWriteLock();
      try
      {
        if (this.cmState == ConnectState.Connected)
          return;
        MessagingService.Instance.ReceiveAddChannelUserEvent += new ReceiveAddChannelUserDelegate(this.OnReceiveAddChannelUser);
        MessagingService.Instance.ReceiveDeleteChannelUserEvent += new ReceiveDeleteChannelUserDelegate(this.OnReceiveDeleteChannelUser);
        MessagingService.Instance.ReceiveUpdateUserInfoEvent += new ReceiveUpdateUserInfoDelegate(this.OnReceiveUpdateUserInfo);
        MessagingService.Instance.ReceiveTalksEvent += new ReceiveTalksDelegate(this.OnReceiveTalks);
        MessagingService.Instance.DisconnectedEvent += new DisconnectedDelegate(this.OnMessagingServiceDisconnected);
        MessagingService.Instance.ReceiveServerError += new ReceiveServerErrorDelegate(this.OnMessagingServiceServerError);
        this.cmState = ConnectState.Connected;
        this.reconnectTime = 0.0f;
      }
      finally
      {
        this.stateLock.ExitWriteLock();
      }
      if (this.showConnectInfo)
      {
        foreach (string id in this.chatChannelIds.Values)
          this.chatContext.AddLocalSystemInfo(id, Model.Instance.D.UIDicMapping.Get("CHAT_CHANNEL_CONNECTING"));
      }
      this.showConnectInfo = true;
      this.showDisconnectInfo = true;
      this.showMantenanceInfo = true;
      if (this.OnConnectSucceeded != null)
        this.OnConnectSucceeded();
      this.InitializeChannel(this.chatChannelIds.Values.ToArray<string>());
    }

    /// <summary>
    /// Starts the load chain: read positions, then channel users, then alliance member info where
    /// relevant, then talks, then user info for the talk authors, and finally OnChannelInitialized
    /// with the channel ID. An empty result or an error here reports null.
    /// </summary>
    private void InitializeChannel(string[] channelIds)
    {
      SendMessageContext.LoadChannels(channelIds, channels =>
      {
        if (channels.Count == 0)
        {
          Debug.LogError(">>> Chat -> No channels joined...");
          if (this.OnChannelInitialized == null)
            return;
          this.OnChannelInitialized(null);
        }
        else
        {
          foreach (Channel channel in channels)
            this.chatChannel.UpdateLastReadTalkId(channel.Id, channel.LastReadId);
          this.LoadChannelUsers(channels.Select<Channel, string>(t => t.Id).ToArray<string>());
        }
      }, error =>
      {
        this.HandleMessagingError(error);
        if (this.OnChannelInitialized == null)
          return;
        this.OnChannelInitialized(null);
      }).Execute();
    }

    private void LoadChannelUsers(string[] channelIds)
    {
      SendMessageContext.LoadChannelUser(channelIds, channels =>
      {
        if (channels.Count == 0)
        {
          Debug.LogError(">>> Chat -> No channels loaded...");
          if (this.OnChannelInitialized == null)
            return;
          this.OnChannelInitialized(null);
        }
        else
          this.OnLoadedAnyChannelUsers(channels);
      }, error =>
      {
        this.HandleMessagingError(error);
        if (this.OnChannelInitialized == null)
          return;
        this.OnChannelInitialized(null);
      }).Execute();
    }

    /// <summary>
    /// The alliance channel loads its member info before its talks; every other channel goes
    /// straight to talks.
    /// </summary>
    private void OnLoadedAnyChannelUsers(List<Channel> channels)
    {
      foreach (Channel channel in channels)
      {
        if (channel.Id == this.GetChatChannelId(ChatType.alliance))
          this.LoadAllianceUsers(channel);
        else
          this.LoadChannelTalks(channel);
      }
    }

    /// <summary>
    /// On success the member info is stored before the talks load. On error only
    /// HandleMessagingError runs, and this step raises no OnChannelInitialized.
    /// </summary>
    private void LoadAllianceUsers(Channel channel)
    {
      SendMessageContext.GetUserInfo(channel.UserIds.ToArray(), users =>
      {
        this.chatUser.AddChannelUserInfo(channel, users);
        this.LoadChannelTalks(channel);
      }, error => this.HandleMessagingError(error)).Execute();
    }

    /// <summary>
    /// Requests up to ChatConfig.MaxChatMessageCount talks. An empty result or an error still
    /// reports this channel's ID as initialized.
    /// </summary>
    private void LoadChannelTalks(Channel channel)
    {
      SendMessageContext.LoadTalks(channel.Id, ChatConfig.MaxChatMessageCount, (channels, isFuture) =>
      {
        if (channels.Count == 0)
        {
          if (this.OnChannelInitialized == null)
            return;
          this.OnChannelInitialized(channel.Id);
        }
        else
          this.OnLoadedAnyTalks(channels, isFuture);
      }, error =>
      {
        this.HandleMessagingError(error);
        if (this.OnChannelInitialized == null)
          return;
        this.OnChannelInitialized(channel.Id);
      }).Execute();
    }

    private void OnLoadedAnyTalks(List<Channel> channels, bool isFuture)
    {
      foreach (Channel channel in channels)
        this.LoadExtraUserInfo(channel);
    }

    /// <summary>
    /// Collects each distinct talk author plus the local player. Example: authors "7", "9", "7" and
    /// local ID 12 give ["7", "9", "12"]. With no talks it reports the channel at once.
    /// </summary>
    private void LoadExtraUserInfo(Channel channel)
    {
      List<Talk> talks = channel.Talks;
      if (talks.Count == 0)
      {
        if (this.OnChannelInitialized == null)
          return;
        this.OnChannelInitialized(channel.Id);
      }
      else
      {
        List<string> userIdList = talks.Select<Talk, string>(talk => talk.UserId).Distinct<string>().ToList<string>();
        string strB = DeviceInfo.Instance.PersonId.ToString();
        if (!userIdList.Contains(strB))
          userIdList.Add(strB);
        this.GetExtraUserInfo(userIdList, channel, talks);
      }
    }

    /// <summary>
    /// Stores user info before adding the talks, and recomputes the unread count after them.
    /// Failure still reports the channel as initialized.
    /// </summary>
    private void GetExtraUserInfo(List<string> userIdList, Channel channel, List<Talk> talks)
    {
      SendMessageContext.GetUserInfo(userIdList.ToArray(), users =>
      {
        this.chatUser.AddChannelUserInfo(channel, users);
        this.chatContext.AddTalks(talks);
        this.chatChannel.UpdateUnreadTalkCount(channel.Id);
        if (this.OnChannelInitialized == null)
          return;
        this.OnChannelInitialized(channel.Id);
      }, error =>
      {
        this.HandleMessagingError(error);
        if (this.OnChannelInitialized == null)
          return;
        this.OnChannelInitialized(channel.Id);
      }).Execute();
    }

    /// <summary>
    /// Queued instead of added directly, so the store changes when Update steps the queue; the lock
    /// guards the queue shared with CheckReceiveTalkTask. The sent talk goes in a one-element list,
    /// which is why the callback reads talks[0].
    /// </summary>
    private void OnTalkSucceeded(Talk talk)
    {
      lock (this.receiveMessageTaskLock)
      {
        Action<MessagingError> errorHandler = HandleMessagingError;
        receiveMessageTasks.Enqueue(new ReceiveTalkTask(
            new List<Talk> { talk },
            talks =>
            {
              ChatMessage chatMessage = chatContext.AddTalk(talks[0]);
              if (OnSendTalkSucceeded != null)
                OnSendTalkSucceeded(chatMessage);
            },
            errorHandler));
      }
    }

    /// <summary>
    /// Maps the error to NotJoinChannel, ClosedChannel or an NG-word result from the talk response.
    /// Only Unknown goes on to HandleMessagingError, so a known reason leaves the connection alone.
    /// </summary>
    private void OnTalkFailed(MessagingError error)
    {
      TalkFailedReason reason = TalkFailedReason.Unknown;
      if (error.Kind == MessagingErrorKind.NotJoinChannel)
        reason = TalkFailedReason.NotJoinChannel;
      else if (error.Kind == MessagingErrorKind.ClosedChannel)
        reason = TalkFailedReason.ClosedChannel;
      else if (error.Context != null && error.Context.ReceiveMessage != null && ((TalkResultReceiveMessage) error.Context.ReceiveMessage).TalkResult == TalkResultType.NgwordCheckError)
        reason = TalkFailedReason.NgWord;
      if (reason == TalkFailedReason.Unknown)
        this.HandleMessagingError(error);
      if (this.OnSendTalkFailed == null)
        return;
      this.OnSendTalkFailed(reason);
    }

    /// <summary>
    /// If the local player is among the added users the whole connection reloads; otherwise only
    /// their info is stored. Listeners get the user IDs either way.
    /// </summary>
    private void OnReceiveAddChannelUser(Channel channel, List<User> users)
    {
      List<string> list = users.Select<User, string>(u => u.UserId).ToList<string>();
      if (list.Contains(Model.Instance.D.PlayerService.ID.ToString()))
        this.ChatReload();
      else
        this.chatUser.AddChannelUserInfo(channel, users);
      if (this.OnChatUserEnteredChannel == null)
        return;
      this.OnChatUserEnteredChannel(channel.Id, list);
    }

    /// <summary>
    /// Mirrors OnReceiveAddChannelUser: the local player's removal reloads, and anyone else's is
    /// deleted from the user store.
    /// </summary>
    private void OnReceiveDeleteChannelUser(Channel channel, List<User> users)
    {
      List<string> list = users.Select<User, string>(u => u.UserId).ToList<string>();
      if (list.Contains(Model.Instance.D.PlayerService.ID.ToString()))
        this.ChatReload();
      else
        this.chatUser.DeleteChannelUserInfo(channel.Id, users);
      if (this.OnChatUserLeftChannel == null)
        return;
      this.OnChatUserLeftChannel(channel.Id, list);
    }

    /// <summary>
    /// Queued like received talks, so the user store changes and OnChatUserInfoUpdated fires on the
    /// frame the task runs.
    /// </summary>
    private void OnReceiveUpdateUserInfo(List<User> users)
    {
      lock (this.receiveMessageTaskLock)
      {
        Action<MessagingError> errorHandler = HandleMessagingError;
        receiveMessageTasks.Enqueue(new ReceiveUpdateUserInfoTask(
                                        users,
                                        userList =>
                                        {
                                          chatUser.UpdateChannelUserInfo(userList);
                                          if (OnChatUserInfoUpdated != null)
                                            OnChatUserInfoUpdated(userList.Select(u => u.UserId).ToList());
                                        },
                                        errorHandler));
      }
    }

    private void OnReceiveTalks(List<Talk> talks)
    {
      lock (this.receiveMessageTaskLock)
      {
        this.receiveMessageTasks.Enqueue(new ReceiveTalkTask(talks, new Action<List<Talk>>(this.OnAddTalk), new Action<MessagingError>(this.HandleMessagingError)));
      }
    }

    /// <summary>
    /// Listeners get one channel ID per talk, repeats included. Example: three world talks and one
    /// alliance talk give four entries.
    /// </summary>
    private void OnAddTalk(List<Talk> talks)
    {
      this.chatContext.AddTalks(talks);
      if (this.OnReceivedTalks == null)
        return;
      this.OnReceivedTalks(talks.Select<Talk, string>(t => t.ChannelId).ToList<string>());
    }

    /// <summary>
    /// Takes at most one step per frame. It starts the head task if idle, otherwise dequeues it
    /// once it is complete; the next task starts on a later frame. Example: task A starts in frame
    /// 1 and is dequeued in the first frame it reports complete, and B starts the frame after.
    /// </summary>
    private void CheckReceiveTalkTask()
    {
      lock (this.receiveMessageTaskLock)
      {
        if (this.receiveMessageTasks.Count == 0)
          return;
        ReceiveMessageBaseTask messageBaseTask = this.receiveMessageTasks.Peek();
        if (messageBaseTask.IsRunning)
        {
          if (!messageBaseTask.IsComplete)
            return;
          this.receiveMessageTasks.Dequeue();
        }
        else
        {
          messageBaseTask.Start();
        }
      }
    }

    /// <summary>
    /// Raises OnDisconnected here whether or not ChatDisconnect's notice flag let it post.
    /// </summary>
    private void OnMessagingServiceDisconnected()
    {
      this.ChatDisconnect();
      if (this.OnDisconnected == null)
        return;
      this.OnDisconnected();
    }

    /// <summary>
    /// Handles the error first, so the connection may already be gone when OnServerErrorOccurred
    /// fires without arguments.
    /// </summary>
    private void OnMessagingServiceServerError(MessagingError error)
    {
      this.HandleMessagingError(error);
      if (this.OnServerErrorOccurred == null)
        return;
      this.OnServerErrorOccurred();
    }

    /// <summary>
    /// FIFO queue filled by the messaging callbacks and drained one task at a time by
    /// CheckReceiveTalkTask.
    /// </summary>
    private readonly Queue<ReceiveMessageBaseTask> receiveMessageTasks = new Queue<ReceiveMessageBaseTask>();
    private readonly object receiveMessageTaskLock = new object();
    /// <summary>
    /// Its write lock serializes the state changes and handler subscriptions in Disconnect and
    /// OnChatConnectSucceeded; other reads of cmState do not take it.
    /// </summary>
    private ReaderWriterLockSlim stateLock = new ReaderWriterLockSlim();
  }
}
