/*
 * Runs the battle scene's lifecycle on a Unity component. Start waits for the bundle file list,
 * sets up the UI and starts the loader. The load callback then runs PreStart, which builds map
 * grids, fog, map objects and the pathfinding scan before calling the subclass hook. Each frame,
 * OnUpdate advances the model, behavior trees, logs, effects and sound only in statuses that allow
 * it, and LateUpdate refreshes thumb layout and hero creation. Pause and Resume stop and restart
 * many static UI and effect systems together. At the end, a win, lose or draw banner runs for two
 * seconds before End, and the field is torn down before leaving for home or the world map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BattleModel;
using PridaDor.MotionEvent;
using Sisters;
using Pathfinding;
using UnityEngine;
using BehaviorDesigner.Runtime;
using Battle.SyncBattle.Core;
using Battle.UI;

namespace Battle
{
	/// <summary>
	/// The empty AddComponentMenu path keeps this abstract controller out of Unity's Add Component
	/// menu. Subclasses supply the hooks, which this base calls at fixed points: OnAwake from
	/// Awake, OnStart at the end of Start, OnCompleteLoad after PreStart, OnPreStart from the
	/// pathfinding scan callback and OnPreEnd from the model's end callback.
	/// </summary>
	[AddComponentMenu("")]
	public abstract class BattleBaseCtrl : BaseCtrl
	{
		/// <summary>
		/// Phases of the battle scene. CurrentStatus has a private setter, so ChangeState is the
		/// only way to change it. IsPause, IsPlayingStatus, IsBattle, OnUpdate, LateUpdate, Pause,
		/// Resume and CanReceiveInput each gate their work on particular values.
		/// </summary>
		public enum Status
		{
			LoadFiles,
			PreStart,
			Start,
			Battle,
			PreEnd,
			End,
			Pause,
			/// <summary>
			/// In WaitPrestart, OnUpdate still executes queued BasicCommand commands but returns
			/// before the model step.
			/// </summary>
			WaitPrestart,
			WaitReconnect,
			Reconnect,
			/// <summary>
			/// Pause accepts ReconnectEnd as a starting status as well as Battle.
			/// </summary>
			ReconnectEnd,
		}

		/// <summary>
		/// 何者かによって止められている(ログインエラー、Finish判定など)
		/// </summary>
		protected Status prevStatus;

		/// <summary>
		/// アプリケーションが中断されてる！
		/// タスクトレイが引っ張られたりしてる状態
		/// </summary>
		protected bool isApplicationSuspend = false;

		/// <summary>
		/// Set in Awake to the live controller. NormalInstance and SyncInstance are never written
		/// in this class, only by subclasses.
		/// </summary>
		public static BattleBaseCtrl	Instance { get; protected set; }
		public static BattleCtrl		NormalInstance { get; protected set; }
		public static Battle.SyncBattle.Core.SyncBattleCtrl SyncInstance { get; protected set; }

		/// <summary>
		/// ChangeState also copies the old value into prevStatus before overwriting it.
		/// </summary>
		public Status CurrentStatus { get; private set; }

		/// <summary>
		/// Start resets both tutorial flags to false. In a tutorial battle with TutorialReview
		/// false, CanReceiveInput returns TutorialInput whatever the status.
		/// </summary>
		public bool TutorialInput { get; set; }

		public bool TutorialReview { get; set; }

		[SerializeField]
		private   Camera   guiCamera;
		public Camera GuiCamera
		{
			get {return this.guiCamera;}
		}

		/// <summary>
		/// バトルを一時停止しているか否か。
		/// </summary>
		public bool IsPause {
			// PreEnd and End count as paused, so OnUpdate stops advancing the model once the end
			// sequence starts, even though Resume only leaves Pause.
			get {
				return CurrentStatus == Status.Pause || CurrentStatus == Status.PreEnd || CurrentStatus == Status.End;
			}
		}
		
		/// <summary>
		/// Returns is battle scene playing status or not.
		/// </summary>
		public bool IsPlayingStatus {
			get {
				// True while the match is in progress, paused or not. Unlike IsPause, this
				// excludes PreEnd.
				return (CurrentStatus == Status.Battle || CurrentStatus == Status.Pause);
			}
		}

		/// <summary>
		/// バトルステータスが「Battle」か否か。"IsBattle"
		/// </summary>
		public bool IsBattle {
			get {
				return (CurrentStatus == Status.Battle);
			}
		}

		/// <summary>
		/// The fog object spawned by InitializeEyeSight. It is unspawned on re-initialisation and
		/// in DisableBattleField.
		/// </summary>
		protected UnityEngine.GameObject eyeSight;
		public BattleUIController uiController;
		protected BattleLoader battleLoader;

		/// <summary>
		/// Non-null while the start banner exists. CreateStartEffect returns early in that case, so
		/// banners cannot stack.
		/// </summary>
		protected NGUITweenEffect battleStartEffect;
		/// <summary>
		/// The win, lose or draw banner from CreateEndEffect, released by DisposeResultEffect.
		/// </summary>
		protected NGUITweenEffect resultEffect;
		protected UnityEngine.GameObject mGameObject;
		/// <summary>
		/// Parent object holding one BoxCollider per forbidden placement. Only
		/// CreateForbiddenObject and ClearForbiddenObject change it.
		/// </summary>
		protected UnityEngine.GameObject forbiddenAreaObject;
		protected BattleCamera	battleCamera;
		public BattleCamera BattleCamera
		{
			get
			{
				return battleCamera;
			}
		}

		/// <summary>
		/// -1 means no choice has been made. EndResultMenu goes home for 0 and to the world map for
		/// 1; for any other value it only destroys the UI.
		/// </summary>
		protected int loseMenuTapIndex = -1;

		/// <summary>
		/// Collects flush requests from OnAStarPathUpdate. The next OnUpdate that is not suspended
		/// flushes the graphs once and clears the flag, so several requests in one frame cost a
		/// single flush.
		/// </summary>
		private bool isNeedFlushGraphUpdates = false;

		//************************************ AwakeメソッドをOverrideしないように変更 ************************************<
		protected abstract void OnAwake();
		protected abstract void OnStart();
		/// <summary>
		///  OnStart前のUpdate制御を入れたい場合
		/// </summary>
		protected	abstract	void OnPreStart();
		protected abstract void OnPreEnd(BattleModel.BattleMainModel.PreEndParam param);
		/// <summary>
		/// This step is passed to BattleMainModel.Execute and to the logs, effects and sound each
		/// frame. BattleConditionCountManager uses Unity's Time.deltaTime instead.
		/// </summary>
		protected abstract float GetDeltaTime();
		protected abstract void OnCompleteLoad();
		protected abstract void EndResultScreen();
		//************************************************************************************************************>


		protected virtual void ChangeState(Status newStatus)
		{
			// Order matters: prevStatus must read the old CurrentStatus before it is replaced.
			// Overrides need to call this base, since the setter is private and nothing else can
			// change the status.
			this.prevStatus 	 = CurrentStatus;
			this.CurrentStatus = newStatus;
		}



		/// <summary>
		/// Instance is set before OnAwake so the subclass hook can already reach the controller
		/// through it.
		/// </summary>
		void Awake()
		{
			BattleBaseCtrl.Instance = this;
			mGameObject = gameObject;
			this.OnAwake();
		}

		/// <summary>
		/// Runs as a coroutine so it can wait for BundleUrlManager's file list before any battle
		/// setup. The loader receives CompleteLoad as its callback, so PreStart runs whenever the
		/// loader calls back, separately from the OnStart call at the end of this method.
		/// </summary>
		private System.Collections.IEnumerator Start()
		{
			Chat.ChatManager.Instance.Terminate(true);
			DataModel.BattleCondition.SwitchBattleSetting(0);
			UnityEngine.WaitForEndOfFrame weof = new UnityEngine.WaitForEndOfFrame();
			if (!BundleUrlManager.HasFileList)
			{
				// When no file list exists, SetFileList(null) is called. The loop then yields one
				// reused WaitForEndOfFrame per frame until HasFileList becomes true; there is no
				// timeout.
				BundleUrlManager.SetFileList(null);
				while (!BundleUrlManager.HasFileList)
				{
					yield return weof;
				}
			}
			this.AwakeCtrl();
			// Reset
			TutorialInput = false;
			TutorialReview = false;
			ChangeState(Status.LoadFiles);
			// SetupとUI生成は違うタイミングで呼ぶ
			uiController.Setup();
			// The loader is added to this GameObject and destroyed again in PreStart once it has
			// called back. uiController.Setup runs here, while uiController.Init waits for
			// PreStart.
			battleLoader = mGameObject.AddComponent<BattleLoader>();
			battleLoader.LoadBattleBegin(CompleteLoad);
			//
			// 必要な処理
			//
			BattleEffectManager.Initialize();
			// 環境エフェクト
			AmbientEffectManager.Instance.weather	= ConvertMapWeatherType(DataModel.BattleCondition.SelectedMap.weather);
			// The map's weather and effect are converted to ambient types. Unlisted values fall
			// back to Normal and None in the converters.
			AmbientEffectManager.Instance.fallType	= ConvertMapEffectType( DataModel.BattleCondition.SelectedMap.effect);

			// Camera.main must carry a BattleCamera, because its default, minimum and maximum
			// distances set the sound distance levels on the next line.
			battleCamera = Camera.main.GetComponent<BattleCamera>();
			SoundManager.Instance.SetDistanceLevel(battleCamera.DefaultDistance, battleCamera.MinDistance, battleCamera.MaxDistance);
			SoundManager.Instance.SetListenerDistance(SoundManager.BATTLE_LISTENER_DISTANCE);

			// Screen sleep stays off for the whole battle. OnCompleteEndEffect restores the system
			// setting.
			Screen.sleepTimeout = SleepTimeout.NeverSleep;

			// バトルAwake
			this.OnStart();
			yield break;
		}

		/// <summary>
		/// 通常のバトル更新
		/// </summary>
		void Update()
		{
			OnUpdate();
		}

		/// <summary>
		/// Thumb avoidance runs in Battle, Pause, PreEnd and PreStart. Hero.CreateUpdate runs only
		/// in Battle and Pause, so no hero creation happens during the start or end sequences.
		/// </summary>
		void LateUpdate()
		{
			if((this.CurrentStatus == Status.Battle)
			|| (this.CurrentStatus == Status.Pause)
			|| (this.CurrentStatus == Status.PreEnd)
			|| (this.CurrentStatus == Status.PreStart)){
			
				if (BattleUIThumbAvoidance.Instance != null) {
					BattleUIThumbAvoidance.Instance.Update();
				}
			}
			if((this.CurrentStatus == Status.Pause)
			|| (this.CurrentStatus == Status.Battle)){
				Hero.CreateUpdate();
			}


		}
		/// <summary>
		/// FinalizeCtrl releases the model, battalions, thumbs and cursors when this object is
		/// destroyed.
		/// </summary>
		void OnDestroy()
		{
			FinalizeCtrl();
		}

		/// <summary>
		/// 更新処理。
		/// </summary>
		protected virtual void OnUpdate()
		{
			// While suspended nothing runs, including a pending graph flush. The flush waits for
			// the next frame that is not suspended.
			if (this.isApplicationSuspend) {
				return;
			}

			if (isNeedFlushGraphUpdates) {
				AOEPathFinder.Instance.FlushGraphs();
				isNeedFlushGraphUpdates = false;
			}

			// Condition counting uses raw Time.deltaTime and keeps running in Pause and PreEnd,
			// where the model step below is skipped.
			if (CurrentStatus == BattleBaseCtrl.Status.Battle || CurrentStatus == BattleBaseCtrl.Status.Pause || CurrentStatus == BattleBaseCtrl.Status.PreEnd) {
				if (BattleConditionCountManager.Instance != null) {
					BattleConditionCountManager.Instance.OnUpdate (Time.deltaTime);
				}
			}

			if (this.CurrentStatus == Status.WaitPrestart) {
				BasicCommand.ExecuteCommands ();
			}

			// Pause, PreEnd, End, PreStart and WaitPrestart stop here. Every other status, Battle
			// included, reaches the model step.
			if (this.IsPause
				|| (this.CurrentStatus == Status.PreStart)
				|| (this.CurrentStatus == Status.WaitPrestart)
			) {
				return;
			}


			float deltaTime = GetDeltaTime();
			// バトルモデル取得して
			// バトル情報更新
			BattleMainModel.Instance.Execute(deltaTime);

			// The model was given Pause and PreEnd as callbacks, so Execute may pause or finish
			// the battle within this same frame. Both conditions are rechecked before the behavior
			// trees tick.
			if (BattleWinLoseConditionModel.IsFinish || IsPause) {
				return;
			}
			// ビヘイビアツリーの更新
			// バトル終了状態なら処理をしてはいけないので防いでおきたい‥
			// execute呼ぶだけでbehavior動き出すからここで防げない…
			//. ビヘイビアツリーを実行（アクション実行→状態変化）
			// 純粋にビヘイビアツリーを更新
			BehaviorManager.instance.Tick();

			//. ログ処理
			if (this.CurrentStatus == Status.Battle && BattleLogManager.Instance != null) {
				// Logs advance only in Battle. Effects and sound below also run in the other
				// statuses that get this far.
				BattleLogManager.Instance.OnUpdate(deltaTime);
			}
			BattleEffectManager.Instance.OnUpdate(deltaTime);
			BattleSound.EventManager.Instance.OnUpdate(CurrentStatus, deltaTime);
		}

		//--------------------------------------------------------------------------
		//	各シーンごとに共通した処理にするのか疑った方がよい
		//--------------------------------------------------------------------------
		public void Pause()
		{
			// Only Battle or ReconnectEnd can be paused. Any other status, including Pause itself,
			// makes the call do nothing.
			if (this.CurrentStatus == Status.Battle 
 || this.CurrentStatus == Status.ReconnectEnd
			) {
				// PauseBasics is shared with subclasses. Ambient effects are paused here
				// separately, and only when their manager exists.
				this.PauseBasics();

				// 冗長ではある。
				//【バトル画面表示挿入】天候再生は複数から呼び出されているが、クラス内でガードすべきとも考える。
				if (AmbientEffectManager.Instance != null) {
					AmbientEffectManager.Instance.Pause();
				}
				// The status changes last, after every subsystem is paused, so prevStatus holds
				// Battle or ReconnectEnd. Resume returns to Battle in either case.
				ChangeState(Status.Pause);
			}
		}

		//--------------------------------------------------------------------------
		// バトル画面表示挿入 自作エフェクトやツールポケットを含むパーティクルを更新停止させるメソッド
		//--------------------------------------------------------------------------
		protected	void 	PauseBasics() {

			// UIが止まる。
			DisplayObject.PauseAll();

			BattleUIThumbBase.PauseAll();

			// ボタンがぱちぱちしない。
			UIAnimationUtil.PauseGoKit();

			// モーションイベントを一時停止。
			MotionEventEffectContainer effectCtrl = MotionEventUtility.EffectCtrl;
			// The motion-event container may be absent, so it is null-checked.
			// BattleEffectManager.Instance is called without a check and must already exist.
			if (effectCtrl != null) {
				effectCtrl.Pause();
			}

			// 自作エフェクトポーズ
			BattleEffectManager.Instance.PauseAll();

			if (BuildRingMenu.Menu != null) {
				BuildRingMenu.Menu.Pause();
			}
		}

		//--------------------------------------------------------------------------
		// 【バトル画面表示挿入】同様の処理が5箇所ほど記述されていたのをまとめた
		//--------------------------------------------------------------------------
		public void Resume() {

			// Only Pause can be resumed; any other status returns immediately.
			if (this.CurrentStatus != Status.Pause) {
				return;
			}

			// A paused tutorial overlay is resumed even when the suspend branch below returns
			// early.
			if (TutorialUI.IsShow && TutorialUI.Instance.IsPause) {
				TutorialUI.Instance.Resume();
			}

			// If a suspend is flagged and prevStatus is also Pause, only the flag is cleared and
			// the battle stays paused. A flagged suspend with any other prevStatus clears the flag
			// and continues with the full resume.
			if (this.isApplicationSuspend == true
			&& this.prevStatus == Status.Pause) {
				this.isApplicationSuspend = false;
				return;
			}
			else if (isApplicationSuspend) {
				this.isApplicationSuspend = false;
			}
			
			// UIが動く。
			DisplayObject.ResumeAll();
			
			BattleUIThumbBase.ResumeAll();

			// ボタンがぱちぱちする。
			UIAnimationUtil.ResumeGoKit();

			// モーションイベントを再開。
			MotionEventEffectContainer effectCtrl = MotionEventUtility.EffectCtrl;
			if (effectCtrl != null) {
				effectCtrl.Resume();
			}

			if (BuildRingMenu.Menu != null) {
				BuildRingMenu.Menu.Resume();
			}

			//  自作エフェクト再開
			BattleEffectManager.Instance.ResumeAll();
			//【バトル画面表示挿入】天候再生は複数から呼び出されているが、クラス内でガードすべきとも考える。
			if (AmbientEffectManager.Instance != null) {
				AmbientEffectManager.Instance.Resume();
			}
			// Resume always lands in Battle, and ChangeState records Pause as prevStatus.
			ChangeState(Status.Battle);
		}

		/// <summary>
		/// Start chain: the banner finishes, OnStartEffectEnd creates the battalions and launches
		/// the fog wait, and Battle is set only after the fog search ends.
		/// </summary>
		protected virtual void ShowBattleStartEffect()
		{
			CreateStartEffect(() => OnStartEffectEnd(this.ChangeStateToBattle));
		}
		
		/// <summary>
		/// Runs two seconds after the result banner starts, through the SecondsLaterCallback added
		/// in CreateEndEffect.
		/// </summary>
		protected virtual void OnCompleteEndEffect()
		{
			this.ChangeState(Status.End);
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
		}

		/// <summary>
		/// 何かあってResultに行くパターン
		/// 案①isWin/isLose  案②「BattleResult.FinishTypeEnum }}  案③SisterData.OtherPerson
		/// </summary>
		protected virtual void ShowResultScreen(bool isWin = true,Sisters.OtherPerson person = null)
		{
			// A LoginPreloadCommand runs under the loading indicator. The delegate passed
			// alongside it shows the result screen with EndResultScreen and DestroyUI as its
			// callbacks.
			var loginPreload = new LoginPreloadCommand();
			UISceneManager.Instance.ProcessLoadingIndicatorCommand(loginPreload, delegate
			{
				BattleResult.BattleResultScreen.Show(this.EndResultScreen, BattleUIController.Instance.DestroyUI);
			}, true);
		}

		/// <summary>
		/// Called from OnDestroy. Overrides should call this base so the model, battalions, thumbs,
		/// cursors and the enabled path area are released.
		/// </summary>
		protected virtual void FinalizeCtrl()
		{
			TargetEffectCtrl.Instance.OnDestroy();

			BattleMainModel.Instance.Finalize();
			Battalion.Dispose();
			BattleUIThumbBase.Dispose();

			BattleUITargetCursor.OnDestroyCursors();

			AOEPath.ResetEnableArea();
		}

		#region BattleTraining
		/// <summary>
		/// InitBattleMainModel passes this as the model's end callback in tutorials that are not
		/// sync. The base body is empty, so the PreEnd sequence does not run unless a subclass
		/// overrides this.
		/// </summary>
		protected virtual void TrainingEnd(BattleModel.BattleMainModel.PreEndParam param)
		{

		}
		#endregion

		/// <summary>
		/// Loading-indicator command that reports done once the Login callback has run. count goes
		/// from 0 to 1, and isDone compares it with required, which is 1.
		/// </summary>
		protected class LoginPreloadCommand : ILoadingIndicatorCommand
		{
			private int count = 0;
			private int required = 1;

			public bool isDone
			{
				get
				{
					return this.required == this.count;
				}
			}

			public void Process()
			{
				// Inside the callback, the battle log is ended and chat, terminated in Start, is
				// initialised again before count increments. isDone therefore turns true only
				// after both steps.
				Model.Instance.Login( delegate
				{
					Battle.Log.BaseLogManager.End();
					Chat.ChatManager.Instance.Initialize();
					this.count++;
				}, false);
			}
		}

		public bool CanReceiveInput()
		{
			// In a tutorial that is not in review mode, input follows TutorialInput alone, even
			// outside Battle. Otherwise input is accepted only in Battle, so Pause, PreEnd and the
			// reconnect statuses refuse it.
			if (DataModel.BattleCondition.IsTutorial && this.TutorialReview == false) {
				return this.TutorialInput;
			}
			else if (this.CurrentStatus == Status.Battle) {
				return true;
			}

			return false;
		}

		/// <summary>
		/// Unitからの建築物更新通知。
		/// </summary>
		/// <param name="buildingColliderBounds"></param>
		public void OnAStarPathUpdate(Bounds buildingColliderBounds) {
			// The Bounds overload updates the graphs without requesting a flush. The
			// GraphUpdateObject overload below can request one.
			AOEPathFinder.Instance.UpdateGraphs(buildingColliderBounds);
		}

		public void OnAStarPathUpdate(GraphUpdateObject updateGraph, bool isNeedFlushGraphUpdates) {
			AOEPathFinder.Instance.UpdateGraphs(updateGraph);
			// The OR-assignment keeps an earlier true request, so a later false in the same frame
			// cannot cancel a pending flush.
			this.isNeedFlushGraphUpdates |= isNeedFlushGraphUpdates; 
		}

		protected void InitBattleMainModel()
		{
			// Tutorials that are not sync send the model's end callback to TrainingEnd. Every
			// other battle, sync tutorials included, sends it to PreEnd.
			if(DataModel.BattleCondition.IsTutorial && !DataModel.BattleCondition.IsSync) {
				BattleMainModel.Instance.Initialize(Pause, Resume, TrainingEnd);
			}
			else {
				BattleMainModel.Instance.Initialize(Pause, Resume, PreEnd);
			}
		}

		/// <summary>
		/// Runs from CompleteLoad after loading, in a fixed order. The loader is destroyed, static
		/// systems are initialised, and the model is initialised before UI Init. The fog object and
		/// map grids are created before CreateMapObjects marks blocked cells on them, and one
		/// zero-time model step runs. Finally, the scan callback marks ignored nodes, opens the fog
		/// if needed and calls OnPreStart.
		/// </summary>
		private void PreStart()
		{
			Destroy(battleLoader);
			battleLoader = null;

			ChangeState(Status.PreStart);

			// メモリ圧迫対策で低スペック端末は Low のクォリティを設定
			GraphicsQualityController.ApplyGraphicsQuality();

			DisplayObject.Initialize();

			Garrison.Initialize();

			Hero.Initialize();

			Weapon.Initialize();

			InitBattleMainModel();

			// UI 初期化
			uiController.Init();

			// BGMの停止とバンクの破棄
			SoundManager.Instance.StopBGM(false);
			SoundManager.UnloadAllBank();
			BattleSound.PlayBGM( BattleSound.BattleBGM.None );
			
			// 環境音（生活音）のセットアップと再生
			BattleSound.PlaySE( "Play_SE_AMB_A" );

			InitializeEyeSight();

			// 建築施設グリッドの作成
			BattleBuildingMapInfo.Initialize();
			// One building grid and one object grid are created for each army group ID, the
			// player's and the enemy's, after the static Initialize calls reset them.
			new BattleBuildingMapInfo(DataModel.BattleCondition.MyArmy.GroupID);
			new BattleBuildingMapInfo(DataModel.BattleCondition.EnemyArmy.GroupID);
			BattleObjectMapInfo.Initialize();
			new BattleObjectMapInfo(DataModel.BattleCondition.MyArmy.GroupID);
			new BattleObjectMapInfo(DataModel.BattleCondition.EnemyArmy.GroupID);
			BattleBuildingAreaTexture.Initialize();
			
			CreateMapObjects();

			// Runs the model once before the scan without advancing time.
			BattleMainModel.Instance.Execute(0.0f);

			AOEPathFinder.Instance.UpdateScan(AOEPathFinder.SceneType.Battle, () => {
				
				// For each node reported to this callback, the position is marked blocked with
				// size 1 on all maps unless either army's object map has a building there.
				AOEPathFinder.Instance.UpdateIgnoreNode(pos => {
					// ジェネレータが置かれていると false
					if (!BattleObjectMapInfo.CheckBuilding(DataModel.BattleCondition.MyArmy.GroupID, pos)
					    && !BattleObjectMapInfo.CheckBuilding(DataModel.BattleCondition.EnemyArmy.GroupID, pos)) {
						BattleObjectMapInfo.AllMapAddInviolability(pos, 1);
					}
				});
				
				OpenAllEyesight();

				// OnPreStart is called only from inside this scan callback, so the subclass hook
				// never runs before the scan has called back.
				OnPreStart();
			});
		}
		
		/// <summary>
		/// Starts the fog search, waits one second, lays out the thumbs again, then shows the start
		/// banner. CheckEyesightSearch later waits for the search to finish.
		/// </summary>
		protected IEnumerator PlayBattleStartEffect()
		{
			BattleEyeSightModel.Instance.SearchInvalidBlocks();
			
			yield return new WaitForSeconds(1);

			//サムチェック
			BattleUIThumbAvoidance.Instance.Update();
			BattleUIThumbBase.AdjustAllThumbPosition();
			
			ShowBattleStartEffect();
		}

		/// <summary>
		/// The model's end callback. Swipe is paused, heroes are told the battle is ending and
		/// target cursors are force-closed before the subclass OnPreEnd runs.
		/// </summary>
		void PreEnd(BattleMainModel.PreEndParam param)
		{
			// ターゲットサークル操作機能を停止する
			this.BattleCamera.PauseSwipe(true);
			Hero.PreEnd();

			/// 操作を行わせなくするため、能力発動ターゲットサークルを強制的に閉じる
			BattleUITargetCursor.ForceCloseAll(false);

			OnPreEnd(param);
		}

		/**
		 *  フォグ判定待ち
		**/
		private IEnumerator CheckEyesightSearch(System.Action searchEndAction)
		{
			// Waits at least one frame, then polls IsSearch every frame until the fog search is
			// done; there is no timeout.
			yield return null;

			while (BattleEyeSightModel.Instance.IsSearch) {
				yield return null;
			}
			// Condition observation starts only in campaign battles outside the tutorial, after
			// the fog search and before the end action runs.
			if (DataModel.BattleCondition.IsCampaignBattleType && !DataModel.BattleCondition.IsTutorial) {
				BattleConditionCountManager.Instance.StartObserve();
			}
			if (searchEndAction != null) searchEndAction();
		}
		
		/// <summary>
		/// Tears the scene down before ShowHome or ShowWorldMap leaves it. This covers condition
		/// counting, motion events, forbidden colliders, the World object, ambient effects, the UI
		/// root, the path area, tips, cursors and the fog object.
		/// </summary>
		protected void DisableBattleField()
		{
			// 丸景色の終了処理を行う
			if (DataModel.BattleCondition.IsCampaignBattleType) {
				BattleConditionCountManager.Instance.OnDestroy();
			}

			PridaDor.MotionEvent.MotionEventUtility.Dispose();

			this.ClearForbiddenObject();

			// GameObject.Find returns null when no active World object exists, so a second
			// teardown skips this step.
			var world = GameObject.Find("World");
			if (world != null) {
				world.SetActive(false);
			}

			DisplayObject.Restart();
			AmbientEffectManager.Instance.weather	= AmbientEffectManager.WeatherType.Normal;
			AmbientEffectManager.Instance.fallType	= AmbientEffectManager.FallType.None;
			UISceneManager.Instance.Root.gameObject.SetActive(false);

			AOEPath.ResetEnableArea();

			BattleUITipsMenu.Dispose();
			BattleUITargetCursor.Finalize();

			if (this.eyeSight != null) {
				ResourceManager.Unspawn(this.eyeSight);
				this.eyeSight = null;
			}
		}
		
		/// <summary>
		/// Disposes the banner only if it has not already been disposed, and always drops the
		/// reference.
		/// </summary>
		protected void DisposeResultEffect()
		{
			if (this.resultEffect != null && !this.resultEffect.IsAlreadyDispose )
			{
				this.resultEffect.Dispose();
			}
			this.resultEffect = null;
		}
		
		/// <summary>
		/// sunny and any unlisted value map to Normal.
		/// </summary>
		protected AmbientEffectManager.WeatherType ConvertMapWeatherType(Sisters.MapWeatherType weatherType)
		{
			switch(weatherType){
			case MapWeatherType.cloudy:
				return AmbientEffectManager.WeatherType.Cloudy;
			case MapWeatherType.rainy:
				return AmbientEffectManager.WeatherType.Rainy;
			case MapWeatherType.sunny:
			default:
				return AmbientEffectManager.WeatherType.Normal;
			}
		}

		/// <summary>
		/// cherries gives Sakura, windy gives Leaf, and any other value gives None.
		/// </summary>
		protected AmbientEffectManager.FallType ConvertMapEffectType(Sisters.MapEffectType effectType)
		{
			switch(effectType){
			case MapEffectType.cherries:
				return AmbientEffectManager.FallType.Sakura;
			case MapEffectType.windy:
				return AmbientEffectManager.FallType.Leaf;
			default:
				return AmbientEffectManager.FallType.None;
			}
		}

		protected void OnStartEffectEnd(System.Action eyesightSearchEndAction)
		{
			
			// Creates both battalions, logs each resource land's grid index pair, then launches
			// CheckEyesightSearch, which runs the given action after the fog search. For lands at
			// indices (3,4) and (10,2), the logged list is [[3,4],[10,2]].
			Battalion.Create(BattleBattalionModel.Get(DataModel.BattleCondition.MyArmy.GroupID));	// gate 初期化
			Battalion.Create(BattleBattalionModel.Get(DataModel.BattleCondition.EnemyArmy.GroupID));	// gate 初期化
				
			List<BattleResourceLandModel> lands = BattleResourceLandModel.ResourceLands;
			int count = lands.Count;
			List<int[]> positionList = new List<int[]>(count);
				
			for (int i = 0; i < count; i++) {
				BattleResourceLandModel cur = lands[i];
				int[] pos = new[] {cur.GetPositionXIndex(), cur.GetPositionYIndex()};
				positionList.Add(pos);
			}
				
			Battle.Log.BaseLogManager.Instance.Set(MiroNia.Common.Logger.LogType.InitResourceLand, positionList);
				
			Game.Instance.Launcher.Launch(CheckEyesightSearch(eyesightSearchEndAction));
		}

		/// <summary>
		/// 【バトル画面表示挿入】バトルシーン所属の表示オブジェクトのプレハブから位置調整済のunitをプールする。
		/// </summary>
		protected IEnumerator CreateHeroPool(bool isWait, Action callback = null) {

			UISceneManager.StartIndicator(true);
			
			// Enemy heroes are always pooled. The player's heroes are added only on the first
			// call, when the pool manager is initialised; later calls rebuild just the enemy pool.
			var heroes = BattleBattalionModel.Get(DataModel.BattleCondition.EnemyArmy.GroupID).GetHeroes(false);

			if(UnitPoolManager.IsInitialize()){
				UnitPoolManager.DestroyEnemyPool();
			}else{
				UnitPoolManager.Initialize();
				heroes.AddRange (BattleBattalionModel.Get(DataModel.BattleCondition.MyArmy.GroupID).GetHeroes(false));
			}

			// With isWait false the loop yields null, which in a Unity coroutine still waits one
			// frame. With isWait true it waits for the end of the frame.
			var	weof = (isWait) ? new WaitForEndOfFrame():null;
			var createHeroPool = new List<IEnumerator>();

			for (int i = 0, len = heroes.Count; i < len; i ++) {
				createHeroPool.Add(UnitPoolManager.CreateHeroPool (heroes[i]));
			}

			// The pool coroutines run one at a time from last to first. The current one advances
			// once per outer yield until MoveNext returns false, then it is removed and the
			// previous one starts; its own yield values are ignored. With three heroes, index 2
			// finishes first, then 1, then 0.
			int start = createHeroPool.Count - 1;
			while (createHeroPool.Count > 0) {
				
				if (createHeroPool[start].MoveNext() == false) {
					createHeroPool.RemoveAt(start);
					start--;
					continue;
				}
				
				yield return weof;
			}

			// The indicator stops and the callback runs only after every pool coroutine has
			// finished.
			UISceneManager.StopIndicator();

			if (callback != null) {
				callback();
			}
		}

		protected void InitializeEyeSight()
		{
			// Any previous fog object is unspawned first, so calling this again replaces the
			// object instead of adding a second one.
			if (this.eyeSight != null) {
				// 解除
				ResourceManager.Unspawn(this.eyeSight);
			}

			// The prefab is reserved if it is already loaded; otherwise a synchronous load is
			// requested before Spawn.
			if (!ResourceManager.ReserveIfContains("Prefabs/SceneBattle/BattleEyeSight"))
			{
				ResourceManager.AddLoadRequest("Prefabs/SceneBattle/BattleEyeSight", Daughters.PriorityEnum.Synchronous, Daughters.LifeTimeEnum.OnLevelChange);
			}

			//視野生成でのnewの回避
			this.eyeSight = ResourceManager.Spawn("Prefabs/SceneBattle/BattleEyeSight", null, Daughters.CategoryEnum.Battle, true);
			// BattleEyeSightModel is added when the prefab lacks it. BattleEyeSightTexture is not
			// added here, so it must already be on the prefab.
			if (this.eyeSight.GetComponent<BattleEyeSightModel>() == null) {
				eyeSight.AddComponent<BattleEyeSightModel>();
			}

			float mapWidth  = DataModel.BattleCondition.MapWidth;
			float mapHeight = DataModel.BattleCondition.MapHeight;
			var t = eyeSight.transform;
			// The object is centred on the map and rotated 90 degrees about X to lie flat. For a
			// 200 by 100 map it sits at (100, 0, 50) with scale (200, 100, 0).
			t.position   = new Vector3(mapWidth * 0.5f, 0.0f, mapHeight * 0.5f);
			t.rotation   = Quaternion.Euler(90 * Vector3.right);
			t.localScale = new Vector3(mapWidth, mapHeight, 0);

			eyeSight.GetComponent<BattleEyeSightModel>().Initialize();
			eyeSight.GetComponent<BattleEyeSightTexture>().Initialize();
		}

		/// <summary>
		///	フォグ無しの時は索敵結果を開放
		/// </summary>
		protected void OpenAllEyesight()
		{
			// With fog enabled this does nothing. Without fog, every eyesight info opens all of
			// its cells.
			if (!DataModel.BattleCondition.ExistsFog) {
				foreach (var info in BattleEyeSightModel.EyeSightInfos.Values) {
					info.OpenAllCell();
				}
			}
		}

		protected void CreateStartEffect(System.Action callback)
		{
			// Returns at once while a banner exists, so a second call's callback is dropped. The
			// finish handler runs the callback first, then disposes and destroys the banner,
			// clears the field and unloads unused assets.
			if (this.battleStartEffect != null)
			{
				return;
			}

			ResourceManager.AddLoadRequest("Movies/NGUI_eff/BattleText/bt003_prefab", Daughters.PriorityEnum.Synchronous, Daughters.LifeTimeEnum.Short);
			this.battleStartEffect = new NGUITweenEffect("Movies/NGUI_eff/BattleText/bt003_prefab", Daughters.CategoryEnum.Battle);
			if (this.battleStartEffect != null)
			{
				this.battleStartEffect.SetOnFinish(() => 
				                                   {
					callback();
					this.battleStartEffect.Dispose();
					GameObject.Destroy(this.battleStartEffect.Target);
					this.battleStartEffect = null;
					Resources.UnloadUnusedAssets();
				});
				this.battleStartEffect.Spawn( this.uiController.transform, Vector3.zero, null, null);
				this.battleStartEffect.Target.layer = LayerConst.GUI;
				UIPanel panel	= this.battleStartEffect.Panel;
				panel.depth		= 50;
				this.battleStartEffect.Play();
				// SEを再生
				BattleSound.PlaySE( "Play_SE_BT003" );
			}
		}
		
		/// <summary>
		/// 自軍と敵軍の条件に応じた見出し表示
		/// </summary>
		protected void ShowCampaignCondition()
		{
			// Non-campaign battles go straight to the start banner. Campaign battles show the
			// condition headline first, and whichever of its two callbacks fires schedules the
			// banner 0.2 seconds later. Both paths end in OnStartEffectEnd and then Battle.
			Action effectEndAction = () => OnStartEffectEnd(this.ChangeStateToBattle);
			// キャンペーンバトルでなければオブジェクト作成し、BattleStartのエフェクトを表示している。
			if (!DataModel.BattleCondition.IsCampaignBattleType) {
				this.CreateStartEffect(effectEndAction);
				return;
			}
			
			TargetEffectCtrl.Instance.Init();
			CoroutineLauncher launcher = Game.Instance.Launcher;
			Action condShowEnd = () => {
				launcher.Launch(0.2f, () => this.CreateStartEffect(effectEndAction));
			};
			BattleUICondition.Show(condShowEnd, condShowEnd);
		}

		/// <summary>
		/// Apart from Resume, this is the only place in this class that enters Battle. The UI
		/// switches to its battle state before the status changes.
		/// </summary>
		protected void ChangeStateToBattle()
		{
			// UIを表示する。
			uiController.BattleStart();
			ChangeState(Status.Battle);
		}

		void CompleteLoad()
		{
			// The loader callback. PreStart runs before OnCompleteLoad, but OnPreStart fires later
			// from the scan callback, possibly after OnCompleteLoad.
			this.PreStart();
			OnCompleteLoad();
		}

		#region リソース配置.
		// ================================.
		// リソース配置.
		// ================================.

		/// <summary>
		/// リソースを置く処理
		/// </summary>
		protected void CreateMapObjects()
		{
			// Every map object is parented under World/Objects when that object exists. Each type
			// is placed in turn, and forbidden areas are built last.
			GameObject objectRoot = GameObject.Find("World/Objects");

			this.CreateMapObjectsList(BattleMapObjectPlacement.MapObjectType.Tree0, objectRoot);
			this.CreateMapObjectsList(BattleMapObjectPlacement.MapObjectType.Tree1, objectRoot);
			this.CreateMapObjectsList(BattleMapObjectPlacement.MapObjectType.Tree2, objectRoot);

			this.CreateMapObjectsList(BattleMapObjectPlacement.MapObjectType.Forest0, objectRoot);
			this.CreateMapObjectsList(BattleMapObjectPlacement.MapObjectType.Forest1, objectRoot);
			
			this.CreateMapObjectsList(BattleMapObjectPlacement.MapObjectType.Stone0, objectRoot);
			this.CreateMapObjectsList(BattleMapObjectPlacement.MapObjectType.Stone1, objectRoot);
			this.CreateMapObjectsList(BattleMapObjectPlacement.MapObjectType.Stone2, objectRoot);
			this.CreateMapObjectsList(BattleMapObjectPlacement.MapObjectType.StoneArea, objectRoot);
			this.CreateMapObjectsList(BattleMapObjectPlacement.MapObjectType.StoneAreaEx1, objectRoot);
			this.CreateMapObjectsList(BattleMapObjectPlacement.MapObjectType.StoneAreaEx2, objectRoot);
			this.CreateMapObjectsList(BattleMapObjectPlacement.MapObjectType.StoneAreaEx3, objectRoot);
			this.CreateMapObjectsList(BattleMapObjectPlacement.MapObjectType.StoneAreaEx4, objectRoot);
			this.CreateMapObjectsList(BattleMapObjectPlacement.MapObjectType.StoneAreaEx5, objectRoot);
			this.CreateMapObjectsList(BattleMapObjectPlacement.MapObjectType.StoneAreaEx6, objectRoot);
			this.CreateMapObjectsList(BattleMapObjectPlacement.MapObjectType.StoneAreaEx7, objectRoot);

			this.CreateMapObjectsList(BattleMapObjectPlacement.MapObjectType.Pond, objectRoot);

			this.CreateMapForbiddenObject(objectRoot);
		}

		/// <summary>
		/// マップ上のオブジェクト
		/// </summary>
		private void CreateMapObjectsList(BattleMapObjectPlacement.MapObjectType objectType, GameObject root)
		{
			// A type is skipped when it has no placement list, no resource name for the map's
			// map_data, or no resource known to ResourceManager.
			List<BattleMapObjectPlacement> objectList = BattleMapObjectPlacement.GetList(objectType);
			if (objectList == null)
			{
				return;
			}
			int stageID = DataModel.BattleCondition.SelectedMap.map_data;
			string resourcePath = BattleMapObjectPlacement.GetObjectResourceName(stageID, objectType);
			if (resourcePath == null)
			{
				return;
			}
			if (!ResourceManager.Contains(resourcePath))
			{
				return;
			}
			
			// The spawned model comes from resourcePath plus "|model", which is reserved or loaded
			// synchronously before the loop.
			string modelPath = resourcePath + "|model";
			
			if (ResourceManager.Contains(resourcePath))
			{
				if(!ResourceManager.ReserveIfContains(modelPath))
				{
					ResourceManager.AddLoadRequest(modelPath, Daughters.PriorityEnum.Synchronous, Daughters.LifeTimeEnum.Short);
				}
			}
			
			for (int i = 0, count = objectList.Count; i < count; i++)
			{
				BattleMapObjectPlacement placement = objectList[i];
				GameObject mapObject = ResourceManager.Spawn(modelPath, null, Daughters.CategoryEnum.Default, true);
				Transform	objTransform = mapObject.transform;
				if (root != null) {
					objTransform.parent = root.transform;
				}
				BattleMapObjectPlacement.SetTransform(objectType, objTransform, placement.Position, placement.Rotation);

				// A size of 0 leaves the placement out of the blocked-cell maps. Any other size is
				// passed with the position to AllMapAddInviolability.
				int objectSize = BattleMapObjectPlacement.GetObjectSize(objectType);
				if (objectSize != 0) {
					BattleObjectMapInfo.AllMapAddInviolability (placement.Position, objectSize);
				}

				// The Building layer is applied to the spawned object and all its children.
				Utility.SetLayerRecursively(mapObject, LayerConst.Building);
			}
		}

		/// <summary>
		/// マップ上に配置する侵入禁止オブジェクト
		/// </summary>
		private void CreateMapForbiddenObject(GameObject root)
		{
			List<BattleMapObjectPlacement> forbiddenObjectList = BattleMapObjectPlacement.GetList(BattleMapObjectPlacement.MapObjectType.ForbiddenArea);
			// Without a forbidden-area list, existing forbidden colliders stay in place. Otherwise
			// they are cleared and rebuilt.
			if (forbiddenObjectList == null)
			{
				return;
			}
			this.ClearForbiddenObject();
			this.CreateForbiddenObject(root, forbiddenObjectList);
		}

		/// <summary>
		/// マップ上に配置する侵入禁止オブジェクトを作成
		/// </summary>
		/// <param name="root"></param>
		/// <param name="objectList"></param>
		private void CreateForbiddenObject(GameObject root, List<BattleMapObjectPlacement> objectList)
		{
			if (this.forbiddenAreaObject != null)
			{
				this.ClearForbiddenObject();
			}

			// An empty list leaves forbiddenAreaObject null after the clear above.
			if (objectList == null || objectList.Count == 0)
			{
				return;
			}

			this.forbiddenAreaObject = new GameObject("ForbiddenAreas");
			if (root != null)
			{
				this.forbiddenAreaObject.transform.parent = root.transform;
			}
			this.forbiddenAreaObject.transform.localPosition = Vector3.zero;
			Utility.SetLayerRecursively(this.forbiddenAreaObject, LayerConst.PathCollision);

			// Each placement gets a 10-unit box collider on the shared object, centred 5 units
			// along +X and +Z from its position in local coordinates. A placement at (20,0,30)
			// covers x 20 to 30, y -5 to 5 and z 30 to 40.
			float planeSize = 5f;
			Vector3 offset = new Vector3(planeSize, 0, planeSize);

			for (int i = 0, count = objectList.Count; i < count; i++)
			{
				BattleMapObjectPlacement placement = objectList[i];
				BoxCollider boxCollider = this.forbiddenAreaObject.AddComponent<BoxCollider>();
				boxCollider.size = Vector3.one * 10f;
				boxCollider.center = placement.Position + offset;

				// Each forbidden placement also marks size 1 as blocked on all maps.
				BattleObjectMapInfo.AllMapAddInviolability(placement.Position, 1);
			}
		}

		/// <summary>
		/// マップ上に配置する侵入禁止オブジェクトを削除
		/// </summary>
		private void ClearForbiddenObject()
		{
			if(this.forbiddenAreaObject != null)
			{
				// Unity defers Destroy to the end of the frame, but the field is cleared at once
				// so a rebuild starts from null.
				GameObject.Destroy(this.forbiddenAreaObject);
			}
			this.forbiddenAreaObject = null;
		}
		#endregion

		protected virtual void WinLoseEffectStart(BattleModel.BattleMainModel.PreEndParam param)
		{
			// The result sound event plays first, then CreateEndEffect builds the banner.
			BattleSound.EventManager.Instance.PlayResultEvent(param.FinishType);
			this.CreateEndEffect(param);
		}

		private void CreateEndEffect(BattleModel.BattleMainModel.PreEndParam param)
		{
			// The sound event manager is torn down and the camera's touch events are detached
			// before the banner appears.
			BattleSound.EventManager.Instance.OnDestroy();
			battleCamera.DetachEasyTouchEvent();

			string name = string.Empty;
			if (DMUtility.IsWin(param.FinishType))
			{
				name = "Movies/NGUI_eff/BattleText/bt001_prefab";
			}
			else if (DMUtility.IsLose(param.FinishType))
			{
				name = "Movies/NGUI_eff/BattleText/bt002_prefab";
			}
			else if (DMUtility.IsDraw(param.FinishType))
			{
				name = "Movies/NGUI_eff/BattleText/bt017/bt017_prefab";
			}
			ResourceManager.AddLoadRequest(name, Daughters.PriorityEnum.Synchronous, Daughters.LifeTimeEnum.Short);
			this.resultEffect = new NGUITweenEffect(name, Daughters.CategoryEnum.Battle);

			this.uiController.BattleEnd();
			if (this.resultEffect != null)
			{
				this.resultEffect.Spawn(this.uiController.transform, Vector3.zero, null, null);
				this.resultEffect.Target.layer	= LayerConst.GUI;
				// After 2 seconds the SecondsLaterCallback on the banner runs OnCompleteEndEffect,
				// which enters End, and then destroys itself. The banner object remains until
				// DisposeResultEffect.
				SecondsLaterCallback slc = this.resultEffect.Target.AddComponent<SecondsLaterCallback>();
				slc.time = 2.0f;
				slc.OnComplete = () => 
				{
					OnCompleteEndEffect();
					GameObject.Destroy(slc);
				};
				slc.IsForceUpdate = true;
				UIPanel panel = this.resultEffect.Panel;
				panel.depth = 50;
				this.resultEffect.Play();
				slc.CountStart();

				// 終了SE等
				string se = string.Empty;
				if (DMUtility.IsWin(param.FinishType))
				{
					se = "Play_SE_BT001";
				}
				else if (DMUtility.IsLose(param.FinishType))
				{
					se = "Play_SE_BT002";
				}
				else if (DMUtility.IsDraw(param.FinishType))
				{
					se = "Play_SE_RESULT_DRAW";
				}

				BattleSound.PlaySE( se );

				// No Show the BattleUIResultMenu at a time of the timeup.
				if (!DataModel.BattleCondition.IsCampaignBattleType && param.IsTimeup) {
					if (!DMUtility.IsDraw(param.FinishType)) {
						BattleUIResultMenu.Show(param.FinishType);
					}
				}
			}
		}
		
		protected bool InterruptEndResultScreen()
		{
			// When the technology tutorial has started, a dialog whose OK button goes home is
			// shown and true is returned. False means no dialog was shown.
			if (Model.Instance.D.PersonData.TechnologyTutorialProgress == DataModelImplements.TechnologyTutorialProgress.Started)
			{
				UICommonDialog.Show( DMUtility.GetDicMappedString("TECHNOLOGY_TUTORIAL_DAIALOG_DES")
				                    ,UICommonDialog.ButtonStyle.Positive
				                    ,DMUtility.GetDicMappedString("TECHNOLOGY_TUTORIAL_DAIALOG_DES_OK")
				                    ,_ => ShowHome()
				                    , true);
				return true;
			}
			return false;
		}
		
		protected void EndResultMenu()
		{
			if (this.uiController != null)
			{
				// The UI is destroyed first, whatever the tapped index.
				this.uiController.DestroyUI();
			}
			if(this.loseMenuTapIndex == 0 ){
				ShowHome();
			}else if(this.loseMenuTapIndex == 1 ){
				ShowWorldMap();
			}
		}

		protected void ShowHome()
		{
			// The battle field is disabled before the scene changes.
			DisableBattleField();

			Game.Instance.ChangeScene(SceneName.Home, true);
		}
		
		protected void ShowWorldMap()
		{
			ShowWorldMap( WorldMapScreen.Mode.BattleScene );
		}

		protected void ShowWorldMap(WorldMapScreen.Mode mode)
		{
			// The world map is shown before the battle field is disabled, the reverse of the order
			// in ShowHome.
			WorldMapScreen.Show( mode );
			DisableBattleField();
		}
		
	}
}
