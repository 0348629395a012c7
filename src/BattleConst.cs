/*
 * Holds the battle's tuning values in one static class: asset paths, sprite and localization keys,
 * distances, timers, scales and danger scores. Many values are built from others, such as
 * BUILDING_SQUARES_SIZE from GROUND_ONE_SQUARES_SIZE, so changing a base value also moves the
 * values built on it. Squared variants let distance checks compare squared magnitudes without
 * taking a square root. Most members are const, so their values are fixed when the code is
 * compiled. The using static directive brings Battle.Hero's nested types into scope, which lets
 * HeroAIGroupID resolve unqualified.
 */
using static Battle.Hero;
using UnityEngine;

/// <summary>
/// Static, so it can't be instantiated; callers use BattleConst.Name, and the nested enum is
/// BattleConst.BuildingDangerType.
/// </summary>
public static class BattleConst
{
    /// <summary>
    /// Starting AI group for heroes; as a const enum value it is fixed when the code is compiled.
    /// </summary>
    public const HeroAIGroupID InitialHeroAI = HeroAIGroupID.ATKMode;

    /// <summary>
    /// Resource paths for the collapse controllers; building and rich floor each use their own
    /// controller.
    /// </summary>
    public const string BUILDING_COLLAPSE_CONTROLLER = "Motions/Collapse/destroy-building-con";

    public const string BUILDING_FLOOR_COLLAPSE_CONTROLLER = "Motions/Collapse/destroy-richfloor-con";

    /// <summary>
    /// Gauge names split by side: the player and enemy use different strings.
    /// </summary>
    public const string GAUGE_HEALTH_PLAYER = "gauge-health-core-player";

    public const string GAUGE_HEALTH_ENEMY = "gauge-health-core-enemy";

    /// <summary>
    /// Thumbnail button names, again one per side.
    /// </summary>
    public const string THUMBNAIL_PLAYER = "btn-unit-player";
    public const string THUMBNAIL_ENEMY = "btn-unit-enemy";

    /// <summary>
    /// Sentinel of -1, which no zero-based array or list index can equal.
    /// </summary>
    public const int INVALID_INDEX = -1;


    //
    // 地面用
    //

    /// <summary>
    /// 仮想空間上の長さ
    /// </summary>
    public const float GROUND_ONE_SQUARES_SIZE = 10.0f;


    /// <summary>
    /// 仮想空間から１ｍでのスケールに変換する為の値
    /// </summary>
    public const float GROUND_ONE_SQUARES_SIZE_SCALE = 0.1f;

    /// <summary>
    /// マップの大きさ横
    /// </summary>
    public const float MAP_WIDTH_MAX = 1280;

    /// <summary>
    /// マップの大きさ縦
    /// </summary>
    public const float MAP_HEIGHT_MAX = 1280;


    //
    // ユニット用
    //


    /// <summary>
    /// ユニット追突間距離判定(固定値なので間違いが無きよう注意する)
    /// タワー最大サイズ (Scalev 1.8f) + ヒーロ最大サイズ( Scale 1.7f))
    /// 100 * 100(いちいちSqrrootするのはコストが高いので)
    /// タップのやつのカーソルではないので
    /// </summary>                        
    public const float UNIT_OVERLAP_TOUCH_DISTANCE_SQR = 10000.0f;

    //
    // 視界用
    //


    /// <summary>
    /// 光アタリの RenderTexture 横　ピクセル数
    /// </summary>
    public const int EYESIGHT_TEXTURE_WIDTH = 32;
    /// <summary>
    /// 光アタリの RenderTexture 高さ ピクセル数
    /// </summary>
    public const int EYESIGHT_TEXTURE_HEIGHT = 32;


    /// <summary>
    /// 視界用のマップ描画でマップをマス目に分ける時、1マスに何ブロック入っているか
    /// (EYESIGHT_TEXTURE_XXXX(32) / EYESIGHT_MASS_SIZE(8) = 4) になる
    /// </summary>
    public const int EYESIGHT_MASS_SIZE = 8;

