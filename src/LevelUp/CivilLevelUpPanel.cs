using Common.View;
using DataModel;
using UnityEngine;

namespace LevelUp
{
	/// <summary>
	/// 文明LVアップ時の基底クラスです。
	/// </summary>
	public class CivilLevelUpPanel : UIEffectPanel
	{
		protected CivilLevelUpParam param;

		/// <summary>
		/// データの設定を行います。
		/// </summary>
		/// <param name="param">レベルアップパラメータ</param>
		public virtual void Initialize(CivilLevelUpParam param)
		{
			this.param = param;
		}
	}
}
