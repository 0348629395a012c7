/*
 * Declares the start and finish calls for a campaign scenario, chosen by scenario id and
 * difficulty.
 */
using DataModel;
using System;
using System.Collections.Generic;
using Sisters;

namespace DataModelRemote
{
    public interface ICampaignServiceRemote
    {
        void CallStart(int scenarioId, CampaignDifficulty difficulty, bool is_event, IList<int> used_items, Action<CampaignStartResponse> onResponse, Dictionary<ErrorCode, Action> errorCallback);
        /// <summary>
        /// CallFinish reports a boolean win instead of a BattleFinishReason, takes no damage ratio
        /// and has no error dictionary.
        /// </summary>
        void CallFinish(long campaignBattleId, bool didWin, IList<SortieSoldier> sortieSoldiers, List<int> preAchievedIds, Action<CampaignFinishResponse> onResponse);

    }
}
