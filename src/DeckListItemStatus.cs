/*
 * Draws one row of a soldier list for a single deck slot and shows the soldier's eight stats. The
 * stats appear either as absolute values or as signed differences from the selected soldier, and
 * each is colored by whether it is better, worse or equal. Setup stores the row's soldier and
 * slot, then colors the row with CompareTo or Reset and fills the numbers with SetStatusText
 * against the selected soldier. Clicking a row writes its soldier into the deck slot through the
 * deck service, then compares every sibling row against it again. The detail button raises
 * OnDetailButtonClick and opens a detail dialog.
 */
using System;
using DataModel;
using DataModel.TroopsClasses;
using Sisters;
using UnityEngine;

public class DeckListItemStatus : SoldierListItemBase
{
	/// <summary>
	/// Names the stat label that CompareStatus recolors; each value maps to exactly one label
	/// field.
	/// </summary>
	private enum LabelType
	{
		HP,
		ATK,
		MDef,
		RDef,
		Mobility,
		Range,
		Delay,
		Cost
	}

	[SerializeField]
	private UILabel hp;

	[SerializeField]
	private UISprite hpUp;

	[SerializeField]
	private UILabel atk;

	[SerializeField]
	private UISprite atkUp;

	[SerializeField]
	private UILabel mDef;

	[SerializeField]
	private UISprite mDefUp;

	[SerializeField]
	private UILabel rDef;

	[SerializeField]
	private UISprite rDefUp;

	[SerializeField]
	private UILabel cost;

	[SerializeField]
	private UISprite costUp;

	[SerializeField]
	private UILabel mobility;

	[SerializeField]
	private UISprite mobilityUp;

	[SerializeField]
	private UILabel range;

	[SerializeField]
	private UISprite rangeUp;

	[SerializeField]
	private UILabel delay;

	[SerializeField]
	private UISprite delayUp;

	[SerializeField]
	private GameObject goSelected;

	[SerializeField]
	private UIButtonAOE buttonDetail;

	[SerializeField]
	private AlphaSynchronize TypeBadgeActiveLight;

	/// <summary>
	/// Optional listener that receives the row soldier's ID before the detail dialog is opened.
	/// </summary>
	public Action<int> OnDetailButtonClick;

	private int deckIndex;

	private int memberIndex;

	private ISoldier soldier;

	/// <summary>
	/// When true, SetStatusText shows signed differences from the selected soldier instead of
	/// absolute values.
	/// </summary>
	private bool isDifferenceView;

	/// <summary>
	/// Passed on to the detail dialog's setup when the detail button is pressed.
	/// </summary>
	private bool showResourceUI;

	/// <summary>
	/// selected and heroSoldier are used without null checks, so both must be non-null. The row
	/// holding the selected soldier gets neutral colors and the selection mark; every other row is
	/// colored against the selected soldier.
	/// </summary>
	public void Setup(ISoldier soldier, int deckIndex, int memberIndex, ISoldier selected, bool isDifferenceView, bool showResourceUI, IHeroSoldier heroSoldier, UIAnimationUtil.AlphaBlink alphaBlink)
	{
		this.soldier = soldier;
		base.classId = soldier.ID;
		this.deckIndex = deckIndex;
		this.memberIndex = memberIndex;
		this.isDifferenceView = isDifferenceView;
		this.showResourceUI = showResourceUI;
		PrepUpperHalf();
		if (selected.ID != soldier.ID)
		{
			CompareTo(selected);
			Select(false);
		}
		else
		{
			Reset();
			Select(true);
		}
		SetStatusText(selected);
		SetPassiveIcon();
		// The badge light is shown only when the deck service reports that the hero takes effect
		// on this soldier, and only then does it take the alphaBlink passed by the caller.
		bool isEffective = DataModelImplements.DeckService.IsEffectHeroSoldier(heroSoldier.GetHero(), soldier.SoldierMaster);
		TypeBadgeActiveLight.gameObject.SetActive(isEffective);
		if (isEffective)
		{
			TypeBadgeActiveLight.AlphaBlink = alphaBlink;
		}
	}

	/// <summary>
	/// Runs the comparison and the text again for a new selection or view mode. It leaves the
	/// soldier, slot, passive icons and badge from Setup as they are.
	/// </summary>
	public void SwitchInfo(ISoldier selected, bool isDifferenceView)
	{
		this.isDifferenceView = isDifferenceView;
		if (selected.ID != soldier.ID)
		{
			CompareTo(selected);
			Select(false);
		}
		else
		{
			Reset();
			Select(true);
		}
		SetStatusText(selected);
	}

