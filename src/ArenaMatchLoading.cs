/*
 * Runs the pre-match checks and the matching wait screen for arena battles. CheckAndStartMatching
 * refreshes arena info under an indicator, then CheckAndStartProcess walks a chain of checks and
 * stops at the first that shows a dialog, so at most one dialog appears per attempt. Hard blocks
 * from CanStartArena show on every attempt. Soft warnings set a bit in the static state flags and
 * are skipped on later attempts until ResetCheckState clears them. When all checks pass, or
 * soldier charging finishes, Show preloads assets and adds this screen, whose Setup clears the
 * flags and starts the lobby through ArenaLobbyManager.
 */
using UnityEngine;
using Daughters;
using System;
using DataModel;

public class ArenaMatchLoading : UISceneNode
{
	/// <summary>
	/// Bit flags for soft warnings already shown; bits start at 1 &lt;&lt; 1, so NearSummary is 2
	/// and NotConsumeEventEnd is 64.
	/// </summary>
	[Flags]
	enum CheckMatchingState
	{
		None            = 0,
		NearSummary     = 1 << 1,
		NearReward      = 1 << 2,
		Resource        = 1 << 3,
		Charge          = 1 << 4,
		NearNotConsumeEventEnd = 1 << 5,
		NotConsumeEventEnd = 1 << 6,
	}

	enum ArenaState
	{
		Normal,
		Promotion,
		Demotion
	}

	class PreLoadingCommand : ILoadingIndicatorCommand
	{
		public bool isDone { get { return required == done; } }
		private int required = 0;
		private int done = 0;

		public void Process()
		{
			if (!ResourceManager.ReserveIfContains("ui-background.unity3d|bg-window-war"))
			{
				++required;
				LoadTextureHelper.Load("ui-background.unity3d|bg-window-war", () => { ++done; });
			}
			var personInfo = Model.Instance.D.ArenaBattleService.ArenaInfo;
			if (personInfo != null && personInfo.UpperPoint <= personInfo.ArenaPoint)
			{
				if (!ResourceManager.ReserveIfContains("Effects/Online/online006/online006_prefab"))
				{
					++required;
					ResourceManager.AddLoadRequest("Effects/Online/online006/online006_prefab", PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange,
						(Type type, string name) => { ++done; });
				}
			}
		}
	}

	[SerializeField]
	private UITexture background;

	[SerializeField]
	private UILabel promotionLabel;
	[SerializeField]
	private UILabel demotionLabel;
	[SerializeField]
	private ArenaInfo arenaInfo;

	[SerializeField]
	private ResourceNotConsumeEventInfoCtrl resourceNotConsumeEventInfo;

	/// <summary>
	/// Static, so the flags persist across screen instances and attempts until ResetCheckState sets
	/// them back to None.
	/// </summary>
	private static CheckMatchingState state = CheckMatchingState.None;

	//! 以下クラスメンバー
	private System.Action matchingCancelCallback;

	//==========================================================================================
	// ========================================= Property =====================================
	//==========================================================================================
	public override string Name { get; set; }

	private bool InBattleScene
	{
		get { return Application.loadedLevel == 6; }
	}

	//==========================================================================================
	// ========================================== Method ======================================
	//==========================================================================================

	protected override void OnShowing()
	{
		SoundManager.Instance.PlayBGM("Play_BGM_ARENA");
		base.OnShowing();
	}

	public static void ResetCheckState()
	{
		ArenaMatchLoading.state = CheckMatchingState.None;
	}

	/// <summary>
	/// Arena info is refreshed before every check pass, including retries started from dialogs, so
	/// each check reads current server state.
	/// </summary>
	public static void CheckAndStartMatching(System.Action onMatchingCancel = null, System.Action onErrorDialogClose = null)
	{
		UISceneManager.StartIndicator();
		Model.Instance.D.ArenaBattleService.RefreshArenaInfo(
			() =>
			{
				UISceneManager.StopIndicator();
				Game.Instance.Launcher.Launch(UISceneManager.Instance.ForceCloseLoadingIndicatorScreen(
					() => CheckAndStartProcess(onMatchingCancel, onErrorDialogClose)));
			});
	}

