/*
 * Extension methods that turn game enum values into sprite names, localization keys and small
 * yes/no classifications for UI code, plus one mapping from siege weapon category to battle object
 * type. Every method is a lookup on its argument with no shared state, so call order does not
 * matter. Values a switch does not list fall back to string.Empty, a single space, false or
 * BattleObjectType.undefined, and the fallback differs between methods. The four Exist*Cell
 * methods together describe which sides of a technology tree tile connect to a neighbour.
 */
using UnityEngine;

namespace Sisters
{
	/// <summary>
	/// Enum拡張メソッド
	/// </summary>
	public static class EnumExtension
	{
		/// <summary>
		/// The soldier icon comes from one pattern, with "-rich" inserted after "icon-military"
		/// when isRich is set: archer with isRich true gives "icon-military-rich-archer". Unlisted
		/// categories keep the initial empty string.
		/// </summary>
		public static string ToSpriteIconName( this SoldierCategory type, bool isRich = false )
		{
			var suffix = isRich ? "-rich" : string.Empty;
			var spriteName = string.Empty;

			switch( type )
			{
			case SoldierCategory.militia:
				spriteName = string.Format( "icon-military{0}-militia", suffix );
				break;
			case SoldierCategory.spear_man:
				spriteName = string.Format( "icon-military{0}-spearman", suffix );
				break;
			case SoldierCategory.archer:
				spriteName = string.Format( "icon-military{0}-archer", suffix );
				break;
			case SoldierCategory.cavalry:
				spriteName = string.Format( "icon-military{0}-cavaly", suffix );
				break;
			}
			return spriteName;
		}

		/// <summary>
		/// Returns a localization key for the soldier category, and militia uses the SWORDSMAN key.
		/// Unlisted categories return string.Empty.
		/// </summary>
		public static string ToSoldierCategoryNameKey( this SoldierCategory category )
		{
			switch( category )
			{
			case SoldierCategory.militia:
				return "DECK_ORGANIZE_ARMY_EFFECTS_LIST_SOLDIER_SWORDSMAN";
			case SoldierCategory.spear_man:
				return "DECK_ORGANIZE_ARMY_EFFECTS_LIST_SOLDIER_SPEARMAN";
			case SoldierCategory.cavalry:
				return "DECK_ORGANIZE_ARMY_EFFECTS_LIST_SOLDIER_CAVALRY";
			case SoldierCategory.archer:
				return "DECK_ORGANIZE_ARMY_EFFECTS_LIST_SOLDIER_ARCHER";
			}
			return string.Empty;
		}

		/// <summary>
		/// Gives the localization key for each of the nine listed soldier types, with crossbow_man
		/// using the CHUKONU key. Any other type returns string.Empty.
		/// </summary>
		public static string ToSoldierTypeNameKey( this SoldierType type )
		{
			switch( type )
			{
			case SoldierType.longbow_man:
				return "DECK_ORGANIZE_ARMY_EFFECTS_LIST_SOLDIER_LONGBOWMAN";
			case SoldierType.woad_raider:
				return "DECK_ORGANIZE_ARMY_EFFECTS_LIST_SOLDIER_WOADRAIDER";
			case SoldierType.crossbow_man:
				return "DECK_ORGANIZE_ARMY_EFFECTS_LIST_SOLDIER_CHUKONU";
			case SoldierType.throwing_axeman:
				return "DECK_ORGANIZE_ARMY_EFFECTS_LIST_SOLDIER_THROWINGAXEMAN";
			case SoldierType.tarkan:
				return "DECK_ORGANIZE_ARMY_EFFECTS_LIST_SOLDIER_TARKAN";
			case SoldierType.samurai:
				return "DECK_ORGANIZE_ARMY_EFFECTS_LIST_SOLDIER_SAMURAI";
			case SoldierType.mameluke:
				return "DECK_ORGANIZE_ARMY_EFFECTS_LIST_SOLDIER_MAMELUKE";
			case SoldierType.berserk:
				return "DECK_ORGANIZE_ARMY_EFFECTS_LIST_SOLDIER_BERSERK";
			case SoldierType.hwarang:
				return "DECK_ORGANIZE_ARMY_EFFECTS_LIST_SOLDIER_HWARANG";
			}
			return string.Empty;
		}

