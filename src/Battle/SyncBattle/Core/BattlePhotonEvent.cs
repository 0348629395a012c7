/*
 * Reacts to Photon connection callbacks during a synced battle, either recovering from a
 * disconnect or ending the battle with an error. The constructor saves the room name, lobby,
 * player properties and master-client flag; later attempts to rejoin rely on that saved state.
 * Failure callbacks record a pending error in `errorParam` and call ReconnectStart. ReconnectStart
 * either rejoins the saved room from the lobby, reconnects to the server, or, once the allowed
 * number of attempts is used up, reports the pending error through `errorAction`. A successful
 * join or master switch clears the error and the attempt count and calls `reconnectSuccess`. A
 * separate flag tracks waiting for another player who dropped; it is cleared when a player
 * connects or the master client switches.
 */
using BattleModel;
using System.Collections;
using UnityEngine;

namespace Battle.SyncBattle.Core
{
    /// <summary>
    /// BattlePhotonEventクラス
    /// </summary>
    public class BattlePhotonEvent : DelegatableIPunCallbacks
    {
       
     
        /// <summary>
        /// バトルの再接続中か
        /// </summary>
        private bool isReconnecting;

        /// <summary>
        /// クライアント落ち
        /// </summary>
        private bool isWaitReconnecting;

        /// <summary>
        /// 強制切断する
        /// </summary>
        private bool isForceDisconnected;

        /// <summary>
        /// ルーム名
        /// </summary>
        private string roomName = System.String.Empty;

        /// <summary>
        /// デフォルトのプレイヤーのパラメータ
        /// </summary>
        private ExitGames.Client.Photon.Hashtable playerProperties;

        /// <summary>
        /// ロビー名
        /// </summary>
        private TypedLobby lobby;

        /// <summary>
        /// 接続できた時にコールバックする処理
        /// </summary>
        private System.Action reconnectSuccess;        

        /// <summary>
        /// エラー時にコールバックする処理
        /// </summary>
        private System.Action<SyncBattleCtrl.DialogType, BattleFinishType, bool, bool, bool> errorAction;
        
        /// <summary>
        /// 引数保存用
        /// </summary>
        private SyncBattleCtrl.PhotonErrorHandlerData? errorParam;

        /// <summary>
        /// MasterCleintだったか
        /// </summary>
        private bool isMasterClient;

        /// <summary>
        /// 再接続可能な最大数
        /// </summary>
        private int reconnectMaxCount;

        /// <summary>
        /// 再接続可能回数
        /// </summary>
        private int reconnectCount;


        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BattlePhotonEvent(System.Action reconnectSuccess, System.Action<SyncBattleCtrl.DialogType, BattleFinishType, bool, bool, bool> errorAction)
        {
            // Neither callback is checked for null here; ForceDisconnect later invokes
            // `errorAction` directly.
            this.reconnectSuccess = reconnectSuccess;
            this.errorAction = errorAction;
            this.errorParam = null;

            this.isReconnecting = false;
            this.isForceDisconnected = false;

           // Service whose optional Config supplies the retry limit.
           var service = Model.Instance.D.SyncBattleService;

            // Without a Config, reconnectMaxCount stays 0, so the first attempt already exceeds
            // the limit and forces a disconnect.
            if (service.Config != null)
            {
                this.reconnectMaxCount = service.Config.reconnect_max_count;
            }

            // Snapshot taken at construction, so the values reflect the room and role held at that
            // moment.
            SaveReconnectSettings();
        }


        /// <summary>
        /// バトルの再接続中か取得
        /// </summary>
        public bool IsReconnecting
        {
            get { return this.isReconnecting; }
        }

        /// <summary>
        /// クライアント落ち
        /// </summary>
        public bool IsWaitReconnecting
        {
            get { return this.isWaitReconnecting; }
        }

        /// <summary>
        /// Reconnect用のセーブ処理
        /// </summary>
        private void SaveReconnectSettings()
        {         
            // Restored by ReconnectStart and OnJoinedLobby before the room is rejoined.
            playerProperties = PhotonNetwork.player.customProperties;
            this.roomName = PhotonNetwork.room.name;
            lobby = PhotonNetwork.lobby;
            // Compared in OnJoinedRoom and OnPhotonPlayerConnected to detect a lost master role.
            this.isMasterClient = PhotonNetwork.isMasterClient;
        }

        /// <summary>
        /// 再接続完了後のリトライ処理を行わないよう強制切断を行う
        /// </summary>
        public void ForceDisconnect(SyncBattleCtrl.PhotonErrorHandlerData data)
        {
            // Set before reporting, so ReconnectStart refuses every later attempt.
            this.isForceDisconnected = true;
            // Reports using the data's dialog and finish type, with `false` passed for both
            // trailing flags.
            errorAction(data.DialogType, data.FinishType, data.IsConnectionError, false, false);
        }

