/*
 * Keeps the client's chat state (an error code plus world and alliance channel ids), first from a
 * connection-info object and then from the replies of remote chat calls. Login and world-channel
 * changes both overwrite the error code from the reply first. They then either store the reply's
 * channel ids and run the success callback, or pick a failure callback based on that code. Online
 * user counts are passed straight through without touching this state.
 */
using System;
using UnityEngine;

namespace DataModelImplements
{
	public class ChatService : DataModel.IChatService
	{
		int chatErrorCode;
		string worldChannelId;
		string allianceChannelId;

		public ChatService(Sisters.ChatConnectionInfo info)
		{
			this.chatErrorCode = info.chat_error_code;
			this.worldChannelId = info.world_channel_id;
			this.allianceChannelId = info.alliance_channel_id;
		}


		/* DataModel.IChatService impl START */

		public bool HasChatError
		{
			// Zero is the only value treated as no error; any nonzero code, known or not, counts
			// as an error.
			get { return this.chatErrorCode != 0; }
		}
		public int KMSChatErrorCode
		{
			get { return this.chatErrorCode; }
			set { this.chatErrorCode = value; }
		}
		/// <summary>
		/// Returns null both when there is no error and when the code is not a defined
		/// Sisters.ErrorCode member, so switches on it reach their default branch for unknown
		/// codes.
		/// </summary>
		public Sisters.ErrorCode? KMSChatErrorCodeEnum
		{
			get
			{
				if (!this.HasChatError)
					return null;
				if (!Enum.IsDefined(typeof(Sisters.ErrorCode), this.chatErrorCode))
					return null;
				return (Sisters.ErrorCode)this.chatErrorCode;
			}
		}
		public string KMSWorldChannelId
		{
			get { return this.worldChannelId; }
			set { this.worldChannelId = value; }
		}
		public string KMSAllianceChannelId
		{
			get { return this.allianceChannelId; }
			set { this.allianceChannelId = value; }
		}

		public void ChatLogin(System.Action callback, System.Action onMaintenance, System.Action onOtherError)
		{
			G.chatServiceRemote.ChatLogin(delegate(Sisters.ChatLoginResponse response) {
				var connInfo = response.chat_connection_info;
				this.chatErrorCode = connInfo.chat_error_code;
				if (!this.HasChatError) {
					this.worldChannelId = connInfo.world_channel_id;
					this.allianceChannelId = connInfo.alliance_channel_id;
					callback();
					return;
				}

				// A failed login clears both channel ids, so ids from an earlier successful login
				// are not kept.
				this.worldChannelId = null;
				this.allianceChannelId = null;
				switch (this.KMSChatErrorCodeEnum)
				{
				case Sisters.ErrorCode.CHAT_MAINTENANCE:
					onMaintenance();
					break;
				default:
					onOtherError();
					break;
				}
			});
		}

		// ワールドチャットチャンネルの変更
		public void ChangeWorldChatChannel(int channelNumber, System.Action callback, System.Action onInvalidChannelId, System.Action onMaintenance, System.Action onOverChannelCapacity, System.Action onUnauthorized)
		{
			// Numbers outside 1..WORLD_CHAT_ROOM_NUMBER_LIMIT are rejected here with the capacity
			// callback and no remote call; with a limit of 10, both 0 and 11 stop here.
			if (channelNumber <= 0 || channelNumber > G.constant.WORLD_CHAT_ROOM_NUMBER_LIMIT) {
				onOverChannelCapacity ();
				return;
			}

			G.chatServiceRemote.ChangeWorldChatChannel(channelNumber, delegate(Sisters.ChangeWorldChatResponse response) {
				var connInfo = response.chat_connection_info;
				this.chatErrorCode = connInfo.chat_error_code;
				if (!this.HasChatError) {
					this.worldChannelId = connInfo.world_channel_id;
					this.allianceChannelId = connInfo.alliance_channel_id;
					callback();
					return;
				}

				// Unlike login, only maintenance clears the channel ids; other failures keep the
				// current channels, and any unlisted or undefined code goes to onUnauthorized.
				switch (this.KMSChatErrorCodeEnum)
				{
				case Sisters.ErrorCode.CHAT_MAINTENANCE:
					this.worldChannelId = null;
					this.allianceChannelId = null;
					onMaintenance();
					break;
				case Sisters.ErrorCode.CHAT_OVER_CHANNEL_CAPACITY:
					onOverChannelCapacity();
					break;
				case Sisters.ErrorCode.CHAT_CHANNEL_NOT_FOUND:
					onInvalidChannelId();
					break;
				default:
					onUnauthorized();
					break;
				}
			});
		}

		// オンラインの人数取得
		public void GetOnlineUserCount (string channelId, System.Action<int> callback)
		{
			// The count is forwarded as received; the stored error code and channel ids are left
			// unchanged.
			G.chatServiceRemote.GetChatOnlineUserCount(channelId,delegate(Sisters.OnlineUserCountResponse res) {
				callback(res.online_user_count);
			});
		}
		/* DataModel.IChatService impl END */
	}
}
