/*
 * Declares one lookup of the AI setting master by an int id named chronicleId.
 */
using Sisters;

namespace DataStorage
{
	public interface IBattleAISettingMasterRepository
	{
		BattleAISettingMaster GetBattleAISettingMaster(int chronicleId);
	}
}