        /// <summary>
        /// 再接続完了後のリトライ処理を行わないよう強制切断を行う
        /// </summary>
        public void ForceDisconnect()
        {

            // Without a pending error there is nothing to report. Clearing the error after
            // reporting makes a repeated call a no-op.
            if (!errorParam.HasValue)
            {
                return;
            }

            this.ForceDisconnect(this.errorParam.Value);
            this.errorParam = null;
        }

        /// <summary>
        /// 再接続開始処理
        /// </summary>
        private void ReconnectStart()
        {
            // Allows only one attempt at a time. An attempt needs a recorded error and never runs
            // after a forced disconnect.
            if (this.isReconnecting
                || this.errorParam == null
                || this.isForceDisconnected)
            {
                return;
            }

            this.isReconnecting = true;

            // The count is incremented before the limit check. With a maximum of 3, attempts 1 to
            // 3 proceed and the 4th forces a disconnect.
            this.reconnectCount++;
            if (PhotonConnector.instance == null || this.reconnectCount > this.reconnectMaxCount)
            {
                if (this.errorParam == null)
                {
                    Debug.LogError("can not disconnect....");
                }

                // Gives up: reports the pending error and clears it.
                ForceDisconnect();
            }
            else if (PhotonNetwork.insideLobby)
            {
                // ロビーに入れていることまで確認できている場合、ルームに入りなおす
                PhotonNetwork.SetPlayerCustomProperties(playerProperties);
                // From the lobby, only the room has to be rejoined. The else branch instead
                // reconnects to the server, and OnConnectedToMaster then rejoins the lobby.
                Game.Instance.Launcher.Launch(JoinRoom());
            }
            else
            {
                // ロビーに入れていない場合、そもそもサーバーとの接続ができてない可能性がある
                Game.Instance.Launcher.Launch(Reconnect());
            }
        }

        /// <summary>
        /// 再接続開始処理
        /// </summary>
        private void WaitReconnectStart()
        {
            // Requires a recorded error; OnPhotonPlayerDisconnected records one just before
            // calling this.
            if (this.isWaitReconnecting || errorParam == null) {
                return;
            }

            // Stays set until WaitReconnectEnd runs from a player connecting or a master switch.
            this.isWaitReconnecting = true;
        }

        /// <summary>
        /// 再接続終了処理
        /// </summary>
        private void ReconnectEnd()
        {
            // Only acts while an attempt is in progress, so a normal room join outside a reconnect
            // does not call `reconnectSuccess`.
            if (!this.isReconnecting) {
                return;
            }

            this.isReconnecting = false;
            this.errorParam = null;
            // Resetting the count gives the next failure the full attempt budget again.
            this.reconnectCount = 0;
            if (this.reconnectSuccess != null)
            {
                this.reconnectSuccess();
            }                
        }

        /// <summary>
        /// 再接続終了処理
        /// </summary>
        private void WaitReconnectEnd()
        {
            // Same reset as ReconnectEnd, but without calling `reconnectSuccess`.
            if (!this.isWaitReconnecting) {
                return;
            }

            this.isWaitReconnecting = false;
            this.errorParam = null;            
            this.reconnectCount = 0;               
        }

        /// <summary>
        /// 再接続
        /// </summary>
        /// <returns></returns>
        private IEnumerator Reconnect()
        {
            // The first attempt runs at once; from the second attempt on, the yield waits one
            // second before retrying.
            if (1 < this.reconnectCount)
            {
                yield return new WaitForSeconds(1.0f);
            }
            PhotonNetwork.Reconnect();
        }

        /// <summary>
        /// 部屋に入る
        /// </summary>
        /// <returns></returns>
        private IEnumerator JoinRoom()
        {
            if (1 < this.reconnectCount)
            {
                yield return new WaitForSeconds(1.0f);
            }
            // Rejoins by the saved name; a failure arrives in OnPhotonJoinRoomFailed.
            PhotonNetwork.JoinRoom(roomName);
        }

        #region Overrideイベント

        /// <summary>
        /// OnConnectedToMaster
        /// </summary>
        public override void OnConnectedToMaster()
        {        
            // In offline mode the lobby step is skipped.
            if (PhotonNetwork.offlineMode)
            {
                return;
            }

            // Uses the saved lobby. OnJoinedLobby then restores the properties, and
            // OnReceivedRoomListUpdate joins the room.
            PhotonNetwork.JoinLobby(lobby);
            base.OnConnectedToMaster();
        }

        /// <summary>
        /// OnJoinedRoom
        /// </summary>
        public override void OnJoinedRoom()
        {
            // A client that was master but rejoined as non-master asks for the role back and
            // returns without ending the reconnect. ReconnectEnd then runs from
            // OnMasterClientSwitched.
            if (this.isMasterClient && PhotonNetwork.isMasterClient != this.isMasterClient)
            {
                PhotonNetwork.SetMasterClient(PhotonNetwork.player);
                return;
            }

            // ReconnectEnd returns early unless an attempt is in progress.
            ReconnectEnd();
			base.OnJoinedRoom();
        }

