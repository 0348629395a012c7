/*
 * Wraps one parameter-override master record as a timed battle-experience bonus and derives its
 * figures from that record. Rate and AdditionalPercentRate come from parameter_value, EventType
 * from parameter_key, and RemainingTime and IsNearTheEnd compare the record's end against
 * G.Clock.Now. Nothing is cached, so every read reflects the current clock and the stored master.
 */
using System;
using DataModelImplements;
using Sisters;
using UnityEngine;

using RemainingTime = System.Int64;

namespace DataModel
{
    /// <summary>
    /// 戦闘経験値ボーナス情報 イベント
    /// </summary>
    public class BattleExpBonusEvent
    {
        /// <summary>
        /// AoeParameterOverrideのMaster
        /// </summary>
        private Sisters.AoeParameterOverride Master;

        /// <summary>
        /// 戦闘経験値ボーナス情報コンストラクタ
        /// </summary>
        /// <param name="master">AoeParameterOverrideのMaster</param>
        public BattleExpBonusEvent (AoeParameterOverride master)
        {
            // The master is kept by reference, and every property reads it again on each access.
            Master = master;
        }

        /// <summary>
        /// 戦闘経験値ボーナスイベントのレート
        /// </summary>
        public double Rate
        {
            get { return Permillion.ToRate(Master.parameter_value); }
        }


        /// <summary>
        /// プレイヤー表示用追加レート（小数点01％〜表示）
        /// </summary>
        public double AdditionalPercentRate
        {
            // The bonus is expressed as the part above 1, so a Rate of 1.5 is shown as 0.5 and a
            // Rate of 1 as 0.
            get { return Rate - 1; }
        }

        /// <summary>
        /// 戦闘経験値ボーナスイベントの終了時刻
        /// </summary>
        public long EndTime
        {
            get { return Master.end; }
        }

        /// <summary>
        /// 戦闘経験値ボーナスイベントの残り時間
        /// </summary>
        public RemainingTime RemainingTime
        {
            get
            {
                long remaining = this.EndTime - G.Clock.Now;
                // Negative differences are clamped, so an event that has already ended reports 0
                // rather than a negative time.
                return (remaining < 0)? 0 : remaining;
            }
        }

        /// <summary>
        /// 戦闘経験値ボーナスイベント種別の取得
        /// </summary>
        public BattleExpBonusEventType EventType
        {
            get
            {
                switch (Master.parameter_key)
                {
                case "EVENT_ASYNC_CIV_EXP_RATE":
                    return BattleExpBonusEventType.AsyncCiv;
                case "EVENT_ASYNC_HERO_EXP_RATE":
                    return BattleExpBonusEventType.AsyncHero;
                case "EVENT_ASYNC_CIV_HERO_EXP_RATE":
                    return BattleExpBonusEventType.AsyncCivHero;
                case "EVENT_CAMPAIGN_CIV_EXP_RATE":
                    return BattleExpBonusEventType.CampaignCiv;
                case "EVENT_CAMPAIGN_HERO_EXP_RATE":
                    return BattleExpBonusEventType.CampaignHero;
                case "EVENT_CAMPAIGN_CIV_HERO_EXP_RATE":
                    return BattleExpBonusEventType.CampaignCivHero;
                // Any key not listed above, including other parameter overrides, maps to None.
                default:
                    return BattleExpBonusEventType. None;
                }
            }
        }

        /// <summary>
        /// 戦闘経験値ボーナス終了間際か
        /// </summary>
        public bool IsNearTheEnd
        {
            get
            {
                // With a window of W minutes, this is true from EndTime - W*SECONDS_IN_MINUTE
                // onward, and there is no upper bound, so it also stays true after the event has
                // ended.
                return (this.EndTime - G.constant.BATTLE_EXP_BONUS_BEFORE_END_MINUTES*BaseGameClock.SECONDS_IN_MINUTE <= G.Clock.Now);
            }
        }
    }
}
