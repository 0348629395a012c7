/*
 * Panel of the hero level-up screen that shows the hero's image. It loads the image from an asset
 * bundle on Initialize, and on Show slides it up from y -100 to 0 while it fades in.
 */
using DataModel;
using Sisters;
using UnityEngine;

namespace LevelUp
{
	/// <summary>
	/// ノーマル武将の画像を表示するパネル
	/// </summary>
	public class HeroImagePanel : HeroLevelUpPanel
	{
		private static readonly Vector3 OutPosition = new Vector3(-275f, -100f, 0f);
		private static readonly Vector3 InPosition = new Vector3(-275f, 0f, 0f);

		[SerializeField]
		private UITextureAdvance heroTexture;

		/// <summary>
		/// 初期化を行います。
		/// </summary>
		/// <param name="param">ヒーローレベルアップパラメータ</param>
		public override void Initialize(HeroLevelUpParam param)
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

		/// <summary>
		/// 表示を行わずに初期化を行います。
		/// </summary>
		public override void Hide()
		{
			// Puts the panel in its start state, fully transparent at the slide origin, so a later
			// Show begins from there.
			transform.localPosition = OutPosition;
			panel.alpha = 0f;
		}

		public override void SkipAnimation()
		{
			base.SkipAnimation();
			transform.localPosition = InPosition;
		}

		protected override void PanelSlide()
		{
			float delay = FadeInDelayTime;
			UISlideSupport.Slide(this, OutPosition, InPosition, 1f, delay, CompleteSlideMethod, gameObject, iTween.EaseType.linear);
		}

		private void SetDisplayData()
		{
			string path = DMUtility.AssetBundlePathOf(param.Graphics.AssetBundleName, param.Graphics.SpriteName);
			// Uses the Short lifetime and the Default category, unlike the other level-up panels,
			// which use OnLevelChange and BattleResult.
			ResourceManager.AddLoadRequest<Texture2D>(path, Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.Short, (type, name) =>
			{
				heroTexture.mainTexture = ResourceManager.Get<Texture2D>(path, Daughters.CategoryEnum.Default);
				// The key is set from the after hero's sprite name.
				heroTexture.Key = param.Heroes.After.SpriteName;
			});
		}
	}
}
