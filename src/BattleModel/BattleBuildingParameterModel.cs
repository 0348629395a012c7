/*
 * Builds the combat parameters of one deployable building for a battalion. The constructor looks
 * up the building's deck entry by master ID. InitParameter then turns the deck HP, scaled by any
 * boost item, into a completion HP and a lower starting HP. Damage and repair keep HP within
 * 0..MaxHP until the building is dead, and BuildComplete raises both HP and MaxHP to the
 * completion value. Most other members read straight from the deck entry; attack score and view
 * add boost effects, and tutorials shorten build time.
 */
namespace BattleModel
{
    using System;
    using DataModel;
    using Sisters;
    using UnityEngine.Profiling;

    /// <summary>
    /// 建築物用バトルモデルのパラメータクラス.
    /// </summary>
    public class BattleBuildingParameterModel : BattleCalculationResourceBasic
    {
        /// <summary>
        /// id.
        /// </summary>
        private int masterId;

        /// <summary>
        /// 初期HP.
        /// </summary>
        private int buildCompleteHp;

        /// <summary>
        /// 建設物データID
        /// </summary>
        public readonly string DataModelKey;
        
        /// <summary>
        /// 建築物パラメータ基盤.
        /// </summary>
        private BattleBuildingDeployable buildingDeployable;

        /// <summary>
        /// 軍団通り防壁値.
        /// </summary>
        /// 軍団通り防護壁はデフォルト値ではマップを跨ぎ周辺敵を攻撃してしまう.
        /// マップを跨ぐと隙間から進撃してきてしまう不具合があったので急遽既存仕様のままロジックの対応ができたので防壁値で設定しているだけ.
        /// 本来はボス戦で使用した攻略不可スクリーンのような用途を想定していた.
        private const float walkableRadius = 56.569f;

        /// <summary>
        /// Gets 障害物半径.
        /// 建物の大きさは30(キャラ感覚)で決められているが.
        /// 大きいキャラが建物付近で引っかかるのを回避する判定距離をここで設定する.
        /// 改修タイミングによって計算方式は検討予定.
        /// </summary>
        public override float UnwalkableRadius
        {
            get
            {
                // The radius is a fixed constant, the same for every building whatever its deck
                // size or type.
                return walkableRadius;
            }
        }

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="grouId">部隊ID.</param>
        /// <param name="masterId">マスターID.</param>
        /// <param name="dataModelKey">建設物データID.</param>
        public BattleBuildingParameterModel(int grouId, int masterId, string dataModelKey)
        {
            // groupId must be set before InitParameter runs, because GetBoostItem compares it with
            // the player's group to decide whether a boost applies.
            this.groupId = grouId;
            this.masterId = masterId;
            this.DataModelKey = dataModelKey;
            var activeArmt = BattleBattalionModel.Get(this.groupId);
            // The deck entry backs nearly every property below, and InitParameter reads its Hp, so
            // this lookup has to come before that call.
            this.buildingDeployable = activeArmt.activeArmy.BuildingDeck.SearchBuildingMasterId(this.masterId);

            this.InitParameter();
        }

        /// <summary>
        /// ダメージ.
        /// </summary>
        /// <param name="damage">ダメージ値.</param>
        public void Damaged(int damage)
        {
            // A dead building ignores further damage, so its HP stays at zero.
            if (this.IsDead) { return; }

            this.HP -= damage;
            // Clamps the result into 0..MaxHP. For example, HP 50 with damage 80 gives -30 and
            // becomes 0, while a damage of -30 on HP 990 of MaxHP 1000 gives 1020, capped at 1000.
            this.HP = this.HP > 0 ? this.HP > this.MaxHP ? this.MaxHP : this.HP : 0;
        }

        /// <summary>
        /// 回復.
        /// </summary>
        /// <param name="repairRate">値.</param>
        public void Healed(double repairRate)
        {
            if (this.IsDead) { return; }

            // Repair is a fraction of MaxHP, truncated toward zero. MaxHP 1000 with rate 0.25
            // heals 250, and rate 0.0005 heals 0.
            int healHp = (int)(this.MaxHP * repairRate);
            this.HP += healHp;
            if (this.HP > this.MaxHP) { this.HP = this.MaxHP; }
        }

        /// <summary>
        /// 建設完了.
        /// </summary>
        public void BuildComplete()
        {
            // Until this runs the building holds the reduced starting HP from InitParameter. Both
            // values are replaced here, so damage taken during construction is discarded.
            this.MaxHP = this.buildCompleteHp;
            this.HP = this.buildCompleteHp;
        }
        
        /// <summary>
        /// 補助アイテム取得.
        /// </summary>
        /// <returns>補助アイテム.</returns>
        protected override IMyItem GetBoostItem()
        {
            // Boosts apply only to the local player's own buildings outside sync battles. Enemy
            // buildings, and every building in a sync battle, get null.
            if (BattleCondition.IsSync || BattleCondition.MyArmy.GroupID != this.groupId) { return null; }

            return BattleCondition.BuildingBoostItem;
        }

        /// <summary>
        /// パラメータ初期化.
        /// </summary>
        private void InitParameter()
        {
            // Example: deck Hp 1000 with an effect rate of 1.05 gives 1050 after rounding, which
            // becomes the completion HP.
            var hp = (int)System.Math.Round(this.buildingDeployable.Hp * this.GetBoostItemEffectRate());
            this.buildCompleteHp = hp;
            //最初期HP設定
            this.MaxHP = (int)(this.buildCompleteHp * Permillion.ToRate(Model.Instance.D.Constant.BATTLE_BUILDING_HP_RATE));
            this.HP = this.MaxHP;
        }

