/// <summary>
/// ロード表示のコマンドパターン
/// </summary>
public interface ILoadingIndicatorCommand
{
	/// <summary>
	///  UIアニメーションが終了かどうか
	/// </summary>
	bool isDone { get; }

	/// <summary>
	/// ロード表示処理
	/// </summary>
	void Process();
}
