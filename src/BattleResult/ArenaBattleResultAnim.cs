/*
 * Runs the steps of the arena result presentation in order. Play hands each step an end callback,
 * and the step calls it once it decides it is over, so a caller can chain steps one after another.
 * MoveGaugeAnim builds a GoTween chain that moves the point label and slider from a start point to
 * a target point and switches the full-gauge effect on or off. ChangeArenaAnim and
 * BecomeGrandMasterAnim reuse that chain: they override how the points are picked and add fade
 * tweens around the gauge tween. GaugeMaxAnim and BattleCountMaxAnim play a full-screen
 * ArenaEffect and finish when it ends, and WinCountAnim plays one effect on a single win
 * indicator.
 */
using UnityEngine;
using System.Collections;
using DataModel;
using Sisters;

namespace BattleResult
{
	/// <summary>
	/// Play only stores the callback, so subclasses call base.Play before anything that may reach
	/// Skip. Both flags default to false; the window's SkipAnimation reads them to decide whether a
	/// skip request goes to this step alone.
	/// </summary>
	internal abstract class ArenaBattleResultAnim
	{
		protected System.Action animEndCallback;

		/// <summary>
		/// True while a full-screen effect is on screen, so a skip request is forwarded to this
		/// step only.
		/// </summary>
		public virtual bool IsPlayingFullScreenAnim
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// True for steps whose Skip just jumps to their own end; the window then skips this step
		/// alone instead of draining the whole queue.
		/// </summary>
		public virtual bool IsAutoSkipOnComplete
		{
			get
			{
				return false;
			}
		}

		public virtual void Play(System.Action animEndCallback)
		{
			this.animEndCallback = animEndCallback;
		}

		public abstract void Skip();
	}

	/// <summary>
	/// Moves the point label and gauge from startPoint to targetPoint in at most 3 seconds. The
	/// chain is built in the constructor, so the points come from the results at construction time.
	/// The chain's completion handler goes through Skip, so a natural end and a user skip share one
	/// exit.
	/// </summary>
	internal class MoveGaugeAnim : ArenaBattleResultAnim
	{
		protected GoTweenChain chain;

		protected int startPoint;
		protected int targetPoint;
		/// <summary>
		/// Gauge maximum: the slider shows currentPoint / limitPoint, and reaching this value turns
		/// on the full-gauge effect.
		/// </summary>
		protected int limitPoint;

		private float animationSeconds;
		/// <summary>
		/// Skip can be reached twice, because completing the chain fires its completion handler,
		/// which calls Skip again.
		/// </summary>
		private bool isAlreadySkiped;

		//表示するオブジェクトのリンク
		private UILabel totalArenaPointLabel;
		private UISlider slider;
		private UISprite gaugeSprite;
		private Effect fullGuageEffect;

		public MoveGaugeAnim(DataModel.BattleResults results, UILabel totalArenaPointLabel, UISlider slider, UISprite gaugeSprite, Effect fullGuageEffect)
		{
			this.totalArenaPointLabel = totalArenaPointLabel;
			this.slider = slider;
			this.gaugeSprite = gaugeSprite;
			this.fullGuageEffect = fullGuageEffect;

			// The chain must exist before PreparationAnim appends to it; subclasses prepend to
			// this same chain after this constructor returns.
			InitializeAnimationChain();
			// SetArenaPoints is virtual, so a subclass override already runs here, before that
			// subclass's own fields are assigned.
			PreparationAnim(results.SyncBattleResults);
		}

		public override bool IsAutoSkipOnComplete
		{
			get
			{
				return true;
			}
		}

		public override void Play(System.Action animEndCallback)
		{
			base.Play(animEndCallback);

			chain.play();
		}

		public override void Skip()
		{
			if (isAlreadySkiped)
			{
				return;
			}

			isAlreadySkiped = true;

			// complete() moves the tweens to their end before the chain is destroyed; a nested
			// Skip that this triggers returns at the guard above.
			if (chain != null)
			{
				chain.complete();
				chain.destroy();
				chain = null;
			}

			animEndCallback();
		}