        /// <summary>
        /// OnJoinedLobby
        /// </summary>
        public override void OnJoinedLobby()
        {
            // 状態を復旧
            PhotonNetwork.SetPlayerCustomProperties(playerProperties);
            // Runs on every lobby join, not only during a reconnect.
            base.OnJoinedLobby();
        }

        /// <summary>
        /// OnReceivedRoomListUpdate
        /// </summary>
        public override void OnReceivedRoomListUpdate()
        {
            // The early return also skips the base callback outside a reconnect.
            if (!this.isReconnecting)
            {
                return;
            }                                   

            // The room list has arrived, so the saved room is joined now.
            Game.Instance.Launcher.Launch(JoinRoom());
            base.OnReceivedRoomListUpdate();
        }

        /// <summary>
        /// OnMasterClientSwitched
        /// </summary>
        public override void OnMasterClientSwitched(PhotonPlayer newMasterClient)
        {
            // Whichever recovery is in progress is finished here; when neither is, nothing
            // changes.
            if (this.isReconnecting)
            {
                // ゲーム開始前の再接続時
                ReconnectEnd();
            }
            else if (this.isWaitReconnecting)
            {
                // ゲーム開始後の再接続時は、新しいマスタークライアントのOnJoinedRoomは呼ばれないので、ここで処理する
                WaitReconnectEnd();
            }
            base.OnMasterClientSwitched(newMasterClient);
        }

        /// <summary>
        /// OnPhotonJoinRoomFailed
        /// </summary>
        public override void OnPhotonJoinRoomFailed(object[] codeAndMsg)
        {
            // A room that no longer exists cannot be rejoined. Setting the count to the maximum
            // makes the next increment exceed it: with a maximum of 3, the count becomes 3, then 4
            // > 3, which forces the disconnect.
            if (int.Parse(codeAndMsg[0].ToString()) == ExitGames.Client.Photon.ErrorCode.GameDoesNotExist)
            {
                this.reconnectCount = this.reconnectMaxCount;
            }

            // Cleared so the ReconnectStart guard lets the next attempt through.
            this.isReconnecting = false;
            ReconnectStart();
            base.OnPhotonJoinRoomFailed(codeAndMsg);
        }

        /// <summary>
        /// OnPhotonPlayerConnected
        /// </summary>
        public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
        {
            // The wait ends only if this client still holds the same master role it had at
            // construction.
            if (this.isWaitReconnecting && this.isMasterClient == PhotonNetwork.isMasterClient) 
            {
                WaitReconnectEnd();
            }
            base.OnPhotonPlayerConnected(newPlayer);
        }

        /// <summary>
        /// OnPhotonPlayerDisconnected
        /// </summary>
        public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
        {
            // An error that is already recorded is kept. This one reports the opponent's drop as a
            // Win.
            if (this.errorParam == null)
            {
                this.errorParam = new SyncBattleCtrl.PhotonErrorHandlerData(
                    SyncBattleCtrl.DialogType.EnemyDisconnect, BattleFinishType.Win, isConnectionError: true);
            }            
            WaitReconnectStart();
            base.OnPhotonPlayerDisconnected(otherPlayer);
        }
        
        /// <summary>
        /// OnDisconnectedFromPhoton
        /// </summary>
        public override void OnDisconnectedFromPhoton()
        {
            // Always overwrites any earlier error with this client's own disconnect, reported as a
            // Lose, then starts a retry.
            this.errorParam = new SyncBattleCtrl.PhotonErrorHandlerData(
                SyncBattleCtrl.DialogType.PlayerDisconnect, BattleFinishType.Lose, isConnectionError: true);
            this.isReconnecting = false;
            ReconnectStart();
            base.OnDisconnectedFromPhoton();
        }

        /// <summary>
        /// OnFailedToConnectToPhoton
        /// </summary>
        public override void OnFailedToConnectToPhoton(DisconnectCause cause)
        {
            this.errorParam = new SyncBattleCtrl.PhotonErrorHandlerData(
                SyncBattleCtrl.DialogType.PlayerDisconnect, BattleFinishType.Lose, isConnectionError: true);
            // Cleared so ReconnectStart does not treat this as an attempt already in progress.
            this.isReconnecting = false;
            ReconnectStart();
            base.OnFailedToConnectToPhoton(cause);
        }

        /// <summary>
        /// OnConnectionFail
        /// </summary>
        public override void OnConnectionFail(DisconnectCause cause)
        {
            // Only records the error; no retry starts from this callback.
            this.errorParam = new SyncBattleCtrl.PhotonErrorHandlerData(
                SyncBattleCtrl.DialogType.PlayerDisconnect, BattleFinishType.Lose, isConnectionError: true);
            base.OnConnectionFail(cause);
        }

        /// <summary>
        /// OnLeftRoom
        /// </summary>
        public override void OnLeftRoom()
        {
            // Leaving the room records a Lose error but starts no retry.
            this.errorParam = new SyncBattleCtrl.PhotonErrorHandlerData(
                SyncBattleCtrl.DialogType.PlayerDisconnect, BattleFinishType.Lose, isConnectionError: true);
            base.OnLeftRoom();
        }

        #endregion
    }
}
