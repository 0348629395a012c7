/*
 * Draws one slot of the detail view: hero thumbnail, rarity and level, soldier count, age and tech
 * background, and the hero skill icon. Setup stores the slot and screen, then either blanks every
 * part for a slot with no hero or fills them in turn and applies the dimmed look when the slot has
 * no soldiers. The stored screen and slot number are used again later by OnSkillClick to open the
 * skill balloon and choose its side.
 */
using UnityEngine;
using DataModel;
using Daughters;

public class BattlePreparationDeckDetailItem : MonoBehaviour
{
	/// <summary>
	/// Vertical offset for the skill balloon; left-side slots use it negated.
	/// </summary>
	private readonly Vector3 SkillBalloonOffset = new Vector3 (0.0f, 32.0f, 0.0f);
	
	[SerializeField] private UISprite heroThumb;

	[SerializeField] UILabel heroLevelTitle;
	[SerializeField] UILabel heroLevel;
	[SerializeField] HeroRaritySimple heroRarity;

	[SerializeField] private UISprite soldierThumb;
	[SerializeField] private UISprite soldierTechBg;
	[SerializeField] private UISprite soldierTypeIcon;
	[SerializeField] private UILabelAOE soldierNumber;

	[SerializeField] private UILabelAOE soldierAge;
	[SerializeField] private UISprite domiSoldierEvaluated;
	[SerializeField] private UISprite domiSoldierEvaluatedLight;
	
	[SerializeField] private UISprite heroSkillFrame;
	[SerializeField] private UISprite heroSkillIcon;
	
	[SerializeField] private Transform heroSkillBalloonRoot;
	
	private BattlePreparationScreen screen;
	private ActiveArmy.Slot slot;
	private BattlePreparationDisplayType type;
	private HeroSkillBalloon balloon;

	private int slotNumber;
	
	public void Setup(BattlePreparationScreen screen, int slotNumber, ActiveArmy.Slot slot, BattlePreparationDisplayType type)
	{
		this.screen = screen;
		this.slotNumber = slotNumber;
		this.slot = slot;
		this.type = type;
		
		if (slot.hero == null)
		{
			SetHeroEmpty();
			SetSoldierEmpty();
			SetHeroSkillEmpty();
		}
		else
		{
			SetupHero();
			SetupSoldier();
			SetupHeroSkill();
			SetupItemEmptyAnimation();
		}
	}
	
	//设置空栏位
	private void SetHeroEmpty()
	{
		heroRarity.gameObject.SetActive(false);
		heroThumb.gameObject.SetActive(false);
		heroLevelTitle.gameObject.SetActive(false);
		heroLevel.gameObject.SetActive(false);
	}
	
	//设置将领信息
	private void SetupHero()
	{
		IHero hero = slot.hero;
		
		// Rarity is hidden in every slot of a campaign enemy, and in every slot but the first for
		// a chronicle enemy.
		if ((slotNumber != 0 && type == BattlePreparationDisplayType.ChronicleEnemy) || type == BattlePreparationDisplayType.CampaignEnemy)
		{
			heroRarity.gameObject.SetActive(false);
		}
		else
		{
			heroRarity.SetRarity(hero.Rarity);
			heroRarity.gameObject.SetActive(true);
			// Forces the rarity grid to re-lay its children after SetRarity changes them.
			heroRarity.gameObject.GetComponent<UIGrid>().repositionNow = true;
		}
		
		heroThumb.atlas = LoadThumbnailHelper.Get(hero.SpriteName, CategoryEnum.PreBattle);
		heroThumb.spriteName = hero.SpriteName;
		heroThumb.gameObject.SetActive(true);
		
		if (type == BattlePreparationDisplayType.AsyncEnemy || type == BattlePreparationDisplayType.AsyncPlayer)
		{
			heroLevelTitle.text = DMUtility.GetDicMappedString("SKIRMISH_BATTLE_DATA_CHECK_HERO_LEVEL");
		}
		else
		{
			heroLevelTitle.text = DMUtility.GetDicMappedString("CAMPAIGN_BATTLE_DATA_CHECK_LEVEL");
		}
		
		heroLevelTitle.gameObject.SetActive(true);
		
		heroLevel.text = hero.Level.ToString();
		heroLevel.gameObject.SetActive(true);
	}
	
	//设置空的士兵
	private void SetSoldierEmpty()
	{
		soldierThumb.gameObject.SetActive(false);
		soldierTechBg.gameObject.SetActive(false);
		soldierTypeIcon.gameObject.SetActive(false);
		soldierNumber.gameObject.SetActive(false);
		soldierAge.gameObject.SetActive(false);

		if (domiSoldierEvaluated != null)
		{
			domiSoldierEvaluated.gameObject.SetActive(false);
		}
	}
	
