/*
 * Each class pairs a campaign condition master with a win-or-lose flag and gives a time limit in
 * seconds. Only the source of that limit differs: a campaign level master, a fixed twenty minutes,
 * or a chronicle scenario master. The constructors set the inherited conditionMaster and
 * IsWinCondition after the base constructor has run.
 */
using DataModel;
using Sisters;

namespace DataModelImplements
{
    // キャンペーン攻略条件
    public class CampaignCondition : BaseCampaignCondition
    {
        private Sisters.CampaignLevelMaster levelMaster;

        public CampaignCondition(Sisters.CampaignLevelMaster levelMaster, Sisters.CampaignConditionMaster conditionMaster, bool isWinCondition) : base()
        {
            this.levelMaster = levelMaster;
            this.conditionMaster = conditionMaster;
            this.IsWinCondition = isWinCondition;
        }

        /// <summary>
        /// The getter reads the stored level master on every access, so a change to that object's
        /// time_limit_sec shows up here.
        /// </summary>
        public override int TimeLimitSec { get { return levelMaster.time_limit_sec; } }
    }

    public class AsyncBattleCondition : BaseCampaignCondition
    {
        public AsyncBattleCondition(Sisters.CampaignConditionMaster conditionMaster, bool isWinCondition) : base()
        {
            this.conditionMaster = conditionMaster;
            this.IsWinCondition = isWinCondition;
        }

        /// <summary>
        /// Fixed at 20 * 60 = 1200 seconds, whatever the master data says.
        /// </summary>
        public override int TimeLimitSec { get { return 20 * 60; } }
    }

    // 年代記攻略条件
    public class ChronicleScenarioCondition : BaseCampaignCondition
    {
        private Sisters.ChronicleScenarioMaster chronicleScenarioMaster;

        public ChronicleScenarioCondition(Sisters.ChronicleScenarioMaster chronicleScenarioMaster, Sisters.CampaignConditionMaster conditionMaster, bool isWinCondition) : base()
        {
            this.chronicleScenarioMaster = chronicleScenarioMaster;
            this.conditionMaster = conditionMaster;
            this.IsWinCondition = isWinCondition;
        }

        /// <summary>
        /// Like CampaignCondition, this reads the scenario master on each access.
        /// </summary>
        public override int TimeLimitSec { get { return chronicleScenarioMaster.time_limit_sec; } }
    }
}
