// Stand-in for the game's API server: the player's army at home (the soldier pool and the training
// of each soldier-producing building), its civilizations (ages, levels, the main one) and its
// technologies, changed by the soldier, civilization and technology commands of /interior/save
// (Interior.cs) as the client applied them, by the rules of the master file (civilization_age_m,
// civilization_level_m, technology_m, building_soldier_*_m, item_m).
using System;
using System.Collections.Generic;
using System.Linq;
using Sisters;
using ResourceSet = DataModel.ResourceSet;

namespace GameServer
{
	sealed partial class Player
	{
		public readonly Dictionary<int, int> Soldiers = new Dictionary<int, int>();
		/// <summary>The training of each producing building, by building id: per soldier cost, last one ready at ready_at.</summary>
		public readonly Dictionary<int, PersonSoldierProduce> Training = new Dictionary<int, PersonSoldierProduce>();
		/// <summary>The civilizations played, by id (the main one is CivilizationId).</summary>
		public readonly Dictionary<int, PersonCivilization> Civilizations = new Dictionary<int, PersonCivilization>();
		public long? ChangedCivilizationAt;
		public readonly Dictionary<int, PersonUnlockedTechnology> Technologies = new Dictionary<int, PersonUnlockedTechnology>();
	}

	public sealed partial class Server
	{
		void ArmyCommands(Dictionary<CommandCode, Action<Player, InteriorCommand>> commands)
		{
			commands.Add(CommandCode.produce_soldier_start_training, StartTraining);
			// The soldiers not ready leave the building; their cost comes back as far as the storage holds it.
			commands.Add(CommandCode.produce_soldier_stop_training, (p, c) => {
				var r = new ProduceSoldierStopTrainingResult(c.result);
				PersonSoldierProduce t = TrainingOf(p, r.building_id, r.soldier_m_id);
				if (r.removed_soldier > t.remaining_number || !(new ResourceSet(t.food, t.wood, t.stone, t.gold) * r.removed_soldier).IsEnough(Of(r.added_resource)))
					throw new ApiError(ErrorCode.CONFLICT_CHANGES, "building " + r.building_id + " trains no " + r.removed_soldier + " soldiers to stop");
				Settle(p, c, r.added_resource, null, 0);
				t.remaining_number = 0;
				t.ready_at = c.executed_at;
			});
			commands.Add(CommandCode.produce_soldier_shorten_time, (p, c) => {
				var r = new ProduceSoldierShortenTimeResult(c.result);
				PersonSoldierProduce t = TrainingOf(p, r.building_id, r.soldier_m_id);
				Settle(p, c, null, null, r.used_money);
				t.ready_at -= r.shorten_time;
			});
			// Soldiers whose time has passed join the pool.
			commands.Add(CommandCode.produce_soldier_training_counter, (p, c) => {
				var r = new ProduceSoldierTrainingCounter(c.result);
				PersonSoldierProduce t = TrainingOf(p, r.building_id, r.soldier_m_id);
				if (r.added_number <= 0 || r.added_number > t.remaining_number - NotReady(t, c.executed_at))
					throw new ApiError(ErrorCode.CONFLICT_CHANGES, r.added_number + " soldiers are not ready in building " + r.building_id);
				t.remaining_number -= r.added_number;
				AddSoldiers(p, r.soldier_m_id, r.added_number);
			});
			commands.Add(CommandCode.reduce_soldiers, (p, c) => {
				var r = new ReduceSoldiersResult(c.result);
				int have;
				p.Soldiers.TryGetValue(r.soldier_m_id, out have);
				if (r.removed_soldier <= 0 || r.removed_soldier > have) throw new ApiError(ErrorCode.CONFLICT_CHANGES, "no " + r.removed_soldier + " soldiers " + r.soldier_m_id);
				p.Soldiers[r.soldier_m_id] = have - r.removed_soldier;
			});
			commands.Add(CommandCode.charge_soldiers, (p, c) => {
				var r = new ChargeSoldiersResult(c.result);
				if (r.added_soldiers_list.Any(s => s.number <= 0)) throw new ApiError(ErrorCode.INVALID_ARGS, "no soldiers to charge");
				Settle(p, c, null, null, r.used_money);
				foreach (PersonSoldier s in r.added_soldiers_list) AddSoldiers(p, s.soldier_m_id, s.number);
			});
			commands.Add(CommandCode.civilization_increase_age, IncreaseAge);
			commands.Add(CommandCode.civilization_shorten_time, (p, c) => {
				var r = new CivilizationShortenTimeResult(c.result);
				PersonCivilization civ = Played(p, r.civilization_id);
				Settle(p, c, null, null, r.used_money);
				civ.increase_age_time = c.executed_at;
			});
			commands.Add(CommandCode.change_civilization, (p, c) => ChangeCivilization(p, c, new ChangeCivilizationResult(c.result).civilization_id, 0));
			commands.Add(CommandCode.change_civilization_charged, (p, c) => {
				var r = new ChangeCivilizationChargedResult(c.result);
				ChangeCivilization(p, c, r.civilization_id, r.used_money);
			});
			commands.Add(CommandCode.building_receive_civilization_exp, ReceiveCivilizationExp);
			commands.Add(CommandCode.unlock_technology, UnlockTechnology);
			commands.Add(CommandCode.reset_technology, ResetTechnology);
		}

