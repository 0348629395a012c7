/*
 * Log manager shared by synchronous and async battles. Set turns an event type plus positional
 * arguments into the matching Logger call. Backup and Send both first write the battle's starting
 * conditions, army decks and summary. Send then takes the packed data from Logger.Clear and hands
 * it to the log service. All logging is skipped during the tutorial.
 */
using UnityEngine;
using System.Collections.Generic;

using DataModel;
using Daughters;
using Sisters;

namespace Battle.Log
{
    [AddComponentMenu("")]
    public class BattleCommonLogManager : BaseLogManager
    {
        /// <summary>
        /// Async is the default category; SyncLogManager overrides it.
        /// </summary>
        protected override MiroNia.Common.Logger.BackupCategory logBackupCategory
        {
            get
            {
                return MiroNia.Common.Logger.BackupCategory.AsyncBattle;
            }
        }

        /// <summary>
        /// Arguments are unboxed by position, so each must be boxed as exactly the cast type. A
        /// boxed int passed where a float is cast throws InvalidCastException. Event types with no
        /// case are ignored.
        /// </summary>
        public override void Set(MiroNia.Common.Logger.LogType type, params object[] args)
        {
			if ( DataModel.BattleCondition.IsTutorial ) return;

            switch (type)
            {
                case MiroNia.Common.Logger.LogType.HeroSortie:
                    MiroNia.Common.Logger.AddHeroSortieLog(
                        ( float )args[0],
                        ( int )args[1],
                        ( int )args[2],
                        ( int )args[3]
                    );
                    break;
                case MiroNia.Common.Logger.LogType.WeaponSortie:
                    MiroNia.Common.Logger.AddWeaponSortieLog(
                        ( float )args[0],
                        ( int )args[1],
                        ( int )args[2], 
                        ( int )args[3]
                    );
                    break;
                case MiroNia.Common.Logger.LogType.BuildBuilding:
                    MiroNia.Common.Logger.AddBuildBuildingLog(
                        ( float )args[0],
                        ( int )args[1],
                        ( int )args[2],
                        ( int )args[3],
                        ( int )args[4],
                        ( int )args[5]
                    );
                    break;
                case MiroNia.Common.Logger.LogType.UseSkill:
                    MiroNia.Common.Logger.AddUseSkillLog(
                        ( float )args[0],
                        ( int )args[1],
                        ( int )args[2]
                    );
                    break;
                case MiroNia.Common.Logger.LogType.GarrisonDamage:
                    // args[3] must be a BattleBasicModel, since its ModelKey is read without a
                    // null check. Its target info supplies the object type and id, and the key's
                    // hash identifies the instance.
                    var battleModel = args[ 3 ] as BattleModel.BattleBasicModel;
                    var temp = MiroNia.Common.Logger.GetBattleLogTargetInfo( battleModel );
                    MiroNia.Common.Logger.AddGarrisonDamage(
                        ( float )args[ 0 ],
                        ( int )args[ 1 ],
                        ( int )args[ 2 ],
                        temp.A,
                        temp.B,
                        battleModel.ModelKey.GetHashCode()
                    );
                    break;
                case MiroNia.Common.Logger.LogType.ConsumeResource:
                    // When args[4] is true, the resource was spent on a hero skill. Otherwise the
                    // object type comes from the model in args[3].
                    var logType = MiroNia.Common.Logger.BattleObjectType.None;
                    if ( ( bool )args[ 4 ] )
                    {
                        logType = MiroNia.Common.Logger.BattleObjectType.HeroSkill;
                    }
                    else
                    {
                        var model = args[ 3 ] as BattleModel.BattleBasicModel;
                        logType = MiroNia.Common.Logger.GetBattleLogTargetInfo( model ).A;
                    }
                    MiroNia.Common.Logger.AddConsumeResource(
                        ( int )args[ 0 ],
                        ( int )args[ 1 ],
                        ( int )args[ 2 ],
                        logType
                    );
                    break;
                case MiroNia.Common.Logger.LogType.HarvestBrAdded:
                    MiroNia.Common.Logger.AddHarvestBrAdded(
                        ( int )args[0],
                        ( int )args[1],
                        ( int )args[2],
                        ( int )args[3],
                        ( int )args[4],
                        ( int )args[5]
                    );
                    break;
                case MiroNia.Common.Logger.LogType.SkillBrAdded:
                    MiroNia.Common.Logger.AddSkillBrAdded(
                        ( int )args[0],
                        ( int )args[1],
                        ( int )args[2],
                        ( int )args[3],
                        ( int )args[4]
                    );
                    break;
                case MiroNia.Common.Logger.LogType.DepletionResourceLand:
                    MiroNia.Common.Logger.AddDepletionResourceLand(
                        ( int )args[0],
                        ( int )args[1],
                        ( int )args[2],
                        ( int )args[3]
                    );
                    break;
                case MiroNia.Common.Logger.LogType.ChangeResourceLand:
                    MiroNia.Common.Logger.AddChangeResourceLand(
                        ( int )args[0],
                        ( int )args[1],
                        ( int )args[2],
                        ( int )args[3],
                        ( int )args[4],
                        ( int )args[5]
                    );
                    break;
                case MiroNia.Common.Logger.LogType.PopResourceLand:
                    MiroNia.Common.Logger.AddPopResourceLand(
                        ( int )args[0],
                        ( int )args[1]
                    );
                    break;
                case MiroNia.Common.Logger.LogType.InitResourceLand:
                    // Unlike the other cases, the resource-land setup arrives as a single list of
                    // int arrays.
                    MiroNia.Common.Logger.AddInitResourceLand(
                        ( List<int[]> )args[ 0 ]
                    );
                    break;
            }
        }

