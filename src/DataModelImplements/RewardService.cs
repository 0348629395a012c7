using System;
using System.Collections.Generic;
using System.Linq;
using DataModel;
using Sisters;

namespace DataModelImplements
{
    /// <summary>
    /// The present box. The not-opened list and the opened history are fetched once and kept until
    /// ClearRewardListCache; rewards that responses of other services carry are added to it through
    /// SetNotOpenedList, so the box needs no request of its own after them.
    /// </summary>
    public class RewardService : IRewardService
    {
        private List<PersonReward> notOpenedList;
        private int notOpenedCount;
        private List<PersonReward> openedHistory;

        public RewardService()
        {
        }

        public long LastFetchTime { get; private set; }

        public void ClearRewardListCache()
        {
            notOpenedList = null;
            openedHistory = null;
        }

        /// <summary>
        /// Takes in the rewards a response of another service carried: entries not yet in the box
        /// are added (newest first) and counted; fetchTime is the time the box was valid at, which
        /// RewardCountEvent compares against.
        /// </summary>
        public void SetNotOpenedList(List<PersonReward> rewards, long fetchTime)
        {
            var merged = notOpenedList == null ? new List<PersonReward>() : new List<PersonReward>(notOpenedList);
            var added = (rewards ?? new List<PersonReward>()).Where(r => !merged.Any(m => m.id == r.id)).ToList();
            merged.InsertRange(0, added);
            SetNotOpenedList(merged, notOpenedList == null ? merged.Count : notOpenedCount + added.Count, fetchTime);
        }

        private void SetNotOpenedList(List<PersonReward> rewards, int count, long fetchTime)
        {
            notOpenedList = rewards ?? new List<PersonReward>();
            notOpenedCount = count;
            LastFetchTime = fetchTime;
        }

        public void GetNotOpenedList(Action<List<IRewardElement>> callback, int limit = int.MaxValue, int offset = 0)
        {
            if (notOpenedList != null)
            {
                callback(Page(notOpenedList, limit, offset));
                return;
            }
            G.rewardServiceRemote.NotOpenedList(res =>
            {
                SetNotOpenedList(res.rewards, res.reward_count, G.Clock.Now);
                callback(Page(notOpenedList, limit, offset));
            });
        }

        public int GetCountNotOpenedList()
        {
            return notOpenedCount;
        }

        public void GetOpenedHistory(Action<List<IRewardElement>> callback, int limit = int.MaxValue, int offset = 0)
        {
            if (openedHistory != null)
            {
                callback(Page(openedHistory, limit, offset));
                return;
            }
            G.rewardServiceRemote.OpenedHistory(res =>
            {
                openedHistory = res.reward_history ?? new List<PersonReward>();
                callback(Page(openedHistory, limit, offset));
            });
        }

        /// <summary>
        /// Null until the history has been fetched.
        /// </summary>
        public int? GetCountOpenedHistory()
        {
            return openedHistory == null ? (int?)null : openedHistory.Count;
        }

        /// <summary>
        /// The server hands out what it can; everything the response carries (possession, items,
        /// heroes, titles, objective totals and the remaining box) is taken over before the
        /// callback, and the history is dropped so that it is fetched again with the new entries.
        /// </summary>
        public void Retrieve(IList<long> rewardIDs, Action<IRewardRetrieveResult> callback)
        {
            G.rewardServiceRemote.Retrieve(rewardIDs, G.objectiveService.PreAchievedIdsForServerCheck, res =>
            {
                if (res.possession != null)
                {
                    G.playerService.UpdatePossession(res.possession);
                }
                if (res.items != null)
                {
                    G.itemService.UpdateItems(res.items);
                }
                if (res.owning_title_m_id != null)
                {
                    G.playerService.SetOwningTitleMId(res.owning_title_m_id);
                }
                var limitBreaks = new List<IHeroLimitBreak>();
                foreach (var limitBreak in res.limit_break_results ?? new List<LimitBreakResult>())
                {
                    G.deckService.UpdateMergeHeroAndSocialPoint(limitBreak);
                    limitBreaks.Add(new HeroLimitBreak(limitBreak));
                }
                foreach (var hero in res.person_heroes ?? new List<PersonHero>())
                {
                    if (G.deckService.GetHeroByID(hero.id) == null)
                    {
                        G.deckService.AddHero(hero);
                    }
                }
                foreach (var statistic in res.objective_statistics ?? new List<PersonObjectiveStatistic>())
                {
                    G.objectiveService.UpdateObjectiveCriteriaTotal(statistic.ObjectiveGroup, statistic.TotalValue);
                }
                SetNotOpenedList(res.not_opened_reward_list, res.not_opened_reward_count, G.Clock.Now);
                openedHistory = null;

                var retrieved = (res.retrieved_list ?? new List<PersonReward>()).Cast<IRewardElement>().ToList();
                bool failed = res.failed_list != null && res.failed_list.Count > 0;
                callback(new RetrieveResult(retrieved, failed, limitBreaks));
            });
        }

        /// <summary>
        /// The civilization a building reward belongs to, or null for a building of every
        /// civilization or an unknown one.
        /// </summary>
        public int? GetCivilizationIdOfRewardBuilding(int element_m_id)
        {
            var master = G.buildingMRepos.GetBuildingClassMaster(element_m_id);
            return master == null ? null : master.civilization_m_id;
        }

        private static List<IRewardElement> Page(List<PersonReward> list, int limit, int offset)
        {
            return list.Skip(Math.Max(offset, 0)).Take(Math.Max(limit, 0)).Cast<IRewardElement>().ToList();
        }

        private class RetrieveResult : IRewardRetrieveResult
        {
            public RetrieveResult(IList<IRewardElement> retrieved, bool failedExistence, IList<IHeroLimitBreak> limitBreaks)
            {
                Retrieved = retrieved;
                FailedExistence = failedExistence;
                HeroLimitBreakList = limitBreaks;
            }

            public IList<IRewardElement> Retrieved { get; private set; }
            public bool FailedExistence { get; private set; }
            public IList<IHeroLimitBreak> HeroLimitBreakList { get; private set; }
        }
    }
}
