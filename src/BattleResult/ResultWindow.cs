/*
 * Serves as the base for battle result panels. Initialize copies the outcome flags from
 * BattleResults for subclasses to use, and Show resets the skip flag. SkipAnimation ends the
 * inherited effects and also finishes the slide tween separately. PanelSlide places the panel at
 * outPosition and tweens it linearly toward inPosition, calling OnCompleteSlide when done.
 * canAnimationSkip becomes false once a skip is made and goes back to true on the next Show.
 */
using UnityEngine;

using Common.View;
using DataModel;

namespace BattleResult
{
    /// <summary>
    /// 勝利画面基礎
    /// </summary>
    public class ResultWindow : UIEffectPanel
    {
        #region Fields
        // 勝敗実績
        protected BattleResults results;

        // 勝利したか
        protected bool isWin;

        // 同盟結果
        protected bool isAllied;

        // 支配権が変わったか
        protected bool IsDominance;
        #endregion // Fields

        #region Fields
        /// <summary>
        /// Holds the running slide tween so SkipAnimation can finish it. It is null when no slide
        /// has started or after a skip.
        /// </summary>
        private GoTween slideAnim;
        #endregion // Fields

        #region Properties
        // アニメーションスキップされずに演出が終了したか
        protected bool canAnimationSkip = true;

        /// <summary>
        /// This is virtual, so subclasses can report skippability differently from the field.
        /// </summary>
        public virtual bool CanAnimationSkip
        {
            get
            {
                return canAnimationSkip;
            }
        }
        #endregion // Preperties

        #region Public methods
        /// <summary>
        /// 初期化
        /// </summary>
        public virtual void Initialize(BattleResults results)
        {
            this.results = results;

            this.isWin = results.DidWin;
            this.isAllied = results.IsAllied;
            this.IsDominance = results.IsDominance;
        }

        /// <summary>
        /// 表示
        /// </summary>
        public override void Show()
        {
            base.Show();
            // The reset comes after base.Show, so each new display can be skipped again.
            this.canAnimationSkip = true;
        }

        /// <summary>
        /// アニメーションスキップ
        /// スライドのTweenアニメーションだけStopできないため個別に実装する
        /// </summary>
        public override void SkipAnimation()
        {
            base.SkipAnimation();
            this.canAnimationSkip = false;

            if (slideAnim != null)
            {
                // complete jumps the tween to its end so the panel lands at inPosition. The tween
                // is then destroyed and cleared, so a second skip does nothing here.
                slideAnim.complete();
                slideAnim.destroy();
                this.slideAnim = null;
            }
        }
        #endregion // Public methods

        #region Protected methods
        /// <summary>
        /// Panel登場演出
        /// </summary>
        /// <param name="inPosition">In position.</param>
        /// <param name="outPosition">Out position.</param>
        public virtual void PanelSlide(Vector3 inPosition, Vector3 outPosition)
        {
            // The panel is moved to its start position before the tween begins, so the slide
            // always runs from outPosition.
            this.transform.localPosition = outPosition;
            slideAnim = UIAnimationUtil.MoveToTarget(this.transform, inPosition, 1, 0, null, this.OnCompleteSlide, null, GoEaseType.Linear);
        }
        #endregion // Protected methods
    }
}
