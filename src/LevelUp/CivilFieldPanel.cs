/*
 * Shows the civilization name with its icon, the age name, the level and point values before and
 * after, and a limit marker, sliding in from below as it fades in. Initialize stores the
 * parameters, caches the label components from the referenced objects, then fills them. That order
 * matters because SetDisplayData writes through the cached labels. The icon and name are
 * repositioned as one group centred on x = 0.
 */
using Common.View;
using DataModel;
using Sisters;
using UnityEngine;

namespace LevelUp
{
	/// <summary>
	/// 文明LV、文明名、時代名
	/// </summary>
	public class CivilFieldPanel : CivilLevelUpPanel, ILevelUpDisplaySupport
	{
		private static readonly Vector3 OutPosition = new Vector3(0f, -350f, 0f);
		private static readonly Vector3 InPosition = new Vector3(0f, -274f, 0f);
		private const float IconWidth = 40f;
		/// <summary>
		/// Icon width and the gap to the name, in local units, used by AdjustNameToCenter.
		/// </summary>
		private const float IconSpace = 10f;

		[SerializeField]
		private UILabel name;
		[SerializeField]
		private UISprite icon;
		[SerializeField]
		private UILabel age;
		[SerializeField]
		private GameObject beforeLevel;
		[SerializeField]
		private GameObject afterLevel;
		[SerializeField]
		private GameObject beforePoint;
		[SerializeField]
		private GameObject afterPoint;
		[SerializeField]
		private GameObject limitGO;

		private UILabel beforeLevelLabel;
		private UILabel afterLevelLabel;
		private UILabelAOE afterLevelLabelAOE;
		private UILabel beforePointLabel;
		private UILabel afterPointLabel;
		private UILabelAOE afterPointLabelAOE;

		/// <summary>
		/// データの設定を行います。
		/// </summary>
		/// <param name="param">レベルアップパラメータ</param>
		public override void Initialize(CivilLevelUpParam param)
		{
			base.Initialize(param);

			SetupComponents();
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
			transform.localPosition = InPosition;
		}

		protected override void PanelFadeIn()
		{
			// Starts fully transparent so the 0.5-long fade runs from 0 after FadeInDelayTime.
			panel.alpha = 0f;
			UIFadeSupport.FadeIn(this, 0.5f, FadeInDelayTime, AlphaUpdateMethod, CompleteFadeInMethod, gameObject, iTween.EaseType.easeInOutCubic);
		}

		protected override void PanelSlide()
		{
			float delay = FadeOutDuration;
			// The slide waits FadeOutDuration, not FadeInDelayTime as the fade does.
			UISlideSupport.Slide(this, OutPosition, InPosition, 1f, delay, CompleteSlideMethod, gameObject, iTween.EaseType.linear);
		}

		private void SetupComponents()
		{
			beforeLevelLabel = beforeLevel.GetComponent<UILabel>();
			afterLevelLabel = afterLevel.GetComponent<UILabel>();
			afterLevelLabelAOE = afterLevel.GetComponent<UILabelAOE>();
			beforePointLabel = beforePoint.GetComponent<UILabel>();
			afterPointLabel = afterPoint.GetComponent<UILabel>();
			afterPointLabelAOE = afterPoint.GetComponent<UILabelAOE>();
		}

		private void SetDisplayData()
		{
			name.text = param.Name;
			icon.spriteName = param.IconSpriteName;
			age.text = param.Age;

			// Runs after the name text is set, because it measures the printed width.
			AdjustNameToCenter();

			this.SetLabelNumbers(param.Level.Before, param.Level.After, beforeLevelLabel, afterLevelLabel);
			afterLevelLabelAOE.FontColor = UILabelAOE.FontColorType.StatusUp;

			this.SetLabelNumbers(param.Point, param.Point, beforePointLabel, afterPointLabel);
			this.ChangeColorIfStatusUpped(param.Point, param.Point, afterPointLabelAOE);

			// The limit marker shows only when the new level equals the max level of the city's
			// current civilization.
			bool isLimit = Model.Instance.D.City.PlayerCivilization.CurrentCivilization.MaxLevel == param.Level.After;
			limitGO.SetActive(isLimit);
		}

		/// <summary>
		/// 文明名の長さを調整し、アイコンと文明名を中央に表示する
		/// </summary>
		private void AdjustNameToCenter()
		{
			// Example: a name 100 wide gives a total of 150, the icon at -75 and the name at -75 +
			// 40 + 10 = -25, so the group spans -75 to 75.
			float nameWidth = name.printedSize.x;
			float totalWidth = IconWidth + IconSpace + nameWidth;
			float totalPosX = totalWidth * -0.5f;  // スクリーン中央からのアイコン始点位置
			float namePosX = totalPosX + IconWidth + IconSpace;  // スクリーン中央からの文明名始点位置

			Vector3 iconPos = icon.transform.localPosition;
			iconPos.x = totalPosX;
			icon.transform.localPosition = iconPos;

			Vector3 namePos = name.transform.localPosition;
			namePos.x = namePosX;
			name.transform.localPosition = namePos;
		}
	}
}
