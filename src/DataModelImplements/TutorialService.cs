/*
 * Builds tutorial data from master repositories reached through the global G and records
 * easy-tutorial progress. Sequence lists load the sequence masters for a tutorial id and sort them
 * by SequenceNo; battle tutorials resolve their tutorial id through a battle tutorial master
 * first. BattlePreparation writes a tutorial battle into the static BattleCondition, where
 * nullable fields of the battle tutorial master override the matching BattleSetting values and
 * armies come from deck and technology packs or from the campaign's slots. Easy-tutorial progress
 * is a bit mask of EasyTutorialType held by personDataService: the getters return null once a
 * type's bit is set, and ClearEasyTutorial sets it.
 */
using System;
using System.Collections.Generic;
using DataModel;
using DataModelImplements;
using Sisters;
using UnityEngine;

namespace DataModelImplements
{
    public class TutorialService : ITutorialService
    {
        public TutorialService()
        {
        }

        public IList<ITutorial> GetCitySequenceList()
        {
            return GetTutorialList(G.constant.CITY_TUTORIAL_ID);
        }

        public IList<ITutorial> GetGuideObjectiveSequenceList()
        {
            return GetTutorialList(G.constant.GUIDE_OBJECTIVE_TUTORIAL_ID);
        }

        public IList<ITutorial> GetBattleSequenceList(int battleTutorialId)
        {
            BattleTutorialMaster battleTutorial =
                G.tutorialMRepos.GetBattleTutorialMaster(battleTutorialId);
            // The battle tutorial id is not a sequence id itself; its master's tutorial_id selects
            // the sequence list.
            return GetTutorialList(battleTutorial.tutorial_id);
        }

        public IList<ITutorial> GetTechnologySequenceList()
        {
            return GetTutorialList(G.constant.TECHNOLOGY_TUTORIAL_ID);
        }

        public ITutorialTechnology GetTutorialTechnology(int tutorialTargetValue)
        {
            // The technology master is keyed by the player's current civilization, so the same
            // target value can yield different entries per civilization.
            int civId = G.playerCivilization.CurrentCivilization.CivilizationID;
            TutorialTechnologyMaster tutorialTechnologyMaster =
                G.tutorialMRepos.GetTutorialTechnologyMaster(civId, tutorialTargetValue);
            return new TutorialTechnology(tutorialTechnologyMaster);
        }

        public IList<ITutorial> GetTutorialList(int tutorialId)
        {
            List<ITutorial> tutorials = new List<ITutorial>();

            IEnumerable<TutorialSequenceMaster> tutorialSequences =
                G.tutorialMRepos.GetTutorialSequenceMaster(tutorialId);

            foreach (var tutorialSequence in tutorialSequences)
            {
                tutorials.Add(new Tutorial(tutorialSequence));
            }
            // The result is ordered by SequenceNo whatever order the repository yields; List.Sort
            // is not stable, so entries sharing a SequenceNo have no guaranteed order.
            tutorials.Sort((ITutorial a, ITutorial b) => a.SequenceNo.CompareTo(b.SequenceNo));
            return tutorials;
        }

        public void BattlePreparation(int battleTutorialId, BattleSetting campaingSetting)
        {
            BattleTutorialMaster battleTutorial =
                G.tutorialMRepos.GetBattleTutorialMaster(battleTutorialId);
            // Resolves the master first and then delegates, so the private overload works only
            // with an already-loaded master.
            BattlePreparation(battleTutorial, campaingSetting);
        }

