/*
 * Contracts for player objectives. IPersonObjective carries status flags, progress and a list of
 * IObjectiveRewardPack rewards. IObjectiveGuideSequence steps describe a guide as numbered
 * commands.
 */
using System;
using System.Collections.Generic;
using Sisters;
    
namespace DataModel
{
    public interface IObjectiveGuideSequence
    {
        int SequenceNo { get; }
        GuideCommand Command { get; }
        /// <summary>
        /// Nullable, so a step may carry no numeric target at all.
        /// </summary>
        Nullable<long> TargetValue { get; }
    }

    public interface IObjectiveRewardPack
    {
        string Name { get; }
        string Description { get; }
        string Graphic { get; }
        int SortId { get; }
        GameElementType GameElementType { get; }
        int ElementMId { get; }
        int Amount { get; }

        IHero Hero { get; }
        BuildingMaster Building { get; }
        TechnologyMaster Technology { get; }
    }

    /// <summary>
    /// Objectives implement IEquatable, so equality between them is defined by the implementation
    /// rather than by reference alone.
    /// </summary>
    public interface IPersonObjective : IEquatable<IPersonObjective>
    {
        bool IsVisible { get; }
        int Criterion { get; }
        string Name { get; }
        string Description { get; }
        IList<IObjectiveRewardPack> Reward { get; }
        /// <summary>
        /// ProgressValue is a long, like TargetValue on guide steps.
        /// </summary>
        long ProgressValue { get; }
        bool IsVisibleProgress { get; }
        bool IsAchieved { get; }
        bool IsNew { get; }
        bool IsLimited { get; }
        bool IsEvent { get; }
        bool IsDaily { get; }
        bool IsGuide { get; }
        long ArchivedDate { get; } //達成時刻
        long RemainingSeconds { get; }    // 残り時間(-1:期限なし)
        
        void Read();
    }
}
