/*
 * Runs the single-player battle scene on top of BattleBaseCtrl, covering tutorial, campaign,
 * chronicle, async, rob, revenge and dominance battles. Start-up builds the hero pool and then
 * plays the start effect. The end of a battle flows from OnPreEnd through the last-condition
 * effect to OnCompleteEndEffect. That step picks a Report…FinishAction for the battle type, which
 * sends the result to the matching service; its handler stores Model.Instance.battleResults and
 * then ShowResultScreen and EndResultScreen route the player home or to the world map.
 * DataModel.BattleCondition flags choose every branch, and tutorials can loop through Restart to
 * replay the field in the same scene.
 */
using System.Collections;
using System.Collections.Generic;
using Battle;
using Battle.Log;
using BattleModel;
using DataModel;
using Sisters;
using UnityEngine;

namespace Battle
{
	public class BattleCtrl : BattleBaseCtrl
	{
		/// <summary>
		/// Registers this controller as the static normal instance and clears the sync one, so code
		/// reading BattleBaseCtrl sees this object as the active battle.
		/// </summary>
		protected override void OnAwake()
		{
			BattleBaseCtrl.NormalInstance = this;
			BattleBaseCtrl.SyncInstance = null;
		}

		protected override void OnStart()
		{
		}

		protected override void OnPreStart()
		{
			// The hero pool coroutine runs first, and its completion callback launches the start
			// effect, so the effect never plays before units exist.
			var coroutineLauncher = Game.Instance.Launcher;
			coroutineLauncher.Launch(this.CreateHeroPool(true, delegate
			{
				coroutineLauncher.Launch(this.PlayBattleStartEffect());
			}));
		}

		/// <summary>
		/// Tears the field down in order: detach the camera, end and pause the UI and game, dispose
		/// effects, enter PreEnd, then play the last-condition effect. Its completion callback
		/// starts the win/lose effect with the same param.
		/// </summary>
		protected override void OnPreEnd(BattleMainModel.PreEndParam param)
		{
			this.battleCamera.SendDeviateMessageToDisplayObject();
			this.uiController.BattleEnd();
			this.PauseBasics();
			BattleEffectManager.Instance.Dispose();
			this.ChangeState(Status.PreEnd);
			this.uiController.DestroyUI();
			BattleSound.PlaySE("Stop_SE_AMB_A", null);
			this.uiController.InitBattleEndEffect();
			var lastConditionEffect = new BattleLastConditionEffectCtrl(this.battleCamera, param.LastCondition, param.FinishType, param.IsTimeup, () => { this.WinLoseEffectStart(param); });
			lastConditionEffect.Play();
		}

		protected override float GetDeltaTime()
		{
			return Time.deltaTime;
		}

		protected override void OnCompleteLoad()
		{
			BaseLogManager.Begin<AsyncLogManager>(this.gameObject);
		}

		protected override void ShowBattleStartEffect()
		{
			// A tutorial registers a callback that moves to Battle once the start effect ends,
			// pauses the model, and shows the tutorial UI with TutorialEnd as its completion
			// callback.
			if (DataModel.BattleCondition.IsTutorial)
			{
				this.OnStartEffectEnd(() => { this.ChangeState(Status.Battle); });
				BattleMainModel.Instance.BattlePause();
				TutorialUI.Show(TutorialEnd);
			}
			else if (DataModel.BattleCondition.IsCampaignBattleType)
			{
				this.ShowCampaignCondition();
			}
			else
			{
				base.ShowBattleStartEffect();
			}
		}

		protected override void OnCompleteEndEffect()
		{
			base.OnCompleteEndEffect();
			// Campaign-type battles (campaign or chronicle) report through
			// ReportCampaignTypeFinish; all others go through ReportAsyncTypeFinish.
			bool didWin = DMUtility.IsWin(BattleWinLoseConditionModel.FinishType);
			var finishReason = BattleMainModel.Instance.FinishReason;
			if (DataModel.BattleCondition.IsCampaignBattleType)
			{
				this.ReportCampaignTypeFinish(didWin, finishReason);
			}
			else
			{
				this.ReportAsyncTypeFinish(didWin, finishReason);
			}
		}

