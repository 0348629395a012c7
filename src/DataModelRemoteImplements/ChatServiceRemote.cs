/*
 * Covers three chat server paths. Each call passes its parameters to G.CallAPI and hands the
 * returned data, wrapped in the matching Sisters response, to the callback.
 */
using System;
using System.Collections.Generic;

using DataModelRemote;
using DataModelImplements;
using Sisters;
using DataModel.TroopsClasses;
using MiniJSON;

namespace DataModelRemoteImplements
{
	public class ChatServiceRemote : IChatServiceRemote
	{
		/// <summary>
		/// The callback is invoked with no null check, so callers must supply one; the same holds
		/// for the two methods below.
		/// </summary>
		public void ChatLogin(Action<ChatLoginResponse> callback)
		{
			G.CallAPI (
				"/chat/login", 
				new Dictionary<string, string>(),
				data => 
				{
					callback(new Sisters.ChatLoginResponse(data));
				}
			);
		}

		public void ChangeWorldChatChannel(int channelNumber, Action<ChangeWorldChatResponse> callback)
		{
			var parameters = new Dictionary<string, string> ();
			parameters.Add ("channel_number", channelNumber.ToString ());

			G.CallAPI (
				"/chat/change_world_chat", 
				parameters,
				data => 
				{
					callback(new Sisters.ChangeWorldChatResponse(data));
				}
			);
		}

		public void GetChatOnlineUserCount(string channelId, Action<OnlineUserCountResponse> callback)
		{
			var parameters = new Dictionary<string, string> ();
			// channelId is passed through as given, unlike the numeric channel_number above, which
			// is converted to a string.
			parameters.Add ("channel_id", channelId);
			
			G.CallAPI (
				"/chat/online_user_count", 
				parameters,
				data => 
				{
					callback(new Sisters.OnlineUserCountResponse(data));
				}
			);
		}
	}
}
