/*
 * Lists dominance ranking rewards for one tier division and one ranking type (total, high score or
 * clear time). Setup reads the event and the player's dominance data from DominanceService, picks
 * the starting division and the total type, sets the header and then hands over to the base list.
 * A tab click maps the tab index to a ranking type, updates the tab look and rebuilds the list
 * through GetRewardDataList, which converts the event's rewards for the current division and type
 * into list rows. The sub button opens a three-choice dialog for switching division, and a switch
 * resets the view to the Total tab.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using NDomination = DataModel;

public class DominanceRankingRewardList : RewardListBase {

	private NDomination.IDominance dominance;
	private NDomination.IPersonDominance personDominance;
	private int nowDiviId;
	private Sisters.DominanceRankingAwardType nowRankType;
	/// <summary>
	/// Member order is the tab index (Total 0, HighScore 1, Time 2), and TabNum counts the members,
	/// so adding a member adds a tab.
	/// </summary>
	private enum TabType {
		Total = 0,
		HighScore,
		Time
	};

	public override int TabNum {
		get { return Enum.GetValues(typeof(TabType)).Length; }
	}

	public override string SubButtonKey {
		get { return "DOMINANCE_RANK_BOARD_CLASS_CHANGE_BUTTON"; }
	}

	public override string BackgroundBundleName
	{
		get { return "ui-background.unity3d|bg-window-dominance"; }
	}

	protected override string CellPrefabPath {
		get { return "Prefabs/Reward/RewardCellBase"; }
	}

	/// <summary>
	/// Holds the command most recently made by GetPrelaodCommand.
	/// </summary>
	private static PreloadCommand preloadCommand;

	/// <summary>
	/// Same counting scheme as the information screen: done at once if the background texture is
	/// already reserved, otherwise done when its load callback fires.
	/// </summary>
	public class PreloadCommand : ILoadingIndicatorCommand {
		private int required = 0;
		private int done = 0;

		public bool isDone
		{
			get
			{
				return this.required == this.done;
			}
		}

		public void Process()
		{
			if (!ResourceManager.ReserveIfContains("ui-background.unity3d|bg-window-dominance"))
			{
				++this.required;
				ResourceManager.AddLoadRequest<Texture2D>(
					"ui-background.unity3d|bg-window-dominance",
					res: Daughters.LifeTimeEnum.OnLevelChange,
					pri: Daughters.PriorityEnum.Asynchronous,
					callbackToMainThread: (type, name) => ++this.done);
			}
		}
	}

	public override void OnClickTabButton(int index) {
		// An index outside the enum leaves nowRankType unchanged, but the tab look and the list
		// are still refreshed.
		switch((TabType)index) {
		case TabType.Total:
			nowRankType = Sisters.DominanceRankingAwardType.total;
			break;
		case TabType.HighScore:
			nowRankType = Sisters.DominanceRankingAwardType.high_score;
			break;
		case TabType.Time:
			nowRankType = Sisters.DominanceRankingAwardType.time;
			break;
		}

		OnCtrlTabValue(index);
		UpdateRewardList();
	}

	public override void OnClickSubButton() {
		// The header is looked up before the dialog opens so the callback can relabel it.
		var header = UISceneManager.Instance.Current.GetComponentInChildren<HeaderUITitleCtrl>();
		UICommonDialog.Show(
			mainText              : DMUtility.GetDicMappedString("DOMINANCE_RANK_BOARD_CLASS_CHANGE_DIALOG_DES"),
			style0                : UICommonDialog.ButtonStyle.Neutral,
			text0                 : DMUtility.GetDicMappedString("DOMINANCE_RANK_BOARD_CLASS_CHANGE_A"),
			style1                : UICommonDialog.ButtonStyle.Neutral,
			text1                 : DMUtility.GetDicMappedString("DOMINANCE_RANK_BOARD_CLASS_CHANGE_B"),
			style2                : UICommonDialog.ButtonStyle.Neutral,
			text2                 : DMUtility.GetDicMappedString("DOMINANCE_RANK_BOARD_CLASS_CHANGE_C"),
			callback              : (int clicked) => {
				// clicked is the dialog button index (0–2) and is used directly as an index into
				// TierDivisions, so the A/B/C buttons map to the first three divisions. Choosing
				// the current division does nothing; any other choice renames the header and
				// resets to tab 0, which reloads the list.
				if(this.nowDiviId == this.dominance.TierDivisions[clicked].DivisionId) {
					return;
				}
				this.nowDiviId = this.dominance.TierDivisions[clicked].DivisionId;
				this.SetHeaderTitle(this.nowDiviId, header);
				this.OnClickTabButton(0);
			}
		);
	}

	public override string GetTabTitleKey(int index) {
		switch((TabType)index) {
		case TabType.Total:
			return "DOMINANCE_RANK_BOARD_TOTAL_RANK_TAB";
		case TabType.HighScore:
			return "DOMINANCE_RANK_BOARD_HIGHSCORE_RANK_TAB";
		case TabType.Time:
			return "DOMINANCE_RANK_BOARD_CLEAR_TIME_RANK_TAB";
		default:
			return string.Empty;
		}
	}

	public override void OnShowing() {
		base.OnShowing();
		// Restores the tab highlight from the stored type when the screen is shown again, for
		// example high_score selects tab 1.
		switch(this.nowRankType) {
		case Sisters.DominanceRankingAwardType.total:
			this.OnCtrlTabValue(0);
			break;
		case Sisters.DominanceRankingAwardType.high_score:
			this.OnCtrlTabValue(1);
			break;
		case Sisters.DominanceRankingAwardType.time:
			this.OnCtrlTabValue(2);
			break;
		}
	}

	/// <summary>
	/// Each call replaces the stored command with a new one.
	/// </summary>
	public static PreloadCommand GetPrelaodCommand() {
		return DominanceRankingRewardList.preloadCommand = new PreloadCommand();
	}

	// 初期表示設定
	public override void Setup(UIJITContent listView) {
		this.dominance = Model.Instance.D.DominanceService.Dominance;
		this.personDominance = Model.Instance.D.DominanceService.PersonDominance;
		// 自身の階級表示がなければ下位ランクを参照
		this.nowDiviId = (this.personDominance == null) ? this.dominance.TierDivisions[0].DivisionId : this.personDominance.DivisionId;
		// Starting on total matches tab 0. Both fields are set before base.Setup is called.
		this.nowRankType = Sisters.DominanceRankingAwardType.total;

		SetHeaderTitle(this.nowDiviId);

		base.Setup(listView);
	}

	// リスト情報取得
	protected override IList<IRewardDataList> GetRewardDataList() {
		// Rows follow the order that GetRankingRewards returns.
		return this.ConvRewardData(this.dominance.GetRankingRewards(this.nowDiviId, this.nowRankType));
	}

	// リストデータ取得、返還
	private IList<IRewardDataList> ConvRewardData(IList<NDomination.IDominanceRankingReward> rewardList) {
		var rewardDataList = new List<IRewardDataList>();

		foreach(var reward in rewardList) {
			rewardDataList.Add(new RewardDataList(reward));
		}

		return rewardDataList;
	}

	// 見出しを編集
	private void SetHeaderTitle(int divisionId, HeaderUITitleCtrl header = null){
		// If no division matches, Name and the header keep their previous text. At Setup no header
		// is passed, so only Name changes.
		foreach(var tierDivision in this.dominance.TierDivisions) {
			if(divisionId == tierDivision.DivisionId) {
				this.Name = string.Format(DMUtility.GetDicMappedString("DOMINANCE_RANK_BOARD_CLASS_TITLE"), DMUtility.GetDicMappedString(tierDivision.Name));
				if(header != null) {
					header.ChangeLabel(this.Name, false);
				}
				break;
			}
		}
	}
}
