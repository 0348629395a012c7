/*
 * Loads battle_anti_unit_m, a table of attacker/defender BattleObjectType pairs with an integer
 * attack_rate, into immutable objects. The table has no id column, so each object is identified
 * only by its pair of types, and LoadAll does not check that a pair appears once. AttackSide and
 * DefenseSide expose the two type fields under shorter names.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class BattleAntiUnitMaster
	{
		private const string SELECT_STMT =
            "SELECT attack_side_soldier_type, defence_side_soldier_type, attack_rate" +
			" FROM battle_anti_unit_m";

		/// <summary>
		/// Both side types are cast unchecked from stored integers.
		/// </summary>
		public readonly BattleObjectType attack_side_soldier_type;
		public readonly BattleObjectType defence_side_soldier_type;
		/// <summary>
		/// Stored as an int exactly as read, with no scaling or range check here.
		/// </summary>
		public readonly int attack_rate;

		public BattleAntiUnitMaster(BattleObjectType attack_side_soldier_type, BattleObjectType defence_side_soldier_type, int attack_rate)
		{
			this.attack_side_soldier_type = attack_side_soldier_type;
			this.defence_side_soldier_type = defence_side_soldier_type;
			this.attack_rate = attack_rate;
		}

		public static IEnumerable<BattleAntiUnitMaster> LoadAll(SqliteConnection conn, string whereClause="")
        {
			string query;
			if(whereClause != string.Empty)
				query = "SELECT attack_side_soldier_type, defence_side_soldier_type, attack_rate" +
					" FROM battle_anti_unit_m" + " WHERE " + whereClause;
			else
				query = SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					yield return new BattleAntiUnitMaster(
						attack_side_soldier_type: (BattleObjectType)reader.GetInt32(0),
						defence_side_soldier_type: (BattleObjectType)reader.GetInt32(1),
						attack_rate: reader.GetInt32(2)
                        );
				}
			}
		}

		public override string ToString()
		{
			return "BattleAntiUnitMaster(attack_side_soldier_type=" +
				attack_side_soldier_type +
				 ", " + "defence_side_soldier_type=" +
				defence_side_soldier_type +
				 ", " + "attack_rate=" +
				attack_rate +
				")";
		}

		/// <summary>
		/// Returns the field unchanged; DefenseSide likewise returns defence_side_soldier_type.
		/// </summary>
		public BattleObjectType AttackSide
		{
			get { return attack_side_soldier_type; }
		}

		public BattleObjectType DefenseSide
		{
			get { return defence_side_soldier_type; }
		}
	}
}
