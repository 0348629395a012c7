/*
 * Runs the battle result screen from loading to exit. The static Show builds a LoadingCommand from
 * the results still held by the model, then adds the screen prefab and passes the caller's finish
 * callback to Init. Init picks the title effect, background and jingle by finish type. The first
 * OnShowing after Init moves the results out of the model, queues the result windows that the
 * result flags call for, and plays the title effect. Each window's callbacks rewire the shared
 * button so that it advances the queue, sometimes after unused-boost dialogs. When the queue is
 * empty, FinishProcess hides the screen and calls the finish callback.
 */
using BattleModel;
using System;
using System.Collections.Generic;
using Daughters;

using UnityEngine;

using DataModel;

namespace BattleResult
{
	public class BattleResultScreen : UISceneNode
	{
		private const  string WinSpriteName                           = "txt-victory";
		private const  string LoseSpriteName                          = "txt-defeat";
		private const  string RankingSpriteName                       = "txt-ranking";
		private const  string NextButtonKey                           = "BATTLE_RESULT_TAP";
		private const  string WorldMapButtonKey                       = "BATTLE_TEIR_RESULT_WIN_WORLD_MAP_BUTTON";
		/// <summary>
		/// These names are matched against the child UILabels of the spawned title prefab; the win
		/// and draw prefabs have a main and a white label, the lose prefab only the main one.
		/// </summary>
		private const  string WinLabelName                            = "Label_title";
		private const  string WinShadowLabelName                      = "Label_title_white";
		private const  string LoseLabelName                           = "Label_title";
		private const  string DrowLabelName                           = "Label_title";
		private const  string DrowShadowLabelName                     = "Label_title_white";

		public static readonly string SceneName = "BattleResult";

		#region SerializeField

		[SerializeField] private HeroSpriteUI          heroSprite;
		[SerializeField] private UITexture                heroBackground;
		[SerializeField] private Transform                windowTitleParent;

		[SerializeField] private Common.View.UIEffectSprite windowTitle;
		[SerializeField] private BoostItemResultWindow    boostItemResultWindow;
		[SerializeField] private ExpResultWindow          expResultWindow;
		[SerializeField] private ResultWindow             rewardResultWindow;
		[SerializeField] private ResultWindow             tierResultWindow;
		[SerializeField] private ResultWindow             allianceResultWindow;
		[SerializeField] private ResultWindow             dominanceScoreResultWindow;
		[SerializeField] private ResultWindow             dominanceRankingResultWindow;
		[SerializeField] private ResultWindow             allianceDominanceRankingResultWindow;
		[SerializeField] private ResultWindow             arenaBattleResultWindow;
		[SerializeField] private ResultWindow             syncBattleRankingResultWindow;
		[SerializeField] private UIButtonAOE              button;
		[SerializeField] private UITextureBackground      background;
		[SerializeField] private BoxCollider              screenCollider;
		#endregion

		/// <summary>
		/// Spawned by Init and unspawned by OnUnspawn; titleEffect wraps it only once InternalShow
		/// runs, so Update and LateUpdate do nothing before then.
		/// </summary>
		private GameObject  titleEffectGO;
		private EffectBase  titleEffect;
		/// <summary>
		/// Init clears this and Initialize sets it, so InternalShow runs once per Init and
		/// OnScreenTapped ignores taps until the windows exist.
		/// </summary>
		private bool initialized        = false;

		private System.Action finishCallback;

		// for Initilialize
		private BattleResults results;
		private ResultWindow currentWindow;
		/// <summary>
		/// Windows still to show, in the order that InitializeWindows enqueued them; ShowNextWindow
		/// pops one per button press.
		/// </summary>
		private Queue<ResultWindow> windowQueue;

		public override string Name { get { return SceneName; } }
		public override UISceneAttributes Attributes { get { return UISceneAttributes.SubRoot; } }

		private void Update()
		{
			if(titleEffect == null) {
				return;
			}
			titleEffect.Update();
		}

		private void LateUpdate()
		{
			if(titleEffect == null) {
				return;
			}
			titleEffect.LateUpdate();
		}

		//--------------------------------------------------

