/*
 * Declares chat calls for logging in, switching the world chat channel by number, and counting
 * online users in a channel given as a string. None of them takes an error dictionary.
 */
using Sisters;
using System;

namespace DataModelRemote
{
    public interface IChatServiceRemote
    {
        void ChatLogin(Action<ChatLoginResponse> callback);
        void ChangeWorldChatChannel(int channelNumber, Action<ChangeWorldChatResponse> callback);
        void GetChatOnlineUserCount(string channelId, Action<OnlineUserCountResponse> callback);
    }
}
