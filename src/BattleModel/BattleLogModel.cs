/*
 * Keeps one shared queue of battle log entries for display. Initialize creates the instance,
 * AddLog turns a model and log type into a localized message plus a background sprite chosen by
 * the model's side, and consumers read entries with Dequeue while LogCount is above zero.
 * OnDestroy only clears the queue and leaves Instance in place.
 */
using System;
using System.Collections.Generic;

namespace BattleModel
{
    public class BattleLogModel
    {
        /// <summary>
        /// One bit per type, with None taking 1, so the others start at 1 &lt;&lt; 1. The message
        /// and background switches match only single values, so a combined value gets an empty
        /// message and background.
        /// </summary>
        [Flags]
        public enum LogType
        {
            None = 1,                   // 色変え。前に有効なやつがいると消える
            Sortie = 1 << 1,            // 出撃
            HeroDestroy = 1 << 2,       // 英雄討伐
            BuildComplete = 1 << 3,     // 建築完了
            BuildingDestroy = 1 << 4,   // 建築物破壊
            WeaponSortie = 1 << 5,      // 兵器出撃
            WeaponDestroy = 1 << 6,     // 兵器破壊
            GarrisonHPRate50 = 1 << 7,  // 守備隊HPが残り50%
            GarrisonHPRate25 = 1 << 8,  // 守備隊HPが残り25%
            DefencedBuildingHPRate50 = 1 << 9, // 防衛建物HPが残り50%
            DefencedBuildingHPRate25 = 1 << 10, // 防衛建物HPが残り25%
            TargetBuildingHPRate50 = 1 << 11, // 目標建物HPが残り50%
            TargetBuildingHPRate25 = 1 << 12, // 目標建物HPが残り25%
            DefencedBuildingLastOne = 1 << 13, // 味方の防衛建物残り一つ
            DefencedHeroLastOne = 1 << 14, // 味方の防衛隊残り一つ
            Respawn = 1 << 15,          // 英雄が再出撃可能になった
        }

        public struct LogInfo
        {
            public BattleBasicModel TargetModel;

            public LogType Type;

            public string Message;

            public UILabelAOE.FontColorType FontColor;

            public string BgGraphic;

            public bool IsSpecialEffect;

            public LogInfo(BattleBasicModel targetModel, LogType type, string message,
                UILabelAOE.FontColorType fontColor, string bgGraphic)
            {
                TargetModel = targetModel;
                Type = type;
                Message = message;
                FontColor = fontColor;
                BgGraphic = bgGraphic;
                // True only with the positive destroy background, which GetBackgroundGraphic gives
                // when a non-player hero, building or weapon is destroyed.
                IsSpecialEffect = BgGraphic == BgSpritePositiveDestroy;
            }
        }

        /// <summary>
        /// Posi backgrounds go with events good for the player and nega ones with bad events; the
        /// destroy variants mark losses and the half variants mark HP warnings.
        /// </summary>
        private const string BgSpritePositive = "bg-battle-log-posi";
        private const string BgSpriteNegative = "bg-battle-log-nega";
        private const string BgSpritePositiveDestroy = "bg-battle-log-posi-destroy";
        private const string BgSpriteNegativeDestroy = "bg-battle-log-nega-destroy";
        private const string BgSpritePositiveHalf = "bg-battle-log-posi-half";
        private const string BgSpriteNegativeHalf = "bg-battle-log-nega-half";

        private Queue<LogInfo> logQueue;

        /// <summary>
        /// Private, so the only instance is the one Initialize creates.
        /// </summary>
        private BattleLogModel()
        {
            logQueue = new Queue<LogInfo>();
        }

        public static BattleLogModel Instance { get; private set; }

        public int LogCount { get { return logQueue.Count; } }

        public static void Initialize()
        {
            Instance = new BattleLogModel();
        }

        public static void OnDestroy()
        {
            // Requires Initialize to have run, since Instance is read without a check.
            Instance.logQueue.Clear();
        }

        public LogInfo Dequeue()
        {
            // Queue.Dequeue throws InvalidOperationException when the queue is empty, so callers
            // check LogCount first.
            return logQueue.Dequeue();
        }

        public void AddLog(BattleBasicModel model, LogType type, int? value = null)
        {
            bool isPlayer = false;
            // A null model is treated as the enemy side; for example, a Sortie log then gets the
            // enemy message and the negative background.
            if (model != null)
            {
                isPlayer = model.IsPlayerGroup();
            }

            // ログの背景。赤か緑。
            string bgGraphic = GetBackgroundGraphic(isPlayer, type);

            // Font color is always Default here; value, when given, is formatted into the
            // localized text.
            logQueue.Enqueue(new LogInfo(model, type, GetLogMessage(type, isPlayer, value), UILabelAOE.FontColorType.Default, bgGraphic));
        }

