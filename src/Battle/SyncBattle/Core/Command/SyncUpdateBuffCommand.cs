/*
 * Carries a buff update for one hero between the two sides of a synced battle. The local
 * constructor records the hero key, buff key, change target type, parameter array and the local
 * army's eyesight open ratio, then sends itself at once. The receiver rebuilds the command in
 * Deserialize through the second constructor, which does not send. Validate checks on arrival that
 * the hero exists, ValidateExec also fails the command for a dead hero, and Execute hands the work
 * to UpdateBuffCommand. Serialize and Deserialize must walk the fields in the same order, and the
 * encoding of the parameter block depends on TargetType.
 */
namespace Battle.SyncBattle.Core.Command
{
    using System.IO;
    using Battle.SyncBattle.Core.Command;
    using BattleModel;
    using DataModel;
    using Sisters;
    using SyncBattle;

    /// <summary>
    /// sync buff updated command.
    /// </summary>
    public sealed class SyncUpdateBuffCommand : SyncBaseCommand
    {
        /// <summary>
        /// Constructor for a locally issued update. It ends by calling Send, so every property has
        /// to be assigned before that call.
        /// </summary>
        public SyncUpdateBuffCommand(
            string targetHeroModelKey,
            string buffKey,
            SkillStateChangeTarget targetType,
            object[] updateParam)
        {
            this.TargetHeroModelKey = targetHeroModelKey;
            // The sender's own eyesight ratio travels with the command so that the receiver can
            // apply it to its enemy army in Execute.
            this.EyesightRatio = BattleEyeSightModel.Instance.GetEyesightOpenRatio(BattleCondition.MyArmy.GroupID);
            this.BuffKey = buffKey;
            this.TargetType = targetType;
            this.UpdateParam = updateParam;

            // Send hands this instance to the Photon sender, so it must run after every property
            // above is set.
            this.Send();
        }

        /// <summary>
        /// Constructor used by Deserialize to rebuild a received command. It forwards the shared
        /// header fields to the base and does not call Send, so a received command is not sent back
        /// out.
        /// </summary>
        public SyncUpdateBuffCommand(
            int id,
            int sequence,
            double generatedTime,
            double scheduledTime,
            int br,
            double eyesightRatio,
            string targetHeroModelKey,
            string buffKey,
            SkillStateChangeTarget targetType,
            object[] updateParam)
            : base(id, sequence, generatedTime, scheduledTime, br)
        {
            this.TargetHeroModelKey = targetHeroModelKey;
            this.EyesightRatio = eyesightRatio;
            this.BuffKey = buffKey;
            this.TargetType = targetType;
            this.UpdateParam = updateParam;
        }

        /// <summary>
        /// Command type code 'y'. The other commands here use 'b' and 'h'.
        /// </summary>
        public override char CommandCode
        {
            get
            {
                return 'y';
            }
        }

        public string TargetHeroModelKey { get; private set; }

        public double EyesightRatio { get; private set; }

        public string BuffKey { get; private set; }

        public SkillStateChangeTarget TargetType { get; private set; }

        /// <summary>
        /// Buff-specific arguments. How they are written depends on TargetType, as the switch in
        /// Serialize shows.
        /// </summary>
        public object[] UpdateParam { get; private set; }