    /// <summary>
    /// 視界用のマップ描画でマスの外側に入れるマスの数(通常ブロック用)
    /// EYESIGHT_MASS_SIZE(8) + (EYESIGHT_MARGIN(5) * 2) = 18
    /// </summary>
    public const int EYESIGHT_MARGIN = 5;

    /// <summary>
    /// A literal 40 with the same value as BUILDING_SQUARES_SIZE_HALF, but it doesn't follow
    /// changes to GROUND_ONE_SQUARES_SIZE.
    /// </summary>
    public const float EYESIGHT_HALF_BLOCK_SIZE = 40.0f;

    /// <summary>
    /// 600 seconds is ten minutes.
    /// </summary>
    public const int TIME_LIMIT_DEFAULT_SEC = 600;

    /// <summary>
    /// 30 seconds, an int like the default limit above.
    /// </summary>
    public const int TIME_LIMIT_BLINKING_SEC = 30;

    /// <summary>
    /// Radius of 40; the squared form below and SOLDIER_ATTACK_DISTANCE are both built from it.
    /// </summary>
    public const float MOVE_TARGET_AREA_RADIUS = 40f;

    /// <summary>
    /// 40 * 40 = 1600, worked out when the code is compiled, for comparison against squared
    /// distances.
    /// </summary>
    public const float MOVE_TARGET_AREA_SQR_RADIUS = MOVE_TARGET_AREA_RADIUS * MOVE_TARGET_AREA_RADIUS;


    /// <summary>
    /// ユニットの近く判定の距離
    /// </summary>
    public const float NEIGHBOR_DISTANCE = 10f;
    /// <summary>
    /// ユニットの近く判定の2乗距離
    /// </summary>
    public const float NEIGHBOR_SQR_DISTANCE = NEIGHBOR_DISTANCE * NEIGHBOR_DISTANCE;


    /// <summary>
    /// ターゲットに到着したと見なす距離
    /// 攻撃対象を確認する範囲
    /// </summary>
    public const float TARGET_RADIUS = 40f;


    /// <summary>
    /// ブロック消したとき自分の周りの敵死亡時間
    /// </summary>
    public const float SKILL_SELF_DESTRUCT_RANGE = 100;


    /// <summary>
    /// 毒ダメージの周期秒
    /// </summary>
    public const float POISON_DAMAGE_FREQUENCY_SEC = 1;

    /// <summary>
    /// Base part of the tap radius; the total is the base plus the zoom part.
    /// </summary>
    public const float UNIT_TAP_CIRCLE_RADIUS_BASE = 30f;

    /// <summary>
    /// Added to the base, not multiplied by it.
    /// </summary>
    public const float UNIT_TAP_CIRCLE_RADIUS_ZOOM_VALUE = 20f;

    /// <summary>
    /// 30 + 20 = 50.
    /// </summary>
    public const float UNIT_TAP_CIRCLE_RADIUS = UNIT_TAP_CIRCLE_RADIUS_BASE + UNIT_TAP_CIRCLE_RADIUS_ZOOM_VALUE;

    /// <summary>
    /// 50 * 50 = 2500, for squared-distance hit tests.
    /// </summary>
    public const float UNIT_TAP_CIRCLE_RADIUS_SQR = UNIT_TAP_CIRCLE_RADIUS * UNIT_TAP_CIRCLE_RADIUS;

    /// <summary>
    /// Negative on purpose: -140, an offset in the opposite direction to a positive distance.
    /// </summary>
    public const int HERO_SORTIE_DISPACE_DISTANCE = -140;


    /// <summary>
    /// ユニットの大きさ(移動判定を無限大に近づける)の表示比率
    /// </summary>
    public const float UNIT_SCALE = 8.0f;

    //
    // 建物用
    //

    /// <summary>
    /// ユニットを作るときに使用する。最低限開けるべき穴のサイズになっている
    /// </summary>
    public const float BUILDING_SQUARES_SIZE = GROUND_ONE_SQUARES_SIZE * 8;

    /// <summary>
    /// BUILDING_SQUARES_SIZE の中心位置
    /// </summary>
    public const float BUILDING_SQUARES_SIZE_HALF = BUILDING_SQUARES_SIZE / 2;

