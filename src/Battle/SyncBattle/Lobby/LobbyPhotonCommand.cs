/*
 * Carries the lobby handshake between the two clients as RPCs on the connector's PhotonView. Each
 * Send method invokes the matching [PunRPC] method remotely, which hands its arguments to a
 * callback that BaseLobbyManager assigns, and an unset callback throws.
 */
using System;

using ExitGames.Client.Photon;

using Sisters;

namespace Battle.SyncBattle.Lobby {
public class LobbyPhotonCommand : PhotonRpcCommand
{
	public Action<long> onStartApiCall;
	public Action onGetRivalInfoApiCall;
	public Action<BaseLobbyManager.DialogType, string[]> onCatchPlayerError;

	[PunRPC]
	public void StartBattle()
	{
		PhotonNetwork.isMessageQueueRunning = false;
	}

	public void SendStartBattle()
	{
		PhotonView.RPC("StartBattle", PhotonTargets.Others);
	}

	[PunRPC]
	public void GetRivalInfoCall()
	{
		if (onGetRivalInfoApiCall == null)
			throw new Exception("onGetRivalInfoApiCall is null.");

		onGetRivalInfoApiCall();
	}

	/// <summary>
	/// Targets All, so the sender runs GetRivalInfoCall too and both clients fetch rival info.
	/// </summary>
	public void SendGetRivalInfoCall()
	{
		PhotonView.RPC("GetRivalInfoCall", PhotonTargets.All);
	}

	[PunRPC]
	public void StartApiCall(long syncBattleId)
	{
		if (onStartApiCall == null)
			throw new Exception("onStartApiCall is null.");

		onStartApiCall(syncBattleId);
	}

	public void SendStartApiCall(long syncBattleId)
	{
		PhotonView.RPC("StartApiCall", PhotonTargets.Others, syncBattleId);
	}

	[PunRPC]
	public void CatchPlayerError(int dialogType, string[] dialogParams)
	{
		if (onCatchPlayerError == null)
			throw new Exception("onCatchPlayerError is null.");

		onCatchPlayerError((BaseLobbyManager.DialogType)dialogType, dialogParams);
	}

	public void SendCatchPlayerError(BaseLobbyManager.DialogType dialogType, params string[] dialogParams)
	{
		PhotonView.RPC("CatchPlayerError", PhotonTargets.Others, (int)dialogType, dialogParams);
	}
}
}
