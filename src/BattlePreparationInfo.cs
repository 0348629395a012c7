/*
 * Fills the battle info panel in one of three layouts: the person layout for async, rob, revenge,
 * dominance and sync; the army layout for campaign and chronicle; and the alliance-dominance
 * layout. Each public setter stores its input in a field and calls a private setup method. That
 * method switches on exactly one of the three root objects and fills its widgets. Dominance and
 * sync reuse the person layout and then hide the tier block.
 */
using UnityEngine;
using DataModel;
using Daughters;
using Sisters;

public class BattlePreparationInfo : MonoBehaviour
{
	[SerializeField] GameObject asyncInfo;
	[SerializeField] GameObject campaignInfo;
	[SerializeField] BattlePreparationAllianceDominanceInfo allianceDominanceInfo;

	[SerializeField] UIDoubleSprite heroThumb;
	[SerializeField] GameObject tierObject;
	[SerializeField] UISprite tierPlate;
	[SerializeField] UISprite tierIconSprite;
	[SerializeField] UILabel tierTitle;
	[SerializeField] UISmartGrid tierGrid;
	[SerializeField] UISprite playerCivilizationIcon;
	[SerializeField] UILabel playerCivilizationAge;
	[SerializeField] UILabel playerName;
	[SerializeField] UILabel playerLevel;
	[SerializeField] UISprite honerIcon;
	[SerializeField] UILabel honerTitle;
	
	[SerializeField] UISprite civilizationIcon;
	[SerializeField] UISprite civilizationAge;
	[SerializeField] UILabel mainHeroName;
	[SerializeField] UILabel mainHeroLevel;
	[SerializeField] HeroRaritySimple mainHeroRarity;
	[SerializeField] UISprite domiCivEvaluated;
	[SerializeField] UISprite domiCivEvaluatedLight;

	BattleType battleType;
	BattlePreparationPersonInfo info;
	ActiveArmy army;
	BattlePreparationScreen screen;
	bool isPointUp;
	
	/// <summary>
	/// Rob and revenge use the same SetupAsync layout, differing only in how the caller built the
	/// info.
	/// </summary>
	public void SetAsyncInfo(BattlePreparationPersonInfo info)
	{
		this.info = info;
		SetupAsync();
	}
	
	public void SetCampaignInfo(ActiveArmy army)
	{
		this.army = army;
		SetupCampaign();
	}
	
	public void SetChronicleInfo(ActiveArmy army)
	{
		this.army = army;
		SetupChronicle();
	}

	public void SetRobInfo(BattlePreparationPersonInfo info)
	{
		this.info = info;
		SetupAsync();
	}

	public void SetRevengeInfo(BattlePreparationPersonInfo info)
	{
		this.info = info;
		SetupAsync();
	}

	public void SetDominanceInfo(BattlePreparationScreen screen, BattlePreparationPersonInfo info, bool isEnemy)
	{
		this.screen = screen;
		this.info = info;
		SetupDominance(isEnemy);
	}

	public void SetSyncInfo(BattlePreparationPersonInfo info)
	{
		this.info = info;
		SetupSync();
	}

	public void SetAllianceDominanceInfo(BattlePreparationScreen screen, BattlePreparationPersonInfo info, bool isEnemy, bool isPointUp)
	{
		this.screen = screen;
		this.info = info;
		SetupAllianceDominance(isEnemy, isPointUp);
	}

