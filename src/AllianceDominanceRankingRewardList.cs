/*
 * Shows the alliance dominance ranking rewards in a two-tab list, one tab for the total ranking
 * and one for the high-score ranking. A tab click maps the tab index to a
 * DominanceRankingAwardType and stores it in nowRankType. GetRewardDataList passes that value to
 * the dominance model and wraps each reward it returns in a RewardDataList. Setup resets the type
 * to total before the base setup runs, and OnShowing re-highlights the tab that matches the stored
 * type. The nested PreloadCommand lets a loading indicator wait for the window background texture.
 */
using System.Collections.Generic;
using Sisters;
using UnityEngine;

public class AllianceDominanceRankingRewardList : RewardListBase
{
	private enum TabType
	{
		Total		= 0,
		HighScore	= 1,
	}

	public class PreloadCommand : ILoadingIndicatorCommand
	{
		/// <summary>
		/// Counts the loads requested, and isDone compares it with done. When no request is made,
		/// both stay zero and the command reports done at once.
		/// </summary>
		private int required;
		private int done;

		public bool isDone
		{
			get { return this.required == this.done; }
		}

		public void Process()
		{
			// If the bundle entry is already held, it is only reserved and nothing is counted.
			// Otherwise one asynchronous load is requested, and its callback raises done.
			if (!ResourceManager.ReserveIfContains("ui-background.unity3d|bg-window-dominance"))
			{
				this.required++;
				ResourceManager.AddLoadRequest<Texture2D>(
					"ui-background.unity3d|bg-window-dominance",
					Daughters.PriorityEnum.Asynchronous,
					Daughters.LifeTimeEnum.OnLevelChange,
					(type, name) => { this.done++; });
			}
		}
	}

	private DominanceRankingAwardType nowRankType;

	private static PreloadCommand preloadCommand;

	#region UISceneNode providing properties

	public override int TabNum
	{
		// Counts the enum members, so adding a TabType member adds a tab; here that gives 2.
		get { return System.Enum.GetValues(typeof(TabType)).Length; }
	}

	public override string Name
	{
		get { return "DOMINANCE_ALLIANCE_TOTAL_RANKING_REWARD_TITLE"; }
	}
	public override string BackgroundBundleName
	{
		get { return "ui-background.unity3d|bg-window-dominance"; }
	}

	protected override string CellPrefabPath
	{
		get { return "Prefabs/Reward/RewardCellBase"; }
	}
	#endregion

	#region UISceneNode implementation methods
	public override void OnClickTabButton(int index)
	{
		// An index outside the enum leaves nowRankType unchanged, but the tab state is still set
		// and the list is still reloaded.
		switch ((TabType)index)
		{
		case TabType.Total:
			nowRankType = DominanceRankingAwardType.total;
			break;
		case TabType.HighScore:
			nowRankType = DominanceRankingAwardType.high_score;
			break;
		}

		this.OnCtrlTabValue(index, true);
		this.UpdateRewardList();
	}

	public override string GetTabTitleKey(int index)
	{
		switch ((TabType)index)
		{
		case TabType.Total:
			return "DOMINANCE_ALLIANCE_TOTAL_RANKING_TAB";
			
		case TabType.HighScore:
			return "DOMINANCE_ALLIANCE_HIGH SCORE_RANKING_TAB";

		default:
			return string.Empty;
		}
	}
	
	public override void OnShowing()
	{
		base.OnShowing();
		
		switch (nowRankType)
		{
		case DominanceRankingAwardType.total:
			OnCtrlTabValue(0, true);
			break;
		case DominanceRankingAwardType.high_score:
			OnCtrlTabValue(1, true);
			break;
		}
	}
	#endregion


	public static PreloadCommand GetPrelaodCommand()
	{
		// Each call replaces the stored command with a fresh one whose counters start at zero.
		return preloadCommand = new PreloadCommand();
	}

	#region RewardListBase implementation methods
	public override void Setup(UIJITContent listView)
	{
		this.nowRankType = DominanceRankingAwardType.total;
		
		base.Setup(listView);
	}

	protected override IList<IRewardDataList> GetRewardDataList()
	{
		return this.ConvRewardData(Model.Instance.D.DominanceService.Dominance.GetAllianceRankingRewards(this.nowRankType));
	}
	#endregion


	private IList<IRewardDataList> ConvRewardData(IList<DataModel.IDominanceRankingReward> rewardList)
	{
		var result = new List<IRewardDataList>();
		// Keeps the model's order; an empty reward list gives an empty result.
		foreach (var reward in rewardList)
		{
			result.Add(new RewardDataList(reward));
		}

		return result;
	}
}
