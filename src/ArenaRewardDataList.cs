/*
 * Adapts an arena class into the reward-list form that reward cells display. The class name
 * becomes the header, each synced reward is wrapped in a RewardData, and the reward names are
 * joined into one comma-separated description.
 */
using System;
using System.Collections.Generic;
using DataModel;
using Sisters;

/// <summary>
/// <see cref="DataModel.IArenaClass"/>を元にした、<see cref="IRewardDataList"/>を実装のクラス.
/// </summary>
public class ArenaRewardDataList : IRewardDataList, IArenaRewardDataList
{
    private String headerTitle;
    private String description;
    private IList<IRewardData> rewards;
    private ArenaClassType classType;
    
    /// <summary>
    /// コンストラクタ.
    /// </summary>
    public ArenaRewardDataList(IArenaClass arenaReward)
    {
        this.headerTitle = arenaReward.Name;
        
        this.rewards = new List<IRewardData>();
        
        // 固定で説明文を作る.
        if(this.description == null)
        {
            this.description = string.Empty;
        }
        // Rewards are kept in the order GetRewards yields them. The separator is added only when
        // the description already has text, so rewards named A and B give "A, B", and no rewards
        // leave an empty string.
        foreach (ISyncReward reward in arenaReward.GetRewards())
        {
            this.rewards.Add(new RewardData(reward));
            
            if(this.description.Length > 0)
            {
                this.description += ", ";
            }
            this.description += reward.Name;
        }
        
        classType = arenaReward.ClassType;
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
    
    public ArenaClassType ClassType { get { return this.classType; } }
}