    /// <summary>
    /// BUILDING_SQUARES_SIZE の中心位置-2乗
    /// </summary>
    public const float BUILDING_SQUARES_SIZE_HALF_SQR = BUILDING_SQUARES_SIZE_HALF * BUILDING_SQUARES_SIZE_HALF;

    /// <summary>
    /// 出撃時いつもの半径より大きめにとってあるが、敵視線処理以外ではいつもの半径を使用する為、
    /// ゲームにとってはその辺の調整に使用している。
    /// </summary>
    public const float BUILDING_SQUARES_SIZE_GAIN_ON_SORTIE = 1.3f;

    /// <summary>
    /// 40 * 1.3 = 52, larger than the usual half size of 40.
    /// </summary>
    public const float BUILDING_SQUARES_SIZE_HALF_ON_SORTIE = BUILDING_SQUARES_SIZE_HALF * BUILDING_SQUARES_SIZE_GAIN_ON_SORTIE;


    /// <summary>
    /// 建物の横サイズのマス目数
    /// </summary>
    public const int BUILDING_MASS_SIZE = 8;


    //
    // 資源用
    //


    public const float RESOURCE_LAND_SIZE = GROUND_ONE_SQUARES_SIZE * 8;
    /// <summary>
    /// Mirrors BUILDING_MASS_SIZE (8), and RESOURCE_LAND_SIZE comes out at 10 * 8 = 80, the same as
    /// BUILDING_SQUARES_SIZE.
    /// </summary>
    public const int RESOURCE_LAND_MASS_SIZE = 8;



    /// <summary>
    ///　マス目にする場合にどの程度の間を開けるか 仮想空間上の長さ
    /// </summary>
    public const int BUILDING_AREA_MARGIN_MASS_SIZE = 1;


    /// <summary> 危険度更新時間 </summary> 		
    public const float BUILDING_DANGER_AREA_UPDATE_TIME = 7f;

    /// <summary> 危険度影響半径 </summary> 		
    public const float BUILDING_DANGER_AREA_RADIUS = 300;

    /// <summary> 初期値 </summary> 		
    public const int BUILDING_DANGER_INITIAL_VALUE = 70;

    /// <summary> 減少値 </summary> 		
    public const int BUILDING_DANGER_FIRST_DECREMENT_VALUE = -3;

    /// <summary> 増加値 </summary> 		
    public const int BUILDING_DANGER_SECOND_DECREMENT_VALUE = -3;

    /// <summary> 砦 </summary> 		
    public const int BUILDING_DANGER_ENEMY_GARRISON = 100;

    /// <summary> 前線基地 </summary> 		
    public const int BUILDING_DANGER_ENEMY_FRONTLINE = 60;

    /// <summary> 監視塔 </summary> 		
    public const int BUILDING_DANGER_ENEMY_WATCHTOWER = 20;

    /// <summary> 軍事工廠 </summary> 		
    public const int BUILDING_DANGER_ENEMY_WORKSHOP = 30;

    /// <summary> 砦 </summary> 		
    public const int BUILDING_DANGER_PLAYER_GARRISON = 0;

    /// <summary> 前線基地 </summary> 		 
    public const int BUILDING_DANGER_PLAYER_FRONTLINE = -30;

    /// <summary> 監視塔 </summary> 		
    public const int BUILDING_DANGER_PLAYER_WATCHTOWER = -10;

    /// <summary> 軍事工廠 </summary> 		
    public const int BUILDING_DANGER_PLAYER_WORKSHOP = -15;

    /// <summary> ヒーロー </summary> 		
    public const int BUILDING_DANGER_ENEMY_HERO = 10;

    /// <summary> スコーピオン </summary> 		
    public const int BUILDING_DANGER_ENEMY_SCORPION = 15;

    /// <summary> 重投石機 </summary> 		
    public const int BUILDING_DANGER_ENEMY_MANGONEL = 15;

    /// <summary> 衝車 </summary> 		
    public const int BUILDING_DANGER_ENEMY_RAM = 15;

