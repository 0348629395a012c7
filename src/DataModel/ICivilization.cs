/*
 * Describes one civilization with read-only level, experience and age data and a few actions that
 * change them. Experience appears as a running total together with the current and next level
 * thresholds. Age advancement appears as a resource cost, a required level, a period and a
 * remaining time, next to GetIncreaseAgeStatus. SetCivilizationAge, SetIncreaseAgeTime and
 * AddCivilizationExp are the members that take new values.
 */
using System.Collections.Generic;

namespace DataModel {
    public interface ICivilization {
        int CivilizationID {
            get;
        }
        string Name {
            get;
        }
        string Graphic {
            get;
        }
        int SortNum {
            get;
        }
        int MaxLevel {
            get;
        }
        int Level {
            get;
        }
        int Age {
            get;
        }
        int Exp {
            get;
        }
        int CurrentLevelExp {
            get;
        }
        int NextLevelExp {
            get;
        }
        ResourceSet IncreaseAgeResource {
            get;
        }
        int IncreaseAgeLevel {
            get;
        }
        int IncreaseAgePeriod {
            get;
        }
        long RemainingTimeIncreaseAge {
            get;
        }
        void SetCivilizationAge(int ageValue);
        void SetIncreaseAgeTime(long newTime);
        IncreaseAgeStatus GetIncreaseAgeStatus();
        /// <summary>
        /// Splits the age-advancement requirement into a level part and a resource part, matching
        /// IncreaseAgeLevel and IncreaseAgeResource.
        /// </summary>
        bool ReachesLevelIncreaseAge {
            get;
        }
        bool HasEnoughResourcesIncreaseAge {
            get;
        }
        int CostShortenTime {
            get;
        }
        Sisters.CivilizationMaster CivilizationMaster {
            get;
        }
        /// <summary>
        /// Takes an explicit age, so effects can be listed for any age and not only the current
        /// Age.
        /// </summary>
        IList<ICivilizationEffect> GetEffects(int age);
        IList<IConditionCivilizationUnlock> ConditionsToUnock {
            get;
        }
        bool IsCurrent {
            get;
        }
        bool IsLocked {
            get;
        }
        bool IsUnlocked {
            get;
        }
        bool CanChange {
            get;
        }
        bool CanEvolve {
            get;
        }

        /// <summary>
        /// 指定した時代に上がった時に新しい技術が増えるかを返す。
        /// </summary>
        /// <param name="toAge">到達する時代。</param>
        /// <returns>指定した時代への到達で新しい技術が入手できるか。</returns>
        bool HasNewTechnologyByAdvancingAge(int toAge);
        Sisters.CivilizationLevelMaster NextCivilizationLevelMaster {
            get;
        }
        void AddCivilizationExp(int exp);
        bool IsMaxLevel {
            get;
        }
        string JingleName {
            get;
        }
    }
}