        private void BattlePreparation(BattleTutorialMaster tutorial, BattleSetting campaingSetting)
        {
            // The mode flags are set before the armies and map are written into BattleCondition.
            BattleCondition.SetCampaignMode(false);
            BattleCondition.SetTutorialMode(true);

            //先攻後攻はランダム
            ActiveArmy myArmy = CreatePlayerArmy(tutorial, campaingSetting);
            BattleCondition.SetUpMyArmyData(myArmy);

            ActiveArmy enemyArmy = CreateEnemyArmy(tutorial, campaingSetting);
            BattleCondition.SetUpEnemyArmyData(enemyArmy);

            System.Random randomObject = new System.Random((int)DateTime.Now.Ticks);
            // Next(2) returns 0 or 1 and the enemy takes the other value, so the two sides always
            // get different groups. These assignments go through BattleCondition.MyArmy and
            // EnemyArmy, so they must follow the two SetUp calls.
            BattleCondition.MyArmy.GroupID = randomObject.Next(2);
            BattleCondition.EnemyArmy.GroupID = 1 - BattleCondition.MyArmy.GroupID;

            if (tutorial.battle_map_id != null)
            {
                // A map id on the tutorial replaces the campaign map; otherwise the campaign's map
                // is used unchanged.
                BattleMapMaster selectMap = G.battleMRepos.GetMap(tutorial.battle_map_id.Value);
                BattleCondition.SetSelectMap(selectMap);
            }
            else
            {
                BattleCondition.SetSelectMap(campaingSetting.Map);
            }

            BattleCondition.SetExistsFog(tutorial.fog_enable ?? campaingSetting.ExistsFog);

            BattleCondition.SetInitialBattleResource(tutorial.initial_battle_resource ?? campaingSetting.InitialBattleResource);

            if (tutorial.battle_resource_add_interval != null)
            {
                // Only the tutorial's interval goes through Permillion.ToRate and a float cast;
                // the campaign fallback is passed as it is.
                float interval = (float)Permillion.ToRate(tutorial.battle_resource_add_interval.Value);
                BattleCondition.SetBattleResourceAddInterval(interval);
            }
            else
            {
                BattleCondition.SetBattleResourceAddInterval(campaingSetting.BattleResourceAddInterval);
            }

            BattleCondition.SetTimeLimit(tutorial.time_limit_sec ?? campaingSetting.TimeLimit);
        }

        private ActiveArmy CreatePlayerArmy(BattleTutorialMaster battleTutorial, BattleSetting campaingSetting)
        {
            // Each nullable tutorial field wins over the campaign army's value, so civilization
            // and age can come from different sources.
            int civ = (battleTutorial.player_civ ?? campaingSetting.MyArmy.Civ);
            int age = (battleTutorial.player_age ?? campaingSetting.MyArmy.Age);
            // Lists are pre-sized to DECK_MEMBER_COUNT with null heroes and zero ids and counts,
            // so slots that are not filled stay empty at their index.
            var heroes = new List<IHero>(new Hero[Constants.DECK_MEMBER_COUNT]);
            var soldierIds = new List<int>(new int[Constants.DECK_MEMBER_COUNT]);
            var soldierNums = new List<int>(new int[Constants.DECK_MEMBER_COUNT]);

            if (battleTutorial.player_deck_id != null)
            {
                // The out parameters replace all three lists with new ones built from the deck
                // pack, discarding the pre-sized ones.
                GetDeckPack(battleTutorial.player_deck_id.Value, civ, age, out heroes, out soldierIds, out soldierNums);
            }
            else
            {
                // 戦隊
                for (int i = 0; i < Constants.DECK_MEMBER_COUNT; i++)
                {
                    ActiveArmy.Slot slot = campaingSetting.MyArmy[i];
                    // Invalid slots keep the null hero and zero soldier values at their index.
                    if (!slot.isValid)
                    {
                        continue;
                    }

                    // The first argument is the 1-based slot position, so slot 0 gives 1; the
                    // hero's civilization and age are set to the values chosen above, not the
                    // campaign hero's own.
                    heroes[i] = new Hero(i + 1,
                                         slot.hero.levelMaster.hero_m_id,
                                         slot.hero.Level,
                                         slot.hero.Exp,
                                         slot.hero.LevelCapUpCount,
                                         slot.hero.CreatedAt,
                                         civ, age);
                    soldierIds[i] = slot.s_battle_soldier_m_id;
                    soldierNums[i] = slot.s_num;
                }
            }

            // 技術
            IList<int> techIds;
            if (battleTutorial.player_technology_pack_id != null)
            {
                techIds = this.GetTechnologyPack((int)battleTutorial.player_technology_pack_id);
            }
            else
            {
                techIds = campaingSetting.MyArmy.Techs;
            }

            // The same constructor call is used for the enemy side, so the two armies differ only
            // in the values passed in.
            ActiveArmy myArmy = new ActiveArmy(0, 0, civ, age, techIds, heroes, soldierIds, soldierNums, null, 0, string.Empty);

            if (battleTutorial.player_garrison_hp != null)
            {
                // The garrison HP override exists only on the tutorial master and has no campaign
                // fallback; when it is null the garrison is left as constructed.
                myArmy.GarrisonBuilding.OverrideHp = battleTutorial.player_garrison_hp.Value;
            }

            return myArmy;
        }

