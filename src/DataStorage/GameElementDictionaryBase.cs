/*
 * Looks up display names and sprite names for game elements by type and master id, reading master
 * repositories reached through DataModelImplements.G. When a master is missing, a fixed message
 * string is returned in place of the name or graphic rather than null. Types without a case here
 * fall through to abstract type-only overloads that a subclass supplies. Descriptions come only
 * from that abstract form.
 */
using UnityEngine;
using Sisters;

namespace DataStorage
{
	public abstract class GameElementDictionaryBase : IGameElementDictionary
	{
        /// <summary>
        /// Covers items, building classes, heroes, alliance emblems, person titles and
        /// technologies, and sends every other type to the one-argument overload.
        /// </summary>
        public string GetName(GameElementType type, int element_m_id)
        {
            switch(type)
            {
                case GameElementType.item:
                {
					var item = DataModelImplements.G.itemMRepos.GetItemMaster(element_m_id);
					if (item != null)
					{
						return item.Name;
					}
					else
					{
						return "item master not found";
					}
                }
                case GameElementType.building:
                {
					var building = DataModelImplements.G.buildingMRepos.GetBuildingClassMaster(element_m_id);
					if (building != null)
					{
						return building.Name;
					}
					else
					{
						return "building class master not found";
					}
                }
                case GameElementType.hero:
                {
					var hero = DataModelImplements.G.unitMRepos.GetHeroMaster(element_m_id);
					if (hero != null)
					{
						return hero.Name;
					}
					else
					{
						return "hero master not found";
					}
                }
                case GameElementType.alliance_emblem:
                {
					var emblem = DataModelImplements.G.allianceMRepos.GetAllianceEmblemMaster(element_m_id);
					if (emblem != null)
					{
						return emblem.Name;
					}
					else
					{
						return "alliance emblem master not found";
					}
                }
                case GameElementType.person_title:
                {
					var title = DataModelImplements.G.playerMRepos.GetPersonTitleMaster(element_m_id);
					if (title != null)
					{
						return title.Name;
					}
					else
					{
						return "title master not found";
					}
                }
                case GameElementType.technology:
                {
					var technology = DataModelImplements.G.technologyMRepos.GetTechnologyMaster(element_m_id);
					if (technology != null)
					{
						return technology.Name;
					}
					else
					{
						return "technology not found";
					}
                }
                default:
                {
                    // With a single argument this binds to the abstract GetName(type), not to this
                    // method, so it does not recurse.
                    return GetName(type);
                }
            }
        }

        /// <summary>
        /// Covers the same types as GetName, but buildings get a composed name and technologies
        /// ignore the id.
        /// </summary>
        public string GetGraphic(GameElementType type, int element_m_id)
        {
            switch(type)
            {
                case GameElementType.item:
                {
                    var item = DataModelImplements.G.itemMRepos.GetItemMaster(element_m_id);
					if (item != null)
					{
						return item.Graphic;
					}
					else
					{
						return "item mater not found";
					}
                }
                case GameElementType.building:
                {
					var building = DataModelImplements.G.buildingMRepos.GetBuildingClassMaster(element_m_id);
					if (building == null)
					{
						return "building master not found";
					}

					// The graphic master is fetched for this id with a second argument of 1, and
					// its civilization_common flag and grade shape the name below.
					var BuildingGraphicMaster = DataModelImplements.G.buildingMRepos.GetBuildingGraphicMaster(element_m_id,1);
					var civilization_m_id = building.civilization_m_id;
					string prefix;
					// civilization_m_id is nullable, so a civilization segment is added only when
					// one is set and the graphic is not shared across civilizations.
					if (civilization_m_id != null && !BuildingGraphicMaster.civilization_common)
					{
						prefix = "building-" + DataModelImplements.G.technologyMRepos.GetCivilizationMaster((int)civilization_m_id).graphic + "-";
					}
					else
					{
						prefix = "building-";
					}
					string suffix;
					if (BuildingGraphicMaster.grade != 0)
					{
						suffix = "-lv" + BuildingGraphicMaster.grade;
					}
					else
					{
						suffix = string.Empty;
					}
					// The pieces join as prefix, class graphic and suffix. Civilization graphic
					// "east", building graphic "farm" and grade 2 give "building-east-farm-lv2".
					// No civilization, or a common graphic, with grade 0 gives "building-farm".
					return prefix + building.graphic + suffix;
                }
                case GameElementType.hero:
                {
					var hero = DataModelImplements.G.unitMRepos.GetHeroMaster(element_m_id);
					if (hero != null)
					{
						return hero.SpriteName;
					}
					else
					{
						return "hero master not found";
					}
                }
                case GameElementType.alliance_emblem:
                {
					var emblem = DataModelImplements.G.allianceMRepos.GetAllianceEmblemMaster(element_m_id);
					if (emblem != null)
					{
						return emblem.graphic;
					}
					else
					{
						return "emblem master not found";
					}
                }
                case GameElementType.person_title:
                {
					var title = DataModelImplements.G.playerMRepos.GetPersonTitleMaster(element_m_id);
					if (title != null)
					{
						// The sprite name comes from the title's grade via ToSpriteName, not from
						// the title itself.
						return title.grade.ToSpriteName(true);
					}
					else
					{
						return "person_title master not found";
					}
                }
                case GameElementType.technology:
                {
                    // Every technology id maps to this one sprite name.
                    return "item-reward-tech";
                }
                default:
                {
                    // As in GetName's default, this binds to the abstract GetGraphic(type).
                    return GetGraphic(type);
                }
            }
        }

		/// <summary>
		/// Subclasses supply names and graphics for the types the switches above don't handle, and
		/// descriptions for every type.
		/// </summary>
		public abstract string GetName(Sisters.GameElementType type);

		public abstract string GetGraphic(Sisters.GameElementType type);

		public abstract string GetDescription(Sisters.GameElementType type);
	}
}
