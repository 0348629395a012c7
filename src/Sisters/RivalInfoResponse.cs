/*
 * Wraps one RivalArgs under the rival_args key. Unlike in RestoreBattleResponse, the value is
 * built without a null test and serialized directly, so it must be non-null for Serialize.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Sisters
{
	[System.Serializable]
	public class RivalInfoResponse : IDLiteBase
	{
		public RivalArgs rival_args;
		public RivalInfoResponse(RivalArgs rival_args)
		{
			this.rival_args = rival_args;
		}


		public RivalInfoResponse(Dictionary<string, object> dict) :
			this(new RivalArgs((Dictionary<string, object>)GetItem(dict, "rival_args")))
		{
		}

		public override string ToString()
		{
			return $"RivalInfoResponse(rival_args={rival_args})";
		}

		public override Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object>
			{
				{ "rival_args", rival_args.Serialize() }
			};
		}
	}
}
