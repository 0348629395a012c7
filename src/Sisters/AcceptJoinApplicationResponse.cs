/*
 * Holds the reply to accepting an alliance join application, which is the single new member
 * record. It is read from a decoded dictionary and written back by Serialize under the same key.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
	[Serializable]
	public class AcceptJoinApplicationResponse : IDLiteBase
	{
		public AllianceMemberWithPersonInfo new_member;

		public AcceptJoinApplicationResponse( AllianceMemberWithPersonInfo new_member )
		{
			this.new_member = new_member;
		}

		public AcceptJoinApplicationResponse( Dictionary<string, object> dict )
		{
			new_member = new AllianceMemberWithPersonInfo( (Dictionary<string, object>)GetItem( dict, "new_member" ) );
		}

		public override string ToString()
		{
			return "AcceptJoinApplicationResponse(new_member=" + new_member + ")";
		}

		public override Dictionary<string, object> Serialize()
		{
			// new_member must be non-null, since it is nested through its own Serialize.
			return new Dictionary<string, object>()
            {
                { "new_member", new_member.Serialize() }
            };
		}
	}
}