		protected override void ShowResultScreen(bool isWin = true, OtherPerson person = null)
		{
			// Losing rob battles get their own lose screen after a preload. Losing revenge battles
			// clear the results and go home. Dominance give-ups clear the results and open the end
			// menu. Every other case calls the base screen with true and no person.
			if (DataModel.BattleCondition.IsRob && !isWin)
			{
				var command = new LoginPreloadCommand();
				UISceneManager.Instance.ProcessLoadingIndicatorCommand(command, () =>
				{
					var result = Model.Instance.battleResults;
					BattleResult.BattleRobLoseResultScreen.Show(false, person, result,
						Daughters.CategoryEnum.BattleResult, EndResultScreen);
				}, true);
			}
			else if (DataModel.BattleCondition.IsRevenge && !isWin)
			{
				Model.Instance.battleResults = null;
				var command = new LoginPreloadCommand();
				UISceneManager.Instance.ProcessLoadingIndicatorCommand(command, ShowHome, true);
			}
			else if (DataModel.BattleCondition.IsDominance &&
			         BattleMainModel.Instance.FinishReason == BattleFinishReason.LOSE_GIVE_UP)
			{
				Model.Instance.battleResults = null;
				var command = new LoginPreloadCommand();
				UISceneManager.Instance.ProcessLoadingIndicatorCommand(command, this.EndResultMenu, true);
			}
			else
			{
				base.ShowResultScreen(true, null);
			}
		}

		protected override void EndResultScreen()
		{
			// InterruptEndResultScreen can take over the flow; when it returns true nothing else
			// here runs.
			if (InterruptEndResultScreen())
				return;

			if (DataModel.BattleCondition.IsRob || DataModel.BattleCondition.IsRevenge)
			{
				this.ShowHome();
			}
			else
			{
				UICommonDialog.Show(DMUtility.GetDicMappedString("BATTLE_RESULT_DIALOG_MOVE_TEXT"),
					UICommonDialog.ButtonStyle.Neutral,
					DMUtility.GetDicMappedString("BATTLE_RESULT_DIALOG_MOVE_CITY"),
					UICommonDialog.ButtonStyle.Neutral,
					DMUtility.GetDicMappedString("BATTLE_RESULT_DIALOG_MOVE_MAP"),
					(int index) =>
					{
						// Dialog button index 0 is the city button and goes home; any other index
						// opens the world map in BattleResult mode.
						if (index == 0)
						{
							this.ShowHome();
						}
						else
						{
							this.ShowWorldMap(WorldMapScreen.Mode.BattleResult);
						}
					}, true, null, null, false);
			}
		}

		/// <summary>
		/// Rebuilds the whole battle in place for the next tutorial stage: reset state flags, pools
		/// and static unit tables, then the model, UI, effects and map info for both armies. Map
		/// info is created per GroupID after each static Initialize clears the old tables.
		/// </summary>
		public void Restart()
		{
			this.ChangeState(Status.PreStart);

			TutorialInput = false;
			TutorialReview = true;

			DisplayObject.Restart();
			UnitPoolManager.DestroyEnemyPool();
			PridaDor.MotionEvent.MotionEventUtility.ResetEffect();
			DisplayObject.Initialize();
			Garrison.Initialize();
			Hero.Initialize();
			Weapon.Initialize();

			InitBattleMainModel();
			this.uiController.Init();
			BattleEffectManager.Instance.Reset();

			BattleSound.PlayBGM(BattleSound.BattleBGM.SetStart);

			InitializeEyeSight();
			BattleBuildingMapInfo.Initialize();
			new BattleBuildingMapInfo(DataModel.BattleCondition.MyArmy.GroupID);
			new BattleBuildingMapInfo(DataModel.BattleCondition.EnemyArmy.GroupID);
			BattleObjectMapInfo.Initialize();
			new BattleObjectMapInfo(DataModel.BattleCondition.MyArmy.GroupID);
			new BattleObjectMapInfo(DataModel.BattleCondition.EnemyArmy.GroupID);
			BattleBuildingAreaTexture.Initialize();
			this.CreateMapObjects();
			Battalion.Reset(BattleBattalionModel.Get(DataModel.BattleCondition.MyArmy.GroupID));
			Battalion.Reset(BattleBattalionModel.Get(DataModel.BattleCondition.EnemyArmy.GroupID));
			// The model is resumed, stepped once with zero delta, and paused again. This applies
			// the new setup without letting time pass before the path scan finishes.
			BattleMainModel.Instance.BattleResume(false);
			BattleMainModel.Instance.Execute(0f);
			BattleMainModel.Instance.BattlePause();
			AOEPathFinder.Instance.UpdateScan(AOEPathFinder.SceneType.Battle, () =>
			{
				// For each position the ignore-node pass reports that neither army has a building
				// on, inviolability is added on every map.
				AOEPathFinder.Instance.UpdateIgnoreNode((pos) =>
				{
					if (!BattleObjectMapInfo.CheckBuilding(DataModel.BattleCondition.MyArmy.GroupID, pos)
					    && !BattleObjectMapInfo.CheckBuilding(DataModel.BattleCondition.EnemyArmy.GroupID, pos))
					{
						BattleObjectMapInfo.AllMapAddInviolability(pos, 1);
					}
				});
				OpenAllEyesight();
				this.uiController.ForceUpdateBattleResources();

				// A non-campaign tutorial goes straight to Battle with the battle UI ended and the
				// camera recentred; other battles stay in PreStart until something else advances
				// them.
				if (DataModel.BattleCondition.IsTutorial && !DataModel.BattleCondition.IsCampaignBattleType)
				{
					this.ChangeState(Status.Battle);
					this.uiController.BattleEnd();
					this.RestartCamera();
				}
			});
		}

