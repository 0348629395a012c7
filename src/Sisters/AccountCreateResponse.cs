/*
 * Holds the reply to account creation, a person id and a key string. Both are read from a decoded
 * dictionary with ParseInt and ParseString and written back by Serialize under the same keys.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
	[Serializable]
	public class AccountCreateResponse : IDLiteBase
	{
		public int person_id;
		public string common_key;

		public AccountCreateResponse( int person_id, string common_key )
		{
			this.person_id = person_id;
			this.common_key = common_key;
		}

		public AccountCreateResponse( Dictionary<string, object> dict )
		{
			// The two keys read here are the ones Serialize writes, so a Serialize result can be
			// passed back into this constructor.
			person_id = ParseInt( GetItem( dict, "person_id" ) );
			common_key = ParseString( GetItem( dict, "common_key" ) );
		}

		public override string ToString()
		{
			return "AccountCreateResponse(person_id=" + person_id + ", common_key=" + common_key + ")";
		}

		public override Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object>()
            {
                { "person_id", person_id },
                { "common_key", common_key }
            };
		}
	}
}
