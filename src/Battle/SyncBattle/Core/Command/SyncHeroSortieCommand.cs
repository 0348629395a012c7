/*
 * Synchronizes sending a hero out from a building. The first constructor stores both keys, records
 * the hero's production cost as expectedUseBr and sends at once. Deserialize rebuilds the command
 * through the second constructor, which sets no expected cost. Validate checks only that both keys
 * resolve, while ValidateExec asks the issuing side's battalion whether the hero can sortie from
 * that building. Execute resolves both models and starts a HeroSortieCommand at the scheduled
 * time.
 */
using System.IO;

namespace Battle.SyncBattle.Core.Command
{
    // ================================================================================
    /// <summary>
    /// 部隊長出撃同時実行コマンド
    /// </summary>
    public sealed class SyncHeroSortieCommand
        : SyncBaseCommand {

        public SyncHeroSortieCommand(string buildingModelKey, string heroModelKey) {
            this.BuildingModelKey = buildingModelKey;
            this.HeroModelKey = heroModelKey;
            this.expectedUseBr = ExpectedUseResource(heroModelKey);

            this.Send();
        }

        public SyncHeroSortieCommand(int id, int sequence, double generatedTime, double scheduledTime, int br, string buildingModelKey, string heroModelKey)
            : base(id, sequence, generatedTime, scheduledTime, br) {
            this.BuildingModelKey = buildingModelKey;
            this.HeroModelKey = heroModelKey;
        }

        public override char CommandCode { get { return 'd'; } }

        public string BuildingModelKey {
            get;
            private set;
        }

        public string HeroModelKey {
            get;
            private set;
        }

        /// <summary>
        /// Reads ProductionCost from the hero's parameter model; the key must name a
        /// BattleHeroModel.
        /// </summary>
        public static int ExpectedUseResource(string heroModelKey) {
            var model = BattleModel.BattleBasicModel.Get(heroModelKey) as BattleModel.BattleHeroModel;
            return model.ParameterModel.ProductionCost;
        }

        /// <summary>
        /// 実行バリデーションです
        /// </summary>
        /// <returns></returns>
        public override bool ValidateExec() {

            //積載制限チェック
            int groupID = (isEnemyCommand) ? DataModel.BattleCondition.EnemyArmy.GroupID : DataModel.BattleCondition.MyArmy.GroupID;
            // The battalion is chosen by isEnemyCommand, so an enemy command is checked against
            // the enemy army's group and any other against MyArmy's group.
            BattleModel.BattleBattalionModel battalion = BattleModel.BattleBattalionModel.Get(groupID);
            if (!battalion.CanSortieHero(this.HeroModelKey, this.BuildingModelKey)) {
                BattleModel.BattleHeroModel hero = BattleModel.BattleBasicModel.Get(this.HeroModelKey) as BattleModel.BattleHeroModel;

                // A refusal calls Fail only while the hero is already Sortying or Preparing. For
                // example, a refused hero that is still Waiting returns false without Fail.
                if (hero.Status == BattleModel.BattleHeroModel.HeroStatus.Sortying ||
                    hero.Status == BattleModel.BattleHeroModel.HeroStatus.Preparing) {
                    this.Fail();
                }
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// Only checks that both keys resolve; whether the sortie is allowed is left to
        /// ValidateExec.
        /// </summary>
        public override bool Validate() {
            //存在チェック
            if (BattleModel.BattleBasicModel.Get(this.BuildingModelKey) == null) {
                return false;
            }

            if (BattleModel.BattleBasicModel.Get(this.HeroModelKey) == null) {
                return false;
            }

            return true;
        }
        public override void Execute() {
            // Both models are resolved again at execution time and passed to HeroSortieCommand as
            // objects, not keys.
            var hero = BattleModel.BattleBasicModel.Get(this.HeroModelKey) as BattleModel.BattleHeroModel;
            var building = BattleModel.BattleBasicModel.Get(this.BuildingModelKey) as BattleModel.BattleBuildingModel;

            new HeroSortieCommand(hero, building, this.scheduledTime);
        }

        public override void Send() {
            BattleBaseCtrl.SyncInstance.PhotonCommand.SendHeroSortieCommand(this);
        }

        public static short Serialize(MemoryStream outStream, object customObject) {
            SyncHeroSortieCommand command = (SyncHeroSortieCommand)customObject;

            // Header, then building key and hero key; the order must match Deserialize.
            short size = 0;
            // 必須
            size += PhotonRegistType.SerializeInt32(outStream, command.ID);
            size += PhotonRegistType.SerializeInt32(outStream, command.SequenceNo);
            size += PhotonRegistType.SerializeDouble(outStream, command.GeneratedTime);
            size += PhotonRegistType.SerializeDouble(outStream, command.ScheduledTime);
            size += PhotonRegistType.SerializeInt32(outStream, command.BR);
            size += PhotonRegistType.SerializeString(outStream, command.BuildingModelKey);
            size += PhotonRegistType.SerializeString(outStream, command.HeroModelKey);

            return size;
        }

        public static object Deserialize(MemoryStream inStream, short length) {
            int id = PhotonRegistType.DeserializeInt32(inStream);
            int sequenceNo = PhotonRegistType.DeserializeInt32(inStream);
            double generatedTime = PhotonRegistType.DeserializeDouble(inStream);
            double scheduledTime = PhotonRegistType.DeserializeDouble(inStream);
            int br = PhotonRegistType.DeserializeInt32(inStream);

            // The building key is read before the hero key, as Serialize wrote them; both are
            // strings, so a mismatched order would swap them without any decoding error.
            string buildingModelKey = PhotonRegistType.DeserializeString(inStream);
            string heroModelKey = PhotonRegistType.DeserializeString(inStream);

            return new SyncHeroSortieCommand(id, sequenceNo, generatedTime, scheduledTime, br, buildingModelKey, heroModelKey);
        }
    }
}
