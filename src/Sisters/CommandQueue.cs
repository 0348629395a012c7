/*
 * Records player actions as numbered commands to be synchronized with the server, and restores
 * them from a backup. Each public action method packs its arguments into a result object and hands
 * it to Add, which assigns the next ID after LastId, timestamps the command, serializes the result
 * and appends it. PopAll drains the queue into dictionaries, and Clear empties it and deletes the
 * stored keys. AddPersonData merges person data changes into a single pending command. SetCommands
 * reloads a backup only if its IDs continue directly from LastId.
 */
using System.Collections.Generic;
using Sisters;

namespace Sisters
{
    public class CommandQueue
    {
        /// <summary>
        /// lastId seeds the counter, so the first command added gets lastId + 1; for example,
        /// lastId 40 yields IDs 41, 42 and so on. The queue starts empty with no pending tutorial
        /// command.
        /// </summary>
        public CommandQueue(long lastId)
        {
            data = new List<InteriorCommand>();
            LastId = lastId;
            SynchronizeCount = 0;
            HaveUpdateTutorialCommand = false;
        }

        /// <summary>
        /// Like every action method below, this only wraps its arguments in the matching result
        /// type and passes it to Add with the command code; the debug flag is passed through to the
        /// command unchanged.
        /// </summary>
        public void BuildingCancelBuild(int building_id, ResourceSet added_resource, bool debug = false)
        {
            Add(CommandCode.building_cancel_build, new BuildingCancelBuildResult(building_id, added_resource), debug);
        }

        public void BuildingCancelRaiseLevel(int building_id, ResourceSet added_resource, bool debug = false)
        {
            Add(CommandCode.building_cancel_raise_level, new BuildingCancelRaiseLevelResult(building_id, added_resource), debug);
        }

        public void BuildingCancelRemove(int building_id, bool debug = false)
        {
            Add(CommandCode.building_cancel_remove, new BuildingCancelRemoveResult(building_id), debug);
        }

        public void BuildingHarvest(int building_id, long harvest_remaining_time, ResourceSet added_resource, bool debug = false)
        {
            Add(CommandCode.building_harvest, new BuildingHarvestResult(building_id, harvest_remaining_time, added_resource), debug);
        }

        public void BuildingMove(int building_id, int x, int y, bool debug = false)
        {
            Add(CommandCode.building_move, new BuildingMoveResult(building_id, x, y), debug);
        }

        public void BuildingRaiseLevelMoney(int building_id, long raise_level_time, int used_money, bool debug = false)
        {
            Add(CommandCode.building_raise_level_money, new BuildingRaiseLevelMoneyResult(building_id, raise_level_time, used_money), debug);
        }

        public void BuildingRaiseLevel(int building_id, long raise_level_time, ResourceSet added_resource, ResourceSet used_resource, bool debug = false)
        {
            Add(CommandCode.building_raise_level, new BuildingRaiseLevelResult(building_id, raise_level_time, added_resource, used_resource), debug);
        }

        public void BuildingReceiveCivilizationExp(int building_id, int added_civ_exp, bool is_level_up, int after_level, int civilization_m_id, bool debug = false)
        {
            Add(CommandCode.building_receive_civilization_exp, new BuildingReceiveCivilizationExp(building_id, added_civ_exp, is_level_up, after_level, civilization_m_id), debug);
        }

        public void BuildingRemove(int building_id, long remove_time, ResourceSet added_resource, bool debug = false)
        {
            Add(CommandCode.building_remove, new BuildingRemoveResult(building_id, remove_time, added_resource), debug);
        }

        public void BuildingShortenTimeBuild(int building_id, long shorten_time, int used_money, bool debug = false)
        {
            Add(CommandCode.building_shorten_time_build, new BuildingShortenTimeBuildResult(building_id, shorten_time, used_money), debug);
        }

        public void BuildingShortenTimeRaiseLevel(int building_id, long shorten_time, int used_money, bool debug = false)
        {
            Add(CommandCode.building_shorten_time_raise_level, new BuildingShortenTimeRaiseLevelResult(building_id, shorten_time, used_money), debug);
        }

        public void BuildingShortenTimeRemove(int building_id, long shorten_time, int used_money, bool debug = false)
        {
            Add(CommandCode.building_shorten_time_remove, new BuildingShortenTimeRemoveResult(building_id, shorten_time, used_money), debug);
        }

        public void BuyResource(int used_money, ResourceSet added_resource, bool debug = false)
        {
            Add(CommandCode.buy_resource, new BuyResourceResult(used_money, added_resource), debug);
        }

