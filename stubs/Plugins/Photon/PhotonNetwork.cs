// Stand-in for Photon Unity Networking (PUN classic): PhotonNetwork. Photon's cloud is not rebuilt:
// its stand-in keeps the rooms in the server stand-in's process for every device (stubs/GameServer/
// Photon.cs), reached over the loopback (stubs/Loopback) at /photon; its time is that server's
// clock. The lobby is this client's own. Answers and what the server tells (players arriving and
// leaving, properties, RPCs) come in order, as PUN's callbacks (OnConnectedToMaster, OnJoinedLobby,
// OnCreatedRoom, OnJoinedRoom, OnPhotonPlayerConnected, ...) sent by name to the active
// MonoBehaviours while the message queue runs, one frame later at the soonest. Written from the
// calls in src/.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using ExitGames.Client.Photon;
using UnityEngine;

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

	static readonly ConcurrentQueue<Action> messages = new ConcurrentQueue<Action>();
	static readonly Stopwatch clock = Stopwatch.StartNew();
	static Loopback link;
	static double serverTimeOffset;
	static int ping;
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
			Action message;
			while (PhotonNetwork.isMessageQueueRunning && messages.TryDequeue(out message)) message();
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
			if (method == null) continue;
			// As the engine's SendMessage does, a callback that throws is logged and the others still run.
			try { method.Invoke(behaviour, args); } catch (TargetInvocationException e) { UnityEngine.Debug.LogException(e.InnerException); }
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
			// PUN refuses to enter offline mode while connected and logs an error. This stub
			// switches anyway and leaves any open link as it is.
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

	// The server's clock, as fetched at the connection.
	public static double time { get { return clock.Elapsed.TotalSeconds + serverTimeOffset; } }

	// The round trip of the connection's time fetch, in milliseconds.
	public static int GetPing() { return ping; }

	// The server's time is fetched once, at the connection; the loopback does not drift.
	public static void FetchServerTimestamp() { }

	/// <summary>
	/// gameVersion is ignored, so clients of every version share the server's rooms. PUN keeps
	/// players of different game versions apart.
	/// </summary>
	public static bool ConnectUsingSettings(string gameVersion)
	{
		if (connected) return false;
		connectionStateDetailed = PeerState.ConnectingToMasterserver;
		Loopback opened = null;
		opened = Open(message => messages.Enqueue(() => { if (link == opened) Received(message); }), () => messages.Enqueue(() => { if (link == opened) Lost(); }));
		Dictionary<string, object> reply = opened == null ? null : Time(opened);
		if (reply == null) {
			if (opened != null) opened.Close();
			connectionStateDetailed = PeerState.Disconnected;
			enqueue("OnFailedToConnectToPhoton", default(DisconnectCause));
			return true;
		}
		link = opened;
		later(() => {
			connectionStateDetailed = PeerState.ConnectedToMaster;
			SendMonoMessage("OnConnectedToPhoton");
			SendMonoMessage("OnConnectedToMaster");
		});
		return true;
	}

	static Loopback Open(Action<Dictionary<string, object>> received, Action closed)
	{
		try {
			return new Loopback("photon", received, closed);
		} catch (Exception e) {
			UnityEngine.Debug.LogWarning("Photon: no server: " + e.Message);
			return null;
		}
	}

	static Dictionary<string, object> Time(Loopback opened)
	{
		var rtt = Stopwatch.StartNew();
		Dictionary<string, object> reply = opened.Call(new Dictionary<string, object> { { "op", "time" } });
		if (reply == null) return null;
		ping = (int)rtt.ElapsedMilliseconds;
		serverTimeOffset = Convert.ToDouble(reply["time"]) + rtt.Elapsed.TotalSeconds / 2 - clock.Elapsed.TotalSeconds;
		return reply;
	}

	// A request to the server; its answer comes as a message.
	internal static void Send(string op, params object[] pairs)
	{
		if (link == null) return;
		var message = new Dictionary<string, object> { { "op", op } };
		for (int i = 0; i < pairs.Length; i += 2) message[(string)pairs[i]] = pairs[i + 1];
		link.Send(message);
	}

	// The connection dropped: the room is gone.
	static void Lost()
	{
		link = null;
		room = null;
		player.ID = -1;
		insideLobby = false;
		connectionStateDetailed = PeerState.Disconnected;
		SendMonoMessage("OnConnectionFail", default(DisconnectCause));
		SendMonoMessage("OnDisconnectedFromPhoton");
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
		if (link != null) link.Close();
		link = null;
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
		// No room list comes with it. PUN follows OnJoinedLobby with OnReceivedRoomListUpdate for
		// the lobby's rooms, which this stub never sends.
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
		// Offline mode has no link, so this call, and the other join calls, give false there. PUN
		// makes a local room at once in offline mode and calls OnCreatedRoom and OnJoinedRoom.
		if (!connectedAndReady || room != null || link == null) return false;
		connectionStateDetailed = PeerState.Joining;
		Send("create", "room", roomName, "lobby", (typedLobby ?? lobby).Name, "options", Options(roomOptions), "player", Me());
		return true;
	}

	public static bool JoinRoom(string roomName)
	{
		if (!connectedAndReady || room != null || link == null) return false;
		connectionStateDetailed = PeerState.Joining;
		Send("join", "room", roomName ?? string.Empty, "player", Me());
		return true;
	}

	public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		if (!connectedAndReady || room != null || link == null) return false;
		connectionStateDetailed = PeerState.Joining;
		Send("join_or_create", "room", roomName, "lobby", (typedLobby ?? lobby).Name, "options", Options(roomOptions), "player", Me());
		return true;
	}

	/// <summary>
	/// matchingType and expectedUsers are ignored here. Only the lobby, the player count, the
	/// expected properties and the filter reach the server.
	/// </summary>
	public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers, MatchmakingMode matchingType, TypedLobby typedLobby, string sqlLobbyFilter, string[] expectedUsers)
	{
		if (!connectedAndReady || room != null || link == null) return false;
		connectionStateDetailed = PeerState.Joining;
		Send("join_random", "lobby", (typedLobby ?? lobby).Name, "max", (int)expectedMaxPlayers, "expected", PhotonPeer.Write(expectedCustomRoomProperties),
			"filter", sqlLobbyFilter, "player", Me());
		return true;
	}

	static Dictionary<string, object> Options(RoomOptions options)
	{
		options = options ?? new RoomOptions();
		return new Dictionary<string, object> {
			{ "visible", options.isVisible }, { "open", options.isOpen }, { "max", (int)options.maxPlayers }, { "properties", PhotonPeer.Write(options.customRoomProperties) }
		};
	}

	static Dictionary<string, object> Me()
	{
		return new Dictionary<string, object> { { "name", player.name }, { "properties", PhotonPeer.Write(player.customProperties) } };
	}

	public static bool LeaveRoom()
	{
		if (room == null) return false;
		connectionStateDetailed = PeerState.Leaving;
		Send("leave");
		leave();
		later(() => {
			// A disconnection meanwhile leaves the client disconnected.
			bool back = connectionStateDetailed == PeerState.Leaving;
			if (back) connectionStateDetailed = PeerState.ConnectedToMaster;
			SendMonoMessage("OnLeftRoom");
			if (back) SendMonoMessage("OnConnectedToMaster");
		});
		return true;
	}

	public static bool SetMasterClient(PhotonPlayer masterClientPlayer)
	{
		if (room == null || !room.players.Contains(masterClientPlayer)) return false;
		room.master = masterClientPlayer;
		Send("master", "actor", masterClientPlayer.ID);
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
		Send("player_properties", "properties", PhotonPeer.Write(customProperties));
		if (room != null) enqueue("OnPhotonPlayerPropertiesChanged", new object[] { new object[] { player, customProperties } });
	}

	/// <summary>
	/// Allocated ids are not recorded: only ids of registered views are skipped. After the counter
	/// wraps, an id handed out but not yet on a view can be given again. PUN keeps allocated ids
	/// reserved until UnAllocateViewID.
	/// </summary>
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

	// Objects made with PhotonNetwork.Instantiate would be destroyed here; the code makes none
	// (its views are its own, with ids it allocates), so there is nothing to destroy.
	public static void DestroyAll()
	{
	}

	static void fail(string callback, int code, string message)
	{
		connectionStateDetailed = insideLobby ? PeerState.JoinedLobby : PeerState.ConnectedToMaster;
		SendMonoMessage(callback, new object[] { new object[] { (short)code, message } });
	}

	static void leave()
	{
		room = null;
		player.ID = -1;
	}

	static PhotonPlayer Remote(Dictionary<string, object> p)
	{
		var remote = new PhotonPlayer(false) { ID = Convert.ToInt32(p["id"]), name = (string)p["name"] };
		merge(remote.customProperties, PhotonPeer.Read((Dictionary<string, object>)p["properties"]));
		return remote;
	}

	static PhotonPlayer Actor(object id)
	{
		return room == null ? null : room.players.FirstOrDefault(p => p.ID == Convert.ToInt32(id));
	}

	// What the server answers and tells, in the order it came.
	static void Received(Dictionary<string, object> m)
	{
		switch ((string)m["ev"]) {
		case "failed":
			fail((string)m["callback"], Convert.ToInt32(m["code"]), (string)m["message"]);
			break;
		case "joined":
			insideLobby = false;
			player.ID = Convert.ToInt32(m["actor"]);
			room = new Room((string)m["room"], (bool)m["visible"], (bool)m["open"], Convert.ToInt32(m["max"]), PhotonPeer.Read((Dictionary<string, object>)m["properties"]));
			foreach (Dictionary<string, object> p in (List<object>)m["players"]) room.players.Add(Convert.ToInt32(p["id"]) == player.ID ? player : Remote(p));
			room.master = Actor(m["master"]);
			connectionStateDetailed = PeerState.Joined;
			if ((bool)m["created"]) SendMonoMessage("OnCreatedRoom");
			SendMonoMessage("OnJoinedRoom");
			break;
		case "arrived": {
			if (room == null) break;
			PhotonPlayer arrived = Remote((Dictionary<string, object>)m["player"]);
			room.players.Add(arrived);
			SendMonoMessage("OnPhotonPlayerConnected", arrived);
			break;
		}
		case "gone": {
			PhotonPlayer gone = Actor(m["actor"]), master = room == null ? null : room.master;
			if (gone == null) break;
			room.players.Remove(gone);
			room.master = Actor(m["master"]);
			SendMonoMessage("OnPhotonPlayerDisconnected", gone);
			if (room != null && room.master != master) SendMonoMessage("OnMasterClientSwitched", room.master);
			break;
		}
		case "master":
			if (room == null) break;
			room.master = Actor(m["actor"]);
			SendMonoMessage("OnMasterClientSwitched", room.master);
			break;
		case "room_properties": {
			if (room == null) break;
			Hashtable changes = PhotonPeer.Read((Dictionary<string, object>)m["properties"]);
			merge(room.customProperties, changes);
			SendMonoMessage("OnPhotonCustomRoomPropertiesChanged", changes);
			break;
		}
		case "player_properties": {
			PhotonPlayer changed = Actor(m["actor"]);
			if (changed == null) break;
			Hashtable changes = PhotonPeer.Read((Dictionary<string, object>)m["properties"]);
			merge(changed.customProperties, changes);
			SendMonoMessage("OnPhotonPlayerPropertiesChanged", new object[] { new object[] { changed, changes } });
			break;
		}
		case "rpc": {
			PhotonView view;
			int id = Convert.ToInt32(m["view"]);
			if (!networkingPeer.photonViews.TryGetValue(id, out view) || view == null) {
				UnityEngine.Debug.LogWarning("Photon: an RPC " + m["method"] + " for view " + id + ", which is not here");
				break;
			}
			view.Invoke((string)m["method"], ((List<object>)m["args"]).Select(PhotonPeer.Read).ToArray(), Actor(m["sender"]) ?? new PhotonPlayer(false));
			break;
		}
		}
	}
}
