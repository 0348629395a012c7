/*
 * Makes one hero use its skill on both sides of a synced battle, optionally against an explicit
 * target list. Before sending, the local constructor packs the target models into a flat short
 * array. On the receiving side, Execute rebuilds model keys from that array and looks the models
 * up again. A null target list and an empty one stay distinct the whole way: null goes on the wire
 * as -1 and returns as null. Validation and the eyesight ratio follow the same pattern as the
 * other synced commands: the hero must exist on arrival and must be alive before execution.
 */
namespace Battle.SyncBattle.Core.Command
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using BattleModel;
    using DataModel;
    using SyncBattle;
    using UnityEngine;

    /// <summary>
    /// sync use skill command.
    /// </summary>
    public sealed class SyncUseSkillCommand : SyncBaseCommand
    {
        /// <summary>
        /// Separator between model key segments. It is used both to split keys when encoding and to
        /// rebuild them when decoding.
        /// </summary>
        private static readonly char JoinText = '_';

        /// <summary>
        /// target exist flag.
        /// </summary>
        private bool isExistTarget = false;

        /// <summary>
        /// Constructor for a locally issued skill use. Leaving targetList as null means no explicit
        /// targets. Packing can throw for an unsupported model type, and it runs before Send.
        /// </summary>
        public SyncUseSkillCommand(
            string targetHeroModelKey,
            BattleBasicModel[] targetList = null)
        {
            this.TargetHeroModelKey = targetHeroModelKey;
            this.TargetList = TargetsChangePayload(targetList);
            // The flag is taken from the original model array, so an empty array still counts as
            // an existing target list.
            this.isExistTarget = targetList != null;
            this.EyesightRatio = BattleEyeSightModel.Instance.GetEyesightOpenRatio(BattleCondition.MyArmy.GroupID);
            // Send comes last so that the instance handed to the Photon sender already has every
            // field set.
            this.Send();
        }

        /// <summary>
        /// Constructor used by Deserialize. It takes the packed target array as it was received and
        /// does not send.
        /// </summary>
        public SyncUseSkillCommand(
            int id,
            int sequence,
            double generatedTime,
            double scheduledTime,
            int br,
            double eyesightRatio,
            string targetHeroModelKey,
            short[] targetList)
            : base(id, sequence, generatedTime, scheduledTime, br)
        {
            this.TargetHeroModelKey = targetHeroModelKey;
            this.TargetList = targetList;
            this.isExistTarget = targetList != null;
            this.EyesightRatio = eyesightRatio;
        }

        /// <summary>
        /// Command type code 'b'.
        /// </summary>
        public override char CommandCode
        {
            get
            {
                return 'b';
            }
        }

        public string TargetHeroModelKey { get; private set; }

        /// <summary>
        /// Packed targets. Each entry is a type code, a count n, then n numeric key segments (see
        /// TargetsChangePayload).
        /// </summary>
        public short[] TargetList { get; private set; }

        public double EyesightRatio { get; private set; }

        /// <summary>
        /// Command execution validate.
        /// </summary>
        public override bool ValidateExec()
        {
            var targetHero = BattleBasicModel.Get(this.TargetHeroModelKey);
            // A missing or dead caster fails the command before execution.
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
            // The arrival check only requires the caster to exist. The targets are not checked
            // until Execute.
            if (BattleBasicModel.Get(this.TargetHeroModelKey) == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        ///  Command execution.
        /// </summary>
        public override void Execute()
        {
            // For enemy commands, the sender's eyesight ratio is applied to the enemy army group,
            // and our own commands skip this step.
            if (this.isEnemyCommand)
            {
                BattleEyeSightModel.Instance.SyncEyesightRatio(BattleCondition.EnemyArmy.GroupID, (float)this.EyesightRatio);
            }

            var targetHero = BattleBasicModel.Get(this.TargetHeroModelKey);
            BattleBasicModel[] targets = null;
            // Without a target list, UseSkillCommand receives null rather than an empty array.
            if (this.isExistTarget)
            {
                targets = this.PayloadChangeTargets(this.TargetList);
            }

            // The instance is not kept, so the UseSkillCommand constructor does the work.
            new UseSkillCommand(targetHero, targets);
        }

        /// <summary>
        /// send
        /// </summary>
        public override void Send()
        {
            BattleBaseCtrl.SyncInstance.PhotonCommand.SendCreateUseSkillCommand(this);
        }

        /// <summary>
        /// Packs each target as its type code, then keys.Length - 1, then each key segment that
        /// parses as an int. For example, "hero_3_12" splits into ["hero","3","12"] and becomes [0,
        /// 2, 3, 12]. The non-numeric first segment is not transmitted. The count is only right
        /// when exactly the first segment is non-numeric.
        /// </summary>
        private static short[] TargetsChangePayload(BattleBasicModel[] targets)
        {
            if (targets == null)
            {
                return null;
            }

            var list = new List<short>();
            for (int i = 0, to = targets.Length; i < to; i++)
            {
                var keys = targets[i].ModelKey.Split(JoinText);
                if (targets[i] is BattleHeroModel)
                {
                    list.Add((short)TargetType.Hero);
                }
                else if (targets[i] is BattleWeaponModel)
                {
                    list.Add((short)TargetType.Weapon);
                }
                else if (targets[i] is BattleBuildingModel)
                {
                    list.Add((short)TargetType.Building);
                }
                else
                {
                    // Only hero, weapon and building models can be packed. Any other type throws,
                    // and the command is never sent.
                    throw new NotImplementedException("target is not support");
                }

                // Convert.ToInt16 throws OverflowException for values outside the short range, so
                // key ids must fit in 16 bits.
                list.Add(Convert.ToInt16(keys.Length - 1));
                var count = 1;
                for (int j = 0, max = keys.Length; j < max; j++)
                {
                    int id;
                    if (!int.TryParse(keys[j], out id))
                    {
                        continue;
                    }

                    list.Add(Convert.ToInt16(id));
                    count++;
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// Reverses TargetsChangePayload. Targets that cannot be found are skipped with a warning,
        /// so the result can be shorter than the number of encoded entries, or empty.
        /// </summary>
        private BattleBasicModel[] PayloadChangeTargets(short[] payload)
        {
            if (payload == null)
            {
                return null;
            }

            List<BattleBasicModel> targets = new List<BattleBasicModel>();
            StringBuilder key;
            string targetKey = string.Empty;
            BattleBasicModel target;
            for (int cut = 0, to = payload.Length; cut < to;)
            {
                key = new StringBuilder();
                var type = (TargetType)payload[cut];
                // The key prefix comes from the type code: "hero_" for heroes and "model_" for
                // both weapons and buildings. An unknown code adds no prefix, and its segments are
                // still consumed.
                switch (type)
                {
                    case TargetType.Hero:
                        {
                            key.Append("hero").Append(JoinText);
                            break;
                        }

                    case TargetType.Weapon:
                    case TargetType.Building:
                        {
                            key.Append("model").Append(JoinText);
                            break;
                        }

                    default:
                        break;
                }

                // Each entry needs at least a type and a count. If the array ends after the type
                // code, decoding stops and keeps the targets found so far.
                if (cut + 1 >= to)
                {
                    Debug.LogWarning("use skill target payload is truncated...");
                    break;
                }

                var nums = payload[cut + 1];
                var current = cut + 2;
                // Rejects a negative count, or one that would read past the end of the array. For
                // example, with to = 4, cut = 0 and nums = 3, current is 2 and only 2 slots
                // remain, so decoding stops.
                if (nums < 0 || nums > to - current)
                {
                    Debug.LogWarning("use skill target payload is malformed...");
                    break;
                }

                // Joins the segments with the separator, with none after the last one. For
                // example, [3, 12] after "hero_" gives "hero_3_12".
                for (int i = 0, last = nums, blankLast = nums - 1; i < last; i++)
                {
                    key.Append(payload[current + i]);
                    if (i != blankLast)
                    {
                        key.Append(JoinText);
                    }
                }

                targetKey = key.ToString();
                target = BattleBasicModel.Get(targetKey);
                if (target == null)
                {
                    Debug.LogWarning("use skill target is not found..." + targetKey);
                }
                else
                {
                    targets.Add(target);
                }

                // Skips past the type code, the count and the nums segments to reach the next
                // entry.
                cut += 2 + nums;
            }

            return targets.ToArray();
        }

        /// <summary>
        /// Writes the header, the eyesight ratio and the caster key, then the target count followed
        /// by each short. A count of -1 marks a null list and is not followed by any elements.
        /// </summary>
        public static short Serialize(MemoryStream outStream, object customObject)
        {
            var command = (SyncUseSkillCommand)customObject;
            short length = 0;
            length += PhotonRegistType.SerializeInt32(outStream, command.ID);
            length += PhotonRegistType.SerializeInt32(outStream, command.SequenceNo);
            length += PhotonRegistType.SerializeDouble(outStream, command.GeneratedTime);
            length += PhotonRegistType.SerializeDouble(outStream, command.ScheduledTime);
            length += PhotonRegistType.SerializeInt32(outStream, command.BR);
            length += PhotonRegistType.SerializeDouble(outStream, command.EyesightRatio);
            length += PhotonRegistType.SerializeString(outStream, command.TargetHeroModelKey);
            if (command.TargetList == null)
            {
                length += PhotonRegistType.SerializeInt32(outStream, -1);
            }
            else
            {
                length += PhotonRegistType.SerializeInt32(outStream, command.TargetList.Length);
                for (int i = 0, to = command.TargetList.Length; i < to; i++)
                {
                    length += PhotonRegistType.SerializeInt16(outStream, command.TargetList[i]);
                }
            }

            return length;
        }

        /// <summary>
        /// Reads the fields in the same order as Serialize. A negative count leaves targetList
        /// null.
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
            var targetLength = PhotonRegistType.DeserializeInt32(inStream);

            short[] targetList = null;
            if (targetLength >= 0)
            {
                // A count larger than the bytes left in the stream is rejected before allocating,
                // which limits the array size to the size of the received data.
                if (targetLength > inStream.Length - inStream.Position)
                {
                    throw new InvalidDataException("use skill target length exceeds payload");
                }

                targetList = new short[targetLength];
                for (int i = 0; i < targetLength; i++)
                {
                    targetList[i] = PhotonRegistType.DeserializeInt16(inStream);
                }
            }

            return new SyncUseSkillCommand(
                ID,
                squenceNo,
                generatedTime,
                scheduledTime,
                br,
                eyesightRatio,
                targetHeroModelKey,
                targetList);
        }

        /// <summary>
        /// The underlying values 0, 1 and 2 are the codes sent on the wire, so reordering or
        /// inserting members changes the payload format.
        /// </summary>
        private enum TargetType : short
        {
            Hero,
            Weapon,
            Building
        }
    }
}