		/// <summary>
		/// Resumes the model while still in PreStart, then builds the hero pool on this object's
		/// coroutine, creates the start effect, and switches to Battle when that effect finishes.
		/// </summary>
		public void TutorialPreBattleStart()
		{
			this.ChangeState(Status.PreStart);
			BattleMainModel.Instance.BattleResume(false);
			this.StartCoroutine(this.CreateHeroPool(true,
				() => { this.CreateStartEffect(this.ChangeStateToBattle); }));
		}

		/// <summary>
		/// When isHiddenUI is false, UI teardown, effect disposal, the PreEnd state and end sounds
		/// are all skipped. Pausing and ending the battle UI always happen, and the effect is
		/// always played as a non-timeup Win.
		/// </summary>
		public void StartTutorialLastConditoionEffect(BattleWinLoseCondition lastCondition, System.Action callback,
			bool isHiddenUI = true)
		{
			this.battleCamera.SendDeviateMessageToDisplayObject();
			if (isHiddenUI)
			{
				this.uiController.DestroyUI();
				BattleEffectManager.Instance.Dispose();
				this.ChangeState(Status.PreEnd);
			}

			this.PauseBasics();
			this.uiController.BattleEnd();

			if (isHiddenUI)
			{
				BattleSound.PlaySE("Stop_SE_AMB_A", null);
				this.uiController.InitBattleEndEffect();
			}

			var lastConditionEffect =
				new BattleLastConditionEffectCtrl(this.battleCamera, lastCondition, BattleFinishType.Win, false,
					callback);
			lastConditionEffect.Play();
		}

		public void TutorialEnd()
		{
			// Has no effect outside a tutorial.
			if (!DataModel.BattleCondition.IsTutorial)
				return;

			// When SwitchNextBattleSetting reports another stage, the field is rebuilt behind a
			// fade: fade out, reload the map, Restart, recentre the camera, fade in, build the
			// hero pool, and play the start effect.
			if (DataModel.BattleCondition.SwitchNextBattleSetting())
			{
				this.uiController.BattleEnd();
				this.ChangeState(Status.PreStart);
				var launcher = Game.Instance.Launcher;
				Fade.Instance.FadeOut((bool fadein) =>
				{
					this.InitializeMap(() =>
					{
						this.Restart();
						this.RestartCamera();
						Fade.Instance.FadeIn((bool fadeout) =>
						{
							launcher.Launch(this.CreateHeroPool(true, delegate
							{
								launcher.Launch(this.PlayBattleStartEffect());
							}));
						});
					});
				});
			}
			else
			{
				// When no stage remains, the battle is stopped, sounds and pools are released,
				// tutorial progress is set to BattleTutorialEnd, and the Opening scene is loaded.
				this.PauseBasics();

				this.ChangeState(Status.End);
				this.uiController.BattleEnd();
				BattleSound.EventManager.Instance.OnDestroy();
				Model.Instance.TutorialModel.Progress = TutorialModel.ProgressEnum.BattleTutorialEnd;
				SoundManager.Instance.StopAllSEEvents();
				BattleSound.PlayBGM(BattleSound.BattleBGM.BattleStop);
				this.DisableBattleField();
				UnitPoolManager.Destroy();
				Game.Instance.ChangeScene(SceneName.Opening, true);
				this.uiController.DestroyUI();

				// Hands the screen sleep timeout back to the system setting and unhooks camera
				// touch events.
				Screen.sleepTimeout = SleepTimeout.SystemSetting;
				this.battleCamera.DetachEasyTouchEvent();
			}
		}

