/*
 * Declares calls for the world map and its treasure, rival info, a restriction check, async
 * battles, and restoring an incomplete battle.
 */
using System;
using System.Collections.Generic;
using Sisters;

namespace DataModelRemote
{
    public interface IBattleServiceRemote
    {
        void CallWorldMap(bool change, bool is_event, string asset_state, Action<WorldMapResponse> onResponse, Dictionary<ErrorCode, Action> errorCallback);
        void CallWorldMapTreasureReceive(long world_map_treasure_id, Action<WorldMapTreasureReceiveResponse> onResponse, Dictionary<ErrorCode, Action> errorCallback);

        /// <summary>
        /// CallRivalInfo and CallRestrictedCheck take no error dictionary.
        /// </summary>
        void CallRivalInfo(long person_id, Action<RivalInfoResponse> onResponse);

        void CallRestrictedCheck(Action<RestrictedCheckResponse> onResponse);
        /// <summary>
        /// CallAsyncStart takes the rival as a long person_id together with an isNpc flag, and the
        /// matching CallAsyncFinish takes no battle or rival id.
        /// </summary>
        void CallAsyncStart(long person_id, int map_id, IList<int> used_items, List<int> preAchievedIds, bool isNpc, Action<AsyncStartResponse> onResponse, Dictionary<ErrorCode, Action> errorCallback);
        void CallAsyncFinish(BattleFinishReason finishType, long damageRatio, IList<SortieSoldier> sortieSoldiers, List<int> preAchievedIds, Action<AsyncFinishResponse> onResponse, Dictionary<ErrorCode, Action> errorCallback);

        /// <summary>
        /// Both restore calls identify the battle by its BattleType and long id, and the finish
        /// variant's callback carries no data.
        /// </summary>
        void CallRestoreBattle(BattleType incompleteBattleType, long incompleteBattleId, Action<RestoreBattleResponse> onResponse);
        void CallRestoreBattleFinish(BattleType incompleteBattleType, long incompleteBattleId, Action onResponse);
    }
}
