/*
 * Declares one call that sends achieved objective ids for the server to record.
 */
using System;
using Sisters;
using System.Collections.Generic;

namespace DataModelRemote
{
    public interface IObjectiveServiceRemote
    {
        /// <summary>
        /// Limited ids are grouped by an int key into lists of long.
        /// </summary>
        void AchieveObjectives(IList<int> preAchievedIds, IDictionary<int, IList<long>> preAchievedLimitedIds, Action<AchieveObjectivesResponse> callback);
    }
}