		/// <summary>
		/// By default the gauge runs from the points before the match to before + gained, clamped
		/// to 0..upper_point of the arena before the match. Example: before 900 and gained 200 with
		/// upper 1000 gives a target of 1000; gained -1000 gives 0.
		/// </summary>
		protected virtual void SetArenaPoints(DataModel.ArenaBattleResults results)
		{
			limitPoint = results.BeforeArenaMaster.upper_point;
			startPoint = results.Point.before;
			targetPoint = Mathf.Clamp(startPoint + results.GainedPoint, 0, limitPoint);
		}

		private void InitializeAnimationChain()
		{
			chain = new GoTweenChain();
			chain.autoRemoveOnComplete = true;
			chain.setOnCompleteHandler((tw) =>
			{
				Skip();
			}
			);
		}

		/// <summary>
		/// When the points do not move, no gauge tween is appended to the chain.
		/// </summary>
		private void PreparationAnim(DataModel.ArenaBattleResults results)
		{
			SetArenaPoints(results);

			float diffPoint = targetPoint - startPoint;
			if ( diffPoint == 0)
			{
				//変化が無い＝アニメを挟まずに終了できる
				return;
			}

			//アニメとして表示する秒数
			float maxAnimationSeconds = 3;
			// The duration scales with the share of the gauge covered: 250 points on a 1000-point
			// gauge gives 250 / 1000 * 3 = 0.75 s, and the clamp caps anything larger than the
			// whole gauge at 3 s.
			animationSeconds = Mathf.Abs(diffPoint) / limitPoint * maxAnimationSeconds;
			animationSeconds = Mathf.Clamp(animationSeconds, 0, maxAnimationSeconds);

			chain.append(
					new GoTween(this, animationSeconds, new GoTweenConfig()
						.onBegin((tw) =>
						{
							PlaySE(diffPoint);
							// Leaving a full gauge stops the looping effect and restores the
							// normal sprite, but only when the target is below the maximum.
							if (fullGuageEffect != null && !fullGuageEffect.IsPause && targetPoint < limitPoint)
							{
								fullGuageEffect.Stop();
								gaugeSprite.spriteName = "gauge-arena-core";
							}
						})
						.onUpdate((tw)=>{

							// The point is interpolated by elapsed fraction, so the rounded label
							// and the slider always show the same point.
							float currentPoint = Mathf.Lerp(startPoint, targetPoint, tw.totalElapsedTime / tw.totalDuration);

							if (totalArenaPointLabel != null)
							{
								totalArenaPointLabel.text = Mathf.RoundToInt(currentPoint).ToString();
							}

							if (slider != null)
							{
								slider.value = Mathf.Clamp01(currentPoint / limitPoint);
							}
						})
						.onComplete((tw) =>
						{
							StopSE(diffPoint);
							// Reaching the maximum starts the looping effect and switches to the
							// max sprite, but only when the effect is paused at that moment.
							if (fullGuageEffect != null && fullGuageEffect.IsPause && limitPoint <= targetPoint)
							{
								fullGuageEffect.Play("online006_anim", true);
								gaugeSprite.spriteName = "gauge-arena-core-max";
							}
						})
				)
			);
		}

		/// <summary>
		/// Picks the down or up sound event by the sign of the change; StopSE uses the same test so
		/// the matching stop event is sent in onComplete.
		/// </summary>
		private void PlaySE(float diffPoint)
		{
			if(diffPoint == 0)
			{
				return;
			}

			if(diffPoint < 0)
			{
				SoundManager.Instance.PlaySE("Play_SE_GAUGE_DOWN");
			}
			else
			{
				SoundManager.Instance.PlaySE("Play_SE_GAUGE_UP");
			}
		}

		private void StopSE(float diffPoint)
		{
			if(diffPoint == 0)
			{
				return;
			}

			if(diffPoint < 0)
			{
				SoundManager.Instance.PlaySE("Stop_SE_GAUGE_DOWN");
			}
			else
			{
				SoundManager.Instance.PlaySE("Stop_SE_GAUGE_UP");
			}
		}
	}

