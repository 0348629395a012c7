/*
 * A single home-screen HUD that the static Create, Show and Hide calls spawn under the NGUI root,
 * reveal and return to the resource cache, with the static ui, isShow and Instance fields as
 * shared state. Show slides the elements in animObjList between recorded hidden and shown
 * positions with an iTween value tween and refreshes arena, soldier, building and event-icon
 * state. Buttons are forced off during a tween and their saved flags are restored from
 * isAnimEnableds when it completes. The battle button's slot in that array is also used by a timed
 * deferral in Update, which keeps it off while another full screen is on top and for MaxDeferTime
 * after returning. When soldiers are charged for battle, glow effects are started on the battle
 * and arena buttons animTime after the check, so they appear once the slide-in has finished.
 */
using System;
using UnityEngine;
using Sisters;
using Daughters;
using System.Collections;
using System.Collections.Generic;
using DataModel;

public class HomeTopUI : MonoBehaviour {
	/// <summary>
	/// Seconds that Update lets deferTimer run, after returning to the root screen or a dialog,
	/// before it re-enables the deferred battle button.
	/// </summary>
	private const		 float		MaxDeferTime		 =   1f;

	/// <summary>
	/// Local offset at which the glow effects are spawned inside their button's transform.
	/// </summary>
	static private readonly Vector3		battleEnableEffectPos	= new Vector3( 0f, -2f, 0f );

	/// <summary>
	/// Spawned prefab root, static so the static entry points can reach it; Hide resets it to null,
	/// and OnEnable throws when it is already set.
	/// </summary>
	static private GameObject	ui						 =	null;
	/// <summary>
	/// Set true by Show and by PlayAnim(false), and false by PlayAnim(true), Create and Hide; it
	/// gates Show re-entry, SpawnBuildList and both glow-effect paths.
	/// </summary>
	static private bool			isShow					 =	false;

	[SerializeField]
	private float animTime =   0.2f;

	[SerializeField]
	private UIButtonAOE battleButton;

	[SerializeField]
	private UISprite battleButtonBg;

	[SerializeField]
	private UILabel efBattleLabel;

	[SerializeField]
	private GameObject battleRobButton;

	[SerializeField]
	private UILabel battleRobLabel;

	[SerializeField]
	private UIDoubleSprite battleRobHeroThumb;

	[SerializeField]
	private UIButtonAOE arenaMatchingButton;

	[SerializeField]
	private UILabel arenaMatchingInfoLabel;

	[SerializeField]
	private UILabel efArenaLabel;

	[SerializeField]
	private UIButtonAOE arenaInfoButton;

	[SerializeField]
	private UIButtonAOE buildingButton;

	[SerializeField]
	private UIButtonAOE objectiveButton;

	[SerializeField]
	private UIButtonAOE guideObjectiveButton;

	[SerializeField]
	private UIButtonAOE deckButton;

	[SerializeField]
	private UIButtonAOE secretBoxButton;

	[SerializeField]
	private GameObject secretBoxEventIcon;

	[SerializeField]
	private GameObject secretBoxPlayableIcon;

	[SerializeField]
	private GameObject compositionEventIcon;

	[SerializeField]
	private GameObject technologyUnlockableIcon;

	[SerializeField]
	private GameObject chatButton;

	/// <summary>
	/// Elements that PlayAnim slides. Each index must line up with moves, and each element needs a
	/// UIWidget because the tween callbacks set its alpha without a null check.
	/// </summary>
	[SerializeField]
	private GameObject[] animObjList;

	[SerializeField]
	private GameObject newBuildingIcon;

	[SerializeField]
	private GameObject eventBuildingIcon;

	[SerializeField]
	private GameObject eventBattleIcon;

	[SerializeField]
	private GameObject eventArenaIcon;

	[SerializeField]
	private GameObject eventBattleRobIcon;

	[SerializeField]
	private GameObject tutorialBadgeBattle;

	[SerializeField]
	private GameObject tutorialBadgeObjective;

	[SerializeField]
	private GameObject tutorialBadgeRanking;

	[SerializeField]
	private GameObject tutorialBadgeEnchant;

	/// <summary>
	/// Per-element offset from the hidden to the shown position; Awake reads it by the same index
	/// as animObjList, so it needs at least as many entries.
	/// </summary>
	[SerializeField]
	private Vector3[]	moves;
	/// <summary>
	/// Positions recorded in Awake, so the prefab's own layout is treated as the hidden state;
	/// showIns is that position plus moves.
	/// </summary>
	private Vector3[]	hideOuts;
	private Vector3[]	showIns;

	/// <summary>
	/// True from PlayAnim until a tween completion callback runs; while it is set, the buttons are
	/// currently forced off by the earlier PlayAnim call.
	/// </summary>
	private bool		isAnimLock;
	/// <summary>
	/// Saved enabled flags of the animObjList buttons. The entry at battleButtonIndex is also
	/// written and read by DisableButtonWithDefer and RestoreDeferredButton.
	/// </summary>
	private bool[]		isAnimEnableds;

	[SerializeField]
	private UIProgressBar progressSoldierNum;
	[SerializeField]
	private UILabel labelSoldierNum;

	[SerializeField]
	private UISmartGrid gridBuidableNum;
	[SerializeField]
	private UILabel labelBuidableNum;

	[SerializeField]
	private Transform naviTextArea;

	[SerializeField]
	private GuideObjectiveEffect guideObjective;

	/// <summary>
	/// Navi log spawned lazily by SetNaviTextDisp; Hide unspawns it and sets it to null, so the
	/// next display spawns a fresh one.
	/// </summary>
	private UILogDisplay	naviText;
	private Vector3			naviOrigPos;
	private Vector3			naviHiddenPos;
	private UIWidget		naviWidget;