		/// <summary>
		/// Uses the same rich flag as the soldier version, but the suffix goes at the end: ram
		/// gives "icon-battering-ram-rich" with isRich true and "icon-battering-ram" with it false.
		/// </summary>
		public static string ToSpriteIconName( this WeaponSiegeCategory type, bool isRich = false )
		{
			var suffix = isRich ? "-rich" : string.Empty;
			var spriteName = string.Empty;

			switch( type )
			{
			case WeaponSiegeCategory.cannon:
				spriteName = string.Format( "icon-cannon{0}", suffix );
				break;
			case WeaponSiegeCategory.mangonel:
				spriteName = string.Format( "icon-mangonel{0}", suffix );
				break;
			case WeaponSiegeCategory.ram:
				spriteName = string.Format( "icon-battering-ram{0}", suffix );
				break;
			case WeaponSiegeCategory.scorpion:
				spriteName = string.Format( "icon-scorpion{0}", suffix );
				break;
			case WeaponSiegeCategory.war_wagon:
				spriteName = string.Format( "icon-war-wagon{0}", suffix );
				break;
			}
			return spriteName;
		}

		/// <summary>
		/// Battle building icons follow the trailing-suffix pattern, with frontline using the
		/// "icon-base" name and siege_workshop using "icon-factory". Unlisted types return
		/// string.Empty.
		/// </summary>
		public static string ToSpriteIconName( this BattleBuildingType type, bool isRich = false )
		{
			var suffix = isRich ? "-rich" : string.Empty;
			var spriteName = string.Empty;

			switch( type )
			{
			case BattleBuildingType.garrison:
				spriteName = string.Format( "icon-garrison{0}", suffix );
				break;
			case BattleBuildingType.frontline:
				spriteName = string.Format( "icon-base{0}", suffix );
				break;
			case BattleBuildingType.watchtower:
				spriteName = string.Format( "icon-watch-tower{0}", suffix );
				break;
			case BattleBuildingType.siege_workshop:
				spriteName = string.Format( "icon-factory{0}", suffix );
				break;
			case BattleBuildingType.resource_building:
				spriteName = string.Format( "icon-resource-building{0}", suffix );
				break;
			}
			return spriteName;
		}

		/// <summary>
		/// Has no rich flag. The four soldier-producing categories return the same names
		/// ToSpriteIconName(SoldierCategory, true) builds, and the resource ones return the same
		/// names as the ResourceType overload, so a sprite rename has to be made in both places.
		/// </summary>
		public static string ToSpriteIconName( this BuildingCategory type )
		{
			var suffix = string.Empty;

			switch( type )
			{
			case BuildingCategory.produce_resource_food:
				return "icon-food";
			case BuildingCategory.produce_resource_gold:
				return "icon-gold";
			case BuildingCategory.produce_resource_stone:
				return "icon-stone";
			case BuildingCategory.produce_resource_wood:
				return "icon-wood";
			case BuildingCategory.produce_soldier_archer:
				return "icon-military-rich-archer";
			case BuildingCategory.produce_soldier_cavalry:
				return "icon-military-rich-cavaly";
			case BuildingCategory.produce_soldier_militia:
				return "icon-military-rich-militia";
			case BuildingCategory.produce_soldier_spearman:
				return "icon-military-rich-spearman";
			// Both pool categories share one sprite name.
			case BuildingCategory.pool_soldier:
			case BuildingCategory.pool_resource:
				return "icon-***";
			}

			// suffix is never assigned after its declaration, so unlisted categories return
			// string.Empty.
			return suffix;
		}

