/*
 * Synchronizes the appearance of a resource land at a position. The first constructor stores the
 * index, key, position and located flag and sends at once; Deserialize rebuilds the command
 * through the second constructor. Both validations always accept, so every received command
 * executes and Fail is never called. Execute hands the values to ResourceLandSpawnCommand.
 */
using System.IO;
using UnityEngine;
using BattleModel;

namespace Battle.SyncBattle.Core.Command
{
    // ================================================================================
    /// <summary>
    /// 資源地点発生同時実行コマンド
    /// </summary>
    public sealed class SyncResourceLandSpawnCommand
        : SyncBaseCommand {

        /// <summary>
        /// Values are assigned before Send so the command handed to PhotonCommand is complete.
        /// </summary>
        public SyncResourceLandSpawnCommand(int index, string modelKey, Vector3 position, bool isLocated) {
            this.Index = index;
            this.ModelKey = modelKey;
            this.Position = position;
            this.IsLocated = isLocated;
            this.Send();
        }

        /// <summary>
        /// Constructor used by Deserialize; the header values go to the base class and nothing is
        /// sent.
        /// </summary>
        public SyncResourceLandSpawnCommand(int id, int sequence, double generatedTime, double scheduledTime, int br, int index, string modelKey, Vector3 position, bool isLocated)
            : base(id, sequence, generatedTime, scheduledTime, br) {
            this.Index = index;
            this.ModelKey = modelKey;
            this.Position = position;
            this.IsLocated = isLocated;
        }

        public override char CommandCode { get { return 'j'; } }

        /// <summary>
        /// ハーベスターの総数ではないので注意
        /// </summary>
        public int Index {
            get;
            private set;
        }

        public string ModelKey {
            get;
            private set;
        }

        public Vector3 Position {
            get;
            private set;
        }

        /// <summary>
        /// Written with SerializeBool and passed unchanged to ResourceLandSpawnCommand.
        /// </summary>
        public bool IsLocated {
            get;
            private set;
        }

        /// <summary>
        /// 実行バリデーションです
        /// </summary>
        /// <returns></returns>
        public override bool ValidateExec() {

            // No state check is made, so the command is accepted regardless of the current battle
            // state.
            return true;

        }
        
        /// <summary>
        /// Also accepts every command without looking any model up.
        /// </summary>
        public override bool Validate() {
            return true;
        }

        public override void Execute() {
            // Argument order is index, position, located flag, then key, unlike the constructors'
            // order of index, key, position, flag.
            new ResourceLandSpawnCommand(this.Index, this.Position, this.IsLocated, this.ModelKey);
        }

        public override void Send() {
            BattleBaseCtrl.SyncInstance.PhotonCommand.SendCreateResourceLandSpawnCommand(this);
        }

        public static short Serialize(MemoryStream outStream, object customObject) {
            SyncResourceLandSpawnCommand command = (SyncResourceLandSpawnCommand)customObject;

            // Header, then Index, ModelKey, Position and IsLocated; Deserialize must read them in
            // this order.
            short size = 0;
            // 必須
            size += PhotonRegistType.SerializeInt32(outStream, command.ID);
            size += PhotonRegistType.SerializeInt32(outStream, command.SequenceNo);
            size += PhotonRegistType.SerializeDouble(outStream, command.GeneratedTime);
            size += PhotonRegistType.SerializeDouble(outStream, command.ScheduledTime);
            size += PhotonRegistType.SerializeInt32(outStream, command.BR);

            size += PhotonRegistType.SerializeInt32(outStream, command.Index);
            size += PhotonRegistType.SerializeString(outStream, command.ModelKey);
            size += PhotonRegistType.SerializeVector3(outStream, command.Position);
            size += PhotonRegistType.SerializeBool(outStream, command.IsLocated);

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

            // Payload is read in the order Serialize wrote it; the Vector3 comes after the key
            // string.
            int index = PhotonRegistType.DeserializeInt32(inStream);
            string modelKey = PhotonRegistType.DeserializeString(inStream);
            Vector3 pos = PhotonRegistType.DeserializeVector3(inStream);
            bool islocated = PhotonRegistType.DeserializeBool(inStream);

            return new SyncResourceLandSpawnCommand(id, sequenceNo, generatedTime, scheduledTime, br, index, modelKey, pos, islocated);
        }
    }
}