	//设置士兵
	private void SetupSoldier()
	{
		// Zero or a negative count counts as empty and turns the count label to the warning
		// colour.
		bool isEmpty = (slot.s_num <= 0);
		
		soldierThumb.atlas = LoadSoldierThumbnailHelper.Get(CategoryEnum.PreBattle);
		soldierThumb.spriteName = slot.s_graphic2D;
		soldierThumb.gameObject.SetActive(true);

		// The sprite name is built from the tech level, e.g. level 3 gives
		// "bg-tech-thumb-light-lv3".
		soldierTechBg.spriteName = string.Format("bg-tech-thumb-light-lv{0}", slot.RequiredTechnologyLevel);
		soldierTechBg.gameObject.SetActive(true);

		soldierNumber.FontColor = (isEmpty) ? UILabelAOE.FontColorType.Warning 
			: UILabelAOE.FontColorType.Default;
		// Shows current over capacity, e.g. 0 soldiers of a 120 capacity reads "0/120" in the
		// warning colour.
		soldierNumber.Label.text = string.Format("{0}/{1}",  slot.s_num, slot.hero.NumberOfSoldier);
		soldierNumber.gameObject.SetActive(true);

		soldierAge.Label.text = DMUtility.AgeToRomanNum(slot.RequiredTechnologyAge);
		soldierAge.gameObject.SetActive(true);

		soldierTypeIcon.spriteName = slot.SoldierTypeIcon;
		soldierTypeIcon.gameObject.SetActive(true);
		
		var service = Model.Instance.D.DominanceService;
		// The match badge is only shown for the dominance player when the service reports a
		// hero–soldier match; the null check applies only in the else branch.
		if (type == BattlePreparationDisplayType.DominancePlayer && service.IsDominanceDeckHeroSoldierMatched(slot))
		{
			domiSoldierEvaluated.gameObject.SetActive(true);
			screen.SetupDominanceEvaluateAnimation(domiSoldierEvaluatedLight);
		}
		else if (domiSoldierEvaluated != null)
		{
			domiSoldierEvaluated.gameObject.SetActive(false);
		}
	}
	
	//设置空的将领技能
	private void SetHeroSkillEmpty()
	{
		heroSkillFrame.gameObject.SetActive(false);
		heroSkillIcon.gameObject.SetActive(false);
	}
	
	//设置将领技能
	private void SetupHeroSkill()
	{
		var skill = slot.hero.Skill;
		
		if (skill == null)
		{
			SetHeroSkillEmpty();
		}
		else
		{
			heroSkillFrame.spriteName = DMUtility.SkillIconFrameName(skill);
			heroSkillIcon.spriteName = DMUtility.SkillIconName(skill);
			
			heroSkillFrame.gameObject.SetActive(true);
			heroSkillIcon.gameObject.SetActive(true);
		}
	}
	
	//设置空的状态的动画和颜色
	private void SetupItemEmptyAnimation()
	{
		// Colour and alpha are reset first because the item can be set up again; only then is the
		// empty tint multiplied in and the fade animation started.
		heroThumb.color = BattlePreparationScreen.NormalThumbnailColorTint;
		GetComponent<UIWidget>().alpha = 1.0f;
		
		bool isEmpty = (slot.s_num <= 0);
		if (isEmpty)
		{
			heroThumb.color *= BattlePreparationScreen.EmptyThumbnailColorTint;
			screen.SetupItemEmptyAnimation(GetComponent<UIWidget>(), 0.75f, 0.2f, 0.7f);
		}
	}

	/// <summary>
	/// Toggles the skill balloon: if the current balloon is still parented to this item's root it
	/// is closed and cleared; otherwise a new one opens and is handed to the screen.
	/// </summary>
	public void OnSkillClick()
	{
		if (slot.hero == null)
		{
			return;
		}

		if (slot.hero.Skill == null)
		{
			return;
		}

		if (balloon != null && balloon.ParentTransform == heroSkillBalloonRoot)
		{
			balloon.Close(true, false);
			balloon = null;
			return;
		}

		// Slots 0 and 1 get a top-right arrow with offset (0, -32, 0); later slots get a top-left
		// arrow with (0, 32, 0).
		balloon = CommonBalloonBase.ShowHeroSkill(slot.hero.Skill, heroSkillBalloonRoot, slotNumber < 2 ? CommonBalloonBase.ArrowDirection.TopRight : CommonBalloonBase.ArrowDirection.TopLeft,
			                                          slotNumber < 2 ? -SkillBalloonOffset : SkillBalloonOffset);
		screen.OpenHeroSkillBalloon(balloon);
	}
}
