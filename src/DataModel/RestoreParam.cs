/*
 * Mutable value gathering what identifies a battle to restore: battle type, restore id, the IsNpc
 * flag, map id, difficulty and a list of item ids, which is kept by reference.
 */
using Sisters;
using System.Collections.Generic;

namespace DataModel
{
	public struct RestoreParam
	{
		public BattleType BattleType;
		public long RestoreId;
		public bool IsNpc;
		public int MapId;
		public CampaignDifficulty Difficulty;
		public IList<int> ItemMIds;

		public RestoreParam(BattleType type, long restoreId, bool isNpc, int mapId, CampaignDifficulty difficulty, IList<int> itemMIds)
		{
			this.BattleType = type;
			this.RestoreId = restoreId;
			this.IsNpc = isNpc;
			this.MapId = mapId;
			this.Difficulty = difficulty;
			this.ItemMIds = itemMIds;
		}
	}
}
