using System;
using UnityEngine;

namespace BattleResult
{
	/// <summary>
	/// アリーナ全画面演出
	/// The full-screen notice of an arena class change, or of a promotion or demotion series
	/// that starts, with the class symbol, its name and the wins or losses the series asks for.
	/// It fades in and stays until it is clicked; the click fades it out and calls back.
	/// </summary>
	public class ArenaEffect : MonoBehaviour
	{
		private const float FadeDuration = 0.25f;

		public enum EffectEnum
		{
			Promotion,
			Demotion,
			PromotionBattle,
			DemotionBattle,
			PromotionFailure,
			DemotionAvoidance,
			GrandMaster,
		}

		[SerializeField]
		private UIWidget root;

		/// <summary>
		/// The caption of each effect, indexed by EffectEnum.
		/// </summary>
		[SerializeField]
		private GameObject[] effectObjects;

		[SerializeField]
		private UISprite symbolSprite;

		[SerializeField]
		private UILabel nameLabel;

		[SerializeField]
		private UILabel countLabel;

		private Action onEnd;
		private bool isShowing;
		private GoTween fadeAnim;

		public bool IsShowingEffect()
		{
			return isShowing;
		}

		public void StartEffect(EffectEnum effect, Action onEnd, string spriteName, int count, string name)
		{
			this.onEnd = onEnd;
			isShowing = true;
			for (int i = 0; i < effectObjects.Length; i++)
			{
				effectObjects[i].SetActive(i == (int)effect);
			}
			symbolSprite.spriteName = spriteName;
			nameLabel.text = name;
			// Only a series has a count to show.
			countLabel.cachedGameObject.SetActive(count > 0);
			countLabel.text = count.ToString();

			root.cachedGameObject.SetActive(true);
			StopFade();
			fadeAnim = UIAnimationUtil.FadeIn(root, FadeDuration);
		}

		/// <summary>
		/// A click while the notice is up closes it; the callback runs once the fade-out ends.
		/// </summary>
		public void OnClickDisplay()
		{
			if (!isShowing)
			{
				return;
			}
			isShowing = false;
			StopFade();
			fadeAnim = UIAnimationUtil.FadeOut(root, FadeDuration, 0f, GoEaseType.Linear, OnFadeOutEnd);
		}

		private void OnFadeOutEnd()
		{
			fadeAnim = null;
			root.cachedGameObject.SetActive(false);
			Action callback = onEnd;
			onEnd = null;
			if (callback != null)
			{
				callback();
			}
		}

		private void StopFade()
		{
			if (fadeAnim != null)
			{
				fadeAnim.destroy();
				fadeAnim = null;
			}
		}
	}
}
