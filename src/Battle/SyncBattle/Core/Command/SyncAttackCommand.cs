/*
 * A battle command, code 'a', in which one attacker hits a list of targets; it is kept in step
 * between clients and serialized for Photon. The constructor that takes an attacker key and target
 * list stores the target keys, records the local army's eyesight ratio and broadcasts the command
 * at once. The receiving constructor only restores the fields. When Execute runs for an enemy
 * command, it first applies the sender's eyesight ratio to the enemy group. It then hands the
 * attacker and the targets it can still find to AttackToCommand. The wire format is the common
 * header, the ratio, the attacker key, a target count and the target keys.
 */
using System.Collections.Generic;
using System.IO;

namespace Battle.SyncBattle.Core.Command
{
    /// <summary>
    /// 攻撃コマンドクラス
    /// </summary>
    public sealed class SyncAttackCommand : SyncBaseCommand
    {
        /// <summary>
        /// 実行コマンドのコードを取得
        /// </summary>
        public override char CommandCode { get { return 'a'; } }

        /// <summary>
        /// 攻撃者のモデルキー
        /// </summary>
        public string AttackerModelKey { get; private set; }

        /// <summary>
        /// 攻撃対象の複数のモデルキー
        /// </summary>
        public string[] TargetModelKeys { get; private set; }

        /// <summary>
        /// 見晴らしの割合
        /// </summary>
        public double EyesightRatio { get; private set; }

        /// <summary>
        /// 通信して処理するためのコンストラクタ
        /// </summary>
        /// <param name="attackerModelKey">攻撃者のモデルキー</param>
        /// <param name="targets">攻撃対象のモデル</param>
        public SyncAttackCommand(
            string attackerModelKey,
            IList<BattleModel.BattleBasicModel> targets)
        {
            // Keys are copied in list order; an empty list gives an empty array.
            var targetModeKeys = new string[targets.Count];
            for(var i = 0; i < targetModeKeys.Length; i++)
            {
                targetModeKeys[i] = targets[i].ModelKey;
            }

            this.AttackerModelKey = attackerModelKey;
            this.TargetModelKeys = targetModeKeys;
            // The ratio belongs to this client's own army group and is taken when the command is
            // created.
            EyesightRatio = BattleEyeSightModel.Instance.GetEyesightOpenRatio(DataModel.BattleCondition.MyArmy.GroupID);

            // Runs last, after every field it serializes is set.
            this.Send();
        }

        /// <summary>
        /// インスタンス生成時に通信から呼ぶ用
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="sequence">通し番号</param>
        /// <param name="generatedTime">生成時刻</param>
        /// <param name="scheduledTime">実行予定時刻</param>
        /// <param name="br">ブレーカー値</param>
        public SyncAttackCommand(
            int id,
            int sequence,
            double generatedTime,
            double scheduledTime,
            int br,
            double eyesightRatio,
            string attackerModelKey,
            string[] targetModelKeys) : base(id, sequence, generatedTime, scheduledTime, br)
        {
            // Restores the fields without sending.
            this.AttackerModelKey = attackerModelKey;
            this.TargetModelKeys = targetModelKeys;
            this.EyesightRatio = eyesightRatio;
        }

