using UnityEngine;

using DataModel;

/// <summary>
/// チュートリアルパーツクラス
/// </summary>
public abstract class AbstractTutorialParts : MonoBehaviour
{
    /// <summary>
    /// チュートリアルが終了しているかどうか
    /// </summary>
    public abstract bool IsEnd { get; }

    /// <summary>
    /// チュートリアルの表示
    /// </summary>
    /// <param name="info">チュートリアルの情報</param>
    public abstract void Show(ITutorial info);

    /// <summary>
    /// チュートリアルのスキップ処理
    /// </summary>
    public abstract void Skip();

    /// <summary>
	/// チュートリアルの表示解除
	/// </summary>
	public abstract void Hide();
}
