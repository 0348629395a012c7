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
  ('COST_DECK_ENABLE_PAGE', 50),
  ('COST_PENALTY_COEFFICIENT_UNIQUE_SOLDIER', 1500000),
  ('MAX_DECK_ENABLE_PAGE', 3),
  ('EXPLORE_BASE_RATE', 1000000),
  ('EXPLORE_BE_FRIEND_AT_RATE', 1000000),
  ('EXPLORE_AMOUNT_RATE', 1),
  ('EXPLORED_AMOUNT_RATE', 1),
  ('MAX_EXPLORE_AMOUNT', 3),
  ('RESOURCE_CONTRIBUTION_WOOD_PROPORTION', 10),
  ('RESOURCE_CONTRIBUTION_FOOD_PROPORTION', 10),
  ('RESOURCE_CONTRIBUTION_GOLD_PROPORTION', 10),
  ('RESOURCE_CONTRIBUTION_STONE_PROPORTION', 10),
  ('RESOURCE_CONTRIBUTION_AMOUNT', 10),
  ('RESOURCE_CONTRIBUTION_NEXT_AMOUNT', 100),
  ('RESOURCE_CONTRIBUTION_PUSH_SECOND', 1),
  ('MARKETPLACE_GIVING_MIN_LOT', 100),
  ('MAX_MESSAGE_NUMBER', 0),
  ('MESSAGE_PER_PAGE', 20),
  ('ALLIANCE_SCOUT_PER_PAGE', 20),
  ('ALLIANCE_SCOUT_OPEN_INTERVAL', 3600),
  ('ALLIANCE_MEMBER_ASSIST_INTERVAL', 3600),
  ('ALLIANCE_MEMBER_ASSIST_RESOURCE', 30),
  ('ALLIANCE_TRANSFER_LOCK_INTERVAL', 60),
  ('ALLIANCE_NAME_CHANGE_INTERVAL', 3600),
  ('ALLIANCE_REVENGE_TIME_LIMIT', 86400),
  ('ALLIANCE_REVENGE_LIST_LIMIT', 20),
  ('ALLIANCE_PERSON_REVENGE_LIMIT', 3),
  ('ALLIANCE_SCOUT_MAX_NUMBER', 50),
  ('ALLIANCE_MEMBER_LIST_ONLINE', 600),
  ('COUNTRY_M_ID_DEFAULT', 1),
  ('UNLOCK_BATTLE_SYNC_SCENARIO_NUMBER', 0),
  ('ARENA_RANKING_SCROLL_NUMBER', 20),
  ('BATTLE_ARENA_OUT_OF_PERIOD_EXTRA_TIME', 0),
  ('BATTLE_ARENA_END_SUMMARY_TIME', 3600),
  ('ASYNC_UNLOCK_SCENARIO_NUMBER', 1),
  ('TIRE_GOLD_WIN_CONSECUTIVE_AMOUNT', 3),
  ('ASYNC_CHANGE_BASE_COST', 10),
  ('BUILDING_APPEARANCE_CHANGE_RATE', 500000),
  ('BATTLE_BUILDING_AMOUNT', 0),
  ('BATTLE_WEAPON_AMOUNT', 0),
  ('BATTLE_RESOURCE_AMOUNT', 100),
  ('BATTLE_RESOURCE_FIRST_AMOUNT', 2),
  ('BATTLE_RESOURCE_SET_INTERVAL', 30000000),
  ('BATTLE_RESOURCE_START_VALUE', 100),
  ('BATTLE_RESOURCE_GET_LIMIT', 200),
  ('BATTLE_RESOURCE_GET_BASE', 1),
  ('BATTLE_RESOURCE_GET_BASE_ADD_INTERVAL', 1000000),
  ('BATTLE_RESOURCE_GET_WAIT_TIME', 0),
  ('BATTLE_RECOVERY_BR_RATE', 0),
  ('BATTLE_RECOVERY_WEAPON_BR_RATE', 500000),
  ('BATTLE_RECOVERY_TIME_RATE', 0),
  ('BATTLE_WORKER_MOVE_SPEED', 40),
  ('BATTLE_WORKER_OUTSIDE_SIGHT_MOVE_DOWN', 500000),
  ('BATTLE_WORKER_MOVE_SPEED_BUILD', 50),
  ('BATTLE_WORKER_BATTLERESOURCE_AMOUNT', 20),
  ('BATTLE_WORKER_INTERVAL', 5000000),
  ('BATTLE_WORKER_FIRST_INTERVAL', 2000000),
  ('BATTLE_BUILDING_HP_RATE', 500000),
  ('BATTLE_WORKER_AMOUNT', 3),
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
  ('GEM_VALUE_SEGM_A', 60),
  ('GEM_VALUE_SEGM_B', 3600),
  ('GEM_VALUE_SEGM_C', 86400),
  ('GEM_VALUE_SEGM_D', 604800),
  ('GEM_VALUE_BASE_P', 1),
  ('GEM_VALUE_BASE_Q', 20),
  ('GEM_VALUE_BASE_R', 260),
  ('GEM_VALUE_BASE_S', 1000),
  ('RESOURCE_VALUE_SEGM_A', 100),
  ('RESOURCE_VALUE_SEGM_B', 1000),
  ('RESOURCE_VALUE_SEGM_C', 10000),
  ('RESOURCE_VALUE_SEGM_D', 100000),
  ('RESOURCE_VALUE_SEGM_E', 1000000),
  ('RESOURCE_VALUE_SEGM_F', 10000000),
  ('RESOURCE_VALUE_BASE_A', 1),
  ('RESOURCE_VALUE_BASE_B', 5),
  ('RESOURCE_VALUE_BASE_C', 30),
  ('RESOURCE_VALUE_BASE_D', 200),
  ('RESOURCE_VALUE_BASE_E', 1500),
  ('RESOURCE_VALUE_BASE_F', 12000),
  ('TIPS_DISPLAY_TIME', 5),
  ('CIVILIZATION_DISPLAY_TIME', 5),
  ('HIGH_RARITY_HERO_LEVEL', 0),
  ('TUTORIAL_FIRST_BUILD_POSITION_X', 15),
  ('TUTORIAL_FIRST_BUILD_POSITION_Y', 15),
  ('TUTORIAL_BATTLE_BUILDING_TIME_RATE', 100000),
  ('TUTORIAL_CITY_BUILDING_TIME_RATE', 0),
  ('CITY_TUTORIAL_ID', 0),
  ('GUIDE_OBJECTIVE_TUTORIAL_ID', 0),
  ('TECHNOLOGY_TUTORIAL_ID', 0),
  ('FIRST_BATTLE_TUTORIAL_ID', 1),
  ('INITIAL_SOLDIER_ID', 21),
  ('INFORMATION_SUMMARY_LOAD_NUMBER', 0),
  ('SECRET_BOX_RARITY_SUPER_RARE', 5),
  ('SECRET_BOX_RARITY_RARE_PLUS', 4),
  ('SECRET_BOX_RARITY_RARE', 3),
  ('SECRET_BOX_ANIMATION_HEROS_DEFAULT_NUM', 3),
  ('CAMPAIGN_REWARD_RESOURCE_PENALTY_AGE_DIFFERENCE_01', 750000),
  ('CAMPAIGN_REWARD_RESOURCE_PENALTY_AGE_DIFFERENCE_02', 500000),
  ('CAMPAIGN_REWARD_RESOURCE_PENALTY_AGE_DIFFERENCE_03', 250000),
  ('UNLOCK_CHRONICLE_SCENARIO_NUMBER', 1),
  ('CHRONICLE_REWARD_RESOURCE_PENALTY_AGE_DIFFERENCE_01', 750000),
  ('CHRONICLE_REWARD_RESOURCE_PENALTY_AGE_DIFFERENCE_02', 500000),
  ('CHRONICLE_REWARD_RESOURCE_PENALTY_AGE_DIFFERENCE_03', 250000),
  ('CHRONICLE_BEFORE_END_MINUTES', 60),
  ('UNLOCK_DOMINANCE_SCENARIO_NUMBER', 2),
  ('DOMINANCE_END_WARNING_MINUTES', 60),
  ('DOMINANCE_DAILY_REWARD_RESET_WARNING_MINUTES', 60),
  ('DOMINANCE_RANKING_SCROLL_NUMBER', 20),
  ('DOMINANCE_EVALUATION_BASE_POINT', 100),
  ('DOMINANCE_LOSE_EVALUATION_RATE', 500000),
  ('TECHNOLOGY_RESET_GEM_VALUE', 30),
  ('BATTLE_EXP_BONUS_BEFORE_END_MINUTES', 60),
  ('EVENT_WIN_NO_CONSUME_BEFORE_END_MINUTES', 60),
  ('USER_REVIEW_RECOMMEND_DAY', 3),
  ('USER_REVIEW_RECOMMEND_DAILY_LOGIN', 3),
  ('USER_REVIEW_RECOMMEND_RAID', 1),
  ('USER_REVIEW_RECOMMEND_RE_REVIEW', 30),
  ('SYNC_RTT_FASTER_THRESHOLD', 100),
  ('SYNC_RTT_SLOWER_THRESHOLD', 300),
  ('SYNC_RTT_UPDATE_INTERVAL_SECONDS', 1),
  ('ARENA_END_WARNING_MINUTES', 60),
  ('ARENA_DAILY_REWARD_RESET_WARNING_MINUTES', 60),
  ('WORLD_CHAT_ROOM_NUMBER_LIMIT', 10),
  ('WORLD_CHAT_ROOM_PLAYER_LIMIT', 100),
  ('CHAT_REDRAFT_TIME', 10),
  ('ALLIANCE_DOMINANCE_SCORE_HIGHER_RANK_COEFFICIENT', 1200000),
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
-- Both armies' resource building (the same technology unlocks it), raised where a campaign map
-- places one: its workers gather the battle resource of the map's resource lands.
INSERT INTO battle_building_m (battle_building_m_id, name, size_x, size_y, building_type, sort) VALUES
  (2, 'BATTLE_BUILDING_NAME_2', 4, 4, 1050, 2);
INSERT INTO battle_building_level_m (battle_building_m_id, level, required_technology_m_id, battle_build_cost, build_time, hp, base_battle_power, attack_power, field_view, min_attack_range, max_attack_range, attack_speed, defense_power, range_defense_power, description, range_attack_flag, battle_cap) VALUES
  (2, 1, 1, 50, 10000000, 500, 5, 0, 10, 0, 0, 1000000, 1, 1, '', 0, 5);
INSERT INTO battle_building_graphic_m (battle_building_m_id, level, civilization_m_id, graphic, battle_thumbnail_graphic, common_bundle) VALUES
  (2, 1, 1, 'building-resource-building-civ01', 'resource_building', 0),
  (2, 1, 2, 'building-resource-building-civ02', 'resource_building', 0);
INSERT INTO asset_bundle_list_m (platform, filename, filesize, hash, asset_bundle_upload_history_id) VALUES
  (2, 'building-resource-building-civ01.unity3d', 1024, '', 1),
  (2, 'building-resource-building-civ02.unity3d', 1024, '', 1);
INSERT INTO dic_m (dic_key, en, ja, zht, ko) VALUES
  ('BATTLE_BUILDING_NAME_2', 'Resource camp', '資源所', NULL, NULL);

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
-- build list opened, the decoration (building_m 2) built from it and placed by the player, the
-- statue placed selected and its construction shortened (free in the tutorial), and a last word;
-- then the tutorial's end.
UPDATE aoe_constant SET constant_value = 2 WHERE constant_key = 'CITY_TUTORIAL_ID';
INSERT INTO tutorial_sequence_m (tutorial_id, sequence_no, message, message_position, command, target_value, waiting_time) VALUES
  (2, 1, 'TUTORIAL_CITY_WELCOME', 2, 0, NULL, 0),
  (2, 2, 'TUTORIAL_CITY_BUILDING_LIST', 2, 1, NULL, 0),
  (2, 3, 'TUTORIAL_CITY_PLACE_STATUE', 2, 3, 2, 0),
  (2, 4, 'TUTORIAL_CITY_SELECT_STATUE', 2, 5, NULL, 0),
  (2, 5, 'TUTORIAL_CITY_FINISH_STATUE', 2, 6, NULL, 0),
  (2, 6, 'TUTORIAL_CITY_END', 2, 0, NULL, 0);
INSERT INTO dic_m (dic_key, en, ja, zht, ko) VALUES
  ('TUTORIAL_CITY_WELCOME', 'Welcome to your city.', 'あなたの街へようこそ。', NULL, NULL),
  ('TUTORIAL_CITY_BUILDING_LIST', 'Open the building list.', '建物リストを開きましょう。', NULL, NULL),
  ('TUTORIAL_CITY_PLACE_STATUE', 'Build the statue and place it in the city.', '像を建てて街に配置しましょう。', NULL, NULL),
  ('TUTORIAL_CITY_SELECT_STATUE', 'Tap the statue under construction.', '建設中の像をタップしましょう。', NULL, NULL),
  ('TUTORIAL_CITY_FINISH_STATUE', 'Finish its construction at once, free this time.', '今回は無料で建設をすぐに完了させましょう。', NULL, NULL),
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
-- City world: the bundles of the city's buildings that the first download fetches with the rest
-- (the town centre of each civilization, the statue, the models under construction of each size),
-- so that their models come from their bundles.
INSERT INTO asset_bundle_list_m (platform, filename, filesize, hash, asset_bundle_upload_history_id) VALUES
  (2, 'building-town-center-age1-civ01.unity3d', 1024, '', 1), (2, 'building-town-center-age1-civ02.unity3d', 1024, '', 1),
  (2, 'building-town-center-age1-civ03.unity3d', 1024, '', 1), (2, 'building-town-center-age1-civ04.unity3d', 1024, '', 1),
  (2, 'building-town-center-age1-civ05.unity3d', 1024, '', 1), (2, 'building-town-center-age1-civ06.unity3d', 1024, '', 1),
  (2, 'building-town-center-age1-civ07.unity3d', 1024, '', 1), (2, 'building-town-center-age1-civ08.unity3d', 1024, '', 1),
  (2, 'building-town-center-age1-civ09.unity3d', 1024, '', 1), (2, 'building-statue-age1.unity3d', 1024, '', 1),
  (2, 'building-under-construction-1x1.unity3d', 1024, '', 1), (2, 'building-under-construction-2x2.unity3d', 1024, '', 1),
  (2, 'building-under-construction-4x4.unity3d', 1024, '', 1);
-- Arena and sync battles (arena/sync): the arena (a master loses half the class's points on a
-- loss; a day's suspension), its four classes (points won or lost per battle, the points that
-- open a rank-up match of three battles won by two, a rank-down match of three lost by two) with
-- their rewards (gold); the sync battles' map (the battle map 1); the daily rewards of sync
-- battles (food after the first battle of the day, gold after the third), chosen by
-- SYNC_BATTLE_DAILY_REWARD_ID.
INSERT INTO arena_m (id, masters_lose_point_coefficient, play_suspend_days) VALUES (80, 500000, 1);
INSERT INTO arena_class_m (arena_m_id, arena_class_type, name, fluctuation_point, upper_point, rank_up_battle_count, rank_up_win_count, rank_down_battle_count, rank_down_lose_count, arena_reward_pack_id) VALUES
  (80, 1, 'ARENA_CLASS_BEGINNER', 20, 100, 3, 2, 3, 2, 80),
  (80, 2, 'ARENA_CLASS_AMATEUR', 20, 200, 3, 2, 3, 2, 81),
  (80, 3, 'ARENA_CLASS_PRO', 30, 300, 3, 2, 3, 2, 82),
  (80, 4, 'ARENA_CLASS_MASTERS', 40, 1000, 3, 2, 3, 2, 83);
INSERT INTO arena_reward_pack_m (reward_pack_id, sort_id, game_element_type, element_m_id, amount) VALUES
  (80, 1, 2, 0, 100), (81, 1, 2, 0, 200), (82, 1, 2, 0, 300), (83, 1, 2, 0, 500);
INSERT INTO sync_battle_map_m (battle_map_id) VALUES (1);
UPDATE aoe_parameter SET parameter_value = 80 WHERE parameter_key = 'SYNC_BATTLE_DAILY_REWARD_ID';
INSERT INTO sync_daily_reward_m (sync_reward_id, daily_reward_type, daily_id, name, criterion, daily_reward_pack_id) VALUES
  (80, 1, 80, 'SYNC_DAILY_REWARD_FIRST', 1, 80),
  (80, 1, 81, 'SYNC_DAILY_REWARD_THIRD', 3, 81);
INSERT INTO sync_daily_reward_pack_m (reward_pack_id, sort_id, game_element_type, element_m_id, amount) VALUES
  (80, 1, 1, 0, 100), (81, 1, 2, 0, 50);
INSERT INTO dic_m (dic_key, en, ja, zht, ko) VALUES
  ('ARENA_CLASS_BEGINNER', 'Beginner', 'ビギナー', NULL, NULL),
  ('ARENA_CLASS_AMATEUR', 'Amateur', 'アマチュア', NULL, NULL),
  ('ARENA_CLASS_PRO', 'Pro', 'プロ', NULL, NULL),
  ('ARENA_CLASS_MASTERS', 'Masters', 'マスターズ', NULL, NULL),
  ('SYNC_DAILY_REWARD_FIRST', 'First battle of the day', '本日1回目の対戦', NULL, NULL),
  ('SYNC_DAILY_REWARD_THIRD', 'Third battle of the day', '本日3回目の対戦', NULL, NULL),
  ('CITY_ARENA_MATCH', 'Arena', 'アリーナ', NULL, NULL),
  ('CITY_ARENA_MATCH_AGGREGATE', 'Arena: counting', 'アリーナ集計中', NULL, NULL),
  ('CITY_ARENA_MATCH_PROMOTE', 'Arena: promotion match', 'アリーナ昇格戦', NULL, NULL),
  ('CITY_ARENA_MATCH_DEMOTE', 'Arena: demotion match', 'アリーナ降格戦', NULL, NULL),
  ('CITY_ERROR_ARENA_BEFORE_OPEN_DES', 'The arena opens as the campaign goes on.', 'キャンペーンを進めるとアリーナが開放されます。', NULL, NULL),
  ('CITY_ERROR_ARENA_BEFORE_OPEN_OK', 'OK', 'OK', NULL, NULL),
  ('CITY_ERROR_ARENA_AGGREGATE_DES', 'The arena is counting its results. The next term starts in {0}.', 'アリーナ集計中です。次の開催まで{0}', NULL, NULL),
  ('CITY_ERROR_ARENA_AGGREGATE_OK', 'OK', 'OK', NULL, NULL),
  ('ARENA_LOBBY_TITLE', 'Arena', 'アリーナ', NULL, NULL),
  ('ARENA_ERROR_DIALOG_NOT_PLAY_SERVICE_DES', 'The arena is closed now.', '現在アリーナは開催していません。', NULL, NULL),
  ('ARENA_ERROR_DIALOG_NOT_PLAY_SERVICE_OK', 'OK', 'OK', NULL, NULL),
  ('ARENA_ERROR_DIALOG_NOT_PLAY_TIME_DES', 'The arena is open from {0} to {1}.', 'アリーナの開催時間は{0}～{1}です。', NULL, NULL),
  ('ARENA_ERROR_DIALOG_NOT_PLAY_TIME_OK', 'OK', 'OK', NULL, NULL),
  ('ARENA_ERROR_DIALOG_DATA_CHECK_ALERT_DES', 'The arena term ends soon.', 'まもなくアリーナの開催期間が終了します。', NULL, NULL),
  ('ARENA_ERROR_DIALOG_DATA_CHECK_ALERT_OK', 'OK', 'OK', NULL, NULL),
  ('ARENA_ERROR_DIALOG_REWARD_RESET_ALERT_DES', 'The daily rewards are reset soon.', 'まもなくデイリー報酬がリセットされます。', NULL, NULL),
  ('ARENA_ERROR_DIALOG_REWARD_RESET_ALERT_OK', 'OK', 'OK', NULL, NULL),
  ('ARENA_ERROR_DIALOG_STOREHOUSE_MAX_DES', 'Your storehouse is full. Fight anyway?', '倉庫がいっぱいです。対戦しますか？', NULL, NULL),
  ('ARENA_ERROR_DIALOG_STOREHOUSE_MAX_YES', 'Yes', 'はい', NULL, NULL),
  ('ARENA_ERROR_DIALOG_STOREHOUSE_MAX_NO', 'No', 'いいえ', NULL, NULL),
  ('ARENA_ERROR_DIALOG_BEFORE_BATTLE_DISCONNECT_DES', 'You left after the match was made: the battle is lost.', 'マッチング後に切断したため敗北となりました。', NULL, NULL),
  ('ARENA_ERROR_DIALOG_BEFORE_BATTLE_DISCONNECT_OK', 'OK', 'OK', NULL, NULL),
  ('BATTLE_SYNC_ERROR_DIALOG_DEPRECATION_DES', 'Your connection is too slow for a match.', '通信速度が遅いため対戦できません。', NULL, NULL),
  ('BATTLE_SYNC_ERROR_DIALOG_DEPRECATION_OK', 'OK', 'OK', NULL, NULL),
  ('BATTLE_SYNC_ERROR_DIALOG_ALL_DEPRECATION_DES', 'Matches cannot be played now.', '現在対戦できません。', NULL, NULL),
  ('BATTLE_SYNC_ERROR_DIALOG_ALL_DEPRECATION_OK', 'OK', 'OK', NULL, NULL),
  ('BATTLE_SYNC_ERROR_DIALOG_OUT_OF_PERIOD_DES', 'Matches are out of their period.', '対戦の期間外です。', NULL, NULL),
  ('BATTLE_SYNC_ERROR_DIALOG_OUT_OF_PERIOD_OK', 'OK', 'OK', NULL, NULL),
  ('BATTLE_SYNC_ERROR_DIALOG_PLAYER_NETWORK_DISCONNECT_DES', 'Your connection was lost.', '通信が切断されました。', NULL, NULL),
  ('BATTLE_SYNC_ERROR_DIALOG_PLAYER_NETWORK_DISCONNECT_OK', 'OK', 'OK', NULL, NULL),
  ('BATTLE_SYNC_ERROR_DIALOG_ENEMY_NETWORK_DISCONNECT_DES', 'Your rival''s connection was lost.', '相手との通信が切断されました。', NULL, NULL),
  ('BATTLE_SYNC_ERROR_DIALOG_ENEMY_NETWORK_DISCONNECT_OK', 'OK', 'OK', NULL, NULL),
  ('BATTLE_SYNC_ERROR_DIALOG_MATCHING_FAILURE_DES', 'No rival was found.', '対戦相手が見つかりませんでした。', NULL, NULL),
  ('BATTLE_SYNC_ERROR_DIALOG_MATCHING_FAILURE_OK', 'OK', 'OK', NULL, NULL),
  ('BATTLE_SYNC_ERROR_DIALOG_OTHERS_ERROR_DES', 'The match could not go on.', '対戦を続けられませんでした。', NULL, NULL),
  ('BATTLE_SYNC_ERROR_DIALOG_OTHERS_ERROR_OK', 'OK', 'OK', NULL, NULL),
  ('CHAT_CHANNEL_TITLE', 'World chat {0}', 'ワールドチャット{0}', NULL, NULL),
  ('CHAT_ALLIANCE_TITLE', 'Alliance chat', '同盟チャット', NULL, NULL),
  ('CHAT_FRIEND_BATTLE_TITLE', 'Friend battles', 'フレンド対戦', NULL, NULL),
  ('CHAT_CHANNEL_BLANK', 'No talks yet.', 'まだ発言がありません。', NULL, NULL),
  ('CHAT_CHANNEL_CONNECTING', 'Connecting to the chat.', 'チャットに接続中です。', NULL, NULL),
  ('CHAT_CHANNEL_DISCONNECTING', 'The chat is disconnected.', 'チャットから切断されました。', NULL, NULL),
  ('CHAT_CHANNEL_MAINTENANCE', 'The chat is under maintenance.', 'チャットはメンテナンス中です。', NULL, NULL),
  ('CHAT_WORLD_CAT_ROOM_CHANGE_DES', 'Choose a world chat room (1 to {0}).', 'ワールドチャットのルームを選んでください（1～{0}）。', NULL, NULL),
  ('CHAT_ERROR_DIALOG_COMMENT_FAILURE', 'Your talk could not be sent.', '発言できませんでした。', NULL, NULL),
  ('CHAT_ERROR_DIALOG_COMMENT_FAILURE_OK', 'OK', 'OK', NULL, NULL),
  ('CHAT_ERROR_DIALOG_CONSECUTIVE_PITCHING', 'You just said that.', '同じ発言は続けてできません。', NULL, NULL),
  ('CHAT_ERROR_DIALOG_CONSECUTIVE_PITCHING_OK', 'OK', 'OK', NULL, NULL),
  ('CHAT_ERROR_DIALOG_ROOM_LIMIT', 'That room is full.', 'そのルームは満員です。', NULL, NULL),
  ('CHAT_ERROR_DIALOG_ROOM_LIMIT_OK', 'OK', 'OK', NULL, NULL),
  ('CHAT_ERROR_DIALOG_ROOM_NO_EXIST', 'That room does not exist.', 'そのルームは存在しません。', NULL, NULL),
  ('CHAT_ERROR_DIALOG_ROOM_NO_EXIST_OK', 'OK', 'OK', NULL, NULL),
  ('CHAT_ERROR_DIALOG_ALLIANCE_NOT_AFFILIATION', 'You are in no alliance.', '同盟に所属していません。', NULL, NULL),
  ('CHAT_ERROR_DIALOG_ALLIANCE_NOT_AFFILIATION_OK', 'OK', 'OK', NULL, NULL),
  ('CHAT_FRIEND_BATTLE_ERROR_DIALOG_ALLIANCE_ONE_PERSON', 'Your alliance has no other member to invite.', '同盟に招待できるメンバーがいません。', NULL, NULL),
  ('CHAT_FRIEND_BATTLE_ERROR_DIALOG_ALLIANCE_ONE_PERSON_OK', 'OK', 'OK', NULL, NULL),
  ('CHAT_ALLIANCE_DIALOG_FRIEND_BATTLE_ENTRY_FIELD', 'A word to your alliance', '同盟へのひとこと', NULL, NULL),
  ('CHAT_ALLIANCE_DIALOG_FRIEND_BATTLE_REC_DES', 'Waiting for an alliance member to accept.', '同盟メンバーの参加を待っています。', NULL, NULL),
  ('CHAT_ALLIANCE_DIALOG_FRIEND_BATTLE_REC_OPP_DES', 'Joining the friend battle.', 'フレンド対戦に参加します。', NULL, NULL),
  ('CHAT_ALLIANCE_ERROR_DIALOG_FRIEND_BATTLE_PAR_WANTED_EXIT', 'The invitation has ended.', '募集は終了しました。', NULL, NULL),
  ('CHAT_ALLIANCE_ERROR_DIALOG_FRIEND_BATTLE_PAR_WANTED_EXIT_OK', 'OK', 'OK', NULL, NULL);
INSERT INTO ui_dic_mapping_m (ui_key, dic_key) VALUES
  ('CITY_ARENA_MATCH', 'CITY_ARENA_MATCH'), ('CITY_ARENA_MATCH_AGGREGATE', 'CITY_ARENA_MATCH_AGGREGATE'),
  ('CITY_ARENA_MATCH_PROMOTE', 'CITY_ARENA_MATCH_PROMOTE'), ('CITY_ARENA_MATCH_DEMOTE', 'CITY_ARENA_MATCH_DEMOTE'),
  ('CITY_ERROR_ARENA_BEFORE_OPEN_DES', 'CITY_ERROR_ARENA_BEFORE_OPEN_DES'), ('CITY_ERROR_ARENA_BEFORE_OPEN_OK', 'CITY_ERROR_ARENA_BEFORE_OPEN_OK'),
  ('CITY_ERROR_ARENA_AGGREGATE_DES', 'CITY_ERROR_ARENA_AGGREGATE_DES'), ('CITY_ERROR_ARENA_AGGREGATE_OK', 'CITY_ERROR_ARENA_AGGREGATE_OK'),
  ('ARENA_LOBBY_TITLE', 'ARENA_LOBBY_TITLE'),
  ('ARENA_ERROR_DIALOG_NOT_PLAY_SERVICE_DES', 'ARENA_ERROR_DIALOG_NOT_PLAY_SERVICE_DES'), ('ARENA_ERROR_DIALOG_NOT_PLAY_SERVICE_OK', 'ARENA_ERROR_DIALOG_NOT_PLAY_SERVICE_OK'),
  ('ARENA_ERROR_DIALOG_NOT_PLAY_TIME_DES', 'ARENA_ERROR_DIALOG_NOT_PLAY_TIME_DES'), ('ARENA_ERROR_DIALOG_NOT_PLAY_TIME_OK', 'ARENA_ERROR_DIALOG_NOT_PLAY_TIME_OK'),
  ('ARENA_ERROR_DIALOG_DATA_CHECK_ALERT_DES', 'ARENA_ERROR_DIALOG_DATA_CHECK_ALERT_DES'), ('ARENA_ERROR_DIALOG_DATA_CHECK_ALERT_OK', 'ARENA_ERROR_DIALOG_DATA_CHECK_ALERT_OK'),
  ('ARENA_ERROR_DIALOG_REWARD_RESET_ALERT_DES', 'ARENA_ERROR_DIALOG_REWARD_RESET_ALERT_DES'), ('ARENA_ERROR_DIALOG_REWARD_RESET_ALERT_OK', 'ARENA_ERROR_DIALOG_REWARD_RESET_ALERT_OK'),
  ('ARENA_ERROR_DIALOG_STOREHOUSE_MAX_DES', 'ARENA_ERROR_DIALOG_STOREHOUSE_MAX_DES'), ('ARENA_ERROR_DIALOG_STOREHOUSE_MAX_YES', 'ARENA_ERROR_DIALOG_STOREHOUSE_MAX_YES'),
  ('ARENA_ERROR_DIALOG_STOREHOUSE_MAX_NO', 'ARENA_ERROR_DIALOG_STOREHOUSE_MAX_NO'),
  ('ARENA_ERROR_DIALOG_BEFORE_BATTLE_DISCONNECT_DES', 'ARENA_ERROR_DIALOG_BEFORE_BATTLE_DISCONNECT_DES'), ('ARENA_ERROR_DIALOG_BEFORE_BATTLE_DISCONNECT_OK', 'ARENA_ERROR_DIALOG_BEFORE_BATTLE_DISCONNECT_OK'),
  ('BATTLE_SYNC_ERROR_DIALOG_DEPRECATION_DES', 'BATTLE_SYNC_ERROR_DIALOG_DEPRECATION_DES'), ('BATTLE_SYNC_ERROR_DIALOG_DEPRECATION_OK', 'BATTLE_SYNC_ERROR_DIALOG_DEPRECATION_OK'),
  ('BATTLE_SYNC_ERROR_DIALOG_ALL_DEPRECATION_DES', 'BATTLE_SYNC_ERROR_DIALOG_ALL_DEPRECATION_DES'), ('BATTLE_SYNC_ERROR_DIALOG_ALL_DEPRECATION_OK', 'BATTLE_SYNC_ERROR_DIALOG_ALL_DEPRECATION_OK'),
  ('BATTLE_SYNC_ERROR_DIALOG_OUT_OF_PERIOD_DES', 'BATTLE_SYNC_ERROR_DIALOG_OUT_OF_PERIOD_DES'), ('BATTLE_SYNC_ERROR_DIALOG_OUT_OF_PERIOD_OK', 'BATTLE_SYNC_ERROR_DIALOG_OUT_OF_PERIOD_OK'),
  ('BATTLE_SYNC_ERROR_DIALOG_PLAYER_NETWORK_DISCONNECT_DES', 'BATTLE_SYNC_ERROR_DIALOG_PLAYER_NETWORK_DISCONNECT_DES'), ('BATTLE_SYNC_ERROR_DIALOG_PLAYER_NETWORK_DISCONNECT_OK', 'BATTLE_SYNC_ERROR_DIALOG_PLAYER_NETWORK_DISCONNECT_OK'),
  ('BATTLE_SYNC_ERROR_DIALOG_ENEMY_NETWORK_DISCONNECT_DES', 'BATTLE_SYNC_ERROR_DIALOG_ENEMY_NETWORK_DISCONNECT_DES'), ('BATTLE_SYNC_ERROR_DIALOG_ENEMY_NETWORK_DISCONNECT_OK', 'BATTLE_SYNC_ERROR_DIALOG_ENEMY_NETWORK_DISCONNECT_OK'),
  ('BATTLE_SYNC_ERROR_DIALOG_MATCHING_FAILURE_DES', 'BATTLE_SYNC_ERROR_DIALOG_MATCHING_FAILURE_DES'), ('BATTLE_SYNC_ERROR_DIALOG_MATCHING_FAILURE_OK', 'BATTLE_SYNC_ERROR_DIALOG_MATCHING_FAILURE_OK'),
  ('BATTLE_SYNC_ERROR_DIALOG_OTHERS_ERROR_DES', 'BATTLE_SYNC_ERROR_DIALOG_OTHERS_ERROR_DES'), ('BATTLE_SYNC_ERROR_DIALOG_OTHERS_ERROR_OK', 'BATTLE_SYNC_ERROR_DIALOG_OTHERS_ERROR_OK'),
  ('CHAT_CHANNEL_TITLE', 'CHAT_CHANNEL_TITLE'), ('CHAT_ALLIANCE_TITLE', 'CHAT_ALLIANCE_TITLE'), ('CHAT_FRIEND_BATTLE_TITLE', 'CHAT_FRIEND_BATTLE_TITLE'),
  ('CHAT_CHANNEL_BLANK', 'CHAT_CHANNEL_BLANK'), ('CHAT_CHANNEL_CONNECTING', 'CHAT_CHANNEL_CONNECTING'),
  ('CHAT_CHANNEL_DISCONNECTING', 'CHAT_CHANNEL_DISCONNECTING'), ('CHAT_CHANNEL_MAINTENANCE', 'CHAT_CHANNEL_MAINTENANCE'),
  ('CHAT_WORLD_CAT_ROOM_CHANGE_DES', 'CHAT_WORLD_CAT_ROOM_CHANGE_DES'),
  ('CHAT_ERROR_DIALOG_COMMENT_FAILURE', 'CHAT_ERROR_DIALOG_COMMENT_FAILURE'), ('CHAT_ERROR_DIALOG_COMMENT_FAILURE_OK', 'CHAT_ERROR_DIALOG_COMMENT_FAILURE_OK'),
  ('CHAT_ERROR_DIALOG_CONSECUTIVE_PITCHING', 'CHAT_ERROR_DIALOG_CONSECUTIVE_PITCHING'), ('CHAT_ERROR_DIALOG_CONSECUTIVE_PITCHING_OK', 'CHAT_ERROR_DIALOG_CONSECUTIVE_PITCHING_OK'),
  ('CHAT_ERROR_DIALOG_ROOM_LIMIT', 'CHAT_ERROR_DIALOG_ROOM_LIMIT'), ('CHAT_ERROR_DIALOG_ROOM_LIMIT_OK', 'CHAT_ERROR_DIALOG_ROOM_LIMIT_OK'),
  ('CHAT_ERROR_DIALOG_ROOM_NO_EXIST', 'CHAT_ERROR_DIALOG_ROOM_NO_EXIST'), ('CHAT_ERROR_DIALOG_ROOM_NO_EXIST_OK', 'CHAT_ERROR_DIALOG_ROOM_NO_EXIST_OK'),
  ('CHAT_ERROR_DIALOG_ALLIANCE_NOT_AFFILIATION', 'CHAT_ERROR_DIALOG_ALLIANCE_NOT_AFFILIATION'), ('CHAT_ERROR_DIALOG_ALLIANCE_NOT_AFFILIATION_OK', 'CHAT_ERROR_DIALOG_ALLIANCE_NOT_AFFILIATION_OK'),
  ('CHAT_FRIEND_BATTLE_ERROR_DIALOG_ALLIANCE_ONE_PERSON', 'CHAT_FRIEND_BATTLE_ERROR_DIALOG_ALLIANCE_ONE_PERSON'), ('CHAT_FRIEND_BATTLE_ERROR_DIALOG_ALLIANCE_ONE_PERSON_OK', 'CHAT_FRIEND_BATTLE_ERROR_DIALOG_ALLIANCE_ONE_PERSON_OK'),
  ('CHAT_ALLIANCE_DIALOG_FRIEND_BATTLE_ENTRY_FIELD', 'CHAT_ALLIANCE_DIALOG_FRIEND_BATTLE_ENTRY_FIELD'),
  ('CHAT_ALLIANCE_DIALOG_FRIEND_BATTLE_REC_DES', 'CHAT_ALLIANCE_DIALOG_FRIEND_BATTLE_REC_DES'), ('CHAT_ALLIANCE_DIALOG_FRIEND_BATTLE_REC_OPP_DES', 'CHAT_ALLIANCE_DIALOG_FRIEND_BATTLE_REC_OPP_DES'),
  ('CHAT_ALLIANCE_ERROR_DIALOG_FRIEND_BATTLE_PAR_WANTED_EXIT', 'CHAT_ALLIANCE_ERROR_DIALOG_FRIEND_BATTLE_PAR_WANTED_EXIT'), ('CHAT_ALLIANCE_ERROR_DIALOG_FRIEND_BATTLE_PAR_WANTED_EXIT_OK', 'CHAT_ALLIANCE_ERROR_DIALOG_FRIEND_BATTLE_PAR_WANTED_EXIT_OK');
-- Alliances (ids 60-79). The embassy (building_category 3), which every way into alliances needs:
-- one a city, 2 x 2, built at once (no builder) for 100 wood from the build list after the
-- tutorial; its look is common to the civilizations.
INSERT INTO building_m (building_m_id, name, civilization_m_id, age, graphic, size_x, size_y, destroy_enabled, storage_enabled, sort, release_start, release_end, building_category, select_se, ambient_se) VALUES
  (60, 'BUILDING_NAME_EMBASSY', NULL, 1, 'embassy', 2, 2, 1, 0, 60, 0, 2000000000, 3, '', '');
INSERT INTO building_level_m (building_m_id, building_level, description, short_description, cost_food, cost_wood, cost_stone, cost_gold, cost_money, period_build, period_remove, gain_civ_exp) VALUES
  (60, 1, 'BUILDING_DESCRIPTION_EMBASSY', 'BUILDING_SHORT_DESCRIPTION_EMBASSY', 0, 100, 0, 0, 0, 0, 10, 0);
INSERT INTO building_limit_m (building_m_id, min_player_level, build_limit) VALUES (60, 1, 1);
INSERT INTO building_graphic_m (building_m_id, age, civilization_common, grade) VALUES (60, 1, 1, 0);
INSERT INTO asset_bundle_list_m (platform, filename, filesize, hash, asset_bundle_upload_history_id) VALUES
  (2, 'building-embassy-age1.unity3d', 1024, '', 1);
-- The default country of a new alliance (COUNTRY_M_ID_DEFAULT) and a second one to change to.
INSERT INTO country_m (id, symbol_graphic) VALUES (1, 'icon-flag-001'), (2, 'icon-flag-002');
-- Emblems an alliance owns from its levels (level 1: the first one it shows).
INSERT INTO alliance_emblem_m (id, name, description, graphic, obtain_type, alliance_level) VALUES
  (60, 'ALLIANCE_EMBLEM_NAME_60', 'ALLIANCE_EMBLEM_DESCRIPTION_60', 'alliance-emblem-001', 1, 1),
  (61, 'ALLIANCE_EMBLEM_NAME_61', 'ALLIANCE_EMBLEM_DESCRIPTION_61', 'alliance-emblem-002', 1, 2);
-- A lock of founding, leaving and expelling during a maintenance that is over (2015-01-01).
INSERT INTO alliance_function_control_m (id, start, end, can_establish, can_leave, can_join, can_dissolve, can_kick, error_message_key) VALUES
  (60, 1420070400, 1420074000, 0, 0, 1, 1, 0, 'ALLIANCE_FUNCTION_LOCK_MAINTENANCE');
-- The activity log's texts ({0}: the member's name).
INSERT INTO alliance_activity_m (activity_id, activity_message) VALUES
  (1, 'ALLIANCE_ACTIVITY_MESSAGE'), (2, 'ALLIANCE_ACTIVITY_ASSIST_REQUEST'), (3, 'ALLIANCE_ACTIVITY_ASSIST_REPLY'), (4, 'ALLIANCE_ACTIVITY_JOIN'),
  (5, 'ALLIANCE_ACTIVITY_LEVEL_UP'), (6, 'ALLIANCE_ACTIVITY_CONTRIBUTE'), (7, 'ALLIANCE_ACTIVITY_LEADER_TRANSFER'), (8, 'ALLIANCE_ACTIVITY_NAME_CHANGE'),
  (9, 'ALLIANCE_ACTIVITY_EMBLEM_CHANGE'), (12, 'ALLIANCE_ACTIVITY_REVENGE_OCCURRENCE'), (13, 'ALLIANCE_ACTIVITY_REVENGE_SUCCESS'),
  (14, 'ALLIANCE_ACTIVITY_COUNTRY_CHANGE'), (16, 'ALLIANCE_ACTIVITY_ESTABLISH'), (18, 'ALLIANCE_ACTIVITY_INVITE');
INSERT INTO dic_m (dic_key, en, ja, zht, ko) VALUES
  ('BUILDING_NAME_EMBASSY', 'Embassy', '大使館', NULL, NULL),
  ('BUILDING_DESCRIPTION_EMBASSY', 'Found or join an alliance here.', '同盟を創設したり加入したりできます。', NULL, NULL),
  ('BUILDING_SHORT_DESCRIPTION_EMBASSY', 'Alliances', '同盟', NULL, NULL),
  ('ALLIANCE_EMBLEM_NAME_60', 'Shield', '盾', NULL, NULL),
  ('ALLIANCE_EMBLEM_DESCRIPTION_60', 'The emblem of a new alliance.', '新しい同盟の紋章です。', NULL, NULL),
  ('ALLIANCE_EMBLEM_NAME_61', 'Lion', '獅子', NULL, NULL),
  ('ALLIANCE_EMBLEM_DESCRIPTION_61', 'Owned from alliance level 2.', '同盟レベル2で手に入ります。', NULL, NULL),
  ('ALLIANCE_FUNCTION_LOCK_MAINTENANCE', 'This cannot be done during the maintenance.', 'メンテナンス中はできません。', NULL, NULL),
  ('ALLIANCE_ACTIVITY_MESSAGE', '{0} wrote on the board.', '{0}が掲示板に書き込みました。', NULL, NULL),
  ('ALLIANCE_ACTIVITY_ASSIST_REQUEST', '{0} asked for resources.', '{0}が資源を要請しました。', NULL, NULL),
  ('ALLIANCE_ACTIVITY_ASSIST_REPLY', '{0} sent resources.', '{0}が資源を送りました。', NULL, NULL),
  ('ALLIANCE_ACTIVITY_JOIN', '{0} joined the alliance.', '{0}が同盟に加入しました。', NULL, NULL),
  ('ALLIANCE_ACTIVITY_LEVEL_UP', 'The alliance reached a new level.', '同盟のレベルが上がりました。', NULL, NULL),
  ('ALLIANCE_ACTIVITY_CONTRIBUTE', '{0} contributed resources.', '{0}が資源を寄付しました。', NULL, NULL),
  ('ALLIANCE_ACTIVITY_LEADER_TRANSFER', '{0} is the new leader.', '{0}が新しい盟主になりました。', NULL, NULL),
  ('ALLIANCE_ACTIVITY_NAME_CHANGE', '{0} renamed the alliance.', '{0}が同盟名を変更しました。', NULL, NULL),
  ('ALLIANCE_ACTIVITY_EMBLEM_CHANGE', '{0} changed the emblem.', '{0}が紋章を変更しました。', NULL, NULL),
  ('ALLIANCE_ACTIVITY_REVENGE_OCCURRENCE', '{0} was defeated: revenge!', '{0}が敗北しました。復讐しましょう！', NULL, NULL),
  ('ALLIANCE_ACTIVITY_REVENGE_SUCCESS', '{0} took revenge.', '{0}が復讐を果たしました。', NULL, NULL),
  ('ALLIANCE_ACTIVITY_COUNTRY_CHANGE', '{0} changed the country.', '{0}が国を変更しました。', NULL, NULL),
  ('ALLIANCE_ACTIVITY_ESTABLISH', '{0} founded the alliance.', '{0}が同盟を創設しました。', NULL, NULL),
  ('ALLIANCE_ACTIVITY_INVITE', '{0} invited a player.', '{0}がプレイヤーを招待しました。', NULL, NULL);
-- The city (Home), its buildings beside the town centre and the statue: a production building of
-- each resource (food, wood, stone, gold), a storehouse and a marketplace (2 x 2, common to every
-- civilization, drawn in the civilization's style), and two expansion objects (a tree 1 x 1 and a
-- rock 2 x 2) that lock the ground under them until cleared; sorted after the statue, which the
-- city tutorial builds as the list's first (the marketplace beside it, the first of the others).
INSERT INTO building_m (building_m_id, name, civilization_m_id, age, graphic, size_x, size_y, destroy_enabled, storage_enabled, sort, release_start, release_end, building_category, select_se, ambient_se) VALUES
  (3, 'BUILDING_NAME_MILL', NULL, 1, 'mill', 2, 2, 1, 1, 3, 0, 2000000000, 10, '', ''),
  (4, 'BUILDING_NAME_LUMBER_CAMP', NULL, 1, 'lumber-camp', 2, 2, 1, 1, 4, 0, 2000000000, 11, '', ''),
  (5, 'BUILDING_NAME_MINING_CAMP', NULL, 1, 'mining-camp', 2, 2, 1, 1, 5, 0, 2000000000, 12, '', ''),
  (6, 'BUILDING_NAME_GOLD_MINE', NULL, 1, 'gold-mine', 2, 2, 1, 1, 6, 0, 2000000000, 13, '', ''),
  (7, 'BUILDING_NAME_STOREHOUSE', NULL, 1, 'storehouse', 2, 2, 1, 0, 7, 0, 2000000000, 2, '', ''),
  (8, 'BUILDING_NAME_MARKETPLACE', NULL, 1, 'marketplace', 2, 2, 1, 0, 1, 0, 2000000000, 4, '', ''),
  (9, 'BUILDING_NAME_EXPAND_TREE', NULL, 1, 'expand-tree', 1, 1, 0, 0, 9, 0, 2000000000, 60, '', ''),
  (10, 'BUILDING_NAME_EXPAND_ROCK', NULL, 1, 'expand-rock', 2, 2, 0, 0, 10, 0, 2000000000, 60, '', '');
-- Levels 1-3 (cost food, wood, stone, gold; build and removal seconds): the town centre's second
-- level; a production building is paid in the other resources; the marketplace takes all the
-- wood a new city holds; the expansion objects' only level.
INSERT INTO building_level_m (building_m_id, building_level, description, short_description, cost_food, cost_wood, cost_stone, cost_gold, cost_money, period_build, period_remove, gain_civ_exp) VALUES
  (1, 2, '', '', 400, 400, 100, 50, 0, 120, 0, 0),
  (3, 1, '', '', 0, 60, 0, 0, 0, 10, 10, 0), (3, 2, '', '', 0, 150, 20, 0, 0, 30, 10, 0), (3, 3, '', '', 0, 300, 60, 20, 0, 60, 10, 0),
  (4, 1, '', '', 60, 0, 0, 0, 0, 10, 10, 0), (4, 2, '', '', 150, 0, 20, 0, 0, 30, 10, 0), (4, 3, '', '', 300, 0, 60, 20, 0, 60, 10, 0),
  (5, 1, '', '', 50, 50, 0, 0, 0, 10, 10, 0), (5, 2, '', '', 120, 120, 0, 0, 0, 30, 10, 0), (5, 3, '', '', 250, 250, 0, 20, 0, 60, 10, 0),
  (6, 1, '', '', 80, 80, 0, 0, 0, 10, 10, 0), (6, 2, '', '', 150, 150, 40, 0, 0, 30, 10, 0), (6, 3, '', '', 300, 300, 100, 0, 0, 60, 10, 0),
  (7, 1, '', '', 100, 100, 0, 0, 0, 20, 10, 0), (7, 2, '', '', 200, 200, 50, 0, 0, 40, 10, 0), (7, 3, '', '', 400, 400, 100, 50, 0, 80, 10, 0),
  (8, 1, '', '', 200, 1000, 200, 0, 0, 20, 10, 0),
  (9, 1, '', '', 0, 0, 0, 0, 0, 0, 0, 0),
  (10, 1, '', '', 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO building_limit_m (building_m_id, min_player_level, build_limit) VALUES
  (3, 1, 2), (4, 1, 2), (5, 1, 2), (6, 1, 2), (7, 1, 2), (8, 1, 1), (9, 1, 20), (10, 1, 20);
-- Each in the civilization's style from the first age but the expansion objects (common).
INSERT INTO building_graphic_m (building_m_id, age, civilization_common, grade) VALUES
  (3, 1, 0, 0), (4, 1, 0, 0), (5, 1, 0, 0), (6, 1, 0, 0), (7, 1, 0, 0), (8, 1, 0, 0), (9, 1, 1, 0), (10, 1, 1, 0);
-- The floor under a production building, for the first two civilizations.
INSERT INTO building_underlay_graphic_m (building_m_id, civilization_m_id, age, bundle_name) VALUES
  (3, 1, 1, 'building-underlay-resource.unity3d'), (3, 2, 1, 'building-underlay-resource.unity3d'),
  (4, 1, 1, 'building-underlay-resource.unity3d'), (4, 2, 1, 'building-underlay-resource.unity3d'),
  (5, 1, 1, 'building-underlay-resource.unity3d'), (5, 2, 1, 'building-underlay-resource.unity3d'),
  (6, 1, 1, 'building-underlay-resource.unity3d'), (6, 2, 1, 'building-underlay-resource.unity3d');
-- Production: per hour, and what a building holds until harvested.
INSERT INTO building_resource_gain_m (building_m_id, building_level, produce_per_hour, pool_amount) VALUES
  (3, 1, 3600, 300), (3, 2, 7200, 600), (3, 3, 10800, 900),
  (4, 1, 3600, 300), (4, 2, 7200, 600), (4, 3, 10800, 900),
  (5, 1, 1800, 150), (5, 2, 3600, 300), (5, 3, 5400, 450),
  (6, 1, 1800, 150), (6, 2, 3600, 300), (6, 3, 5400, 450);
-- Storage of each resource: the town centre's and the storehouse's.
INSERT INTO building_resource_stock_m (building_m_id, building_level, food, wood, stone, gold) VALUES
  (1, 1, 1000, 1000, 1000, 1000), (1, 2, 2000, 2000, 2000, 2000),
  (7, 1, 1000, 1000, 1000, 1000), (7, 2, 2000, 2000, 2000, 2000), (7, 3, 3000, 3000, 3000, 3000);
-- The marketplace's rates per million (ResourceType: food 1, gold 2, wood 3, stone 4): food, wood
-- and stone two for one, gold four of them for one and one for two.
INSERT INTO building_marketplace_m (giving_type, taking_type, trade_rate) VALUES
  (1, 3, 500000), (1, 4, 500000), (1, 2, 250000),
  (3, 1, 500000), (3, 4, 500000), (3, 2, 250000),
  (4, 1, 500000), (4, 3, 500000), (4, 2, 250000),
  (2, 1, 2000000), (2, 3, 2000000), (2, 4, 2000000);
-- Clearing an expansion object: gold or gems, more for each one of its size cleared before.
INSERT INTO city_expand_object_cost_m (destroyed_count, size_x, size_y, cost_gold, cost_money) VALUES
  (0, 1, 1, 20, 2), (1, 1, 1, 40, 4), (2, 1, 1, 80, 8), (3, 1, 1, 160, 16),
  (0, 2, 2, 50, 5), (1, 2, 2, 100, 10), (2, 2, 2, 200, 20), (3, 2, 2, 400, 40);
-- The buildings' levels open with the first age's technology (an age technology, which a city
-- holds from the age it has reached): the town centre up to 2, the others up to 3.
INSERT INTO technology_m (technology_m_id, name, effect_description, target_category, age, level, age_unlock, campaign_scenario_id, civilization_point_to_unlock, effect_value, effect_factor, is_display_no_rate, value_unit, graphic, common_bundle, background_graphic, confirm_background_graphic, class_icon_graphic) VALUES
  (3, 'TECHNOLOGY_NAME_3', '', 10, 1, 1, 1, NULL, 0, 0, 0, 0, '', '', 0, '', '', '');
INSERT INTO building_technology_m (technology_m_id, building_m_id, building_level_limit) VALUES
  (3, 1, 2), (3, 3, 3), (3, 4, 3), (3, 5, 3), (3, 6, 3), (3, 7, 3), (3, 8, 1);
-- Their models (the first two civilizations' styles, the second's for a change of exterior), the
-- floor, and the build list's thumbnails.
INSERT INTO asset_bundle_list_m (platform, filename, filesize, hash, asset_bundle_upload_history_id) VALUES
  (2, 'building-mill-age1-civ01.unity3d', 1024, '', 1),
  (2, 'building-mill-age1-civ02.unity3d', 1024, '', 1),
  (2, 'building-lumber-camp-age1-civ01.unity3d', 1024, '', 1),
  (2, 'building-lumber-camp-age1-civ02.unity3d', 1024, '', 1),
  (2, 'building-mining-camp-age1-civ01.unity3d', 1024, '', 1),
  (2, 'building-mining-camp-age1-civ02.unity3d', 1024, '', 1),
  (2, 'building-gold-mine-age1-civ01.unity3d', 1024, '', 1),
  (2, 'building-gold-mine-age1-civ02.unity3d', 1024, '', 1),
  (2, 'building-storehouse-age1-civ01.unity3d', 1024, '', 1),
  (2, 'building-storehouse-age1-civ02.unity3d', 1024, '', 1),
  (2, 'building-marketplace-age1-civ01.unity3d', 1024, '', 1),
  (2, 'building-marketplace-age1-civ02.unity3d', 1024, '', 1),
  (2, 'building-expand-tree-age1.unity3d', 1024, '', 1),
  (2, 'building-expand-rock-age1.unity3d', 1024, '', 1),
  (2, 'building-underlay-resource.unity3d', 1024, '', 1),
  (2, 'ui-civilization-common.unity3d', 1024, '', 1),
  (2, 'ui-buildings-common.unity3d', 1024, '', 1),
  (2, 'ui-buildings-civ01.unity3d', 1024, '', 1),
  (2, 'ui-buildings-civ02.unity3d', 1024, '', 1);
INSERT INTO dic_m (dic_key, en, ja, zht, ko) VALUES
  ('BUILDING_NAME_TOWN_CENTER', 'Town Center', '町の中心', NULL, NULL),
  ('BUILDING_NAME_STATUE', 'Statue', '像', NULL, NULL),
  ('BUILDING_NAME_MILL', 'Mill', '製粉所', NULL, NULL),
  ('BUILDING_NAME_LUMBER_CAMP', 'Lumber Camp', '木こり小屋', NULL, NULL),
  ('BUILDING_NAME_MINING_CAMP', 'Mining Camp', '採石場', NULL, NULL),
  ('BUILDING_NAME_GOLD_MINE', 'Gold Mine', '金鉱', NULL, NULL),
  ('BUILDING_NAME_STOREHOUSE', 'Storehouse', '倉庫', NULL, NULL),
  ('BUILDING_NAME_MARKETPLACE', 'Marketplace', '市場', NULL, NULL),
  ('BUILDING_NAME_EXPAND_TREE', 'Tree', '木', NULL, NULL),
  ('BUILDING_NAME_EXPAND_ROCK', 'Rock', '岩', NULL, NULL),
  ('TECHNOLOGY_NAME_3', 'Buildings of the Dark Age', '暗黒時代の建物', NULL, NULL);

-- The words of the city's screens (the build list, the shortage, speed-up and demolish dialogs, the
-- building menus, the marketplace) and of the times they show.
INSERT INTO ui_dic_mapping_m (ui_key, dic_key) VALUES
  ('CITY_LIST_BUILDING_TITLE', 'CITY_LIST_BUILDING_TITLE'),
  ('CITY_LIST_BUILDING_SORT', 'CITY_LIST_BUILDING_SORT'),
  ('CITY_LIST_BUILDING_BUILD_NUMBER', 'CITY_LIST_BUILDING_BUILD_NUMBER'),
  ('CITY_ERROR_BUILDING_LIST_BLANK', 'CITY_ERROR_BUILDING_LIST_BLANK'),
  ('CITY_BUILDING_DETAIL_TITLE', 'CITY_BUILDING_DETAIL_TITLE'),
  ('CITY_BUILDING_CONFIRM_ADD_MULTI_BUILD_CAPACITY_MENU', 'CITY_BUILDING_CONFIRM_ADD_MULTI_BUILD_CAPACITY_MENU'),
  ('CITY_BUILDING_CONFIRM_ADD_MULTI_BUILD_CAPACITY_TEXT', 'CITY_BUILDING_CONFIRM_ADD_MULTI_BUILD_CAPACITY_TEXT'),
  ('CITY_BUILDING_CONFIRM_ADD_MULTI_BUILD_CAPACITY_COST', 'CITY_BUILDING_CONFIRM_ADD_MULTI_BUILD_CAPACITY_COST'),
  ('CITY_BUILDING_CONFIRM_ADD_MULTI_BUILD_CAPACITY_CURRENT', 'CITY_BUILDING_CONFIRM_ADD_MULTI_BUILD_CAPACITY_CURRENT'),
  ('CITY_BUILDING_CONFIRM_ADD_MULTI_BUILD_CAPACITY_SHORTEN', 'CITY_BUILDING_CONFIRM_ADD_MULTI_BUILD_CAPACITY_SHORTEN'),
  ('CITY_BUILDING_CONFIRM_ADD_MULTI_BUILD_CAPACITY_CANCEL', 'CITY_BUILDING_CONFIRM_ADD_MULTI_BUILD_CAPACITY_CANCEL'),
  ('COMMON_DIALOG_EASY_BUY_RESOURCE_DES', 'COMMON_DIALOG_EASY_BUY_RESOURCE_DES'),
  ('COMMON_DIALOG_CONFIRM_LIGHT_BUY_RESOURCE_DES', 'COMMON_DIALOG_CONFIRM_LIGHT_BUY_RESOURCE_DES'),
  ('COMMON_DIALOG_COMPLETE_LIGHT_BUY_RESOURCE_DES', 'COMMON_DIALOG_COMPLETE_LIGHT_BUY_RESOURCE_DES'),
  ('COMMON_DIALOG_ERROR_LIGHT_BUY_STOREHOUSE_UPGRADE_DES', 'COMMON_DIALOG_ERROR_LIGHT_BUY_STOREHOUSE_UPGRADE_DES'),
  ('COMMON_DIALOG_ERROR_LIGHT_BUY_STOREHOUSE_UPGRADE_OK', 'COMMON_DIALOG_ERROR_LIGHT_BUY_STOREHOUSE_UPGRADE_OK'),
  ('CITY_ERROR_DIALOG_SHORTAGE_RESOURCE', 'CITY_ERROR_DIALOG_SHORTAGE_RESOURCE'),
  ('CITY_ERROR_DIALOG_SHORTAGE_OK', 'CITY_ERROR_DIALOG_SHORTAGE_OK'),
  ('CITY_ERROR_DIALOG_SHORTAGE_NO', 'CITY_ERROR_DIALOG_SHORTAGE_NO'),
  ('CITY_DIALOG_CONFIRM_BOOST_TITLE', 'CITY_DIALOG_CONFIRM_BOOST_TITLE'),
  ('CITY_DIALOG_CONFIRM_BOOST_DES', 'CITY_DIALOG_CONFIRM_BOOST_DES'),
  ('CITY_DIALOG_CONFIRM_BOOST_COST_GEM', 'CITY_DIALOG_CONFIRM_BOOST_COST_GEM'),
  ('CITY_DIALOG_CONFIRM_BOOST_CURRENT_GEM', 'CITY_DIALOG_CONFIRM_BOOST_CURRENT_GEM'),
  ('CITY_DIALOG_CONFIRM_BOOST_SHORTEN_BTN', 'CITY_DIALOG_CONFIRM_BOOST_SHORTEN_BTN'),
  ('CITY_DIALOG_CONFIRM_BOOST_CANCEL_BTN', 'CITY_DIALOG_CONFIRM_BOOST_CANCEL_BTN'),
  ('CITY_DIALOG_FINISH_BUILDING_SHORTEN_DES', 'CITY_DIALOG_FINISH_BUILDING_SHORTEN_DES'),
  ('CITY_ERROR_DIALOG_BUILDING_FINISHED_DES', 'CITY_ERROR_DIALOG_BUILDING_FINISHED_DES'),
  ('CITY_ERROR_DIALOG_BUILDING_FINISHED_OK', 'CITY_ERROR_DIALOG_BUILDING_FINISHED_OK'),
  ('CITY_ERROR_DIALOG_BUILDING_LEVEL_UP_FINISHED_DES', 'CITY_ERROR_DIALOG_BUILDING_LEVEL_UP_FINISHED_DES'),
  ('CITY_ERROR_DIALOG_BUILDING_LEVEL_UP_FINISHED_OK', 'CITY_ERROR_DIALOG_BUILDING_LEVEL_UP_FINISHED_OK'),
  ('CITY_ERROR_LIMIT_BUILDING_END_DES', 'CITY_ERROR_LIMIT_BUILDING_END_DES'),
  ('CITY_ERROR_LIMIT_BUILDING_END_OK', 'CITY_ERROR_LIMIT_BUILDING_END_OK'),
  ('CITY_ERROR_LIMIT_BUILDING_LV_DES', 'CITY_ERROR_LIMIT_BUILDING_LV_DES'),
  ('CITY_ERROR_LIMIT_BUILDING_LV_OK', 'CITY_ERROR_LIMIT_BUILDING_LV_OK'),
  ('CITY_ERROR_DIALOG_BUILDING_SHORTAGE_LEVEL_DES', 'CITY_ERROR_DIALOG_BUILDING_SHORTAGE_LEVEL_DES'),
  ('CITY_ERROR_DIALOG_BUILDING_SHORTAGE_LEVEL_OK', 'CITY_ERROR_DIALOG_BUILDING_SHORTAGE_LEVEL_OK'),
  ('CITY_ERROR_BUILDING_LV_LIMIT_AGE_DES', 'CITY_ERROR_BUILDING_LV_LIMIT_AGE_DES'),
  ('CITY_ERROR_BUILDING_LV_LIMIT_AGE_OK', 'CITY_ERROR_BUILDING_LV_LIMIT_AGE_OK'),
  ('CITY_ERROR_BUILDING_LV_LIMIT_AGE_MAX_DES', 'CITY_ERROR_BUILDING_LV_LIMIT_AGE_MAX_DES'),
  ('CITY_ERROR_BUILDING_LV_LIMIT_AGE_MAX_OK', 'CITY_ERROR_BUILDING_LV_LIMIT_AGE_MAX_OK'),
  ('CITY_DIALOG_BUILDING_CONFIRM_DEMOLISH_DES', 'CITY_DIALOG_BUILDING_CONFIRM_DEMOLISH_DES'),
  ('CITY_DIALOG_BUILDING_CONFIRM_DEMOLISH_OK', 'CITY_DIALOG_BUILDING_CONFIRM_DEMOLISH_OK'),
  ('CITY_DIALOG_BUILDING_CONFIRM_DEMOLISH_NO', 'CITY_DIALOG_BUILDING_CONFIRM_DEMOLISH_NO'),
  ('CITY_DIALOG_BUILDING_CONFIRM_OVER_RESOURCE_BUILDING_DES', 'CITY_DIALOG_BUILDING_CONFIRM_OVER_RESOURCE_BUILDING_DES'),
  ('CITY_DIALOG_BUILDING_CONFIRM_OVER_RESOURCE_BUILDING_OK', 'CITY_DIALOG_BUILDING_CONFIRM_OVER_RESOURCE_BUILDING_OK'),
  ('CITY_DIALOG_BUILDING_CONFIRM_OVER_RESOURCE_BUILDING_NO', 'CITY_DIALOG_BUILDING_CONFIRM_OVER_RESOURCE_BUILDING_NO'),
  ('CITY_ERROR_DIALOG_NOT_DEMOLISH_LAST_ONE_DES', 'CITY_ERROR_DIALOG_NOT_DEMOLISH_LAST_ONE_DES'),
  ('CITY_ERROR_DIALOG_NOT_DEMOLISH_LAST_ONE_OK', 'CITY_ERROR_DIALOG_NOT_DEMOLISH_LAST_ONE_OK'),
  ('CITY_ERROR_DIALOG_NOT_DEMOLISH_STORE_HOUSE_DES', 'CITY_ERROR_DIALOG_NOT_DEMOLISH_STORE_HOUSE_DES'),
  ('CITY_ERROR_DIALOG_NOT_DEMOLISH_STORE_HOUSE_OK', 'CITY_ERROR_DIALOG_NOT_DEMOLISH_STORE_HOUSE_OK'),
  ('CITY_ERROR_DIALOG_CHANGE_BUILDING_NOT_CHANGE_DES', 'CITY_ERROR_DIALOG_CHANGE_BUILDING_NOT_CHANGE_DES'),
  ('CITY_BUILDING_CHANGE_TITLE', 'CITY_BUILDING_CHANGE_TITLE'),
  ('CITY_ERROR_RESOURCE_ZERO_DES', 'CITY_ERROR_RESOURCE_ZERO_DES'),
  ('CITY_ERROR_RESOURCE_ZERO_OK', 'CITY_ERROR_RESOURCE_ZERO_OK'),
  ('CITY_ERROR_RESOURCE_LIMIT_DES', 'CITY_ERROR_RESOURCE_LIMIT_DES'),
  ('CITY_ERROR_RESOURCE_LIMIT_OK', 'CITY_ERROR_RESOURCE_LIMIT_OK'),
  ('CITY_BUILDING_MENU_CONFIRM_EXPAND_DES', 'CITY_BUILDING_MENU_CONFIRM_EXPAND_DES'),
  ('CITY_BUILDING_MARKETPLACE_TITLE', 'CITY_BUILDING_MARKETPLACE_TITLE'),
  ('CITY_BUILDING_MARKETPLACE_RESOURCE_TRADE_RATIO_DES', 'CITY_BUILDING_MARKETPLACE_RESOURCE_TRADE_RATIO_DES'),
  ('CITY_BUILDING_MARKETPLACE_TRADE_FINISH_DES', 'CITY_BUILDING_MARKETPLACE_TRADE_FINISH_DES'),
  ('CITY_ERROR_MARKETPLACE_SET_AMOUNT_DES', 'CITY_ERROR_MARKETPLACE_SET_AMOUNT_DES'),
  ('CITY_ERROR_MARKETPLACE_SET_AMOUNT_OK', 'CITY_ERROR_MARKETPLACE_SET_AMOUNT_OK');
INSERT INTO dic_m (dic_key, en, ja, zht, ko) VALUES
  ('CITY_LIST_BUILDING_TITLE', 'Buildings', '建物リスト', NULL, NULL),
  ('CITY_LIST_BUILDING_SORT', 'Filter', '絞り込み', NULL, NULL),
  ('CITY_LIST_BUILDING_BUILD_NUMBER', 'Builders', '建設中', NULL, NULL),
  ('CITY_ERROR_BUILDING_LIST_BLANK', 'No buildings to show.', '表示する建物がありません。', NULL, NULL),
  ('CITY_BUILDING_DETAIL_TITLE', 'Building', '建物詳細', NULL, NULL),
  ('CITY_BUILDING_CONFIRM_ADD_MULTI_BUILD_CAPACITY_MENU', 'Not enough resources', '資源不足', NULL, NULL),
  ('CITY_BUILDING_CONFIRM_ADD_MULTI_BUILD_CAPACITY_TEXT', 'Finish {0} Lv.{1} now and buy the missing resources?', '{0} Lv.{1}を完成させ、不足資源を購入しますか？', NULL, NULL),
  ('CITY_BUILDING_CONFIRM_ADD_MULTI_BUILD_CAPACITY_COST', 'Cost', '消費', NULL, NULL),
  ('CITY_BUILDING_CONFIRM_ADD_MULTI_BUILD_CAPACITY_CURRENT', 'Held', '所持', NULL, NULL),
  ('CITY_BUILDING_CONFIRM_ADD_MULTI_BUILD_CAPACITY_SHORTEN', 'Finish', '完成させる', NULL, NULL),
  ('CITY_BUILDING_CONFIRM_ADD_MULTI_BUILD_CAPACITY_CANCEL', 'Cancel', 'キャンセル', NULL, NULL),
  ('COMMON_DIALOG_EASY_BUY_RESOURCE_DES', 'Buy the missing resources with gems?', '不足している資源をジェムで購入しますか？', NULL, NULL),
  ('COMMON_DIALOG_CONFIRM_LIGHT_BUY_RESOURCE_DES', 'Buy {1} resources for {0} gems?', '{0}ジェムで資源{1}を購入しますか？', NULL, NULL),
  ('COMMON_DIALOG_COMPLETE_LIGHT_BUY_RESOURCE_DES', 'Resources bought.', '資源を購入しました。', NULL, NULL),
  ('COMMON_DIALOG_ERROR_LIGHT_BUY_STOREHOUSE_UPGRADE_DES', 'Your storage is full. Upgrade a storehouse.', '貯蔵量が上限です。倉庫をレベルアップしましょう。', NULL, NULL),
  ('COMMON_DIALOG_ERROR_LIGHT_BUY_STOREHOUSE_UPGRADE_OK', 'OK', 'OK', NULL, NULL),
  ('CITY_ERROR_DIALOG_SHORTAGE_RESOURCE', 'Not enough resources.', '資源が足りません。', NULL, NULL),
  ('CITY_ERROR_DIALOG_SHORTAGE_OK', 'Buy', '購入する', NULL, NULL),
  ('CITY_ERROR_DIALOG_SHORTAGE_NO', 'Cancel', 'キャンセル', NULL, NULL),
  ('CITY_DIALOG_CONFIRM_BOOST_TITLE', 'Speed up', '時間短縮', NULL, NULL),
  ('CITY_DIALOG_CONFIRM_BOOST_DES', 'Finish it now with gems?', 'ジェムを使って今すぐ完成させますか？', NULL, NULL),
  ('CITY_DIALOG_CONFIRM_BOOST_COST_GEM', 'Cost', '消費', NULL, NULL),
  ('CITY_DIALOG_CONFIRM_BOOST_CURRENT_GEM', 'Held', '所持', NULL, NULL),
  ('CITY_DIALOG_CONFIRM_BOOST_SHORTEN_BTN', 'Speed up', '短縮する', NULL, NULL),
  ('CITY_DIALOG_CONFIRM_BOOST_CANCEL_BTN', 'Cancel', 'キャンセル', NULL, NULL),
  ('CITY_DIALOG_FINISH_BUILDING_SHORTEN_DES', 'Finished.', '完成しました。', NULL, NULL),
  ('CITY_ERROR_DIALOG_BUILDING_FINISHED_DES', 'It is already finished.', 'すでに完成しています。', NULL, NULL),
  ('CITY_ERROR_DIALOG_BUILDING_FINISHED_OK', 'OK', 'OK', NULL, NULL),
  ('CITY_ERROR_DIALOG_BUILDING_LEVEL_UP_FINISHED_DES', 'The level-up is already finished.', 'レベルアップはすでに完了しています。', NULL, NULL),
  ('CITY_ERROR_DIALOG_BUILDING_LEVEL_UP_FINISHED_OK', 'OK', 'OK', NULL, NULL),
  ('CITY_ERROR_LIMIT_BUILDING_END_DES', 'No more of this building can be built.', 'この建物はこれ以上建てられません。', NULL, NULL),
  ('CITY_ERROR_LIMIT_BUILDING_END_OK', 'OK', 'OK', NULL, NULL),
  ('CITY_ERROR_LIMIT_BUILDING_LV_DES', 'More can be built at player level {0}.', 'プレイヤーレベル{0}でさらに建てられます。', NULL, NULL),
  ('CITY_ERROR_LIMIT_BUILDING_LV_OK', 'OK', 'OK', NULL, NULL),
  ('CITY_ERROR_DIALOG_BUILDING_SHORTAGE_LEVEL_DES', 'Your level is too low.', 'レベルが足りません。', NULL, NULL),
  ('CITY_ERROR_DIALOG_BUILDING_SHORTAGE_LEVEL_OK', 'OK', 'OK', NULL, NULL),
  ('CITY_ERROR_BUILDING_LV_LIMIT_AGE_DES', 'Reach the {0} age to raise it further.', '{0}時代になるとさらにレベルアップできます。', NULL, NULL),
  ('CITY_ERROR_BUILDING_LV_LIMIT_AGE_OK', 'OK', 'OK', NULL, NULL),
  ('CITY_ERROR_BUILDING_LV_LIMIT_AGE_MAX_DES', 'This building is at its highest level.', 'この建物は最大レベルです。', NULL, NULL),
  ('CITY_ERROR_BUILDING_LV_LIMIT_AGE_MAX_OK', 'OK', 'OK', NULL, NULL),
  ('CITY_DIALOG_BUILDING_CONFIRM_DEMOLISH_DES', 'Demolish this building?', 'この建物を撤去しますか？', NULL, NULL),
  ('CITY_DIALOG_BUILDING_CONFIRM_DEMOLISH_OK', 'Demolish', '撤去する', NULL, NULL),
  ('CITY_DIALOG_BUILDING_CONFIRM_DEMOLISH_NO', 'Cancel', 'キャンセル', NULL, NULL),
  ('CITY_DIALOG_BUILDING_CONFIRM_OVER_RESOURCE_BUILDING_DES', 'Stored resources beyond your storage will be lost. Go on?', '貯蔵量を超える資源は失われます。よろしいですか？', NULL, NULL),
  ('CITY_DIALOG_BUILDING_CONFIRM_OVER_RESOURCE_BUILDING_OK', 'Yes', 'はい', NULL, NULL),
  ('CITY_DIALOG_BUILDING_CONFIRM_OVER_RESOURCE_BUILDING_NO', 'No', 'いいえ', NULL, NULL),
  ('CITY_ERROR_DIALOG_NOT_DEMOLISH_LAST_ONE_DES', 'The last one cannot be demolished.', '最後の1つは撤去できません。', NULL, NULL),
  ('CITY_ERROR_DIALOG_NOT_DEMOLISH_LAST_ONE_OK', 'OK', 'OK', NULL, NULL),
  ('CITY_ERROR_DIALOG_NOT_DEMOLISH_STORE_HOUSE_DES', 'Your resources would not fit in the storage left.', '残りの貯蔵量に資源が収まりません。', NULL, NULL),
  ('CITY_ERROR_DIALOG_NOT_DEMOLISH_STORE_HOUSE_OK', 'OK', 'OK', NULL, NULL),
  ('CITY_ERROR_DIALOG_CHANGE_BUILDING_NOT_CHANGE_DES', 'Reach the next age to change the exterior.', '次の時代になると外観を変更できます。', NULL, NULL),
  ('CITY_BUILDING_CHANGE_TITLE', 'Exterior', '外観変更', NULL, NULL),
  ('CITY_ERROR_RESOURCE_ZERO_DES', 'Nothing to collect yet.', 'まだ収穫できる資源がありません。', NULL, NULL),
  ('CITY_ERROR_RESOURCE_ZERO_OK', 'OK', 'OK', NULL, NULL),
  ('CITY_ERROR_RESOURCE_LIMIT_DES', 'Your storage is full.', '貯蔵量が上限です。', NULL, NULL),
  ('CITY_ERROR_RESOURCE_LIMIT_OK', 'OK', 'OK', NULL, NULL),
  ('CITY_BUILDING_MENU_CONFIRM_EXPAND_DES', 'Clear it to use the ground.', '撤去すると土地が使えるようになります。', NULL, NULL),
  ('CITY_BUILDING_MARKETPLACE_TITLE', 'Marketplace', '市場', NULL, NULL),
  ('CITY_BUILDING_MARKETPLACE_RESOURCE_TRADE_RATIO_DES', 'Rate {0}%', '交換レート {0}%', NULL, NULL),
  ('CITY_BUILDING_MARKETPLACE_TRADE_FINISH_DES', 'Traded.', '交換しました。', NULL, NULL),
  ('CITY_ERROR_MARKETPLACE_SET_AMOUNT_DES', 'Set an amount to give.', '交換する量を設定してください。', NULL, NULL),
  ('CITY_ERROR_MARKETPLACE_SET_AMOUNT_OK', 'OK', 'OK', NULL, NULL);
-- Army, civilization and heroes (issue 22; ids 20-39): a training building, two soldiers and two
-- siege weapons, three ages with their costs and effects, civilization levels, a technology tree,
-- three heroes to start with for each civilization, hero levels and caps, enchant items, and the
-- costs of a merge.

-- The barracks (2 x 2, soldier training: militia and spearmen): levels 1 and 2 (cost, build time, the
-- civilization exp its completion gives), two at player level 1; the soldiers it houses, how many
-- it trains at once and the cost cut of its level; the soldiers it trains (cost of one, seconds).
INSERT INTO building_m (building_m_id, name, civilization_m_id, age, graphic, size_x, size_y, destroy_enabled, storage_enabled, sort, release_start, release_end, building_category, select_se, ambient_se) VALUES
  (20, 'BUILDING_NAME_BARRACKS', NULL, 1, 'barracks', 2, 2, 1, 0, 3, 0, 2000000000, 20, '', '');
INSERT INTO building_level_m (building_m_id, building_level, description, short_description, cost_food, cost_wood, cost_stone, cost_gold, cost_money, period_build, period_remove, gain_civ_exp) VALUES
  (20, 1, 'BUILDING_DESCRIPTION_BARRACKS', '', 0, 100, 0, 0, 0, 5, 0, 100),
  (20, 2, 'BUILDING_DESCRIPTION_BARRACKS', '', 0, 300, 100, 0, 0, 300, 0, 200);
INSERT INTO building_limit_m (building_m_id, min_player_level, build_limit) VALUES (20, 1, 2);
INSERT INTO building_graphic_m (building_m_id, age, civilization_common, grade) VALUES (20, 1, 1, 0);
INSERT INTO building_soldier_stock_m (building_m_id, building_level, capacity) VALUES (20, 1, 40), (20, 2, 80);
INSERT INTO building_soldier_training_level_m (building_m_id, building_level, simultaneously_training_count, cost_resource_rate) VALUES
  (20, 1, 30, 0), (20, 2, 60, 50000);
INSERT INTO building_soldier_training_type_m (building_m_id, battle_soldier_m_id, cost_food, cost_wood, cost_stone, cost_gold, period_produce_sec) VALUES
  (20, 21, 30, 10, 0, 0, 10),
  (20, 20, 20, 30, 0, 0, 15);

-- The army house (2 x 2, soldier housing), from whose menu the deck's soldiers are trained at once:
-- levels 1 and 2, two at player level 1, and the soldiers each level houses.
INSERT INTO building_m (building_m_id, name, civilization_m_id, age, graphic, size_x, size_y, destroy_enabled, storage_enabled, sort, release_start, release_end, building_category, select_se, ambient_se) VALUES
  (21, 'BUILDING_NAME_ARMY_HOUSE', NULL, 1, 'army-house', 2, 2, 1, 0, 4, 0, 2000000000, 1, '', '');
INSERT INTO building_level_m (building_m_id, building_level, description, short_description, cost_food, cost_wood, cost_stone, cost_gold, cost_money, period_build, period_remove, gain_civ_exp) VALUES
  (21, 1, 'BUILDING_DESCRIPTION_ARMY_HOUSE', '', 0, 80, 20, 0, 0, 5, 0, 50),
  (21, 2, 'BUILDING_DESCRIPTION_ARMY_HOUSE', '', 0, 300, 100, 0, 0, 120, 0, 100);
INSERT INTO building_limit_m (building_m_id, min_player_level, build_limit) VALUES (21, 1, 2);
INSERT INTO building_graphic_m (building_m_id, age, civilization_common, grade) VALUES (21, 1, 1, 0);
INSERT INTO building_soldier_stock_m (building_m_id, building_level, capacity) VALUES (21, 1, 20), (21, 2, 40);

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

-- The city's militia (the first battle's militia needs no technology): technology 26, which the
-- first age opens, gives it; every new player's heroes lead it.
INSERT INTO battle_soldier_m (id, soldier_type, name, description, short_description, required_technology_m_id, base_battle_power, cost, hp, attack_power, defense_power, range_defense_power, attack_speed, max_attack_range, move_speed, period_produce_sec, range_attack_flag) VALUES
  (21, 10, 'SOLDIER_NAME_1', 'SOLDIER_DESCRIPTION_21', '', 26, 10, 1, 100, 10, 1, 1, 1000000, 1, 1000000, 1, 0);
INSERT INTO battle_soldier_graphic_m (battle_soldier_m_id, civilization_m_id, graphic, soldier_texture, horse_model_type, horse_texture_type, graphic_2d) VALUES
  (21, 1, 'unit-militia-civ01', 'unit-texture-militia-civ01', 1, 1, 'militia-civ01'),
  (21, 2, 'unit-militia-civ02', 'unit-texture-militia-civ02', 1, 1, 'militia-civ02'),
  (21, 3, 'unit-militia-civ01', 'unit-texture-militia-civ01', 1, 1, 'militia-civ01'),
  (21, 4, 'unit-militia-civ01', 'unit-texture-militia-civ01', 1, 1, 'militia-civ01'),
  (21, 5, 'unit-militia-civ01', 'unit-texture-militia-civ01', 1, 1, 'militia-civ01'),
  (21, 6, 'unit-militia-civ01', 'unit-texture-militia-civ01', 1, 1, 'militia-civ01'),
  (21, 7, 'unit-militia-civ01', 'unit-texture-militia-civ01', 1, 1, 'militia-civ01'),
  (21, 8, 'unit-militia-civ01', 'unit-texture-militia-civ01', 1, 1, 'militia-civ01'),
  (21, 9, 'unit-militia-civ01', 'unit-texture-militia-civ01', 1, 1, 'militia-civ01');
INSERT INTO technology_m (technology_m_id, name, effect_description, target_category, age, level, age_unlock, campaign_scenario_id, civilization_point_to_unlock, effect_value, effect_factor, is_display_no_rate, value_unit, graphic, common_bundle, background_graphic, confirm_background_graphic, class_icon_graphic) VALUES
  (26, 'SOLDIER_NAME_1', 'TECHNOLOGY_EFFECT_26', 1, 1, 1, 1, NULL, 0, 0, 0, 1, '', 'technology-militia', 1, '', '', '');
INSERT INTO technology_civilization_m (technology_m_id, civilization_m_id) VALUES
  (26, 1), (26, 2), (26, 3), (26, 4), (26, 5), (26, 6), (26, 7), (26, 8), (26, 9);
INSERT INTO technology_precondition_m (technology_m_id, pre_technology_m_id) VALUES (20, 26);
INSERT INTO dic_m (dic_key, en, ja, zht, ko) VALUES
  ('SOLDIER_DESCRIPTION_21', 'Foot soldiers, quick to train.', '訓練の早い歩兵です。', NULL, NULL),
  ('TECHNOLOGY_EFFECT_26', 'Barracks can train militia.', '兵舎で民兵を訓練できます。', NULL, NULL);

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

-- The technology tree (every civilization's): in Units the militia (which the first age opens),
-- the spearman (5 points), then a tenth off the militia's training time (5), then a tenth off their
-- cost (second age, 10); in Siege the ram (5) and the mangonel, which the second age opens by
-- itself; in Research a tenth more food, likewise. Each tree runs down from a root tile (0, 0).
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
  (1, 0, 0, NULL, 16), (1, 0, 1, 26, 2), (1, 0, 2, 20, 2), (1, 0, 3, 21, 2), (1, 0, 4, 24, 4),
  (4, 0, 0, NULL, 16), (4, 0, 1, 22, 2), (4, 0, 2, 23, 4),
  (5, 0, 0, NULL, 16), (5, 0, 1, 25, 4);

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
  (20, 2, 'ITEM_NAME_20', 'ITEM_DESCRIPTION_20', 0, 2000000000, 10, 20, 1, 10, 0, NULL, 1, 0, 'item-enchant-small', 1),
  (21, 4, 'ITEM_NAME_20', 'ITEM_DESCRIPTION_20', 0, 2000000000, 10, 20, 2, 50, 0, NULL, 1, 0, 'item-enchant-small', 1),
  (22, 4, 'ITEM_NAME_21', 'ITEM_DESCRIPTION_21', 0, 2000000000, 10, 21, 2, 100, 0, NULL, 1, 0, 'item-enchant-large', 1);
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
  ('CIVILIZATION_EFFECT_20', 'Militia attack', '民兵の攻撃力', NULL, NULL),
  ('CIVILIZATION_EFFECT_21', 'Spearman HP', '槍兵のHP', NULL, NULL),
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
  (40, 1, 'BATTLE_NPC_NAME_40', 1, 100, 2, 1, 1, 22, 40, 41, 2),
  (41, 1, 'BATTLE_NPC_NAME_41', 2, 100, 2, 1, 1, 23, 40, 41, 2);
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
-- time of a win); the players in its first division; the first of each ranking gets gold or a boost
-- item; each day the first battle brings gold and the first win food.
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
-- The ranking's classes B and C (the ranking's class dialog offers three): two more divisions, the
-- first of each ranking rewarded as in the first.
INSERT INTO dominance_tier_division_detail_m (dominance_id, division_id, name) VALUES
  (40, 41, 'DOMINANCE_DIVISION_41'), (40, 42, 'DOMINANCE_DIVISION_42');
INSERT INTO dominance_ranking_reward_m (dominance_id, division_id, award_type, rank_range_over, ranking_reward_pack_id) VALUES
  (40, 41, 1, 1, 40), (40, 41, 2, 1, 41), (40, 41, 100, 1, 41),
  (40, 42, 1, 1, 40), (40, 42, 2, 1, 41), (40, 42, 100, 1, 41);
INSERT INTO ui_dic_mapping_m (ui_key, dic_key) VALUES
  ('DOMINANCE_DIVISION_41', 'DOMINANCE_DIVISION_41'), ('DOMINANCE_DIVISION_42', 'DOMINANCE_DIVISION_42');
INSERT INTO dic_m (dic_key, en, ja, zht, ko) VALUES
  ('DOMINANCE_DIVISION_41', 'Second Division', '第二部', '第二部', '제2부'),
  ('DOMINANCE_DIVISION_42', 'Third Division', '第三部', '第三部', '제3부');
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

-- Rewards, news, objectives and options (ids 120-139; objectives 1200-1399). The reasons of the
-- present box's rewards: the login bonus and an objective's reward.
INSERT INTO reward_reason_m (id, description) VALUES (120, 'REWARD_REASON_LOGIN_BONUS'), (121, 'REWARD_REASON_OBJECTIVE');
-- Objectives, their rewards sent to the present box: the guide objective (a mill; its guide opens the
-- build list and points at the mill), a second mill (food, which needs room in the storage), and an
-- embassy (build_embassy), whose group the first mill unlocks. A daily objective of the running term
-- (until 2033): harvest 100 resources a day.
INSERT INTO objective_m (id, name, objective_group, group_sort_id, description, visible, criterion, reward_pack_id, title_id, visible_progress) VALUES
  (1200, 'OBJECTIVE_NAME_1200', 1620, 1, 'OBJECTIVE_DESCRIPTION_1200', 1, 1, 1200, NULL, 1),
  (1201, 'OBJECTIVE_NAME_1201', 1620, 2, 'OBJECTIVE_DESCRIPTION_1201', 1, 2, 1201, NULL, 1),
  (1202, 'OBJECTIVE_NAME_1202', 1311, 1, 'OBJECTIVE_DESCRIPTION_1202', 1, 1, 1202, NULL, 1);
-- The civilizations chosen (groups trigger_select_*, one hidden objective each, reached once the
-- civilization is chosen): an exterior change offers only their looks.
INSERT INTO objective_m (id, name, objective_group, group_sort_id, description, visible, criterion, reward_pack_id, title_id, visible_progress) VALUES
  (1, '', 1, 1, '', 0, 1, NULL, NULL, 0), (2, '', 2, 1, '', 0, 1, NULL, NULL, 0), (3, '', 3, 1, '', 0, 1, NULL, NULL, 0),
  (4, '', 4, 1, '', 0, 1, NULL, NULL, 0), (5, '', 5, 1, '', 0, 1, NULL, NULL, 0), (6, '', 6, 1, '', 0, 1, NULL, NULL, 0),
  (7, '', 7, 1, '', 0, 1, NULL, NULL, 0), (8, '', 8, 1, '', 0, 1, NULL, NULL, 0), (9, '', 9, 1, '', 0, 1, NULL, NULL, 0);
INSERT INTO objective_reward_pack_m (reward_pack_id, sort_id, game_element_type, element_m_id, amount, show_delay) VALUES
  (1200, 1, 6, 0, 20, 0), (1201, 1, 1, 0, 100, 0), (1202, 1, 6, 0, 30, 0), (1203, 1, 6, 0, 10, 0);
INSERT INTO objective_group_unlock_m (id, requires_objective_id) VALUES (1311, 1200);
INSERT INTO objective_guide_m (objective_m_id, requires_objective_id) VALUES (1200, NULL);
INSERT INTO objective_guide_sequence_m (objective_m_id, sequence_no, command, target_value) VALUES (1200, 1, 7, 2), (1200, 2, 5, 3);
INSERT INTO limited_objective_term_m (id, start, end, is_daily) VALUES (120, 0, 2000000000, 1);
INSERT INTO limited_objective_m (id, limited_objective_term_m_id, name, objective_group, group_sort_id, description, criterion, reward_pack_id, title_id, visible_progress) VALUES
  (1200, 120, 'LIMITED_OBJECTIVE_NAME_1200', 1010, 1, 'LIMITED_OBJECTIVE_DESCRIPTION_1200', 100, 1203, NULL, 1);
-- The easy tutorial that the objectives screen opens on its first visit (two pages, text only).
INSERT INTO easy_tutorial_m (tutorial_category, page_number, asset_bundle, graphic, description) VALUES
  (4, 1, '', '', 'EASY_TUTORIAL_OBJECTIVE_1'), (4, 2, '', '', 'EASY_TUTORIAL_OBJECTIVE_2');
-- The easy tutorials that the other screens open on their first visit (one page each, text only):
-- the secret box, enchant, technology, deck, world map, battles, ranking and arena.
INSERT INTO easy_tutorial_m (tutorial_category, page_number, asset_bundle, graphic, description) VALUES
  (1, 1, '', '', 'EASY_TUTORIAL_GACHA_1'),
  (2, 1, '', '', 'EASY_TUTORIAL_KYOUKA_1'),
  (3, 1, '', '', 'EASY_TUTORIAL_CIVIL_1'),
  (5, 1, '', '', 'EASY_TUTORIAL_DECK_1'),
  (6, 1, '', '', 'EASY_TUTORIAL_MAP_1'),
  (7, 1, '', '', 'EASY_TUTORIAL_BATTLE_ASYNC_1'),
  (8, 1, '', '', 'EASY_TUTORIAL_RANKING_1'),
  (9, 1, '', '', 'EASY_TUTORIAL_ARENA_1');
INSERT INTO ui_dic_mapping_m (ui_key, dic_key) VALUES
  ('EASY_TUTORIAL_GACHA', 'EASY_TUTORIAL_GACHA'),
  ('EASY_TUTORIAL_KYOUKA', 'EASY_TUTORIAL_KYOUKA'),
  ('EASY_TUTORIAL_CIVIL', 'EASY_TUTORIAL_CIVIL'),
  ('EASY_TUTORIAL_DECK', 'EASY_TUTORIAL_DECK'),
  ('EASY_TUTORIAL_MAP', 'EASY_TUTORIAL_MAP'),
  ('EASY_TUTORIAL_BATTLE_ASYNC', 'EASY_TUTORIAL_BATTLE_ASYNC'),
  ('EASY_TUTORIAL_RANKING', 'EASY_TUTORIAL_RANKING'),
  ('EASY_TUTORIAL_ARENA', 'EASY_TUTORIAL_ARENA');
INSERT INTO dic_m (dic_key, en, ja, zht, ko) VALUES
  ('EASY_TUTORIAL_GACHA', 'Secret box', '秘宝箱', '秘寶箱', '비보 상자'),
  ('EASY_TUTORIAL_GACHA_1', 'Open a secret box with gems or friend points to get heroes.', 'ジェムやフレンドポイントで秘宝箱を開けると武将が手に入ります。', '用寶石或好友點數打開秘寶箱，就能得到武將。', '보석이나 친구 포인트로 비보 상자를 열면 무장을 얻습니다.'),
  ('EASY_TUTORIAL_KYOUKA', 'Enchant', '強化', '強化', '강화'),
  ('EASY_TUTORIAL_KYOUKA_1', 'Merge heroes into a hero to raise its level.', '武将を合成すると、武将のレベルが上がります。', '合成武將可以提升武將的等級。', '무장을 합성하면 무장의 레벨이 오릅니다.'),
  ('EASY_TUTORIAL_CIVIL', 'Technology', '研究所', '研究所', '연구소'),
  ('EASY_TUTORIAL_CIVIL_1', 'Spend civilization points on technologies to make your army and city stronger.', '文明ポイントで技術を研究すると、軍と街が強くなります。', '用文明點數研究技術，軍隊和城市就會變強。', '문명 포인트로 기술을 연구하면 군대와 도시가 강해집니다.'),
  ('EASY_TUTORIAL_DECK', 'Deck', '編成', '編成', '편성'),
  ('EASY_TUTORIAL_DECK_1', 'Choose the heroes and soldiers that go to battle.', '戦いに出る武将と兵士を編成しましょう。', '編成出戰的武將和士兵吧。', '전투에 나갈 무장과 병사를 편성합시다.'),
  ('EASY_TUTORIAL_MAP', 'World map', '世界地図', '世界地圖', '세계 지도'),
  ('EASY_TUTORIAL_MAP_1', 'Tap a place on the world map to fight its battle.', '世界地図の場所をタップすると、その戦いに挑めます。', '點擊世界地圖上的地點，就能挑戰那裡的戰鬥。', '세계 지도의 장소를 탭하면 그 전투에 도전할 수 있습니다.'),
  ('EASY_TUTORIAL_BATTLE_ASYNC', 'Battles', '合戦', '合戰', '합전'),
  ('EASY_TUTORIAL_BATTLE_ASYNC_1', 'Fight the rivals on the world map. A win brings their resources.', '世界地図のライバルと戦いましょう。勝つと資源が手に入ります。', '與世界地圖上的對手作戰吧。獲勝就能得到資源。', '세계 지도의 라이벌과 싸웁시다. 이기면 자원을 얻습니다.'),
  ('EASY_TUTORIAL_RANKING', 'Ranking', 'ランキング', '排行榜', '랭킹'),
  ('EASY_TUTORIAL_RANKING_1', 'Win battles to climb the ranking.', '戦いに勝ってランキングを上げましょう。', '贏得戰鬥來提升排名吧。', '전투에서 이겨 랭킹을 올립시다.'),
  ('EASY_TUTORIAL_ARENA', 'Arena', 'アリーナ', '競技場', '아레나'),
  ('EASY_TUTORIAL_ARENA_1', 'Fight other players in real time. Wins raise your points and class.', '他のプレイヤーとリアルタイムで戦います。勝つとポイントとクラスが上がります。', '與其他玩家即時對戰。獲勝可以提升點數和等級。', '다른 플레이어와 실시간으로 싸웁니다. 이기면 포인트와 클래스가 오릅니다.');
-- Help: two topics, their pages; the arena's and the technology reset's pages opened directly.
INSERT INTO help_m (help_big_category, help_small_category, description, image) VALUES
  ('HELP_BIG_CITY', 'HELP_SMALL_PRESENTS', 'HELP_DESCRIPTION_PRESENTS', ''),
  ('HELP_BIG_CITY', 'HELP_SMALL_OBJECTIVES', 'HELP_DESCRIPTION_OBJECTIVES', ''),
  ('HELP_BIG_CITY', 'HELP_SMALL_TECHNOLOGY_RESET', 'HELP_DESCRIPTION_TECHNOLOGY_RESET', ''),
  ('HELP_BIG_BATTLE', 'HELP_SMALL_ARENA', 'HELP_DESCRIPTION_ARENA', '');
INSERT INTO direct_help_m (help_type, help_big_category, help_small_category) VALUES
  (3, 'HELP_BIG_BATTLE', 'HELP_SMALL_ARENA'), (4, 'HELP_BIG_CITY', 'HELP_SMALL_TECHNOLOGY_RESET');
-- Texts of these screens and of the dialogs of errors and of the day's change (those the start shows
-- from UIDicMappingBuildin before the master file is open, in its four languages).
INSERT INTO ui_dic_mapping_m (ui_key, dic_key) VALUES
  ('START_UP_RELOAD_DAILY_DES', 'START_UP_RELOAD_DAILY_DES'),
  ('START_UP_RELOAD_DAILY_OK', 'START_UP_RELOAD_DAILY_OK'),
  ('START_UP_SUSPEND_RESUME_DES', 'START_UP_SUSPEND_RESUME_DES'),
  ('START_UP_SUSPEND_RESUME_OK', 'START_UP_SUSPEND_RESUME_OK'),
  ('TUTORIAL_CLEAR_TITLE', 'TUTORIAL_CLEAR_TITLE'),
  ('TUTORIAL_CLEAR_UNLOCKED', 'TUTORIAL_CLEAR_UNLOCKED'),
  ('OPTION_NOTIFICATION_QUALITY_CHANGE', 'OPTION_NOTIFICATION_QUALITY_CHANGE'),
  ('OPTION_NOTIFICATION_QUALITY_CHANGE_OK', 'OPTION_NOTIFICATION_QUALITY_CHANGE_OK'),
  ('CITY_SUB_MENU_TITLE_MENU', 'CITY_SUB_MENU_TITLE_MENU'),
  ('OPTION_MAIN_TITLE', 'OPTION_MAIN_TITLE'),
  ('OBJECTIVE_MAIN_TITLE', 'OBJECTIVE_MAIN_TITLE'),
  ('CIVILIZATION_SELECT_AGE_EVOLUTION_LIMIT_TEXT_DES', 'CIVILIZATION_SELECT_AGE_EVOLUTION_LIMIT_TEXT_DES'),
  ('CIVILIZATION_SELECT_AGE_EVOLUTION_LIMIT_TEXT_DES_OK', 'CIVILIZATION_SELECT_AGE_EVOLUTION_LIMIT_TEXT_DES_OK'),
  ('REWARD_LIST_MAIN_TITLE', 'REWARD_LIST_MAIN_TITLE'),
  ('REWARD_DIALOG_BULK_RECEIPT_DES', 'REWARD_DIALOG_BULK_RECEIPT_DES'),
  ('REWARD_DIALOG_BULK_RECEIPT_NO', 'REWARD_DIALOG_BULK_RECEIPT_NO'),
  ('REWARD_DIALOG_BULK_RECEIPT_OK', 'REWARD_DIALOG_BULK_RECEIPT_OK'),
  ('REWARD_DIALOG_EMPTY', 'REWARD_DIALOG_EMPTY'),
  ('REWARD_ERROR_DIALOG_LIMIT_DES', 'REWARD_ERROR_DIALOG_LIMIT_DES'),
  ('REWARD_ERROR_DIALOG_LIMIT_OK', 'REWARD_ERROR_DIALOG_LIMIT_OK'),
  ('LOGIN_BONUS_MAIN_TITLE', 'LOGIN_BONUS_MAIN_TITLE'),
  ('INFO_TITLE', 'INFO_TITLE'),
  ('INFO_DETAILS_TITLE', 'INFO_DETAILS_TITLE'),
  ('LOGIN_NEWS_BUTTON_MAP', 'LOGIN_NEWS_BUTTON_MAP'),
  ('LOGIN_NEWS_BUTTON_GACHA', 'LOGIN_NEWS_BUTTON_GACHA'),
  ('LOGIN_NEWS_BUTTON_ENCHANT', 'LOGIN_NEWS_BUTTON_ENCHANT'),
  ('LOGIN_NEWS_BUTTON_SHOP', 'LOGIN_NEWS_BUTTON_SHOP'),
  ('LOGIN_NEWS_BUTTON_CITY', 'LOGIN_NEWS_BUTTON_CITY'),
  ('LOGIN_NEWS_BUTTON_URL', 'LOGIN_NEWS_BUTTON_URL'),
  ('MAINTENANCE_TIME_EARLY_USER_LOCALE', 'MAINTENANCE_TIME_EARLY_USER_LOCALE'),
  ('MAINTENANCE_TIME_EARLY_UTC', 'MAINTENANCE_TIME_EARLY_UTC'),
  ('MAINTENANCE_TIME_UNDECIDED', 'MAINTENANCE_TIME_UNDECIDED'),
  ('OBJECTIVE_DIALOG_EMPTY', 'OBJECTIVE_DIALOG_EMPTY'),
  ('OBJECTIVE_DETAILS_MISSION_PROGRESS', 'OBJECTIVE_DETAILS_MISSION_PROGRESS'),
  ('OBJECTIVE_ERROR_DIALOG_OUT_OF_PERIOD_DES', 'OBJECTIVE_ERROR_DIALOG_OUT_OF_PERIOD_DES'),
  ('OBJECTIVE_ERROR_DIALOG_OUT_OF_PERIOD_OK', 'OBJECTIVE_ERROR_DIALOG_OUT_OF_PERIOD_OK'),
  ('OBJECTIVE_LIST_DAILY_TITLE', 'OBJECTIVE_LIST_DAILY_TITLE'),
  ('OBJECTIVE_LIST_EVENT_TITLE', 'OBJECTIVE_LIST_EVENT_TITLE'),
  ('OBJECTIVE_LIST_GUIDE_TITLE', 'OBJECTIVE_LIST_GUIDE_TITLE'),
  ('OBJECTIVE_LIST_NORMAL_TITLE', 'OBJECTIVE_LIST_NORMAL_TITLE'),
  ('EASY_TUTORIAL_OBJECTIVE', 'EASY_TUTORIAL_OBJECTIVE'),
  ('EASY_TUTORIAL_NEXT', 'EASY_TUTORIAL_NEXT'),
  ('EASY_TUTORIAL_CLOSE', 'EASY_TUTORIAL_CLOSE'),
  ('OPTION_LANGUAGE_SELECT_CONFIRM', 'OPTION_LANGUAGE_SELECT_CONFIRM'),
  ('OPTION_LANGUAGE_SELECT_EN', 'OPTION_LANGUAGE_SELECT_EN'),
  ('OPTION_LANGUAGE_SELECT_JP', 'OPTION_LANGUAGE_SELECT_JP'),
  ('OPTION_LANGUAGE_SELECT_ZHT', 'OPTION_LANGUAGE_SELECT_ZHT'),
  ('OPTION_LANGUAGE_SELECT_KO', 'OPTION_LANGUAGE_SELECT_KO'),
  ('OPTION_LANGUAGE_SELECT_NO', 'OPTION_LANGUAGE_SELECT_NO'),
  ('OPTION_LANGUAGE_SELECT_OK', 'OPTION_LANGUAGE_SELECT_OK'),
  ('HELP_HELP_MAIN_TITLE', 'HELP_HELP_MAIN_TITLE'),
  ('HELP_COPYRIGHT_MAIN_TITLE', 'HELP_COPYRIGHT_MAIN_TITLE'),
  ('HELP_DIALOG_OFFICIAL_WEB_CONFIRM_DES', 'HELP_DIALOG_OFFICIAL_WEB_CONFIRM_DES'),
  ('HELP_DIALOG_OFFICIAL_WEB_CONFIRM_NO', 'HELP_DIALOG_OFFICIAL_WEB_CONFIRM_NO'),
  ('HELP_DIALOG_OFFICIAL_WEB_CONFIRM_OK', 'HELP_DIALOG_OFFICIAL_WEB_CONFIRM_OK'),
  ('ERROR_DIALOG_ERROR_CODE', 'ERROR_DIALOG_ERROR_CODE'),
  ('ERROR_DIALOG_DATA_DOWNLOAD_DES', 'ERROR_DIALOG_DATA_DOWNLOAD_DES'),
  ('START_UP_CACHE', 'START_UP_CACHE'),
  ('START_UP_CACHE_CONFIRM', 'START_UP_CACHE_CONFIRM'),
  ('START_UP_CACHE_COMPLETE', 'START_UP_CACHE_COMPLETE'),
  ('START_UP_CACHE_COMPLETE_OK', 'START_UP_CACHE_COMPLETE_OK'),
  ('START_UP_CACHE_CONFIRM_OK', 'START_UP_CACHE_CONFIRM_OK'),
  ('START_UP_CACHE_CONFIRM_NO', 'START_UP_CACHE_CONFIRM_NO'),
  ('CUSTOMER_SUPPORT_MAIL_ADDRESS', 'CUSTOMER_SUPPORT_MAIL_ADDRESS'),
  ('CUSTOMER_SUPPORT_MAIL_CAUTION', 'CUSTOMER_SUPPORT_MAIL_CAUTION'),
  ('HELP_INQUIRY_NOTICE_DIALOG_DES', 'HELP_INQUIRY_NOTICE_DIALOG_DES'),
  ('HELP_INQUIRY_NOTICE_DIALOG_OK', 'HELP_INQUIRY_NOTICE_DIALOG_OK'),
  ('HELP_INQUIRY_NOTICE_DIALOG_NO', 'HELP_INQUIRY_NOTICE_DIALOG_NO'),
  ('HELP_INQUIRY_MAIN_TITLE', 'HELP_INQUIRY_MAIN_TITLE'),
  ('HELP_INQUIRY_TYPE_CHANGE_BTN', 'HELP_INQUIRY_TYPE_CHANGE_BTN'),
  ('HELP_INQUIRY_TYPE_SELECT_DES', 'HELP_INQUIRY_TYPE_SELECT_DES'),
  ('HELP_INQUIRY_TYPE_SELECT_OK', 'HELP_INQUIRY_TYPE_SELECT_OK'),
  ('HELP_INQUIRY_TYPE_SELECT_NO', 'HELP_INQUIRY_TYPE_SELECT_NO'),
  ('HELP_INQUIRY_LIST_MEIL_1', 'HELP_INQUIRY_LIST_MEIL_1'),
  ('HELP_INQUIRY_LIST_MEIL_2', 'HELP_INQUIRY_LIST_MEIL_2'),
  ('HELP_INQUIRY_LIST_MEIL_3', 'HELP_INQUIRY_LIST_MEIL_3'),
  ('HELP_INQUIRY_LIST_MEIL_4', 'HELP_INQUIRY_LIST_MEIL_4'),
  ('HELP_INQUIRY_LIST_MEIL_5', 'HELP_INQUIRY_LIST_MEIL_5'),
  ('HELP_INQUIRY_NOTICE_INSIDE_DES', 'HELP_INQUIRY_NOTICE_INSIDE_DES'),
  ('HELP_INQUIRY_NOTICE_OUTSIDE_DES', 'HELP_INQUIRY_NOTICE_OUTSIDE_DES'),
  ('HELP_INQUIRY_SEND_BTN', 'HELP_INQUIRY_SEND_BTN'),
  ('MAINTENANCE_BAN', 'MAINTENANCE_BAN'),
  ('MAINTENANCE_MAIN_DESCRIPTION_LINK_BUTTON', 'MAINTENANCE_MAIN_DESCRIPTION_LINK_BUTTON'),
  ('MAINTENANCE_NOTICE_TITLE', 'MAINTENANCE_NOTICE_TITLE'),
  ('MAINTENANCE_TIME_USER_LOCALE', 'MAINTENANCE_TIME_USER_LOCALE'),
  ('MAINTENANCE_TIME_UTC', 'MAINTENANCE_TIME_UTC'),
  ('UPDATE_APPLE_LINK_APPSTORE', 'UPDATE_APPLE_LINK_APPSTORE'),
  ('UPDATE_GOOGLE_LINK_GOOGLEPLAY', 'UPDATE_GOOGLE_LINK_GOOGLEPLAY'),
  ('UPDATE_APPLE_HEADLINE', 'UPDATE_APPLE_HEADLINE'),
  ('UPDATE_APPLE_DESCRIPTION', 'UPDATE_APPLE_DESCRIPTION'),
  ('UPDATE_GOOGLE_HEADLINE', 'UPDATE_GOOGLE_HEADLINE'),
  ('UPDATE_GOOGLE_DESCRIPTION', 'UPDATE_GOOGLE_DESCRIPTION'),
  ('START_UP_MOVIE', 'START_UP_MOVIE'),
  ('START_UP_MOVIE_CONFIRM', 'START_UP_MOVIE_CONFIRM'),
  ('START_UP_MOVIE_OK', 'START_UP_MOVIE_OK'),
  ('START_UP_MOVIE_CANCEL', 'START_UP_MOVIE_CANCEL'),
  ('START_UP_GRAPHIC', 'START_UP_GRAPHIC'),
  ('OPTION_GRAPHIC_TITLE', 'OPTION_GRAPHIC_TITLE'),
  ('OPTION_GRAPHIC_DIALOG', 'OPTION_GRAPHIC_DIALOG'),
  ('OPTION_GRAPHIC_OK', 'OPTION_GRAPHIC_OK'),
  ('START_UP_NOT_DOWNLOAD', 'START_UP_NOT_DOWNLOAD'),
  ('START_UP_NOT_DOWNLOAD_OK', 'START_UP_NOT_DOWNLOAD_OK'),
  ('OPTION_GRAPHIC_TEXT', 'OPTION_GRAPHIC_TEXT'),
  ('OPTION_HIGH_QUALITY', 'OPTION_HIGH_QUALITY'),
  ('OPTION_HIGH_QUALITY_OK', 'OPTION_HIGH_QUALITY_OK'),
  ('OPTION_HIGH_QUALITY_NO', 'OPTION_HIGH_QUALITY_NO'),
  ('OPTION_LOW_QUALITY', 'OPTION_LOW_QUALITY'),
  ('OPTION_LOW_QUALITY_OK', 'OPTION_LOW_QUALITY_OK'),
  ('OPTION_LOW_QUALITY_NO', 'OPTION_LOW_QUALITY_NO'),
  ('ERROR_DIALOG_INVALID_MASTERDATA_DES', 'ERROR_DIALOG_INVALID_MASTERDATA_DES'),
  ('ERROR_DIALOG_INVALID_AUTH_COUNT_DES', 'ERROR_DIALOG_INVALID_AUTH_COUNT_DES'),
  ('ERROR_DIALOG_INVALID_TOKEN_DES', 'ERROR_DIALOG_INVALID_TOKEN_DES'),
  ('ERROR_DIALOG_BAD_REQUEST_DES', 'ERROR_DIALOG_BAD_REQUEST_DES'),
  ('ERROR_DIALOG_TIME_OUT_DES', 'ERROR_DIALOG_TIME_OUT_DES'),
  ('ERROR_DIALOG_CONNECT_DES', 'ERROR_DIALOG_CONNECT_DES'),
  ('ERROR_DIALOG_CALCULATION_PROCESS_DES', 'ERROR_DIALOG_CALCULATION_PROCESS_DES'),
  ('ERROR_UNKNOWN_RELOAD', 'ERROR_UNKNOWN_RELOAD'),
  ('ERROR_UNKNOWN_RELOAD_RELOAD', 'ERROR_UNKNOWN_RELOAD_RELOAD'),
  ('COMMON_BACK_KEY_TEXT', 'COMMON_BACK_KEY_TEXT'),
  ('COMMON_BACK_KEY_TEXT_OK', 'COMMON_BACK_KEY_TEXT_OK'),
  ('OPTION_GRAPHIC_SELECT_TITLE', 'OPTION_GRAPHIC_SELECT_TITLE'),
  ('OPTION_GRAPHIC_HIGHQUALITY', 'OPTION_GRAPHIC_HIGHQUALITY'),
  ('OPTION_GRAPHIC_NORMALQUALITY', 'OPTION_GRAPHIC_NORMALQUALITY'),
  ('OPTION_GRAPHIC_LOWQUALITY', 'OPTION_GRAPHIC_LOWQUALITY'),
  ('OPTION_GRAPHIC_RESTART_CONFIRM', 'OPTION_GRAPHIC_RESTART_CONFIRM'),
  ('OPTION_GRAPHIC_SELECT_OK', 'OPTION_GRAPHIC_SELECT_OK'),
  ('OPTION_GRAPHIC_DIALOG_HIGHQUALITY_SELECT', 'OPTION_GRAPHIC_DIALOG_HIGHQUALITY_SELECT'),
  ('OPTION_GRAPHIC_DIALOG_NORMALQUALITY_SELECT', 'OPTION_GRAPHIC_DIALOG_NORMALQUALITY_SELECT'),
  ('OPTION_GRAPHIC_DIALOG_LOWQUALITY_SELECT', 'OPTION_GRAPHIC_DIALOG_LOWQUALITY_SELECT'),
  ('OPTION_GRAPHIC_DIALOG_HIGHQUALITY_SELECT_NO', 'OPTION_GRAPHIC_DIALOG_HIGHQUALITY_SELECT_NO'),
  ('OPTION_GRAPHIC_DIALOG_NORMALQUALITY_SELECT_NO', 'OPTION_GRAPHIC_DIALOG_NORMALQUALITY_SELECT_NO'),
  ('OPTION_GRAPHIC_DIALOG_LOWQUALITY_SELECT_NO', 'OPTION_GRAPHIC_DIALOG_LOWQUALITY_SELECT_NO'),
  ('OPTION_GRAPHIC_DIALOG_HIGHQUALITY_SELECT_OK', 'OPTION_GRAPHIC_DIALOG_HIGHQUALITY_SELECT_OK'),
  ('OPTION_GRAPHIC_DIALOG_NORMALQUALITY_SELECT_OK', 'OPTION_GRAPHIC_DIALOG_NORMALQUALITY_SELECT_OK'),
  ('OPTION_GRAPHIC_DIALOG_LOWQUALITY_SELECT_OK', 'OPTION_GRAPHIC_DIALOG_LOWQUALITY_SELECT_OK'),
  ('START_UP_GAME_RELOAD_CONFIRM', 'START_UP_GAME_RELOAD_CONFIRM'),
  ('START_UP_GAME_RELOAD_OK', 'START_UP_GAME_RELOAD_OK'),
  ('CUSTOMER_SUPPORT_SYNC_MAIL_ADDRESS', 'CUSTOMER_SUPPORT_SYNC_MAIL_ADDRESS'),
  ('HELP_INQUIRY_LIST_MEIL_6', 'HELP_INQUIRY_LIST_MEIL_6'),
  ('COMMON_CLOSE', 'COMMON_CLOSE'),
  ('ERROR_DIALOG_ILLEGAL_ENV', 'ERROR_DIALOG_ILLEGAL_ENV'),
  ('ERROR_DIALOG_EMULATOR_ENV', 'ERROR_DIALOG_EMULATOR_ENV'),
  ('ERROR_DIALOG_OTHER_PROCESS_ATTACHED', 'ERROR_DIALOG_OTHER_PROCESS_ATTACHED'),
  ('ERROR_DIALOG_ENV_DEVELOPER_MODE', 'ERROR_DIALOG_ENV_DEVELOPER_MODE'),
  ('NETWORK_CONNECTION_FAIL_DES', 'NETWORK_CONNECTION_FAIL_DES'),
  ('NETWORK_CONNECTION_FAIL_REBOOT', 'NETWORK_CONNECTION_FAIL_REBOOT'),
  ('NETWORK_CONNECTION_FAIL_RESEND', 'NETWORK_CONNECTION_FAIL_RESEND'),
  ('START_UP_JOGA_PLEASE_NOTE', 'START_UP_JOGA_PLEASE_NOTE'),
  ('START_UP_JOGA_PLEASE_NOTE_DES', 'START_UP_JOGA_PLEASE_NOTE_DES'),
  ('START_UP_JOGA_PARENTAL_CONSENT', 'START_UP_JOGA_PARENTAL_CONSENT'),
  ('START_UP_JOGA_PARENTAL_CONSENT_DES', 'START_UP_JOGA_PARENTAL_CONSENT_DES'),
  ('HELP_INQUIRY_DIALOG_LIST_MEIL_7', 'HELP_INQUIRY_DIALOG_LIST_MEIL_7'),
  ('HELP_INQUIRY_DIALOG_LIST_MEIL_7_OK', 'HELP_INQUIRY_DIALOG_LIST_MEIL_7_OK'),
  ('HELP_INQUIRY_NOTICE_INSIDE_LIST_MEIL_7_DES', 'HELP_INQUIRY_NOTICE_INSIDE_LIST_MEIL_7_DES');
INSERT INTO dic_m (dic_key, en, ja, zht, ko) VALUES
  ('START_UP_RELOAD_DAILY_DES', 'A new day has begun. The game will restart.', '日付が変わりました。ゲームを再起動します。', NULL, NULL),
  ('START_UP_RELOAD_DAILY_OK', 'OK', 'OK', NULL, NULL),
  ('START_UP_SUSPEND_RESUME_DES', 'The game was left for a long time. It will restart.', '長時間操作がなかったため、ゲームを再起動します。', NULL, NULL),
  ('START_UP_SUSPEND_RESUME_OK', 'OK', 'OK', NULL, NULL),
  ('TUTORIAL_CLEAR_TITLE', 'Tutorial Complete', 'チュートリアル完了', NULL, NULL),
  ('TUTORIAL_CLEAR_UNLOCKED', 'The city is yours. Rewards received: {0}', '街が解放されました。受け取った報酬：{0}', NULL, NULL),
  ('OPTION_NOTIFICATION_QUALITY_CHANGE', 'You can change the graphics quality in Options.', 'グラフィックの品質はオプションで変更できます。', NULL, NULL),
  ('OPTION_NOTIFICATION_QUALITY_CHANGE_OK', 'OK', 'OK', NULL, NULL),
  ('CITY_SUB_MENU_TITLE_MENU', 'Menu', 'メニュー', NULL, NULL),
  ('OPTION_MAIN_TITLE', 'Options', 'オプション', NULL, NULL),
  ('OBJECTIVE_MAIN_TITLE', 'Objectives', '目標', NULL, NULL),
  ('CIVILIZATION_SELECT_AGE_EVOLUTION_LIMIT_TEXT_DES', 'Your civilization has reached its last age.', 'これ以上時代を進めることはできません。', NULL, NULL),
  ('CIVILIZATION_SELECT_AGE_EVOLUTION_LIMIT_TEXT_DES_OK', 'OK', 'OK', NULL, NULL),
  ('REWARD_LIST_MAIN_TITLE', 'Presents', 'プレゼント', NULL, NULL),
  ('REWARD_DIALOG_BULK_RECEIPT_DES', 'Receive all the presents?', 'すべてのプレゼントを受け取りますか？', NULL, NULL),
  ('REWARD_DIALOG_BULK_RECEIPT_NO', 'Cancel', 'キャンセル', NULL, NULL),
  ('REWARD_DIALOG_BULK_RECEIPT_OK', 'Receive', '受け取る', NULL, NULL),
  ('REWARD_DIALOG_EMPTY', 'There are no presents.', 'プレゼントはありません。', NULL, NULL),
  ('REWARD_ERROR_DIALOG_LIMIT_DES', 'There is no room for this present. Make room and receive it again.', '空きが足りないため受け取れません。空きを作ってから受け取ってください。', NULL, NULL),
  ('REWARD_ERROR_DIALOG_LIMIT_OK', 'OK', 'OK', NULL, NULL),
  ('REWARD_REASON_LOGIN_BONUS', 'Login bonus', 'ログインボーナス', NULL, NULL),
  ('REWARD_REASON_OBJECTIVE', 'Objective reward', '目標達成報酬', NULL, NULL),
  ('LOGIN_BONUS_MAIN_TITLE', 'Login Bonus', 'ログインボーナス', NULL, NULL),
  ('INFO_TITLE', 'News', 'お知らせ', NULL, NULL),
  ('INFO_DETAILS_TITLE', 'News', 'お知らせ', NULL, NULL),
  ('LOGIN_NEWS_BUTTON_MAP', 'To the map', 'マップへ', NULL, NULL),
  ('LOGIN_NEWS_BUTTON_GACHA', 'To the summon', '召喚へ', NULL, NULL),
  ('LOGIN_NEWS_BUTTON_ENCHANT', 'To the enchant', '強化へ', NULL, NULL),
  ('LOGIN_NEWS_BUTTON_SHOP', 'To the shop', 'ショップへ', NULL, NULL),
  ('LOGIN_NEWS_BUTTON_CITY', 'To the city', '街へ', NULL, NULL),
  ('LOGIN_NEWS_BUTTON_URL', 'Open', '開く', NULL, NULL),
  ('MAINTENANCE_TIME_EARLY_USER_LOCALE', '{0} (local time)', '{0}（端末時間）', NULL, NULL),
  ('MAINTENANCE_TIME_EARLY_UTC', '{0} (UTC)', '{0}（UTC）', NULL, NULL),
  ('MAINTENANCE_TIME_UNDECIDED', 'To be announced', '未定', NULL, NULL),
  ('OBJECTIVE_DIALOG_EMPTY', 'There are no objectives.', '目標はありません。', NULL, NULL),
  ('OBJECTIVE_DETAILS_MISSION_PROGRESS', '{0} / {1}', '{0} / {1}', NULL, NULL),
  ('OBJECTIVE_ERROR_DIALOG_OUT_OF_PERIOD_DES', 'The term of this objective is over.', 'この目標の期間は終了しました。', NULL, NULL),
  ('OBJECTIVE_ERROR_DIALOG_OUT_OF_PERIOD_OK', 'OK', 'OK', NULL, NULL),
  ('OBJECTIVE_LIST_DAILY_TITLE', 'Daily', 'デイリー', NULL, NULL),
  ('OBJECTIVE_LIST_EVENT_TITLE', 'Event', 'イベント', NULL, NULL),
  ('OBJECTIVE_LIST_GUIDE_TITLE', 'Guide', 'ガイド', NULL, NULL),
  ('OBJECTIVE_LIST_NORMAL_TITLE', 'Objectives', '目標', NULL, NULL),
  ('OBJECTIVE_NAME_1200', 'Build a mill', '製粉所を建てよう', NULL, NULL),
  ('OBJECTIVE_DESCRIPTION_1200', 'Build a mill from the build list.', '建物リストから製粉所を建てよう。', NULL, NULL),
  ('OBJECTIVE_NAME_1201', 'Build two mills', '製粉所を2つ建てよう', NULL, NULL),
  ('OBJECTIVE_DESCRIPTION_1201', 'Have two mills in your city.', '街に製粉所を2つ建てよう。', NULL, NULL),
  ('OBJECTIVE_NAME_1202', 'Build an embassy', '大使館を建てよう', NULL, NULL),
  ('OBJECTIVE_DESCRIPTION_1202', 'Build an embassy to join alliances.', '大使館を建てて同盟に参加しよう。', NULL, NULL),
  ('LIMITED_OBJECTIVE_NAME_1200', 'Harvest 100 resources today', '今日資源を100収穫しよう', NULL, NULL),
  ('LIMITED_OBJECTIVE_DESCRIPTION_1200', 'Harvest 100 resources from your buildings today.', '今日、建物から資源を100収穫しよう。', NULL, NULL),
  ('EASY_TUTORIAL_OBJECTIVE', 'Objectives', '目標', NULL, NULL),
  ('EASY_TUTORIAL_NEXT', 'Next', '次へ', NULL, NULL),
  ('EASY_TUTORIAL_CLOSE', 'Close', '閉じる', NULL, NULL),
  ('EASY_TUTORIAL_OBJECTIVE_1', 'Objectives show what to do next. The guide objective points the way.', '目標は次にすることを教えてくれます。ガイド目標は手順を案内します。', NULL, NULL),
  ('EASY_TUTORIAL_OBJECTIVE_2', 'An objective reached sends its reward to your present box.', '目標を達成すると報酬がプレゼントに届きます。', NULL, NULL),
  ('OPTION_LANGUAGE_SELECT_CONFIRM', 'Change the language to {0}? The game will restart.', '言語を{0}に変更しますか？ゲームを再起動します。', NULL, NULL),
  ('OPTION_LANGUAGE_SELECT_EN', 'English', 'English', NULL, NULL),
  ('OPTION_LANGUAGE_SELECT_JP', '日本語', '日本語', NULL, NULL),
  ('OPTION_LANGUAGE_SELECT_ZHT', '繁體中文', '繁體中文', NULL, NULL),
  ('OPTION_LANGUAGE_SELECT_KO', '한국어', '한국어', NULL, NULL),
  ('OPTION_LANGUAGE_SELECT_NO', 'Cancel', 'キャンセル', NULL, NULL),
  ('OPTION_LANGUAGE_SELECT_OK', 'OK', 'OK', NULL, NULL),
  ('HELP_HELP_MAIN_TITLE', 'Help', 'ヘルプ', NULL, NULL),
  ('HELP_COPYRIGHT_MAIN_TITLE', 'Copyright', '著作権表記', NULL, NULL),
  ('HELP_DIALOG_OFFICIAL_WEB_CONFIRM_DES', 'Open the official site?', '公式サイトを開きますか？', NULL, NULL),
  ('HELP_DIALOG_OFFICIAL_WEB_CONFIRM_NO', 'Cancel', 'キャンセル', NULL, NULL),
  ('HELP_DIALOG_OFFICIAL_WEB_CONFIRM_OK', 'OK', 'OK', NULL, NULL),
  ('HELP_BIG_CITY', 'The city', '街', NULL, NULL),
  ('HELP_SMALL_PRESENTS', 'Presents', 'プレゼント', NULL, NULL),
  ('HELP_DESCRIPTION_PRESENTS', 'Rewards of objectives and login bonuses arrive in your present box. Resources need room in your storage.', '目標の報酬やログインボーナスはプレゼントに届きます。資源は倉庫に空きがないと受け取れません。', NULL, NULL),
  ('HELP_SMALL_OBJECTIVES', 'Objectives', '目標', NULL, NULL),
  ('HELP_DESCRIPTION_OBJECTIVES', 'Reach objectives for rewards. The guide objective on the city screen shows the way.', '目標を達成すると報酬がもらえます。街の画面のガイド目標が手順を案内します。', NULL, NULL),
  ('HELP_SMALL_TECHNOLOGY_RESET', 'Resetting technologies', '技術のリセット', NULL, NULL),
  ('HELP_DESCRIPTION_TECHNOLOGY_RESET', 'Resetting gives back the points spent on technologies.', 'リセットすると技術に使ったポイントが戻ります。', NULL, NULL),
  ('HELP_BIG_BATTLE', 'Battles', 'バトル', NULL, NULL),
  ('HELP_SMALL_ARENA', 'The arena', 'アリーナ', NULL, NULL),
  ('HELP_DESCRIPTION_ARENA', 'Win arena battles to climb the classes.', 'アリーナで勝利してクラスを上げましょう。', NULL, NULL),
  ('ERROR_DIALOG_ERROR_CODE', 'Error Code ', 'ERROR No.', 'ERROR No.', 'ERROR No.'),
  ('ERROR_DIALOG_DATA_DOWNLOAD_DES', 'Partial download failed. Please try again with a better network connection.', '一部のダウンロードが失敗しました。通信環境のいい所で再度プレイして下さい。', '部份的資料下載失敗。請至訊號良好的環境中再次進行遊戲。', '다운로드에 실패했습니다. 전파가 잘 닿는 곳에서 다시 시도해 주십시오.'),
  ('START_UP_CACHE', 'Clear Cache', 'キャッシュクリア', '清除暫存資料', '캐시 클리어'),
  ('START_UP_CACHE_CONFIRM', 'Delete all downloaded data?<br>[c][ff0000]Game progress will not be lost.[-][/c]', 'ダウンロードしたデータをすべて削除しますか？<br>[c][ff0000]※プレイデータは削除されません。[-][/c]', '要刪除已下載的遊戲資料嗎？<br><br>※無法刪除玩家資料。', '다운로드한 데이터를 전부 삭제하시겠습니까?<br>[c][ff0000]※플레이 기록은 삭제되지 않습니다.[-][/c]'),
  ('START_UP_CACHE_COMPLETE', 'All downloaded data deleted.<br>Returning to the title screen.', 'すべてのデータを削除しました。<br>タイトルに戻ります。', '已清除所有資料。即將回到標題畫面。', '모든 데이터를 삭제했습니다.<br>타이틀로 돌아갑니다.'),
  ('START_UP_CACHE_COMPLETE_OK', 'OK', 'OK', '確定', 'OK'),
  ('START_UP_CACHE_CONFIRM_OK', 'OK', 'OK', '確定', 'OK'),
  ('START_UP_CACHE_CONFIRM_NO', 'Cancel', 'キャンセル', '取消', '취소'),
  ('CUSTOMER_SUPPORT_MAIL_ADDRESS', 'support-en@game-support.example', 'support-jp@game-support.example', 'support-zht@game-support.example', 'support-ko@game-support.example'),
  ('CUSTOMER_SUPPORT_MAIL_CAUTION', '<br>Notes<br>Do not change or delete Titles or the system information listed below.<br>No support will be provided if deleted or modified.', '------------------------------------------------<br>注意<br>題名及び、以下に記載されているシステム情報は変更、削除を行わないで下さい。<br>削除、変更が行われた場合はサポートの対象外となります。', '<br>注意<br>題目及以下記載的系統情報，不要進行變更、刪除。<br>若進行了刪除、變更就無法成為客服對象。', '-------------------------------------<br>주의<br>제목 및 이하 기재된 시스템 정보는 변경 및 제거하지 않도록 해 주십시오.<br>제거나 변경이 이루어진 경우에는 지원 대상에서 제외됩니다.'),
  ('HELP_INQUIRY_NOTICE_DIALOG_DES', 'When making an inquiry - <br>Please check the FAQ first. The answer to your question might already be there.', 'メールでお問い合わせの注意点<br>FAQを事前にご確認頂ければ、問題は解決する可能性があります。', '在您使用郵件詢問前，<br>事先確認FAQ有可能快速解決您的問題。', '메일 문의의 주의점<br>FAQ를 사전에 확인하시면 문제가 해결 될 가능성이 있습니다.'),
  ('HELP_INQUIRY_NOTICE_DIALOG_OK', 'OK', 'OK', '確定', 'OK'),
  ('HELP_INQUIRY_NOTICE_DIALOG_NO', 'Cancel', 'キャンセル', '取消', '취소'),
  ('HELP_INQUIRY_MAIN_TITLE', 'Support', 'お問い合わせ', '聯絡我們', '문의'),
  ('HELP_INQUIRY_TYPE_CHANGE_BTN', 'Select', '変更', '變更', '변경'),
  ('HELP_INQUIRY_TYPE_SELECT_DES', 'Please select your inquiry type.', 'お問い合わせの種類を選択してください。', '請選擇諮詢類型。', '문의하실 내용의 종류를 선택해 주세요.'),
  ('HELP_INQUIRY_TYPE_SELECT_OK', 'OK', 'OK', '確定', 'OK'),
  ('HELP_INQUIRY_TYPE_SELECT_NO', 'Cancel', 'キャンセル', '取消', '취소'),
  ('HELP_INQUIRY_LIST_MEIL_1', 'Reporting an issue', '不具合など', '故障回報', '버그'),
  ('HELP_INQUIRY_LIST_MEIL_2', 'Regarding in-app purchases', '課金に関して', '付費問題', '과금에 대해서'),
  ('HELP_INQUIRY_LIST_MEIL_3', 'Suggestions', 'ご意見、ご要望', '意見，要求', '의견 / 요청'),
  ('HELP_INQUIRY_LIST_MEIL_4', 'Regarding account suspension', 'BANに関して', '關於BAN', 'BAN에 대해서'),
  ('HELP_INQUIRY_LIST_MEIL_5', 'Others', 'その他', '其他', '그 외'),
  ('HELP_INQUIRY_NOTICE_INSIDE_DES', 'Please give as much detail as possible.', '通信環境（3G、LTE、WiFi）、発生した場所、発生した事象の詳細を記載して下さい。<br>', '請詳細記載通信環境（3G、LTE、WiFi），發生場所，發生的詳細狀況。<br>', '통신 망(3G / LTE / WiFi)이나 발생 장소 발생 현상을 상세히 작성해 주세요.'),
  ('HELP_INQUIRY_NOTICE_OUTSIDE_DES', 'NOTE - Your email software will open.', '［注意点］外部メーラーが起動します。', '注意事項<br>外部郵件程序啟動。', '[주의] 외부 메일 어플이 열립니다.'),
  ('HELP_INQUIRY_SEND_BTN', 'Submit', 'メール', '寄出', '메일 송신'),
  ('MAINTENANCE_BAN', 'Restricted Access', '利用制限中', '利用限制中', '이용 제한 중'),
  ('MAINTENANCE_MAIN_DESCRIPTION_LINK_BUTTON', 'Official Site', 'Official Site', '官方網站', '공식사이트'),
  ('MAINTENANCE_NOTICE_TITLE', 'Maintenance Notification', 'メンテナンス案内', '維護通知', '점검 안내'),
  ('MAINTENANCE_TIME_USER_LOCALE', 'Expected to End: {0} Local Time', '終了予定時刻：{0} 端末時間', '完成預定時間：{0} 終端時間', '종료 예정 시각: {0} (현지 시각)'),
  ('MAINTENANCE_TIME_UTC', 'Expected to End: {0} UTC', '終了予定時刻：{0} UTC', '完成預定時間：{0} UTC', '종료 예정 시각: {0} (UTC)'),
  ('UPDATE_APPLE_LINK_APPSTORE', 'App Store', 'App Store', 'App Store', 'App Store'),
  ('UPDATE_GOOGLE_LINK_GOOGLEPLAY', 'Google Play', 'Google Play', 'Google Play', 'Google Play'),
  ('UPDATE_APPLE_HEADLINE', 'A new update is available.', '新しいバージョンがあります。', '有最新版本的遊戲軟體。', '새로운 업데이트가 있습니다.'),
  ('UPDATE_APPLE_DESCRIPTION', 'Please update your game by downloading the latest version from the App Store.', 'App Storeから最新のバージョンをダウンロードして、アップデートしてください。', '請從App Store下載或更新至最新遊戲版本。', 'App Store에서 최신 버전으로 업데이트 해주세요.'),
  ('UPDATE_GOOGLE_HEADLINE', 'A new update is available.', '新しいバージョンがあります。', '有最新版本的遊戲軟體。', '새로운 업데이트가 있습니다.'),
  ('UPDATE_GOOGLE_DESCRIPTION', 'Please update your game by downloading the latest version from Google Play.', 'Google Playから最新のバージョンをダウンロードして、アップデートしてください。', '請從Google Play下載或更新至最新遊戲版本。', 'Google Play에서 최신 버전으로 업데이트 해주세요.'),
  ('START_UP_MOVIE', 'Movie', 'Movie', 'Movie', '오프닝'),
  ('START_UP_MOVIE_CONFIRM', 'Play the opening cinematic?', 'オープニングムービーを再生しますか？', '確定要再播放一次開頭影片嗎?', '오프닝 영상을 보시겠습니까?'),
  ('START_UP_MOVIE_OK', 'OK', 'OK', '確定', 'OK'),
  ('START_UP_MOVIE_CANCEL', 'Cancel', 'キャンセル', '取消', '취소'),
  ('START_UP_GRAPHIC', 'Graphics', 'グラフィック設定', '圖形設定', '그래픽 설정'),
  ('OPTION_GRAPHIC_TITLE', 'Graphics', 'グラフィック設定', '圖形設定', '그래픽 설정'),
  ('OPTION_GRAPHIC_DIALOG', 'Change the quality of the game graphics.<br>If the app seem sluggish, set this to OFF.', 'グラフィックを標準表示にします。<br>アプリケーションの動作が重くなる場合はこちらの設定をOFFにして下さい。', '將使用標準圖形模式。<br>如果app速度因此變慢的話，請使用OFF將此模式關閉。', '그래픽을 표준상태로 설정합니다.<br>게임이 정상적으로 동작하지 않을 경우에는 OFF로 해주세요.'),
  ('OPTION_GRAPHIC_OK', 'OK', 'OK', '確定', 'OK'),
  ('START_UP_NOT_DOWNLOAD', 'Not enough memory space to download the app.<br>Please free up more than 1GB of memory.', '容量が不足しているので、ダウンロードができません。<br>約1GB以上の容量を空けてから再度お試し下さい。', '空間容量不足無法，無法進行下載。<br>請空出1GB以上的容量後再嘗試下載。', '저장 공간이 부족하여 다운로드에 실패했습니다.<br>약 1GB 이상의 공간을 확보해 다시 시도해 주십시오.'),
  ('START_UP_NOT_DOWNLOAD_OK', 'OK', 'OK', '確定', 'OK'),
  ('OPTION_GRAPHIC_TEXT', 'Standard Mode', '標準表示モード', '標準圖形模式', '표준 표시 모드'),
  ('OPTION_HIGH_QUALITY', 'Switching the game graphics to Standard Mode.<br>If the app seem sluggish, set the graphics to Light Mode.', '標準表示モードに切り替えます。<br>挙動が重いなどの問題がある場合は、軽量表示モードに再度変更を行って下さい。', '將切換到標準模式。<br>如果app速度因此變慢的話，請切換回簡單模式。', '표준 모드로 변경합니다.<br>게임이 정상적으로 움직이지 않을 때는 경량 모드로 다시 변경해 주세요.'),
  ('OPTION_HIGH_QUALITY_OK', 'Reload', 'リロード', '重新載入', '리로드'),
  ('OPTION_HIGH_QUALITY_NO', 'Cancel', 'キャンセル', '取消', '취소'),
  ('OPTION_LOW_QUALITY', 'Switching the game graphics to Light Mode.<br>You can switch back to Standard Mode at any time.', '軽量表示モードに切り替えます。<br>再び戻したい場合は、標準表示モードに再度変更を行って下さい。', '將切換到簡單模式。<br>如果想要回復到現在的模式，請再次切換回標準模式。', '경량 모드로 변경합니다.<br>표준 모드로는 언제든지 다시 변경할 수 있습니다.'),
  ('OPTION_LOW_QUALITY_OK', 'Reload', 'リロード', '重新載入', '리로드'),
  ('OPTION_LOW_QUALITY_NO', 'Cancel', 'キャンセル', '取消', '취소'),
  ('ERROR_DIALOG_INVALID_MASTERDATA_DES', 'Master data needs to be updated.', 'マスターデータの更新が必要です。', '須更新主遊戲數據。', '마스터 데이터 갱신이 필요합니다.'),
  ('ERROR_DIALOG_INVALID_AUTH_COUNT_DES', 'Error', 'エラーが発生しました。', '發生異常。', '에러가 발생했습니다.'),
  ('ERROR_DIALOG_INVALID_TOKEN_DES', 'Logged in from another device, or the connection is lost. Restarting the game.', '別の端末でログインされたか、または接続が切れました。再起動します。', '在其它的裝置中被登入或是連線中斷。將重新啟動遊戲。', '다른 단말에서 로그인하였거나, 토큰이 무효화 되었습니다. 재기동 해주십시오.'),
  ('ERROR_DIALOG_BAD_REQUEST_DES', 'Unexpected error has occured. Please contact Customer Support.', '予期しないエラーが発生しました。カスタマーサポートまでお問い合わせ下さい。', '發生未知異常。請聯繫客服。', '예기치 못한 에러가 발생했습니다. 고객센터로 문의 부탁드립니다.'),
  ('ERROR_DIALOG_TIME_OUT_DES', 'Connection timed out. Please try again with a better network connection.', '接続がタイムアウトしました。通信環境のいい所で再度プレイして下さい。', '連線時間超時。請至訊號良好的環境中再次進行遊戲。', '접속이 타임아웃되었습니다. 전파가 잘 닿는 곳에서 다시 시도해 주십시오.'),
  ('ERROR_DIALOG_CONNECT_DES', 'Connection lost. Please try again with a better network connection.', '接続が切れました。通信環境のいい所で再度プレイして下さい。', '連線中斷。請至訊號良好的環境中再次進行遊戲。', '접속이 끊어졌습니다. 전파가 잘 닿는 곳에서 다시 시도해 주십시오.'),
  ('ERROR_DIALOG_CALCULATION_PROCESS_DES', 'Error', 'エラーが発生しました。', '發生異常。', '에러가 발생했습니다.'),
  ('ERROR_UNKNOWN_RELOAD', 'An error occurred. Please restart the game.', 'エラーが発生した為、再起動します。', '發生錯誤，即將重新啟動。', '에러가 발생하여, 재시작합니다.'),
  ('ERROR_UNKNOWN_RELOAD_RELOAD', 'Reboot', '再起動', '重新啟動app', '재시작'),
  ('COMMON_BACK_KEY_TEXT', 'The Back button can''t be used.', 'バックボタンは使用できません。', '無法使用返回鍵。', '백 버튼은 사용할 수 없습니다.'),
  ('COMMON_BACK_KEY_TEXT_OK', 'OK', 'OK', '確定', 'OK'),
  ('OPTION_GRAPHIC_SELECT_TITLE', 'Graphics', 'グラフィック設定', '圖形設定', '그래픽 설정'),
  ('OPTION_GRAPHIC_HIGHQUALITY', '[c][6a5646]HIGH QUALITY[/c] - Highest graphical setting.<br>Adds shadows, mist, and better terrain<br>for city and battlefields.', '[c][6a5646][プレミアム][/c]　画質を優先する設定です。<br>都市やバトルの画面では影や霧が表示されます。<br>また、地形の画質がスタンダードより高くなります。', '[c][6a5646][高階][/c]　以畫質為優先的設定。<br>城市或戰鬥畫面會顯示陰影或霧氣。<br>地形的畫質高於標準設定。', '[c][6a5646][프리미엄][/c] 화질을 우선시하는 설정입니다.<br>도시 및 대전 화면에서 그림자와 안개가 표시됩니다.<br>또한, 스탠다드 설정보다 지형이 선명합니다.'),
  ('OPTION_GRAPHIC_NORMALQUALITY', '[c][6a5646]STANDARD[/c] - Regular graphical setting.<br>No shadows or mist. True number of soldiers<br>are shown during battles.', '[c][6a5646][スタンダード][/c]　標準的な設定です。<br>都市やバトルの画面では影や霧が表示されません。<br>バトル中の兵士数は正確に表示されます。', '[c][6a5646][標準][/c]　標準設定。<br>城市或戰鬥畫面不會顯示陰影或霧氣。<br>戰鬥中顯示實際的士兵數量。', '[c][6a5646][스탠다드][/c] 표준 설정입니다.<br>도시 및 대전 화면에서 그림자와 안개가 표시되지 않습니다.<br>대전 중의 병사 수가 정확하게 표시됩니다.'),
  ('OPTION_GRAPHIC_LOWQUALITY', '[c][6a5646]SIMPLE[/c] - Lightest graphical setting.<br>Less number of soldiers are<br>shown during battles (only graphically).', '[c][6a5646][シンプル][/c]　動作の軽さを優先する設定です。<br>バトル中の兵士が実際より少なく表示されます。<br>（変化するのは表示数のみで、実際の兵士数は他の設定と変わりません。）', '[c][6a5646][簡易][/c]　以動作順暢為優先的設定。<br>戰鬥中顯示的士兵數量少於實際人數。<br>（變化的只有顯示數字，實際的士兵人數與其他設定不受影響。）', '[c][6a5646][심플][/c] 앱의 동작 속도를 우선시하는 설정입니다.<br>대전 중의 병사가 실제 수보다 적게 표시됩니다.<br>(표시 숫자가 다를 뿐, 실제 병사 수는 다른 설정과 같습니다.)'),
  ('OPTION_GRAPHIC_RESTART_CONFIRM', 'Game will restart after the change', '変更後に再起動されます', '變更後遊戲將重新啟動', '변경 후, 재시작합니다.'),
  ('OPTION_GRAPHIC_SELECT_OK', 'OK', 'OK', '確定', 'OK'),
  ('OPTION_GRAPHIC_DIALOG_HIGHQUALITY_SELECT', 'Changing the graphical setting to High Quality.<br>If the game seems to be sluggish, try the Standard or Simple setting.<br>Game will restart after the change.', 'グラフィック設定をプレミアムに切り替えます。<br>アプリケーションの動作が重い場合は、スタンダードかシンプルに変更してください。<br>変更後に再起動されます。', '顯示切換成高階設定。<br>應用程式動作不順暢時，建議您變更為標準或簡易設定。<br>變更後遊戲將重新啟動。', '그래픽 설정을 프리미엄으로 변경합니다.<br>앱의 속도가 느릴 경우, 그래픽 설정을 스탠다드나 심플로 변경해 주십시오.<br>변경 후, 재시작합니다.'),
  ('OPTION_GRAPHIC_DIALOG_NORMALQUALITY_SELECT', 'Changing the graphical setting to Standard.<br>If the game seems to be sluggish, try the Simple setting.<br>Game will restart after the change.', 'グラフィック設定をスタンダードに切り替えます。<br>アプリケーションの動作が重い場合は、シンプルに変更してください。<br>変更後に再起動されます。', '顯示切換成標準設定。<br>應用程式動作不順暢時，建議您變更為簡易設定。<br>變更後遊戲將重新啟動。', '그래픽 설정을 스탠다드로 변경합니다.<br>앱의 속도가 느릴 경우, 설정을 심플로 변경해 주십시오.<br>변경 후, 재시작합니다.'),
  ('OPTION_GRAPHIC_DIALOG_LOWQUALITY_SELECT', 'Changing the graphical setting to Simple.<br>Game will restart after the change.', 'グラフィック設定をシンプルに切り替えます。<br>変更後に再起動されます。', '顯示切換成簡易設定。<br>變更後遊戲將重新啟動。', '그래픽 설정을 심플로 변경합니다.<br>변경 후, 재시작합니다.'),
  ('OPTION_GRAPHIC_DIALOG_HIGHQUALITY_SELECT_NO', 'Cancel', 'キャンセル', '取消', '취소'),
  ('OPTION_GRAPHIC_DIALOG_NORMALQUALITY_SELECT_NO', 'Cancel', 'キャンセル', '取消', '취소'),
  ('OPTION_GRAPHIC_DIALOG_LOWQUALITY_SELECT_NO', 'Cancel', 'キャンセル', '取消', '취소'),
  ('OPTION_GRAPHIC_DIALOG_HIGHQUALITY_SELECT_OK', 'OK', 'OK', '確定', 'OK'),
  ('OPTION_GRAPHIC_DIALOG_NORMALQUALITY_SELECT_OK', 'OK', 'OK', '確定', 'OK'),
  ('OPTION_GRAPHIC_DIALOG_LOWQUALITY_SELECT_OK', 'OK', 'OK', '確定', 'OK'),
  ('START_UP_GAME_RELOAD_CONFIRM', 'Game will restart.', 'ゲームを再起動します。', '即將重啟遊戲。', '게임을 재시작합니다.'),
  ('START_UP_GAME_RELOAD_OK', 'OK', 'OK', '確定', 'OK'),
  ('CUSTOMER_SUPPORT_SYNC_MAIL_ADDRESS', 'support-en@game-support.example', 'support-jp@game-support.example', 'support-zht@game-support.example', 'support-ko@game-support.example'),
  ('HELP_INQUIRY_LIST_MEIL_6', 'Regarding Vanquish Battle', 'オンライン対戦に関して', '關於在線對戰', '실시간 대전에 대하여'),
  ('COMMON_CLOSE', 'Close', '閉じる', '關閉', '닫기'),
  ('ERROR_DIALOG_ILLEGAL_ENV', 'You cannot play in this environment', 'この環境では起動できません', '無法在此系統環境中啟動', '이 시스템에서는 플레이할 수 없습니다.'),
  ('ERROR_DIALOG_EMULATOR_ENV', 'The game can''t be played on emulated environments. Please contact support if you are experiencing difficulties playing the game.', 'エミュレーターなどの環境ではプレイすることができません。お心当たりがない場合はユーザーサポートまでお問い合わせください。', '本遊戲無法在安卓模擬器等環境下運行。如果您對此問題沒有任何頭緒，請聯繫客服獲得更多幫助。', '에뮬레이터 등의 환경에서는 플레이할 수 없습니다. 정상적인 환경인 경우에는 고객센터로 문의 바랍니다.'),
  ('ERROR_DIALOG_OTHER_PROCESS_ATTACHED', 'Illegal access detected. Please contact support if you are experiencing difficulties playing the game.', 'アプリへの不正なアクセスを検出しました。お心当たりがない場合はユーザーサポートまでお問い合わせください。', '遊戲監測到了異常訪問。如果您對此問題沒有任何頭緒，請聯繫客服獲得更多幫助。', '어플에 대한 부정한 액서스가 검출되었습니다. 정상적인 환경인 경우에는 고객센터로 문의 바랍니다.'),
  ('ERROR_DIALOG_ENV_DEVELOPER_MODE', 'The game can''t be played with USB debugging enabled. Please turn off "USB debugging" and "Developer options" on your device first, then reboot the app. Please contact support if you are experiencing difficulties playing the game.', 'USBデバッグをONにした状態でアプリケーションを利用することはできません。USBデバッグの項目と開発者オプションの項目をOFFにし、アプリケーションを再起動してください。問題が解決しない場合は、ユーザーサポートへお問い合わせください。', '本遊戲無法在USB偵錯模式下運行。請嘗試將USB偵錯模式以及開發人員選項都關閉後，重新啟動遊戲。如果問題仍無法解決，請聯繫客服獲得更多幫助。', '개발자 옵션의 USB디버그를 켠 상태에서는 플레이 할 수 없습니다. 해당 항목을 끈 상태에서 플레이해주시길 바랍니다. 문제가 해결되지 않는 경우에는 고객센터로 문의 바랍니다.'),
  ('NETWORK_CONNECTION_FAIL_DES', 'Connection lost.<br>Please Retry or Restart.', '通信が切断されました。<br>リトライもしくは再起動をお選びください。', '通訊連接中斷。<br>請嘗試重新連接或者直接重啟遊戲。', '접속이 끊어졌습니다.<br>재시도 또는 재기동을 선택해주세요.'),
  ('NETWORK_CONNECTION_FAIL_REBOOT', 'Restart', '再起動', '重新啟動', '재시작'),
  ('NETWORK_CONNECTION_FAIL_RESEND', 'Retry', 'リトライ', '重連', '재시도'),
  ('START_UP_JOGA_PLEASE_NOTE', 'PLEASE NOTE', 'ご注意', '注意事項', '주의'),
  ('START_UP_JOGA_PLEASE_NOTE_DES', 'This game is free to download and play.<br>There are optional in-app<br>purchases that can be made.', 'このアプリは最後まで無料で遊ぶことができますが、<br>一部有料のアイテムを買うこともできます。', '本遊戲為免費下載遊玩，<br>但也可以購買遊戲內的商品。', '이 게임은 끝까지 무료로 즐길 수 있지만, <br>일부 유료 아이템을 구입할 수도 있습니다.'),
  ('START_UP_JOGA_PARENTAL_CONSENT', 'PARENTAL CONSENT', '未成年（20歳未満）の方へ', '青少年玩家朋友們', '미성년자 유저 분들께'),
  ('START_UP_JOGA_PARENTAL_CONSENT_DES', 'If you are a minor,<br>you must have permission<br>from a parent or legal guardian<br>to make in-app purchases.', '有料のアイテムを買うときは、必ずお父さんやお母さんに<br>許可（おゆるし）をもらうか、一緒に買うようにしてください。', '如果想購買遊戲內的商品，<br>要先取得父母長輩的同意，<br>或是一起進行購買的操作喔。', '아직 미성년자인 유저 분들은<br>유료 아이템을 구입할 시, <br>반드시 부모님의 동의를 얻거나,<br>함께 구입해 주시길 바랍니다.'),
  ('HELP_INQUIRY_DIALOG_LIST_MEIL_7', 'We may give rewards to players for suggestions of improvements to the game that we find beneficial, and for bug reports we find to be valid. Please see "Feedback" in Help for more details.<br>Please be aware that you will not receive a direct reply regarding any matters reported through this feature.', '運営が有用だと判断したゲームに対する改善、発見したバグに対して、報酬を配ることがあります。詳しくはFAQの「ご意見・ご要望について」をご確認ください。<br>こちらの窓口からの問い合わせに関して、返信対応は行なわれませんのでご注意ください。', '玩家的意見反饋中，如果有對遊戲的改善意見，或發現遊戲中的系統故障，遊戲運營團隊可能將酌情給予一定的遊戲中報酬作為獎勵。詳細請參閱遊戲幫助中的「意見反饋」。<br>需要補充說明的是，玩家將不會收到來自運營團隊的直接回復。', '운영자가 유용하다고 판단한 게임에 대한 건의 사항, 버그 보고에 관하여 보상을 지급하는 경우가 있습니다. 자세한 내용은 도움말의 "의견 / 요청"을 참조하십시오. <br>이곳에서는 문의에 대해 답변을 하지 않으므로 양해해주시길 바랍니다.'),
  ('HELP_INQUIRY_DIALOG_LIST_MEIL_7_OK', 'OK', 'OK', '確定', 'OK'),
  ('HELP_INQUIRY_NOTICE_INSIDE_LIST_MEIL_7_DES', 'Suggestions<br>Please send us any suggestions that you think will improve the game. We also welcome any other thoughts you may have about the game.<br><br>Reporting a Bug<br>Let us know if you find any bug or issues with the game.  Please make sure to give as much detail as possible including your network connection (4G, LTE, Wi-Fi).', '[改善報告]<br>ゲーム内容に関する要望・改善提案があれば記載してください。<br>※プレイ中に気が付いたことなどでも大歓迎です<br><br>[発見したバグ]<br>発見したバグがあれば記載してください。<br>通信環境（4G、LTE、WiFi）、発生した場所、発生した事象の詳細を記載してください。', '「建議」<br>請填寫針對遊戲內容的意見和建議。<br>※我們也歡迎玩家提供遊戲中所產生的任何想法。<br><br>[故障發現]<br>請記錄您發現的遊戲故障。<br>請詳細記錄您的通信環境（4G、LTE、WiFi）、故障發生的場所、和具體的故障現象。', '[건의 사항]<br>게임 내용에 대한 요청, 개선안을 적어주십시오.<br>※플레이 중에 떠오른 아이디어 등도 대환영입니다.<br><br>[버그 보고]<br>발견한 버그에 대하여 적어주십시오.<br>접속 환경（4G, LTE, WiFi）, 발생 장소, 발생한 버그의 내용을 상세히 적어주십시오.');
-- The words of the alliance screens, their dialogs and the visitors' (each UI key names the
-- dictionary entry of the same name; {0}: a name or a time).
INSERT INTO ui_dic_mapping_m (ui_key, dic_key) VALUES
  ('ALLIANCE_FOUND_ALLIANCE_MAIN_TITLE', 'ALLIANCE_FOUND_ALLIANCE_MAIN_TITLE'),
  ('ALLIANCE_PROFILE_MAIN_TITLE', 'ALLIANCE_PROFILE_MAIN_TITLE'),
  ('ALLIANCE_MEMBER_LIST_MAIN_TITLE', 'ALLIANCE_MEMBER_LIST_MAIN_TITLE'),
  ('ALLIANCE_PENDING_LIST_MAIN_TITLE', 'ALLIANCE_PENDING_LIST_MAIN_TITLE'),
  ('ALLIANCE_BOARD_MAIN_TITLE', 'ALLIANCE_BOARD_MAIN_TITLE'),
  ('ALLIANCE_ACTIVITY_LOG_MAIN_TITLE', 'ALLIANCE_ACTIVITY_LOG_MAIN_TITLE'),
  ('ALLIANCE_CONTRIBUTION_MAIN_TITLE', 'ALLIANCE_CONTRIBUTION_MAIN_TITLE'),
  ('ALLIANCE_RANKING_MAIN_TITLE', 'ALLIANCE_RANKING_MAIN_TITLE'),
  ('ALLIANCE_RECRUIT_SETTING_MAIN_TITLE', 'ALLIANCE_RECRUIT_SETTING_MAIN_TITLE'),
  ('ALLIANCE_AVATER_SELECT_MAIN_TITLE', 'ALLIANCE_AVATER_SELECT_MAIN_TITLE'),
  ('ALLIANCE_SEARCH_ALLIANCE_MAIN_TITLE', 'ALLIANCE_SEARCH_ALLIANCE_MAIN_TITLE'),
  ('ALLIANCE_REVENGE_BOARD_TITLE', 'ALLIANCE_REVENGE_BOARD_TITLE'),
  ('ALLIANCE_BBS_LEADER_COMMENT_TEXT', 'ALLIANCE_BBS_LEADER_COMMENT_TEXT'),
  ('ALLIANCE_MEMBER_LIST_AGO', 'ALLIANCE_MEMBER_LIST_AGO'),
  ('ALLIANCE_PENDING_LIST_AGO_APPLY', 'ALLIANCE_PENDING_LIST_AGO_APPLY'),
  ('ALLIANCE_ERROR_BLANK_ALLIANCE_BOARD_DES', 'ALLIANCE_ERROR_BLANK_ALLIANCE_BOARD_DES'),
  ('ALLIANCE_ERROR_BLANK_PENDING_LIST_DES', 'ALLIANCE_ERROR_BLANK_PENDING_LIST_DES'),
  ('ALLIANCE_ERROR_BLANK_SERACH_ALLIANCE_BOARD_DES', 'ALLIANCE_ERROR_BLANK_SERACH_ALLIANCE_BOARD_DES'),
  ('ALLIANCE_ERROR_BLANK_ALLIANCE_EMBLEM', 'ALLIANCE_ERROR_BLANK_ALLIANCE_EMBLEM'),
  ('ALLIANCE_DIALOG_REVENGE_NO_USER', 'ALLIANCE_DIALOG_REVENGE_NO_USER'),
  ('ALLIANCE_DIALOG_GUIDANCE_ALLIANCE_DES', 'ALLIANCE_DIALOG_GUIDANCE_ALLIANCE_DES'),
  ('ALLIANCE_DIALOG_GUIDANCE_ALLIANCE_OK', 'ALLIANCE_DIALOG_GUIDANCE_ALLIANCE_OK'),
  ('ALLIANCE_DIALOG_GUIDANCE_BUILD_EMBASSY_DES', 'ALLIANCE_DIALOG_GUIDANCE_BUILD_EMBASSY_DES'),
  ('ALLIANCE_DIALOG_GUIDANCE_BUILD_EMBASSY_CANCEL', 'ALLIANCE_DIALOG_GUIDANCE_BUILD_EMBASSY_CANCEL'),
  ('ALLIANCE_DIALOG_GUIDANCE_BUILD_EMBASSY_SEARCH', 'ALLIANCE_DIALOG_GUIDANCE_BUILD_EMBASSY_SEARCH'),
  ('ALLIANCE_DIALOG_GUIDANCE_BUILD_EMBASSY_FOUND', 'ALLIANCE_DIALOG_GUIDANCE_BUILD_EMBASSY_FOUND'),
  ('CHAT_DIALOG_ALLIANCE_NOT_AFFILIATION_SEARCH', 'CHAT_DIALOG_ALLIANCE_NOT_AFFILIATION_SEARCH'),
  ('CHAT_DIALOG_ALLIANCE_NOT_AFFILIATION_SEARCH_OK', 'CHAT_DIALOG_ALLIANCE_NOT_AFFILIATION_SEARCH_OK'),
  ('CHAT_DIALOG_ALLIANCE_NOT_AFFILIATION_ESTABLISH', 'CHAT_DIALOG_ALLIANCE_NOT_AFFILIATION_ESTABLISH'),
  ('CHAT_DIALOG_ALLIANCE_NOT_AFFILIATION_ESTABLISH_OK', 'CHAT_DIALOG_ALLIANCE_NOT_AFFILIATION_ESTABLISH_OK'),
  ('CITY_BUILDING_MENU_MAKE_ALLIANCE_BTN', 'CITY_BUILDING_MENU_MAKE_ALLIANCE_BTN'),
  ('CITY_BUILDING_MENU_ALLIANCE_BTN', 'CITY_BUILDING_MENU_ALLIANCE_BTN'),
  ('ALLIANCE_DIALOG_CONFIRM_MAKE_ALLIANCE_DES', 'ALLIANCE_DIALOG_CONFIRM_MAKE_ALLIANCE_DES'),
  ('ALLIANCE_DIALOG_CONFIRM_MAKE_ALLIANCE_NO', 'ALLIANCE_DIALOG_CONFIRM_MAKE_ALLIANCE_NO'),
  ('ALLIANCE_DIALOG_CONFIRM_MAKE_ALLIANCE_OK', 'ALLIANCE_DIALOG_CONFIRM_MAKE_ALLIANCE_OK'),
  ('ALLIANCE_DIALOG_CONFIRM_APPLY_DES', 'ALLIANCE_DIALOG_CONFIRM_APPLY_DES'),
  ('ALLIANCE_DIALOG_CONFIRM_APPLY_NO', 'ALLIANCE_DIALOG_CONFIRM_APPLY_NO'),
  ('ALLIANCE_DIALOG_CONFIRM_APPLY_OK', 'ALLIANCE_DIALOG_CONFIRM_APPLY_OK'),
  ('ALLIANCE_DIALOG_CONFIRM_CHANGE_APPLY_DES', 'ALLIANCE_DIALOG_CONFIRM_CHANGE_APPLY_DES'),
  ('ALLIANCE_DIALOG_CONFIRM_CHANGE_APPLY_NO', 'ALLIANCE_DIALOG_CONFIRM_CHANGE_APPLY_NO'),
  ('ALLIANCE_DIALOG_CONFIRM_CHANGE_APPLY_OK', 'ALLIANCE_DIALOG_CONFIRM_CHANGE_APPLY_OK'),
  ('ALLIANCE_DIALOG_COMPLETE_APPLY_DES', 'ALLIANCE_DIALOG_COMPLETE_APPLY_DES'),
  ('ALLIANCE_DIALOG_COMPLETE_APPROVE_AUTO_ADMISSION_DES', 'ALLIANCE_DIALOG_COMPLETE_APPROVE_AUTO_ADMISSION_DES'),
  ('ALLIANCE_DIALOG_CONFIRM_WITHDRAW_DES', 'ALLIANCE_DIALOG_CONFIRM_WITHDRAW_DES'),
  ('ALLIANCE_DIALOG_CONFIRM_WITHDRAW_NO', 'ALLIANCE_DIALOG_CONFIRM_WITHDRAW_NO'),
  ('ALLIANCE_DIALOG_CONFIRM_WITHDRAW_OK', 'ALLIANCE_DIALOG_CONFIRM_WITHDRAW_OK'),
  ('ALLIANCE_DIALOG_COMPLETE_WITHDRAW_DES', 'ALLIANCE_DIALOG_COMPLETE_WITHDRAW_DES'),
  ('ALLIANCE_DIALOG_CONFIRM_APPROVE_DES', 'ALLIANCE_DIALOG_CONFIRM_APPROVE_DES'),
  ('ALLIANCE_DIALOG_CONFIRM_APPROVE_NO', 'ALLIANCE_DIALOG_CONFIRM_APPROVE_NO'),
  ('ALLIANCE_DIALOG_CONFIRM_APPROVE_OK', 'ALLIANCE_DIALOG_CONFIRM_APPROVE_OK'),
  ('ALLIANCE_DIALOG_COMPLETE_DES', 'ALLIANCE_DIALOG_COMPLETE_DES'),
  ('ALLIANCE_DIALOG_CONFIRM_REJECT_DES', 'ALLIANCE_DIALOG_CONFIRM_REJECT_DES'),
  ('ALLIANCE_DIALOG_CONFIRM_REJECT_NO', 'ALLIANCE_DIALOG_CONFIRM_REJECT_NO'),
  ('ALLIANCE_DIALOG_CONFIRM_REJECT_OK', 'ALLIANCE_DIALOG_CONFIRM_REJECT_OK'),
  ('ALLIANCE_DIALOG_COMPLETE_REJECT_DES', 'ALLIANCE_DIALOG_COMPLETE_REJECT_DES'),
  ('ALLIANCE_DIALOG_CONFIRM_DELETE_MEMBER_DES', 'ALLIANCE_DIALOG_CONFIRM_DELETE_MEMBER_DES'),
  ('ALLIANCE_DIALOG_CONFIRM_DELETE_MEMBER_NO', 'ALLIANCE_DIALOG_CONFIRM_DELETE_MEMBER_NO'),
  ('ALLIANCE_DIALOG_CONFIRM_DELETE_MEMBER_OK', 'ALLIANCE_DIALOG_CONFIRM_DELETE_MEMBER_OK'),
  ('ALLIANCE_DIALOG_COMPLETE_DELETE_MEMBER_DES', 'ALLIANCE_DIALOG_COMPLETE_DELETE_MEMBER_DES'),
  ('ALLIANCE_DIALOG_CONFIRM_LEADER_REQUEST_DES', 'ALLIANCE_DIALOG_CONFIRM_LEADER_REQUEST_DES'),
  ('ALLIANCE_DIALOG_CONFIRM_LEADER_REQUEST_NO', 'ALLIANCE_DIALOG_CONFIRM_LEADER_REQUEST_NO'),
  ('ALLIANCE_DIALOG_CONFIRM_LEADER_REQUEST_OK', 'ALLIANCE_DIALOG_CONFIRM_LEADER_REQUEST_OK'),
  ('ALLIANCE_DIALOG_COMPLETE_LEADER_REQUEST_DES', 'ALLIANCE_DIALOG_COMPLETE_LEADER_REQUEST_DES'),
  ('ALLIANCE_DIALOG_CONFIRM_RESIGN_DES', 'ALLIANCE_DIALOG_CONFIRM_RESIGN_DES'),
  ('ALLIANCE_DIALOG_CONFIRM_RESIGN_NO', 'ALLIANCE_DIALOG_CONFIRM_RESIGN_NO'),
  ('ALLIANCE_DIALOG_CONFIRM_RESIGN_OK', 'ALLIANCE_DIALOG_CONFIRM_RESIGN_OK'),
  ('ALLIANCE_DIALOG_COMPLETE_RESIGN_DES', 'ALLIANCE_DIALOG_COMPLETE_RESIGN_DES'),
  ('ALLIANCE_DIALOG_CONFIRM_BREAK_UP_DES', 'ALLIANCE_DIALOG_CONFIRM_BREAK_UP_DES'),
  ('ALLIANCE_DIALOG_CONFIRM_BREAK_UP_NO', 'ALLIANCE_DIALOG_CONFIRM_BREAK_UP_NO'),
  ('ALLIANCE_DIALOG_CONFIRM_BREAK_UP_OK', 'ALLIANCE_DIALOG_CONFIRM_BREAK_UP_OK'),
  ('ALLIANCE_DIALOG_CONFIRM_AGAIN_BREAK_UP_DES', 'ALLIANCE_DIALOG_CONFIRM_AGAIN_BREAK_UP_DES'),
  ('ALLIANCE_DIALOG_CONFIRM_AGAIN_BREAK_UP_NO', 'ALLIANCE_DIALOG_CONFIRM_AGAIN_BREAK_UP_NO'),
  ('ALLIANCE_DIALOG_CONFIRM_AGAIN_BREAK_UP_OK', 'ALLIANCE_DIALOG_CONFIRM_AGAIN_BREAK_UP_OK'),
  ('ALLIANCE_DIALOG_COMPLETE_BREAK_UP_DES', 'ALLIANCE_DIALOG_COMPLETE_BREAK_UP_DES'),
  ('ALLIANCE_DIALOG_ALLIANCE_NAME_CHANGE_ATTENTION_DES', 'ALLIANCE_DIALOG_ALLIANCE_NAME_CHANGE_ATTENTION_DES'),
  ('ALLIANCE_DIALOG_ALLIANCE_NAME_CHANGE_ATTENTION_NO', 'ALLIANCE_DIALOG_ALLIANCE_NAME_CHANGE_ATTENTION_NO'),
  ('ALLIANCE_DIALOG_ALLIANCE_NAME_CHANGE_ATTENTION_OK', 'ALLIANCE_DIALOG_ALLIANCE_NAME_CHANGE_ATTENTION_OK'),
  ('ALLIANCE_DIALOG_COMPLETE_CHANGE_ALLIANCE_NAME_DES', 'ALLIANCE_DIALOG_COMPLETE_CHANGE_ALLIANCE_NAME_DES'),
  ('ALLIANCE_ERROR_DIALOG_CANT_CHANGE_ALLIANCE_NAME_DES', 'ALLIANCE_ERROR_DIALOG_CANT_CHANGE_ALLIANCE_NAME_DES'),
  ('ALLIANCE_ERROR_DIALOG_CANT_CHANGE_ALLIANCE_NAME_OK', 'ALLIANCE_ERROR_DIALOG_CANT_CHANGE_ALLIANCE_NAME_OK'),
  ('ALLIANCE_DIALOG_CONFIRM_CONTRIBUTE_DES', 'ALLIANCE_DIALOG_CONFIRM_CONTRIBUTE_DES'),
  ('ALLIANCE_DIALOG_CONFIRM_CONTRIBUTE_NO', 'ALLIANCE_DIALOG_CONFIRM_CONTRIBUTE_NO'),
  ('ALLIANCE_DIALOG_CONFIRM_CONTRIBUTE_OK', 'ALLIANCE_DIALOG_CONFIRM_CONTRIBUTE_OK'),
  ('ALLIANCE_DIALOG_COMPLETE_CONTRIBUTE_DES', 'ALLIANCE_DIALOG_COMPLETE_CONTRIBUTE_DES'),
  ('ALLIANCE_DIALOG_COMPLETE_RESOURCE_REQUEST_DES', 'ALLIANCE_DIALOG_COMPLETE_RESOURCE_REQUEST_DES'),
  ('ALLIANCE_ERROR_DIALOG_RESOURCE_REQUEST_AGAIN_DES', 'ALLIANCE_ERROR_DIALOG_RESOURCE_REQUEST_AGAIN_DES'),
  ('ALLIANCE_DIALOG_CONFIRM_SEND_RESOURCE_DES', 'ALLIANCE_DIALOG_CONFIRM_SEND_RESOURCE_DES'),
  ('ALLIANCE_DIALOG_CONFIRM_SEND_RESOURCE_NO', 'ALLIANCE_DIALOG_CONFIRM_SEND_RESOURCE_NO'),
  ('ALLIANCE_DIALOG_CONFIRM_SEND_RESOURCE_OK', 'ALLIANCE_DIALOG_CONFIRM_SEND_RESOURCE_OK'),
  ('ALLIANCE_DIALOG_COMPLETE_SEND_RESOURCE_DES', 'ALLIANCE_DIALOG_COMPLETE_SEND_RESOURCE_DES'),
  ('ALLIANCE_ERROR_DIALOG_RESOURCE_SHORTAGE_DES', 'ALLIANCE_ERROR_DIALOG_RESOURCE_SHORTAGE_DES'),
  ('ALLIANCE_ERROR_DIALOG_RESOURCE_SHORTAGE_OK', 'ALLIANCE_ERROR_DIALOG_RESOURCE_SHORTAGE_OK'),
  ('ALLIANCE_ERROR_DIALOG_ALLIANCE_BOARD_SENDED_RESOURCE_DES', 'ALLIANCE_ERROR_DIALOG_ALLIANCE_BOARD_SENDED_RESOURCE_DES'),
  ('ALLIANCE_ERROR_DIALOG_ALLIANCE_BOARD_SENDED_RESOURCE_OK', 'ALLIANCE_ERROR_DIALOG_ALLIANCE_BOARD_SENDED_RESOURCE_OK'),
  ('ALLIANCE_DIALOG_CONFIRM_DELETE_COMMENT_DES', 'ALLIANCE_DIALOG_CONFIRM_DELETE_COMMENT_DES'),
  ('ALLIANCE_DIALOG_CONFIRM_DELETE_COMMENT_NO', 'ALLIANCE_DIALOG_CONFIRM_DELETE_COMMENT_NO'),
  ('ALLIANCE_DIALOG_CONFIRM_DELETE_COMMENT_OK', 'ALLIANCE_DIALOG_CONFIRM_DELETE_COMMENT_OK'),
  ('ALLIANCE_DIALOG_COMPLETE_DELETE_COMMENT_DES', 'ALLIANCE_DIALOG_COMPLETE_DELETE_COMMENT_DES'),
  ('ALLIANCE_DIALOG_DELETE_RESOURCE_REQUEST_DES', 'ALLIANCE_DIALOG_DELETE_RESOURCE_REQUEST_DES'),
  ('ALLIANCE_DIALOG_DELETE_RESOURCE_REQUEST_NO', 'ALLIANCE_DIALOG_DELETE_RESOURCE_REQUEST_NO'),
  ('ALLIANCE_DIALOG_DELETE_RESOURCE_REQUEST_OK', 'ALLIANCE_DIALOG_DELETE_RESOURCE_REQUEST_OK'),
  ('ALLIANCE_ERROR_DIALOG_TIME_LIMIT_SECESSION_DES', 'ALLIANCE_ERROR_DIALOG_TIME_LIMIT_SECESSION_DES'),
  ('ALLIANCE_ERROR_DIALOG_TIME_LIMIT_SECESSION_OK', 'ALLIANCE_ERROR_DIALOG_TIME_LIMIT_SECESSION_OK'),
  ('ALLIANCE_ERROR_DIALOG_APPLY_LEADER_TRANSFER_DES', 'ALLIANCE_ERROR_DIALOG_APPLY_LEADER_TRANSFER_DES'),
  ('ALLIANCE_ERROR_DIALOG_APPLY_LEADER_TRANSFER_OK', 'ALLIANCE_ERROR_DIALOG_APPLY_LEADER_TRANSFER_OK'),
  ('ALLIANCE_ERROR_DIALOG_ALLIANCE_NOT_FOUND_DES', 'ALLIANCE_ERROR_DIALOG_ALLIANCE_NOT_FOUND_DES'),
  ('ALLIANCE_ERROR_DIALOG_ALLIANCE_NOT_FOUND_OK', 'ALLIANCE_ERROR_DIALOG_ALLIANCE_NOT_FOUND_OK'),
  ('ALLIANCE_OTHER_ALLIANCE_PROFILE_RECRUIT_INDICATE', 'ALLIANCE_OTHER_ALLIANCE_PROFILE_RECRUIT_INDICATE'),
  ('ALLIANCE_OTHER_ALLIANCE_PROFILE_DISPLAY_RECRUIT_ON', 'ALLIANCE_OTHER_ALLIANCE_PROFILE_DISPLAY_RECRUIT_ON'),
  ('ALLIANCE_OTHER_ALLIANCE_PROFILE_DISPLAY_RECRUIT_OFF', 'ALLIANCE_OTHER_ALLIANCE_PROFILE_DISPLAY_RECRUIT_OFF'),
  ('ALLIANCE_REVENGELIST_RANKING', 'ALLIANCE_REVENGELIST_RANKING'),
  ('CITY_ERROR_DIALOG_LIMIT_QUEST_DES', 'CITY_ERROR_DIALOG_LIMIT_QUEST_DES'),
  ('CITY_ERROR_DIALOG_LIMIT_QUEST_OK', 'CITY_ERROR_DIALOG_LIMIT_QUEST_OK'),
  ('SORT_ALLIANCE_SEARCH_ALLIANCE_AUTO_ADMISSION_ON', 'SORT_ALLIANCE_SEARCH_ALLIANCE_AUTO_ADMISSION_ON'),
  ('SORT_ALLIANCE_SEARCH_ALLIANCE_AUTO_ADMISSION_OFF', 'SORT_ALLIANCE_SEARCH_ALLIANCE_AUTO_ADMISSION_OFF'),
  ('SORT_ALLIANCE_SEARCH_ALLIANCE_PLAY_STYLE_LOW', 'SORT_ALLIANCE_SEARCH_ALLIANCE_PLAY_STYLE_LOW'),
  ('SORT_ALLIANCE_SEARCH_ALLIANCE_PLAY_STYLE_MIDDLE', 'SORT_ALLIANCE_SEARCH_ALLIANCE_PLAY_STYLE_MIDDLE'),
  ('SORT_ALLIANCE_SEARCH_ALLIANCE_PLAY_STYLE_HIGH', 'SORT_ALLIANCE_SEARCH_ALLIANCE_PLAY_STYLE_HIGH'),
  ('SORT_ALLIANCE_SEARCH_ALLIANCE_PLAY_MOTIVATION_SLOW_PLAY', 'SORT_ALLIANCE_SEARCH_ALLIANCE_PLAY_MOTIVATION_SLOW_PLAY'),
  ('SORT_ALLIANCE_SEARCH_ALLIANCE_PLAY_MOTIVATION_FRIENDLY', 'SORT_ALLIANCE_SEARCH_ALLIANCE_PLAY_MOTIVATION_FRIENDLY'),
  ('SORT_ALLIANCE_SEARCH_ALLIANCE_PLAY_MOTIVATION_WANT_REWARD', 'SORT_ALLIANCE_SEARCH_ALLIANCE_PLAY_MOTIVATION_WANT_REWARD'),
  ('SORT_ALLIANCE_SEARCH_ALLIANCE_PLAY_MOTIVATION_HIGH_RANKER', 'SORT_ALLIANCE_SEARCH_ALLIANCE_PLAY_MOTIVATION_HIGH_RANKER'),
  ('SORT_ALLIANCE_FOUND_ALLIANCE_PLAY_STYLE_LOW', 'SORT_ALLIANCE_FOUND_ALLIANCE_PLAY_STYLE_LOW'),
  ('SORT_ALLIANCE_FOUND_ALLIANCE_PLAY_STYLE_MIDDLE', 'SORT_ALLIANCE_FOUND_ALLIANCE_PLAY_STYLE_MIDDLE'),
  ('SORT_ALLIANCE_FOUND_ALLIANCE_PLAY_STYLE_HIGH', 'SORT_ALLIANCE_FOUND_ALLIANCE_PLAY_STYLE_HIGH'),
  ('SORT_ALLIANCE_FOUND_ALLIANCE_PLAY_MOTIVATION_SLOW_PLAY', 'SORT_ALLIANCE_FOUND_ALLIANCE_PLAY_MOTIVATION_SLOW_PLAY'),
  ('SORT_ALLIANCE_FOUND_ALLIANCE_PLAY_MOTIVATION_FRIENDLY', 'SORT_ALLIANCE_FOUND_ALLIANCE_PLAY_MOTIVATION_FRIENDLY'),
  ('SORT_ALLIANCE_FOUND_ALLIANCE_PLAY_MOTIVATION_WANT_REWARD', 'SORT_ALLIANCE_FOUND_ALLIANCE_PLAY_MOTIVATION_WANT_REWARD'),
  ('SORT_ALLIANCE_FOUND_ALLIANCE_PLAY_MOTIVATION_HIGH_RANKER', 'SORT_ALLIANCE_FOUND_ALLIANCE_PLAY_MOTIVATION_HIGH_RANKER');
INSERT INTO dic_m (dic_key, en, ja, zht, ko) VALUES
  ('ALLIANCE_FOUND_ALLIANCE_MAIN_TITLE', 'Found an Alliance', '同盟創設', NULL, NULL),
  ('ALLIANCE_PROFILE_MAIN_TITLE', 'Alliance', '同盟', NULL, NULL),
  ('ALLIANCE_MEMBER_LIST_MAIN_TITLE', 'Members', 'メンバー', NULL, NULL),
  ('ALLIANCE_PENDING_LIST_MAIN_TITLE', 'Applicants', '加入申請', NULL, NULL),
  ('ALLIANCE_BOARD_MAIN_TITLE', 'Board', '掲示板', NULL, NULL),
  ('ALLIANCE_ACTIVITY_LOG_MAIN_TITLE', 'Activity Log', '活動ログ', NULL, NULL),
  ('ALLIANCE_CONTRIBUTION_MAIN_TITLE', 'Contribution', '寄付', NULL, NULL),
  ('ALLIANCE_RANKING_MAIN_TITLE', 'Alliance Ranking', '同盟ランキング', NULL, NULL),
  ('ALLIANCE_RECRUIT_SETTING_MAIN_TITLE', 'Recruiting', '募集設定', NULL, NULL),
  ('ALLIANCE_AVATER_SELECT_MAIN_TITLE', 'Emblem', '紋章', NULL, NULL),
  ('ALLIANCE_SEARCH_ALLIANCE_MAIN_TITLE', 'Find an Alliance', '同盟検索', NULL, NULL),
  ('ALLIANCE_REVENGE_BOARD_TITLE', 'Revenge', '仕返し', NULL, NULL),
  ('ALLIANCE_BBS_LEADER_COMMENT_TEXT', 'Welcome to our alliance.', '同盟へようこそ。', NULL, NULL),
  ('ALLIANCE_MEMBER_LIST_AGO', '{0}', '{0}', NULL, NULL),
  ('ALLIANCE_PENDING_LIST_AGO_APPLY', 'Applied {0}', '{0}に申請', NULL, NULL),
  ('ALLIANCE_ERROR_BLANK_ALLIANCE_BOARD_DES', 'Nothing on the board yet.', '掲示板にはまだ何もありません。', NULL, NULL),
  ('ALLIANCE_ERROR_BLANK_PENDING_LIST_DES', 'No applicants.', '加入申請はありません。', NULL, NULL),
  ('ALLIANCE_ERROR_BLANK_SERACH_ALLIANCE_BOARD_DES', 'No alliance found.', '同盟が見つかりません。', NULL, NULL),
  ('ALLIANCE_ERROR_BLANK_ALLIANCE_EMBLEM', 'No emblems.', '紋章がありません。', NULL, NULL),
  ('ALLIANCE_DIALOG_REVENGE_NO_USER', 'No rival to take revenge on.', '仕返しの相手はいません。', NULL, NULL),
  ('ALLIANCE_DIALOG_GUIDANCE_ALLIANCE_DES', 'Build an embassy to join an alliance.', '同盟に加入するには大使館を建てましょう。', NULL, NULL),
  ('ALLIANCE_DIALOG_GUIDANCE_ALLIANCE_OK', 'OK', 'OK', NULL, NULL),
  ('ALLIANCE_DIALOG_GUIDANCE_BUILD_EMBASSY_DES', 'Find an alliance to join, or found your own.', '加入する同盟を探すか、同盟を創設しましょう。', NULL, NULL),
  ('ALLIANCE_DIALOG_GUIDANCE_BUILD_EMBASSY_CANCEL', 'Cancel', 'キャンセル', NULL, NULL),
  ('ALLIANCE_DIALOG_GUIDANCE_BUILD_EMBASSY_SEARCH', 'Find', '探す', NULL, NULL),
  ('ALLIANCE_DIALOG_GUIDANCE_BUILD_EMBASSY_FOUND', 'Found', '創設', NULL, NULL),
  ('CHAT_DIALOG_ALLIANCE_NOT_AFFILIATION_SEARCH', 'Build an embassy to find an alliance.', '同盟を探すには大使館を建てましょう。', NULL, NULL),
  ('CHAT_DIALOG_ALLIANCE_NOT_AFFILIATION_SEARCH_OK', 'OK', 'OK', NULL, NULL),
  ('CHAT_DIALOG_ALLIANCE_NOT_AFFILIATION_ESTABLISH', 'Build an embassy to found an alliance.', '同盟を創設するには大使館を建てましょう。', NULL, NULL),
  ('CHAT_DIALOG_ALLIANCE_NOT_AFFILIATION_ESTABLISH_OK', 'OK', 'OK', NULL, NULL),
  ('CITY_BUILDING_MENU_MAKE_ALLIANCE_BTN', 'Found', '創設', NULL, NULL),
  ('CITY_BUILDING_MENU_ALLIANCE_BTN', 'Alliance', '同盟', NULL, NULL),
  ('ALLIANCE_DIALOG_CONFIRM_MAKE_ALLIANCE_DES', 'Found this alliance?', 'この同盟を創設しますか？', NULL, NULL),
  ('ALLIANCE_DIALOG_CONFIRM_MAKE_ALLIANCE_NO', 'Cancel', 'キャンセル', NULL, NULL),
  ('ALLIANCE_DIALOG_CONFIRM_MAKE_ALLIANCE_OK', 'Found', '創設', NULL, NULL),
  ('ALLIANCE_DIALOG_CONFIRM_APPLY_DES', 'Apply to this alliance?', 'この同盟に加入申請しますか？', NULL, NULL),
  ('ALLIANCE_DIALOG_CONFIRM_APPLY_NO', 'Cancel', 'キャンセル', NULL, NULL),
  ('ALLIANCE_DIALOG_CONFIRM_APPLY_OK', 'Apply', '申請', NULL, NULL),
  ('ALLIANCE_DIALOG_CONFIRM_CHANGE_APPLY_DES', 'Apply here instead of your earlier application?', '申請中の同盟をやめてこの同盟に申請しますか？', NULL, NULL),
  ('ALLIANCE_DIALOG_CONFIRM_CHANGE_APPLY_NO', 'Cancel', 'キャンセル', NULL, NULL),
  ('ALLIANCE_DIALOG_CONFIRM_CHANGE_APPLY_OK', 'Apply', '申請', NULL, NULL),
  ('ALLIANCE_DIALOG_COMPLETE_APPLY_DES', 'Application sent.', '加入申請しました。', NULL, NULL),
  ('ALLIANCE_DIALOG_COMPLETE_APPROVE_AUTO_ADMISSION_DES', 'You joined the alliance.', '同盟に加入しました。', NULL, NULL),
  ('ALLIANCE_DIALOG_CONFIRM_WITHDRAW_DES', 'Withdraw your application?', '加入申請を取り下げますか？', NULL, NULL),
  ('ALLIANCE_DIALOG_CONFIRM_WITHDRAW_NO', 'Cancel', 'キャンセル', NULL, NULL),
  ('ALLIANCE_DIALOG_CONFIRM_WITHDRAW_OK', 'Withdraw', '取り下げる', NULL, NULL),
  ('ALLIANCE_DIALOG_COMPLETE_WITHDRAW_DES', 'Application withdrawn.', '加入申請を取り下げました。', NULL, NULL),
  ('ALLIANCE_DIALOG_CONFIRM_APPROVE_DES', 'Accept {0}?', '{0}の加入を承認しますか？', NULL, NULL),
  ('ALLIANCE_DIALOG_CONFIRM_APPROVE_NO', 'Cancel', 'キャンセル', NULL, NULL),
  ('ALLIANCE_DIALOG_CONFIRM_APPROVE_OK', 'Accept', '承認', NULL, NULL),
  ('ALLIANCE_DIALOG_COMPLETE_DES', 'Accepted.', '承認しました。', NULL, NULL),
  ('ALLIANCE_DIALOG_CONFIRM_REJECT_DES', 'Reject {0}?', '{0}の加入を拒否しますか？', NULL, NULL),
  ('ALLIANCE_DIALOG_CONFIRM_REJECT_NO', 'Cancel', 'キャンセル', NULL, NULL),
  ('ALLIANCE_DIALOG_CONFIRM_REJECT_OK', 'Reject', '拒否', NULL, NULL),
  ('ALLIANCE_DIALOG_COMPLETE_REJECT_DES', 'Rejected.', '拒否しました。', NULL, NULL),
  ('ALLIANCE_DIALOG_CONFIRM_DELETE_MEMBER_DES', 'Expel {0}?', '{0}を除名しますか？', NULL, NULL),
  ('ALLIANCE_DIALOG_CONFIRM_DELETE_MEMBER_NO', 'Cancel', 'キャンセル', NULL, NULL),
  ('ALLIANCE_DIALOG_CONFIRM_DELETE_MEMBER_OK', 'Expel', '除名', NULL, NULL),
  ('ALLIANCE_DIALOG_COMPLETE_DELETE_MEMBER_DES', 'Member expelled.', '除名しました。', NULL, NULL),
  ('ALLIANCE_DIALOG_CONFIRM_LEADER_REQUEST_DES', 'Hand the leadership to {0}?', '{0}に盟主を譲りますか？', NULL, NULL),
  ('ALLIANCE_DIALOG_CONFIRM_LEADER_REQUEST_NO', 'Cancel', 'キャンセル', NULL, NULL),
  ('ALLIANCE_DIALOG_CONFIRM_LEADER_REQUEST_OK', 'Hand over', '譲る', NULL, NULL),
  ('ALLIANCE_DIALOG_COMPLETE_LEADER_REQUEST_DES', 'The leadership was handed over.', '盟主を譲りました。', NULL, NULL),
  ('ALLIANCE_DIALOG_CONFIRM_RESIGN_DES', 'Leave the alliance?', '同盟を脱退しますか？', NULL, NULL),
  ('ALLIANCE_DIALOG_CONFIRM_RESIGN_NO', 'Cancel', 'キャンセル', NULL, NULL),
  ('ALLIANCE_DIALOG_CONFIRM_RESIGN_OK', 'Leave', '脱退', NULL, NULL),
  ('ALLIANCE_DIALOG_COMPLETE_RESIGN_DES', 'You left the alliance.', '同盟を脱退しました。', NULL, NULL),
  ('ALLIANCE_DIALOG_CONFIRM_BREAK_UP_DES', 'Dissolve the alliance?', '同盟を解散しますか？', NULL, NULL),
  ('ALLIANCE_DIALOG_CONFIRM_BREAK_UP_NO', 'Cancel', 'キャンセル', NULL, NULL),
  ('ALLIANCE_DIALOG_CONFIRM_BREAK_UP_OK', 'Dissolve', '解散', NULL, NULL),
  ('ALLIANCE_DIALOG_CONFIRM_AGAIN_BREAK_UP_DES', 'It cannot be undone. Dissolve?', '元に戻せません。解散しますか？', NULL, NULL),
  ('ALLIANCE_DIALOG_CONFIRM_AGAIN_BREAK_UP_NO', 'Cancel', 'キャンセル', NULL, NULL),
  ('ALLIANCE_DIALOG_CONFIRM_AGAIN_BREAK_UP_OK', 'Dissolve', '解散', NULL, NULL),
  ('ALLIANCE_DIALOG_COMPLETE_BREAK_UP_DES', 'The alliance was dissolved.', '同盟を解散しました。', NULL, NULL),
  ('ALLIANCE_DIALOG_ALLIANCE_NAME_CHANGE_ATTENTION_DES', 'Rename the alliance? The name can be changed again only after a while.', '同盟名を変更しますか？しばらくは再変更できません。', NULL, NULL),
  ('ALLIANCE_DIALOG_ALLIANCE_NAME_CHANGE_ATTENTION_NO', 'Cancel', 'キャンセル', NULL, NULL),
  ('ALLIANCE_DIALOG_ALLIANCE_NAME_CHANGE_ATTENTION_OK', 'Rename', '変更', NULL, NULL),
  ('ALLIANCE_DIALOG_COMPLETE_CHANGE_ALLIANCE_NAME_DES', 'The alliance was renamed.', '同盟名を変更しました。', NULL, NULL),
  ('ALLIANCE_ERROR_DIALOG_CANT_CHANGE_ALLIANCE_NAME_DES', 'The name can be changed again in {0}.', '同盟名はあと{0}で変更できます。', NULL, NULL),
  ('ALLIANCE_ERROR_DIALOG_CANT_CHANGE_ALLIANCE_NAME_OK', 'OK', 'OK', NULL, NULL),
  ('ALLIANCE_DIALOG_CONFIRM_CONTRIBUTE_DES', 'Contribute these resources?', 'この資源を寄付しますか？', NULL, NULL),
  ('ALLIANCE_DIALOG_CONFIRM_CONTRIBUTE_NO', 'Cancel', 'キャンセル', NULL, NULL),
  ('ALLIANCE_DIALOG_CONFIRM_CONTRIBUTE_OK', 'Contribute', '寄付', NULL, NULL),
  ('ALLIANCE_DIALOG_COMPLETE_CONTRIBUTE_DES', 'Thank you for your contribution.', '寄付しました。', NULL, NULL),
  ('ALLIANCE_DIALOG_COMPLETE_RESOURCE_REQUEST_DES', 'Request posted.', '資源を要請しました。', NULL, NULL),
  ('ALLIANCE_ERROR_DIALOG_RESOURCE_REQUEST_AGAIN_DES', 'You can ask again in {0}.', '次の要請まであと{0}です。', NULL, NULL),
  ('ALLIANCE_DIALOG_CONFIRM_SEND_RESOURCE_DES', 'Send resources to {0}?', '{0}に資源を送りますか？', NULL, NULL),
  ('ALLIANCE_DIALOG_CONFIRM_SEND_RESOURCE_NO', 'Cancel', 'キャンセル', NULL, NULL),
  ('ALLIANCE_DIALOG_CONFIRM_SEND_RESOURCE_OK', 'Send', '送る', NULL, NULL),
  ('ALLIANCE_DIALOG_COMPLETE_SEND_RESOURCE_DES', 'Resources sent.', '資源を送りました。', NULL, NULL),
  ('ALLIANCE_ERROR_DIALOG_RESOURCE_SHORTAGE_DES', 'You do not have enough resources.', '資源が足りません。', NULL, NULL),
  ('ALLIANCE_ERROR_DIALOG_RESOURCE_SHORTAGE_OK', 'OK', 'OK', NULL, NULL),
  ('ALLIANCE_ERROR_DIALOG_ALLIANCE_BOARD_SENDED_RESOURCE_DES', 'Another member has already answered.', '他のメンバーがすでに送りました。', NULL, NULL),
  ('ALLIANCE_ERROR_DIALOG_ALLIANCE_BOARD_SENDED_RESOURCE_OK', 'OK', 'OK', NULL, NULL),
  ('ALLIANCE_DIALOG_CONFIRM_DELETE_COMMENT_DES', 'Delete this post?', 'この書き込みを削除しますか？', NULL, NULL),
  ('ALLIANCE_DIALOG_CONFIRM_DELETE_COMMENT_NO', 'Cancel', 'キャンセル', NULL, NULL),
  ('ALLIANCE_DIALOG_CONFIRM_DELETE_COMMENT_OK', 'Delete', '削除', NULL, NULL),
  ('ALLIANCE_DIALOG_COMPLETE_DELETE_COMMENT_DES', 'Post deleted.', '削除しました。', NULL, NULL),
  ('ALLIANCE_DIALOG_DELETE_RESOURCE_REQUEST_DES', 'Delete this request?', 'この要請を削除しますか？', NULL, NULL),
  ('ALLIANCE_DIALOG_DELETE_RESOURCE_REQUEST_NO', 'Cancel', 'キャンセル', NULL, NULL),
  ('ALLIANCE_DIALOG_DELETE_RESOURCE_REQUEST_OK', 'Delete', '削除', NULL, NULL),
  ('ALLIANCE_ERROR_DIALOG_TIME_LIMIT_SECESSION_DES', 'You can leave in {0}.', 'あと{0}で脱退できます。', NULL, NULL),
  ('ALLIANCE_ERROR_DIALOG_TIME_LIMIT_SECESSION_OK', 'OK', 'OK', NULL, NULL),
  ('ALLIANCE_ERROR_DIALOG_APPLY_LEADER_TRANSFER_DES', 'Hand over the leadership before applying elsewhere.', '他の同盟に申請する前に盟主を譲ってください。', NULL, NULL),
  ('ALLIANCE_ERROR_DIALOG_APPLY_LEADER_TRANSFER_OK', 'OK', 'OK', NULL, NULL),
  ('ALLIANCE_ERROR_DIALOG_ALLIANCE_NOT_FOUND_DES', 'The alliance no longer exists.', '同盟が見つかりません。', NULL, NULL),
  ('ALLIANCE_ERROR_DIALOG_ALLIANCE_NOT_FOUND_OK', 'OK', 'OK', NULL, NULL),
  ('ALLIANCE_OTHER_ALLIANCE_PROFILE_RECRUIT_INDICATE', 'Recruiting', '募集', NULL, NULL),
  ('ALLIANCE_OTHER_ALLIANCE_PROFILE_DISPLAY_RECRUIT_ON', 'Open', '募集中', NULL, NULL),
  ('ALLIANCE_OTHER_ALLIANCE_PROFILE_DISPLAY_RECRUIT_OFF', 'Closed', '募集停止中', NULL, NULL),
  ('ALLIANCE_REVENGELIST_RANKING', 'Rank', '順位', NULL, NULL),
  ('CITY_ERROR_DIALOG_LIMIT_QUEST_DES', 'No more visitors can explore now.', 'これ以上探索に出せません。', NULL, NULL),
  ('CITY_ERROR_DIALOG_LIMIT_QUEST_OK', 'OK', 'OK', NULL, NULL),
  ('SORT_ALLIANCE_SEARCH_ALLIANCE_AUTO_ADMISSION_ON', 'Auto join', '自動承認', NULL, NULL),
  ('SORT_ALLIANCE_SEARCH_ALLIANCE_AUTO_ADMISSION_OFF', 'Approval', '承認制', NULL, NULL),
  ('SORT_ALLIANCE_SEARCH_ALLIANCE_PLAY_STYLE_LOW', 'Casual', 'のんびり', NULL, NULL),
  ('SORT_ALLIANCE_SEARCH_ALLIANCE_PLAY_STYLE_MIDDLE', 'Regular', 'ほどほど', NULL, NULL),
  ('SORT_ALLIANCE_SEARCH_ALLIANCE_PLAY_STYLE_HIGH', 'Active', 'がっつり', NULL, NULL),
  ('SORT_ALLIANCE_SEARCH_ALLIANCE_PLAY_MOTIVATION_SLOW_PLAY', 'Relaxed', 'まったり', NULL, NULL),
  ('SORT_ALLIANCE_SEARCH_ALLIANCE_PLAY_MOTIVATION_FRIENDLY', 'Friendship', '交流', NULL, NULL),
  ('SORT_ALLIANCE_SEARCH_ALLIANCE_PLAY_MOTIVATION_WANT_REWARD', 'Rewards', '報酬', NULL, NULL),
  ('SORT_ALLIANCE_SEARCH_ALLIANCE_PLAY_MOTIVATION_HIGH_RANKER', 'Top ranks', '上位', NULL, NULL),
  ('SORT_ALLIANCE_FOUND_ALLIANCE_PLAY_STYLE_LOW', 'Casual', 'のんびり', NULL, NULL),
  ('SORT_ALLIANCE_FOUND_ALLIANCE_PLAY_STYLE_MIDDLE', 'Regular', 'ほどほど', NULL, NULL),
  ('SORT_ALLIANCE_FOUND_ALLIANCE_PLAY_STYLE_HIGH', 'Active', 'がっつり', NULL, NULL),
  ('SORT_ALLIANCE_FOUND_ALLIANCE_PLAY_MOTIVATION_SLOW_PLAY', 'Relaxed', 'まったり', NULL, NULL),
  ('SORT_ALLIANCE_FOUND_ALLIANCE_PLAY_MOTIVATION_FRIENDLY', 'Friendship', '交流', NULL, NULL),
  ('SORT_ALLIANCE_FOUND_ALLIANCE_PLAY_MOTIVATION_WANT_REWARD', 'Rewards', '報酬', NULL, NULL),
  ('SORT_ALLIANCE_FOUND_ALLIANCE_PLAY_MOTIVATION_HIGH_RANKER', 'Top ranks', '上位', NULL, NULL);
-- Shop, profile, friends and the secret box (issue 26; ids 100-119, items 1000-1199).
-- The bundles of the secret box's draw (its effects) and of a drawn hero's detail.
INSERT INTO asset_bundle_list_m (platform, filename, filesize, hash, asset_bundle_upload_history_id) VALUES
  (2, 'effect-secretbox.unity3d', 1024, '', 1),
  (2, 'ui-bg-hero-shine.unity3d', 1024, '', 1), (2, 'ui-bg-footer-hero-detail.unity3d', 1024, '', 1);
-- Two titles a player may wear (grades 1 and 2), won by the objectives of raising a mill to level 2
-- and of building a storehouse (they come to the present box).
INSERT INTO person_title_m (id, name, grade, description) VALUES
  (100, 'TITLE_NAME_100', 1, 'TITLE_DESCRIPTION_100'),
  (101, 'TITLE_NAME_101', 2, 'TITLE_DESCRIPTION_101');
INSERT INTO objective_m (id, name, objective_group, group_sort_id, description, visible, criterion, reward_pack_id, title_id, visible_progress) VALUES
  (100, 'OBJECTIVE_NAME_100', 1411, 1, 'OBJECTIVE_DESCRIPTION_100', 1, 2, NULL, 100, 1),
  (101, 'OBJECTIVE_NAME_101', 1421, 1, 'OBJECTIVE_DESCRIPTION_101', 1, 1, NULL, 101, 1);
-- The secret box's tickets: the gold ticket draws from the hero box's common heroes.
INSERT INTO item_m (item_m_id, sort_id, name, description, use_message, effect_type, effect_value, effect_value2, graphic, thumbnail_graphic, atlas) VALUES
  (1000, 100, 'ITEM_NAME_1000', 'ITEM_DESCRIPTION_1000', '', 1, 0, 0, 'item-ticket-gold', 'item-ticket-gold', 1);
-- The shop: in the item tab the ticket for 10 gems, a tenth of the storage's food and of its wood
-- for the gems they cost; in the sale tab a starter pack (a ticket and 300 stone) for 15 gems, once;
-- in the medal tab a ticket for 10 proof points.
INSERT INTO shop_commodity_m (id, shop_type, shop_title, description, release_start, release_end, game_element_type, element_m_id, cost_type, default_cost, buying_limit, num_days_reset_limit, commodity_amount, newcomer_hours, graphic, atlas) VALUES
  (100, 2, 'ITEM_NAME_1000', 'ITEM_DESCRIPTION_1000', 0, 2000000000, 10, 1000, 1, 10, 0, NULL, 1, 0, 'item-ticket-gold', 1),
  (101, 2, 'SHOP_NAME_101', 'SHOP_DESCRIPTION_101', 0, 2000000000, 1, NULL, 1, 0, 0, NULL, 10, 0, 'item-food', 1),
  (102, 2, 'SHOP_NAME_102', 'SHOP_DESCRIPTION_102', 0, 2000000000, 3, NULL, 1, 0, 0, NULL, 10, 0, 'item-wood', 1),
  (103, 3, 'SHOP_NAME_103', 'SHOP_DESCRIPTION_103', 0, 2000000000, 40, 100, 1, 15, 1, 0, 1, 0, 'item-pack-starter', 1),
  (104, 5, 'ITEM_NAME_1000', 'ITEM_DESCRIPTION_1000', 0, 2000000000, 10, 1000, 4, 10, 0, NULL, 1, 0, 'item-ticket-gold', 1);
INSERT INTO shop_pack_set_m (id, pack_id, game_element_type, element_m_id, amount) VALUES
  (100, 100, 10, 1000, 1), (101, 100, 4, NULL, 300);
-- Gems from the store (Google Play): 100 and 550 for the products of that name, on sale for good;
-- gems are the managed virtual money of the money category.
INSERT INTO managed_virtual_money_m (managed_virtual_money_m_id, virtual_money_category, relational_id) VALUES (100, 1, NULL);
INSERT INTO google_product_m (product_id, managed_virtual_money_m_id, amount, name, graphic) VALUES
  ('gem_100', 100, 100, 'SHOP_GEM_NAME_100', 'item-gem-1'),
  ('gem_550', 100, 550, 'SHOP_GEM_NAME_550', 'item-gem-2');
INSERT INTO google_sale_product_m (sale_product_id, product_id, purchase_limit, sale_start, sale_end) VALUES
  (100, 'gem_100', 0, 0, 2000000000), (101, 'gem_550', 0, 0, 2000000000);
-- Heroes of the secret box: a super rare of the Celts (rarity 5) and a common of the Britons, the
-- first hero's skill, levels 1-5; a super rare reaches level 4, or 5 after a cap-up.
INSERT INTO hero_m (hero_m_id, name, description, rarity, civilization_m_id, skill_m_id, graphic, hero_animation, horse_model_type, horse_texture_type, voice_se) VALUES
  (100, 'HERO_NAME_100', '', 5, 2, 1, 'hero-001', 'hero', 1, 1, '100'),
  (101, 'HERO_NAME_101', '', 1, 1, 1, 'hero-001', 'hero', 1, 1, '101');
INSERT INTO hero_level_m (hero_m_id, level, level_exp, next_level_exp, max_number_of_soldier, sortie_time, soldier_category, soldier_type, bonus_parameter1, parameter1_rate, bonus_parameter2, parameter2_rate, bonus_parameter3, parameter3_rate) VALUES
  (100, 1, 0, 100, 12, 5, 20, 20, 0, NULL, 0, NULL, 0, NULL), (100, 2, 100, 250, 14, 5, 20, 20, 0, NULL, 0, NULL, 0, NULL),
  (100, 3, 250, 450, 16, 5, 20, 20, 0, NULL, 0, NULL, 0, NULL), (100, 4, 450, 700, 18, 5, 20, 20, 0, NULL, 0, NULL, 0, NULL),
  (100, 5, 700, 1000, 20, 5, 20, 20, 0, NULL, 0, NULL, 0, NULL),
  (101, 1, 0, 100, 10, 5, 10, 10, 0, NULL, 0, NULL, 0, NULL), (101, 2, 100, 250, 12, 5, 10, 10, 0, NULL, 0, NULL, 0, NULL),
  (101, 3, 250, 450, 14, 5, 10, 10, 0, NULL, 0, NULL, 0, NULL), (101, 4, 450, 700, 16, 5, 10, 10, 0, NULL, 0, NULL, 0, NULL),
  (101, 5, 700, 1000, 18, 5, 10, 10, 0, NULL, 0, NULL, 0, NULL);
INSERT INTO hero_level_cap_m (rarity, level_cap_up_count, level_cap) VALUES (5, 0, 4), (5, 1, 5);
-- The secret boxes: the hero box (premium) draws its super rare for 10 gems, its common with the
-- gold ticket; the friendship box draws the common for 100 social points.
INSERT INTO secret_box_m (secret_box_m_id, secret_box_type, drop_group_m_id, name, sort, cost_amount, time_start, time_end, bonus_item_id, quantity, event_description, asset, initial_level) VALUES
  (100, 1, 100, 'SECRET_BOX_NAME_100', 1, 10, 0, 2000000000, NULL, NULL, 'SECRET_BOX_DESCRIPTION_100', 'ui-background.unity3d|bg-window-gacha', 1),
  (101, 2, 101, 'SECRET_BOX_NAME_101', 2, 100, 0, 2000000000, NULL, NULL, 'SECRET_BOX_DESCRIPTION_101', 'ui-background.unity3d|bg-window-gacha', 1);
INSERT INTO secret_box_drop_group_m (drop_group_m_id, rarity, rate) VALUES (100, 5, 100), (101, 1, 100);
INSERT INTO secret_box_drop_m (secret_box_m_id, hero_m_id, sort, weighting) VALUES
  (100, 100, 1, 10), (100, 101, 2, 10), (101, 101, 1, 10);
INSERT INTO secret_box_ticket_m (secret_box_m_id, item_m_id, drop_group_m_id, filter_group_m_id, initial_level) VALUES (100, 1000, 101, NULL, 1);
-- A super rare hero drawn is always offered for sharing; the share texts.
INSERT INTO aoe_constant (constant_key, constant_value) VALUES ('SNS_SHARE_SECRET_BOX_RATE', 1000000);
INSERT INTO sns_share_word_m (id, share_type, share_default_word) VALUES
  (100, 1, 'WORD_SNS_RECOMMEND_FIRST_LOGIN'), (101, 2, 'WORD_SNS_SHARE_CAMPAIGN'), (102, 3, 'WORD_SNS_SHARE_BATTLE_DIVISON_UP'),
  (103, 4, 'WORD_SNS_SHARE_AGE_MAX'), (104, 5, 'WORD_SNS_SHARE_GACHA_HIGH_RARITY');
-- The words of the age and civilization screens ({0} the civilization, then the levels or the age).
INSERT INTO ui_dic_mapping_m (ui_key, dic_key) VALUES
  ('AGE_EVOLVE_CONFIRM_DETAIL_NAME', 'AGE_EVOLVE_CONFIRM_DETAIL_NAME'),
  ('CIVILIZATION_DETAIL_REQUIRED_LEVEL', 'CIVILIZATION_DETAIL_REQUIRED_LEVEL'),
  ('AGE_EVOLVE_DETAILES_SKILL_TEXT', 'AGE_EVOLVE_DETAILES_SKILL_TEXT'),
  ('AGE_EVOLVE_TITLE', 'AGE_EVOLVE_TITLE'),
  ('AGE_EVOLVE_TEXT', 'AGE_EVOLVE_TEXT'),
  ('CIVILIZATION_SELECT_AGE_EVOLUTION_TEXT_DES', 'CIVILIZATION_SELECT_AGE_EVOLUTION_TEXT_DES'),
  ('CIVILIZATION_SELECT_AGE_EVOLUTION_TEXT_DES_OK', 'CIVILIZATION_SELECT_AGE_EVOLUTION_TEXT_DES_OK'),
  ('CIVILIZATION_SELECT_LIST_TITLE', 'CIVILIZATION_SELECT_LIST_TITLE');
INSERT INTO dic_m (dic_key, en, ja, zht, ko) VALUES
  ('AGE_EVOLVE_CONFIRM_DETAIL_NAME', 'Advance the age of {0}', '{0}の時代を進めます', NULL, NULL),
  ('CIVILIZATION_DETAIL_REQUIRED_LEVEL', '{0} level {1} or higher (now {2})', '{0} Lv.{1}以上（現在Lv.{2}）', NULL, NULL),
  ('AGE_EVOLVE_DETAILES_SKILL_TEXT', 'Effect', '効果', NULL, NULL),
  ('AGE_EVOLVE_TITLE', 'Age', '時代', NULL, NULL),
  ('AGE_EVOLVE_TEXT', 'Your civilization has reached age {0}.', '文明が時代{0}に進みました。', NULL, NULL),
  ('CIVILIZATION_SELECT_AGE_EVOLUTION_TEXT_DES', '{0} must reach level {1} to advance its age.', '時代を進めるには{0}をLv.{1}にする必要があります。', NULL, NULL),
  ('CIVILIZATION_SELECT_AGE_EVOLUTION_TEXT_DES_OK', 'OK', 'OK', NULL, NULL),
  ('CIVILIZATION_SELECT_LIST_TITLE', 'Civilizations', '文明一覧', NULL, NULL),
  ('CIVILIZATION_DETAIL_AGE_EVO', 'Advance age', '時代進化', NULL, NULL),
  ('CIVILIZATION_DETAIL_AGE_EVO_BOOST', 'Speed up', '時間短縮', NULL, NULL),
  ('CIVILIZATION_DETAIL_CHANGE_CIVILIZATION', 'Change', '文明変更', NULL, NULL),
  ('CIVILIZATION_DETAIL_STATUS', 'Status', 'ステータス', NULL, NULL);

-- The words of the barracks, the army house and soldier training ({0} the soldier, {1} how many).
INSERT INTO ui_dic_mapping_m (ui_key, dic_key) VALUES
  ('CITY_LIST_MILITARY_UNIT_TITLE', 'CITY_LIST_MILITARY_UNIT_TITLE'),
  ('CITY_LIST_POOL_SOLDIER_POOL_ONE_SOLDIER_NUMBER', 'CITY_LIST_POOL_SOLDIER_POOL_ONE_SOLDIER_NUMBER'),
  ('CITY_LIST_BUTTON_STATUS_INFO', 'CITY_LIST_BUTTON_STATUS_INFO'),
  ('CITY_BUILDING_DETAIL_MILITARY_UNIT_PRODUCE', 'CITY_BUILDING_DETAIL_MILITARY_UNIT_PRODUCE'),
  ('CITY_BUILDING_CONFIRM_PRODUCE_MILITARY_UNIT_PRODUCE_TITLE', 'CITY_BUILDING_CONFIRM_PRODUCE_MILITARY_UNIT_PRODUCE_TITLE'),
  ('CITY_BUILDING_CONFIRM_PRODUCE_MILITARY_UNIT_POOL_SOLDIER_CURRENT', 'CITY_BUILDING_CONFIRM_PRODUCE_MILITARY_UNIT_POOL_SOLDIER_CURRENT'),
  ('CITY_DIALOG_BUILDING_CONFIRM_PRODUCE_SOLDIER_DES', 'CITY_DIALOG_BUILDING_CONFIRM_PRODUCE_SOLDIER_DES'),
  ('CITY_DIALOG_BUILDING_CONFIRM_PRODUCE_SOLDIER_NO', 'CITY_DIALOG_BUILDING_CONFIRM_PRODUCE_SOLDIER_NO'),
  ('CITY_DIALOG_BUILDING_CONFIRM_PRODUCE_SOLDIER_OK', 'CITY_DIALOG_BUILDING_CONFIRM_PRODUCE_SOLDIER_OK'),
  ('CITY_ERROR_DIALOG_LIMIT_KEEP_SOLDIER_DES', 'CITY_ERROR_DIALOG_LIMIT_KEEP_SOLDIER_DES'),
  ('CITY_ERROR_DIALOG_LIMIT_KEEP_SOLDIER_OK', 'CITY_ERROR_DIALOG_LIMIT_KEEP_SOLDIER_OK'),
  ('CITY_ERROR_DIALOG_NOT_DISMIS_TRAINING_DES', 'CITY_ERROR_DIALOG_NOT_DISMIS_TRAINING_DES'),
  ('CITY_ERROR_DIALOG_NOT_DISMIS_TRAINING_OK', 'CITY_ERROR_DIALOG_NOT_DISMIS_TRAINING_OK'),
  ('CITY_BUILDING_MENU_SOLDIER_CONTENT_PRODUCE_SOLDIER_NUMBER', 'CITY_BUILDING_MENU_SOLDIER_CONTENT_PRODUCE_SOLDIER_NUMBER'),
  ('CITY_BUILDING_MENU_REMAINING_TRAINING', 'CITY_BUILDING_MENU_REMAINING_TRAINING'),
  ('CITY_BUILDING_MENU_ARMY_HOUSING_CONTENT_POOL_SOLDIER_NUMBER', 'CITY_BUILDING_MENU_ARMY_HOUSING_CONTENT_POOL_SOLDIER_NUMBER'),
  ('CITY_ERROR_SOLDIER_BULK_TRAINING_LIMIT_CAPACITY_DES', 'CITY_ERROR_SOLDIER_BULK_TRAINING_LIMIT_CAPACITY_DES'),
  ('CITY_ERROR_SOLDIER_BULK_TRAINING_LIMIT_CAPACITY_OK', 'CITY_ERROR_SOLDIER_BULK_TRAINING_LIMIT_CAPACITY_OK'),
  ('CITY_ERROR_SOLDIER_BULK_TRAINING_LIMIT_RESERVE_DES', 'CITY_ERROR_SOLDIER_BULK_TRAINING_LIMIT_RESERVE_DES'),
  ('CITY_ERROR_SOLDIER_BULK_TRAINING_LIMIT_RESERVE_OK', 'CITY_ERROR_SOLDIER_BULK_TRAINING_LIMIT_RESERVE_OK'),
  ('CITY_ERROR_SOLDIER_BULK_TRAINING_LIMIT_RESOURCE_DES', 'CITY_ERROR_SOLDIER_BULK_TRAINING_LIMIT_RESOURCE_DES'),
  ('CITY_ERROR_SOLDIER_BULK_TRAINING_LIMIT_RESOURCE_OK', 'CITY_ERROR_SOLDIER_BULK_TRAINING_LIMIT_RESOURCE_OK'),
  ('CITY_ERROR_SOLDIER_BULK_TRAINING_LIMIT_BUILD_CAPACITY_DES', 'CITY_ERROR_SOLDIER_BULK_TRAINING_LIMIT_BUILD_CAPACITY_DES'),
  ('CITY_ERROR_SOLDIER_BULK_TRAINING_LIMIT_BUILD_CAPACITY_OK', 'CITY_ERROR_SOLDIER_BULK_TRAINING_LIMIT_BUILD_CAPACITY_OK'),
  ('CITY_ERROR_SOLDIER_BULK_TRAINING_LIMIT_BUILD_NUMBER_DES', 'CITY_ERROR_SOLDIER_BULK_TRAINING_LIMIT_BUILD_NUMBER_DES'),
  ('CITY_ERROR_SOLDIER_BULK_TRAINING_LIMIT_BUILD_NUMBER_OK', 'CITY_ERROR_SOLDIER_BULK_TRAINING_LIMIT_BUILD_NUMBER_OK'),
  ('CITY_DIALOG_SOLDIER_BULK_TRAINING_CONFIRM_DES', 'CITY_DIALOG_SOLDIER_BULK_TRAINING_CONFIRM_DES'),
  ('CITY_DIALOG_SOLDIER_BULK_TRAINING_CONFIRM_NO', 'CITY_DIALOG_SOLDIER_BULK_TRAINING_CONFIRM_NO'),
  ('CITY_DIALOG_SOLDIER_BULK_TRAINING_CONFIRM_OK', 'CITY_DIALOG_SOLDIER_BULK_TRAINING_CONFIRM_OK'),
  ('CITY_DIALOG_BULK_TRAINING_START_DES', 'CITY_DIALOG_BULK_TRAINING_START_DES');
INSERT INTO dic_m (dic_key, en, ja, zht, ko) VALUES
  ('BUILDING_NAME_ARMY_HOUSE', 'Army House', '兵舎宿営地', NULL, NULL),
  ('BUILDING_DESCRIPTION_ARMY_HOUSE', 'Houses soldiers; the deck''s soldiers are trained at once from here.', '兵士を駐屯させます。ここからデッキの兵士を一括訓練できます。', NULL, NULL),
  ('CITY_LIST_MILITARY_UNIT_TITLE', 'Soldiers', '兵士一覧', NULL, NULL),
  ('CITY_LIST_POOL_SOLDIER_POOL_ONE_SOLDIER_NUMBER', 'Soldiers kept', '保有兵数', NULL, NULL),
  ('CITY_LIST_BUTTON_STATUS_INFO', 'Status', 'ステータス', NULL, NULL),
  ('CITY_BUILDING_DETAIL_MILITARY_UNIT_PRODUCE', 'Train', '訓練', NULL, NULL),
  ('CITY_BUILDING_CONFIRM_PRODUCE_MILITARY_UNIT_PRODUCE_TITLE', 'How many to train?', '訓練する数', NULL, NULL),
  ('CITY_BUILDING_CONFIRM_PRODUCE_MILITARY_UNIT_POOL_SOLDIER_CURRENT', 'Kept now', '保有数', NULL, NULL),
  ('CITY_DIALOG_BUILDING_CONFIRM_PRODUCE_SOLDIER_DES', 'Train {1} {0}?', '{0}を{1}人訓練しますか？', NULL, NULL),
  ('CITY_DIALOG_BUILDING_CONFIRM_PRODUCE_SOLDIER_NO', 'No', 'いいえ', NULL, NULL),
  ('CITY_DIALOG_BUILDING_CONFIRM_PRODUCE_SOLDIER_OK', 'Train', '訓練する', NULL, NULL),
  ('CITY_ERROR_DIALOG_LIMIT_KEEP_SOLDIER_DES', 'There is no room for more soldiers. Build or upgrade an army house.', '兵士を置く場所がありません。兵舎宿営地を建てるか強化してください。', NULL, NULL),
  ('CITY_ERROR_DIALOG_LIMIT_KEEP_SOLDIER_OK', 'OK', 'OK', NULL, NULL),
  ('CITY_ERROR_DIALOG_NOT_DISMIS_TRAINING_DES', 'Soldiers in training cannot be dismissed.', '訓練中の兵士は解雇できません。', NULL, NULL),
  ('CITY_ERROR_DIALOG_NOT_DISMIS_TRAINING_OK', 'OK', 'OK', NULL, NULL),
  ('CITY_BUILDING_MENU_SOLDIER_CONTENT_PRODUCE_SOLDIER_NUMBER', 'Trains at once', '同時訓練数', NULL, NULL),
  ('CITY_BUILDING_MENU_REMAINING_TRAINING', 'In training', '訓練中', NULL, NULL),
  ('CITY_BUILDING_MENU_ARMY_HOUSING_CONTENT_POOL_SOLDIER_NUMBER', 'Soldiers housed', '駐屯数', NULL, NULL),
  ('CITY_ERROR_SOLDIER_BULK_TRAINING_LIMIT_CAPACITY_DES', 'There is no room for the deck''s soldiers.', 'デッキの兵士を置く場所がありません。', NULL, NULL),
  ('CITY_ERROR_SOLDIER_BULK_TRAINING_LIMIT_CAPACITY_OK', 'OK', 'OK', NULL, NULL),
  ('CITY_ERROR_SOLDIER_BULK_TRAINING_LIMIT_RESERVE_DES', 'No building can train the deck''s soldiers.', 'デッキの兵士を訓練できる建物がありません。', NULL, NULL),
  ('CITY_ERROR_SOLDIER_BULK_TRAINING_LIMIT_RESERVE_OK', 'OK', 'OK', NULL, NULL),
  ('CITY_ERROR_SOLDIER_BULK_TRAINING_LIMIT_RESOURCE_DES', 'The storage cannot hold what the training costs.', '訓練費用が貯蔵量を超えています。', NULL, NULL),
  ('CITY_ERROR_SOLDIER_BULK_TRAINING_LIMIT_RESOURCE_OK', 'OK', 'OK', NULL, NULL),
  ('CITY_ERROR_SOLDIER_BULK_TRAINING_LIMIT_BUILD_CAPACITY_DES', 'The buildings cannot train that many at once.', '建物で同時に訓練できる数を超えています。', NULL, NULL),
  ('CITY_ERROR_SOLDIER_BULK_TRAINING_LIMIT_BUILD_CAPACITY_OK', 'OK', 'OK', NULL, NULL),
  ('CITY_ERROR_SOLDIER_BULK_TRAINING_LIMIT_BUILD_NUMBER_DES', 'The buildings are training other soldiers.', '建物が他の兵士を訓練中です。', NULL, NULL),
  ('CITY_ERROR_SOLDIER_BULK_TRAINING_LIMIT_BUILD_NUMBER_OK', 'OK', 'OK', NULL, NULL),
  ('CITY_DIALOG_SOLDIER_BULK_TRAINING_CONFIRM_DES', 'Train the deck''s soldiers?', 'デッキの兵士を一括訓練しますか？', NULL, NULL),
  ('CITY_DIALOG_SOLDIER_BULK_TRAINING_CONFIRM_NO', 'No', 'いいえ', NULL, NULL),
  ('CITY_DIALOG_SOLDIER_BULK_TRAINING_CONFIRM_OK', 'Train', '訓練する', NULL, NULL),
  ('CITY_DIALOG_BULK_TRAINING_START_DES', 'Training started.', '訓練を開始しました。', NULL, NULL);
-- The words of the menu's profile, ID search, Facebook friends, shop and secret box screens, the
-- review and share prompts, and of the rows above.
INSERT INTO ui_dic_mapping_m (ui_key, dic_key) VALUES
  ('PROFILE_MAIN_TITLE', 'PROFILE_MAIN_TITLE'),
  ('PROFILE_AGE', 'PROFILE_AGE'),
  ('PROFILE_TITLE_SELECT_MAIN_TITLE', 'PROFILE_TITLE_SELECT_MAIN_TITLE'),
  ('PROFILE_AVATAR_MAIN_TITLE', 'PROFILE_AVATAR_MAIN_TITLE'),
  ('TITLE_ERROR_LIST_BLANK', 'TITLE_ERROR_LIST_BLANK'),
  ('INPUT_DIALOG_SHORTAGE_DES', 'INPUT_DIALOG_SHORTAGE_DES'),
  ('INPUT_DIALOG_SHORTAGE_OK', 'INPUT_DIALOG_SHORTAGE_OK'),
  ('INPUT_DIALOG_NGWORD_DES', 'INPUT_DIALOG_NGWORD_DES'),
  ('INPUT_DIALOG_NGWORD_OK', 'INPUT_DIALOG_NGWORD_OK'),
  ('INPUT_DIALOG_ERROR_OVER_NUMBER_OF_CHARACTERS', 'INPUT_DIALOG_ERROR_OVER_NUMBER_OF_CHARACTERS'),
  ('INPUT_DIALOG_ERROR_OVER_NUMBER_OF_CHARACTERS_OK', 'INPUT_DIALOG_ERROR_OVER_NUMBER_OF_CHARACTERS_OK'),
  ('PROFILE_DIALOG_PLAYER_NAME_CHANGE_CONFIRM_DES', 'PROFILE_DIALOG_PLAYER_NAME_CHANGE_CONFIRM_DES'),
  ('PROFILE_DIALOG_PLAYER_NAME_CHANGE_CONFIRM_NO', 'PROFILE_DIALOG_PLAYER_NAME_CHANGE_CONFIRM_NO'),
  ('PROFILE_DIALOG_PLAYER_NAME_CHANGE_CONFIRM_YES', 'PROFILE_DIALOG_PLAYER_NAME_CHANGE_CONFIRM_YES'),
  ('PROFILE_DIALOG_PLAYER_NAME_CHANGE_COMPLETE_DES', 'PROFILE_DIALOG_PLAYER_NAME_CHANGE_COMPLETE_DES'),
  ('PROFILE_DIALOG_PLAYER_NAME_CHANGE_ERROR_DES', 'PROFILE_DIALOG_PLAYER_NAME_CHANGE_ERROR_DES'),
  ('PROFILE_DIALOG_PLAYER_NAME_CHANGE_ERROR_OK', 'PROFILE_DIALOG_PLAYER_NAME_CHANGE_ERROR_OK'),
  ('PLAYER_SEARCH_MAIN_TITLE', 'PLAYER_SEARCH_MAIN_TITLE'),
  ('PLAYER_SEARCH_ERROR_DIALOG_NO_ID_DES', 'PLAYER_SEARCH_ERROR_DIALOG_NO_ID_DES'),
  ('PLAYER_SEARCH_ERROR_DIALOG_NO_ID_DES_OK', 'PLAYER_SEARCH_ERROR_DIALOG_NO_ID_DES_OK'),
  ('PLAYER_SEARCH_ID_COPY_COMPLETION', 'PLAYER_SEARCH_ID_COPY_COMPLETION'),
  ('FRIEND_FACEBOOK_LIST_TITLE', 'FRIEND_FACEBOOK_LIST_TITLE'),
  ('FRIEND_FACEBOOK_LIST_NO_LOGIN_DES', 'FRIEND_FACEBOOK_LIST_NO_LOGIN_DES'),
  ('REVIEW_DIALOG_NOTIFICATION_DES', 'REVIEW_DIALOG_NOTIFICATION_DES'),
  ('REVIEW_DIALOG_NOTIFICATION_DES_NO', 'REVIEW_DIALOG_NOTIFICATION_DES_NO'),
  ('REVIEW_DIALOG_NOTIFICATION_DES_OK', 'REVIEW_DIALOG_NOTIFICATION_DES_OK'),
  ('REVIEW_DIALOG_INQUIRY_DES', 'REVIEW_DIALOG_INQUIRY_DES'),
  ('REVIEW_DIALOG_INQUIRY_DES_NO', 'REVIEW_DIALOG_INQUIRY_DES_NO'),
  ('REVIEW_DIALOG_INQUIRY_DES_OK', 'REVIEW_DIALOG_INQUIRY_DES_OK'),
  ('WORD_SNS_RECOMMEND_FIRST_LOGIN', 'WORD_SNS_RECOMMEND_FIRST_LOGIN'),
  ('WORD_SNS_SHARE_CAMPAIGN', 'WORD_SNS_SHARE_CAMPAIGN'),
  ('WORD_SNS_SHARE_BATTLE_DIVISON_UP', 'WORD_SNS_SHARE_BATTLE_DIVISON_UP'),
  ('WORD_SNS_SHARE_AGE_MAX', 'WORD_SNS_SHARE_AGE_MAX'),
  ('WORD_SNS_SHARE_GACHA_HIGH_RARITY', 'WORD_SNS_SHARE_GACHA_HIGH_RARITY'),
  ('SHOP_MAIN_TITLE', 'SHOP_MAIN_TITLE'),
  ('UI_SHOP_SUB_SALE', 'UI_SHOP_SUB_SALE'),
  ('SHOP_ERROR_GEM_LIST_BLANK', 'SHOP_ERROR_GEM_LIST_BLANK'),
  ('SHOP_ERROR_ITEM_LIST_BLANK', 'SHOP_ERROR_ITEM_LIST_BLANK'),
  ('SHOP_BUY_BTN', 'SHOP_BUY_BTN'),
  ('SHOP_EXCHANGE', 'SHOP_EXCHANGE'),
  ('SHOP_ITEM_DETAIL', 'SHOP_ITEM_DETAIL'),
  ('SHOP_PURCHASED', 'SHOP_PURCHASED'),
  ('SHOP_ICON_PACK', 'SHOP_ICON_PACK'),
  ('SHOP_ICON_SALE', 'SHOP_ICON_SALE'),
  ('SHOP_ICON_STARTER', 'SHOP_ICON_STARTER'),
  ('SHOP_DES_POSSESION_LIMIT', 'SHOP_DES_POSSESION_LIMIT'),
  ('SHOP_BUY_START_TIME', 'SHOP_BUY_START_TIME'),
  ('SHOP_DIALOG_BUY_CONFIRM_OK', 'SHOP_DIALOG_BUY_CONFIRM_OK'),
  ('SHOP_DIALOG_BUY_CONFIRM_CANCEL', 'SHOP_DIALOG_BUY_CONFIRM_CANCEL'),
  ('SHOP_DIALOG_BUY_CONFIRM_COST_GEM', 'SHOP_DIALOG_BUY_CONFIRM_COST_GEM'),
  ('SHOP_DIALOG_BUY_CONFIRM_CURRENT_GEM', 'SHOP_DIALOG_BUY_CONFIRM_CURRENT_GEM'),
  ('SHOP_DIALOG_EXCHANGE_POINT_CONFIRM_EXCHANGE', 'SHOP_DIALOG_EXCHANGE_POINT_CONFIRM_EXCHANGE'),
  ('SHOP_DIALOG_EXCHANGE_POINT_CONFIRM_CANCEL', 'SHOP_DIALOG_EXCHANGE_POINT_CONFIRM_CANCEL'),
  ('SHOP_DIALOG_EXCHANGE_POINT_CONFIRM_COST_POINT', 'SHOP_DIALOG_EXCHANGE_POINT_CONFIRM_COST_POINT'),
  ('SHOP_DIALOG_EXCHANGE_POINT_CONFIRM_CURRENT_POINT', 'SHOP_DIALOG_EXCHANGE_POINT_CONFIRM_CURRENT_POINT'),
  ('SHOP_ERROR_DIALOG_CANT_BUY', 'SHOP_ERROR_DIALOG_CANT_BUY'),
  ('SHOP_ERROR_DIALOG_CANT_BUY_OK', 'SHOP_ERROR_DIALOG_CANT_BUY_OK'),
  ('SHOP_ERROR_DIALOG_CANT_BUY_FAILURE', 'SHOP_ERROR_DIALOG_CANT_BUY_FAILURE'),
  ('SHOP_ERROR_DIALOG_CANT_BUY_FAILURE_OK', 'SHOP_ERROR_DIALOG_CANT_BUY_FAILURE_OK'),
  ('SHOP_ERROR_DIALOG_CANT_BUY_MAINTENANCE', 'SHOP_ERROR_DIALOG_CANT_BUY_MAINTENANCE'),
  ('SHOP_ERROR_DIALOG_CANT_BUY_MAINTENANCE_OK', 'SHOP_ERROR_DIALOG_CANT_BUY_MAINTENANCE_OK'),
  ('SHOP_ERROR_DIALOG_COMMON_CANT_BUY_DES', 'SHOP_ERROR_DIALOG_COMMON_CANT_BUY_DES'),
  ('SHOP_ERROR_DIALOG_COMMON_CANT_BUY_OK', 'SHOP_ERROR_DIALOG_COMMON_CANT_BUY_OK'),
  ('SHOP_ERROR_DIALOG_CANT_BUY_PERIOD_DES', 'SHOP_ERROR_DIALOG_CANT_BUY_PERIOD_DES'),
  ('SHOP_ERROR_DIALOG_CANT_BUY_PERIOD_DES_OK', 'SHOP_ERROR_DIALOG_CANT_BUY_PERIOD_DES_OK'),
  ('SHOP_ERROR_DIALOG_EVENT_ENDED_RELOAD_DES', 'SHOP_ERROR_DIALOG_EVENT_ENDED_RELOAD_DES'),
  ('SHOP_ERROR_DIALOG_EVENT_ENDED_RELOAD_OK', 'SHOP_ERROR_DIALOG_EVENT_ENDED_RELOAD_OK'),
  ('SHOP_ERROR_BLANK_SHOP_LOG', 'SHOP_ERROR_BLANK_SHOP_LOG'),
  ('SHOP_ERROR_BLANK_BUY_GEM_LOG', 'SHOP_ERROR_BLANK_BUY_GEM_LOG'),
  ('SHOP_ERROR_BLANK_USE_GEM_LOG', 'SHOP_ERROR_BLANK_USE_GEM_LOG'),
  ('SHOP_LOG_GEM', 'SHOP_LOG_GEM'),
  ('SHOP_LOG_FREE', 'SHOP_LOG_FREE'),
  ('SHOP_LOG_PAID', 'SHOP_LOG_PAID'),
  ('SHOP_LOG_HELD', 'SHOP_LOG_HELD'),
  ('SHOP_LOG_RECEIVED', 'SHOP_LOG_RECEIVED'),
  ('SHOP_LOG_REMOVED', 'SHOP_LOG_REMOVED'),
  ('SHOP_LOG_USE', 'SHOP_LOG_USE'),
  ('BUY_HISTORY_SHOP_HISTORY_TITLE', 'BUY_HISTORY_SHOP_HISTORY_TITLE'),
  ('BUY_HISTORY_GEM_HISTORY_TITLE', 'BUY_HISTORY_GEM_HISTORY_TITLE'),
  ('BUY_HISTORY_POSSES_GEM', 'BUY_HISTORY_POSSES_GEM'),
  ('BUY_HISTORY_FREE_GEM_AMOUNT', 'BUY_HISTORY_FREE_GEM_AMOUNT'),
  ('BUY_HISTORY_DES_GEM_SPEND', 'BUY_HISTORY_DES_GEM_SPEND'),
  ('BUY_HISTORY_PURCHASED_GEM_LIST_BLANK', 'BUY_HISTORY_PURCHASED_GEM_LIST_BLANK'),
  ('COMMON_DIALOG_CONFIRM_LIGHT_BUY_GEM_DES', 'COMMON_DIALOG_CONFIRM_LIGHT_BUY_GEM_DES'),
  ('COMMON_DIALOG_CONFIRM_LIGHT_BUY_GEM_NO', 'COMMON_DIALOG_CONFIRM_LIGHT_BUY_GEM_NO'),
  ('COMMON_DIALOG_CONFIRM_LIGHT_BUY_GEM_OK', 'COMMON_DIALOG_CONFIRM_LIGHT_BUY_GEM_OK'),
  ('GACHA_LIST_PREMIUM_GACHA', 'GACHA_LIST_PREMIUM_GACHA'),
  ('GACHA_LIST_NOMAL_GACHA', 'GACHA_LIST_NOMAL_GACHA'),
  ('GACHA_LIST_SPECIAL_GACHA', 'GACHA_LIST_SPECIAL_GACHA'),
  ('GACHA_LIST_GEM_NUMBER', 'GACHA_LIST_GEM_NUMBER'),
  ('GACHA_LIST_GACHA_POINT_NUMBER', 'GACHA_LIST_GACHA_POINT_NUMBER'),
  ('GACHA_LIST_TICKET_NUMBER', 'GACHA_LIST_TICKET_NUMBER'),
  ('GACHA_LIST_DIALOG_GEM_NUMBER', 'GACHA_LIST_DIALOG_GEM_NUMBER'),
  ('GACHA_LIST_DIALOG_TICKET_NUMBER', 'GACHA_LIST_DIALOG_TICKET_NUMBER'),
  ('GACHA_LIST_DIALOG_SELECT_GEM', 'GACHA_LIST_DIALOG_SELECT_GEM'),
  ('GACHA_LIST_SELECT_TICKET_NOTHING', 'GACHA_LIST_SELECT_TICKET_NOTHING'),
  ('GACHA_LIST_SELECT_TICKET_USEUP', 'GACHA_LIST_SELECT_TICKET_USEUP'),
  ('GACHA_LIST_PICKUP_RATE', 'GACHA_LIST_PICKUP_RATE'),
  ('UI_GACHA_LIST_SPECIAL_GACHA_START_END', 'UI_GACHA_LIST_SPECIAL_GACHA_START_END'),
  ('GACHA_ERROR_SHORTAGE_SOCIAL_POINT_DES', 'GACHA_ERROR_SHORTAGE_SOCIAL_POINT_DES'),
  ('GACHA_ERROR_SHORTAGE_SOCIAL_POINT_OK', 'GACHA_ERROR_SHORTAGE_SOCIAL_POINT_OK'),
  ('GACHA_ERROR_CONTINUE_GACHA_SHORTAGE_TICKET_OK', 'GACHA_ERROR_CONTINUE_GACHA_SHORTAGE_TICKET_OK'),
  ('GACHA_ERROR_DIALOG_SALE_EVENT_END_DES', 'GACHA_ERROR_DIALOG_SALE_EVENT_END_DES'),
  ('GACHA_ERROR_DIALOG_SALE_EVENT_END_OK', 'GACHA_ERROR_DIALOG_SALE_EVENT_END_OK'),
  ('GACHA_ERROR_DIALOG_SALE_EVENT_END_RELOAD_DES', 'GACHA_ERROR_DIALOG_SALE_EVENT_END_RELOAD_DES'),
  ('GACHA_ERROR_DIALOG_SALE_EVENT_END_RELOAD_OK', 'GACHA_ERROR_DIALOG_SALE_EVENT_END_RELOAD_OK'),
  ('GACHA_BONUS_ITEM_TEXT', 'GACHA_BONUS_ITEM_TEXT'),
  ('TRANSCENDENCE_DES', 'TRANSCENDENCE_DES');
INSERT INTO dic_m (dic_key, en, ja, zht, ko) VALUES
  ('PROFILE_MAIN_TITLE', 'Profile', 'プロフィール', NULL, NULL),
  ('PROFILE_AGE', 'Age', '時代', NULL, NULL),
  ('PROFILE_TITLE_SELECT_MAIN_TITLE', 'Titles', '称号選択', NULL, NULL),
  ('PROFILE_AVATAR_MAIN_TITLE', 'Avatar', 'アバター選択', NULL, NULL),
  ('TITLE_ERROR_LIST_BLANK', 'You have no titles yet.', '称号がありません。', NULL, NULL),
  ('INPUT_DIALOG_SHORTAGE_DES', 'Please enter a name.', '名前を入力してください。', NULL, NULL),
  ('INPUT_DIALOG_SHORTAGE_OK', 'OK', 'OK', NULL, NULL),
  ('INPUT_DIALOG_NGWORD_DES', '"{0}" cannot be used.', '「{0}」は使用できません。', NULL, NULL),
  ('INPUT_DIALOG_NGWORD_OK', 'OK', 'OK', NULL, NULL),
  ('INPUT_DIALOG_ERROR_OVER_NUMBER_OF_CHARACTERS', 'The name is too long; it was shortened.', '文字数が多すぎるため短くしました。', NULL, NULL),
  ('INPUT_DIALOG_ERROR_OVER_NUMBER_OF_CHARACTERS_OK', 'OK', 'OK', NULL, NULL),
  ('PROFILE_DIALOG_PLAYER_NAME_CHANGE_CONFIRM_DES', 'Change your name to {0}?', '名前を{0}に変更しますか？', NULL, NULL),
  ('PROFILE_DIALOG_PLAYER_NAME_CHANGE_CONFIRM_NO', 'Cancel', 'キャンセル', NULL, NULL),
  ('PROFILE_DIALOG_PLAYER_NAME_CHANGE_CONFIRM_YES', 'Change', '変更する', NULL, NULL),
  ('PROFILE_DIALOG_PLAYER_NAME_CHANGE_COMPLETE_DES', 'Your name is now {0}.', '名前を{0}に変更しました。', NULL, NULL),
  ('PROFILE_DIALOG_PLAYER_NAME_CHANGE_ERROR_DES', 'You can change your name again in {0}.', '名前はあと{0}で変更できます。', NULL, NULL),
  ('PROFILE_DIALOG_PLAYER_NAME_CHANGE_ERROR_OK', 'OK', 'OK', NULL, NULL),
  ('PLAYER_SEARCH_MAIN_TITLE', 'Player Search', 'ID検索', NULL, NULL),
  ('PLAYER_SEARCH_ERROR_DIALOG_NO_ID_DES', 'No player has this ID.', 'このIDのプレイヤーはいません。', NULL, NULL),
  ('PLAYER_SEARCH_ERROR_DIALOG_NO_ID_DES_OK', 'OK', 'OK', NULL, NULL),
  ('PLAYER_SEARCH_ID_COPY_COMPLETION', 'Your ID was copied.', 'IDをコピーしました。', NULL, NULL),
  ('FRIEND_FACEBOOK_LIST_TITLE', 'Facebook Friends', 'Facebookフレンド', NULL, NULL),
  ('FRIEND_FACEBOOK_LIST_NO_LOGIN_DES', 'Log in to Facebook to see your friends.', 'Facebookにログインするとフレンドが表示されます。', NULL, NULL),
  ('REVIEW_DIALOG_NOTIFICATION_DES', 'Enjoying the game? Please write a review.', 'ゲームを楽しんでいますか？レビューをお願いします。', NULL, NULL),
  ('REVIEW_DIALOG_NOTIFICATION_DES_NO', 'Not now', 'あとで', NULL, NULL),
  ('REVIEW_DIALOG_NOTIFICATION_DES_OK', 'Review', 'レビューする', NULL, NULL),
  ('REVIEW_DIALOG_INQUIRY_DES', 'Would you tell us what to improve?', 'ご意見をお聞かせいただけますか？', NULL, NULL),
  ('REVIEW_DIALOG_INQUIRY_DES_NO', 'No', 'いいえ', NULL, NULL),
  ('REVIEW_DIALOG_INQUIRY_DES_OK', 'Send', '送る', NULL, NULL),
  ('WORD_SNS_RECOMMEND_FIRST_LOGIN', '{0} started building the {1} empire!', '{0}が{1}の帝国を築き始めました！', NULL, NULL),
  ('WORD_SNS_SHARE_CAMPAIGN', '{0} cleared {1}!', '{0}が{1}をクリアしました！', NULL, NULL),
  ('WORD_SNS_SHARE_BATTLE_DIVISON_UP', '{0} was promoted to division {1}!', '{0}がディビジョン{1}に昇格しました！', NULL, NULL),
  ('WORD_SNS_SHARE_AGE_MAX', '{0} brought the {1} to their last age!', '{0}が{1}を最後の時代に導きました！', NULL, NULL),
  ('WORD_SNS_SHARE_GACHA_HIGH_RARITY', '{0} was joined by {1}!', '{0}のもとに{1}が仲間入りしました！', NULL, NULL),
  ('SHOP_MAIN_TITLE', 'Shop', 'ショップ', NULL, NULL),
  ('UI_SHOP_SUB_SALE', 'Sale', 'セール', NULL, NULL),
  ('SHOP_ERROR_GEM_LIST_BLANK', 'No gems are on sale.', '販売中のジェムはありません。', NULL, NULL),
  ('SHOP_ERROR_ITEM_LIST_BLANK', 'Nothing is on sale.', '販売中の商品はありません。', NULL, NULL),
  ('SHOP_BUY_BTN', 'Buy', '購入', NULL, NULL),
  ('SHOP_EXCHANGE', 'Exchange', '交換', NULL, NULL),
  ('SHOP_ITEM_DETAIL', 'Details', '詳細', NULL, NULL),
  ('SHOP_PURCHASED', 'Bought', '購入済み', NULL, NULL),
  ('SHOP_ICON_PACK', 'Pack', 'パック', NULL, NULL),
  ('SHOP_ICON_SALE', 'Sale', 'セール', NULL, NULL),
  ('SHOP_ICON_STARTER', 'Starter', 'スターター', NULL, NULL),
  ('SHOP_DES_POSSESION_LIMIT', 'Left: {0}', '残り{0}回', NULL, NULL),
  ('SHOP_BUY_START_TIME', 'On sale from {0}', '{0}から販売', NULL, NULL),
  ('SHOP_DIALOG_BUY_CONFIRM_OK', 'Buy', '購入する', NULL, NULL),
  ('SHOP_DIALOG_BUY_CONFIRM_CANCEL', 'Cancel', 'キャンセル', NULL, NULL),
  ('SHOP_DIALOG_BUY_CONFIRM_COST_GEM', 'Price', '価格', NULL, NULL),
  ('SHOP_DIALOG_BUY_CONFIRM_CURRENT_GEM', 'Gems held', '所持ジェム', NULL, NULL),
  ('SHOP_DIALOG_EXCHANGE_POINT_CONFIRM_EXCHANGE', 'Exchange', '交換する', NULL, NULL),
  ('SHOP_DIALOG_EXCHANGE_POINT_CONFIRM_CANCEL', 'Cancel', 'キャンセル', NULL, NULL),
  ('SHOP_DIALOG_EXCHANGE_POINT_CONFIRM_COST_POINT', 'Points', '必要ポイント', NULL, NULL),
  ('SHOP_DIALOG_EXCHANGE_POINT_CONFIRM_CURRENT_POINT', 'Points held', '所持ポイント', NULL, NULL),
  ('SHOP_ERROR_DIALOG_CANT_BUY', 'The store cannot be reached.', 'ストアに接続できません。', NULL, NULL),
  ('SHOP_ERROR_DIALOG_CANT_BUY_OK', 'OK', 'OK', NULL, NULL),
  ('SHOP_ERROR_DIALOG_CANT_BUY_FAILURE', 'A purchase is still in progress.', '購入処理中です。', NULL, NULL),
  ('SHOP_ERROR_DIALOG_CANT_BUY_FAILURE_OK', 'OK', 'OK', NULL, NULL),
  ('SHOP_ERROR_DIALOG_CANT_BUY_MAINTENANCE', 'The store is under maintenance.', 'ストアはメンテナンス中です。', NULL, NULL),
  ('SHOP_ERROR_DIALOG_CANT_BUY_MAINTENANCE_OK', 'OK', 'OK', NULL, NULL),
  ('SHOP_ERROR_DIALOG_COMMON_CANT_BUY_DES', 'This cannot be bought now.', '現在購入できません。', NULL, NULL),
  ('SHOP_ERROR_DIALOG_COMMON_CANT_BUY_OK', 'OK', 'OK', NULL, NULL),
  ('SHOP_ERROR_DIALOG_CANT_BUY_PERIOD_DES', 'This is no longer on sale.', '販売期間が終了しました。', NULL, NULL),
  ('SHOP_ERROR_DIALOG_CANT_BUY_PERIOD_DES_OK', 'OK', 'OK', NULL, NULL),
  ('SHOP_ERROR_DIALOG_EVENT_ENDED_RELOAD_DES', 'A sale has ended. The shop will reload.', 'セールが終了しました。ショップを更新します。', NULL, NULL),
  ('SHOP_ERROR_DIALOG_EVENT_ENDED_RELOAD_OK', 'OK', 'OK', NULL, NULL),
  ('SHOP_ERROR_BLANK_SHOP_LOG', 'You have bought nothing yet.', '購入履歴はありません。', NULL, NULL),
  ('SHOP_ERROR_BLANK_BUY_GEM_LOG', 'You have bought no gems yet.', 'ジェムの購入履歴はありません。', NULL, NULL),
  ('SHOP_ERROR_BLANK_USE_GEM_LOG', 'You have used no gems yet.', 'ジェムの使用履歴はありません。', NULL, NULL),
  ('SHOP_LOG_GEM', 'Gems', 'ジェム', NULL, NULL),
  ('SHOP_LOG_FREE', 'Free', '無償', NULL, NULL),
  ('SHOP_LOG_PAID', 'Paid', '有償', NULL, NULL),
  ('SHOP_LOG_HELD', 'Held', '所持', NULL, NULL),
  ('SHOP_LOG_RECEIVED', 'Received', '受取', NULL, NULL),
  ('SHOP_LOG_REMOVED', 'Expired', '失効', NULL, NULL),
  ('SHOP_LOG_USE', 'Used', '使用', NULL, NULL),
  ('BUY_HISTORY_SHOP_HISTORY_TITLE', 'Purchase History', '購入履歴', NULL, NULL),
  ('BUY_HISTORY_GEM_HISTORY_TITLE', 'Gem History', 'ジェム履歴', NULL, NULL),
  ('BUY_HISTORY_POSSES_GEM', 'Gems held', '所持ジェム', NULL, NULL),
  ('BUY_HISTORY_FREE_GEM_AMOUNT', 'Free gems', '無償ジェム', NULL, NULL),
  ('BUY_HISTORY_DES_GEM_SPEND', 'Gems used', '使用ジェム', NULL, NULL),
  ('BUY_HISTORY_PURCHASED_GEM_LIST_BLANK', 'You have bought no gems yet.', 'ジェムの購入履歴はありません。', NULL, NULL),
  ('COMMON_DIALOG_CONFIRM_LIGHT_BUY_GEM_DES', 'You need {0} more gems. Buy gems?', 'ジェムが{0}個足りません。購入しますか？', NULL, NULL),
  ('COMMON_DIALOG_CONFIRM_LIGHT_BUY_GEM_NO', 'Cancel', 'キャンセル', NULL, NULL),
  ('COMMON_DIALOG_CONFIRM_LIGHT_BUY_GEM_OK', 'Buy', '購入する', NULL, NULL),
  ('GACHA_LIST_PREMIUM_GACHA', 'Premium Box', 'プレミアムボックス', NULL, NULL),
  ('GACHA_LIST_NOMAL_GACHA', 'Friendship Box', 'フレンドボックス', NULL, NULL),
  ('GACHA_LIST_SPECIAL_GACHA', 'Event Box', 'イベントボックス', NULL, NULL),
  ('GACHA_LIST_GEM_NUMBER', 'Gems held', '所持ジェム', NULL, NULL),
  ('GACHA_LIST_GACHA_POINT_NUMBER', 'Friend points held', '所持フレンドポイント', NULL, NULL),
  ('GACHA_LIST_TICKET_NUMBER', 'Tickets held', '所持チケット', NULL, NULL),
  ('GACHA_LIST_DIALOG_GEM_NUMBER', '{0} gems', '{0}ジェム', NULL, NULL),
  ('GACHA_LIST_DIALOG_TICKET_NUMBER', '{0} ({1} held)', '{0}（所持{1}枚）', NULL, NULL),
  ('GACHA_LIST_DIALOG_SELECT_GEM', 'Draw the {1} for {0} gems.', '{0}ジェムで{1}を回します。', NULL, NULL),
  ('GACHA_LIST_SELECT_TICKET_NOTHING', 'You have no tickets.', 'チケットがありません。', NULL, NULL),
  ('GACHA_LIST_SELECT_TICKET_USEUP', 'You have used up your tickets.', 'チケットを使い切りました。', NULL, NULL),
  ('GACHA_LIST_PICKUP_RATE', '{0} times the chance', '出現率{0}倍', NULL, NULL),
  ('UI_GACHA_LIST_SPECIAL_GACHA_START_END', '{0} - {1}', '{0}～{1}', NULL, NULL),
  ('GACHA_ERROR_SHORTAGE_SOCIAL_POINT_DES', 'You do not have enough friend points.', 'フレンドポイントが足りません。', NULL, NULL),
  ('GACHA_ERROR_SHORTAGE_SOCIAL_POINT_OK', 'OK', 'OK', NULL, NULL),
  ('GACHA_ERROR_CONTINUE_GACHA_SHORTAGE_TICKET_OK', 'OK', 'OK', NULL, NULL),
  ('GACHA_ERROR_DIALOG_SALE_EVENT_END_DES', 'This box is no longer available.', 'このボックスは終了しました。', NULL, NULL),
  ('GACHA_ERROR_DIALOG_SALE_EVENT_END_OK', 'OK', 'OK', NULL, NULL),
  ('GACHA_ERROR_DIALOG_SALE_EVENT_END_RELOAD_DES', 'A box has ended. The list will reload.', 'ボックスが終了しました。更新します。', NULL, NULL),
  ('GACHA_ERROR_DIALOG_SALE_EVENT_END_RELOAD_OK', 'OK', 'OK', NULL, NULL),
  ('GACHA_BONUS_ITEM_TEXT', 'You got a bonus item!', 'ボーナスアイテムを獲得しました！', NULL, NULL),
  ('TRANSCENDENCE_DES', 'The hero broke its limit: its level cap rose.', '限界突破しました。レベル上限が上がりました。', NULL, NULL),
  ('TITLE_NAME_100', 'Miller', '粉屋', NULL, NULL),
  ('TITLE_DESCRIPTION_100', 'Raised a mill to level 2.', '製粉所をレベル2にした者。', NULL, NULL),
  ('TITLE_NAME_101', 'Keeper', '蔵番', NULL, NULL),
  ('TITLE_DESCRIPTION_101', 'Built a storehouse.', '倉庫を建てた者。', NULL, NULL),
  ('OBJECTIVE_NAME_100', 'A Better Mill', '製粉所の強化', NULL, NULL),
  ('OBJECTIVE_DESCRIPTION_100', 'Raise a mill to level 2.', '製粉所をレベル2にしよう。', NULL, NULL),
  ('OBJECTIVE_NAME_101', 'A Storehouse', '倉庫', NULL, NULL),
  ('OBJECTIVE_DESCRIPTION_101', 'Build a storehouse.', '倉庫を建てよう。', NULL, NULL),
  ('ITEM_NAME_1000', 'Gold Ticket', 'ゴールドチケット', NULL, NULL),
  ('ITEM_DESCRIPTION_1000', 'Draws a common hero from the Premium Box.', 'プレミアムボックスで通常の武将を1回引けます。', NULL, NULL),
  ('SHOP_NAME_101', 'Food', '食料', NULL, NULL),
  ('SHOP_DESCRIPTION_101', 'A tenth of your storage in food.', '貯蔵量の1割の食料です。', NULL, NULL),
  ('SHOP_NAME_102', 'Wood', '木材', NULL, NULL),
  ('SHOP_DESCRIPTION_102', 'A tenth of your storage in wood.', '貯蔵量の1割の木材です。', NULL, NULL),
  ('SHOP_NAME_103', 'Starter Pack', 'スターターパック', NULL, NULL),
  ('SHOP_DESCRIPTION_103', 'A Gold Ticket and 300 stone, once.', 'ゴールドチケットと石材300。1回限り。', NULL, NULL),
  ('SHOP_GEM_NAME_100', '100 Gems', 'ジェム100個', NULL, NULL),
  ('SHOP_GEM_NAME_550', '550 Gems', 'ジェム550個', NULL, NULL),
  ('HERO_NAME_100', 'Joan', 'ジャンヌ', NULL, NULL),
  ('HERO_NAME_101', 'Edward', 'エドワード', NULL, NULL),
  ('SECRET_BOX_NAME_100', 'Premium Box', 'プレミアムボックス', NULL, NULL),
  ('SECRET_BOX_DESCRIPTION_100', 'A super rare hero for 10 gems.', '10ジェムで超レア武将。', NULL, NULL),
  ('SECRET_BOX_NAME_101', 'Friendship Box', 'フレンドボックス', NULL, NULL),
  ('SECRET_BOX_DESCRIPTION_101', 'A hero for 100 friend points.', '100フレンドポイントで武将。', NULL, NULL);

-- The words of the soldier lists, the soldier detail and the weapon list.
INSERT INTO ui_dic_mapping_m (ui_key, dic_key) VALUES
  ('CITY_DIALOG_BUILDING_CONFIRM_CANCEL_PRODUCE_SOLDIER_DES', 'CITY_DIALOG_BUILDING_CONFIRM_CANCEL_PRODUCE_SOLDIER_DES'),
  ('CITY_DIALOG_BUILDING_CONFIRM_CANCEL_PRODUCE_SOLDIER_NO', 'CITY_DIALOG_BUILDING_CONFIRM_CANCEL_PRODUCE_SOLDIER_NO'),
  ('CITY_DIALOG_BUILDING_CONFIRM_CANCEL_PRODUCE_SOLDIER_OK', 'CITY_DIALOG_BUILDING_CONFIRM_CANCEL_PRODUCE_SOLDIER_OK'),
  ('CITY_DIALOG_BUILDING_CONFIRM_CANCEL_PRODUCE_SOLDIER_RESOURCE_DES', 'CITY_DIALOG_BUILDING_CONFIRM_CANCEL_PRODUCE_SOLDIER_RESOURCE_DES'),
  ('CITY_DIALOG_BUILDING_CONFIRM_CANCEL_PRODUCE_SOLDIER_RESOURCE_NO', 'CITY_DIALOG_BUILDING_CONFIRM_CANCEL_PRODUCE_SOLDIER_RESOURCE_NO'),
  ('CITY_DIALOG_BUILDING_CONFIRM_CANCEL_PRODUCE_SOLDIER_RESOURCE_OK', 'CITY_DIALOG_BUILDING_CONFIRM_CANCEL_PRODUCE_SOLDIER_RESOURCE_OK'),
  ('CITY_DIALOG_BUILDING_FINISH_CANCEL_PRODUCE_SOLDIER_DES', 'CITY_DIALOG_BUILDING_FINISH_CANCEL_PRODUCE_SOLDIER_DES'),
  ('SOLDIER_DETAIL_MAIN_TITLE', 'SOLDIER_DETAIL_MAIN_TITLE'),
  ('CITY_BUILDING_CONFIRM_WEAPON_TITLE', 'CITY_BUILDING_CONFIRM_WEAPON_TITLE'),
  ('CITY_LIST_ARMS_NOT_PRODUCE', 'CITY_LIST_ARMS_NOT_PRODUCE'),
  ('CITY_ERROR_WEAPON_LIST_BLANK', 'CITY_ERROR_WEAPON_LIST_BLANK'),
  ('CITY_BUILDING_CONFIRM_TRAINING_POSSIBLE_MILITARY_UNIT_TITLE', 'CITY_BUILDING_CONFIRM_TRAINING_POSSIBLE_MILITARY_UNIT_TITLE'),
  ('CITY_ERROR_SOLDIER_LIST_BLANK', 'CITY_ERROR_SOLDIER_LIST_BLANK'),
  ('CITY_LIST_POOL_SOLDIER_TITLE', 'CITY_LIST_POOL_SOLDIER_TITLE'),
  ('CITY_BUILDING_CONFIRM_REMOVE_MILITARY_UNIT_PRODUCE_TITLE', 'CITY_BUILDING_CONFIRM_REMOVE_MILITARY_UNIT_PRODUCE_TITLE'),
  ('CITY_BUILDING_CONFIRM_REMOVE_MILITARY_UNIT_POOL_SOLDIER_CURRENT', 'CITY_BUILDING_CONFIRM_REMOVE_MILITARY_UNIT_POOL_SOLDIER_CURRENT'),
  ('CITY_BUILDING_CONFIRM_REMOVE_MILITARY_UNIT_REMOVE', 'CITY_BUILDING_CONFIRM_REMOVE_MILITARY_UNIT_REMOVE'),
  ('CITY_DIALOG_BUILDING_CONFIRM_REMOVE_MILITARY_UNIT_DES', 'CITY_DIALOG_BUILDING_CONFIRM_REMOVE_MILITARY_UNIT_DES'),
  ('CITY_DIALOG_BUILDING_CONFIRM_REMOVE_MILITARY_UNIT_NO', 'CITY_DIALOG_BUILDING_CONFIRM_REMOVE_MILITARY_UNIT_NO'),
  ('CITY_DIALOG_BUILDING_CONFIRM_REMOVE_MILITARY_UNIT_OK', 'CITY_DIALOG_BUILDING_CONFIRM_REMOVE_MILITARY_UNIT_OK'),
  ('CITY_DIALOG_BUILDING_FINISH_REMOVE_MILITARY_UNIT_DES', 'CITY_DIALOG_BUILDING_FINISH_REMOVE_MILITARY_UNIT_DES');
INSERT INTO dic_m (dic_key, en, ja, zht, ko) VALUES
  ('CITY_DIALOG_BUILDING_CONFIRM_CANCEL_PRODUCE_SOLDIER_DES', 'Stop training {0}? What they cost comes back.', '{0}の訓練を中止しますか？費用は戻ります。', NULL, NULL),
  ('CITY_DIALOG_BUILDING_CONFIRM_CANCEL_PRODUCE_SOLDIER_NO', 'No', 'いいえ', NULL, NULL),
  ('CITY_DIALOG_BUILDING_CONFIRM_CANCEL_PRODUCE_SOLDIER_OK', 'Stop', '中止する', NULL, NULL),
  ('CITY_DIALOG_BUILDING_CONFIRM_CANCEL_PRODUCE_SOLDIER_RESOURCE_DES', 'Stop training {0}? The storage cannot take back all they cost.', '{0}の訓練を中止しますか？貯蔵量を超える分の費用は戻りません。', NULL, NULL),
  ('CITY_DIALOG_BUILDING_CONFIRM_CANCEL_PRODUCE_SOLDIER_RESOURCE_NO', 'No', 'いいえ', NULL, NULL),
  ('CITY_DIALOG_BUILDING_CONFIRM_CANCEL_PRODUCE_SOLDIER_RESOURCE_OK', 'Stop', '中止する', NULL, NULL),
  ('CITY_DIALOG_BUILDING_FINISH_CANCEL_PRODUCE_SOLDIER_DES', 'Training stopped.', '訓練を中止しました。', NULL, NULL),
  ('SOLDIER_DETAIL_MAIN_TITLE', 'Soldier', '兵士詳細', NULL, NULL),
  ('CITY_BUILDING_CONFIRM_WEAPON_TITLE', 'Siege weapons', '兵器一覧', NULL, NULL),
  ('CITY_LIST_ARMS_NOT_PRODUCE', 'Weapons are built in battle.', '兵器は戦闘中に生産します。', NULL, NULL),
  ('CITY_ERROR_WEAPON_LIST_BLANK', 'No weapon is unlocked yet. Unlock one in the technology tree.', '使える兵器がありません。技術ツリーで解放してください。', NULL, NULL),
  ('CITY_BUILDING_CONFIRM_TRAINING_POSSIBLE_MILITARY_UNIT_TITLE', 'Soldiers you can train', '訓練できる兵士', NULL, NULL),
  ('CITY_ERROR_SOLDIER_LIST_BLANK', 'There are no soldiers.', '兵士がいません。', NULL, NULL),
  ('CITY_LIST_POOL_SOLDIER_TITLE', 'Your soldiers', '保有兵士', NULL, NULL),
  ('CITY_BUILDING_CONFIRM_REMOVE_MILITARY_UNIT_PRODUCE_TITLE', 'How many to dismiss?', '解雇する数', NULL, NULL),
  ('CITY_BUILDING_CONFIRM_REMOVE_MILITARY_UNIT_POOL_SOLDIER_CURRENT', 'Kept now', '保有数', NULL, NULL),
  ('CITY_BUILDING_CONFIRM_REMOVE_MILITARY_UNIT_REMOVE', 'Dismiss', '解雇', NULL, NULL),
  ('CITY_DIALOG_BUILDING_CONFIRM_REMOVE_MILITARY_UNIT_DES', 'Dismiss {1} {0}?', '{0}を{1}人解雇しますか？', NULL, NULL),
  ('CITY_DIALOG_BUILDING_CONFIRM_REMOVE_MILITARY_UNIT_NO', 'No', 'いいえ', NULL, NULL),
  ('CITY_DIALOG_BUILDING_CONFIRM_REMOVE_MILITARY_UNIT_OK', 'Dismiss', '解雇する', NULL, NULL),
  ('CITY_DIALOG_BUILDING_FINISH_REMOVE_MILITARY_UNIT_DES', 'Soldiers dismissed.', '兵士を解雇しました。', NULL, NULL);
-- The words of the shop's shortages, purchases and store answers.
INSERT INTO ui_dic_mapping_m (ui_key, dic_key) VALUES
  ('SHOP_ERROR_SHORTAGE_GEM_DES', 'SHOP_ERROR_SHORTAGE_GEM_DES'),
  ('SHOP_ERROR_SHORTAGE_ALLIANCE_POINT_DES', 'SHOP_ERROR_SHORTAGE_ALLIANCE_POINT_DES'),
  ('SHOP_ERROR_SHORTAGE_ALLIANCE_POINT_OK', 'SHOP_ERROR_SHORTAGE_ALLIANCE_POINT_OK'),
  ('SHOP_ERROR_DIALOG_HERO_TESTAMENT_CANT_BUY_DES', 'SHOP_ERROR_DIALOG_HERO_TESTAMENT_CANT_BUY_DES'),
  ('SHOP_ERROR_DIALOG_HERO_TESTAMENT_CANT_BUY_DES_NO', 'SHOP_ERROR_DIALOG_HERO_TESTAMENT_CANT_BUY_DES_NO'),
  ('SHOP_ERROR_DIALOG_CANT_BUY_LIMIT_ITEM_DES', 'SHOP_ERROR_DIALOG_CANT_BUY_LIMIT_ITEM_DES'),
  ('SHOP_ERROR_DIALOG_CANT_BUY_LIMIT_ITEM_OK', 'SHOP_ERROR_DIALOG_CANT_BUY_LIMIT_ITEM_OK'),
  ('SHOP_DIALOG_COMPLETE_BUY_ITEM_DES', 'SHOP_DIALOG_COMPLETE_BUY_ITEM_DES'),
  ('SHOP_DIALOG_COMPLETE_BUY_SALE_DES', 'SHOP_DIALOG_COMPLETE_BUY_SALE_DES'),
  ('SHOP_DIALOG_COMPLETE_BUY_GEM_DES', 'SHOP_DIALOG_COMPLETE_BUY_GEM_DES'),
  ('SHOP_DIALOG_COMPLETE_EXCHANGE_DES', 'SHOP_DIALOG_COMPLETE_EXCHANGE_DES'),
  ('SHOP_DIALOG_CONFIRM_IS_ADULT_DES', 'SHOP_DIALOG_CONFIRM_IS_ADULT_DES'),
  ('SHOP_DIALOG_CONFIRM_IS_ADULT_YES', 'SHOP_DIALOG_CONFIRM_IS_ADULT_YES'),
  ('SHOP_DIALOG_CONFIRM_IS_ADULT_NO', 'SHOP_DIALOG_CONFIRM_IS_ADULT_NO'),
  ('SHOP_DIALOG_CONFIRM_IS_PERMITTED_DES', 'SHOP_DIALOG_CONFIRM_IS_PERMITTED_DES'),
  ('SHOP_DIALOG_CONFIRM_IS_PERMITTED_YES', 'SHOP_DIALOG_CONFIRM_IS_PERMITTED_YES'),
  ('SHOP_DIALOG_CONFIRM_IS_PERMITTED_NO', 'SHOP_DIALOG_CONFIRM_IS_PERMITTED_NO'),
  ('ERROR_DIALOG_PURCHASE_PERMITTION_REQUIRED', 'ERROR_DIALOG_PURCHASE_PERMITTION_REQUIRED'),
  ('ERROR_DIALOG_PURCHASE_PERMITTION_REQUIRED_OK', 'ERROR_DIALOG_PURCHASE_PERMITTION_REQUIRED_OK'),
  ('SHOP_PURCHASE_CANCEL', 'SHOP_PURCHASE_CANCEL'),
  ('SHOP_PURCHASE_CANCEL_OK', 'SHOP_PURCHASE_CANCEL_OK'),
  ('SHOP_PURCHASE_NOT_SUPPORTED', 'SHOP_PURCHASE_NOT_SUPPORTED'),
  ('SHOP_PURCHASE_NOT_SUPPORTED_OK', 'SHOP_PURCHASE_NOT_SUPPORTED_OK'),
  ('SHOP_PURCHASE_WAITING_FOR_PERMISSION', 'SHOP_PURCHASE_WAITING_FOR_PERMISSION'),
  ('SHOP_PURCHASE_WAITING_FOR_PERMISSION_OK', 'SHOP_PURCHASE_WAITING_FOR_PERMISSION_OK'),
  ('ERROR_DIALOG_PURCHASE_FAILURE', 'ERROR_DIALOG_PURCHASE_FAILURE'),
  ('ERROR_DIALOG_PURCHASE_FAILURE_RELOAD', 'ERROR_DIALOG_PURCHASE_FAILURE_RELOAD'),
  ('ERROR_DIALOG_PURCHASE_MAINTENANCE', 'ERROR_DIALOG_PURCHASE_MAINTENANCE'),
  ('ERROR_DIALOG_PURCHASE_MAINTENANCE_OK', 'ERROR_DIALOG_PURCHASE_MAINTENANCE_OK');
INSERT INTO dic_m (dic_key, en, ja, zht, ko) VALUES
  ('SHOP_ERROR_SHORTAGE_GEM_DES', 'You need {0} more gems.', 'ジェムが{0}個足りません。', NULL, NULL),
  ('SHOP_ERROR_SHORTAGE_ALLIANCE_POINT_DES', 'You do not have enough points.', 'ポイントが足りません。', NULL, NULL),
  ('SHOP_ERROR_SHORTAGE_ALLIANCE_POINT_OK', 'OK', 'OK', NULL, NULL),
  ('SHOP_ERROR_DIALOG_HERO_TESTAMENT_CANT_BUY_DES', 'You do not have enough medals.', '勲章が足りません。', NULL, NULL),
  ('SHOP_ERROR_DIALOG_HERO_TESTAMENT_CANT_BUY_DES_NO', 'OK', 'OK', NULL, NULL),
  ('SHOP_ERROR_DIALOG_CANT_BUY_LIMIT_ITEM_DES', 'You have bought as many as you may.', '購入上限に達しています。', NULL, NULL),
  ('SHOP_ERROR_DIALOG_CANT_BUY_LIMIT_ITEM_OK', 'OK', 'OK', NULL, NULL),
  ('SHOP_DIALOG_COMPLETE_BUY_ITEM_DES', 'Bought.', '購入しました。', NULL, NULL),
  ('SHOP_DIALOG_COMPLETE_BUY_SALE_DES', 'Bought.', '購入しました。', NULL, NULL),
  ('SHOP_DIALOG_COMPLETE_BUY_GEM_DES', 'Gems bought.', 'ジェムを購入しました。', NULL, NULL),
  ('SHOP_DIALOG_COMPLETE_EXCHANGE_DES', 'Exchanged.', '交換しました。', NULL, NULL),
  ('SHOP_DIALOG_CONFIRM_IS_ADULT_DES', 'Are you under 20?', '20歳未満ですか？', NULL, NULL),
  ('SHOP_DIALOG_CONFIRM_IS_ADULT_YES', 'Yes', 'はい', NULL, NULL),
  ('SHOP_DIALOG_CONFIRM_IS_ADULT_NO', 'No', 'いいえ', NULL, NULL),
  ('SHOP_DIALOG_CONFIRM_IS_PERMITTED_DES', 'Do you have your guardian''s permission?', '保護者の同意を得ていますか？', NULL, NULL),
  ('SHOP_DIALOG_CONFIRM_IS_PERMITTED_YES', 'Yes', 'はい', NULL, NULL),
  ('SHOP_DIALOG_CONFIRM_IS_PERMITTED_NO', 'No', 'いいえ', NULL, NULL),
  ('ERROR_DIALOG_PURCHASE_PERMITTION_REQUIRED', 'A guardian''s permission is needed to buy.', '購入には保護者の同意が必要です。', NULL, NULL),
  ('ERROR_DIALOG_PURCHASE_PERMITTION_REQUIRED_OK', 'OK', 'OK', NULL, NULL),
  ('SHOP_PURCHASE_CANCEL', 'The purchase was cancelled.', '購入をキャンセルしました。', NULL, NULL),
  ('SHOP_PURCHASE_CANCEL_OK', 'OK', 'OK', NULL, NULL),
  ('SHOP_PURCHASE_NOT_SUPPORTED', 'Purchases are not supported on this device.', 'この端末では購入できません。', NULL, NULL),
  ('SHOP_PURCHASE_NOT_SUPPORTED_OK', 'OK', 'OK', NULL, NULL),
  ('SHOP_PURCHASE_WAITING_FOR_PERMISSION', 'The purchase waits for permission.', '購入は承認待ちです。', NULL, NULL),
  ('SHOP_PURCHASE_WAITING_FOR_PERMISSION_OK', 'OK', 'OK', NULL, NULL),
  ('ERROR_DIALOG_PURCHASE_FAILURE', 'The purchase failed.', '購入に失敗しました。', NULL, NULL),
  ('ERROR_DIALOG_PURCHASE_FAILURE_RELOAD', 'Retry', '再試行', NULL, NULL),
  ('ERROR_DIALOG_PURCHASE_MAINTENANCE', 'The store is under maintenance.', 'ストアはメンテナンス中です。', NULL, NULL),
  ('ERROR_DIALOG_PURCHASE_MAINTENANCE_OK', 'OK', 'OK', NULL, NULL);

-- Account link and platform achievements (issue 28; ids 140-159).
-- The platform's achievements: the Britons' empire built to its first and to its second age.
INSERT INTO achievement_m (achievement_m_id, achievement_type, custom_value, incremental_value, google_play_id, game_center_id) VALUES
  (140, 1, 1, 1, 'build_empire_1_age_1', 'build_empire_1_age_1'),
  (141, 1, 1, 2, 'build_empire_1_age_2', 'build_empire_1_age_2');
-- The words of the data link: the unlink's warning, another account found on linking (the reload's
-- OK after taking it over), and a sign-in that does not answer.
INSERT INTO ui_dic_mapping_m (ui_key, dic_key) VALUES
  ('TRANSFER_DATA_DIALOG_IMPORTANT_POINT', 'TRANSFER_DATA_DIALOG_IMPORTANT_POINT'),
  ('TRANSFER_DATA_DIALOG_IMPORTANT_POINT_OK', 'TRANSFER_DATA_DIALOG_IMPORTANT_POINT_OK'),
  ('TRANSFER_DATA_DIALOG_IMPORTANT_POINT_NO', 'TRANSFER_DATA_DIALOG_IMPORTANT_POINT_NO'),
  ('DATA_LINK_OVERWRITE_CONFIRM', 'DATA_LINK_OVERWRITE_CONFIRM'),
  ('DATA_LINK_OVERWRITE_CONFIRM_NO', 'DATA_LINK_OVERWRITE_CONFIRM_NO'),
  ('DATA_LINK_OVERWRITE_CONFIRM_YES', 'DATA_LINK_OVERWRITE_CONFIRM_YES'),
  ('DATA_LINK_OVERWRITE_DELETE_CONFIRM', 'DATA_LINK_OVERWRITE_DELETE_CONFIRM'),
  ('DATA_LINK_OVERWRITE_DELETE_CONFIRM_NO', 'DATA_LINK_OVERWRITE_DELETE_CONFIRM_NO'),
  ('DATA_LINK_OVERWRITE_DELETE_CONFIRM_YES', 'DATA_LINK_OVERWRITE_DELETE_CONFIRM_YES'),
  ('START_UP_GAME_RELOAD_CONFIRM_OK', 'START_UP_GAME_RELOAD_CONFIRM_OK'),
  ('DATA_LINK_TUTORIAL_ERROR_DIALOG_ANDROID_DES', 'DATA_LINK_TUTORIAL_ERROR_DIALOG_ANDROID_DES'),
  ('DATA_LINK_TUTORIAL_ERROR_DIALOG_CANCEL', 'DATA_LINK_TUTORIAL_ERROR_DIALOG_CANCEL'),
  ('DATA_LINK_TUTORIAL_ERROR_DIALOG_OK', 'DATA_LINK_TUTORIAL_ERROR_DIALOG_OK'),
  ('DATA_LINK_FIRST_IOS_ERROR_DIALOG_ANDROID_DES', 'DATA_LINK_FIRST_IOS_ERROR_DIALOG_ANDROID_DES');
INSERT INTO dic_m (dic_key, en, ja, zht, ko) VALUES
  ('TRANSFER_DATA_DIALOG_IMPORTANT_POINT', 'Unlink the account from Google Play Games? Without the link, this player cannot be taken over on another device.', 'Google Play ゲームとの連携を解除しますか？連携していないと、このプレイヤーを他の端末に引き継げません。', NULL, NULL),
  ('TRANSFER_DATA_DIALOG_IMPORTANT_POINT_OK', 'Unlink', '解除する', NULL, NULL),
  ('TRANSFER_DATA_DIALOG_IMPORTANT_POINT_NO', 'Keep', '解除しない', NULL, NULL),
  ('DATA_LINK_OVERWRITE_CONFIRM', 'Play as the linked player on this device? This device''s own player will no longer be reachable.', 'この端末で連携済みのプレイヤーを遊びますか？この端末のプレイヤーは遊べなくなります。', NULL, NULL),
  ('DATA_LINK_OVERWRITE_CONFIRM_NO', 'No', 'いいえ', NULL, NULL),
  ('DATA_LINK_OVERWRITE_CONFIRM_YES', 'Yes', 'はい', NULL, NULL),
  ('DATA_LINK_OVERWRITE_DELETE_CONFIRM', 'Link this device''s player instead? The other player''s link will be removed.', 'この端末のプレイヤーを連携しますか？もう一方のプレイヤーの連携は解除されます。', NULL, NULL),
  ('DATA_LINK_OVERWRITE_DELETE_CONFIRM_NO', 'No', 'いいえ', NULL, NULL),
  ('DATA_LINK_OVERWRITE_DELETE_CONFIRM_YES', 'Yes', 'はい', NULL, NULL),
  ('START_UP_GAME_RELOAD_CONFIRM_OK', 'OK', 'OK', NULL, NULL),
  ('DATA_LINK_TUTORIAL_ERROR_DIALOG_ANDROID_DES', 'Google Play Games did not answer. Start without the link, or try again?', 'Google Play ゲームから応答がありません。連携せずに始めますか？もう一度試しますか？', NULL, NULL),
  ('DATA_LINK_TUTORIAL_ERROR_DIALOG_CANCEL', 'Start', '始める', NULL, NULL),
  ('DATA_LINK_TUTORIAL_ERROR_DIALOG_OK', 'Try again', 'もう一度', NULL, NULL),
  ('DATA_LINK_FIRST_IOS_ERROR_DIALOG_ANDROID_DES', 'Google Play Games did not answer. Please try again later.', 'Google Play ゲームから応答がありません。しばらくしてからもう一度お試しください。', NULL, NULL);
-- The build list's filter (its sort dialog's choices).
INSERT INTO ui_dic_mapping_m (ui_key, dic_key) VALUES
  ('SEARCH_TITLE_BUILDING_CATEGORY', 'SEARCH_TITLE_BUILDING_CATEGORY'),
  ('SEARCH_BUILDING_ALL', 'SEARCH_BUILDING_ALL'),
  ('SEARCH_BUILDING_BUILDABLE', 'SEARCH_BUILDING_BUILDABLE'),
  ('SEARCH_BUILDING_RESOURCE', 'SEARCH_BUILDING_RESOURCE'),
  ('SEARCH_BUILDING_SOLDIER', 'SEARCH_BUILDING_SOLDIER'),
  ('SEARCH_BUILDING_DECORATION', 'SEARCH_BUILDING_DECORATION'),
  ('SEARCH_BUILDING_OTHER', 'SEARCH_BUILDING_OTHER');
INSERT INTO dic_m (dic_key, en, ja, zht, ko) VALUES
  ('SEARCH_TITLE_BUILDING_CATEGORY', 'Category', 'カテゴリー', NULL, NULL),
  ('SEARCH_BUILDING_ALL', 'All', 'すべて', NULL, NULL),
  ('SEARCH_BUILDING_BUILDABLE', 'Buildable', '建設可能', NULL, NULL),
  ('SEARCH_BUILDING_RESOURCE', 'Resources', '資源', NULL, NULL),
  ('SEARCH_BUILDING_SOLDIER', 'Soldiers', '兵士', NULL, NULL),
  ('SEARCH_BUILDING_DECORATION', 'Decorations', '装飾', NULL, NULL),
  ('SEARCH_BUILDING_OTHER', 'Others', 'その他', NULL, NULL);
-- The words of the technology tree, its dialogs and its reset ({0} a civilization or an age, {1} an age).
INSERT INTO ui_dic_mapping_m (ui_key, dic_key) VALUES
  ('COMMON_AGE', 'COMMON_AGE'),
  ('TECHNOLOGY_TREE_HEADER_CIV_AGE', 'TECHNOLOGY_TREE_HEADER_CIV_AGE'),
  ('TECHNOLOGY_TREE_CATEGORY_SOLDIER_UNLOCK', 'TECHNOLOGY_TREE_CATEGORY_SOLDIER_UNLOCK'),
  ('TECHNOLOGY_TREE_CATEGORY_UNIPUE_SOLDIER_UNLOCK', 'TECHNOLOGY_TREE_CATEGORY_UNIPUE_SOLDIER_UNLOCK'),
  ('TECHNOLOGY_TREE_CATEGORY_MILITARY_ESTABLISHMENTS', 'TECHNOLOGY_TREE_CATEGORY_MILITARY_ESTABLISHMENTS'),
  ('TECHNOLOGY_TREE_CATEGORY_WEAPON', 'TECHNOLOGY_TREE_CATEGORY_WEAPON'),
  ('TECHNOLOGY_TREE_CATEGORY_CITY', 'TECHNOLOGY_TREE_CATEGORY_CITY'),
  ('TECHNOLOGY_TREE_DIALOG_AGE_TRIGGER', 'TECHNOLOGY_TREE_DIALOG_AGE_TRIGGER'),
  ('TECHNOLOGY_TREE_DIALOG_ALL_CIV_AGE', 'TECHNOLOGY_TREE_DIALOG_ALL_CIV_AGE'),
  ('TECHNOLOGY_TREE_DIALOG_ALL_CIV_AGE_1', 'TECHNOLOGY_TREE_DIALOG_ALL_CIV_AGE_1'),
  ('TECHNOLOGY_TREE_DIALOG_CIV_AGE', 'TECHNOLOGY_TREE_DIALOG_CIV_AGE'),
  ('TECHNOLOGY_TREE_DIALOG_COMPLETE_AGE_TEXT', 'TECHNOLOGY_TREE_DIALOG_COMPLETE_AGE_TEXT'),
  ('TECHNOLOGY_TREE_DIALOG_UNLOCK_COMPLETE', 'TECHNOLOGY_TREE_DIALOG_UNLOCK_COMPLETE'),
  ('TECHNOLOGY_UNLOCK_AGE_TEXT', 'TECHNOLOGY_UNLOCK_AGE_TEXT'),
  ('AGE_EVOLVE_TECHNOLOGY_TEXT', 'AGE_EVOLVE_TECHNOLOGY_TEXT'),
  ('TECHNOLOGY_TREE_RESET_COMPLETE', 'TECHNOLOGY_TREE_RESET_COMPLETE'),
  ('TECHNOLOGY_TREE_RESET_CONFIRM_AGAIN_DES', 'TECHNOLOGY_TREE_RESET_CONFIRM_AGAIN_DES'),
  ('TECHNOLOGY_TREE_RESET_CONFIRM_AGAIN_NO', 'TECHNOLOGY_TREE_RESET_CONFIRM_AGAIN_NO'),
  ('TECHNOLOGY_TREE_RESET_CONFIRM_AGAIN_YES', 'TECHNOLOGY_TREE_RESET_CONFIRM_AGAIN_YES'),
  ('TECHNOLOGY_TREE_RESET_DIALOG_COST_GEM', 'TECHNOLOGY_TREE_RESET_DIALOG_COST_GEM'),
  ('TECHNOLOGY_TREE_RESET_DIALOG_CURRENT_GEM', 'TECHNOLOGY_TREE_RESET_DIALOG_CURRENT_GEM'),
  ('TECHNOLOGY_TREE_RESET_DIALOG_COST_ITEM', 'TECHNOLOGY_TREE_RESET_DIALOG_COST_ITEM'),
  ('TECHNOLOGY_TREE_RESET_DIALOG_CURRENT_ITEM', 'TECHNOLOGY_TREE_RESET_DIALOG_CURRENT_ITEM'),
  ('TECHNOLOGY_TREE_RESET_DIALOG_GEM_TEXT', 'TECHNOLOGY_TREE_RESET_DIALOG_GEM_TEXT'),
  ('TECHNOLOGY_TREE_RESET_DIALOG_ITEM_TEXT', 'TECHNOLOGY_TREE_RESET_DIALOG_ITEM_TEXT'),
  ('TECHNOLOGY_TREE_RESET_NO_TARGET_ERROR', 'TECHNOLOGY_TREE_RESET_NO_TARGET_ERROR'),
  ('TECHNOLOGY_TREE_RESET_NO_TARGET_ERROR_OK', 'TECHNOLOGY_TREE_RESET_NO_TARGET_ERROR_OK'),
  ('UI_TECHNOLOGY_TREE_RESET_AGE_EVOLVE_ERROR', 'UI_TECHNOLOGY_TREE_RESET_AGE_EVOLVE_ERROR'),
  ('TECHNOLOGY_TREE_RESET_AGE_EVOLVE_ERROR_OK', 'TECHNOLOGY_TREE_RESET_AGE_EVOLVE_ERROR_OK'),
  ('UI_TECHNOLOGY_TREE_RESET_PRODUCTION_ERROR', 'UI_TECHNOLOGY_TREE_RESET_PRODUCTION_ERROR'),
  ('TECHNOLOGY_TREE_RESET_PRODUCTION_ERROR_OK', 'TECHNOLOGY_TREE_RESET_PRODUCTION_ERROR_OK');
INSERT INTO dic_m (dic_key, en, ja, zht, ko) VALUES
  ('COMMON_AGE', 'Age', '時代', NULL, NULL),
  ('TECHNOLOGY_TREE_HEADER_CIV_AGE', '{0}, age {1}', '{0} 時代{1}', NULL, NULL),
  ('TECHNOLOGY_TREE_CATEGORY_SOLDIER_UNLOCK', 'Units', '兵士', NULL, NULL),
  ('TECHNOLOGY_TREE_CATEGORY_UNIPUE_SOLDIER_UNLOCK', 'Blacksmith', '鍛冶場', NULL, NULL),
  ('TECHNOLOGY_TREE_CATEGORY_MILITARY_ESTABLISHMENTS', 'Fortifications', '防衛施設', NULL, NULL),
  ('TECHNOLOGY_TREE_CATEGORY_WEAPON', 'Siege', '兵器', NULL, NULL),
  ('TECHNOLOGY_TREE_CATEGORY_CITY', 'Research', '研究', NULL, NULL),
  ('TECHNOLOGY_TREE_DIALOG_AGE_TRIGGER', 'Opens by itself at age {0}.', '時代{0}で自動的に解放されます。', NULL, NULL),
  ('TECHNOLOGY_TREE_DIALOG_ALL_CIV_AGE', 'Every civilization from age {0}', '全文明 時代{0}から', NULL, NULL),
  ('TECHNOLOGY_TREE_DIALOG_ALL_CIV_AGE_1', 'Every civilization', '全文明', NULL, NULL),
  ('TECHNOLOGY_TREE_DIALOG_CIV_AGE', 'From age {0}', '時代{0}から', NULL, NULL),
  ('TECHNOLOGY_TREE_DIALOG_COMPLETE_AGE_TEXT', 'Opened at age {0}.', '時代{0}で解放されました。', NULL, NULL),
  ('TECHNOLOGY_TREE_DIALOG_UNLOCK_COMPLETE', 'Technology unlocked.', '技術を解放しました。', NULL, NULL),
  ('TECHNOLOGY_UNLOCK_AGE_TEXT', 'Age {0}', '時代{0}で解放', NULL, NULL),
  ('AGE_EVOLVE_TECHNOLOGY_TEXT', '{0} is now unlocked.', '{0}が解放されました。', NULL, NULL),
  ('TECHNOLOGY_TREE_RESET_COMPLETE', 'The technologies were reset.', '技術をリセットしました。', NULL, NULL),
  ('TECHNOLOGY_TREE_RESET_CONFIRM_AGAIN_DES', 'Reset every technology bought with points? The points come back.', 'ポイントで解放した技術をすべてリセットしますか？ポイントは戻ります。', NULL, NULL),
  ('TECHNOLOGY_TREE_RESET_CONFIRM_AGAIN_NO', 'No', 'いいえ', NULL, NULL),
  ('TECHNOLOGY_TREE_RESET_CONFIRM_AGAIN_YES', 'Reset', 'リセットする', NULL, NULL),
  ('TECHNOLOGY_TREE_RESET_DIALOG_COST_GEM', 'Gems used', '消費ジェム', NULL, NULL),
  ('TECHNOLOGY_TREE_RESET_DIALOG_CURRENT_GEM', 'Gems held', '所持ジェム', NULL, NULL),
  ('TECHNOLOGY_TREE_RESET_DIALOG_COST_ITEM', 'Items used', '消費アイテム', NULL, NULL),
  ('TECHNOLOGY_TREE_RESET_DIALOG_CURRENT_ITEM', 'Items held', '所持アイテム', NULL, NULL),
  ('TECHNOLOGY_TREE_RESET_DIALOG_GEM_TEXT', 'Reset the technologies for gems and get their points back.', 'ジェムを使って技術をリセットし、ポイントを取り戻します。', NULL, NULL),
  ('TECHNOLOGY_TREE_RESET_DIALOG_ITEM_TEXT', 'Reset the technologies with an item and get their points back.', 'アイテムを使って技術をリセットし、ポイントを取り戻します。', NULL, NULL),
  ('TECHNOLOGY_TREE_RESET_NO_TARGET_ERROR', 'No technology bought with points to reset.', 'リセットできる技術がありません。', NULL, NULL),
  ('TECHNOLOGY_TREE_RESET_NO_TARGET_ERROR_OK', 'OK', 'OK', NULL, NULL),
  ('UI_TECHNOLOGY_TREE_RESET_AGE_EVOLVE_ERROR', 'Technologies cannot be reset while the age advances.', '時代進化中は技術をリセットできません。', NULL, NULL),
  ('TECHNOLOGY_TREE_RESET_AGE_EVOLVE_ERROR_OK', 'OK', 'OK', NULL, NULL),
  ('UI_TECHNOLOGY_TREE_RESET_PRODUCTION_ERROR', 'Technologies cannot be reset while soldiers train.', '兵士の訓練中は技術をリセットできません。', NULL, NULL),
  ('TECHNOLOGY_TREE_RESET_PRODUCTION_ERROR_OK', 'OK', 'OK', NULL, NULL);

-- The words of the deck, the hero list and its sale, and enchanting ({0} a hero or a count, {1} a price).
INSERT INTO ui_dic_mapping_m (ui_key, dic_key) VALUES
  ('DECK_ORGANIZE_ARMY_MAIN_TITLE', 'DECK_ORGANIZE_ARMY_MAIN_TITLE'),
  ('DECK_CHOICE_HEADLINE', 'DECK_CHOICE_HEADLINE'),
  ('DECK_SELECT_HERO_MAIN_TITLE', 'DECK_SELECT_HERO_MAIN_TITLE'),
  ('DECK_DIALOG_CONFIRM_ADD_EXTRA_DECK_DESCRIPTION', 'DECK_DIALOG_CONFIRM_ADD_EXTRA_DECK_DESCRIPTION'),
  ('DECK_DIALOG_CONFIRM_ADD_EXTRA_DECK_NO', 'DECK_DIALOG_CONFIRM_ADD_EXTRA_DECK_NO'),
  ('DECK_DIALOG_CONFIRM_ADD_EXTRA_DECK_OK', 'DECK_DIALOG_CONFIRM_ADD_EXTRA_DECK_OK'),
  ('DECK_DIALOG_ADD_EXTRA_DECK_COMPLETED_DESCRIPTION', 'DECK_DIALOG_ADD_EXTRA_DECK_COMPLETED_DESCRIPTION'),
  ('DECK_DIALOG_CONFIRM_RECOMMEND', 'DECK_DIALOG_CONFIRM_RECOMMEND'),
  ('DECK_DIALOG_CONFIRM_RECOMMEND_NO', 'DECK_DIALOG_CONFIRM_RECOMMEND_NO'),
  ('DECK_DIALOG_CONFIRM_RECOMMEND_OK', 'DECK_DIALOG_CONFIRM_RECOMMEND_OK'),
  ('DECK_DIALOG_RECOMMEND_DECK_COMPLETED_DESCRIPTION', 'DECK_DIALOG_RECOMMEND_DECK_COMPLETED_DESCRIPTION'),
  ('DECK_DIALOG_DECK_NAME_CHANGED', 'DECK_DIALOG_DECK_NAME_CHANGED'),
  ('DECK_DIALOG_ERROR_SELECT_LEADER_DESCRIPTION', 'DECK_DIALOG_ERROR_SELECT_LEADER_DESCRIPTION'),
  ('DECK_DIALOG_ERROR_SELECT_LEADER_OK', 'DECK_DIALOG_ERROR_SELECT_LEADER_OK'),
  ('HERO_LIST_MAIN_TITLE', 'HERO_LIST_MAIN_TITLE'),
  ('HERO_LIST_SORT', 'HERO_LIST_SORT'),
  ('HERO_LIST_ERROR_FILTER_BLANK', 'HERO_LIST_ERROR_FILTER_BLANK'),
  ('HERO_LIST_CHANGE_SELL_MODE', 'HERO_LIST_CHANGE_SELL_MODE'),
  ('HERO_LIST_SELL_MODE_TITLE', 'HERO_LIST_SELL_MODE_TITLE'),
  ('HERO_LIST_SELL_MODE_CHANGE_HERO_LIST', 'HERO_LIST_SELL_MODE_CHANGE_HERO_LIST'),
  ('HERO_LIST_SELL_MODE_SELL_OUT', 'HERO_LIST_SELL_MODE_SELL_OUT'),
  ('HERO_LIST_SELL_PRICE_TOTAL', 'HERO_LIST_SELL_PRICE_TOTAL'),
  ('HERO_LIST_DIALOG_CONFIRM_SELL_SINGLE_DESCRIPTION', 'HERO_LIST_DIALOG_CONFIRM_SELL_SINGLE_DESCRIPTION'),
  ('HERO_LIST_DIALOG_CONFIRM_SELL_SINGLE_DESCRIPTION_HIGH_RARE', 'HERO_LIST_DIALOG_CONFIRM_SELL_SINGLE_DESCRIPTION_HIGH_RARE'),
  ('HERO_LIST_DIALOG_CONFIRM_SELL_SINGLE_NO', 'HERO_LIST_DIALOG_CONFIRM_SELL_SINGLE_NO'),
  ('HERO_LIST_DIALOG_CONFIRM_SELL_SINGLE_OK', 'HERO_LIST_DIALOG_CONFIRM_SELL_SINGLE_OK'),
  ('HERO_LIST_DIALOG_CONFIRM_SELL_SINGLE_NO_HIGH_RARE', 'HERO_LIST_DIALOG_CONFIRM_SELL_SINGLE_NO_HIGH_RARE'),
  ('HERO_LIST_DIALOG_CONFIRM_SELL_SINGLE_OK_HIGH_RARE', 'HERO_LIST_DIALOG_CONFIRM_SELL_SINGLE_OK_HIGH_RARE'),
  ('HERO_LIST_DIALOG_CONFIRM_SELL_COMPLETE_DESCRIPTION', 'HERO_LIST_DIALOG_CONFIRM_SELL_COMPLETE_DESCRIPTION'),
  ('HERO_LIST_DIALOG_SELL_IN_DECK_DES', 'HERO_LIST_DIALOG_SELL_IN_DECK_DES'),
  ('HERO_LIST_DIALOG_CANNOT_SELL_DESCRIPTION', 'HERO_LIST_DIALOG_CANNOT_SELL_DESCRIPTION'),
  ('HERO_LIST_DIALOG_CANNOT_SELL_OK', 'HERO_LIST_DIALOG_CANNOT_SELL_OK'),
  ('ENCHANT_ITEM_SELECT_TITLE', 'ENCHANT_ITEM_SELECT_TITLE'),
  ('ENCHANT_ITEM_SELECT_HERO_LV_MAX', 'ENCHANT_ITEM_SELECT_HERO_LV_MAX'),
  ('ENCHANT_DIALOG_HERO_LV_MAX_DES', 'ENCHANT_DIALOG_HERO_LV_MAX_DES'),
  ('ENCHANT_DIALOG_HERO_LV_MAX_OK', 'ENCHANT_DIALOG_HERO_LV_MAX_OK'),
  ('ENCHANT_HERO_LV_UP_TOUCH_SCREEN', 'ENCHANT_HERO_LV_UP_TOUCH_SCREEN'),
  ('ENCHANT_SUCCESS_TAP_TO_SKIP', 'ENCHANT_SUCCESS_TAP_TO_SKIP'),
  ('MERGE_DIALOG_BUY_ITEMS_DES', 'MERGE_DIALOG_BUY_ITEMS_DES'),
  ('MERGE_DIALOG_BUY_ITEMS_NO', 'MERGE_DIALOG_BUY_ITEMS_NO'),
  ('MERGE_DIALOG_BUY_ITEMS_OK', 'MERGE_DIALOG_BUY_ITEMS_OK'),
  ('MERGE_DIALOG_CANT_BUY_ITEMS_DES', 'MERGE_DIALOG_CANT_BUY_ITEMS_DES'),
  ('MERGE_DIALOG_CANT_BUY_ITEMS_OK', 'MERGE_DIALOG_CANT_BUY_ITEMS_OK'),
  ('MERGE_SET_ERROR_REINFORCE_MAX', 'MERGE_SET_ERROR_REINFORCE_MAX'),
  ('MERGE_SET_ERROR_REINFORCE_MAX_OK', 'MERGE_SET_ERROR_REINFORCE_MAX_OK'),
  ('MERGE_ERROR_DIALOG_EVENT_ENDED_DESCRIPTION', 'MERGE_ERROR_DIALOG_EVENT_ENDED_DESCRIPTION'),
  ('MERGE_ERROR_DIALOG_EVENT_ENDED_OK', 'MERGE_ERROR_DIALOG_EVENT_ENDED_OK');
INSERT INTO dic_m (dic_key, en, ja, zht, ko) VALUES
  ('DECK_ORGANIZE_ARMY_MAIN_TITLE', 'Deck', 'デッキ編成', NULL, NULL),
  ('DECK_CHOICE_HEADLINE', 'Choose a deck', 'デッキ選択', NULL, NULL),
  ('DECK_SELECT_HERO_MAIN_TITLE', 'Heroes', '武将選択', NULL, NULL),
  ('DECK_DIALOG_CONFIRM_ADD_EXTRA_DECK_DESCRIPTION', 'Open one more deck page for {0} gems?', 'ジェム{0}個でデッキページを追加しますか？', NULL, NULL),
  ('DECK_DIALOG_CONFIRM_ADD_EXTRA_DECK_NO', 'No', 'いいえ', NULL, NULL),
  ('DECK_DIALOG_CONFIRM_ADD_EXTRA_DECK_OK', 'Open', '追加する', NULL, NULL),
  ('DECK_DIALOG_ADD_EXTRA_DECK_COMPLETED_DESCRIPTION', 'A deck page was added.', 'デッキページを追加しました。', NULL, NULL),
  ('DECK_DIALOG_CONFIRM_RECOMMEND', 'Fill the deck with the recommended heroes?', 'おすすめの武将でデッキを編成しますか？', NULL, NULL),
  ('DECK_DIALOG_CONFIRM_RECOMMEND_NO', 'No', 'いいえ', NULL, NULL),
  ('DECK_DIALOG_CONFIRM_RECOMMEND_OK', 'Fill', '編成する', NULL, NULL),
  ('DECK_DIALOG_RECOMMEND_DECK_COMPLETED_DESCRIPTION', 'The recommended deck is set.', 'おすすめ編成にしました。', NULL, NULL),
  ('DECK_DIALOG_DECK_NAME_CHANGED', 'The deck was renamed.', 'デッキ名を変更しました。', NULL, NULL),
  ('DECK_DIALOG_ERROR_SELECT_LEADER_DESCRIPTION', 'A deck needs a leader.', 'デッキにはリーダーが必要です。', NULL, NULL),
  ('DECK_DIALOG_ERROR_SELECT_LEADER_OK', 'OK', 'OK', NULL, NULL),
  ('HERO_LIST_MAIN_TITLE', 'Heroes', '武将一覧', NULL, NULL),
  ('HERO_LIST_SORT', 'Sort', '並び替え', NULL, NULL),
  ('HERO_LIST_ERROR_FILTER_BLANK', 'No hero matches.', '該当する武将がいません。', NULL, NULL),
  ('HERO_LIST_CHANGE_SELL_MODE', 'Sell', '売却', NULL, NULL),
  ('HERO_LIST_SELL_MODE_TITLE', 'Sell heroes', '武将売却', NULL, NULL),
  ('HERO_LIST_SELL_MODE_CHANGE_HERO_LIST', 'Back to the list', '一覧に戻る', NULL, NULL),
  ('HERO_LIST_SELL_MODE_SELL_OUT', 'Sell', '売却する', NULL, NULL),
  ('HERO_LIST_SELL_PRICE_TOTAL', 'Total: {0} social points', '合計 {0}ソーシャルポイント', NULL, NULL),
  ('HERO_LIST_DIALOG_CONFIRM_SELL_SINGLE_DESCRIPTION', 'Sell {0} for {1} social points?', '{0}を{1}ソーシャルポイントで売却しますか？', NULL, NULL),
  ('HERO_LIST_DIALOG_CONFIRM_SELL_SINGLE_DESCRIPTION_HIGH_RARE', 'Sell the rare hero {0} for {1} social points?', 'レアな武将{0}を{1}ソーシャルポイントで売却しますか？', NULL, NULL),
  ('HERO_LIST_DIALOG_CONFIRM_SELL_SINGLE_NO', 'No', 'いいえ', NULL, NULL),
  ('HERO_LIST_DIALOG_CONFIRM_SELL_SINGLE_OK', 'Sell', '売却する', NULL, NULL),
  ('HERO_LIST_DIALOG_CONFIRM_SELL_SINGLE_NO_HIGH_RARE', 'No', 'いいえ', NULL, NULL),
  ('HERO_LIST_DIALOG_CONFIRM_SELL_SINGLE_OK_HIGH_RARE', 'Sell', '売却する', NULL, NULL),
  ('HERO_LIST_DIALOG_CONFIRM_SELL_COMPLETE_DESCRIPTION', 'Sold.', '売却しました。', NULL, NULL),
  ('HERO_LIST_DIALOG_SELL_IN_DECK_DES', 'A hero in a deck cannot be sold.', 'デッキに編成中の武将は売却できません。', NULL, NULL),
  ('HERO_LIST_DIALOG_CANNOT_SELL_DESCRIPTION', 'This hero cannot be sold.', 'この武将は売却できません。', NULL, NULL),
  ('HERO_LIST_DIALOG_CANNOT_SELL_OK', 'OK', 'OK', NULL, NULL),
  ('ENCHANT_ITEM_SELECT_TITLE', 'Enchant', '強化', NULL, NULL),
  ('ENCHANT_ITEM_SELECT_HERO_LV_MAX', 'Max level', '最大レベル', NULL, NULL),
  ('ENCHANT_DIALOG_HERO_LV_MAX_DES', 'This hero is at its highest level.', 'この武将はレベル上限です。', NULL, NULL),
  ('ENCHANT_DIALOG_HERO_LV_MAX_OK', 'OK', 'OK', NULL, NULL),
  ('ENCHANT_HERO_LV_UP_TOUCH_SCREEN', 'Tap the screen', '画面をタップ', NULL, NULL),
  ('ENCHANT_SUCCESS_TAP_TO_SKIP', 'Tap to skip', 'タップでスキップ', NULL, NULL),
  ('MERGE_DIALOG_BUY_ITEMS_DES', 'You have none of this item. Buy it in the shop?', 'このアイテムを持っていません。ショップで購入しますか？', NULL, NULL),
  ('MERGE_DIALOG_BUY_ITEMS_NO', 'No', 'いいえ', NULL, NULL),
  ('MERGE_DIALOG_BUY_ITEMS_OK', 'Shop', 'ショップへ', NULL, NULL),
  ('MERGE_DIALOG_CANT_BUY_ITEMS_DES', 'You have none of this item.', 'このアイテムを持っていません。', NULL, NULL),
  ('MERGE_DIALOG_CANT_BUY_ITEMS_OK', 'OK', 'OK', NULL, NULL),
  ('MERGE_SET_ERROR_REINFORCE_MAX', 'No more items can be used at once.', 'これ以上アイテムを選べません。', NULL, NULL),
  ('MERGE_SET_ERROR_REINFORCE_MAX_OK', 'OK', 'OK', NULL, NULL),
  ('MERGE_ERROR_DIALOG_EVENT_ENDED_DESCRIPTION', 'The enchant event has ended.', '強化イベントは終了しました。', NULL, NULL),
  ('MERGE_ERROR_DIALOG_EVENT_ENDED_OK', 'OK', 'OK', NULL, NULL);
-- Rewards, news, objectives and options: the times told relative to now (news, objectives,
-- presents) and the names of resources and gems (a present, a login bonus's box).
INSERT INTO ui_dic_mapping_m (ui_key, dic_key) VALUES
  ('TIME_RELATIVE_DISPLAY_BEFORE_S', 'TIME_RELATIVE_DISPLAY_BEFORE_S'),
  ('TIME_RELATIVE_DISPLAY_BEFORE_M', 'TIME_RELATIVE_DISPLAY_BEFORE_M'),
  ('TIME_RELATIVE_DISPLAY_BEFORE_H', 'TIME_RELATIVE_DISPLAY_BEFORE_H'),
  ('TIME_RELATIVE_DISPLAY_BEFORE_D', 'TIME_RELATIVE_DISPLAY_BEFORE_D'),
  ('TIME_RELATIVE_DISPLAY_99D_AGO', 'TIME_RELATIVE_DISPLAY_99D_AGO'),
  ('TIME_RELATIVE_DISPLAY_AFTER_S', 'TIME_RELATIVE_DISPLAY_AFTER_S'),
  ('TIME_RELATIVE_DISPLAY_AFTER_M', 'TIME_RELATIVE_DISPLAY_AFTER_M'),
  ('TIME_RELATIVE_DISPLAY_AFTER_H', 'TIME_RELATIVE_DISPLAY_AFTER_H'),
  ('TIME_RELATIVE_DISPLAY_AFTER_D', 'TIME_RELATIVE_DISPLAY_AFTER_D'),
  ('TIME_RELATIVE_DISPLAY_99D_LATER', 'TIME_RELATIVE_DISPLAY_99D_LATER'),
  ('TIME_RELATIVE_DISPLAY_REMAINING_S', 'TIME_RELATIVE_DISPLAY_REMAINING_S'),
  ('TIME_RELATIVE_DISPLAY_REMAINING_M', 'TIME_RELATIVE_DISPLAY_REMAINING_M'),
  ('TIME_RELATIVE_DISPLAY_REMAINING_H', 'TIME_RELATIVE_DISPLAY_REMAINING_H'),
  ('TIME_RELATIVE_DISPLAY_REMAINING_D', 'TIME_RELATIVE_DISPLAY_REMAINING_D');
INSERT INTO dic_m (dic_key, en, ja, zht, ko) VALUES
  ('TIME_RELATIVE_DISPLAY_BEFORE_S', '{0} seconds ago', '{0}秒前', NULL, NULL),
  ('TIME_RELATIVE_DISPLAY_BEFORE_M', '{0} minutes ago', '{0}分前', NULL, NULL),
  ('TIME_RELATIVE_DISPLAY_BEFORE_H', '{0} hours ago', '{0}時間前', NULL, NULL),
  ('TIME_RELATIVE_DISPLAY_BEFORE_D', '{0} days ago', '{0}日前', NULL, NULL),
  ('TIME_RELATIVE_DISPLAY_99D_AGO', 'Over 99 days ago', '99日以上前', NULL, NULL),
  ('TIME_RELATIVE_DISPLAY_AFTER_S', 'In {0} seconds', '{0}秒後', NULL, NULL),
  ('TIME_RELATIVE_DISPLAY_AFTER_M', 'In {0} minutes', '{0}分後', NULL, NULL),
  ('TIME_RELATIVE_DISPLAY_AFTER_H', 'In {0} hours', '{0}時間後', NULL, NULL),
  ('TIME_RELATIVE_DISPLAY_AFTER_D', 'In {0} days', '{0}日後', NULL, NULL),
  ('TIME_RELATIVE_DISPLAY_99D_LATER', 'In over 99 days', '99日以上後', NULL, NULL),
  ('TIME_RELATIVE_DISPLAY_REMAINING_S', '{0} seconds left', '残り{0}秒', NULL, NULL),
  ('TIME_RELATIVE_DISPLAY_REMAINING_M', '{0} minutes left', '残り{0}分', NULL, NULL),
  ('TIME_RELATIVE_DISPLAY_REMAINING_H', '{0} hours left', '残り{0}時間', NULL, NULL),
  ('TIME_RELATIVE_DISPLAY_REMAINING_D', '{0} days left', '残り{0}日', NULL, NULL),
  ('DIC_TERM_FOOD', 'Food', '食料', NULL, NULL),
  ('DIC_TERM_WOOD', 'Wood', '木材', NULL, NULL),
  ('DIC_TERM_STONE', 'Stone', '石材', NULL, NULL),
  ('DIC_TERM_GOLD', 'Gold', '金', NULL, NULL),
  ('DIC_TERM_GEM', 'Gems', 'ジェム', NULL, NULL),
  ('DIC_TERM_SOCIAL_POINTS', 'Social points', 'ソーシャルポイント', NULL, NULL),
  ('DIC_TERM_PROOF_POINTS', 'Medals', '勲章', NULL, NULL),
  ('DIC_TERM_ALLIANCE_POINTS', 'Alliance points', '同盟ポイント', NULL, NULL),
  ('DIC_TERM_TECHNOLOGY_POINT', 'Technology points', '技術ポイント', NULL, NULL);

-- The words of a civilization change ({0} the civilization).
INSERT INTO ui_dic_mapping_m (ui_key, dic_key) VALUES
  ('CIVILIZATION_DIALOG_CHANGE_CONFIRM', 'CIVILIZATION_DIALOG_CHANGE_CONFIRM'),
  ('CIVILIZATION_DIALOG_CHANGE_CONFIRM_NO', 'CIVILIZATION_DIALOG_CHANGE_CONFIRM_NO'),
  ('CIVILIZATION_DIALOG_CHANGE_CONFIRM_YES', 'CIVILIZATION_DIALOG_CHANGE_CONFIRM_YES'),
  ('CIVILIZATION_SELECT_CHANGE_DES', 'CIVILIZATION_SELECT_CHANGE_DES'),
  ('CIVILIZATION_SELECT_CHANGE_DES_OK', 'CIVILIZATION_SELECT_CHANGE_DES_OK'),
  ('CIVILIZATION_EXPAND_CHANGE_CONFIRM', 'CIVILIZATION_EXPAND_CHANGE_CONFIRM');
INSERT INTO dic_m (dic_key, en, ja, zht, ko) VALUES
  ('CIVILIZATION_DIALOG_CHANGE_CONFIRM', 'Change the civilization to {0}?', '文明を{0}に変更しますか？', NULL, NULL),
  ('CIVILIZATION_DIALOG_CHANGE_CONFIRM_NO', 'No', 'いいえ', NULL, NULL),
  ('CIVILIZATION_DIALOG_CHANGE_CONFIRM_YES', 'Change', '変更する', NULL, NULL),
  ('CIVILIZATION_SELECT_CHANGE_DES', 'The civilization cannot be changed while its age advances.', '時代進化中は文明を変更できません。', NULL, NULL),
  ('CIVILIZATION_SELECT_CHANGE_DES_OK', 'OK', 'OK', NULL, NULL),
  ('CIVILIZATION_EXPAND_CHANGE_CONFIRM', 'The civilization can be changed again for free after:', '次に無料で文明を変更できるまで', NULL, NULL);

-- The words of the soldier, weapon and hero lists' sorting and filters.
INSERT INTO ui_dic_mapping_m (ui_key, dic_key) VALUES
  ('SORT_ID', 'SORT_ID'),
  ('SORT_HEALTH', 'SORT_HEALTH'),
  ('SORT_ATTACK', 'SORT_ATTACK'),
  ('SORT_MELEE_RESISTANCE', 'SORT_MELEE_RESISTANCE'),
  ('SORT_RANGED_RESISTANCE', 'SORT_RANGED_RESISTANCE'),
  ('SORT_MOBILITY', 'SORT_MOBILITY'),
  ('SORT_ATTACK_RANGE', 'SORT_ATTACK_RANGE'),
  ('SORT_ATTACK_SPEED', 'SORT_ATTACK_SPEED'),
  ('SORT_TITLE_SOLDIER_STATUS', 'SORT_TITLE_SOLDIER_STATUS'),
  ('SORT_TITLE_ARMS_STATUS', 'SORT_TITLE_ARMS_STATUS'),
  ('SEARCH_TITLE_SOLDIER_CATEGORY', 'SEARCH_TITLE_SOLDIER_CATEGORY'),
  ('SEARCH_SOLDIER_ALL', 'SEARCH_SOLDIER_ALL'),
  ('SEARCH_SOLDIER_SWORDSMAN', 'SEARCH_SOLDIER_SWORDSMAN'),
  ('SEARCH_SOLDIER_SPEARMAN', 'SEARCH_SOLDIER_SPEARMAN'),
  ('SEARCH_SOLDIER_CAVALRY', 'SEARCH_SOLDIER_CAVALRY'),
  ('SEARCH_SOLDIER_ARCHER', 'SEARCH_SOLDIER_ARCHER'),
  ('SEARCH_SOLDIER_UNIQUE_UNIT', 'SEARCH_SOLDIER_UNIQUE_UNIT'),
  ('CITY_LIST_BUTTON_FILTER', 'CITY_LIST_BUTTON_FILTER'),
  ('SORT_HERO_NEW', 'SORT_HERO_NEW'),
  ('SORT_LV_UP', 'SORT_LV_UP'),
  ('SORT_RARITY_UP', 'SORT_RARITY_UP'),
  ('SORT_SOLDIER_NUMBER_UP', 'SORT_SOLDIER_NUMBER_UP'),
  ('SORT_TITLE_HERO_STATUS', 'SORT_TITLE_HERO_STATUS'),
  ('SORT_TITLE_SKILL', 'SORT_TITLE_SKILL'),
  ('SORT_TITLE_SPECIALTY_SOLDIER', 'SORT_TITLE_SPECIALTY_SOLDIER');
INSERT INTO dic_m (dic_key, en, ja, zht, ko) VALUES
  ('SORT_ID', 'Newest', '取得順', NULL, NULL),
  ('SORT_HEALTH', 'HP', 'HP', NULL, NULL),
  ('SORT_ATTACK', 'Attack', '攻撃力', NULL, NULL),
  ('SORT_MELEE_RESISTANCE', 'Melee defence', '近接防御', NULL, NULL),
  ('SORT_RANGED_RESISTANCE', 'Ranged defence', '遠隔防御', NULL, NULL),
  ('SORT_MOBILITY', 'Speed', '移動速度', NULL, NULL),
  ('SORT_ATTACK_RANGE', 'Range', '射程', NULL, NULL),
  ('SORT_ATTACK_SPEED', 'Attack speed', '攻撃速度', NULL, NULL),
  ('SORT_TITLE_SOLDIER_STATUS', 'Sort soldiers by', '兵士の並び替え', NULL, NULL),
  ('SORT_TITLE_ARMS_STATUS', 'Sort weapons by', '兵器の並び替え', NULL, NULL),
  ('SEARCH_TITLE_SOLDIER_CATEGORY', 'Soldier kind', '兵種', NULL, NULL),
  ('SEARCH_SOLDIER_ALL', 'All', 'すべて', NULL, NULL),
  ('SEARCH_SOLDIER_SWORDSMAN', 'Swordsmen', '剣兵', NULL, NULL),
  ('SEARCH_SOLDIER_SPEARMAN', 'Spearmen', '槍兵', NULL, NULL),
  ('SEARCH_SOLDIER_CAVALRY', 'Cavalry', '騎兵', NULL, NULL),
  ('SEARCH_SOLDIER_ARCHER', 'Archers', '弓兵', NULL, NULL),
  ('SEARCH_SOLDIER_UNIQUE_UNIT', 'Unique units', '固有兵', NULL, NULL),
  ('CITY_LIST_BUTTON_FILTER', 'Filter', '絞り込み', NULL, NULL),
  ('SORT_HERO_NEW', 'Newest', '取得順', NULL, NULL),
  ('SORT_LV_UP', 'Level', 'レベル', NULL, NULL),
  ('SORT_RARITY_UP', 'Rarity', 'レアリティ', NULL, NULL),
  ('SORT_SOLDIER_NUMBER_UP', 'Soldiers led', '率いる兵数', NULL, NULL),
  ('SORT_TITLE_HERO_STATUS', 'Sort heroes by', '武将の並び替え', NULL, NULL),
  ('SORT_TITLE_SKILL', 'Skill', 'スキル', NULL, NULL),
  ('SORT_TITLE_SPECIALTY_SOLDIER', 'Soldier kind', '得意兵種', NULL, NULL);
-- Battles (continued): the texts of the preparation screen, the battle and its result.
INSERT INTO ui_dic_mapping_m (ui_key, dic_key) VALUES
  ('BATTLE_DATA_CHECK_RESOURCE_LIMIT_DES', 'BATTLE_DATA_CHECK_RESOURCE_LIMIT_DES'),
  ('BATTLE_DATA_CHECK_RESOURCE_LIMIT_OK', 'BATTLE_DATA_CHECK_RESOURCE_LIMIT_OK'),
  ('BATTLE_DATA_CHECK_RESOURCE_LIMIT_CITY', 'BATTLE_DATA_CHECK_RESOURCE_LIMIT_CITY'),
  ('BATTLE_DATA_CHECK_RESOURCE_LIMIT_BATTLE', 'BATTLE_DATA_CHECK_RESOURCE_LIMIT_BATTLE'),
  ('BATTLE_RESULT_DIALOG_MOVE_TEXT', 'BATTLE_RESULT_DIALOG_MOVE_TEXT'),
  ('BATTLE_RESULT_DIALOG_MOVE_CITY', 'BATTLE_RESULT_DIALOG_MOVE_CITY'),
  ('BATTLE_RESULT_DIALOG_MOVE_MAP', 'BATTLE_RESULT_DIALOG_MOVE_MAP'),
  ('BATTLE_RESULT_TAP', 'BATTLE_RESULT_TAP'),
  ('BATTLE_TEIR_RESULT_WIN_WORLD_MAP_BUTTON', 'BATTLE_TEIR_RESULT_WIN_WORLD_MAP_BUTTON'),
  ('CAMPAIGN_BATTLE_DATA_CHECK_LEVEL', 'CAMPAIGN_BATTLE_DATA_CHECK_LEVEL'),
  ('SKIRMISH_BATTLE_DATA_CHECK_HERO_LEVEL', 'SKIRMISH_BATTLE_DATA_CHECK_HERO_LEVEL'),
  ('SKIRMISH_BATTLE_DATA_CHECK_TITLE', 'SKIRMISH_BATTLE_DATA_CHECK_TITLE'),
  ('CAMPAIGN_BATTLE_CONDITION_VICTORY_CONDITION', 'CAMPAIGN_BATTLE_CONDITION_VICTORY_CONDITION'),
  ('CAMPAIGN_BATTLE_CONDITION_DEFEAT_CONDITION', 'CAMPAIGN_BATTLE_CONDITION_DEFEAT_CONDITION'),
  ('CAMPAIGN_BATTLE_DATA_CHECK_CONDITION_CHECK_TOUCH_SCREEN', 'CAMPAIGN_BATTLE_DATA_CHECK_CONDITION_CHECK_TOUCH_SCREEN'),
  ('BATTLE_AI_AUTO_ON', 'BATTLE_AI_AUTO_ON'),
  ('BATTLE_AI_AUTO_OFF', 'BATTLE_AI_AUTO_OFF');
INSERT INTO dic_m (dic_key, en, ja, zht, ko) VALUES
  ('BATTLE_DATA_CHECK_RESOURCE_LIMIT_DES', 'The storage may not hold all the resources of a win. Fight anyway?', '勝利の資源が倉庫に入りきらないかもしれません。戦いますか？', NULL, NULL),
  ('BATTLE_DATA_CHECK_RESOURCE_LIMIT_OK', 'Cancel', 'やめる', NULL, NULL),
  ('BATTLE_DATA_CHECK_RESOURCE_LIMIT_CITY', 'To the city', '街へ', NULL, NULL),
  ('BATTLE_DATA_CHECK_RESOURCE_LIMIT_BATTLE', 'Fight', '戦う', NULL, NULL),
  ('BATTLE_RESULT_DIALOG_MOVE_TEXT', 'Where to?', 'どこへ移動しますか？', NULL, NULL),
  ('BATTLE_RESULT_DIALOG_MOVE_CITY', 'City', '街', NULL, NULL),
  ('BATTLE_RESULT_DIALOG_MOVE_MAP', 'World map', 'ワールドマップ', NULL, NULL),
  ('BATTLE_RESULT_TAP', 'Tap the screen', '画面をタップ', NULL, NULL),
  ('BATTLE_TEIR_RESULT_WIN_WORLD_MAP_BUTTON', 'To the world map', 'ワールドマップへ', NULL, NULL),
  ('CAMPAIGN_BATTLE_DATA_CHECK_LEVEL', 'Lv', 'Lv', NULL, NULL),
  ('SKIRMISH_BATTLE_DATA_CHECK_HERO_LEVEL', 'Lv', 'Lv', NULL, NULL),
  ('SKIRMISH_BATTLE_DATA_CHECK_TITLE', 'Skirmish', '合戦', NULL, NULL),
  ('CAMPAIGN_BATTLE_CONDITION_VICTORY_CONDITION', 'Victory', '勝利条件', NULL, NULL),
  ('CAMPAIGN_BATTLE_CONDITION_DEFEAT_CONDITION', 'Defeat', '敗北条件', NULL, NULL),
  ('CAMPAIGN_BATTLE_DATA_CHECK_CONDITION_CHECK_TOUCH_SCREEN', 'Tap the screen', '画面をタップ', NULL, NULL),
  ('BATTLE_AI_AUTO_ON', 'Auto ON', 'オートON', NULL, NULL),
  ('BATTLE_AI_AUTO_OFF', 'Auto OFF', 'オートOFF', NULL, NULL);
-- Alliances (issue 24, ids 60-79): the words of another alliance's profile reopened after an
-- application and of an application made before the cool-down after leaving has run out.
INSERT INTO ui_dic_mapping_m (ui_key, dic_key) VALUES
  ('ALLIANCE_SEARCH_ALLIANCE_RECRUIT_INDICATE', 'ALLIANCE_SEARCH_ALLIANCE_RECRUIT_INDICATE'), ('ALLIANCE_SEARCH_ALLIANCE_RECRUIT_ON', 'ALLIANCE_SEARCH_ALLIANCE_RECRUIT_ON'),
  ('ALLIANCE_SEARCH_ALLIANCE_RECRUIT_OFF', 'ALLIANCE_SEARCH_ALLIANCE_RECRUIT_OFF'),
  ('ALLIANCE_ERROR_DIALOG_RESIGN_LIMIT_DES', 'ALLIANCE_ERROR_DIALOG_RESIGN_LIMIT_DES'), ('ALLIANCE_ERROR_DIALOG_RESIGN_LIMIT_OK', 'ALLIANCE_ERROR_DIALOG_RESIGN_LIMIT_OK');
INSERT INTO dic_m (dic_key, en, ja, zht, ko) VALUES
  ('ALLIANCE_SEARCH_ALLIANCE_RECRUIT_INDICATE', 'Recruiting', '募集', NULL, NULL),
  ('ALLIANCE_SEARCH_ALLIANCE_RECRUIT_ON', 'Open', '募集中', NULL, NULL),
  ('ALLIANCE_SEARCH_ALLIANCE_RECRUIT_OFF', 'Closed', '募集停止中', NULL, NULL),
  ('ALLIANCE_ERROR_DIALOG_RESIGN_LIMIT_DES', 'You left an alliance a short while ago: apply again a little later.', '同盟を抜けたばかりです。しばらくしてから申請してください。', NULL, NULL),
  ('ALLIANCE_ERROR_DIALOG_RESIGN_LIMIT_OK', 'OK', 'OK', NULL, NULL);
-- The city (issue 21, ids 3-19): the second age's models of the town centre, the mill and the
-- lumber camp in the first civilization's style (an age reached draws the buildings of its
-- civilization at that age), and the words of an exterior change (a civilization never chosen,
-- the question before a change).
INSERT INTO asset_bundle_list_m (platform, filename, filesize, hash, asset_bundle_upload_history_id) VALUES
  (2, 'building-town-center-age2-civ01.unity3d', 1024, '', 1),
  (2, 'building-mill-age2-civ01.unity3d', 1024, '', 1),
  (2, 'building-lumber-camp-age2-civ01.unity3d', 1024, '', 1);
INSERT INTO ui_dic_mapping_m (ui_key, dic_key) VALUES
  ('CITY_ERROR_DIALOG_CHANGE_BUILDING_NOT_SELECT_DES', 'CITY_ERROR_DIALOG_CHANGE_BUILDING_NOT_SELECT_DES'),
  ('CITY_ERROR_DIALOG_CHANGE_BUILDING_NOT_SELECT_OK', 'CITY_ERROR_DIALOG_CHANGE_BUILDING_NOT_SELECT_OK'),
  ('CITY_DIALOG_BUILDING_CONFIRM_CHANGE_BUILDING_CIVILIZATION_DES', 'CITY_DIALOG_BUILDING_CONFIRM_CHANGE_BUILDING_CIVILIZATION_DES'),
  ('CITY_DIALOG_BUILDING_CONFIRM_CHANGE_BUILDING_CIVILIZATION_NO', 'CITY_DIALOG_BUILDING_CONFIRM_CHANGE_BUILDING_CIVILIZATION_NO'),
  ('CITY_DIALOG_BUILDING_CONFIRM_CHANGE_BUILDING_CIVILIZATION_OK', 'CITY_DIALOG_BUILDING_CONFIRM_CHANGE_BUILDING_CIVILIZATION_OK');
INSERT INTO dic_m (dic_key, en, ja, zht, ko) VALUES
  ('CITY_ERROR_DIALOG_CHANGE_BUILDING_NOT_SELECT_DES', 'Only the look of a civilization you have chosen once can be used.', '一度選んだ文明の外観だけに変更できます。', NULL, NULL),
  ('CITY_ERROR_DIALOG_CHANGE_BUILDING_NOT_SELECT_OK', 'OK', 'OK', NULL, NULL),
  ('CITY_DIALOG_BUILDING_CONFIRM_CHANGE_BUILDING_CIVILIZATION_DES', 'Change the look of this building?', 'この建物の外観を変更しますか？', NULL, NULL),
  ('CITY_DIALOG_BUILDING_CONFIRM_CHANGE_BUILDING_CIVILIZATION_NO', 'Cancel', 'やめる', NULL, NULL),
  ('CITY_DIALOG_BUILDING_CONFIRM_CHANGE_BUILDING_CIVILIZATION_OK', 'Change', '変更する', NULL, NULL);

-- Army (continued): the time left of a building's work or a training ({0} the first unit, {1} the
-- second), the first hero's skill, and the soldiers a hero's bonus is for in its detail.
INSERT INTO ui_dic_mapping_m (ui_key, dic_key) VALUES
  ('TIME_PRODUCE_DISPLAY_S', 'TIME_PRODUCE_DISPLAY_S'),
  ('TIME_PRODUCE_DISPLAY_M_S', 'TIME_PRODUCE_DISPLAY_M_S'),
  ('TIME_PRODUCE_DISPLAY_H_M', 'TIME_PRODUCE_DISPLAY_H_M'),
  ('TIME_PRODUCE_DISPLAY_D_H', 'TIME_PRODUCE_DISPLAY_D_H'),
  ('HERO_DETAIL_BONUS_PARAMETER_SWORDSMAN', 'HERO_DETAIL_BONUS_PARAMETER_SWORDSMAN'),
  ('HERO_DETAIL_BONUS_PARAMETER_SPEARMAN', 'HERO_DETAIL_BONUS_PARAMETER_SPEARMAN'),
  ('HERO_DETAIL_BONUS_PARAMETER_CAVALRY', 'HERO_DETAIL_BONUS_PARAMETER_CAVALRY'),
  ('HERO_DETAIL_BONUS_PARAMETER_ARCHER', 'HERO_DETAIL_BONUS_PARAMETER_ARCHER');
INSERT INTO dic_m (dic_key, en, ja, zht, ko) VALUES
  ('TIME_PRODUCE_DISPLAY_S', '{0}s', '{0}秒', NULL, NULL),
  ('TIME_PRODUCE_DISPLAY_M_S', '{0}m {1}s', '{0}分{1}秒', NULL, NULL),
  ('TIME_PRODUCE_DISPLAY_H_M', '{0}h {1}m', '{0}時間{1}分', NULL, NULL),
  ('TIME_PRODUCE_DISPLAY_D_H', '{0}d {1}h', '{0}日{1}時間', NULL, NULL),
  ('SKILL_NAME_1', 'Rally', '鼓舞', NULL, NULL),
  ('HERO_DETAIL_BONUS_PARAMETER_SWORDSMAN', 'Swordsmen', '剣兵', NULL, NULL),
  ('HERO_DETAIL_BONUS_PARAMETER_SPEARMAN', 'Spearmen', '槍兵', NULL, NULL),
  ('HERO_DETAIL_BONUS_PARAMETER_CAVALRY', 'Cavalry', '騎兵', NULL, NULL),
  ('HERO_DETAIL_BONUS_PARAMETER_ARCHER', 'Archers', '弓兵', NULL, NULL);
-- World map (issue 23: treasure, chronicle, dominance, resumed battles, boost items; ids 50-59,
-- items 500-599). The boost items for gems from the preparation screen (and the item shop).
INSERT INTO shop_commodity_m (id, shop_type, shop_title, description, release_start, release_end, game_element_type, element_m_id, cost_type, default_cost, buying_limit, num_days_reset_limit, commodity_amount, newcomer_hours, graphic, atlas) VALUES
  (50, 2, 'ITEM_NAME_400', 'ITEM_DESCRIPTION_400', 0, 2000000000, 10, 400, 1, 5, 0, NULL, 1, 0, 'item-boost-resource', 1),
  (51, 2, 'ITEM_NAME_401', 'ITEM_DESCRIPTION_401', 0, 2000000000, 10, 401, 1, 8, 0, NULL, 1, 0, 'item-boost-hero', 1);
-- The words of the world map's chronicle and dominance buttons, their lists and their dialogs.
INSERT INTO ui_dic_mapping_m (ui_key, dic_key) VALUES
  ('CAMPAIGN_ERROR_DIALOG_ASYNC_BATTLE_DES', 'CAMPAIGN_ERROR_DIALOG_ASYNC_BATTLE_DES'),
  ('CAMPAIGN_ERROR_DIALOG_ASYNC_BATTLE_OK', 'CAMPAIGN_ERROR_DIALOG_ASYNC_BATTLE_OK'),
  ('CHRONICLE_SCENARIO_ERROR_DIALOG_NOT_UNLOCK_DES', 'CHRONICLE_SCENARIO_ERROR_DIALOG_NOT_UNLOCK_DES'),
  ('CHRONICLE_SCENARIO_ERROR_DIALOG_NOT_UNLOCK_OK', 'CHRONICLE_SCENARIO_ERROR_DIALOG_NOT_UNLOCK_OK'),
  ('CHRONICLE_SCENARIO_LIST_ERROR_DIALOG_NOT_UNLOCK_DES', 'CHRONICLE_SCENARIO_LIST_ERROR_DIALOG_NOT_UNLOCK_DES'),
  ('CHRONICLE_SCENARIO_LIST_ERROR_DIALOG_NOT_UNLOCK_OK', 'CHRONICLE_SCENARIO_LIST_ERROR_DIALOG_NOT_UNLOCK_OK'),
  ('CHRONICLE_SCENARIO_LIST_NORMAL', 'CHRONICLE_SCENARIO_LIST_NORMAL'),
  ('CHRONICLE_SCENARIO_LIST_HARD', 'CHRONICLE_SCENARIO_LIST_HARD'),
  ('CHRONICLE_SCENARIO_LIST_EXPERT', 'CHRONICLE_SCENARIO_LIST_EXPERT'),
  ('BOOST_ITEM_CHOICE_ERROR_DIALOG_DOMINANCE_ITEM_UNUSABLE', 'BOOST_ITEM_CHOICE_ERROR_DIALOG_DOMINANCE_ITEM_UNUSABLE'),
  ('BOOST_ITEM_CHOICE_ERROR_DIALOG_DOMINANCE_ITEM_UNUSABLE_OK', 'BOOST_ITEM_CHOICE_ERROR_DIALOG_DOMINANCE_ITEM_UNUSABLE_OK'),
  ('START_UP_BATTLE_RESTART_DES', 'START_UP_BATTLE_RESTART_DES'),
  ('START_UP_BATTLE_RESTART_OK', 'START_UP_BATTLE_RESTART_OK'),
  ('START_UP_BATTLE_RESTART_INVALID_DES', 'START_UP_BATTLE_RESTART_INVALID_DES'),
  ('START_UP_BATTLE_RESTART_INVALID_OK', 'START_UP_BATTLE_RESTART_INVALID_OK'),
  ('BOOST_ITEM_CHOICE_DIALOG_RESOURCE', 'BOOST_ITEM_CHOICE_DIALOG_RESOURCE'),
  ('BOOST_ITEM_CHOICE_DIALOG_HERO', 'BOOST_ITEM_CHOICE_DIALOG_HERO'),
  ('BOOST_ITEM_CHOICE_DIALOG_EVENT_SCORE', 'BOOST_ITEM_CHOICE_DIALOG_EVENT_SCORE'),
  ('BOOST_ITEM_BUY_COMPLETED_DIALOG', 'BOOST_ITEM_BUY_COMPLETED_DIALOG');
INSERT INTO dic_m (dic_key, en, ja, zht, ko) VALUES
  ('CAMPAIGN_ERROR_DIALOG_ASYNC_BATTLE_DES', 'Win a battle against a rival on the world map first.', '先にワールドマップでライバルとの戦闘に勝利してください。', NULL, NULL),
  ('CAMPAIGN_ERROR_DIALOG_ASYNC_BATTLE_OK', 'OK', 'OK', NULL, NULL),
  ('CHRONICLE_SCENARIO_ERROR_DIALOG_NOT_UNLOCK_DES', 'Clear campaign {0} "{1}" to open the chronicle.', 'キャンペーン{0}「{1}」をクリアすると開放されます。', NULL, NULL),
  ('CHRONICLE_SCENARIO_ERROR_DIALOG_NOT_UNLOCK_OK', 'OK', 'OK', NULL, NULL),
  ('CHRONICLE_SCENARIO_LIST_ERROR_DIALOG_NOT_UNLOCK_DES', 'Clear the scenario before it first.', '前のシナリオをクリアしてください。', NULL, NULL),
  ('CHRONICLE_SCENARIO_LIST_ERROR_DIALOG_NOT_UNLOCK_OK', 'OK', 'OK', NULL, NULL),
  ('CHRONICLE_SCENARIO_LIST_NORMAL', 'Normal', '普通', NULL, NULL),
  ('CHRONICLE_SCENARIO_LIST_HARD', 'Hard', '難しい', NULL, NULL),
  ('CHRONICLE_SCENARIO_LIST_EXPERT', 'Expert', '達人', NULL, NULL),
  ('BOOST_ITEM_CHOICE_ERROR_DIALOG_DOMINANCE_ITEM_UNUSABLE', 'This item works only in the dominance event.', 'このアイテムは天下統一大戦でのみ使えます。', NULL, NULL),
  ('BOOST_ITEM_CHOICE_ERROR_DIALOG_DOMINANCE_ITEM_UNUSABLE_OK', 'OK', 'OK', NULL, NULL),
  ('START_UP_BATTLE_RESTART_DES', 'A battle was left unfinished. It starts again.', '中断された戦闘があります。戦闘を再開します。', NULL, NULL),
  ('START_UP_BATTLE_RESTART_OK', 'OK', 'OK', NULL, NULL),
  ('START_UP_BATTLE_RESTART_INVALID_DES', 'The battle left unfinished cannot start again.', '中断された戦闘を再開できませんでした。', NULL, NULL),
  ('START_UP_BATTLE_RESTART_INVALID_OK', 'OK', 'OK', NULL, NULL),
  ('BOOST_ITEM_CHOICE_DIALOG_RESOURCE', 'Resources', '資源', NULL, NULL),
  ('BOOST_ITEM_CHOICE_DIALOG_HERO', 'Heroes', '武将', NULL, NULL),
  ('BOOST_ITEM_CHOICE_DIALOG_EVENT_SCORE', 'Event points', 'イベント得点', NULL, NULL),
  ('BOOST_ITEM_BUY_COMPLETED_DIALOG', 'The item is bought.', 'アイテムを購入しました。', NULL, NULL);
-- The dominance event's easy tutorial (the event names tutorial 0), shown with its start effect.
INSERT INTO event_easy_tutorial_m (tutorial_id, page_number, asset_bundle, graphic, title, description) VALUES
  (0, 1, '', '', 'DOMINANCE_TUTORIAL_TITLE_1', 'DOMINANCE_TUTORIAL_1');
INSERT INTO dic_m (dic_key, en, ja, zht, ko) VALUES
  ('DOMINANCE_TUTORIAL_TITLE_1', 'War of the Isles', '島々の大戦', NULL, NULL),
  ('DOMINANCE_TUTORIAL_1', 'Fight the rivals on the world map for points, and rank among the players.', 'ワールドマップのライバルと戦って得点を集め、順位を競いましょう。', NULL, NULL);
-- Arena and sync battles (arena/sync): the words of the arena's result (the draw's title, the
-- class change match's counts, where to go next), ranking and rewards screens.
INSERT INTO dic_m (dic_key, en, ja, zht, ko) VALUES
  ('ARENA_RESULT_DRAW_TITLE', 'Draw', '引き分け', NULL, NULL),
  ('ARENA_RESULT_INFO_COUNT_PROMOTION', 'Battles left: {0}', '残り対戦数：{0}', NULL, NULL),
  ('ARENA_RESULT_INFO_PROMOTION_DES', 'Wins to promotion: {0}', '昇格まであと{0}勝', NULL, NULL),
  ('ARENA_RESULT_INFO_COUNT_DEMOTION', 'Battles left: {0}', '残り対戦数：{0}', NULL, NULL),
  ('ARENA_RESULT_INFO_DEMOTION_DES', 'Wins to stay: {0}', '残留まであと{0}勝', NULL, NULL),
  ('ARENA_RESULT_DIALOG_MOVE_DES', 'Where next?', '次はどうしますか？', NULL, NULL),
  ('ARENA_RESULT_DIALOG_MOVE_REMATCH', 'Fight again', 'もう一度対戦', NULL, NULL),
  ('ARENA_RESULT_DIALOG_MOVE_LOBBY', 'Arena', 'アリーナへ', NULL, NULL),
  ('ARENA_RESULT_DIALOG_MOVE_CITY', 'City', '街へ', NULL, NULL),
  ('ARENA_RANKING_TITLE', 'Arena ranking', 'アリーナランキング', NULL, NULL),
  ('ARENA_RANKING_BTN_TOP', 'Top', 'トップ', NULL, NULL),
  ('ARENA_RANKING_DIAROG_BLANK', 'No one is ranked yet.', 'ランキングはまだありません。', NULL, NULL),
  ('ARENA_REWARD_TITLE', 'Arena rewards', 'アリーナ報酬', NULL, NULL);
INSERT INTO ui_dic_mapping_m (ui_key, dic_key) VALUES
  ('ARENA_RESULT_DRAW_TITLE', 'ARENA_RESULT_DRAW_TITLE'), ('ARENA_RESULT_INFO_COUNT_PROMOTION', 'ARENA_RESULT_INFO_COUNT_PROMOTION'),
  ('ARENA_RESULT_INFO_PROMOTION_DES', 'ARENA_RESULT_INFO_PROMOTION_DES'), ('ARENA_RESULT_INFO_COUNT_DEMOTION', 'ARENA_RESULT_INFO_COUNT_DEMOTION'),
  ('ARENA_RESULT_INFO_DEMOTION_DES', 'ARENA_RESULT_INFO_DEMOTION_DES'), ('ARENA_RESULT_DIALOG_MOVE_DES', 'ARENA_RESULT_DIALOG_MOVE_DES'),
  ('ARENA_RESULT_DIALOG_MOVE_REMATCH', 'ARENA_RESULT_DIALOG_MOVE_REMATCH'), ('ARENA_RESULT_DIALOG_MOVE_LOBBY', 'ARENA_RESULT_DIALOG_MOVE_LOBBY'),
  ('ARENA_RESULT_DIALOG_MOVE_CITY', 'ARENA_RESULT_DIALOG_MOVE_CITY'), ('ARENA_RANKING_TITLE', 'ARENA_RANKING_TITLE'),
  ('ARENA_RANKING_BTN_TOP', 'ARENA_RANKING_BTN_TOP'), ('ARENA_RANKING_DIAROG_BLANK', 'ARENA_RANKING_DIAROG_BLANK'),
  ('ARENA_REWARD_TITLE', 'ARENA_REWARD_TITLE');

-- The time an age takes, in the age dialog's conditions ({0} the first unit, {1} the second).
INSERT INTO ui_dic_mapping_m (ui_key, dic_key) VALUES
  ('TIME_RELATIVE_DISPLAY_CONDITION_S', 'TIME_RELATIVE_DISPLAY_CONDITION_S'),
  ('TIME_RELATIVE_DISPLAY_CONDITION_M', 'TIME_RELATIVE_DISPLAY_CONDITION_M'),
  ('TIME_RELATIVE_DISPLAY_CONDITION_H', 'TIME_RELATIVE_DISPLAY_CONDITION_H'),
  ('TIME_RELATIVE_DISPLAY_CONDITION_H_M', 'TIME_RELATIVE_DISPLAY_CONDITION_H_M'),
  ('TIME_RELATIVE_DISPLAY_CONDITION_D', 'TIME_RELATIVE_DISPLAY_CONDITION_D'),
  ('TIME_RELATIVE_DISPLAY_CONDITION_D_H', 'TIME_RELATIVE_DISPLAY_CONDITION_D_H');
INSERT INTO dic_m (dic_key, en, ja, zht, ko) VALUES
  ('TIME_RELATIVE_DISPLAY_CONDITION_S', '{0} seconds', '{0}秒', NULL, NULL),
  ('TIME_RELATIVE_DISPLAY_CONDITION_M', '{0} minutes', '{0}分', NULL, NULL),
  ('TIME_RELATIVE_DISPLAY_CONDITION_H', '{0} hours', '{0}時間', NULL, NULL),
  ('TIME_RELATIVE_DISPLAY_CONDITION_H_M', '{0} hours {1} minutes', '{0}時間{1}分', NULL, NULL),
  ('TIME_RELATIVE_DISPLAY_CONDITION_D', '{0} days', '{0}日', NULL, NULL),
  ('TIME_RELATIVE_DISPLAY_CONDITION_D_H', '{0} days {1} hours', '{0}日{1}時間', NULL, NULL);
-- Battles (issue 23, ids 40-49): the words of the honor ranking from the menu (refused before the
-- first async win) and of a raid's intercept.
INSERT INTO ui_dic_mapping_m (ui_key, dic_key) VALUES
  ('CITY_ERROR_RANKING_BEFORE_OPEN_DES', 'CITY_ERROR_RANKING_BEFORE_OPEN_DES'),
  ('CITY_ERROR_RANKING_BEFORE_OPEN_OK', 'CITY_ERROR_RANKING_BEFORE_OPEN_OK'),
  ('LEAGUE_RANKING_MAIN_TITLE', 'LEAGUE_RANKING_MAIN_TITLE'),
  ('ROB_BEFORE_BATTLE_TITLE', 'ROB_BEFORE_BATTLE_TITLE');
INSERT INTO dic_m (dic_key, en, ja, zht, ko) VALUES
  ('CITY_ERROR_RANKING_BEFORE_OPEN_DES', 'The ranking opens after your first skirmish won.', 'ランキングは合戦に初めて勝利すると開放されます。', NULL, NULL),
  ('CITY_ERROR_RANKING_BEFORE_OPEN_OK', 'OK', 'OK', NULL, NULL),
  ('LEAGUE_RANKING_MAIN_TITLE', 'Honor ranking', '名声ランキング', NULL, NULL),
  ('ROB_BEFORE_BATTLE_TITLE', 'Intercept', '迎撃', NULL, NULL);
-- The words of the dominance event's information and ranking screens.
INSERT INTO ui_dic_mapping_m (ui_key, dic_key) VALUES
  ('DOMINANCE_DIVISION_40', 'DOMINANCE_DIVISION_40'),
  ('DOMINANCE_EVENT_INFO_TITLE', 'DOMINANCE_EVENT_INFO_TITLE'),
  ('DOMINANCE_RANK_BOARD_CLASS_TITLE', 'DOMINANCE_RANK_BOARD_CLASS_TITLE'),
  ('DOMINANCE_RANK_BOARD_TOTAL_RANK_TAB', 'DOMINANCE_RANK_BOARD_TOTAL_RANK_TAB'),
  ('DOMINANCE_RANK_BOARD_HIGHSCORE_RANK_TAB', 'DOMINANCE_RANK_BOARD_HIGHSCORE_RANK_TAB'),
  ('DOMINANCE_RANK_BOARD_CLEAR_TIME_RANK_TAB', 'DOMINANCE_RANK_BOARD_CLEAR_TIME_RANK_TAB'),
  ('DOMINANCE_RANK_BOARD_CLASS_CHANGE_BUTTON', 'DOMINANCE_RANK_BOARD_CLASS_CHANGE_BUTTON');
INSERT INTO dic_m (dic_key, en, ja, zht, ko) VALUES
  ('DOMINANCE_EVENT_INFO_TITLE', 'Event', 'イベント情報', NULL, NULL),
  ('DOMINANCE_RANK_BOARD_CLASS_TITLE', 'Ranking', 'ランキング', NULL, NULL),
  ('DOMINANCE_RANK_BOARD_TOTAL_RANK_TAB', 'Total', '合計', NULL, NULL),
  ('DOMINANCE_RANK_BOARD_HIGHSCORE_RANK_TAB', 'High score', 'ハイスコア', NULL, NULL),
  ('DOMINANCE_RANK_BOARD_CLEAR_TIME_RANK_TAB', 'Clear time', 'クリアタイム', NULL, NULL),
  ('DOMINANCE_RANK_BOARD_CLASS_CHANGE_BUTTON', 'Divisions', 'クラス切替', NULL, NULL);
-- Battles (issue 23): the advice a lost async battle shows before its end is reported.
INSERT INTO lose_text_m (graphic, dic_key) VALUES ('tips-lose-40', 'BATTLE_LOSE_TEXT_40');
INSERT INTO dic_m (dic_key, en, ja, zht, ko) VALUES
  ('BATTLE_LOSE_TEXT_40', 'Train more soldiers and level up your heroes before the next battle.', '次の合戦の前に兵士を訓練し、武将のレベルを上げましょう。', NULL, NULL);
-- Alliances (issue 24): the words of a lost battle's tips buttons (a lost revenge's way back to
-- the city) and of the class's resource bonus that a revenge's result shows (percent).
INSERT INTO ui_dic_mapping_m (ui_key, dic_key) VALUES
  ('CAMPAIGN_LOSE_CITY', 'CAMPAIGN_LOSE_CITY'),
  ('CAMPAIGN_LOSE_WORLD_MAP', 'CAMPAIGN_LOSE_WORLD_MAP'),
  ('BATTLE_LOSE_RESULT_BUTTON', 'BATTLE_LOSE_RESULT_BUTTON'),
  ('BATTLE_RESULT_RESOUCE_BONUS_TEXT', 'BATTLE_RESULT_RESOUCE_BONUS_TEXT');
INSERT INTO dic_m (dic_key, en, ja, zht, ko) VALUES
  ('CAMPAIGN_LOSE_CITY', 'To the city', '街へ', NULL, NULL),
  ('CAMPAIGN_LOSE_WORLD_MAP', 'To the world map', 'ワールドマップへ', NULL, NULL),
  ('BATTLE_LOSE_RESULT_BUTTON', 'To the result', '結果へ', NULL, NULL),
  ('BATTLE_RESULT_RESOUCE_BONUS_TEXT', 'Class bonus +{0}%', 'クラスボーナス +{0}%', NULL, NULL);
-- Battles (issue 23): the words of a dominance battle's result ({0} a rate or base points, {1} a
-- rate), of the event's daily and ranking rewards and rankings ({0} the division), and of a change
-- of rivals refused while the event is on.
INSERT INTO ui_dic_mapping_m (ui_key, dic_key) VALUES
  ('DOMINANCE_RESULT_TITLE', 'DOMINANCE_RESULT_TITLE'),
  ('DOMINANCE_RESULT_RATE', 'DOMINANCE_RESULT_RATE'),
  ('DOMINANCE_RESULT_POINT_RATE', 'DOMINANCE_RESULT_POINT_RATE'),
  ('DOMINANCE_RESULT_POINT_RATE_DEFEAT', 'DOMINANCE_RESULT_POINT_RATE_DEFEAT'),
  ('DOMINANCE_RESULT_AXIS_CLEAR_TIME', 'DOMINANCE_RESULT_AXIS_CLEAR_TIME'),
  ('DOMINANCE_RESULT_AXIS_CIVILIZATION', 'DOMINANCE_RESULT_AXIS_CIVILIZATION'),
  ('DOMINANCE_RESULT_AXIS_HERO', 'DOMINANCE_RESULT_AXIS_HERO'),
  ('DOMINANCE_ACHIEVEMENT_REWARD_BOARD_CLASS_TITLE', 'DOMINANCE_ACHIEVEMENT_REWARD_BOARD_CLASS_TITLE'),
  ('DOMINANCE_RANK_REWARD_BOARD_CLASS_TITLE', 'DOMINANCE_RANK_REWARD_BOARD_CLASS_TITLE'),
  ('DOMINANCE_RANK_BOARD_TOTAL_POINT', 'DOMINANCE_RANK_BOARD_TOTAL_POINT'),
  ('DOMINANCE_RANK_BOARD_HIGHSCORE', 'DOMINANCE_RANK_BOARD_HIGHSCORE'),
  ('DOMINANCE_RANK_BOARD_BEST_TIME', 'DOMINANCE_RANK_BOARD_BEST_TIME'),
  ('DOMINANCE_RANK_BOARD_BACK_TOP_BUTTON', 'DOMINANCE_RANK_BOARD_BACK_TOP_BUTTON'),
  ('DOMINANCE_ERROR_EVENT_START_BEFORE_BATTLE_DIALOG_DES', 'DOMINANCE_ERROR_EVENT_START_BEFORE_BATTLE_DIALOG_DES'),
  ('DOMINANCE_ERROR_EVENT_START_BEFORE_BATTLE_DIALOG_OK', 'DOMINANCE_ERROR_EVENT_START_BEFORE_BATTLE_DIALOG_OK');
INSERT INTO dic_m (dic_key, en, ja, zht, ko) VALUES
  ('DOMINANCE_RESULT_TITLE', 'Event battle', '大戦の成績', NULL, NULL),
  ('DOMINANCE_RESULT_RATE', 'x{0}', '×{0}', NULL, NULL),
  ('DOMINANCE_RESULT_POINT_RATE', '{0} x {1}', '{0} × {1}', NULL, NULL),
  ('DOMINANCE_RESULT_POINT_RATE_DEFEAT', 'Defeat x{0}', '敗北 ×{0}', NULL, NULL),
  ('DOMINANCE_RESULT_AXIS_CLEAR_TIME', 'Clear time', 'クリアタイム', NULL, NULL),
  ('DOMINANCE_RESULT_AXIS_CIVILIZATION', 'Civilization', '文明', NULL, NULL),
  ('DOMINANCE_RESULT_AXIS_HERO', 'Heroes', '武将', NULL, NULL),
  ('DOMINANCE_ACHIEVEMENT_REWARD_BOARD_CLASS_TITLE', 'Daily rewards ({0})', '達成報酬（{0}）', NULL, NULL),
  ('DOMINANCE_RANK_REWARD_BOARD_CLASS_TITLE', 'Ranking rewards ({0})', 'ランキング報酬（{0}）', NULL, NULL),
  ('DOMINANCE_RANK_BOARD_TOTAL_POINT', 'Total points', '合計ポイント', NULL, NULL),
  ('DOMINANCE_RANK_BOARD_HIGHSCORE', 'High score', 'ハイスコア', NULL, NULL),
  ('DOMINANCE_RANK_BOARD_BEST_TIME', 'Best time', 'ベストタイム', NULL, NULL),
  ('DOMINANCE_RANK_BOARD_BACK_TOP_BUTTON', 'Top', 'トップへ', NULL, NULL),
  ('DOMINANCE_ERROR_EVENT_START_BEFORE_BATTLE_DIALOG_DES', 'Rivals do not change while the event is on.', '大戦の開催中はライバルを変更できません。', NULL, NULL),
  ('DOMINANCE_ERROR_EVENT_START_BEFORE_BATTLE_DIALOG_OK', 'OK', 'OK', NULL, NULL);
