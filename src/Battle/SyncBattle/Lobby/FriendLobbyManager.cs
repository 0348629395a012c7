/*
 * Sets up and runs a friend battle lobby. InvitationCard holds one invitation: the host form
 * builds its room name from the host's person id plus a time suffix, and the guest form takes the
 * room name and invite timestamp it received. FriendLobbyManager is added to a screen object,
 * checks ping against the config, and then either creates the room and sends the invitation, or
 * joins the named room. Disconnects after matching are reported as a finished friend battle, and
 * error teardown removes the chat invitation or reboots.
 */
using ExitGames.Client.Photon;
using Sisters;
using Daughters;
using System;
using UnityEngine;

namespace Battle.SyncBattle.Lobby {
public class InvitationCard
{
	private string roomName = string.Empty;
	private string suffix = string.Empty;

	/// <summary>
	/// Host card: the base room name is the host id, a suffix is added later by SetSuffixAsHost,
	/// and there is no timestamp.
	/// </summary>
	public InvitationCard(int hostPersonId, string inviteMessage)
	{
		HostPersonId = hostPersonId;
		InviteMessage = inviteMessage;
		roomName = hostPersonId.ToString();
		InvitedTimestamp = new long?();
		IsHost = true;
	}

	/// <summary>
	/// Guest card: the received room name is used whole; its suffix stays empty because
	/// SetSuffixAsHost ignores non-host cards.
	/// </summary>
	public InvitationCard(int hostPersonId, string roomName, long invitedTimestamp)
	{
		HostPersonId = hostPersonId;
		InviteMessage = null;
		this.roomName = roomName;
		InvitedTimestamp = new long?(invitedTimestamp);
		IsHost = false;
	}

	public int HostPersonId
	{
		get;
		private set;
	}

	/// <summary>
	/// Example: host id 123 with suffix "_3661" gives "123_3661".
	/// </summary>
	public string RoomName
	{
		get { return roomName + suffix; }
	}

	public string InviteMessage
	{
		get;
		private set;
	}

	public long? InvitedTimestamp
	{
		get;
		private set;
	}

	public bool IsHost
	{
		get;
		private set;
	}

	public void SetSuffixAsHost(string suffix)
	{
		if (!IsHost)
		{
			return;
		}
		this.suffix = suffix;
	}
}
}
namespace Battle.SyncBattle.Lobby
{
	public sealed class FriendLobbyManager : BaseLobbyManager
	{
		/// <summary>
		/// Also blocks cancelling while the invitation request is in flight.
		/// </summary>
		public override bool IsMatchingCancelable
		{
			get
			{
				return base.IsMatchingCancelable && !isSendInviteApi;
			}
		}

		protected override BattleType battleType
		{
			get
			{
				return BattleType.sync_friend;
			}
		}

		protected override LobbyType lobbyType
		{
			get
			{
				return LobbyType.Default;
			}
		}

		protected override string lobbyTypePrefix
		{
			get
			{
				return "F";
			}
		}

		public static void Start(GameObject screen, InvitationCard card, Action<bool> onErrorCallback)
		{
			var battle = screen.AddComponent<FriendLobbyManager>();
			battle.ConnectionStart(card, onErrorCallback);
		}

