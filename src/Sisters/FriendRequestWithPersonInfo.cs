/*
 * Converts one friend request between a string-keyed dictionary and a typed object. The dictionary
 * constructor reads four keys through the IDLiteBase helpers, and Serialize writes the same four
 * keys back. The nested person is rebuilt and serialized without a null check. The alliance entry
 * is optional and stays null when GetItem yields null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sisters
{
	[Serializable]
	public class FriendRequestWithPersonInfo : IDLiteBase
	{
		public Int64 friend_request_id;
		public OtherPerson person;
		public Int64 requested_at;
		public OtherAlliance alliance;
		
		public FriendRequestWithPersonInfo(Int64 friend_request_id, OtherPerson person, Int64 requested_at, OtherAlliance alliance)
		{
			this.friend_request_id = friend_request_id;
			this.person = person;
			this.requested_at = requested_at;
			this.alliance = alliance;
		}
		
		public FriendRequestWithPersonInfo(Dictionary<String, object> dict)
		{
			this.friend_request_id = ParseLong(GetItem(dict, "friend_request_id"));
			// Unlike alliance below, this entry gets no null test, and Serialize calls
			// person.Serialize() directly, so person must be present. An entry that is not a
			// Dictionary<String, object> throws InvalidCastException at the cast.
			this.person = new OtherPerson((Dictionary<String, object>)GetItem(dict, "person"));
			this.requested_at = ParseLong(GetItem(dict, "requested_at"));
			// GetItem is called twice, first to test for null and then to fetch the dictionary to
			// wrap. A null result skips construction and leaves alliance null.
			this.alliance = (GetItem(dict, "alliance") == null) ? null : new OtherAlliance((Dictionary<String, object>)GetItem(dict, "alliance"));
		}
		
		public override string ToString()
		{
			return "FriendRequestWithPersonInfo(friend_request_id=" + friend_request_id + ", person=" + person + ", requested_at=" + requested_at + ", alliance=" + alliance + ")";
		}

		public override Dictionary<String, object> Serialize()
		{
			// Uses the same key names the dictionary constructor reads. A null alliance is written
			// as a null value under its key, not left out.
			return new Dictionary<String, object>() {
				{ "friend_request_id", friend_request_id },
				{ "person", person.Serialize() },
				{ "requested_at", requested_at },
				{ "alliance", (alliance == null) ? null : alliance.Serialize() }
			};
		}

		/// <summary>
		/// RequestID and SentTime expose friend_request_id and requested_at under other names.
		/// These properties have no setters, but the public fields behind them stay writable.
		/// </summary>
		public long RequestID { get { return friend_request_id; } }
		public OtherPerson Person { get { return person; } }
		public OtherAlliance Alliance { get { return alliance; } }
		public long SentTime { get { return requested_at; } }
	}
}
