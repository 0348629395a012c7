/*
 * Carries the single common_key string returned by an account transfer call, converting it to and
 * from a dictionary under the key common_key.
 */
using System.Collections.Generic;

namespace Sisters
{
	[System.Serializable]
	public class AccountTransferResponse : IDLiteBase
	{
		public string common_key;

		public AccountTransferResponse(string common_key)
		{
			this.common_key = common_key;
		}

		public AccountTransferResponse(Dictionary<string, object> dict)
		{
			this.common_key = IDLiteBase.ParseString(IDLiteBase.GetItem(dict, "common_key"));
		}

		public override string ToString()
		{
			// A null key prints as empty text after the equals sign, because string concatenation
			// treats null as empty.
			return "AccountTransferResponse(common_key=" + this.common_key + ")";
		}

		public override Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object>
			{
				{
					"common_key",
					this.common_key
				}
			};
		}
	}
}
