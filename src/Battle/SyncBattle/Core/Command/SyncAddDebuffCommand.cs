/*
 * A battle command, code 'c', that applies a debuff from an attacker to a target, is kept in step
 * between clients and is serialized for Photon. The constructor that takes model keys broadcasts
 * the command at once, while the constructor that takes the full header fields rebuilds a received
 * command without sending it again. Validate only checks that both models exist, ValidateExec also
 * rejects dead models and calls Fail, and Execute creates the local AddDebuffCommand. Serialize
 * and Deserialize write and read the same fields in the same fixed order.
 */
using System.IO;
namespace Battle.SyncBattle.Core.Command
{
    /// <summary>
    /// SyncAddDebuffコマンド
    /// </summary>
    public sealed class SyncAddDebuffCommand : SyncBaseCommand
    {
        /// <summary>
        /// 実行コマンドのコードを取得
        /// </summary>
        public override char CommandCode { get { return 'c'; } }

        /// <summary>
        /// ダメージ対象のモデルキー
        /// </summary>
        public string ModelKey { get; private set; }

        /// <summary>
        /// 攻撃モデルのキー
        /// </summary>
        public string AttackerModelKey { get; private set; }

        /// <summary>
        /// グラフィックの名前
        /// </summary>
        public string GraphicName { get; private set; }

		/// <summary>
		/// 継続ダメージ情報
		/// </summary>
		public DataModel.AddEffectSkill Skill { get; private set; }

        /// <summary>
        /// 通信して処理するためのコンストラクタ
        /// </summary>
        /// <param name="modelKey">ダメージ対象のモデルキー</param>
        /// <param name="attackerModelKey">攻撃モデルのキー</param>
        /// <param name="graphicName">グラフィックの名前</param>
        /// <param name="skill">継続ダメージ情報</param>
        public SyncAddDebuffCommand(
            string modelKey,
            string attackerModelKey,
            string graphicName
			, DataModel.AddEffectSkill skill)
        {
            // All fields are assigned before Send, because sending reads these properties.
            this.ModelKey = modelKey;
            this.AttackerModelKey = attackerModelKey;
            this.GraphicName = graphicName;
			this.Skill = skill;

            // Runs inside the constructor, so creating this command broadcasts it.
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
        /// <param name="modelKey">ダメージ対象のモデルキー</param>
        /// <param name="attackerModelKey">攻撃モデルのキー</param>
        /// <param name="graphicName">グラフィックの名前</param>
        /// <param name="skill">継続ダメージ情報</param>
        public SyncAddDebuffCommand(
            int id,
            int sequence,
            double generatedTime,
            double scheduledTime,
            int br,
            string modelKey,
            string attackerModelKey,
            string graphicName
			, DataModel.AddEffectSkill skill) : base(id, sequence, generatedTime, scheduledTime, br)
        {
            // No Send here, so a received command is not broadcast again.
            this.ModelKey = modelKey;
            this.AttackerModelKey = attackerModelKey;
            this.GraphicName = graphicName;
			this.Skill = skill;
        }

        /// <summary>
        /// 管理処理で呼ばれる
        /// </summary>
        /// <returns></returns>
        public override bool ValidateExec()
        {
            // 対象が居なくなった
            var baseModel = BattleModel.BattleBasicModel.Get(this.ModelKey);
            // A missing or dead target marks the command failed before it is rejected.
            if (baseModel == null || baseModel.ParameterModel.IsDead)
            {
                this.Fail();
                return false;
            }

            // 攻撃者が居なくなった
            baseModel = BattleModel.BattleBasicModel.Get(this.AttackerModelKey);
            // Same rule for the attacker: if it is missing or dead, the command is failed.
            if (baseModel == null || baseModel.ParameterModel.IsDead)
            {
                this.Fail();
                return false;
            }

            return true;
        }

        /// <summary>
        /// 予測処理で呼ばれる
        /// </summary>
        /// <returns></returns>
        public override bool Validate()
        {
            // Only presence is checked here; a dead model still passes.
            if (BattleModel.BattleBasicModel.Get(this.ModelKey) == null)
            {
                return false;
            }

            if (BattleModel.BattleBasicModel.Get(this.AttackerModelKey) == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// このコマンドを実行
        /// </summary>
		public override void Execute()
        {
            // The created command is not kept; constructing it is what applies the effect.
            new AddDebuffCommand(
                this.ModelKey,
                this.AttackerModelKey,
                this.GraphicName,
				this.Skill);
        }

        /// <summary>
        /// 通信してデータを送る
        /// </summary>
        public override void Send()
        {
            // Goes through the battle's shared sync controller.
            BattleBaseCtrl.SyncInstance.PhotonCommand.SendCreateAddDebuffCommand(this);
        }

        /// <summary>
        /// SyncAddDebuffコマンドをシリアライズ
        /// </summary>
        /// <param name="outStream"></param>
        /// <param name="customObject"></param>
        /// <returns></returns>
        public static short Serialize(MemoryStream outStream, object customObject)
        {
            // The cast throws if any other type is passed in.
            var command = (SyncAddDebuffCommand)customObject;
            // Sum of the byte counts returned by each helper, returned as the payload length.
            short length = 0;

            // The write order here must match the read order in Deserialize field for field.
            length += PhotonRegistType.SerializeInt32(outStream, command.ID);
            length += PhotonRegistType.SerializeInt32(outStream, command.SequenceNo);
            length += PhotonRegistType.SerializeDouble(outStream, command.GeneratedTime);
            length += PhotonRegistType.SerializeDouble(outStream, command.ScheduledTime);
            length += PhotonRegistType.SerializeInt32(outStream, command.BR);
            length += PhotonRegistType.SerializeString(outStream, command.ModelKey);
            length += PhotonRegistType.SerializeString(outStream, command.AttackerModelKey);
            length += PhotonRegistType.SerializeString(outStream, command.GraphicName);
			// The skill is written last.
			length += PhotonRegistType.SerializeAddEffectSkill(outStream, command.Skill);

            return length;
        }

        /// <summary>
        /// SyncAddDebuffコマンドをデシリアライズ
        /// </summary>
        /// <param name="inStream"></param>
        /// <returns></returns>
        public static object Deserialize(MemoryStream inStream, short length)
        {
            // The reads mirror the Serialize order exactly; a mismatch would shift every later
            // field.
            var id = PhotonRegistType.DeserializeInt32(inStream);
            var sequenceNo = PhotonRegistType.DeserializeInt32(inStream);
            var generatedTime = PhotonRegistType.DeserializeDouble(inStream);
            var scheduledTime = PhotonRegistType.DeserializeDouble(inStream);
            var br = PhotonRegistType.DeserializeInt32(inStream);
            var modelKey = PhotonRegistType.DeserializeString(inStream);
            var attackerModelKey = PhotonRegistType.DeserializeString(inStream);
			var graphicName = PhotonRegistType.DeserializeString(inStream);
			// Only the skill read is given the total payload length.
			var skill = PhotonRegistType.DeserializeAddEffectSkill(inStream, length);

            // Uses the receiving constructor, so deserializing does not resend the command.
            return new SyncAddDebuffCommand(
                    id,
                    sequenceNo,
                    generatedTime,
                    scheduledTime,
                    br,
                    modelKey,
                    attackerModelKey,
					graphicName
					,skill);
        }
    }
}
