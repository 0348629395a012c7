/*
 * Exposes the currently scheduled dominance event and the player's standing in it, and decides
 * whether the player may take part. The current event is looked up from master data on every read
 * of Dominance, and most other members call it again. Person or alliance data, filled by
 * RefreshDominanceData or SelfRefresh, is chosen by the event's type. Deck evaluation helpers
 * compare the active deck, the current civilization and its heroes against the per-event
 * evaluation masters, and they count only an axis the event evaluates.
 */
using System.Collections.Generic;
using Sisters;
using System;

namespace DataModelImplements
{
    public class DominanceService : DataModel.IDominanceService
    {
        private PersonDominance personDominance;
        private AllianceDominance allianceDominance;
        private IList<DominanceRival> dominanceRivals;
        /// <summary>
        /// Cached by UnlockingCampaignScenario once found. A failed search leaves it null.
        /// </summary>
        private DataModel.ICampaignScenario unlockingCampaignScenario;

        public DataModel.IDominance Dominance
        {
            get
            {
                // A new Dominance object is built on each access from the master whose term is
                // most recent at G.Clock.Now. The result is null when no such master exists.
                DominanceMaster dmnm = G.dominanceMRepos.GetMostRecentTermDominanceMaster(G.Clock.Now);
                if (dmnm == null)
                {
                    return null;
                }
                return new Dominance(dmnm);
            }
        }

        public DataModel.IBaseDominanceData DominanceData
        {
            get
            {
                DataModel.IDominance dmnm = this.Dominance;
                if (dmnm == null)
                {
                    return null;
                }
                // PvP events yield the person data and alliance events yield the alliance data.
                // Either may still be null before the first refresh, and an event of neither type
                // yields null.
                if (dmnm.IsPvPDominance)
                {
                    return personDominance;
                }
                if (dmnm.IsAllianceDominance)
                {
                    return allianceDominance;
                }
                return null;
            }
        }

        public DataModel.IPersonDominance PersonDominance
        {
            get
            {
                return personDominance;
            }
        }

        public DataModel.IAllianceDominance AllianceDominance
        {
            get
            {
                return allianceDominance;
            }
        }

        public void RefreshDominanceData(Action onResponse)
        {
            // Dominance is read again inside the callback. With no event current and a non-null
            // dominance_info, dmnm is null and neither person nor alliance data is replaced.
            G.dominanceServiceRemote.CallGetDominanceInfo(obj =>
            {
                DataModel.IDominance dmnm = this.Dominance;
                // A null dominance_info clears both kinds of data regardless of the current event.
                if (obj.dominance_info == null)
                {
                    personDominance = null;
                    allianceDominance = null;
                }
                else if (dmnm != null && dmnm.IsPvPDominance)
                {
                    personDominance = new PersonDominance(obj.dominance_info);
                }
                else if (dmnm != null && dmnm.IsAllianceDominance)
                {
                    allianceDominance = new AllianceDominance(obj.dominance_info);
                }
                // onResponse is optional and runs after the fields are updated.
                if (onResponse != null)
                {
                    onResponse();
                }
            }, new Dictionary<ErrorCode, Action>());
        }

        public DataModel.IDominanceWorldMap WorldMap
        {
            get
            {
                DataModel.IDominance dom = this.Dominance;
                if (dom == null)
                {
                    return null;
                }
                // Rivals only come from SelfRefresh, so the map is null until it has run at least
                // once.
                if (dominanceRivals == null)
                {
                    return null;
                }
                return new DominanceWorldMap(dom.DominanceId, this.dominanceRivals);
            }
        }

        public void SelfRefresh(DominanceInfo dominanceInfo, IList<DominanceRival> dominanceRivals)
        {
            // Expects a current dominance, because dom is dereferenced without a null check. The
            // rivals list is stored as passed, whichever type the event is.
            DataModel.IDominance dom = this.Dominance;
            if (dom.IsPvPDominance)
            {
                personDominance = new PersonDominance(dominanceInfo);
            }
            else if (dom.IsAllianceDominance)
            {
                allianceDominance = new AllianceDominance(dominanceInfo);
            }
            this.dominanceRivals = dominanceRivals;
        }

