/*
 * Fills one side of the battle-preparation screen from an ActiveArmy: army slot 0 goes to the
 * main-hero item, the later slots go to the deck item list, and a mode-specific info panel is
 * filled. The display type stored at Initialize drives both steps. Its paired player/enemy flags
 * choose which info setup runs, and enemy variants read rival data from the model services. Army,
 * rank and point-up flag are kept in fields because the setup methods read them rather than taking
 * parameters. The sync-result overload skips the mode switch and fills the info panel straight
 * from the result person.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DataModel;
using Daughters;
using Constants = DataModel.Constants;
using Sisters;

public class BattlePreparationDeck : MonoBehaviour
{
	[SerializeField] BattlePreparationScreen screen;
	
	[SerializeField] BattlePreparationMainHeroItem mainHeroItem;
	[SerializeField] List<BattlePreparationDeckItem> deckItems;
	[SerializeField] BattlePreparationInfo battleInfo;
	
	ActiveArmy army;
	BattlePreparationDisplayType displayType;
	int rank;
	bool isPointUp;
	
	Action onAnimationFinished; 
	
	
	bool isAsyncPlayer { get { return displayType == BattlePreparationDisplayType.AsyncPlayer; } }
	bool isCampaignPlayer { get { return displayType == BattlePreparationDisplayType.CampaignPlayer; } }
	bool isChroniclePlayer { get { return displayType == BattlePreparationDisplayType.ChroniclePlayer; } }
	bool isRobPlayer { get { return displayType == BattlePreparationDisplayType.RobPlayer; } }
	bool isRevengePlayer { get { return displayType == BattlePreparationDisplayType.RevengePlayer; } }
	bool isDominancePlayer { get { return displayType == BattlePreparationDisplayType.DominancePlayer; } }
	bool isAllianceDominancePlayer { get { return displayType == BattlePreparationDisplayType.AllianceDominancePlayer; } }
	bool isSyncPlayer { get { return displayType == BattlePreparationDisplayType.SyncPlayer; } }
	bool isAsyncEnemy { get { return displayType == BattlePreparationDisplayType.AsyncEnemy; } }
	
	bool isCampaignEnemy { get { return displayType == BattlePreparationDisplayType.CampaignEnemy; } }
	bool isChronicleEnemy { get { return displayType == BattlePreparationDisplayType.ChronicleEnemy; } }
	bool isRobEnemy { get { return displayType == BattlePreparationDisplayType.RobEnemy; } }
	bool isRevengeEnemy { get { return displayType == BattlePreparationDisplayType.RevengeEnemy; } }
	bool isDominanceEnemy { get { return displayType == BattlePreparationDisplayType.DominanceEnemy; } }
	bool isAllianceDominanceEnemy { get { return displayType == BattlePreparationDisplayType.AllianceDominanceEnemy; } }
	bool isSyncEnemy { get { return displayType == BattlePreparationDisplayType.SyncEnemy; } }

	#region Initialize
	/// <summary>
	/// Fields must be assigned before SetDisplayData runs, since item and info setup read them;
	/// rank and isPointUp are only used on the alliance-dominance path.
	/// </summary>
	public void Initialize(ActiveArmy army, BattlePreparationDisplayType type = BattlePreparationDisplayType.AsyncPlayer, int rank = 0, bool isPointUp = false)
	{
		this.army = army;
		this.rank = rank;
		this.isPointUp = isPointUp;
		displayType = type;
		
		SetDisplayData();
	}

	/// <summary>
	/// Sync result path: the army comes from the result person and rank and point-up are reset.
	/// Info is filled by SetupSyncResultInfo instead of SetupInformation, so here the display type
	/// only affects how the deck items are drawn.
	/// </summary>
	public void Initialize(ISyncBattleResultPerson resultPerson, BattlePreparationDisplayType type)
	{
		this.army = resultPerson.Army;
		this.rank = 0;
		this.isPointUp = false;
		displayType = type;

		SetupDeckItems();
		SetupSyncResultInfo(resultPerson);
	}

	#endregion
	
	#region Setup
	
	void SetDisplayData()
	{
		SetupDeckItems();
		SetupInformation();
	}

	void SetupDeckItems()
	{
		// Slot 0 is the main hero, so the loop starts at 1 and shifts by one: army slot 1 fills
		// deckItems[0], slot 2 fills deckItems[1]. deckItems therefore needs at least
		// DECK_MEMBER_COUNT - 1 entries.
		mainHeroItem.Setup(screen, army[0], displayType);

		for (int i = 1; i < Constants.DECK_MEMBER_COUNT; ++i)
		{
			deckItems[i - 1].Setup(screen, army[i], displayType);
		}

		// A campaign enemy shows only its main hero; the other items are still set up first and
		// then hidden, and every other type turns them back on.
		if (isCampaignEnemy)
		{
			HideDeckItems();
		}
		else
		{
			ShowDeckItems();
		}
	}
	
	void ShowDeckItems()
	{
		foreach (var item in deckItems)
		{
			item.gameObject.SetActive(true);
		}
	}
	
	void HideDeckItems()
	{
		foreach (var item in deckItems)
		{
			item.gameObject.SetActive(false);
		}
	}
	
	void SetupInformation()
	{
		// Player and enemy of each mode share one setup method. Any type not matched here falls to
		// the campaign setup, which covers CampaignPlayer, CampaignEnemy and any other value.
		if (isAsyncPlayer || isAsyncEnemy) SetupAsyncInfo();
		else if (isRobPlayer || isRobEnemy) SetupRobInfo();
		else if (isRevengePlayer || isRevengeEnemy) SetupRevengeInfo();
		else if (isChroniclePlayer || isChronicleEnemy) SetupChronicleInfo();
		else if (isDominancePlayer || isDominanceEnemy) SetupDominanceInfo();
		else if (isAllianceDominancePlayer || isAllianceDominanceEnemy) SetupAllianceDominanceInfo(isPointUp);
		else if (isSyncPlayer || isSyncEnemy) SetupSyncBattleInfo();
		else SetupCampaignInfo();
	}
	#endregion
	
	#region Setup Information
	
	void SetupAsyncInfo()
	{
		BattlePreparationPersonInfo info;

		// The player side builds its info with no argument; the enemy side reads the rival person
		// from BattleService.RivalInfo.
		if (isAsyncPlayer)
		{
			info = new BattlePreparationPersonInfo();
		}
		else
		{
			OtherPerson rival = Model.Instance.D.BattleService.RivalInfo.rival_args.person;

			info = new BattlePreparationPersonInfo(rival);
		}

		battleInfo.SetAsyncInfo(info);
	}
	
	void SetupCampaignInfo()
	{
		battleInfo.SetCampaignInfo(army);
	}
	void SetupChronicleInfo()
	{
		battleInfo.SetChronicleInfo(army);
	}
	
	void SetupRobInfo()
	{
		BattlePreparationPersonInfo info;

		if (isRobPlayer)
		{
			info = new BattlePreparationPersonInfo();
		}
		else
		{
			var rival = Model.Instance.D.BattleRobService.GetOtherPerson();
			info = new BattlePreparationPersonInfo(rival);
		}

		battleInfo.SetRobInfo(info);
	}

	void SetupRevengeInfo()
	{
		BattlePreparationPersonInfo info;

		if (isRevengePlayer)
		{
			info = new BattlePreparationPersonInfo();
		}
		else
		{
			var info2 = Model.Instance.D.AllianceService.RevengeInfo.alliance_revenge.as_other_person;
			info = new BattlePreparationPersonInfo(info2);
		}
		
		battleInfo.SetRevengeInfo(info);
	}

	void SetupDominanceInfo()
	{
		BattlePreparationPersonInfo info;

		if (isDominancePlayer)
		{
			info = new BattlePreparationPersonInfo();
		}
		else
		{
			var service = Model.Instance.D.DominanceService;

			// When the dominance service is not open, the method returns before SetDominanceInfo,
			// so the info panel keeps whatever it showed before.
			if (!service.IsOpen)
			{
				return;
			}

			var role = service.DominanceData.RivalInfo.rival_args.person;
			info = new BattlePreparationPersonInfo(role);
		}
		
		battleInfo.SetDominanceInfo(screen, info, isDominanceEnemy);
	}

	void SetupAllianceDominanceInfo(bool isPointUp)
	{
		BattlePreparationPersonInfo info;

		if (isAllianceDominancePlayer)
		{
			// Both sides carry the same rank; the enemy side also passes the dominance rival info.
			info = new BattlePreparationPersonInfo(rank);
		}
		else
		{
			var service = Model.Instance.D.DominanceService;
			info = new BattlePreparationPersonInfo(service.DominanceData.RivalInfo, rank);
		}

		battleInfo.SetAllianceDominanceInfo(screen, info, isAllianceDominanceEnemy, isPointUp);
	}

	void SetupSyncBattleInfo()
	{
		BattlePreparationPersonInfo info;

		if (isSyncPlayer)
		{
			info = new BattlePreparationPersonInfo();
		}
		else
		{
			var rival = Model.Instance.D.SyncBattleService.RivalPerson;
			info = new BattlePreparationPersonInfo(rival);
		}
		
		battleInfo.SetSyncInfo(info);
	}

	void SetupSyncResultInfo(ISyncBattleResultPerson resultPerson)
	{
		BattlePreparationPersonInfo info;
		// Result info is built from the result person alone, with no service lookup, and shown
		// through the sync layout.
		info = new BattlePreparationPersonInfo(resultPerson);
		battleInfo.SetSyncInfo(info);
	}

	#endregion
}