        private ActiveArmy CreateEnemyArmy(BattleTutorialMaster battleTutorial, BattleSetting campaingSetting)
        {
            // Mirrors CreatePlayerArmy, reading the enemy_* fields of the tutorial and
            // campaignSetting.EnemyArmy instead.
            int civ = (battleTutorial.enemy_civ ?? campaingSetting.EnemyArmy.Civ);
            int age = (battleTutorial.enemy_age ?? campaingSetting.EnemyArmy.Age);
            var heroes = new List<IHero>(new Hero[Constants.DECK_MEMBER_COUNT]);
            var soldierIds = new List<int>(new int[Constants.DECK_MEMBER_COUNT]);
            var soldierNums = new List<int>(new int[Constants.DECK_MEMBER_COUNT]);

            if (battleTutorial.enemy_deck_id != null)
            {
                GetDeckPack(battleTutorial.enemy_deck_id.Value, civ, age, out heroes, out soldierIds, out soldierNums);
            }
            else
            {
                // 戦隊
                for (int i = 0; i < Constants.DECK_MEMBER_COUNT; i++)
                {
                    ActiveArmy.Slot slot = campaingSetting.EnemyArmy[i];
                    if (!slot.isValid)
                    {
                        continue;
                    }

                    // Hero ids are again the 1-based slot number.
                    heroes[i] = new Hero(i + 1,
                                         slot.hero.levelMaster.hero_m_id,
                                         slot.hero.Level,
                                         slot.hero.Exp,
                                         slot.hero.LevelCapUpCount,
                                         slot.hero.CreatedAt,
                                         civ, age);
                    soldierIds[i] = slot.s_battle_soldier_m_id;
                    soldierNums[i] = slot.s_num;
                }
            }

            // 技術
            IList<int> techIds;
            if (battleTutorial.enemy_technology_pack_id != null)
            {
                techIds = this.GetTechnologyPack((int)battleTutorial.enemy_technology_pack_id);
            }
            else
            {
                techIds = campaingSetting.EnemyArmy.Techs;
            }

            ActiveArmy enemyArmy = new ActiveArmy(0, 0, civ, age, techIds, heroes, soldierIds, soldierNums, null, 0, string.Empty);

            if (battleTutorial.enemy_garrison_hp != null)
            {
                // Applied only when the tutorial sets an enemy garrison HP; otherwise the
                // constructed value stays.
                enemyArmy.GarrisonBuilding.OverrideHp = battleTutorial.enemy_garrison_hp.Value;
            }

            return enemyArmy;
        }

