/*
 * Carries one hero's state between peers: group, model key, sortie and respawn counters, HP,
 * last-attack time, current and target positions, waiting and sortie flags, and a view ID. The
 * constructor sets every field and the properties only read them, so a new value must be built to
 * change anything. PhotonRegistType writes the eleven fields in constructor order.
 */
using UnityEngine;

namespace Battle.SyncBattle
{
    /// <summary>
    /// As a struct, default(SyncHeroParam) has a null model key, and every number, flag and vector
    /// is zero.
    /// </summary>
    public struct SyncHeroParam
    {
        /// <summary>グループID</summary>
        private int groupId;
        /// <summary>モデルキー名</summary>
        private string modelKey;
        /// <summary>出撃限界時間</summary>
        private float sortieTimeLimitCounter;
        /// <summary>ビルド限界時間</summary>
        private float respawnTimeLimitCounter;
        /// <summary>HP</summary>
        private int hp;
        /// <summary>最後に攻撃したあとの経過時間</summary>
        private float lastAttackElapsedTime;
        /// <summary>座標</summary>
        private Vector3 position;
        /// <summary>目的地</summary>
        private Vector3 targetPosition;
        /// <summary>部隊内で待機中かどうか</summary>
        private bool isWaiting;
        /// <summary>出撃中かどうか</summary>
        private bool isSortie;
        /// <summary>ゲームオブジェクトに対するview id</summary>
        private int viewId;

        /// <summary>
        /// Parameter order matches the stream order, because DeserializeSyncHeroParam passes each
        /// decoded value positionally.
        /// </summary>
        public SyncHeroParam(
            int groupId,
            string modelKey,
            float sortieTimeLimitCounter,
            float respawnTimeLimitCounter,
            int hp,
            float lastAttackElapsedTime,
            Vector3 position,
            Vector3 targetPosition,
            bool isWaiting,
            bool isSortie,
            int viewId)
        {
            this.groupId = groupId;
            this.modelKey = modelKey;
            this.sortieTimeLimitCounter = sortieTimeLimitCounter;
            this.respawnTimeLimitCounter = respawnTimeLimitCounter;
            this.hp = hp;
            this.lastAttackElapsedTime = lastAttackElapsedTime;
            this.position = position;
            this.targetPosition = targetPosition;
            this.isWaiting = isWaiting;
            this.isSortie = isSortie;
            this.viewId = viewId;
        }

        /// <summary>グループID</summary>
        public int GroupID { get { return groupId; } }
        /// <summary>モデルキー名</summary>
        public string ModelKey { get { return modelKey; } }
        /// <summary>出撃限界時間</summary>
        public float SortieTimeLimitCounter { get { return sortieTimeLimitCounter; } }
        /// <summary>ビルド限界時間</summary>
        public float RespawnTimeLimitCounter { get { return respawnTimeLimitCounter; } }
        /// <summary>HP</summary>
        public int HP { get { return hp; } }
        /// <summary>最後に攻撃したあとの経過時間</summary>
        public float LastAttackElapsedTime { get { return lastAttackElapsedTime; } }
        /// <summary>座標</summary>
        public Vector3 Position { get { return position; } }
        /// <summary>目的地</summary>
        public Vector3 TargetPosition { get { return targetPosition; } }
        /// <summary>部隊内で待機中かどうか</summary>
        public bool IsWaiting { get { return isWaiting; } }
        /// <summary>出撃中かどうか</summary>
        public bool IsSortie { get { return isSortie; } }
        /// <summary>ゲームオブジェクトに対するview id</summary>
        public int ViewID { get { return viewId; } }
    }
}