		static List<int> ActiveTechnologies(Player p)
		{
			return p.Technologies.Values.Where(t => t.is_active).Select(t => t.technology_m_id).ToList();
		}

		List<PersonSoldier> SoldiersOf(Player p)
		{
			return p.Soldiers.Where(s => s.Value > 0).Select(s => new PersonSoldier(s.Key, s.Value)).ToList();
		}

		static void AddSoldiers(Player p, int soldierId, int number)
		{
			int have;
			p.Soldiers.TryGetValue(soldierId, out have);
			p.Soldiers[soldierId] = have + number;
		}

		// Of the soldiers left in a building, those whose time has not passed at t.
		static int NotReady(PersonSoldierProduce t, long at)
		{
			return t.period <= 0 ? 0 : (int)Math.Min(t.remaining_number, (Math.Max(0, t.ready_at - at) + t.period - 1) / t.period);
		}

		static PersonSoldierProduce TrainingOf(Player p, int buildingId, int soldierId)
		{
			PersonSoldierProduce t;
			if (!p.Training.TryGetValue(buildingId, out t) || t.soldier_m_id != soldierId) throw new ApiError(ErrorCode.CONFLICT_CHANGES, "building " + buildingId + " trains no soldier " + soldierId);
			return t;
		}

		// Soldiers the building's class trains, behind those of the same kind still in it, paid now.
		void StartTraining(Player p, InteriorCommand c)
		{
			var r = new ProduceSoldierStartTrainingResult(c.result);
			PersonBuilding b = BuildingOf(p, r.building_id);
			BuildingStatus status = StatusAt(b, c.executed_at);
			if (status != BuildingStatus.AVAILABLE && status != BuildingStatus.RAISING_LEVEL) throw new ApiError(ErrorCode.CONFLICT_CHANGES, "building " + b.id + " is " + status);
			if (!Masters(conn => BuildingSoldierTrainingTypeMaster.LoadAll(conn, string.Empty)).Any(m => m.building_m_id == b.building_m_id && m.battle_soldier_m_id == r.soldier_m_id) || r.added_soldier <= 0)
				throw new ApiError(ErrorCode.INVALID_ARGS, "building " + b.building_m_id + " trains no soldier " + r.soldier_m_id);
			PersonSoldierProduce t;
			int left = p.Training.TryGetValue(b.id, out t) ? t.remaining_number : 0;
			if (left > 0 && t.soldier_m_id != r.soldier_m_id) throw new ApiError(ErrorCode.CONFLICT_CHANGES, "building " + b.id + " trains soldier " + t.soldier_m_id);
			Settle(p, c, null, r.cost, 0);
			int n = r.added_soldier;
			p.Training[b.id] = new PersonSoldierProduce(b.id, r.soldier_m_id, left + n, left + n, r.ready_time,
				r.cost.food / n, r.cost.wood / n, r.cost.stone / n, r.cost.gold / n, r.period);
		}

