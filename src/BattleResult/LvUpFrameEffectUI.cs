/*
 * Runs a repeating glow pulse on a level-up frame. Play starts the blinkFrame and mask blink
 * sprites, activates the object and starts the inherited effect. TweenEffect then scales the
 * effect sprite from base size to effectScale while fading its alpha from effectMaxAlpha to zero
 * over effectTime. When the scale tween ends, iTween calls OnEffectFinished, which runs
 * TweenEffect again while state is Enabled, so the pulse repeats. Stop halts the blink sprites,
 * sets Disabled and hides the object, which ends the loop at the next completion.
 */
using System.Collections;

using Common.View;

namespace BattleResult
{
    /// <summary>
    /// レベルアップ枠演出UI
    /// </summary>
    public class LvUpFrameEffectUI : UIEffectSprite
    {
        #region Static fields
        // エフェクト最小透明度
        private const float EffectMinAlpha = 0.0f;
        // エフェクト基礎サイズ
        private const float EffectBaseScale = 1.0f;

        // iTween.ValueToで呼び出すメソッド名
        private const string AlphaUpdateMethod = "OnUpdateAlpha";

        // iTween.ScaleToによるスケール変更終了時に呼び出すメソッド名
        private const string CompleteMethod = "OnEffectFinished";
        #endregion // Static fields

        #region Public enums
        /// <summary>
        /// Tracks whether the pulse loop is running. Play uses it to ignore repeated calls, and
        /// OnEffectFinished uses it to decide whether to loop.
        /// </summary>
        public enum EffectState
        {
            /// <summary>
            /// 無効化されている場合
            /// </summary>
            Disabled,

            /// <summary>
            /// 有効化されている場合
            /// </summary>
            Enabled,
        }
        #endregion // Public enums

        #region Serialize fields
        /// <summary>
        /// 光演出用マスク
        /// 後ろから伸びるエフェクト
        /// </summary>
        [UnityEngine.SerializeField]
        private UIBlinkSprite mask;

        /// <summary>
        /// 光演出枠
        /// 枠を光らせる
        /// </summary>
        [UnityEngine.SerializeField]
        private UIBlinkSprite blinkFrame;

        // エフェクト表示時間
        [UnityEngine.SerializeField]
        private float effectTime = 1.5f;

        // エフェクトの最大効果スケール
        [UnityEngine.SerializeField]
        private float effectScale = 1.2f;

        // エフェクトの最大透明度
        [UnityEngine.SerializeField]
        private float effectMaxAlpha = 0.7f;
        #endregion //Serialize fields

        #region Fields
        /// <summary>
        /// This starts as Disabled, the enum's default value, so the first Play goes through.
        /// </summary>
        private EffectState state;
        #endregion // Fields

        #region Public methods
        /// <summary>
        /// 再生
        /// </summary>
        [UnityEngine.ContextMenu("Play")]
        public override void Play()
        {
            // LvUpEffectUI calls Play on this frame from both Blink and OnEffectFinished. This
            // guard keeps a running loop from being restarted.
            if (state == EffectState.Enabled)
                return;

            this.blinkFrame.Play();
            this.mask.Play();
            this.gameObject.SetActive(true);
            base.Play(this.BaseSprite.spriteName);
            // The state is set only after everything has started.
            state = EffectState.Enabled;
        }

        /// <summary>
        /// 停止
        /// </summary>
        public void Stop()
        {
            this.blinkFrame.Stop();
            this.mask.Stop();
            // The state is cleared before hiding, so a tween completion that still arrives does
            // not start another pulse.
            this.state = EffectState.Disabled;
            this.gameObject.SetActive(false);
        }
        #endregion // Public methods

        #region Protected methods
        /// <summary>
        /// 演出実行
        /// </summary>
        protected override void TweenEffect()
        {
            this.TweenScale();
            this.TweenAlpha();
        }
        #endregion // Protected methods

        #region Private methods
        /// <summary>
        /// スケール変更演出
        /// </summary>
        private void TweenScale()
        {
            // Each pulse starts again from base scale, so with the default 1.2 the sprite grows
            // from 1.0 to 1.2 on every cycle.
            this.effectSprite.transform.localScale = UnityEngine.Vector3.one * EffectBaseScale;

            Hashtable param = new Hashtable();
            param["scale"] = UnityEngine.Vector3.one * EffectBaseScale * this.effectScale;
            param["time"] = this.effectTime;
            param["oncomplete"] = CompleteMethod;
            // The completion callback is sent to this object, which defines OnEffectFinished, not
            // to the effect sprite's object the tween moves.
            param["oncompletetarget"] = this.gameObject;
            iTween.ScaleTo(this.effectSprite.gameObject, param);
        }

        /// <summary>
        /// 透明度変更演出
        /// </summary>
        private void TweenAlpha()
        {
            // BaseSprite is set directly to effectMaxAlpha, while the tween below drives
            // effectSprite through OnUpdateAlpha.
            this.BaseSprite.alpha = effectMaxAlpha;

            Hashtable param = new Hashtable();
            param["from"] = effectMaxAlpha;
            param["to"] = EffectMinAlpha;
            // This uses the same duration as the scale tween. With the defaults, alpha drops
            // linearly from 0.7 to 0 over 1.5s, ending as the pulse completes.
            param["time"] = this.effectTime;
            param["onupdate"] = AlphaUpdateMethod;
            param["easetype"] = iTween.EaseType.linear;
            iTween.ValueTo(this.gameObject, param);
        }
        #endregion // Private methods

        #region Callbacks
        /// <summary>
        /// 透明度変更演出
        /// </summary>
        /// <param name="value">Value.</param>
        private void OnUpdateAlpha(float value)
        {
            // The value goes to effectSprite, not BaseSprite.
            this.effectSprite.alpha = value;
        }

        /// <summary>
        /// 演出終了
        /// </summary>
        protected override void OnEffectFinished()
        {
            // This check ends the loop once Stop has run.
            if (this.state == EffectState.Disabled)
                return;

            // Starts the next pulse: the scale resets to base and alpha restarts from
            // effectMaxAlpha.
            this.TweenEffect();
        }
        #endregion // Callbacks
    }
}
