/*
 * Turns every Photon callback of IPunCallbacks into a public event, so other code can react to
 * connection, lobby, room and player changes by subscribing instead of implementing the interface.
 * Each callback method checks whether its matching Hook event has any subscriber and, if so,
 * raises it with the same arguments it received. Subclasses can override the virtual methods to
 * add their own handling; an override that does not call the base method stops that event from
 * firing. OnCustomAuthenticationResponse is the only method not declared virtual, so subclasses
 * cannot override it.
 */
using System;
using System.Collections.Generic;

namespace Battle.SyncBattle
{
  /// <summary>Photonのコールバックをイベントへ委譲する基底クラス</summary>
  public abstract class DelegatableIPunCallbacks : IPunCallbacks
  {
    /// <summary>
    /// Protected, so the class can only be constructed through a subclass.
    /// </summary>
    protected DelegatableIPunCallbacks()
    {
    }

    /// <summary>
    /// An event with no subscriber is null, and the matching callback then does nothing.
    /// </summary>
    public event Action OnConnectedToPhotonHook;
    public event Action OnLeftRoomHook;
    public event Action<PhotonPlayer> OnMasterClientSwitchedHook;
    /// <summary>
    /// The failure payload array is passed through untouched; subscribers unpack the code and
    /// message themselves.
    /// </summary>
    public event Action<object[]> OnPhotonCreateRoomFailedHook;
    public event Action<object[]> OnPhotonJoinRoomFailedHook;
    public event Action OnCreatedRoomHook;
    public event Action OnJoinedLobbyHook;
    public event Action OnLeftLobbyHook;
    public event Action<DisconnectCause> OnFailedToConnectToPhotonHook;
    public event Action<DisconnectCause> OnConnectionFailHook;
    public event Action OnDisconnectedFromPhotonHook;
    public event Action<PhotonMessageInfo> OnPhotonInstantiateHook;
    public event Action OnReceivedRoomListUpdateHook;
    public event Action OnJoinedRoomHook;
    public event Action<PhotonPlayer> OnPhotonPlayerConnectedHook;
    public event Action<PhotonPlayer> OnPhotonPlayerDisconnectedHook;
    public event Action<object[]> OnPhotonRandomJoinFailedHook;
    public event Action OnConnectedToMasterHook;
    public event Action OnPhotonMaxCccuReachedHook;
    /// <summary>
    /// This is the Photon client Hashtable, not System.Collections.Hashtable; only the properties
    /// that changed are passed.
    /// </summary>
    public event Action<ExitGames.Client.Photon.Hashtable> OnPhotonCustomRoomPropertiesChangedHook;
    /// <summary>
    /// The array carries the player and the updated properties together, unsplit, as Photon
    /// delivered them.
    /// </summary>
    public event Action<object[]> OnPhotonPlayerPropertiesChangedHook;
    public event Action OnUpdatedFriendListHook;
    public event Action<string> OnCustomAuthenticationFailedHook;
    public event Action<Dictionary<string, object>> OnCustomAuthenticationResponseHook;
    public event Action<ExitGames.Client.Photon.OperationResponse> OnWebRpcResponseHook;
    /// <summary>
    /// The view and the requesting player are passed as one object array, as Photon delivered them.
    /// </summary>
    public event Action<object[]> OnOwnershipRequestHook;
    public event Action OnLobbyStatisticsUpdateHook;

    public virtual void OnConnectedToPhoton()
    {
      // The null check is needed because raising an event with no subscribers would throw a
      // NullReferenceException.
      if(OnConnectedToPhotonHook != null) OnConnectedToPhotonHook();
    }

    public virtual void OnLeftRoom()
    {
      if(OnLeftRoomHook != null) OnLeftRoomHook();
    }

    public virtual void OnMasterClientSwitched(PhotonPlayer newMasterClient)
    {
      if(OnMasterClientSwitchedHook != null) OnMasterClientSwitchedHook(newMasterClient);
    }

    public virtual void OnPhotonCreateRoomFailed(object[] codeAndMsg)
    {
      if(OnPhotonCreateRoomFailedHook != null) OnPhotonCreateRoomFailedHook(codeAndMsg);
    }