		private void OnCampaignReportHandler(BattleResultRewards results, List<CampaignStatus> status)
		{
			// Builds the result model from the server rewards and the finish type. A win shows the
			// result screen; a loss runs a preload and then opens the end-result menu.
			Model.Instance.battleResults = new DataModel.BattleResults(results,
				BattleWinLoseConditionModel.FinishType);
			this.DisposeResultEffect();

			if (Model.Instance.battleResults.DidWin)
			{
				this.ShowResultScreen();
			}
			else
			{
				var command = new LoginPreloadCommand();
				UISceneManager.Instance.ProcessLoadingIndicatorCommand(command, this.EndResultMenu, true);
			}
		}

		private void OnChronicleClosedHandler(System.Action onClose)
		{
			// Shows a one-button dialog. Pressing it disposes the result effect, runs a preload,
			// and then calls onClose.
			UICommonDialog.Show(
				DMUtility.GetDicMappedString("CHRONICLE_RESULT_ERROR_DIALOG_NOT_PERIOD_DES"),
				UICommonDialog.ButtonStyle.Positive,
				DMUtility.GetDicMappedString("CHRONICLE_RESULT_ERROR_DIALOG_NOT_PERIOD_OK"),
				null, true, () =>
				{
					this.DisposeResultEffect();
					var command = new LoginPreloadCommand();
					UISceneManager.Instance.ProcessLoadingIndicatorCommand(command, onClose, true);
				});
		}

		private void OnAsyncReportHandler()
		{
			// Reads rewards and async results from the BattleService finish response, so it must
			// run only after AsyncReportFinish has filled that response.
			var results = Model.Instance.D.BattleService.FinishResponse.battle_result_rewards;
			var battleResult = Model.Instance.D.BattleService.FinishResponse.async_battle_results;
			var garrison = BattleGarrisonModel.Get(DataModel.BattleCondition.EnemyArmy.GroupID);
			double percentage = (garrison != null) ? garrison.HPPercent : 0;
			Model.Instance.battleResults = new DataModel.BattleResults(results,
				BattleWinLoseConditionModel.FinishType,
				battleResult, null, 0, 0, null);
			this.DisposeResultEffect();
			this.ShowResultScreen();
		}

		private void OnRobReportHandler(bool isWin = true, OtherPerson person = null)
		{
			// A win reads rewards from the rob service's finish response; a loss builds results
			// with null rewards and only the finish type.
			if (isWin)
			{
				var battleResult = Model.Instance.D.BattleRobService.FinishResponse.battle_result_rewards;
				Model.Instance.battleResults = new DataModel.BattleResults(battleResult,
					BattleWinLoseConditionModel.FinishType);
			}
			else
			{
				Model.Instance.battleResults = new DataModel.BattleResults(null,
					BattleWinLoseConditionModel.FinishType, null, null, 0, 0, null);
			}

			this.DisposeResultEffect();
			this.ShowResultScreen(isWin, person);
		}

		private void OnRevengeReportHandler(bool isWin = true)
		{
			// Uses the alliance service's revenge_result as the rewards source.
			var battleResult = Model.Instance.D.AllianceService.FinishResponse.revenge_result;
			Model.Instance.battleResults = new DataModel.BattleResults(battleResult,
				BattleWinLoseConditionModel.FinishType);

			this.DisposeResultEffect();
			this.ShowResultScreen(isWin);
		}

