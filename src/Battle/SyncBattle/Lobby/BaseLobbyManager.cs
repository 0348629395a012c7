/*
 * Runs a two-player Photon matchmaking lobby as a MonoBehaviour base class. Awake registers event
 * hooks and RPC callbacks with PhotonConnector, reads the sync-battle config and Photon app id,
 * and builds a typed lobby whose name joins the config prefix and the subclass prefix. Until an
 * error or the match start, each LateUpdate counts down the matching timeout and, once the room
 * has two players, marks this player ready; when all players are ready the master client starts
 * the server-side battle. The master then sends the battle id to the guest by RPC, the guest
 * starts its side and RPCs everyone to fetch rival info, and each client then shows the
 * preparation screen. Every failure goes through OnError, which latches isAlreadyError so only the
 * first error shows a dialog, and forwards that error to the other player when one is in the room.
 */
using Daughters;
using ExitGames.Client.Photon;
using Sisters;
using System;
using System.Linq;
using UnityEngine;

namespace Battle.SyncBattle.Lobby
{
    public abstract class BaseLobbyManager : MonoBehaviour
    {
        /// <summary>
        /// Values travel as int in the CatchPlayerError RPC and are cast back on the receiver, so
        /// reordering members changes what the other client decodes.
        /// </summary>
        public enum DialogType
        {
            Maintenance,
            SoldierNotEnough,
            Deprecation,
            OutOfPeriod,
            PlayerDisconnect,
            PlayerDisconnectAfterMatching,
            EnemyDisconnect,
            MatchingFail,
            OtherReason,
            AllDeprecation,
        }

        protected SyncBattleConfig config;
        protected LobbyPhotonEvent photonEvent;
        protected LobbyPhotonCommand photonCommand;
        protected Action<bool> onErrorCallback;

        /// <summary>
        /// Set by the subclass when matching begins and counted down in LateUpdate. Zero or less
        /// means no countdown is running, and it is zeroed as soon as a second player is in the
        /// room.
        /// </summary>
        protected float matchingRemainingSeconds;
        /// <summary>
        /// Set once every player in the room is ready. From then on LateUpdate does nothing and
        /// matching can no longer be cancelled.
        /// </summary>
        protected bool isStartMatching;
        /// <summary>
        /// Set when the rival-info step begins, so subclasses can treat later disconnects as
        /// happening after matching.
        /// </summary>
        protected bool isEndMatching;
        /// <summary>
        /// Result of IsSystemErrorType for the error that set the latch, or for an error reported
        /// by the other player.
        /// </summary>
        protected bool isSystemError;
        /// <summary>
        /// Latch for the first error, so later errors are ignored. MatchingCancel also sets it to
        /// stop all further processing quietly.
        /// </summary>
        protected bool isAlreadyError;

        /// <summary>
        /// Only these types can count as system errors. Maintenance also needs a matching platform
        /// code, as checked in IsSystemErrorType.
        /// </summary>
        private readonly DialogType[] systemErrorDialogTypes = new[]
        {
                DialogType.Maintenance,
                DialogType.OutOfPeriod,
        };

        protected abstract BattleType battleType { get; }
        protected abstract LobbyType lobbyType { get; }
        protected abstract string lobbyTypePrefix { get; }

        protected abstract void OnShowBattlePrepare();

        /// <summary>
        /// True when no player in the room reports not ready, which includes the case of an empty
        /// player list.
        /// </summary>
        protected static bool isAllPlayerReady
        {
            get { return !PhotonNetwork.playerList.Any(p => !p.IsReady()); }
        }

        protected TypedLobby typedLobbyType { get; private set; }

        #region Singleton

        /// <summary>
        /// Points at the last manager that finished Awake and is cleared in OnDestroy; while it is
        /// null, SendInstantMessage does nothing.
        /// </summary>
        private static BaseLobbyManager instance;

        #endregion

        #region Unity

        protected virtual void OnAwakeHandler() { }

        protected virtual void OnStartHandler() { }

        protected virtual void OnUpdateHandler() { }