    public virtual void OnPhotonJoinRoomFailed(object[] codeAndMsg)
    {
      if(OnPhotonJoinRoomFailedHook != null) OnPhotonJoinRoomFailedHook(codeAndMsg);
    }

    public virtual void OnCreatedRoom()
    {
      if(OnCreatedRoomHook != null) OnCreatedRoomHook();
    }

    public virtual void OnJoinedLobby()
    {
      if(OnJoinedLobbyHook != null) OnJoinedLobbyHook();
    }

    public virtual void OnLeftLobby()
    {
      if(OnLeftLobbyHook != null) OnLeftLobbyHook();
    }

    public virtual void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
      if(OnFailedToConnectToPhotonHook != null) OnFailedToConnectToPhotonHook(cause);
    }

    public virtual void OnConnectionFail(DisconnectCause cause)
    {
      if(OnConnectionFailHook != null) OnConnectionFailHook(cause);
    }

    public virtual void OnDisconnectedFromPhoton()
    {
      if(OnDisconnectedFromPhotonHook != null) OnDisconnectedFromPhotonHook();
    }

    public virtual void OnPhotonInstantiate(PhotonMessageInfo info)
    {
      if(OnPhotonInstantiateHook != null) OnPhotonInstantiateHook(info);
    }

    public virtual void OnReceivedRoomListUpdate()
    {
      if(OnReceivedRoomListUpdateHook != null) OnReceivedRoomListUpdateHook();
    }

    public virtual void OnJoinedRoom()
    {
      if(OnJoinedRoomHook != null) OnJoinedRoomHook();
    }

    public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
      if(OnPhotonPlayerConnectedHook != null) OnPhotonPlayerConnectedHook(newPlayer);
    }

    public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
      if(OnPhotonPlayerDisconnectedHook != null) OnPhotonPlayerDisconnectedHook(otherPlayer);
    }

    public virtual void OnPhotonRandomJoinFailed(object[] codeAndMsg)
    {
      if(OnPhotonRandomJoinFailedHook != null) OnPhotonRandomJoinFailedHook(codeAndMsg);
    }

    public virtual void OnConnectedToMaster()
    {
      if(OnConnectedToMasterHook != null) OnConnectedToMasterHook();
    }

    public virtual void OnPhotonMaxCccuReached()
    {
      if(OnPhotonMaxCccuReachedHook != null) OnPhotonMaxCccuReachedHook();
    }

    public virtual void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable propertiesThatChanged)
    {
      if(OnPhotonCustomRoomPropertiesChangedHook != null) OnPhotonCustomRoomPropertiesChangedHook(propertiesThatChanged);
    }

    public virtual void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps)
    {
      if(OnPhotonPlayerPropertiesChangedHook != null) OnPhotonPlayerPropertiesChangedHook(playerAndUpdatedProps);
    }

    public virtual void OnUpdatedFriendList()
    {
      if(OnUpdatedFriendListHook != null) OnUpdatedFriendListHook();
    }

    public virtual void OnCustomAuthenticationFailed(string debugMessage)
    {
      if(OnCustomAuthenticationFailedHook != null) OnCustomAuthenticationFailedHook(debugMessage);
    }

    public void OnCustomAuthenticationResponse(Dictionary<string, object> data)
    {
      if(OnCustomAuthenticationResponseHook != null) OnCustomAuthenticationResponseHook(data);
    }

    public virtual void OnWebRpcResponse(ExitGames.Client.Photon.OperationResponse response)
    {
      if(OnWebRpcResponseHook != null) OnWebRpcResponseHook(response);
    }

    public virtual void OnOwnershipRequest(object[] viewAndPlayer)
    {
      if(OnOwnershipRequestHook != null) OnOwnershipRequestHook(viewAndPlayer);
    }

    public virtual void OnLobbyStatisticsUpdate()
    {
      if(OnLobbyStatisticsUpdateHook != null) OnLobbyStatisticsUpdateHook();
    }
  }
}