		/// <summary>
		/// バトルリザルト画面を表示する
		/// </summary>
		/// <param name="loadEndCallback">ローディングインディケータが完了した時に呼ばれるコールバック</param>
		/// <param name="finishedCallback">呼び出し元に戻る時のコールバック</param>
		public static void Show(Action finishedCallback, Action loadEndCallback = null)
		{
			// The command is built from the model's results here because Initialize later moves
			// them out of the model and sets the model's reference to null.
			var command = new LoadingCommand(Model.Instance.battleResults);
			UISceneManager.Instance.ProcessLoadingIndicatorCommand(command, () => {
				if (loadEndCallback != null) {
					loadEndCallback();
				}
				// This runs when the indicator command is done: the caller's loadEndCallback comes
				// first, then the prefab is added and its component gets the finish callback
				// through Init.
				UISceneManager.Instance.AddScreen(
					"Prefabs/BattleResult/BattleResultScreen",
					new TransitionFade(), // Animation時間は-paのXMLを見て設定する。
					CategoryEnum.BattleResult,
					(go) => {
						var screen = go.GetComponent<BattleResultScreen>();
						screen.Init(finishedCallback);
					});
			}, true);
		}

		public void Init(System.Action callback)
		{
			// Clearing this lets the next OnShowing run InternalShow again on a reused instance.
			initialized = false;
			this.finishCallback = callback;

			currentWindow   = null;
			// FinishProcess disables the collider, so it is turned back on for each new Init.
			screenCollider.enabled = true;

			// Summary画面の各要素を設定する。
			titleEffectGO = null;
			BattleFinishType finishType = Model.Instance.battleResults.FinishType;
			// NotFinish only logs an error; setup still continues and falls into whichever branch
			// below matches.
			if (finishType == BattleFinishType.NotFinish) {	Debug.LogError("Invalid battle finish type"); }

			// The same win, lose, else-draw choice picks the prefab, background and jingle here;
			// LoadingCommand picks the same paths so they are already available.
			if (DMUtility.IsWin(finishType)) {
				// 勝利時のSummaryエフェクト
				titleEffectGO = ResourceManager.Spawn("Movies/NGUI_eff/BattleText/bt009/bt009_prefab", windowTitleParent, CategoryEnum.BattleResult, false);
				// Passing true includes inactive labels; a rob battle uses a different victory
				// header key.
				foreach (var label in titleEffectGO.GetComponentsInChildren<UILabel>(true)) {
					if (label.name == WinLabelName || label.name == WinShadowLabelName) {
						// ロブバトルだった場合の処理
						var localizeKey = BattleCondition.IsRob ? "ROB_WIN_RESULT_HEADER" : "BATTLE_RESULT_VICTORY_TITLE";
						SetupTitleEffectLabel(label, localizeKey);
					}
				}

			} else if (DMUtility.IsLose(finishType)) {
				// 敗北時のSummaryエフェクト
				titleEffectGO = ResourceManager.Spawn("Movies/NGUI_eff/BattleText/bt010/bt010_prefab", windowTitleParent, CategoryEnum.BattleResult, false);
				foreach (var label in titleEffectGO.GetComponentsInChildren<UILabel>(true)) {
					if (label.name == LoseLabelName) {
						SetupTitleEffectLabel(label, "BATTLE_RESULT_DEFEAT_TITLE");
					}
				}

			} else {
				// 引き分け時のSummaryエフェクト
				titleEffectGO = ResourceManager.Spawn("Movies/NGUI_eff/BattleText/bt018/bt018_prefab", windowTitleParent, CategoryEnum.BattleResult, false);
				foreach (var label in titleEffectGO.GetComponentsInChildren<UILabel>(true)) {
					if (label.name == DrowLabelName || label.name == DrowShadowLabelName) {
						SetupTitleEffectLabel(label, "ARENA_RESULT_DRAW_TITLE");
					}
				}
			}

			// The spawned effect stays hidden at the parent's origin until InternalShow wraps it
			// and ShowTitleEffect plays it.
			titleEffectGO.SetActive(false);
			titleEffectGO.transform.localPosition = Vector3.zero;

			string path;
			if (DMUtility.IsWin(finishType)) {
				path = "ui-background.unity3d|bg-window-win";
			} else if (DMUtility.IsLose(finishType)) {
				path = "ui-background.unity3d|bg-window-lose";
			} else {
				path = "ui-background.unity3d|bg-window-draw";
			}
			background.mainTexture = ResourceManager.Get<Texture2D>(path);
			// The hero shine texture is only needed on a win, matching LoadingCommand, which only
			// requests it for a win.
			if (DMUtility.IsWin(finishType)) {
				heroBackground.mainTexture = ResourceManager.Get<Texture2D>("ui-bg-hero-shine.unity3d|ui-bg-hero-shine");
			}

			SoundManager.UnloadAllBank();
			string cueName;
			if (DMUtility.IsWin(finishType)) {
				cueName = "Play_JINGLE_VICTORY";
			} else if (DMUtility.IsLose(finishType)) {
				cueName = "Play_JINGLE_LOSE";
			} else {
				cueName = "Play_JINGLE_DRAW";
			}
			SoundManager.Instance.PlayBGM(cueName);
		}