	private EffectBase		battleEnableEffect;
	private EffectBase		arenaEnableEffect;

	/// <summary>
	/// Local x values of the rob button's slide: it starts at 90 and ends at -80.
	/// </summary>
	private readonly float battleRobButtonPositionFrom =  90;
	private readonly float battleRobButtonPositionTo   = -80;

	private Transform battleRobButtonTransform;

	/// <summary>
	/// Time counted since the deferral became eligible for release; Update resets it to 0 on every
	/// frame that another screen still covers the root.
	/// </summary>
	private float deferTimer;
	private bool isDeferred;

	/// <summary>
	/// Index of battleButton within animObjList, or -1 when it is not in the list; in that case the
	/// deferral only tracks the timer and never touches the button.
	/// </summary>
	private int battleButtonIndex;


	/// <summary>BuildingListButton を取得します.</summary>
	public UIButtonAOE BuildingListButton {
		get { return buildingButton; }
	}

	/// <summary>ObjectiveButton を取得します.</summary>
	public UIButtonAOE ObjectiveListButton{
		get{ return objectiveButton; }
	}
	/// <summary>GuideObjectiveButton を取得します.</summary>
	public UIButtonAOE GuideObjectiveButton {
		get { return guideObjectiveButton; }
	}

	/// <summary>DeckButton を取得します.</summary>
	public UIButtonAOE DeckButton {
		get { return deckButton; }
	}

	/// <summary>StartBattleButton を取得します.</summary>
	public UIButtonAOE BattleButton {
		get { return battleButton; }
	}

	/// <summary>SecretBoxButton を取得します.</summary>
	public UIButtonAOE SecretBoxButton {
		get { return secretBoxButton; }
	}


	/// <summary>
	/// 唯一のインスタンスを取得します.
	/// </summary>
	static public HomeTopUI Instance { get; private set; }

	static public void Create() {
		// The bool cast uses Unity's object check, so a destroyed prefab counts as absent and a
		// new one is spawned.
		if( (bool)ui ) { return; }

		Transform parentTrans = NGUIToolsAOE.GetUIRoot().transform;
		ui = ResourceManager.Spawn("Prefabs/SceneHome/UI/HomeTopUI", parentTrans, CategoryEnum.Home, true);
		NGUIToolsAOE.SetUnifiedAnchorsToZero(ui.GetComponent<UIWidget>(), parentTrans);
		Instance = ui.GetComponent<HomeTopUI>();
		// A new instance starts hidden, so the following Show still runs the slide-in.
		isShow = false;
	}

	static public void Show() {
		if( ui == null ) {
			Create();
		}

		// Prevents replaying the slide and refresh when the HUD is already shown.
		if( isShow ) { return; }

		HomeTopUI homeUI = ui.GetComponent<HomeTopUI>();

		// 状態を戻す
		homeUI.PlayAnim(false);

		// アリーナ
		homeUI.SetArenaState();
		ArenaMatchLoading.ResetCheckState();

		// リソース数値更新
		homeUI.RefreshSoldierNum();
		homeUI.RefreshBuildableNum();

		// 秘密の箱
		homeUI.SetSecretBoxSpecialIcon();

		homeUI.SetCompositionSpecialIcon();

		homeUI.SetTechnologySpecialIcon();

		isShow = true;
	}

	static public void Hide() {
		// Unity's null check skips the cleanup for a destroyed prefab, but the statics below are
		// still cleared.
		if( ui ) {
			HomeTopUI homeUi = ui.GetComponent<HomeTopUI>();
			// ガイドUIのナビが表示されているとき
			if( homeUi.naviText != null ) {
				// ガイドUIをキャッシュに戻す.
				ResourceManager.Unspawn(homeUi.naviText.gameObject);
				homeUi.naviText = null;
			}

			// The effects are paused, not disposed, so their objects survive the unspawn.
			homeUi.PauseBattleButtonEffect();

			ResourceManager.Unspawn(ui);
		}

		ui = null;
		isShow = false;

		Instance = null;
	}



	/// <summary>
	/// 全ボタンを非活性にします.
	/// </summary>
	static public void ButtonAllDisable(){
		if( ui == null ){ return; }

		// Applies any earlier snapshot first; otherwise a second call would record the
		// already-disabled states, and a later restore could not bring the real ones back. It also
		// releases the deferred battle button, so that button is recorded with its real flag.
		RestoreStock();

		// The true argument includes buttons on inactive children, so those are disabled and
		// restored too.
		UIButtonAOE[] buttons = ui.GetComponentsInChildren<UIButtonAOE>(true);
		stockIsEnables = new Dictionary<UIButtonAOE, bool>(buttons.Length);
		for(int i = 0, max = buttons.Length; i < max; i++) {
			stockIsEnables.Add(buttons[i], buttons[i].isEnabled);
			buttons[i].isEnabled = false;
		}
	}

	/// <summary>
	/// Snapshot of each button's enabled flag, taken by ButtonAllDisable; null means there is
	/// nothing to restore.
	/// </summary>
	static private IDictionary<UIButtonAOE, bool> stockIsEnables = null;
	static public void RestoreStock(){
		if( Instance != null ) {
			Instance.RestoreDeferredButton();
		}

		if( stockIsEnables == null ){ return; }

		// Writes every recorded flag back, then drops the snapshot so a repeated call does
		// nothing.
		foreach( KeyValuePair<UIButtonAOE, bool> kv in stockIsEnables ) {
			kv.Key.isEnabled = kv.Value;
		}
		stockIsEnables = null;
	}



