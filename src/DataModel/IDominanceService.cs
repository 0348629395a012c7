/*
 * Entry point for the dominance event: the event definition, person and alliance data, the world
 * map, join and open flags, a refresh that completes through onResponse, and checks of one deck
 * slot against the event's restrictions.
 */
using System;
using System.Collections.Generic;

namespace DataModel
{
    public interface IDominanceService
    {
        IDominance Dominance { get; }

        IBaseDominanceData DominanceData { get; }
        IPersonDominance PersonDominance { get; }
        IAllianceDominance AllianceDominance { get; }
        void RefreshDominanceData(Action onResponse);
        IDominanceWorldMap WorldMap { get; }
        bool CanJoinDominance { get; }
        ICampaignScenario UnlockingCampaignScenario { get; }
        bool IsOpen { get; }
        bool IsShowStartEffect { get; }
        IDictionary<Sisters.DominanceEvaluationAxis, int> GetDominanceOutBattleEvaluationSummary();

        //アーミーの編成内容の制約適合可否を調べる
        //特に問題ない場合はtrue
        bool IsDominanceDeckHeroSoldierMatched(ActiveArmy.Slot slot);

        //文明情報の制約適合可否を調べる
        //特に問題ない場合はtrue
        bool IsDominanceCivilizationSelected();

        //文明情報の制約適合可否を調べる
        //特に問題ない場合はtrue
        bool IsDominanceCivilizationHeroMatched(ActiveArmy.Slot slot);

        //英雄の使用制約適合可否を調べる
        //特に問題ない場合はtrue
        bool IsDominanceHeroUsed(ActiveArmy.Slot slot);
        /// <summary>
        /// Returns an int maximum factor for one evaluation axis, alongside the per-axis summary
        /// from GetDominanceOutBattleEvaluationSummary.
        /// </summary>
        int DominanceEvaluateAxisMaxFactor(Sisters.DominanceEvaluationAxis axis);
    }
}
