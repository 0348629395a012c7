/*
 * Runs the arena lobby screen. Show first runs a PreLoadingCommand to preload the arena
 * background, plus an effect prefab when the player's arena point has reached the upper point. It
 * then adds the screen prefab and calls Setup(false). Setup chooses the status label from
 * GetArenaState, and dims the battle button during counting or outside active time. It also
 * resizes the info area depending on whether a resource-not-consume event of type All or Sync is
 * active. The battle button hands off to ArenaMatchLoading.CheckAndStartMatching, and any warning
 * or error dialog there re-runs Setup(true) on close, so the screen redraws from refreshed data
 * without reloading the background.
 */
using UnityEngine;
using Daughters;
using System;
using DataModel;

public class ArenaInfoScreen : UISceneNode
{
	enum ArenaState
	{
		Normal,
		Promotion,
		Demotion,
		Counting,
		NoActiveTime
	}

	/// <summary>
	/// Completion tracker for preloading: isDone is true once every load request issued by Process
	/// has called back, and at once if nothing needed loading.
	/// </summary>
	class PreLoadingCommand : ILoadingIndicatorCommand
	{
		public bool isDone { get { return required == done; } }
		private int required = 0;
		private int done = 0;

		public void Process()
		{
			// When the texture is already held, ReserveIfContains succeeds and no request or count
			// is added.
			if (!ResourceManager.ReserveIfContains("ui-background.unity3d|bg-window-arena"))
			{
				// Counting the request before issuing it keeps isDone false until its callback
				// runs.
				++required;
				ResourceManager.AddLoadRequest<Texture2D>("ui-background.unity3d|bg-window-arena", PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange,
					(Type type, string name) => { ++done; });
			}
			var personInfo = Model.Instance.D.ArenaBattleService.ArenaInfo;
			// The effect is only needed once ArenaPoint has reached UpperPoint; for example
			// UpperPoint 1000 with ArenaPoint 1000 loads it, ArenaPoint 999 does not, and a null
			// ArenaInfo skips it.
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
	private UITextureBackground background;
	[SerializeField]
	private ArenaInfo arenaInfo;
	[SerializeField]
	private UIWidget arenaInfoArea;
	[SerializeField]
	private UILabel winNumber;

	[SerializeField]
	private UILabel normalLabel;
	[SerializeField]
	private UILabel promotionLabel;
	[SerializeField]
	private UILabel demotionLabel;
	[SerializeField]
	private UILabel countingLabel;
	[SerializeField]
	private UIButtonAOE battleButton;

	[SerializeField]
	private ResourceNotConsumeEventInfoCtrl resourceNotConsumeEventInfo;

	[SerializeField]
	private UISprite arenaInfoFrame;
	[SerializeField]
	private UISprite arenaInfoBG;

	//==========================================================================================
	// ========================================= Property =====================================
	//==========================================================================================
	public override string Name { get; set; }

	public override UISceneAttributes Attributes
	{
		get { return UISceneAttributes.ButtonClose | UISceneAttributes.WeakHeader | UISceneAttributes.WeakFrame | UISceneAttributes.SubRoot | UISceneAttributes.NonLocalizeHeader; }
	}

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

	public static void Show(Transition transition = null, System.Action buttonCloseOverride = null)
	{
		// With no transition given, the screen slides in with TransitionBottom.
		if (transition == null) { transition = new TransitionBottom(); }

		UISceneManager.Instance.ProcessLoadingIndicatorCommand
		(
			new PreLoadingCommand(),
			() => UISceneManager.Instance.AddScreen
			(
				"Prefabs/Arena/ArenaInfoScreen",
				transition,
				Daughters.CategoryEnum.Arena,
				(go) =>
				{
					var screen = go.GetComponent<ArenaInfoScreen>();
					// The close override must be stored before Setup runs, since Setup is the last
					// step of the prefab callback.
					screen.buttonCloseOverride = buttonCloseOverride;
					screen.Setup(false);
				},
				false, false
			),
			true
		);
	}

	void Setup(bool refresh)
	{
		// Only the first setup loads the background, clears ArenaMatchLoading's shown-warning
		// flags so each lobby visit can warn again, and shows the tutorial; refreshes skip these.
		if (!refresh)
		{
			background.mainTexture = LoadTextureHelper.Get("ui-background.unity3d|bg-window-arena", Daughters.CategoryEnum.Arena);
			ArenaMatchLoading.ResetCheckState();
			EasyTutorialUI.ShowArena(null);
		}

		arenaInfo.Setup();
		Name = DMUtility.GetDicMappedString("ARENA_LOBBY_TITLE");
		// The win number is hidden on every setup.
		winNumber.gameObject.SetActive(false);

		ArenaState state = GetArenaState();
		// NoActiveTime reuses the normal label, so exactly one of the four labels is visible for
		// any state.
		normalLabel.gameObject.SetActive(state == ArenaState.Normal || state == ArenaState.NoActiveTime);
		promotionLabel.gameObject.SetActive(state == ArenaState.Promotion);
		demotionLabel.gameObject.SetActive(state == ArenaState.Demotion);
		countingLabel.gameObject.SetActive(state == ArenaState.Counting);
		// The button stays bright for Normal, Promotion and Demotion; Counting and NoActiveTime
		// dim it, though OnClickBattle still runs the checks that explain why play is blocked.
		battleButton.SetBrightnessImmediate(state != ArenaState.Counting && state != ArenaState.NoActiveTime);

		//イベント勝利なし
		ResourceNotConsumeEvent resourceNotConsumeEvent = Model.Instance.D.BattleService.GetResourceNotConsumeEvent();
		// Only All and Sync event types count; any other type, or no event, hides the event panel.
		bool isActiveEvent = resourceNotConsumeEvent != null && (resourceNotConsumeEvent.EventType == ResourceNotConsumeEventType.All || resourceNotConsumeEvent.EventType == ResourceNotConsumeEventType.Sync);
		if (isActiveEvent)
		{
			resourceNotConsumeEventInfo.gameObject.SetActive(true);
			resourceNotConsumeEventInfo.Setup(resourceNotConsumeEvent);
			// With the event panel shown, the info area is 480 high and the button sits at -116;
			// without it, 448 high and -123.
			arenaInfoArea.SetRect(0, 0, 912, 480);
			battleButton.transform.localPosition = new Vector3(0f, -116f);
		}
		else
		{
			resourceNotConsumeEventInfo.gameObject.SetActive(false);
			arenaInfoArea.SetRect(0, 0, 912, 448);
			battleButton.transform.localPosition = new Vector3(0f, -123f);
		}
		arenaInfoArea.transform.localPosition = new Vector3(0f, 20f);
		// Top and bottom anchors are re-set after the resize so the background and frame stretch
		// with the info area.
		arenaInfoBG.topAnchor.Set(1f, 0);
		arenaInfoBG.bottomAnchor.Set(0f, 0);
		arenaInfoBG.ResetAndUpdateAnchors();
		arenaInfoFrame.topAnchor.Set(1f, 0);
		arenaInfoFrame.bottomAnchor.Set(0f, 0);
		arenaInfoFrame.ResetAnchors();
	}

	/// <summary>
	/// Checks are ordered by precedence: summary time wins over everything, then an open arena
	/// outside sync active time, then the player's battle type. A closed arena therefore falls
	/// through to the battle type, and unknown types or missing info map to Normal.
	/// </summary>
	private ArenaState GetArenaState()
	{
		if (Model.Instance.D.ArenaBattleService.IsArenaSummaryTime)
		{
			return ArenaState.Counting;
		}
		else if (Model.Instance.D.ArenaBattleService.IsOpenArenaBattle && !Model.Instance.D.SyncBattleService.IsBetweenSyncBattleActiveTime)
		{
			return ArenaState.NoActiveTime;
		}
		ArenaState state;
		var personInfo = Model.Instance.D.ArenaBattleService.ArenaInfo;
		if (personInfo == null)
		{
			return ArenaState.Normal;
		}
		switch (personInfo.ArenaBattleType)
		{
			case Sisters.ArenaBattleType.rank_up:
				state = ArenaState.Promotion;
				break;
			case Sisters.ArenaBattleType.rank_down:
				state = ArenaState.Demotion;
				break;
			case Sisters.ArenaBattleType.normal:
			default:
				state = ArenaState.Normal;
				break;
		}
		return state;
	}

	/// <summary>
	/// Passed as the error-dialog close callback, it refreshes labels and layout without repeating
	/// the first-time setup.
	/// </summary>
	void OnErrorArenaMatchLoadingDialogClose()
	{
		Setup(true);
	}

	// =============================================   ▼ OnClickCallback =================================================

	public void OnClickBattle()
	{
		// On cancelling the match, screens are removed back to the root.
		ArenaMatchLoading.CheckAndStartMatching(
			() => UISceneManager.Instance.RemoveScreenBetweenRoot(false),
			OnErrorArenaMatchLoadingDialogClose);
	}

	public void OnClickRanking()
	{
		RankingScreen.ShowArenaRankingList();
	}

	public void OnClickRewards()
	{
		RewardScreen.ShowArenaRewardList();
	}

	public void OnClickHelp()
	{
		HelpDetailScreen.Helper.ShowArenaInfo();
	}
}