	/// <summary>
	/// Shown after the gauge fills. It plays the full-screen effect for entering a promotion
	/// battle, a demotion battle or grand master, then reveals the win indicators; when none of
	/// these apply, Play goes straight to Skip.
	/// </summary>
	internal class GaugeMaxAnim : ArenaBattleResultAnim
	{
		private DataModel.BattleResults results;
		private UIRect indicatorArea;
		private GameObject[] indicatorObjects;
		private UIWidget[] indicatorSpriteObjects;
		private ArenaEffect fullScreenEffect;

		public GaugeMaxAnim(DataModel.BattleResults results, UIRect indicatorArea, GameObject[] indicatorObjects, UIWidget[] indicatorSpriteObjects, ArenaEffect fullScreenEffect)
		{
			this.results = results;
			this.indicatorArea = indicatorArea;
			this.indicatorObjects = indicatorObjects;
			this.indicatorSpriteObjects = indicatorSpriteObjects;
			this.fullScreenEffect = fullScreenEffect;
		}

		public override bool IsPlayingFullScreenAnim
		{
			get
			{
				return fullScreenEffect.IsShowingEffect();
			}
		}

		public override void Play(System.Action animEndCallback)
		{
			base.Play(animEndCallback);

			var a = results.SyncBattleResults;

			string sprite = DMUtility.GetArenaSymbolName(a.AfterArenaMaster.arena_class_type);
			string name = a.AfterArenaMaster.Name;

			if (a.AfterBattleType == ArenaBattleType.rank_up)
			{
				// The count passed is rank_up_win_count here, rank_down_lose_count for a demotion
				// battle, and 0 for grand master.
				fullScreenEffect.StartEffect(ArenaEffect.EffectEnum.PromotionBattle, OnFullScreenEffectEnd, sprite, a.AfterArenaMaster.rank_up_win_count, name);
			}
			else if (a.AfterBattleType == ArenaBattleType.rank_down)
			{
				fullScreenEffect.StartEffect(ArenaEffect.EffectEnum.DemotionBattle, OnFullScreenEffectEnd, sprite, a.AfterArenaMaster.rank_down_lose_count, name);
			}
			else if (a.AfterIsGrandMaster)
			{
				fullScreenEffect.StartEffect(ArenaEffect.EffectEnum.GrandMaster, OnFullScreenEffectEnd, sprite, 0, name);
			}
			else
			{
				Skip();
			}
		}

		/// <summary>
		/// While the effect is showing, the tap is forwarded to the effect and Skip returns. When
		/// the effect ends it calls Skip again through OnFullScreenEffectEnd, and that call reaches
		/// the indicator setup.
		/// </summary>
		public override void Skip()
		{
			if (IsPlayingFullScreenAnim)
			{
				fullScreenEffect.OnClickDisplay();
				return;
			}

			//あるのかないのかを表示する
			//あるなら勝利数も表示する
			var a = results.SyncBattleResults;

			if (a.AfterBattleType != ArenaBattleType.normal)
			{
				indicatorArea.gameObject.SetActive(true);
				indicatorArea.alpha = 0;

				int stage;

				if (a.AfterBattleType == ArenaBattleType.rank_up)
				{
					stage = a.AfterArenaMaster.rank_up_win_count;
				}
				else
				{
					// A demotion battle shows rank_down_battle_count - rank_down_lose_count + 1
					// slots; for example 5 and 3 give 3 slots.
					stage = a.AfterArenaMaster.rank_down_battle_count - a.AfterArenaMaster.rank_down_lose_count + 1;
				}

				// indicatorSpriteObjects is indexed within indicatorObjects' bounds, so it needs
				// at least the same length.
				for (int i = 0; i < indicatorObjects.Length; i++)
				{
					indicatorObjects[i].SetActive(i < stage);
					indicatorSpriteObjects[i].gameObject.SetActive(i < a.WinCount.after);
				}

				// The area was set active at alpha 0 just above, so this fade starts from
				// invisible.
				UIAnimationUtil.FadeIn(indicatorArea, 0.25f);
			}

			animEndCallback();
		}

		private void OnFullScreenEffectEnd()
		{
			Skip();
		}
	}

