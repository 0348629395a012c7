/*
 * Plays a level-up highlight on a panel, then keeps it blinking. Play activates the object and
 * starts the inherited effect with the base sprite's own sprite name. The TweenEffect override
 * scales the effect sprite up from base size and fades its alpha in and then out. When the scale
 * tween ends, iTween calls OnEffectFinished by name on this game object, which starts the blink
 * effect and the optional frame effect. Blink starts those effects directly without the pop
 * animation, and Stop halts them and hides the object.
 */
using System.Collections;

using Common.View;

namespace BattleResult
{
    /// <summary>
    /// Panel上でのレベル更新演出
    /// </summary>
    public class LvUpEffectUI : UIEffectSprite
    {
        #region Static fields
        private const float EffectMinAlpha = 0.0f;
        /// <summary>
        /// The scale is reset to this before each pop, and the target is this times effectScale, so
        /// with the default 1.3 the sprite grows from 1.0 to 1.3.
        /// </summary>
        private const float EffectBaseScale = 1.0f;

        // iTween.ValueToで呼び出すメソッド名
        private const string AlphaUpdateMethod = "OnUpdateAlpha";

        // iTween.ScaleToによるスケール変更終了時に呼び出すメソッド名
        private const string CompleteMethod = "OnEffectFinished";
        #endregion // Static fields

        #region Serialize fields
        // 点滅エフェクト
        [UnityEngine.SerializeField]
        private UIBlinkSprite blinkEffect;

        // 枠エフェクト
        [UnityEngine.SerializeField]
        private LvUpFrameEffectUI frameEffect;

        // エフェクト表示時間
        [UnityEngine.SerializeField]
        private float effectTime = 0.3f;

        // エフェクトで変更するスケール
        [UnityEngine.SerializeField]
        private float effectScale = 1.3f;

        // エフェクトの最大透明度
        [UnityEngine.SerializeField]
        private float effectMaxAlpha = 0.3f;
        #endregion // Serialize fields

        #region Public methods
        /// <summary>
        /// 再生
        /// </summary>
        public override void Play()
        {
            // The object is activated before the inherited effect starts.
            this.gameObject.SetActive(true);
            base.Play(this.BaseSprite.spriteName);
        }

        /// <summary>
        /// 点滅
        /// </summary>
        public void Blink()
        {
            this.gameObject.SetActive(true);
            // Only frameEffect is null-checked here and in Stop and OnEffectFinished, so
            // blinkEffect has to be assigned in the inspector while frameEffect may be left empty.
            this.blinkEffect.Play();
            if (this.frameEffect != null)
                this.frameEffect.Play();
        }

        /// <summary>
        /// 停止
        /// </summary>
        public void Stop()
        {
            // The blink effects are stopped before the object is deactivated.
            this.blinkEffect.Stop();
            if (this.frameEffect != null)
                this.frameEffect.Stop();
            this.gameObject.SetActive(false);
        }
        #endregion // Public methods

        #region Protected methods
        /// <summary>
        /// エフェクトアニメーション
        /// </summary>
        protected override void TweenEffect()
        {
            // Both tweens start together. Only the scale tween has a completion callback, so its
            // end alone triggers OnEffectFinished.
            this.TweenScale();
            this.TweenAlpha();
        }
        #endregion // Protected methods

        #region Private methods
        /// <summary>
        /// スケール変更アニメーション
        /// </summary>
        private void TweenScale()
        {
            // Resetting to base scale makes every replay start at 1.0 rather than at the size the
            // previous pop ended on.
            this.effectSprite.transform.localScale = UnityEngine.Vector3.one * EffectBaseScale;

            Hashtable param = new Hashtable();
            param["scale"] = UnityEngine.Vector3.one * EffectBaseScale * this.effectScale;
            param["time"] = this.effectTime;
            param["oncomplete"] = CompleteMethod;
            // The tween runs on the effect sprite's object, so the completion target is set to
            // this object, where OnEffectFinished is defined.
            param["oncompletetarget"] = this.gameObject;
            iTween.ScaleTo(this.effectSprite.gameObject, param);
        }

        /// <summary>
        /// 透明度変更アニメーション
        /// </summary>
        private void TweenAlpha()
        {
            // The fade is split into two halves of effectTime. With the default 0.3, alpha rises
            // linearly from 0 to 0.3 over 0.15s, then falls back to 0 over another 0.15s that
            // starts after a 0.15s delay.
            float time = this.effectTime * 0.5f;
            Hashtable param = new Hashtable();
            param["from"] = EffectMinAlpha;
            param["to"] = this.effectMaxAlpha;
            param["time"] = time;
            param["onupdate"] = AlphaUpdateMethod;
            param["easetype"] = iTween.EaseType.linear;
            // The value tween runs on this game object, so OnUpdateAlpha here receives each
            // interpolated value.
            iTween.ValueTo(this.gameObject, param);

            // The same Hashtable is changed for the fade-out, keeping onupdate from the first
            // tween and adding a delay equal to the first tween's time.
            param["from"] = this.effectMaxAlpha;
            param["to"] = EffectMinAlpha;
            param["time"] = time;
            param["delay"] = time;
            param["easetype"] = iTween.EaseType.easeOutCubic;
            iTween.ValueTo(this.gameObject, param);
        }
        #endregion // Private methods

        #region Callbacks
        /// <summary>
        /// 透明度変更中のコールバック
        /// </summary>
        /// <param name="value">Value.</param>
        private void OnUpdateAlpha(float value)
        {
            // The value goes to effectSprite, not BaseSprite.
            this.effectSprite.alpha = value;
        }

        /// <summary>
        /// エフェクト終了時のイベント
        /// </summary>
        protected override void OnEffectFinished()
        {
            base.OnEffectFinished();
            // After the pop ends, the looping effects start, so the panel keeps blinking until
            // Stop.
            this.blinkEffect.Play();
            if (this.frameEffect != null)
                this.frameEffect.Play();
        }
        #endregion // Callbacks
    }
}
