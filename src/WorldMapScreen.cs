/*
 * Shows the world map screen and coordinates its load, setup, effects and teardown. The static
 * Show runs a PreloadCommand under a loading indicator, then adds the screen and sets its mode,
 * sound-bank flag and screenStatus. Each activation starts Initialize, which does its work once
 * per spawn: it wires the map, list and pin controllers, starts the smoke tweens and sets up the
 * chronicle, dominance and event banners. OnActive then either plays the category-open and clear
 * effects before tutorial selection, or goes straight to AfterCategoryClearEffect. The isLock flag
 * blocks back key and close while effects run, and isDisposingEffect keeps the clear effect's
 * disposal and callback to one run; OnUnspawn undoes the setup and clears isInit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Daughters;
using DataModel;

public class WorldMapScreen : UISceneNode, IGuideObjectiveNode
{
	/// <summary>
	/// Used for two separate trackers: listOpenCloseFadeStatus for the async battle buttons and
	/// eventBannerFadeStatus for the dominance and chronicle buttons.
	/// </summary>
	public enum FadeStatus
	{
		FadeIn,
		FadeOut
	}
	
	/// <summary>
	/// Set by Show. BattleScene makes OnShowing unload all sound banks, Normal makes Initialize
	/// focus the newest scenario, and SceneMove picks its destination from this value.
	/// </summary>
	public enum Mode
	{
		Normal,
		BattleScene,
		BattleResult,
	}
	
	/// <summary>
	/// Chosen once in Show. ChangeAsyncBattleButtons uses it to decide whether the tier and refresh
	/// buttons or the dominance banner are shown and faded.
	/// </summary>
	public enum ScreenStatus
	{
		LockAsync,
		TutorialAsync,
		UnlockAsync,
		Dominance,
	}
	
	/// <summary>
	/// Process-wide singleton written by Initialize and read by ChangeAsyncBattleButtons, so a
	/// banner that was hidden at setup is never added to the fade targets.
	/// </summary>
	public class DisplayState
	{
		static DisplayState instance = new DisplayState();
		
		public static DisplayState Instance
		{
			get { return instance; }
		}
		
		public bool ShowExpEvent { get; set; }
		public bool ShowResourceNotConsumeEvent { get; set; }
	}
	
	[SerializeField] private ChronicleButtonCtrl chronicleButton;
	[SerializeField] private GameObject dominanceRoot;
	[SerializeField] private ExpEventBannerCtrl expEventBanner;
	[SerializeField] private ResourceNotConsumeEventBannerCtrl resourceNotConsumeEventBanner;
	[SerializeField] private UILabel tierLabel;
	[SerializeField] private UISprite honorPointIcon;
	[SerializeField] public UITexture bgTop;
	[SerializeField] public UITexture bgBottom;
	[SerializeField] public GameObject ReflushButton;
	[SerializeField] private GameObject goSmokeTop;
	[SerializeField] private GameObject goSmokeBottom;
	[SerializeField] private UITexture[] smoke;
	[SerializeField] private GameObject tierButton;
	
	/// <summary>
	/// Passed to EffectManager.Load in PreloadCommand. Show copies the resulting loader into
	/// EfLoader, Initialize passes it to pinCtrl.Setup, and OnUnspawn disposes it.
	/// </summary>
	public static List<string> EfPaths = new List<string>() {"Tmp/effect/wmap001/wmap001_prefab"};
	public UIEffectLoader EfLoader;
	
	private Mode mode = Mode.Normal;
	private ScreenStatus screenStatus = ScreenStatus.LockAsync;
	/// <summary>
	/// Starts at FadeOut so the FadeIn call at the end of the first Initialize actually runs the
	/// fades.
	/// </summary>
	private FadeStatus listOpenCloseFadeStatus = FadeStatus.FadeOut;
	/// <summary>
	/// Left at its default, FadeIn (value 0). A first FadeInEventButton call therefore only stops
	/// tweens, while a first FadeOutEventButton call does fade.
	/// </summary>
	private FadeStatus eventBannerFadeStatus;
	private bool isInit = false;
	private WorldMapCtrl mapCtrl = null;
	private WorldMapListCtrl listCtrl = null;
	private WorldMapPinCtrl pinCtrl = null;
	private WorldMapDominance dominanceCtrl = null;
	/// <summary>
	/// Holds the fades started by FadeInEventButton and FadeOutEventButton, so ResetAnimation can
	/// finish them before new ones start.
	/// </summary>
	private IList<GoTween> currentAnim = new List<GoTween>();
	private Effect clearEffect;
	private ScreenClickPanel screenPanel;
	/// <summary>
	/// Set by whichever path disposes the clear effect first (tap, back key or the 4-second timer),
	/// so the others skip. OnScreenPanelActive clears it each time an effect starts playing.
	/// </summary>
	private bool isDisposingEffect = false;
	private GoTween[] currentSmokeAnim;
	
	private bool isUnloadBank = false;
	
	/// <summary>
	/// True while the category-open or tutorial effector runs. OnBackKey and SceneMove return at
	/// once while it is set.
	/// </summary>
	private bool isLock = false;
	
	private IChronicle enableChronicle;
	
	private IDominance enableDominance;
	
	private IBaseDominanceData enableDominanceData;
	
	/// <summary>
	/// Banner timers refresh on frames 0, 5, 10 and so on, about 12 times a second at 60 fps. The
	/// clear effect is not updated by the engine, so it is pumped here and in LateUpdate.
	/// </summary>
	void Update()
	{
		// 5フレームに１回
		if ((Time.frameCount % 5) == 0) {
			this.expEventBanner.UpdateEventTime();
		}
		
		// 5フレームに１回
		if ((Time.frameCount % 5) == 0) {
			this.resourceNotConsumeEventBanner.UpdateEventTime();
		}
		
		if (this.clearEffect != null) {
			this.clearEffect.Update();
		}
	}
	
	void LateUpdate()
	{
		if (this.clearEffect != null) {
			this.clearEffect.LateUpdate();
		}
	}
	
	/// <summary>
	/// Collects the rects to fade from screenStatus and the DisplayState flags. It fades only when
	/// fadeTarget differs from the last recorded state, then records fadeTarget. SetActive runs on
	/// every call, so a repeated FadeIn still shows or hides the tier and refresh buttons without
	/// fading them.
	/// </summary>
	public void ChangeAsyncBattleButtons(FadeStatus fadeTarget)
	{
		var targets = new List<UIRect>();
		switch (screenStatus) {
		case ScreenStatus.LockAsync:
		case ScreenStatus.TutorialAsync:
			tierButton.SetActive(false);
			ReflushButton.SetActive(false);
			break;
		case ScreenStatus.UnlockAsync:
			tierButton.SetActive(true);
			ReflushButton.SetActive(true);
			targets.Add(tierButton.GetComponent<UIRect>());
			targets.Add(ReflushButton.GetComponent<UIRect>());
			break;
		case ScreenStatus.Dominance:
			tierButton.SetActive(false);
			ReflushButton.SetActive(false);
			if (dominanceCtrl != null) {
				targets.Add(dominanceCtrl.GetFadeTarget());
			}
			break;
		}
		if (DisplayState.Instance.ShowExpEvent) {
			targets.Add(expEventBanner.GetComponent<UIRect>());
		}
		if (DisplayState.Instance.ShowResourceNotConsumeEvent) {
			targets.Add(resourceNotConsumeEventBanner.GetComponent<UIRect>());
		}
		// For example, FadeIn after FadeOut fades every target in over 0.2 s, and a second FadeIn
		// in a row does nothing.
		if (fadeTarget == FadeStatus.FadeIn && listOpenCloseFadeStatus != FadeStatus.FadeIn) {
			foreach (var target in targets) {
				UIAnimationUtil.FadeIn (target, 0.2f);
			}
		}
		if (fadeTarget == FadeStatus.FadeOut && listOpenCloseFadeStatus != FadeStatus.FadeOut) {
			foreach (var target in targets) {
				UIAnimationUtil.FadeOut (target, 0.2f);
			}
		}
		this.listOpenCloseFadeStatus = fadeTarget;
	}
	
	public override UISceneAttributes Attributes
	{
		get { return UISceneAttributes.ButtonClose | UISceneAttributes.SubRoot; }
	}
	
	public void OnDanRankClick()
	{
		WorldMapTierDialog.Show();
	}

	public void OnReflushClick()
	{
		// RefreshRevivalData runs only if the player confirms in the dialog.
		WorldMapRevivalChangeComfirm.Show(RefreshRevivalData);
	}
	
	/// <summary>
	/// Preloaded as a Texture2D with Short lifetime in PreloadCommand, then shared by bgTop and
	/// bgBottom in Initialize.
	/// </summary>
	static string MapPath = "ui-bg-round-list.unity3d|ui-bg-round-list";
	
	/// <summary>
	/// Assumes Initialize has run, because mapCtrl, listCtrl and pinCtrl are used without null
	/// checks. Clearing isInit here makes the next activation rebuild everything.
	/// </summary>
	public override void OnUnspawn()
	{
		base.OnUnspawn();
		
		mapCtrl.Remove();
		listCtrl.Remove();
		pinCtrl.Remove();
		
		ResourceManager.Unspawn(mapCtrl.gameObject);
		
		if (dominanceCtrl != null) {
			ResourceManager.Unspawn(dominanceCtrl.gameObject);
			dominanceCtrl = null;
		}
		
		isInit = false;
		isLock = false;
		this.bgTop.mainTexture = this.bgBottom.mainTexture = null;
		foreach (var s in this.smoke) {
			s.mainTexture = null;
		}
		// The smoke tweens repeat without end (-1 iterations), so they have to be completed and
		// destroyed explicitly.
		if (this.currentSmokeAnim != null) {
			foreach(var anim in this.currentSmokeAnim) {
				anim.complete();
				anim.destroy();
			}
			this.currentSmokeAnim = null;
		}
		
		this.goSmokeTop.SetActive(false);
		this.goSmokeBottom.SetActive(false);
		
		this.expEventBanner.gameObject.SetActive(false);
		
		this.resourceNotConsumeEventBanner.gameObject.SetActive(false);
		
		this.chronicleButton.gameObject.SetActive(false);
		
		EfLoader.Dispose();
		
		DisposeClearEffect();
	}
	
	protected override void OnShowing()
	{
		base.OnShowing();
		
		// Runs once per Show in BattleScene mode; the flag is cleared before unloading so a second
		// OnShowing skips it.
		if (isUnloadBank) {
			isUnloadBank = false;
			SoundManager.UnloadAllBank();
		}
		SoundManager.Instance.PlayBGM("Play_BGM_WORLDMAP");
	}
	
	protected override void OnActive()
	{
		base.OnActive();
		
		// StartCoroutine runs Initialize synchronously up to its WaitForEndOfFrame. On first
		// activation, the controllers used below are therefore already assigned.
		this.StartCoroutine(Initialize());
		if (null != this.mapCtrl) {
			this.mapCtrl.SetUpEvent(true);
		}
		
		// Locks the screen and plays the open effector. When it finishes, the clear effect plays.
		// After that effect is dismissed, the screen unlocks, marks the category opened and moves
		// on to tutorial selection.
		if (Model.Instance.D.CampaignService.IsShowOpenEffectCampaignCategory())
		{
			UISceneManager.StartIndicator(false);
			this.isLock = true;
			this.pinCtrl.ResetCurrentPin ();
			this.listCtrl.Close ();
			var effector = new WorldMapOpenCategoryEffector (this.mapCtrl, this.listCtrl, this.pinCtrl);
			effector.Start (
				()=>
				{
					UISceneManager.StopIndicator ();
					PlayCategoryClearEffect (
						()=>
						{
							this.isLock = false;
							Model.Instance.D.CampaignService.OpenEffectCampaignCategory();
							AfterCategoryClearEffect ();
						}
					);
				}
			);
		}
		else
		{
			AfterCategoryClearEffect ();
		}
	}
	
	protected override void OnHidden()
	{
		base.OnHidden();
		
		if (null != this.mapCtrl) {
			this.mapCtrl.SetUpEvent(false);
		}
		// Clears a lock left by an unfinished effect so the screen is not stuck when shown again.
		this.isLock = false;
	}
	
	/// <summary>
	/// Order matters: a locked screen ignores the key, then the clear effect is disposed once, and
	/// then the list and pin controllers may consume the key before the base close.
	/// </summary>
	public override void OnBackKey()
	{
		if (this.isLock) return;
		
		if (!this.isDisposingEffect) {
			this.isDisposingEffect = true;
			DisposeClearEffect ();
		}
		if (listCtrl.OnBackKey()) return;
		if (pinCtrl.OnBackKey()) return;
		
		base.OnBackKey();
	}
	
	/// <summary>
	/// Each smoke group tweens from the origin to x = -1280 over 30 seconds, repeating without end.
	/// </summary>
	static readonly Vector3 smokeAnimEndPos = new Vector3(-1280f, 0f, 0f);
	/// <summary>
	/// Guarded by isInit, so repeated activations before OnUnspawn do nothing. mapCtrl, listCtrl
	/// and pinCtrl are set up in that order, each receiving the others.
	/// </summary>
	IEnumerator Initialize()
	{
		if (!isInit) {
			isInit = true;
			isLock = false;
			// The close button goes through SceneMove, which honours isLock and the mode.
			this.buttonCloseOverride = this.SceneMove;
			this.bgBottom.mainTexture = this.bgTop.mainTexture = ResourceManager.Get<Texture2D>(MapPath);
			var texSmoke = ResourceManager.Get<Texture2D>("ui-bg-smoke.unity3d|ui-bg-smoke");
			foreach (var tex in this.smoke) {
				tex.mainTexture = texSmoke;
			}
			this.goSmokeTop.transform.localPosition = Vector3.zero;
			this.goSmokeBottom.transform.localPosition = Vector3.zero;
			// One config is shared by both tweens, so the top and bottom smoke move in step.
			var config = new GoTweenConfig().localPosition(smokeAnimEndPos, false).setIterations ( (-1) );
			this.currentSmokeAnim = new GoTween[2];
			this.currentSmokeAnim[0] = Go.to ( this.goSmokeTop.transform, 30, config );
			this.currentSmokeAnim[1] = Go.to ( this.goSmokeBottom.transform, 30, config );
			this.goSmokeTop.SetActive (true);
			this.goSmokeBottom.SetActive (true);
			
			if (this.mode == Mode.Normal) {
				Model.Instance.D.CampaignService.SetFocusNewestCampaignScenario();
			}
			
			GameObject mapObj = ResourceManager.Spawn ("Prefabs/WorldMap/WorldMapMap", null, Daughters.CategoryEnum.PreBattle);
			mapCtrl = mapObj.GetComponent<WorldMapCtrl>();
			pinCtrl = mapObj.GetComponent<WorldMapPinCtrl>();
			listCtrl = GetComponentInChildren<WorldMapListCtrl>();
			mapCtrl.Setup (listCtrl, pinCtrl);
			listCtrl.Setup (this, mapCtrl, pinCtrl);
			System.Action tapPin = null;
			System.Action resetPin = null;
			var dominanceService = Model.Instance.D.DominanceService;
			// The fade callbacks go to pinCtrl only when dominance cannot be joined or is not
			// open. Otherwise pinCtrl gets null for both.
			if (!dominanceService.CanJoinDominance || !dominanceService.IsOpen) {
				tapPin = FadeOutEventButton;
				resetPin = FadeInEventButton;
			}
			pinCtrl.Setup (mapCtrl, listCtrl, EfLoader, tapPin, resetPin);
			
			if (Model.Instance.D.BattleService.CanAsyncBattle)
			{
				this.honorPointIcon.spriteName = Model.Instance.D.PlayerService.TierLargeIconSpriteName;
				this.tierLabel.text = Model.Instance.D.PlayerService.TierInformation.CurrentClassName;
			}
			
			// チュートリアルの表示判定をレイアウト行う前にしておかないと表示チラつく
			// せめて１フレーム待つなどする必要がある
			yield return new WaitForEndOfFrame();
			
			// コラボイベントバナー表示
			this.enableChronicle = Model.Instance.D.ChronicleService.Chronicle;
			if (this.enableChronicle != null && !this.enableChronicle.IsClose) {
				this.chronicleButton.gameObject.SetActive(true);
				// テクスチャのロード
				Texture2D texture = LoadTextureHelper.Get(DMUtility.AssetBundlePathOf("ui-event.unity3d", enableChronicle.ButtonGrapchic), Daughters.CategoryEnum.PreBattle);
				bool isLocked = !Model.Instance.D.ChronicleService.CanChronicleBattle;
				chronicleButton.Setup(this.enableChronicle, isLocked, texture, this.OnChronicleButtonClick);
			} else {
				this.chronicleButton.gameObject.SetActive(false);
			}
			
			// 制霸バナー表示
			this.enableDominance = Model.Instance.D.DominanceService.Dominance;
			// When the dominance banner is shown, the offset is -100. The chronicle button's
			// bottom then moves from -108 to -208 and its top from -20 to -120, relative to the
			// screen's top.
			int anchorOffset = 0;
			var canJoinDominance = Model.Instance.D.DominanceService.CanJoinDominance;
			if (this.enableDominance != null && canJoinDominance) {
				this.enableDominanceData = Model.Instance.D.DominanceService.DominanceData;
				this.dominanceRoot.SetActive(true);
				anchorOffset = -100;
				var dominanceObj = ResourceManager.Spawn ("Prefabs/WorldMap/WorldMapDominance", this.dominanceRoot.transform, Daughters.CategoryEnum.PreBattle);
				NGUIToolsAOE.SetUnifiedAnchorsToZero(dominanceObj.GetComponent<UIWidget>(), dominanceRoot.transform);
				dominanceCtrl = dominanceObj.GetComponent<WorldMapDominance>();
				dominanceCtrl.Setup(this.enableDominance, this.enableDominanceData, OnDominanceButtonClick);
			} else {
				this.dominanceRoot.SetActive(false);
			}
			
			// 制霸バナー表示時はコラボイベントボタンの位置を下にずらす
			var anchors = new List<NGUIToolsAOE.AnchorSetting>()
			{
				new NGUIToolsAOE.AnchorSetting(this.gameObject.transform, NGUIToolsAOE.AnchorSlot.Left, NGUIToolsAOE.AnchorValue.Left, 30),
				new NGUIToolsAOE.AnchorSetting(this.gameObject.transform, NGUIToolsAOE.AnchorSlot.Right, NGUIToolsAOE.AnchorValue.Left, 352),
				new NGUIToolsAOE.AnchorSetting(this.gameObject.transform, NGUIToolsAOE.AnchorSlot.Bottom, NGUIToolsAOE.AnchorValue.Top, -108 + anchorOffset),
				new NGUIToolsAOE.AnchorSetting(this.gameObject.transform, NGUIToolsAOE.AnchorSlot.Top, NGUIToolsAOE.AnchorValue.Top, -20 + anchorOffset),
			};
			NGUIToolsAOE.SetAnchors(this.chronicleButton.GetComponent<UIWidget>(), anchors);
			
			BattleExpBonusEvent expEvent = Model.Instance.D.BattleService.GetBattleExpBonusEvent();
			if (expEvent != null)
			{
				this.expEventBanner.gameObject.SetActive(true);
				this.expEventBanner.Setup(expEvent);
				
				DisplayState.Instance.ShowExpEvent = true;
			}
			else
			{
				this.expEventBanner.gameObject.SetActive(false);
				DisplayState.Instance.ShowExpEvent = false;
			}
			
			// 非シンクロのリソース非消費イベント
			ResourceNotConsumeEvent notConsumeEvent = Model.Instance.D.BattleService.GetResourceNotConsumeEvent(false);
			// Sync-type events are left out, so the banner is shown only for the other event
			// types.
			if (notConsumeEvent != null && notConsumeEvent.EventType != ResourceNotConsumeEventType.Sync)
			{
				this.resourceNotConsumeEventBanner.gameObject.SetActive(true);
				this.resourceNotConsumeEventBanner.Setup(notConsumeEvent);
				
				DisplayState.Instance.ShowResourceNotConsumeEvent = true;
			}
			else
			{
				this.resourceNotConsumeEventBanner.gameObject.SetActive(false);
				DisplayState.Instance.ShowResourceNotConsumeEvent = false;
			}
			
			// Runs after the DisplayState flags are set so that the banners just enabled are
			// included in the fade.
			ChangeAsyncBattleButtons(FadeStatus.FadeIn);
		}
	}
	#region Event Banner

	/// <summary>
	/// Finishes any running fades first. If the buttons are not already faded in, it fades in the
	/// dominance and chronicle rects over 0.2 s and keeps the tweens, then records FadeIn.
	/// </summary>
	private void FadeInEventButton()
	{
		ResetAnimation();

		if (eventBannerFadeStatus != FadeStatus.FadeIn)
		{
			if (dominanceCtrl != null)
			{
				var fadeTarget = dominanceCtrl.GetComponent<UIRect>();
				if (this.eventBannerFadeStatus != FadeStatus.FadeIn) {
					currentAnim.Add(UIAnimationUtil.FadeIn(fadeTarget, 0.2f));
				}
			}
			if (chronicleButton != null)
			{
				var fadeTarget = chronicleButton.GetComponent<UIRect>();
				if (this.eventBannerFadeStatus != FadeStatus.FadeIn) {
					currentAnim.Add(UIAnimationUtil.FadeIn(fadeTarget, 0.2f));
				}
			}
		}
		this.eventBannerFadeStatus = FadeStatus.FadeIn;
	}

	/// <summary>
	/// Mirror of FadeInEventButton: finishes running fades, fades both rects out unless already
	/// out, and records FadeOut.
	/// </summary>
	private void FadeOutEventButton()
	{
		ResetAnimation();

		if (eventBannerFadeStatus != FadeStatus.FadeOut)
		{
			if (dominanceCtrl != null)
			{
				var fadeTarget = dominanceCtrl.GetComponent<UIRect>();
				if (this.eventBannerFadeStatus != FadeStatus.FadeOut) {
					currentAnim.Add(UIAnimationUtil.FadeOut(fadeTarget, 0.2f));
				}
			}
			if (chronicleButton != null)
			{
				var fadeTarget = chronicleButton.GetComponent<UIRect>();
				if (this.eventBannerFadeStatus != FadeStatus.FadeOut) {
					currentAnim.Add(UIAnimationUtil.FadeOut(fadeTarget, 0.2f));
				}
			}
		}

		this.eventBannerFadeStatus = FadeStatus.FadeOut;
	}


	/// <summary>
	/// Completing before destroying puts each tween at its end state, so an interrupted fade ends
	/// fully in or out rather than partway.
	/// </summary>
	private void ResetAnimation()
	{
		if (currentAnim == null || currentAnim.Count == 0) return;
		
		foreach (GoTween anim in currentAnim)
		{
			anim.complete();
			anim.destroy();
		}
		currentAnim.Clear();
	}

	#endregion

	#region chronicle handle

	/// <summary>
	/// Checks run in order: async battle tutorial, chronicle unlock (the dialog names the unlocking
	/// scenario's ID and subject), then event period. The scenario list opens only when all three
	/// pass.
	/// </summary>
	private void OnChronicleButtonClick()
	{
		if (Model.Instance.D.BattleService.IsAsyncBattleTutorial)
		{
			UICommonDialog.Show(DMUtility.GetDicMappedString("CAMPAIGN_ERROR_DIALOG_ASYNC_BATTLE_DES"),
								UICommonDialog.ButtonStyle.Positive,
								DMUtility.GetDicMappedString("CAMPAIGN_ERROR_DIALOG_ASYNC_BATTLE_OK"));
			return;
		}

		if (!Model.Instance.D.ChronicleService.CanChronicleBattle) {
			var campaignScenario = Model.Instance.D.ChronicleService.UnlockingCampaignScenario;
			UICommonDialog.Show(string.Format(DMUtility.GetDicMappedString("CHRONICLE_SCENARIO_ERROR_DIALOG_NOT_UNLOCK_DES"), campaignScenario.CampaignScenarioID, campaignScenario.Subject),
			                                  UICommonDialog.ButtonStyle.Positive,
			                                  DMUtility.GetDicMappedString("CHRONICLE_SCENARIO_ERROR_DIALOG_NOT_UNLOCK_OK"));
			return;
		}

		if (!this.enableChronicle.IsDuringEvent) {
			UICommonDialog.Show(DMUtility.GetDicMappedString("CHRONICLE_SCENARIO_ERROR_DIALOG_NOT_PERIOD_DES"),
			                    UICommonDialog.ButtonStyle.Positive,
			                    DMUtility.GetDicMappedString("CHRONICLE_SCENARIO_ERROR_DIALOG_NOT_PERIOD_OK"));
			return;
		}

		ChronicleScenarioListScreen.Show(this.enableChronicle);
	}

	#endregion

	#region dominance handle

	/// <summary>
	/// Picks the action by event status. ANNOUNCE and SUMMARY show a dialog, CLOSED shows one whose
	/// button returns home, OPEN opens the information screen, and RESULT does the same after
	/// fetching the data if it is still null. Any other status does nothing.
	/// </summary>
	private void OnDominanceButtonClick()
	{
		if (this.enableDominance.EventStatus == DominanceEventStatus.ANNOUNCE)
		{
			UICommonDialog.Show(DMUtility.GetDicMappedString("DOMINANCE_ERROR_DIALOG_NOT_PERIOD_DIALOG_DES"),
			                    UICommonDialog.ButtonStyle.Positive,
			                    DMUtility.GetDicMappedString("DOMINANCE_ERROR_DIALOG_NOT_PERIOD_DIALOG_OK"));
			return;
		}
		if (this.enableDominance.EventStatus == DominanceEventStatus.SUMMARY)
		{
			UICommonDialog.Show(DMUtility.GetDicMappedString("DOMINANCE_ERROR_EVENT_TOTALIZATION_BEFORE_DIALOG_DES"),
			                    UICommonDialog.ButtonStyle.Positive,
			                    DMUtility.GetDicMappedString("DOMINANCE_ERROR_EVENT_TOTALIZATION_BEFORE_DIALOG_OK"));
			return;
		}
		if (this.enableDominance.EventStatus == DominanceEventStatus.CLOSED)
		{
			UICommonDialog.Show(DMUtility.GetDicMappedString("DOMINANCE_ERROR_EVENT_END_WORLD_MAP_DIALOG_DES"),
			                    UICommonDialog.ButtonStyle.Positive,
			                    DMUtility.GetDicMappedString("DOMINANCE_ERROR_EVENT_END_WORLD_MAP_DIALOG_OK"),
			                    (index) => Utility.MoveTopHome());
			return;
		}
		if (this.enableDominance.EventStatus == DominanceEventStatus.OPEN)
		{
			DominanceInformationScreen.Show (this.enableDominance, this.enableDominanceData);
			return;
		}
		if (this.enableDominance.EventStatus == DominanceEventStatus.RESULT)
		{
			if (this.enableDominanceData == null)
			{
				Model.Instance.D.DominanceService.RefreshDominanceData
				(
					()=>
					{
						this.enableDominanceData = Model.Instance.D.DominanceService.DominanceData;
						DominanceInformationScreen.Show(this.enableDominance, this.enableDominanceData);
					}
				);
			}
			else
			{
				DominanceInformationScreen.Show(this.enableDominance, this.enableDominanceData);
			}
			return;
		}
	}
	#endregion
	/// <summary>
	/// Chooses the tutorial flow. In the async battle tutorial it either runs the locking tutorial
	/// effector or moves the pin. Otherwise it shows the battle tutorial, the dominance start
	/// effect followed by the event tutorial, or the world map tutorial. These branches match the
	/// preloads in PreloadCommand.
	/// </summary>
	void AfterCategoryClearEffect ()
	{
		var battleService = Model.Instance.D.BattleService;
		if (battleService.IsAsyncBattleTutorial)
		{
			if (!battleService.IsClearAsyncBattleTutorialDisplay)
			{
				this.isLock = true;
				this.pinCtrl.ResetCurrentPin ();
				this.listCtrl.Close ();
				var effector = new WorldMapTutorialEffector (this.mapCtrl, this.listCtrl, this.pinCtrl);
				effector.Start (
					()=>
					{
						this.isLock = false;
					}
				);
			}
			else
			{
				this.pinCtrl.MovePinForAsyncBattleTutorial ();
			}
		}
		else
		{
			var dominanceService = Model.Instance.D.DominanceService;
			if (Model.Instance.D.TutorialService.IsNotClearBattle)
			{
				EasyTutorialUI.ShowBattle (null);
			}
			else if (dominanceService.IsShowStartEffect)
			{
				var tutorialId = dominanceService.Dominance.EventEasyTutorialId;
				DominanceEffectUI.Show
				(
					() =>
					{
						EasyTutorialUI.ShowEventTutorial( tutorialId, null);
					}
				);
			}
			else
			{
				EasyTutorialUI.ShowWorldMap (null);
			}
		}
	}
	
	/// <summary>
	/// Opens a click panel with its button disabled and spawns the clear effect under it. The
	/// description is filled from the category one before the newest. The callback is handed to
	/// both the click and active handlers.
	/// </summary>
	void PlayCategoryClearEffect (Action callback = null)
	{
		ScreenClickPanel.Show (new TransitionOverlay (), this.Category, (ScreenClickPanel ctrl)=>
		{
			this.screenPanel = ctrl;
			this.screenPanel.SetButtonEnable (false);
			this.screenPanel.OnScreenClick = ()=>
			{
				this.OnScreenPanelClick (callback);
			};
			this.screenPanel.OnScreenActive = ()=>
			{
				this.OnScreenPanelActive (callback);
			};
			this.clearEffect = new Effect("Effects.unity3d|Effects/WorldMap/wmap002/wmap002", Category);
			this.clearEffect.Spawn(screenPanel.transform, UnityEngine.Vector3.zero);
			var background = ResourceManager.Get<UnityEngine.Texture2D>("ui-bg-category-clear.unity3d|ui-bg-category-clear", Category);
			var bgTexture = clearEffect.CachedTransform.FindChild("back-ground").GetComponent<UITexture>();
			bgTexture.mainTexture = background;
			var txtDescription = clearEffect.CachedTransform.FindChild("txt-description").GetComponent<UILabel>();
			var lastClearCategory = Model.Instance.D.CampaignService.GetBeforeCategoryFromNewest(1);
			txtDescription.text = string.Format(Model.Instance.D.UIDicMapping.Get("CAMPAIGN_CATEGORY_CLEAR_DES"), lastClearCategory.CategorySubject);
		});
	}
	/// <summary>
	/// The flag makes a tap after the timer, or the timer after a tap, do nothing.
	/// </summary>
	void OnScreenPanelClick (Action callback)
	{
		if (this.isDisposingEffect) return;
		this.isDisposingEffect = true;
		DisposeClearEffect ();
		if (callback != null) {
			callback ();
		}
	}
	/// <summary>
	/// Plays the effect once and turns auto-dispose off so this class owns its disposal. The panel
	/// button is enabled only after playback starts, so the effect cannot be dismissed before it
	/// begins.
	/// </summary>
	void OnScreenPanelActive (Action callback)
	{
		this.clearEffect.SetLoopCount (1);
		this.clearEffect.IsAutoDispose = false;
		this.isDisposingEffect = false;
		this.clearEffect.Play ("wmap002_anim", false, ()=>
		{
			this.StartCoroutine (DelayedEffectDispose (callback));
		});
		this.screenPanel.SetButtonEnable (true);

		SoundManager.Instance.PlaySE("Play_UI_MAP_NEWMAP_OPEN");
	}
	/// <summary>
	/// For example, if the animation ends and the player taps within 4 seconds, the tap disposes
	/// the effect and this coroutine stops without calling the callback again.
	/// </summary>
	IEnumerator DelayedEffectDispose (Action callback)
	{
		yield return new WaitForSeconds (4f);
		if (this.isDisposingEffect) yield break;
		this.isDisposingEffect = true;
		DisposeClearEffect ();
		if (callback != null) {
			callback ();
		}
	}
	/// <summary>
	/// Both fields are cleared after use, so a second call does nothing.
	/// </summary>
	void DisposeClearEffect ()
	{
		if (this.clearEffect != null) {
			this.clearEffect.Dispose();
			this.clearEffect = null;
		}
		if(this.screenPanel != null)
		{
			this.screenPanel.Close (null);
			this.screenPanel = null;
		}
	}
	/// <summary>
	/// While dominance is joinable and open, it shows a dialog that returns home instead. Otherwise
	/// the close button is replaced with a no-op during the request, and the saved handler comes
	/// back after the pin refresh or after the failure dialog is dismissed.
	/// </summary>
	void RefreshRevivalData ()
	{
		var dominanceService = Model.Instance.D.DominanceService;
		if (dominanceService.CanJoinDominance && dominanceService.IsOpen)
		{
			UICommonDialog.Show(DMUtility.GetDicMappedString("DOMINANCE_ERROR_EVENT_START_BEFORE_BATTLE_DIALOG_DES"),
			                    UICommonDialog.ButtonStyle.Positive,
			                    DMUtility.GetDicMappedString("DOMINANCE_ERROR_EVENT_START_BEFORE_BATTLE_DIALOG_OK"),
			                    (index) => Utility.MoveTopHome(),
			                    true);
			return;
		}
		
		var preCallback = this.buttonCloseOverride;
		this.buttonCloseOverride = () => {};
		UISceneManager.StartIndicator (true);
		Model.Instance.D.BattleService.WorldMap (
			true,
			()=> { // success
				UISceneManager.StopIndicator ();
				this.pinCtrl.RefreshRevival (() =>
				{
					this.buttonCloseOverride = preCallback;
				});
				UISceneManager.Instance.ResourcesUI.RefreshLabels ();
			},
			()=>
			{ // Fail
				UISceneManager.StopIndicator ();
				UICommonDialog.Show (Model.Instance.D.UIDicMapping.Get("BATTLE_RIVAL_CHANGE_INFO_NOT_FIND"),
					UICommonDialog.ButtonType.Positive, _ => this.buttonCloseOverride = preCallback, true);
			}
		);
	}
	/// <summary>
	/// Normal mode resets the list, hides the map and chronicle button and pops back to the root
	/// screen. Both battle modes change to the Home scene.
	/// </summary>
	void SceneMove ()
	{
		if (this.isLock) return;
		
		switch (mode) {
		case Mode.Normal :
			listCtrl.ResetWorldMapList();
			
			this.mapCtrl.gameObject.SetActive (false);
			
			this.chronicleButton.gameObject.SetActive(false);
			
			UISceneManager.Instance.RemoveUntilRoot(true);
			break;
		case Mode.BattleScene :
		case Mode.BattleResult :
			Game.Instance.ChangeScene (SceneName.Home);
			break;
		}
	}
	
	/// <summary>
	/// Status priority is tutorial, then dominance, then unlocked, then locked. For example, a
	/// player in the async tutorial while dominance is open gets TutorialAsync.
	/// </summary>
	public static void Show (Mode mode = Mode.Normal)
	{
		var comm = new PreloadCommand ();
		UISceneManager.Instance.ProcessLoadingIndicatorCommand (comm, ()=>
		{
			UISceneManager.Instance.AddScreen("Prefabs/WorldMap/WorldMapScreen", Daughters.CategoryEnum.PreBattle, (go =>
			{
				var comp = go.GetComponent<WorldMapScreen>();
				comp.EfLoader = comm.EfLoader;
				comp.mode = mode;
				if (comp.mode == Mode.BattleScene) {
					comp.isUnloadBank = true;
				}
				var battleService = Model.Instance.D.BattleService;
				var dominanceService = Model.Instance.D.DominanceService;
				if (battleService.IsAsyncBattleTutorial) {
					comp.screenStatus = ScreenStatus.TutorialAsync;
				} else if (dominanceService.CanJoinDominance && dominanceService.IsOpen) {
					comp.screenStatus = ScreenStatus.Dominance;
				} else if (battleService.CanAsyncBattle) {
					comp.screenStatus = ScreenStatus.UnlockAsync;
				} else {
					comp.screenStatus = ScreenStatus.LockAsync;
				}
			}));
		}, true);
	}
	
	/// <summary>
	/// Counts outstanding work: required is raised before each request, and each completion
	/// callback raises done. isDone also waits for the effect loader.
	/// </summary>
	class PreloadCommand : ILoadingIndicatorCommand {
		public UIEffectLoader EfLoader { get; private set; }
		int required = 0;
		int done = 0;
		
		public bool isDone {
			get {
				return required == done && EfLoader != null && EfLoader.IsLoaded;
			}
		}
		public void Process ()
		{
			// スポーンとプリロードチェック実行
			if (!ResourceManager.ReserveIfContains ("Prefabs/WorldMap/WorldMapMap")) {
				++required;
				ResourceManager.AddLoadRequest ("Prefabs/WorldMap/WorldMapMap", PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange, LoadComplete);
			}
			if (!ResourceManager.ReserveIfContains ("Prefabs/WorldMap/WorldMapListCell")) {
				++required;
				ResourceManager.AddLoadRequest ("Prefabs/WorldMap/WorldMapListCell", PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange, LoadComplete);
			}
			
			// Bundle names are de-duplicated. For example, three ground infos that map to two
			// bundles add 2 to required.
			IList<string> mapAssetBundles = new List<string>();
			IList<DataModel.ICampaignWorldMapInfo> groundInfos = Model.Instance.D.CampaignService.GetCampaignWorldMapInfoForSplice(Sisters.WorldMapGraphicType.ground);
			if (groundInfos.Count > 0)
			{
				foreach (DataModel.ICampaignWorldMapInfo info in groundInfos)
				{
					string mapAssetBundle = DMUtility.CampaignMapSpriteToAssetBundle(info.AssetPath);
					if (mapAssetBundles.Contains(mapAssetBundle))
					{
						continue;
					}
					mapAssetBundles.Add(mapAssetBundle);
				}
				required += mapAssetBundles.Count;
				ResourceManager.AddLoadRequest<GameObject>(mapAssetBundles, PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, LoadComplete);
			}
			
			if (!ResourceManager.ReserveIfContains ("Prefabs/Atlas/ui-WorldMapLayAtlas")) {
				++required;
				ResourceManager.AddLoadRequest<GameObject>("Prefabs/Atlas/ui-WorldMapLayAtlas", PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange, LoadComplete);
			}
			if (!ResourceManager.ReserveIfContains ("Prefabs/WorldMap/WorldMapLayer")) {
				++required;
				ResourceManager.AddLoadRequest("Prefabs/WorldMap/WorldMapLayer", PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange, LoadComplete);
			}
			if (!ResourceManager.ReserveIfContains ("Prefabs/WorldMap/WorldMapBase")) {
				++required;
				ResourceManager.AddLoadRequest("Prefabs/WorldMap/WorldMapBase", PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange, LoadComplete);
			}
			if (!ResourceManager.ReserveIfContains ("Prefabs/WorldMap/WorldMapScenarioPin")) {
				++required;
				ResourceManager.AddLoadRequest("Prefabs/WorldMap/WorldMapScenarioPin", PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange, LoadComplete);
			}
			if (!ResourceManager.ReserveIfContains ("Prefabs/WorldMap/WorldMapCategoryPin")) {
				++required;
				ResourceManager.AddLoadRequest("Prefabs/WorldMap/WorldMapCategoryPin", PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange, LoadComplete);
			}
			if (!ResourceManager.ReserveIfContains ("Prefabs/WorldMap/WorldMapOpponent")) {
				++required;
				ResourceManager.AddLoadRequest("Prefabs/WorldMap/WorldMapOpponent", PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange, LoadComplete);
			}
			if (!ResourceManager.ReserveIfContains ("Prefabs/WorldMap/WorldMapTreasure")) {
				++required;
				ResourceManager.AddLoadRequest("Prefabs/WorldMap/WorldMapTreasure", PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange, LoadComplete);
			}
			if (!ResourceManager.ReserveIfContains ("Prefabs/WorldMap/WorldMapRevivalChangeComfirm")) {
				++required;
				ResourceManager.AddLoadRequest("Prefabs/WorldMap/WorldMapRevivalChangeComfirm", PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange, LoadComplete);
			}
			if (!ResourceManager.ReserveIfContains (MapPath))
			{
				++required;
				ResourceManager.AddLoadRequest<Texture2D>(MapPath, PriorityEnum.Asynchronous, LifeTimeEnum.Short, LoadComplete);
			}
			// クリア演出(新マップオープン演出)表示リソースロード
			++required;
			Model.Instance.D.BattleService.WorldMap
			(false, () =>
			{
				// マップデータを取得してグローバルなデータに基づいてリソースロードを行う
				if (Model.Instance.D.CampaignService.IsShowOpenEffectCampaignCategory())
				{
					if (!ResourceManager.ReserveIfContains ("Effects.unity3d|Effects/WorldMap/wmap002/wmap002")) {
						++required;
						ResourceManager.AddLoadRequest ("Effects.unity3d|Effects/WorldMap/wmap002/wmap002", PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange, LoadComplete);
					}
					if (!ResourceManager.ReserveIfContains ("ui-bg-category-clear.unity3d|ui-bg-category-clear")) {
						++required;
						ResourceManager.AddLoadRequest<Texture2D>("ui-bg-category-clear.unity3d|ui-bg-category-clear", PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange, LoadComplete);
					}
				}
				// Joined with the bundle separator, the same form as the fog paths below.
				string backgroundAssetBundleName = "worldmap-area000.unity3d" + Daughters.Constants.separatorAssetBundle + "worldmap-area000";
				++required;
				ResourceManager.AddLoadRequest(backgroundAssetBundleName, PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange, LoadComplete);
				foreach (ICampaignCategory category in Model.Instance.D.CampaignService.CampaignCategories)
				{
					string fogAssetBundlePathName = category.FogAssetBundle + ".unity3d" + Daughters.Constants.separatorAssetBundle + category.FogAssetBundle;
					++required;
					ResourceManager.AddLoadRequest(fogAssetBundlePathName, PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange, LoadComplete);
				}
				IBuilding storage = null;
				// Stops at the first building whose category is pool_resource (the storehouse). Its class, age and
				// civilization choose the atlas that is preloaded.
				foreach (int id in Model.Instance.D.City.GetBuildingIds()) {
					storage = Model.Instance.D.City.GetBuilding (id);
					if (storage.BuildingCategory == Sisters.BuildingCategory.pool_resource) {
						break;
					}
				}
				// If no building matches, storage is the last building visited.
				string assetbundleName = DMUtility.GetBuildingAssetBundleName(storage.BuildingClassId,
				                                                              storage.CivilizationAge,
				                                                              storage.CivilizationId);
				string atlasName = DMUtility.GetBuildingAtlasName (storage.BuildingClassId,
				                                                   storage.CivilizationAge,
				                                                   storage.CivilizationId);
				string path = DMUtility.AssetBundlePathOf(assetbundleName, atlasName);
				if (!ResourceManager.ReserveIfContains (path)) {
					++required;
					ResourceManager.AddLoadRequest<GameObject> (path, PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange, LoadComplete);
				}
				var chro = Model.Instance.D.ChronicleService.Chronicle;
				if (chro != null) {
					++required;
					LoadTextureHelper.Load(DMUtility.AssetBundlePathOf("ui-event.unity3d", chro.ButtonGrapchic), () => {++done;});
				}
				// チュートリアル素材
				var dominanceService = Model.Instance.D.DominanceService;
				// One count for whichever tutorial preload runs. The dominance branch adds a
				// second count for its effect preload.
				++required;
				if (Model.Instance.D.TutorialService.IsNotClearBattle)
				{
					EasyTutorialUI.PreloadBattle(()=> ++done);
				}
				else if (dominanceService.IsShowStartEffect)
				{
					var tutorialId = dominanceService.Dominance.EventEasyTutorialId;
					EasyTutorialUI.PreloadEvent(tutorialId, ()=> ++done);
					++required;
					DominanceEffectUI.Preload(dominanceService.Dominance, ()=> ++done);
				}
				else
				{
					EasyTutorialUI.PreloadWorldMap (()=> ++done);
				}
				// Called after every required increment in this callback, so isDone cannot become
				// true partway through it.
				LoadComplete(null, null);
			},
			() =>
			{
			});
			if (!ResourceManager.ReserveIfContains ("ui-bg-smoke.unity3d|ui-bg-smoke"))
			{
				++required;
				ResourceManager.AddLoadRequest<Texture2D>("ui-bg-smoke.unity3d|ui-bg-smoke", PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, LoadComplete);
			}
			// The loader is assigned in the callback, and isDone also checks that it is non-null
			// and loaded.
			EffectManager.Instance.Load(EfPaths, Daughters.CategoryEnum.PreBattle, loader => this.EfLoader = loader);
			++required;
			LoadThumbnailHelper.Load (()=> ++done, false, false);
		}
		void LoadComplete (Type t, string n)
		{
			++done;
		}
	}
	
	/// <summary>
	/// Returns pinCtrl then mapCtrl. Before Initialize has run, both entries are null.
	/// </summary>
	public object GetGuideTarget() {
		return new object[]{ pinCtrl, mapCtrl };
	}
}
