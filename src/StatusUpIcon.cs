/*
 * Shows or hides boost icons for a battle building, a siege weapon or a soldier. Each Setup
 * overload pairs every icon with a factor model and a base value, and SetPassiveIcon shows the
 * icon only when the base value is nonzero and the model reports a factor.
 */
using UnityEngine;

public class StatusUpIcon : MonoBehaviour
{
	[SerializeField]
	UISprite resourceDownIcon;

	[SerializeField]
	UISprite hpUpIcon;

	[SerializeField]
	UISprite atkUpIcon;

	[SerializeField]
	UISprite defUpIcon;

	[SerializeField]
	UISprite rangeDefUpIcon;

	[SerializeField]
	UISprite moveSpeedUpIcon;

	[SerializeField]
	UISprite maxAttackRangeUpIcon;

	[SerializeField]
	UISprite attackSpeedUpIcon;

	/// <summary>
	/// This overload has no move speed pair, so moveSpeedUpIcon keeps whatever visibility it
	/// already had.
	/// </summary>
	public void Setup(DataModel.BattleBuildingBasic model)
	{
		SetPassiveIcon(resourceDownIcon, model.CostFactor   , model.BattleBuildCost);
		SetPassiveIcon(hpUpIcon        , model.HpFactor     , model.Hp);
		SetPassiveIcon(atkUpIcon       , model.AttackPowerFactor     , model.AttackPower);
		SetPassiveIcon(defUpIcon       , model.DefencePowerFactor    , model.DefencePower);
		SetPassiveIcon(rangeDefUpIcon  , model.RangeDefencePowerFactor    , model.RangeDefencePower);
		SetPassiveIcon(maxAttackRangeUpIcon  , model.MaxAttackRangeFactor    , model.MaxAttackRange);
		SetPassiveIcon(attackSpeedUpIcon  , model.AttackSpeedFactor    , model.AttackSpeed);
	}

	public void Setup(DataModel.WeaponSiegeBasic model)
	{
		SetPassiveIcon(resourceDownIcon, model.CostFactor   , model.Cost);
		SetPassiveIcon(hpUpIcon        , model.HpFactor     , model.Hp);
		SetPassiveIcon(atkUpIcon       , model.AttackPowerFactor     , model.AttackPower);
		SetPassiveIcon(defUpIcon       , model.DefencePowerFactor    , model.DefencePower);
		SetPassiveIcon(rangeDefUpIcon  , model.RangeDefencePowerFactor    , model.RangeDefencePower);
		SetPassiveIcon(moveSpeedUpIcon , model.MoveSpeedFactor    , model.MoveSpeed);
		SetPassiveIcon(maxAttackRangeUpIcon  , model.MaxAttackRangeFactor    , model.MaxAttackRange);
		SetPassiveIcon(attackSpeedUpIcon  , model.AttackSpeedFactor    , model.AttackSpeed);
	}

	public void Setup(DataModel.ISoldier model)
	{
		SetPassiveIcon(resourceDownIcon, model.CostFactor   , model.ProductionCost);
		SetPassiveIcon(hpUpIcon        , model.HpFactor     , model.Health);
		SetPassiveIcon(atkUpIcon       , model.AttackPowerFactor     , model.Attack);
		SetPassiveIcon(defUpIcon       , model.DefencePowerFactor    , model.Defense);
		SetPassiveIcon(rangeDefUpIcon  , model.RangeDefencePowerFactor    , model.RangeDefense);
		SetPassiveIcon(moveSpeedUpIcon , model.MoveSpeedFactor    , model.MoveSpeed);
		SetPassiveIcon(maxAttackRangeUpIcon		,model.MaxAttackRangeFactor   , model.MaxAttackRange);
		SetPassiveIcon(attackSpeedUpIcon		,model.AttackSpeedFactor   , model.AttackSpeed);
	}

	private void SetPassiveIcon(UISprite sprite, DataModel.ParamFactorModel model, double param)
	{
		// Both conditions are needed; for example, a factor applied to a stat with value 0 keeps
		// the icon hidden.
		sprite.gameObject.SetActive(param != 0 && model.HasFactor);
	}
}
