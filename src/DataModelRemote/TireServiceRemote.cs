/*
 * Contract for honor ranking calls, one paged by offset and limit and one with no paging, plus the
 * two request classes, which carry no data.
 */
using System;
using Sisters;
using DataModel;
using HonorRanksResponse = Sisters.HonorRanksResponse;
using HonorMyRanksResponse = Sisters.HonorMyRanksResponse;

namespace DataModelRemote
{
	public interface ITireServiceRemote

	{
		void GetHonorRanks (int offset, int limit, HonorRanksRequest request, Action<HonorRanksResponse> callback);
		void GetHonorMyRanks (HonorMyRanksRequest request, Action<HonorMyRanksResponse> callback);
	}

	public class HonorRanksRequest
	{
	}

	public class HonorMyRanksRequest
	{
	}

}
