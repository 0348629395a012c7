/*
 * Runs a two-player real-time battle over Photon on top of the base battle controller. It
 * publishes its own state as a player custom property, tracks the opponent's state from
 * property-change events, and drives the start, the resynchronisation after a disconnect, and the
 * end of the battle. At the start, OnAwake registers the event receiver and command channel.
 * Entering WaitPrestart checks the room; the master then publishes a starting point on the shared
 * server clock, and the other client derives its own point from the master's. Most hand-offs wait
 * in WaitPlayerStatus, which polls every player in the room each frame and keeps its handle in
 * currentCoroutine so the error handler can stop it. Errors funnel into PhotonErrorHandler, which
 * acts at most once unless it defers the error for later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Battle.Log;
using Battle.SyncBattle.Core.Command;
using Battle.SyncBattle.Message;
using Battle.UI;
using BattleModel;
using Daughters;
using ExitGames.Client.Photon;
using Sisters;
using UnityEngine;

namespace Battle.SyncBattle.Core
{
    /// <summary>
    /// Sync battle controller: overrides the base controller's lifecycle hooks and adds Photon
    /// state publishing, a reconnection wait with a timeout, a pause-and-resync protocol, and the
    /// end-of-battle report and result flow.
    /// </summary>
    public class SyncBattleCtrl : BattleBaseCtrl
    {
        #region Structs

        /// <summary>
        /// Holds a connection error whose handling is put off because it arrived while starting or
        /// ending. PhotonErrorHandler stores it, and later the WaitPrestart branch of
        /// OnStatusChanged, CommandException or a later PhotonErrorHandler call replays it. Its
        /// fields are set only by the constructor, so a stored value never changes.
        /// </summary>
        public struct PhotonErrorHandlerData
        {
            /// <summary> ダイアログ種別</summary>
            private DialogType dialogType;
            /// <summary> 終了理由</summary>
            private BattleFinishType finishType;
            /// <summary> 通信切断か</summary>
            private bool isConnectionError;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="dialogType"> ダイアログ種別</param>
            /// <param name="finishType"> 終了理由</param>
            /// <param name="isConnectionError"> 通信切断か</param>
            public PhotonErrorHandlerData(DialogType dialogType, BattleFinishType finishType, bool isConnectionError)
            {
                // Values are copied in as given; nothing is checked, so any dialog type or finish
                // type can be stored.
                this.dialogType = dialogType;
                this.finishType = finishType;
                this.isConnectionError = isConnectionError;
            }

            /// <summary>ダイアログ種別</summary>
            public DialogType DialogType
            {
                get { return this.dialogType; }
            }

            /// <summary>終了理由</summary>
            public BattleFinishType FinishType
            {
                get { return this.finishType; }
            }

            /// <summary>通信切断か</summary>
            public bool IsConnectionError
            {
                get { return this.isConnectionError; }
            }
        }

        #endregion

        #region Enums

        /// <summary>
        /// Chooses which pair of localized strings GetDialogText returns for the end-of-battle
        /// dialog; every member has its own case there.
        /// </summary>
        public enum DialogType
        {
            PlayerDisconnect,
            EnemyDisconnect,
            EnemyGiveUp,
            OtherReason,
        }

        #endregion

        #region Variables

        /// <summary>コルーチン</summary>
        private Coroutine currentCoroutine;
        /// <summary>バトル終了に呼び出す通信エラー情報</summary>
        private PhotonErrorHandlerData? photonErrorHandlerData;
        /// <summary>終了報告API終了フラグ</summary>
        private bool isCompleteFinishApi;
        /// <summary>通信切断時の待機時間</summary>
        private float waitReconnectionPeriod;
        /// <summary>通信切断時の待機カウンター</summary>
        private float waitReconnectionCounter;
        /// <summary>相手の状態</summary>
        private Status currentEnemyStatus;

        #endregion

        #region Properties

        /// <summary>
        /// Set once in SetupPhotonCommand. Its IsConfirm flag pauses OnUpdate, sends OnPreEnd down
        /// the waiting path and marks a forced end in PhotonErrorHandler.
        /// </summary>
        public BattlePhotonCommand PhotonCommand { get; private set; }
        public BattlePhotonEvent PhotonEvent { get ; private set ; }
        /// <summary>
        /// Once true, PhotonErrorHandler only hides the indicator, and CommandException, the
        /// Reconnect branches and the disconnect handlers stop acting. It is set by PreEndAction
        /// and PhotonErrorHandler, and cleared again only when PhotonErrorHandler defers an error.
        /// </summary>
        public bool HasProcessedDisconnectHandler { get ; private set ; }

        #endregion

        #region Public Methods

/// <summary>
        /// ステート遷移
        /// </summary>
        /// <param name="newStatus">ステータス</param>
        protected override void ChangeState(Status newStatus)
        {
            // A repeated state is dropped here, so the base transition, the published property and
            // OnStatusChanged all run only on a real change.
            if (this.CurrentStatus == newStatus)
            {
                return;
            }

            // 状態を遷移させる
            base.ChangeState(newStatus);
            
            // 相手には自分が接続切れる寸前でも、自分にはまだ繋がってる状態だったりするため
            // 相手の状態は自分の状態の後に更新しないと実際と矛盾する
            if (PhotonNetwork.connectedAndReady)
            {
                // Publishing is skipped while not connected and ready, so in that case the
                // opponent keeps seeing the last status published. The WaitPlayerStatus predicates
                // read this value back per player through PhotonPlayerExt.GetStatus.
                PhotonCustomProperty.Status = newStatus;
            }

            // Runs after both the local state and the published property are updated, so the
            // handler's branches see CurrentStatus already set to the new value.
            this.OnStatusChanged(newStatus);
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// アウェイク
        /// </summary>
        protected override void OnAwake()
        {
            // Only one of the two static controller slots is filled, so code that reads them finds
            // this sync controller and no normal one.
            BattleBaseCtrl.NormalInstance = null;
            BattleBaseCtrl.SyncInstance = this;

            // Both setups must finish before the first OnUpdate, which reads PhotonCommand; the
            // event setup also registers the receiver that delivers disconnects and property
            // changes.
            this.SetupPhotonEvent();
            this.SetupPhotonCommand();

            DataModel.ISyncBattleService syncBattleService = Model.Instance.D.SyncBattleService;
            if (syncBattleService.Config != null)
            {
                // With no config the period stays 0, so in WaitReconnect the timeout fires on the
                // second counted frame: the first frame only adds deltaTime to a counter of 0, and
                // on the next frame 0 < counter is true.
                this.waitReconnectionPeriod = syncBattleService.Config.wait_reconnection_period;
            }
            
            // Lets queued Photon messages be dispatched again; PhotonErrorHandler turns the queue
            // off when it takes the connection offline.
            PhotonNetwork.isMessageQueueRunning = true;

            // 最初にサーバータイムを取得
            PhotonConnector.Instance.ServerTime.FetchServerTime();
        }

        /// <summary>
        /// バトル開始前初回実行
        /// </summary>
        protected override void OnStart()
        {
        }

        /// <summary>
        /// バトル開始前
        /// </summary>
        protected override void OnPreStart()
        {
            // 初期化
            Game.Instance.Launcher.Launch(CreateHeroPool(true, () =>
            {
                // WaitPrestart is entered only after the hero pool is built, and its handler in
                // OnStatusChanged checks the room before the time sharing starts.
                this.ChangeState(Status.WaitPrestart);
            }));
        }

        /// <summary>
        /// 終了前
        /// </summary>
        /// <param name="param">param</param>
        protected override void OnPreEnd(BattleMainModel.PreEndParam param)
        {
            //　時間切れ or 降参が選ばれた
            if (param.IsGiveup && DMUtility.IsLose(param.FinishType))
            {
                // A give-up is recorded and sent to the opponent only when the end is both a
                // give-up and a loss; a timeout alone sends nothing.
                BattleWinLoseConditionModel.Giveup();
                this.PhotonCommand.SendGiveup();
            }

            // Ringアイコン非表示
            if (Utility.IsCurrentScreen<UICommonDialog>())
            {
                // Closes the common dialog if it is the current screen, so the end flow does not
                // wait behind it.
                UISceneManager.Instance.RemoveScreen(false);
            }

            //--------- 負けフラグが立っていたら終了したときにクラッシュしてしまうのでそれの防止（負けて終る時だけそうなる）
            this.battleCamera.SendDeviateMessageToDisplayObject();

            // UI終了
            this.uiController.BattleEnd();

            // 「投了」選択の場合、相手のレスポンスを待つ
            if (this.PhotonCommand.IsConfirm)
            {
                // The handle is kept so that PhotonErrorHandler can cancel this wait if a
                // connection error comes while the opponent's answer is still pending.
                this.currentCoroutine = StartCoroutine(this.WaitIsConfirm(param));
            }
            else
            {
                // This wait is not stored in currentCoroutine, so PhotonErrorHandler's
                // StopCoroutine does not cancel it.
                StartCoroutine(this.WaitCloseCommonDialogAndStopIndicator(param));
            }
        }

        /// <summary>
        /// バトルの中で使用する、DeltaTimeの入手
        /// </summary>
        /// <returns>DeltaTime</returns>
        protected override float GetDeltaTime()
        {
            // 相手のコマンド起動が除され誤差なしで動作する
            return PhotonConnector.Instance.ServerTime.DeltaTime;
        }

        /// <summary>
        /// ロード完了
        /// </summary>
        protected override void OnCompleteLoad()
        {
            // ゲーム開始の起点
            BaseLogManager.Begin<SyncLogManager>(this.gameObject);
        }

        /// <summary>
        /// 毎フレーム
        /// </summary>
        protected override void OnUpdate()
        {
            // 相手の接続切れ待ち特殊処理
            if (this.CurrentStatus == Status.Reconnect || this.CurrentStatus == Status.WaitReconnect)
            {
                // While disconnected, the base battle update and the command pump are skipped
                // entirely; only the reconnection timeout is counted.
                this.OnUpdateWaitReconnect();
                return;
            }

            // The simulation freezes, with no frame advance, whenever the connection is not ready,
            // the command channel is missing or a give-up confirmation is pending.
            if (!PhotonNetwork.connectedAndReady || PhotonCommand == null ||  PhotonCommand.IsConfirm)
            {
                return;
            }

            // バトル状態の更新
            base.OnUpdate();
            // The sync command pump runs after the base update each frame, on the same frames the
            // battle advances.
            SyncBaseCommand.Update();
        }

        /// <summary>
        /// 勝敗エフェクト終了
        /// </summary>
        protected override void OnCompleteEndEffect()
        {
            // 終了の際にクリアミニメッセージを消す
            base.OnCompleteEndEffect();
            // Runs after the base end-effect handling and closes the small message shown during
            // the end.
            BattleUIInstantMessage.OnWinLoseEffectEnd();
        }

        /// <summary>
        /// リザルト画面の終了時
        /// </summary>
        protected override void EndResultScreen()
        {
            // The base class may take over the result flow; when it does, this dialog is not
            // shown.
            if(InterruptEndResultScreen()) return;
            // Three-choice dialog; the selected index goes to the switch below, and a dismissal
            // with any other index does nothing.
            UICommonDialog.Show(DMUtility.GetDicMappedString("ARENA_RESULT_DIALOG_MOVE_DES"), UICommonDialog.ButtonStyle.Neutral, DMUtility.GetDicMappedString("ARENA_RESULT_DIALOG_MOVE_REMATCH"), UICommonDialog.ButtonStyle.Neutral, DMUtility.GetDicMappedString("ARENA_RESULT_DIALOG_MOVE_LOBBY"), UICommonDialog.ButtonStyle.Neutral, DMUtility.GetDicMappedString("ARENA_RESULT_DIALOG_MOVE_CITY"),
                index =>
                {
                    switch (index)
                    {
                        case 0:
                            DisableBattleField();
                            // The second callback is EndResultScreen itself, so that path of the
                            // matching check can reopen this same dialog.
                            ArenaMatchLoading.CheckAndStartMatching(
                                () => { ArenaInfoScreen.Show(null, () => Game.Instance.ChangeScene(SceneName.Home)); }
                                , EndResultScreen
                            );
                            break;
                            
                        case 1:
                            DisableBattleField();
                            ArenaInfoScreen.Show(null, () => Game.Instance.ChangeScene(SceneName.Home));
                            break;

                        case 2:
                            ShowHome();
                            break;
                        // An index outside 0 to 2 leaves the scene as it is.
                        default:
                            break;
                    }
                });
        }

        /// <summary>
        /// The base finalization runs first, then the sync command hook is removed and the command
        /// system is shut down.
        /// </summary>
        protected override void FinalizeCtrl()
        {
            base.FinalizeCtrl();
            // Unhooks CommandException from the static event, so a later controller does not
            // receive callbacks for this one.
            this.FinalizePhotonSettings();
        }

        #endregion

        #region Private Callbacks

        /// <summary>
        /// 相手の切断待機中の更新処理
        /// </summary>
        private void OnUpdateWaitReconnect()
        {
            // 接続待ち状態でイベント受け取り中
            // バトル終了するまでは常に実行する
            if (this.CurrentStatus != Status.WaitReconnect || this.PhotonEvent == null || ! this.PhotonEvent.IsWaitReconnecting)
            {
                // Counting happens only in WaitReconnect while the event receiver reports it is
                // waiting; in Reconnect the frame does nothing here.
                return;
            }
            
            // 待機時間上限に達したので接続切りに移行
            if (this.waitReconnectionPeriod < this.waitReconnectionCounter)
            {
                // The comparison is strict, so the counter must exceed the period: with a period
                // of 30 and about 60 fps, the disconnect is forced roughly on the frame after 30
                // seconds of Time.deltaTime, not server time, have passed.
                this.PhotonEvent.ForceDisconnect();
                return;
            }
                
            // 待機時間更新
            this.waitReconnectionCounter += Time.deltaTime;
        }

        /// <summary>
        /// 終了報告API
        /// </summary>
        private void SendFinishReport()
        {
            // 終了報告API中にIndicatorを表示する場合がある
            this.isCompleteFinishApi = false;
            // The flag is cleared before the request so that WaitFinishApi waits for this call's
            // handler. Only arena and friend battles send a report, and each one's handler sets
            // the flag again.
            if (DataModel.BattleCondition.IsSyncArena)
            {
                Model.Instance.D.ArenaBattleService.ReportArenaBattleFinish(
                    BattleMainModel.Instance.FinishReason,
                    this.OnArenaReportHandler);
            }
            else if (DataModel.BattleCondition.IsSyncFriend)
            {
                // The friend report handler only sets the completion flag; no result data is
                // stored for this mode.
                Model.Instance.D.FriendBattleService.ReportFriendBattleFinish(
                    BattleMainModel.Instance.FinishReason,
                    this.OnFriendReportHandler);
            }
        }


        /// <summary>
        /// バトル終了画面がタップされた
        /// </summary>
        private void OnTouchBattleEndScreen()
        {
            // 切断
            PhotonConnector.Instance.Dispose();
            // The Photon connection is disposed before the finish wait starts, so nothing from the
            // opponent arrives during the result flow.
            BattleUIInstantMessage.Close();

            // Waits here for the report to complete before leaving the battle.
            StartCoroutine(this.WaitFinishApi());
        }

        /// <summary>
        /// 終了報告API中に行いたいことをここに記載
        /// 
        /// 現状はローカルprefabとリモートprefabを切り替えるバトル中に終了して、
        /// 終了報告APIが呼ばれていない状態の回避
        /// </summary>
        private IEnumerator WaitFinishApi()
        {
            // The indicator is started only if the report is still pending at tap time, and the
            // local flag makes the stop below pair with that start.
            bool isShowIndicator = false;
            if (!this.isCompleteFinishApi)
            {
                UISceneManager.StartIndicator(true);
                isShowIndicator = true;
            }
            // Polls once per frame; the report handlers on this controller set the flag.
            while (!this.isCompleteFinishApi)
            {
                yield return null;
            }
            if (isShowIndicator)
            {
                UISceneManager.StopIndicator();
            }

            // 敗北の場合は、「やり直し」ボタンを含むダイアログを表示する
            if (DataModel.BattleCondition.IsSyncArena && DMUtility.IsLose(BattleWinLoseConditionModel.FinishType))
            {
                // An arena loss first shows a one-button tips menu whose action runs MoveResult;
                // every other case moves on at once.
                this.ShowResultButtonTipsMenu(this.MoveResult);
            }
            // 以下以外の場合は、そのままリザルトに遷移させる
            else
            {
                this.MoveResult();
            }
        }

        /// <summary>
        /// シーン遷移
        /// </summary>
        private void MoveResult()
        {
            // 対人メーレー
            if (DataModel.BattleCondition.IsSyncArena)
            {
                // Arena: the result effect is disposed before the result screen is shown.
                this.DisposeResultEffect();
                this.ShowResultScreen(true, null);
            }
            // 友達対戦
            else if (DataModel.BattleCondition.IsSyncFriend)
            {
                // Friend battle: no result screen; a preload command runs under the loading
                // indicator and then the scene changes to Home.
                BattleBaseCtrl.LoginPreloadCommand command = new BattleBaseCtrl.LoginPreloadCommand();
                UISceneManager.Instance.ProcessLoadingIndicatorCommand(command, ()=> Game.Instance.ChangeScene(SceneName.Home));
            }
        }

        /// <summary>
        /// API報告
        /// </summary>
        /// <param name="results">報酬情報</param>
        /// <param name="arenaBattleResult">対人メーレー結果情報</param>
        private void OnArenaReportHandler(BattleResultRewards results, ArenaBattleResult arenaBattleResult)
        {
            // APIの完了通知
            this.isCompleteFinishApi = true;
            // The completion flag is set first, then the result model is built from the rewards,
            // the current finish type and the arena result.
            Model.Instance.battleResults = new DataModel.BattleResults(results, BattleModel.BattleWinLoseConditionModel.FinishType, arenaBattleResult:arenaBattleResult);
        }

        /// <summary>
        /// API報告
        /// </summary>
        private void OnFriendReportHandler()
        {
            // APIの完了通知
            this.isCompleteFinishApi = true;
        }

        /// <summary>
        /// Indicatorを止める
        /// バトルの終了に関わるダイアログを表示することがあるので、ダイアログ終了時にIndicatorを止める
        /// </summary>
        /// <param name="callback">callback</param>
        private void WaitStopIndicator(Action callback)
        {
            // リングアイコン以外が出ているなら
            if ((UISceneManager.Instance.State & UISceneManager.StateEnum.KuruKuru) == 0)
            {
                // No ring icon is showing, so there is nothing to stop and the callback runs at
                // once.
                if (callback != null)
                {
                    callback();
                }

                return;
            }

            // リングアイコンが出てる場合
            UISceneManager.StopIndicator();

            // 指定がない場合終了
            if (callback == null)
            {
                // With no callback, stopping the indicator is all that is needed.
                return;
            }

            // indicatorが止まるまで待ち、指定があれば呼ぶ
            Game.Instance.Launcher.Launch(UISceneManager.Instance.WaitForLoadingFinish(callback));
        }

        /// <summary>
        /// 同期バトルの開始前
        /// </summary>
        private void WaitPreStartAction()
        {
            // 時刻共有
            // マスタークライアントが時刻を決定する。
            LoadingIndicator loadingIndicator = UISceneManager.StartIndicator(true);
            // Indicator with a connecting label stays up until both clients agree on the start
            // time.
            loadingIndicator.Label.text = DMUtility.GetDicMappedString("BATTLE_SYNC_CONNECTING");
            
            // マスタークライアントは一定時間後の時刻を設定、相手を待つ
            if (PhotonNetwork.player.isMasterClient)
            {
                // The master waits until every player in the room, itself included, has published
                // WaitPrestart.
                this.currentCoroutine = StartCoroutine(this.WaitPlayerStatus(
                    p => PhotonPlayerExt.GetStatus(p) == Status.WaitPrestart,
                    () =>
                {
                    UISceneManager.StopIndicator();

                    BattlePhotonServerTime serverTime = PhotonConnector.Instance.ServerTime;
                    // The start effect timer is set 4.5 before the starting point; since both
                    // clients end up with the same starting point, the effect starts at the same
                    // shared time on each.
                    serverTime.SetStartingPoint(6.5);
                    serverTime.SetTimerAction(serverTime.StartingPoint - 4.5, ()=> Game.Instance.Launcher.Launch(PlayBattleStartEffect()));
                    // Publishing a nonzero starting point is what releases the other client's wait
                    // below.
                    PhotonCustomProperty.StartingPoint = serverTime.StartingPoint;
                }));
            }
            // スレーブはマスタークライアントが設定した時刻が来るのを待つ
            else
            {
                // Non-master players pass at once; the master passes only once its published
                // starting point is above 0, so 0 means not yet published.
                this.currentCoroutine = StartCoroutine(this.WaitPlayerStatus(
                    p => !p.isMasterClient || PhotonPlayerExt.GetStartingPoint(p) > 0,
                    () =>
                {
                    UISceneManager.StopIndicator();

                    // 相手の時刻からあと何秒ということにして、時刻同期
                    BattlePhotonServerTime serverTime = PhotonConnector.Instance.ServerTime;
                    PhotonPlayer masterClient = PhotonNetwork.masterClient;
                    double startPoint = PhotonPlayerExt.GetStartingPoint(masterClient);
                    // The master's absolute point is turned into an offset from this client's
                    // current server time: a published 1006.5 seen at Current 1001.0 passes 5.5.
                    serverTime.SetStartingPoint(startPoint - serverTime.Current);
                    serverTime.SetTimerAction(serverTime.StartingPoint - 4.5, () => Game.Instance.Launcher.Launch(PlayBattleStartEffect()));
                    // This client also publishes its own starting point, as the master does.
                    PhotonCustomProperty.StartingPoint = serverTime.StartingPoint;
                }));
            }
        }

        /// <summary>
        /// 対戦相手が見つかっているかの判定(シンクバトルのみで使いたい)
        /// </summary>
        private bool IsEachConnected()
        {
            // True only online, inside a non-null room that holds exactly two players; any other
            // count, such as one after the opponent leaves, is false.
            return (!PhotonNetwork.offlineMode && PhotonNetwork.inRoom && PhotonNetwork.room != null &&
                    PhotonNetwork.room.playerCount == 2);
        }

        /// <summary>
        /// 負け報酬確定ボタン用
        /// 「投了」ボタンが押されたことによる対戦終了時の処理
        /// </summary>
        /// <param name="param">param</param>
        private IEnumerator WaitIsConfirm(BattleMainModel.PreEndParam param)
        {
            // Ends when the command channel is gone, the confirmation has cleared, or the room no
            // longer has both players, so a lost opponent does not block the end.
            while (PhotonCommand != null && PhotonCommand.IsConfirm && IsEachConnected())
            {
                yield return null;
            }

            // 「投了」ボタンは返答があっても途中で中断しない
            // 「投了」ボタン情報取得時
            this.currentCoroutine = null;
            // The handle is cleared before the next wait starts; that wait is not stored.
            StartCoroutine(this.WaitCloseCommonDialogAndStopIndicator(param));
        }

        /// <summary>
        /// バトル終了前のリザルト表示前
        /// </summary>
        /// <param name="param">Param.</param>
        private void PreEndAction(BattleMainModel.PreEndParam param)
        {
            // Set before anything else so that errors arriving during the end sequence no longer
            // start the full error path.
            this.HasProcessedDisconnectHandler = true;

            this.PauseBasics();

            // IUpdater自体を止める
            BattleEffectManager.Instance.Dispose();

            // Publishes PreEnd to the opponent, whose own end wait looks for PreEnd or End.
            this.ChangeState(Status.PreEnd);

            this.uiController.DestroyUI();

            BattleSound.PlaySE("Stop_SE_AMB_A");
            // The SE stop and the end-effect setup run only after the battle UI is destroyed.
            this.uiController.InitBattleEndEffect();

            // --------DesignerCameraの無効化処理
            this.battleCamera.DetachEasyTouchEvent();

            // 対戦中にNGUIのカメラを無効にしているので対戦終了時に有効にする
            Battle.BattleCamera.EnableNgui(true);

            // 通信
            this.SendFinishReport();

            // ミニメッセージを生成
            BattleUIInstantMessage.Show(this.OnTouchBattleEndScreen, this.IsEachConnected());

            // After the last-condition effect, the win/lose effect waits for the opponent to reach
            // the end states.
            var battleLastConditionEffectCtrl = new BattleLastConditionEffectCtrl(this.battleCamera, param.LastCondition, param.FinishType, param.IsTimeup, () =>
            {
                // ラストエフェクト終了後
                this.currentCoroutine =
                    StartCoroutine(this.WaitPlayerStatus(
                        // 相手がPreEnd状態であること
                        p => {
                            Status playerStatus = PhotonPlayerExt.GetStatus(p);

                            // 相手の接続切れなら、自分はすぐ続ける
                            return ! this.IsEachConnected() || ( playerStatus == Status.PreEnd || playerStatus == Status.End);
                        },
                        () =>
                        {
                            // Once both sides are in the end states, the win/lose effect starts
                            // with the same end parameters.
                            this.WinLoseEffectStart(param);

                             // ラストメッセージ、カウント終了表示
                            BattleUIInstantMessage.OnLastEffectEnd();
                        }));
            });
            // The effect and its end callback begin only here, after the report and end message
            // are set up.
            battleLastConditionEffectCtrl.Play();
        }

        /// <summary>
        /// 終了調節に関するイベントが終わるまで待機する
        /// </summary>
        /// <param name="param">param</param>
        private IEnumerator WaitCloseCommonDialogAndStopIndicator(BattleMainModel.PreEndParam param)
        {
            // ダイアログが開いている（もしくは画面遷移処理）なら終了しない
            while (Utility.IsCurrentScreen<UICommonDialog>())
            {
                // Polls each frame while a common dialog is the current screen, so the end effects
                // never run under an open dialog.
                yield return null;
            }
            
            // Order is: dialogs closed, then the indicator stopped and fully finished, then
            // PreEndAction.
            this.WaitStopIndicator(()=> this.PreEndAction(param));
        }

        /// <summary>
        /// 対戦終了時にサーバータイムを再取得
        /// </summary>
        /// <param name="isPause">isPause</param>
        private void OnApplicationPause(bool isPause)
        {
            // Unity pause callback: on resume the server time is fetched again, but not in PreEnd
            // or End, and only if the connector instance field already exists.
            if (!isPause &&
                // Destroyで呼ばれた時に、サーバータイムが作られていない状態になることがあるため（インスタンス生成前）
                PhotonConnector.instance != null
                // サーバータイムを再取得すると、ワールド生成時のUnitProcessStepで次の時間が短くなり、クリアエフェクト等のゲーム外の描画時間が早まる問題があったので
                // 終了ではサーバー時間更新をしないようにする
                && this.CurrentStatus != Status.PreEnd && this.CurrentStatus != Status.End)
            {
                PhotonConnector.Instance.ServerTime.FetchServerTime();
            }
        }

        /// <summary>
        /// 敗北時は一旦ボタンメニューを挟む
        /// </summary>
        /// <param name="sendResultAction"> APIを呼んで遷移させるAction</param>
        private void ShowResultButtonTipsMenu(System.Action sendResultAction)
        {
            // The combined delegate first sets the tap index to 2 and then runs the given action.
            System.Action action = () => this.loseMenuTapIndex = 2;
            action += sendResultAction;
            
            // -1 marks the menu as shown but not yet tapped.
            this.loseMenuTapIndex = -1;
            // Single-button menu; its button runs the combined action above.
            BattleUITipsMenu.Show1Button(BattleUITipsMenu.ButtonType.Result, action);
        }

        /// <summary>
        /// PhotonCommandの準備
        /// </summary>
        private void SetupPhotonCommand()
        {
            // The command system is initialized before the exception hook is added and the RPC
            // command is registered.
            SyncBaseCommand.Initialize();
            
            // 同期
            SyncBaseCommand.ExceptionEvent += new Action<SyncBaseCommand.ErrorStatus>(this.CommandException);
            // The command object comes from the connector registration; OnUpdate and the end flow
            // read it through PhotonCommand.
            this.PhotonCommand = PhotonConnector.Instance.RegisterRpcCommand<BattlePhotonCommand>();
        }

        /// <summary>
        /// PhotonEventの準備
        /// </summary>
        private void SetupPhotonEvent()
        {
            // The constructor takes the reconnect-end handler and the PhotonErrorHandler overload
            // that matches its delegate type.
            this.PhotonEvent = new BattlePhotonEvent(this.ReconectEnd, this.PhotonErrorHandler);
            // Disconnect, failed-connect, connection-fail and left-room hooks all go to error
            // handler overloads. During Battle these move to Reconnect; otherwise they force a
            // disconnect.
            this.PhotonEvent.OnDisconnectedFromPhotonHook += this.PhotonErrorHandler;
            this.PhotonEvent.OnFailedToConnectToPhotonHook += this.PhotonErrorHandler;
            this.PhotonEvent.OnConnectionFailHook += this.PhotonErrorHandler;
            this.PhotonEvent.OnLeftRoomHook += this.PhotonErrorHandler;
            // The opponent leaving the room starts the timed reconnection wait instead.
            this.PhotonEvent.OnPhotonPlayerDisconnectedHook += this.OnOtherPlayerLeftRoom;
            this.PhotonEvent.OnPhotonPlayerPropertiesChangedHook += this.OnPhotonPlayerPropertiesChanged;
            // Registers the receiver with the connector so these hooks are raised.
            PhotonConnector.Instance.RegisterReceiver(this.PhotonEvent);
        }

        /// <summary>
        /// PhotonCommand、PhotonEventの終了処理
        /// </summary>
        private void FinalizePhotonSettings()
        {
            // 同期
            SyncBaseCommand.ExceptionEvent -= new Action<SyncBaseCommand.ErrorStatus>(this.CommandException);
            // Removal works with a new delegate instance because delegates compare equal by target
            // and method.
            SyncBaseCommand.Finalize();
        }

        /// <summary>
        /// 両者が指定した状態になるまで待つ
        /// </summary>
        /// <param name="predicate">状態を渡しbool</param>
        /// <param name="callback">コールバック</param>
        /// <returns></returns>
        private IEnumerator WaitPlayerStatus(Predicate<PhotonPlayer> predicate, Action callback)
        {
            // Any with a negated predicate means the loop runs until every player in the list
            // passes; with an empty list the callback runs at once.
            while (PhotonNetwork.playerList.Any(p => !predicate(p)))
            {
                yield return null;
            }

            // Cleared before the callback, since callbacks often start the next wait and store
            // that handle in the same field.
            this.currentCoroutine = null;

            // A null callback is allowed; the wait then just ends.
            if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// 相手のCustomProperty更新時受信ハンドラ
        /// </summary>
        /// <param name="playerAndUpdatedProps">プレイヤー情報</param>
        private void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps)
        {
            // Payload layout: element 0 is the player, element 1 the hashtable of changed
            // properties.
            var photonPlayer = playerAndUpdatedProps[0] as PhotonPlayer;
            var props = playerAndUpdatedProps[1] as ExitGames.Client.Photon.Hashtable;

            // Only remote players' changes carrying the s key are handled; the local player's own
            // updates are ignored.
            if (! photonPlayer.isLocal && props.ContainsKey("s"))
            {
                // The stored int is cast back to Status, and a value equal to the last seen enemy
                // status is dropped.
                Status enemyStatus = (Status)(int)props["s"];

                if ( enemyStatus != this.currentEnemyStatus )
                {
                    this.OnEnemyStatusChanged(enemyStatus);
                }
            }
        }

        /// <summary>
        /// 相手の状態の更新
        /// </summary>
        /// <param name="status">新たな状態</param>
        private void OnEnemyStatusChanged(Status status)
        {
            // 相手の状態取得
            switch (status)
            {
                // 相手が再接続終了
                case Status.ReconnectEnd:
                    // 相手の再接続を待ち中の時に、自分が続ける
                    if(this.CurrentStatus == Status.WaitReconnect)
                    {
                        // The opponent finished reconnecting while this client was waiting for it,
                        // so this side enters ReconnectEnd too, which starts the resync in
                        // OnStatusChanged.
                        this.ChangeState(Status.ReconnectEnd);
                    }
                    break;

                //バトル中に相手が投了したら
                case Status.Pause:
                    if(this.CurrentStatus == Status.Battle)
                    {
                        // An opponent Pause during Battle takes the same path as a failed sync
                        // command: both clients pause and resynchronise.
                        this.CommandException(SyncBaseCommand.ErrorStatus.ErrorCause);
                    }
                    // 自分が終了演出中に相手が投了したお知らせ来たらPreEndのまま返す。
                    else if(this.CurrentStatus == Status.PreEnd)
                    {
                        // In PreEnd, an opponent Pause is answered with this side's win/lose
                        // result and the local state stays PreEnd.
                        this.PhotonCommand.SendWinLose();
                    }
                    break;

                // 相手が再接続終了を終えた時
                case Status.WaitReconnect:
                case Status.Reconnect:
                    // 自分が終了演出中に、相手のバトル中離脱フラグライン来たらPreEndのまま返す。
                    if(this.CurrentStatus == Status.PreEnd)
                    {
                        // An opponent dropping into a reconnect state while this client is ending
                        // gets the same win/lose answer.
                        this.PhotonCommand.SendWinLose();
                    }
                    break;

                // 相手が終了経由にきたら
                case Status.PreEnd:
                case Status.End:

                    // 再接続待ちの時にこちらが接続切れても、
                    // 終了演出中だったらここで終了処理呼ばれて、終了済みフラグだけ記録して、
                    // 相手または自分が誤判定で動き出して終了処理だと思考が止まるのを避けたいので処理後返事を返す
                    if(this.CurrentStatus == Status.Pause || this.CurrentStatus == Status.Reconnect || this.CurrentStatus == Status.WaitReconnect)
                    {
                        // If the opponent is ending while this client is paused or reconnecting,
                        // this side asks for the win/lose result.
                        this.PhotonCommand.SendRequestWinLose();
                    }
                    break;
            }

            // 相手の状態更新
            this.currentEnemyStatus = status;
        }

        /// <summary>
        /// 自分の状態が更新された時のハンドラ
        /// </summary>
        /// <param name="status">新たな状態</param>
        private void OnStatusChanged(Status status)
        {
            // 自分の状態取得
            switch (status)
            {
                // 自分が再接続完了
                case Status.ReconnectEnd:
                    // ReconnectEnd is accepted only when coming from Reconnect or WaitReconnect;
                    // otherwise it logs an error and skips the rest.
                    if (this.prevStatus!= Status.Reconnect && this.prevStatus != Status.WaitReconnect)
                    {
                        Debug.LogError("Status.ReconnectEnd :: prevStatus is wrong! " + this.prevStatus);
                        return;
                    }

                    UISceneManager.StopIndicator();
                    // 相手が終了演出ずみならその情報を送る
                    if (this.currentEnemyStatus == Status.PreEnd || this.currentEnemyStatus == Status.End)
                    {
                        // An opponent already in the end states means no resync: this side asks
                        // for the result instead. Otherwise CommandException with ReconnectionEnd
                        // starts the full pause-and-resync.
                        this.PhotonCommand.SendRequestWinLose();
                    }
                    // 相手がバトル中か再接続待ち中なら自分も戻る
                    else
                    {
                        // 自分が再接続したので相手の状態を知りたいため
                        // Event（PUN/PhotonEvent.RaiseEvent）ではなく
                        // RPC（PUN/PhotonCustomProperty.Status）のコマンドでもらうことにする
                        this.CommandException(SyncBaseCommand.ErrorStatus.ReconnectionEnd);
                    }
                    break;
                    
                // 対戦相手がルームに入ったら
                case Status.WaitPrestart:
                    // An error stored during start-up wins first; then not in a room gives
                    // PlayerDisconnect with a loss, and a player count other than 2 gives
                    // EnemyDisconnect with a win.
                    if (this.photonErrorHandlerData != null)
                    {
                        this.PhotonEvent.ForceDisconnect(this.photonErrorHandlerData.Value);
                    }
                    else if (! PhotonNetwork.inRoom)
                    {
                        this.PhotonEvent.ForceDisconnect(
                            new PhotonErrorHandlerData(DialogType.PlayerDisconnect, BattleFinishType.Lose, true));
                    }
                    else if (PhotonNetwork.playerList.Length != 2)
                    {
                        this.PhotonEvent.ForceDisconnect(
                            new PhotonErrorHandlerData(DialogType.EnemyDisconnect, BattleFinishType.Win, true));
                    }
                    // バトル開始
                    else
                    {
                        // LoadingIndicatorを止める
                        this.WaitStopIndicator(this.WaitPreStartAction);
                    }
                    // Only with exactly two players in the room and no stored error does the start
                    // time sharing begin.
                    break;
                
                // 自分がルームから退室したら再接続準備
                case Status.WaitReconnect:
                case Status.Reconnect:
                    // Reconnect and WaitReconnect share this branch, so a move between them does
                    // not restart the indicator when the previous status is the same one.
                    if (prevStatus == status)
                    {
                        break;
                    }
                
                    // No indicator once the disconnect has been handled; the end flow manages the
                    // screen from then on.
                    if (this.HasProcessedDisconnectHandler)
                    {
                        break;
                    }                            
                
                    // バトル終了時にKuruKuruアイコンをオフにしないといつまでもクルクルしてるので
                    if (!BattleWinLoseConditionModel.IsFinish)
                    {
                        // The indicator is started only if the battle is not yet decided and no
                        // ring icon is already showing.
                        if ((UISceneManager.Instance.State & UISceneManager.StateEnum.KuruKuru) == 0)
                        {
                            UISceneManager.StartIndicator(true);    
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Handles the opponent's give-up: stops the indicator, moves to PreEnd, then shows the
        /// enemy-give-up dialog. Tapping the dialog ends the battle with the given finish type,
        /// marked as a give-up, with the current IsConfirm value.
        /// </summary>
        public void OnReceiveGiveup(BattleFinishType finishType)
        {
            //投了フラグが帰って来たらIndicator非表示
            UISceneManager.StopIndicator();

            this.ChangeState(Status.PreEnd);

            //投了フラグ帰って来たら勝つ
            Daughters.Tuple<string, string> text = GetDialogText(DialogType.EnemyGiveUp);
            UICommonDialog.Show(text.A, UICommonDialog.ButtonStyle.Positive, text.B,
             index =>
                {
                    // The battle ends only when the dialog is dismissed; the tapped index is not
                    // used.
                    BattleMainModel.Instance.BattleEnd(finishType, false, true, false, null, this.PhotonCommand.IsConfirm);
                }, true);
        }

        /// <summary>
        /// 通信エラー時にPhotonEvent.ForceDisconnect()の呼び出し元
        /// ほかオーバーロードになっているのは、同期関連のエラー処理が複数呼ばれるのを防ぐことで
        /// 同シグネチャ（引数）になっているのはPhotonを利用した通常関数扱いになるため
        /// </summary>
        /// <param name="dialogType">ダイアログ種別</param>
        /// <param name="finishType">バトル終了種別</param>
        /// <param name="isConnectionError">通信エラーか</param>
        /// <param name="isGiveup">The Giveup flag.</param>
        /// <param name="isTimeup">The Timeup flag.</param>
        public void PhotonErrorHandler(DialogType dialogType, BattleFinishType finishType, bool isConnectionError, bool isGiveup, bool isTimeup)
        {
            // 一度でも呼ばれていたら次はもう呼ばないようにする
            if (this.HasProcessedDisconnectHandler)
            {
                // Loading非表示
                if ((UISceneManager.Instance.State & UISceneManager.StateEnum.KuruKuru) == UISceneManager.StateEnum.KuruKuru)
                {
                    // A repeat call only stops a ring icon that is still showing, and nothing else
                    // happens.
                    UISceneManager.StopIndicator();
                }

                return;
            }
            // Set before any branch; the deferring branches below clear it again.
            this.HasProcessedDisconnectHandler = true;

            // 「投降」を選択した場合
            // serverTime.DeltaTimeが止まっており、演出時間が終了しなかった時の処理
            bool isForceEnd = this.PhotonCommand.IsConfirm;

            // 通信エラーにより、終了報酬確定演出ありの場合
            if (BattleWinLoseConditionModel.IsFinish && !isForceEnd)
            {
                // 開始WAIT状態中にエラーが出た場合、接続中アイコンが残ったままになる事に対応
                if (CurrentStatus == Status.WaitPrestart || this.CurrentStatus == Status.PreStart)
                {
                    // エラー処理（アプリが落ちたりする緊急避難処理）の保留
                    if (this.photonErrorHandlerData == null)
                    {
                        // With the result already decided and no forced end, an error during start
                        // is stored, keeping only the first one. In any other state the call just
                        // returns with the flag left set.
                        this.photonErrorHandlerData = new PhotonErrorHandlerData(dialogType, finishType, isConnectionError);
                    }

                    // 再接続に対応するために変えていたフラグを元に戻しておく。
                    this.HasProcessedDisconnectHandler = false;
                }
                return;
            }

            // 開始前、終了演出中、終了演出後に通信エラーが起きたらそのまま接続終了する。
            if (this.CurrentStatus == Status.WaitPrestart || this.CurrentStatus == Status.PreStart || this.CurrentStatus == Status.PreEnd)
            {
                // エラー処理（アプリが落ちたりする緊急避難処理）の保留
                if (this.photonErrorHandlerData == null)
                {
                    // Errors in the start or PreEnd states are deferred the same way; the first
                    // stored one is kept and later ones are dropped.
                    this.photonErrorHandlerData = new PhotonErrorHandlerData(dialogType, finishType, isConnectionError);
                }

                // 再接続に対応するために変えていたフラグを元に戻しておく。
                this.HasProcessedDisconnectHandler = false;

                return;
            }

            // ユーザの接続切れにより保留されてた、エラー処理の反映
            // バトル中にエラーが起きた場合、以前の相手の接続切れで保留されていたエラーがあっても無効にして
            // 再度エラー処理関数で設定された物を使う。バトル中はそのまま接続終了だからこちらでよい
            if (this.photonErrorHandlerData != null)
            {
                // A stored error replaces the arguments, so the dialog and finish type come from
                // the earlier error.
                dialogType = this.photonErrorHandlerData.Value.DialogType;
                finishType = this.photonErrorHandlerData.Value.FinishType;
                isConnectionError = this.photonErrorHandlerData.Value.IsConnectionError;
            }

            // 相手の投了により、終了報酬確定演出中でコールバック処理で投了又は時間切れ終了を呼ぶ時
            // 演出を全て切って、終了処理に移る
            if (this.currentCoroutine != null)
            {
                // Cancels any pending player-status or confirmation wait, so its callback cannot
                // run after the forced end.
                this.StopCoroutine(this.currentCoroutine);
                this.currentCoroutine = null;
            }
            // 終了状態ではなくバトル中にエラーが終きたら
            PhotonConnector.Instance.Offline();
            // The connection is taken offline and message dispatch stops; OnAwake is where
            // dispatch was turned on.
            PhotonNetwork.isMessageQueueRunning = false;

            // Loading非表示
            UISceneManager.StopIndicator();

            // ●終了状態に移行。
            this.ChangeState(Status.PreEnd);

            // バトル終了
            // 通信エラーダイアログから戻った時はBattleUIInstantMessageが既に生成されているので表示する
            if (isConnectionError)
            {
                // Only connection errors record a connection-error finish in the win/lose model.
                BattleWinLoseConditionModel.ConnectionError(finishType);
            }

            // 通信エラーがあるので、このフラグはくると通信できないから使えない
            this.PhotonCommand.ExistInRoom();

            // The dialog text comes from the final dialog type, stored or given; an undefined type
            // throws.
            Daughters.Tuple<string, string> text = GetDialogText(dialogType);
            UICommonDialog.Show(text.A, UICommonDialog.ButtonStyle.Positive, text.B,
                index =>
                    {
                        // The battle ends only when the dialog is dismissed, with the final
                        // arguments and the forced-end flag captured above.
                        BattleMainModel.Instance.BattleEnd(finishType, isTimeup, isGiveup, isConnectionError, null, isForceEnd);
                    }, true);
        }

        /// <summary>
        /// 通信エラー時にPhotonEvent.ForceDisconnect()の呼び出し元
        /// </summary>
        public void PhotonErrorHandler()
        {
            // 通常バトル中
            if (this.CurrentStatus == Status.Battle && !this.HasProcessedDisconnectHandler && !BattleWinLoseConditionModel.IsFinish)
            {
                // During an undecided, unhandled battle a disconnect leads to Reconnect. In
                // Reconnect nothing happens, so a failure during the retry keeps waiting; any
                // other state forces a disconnect.
                this.ChangeState(Status.Reconnect);
            }
            // 再接続失敗なら切断
            else if (this.CurrentStatus != Status.Reconnect)
            {
                this.PhotonEvent.ForceDisconnect();   
            }
        }

        /// <summary>
        /// 通信エラー時にPhotonEvent.ForceDisconnect()の呼び出し元
        /// </summary>
        public void PhotonErrorHandler(DisconnectCause cause)
        {
            // 通常バトル中ならば
            if (this.CurrentStatus == Status.Battle && !this.HasProcessedDisconnectHandler && !BattleWinLoseConditionModel.IsFinish)
            {
                // Same decision as the parameterless overload; the cause argument does not change
                // which branch is taken.
                this.ChangeState(Status.Reconnect);
            }
            // 再接続失敗なら切断
            else if(this.CurrentStatus != Status.Reconnect)
            {
                this.PhotonEvent.ForceDisconnect();
            }
        }

        /// <summary>
        /// ルームを退室した際のハンドラ
        /// </summary>
        /// <param name="photonPlayer">プレイヤー情報</param>
        private void OnOtherPlayerLeftRoom(PhotonPlayer photonPlayer)
        {
            // 再接続トライ
            if (this.CurrentStatus == Status.Battle && !this.HasProcessedDisconnectHandler && !BattleWinLoseConditionModel.IsFinish)
            {
                // 待機の開始
                this.waitReconnectionCounter = 0;
                // The counter is reset before the state change, so the timeout is measured from
                // the moment the opponent left.
                this.ChangeState(Status.WaitReconnect);
            }
            // バトル中でない他状態での離脱なら切断
            else
            {
                // Outside an undecided battle, the opponent leaving ends the connection at once.
                this.PhotonEvent.ForceDisconnect();
            }
        }

        /// <summary>
        /// 再接続処理終了時のハンドラ
        /// </summary>
        private void ReconectEnd()
        {
            // バトル中
            if (this.HasProcessedDisconnectHandler || (this.CurrentStatus != Status.Reconnect && this.CurrentStatus != Status.WaitReconnect))
            {
                // If already handled, or not in a reconnect state, this side only stops the
                // indicator.
                UISceneManager.StopIndicator();
            }
            else
            {
                // Otherwise ReconnectEnd starts the resync or result request in OnStatusChanged.
                this.ChangeState(Status.ReconnectEnd);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// ダイアログ文言を返す
        /// </summary>
        /// <param name="dialogType">表示するダイアログ文言に応じたタイプ</param>
        /// <returns>文言。第一がタイトル。第二がボタン表示</returns>
        private static Daughters.Tuple<string, string> GetDialogText(DialogType dialogType)
        {
            // Returns a pair: A is the dialog message and B the button label, both looked up by
            // key.
            switch (dialogType)
            {
                // 自分がネットワークのエラーのためプレイヤーを強制切断した時
                case DialogType.PlayerDisconnect:
                    return new Daughters.Tuple<string, string>(DMUtility.GetDicMappedString("BATTLE_SYNC_ERROR_DIALOG_PLAYER_NETWORK_DISCONNECT_DES"),
                        DMUtility.GetDicMappedString("BATTLE_SYNC_ERROR_DIALOG_PLAYER_NETWORK_DISCONNECT_OK"));

                // 相手が自分とのコンフィクト中にネットワークのエラーのため相手だけが強制切断した時
                case DialogType.EnemyDisconnect:
                    return new Daughters.Tuple<string, string>(DMUtility.GetDicMappedString("BATTLE_SYNC_ERROR_DIALOG_ENEMY_NETWORK_DISCONNECT_DES"),
                        DMUtility.GetDicMappedString("BATTLE_SYNC_ERROR_DIALOG_ENEMY_NETWORK_DISCONNECT_OK"));

                // 相手が降参して対戦が終わったとき
                case DialogType.EnemyGiveUp:
                    return new Daughters.Tuple<string, string>(DMUtility.GetDicMappedString("BATTLE_SYNC_ERROR_DIALOG_ENEMY_GIVE_UP_DES"),
                        DMUtility.GetDicMappedString("BATTLE_SYNC_ERROR_DIALOG_ENEMY_GIVE_UP_DES_OK"));

                // その他原因の強制切断
                case DialogType.OtherReason:
                    return new Daughters.Tuple<string, string>(DMUtility.GetDicMappedString("BATTLE_SYNC_ERROR_DIALOG_OTHERS_ERROR_DES"),
                        DMUtility.GetDicMappedString("BATTLE_SYNC_ERROR_DIALOG_OTHERS_ERROR_OK"));
            }

            // Reached only for a value that is not one of the four members.
            throw new UnityException("error type undefined");
        }


        /// <summary>
        /// 通信エラーの原因を特定する
        /// </summary>
        /// <param name="status"> エラーが起きた理由</param>
        private void CommandException(SyncBaseCommand.ErrorStatus status)
        {
            // Logged for every call, including ones dropped by the checks below.
            Debug.LogWarning("SyncCommand exception cause. ::" + status);

            // 自分が通信エラー or 切断した or 相手がポーズ状態中
            if (this.HasProcessedDisconnectHandler || this.CurrentStatus == Status.Pause)
            {
                // Ignored after the disconnect has been handled, or while already paused, so only
                // one resync runs at a time.
                return;
            }

            // 再接続で自分だけが起動した場合もエラーになるが、バトル中以外は同期関連処理を行わない
            if (this.CurrentStatus != Status.Battle && this.CurrentStatus != Status.ReconnectEnd)
            {
                // 保留されていたエラー処理があるなら実行して終了
                if ( this.photonErrorHandlerData != null)
                {
                    // Outside Battle and ReconnectEnd no resync is started; a stored error, if
                    // any, is replayed as a forced disconnect.
                    this.PhotonEvent.ForceDisconnect(this.photonErrorHandlerData.Value);
                }

                return;
            }

            // 互いにポーズ状態になるまで待つ
            this.currentCoroutine = 
                StartCoroutine(
                    this.WaitPlayerStatus(
                        p => PhotonPlayerExt.GetStatus(p) == Status.Pause,
                        this.PreSyncAll)
                );

            // ローディングを開始
            this.WaitStopIndicator(()=> 
            {
                // The pause wait started above needs every player, this client included, to
                // publish Pause; this client pauses here, after the indicator has fully stopped.
                LoadingIndicator loadingIndicator = UISceneManager.StartIndicator(true);
                loadingIndicator.Label.text = DMUtility.GetDicMappedString("BATTLE_SYNC_CONNECTING");
                Pause();
            });
        }

        /// <summary>
        /// すべてを同期するための準備
        /// </summary>
        private void PreSyncAll()
        {
            // Returns at once when this client already published ready, so a second pause-complete
            // callback does not rebuild again.
            if (PhotonCustomProperty.AllSyncReady)
            {
                return;
            }

            // Taken before pending commands run and before the server time fetch, and later passed
            // through SyncAll to SyncAllEnd.
            double syncStartTime = (double)PhotonConnector.Instance.ServerTime.Current;
            
            //未実行のコマンドが残っていたら実行する
            BasicCommand.ExecuteCommands();

            // 同期用の時刻を仕込む前にすでに仕込まれていたものがあった場合にここでクリアすることで同期した後には影響しないようにできます
            PhotonConnector.Instance.ServerTime.ClearAction();
            // Pending timer actions are cleared before the fetch, so no action set before the
            // resync fires afterwards.
            PhotonConnector.Instance.ServerTime.FetchServerTime();

            // Only the non-master tears down its views and resets its models; the master keeps its
            // state as the source it will send.
            if (!PhotonNetwork.isMasterClient)
            {
                // The map occupancy is rebuilt from static map objects before units are reset.
                this.ResetObjectMapInfo();

                // DrawPriority順にしていないが、それを守る
                List<BattleBuildingModel> buildingModels = BattleBuildingModel.BuildingModels;
                // Buildings are walked from the last one to the first; views are destroyed only
                // where a MilitaryCenter display exists, but every model is reset.
                for (int i = buildingModels.Count - 1; 0 <= i; i--)
                {
                    MilitaryCenter d = DisplayObject.GetDisplayObject(buildingModels[i]) as MilitaryCenter;
                    if (d != null)
                    {
                        d.DestroyViewForRecreate();
                    }

                    buildingModels[i].ResetForRecreate();
                }
                // Reinitialized after the buildings are reset and before the units.
                Garrison.Initialize();

                List<BattleHeroModel> heroModels = BattleHeroModel.HeroModels;
                // Heroes go in forward order with the count cached at the start; each model is
                // reset even when it has no hero view.
                for (int i = 0, c = heroModels.Count; i < c; ++i)
                {
                    Hero hero = DisplayObject.GetDisplayObject(heroModels[i]) as Hero;
                    if (hero != null)
                    {
                        hero.DestroyViewForRecreate();
                    }

                    heroModels[i].ResetForRecreate();
                }

                List<BattleWeaponModel> weaponModels = BattleWeaponModel.WeaponModels;
                // Weapons, workers, harvesters and resource lands are walked from last to first in
                // the same destroy-then-reset pattern.
                for (int i = weaponModels.Count - 1; 0 <= i; --i)
                {
                    Weapon weapon = DisplayObject.GetDisplayObject(weaponModels[i]) as Weapon;
                    if (weapon != null)
                    {
                        weapon.DestroyViewForRecreate();
                    }

                    weaponModels[i].ResetForRecreate();
                }

                List<BattleWorkerModel> workerModels = BattleWorkerModel.WorkerModels;
                for (int i = workerModels.Count - 1; 0 <= i; --i)
                {
                    Worker worker = DisplayObject.GetDisplayObject(workerModels[i]) as Worker;
                    if (worker != null)
                    {
                        worker.DestroyViewForRecreate();
                    }

                    workerModels[i].ResetForRecreate();
                }

                List<BattleHarvesterModel> harvesterModels = BattleHarvesterModel.HarvesterModels;
                for (int i = harvesterModels.Count - 1; 0 <= i; --i)
                {
                    Harvester h = DisplayObject.GetDisplayObject(harvesterModels[i]) as Harvester;
                    if (h != null)
                    {
                        h.DestroyViewForRecreate();
                    }

                    harvesterModels[i].ResetForRecreate();
                }

                List<BattleResourceLandModel> resourceLands = BattleResourceLandModel.ResourceLands;
                for (int i = resourceLands.Count - 1; 0 <= i; --i)
                {
                    ResourceLand r = DisplayObject.GetDisplayObject(resourceLands[i]) as ResourceLand;
                    if (r != null)
                    {
                        // Resource lands use DestroyDisplayObject instead of the view-recreate
                        // call used for the other kinds.
                        r.DestroyDisplayObject();
                    }

                    resourceLands[i].ResetForRecreate();
                }

                // 念のため、初期化処理完了させる等の確認
                BattleBasicModel.StepAllModels(0);

                // Thumbnails are closed and their avoidance state reinitialized after the models
                // are stepped.
                BattleUIThumbBase.CloseAll();
                BattleUIThumbAvoidance.Initialize();
            }

            // Publishes ready, then waits until every player is ready before SyncAll runs with the
            // captured start time.
            PhotonCustomProperty.AllSyncReady = true;
            this.currentCoroutine = StartCoroutine(this.WaitPlayerStatus(
                p => PhotonPlayerExt.GetAllSyncReady(p),
                () => this.SyncAll(syncStartTime)));
        }

        /// <summary>
        /// 同期処理
        /// </summary>
        /// <param name="syncStartTime">相手がREADY状態になった時の時刻</param>
        private void SyncAll(double syncStartTime)
        {
            // Both clients clear pending sync commands before any state is sent.
            SyncBaseCommand.Clear();

            // スレーブはマスターが時刻を設定するのを待つ
            if (!PhotonNetwork.isMasterClient)
            {
                // The non-master stops here and does not call SyncAllEnd from this method.
                return;
            }

            //　マスターは時刻を設定した後に同期処理用のコマンドを送る
            List<BattleResourceLandModel> resourceLands = BattleResourceLandModel.ResourceLands;
            // The master sends full state in a fixed order: resource lands, heroes with skills and
            // buffs, weapons, buildings, harvesters, workers, both battalions, and the last
            // executed sequence ID.
            for (int i = 0, iMax = resourceLands.Count; i < iMax; i++)
            {
                this.PhotonCommand.SendSyncResourceLand(resourceLands[i]);
            }

            List<BattleHeroModel> heroModels = BattleHeroModel.HeroModels;
            for (int i = 0, iMax = heroModels.Count; i < iMax; i++)
            {
                this.PhotonCommand.SendSyncHero(heroModels[i]);
                this.PhotonCommand.SendSyncHeroSkillsAndBuffs(heroModels[i]);
            }

            List<BattleWeaponModel> weaponModels = BattleWeaponModel.WeaponModels;
            for (int i = 0, iMax = weaponModels.Count; i < iMax; i++)
            {
                this.PhotonCommand.SendSyncWeapon(weaponModels[i]);
            }

            List<BattleBuildingModel> buildingModels = BattleBuildingModel.BuildingModels;
            for (int i = 0, iMax = buildingModels.Count; i < iMax; i++)
            {
                this.PhotonCommand.SendSyncBuilding(buildingModels[i]);
            }

            List<BattleHarvesterModel> harvesterModels = BattleHarvesterModel.HarvesterModels;
            for (int i = 0, iMax = harvesterModels.Count; i < iMax; i++)
            {
                this.PhotonCommand.SendSyncHarvester(harvesterModels[i]);
            }

            List<BattleWorkerModel> workerModels = BattleWorkerModel.WorkerModels;
            for (int i = 0, iMax = workerModels.Count; i < iMax; i++)
            {
                this.PhotonCommand.SendSyncWorker(workerModels[i]);
            }

            this.PhotonCommand.SendSyncBattalion(BattleBattalionModel.Get(DataModel.BattleCondition.MyArmy.GroupID));
            this.PhotonCommand.SendSyncBattalion(BattleBattalionModel.Get(DataModel.BattleCondition.EnemyArmy.GroupID));
            this.PhotonCommand.SendSyncLastExecSequenceID();

            // The master goes straight into the closing handshake after its sends.
            this.SyncAllEnd(syncStartTime);
        }

        /// <summary>
        /// すべてを同期して戻る
        /// </summary>
        public void SyncAllEnd(double syncStartTime = 0)
        {
            // Clears the ready flag and waits until every player has cleared it, which marks the
            // end of the data exchange.
            PhotonCustomProperty.AllSyncReady = false;
            this.currentCoroutine = StartCoroutine(this.WaitPlayerStatus(
                p => ! PhotonPlayerExt.GetAllSyncReady(p),
                () =>
                    {
                        // マスターは開始時間を設定して待つ
                        if (PhotonNetwork.isMasterClient)
                        {
                            BattlePhotonServerTime serverTime = PhotonConnector.Instance.ServerTime;
                            // The master moves its starting point by 2 minus the captured sync
                            // start time, schedules resume 2 seconds from now, and publishes the
                            // new point.
                            serverTime.SetStartingPoint(serverTime.StartingPoint - syncStartTime + 2d);
                            serverTime.SetTimerAction(serverTime.Current + 2d, ResumeForSyncAll);
                            PhotonCustomProperty.StartingPoint = serverTime.StartingPoint;
                        }
                        // スレーブはマスタークライアントが設定した時刻が来るのを待つ
                        else
                        {
                            BattlePhotonServerTime serverTime = PhotonConnector.Instance.ServerTime;
                            double startPoint = serverTime.StartingPoint;
                            // The non-master waits for the master to publish a starting point
                            // above the one this client held, that is, a new one.
                            this.currentCoroutine = StartCoroutine(this.WaitPlayerStatus(
                                p => !p.isMasterClient || PhotonPlayerExt.GetStartingPoint(p) > startPoint,
                                () =>
                                {
                                    // 相手の時刻からあと何秒ということにして、時刻同期
                                    double masterStartTime = PhotonPlayerExt.GetStartingPoint(PhotonNetwork.masterClient);
                                    // As at start, the master's point is turned into an offset
                                    // from this client's current time, and resume is scheduled 2
                                    // seconds later.
                                    serverTime.SetStartingPoint(masterStartTime - serverTime.Current);
                                    serverTime.SetTimerAction(serverTime.Current + 2d, ResumeForSyncAll);
                                    
                                    // Published here as well before the battle UI resources are
                                    // recreated.
                                    PhotonCustomProperty.StartingPoint = serverTime.StartingPoint;

                                    // 再接続時のユニットの残留防止処理で行ったトランスフォーム操作対策に戦闘関係の表示リソースを再作成する
									BattleUIController.Instance.ResetForRecreate();
                                }));
                        }
                    })
            );
        }

        /// <summary>
        /// 再開処理
        /// </summary>
        private void ResumeForSyncAll()
        {
            // 前の接続切りの影響で切り替わってる可能性がある現在のマスタークライアントを元々のマスタークライアントに戻す
            if (this.prevStatus == Status.ReconnectEnd
                // マスタークライアントだがいずれの判定も灰色（自分と相手が同じ状態）
                && PhotonNetwork.playerList.Length == 2
                && PhotonNetwork.isMasterClient)
            {
                // Ownership is reassigned only on the master, right after a ReconnectEnd, with
                // exactly two players.
                PhotonPlayer masterClient = PhotonNetwork.masterClient;
                // With two players, the first other player is the opponent.
                PhotonPlayer otherClient = PhotonNetwork.otherPlayers[0];

                // PhotonViewがついている必要があり、つまり表示オブジェクトを所持する物をさがしだして強制処理

                // 高速化のため変数扱いをめいじる
                DisplayObject displayObject;
                int displayOwnerID;

                // プールされているヒーローで、リモートのみなら
                List<BattleHeroModel> heroModels = BattleHeroModel.HeroModels;
                for (int i = 0, iMax = heroModels.Count; i < iMax; i++)
                {
                    displayObject = DisplayObject.GetDisplayObject(heroModels[i]);
                    if (displayObject != null && displayObject.PhotonView != null)
                    {
                        // Models in the player group go to the master's ID, all others to the
                        // other client's ID; objects without a display or PhotonView are skipped.
                        displayOwnerID = heroModels[i].IsPlayerGroup() ? masterClient.ID : otherClient.ID;
                        displayObject.PhotonView.TransferOwnership(displayOwnerID);
                    }
                }
                
                // プールされている武器で、リモートのみなら
                List<BattleWeaponModel> weaponModels = BattleWeaponModel.WeaponModels;
                for (int i = 0, iMax = weaponModels.Count; i < iMax; i++)
                {
                    displayObject = DisplayObject.GetDisplayObject(weaponModels[i]);
                    if (displayObject != null && displayObject.PhotonView != null)
                    {
                        displayOwnerID = weaponModels[i].IsPlayerGroup() ? masterClient.ID : otherClient.ID;
                        displayObject.PhotonView.TransferOwnership(displayOwnerID);
                    }
                }
                
                // プールされている資源採掘場で、リモートのみなら
                List<BattleHarvesterModel> harvesterModels = BattleHarvesterModel.HarvesterModels;
                for (int i = 0, iMax = harvesterModels.Count; i < iMax; i++)
                {
                    displayObject = DisplayObject.GetDisplayObject(harvesterModels[i]);
                    if (displayObject != null && displayObject.PhotonView != null)
                    {
                        displayOwnerID = harvesterModels[i].IsPlayerGroup() ? masterClient.ID : otherClient.ID;
                        displayObject.PhotonView.TransferOwnership(displayOwnerID);
                    }
                }
                
                // プールされている作業員で、リモートのみなら
                List<BattleWorkerModel> workerModels = BattleWorkerModel.WorkerModels;
                for (int i = 0, iMax = workerModels.Count; i < iMax; i++)
                {
                    displayObject = DisplayObject.GetDisplayObject(workerModels[i]);
                    if (displayObject != null && displayObject.PhotonView != null)
                    {
                        displayOwnerID = workerModels[i].IsPlayerGroup() ? masterClient.ID : otherClient.ID;
                        displayObject.PhotonView.TransferOwnership(displayOwnerID);
                    }
                }
            }
            
            // Resume order: battle UI started, indicator stopped, then the battle resumed.
            this.uiController.BattleStart();

            UISceneManager.StopIndicator();

            this.Resume();
        }

        /// <summary>
        /// オブジェクト配置情報をリセットする（再結合時の残留防止用）
        /// </summary>
        private void ResetObjectMapInfo()
        {
            // The occupancy map is reinitialized, a container is built for each army group, and
            // then every static map object type is re-added.
            BattleObjectMapInfo.Initialize();
            var container1 = new BattleObjectMapInfo(DataModel.BattleCondition.MyArmy.GroupID);
            var container2 = new BattleObjectMapInfo(DataModel.BattleCondition.EnemyArmy.GroupID);

            this.SyncMapObjectsList(BattleMapObjectPlacement.MapObjectType.ForbiddenArea);
            this.SyncMapObjectsList(BattleMapObjectPlacement.MapObjectType.Tree0);
            this.SyncMapObjectsList(BattleMapObjectPlacement.MapObjectType.Tree1);
            this.SyncMapObjectsList(BattleMapObjectPlacement.MapObjectType.Tree2);
            this.SyncMapObjectsList(BattleMapObjectPlacement.MapObjectType.Forest0);
            this.SyncMapObjectsList(BattleMapObjectPlacement.MapObjectType.Forest1);
            this.SyncMapObjectsList(BattleMapObjectPlacement.MapObjectType.Stone0);
            this.SyncMapObjectsList(BattleMapObjectPlacement.MapObjectType.Stone1);
            this.SyncMapObjectsList(BattleMapObjectPlacement.MapObjectType.Stone2);
            this.SyncMapObjectsList(BattleMapObjectPlacement.MapObjectType.StoneArea);
            this.SyncMapObjectsList(BattleMapObjectPlacement.MapObjectType.StoneAreaEx1);
            this.SyncMapObjectsList(BattleMapObjectPlacement.MapObjectType.StoneAreaEx2);
            this.SyncMapObjectsList(BattleMapObjectPlacement.MapObjectType.StoneAreaEx3);
            this.SyncMapObjectsList(BattleMapObjectPlacement.MapObjectType.StoneAreaEx4);
            this.SyncMapObjectsList(BattleMapObjectPlacement.MapObjectType.StoneAreaEx5);
            this.SyncMapObjectsList(BattleMapObjectPlacement.MapObjectType.StoneAreaEx6);
            this.SyncMapObjectsList(BattleMapObjectPlacement.MapObjectType.StoneAreaEx7);
            this.SyncMapObjectsList(BattleMapObjectPlacement.MapObjectType.Pond);
        }

        /// <summary>
        /// リストで渡してもらって一個ずつ使用しているマップ情報に入れていく
        /// </summary>
        /// <param name="objectType">オブジェクトのタイプ</param>
        private void SyncMapObjectsList(BattleMapObjectPlacement.MapObjectType objectType)
        {
            // A missing list for a type adds nothing.
            List<BattleMapObjectPlacement> list = BattleMapObjectPlacement.GetList(objectType);
            if (list == null)
            {
                return;
            }

            // Forbidden areas always occupy size 1; other types use their configured size, and a
            // size of 0 adds nothing.
            int size = objectType == BattleMapObjectPlacement.MapObjectType.ForbiddenArea ? 1 : BattleMapObjectPlacement.GetObjectSize(objectType);
            if (size == 0)
            {
                return;
            }

            for (int i = 0, iMax = list.Count; i < iMax; i++)
            {
                // Each placement marks its position and size as blocked in the shared map.
                BattleObjectMapInfo.AllMapAddInviolability(list[i].Position, size);
            }
        }

#endregion
    }
}
