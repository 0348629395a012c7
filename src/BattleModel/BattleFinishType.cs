namespace BattleModel
{
	/// <summary>
	/// How a battle ended; the value is sent to the server as finished_reason.
	/// </summary>
	public enum BattleFinishType
	{
		NotFinish = 0,
		Win = 1,
		Lose = 2,
		Draw = 3,
	}
}
