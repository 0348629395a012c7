/*
 * Holds the reply to accepting a friend request: the new friend's record and an optional request
 * id. It is read from a decoded dictionary and written back by Serialize under the same keys.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
	[Serializable]
	public class AcceptFriendRequestResponse : IDLiteBase
	{
		public FriendWithPersonInfo new_friend;
		public long? request_id_from_me;

		public AcceptFriendRequestResponse( FriendWithPersonInfo new_friend, long? request_id_from_me )
		{
			this.new_friend = new_friend;
			this.request_id_from_me = request_id_from_me;
		}

		public AcceptFriendRequestResponse( Dictionary<string, object> dict )
		{
			new_friend = new FriendWithPersonInfo( (Dictionary<string, object>)GetItem( dict, "new_friend" ) );
			request_id_from_me = ParseNullableLong( GetItem( dict, "request_id_from_me" ) );
		}

		public override string ToString()
		{
			return "AcceptFriendRequestResponse(new_friend=" + new_friend + ", request_id_from_me=" + request_id_from_me + ")";
		}

		public override Dictionary<string, object> Serialize()
		{
			// new_friend must be non-null here because its own Serialize is called. An absent
			// request_id_from_me is written out as null.
			return new Dictionary<string, object>()
            {
                { "new_friend", new_friend.Serialize() },
                { "request_id_from_me", request_id_from_me }
            };
		}
	}
}