	void Awake() {

		int count = animObjList.Length;
		hideOuts = new Vector3[count];
		showIns = new Vector3[count];
		isAnimEnableds = new bool[count];

		isAnimLock = false;

		battleButtonIndex = -1;
		for( int i = 0; i < count; i++ ) {
			// Records hidden and shown positions. Only the first element whose UIButtonAOE equals
			// battleButton sets battleButtonIndex.
			hideOuts[i] = animObjList[i].transform.localPosition;
			showIns[i] = animObjList[i].transform.localPosition + moves[i];

			if( battleButtonIndex == -1 ) {
				UIButtonAOE button = animObjList[i].GetComponent<UIButtonAOE>();
				if( button == battleButton ) {
					battleButtonIndex = i;
				}
			}
		}

		// Soldier production refreshes the gauge; OnDestroy removes this handler.
		Model.Instance.DObserver.OnProduceSoldier += this.OnProduceSoldier;
	}

	void OnEnable() {
		if( ui != null ) {
			throw new UnityException("more than one HomeTopUI");
		}
		// The badge refresh reads Model.Instance, so it is skipped when there is none;
		// RefreshBuildableNum below has no such check.
		if( Model.Instance != null ) {
			UpdateShowStateIconBadge();
		}
		RefreshBuildableNum();
	}

	void OnDisable() {
		// Snaps each element back to its recorded hidden position, so the next PlayAnim(false)
		// starts from hideOuts.
		if( animObjList != null ) {
			GameObject animObj = null;
			for( int i = 0; i < animObjList.Length; i++ ) {
				animObj = animObjList[i];
				if( animObj == null || i >= hideOuts.Length ) { continue; }

				animObj.transform.localPosition = hideOuts[i];
			}
		}
		// A deferral must not outlive the component, or the battle button would stay disabled.
		if( isDeferred ) {
			RestoreDeferredButton();
		}
	}

	void Update() {
		// While a non-dialog screen other than root is current, the first frame disables the
		// battle button and later frames keep resetting the timer. Once root or a dialog is
		// current again, the timer counts up. For example, with frames of 0.25 s, the button is
		// restored on the fifth frame after the screen closes.
		if( UISceneManager.Instance.Current != UISceneManager.Instance.Root &&
			!UISceneManager.Instance.Current.isDialog ) {
			if( !isDeferred ) {
				DisableButtonWithDefer();
			} else {
				deferTimer = 0f;
			}
			return;
		}

		if( !isDeferred ) { return; }

		if( deferTimer < MaxDeferTime ) {
			deferTimer += Time.deltaTime;
		} else {
			RestoreDeferredButton();
		}
	}

	void LateUpdate(){
		// Rewrites the rob countdown every frame while an encounter is active.
		if ( Model.Instance.D.BattleRobService.IsBattleRobEncounter ) {
			int remainedSeconds = Model.Instance.D.BattleRobService.RemainingTime();
			battleRobLabel.text =  TimeFormat.RemainTime(remainedSeconds);
		}
	}

	void OnApplicationPause(bool pauseStatus){
		// Only a return from pause (pauseStatus false) adds the refreshes to Model's OnResume
		// event; OnDestroy removes them.
		if( pauseStatus ) {
			return;
		}
		Model.Instance.OnResume += RefreshSoldierNum;
		Model.Instance.OnResume += RefreshBuildableNum;
	}

	void OnDestroy() {
		Instance = null;

		// These checks keep a teardown, in which the model is already gone, from touching missing
		// objects.
		if( Model.Instance == null ) { return; }
		Model.Instance.OnResume -= RefreshSoldierNum;
		Model.Instance.OnResume -= RefreshBuildableNum;

		if( Model.Instance.DObserver == null ) { return; }
		Model.Instance.DObserver.OnProduceSoldier -= this.OnProduceSoldier;
	}

	private void OnProduceSoldier(int buildId) {
		this.RefreshSoldierNum();
	}

	/// <summary>
	/// 兵数上限の更新
	/// </summary>
	public void RefreshSoldierNum() {
		if( Model.Instance == null || Model.Instance.D == null ) { return; }

		var city = Model.Instance.D.City;
		int max_soldier_num = city.SoldierCapacity;
		int cur_soldier_num = city.SoldierCount;

		labelSoldierNum.text = string.Format("{0} / {1}", cur_soldier_num, max_soldier_num);

		// The fill fraction is clamped. For example, 0 of 0 gives 0, 60 of 50 gives 1 and 30 of
		// 120 gives 0.25; a capacity of 0 with 5 soldiers falls to the second branch and gives 1.
		if( max_soldier_num <= 0 && cur_soldier_num <= 0 ) {
			progressSoldierNum.value = 0;
		} else if( max_soldier_num <= cur_soldier_num ) {
			progressSoldierNum.value =   1;
		} else {
			progressSoldierNum.value = ( ( float )cur_soldier_num / ( float )max_soldier_num );
		}

		// 兵数を足した時に攻撃可能であれば、光らせる
		if( isShow && Model.Instance.TutorialModel.IsTutorialFinish ) {
			CheckBattleReady();
		}
	}

	/// <summary>
	/// 建設可能数を更新
	/// </summary>
	public void RefreshBuildableNum() {
		var city = Model.Instance.D.City;
		// Shows the current building count over SameTimeBuildNum; the grid is then laid out again
		// for the new label text.
		labelBuidableNum.text = string.Format("{0} / {1}", city.BuildingNum, city.SameTimeBuildNum);
		gridBuidableNum.Reposition();
	}