		/// <summary>
		/// Resource icons have no rich variant. Unlisted types return the untouched empty suffix.
		/// </summary>
		public static string ToSpriteIconName( this ResourceType type )
		{
			var suffix = string.Empty;

			switch( type )
			{
			case ResourceType.food:
				return "icon-food";
			case ResourceType.gold:
				return "icon-gold";
			case ResourceType.stone:
				return "icon-stone";
			case ResourceType.wood:
				return "icon-wood";
			}

			return suffix;
		}

		/// <summary>
		/// Gives the tier background name, and isLarge appends "-m": gold with isLarge true gives
		/// "bg-tier-gold-m". Unlisted tiers return string.Empty.
		/// </summary>
		public static string ToSpriteName( this TierType type, bool isLarge = false )
		{
			switch( type )
			{
			case TierType.bronze:
				return isLarge ? "bg-tier-bronze-m" : "bg-tier-bronze";
			case TierType.silver:
				return isLarge ? "bg-tier-silver-m" : "bg-tier-silver";
			case TierType.gold:
				return isLarge ? "bg-tier-gold-m" : "bg-tier-gold";
			}
			return string.Empty;
		}

		/// <summary>
		/// Uses the same tier set and "-m" rule as ToSpriteName, but with the "icon-tier-" prefix,
		/// so silver with isLarge false gives "icon-tier-silver".
		/// </summary>
		public static string ToTierIconSpriteName( this TierType type, bool isLarge = false )
		{
			switch( type )
			{
			case TierType.bronze:
				return isLarge ? "icon-tier-bronze-m" : "icon-tier-bronze";
			case TierType.silver:
				return isLarge ? "icon-tier-silver-m" : "icon-tier-silver";
			case TierType.gold:
				return isLarge ? "icon-tier-gold-m" : "icon-tier-gold";
			}
			return string.Empty;
		}

		/// <summary>
		/// isLarge swaps the prefix rather than adding a suffix: grd003 gives "icon-honor-3", or
		/// "item-honor-3" when large. Grades other than grd001 to grd005 return string.Empty.
		/// </summary>
		public static string ToSpriteName( this PersonTitleGrade grade, bool isLarge = false )
		{
			switch( grade )
			{
			case PersonTitleGrade.grd001:
				return isLarge ? "item-honor-1" : "icon-honor-1";
			case PersonTitleGrade.grd002:
				return isLarge ? "item-honor-2" : "icon-honor-2";
			case PersonTitleGrade.grd003:
				return isLarge ? "item-honor-3" : "icon-honor-3";
			case PersonTitleGrade.grd004:
				return isLarge ? "item-honor-4" : "icon-honor-4";
			case PersonTitleGrade.grd005:
				return isLarge ? "item-honor-5" : "icon-honor-5";
			}
			return string.Empty;
		}

		/// <summary>
		/// Gives the background for the same five grades, with the grade number after "bg-honor-".
		/// Other grades return string.Empty.
		/// </summary>
		public static string ToBGSpriteName( this PersonTitleGrade grade )
		{
			switch( grade )
			{
			case PersonTitleGrade.grd001:
				return "bg-honor-1";
			case PersonTitleGrade.grd002:
				return "bg-honor-2";
			case PersonTitleGrade.grd003:
				return "bg-honor-3";
			case PersonTitleGrade.grd004:
				return "bg-honor-4";
			case PersonTitleGrade.grd005:
				return "bg-honor-5";
			}
			return string.Empty;
		}

		/// <summary>
		/// The default returns a single space, not string.Empty, so a string.IsNullOrEmpty check
		/// does not catch an unlisted parameter type.
		/// </summary>
		public static string ToSpriteIconName( this HeroBonusParameterType type )
		{
			switch( type )
			{
			case HeroBonusParameterType.attack_power:
				return "icon-attack";
			case HeroBonusParameterType.defense_power:
				return "icon-resistance-hand";
			case HeroBonusParameterType.hp:
				return "icon-health";
			case HeroBonusParameterType.move_speed:
				return "icon-mobility";
			case HeroBonusParameterType.range_defense_power:
				return "icon-resistance-range";
			case HeroBonusParameterType.attack_speed:
				return "icon-attack-delay";
			default:
				return " ";
			}
		}

