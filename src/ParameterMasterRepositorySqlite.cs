/*
 * Loads all integer parameter rows into an array and resolves named keys through Get. Several
 * values are copied into read-only properties once in the constructor. Get throws when a key is
 * missing, so construction fails if any key read there is absent.
 */
using DataStorage;
using Sisters;
using System;
using System.Linq;

public class ParameterMasterRepositorySqlite : IParameterMasterRepository
{
	AoeParameter[] parameterMasters;

	public ParameterMasterRepositorySqlite(SqliteConnection conn)
	{
		// This must run first because every Get call below scans this array.
		this.parameterMasters = AoeParameter.LoadAll(conn, string.Empty).ToArray();

		// If the key is missing, the exception stops construction instead of leaving the property
		// at zero.
		this.CAMP_REWARD_AMOUNT_RATE = this.Get("CAMP_REWARD_AMOUNT_RATE");

		this.MERGE_BONUS_PROBABILITY_GREAT = this.Get("MERGE_BONUS_PROBABILITY_GREAT");
		this.MERGE_BONUS_PROBABILITY_ULTIMATE = this.Get("MERGE_BONUS_PROBABILITY_ULTIMATE");
		this.MERGE_BONUS_PROBABILITY_RATE = this.Get("MERGE_BONUS_PROBABILITY_RATE");

		this.MERGE_COST_RATE = this.Get("MERGE_COST_RATE");
		this.MERGE_EXP_RATE = this.Get("MERGE_EXP_RATE");
		this.SYNC_BATTLE_DAILY_REWARD_ID = this.Get("SYNC_BATTLE_DAILY_REWARD_ID");
	}

	public int CAMP_REWARD_AMOUNT_RATE { get; private set; }

	public int RECOMMEND_DECK_COEFFICIENT_SOLDIER_HP { get; private set; }

	public int RECOMMEND_DECK_COEFFICIENT_SOLDIER_ATK { get; private set; }

	public int RECOMMEND_DECK_COEFFICIENT_SOLDIER_DEF_MELEE { get; private set; }

	public int RECOMMEND_DECK_COEFFICIENT_SOLDIER_DEF_RANGED { get; private set; }

	public int RECOMMEND_DECK_COEFFICIENT_SOLDIER_SPEED { get; private set; }

	public int MERGE_BONUS_PROBABILITY_GREAT { get; private set; }

	public int MERGE_BONUS_PROBABILITY_ULTIMATE { get; private set; }

	public int MERGE_BONUS_PROBABILITY_RATE { get; private set; }

	public int MERGE_COST_RATE { get; private set; }

	public int MERGE_EXP_RATE { get; private set; }
	
	public int SYNC_BATTLE_DAILY_REWARD_ID { get; private set; }

	public int Get(string key)
	{
		// Linear scan; if a key appears twice, the first row in load order wins.
		AoeParameter aoeParameter = parameterMasters.FirstOrDefault(t => t.parameter_key == key);
		if (aoeParameter == null)
		{
			// Throws a plain Exception naming the key, so callers cannot catch a more specific
			// type.
			throw new Exception(string.Format("could not find parameter master for key: {0}", key));
		}

		return aoeParameter.parameter_value;
	}
}
