/*
 * Drives the post-battle experience gauges as a per-frame state machine. Initialize reads the
 * battle results, shows and stacks the player, civilization and hero areas, and records the
 * experience each gauge still has to add. It also queues the heroes that level up, then Show fades
 * the panel in. Once the fade completes, Update runs the handler mapped to the current State: it
 * feeds experience in small chunks every frame until none is left, then checks player,
 * civilization and hero level-ups in that order. Each level-up opens a dialog and parks the
 * machine in a waiting state that only OnNextButtonPressed advances, and reaching Finish calls
 * HandleFinish.
 */
using UnityEngine;
using System.Collections.Generic;
using LevelUp;
using DataModel;

namespace BattleResult
{
    /// <summary>
    /// 経験値関連のUIコンポーネント
    /// </summary>
    public class ExpPanelUI : Common.View.UIObject, IUIFadeSupport, IUITweenSupport
    {
        private const string AlphaUpdateMethod = "OnUpdateAlpha";
        private const string CompleteFadeInMethod = "OnCompleteFadeIn";

        /// <summary>
        /// アニメーションの状態
        /// </summary>
        public enum AnimationState
        {
            Hide,                       // 非表示
            Showing,                    // 表示
            UpdateExp,                  // 経験値の更新
            CheckPlayerLevelUp,         // プレイヤーレベルアップのチェック
            CheckCivilizationLevelUp,   // 文明レベルアップのチェック
            CheckHeroLevelUp,           // 英雄レベルアップのチェック
            PlayerLevelUp,              // プレイヤーレベルアップ
            CivilizationLevelUp,        // 文明レベルアップ
            HeroLevelUp,                // 英雄レベルアップ
            Finish,                     // 完了
        }

        public enum ExpType
        {
            Player,                     // プレイヤー
            Civilization,               // 文明
            Alliance,                   // 連盟
            Hero,                       // 英雄
        }

        /// <summary>
        /// Local positions of the stacked areas, top down; DisplayExp hands them out in order to
        /// the areas that are shown, so with no civilization results the player area takes y 148
        /// and the hero area y 108.
        /// </summary>
        private static readonly List<Vector3> DisplayExpPosition = new List<Vector3> { 
            Vector3.up * 148f, Vector3.up * 108f, Vector3.up * 68f, Vector3.up * 28f };

        [SerializeField]
        private UIPanel panel;

        [SerializeField]
        private PlayerExpUI playerExp;

        [SerializeField]
        private CivilizationExpUI civilExp;

        [SerializeField]
        private HeroesExpUI heroExp;

        [SerializeField]
        private GameObject playerExpObj;

        [SerializeField]
        private GameObject civilExpObj;

        [SerializeField]
        private GameObject heroExpObj;

        /// <summary>
        /// Current step of the sequence; Update acts only on states that have an entry in actions,
        /// and every other state waits for a fade or dialog callback to move it on.
        /// </summary>
        public AnimationState State = AnimationState.Hide;
        /// <summary>
        /// Called when the sequence reaches Finish, and again for each next-button press made while
        /// in Finish.
        /// </summary>
        public System.Action HandleFinish;

        private BattleResults results;
        private ILevelUpService levelUpService;
        /// <summary>
        /// Experience still to be fed into each gauge, holding keys only for the result kinds
        /// present; GetRemainExp takes from it one chunk at a time, and the update ends once every
        /// entry is zero or there are no entries.
        /// </summary>
        private Dictionary<ExpType, int> remainExp;
        /// <summary>
        /// Heroes that level up, in result order; one is dequeued each time a hero dialog opens.
        /// </summary>
        private Queue<HeroLevelUpParam> levelUpHeroQueue;
        private Dictionary<int, HeroLevelUpParam> levelUpHeroDict;  // index(heroes)と対応したインデックス番号とQueue格納値を保持する
        private Dictionary<AnimationState, System.Action> actions;
        private GoTween fadeAnim;
        /// <summary>
        /// Optional callback run before each level-up dialog opens; set through
        /// SetBeforeTransitionBackgroundAction.
        /// </summary>
        private System.Action HandleBeforeTransitionBackground;
        /// <summary>
        /// Makes the gauge sound start only on the first frame of an update run; it is cleared
        /// whenever the sound is stopped.
        /// </summary>
        private bool isStartedGaugeSound = false;