        /// <summary>
        /// Command execution validate.
        /// </summary>
        public override bool ValidateExec()
        {
            var targetHero = BattleBasicModel.Get(this.TargetHeroModelKey);
            // A missing hero and a dead hero are handled alike. Both call Fail and return false,
            // so Execute is not expected to run.
            if (targetHero == null || targetHero.ParameterModel.IsDead)
            {
                this.Fail();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Command arrived check.
        /// </summary>
        public override bool Validate()
        {
            // The arrival check only requires the hero model to exist. Death is checked later in
            // ValidateExec, and Fail is not called here.
            if (BattleBasicModel.Get(this.TargetHeroModelKey) == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// command exectution.
        /// </summary>
        public override void Execute()
        {
            // Only commands from the enemy update the enemy army's eyesight with the transmitted
            // ratio. Our own commands skip this step.
            if (this.isEnemyCommand)
            {
                BattleEyeSightModel.Instance.SyncEyesightRatio(BattleCondition.EnemyArmy.GroupID, (float)this.EyesightRatio);
            }

            // The lookup is repeated rather than cached from ValidateExec, and a null result would
            // be passed on unchanged.
            var targetHero = BattleBasicModel.Get(this.TargetHeroModelKey);

            // The instance is discarded, so all of the work happens in the UpdateBuffCommand
            // constructor.
            new UpdateBuffCommand(targetHero, this.BuffKey, this.TargetType, this.UpdateParam);
        }

        /// <summary>
        /// send
        /// </summary>
        public override void Send()
        {
            BattleBaseCtrl.SyncInstance.PhotonCommand.SendCreateUpdateBuffCommand(this);
        }

        /// <summary>
        /// Writes the header fields, the eyesight ratio, both keys, the target type and then the
        /// parameter block, and adds up the byte counts each helper reports. The field order must
        /// match Deserialize exactly.
        /// </summary>
        public static short Serialize(MemoryStream outStream, object customObject)
        {
            var command = (SyncUpdateBuffCommand)customObject;
            short length = 0;
            length += PhotonRegistType.SerializeInt32(outStream, command.ID);
            length += PhotonRegistType.SerializeInt32(outStream, command.SequenceNo);
            length += PhotonRegistType.SerializeDouble(outStream, command.GeneratedTime);
            length += PhotonRegistType.SerializeDouble(outStream, command.ScheduledTime);
            length += PhotonRegistType.SerializeInt32(outStream, command.BR);
            length += PhotonRegistType.SerializeDouble(outStream, command.EyesightRatio);
            length += PhotonRegistType.SerializeString(outStream, command.TargetHeroModelKey);
            length += PhotonRegistType.SerializeString(outStream, command.BuffKey);
            // The enum goes out as an Int32 so that the reader can pick the same parameter codec
            // before it reads the block.
            length += PhotonRegistType.SerializeInt32(outStream, (int)command.TargetType);

            // br_status_up and advantage_offensive have their own parameter codecs, and every
            // other target type uses Buff's. A new type with its own layout needs a matching case
            // here and in Deserialize.
            switch (command.TargetType)
            {
                case SkillStateChangeTarget.br_status_up:
                    {
                        length += BRStatusUpBuff.SyncSerialize(outStream, command.UpdateParam);
                        break;
                    }

                case SkillStateChangeTarget.advantage_offensive:
                    {
                        length += AdvantageOffensiveBuff.SyncSerialize(outStream, command.UpdateParam);
                        break;
                    }

                default:
                    {
                        length += Buff.SyncSerialize(outStream, command.UpdateParam);
                        break;
                    }
            }

            return length;
        }

        /// <summary>
        /// Reads the fields back in the order Serialize wrote them, so any change to the layout
        /// must be made on both sides.
        /// </summary>
        public static object Deserialize(MemoryStream inStream, short length)
        {
            var ID = PhotonRegistType.DeserializeInt32(inStream);
            var squenceNo = PhotonRegistType.DeserializeInt32(inStream);
            var generatedTime = PhotonRegistType.DeserializeDouble(inStream);
            var scheduledTime = PhotonRegistType.DeserializeDouble(inStream);
            var br = PhotonRegistType.DeserializeInt32(inStream);
            var eyesightRatio = PhotonRegistType.DeserializeDouble(inStream);
            var targetHeroModelKey = PhotonRegistType.DeserializeString(inStream);
            var buffKey = PhotonRegistType.DeserializeString(inStream);
            var skillChgTarget = (SkillStateChangeTarget)PhotonRegistType.DeserializeInt32(inStream);
            object[] updateParam = null;
            // This switch mirrors the one in Serialize. A type encoded with one codec and decoded
            // with another would misread the rest of the stream.
            switch (skillChgTarget)
            {
                case SkillStateChangeTarget.br_status_up:
                    {
                        updateParam = BRStatusUpBuff.SyncDeserialize(inStream);
                        break;
                    }

                case SkillStateChangeTarget.advantage_offensive:
                    {
                        updateParam = AdvantageOffensiveBuff.SyncDeserialize(inStream);
                        break;
                    }

                default:
                    {
                        updateParam = Buff.SyncDeserialize(inStream);
                        break;
                    }
            }

            // The non-sending constructor is used so that rebuilding a received command does not
            // transmit it again.
            return new SyncUpdateBuffCommand(
                ID,
                squenceNo,
                generatedTime,
                scheduledTime,
                br,
                eyesightRatio,
                targetHeroModelKey,
                buffKey,
                skillChgTarget,
                updateParam);
        }
    }
}