    /// <summary> 騎兵 </summary> 		
    public const int BUILDING_DANGER_ENEMY_CANNON = 15;

    /// <summary> ヒーロー </summary> 		
    public const int BUILDING_DANGER_PLAYER_HERO = 0;

    /// <summary> スコーピオン </summary> 		
    public const int BUILDING_DANGER_PLAYER_SCORPION = 0;

    /// <summary> 重投石機 </summary> 		
    public const int BUILDING_DANGER_PLAYER_MANGONEL = 0;

    /// <summary> 衝車 </summary> 		
    public const int BUILDING_DANGER_PLAYER_RAM = 0;

    /// <summary> 騎兵 </summary> 		
    public const int BUILDING_DANGER_PLAYER_CANNON = 0;


    /// <summary> 危険度 </summary> 		
    public enum BuildingDangerType
    {
        /// <summary>
        /// Levels rise in step with their values (10, 35, 70, 90, 100); level3's value, 70, equals
        /// BUILDING_DANGER_INITIAL_VALUE.
        /// </summary>
        level1 = 10,
        level2 = 35,
        level3 = 70,
        level4 = 90,
        level5 = 100
    }

    // 危険と認識する敵までの直線距離
    public const int RESOURCE_BUILDING_SEARCH_ENEMY_DISTANCE = 300;
    /// <summary>
    /// 300 * 300 = 90000, well within the int range.
    /// </summary>
    public const int RESOURCE_BUILDING_SEARCH_ENEMY_DISTANCE_SQR = RESOURCE_BUILDING_SEARCH_ENEMY_DISTANCE * RESOURCE_BUILDING_SEARCH_ENEMY_DISTANCE;
    /// <summary>
    /// Two timers in seconds: 5 and 10.
    /// </summary>
    public const float RESOURCE_LAND_DANGER_UPDATE_SEC = 5.0f;

    /// <summary>
    /// Held for 10 seconds, twice RESOURCE_LAND_DANGER_UPDATE_SEC.
    /// </summary>
    public const float RESOURCE_LAND_DAMAGED_DANGER_KEEP_SEC = 10.0f;

    // 資源増やすときに使う
    public const int RESOURCE_BUILDING_SEND_DANGER_DISTANCE_SQR = 300 * 300;

    /// <summary>
    /// Garrison arrow values: a time of 5 and a starting Y of 30.
    /// </summary>
    public const float GARRISON_ARROW_TIME = 5f;

    /// <summary>
    /// A Y value, used on the vertical axis, unlike the XZ offsets in ATTACK_POSITION_40.
    /// </summary>
    public const float GARRISON_ARROW_START_POS_Y = 30;

    //
    // 建物の大きさ用
    //

    public const float BUILDING_AREA_SCALE = 2f;

    /// <summary>
    /// Two building scales: the general one (1.6) and a larger one for the garrison (1.9).
    /// </summary>
    public const float BUILDING_SCALE = 1.6f;

    /// <summary>
    /// 1.9 against the general 1.6.
    /// </summary>
    public const float BUILDING_GARRISON_SCALE = 1.9f;


    /// <summary>
    /// パスの道(オブジェクト)の太さ用
    /// </summary>
    public const float BUILDING_OVERLAP_SIZE = 56.569F;

    /// <summary>
    /// パスの道(オブジェクト)の太さ用
    /// </summary>
    public const float HERO_OVERLAP_SIZE = 30f;

    /// <summary>
    /// Zero, so this size adds nothing to any sum it is part of.
    /// </summary>
    public const float HERO_OVERLAP_ATTACK_RANGE_SIZE = 0;

    /// <summary>
    /// Weapon overlap values: the size (20) and an attack-range size (2.5).
    /// </summary>
    public const float WEAPON_OVERLAP_SIZE = 20f;
    /// <summary>
    /// Nonzero, unlike HERO_OVERLAP_ATTACK_RANGE_SIZE.
    /// </summary>
    public const float WEAPON_OVERLAP_ATTACK_RANGE_SIZE = 2.5f;

