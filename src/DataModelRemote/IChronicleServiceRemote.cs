/*
 * Declares chronicle calls that list cleared scenarios and start and finish a scenario battle.
 */
using DataModel;
using System;
using System.Collections.Generic;
using Sisters;

namespace DataModelRemote
{
    public interface IChronicleServiceRemote
    {
        void CallClearedScenario(Action<GetClearedScenarioResponse> onResponse, Dictionary<ErrorCode, Action> errorCallback);
        void CallStart(int scenarioId, IList<int> used_items, Action<ChronicleScenarioStartResponse> onResponse, Dictionary<ErrorCode, Action> errorCallback);
        /// <summary>
        /// Finish is keyed by the long chronicleBattleId, while start takes the int scenarioId.
        /// </summary>
        void CallFinish(long chronicleBattleId, BattleFinishReason finishType, IList<SortieSoldier> sortieSoldiers, List<int> preAchievedIds, Action<ChronicleScenarioFinishResponse> onResponse, Dictionary<ErrorCode, Action> errorCallback);
    }
}