        /// <summary>
        /// 戦隊マスター格納処理
        /// </summary>
        /// <param name="deckPackId">戦隊パック ID</param>
        /// <param name="civ">帝国</param>
        /// <param name="age">時代</param>
        /// <param name="heroes">ヒーローリスト</param>
        /// <param name="soldierIds">兵士リスト</param>
        /// <param name="soldierNums">兵士数リスト</param>
        private void GetDeckPack(int deckPackId, int civ, int age, out List<IHero> heroes,
                                 out List<int> soldierIds, out List<int> soldierNums)
        {
            // New lists are allocated here because out parameters must be assigned, so callers'
            // pre-sized lists are never filled by this method.
            heroes = new List<IHero>(new Hero[DataModel.Constants.DECK_MEMBER_COUNT]);
            soldierIds = new List<int>(new int[DataModel.Constants.DECK_MEMBER_COUNT]);
            soldierNums = new List<int>(new int[DataModel.Constants.DECK_MEMBER_COUNT]);

            IEnumerable<DeckPackMaster> deckPackMasters= G.unitMRepos.GetDeckPackMaster(deckPackId);
            foreach (var d in deckPackMasters)
            {
                int order_id = d.order_id;
                // Entries with an order_id outside 0 to DECK_MEMBER_COUNT - 1 are skipped rather
                // than extending the lists.
                if (order_id < 0 || order_id >= DataModel.Constants.DECK_MEMBER_COUNT)
                {
                    continue;
                }
                // Pack heroes start with zero experience, level-cap count and creation time. If
                // two entries share an order_id, the later one overwrites the earlier one, and an
                // empty pack leaves every slot empty.
                heroes[order_id] = new Hero(order_id + 1, d.hero_m_id, d.hero_level, 0, 0, 0, civ, age);
                soldierIds[order_id] = d.soldier_id;
                soldierNums[order_id] = d.soldier_quantity;
            }
        }

        /// <summary>
        /// 技術マスター格納処理
        /// </summary>
        private IList<int> GetTechnologyPack(int techPackId)
        {
            List<int> tech = new List<int>();

            IEnumerable<TechnologyPackMaster> technologyPackMasters = G.technologyMRepos.GetTechnologyPackMaster(techPackId);
            foreach (TechnologyPackMaster t in technologyPackMasters)
            {
                // Technology ids are kept in the order the repository yields them, and duplicates
                // are kept.
                tech.Add(t.technology_m_id);
            }
            return tech;
        }

        /// <summary>
        /// 秘宝チュートリアル未完了
        /// </summary>
        public bool IsNotClearSecretBox
        {
            // A non-null list means the tutorial is still to be shown; null covers both "already
            // cleared" and "main tutorial not yet cleared".
            get { return (GetEasyTutorialList(EasyTutorialType.GACHA) != null); }
        }

        /// <summary>
        /// エンチャントチュートリアル未完了
        /// </summary>
        public bool IsNotClearEnchant
        {
            get { return (GetEasyTutorialList(EasyTutorialType.ENCHANT) != null); }
        }

        /// <summary>
        /// 技術チュートリアル未完了
        /// </summary>
        public bool IsNotClearTechnology
        {
            get { return (GetEasyTutorialList(EasyTutorialType.TECHNOLOGY) != null); }
        }

        /// <summary>
        /// 目標チュートリアル未完了
        /// </summary>
        public bool IsNotClearObjective
        {
            get { return (GetEasyTutorialList(EasyTutorialType.OBJECTIVE) != null); }
        }

        /// <summary>
        /// 派遣隊チュートリアル未完了
        /// </summary>
        public bool IsNotClearDeck
        {
            get { return (GetEasyTutorialList(EasyTutorialType.DECK) != null); }
        }

        /// <summary>
        /// ワールドマップチュートリアル未完了
        /// </summary>
        public bool IsNotClearWorldMap
        {
            get { return (GetEasyTutorialList(EasyTutorialType.WORLD_MAP) != null); }
        }

        /// <summary>
        /// 戦闘チュートリアル未完了
        /// </summary>
        public bool IsNotClearBattle
        {
            // The battle tutorial counts as not cleared only when asynchronous battle is also
            // available, unlike the other types here.
            get { return (GetEasyTutorialList(EasyTutorialType.BATTLE) != null) && G.battleSrvc.CanAsyncBattle; }
        }

        /// <summary>
        /// ランキングチュートリアル未完了
        /// </summary>
        public bool IsNotClearRanking
        {
            get { return (GetEasyTutorialList(EasyTutorialType.RANKING) != null); }
        }

