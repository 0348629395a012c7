/*
 * Animates a hero texture and its background into view. Show fades the sprite in, slides it from
 * the left into place and scales the background from half to full size, raising OnComplete when
 * the slide ends. Hide fades the whole object out, and SkipAnimation ends every running tween and
 * forces the final alpha, position and scale. The texture is set directly or by key.
 */
using UnityEngine;
using Common.View;

namespace BattleResult
{
    /// <summary>
    /// 撃破した相手のスプライト
    /// </summary>
    public class HeroSpriteUI : UIObject, IUIFadeSupport, IUIScalingSupport, IUISlideSupport, IUITweenSupport
    {
        private const float SlideEffectDuration = 1f;
        private const float SlideEffectDelayTime = 0f;
        private const float FadeInDuration = 0.4f;
        private const float FadeInDelayTime = 0.1f;
        private const float FadeOutDuration = 0.2f;
        private const float FadeOutDelayTime = 0f;
        private const float StartScale = 0.5f;
        private const float FinishScale = 1f;
        private const float TweenScaleDuration = 1f;
        private const float TweenScaleDelayTime = 0f;
        private const string AlphaUpdateMethod = "OnUpdateAlpha";
        
        /// <summary>
        /// The slide starts 80 units left of the resting position InPosition.
        /// </summary>
        private static readonly Vector3 OutPosition = new Vector3(-80f, 0f, 0f);
        private static readonly Vector3 InPosition = new Vector3(0f, 0f, 0f);

        [SerializeField]
        private UITextureAdvance heroSprite;

        [SerializeField]
        private UITexture background;

        private GoTween fadeInAnim;
        private GoTween fadeOutAnim;
        private GoTween slideAnim;
        private GoTween scaleAnim;

        /// <summary>
        /// Its subscribers are read when Show runs, so handlers added after Show are not called for
        /// that slide.
        /// </summary>
        public event System.Action OnComplete;

        /// <summary>
        /// 有効化
        /// </summary>
        public override void Show()
        {
            // フェードインアニメーション
            fadeInAnim = UIAnimationUtil.FadeIn(heroSprite, FadeInDuration, FadeInDelayTime, GoEaseType.CubicOut, null);

            // スライドイン時の演出
            heroSprite.transform.localPosition = OutPosition;
            // The sprite is first moved to OutPosition so every Show slides from the same spot,
            // even after a skip.
            slideAnim = UIAnimationUtil.MoveToTarget(heroSprite.transform, InPosition, SlideEffectDuration, SlideEffectDelayTime, null, OnComplete, null, GoEaseType.CircOut);

            // スケールのサイズをバック
            background.transform.localScale = Vector3.one * StartScale;
            // The background is first shrunk to 0.5 so it grows to full size over one second.
            scaleAnim = UIAnimationUtil.ScaleTo(background.gameObject.GetComponent<UIWidget>(), Vector3.one * FinishScale, TweenScaleDuration, TweenScaleDelayTime, GoEaseType.Linear, null);
        }

        /// <summary>
        /// 非表示(次に進むときにも使用)
        /// </summary>
        public override void Hide()
        {
            fadeOutAnim = UIAnimationUtil.FadeOut(gameObject.GetComponent<UIRect>(), FadeOutDuration, FadeOutDelayTime, GoEaseType.Linear, null);
        }

        /// <summary>
        /// 演出スキップ
        /// </summary>
        public override void SkipAnimation()
        {
            // Each tween is ended and its reference cleared, so a second skip leaves it alone.
            SkipAnim(fadeInAnim);
            fadeInAnim = null;

            SkipAnim(slideAnim);
            slideAnim = null;

            SkipAnim(scaleAnim);
            scaleAnim = null;

            SkipAnim(fadeOutAnim);
            fadeOutAnim = null;

            // 値の確定
            heroSprite.alpha = 1f;
            // The final values are written after the tweens end, so the resting state holds
            // whichever tweens had been running.
            background.alpha = 1f;
            heroSprite.transform.localPosition = InPosition;
            background.transform.localScale = Vector3.one * FinishScale;
        }

        /// <summary>
        /// テクスチャの設定
        /// </summary>
        public void SetTexture(Texture2D texture)
        {
            heroSprite.mainTexture = texture;
        }

        /// <summary>
        /// テクスチャーのクリア
        /// </summary>
        public void ClearTexture()
        {
            heroSprite.mainTexture = null;
        }

        /// <summary>
        /// テクスチャキーのセット
        /// </summary>
        public void SetKey(string key)
        {
            heroSprite.Key = key;
        }

        /// <summary>
        /// アルファ値更新時
        /// </summary>
        private void OnUpdateAlpha(float value)
        {
            heroSprite.alpha = value;
            background.alpha = value;
        }

        /// <summary>
        /// アニメーションのスキップ
        /// </summary>
        private void SkipAnim(GoTween anim)
        {
            if (anim != null) {
                // The tween is completed before it is destroyed so its end values apply.
                anim.complete();
                anim.destroy();
            } 
        }
    }
}
