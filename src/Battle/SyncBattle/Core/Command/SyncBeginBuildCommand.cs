/*
 * Synchronizes the start of a building placement. A locally built command reserves its footprint
 * at once, making the A* area unwalkable and registering the building in the map info, then sends
 * itself. On the receiving peer the same reservation is made in OnTryEnqueue once Validate passes.
 * The reservation is released on rejection, fail or clear, and before the occupancy check in
 * ValidateExec; Execute then hands the work to BeginBuildCommand.
 */
using Pathfinding;
using Sisters;
using System.IO;
using UnityEngine;

namespace Battle.SyncBattle.Core.Command
{
    public sealed class SyncBeginBuildCommand : SyncBaseCommand
    {
        /// <summary>
        /// Non-null while the footprint is reserved; ClearUnwalkableArea uses it as the marker, so
        /// a second release does nothing.
        /// </summary>
        private GraphUpdateObject updateGraphObject;

        /// <summary>
        /// The base constructor has already queued and logged the command before these properties
        /// are set; sorting does not use them.
        /// </summary>
        public SyncBeginBuildCommand(int groupId, BattleBuildingType buildingType, Vector3 buildPosition, string buildingModelKey)
        {
            this.GroupId = groupId;
            this.BuildingType = buildingType;
            this.BuildPosition = buildPosition;
            this.BuildingModelKey = buildingModelKey;

            // Counted by ExpectedUseResourceInQueue until the command fails or leaves the queue.
            this.expectedUseBr = ExpectedUseResource(groupId, buildingType);

            this.CreateUnwalkableArea(buildPosition);
            this.Send();
        }
        /// <summary>
        /// A received copy: no footprint is reserved and no cost is recorded here.
        /// </summary>
        public SyncBeginBuildCommand(int id, int sequence, double generatedTime, double scheduledTime, int br, int groupId, BattleBuildingType buildingType, Vector3 buildPosition, string buildingModelKey) : base(id, sequence, generatedTime, scheduledTime, br)
        {
            this.GroupId = groupId;
            this.BuildingType = buildingType;
            this.BuildPosition = buildPosition;
            this.BuildingModelKey = buildingModelKey;
        }
        #region property

        public override char CommandCode { get { return 'e'; } }

        public int GroupId { get; private set; }

        public BattleBuildingType BuildingType { get; private set; }

        public Vector3 BuildPosition { get; private set; }

        public string BuildingModelKey { get; private set; }

        #endregion property

        static public int ExpectedUseResource(int groupId, BattleBuildingType buildingType)
        {
            // Finds the building master id for the group and type and returns its build cost from
            // the active army's deck.
            var battalion = BattleModel.BattleBattalionModel.Get(groupId);
            var cost = 0;

            var id = BeginBuildCommand.GetTargetMasterId(groupId,buildingType);
            cost = battalion.activeArmy.BuildingDeck.SearchBuildingMasterId(id).BattleBuildCost;

            return cost;
        }

        /// <summary>
        /// Bounds take a center and a size, so a center of (32, 8, 32) and a size of (64, 16, 64)
        /// span from the build position to position + (64, 16, 64).
        /// </summary>
        private static readonly Vector3 BuildingCenter = new Vector3(20f, 5f, 20f) * 1.6f;

        private static readonly Vector3 BuildingSize = new Vector3(40f, 10f, 40f) * 1.6f;

        #region public method

        public override bool ValidateExec()
        {
            var battalion = BattleModel.BattleBattalionModel.Get(GroupId);

            // Insufficient resources fail the command outright instead of making it wait.
            if (!battalion.CheckBuildingCost(BuildingType))
            {
                Fail();
                return false;
            }

            // The own reservation added this building to the map info, so it is released first, or
            // CheckBuilding would find the command blocking itself.
            ClearUnwalkableArea();

            var info = BattleObjectMapInfo.Get(GroupId);

            var buildingSize = BattleConst.BUILDING_MASS_SIZE;
            if (info.CheckBuilding(BuildPosition, buildingSize)
                || info.CheckInviolability(BuildPosition, buildingSize))
            {
                Fail();
                return false;
            }

            return true;
        }

        public override bool Validate()
        {
            // Runs in TryEnqueue before OnTryEnqueue reserves this command's footprint, so only
            // footprints already registered can block it.
            var battalion = BattleModel.BattleBattalionModel.Get(GroupId);

            // 火力支援上限数は複数発行にも対応
            if (!battalion.CheckBuildingCountLimit(BuildingType))
            {
                return false;
            }

            var info = BattleObjectMapInfo.Get(GroupId);

            var buildingSize = BattleConst.BUILDING_MASS_SIZE;
            // 建設物が存在する様であれば失敗
            if (info.CheckBuilding(BuildPosition, buildingSize)
                || info.CheckInviolability(BuildPosition, buildingSize))
            {
                return false;
            }

            return true;
        }