	/// <summary>
	/// Lights the one win indicator that matches the win just gained and plays a one-shot effect on
	/// it. A coroutine drives the effect until it ends and then calls Skip.
	/// </summary>
	internal class WinCountAnim : ArenaBattleResultAnim
	{
		private bool isAlreadySkiped;
		private Effect winCountUpEffect;
		private UIWidget indicatorSpriteObject;

		public WinCountAnim(DataModel.BattleResults results, UIWidget[] indicatorSpriteObjects, Effect winCountUpEffect)
		{
			this.winCountUpEffect = winCountUpEffect;
			int winCount = GetWinCount(results.SyncBattleResults);

			//範囲外を指定してしまった場合はnull
			if (0 <= winCount && winCount < indicatorSpriteObjects.Length)
			{
				// GetWinCount returns a zero-based slot index; any value outside the array leaves
				// the field null, and Play then ends the step at once.
				indicatorSpriteObject = indicatorSpriteObjects[winCount];
			}
		}

		public override bool IsAutoSkipOnComplete
		{
			get
			{
				return true;
			}
		}

		public override void Play(System.Action animEndCallback)
		{
			base.Play(animEndCallback);

			//表示対象が無かったらスキップ
			if (indicatorSpriteObject == null)
			{
				Skip();
				return;
			}

			indicatorSpriteObject.gameObject.SetActive(true);
			winCountUpEffect.Spawn(indicatorSpriteObject.transform, Vector3.zero);
			winCountUpEffect.SetDepth(indicatorSpriteObject.depth);
			winCountUpEffect.SetLoopCount(1);
			winCountUpEffect.Play("online008_anim", true);

			// The effect's Update and LateUpdate are driven each frame by this coroutine on the
			// game launcher.
			Game.Instance.Launcher.Launch(ObserveEffectState(Skip));
		}

		public override void Skip()
		{
			if (isAlreadySkiped)
			{
				return;
			}

			// The flag prevents a second animEndCallback when a user skip comes first and the
			// watching coroutine finishes later, or the other way round.
			isAlreadySkiped = true;

			if (winCountUpEffect != null)
			{
				winCountUpEffect.Stop();
			}

			animEndCallback();
		}

		/// <summary>
		/// Returns the index of the slot just won. When the class-change match has ended (after
		/// type normal), a finished promotion battle lights the last needed slot, so
		/// rank_up_win_count 3 gives index 2; otherwise the index is rank_down_battle_count -
		/// rank_down_lose_count. While the class-change match is still running, WinCount.after 2
		/// gives index 1.
		/// </summary>
		private int GetWinCount(DataModel.ArenaBattleResults arenaResults)
		{
			if (arenaResults.AfterBattleType == ArenaBattleType.normal)
			{
				var masterData = arenaResults.BeforeArenaMaster;
				if (arenaResults.BeforeBattleType == ArenaBattleType.rank_up)
				{
					return masterData.rank_up_win_count - 1;
				}
				else
				{
					return masterData.rank_down_battle_count - masterData.rank_down_lose_count;
				}
			}
			else
			{
				return arenaResults.WinCount.after - 1;
			}
		}

		private IEnumerator ObserveEffectState(System.Action callback)
		{
			// The loop also stops if the effect reference is gone, and the callback is still
			// invoked.
			while (winCountUpEffect != null && !winCountUpEffect.IsEnd())
			{
				winCountUpEffect.Update();
				winCountUpEffect.LateUpdate();
				yield return new WaitForEndOfFrame();
			}

			callback();
		}
	}

	/// <summary>
	/// Ends a class-change match with one full-screen effect: promotion or demotion, or, when the
	/// class stayed the same, promotion failure or demotion avoidance, chosen by the battle type
	/// before the match. A class change that fits none of these skips at once.
	/// </summary>
	internal class BattleCountMaxAnim : ArenaBattleResultAnim
	{
		private DataModel.BattleResults results;
		private UIRect indicatorArea;
		private ArenaEffect fullScreenEffect;

		public BattleCountMaxAnim(DataModel.BattleResults results, UIRect indicatorArea, ArenaEffect fullScreenEffect)
		{
			this.results = results;
			this.indicatorArea = indicatorArea;
			this.fullScreenEffect = fullScreenEffect;
		}

