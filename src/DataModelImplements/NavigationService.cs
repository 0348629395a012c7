/*
 * Chooses which top-screen navigation message to show and reports a ten-second interval as an
 * event source. The constructor loads all message masters and groups their ids by priority into
 * shuffled queues, keeping tips apart from condition-driven normal messages. It also sorts the
 * distinct priorities in ascending order. GetEvents asks GetNextMessageToBeShown for one message,
 * which rotates through each priority's queue and checks the matching city, deck, alliance or
 * objective condition. Save counts each shown normal message, and a message whose count reaches
 * its view limit is dropped from its queue the next time it is examined.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DataModel;

using Sisters;

namespace DataModelImplements
{
    public class NavigationService : IEventTriggerable
    {
        /// <summary>
        /// Distinct priorities in ascending order; the smallest value is examined first when a
        /// message is picked.
        /// </summary>
        private int[] sortedPriority;
        private Dictionary<int, Queue<int>> normalMessageList;
        /// <summary>
        /// Show count per normal message id; tips have no entry here and no view limit.
        /// </summary>
        private Dictionary<int, int> normalMessageCounts;
        private Dictionary<int, Queue<int>> tipsMessageList;

        public NavigationService()
        {
            // build priority collection
            var priorities = new HashSet<int>();
            normalMessageList = new Dictionary<int, Queue<int>>();
            normalMessageCounts = new Dictionary<int, int>();
            tipsMessageList = new Dictionary<int, Queue<int>>();
            var normalMessages = new Dictionary<int, List<int>>();
            var tipsMessages = new Dictionary<int, List<int>>();

            foreach (TopMessageMaster m in G.topMessageMRepos.GetAllTopMessageMasters())
            {
                int priority = m.message_priority;
                if (!priorities.Contains(priority))
                {
                    priorities.Add(priority);
                }

                if (m.message_category == TopMessageCategory.tips || m.message_category == TopMessageCategory.custom_tips)
                {
                    if (!tipsMessages.ContainsKey(priority))
                    {
                        tipsMessages.Add(priority, new List<int>());
                    }

                    tipsMessages[priority].Add(m.id);
                }
                else
                {
                    if (!normalMessages.ContainsKey(priority))
                    {
                        normalMessages.Add(priority, new List<int>());
                    }

                    normalMessages[priority].Add(m.id);
                    // Dictionary.Add throws if two normal masters share an id, so ids must be
                    // unique.
                    normalMessageCounts.Add(m.id, 0);
                }
            }

            // sort from smallest to largest
            sortedPriority = priorities.ToArray();
            Array.Sort(sortedPriority);

            // shuffle the messages of each priority
            foreach (int priority in priorities)
            {
                if (normalMessages.ContainsKey(priority))
                {
                    // Shuffling before queueing gives same-priority messages a random starting
                    // order each time the service is built.
                    normalMessages[priority].Shuffle();

                    normalMessageList[priority] = new Queue<int>(normalMessages[priority]);
                }

                if (tipsMessages.ContainsKey(priority))
                {
                    tipsMessages[priority].Shuffle();

                    tipsMessageList[priority] = new Queue<int>(tipsMessages[priority]);
                }
            }
        }

        /// <summary>
        /// Returns null rather than an empty list, both before the tutorial is cleared and when no
        /// message qualifies, so at most one event is produced per poll.
        /// </summary>
        public List<CityEvent> GetEvents()
        {
            // tutorial cleared occurred
            if (!G.playerService.IsTutorialClear)
            {
                return null;
            }

            // try to fetch next message
            TopMessageMaster message = GetNextMessageToBeShown();

            // nothing to show
            if (message == null)
            {
                return null;
            }

            // return the message in event format
            return new List<CityEvent> { new NavigationEvent(message.id, message.Description) };
        }

        // NavigationService doesn't save a cache of just shown events
        // thus it uses save to update normal message count
        public void Save(CityEvent e)
        {
            // Only navigation events matter here; tip ids have no count entry, so showing a tip
            // changes nothing.
            if (!(e is NavigationEvent))
            {
                return;
            }

            var navEvent = e as NavigationEvent;
            if (normalMessageCounts.ContainsKey(navEvent.Id))
            {
                normalMessageCounts[navEvent.Id]++;
            }
        }

        // trigger for every 10 seconds
        public int IntervalSeconds { get { return 10; } }

        /// <summary>
        /// Walks priorities from the lowest value up and returns the first message whose condition
        /// holds, or null. Within a priority it examines each queued id at most once per call,
        /// because the loop is bounded by the queue size taken before any id is moved.
        /// </summary>
        private TopMessageMaster GetNextMessageToBeShown()
        {
            // try peek top priority item and return if suitable
            foreach (int priority in sortedPriority)
            {
                if (normalMessageList.ContainsKey(priority))
                {
                    Queue<int> queue = normalMessageList[priority];
                    if (queue.Count > 0)
                    {
                        int start = 0;
                        int count = queue.Count;
                        while (start < count)
                        {
                            start++;

                            // check the message can be played or not
                            int messageId = queue.Dequeue();
                            TopMessageMaster message = G.topMessageMRepos.GetTopMessageMasterById(messageId);

                            // reach show limit
                            if (normalMessageCounts[messageId] >= message.view_count)
                            {
                                // Example: with view_count 3, once Save has counted three
                                // showings, the fourth examination drops the id here; it is not
                                // re-enqueued, so it never comes back.
                                normalMessageCounts.Remove(messageId);
                            }
                            else // add the group to the end of queue
                            {
                                // Re-enqueued before the condition check, so a message shown now
                                // moves to the back and the next poll tries the following id
                                // first.
                                normalMessageList[priority].Enqueue(messageId);

                                // evaluate show conditionals
                                if (CanMessagesBeShown(message))
                                {
                                    return message;
                                }
                            }
                        }
                    }
                }
                else if (tipsMessageList.ContainsKey(priority))
                {
                    // Because this branch is an else-if, tips at a priority are consulted only
                    // when that priority has no normal-message queue; tips have no view limit.
                    Queue<int> queue = tipsMessageList[priority];
                    if (queue.Count > 0)
                    {
                        int start = 0;
                        int count = queue.Count;
                        while (start < count)
                        {
                            start++;

                            // check the message can be played or not
                            int messageId = queue.Dequeue();
                            TopMessageMaster message = G.topMessageMRepos.GetTopMessageMasterById(messageId);

                            // objective service isn't ready except custom messages
                            if (message.message_category == TopMessageCategory.custom_tips && !G.objectiveService.IsObjectiveServiceInited)
                            {
                                // Custom tips read objective progress, so they are parked at the
                                // back of the queue until the objective service reports it is
                                // initialised.
                                queue.Enqueue(messageId);

                                continue;
                            }

                            // evaluate show conditionals
                            if (CanTipsBeShown(message))
                            {
                                queue.Enqueue(messageId);

                                return message;
                            }
                        }
                    }                 
                }
            }

            // there's nothing to show
            return null;
        }

        private bool CanTipsBeShown(TopMessageMaster message)
        {
            switch (message.message_category)
            {
                case TopMessageCategory.tips:
                    return true;
                case TopMessageCategory.custom_tips:
                    return CanCustomTipsBeShown(message.custom_tips, message.custom_tips_limit);
                // The constructor queues only these two categories as tips, so
                // GetNextMessageToBeShown does not reach the default branch.
                default: throw new Exception("should not be here: message category is invalid");
            }
        }

        /// <summary>
        /// Any category the constructor did not class as tips lands in a normal queue, so a normal
        /// category missing from this switch throws when it is examined.
        /// </summary>
        private bool CanMessagesBeShown(TopMessageMaster message)
        {
            switch (message.message_category)
            {
                case TopMessageCategory.not_enough_soldier:
                    return IsNotEnoughSoldier();
                case TopMessageCategory.max_warehouse:
                    return IsFullWarehouse();
                case TopMessageCategory.max_resource:
                    return IsFullResource();
                case TopMessageCategory.exist_resource_bonus:
                    return HasResourceBonus();
                case TopMessageCategory.end_treasure:
                    return HasUnopenedTreasure();
                case TopMessageCategory.end_creating_soldier:
                    return IsCreatingSoldierFinished();
                default: throw new Exception("should not be here: message category is invalid");
            }
        }

        /// <summary>
        /// A custom tip stays eligible while the tracked progress is still below its limit.
        /// Example: build_amount with limit 5 and total building progress 4 shows the tip; at 5 it
        /// stops. The soldier case sums four troop-training groups before comparing. Unknown tip
        /// kinds return false.
        /// </summary>
        public bool CanCustomTipsBeShown(TopMessageCustomTips tip, int limit)
        {
            switch (tip)
            {
                case TopMessageCustomTips.build_amount:
                    return G.objectiveService.GetTotalProgressValue(ObjectiveGroup.building) < limit;
                case TopMessageCustomTips.create_soldier_amount:
                    return
                        G.objectiveService.GetTotalProgressValue(ObjectiveGroup.troops_train_archers) +
                        G.objectiveService.GetTotalProgressValue(ObjectiveGroup.troops_train_cavalry) +
                        G.objectiveService.GetTotalProgressValue(ObjectiveGroup.troops_train_militia) +
                        G.objectiveService.GetTotalProgressValue(ObjectiveGroup.troops_train_spearmen) < limit;
                case TopMessageCustomTips.join_alliance:
                    return G.objectiveService.GetTotalProgressValue(ObjectiveGroup.alliance_join) < limit;
                case TopMessageCustomTips.battle_amount:
                    return G.objectiveService.GetTotalProgressValue(ObjectiveGroup.battle_async_win) < limit;
                case TopMessageCustomTips.friend_amount:
                    return G.objectiveService.GetTotalProgressValue(ObjectiveGroup.social_have_friend) < limit;
                case TopMessageCustomTips.clear_objective_amount:
                    return G.objectiveService.GetAchievedObjectiveCount() < limit;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Reports whether a building that was producing soldiers at the previous check no longer
        /// is. The snapshot is kept in the person data service, and the first call stores the
        /// current set as the baseline. Each call replaces the snapshot before comparing, so a
        /// finished production is reported once. Example: stored {4, 7} and now {7}: building 4 is
        /// missing, so the result is true and the stored set becomes {7}.
        /// </summary>
        private bool IsCreatingSoldierFinished()
        {
            var creatingBuildings = G.personDataService.GetCreatingSoldierBuildingsForNavi();
            if (creatingBuildings == null)
            {
                creatingBuildings = G.city.GetProducingSoldiersBuildingIds();
                G.personDataService.SetCreatingSoldierBuildingsForNavi(creatingBuildings);
            }

            var newCreatingBuildings = G.city.GetProducingSoldiersBuildingIds();
            G.personDataService.SetCreatingSoldierBuildingsForNavi(newCreatingBuildings);

            foreach (var buildingId in creatingBuildings)
            {
                if (!newCreatingBuildings.Contains(buildingId))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True if any city visitor has a treasure request still in NOT_RECEIVED state; with no
        /// visitor list the result is false. Each entry is cast to PersonVisitor.
        /// </summary>
        private bool HasUnopenedTreasure()
        {
            var treasureList = G.allianceService.GetCityVisitorList();
            if (treasureList == null)
            {
                return false;
            }

            foreach (var treasure in treasureList)
            {
                var status = G.allianceService.GetTreasureRequestStatus((PersonVisitor)treasure, false);
                if (status == TreasureRequestStatus.NOT_RECEIVED)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Only the four resource-producing categories count, and only while the building is
        /// available and its storage exactly equals its capacity.
        /// </summary>
        private bool IsFullResource()
        {
            var ids = G.city.GetBuildingIds();
            foreach (var id in ids)
            {
                var building = G.city.GetBuilding(id);
                if (building.BuildingCategory == BuildingCategory.produce_resource_food ||
                    building.BuildingCategory == BuildingCategory.produce_resource_wood ||
                    building.BuildingCategory == BuildingCategory.produce_resource_stone ||
                    building.BuildingCategory == BuildingCategory.produce_resource_gold)
                {
                    if (building.Status == BuildingStatus.AVAILABLE && building.Storage == building.StorageCapacity)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// True as soon as any building in the city reports a resource-bonus harvest status.
        /// </summary>
        private bool HasResourceBonus()
        {
            var ids = G.city.GetBuildingIds();
            foreach (var id in ids)
            {
                var building = G.city.GetBuilding(id);
                if (building.GetStatusHarvest() == HarvestStatus.RESOURCE_BONUS)
                {
                    return true;
                }
            }

            return false;
        }

        private bool IsFullWarehouse()
        {
            // The warehouse counts as full when capacity minus current resources reports empty().
            return (G.city.Capacity - G.city.Resource).empty();
        }

        /// <summary>
        /// Checks the active deck slot by slot, taking each hero's required soldier count out of
        /// the available count for the soldier type in the same slot, so heroes sharing a type draw
        /// on one pool. Example: two heroes each need 50 of one type and 80 are available; the
        /// first leaves 30, the second finds 30 &lt; 50, and the result is true. Empty hero slots
        /// are skipped, and a soldier type with no count entry also returns true.
        /// </summary>
        private bool IsNotEnoughSoldier()
        {
            Deck activeDeck = G.deckService.ActiveDeckInternal;
            var heroes = activeDeck.GetHeroes();
            var soldiers = activeDeck.GetSoldiers();
            var soldierCounts = G.city.GetSoldierCounts();
            for (int i = 0; i < heroes.Length; i++)
            {
                var hero = heroes[i];
                if (hero == null)
                {
                    continue;
                }

                var soldier = soldiers[i];
                if (!soldierCounts.ContainsKey(soldier.ID) || soldierCounts[soldier.ID] < hero.NumberOfSoldier)
                {
                    return true;
                }

                soldierCounts[soldier.ID] -= hero.NumberOfSoldier;
            }

            return false;
        }
    }
}
