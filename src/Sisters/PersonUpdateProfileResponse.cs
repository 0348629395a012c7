/*
 * Wraps one ChatConnectionInfo, which is read from and written to a nested dictionary under the
 * key chat_connection_info.
 */
using System.Collections.Generic;
using System;

namespace Sisters {
	[Serializable]
	public class PersonUpdateProfileResponse : IDLiteBase {
		public ChatConnectionInfo chat_connection_info;
		public PersonUpdateProfileResponse(ChatConnectionInfo chat_connection_info) {
			this.chat_connection_info = chat_connection_info;
		}
		public PersonUpdateProfileResponse(Dictionary<string, object> dict) {
			// A non-null entry of any type other than Dictionary<string, object> makes this direct
			// cast throw InvalidCastException.
			this.chat_connection_info = new ChatConnectionInfo((Dictionary<string, object>)GetItem(dict, "chat_connection_info"));
		}
		public override string ToString() {
			return "PersonUpdateProfileResponse(chat_connection_info=" + chat_connection_info + ")";
		}
		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object> {
				{ "chat_connection_info", chat_connection_info.Serialize() },
			};
		}
	}
}
