/*
 * Shows the main hero portrait and its status panel (rarity, level, dominance evaluation badge)
 * for one army slot on the battle preparation screen. Setup stores the screen, slot and type,
 * loads the portrait, applies the empty-slot fade, and then fills the status panel unless the type
 * is a campaign type. The private helpers read the stored fields, so they depend on Setup
 * assigning them first. The screen supplies the shared empty-item and dominance-evaluation
 * animations.
 */
using UnityEngine;

public class BattlePreparationMainHeroItem : MonoBehaviour
{
    [SerializeField] private UIWidget mainHeroContainer;
    [SerializeField] private UITextureAdvance mainHeroSprite;
    [SerializeField] private UIWidget mainHeroStatusContainer;
    [SerializeField] private UILabel levelTitle;
    [SerializeField] private UILabel level;
    [SerializeField] private HeroRaritySimple rarity;
    [SerializeField] private UISprite domiHeroEvaluated;
    [SerializeField] private UISprite domiHeroEvaluatedLight;
    private BattlePreparationScreen screen;
    private DataModel.ActiveArmy.Slot slot;
    private BattlePreparationDisplayType type;

    /// <summary>
    /// Fields are assigned before the helpers run because SetupMainHeroSprite and
    /// SetupMainHeroEmptyAnimation read slot and screen from fields, not from parameters.
    /// </summary>
    public void Setup(BattlePreparationScreen screen, DataModel.ActiveArmy.Slot slot, BattlePreparationDisplayType type)
    {
        this.screen = screen;
        this.slot = slot;
        this.type = type;
        // This throws UnityException when the slot has no hero, so nothing below it runs for a
        // slot without a main hero.
        SetupMainHeroSprite();
        SetupMainHeroEmptyAnimation();

        DataModel.IHero hero = slot.hero;
        // Campaign and chronicle previews show only the portrait. The status panel and the badge
        // are hidden and the rest of setup is skipped. domiHeroEvaluated may be unassigned, so it
        // is null-checked before it is hidden.
        if (hero == null || type.IsCampaignType())
        {
            mainHeroStatusContainer.cachedGameObject.SetActive(false);
            if (domiHeroEvaluated != null)
            {
                domiHeroEvaluated.cachedGameObject.SetActive(false);
            }
            return;
        }

        // Mob heroes show no rarity. For other heroes the rarity widget is set, made visible and
        // then repositioned at once.
        if (hero.IsMob)
        {
            rarity.CachedGameObject.SetActive(false);
        }
        else
        {
            rarity.SetRarity(hero.Rarity);
            rarity.CachedGameObject.SetActive(true);
            rarity.RepositionNow(true);
        }

        // Async types use the hero-level label key. Every other type that reaches this point uses
        // the campaign level key.
        if (type.IsAsync())
        {
            levelTitle.text = DMUtility.GetDicMappedString("SKIRMISH_BATTLE_DATA_CHECK_HERO_LEVEL");
        }
        else
        {
            levelTitle.text = DMUtility.GetDicMappedString("CAMPAIGN_BATTLE_DATA_CHECK_LEVEL");
        }
        levelTitle.cachedGameObject.SetActive(true);

        level.text = hero.Level.ToString();
        level.cachedGameObject.SetActive(true);

        // The badge appears only for dominance player types when the dominance service reports a
        // match. The screen then drives the badge's light sprite with its shared evaluation
        // animation.
        if (type.IsDominancePlayer() && IsDominanceHeroEvaluateMatched(slot))
        {
            domiHeroEvaluated.cachedGameObject.SetActive(true);
            screen.SetupDominanceEvaluateAnimation(domiHeroEvaluatedLight);
        }
        else if (domiHeroEvaluated != null)
        {
            domiHeroEvaluated.cachedGameObject.SetActive(false);
        }

        mainHeroStatusContainer.cachedGameObject.SetActive(true);
    }

    private void SetupMainHeroSprite()
    {
        var hero = slot.hero;
        if (hero == null)
        {
            throw new UnityException("invalid deck. main hero can't be null");
        }

        mainHeroSprite.mainTexture = LoadHeroSpriteHelper.Get(
            hero.SpriteName, Daughters.CategoryEnum.PreBattle);
        mainHeroSprite.Key = hero.SpriteName;
    }

    private void SetupMainHeroEmptyAnimation()
    {
        // Both widgets are reset to full alpha before the empty check, so a slot with a positive
        // s_num always ends up opaque.
        mainHeroContainer.alpha = 1.0f;
        mainHeroStatusContainer.alpha = 1.0f;

        // Any s_num of zero or less counts as empty. For example, s_num 0 passes both widgets to
        // the screen's empty-item animation with 0.75, 0.6 and 1.0.
        if (slot.s_num > 0) return;

        screen.SetupItemEmptyAnimation(mainHeroContainer, 0.75f, 0.6f, 1.0f);
        screen.SetupItemEmptyAnimation(mainHeroStatusContainer, 0.75f, 0.6f, 1.0f);
    }

    /// <summary>
    /// Either condition is enough. The civilization match is checked first, and the used check runs
    /// only when the match is false.
    /// </summary>
    private bool IsDominanceHeroEvaluateMatched(DataModel.ActiveArmy.Slot slot)
    {
        var dominanceService = Model.Instance.D.DominanceService;
        return dominanceService.IsDominanceCivilizationHeroMatched(slot) ||
               dominanceService.IsDominanceHeroUsed(slot);
    }
}