		// The soldiers of the pool and in training, against the room of the buildings standing
		// finished now (building_soldier_stock_m at their levels).
		int SoldierVacancy(Player p, long t)
		{
			List<BuildingSoldierStockMaster> stocks = Masters(c => BuildingSoldierStockMaster.LoadAll(c, string.Empty));
			int room = p.Buildings.Where(b => StatusAt(b, t) == BuildingStatus.AVAILABLE || StatusAt(b, t) == BuildingStatus.RAISING_LEVEL)
				.Sum(b => stocks.Where(s => s.building_m_id == b.building_m_id && s.building_level == LevelAt(b, t)).Select(s => s.capacity).FirstOrDefault());
			return Math.Max(0, room - p.Soldiers.Values.Sum() - p.Training.Values.Sum(x => NotReady(x, t)));
		}

		PersonCivilizationState CivilizationStateOf(Player p)
		{
			Played(p, p.CivilizationId);
			return new PersonCivilizationState(p.CivilizationId, p.ChangedCivilizationAt, p.Civilizations.Values.OrderBy(c => c.civilization_m_id).ToList());
		}

		// A civilization the player has played, the main one from age 1, level 1.
		static PersonCivilization Played(Player p, int id)
		{
			PersonCivilization civ;
			if (!p.Civilizations.TryGetValue(id, out civ)) {
				if (id != p.CivilizationId) throw new ApiError(ErrorCode.CONFLICT_CHANGES, "civilization " + id + " is not played");
				p.Civilizations[id] = civ = new PersonCivilization(id, 1, 0, 1, 0);
			}
			return civ;
		}

		// The main civilization goes to its next age of civilization_age_m when the time has passed.
		void IncreaseAge(Player p, InteriorCommand c)
		{
			var r = new CivilizationIncreaseAgeResult(c.result);
			if (r.civilization_id != p.CivilizationId) throw new ApiError(ErrorCode.CONFLICT_CHANGES, "civilization " + r.civilization_id + " is not the main one");
			PersonCivilization civ = Played(p, r.civilization_id);
			if (civ.increase_age_time > c.executed_at) throw new ApiError(ErrorCode.CONFLICT_CHANGES, "civilization " + civ.civilization_m_id + " is increasing its age");
			if (!Masters(conn => CivilizationAgeMaster.LoadAll(conn, string.Empty)).Any(m => m.civilization_m_id == civ.civilization_m_id && m.age == civ.age + 1))
				throw new ApiError(ErrorCode.INVALID_ARGS, "civilization " + civ.civilization_m_id + " has no age " + (civ.age + 1));
			Settle(p, c, null, r.used_resource, 0);
			civ.age++;
			civ.increase_age_time = c.executed_at + r.increase_age_time;
		}

		// Another civilization becomes the main one (its town centres with it); within a day of the
		// last change, for gems.
		void ChangeCivilization(Player p, InteriorCommand c, int id, int money)
		{
			if (!master.Civilizations.Contains(id)) throw new ApiError(ErrorCode.INVALID_ARGS, "no civilization " + id);
			Settle(p, c, null, null, money);
			p.CivilizationId = id;
			p.ChangedCivilizationAt = c.executed_at;
			Played(p, id);
			List<BuildingMaster> masters = Masters(conn => BuildingMaster.LoadAll(conn, string.Empty));
			foreach (PersonBuilding b in p.Buildings.Where(b => masters.Any(m => m.building_m_id == b.building_m_id && m.building_category == BuildingCategory.town_center)))
				b.civilization_m_id = id;
		}

		// A building's civilization exp goes to the civilization, whose levels (civilization_level_m)
		// bring civilization points; the level the client reached must be the one the rows give.
		void ReceiveCivilizationExp(Player p, InteriorCommand c)
		{
			var r = new BuildingReceiveCivilizationExp(c.result);
			PersonBuilding b = Standing(p, c, r.building_id, BuildingStatus.AVAILABLE);
			PersonCivilization civ = Played(p, r.civilization_m_id);
			List<CivilizationLevelMaster> levels = Masters(conn => CivilizationLevelMaster.LoadAll(conn, string.Empty)).Where(m => m.civilization_m_id == civ.civilization_m_id).ToList();
			int level = civ.level, exp = civ.level_exp, points = 0;
			if (r.added_civ_exp > 0 && levels.Any(m => m.level > level)) {
				exp += r.added_civ_exp;
				CivilizationLevelMaster next;
				while ((next = levels.FirstOrDefault(m => m.level == level + 1)) != null && exp >= next.level_exp) {
					level = next.level;
					points += next.civilization_point;
				}
			}
			if (level != r.after_level) throw new ApiError(ErrorCode.CONFLICT_CHANGES, "civilization " + civ.civilization_m_id + " reaches level " + level + ", not " + r.after_level);
			civ.level = level;
			civ.level_exp = exp;
			p.Possession.obtained_civilization_point += points;
			b.received_civ_exp_at = c.executed_at;
			b.received_civ_exp_level = LevelAt(b, c.executed_at);
		}

