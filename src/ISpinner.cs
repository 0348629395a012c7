using UnityEngine;


/// <summary>
/// スピナーの振る舞いを定義
/// </summary>
public interface ISpinner
{
	/// <summary>
	/// Each callback receives the spinner, so one implementation can serve several spinners.
	/// </summary>
	void SetupSpinner(NodeSpinner spinner);			//スピナーの設定
	int UpdateNumCallback(NodeSpinner spinner);		//数値更新時のコールバック。返り値は表示する数値。
	void OnClosedClick();							//スピナー閉じるを押した場合のコールバック
	void OnSpinnerClick(NodeSpinner spinner);		//スピナーエリアをクリックした場合のコールバック
	void OnActiveCallback();						//アクティブになった場合のコールバック
}
