using System;
using DataModel;
using UnityEngine;

namespace BattleResult
{
	/// <summary>
	/// 名誉ポイント演出
	/// Counts the honor points from before the battle to after it on the class gauge; a battle
	/// that promotes or demotes the class then shows that effect (for a while, or until it is
	/// skipped) and moves the class shown. HandleFinish reports the end.
	/// </summary>
	public class HonorPointAnimator : MonoBehaviour
	{
		private const float GaugeDuration = 1.0f;
		private const float TierEffectDuration = 2.0f;

		private enum State
		{
			Hide,
			Gauge,
			TierEffect,
			Finish,
		}

		[SerializeField]
		private UILabel classNameLabel;

		[SerializeField]
		private UILabel pointLabel;

		[SerializeField]
		private UILabel rewardPointLabel;

		[SerializeField]
		private UISlider pointGauge;

		[SerializeField]
		private GameObject promoteEffect;

		[SerializeField]
		private GameObject demoteEffect;

		public Action HandleFinish;

		private TierResults results;
		private State state = State.Hide;
		private GoTween gaugeAnim;
		private float tierEffectTime;

		/// <summary>
		/// True while there is still a count or a class effect to cut short.
		/// </summary>
		public bool CanAnimationSkip { get { return state == State.Gauge || state == State.TierEffect; } }

		public void Initialize(TierResults results)
		{
			this.results = results;
			state = State.Hide;
			classNameLabel.text = results.CurrentClassName;
			int reward = results.AfterPoint - results.BeforePoint;
			rewardPointLabel.text = reward < 0 ? reward.ToString() : string.Format("+{0}", reward);
			SetPoint(results.BeforePoint);
			SetActive(promoteEffect, false);
			SetActive(demoteEffect, false);
		}

		public void Show()
		{
			state = State.Gauge;
			GoTweenConfig config = new GoTweenConfig()
				.onUpdate(tw => SetPoint((int)Mathf.Lerp(results.BeforePoint, results.AfterPoint, tw.totalElapsedTime / tw.totalDuration)))
				.onComplete(tw => OnGaugeEnd());
			config.setId(UIAnimationUtil.AnimationId);
			gaugeAnim = Go.to(this.transform, GaugeDuration, config);
		}

		/// <summary>
		/// Jumps the count to its end; a class effect that follows is then shown as usual.
		/// </summary>
		public void Skip()
		{
			if (state == State.TierEffect)
			{
				SkipTierEffect();
				return;
			}
			GoTween anim = gaugeAnim;
			gaugeAnim = null;
			if (anim != null)
			{
				anim.complete();
				anim.destroy();
			}
			if (state == State.Gauge)
			{
				OnGaugeEnd();
			}
		}

		/// <summary>
		/// Closes the class effect if it is shown; false when there was none.
		/// </summary>
		public bool SkipTierEffect()
		{
			if (state != State.TierEffect)
			{
				return false;
			}
			Finish();
			return true;
		}

		private void Update()
		{
			if (state != State.TierEffect)
			{
				return;
			}
			tierEffectTime += Time.deltaTime;
			if (tierEffectTime >= TierEffectDuration)
			{
				Finish();
			}
		}

		private void OnGaugeEnd()
		{
			if (state != State.Gauge)
			{
				return;
			}
			gaugeAnim = null;
			SetPoint(results.AfterPoint);

			// The promotion checks read the class before the battle, so they come before the move.
			bool promote = results.IsClassPromote || results.IsTierPromote;
			bool demote = results.IsClassDemote || results.IsTierDemote;
			if (!promote && !demote)
			{
				Finish();
				return;
			}
			if (promote)
			{
				results.PromoteMasterData();
			}
			else
			{
				results.DemoteMasterData();
			}
			classNameLabel.text = results.CurrentClassName;
			SetPoint(results.AfterPoint);
			SetActive(promote ? promoteEffect : demoteEffect, true);
			tierEffectTime = 0f;
			state = State.TierEffect;
		}

		private void Finish()
		{
			SetActive(promoteEffect, false);
			SetActive(demoteEffect, false);
			state = State.Finish;
			if (HandleFinish != null)
			{
				HandleFinish();
			}
		}

		/// <summary>
		/// The gauge runs from the class's demotion point to its promotion point.
		/// </summary>
		private void SetPoint(int point)
		{
			pointLabel.text = point.ToString();
			int range = results.PromotionPoint - results.DemotionPoint;
			pointGauge.value = range > 0 ? Mathf.Clamp01((float)(point - results.DemotionPoint) / range) : 1f;
		}

		private static void SetActive(GameObject target, bool isActive)
		{
			if (target != null)
			{
				target.SetActive(isActive);
			}
		}
	}
}