		// A technology of technology_m, paid in civilization points; the buildings whose production
		// it speeds up restart their storage as the client reports.
		void UnlockTechnology(Player p, InteriorCommand c)
		{
			var r = new UnlockTechnologyResult(c.result);
			if (!Masters(conn => TechnologyMaster.LoadAll(conn, string.Empty)).Any(m => m.technology_m_id == r.technology_m_id)) throw new ApiError(ErrorCode.INVALID_ARGS, "no technology " + r.technology_m_id);
			PersonPossession s = p.Possession;
			if (r.used_civilization_point < 0 || r.used_civilization_point > s.obtained_civilization_point - s.consumed_civilization_point)
				throw new ApiError(ErrorCode.CONFLICT_CHANGES, "the possession cannot pay " + r.used_civilization_point + " civilization points");
			List<BuildingProductivityChange> changes = r.city_change == null ? new List<BuildingProductivityChange>() : r.city_change.buildings;
			List<PersonBuilding> buildings = changes.Select(x => BuildingOf(p, x.building_id)).ToList();
			s.consumed_civilization_point += r.used_civilization_point;
			PersonUnlockedTechnology held;
			if (p.Technologies.TryGetValue(r.technology_m_id, out held)) held.is_active = true;
			else p.Technologies[r.technology_m_id] = new PersonUnlockedTechnology(r.technology_m_id, true);
			for (int i = 0; i < buildings.Count; i++) buildings[i].harvested_at = changes[i].harvested_at;
		}

		// A reset, for a technology_reset item or gems, turns off the technologies bought with
		// points (all but the first, START_TUTORIAL) and gives the points back; the soldiers are
		// dismissed and the decks' heroes lead the first soldier again.
		void ResetTechnology(Player p, InteriorCommand c)
		{
			var r = new ResetTechnologyResult(c.result);
			List<TechnologyMaster> techs = Masters(conn => TechnologyMaster.LoadAll(conn, string.Empty));
			List<PersonUnlockedTechnology> reset = p.Technologies.Values.Where(t => t.is_active && t.technology_m_id != (int)DataModel.TechnologyType.START_TUTORIAL
				&& techs.Any(m => m.technology_m_id == t.technology_m_id && m.civilization_point_to_unlock > 0)).ToList();
			PersonItem item = null;
			if (r.used_element_type == GameElementType.item) {
				List<int> resetItems = Masters(conn => ItemMaster.LoadAll(conn, string.Empty)).Where(m => m.effect_type == ItemEffectType.technology_reset).Select(m => m.item_m_id).ToList();
				item = p.Items.FirstOrDefault(i => resetItems.Contains(i.item_m_id) && i.amount > 0);
				if (item == null) throw new ApiError(ErrorCode.CONFLICT_CHANGES, "no technology reset item");
			} else if (r.used_element_type != GameElementType.money) throw new ApiError(ErrorCode.INVALID_ARGS, "a reset paid in " + r.used_element_type);
			Settle(p, c, null, null, item == null ? r.used_money : 0);
			if (item != null) AddItem(p, item.item_m_id, -1);
			p.Possession.consumed_civilization_point -= reset.Sum(t => techs.First(m => m.technology_m_id == t.technology_m_id).civilization_point_to_unlock);
			foreach (PersonUnlockedTechnology t in reset) t.is_active = false;
			p.Soldiers.Clear();
			int first = Constant("INITIAL_SOLDIER_ID");
			foreach (PersonBattleDeckDetail d in DecksOf(p).SelectMany(d => d.hero_list)) d.soldier_id = d.hero_id != 0 ? first : 0;
		}
	}
}
