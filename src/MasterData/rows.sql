-- Rows of the master data file that the start needs (Opening scene: title, master setup, first
-- download, terms of use, and the first battle tutorial they lead to), in the plainest form: read
-- after schema.sql by the server stand-in.
-- Every key that ConstantMasterRepositorySqlite and ParameterMasterRepositorySqlite require has a
-- row (they throw on a missing one); a value the start does not read is 0.

INSERT INTO masterdata_version (version) VALUES (1);

-- Android (AssetBundlePlatformType 2): the font bundle that master setup requires, the shaders,
-- and the backgrounds of the story screen and of the terms screen; then what the battle tutorial
-- loads: its map and map objects, effects, AI trees, battle UI atlases, and the models, textures
-- and thumbnails of both armies' hero, soldiers, workers and buildings.
INSERT INTO asset_bundle_list_m (platform, filename, filesize, hash, asset_bundle_upload_history_id) VALUES
  (2, 'font-japanese.unity3d', 1024, '', 1),
  (2, 'Shaders.unity3d', 1024, '', 1),
  (2, 'ui-background.unity3d', 4096, '', 1),
  (2, 'battle-map001.unity3d', 1024, '', 1),
  (2, 'battle-map-object001.unity3d', 1024, '', 1),
  (2, 'Effects.unity3d', 1024, '', 1),
  (2, 'ai-player-tutorial.unity3d', 1024, '', 1),
  (2, 'ai-hero.unity3d', 1024, '', 1),
  (2, 'ai-skill.unity3d', 1024, '', 1),
  (2, 'ai-building.unity3d', 1024, '', 1),
  (2, 'ai-weapon.unity3d', 1024, '', 1),
  (2, 'ui-battle.unity3d', 1024, '', 1),
  (2, 'ui-battle-condition.unity3d', 1024, '', 1),
  (2, 'ui-battle-buildings-civ01.unity3d', 1024, '', 1),
  (2, 'ui-battle-buildings-civ02.unity3d', 1024, '', 1),
  (2, 'ui-hero-thumb00.unity3d', 1024, '', 1),
  (2, 'hero-001.unity3d', 1024, '', 1),
  (2, 'unit-hero-001.unity3d', 1024, '', 1),
  (2, 'unit-militia-civ01.unity3d', 1024, '', 1),
  (2, 'unit-texture-militia-civ01.unity3d', 1024, '', 1),
  (2, 'unit-worker-man-civ01.unity3d', 1024, '', 1),
  (2, 'unit-texture-worker-man-civ01.unity3d', 1024, '', 1),
  (2, 'unit-worker-man-civ02.unity3d', 1024, '', 1),
  (2, 'unit-texture-worker-man-civ02.unity3d', 1024, '', 1),
  (2, 'building-garrison-civ01.unity3d', 1024, '', 1),
  (2, 'building-garrison-civ02.unity3d', 1024, '', 1),
  (2, 'building-resource.unity3d', 1024, '', 1),
  (2, 'building-under-construction-4x4-b.unity3d', 1024, '', 1);

INSERT INTO aoe_constant (constant_key, constant_value) VALUES
  ('BUILDING_WONDER_COEFFICIENT_RATE', 0),
  ('COST_DECK_ENABLE_PAGE', 100),
  ('COST_PENALTY_COEFFICIENT_UNIQUE_SOLDIER', 0),
  ('MAX_DECK_ENABLE_PAGE', 3),
  ('EXPLORE_BASE_RATE', 0),
  ('EXPLORE_BE_FRIEND_AT_RATE', 0),
  ('EXPLORE_AMOUNT_RATE', 0),
  ('EXPLORED_AMOUNT_RATE', 0),
  ('MAX_EXPLORE_AMOUNT', 0),
  ('RESOURCE_CONTRIBUTION_WOOD_PROPORTION', 0),
  ('RESOURCE_CONTRIBUTION_FOOD_PROPORTION', 0),
  ('RESOURCE_CONTRIBUTION_GOLD_PROPORTION', 0),
  ('RESOURCE_CONTRIBUTION_STONE_PROPORTION', 0),
  ('RESOURCE_CONTRIBUTION_AMOUNT', 0),
  ('RESOURCE_CONTRIBUTION_NEXT_AMOUNT', 0),
  ('RESOURCE_CONTRIBUTION_PUSH_SECOND', 0),
  ('MARKETPLACE_GIVING_MIN_LOT', 0),
  ('MAX_MESSAGE_NUMBER', 0),
  ('MESSAGE_PER_PAGE', 0),
  ('ALLIANCE_SCOUT_PER_PAGE', 0),
  ('ALLIANCE_SCOUT_OPEN_INTERVAL', 0),
  ('ALLIANCE_MEMBER_ASSIST_INTERVAL', 0),
  ('ALLIANCE_MEMBER_ASSIST_RESOURCE', 0),
  ('ALLIANCE_TRANSFER_LOCK_INTERVAL', 0),
  ('ALLIANCE_NAME_CHANGE_INTERVAL', 0),
  ('ALLIANCE_REVENGE_TIME_LIMIT', 0),
  ('ALLIANCE_REVENGE_LIST_LIMIT', 0),
  ('ALLIANCE_PERSON_REVENGE_LIMIT', 0),
  ('ALLIANCE_SCOUT_MAX_NUMBER', 0),
  ('ALLIANCE_MEMBER_LIST_ONLINE', 0),
  ('COUNTRY_M_ID_DEFAULT', 0),
  ('UNLOCK_BATTLE_SYNC_SCENARIO_NUMBER', 0),
  ('ARENA_RANKING_SCROLL_NUMBER', 0),
  ('BATTLE_ARENA_OUT_OF_PERIOD_EXTRA_TIME', 0),
  ('BATTLE_ARENA_END_SUMMARY_TIME', 0),
  ('ASYNC_UNLOCK_SCENARIO_NUMBER', 1),
  ('TIRE_GOLD_WIN_CONSECUTIVE_AMOUNT', 3),
  ('ASYNC_CHANGE_BASE_COST', 10),
  ('BUILDING_APPEARANCE_CHANGE_RATE', 0),
  ('BATTLE_BUILDING_AMOUNT', 0),
  ('BATTLE_WEAPON_AMOUNT', 0),
  ('BATTLE_RESOURCE_AMOUNT', 0),
  ('BATTLE_RESOURCE_FIRST_AMOUNT', 0),
  ('BATTLE_RESOURCE_SET_INTERVAL', 0),
  ('BATTLE_RESOURCE_START_VALUE', 0),
  ('BATTLE_RESOURCE_GET_LIMIT', 200),
  ('BATTLE_RESOURCE_GET_BASE', 0),
  ('BATTLE_RESOURCE_GET_BASE_ADD_INTERVAL', 0),
  ('BATTLE_RESOURCE_GET_WAIT_TIME', 0),
  ('BATTLE_RECOVERY_BR_RATE', 0),
  ('BATTLE_RECOVERY_WEAPON_BR_RATE', 0),
  ('BATTLE_RECOVERY_TIME_RATE', 0),
  ('BATTLE_WORKER_MOVE_SPEED', 0),
  ('BATTLE_WORKER_OUTSIDE_SIGHT_MOVE_DOWN', 0),
  ('BATTLE_WORKER_MOVE_SPEED_BUILD', 0),
  ('BATTLE_WORKER_BATTLERESOURCE_AMOUNT', 0),
  ('BATTLE_WORKER_INTERVAL', 0),
  ('BATTLE_WORKER_FIRST_INTERVAL', 0),
  ('BATTLE_BUILDING_HP_RATE', 0),
  ('BATTLE_WORKER_AMOUNT', 0),
  ('BATTLE_ROB_START_TIER', 40),
  ('BATTLE_ROB_LIMIT_DAY', 3),
  ('BATTLE_ROB_INTERVAL_MIN', 1),
  ('BATTLE_ROB_INTERVAL_MAX', 10),
  ('BATTLE_ROB_REQUEST_POLLING_INTERVAL', 30),
  ('BATTLE_REWARD_RESOURCE_RATE', 50000000),
  ('BATTLE_REWARD_FOOD_RATE', 1000000),
  ('BATTLE_REWARD_WOOD_RATE', 1000000),
  ('BATTLE_REWARD_STONE_RATE', 500000),
  ('BATTLE_REWARD_GOLD_RATE', 500000),
  ('HERO_SELL_CALC_B', 1000000),
  ('HERO_SELL_CALC_C', 100000000),
  ('HERO_SELL_CALC_F', 2000000),
  ('HERO_SELL_CALC_H', 500000),
  ('SHOP_RESOURCE_RATE', 0),
  ('GEM_VALUE_SEGM_A', 0),
  ('GEM_VALUE_SEGM_B', 0),
  ('GEM_VALUE_SEGM_C', 0),
  ('GEM_VALUE_SEGM_D', 0),
  ('GEM_VALUE_BASE_P', 0),
  ('GEM_VALUE_BASE_Q', 0),
  ('GEM_VALUE_BASE_R', 0),
  ('GEM_VALUE_BASE_S', 0),
  ('RESOURCE_VALUE_SEGM_A', 0),
  ('RESOURCE_VALUE_SEGM_B', 0),
  ('RESOURCE_VALUE_SEGM_C', 0),
  ('RESOURCE_VALUE_SEGM_D', 0),
  ('RESOURCE_VALUE_SEGM_E', 0),
  ('RESOURCE_VALUE_SEGM_F', 0),
  ('RESOURCE_VALUE_BASE_A', 0),
  ('RESOURCE_VALUE_BASE_B', 0),
  ('RESOURCE_VALUE_BASE_C', 0),
  ('RESOURCE_VALUE_BASE_D', 0),
  ('RESOURCE_VALUE_BASE_E', 0),
  ('RESOURCE_VALUE_BASE_F', 0),
  ('TIPS_DISPLAY_TIME', 5),
  ('CIVILIZATION_DISPLAY_TIME', 5),
  ('HIGH_RARITY_HERO_LEVEL', 0),
  ('TUTORIAL_FIRST_BUILD_POSITION_X', 0),
  ('TUTORIAL_FIRST_BUILD_POSITION_Y', 0),
  ('TUTORIAL_BATTLE_BUILDING_TIME_RATE', 0),
  ('TUTORIAL_CITY_BUILDING_TIME_RATE', 0),
  ('CITY_TUTORIAL_ID', 0),
  ('GUIDE_OBJECTIVE_TUTORIAL_ID', 0),
  ('TECHNOLOGY_TUTORIAL_ID', 0),
  ('FIRST_BATTLE_TUTORIAL_ID', 1),
  ('INITIAL_SOLDIER_ID', 1),
  ('INFORMATION_SUMMARY_LOAD_NUMBER', 0),
  ('SECRET_BOX_RARITY_SUPER_RARE', 0),
  ('SECRET_BOX_RARITY_RARE_PLUS', 0),
  ('SECRET_BOX_RARITY_RARE', 0),
  ('SECRET_BOX_ANIMATION_HEROS_DEFAULT_NUM', 0),
  ('CAMPAIGN_REWARD_RESOURCE_PENALTY_AGE_DIFFERENCE_01', 0),
  ('CAMPAIGN_REWARD_RESOURCE_PENALTY_AGE_DIFFERENCE_02', 0),
  ('CAMPAIGN_REWARD_RESOURCE_PENALTY_AGE_DIFFERENCE_03', 0),
  ('UNLOCK_CHRONICLE_SCENARIO_NUMBER', 1),
  ('CHRONICLE_REWARD_RESOURCE_PENALTY_AGE_DIFFERENCE_01', 0),
  ('CHRONICLE_REWARD_RESOURCE_PENALTY_AGE_DIFFERENCE_02', 0),
  ('CHRONICLE_REWARD_RESOURCE_PENALTY_AGE_DIFFERENCE_03', 0),
  ('CHRONICLE_BEFORE_END_MINUTES', 60),
  ('UNLOCK_DOMINANCE_SCENARIO_NUMBER', 2),
  ('DOMINANCE_END_WARNING_MINUTES', 60),
  ('DOMINANCE_DAILY_REWARD_RESET_WARNING_MINUTES', 60),
  ('DOMINANCE_RANKING_SCROLL_NUMBER', 20),
  ('DOMINANCE_EVALUATION_BASE_POINT', 100),
  ('DOMINANCE_LOSE_EVALUATION_RATE', 500000),
  ('TECHNOLOGY_RESET_GEM_VALUE', 50),
  ('BATTLE_EXP_BONUS_BEFORE_END_MINUTES', 0),
  ('EVENT_WIN_NO_CONSUME_BEFORE_END_MINUTES', 0),
  ('USER_REVIEW_RECOMMEND_DAY', 3),
  ('USER_REVIEW_RECOMMEND_DAILY_LOGIN', 3),
  ('USER_REVIEW_RECOMMEND_RAID', 1),
  ('USER_REVIEW_RECOMMEND_RE_REVIEW', 30),
  ('SYNC_RTT_FASTER_THRESHOLD', 0),
  ('SYNC_RTT_SLOWER_THRESHOLD', 0),
  ('SYNC_RTT_UPDATE_INTERVAL_SECONDS', 0),
  ('ARENA_END_WARNING_MINUTES', 0),
  ('ARENA_DAILY_REWARD_RESET_WARNING_MINUTES', 0),
  ('WORLD_CHAT_ROOM_NUMBER_LIMIT', 0),
  ('WORLD_CHAT_ROOM_PLAYER_LIMIT', 0),
  ('CHAT_REDRAFT_TIME', 0),
  ('ALLIANCE_DOMINANCE_SCORE_HIGHER_RANK_COEFFICIENT', 0),
  ('BATTLE_RESOURCE_NOT_CONSUME_EVENT_TUTORIAL_ID', 0);

