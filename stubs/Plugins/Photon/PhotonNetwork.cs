// Stand-in for Photon Unity Networking (PUN classic): PhotonNetwork, with no server. Connecting,
// lobbies and rooms are kept in this process; the answers arrive one frame later as PUN's
// callbacks (OnConnectedToMaster, OnJoinedLobby, OnCreatedRoom, OnJoinedRoom, ...), sent by name to
// the active MonoBehaviours while the message queue runs. Written from the calls in src/.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using ExitGames.Client.Photon;
using UnityEngine;
using Debug = UnityEngine.Debug;

public static class PhotonNetwork
{
	public const int MAX_VIEW_IDS = 1000;

	public static PhotonLogLevel logLevel;
	public static bool autoCleanUpPlayerObjects = true;
	public static bool UsePrefabCache = true;
	public static Dictionary<string, GameObject> PrefabCache = new Dictionary<string, GameObject>();
	public static int sendRate = 20;
	public static int sendRateOnSerialize = 10;
	public static float BackgroundTimeout = 60f;
	public static int QuickResends;
	public static int MaxResendsBeforeDisconnect = 5;
	public static ServerSettings PhotonServerSettings = new ServerSettings();
	public static readonly NetworkingPeer networkingPeer = new NetworkingPeer();
	public static bool isMessageQueueRunning = true;
	public static TypedLobby lobby = TypedLobby.Default;

	public static PhotonPlayer player { get; private set; }
	public static Room room { get; private set; }
	public static PeerState connectionStateDetailed { get; private set; }
	public static bool insideLobby { get; private set; }

	static readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();
	static readonly Queue<Action> messages = new Queue<Action>();
	static readonly Stopwatch clock = Stopwatch.StartNew();
	static bool offline;
	static int lastUsedViewSubId;
	static PhotonHandler handler;

	static PhotonNetwork()
	{
		player = new PhotonPlayer(true);
		connectionStateDetailed = PeerState.PeerCreated;
	}

	sealed class PhotonHandler : MonoBehaviour
	{
		void Update()
		{
			while (PhotonNetwork.isMessageQueueRunning && messages.Count > 0) messages.Dequeue()();
		}
	}

	// Queues an answer for the next frame (the server's reply in a real connection).
	static void later(Action answer)
	{
		if (handler == null) {
			var go = new GameObject("PhotonMono");
			UnityEngine.Object.DontDestroyOnLoad(go);
			handler = go.AddComponent<PhotonHandler>();
		}
		messages.Enqueue(answer);
	}

	internal static void enqueue(string callback, params object[] args)
	{
		later(() => SendMonoMessage(callback, args));
	}

	// Calls the named callback on every active MonoBehaviour that has it, as PUN does.
	static void SendMonoMessage(string methodName, params object[] args)
	{
		foreach (var behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>()) {
			if (behaviour == null) continue;
			var method = behaviour.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
			if (method != null) method.Invoke(behaviour, args);
		}
	}

	internal static void merge(Hashtable target, Hashtable changes)
	{
		if (changes == null) return;
		foreach (var pair in changes) {
			if (pair.Value == null) target.Remove(pair.Key);
			else target[pair.Key] = pair.Value;
		}
	}

	public static bool offlineMode
	{
		get { return offline; }
		set
		{
			if (value == offline) return;
			offline = value;
			if (value) {
				connectionStateDetailed = PeerState.ConnectedToMaster;
				enqueue("OnConnectedToMaster");
			} else {
				room = null;
				connectionStateDetailed = PeerState.PeerCreated;
			}
		}
	}

	public static bool connected { get { return offline || (connectionStateDetailed != PeerState.PeerCreated && connectionStateDetailed != PeerState.Disconnected); } }

	public static bool connectedAndReady
	{
		get
		{
			if (offline) return true;
			switch (connectionStateDetailed) {
			case PeerState.ConnectedToMaster:
			case PeerState.JoinedLobby:
			case PeerState.Joined:
				return true;
			default:
				return false;
			}
		}
	}

