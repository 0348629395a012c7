/// <summary>
/// How a battle ended for one side; NotFinish while it is still running.
/// </summary>
public enum BattleFinishType
{
	NotFinish,
	Win,
	Lose,
	Draw
}
