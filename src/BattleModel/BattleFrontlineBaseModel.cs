/*
 * Frontline base building that adds itself to a static list on construction and leaves it in
 * RemoveModels; Initialize empties the list. Each Step runs the base building step and then
 * ChangeWorkshopStatus.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BattleModel
{
    public class BattleFrontlineBaseModel : BattleBuildingModel
    {
        public BattleFrontlineBaseModel(int aGroupId, int aMasterId, Vector3 aBuildPosition, bool aInitialPlacement = false, string modelKey = null)
            : base(aGroupId, aMasterId, aBuildPosition, aInitialPlacement, modelKey)
        {
            frontlines.Add(this);
        }

        /// <summary>
        /// Shared by all instances; only per-model removal and Initialize shrink it.
        /// </summary>
        private static List<BattleFrontlineBaseModel> frontlines = new List<BattleFrontlineBaseModel>();
        public static List<BattleFrontlineBaseModel> Frontlines { get { return frontlines; } }

        public static void Initialize()
        {
            frontlines.Clear();
        }

        protected override void Step(float elapsedTime)
        {
            base.Step(elapsedTime);
            // 建物の稼働状況を更新
            ChangeWorkshopStatus();
        }

        protected override void RemoveModels()
        {
            base.RemoveModels();
            frontlines.Remove(this);
        }
    }
}