		/// <summary>
		/// Skips the current window's animation, and only when a window is showing, it allows
		/// skipping, this screen is the current one, the status is Active and Initialize has run.
		/// OnCompleteDisplayResult also binds this to the button.
		/// </summary>
		public void OnScreenTapped()
		{
			if (currentWindow == null) { return; }
			if (currentWindow.CanAnimationSkip == false) { return; }
			if (UISceneManager.Instance.Current != this) { return; }
			if (Status != BasicUIState.Active) { return; }
			if (!initialized) { return; }

			currentWindow.SkipAnimation();
		}

		public override void OnBackKey()
		{
			// The back key acts like a press on the visible button by running its onClick list; it
			// does nothing while the button is hidden.
			if (button.gameObject.activeSelf)
			{
				// NEXT または 終了 ボタンが表示されているとき
				EventDelegate.Execute(button.buttonEvent.onClick);
			}
		}

		public override void OnUnspawn()
		{
			// ロブのバトル結果情報を初期化
			if (BattleCondition.IsRob) {
				Model.Instance.D.BattleRobService.ClearBattleRobInfo();
			}

			// The reference is set to null after Unspawn, so a second OnUnspawn does not unspawn
			// the effect again.
			if (titleEffectGO != null) {
				ResourceManager.Unspawn(titleEffectGO);
				titleEffectGO = null;
			}
			base.OnUnspawn();
		}

		#region Initialize private methods

		/// <summary>
		/// Takes ownership of the results: after this, the model holds none, so any later Show
		/// needs new results in the model first.
		/// </summary>
		private void Initialize()
		{
			initialized = true;

			results = Model.Instance.battleResults;
			Model.Instance.battleResults = null;

			if (Model.Instance.D.PlayerService.IsReadyTechnologyTutorial) {
				Model.Instance.D.PersonData.TechnologyTutorialProgress = DataModelImplements.TechnologyTutorialProgress.Started;
			}

			if (results.DidWin) {
				LoadHeroSprite(results.MainHero);
			} else {
				ClearHeroSprite();
			}

			// Runs last because the window queue depends on the results copied above.
			InitializeWindows();
		}

		/// <summary>
		/// The order matters: titleEffect must exist before ShowTitleEffect plays it, and
		/// Initialize must fill results and windowQueue before ShowTitleEffect and ShowNextWindow
		/// read them.
		/// </summary>
		private void InternalShow()
		{
			if (initialized) { return; }

			titleEffect = new AlreadyExistEffect(titleEffectGO);

			// --- FinishProcess()相当後に実行される次の子画面を表示する準備 ---
			Initialize();
			ShowTitleEffect();
			ShowNextWindow();
		}

		/// <summary>
		/// Builds the window order from the result flags. For example, a won async battle with a
		/// boost item and an alliance gives boost, exp, reward, tier, alliance. A sync arena shows
		/// the arena window instead of the tier window, and dominance adds a score window and then
		/// one of the two ranking windows.
		/// </summary>
		private void InitializeWindows()
		{
			windowQueue = new Queue<ResultWindow>();

			if (results.HasApplyItem)
				windowQueue.Enqueue(boostItemResultWindow);

			if (results.DidWin) {
				windowQueue.Enqueue(expResultWindow);
				windowQueue.Enqueue(rewardResultWindow);
			}

			if (results.IsSyncArena){
				windowQueue.Enqueue(arenaBattleResultWindow);
			}else if(results.IsAsyncBattle){
				windowQueue.Enqueue(tierResultWindow);
			}

			if (results.DidWin && results.IsAllied) {
				windowQueue.Enqueue(allianceResultWindow);
			}

			if (results.IsDominance) {
				windowQueue.Enqueue(dominanceScoreResultWindow);
				if (results.IsAllianceDominance) {
					windowQueue.Enqueue(allianceDominanceRankingResultWindow);
				} else {
					windowQueue.Enqueue(dominanceRankingResultWindow);
				}
			}

			// Every queued window gets the generic slide and finish handlers; the lines below then
			// replace the finish handler of the exp and reward windows.
			foreach (var window in windowQueue) {
				window.Initialize(results);
				window.HandleCompleteSlide = OnCompleteDisplayResult;
				window.HandleFinish = OnCompleteShowResult;
			}

			// When the exp window switches its background, the shared button is hidden.
			expResultWindow.SetTransitionBackgroundAction(() => {
				button.gameObject.SetActive(false);
			});
			expResultWindow.HandleFinish = OnCompleteShowExpResult;

			rewardResultWindow.HandleFinish = OnCompleteShowRewardResult;
		}

