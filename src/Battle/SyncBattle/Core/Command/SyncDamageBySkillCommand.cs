/*
 * Replicates damage dealt by a skill to the model named by ModelKey. The first constructor records
 * the key and amount and sends at once; Deserialize rebuilds the command through the second
 * constructor without sending. Validate only checks that the key resolves. ValidateExec also
 * requires a hero or weapon to be Sortying and calls Fail otherwise, while other model types pass
 * once they exist. Execute looks the model up again and applies the damage through Damaged.
 */
using System.IO;

namespace Battle.SyncBattle.Core.Command
{
    // ================================================================================
    /// <summary>
    /// スキルによるダメージ同時実行コマンド
    /// </summary>
    public sealed class SyncDamageBySkillCommand
        : SyncBaseCommand
    {
        public SyncDamageBySkillCommand(string modelKey, int damage) {
            this.ModelKey = modelKey;
            this.Damage = damage;
            this.Send();
        }

        /// <summary>
        /// Constructor used by Deserialize; the header values go to the base class and nothing is
        /// sent.
        /// </summary>
        public SyncDamageBySkillCommand(int id, int sequence, double generatedTime, double scheduledTime, int br, string modelKey, int damage)
            : base(id, sequence, generatedTime, scheduledTime, br) {
            this.ModelKey = modelKey;
            this.Damage = damage;
        }

        /// <summary>
        /// Single-character type code; each command class here returns a different one.
        /// </summary>
        public override char CommandCode { get { return 'l'; } }

        public string ModelKey {
            get;
            private set;
        }

        public int Damage {
            get;
            private set;
        }

        public override bool ValidateExec() {
            // An unknown key fails first, so the casts below always see a real model.
            BattleModel.BattleBasicModel model = BattleModel.BattleBasicModel.Get(ModelKey);
            if (model == null) {
                //ありえない
                Fail();
                return false;
            }

            //部隊長はInBattleで待機中の場合のみ許可されます
            BattleModel.BattleHeroModel hero = model as BattleModel.BattleHeroModel;
            // Example: a hero whose Status is Preparing or Dead fails here. One that is Sortying
            // continues to the weapon check, which its as cast skips.
            if (hero != null) {
                if (hero.Status != BattleModel.BattleHeroModel.HeroStatus.Sortying) {
                    Fail();
                    return false;
                }
            }

            //武器マスターはInBattleで待機中の場合のみ許可されます
            BattleModel.BattleWeaponModel weapon = model as BattleModel.BattleWeaponModel;
            if (weapon != null) {
                if (weapon.Status != BattleModel.BattleWeaponModel.WeaponStatus.Sortying) {
                    Fail();
                    return false;
                }
            }

            return true;
        }

        public override bool Validate() {
            //存在チェック
            BattleModel.BattleBasicModel model = BattleModel.BattleBasicModel.Get(ModelKey);
            if (model == null) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Resolves the model again at execution rather than keeping the one seen during
        /// validation.
        /// </summary>
        public override void Execute() {
            BattleModel.BattleBasicModel model = BattleModel.BattleBasicModel.Get(ModelKey);
            model.Damaged(null, Damage);
        }

        public override void Send() {
            BattleBaseCtrl.SyncInstance.PhotonCommand.SendCreateDamageBySkillCommand(this);
        }

        public static short Serialize(MemoryStream outStream, object customObject) {
            SyncDamageBySkillCommand command = (SyncDamageBySkillCommand)customObject;

            // Header in the shared order, then ModelKey and Damage.
            short size = 0;
            // 必須
            size += PhotonRegistType.SerializeInt32(outStream, command.ID);
            size += PhotonRegistType.SerializeInt32(outStream, command.SequenceNo);
            size += PhotonRegistType.SerializeDouble(outStream, command.GeneratedTime);
            size += PhotonRegistType.SerializeDouble(outStream, command.ScheduledTime);
            size += PhotonRegistType.SerializeInt32(outStream, command.BR);

            size += PhotonRegistType.SerializeString(outStream, command.ModelKey);
            size += PhotonRegistType.SerializeInt32(outStream, command.Damage);

            return size;
        }

        public static object Deserialize(MemoryStream inStream, short length) {
            // Reads the header and payload in the order Serialize wrote them.
            int id = PhotonRegistType.DeserializeInt32(inStream);
            int sequenceNo = PhotonRegistType.DeserializeInt32(inStream);
            double generatedTime = PhotonRegistType.DeserializeDouble(inStream);
            double scheduledTime = PhotonRegistType.DeserializeDouble(inStream);
            int br = PhotonRegistType.DeserializeInt32(inStream);

            string _modelKey = PhotonRegistType.DeserializeString(inStream);
            int _damage = PhotonRegistType.DeserializeInt32(inStream);

            return new SyncDamageBySkillCommand(id, sequenceNo, generatedTime, scheduledTime, br, _modelKey, _damage);
        }
    }
}