		private void OnDominanceHandler(bool isWin, int timeHighScore, int pointHighScore)
		{
			var dominance = Model.Instance.D.DominanceService;
			// When the dominance event is not open, battleResults is not replaced, and the result
			// effect and screen still follow.
			if (dominance.IsOpen)
			{
				var battleResult = dominance.DominanceData.FinishResponse.battle_result_rewards;
				Model.Instance.battleResults = new DataModel.BattleResults(battleResult,
					BattleWinLoseConditionModel.FinishType,
					null,
					dominance.DominanceData.FinishResponse,
					timeHighScore,
					pointHighScore);
			}

			this.DisposeResultEffect();
			this.ShowResultScreen(isWin);
		}

		private void OnGiveupHandler()
		{
			// Same as the async handler, but it passes only rewards, finish type and async results
			// to BattleResults. GetAsyncReportFinishAction picks it for give-up losses.
			var result = Model.Instance.D.BattleService.FinishResponse.battle_result_rewards;
			var battleResult = Model.Instance.D.BattleService.FinishResponse.async_battle_results;
			Model.Instance.battleResults = new DataModel.BattleResults(result,
				BattleWinLoseConditionModel.FinishType, battleResult);
			this.DisposeResultEffect();
			this.ShowResultScreen();
		}

		private void ReportCampaignTypeFinish(bool isWin, BattleFinishReason reason)
		{
			// Only campaign and chronicle battles report here; any other campaign-type battle
			// reports nothing.
			System.Action resultAction = null;
			if (DataModel.BattleCondition.IsCampaign)
			{
				resultAction = this.GetCampaignReportFinishAction(isWin);
			}
			else if (DataModel.BattleCondition.IsChronicle)
			{
				resultAction = this.GetChronicleReportFinishAction(isWin, reason);
			}
			else
			{
				return;
			}

			if (resultAction == null)
				return;

			// A win sends the report at once. A loss first shows the two-button tips menu, and
			// either button sends it.
			if (isWin)
			{
				resultAction();
			}
			else
			{
				this.ShowNoResultTipsMenu(resultAction);
			}
		}

		private void ReportAsyncTypeFinish(bool isWin, BattleFinishReason reason)
		{
			// The damage ratio is in Permillion units. A win always reports the full MILLION, and
			// a loss reports MILLION minus the enemy garrison's DamageRatio. If no enemy garrison
			// is found, its ratio counts as 0, so the loss still reports MILLION.
			int damageRatio = DataModel.Permillion.MILLION;
			if (!isWin)
			{
				var enemyGarrison = BattleGarrisonModel.Get(DataModel.BattleCondition.EnemyArmy.GroupID);
				int garrisonDamageRatio = (enemyGarrison != null) ? enemyGarrison.DamageRatio : 0;
				damageRatio = DataModel.Permillion.MILLION - garrisonDamageRatio;
			}

			// The result menu is disposed before any report is built.
			BattleUIResultMenu.Dispose();

			System.Action resultAction = null;
			if (DataModel.BattleCondition.IsRob)
			{
				resultAction = this.GetReportRobReportFinishAction(isWin, reason, damageRatio);
			}
			else if (DataModel.BattleCondition.IsRevenge)
			{
				resultAction = this.GetReportRevengeReportFinishAction(isWin, reason, damageRatio);
			}
			else if (DataModel.BattleCondition.IsDominance)
			{
				resultAction = this.GetDominanceReportFinishAction(isWin, reason, damageRatio);
			}
			else
			{
				resultAction = this.GetAsyncReportFinishAction(isWin, reason, damageRatio);
			}

			if (resultAction == null)
				return;

			// A win sends immediately. A lost revenge shows a city button, a dominance give-up
			// shows the two-button menu, and any other loss shows a single result button. Each
			// button sends the report.
			if (isWin)
			{
				resultAction();
			}
			else if (DataModel.BattleCondition.IsRevenge)
			{
				this.ShowCityButtonTipsMenu(resultAction);
			}
			else if (DataModel.BattleCondition.IsDominance && reason == BattleFinishReason.LOSE_GIVE_UP)
			{
				this.ShowNoResultTipsMenu(resultAction);
			}
			else
			{
				this.ShowResultButtonTipsMenu(resultAction);
			}
		}

