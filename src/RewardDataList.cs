/*
 * Builds the header, description and reward list for a dominance reward entry in one of two ways.
 * A ranking reward gets a rank-range header and a description joined from its reward names. A
 * daily reward takes both its header and its description from dictionary-mapped strings. In both
 * cases each reward is wrapped in a RewardData.
 */
using System;
using System.Collections.Generic;
using DataModel;
using Sisters;

/// <summary>
/// <see cref="DataModel.IDominanceRankingReward"/>を元にした、<see cref="IRewardDataList"/>を実装のクラス.
/// </summary>
public class RewardDataList : IRewardDataList
{
    private String headerTitle;
    private String description;
    private IList<IRewardData> rewards;
    
    /// <summary>
    /// コンストラクタ.
    /// </summary>
    public RewardDataList(IDominanceRankingReward dominanceRankingReward)
    {
        // Header examples: ranks 3 to 3 give "3", start 11 with end 0 gives the open-ended "11 -
        // ", and 4 to 10 gives "4 - 10". Equality is tested first, so start 0 with end 0 gives
        // "0".
        if(dominanceRankingReward.TargetRankStart == dominanceRankingReward.TargetRankEnd)
        {
            // 一つの場合.
            this.headerTitle = dominanceRankingReward.TargetRankStart.ToString();
        }
        else if(dominanceRankingReward.TargetRankEnd == 0)
        {
            // 範囲で未来永劫の場合.
            this.headerTitle = dominanceRankingReward.TargetRankStart.ToString() + " - ";
        }
        else
        {
            // 範囲の場合.
            this.headerTitle = dominanceRankingReward.TargetRankStart.ToString()
                             + " - "
                             + dominanceRankingReward.TargetRankEnd.ToString();
        }
        
        this.rewards = new List<IRewardData>();

        // 固定で説明文を作る.
        if(this.description == null)
        {
            this.description = string.Empty;
        }
        // Names are joined with ", " in reward order, for example "A, B". With no rewards the
        // description stays empty.
        foreach (IDominanceReward reward in dominanceRankingReward.Rewards)
        {
            this.rewards.Add(new RewardData(reward));

            if(this.description.Length > 0)
            {
                this.description += ", ";
            }
            this.description += reward.Name;
        }
    }
    
    /// <summary>
    /// コンストラクタ.
    /// </summary>
    public RewardDataList(IDominanceDailyReward dominanceDailyReward)
    {
        // Name and Description are looked up as keys through DMUtility. This description does not
        // list the reward names.
        this.headerTitle = DMUtility.GetDicMappedString(dominanceDailyReward.Name);
        this.description = DMUtility.GetDicMappedString(dominanceDailyReward.Description);
        
        this.rewards = new List<IRewardData>();

        foreach (IDominanceReward reward in dominanceDailyReward.Rewards)
        {
            this.rewards.Add(new RewardData(reward));
        }
    }
    
    /// <summary>
    /// タイトル(報酬帯なら順位など)を取得する.
    /// </summary>
    public String HeaderTitle { get { return this.headerTitle; } }

    /// <summary>
    /// 説明文を取得する.
    /// </summary>
    public String Description { get { return this.description; } }

    /// <summary>
    /// 報酬情報一覧を取得する.
    /// </summary>
    public IList<IRewardData> Rewards { get { return this.rewards; } }
}
