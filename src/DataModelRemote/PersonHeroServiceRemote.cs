/*
 * Request objects for hero operations: an enchant merge of items into a base hero, a transcendence
 * merge of two heroes, and a sale of heroes by id. Each one only stores its constructor arguments.
 * Lists are kept by reference, so later changes the caller makes to them show through.
 */
using System;
using Sisters;
using System.Collections.Generic;

namespace DataModelRemote
{
	public class MergeEnchantRequest
	{
		public readonly long BaseHeroId;
		public readonly IList<int> ItemIds;
		public readonly bool IsEventNow;
		public readonly List<int> preAchievedIds;
		public MergeEnchantRequest(long baseHeroId, IList<int> itemIds, bool isEventNow, List<int> preAchievedIds)
		{
			BaseHeroId = baseHeroId;
			ItemIds = itemIds;
			IsEventNow = isEventNow;
			this.preAchievedIds = preAchievedIds;
		}
	}

	[Obsolete("FIXME: omit")]
	public class MergeTranscendenceRequest
	{
		public long BaseHeroId;
		public long BoosterHeroId;

		public MergeTranscendenceRequest(long baseHeroId, long boosterHeroId)
		{
			BaseHeroId = baseHeroId;
			BoosterHeroId = boosterHeroId;
		}
	}

	public class SellHeroRequest
	{
		public IList<long> PersonHeroIds;
		public SellHeroRequest(IList<long> PersonHeroIds)
		{
			this.PersonHeroIds = PersonHeroIds;
		}
	}
}
