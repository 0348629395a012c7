/*
 * Shows the hero's level after the level-up in a single label.
 */
using UnityEngine;

namespace LevelUp
{
	/// <summary>
	/// レベル表示クラス
	/// </summary>
	public class HeroLevel : MonoBehaviour
	{
		[SerializeField]
		private UILabel level;

		private HeroLevelUpParam param;

		/// <summary>
		/// 初期化を行います。
		/// </summary>
		/// <param name="param">ヒーローレベルアップパラメータ</param>
		public void Initialize(HeroLevelUpParam param)
		{
			this.param = param;
			SetDisplayData();
		}

		private void SetDisplayData()
		{
			level.text = param.Heroes.After.Level.ToString();
		}
	}
}