	/// <summary>
	/// ユニットリストボタンコールバック
	/// </summary>
	public void OnUnitListClick() {
		// Closes the build menu when it is the current screen before opening the list; the click
		// handlers below follow the same pattern.
		if ( Utility.IsCurrentScreen<HomeBuildMenuUI>() ) {
			UISceneManager.Instance.RemoveScreen( false );
		}

		HomeHorizontalListUI.ShowOwnerSoldierList();
	}

	/// <summary>
	/// 建物リスト表示
	/// </summary>
	static public void SpawnBuildList() {
		// Does nothing while the HUD is hidden.
		if( !isShow ) { return; }

		if ( Utility.IsCurrentScreen<HomeBuildMenuUI>() ) {
			UISceneManager.Instance.RemoveScreen( false );
		}

		HomeHorizontalListUI.ShowBuildingList(false);
	}

	/// <summary>
	/// UI表示/非表示アニメーション制御
	/// </summary>
	/// <param name="reverse">false:表示 true:非表示</param>
	public void PlayAnim(bool reverse = false) {
		// iTween drives the value from 0 to 1 in both directions and calls the named methods on
		// this GameObject. The direction is chosen by which update and completion callbacks are
		// used.
		Hashtable param = new Hashtable();
		param["from"] = 0f;
		param["to"] = 1f;
		param["time"] = animTime;

		if ( !reverse ) {
			param["onupdate"] = "UpdatePosition";
			param["oncomplete"] = "OnTweenCompleted";
			ShowGuideObjective();
		} else {
			param["onupdate"] = "UpdatePositionRev";
			param["oncomplete"] = "OnTweenCompletedRev";
			HideGuideObjective();
		}
		iTween.ValueTo(gameObject, param);

		// isShow changes as soon as the tween starts, not when it completes.
		isShow = !reverse;

		// Releases any pending deferral first, so the loop below records the battle button's real
		// flag rather than a forced false.
		if( isDeferred ) {
			RestoreDeferredButton();
		}

		// 一時的に非活性化
		for( int i = 0, count = animObjList.Length; i < count; i++ ) {
			UIButtonAOE button = animObjList[i].GetComponent<UIButtonAOE>();

			if( button != null ) {
				// When a previous tween has not completed, its saved flags are put back before
				// being saved again; otherwise false would be recorded and the buttons would stay
				// off after completion.
				if ( isAnimLock ) {
					button.isEnabled = isAnimEnableds[i];
				}
				isAnimEnableds[i] = button.isEnabled;
				button.isEnabled = false;
			}
		}
		// Starts a deferral that keeps the battle button off until Update releases it, because
		// OnTweenCompleted skips that button.
		isDeferred = true;
		deferTimer = 0f;

		// The rob button appears at once only when showing and both the rob service's availability
		// check and the encounter are true; otherwise it is hidden.
		if( isShow && Model.Instance.D.BattleRobService.CanBattleRob() && Model.Instance.D.BattleRobService.IsBattleRobEncounter ) {
			SetBattleRobIcon();
			ShowBattleRobButton( true );
		} else {
			HideBattleRobButton();
		}

		isAnimLock = true;
	}

	/// <summary>
	/// 位置更新コールバック
	/// </summary>
	/// <param name="value">移動の割合</param>
	private void UpdatePosition(float value) {
		// 1フレーム分の誤差出たので這いずり引き摺りながら計算
		for( int i = 0, count = animObjList.Length; i < count; i++ ) {
			Transform tf = animObjList[i].transform;
			// For example, a hidden position of (0,-100,0), a move of (0,120,0) and a value of 0.5
			// give (0,-40,0).
			tf.localPosition = hideOuts[i] + (value * moves[i]);
			tf.GetComponent<UIWidget>().alpha = value;
		}
	}

	/// <summary>
	/// 位置更新コールバック
	/// </summary>
	/// <param name="value">移動の割合(反転)</param>
	private void UpdatePositionRev(float value) {
		// 1フレーム分の誤差出たので這いずり引き摺りながら計算
		for( int i = 0, count = animObjList.Length; i < count; i++ ) {
			Transform tf = animObjList[i].transform;
			// Moves back from the shown position; alpha follows value here as well.
			tf.localPosition = showIns[i] - (value * moves[i]);
			tf.GetComponent<UIWidget>().alpha = value;
		}
	}

	/// <summary>
	/// 移動完了時にコールされるコールバック
	/// </summary>
	private void OnTweenCompleted() {
		for( int i = 0, count = animObjList.Length; i < count; i++ ) {
			Transform tf = animObjList[i].transform;
			// Snaps to the exact end position and full alpha, whatever the last update value was.
			tf.localPosition = showIns[i];
			tf.GetComponent<UIWidget>().alpha = 1;

			// 有効化
			UIButtonAOE button = animObjList[i].GetComponent<UIButtonAOE>();
			// The battle button is left to RestoreDeferredButton, which releases it when the
			// deferral timer elapses.
			if( button != null && button != battleButton ) {
				button.isEnabled = isAnimEnableds[i];
			}
		}
		isAnimLock = false;
	}

	/// <summary>
	/// 移動完了時にコールされるコールバック(反転方向の移動)
	/// </summary>
	private void OnTweenCompletedRev() {
		// 有効化
		for( int i = 0, count = animObjList.Length; i < count; i++ ) {
			UIButtonAOE button = animObjList[i].GetComponent<UIButtonAOE>();
			if( button != null ) {
				// After the reverse tween, every saved flag is restored, the battle button
				// included.
				button.isEnabled = isAnimEnableds[i];
			}
		}
		isAnimLock = false;
	}

