using System;
using System.Collections.Generic;
using System.Linq;
using DataModel;
using Sisters;
using ResourceSet = DataModel.ResourceSet;

namespace DataModelImplements
{
    /// <summary>
    /// One civilization as the player holds it (PlayerCivilization keeps one per master row): level,
    /// age and exp from the stored PersonCivilization, everything else read from the civilization
    /// masters. Activated marks the civilizations the player has adopted, which alone are saved.
    /// </summary>
    public class Civilization : ICivilization
    {
        public Civilization(PersonCivilization data, bool activated)
        {
            Data = data;
            Activated = activated;
        }

        public PersonCivilization Data { get; private set; }
        public bool Activated { get; set; }

        public int CivilizationID { get { return Data.civilization_m_id; } }
        public CivilizationMaster CivilizationMaster { get { return G.technologyMRepos.GetCivilizationMaster(CivilizationID); } }
        public string Name { get { return CivilizationMaster.Name; } }
        public string Graphic { get { return CivilizationMaster.graphic; } }
        public int SortNum { get { return CivilizationMaster.sort; } }
        public string JingleName { get { return CivilizationMaster.jingle; } }

        public int MaxLevel { get { return G.technologyMRepos.GetCivilizationMaxLevel(CivilizationID); } }
        public int Level { get { return Data.level; } }
        public int Age { get { return Data.age; } }
        /// <summary>
        /// Total exp gathered; the level masters hold the total each level starts at.
        /// </summary>
        public int Exp { get { return Data.level_exp; } }
        public bool IsMaxLevel { get { return Level >= MaxLevel; } }

        public int CurrentLevelExp
        {
            get
            {
                CivilizationLevelMaster m = G.technologyMRepos.GetCivilizationLevelMaster(CivilizationID, Level);
                return m != null ? m.level_exp : 0;
            }
        }

        /// <summary>
        /// At the top level there is no next row, and the current level's start is given.
        /// </summary>
        public int NextLevelExp
        {
            get
            {
                CivilizationLevelMaster next = NextCivilizationLevelMaster;
                return next != null ? next.level_exp : CurrentLevelExp;
            }
        }

        public CivilizationLevelMaster NextCivilizationLevelMaster
        {
            get { return G.technologyMRepos.GetCivilizationLevelMaster(CivilizationID, Level + 1); }
        }

        /// <summary>
        /// Adds exp and climbs every level whose start it passes. Each level reached grants that
        /// level's civilization points and counts for the level objectives; the stored preference (the
        /// civilization and its level before, which the city's level-up shows) makes PlayerCivilization
        /// raise its level-up event.
        /// </summary>
        public void AddCivilizationExp(int exp)
        {
            if (exp <= 0 || IsMaxLevel) return;
            Data.level_exp += exp;
            int before = Level;
            CivilizationLevelMaster next;
            while ((next = NextCivilizationLevelMaster) != null && Data.level_exp >= next.level_exp)
            {
                Data.level = next.level;
                G.playerService.ObtainedCivilizationPoint += next.civilization_point;
            }
            if (Level > before)
            {
                G.objectiveService.SetIncreaseCivilizationLevelObjective(CivilizationID, Level);
                PlayerPrefs.SetString(PrefKey.PLAY_CIVILIZATIOM_LEVELUP, CivilizationID + "," + before);
            }
        }

        // 次の時代のマスタ(最後の時代ではnull)
        private CivilizationAgeMaster NextAgeMaster
        {
            get { return G.technologyMRepos.GetCivilizationAgeMaster(CivilizationID, Age + 1); }
        }

        public ResourceSet IncreaseAgeResource
        {
            get
            {
                CivilizationAgeMaster m = NextAgeMaster;
                return m != null ? m.IncreaseAgeResource : ResourceSet.Empty;
            }
        }

        // While an advance runs, the age is already the one advanced to (its period is that age's).
        public int IncreaseAgePeriod
        {
            get
            {
                CivilizationAgeMaster m = RemainingTimeIncreaseAge > 0 ? G.technologyMRepos.GetCivilizationAgeMaster(CivilizationID, Age) : NextAgeMaster;
                return m != null ? m.IncreaseAgePeriod : 0;
            }
        }

