namespace BattleModel
{
    using System.Collections.Generic;
    using DataModel;
    using Sisters;
    using UnityEngine;

    /// <summary>
    /// 工房.
    /// </summary>
    public class BattleWorkshopModel : BattleBuildingModel
    {
        /// <summary>
        /// 部隊インスタンスリスト.
        /// </summary>
        private static List<BattleWorkshopModel> workshops = new List<BattleWorkshopModel>();
        
        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="aGroupId">部隊ID.</param>
        /// <param name="aMasterId">マスターID.</param>
        /// <param name="aBuildPosition">建築位置.</param>
        /// <param name="aInitialPlacement">初期配置かどうか</param>
        /// <param name="modelKey">オブジェクトキー.</param>
        public BattleWorkshopModel(int aGroupId, int aMasterId, Vector3 aBuildPosition, bool aInitialPlacement = false, string  modelKey = null) : base(aGroupId, aMasterId, aBuildPosition, aInitialPlacement, modelKey)
        {
            workshops.Add(this);
            // Workshops start with ActionStatus.Waiting; ChangeWorkshopStatus moves them on each
            // Step.
            this.BuildingActionStatus = ActionStatus.Waiting;
        }

        /// <summary>
        /// Gets 部隊インスタンスリスト.
        /// </summary>
        public static List<BattleWorkshopModel> Workshops { get { return workshops; } }

        /// <summary>
        /// データ初期化.
        /// </summary>
        public static void Initialize()
        {
            workshops.Clear();
        }

        /// <summary>
        /// 常時更新処理.
        /// </summary>
        /// <param name="elapsedTime">経過秒数.</param>
        protected override void Step(float elapsedTime)
        {
            base.Step(elapsedTime);
            // The workshop's status changes after the base building update, so it reacts to this
            // frame's construction or damage state.
            this.ChangeWorkshopStatus();
        }

        /// <summary>
        /// モデルデータ削除.
        /// </summary>
        protected override void RemoveModels()
        {
            base.RemoveModels();
            // The instance leaves the static list only after base removal finishes.
            workshops.Remove(this);
        }
    }
}
