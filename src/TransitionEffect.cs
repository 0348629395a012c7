/*
 * 画面遷移エフェクトの制御クラス
 */
using UnityEngine;

public class TransitionEffect : MonoBehaviour
{
	[SerializeField]
	private TweenAlpha tweenAlpha;

	// 表示処理
	public void Show(bool bReverse = false)
	{
		// In reverse, the alpha tween restarts from its end (factor 1) and plays back; otherwise
		// it starts from 0 and plays forward.
		tweenAlpha.enabled = true;

		if (bReverse)
		{
			tweenAlpha.tweenFactor = 1.0f;
			tweenAlpha.PlayReverse();
		}
		else
		{
			tweenAlpha.tweenFactor = 0.0f;
			tweenAlpha.PlayForward();
		}
	}
}