	public static bool inRoom { get { return room != null; } }

	public static PhotonPlayer masterClient { get { return room != null ? room.master : null; } }

	public static bool isMasterClient { get { return offline || (room != null && room.master == player); } }

	public static PhotonPlayer[] playerList { get { return room != null ? room.players.ToArray() : new[] { player }; } }

	public static PhotonPlayer[] otherPlayers { get { return room != null ? room.players.Where(p => p != player).ToArray() : new PhotonPlayer[0]; } }

	public static double time { get { return clock.Elapsed.TotalSeconds; } }

	// The room runs in this process, so there is no round trip.
	public static int GetPing() { return 0; }

	// The in-process clock is the server's clock; there is nothing to fetch.
	public static void FetchServerTimestamp() { }

	public static bool ConnectUsingSettings(string gameVersion)
	{
		if (connected) return false;
		connectionStateDetailed = PeerState.ConnectingToMasterserver;
		later(() => {
			connectionStateDetailed = PeerState.ConnectedToMaster;
			SendMonoMessage("OnConnectedToPhoton");
			SendMonoMessage("OnConnectedToMaster");
		});
		return true;
	}

	public static bool Reconnect()
	{
		return ConnectUsingSettings(null);
	}

	public static void Disconnect()
	{
		if (offline) { offlineMode = false; return; }
		if (!connected) return;
		if (room != null) leave();
		insideLobby = false;
		connectionStateDetailed = PeerState.Disconnected;
		enqueue("OnDisconnectedFromPhoton");
	}

	public static bool JoinLobby()
	{
		return JoinLobby(null);
	}

	public static bool JoinLobby(TypedLobby typedLobby)
	{
		if (!connectedAndReady || room != null) return false;
		if (typedLobby != null) lobby = typedLobby;
		later(() => {
			insideLobby = true;
			connectionStateDetailed = PeerState.JoinedLobby;
			SendMonoMessage("OnJoinedLobby");
		});
		return true;
	}