		/// <summary>
		/// Covers the same six parameter types as the icon lookup above, but falls back to
		/// string.Empty instead of a space.
		/// </summary>
		public static string GetParamenterName( this HeroBonusParameterType type )
		{
			switch( type )
			{
			case HeroBonusParameterType.hp:
				return "HERO_DETAIL_HP";
			case HeroBonusParameterType.attack_power:
				return "HERO_DETAIL_ATK";
			case HeroBonusParameterType.defense_power:
				return "HERO_DETAIL_HAND_RESISTANCE";
			case HeroBonusParameterType.range_defense_power:
				return "HERO_DETAIL_RANGED_RESISTANCE";
			case HeroBonusParameterType.move_speed:
				return "HERO_DETAIL_MOVE_SPD";
			case HeroBonusParameterType.attack_speed:
				return "HERO_DETAIL_ATK_SPD";
			default:
				return string.Empty;
			}
		}

		/// <summary>
		/// Only attack_speed returns true. Every other parameter type, listed or not, returns
		/// false.
		/// </summary>
		public static bool IsMinusDirection( this HeroBonusParameterType type )
		{
			switch( type )
			{
			case HeroBonusParameterType.attack_speed:
				return true;
			default:
				return false;
			}
		}

		/// <summary>
		/// heal maps to the "-ex" button. Categories other than buff, debuff and heal return
		/// string.Empty.
		/// </summary>
		public static string ToButtonName( this HeroSkillCategory type )
		{
			switch( type )
			{
			case HeroSkillCategory.buff:
				return "btn-skillstatus-buff";
			case HeroSkillCategory.debuff:
				return "btn-skillstatus-debuff";
			case HeroSkillCategory.heal:
				return "btn-skillstatus-ex";
			}
			return string.Empty;
		}

		/// <summary>
		/// Empire shares the default branch, so it and any unlisted category return a single space.
		/// </summary>
		public static string GetRootSpriteName( this TechnologyTileMeshCategory category )
		{
			switch( category )
			{
			case TechnologyTileMeshCategory.Units:
				return "bg-tech-cell-origin-soldier";
			case TechnologyTileMeshCategory.Blacksmith:
				return "bg-tech-cell-origin-unique-soldier";
			case TechnologyTileMeshCategory.Fortification:
				return "bg-tech-cell-origin-military-center";
			case TechnologyTileMeshCategory.Siege:
				return "bg-tech-cell-origin-weapon";
			case TechnologyTileMeshCategory.Research:
				return "bg-tech-cell-origin-city";
			case TechnologyTileMeshCategory.Empire:
			default:
				return " ";
			}
		}

		/// <summary>
		/// Gives the background for eight soldier abilities. The "bg-tech-status-" names are shared
		/// with the siege and building overloads, so the same ability name yields the same sprite
		/// in all three. Other abilities return a single space.
		/// </summary>
		public static string ToTechnologyBackName( this SoldierAbilityType ability )
		{
			switch( ability )
			{
			case SoldierAbilityType.attack_power:
				return "bg-tech-status-atk";
			case SoldierAbilityType.defense_power:
				return "bg-tech-status-melee-def";
			case SoldierAbilityType.range_defense_power:
				return "bg-tech-status-ranged-def";
			case SoldierAbilityType.hp:
				return "bg-tech-status-health";
			case SoldierAbilityType.attack_speed:
				return "bg-tech-status-atk-speed";
			case SoldierAbilityType.move_speed:
				return "bg-tech-status-speed";
			case SoldierAbilityType.max_attack_range:
				return "bg-tech-status-atk-range";
			case SoldierAbilityType.attack_anti_weapon_siege_damage_rate:
				return "bg-tech-status-vs-weapon-atk";
			default:
				return " ";
			}
		}

