/*
 * Unlocks achievements from master entries and reports a list of integers on success.
 */
using System.Collections.Generic;

using Sisters;

namespace DataModel
{
    public interface IPlatformAchievementService
    {
        void UnlockAchievement(IList<AchievementMaster> masters, System.Action<List<int>> OnSuccess);
    }
}
