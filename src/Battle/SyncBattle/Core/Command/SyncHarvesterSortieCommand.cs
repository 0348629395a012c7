/*
 * Synchronizes sending a harvester out from a building to a resource land, with every model
 * referred to by its key string. The first constructor stores the group and keys and sends at
 * once; Deserialize rebuilds the command through the second constructor. Validate requires the
 * land key to resolve to a BattleResourceLandModel and the building key to a BattleBuildingModel.
 * ValidateExec reuses that test and calls Fail on rejection, and Execute passes the keys on to
 * HarvesterSortieCommand.
 */
using System.IO;

namespace Battle.SyncBattle.Core.Command
{
    // ================================================================================
    /// <summary>
    /// ハーベスター出撃同時実行コマンド
    /// </summary>
    public sealed class SyncHarvesterSortieCommand
        : SyncBaseCommand {

        public SyncHarvesterSortieCommand(int groupId, string modelKey, string buildingModelKey, string resourceLandModelKey) {
            this.GroupId = groupId;
            this.ModelKey = modelKey;
            this.BuildingModelKey = buildingModelKey;
            this.ResourceLandModelKey = resourceLandModelKey;

            this.Send();
        }

        /// <summary>
        /// Constructor used by Deserialize; the header values go to the base class and nothing is
        /// sent.
        /// </summary>
        public SyncHarvesterSortieCommand(int id, int sequence, double generatedTime, double scheduledTime, int br, int groupId, string modelKey, string buildingModelKey, string resourceLandModelKey)
            : base(id, sequence, generatedTime, scheduledTime, br) {
            this.GroupId = groupId;
            this.ModelKey = modelKey;
            this.BuildingModelKey = buildingModelKey;
            this.ResourceLandModelKey = resourceLandModelKey;
        }

        public override char CommandCode { get { return 'i'; } }

        public int GroupId {
            get;
            private set;
        }

        public string ModelKey {
            get;
            private set;
        }

        public string BuildingModelKey {
            get;
            private set;
        }

        public string ResourceLandModelKey {
            get;
            private set;
        }

        /// <summary>
        /// 実行バリデーションです
        /// </summary>
        /// <returns></returns>
        public override bool ValidateExec() {
            // Same test as Validate; the only difference is that a rejection here is reported
            // through Fail.
            if (Validate()) {
                return true;
            } else {
                Fail();
                return false;
            }
        }

        /// <summary>
        /// The as casts reject keys that name a model of the wrong type, not only missing ones. For
        /// example, swapping the building and land keys fails both checks.
        /// </summary>
        public override bool Validate() {
            // 存在チェック
            var resourceLand = BattleModel.BattleBasicModel.Get(ResourceLandModelKey) as BattleModel.BattleResourceLandModel;
            var assemblyBuilding = BattleModel.BattleBasicModel.Get(BuildingModelKey) as BattleModel.BattleBuildingModel;

            return resourceLand != null && assemblyBuilding != null;
        }

        public override void Execute() {
            // Argument order is building, land, then harvester key, which differs from the order
            // the constructors take.
            new HarvesterSortieCommand(this.GroupId, this.BuildingModelKey, this.ResourceLandModelKey, this.ModelKey);
        }

        public override void Send() {
            BattleBaseCtrl.SyncInstance.PhotonCommand.SendCreateHarvesterSortieCommand(this);
        }

        public static short Serialize(MemoryStream outStream, object customObject) {
            SyncHarvesterSortieCommand command = (SyncHarvesterSortieCommand)customObject;

            // Header, then GroupId and the three keys in the order harvester, building, land.
            short size = 0;
            // 必須
            size += PhotonRegistType.SerializeInt32(outStream, command.ID);
            size += PhotonRegistType.SerializeInt32(outStream, command.SequenceNo);
            size += PhotonRegistType.SerializeDouble(outStream, command.GeneratedTime);
            size += PhotonRegistType.SerializeDouble(outStream, command.ScheduledTime);
            size += PhotonRegistType.SerializeInt32(outStream, command.BR);

            size += PhotonRegistType.SerializeInt32(outStream, command.GroupId);
            size += PhotonRegistType.SerializeString(outStream, command.ModelKey);
            size += PhotonRegistType.SerializeString(outStream, command.BuildingModelKey);
            size += PhotonRegistType.SerializeString(outStream, command.ResourceLandModelKey);

            return size;
        }

        /// <summary>
        /// デシリアライズ
        /// </summary>
        /// <param name="inStream"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static object Deserialize(MemoryStream inStream, short length) {
            int id = PhotonRegistType.DeserializeInt32(inStream);
            int sequenceNo = PhotonRegistType.DeserializeInt32(inStream);
            double generatedTime = PhotonRegistType.DeserializeDouble(inStream);
            double scheduledTime = PhotonRegistType.DeserializeDouble(inStream);
            int br = PhotonRegistType.DeserializeInt32(inStream);

            // All three keys are strings, so reading them in a different order than Serialize
            // would not fail while decoding; the wrong key would land in the wrong property.
            int groupId = PhotonRegistType.DeserializeInt32(inStream);
            string modelKey = PhotonRegistType.DeserializeString(inStream);
            string buildingModelKey = PhotonRegistType.DeserializeString(inStream);
            string resourceLandModelKey = PhotonRegistType.DeserializeString(inStream);

            return new SyncHarvesterSortieCommand(id, sequenceNo, generatedTime, scheduledTime, br, groupId, modelKey, buildingModelKey, resourceLandModelKey);
        }
    }
}
