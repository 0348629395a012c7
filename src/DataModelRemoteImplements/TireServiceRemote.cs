/*
 * Honor ranking calls over G.CallAPI, with no error handlers. GetHonorRanks posts offset and limit
 * as decimal strings to /tire/honor_ranks, and GetHonorMyRanks posts nothing to
 * /tire/honor_my_ranks. The request objects have no members, so nothing from them is sent. Each
 * reply is wrapped in the Sisters response type chosen by the aliases at the top.
 */
using System;
using DataModelImplements;
using DataModelRemote;
using Sisters;
using System.Collections.Generic;
using DataModel;
using HonorRanksResponse = Sisters.HonorRanksResponse;
using HonorMyRanksResponse = Sisters.HonorMyRanksResponse;

namespace DataModelRemoteImplements
{
	public class TireServiceRemote : ITireServiceRemote
	{

		public TireServiceRemote ()
		{
		}
		public void GetHonorRanks (int offset, int limit, HonorRanksRequest request, Action<HonorRanksResponse> callback)
		{
			var requestParams = new Dictionary<string, string> {
				{"offset", offset.ToString()},
				{"limit", limit.ToString()}
			};
			G.CallAPI ("/tire/honor_ranks", requestParams,
				(Dictionary<string, object> data) => {
					callback (new Sisters.HonorRanksResponse (data));
				}, null, false, false, true);
		}

		public void GetHonorMyRanks (HonorMyRanksRequest request, Action<HonorMyRanksResponse> callback)
		{
			var requestParams = new Dictionary<string, string> {
			};
			G.CallAPI ("/tire/honor_my_ranks", requestParams,
				(Dictionary<string, object> data) => {
					callback (new Sisters.HonorMyRanksResponse (data));
				}, null, false, false, true);
		}

	}
}
