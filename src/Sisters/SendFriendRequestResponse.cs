/*
 * Wraps a single FriendRequestWithPersonInfo so it can be built from a decoded dictionary and
 * turned back into one under the same "friend_request" key.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
    [Serializable]
    public class SendFriendRequestResponse : IDLiteBase {
        public FriendRequestWithPersonInfo friend_request;

        public SendFriendRequestResponse(FriendRequestWithPersonInfo friend_request) {
            this.friend_request = friend_request;
        }

        public SendFriendRequestResponse(Dictionary<string, object> dict) {
            // There is no null check here: whatever GetItem returns is cast and handed to the
            // nested constructor, and a value that is not a dictionary throws
            // InvalidCastException.
            friend_request = new FriendRequestWithPersonInfo((Dictionary<string, object>)GetItem(dict, "friend_request"));
        }

        public override string ToString() {
            return "SendFriendRequestResponse(friend_request=" + friend_request + ")";
        }

        public override Dictionary<string, object> Serialize() {
            var serialized = new Dictionary<string, object> {
                {"friend_request", friend_request.Serialize()},
			};
            return serialized;
        }
    }
}