	/// <summary>
	/// 全ボタンを一旦非活性にします
	/// </summary>
	private void DisableButtonWithDefer(){

		// An active deferral is not saved again, so its slot is not overwritten with the forced
		// false.
		if( isDeferred ){  return; }

		isDeferred = true;
		deferTimer = 0f;

		if( battleButtonIndex < 0 ) { return; }

		// アニメーションと同じコンポーネントの有効フラグを利用して切り替えているのでここで値を保存しておく
		isAnimEnableds[battleButtonIndex] = battleButton.isEnabled;
		battleButton.isEnabled = false;
	}

	/// <summary>
	/// 退避させているボタンの有効フラグを戻します
	/// </summary>
	private void RestoreDeferredButton(){

		// Without an active deferral there is no saved flag that belongs to it, so nothing is
		// applied.
		if( !isDeferred ){ return; }

		isDeferred = false;
		deferTimer = 0f;

		if( battleButtonIndex < 0 ) { return; }

		battleButton.isEnabled = isAnimEnableds[battleButtonIndex];
	}

	// サークル表示.
	public void ShowGuideObjective(){
		// While an unachieved guide objective exists, the navi text is hidden and the circle is
		// shown; otherwise the navi is shown and the circle is left unchanged.
		if( Model.Instance.D.ObjectiveService.HasUnachievedGuide() ) {
			// navi.
			SetNaviTextDisp(false);
			// circle.
			guideObjective.Show();
		} else {
			// navi.
			SetNaviTextDisp(true);
		}
	}

	// サークル非表示.
	public void HideGuideObjective(){
		guideObjective.Hide();
	}

	/// <summary>
	/// ナビのテキストを設定する
	/// </summary>
	public void SetNavitext(string text) {
		// Ignored until the navi has been spawned and while it is inactive.
		if( naviText != null && naviText.gameObject.activeSelf ) {
			naviText.SetText(text, null);
		}
	}

	/// <summary>
	/// ナビを表示する
	/// 非表示の場合はキャッシュから生成する
	/// </summary>
	///<param name="isShow">表示フラグ true:表示 false:非表示</param>
	private void SetNaviTextDisp (bool isShow) {
		if( isShow ) {
			if( naviText == null ) {
				// The first display spawns the navi under naviTextArea and records its resting
				// position and a hidden position raised by the resources bar height. Later calls
				// only reactivate it.
				naviText = ResourceManager.Spawn("Prefabs/SceneBattle/UI/UILogDisplay", naviTextArea, CategoryEnum.Home, true).GetComponent<UILogDisplay>();
				naviWidget = naviText.GetComponent<UIWidget>();
				NGUIToolsAOE.SetUnifiedAnchorsToZero(naviWidget, naviTextArea);

				naviOrigPos = naviWidget.transform.localPosition;
				naviHiddenPos = naviWidget.transform.localPosition;
				naviHiddenPos.y += UISceneManager.Instance.ResourcesUI.Height;
			} else {
				naviText.gameObject.SetActive(true);
			}
		} else {
			if( naviText != null ) {
				naviText.gameObject.SetActive(false);
			}
		}
	}

	public void NaviAnimation(bool isShow) {
		if( naviWidget == null ) { return; }
		// The anchor is removed so that anchoring does not override the tweened position.
		NGUIToolsAOE.RemoveAnchor(naviWidget);

		// Jumps to one recorded position and tweens to the other over the resources bar's
		// apparition duration.
		if( isShow ) {
			naviWidget.transform.localPosition = naviHiddenPos;
			naviWidget.transform.localPositionTo(UISceneManager.Instance.ResourcesUI.DurationApparition, naviOrigPos);
		} else {
			naviWidget.transform.localPosition = naviOrigPos;
			naviWidget.transform.localPositionTo(UISceneManager.Instance.ResourcesUI.DurationApparition, naviHiddenPos);
		}
	}


	public void SetBattleRobIcon() {
		// 情報取得
		OtherPerson otherPerson = Model.Instance.D.BattleRobService.GetOtherPerson();
		string portraitFilename= otherPerson.IconGraphic;

		// Gives this widget its own copy of the material before changing the second atlas; each
		// call makes a new copy.
		battleRobHeroThumb.material = Instantiate( battleRobHeroThumb.material );
		battleRobHeroThumb.atlasB		= LoadThumbnailHelper.Get(portraitFilename, CategoryEnum.Home);
		battleRobHeroThumb.spriteNameB	= portraitFilename;
	}

	public void ShowBattleRobButton(bool immediate = false) {
		battleRobButton.SetActive( true );

		// The transform is cached on first use because MoveBattleRobButton reads it.
		if ( battleRobButtonTransform == null ) {
			battleRobButtonTransform = battleRobButton.transform;
		}

		if ( immediate ) {
			Vector3 pos = battleRobButtonTransform.localPosition;
			pos.x = battleRobButtonPositionTo;
			battleRobButtonTransform.localPosition = pos;
		} else {
			MoveBattleRobButton();
		}

		//イベントアイコンの表示非表示を切り替える
		ResourceNotConsumeEvent resourceNotConsumeEvent = Model.Instance.D.BattleService.GetResourceNotConsumeEvent(false);
		// The event icon is shown for All or Async resource events.
		bool isEventBattleRobIcon = resourceNotConsumeEvent != null && (resourceNotConsumeEvent.EventType == ResourceNotConsumeEventType.All || resourceNotConsumeEvent.EventType == ResourceNotConsumeEventType.Async);
		eventBattleRobIcon.SetActive( isEventBattleRobIcon );
	}

	public void HideBattleRobButton() {
		battleRobButton.SetActive( false );
	}