        /// <summary>
        /// Stopping once matching starts makes updateRoomStatus trigger OnSyncStartApiCall at most
        /// once on the master.
        /// </summary>
        protected virtual void OnLateUpdateHandler()
        {
            if (isAlreadyError || isStartMatching)
                return;

            updateRemainingSeconds();
            updateRoomStatus();
        }

        private void Awake()
        {
            // Setup.
            SetupPhotonEvent();
            // Handlers are registered before the config is read, so an error raised below can
            // already use photonCommand.
            SetupPhotonCommand();

            // Config.
            var service = Model.Instance.D.SyncBattleService;
            config = service.Config;
            var photonAppID = service.GetAppID(APIConfig.photonAppIDKey);
            // A missing config or app id raises the OtherReason dialog, but Awake still goes on
            // with the remaining setup.
            if (config == null || string.IsNullOrEmpty(photonAppID))
            {
                OnError(DialogType.OtherReason);
            }
            PhotonNetwork.PhotonServerSettings.AppID = photonAppID;

            // Lobby.
            typedLobbyType = new TypedLobby(GetFullName(), lobbyType);

            OnAwakeHandler();

            // Assigned after the subclass hook, so SendInstantMessage cannot reach a
            // half-initialised manager.
            instance = this;
        }

        private void Start()
        {
            OnStartHandler();
        }

        private void LateUpdate()
        {
            OnLateUpdateHandler();
        }

        private void Update()
        {
            OnUpdateHandler();
        }

        private void OnDestroy()
        {
            instance = null;
        }

        #endregion

        #region MessageInstant

        /// <summary>
        /// Static entry point for callers without a reference to the manager; it does nothing when
        /// no manager is alive.
        /// </summary>
        public static void SendInstantMessage(int messageId)
        {
            if (instance == null)
                return;

            instance.photonCommand.SendInstantMessage(messageId);
        }

        #endregion

        #region Error

        /// <summary>
        /// If another player is still in the room, the error is forwarded to them by RPC and the
        /// disconnect waits for the dialog button, so the RPC can still be sent. When alone, this
        /// client disconnects at once. The loading indicator is force-closed before the dialog
        /// appears, and the dialog's button leads to ErrorDialogCallback.
        /// </summary>
        protected virtual void OnError(DialogType dialogType, params string[] dialogParams)
        {
            if (isAlreadyError)
            {
                return;
            }
            isAlreadyError = true;
            isSystemError = IsSystemErrorType(dialogType, dialogParams);

            if (PhotonNetwork.room != null && PhotonNetwork.room.playerCount > 1)
            {
                photonCommand.SendCatchPlayerError(dialogType, dialogParams);
            }
            else
            {
                Disconnect();
            }

            // A is the dialog body text and B is the button label, as built by GetDialogText.
            var tuple = GetDialogText(dialogType, dialogParams);
            Game.Instance.Launcher.Launch(UISceneManager.Instance.ForceCloseLoadingIndicatorScreen(() =>
            {
                UICommonDialog.Show(tuple.A, UICommonDialog.ButtonStyle.Positive, tuple.B, index =>
                {
                    ErrorDialogCallback(index, dialogType, dialogParams);
                }, true, null);
            }));
        }

        /// <summary>
        /// Disconnects, tells the caller whether the error was a system error, then removes this
        /// component. onErrorCallback may be null.
        /// </summary>
        protected virtual void ErrorDialogCallback(int index, DialogType dialogType, params string[] dialogParams)
        {
            Disconnect();

            if (onErrorCallback != null)
                onErrorCallback(IsSystemErrorType(dialogType, dialogParams));

            Destroy(this);
        }

        #endregion

        #region Matching

