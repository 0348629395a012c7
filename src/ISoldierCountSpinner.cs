/// <summary>
/// 兵士数設定スピナーのための基本インターフェース
/// </summary>
public interface ISoldierCountSpinner : ISpinner
{
	/// <summary>
	/// The callback defaults to null, so implementations must work when none is given.
	/// </summary>
	void Show(System.Action callback = null);
}
