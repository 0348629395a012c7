/*
 * Grand-master variant of the arena gauge animation. It sets the gauge point range from the arena
 * results and appends fade tweens to the inherited chain. Those tweens either fade the rank area
 * in when the player stays grand master, or fade the symbol out and then the demotion object in.
 */
using UnityEngine;

using DataModel;

namespace BattleResult
{
	class MoveGaugeForGMAnim : MoveGaugeAnim
	{
		UIRect grandMasterRankArea;
		UIRect grandMasterDemotionObject;
		UIRect grandMasterSymbol;

		public MoveGaugeForGMAnim(BattleResults results, UILabel totalArenaPointLabel, UISlider slider, UISprite gaugeSprite, Effect fullGuageEffect, UIRect grandMasterRankArea, UIRect grandMasterDemotionObject, UIRect grandMasterSymbol)
		: base(results, totalArenaPointLabel, slider, gaugeSprite, fullGuageEffect)
		{
			this.grandMasterRankArea      = grandMasterRankArea;
			this.grandMasterDemotionObject = grandMasterDemotionObject;
			this.grandMasterSymbol        = grandMasterSymbol;
			// Runs after the base constructor, so these tweens go after anything the base put on
			// the chain.
			PreparationAnim(results.SyncBattleResults);
		}

		protected override void SetArenaPoints(ArenaBattleResults results)
		{
			limitPoint = results.AfterArenaMaster.upper_point;
			startPoint = results.Point.before;
			// The target is clamped at zero; for example, an after value of -30 moves the gauge to
			// 0.
			targetPoint = Mathf.Max(results.Point.after, 0);
		}

		private void PreparationAnim(ArenaBattleResults results)
		{
			if (results.AfterIsGrandMaster) {
				PreparationStayAnim();
			} else {
				PreparationDemotionAnim();
			}
		}

		private void PreparationStayAnim()
		{
			chain.append(new GoTween(this, 0.25f, new GoTweenConfig()
				.onBegin((tw) => {
					grandMasterRankArea.alpha = 0.0f;
				})
				.onUpdate((tw) => grandMasterRankArea.alpha = tw.totalElapsedTime / tw.totalDuration)
				.onComplete((tw) => {
					grandMasterRankArea.alpha = 1.0f;
				})));
		}

		/// <summary>
		/// The two tweens are appended one after the other, each lasting 0.25 seconds: the symbol
		/// fades out, and then the demotion object fades in from 0 to 1.
		/// </summary>
		private void PreparationDemotionAnim()
		{
			chain.append(new GoTween(this, 0.25f, new GoTweenConfig()
				.onUpdate((tw) => grandMasterSymbol.alpha = 1f - tw.totalElapsedTime / tw.totalDuration)
				.onComplete((tw) => grandMasterSymbol.alpha = 0f)));

			chain.append(new GoTween(this, 0.25f, new GoTweenConfig()
				.onBegin((tw) => {
					grandMasterDemotionObject.alpha = 0.0f;
				})
				.onUpdate((tw) => grandMasterDemotionObject.alpha = tw.totalElapsedTime / tw.totalDuration)
				.onComplete((tw) => {
					grandMasterDemotionObject.alpha = 1f;
				})));
		}
	}
}
