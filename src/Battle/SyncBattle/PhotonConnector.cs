/*
 * Wraps PUN as a lazily created singleton that survives scene loads. Awake registers the custom
 * serializers for the battle command and parameter types, sets PUN's global options, and attaches
 * the PhotonView. PUN calls the callback methods on this object, which forwards each one to every
 * registered IPunCallbacks receiver. RPC handlers are added as extra components on the same
 * GameObject so the PhotonView can find their RPC methods. Connecting and joining start coroutines
 * that poll PUN every frame and run the caller's callback once the connection or room is ready.
 * Dispose tears everything down once and clears the singleton.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ExitGames.Client.Photon;
using DataModel;
using Battle.SyncBattle.Core.Command;
namespace Battle.SyncBattle {
	/// <summary>
	/// Photonによるオンライン通信をハンドリングする
	/// </summary>
	[RequireComponent(typeof(PhotonView))]
	public class PhotonConnector : MonoBehaviour, IDisposable, IPunCallbacks {
		private const PhotonLogLevel photonLogLevel = PhotonLogLevel.ErrorsOnly;

#region Instatnce
		public static PhotonConnector instance;
		/// <summary>
		/// On first access this creates a GameObject and adds the component, which runs Awake at
		/// once, so the lists and PhotonView are ready before the getter returns.
		/// </summary>
		public static PhotonConnector Instance {
			get {
				if(instance == null) {
					var container = new GameObject("PhotonConnector");
					instance = container.AddComponent<PhotonConnector>();
				}
				return instance;
			}
		}
#endregion

#region Property
		/// <summary>
		/// Shared by every RegisterRpcCommand component and set from the room's view ID in the
		/// lobby callbacks.
		/// </summary>
		public PhotonView PhotonView { get { return this.photonView; } }

		public BattlePhotonServerTime ServerTime { get { return this.photonServerTime; } }

		public bool PhotonOfflineMode { get { return PhotonNetwork.offlineMode; } }

		// 各シーンから意図的に接続する以外は、シーンをまたいでの画面表示中にタイムアウト切断してしまうことがあるため、切断しないシーンを定義した
		private static readonly SceneName[] KeepConnectScenes = new[] {
			SceneName.SyncBattle,
			SceneName.Home,
		};
#endregion

#region Field
		private PhotonView photonView;
		private BattlePhotonServerTime photonServerTime;

		/// <summary>Photonからのコールバックを受け取るハンドラ</summary>
		private List<IPunCallbacks> PhotonCallbackReceiver;

		/// <summary>PhotonRpcCommand</summary>
		private List<PhotonRpcCommand> PhotonRpcReceiver;

		/// <summary>一度disposedならtrue</summary>
		private bool isAlreadyDispose = false;

		/// <summary>ランダム入室の入室待ちコルーチン</summary>
		private Coroutine waitJoinRandomRoom;
#endregion

#region UnityMethod
		void Awake() {

			#region PhotonSerializeData
			/// 同期戦闘処理のPUNについて
			/// PUNでは同期したい値（int,float,string…等）を与えれば、鯖から全クライアントに同期してくれる機能などを色々持っているが、
			/// PUNの同期呼び出し時に、フレームレートで処理を行うため、当然、クライアントのフレームレートがズレていた場合には処理の呼び出し回数が変わってしまう。
			/// （フレームレートの目標は60fpsだが、処理の重さによっては下がったりするため、常に60fpsというわけにはいかない。）
			/// 戦闘は常に順番通りかつ同じタイミングである必要があるため、PUNの機能とフレームレートが原因でこの仕組みを利用することはできなかった。
			/// もし上記の問題が解消された場合には、同期処理待ちの秒数がないことから、ゲーム処理の同期間隔は飛躍的に改善されるのではないかと思われる。
			/// （現状では、少なくとも一つ処理を同期するのに15fps（４分の１フレーム）程度掛かっている。）
			/// ※上記由来のため、戦闘処理内で処理を同期する際には、必ずサーバ通信が発生したときのみ行うようにする必要がある。
			/// PUNから受け取ったデータを格納するだけの関数を用意する。実際に中身を取り出す処理は、クライアントのフレームに依存しないように別に処理する。
			PhotonPeer.RegisterType(typeof(SyncAttackCommand), (byte)97, SyncAttackCommand.Serialize, SyncAttackCommand.Deserialize);
			// Each byte code tells PUN which type a payload holds. Every client must register the
			// same type under the same code, and no two types may share a code, or a payload is
			// decoded as the wrong type.
			PhotonPeer.RegisterType(typeof(SyncUseSkillCommand), (byte)98, SyncUseSkillCommand.Serialize, SyncUseSkillCommand.Deserialize);
			PhotonPeer.RegisterType(typeof(SyncAddDebuffCommand), (byte)99, SyncAddDebuffCommand.Serialize, SyncAddDebuffCommand.Deserialize);
			PhotonPeer.RegisterType(typeof(SyncHeroSortieCommand), (byte)100, SyncHeroSortieCommand.Serialize, SyncHeroSortieCommand.Deserialize);
			PhotonPeer.RegisterType(typeof(SyncBeginBuildCommand), (byte)101, SyncBeginBuildCommand.Serialize, SyncBeginBuildCommand.Deserialize);
			PhotonPeer.RegisterType(typeof(SyncBuildCommand), (byte)102, SyncBuildCommand.Serialize, SyncBuildCommand.Deserialize);
			PhotonPeer.RegisterType(typeof(SyncCreateWeaponCommand), (byte)103, SyncCreateWeaponCommand.Serialize, SyncCreateWeaponCommand.Deserialize);
			PhotonPeer.RegisterType(typeof(SyncWorkerSortieCommand), (byte)104, SyncWorkerSortieCommand.Serialize, SyncWorkerSortieCommand.Deserialize);
			PhotonPeer.RegisterType(typeof(SyncHarvesterSortieCommand), (byte)105, SyncHarvesterSortieCommand.Serialize, SyncHarvesterSortieCommand.Deserialize);
			PhotonPeer.RegisterType(typeof(SyncResourceLandSpawnCommand), (byte)106, SyncResourceLandSpawnCommand.Serialize, SyncResourceLandSpawnCommand.Deserialize);
			PhotonPeer.RegisterType(typeof(SyncBuildingDemolitionCommand), (byte)107, SyncBuildingDemolitionCommand.Serialize, SyncBuildingDemolitionCommand.Deserialize);
			PhotonPeer.RegisterType(typeof(SyncDamageBySkillCommand), (byte)108, SyncDamageBySkillCommand.Serialize, SyncDamageBySkillCommand.Deserialize);
			PhotonPeer.RegisterType(typeof(SyncDeadCommand), (byte)109, SyncDeadCommand.Serialize, SyncDeadCommand.Deserialize);
			PhotonPeer.RegisterType(typeof(SyncHealBySkillCommand), (byte)110, SyncHealBySkillCommand.Serialize, SyncHealBySkillCommand.Deserialize);
			PhotonPeer.RegisterType(typeof(SyncUpdateBuffCommand), (byte)121, SyncUpdateBuffCommand.Serialize, SyncUpdateBuffCommand.Deserialize);
			PhotonPeer.RegisterType(typeof(SyncModelCompleteCommand), (byte)122, SyncModelCompleteCommand.Serialize, SyncModelCompleteCommand.Deserialize);
			// The parameter and log types use the static helpers in PhotonRegistType, not methods
			// on the types themselves.
			PhotonPeer.RegisterType(typeof(SyncBattalionParam), (byte)111, PhotonRegistType.SerializeSyncBattalionParam, PhotonRegistType.DeserializeSyncBattalionParam);
			PhotonPeer.RegisterType(typeof(SyncBuildingParam), (byte)112, PhotonRegistType.SerializeSyncBuildingParam, PhotonRegistType.DeserializeSyncBuildingParam);
			PhotonPeer.RegisterType(typeof(SyncHeroParam), (byte)113, PhotonRegistType.SerializeSyncHeroParam, PhotonRegistType.DeserializeSyncHeroParam);
			PhotonPeer.RegisterType(typeof(SyncWeaponParam), (byte)114, PhotonRegistType.SerializeSyncWeaponParam, PhotonRegistType.DeserializeSyncWeaponParam);
			PhotonPeer.RegisterType(typeof(SyncResourceLandParam), (byte)115, PhotonRegistType.SerializeSyncResourceLandParam, PhotonRegistType.DeserializeSyncResourceLandParam);
			PhotonPeer.RegisterType(typeof(SyncHarvesterParam), (byte)116, PhotonRegistType.SerializeSyncHarvesterParam, PhotonRegistType.DeserializeSyncHarvesterParam);
			PhotonPeer.RegisterType(typeof(SyncWorkerParam), (byte)117, PhotonRegistType.SerializeSyncWorkerParam, PhotonRegistType.DeserializeSyncWorkerParam);
			PhotonPeer.RegisterType(typeof(SyncHeroBuffParam), (byte)118, PhotonRegistType.SerializeSyncHeroBuffParam, PhotonRegistType.DeserializeSyncHeroBuffParam);
			PhotonPeer.RegisterType(typeof(SyncCommandLog), (byte)119, PhotonRegistType.SerializeSyncCommandLog, PhotonRegistType.DeserializeSyncCommandLog);
			PhotonPeer.RegisterType(typeof(AddEffectSkill), (byte)120, PhotonRegistType.SerializeAddEffectSkill, PhotonRegistType.DeserializeAddEffectSkill);
			#endregion
			// Photonの初期化
			PhotonNetwork.logLevel = photonLogLevel;
			// With this off, networked objects stay in the room when the player who made them
			// leaves.
			PhotonNetwork.autoCleanUpPlayerObjects = false;
			PhotonNetwork.UsePrefabCache = false;            // PrefabのRuntimeCacheは、開発中は無効にしておいたほうがPrefabの修正反映が見やすくて良い
			PhotonNetwork.PrefabCache.Clear();               // 開発中も初回だけキャッシュは有効にしておく

			// Photon同期
			PhotonNetwork.sendRate = 10;              // 10fpsで同期
			// Matches sendRate, so OnPhotonSerializeView runs at the same 10 per second as
			// outgoing sends.
			PhotonNetwork.sendRateOnSerialize = 10;
			// Seconds PUN keeps the connection alive while the app is in the background.
			PhotonNetwork.BackgroundTimeout = 3f;

			// Photon再送処理
			if(Model.Instance != null && Model.Instance.D.SyncBattleService != null) {
				// Resend settings come from server config only when the model and service exist;
				// otherwise PUN's defaults stay in place.
				var config = Model.Instance.D.SyncBattleService.Config;
				// 尚、QuickResendsは遅延がそこそこあっても、再送回数抑えてる側が再処理を行ってしまい、キューにコマンドがドバっと溜まるみたいで、逆効果
				// ※倍速でほぼ瞬間再生してる間に大量のコマンドが飛び込んできて、その後、再送分のコマンドが処理されていくみたいな感じ
				PhotonNetwork.QuickResends = config.quick_resends;											// 1.1.7で0,1,2の設定が提供されたもの。小規模向けのオプションとのこと
				// How many resends of a reliable message PUN tries before it drops the connection.
				PhotonNetwork.MaxResendsBeforeDisconnect = config.max_resends_before_disconnect;
			}

			// Reuses components already on the object, such as the PhotonView that
			// RequireComponent adds, and adds them only when missing.
			photonView = gameObject.GetComponent<PhotonView>() ?? gameObject.AddComponent<PhotonView>();
			photonServerTime = gameObject.GetComponent<BattlePhotonServerTime>() ?? gameObject.AddComponent<BattlePhotonServerTime>();

			// Created here so that the register and forward methods never see a null list once the
			// instance exists.
			PhotonCallbackReceiver = new List<IPunCallbacks>();
			PhotonRpcReceiver = new List<PhotonRpcCommand>();

			// Keeps the connector, its RPC components and the connection across scene loads.
			DontDestroyOnLoad(gameObject);
		}

		void OnDestroy() {
			// Dispose destroys this GameObject, which brings the call back here; the
			// isAlreadyDispose flag stops the second run.
			this.Dispose();
		}
#endregion

		/// <summary>
		/// PhotonRpcCommandの要素を追加する
		/// </summary>
		public T RegisterRpcCommand<T>() where T : PhotonRpcCommand {
			// Added to this GameObject because PUN only routes RPCs to components on the
			// PhotonView's object. Calling again with the same T adds a second component.
			var command = this.gameObject.AddComponent<T>();
			command.Initialize(this.PhotonView);
			PhotonRpcReceiver.Add(command);
			// Without the refresh, the PhotonView keeps its old component list and RPCs to the new
			// component are not found.
			photonView.RefreshRpcMonoBehaviourCache();
			return command;
		}

		/// <summary>
		/// PhotonRpcCommandの要素を削除する
		/// </summary>
		public void RemoveRpcCommand(PhotonRpcCommand command) {
			// Drops the command from the list before destroying the component, then refreshes so
			// the view stops routing to it.
			PhotonRpcReceiver.Remove(command);
			GameObject.Destroy(command);
			photonView.RefreshRpcMonoBehaviourCache();
		}

		/// <summary>
		/// PhotonRpcCommandの要素をクリアする
		/// </summary>
		public void ClearRpcCommand() {
			// Destroys each component first, then empties the list.
			PhotonRpcReceiver.ForEach(GameObject.Destroy);
			PhotonRpcReceiver.Clear();
			photonView.RefreshRpcMonoBehaviourCache();
		}

		/// <summary>
		/// Photonコールバックのレシーバを追加する
		/// </summary>
		public void RegisterReceiver(IPunCallbacks receiver) {
			// Nothing prevents duplicates; a receiver added twice gets each callback twice, and
			// Remove takes out one entry.
			PhotonCallbackReceiver.Add(receiver);
		}

		/// <summary>
		/// Photonコールバックのレシーバを削除する
		/// </summary>
		public void RemoveReceiver(IPunCallbacks receiver) {
			PhotonCallbackReceiver.Remove(receiver);
		}

		/// <summary>
		/// Photonコールバックのレシーバをクリアする
		/// </summary>
		public void ClearReceiver() {
			PhotonCallbackReceiver.Clear();
		}

		/// <summary>
		/// Photonに接続する
		/// </summary>
		public void Connect(Action onConnected) {

			// The version string keeps clients that use a different string out of each other's
			// rooms.
			PhotonNetwork.ConnectUsingSettings("1.0");

			// With a null callback the connection still starts, but InitializePhotonPlayer is
			// never run, so the player name and ID are not set.
			if(onConnected == null) return;

			// 接続完了まで待ってから、ｺｰﾙﾊﾞｯｸ
			Action callback = () => {
				//--- 接続したとき
				InitializePhotonPlayer();
				// Player properties are written before the caller runs, so its code can rely on
				// them.
				onConnected();
			};
			StartCoroutine(WaitForConnect(callback));
		}
		/// <summary>
		/// プレイヤー作成
		/// </summary>
		private static void InitializePhotonPlayer() {
			// Clears the old properties, sets the name, then initializes properties before the
			// player ID is set on top of them.
			PhotonCustomProperty.Clear();
			PhotonNetwork.player.name = Model.Instance.D.PlayerService.Name;
			PhotonCustomProperty.Initialize();

			PhotonCustomProperty.PlayerID = Model.Instance.D.PlayerService.ID;
		}
		/// <summary>
		/// フレームで接続完了監視してコールバック
		/// </summary>
		private System.Collections.IEnumerator WaitForConnect(System.Action callback) {
			while(!PhotonNetwork.connectedAndReady) yield return null;
			// Polls once per frame with no timeout; it waits until PUN is connected and ready, or
			// until this object is destroyed.
			callback();
		}

		/// <summary>
		/// ルーム作成
		/// </summary>
		/// <param name="roomName"></param>
		/// <param name="roomOptions"></param>
		/// <param name="typedLobby"></param>
		/// <returns></returns>
		public bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby) {
			// Returns PUN's result for sending the request; the room itself only comes later
			// through OnCreatedRoom and OnJoinedRoom.
			return PhotonNetwork.CreateRoom(roomName, roomOptions, typedLobby);
		}

		/// <summary>
		/// ルーム入室
		/// </summary>
		/// <param name="roomName"></param>
		/// <returns></returns>
		public bool JoinRoom(string roomName) {
			return PhotonNetwork.JoinRoom(roomName);
		}

		/// <summary>
		/// 部屋がなければ新規作成する
		/// </summary>
		/// <param name="roomName"></param>
		public void JoinOrCreateRoom(string roomName, RoomOptions options, Action onCreate) {
			// Uses the default lobby.
			JoinOrCreateRoom(roomName, options, TypedLobby.Default, onCreate);
		}
		public void JoinOrCreateRoom(string roomName, RoomOptions options, TypedLobby lobby, Action onCreate = null) {
			PhotonNetwork.JoinOrCreateRoom(roomName, options, lobby);

			Action callback = () => {
				// When this client is master client it clears networked objects still in the room,
				// then runs the caller's callback.
				if(PhotonNetwork.isMasterClient) PhotonNetwork.DestroyAll();
				if(onCreate != null) onCreate();
			};
			// This coroutine is not stored, so a failed join leaves it polling.
			StartCoroutine(WaitForJoinRoom(callback));
		}

		/// <summary>
		/// ランダムなルームに入室する
		/// </summary>
		/// <param name="exCustomRoomProperty"></param>
		/// <param name="exMaxPlayers"></param>
		public void JoinRandomRoom(ExitGames.Client.Photon.Hashtable exCustomRoomProperty, byte exMaxPlayers, MatchmakingMode matchingMode, TypedLobby lobby, string filter, Action onCreate = null) {
			// The final null is the expected-users list; no slots are reserved.
			PhotonNetwork.JoinRandomRoom(exCustomRoomProperty, exMaxPlayers, matchingMode, lobby, filter, null);

			Action callback = () => {
				if(PhotonNetwork.isMasterClient) PhotonNetwork.DestroyAll();
				if(onCreate != null) onCreate();
			};
			// Stored so that OnPhotonRandomJoinFailed can stop the wait when no room is found.
			waitJoinRandomRoom = StartCoroutine(WaitForJoinRoom(callback));
		}

		/// <summary>
		/// フレーム待機でのルーム入室待ち
		/// </summary>
		/// <returns></returns>
		IEnumerator WaitForJoinRoom(Action callback) {
			while(PhotonNetwork.room == null) yield return null;
			// Runs only after PhotonNetwork.room is set, on the frame the join or create
			// completes.
			if(callback != null) callback();
		}

		/// <summary>
		/// ネットワーク遮断モードにする
		/// </summary>
		public void Offline() {
			// Leaves and disconnects first, then turns on offline mode.
			Disconnect();
			PhotonNetwork.offlineMode = true;
		}
		/// <summary>
		/// Photonの接続を切る
		/// </summary>
		public static void Disconnect() {
			// Leaves the room, then the lobby, then the server; each step runs only if that state
			// is active, so calling this when already offline does nothing.
			if(PhotonNetwork.inRoom)
				PhotonNetwork.LeaveRoom();

			if(PhotonNetwork.insideLobby)
				PhotonNetwork.LeaveLobby();

			if(PhotonNetwork.connected)
				PhotonNetwork.Disconnect();
		}

		// ここから下はコールバック用の連絡網
		public void OnPhotonInstantiate(PhotonMessageInfo info) { PhotonCallbackReceiver.ForEach(r => r.OnPhotonInstantiate(info)); }
		/// <summary>
		/// Each receiver gets the call in the order it was registered; if no receiver is registered
		/// the callback is dropped.
		/// </summary>
		public void OnConnectedToPhoton() { PhotonCallbackReceiver.ForEach(r => r.OnConnectedToPhoton()); }
		public void OnDisconnectedFromPhoton() { PhotonCallbackReceiver.ForEach(r => r.OnDisconnectedFromPhoton()); }
		public void OnMasterClientSwitched(PhotonPlayer newMasterClient) { PhotonCallbackReceiver.ForEach(r => r.OnMasterClientSwitched(newMasterClient)); }
		public void OnCreatedRoom() { PhotonCallbackReceiver.ForEach(r => r.OnCreatedRoom()); }
		public void OnJoinedRoom() { PhotonCallbackReceiver.ForEach(r => r.OnJoinedRoom()); }
		public void OnLeftRoom() { PhotonCallbackReceiver.ForEach(r => r.OnLeftRoom()); }
		public void OnJoinedLobby() { PhotonCallbackReceiver.ForEach(r => r.OnJoinedLobby()); }
		public void OnLeftLobby() { PhotonCallbackReceiver.ForEach(r => r.OnLeftLobby()); }
		public void OnPhotonPlayerConnected(PhotonPlayer newPlayer) { PhotonCallbackReceiver.ForEach(r => r.OnPhotonPlayerConnected(newPlayer)); }
		public void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) { PhotonCallbackReceiver.ForEach(r => r.OnPhotonPlayerDisconnected(otherPlayer)); }
		public void OnReceivedRoomListUpdate() { PhotonCallbackReceiver.ForEach(r => r.OnReceivedRoomListUpdate()); }
		public void OnFailedToConnectToPhoton(DisconnectCause cause) { PhotonCallbackReceiver.ForEach(r => r.OnFailedToConnectToPhoton(cause)); }
		public void OnConnectionFail(DisconnectCause cause) { PhotonCallbackReceiver.ForEach(r => r.OnConnectionFail(cause)); }
		public void OnPhotonCreateRoomFailed(object[] codeAndMsg) { PhotonCallbackReceiver.ForEach(r => r.OnPhotonCreateRoomFailed(codeAndMsg)); }
		public void OnPhotonJoinRoomFailed(object[] codeAndMsg) { PhotonCallbackReceiver.ForEach(r => r.OnPhotonJoinRoomFailed(codeAndMsg)); }
		public void OnPhotonRandomJoinFailed(object[] codeAndMsg) {
			// The room will not arrive after a failed random join, so the polling coroutine is
			// stopped before receivers are told.
			if(waitJoinRandomRoom != null) { StopCoroutine(waitJoinRandomRoom); waitJoinRandomRoom = null; }
			PhotonCallbackReceiver.ForEach(r => r.OnPhotonRandomJoinFailed(codeAndMsg));
		}
		public void OnConnectedToMaster() { PhotonCallbackReceiver.ForEach(r => r.OnConnectedToMaster()); }
		public void OnPhotonMaxCccuReached() { PhotonCallbackReceiver.ForEach(r => r.OnPhotonMaxCccuReached()); }
		public void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable propertiesThatChanged) { PhotonCallbackReceiver.ForEach(r => r.OnPhotonCustomRoomPropertiesChanged(propertiesThatChanged)); }
		public void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps) { PhotonCallbackReceiver.ForEach(r => r.OnPhotonPlayerPropertiesChanged(playerAndUpdatedProps)); }
		public void OnUpdatedFriendList() { PhotonCallbackReceiver.ForEach(r => r.OnUpdatedFriendList()); }
		public void OnCustomAuthenticationFailed(string debugMessage) { PhotonCallbackReceiver.ForEach(r => r.OnCustomAuthenticationFailed(debugMessage)); }
		public void OnCustomAuthenticationResponse(Dictionary<string, object> data) { PhotonCallbackReceiver.ForEach(r => r.OnCustomAuthenticationResponse(data)); }
		public void OnWebRpcResponse(OperationResponse response) { PhotonCallbackReceiver.ForEach(r => r.OnWebRpcResponse(response)); }
		public void OnOwnershipRequest(object[] viewAndPlayer) { PhotonCallbackReceiver.ForEach(r => r.OnOwnershipRequest(viewAndPlayer)); }
		public void OnLobbyStatisticsUpdate() { PhotonCallbackReceiver.ForEach(r => r.OnLobbyStatisticsUpdate()); }

		/*
		 * *********************************************
		 * Dispose処理
		 * *********************************************
		 */
		public void Dispose() {
			// Ensures teardown runs once even though both OnDestroy and outside callers reach it.
			if(isAlreadyDispose) return;
			isAlreadyDispose = true;

			// RPC components and receivers are removed before disconnecting, so the leave and
			// disconnect callbacks that follow reach no receivers.
			ClearRpcCommand();
			ClearReceiver();
			Disconnect();
			GameObject.Destroy(this.gameObject);
			// Clearing the static field makes the next Instance access build a new connector.
			instance = null;
			photonView = null;
		}
	}

	/// <summary>
	/// PhotonPlayer拡張クラス
	/// </summary>
	static public class PhotonPlayerExt {
		/// <summary> プレイヤー固有の数字IDを取得する </summary>
		static public int GetID(this PhotonPlayer player) {
			// Casts directly, so the "pid" property must already be set and hold an int.
			return (int)player.customProperties["pid"];
		}
		/// <summary> 陣営IDを取得する </summary>
		static public int GetPlayerGroupID(this PhotonPlayer player) {
			// The master client is group 0 and every other player is group 1; if the master
			// switches, the group IDs switch with it.
			return player.isMasterClient == true ? 0 : 1;
		}
		/// <summary> プレイヤーの状態を取得する </summary>
		static public BattleBaseCtrl.Status GetStatus(this PhotonPlayer player) {
			// Stored as an int and cast to the Status enum.
			return (BattleBaseCtrl.Status)(int)player.customProperties["s"];
		}
		/// <summary> 状態同期ログ : 準備完了しているか </summary>
		static public bool IsReady(this PhotonPlayer player) {
			// Stored as a short; any nonzero value counts as ready.
			return Convert.ToBoolean( (short)player.customProperties["r"] );
		}
		/// <summary> 状態同期ログ : 戦闘開始時刻 </summary>
		static public double GetStartingPoint(this PhotonPlayer player) {
			// Read as a double, so the value must have been stored as a double.
			return (double)player.customProperties["sp"];
		}
		/// <summary> コマンダー同期処理が終了しているか </summary>
		static public bool GetAllSyncReady(this PhotonPlayer player) {
			// Stored as a short, like "r"; any nonzero value means true.
			return Convert.ToBoolean( (short)player.customProperties["asr"] );
		}
	}
}