        /// <summary>
        /// False after matching starts. True when connected and ready, or while still in one of the
        /// listed connecting or authenticating phases; false in every other connection state.
        /// </summary>
        public virtual bool IsMatchingCancelable
        {
            get
            {
                if (isStartMatching)
                    return false;

                if (PhotonNetwork.connectedAndReady)
                    return true;

                switch (PhotonNetwork.connectionStateDetailed)
                {
                    case PeerState.ConnectingToNameServer:
                    case PeerState.Authenticating:
                    case PeerState.ConnectingToGameserver:
                    case PeerState.ConnectingToMasterserver:
                        return true;

                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// The master reaches this from updateRoomStatus with -1, and the guest reaches it through
        /// the StartApiCall RPC with the id the server gave the host. On the master, a negative id
        /// from BattleHostStart means failure; otherwise the id is sent to the guest. On the guest,
        /// success sends GetRivalInfoCall to every client. On both sides the last three callbacks
        /// raise OutOfPeriod, SoldierNotEnough and Maintenance.
        /// </summary>
        protected virtual void OnSyncStartApiCall(long syncBattleId)
        {
            if (isAlreadyError)
                return; // スキップ

            // Both sides read otherPlayers[0] below, so the call stops here with an error when the
            // opponent is gone.
            if (PhotonNetwork.otherPlayers == null || PhotonNetwork.otherPlayers.Length == 0)
            {
                OnError(DialogType.OtherReason);
                return;
            }

            // ローディング表示.
            UISceneManager.StartIndicator(true);

            var syncBattle = Model.Instance.D.SyncBattleService;
            if (PhotonNetwork.isMasterClient)
            {
                Model.Instance.D.BattleService.CheckBattleRestricted(res =>
                {
                    if (res.IsRestricted)
                    {
                        // Maintenance parameters are [platform code, remaining seconds].
                        // IsSystemErrorType reads index 0 and GetDialogText reads index 1.
                        OnError(DialogType.Maintenance, APIServerConnection.PlatformCode.ToString(),
                            res.RemainTime.ToString());
                        return;
                    }

                    // Checked again because the opponent may have left while the restriction
                    // request was pending.
                    if (PhotonNetwork.otherPlayers == null || PhotonNetwork.otherPlayers.Length == 0)
                    {
                        OnError(DialogType.OtherReason);
                        return;
                    }

                    syncBattle.BattleHostStart(
                        battleType,
                        PhotonNetwork.otherPlayers[0].GetID(),
                        PhotonNetwork.room.GetMapID(),
                        PhotonNetwork.room.GetArenaClassType(),
                        PhotonNetwork.player.GetPlayerGroupID(),
                        PhotonNetwork.otherPlayers[0].GetPlayerGroupID(),
                        id =>
                        {
                            if (id < 0)
                            {
                                OnError(DialogType.OtherReason);
                                return;
                            }

                            // Disconnect nulls photonCommand, so this check skips the send if
                            // teardown happened while the request was pending.
                            if (photonCommand != null)
                                photonCommand.SendStartApiCall(id);
                        },
                        () => OnError(DialogType.OutOfPeriod),
                        () => OnError(DialogType.SoldierNotEnough),
                        () => OnError(DialogType.Maintenance, APIServerConnection.PlatformCode.ToString()));
                });
            }
            else
            {
                syncBattle.BattleGuestStart(
                    battleType,
                    syncBattleId,
                    PhotonNetwork.otherPlayers[0].GetID(),
                    PhotonNetwork.room.GetMapID(),
                    PhotonNetwork.room.GetArenaClassType(),
                    PhotonNetwork.player.GetPlayerGroupID(),
                    PhotonNetwork.otherPlayers[0].GetPlayerGroupID(),
                    success =>
                    {
                        if (!success)
                        {
                            OnError(DialogType.OtherReason);
                            return;
                        }

                        if (photonCommand != null)
                            photonCommand.SendGetRivalInfoCall();
                    },
                    () => OnError(DialogType.OutOfPeriod),
                    () => OnError(DialogType.SoldierNotEnough),
                    () => OnError(DialogType.Maintenance, APIServerConnection.PlatformCode.ToString()));
            }
        }

        /// <summary>
        /// Runs on both clients, because GetRivalInfoCall is sent to all. isEndMatching is set
        /// before the request, so a disconnect during or after it counts as after matching.
        /// </summary>
        protected virtual void OnSyncGetRivalInfoApiCall()
        {
            if (isAlreadyError)
                return; // スキップ

            isEndMatching = true;

            var syncBattle = Model.Instance.D.SyncBattleService;
            syncBattle.GetRivalInfo(battleType, syncBattle.CurrentBattleId, PhotonNetwork.otherPlayers[0].GetID(),
                success =>
                {
                    if (!success)
                    {
                        OnError(DialogType.OtherReason);
                        return;
                    }

                    OnStartSyncBattlePrepare();
                }, () => OnError(DialogType.OtherReason));
        }

        /// <summary>
        /// Closes the loading indicator first, then lets the subclass show its preparation screen.
        /// </summary>
        protected void OnStartSyncBattlePrepare()
        {
            if (isAlreadyError)
                return; // スキップ

            Game.Instance.Launcher.Launch(UISceneManager.Instance.ForceCloseLoadingIndicatorScreen(() =>
            {
                OnShowBattlePrepare();
            }));
        }

        /// <summary>
        /// Tells the other client to pause its message queue, then detaches the lobby's RPC and
        /// event handlers and pauses this client's queue. Incoming Photon messages are then held
        /// instead of reaching the lobby. Returns false without doing anything once an error has
        /// occurred.
        /// </summary>
        protected virtual bool OnStartBattle()
        {
            if (isAlreadyError)
                return false;

            if (photonCommand != null)
                photonCommand.SendStartBattle();

            // Ready.
            PhotonConnector.Instance.ClearRpcCommand();
            PhotonConnector.Instance.ClearReceiver();
            photonCommand = null;
            photonEvent = null;
            PhotonNetwork.isMessageQueueRunning = false;

            return true;
        }

        #endregion

        #region Assistant

        /// <summary>
        /// Called when the other client reports its error. A system error is shown under its own
        /// type; anything else is shown as EnemyDisconnect. Example: a Maintenance report whose
        /// platform code equals ours shows Maintenance, while one with a different code shows
        /// EnemyDisconnect. OnError may send the error back, but the sender's latch is already set,
        /// so on its side this method only disconnects it.
        /// </summary>
        protected virtual void OnCatchPlayerError(DialogType dialogType, string[] dialogParams)
        {
            if (!isAlreadyError)
            {
                isSystemError = IsSystemErrorType(dialogType, dialogParams);
            }
            if (!isAlreadyError)
            {
                var errorType = DialogType.EnemyDisconnect;
                if (IsSystemErrorType(dialogType, dialogParams))
                {
                    errorType = dialogType;
                }
                OnError(errorType, dialogParams);
            }
            Disconnect();
        }

        /// <summary>
        /// Setting the latch first suppresses dialogs and late callbacks. onErrorCallback is not
        /// invoked on cancel.
        /// </summary>
        protected virtual void MatchingCancel()
        {
            isAlreadyError = true;
            Disconnect();
            Destroy(this);
        }

        /// <summary>
        /// Can run several times during teardown. Nulling command and event makes pending API
        /// callbacks skip their RPC sends.
        /// </summary>
        protected virtual void Disconnect()
        {
            if (PhotonConnector.instance != null)
                PhotonConnector.Instance.Dispose();

            photonCommand = null;
            photonEvent = null;
        }

        /// <summary>
        /// Example: Maintenance with ["3", …] is a system error only when
        /// APIServerConnection.PlatformCode is 3. Maintenance with no parameters or a non-numeric
        /// code is not a system error. OutOfPeriod always is, and every type outside the array
        /// never is.
        /// </summary>
        protected bool IsSystemErrorType(DialogType dialogType, params string[] dialogParams)
        {
            if (Array.IndexOf(systemErrorDialogTypes, dialogType) < 0)
                return false;

            if (dialogType == DialogType.Maintenance)
            {
                if (dialogParams == null || dialogParams.Length < 1)
                    return false;

                int platformCode;
                if (!int.TryParse(dialogParams[0], out platformCode) ||
                    platformCode != APIServerConnection.PlatformCode)
                {
                    return false;
                }
            }

            return true;
        }

        #endregion

        #region PhotonHelper

        protected void Connect(Action onConnected)
        {
            PhotonConnector.Instance.Connect(onConnected);
        }

        protected void CreateRoom(string roomName, RoomOptions roomOptions)
        {
            // Every room operation below first sets the lobby, so rooms are created and looked up
            // in this manager's typed lobby.
            PhotonNetwork.lobby = typedLobbyType; // Set PhotonNetwork before use.

            PhotonConnector.Instance.CreateRoom(GetFullName(roomName), roomOptions, typedLobbyType);
        }

        protected void JoinRoom(string roomName)
        {
            PhotonNetwork.lobby = typedLobbyType; // Set PhotonNetwork before use.

            PhotonNetwork.JoinRoom(GetFullName(roomName));
        }

        protected void JoinOrCreateRoom(string roomName, RoomOptions roomOptions)
        {
            PhotonNetwork.lobby = typedLobbyType; // Set PhotonNetwork before use.

            PhotonConnector.Instance.JoinOrCreateRoom(GetFullName(roomName), roomOptions, typedLobbyType, null);
        }

        protected void JoinRandomRoom(string filter)
        {
            PhotonNetwork.lobby = typedLobbyType; // Set PhotonNetwork before use.

            // Allows at most two players in a room and fills existing rooms first.
            PhotonConnector.Instance.JoinRandomRoom(null, 2, MatchmakingMode.FillRoom, typedLobbyType,
                filter, null);
        }

        /// <summary>
        /// Takes RuntimeClock.Instance.Now modulo DAY_SECS. Example: if Now is 90061 and DAY_SECS
        /// is 86400, the suffix is "_3661".
        /// </summary>
        protected string GetRoomNameSuffix()
        {
            return "_" + (RuntimeClock.Instance.Now % TimeUtil.DAY_SECS);
        }
        #endregion

        #region Logic

        /// <summary>
        /// Returns (description, button label) from dictionary strings. An undefined type throws a
        /// UnityException.
        /// </summary>
        private static Daughters.Tuple<string, string> GetDialogText(DialogType dialogType, params string[] dialogParams)
        {
            switch (dialogType)
            {
                case DialogType.Maintenance:
                    {
                        long remainingSecs = 0;
                        if (dialogParams != null && dialogParams.Length >= 2)
                        {
                            // A failed parse leaves 0, and Math.Max turns a negative value into 0,
                            // so the text never shows negative time.
                            long.TryParse(dialogParams[1], out remainingSecs);
                            remainingSecs = Math.Max(remainingSecs, 0);
                        }
                        return new Daughters.Tuple<string, string>(
                            string.Format(DMUtility.GetDicMappedString("BATTLE_MAINTENANCE_DIALOG_DES"),
                                TimeFormat.AfterTime(remainingSecs)),
                            DMUtility.GetDicMappedString("BATTLE_MAINTENANCE_DIALOG_OK"));
                    }

                case DialogType.SoldierNotEnough:
                    return new Daughters.Tuple<string, string>(DMUtility.GetDicMappedString("BATTLE_SOLDIER_NONE"),
                        DMUtility.GetDicMappedString("BATTLE_SOLDIER_NONE_OK"));

                case DialogType.Deprecation:
                    return new Daughters.Tuple<string, string>(DMUtility.GetDicMappedString("BATTLE_SYNC_ERROR_DIALOG_DEPRECATION_DES"),
                        DMUtility.GetDicMappedString("BATTLE_SYNC_ERROR_DIALOG_DEPRECATION_OK"));

                case DialogType.OutOfPeriod:
                    return new Daughters.Tuple<string, string>(DMUtility.GetDicMappedString("BATTLE_SYNC_ERROR_DIALOG_OUT_OF_PERIOD_DES"),
                        DMUtility.GetDicMappedString("BATTLE_SYNC_ERROR_DIALOG_OUT_OF_PERIOD_OK"));

                case DialogType.PlayerDisconnect:
                    return new Daughters.Tuple<string, string>(DMUtility.GetDicMappedString("BATTLE_SYNC_ERROR_DIALOG_PLAYER_NETWORK_DISCONNECT_DES"),
                        DMUtility.GetDicMappedString("BATTLE_SYNC_ERROR_DIALOG_PLAYER_NETWORK_DISCONNECT_OK"));

                case DialogType.PlayerDisconnectAfterMatching:
                    return new Daughters.Tuple<string, string>(DMUtility.GetDicMappedString("ARENA_ERROR_DIALOG_BEFORE_BATTLE_DISCONNECT_DES"),
                        DMUtility.GetDicMappedString("ARENA_ERROR_DIALOG_BEFORE_BATTLE_DISCONNECT_OK"));

                case DialogType.EnemyDisconnect:
                    return new Daughters.Tuple<string, string>(DMUtility.GetDicMappedString("BATTLE_SYNC_ERROR_DIALOG_ENEMY_NETWORK_DISCONNECT_DES"),
                        DMUtility.GetDicMappedString("BATTLE_SYNC_ERROR_DIALOG_ENEMY_NETWORK_DISCONNECT_OK"));

                case DialogType.MatchingFail:
                    return new Daughters.Tuple<string, string>(DMUtility.GetDicMappedString("BATTLE_SYNC_ERROR_DIALOG_MATCHING_FAILURE_DES"),
                        DMUtility.GetDicMappedString("BATTLE_SYNC_ERROR_DIALOG_MATCHING_FAILURE_OK"));

                case DialogType.OtherReason:
                    return new Daughters.Tuple<string, string>(DMUtility.GetDicMappedString("BATTLE_SYNC_ERROR_DIALOG_OTHERS_ERROR_DES"),
                        DMUtility.GetDicMappedString("BATTLE_SYNC_ERROR_DIALOG_OTHERS_ERROR_OK"));

                case DialogType.AllDeprecation:
                    return new Daughters.Tuple<string, string>(DMUtility.GetDicMappedString("BATTLE_SYNC_ERROR_DIALOG_ALL_DEPRECATION_DES"),
                        DMUtility.GetDicMappedString("BATTLE_SYNC_ERROR_DIALOG_ALL_DEPRECATION_OK"));

                default:
                    throw new UnityException("error type undefined");
            }
        }

        /// <summary>
        /// Example: with a config prefix of "P", lobby prefix "F" and name "123_3661", the result
        /// is "PF123_3661". The default empty name gives the lobby name itself.
        /// </summary>
        private string GetFullName(string name = "")
        {
            return string.Format("{0}{1}{2}", config.prefix, lobbyTypePrefix, name);
        }

        /// <summary>
        /// Subtracts the frame time each LateUpdate. On reaching zero it clamps the value to 0 and
        /// raises MatchingFail, which happens once because the value then stays at 0.
        /// </summary>
        private void updateRemainingSeconds()
        {
            if (isAlreadyError || matchingRemainingSeconds <= 0f)
                return;

            matchingRemainingSeconds -= Time.deltaTime;
            if (matchingRemainingSeconds > 0f)
                return;

            matchingRemainingSeconds = 0f;
            OnError(DialogType.MatchingFail);
        }

        /// <summary>
        /// Does nothing until two players are in the room. After that it waits for the room to
        /// carry a view id and copies it into the connector's PhotonView, so RPCs address the same
        /// view on both clients. It then marks this player ready and, when all are ready, the
        /// master starts the API sequence while the guest waits for the StartApiCall RPC.
        /// </summary>
        private void updateRoomStatus()
        {
            if (isAlreadyError || PhotonNetwork.room == null || PhotonNetwork.room.playerCount < 2)
                return;
            // Zeroing here stops the matching timeout for good once an opponent has joined.
            matchingRemainingSeconds = 0;
            if (PhotonConnector.Instance.PhotonView.viewID <= 0)
            {
                if (PhotonNetwork.room.GetViewID() <= 0)
                    return;
                PhotonConnector.Instance.PhotonView.viewID = PhotonNetwork.room.GetViewID();
            }

            if (!PhotonCustomProperty.IsReady)
                PhotonCustomProperty.IsReady = true;
            // Also set on the guest, which freezes its LateUpdate processing while it waits for
            // the master's RPC.
            isStartMatching = isAllPlayerReady;

            if (isStartMatching &&
                PhotonNetwork.isMasterClient)
            {
                OnSyncStartApiCall(-1);
            }
        }
        #endregion

        #region Photon Delegation

        /// <summary>
        /// Both connect-failure hooks go to the same handler.
        /// </summary>
        private void SetupPhotonEvent()
        {
            photonEvent = new LobbyPhotonEvent();
            photonEvent.OnFailedToConnectToPhotonHook += OnFailedToConnectToPhoton;
            photonEvent.OnConnectionFailHook += OnFailedToConnectToPhoton;
            photonEvent.OnPhotonPlayerConnectedHook += PhotonPlayerConnected;
            photonEvent.OnPhotonPlayerDisconnectedHook += PhotonPlayerDisconnected;
            photonEvent.OnDisconnectedFromPhotonHook += OnDisconnectedFromPhoton;
            photonEvent.OnCreatedRoomHook += CreatedRoom;
            photonEvent.OnPhotonJoinRoomFailedHook += PhotonJoinRoomFailed;
            photonEvent.OnPhotonRandomJoinFailedHook += PhotonRandomJoinFailed;
            photonEvent.OnPhotonCreateRoomFailedHook += OnPhotonCreateRoomFailed;
            photonEvent.OnLeftRoomHook += LeftRoom;
            photonEvent.OnMasterClientSwitchedHook += MasterClientSwitched;

            PhotonConnector.Instance.RegisterReceiver(photonEvent);
        }

        /// <summary>
        /// LobbyPhotonCommand throws when an RPC arrives with its callback unset, so all three are
        /// assigned right after registration.
        /// </summary>
        private void SetupPhotonCommand()
        {
            photonCommand = PhotonConnector.Instance.RegisterRpcCommand<LobbyPhotonCommand>();
            photonCommand.onStartApiCall = OnSyncStartApiCall;
            photonCommand.onGetRivalInfoApiCall = OnSyncGetRivalInfoApiCall;
            photonCommand.onCatchPlayerError = OnCatchPlayerError;
        }

        /// <summary>
        /// Both connect-failure hooks end here and show PlayerDisconnect.
        /// </summary>
        protected virtual void OnFailedToConnectToPhoton(DisconnectCause cause)
        {
            if (PhotonConnector.instance == null)
                return; // 切断後の通知は無視.

            OnError(DialogType.PlayerDisconnect);
        }

        protected virtual void PhotonPlayerConnected(PhotonPlayer newPlayer) { }

        /// <summary>
        /// Disconnects even when an error dialog is already up; only the first error raises a
        /// dialog.
        /// </summary>
        protected virtual void PhotonPlayerDisconnected(PhotonPlayer otherPlayer)
        {
            Disconnect();
            if (isAlreadyError)
                return;

            OnError(DialogType.EnemyDisconnect);
        }

        protected virtual void OnDisconnectedFromPhoton() { }

        protected virtual void LeftRoom()
        {
            if (isAlreadyError)
                return;

            OnError(DialogType.PlayerDisconnect);
        }

        protected virtual void MasterClientSwitched(PhotonPlayer player) { }

        /// <summary>
        /// Runs on the host. It writes the map id and arena class that both clients later read in
        /// OnSyncStartApiCall.
        /// </summary>
        protected virtual void CreatedRoom()
        {
            Room room = PhotonNetwork.room;

            room.SetMapID(Model.Instance.D.SyncBattleService.GetRandomMapID());
            room.SetArenaClassType(ArenaClassType.beginner);
            room.SetLatency(PhotonNetwork.GetPing());
            room.SetPlatform(APIServerConnection.PlatformCode);
                
            //フォグの項目
            room.SetExistsFog(false);
        }

        /// <summary>
        /// A failed join of a named room ends matching with OtherReason, while a failed random join
        /// is ignored in this class.
        /// </summary>
        protected virtual void PhotonJoinRoomFailed(object[] codeAndMsg)
        {
            OnError(DialogType.OtherReason);
        }

        protected virtual void PhotonRandomJoinFailed(object[] codeAndMsg) { }

        private void OnPhotonCreateRoomFailed(object[] codeAndMsg)
        {
            OnError(DialogType.OtherReason);
        }
        #endregion
    }
}