		/// <summary>
		/// Mirrors ToTechnologyBackName case for case, swapping "bg-tech-status-" for
		/// "img-tech-confirm-thumb-", so the two have to be kept in step when an ability is added.
		/// Unlisted abilities give a single space.
		/// </summary>
		public static string ToTechnologyConfirmBackName( this SoldierAbilityType ability )
		{
			switch( ability )
			{
			case SoldierAbilityType.attack_power:
				return "img-tech-confirm-thumb-atk";
			case SoldierAbilityType.defense_power:
				return "img-tech-confirm-thumb-melee-def";
			case SoldierAbilityType.range_defense_power:
				return "img-tech-confirm-thumb-ranged-def";
			case SoldierAbilityType.hp:
				return "img-tech-confirm-thumb-health";
			case SoldierAbilityType.attack_speed:
				return "img-tech-confirm-thumb-atk-speed";
			case SoldierAbilityType.move_speed:
				return "img-tech-confirm-thumb-speed";
			case SoldierAbilityType.max_attack_range:
				return "img-tech-confirm-thumb-atk-range";
			case SoldierAbilityType.attack_anti_weapon_siege_damage_rate:
				return "img-tech-confirm-thumb-vs-weapon-atk";
			default:
				return " ";
			}
		}

		/// <summary>
		/// Siege weapons list five abilities, each with the same sprite name the soldier overload
		/// uses for that ability. Any other value falls to the single-space default.
		/// </summary>
		public static string ToTechnologyBackName( this WeaponSiegeAbilityType ability )
		{
			switch( ability )
			{
			case WeaponSiegeAbilityType.attack_power:
				return "bg-tech-status-atk";
			case WeaponSiegeAbilityType.defense_power:
				return "bg-tech-status-melee-def";
			case WeaponSiegeAbilityType.range_defense_power:
				return "bg-tech-status-ranged-def";
			case WeaponSiegeAbilityType.hp:
				return "bg-tech-status-health";
			case WeaponSiegeAbilityType.move_speed:
				return "bg-tech-status-speed";
			default:
				return " ";
			}
		}

		/// <summary>
		/// Counterpart of the siege background lookup under the "img-tech-confirm-thumb-" prefix,
		/// with the same five abilities and the same single-space default.
		/// </summary>
		public static string ToTechnologyConfirmBackName( this WeaponSiegeAbilityType ability )
		{
			switch( ability )
			{
			case WeaponSiegeAbilityType.attack_power:
				return "img-tech-confirm-thumb-atk";
			case WeaponSiegeAbilityType.defense_power:
				return "img-tech-confirm-thumb-melee-def";
			case WeaponSiegeAbilityType.range_defense_power:
				return "img-tech-confirm-thumb-ranged-def";
			case WeaponSiegeAbilityType.hp:
				return "img-tech-confirm-thumb-health";
			case WeaponSiegeAbilityType.move_speed:
				return "img-tech-confirm-thumb-speed";
			default:
				return " ";
			}
		}

		/// <summary>
		/// Building abilities add five names of their own, from start_br to
		/// reduce_soldier_cost_only_once, to the four shared combat ones. Any other value returns a
		/// single space.
		/// </summary>
		public static string ToTechnologyBackName( this BattleBuildingAbilityType ability )
		{
			switch( ability )
			{
			case BattleBuildingAbilityType.attack_power:
				return "bg-tech-status-atk";
			case BattleBuildingAbilityType.defense_power:
				return "bg-tech-status-melee-def";
			case BattleBuildingAbilityType.range_defense_power:
				return "bg-tech-status-ranged-def";
			case BattleBuildingAbilityType.hp:
				return "bg-tech-status-health";
			case BattleBuildingAbilityType.start_br:
				return "bg-tech-status-br-initial";
			case BattleBuildingAbilityType.get_br_amount:
				return "bg-tech-status-br-inclease";
			case BattleBuildingAbilityType.worker_move_speed:
				return "bg-tech-status-carpenter-speed";
			case BattleBuildingAbilityType.field_view:
				return "bg-tech-status-view";
			case BattleBuildingAbilityType.reduce_soldier_cost_only_once:
				return "bg-tech-status-br-sortie";
			default:
				return " ";
			}
		}