	public void OnCellClick()
	{
		// Clicking the row that is already selected does nothing, so the deck service is not
		// called again.
		if (goSelected.activeSelf)
		{
			return;
		}
		Reset();
		// After this call, this row's soldier is the one selected for the slot given by deckIndex
		// and memberIndex.
		Model.Instance.D.DeckService.SetSoldier(deckIndex, memberIndex, soldier.ID, SoldierSortType.IDDesc);
		// Walks every child of the parent, this row included, and recolors each row and refreshes
		// its text against the new choice; children without this component are skipped. CompareTo
		// clears the selection mark, so Select(true) has to come after this loop.
		for (int i = 0; i < base.transform.parent.childCount; i++)
		{
			Transform child = base.transform.parent.GetChild(i);
			DeckListItemStatus row = child.GetComponent<DeckListItemStatus>();
			if (null != row)
			{
				row.CompareTo(soldier);
				row.SetStatusText(soldier);
			}
		}
		Select(true);
		UISceneManager.Instance.RemoveScreen(false);
	}

	public void OnDetailClick()
	{
		if (OnDetailButtonClick != null)
		{
			OnDetailButtonClick(soldier.ID);
		}
		// The callback receives the created dialog object and sets it up for this soldier with the
		// stored showResourceUI.
		UISceneManager.Instance.AddScreen("Prefabs/SceneHome/UI/DetailDialog/DetailDialog", new TransitionBottom(), Daughters.CategoryEnum.Home, delegate(GameObject go)
		{
			DetailDialog dialog = go.GetComponent<DetailDialog>();
			dialog.Setup<SoldierViewDetailDialogItem>(showResourceUI).Setup(soldier.ID, SoldierDetailDialogItem.Mode.None, false, -1);
		});
	}

	/// <summary>
	/// Shows the up marker beside each stat that has a factor applied, whatever the comparison
	/// result.
	/// </summary>
	private void SetPassiveIcon()
	{
		hpUp.gameObject.SetActive(soldier.HpFactor.HasFactor);
		atkUp.gameObject.SetActive(soldier.AttackPowerFactor.HasFactor);
		mDefUp.gameObject.SetActive(soldier.DefencePowerFactor.HasFactor);
		rDefUp.gameObject.SetActive(soldier.RangeDefencePowerFactor.HasFactor);
		costUp.gameObject.SetActive(soldier.CostFactor.HasFactor);
		mobilityUp.gameObject.SetActive(soldier.MoveSpeedFactor.HasFactor);
		rangeUp.gameObject.SetActive(soldier.MaxAttackRangeFactor.HasFactor);
		delayUp.gameObject.SetActive(soldier.AttackSpeedFactor.HasFactor);
	}

	/// <summary>
	/// In difference view each label shows this row's stat minus the target's, formatted with a
	/// sign. For example, health 1200 against 1000 is formatted from 200. Attack speed keeps two
	/// decimals in both views. When the target is this row's own soldier, every difference is zero.
	/// </summary>
	private void SetStatusText(ISoldier target)
	{
		if (isDifferenceView)
		{
			DMUtility.UINFSignPlusMinus sign = DMUtility.UINFSignPlusMinus.plusMinus;
			hp.text = DMUtility.UINumberFormatter(soldier.Health - target.Health, false, 0u, true, sign);
			atk.text = DMUtility.UINumberFormatter(soldier.Attack - target.Attack, false, 0u, true, sign);
			mDef.text = DMUtility.UINumberFormatter(soldier.Defense - target.Defense, false, 0u, true, sign);
			rDef.text = DMUtility.UINumberFormatter(soldier.RangeDefense - target.RangeDefense, false, 0u, true, sign);
			cost.text = DMUtility.UINumberFormatter(soldier.ProductionCost - target.ProductionCost, false, 0u, true, sign);
			mobility.text = DMUtility.UINumberFormatter(soldier.MoveSpeed - target.MoveSpeed, false, 0u, true, sign);
			range.text = DMUtility.UINumberFormatter(soldier.MaxAttackRange - target.MaxAttackRange, false, 0u, true, sign);
			delay.text = DMUtility.UINumberFormatter(soldier.AttackSpeed - target.AttackSpeed, false, 2u, true, sign);
		}
		else
		{
			hp.text = DMUtility.UINumberFormatter(soldier.Health);
			atk.text = DMUtility.UINumberFormatter(soldier.Attack);
			mDef.text = DMUtility.UINumberFormatter(soldier.Defense);
			rDef.text = DMUtility.UINumberFormatter(soldier.RangeDefense);
			cost.text = DMUtility.UINumberFormatter(soldier.ProductionCost);
			mobility.text = DMUtility.UINumberFormatter(soldier.MoveSpeed);
			range.text = DMUtility.UINumberFormatter(soldier.MaxAttackRange);
			delay.text = DMUtility.UINumberFormatter(soldier.AttackSpeed, false, 2u);
		}
	}