        public override void Execute()
        {
            // Does nothing when ValidateExec has already released the reservation.
            ClearUnwalkableArea();

            new BeginBuildCommand(GroupId, BuildingType, BuildPosition, false, BuildingModelKey);
        }

        public override void Send()
        {
            BattleBaseCtrl.SyncInstance.PhotonCommand.SendCreateBeginBuildCommand(this);
        }

        #endregion public method

        protected override void OnTryEnqueue()
        {
            base.OnTryEnqueue();
            // On the receiving side only a validated command reserves its footprint.
            if (!this.IsFail)
            {
                this.CreateUnwalkableArea(BuildPosition);
            }
        }

        protected override void OnAppendResult()
        {
            base.OnAppendResult();
            // The peer rejected this command, so the reservation made in the constructor is
            // released.
            if (this.IsFail)
            {
                this.ClearUnwalkableArea();
            }
        }

        protected override void OnFail()
        {
            base.OnFail();
            this.ClearUnwalkableArea();
        }

        protected override void OnClear()
        {
            base.OnClear();
            this.ClearUnwalkableArea();
        }

        private void CreateUnwalkableArea(Vector3 position)
        {
            var area = new Bounds(position + BuildingCenter, BuildingSize);

            updateGraphObject = new GraphUpdateObject(area)
            {
                modifyWalkability = true,
                setWalkability = false,
                updatePhysics = false
            };
            BattleBaseCtrl.Instance.OnAStarPathUpdate(updateGraphObject, true);

            // The same 8 is passed in ClearUnwalkableArea, so the removal matches the addition.
            BattleObjectMapInfo.AllMapAddBuilding(position, 8);
        }

        private void ClearUnwalkableArea()
        {
            if (updateGraphObject == null) return;

            // The same bounds are reused with walkability set back to true.
            updateGraphObject.modifyWalkability = true;
            updateGraphObject.setWalkability = true;
            BattleBaseCtrl.Instance.OnAStarPathUpdate(updateGraphObject, true);
            updateGraphObject = null;

            BattleObjectMapInfo.AllMapRemoveBuilding(this.BuildPosition, 8);
        }

        #region Serialize/Deserialize

        static public short Serialize(MemoryStream outStream, object customObject)
        {
            var command = (SyncBeginBuildCommand)customObject;

            // The field order must match Deserialize exactly; the result is the sum of the sizes
            // each write reports.
            short typeSize = 0;

            typeSize += PhotonRegistType.SerializeInt32(outStream, command.ID);
            typeSize += PhotonRegistType.SerializeInt32(outStream, command.SequenceNo);
            typeSize += PhotonRegistType.SerializeDouble(outStream, command.GeneratedTime);
            typeSize += PhotonRegistType.SerializeDouble(outStream, command.ScheduledTime);
            typeSize += PhotonRegistType.SerializeInt32(outStream, command.BR);
            typeSize += PhotonRegistType.SerializeInt32(outStream, command.GroupId);
            typeSize += PhotonRegistType.SerializeInt32(outStream, (int)command.BuildingType);
            typeSize += PhotonRegistType.SerializeVector3(outStream, command.BuildPosition);
            typeSize += PhotonRegistType.SerializeString(outStream, command.BuildingModelKey);

            return typeSize;
        }

        static public object Deserialize(MemoryStream inStream, short length)
        {
            int id = PhotonRegistType.DeserializeInt32(inStream);
            int seq = PhotonRegistType.DeserializeInt32(inStream);
            double generateTime = PhotonRegistType.DeserializeDouble(inStream);
            double scheduledTime = PhotonRegistType.DeserializeDouble(inStream);
            int br = PhotonRegistType.DeserializeInt32(inStream);
            int groupId = PhotonRegistType.DeserializeInt32(inStream);
            BattleBuildingType buildingtype = (BattleBuildingType)PhotonRegistType.DeserializeInt32(inStream);
            Vector3 buildpos = PhotonRegistType.DeserializeVector3(inStream);
            string buildingModelKey = PhotonRegistType.DeserializeString(inStream);
            // Uses the remote constructor, so on the receiving side the sender's ID lands in
            // enemyId and the command counts as an enemy command.
            return new SyncBeginBuildCommand(id, seq, generateTime, scheduledTime, br, groupId, buildingtype, buildpos, buildingModelKey);
        }
        #endregion
    }
}
