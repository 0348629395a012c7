/*
 * Carries an integer chat error code and two string channel identifiers, one for the world and one
 * for the alliance. Values are read from and written back to dictionary keys named after the
 * fields.
 */
using UnityEngine;
using System.Collections.Generic;

// Generated From idlite

namespace Sisters
{
[System.Serializable]
public class ChatConnectionInfo : IDLiteBase
{
    public int chat_error_code;
    public string world_channel_id;
    public string alliance_channel_id;
    public ChatConnectionInfo(int chat_error_code, string world_channel_id, string alliance_channel_id)
    {
        this.chat_error_code = chat_error_code;
        this.world_channel_id = world_channel_id;
        this.alliance_channel_id = alliance_channel_id;
    }
    public ChatConnectionInfo(Dictionary<string, object> dict)
    {
        this.chat_error_code = ParseInt(GetItem(dict, "chat_error_code"));
        // The channel ids are read with ParseNullableString while the error code uses ParseInt.
        // Serialize writes the strings as they are, so a null id comes back out as a null entry.
        this.world_channel_id = ParseNullableString(GetItem(dict, "world_channel_id"));
        this.alliance_channel_id = ParseNullableString(GetItem(dict, "alliance_channel_id"));
    }
    public override string ToString()
    {
        return string.Format(
            "ChatConnectionInfo(chat_error_code={0}, world_channel_id={1}, alliance_channel_id={2})",
            chat_error_code,
            world_channel_id,
            alliance_channel_id);
    }
    /// <summary>
    /// These three keys must match the names read by the dictionary constructor, or a round trip
    /// loses values.
    /// </summary>
    public override Dictionary<string, object> Serialize()
    {
        return new Dictionary<string, object>()
        {
            {"chat_error_code", chat_error_code},
            {"world_channel_id", world_channel_id},
            {"alliance_channel_id", alliance_channel_id}
        };
    }
}
} //namespace Sisters
