// Stand-in for the game's API server: the player's city (its buildings), founded with the account,
// built on by the city_build commands that /interior/save carries, and the badge counts of
// /interior/get_new_reward_and_info_count; each reply computed from the request and that state.
using System.Collections.Generic;
using System.Linq;
using Sisters;

namespace GameServer
{
	sealed partial class Player
	{
		public List<PersonBuilding> Buildings = new List<PersonBuilding>();
		public int MaxBuildingId;
	}

	public sealed partial class Server
	{
		// A new city: the town centre of the player's civilization (or a common one) in the middle of
		// the 40 x 40 tiles.
		void FoundCity(Player p)
		{
			BuildingMaster center = Masters(c => BuildingMaster.LoadAll(c, string.Empty))
				.Where(m => m.building_category == BuildingCategory.town_center && (m.civilization_m_id == null || m.civilization_m_id == p.CivilizationId))
				.OrderBy(m => m.age).FirstOrDefault();
			if (center == null) return;
			int x = (DataModel.Constants.CITY_SIZE_X - center.size_x) / 2, y = (DataModel.Constants.CITY_SIZE_Y - center.size_y) / 2;
			AddBuilding(p, center.building_m_id, x, y, p.CreatedAt);
		}

		PersonBuilding AddBuilding(Player p, int classId, int x, int y, long builtAt)
		{
			var b = new PersonBuilding(++p.MaxBuildingId, classId, x, y, 1, builtAt, 0, builtAt, builtAt, 0, 0, p.CivilizationId, p.CivilizationId);
			p.Buildings.Add(b);
			return b;
		}

		// A city_build command: a known class on free tiles of the city, paid from what the player
		// holds; the building stands when its build time has passed after the command.
		void CityBuild(Player p, InteriorCommand command)
		{
			var build = new CityBuildResult(command.result);
			List<BuildingMaster> masters = Masters(c => BuildingMaster.LoadAll(c, string.Empty));
			BuildingMaster m = masters.FirstOrDefault(x => x.building_m_id == build.building_m_id);
			if (m == null) throw new ApiError(ErrorCode.INVALID_ARGS, "unknown building " + build.building_m_id);
			if (build.x < 0 || build.y < 0 || build.x + m.size_x > DataModel.Constants.CITY_SIZE_X || build.y + m.size_y > DataModel.Constants.CITY_SIZE_Y
				|| p.Buildings.Any(b => Overlaps(b, masters.First(x => x.building_m_id == b.building_m_id), build.x, build.y, m)))
				throw new ApiError(ErrorCode.INVALID_ARGS, "no room at " + build.x + "," + build.y);
			ResourceSet cost = build.used_resource;
			PersonPossession have = p.Possession;
			if (cost.food < 0 || cost.wood < 0 || cost.stone < 0 || cost.gold < 0
				|| cost.food > have.food || cost.wood > have.wood || cost.stone > have.stone || cost.gold > have.gold)
				throw new ApiError(ErrorCode.INVALID_ARGS, "resources short for building " + build.building_m_id);
			have.food -= cost.food; have.wood -= cost.wood; have.stone -= cost.stone; have.gold -= cost.gold;
			AddBuilding(p, m.building_m_id, build.x, build.y, command.executed_at + build.build_time);
		}

		/// <summary>A test's own look at the player's city: the buildings the server holds.</summary>
		public List<PersonBuilding> BuildingsOf(int personId)
		{
			lock (gate) return players[personId].Buildings.ToList();
		}

		static bool Overlaps(PersonBuilding b, BuildingMaster bm, int x, int y, BuildingMaster m)
		{
			return b.removed_at == 0 && x < b.x + bm.size_x && b.x < x + m.size_x && y < b.y + bm.size_y && b.y < y + m.size_y;
		}

		// The badges of the home screen: rewards not opened yet and news not read yet.
		Dictionary<string, object> NewRewardAndInfoCount(Call call)
		{
			Player p = call.Player;
			return new GetLatestRewardAndInformationResponse(p.Rewards.Count(r => r.opened_at == null), p.News.Count(n => n.is_new), null, 0, 0).Serialize();
		}
	}
}