	public static bool LeaveLobby()
	{
		if (!insideLobby) return false;
		insideLobby = false;
		connectionStateDetailed = PeerState.ConnectedToMaster;
		enqueue("OnLeftLobby");
		return true;
	}

	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		if (!connectedAndReady || room != null) return false;
		connectionStateDetailed = PeerState.Joining;
		later(() => {
			if (roomName != null && rooms.ContainsKey(roomName)) {
				fail("OnPhotonCreateRoomFailed", ErrorCode.GameIdAlreadyExists, "A game with the name " + roomName + " already exists.");
				return;
			}
			create(roomName, roomOptions, typedLobby);
		});
		return true;
	}

	public static bool JoinRoom(string roomName)
	{
		if (!connectedAndReady || room != null) return false;
		connectionStateDetailed = PeerState.Joining;
		later(() => {
			Room found;
			if (!rooms.TryGetValue(roomName ?? string.Empty, out found)) fail("OnPhotonJoinRoomFailed", ErrorCode.GameDoesNotExist, "Game " + roomName + " does not exist.");
			else if (!found.open) fail("OnPhotonJoinRoomFailed", ErrorCode.GameClosed, "Game " + roomName + " is closed.");
			else if (found.maxPlayers > 0 && found.playerCount >= found.maxPlayers) fail("OnPhotonJoinRoomFailed", ErrorCode.GameFull, "Game " + roomName + " is full.");
			else join(found);
		});
		return true;
	}

	public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		if (!connectedAndReady || room != null) return false;
		connectionStateDetailed = PeerState.Joining;
		later(() => {
			Room found;
			if (rooms.TryGetValue(roomName, out found)) join(found);
			else create(roomName, roomOptions, typedLobby);
		});
		return true;
	}

	public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers, MatchmakingMode matchingType, TypedLobby typedLobby, string sqlLobbyFilter, string[] expectedUsers)
	{
		if (!connectedAndReady || room != null) return false;
		connectionStateDetailed = PeerState.Joining;
		var inLobby = typedLobby ?? lobby;
		later(() => {
			var found = rooms.Values.FirstOrDefault(r => r.visible && r.open && r.lobby.Name == inLobby.Name
				&& (r.maxPlayers == 0 || r.playerCount < r.maxPlayers)
				&& (expectedMaxPlayers == 0 || r.maxPlayers == expectedMaxPlayers)
				&& (expectedCustomRoomProperties == null || expectedCustomRoomProperties.All(p => Equals(r.customProperties[p.Key], p.Value))));
			if (found == null) fail("OnPhotonRandomJoinFailed", ErrorCode.NoRandomMatchFound, "No match found");
			else join(found);
		});
		return true;
	}

	public static bool LeaveRoom()
	{
		if (room == null) return false;
		connectionStateDetailed = PeerState.Leaving;
		leave();
		later(() => {
			connectionStateDetailed = PeerState.ConnectedToMaster;
			SendMonoMessage("OnLeftRoom");
			SendMonoMessage("OnConnectedToMaster");
		});
		return true;
	}

	public static bool SetMasterClient(PhotonPlayer masterClientPlayer)
	{
		if (room == null || !room.players.Contains(masterClientPlayer)) return false;
		room.master = masterClientPlayer;
		enqueue("OnMasterClientSwitched", masterClientPlayer);
		return true;
	}

	public static void SetPlayerCustomProperties(Hashtable customProperties)
	{
		if (customProperties == null) {
			customProperties = new Hashtable();
			foreach (var key in player.customProperties.Keys.OfType<string>()) customProperties[key] = null;
		}
		merge(player.customProperties, customProperties);
		if (room != null) enqueue("OnPhotonPlayerPropertiesChanged", new object[] { new object[] { player, customProperties } });
	}

	public static int AllocateViewID()
	{
		int owner = Math.Max(player.ID, 0);
		for (int tries = 1; tries < MAX_VIEW_IDS; tries++) {
			lastUsedViewSubId = lastUsedViewSubId % (MAX_VIEW_IDS - 1) + 1;
			int id = owner * MAX_VIEW_IDS + lastUsedViewSubId;
			if (!networkingPeer.photonViews.ContainsKey(id)) return id;
		}
		throw new Exception("AllocateViewID: all " + (MAX_VIEW_IDS - 1) + " view IDs of player " + owner + " are in use");
	}

	// Objects made with PhotonNetwork.Instantiate would be destroyed here; the code makes none,
	// so only the view registry of the room is cleared.
	public static void DestroyAll()
	{
		if (isMasterClient) networkingPeer.photonViews.Clear();
	}

	static void fail(string callback, int code, string message)
	{
		connectionStateDetailed = insideLobby ? PeerState.JoinedLobby : PeerState.ConnectedToMaster;
		SendMonoMessage(callback, new object[] { new object[] { (short)code, message } });
	}

	static void create(string roomName, RoomOptions options, TypedLobby typedLobby)
	{
		if (string.IsNullOrEmpty(roomName)) roomName = Guid.NewGuid().ToString();
		var created = new Room(roomName, options, typedLobby ?? lobby);
		rooms[roomName] = created;
		join(created);
	}

	static void join(Room target)
	{
		insideLobby = false;
		room = target;
		player.ID = ++target.lastActorNumber;
		target.players.Add(player);
		bool createdIt = target.master == null;
		if (createdIt) target.master = player;
		connectionStateDetailed = PeerState.Joined;
		if (createdIt) SendMonoMessage("OnCreatedRoom");
		SendMonoMessage("OnJoinedRoom");
	}

	static void leave()
	{
		room.players.Remove(player);
		if (room.players.Count == 0) rooms.Remove(room.name);
		else if (room.master == player) room.master = room.players[0];
		room = null;
		player.ID = -1;
	}
}