        public void ChangeBuildingExterior(int building_id, int civilization_m_id, ResourceSet used_resource, bool debug = false)
        {
            Add(CommandCode.change_building_exterior, new ChangeBuildingExteriorResult(building_id, civilization_m_id, used_resource), debug);
        }

        public void ChangeCivilizationCharged(int civilization_id, int used_money, bool debug = false)
        {
            Add(CommandCode.change_civilization_charged, new ChangeCivilizationChargedResult(civilization_id, used_money), debug);
        }

        public void ChangeCivilization(int civilization_id, bool debug = false)
        {
            Add(CommandCode.change_civilization, new ChangeCivilizationResult(civilization_id), debug);
        }

        public void ChargeSoldiers(List<PersonSoldier> added_soldiers_list, int used_money, bool debug = false)
        {
            Add(CommandCode.charge_soldiers, new ChargeSoldiersResult(added_soldiers_list, used_money), debug);
        }

        public void CityBuildItem(int building_m_id, int x, int y, bool debug = false)
        {
            Add(CommandCode.city_build_item, new CityBuildItemResult(building_m_id, x, y), debug);
        }

        public void CityBuildMoney(int building_m_id, int x, int y, long build_time, int used_money, bool debug = false)
        {
            Add(CommandCode.city_build_money, new CityBuildMoneyResult(building_m_id, x, y, build_time, used_money), debug);
        }

        public void CityBuild(int building_m_id, long build_time, int x, int y, ResourceSet used_resource, bool debug = false)
        {
            Add(CommandCode.city_build, new CityBuildResult(building_m_id, build_time, x, y, used_resource), debug);
        }

        public void CivilizationIncreaseAge(int civilization_id, long increase_age_time, ResourceSet used_resource, bool debug = false)
        {
            Add(CommandCode.civilization_increase_age, new CivilizationIncreaseAgeResult(civilization_id, increase_age_time, used_resource), debug);
        }

        public void CivilizationShortenTime(int civilization_id, long shorten_time, int used_money, bool debug = false)
        {
            Add(CommandCode.civilization_shorten_time, new CivilizationShortenTimeResult(civilization_id, shorten_time, used_money), debug);
        }

        public void DebugAddCivilizationPoint(int added_civilization_point, bool debug = false)
        {
            Add(CommandCode.debug_add_civilization_point, new DebugAddCivilizationPointResult(added_civilization_point), debug);
        }

        public void DebugAddMoney(int added_money, bool debug = false)
        {
            Add(CommandCode.debug_add_money, new DebugAddMoneyResult(added_money), debug);
        }

        public void DebugAddProofPoint(int added_proof_point, bool debug = false)
        {
            Add(CommandCode.debug_add_proof_point, new DebugAddProofPointResult(added_proof_point), debug);
        }

        public void DebugAddResourceBonus(PersonResourceBonus resource_bonus, bool debug = false)
        {
            Add(CommandCode.debug_add_resource_bonus, new DebugAddResourceBonusResult(resource_bonus), debug);
        }

        public void DebugAddSocialPoint(int added_social_point, bool debug = false)
        {
            Add(CommandCode.debug_add_social_point, new DebugAddSocialPointResult(added_social_point), debug);
        }

        public void DebugSetCivilizationExp(int civilization_id, int civilization_exp, bool debug = false)
        {
            Add(CommandCode.debug_set_civilization_exp, new DebugSetCivilizationExpResult(civilization_id, civilization_exp), debug);
        }

        public void DebugSetCivilizationLevel(int civilization_id, int civilization_level, bool debug = false)
        {
            Add(CommandCode.debug_set_civilization_level, new DebugSetCivilizationLevelResult(civilization_id, civilization_level), debug);
        }

        public void DestroyExpandObject(int building_id, int used_money, int gold, bool debug = false)
        {
            Add(CommandCode.destroy_expand_object, new DestroyExpandObject(building_id, used_money, gold), debug);
        }

        /// <summary>
        /// Always appends a new person_data command. AddPersonData instead merges into one that is
        /// already queued and falls back to this only when none exists.
        /// </summary>
        public void PersonData(Dictionary<string, object> changed_dict, List<string> removed_keys, bool debug = false)
        {
            Add(CommandCode.person_data, new PersonDataResult(changed_dict, removed_keys), debug);
        }

        public void ProduceSoldierShortenTime(int used_money, int building_id, long shorten_time, int soldier_m_id, bool debug = false)
        {
            Add(CommandCode.produce_soldier_shorten_time, new ProduceSoldierShortenTimeResult(used_money, building_id, shorten_time, soldier_m_id), debug);
        }