	/// <summary>
	/// Example: if IsNearSummary and IsNearRewardReset are both true, the first attempt shows the
	/// summary warning and sets bit 2, the second shows the reward warning and sets bit 4, and the
	/// third goes on to the later checks.
	/// </summary>
	private static void CheckAndStartProcess(System.Action onMatchingCancel = null, System.Action onErrorDialogClose = null)
	{
		if (!CanStartArena(onErrorDialogClose))
		{
			return;
		}
		else if ((state & CheckMatchingState.NearSummary) != CheckMatchingState.NearSummary && Model.Instance.D.ArenaBattleService.IsNearSummary)
		{
			state |= CheckMatchingState.NearSummary;
			UICommonDialog.Show(
				DMUtility.GetDicMappedString("ARENA_ERROR_DIALOG_DATA_CHECK_ALERT_DES"),
				UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("ARENA_ERROR_DIALOG_DATA_CHECK_ALERT_OK"),
				_ => { if (onErrorDialogClose != null) { onErrorDialogClose(); } });
			return;
		}
		else if ((state & CheckMatchingState.NearReward) != CheckMatchingState.NearReward && Model.Instance.D.ArenaBattleService.IsNearRewardReset)
		{
			state |= CheckMatchingState.NearReward;
			UICommonDialog.Show(
				DMUtility.GetDicMappedString("ARENA_ERROR_DIALOG_REWARD_RESET_ALERT_DES"),
				UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("ARENA_ERROR_DIALOG_REWARD_RESET_ALERT_OK"),
				_ => { if (onErrorDialogClose != null) { onErrorDialogClose(); } });
			return;
		}

		// The ended-event check uses the lookup called with true; the near-end check below may use
		// the other lookup instead.
		ResourceNotConsumeEvent resourceNotConsumeEvent = Model.Instance.D.BattleService.GetResourceNotConsumeEvent(true);
		// An ended event that covers sync_arena is reported once; after that, attempts go on to
		// the later checks.
		if (resourceNotConsumeEvent != null && resourceNotConsumeEvent.MatchesBattleType(Sisters.BattleType.sync_arena) && resourceNotConsumeEvent.IsEnd && (state & CheckMatchingState.NotConsumeEventEnd) == 0)
		{
			state |= CheckMatchingState.NotConsumeEventEnd;
			UICommonDialog.Show(
				DMUtility.GetDicMappedString("COMMON_EVENT_ERROR_DIALOG_END_DES"),
				UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("COMMON_EVENT_ERROR_DIALOG_END_OK"),
				_ => { if (onErrorDialogClose != null) { onErrorDialogClose(); } }
			);
			return;
		}

		if (resourceNotConsumeEvent == null || resourceNotConsumeEvent.IsEnd)
		{
			// 戦闘開始済みのイベントが無かったら探す
			resourceNotConsumeEvent = Model.Instance.D.BattleService.GetResourceNotConsumeEvent();
		}

		//イベント勝利なし
		if (resourceNotConsumeEvent != null && resourceNotConsumeEvent.MatchesBattleType(Sisters.BattleType.sync_arena) && resourceNotConsumeEvent.IsNearTheEnd && (state & CheckMatchingState.NearNotConsumeEventEnd) == 0)
		{
			state |= CheckMatchingState.NearNotConsumeEventEnd;
			UICommonDialog.Show(
				DMUtility.GetDicMappedString("EVENT_WIN_NO_CONSUME_DIALOG_FINISH_ALERT_DES"),
				UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("EVENT_WIN_NO_CONSUME_DIALOG_FINISH_ALERT_OK"),
				_ => { if (onErrorDialogClose != null) { onErrorDialogClose(); } }
			);
			return;
		}

		// The storehouse warning is the only soft warning with a choice: index 0 (negative)
		// closes, and index 1 (positive) restarts the whole check with the Resource bit now set,
		// so it moves on to the charge check.
		if ((state & CheckMatchingState.Resource) != CheckMatchingState.Resource && Model.Instance.D.City.IsLimitResources)
		{
			state |= CheckMatchingState.Resource;
			UICommonDialog.Show(
				DMUtility.GetDicMappedString("ARENA_ERROR_DIALOG_STOREHOUSE_MAX_DES"),
				UICommonDialog.ButtonStyle.Negative, DMUtility.GetDicMappedString("ARENA_ERROR_DIALOG_STOREHOUSE_MAX_NO"),
				UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("ARENA_ERROR_DIALOG_STOREHOUSE_MAX_YES"),
				(index) =>
				{
					if (index == 0)
					{
						if (onErrorDialogClose != null) { onErrorDialogClose(); }
					}
					else if (index == 1)
					{
						CheckAndStartMatching(onMatchingCancel, onErrorDialogClose);
					}
				}
			);
		}
		else if (Model.Instance.D.BattleService.ChargeSoldierStatus != BattleAutoChargeLogicType.BattleStart)
		{
			ChargeSoldierDialog.Show(
				() => { if (onErrorDialogClose != null) { onErrorDialogClose(); } },
				() =>
				{
					if (UISceneManager.Instance != null && UISceneManager.Instance.ResourcesUI != null)
					{
						UISceneManager.Instance.ResourcesUI.RefreshLabels();
					}
					if (HomeTopUI.Instance != null)
					{
						HomeTopUI.Instance.RefreshSoldierNum();
					}
					if (Home.HomeCtrl.Instance != null)
					{
						if (Home.HomeCtrl.Instance.ObjManager != null)
						{
							Home.HomeCtrl.Instance.ObjManager.UpdateSoldier();
						}
					}
					ArenaMatchLoading.Show(onMatchingCancel);
				},
				() => ArenaMatchLoading.Show(onMatchingCancel),
				() =>
				{
					if (UISceneManager.Instance != null && UISceneManager.Instance.ResourcesUI != null)
					{
						UISceneManager.Instance.ResourcesUI.RefreshLabels();
					}
					CheckAndStartMatching(onMatchingCancel, onErrorDialogClose);
				},
				() => { return ArenaMatchLoading.CanStartArena(onErrorDialogClose); });
		}
		else
		{
			Show(onMatchingCancel);
		}
	}

