/*
 * Synchronizes the moment a hero or weapon finishes preparing or a building finishes construction.
 * Validate decides whether the completion can still apply, including for a hero that is Waiting
 * while a sortie command for it is queued. ValidateExec then requires the model to be preparing or
 * under construction and calls Fail otherwise. Execute resolves the model and passes it to
 * ModelCompleteCommand.
 */
using System.IO;
using BattleModel;

namespace Battle.SyncBattle.Core.Command
{
    // ================================================================================
    /// <summary>
    /// 配備完了同時実行コマンド
    /// </summary>
    public sealed class SyncModelCompleteCommand
            : SyncBaseCommand {
        public SyncModelCompleteCommand(string modelKey) {
            this.ModelKey = modelKey;
            this.Send();
        }

        public SyncModelCompleteCommand(int id, int sequence, double generatedTime, double scheduledTime, int br, string modelKey)
            : base(id, sequence, generatedTime, scheduledTime, br) {
            this.ModelKey = modelKey;
        }

        public override char CommandCode { get { return 'z'; } }

        public string ModelKey {
            get;
            private set;
        }

        public override bool ValidateExec() {
            // All three casts yield null for an unknown key or an unrelated type, which falls
            // through to Fail.
            var model = BattleModel.BattleBasicModel.Get(this.ModelKey);

            var hero = model as BattleModel.BattleHeroModel;
            var weapon = model as BattleModel.BattleWeaponModel;
            var building = model as BattleModel.BattleBuildingModel;

            // Each model kind has its own state test, and any one match accepts.
            if (hero != null && hero.IsPreparing()) {
                return true;
            }

            if (weapon != null && weapon.IsPreparing()) {
                return true;
            }

            if (building != null && building.IsConstruction()) {
                return true;
            }

            this.Fail();

            return false;
        }
        
        public override bool Validate() {
            var model = BattleModel.BattleBasicModel.Get(this.ModelKey);

            var hero = model as BattleModel.BattleHeroModel;
            var weapon = model as BattleModel.BattleWeaponModel;
            var building = model as BattleModel.BattleBuildingModel;

            if (hero != null) {
                // A status not listed below reaches the default branch, which logs an error and
                // rejects.
                switch (hero.Status) {
                    case BattleHeroModel.HeroStatus.Preparing:
                        return true;
                    case BattleHeroModel.HeroStatus.Waiting:
                        // A Waiting hero is accepted only while a sortie for it is still queued:
                        // either a local HeroSortieCommand whose Owner has this key, or a
                        // SyncHeroSortieCommand for this hero key.
                        return
                            BasicCommand.ExistCommandInQueue<HeroSortieCommand>(c => c.Owner.ModelKey == ModelKey)
                            ||
                            SyncBaseCommand.ExistCommandInQueue<SyncHeroSortieCommand>(c => c.HeroModelKey == ModelKey);
                    // 該当なしならば、falseを返しておく
                    case BattleHeroModel.HeroStatus.Sortying:
                    case BattleHeroModel.HeroStatus.Dead:
                    case BattleHeroModel.HeroStatus.SortieCancel:
                        // Heroes already out, dead or with a cancelled sortie are rejected.
                        return false;
                    default:
                        Debug.LogError("not expected status " + hero.Status); return false;
                }
            }

            // Weapons and buildings use the same state tests as ValidateExec.
            if (weapon != null) {
                return weapon.IsPreparing();
            }

            if (building != null) {
                return building.IsConstruction();
            }

            // Unknown keys and any other model type are rejected.
            return false;
        }
        public override void Execute() {
            var model = BattleModel.BattleBasicModel.Get(this.ModelKey);
            // ModelCompleteCommand receives the model object, not the key.
            new ModelCompleteCommand(model);
        }

        public override void Send() {
            BattleBaseCtrl.SyncInstance.PhotonCommand.SendCreateModelCompleteCommand(this);
        }

        public static short Serialize(MemoryStream outStream, object customObject) {
            SyncModelCompleteCommand command = (SyncModelCompleteCommand)customObject;

            // Header in the shared order, then ModelKey as the only payload.
            short size = 0;
            // 必須
            size += PhotonRegistType.SerializeInt32(outStream, command.ID);
            size += PhotonRegistType.SerializeInt32(outStream, command.SequenceNo);
            size += PhotonRegistType.SerializeDouble(outStream, command.GeneratedTime);
            size += PhotonRegistType.SerializeDouble(outStream, command.ScheduledTime);
            size += PhotonRegistType.SerializeInt32(outStream, command.BR);

            size += PhotonRegistType.SerializeString(outStream, command.ModelKey);

            return size;
        }

        public static object Deserialize(MemoryStream inStream, short length) {
            int id = PhotonRegistType.DeserializeInt32(inStream);
            int sequenceNo = PhotonRegistType.DeserializeInt32(inStream);
            double generatedTime = PhotonRegistType.DeserializeDouble(inStream);
            double scheduledTime = PhotonRegistType.DeserializeDouble(inStream);
            int br = PhotonRegistType.DeserializeInt32(inStream);
            string modelKey = PhotonRegistType.DeserializeString(inStream);

            return new SyncModelCompleteCommand(id, sequenceNo, generatedTime, scheduledTime, br, modelKey);
        }
    }
}
