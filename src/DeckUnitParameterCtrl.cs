/*
 * Turns a SoldierAbilityType into a sprite name and a dictionary key. It then uses both to fill
 * one row of the unit parameter list. Setup calls the two static mappings, looks up the display
 * text through Model.Instance.D.UIDicMapping, and writes the value with a plus/minus sign. The
 * colour comes from the caller's isPlus flag and not from the value's sign.
 */
using Sisters;
using UnityEngine;

public class DeckUnitParameterCtrl : MonoBehaviour
{
    [SerializeField]
    private UISprite paramIcon;

    [SerializeField]
    private UILabel paramName;

    [SerializeField]
    private UILabel paramValue;

    [SerializeField]
    private UILabelAOE paramValueOption;

    /// <summary>
    /// Each of the eight listed types has its own sprite, except
    /// attack_anti_weapon_siege_damage_rate, which reuses "icon-attack". Any other type gets a
    /// one-space sprite name, not an empty string.
    /// </summary>
    public static string ToSpriteIconName(SoldierAbilityType type)
    {
        switch (type)
        {
            case SoldierAbilityType.hp:
                return "icon-health";
            case SoldierAbilityType.attack_power:
                return "icon-attack";
            case SoldierAbilityType.defense_power:
                return "icon-resistance-hand";
            case SoldierAbilityType.range_defense_power:
                return "icon-resistance-range";
            case SoldierAbilityType.move_speed:
                return "icon-mobility";
            case SoldierAbilityType.attack_speed:
                return "icon-attack-delay";
            case SoldierAbilityType.max_attack_range:
                return "icon-attack-range";
            case SoldierAbilityType.attack_anti_weapon_siege_damage_rate:
                return "icon-attack";
            default:
                return " ";
        }
    }

    /// <summary>
    /// The returned strings are dictionary keys, not display text; callers must pass them through
    /// the UI dictionary. Unlisted types return string.Empty.
    /// </summary>
    public static string GetParamenterName(SoldierAbilityType type)
    {
        switch (type)
        {
            case SoldierAbilityType.hp:
                return "DECK_ORGANIZE_ARMY_EFFECTS_LIST_PARAM_HEALTH";
            case SoldierAbilityType.attack_power:
                return "DECK_ORGANIZE_ARMY_EFFECTS_LIST_PARAM_ATTACK";
            case SoldierAbilityType.defense_power:
                return "DECK_ORGANIZE_ARMY_EFFECTS_LIST_PARAM_MELEE_DEF";
            case SoldierAbilityType.range_defense_power:
                return "DECK_ORGANIZE_ARMY_EFFECTS_LIST_PARAM_RENGED_DEF";
            case SoldierAbilityType.move_speed:
                return "DECK_ORGANIZE_ARMY_EFFECTS_LIST_PARAM_MOBILITY";
            case SoldierAbilityType.attack_speed:
                return "DECK_ORGANIZE_ARMY_EFFECTS_LIST_PARAM_ATTACK_SPEED";
            case SoldierAbilityType.max_attack_range:
                return "DECK_ORGANIZE_ARMY_EFFECTS_LIST_PARAM_RANGE";
            case SoldierAbilityType.attack_anti_weapon_siege_damage_rate:
                return "DECK_ORGANIZE_ARMY_EFFECTS_LIST_PARAM_ATK_WEAPON";
            default:
                return string.Empty;
        }
    }

    public void Setup(SoldierAbilityType abilityType, double value, bool isPlus = true)
    {
        paramIcon.spriteName = ToSpriteIconName(abilityType);
        // The key from GetParamenterName is resolved here. An unlisted type therefore looks up an
        // empty key.
        paramName.text = Model.Instance.D.UIDicMapping.Get(GetParamenterName(abilityType));
        // The number is formatted with the plusMinus sign style, so the label carries its own + or
        // - sign.
        paramValue.text = DMUtility.UINumberFormatter(value, true, 2, true, DMUtility.UINFSignPlusMinus.plusMinus, true);
        // The colour follows isPlus (default true) alone. A negative value still shows
        // StatusUpLight unless the caller passes false.
        paramValueOption.FontColor = isPlus ? UILabelAOE.FontColorType.StatusUpLight : UILabelAOE.FontColorType.WarningLight;
    }
}
