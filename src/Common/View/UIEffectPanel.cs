/*
 * Drives a panel's fade-in and fade-out as GoTweens built by UIAnimationUtil. Each running tween
 * is kept in a field so that SkipAnimation can end it early and then force the panel fully
 * visible. Finished fades call the protected virtual OnComplete methods, which forward to the
 * public Action hooks when one is set. Slide, alpha-update and finish exist here only as
 * overridable hooks.
 */
using System;
using UnityEngine;

namespace Common.View
{
	public class UIEffectPanel : UIObject, IUIFadeSupport, IUISlideSupport, IUITweenSupport
	{
		protected const float FadeInDuration = 0.5f;
		protected const float FadeInDelayTime = 0.1f;

		protected const float FadeOutDuration = 0.2f;
		protected const float FadeOutDelayTime = 0.0f;

		protected const float SlideEffectDuration = 1.0f;
		protected const float SlideEffectDelayTime = 0.0f;

		/// <summary>
		/// These strings equal the names of the virtual callback methods below.
		/// </summary>
		protected const string AlphaUpdateMethod = "OnUpdateAlpha";
		protected const string CompleteFadeInMethod = "OnCompleteFadeIn";
		protected const string CompleteFadeOutMethod = "OnCompleteFadeOut";
		protected const string CompleteSlideMethod = "OnCompleteSlide";
		protected const string CompleteUpdateMethod = "OnCompleteUpdate";

		[SerializeField]
		protected UIPanel panel;

		public Action HandleCompleteFadeIn;
		public Action HandleCompleteFadeOut;
		public Action HandleCompleteSlide;
		public Action HandleFinish;

		private GoTween fadeInAnim;
		private GoTween fadeOutAnim;

		public virtual void Initialize()
		{
			
		}

		public override void SkipAnimation()
		{
			SkipAnim(fadeInAnim);
			fadeInAnim = null;
			SkipAnim(fadeOutAnim);
			fadeOutAnim = null;
			// Alpha is forced to 1 whether a fade-in or a fade-out was the one skipped.
			panel.alpha = 1f;
		}

		private void SkipAnim(GoTween anim)
		{
			// A null tween means none is running; otherwise it is completed before it is
			// destroyed.
			if (anim != null)
			{
				anim.complete();
				anim.destroy();
			}
		}

		protected virtual void PanelFadeIn()
		{
			// Starting at 0 keeps the panel hidden during the 0.1 s delay before the 0.5 s fade
			// begins.
			panel.alpha = 0f;
			fadeInAnim = UIAnimationUtil.FadeIn(this.GetComponent<UIRect>(), FadeInDuration, FadeInDelayTime, GoEaseType.CubicInOut, OnCompleteFadeIn);
		}

		protected virtual void PanelFadeOut()
		{
			fadeOutAnim = UIAnimationUtil.FadeOut(this.GetComponent<UIRect>(),
				FadeOutDuration, FadeOutDelayTime, GoEaseType.Linear, OnCompleteFadeOut);
		}

		protected virtual void PanelSlide()
		{

		}

		protected virtual void OnUpdateAlpha(float value)
		{
			panel.alpha = value;
		}

		protected virtual void OnCompleteFadeIn()
		{
			if (HandleCompleteFadeIn != null)
				HandleCompleteFadeIn();
		}

		protected virtual void OnCompleteFadeOut()
		{
			if (HandleCompleteFadeOut != null)
				HandleCompleteFadeOut();
		}

		protected virtual void OnCompleteSlide()
		{
			if (HandleCompleteSlide != null)
				HandleCompleteSlide();
		}

		protected virtual void OnCompleteUpdate()
		{
			if (HandleFinish != null)
				HandleFinish();
		}
	}
}
