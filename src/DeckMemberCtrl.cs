/*
 * Fills one deck slot's display from a hero-soldier pair and forwards taps on it to the callbacks
 * set by its owner. Setup either shows the empty placeholder or fills the basic and detail panels
 * together, so SwitchDisplay only changes which set is visible. Setup also stores the deck index,
 * member index and pair that the tap handlers and the asynchronous texture callback read later.
 * Blink tweens built during Setup are kept in effectList, destroyed by DisposeAllTweenEffects and
 * restarted by PlayClassIconEffect, which DeckPanelCtrl calls after Setup and after each display
 * switch.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Sisters;
using Daughters;
using DataModel;




// 隊列1名分
public class DeckMemberCtrl : MonoBehaviour
{
    /// <summary>
    /// Raised by OnHeroClick with the deck and member index stored by Setup; while it is unset,
    /// clicks do nothing.
    /// </summary>
    public System.Action<int, int> OnHeroClickAction;
    /// <summary>
    /// Raised by OnHeroLongTap with the current hero and the deck index, not the member index.
    /// </summary>
    public System.Action<DataModel.IHero, int> OnHeroLongTapAction;
    /// <summary>
    /// Raised by OnSoldierClick with both indices and the whole pair stored by Setup.
    /// </summary>
    public System.Action<int, int, DataModel.IHeroSoldier> OnSoldierClickAction;
    /// <summary>
    /// Raised by OnSoldierLongTap with the soldier's ID first and the deck index second.
    /// </summary>
    public System.Action<int, int> OnSoldierLongTapAction;
    
    /// <summary>
    /// Placeholder for an empty slot; Setup always sets it to the opposite of activeObject, and
    /// IsEmptyMember reads its active state.
    /// </summary>
    [SerializeField]
    private GameObject emptyObject;
    [SerializeField]
    private GameObject activeObject;

    [SerializeField]
    private UIButtonAOE emptyHeroButton;
    [SerializeField]
    private UITextureAdvance heroTexture;
    [SerializeField]
    private UIButtonAOE heroButton;
    [SerializeField]
    private UISprite soldierSprite;
    [SerializeField]
    private UISprite soldierLightSprite;
    [SerializeField]
    private UIButtonAOE soldierButton;

    [SerializeField]
    private GameObject basicHeroStatusObject;
    [SerializeField]
    private GameObject basicSoldierStatusObject;
    [SerializeField]
    private DeckHeroClassMatchingCtrl basicHeroClassMatchingCtrl;
    [SerializeField]
    private HeroRaritySimple basicHeroRarityIcons;
    [SerializeField]
    private UILabel basicHeroLevelLabel;
    [SerializeField]
    private UISprite basicHeroSkillIcon;
    [SerializeField]
    private UISprite basicHeroSkillIconFrame;
    [SerializeField]
    private UILabel basicSoldierCountLabel;
    [SerializeField]
    private UILabel basicSoldierAgeLevel;
    [SerializeField]
    private UISprite basicSoldierClassIcon;
    [SerializeField]
    private UIWidget basicSoldierClassEffect;

    [SerializeField]
    private GameObject detailHeroStatusObject;
    [SerializeField]
    private GameObject detailSoldierStatusObject;
    [SerializeField]
    private DeckHeroClassMatchingCtrl detailHeroClassMatchingCtrl;
    [SerializeField]
    private HeroRaritySimple detailHeroRarityIcons;
    [SerializeField]
    private UILabel detailHeroLevelLabel;
    [SerializeField]
    private UISprite detailHeroSkillIcon;
    [SerializeField]
    private UISprite detailHeroSkillIconFrame;
    [SerializeField]
    private UILabel detailSoldierCountLabel;
    [SerializeField]
    private UILabel detailSoldierAgeLevel;
    [SerializeField]
    private UISprite detailSoldierClassIcon;
    [SerializeField]
    private UIWidget detailSoldierClassEffect;

    [SerializeField]
    private GameObject goBonus1;
    [SerializeField]
    private GameObject goBonus2;
    [SerializeField]
    private GameObject goBonus3;
    [SerializeField]
    private UISprite bonus1Sprite;
    [SerializeField]
    private UISprite bonus2Sprite;
    [SerializeField]
    private UISprite bonus3Sprite;
    [SerializeField]
    private UILabel bonusParam1;
    [SerializeField]
    private UILabel bonusParam2;
    [SerializeField]
    private UILabel bonusParam3;
    [SerializeField]
    private DeckStatusParameterCtrl costParameter;
    [SerializeField]
    private DeckStatusParameterCtrl healthParameter;
    [SerializeField]
    private DeckStatusParameterCtrl attackParameter;
    [SerializeField]
    private DeckStatusParameterCtrl defenseParameter;
    [SerializeField]
    private DeckStatusParameterCtrl rangeDefenseParameter;
    [SerializeField]
    private DeckStatusParameterCtrl moveSpeedParameter;
    [SerializeField]
    private DeckStatusParameterCtrl maxAttackRangeParameter;
    [SerializeField]
    private DeckStatusParameterCtrl attackSpeedParameter;
    [SerializeField]
    private GameObject matchingJoint;

    /// <summary>
    /// Set by each Setup call and read back by the tap handlers when they raise their callbacks.
    /// </summary>
    private int deckIndex;
    private int memberIndex;
    /// <summary>
    /// The pair last passed to Setup, which may be null; the texture load callback compares against
    /// it to drop results for a hero that is no longer shown.
    /// </summary>
    private IHeroSoldier currentHeroSolidier;
    /// <summary>
    /// alphaStart, alphaEnd and duration are passed to UIAnimationUtil.BlinkAnimation by
    /// SetBlinkAnimation for every blink chain this slot builds.
    /// </summary>
    private const float alphaStart = 0.2f;
    private const float alphaEnd = 1.0f;
    private const float duration = 0.8f;
    /// <summary>
    /// Every blink chain built by the latest Setup; it is cleared by DisposeAllTweenEffects, so
    /// repeated Setup calls do not pile up chains.
    /// </summary>
    private List<GoTweenChain> effectList = new List<GoTweenChain>();

    public UIButtonAOE SoldierButton
    {
        get
        {
            return soldierButton;
        }
    }

    /// <summary>
    /// True after Setup was given null, because only that branch activates emptyObject;
    /// DeckPanelCtrl.GetTarget uses it to find the first free slot.
    /// </summary>
    public bool IsEmptyMember
    {
        get
        {
            return emptyObject.activeSelf;
        }
    }

    /// <summary>
    /// For a non-null pair, GetHero and GetSoldier are read without null checks, so both must
    /// return values.
    /// </summary>
    public void Setup(DataModel.IHeroSoldier heroSoldier, int deckIndex, int memberIndex)
    {
        this.deckIndex = deckIndex;
        this.memberIndex = memberIndex;
        this.currentHeroSolidier = heroSoldier;

        // デッキ編成画面表示は常時ORGだが、用心のため
        if (null == heroSoldier)
        {
            // Empty slot: the matching joint is hidden as well, and none of the filling below
            // runs.
            this.activeObject.SetActive(false);
            this.emptyObject.SetActive(true);
            this.matchingJoint.SetActive(false);
            return;
        }
        
        this.activeObject.SetActive(true);
        this.emptyObject.SetActive(false);

        IHero hero = heroSoldier.GetHero();
        ISoldier soldier = heroSoldier.GetSoldier();
        SoldierCategory heroSoldierCategory = hero.SoldierCategory;
        SoldierCategory subSoldierCategory = soldier.SoldierCategory;
        // hero
		string heroSprite = hero.SpriteName;
		
		string spriteBundleName = DMUtility.HeroSpriteToAssetBundle(heroSprite);
		
		// The resource key joins bundle name and sprite name with '|', the same form as the units
		// atlas key used below.
		string loadKey = string.Format("{0}|{1}", spriteBundleName, heroSprite);
		
		// When the texture is already held it is assigned at once; otherwise an asynchronous load
		// is queued and the texture is assigned in its callback.
		if(!ResourceManager.ReserveIfContains(loadKey))
		{
			ResourceManager.AddLoadRequest<Texture2D>(
				loadKey, 
				PriorityEnum.Asynchronous, 
				LifeTimeEnum.OnLevelChange, 
				(type, name) => 
				{
					// Setup may have run again, for another hero or with null, before the load
					// finishes; rechecking the stored pair keeps a late texture from replacing a
					// different hero's portrait.
					if (null == this.currentHeroSolidier || this.currentHeroSolidier.GetHero().SpriteName != heroSprite)
					{
						return;
					}
					// The key is rebuilt from heroSprite here and gives the same string as
					// loadKey.
					heroTexture.mainTexture = ResourceManager.Get<Texture2D>(string.Format("{0}|{1}", DMUtility.HeroSpriteToAssetBundle(heroSprite), heroSprite), Daughters.CategoryEnum.Deck); 
					heroTexture.Key = heroSprite;						
				}
			);			
		}
		else
		{
			heroTexture.mainTexture = ResourceManager.Get<Texture2D>(string.Format("{0}|{1}", DMUtility.HeroSpriteToAssetBundle(heroSprite), heroSprite), Daughters.CategoryEnum.Deck);
			heroTexture.Key	= heroSprite;
		}
            
        // This flag drives the soldier class icon blink, both class effect widgets and the
        // matching joint.
        bool isMatching = heroSoldier.IsHeroBonusEffect;

        // soldier
        GameObject atlas = ResourceManager.Get<GameObject>("ui-units.unity3d|units", Daughters.CategoryEnum.Deck);
        soldierSprite.atlas = atlas.GetComponent<UIAtlas>();
        soldierSprite.spriteName = soldier.Graphic2d;
        // The sprite name carries the technology level; for example, level 3 gives
        // bg-tech-thumb-light-lv3.
        soldierLightSprite.spriteName = "bg-tech-thumb-light-lv" + soldier.Technology.Level;

        // tweenエフェクトの削除
        DisposeAllTweenEffects();

        // soldier class icon
        basicSoldierClassIcon.spriteName = subSoldierCategory.ToSpriteIconName(true);
        detailSoldierClassIcon.spriteName = subSoldierCategory.ToSpriteIconName(true);

        // matching icon
        basicSoldierClassEffect.gameObject.SetActive(isMatching);
        detailSoldierClassEffect.gameObject.SetActive(isMatching);
        // The class effects blink only for matching pairs, and each chain goes into effectList so
        // it can be restarted and destroyed later.
        if (isMatching)
        {
            // アニメーション作成
            effectList.Add(SetBlinkAnimation(basicSoldierClassEffect));
            effectList.Add(SetBlinkAnimation(detailSoldierClassEffect));
        }

        // basic hero
        this.basicHeroRarityIcons.SetRarity(hero.Rarity);
        this.basicHeroLevelLabel.text = hero.Level.ToString();
        // With no skill the icon sprites are hidden.
        this.basicHeroSkillIcon.enabled = hero.Skill != null;
        this.basicHeroSkillIconFrame.enabled = hero.Skill != null;
        if(hero.Skill != null)
        {
            //Skill
            this.basicHeroSkillIcon.spriteName = DMUtility.SkillIconName(hero.Skill);
            this.basicHeroSkillIconFrame.spriteName = DMUtility.SkillIconFrameName(hero.Skill);
        }

        // basic soldier
        this.basicSoldierCountLabel.text = string.Format("x {0} / {1}", heroSoldier.SoldierCount, heroSoldier.SoldierMaxCount);
        this.basicSoldierAgeLevel.text = DMUtility.AgeToRomanNum(soldier.Technology.Age);
        // The matching control returns the widget to blink, or null; only a non-null widget gets a
        // chain.
        UIWidget matchingEffectWidget = basicHeroClassMatchingCtrl.Setup(heroSoldierCategory, subSoldierCategory);
        if (matchingEffectWidget != null)
        {
            effectList.Add(SetBlinkAnimation(matchingEffectWidget));
        }

        // detail hero
        detailHeroRarityIcons.SetRarity(hero.Rarity);
        this.detailHeroSkillIcon.enabled = hero.Skill != null;
        this.detailHeroSkillIconFrame.enabled = hero.Skill != null;
        if(heroSoldier.GetHero().Skill != null)
        {
            //Skill
            this.detailHeroSkillIcon.spriteName = DMUtility.SkillIconName(hero.Skill);
            this.detailHeroSkillIconFrame.spriteName = DMUtility.SkillIconFrameName(hero.Skill);
        }
        this.detailHeroLevelLabel.text = hero.Level.ToString();

        // detail soldier
        this.detailSoldierCountLabel.text = string.Format("x {0} / {1}", heroSoldier.SoldierCount, heroSoldier.SoldierMaxCount);
        this.detailSoldierAgeLevel.text = DMUtility.AgeToRomanNum(soldier.Technology.Age);
        matchingEffectWidget = detailHeroClassMatchingCtrl.Setup(heroSoldierCategory, subSoldierCategory);
        if (matchingEffectWidget != null)
        {
            effectList.Add(SetBlinkAnimation(matchingEffectWidget));
        }

        // status
        if (hero.BonusParameter1 != HeroBonusParameterType.none)
        {
            this.goBonus1.SetActive(true);
            this.bonus1Sprite.spriteName = hero.BonusParameter1.ToSpriteIconName();
            this.bonusParam1.text = DMUtility.UINumberFormatter(hero.Parameter1AddRate.Value, true, 2, true, DMUtility.UINFSignPlusMinus.plusMinus, true);
            SetStatusColor(bonusParam1.GetComponent<UILabelAOE>(), hero.Parameter1AddRate, hero.BonusParameter1.IsMinusDirection());
        }
        else
        {
            this.goBonus1.SetActive(false);
        }

        if (hero.BonusParameter2 != HeroBonusParameterType.none)
        {
            this.goBonus2.SetActive(true);
            this.bonus2Sprite.spriteName = hero.BonusParameter2.ToSpriteIconName();
            this.bonusParam2.text = DMUtility.UINumberFormatter(hero.Parameter2AddRate.Value, true, 2, true, DMUtility.UINFSignPlusMinus.plusMinus, true);
            SetStatusColor(bonusParam2.GetComponent<UILabelAOE>(), hero.Parameter2AddRate, hero.BonusParameter2.IsMinusDirection());
        }
        else
        {
            this.goBonus2.SetActive(false);
        }

        if (hero.BonusParameter3 != HeroBonusParameterType.none)
        {
            this.goBonus3.SetActive(true);
            this.bonus3Sprite.spriteName = hero.BonusParameter3.ToSpriteIconName();
            this.bonusParam3.text = DMUtility.UINumberFormatter(hero.Parameter3AddRate.Value, true, 2, true, DMUtility.UINFSignPlusMinus.plusMinus, true);
            SetStatusColor(bonusParam3.GetComponent<UILabelAOE>(), hero.Parameter3AddRate, hero.BonusParameter3.IsMinusDirection());
        }
        else
        {
            this.goBonus3.SetActive(false);
        }

        // Each row pairs a total with its hero factor and technology rate; only cost and attack
        // speed pass true, and only attack speed passes 2.
        this.costParameter.Setup(heroSoldier.Cost, heroSoldier.CostHeroFactor, heroSoldier.CostTechnologyFactor.Rate, true, 0);
        this.healthParameter.Setup(heroSoldier.Health, heroSoldier.HealthHeroFactor, heroSoldier.HealthTechnologyFactor.Rate, false, 0);
        this.attackParameter.Setup(heroSoldier.Attack, heroSoldier.AttackHeroFactor, heroSoldier.AttackTechnologyFactor.Rate, false, 0);
        this.defenseParameter.Setup(heroSoldier.Defense, heroSoldier.DefenseHeroFactor, heroSoldier.DefenseTechnologyFactor.Rate, false, 0);
        this.rangeDefenseParameter.Setup(heroSoldier.RangeDefense, heroSoldier.RangeDefenseHeroFactor, heroSoldier.RangeDefenseTechnologyFactor.Rate, false, 0);
        this.moveSpeedParameter.Setup(heroSoldier.MoveSpeed, heroSoldier.MoveSpeedHeroFactor, heroSoldier.MoveSpeedTechnologyFactor.Rate, false, 0);
        this.maxAttackRangeParameter.Setup(heroSoldier.MaxAttackRange, heroSoldier.MaxAttackRangeHeroFactor, heroSoldier.MaxAttackRangeTechnologyFactor.Rate, false, 0);
        this.attackSpeedParameter.Setup(heroSoldier.AttackSpeed, heroSoldier.AttackSpeedHeroFactor, heroSoldier.AttackSpeedTechnologyFactor.Rate, true, 2);

        // Shown only for matching pairs; the empty branch above hides it.
        this.matchingJoint.SetActive(isMatching);
    }

    /// <summary>
    /// Destroys every stored chain and empties the list; DeckPanelCtrl.OnDispose calls this for
    /// each member.
    /// </summary>
    public void DisposeAllTweenEffects()
    {
        foreach (var effect in effectList)
        {
            effect.destroy();
        }
        effectList.Clear();
    }

    /// <summary>
    /// Restarts every chain built by the last Setup; with none stored, nothing happens.
    /// </summary>
    public void PlayClassIconEffect()
    {
        // 選択兵士クラスアイコンのエフェクトをON
        foreach (var effect in effectList)
        {
            effect.restart(true);
        }
    }

    /// <summary>
    /// Returns the chain so that callers can store it in effectList, where DisposeAllTweenEffects
    /// and PlayClassIconEffect reach it.
    /// </summary>
    private GoTweenChain SetBlinkAnimation(UIWidget target)
    {
        return UIAnimationUtil.BlinkAnimation(
            target,
            duration,
            0f,
            DeckMemberCtrl.alphaStart,
            DeckMemberCtrl.alphaEnd,
            true,
            string.Empty,
            true);
    }

    /// <summary>
    /// Colours a bonus value by its sign. A positive value gets StatusUpLight and a negative one
    /// WarningLight; refrect swaps the two. Zero gets Default, and a null label or value leaves the
    /// colour unchanged. For example, +0.15 gives StatusUpLight with refrect false and WarningLight
    /// with refrect true.
    /// </summary>
    private void SetStatusColor(UILabelAOE label, double? param, bool refrect = false)
    {
        if (null == label || !param.HasValue)
        {
            return;
        }

        if (param.HasValue && param.Value > 0)
        {
            if (refrect)
            {
                label.FontColor = UILabelAOE.FontColorType.WarningLight;
            }
            else
            {
                label.FontColor = UILabelAOE.FontColorType.StatusUpLight;
            }
        }
        else if (param.HasValue && param.Value < 0)
        {
            if (refrect)
            {
                label.FontColor = UILabelAOE.FontColorType.StatusUpLight;
            }
            else
            {
                label.FontColor = UILabelAOE.FontColorType.WarningLight;
            }
        }
        else
        {
            label.FontColor = UILabelAOE.FontColorType.Default;
        }
    }


    /// <summary>
    /// Setup has already filled both sets, so switching only changes visibility; any other display
    /// type changes nothing.
    /// </summary>
    public void SwitchDisplay(DeckScreen.DeckDisplayType displayType)
    {
        switch (displayType)
        {
            case DeckScreen.DeckDisplayType.Basic:
                this.detailHeroStatusObject.SetActive(false);
                this.detailSoldierStatusObject.SetActive(false);
                this.basicHeroStatusObject.SetActive(true);
                this.basicSoldierStatusObject.SetActive(true);
                break;

            case DeckScreen.DeckDisplayType.Status:
                this.basicHeroStatusObject.SetActive(false);
                this.basicSoldierStatusObject.SetActive(false);
                this.detailHeroStatusObject.SetActive(true);
                this.detailSoldierStatusObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Covers the empty-slot button as well as the hero and soldier buttons, so the slot is locked
    /// or unlocked whether it is filled or empty.
    /// </summary>
    public void SetButtonsEnabled(bool isEnabled)
    {
        this.emptyHeroButton.isEnabled = isEnabled;
        this.heroButton.isEnabled = isEnabled;
        this.soldierButton.isEnabled = isEnabled;
    }

    public void OnHeroClick()
    {
        if (null != OnHeroClickAction)
        {
            OnHeroClickAction(deckIndex, memberIndex);
        }
    }

    /// <summary>
    /// Reads the stored pair, so this relies on the last Setup call having been given a non-null
    /// pair.
    /// </summary>
    public void OnHeroLongTap()
    {
        if (null != OnHeroLongTapAction)
        {
            OnHeroLongTapAction(currentHeroSolidier.GetHero(), deckIndex);
        }
    }

    public void OnSoldierClick()
    {
        if (null != this.OnSoldierClickAction)
        {
            this.OnSoldierClickAction(deckIndex, memberIndex, this.currentHeroSolidier);
        }
    }

    public void OnSoldierLongTap()
    {
        if (null != OnSoldierLongTapAction)
        {
            OnSoldierLongTapAction(currentHeroSolidier.GetSoldier().ID, deckIndex);
        }
    }

    /// <summary>
    /// Returns the empty-slot hero button whatever the slot's state; DeckPanelCtrl.GetTarget calls
    /// it only for empty members.
    /// </summary>
    public UIButtonAOE GetTarget()
    {
        return this.emptyHeroButton;
    }
}
