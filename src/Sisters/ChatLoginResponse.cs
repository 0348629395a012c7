/*
 * Wraps a single ChatConnectionInfo and hands both parsing and serialization of it to that class.
 */
using UnityEngine;
using System.Collections.Generic;

// Generated From idlite

namespace Sisters
{
[System.Serializable]
public class ChatLoginResponse : IDLiteBase
{
    public ChatConnectionInfo chat_connection_info;
    public ChatLoginResponse(ChatConnectionInfo chat_connection_info)
    {
        this.chat_connection_info = chat_connection_info;
    }
    public ChatLoginResponse(Dictionary<string, object> dict)
    {
        // The value under chat_connection_info is cast to a dictionary and passed to
        // ChatConnectionInfo's own dictionary constructor.
        this.chat_connection_info = new ChatConnectionInfo((Dictionary<string, object>)GetItem(dict, "chat_connection_info"));
    }
    public override string ToString()
    {
        return "ChatLoginResponse(chat_connection_info=" + chat_connection_info + ")";
    }
    /// <summary>
    /// chat_connection_info must be non-null here, because Serialize is called on it directly.
    /// </summary>
    public override Dictionary<string, object> Serialize()
    {
        return new Dictionary<string, object>()
        {
            {"chat_connection_info", chat_connection_info.Serialize()}
        };
    }
}
} //namespace Sisters
