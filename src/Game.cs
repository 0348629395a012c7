/*
 * Keeps one persistent Game object that owns the coroutine launcher and localization font, drives
 * per-frame managers, and coordinates scene changes, reboot checks and network error dialogs. A
 * scene change waits for the UI scene manager to go idle, records the current level, fades out,
 * releases scene resources and loads the Cleanup scene. MoveNextScene then loads the stored target
 * and its default materials, calls the stored completion handler, and fades in if asked. Pause
 * time is stored in seconds since 1970; on resume, and every five seconds in LateUpdate, a long
 * suspension or a day change shows a reboot dialog and sets the reboot flag.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Daughters;

/// <summary>
/// ゲーム全体を管理するクラス
/// </summary>
public class Game : MonoBehaviour
{
	public const string INSTANCE_NAME = "Game";
	
	// インスタンス保持用
	private static Game instance = null;
	// カレントのコントローラ
	private static BaseCtrl activeCtrl;
	
// Localize化に対応できるようにLocalizationFontを設定
	private LocalizationFont lf;
	public  LocalizationFont LocalizationFont {
		get { return lf; }
	}
	
	private CoroutineLauncher launcher;
	public CoroutineLauncher Launcher
	{
		get { return launcher; }
	}
	
	private string prevSceneName = SceneName.Opening.ToString();
	public SceneName PrevSceneName
	{
		// Enum.Parse throws ArgumentException when the stored level name is not a SceneName
		// member.
		get { return (SceneName)Enum.Parse(typeof(SceneName), prevSceneName); }
	}

	private static ClientObject.AoeClientObject aoeClientObect;

	#region インスタンス取得
	/// <summary>
	/// インスタンスを取得します。
	/// </summary>
	/// <value>The instance.</value>
	public static Game Instance{
		get {
			return instance;
		}
	}
	
	// アクティブコントローラの取得
	public static BaseCtrl ActiveCtrl
	{
		get { return activeCtrl; }
	}

	/// <summary>
	/// 致命的エラー時の再起動ダイアログ表示中フラグを取得します。
	/// </summary>
	public static bool IsOpenedRebootDialog { get; private set; }
	
	/// <summary>
	/// 再送信ダイアログ表示中フラグを取得します。
	/// </summary>
	public static bool IsOpenedResendDialog { get; private set; }
	
	/// <summary>
	/// Clientからの通信（one way）を行うclassの実体。
	/// </summary>
	public ClientObject.AoeClientObject AoeClientObject {
		// Unity's overloaded null check treats a destroyed component as null, so a lost component
		// is added again to the Game object on the next access.
		get {
			// 起動時生成instance取得共によってinstanceが消える場合を考慮し、
			// instanceが取得されるタイミングでinstanceが消えていた場合再生成を行う。
			if( aoeClientObect == null )
				aoeClientObect = Instance.gameObject.AddComponent<ClientObject.AoeClientObject>();
			return aoeClientObect;
		}
	}
	#endregion
	
	// 再起動チェック用
	private static readonly DateTime TimeStart = new DateTime(1970,1,1,0,0,0);
	/// <summary>
	/// Seconds between day-change polls in LateUpdate.
	/// </summary>
	private const float ConsecutiveDayCheckSecond = 5f;
	/// <summary>
	/// A resume after more than this many seconds of suspension shows the suspend reboot dialog.
	/// </summary>
	private const long SuspendRebootCheckSecond = 3600;
	private float consecutiveDayRemaingTime;
	private long suspendTime;
	/// <summary>
	/// Once set, this suppresses further day-change and idle-time checks and stops EventManager
	/// from playing events.
	/// </summary>
	private static bool isRequiredReboot = false; // 再起動が必要かどうか
	public static bool IsRequiredReboot { get { return isRequiredReboot; } }
	
	// シーンの行先
	private SceneName nextScene;
	private bool nextMoveAutoFadeIn;
	/// <summary>
	/// These fields survive the Cleanup scene load, so MoveNextScene can carry out the request
	/// stored by DoChangeScene.
	/// </summary>
	private Fade.CompleteHandler nextMoveLoadComplete;
	
	// 再送信時用コールバックリスト
	private List<Action> posts;
	
	#region コールバック
	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake() {
		// オブジェクト名の変更
		name = INSTANCE_NAME;
		
		// シーンを切り替えても削除しない
		DontDestroyOnLoad(this);
		
		// インスタンスの取得
		instance = this;
		
		ResourceManager.EnsureCreation();
		
		// The platform game service (sign-in, achievements) is made once per launch; the terms
		// screen and the reboot use it.
		SocialServiceManager.Initialize();
		
		// Fadeクラスの生成
		gameObject.AddComponent<Fade>();		
			
		// コンポーネントの取得
		lf = GetComponent<LocalizationFont>();
		// Fetched here in Awake, before Fade's Start runs its first FadeIn through this launcher.
		launcher = GetComponent<CoroutineLauncher>();
		
		// Frame Rateを30 frames/secondに設定
		Application.targetFrameRate = 30;
		
		// 再起動フラグ
		isRequiredReboot = false;
		consecutiveDayRemaingTime = ConsecutiveDayCheckSecond;
		suspendTime = 0;
		
		// Holds failed requests collected while a resend dialog is open.
		posts = new List<Action>();
	}
	
	void Start() {
		// UnitMaterialMangerの初期化
		UnitMaterialManager.Instance.Initialize();
	}

	void Update() {
		// UnitMaterialMangerの更新
		UnitMaterialManager.Instance.Update();
		
		// EffectManagerの更新
		EffectManager.Instance.Update();
		
		// システム的な戻る処理
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			UISceneManager.Instance.OnBackKey();
		}
	}
	
	void OnApplicationFocus(bool focusStatus)
	{
		if (focusStatus)
		{
			SoundManager.CanPlaySound = true;
		}
		else
		{
			SoundManager.CanPlaySound = false;
		}
	}
	
	void OnApplicationPause(bool pauseStatus) {
		if( pauseStatus ) {
			// Stored as whole seconds since 1970 UTC, the same scale IsNotOperationConstantTime
			// compares against.
			suspendTime = (long) (DateTime.UtcNow-TimeStart).TotalSeconds;
			return;
		}
		
		if( !IsRequireCheckNotOperation() ) return;
		
		// The idle-time check is tried first, so a long suspension that also crosses a day shows
		// only the suspend dialog.
		if( IsNotOperationConstantTime()) {
			ShowSuspendDialog();
			isRequiredReboot = true;
		} else if( Model.Instance.IsConsecutiveDay( Application.loadedLevelName==SceneName.Battle.ToString() ) ) {
			ShowConsecutiveDayDialog();
			isRequiredReboot = true;
		}
	}
	
	void LateUpdate() {
		// EffectManagerの更新(カメラに追従するため)
		EffectManager.Instance.LateUpdate();
		
		// 日跨ぎ(定期チェック)
		if( CheckConsecutiveDay() ) {
			ShowConsecutiveDayDialog();
			isRequiredReboot = true;
		}
	}
	#endregion

	#region コントローラ設定
	/// <summary>
	/// コントローラ情報の更新
	/// </summary>
	/// <param name="ctrl">Ctrl.</param>
	public void SetCtrl(BaseCtrl ctrl)
	{
		activeCtrl = ctrl;
	}
	#endregion

	#region シーン遷移
	/// <summary>
	/// ローディングインジケータを強制的に終了し、シーンを変更します。
	/// </summary>
	public void ForcedChangeScene(SceneName sceneName, bool autoFadeIn = true, Fade.CompleteHandler loadComplete = null) {
		// Closes the loading indicator first, then still goes through ChangeScene's wait for an
		// idle scene manager.
		launcher.Launch(UISceneManager.Instance.ForceCloseLoadingIndicatorScreen(()=>{
			ChangeScene(sceneName, autoFadeIn, loadComplete);
		}));
	}
	
	/// <summary>
	/// シーンを変更します。
	/// </summary>
	public void ChangeScene(SceneName sceneName, bool autoFadeIn = true, Fade.CompleteHandler loadComplete = null) {
		// Waiting for an idle scene manager keeps the fade-out from starting during another UI
		// transition.
		launcher.Launch(WaitUntilUISceneNodeIdle(()=>{
			DoChangeScene(sceneName, autoFadeIn, loadComplete);
		}));
	}	

	/// <summary>
	/// シーンを変更します。（非同期を動作を行わず直接）
	/// </summary>
	public void DoChangeScene(SceneName sceneName, bool autoFadeIn = true, Fade.CompleteHandler loadComplete = null) {
		// Captured before the fade so that KillResourcesByCategory releases the scene being left.
		prevSceneName = Application.loadedLevelName;
		
		// ゲームから動かす場合
		nextScene = sceneName;
		nextMoveAutoFadeIn = autoFadeIn;
		nextMoveLoadComplete = loadComplete;
		// Cleanup runs inside the fade-out callback, after the screen is fully covered.
		Fade.Instance.FadeOut(delegate(bool fadeIn) {
			// ここに入る段階で、API一括通信もVisionも終わってるからリセット
			UISceneManager.Instance.ResetRoot();
			SoundManager.Instance.StopAllSEEvents();
			
			UnitMaterialManager.Instance.Destroy();
			AtlasManager.ReplaceAtlasTextureService.Instance.UnloadAllMaterials();
			
			ResourceManager.KillByLifetime(LifeTimeEnum.OnLevelChange);
			KillResourcesByCategory(prevSceneName);
			
			// クリーンアップ後、次のシーン読み込みへ
			Application.LoadLevel(SceneName.Cleanup.ToString());
		});
	}
	
	// 次のシーンを実際に読み込む
	public void MoveNextScene() {
		// Loads the scene stored by DoChangeScene, then that scene's default materials.
		Application.LoadLevel(nextScene.ToString());
		LoadDefaultMaterials(nextScene);
		Model.Instance.ClearSoundEventMasterCache();
		
		if (nextMoveLoadComplete != null) {
			// The completion handler always receives false here.
			nextMoveLoadComplete(false);
		}
		if (nextMoveAutoFadeIn) {
			Fade.Instance.FadeIn(null);
		}
		
		// Reset so that a later MoveNextScene without a new DoChangeScene runs no stale handler
		// and no fade-in.
		nextMoveAutoFadeIn = false;
		nextMoveLoadComplete = null;
	}
	#endregion
	
	#region エラー時のダイアログ
	/// <summary>
	/// エラーダイアログを表示し、リブートします。
	/// </summary>
	/// <param name="errorCode">Error code.</param>
	public void ShowFatalErrorDialogAndReboot(int errorCode, string text, string errorDetail = null){
		// A second fatal error while the dialog is open is dropped, along with its error code.
		if (IsOpenedRebootDialog) return;
		IsOpenedRebootDialog = true;

		// 起動時のDestroy
		//  ・通信を強制的に中断し、立ち上げ時に復帰不能が発生するのを防ぐ
		//  ・中断したことで別端末にログインしていると決めつけられるのを防ぐ
		if (Battle.SyncBattle.PhotonConnector.instance != null) Destroy(Battle.SyncBattle.PhotonConnector.instance);
		
		// ローディングインジケータなどを強制的に閉じる
		launcher.Launch(UISceneManager.Instance.ForceCloseLoadingIndicatorScreen(()=>{
			// Example: text "Lost", a label "Code" and error 12 give "Lost\n Code: 12".
			string message = string.Format("{0}\n {1}: {2}",
					text,
					DMUtility.GetDicMappedString("ERROR_DIALOG_ERROR_CODE"),
					errorCode.ToString()
			);
			UICommonDialog.ButtonType buttonStyle
					= UICommonDialog.ButtonType.Positive | UICommonDialog.ButtonType.Cancel;
			UICommonDialog.ShowError(message, buttonStyle,
				delegate(UICommonDialog.ButtonType type){
					// positive
					if (type == UICommonDialog.ButtonType.Positive) {
						IsOpenedRebootDialog = false;
						RebootController.Execute(true);
						return;
					}
					
					// negative
					launcher.Launch(WaitUntilUISceneNodeIdle(() => {
						InquiryScreen.Show(errorCode, errorDetail, 
							delegate(){
								IsOpenedRebootDialog = false;
								RebootController.Execute(true);
							});
					}));
				});
			
			// カットイン系のコマンドをクリーンアップする
			InteriorCommandManager.Instance.Cleanup();
		}));
	}
	
	/// <summary>
	/// エラーダイアログを表示し、コールバックを再度実行します。
	/// </summary>
	/// <param name="errorCode">Error code.</param>
	public void ShowFatalErrorDialogAndResend( int errorCode , Action post) {
		// 再送信処理の追加
		posts.Add(post);
		
		// The action is queued even when a dialog is already open, so every request that fails
		// during one dialog is retried by a single press.
		if(IsOpenedResendDialog) return;
		IsOpenedResendDialog = true;
		
		string message = string.Format("{0}\n {1}: {2}",
			DMUtility.GetDicMappedString("NETWORK_CONNECTION_FAIL_DES"),
			DMUtility.GetDicMappedString("ERROR_DIALOG_ERROR_CODE"),
			errorCode.ToString()
		);
		
		UICommonDialog.ShowResendDialog(message, "NETWORK_CONNECTION_FAIL_REBOOT", "NETWORK_CONNECTION_FAIL_RESEND",
			delegate(UICommonDialog.ButtonType buttunType) {

				// NGの場合
				if (buttunType == UICommonDialog.ButtonType.Negative) {
					// ローディングインジケータなどを強制的に閉じる
					launcher.Launch(UISceneManager.Instance.ForceCloseLoadingIndicatorScreen(()=>{
						RebootController.Execute(true);
					}));
				} else {
					// OKの場合
					if (posts.Count > 0) {
						// Runs the queued actions in the order they failed, then empties the list;
						// the Negative branch reboots without running them.
						posts.ForEach((p) => p());
						posts.Clear();
					}
				}
				// Reset for both buttons so the next failure can open a new dialog.
				IsOpenedResendDialog = false;
			}
		);
	}
	
	/// <summary>
	/// 再起動ダイアログ表示
	/// </summary>
	void ShowConsecutiveDayDialog() {
		UICommonDialog.ShowRebootDialog("START_UP_RELOAD_DAILY_DES", "START_UP_RELOAD_DAILY_OK");
	}
	
	/// <summary>
	/// 再起動ダイアログ表示
	/// </summary>
	void ShowSuspendDialog() {
		UICommonDialog.ShowRebootDialog("START_UP_SUSPEND_RESUME_DES", "START_UP_SUSPEND_RESUME_OK");
	}
	
	/// <summary>
	/// 日跨ぎチェック
	/// </summary>
	/// <returns>True : Required Reboot, False : Not required reboot</returns>
	bool CheckConsecutiveDay() {
		// Returns false without counting down while a reboot is pending or while the model or the
		// scene needs no check.
		if( isRequiredReboot || !Model.Instance.IsRequireCheckConsecutiveDay() || !IsRequireSceneConsecutiveDay() ) return false;
		
		// 定期チェック
		consecutiveDayRemaingTime-=Time.deltaTime;
		// At 30 fps, with deltaTime near 0.033, one poll happens about every 150 frames.
		if( consecutiveDayRemaingTime > 0 ) return false;
		consecutiveDayRemaingTime = ConsecutiveDayCheckSecond;
		if( !Model.Instance.IsConsecutiveDay( Application.loadedLevelName == SceneName.Battle.ToString() ) ) return false;
		
		// シーン判別は終わっているため再起動
		return true;
	}
	
	// 現在のシーンで日跨ぎチェックを行うかどうか
	bool IsRequireSceneConsecutiveDay(){
		UISceneNode node = UISceneManager.Instance.Current;
		if( node == null ) return false;
		// Passes for the home scene and for sub-root nodes, but never for the battle result
		// screen.
		if( (node.Name == BattleResult.BattleResultScreen.SceneName)
		    || (node.Name != UIHomeScene.HomeName && !node.isSubRoot ) ) return false;
		return true;
	}
	
	/// <summary>
	/// 放置時間チェック条件確認
	/// </summary>
	/// <returns>チェックを行うかどうか</returns>
	bool IsRequireCheckNotOperation() {
		// A zero suspendTime means no pause has been recorded since Awake, so there is nothing to
		// measure.
		if( suspendTime == 0 ) return false;
		if( isRequiredReboot) return false;
		
		// チュートリアルが終わっていない場合はスルー
		if( Model.Instance.D.PlayerService == null
			|| !Model.Instance.D.PlayerService.IsTutorialClear ) return false;
		
		// シーン判定
		UISceneNode node = UISceneManager.Instance.Current;
		if( node == null ) return false;
		if( node.Name == Title.TitleSceneName || node.Name == LoadingScreen.SceneName ) return false;
		
		// 戦闘中はスルー
		if( Utility.IsCurrentScreen<BattleUIController>() ) return false;
		
		return true;
	}
	
	/// <summary>
	/// 放置時間チェック
	/// </summary>
	/// <returns>再起動時間が必要かどうか</returns>
	bool IsNotOperationConstantTime() {
		// Example: paused at 1000 and resumed at 4700 gives 3700, which is over 3600, so true;
		// exactly 3600 gives false.
		return (long) (DateTime.UtcNow-TimeStart).TotalSeconds-suspendTime > SuspendRebootCheckSecond;
	}
	 
	private IEnumerator WaitUntilUISceneNodeIdle(Action callback)
	{
		// 単位時間待機
		WaitForEndOfFrame weof = new WaitForEndOfFrame();

		// シーン処理中の場合、処理中は待機を行う
		while( UISceneManager.Instance.State != UISceneManager.StateEnum.Idle ) {
			// One WaitForEndOfFrame instance is reused on every poll.
			yield return weof;
		}
		
		// コールバックが指定されていたら実行
		if (callback != null)
		{
			callback();
		}
	}
	#endregion

	#region テクスチャ・マテリアル処理
	// シーンごとにデフォルトマテリアルを生成
	private void LoadDefaultMaterials(SceneName name) {
		// 共通
		AtlasManager.ReplaceAtlasTextureService.Instance.LoadMaterials(CategoryEnum.Common, null);
		
		// Common materials load for every scene, Home adds Home, and both battle scenes share
		// Battle; any other scene gets only Common.
		switch (name) {
		// ホーム
		case SceneName.Home:
			AtlasManager.ReplaceAtlasTextureService.Instance.LoadMaterials(CategoryEnum.Home, null);
			break;
		// 戦闘
		case SceneName.Battle:
		case SceneName.SyncBattle:
			AtlasManager.ReplaceAtlasTextureService.Instance.LoadMaterials(CategoryEnum.Battle, null);
			break;
		}
	}
	
	// シーンよりリソースを解放
	private void KillResourcesByCategory(string prevSceneName) {
		// Compares level names as strings, so names outside these four scenes release nothing by
		// category.
		if (prevSceneName == SceneName.Opening.ToString()) {
			ResourceManager.KillByCategory(CategoryEnum.Opening);
		} else if (prevSceneName == SceneName.Home.ToString()) {
			ResourceManager.KillByCategory(CategoryEnum.Home);
		} else if (prevSceneName == SceneName.Battle.ToString() ||
				prevSceneName == SceneName.SyncBattle.ToString()) {
			ResourceManager.KillByCategory(CategoryEnum.Battle);
		}
	}
	#endregion
}