        /// <summary>
        /// アリーナチュートリアル未完了
        /// </summary>
        public bool IsNotClearArena
        {
            get { return (GetEasyTutorialList(EasyTutorialType.ARENA) != null); }
        }

        /// <summary>
        /// 簡易チュートリアル用 EasyTutorialList を取得する。
        /// (チュートリアルを行っていない場合や、完了している場合は null を返す)
        /// チュートリアル完了条件：
        /// 　・キングダムナビチュートリアルをクリアしている
        /// </summary>
        /// <param name="type">簡易チュートリアルの種類</param>
        /// <returns>簡易チュートリアル用List</returns>
        public IList<IEasyTutorial> GetEasyTutorialList(EasyTutorialType type)
        {
            // キングダムナビチュートリアルが未クリアの場合は簡易チュートリアルを表示しない
            if (!G.playerService.IsTutorialClear)
            {
                // Until the main tutorial is cleared, every type returns null, so all the
                // IsNotClear properties read false.
                return null;
            }

            // 各種類の簡易チュートリアルをクリア済みの場合は簡易チュートリアルを表示しない
            long progress = G.personDataService.EasyTutorialProgress ?? 0;
            // A missing progress value is treated as 0, meaning no easy tutorial has been cleared.
            EasyTutorialType currentProgress = (EasyTutorialType)progress;
            // With a type that has several bits, all of them must be set for this to count as
            // cleared.
            if ((currentProgress & type) == type)
            {
                return null;
            }

            // カテゴリーマスターを検索するためのフラグ変数
            EasyTutorialCategory flagId = (EasyTutorialCategory)((int)Math.Log((int)type, 2));

            // カテゴリーごとの簡易チュートリアル案内マスターを取得
            List<IEasyTutorial> easyTutorialList = new List<IEasyTutorial>();
            IEnumerable<EasyTutorialMaster> easyTutorials = G.tutorialMRepos.GetEasyTutorialMaster(flagId);
            foreach (var easyTutorialMaster in easyTutorials)
            {
                easyTutorialList.Add(new EasyTutorial(
                        easyTutorialMaster.page_number,
                        easyTutorialMaster.asset_bundle,
                        easyTutorialMaster.graphic,
                        easyTutorialMaster.Description
                    ));
            }

            // A type with no guide pages is treated like a cleared one and also returns null.
            if (easyTutorialList.Count == 0)
            {
                return null;
            }

            return easyTutorialList;
        }

        /// <summary>
        /// イベント専用 EasyTutorialList を取得する。
        /// (チュートリアルを行っていない場合や、完了している場合は null を返す)
        /// チュートリアル完了条件：
        /// 　・キングダムナビチュートリアルをクリアしている
        /// 　・支配拠点コンテンツのチュートリアルを行っている
        /// </summary>
        /// <param name="eventId">インアプEvent ID</param>
        /// <returns>イベント簡易チュートリアル用List</returns>
        public IList<IEasyTutorial> GetEventEasyTutorialList(int eventId)
        {
            // Passing None leaves the append text empty, so descriptions are used without
            // formatting.
            return GetEventEasyTutorialList(eventId, ResourceNotConsumeEventType.None);
        }

