/// <summary>
/// ガイド番号を付けたノードにガイドオブジェクト表示をするための処理を記述するインターフェイス
/// </summary>
public interface IGuideObjectiveNode
{
	/// <summary>
	/// ノードの持っているターゲット(スプライト、ボタン、トランスフォーム)を取得する
	/// </summary>
	/// <returns>ターゲットに設定できるオブジェクト</returns>
	object GetGuideTarget();
}
