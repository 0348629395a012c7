/*
 * Read-only snapshot of one resource land: model key, placement index, position, initial-placement
 * flag, resource amount and whether it can be harvested. PhotonRegistType writes these fields as a
 * length-prefixed key, Int32, Vector3, bool, Int32 and bool, then rebuilds the value through the
 * constructor in the same order.
 */
using UnityEngine;

namespace Battle.SyncBattle
{
    /// <summary>
    /// Sync土地の値を渡すスタック
    /// </summary>
    public struct SyncResourceLandParam
    {
        /// <summary>モデルキー</summary>
        private string modelKey;
        /// <summary>配置順</summary>
        private int placementIndex;
        /// <summary>座標</summary>
        private Vector3 position;
        /// <summary>初期配置かどうか</summary>
        private bool initialPlacement;
        /// <summary>リソースの量</summary>
        private int resourceAmount;
        /// <summary>採掘できるかどうか</summary>
        private bool canHarvest;

        /// <summary>
        /// All six values are stored unchanged. A null modelKey is accepted here, but
        /// SerializeSyncResourceLandParam needs it non-null to encode it.
        /// </summary>
        public SyncResourceLandParam(string modelKey, int index, Vector3 position, bool initialPlacement, int resourceAmount, bool canHarvest)
        {
            this.modelKey = modelKey;
            this.placementIndex = index;
            this.position = position;
            this.initialPlacement = initialPlacement;
            this.resourceAmount = resourceAmount;
            this.canHarvest = canHarvest;
        }

        /// <summary>モデルキー</summary>
        public string ModelKey { get { return modelKey; } }
        /// <summary>配置順</summary>
        public int PlacementIndex { get { return placementIndex; } }
        /// <summary>座標</summary>
        public Vector3 Position { get { return position; } }
        /// <summary>初期配置かどうか</summary>
        public bool InitialPlacement { get { return initialPlacement; } }
        /// <summary>リソースの量</summary>
        public int ResourceAmount { get { return resourceAmount; } }
        /// <summary>採掘できるかどうか</summary>
        public bool CanHarvest { get { return canHarvest; } }
    }
}
