/*
 * Serializable chat user data holding only a player level. It converts to and from a dictionary
 * under the key "player_level".
 */
namespace Sisters
{
    using DataModel;
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class ChatUserInfo : IDLiteBase
    {
        public int player_level;

        public ChatUserInfo(int player_level)
        {
            this.player_level = player_level;
        }

        public ChatUserInfo(Dictionary<string, object> dict)
        {
            // Reads the level back through the base class's GetItem and ParseInt helpers, using
            // the key Serialize writes.
            this.player_level = ParseInt(GetItem(dict, "player_level"));
        }

        public override string ToString()
        {
            return "ChatUserInfo(player_level=" + this.player_level + ")";
        }

        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object> { { "player_level", this.player_level } };
        }
    }

}