INSERT INTO aoe_parameter (parameter_key, parameter_value) VALUES
  ('CAMP_REWARD_AMOUNT_RATE', 0),
  ('MERGE_BONUS_PROBABILITY_GREAT', 100000),
  ('MERGE_BONUS_PROBABILITY_ULTIMATE', 50000),
  ('MERGE_BONUS_PROBABILITY_RATE', 1000000),
  ('MERGE_COST_RATE', 1000000),
  ('MERGE_EXP_RATE', 1000000),
  ('SYNC_BATTLE_DAILY_REWARD_ID', 0);

-- The civilizations that the story screen shows while the first download runs (names are
-- dictionary keys; its background is bg-window-civNN in ui-background.unity3d).
INSERT INTO civilization_m (civilization_m_id, name, feature_description, details_description, startup_description, graphic, jingle, sort) VALUES
  (1, 'CIVILIZATION_NAME_01', '', '', '', '', '', 1),
  (2, 'CIVILIZATION_NAME_02', '', '', '', '', '', 2),
  (3, 'CIVILIZATION_NAME_03', '', '', '', '', '', 3),
  (4, 'CIVILIZATION_NAME_04', '', '', '', '', '', 4),
  (5, 'CIVILIZATION_NAME_05', '', '', '', '', '', 5),
  (6, 'CIVILIZATION_NAME_06', '', '', '', '', '', 6),
  (7, 'CIVILIZATION_NAME_07', '', '', '', '', '', 7),
  (8, 'CIVILIZATION_NAME_08', '', '', '', '', '', 8),
  (9, 'CIVILIZATION_NAME_09', '', '', '', '', '', 9);

-- The city (Home): the town centre that a new city is founded with (4 x 4, kept) and a decoration
-- (2 x 2) that the build menu offers first, their first levels (cost, build time) and limits, and
-- the first player level (two builds at a time).
INSERT INTO building_m (building_m_id, name, civilization_m_id, age, graphic, size_x, size_y, destroy_enabled, storage_enabled, sort, release_start, release_end, building_category, select_se, ambient_se) VALUES
  (1, 'BUILDING_NAME_TOWN_CENTER', NULL, 1, 'town-center', 4, 4, 0, 0, 2, 0, 2000000000, 0, '', ''),
  (2, 'BUILDING_NAME_STATUE', NULL, 1, 'statue', 2, 2, 1, 0, 1, 0, 2000000000, 40, '', '');
INSERT INTO building_level_m (building_m_id, building_level, description, short_description, cost_food, cost_wood, cost_stone, cost_gold, cost_money, period_build, period_remove, gain_civ_exp) VALUES
  (1, 1, '', '', 0, 0, 0, 0, 0, 0, 0, 0),
  (2, 1, '', '', 100, 50, 0, 0, 0, 60, 0, 0);
INSERT INTO building_limit_m (building_m_id, min_player_level, build_limit) VALUES (1, 1, 1), (2, 1, 5);
-- Their look from the first age: the town centre's differs by civilization, the decoration's is common.
INSERT INTO building_graphic_m (building_m_id, age, civilization_common, grade) VALUES (1, 1, 0, 0), (2, 1, 1, 0);
INSERT INTO person_level_m (level, level_exp, multi_build_limit, reward_civilization_point) VALUES (1, 0, 2, 0);
-- The first civilization level of each civilization (the header shows it).
INSERT INTO civilization_level_m (civilization_m_id, level, level_exp, civilization_point) VALUES
  (1, 1, 0, 0), (2, 1, 0, 0), (3, 1, 0, 0), (4, 1, 0, 0), (5, 1, 0, 0), (6, 1, 0, 0), (7, 1, 0, 0), (8, 1, 0, 0), (9, 1, 0, 0);

-- Texts of the screens after master setup: each UI key names the dictionary entry of the same name.
INSERT INTO ui_dic_mapping_m (ui_key, dic_key) VALUES
  ('DATA_DOWNLOAD_FILES', 'DATA_DOWNLOAD_FILES'),
  ('START_UP_DOWNLOAD_COMPLETE', 'START_UP_DOWNLOAD_COMPLETE'),
  ('START_UP_DOWNLOAD_COMPLETE_OK', 'START_UP_DOWNLOAD_COMPLETE_OK'),
  ('TERMS_OF_USE_MAIN_TITLE', 'TERMS_OF_USE_MAIN_TITLE'),
  ('TERMS_OF_USE_MAIN_TAB_1_DES_GP', 'TERMS_OF_USE_MAIN_TAB_1_DES_GP'),
  ('TERMS_OF_USE_MAIN_TAB_2_DES_GP', 'TERMS_OF_USE_MAIN_TAB_2_DES_GP'),
  ('TERMS_OF_USE_MAIN_TAB_3_DES_GP', 'TERMS_OF_USE_MAIN_TAB_3_DES_GP'),
  ('TERMS_OF_USE_MAIN_TAB_4_DES_GP', 'TERMS_OF_USE_MAIN_TAB_4_DES_GP'),
  ('START_UP_TERMS_OF_USE_CONFIRM', 'START_UP_TERMS_OF_USE_CONFIRM'),
  ('START_UP_TERMS_OF_USE_OK', 'START_UP_TERMS_OF_USE_OK');

INSERT INTO dic_m (dic_key, en, ja, zht, ko) VALUES
  ('DATA_DOWNLOAD_FILES', 'Downloading', 'ダウンロード中', NULL, NULL),
  ('START_UP_DOWNLOAD_COMPLETE', 'Download complete.', 'ダウンロードが完了しました。', NULL, NULL),
  ('START_UP_DOWNLOAD_COMPLETE_OK', 'OK', 'OK', NULL, NULL),
  ('TERMS_OF_USE_MAIN_TITLE', 'Terms of Use', '利用規約', NULL, NULL),
  ('TERMS_OF_USE_MAIN_TAB_1_DES_GP', 'Terms of Use<br>Agree to these terms to play the game.', '利用規約<br>ゲームを始めるには本規約に同意してください。', NULL, NULL),
  ('TERMS_OF_USE_MAIN_TAB_2_DES_GP', 'Privacy Policy<br>Your game data is kept on the game server.', 'プライバシーポリシー<br>プレイデータはゲームサーバーに保存されます。', NULL, NULL),
  ('TERMS_OF_USE_MAIN_TAB_3_DES_GP', 'Specified Commercial Transactions<br>No items are sold in this build.', '特定商取引法に基づく表記<br>このビルドでは販売はありません。', NULL, NULL),
  ('TERMS_OF_USE_MAIN_TAB_4_DES_GP', 'Payment Services Act<br>No in-game currency is sold in this build.', '資金決済法に基づく表記<br>このビルドでは有償通貨の販売はありません。', NULL, NULL),
  ('START_UP_TERMS_OF_USE_CONFIRM', 'Please agree to the Terms of Use to start the game.', 'ゲームを始めるには利用規約に同意してください。', NULL, NULL),
  ('START_UP_TERMS_OF_USE_OK', 'OK', 'OK', NULL, NULL),
  ('LOADING_HINT_01', 'Tap the screen for the next tip.', '画面をタップすると次のヒントを表示します。', NULL, NULL),
  ('CIVILIZATION_NAME_01', 'Britons', 'ブリトン', NULL, NULL),
  ('CIVILIZATION_NAME_02', 'Celts', 'ケルト', NULL, NULL),
  ('CIVILIZATION_NAME_03', 'Chinese', '中国', NULL, NULL),
  ('CIVILIZATION_NAME_04', 'Franks', 'フランク', NULL, NULL),
  ('CIVILIZATION_NAME_05', 'Huns', 'フン', NULL, NULL),
  ('CIVILIZATION_NAME_06', 'Japanese', '日本', NULL, NULL),
  ('CIVILIZATION_NAME_07', 'Saracens', 'サラセン', NULL, NULL),
  ('CIVILIZATION_NAME_08', 'Vikings', 'バイキング', NULL, NULL),
  ('CIVILIZATION_NAME_09', 'Koreans', '朝鮮', NULL, NULL);

