/*
 * Plays the tier honor-point animation after a battle: once the panel has slid in the animator is
 * shown, and its finish handler, set in Awake, completes the window. Skipping is allowed only
 * while both the animator and the base class allow it. On a skip, when SkipTierEffect returns
 * true, skipping is enabled again; otherwise the animator's Skip is called.
 */
using System;
using DataModel;
using UnityEngine;

namespace BattleResult
{
	public class TierResultWindow : ResultWindow
	{
		[SerializeField, NullCheck]
		private HonorPointAnimator anim;

		private static readonly Vector3 OutPosition = new Vector3(110f, 1f, 0f);
		private static readonly Vector3 InPosition = new Vector3(110f, -29f, 0f);

		public override Boolean CanAnimationSkip { get { return anim.CanAnimationSkip && base.CanAnimationSkip; } }

		public override void Initialize(BattleResults results)
		{
			base.Initialize(results);
			anim.Initialize(results.TierResults);
		}

		public override void Show()
		{
			base.Show();
			this.gameObject.SetActive(true);
			this.PanelFadeIn();
			this.PanelSlide();
		}

		public override void Hide()
		{
			this.PanelFadeOut();
		}

		public override void SkipAnimation()
		{
			base.SkipAnimation();

			if (anim.SkipTierEffect())
			{
				canAnimationSkip = true;
			}
			else
			{
				anim.Skip();
			}
		}

		private void Awake()
		{
			// The handler clears itself before completing, so a later finish does not call
			// OnCompleteUpdate a second time.
			anim.HandleFinish = () => { anim.HandleFinish = null; OnCompleteUpdate(); };
		}

		protected override void PanelSlide()
		{
			PanelSlide(CalcInPosition(isWin), CalcOutPosition(isWin));
		}

		protected override void OnCompleteSlide()
		{
			base.OnCompleteSlide();
			this.anim.Show();
		}

		protected override void OnCompleteFadeOut()
		{
			base.OnCompleteFadeOut();
			this.gameObject.SetActive(false);
		}

		private Vector3 CalcInPosition(Boolean isWin)
		{
			return isWin ? InPosition : InPosition - (Vector3.right * InPosition.x);
		}

		private Vector3 CalcOutPosition(Boolean isWin)
		{
			return isWin ? OutPosition : OutPosition - (Vector3.right * OutPosition.x);
		}
	}
}