    /// <summary>
    /// ベイクするマップステージごとに、仮想マップの道を細くする度合いが代わる用
    /// </summary>
    public const float UNIT_DESTINATION_DISTANCE = 1f;



    //
    // TAG
    //

    public const int UNIT_OVERLAPING_TAG = 2;


    //
    // AI視線方向切替用
    //

    public static readonly Vector3 TAP_CIRCLE_POSITION = new Vector3(0f, 0f, -10f);

    //
    // UnitAI ターゲットとして敵ユニットを見つけたときの移動切換え用
    //

    public const int CHANGE_TARGET_COUNT_FOR_ATTACK_TO_MOVE = 3;


    //
    // 戦闘領域(色々耐久できるのは、この半径の領域に居るをき)
    //
    public const float FIGHT_DISTANCE = 200.0f;


    /// <summary>
    /// One sprite name for each of the four AI modes: attack, defense, search, off.
    /// </summary>
    public const string SPRITE_AI_ATK = "icon-switch-ai-attack";
    public const string SPRITE_AI_DEF = "icon-switch-ai-defense";
    public const string SPRITE_AI_SEARCH = "icon-switch-ai-search";
    public const string SPRITE_AI_OFF = "icon-switch-ai-off";

    /// <summary>
    /// One localization key for each of the same four modes; the order differs from the sprite
    /// list.
    /// </summary>
    public const string AI_ATK_KEY = "BATTLE_AI_STATUS_ATTACK";
    public const string AI_DEF_KEY = "BATTLE_AI_STATUS_DEFENSE";
    public const string AI_OFF_KEY = "BATTLE_AI_STATUS_OFF";
    public const string AI_SEARCH_KEY = "BATTLE_AI_STATUS_SEARCH";

    /// <summary>
    /// Composite format string: string.Format(BR_SPRITE_BASE, 3) gives "txt-num-3"; sign sprites
    /// are separate names.
    /// </summary>
    public const string BR_SPRITE_BASE = "txt-num-{0}";
    public const string BR_SPRITE_PLUS = "txt-num-plus";
    public const string BR_SPRITE_MINUS = "txt-num-minus";

    /// <summary>
    /// Percent thresholds, 50 and 25, as ints.
    /// </summary>
    public const int BATTLE_LOG_HP_THRESHOLD_50 = 50;
    public const int BATTLE_LOG_HP_THRESHOLD_25 = 25;


    // 滑らかな線を表示する際に使用する定数
    /// <summary>
    /// AI部の滑らかな道で分割する距離
    /// <remarks>SMOOTH_PATH_SEGMENT_LENGTH と同等でプレイヤーとAIとで違い制御を行う可能性を考え定義</remarks>
    /// </summary>
    public const int AI_SMOOTH_PATH_SEGMENT_LENGTH = 30;

    /// <summary>
    /// 滑らかな道で分割する距離
    /// </summary>
    public const int SMOOTH_PATH_SEGMENT_LENGTH = 20;

    /// <summary> 道の描く場合の 直線距離に与える影響度を定義
    /// <remarks>
    /// ぬるぬる道計算処理での直線距離、すなわちAI_SMOOTH_PATH_SEGMENT_LENGTHに影響を受ける
    /// </remarks>
    /// </summary>
    public const float SMOOTH_PATH_SEGMENT_LENGTH_RATIO = 1.0f / 12.0f;

    /// <summary>
    /// 12 * 12 = 144, the square of a length of 12, so it compares against squared distances.
    /// </summary>
    public const int SMOOTH_PATH_SEGMENT_COMPLETION_SQR = 12 * 12;

    /// <summary>
    /// 400, a plain (unsquared) distance.
    /// </summary>
    public const float PATH_ANCHOR_SET_DISTANCE = 400f;

    /// <summary>
    /// TacticsのUnitのMoveRemaingDistance &lt; MOVE_END_DISTANCE の場合に移動終了
    /// </summary>
    public const float MOVE_END_DISTANCE = 9f;

    /// <summary>
    /// Alpha of 0.4, within Unity's 0 to 1 color range.
    /// </summary>
    public const float MOVE_POINT_DESELECT_ALPHA = 0.4f;

