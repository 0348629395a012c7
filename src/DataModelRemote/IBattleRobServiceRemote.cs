/*
 * Declares the calls for a rob battle: reading its info, marking one as showed, starting or
 * restarting it on a map with chosen items, and finishing it with the outcome and the soldiers
 * sent out.
 */
using Sisters;
using System;
using System.Collections.Generic;

namespace DataModelRemote
{
    public interface IBattleRobServiceRemote
    {
        void CallBattleRobInfo(Action<BattleRobInfoResponse> onResponse);
        /// <summary>
        /// CallBattleRobShowed returns the same BattleRobInfoResponse as CallBattleRobInfo but also
        /// takes a robId.
        /// </summary>
        void CallBattleRobShowed(long robId, Action<BattleRobInfoResponse> onResponse);
        void CallBattleRobStart(int map_id, IList<int> used_items, Action<BattleRobStartResponse> onResponse, Dictionary<ErrorCode, Action> errorCallback);
        /// <summary>
        /// Only ReStart takes a robId. Start and Finish identify no rob.
        /// </summary>
        void CallBattleRobReStart(long robId, int map_id, IList<int> used_items, Action<BattleRobReStartResponse> onResponse, Dictionary<ErrorCode, Action> errorCallback);
        void CallBattleRobFinish(BattleFinishReason finishType, long damageRatio, IList<SortieSoldier> sortieSoldiers, List<int> preAchievedIds, Action<BattleRobFinishResponse> onResponse, Dictionary<ErrorCode, Action> errorCallback);
    }
}
