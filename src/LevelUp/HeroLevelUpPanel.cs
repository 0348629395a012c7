using Common.View;
using UnityEngine;

namespace LevelUp
{
	/// <summary>
	/// ヒーローLVアップ時の基底クラスです。
	/// </summary>
	public class HeroLevelUpPanel : UIEffectPanel
	{
		protected HeroLevelUpParam param;

		/// <summary>
		/// データの設定を行います。
		/// </summary>
		/// <param name="param">ヒーローレベルアップパラメータ</param>
		public virtual void Initialize(HeroLevelUpParam param)
		{
			this.param = param;
		}
	}
}
