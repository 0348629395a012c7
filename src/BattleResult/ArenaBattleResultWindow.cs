/*
 * Runs the arena battle result panel. Initialize creates the two effects, fills the widgets with
 * the state before the match and queues the animation steps chosen from the sync results. The
 * effects must exist before the queue is built, because steps take them in their constructors.
 * Show fades and slides the panel in, and when the slide ends PlayAnimation dequeues one step at a
 * time, passing itself as the end callback so each step starts the next. SkipAnimation skips
 * either the current step or the whole queue, and the fade-out started by Hide disposes the
 * effects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sisters;
using DataModel;

namespace BattleResult
{
	public class ArenaBattleResultWindow : ResultWindow
	{
		//表示する情報
		[SerializeField]
		private UISprite arenaSprite;
		[SerializeField]
		private GameObject arenaGrandMasterObject;

		[SerializeField]
		private UILabel arenaNameLabel;
		[SerializeField]
		private UILabel gainedArenaPointLabel;
		[SerializeField]
		private UILabel totalArenaPointLabel;

		[SerializeField]
		private UILabel gaugeMaxLabel;
		[SerializeField]
		private UILabel gaugeMinLabel;
		[SerializeField]
		private UISlider gaugeSlider;
		[SerializeField]
		private UISprite gaugeSprite;
		[SerializeField]
		private UIWidget guageEffectRoot;

		[SerializeField]
		private UIRect indicatorArea;
		[SerializeField]
		private GameObject[] indicatorObjects;
		[SerializeField]
		private UIWidget[] indicatorSpriteObjects;
		[SerializeField]
		private UILabel indicatorRemainBattleCountLabel;
		[SerializeField]
		private UILabel indicatorRemainWinCountLabel;

		[SerializeField]
		private GameObject grandMasterArea;
		[SerializeField]
		private UIRect grandMasterRankArea;
		[SerializeField]
		private UILabel grandMasterBeforeRankLabel;
		[SerializeField]
		private GameObject grandMasterArrow;
		[SerializeField]
		private UILabel grandMasterAfterRankLabel;
		[SerializeField]
		private UIRect grandMasterDemotionObject;
		[SerializeField]
		private UIRect grandMasterSymbol;
		

		[SerializeField]
		private ArenaEffect fullScreenEffect;

		/// <summary>
		/// Slide positions for a win; CalcInPosition and CalcOutPosition remove the x offset for a
		/// loss.
		/// </summary>
		private static readonly Vector3 OutPosition = new Vector3(110, 1, 0);
		private static readonly Vector3 InPosition = new Vector3(110, -29, 0);

		/// <summary>
		/// Steps still to play; currentAnim is the step playing now, and it is null when idle or
		/// done.
		/// </summary>
		private Queue<ArenaBattleResultAnim> anims;
		private ArenaBattleResultAnim currentAnim;

		private Effect fullGuageEffect = null;
		private Effect winCountUpEffect = null;

		public override void Initialize(BattleResults results)
		{
			base.Initialize(results);

			InitializeEffects();
			SetupFirstView();
			// Must come after InitializeEffects, because WinCountAnim and the gauge steps take the
			// effect references when they are constructed.
			SetupAnimChain();
		}

		public override void Show()
		{
			base.Show();
			
			gameObject.SetActive(true);
			PanelFadeIn();
			PanelSlide();
			SetupEffects();

			//Initializeの際にcreateした直後にDBの値を設定すると、値がなかったり遅かったりするので
			//目に見えてdelayがわからない範囲でdelayさせ、表示を調整する
			StartCoroutine(WaitAndUpdateSlider());
		}

		private IEnumerator WaitAndUpdateSlider()
		{
			yield return new WaitForEndOfFrame();
			int maxPoint = results.SyncBattleResults.BeforeArenaMaster.upper_point;
			gaugeSlider.value = (float)results.SyncBattleResults.Point.before / (float)maxPoint;
		}

		public override void Hide()
		{
			PanelFadeOut();
		}

		public override void SkipAnimation()
		{
			// Steps that handle their own skip (a full-screen effect is up, or auto-skip is set)
			// are skipped alone, and their end callback moves on to the next queued step.
			if (currentAnim != null && (currentAnim.IsPlayingFullScreenAnim || currentAnim.IsAutoSkipOnComplete))
			{
				currentAnim.Skip();
				return;
			}

			base.SkipAnimation();

			// Each Skip calls back into PlayAnimation. Since the queue is emptied before skipping,
			// that callback finds nothing more to play.
			var queued = anims;
			anims = new Queue<ArenaBattleResultAnim>();
			if (currentAnim != null)
			{
				currentAnim.Skip();
			}
			while (0 < queued.Count)
			{
				currentAnim = queued.Dequeue();
				currentAnim.Skip();
			}
			currentAnim = null;
			OnCompleteUpdate();
		}

		protected override void PanelSlide()
		{
			PanelSlide(CalcInPosition(isWin), CalcOutPosition(isWin));
		}

		protected override void OnCompleteFadeOut()
		{
			base.OnCompleteFadeOut();
			gameObject.SetActive(false);
			// The effects are released after the fade-out, and InitializeEffects' null checks let
			// a later Initialize create new ones.
			DisposeEffects();
		}

		protected override void OnCompleteSlide()
		{
			base.OnCompleteSlide();
			// Animations wait until the panel has slid into place.
			PlayAnimation();
		}

		private void SetupFirstView()
		{
			var s = results.SyncBattleResults;

			arenaSprite.spriteName = DMUtility.GetArenaSymbolName(s.BeforeArenaMaster.arena_class_type);
			arenaNameLabel.text = s.BeforeArenaMaster.Name;
			arenaGrandMasterObject.SetActive(s.BeforeIsGrandMaster);

			gainedArenaPointLabel.text = s.GainedPoint.ToString();
			totalArenaPointLabel.text = s.Point.before.ToString();

			int maxPoint = s.BeforeArenaMaster.upper_point;
			gaugeMinLabel.text = "0";
			gaugeMaxLabel.text = maxPoint.ToString();
			gaugeSlider.value = (float)s.Point.before / maxPoint;

			int stageWinCount;
			// Counts wins toward the stage including this match, unless the match just started a
			// class-change match. Example: 3 wins needed, 1 before and a win gives a
			// remaining-wins label of 3 - 2 = 1.
			int remainWinCount = (results.DidWin && !s.IsOccurClassChangeMatch ? s.WinCount.before + 1 : s.WinCount.before);
			string remainBattleFormat;
			string remainWinCountFormat;

			// The promotion layout is used when either side of the match is a promotion battle;
			// otherwise the demotion layout is used.
			if (s.AfterBattleType == ArenaBattleType.rank_up
				|| s.BeforeBattleType == ArenaBattleType.rank_up)
			{
				//昇格戦区間
				stageWinCount = s.BeforeArenaMaster.rank_up_win_count;
				remainBattleFormat = "ARENA_RESULT_INFO_COUNT_PROMOTION";
				remainWinCountFormat = "ARENA_RESULT_INFO_PROMOTION_DES";
			}
			else
			{
				//降格戦区間
				stageWinCount = s.BeforeArenaMaster.rank_down_battle_count - s.BeforeArenaMaster.rank_down_lose_count + 1;
				remainBattleFormat = "ARENA_RESULT_INFO_COUNT_DEMOTION";
				remainWinCountFormat = "ARENA_RESULT_INFO_DEMOTION_DES";
			}

			// The indicators start with the state before the match; WinCountAnim and GaugeMaxAnim
			// update them later.
			indicatorArea.gameObject.SetActive(s.IsClassChangeMatch);
			indicatorArea.alpha = (indicatorArea.gameObject.activeSelf ? 1 : 0);

			for(int i = 0; i < indicatorObjects.Length; i++)
			{
				indicatorObjects[i].SetActive(i < stageWinCount);
				indicatorSpriteObjects[i].gameObject.SetActive(i < s.WinCount.before);
			}

			indicatorRemainBattleCountLabel.text = string.Format(DMUtility.GetDicMappedString(remainBattleFormat), s.RemainBattleCount.after);
			indicatorRemainWinCountLabel.text = string.Format(DMUtility.GetDicMappedString(remainWinCountFormat), (stageWinCount - remainWinCount));

			grandMasterArea.SetActive(s.BeforeIsGrandMaster || s.AfterIsGrandMaster);
			grandMasterRankArea.alpha = (s.BeforeIsGrandMaster && !s.Point.didChange) ? 1 : 0;
			grandMasterArrow.SetActive(s.Rank.didChange);
			// A rank of 0 is shown as "-".
			grandMasterBeforeRankLabel.text = (s.Rank.before == 0 ? "-" : s.Rank.before.ToString());
			grandMasterAfterRankLabel.gameObject.SetActive(s.Rank.didChange);
			grandMasterAfterRankLabel.text = (s.Rank.after == 0 ? "-" : s.Rank.after.ToString());
			grandMasterDemotionObject.alpha = 0;
			grandMasterSymbol.gameObject.SetActive(s.BeforeIsGrandMaster || s.AfterIsGrandMaster);
			grandMasterSymbol.alpha = (s.BeforeIsGrandMaster ? 1 : 0);
		}

		/// <summary>
		/// Queue order is play order. In a class-change match: win count (on a win), then the
		/// result effect, then a new-arena gauge step after a promotion or demotion, or a plain
		/// gauge move when points changed without either. Below grand master: gauge move, then the
		/// gauge-max effect, then the grand master step.
		/// </summary>
		private void SetupAnimChain()
		{
			anims = new Queue<ArenaBattleResultAnim>();
			var r = results.SyncBattleResults;

			//クラスチェンジマッチ
			if (r.IsClassChangeMatch)
			{
				//勝利数アニメ
				if (results.DidWin)
				{
					anims.Enqueue(new WinCountAnim(results, indicatorSpriteObjects, winCountUpEffect));
				}

				//結果アニメ
				if (r.IsDemotion ||
					r.IsPromotion ||
					r.AfterBattleType == ArenaBattleType.normal)
				{
					anims.Enqueue( new BattleCountMaxAnim(results, indicatorArea, fullScreenEffect));

					//降格／昇格する場合はエフェクトを出すのでそれを見せきってから
					//表示を更新するアニメを挟む
					if (r.IsDemotion || r.IsPromotion)
					{
						anims.Enqueue(new ChangeArenaAnim(results, arenaSprite, arenaNameLabel, gaugeMaxLabel, totalArenaPointLabel, gaugeSlider, gaugeSprite, fullGuageEffect));
					}
				}

				//ゲージ移動
				if (r.Point.didChange && !r.IsPromotion && !r.IsDemotion)
				{
					anims.Enqueue(new MoveGaugeAnim(results, totalArenaPointLabel, gaugeSlider, gaugeSprite, fullGuageEffect));
				}

			}
			//通常マッチ(GM)
			else if(r.BeforeIsGrandMaster)
			{
				if (r.Point.didChange)
				{
					anims.Enqueue(new MoveGaugeForGMAnim(results, totalArenaPointLabel, gaugeSlider, gaugeSprite, fullGuageEffect, grandMasterRankArea, grandMasterDemotionObject, grandMasterSymbol));
				}
			}
			//通常マッチ(GM未満)
			else
			{
				if (r.Point.didChange)
				{
					anims.Enqueue(new MoveGaugeAnim(results, totalArenaPointLabel, gaugeSlider, gaugeSprite, fullGuageEffect));
				}

				//クラスチェンジマッチ発生/GM到達
				if (r.IsOccurClassChangeMatch || (!r.BeforeIsGrandMaster && r.AfterIsGrandMaster))
				{
					anims.Enqueue(new GaugeMaxAnim(results, indicatorArea, indicatorObjects, indicatorSpriteObjects, fullScreenEffect));
				}

				//GMに上がった試合
				if (r.AfterIsGrandMaster)
				{
					anims.Enqueue(new BecomeGrandMasterAnim(results, totalArenaPointLabel, grandMasterRankArea, grandMasterSymbol));
				}

			}
		}

		/// <summary>
		/// Passed to each step as its end callback, so a finished step dequeues the next one; an
		/// empty queue clears currentAnim.
		/// </summary>
		private void PlayAnimation()
		{
			//プレイアニメが無い＝アニメ再生完了
			if(anims.Count <= 0)
			{
				currentAnim = null;
				return;
			}

			currentAnim = anims.Dequeue();
			currentAnim.Play(PlayAnimation);
		}

		private Vector3 CalcInPosition(bool isWin)
		{
			// On a loss the x offset is removed: InPosition (110, -29, 0) becomes (0, -29, 0).
			return (isWin ? InPosition : (InPosition - Vector3.right * InPosition.x));
		}

		private Vector3 CalcOutPosition(bool isWin)
		{
			return (isWin ? OutPosition : (OutPosition - Vector3.right * OutPosition.x));
		}

		/// <summary>
		/// The null checks keep the effects from being created twice if Initialize runs again
		/// before they are disposed.
		/// </summary>
		private void InitializeEffects()
		{
			if (fullGuageEffect == null)
			{
				fullGuageEffect = new Effect("Effects/Online/online006/online006_prefab", Daughters.CategoryEnum.BattleResult);
			}

			if (winCountUpEffect == null)
			{
				winCountUpEffect = new Effect("Effects/Online/online008/online008_prefab", Daughters.CategoryEnum.BattleResult);
			}
		}

		private void SetupEffects()
		{
			var r = results.SyncBattleResults;

			// Anchored to all four edges of the gauge root so the effect covers the gauge.
			fullGuageEffect.Spawn(
				guageEffectRoot.transform,
				new List<NGUIToolsAOE.AnchorSetting>() {
					new NGUIToolsAOE.AnchorSetting(guageEffectRoot.transform, NGUIToolsAOE.AnchorSlot.Right, NGUIToolsAOE.AnchorValue.Right, 0),
					new NGUIToolsAOE.AnchorSetting(guageEffectRoot.transform, NGUIToolsAOE.AnchorSlot.Left, NGUIToolsAOE.AnchorValue.Left, 0),
					new NGUIToolsAOE.AnchorSetting(guageEffectRoot.transform, NGUIToolsAOE.AnchorSlot.Top, NGUIToolsAOE.AnchorValue.Top, 0),
					new NGUIToolsAOE.AnchorSetting(guageEffectRoot.transform, NGUIToolsAOE.AnchorSlot.Bottom, NGUIToolsAOE.AnchorValue.Bottom,0),
				});
			fullGuageEffect.SetDepth(guageEffectRoot.depth);

			// The starting state matches the gauge before the match: a full gauge loops the effect
			// and uses the max sprite, the same pair that MoveGaugeAnim switches on and off.
			if (r.BeforeArenaMaster.upper_point <= r.Point.before)
			{
				fullGuageEffect.Play("online006_anim", true);
				gaugeSprite.spriteName = "gauge-arena-core-max";
			}
			else
			{
				fullGuageEffect.Stop();
				gaugeSprite.spriteName = "gauge-arena-core";
			}
		}

		private void DisposeEffects()
		{
			if (fullGuageEffect != null)
			{
				fullGuageEffect.Dispose();
				fullGuageEffect = null;
			}

			if (winCountUpEffect != null)
			{
				winCountUpEffect.Dispose();
				winCountUpEffect = null;
			}
		}

		public ArenaBattleResultWindow()
		{
		}
	}
}
