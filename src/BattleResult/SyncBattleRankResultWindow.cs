/*
 * Shows a synchronous battle's point and rank change, then steps through its daily reward sets one
 * at a time. SetUp fills the labels and builds the icons for the first set. When there are no
 * other rewards, the window completes as soon as the slide-in ends. Otherwise each SkipAnimation
 * either cuts a running cross-fade short or advances rewardIndex, cross-fading to the next set or
 * completing after the last.
 */
using System;
using System.Collections.Generic;
using DataModel;
using UnityEngine;

namespace BattleResult
{
	public class SyncBattleRankResultWindow : ResultWindow
	{
		private const Int32 MaxRewardIconNumber = 5;

		//--- SerializeField ---
		[SerializeField, NullCheck]
		private UILabel beforeTotalPointLabel;
		[SerializeField, NullCheck]
		private UILabel afterTotalPointLabel;
		[SerializeField, NullCheck]
		private UISmartGrid pointGrid;

		[SerializeField, NullCheck]
		private UILabel beforeTotalRankLabel;
		[SerializeField, NullCheck]
		private UILabel afterTotalRankLabel;
		[SerializeField, NullCheck]
		private UISprite totalRankArrowSprite;
		[SerializeField, NullCheck]
		private UILabel rewardLabel;
		[SerializeField, NullCheck]
		private UIWidget totalRankWidget;
		[SerializeField, NullCheck]
		private UISmartGrid totalRankGrid;

		[SerializeField, NullCheck]
		private UISmartGrid rewardsParent;

		/// <summary>
		/// Index into RewardNames and DailyRewards for the set on screen; it must be below
		/// RewardCount whenever ResetReward runs.
		/// </summary>
		private Int32 rewardIndex = 0;
		/// <summary>
		/// The fade-out and fade-in chain built by ShowNextReward; SkipAnimation checks whether it
		/// is still running.
		/// </summary>
		private GoTweenChain rewardFadeTween;
		private List<GameObject> rewardIcons = new List<GameObject>();

		private static readonly Vector3 OutPosition = new Vector3(110f, 1f, 0f);
		private static readonly Vector3 InPosition = new Vector3(110f, -29f, 0f);
	
		private static readonly Vector2 RewardIconSize = new Vector2(96, 96);

		/// <summary>
		/// Stays true until rewardIndex reaches RewardCount, when the last set has completed.
		/// </summary>
		public override Boolean CanAnimationSkip { get { return results.SyncBattleResults.RewardCount > rewardIndex; } }

		public override void Initialize(BattleResults results)
		{
			base.Initialize(results);
			this.SetUp();
		}

		public override void Show()
		{
			base.Show();
			this.gameObject.SetActive(true);
			this.PanelFadeIn();
			this.PanelSlide();
			this.pointGrid.Reposition();
		}

		public override void Hide()
		{
			this.PanelFadeOut();
		}

		public override void SkipAnimation()
		{
			base.SkipAnimation();

			if (!results.SyncBattleResults.HasOtherRewards) return;

			if (rewardFadeTween != null && rewardFadeTween.state == GoTweenState.Running)
			{
				// Cuts the fade short: alpha is restored and the chain destroyed. ResetReward then
				// builds the icons for the already advanced index, which the chain's own
				// completion would have done.
				rewardsParent.alpha = 1f;
				rewardLabel.alpha = 1f;
				rewardFadeTween.destroy();
				ResetReward();
				return;
			}

			// Moves rewardIndex forward by exactly one, capped at RewardCount.
			rewardIndex = Mathf.Clamp(rewardIndex + 1, 0, results.SyncBattleResults.RewardCount);
			if (results.SyncBattleResults.RewardCount == rewardIndex) OnCompleteUpdate();
			else ShowNextReward();
		}

		protected override void PanelSlide()
		{
			this.PanelSlide(this.CalcInPosition(this.isWin), this.CalcOutPosition(this.isWin));
		}

		protected override void OnCompleteFadeOut()
		{
			base.OnCompleteFadeOut();
			this.gameObject.SetActive(false);

			foreach (GameObject item in rewardIcons)
			{
				ResourceManager.Unspawn(item);
			}
			rewardIcons.Clear();
		}

		protected override void OnCompleteSlide()
		{
			base.OnCompleteSlide();
			NextWindowEvent();
		}

