/*
 * Copies the fields of either a dominance reward or a synced reward into one object, so both kinds
 * can be shown through the same IRewardData shape. Both constructors read the same seven members.
 * The values are read once at construction, and the getters only return them.
 */
using System;
using DataModel;

/// <summary>
/// <see cref="DataModel.IDominanceReward"/>を元にした、<see cref="IRewardData"/>を実装のクラス.
/// </summary>
public class RewardData : IRewardData
{
    private String rewardName;
    private String spriteName;
    private Int32 amount;
    private Sisters.GameElementType elementType;
    /// <summary>
    /// Hero, building and technology are stored exactly as the source returns them. Callers choose
    /// among them by ElementType.
    /// </summary>
    private IHero hero;
    private Sisters.BuildingMaster building;
    private Sisters.TechnologyMaster technology;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public RewardData(IDominanceReward rewardData)
    {
        this.rewardName = rewardData.Name;
        this.spriteName = rewardData.SpriteName;
        this.amount = rewardData.Amount;
        this.elementType = rewardData.ElementType;
        this.hero = rewardData.Hero;
        this.building = rewardData.Building;
        this.technology = rewardData.Technology;
    }

    /// <summary>
    /// Reads the same seven members as the dominance constructor, from a synced reward such as
    /// those an arena class returns.
    /// </summary>
    public RewardData(ISyncReward rewardData)
    {
        this.rewardName = rewardData.Name;
        this.spriteName = rewardData.SpriteName;
        this.amount = rewardData.Amount;
        this.elementType = rewardData.ElementType;
        this.hero = rewardData.Hero;
        this.building = rewardData.Building;
        this.technology = rewardData.Technology;
        
    }

    /// <summary>
    /// 報酬の名前を取得する.
    /// </summary>
    public String Name { get { return this.rewardName; } }

    /// <summary>
    /// 報酬画像の名前.
    /// </summary>
    public String SpriteName { get { return this.spriteName; } }
    
    /// <summary>
    /// 報酬量.
    /// </summary>
    public Int32 Amount { get { return this.amount; } }
    
    /// <summary>
    /// 報酬の種類.
    /// </summary>
    public Sisters.GameElementType ElementType { get { return this.elementType; } }
    
    /// <summary>
    /// ヒーロー情報.
    /// </summary>
    public IHero Hero { get { return this.hero; } }
    
    /// <summary>
    /// 建物情報.
    /// </summary>
    public Sisters.BuildingMaster Building { get { return this.building; } }

    /// <summary>
    /// 技術情報.
    /// </summary>
    public Sisters.TechnologyMaster Technology { get { return this.technology; } }
}
