/*
 * Honor rankings paged by offset and limit, the player's own ranks, and a consecutive win count.
 */
using System;

namespace DataModel
{
	public interface ITireService
	{
		void GetHonorRanks (int offset, int limit, Action<HonorRanksResponse> callback);
		void GetHonorMyRanks (Action<HonorMyRanksResponse> callback);
		int GetTireGoldWinConsecutiveAmount ();
	}
}
