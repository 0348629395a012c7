/*
 * One reward row of battle_rob_reward_m, giving for a tier class a game element type, an element
 * id and an amount. LoadAll yields one row per record and casts the element type to
 * GameElementType.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class BattleRobRewardMaster
	{
		private const string SELECT_STMT = "SELECT tier_class_m_id, game_element_type, element_m_id, amount FROM battle_rob_reward_m";

		public readonly int tier_class_m_id;
		public readonly GameElementType game_element_type;
		public readonly int element_m_id;
		public readonly int amount;

		public BattleRobRewardMaster(int tier_class_m_id, GameElementType game_element_type, int element_m_id, int amount)
		{
			this.tier_class_m_id = tier_class_m_id;
			this.game_element_type = game_element_type;
			this.element_m_id = element_m_id;
			this.amount = amount;
		}

		public static IEnumerable<BattleRobRewardMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			// e.g. "tier_class_m_id = 2" keeps one tier's rewards. No id column is read, so one
			// tier may yield several rows, told apart only by their values.
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			// Evaluated lazily; the reader stays open until enumeration finishes or is abandoned.
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					yield return new BattleRobRewardMaster(
						reader.GetInt32(0),
						(GameElementType)reader.GetInt32(1),
						reader.GetInt32(2),
						reader.GetInt32(3));
				}
			}
		}

		public override string ToString()
		{
			return "BattleRobRewardMaster(tier_class_m_id=" + tier_class_m_id + ", game_element_type=" + game_element_type + ", element_m_id=" + element_m_id + ", amount=" + amount + ")";
		}
	}
}
