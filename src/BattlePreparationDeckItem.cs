/*
 * Draws one compact deck slot with hero thumbnail, rarity, level and a dominance badge. For an
 * empty slot it hides everything and clears the atlas and sprite; otherwise it fills each part
 * from the hero. It dims the item when the slot has no soldiers, in the same way as the detail
 * item.
 */
using UnityEngine;
using Daughters;
using DataModel;

public class BattlePreparationDeckItem : MonoBehaviour
{
	[SerializeField] UISprite thumb;
	
	[SerializeField] UILabel levelTitle;
	
	[SerializeField] UILabel level;
	
	[SerializeField] HeroRaritySimple rarity;
	[SerializeField] UISprite domiHeroEvaluated;	
	[SerializeField] UISprite domiHeroEvaluatedLight;
	
	BattlePreparationScreen screen;
	ActiveArmy.Slot slot;
	BattlePreparationDisplayType type;
	
	public void Setup(BattlePreparationScreen screen, ActiveArmy.Slot slot, BattlePreparationDisplayType type)
	{
		this.screen = screen;
		this.slot = slot;
		this.type = type;
		
		if (slot.hero == null)
		{
			//空栏位
			rarity.gameObject.SetActive(false);
			thumb.atlas = null;
			thumb.spriteName = string.Empty;
			thumb.cachedGameObject.SetActive(false);
			
			levelTitle.cachedGameObject.SetActive(false);
			level.cachedGameObject.SetActive(false);

			if (domiHeroEvaluated != null)
			{
				domiHeroEvaluated.cachedGameObject.SetActive(false);
			}
		}
		else
		{
			IHero hero = slot.hero;
			
			//稀有度
			if (type == BattlePreparationDisplayType.ChronicleEnemy)
			{
				rarity.gameObject.SetActive(false);
			}
			else
			{
				rarity.SetRarity(hero.Rarity);
				rarity.gameObject.SetActive(true);
				rarity.gameObject.GetComponent<UIGrid>().repositionNow = true;
			}
			
			//缩略图
			thumb.atlas = LoadThumbnailHelper.Get(hero.SpriteName, CategoryEnum.PreBattle);
			thumb.spriteName = hero.SpriteName;
			thumb.cachedGameObject.SetActive(true);
			
			//等级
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

			// The badge shows only for the dominance player when the hero matches the civilization
			// or has been used; the null check guards only the else branch.
			if (type.IsDominancePlayer() && IsDominanceHeroEvaluateMatched(slot))
			{
				domiHeroEvaluated.cachedGameObject.SetActive(true);
				screen.SetupDominanceEvaluateAnimation(domiHeroEvaluatedLight);
			}
			else if (domiHeroEvaluated != null)
			{
				domiHeroEvaluated.cachedGameObject.SetActive(false);
			}
			
			SetupItemEmptyAnimation();
		}
	}
	
	/// <summary>
	/// Reset before tinting so a reused item does not keep an earlier dimmed colour or alpha.
	/// </summary>
	private void SetupItemEmptyAnimation()
	{
		thumb.color = BattlePreparationScreen.NormalThumbnailColorTint;
		GetComponent<UIWidget>().alpha = 1.0f;
		bool isEmpty = (slot.s_num <= 0);
		if (isEmpty)
		{
			thumb.color *= BattlePreparationScreen.EmptyThumbnailColorTint;
			screen.SetupItemEmptyAnimation(GetComponent<UIWidget>(), 0.75f, 0.2f, 0.7f);
		}
	}

	/// <summary>
	/// True if either dominance check passes for this slot.
	/// </summary>
	private bool IsDominanceHeroEvaluateMatched(ActiveArmy.Slot slot)
	{
		var service = Model.Instance.D.DominanceService;
		return service.IsDominanceCivilizationHeroMatched(slot) || service.IsDominanceHeroUsed(slot);
	}
}
