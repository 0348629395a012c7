/*
 * Shows the hero's enchant count before and after a level-up, coloring the after value as a status
 * rise. Initialize caches the label components before SetDisplayData writes to them.
 */
using UnityEngine;

namespace LevelUp
{
	/// <summary>
	/// 強化回数表示クラス
	/// </summary>
	public class HeroEnchantTimes : MonoBehaviour
	{
		[SerializeField]
		private GameObject beforeEnchantTimes;
		[SerializeField]
		private GameObject afterEnchantTimes;

		private UILabel beforeEnchantLabel;
		private UILabel afterEnchantLabel;
		private UILabelAOE afterEnchantLabelAOE;

		private HeroLevelUpParam param;

		/// <summary>
		/// 初期化を行います。
		/// </summary>
		/// <param name="param"></param>
		public void Initialize(HeroLevelUpParam param)
		{
			this.param = param;

			SetupComponents();
			SetDisplayData();
		}

		private void SetupComponents()
		{
			beforeEnchantLabel = beforeEnchantTimes.GetComponent<UILabel>();
			afterEnchantLabel = afterEnchantTimes.GetComponent<UILabel>();
			afterEnchantLabelAOE = afterEnchantTimes.GetComponent<UILabelAOE>();
		}

		private void SetDisplayData()
		{
			beforeEnchantLabel.text = param.Heroes.Before.EnchantCount.ToString();
			afterEnchantLabel.text = param.Heroes.After.EnchantCount.ToString();
			// The after label gets the rise color whatever the two counts are.
			afterEnchantLabelAOE.FontColor = UILabelAOE.FontColorType.StatusUpLight;
		}
	}
}