    /// <summary>
    /// An int, so only whole seconds can be set.
    /// </summary>
    public const int RING_MENU_LONG_TAP_SEC = 1;

    /// <summary>
    /// 移動攻撃可能の距離判定用
    /// </summary>
    public const float SEARCH_ATTACK_BUILDING_DISTANCE = 100.0f;
    /// <summary>
    /// 移動攻撃可能の距離判定用
    /// </summary>
    public const float SEARCH_ATTACK_BUILDING_DISTANCE_SQR = SEARCH_ATTACK_BUILDING_DISTANCE * SEARCH_ATTACK_BUILDING_DISTANCE;

    /// <summary>
    /// An int of 45; fractional values can't be held.
    /// </summary>
    public const int OPEN_EYESIGHT_DANGER_ANGLE = 45;

    /// <summary>
    /// Formation values: 60 and 15.
    /// </summary>
    public const float FORMATION_CONTROLLER_REPULSION = 60f;

    /// <summary>
    /// 15, a plain distance.
    /// </summary>
    public const float FORMATION_CONTROLLER_REAR_LINE_DISTANCE = 15f;

    /// <summary>
    /// ソルジャーの攻撃可能距離
    /// </summary>
    public const float SOLDIER_ATTACK_DISTANCE = MOVE_TARGET_AREA_RADIUS / 8f;

    /// <summary>
    /// ソルジャーの表示直径値
    /// </summary>
    public const float SOLDIER_AREA_DIAMETER = 4f;


    /// <summary>
    /// From here the members are static fields, not const: they can be reassigned at run time, any
    /// change is seen by every reader, and they can't be used where a compile-time constant is
    /// required. Here 0.01 squared is a distance of 0.1.
    /// </summary>
    public static float SOLDIER_FORMATION_NEIGHBOR_DISTANCE_SQR = 0.01F;

    /// <summary>
    /// 30 * 30 = 900.
    /// </summary>
    public static int SOLDIER_FORCE_MOVE_NEAR_HERO_DISTANCE_SQR = 30 * 30;

    /// <summary>
    /// 10 * 10 = 100.
    /// </summary>
    public static int SOLDIER_DISABLE_AREA_DESTINATION_DISTANCE_SQR = 10 * 10;

    /// <summary>
    /// 25 is a plain distance, not squared, unlike its neighbours.
    /// </summary>
    public static int SOLDIER_ACCELERATE_DISTANCE = 25;

    /// <summary>
    /// A float of 1.4, unlike the int fields around it.
    /// </summary>
    public static float SOLDIER_ACCELERATE_SPEED = 1.4f;

    /// <summary>
    /// 200 * 200 = 40000.
    /// </summary>
    public static int SOLDIER_IGNORE_TARGET_DISTANCE_SQR = 200 * 200;

    /// <summary>
    /// A count of 3.
    /// </summary>
    public static int SOLDIER_SOUND_LIMIT_NUM = 3;

    /// <summary>
    /// The readonly modifier fixes only the array reference; code elsewhere can still change its
    /// five elements. Four lie 35 along ±X or ±Z, and the fifth is (-40, 0, -40), all with Y = 0.
    /// </summary>
    public static readonly Vector3[] ATTACK_POSITION_40 = new Vector3[] { new Vector3(0, 0, -35), new Vector3(-35, 0, 0), new Vector3(0, 0, 35), new Vector3(35, 0, 0), new Vector3(-40, 0, -40) };
    /// <summary>
    /// 40, the same figure as TARGET_RADIUS and MOVE_TARGET_AREA_RADIUS, but held as an int.
    /// </summary>
    public const int EVENT_POINT_RADIUS = 40;

    /// <summary>
    /// カーソルユニット追従選択外周操作棒の大きさ(ユニットの大きさ半径基準)
    /// </summary>
    public const int UI_CURSOR_UNIT_SCALE = 10;

    /// <summary>
    /// カーソルユニット追従選択外周操作棒の大きさ(タワー半径基準)
    /// </summary>
    public const int UI_CURSOR_BUILDING_SCALE = 8;
}