        /// <summary>
        /// Backup only writes conditions into Logger. Persisting them is left to subclasses after
        /// they call this.
        /// </summary>
        public override void Backup()
        {
            WriteBattleCondition();
        }

        public override void Send()
        {
            // Conditions are written before Clear so they are part of the packed data. The false
            // flag marks a live send rather than a backup.
            WriteBattleCondition();
            var packed = MiroNia.Common.Logger.Clear();
            Model.Instance.D.LogService.SendBattleLog(
                packed,
                BattleCondition.GetBattleType(),
                BattleCondition.BattleID,
                false
            );
        }

        // いわゆる初期条件です。
        private void WriteBattleCondition()
        {
			if ( DataModel.BattleCondition.IsTutorial ) return;

            // アーミー情報
            WriteArmyInfo(BattleCondition.MyArmy);
            WriteArmyInfo(BattleCondition.EnemyArmy);

            // 255 is the value recorded when no BattleMainModel exists.
            int player_select_garrison_id = byte.MaxValue;
            int enemy_select_garrison_id = byte.MaxValue;
            if (BattleModel.BattleMainModel.Instance != null)
            {
                player_select_garrison_id = BattleModel.BattleMainModel.Instance.PlayerGarrisonSelectIndex;
                enemy_select_garrison_id = BattleModel.BattleMainModel.Instance.EnemyGarrisonSelectIndex;
            }

			// The starting resource is the initial value, plus the boost item in async battles
			// only, plus the army's start bonus, capped at the limit. For example, 100 + 50 + 20 =
			// 170 with a limit of 150 is logged as 150.
			var brStart = BattleCondition.InitialBattleResource;
			if ( !BattleCondition.IsSync && BattleCondition.BrBoostItem != null )
			{
				brStart += BattleCondition.BrBoostItem.EffectValue;
			}
			brStart += BattleCondition.MyArmy.StartBRAddValue;
			brStart = System.Math.Min(brStart, Model.Instance.D.Constant.BATTLE_RESOURCE_GET_LIMIT);

            // 対戦要素
            MiroNia.Common.Logger.AddBattleConditionLog(
                BattleCondition.GetBattleType(),
                BattleCondition.BattleID,
                BattleCondition.SelectedMap.id,
                BattleCondition.EnemyPlayerAIId,
                BattleCondition.EnemyPlayerAIRandomId,
                brStart,
                player_select_garrison_id,
                enemy_select_garrison_id
            );

            // バトル時間
            var battle_time = BattleModel.BattleTimer.elapsedTime;
            // Elapsed time is capped at the time limit, so a battle that runs past the limit is
            // logged as exactly the limit.
            if (battle_time > BattleModel.BattleTimer.timeLimit)
            {
                battle_time = BattleModel.BattleTimer.timeLimit;
            }
            MiroNia.Common.Logger.AddBattleSummary(
                battle_time,
                BattleUIController.Instance.AutoButtonClickCount
            );
        }

        /// <summary>
        /// Writes one army's deck: hero ids and soldier skins for the first five slots, weapon ids,
        /// buildable building ids and levels, and garrison HP.
        /// </summary>
        private void WriteArmyInfo(DataModel.ActiveArmy army)
        {
            var cut_id_list = new int[army.Length];
            var cut_skin_list = new int[army.Length];
            for (int i = 0; i < army.Length; ++i)
            {
                // Invalid slots are written as 0 so each position keeps its place in the log.
                if (i < army.Length && army[i].isValid)
                {
                    cut_id_list[i] = army[i].hero_m_id;
                    cut_skin_list[i] = army[i].s_battle_soldier_m_id;
                }
                else
                {
                    cut_id_list[i] = 0;
                    cut_skin_list[i] = 0;
                }
            }

            var wp_list = new int[army.WeaponDeck.ValidSlots.Count];
            for (int i = 0; i < army.WeaponDeck.ValidSlots.Count; ++i)
            {
                wp_list[i] = army.WeaponDeck.ValidSlots[i].Model.BattleWeaponSiegeMId;
            }

            var building_m_id_list = new int[army.BuildingDeck.BuildableSlots.Count];
            var building_level_list = new int[army.BuildingDeck.BuildableSlots.Count];
            for (int i = 0; i < army.BuildingDeck.BuildableSlots.Count; ++i)
            {
                var building_model = army.BuildingDeck.BuildableSlots[i].Model;
                building_m_id_list[i] = building_model.BattleBuildingMId;
                building_level_list[i] = building_model.Level;
            }

            MiroNia.Common.Logger.AddDeckInfoLog(
                army.GroupID,
                army.PersonId,
                army.Civ,
                army.Age,
                cut_id_list[0],
                cut_id_list[1],
                cut_id_list[2],
                cut_id_list[3],
                cut_id_list[4],
                cut_skin_list[0],
                cut_skin_list[1],
                cut_skin_list[2],
                cut_skin_list[3],
                cut_skin_list[4],
                wp_list.Length,
                wp_list,
                building_m_id_list.Length,
                building_m_id_list,
                building_level_list,
                ( int )army.GarrisonBuilding.Hp
            );
        }
    }
}