		private void SetUp()
		{
			this.beforeTotalPointLabel.text = results.SyncBattleResults.Point.before.ToString();
			this.afterTotalPointLabel.text = results.SyncBattleResults.Point.after.ToString();

			Int32 beforeRank = results.SyncBattleResults.Rank.before;
			Int32 afterRank = results.SyncBattleResults.Rank.after;
			// A before rank of 0 is shown as "----" and treated as unranked.
			beforeTotalRankLabel.text = beforeRank != 0 ? beforeRank.ToString() : "----";
			afterTotalRankLabel.text = afterRank.ToString();

			Int32 rankWidth = 0;
			// Both ranks and the arrow show when the player was unranked or the rank moved. An
			// unchanged rank, for example 12 to 12, shows only the before label, and the widget
			// width is sized to match so the grid lays out only what is visible.
			if (beforeRank == 0 || beforeRank != afterRank)
			{
				rankWidth = beforeTotalRankLabel.width + afterTotalRankLabel.width + totalRankArrowSprite.width;
				afterTotalRankLabel.alpha = 1f;
				totalRankArrowSprite.alpha = 1f;
			}
			else
			{
				rankWidth = beforeTotalRankLabel.width;
				afterTotalRankLabel.alpha = 0f;
				totalRankArrowSprite.alpha = 0f;
			}
			totalRankWidget.SetDimensions(rankWidth, beforeTotalRankLabel.height);
			totalRankGrid.Reposition();

			rewardIndex = 0;
			rewardLabel.alpha = 0f;
			rewardsParent.alpha = 0f;
			// Without other rewards, the label and icon grid stay invisible and no icons are
			// built.
			if (!results.SyncBattleResults.HasOtherRewards) return;
			rewardLabel.alpha = 1f;
			rewardsParent.alpha = 1f;
			ResetReward();
		}

		private void SetRewards(IList<ISyncReward> rewards)
		{
			for (Int32 i = 0; i < rewards.Count; i++)
			{
				// Icons sit at the grid's own depth.
				GameObject rewardIcon = RewardThumbnailCtrl.CreateRewardThumbnail(rewards[i], rewardsParent.cachedTransform, Daughters.CategoryEnum.BattleResult, RewardIconSize, rewardsParent.depth);
				this.rewardIcons.Add(rewardIcon);
			}
		}

		private void ResetReward()
		{
			foreach (GameObject item in rewardIcons)
			{
				ResourceManager.Unspawn(item);
			}
			rewardIcons.Clear();

			// The reward name is a dictionary key, looked up before it is placed into the
			// description text.
			rewardLabel.text = string.Format(DMUtility.GetDicMappedString("BATTLE_SYNC_RESULT_DAILY_REWARD_DES"), DMUtility.GetDicMappedString(results.SyncBattleResults.RewardNames[rewardIndex]));
			SetRewards(results.SyncBattleResults.DailyRewards[rewardIndex]);
		}

		private void ShowNextReward()
		{
			GoTweenConfig fadeOutTween = new GoTweenConfig();
			fadeOutTween.onUpdate(
				(tw) =>
				{
					// Each half lasts 0.5 s. The fade-out lowers alpha from 1 to 0 and, on
					// completion, rebuilds the icons for the new rewardIndex while they are
					// invisible; the fade-in then raises alpha from 0 to 1.
					rewardsParent.alpha = Mathf.Lerp(1f, 0f, tw.totalElapsedTime / tw.totalDuration);
					rewardLabel.alpha = Mathf.Lerp(1f, 0f, tw.totalElapsedTime / tw.totalDuration);
				});
			fadeOutTween.onComplete(
				(tw) =>
				{
					ResetReward();
				});

			GoTweenConfig FadeInTween = new GoTweenConfig();
			FadeInTween.onUpdate(
				(tw) =>
				{
					rewardsParent.alpha = tw.totalElapsedTime / tw.totalDuration;
					rewardLabel.alpha = tw.totalElapsedTime / tw.totalDuration;
				});

			// Tagged with the shared UI animation id.
			var config = new GoTweenCollectionConfig()
				                .setId(UIAnimationUtil.AnimationId);
            
			this.rewardFadeTween = new GoTweenChain(config);
			this.rewardFadeTween.append(Go.to(rewardsParent, 0.5f, fadeOutTween)).
				append(Go.to(rewardsParent, 0.5f, FadeInTween));
			rewardFadeTween.autoRemoveOnComplete = true;
			rewardFadeTween.play();
		}

		private void NextWindowEvent()
		{
			// With other rewards, the window waits for SkipAnimation steps instead of completing
			// after the slide.
			if (results.SyncBattleResults.HasOtherRewards) return;
			OnCompleteUpdate();
		}

		private Vector3 CalcInPosition(Boolean isWin)
		{
			return isWin ? InPosition : InPosition - (Vector3.right * InPosition.x);
		}

		private Vector3 CalcOutPosition(Boolean isWin)
		{
			return isWin ? OutPosition : OutPosition - (Vector3.right * OutPosition.x);
		}
	}
}