		private System.Action GetCampaignReportFinishAction(bool isWin)
		{
			var result = new System.Action(() =>
			{
				Model.Instance.D.CampaignService.ReportBattleFinish(isWin, OnCampaignReportHandler);
			});
			return result;
		}

		private System.Action GetChronicleReportFinishAction(bool isWin, BattleFinishReason reason)
		{
			System.Action chronicleCloseHandler = null;
			if (isWin)
			{
				// On a win, the chronicle-closed path ends on the world map; on a loss it shows
				// the closed dialog again with EndResultMenu as the final step.
				chronicleCloseHandler = this.ShowWorldMap;
			}
			else
			{
				chronicleCloseHandler = () => { this.OnChronicleClosedHandler(this.EndResultMenu); };
			}

			var result = new System.Action(() =>
			{
				// The success callback reuses the campaign handler and drops the scenario status
				// list. The second callback runs the chronicle-closed dialog.
				Model.Instance.D.ChronicleService.ReportBattleFinish(reason,
					(BattleResultRewards rewards, List<ChronicleScenarioStatus> status) =>
					{
						OnCampaignReportHandler(rewards, null);
					},
					() => { this.OnChronicleClosedHandler(chronicleCloseHandler); });
			});
			return result;
		}

		private System.Action GetReportRobReportFinishAction(bool isWin, BattleFinishReason reason, int damageRatio)
		{
			// The other person is read when the action is built, not when the report returns, and
			// the same value reaches the rob handler.
			var person = Model.Instance.D.BattleRobService.GetOtherPerson();
			var result = new System.Action(() =>
			{
				Model.Instance.D.BattleRobService.BattleRobReportFinish(reason, damageRatio,
					() => { this.OnRobReportHandler(isWin, person); }, () => { return; });
			});
			return result;
		}

		private System.Action GetReportRevengeReportFinishAction(bool isWin, BattleFinishReason reason,
			int damageRatio)
		{
			var result = new System.Action(() =>
			{
				Model.Instance.D.AllianceService.RevengeReportFinish(reason, damageRatio,
					() => { this.OnRevengeReportHandler(isWin); });
			});
			return result;
		}

		private System.Action GetAsyncReportFinishAction(bool isWin, BattleFinishReason reason, int damageRatio)
		{
			System.Action handler = this.OnAsyncReportHandler;
			// Only a loss by giving up switches to the give-up handler; all other outcomes use the
			// async handler.
			if ((!isWin) && (reason == BattleFinishReason.LOSE_GIVE_UP))
			{
				handler = this.OnGiveupHandler;
			}

			var result = new System.Action(() =>
			{
				Model.Instance.D.BattleService.AsyncReportFinish(reason, damageRatio,
					handler, () =>
					{
					});
			});
			return result;
		}

		private System.Action GetDominanceReportFinishAction(bool isWin, BattleFinishReason reason, int damageRatio)
		{
			var battalionModel = BattleBattalionModel.Get(DataModel.BattleCondition.MyArmy.GroupID);
			var dominanceModel = Model.Instance.D.DominanceService;

			// Every enum value is first seeded with 0. In-battle values then overwrite, and
			// out-of-battle values overwrite last, so an axis present in both summaries keeps the
			// out-of-battle value.
			var dominanceEvaluationAxis = new Dictionary<DominanceEvaluationAxis, int>();
			foreach (var axis in System.Enum.GetValues(typeof(DominanceEvaluationAxis)))
			{
				dominanceEvaluationAxis.Add((DominanceEvaluationAxis) axis, 0);
			}

			var battleEval = this.GetDominanceInBattleEvaluationSummary(battalionModel, isWin);
			foreach (var keyvalue in battleEval)
			{
				dominanceEvaluationAxis[keyvalue.Key] = keyvalue.Value;
			}

			var outBattleEval = dominanceModel.GetDominanceOutBattleEvaluationSummary();
			foreach (var keyvalue in outBattleEval)
			{
				dominanceEvaluationAxis[keyvalue.Key] = keyvalue.Value;
			}

			// Both high scores stay 0 unless the dominance event exists and is open. They are read
			// when the action is built, before the finish request is sent.
			int timeHighScore = 0;
			int pointHighScore = 0;
			if ((dominanceModel.Dominance != null) && dominanceModel.IsOpen)
			{
				timeHighScore = dominanceModel.DominanceData.GetHighScore(DominanceRankingAwardType.time);
				pointHighScore = dominanceModel.DominanceData.GetHighScore(DominanceRankingAwardType.high_score);
			}

			var result = new System.Action(() =>
			{
				Model.Instance.D.DominanceService.DominanceData.BattleFinish(reason, damageRatio,
					dominanceEvaluationAxis,
					() => { this.OnDominanceHandler(isWin, timeHighScore, pointHighScore); }, () =>
					{
						UICommonDialog.Show(
							DMUtility.GetDicMappedString("DOMINANCE_ERROR_EVENT_END_AFTER_BATTLE_DIALOG_DES"),
							UICommonDialog.ButtonStyle.Positive,
							DMUtility.GetDicMappedString("DOMINANCE_ERROR_EVENT_END_AFTER_BATTLE_DIALOG_OK"),
							_ => { this.ShowHome(); }, true, null);
					});
			});
			return result;
		}

