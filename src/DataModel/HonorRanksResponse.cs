/*
 * Two wrappers of the same shape, each holding a list of honor ranks, which is stored as the
 * reference passed in and not copied.
 */
using DataModelImplements;
using Sisters;
using System.Collections.Generic;

namespace DataModel {
	public class HonorRanksResponse
	{
		public HonorRanksResponse(List<HonorRank> honor_ranks)
		{
			this.honor_ranks = honor_ranks;
		}

		public List<HonorRank> honor_ranks { get; private set; }
	}
	
	public class HonorMyRanksResponse
	{
		public HonorMyRanksResponse(List<HonorRank> honor_ranks)
		{
			this.honor_ranks = honor_ranks;
		}

		public List<HonorRank> honor_ranks { get; private set; }
	}
}
