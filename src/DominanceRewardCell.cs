/*
 * Fills one reward row with a header, a grid of reward thumbnails and a description, then sets the
 * row height from the description label. One Setup overload serves ranking rewards, with a
 * rank-range header and a comma-joined list of names. The other serves daily rewards, with a
 * dictionary-mapped header and description. Cleanup returns the spawned thumbnails to the pool and
 * needs a prior Setup, which creates the thumbnail list.
 */
using System.Collections.Generic;
using UnityEngine;
using DataModel;

public class DominanceRewardCell : MonoBehaviour {

	/// <summary>
	/// セル基本高さ
	/// </summary>
	private const int CellBaseHeight = 188;

	/// <summary>
	/// 最後のセル余分高さ
	/// </summary>
	private const int LastCellSpaceHeight = 80;

	/// <summary>
	/// 報酬リストグリッド
	/// </summary>
	[SerializeField]
	private UISmartGrid rewardGrid;

	/// <summary>
	/// 報酬サムネイル表示サイズ
	/// </summary>
	[SerializeField]
	private Vector2 rewardThumbnailSize;

	/// <summary>
	/// 全体のウィジェット
	/// </summary>
	[SerializeField]
	private UIWidget rootWidget;

	/// <summary>
	/// 報酬見出しラベル
	/// </summary>
	[SerializeField]
	private UILabel headerLabel;

	/// <summary>
	/// 報酬説明ラベル
	/// </summary>
	[SerializeField]
	private UILabel descriptionLabel;

	/// <summary>
	/// 報酬サムネイルリスト
	/// </summary>
	private IList<GameObject> rewardThumbnails;

	/// <summary>
	/// 生成済みか
	/// </summary>
	bool isSetup = false;

	/// <summary>
	/// ランキング報酬でセットアップする
	/// </summary>
	public void Setup(IDominanceRankingReward rankRewardInfo, bool isLastCell) {
		descriptionLabel.text = string.Empty;

		// Header examples: start 3 and end 3 gives "3"; start 11 and end 0 gives "11 - " with no
		// upper bound; start 4 and end 10 gives "4 - 10".
		if (rankRewardInfo.TargetRankStart == rankRewardInfo.TargetRankEnd) { 
			headerLabel.text = rankRewardInfo.TargetRankStart.ToString();
		} else if (rankRewardInfo.TargetRankEnd == 0) {
			headerLabel.text = rankRewardInfo.TargetRankStart.ToString() + " - ";
		} else {
			headerLabel.text = rankRewardInfo.TargetRankStart.ToString() + " - " + rankRewardInfo.TargetRankEnd.ToString();
		}

		rewardThumbnails = new List<GameObject>();
		int rewardCount = rankRewardInfo.Rewards.Count;

		for (int i = 0; i < rewardCount; i++) {
			GameObject thumbnail = RewardThumbnailCtrl.CreateRewardThumbnail(new RewardData(rankRewardInfo.Rewards[i])
				, rewardGrid.transform, Daughters.CategoryEnum.PreBattle
				, rewardThumbnailSize, rewardGrid.depth,CommonBalloonBase.ArrowDirection.Top);
            thumbnail.name = i.ToString();
            rewardThumbnails.Add(thumbnail);

			// There is no comma after the last name, so rewards A, B and C give "A,B,C".
			if (i == rewardCount - 1) {
				descriptionLabel.text += rankRewardInfo.Rewards[i].Name;
			} else {
				descriptionLabel.text += rankRewardInfo.Rewards[i].Name
					+ ",";
			}
		}

		rewardGrid.Reposition();

		// Height uses the label's height after its text is set. For a 40-unit label a row is 188 +
		// 40 = 228, and the last row adds 80 for 308.
		if (!isLastCell) {
			rootWidget.height = CellBaseHeight + descriptionLabel.height;
		} else {
			rootWidget.height = CellBaseHeight + descriptionLabel.height + LastCellSpaceHeight;
		}
	}

	/// <summary>
	/// 日ごとの報酬でセットアップする
	/// </summary>
	public void Setup(IDominanceDailyReward dailyRewardInfo) {
		descriptionLabel.text = string.Empty;

		headerLabel.text = DMUtility.GetDicMappedString(dailyRewardInfo.Name);

		rewardThumbnails = new List<GameObject>();
		int rewardCount = dailyRewardInfo.Rewards.Count;

		for (int i = 0; i < rewardCount; i++) {
			GameObject thumbnail = RewardThumbnailCtrl.CreateRewardThumbnail(new RewardData(dailyRewardInfo.Rewards[i])
				, rewardGrid.transform, Daughters.CategoryEnum.PreBattle
				, rewardThumbnailSize, rewardGrid.depth,CommonBalloonBase.ArrowDirection.Top);
			thumbnail.name = i.ToString();
			rewardThumbnails.Add(thumbnail);
		}

		// Replaces the empty text set at the top with the mapped description before the height is
		// taken.
		descriptionLabel.text = DMUtility.GetDicMappedString(dailyRewardInfo.Description);

		rewardGrid.Reposition();
		rootWidget.height = CellBaseHeight + descriptionLabel.height;
	}

	/// <summary>
	/// 解放する
	/// </summary>
	public void Cleanup() {

		// Each thumbnail's balloon is closed before the thumbnail goes back to the pool.
		foreach (var child in rewardThumbnails) {
			child.GetComponent<RewardThumbnailCtrl>().CloseBalloon();
			ResourceManager.Unspawn(child);
		}
		rewardThumbnails.Clear();
	}
}
