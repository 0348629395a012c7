/*
 * Declares reads of alliance master data: shop and level emblem lists, one emblem, level and
 * activity rows, and function control.
 */
using Sisters;
using System.Collections.Generic;

namespace DataStorage
{
    public interface IAllianceMasterRepository
    {
        IEnumerable<AllianceEmblemMaster> GetShopAllianceEmblemMasterList();
        IEnumerable<AllianceEmblemMaster> GetLevelAllianceEmblemMasterList();
        AllianceEmblemMaster GetAllianceEmblemMaster(int emblem_m_id);
        AllianceLevelMaster GetAllianceLevelMaster(int l);
        AllianceActivityMaster GetAllianceActivityMaster(int activityId);
        /// <summary>
        /// Function control is selected by a long now value passed in, not read from a clock.
        /// </summary>
        AllianceFunctionControlMaster GetAllianceFunctionControlMaster(long now);
    }
}
