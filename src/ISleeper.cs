/// <summary>
/// スリープ状態に入るとき、スリープ状態から復帰する時の処理を記述するインターフェースです。
/// </summary>
public interface ISleeper
{
	/// <summary>
	/// スリープ状態に入る
	/// </summary>
	void Sleep();

	/// <summary>
	/// スリープ状態から復帰する
	/// </summary>
	void WakeUp();
}
