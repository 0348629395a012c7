/*
 * Loads every item master row once, sorted by sort_id then item_m_id, and serves id lookups and
 * effect-type filters from that array, so results keep that order. Reward reason rows are the
 * exception: they are read from the connection on each call.
 */
using DataStorage;
using Sisters;
using System.Collections.Generic;
using System.Linq;

// <summary>
// データ読み込みを一箇所にまとめるためのリポジトリクラス
// </summary>
public class ItemMasterRepositorySqlite : IItemMasterRepository
{
	SqliteConnection conn;

	ItemMaster[] itemMasters;

	public ItemMasterRepositorySqlite(SqliteConnection conn)
	{
		this.conn = conn;

		// The where text opens with 1, a condition that is always true, so that the ORDER BY can
		// follow it.
		this.itemMasters = ItemMaster.LoadAll(conn, "1 ORDER BY sort_id ASC, item_m_id ASC").ToArray();
	}

	/// <summary>
	/// アイテムキーからアイテム情報を取得する。
	/// </summary>
	/// <param name="m_id">item_m_id</param>
	/// <returns>存在すればItemMaster、存在しなければnull</returns>
	public ItemMaster GetItemMaster(int m_id)
	{
		return this.itemMasters.FirstOrDefault(t => t.item_m_id == m_id);
	}

	public IEnumerable<ItemMaster> GetItemMasters(ItemEffectType effectType)
	{
		// The filter runs lazily when enumerated, unlike GetItemMastersFilterBy, which returns an
		// array.
		return this.itemMasters.Where(i => i.effect_type == effectType);
	}

	/// <summary>
	/// MergeScoutItemをひくときに呼ばれる、全ItemMaster（Enchantタイプ）を取得
	/// </summary>
	/// <returns></returns>
	public IEnumerable<ItemMaster> GetAllMergeEnchantItemMasters()
	{
		return this.itemMasters.Where(t =>
		{
			// Only hero_merge_rate_up counts as an enchant item here.
			if (t.effect_type == ItemEffectType.hero_merge_rate_up)
			return true;

			return false;
		} ).ToArray();
	}
	

	public RewardReasonMaster GetRewardReasonMaster(int id)
	{
		// Returns the first row with the id, or null when none exists.
		foreach (RewardReasonMaster rewardReasonMaster in RewardReasonMaster.LoadAll(conn, "id = " + id))
		{
			return rewardReasonMaster;
		}

		return null;
	}

	public IList<ItemMaster> GetItemMastersFilterBy(ItemEffectType type)
	{
		return this.itemMasters.Where(t => t.effect_type == type).ToArray();
	}

	public IEnumerable<ItemMaster> GetAllBoostItemMasters()
	{
		return this.itemMasters.Where(t => t.effect_type.IsBoostItem());
	}
}
