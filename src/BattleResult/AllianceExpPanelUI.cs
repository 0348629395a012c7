/*
 * Animates the alliance experience gauge after a battle as a small state machine that Update
 * drives each frame. Initialize must run first: it takes the level-up service, hides the panel,
 * primes the gauge from the before-battle level and loads the reward into remainExp. Show fades
 * the panel in, and when the fade completes the state moves to UpdateExp. That state feeds small
 * chunks of the remaining experience to the gauge until none is left, then sets Finish and raises
 * HandleFinish. The gauge's level-up effect callback moves the gauge to the next level and its
 * requirement.
 */
using Common.View;
using DataModel;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BattleResult {
    public class AllianceExpPanelUI : UIObject, IUIFadeSupport, IUITweenSupport {
        public enum ExpType {
            Alliance,
        }

        public enum AnimationState {
            Hide,
            Showing,
            UpdateExp,
            CheckAllianceLevelUp,
            AllianceLevelUp,
            Finish,
        }

        private const string AlphaUpdateMethod = "OnUpdateAlpha";
        private const string CompleteFadeInMethod = "OnCompleteFadeIn";
        [SerializeField]
        private UIPanel panel;
        [SerializeField]
        private ExpUI allianceExp;
        [SerializeField]
        private GameObject allianceExpObj;

        /// <summary>
        /// Update acts only in UpdateExp and CheckAllianceLevelUp, the two states given handlers in
        /// Awake. Every other state leaves the panel idle.
        /// </summary>
        public AnimationState State;
        // 経験値反映が終了した時に呼ばれる
        public Action HandleFinish;

        private BattleResults results;
        private ILevelUpService levelUpService;
        /// <summary>
        /// Experience still to be fed to the gauge, by type. Values only count down to zero.
        /// </summary>
        private Dictionary<ExpType, int> remainExp;
        private Queue<LevelUp.HeroLevelUpParam> levelUpHeroQueue;
        private Dictionary<int, LevelUp.HeroLevelUpParam> levelUpHeroDict;
        private Dictionary<AnimationState, Action> actions;
        private GoTween fadeAnim;
        /// <summary>
        /// Makes the looping gauge sound start once per run, and it is reset whenever the sound is
        /// stopped.
        /// </summary>
        private bool isStartedGaugeSound;

        private void Awake() {
            actions = new Dictionary<AnimationState, Action>();
            actions[AnimationState.UpdateExp] = UpdateExp;
            actions[AnimationState.CheckAllianceLevelUp] = CheckAllianceLevelUp;
        }

        /// <summary>
        /// Runs the handler for the current state once per frame, so state changes made by handlers
        /// take effect on the next frame.
        /// </summary>
        private void Update() {
            if (actions.ContainsKey(State)) {
                actions[State]();
            }
        }

        /// <summary>
        /// levelUpService is set before SetDisplayData because InitExpBar reads it.
        /// </summary>
        public void Initialize(BattleResults results) {
            this.levelUpService = Model.Instance.D.LevelUpService;
            this.results = results;
            // The panel starts fully transparent until PanelFadeIn or SkipAnimation makes it
            // visible.
            panel.alpha = 0f;
            SetDisplayData();
            SetRewardExp();
            SetUpHandler();
            isStartedGaugeSound = false;
        }

        public override void Show() {
            PanelFadeIn();
        }

        public override void Hide() {
            StopGaugeUpSE();
            base.Hide();
        }

        // アニメーション中にタップされた時などに呼ばれる
        public override void SkipAnimation() {
            panel.alpha = 1f;
            ShowImmediate();
        }

        private void SetDisplayData() {
            remainExp = new Dictionary<ExpType, int>();
            // The gauge object is shown only when the player is allied.
            this.allianceExpObj.SetActive(this.results.IsAllied);
            InitExpBar();
        }


        private void InitExpBar() {
            // The gauge gets the reward, the before level, the experience within that level and
            // that level's requirement. If BeforeExp is 1250 and the accumulated experience for
            // the level is 1000, the gauge starts at 250.
            if (results.PersonResults != null) {
                allianceExp.Initialize(results.RewardAllianceExp,
                    results.AllianceResults.BeforeLevel,
                    results.AllianceResults.BeforeExp - this.levelUpService.AccumAllianceExp(this.results.AllianceResults.BeforeLevel),
                    this.levelUpService.NeedAllianceExp(this.results.AllianceResults.BeforeLevel));
            }
        }


        private void SetRewardExp() {
            // Without AllianceResults the dictionary stays empty, so the first UpdateExp finds
            // nothing left and finishes at once.
            if (this.results.AllianceResults != null) {
                this.remainExp[ExpType.Alliance] = this.results.AllianceResults.RewardExp;
            }
        }

        private void SetUpHandler() {
            allianceExp.HandleEffectStart = OnAllianceLvUpEffectStart;
        }

        private void PanelFadeIn() {
            State = AnimationState.Showing;
            // The fade takes 0.2 seconds, and OnCompleteFadeIn then starts the experience update.
            fadeAnim = UIAnimationUtil.FadeIn(gameObject.GetComponent<UIRect>(), 0.2f, 0.0f, GoEaseType.Linear,
                OnCompleteFadeIn);
        }

        void OnUpdateAlpha(float value) {
            panel.alpha = value;
        }

        void OnCompleteFadeIn() {
            State = AnimationState.UpdateExp;
        }

        /// <summary>
        /// The gauge sound is stopped even when the method returns early. Only Hide, Showing and
        /// UpdateExp continue, and this path sets Finish without raising HandleFinish.
        /// </summary>
        private void ShowImmediate() {
            StopGaugeUpSE();
            isStartedGaugeSound = false;
            if (!IsBeforeUpdateExp()) { return; }
            if (fadeAnim != null) {
                // Completing the tween fires OnCompleteFadeIn, which sets UpdateExp. The Finish
                // state set below overrides it.
                fadeAnim.complete();
                fadeAnim.destroy();
                fadeAnim = null;
            }
            if (this.results.AllianceResults != null) {
                allianceExp.SetImmediate(this.results.RewardAllianceExp);
            }

            State = AnimationState.Finish;
        }

        private void UpdateExp() {
            if (!isStartedGaugeSound) {
                PlayGaugeUpSE();
                isStartedGaugeSound = true;
            }


            // At most one chunk is added per frame, which spreads the gauge fill over several
            // frames.
            if (HasRemainExp(ExpType.Alliance)) {
                allianceExp.AddExp(GetRemainExp(ExpType.Alliance));
            }

            if (HasNoRemainExp()) {
                StopGaugeUpSE();
                isStartedGaugeSound = false;
                State = AnimationState.Finish;
                if (HandleFinish != null) {
                    HandleFinish();
                }
            }
        }

        /// <summary>
        /// Reads IsLevelUp from AllianceResults, so that must not be null when this state is
        /// reached.
        /// </summary>
        private void CheckAllianceLevelUp() {
            if (this.results.AllianceResults.IsLevelUp) {
                State = AnimationState.AllianceLevelUp;
            }
            else {
                State = AnimationState.UpdateExp;
            }
        }


        private bool HasRemainExp(ExpType type) {
            if (!remainExp.ContainsKey(type)) {
                return false;
            }
            return remainExp[type] > 0;
        }

        private bool HasNoRemainExp() {
            foreach (KeyValuePair<ExpType, int> item in remainExp) {
                if (item.Value > 0) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Takes a chunk of at most 5, or of the gauge's NeedExp if that is smaller. With 12
        /// remaining and NeedExp 100 it returns 5, 5 and then 2 over three frames, leaving 0.
        /// </summary>
        private int GetRemainExp(ExpType type) {
            if (!remainExp.ContainsKey(type)) {
                return 0;
            }

            var unit = 0;
            unit = Mathf.Min(allianceExp.NeedExp, 5);
            if (remainExp[type] > unit) {
                remainExp[type] -= unit;
                return unit;
            }
            int rest = remainExp[type];
            remainExp[type] = 0;
            return rest;
        }

        /// <summary>
        /// True while the gauge has not yet reached its final value, so skipping still has work to
        /// do.
        /// </summary>
        private bool IsBeforeUpdateExp() {
            return this.State == AnimationState.Hide ||
                this.State == AnimationState.Showing ||
                this.State == AnimationState.UpdateExp;
        }

        private void PlayGaugeUpSE() {
            SoundManager.Instance.PlaySE("Play_UI_GAUGE", null);
        }

        private void StopGaugeUpSE() {
            SoundManager.Instance.PlaySE("Stop_UI_GAUGE", null);
        }

        /// <summary>
        /// Pre-increments the gauge level, then sets the requirement for the new level. Level 4
        /// becomes 5, and the gauge then needs NeedAllianceExp(5).
        /// </summary>
        private void OnAllianceLvUpEffectStart() {
            allianceExp.SetNextExp(this.levelUpService.NeedAllianceExp(++allianceExp.Level));
        }

        /// <summary>
        /// Ends the animation at once and reports finish without feeding the remaining experience.
        /// </summary>
        private void OnNextButtonPressed() {
            State = AnimationState.Finish;
            if (HandleFinish != null) {
                HandleFinish();
            }
        }
    }
}
