/*
 * One read-only row of battle_npc_m, describing a battle NPC by its name, level and the ids of its
 * title, civilization, icon hero, tier class, deck pack and technology pack. LoadAll runs the
 * SELECT and yields one instance per row, reading the twelve columns by position.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class BattleNPCMaster
	{
		/// <summary>
		/// LoadAll reads these columns by index in exactly this order, so the list and the reader
		/// calls must change together.
		/// </summary>
		private const string SELECT_STMT = "SELECT battle_npc_id, campaign_category_id, name, level, title_m_id, civilization_m_id, civilization_age, civilization_level, icon_hero_m_id, tier_class_m_id, deck_pack_m_id, technology_pack_id FROM battle_npc_m";

		public readonly int battle_npc_id;
		public readonly int campaign_category_id;
		public readonly string name;
		public readonly int level;
		public readonly int title_m_id;
		public readonly int civilization_m_id;
		public readonly int civilization_age;
		public readonly int civilization_level;
		public readonly int icon_hero_m_id;
		public readonly int tier_class_m_id;
		public readonly int deck_pack_m_id;
		public readonly int technology_pack_id;

		public BattleNPCMaster(int battle_npc_id, int campaign_category_id, string name, int level, int title_m_id, int civilization_m_id, int civilization_age, int civilization_level, int icon_hero_m_id, int tier_class_m_id, int deck_pack_m_id, int technology_pack_id)
		{
			this.battle_npc_id = battle_npc_id;
			this.campaign_category_id = campaign_category_id;
			this.name = name;
			this.level = level;
			this.title_m_id = title_m_id;
			this.civilization_m_id = civilization_m_id;
			this.civilization_age = civilization_age;
			this.civilization_level = civilization_level;
			this.icon_hero_m_id = icon_hero_m_id;
			this.tier_class_m_id = tier_class_m_id;
			this.deck_pack_m_id = deck_pack_m_id;
			this.technology_pack_id = technology_pack_id;
		}

		public static IEnumerable<BattleNPCMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			// A clause such as "campaign_category_id = 2" is appended after WHERE as is, giving
			// only that category's NPCs; the default reads them all.
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			// Rows are read lazily as the result is enumerated, and the reader closes when
			// enumeration ends or stops early.
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// The arguments follow the constructor's parameter order, which matches the
					// SELECT list. Index 2, name, is the only text column; the other eleven are
					// read with GetInt32.
					yield return new BattleNPCMaster(
						reader.GetInt32(0),
						reader.GetInt32(1),
						reader.GetString(2),
						reader.GetInt32(3),
						reader.GetInt32(4),
						reader.GetInt32(5),
						reader.GetInt32(6),
						reader.GetInt32(7),
						reader.GetInt32(8),
						reader.GetInt32(9),
						reader.GetInt32(10),
						reader.GetInt32(11));
				}
			}
		}

		public override string ToString()
		{
			return "BattleNPCMaster(battle_npc_id=" + battle_npc_id + ", campaign_category_id=" + campaign_category_id + ", name=" + name + ", level=" + level + ", title_m_id=" + title_m_id + ", civilization_m_id=" + civilization_m_id + ", civilization_age=" + civilization_age + ", civilization_level=" + civilization_level + ", icon_hero_m_id=" + icon_hero_m_id + ", tier_class_m_id=" + tier_class_m_id + ", deck_pack_m_id=" + deck_pack_m_id + ", technology_pack_id=" + technology_pack_id + ")";
		}
	}
}
