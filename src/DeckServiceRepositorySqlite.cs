/*
 * Caches merge cost and merge enchant cost rows in arrays at construction. It then looks up the
 * first row matching a hero rarity or a hero level, giving null when none matches.
 */
using System.Linq;
using DataStorage;
using Sisters;

public class DeckServiceRepositorySqlite : IDeckServiceMasterRepository
{
	SqliteConnection conn;

	MergeCostMaster[] costMasters;
	MergeCostEnchantMaster[] costEnchantMasters;

	public DeckServiceRepositorySqlite(SqliteConnection conn)
	{
		this.conn = conn;

		// ToArray reads all rows immediately, so the lookup methods work only from memory.
		this.costMasters = MergeCostMaster.LoadAll(conn, string.Empty).ToArray();
		this.costEnchantMasters = MergeCostEnchantMaster.LoadAll(conn, string.Empty).ToArray();
	}

	public MergeCostMaster GetMergeCostMaster(int heroRarity)
	{
		return this.costMasters.FirstOrDefault(t => t.hero_rarity == heroRarity);
	}
	
	public MergeCostEnchantMaster GetMergeCostEnchantMaster(int heroLevel)
	{
		return this.costEnchantMasters.FirstOrDefault(t => t.hero_level == heroLevel);
	}
}
