/*
 * Synchronizes demolishing a building given by model key. The local constructor stores the key and
 * sends the command, which the base part has already queued; the receiving side rebuilds it
 * through Deserialize. Validate passes only while the key names a building model for which
 * IsBreakeage is false, ValidateExec fails the command otherwise, and Execute issues
 * BuildingDemolitionCommand.
 */
using System.IO;

namespace Battle.SyncBattle.Core.Command
{
    public sealed class SyncBuildingDemolitionCommand : SyncBaseCommand
    {
        /// <summary>
        /// Private, but the static Serialize of this class can still read it.
        /// </summary>
        private string buildingModelKey;
        public SyncBuildingDemolitionCommand(string buildingModelKey)
        {
            this.buildingModelKey = buildingModelKey;
            Send();
        }
        public SyncBuildingDemolitionCommand(int id, int sequence, double generatedTime, double scheduledTime, int br, string buildingModelKey) : base(id, sequence, generatedTime, scheduledTime, br)
        {
            this.buildingModelKey = buildingModelKey;
        }

        #region property
        public override char CommandCode { get { return 'k'; } }
        #endregion

        public override bool ValidateExec()
        {
            // Failing here lets Update consume the sequence number instead of blocking the queue
            // on this command.
            if (!this.Validate())
            {
                this.Fail();
                return false;
            }

            return true;
        }

        public override bool Validate()
        {
            var model = BattleModel.BattleBasicModel.Get(buildingModelKey) as BattleModel.BattleBuildingModel;
            if (model == null)
            {
                return false;
            }

            // A building for which IsBreakeage is true is rejected.
            if (model.IsBreakeage())
            {
                return false;
            }
            return true;
        }

        public override void Execute()
        {
            new BuildingDemolitionCommand(buildingModelKey);
        }

        public override void Send()
        {
            BattleBaseCtrl.SyncInstance.PhotonCommand.SendBuildingDemolitionCommand(this);
        }

        #region Serialize/Deserialize

        static public short Serialize(MemoryStream outStream, object customObject)
        {
            var command = (SyncBuildingDemolitionCommand)customObject;

            // Writes the common header (id, sequence, both times, resources) and then the key;
            // Deserialize reads them back in the same order.
            short typeSize = 0;

            typeSize += PhotonRegistType.SerializeInt32(outStream, command.ID);
            typeSize += PhotonRegistType.SerializeInt32(outStream, command.SequenceNo);
            typeSize += PhotonRegistType.SerializeDouble(outStream, command.GeneratedTime);
            typeSize += PhotonRegistType.SerializeDouble(outStream, command.ScheduledTime);
            typeSize += PhotonRegistType.SerializeInt32(outStream, command.BR);
            typeSize += PhotonRegistType.SerializeString(outStream, command.buildingModelKey);

            return typeSize;
        }

        static public object Deserialize(MemoryStream inStream, short length)
        {
            int id = PhotonRegistType.DeserializeInt32(inStream);
            int seq = PhotonRegistType.DeserializeInt32(inStream);
            double generateTime = PhotonRegistType.DeserializeDouble(inStream);
            double scheduledTime = PhotonRegistType.DeserializeDouble(inStream);
            int br = PhotonRegistType.DeserializeInt32(inStream);
            string buildingModelKey = PhotonRegistType.DeserializeString(inStream);
            // The remote constructor puts the sender's ID into enemyId, so the rebuilt command is
            // an enemy command on this side.
            return new SyncBuildingDemolitionCommand(id, seq, generateTime, scheduledTime, br, buildingModelKey);
        }
        #endregion
    }
}