	public void SetSecretBoxSpecialIcon() {
		secretBoxEventIcon.SetActive( Model.Instance.D.SecretBoxService.ExistsSpecialSecretBox() );
		secretBoxPlayableIcon.SetActive( Model.Instance.D.SecretBoxService.ExistsPlayableSecretBox() );
	}

	public void SetCompositionSpecialIcon() {
		bool isTutorial = Model.Instance.D.TutorialService.IsNotClearEnchant;
		// The event icon stays hidden while the enchant tutorial is not cleared.
		compositionEventIcon.SetActive( !isTutorial && Model.Instance.D.DeckService.IsEventOpen );
	}

	public void SetTechnologySpecialIcon() {
		technologyUnlockableIcon.SetActive( Model.Instance.D.City.TechnologyTree.HasAnyUnlockableTechnology() );
	}

	public void SetArenaState() {
		IArenaBattleService s = Model.Instance.D.ArenaBattleService;

		// When the arena cannot be joined, the matching button is dimmed, the default label is
		// shown and its glow is removed. The info button is dimmed only when sync battle cannot be
		// joined or either service is not open.
		if( !s.CanJoinArenaBattle ) {
			arenaMatchingButton.SetBrightnessImmediate( false );

			if( !s.CanJoinSyncBattle || !s.IsOpenSyncBattle || !s.IsOpenArenaBattle ) {
				// アリーナを直接開けないあるいはレベルが足りてないとき
				arenaInfoButton.SetBrightnessImmediate( false );
			}
			
			arenaMatchingInfoLabel.text= DMUtility.GetDicMappedString("CITY_ARENA_MATCH");

			if( arenaEnableEffect != null ) {
				arenaEnableEffect.Dispose();
			}
			efArenaLabel.gameObject.SetActive( false );
			return;
		}

		arenaInfoButton.SetBrightnessImmediate( true );

		// Matching is dimmed during the arena summary time.
		arenaMatchingButton.SetBrightnessImmediate( !s.IsArenaSummaryTime );

		string key = "CITY_ARENA_MATCH";
		// The summary time takes priority. Otherwise rank_up and rank_down pick their own texts,
		// and any other battle type keeps the default key.
		if ( s.IsArenaSummaryTime ) {
			key = "CITY_ARENA_MATCH_AGGREGATE";
		} else {
			switch( s.ArenaInfo.ArenaBattleType ) {
			case ArenaBattleType.rank_up: key = "CITY_ARENA_MATCH_PROMOTE"; break;
			case ArenaBattleType.rank_down: key = "CITY_ARENA_MATCH_DEMOTE"; break;
			}
		}
		arenaMatchingInfoLabel.text= DMUtility.GetDicMappedString(key);

		// A dimmed matching button loses its glow; StartBattleButtonEffect also checks brightness
		// before creating one.
		if( !arenaMatchingButton.bright ) {
			if( arenaEnableEffect != null ) {
				arenaEnableEffect.Dispose();
			}
			efArenaLabel.gameObject.SetActive( false );
		}

		//イベントアイコンの表示非表示を切り替える
		ResourceNotConsumeEvent resourceNotConsumeEvent = Model.Instance.D.BattleService.GetResourceNotConsumeEvent(false);
		// The arena event icon is shown for All or Sync resource events.
		bool isEventArenaIcon = resourceNotConsumeEvent != null && (resourceNotConsumeEvent.EventType == ResourceNotConsumeEventType.All || resourceNotConsumeEvent.EventType == ResourceNotConsumeEventType.Sync);
		eventArenaIcon.SetActive( isEventArenaIcon );
	}

	public void OnClickObjectiveIcon() {
		if( Utility.IsCurrentScreen<HomeBuildMenuUI>() ) {
			UISceneManager.Instance.RemoveScreen( false );
		}

		ObjectiveList.Show( ObjectiveList.TabMode.Event , true);
	}

	public void OnClickInfoButton() {
		if( Utility.IsCurrentScreen<HomeBuildMenuUI>() ) {
			UISceneManager.Instance.RemoveScreen( false );
		}

		UISceneManager.Instance.AddScreen("Prefabs/Information/InformationTop",
		                                  CategoryEnum.Information,
		                                  delegate(GameObject go) {
			InformationTop topUI = go.GetComponent<InformationTop>();
			// The local information cache is cleared so the messages are fetched again from the
			// server.
			topUI.ClearLocalInformationCache(); // スキン情報反映のため、インフォメーションメッセージはサーバから再取得する
			topUI.Init(InformationTab.Type.Management);
		});
	}

	public void OnClickRewardButton() {
		if( Utility.IsCurrentScreen<HomeBuildMenuUI>() ) {
			UISceneManager.Instance.RemoveScreen( false );
		}

		RewardList.Show( true );
	}

	public void OnClickChatButton() {
		if( Utility.IsCurrentScreen<HomeBuildMenuUI>() ) {
			UISceneManager.Instance.RemoveScreen( false );
		}
		ChatTop.Show();
	}

	public void OnClickBattle() {
		if( Utility.IsCurrentScreen<HomeBuildMenuUI>() ) {
			UISceneManager.Instance.RemoveScreen( false );
		}

		WorldMapScreen.Show(WorldMapScreen.Mode.Normal);
	}

