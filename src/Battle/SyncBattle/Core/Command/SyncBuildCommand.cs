/*
 * Synchronizes finishing a building's construction by model key. The local constructor only stores
 * the key and sends the command, after the base part has already queued it. When due, it runs only
 * while the key still names a building model under construction, and fails otherwise; Execute
 * passes the agreed start time on to BuildCommand.
 */
using System.IO;

namespace Battle.SyncBattle.Core.Command
{
    public sealed class SyncBuildCommand : SyncBaseCommand
    {
        public SyncBuildCommand(string modelKey)
        {
            this.ModelKey = modelKey;

            Send();
        }
        public SyncBuildCommand(int id, int sequence, double generatedTime, double scheduledTime, int br, string modelKey) : base(id, sequence, generatedTime, scheduledTime, br)
        {
            this.ModelKey = modelKey;
        }

        #region property
        public override char CommandCode { get { return 'f'; } }

        public string ModelKey { get; private set; }
        #endregion

        public override bool ValidateExec()
        {
            // A building that finished or vanished in the meantime fails the command, which Update
            // then consumes as a failed sequence number.
            if (!this.Validate())
            {
                this.Fail();
                return false;
            }

            return true;
        }

        public override bool Validate()
        {
            // A key naming a model that is not a building is treated like a missing one.
            var model = BattleModel.BattleBasicModel.Get(ModelKey) as BattleModel.BattleBuildingModel;
            if (model == null)
            {
                return false;
            }

            if (!model.IsConstruction())
            {
                return false;
            }

            return true;
        }

        public override void Execute()
        {
            // Passes the scheduled start time, not the current time.
            new BuildCommand(ModelKey, this.scheduledTime);
        }

        public override void Send()
        {
            BattleBaseCtrl.SyncInstance.PhotonCommand.SendCreateBuildCommand(this);
        }

        #region Serialize/Deserialize

        static public short Serialize(MemoryStream outStream, object customObject)
        {
            var command = (SyncBuildCommand)customObject;

            // Writes the common header (id, sequence, both times, resources) and then the model
            // key; Deserialize reads them back in the same order.
            short typeSize = 0;

            typeSize += PhotonRegistType.SerializeInt32(outStream, command.ID);
            typeSize += PhotonRegistType.SerializeInt32(outStream, command.SequenceNo);
            typeSize += PhotonRegistType.SerializeDouble(outStream, command.GeneratedTime);
            typeSize += PhotonRegistType.SerializeDouble(outStream, command.ScheduledTime);
            typeSize += PhotonRegistType.SerializeInt32(outStream, command.BR);
            typeSize += PhotonRegistType.SerializeString(outStream, command.ModelKey);

            return typeSize;
        }

        static public object Deserialize(MemoryStream inStream, short length)
        {
            int id = PhotonRegistType.DeserializeInt32(inStream);
            int seq = PhotonRegistType.DeserializeInt32(inStream);
            double generateTime = PhotonRegistType.DeserializeDouble(inStream);
            double scheduledTime = PhotonRegistType.DeserializeDouble(inStream);
            int br = PhotonRegistType.DeserializeInt32(inStream);
            string modelKey = PhotonRegistType.DeserializeString(inStream);
            return new SyncBuildCommand(id, seq, generateTime, scheduledTime, br, modelKey);
        }
        #endregion
    }
}
