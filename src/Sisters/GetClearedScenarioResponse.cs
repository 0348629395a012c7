/*
 * Wraps a list of scenario status entries, each converted between its own dictionary and a
 * ChronicleScenarioStatus under one key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sisters
{
	[Serializable]
	public class GetClearedScenarioResponse : IDLiteBase
	{
		public List<ChronicleScenarioStatus> chronicle_scenario_status;
		
		public GetClearedScenarioResponse(List<ChronicleScenarioStatus> chronicle_scenario_status)
		{
			this.chronicle_scenario_status = chronicle_scenario_status;
		}
		
		public GetClearedScenarioResponse(Dictionary<String, object> dict)
		{
			// The factory lambda casts each raw element to a dictionary, so an element of another
			// type throws InvalidCastException.
			this.chronicle_scenario_status = GetList<ChronicleScenarioStatus>(dict, "chronicle_scenario_status", (o) => new ChronicleScenarioStatus((Dictionary<String, object>)o));
		}
		
		public override string ToString()
		{
			return "GetClearedScenarioResponse(chronicle_scenario_status=" + chronicle_scenario_status + ")";
		}
		
		/// <summary>
		/// Uses the same chronicle_scenario_status key the constructor reads, with elements written
		/// back through SerializeList.
		/// </summary>
		public override Dictionary<String, object> Serialize()
		{
			return new Dictionary<String, object>() {
				{ "chronicle_scenario_status", SerializeList<ChronicleScenarioStatus>(chronicle_scenario_status) }
			};
		}
	  }
}