	/// <summary>
	/// Hard blocks are checked in order: arena closed, summary time, then outside sync active time.
	/// Each shows its dialog, routes the close to onErrorDialogClose and returns false, and none
	/// sets a flag, so they repeat on every attempt.
	/// </summary>
	private static bool CanStartArena(System.Action onErrorDialogClose = null)
	{
		if (!Model.Instance.D.ArenaBattleService.IsOpenArenaBattle)
		{
			UICommonDialog.Show(
				DMUtility.GetDicMappedString("ARENA_ERROR_DIALOG_NOT_PLAY_SERVICE_DES"),
				UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("ARENA_ERROR_DIALOG_NOT_PLAY_SERVICE_OK"),
				_ => { if (onErrorDialogClose != null) { onErrorDialogClose(); } });
			return false;
		}
		else if (Model.Instance.D.ArenaBattleService.IsArenaSummaryTime)
		{
			// The summary message shows how long remains until the next term, formatted by
			// TimeFormat.RemainTime.
			var message = string.Format(DMUtility.GetDicMappedString("CITY_ERROR_ARENA_AGGREGATE_DES"),
				TimeFormat.RemainTime(Model.Instance.D.ArenaBattleService.RemainingTimeNextTerm));
			UICommonDialog.Show(
				message,
				UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("CITY_ERROR_ARENA_AGGREGATE_OK"),
				_ => { if (onErrorDialogClose != null) { onErrorDialogClose(); } });
			return false;
		}
		else if (!Model.Instance.D.SyncBattleService.IsBetweenSyncBattleActiveTime)
		{
			// The message shows the sync event's configured start and end times as HH:mm in local
			// time.
			var message = string.Format(
				DMUtility.GetDicMappedString("ARENA_ERROR_DIALOG_NOT_PLAY_TIME_DES"),
				new LocalDateTime(Model.Instance.D.SyncBattleService.Config.event_start_at).ToStringSpecifyFormat("HH:mm"),
				new LocalDateTime(Model.Instance.D.SyncBattleService.Config.event_end_at).ToStringSpecifyFormat("HH:mm"));
			UICommonDialog.Show(
				message,
				UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("ARENA_ERROR_DIALOG_NOT_PLAY_TIME_OK"),
				_ => { if (onErrorDialogClose != null) { onErrorDialogClose(); } });
			return false;
		}
		return true;
	}

