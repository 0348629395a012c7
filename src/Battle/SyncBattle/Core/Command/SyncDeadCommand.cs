/*
 * Replicates a hero's death together with two string-to-int maps, the collected booty and the
 * surrendered squads, so both peers run the same DeadCommand. Each map goes on the wire as a count
 * followed by key and value pairs; a null map and an empty one both encode as count 0 and arrive
 * as null. Validate accepts only keys that resolve to a BattleHeroModel. ValidateExec always
 * passes and never calls Fail, and Execute forwards the key and both maps to DeadCommand.
 */
using System.IO;
using System.Collections.Generic;

namespace Battle.SyncBattle.Core.Command
{
    // ================================================================================
    /// <summary>
    /// 死亡同時実行コマンド
    /// </summary>
    public sealed class SyncDeadCommand
            : SyncBaseCommand {

        /// <summary>
        /// Either map may be null; Serialize treats null as an empty list.
        /// </summary>
        public SyncDeadCommand(string modelKey, Dictionary<string, int> collectBootyList, Dictionary<string, int> surrenderSoldierList) {
            this.ModelKey = modelKey;
            this.CollectBootyList = collectBootyList;
            this.SurrenderSoldierList = surrenderSoldierList;
            this.Send();
        }

        /// <summary>
        /// Constructor used by Deserialize; a map that had no entries arrives here as null, not
        /// empty.
        /// </summary>
        public SyncDeadCommand(int id, int sequence, double generatedTime, double scheduledTime, int br, string modelKey, Dictionary<string, int> collectBootyList, Dictionary<string, int> surrenderSoldierList)
            : base(id, sequence, generatedTime, scheduledTime, br) {
            this.ModelKey = modelKey;
            this.CollectBootyList = collectBootyList;
            this.SurrenderSoldierList = surrenderSoldierList;
        }

        public override char CommandCode { get { return 'm'; } }

        public string ModelKey {
            get;
            private set;
        }

        public Dictionary<string, int> CollectBootyList {
            get;
            private set;
        }

        public Dictionary<string, int> SurrenderSoldierList {
            get;
            private set;
        }

        /// <summary>
        /// Always accepts and never calls Fail, so all gating of this command happens in Validate.
        /// </summary>
        public override bool ValidateExec() {
            return true;
        }

        /// <summary>
        /// The as cast makes a model that exists but is not a hero fail exactly like a missing key.
        /// </summary>
        public override bool Validate() {
            //予防
            //部隊長以外をはじく
            var model = BattleModel.BattleBasicModel.Get(this.ModelKey) as BattleModel.BattleHeroModel;
            if (model == null) {
                return false;
            }

            return true;
        }

        public override void Execute() {
            new DeadCommand(this.ModelKey, this.CollectBootyList, this.SurrenderSoldierList);
        }

        public override void Send() {
            BattleBaseCtrl.SyncInstance.PhotonCommand.SendDeadCommand(this);
        }

        public static short Serialize(MemoryStream outStream, object customObject) {
            SyncDeadCommand command = (SyncDeadCommand)customObject;

            short size = 0;
            // 必須
            size += PhotonRegistType.SerializeInt32(outStream, command.ID);
            size += PhotonRegistType.SerializeInt32(outStream, command.SequenceNo);
            size += PhotonRegistType.SerializeDouble(outStream, command.GeneratedTime);
            size += PhotonRegistType.SerializeDouble(outStream, command.ScheduledTime);
            size += PhotonRegistType.SerializeInt32(outStream, command.BR);

            size += PhotonRegistType.SerializeString(outStream, command.ModelKey);

            // Null counts as zero, so a null map and an empty map produce the same bytes.
            int collectCount = command.CollectBootyList != null ? command.CollectBootyList.Count : 0;

            // 戦果リスト
            size += PhotonRegistType.SerializeInt32(outStream, collectCount);
            if (collectCount > 0) {
                // Pairs are written in the dictionary's enumeration order; the receiver rebuilds a
                // dictionary, so the order carries no meaning.
                foreach(string index in command.CollectBootyList.Keys) {
                    size += PhotonRegistType.SerializeString(outStream, index);
                    size += PhotonRegistType.SerializeInt32(outStream, command.CollectBootyList[index]);
                }
            }

            // collectCount is reused for the second map, which is written after the first in the
            // same layout.
            collectCount = command.SurrenderSoldierList != null ? command.SurrenderSoldierList.Count : 0;

            // 降参分隊リスト
            size += PhotonRegistType.SerializeInt32(outStream, collectCount);
            if (collectCount > 0) {
                foreach (string index in command.SurrenderSoldierList.Keys) {
                    size += PhotonRegistType.SerializeString(outStream, index);
                    size += PhotonRegistType.SerializeInt32(outStream, command.SurrenderSoldierList[index]);
                }
            }

            return size;
        }

        public static object Deserialize(MemoryStream inStream, short length) {
            int id = PhotonRegistType.DeserializeInt32(inStream);
            int sequenceNo = PhotonRegistType.DeserializeInt32(inStream);
            double generatedTime = PhotonRegistType.DeserializeDouble(inStream);
            double scheduledTime = PhotonRegistType.DeserializeDouble(inStream);
            int br = PhotonRegistType.DeserializeInt32(inStream);
            string modelKey = PhotonRegistType.DeserializeString(inStream);

            // 戦果リスト
            int collectCount = PhotonRegistType.DeserializeInt32(inStream);
            // Stays null when the count is 0. For example, a sender's empty booty map reaches
            // DeadCommand on the receiver as null.
            Dictionary<string, int> collectedList = null;
            if (collectCount != 0) {
                collectedList = new Dictionary<string, int>();
                // Keys came from one dictionary on the sender, so they are distinct; Add throws on
                // a repeated key.
                for (int i = 0; i < collectCount; ++i) {
                    string index = PhotonRegistType.DeserializeString(inStream);
                    int param = PhotonRegistType.DeserializeInt32(inStream);
                    collectedList.Add(index, param);
                }
            }

            // 降参分隊リスト
            collectCount = PhotonRegistType.DeserializeInt32(inStream);
            Dictionary<string, int> surrenderList = null;
            if (collectCount != 0) {
                surrenderList = new Dictionary<string, int>();
                for (int i = 0; i < collectCount; ++i) {
                    string index = PhotonRegistType.DeserializeString(inStream);
                    int param = PhotonRegistType.DeserializeInt32(inStream);
                    surrenderList.Add(index, param);
                }
            }

            return new SyncDeadCommand(id, sequenceNo, generatedTime, scheduledTime, br, modelKey, collectedList, surrenderList);
        }
    }
}
