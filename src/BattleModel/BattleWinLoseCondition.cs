/*
 * Wraps one campaign condition for the current battle. It forwards the condition's title,
 * description, action, target and AI fields, and adds per-battle state that other code sets:
 * whether it is achieved, a sent model, a condition index and a quantity. For all_destroy
 * objectives the target quantity becomes a count taken from the battle. Squad counts are taken in
 * the constructor, while building counts are deferred through a delegate that runs on the first
 * read of TargetQuantity and is then cached. Two flags sort destroy and all_destroy objectives
 * into enemy building targets and enemy squad targets.
 */
using UnityEngine;
using Sisters;
using DataModel;

namespace BattleModel
{
	public class BattleWinLoseCondition
	{
        public readonly int Index;
        readonly ICampaignCondition condition;
        /// <summary>
        /// Set only for the four building target types under all_destroy. While non-null, the
        /// starting-building count has not been taken yet; the TargetQuantity getter clears it
        /// after one use.
        /// </summary>
        System.Func<int> countBuildings;
        int targetQuantity;

        public BattleWinLoseCondition(ICampaignCondition condition, int index)
        {
            this.condition = condition;
            // Starts false and is never changed here; whatever checks the objective sets it.
            IsAchieved = false;
            Index = index;
            // Goes through the private setter, so this stores into the targetQuantity field.
            // countBuildings is still null at this point, so the value stays unless a case below
            // replaces it.
            TargetQuantity = condition.TargetQuantity;
            // For all_destroy, the quantity given by the condition is replaced by a count: of the
            // squads when this object is built, of the starting buildings at the first read of
            // TargetQuantity (the conditions are made before the first frame builds them). Any
            // target type not listed in the switch keeps condition.TargetQuantity.
            if (condition.ActionType == CampaignActionType.all_destroy)
            {
                switch (condition.TargetType)
                {
                    case CampaignTargetType.player_squad:
                        TargetQuantity = BattleCondition.MyArmy.ValidCount;
                        break;
                    case CampaignTargetType.enemy_squad:
                        TargetQuantity = BattleCondition.EnemyArmy.ValidCount;
                        break;
                    case CampaignTargetType.player_all_building:
                        // The all_building cases pass true and the battle_building cases pass
                        // false. The lambda reads the army's GroupID when it runs, not when it is
                        // assigned here.
                        countBuildings = () => BattleBuildingModel.GetInitPlacementBuilding(BattleCondition.MyArmy.GroupID, true).Count;
                        break;
                    case CampaignTargetType.player_battle_building:
                        countBuildings = () => BattleBuildingModel.GetInitPlacementBuilding(BattleCondition.MyArmy.GroupID, false).Count;
                        break;
                    case CampaignTargetType.enemy_all_building:
                        countBuildings = () => BattleBuildingModel.GetInitPlacementBuilding(BattleCondition.EnemyArmy.GroupID, true).Count;
                        break;
                    case CampaignTargetType.enemy_battle_building:
                        countBuildings = () => BattleBuildingModel.GetInitPlacementBuilding(BattleCondition.EnemyArmy.GroupID, false).Count;
                        break;
                }
            }
        }

        public CampaignActionType ActionType { get { return condition.ActionType; } }

        public CampaignTargetType TargetType { get { return condition.TargetType; } }

        public int TargetId { get { return condition.TargetId; } }

        /// <summary>
        /// For all_destroy squad or building targets, this is the count of the squads or of the
        /// starting buildings. For other objectives it is the condition's own quantity.
        /// </summary>
        public int TargetQuantity
        {
            get
            {
                // The first read runs the count once and then drops the delegate. For example, if
                // the enemy starts with 5 buildings, the first read stores 5, and every later read
                // returns 5 even after buildings are destroyed.
                if (countBuildings != null)
                {
                    targetQuantity = countBuildings();
                    countBuildings = null;
                }
                return targetQuantity;
            }
            private set { targetQuantity = value; }
        }

        public string Title { get { return condition.Title; } }

        public string Description { get { return condition.Description; } }

        public bool IsWinCondition { get { return condition.IsWinCondition; } }

        public bool IsAchieved { get; set; }

        /// <summary>
        /// True only when the action is destroy or all_destroy and the target is one of the seven
        /// enemy building-like types listed. Enemy squads are not included here; they are handled
        /// by IsDestroyEnemyBattalionAction.
        /// </summary>
        public bool IsDestroyEnemyBuildingAction
        {
            get
            {
                if (condition.ActionType == CampaignActionType.destroy ||
                    condition.ActionType == CampaignActionType.all_destroy)
                {
                    if (condition.TargetType == CampaignTargetType.enemy_garrison ||
                        condition.TargetType == CampaignTargetType.enemy_all_building ||
                        condition.TargetType == CampaignTargetType.enemy_battle_building ||
                        condition.TargetType == CampaignTargetType.enemy_front_line ||
                        condition.TargetType == CampaignTargetType.enemy_watch_tower ||
                        condition.TargetType == CampaignTargetType.enemy_siege_workshop ||
                        condition.TargetType == CampaignTargetType.enemy_resource_building)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Uses the same two actions but only the enemy_squad target, so this flag and
        /// IsDestroyEnemyBuildingAction are never both true.
        /// </summary>
        public bool IsDestroyEnemyBattalionAction
        {
            get
            {
                if (condition.ActionType == CampaignActionType.destroy ||
                    condition.ActionType == CampaignActionType.all_destroy)
                {
                    if (condition.TargetType == CampaignTargetType.enemy_squad)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public BattleBasicModel SendModel { get; set; }

        /// <summary>
        /// Settable separately from the readonly Index given to the constructor; nothing in this
        /// class keeps the two equal.
        /// </summary>
        public int ConditionIndex { get; set; }

        /// <summary>
        /// Independent of TargetQuantity; this class only stores the value and never compares the
        /// two.
        /// </summary>
        public int Quantity { get; set; }

        public int AiPriority { get { return condition.AiPriority; } }

        public int AiActionId { get { return condition.AiActionId; } }
	}
}