		/// <summary>
		/// Pairs with the building background lookup case for case under the
		/// "img-tech-confirm-thumb-" prefix.
		/// </summary>
		public static string ToTechnologyConfirmBackName( this BattleBuildingAbilityType ability )
		{
			switch( ability )
			{
			case BattleBuildingAbilityType.attack_power:
				return "img-tech-confirm-thumb-atk";
			case BattleBuildingAbilityType.defense_power:
				return "img-tech-confirm-thumb-melee-def";
			case BattleBuildingAbilityType.range_defense_power:
				return "img-tech-confirm-thumb-ranged-def";
			case BattleBuildingAbilityType.hp:
				return "img-tech-confirm-thumb-health";
			case BattleBuildingAbilityType.start_br:
				return "img-tech-confirm-thumb-br-initial";
			case BattleBuildingAbilityType.get_br_amount:
				return "img-tech-confirm-thumb-br-inclease";
			case BattleBuildingAbilityType.worker_move_speed:
				return "img-tech-confirm-thumb-carpenter-speed";
			case BattleBuildingAbilityType.field_view:
				return "img-tech-confirm-thumb-view";
			case BattleBuildingAbilityType.reduce_soldier_cost_only_once:
				return "img-tech-confirm-thumb-br-sortie";
			default:
				return " ";
			}
		}

		/// <summary>
		/// All three case groups format the same name from level, so the category only decides
		/// between that name and the single-space default: soldier_unlock with level 2 gives
		/// "bg-tech-thumb-light-lv2". level is inserted unchecked, so 0 gives "lv0" and -1 gives
		/// "lv-1".
		/// </summary>
		public static string GetTechnologyBacklightName( this TechnologyCategory category, int level )
		{
			switch( category )
			{
			case TechnologyCategory.soldier_unlock:
				return string.Format( "bg-tech-thumb-light-lv{0}", level );
			case TechnologyCategory.battle_building_unlock:
			case TechnologyCategory.building_level_unlock:
				return string.Format( "bg-tech-thumb-light-lv{0}", level );
			case TechnologyCategory.weapon_unlock:
				return string.Format( "bg-tech-thumb-light-lv{0}", level );
			default:
				return " ";
			}
		}

		/// <summary>
		/// Only these two meshes count as roots. I_ROOT_HORIZONTAL, T_ROOT_HORIZONTAL_DOWN and
		/// L_ROOT_BOTTOM_LEFT, which the Exist*Cell methods list, return false here.
		/// </summary>
		public static bool IsRootCell( this TechnologyTileMesh mesh )
		{
			switch( mesh )
			{
			case TechnologyTileMesh.I_ROOT_VERTICAL:
			case TechnologyTileMesh.L_ROOT_BOTTOM_RIGHT:
				return true;
			default:
				return false;
			}
		}

		/// <summary>
		/// Together with the three methods below, this tells which sides of a technology tile
		/// connect: CROSS is true in all four, and STRAIGHT_HORIZONTAL is true only for left and
		/// right. No root mesh appears here, so roots never connect upward.
		/// </summary>
		public static bool ExistTopCell( this TechnologyTileMesh mesh )
		{
			switch( mesh )
			{
			case TechnologyTileMesh.STRAIGHT_VERTICAL:
			case TechnologyTileMesh.STRAIGHT_VERTICAL_DOT:
			case TechnologyTileMesh.STRAIGHT_VERTICAL_DOT_DOWN:
			case TechnologyTileMesh.CROSS:
			case TechnologyTileMesh.T_HORIZONTAL_DOWN:
			case TechnologyTileMesh.T_VERTICAL_LEFT:
			case TechnologyTileMesh.T_VERTICAL_RIGHT:
			case TechnologyTileMesh.L_BOTTOM_LEFT:
			case TechnologyTileMesh.L_BOTTOM_RIGHT:
				return true;
			default:
				return false;
			}
		}