		protected override void OnShowing()
		{
			base.OnShowing();
			InternalShow();
		}

		private void LoadHeroSprite(IHero hero)
		{
			// The texture was requested by LoadingCommand through LoadHeroSpriteHelper under the
			// same sprite name, which also becomes the sprite's key.
			string spriteName = hero.SpriteName;
			Texture2D texture = LoadHeroSpriteHelper.Get(spriteName, CategoryEnum.BattleResult);
			heroSprite.SetTexture(texture);
			heroSprite.SetKey(spriteName);
		}

		private void ClearHeroSprite()
		{
			heroSprite.ClearTexture();
			heroSprite.SetKey(string.Empty);
		}

		// summary上のエフェクト、キャラ再生
		private void ShowTitleEffect()
		{
			// Only a win shows the hero. OnCompleteHeroTween removes itself from OnComplete, so
			// each show fades the shine in once. A finish type that is not a win, loss or draw
			// plays nothing.
			if (DMUtility.IsWin(results.FinishType)) {
				titleEffect.Play("bt009_anim");
				heroSprite.OnComplete += OnCompleteHeroTween;
				heroSprite.gameObject.SetActive(true);
				heroSprite.Show();
			}
			else if (DMUtility.IsLose(results.FinishType)) {
				titleEffect.Play("bt010_anim");
			}
			else if (DMUtility.IsDraw(results.FinishType)) {
				titleEffect.Play("bt018_01_anim");
			}
		}

		//--------------------------------------------------

		private void ShowNextWindow()
		{
			// The button handlers are cleared first so that a press bound to the previous window
			// cannot act on the next one.
			DisableButton();
			HideCurrentWindow();

			if(windowQueue.Count == 0) {
				// With no windows left, the possible one-time event dialog comes first and
				// FinishProcess runs after it.
				ShowResourceNotConsumeResultDialog(FinishProcess);
				return;
			}

			currentWindow = windowQueue.Dequeue();
			currentWindow.Show();
			if (currentWindow == rewardResultWindow) {
				ShowRewardResult();
			}
		}

		/// <summary>
		/// Chains the reward pop-ups. Each queued step dequeues its successor only when it runs.
		/// With limit breaks and a technology, the first step is dequeued and run; it then takes
		/// the technology step as its onComplete, and that step finds the queue empty and gets
		/// null.
		/// </summary>
		private void ShowRewardResult()
		{
			var actionQueue = new Queue<System.Action>();

			if (results.LimitBreaks.Count > 0) {
				actionQueue.Enqueue(() => {
					var next = actionQueue.Count > 0 ? actionQueue.Dequeue() : null;
					ShowLimitBreakDialog(results.LimitBreaks.GetEnumerator(), next);
				});
			}

			if (results.IsGetTechnology) {
				// The reward list is built now, and its enumerator is taken only when the step
				// runs.
				var rewards = OtherReward.OfTechnologies(results.OtherRewardResults.TechnologyIds);
				actionQueue.Enqueue(() => {
					var next = actionQueue.Count > 0 ? actionQueue.Dequeue() : null;
					ShowTechnologyNotification(rewards.GetEnumerator(), next);
				});
			}

			if (actionQueue.Count > 0) {
				var action = actionQueue.Dequeue();
				action();
			}
		}

		/// <summary>
		/// Shows one dialog per limit break; each dialog's close callback recurses to the next
		/// item. An exhausted or empty enumerator calls onComplete right away.
		/// </summary>
		private void ShowLimitBreakDialog(IEnumerator<IHeroLimitBreak> limitBreaks, System.Action onComplete)
		{
			if (!limitBreaks.MoveNext()) {
				if (onComplete != null) {
					onComplete();
				}
				return;
			}
			HeroLimitBreakDialog.Show(limitBreaks.Current, Category, () => {
				ShowLimitBreakDialog(limitBreaks, onComplete);
			});
		}