		public IDictionary<DominanceEvaluationAxis, int> GetDominanceInBattleEvaluationSummary(BattleBattalionModel battalionModel, bool isWin)
		{
			// Throws when the battalion is null or is not the player's group.
			if (battalionModel == null)
				throw new System.Exception("BattleBattalionModel should not be null");

			if (!battalionModel.IsPlayerGroup())
				throw new System.Exception("Only evaluate the player's battle for Dominance");

			var battleResult = new Dictionary<DominanceEvaluationAxis, int>();
			// Only axes listed in the dominance's EvaluationAxis and handled below get an entry;
			// other axes are left out and stay 0 after the merge in
			// GetDominanceReportFinishAction.
			foreach (var keyvalue in Model.Instance.D.DominanceService.Dominance.EvaluationAxis)
			{
				switch (keyvalue.Key)
				{
					case DominanceEvaluationAxis.clear_time:
					{
						// A win records the elapsed time. A loss records the time limit multiplied
						// by MILLION.
						if (isWin)
						{
							battleResult.Add(keyvalue.Key, battalionModel.BattleStatistics.ElapsedTime);
						}
						else
						{
							battleResult.Add(keyvalue.Key, DataModel.BattleCondition.TimeLimit * DataModel.Permillion.MILLION);
						}
					}
						break;
					case DominanceEvaluationAxis.damage_player_garrison:
					{
						// Fractional statistics are scaled by MILLION and truncated by the int
						// cast; for example, a percentage of 0.25 becomes a quarter of MILLION
						// with any fraction dropped.
						battleResult.Add(keyvalue.Key, (int) (battalionModel.BattleStatistics.GarrisonHpPercentage * DataModel.Permillion.MILLION));
					}
						break;
					case DominanceEvaluationAxis.open_view:
					{
						battleResult.Add(keyvalue.Key, (int) (battalionModel.BattleStatistics.OpenEyesightPercentage * DataModel.Permillion.MILLION));
					}
						break;
					case DominanceEvaluationAxis.attack_weak_point:
					{
						// Records a flag: 1 if any anti-army damage share was dealt, otherwise 0.
						battleResult.Add(keyvalue.Key,
							battalionModel.BattleStatistics.ArmyAntiDamageDealtPercentage > 0 ? 1 : 0);
					}
						break;
					case DominanceEvaluationAxis.rate_attack_weak_point:
					{
						battleResult.Add(keyvalue.Key, (int) (battalionModel.BattleStatistics.ArmyAntiDamageDealtPercentage * DataModel.Permillion.MILLION));
					}
						break;
					case DominanceEvaluationAxis.rate_battle_resource:
					{
						battleResult.Add(keyvalue.Key, (int) (battalionModel.BattleStatistics.BRConsumePercentage * DataModel.Permillion.MILLION));
					}
						break;
					case DominanceEvaluationAxis.re_sortie_count:
					{
						battleResult.Add(keyvalue.Key, battalionModel.BattleStatistics.HeroDiedCount);
					}
						break;
					case DominanceEvaluationAxis.total_damage_player:
					{
						battleResult.Add(keyvalue.Key, battalionModel.BattleStatistics.DamageReceived);
					}
						break;
					case DominanceEvaluationAxis.total_damage_enemy:
					{
						battleResult.Add(keyvalue.Key, battalionModel.BattleStatistics.DamageDealt);
					}
						break;
				}
			}

			return battleResult;
		}