	public void OnClickSyncBattle() {
		// The checks run in this order: both services open, the current time inside the sync
		// battle window, and the player able to join. The first that fails shows its dialog and
		// stops.
		if( !Model.Instance.D.SyncBattleService.IsOpenSyncBattle ||
			!Model.Instance.D.ArenaBattleService.IsOpenArenaBattle ) {
			UICommonDialog.Show(
				DMUtility.GetDicMappedString( "ARENA_ERROR_DIALOG_NOT_PLAY_SERVICE_DES" ),
				UICommonDialog.ButtonStyle.Positive,
				DMUtility.GetDicMappedString( "ARENA_ERROR_DIALOG_NOT_PLAY_SERVICE_OK" ),
				null, true );
			return;
		}
		if( !Model.Instance.D.SyncBattleService.IsBetweenSyncBattleActiveTime ) {

			// The dialog text is filled with the configured start and end times, formatted as
			// hours and minutes.
			string message = string.Format( DMUtility.GetDicMappedString( "ARENA_ERROR_DIALOG_NOT_PLAY_TIME_DES" ),
				                            new LocalDateTime( Model.Instance.D.SyncBattleService.Config.event_start_at ).ToStringSpecifyFormat( "HH:mm" ),
				                            new LocalDateTime( Model.Instance.D.SyncBattleService.Config.event_end_at ).ToStringSpecifyFormat( "HH:mm" ) );

			UICommonDialog.Show(
				message,
				UICommonDialog.ButtonStyle.Positive,
				DMUtility.GetDicMappedString( "ARENA_ERROR_DIALOG_NOT_PLAY_TIME_OK" ),
				null, true );
			return;
		}

		if( !Model.Instance.D.ArenaBattleService.CanJoinSyncBattle ) {
			UICommonDialog.Show(
				DMUtility.GetDicMappedString( "CITY_ERROR_ARENA_BEFORE_OPEN_DES" ),
				UICommonDialog.ButtonStyle.Positive,
				DMUtility.GetDicMappedString( "CITY_ERROR_ARENA_BEFORE_OPEN_OK" ),
				null, true );
			return;
		}

		// Matching is started with a first delegate that removes the screens between the current
		// one and the root.
		ArenaMatchLoading.CheckAndStartMatching(
			delegate {
				UISceneManager.Instance.RemoveScreenBetweenRoot( false );
			}, null );
	}

	public void OnClickArenaInfo() {
		// The same service and join checks as the sync battle handler, without the time window.
		if( !Model.Instance.D.SyncBattleService.IsOpenSyncBattle ||
			!Model.Instance.D.ArenaBattleService.IsOpenArenaBattle ) {
			UICommonDialog.Show(
				DMUtility.GetDicMappedString( "ARENA_ERROR_DIALOG_NOT_PLAY_SERVICE_DES" ),
				UICommonDialog.ButtonStyle.Positive,
				DMUtility.GetDicMappedString( "ARENA_ERROR_DIALOG_NOT_PLAY_SERVICE_OK" ),
				null, true );
			return;
		}

		if( !Model.Instance.D.ArenaBattleService.CanJoinSyncBattle ) {
			UICommonDialog.Show(
				DMUtility.GetDicMappedString( "CITY_ERROR_ARENA_BEFORE_OPEN_DES" ),
				UICommonDialog.ButtonStyle.Positive,
				DMUtility.GetDicMappedString( "CITY_ERROR_ARENA_BEFORE_OPEN_OK" ),
				null, true );
			return;
		}

		ArenaInfoScreen.Show( null, null );
	}

	public void OnClickDeck() {
		DeckScreen.Show( new TransitionBottom(), DeckScreen.DeckScenarioType.Orgnize, null );
	}

	public void OnClickComposition() {
		HeroListScreen.ShowEnchantHeroList( new TransitionBottom() );
	}

	public void OnClickTechnology() {
		TechnologyTreeScreen.Show( new TransitionBottom() );
	}


	public void OnClickSecretBox() {
		SecretBoxScreen.Show();
	}

	/// <summary>
	/// 建物リスト表示
	/// </summary>
	public void OnClickBuild() {
		if( Utility.IsCurrentScreen<HomeBuildMenuUI>() ) {
			UISceneManager.Instance.RemoveScreen( false );
		}

		SpawnBuildList();
	}

	public void OnClickBattleRob() {
		BattlePreparationScreen.ShowRob();
	}

	public void CheckBattleReady() {
		// Effects are used only when the soldier charge status is BattleStart; any other status
		// disposes both.
		if( Model.Instance.D.BattleService.ChargeSoldierStatus == BattleAutoChargeLogicType.BattleStart ) {
			bool isAlreadyDisposedInBattle = battleEnableEffect == null || battleEnableEffect.IsAlreadyDispose;
			bool isAlreadyDisposedInArena = arenaEnableEffect == null || arenaEnableEffect.IsAlreadyDispose;

			// 非表示でエフェクトが無効のときはエフェクトを表示する
			if( isAlreadyDisposedInBattle || ( isAlreadyDisposedInArena && arenaMatchingButton.bright ) ) {
				ResetBattleButtonEffect();
				Invoke( "StartBattleButtonEffect", animTime );
			}
			// エフェクト存在中にアクセスされたときはすぐにリプレイをかける
			else {
				battleEnableEffect.Play( "bt009_anim_loop" );
				if( arenaMatchingButton.bright ) {
					// Reaching this line with the button bright means arenaEnableEffect is
					// non-null and not disposed.
					arenaEnableEffect.Play( "bt009_anim_loop" );
				}
			}
		} else {
			ResetBattleButtonEffect();
		}
	}

