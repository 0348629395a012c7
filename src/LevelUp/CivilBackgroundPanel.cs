/*
 * Background panel of the civilization level-up screen. Initialize starts loading the background
 * texture named by the parameters, and Show fades the panel in while sliding it up from y -24 to
 * 26.
 */
using Common.View;
using Sisters;
using UnityEngine;

namespace LevelUp
{
	/// <summary>
	/// 文明レベル背景表示パネルです。
	/// </summary>
	public class CivilBackgroundPanel : CivilLevelUpPanel
	{
		private static readonly Vector3 OutPosition = new Vector3(0f, -24f, 0f);
		private static readonly Vector3 InPosition = new Vector3(0f, 26f, 0f);

		[SerializeField]
		private UITexture background;

		/// <summary>
		/// データの設定を行います。
		/// </summary>
		/// <param name="param">レベルアップパラメータ</param>
		public override void Initialize(CivilLevelUpParam param)
		{
			base.Initialize(param);
			SetDisplayData();
		}

		/// <summary>
		/// 表示を行います。
		/// </summary>
		public override void Show()
		{
			PanelFadeIn();
			PanelSlide();
		}

		public override void SkipAnimation()
		{
			base.SkipAnimation();
			// Snaps to the end position because the slide tween is cut short.
			transform.localPosition = InPosition;
		}

		private void SetDisplayData()
		{
			// The texture is assigned when the load finishes, so it can arrive after Show has
			// begun.
			LoadBackgroundHelper.Load(param.BackgroundSpriteName, () =>
			{
				background.mainTexture = LoadBackgroundHelper.Get(param.BackgroundSpriteName, Daughters.CategoryEnum.BattleResult);
			});
		}

		protected override void PanelSlide()
		{
			float delay = FadeInDelayTime;
			// The slide lasts 1 and waits FadeInDelayTime, the same delay the fade uses.
			UISlideSupport.Slide(this, OutPosition, InPosition, 1f, delay, CompleteSlideMethod, gameObject, iTween.EaseType.linear);
		}
	}
}
