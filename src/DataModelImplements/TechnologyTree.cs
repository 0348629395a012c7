/*
 * Tracks which technologies the player has unlocked, keyed by technology_m_id, with an is_active
 * flag per entry. While the technology tutorial is Started, unlocks go to a separate tutorial list
 * instead. Unlock queries accept that list only during the tutorial, and TutorialEnd replays it
 * once the tutorial is Finished. Technology grids are built lazily per category and cached. Reset
 * validates state, refunds spent civilization points, deactivates the refunded entries while
 * keeping them, pays with a reset item or money and queues a reset command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataModel;
using Sisters;
using DataModelRemote;

namespace DataModelImplements
{
    public class TechnologyTree : ITechnologyTree
    {
        /// <summary>
        /// Entries are never removed: reset only clears is_active, so EverUnlockedTechnologies
        /// still lists reset technologies.
        /// </summary>
        private Dictionary<int, PersonUnlockedTechnology> personUnlockedTechnologies;
        /// <summary>
        /// Null until the first unlock during the tutorial, and set back to null by TutorialEnd.
        /// </summary>
        private IList<int> tutorialUnlockedTechnologies;
        private Dictionary<TechnologyTileMeshCategory, TechnologyGrid> grids = new Dictionary<TechnologyTileMeshCategory, TechnologyGrid>();

        public TechnologyTree(List<PersonUnlockedTechnology> personUnlockedTechnologies)
        {
            this.personUnlockedTechnologies = new Dictionary<int, PersonUnlockedTechnology>();
            foreach (PersonUnlockedTechnology personUnlockedTechnology in personUnlockedTechnologies) {
                // Dictionary.Add throws if the input list holds the same technology_m_id twice.
                this.personUnlockedTechnologies.Add(personUnlockedTechnology.technology_m_id, personUnlockedTechnology);
            }
        }

        public int CivilizationPoint {
            get { return G.playerService.CivilizationPoint; }
        }

        public List<PersonUnlockedTechnology> PersonUnlockedTechnologies {
            get {
                // Returns a new list on each call; changing the list does not change the tree,
                // though the entries themselves are shared.
                return personUnlockedTechnologies.Values.ToList();
            }
        }

        public List<int> UnlockedTechnologies {
            get {
                // Only active entries count, so technologies deactivated by Reset drop out here.
                return personUnlockedTechnologies.Values.Where(t => t.is_active == true).Select(t => t.technology_m_id).ToList();
            }
        }

        public List<int> EverUnlockedTechnologies
        {
            get
            {
                return personUnlockedTechnologies.Values.Select(t => t.technology_m_id).ToList();
            }
        }


        public IList<int> Technologies
        {
            get
            {
                var TechnolgyList = new List<int>();
                var Technologies = G.technologyMRepos.GetTechnologyMastersAvailable();
                foreach(var tech in Technologies)
                {
                    // An available technology is listed if it is unlocked or its age is at most
                    // one above the current age. At age 3, technologies of age 4 and below appear,
                    // plus unlocked ones of any age.
                    if (IsUnlockedTechnology(tech.technology_m_id) || (tech.age  <= G.playerCivilization.CurrentCivilization.Age+1) )
                    {
                        TechnolgyList.Add(tech.technology_m_id);
                    }
                }


                return TechnolgyList;
            }
        }


        public bool IsUnlockedTechnology(int technologyId)
        {
            // Tutorial unlocks count only while the tutorial is Started; otherwise the check falls
            // through to active persistent entries.
            if (tutorialUnlockedTechnologies != null && tutorialUnlockedTechnologies.Count > 0 && G.personDataService.TechnologyTutorialProgress == TechnologyTutorialProgress.Started && tutorialUnlockedTechnologies.Contains(technologyId)) {
                return true;
            }
            return UnlockedTechnologies.Contains(technologyId);
        }

        public bool IsEverUnlockedTechnology(int technologyId)
        {
            return EverUnlockedTechnologies.Contains(technologyId);
        }

        public void Unlock(int technologyId)
        {
            // During the tutorial the persistent dictionary is left untouched and the id goes only
            // into the tutorial list.
            if (G.personDataService.TechnologyTutorialProgress == TechnologyTutorialProgress.Started) {
                if(tutorialUnlockedTechnologies == null) {
                    tutorialUnlockedTechnologies = new List<int>();
                }
                tutorialUnlockedTechnologies.Add(technologyId);
            } else if (personUnlockedTechnologies.ContainsKey(technologyId)) {
                // A previously reset technology is reactivated in place instead of being added
                // again.
                personUnlockedTechnologies[technologyId].is_active = true;
            } else {
                personUnlockedTechnologies.Add(technologyId, new PersonUnlockedTechnology(technologyId, true));
            }
        }


        public ITechnology GetTechnology(int technologyId)
        {
            return G.technologyMRepos.GetTechnologyMaster(technologyId);
        }


        public ITechnologyGrid GetGrid(TechnologyTileMeshCategory category)
        {
            // Each category's grid is built once and reused for the life of this tree.
            if (!grids.ContainsKey(category)) {
                grids.Add(category, new TechnologyGrid(category));
            }
            return grids[category];
        }

        public int GetUnlockableNumber(TechnologyTileMeshCategory category)
        {
            // Before the tutorial is cleared this reports nothing, whatever the grid holds.
            if (!G.playerService.IsTutorialClear)
            {
                return 0;
            }
            var unlockableCount = 0;
            // Calling this builds and caches the category's grid if it was not built yet.
            var tiles = GetGrid(category).Tiles;
            foreach (var x in tiles.Keys) {
                foreach (var y in tiles[x].Keys) {
                    var tech = tiles[x][y].Technology;
                    // Empty cells have no technology and are skipped.
                    if (tech == null) {
                        continue;
                    }
                    if (tech.UnlockStatus == TechnologyUnlockStatus.AVAILABLE) {
                        unlockableCount++;
                    }
                }
            }
            return unlockableCount;
        }

        public bool HasRecommendTechnology(TechnologyTileMeshCategory category) {
            if (!G.playerService.IsTutorialClear)
            {
                return false;
            }
            var tiles = GetGrid(category).Tiles;
            foreach (var x in tiles.Keys) {
                foreach (var y in tiles[x].Keys) {
                    var tech = tiles[x][y].Technology;
                    if (tech == null) {
                        continue;
                    }
                    // Returns at the first recommended technology found.
                    if (tech.IsRecommend) {
                        return true;
                    }
                }
            }
            return false;
        }

        public bool HasAnyUnlockableTechnology() {
            if (!G.playerService.IsTutorialClear)
            {
                return false;
            }
            // Enum.GetValues yields boxed values, hence the casts through int when comparing and
            // when passing the category on.
            foreach(var cat in Enum.GetValues(typeof(TechnologyTileMeshCategory))) {
                // The magic category is never checked here.
                if ((int)cat == (int)TechnologyTileMeshCategory.magic) {
                    continue;
                }
                var tiles = GetGrid((TechnologyTileMeshCategory)(int)cat).Tiles;
                foreach (var x in tiles.Keys) {
                    foreach (var y in tiles[x].Keys) {
                        var tech = tiles[x][y].Technology;
                        if (tech == null) {
                            continue;
                        }
                        // Stops at the first AVAILABLE technology in any checked category.
                        if (tech.UnlockStatus == TechnologyUnlockStatus.AVAILABLE) {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public bool HasNewBuildingsInNextAge(ICivilization civilization) {
            // Asks about the age after the civilization's current one; HasNewBuildingsInAgeEvolve
            // asks about the current age itself.
            return HasNewBuildingsInAge(civilization, civilization.Age + 1);
        }
        
        public bool HasNewBuildingsInAgeEvolve(ICivilization civilization) {
            return HasNewBuildingsInAge(civilization, civilization.Age);
        }

        public bool HasNewBuildingsInAge(ICivilization civilization, int age) {

            // True when some other civilization in the player's list, with a different
            // CivilizationID, has already reached the asked age.
            var isOtherPlayerCivilization = G.playerCivilization.GetPlayerCivilizationList(CivilizationSortType.NO_SORT).Any(x => x.CivilizationID != civilization.CivilizationID && x.Age >= age);

            foreach (var buildingClassMaster in G.buildingMRepos.GetBuildingClassMasterList()) {
                // Only decoration buildings inside their release window, start no later than now
                // and end no earlier than now, are considered.
                if (buildingClassMaster.building_category != BuildingCategory.decoration) {
                    continue;
                }

                if (buildingClassMaster.release_start > G.Clock.Now) {
                    continue;
                }

                if (buildingClassMaster.release_end < G.Clock.Now) {
                    continue;
                }

                if (buildingClassMaster.civilization_m_id != null) {
                    // A civilization-specific decoration counts when it belongs to this
                    // civilization and matches the age.
                    if (buildingClassMaster.civilization_m_id.Value == civilization.CivilizationID && buildingClassMaster.age == age) {
                        return true;
                    }
                }

                // If no other civilization has reached the age, any decoration of that age counts,
                // whatever its civilization. Example: civilization 2 asks about age 5; if
                // civilization 1 is already at age 5, only civilization 2's own age-5 decorations
                // count.
                if (!isOtherPlayerCivilization && buildingClassMaster.age == age) {
                    return true;
                }
            }

            return false;
        }

        public void AutoUnlockTechnoloiesByAge(){

            // Technologies from GetAllAgeUnlockTechnologyMasters for the player's MaxAge that are
            // not yet unlocked get AutoUnlock called on them.
            IEnumerable<TechnologyMaster> technologyNextAgeList = G.technologyMRepos.GetAllAgeUnlockTechnologyMasters(G.playerCivilization.MaxAge);
            foreach (TechnologyMaster technologyNextAge in technologyNextAgeList) {
                if (!IsUnlockedTechnology(technologyNextAge.technology_m_id)) {
                    technologyNextAge.AutoUnlock();
                }
            }
        }

        //建造物のレベルの制限解除
        public List<ITechnology> GetAutoUnlockBuildingLevelLimitTechnologies(int age){
            // Keeps only the age's auto-unlock technologies whose target category is
            // building_level_unlock, in repository order.
            List<ITechnology> retTechnologies = new List<ITechnology>();
            var technologies = G.technologyMRepos.GetAgeUnlockTechnologyMasters(age);
            foreach(var techMasterData in technologies){
                if(techMasterData.target_category == TechnologyCategory.building_level_unlock){
                    retTechnologies.Add(techMasterData);
                }
            }
            return retTechnologies;
        }

        public ITechnology GetAutoUnlockGarrisonLevelTechnology(int age){
            var technologies = G.technologyMRepos.GetAgeUnlockTechnologyMasters(age);
            foreach(var techMasterData in technologies){
                // Returns the first battle-building unlock for this age whose building is a
                // garrison, or null when there is none.
                if(techMasterData.target_category == TechnologyCategory.battle_building_unlock && techMasterData.GetTechnologyUnlockBattleBuilding().BuildingType == BattleBuildingType.garrison){
                    return techMasterData;
                }
            }
            return null;
        }

        public List<TechnologyMaster> ResetTargetTechnologyMasters {
            get {
                var techs = new List<TechnologyMaster>();
                // The start-tutorial technology is never reset.
                var except_ids = new List<int>(){ (int)TechnologyType.START_TUTORIAL };
                foreach (var id in UnlockedTechnologies) {
                    if (except_ids.Contains(id)) {
                        continue;
                    }
                    var tec = G.technologyMRepos.GetTechnologyMaster(id);
                    // Technologies that cost no civilization points stay active through a reset.
                    if (tec.CivilizationPointToUnlock <= 0) {
                        continue;
                    }
                    techs.Add(tec);
                }
                return techs;
            }
        }

        public int ResetRegainPoint {
            get {
                var point = 0;
                foreach (var tm in ResetTargetTechnologyMasters) {
                    // Sums the unlock costs of the reset targets; targets costing 10 and 25 give
                    // back 35.
                    point += tm.CivilizationPointToUnlock;
                }
                return point;
            }
        }


        public int ResetItemAmount {
            get {
                // Only the first matching item's amount is read; with no such item the result is
                // 0.
                var items = G.itemService.GetItemsFilterBy(ItemEffectType.technology_reset);
                if (items.Count > 0) {
                    return items[0].Amount;
                }
                return 0;
            }
        }

        public TechnologyResetInvalidReason ResetInvalidReason {
            get {
                var reason = TechnologyResetInvalidReason.Valid;
                // The money shortage is only checked when no reset item is held, because ResetType
                // prefers items.
                if (ResetType == TechnologyResetType.MONEY && G.playerService.VirtualMoney < GetResetCost(TechnologyResetType.MONEY)) {
                    reason |= TechnologyResetInvalidReason.NOT_ENOUGH_MONEY;
                }
                if (ResetTargetTechnologyMasters.Count <= 0) {
                    // Each blocking condition clears the Valid flag and adds its own flag; Reset
                    // requires the result to equal Valid exactly, so any added flag stops it.
                    reason &= ~TechnologyResetInvalidReason.Valid;
                    reason |= TechnologyResetInvalidReason.INITIAL_STATE;
                }
                if (G.playerCivilization.CurrentCivilization.RemainingTimeIncreaseAge > 0L) {
                    reason &= ~TechnologyResetInvalidReason.Valid;
                    reason |= TechnologyResetInvalidReason.AGE_INCREASING;
                }
                if (G.city.GetNumberSoldiersNotReady() > 0) {
                    reason &= ~TechnologyResetInvalidReason.Valid;
                    reason |= TechnologyResetInvalidReason.SOLDIER_PRODUCE;
                }

                return reason;
            }
        }
        public TechnologyResetType ResetType {
            get {
                // An item is used whenever at least one reset item is held.
                if (ResetItemAmount > 0) {
                    return TechnologyResetType.ITEM;
                }
                return TechnologyResetType.MONEY;
            }
        }

        public int GetResetCost(TechnologyResetType resetType) {
            if (resetType == TechnologyResetType.ITEM) {
                // An item reset costs one item; the money cost comes from a constant, and any
                // other type throws.
                return 1;
            } else if (resetType == TechnologyResetType.MONEY) {
                return G.constant.TECHNOLOGY_RESET_GEM_VALUE;
            } else {
                throw new Exception("invalid TechnologyResetType");
            }
        }

        public void Reset() {
            // Validation runs before any state changes, so an invalid reset leaves everything as
            // it was.
            if (ResetInvalidReason != TechnologyResetInvalidReason.Valid) {
                throw new Exception("something wrong to reset technology");
            }

            G.city.Soldiers = new Dictionary<int, int>();
            G.deckService.ResetDecksSoldier();
            // Points and target ids are read before the entries are deactivated, because both come
            // from UnlockedTechnologies, which reads is_active.
            G.playerService.ConsumedCivilizationPoint -= ResetRegainPoint;
            var ids = ResetTargetTechnologyMasters.Select(t => t.technology_m_id).ToList();
            foreach (var technology in personUnlockedTechnologies.Values) {
                if (ids.Contains(technology.technology_m_id)) {
                    technology.is_active = false;
                }
            }
            int amount;
            GameElementType type;
            switch(ResetType) {
            case TechnologyResetType.ITEM:
                // For an item payment the amount sent is 0 and one reset item is consumed locally;
                // for money the gem cost is sent and deducted.
                amount = 0;
                type = GameElementType.item;
                var item = G.itemService.GetItemsFilterBy(ItemEffectType.technology_reset).First();
                G.itemService.Consume(item.ItemMID);
                break;
            case TechnologyResetType.MONEY:
                amount = GetResetCost(ResetType);
                type = GameElementType.money;
                G.playerService.VirtualMoney -= amount;
                break;
            default:
                throw new Exception();
            }
            // The command is queued only after the local state has already been changed.
            G.commandQueue.ResetTechnology(type, amount, false);
        }

        public void TutorialEnd()
        {
            // Acts only when tutorial unlocks exist and the tutorial is Finished, no longer
            // Started.
            if (tutorialUnlockedTechnologies == null || tutorialUnlockedTechnologies.Count == 0 || G.personDataService.TechnologyTutorialProgress != TechnologyTutorialProgress.Finished) {
                return;
            }
            for(int i = 0, imax = tutorialUnlockedTechnologies.Count; i < imax; i++) {
                // Each recorded id is resolved to its technology and unlocked; the count is
                // captured before the loop.
                GetTechnology(tutorialUnlockedTechnologies[i]).Unlock();
            }
            // Clearing the list stops these unlocks from being replayed on a later call.
            tutorialUnlockedTechnologies = null;
        }
    }
}