		private void ShowNoResultTipsMenu(System.Action sendResultAction)
		{
			// Each button delegate first records which button was tapped (0 or 1) and then runs
			// the report action, because += appends to the invocation list. The index is reset to
			// -1 until a tap happens.
			var backAction = new System.Action(() => { this.loseMenuTapIndex = 0; });
			backAction += sendResultAction;
			var tweetAction = new System.Action(() => { this.loseMenuTapIndex = 1; });
			tweetAction += sendResultAction;
			this.loseMenuTapIndex = -1;

			BattleUITipsMenu.Show2Buttons(BattleUITipsMenu.ButtonType.City, backAction,
				BattleUITipsMenu.ButtonType.Map, tweetAction);
		}

		private void ShowResultButtonTipsMenu(System.Action sendResultAction)
		{
			// The single result button records index 2 before the report is sent.
			var backAction = new System.Action(() => { this.loseMenuTapIndex = 2; });
			backAction += sendResultAction;
			this.loseMenuTapIndex = -1;
			BattleUITipsMenu.Show1Button(BattleUITipsMenu.ButtonType.Result, backAction);
		}

		private void ShowCityButtonTipsMenu(System.Action sendResultAction)
		{
			// The single city button records index 0, the same index the two-button menu uses for
			// its city button.
			var backAction = new System.Action(() => { this.loseMenuTapIndex = 0; });
			backAction += sendResultAction;
			this.loseMenuTapIndex = -1;
			BattleUITipsMenu.Show1Button(BattleUITipsMenu.ButtonType.City, backAction);
		}

		private void InitializeMap(System.Action callback)
		{
			// Destroys every child under World/Objects. Unity carries out Destroy at the end of
			// the frame, not at once. The ground's BattleMapLoader then loads the map and calls
			// the callback.
			GameObject objects = GameObject.Find("World/Objects");
			if (objects != null)
			{
				foreach (Transform child in objects.transform)
				{
					UnityEngine.Object.Destroy(child.gameObject);
				}
			}

			GameObject map = GameObject.Find("World/Ground");
			BattleMapLoader loader = map.GetComponent<BattleMapLoader>();
			loader.LoadStart(callback);
		}

		private void RestartCamera()
		{
			// The camera moves only when the player's garrison exists, and frames its centre at
			// the camera's maximum distance.
			var garrison = BattleGarrisonModel.Get(DataModel.BattleCondition.MyArmy.GroupID);
			if (garrison != null)
			{
				this.battleCamera.MoveAndZoomForTarget(garrison.CenterPosition, this.battleCamera.MaxDistance, 0);
			}
		}

		/// <summary>
		/// Unity calls this when the app is suspended or resumed. On suspend it pauses the running
		/// battle, the tutorial UI and any live start or result effect.
		/// </summary>
		void OnApplicationPause(bool isPause)
		{
			if (isPause)
			{
				isApplicationSuspend = true;

				if (CurrentStatus == Status.Battle)
				{
					Pause();
				}

				if (TutorialUI.IsShow && (TutorialUI.Instance != null))
				{
					TutorialUI.Instance.Pause();
				}

				if (battleStartEffect != null)
				{
					battleStartEffect.Pause();
				}

				if (resultEffect != null)
				{
					resultEffect.Pause();
				}
			}
			else
			{
				// On resume, if the battle is in Pause status only the UI resume runs and the
				// suspend flag stays set; in any other status the flag is cleared. Live start and
				// result effects are resumed either way.
				switch (CurrentStatus)
				{
					case Status.Pause:
					{
						uiController.Resume();
					}
						break;
					default:
					{
						isApplicationSuspend = false;
					}
						break;
				}

				if (battleStartEffect != null)
				{
					battleStartEffect.Resume();
				}

				if (resultEffect != null)
				{
					resultEffect.Resume();
				}
			}
		}
	}
}