	/// <summary>
	/// Any open loading indicator is force-closed first, then assets are preloaded and the matching
	/// screen fades in.
	/// </summary>
	private static void Show(System.Action matchingCancelCallback = null)
	{
		Game.Instance.Launcher.Launch(UISceneManager.Instance.ForceCloseLoadingIndicatorScreen(
			() => UISceneManager.Instance.ProcessLoadingIndicatorCommand(
				new PreLoadingCommand(),
				() => UISceneManager.Instance.AddScreen(
					"Prefabs/Arena/ArenaMatchLoading",
					new TransitionFade(),
					Daughters.CategoryEnum.Arena,
					(go) =>
					{
						var screen = go.GetComponent<ArenaMatchLoading>();
						// The callback is stored before Setup so lobby errors raised after Start
						// can reach it.
						screen.matchingCancelCallback = matchingCancelCallback;
						screen.Setup();
					},
					false, false),
				true)));
	}

	private void Setup()
	{
		// Reaching the matching screen clears every shown-warning flag, so the next attempt warns
		// again.
		ResetCheckState();

		background.mainTexture = LoadTextureHelper.Get("ui-background.unity3d|bg-window-war", Daughters.CategoryEnum.Arena);
		arenaInfo.Setup();

		var arenaBattleType = Model.Instance.D.ArenaBattleService.ArenaInfo.ArenaBattleType;
		// rank_up shows the promotion label, rank_down the demotion label, and normal shows
		// neither.
		promotionLabel.gameObject.SetActive(arenaBattleType == Sisters.ArenaBattleType.rank_up);
		demotionLabel.gameObject.SetActive(arenaBattleType == Sisters.ArenaBattleType.rank_down);

		// Lobby errors come back through OnErrorSyncBattle, which runs the cancel callback
		// whatever isSystemError is.
		Battle.SyncBattle.Lobby.ArenaLobbyManager.Start(gameObject, OnErrorSyncBattle);

		//イベント勝利なし
		ResourceNotConsumeEvent resourceNotConsumeEvent = Model.Instance.D.BattleService.GetResourceNotConsumeEvent();

		// The same All-or-Sync rule as the lobby screen decides whether the event panel is shown.
		bool isActiveEvent = resourceNotConsumeEvent != null && (resourceNotConsumeEvent.EventType == ResourceNotConsumeEventType.All || resourceNotConsumeEvent.EventType == ResourceNotConsumeEventType.Sync);
		resourceNotConsumeEventInfo.gameObject.SetActive(isActiveEvent);

		if (isActiveEvent)
		{
			resourceNotConsumeEventInfo.Setup(resourceNotConsumeEvent);
		}

	}

	private void OnErrorSyncBattle(bool isSystemError)
	{
		if (matchingCancelCallback != null) { matchingCancelCallback(); }
	}

	public void OnClickCancel()
	{
		// If the lobby refuses to cancel, the screen stays open and the callback does not run.
		if (!Battle.SyncBattle.Lobby.ArenaLobbyManager.Cancel(gameObject)) { return; }

		// The screen is removed before the callback, so the caller runs its cleanup after this
		// screen is gone.
		UISceneManager.Instance.RemoveScreen(false);
		if (matchingCancelCallback != null) { matchingCancelCallback(); }
	}

}