        public void ProduceSoldierStartTraining(int building_id, int soldier_m_id, int period, long ready_time, int added_soldier, ResourceSet cost, bool debug = false)
        {
            Add(CommandCode.produce_soldier_start_training, new ProduceSoldierStartTrainingResult(building_id, soldier_m_id, period, ready_time, added_soldier, cost), debug);
        }

        public void ProduceSoldierStopTraining(int building_id, int soldier_m_id, int removed_soldier, ResourceSet added_resource, bool debug = false)
        {
            Add(CommandCode.produce_soldier_stop_training, new ProduceSoldierStopTrainingResult(building_id, soldier_m_id, removed_soldier, added_resource), debug);
        }

        public void ProduceSoldierTrainingCounter(int building_id, int soldier_m_id, int added_number, List<long> training_at, bool debug = false)
        {
            Add(CommandCode.produce_soldier_training_counter, new ProduceSoldierTrainingCounter(building_id, soldier_m_id, added_number, training_at), debug);
        }

        public void ReduceSoldiers(int soldier_m_id, int removed_soldier, bool debug = false)
        {
            Add(CommandCode.reduce_soldiers, new ReduceSoldiersResult(soldier_m_id, removed_soldier), debug);
        }

        public void ResetTechnology(GameElementType used_element_type, int used_money, bool debug = false)
        {
            Add(CommandCode.reset_technology, new ResetTechnologyResult(used_element_type, used_money), debug);
        }

        public void TradeResource(ResourceType giving_type, int giving_amount, ResourceType taking_type, bool debug = false)
        {
            Add(CommandCode.trade_resource, new TradeResourceResult(giving_type, giving_amount, taking_type), debug);
        }

        public void UnlockTechnology(int technology_m_id, int used_civilization_point, CityProductivityChange city_change, bool debug = false)
        {
            Add(CommandCode.unlock_technology, new UnlockTechnologyResult(technology_m_id, used_civilization_point, city_change), debug);
        }

        /// <summary>
        /// Queuing this command makes Add set HaveUpdateTutorialCommand, which stops all backups
        /// until PopAll or Clear resets the flag.
        /// </summary>
        public void UpdateTutorialProgress(TutorialProgress tutorial_progress, bool debug = false)
        {
            Add(CommandCode.update_tutorial_progress, new UpdateTutorialProgress(tutorial_progress), debug);
        }

        public void UserReviewNotice(bool reviewed, bool debug = false)
        {
            Add(CommandCode.user_review_notice, new UserReviewNotice(reviewed), debug);
        }

        /// <summary>
        /// 直近に登録したコマンドのID
        /// </summary>
        public long LastId { get; private set; }

        /// <summary>
        /// 最後にSrvに同期を投げたタイミングでのLastIdの情報
        /// </summary>
        public int SynchronizeCount { get; set; }

        /// <summary>
        /// tutorial_progressのコマンドを含んでいるかどうか
        /// </summary>
        public bool HaveUpdateTutorialCommand { get; private set; } = false;

        public int Count { get { return data.Count; } }

        /// <summary>
        /// This is the single path every queued command takes. The flag is set before the backup
        /// check, so the tutorial command itself is not backed up, and neither is any command added
        /// while it stays pending.
        /// </summary>
        private void Add(CommandCode code, IDLiteBase result, bool debug)
        {
            if (code == CommandCode.update_tutorial_progress)
            {
                HaveUpdateTutorialCommand = true;
            }

            // The ID is incremented before use, so IDs rise by exactly one per command;
            // ValidateBackupData relies on that when a backup is reloaded.
            LastId++;
            var command = new InteriorCommand(LastId, DataModelImplements.G.Clock.Now, code, result.Serialize(), debug);
            data.Add(command);

            // The whole list is backed up after each addition, but only once the player service
            // reports the tutorial cleared and no tutorial progress command is pending.
            if (DataModelImplements.G.playerService.IsTutorialClear && !HaveUpdateTutorialCommand)
            {
                InteriorCommandManager.Instance.Backup(data);
            }
        }

        /// <summary>
        /// Serializes every command in queue order, then empties the queue and clears the tutorial
        /// flag. LastId is left as it was, so numbering continues from it, and SynchronizeCount is
        /// not reset here.
        /// </summary>
        public List<Dictionary<string, object>> PopAll()
        {
            var result = new List<Dictionary<string, object>>();
            foreach (var command in data)
            {
                result.Add(command.Serialize());
            }
            data.Clear();
            HaveUpdateTutorialCommand = false;
            return result;
        }

