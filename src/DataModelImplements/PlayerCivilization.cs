/*
 * Holds the player's civilizations, which one is current and when it last changed, and turns
 * progress into city events. The constructor fills a dictionary with every owned civilization plus
 * an inactive placeholder for each remaining master civilization, so lookups by any master id
 * succeed. GetEvents raises age-advance and level-up events from flags that stay set until Save
 * consumes them. GetChangeCivilizationStatus gates ChangeCivilization, which queues the change
 * command before switching the current id. Age advances set the new age at once and store an end
 * time that later drives the age event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataModel;
using UnityEngine;
using Sisters;
using ResourceSet = DataModel.ResourceSet;

namespace DataModelImplements
{
    public class PlayerCivilization : IPlayerCivilization, IEventTriggerable
    {
        public PlayerCivilization(PersonCivilizationState person)
        {
            civilizations.Clear();

            foreach (PersonCivilization civ in person.civilizations)
            {
                // Owned civilizations are marked activated. A duplicate civilization_m_id in the
                // saved state makes Dictionary.Add throw.
                civilizations.Add(civ.civilization_m_id, new Civilization(civ, true));
            }

            foreach (CivilizationMaster civMaster in G.technologyMRepos.GetCivilizationMaster())
            {
                if (!civilizations.ContainsKey(civMaster.civilization_m_id))
                {
                    // Placeholders get fixed default values and are not activated, so
                    // GetCivilizationState leaves them out.
                    civilizations.Add(civMaster.civilization_m_id, new Civilization(new PersonCivilization(civMaster.civilization_m_id, 1, 0L, 1, 0), false));
                }
            }

            // The pending new* fields start equal to the current ones, so
            // GetNewChangedCivilizationInfo reports the loaded civilization until a change.
            newCivilizationId = currentCivilizationId = person.main_civilization_id;
            newChangedCivilizationAt = changedCivilizationAt = person.changed_civilization_at;
        }

        public int IntervalSeconds
        {
            get
            {
                return 1;
            }
        }

        public List<CityEvent> GetEvents()
        {
            TryTriggerAgeEvolvedEvent();
            TryTriggerCivilizationUnlockEvent();
            TryTriggerCivilizationLevelupEvent();

            // Null means nothing is pending. Otherwise events come in this order: the age advance,
            // one per unlocked civilization id, then the level-up. Pending events are returned
            // again on each call until Save clears them.
            if (existAgeEvent || existCivLvUpEvent || unlockedCivId.Count > 0)
            {
                List<CityEvent> list = new List<CityEvent>();

                if (existAgeEvent)
                {
                    list.Add(new AgeEvolveEvent());
                }

                foreach (int id in unlockedCivId)
                {
                    list.Add(new CivilizationEvent(id));
                }

                if (existCivLvUpEvent)
                {
                    list.Add(new CivilizationLevelUpEvent());
                }

                return list;
            }

            return null;
        }

        public void Save(CityEvent cityEvent)
        {
            AgeEvolveEvent ageEvolveEvent = cityEvent as AgeEvolveEvent;
            CivilizationEvent civEvent = cityEvent as CivilizationEvent;
            CivilizationLevelUpEvent civLvUpEvent = cityEvent as CivilizationLevelUpEvent;

            // Clearing the flag and storing the current age as progress stops
            // TryTriggerAgeEvolvedEvent from raising the same age again. For example, age 3 with
            // stored progress 2 raises once, and after this step the progress is 3.
            if (ageEvolveEvent != null && existAgeEvent)
            {
                existAgeEvent = false;
                int civId = currentCivilizationId;
                int age = CurrentCivilization.Age;
                G.personDataService.SetCivilizationAgeEvolveProgress(civId, age);
                G.dataLinkService.Achieve(AchievementType.build_empire, civId, age);
            }

            if (civEvent != null)
            {
                G.personDataService.SetUnlockedCivilizationProgress(civEvent.CivilizationID);
                unlockedCivId.Remove(civEvent.CivilizationID);
            }

            // Only the flag is cleared here. The next level-up check sets it again while the
            // preference still holds a non-empty string.
            if (civLvUpEvent != null && existCivLvUpEvent)
            {
                existCivLvUpEvent = false;
            }
        }

        private bool existAgeEvent = false;
        private bool existCivLvUpEvent = false;

        private HashSet<int> unlockedCivId = new HashSet<int>();

        /// <summary>
        /// Age 1 never raises an event. A higher age raises one while the stored progress for this
        /// civilization is below the current age and its advance is over (the age is set at the
        /// advance's start), and the same step auto-unlocks technologies for the new age.
        /// </summary>
        private void TryTriggerAgeEvolvedEvent()
        {
            // While an age event is pending the check is skipped, so AutoUnlockTechnoloiesByAge
            // runs once per raised event.
            if (existAgeEvent)
            {
                return;
            }
            
            int progress = G.personDataService.GetCivilizationAgeEvolveProgress(currentCivilizationId);
            if (CurrentCivilization.Age > 1 && progress < CurrentCivilization.Age && CurrentCivilization.RemainingTimeIncreaseAge == 0)
            {
                existAgeEvent = true;
                G.technologyTree.AutoUnlockTechnoloiesByAge();
            }
        }

        private void TryTriggerCivilizationUnlockEvent()
        {
        }

        private void TryTriggerCivilizationLevelupEvent()
        {
            if (existCivLvUpEvent)
            {
                return;
            }
            string changed_civ = PlayerPrefs.GetString(PrefKey.PLAY_CIVILIZATIOM_LEVELUP, null);
            // A missing or empty preference means no level-up event.
            existCivLvUpEvent = !string.IsNullOrEmpty(changed_civ);
        }

        private Dictionary<int, Civilization> civilizations = new Dictionary<int, Civilization>();
        public ICivilization CurrentCivilization
        {
            get
            {
                // The indexer throws KeyNotFoundException if the current id is neither owned nor
                // in the master list.
                return civilizations[currentCivilizationId];
            }
        }

        public ICivilization GetCivilization(int civilizationId)
        {
            return civilizations[civilizationId];
        }

        public IList<ICivilization> GetPlayerCivilizationList(CivilizationSortType t = CivilizationSortType.NO_SORT)
        {
            // A fresh list is built on each call, so callers may sort or change it without
            // touching the dictionary. NO_SORT keeps dictionary enumeration order.
            List<ICivilization> list = civilizations.Values.Cast<ICivilization>().ToList();
            switch (t)
            {
                case CivilizationSortType.SORT_BY_ID :
                    list.Sort(delegate (ICivilization x, ICivilization y)
                    {
                        return x.CivilizationID.CompareTo(y.CivilizationID);
                    });
                    return list;
                case CivilizationSortType.PUT_LOCKED_BACK :
                    list.Sort(delegate (DataModel.ICivilization x, DataModel.ICivilization y)
                    {
                        // Unlocked civilizations sort before locked ones, and SortNum orders each
                        // group. For example, a locked SortNum 1 with unlocked SortNums 5 and 2
                        // gives 2, 5, then 1.
                        if (x.IsLocked && !y.IsLocked)
                        {
                            return 1;
                        }
                        else if (!x.IsLocked && y.IsLocked)
                        {
                            return -1;
                        }
                        return x.SortNum.CompareTo(y.SortNum);
                    });
                    return list;
            }
            return list;
        }

        public int MaxCivLevel {
            get
            {
                int max = 0;
                foreach (ICivilization civ in GetPlayerCivilizationList(CivilizationSortType.NO_SORT))
                {
                    // Includes inactive placeholders, and the result is 0 when the dictionary is
                    // empty.
                    max = Math.Max(max, civ.Level);
                }
                return max;
            }
        }

        public int MaxAge
        {
            get
            {
                int max = 0;
                foreach (ICivilization civ in GetPlayerCivilizationList(CivilizationSortType.NO_SORT))
                {
                    max = Math.Max(max, civ.Age);
                }
                return max;
            }
        }

        public long RemainingTimeCivilization
        {
            get
            {
                if (changedCivilizationAt == null)
                {
                    return 0;
                }
                // Returns the time left in the change cooldown, clamped at 0. For example, a
                // change at 1000 with a window of 3600 and now at 2000 gives 2600. No recorded
                // change gives 0.
                return Math.Max(0, (changedCivilizationAt ?? 0) + Constants.CHANGE_CIVILIZATION_TIME - G.Clock.Now);
            }
        }

        public int CostChangeCivilization
        {
            get
            {
                return Building.CalculateCostShortenTime(RemainingTimeCivilization);
            }
        }

        public IList<IConditionCivilizationUnlock> GetConditionsToUnock(CivilizationType civilization_type)
        {
            return null;
        }

        private bool IsUnocked(CivilizationType civilization_type)
        {
            return true;
        }

        private int currentCivilizationId;
        /// <summary>
        /// Time of the last civilization change, or null when none has been recorded.
        /// </summary>
        private long? changedCivilizationAt = null;
        /// <summary>
        /// Target civilization and time, set at the start of ChangeCivilization before the command
        /// is queued and the current id is switched.
        /// </summary>
        private int newCivilizationId;
        private long? newChangedCivilizationAt = null;

        public ChangeCivilizationStatus GetChangeCivilizationStatus(int civilizationId)
        {
            // Ids outside the dictionary throw; every owned or master id is present.
            if (!civilizations.ContainsKey(civilizationId))
            {
                throw new Exception("invalid civilizationId");
            }

            if (!IsUnocked((CivilizationType)civilizationId))
            {
                return ChangeCivilizationStatus.LOCKED;
            }
            if (civilizationId == CurrentCivilization.CivilizationID)
            { 
                return ChangeCivilizationStatus.NO_CHANGE;
            }
            // Before the tutorial is cleared, a change is reported as NOT_INITIALIZED ahead of the
            // age and cooldown checks. ChangeCivilization then queues it without cost.
            if (!G.playerService.IsTutorialClear)
            {
                return ChangeCivilizationStatus.NOT_INITIALIZED;
            }

            // This call has side effects: it may raise the age event and auto-unlock technologies,
            // and a raised event also blocks the change.
            TryTriggerAgeEvolvedEvent();
            if (CurrentCivilization.RemainingTimeIncreaseAge > 0 || existAgeEvent)
            {
                return ChangeCivilizationStatus.AGE_INCREASING;
            }
            if (changedCivilizationAt != null)
            {
                // This is the same window as RemainingTimeCivilization. Inside it the change costs
                // virtual money, and too little money is reported before CHARGED.
                if (G.Clock.Now - (long)changedCivilizationAt < Constants.CHANGE_CIVILIZATION_TIME)
                { 
                    if (G.playerService.VirtualMoney < CostChangeCivilization)
                    { 
                        return ChangeCivilizationStatus.MONEY_NOT_ENOUGH;
                    }
                    return ChangeCivilizationStatus.CHARGED;
                }
            }
            return ChangeCivilizationStatus.AVAILABLE;
        }

        public Dictionary<string, object> GetNewChangedCivilizationInfo()
        {
            return new Dictionary<string, object>()
            {
                {"new_civilization_id", newCivilizationId},
                {"new_changed_civilization_at", newChangedCivilizationAt}
            };
        }

        public PersonCivilizationState GetCivilizationState()
        {
            List<PersonCivilization> list = new List<PersonCivilization>();
            foreach (var civ in civilizations.Values)
            {
                // Only activated civilizations are saved, so placeholders stay out until
                // ChangeCivilization activates one.
                if (civ.Activated)
                {
                    list.Add(civ.Data);
                }
            }
            return new PersonCivilizationState(currentCivilizationId, changedCivilizationAt, list);
        }

        public void ChangeCivilization(int civilizationId, Action callback = null)
        {
            // A pending age event or unlocked civilization makes the call return without changing
            // anything or invoking the callback.
            if (existAgeEvent ||unlockedCivId.Count > 0)
            {
                return;
            }

            var status = G.playerCivilization.GetChangeCivilizationStatus(civilizationId);
            // Any other status throws, with the status name as the message.
            if (status != ChangeCivilizationStatus.AVAILABLE && 
                status != ChangeCivilizationStatus.CHARGED &&
                status != ChangeCivilizationStatus.NOT_INITIALIZED)
            {
                throw new Exception(status.ToString());
            }

            newCivilizationId = civilizationId;
            newChangedCivilizationAt = G.Clock.Now;
            
            G.city.CorrectTownCenterCivilizationId(civilizationId);

            if (status == ChangeCivilizationStatus.CHARGED)
            {
                // リクエストのタイムアウトにより変更できない場合があるので、ここで実施
                int cost = G.playerCivilization.CostChangeCivilization;
                G.playerService.VirtualMoney -= cost;

                G.commandQueue.ChangeCivilizationCharged(civilizationId, G.playerCivilization.CostChangeCivilization, false);
            }
            else
            {
                G.commandQueue.ChangeCivilization(civilizationId, false);
            }

            G.objectiveService.SetChangeCivilizationObjective(civilizationId);

            // The current id, activation and change time are switched only after the command and
            // objective calls, so the status and cost above were computed for the previous
            // civilization.
            currentCivilizationId = newCivilizationId;
            civilizations[currentCivilizationId].Activated = true;
            changedCivilizationAt = newChangedCivilizationAt;

            if (callback != null)
            {
                callback();
            }
        }

        public void CivilizationIncreaseAge()
        {
            ICivilization current_civilization = CurrentCivilization;
            IncreaseAgeStatus status = current_civilization.GetIncreaseAgeStatus();
            if (status != IncreaseAgeStatus.AVAILABLE)
            {
                throw new Exception(status.ToString());
            }

            // The master row for the next age supplies both the resource cost and the duration.
            // For example, age 2 with a period of 600 becomes age 3, ending at now plus 600.
            CivilizationAgeMaster to_master = G.technologyMRepos.GetCivilizationAgeMaster(current_civilization.CivilizationID, current_civilization.Age + 1);
            ResourceSet consume = to_master.IncreaseAgeResource;

            G.playerService.ConsumeResource(consume);
            // The age rises at once, while the age event waits until RemainingTimeIncreaseAge
            // reaches 0.
            current_civilization.SetCivilizationAge(current_civilization.Age + 1);
            int period = to_master.IncreaseAgePeriod;
            current_civilization.SetIncreaseAgeTime(G.Clock.Now + period);

            G.commandQueue.CivilizationIncreaseAge(current_civilization.CivilizationID, period, consume.GetData(), false);
        }

        public void CivilizationShortenTime()
        {
            ICivilization current_civilization = CurrentCivilization;
            IncreaseAgeStatus status = current_civilization.GetIncreaseAgeStatus();
            // Outside an age advance nothing happens.
            if (status == IncreaseAgeStatus.AGE_INCREASING)
            {
                int cost = current_civilization.CostShortenTime;
                G.playerService.VirtualMoney -= cost;

                // Cost and remaining time are read before the end time is moved to now, and the
                // remaining time is sent with the command.
                long remainingTime = current_civilization.RemainingTimeIncreaseAge;
                current_civilization.SetIncreaseAgeTime(G.Clock.Now);

                G.commandQueue.CivilizationShortenTime(current_civilization.CivilizationID, remainingTime, cost, false);
            }
        }
    }
}