	/// <summary>
	/// Negative results are colored Warning, positive ones StatusUp and zero DarkBrown. A label
	/// without a UILabelAOE component keeps its current color.
	/// </summary>
	private void CompareStatus(int compareResult, LabelType type)
	{
		UILabelAOE label = null;
		switch (type)
		{
		case LabelType.HP:
			label = hp.GetComponent<UILabelAOE>();
			break;
		case LabelType.ATK:
			label = atk.GetComponent<UILabelAOE>();
			break;
		case LabelType.MDef:
			label = mDef.GetComponent<UILabelAOE>();
			break;
		case LabelType.RDef:
			label = rDef.GetComponent<UILabelAOE>();
			break;
		case LabelType.Mobility:
			label = mobility.GetComponent<UILabelAOE>();
			break;
		case LabelType.Range:
			label = range.GetComponent<UILabelAOE>();
			break;
		case LabelType.Delay:
			label = delay.GetComponent<UILabelAOE>();
			break;
		case LabelType.Cost:
			label = cost.GetComponent<UILabelAOE>();
			break;
		}
		if (null == label)
		{
			return;
		}
		if (compareResult < 0)
		{
			label.FontColor = UILabelAOE.FontColorType.Warning;
		}
		else if (compareResult > 0)
		{
			label.FontColor = UILabelAOE.FontColorType.StatusUp;
		}
		else
		{
			label.FontColor = UILabelAOE.FontColorType.DarkBrown;
		}
	}

	private void CompareTo(ISoldier target)
	{
		// CompareTo clears this row's selection mark; callers that need the mark call Select(true)
		// afterwards.
		Select(false);
		CompareStatus(SoldierStatusCompareTo(soldier.Health, target.Health), LabelType.HP);
		CompareStatus(SoldierStatusCompareTo(soldier.Attack, target.Attack), LabelType.ATK);
		CompareStatus(SoldierStatusCompareTo(soldier.Defense, target.Defense), LabelType.MDef);
		CompareStatus(SoldierStatusCompareTo(soldier.RangeDefense, target.RangeDefense), LabelType.RDef);
		CompareStatus(SoldierStatusCompareTo(soldier.MoveSpeed, target.MoveSpeed), LabelType.Mobility);
		CompareStatus(SoldierStatusCompareTo(soldier.MaxAttackRange, target.MaxAttackRange), LabelType.Range);
		// Attack speed and production cost are compared with the arguments swapped, so a value
		// lower than the target's counts as better. For example, a cost of 50 against 80 gives 80
		// - 50 > 0, which returns 1 and the StatusUp color.
		CompareStatus(SoldierStatusCompareTo(target.AttackSpeed, soldier.AttackSpeed), LabelType.Delay);
		CompareStatus(SoldierStatusCompareTo(target.ProductionCost, soldier.ProductionCost), LabelType.Cost);
	}

	/// <summary>
	/// Returns 1, -1 or 0 from the sign of a - b as judged by the DMUtility zero tests. Differences
	/// those tests treat as zero compare as equal.
	/// </summary>
	private int SoldierStatusCompareTo(double a, double b)
	{
		if (DMUtility.GreaterThanZero(a - b))
		{
			return 1;
		}
		if (DMUtility.LessThanZero(a - b))
		{
			return -1;
		}
		return 0;
	}

	/// <summary>
	/// Sets every stat label to the neutral color; used for the row whose soldier is the selected
	/// one.
	/// </summary>
	private void Reset()
	{
		CompareStatus(0, LabelType.HP);
		CompareStatus(0, LabelType.ATK);
		CompareStatus(0, LabelType.MDef);
		CompareStatus(0, LabelType.RDef);
		CompareStatus(0, LabelType.Cost);
		CompareStatus(0, LabelType.Mobility);
		CompareStatus(0, LabelType.Range);
		CompareStatus(0, LabelType.Delay);
	}

	private void Select(bool isSelect)
	{
		goSelected.SetActive(isSelect);
	}
}
