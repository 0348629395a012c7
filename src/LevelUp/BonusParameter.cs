/*
 * Shows one hero bonus stat as a row: an icon, a localized label, and a before/after value pair
 * handed to StatusChangeCtrl. Setup hides the row for the none type. Otherwise it formats both
 * values, works out a comparison sign for the change, and lets SetupType pick the icon and label
 * key for the stat.
 */
using System;
using Sisters;
using UnityEngine;

namespace LevelUp
{
	/// <summary>
	/// ヒーローボーナスパラメータの個別表示を行うビュークラス。
	/// </summary>
	public class BonusParameter : MonoBehaviour
	{
		#region const
		private const string IconHP = "icon-health";
		private const string KeyHP = "HERO_LEVEL_UP_HP";
		private const string IconAP = "icon-attack";
		private const string KeyAP = "HERO_LEVEL_UP_ATK";
		private const string IconAS = "icon-attack-delay";
		private const string KeyAS = "HERO_LEVEL_UP_ATTACK_DELAY";
		private const string IconDP = "icon-resistance-hand";
		private const string KeyDP = "HERO_LEVEL_UP_HAND_RESISTANCE";
		private const string IconRDP = "icon-resistance-range";
		private const string KeyRDP = "HERO_LEVEL_UP_RANGED_RESISTANCE";
		private const string IconMS = "icon-mobility";
		private const string KeyMS = "HERO_LEVEL_UP_MOVE_SPD";
		#endregion

		[SerializeField]
		private UISprite icon;
		[SerializeField]
		private UILabel typeText;
		[SerializeField]
		private StatusChangeCtrl valueInfo;

		/// <summary>
		/// パラメータ情報の表示を行います。
		/// </summary>
		/// <param name="type">変動パラメーターの種類</param>
		/// <param name="before">強化前の値</param>
		/// <param name="after">強化後の値</param>
		public void Setup(HeroBonusParameterType type, double? before, double? after)
		{
			// The none type marks an unused slot, so the row is hidden and nothing else is set.
			if (type == HeroBonusParameterType.none)
			{
				gameObject.SetActive(false);
				return;
			}

			gameObject.SetActive(true);
			// Both values are read through .Value, so rows of any other type need before and after
			// present.
			string beforeStr = DMUtility.UINumberFormatter(before.Value, true, 2u, true, DMUtility.UINFSignPlusMinus.plusMinus, true);
			string afterStr = DMUtility.UINumberFormatter(after.Value, true, 2u, true, DMUtility.UINFSignPlusMinus.plusMinus, true);
			// CompareTo yields -1, 0 or 1. For ordinary stats, before 10 and after 12 give
			// 10.CompareTo(12) = -1. For types where IsMinusDirection holds, the operands swap, so
			// a drop from 12 to 10 also gives -1.
			int updateCount = type.IsMinusDirection() ? after.Value.CompareTo(before.Value) : before.Value.CompareTo(after.Value);
			valueInfo.Setup(beforeStr, afterStr, updateCount, true, false);
			SetupType(type);
		}

		/// <summary>
		/// パラメータ項目の表示を行います。
		/// </summary>
		/// <param name="type">変動パラメーターの種類</param>
		private void SetupType(HeroBonusParameterType type)
		{
			switch (type)
			{
				case HeroBonusParameterType.attack_power:
					icon.spriteName = IconAP;
					typeText.text = DMUtility.GetDicMappedString(KeyAP);
					break;
				case HeroBonusParameterType.defense_power:
					icon.spriteName = IconDP;
					typeText.text = DMUtility.GetDicMappedString(KeyDP);
					break;
				case HeroBonusParameterType.hp:
					icon.spriteName = IconHP;
					typeText.text = DMUtility.GetDicMappedString(KeyHP);
					break;
				case HeroBonusParameterType.move_speed:
					icon.spriteName = IconMS;
					typeText.text = DMUtility.GetDicMappedString(KeyMS);
					break;
				case HeroBonusParameterType.range_defense_power:
					icon.spriteName = IconRDP;
					typeText.text = DMUtility.GetDicMappedString(KeyRDP);
					break;
				// Covers attack delay and any type without its own case.
				default:
					icon.spriteName = IconAS;
					typeText.text = DMUtility.GetDicMappedString(KeyAS);
					break;
			}
		}
	}
}
