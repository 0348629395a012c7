/*
 * Reports achieved objectives in one server call: plain ids go as a JSON array, and limited ones
 * are flattened from an id-to-terms map into id/term pairs.
 */
using System;
using System.Collections.Generic;
using Sisters;
using MiniJSON;
using DataModelImplements;

namespace DataModelRemoteImplements
{
	public class ObjectiveServiceRemote : DataModelRemote.IObjectiveServiceRemote
	{
		public ObjectiveServiceRemote()
		{
		}

		public void AchieveObjectives(
			IList<Int32> preAchievedIds,
			IDictionary<Int32, IList<Int64>> preAchievedLimitedIds,
			Action<AchieveObjectivesResponse> callback)
		{
			// For example, {7: [100, 200]} becomes [{"id":7,"term":100},{"id":7,"term":200}]. A
			// null map sends [], and a null term list would throw in the inner foreach.
			IList<IDictionary<string, Int64>> limitedIds =  new List<IDictionary<string, Int64>> ();
			if (preAchievedLimitedIds != null) 
			{
				foreach (Int32 id in preAchievedLimitedIds.Keys) 
				{
					foreach (Int64 term in preAchievedLimitedIds[id]) 
					{
						limitedIds.Add (
							new Dictionary<string, Int64>() {
								{"id", id},
								{"term", term}
							}
							);
					}
				}
			}

			var param = new Dictionary<string, string>();
			param.Add("objective_ids", Json.Serialize(preAchievedIds));
			param.Add("limited_objective_ids", Json.Serialize(limitedIds));

			G.CallAPI(
				"/objective/achieve_objectives",
				param,
				(Dictionary<string, object> data) =>
				{
					callback(new AchieveObjectivesResponse(data));
				}
			);
		}
	}
}