	private void SetupAsync()
	{
		asyncInfo.SetActive(true);
		campaignInfo.SetActive(false);
		allianceDominanceInfo.SetActive(false);

		// Each call instantiates a fresh copy of the material, so atlas and sprite changes stay on
		// this thumbnail rather than on the shared asset.
		heroThumb.material = Instantiate(heroThumb.material);
		heroThumb.atlasB = LoadThumbnailHelper.Get(info.AvatarSpriteName, CategoryEnum.PreBattle);
		heroThumb.spriteNameB = info.AvatarSpriteName;

		tierPlate.spriteName = info.TierSpriteName;
		tierTitle.text = info.TierClassNumber;
		tierIconSprite.spriteName = info.TierIconSpriteName;
		tierGrid.Reposition();

		playerCivilizationIcon.spriteName = DMUtility.CivilizationToIconName(info.CivilizationId);
		playerCivilizationAge.text = DMUtility.AgeToRomanNum(info.Age);

		playerName.text = info.Name;
		playerLevel.text = info.Level.ToString();

		honerIcon.spriteName = info.TitleSpriteName;
		honerTitle.text = info.TitleName;

		if (domiCivEvaluated != null)
		{
			domiCivEvaluated.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Reads the main hero from army slot 0, which must hold a hero.
	/// </summary>
	private void SetupCampaign()
	{
		asyncInfo.SetActive(false);
		campaignInfo.SetActive(true);
		allianceDominanceInfo.SetActive(false);

		civilizationIcon.spriteName = DMUtility.CivilizationToIconName(army.Civ, 1);
		civilizationAge.spriteName = DMUtility.CivilizationAgeToIconName(army.Age);
		
		var hero = army[0].hero;
		mainHeroName.text = hero.Name;
		mainHeroLevel.text = hero.Level.ToString();
		
		// Mob heroes show no rarity row.
		if (hero.IsMob)
		{
			mainHeroRarity.CachedGameObject.SetActive(false);
		}
		else
		{
			mainHeroRarity.SetRarity(hero.Rarity);
			mainHeroRarity.CachedGameObject.SetActive(true);
			mainHeroRarity.CachedGameObject.GetComponent<UIGrid>().repositionNow = true;
		}

		if (domiCivEvaluated != null)
		{
			domiCivEvaluated.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Same steps as SetupCampaign, using the same campaign widgets.
	/// </summary>
	private void SetupChronicle()
	{
		asyncInfo.SetActive(false);
		campaignInfo.SetActive(true);
		allianceDominanceInfo.SetActive(false);
		
		civilizationIcon.spriteName = DMUtility.CivilizationToIconName(army.Civ, 1);
		civilizationAge.spriteName = DMUtility.CivilizationAgeToIconName(army.Age);
		
		var hero = army[0].hero;
		mainHeroName.text = hero.Name;
		mainHeroLevel.text = hero.Level.ToString();
		
		if (hero.IsMob)
		{
			mainHeroRarity.CachedGameObject.SetActive(false);
		}
		else
		{
			mainHeroRarity.SetRarity(hero.Rarity);
			mainHeroRarity.CachedGameObject.SetActive(true);
			mainHeroRarity.CachedGameObject.GetComponent<UIGrid>().repositionNow = true;
		}

		if (domiCivEvaluated != null)
		{
			domiCivEvaluated.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The civilization badge is turned on only for the own side when a dominance civilization is
	/// selected. Otherwise it stays as SetupAsync left it, hidden if present.
	/// </summary>
	private void SetupDominance(bool isEnemy)
	{
		SetupAsync();
		tierObject.SetActive(false);

		if (!isEnemy)
		{
			var service = Model.Instance.D.DominanceService;
			if (service.IsDominanceCivilizationSelected())
			{
				domiCivEvaluated.gameObject.SetActive(true);
				screen.SetupDominanceEvaluateAnimation(domiCivEvaluatedLight);
			}
		}
	}

	/// <summary>
	/// Person layout without the tier block.
	/// </summary>
	private void SetupSync()
	{
		SetupAsync();
		tierObject.SetActive(false);
	}

	/// <summary>
	/// Hides the other two layouts and hands screen, info and flags to the alliance-dominance
	/// panel.
	/// </summary>
	private void SetupAllianceDominance(bool isEnemy, bool isPointUp)
	{
		asyncInfo.SetActive(false);
		campaignInfo.SetActive(false);
		allianceDominanceInfo.SetActive(true);

		allianceDominanceInfo.Setup(screen, info, isEnemy, isPointUp);
	}
}