-- The tip of the loading screen between scenes (text only).
INSERT INTO message_loading_screen_m (graphic, dic_key) VALUES ('', 'LOADING_HINT_01');

-- The first battle tutorial, which agreeing to the terms starts: a map, both armies' civilization
-- and age, their deck and technology packs, 100 resources to start with and one more a second,
-- three minutes.
INSERT INTO battle_tutorial_m (battle_tutorial_id, tutorial_id, battle_map_id, fog_enable, initial_battle_resource, battle_resource_add_interval, time_limit_sec, player_civ, player_age, player_deck_id, player_technology_pack_id, player_garrison_hp, enemy_civ, enemy_age, enemy_deck_id, enemy_technology_pack_id, enemy_garrison_hp) VALUES
  (1, 1, 1, 0, 100, 1000000, 180, 1, 1, 1, 1, NULL, 2, 1, 2, 2, NULL);
INSERT INTO battle_map_m (id, map_data, description, weather, map_object, effect, time_limit_sec, use_target, size_x, size_y) VALUES
  (1, 1, '', 0, 1, 0, 180, 0, 320, 320);

-- The armies of the first battle tutorial: the player's deck 1 holds one hero leading ten militia;
-- the enemy's deck 2 is empty (it has only its garrison).
INSERT INTO deck_pack_m (deck_pack_id, order_id, hero_m_id, hero_level, soldier_id, soldier_quantity, enemy_ai) VALUES
  (1, 0, 1, 1, 1, 10, NULL);
INSERT INTO hero_m (hero_m_id, name, description, rarity, civilization_m_id, skill_m_id, graphic, hero_animation, horse_model_type, horse_texture_type, voice_se) VALUES
  (1, 'HERO_NAME_1', '', 1, 1, 1, 'hero-001', 'hero', 1, 1, '1');
INSERT INTO hero_level_m (hero_m_id, level, level_exp, next_level_exp, max_number_of_soldier, sortie_time, soldier_category, soldier_type, bonus_parameter1, parameter1_rate, bonus_parameter2, parameter2_rate, bonus_parameter3, parameter3_rate) VALUES
  (1, 1, 0, 100, 10, 5, 10, 10, 0, NULL, 0, NULL, 0, NULL);
-- The hero's skill: raises its own battalion's attack power by a fifth for five seconds, once.
INSERT INTO hero_skill_m (id, name, description, short_description, graphic, skill_type, skill_category, skill_effect_type, skill_target_id, skill_range, skill_time, skill_charge_time, skill_count_limit, skill_required_resource, skill_required_eyesight_rate, skill_add_status1, skill_add_status2, skill_add_status3) VALUES
  (1, 'SKILL_NAME_1', '', '', 'skill-001', 1, 1, 3000, 1, 0, 5000000, 10000000, 1, 0, 0, 1, 0, 0);
INSERT INTO hero_skill_target_m (id, target_type) VALUES (1, 101);
INSERT INTO skill_state_change_m (id, effect_target, effect_value, rate, effect_time, variable1, variable2, variable3) VALUES
  (1, 100, 1200000, 1000000, 5000000, 0, 0, 0);
INSERT INTO battle_soldier_m (id, soldier_type, name, description, short_description, required_technology_m_id, base_battle_power, cost, hp, attack_power, defense_power, range_defense_power, attack_speed, max_attack_range, move_speed, period_produce_sec, range_attack_flag) VALUES
  (1, 10, 'SOLDIER_NAME_1', '', '', 0, 10, 1, 100, 10, 1, 1, 1000000, 1, 1000000, 1, 0);
INSERT INTO battle_soldier_graphic_m (battle_soldier_m_id, civilization_m_id, graphic, soldier_texture, horse_model_type, horse_texture_type, graphic_2d) VALUES
  (1, 1, 'unit-militia-civ01', 'unit-texture-militia-civ01', 1, 1, 'militia-civ01');
-- Both armies' garrison, which the first technology (in both armies' technology packs) unlocks.
INSERT INTO technology_m (technology_m_id, name, effect_description, target_category, age, level, age_unlock, campaign_scenario_id, civilization_point_to_unlock, effect_value, effect_factor, is_display_no_rate, value_unit, graphic, common_bundle, background_graphic, confirm_background_graphic, class_icon_graphic) VALUES
  (1, 'TECHNOLOGY_NAME_1', '', 0, 1, 1, 1, NULL, 0, 0, 0, 0, '', '', 0, '', '', '');
INSERT INTO technology_pack_m (technology_pack_id, technology_m_id) VALUES (1, 1), (2, 1);
INSERT INTO battle_building_m (battle_building_m_id, name, size_x, size_y, building_type, sort) VALUES
  (1, 'BATTLE_BUILDING_NAME_1', 4, 4, 1010, 1);
INSERT INTO battle_building_level_m (battle_building_m_id, level, required_technology_m_id, battle_build_cost, build_time, hp, base_battle_power, attack_power, field_view, min_attack_range, max_attack_range, attack_speed, defense_power, range_defense_power, description, range_attack_flag, battle_cap) VALUES
  (1, 1, 1, 0, 0, 1000, 10, 10, 10, 0, 5, 1000000, 1, 1, '', 0, 10);
INSERT INTO battle_building_graphic_m (battle_building_m_id, level, civilization_m_id, graphic, battle_thumbnail_graphic, common_bundle) VALUES
  (1, 1, 1, 'building-garrison-civ01', 'garrison', 0),
  (1, 1, 2, 'building-garrison-civ02', 'garrison', 0);
INSERT INTO battle_soldier_category_m (soldier_type, soldier_category) VALUES (10, 10);

-- The steps of the first battle tutorial (tutorial 1): a word on the goal, the player taps the
-- garrison and the hero its menu offers, waits for the hero to come out, and the tutorial ends.
INSERT INTO tutorial_sequence_m (tutorial_id, sequence_no, message, message_position, command, target_value, waiting_time) VALUES
  (1, 1, 'TUTORIAL_BATTLE_GOAL', 2, 0, NULL, 0),
  (1, 2, 'TUTORIAL_BATTLE_TAP_GARRISON', 2, 101, 1010, 0),
  (1, 3, 'TUTORIAL_BATTLE_SPAWN_HERO', 2, 104, 0, 0),
  (1, 4, 'TUTORIAL_BATTLE_WAIT_HERO', 2, 105, NULL, 0),
  (1, 5, 'TUTORIAL_BATTLE_END', 2, 118, NULL, 0);
INSERT INTO dic_m (dic_key, en, ja, zht, ko) VALUES
  ('TUTORIAL_BATTLE_GOAL', 'Destroy the enemy garrison to win.', '敵の拠点を破壊すれば勝利です。', NULL, NULL),
  ('TUTORIAL_BATTLE_TAP_GARRISON', 'Tap your garrison.', '自軍の拠点をタップしましょう。', NULL, NULL),
  ('TUTORIAL_BATTLE_SPAWN_HERO', 'Tap the hero to send him out.', '武将をタップして出撃させましょう。', NULL, NULL),
  ('TUTORIAL_BATTLE_WAIT_HERO', 'Your hero is on his way.', '武将が出撃します。', NULL, NULL),
  ('TUTORIAL_BATTLE_END', 'The battle tutorial is over.', '戦闘チュートリアル終了です。', NULL, NULL),
  ('HERO_NAME_1', 'Arthur', 'アーサー', NULL, NULL),
  ('BATTLE_BUILDING_NAME_1', 'Garrison', '拠点', NULL, NULL);

