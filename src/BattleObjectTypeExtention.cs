/*
 * Sorts each battle object type into one of three groups (soldier, weapon or battle building)
 * through an extension method, so callers can branch on the group instead of listing individual
 * types.
 */
using System;
using Sisters;

public static class BattleObjectTypeExtention
{ 
    /// <summary>
    /// Stacked case labels share the return below them, so each listed type maps to exactly one
    /// group.
    /// </summary>
    public static BattleObjectGroupType GetGroupType(this BattleObjectType t)
    {
        switch (t)
        {
            case BattleObjectType.militia:
            case BattleObjectType.spear_man:
            case BattleObjectType.scout:
            case BattleObjectType.cavalry:
            case BattleObjectType.archer:
            case BattleObjectType.longbow_man:
            case BattleObjectType.woad_raider:
            case BattleObjectType.crossbow_man:
            case BattleObjectType.throwing_axeman:
            case BattleObjectType.tarkan:
            case BattleObjectType.samurai:
            case BattleObjectType.mameluke:
            case BattleObjectType.berserk:
            case BattleObjectType.hwarang:
                return BattleObjectGroupType.soldier;
            case BattleObjectType.ram:
            case BattleObjectType.mangonel:
            case BattleObjectType.scorpion:
            case BattleObjectType.cannon:
            case BattleObjectType.war_wagon:
                return BattleObjectGroupType.weapon;
            case BattleObjectType.garrison:
            case BattleObjectType.watchtower:
            case BattleObjectType.frontline:
            case BattleObjectType.siege_workshop:
            case BattleObjectType.resource_building:
                return BattleObjectGroupType.battle_building;
        }

        // Any type without a case above reaches this throw rather than a default group, so a
        // BattleObjectType value needs a case here before this is called on it.
        throw new Exception("not implements");
    }

}
