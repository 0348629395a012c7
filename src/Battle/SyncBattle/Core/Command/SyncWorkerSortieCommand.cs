/*
 * Orders a worker to sortie from a building for a given army group, and keeps both sides of a
 * synced battle in step. The local constructor stores the group id, the worker model key and the
 * building key, then sends itself. The receiver rebuilds the command in Deserialize through the
 * non-sending constructor. Validate accepts every arrival, and ValidateExec only requires the
 * building model to exist. Execute passes the building to WorkerSortieCommand. Unlike the skill
 * and buff commands, it carries no eyesight ratio.
 */
namespace Battle.SyncBattle.Core.Command
{
    using System.IO;
    using Battle.SyncBattle.Core.Command;
    using BattleModel;
    using SyncBattle;

    /// <summary>
    /// sync worker sortie.
    /// </summary>
    public sealed class SyncWorkerSortieCommand : SyncBaseCommand
    {
        /// <summary>
        /// Constructor for a locally issued sortie. It calls Send once all three values are stored.
        /// </summary>
        public SyncWorkerSortieCommand(
            int groupId,
            string modelKey,
            string buildingModelKey)
        {
            this.GroupId = groupId;
            this.ModelKey = modelKey;
            this.BuildingModelKey = buildingModelKey;

            this.Send();
        }

        /// <summary>
        /// Constructor used by Deserialize. It forwards the header to the base and does not send.
        /// </summary>
        public SyncWorkerSortieCommand(
            int id,
            int sequence,
            double generatedTime,
            double scheduledTime,
            int br,
            int groupId,
            string modelKey,
            string buildingModelKey)
            : base(id, sequence, generatedTime, scheduledTime, br)
        {
            this.GroupId = groupId;
            this.ModelKey = modelKey;
            this.BuildingModelKey = buildingModelKey;
        }

        /// <summary>
        /// Command type code 'h'.
        /// </summary>
        public override char CommandCode
        {
            get
            {
                return 'h';
            }
        }

        public int GroupId { get; private set; }

        public string ModelKey { get; private set; }

        public string BuildingModelKey { get; private set; }

        /// <summary>
        /// Command execution validate.
        /// </summary>
        public override bool ValidateExec()
        {
            // Only the building is checked. ModelKey is not looked up before execution.
            var building = BattleBasicModel.Get(this.BuildingModelKey);
            if (building == null)
            {
                // Returns false without calling Fail, which the other commands' ValidateExec call
                // on their failure path.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Command arrived check.
        /// </summary>
        public override bool Validate()
        {
            // Arrival always succeeds, so the building check happens only in ValidateExec.
            return true;
        }

        /// <summary>
        /// command exectution.
        /// </summary>
        public override void Execute()
        {
            // The `as` cast gives null if the model exists but is not a BattleBuildingModel, and
            // that null is passed on to WorkerSortieCommand.
            var factoryBuilding = BattleBasicModel.Get(this.BuildingModelKey) as BattleBuildingModel;
            new WorkerSortieCommand(
                this.GroupId,
                factoryBuilding,
                this.ModelKey);
        }

        /// <summary>
        /// send
        /// </summary>
        public override void Send()
        {
            BattleBaseCtrl.SyncInstance.PhotonCommand.SendCreateWorkerSortieCommand(this);
        }

        /// <summary>
        /// Writes the header fields, then the group id, then both keys. The order must match
        /// Deserialize.
        /// </summary>
        public static short Serialize(MemoryStream outStream, object customObject)
        {
            var command = (SyncWorkerSortieCommand)customObject;
            short length = 0;
            length += PhotonRegistType.SerializeInt32(outStream, command.ID);
            length += PhotonRegistType.SerializeInt32(outStream, command.SequenceNo);
            length += PhotonRegistType.SerializeDouble(outStream, command.GeneratedTime);
            length += PhotonRegistType.SerializeDouble(outStream, command.ScheduledTime);
            length += PhotonRegistType.SerializeInt32(outStream, command.BR);
            length += PhotonRegistType.SerializeInt32(outStream, command.GroupId);
            length += PhotonRegistType.SerializeString(outStream, command.ModelKey);
            length += PhotonRegistType.SerializeString(outStream, command.BuildingModelKey);
            return length;
        }

        /// <summary>
        /// Reads the fields back in the order Serialize wrote them, then builds the command without
        /// sending it.
        /// </summary>
        public static object Deserialize(MemoryStream inStream, short length)
        {
            var ID = PhotonRegistType.DeserializeInt32(inStream);
            var squenceNo = PhotonRegistType.DeserializeInt32(inStream);
            var generatedTime = PhotonRegistType.DeserializeDouble(inStream);
            var scheduledTime = PhotonRegistType.DeserializeDouble(inStream);
            var br = PhotonRegistType.DeserializeInt32(inStream);
            var groupId = PhotonRegistType.DeserializeInt32(inStream);
            var modelKey = PhotonRegistType.DeserializeString(inStream);
            var buildingModelKey = PhotonRegistType.DeserializeString(inStream);
            return new SyncWorkerSortieCommand(
                ID,
                squenceNo,
                generatedTime,
                scheduledTime,
                br,
                groupId,
                modelKey,
                buildingModelKey);
        }
    }
}