		/// <summary>
		/// Unlike ExistTopCell, four root meshes are listed here. I_ROOT_HORIZONTAL is not, so it
		/// connects only sideways.
		/// </summary>
		public static bool ExistBottomCell( this TechnologyTileMesh mesh )
		{
			switch( mesh )
			{
			case TechnologyTileMesh.STRAIGHT_VERTICAL:
			case TechnologyTileMesh.STRAIGHT_VERTICAL_DOT:
			case TechnologyTileMesh.STRAIGHT_VERTICAL_DOT_UP:
			case TechnologyTileMesh.CROSS:
			case TechnologyTileMesh.T_HORIZONTAL_UP:
			case TechnologyTileMesh.T_VERTICAL_LEFT:
			case TechnologyTileMesh.T_VERTICAL_RIGHT:
			case TechnologyTileMesh.L_TOP_LEFT:
			case TechnologyTileMesh.L_TOP_RIGHT:
			case TechnologyTileMesh.I_ROOT_VERTICAL:
			case TechnologyTileMesh.T_ROOT_HORIZONTAL_DOWN:
			case TechnologyTileMesh.L_ROOT_BOTTOM_RIGHT:
			case TechnologyTileMesh.L_ROOT_BOTTOM_LEFT:
				return true;
			default:
				return false;
			}
		}

		/// <summary>
		/// Right and left are symmetric: each lists the same shared meshes plus its own right- or
		/// left-facing T and L variants. For example, L_ROOT_BOTTOM_RIGHT connects right and down
		/// but not left.
		/// </summary>
		public static bool ExistRightCell( this TechnologyTileMesh mesh )
		{
			switch( mesh )
			{
			case TechnologyTileMesh.STRAIGHT_HORIZONTAL:
			case TechnologyTileMesh.CROSS:
			case TechnologyTileMesh.T_HORIZONTAL_DOWN:
			case TechnologyTileMesh.T_HORIZONTAL_UP:
			case TechnologyTileMesh.T_VERTICAL_RIGHT:
			case TechnologyTileMesh.L_TOP_RIGHT:
			case TechnologyTileMesh.L_BOTTOM_RIGHT:
			case TechnologyTileMesh.I_ROOT_HORIZONTAL:
			case TechnologyTileMesh.T_ROOT_HORIZONTAL_DOWN:
			case TechnologyTileMesh.L_ROOT_BOTTOM_RIGHT:
				return true;
			default:
				return false;
			}
		}

		/// <summary>
		/// Left-facing mirror of ExistRightCell, and unlisted meshes return false.
		/// </summary>
		public static bool ExistLeftCell( this TechnologyTileMesh mesh )
		{
			switch( mesh )
			{
			case TechnologyTileMesh.STRAIGHT_HORIZONTAL:
			case TechnologyTileMesh.CROSS:
			case TechnologyTileMesh.T_HORIZONTAL_DOWN:
			case TechnologyTileMesh.T_HORIZONTAL_UP:
			case TechnologyTileMesh.T_VERTICAL_LEFT:
			case TechnologyTileMesh.L_TOP_LEFT:
			case TechnologyTileMesh.L_BOTTOM_LEFT:
			case TechnologyTileMesh.I_ROOT_HORIZONTAL:
			case TechnologyTileMesh.T_ROOT_HORIZONTAL_DOWN:
			case TechnologyTileMesh.L_ROOT_BOTTOM_LEFT:
				return true;
			default:
				return false;
			}
		}

		/// <summary>
		/// Only the three success grades have text sprites. Any other result returns string.Empty.
		/// </summary>
		public static string ToSpriteName( this MergeResultType mergeResult )
		{
			switch( mergeResult )
			{
			case MergeResultType.success:
				return "txt-success";
			case MergeResultType.great_success:
				return "txt-great-success";
			case MergeResultType.ultimate_success:
				return "txt-ultimate-success";
			default:
				return string.Empty;
			}
		}