-- The words of the name entry and of the first civilization selection (its list, its detail and
-- the question that confirms the choice, {0} the civilization's name).
INSERT INTO dic_m (dic_key, en, ja, zht, ko) VALUES
  ('NAME_REGISTRATION', 'Name', '名前登録', NULL, NULL),
  ('NAME_SELECT_DESCRIPTION', 'Enter your name.', '名前を入力してください。', NULL, NULL),
  ('NAME_SELECT_CONFIRM', 'Is this name all right?', 'この名前でよろしいですか？', NULL, NULL),
  ('CIVILIZATION_SELECT_MAIN_TITLE', 'Civilization', '文明選択', NULL, NULL),
  ('CIVILIZATION_SELECT_DESCRIPTION', 'Choose your civilization.', '文明を選んでください。', NULL, NULL),
  ('CIVILIZATION_DETAIL_TITLE', 'Civilization', '文明', NULL, NULL),
  ('CIVILIZATION_DETAIL_HISTORY', 'History', '歴史', NULL, NULL),
  ('CIVILIZATION_SELECT_OK', 'Choose', '選択', NULL, NULL),
  ('CIVILIZATION_SELECT_DIALOG_CONFIRM', 'Start with {0}?', '{0}で始めますか？', NULL, NULL),
  ('CIVILIZATION_SELECT_DIALOG_OK', 'Yes', 'はい', NULL, NULL),
  ('CIVILIZATION_SELECT_DIALOG_NO', 'No', 'いいえ', NULL, NULL);
INSERT INTO ui_dic_mapping_m (ui_key, dic_key) VALUES
  ('NAME_REGISTRATION', 'NAME_REGISTRATION'),
  ('NAME_SELECT_DESCRIPTION', 'NAME_SELECT_DESCRIPTION'),
  ('NAME_SELECT_CONFIRM', 'NAME_SELECT_CONFIRM'),
  ('CIVILIZATION_SELECT_MAIN_TITLE', 'CIVILIZATION_SELECT_MAIN_TITLE'),
  ('CIVILIZATION_SELECT_DESCRIPTION', 'CIVILIZATION_SELECT_DESCRIPTION'),
  ('CIVILIZATION_DETAIL_TITLE', 'CIVILIZATION_DETAIL_TITLE'),
  ('CIVILIZATION_SELECT_DIALOG_CONFIRM', 'CIVILIZATION_SELECT_DIALOG_CONFIRM'),
  ('CIVILIZATION_SELECT_DIALOG_OK', 'CIVILIZATION_SELECT_DIALOG_OK'),
  ('CIVILIZATION_SELECT_DIALOG_NO', 'CIVILIZATION_SELECT_DIALOG_NO');

-- The city tutorial (tutorial 2), which the Home scene starts for a new account: a welcome, the
-- build list opened, the decoration (building_m 2) built from it and placed by the player, and a
-- last word; then the tutorial's end.
UPDATE aoe_constant SET constant_value = 2 WHERE constant_key = 'CITY_TUTORIAL_ID';
INSERT INTO tutorial_sequence_m (tutorial_id, sequence_no, message, message_position, command, target_value, waiting_time) VALUES
  (2, 1, 'TUTORIAL_CITY_WELCOME', 2, 0, NULL, 0),
  (2, 2, 'TUTORIAL_CITY_BUILDING_LIST', 2, 1, NULL, 0),
  (2, 3, 'TUTORIAL_CITY_PLACE_STATUE', 2, 3, 2, 0),
  (2, 4, 'TUTORIAL_CITY_END', 2, 0, NULL, 0);
INSERT INTO dic_m (dic_key, en, ja, zht, ko) VALUES
  ('TUTORIAL_CITY_WELCOME', 'Welcome to your city.', 'あなたの街へようこそ。', NULL, NULL),
  ('TUTORIAL_CITY_BUILDING_LIST', 'Open the building list.', '建物リストを開きましょう。', NULL, NULL),
  ('TUTORIAL_CITY_PLACE_STATUE', 'Build the statue and place it in the city.', '像を建てて街に配置しましょう。', NULL, NULL),
  ('TUTORIAL_CITY_END', 'The city tutorial is over.', '街のチュートリアル終了です。', NULL, NULL);

-- Alliance levels: a new alliance takes 20 members; 100 points of contribution make it level 2 (25).
INSERT INTO alliance_level_m (level, max_member, need_exp) VALUES (1, 20, 0), (2, 25, 100);

-- Battles (world map, campaign, async battles, raids, chronicle, dominance, items): ids 40-59
-- (items 400-599). The campaign's scenarios and categories count from 1: a scenario opens when
-- the one before it (id - 1) is cleared, the first when none is.
-- Bundles of the world map (its background, smoke, base fog, ground and the category's fog), of
-- battle map 40's objects and of the enemy's AI in campaign and async battles.
INSERT INTO asset_bundle_list_m (platform, filename, filesize, hash, asset_bundle_upload_history_id) VALUES
  (2, 'ui-bg-round-list.unity3d', 1024, '', 1),
  (2, 'ui-bg-smoke.unity3d', 1024, '', 1),
  (2, 'worldmap-area000.unity3d', 1024, '', 1),
  (2, 'worldmap-ground040.unity3d', 1024, '', 1),
  (2, 'worldmap-area040.unity3d', 1024, '', 1),
  (2, 'battle-map-object040.unity3d', 1024, '', 1),
  (2, 'ai-player-campaign.unity3d', 1024, '', 1),
  (2, 'ai-player.unity3d', 1024, '', 1);
-- The world map: one ground tile of 512 x 512, one category (its pin, fog and subject) with the
-- places its rivals and treasures may stand, and its two scenarios on battle map 40.
INSERT INTO world_map_graphic_m (id, type, map_x, map_y, graphic) VALUES (40, 1, 256, 256, 'worldmap-ground040');
INSERT INTO world_map_campaign_category_m (campaign_category_id, category_subject, pin_x, pin_y, fog_asset_bundle) VALUES
  (1, 'CAMPAIGN_CATEGORY_SUBJECT_1', 256, 256, 'worldmap-area040');
INSERT INTO world_map_campaign_category_position_m (id, campaign_category_id, type, pin_x, pin_y) VALUES
  (40, 1, 1, 140, 380), (41, 1, 1, 260, 420), (42, 1, 1, 380, 140), (43, 1, 2, 420, 400), (44, 1, 2, 100, 100);
INSERT INTO world_map_campaign_scenario_m (campaign_scenario_id, campaign_category_id, subject, description, pin_x, pin_y, battle_map_m_id) VALUES
  (1, 1, 'CAMPAIGN_SCENARIO_SUBJECT_1', 'CAMPAIGN_SCENARIO_DESCRIPTION_1', 180, 200, 40),
  (2, 1, 'CAMPAIGN_SCENARIO_SUBJECT_2', 'CAMPAIGN_SCENARIO_DESCRIPTION_2', 330, 280, 40);
-- Battle map 40 (campaign) and 41 (async battles, a minute): the tutorial's ground, their own objects.
INSERT INTO battle_map_m (id, map_data, description, weather, map_object, effect, time_limit_sec, use_target, size_x, size_y) VALUES
  (40, 1, 'BATTLE_MAP_DESCRIPTION_40', 0, 40, 0, 180, 2, 320, 320),
  (41, 1, 'BATTLE_MAP_DESCRIPTION_41', 0, 40, 0, 60, 3, 320, 320);
-- Each scenario at three difficulties: the enemy (the second civilization) with deck 40 (one hero
-- leading ten militia) and the garrison's technology, reinforcements of deck 40 at the first sally
-- point after 5 s; won by holding out until the time runs out (10 s, 15 s, 20 s; the second
-- scenario 5 s longer), lost when the player's garrison falls.
INSERT INTO deck_pack_m (deck_pack_id, order_id, hero_m_id, hero_level, soldier_id, soldier_quantity, enemy_ai) VALUES
  (40, 0, 1, 1, 1, 10, NULL);
INSERT INTO campaign_reinforcement_m (id, reinforcement_deck_id, reinforcement_point_id, hero_m_id, hero_level, soldier_id, soldier_quantity, reinforcement_type, reinforcement_time, reinforcement_ai, special_effect) VALUES
  (40, 40, 1, 1, 1, 1, 5, 1, 5, 0, 0);
INSERT INTO campaign_condition_m (id, title, description, target_type, target_id, target_quantity, action_type, ai_priority, ai_action_id) VALUES
  (40, 'CAMPAIGN_CONDITION_TITLE_40', 'CAMPAIGN_CONDITION_DESCRIPTION_40', 0, 0, 1, 4, 0, 0),
  (41, 'CAMPAIGN_CONDITION_TITLE_41', 'CAMPAIGN_CONDITION_DESCRIPTION_41', 1, 0, 1, 2, 0, 0);
INSERT INTO campaign_win_condition_pack_m (win_condition_pack_id, condition_master_id, order_id) VALUES (40, 40, 1);
INSERT INTO campaign_lose_condition_pack_m (lose_condition_pack_id, condition_master_id) VALUES (40, 41);
INSERT INTO campaign_level_m (campaign_scenario_id, difficulty, player_level, win_condition_pack_id, lose_condition_pack_id, enemy_civ, enemy_age, enemy_technology_pack_id, enemy_deck_id, reinforcement_deck_id, time_limit_sec, enemy_un_revivable, fog_enable, battle_tutorial_id, enemy_ai, enemy_ai_setting, battle_resource_get_base, battle_resource_add_interval, battle_resource_start_value) VALUES
  (1, 1, 1, 40, 40, 2, 1, 2, 40, 40, 10, 0, 0, NULL, 0, 0, 1, 1000000, 100),
  (1, 2, 1, 40, 40, 2, 1, 2, 40, 40, 15, 0, 0, NULL, 0, 0, 1, 1000000, 100),
  (1, 3, 1, 40, 40, 2, 1, 2, 40, 40, 20, 0, 0, NULL, 0, 0, 1, 1000000, 100),
  (2, 1, 1, 40, 40, 2, 1, 2, 40, 40, 15, 0, 0, NULL, 0, 0, 1, 1000000, 100),
  (2, 2, 1, 40, 40, 2, 1, 2, 40, 40, 20, 0, 0, NULL, 0, 0, 1, 1000000, 100),
  (2, 3, 1, 40, 40, 2, 1, 2, 40, 40, 25, 0, 0, NULL, 0, 0, 1, 1000000, 100);
-- Rewards of a win: wood and food the first time a level is cleared, less food after.
INSERT INTO campaign_reward_m (id, campaign_scenario_id, difficulty, is_first, game_element_type, element_m_id, amount, rate) VALUES
  (40, 1, 1, 1, 3, 0, 100, 1000000), (41, 1, 1, 1, 1, 0, 100, 1000000), (42, 1, 1, 0, 1, 0, 20, 1000000),
  (43, 1, 2, 1, 3, 0, 150, 1000000), (44, 1, 2, 0, 1, 0, 30, 1000000),
  (45, 1, 3, 1, 3, 0, 200, 1000000), (46, 1, 3, 0, 1, 0, 40, 1000000),
  (47, 2, 1, 1, 3, 0, 120, 1000000), (48, 2, 1, 0, 1, 0, 20, 1000000),
  (49, 2, 2, 1, 3, 0, 170, 1000000), (50, 2, 2, 0, 1, 0, 30, 1000000),
  (51, 2, 3, 1, 3, 0, 220, 1000000), (52, 2, 3, 0, 1, 0, 40, 1000000);
INSERT INTO dic_m (dic_key, en, ja, zht, ko) VALUES
  ('CAMPAIGN_CATEGORY_SUBJECT_1', 'The Borderlands', '辺境', NULL, NULL),
  ('CAMPAIGN_SCENARIO_SUBJECT_1', 'The Ford', '浅瀬', NULL, NULL),
  ('CAMPAIGN_SCENARIO_DESCRIPTION_1', 'Take the ford from the Celts.', 'ケルトから浅瀬を奪え。', NULL, NULL),
  ('CAMPAIGN_SCENARIO_SUBJECT_2', 'The Hill Fort', '丘の砦', NULL, NULL),
  ('CAMPAIGN_SCENARIO_DESCRIPTION_2', 'Storm the hill fort.', '丘の砦を攻め落とせ。', NULL, NULL),
  ('BATTLE_MAP_DESCRIPTION_40', 'A river plain.', '川沿いの平原', NULL, NULL),
  ('BATTLE_MAP_DESCRIPTION_41', 'A river plain.', '川沿いの平原', NULL, NULL),
  ('CAMPAIGN_CONDITION_TITLE_40', 'Hold out', '持ちこたえる', NULL, NULL),
  ('CAMPAIGN_CONDITION_DESCRIPTION_40', 'Hold out until the time runs out.', '制限時間まで持ちこたえる。', NULL, NULL),
  ('CAMPAIGN_CONDITION_TITLE_41', 'Your garrison falls', '自軍の拠点が陥落', NULL, NULL),
  ('CAMPAIGN_CONDITION_DESCRIPTION_41', 'Your garrison is destroyed.', '自軍の拠点が破壊される。', NULL, NULL);
-- Army, civilization and heroes (issue 22; ids 20-39): a training building, two soldiers and two
-- siege weapons, three ages with their costs and effects, civilization levels, a technology tree,
-- three heroes to start with for each civilization, hero levels and caps, enchant items, and the
-- costs of a merge.

-- The barracks (2 x 2, soldier training: militia): levels 1 and 2 (cost, build time, the
-- civilization exp its completion gives), two at player level 1; the soldiers it houses, how many
-- it trains at once and the cost cut of its level; the soldiers it trains (cost of one, seconds).
INSERT INTO building_m (building_m_id, name, civilization_m_id, age, graphic, size_x, size_y, destroy_enabled, storage_enabled, sort, release_start, release_end, building_category, select_se, ambient_se) VALUES
  (20, 'BUILDING_NAME_BARRACKS', NULL, 1, 'barracks', 2, 2, 1, 0, 3, 0, 2000000000, 20, '', '');
INSERT INTO building_level_m (building_m_id, building_level, description, short_description, cost_food, cost_wood, cost_stone, cost_gold, cost_money, period_build, period_remove, gain_civ_exp) VALUES
  (20, 1, 'BUILDING_DESCRIPTION_BARRACKS', '', 0, 100, 0, 0, 0, 30, 0, 100),
  (20, 2, 'BUILDING_DESCRIPTION_BARRACKS', '', 0, 300, 100, 0, 0, 300, 0, 200);
INSERT INTO building_limit_m (building_m_id, min_player_level, build_limit) VALUES (20, 1, 2);
INSERT INTO building_graphic_m (building_m_id, age, civilization_common, grade) VALUES (20, 1, 1, 0);
INSERT INTO building_soldier_stock_m (building_m_id, building_level, capacity) VALUES (20, 1, 30), (20, 2, 60);
INSERT INTO building_soldier_training_level_m (building_m_id, building_level, simultaneously_training_count, cost_resource_rate) VALUES
  (20, 1, 10, 0), (20, 2, 20, 50000);
INSERT INTO building_soldier_training_type_m (building_m_id, battle_soldier_m_id, cost_food, cost_wood, cost_stone, cost_gold, period_produce_sec) VALUES
  (20, 1, 30, 10, 0, 0, 10),
  (20, 20, 20, 30, 0, 0, 15);

-- The spearman (technology 20 opens it), and both soldiers' look in each civilization (the
-- civilizations past the second wear the first one's).
INSERT INTO battle_soldier_m (id, soldier_type, name, description, short_description, required_technology_m_id, base_battle_power, cost, hp, attack_power, defense_power, range_defense_power, attack_speed, max_attack_range, move_speed, period_produce_sec, range_attack_flag) VALUES
  (20, 20, 'SOLDIER_NAME_20', 'SOLDIER_DESCRIPTION_20', '', 20, 12, 1, 120, 8, 2, 1, 1000000, 1, 1000000, 1, 0);
INSERT INTO battle_soldier_category_m (soldier_type, soldier_category) VALUES (20, 20);
INSERT INTO battle_soldier_graphic_m (battle_soldier_m_id, civilization_m_id, graphic, soldier_texture, horse_model_type, horse_texture_type, graphic_2d) VALUES
  (1, 2, 'unit-militia-civ02', 'unit-texture-militia-civ02', 1, 1, 'militia-civ02'),
  (1, 3, 'unit-militia-civ01', 'unit-texture-militia-civ01', 1, 1, 'militia-civ01'),
  (1, 4, 'unit-militia-civ01', 'unit-texture-militia-civ01', 1, 1, 'militia-civ01'),
  (1, 5, 'unit-militia-civ01', 'unit-texture-militia-civ01', 1, 1, 'militia-civ01'),
  (1, 6, 'unit-militia-civ01', 'unit-texture-militia-civ01', 1, 1, 'militia-civ01'),
  (1, 7, 'unit-militia-civ01', 'unit-texture-militia-civ01', 1, 1, 'militia-civ01'),
  (1, 8, 'unit-militia-civ01', 'unit-texture-militia-civ01', 1, 1, 'militia-civ01'),
  (1, 9, 'unit-militia-civ01', 'unit-texture-militia-civ01', 1, 1, 'militia-civ01'),
  (20, 1, 'unit-spearman-civ01', 'unit-texture-spearman-civ01', 1, 1, 'spearman-civ01'),
  (20, 2, 'unit-spearman-civ02', 'unit-texture-spearman-civ02', 1, 1, 'spearman-civ02'),
  (20, 3, 'unit-spearman-civ01', 'unit-texture-spearman-civ01', 1, 1, 'spearman-civ01'),
  (20, 4, 'unit-spearman-civ01', 'unit-texture-spearman-civ01', 1, 1, 'spearman-civ01'),
  (20, 5, 'unit-spearman-civ01', 'unit-texture-spearman-civ01', 1, 1, 'spearman-civ01'),
  (20, 6, 'unit-spearman-civ01', 'unit-texture-spearman-civ01', 1, 1, 'spearman-civ01'),
  (20, 7, 'unit-spearman-civ01', 'unit-texture-spearman-civ01', 1, 1, 'spearman-civ01'),
  (20, 8, 'unit-spearman-civ01', 'unit-texture-spearman-civ01', 1, 1, 'spearman-civ01'),
  (20, 9, 'unit-spearman-civ01', 'unit-texture-spearman-civ01', 1, 1, 'spearman-civ01');

-- Siege weapons: a ram (technology 22) and a mangonel (technology 23, which the second age opens).
INSERT INTO battle_weapon_siege_m (battle_weapon_siege_m_id, weapon_siege_type, weapon_siege_category, weapon_siege_group, level, technology_m_id, name, description, sort, base_battle_power, battle_cap, cost, hp, field_view, attack_power, defense_power, range_defense_power, attack_speed, max_attack_range, move_speed, period_produce_sec) VALUES
  (20, 2050, 3040, 10, 1, 22, 'WEAPON_NAME_20', 'WEAPON_DESCRIPTION_20', 1, 30, 1, 20, 500, 5, 40, 5, 10, 2000000, 1, 500000, 20),
  (21, 2020, 3020, 11, 1, 23, 'WEAPON_NAME_21', 'WEAPON_DESCRIPTION_21', 2, 40, 1, 30, 300, 9, 50, 2, 2, 3000000, 8, 400000, 30);
INSERT INTO battle_weapon_siege_graphic_m (battle_weapon_siege_m_id, civilization_m_id, graphic, graphic_2d, battle_thumbnail_graphic, texture) VALUES
  (20, 1, 'unit-ram', 'ram', 'ram', 'unit-texture-ram'), (20, 2, 'unit-ram', 'ram', 'ram', 'unit-texture-ram'),
  (20, 3, 'unit-ram', 'ram', 'ram', 'unit-texture-ram'), (20, 4, 'unit-ram', 'ram', 'ram', 'unit-texture-ram'),
  (20, 5, 'unit-ram', 'ram', 'ram', 'unit-texture-ram'), (20, 6, 'unit-ram', 'ram', 'ram', 'unit-texture-ram'),
  (20, 7, 'unit-ram', 'ram', 'ram', 'unit-texture-ram'), (20, 8, 'unit-ram', 'ram', 'ram', 'unit-texture-ram'),
  (20, 9, 'unit-ram', 'ram', 'ram', 'unit-texture-ram'),
  (21, 1, 'unit-mangonel', 'mangonel', 'mangonel', 'unit-texture-mangonel'), (21, 2, 'unit-mangonel', 'mangonel', 'mangonel', 'unit-texture-mangonel'),
  (21, 3, 'unit-mangonel', 'mangonel', 'mangonel', 'unit-texture-mangonel'), (21, 4, 'unit-mangonel', 'mangonel', 'mangonel', 'unit-texture-mangonel'),
  (21, 5, 'unit-mangonel', 'mangonel', 'mangonel', 'unit-texture-mangonel'), (21, 6, 'unit-mangonel', 'mangonel', 'mangonel', 'unit-texture-mangonel'),
  (21, 7, 'unit-mangonel', 'mangonel', 'mangonel', 'unit-texture-mangonel'), (21, 8, 'unit-mangonel', 'mangonel', 'mangonel', 'unit-texture-mangonel'),
  (21, 9, 'unit-mangonel', 'mangonel', 'mangonel', 'unit-texture-mangonel');

-- Three ages for each civilization: the second asks 300 food and wood and a minute, the third
-- also stone and gold, five minutes and civilization level 2. Civilization levels 2 and 3 (the
-- exp they start at, the civilization points they give).
INSERT INTO civilization_age_m (civilization_m_id, age, increase_age_period, increase_age_food, increase_age_wood, increase_age_stone, increase_age_gold, increase_age_level) VALUES
  (1, 1, 0, 0, 0, 0, 0, 1), (1, 2, 60, 300, 300, 0, 0, 1), (1, 3, 300, 800, 800, 200, 200, 2),
  (2, 1, 0, 0, 0, 0, 0, 1), (2, 2, 60, 300, 300, 0, 0, 1), (2, 3, 300, 800, 800, 200, 200, 2),
  (3, 1, 0, 0, 0, 0, 0, 1), (3, 2, 60, 300, 300, 0, 0, 1), (3, 3, 300, 800, 800, 200, 200, 2),
  (4, 1, 0, 0, 0, 0, 0, 1), (4, 2, 60, 300, 300, 0, 0, 1), (4, 3, 300, 800, 800, 200, 200, 2),
  (5, 1, 0, 0, 0, 0, 0, 1), (5, 2, 60, 300, 300, 0, 0, 1), (5, 3, 300, 800, 800, 200, 200, 2),
  (6, 1, 0, 0, 0, 0, 0, 1), (6, 2, 60, 300, 300, 0, 0, 1), (6, 3, 300, 800, 800, 200, 200, 2),
  (7, 1, 0, 0, 0, 0, 0, 1), (7, 2, 60, 300, 300, 0, 0, 1), (7, 3, 300, 800, 800, 200, 200, 2),
  (8, 1, 0, 0, 0, 0, 0, 1), (8, 2, 60, 300, 300, 0, 0, 1), (8, 3, 300, 800, 800, 200, 200, 2),
  (9, 1, 0, 0, 0, 0, 0, 1), (9, 2, 60, 300, 300, 0, 0, 1), (9, 3, 300, 800, 800, 200, 200, 2);
INSERT INTO civilization_level_m (civilization_m_id, level, level_exp, civilization_point) VALUES
  (1, 2, 100, 20), (1, 3, 300, 30), (2, 2, 100, 20), (2, 3, 300, 30), (3, 2, 100, 20), (3, 3, 300, 30),
  (4, 2, 100, 20), (4, 3, 300, 30), (5, 2, 100, 20), (5, 3, 300, 30), (6, 2, 100, 20), (6, 3, 300, 30),
  (7, 2, 100, 20), (7, 3, 300, 30), (8, 2, 100, 20), (8, 3, 300, 30), (9, 2, 100, 20), (9, 3, 300, 30);
-- Their effects in battle, growing with the age: the Britons' militia strike harder, the Celts'
-- spearmen last longer (rates in millionths).
INSERT INTO civilization_effect_m (effect_id, effect_target, description) VALUES
  (20, 1002, 'CIVILIZATION_EFFECT_20'), (21, 1002, 'CIVILIZATION_EFFECT_21');
INSERT INTO civilization_battle_soldier_strengthen_m (effect_id, soldier_category, ability_type) VALUES (20, 10, 2), (21, 20, 1);
INSERT INTO civilization_effect_age_m (civilization_m_id, age, effect_id, effect_value, effect_value_type) VALUES
  (1, 1, 20, 100000, 1), (1, 2, 20, 150000, 1), (1, 3, 20, 200000, 1),
  (2, 1, 21, 100000, 1), (2, 2, 21, 150000, 1), (2, 3, 21, 200000, 1);

-- The technology tree (every civilization's): in Units the spearman (5 points), then a tenth off the
-- militia's training time (5), then a tenth off their cost (second age, 10); in Siege the ram (5)
-- and the mangonel, which the second age opens by itself; in Empire a tenth more food, likewise.
-- Each tree starts at a root tile (0, 0).
INSERT INTO technology_m (technology_m_id, name, effect_description, target_category, age, level, age_unlock, campaign_scenario_id, civilization_point_to_unlock, effect_value, effect_factor, is_display_no_rate, value_unit, graphic, common_bundle, background_graphic, confirm_background_graphic, class_icon_graphic) VALUES
  (20, 'TECHNOLOGY_NAME_20', 'TECHNOLOGY_EFFECT_20', 1, 1, 1, 0, NULL, 5, 0, 0, 1, '', 'technology-spearman', 1, '', '', ''),
  (21, 'TECHNOLOGY_NAME_21', 'TECHNOLOGY_EFFECT_21', 6, 1, 1, 0, NULL, 5, 10, 0.1, 0, '%', 'technology-militia-time', 1, '', '', ''),
  (22, 'TECHNOLOGY_NAME_22', 'TECHNOLOGY_EFFECT_22', 3, 1, 1, 0, NULL, 5, 0, 0, 1, '', 'technology-ram', 1, '', '', ''),
  (23, 'TECHNOLOGY_NAME_23', 'TECHNOLOGY_EFFECT_23', 3, 2, 1, 1, NULL, 0, 0, 0, 1, '', 'technology-mangonel', 1, '', '', ''),
  (24, 'TECHNOLOGY_NAME_24', 'TECHNOLOGY_EFFECT_24', 5, 2, 1, 0, NULL, 10, 10, 0.1, 0, '%', 'technology-militia-cost', 1, '', '', ''),
  (25, 'TECHNOLOGY_NAME_25', 'TECHNOLOGY_EFFECT_25', 4, 2, 1, 1, NULL, 0, 10, 0.1, 0, '%', 'technology-food', 1, '', '', '');
INSERT INTO technology_civilization_m (technology_m_id, civilization_m_id) VALUES
  (20, 1), (20, 2), (20, 3), (20, 4), (20, 5), (20, 6), (20, 7), (20, 8), (20, 9),
  (21, 1), (21, 2), (21, 3), (21, 4), (21, 5), (21, 6), (21, 7), (21, 8), (21, 9),
  (22, 1), (22, 2), (22, 3), (22, 4), (22, 5), (22, 6), (22, 7), (22, 8), (22, 9),
  (23, 1), (23, 2), (23, 3), (23, 4), (23, 5), (23, 6), (23, 7), (23, 8), (23, 9),
  (24, 1), (24, 2), (24, 3), (24, 4), (24, 5), (24, 6), (24, 7), (24, 8), (24, 9),
  (25, 1), (25, 2), (25, 3), (25, 4), (25, 5), (25, 6), (25, 7), (25, 8), (25, 9);
INSERT INTO technology_precondition_m (technology_m_id, pre_technology_m_id) VALUES (21, 20), (24, 21);
INSERT INTO technology_interior_soldier_time_m (technology_m_id, soldier_category, effect_rate) VALUES (21, 10, 100000);
INSERT INTO technology_interior_soldier_cost_m (technology_m_id, soldier_category, effect_rate) VALUES (24, 10, 100000);
INSERT INTO technology_interior_production_m (technology_m_id, resource_type, effect_rate) VALUES (25, 1, 100000);
INSERT INTO technology_tile_mesh_m (category_id, x, y, technology_m_id, tile_type) VALUES
  (1, 0, 0, NULL, 17), (1, 1, 0, 20, 1), (1, 2, 0, 21, 1), (1, 3, 0, 24, 15),
  (4, 0, 0, NULL, 17), (4, 1, 0, 22, 1), (4, 2, 0, 23, 15),
  (6, 0, 0, NULL, 17), (6, 1, 0, 25, 15);

-- Heroes: two more of the Britons and three of the Celts (rarity 1, the first hero's skill); each
-- civilization starts with three (the civilizations past the second with the Britons' three).
-- Levels 1-5 (exp each starts at and the next needs, the soldiers the hero leads and their kind);
-- a hero of rarity 1 reaches level 3, or 5 after a cap-up.
INSERT INTO hero_m (hero_m_id, name, description, rarity, civilization_m_id, skill_m_id, graphic, hero_animation, horse_model_type, horse_texture_type, voice_se) VALUES
  (20, 'HERO_NAME_20', '', 1, 1, 1, 'hero-020', 'hero', 1, 1, '20'),
  (21, 'HERO_NAME_21', '', 1, 1, 1, 'hero-021', 'hero', 1, 1, '21'),
  (22, 'HERO_NAME_22', '', 1, 2, 1, 'hero-022', 'hero', 1, 1, '22'),
  (23, 'HERO_NAME_23', '', 1, 2, 1, 'hero-023', 'hero', 1, 1, '23'),
  (24, 'HERO_NAME_24', '', 1, 2, 1, 'hero-024', 'hero', 1, 1, '24');
INSERT INTO initial_heroes_m (civilization_m_id, sort_id, hero_m_id) VALUES
  (1, 1, 1), (1, 2, 20), (1, 3, 21), (2, 1, 22), (2, 2, 23), (2, 3, 24),
  (3, 1, 1), (3, 2, 20), (3, 3, 21), (4, 1, 1), (4, 2, 20), (4, 3, 21), (5, 1, 1), (5, 2, 20), (5, 3, 21),
  (6, 1, 1), (6, 2, 20), (6, 3, 21), (7, 1, 1), (7, 2, 20), (7, 3, 21), (8, 1, 1), (8, 2, 20), (8, 3, 21),
  (9, 1, 1), (9, 2, 20), (9, 3, 21);
INSERT INTO hero_level_m (hero_m_id, level, level_exp, next_level_exp, max_number_of_soldier, sortie_time, soldier_category, soldier_type, bonus_parameter1, parameter1_rate, bonus_parameter2, parameter2_rate, bonus_parameter3, parameter3_rate) VALUES
  (1, 2, 100, 250, 12, 5, 10, 10, 0, NULL, 0, NULL, 0, NULL), (1, 3, 250, 450, 14, 5, 10, 10, 0, NULL, 0, NULL, 0, NULL),
  (1, 4, 450, 700, 16, 5, 10, 10, 0, NULL, 0, NULL, 0, NULL), (1, 5, 700, 1000, 18, 5, 10, 10, 0, NULL, 0, NULL, 0, NULL),
  (20, 1, 0, 100, 10, 5, 20, 20, 0, NULL, 0, NULL, 0, NULL), (20, 2, 100, 250, 12, 5, 20, 20, 0, NULL, 0, NULL, 0, NULL),
  (20, 3, 250, 450, 14, 5, 20, 20, 0, NULL, 0, NULL, 0, NULL), (20, 4, 450, 700, 16, 5, 20, 20, 0, NULL, 0, NULL, 0, NULL),
  (20, 5, 700, 1000, 18, 5, 20, 20, 0, NULL, 0, NULL, 0, NULL),
  (21, 1, 0, 100, 10, 5, 10, 10, 0, NULL, 0, NULL, 0, NULL), (21, 2, 100, 250, 12, 5, 10, 10, 0, NULL, 0, NULL, 0, NULL),
  (21, 3, 250, 450, 14, 5, 10, 10, 0, NULL, 0, NULL, 0, NULL), (21, 4, 450, 700, 16, 5, 10, 10, 0, NULL, 0, NULL, 0, NULL),
  (21, 5, 700, 1000, 18, 5, 10, 10, 0, NULL, 0, NULL, 0, NULL),
  (22, 1, 0, 100, 10, 5, 10, 10, 0, NULL, 0, NULL, 0, NULL), (22, 2, 100, 250, 12, 5, 10, 10, 0, NULL, 0, NULL, 0, NULL),
  (22, 3, 250, 450, 14, 5, 10, 10, 0, NULL, 0, NULL, 0, NULL), (22, 4, 450, 700, 16, 5, 10, 10, 0, NULL, 0, NULL, 0, NULL),
  (22, 5, 700, 1000, 18, 5, 10, 10, 0, NULL, 0, NULL, 0, NULL),
  (23, 1, 0, 100, 10, 5, 20, 20, 0, NULL, 0, NULL, 0, NULL), (23, 2, 100, 250, 12, 5, 20, 20, 0, NULL, 0, NULL, 0, NULL),
  (23, 3, 250, 450, 14, 5, 20, 20, 0, NULL, 0, NULL, 0, NULL), (23, 4, 450, 700, 16, 5, 20, 20, 0, NULL, 0, NULL, 0, NULL),
  (23, 5, 700, 1000, 18, 5, 20, 20, 0, NULL, 0, NULL, 0, NULL),
  (24, 1, 0, 100, 10, 5, 10, 10, 0, NULL, 0, NULL, 0, NULL), (24, 2, 100, 250, 12, 5, 10, 10, 0, NULL, 0, NULL, 0, NULL),
  (24, 3, 250, 450, 14, 5, 10, 10, 0, NULL, 0, NULL, 0, NULL), (24, 4, 450, 700, 16, 5, 10, 10, 0, NULL, 0, NULL, 0, NULL),
  (24, 5, 700, 1000, 18, 5, 10, 10, 0, NULL, 0, NULL, 0, NULL);
INSERT INTO hero_level_cap_m (rarity, level_cap_up_count, level_cap) VALUES (1, 0, 3), (1, 1, 5);

-- Enchanting: two items that give a hero exp (100 and 300), which the shop sells (the small one
-- for 10 gems in the item shop or 50 social points, the large one for 100 social points), and
-- what one item costs by the hero's level.
INSERT INTO item_m (item_m_id, sort_id, name, description, use_message, effect_type, effect_value, effect_value2, graphic, thumbnail_graphic, atlas) VALUES
  (20, 20, 'ITEM_NAME_20', 'ITEM_DESCRIPTION_20', '', 2, 100, 0, 'item-enchant-small', 'item-enchant-small', 1),
  (21, 21, 'ITEM_NAME_21', 'ITEM_DESCRIPTION_21', '', 2, 300, 0, 'item-enchant-large', 'item-enchant-large', 1);
INSERT INTO shop_commodity_m (id, shop_type, shop_title, description, release_start, release_end, game_element_type, element_m_id, cost_type, default_cost, buying_limit, num_days_reset_limit, commodity_amount, newcomer_hours, graphic, atlas) VALUES
  (20, 2, 'ITEM_NAME_20', 'ITEM_DESCRIPTION_20', 0, 2000000000, 10, 20, 1, 10, NULL, NULL, 1, NULL, 'item-enchant-small', 1),
  (21, 4, 'ITEM_NAME_20', 'ITEM_DESCRIPTION_20', 0, 2000000000, 10, 20, 2, 50, NULL, NULL, 1, NULL, 'item-enchant-small', 1),
  (22, 4, 'ITEM_NAME_21', 'ITEM_DESCRIPTION_21', 0, 2000000000, 10, 21, 2, 100, NULL, NULL, 1, NULL, 'item-enchant-large', 1);
INSERT INTO merge_cost_enchant_m (hero_level, food, wood, stone, gold) VALUES
  (1, 50, 50, 0, 0), (2, 100, 100, 0, 0), (3, 150, 150, 0, 0), (4, 200, 200, 0, 0), (5, 250, 250, 0, 0);

INSERT INTO dic_m (dic_key, en, ja, zht, ko) VALUES
  ('BUILDING_NAME_BARRACKS', 'Barracks', '兵舎', NULL, NULL),
  ('BUILDING_DESCRIPTION_BARRACKS', 'Trains militia and spearmen and houses them.', '民兵と槍兵を訓練し、駐屯させます。', NULL, NULL),
  ('SOLDIER_NAME_1', 'Militia', '民兵', NULL, NULL),
  ('SOLDIER_NAME_20', 'Spearman', '槍兵', NULL, NULL),
  ('SOLDIER_DESCRIPTION_20', 'Strong against cavalry.', '騎兵に強い歩兵です。', NULL, NULL),
  ('WEAPON_NAME_20', 'Battering Ram', '破城槌', NULL, NULL),
  ('WEAPON_DESCRIPTION_20', 'Breaks buildings at close range.', '近くの建物を打ち壊します。', NULL, NULL),
  ('WEAPON_NAME_21', 'Mangonel', 'マンゴネル', NULL, NULL),
  ('WEAPON_DESCRIPTION_21', 'Hurls stones from afar.', '遠くから石を投げつけます。', NULL, NULL),
  ('CIVILIZATION_EFFECT_20', 'Militia attack +{0}', '民兵の攻撃力+{0}', NULL, NULL),
  ('CIVILIZATION_EFFECT_21', 'Spearman HP +{0}', '槍兵のHP+{0}', NULL, NULL),
  ('TECHNOLOGY_NAME_20', 'Spearman', '槍兵', NULL, NULL),
  ('TECHNOLOGY_EFFECT_20', 'Barracks can train spearmen.', '兵舎で槍兵を訓練できるようになります。', NULL, NULL),
  ('TECHNOLOGY_NAME_21', 'Drill', '教練', NULL, NULL),
  ('TECHNOLOGY_EFFECT_21', 'Militia train faster.', '民兵の訓練時間が短くなります。', NULL, NULL),
  ('TECHNOLOGY_NAME_22', 'Battering Ram', '破城槌', NULL, NULL),
  ('TECHNOLOGY_EFFECT_22', 'Battering rams can be used in battle.', '戦闘で破城槌を使えるようになります。', NULL, NULL),
  ('TECHNOLOGY_NAME_23', 'Mangonel', 'マンゴネル', NULL, NULL),
  ('TECHNOLOGY_EFFECT_23', 'Mangonels can be used in battle.', '戦闘でマンゴネルを使えるようになります。', NULL, NULL),
  ('TECHNOLOGY_NAME_24', 'Conscription', '徴兵', NULL, NULL),
  ('TECHNOLOGY_EFFECT_24', 'Militia cost less to train.', '民兵の訓練費用が安くなります。', NULL, NULL),
  ('TECHNOLOGY_NAME_25', 'Horse Collar', '馬具', NULL, NULL),
  ('TECHNOLOGY_EFFECT_25', 'Farms yield more food.', '食料の生産量が増えます。', NULL, NULL),
  ('HERO_NAME_20', 'Boudica', 'ブーディカ', NULL, NULL),
  ('HERO_NAME_21', 'Alfred', 'アルフレッド', NULL, NULL),
  ('HERO_NAME_22', 'Brian Boru', 'ブライアン・ボル', NULL, NULL),
  ('HERO_NAME_23', 'Vercingetorix', 'ウェルキンゲトリクス', NULL, NULL),
  ('HERO_NAME_24', 'William Wallace', 'ウィリアム・ウォレス', NULL, NULL),
  ('ITEM_NAME_20', 'Training Scroll', '訓練の書', NULL, NULL),
  ('ITEM_DESCRIPTION_20', 'Gives a hero 100 exp when enchanted.', '強化すると武将に経験値100を与えます。', NULL, NULL),
  ('ITEM_NAME_21', 'War Manual', '兵法書', NULL, NULL),
  ('ITEM_DESCRIPTION_21', 'Gives a hero 300 exp when enchanted.', '強化すると武将に経験値300を与えます。', NULL, NULL);
-- A new city's town centre houses thirty soldiers, which the city tutorial's end fills with the
-- first soldier (INITIAL_SOLDIER_ID): the three heroes of the first deck lead ten each.
INSERT INTO building_soldier_stock_m (building_m_id, building_level, capacity) VALUES (1, 1, 30);

-- Async battles (battles, continued): the world map's first category shows two NPCs (the Celts,
-- deck 41: one hero leading ten militia) until the player's first win, after it the other players;
-- the honor classes (bronze, silver, gold: the points that promote and demote, the resource bonus
-- of a win against an NPC); a raid intercepted brings its class's rewards; a campaign win leaves
-- a treasure of these kinds (food, wood) on its category.
INSERT INTO deck_pack_m (deck_pack_id, order_id, hero_m_id, hero_level, soldier_id, soldier_quantity, enemy_ai) VALUES
  (41, 0, 22, 1, 1, 10, NULL);
INSERT INTO battle_npc_m (battle_npc_id, campaign_category_id, name, level, title_m_id, civilization_m_id, civilization_age, civilization_level, icon_hero_m_id, tier_class_m_id, deck_pack_m_id, technology_pack_id) VALUES
  (40, 1, 'BATTLE_NPC_NAME_40', 1, 0, 2, 1, 1, 22, 40, 41, 2),
  (41, 1, 'BATTLE_NPC_NAME_41', 2, 0, 2, 1, 1, 23, 40, 41, 2);
INSERT INTO tier_classes_m (id, tier_type, class_number, title, promotion_point, demotion_point, resources_bonus, battle_resource_get_base, battle_resource_add_interval, battle_resource_start_value, enemy_ai, enemy_ai_setting) VALUES
  (40, 3, 1, 'TIER_TITLE_40', 100, 0, 10, 1, 1000000, 100, 0, 0),
  (41, 2, 1, 'TIER_TITLE_41', 200, 100, 20, 1, 1000000, 100, 0, 0),
  (42, 1, 1, 'TIER_TITLE_42', 300, 200, 30, 1, 1000000, 100, 0, 0);
INSERT INTO battle_rob_reward_m (tier_class_m_id, game_element_type, element_m_id, amount) VALUES
  (40, 2, 0, 50), (40, 10, 400, 1), (41, 2, 0, 80), (41, 10, 400, 1), (42, 2, 0, 120), (42, 10, 401, 1);
INSERT INTO world_map_treasure_m (game_element_type) VALUES (1), (3);
-- Boost items (chosen on the preparation screen): half again the resources of a win, a fifth more
-- to the heroes' abilities, a fifth more dominance points. A first clear of the first scenario
-- gives two of the first and one of the second.
INSERT INTO item_m (item_m_id, sort_id, name, description, use_message, effect_type, effect_value, effect_value2, graphic, thumbnail_graphic, atlas) VALUES
  (400, 400, 'ITEM_NAME_400', 'ITEM_DESCRIPTION_400', 'ITEM_USE_MESSAGE_400', 9, 1500000, 0, 'item-boost-resource', 'item-boost-resource', 1),
  (401, 401, 'ITEM_NAME_401', 'ITEM_DESCRIPTION_401', 'ITEM_USE_MESSAGE_401', 11, 1200000, 0, 'item-boost-hero', 'item-boost-hero', 1),
  (402, 402, 'ITEM_NAME_402', 'ITEM_DESCRIPTION_402', 'ITEM_USE_MESSAGE_402', 5, 1200000, 0, 'item-boost-score', 'item-boost-score', 1);
INSERT INTO campaign_reward_m (id, campaign_scenario_id, difficulty, is_first, game_element_type, element_m_id, amount, rate) VALUES
  (53, 1, 1, 1, 10, 400, 2, 1000000), (54, 1, 1, 1, 10, 401, 1, 1000000);
-- The chronicle (from the first scenario cleared on, for a thousand days from 2026-01-01): two
-- scenarios held on battle map 40 like the campaign's (10 s and 15 s), stone and gold the first
-- time, less after.
INSERT INTO chronicle_m (chronicle_id, term_display_start, term_display_end, title, button_graphic, background_graphic, term_start, term_end) VALUES
  (40, 1767225600, 1853625600, 'CHRONICLE_TITLE_40', 'chronicle-button-40', 'chronicle-bg-40', 1767225600, 1853625600);
INSERT INTO chronicle_scenario_m (chronicle_id, chronicle_scenario_id, time_limit_sec, subject, description, background_graphic, difficulty, map_id, win_condition_pack_id, lose_condition_pack_id, enemy_civ, enemy_age, enemy_technology_pack_id, enemy_deck_id, reinforcement_deck_id, fog_enable, enemy_ai, enemy_ai_setting, battle_resource_get_base, battle_resource_add_interval, battle_resource_start_value) VALUES
  (40, 40, 10, 'CHRONICLE_SCENARIO_SUBJECT_40', 'CHRONICLE_SCENARIO_DESCRIPTION_40', 'chronicle-bg-40', 1, 40, 40, 40, 2, 1, 2, 40, 40, 0, 0, 0, 1, 1000000, 100),
  (40, 41, 15, 'CHRONICLE_SCENARIO_SUBJECT_41', 'CHRONICLE_SCENARIO_DESCRIPTION_41', 'chronicle-bg-40', 2, 40, 40, 40, 2, 1, 2, 40, 40, 0, 0, 0, 1, 1000000, 100);
INSERT INTO chronicle_reward_m (id, chronicle_id, chronicle_scenario_id, is_first, game_element_type, element_m_id, amount, rate) VALUES
  (40, 40, 40, 1, 4, 0, 100, 1000000), (41, 40, 40, 0, 4, 0, 20, 1000000),
  (42, 40, 41, 1, 2, 0, 100, 1000000), (43, 40, 41, 0, 2, 0, 20, 1000000);
-- The dominance event (players against players, from the second scenario cleared on, for a
-- thousand days from 2026-01-01) on battle map 41, its rivals' places on the world map; a battle's
-- points: 100 times the coefficients of its axes (the heroes and civilization it counts, the clear
-- time of a win); one division; the first of each ranking gets gold or a boost item; each day the
-- first battle brings gold and the first win food.
INSERT INTO dominance_m (dominance_id, dominance_type, title, start_effect_graphic, battle_bgm_start_event, battle_bgm_stop_event, event_easy_tutorial_id, term_display_start, term_event_start, term_event_end, term_display_end) VALUES
  (40, 1, 'DOMINANCE_TITLE_40', 'dominance-start-40', '', '', 0, 1767225600, 1767225600, 1853625600, 1853625600);
INSERT INTO dominance_battle_map_m (dominance_id, battle_map_id) VALUES (40, 41);
INSERT INTO dominance_world_map_position_m (dominance_id, pin_x, pin_y) VALUES (40, 200, 420), (40, 420, 220);
INSERT INTO dominance_evaluation_axis_m (dominance_id, evaluation_axis, is_only_win) VALUES (40, 1000, 0), (40, 800, 0), (40, 1, 1);
INSERT INTO dominance_evaluate_hero_m (dominance_id, hero_m_id) VALUES (40, 1), (40, 20);
INSERT INTO dominance_evaluate_civilization_m (dominance_id, civilization_m_id) VALUES (40, 1);
INSERT INTO dominance_score_coefficient_m (dominance_id, evaluation_axis, coefficient) VALUES (40, 1000, 1500000), (40, 800, 1200000), (40, 1, 2000000);
INSERT INTO dominance_tier_division_detail_m (dominance_id, division_id, name) VALUES (40, 40, 'DOMINANCE_DIVISION_40');
INSERT INTO dominance_ranking_reward_m (dominance_id, division_id, award_type, rank_range_over, ranking_reward_pack_id) VALUES
  (40, 40, 1, 1, 40), (40, 40, 2, 1, 41), (40, 40, 100, 1, 41);
INSERT INTO dominance_ranking_reward_pack_m (reward_pack_id, sort_id, game_element_type, element_m_id, amount) VALUES
  (40, 1, 2, 0, 300), (41, 1, 10, 402, 1);
WITH RECURSIVE days(day) AS (SELECT 1 UNION ALL SELECT day + 1 FROM days WHERE day < 1000)
INSERT INTO dominance_daily_reward_m (dominance_id, day, daily_id, daily_reward_type, name, description, criterion, daily_reward_pack_id)
  SELECT 40, day, 1, 1, 'DOMINANCE_DAILY_REWARD_NAME_40', 'DOMINANCE_DAILY_REWARD_DESCRIPTION_40', 1, 42 FROM days
  UNION ALL SELECT 40, day, 2, 2, 'DOMINANCE_DAILY_REWARD_NAME_41', 'DOMINANCE_DAILY_REWARD_DESCRIPTION_41', 1, 43 FROM days;
INSERT INTO dominance_daily_reward_pack_m (reward_pack_id, sort_id, game_element_type, element_m_id, amount) VALUES
  (42, 1, 2, 0, 40), (43, 1, 1, 0, 60);
INSERT INTO dic_m (dic_key, en, ja, zht, ko) VALUES
  ('BATTLE_NPC_NAME_40', 'Brennus', 'ブレンヌス', NULL, NULL),
  ('BATTLE_NPC_NAME_41', 'Cassivellaunus', 'カッシウェラウヌス', NULL, NULL),
  ('TIER_TITLE_40', 'Bronze', 'ブロンズ', NULL, NULL),
  ('TIER_TITLE_41', 'Silver', 'シルバー', NULL, NULL),
  ('TIER_TITLE_42', 'Gold', 'ゴールド', NULL, NULL),
  ('ITEM_NAME_400', 'Plunder Banner', '略奪の旗', NULL, NULL),
  ('ITEM_DESCRIPTION_400', 'A won battle brings half again its resources.', '勝利時の資源が1.5倍になります。', NULL, NULL),
  ('ITEM_USE_MESSAGE_400', 'Resources x1.5', '資源1.5倍', NULL, NULL),
  ('ITEM_NAME_401', 'War Horn', '戦の角笛', NULL, NULL),
  ('ITEM_DESCRIPTION_401', 'Heroes fight a fifth harder in the battle.', '戦闘中、武将の能力が2割上がります。', NULL, NULL),
  ('ITEM_USE_MESSAGE_401', 'Heroes +20%', '武将+20%', NULL, NULL),
  ('ITEM_NAME_402', 'Laurel', '月桂冠', NULL, NULL),
  ('ITEM_DESCRIPTION_402', 'A dominance battle brings a fifth more points.', '天下統一大戦の得点が2割増えます。', NULL, NULL),
  ('ITEM_USE_MESSAGE_402', 'Points +20%', '得点+20%', NULL, NULL),
  ('CHRONICLE_TITLE_40', 'Chronicle of the Isles', '島々の記', NULL, NULL),
  ('CHRONICLE_SCENARIO_SUBJECT_40', 'The Landing', '上陸', NULL, NULL),
  ('CHRONICLE_SCENARIO_DESCRIPTION_40', 'Hold the beach until the fleet is ashore.', '艦隊が上陸するまで浜を守れ。', NULL, NULL),
  ('CHRONICLE_SCENARIO_SUBJECT_41', 'The Wall', '長城', NULL, NULL),
  ('CHRONICLE_SCENARIO_DESCRIPTION_41', 'Hold the wall against the raiders.', '襲撃者から長城を守れ。', NULL, NULL),
  ('DOMINANCE_TITLE_40', 'War of the Isles', '島々の大戦', NULL, NULL),
  ('DOMINANCE_DIVISION_40', 'First Division', '第一部', NULL, NULL),
  ('DOMINANCE_DAILY_REWARD_NAME_40', 'Fight a battle', '1回戦う', NULL, NULL),
  ('DOMINANCE_DAILY_REWARD_DESCRIPTION_40', 'Fight one battle of the event today.', '今日、大戦で1回戦う。', NULL, NULL),
  ('DOMINANCE_DAILY_REWARD_NAME_41', 'Win a battle', '1回勝つ', NULL, NULL),
  ('DOMINANCE_DAILY_REWARD_DESCRIPTION_41', 'Win one battle of the event today.', '今日、大戦で1回勝つ。', NULL, NULL);
-- The battle's auto mode from the first scenario cleared on.
INSERT INTO aoe_constant (constant_key, constant_value) VALUES ('BATTLE_UNLOCK_AUTO_MODE_SCENARIO', 1);
