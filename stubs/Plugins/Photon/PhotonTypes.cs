// Stand-in for Photon Unity Networking (PUN classic): the room, player, lobby and message types
// and the callback interface, written from the calls in src/. Rooms live in Photon's cloud, which
// the server stand-in stands in for (see PhotonNetwork); a Room is this client's copy of its own.
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;

/// <summary>
/// Only three of PUN's targets are here; the buffered and via-server ones are missing.
/// </summary>
public enum PhotonTargets { All, Others, MasterClient }

// Why a connection dropped: the loopback gives no reason, so the default is all there is.
public enum DisconnectCause { }

public enum PeerState
{
	PeerCreated, ConnectingToNameServer, Authenticating, ConnectingToMasterserver, ConnectedToMaster,
	JoinedLobby, ConnectingToGameserver, Joining, Joined, Leaving, Disconnected
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

public class TypedLobby
{
	public static readonly TypedLobby Default = new TypedLobby();
	public string Name;
	public LobbyType Type;

	public TypedLobby() { Name = string.Empty; }

	public TypedLobby(string name, LobbyType type) { Name = name; Type = type; }
}

public class RoomOptions
{
	public bool isVisible = true;
	public bool isOpen = true;
	public byte maxPlayers;
	public Hashtable customRoomProperties;
	public string[] customRoomPropertiesForLobby;
}

public class Room
{
	bool isVisible, isOpen;
	public string name { get; private set; }
	public bool visible { get { return isVisible; } set { isVisible = value; PhotonNetwork.Send("room", "visible", isVisible, "open", isOpen); } }
	public bool open { get { return isOpen; } set { isOpen = value; PhotonNetwork.Send("room", "visible", isVisible, "open", isOpen); } }
	public int maxPlayers { get; private set; }
	public Hashtable customProperties { get; private set; }
	internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
	internal PhotonPlayer master;

	internal Room(string name, bool visible, bool open, int maxPlayers, Hashtable properties)
	{
		this.name = name;
		isVisible = visible;
		isOpen = open;
		this.maxPlayers = maxPlayers;
		customProperties = properties;
	}

	public int playerCount { get { return players.Count; } }

	// The change is this client's at once; the others in the room are told.
	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		PhotonNetwork.merge(customProperties, propertiesToSet);
		PhotonNetwork.Send("room_properties", "properties", ExitGames.Client.Photon.PhotonPeer.Write(propertiesToSet));
		PhotonNetwork.enqueue("OnPhotonCustomRoomPropertiesChanged", propertiesToSet);
	}
}

public class PhotonPlayer
{
	public int ID { get; internal set; }
	public string name { get; set; }
	public readonly bool isLocal;
	public Hashtable customProperties { get; private set; }

	internal PhotonPlayer(bool isLocal)
	{
		this.isLocal = isLocal;
		ID = -1;
		name = string.Empty;
		customProperties = new Hashtable();
	}

	public bool isMasterClient { get { return PhotonNetwork.masterClient == this; } }

	/// <summary>
	/// The ID is not padded, so player 3 reads "#3 'name'"; PUN pads it to two digits ("#03").
	/// </summary>
	public override string ToString() { return "#" + ID + " '" + name + "'"; }
}

public struct PhotonMessageInfo
{
	public readonly PhotonPlayer sender;
	public readonly double timestamp;
	public readonly PhotonView photonView;

	public PhotonMessageInfo(PhotonPlayer sender, double timestamp, PhotonView view)
	{
		this.sender = sender;
		this.timestamp = timestamp;
		photonView = view;
	}
}

// The values that OnPhotonSerializeView writes in order and reads back in the same order.
public class PhotonStream
{
	readonly List<object> data = new List<object>();
	int readIndex;

	public PhotonStream(bool write) { isWriting = write; }

	public bool isWriting { get; private set; }
	public bool isReading { get { return !isWriting; } }

	/// <summary>
	/// A reading stream silently drops what is sent; PUN logs an error for it.
	/// </summary>
	public void SendNext(object obj) { if (isWriting) data.Add(obj); }

	/// <summary>
	/// Past the last value this gives null, and a writing stream reads back its own values; PUN
	/// logs an error when a writing stream is read.
	/// </summary>
	public object ReceiveNext() { return readIndex < data.Count ? data[readIndex++] : null; }
}

public class ServerSettings
{
	public string AppID = string.Empty;
}

public class NetworkingPeer
{
	internal readonly Dictionary<int, PhotonView> photonViews = new Dictionary<int, PhotonView>();

	public void RegisterPhotonView(PhotonView view)
	{
		// A second view with an id already listed silently replaces the first; PUN logs an error
		// and removes the earlier view's object.
		if (view != null && view.viewID > 0) photonViews[view.viewID] = view;
	}
}

public interface IPunCallbacks
{
	void OnConnectedToPhoton();
	void OnLeftRoom();
	void OnMasterClientSwitched(PhotonPlayer newMasterClient);
	void OnPhotonCreateRoomFailed(object[] codeAndMsg);
	void OnPhotonJoinRoomFailed(object[] codeAndMsg);
	void OnCreatedRoom();
	void OnJoinedLobby();
	void OnLeftLobby();
	void OnFailedToConnectToPhoton(DisconnectCause cause);
	void OnConnectionFail(DisconnectCause cause);
	void OnDisconnectedFromPhoton();
	void OnPhotonInstantiate(PhotonMessageInfo info);
	void OnReceivedRoomListUpdate();
	void OnJoinedRoom();
	void OnPhotonPlayerConnected(PhotonPlayer newPlayer);
	void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer);
	void OnPhotonRandomJoinFailed(object[] codeAndMsg);
	void OnConnectedToMaster();
	void OnPhotonMaxCccuReached();
	void OnPhotonCustomRoomPropertiesChanged(Hashtable propertiesThatChanged);
	void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps);
	void OnUpdatedFriendList();
	void OnCustomAuthenticationFailed(string debugMessage);
	void OnCustomAuthenticationResponse(Dictionary<string, object> data);
	void OnWebRpcResponse(OperationResponse response);
	void OnOwnershipRequest(object[] viewAndPlayer);
	void OnLobbyStatisticsUpdate();
}

/// <summary>PUN's static helpers, as far as src/ calls them.</summary>
public static class Extensions
{
	public static bool Contains(int[] target, int nr)
	{
		return target != null && Array.IndexOf(target, nr) >= 0;
	}
}
