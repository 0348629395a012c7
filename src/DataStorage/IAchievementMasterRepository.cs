/*
 * Declares a lookup of achievement master rows unlocked for a type, a custom value and an
 * incremental value.
 */
using Sisters;
using System.Collections.Generic;

namespace DataStorage
{
    public interface IAchievementMasterRepository
    {
        IEnumerable<AchievementMaster> GetUnlockAchievement(AchievementType type, int customValue, int incrementalValue);
    }
}
