/*
 * Shows the per-slot detail view of one army, with a deck title and, for campaign enemies only,
 * the win and lose conditions. Initialize stores the army, display type and campaign level, then
 * sets the title, the slot items and the victory panel in that order. The title text depends on
 * whether the type counts as a player side, a campaign enemy or anything else.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Daughters;
using Constants = DataModel.Constants;
using DataModel;

public class BattlePreparationDeckDetail : MonoBehaviour
{
	[SerializeField] private BattlePreparationScreen screen;
	[SerializeField] private UILabel deckTitle;
	[SerializeField] private List<BattlePreparationDeckDetailItem> deckDetailItems;
	[SerializeField] private BattlePreparationVictoryConditions victoryCondition;
	
	private ActiveArmy army;
	private BattlePreparationDisplayType displayType;
	private ICampaignLevel campaignLevel;
	
	private Action onAnimationFinished; 
	
	private bool isCampaignEnemy { get { return displayType == BattlePreparationDisplayType.CampaignEnemy; } }
	
	/// <summary>
	/// AllianceDominancePlayer and the sync-result types are not in this list, so they get the
	/// skirmish enemy title text.
	/// </summary>
	private bool isPlayer
	{
		get
		{
			return displayType == BattlePreparationDisplayType.AsyncPlayer
				|| displayType == BattlePreparationDisplayType.CampaignPlayer
				|| displayType == BattlePreparationDisplayType.ChroniclePlayer
				|| displayType == BattlePreparationDisplayType.RevengePlayer
				|| displayType == BattlePreparationDisplayType.RobPlayer
				|| displayType == BattlePreparationDisplayType.DominancePlayer
				|| displayType == BattlePreparationDisplayType.SyncPlayer;
		}
	}

	private bool isResult
	{
		get
		{
			return displayType == BattlePreparationDisplayType.SyncResultLeftPlayer
				|| displayType == BattlePreparationDisplayType.SyncResultRightPlayer;
		}
	}
	
	public void Initialize(ActiveArmy army, BattlePreparationDisplayType type = BattlePreparationDisplayType.AsyncPlayer, ICampaignLevel campaignLevel = null)
	{
		this.army = army;
		displayType = type;
		this.campaignLevel = campaignLevel;
		
		// The title is hidden for sync results, but its text is still assigned below.
		deckTitle.gameObject.SetActive(!isResult);
		if (isPlayer)
		{
			deckTitle.text = Model.Instance.D.DeckService.ActiveDeck.Name;
		}
		else if (isCampaignEnemy)
		{
			deckTitle.text = Model.Instance.D.UIDicMapping.Get("BATTLE_DATA_CHECK_ENEMY_TITLE");
		}
		else
		{
			deckTitle.text = Model.Instance.D.UIDicMapping.Get("SKIRMISH_BATTLE_DATA_CHECK_ENEMY_TITLE");
		}
		
		SetupDeckDetailItems();
		SetupCampaignVictoryConditions();
	}

	private void SetupDeckDetailItems()
	{
		// Unlike the summary deck, this list holds an item for every slot including slot 0, so it
		// needs DECK_MEMBER_COUNT entries; a campaign enemy sets up only index 0 and hides the
		// rest.
		if (isCampaignEnemy)
		{
			deckDetailItems[0].Setup(screen, 0, army[0], displayType);
			for (int i = 1; i < Constants.DECK_MEMBER_COUNT; ++i)
			{
				deckDetailItems[i].gameObject.SetActive(false);
			}
		}
		else
		{
			for (int i = 0; i < Constants.DECK_MEMBER_COUNT; ++i)
			{
				deckDetailItems[i].Setup(screen, i, army[i], displayType);
				deckDetailItems[i].gameObject.SetActive(true);
			}
		}
	}

	private void SetupCampaignVictoryConditions()
	{
		// A campaign enemy requires both the victory panel and a campaign level and throws if
		// either is null; for other types the panel is optional and only hidden when present.
		if (displayType == BattlePreparationDisplayType.CampaignEnemy)
		{
			if (victoryCondition == null)
			{
				throw new UnityException("SerializeField: victoryCondition is null when setup CampaignEnemy");
			}
			else if (campaignLevel == null)
			{
				throw new UnityException("campaign information is null when setup CampaignEnemy");
			}

			victoryCondition.Setup (campaignLevel.WinCampaignConditions, campaignLevel.LoseCampaignConditions);
			victoryCondition.gameObject.SetActive(true);
		}
		else if (victoryCondition != null)
		{
			victoryCondition.gameObject.SetActive(false);
		}
	}
	
}