		/// <summary>
		/// Maps each siege category to the battle object of the same name. Anything else becomes
		/// BattleObjectType.undefined rather than throwing.
		/// </summary>
		public static BattleObjectType ToBattleObjectType( this WeaponSiegeCategory category )
		{
			switch( category )
			{
			case WeaponSiegeCategory.cannon:
				return BattleObjectType.cannon;
			case WeaponSiegeCategory.mangonel:
				return BattleObjectType.mangonel;
			case WeaponSiegeCategory.ram:
				return BattleObjectType.ram;
			case WeaponSiegeCategory.scorpion:
				return BattleObjectType.scorpion;
			case WeaponSiegeCategory.war_wagon:
				return BattleObjectType.war_wagon;
			default:
				return BattleObjectType.undefined;
			}
		}

		/// <summary>
		/// Returns false only for the clear-time and minimum hero death groups. Every other group,
		/// including any not listed, returns true.
		/// </summary>
		public static bool IsBetterLarge( this LimitedObjectiveGroup limitedObjectiveGroup )
		{
			switch( limitedObjectiveGroup )
			{
			case LimitedObjectiveGroup.dominance_clear_time:
			case LimitedObjectiveGroup.dominance_min_hero_death:
				return false;
			default:
				return true;
			}
		}

		/// <summary>
		/// True only for dominance_consecutive_win.
		/// </summary>
		public static bool IsConsecutive( this LimitedObjectiveGroup limitedObjectiveGroup )
		{
			return limitedObjectiveGroup == LimitedObjectiveGroup.dominance_consecutive_win;
		}

		/// <summary>
		/// The nine effect types with keys are exactly the nine IsBoostItem accepts, so every boost
		/// item has a non-empty key. Other effects return string.Empty.
		/// </summary>
		public static string GetEffectKey( this ItemEffectType effectType )
		{
			switch( effectType )
			{
			case ItemEffectType.dominance_score_up:
				return "BOOST_ITEM_CHOICE_DIALOG_EVENT_SCORE";
			case ItemEffectType.dominance_clear_time_shorten:
				return "BOOST_ITEM_CHOICE_DIALOG_EVENT_CLEAR_TIME";
			case ItemEffectType.battle_civilization_rate_up:
				return "BOOST_ITEM_CHOICE_DIALOG_CIV_EXP";
			case ItemEffectType.battle_player_exp_rate_up:
				return "BOOST_ITEM_CHOICE_DIALOG_P_EXP";
			case ItemEffectType.battle_resource_rate_up:
				return "BOOST_ITEM_CHOICE_DIALOG_RESOURCE";
			case ItemEffectType.battle_start_br_up:
				return "BOOST_ITEM_CHOICE_DIALOG_BR";
			case ItemEffectType.battle_hero_ability_up:
				return "BOOST_ITEM_CHOICE_DIALOG_HERO";
			case ItemEffectType.battle_weapon_ability_up:
				return "BOOST_ITEM_CHOICE_DIALOG_WEAPONS";
			case ItemEffectType.battle_building_ability_up:
				return "BOOST_ITEM_CHOICE_DIALOG_BUILDING";
			default:
				return string.Empty;
			}
		}

		/// <summary>
		/// The two event boosts come from IsEventBoostItem and the seven battle boosts are tested
		/// here, so adding a boost type means updating this list and GetEffectKey together.
		/// </summary>
		public static bool IsBoostItem( this ItemEffectType effectType )
		{
			return effectType.IsEventBoostItem()
				|| effectType == ItemEffectType.battle_civilization_rate_up
				|| effectType == ItemEffectType.battle_player_exp_rate_up
				|| effectType == ItemEffectType.battle_resource_rate_up
				|| effectType == ItemEffectType.battle_start_br_up
				|| effectType == ItemEffectType.battle_hero_ability_up
				|| effectType == ItemEffectType.battle_weapon_ability_up
				|| effectType == ItemEffectType.battle_building_ability_up;
		}

		/// <summary>
		/// Only dominance_score_up and dominance_clear_time_shorten count as event boosts, and
		/// IsBoostItem builds on this result.
		/// </summary>
		public static bool IsEventBoostItem( this ItemEffectType effectType )
		{
			return effectType == ItemEffectType.dominance_score_up
				|| effectType == ItemEffectType.dominance_clear_time_shorten;
		}
	}
}
