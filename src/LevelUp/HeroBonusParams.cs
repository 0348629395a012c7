/*
 * Shows a hero's three bonus parameters with their before and after rates, plus the icon of the
 * soldier category they apply to.
 */
using DataModel;
using Sisters;
using UnityEngine;

namespace LevelUp
{
	/// <summary>
	/// ヒーローのボーナスパラメータ表示を行うビュークラス。
	/// </summary>
	public class HeroBonusParams : MonoBehaviour
	{
		[SerializeField]
		private UISprite typeIcon;
		[SerializeField]
		private GameObject iconAll;
		[SerializeField]
		private BonusParameter bonusParam1;
		[SerializeField]
		private BonusParameter bonusParam2;
		[SerializeField]
		private BonusParameter bonusParam3;

		/// <summary>
		/// ボーナスパラメータと対象の表示を行います。
		/// </summary>
		/// <param name="before">強化前のパラメータ</param>
		/// <param name="after">強化後のパラメータ</param>
		public void Setup(IHero before, IHero after)
		{
			// If either hero is missing, the whole block is hidden.
			if (before == null || after == null)
			{
				gameObject.SetActive(false);
				return;
			}

			gameObject.SetActive(true);
			SetupIcon(before);
			// Slot types come from the before hero, while the rates come from both.
			bonusParam1.Setup(before.BonusParameter1, before.Parameter1AddRate, after.Parameter1AddRate);
			bonusParam2.Setup(before.BonusParameter2, before.Parameter2AddRate, after.Parameter2AddRate);
			bonusParam3.Setup(before.BonusParameter3, before.Parameter3AddRate, after.Parameter3AddRate);
		}

		/// <summary>
		/// 適用対象アイコンの表示を行います。
		/// </summary>
		/// <param name="hero">対象のヒーロー</param>
		private void SetupIcon(IHero hero)
		{
			// The all category shows a separate icon object and turns off the typed sprite; other
			// categories do the reverse and use the hero's bonus target icon.
			if (hero.SoldierCategory == SoldierCategory.all)
			{
				iconAll.SetActive(true);
				typeIcon.enabled = false;
				return;
			}

			iconAll.SetActive(false);
			typeIcon.enabled = true;
			typeIcon.spriteName = hero.BonusTargetIcon;
		}
	}
}
