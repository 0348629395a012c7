/// <summary>
/// ユニットテスト用時間処理クラスのインターフェース
/// </summary>
public interface IClock
{
	/// <summary>
	/// 現在の時間
	/// </summary>
	long Now{get;}
}