        public bool CanJoinDominance
        {
            get
            {
                DataModel.IDominance dominance = this.Dominance;
                if (dominance == null)
                {
                    return false;
                }

                IList<CampaignStatus> cs = G.campaignService.CampaignStatus;
                BattleService bsrv = G.battleSrvc;

                // Joining is blocked when there is no campaign progress, when the async battle
                // tutorial is still running, or when async battles are unavailable.
                if (cs == null || cs.Count < 1 || bsrv.IsAsyncBattleTutorial || !bsrv.CanAsyncBattle)
                {
                    return false;
                }

                // Alliance events also need the player to belong to an alliance.
                if (dominance.IsAllianceDominance && G.allianceService.MyAlliance == null)
                {
                    return false;
                }

                // Joining needs any campaign status whose scenario id reaches the unlock number.
                // For example, with an unlock number of 10, statuses 3 and 12 give true, while
                // statuses 3 and 9 give false.
                foreach (CampaignStatus s in cs)
                {
                    if (s.campaign_scenario_id >= G.constant.UNLOCK_DOMINANCE_SCENARIO_NUMBER)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public DataModel.ICampaignScenario UnlockingCampaignScenario
        {
            get
            {
                if (unlockingCampaignScenario == null)
                {
                    int unlockingScenarioId = G.constant.UNLOCK_DOMINANCE_SCENARIO_NUMBER;
                    IList<DataModel.ICampaignCategory> ctgs = G.campaignService.CampaignCategories;
                    // Scans every category's scenarios for the one whose id equals the unlock
                    // number. The inner break ends the category scan, and the outer check stops
                    // the search once the scenario is found.
                    for (int i = 0; i < ctgs.Count; i++)
                    {
                        IList<DataModel.ICampaignScenario> sces = ctgs[i].CampaignScenarios;
                        for (int j = 0; j < sces.Count; j++)
                        {
                            if (unlockingScenarioId == sces[j].CampaignScenarioID)
                            {
                                unlockingCampaignScenario = sces[j];
                                break;
                            }
                        }
                        if (unlockingCampaignScenario != null)
                        {
                            break;
                        }
                    }
                }
                return unlockingCampaignScenario;
            }
        }

        public bool IsOpen
        {
            get
            {
                if (this.Dominance != null && this.Dominance.EventStatus == DataModel.DominanceEventStatus.OPEN)
                {
                    return true;
                }

                return false;
            }
        }

        public bool IsShowStartEffect
        {
            get
            {
                // DominanceData is null before the first refresh, or for an event that is neither
                // PvP nor alliance, so no start effect shows then.
                if (Dominance == null || DominanceData == null)
                {
                    return false;
                }

                // The start effect needs the event tutorial unread, joining allowed and the event
                // open.
                bool isShowStartEffect = !DominanceData.IsReadTutorial && CanJoinDominance && IsOpen;
                return isShowStartEffect;
            }
        }

        /// <summary>
        /// Requires a current dominance. Each evaluation axis listed by the event gets one entry.
        /// Soldier, civilization-hero and hero axes get counts from the active deck, and the
        /// civilization axis gets 1 when the current civilization is listed and 0 otherwise. Any
        /// other axis is left out.
        /// </summary>
        public IDictionary<DominanceEvaluationAxis, int> GetDominanceOutBattleEvaluationSummary()
        {
            var dom = Dominance;
            int dominanceId = dom.DominanceId;
            var evaluationSummary = new Dictionary<DominanceEvaluationAxis, int>();
            foreach (var axis in dom.EvaluationAxis)
            {
                switch (axis.Key)
                {
                    case DominanceEvaluationAxis.compatible_soldier: evaluationSummary.Add(axis.Key, GetDominanceDeckSoldierCategoryMatchedCount()); break;
                    case DominanceEvaluationAxis.civilization: evaluationSummary.Add(axis.Key, Convert.ToInt32(IsDominanceCivilizationSelected(dominanceId))); break;
                    case DominanceEvaluationAxis.civilization_hero: evaluationSummary.Add(axis.Key, GetDominanceCivilizationHeroMatchedCount(dominanceId)); break;
                    case DominanceEvaluationAxis.hero: evaluationSummary.Add(axis.Key, GetDominanceHeroUsedCount(dominanceId)); break;
                }
            }
            return evaluationSummary;
        }

        /// <summary>
        /// True only for a slot with a hero, in an event that evaluates compatible_soldier, whose
        /// hero bonus effect is active.
        /// </summary>
        public bool IsDominanceDeckHeroSoldierMatched(DataModel.ActiveArmy.Slot slot)
        {
            if (slot == null || slot.hero == null)
            {
                return false;
            }
            // Dominance is dereferenced here, so a current event is required once the slot has a
            // hero.
            if (!IsDominanceEvaluatingAxis(Dominance.DominanceId, DominanceEvaluationAxis.compatible_soldier))
            {
                return false;
            }
            if (slot.IsHeroBonusEffect)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// This public form also checks that the civilization axis is evaluated. The private
        /// overload used by the summary skips that check, and the summary calls it only when
        /// dom.EvaluationAxis contains the civilization axis.
        /// </summary>
        public bool IsDominanceCivilizationSelected()
        {
            int dominanceId = Dominance.DominanceId;
            if (!IsDominanceEvaluatingAxis(dominanceId, DominanceEvaluationAxis.civilization))
            {
                return false;
            }
            foreach (DominanceEvaluateCivilizationMaster civ in G.dominanceMRepos.GetDominanceEvaluateCivilizationMaster(dominanceId))
            {
                if (civ.civilization_m_id == G.playerCivilization.CurrentCivilization.CivilizationID)
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsDominanceCivilizationHeroMatched(DataModel.ActiveArmy.Slot slot)
        {
            if (slot == null || slot.hero == null)
            {
                return false;
            }
            int dominanceId = Dominance.DominanceId;
            if (!IsDominanceEvaluatingAxis(dominanceId, DominanceEvaluationAxis.civilization_hero))
            {
                return false;
            }
            // Matches when the slot hero's civilization is any civilization listed for this
            // event's civilization_hero axis.
            foreach (DominanceEvaluateCivilizationHeroMaster civ in G.dominanceMRepos.GetDominanceEvaluateCivilizationHeroMaster(dominanceId))
            {
                if (civ.civilization_m_id == slot.hero.CivilizationMId)
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsDominanceHeroUsed(DataModel.ActiveArmy.Slot slot)
        {
            if (slot == null || slot.hero == null)
            {
                return false;
            }
            int dominanceId = Dominance.DominanceId;
            if (!IsDominanceEvaluatingAxis(dominanceId, DominanceEvaluationAxis.hero))
            {
                return false;
            }
            foreach (DominanceEvaluateHeroMaster hro in G.dominanceMRepos.GetDominanceEvaluateHeroMaster(dominanceId))
            {
                if (hro.hero_m_id == slot.hero.HeroMId)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the largest coefficient configured for the axis in the current event, starting
        /// from 0. For example, coefficients 3, 7 and 5 give 7, and no rows or only negative ones
        /// give 0.
        /// </summary>
        public int DominanceEvaluateAxisMaxFactor(DominanceEvaluationAxis axis)
        {
            int dominanceId = Dominance.DominanceId;
            int max = 0;
            foreach (DominanceScoreCoefficientMaster dsc in G.dominanceMRepos.GetDominanceScoreCoefficientByTargetAxis(dominanceId, axis))
            {
                if (max < dsc.coefficient)
                {
                    max = dsc.coefficient;
                }
            }
            return max;
        }

        /// <summary>
        /// True when any evaluation axis master row for the event names the axis.
        /// </summary>
        private bool IsDominanceEvaluatingAxis(int dominanceId, DominanceEvaluationAxis axis)
        {
            foreach (DominanceEvaluationAxisMaster dea in G.dominanceMRepos.GetDominanceEvaluationAxisMaster(dominanceId))
            {
                if (dea.evaluation_axis == axis)
                {
                    return true;
                }
            }
            return false;
        }

        private int GetDominanceDeckSoldierCategoryMatchedCount()
        {
            int count = 0;
            foreach (DataModel.IHeroSoldier slot in G.deckService.ActiveDeck.GetHeroSoldiers())
            {
                // Null entries are skipped, and each remaining soldier with an active hero bonus
                // adds one.
                if (slot == null)
                {
                    continue;
                }
                if (slot.IsHeroBonusEffect)
                {
                    count += 1;
                }
            }
            return count;
        }

        private bool IsDominanceCivilizationSelected(int dominanceId)
        {
            foreach (DominanceEvaluateCivilizationMaster civ in G.dominanceMRepos.GetDominanceEvaluateCivilizationMaster(dominanceId))
            {
                if (civ.civilization_m_id == G.playerCivilization.CurrentCivilization.CivilizationID)
                {
                    return true;
                }
            }
            return false;
        }

        private int GetDominanceCivilizationHeroMatchedCount(int dominanceId)
        {
            int count = 0;
            // Holds the civilization ids listed for the event. A duplicate id does not
            // double-count, since each hero is tested once with Contains.
            List<int> civIDs = new List<int>();
            foreach (DominanceEvaluateCivilizationHeroMaster civ in G.dominanceMRepos.GetDominanceEvaluateCivilizationHeroMaster(dominanceId))
            {
                civIDs.Add(civ.civilization_m_id);
            }
            foreach (DataModel.IHero hero in G.deckService.ActiveDeck.GetHeroes())
            {
                if (hero == null)
                {
                    continue;
                }
                // For example, listed civilizations 2 and 5 with deck heroes from civilizations 2,
                // 2 and 3 give 2.
                if (civIDs.Contains(hero.CivilizationMId))
                {
                    count += 1;
                }
            }
            return count;
        }

        private int GetDominanceHeroUsedCount(int dominanceId)
        {
            int count = 0;
            // Ids of the heroes in the active deck, with null slots skipped.
            List<int> heroIDs = new List<int>();
            foreach (DataModel.IHero hero in G.deckService.ActiveDeck.GetHeroes())
            {
                if (hero == null)
                {
                    continue;
                }
                heroIDs.Add(hero.HeroMId);
            }
            // Counts master rows whose hero is in the deck, so each listed hero counts once
            // however many copies the deck holds. For example, deck heroes 101, 101 and 204 with
            // listed heroes 101 and 300 give 1.
            foreach (DominanceEvaluateHeroMaster hro in G.dominanceMRepos.GetDominanceEvaluateHeroMaster(dominanceId))
            {
                if (heroIDs.Contains(hro.hero_m_id))
                {
                    count += 1;
                }
            }
            return count;
        }
    }
}