        /// <summary>
        /// 初期化
        /// </summary>
        void Awake()
        {
            // Only the states that must act every frame are mapped; Showing, Hide, Finish and the
            // three level-up states are absent, so while a dialog is open Update does nothing and
            // the dialog is not reopened each frame.
            actions = new Dictionary<AnimationState, System.Action>();
            actions[AnimationState.UpdateExp] = UpdateExp;
            actions[AnimationState.CheckPlayerLevelUp] = CheckPlayerLevelUp;
            actions[AnimationState.CheckCivilizationLevelUp] = CheckCivilizationLevelUp;
            actions[AnimationState.CheckHeroLevelUp] = CheckHeroLevelUp;
        }

        /// <summary>
        /// 更新
        /// </summary>
        void Update()
        {
            if (actions.ContainsKey(State)) {
                actions[State].Invoke();
            }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize(BattleResults results)
        {
            // Resets the whole sequence, so it must run before Show. The steps depend on this
            // order: areas are laid out and bars initialized first, then the remaining experience
            // and boost flags are set, then the hero queue is built, then the gauge level-up
            // handlers are wired.
            this.levelUpService = Model.Instance.D.LevelUpService;
            this.results = results;
            heroExp.Initialize(results);
            // The panel starts transparent; PanelFadeIn or SkipAnimation brings it to full alpha.
            panel.alpha = 0f;
            SetDisplayData();
            SetRewardExp();
            RegisterLevelUpHeroes();
            SetUpHandler();
            isStartedGaugeSound = false;
        }

        /// <summary>
        /// 表示
        /// </summary>
        public override void Show()
        {
            // Only starts the fade; experience updating begins when OnCompleteFadeIn sets
            // UpdateExp.
            PanelFadeIn();
        }

        /// <summary>
        /// 非表示
        /// </summary>
        public override void Hide()
        {
            // Stops the gauge sounds first so they do not keep playing after the panel goes.
            StopGaugeUpSE();
            base.Hide();
        }

        /// <summary>
        /// 演出スキップ
        /// </summary>
        public override void SkipAnimation()
        {
            // Full alpha is forced here because ShowImmediate returns early once the experience
            // update has passed, and the fade may never have run if Show was not called.
            panel.alpha = 1f;
            ShowImmediate();
        }

        /// <summary>
        /// トランジションによってラウンド背景を破棄するタイミングに合わせてイベント
        /// </summary>
        public void SetBeforeTransitionBackgroundAction(System.Action handler)
        {
            // Replaces any earlier handler; it is called before every player, civilization and
            // hero level-up dialog.
            HandleBeforeTransitionBackground = handler;
        }

        /// <summary>
        /// 表示用データの設定
        /// </summary>
        private void SetDisplayData() {
            // A new dictionary per Initialize, so amounts left over from an earlier result are
            // dropped.
            remainExp = new Dictionary<ExpType, int>();
            DisplayExp();
            InitExpBar();
        }

        /// <summary>
        /// ExpBarの初期化
        /// </summary>
        private void InitExpBar()
        {
            // Bars are initialized only for the result kinds present; the hero bar was already
            // initialized in Initialize.
            if (results.PersonResults != null) {
                playerExp.Initialize(results);
            }
            if (results.CivilizationResults != null) {
                civilExp.Initialize(results);
            }
        }

        /// <summary>
        /// 各経験値エリアの表示位置調整
        /// </summary>
        private void DisplayExp() {
            // Shown areas are collected in top-down order so each takes the next free slot of
            // DisplayExpPosition.
            List<GameObject> displayed = new List<GameObject>();

            // playerExpでの表示判定
            if (results.PersonResults != null) {
                displayed.Add(playerExpObj);
                playerExpObj.SetActive(true);
            } else {
                playerExpObj.SetActive(false);
            }
            
            // civilExpでの表示判定
            if (results.CivilizationResults != null) {
                displayed.Add(civilExpObj);
                civilExpObj.SetActive(true);
            } else {
                civilExpObj.SetActive(false);
            }

            // 各GameObjの表示位置調整
            displayed.Add(heroExpObj);
            // The hero area is always placed last, so it lands at slot 0, 1 or 2 (y 148, 108 or
            // 68) depending on whether the player and civilization areas are shown.
            for (int i = 0; i < displayed.Count; i++) {
                displayed[i].transform.localPosition = DisplayExpPosition[i];
            }
        }

        /// <summary>
        /// 獲得経験値の設定
        /// </summary>
        private void SetRewardExp() {
            if (results.PersonResults != null) {
                // The whole reward is stored here and fed into the gauge in chunks by UpdateExp.
                remainExp[ExpType.Player] = results.PersonResults.RewardExp;

                // 獲得経験値上昇判定設定
                playerExp.IsBoostedExp = results.IsBoostedPlayerExp;
            }

            if (results.CivilizationResults != null) {
                remainExp[ExpType.Civilization] = results.CivilizationResults.RewardExp;

                // 獲得経験値上昇判定設定
                civilExp.IsBoostedExp = results.IsBoostedCivilizationExp;
            }

            if (results.HeroResults != null) {
                // All heroes share one remaining amount, the largest RewardExp among them; for
                // example rewards of 30, 50 and 20 give 50, so hero updating lasts until the
                // largest reward is used up. Null entries are skipped.
                int heroExp = 0;
                foreach (var r in results.HeroResults) {
                    if (r != null && heroExp < r.RewardExp) {
                        heroExp = r.RewardExp;
                    }
                }
                remainExp[ExpType.Hero] = heroExp;
            }
        }

        /// <summary>
        /// レベルアップする英雄を登録する
        /// </summary>
        private void RegisterLevelUpHeroes()
        {
            // Rebuilt per Initialize so the panel does not replay heroes from a previous result.
            levelUpHeroQueue = new Queue<HeroLevelUpParam>();
            levelUpHeroDict = new Dictionary<int, HeroLevelUpParam>();

            // 英雄を順に登録
            HeroResults[] heroResults = results.HeroResults;
            if (heroResults == null) {
                return;
            }
            for (int i = 0; i < heroResults.Length; i++) {
                // 英雄が設定されていない
                if (heroResults[i] == null) {
                    continue;
                }

                // 現在のレベルがレベルキャップと等しい
                var isLevelCap = heroResults[i].Before.Level >= heroResults[i].Before.CurrentLevelCap;
                if (isLevelCap) {
                    continue;
                }

                // レベルアップする英雄なら、それを登録
                if (heroResults[i].IsLevelUp) {
                    // The dictionary key is the hero's index in HeroResults, so gaps from skipped
                    // heroes remain; with a null entry at 0, the first queued hero is keyed 1.
                    var p = HeroLevelUpParam.Of(heroResults[i].Before, heroResults[i].After);
                    levelUpHeroQueue.Enqueue(p);
                    levelUpHeroDict.Add(i, p);
                }
            }
        }

        /// <summary>
        /// ハンドラーの設定
        /// </summary>
        private void SetUpHandler() {
            // The gauges call these when a fill completes a level, letting the panel raise that
            // bar's level and load the next requirement; the hero bar is not wired here.
            playerExp.HandleEffectStart = OnPlayerLvUpEffectStart;
            civilExp.HandleEffectStart = OnCivilizationLvUpEffectStart;
        }

        /// <summary>
        /// パネルのフェイドイン
        /// </summary>
        private void PanelFadeIn()
        {
            State = AnimationState.Showing;
            // Fades this object's UIRect over 0.2 s with no delay; the tween is kept so
            // ShowImmediate can complete and destroy it.
            fadeAnim = UIAnimationUtil.FadeIn(this.gameObject.GetComponent<UIRect>(), 
                                                    0.2f, 0f, GoEaseType.Linear, OnCompleteFadeIn);
        }

        /// <summary>
        /// アルファ値更新時
        /// </summary>
        private void OnUpdateAlpha(float value)
        {
            panel.alpha = value;
        }

        /// <summary>
        /// フェードイン完了時
        /// </summary>
        private void OnCompleteFadeIn()
        {
            // From here Update starts feeding experience each frame.
            State = AnimationState.UpdateExp;
        }

        /// <summary>
        /// 即時表示
        /// </summary>
        private void ShowImmediate()
        {
            StopGaugeUpSE();
            // Cleared so that, if civilization experience remains below, UpdateExp starts the
            // gauge sound again.
            isStartedGaugeSound = false;

            // Once the sequence has moved on to the level-up checks, skipping only stops the sound
            // and leaves the state where it is.
            if (!IsBeforeUpdateExp()) {
                return;
            }

            // フェード・アニメーションを止める
            if (fadeAnim != null) {
                // The fade is completed before it is destroyed, so the panel is not left partway
                // through it.
                fadeAnim.complete();
                fadeAnim.destroy();
                fadeAnim = null;
            }
            
            // PlayerExpの即時表示
            if (results.PersonResults != null) {
                // The fill within the final level comes from subtracting AccumPersonExp of
                // AfterLevel from AfterExp, e.g. 1250 − 1200 = 50, shown against NeedPersonExp of
                // the same level.
                int level = results.PersonResults.AfterLevel;
                int current = results.PersonResults.AfterExp - levelUpService.AccumPersonExp(level);
                playerExp.SetImmediate(results.RewardPersonExp, current, levelUpService.NeedPersonExp(level), results.PersonResults.IsLevelUp);
            }
            
            // HeroExpの即時表示
            heroExp.SetImmediate();

            // Civilization gets no immediate fill here; any of its experience still left keeps
            // filling while the gauges shown above take no more, then the level-up checks follow.
            if (HasRemainExp(ExpType.Civilization)) {
                remainExp.Remove(ExpType.Player);
                remainExp.Remove(ExpType.Hero);
                State = AnimationState.UpdateExp;
                return;
            }
            // With no civilization experience left, the sequence goes straight to the level-up
            // checks.
            State = AnimationState.CheckPlayerLevelUp;
        }

        /// <summary>
        /// 経験値の更新
        /// </summary>
        private void UpdateExp()
        {
            if (!isStartedGaugeSound) {
                PlayGaugeUpSE();
                isStartedGaugeSound = true;
            }

            // 残り経験値が正数であるかどうか
            if (HasRemainExp(ExpType.Player)) {
                playerExp.AddExp(GetRemainExp(ExpType.Player));
            }
            if (HasRemainExp(ExpType.Civilization)) {
                civilExp.AddExp(GetRemainExp(ExpType.Civilization));
            }
            if (HasRemainExp(ExpType.Hero)) {
                heroExp.AddExp(GetRemainExp(ExpType.Hero));
            }

            // 残り経験値が0かどうか
            if (HasNoRemainExp()) {
                StopGaugeUpSE();
                isStartedGaugeSound = false;

                State = AnimationState.CheckPlayerLevelUp;
            }
        }

        /// <summary>
        /// プレイヤーレベルアップのチェック
        /// </summary>
        private void CheckPlayerLevelUp()
        {
            // Each check only changes State, so the next check runs on the following frame.
            if (results.PersonResults == null) {
                State = AnimationState.CheckCivilizationLevelUp;
                return;
            }

            // レベルアップ演出
            if (results.PersonResults.IsLevelUp) {
                // PlayerLevelUp has no per-frame handler, so the dialog opens once and the
                // sequence waits for its next button.
                ShowPlayerLevelUpUI();
                State = AnimationState.PlayerLevelUp;
            }
            // 続行
            else {
                State = AnimationState.CheckCivilizationLevelUp;
            }
        }

        /// <summary>
        /// プレイヤーレベルアップダイアログ表示
        /// </summary>
        private void ShowPlayerLevelUpUI()
        {
            // Runs before the screen is added, so the caller can react ahead of the transition.
            if (HandleBeforeTransitionBackground != null) {
                HandleBeforeTransitionBackground();
            }

            // The callback wires the screen's next button to OnNextButtonPressed before
            // initializing it from the results.
            UISceneManager.Instance.AddScreen("Prefabs/LevelUp/PlayerLevelUp", new TransitionOverlay(), Daughters.CategoryEnum.BattleResult, go => {
                var ctrl = go.GetComponent<PlayerLevelUpUI>();
                ctrl.HandleNextButton += OnNextButtonPressed;
                ctrl.Initialize(PlayerLevelUpParam.Of(results));
            }, false, false);
        }

        /// <summary>
        /// プレイヤーレベルアップ
        /// </summary>
        private void PlayerLevelUp()
        {
            // Pre-increments the gauge level, then asks for the new level's requirement: Level 4
            // becomes 5 and nextExp becomes NeedPersonExp(5).
            playerExp.SetNextExp(levelUpService.NeedPersonExp(++playerExp.Level));
        }

        /// <summary>
        /// 文明レベルアップのチェック
        /// </summary>
        private void CheckCivilizationLevelUp()
        {
            if (results.CivilizationResults == null) {
                State = AnimationState.CheckHeroLevelUp;
                return;
            }

            // レベルアップ演出
            if (results.CivilizationResults.IsLevelUp) {
                ShowCivilLevelUpUI();
                State = AnimationState.CivilizationLevelUp;
            }
            // 続行
            else {
                State = AnimationState.CheckHeroLevelUp;
            }
        }

        /// <summary>
        /// 英雄レベルアップのチェック
        /// </summary>
        private void CheckHeroLevelUp()
        {
            // Without hero results the sequence ends at once and HandleFinish fires.
            if (results.HeroResults == null) {
                State = AnimationState.Finish;
                if (HandleFinish != null) {
                    HandleFinish();
                }
                return;
            }

            // レベルアップダイアログ表示
            if (levelUpHeroQueue.Count > 0) {
                // HeroLevelUp moves State off this check before the dialog opens, so only one hero
                // is dequeued per dialog.
                HeroLevelUp();
            }
            // 完了
            else {
                State = AnimationState.Finish;
                if (HandleFinish != null) {
                    HandleFinish();
                }
            }
        }

        /// <summary>
        /// 文明レベルアップ
        /// </summary>
        private void CivilizationLevelUp()
        {
            // Same pattern as PlayerLevelUp, using the civilization requirement.
            civilExp.SetNextExp(levelUpService.NeedCivilExp(++civilExp.Level));
        }

        /// <summary>
        /// 文明レベルアップダイアログ表示
        /// </summary>
        private void ShowCivilLevelUpUI()
        {
            if (HandleBeforeTransitionBackground != null) {
                HandleBeforeTransitionBackground();
            }

            // The callback wires the controller's next button before initializing it from the
            // results.
            CivilLevelUpUI.Show(Daughters.CategoryEnum.BattleResult, ctrl => {
                ctrl.HandleNextButton += OnNextButtonPressed;
                ctrl.Initialize(CivilLevelUpParam.Of(results));
            });
        }

        /// <summary>
        /// 英雄レベルアップ
        /// </summary>
        private void HeroLevelUp()
        {
            // State is changed before dequeuing so Update stops calling CheckHeroLevelUp, which
            // would otherwise dequeue another hero on the next frame.
            State = AnimationState.HeroLevelUp;
            var param = levelUpHeroQueue.Dequeue();
            ShowHeroLevelUpUI(param);
        }

        /// <summary>
        /// 英雄レベルアップダイアログ表示
        /// </summary>
        private void ShowHeroLevelUpUI(HeroLevelUpParam param)
        {
            if (HandleBeforeTransitionBackground != null) {
                HandleBeforeTransitionBackground();
            }

            // OnNextButtonPressed is passed as the dialog's continuation, so pressing next decides
            // whether another hero follows.
            HeroLevelUpUI.Show(param, OnNextButtonPressed);
        }

        /// <summary>
        /// 残り経験値が正数であるかどうか
        /// </summary>
        private bool HasRemainExp(ExpType type)
        {
            // A missing key counts as nothing left, as when there are no civilization results.
            if (!remainExp.ContainsKey(type)) {
                return false;
            }
            return remainExp[type] > 0;
        }

        /// <summary>
        /// 残り経験値の判定
        /// </summary>
        /// <returns>もう経験値が存在しないならtrue、それ以外ならfalse</returns>
        private bool HasNoRemainExp()
        {
            // Also true for an empty dictionary.
            foreach (KeyValuePair<ExpType, int> item in remainExp) {
                if (item.Value > 0) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 残り経験値の取得
        /// </summary>
        private int GetRemainExp(ExpType type)
        {
            if (!remainExp.ContainsKey(type)) {
                return 0;
            }

            // Each chunk is at most 5 and never more than the gauge still needs for its level, so
            // one frame does not cross a level boundary. With 12 remaining and 3 needed it returns
            // 3 and leaves 9; with 100 needed the chunks are 5, 5, then 2.
            int need = 0;
            switch (type) {
                case ExpType.Player:
                    need = Mathf.Min(playerExp.NeedExp, 5);
                    break;
                case ExpType.Civilization:
                    need = Mathf.Min(civilExp.NeedExp, 5);
                    break;
                case ExpType.Hero:
                    need = Mathf.Min(heroExp.NeedExp, 5);
                    break;
                default:
                    need = 5;
                    break;
            }

            // When the chunk covers all that remains, the entry is zeroed and the rest returned,
            // so no more than the reward is ever added.
            if (remainExp[type] > need) {
                remainExp[type] -= need;
                return need;
            } else {
                int value = remainExp[type];
                remainExp[type] = 0;
                return value;
            }
        }

        /// <summary>
        /// 経験値更新前状態であるか
        /// </summary>
        private bool IsBeforeUpdateExp()
        {
            // Hide counts as before the update, so SkipAnimation before Show also fills the
            // gauges.
            return State == AnimationState.Hide || 
                   State == AnimationState.Showing ||
                   State == AnimationState.UpdateExp;
        }

        /// <summary>
        /// 経験値更新SE再生
        /// </summary>
        private void PlayGaugeUpSE()
        {
            // The second sound plays only when heroes still have experience to add at the start of
            // the run.
            SoundManager.Instance.PlaySE("Play_UI_GAUGE", null);
            if (HasRemainExp(ExpType.Hero)) {
                SoundManager.Instance.PlaySE("Play_SE_GAUGE_UP", null);
            }
        }

        /// <summary>
        /// 経験値更新SE停止
        /// </summary>
        private void StopGaugeUpSE()
        {
            // Both stop cues are sent even if the hero gauge sound was never started.
            SoundManager.Instance.PlaySE("Stop_SE_GAUGE_UP", null);
            SoundManager.Instance.PlaySE("Stop_UI_GAUGE", null);
        }

        /// <summary>
        /// プレイヤー演出開始
        /// </summary>
        private void OnPlayerLvUpEffectStart()
        {
            PlayerLevelUp();
        }

        /// <summary>
        /// 文明演出開始
        /// </summary>
        private void OnCivilizationLvUpEffectStart()
        {
            CivilizationLevelUp();
        }

        /// <summary>
        /// NextButtonタップ時
        /// </summary>
        private void OnNextButtonPressed()
        {
            // Each dialog's next button resumes after the state that opened it: player goes to the
            // civilization check, and civilization goes to the hero check.
            if (State == AnimationState.PlayerLevelUp) {
                State = AnimationState.CheckCivilizationLevelUp;
            } else if (State == AnimationState.CivilizationLevelUp) {
                State = AnimationState.CheckHeroLevelUp;
            } else if (State == AnimationState.HeroLevelUp) {
                // Another queued hero goes back through CheckHeroLevelUp; an empty queue finishes
                // here directly.
                if (levelUpHeroQueue.Count > 0) {
                    State = AnimationState.CheckHeroLevelUp;
                } else {
                    State = AnimationState.Finish;
                    if (HandleFinish != null) {
                        HandleFinish();
                    }
                }
            } else if (State == AnimationState.Finish) {
                // A press while in Finish calls HandleFinish again, so the finish handler can run
                // more than once.
                if (HandleFinish != null) {
                    HandleFinish();
                }
            }
        }
    }
}