	private void StartBattleButtonEffect() {
		// The HUD may have been hidden during the Invoke delay; in that case nothing is spawned.
		if( isShow == false ) { return; }

		if( battleEnableEffect == null || battleEnableEffect.IsAlreadyDispose ) {
			// A disposed effect object is spawned again rather than recreated; a new one is
			// created only when the field is null.
			if( battleEnableEffect == null ) {
				battleEnableEffect = CreateBattleEnableEffect();
			}
			ShowBattleEnableEffect( battleEnableEffect, battleButton.transform );
			efBattleLabel.gameObject.SetActive( true );
		}

		if( arenaMatchingButton.bright ) {
			if( arenaEnableEffect == null || arenaEnableEffect.IsAlreadyDispose ) {
				if( arenaEnableEffect == null ) {
					arenaEnableEffect = CreateBattleEnableEffect();
				}
				ShowBattleEnableEffect( arenaEnableEffect, arenaMatchingButton.transform );
				efArenaLabel.gameObject.SetActive( true );
			}
		}
	}

	private EffectBase CreateBattleEnableEffect() {
		const string kPath = "Movies/NGUI_eff/TownText/tt010/tt010_prefab";
		// Reserves the effect prefab if it is already loaded, and otherwise queues a synchronous
		// load that lives until the level changes.
		if( !ResourceManager.ReserveIfContains( kPath ) ) {
			ResourceManager.AddLoadRequest( kPath, PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange );
		}

		return new Effect( kPath, CategoryEnum.Home );
	}

	private void ShowBattleEnableEffect( EffectBase effect, Transform parent ) {
		// Auto-dispose is off, so the effect lasts until ResetBattleButtonEffect or SetArenaState
		// disposes it.
		effect.IsAutoDispose = false;
		effect.Spawn( parent, battleEnableEffectPos, Vector3.one );
		effect.SetDepth( 0 );
		effect.SetLoopCount( -1 );
		effect.Play( "bt010_anim_start" );
	}

	private void PauseBattleButtonEffect() {
		if( battleEnableEffect != null ) {
			battleEnableEffect.Pause();
		}
		if( arenaEnableEffect != null ) {
			arenaEnableEffect.Pause();
		}
	}

	/// <summary>
	/// Disposes both glows and hides their labels but keeps the objects, which later
	/// IsAlreadyDispose checks detect and reuse.
	/// </summary>
	private void ResetBattleButtonEffect() {
		if( battleEnableEffect != null ) {
			battleEnableEffect.Dispose();
		}
		efBattleLabel.gameObject.SetActive( false );

		if( arenaEnableEffect != null ) {
			arenaEnableEffect.Dispose();
		}
		efArenaLabel.gameObject.SetActive( false );
	}

	private void MoveBattleRobButton() {
		// Jumps to x 90 and then moves to x -80 with a CircOut ease, keeping y and z; the duration
		// argument is 1 and the delay argument is 0.
		Vector3 pos = battleRobButtonTransform.localPosition;
		pos.x = battleRobButtonPositionFrom;
		battleRobButtonTransform.localPosition = pos;

		UIAnimationUtil.MoveToTarget(
			battleRobButtonTransform,
			new Vector3( battleRobButtonPositionTo, battleRobButtonTransform.localPosition.y, battleRobButtonTransform.localPosition.z ),
			1f,
			0f,
			null,
			null,
			null,
			GoEaseType.CircOut
			);
	}

	public void UpdateShowStateIconBadge() {
		bool isNew = false;
		bool isEvent = false;
		// The loop does not stop early, so one pass collects both the new and the discounted flags
		// across all available buildings.
		foreach( IBuildingClassData data in Model.Instance.D.City.GetAvailableBuildingClassData() ) {
			if( data.IsNew ) {
				isNew = true;
			}

			if( data.IsDiscounted ) {
				isEvent = true;
			}

		}
		newBuildingIcon.SetActive( isNew );
		eventBuildingIcon.SetActive( isEvent );

		// Battle系バッジ
		bool isTutorialWorldMap = Model.Instance.D.TutorialService.IsNotClearWorldMap;
		bool isTutorialAsyncBattle = Model.Instance.D.BattleService.IsAsyncBattleTutorial;
		bool isChronicleKeep = Model.Instance.D.ChronicleService.CanChronicleBattle && Model.Instance.D.ChronicleService.IsEventModeNow;
		bool isDominanceEventOpen = Model.Instance.D.DominanceService.CanJoinDominance && Model.Instance.D.DominanceService.Dominance != null && Model.Instance.D.DominanceService.Dominance.EventStatus == DominanceEventStatus.OPEN;
		ResourceNotConsumeEvent resourceNotConsumeEvent = Model.Instance.D.BattleService.GetResourceNotConsumeEvent(false);
		// Any resource event except Sync-only counts for the battle badge.
		bool isAsyncEvent = ( resourceNotConsumeEvent != null && resourceNotConsumeEvent.EventType != ResourceNotConsumeEventType.Sync );
		// During the world-map or async-battle tutorial, the event badge is suppressed and the
		// tutorial badge is shown instead.
		eventBattleIcon.SetActive( !isTutorialWorldMap && !isTutorialAsyncBattle && ( Model.Instance.D.BattleService.GetBattleExpBonusEvent() != null || isAsyncEvent || isChronicleKeep || isDominanceEventOpen ) );

		tutorialBadgeBattle.SetActive( isTutorialWorldMap || isTutorialAsyncBattle );

		// Objective系バッジ
		tutorialBadgeObjective.SetActive( Model.Instance.D.TutorialService.IsNotClearObjective );

		// ランキング系バッジ
		tutorialBadgeRanking.SetActive( Model.Instance.D.TutorialService.IsNotClearRanking );

		// 編成バッジ
		tutorialBadgeEnchant.SetActive( Model.Instance.D.TutorialService.IsNotClearEnchant );
	}
}
