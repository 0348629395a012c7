/*
 * Carries an optional AllianceJoinAppWithAllianceInfo under the "application" key, reading it from
 * a dictionary and writing it back, with null allowed in both directions.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
    [Serializable]
    public class SendJoinApplicationResponse : IDLiteBase {
        public AllianceJoinAppWithAllianceInfo application;

        public SendJoinApplicationResponse(AllianceJoinAppWithAllianceInfo application) {
            this.application = application;
        }

        public SendJoinApplicationResponse(Dictionary<string, object> dict) {
            // GetItem is called twice, and a null entry leaves application null without building
            // the nested object.
            application = (GetItem(dict, "application") == null)? null : new AllianceJoinAppWithAllianceInfo((Dictionary<string, object>)GetItem(dict, "application"));
        }

        public override string ToString() {
            return "SendJoinApplicationResponse(application=" + application + ")";
        }

        public override Dictionary<string, object> Serialize() {
            // A null application is written as a null value, so the key is present either way.
            var serialized = new Dictionary<string, object> {
                {"application", application == null? null : application.Serialize()},
			};
            return serialized;
        }
    }
}
