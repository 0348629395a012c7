/*
 * Carries a flag and a remaining time for nearby maintenance, and converts both to and from a
 * dictionary under the same two keys.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Sisters
{
	[System.Serializable]
	public class RestrictedCheckResponse : IDLiteBase
	{
		public bool is_near_maintenance;
		public int remaining_time;
		public RestrictedCheckResponse(bool is_near_maintenance, int remaining_time)
		{
			this.is_near_maintenance = is_near_maintenance;
			this.remaining_time = remaining_time;
		}


		/// <summary>
		/// Raw entries go through ParseBool and ParseInt rather than direct casts.
		/// </summary>
		public RestrictedCheckResponse(Dictionary<string, object> dict) :
			this(ParseBool(GetItem(dict, "is_near_maintenance")), ParseInt(GetItem(dict, "remaining_time")))
		{
		}

		public override string ToString()
		{
			return $"RestrictedCheckResponse(is_near_maintenance={is_near_maintenance}, remaining_time={remaining_time})";
		}

		public override Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object>
			{
				{ "is_near_maintenance", is_near_maintenance },
				{ "remaining_time", remaining_time }
			};
		}
	}
}
