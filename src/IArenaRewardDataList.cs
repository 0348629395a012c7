/// <summary>
/// アリーナ報酬データのインターフェース
/// </summary>
public interface IArenaRewardDataList : IRewardDataList
{
	/// <summary>
	/// クラス種別
	/// </summary>
	Sisters.ArenaClassType ClassType { get;}
}