		private void ShowTechnologyNotification(IEnumerator<OtherReward> rewards, System.Action onComplete)
		{
			if (!rewards.MoveNext()) {
				if (onComplete != null) {
					onComplete();
				}
				return;
			}

			// 仕様上ここには来ないはず
			if (rewards.Current.Technology == null) {
				ShowTechnologyNotification(rewards, onComplete);
			}

			TechnologyAutoUnlockSingleResultDialog.ShowCampaignRewardDialog(rewards.Current.Technology, CategoryEnum.BattleResult, ()=> {
				ShowTechnologyNotification(rewards, onComplete);
			});
		}

		/// <summary>
		/// This appends to onClick rather than replacing it; only DisableButton clears the list,
		/// which ShowNextWindow does before each window.
		/// </summary>
		private void SetupButton(string localizeKey, EventDelegate.Callback callback)
		{
			button.gameObject.SetActive(true);
			button.buttonEvent.onClick.Add(new EventDelegate(callback));
			button.localize.Key = localizeKey;
		}

		private void SetupButton(string localizeKey, MonoBehaviour target, string methodName)
		{
			button.gameObject.SetActive(true);
			button.buttonEvent.onClick.Add(new EventDelegate(target, methodName));
			button.localize.Key = localizeKey;
		}

		private void DisableButton()
		{
			// Swapping in a new empty list drops every handler that SetupButton added.
			button.buttonEvent.onClick = new List<EventDelegate>();
			button.gameObject.SetActive(false);
		}

		private void SetupTitleEffectLabel(UILabel label, string key)
		{
			// The components are added only when missing, so a label that already has a
			// UILocalizeAOE keeps its existing key and ignores the key passed here.
			if (label.GetComponent<UILabelAOE>() == null) {
				var fontLabel                    = label.gameObject.AddComponent<UILabelAOE>();
				fontLabel.useDLFont              = true;
				fontLabel.FontSize               = UILabelAOE.FontSizeType.BattleLarge;
				fontLabel.FontColor              = UILabelAOE.FontColorType.White;
			}
			if (label.GetComponent<UILocalizeAOE>() == null) {
				var localizeKeyLabel             = label.gameObject.AddComponent<UILocalizeAOE>();
				localizeKeyLabel.Key             = key;
			}
		}

		#endregion

		#region CallBack
		
		/// <summary>
		/// Setting currentWindow to null also makes OnScreenTapped ignore taps until the next
		/// window is set.
		/// </summary>
		private void HideCurrentWindow()
		{
			if (currentWindow != null) {
				currentWindow.Hide();
				currentWindow = null;
			}
		}

		private void OnCompleteDisplayResult()
		{
			// OnScreenTapped needs the Active status, so it is set before the button is bound to
			// the skip action.
			Status = BasicUIState.Active;
			SetupButton(NextButtonKey, OnScreenTapped);
		}

		private void OnCompleteShowResult()
		{
			// The plain case: the button moves straight to the next window.
			OnCompleteShowResult((System.Action action) => { action.Invoke(); });
		}

		/// <summary>
		/// prepareAction gets ShowNextWindow as its continuation and must call it to advance. The
		/// count is read after the current window was dequeued, so the last window's button shows
		/// the world-map label.
		/// </summary>
		private void OnCompleteShowResult(System.Action<System.Action> prepareAction)
		{
			button.gameObject.SetActive(true);
			string buttonKey = NextButtonKey;
			if(windowQueue.Count == 0) {
				buttonKey = WorldMapButtonKey;
			}
			SetupButton(buttonKey, () => prepareAction(ShowNextWindow));
		}

		/// <summary>
		/// The exp window advances only after the civilization and player boost checks, in that
		/// order, have each finished.
		/// </summary>
		private void OnCompleteShowExpResult()
		{
			OnCompleteShowResult((callback) => {
				BoostCivExpItemCheck(() => {
					BoostPlayerExpItemCheck(callback);
				});
			});
		}

		private void OnCompleteShowRewardResult()
		{
			OnCompleteShowResult((callback) => BoostResourceItemCheck(callback));
		}

		/// <summary>
		/// Shows a notice when the results report a civilization boost as unconsumed and continues
		/// only when it is closed; otherwise it continues at once. The two checks below follow the
		/// same pattern.
		/// </summary>
		private void BoostCivExpItemCheck(System.Action callback)
		{
			if (results.IsUnconsumedItemType(Sisters.ItemEffectType.battle_civilization_rate_up))
			{
				UICommonDialog.Show(DMUtility.GetDicMappedString("BOOST_ITEM_CIVILIZATION_UNUSED_DIALOG"),
									UICommonDialog.ButtonStyle.Positive,
									DMUtility.GetDicMappedString("BOOST_ITEM_CIVILIZATION_UNUSED_DIALOG_OK"),
									(_) => { callback(); });
			}
			else
			{
				callback();
			}
		}