		public static bool Cancel(GameObject screen)
		{
			var battle = screen.GetComponent<FriendLobbyManager>();
			if (battle != null && battle.IsMatchingCancelable)
			{
				battle.MatchingCancel();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns true when the screen has no manager, so callers treat a missing lobby as already
		/// matching.
		/// </summary>
		public static bool IsStartMatching(GameObject screen)
		{
			var battle = screen.GetComponent<FriendLobbyManager>();
			if (battle != null)
			{
				return battle.isStartMatching;
			}
			return true;
		}

		private InvitationCard card;
		private bool isSendInviteApi;

		protected override void OnShowBattlePrepare()
		{
			BattlePreparationScreen.ShowFriend(OnStartBattle);
			FriendBattleMatchingLoading.Remove();
		}

		/// <summary>
		/// Base sets the room properties first. The invitation then carries the full suffixed room
		/// name, and both failure callbacks clear the in-flight flag and raise OtherReason.
		/// </summary>
		protected override void CreatedRoom()
		{
			base.CreatedRoom();

			isSendInviteApi = true;

			var service = Model.Instance.D.FriendBattleService;
			service.SendInvitation(card.RoomName, card.InviteMessage,
				() => isSendInviteApi = false,
				() => {
					isSendInviteApi = false;
					OnError(DialogType.OtherReason);
				},
				() => {
					isSendInviteApi = false;
					OnError(DialogType.OtherReason);
				});
		}

		/// <summary>
		/// Reports a finished battle only when this is the first error, matching has reached the
		/// rival-info step, and no system error is recorded.
		/// </summary>
		protected override void PhotonPlayerDisconnected(PhotonPlayer otherPlayer)
		{
			if (!isAlreadyError)
			{
				if (isEndMatching && !isSystemError)
				{
					Model.Instance.D.FriendBattleService.ReportFriendBattleFinishByDisconnect();
				}
			}
			base.PhotonPlayerDisconnected(otherPlayer);
		}

		protected override void LeftRoom()
		{
			if (isAlreadyError)
			{
				return;
			}

			var type = DialogType.PlayerDisconnect;
			if (isEndMatching && !isSystemError)
			{
				type = DialogType.PlayerDisconnectAfterMatching;
			}
			OnError(type);
		}

		/// <summary>
		/// Replaces the base teardown. Our own disconnect after matching is reported and followed
		/// by a reboot, without onErrorCallback. Every other error first removes the invitation,
		/// then calls onErrorCallback.
		/// </summary>
		protected override void ErrorDialogCallback(int index, DialogType dialogType, params string[] dialogParams)
		{
			Disconnect();
			if (dialogType == DialogType.PlayerDisconnectAfterMatching)
			{
				UISceneManager.StartIndicator(true);
				Model.Instance.D.FriendBattleService.ReportFriendBattleFinishByMyDisconnect(() =>
				{
					UISceneManager.StopIndicator();
					RebootController.Execute(true);
					Destroy(this);
				});
			}
			else
			{
				DeleteInvitationOnError(() =>
				{
					if (onErrorCallback != null)
						onErrorCallback(IsSystemErrorType(dialogType, dialogParams));
					Destroy(this);
				});
			}
		}

		/// <summary>
		/// Matching continues only when ping is strictly below required_rtt; otherwise it raises
		/// Deprecation. The timeout is armed just before the room step.
		/// </summary>
		public void ConnectionStart(InvitationCard card, Action<bool> onErrorCallback)
		{
			this.card = card;
			this.onErrorCallback = onErrorCallback;

			Connect(() =>
			{
				if (PhotonNetwork.GetPing() < config.required_rtt)
				{
					matchingRemainingSeconds = config.matching_timeout;
					if (card.IsHost) {
						PhotonCreateRoom();
					} else {
						PhotonJoinRoom();
					}
				}
				else
				{
					OnError(DialogType.Deprecation);
				}
			});
		}

		private void PhotonCreateRoom()
		{
			if (!PhotonNetwork.connectedAndReady)
			{
				Debug.LogWarning(string.Format("photon is not ready."));
				OnError(DialogType.OtherReason);
				return;
			}

			RoomOptions options = new RoomOptions
			{
				isOpen = true,
				isVisible = true,
				maxPlayers = 2,
			};

			// The suffix is fixed before CreateRoom, so the invitation sent from CreatedRoom uses
			// the same name.
			card.SetSuffixAsHost(GetRoomNameSuffix());
			CreateRoom(card.RoomName, options);
		}

		private void PhotonJoinRoom()
		{
			if (!PhotonNetwork.connectedAndReady)
			{
				Debug.LogWarning(string.Format("photon is not ready."));
				OnError(DialogType.OtherReason);
				return;
			}

			if (string.IsNullOrEmpty(card.RoomName))
			{
				Debug.LogWarning(string.Format("room name is empty."));
				OnError(DialogType.OtherReason);
				return;
			}

			JoinRoom(card.RoomName);
		}

		/// <summary>
		/// The host uses timestamp 0 and the guest uses its received timestamp. The invitation is
		/// cancelled only when a matching chat activity exists, and the callback runs in both
		/// branches.
		/// </summary>
		private void DeleteInvitationOnError(Action callback)
		{
			var invitedTimestamp = card.IsHost
				? 0
				: card.InvitedTimestamp.Value;
			if (Chat.ChatManager.Instance.ExistsChatActivity(
					Chat.ChatActivityType.FriendBattleInvitation, card.HostPersonId.ToString(), invitedTimestamp))
			{
				Model.Instance.D.FriendBattleService.CancelInvitation(
					card.HostPersonId, invitedTimestamp, () => {
						if (callback != null) {
							callback();
						}
					});
			}
			else if (callback != null) {
				callback();
			}
		}
	}
}