        /// <summary>
        /// イベント専用 EasyTutorialList を取得する。
        /// (チュートリアルを行っていない場合や、完了している場合は null を返す)
        /// チュートリアル完了条件：
        /// 　・キングダムナビチュートリアルをクリアしている
        /// 　・支配拠点コンテンツのチュートリアルを行っている
        /// </summary>
        /// <param name="eventId">インアプEvent ID</param>
        /// <param name="resourceNotConsumeEventType">リソース消費なし報酬の発生対象</param>
        /// <returns>イベント簡易チュートリアル用List</returns>
        public IList<IEasyTutorial> GetEventEasyTutorialList(int eventId, ResourceNotConsumeEventType resourceNotConsumeEventType)
        {
            // 支配拠点の判定
            bool dominanceTutorial = false;
            DominanceService ds = G.dominanceService;
            if (ds.Dominance != null && ds.DominanceData != null)
            {
                // The dominance condition needs both the dominance and its data to be loaded, the
                // tutorial not yet read, joining allowed and the content open.
                dominanceTutorial = (!ds.DominanceData.IsReadTutorial && ds.CanJoinDominance && ds.IsOpen);
            }

            // リソース消費なしイベントの判定
            bool noConsumeEvent = false;
            // Any current resource-not-consumed event counts, whatever side it applies to; the
            // argument passed here is false.
            if (G.battleSrvc.GetResourceNotConsumeEvent(false) != null)
            {
                noConsumeEvent = true;
            }

            // The main tutorial must be cleared, and then either condition is enough; if neither
            // holds, the event has no easy tutorial.
            if (!G.playerService.IsTutorialClear || (!dominanceTutorial && !noConsumeEvent))
            {
                return null;
            }

            // 本文に入れる追記の初期化
            string append = string.Empty;

            // Enum values without a case leave append empty, which behaves like None.
            switch (resourceNotConsumeEventType)
            {
            // 行軍コストイベントがない場合は何もしない
            case ResourceNotConsumeEventType.None:
                break;
            // キャンペーン行軍に対する行軍コストイベント
            case ResourceNotConsumeEventType.Campaign:
                // キャンペーン
                append = Localizer.Translate("UI_EVENT_WIN_NO_CONSUME_CAMPAIGN");
                break;
            // 非同期戦に対する行軍コストイベント
            case ResourceNotConsumeEventType.Async:
                // 非同期戦
                append = Localizer.Translate("UI_EVENT_WIN_NO_CONSUME_ASYNCH_BATTLE");
                break;
            // 同期戦に対する行軍コストイベント
            case ResourceNotConsumeEventType.Sync:
                // 同期戦
                append = Localizer.Translate("UI_EVENT_WIN_NO_CONSUME_ARENA");
                break;
            // 全体に対する行軍コストイベント
            case ResourceNotConsumeEventType.All:
                // 全体
                append = Localizer.Translate("UI_EVENT_WIN_NO_CONSUME_ALL_BATTLE");
                break;
            }

            List<IEasyTutorial> easyTutorialList = new List<IEasyTutorial>();
            IEnumerable<EventEasyTutorialMaster> easyTutorials = G.tutorialMRepos.GetEventEasyTutorialMaster(eventId);
            foreach (var easyTutorialMaster in easyTutorials)
            {
                easyTutorialList.Add(new EventEasyTutorial(
                        easyTutorialMaster.page_number,
                        easyTutorialMaster.asset_bundle,
                        easyTutorialMaster.graphic,
                        easyTutorialMaster.title,
                        append == string.Empty ? easyTutorialMaster.Description : string.Format(easyTutorialMaster.Description, append)
                    ));
            }

            // As in GetEasyTutorialList, an event with no guide pages returns null.
            if (easyTutorialList.Count == 0)
            {
                return null;
            }

            return easyTutorialList;
        }

        /// <summary>
        /// 簡易チュートリアルのクリアフラグを立てる
        /// </summary>
        /// <param name="type">簡易チュートリアル種別</param>
        public void ClearEasyTutorial(EasyTutorialType type)
        {
            // Progress is read fresh on each call, and a null value starts from an empty mask.
            long progress = G.personDataService.EasyTutorialProgress ?? 0;
            EasyTutorialType newProgress = (EasyTutorialType)progress;

            // 簡易チュートリアルの状態に変更がなければ何もしない
            if ((newProgress & type) == type)
            {
                // Returns without writing when every bit of type is already set, so repeated calls
                // do not touch personDataService.
                return;
            }

            // 簡易チュートリアルの状態にビットの論理和でフラグを追加する
            newProgress |= type;
            // For example, progress 5 with type 2 becomes 7 and is written back, while type 4 on
            // progress 5 returns early above.
            G.personDataService.EasyTutorialProgress = (long)newProgress;
        }
    }
}
