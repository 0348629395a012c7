/*
 * Shows the hero's level and level cap before and after the level-up, each as a level label
 * followed by a cap label, with the after cap colored as a rise. Initialize caches the components
 * before SetDisplayData fills them.
 */
using UnityEngine;

namespace LevelUp
{
	/// <summary>
	/// 現在レベルキャップ表示クラス
	/// </summary>
	public class HeroLevelCap : MonoBehaviour
	{
		[SerializeField]
		private GameObject beforeLevel;
		[SerializeField]
		private GameObject beforeLevelCap;
		[SerializeField]
		private GameObject afterLevel;
		[SerializeField]
		private GameObject afterLevelCap;

		private UILabel beforeLevelLabel;
		private UILabel beforeCapLabel;
		private UILabel afterLevelLabel;
		private UILabel afterCapLabel;
		private UILabelAOE afterCapLabelAOE;

		private HeroLevelUpParam param;

		/// <summary>
		/// 初期化を行います。
		/// </summary>
		/// <param name="param">ヒーローレベルアップパラメータ</param>
		public void Initialize(HeroLevelUpParam param)
		{
			this.param = param;

			SetupComponents();
			SetDisplayData();
		}

		private void SetupComponents()
		{
			beforeLevelLabel = beforeLevel.GetComponent<UILabel>();
			beforeCapLabel = beforeLevelCap.GetComponent<UILabel>();
			afterLevelLabel = afterLevel.GetComponent<UILabel>();
			afterCapLabel = afterLevelCap.GetComponent<UILabel>();
			afterCapLabelAOE = afterLevelCap.GetComponent<UILabelAOE>();
		}

		private void SetDisplayData()
		{
			// The slash sits on the level label, so level 5 with cap 10 shows "5/" and "10".
			beforeLevelLabel.text = string.Format("{0}/", param.Heroes.Before.Level.ToString());
			beforeCapLabel.text = param.Heroes.Before.CurrentLevelCap.ToString();

			afterLevelLabel.text = string.Format("{0}/", param.Heroes.After.Level.ToString());
			afterCapLabel.text = param.Heroes.After.CurrentLevelCap.ToString();
			afterCapLabelAOE.FontColor = UILabelAOE.FontColorType.StatusUpLight;
		}
	}
}