        /// <summary>
        /// Gets 最大攻撃範囲 ※ユニットの攻撃範囲より大きくする.
        /// </summary>
        public override float ModelMaxAttackRange
        {
            get
            {
                return (float)this.MaxAttackRange;
            }
        }

        /// <summary>
        /// Gets 攻撃距離.
        /// </summary>
        public override double MaxAttackRange
        {
            // Range comes straight from the deck entry with no boost applied, unlike AttackScore.
            get { return this.buildingDeployable.MaxAttackRange; }
        }

        /// <summary>
        /// Gets 攻撃間隔.
        /// </summary>
        public override float AttackSpeed
        {
            get { return (float)this.buildingDeployable.AttackSpeed; }
        }

        /// <summary>
        /// Gets 生産に必要な資源.
        /// </summary>
        public override int ProductionCost
        {
            get { return this.buildingDeployable.BattleBuildCost; }
        }

        /// <summary>
        /// Gets 生産時間.
        /// </summary>
        public override double ProductionTime
        {
            get
            {
                // Base build time comes from the deck, and only tutorials scale it; for example,
                // 60 seconds with a rate of 0.5 becomes 30.
                double productionTime = this.buildingDeployable.BuildTime;
                if (BattleCondition.IsTutorial)
                {
                    // チュートリアル時は時間短縮.
                    productionTime *= Permillion.ToRate(Model.Instance.D.Constant.TUTORIAL_BATTLE_BUILDING_TIME_RATE);
                }

                return productionTime;
            }
        }

        /// <summary>
        /// Gets 視界.
        /// </summary>
        public override double FieldView
        {
            // The boost item's second effect value is added as a flat amount on top of the deck
            // view.
            get { return this.buildingDeployable.FieldView + this.GetBoostItemEffect2Value(); }
        }

        /// <summary>
        /// Gets 建築物種別.
        /// </summary>
        public virtual BattleBuildingType buildingType{
            get { return this.buildingDeployable.BuildingType; }
        }

        /// <summary>
        /// Gets 建築物グラフィック名.
        /// </summary>
        public string GraphicName
        {
            get { return this.buildingDeployable.Graphic; }
        }

        /// <summary>
        /// Gets バトル建設物の建設中の表示画像.
        /// </summary>
        public string ThumbnailGraphicName
        {
            get { return this.buildingDeployable.ThumbnailGraphic; }
        }

        /// <summary>
        /// Gets 下敷きアセットバンドルのファイル名.
        /// </summary>
        public string UnderlayBundleName
        {
            get { return this.buildingDeployable.UnderlayBundleName; }
        }

        /// <summary>
        /// Gets バトルユニット名.
        /// </summary>
        public string ModelName
        {
            get
            {
                return this.buildingDeployable.Name;
            }
        }

        /// <summary>
        /// Gets 共通バンドル判定.
        /// </summary>
        public bool IsCommonBundle
        {
            get { return this.buildingDeployable.CommonBundle; }
        }

        /// <summary>
        /// Gets 必要研究レベル.
        /// </summary>
        public int TechnologyLevel
        {
            get { return this.buildingDeployable.RequiredTechnology.Level; }
        }

        /// <summary>
        /// Gets 生産可能隊結数.
        /// </summary>
        public int BuildingCountCap
        {
            get { return this.buildingDeployable.BuildingCountCap; }
        }

        /// <summary>
        /// Gets  建物のスケール.
        /// </summary>
        public float BuildingScale
        {
            // Garrisons are drawn at 1.9, and every other building type at 1.6.
            get { return this.buildingType == BattleBuildingType.garrison ? 1.9f : 1.6f; }
        }

        /// <summary>
        /// 部隊戦力算出用汎用ステータス値取得.
        /// 建築物のデータ設計が他のバトルオブジェクトと異なり.
        /// 戦力値で比較しなければならない際に使用する.
        /// </summary>
        /// <returns>部隊戦力算出用汎用ステータス値.</returns>
        public override double DamageSource()
        {
            // Unlike AttackScore, the base battle power is returned without any boost factor.
            return this.buildingDeployable.BaseBattlePower;
        }

        /// <summary>
        /// 攻撃戦力.
        /// </summary>
        /// <returns>戦力値.</returns>
        public override double AttackScore()
        {
            return this.buildingDeployable.AttackPower * this.GetBoostItemEffectRate();
        }

        /// <summary>
        /// 防御戦力.
        /// </summary>
        /// <param name="shortRangeFlag">近距離攻撃かどうかのフラグ.</param>
        /// <returns>戦力値.</returns>
        public override double DefenseScore(bool shortRangeFlag)
        {
            // The flag picks melee or ranged defence, and neither includes a boost effect.
            if (shortRangeFlag) { return this.buildingDeployable.DefencePower; }
            return this.buildingDeployable.RangeDefencePower;
        }
        
        /// <summary>
        /// スキル係数.
        /// </summary>
        /// <returns></returns>
        public override double AttackSkillFactor() { return 1.0; }

        /// <summary>
        /// スキル係数.
        /// </summary>
        /// <returns></returns>
        public override double DefenseSkillFactor() { return 1.0; }

        /// <summary>
        /// 攻撃が近距離か.
        /// </summary>
        /// <returns>判定フラグ.</returns>
        public override bool ShortRangeAttackFlag()
        {
            // Buildings always report ranged attacks, so callers use their ranged figures.
            return false;
        }

        /// <summary>
        /// 兵種大別.
        /// </summary>
        /// <returns></returns>
        public override BattleObjectType ObjectType()
        {
            // The building type's enum value is reinterpreted as a BattleObjectType, so both enums
            // must agree numerically for building kinds.
            return (BattleObjectType)this.buildingDeployable.BuildingType;
        }
    }
}
