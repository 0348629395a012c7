using System.Collections;
using UnityEngine;

namespace Common.View
{
	/// <summary>
	/// タイトルのエフェクトUI
	/// </summary>
	public class EffectTitleUI : UIEffectSprite, IUIFadeSupport, IUITweenSupport
	{
		/// <summary>
		/// 表示最小値
		/// </summary>
		private const float MinValue = 0.0f;

		/// <summary>
		/// 表示最大値
		/// </summary>
		private const float MaxValue = 1.0f;

		/// <summary>
		/// フェードアウト時間
		/// </summary>
		private const float FadeOutDuration = 0.4f;

		/// <summary>
		/// フェードアウト開始時間
		/// </summary>
		private const float FadeOutDelayTime = 0.0f;

		/// <summary>
		/// ベーススプライトのアップデートメソッド名
		/// </summary>
		private const string BaseSpriteUpdateMethod = "OnUpdateBaseSprite";

		/// <summary>
		/// エフェクトスプライトのアップデートメソッド名
		/// </summary>
		private const string EffectSpriteUpdateMethod = "OnUpdateEffectSprite";

		/// <summary>
		/// アルファのアップデートメソッド名
		/// </summary>
		private const string AlphaUpdateMethod = "OnUpdateAlpha";

		/// <summary>
		/// エフェクト終了時の呼び出しメソッド名
		/// </summary>
		private const string CompleteMethod = "OnEffectFinished";

		/// <summary>
		/// ベーススプライトを表示するまでのスケール
		/// </summary>
		[SerializeField]
		private float baseSpriteTweenScale = 1.1f;

		/// <summary>
		/// エフェクトスプライトを表示するまでのスケール
		/// </summary>
		[SerializeField]
		private float effectSpriteTweenScale = 1.5f;

		/// <summary>
		/// ベーススプライトの表示エフェクト時間
		/// </summary>
		[SerializeField]
		private float baseSpriteEffectDuration = 1.4f;

		/// <summary>
		/// エフェクトスプライトの表示エフェクト時間
		/// </summary>
		[SerializeField]
		private float effectSpriteEffectDuration = 1.6f;

		/// <summary>
		/// ベーススプライトのアルファ
		/// </summary>
		[SerializeField]
		private float baseSpriteAlpha = 1.0f;

		/// <summary>
		/// エフェクトスプライトのアルファ
		/// </summary>
		[SerializeField]
		private float effectSpriteAlpha = 0.5f;

		/// <summary>
		/// 直前に行われた演出の名前
		/// </summary>
		private string tweenName = "EffectTitle";

		/// <summary>
		/// タイトルをフェードアウトして非表示にする。
		/// </summary>
		public override void Hide()
		{
			// Fades over 0.4 s with no delay, driving only the base sprite's alpha through
			// OnUpdateAlpha; the effect sprite's alpha is left as it is.
			UIFadeSupport.FadeOut(this, tweenName, FadeOutDuration, FadeOutDelayTime, AlphaUpdateMethod, string.Empty, gameObject, iTween.EaseType.linear);
		}

		/// <summary>
		/// アニメーションをスキップ
		/// </summary>
		public override void SkipAnimation()
		{
			// 表示を完了まで進める
			OnEffectFinished();

			// TweenValueを停止する。
			UITweenSupport.StopTweenByName(this, tweenName);

			// ベーススプライトのスケールを変更する。
			BaseSprite.transform.localScale = Vector3.one;
		}

		/// <summary>
		/// アニメーション開始
		/// </summary>
		protected override void TweenEffect()
		{
			// アルファを設定する。
			BaseSprite.alpha = baseSpriteAlpha;
			effectSprite.alpha = effectSpriteAlpha;

			// Both tweens share one name so that StopTweenByName in SkipAnimation can stop them
			// together.
			Hashtable parameter = new Hashtable();
			parameter["name"] = tweenName;
			parameter["from"] = MinValue;
			parameter["to"] = MaxValue;
			parameter["time"] = baseSpriteEffectDuration;
			parameter["easetype"] = iTween.EaseType.easeOutCubic;
			parameter["onupdate"] = BaseSpriteUpdateMethod;

			// The first tween scales the base sprite from baseSpriteTweenScale down to 1 over
			// baseSpriteEffectDuration, with no completion callback.
			iTween.ValueTo(gameObject, parameter);

			// The same hashtable is reused, so name, from, to and easetype carry over; only the
			// time and the callbacks change.
			parameter["time"] = effectSpriteEffectDuration;
			parameter["onupdate"] = EffectSpriteUpdateMethod;
			// Only the effect sprite tween reports completion, so the completion handler runs
			// after the longer of the two defaults (1.6 s against 1.4 s). If the serialized
			// durations are swapped, it fires before the base sprite has settled.
			parameter["oncomplete"] = CompleteMethod;

			iTween.ValueTo(gameObject, parameter);
		}

		/// <summary>
		/// ベーススプライトのアップデート処理
		/// </summary>
		/// <param name="value">ステータス値</param>
		protected override void OnUpdateBaseSprite(float value)
		{
			// A value of 0 gives scale 1.1 and a value of 1 gives scale 1, so the sprite shrinks
			// into place; at 0.5 it is 1.05.
			BaseSprite.transform.localScale = Vector3.Lerp(Vector3.one * baseSpriteTweenScale, Vector3.one, value);
		}

		/// <summary>
		/// エフェクトスプライトのアップデート処理
		/// </summary>
		/// <param name="value">ステータス値</param>
		protected override void OnUpdateEffectSprite(float value)
		{
			// With the default 1.5, a value of 0.5 gives a scale of 1.25.
			effectSprite.transform.localScale = Vector3.Lerp(Vector3.one * effectSpriteTweenScale, Vector3.one, value);
		}

		/// <summary>
		/// タイトル表示終了時の呼び出しメソッド
		/// </summary>
		protected override void OnEffectFinished()
		{
			base.OnEffectFinished();
		}

		/// <summary>
		/// アルファ値更新処理
		/// </summary>
		/// <param name="value">アルファ値</param>
		private void OnUpdateAlpha(float value)
		{
			// This tween should run from 1 to 0, so the base sprite alpha reaches 0 when it ends.
			BaseSprite.alpha = value;
		}
	}
}