        /// <summary>
        /// Civilization level the next age asks for (civilization_age_m.increase_age_level).
        /// </summary>
        public int IncreaseAgeLevel
        {
            get
            {
                CivilizationAgeMaster m = NextAgeMaster;
                return m != null ? m.increase_age_level : Level;
            }
        }

        public long RemainingTimeIncreaseAge { get { return Math.Max(0, Data.increase_age_time - G.Clock.Now); } }

        public int CostShortenTime { get { return Building.CalculateCostShortenTime(RemainingTimeIncreaseAge); } }

        public void SetCivilizationAge(int ageValue)
        {
            Data.age = ageValue;
        }

        public void SetIncreaseAgeTime(long newTime)
        {
            Data.increase_age_time = newTime;
        }

        public bool ReachesLevelIncreaseAge { get { return Level >= IncreaseAgeLevel; } }

        public bool HasEnoughResourcesIncreaseAge { get { return G.playerService.Resource.IsEnough(IncreaseAgeResource); } }

        public bool IsCurrent { get { return G.playerCivilization.CurrentCivilization.CivilizationID == CivilizationID; } }

        /// <summary>
        /// Checked in the order the age dialog reports them: another civilization, an advance still
        /// running, the last age, the level, then the resources.
        /// </summary>
        public IncreaseAgeStatus GetIncreaseAgeStatus()
        {
            if (!IsCurrent) return IncreaseAgeStatus.NOT_CURRENT;
            if (RemainingTimeIncreaseAge > 0) return IncreaseAgeStatus.AGE_INCREASING;
            if (NextAgeMaster == null) return IncreaseAgeStatus.MAX_AGE;
            if (!ReachesLevelIncreaseAge) return IncreaseAgeStatus.LEVEL_NOT_ENOUGH;
            if (!HasEnoughResourcesIncreaseAge) return IncreaseAgeStatus.RESOURCE_SHORTAGE;
            return IncreaseAgeStatus.AVAILABLE;
        }

        /// <summary>
        /// A shortage of resources can be bought off, so it still counts as able to evolve.
        /// </summary>
        public bool CanEvolve
        {
            get
            {
                IncreaseAgeStatus status = GetIncreaseAgeStatus();
                return status == IncreaseAgeStatus.AVAILABLE || status == IncreaseAgeStatus.RESOURCE_SHORTAGE;
            }
        }

        public IList<IConditionCivilizationUnlock> ConditionsToUnock
        {
            get { return G.playerCivilization.GetConditionsToUnock((CivilizationType)CivilizationID); }
        }

        public bool IsLocked
        {
            get
            {
                IList<IConditionCivilizationUnlock> conditions = ConditionsToUnock;
                return conditions != null && conditions.Count > 0;
            }
        }

        public bool IsUnlocked { get { return !IsLocked; } }

        public bool CanChange
        {
            get
            {
                ChangeCivilizationStatus status = G.playerCivilization.GetChangeCivilizationStatus(CivilizationID);
                return status == ChangeCivilizationStatus.AVAILABLE || status == ChangeCivilizationStatus.CHARGED;
            }
        }

        /// <summary>
        /// Effect values are per age, so the age rows are written into the effect master before it
        /// is wrapped; sorted by effect id.
        /// </summary>
        public IList<ICivilizationEffect> GetEffects(int age)
        {
            List<ICivilizationEffect> result = new List<ICivilizationEffect>();
            foreach (CivilizationEffectAgeMaster v in G.technologyMRepos.GetCivilizationEffectAgeMaster(CivilizationID, age))
            {
                CivilizationEffectMaster effectMaster = G.technologyMRepos.GetCivilizationEffectMaster(v.effect_id);
                effectMaster.effect_value = v.effect_value;
                effectMaster.effect_value_type = v.effect_value_type;
                result.Add(new CivilizationEffect(effectMaster));
            }
            result.Sort((a, b) => a.ID.CompareTo(b.ID));
            return result;
        }

        /// <summary>
        /// True when the age brings technologies that this civilization can use.
        /// </summary>
        public bool HasNewTechnologyByAdvancingAge(int toAge)
        {
            return G.technologyMRepos.GetAgeUnlockTechnologyMasters(toAge).Any(t => t.BelongsToCivilizations.Contains(CivilizationID));
        }
    }
}