        /// <summary>
        /// 管理処理で呼ばれる
        /// </summary>
        /// <returns></returns>
        public override bool ValidateExec()
        {
            // 攻撃者が居なくなった
            var baseModel = BattleModel.BattleBasicModel.Get(this.AttackerModelKey);
            // A missing or dead attacker fails the command.
            if (baseModel == null || baseModel.ParameterModel.IsDead)
            {
                this.Fail();
                return false;
            }

            // 対象が居なくなった
            for (int i = 0, imax = this.TargetModelKeys.Length; i < imax; i++)
            {
                // Any missing or dead target rejects the command, but unlike the attacker case it
                // is not marked as failed.
                baseModel = BattleModel.BattleBasicModel.Get(this.TargetModelKeys[i]);
                if (baseModel == null || baseModel.ParameterModel.IsDead)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 予測処理で呼ばれる
        /// </summary>
        /// <returns></returns>
        public override bool Validate()
        {
            // Only presence is checked; dead models pass.
            if(BattleModel.BattleBasicModel.Get(this.AttackerModelKey) == null)
            {
                return false;
            }

            for (int i = 0, imax = this.TargetModelKeys.Length; i < imax; i++)
            {
                if (BattleModel.BattleBasicModel.Get(this.TargetModelKeys[i]) == null)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// このコマンドを実行
        /// </summary>
        public override void Execute()
        {
            // 敵のコマンドの場合、EyesightRatioを同期
            if (isEnemyCommand)
            {
                // The ratio comes from the sender's army, so it updates the enemy group here. The
                // double is narrowed to float.
                BattleEyeSightModel.Instance.SyncEyesightRatio(DataModel.BattleCondition.EnemyArmy.GroupID, (float)EyesightRatio);
            }

            // The attacker lookup result is passed on as is; presence was checked during
            // validation.
            var attackerModel = BattleModel.BattleBasicModel.Get(this.AttackerModelKey);
            var targetModels = new List<BattleModel.BattleBasicModel>();
            for (int i = 0, imax = this.TargetModelKeys.Length; i < imax; i++)
            {
                var m = BattleModel.BattleBasicModel.Get(this.TargetModelKeys[i]);
                // Targets that have disappeared are skipped, so the list can be shorter than
                // TargetModelKeys.
                if (m != null)
                {
                    targetModels.Add(m);
                }
            }

            // The created command is not kept; constructing it performs the attack.
            new AttackToCommand(attackerModel, targetModels);
        }

        /// <summary>
        /// 通信してデータを送る
        /// </summary>
        public override void Send()
        {
            BattleBaseCtrl.SyncInstance.PhotonCommand.SendCreateAttackCommand(this);
        }

        /// <summary>
        /// SyncAttackコマンドをシリアライズ
        /// </summary>
        /// <param name="outStream"></param>
        /// <param name="customObject"></param>
        /// <returns></returns>
        public static short Serialize(MemoryStream outStream, object customObject)
        {
            // The cast throws if any other type is passed in.
            var command = (SyncAttackCommand)customObject;
            short length = 0;

            length += PhotonRegistType.SerializeInt32(outStream, command.ID);
            length += PhotonRegistType.SerializeInt32(outStream, command.SequenceNo);
            length += PhotonRegistType.SerializeDouble(outStream, command.GeneratedTime);
            length += PhotonRegistType.SerializeDouble(outStream, command.ScheduledTime);
            length += PhotonRegistType.SerializeInt32(outStream, command.BR);
            // The ratio sits between BR and the attacker key, and Deserialize reads it in that
            // same place.
            length += PhotonRegistType.SerializeDouble(outStream, command.EyesightRatio);
            length += PhotonRegistType.SerializeString(outStream, command.AttackerModelKey);
            // The count prefix tells Deserialize how many key strings follow.
            length += PhotonRegistType.SerializeInt32(outStream, command.TargetModelKeys.Length);
            for (int i = 0, imax = command.TargetModelKeys.Length; i < imax; i++)
            {
                length += PhotonRegistType.SerializeString(outStream, command.TargetModelKeys[i]);
            }

            return length;
        }

        /// <summary>
        /// SyncAttackコマンドをデシリアライズ
        /// </summary>
        /// <param name="inStream"></param>
        /// <returns></returns>
        public static object Deserialize(MemoryStream inStream, short length)
        {
            var id = PhotonRegistType.DeserializeInt32(inStream);
            var sequenceNo = PhotonRegistType.DeserializeInt32(inStream);
            var generatedTime = PhotonRegistType.DeserializeDouble(inStream);
            var scheduledTime = PhotonRegistType.DeserializeDouble(inStream);
            var br = PhotonRegistType.DeserializeInt32(inStream);
            var eyesightRatio = PhotonRegistType.DeserializeDouble(inStream);
            var attackerModelKey = PhotonRegistType.DeserializeString(inStream);
            var targetModelLength = PhotonRegistType.DeserializeInt32(inStream);
            // A count that is negative or larger than the unread bytes is rejected before the
            // array is allocated. Example: with 40 bytes left, a count of 1000 throws.
            if (targetModelLength < 0 || targetModelLength > inStream.Length - inStream.Position)
            {
                throw new System.ArgumentOutOfRangeException("inStream", "target model count out of range: " + targetModelLength);
            }
            // The array size comes from the checked count.
            var targetModelKeys = new string[targetModelLength];
            for (int i = 0, imax = targetModelLength; i < imax; i++)
            {
                targetModelKeys[i] = PhotonRegistType.DeserializeString(inStream);
            }
            // Uses the receiving constructor, so deserializing does not resend the command.
            return new SyncAttackCommand(
                    id,
                    sequenceNo,
                    generatedTime,
                    scheduledTime,
                    br,
                    eyesightRatio,
                    attackerModelKey,
                    targetModelKeys);
        }
    }
}
