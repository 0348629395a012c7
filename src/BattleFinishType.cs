/// <summary>
/// How a battle ended, from the local player's side; NotFinish while it is still being fought.
/// </summary>
public enum BattleFinishType
{
	NotFinish = 0,
	Win = 1,
	Lose = 2,
	Draw = 3,
}