        /// <summary>
        /// person_dataのデータだけを書き換えている問題、未実行のperson_dataを消さないといけない。
        /// </summary>
        public void Clear()
        {
            // Unlike PopAll, this also zeroes SynchronizeCount, deletes the saved queue and last
            // ID keys from PlayerPrefs, and saves at once. LastId in memory is kept, so new
            // commands keep counting up from it.
            data.Clear();
            SynchronizeCount = 0;
            HaveUpdateTutorialCommand = false;
            PlayerPrefs.DeleteKey(PrefKey.INTERIOR_COMMAND_QUEUE);
            PlayerPrefs.DeleteKey(PrefKey.INTERIOR_COMMAND_LAST_ID);
            PlayerPrefs.Save();
        }

        public InteriorCommand GetLastCommand()
        {
            // Returns null for an empty queue rather than throwing; otherwise it returns the most
            // recently added command.
            var lastIndex = data.Count;
            return lastIndex == 0 ? null : data[lastIndex - 1];
        }

        /// <summary>
        /// Merges into the first queued person_data command it finds. As long as person data
        /// arrives only through this method, the queue holds at most one such command. A merge
        /// rewrites that command's serialized result in place and takes no new ID.
        /// </summary>
        public void AddPersonData(Dictionary<string, object> changed_dict, List<string> removed_keys)
        {
            foreach (var command in data)
            {
                if (command.code == CommandCode.person_data) // person_dataが既に登録されている場合は中身だけ書き換え
                {
                    // The stored result is deserialized so its collections can be edited, and null
                    // collections are replaced with empty ones before merging.
                    var res = new PersonDataResult(command.result);
                    if (res.removed_keys == null)
                    {
                        res.removed_keys = new List<string>();
                    }
                    if (res.changed_dict == null)
                    {
                        res.changed_dict = new Dictionary<string, object>();
                    }

                    // A changed key is taken out of removed_keys, and its value overwrites any
                    // earlier one. Example: with queued changed {a:1} and removed [b], merging
                    // changed {b:2, a:3} gives changed {a:3, b:2} and removed [].
                    foreach (KeyValuePair<string, object> dict in changed_dict)
                    {
                        if (res.removed_keys.Contains(dict.Key))
                        {
                            res.removed_keys.Remove(dict.Key);
                        }

                        res.changed_dict[dict.Key] = dict.Value;
                    }

                    // A removed key is appended only if it is not already listed, so a repeated
                    // removal adds no duplicate.
                    foreach (var key in removed_keys)
                    {
                        if (!res.removed_keys.Contains(key))
                        {
                            res.removed_keys.Add(key);
                        }
                    }

                    // Writing the serialized form back is what makes the merge visible to PopAll
                    // and to backups.
                    command.result = res.Serialize();
                    // This uses the same backup condition as Add, because a merge changes the data
                    // without going through Add.
                    if(DataModelImplements.G.playerService.IsTutorialClear && !HaveUpdateTutorialCommand)
                    {
                        InteriorCommandManager.Instance.Backup(data);
                    }
                    return;
                }
            }

            // 登録されていない場合はPersonDataを登録
            PersonData(changed_dict, removed_keys);
        }

        /// <summary>
        /// SetCommands
        /// </summary>
        public void SetCommands(List<InteriorCommand> commands)
        {
            // A null or empty backup clears the queue and its stored keys instead of loading
            // anything.
            if (commands == null || commands.Count == 0)
            {
                Clear();
                return;
            }

            // Sorts the caller's list in place by ascending command_id, so the check below can
            // walk the IDs in order.
            commands.Sort((a, b) => (int)(a.command_id - b.command_id));

            // If the IDs do not continue from LastId, the method returns and leaves the current
            // queue and LastId unchanged.
            if (!ValidateBackupData(commands))
            {
                return;
            }

            // The caller's list itself becomes the queue, not a copy, and LastId moves to the
            // highest ID.
            data = commands;
            LastId = data[data.Count - 1].command_id;
        }

        /// <summary>
        /// Requires the IDs to run from LastId + 1 with no gaps or repeats. Example: with LastId
        /// 10, IDs 11, 12, 13 pass and SetCommands sets LastId to 13. The list 11, 13 fails at its
        /// second entry, and 10, 11 fails at its first.
        /// </summary>
        private bool ValidateBackupData(List<InteriorCommand> target)
        {
            long prevCommandID = LastId + 1;
            for (int i = 0; i < target.Count; i++)
            {
                if (target[i].command_id != prevCommandID)
                {
                    return false;
                }

                prevCommandID++;
            }
            return true;
        }

        /// <summary>
        /// Holds the queued commands, oldest first. SetCommands replaces it wholesale, and PopAll
        /// and Clear empty it.
        /// </summary>
        private List<InteriorCommand> data;
    }
}