		public override bool IsPlayingFullScreenAnim
		{
			get
			{
				return fullScreenEffect.IsShowingEffect();
			}
		}

		public override void Play(System.Action animEndCallback)
		{
			base.Play(animEndCallback);

			var a = results.SyncBattleResults;
			string sprite = DMUtility.GetArenaSymbolName(a.AfterArenaMaster.arena_class_type);

			if (a.IsPromotion)
			{
				fullScreenEffect.StartEffect(ArenaEffect.EffectEnum.Promotion, OnFullScreenEffectEnd, sprite, 0, a.AfterArenaMaster.Name);
			}
			else if (a.IsDemotion)
			{
				fullScreenEffect.StartEffect(ArenaEffect.EffectEnum.Demotion, OnFullScreenEffectEnd, sprite, 0, a.AfterArenaMaster.Name);
			}
			else if (a.BeforeArenaMaster.arena_class_type == a.AfterArenaMaster.arena_class_type)
			{
				if (a.BeforeBattleType == ArenaBattleType.rank_up)
				{
					// A failed promotion shows NextArenaName instead of the name of the current
					// arena.
					fullScreenEffect.StartEffect(ArenaEffect.EffectEnum.PromotionFailure, OnFullScreenEffectEnd, sprite, 0, a.NextArenaName);
				}
				else if (a.BeforeBattleType == ArenaBattleType.rank_down)
				{
					fullScreenEffect.StartEffect(ArenaEffect.EffectEnum.DemotionAvoidance, OnFullScreenEffectEnd, sprite, 0, a.AfterArenaMaster.Name);
				}
			}
			else
			{
				Skip();
			}
		}

		public override void Skip()
		{
			if (IsPlayingFullScreenAnim)
			{
				fullScreenEffect.OnClickDisplay();
				return;
			}

			animEndCallback();
		}

		private void OnFullScreenEffectEnd()
		{
			// After the effect ends, the indicator area fades out; the effect is no longer
			// showing, so Skip reaches animEndCallback.
			UIAnimationUtil.FadeOut(indicatorArea, 0.25f);
			Skip();
		}
	}

	/// <summary>
	/// Gauge step after a promotion or demotion: fades out the arena symbol, name and max label,
	/// swaps them to the new arena, fades them back in, then runs the inherited gauge tween against
	/// the new arena's maximum.
	/// </summary>
	internal class ChangeArenaAnim : MoveGaugeAnim
	{
		private UISprite arenaSprite;
		private UILabel arenaNameLabel;
		private UILabel gaugeMaxLabel;

		public ChangeArenaAnim(DataModel.BattleResults results, UISprite arenaSprite, UILabel arenaNameLabel, UILabel gaugeMaxLabel, UILabel totalArenaPointLabel, UISlider slider, UISprite gaugeSprite, Effect fullGuageEffect)
			:base(results, totalArenaPointLabel, slider, gaugeSprite, fullGuageEffect)
		{
			this.arenaSprite = arenaSprite;
			this.arenaNameLabel = arenaNameLabel;
			this.gaugeMaxLabel = gaugeMaxLabel;

			// This PreparationAnim is a separate private method from the base one; it only adds
			// tweens in front of the gauge tween already in the chain.
			PreparationAnim(results.SyncBattleResults);
		}

		/// <summary>
		/// Runs from the base constructor. A demotion starts the gauge full at the new arena's
		/// upper_point and a promotion starts it empty; the target is the points after the match,
		/// clamped to the new maximum.
		/// </summary>
		protected override void SetArenaPoints(ArenaBattleResults results)
		{
			limitPoint = results.AfterArenaMaster.upper_point;
			if (results.BeforeBattleType == ArenaBattleType.rank_down)
			{
				startPoint = results.AfterArenaMaster.upper_point;
			}
			else
			{
				startPoint = 0;
			}
			targetPoint = Mathf.Clamp(results.Point.after, 0, limitPoint);
		}

