/*
 * Base for campaign win and lose conditions. It exposes the fields of a condition master row and
 * builds its display description. Subclasses must assign conditionMaster and supply TimeLimitSec.
 * Description fills the master's format string with arguments chosen by target type and action
 * type: a hero name, a localized building or weapon name, a quantity, a time limit or a fog
 * percentage.
 */
using Sisters;
using DataModel;
namespace DataModelImplements
{
    /// <summary>
    /// 各キャンペーン条件の基底
    /// </summary>
    public abstract class BaseCampaignCondition : ICampaignCondition
    {
        /// <summary>
        /// Every property except IsWinCondition reads this, so a subclass must assign it before any
        /// of them is used.
        /// </summary>
        protected CampaignConditionMaster conditionMaster;

        public CampaignActionType ActionType { get { return conditionMaster.action_type; } }

        public CampaignTargetType TargetType { get { return conditionMaster.target_type; } }

        public int TargetId { get { return conditionMaster.target_id; } }

        public int TargetQuantity { get { return conditionMaster.target_quantity; } }

        public string Title { get { return conditionMaster.Title; } }

        /// <summary>
        /// The description is rebuilt on each read, so localization and hero lookups run every
        /// time.
        /// </summary>
        public string Description { get { return BuildDescription(); } }

        public bool IsWinCondition { get; set; }

        public abstract int TimeLimitSec { get; }

        public int AiPriority { get { return conditionMaster.ai_priority; } }

        public int AiActionId { get { return conditionMaster.ai_action_id; } }

        /// <summary>
        /// 説明文の作成。
        /// master内のDescriptionがフォーマットを持つ文字列の場合、置換できるArgs要素によって文字列を組み立てる
        /// </summary>
        /// <returns>The description.</returns>
        private string BuildDescription()
        {
            // Cases with no matching rule break out to the raw master description. For
            // enemy_squad, a positive TargetId yields the hero's name; otherwise destroy yields
            // the quantity.
            switch (TargetType)
            {
            case CampaignTargetType.enemy_squad:
                if (TargetId > 0)
                {
                    var heroMaster = G.unitMRepos.GetHeroMaster(TargetId);
                    return string.Format(conditionMaster.Description, heroMaster.Name);
                }
                if (ActionType == CampaignActionType.destroy)
                {
                    return string.Format(conditionMaster.Description, TargetQuantity);
                }
                break;
            case CampaignTargetType.enemy_battle_building:
                if (ActionType == CampaignActionType.destroy)
                {
                    return string.Format(conditionMaster.Description, TargetQuantity);
                }
                break;
            case CampaignTargetType.player_battle_building:
                if (ActionType == CampaignActionType.create || ActionType == CampaignActionType.destroy)
                {
                    return string.Format(conditionMaster.Description, TargetQuantity);
                }
                break;
            case CampaignTargetType.player_front_line:
            case CampaignTargetType.enemy_front_line:
                // For these building and weapon cases, the format gets the localized name as
                // argument 0 and TargetQuantity as argument 1.
                return string.Format(conditionMaster.Description, Localizer.Translate("NAME_BTL_BLD_FRONTLINE"), TargetQuantity);
            case CampaignTargetType.player_watch_tower:
            case CampaignTargetType.enemy_watch_tower:
                return string.Format(conditionMaster.Description, Localizer.Translate("NAME_BTL_BLD_WATCHTOWER"), TargetQuantity);
            case CampaignTargetType.player_siege_workshop:
            case CampaignTargetType.enemy_siege_workshop:
                return string.Format(conditionMaster.Description, Localizer.Translate("NAME_BTL_BLD_SIEGEWORKSHOP"), TargetQuantity);
            case CampaignTargetType.player_resource_building:
            case CampaignTargetType.enemy_resource_building:
                return string.Format(conditionMaster.Description, Localizer.Translate("NAME_BTL_BLD_RESOURCEBUILDING"), TargetQuantity);
            case CampaignTargetType.player_cannon:
                return string.Format(conditionMaster.Description, Localizer.Translate("NAME_BTL_WPN_CANNON-LV1"), TargetQuantity);
            case CampaignTargetType.player_mangonel:
                return string.Format(conditionMaster.Description, Localizer.Translate("NAME_BTL_WPN_MANGONEL-LV1"), TargetQuantity);
            case CampaignTargetType.player_scorpion:
                return string.Format(conditionMaster.Description, Localizer.Translate("NAME_BTL_WPN_LARGE-CROSSBOW-LV1"), TargetQuantity);
            case CampaignTargetType.player_ram:
                return string.Format(conditionMaster.Description, Localizer.Translate("NAME_BTL_WPN_BATTERING-RAM-LV1"), TargetQuantity);
            case CampaignTargetType.none:
                if (ActionType == CampaignActionType.timeout)
                {
                    // The timeout text uses the subclass's TimeLimitSec, not a master field.
                    return string.Format(conditionMaster.Description, TimeLimitSec);
                }
                break;
            case CampaignTargetType.player_fog:
                // Fog coverage is stored in TargetQuantity, turned into a percentage by Permillion
                // and rounded up to one decimal place by RoundNumber.Rank1 before formatting.
                return string.Format(conditionMaster.Description, Permillion.ToRoundUp(Permillion.ToPercenRate(TargetQuantity), RoundNumber.Rank1));
            case CampaignTargetType.player_squad:
            case CampaignTargetType.player_resource:
            case CampaignTargetType.player_weapon:
                // These player target types put the plain quantity in argument 0 whatever the
                // action type.
                return string.Format(conditionMaster.Description, TargetQuantity);
            }
            return conditionMaster.Description;
        }

    }
}
