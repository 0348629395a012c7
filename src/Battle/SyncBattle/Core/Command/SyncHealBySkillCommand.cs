/*
 * Replicates a skill heal on the model named by ModelKey. The first constructor records the key,
 * amount and effect type and sends at once; Deserialize rebuilds the command through the second
 * constructor. Validate checks only that the key resolves. ValidateExec also requires heroes and
 * weapons to be Sortying and calls Fail otherwise. Execute heals a hero through its HeroParam or a
 * garrison directly, passing the effect type back as a Sisters.SkillEffectType.
 */
using System.IO;

namespace Battle.SyncBattle.Core.Command
{
    // ================================================================================
    /// <summary>
    /// HP回復
    /// </summary>
    public sealed class SyncHealBySkillCommand
        : SyncBaseCommand {

        public SyncHealBySkillCommand(string modelKey, int healValue, int effectType) {
            this.ModelKey = modelKey;
            this.HealValue = healValue;
            this.EffectType = effectType;
            this.Send();
        }

        /// <summary>
        /// Constructor used by Deserialize; nothing is sent.
        /// </summary>
        public SyncHealBySkillCommand(int id, int sequence, double generatedTime, double scheduledTime, int br, string modelKey, int healValue, int effectType)
            : base(id, sequence, generatedTime, scheduledTime, br) {
            this.ModelKey = modelKey;
            this.HealValue = healValue;
            this.EffectType = effectType;
        }

        public override char CommandCode { get { return 'n'; } }

        public string ModelKey {
            get;
            private set;
        }

        public int HealValue {
            get;
            private set;
        }

        /// <summary>
        /// Kept as an int so it travels through SerializeInt32; it is cast to
        /// Sisters.SkillEffectType only in Execute.
        /// </summary>
        public int EffectType {
            get;
            private set;
        }

        public override bool ValidateExec() {
            // The existence check comes first so the casts below always see a real model; models
            // that are neither hero nor weapon pass after it.
            BattleModel.BattleBasicModel model = BattleModel.BattleBasicModel.Get(ModelKey);
            if (model == null) {
                //ありえない
                Fail();
                return false;
            }

            //部隊長はInBattleで待機中の場合のみ許可されます
            BattleModel.BattleHeroModel hero = model as BattleModel.BattleHeroModel;
            // Example: a hero in Preparing status fails here even though Validate accepted it.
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
        /// The two type checks are independent; a model that is neither hero nor garrison is left
        /// unchanged.
        /// </summary>
        public override void Execute() {
            var model = BattleModel.BattleBasicModel.Get(ModelKey);

            var hero = model as BattleModel.BattleHeroModel;
            if (hero != null) {
                hero.HeroParam.Heal(HealValue, (Sisters.SkillEffectType)EffectType);
            }

            var garrison = model as BattleModel.BattleGarrisonModel;
            if (garrison != null) {
                garrison.Heal(HealValue, (Sisters.SkillEffectType)EffectType);
            }
        }

        public override void Send() {
            BattleBaseCtrl.SyncInstance.PhotonCommand.SendCreateHealBySkillCommand(this);
        }

        public static short Serialize(MemoryStream outStream, object customObject) {
            SyncHealBySkillCommand command = (SyncHealBySkillCommand)customObject;

            // Header, then ModelKey, HealValue and EffectType.
            short size = 0;
            // 必須
            size += PhotonRegistType.SerializeInt32(outStream, command.ID);
            size += PhotonRegistType.SerializeInt32(outStream, command.SequenceNo);
            size += PhotonRegistType.SerializeDouble(outStream, command.GeneratedTime);
            size += PhotonRegistType.SerializeDouble(outStream, command.ScheduledTime);
            size += PhotonRegistType.SerializeInt32(outStream, command.BR);

            size += PhotonRegistType.SerializeString(outStream, command.ModelKey);
            size += PhotonRegistType.SerializeInt32(outStream, command.HealValue);
            size += PhotonRegistType.SerializeInt32(outStream, command.EffectType);

            return size;
        }

        public static object Deserialize(MemoryStream inStream, short length) {
            // Reads back in Serialize's order; HealValue and EffectType are both int, so a swapped
            // order would still decode without error.
            int id = PhotonRegistType.DeserializeInt32(inStream);
            int sequenceNo = PhotonRegistType.DeserializeInt32(inStream);
            double generatedTime = PhotonRegistType.DeserializeDouble(inStream);
            double scheduledTime = PhotonRegistType.DeserializeDouble(inStream);
            int br = PhotonRegistType.DeserializeInt32(inStream);

            string _modelKey = PhotonRegistType.DeserializeString(inStream);
            int _healValue = PhotonRegistType.DeserializeInt32(inStream);
            int _effectType = PhotonRegistType.DeserializeInt32(inStream);

            return new SyncHealBySkillCommand(id, sequenceNo, generatedTime, scheduledTime, br, _modelKey, _healValue, _effectType);
        }
    }
}