        private string GetLogMessage(LogType type, bool isPlayer, int? value)
        {
            string message = string.Empty;
            switch (type)
            {
                case LogType.Sortie:
                    message = isPlayer ? "BATTLE_LOG_DEPARTURE_MY_HERO" : "BATTLE_LOG_DEPARTURE_EN_HERO";
                    break;
                case LogType.HeroDestroy:
                    message = isPlayer ? "BATTLE_LOG_ESCAPE_MY_HERO" : "BATTLE_LOG_ESCAPE_EN_HERO";
                    break;
                case LogType.BuildComplete:
                    message = isPlayer ? "BATTLE_LOG_COMPLETE_MY_BUILDING" : "BATTLE_LOG_COMPLETE_EN_BUILDING";
                    break;
                case LogType.BuildingDestroy:
                    message = isPlayer ? "BATTLE_LOG_BROKEN_MY_BUILDING" : "BATTLE_LOG_BROKEN_EN_BUILDING";
                    break;
                case LogType.WeaponSortie:
                    message = isPlayer ? "BATTLE_LOG_DEPARTURE_MY_SIEGE" : "BATTLE_LOG_DEPARTURE_EN_SIEGE";
                    break;
                case LogType.WeaponDestroy:
                    message = isPlayer ? "BATTLE_LOG_BROKEN_MY_SIEGE" : "BATTLE_LOG_BROKEN_EN_SIEGE";
                    break;
                case LogType.GarrisonHPRate50:
                case LogType.GarrisonHPRate25:
                    message = isPlayer ? "BATTLE_LOG_DYING_MY_GARRISON" : "BATTLE_LOG_DYING_EN_GARRISON";
                    break;
                case LogType.DefencedBuildingHPRate50:
                case LogType.DefencedBuildingHPRate25:
                    message = "BATTLE_LOG_DYING_MY_DEFENSE_TARGET";
                    break;
                case LogType.TargetBuildingHPRate50:
                case LogType.TargetBuildingHPRate25:
                    message = "BATTLE_LOG_DYING_EN_DEFENSE_TARGET";
                    break;
                case LogType.DefencedBuildingLastOne:
                    message = "BATTLE_LOG_LAST_ONE_MY_DEFENSE_TARGET";
                    break;
                case LogType.DefencedHeroLastOne:
                    message = "BATTLE_LOG_LAST_ONE_MY_ARMY";
                    break;
                case LogType.Respawn:
                    message = "BATTLE_LOG_READY_MY_ARMY";
                    break;
            }

            string text = string.Empty;
            // Types without a case leave the key empty, so the text stays empty and no dictionary
            // lookup is made.
            if (!string.IsNullOrEmpty(message))
            {
                text = DMUtility.GetDicMappedString(message);
            }
            if (value != null)
            {
                // Example: a localized text with a {0} placeholder and value 3 yields the text
                // with 3 in its place; without a value the text is returned unchanged.
                text = string.Format(text, value.Value);
            }
            return text;
        }

        private string GetBackgroundGraphic(bool isPlayer, LogType type)
        {
            switch (type)
            {
                case LogType.Sortie:
                    return isPlayer ? BgSpritePositive : BgSpriteNegative;
                case LogType.HeroDestroy:
                    // Destruction is inverted: a player's loss gets the negative destroy sprite
                    // and an enemy's loss the positive one.
                    return isPlayer ? BgSpriteNegativeDestroy : BgSpritePositiveDestroy;
                case LogType.BuildComplete:
                    return isPlayer ? BgSpritePositive : BgSpriteNegative;
                case LogType.BuildingDestroy:
                    return isPlayer ? BgSpriteNegativeDestroy : BgSpritePositiveDestroy;
                case LogType.WeaponSortie:
                    return isPlayer ? BgSpritePositive : BgSpriteNegative;
                case LogType.WeaponDestroy:
                    return isPlayer ? BgSpriteNegativeDestroy : BgSpritePositiveDestroy;
                case LogType.GarrisonHPRate50:
                case LogType.GarrisonHPRate25:
                    return isPlayer ? BgSpriteNegativeHalf : BgSpritePositiveHalf;
                case LogType.DefencedBuildingHPRate50:
                case LogType.DefencedBuildingHPRate25:
                    // Defended and target building warnings ignore the side and are always
                    // negative and positive respectively.
                    return BgSpriteNegativeHalf;
                case LogType.TargetBuildingHPRate50:
                case LogType.TargetBuildingHPRate25:
                    return BgSpritePositiveHalf;
                case LogType.DefencedBuildingLastOne:   // 赤付きなので、BgSpriteNegativeHalf指定
                    return BgSpriteNegativeHalf;
                case LogType.DefencedHeroLastOne:       // 赤付きなので、BgSpriteNegativeHalf指定
                    return BgSpriteNegativeHalf;
                case LogType.Respawn:
                    return BgSpritePositive;
                default:
                    // None and any combined flags fall through to an empty background.
                    return string.Empty;
            }
        }
    }
}