		private void PreparationAnim(DataModel.ArenaBattleResults results)
		{
			UIRect[] targets = new UIRect[] { arenaSprite, arenaNameLabel, gaugeMaxLabel };

			var aGoTween = new GoTween(
					this,
					0.25f,
					new GoTweenConfig()
						.onBegin((tw) =>
						{
							for (int i = 0; i < targets.Length; i++)
							{
								targets[i].alpha = 1;
							}
						})
						.onUpdate((tw) =>
						{
							// Fades alpha from 1 down to 0 over 0.25 s.
							float alpha = 1 - tw.totalElapsedTime / tw.totalDuration;
							for (int i = 0; i < targets.Length; i++)
							{
								targets[i].alpha = alpha;
							}
						})
				);

			var initTween = new GoTween(
					this,
					0.25f,
					new GoTweenConfig()
						.onBegin((tw) =>
						{
							// The new arena's values are written as the fade-in begins, while the
							// targets are still fully transparent from the fade-out.
							arenaSprite.spriteName = DMUtility.GetArenaSymbolName(results.AfterArenaMaster.arena_class_type);
							arenaNameLabel.text = results.AfterArenaMaster.Name;
							gaugeMaxLabel.text = results.AfterArenaMaster.upper_point.ToString();
						})
						.onUpdate((tw) =>
						{
							float alpha = tw.totalElapsedTime / tw.totalDuration;
							for (int i = 0; i < targets.Length; i++)
							{
								targets[i].alpha = alpha;
							}
						})
						.onComplete((tw) =>
						{
							for (int i = 0; i < targets.Length; i++)
							{
								targets[i].alpha = 1;
							}
						})
				);

			// Prepending in reverse order gives fade-out, then swap and fade-in, then the gauge
			// tween.
			chain.prepend(initTween);
			chain.prepend(aGoTween);
		}
	}

	/// <summary>
	/// GrandMasterになる試合のアニメ
	/// </summary>
	internal class BecomeGrandMasterAnim : MoveGaugeAnim
	{
		private DataModel.BattleResults results;
		private UIRect grandMasterRankArea;
		private UIRect grandMasterSymbol;

		/// <summary>
		/// No slider, gauge sprite or effect is passed, so the base tween only updates the point
		/// label; the null checks in MoveGaugeAnim's callbacks allow this.
		/// </summary>
		public BecomeGrandMasterAnim(DataModel.BattleResults results, UILabel totalArenaPointLabel, UIRect grandMasterRankArea, UIRect grandMasterSymbol)
			:base(results, totalArenaPointLabel, null, null, null)
		{
			this.grandMasterRankArea = grandMasterRankArea;
			this.grandMasterSymbol = grandMasterSymbol;

			PreparationAnim(results.SyncBattleResults);
		}

		/// <summary>
		/// Unlike the base, the target is not clamped: the label counts from the new upper_point to
		/// the points after the match.
		/// </summary>
		protected override void SetArenaPoints(DataModel.ArenaBattleResults results)
		{
			limitPoint = results.AfterArenaMaster.upper_point;
			startPoint = limitPoint;
			targetPoint = results.Point.after;
		}

		private void PreparationAnim(DataModel.ArenaBattleResults results)
		{
			// The chain becomes symbol fade-in, then the point count, then the rank area fade-in.
			chain.prepend(
					new GoTween(
						this,
						0.25f,
						new GoTweenConfig()
							.onBegin((tw) =>
							{
								grandMasterSymbol.alpha = 0;
							})
							.onUpdate((tw) =>
							{
								grandMasterSymbol.alpha = tw.totalElapsedTime / tw.totalDuration;
							})
							.onComplete((tw) =>
							{
								grandMasterSymbol.alpha = 1;
							})
					)
				);

			chain.append(
					new GoTween(
						this,
						0.25f,
						new GoTweenConfig()
							.onBegin((tw) =>
							{
								grandMasterRankArea.alpha = 0;
							})
							.onUpdate((tw) =>
							{
								grandMasterRankArea.alpha = tw.totalElapsedTime / tw.totalDuration;
							})
							.onComplete((tw) =>
							{
								grandMasterRankArea.alpha = 1;
							})
					)
				);
		}
	}
}
