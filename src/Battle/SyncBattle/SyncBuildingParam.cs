/*
 * Holds a building's sync snapshot: group, model key, type, status, initial-placement flag, build
 * counter, HP, last-attack time, position and production key. The constructor sets every field.
 * ChangeStatus is the only member that alters a field afterwards. Type and status arrive as plain
 * ints, matching what DeserializeSyncBuildingParam reads from the stream.
 */
using UnityEngine;

namespace Battle.SyncBattle
{
    /// <summary>
    /// Syncables建物の値を渡すスタック
    /// </summary>
    public struct SyncBuildingParam
    {
        /// <summary>グループID</summary>
        private int groupId;
        /// <summary>モデルキー</summary>
        private string modelKey;
        /// <summary>建物のタイプ(メイン基地, 部隊生成等)</summary>
        private Sisters.BattleBuildingType buildingType;
        /// <summary>ステータス</summary>
        private BattleModel.BattleBuildingModel.BuildingStatus status;
        /// <summary>初期配置かどうか</summary>
        private bool isInitialPlacement;
        /// <summary>建築限界時間</summary>
        private float buildTimeLimitCounter;
        /// <summary>体力</summary>
        private int hp;
        /// <summary>最後に攻撃したあとの経過時間</summary>
        private float lastAttackElapsedTime;
        /// <summary>座標</summary>
        private Vector3 position;
        /// <summary>生成するモデルキー</summary>
        private string productionModelKey;

        public SyncBuildingParam(
            int groupID,
            string modelKey,
            int type,
            int status,
            bool isInitialPlacement,
            float buildTimeLimitCounter,
            int hp,
            float lastAttackElapsedTime,
            Vector3 position,
            string productionModelKey)
        {
            this.groupId = groupID;
            this.modelKey = modelKey;
            // The int is cast to the enum without a range check, so a number with no defined
            // member is stored as it is rather than rejected.
            this.buildingType = (Sisters.BattleBuildingType)type;
            // Status gets the same unchecked cast from int as the building type.
            this.status = (BattleModel.BattleBuildingModel.BuildingStatus)status;
            this.isInitialPlacement = isInitialPlacement;
            this.buildTimeLimitCounter = buildTimeLimitCounter;
            this.hp = hp;
            this.lastAttackElapsedTime = lastAttackElapsedTime;
            this.position = position;
            this.productionModelKey = productionModelKey;
        }

        /// <summary>グループID</summary>
        public int GroupID { get { return groupId; } }
        /// <summary>モデルキー</summary>
        public string ModelKey { get { return modelKey; } }
        /// <summary>建物のタイプ(メイン基地, 部隊生成等)</summary>
        public Sisters.BattleBuildingType BuildingType { get { return buildingType; } }
        /// <summary>ステータス</summary>
        public BattleModel.BattleBuildingModel.BuildingStatus Status { get { return status; } }
        /// <summary>初期配置かどうか</summary>
        public bool IsInitialPlacement { get { return isInitialPlacement; } }
        /// <summary>建築限界時間</summary>
        public float BuildTimeLimitCounter { get { return buildTimeLimitCounter; } }
        /// <summary>体力</summary>
        public int HP { get { return hp; } }
        /// <summary>最後に攻撃したあとの経過時間</summary>
        public float LastAttackElapsedTime { get { return lastAttackElapsedTime; } }
        /// <summary>座標</summary>
        public Vector3 Position { get { return position; } }
        /// <summary>生成するモデルキー</summary>
        public string ProductionModelKey { get { return productionModelKey; } }

        /// <summary>
        /// ステータス変更
        /// </summary>
        public void ChangeStatus(BattleModel.BattleBuildingModel.BuildingStatus status)
        {
            // This is a value type, so only the copy the method is called on changes. Calling it
            // on a value returned from a property or indexer alters a temporary and leaves the
            // stored one untouched.
            this.status = status;
        }
    }
}