		private void BoostPlayerExpItemCheck(System.Action callback)
		{
			if (results.IsUnconsumedItemType(Sisters.ItemEffectType.battle_player_exp_rate_up))
			{
				UICommonDialog.Show(DMUtility.GetDicMappedString("BOOST_ITEM_P_LV_UNUSED_DIALOG"),
									UICommonDialog.ButtonStyle.Positive,
									DMUtility.GetDicMappedString("BOOST_ITEM_P_LV_UNUSED_DIALOG_OK"),
									(_) => { callback(); });
			}
			else
			{
				callback();
			}
		}

		private void BoostResourceItemCheck(System.Action callback)
		{
			if (results.IsUnconsumedItemType(Sisters.ItemEffectType.battle_resource_rate_up))
			{
				UICommonDialog.Show(DMUtility.GetDicMappedString("BOOST_ITEM_RESOURCE_UNUSED_DIALOG"),
									UICommonDialog.ButtonStyle.Positive,
									DMUtility.GetDicMappedString("BOOST_ITEM_RESOURCE_UNUSED_DIALOG_OK"),
									(_) => { callback(); });
			}
			else
			{
				callback();
			}
		}

		/// <summary>
		/// Uses a PlayerPrefs flag. A first win in a no-consume event battle shows the dialog, sets
		/// the flag to 1, and continues on close. A battle that is not no-consume resets a set flag
		/// to 0. A no-consume loss continues and leaves the flag unchanged.
		/// </summary>
		private void ShowResourceNotConsumeResultDialog(System.Action callback)
		{
			// イベント戦敗北後何もしないで勝利した場合に一度だけ表示するダイアログ
			var isShown = PlayerPrefs.GetInt(PrefKey.RESOURCE_NOT_CONSUME_EVENT_RESULT_DIALOG, 0) == 1;

			if (results.IsResourceNotConsume)
			{
				// 消費しないイベントバトル終了時の処理
				bool isResourceNotConsumeEventBattleType = Model.Instance.D.BattleService.IsResourceNotConsumeEventBattleType(results.BattleType);
				if (isResourceNotConsumeEventBattleType && results.FinishType == BattleFinishType.Win && !isShown)
				{
					UICommonDialog.Show(DMUtility.GetDicMappedString("EVENT_WIN_NO_CONSUME_DIALOG_FIRST_WIN_DES"),
										UICommonDialog.ButtonStyle.Positive,
										DMUtility.GetDicMappedString("EVENT_WIN_NO_CONSUME_DIALOG_FIRST_WIN_OK"),
										(_) => {
											PlayerPrefs.SetInt(PrefKey.RESOURCE_NOT_CONSUME_EVENT_RESULT_DIALOG, 1);
											callback();
										});
					return;
				}
			}
			else if (isShown)
			{
				// 一般バトルの場合シーン終了時に初期化する
				PlayerPrefs.SetInt(PrefKey.RESOURCE_NOT_CONSUME_EVENT_RESULT_DIALOG, 0);
			}

			callback();
		}

		/// <summary>
		/// The caller's callback runs before the current window is hidden and the button is
		/// cleared. It is set to null afterwards, so a second call does not invoke it again.
		/// </summary>
		private void FinishProcess()
		{
			titleEffectGO.SetActive(false);
			heroSprite.gameObject.SetActive(false);
			heroBackground.alpha = 0;
			screenCollider.enabled = false;

			if(this.finishCallback != null) {
				this.finishCallback();
				this.finishCallback = null;
			}

			HideCurrentWindow();
			DisableButton();
		}

		private void OnCompleteHeroTween()
		{
			heroSprite.OnComplete -= OnCompleteHeroTween;

			// Fades the shine in over 0.4 seconds by elapsed time over duration, for example alpha
			// 0.5 at 0.2 seconds. The transform is only the tween target, and alpha is set in
			// onUpdate.
			GoTween fadeIn = Go.to(heroBackground.cachedTransform, 0.4f, new GoTweenConfig()
				.onUpdate((t) => heroBackground.alpha = t.totalElapsedTime/t.totalDuration));

			fadeIn.setOnCompleteHandler((_) => {
				fadeIn.destroy();
			});
			fadeIn.play();
		}
		#endregion
	}
}
