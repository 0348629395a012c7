/*
 * Tracks player progress toward normal and limited (per-term) objectives by keeping per-group
 * statistic totals, comparing them with master criteria, and queuing newly met objectives in a
 * pending list until the server confirms them. Statistics arrive from local game actions (harvest,
 * civilization, technology, soldiers), from scanning the city's buildings, and from replaying
 * executed interior commands, and every update re-runs the achievement check for the affected
 * group. The periodic GetEvents call flushes interior state to the server when needed and then
 * wraps pending objectives into an ObjectiveEvent alongside a count event, which Save later trims.
 * AchieveObjectives sends pending ids to the server and moves the confirmed ones into the achieved
 * maps. Group and guide lock rules treat a prerequisite as met when it is either confirmed or
 * pending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataModel;
using MiniJSON;
using Sisters;
using System.Text.RegularExpressions;
using ResourceSet = DataModel.ResourceSet;

namespace DataModelImplements
{
	public class ObjectiveService : IEventTriggerable, IObjectiveService
	{
		/// <summary>
		/// Event built inside the GetEvents save callback and returned on the same or a later
		/// GetEvents call; Save removes handed-off objectives from it.
		/// </summary>
		private ObjectiveEvent objectiveEvent;
		/// <summary>
		/// True while a checkInteriorAndSave callback is outstanding, so GetEvents does not start a
		/// second save before the first one finishes.
		/// </summary>
		private bool waitResponse;
		/// <summary>
		/// Objective id to server-confirmed creation time; presence of the key alone is what marks
		/// an objective as achieved.
		/// </summary>
		private Dictionary<int, long> achievedObjectives;
		/// <summary>
		/// One statistic per group, shared by every objective in that group; each objective's
		/// progress is the group total capped at its own criterion.
		/// </summary>
		private Dictionary<ObjectiveGroup, PersonObjectiveStatistic> objectiveStatistic;
		/// <summary>
		/// Per group, objectives keyed by GroupSortId in descending order because of
		/// InvertedComparer; getObjectiveList reverses the list to walk them in ascending order.
		/// </summary>
		private Dictionary<ObjectiveGroup, SortedList<int, PersonObjective>> objectiveList;
		/// <summary>
		/// Limited objective id to term key to server-confirmed creation time.
		/// </summary>
		private Dictionary<int, Dictionary<long, long>> achievedLimitedObjectives;
		/// <summary>
		/// Term master id to term key to limited group to statistic; the term key is 0 for
		/// non-daily term masters and a day start for daily ones.
		/// </summary>
		private Dictionary<int, Dictionary<long, Dictionary<LimitedObjectiveGroup, PersonLimitedObjectiveStatistic>>> limitedObjectiveStatistic;
		/// <summary>
		/// Objectives met locally but not yet confirmed by the server. Several callers test
		/// membership with a newly constructed PersonObjective, so matches depend on how
		/// PersonObjective defines equality.
		/// </summary>
		private IList<PersonObjective> preAchievedObjs;

		/// <summary>
		/// Groups whose criterion is having built a category at all; buildingCheck sets their total
		/// to 1 once a finished building of the category exists.
		/// </summary>
		private readonly Dictionary<ObjectiveGroup, BuildingCategory> buildingCheckerMap = new Dictionary<ObjectiveGroup, BuildingCategory> { {ObjectiveGroup.build_embassy, BuildingCategory.embassy}, {ObjectiveGroup.build_produce_soldier_archer, BuildingCategory.produce_soldier_archer}, {ObjectiveGroup.build_produce_soldier_spearman, BuildingCategory.produce_soldier_spearman}, {ObjectiveGroup.build_produce_soldier_cavalry, BuildingCategory.produce_soldier_cavalry} };
		/// <summary>
		/// Groups whose total is raised to the highest finished building level found in the mapped
		/// category.
		/// </summary>
		private readonly Dictionary<ObjectiveGroup, BuildingCategory> buildingLevelCheckerMap = new Dictionary<ObjectiveGroup, BuildingCategory> { {ObjectiveGroup.build_upgrade_pool_resource, BuildingCategory.pool_resource}, {ObjectiveGroup.build_upgrade_produce_soldier_militia, BuildingCategory.produce_soldier_militia}, {ObjectiveGroup.build_upgrade_produce_soldier_spearman, BuildingCategory.produce_soldier_spearman}, {ObjectiveGroup.build_upgrade_produce_soldier_cavalry, BuildingCategory.produce_soldier_cavalry}, {ObjectiveGroup.build_upgrade_produce_soldier_archer, BuildingCategory.produce_soldier_archer}, {ObjectiveGroup.build_upgrade_produce_resource_food, BuildingCategory.produce_resource_food}, {ObjectiveGroup.build_upgrade_produce_resource_wood, BuildingCategory.produce_resource_wood}, {ObjectiveGroup.build_upgrade_produce_resource_gold, BuildingCategory.produce_resource_gold}, {ObjectiveGroup.build_upgrade_produce_resource_stone, BuildingCategory.produce_resource_stone}, {ObjectiveGroup.build_upgrade_pool_soldier, BuildingCategory.pool_soldier} };
		/// <summary>
		/// Civilization to selection trigger group; a civilization without an entry is ignored by
		/// the selection methods.
		/// </summary>
		private readonly Dictionary<CivilizationType, ObjectiveGroup> changeCivilizaionMap = new Dictionary<CivilizationType, ObjectiveGroup> { {CivilizationType.BRITONS, ObjectiveGroup.trigger_select_britons}, {CivilizationType.CELTS, ObjectiveGroup.trigger_select_celts}, {CivilizationType.CHINESE, ObjectiveGroup.trigger_select_chinese}, {CivilizationType.FRANKS, ObjectiveGroup.trigger_select_franks}, {CivilizationType.HUNS, ObjectiveGroup.trigger_select_huns}, {CivilizationType.JAPANESE, ObjectiveGroup.trigger_select_japanese}, {CivilizationType.SARACENS, ObjectiveGroup.trigger_select_saracens}, {CivilizationType.VIKINGS, ObjectiveGroup.trigger_select_vikings}, {CivilizationType.KOREANS, ObjectiveGroup.trigger_select_koreans} };
		/// <summary>
		/// Civilization to the group whose total is set to the reached age.
		/// </summary>
		private readonly Dictionary<CivilizationType, ObjectiveGroup> increaseAgeMap = new Dictionary<CivilizationType, ObjectiveGroup> { {CivilizationType.BRITONS, ObjectiveGroup.increase_age_britons}, {CivilizationType.CELTS, ObjectiveGroup.increase_age_celts}, {CivilizationType.CHINESE, ObjectiveGroup.increase_age_chinese}, {CivilizationType.FRANKS, ObjectiveGroup.increase_age_franks}, {CivilizationType.HUNS, ObjectiveGroup.increase_age_huns}, {CivilizationType.JAPANESE, ObjectiveGroup.increase_age_japanese}, {CivilizationType.SARACENS, ObjectiveGroup.increase_age_saracens}, {CivilizationType.VIKINGS, ObjectiveGroup.increase_age_vikings}, {CivilizationType.KOREANS, ObjectiveGroup.increase_age_koreans} };
		/// <summary>
		/// Civilization to the group whose total is set to the reached civilization level.
		/// </summary>
		private readonly Dictionary<CivilizationType, ObjectiveGroup> increaseCivilizaionLevelMap = new Dictionary<CivilizationType, ObjectiveGroup> { {CivilizationType.BRITONS, ObjectiveGroup.increase_civilization_level_britons}, {CivilizationType.CELTS, ObjectiveGroup.increase_civilization_level_celts}, {CivilizationType.CHINESE, ObjectiveGroup.increase_civilization_level_chinese}, {CivilizationType.FRANKS, ObjectiveGroup.increase_civilization_level_franks}, {CivilizationType.HUNS, ObjectiveGroup.increase_civilization_level_huns}, {CivilizationType.JAPANESE, ObjectiveGroup.increase_civilization_level_japanese}, {CivilizationType.SARACENS, ObjectiveGroup.increase_civilization_level_saracens}, {CivilizationType.VIKINGS, ObjectiveGroup.increase_civilization_level_vikings}, {CivilizationType.KOREANS, ObjectiveGroup.increase_civilization_level_koreans} };
		/// <summary>
		/// Groups whose total is set to the current count of finished buildings in the category.
		/// </summary>
		private readonly Dictionary<ObjectiveGroup, BuildingCategory> buildingCountCheckerMap = new Dictionary<ObjectiveGroup, BuildingCategory> { {ObjectiveGroup.build_produce_resource_food, BuildingCategory.produce_resource_food} };
		/// <summary>
		/// Soldier type to the cumulative production group; other soldier types still count toward
		/// limited produce_soldier objectives.
		/// </summary>
		private readonly Dictionary<SoldierType, ObjectiveGroup> increaseProduceSoldierMap = new Dictionary<SoldierType, ObjectiveGroup> { {SoldierType.archer, ObjectiveGroup.produce_soldier_archer}, {SoldierType.spear_man, ObjectiveGroup.produce_soldier_spearman}, {SoldierType.cavalry, ObjectiveGroup.produce_soldier_cavalry} };

		/// <summary>
		/// Achieved objectives and statistics are loaded before the master list is built so the
		/// later achievement checks skip what is already confirmed. Duplicate ids, groups or sort
		/// ids in the inputs or masters make the Dictionary and SortedList Add calls throw.
		/// </summary>
		public ObjectiveService(IList<PersonAchievedObjective> achieved_objectives, IList<PersonObjectiveStatistic> statistics, IList<PersonAchievedLimitedObjective> achieved_limited_objectives, IList<PersonLimitedObjectiveStatistic> limited_statistics)
		{
			this.achievedObjectives = new Dictionary<int, long>();
			this.objectiveStatistic = new Dictionary<ObjectiveGroup, PersonObjectiveStatistic>();
			this.objectiveList = new Dictionary<ObjectiveGroup, SortedList<int, PersonObjective>>();
			this.preAchievedObjs = new List<PersonObjective>();
			// Stays 0 until the first AchieveObjectives response arrives.
			this.lastFetch = 0L;

			foreach (var a in achieved_objectives)
			{
				achievedObjectives.Add(a.ObjectiveID, a.CreatedAt);
			}
			foreach (var statistic in statistics)
			{
				objectiveStatistic.Add(statistic.ObjectiveGroup, statistic);
			}
			// Builds one PersonObjective per master and files it under its group, creating the
			// group's descending SortedList on first sight.
			foreach (var master in G.objectiveMRepos.GetObjectiveMasterList())
			{
				var entity = new PersonObjective(master);
				if (!objectiveList.ContainsKey(master.objective_group))
				{
					objectiveList.Add(master.objective_group, new SortedList<int, PersonObjective>(new InvertedComparer()));
				}
				objectiveList[master.objective_group].Add(entity.GroupSortId, entity);
			}

			// Only groups that already have a stored statistic are checked here; groups without
			// one have a progress of 0.
			foreach (var kv in objectiveStatistic)
			{
				CheckAchievementByGroup(kv.Key);
			}

			InitializeLimitedObjective(achieved_limited_objectives, limited_statistics);

			// Stamps the client clock so callers can tell when statistics last changed.
			this.LastUpdatedStatisticAt = G.Clock.Now;

			// Set last, so IsObjectiveServiceInited only turns true once normal and limited state
			// are fully built.
			this.objectiveInited = true;
		}

		public int IntervalSeconds { get { return 1; } }

		/// <summary>
		/// Returns null before the tutorial is clear. Because GetNewCount returns a plain int,
		/// count is never null here, so once the tutorial is clear every call returns a list
		/// holding at least an ObjectiveCountEvent.
		/// </summary>
		public List<CityEvent> GetEvents()
		{
			List<CityEvent> events = null;
			if (!G.playerService.IsTutorialClear)
			{
				return events;
			}

			// Refreshes building and civilization statistics first so any objectives they complete
			// are pending before the save decision is made.
			UpdateStatisticForInteriror();
			// The callback may run synchronously, when nothing needs an interior save, or later
			// after the remote save; in the later case its event is picked up by a following
			// GetEvents call.
			if (!waitResponse)
			{
				waitResponse = true;
				checkInteriorAndSave(() =>
				{
					waitResponse = false;
					// Orders the copy as event objectives, then daily, then guide, then by group
					// value, then GroupSortId. For example, an event objective x against a
					// daily-only y returns -1, so the event objective comes first.
					if (preAchievedObjs.Any())
					{
						var objs = preAchievedObjs.ToList();
						objs.Sort((x, y) =>
						{
							if (!x.IsEvent && y.IsEvent) return 1;
							if (x.IsEvent && !y.IsEvent) return -1;
							if (!x.IsDaily && y.IsDaily) return 1;
							if (x.IsDaily && !y.IsDaily) return -1;
							if (!x.IsGuide && y.IsGuide) return 1;
							if (x.IsGuide && !y.IsGuide) return -1;
							if (x.IsLimited)
							{
								if (x.LimitedObjectiveGroup > y.LimitedObjectiveGroup) return 1;
								if (x.LimitedObjectiveGroup < y.LimitedObjectiveGroup) return -1;
							}
							else
							{
								if (x.ObjectiveGroup > y.ObjectiveGroup) return 1;
								if (x.ObjectiveGroup < y.ObjectiveGroup) return -1;
							}
							return x.GroupSortId.CompareTo(y.GroupSortId);
						});
						// preAchievedObjs is not cleared here; the same objectives reappear in
						// each newly built event until Save removes them, and an unconsumed
						// earlier event is replaced.
						objectiveEvent = new ObjectiveEvent(objs);
					}
				});
			}
			int? count = GetNewCount();
			if (objectiveEvent != null || count != null)
			{
				if (events == null)
					events = new List<CityEvent>();
				// The event is handed out once; clearing the field stops it from being returned
				// again on the next poll.
				if (objectiveEvent != null) {
					events.Add(objectiveEvent);
					objectiveEvent = null;
				}
				if (count != null) {
					// The count event carries lastFetch, the client time of the last
					// AchieveObjectives response, or 0 before any.
					events.Add(new ObjectiveCountEvent((int) count, lastFetch));
					count = null;
				}
			}

			return events;
		}

		/// <summary>
		/// Only ObjectiveEvent instances are handled. Their objectives leave the pending list and
		/// the current objectiveEvent; an emptied objectiveEvent is dropped so it is not returned
		/// again.
		/// </summary>
		public void Save(CityEvent cityEvent)
		{
			var objective = cityEvent as ObjectiveEvent;
			if (objective != null)
			{
				for (var i = 0; i < objective.Objectives.Count; ++i)
				   preAchievedObjs.Remove(objective.Objectives[i]);
				if (objectiveEvent == null)
					return;

				foreach (var po in objective.Objectives)
					objectiveEvent.Objectives.Remove(po);
				if (objectiveEvent.Objectives.Count == 0)
					objectiveEvent = null;
			}
		}

		private bool objectiveInited;
		public bool IsObjectiveServiceInited
		{
			get { return objectiveInited; }
		}

		private long lastFetch;
		public long LastFetchTime
		{
			get { return lastFetch; }
		}

		/// <summary>
		/// Updated by the constructor and by every statistic change that takes effect.
		/// </summary>
		public long LastUpdatedStatisticAt { get; private set; }

		/// <summary>
		/// Builds the nested limited maps from server data, then checks every term master, term and
		/// group that has a statistic. A repeated id and term pair, or a repeated statistic key,
		/// makes Add throw.
		/// </summary>
		private void InitializeLimitedObjective(IList<PersonAchievedLimitedObjective> achieved_limited_objectives, IList<PersonLimitedObjectiveStatistic> limited_statistics)
		{
			achievedLimitedObjectives = new Dictionary<int, Dictionary<long, long>>();
			limitedObjectiveStatistic = new Dictionary<int, Dictionary<long, Dictionary<LimitedObjectiveGroup, PersonLimitedObjectiveStatistic>>>();

			foreach (var obj in achieved_limited_objectives)
			{
				if (!achievedLimitedObjectives.ContainsKey(obj.limited_objective_m_id))
				{
					achievedLimitedObjectives.Add(obj.limited_objective_m_id, new Dictionary<long, long>());
				}
				achievedLimitedObjectives[obj.limited_objective_m_id].Add(obj.term, obj.created_at);
			}

			foreach (var statistic in limited_statistics)
			{
				var termMId = statistic.limited_objective_term_m_id;
				var term = statistic.term;
				var objectiveGroup = statistic.limited_objective_group;
				if (!limitedObjectiveStatistic.ContainsKey(termMId))
				{
					limitedObjectiveStatistic.Add(termMId, new Dictionary<long, Dictionary<LimitedObjectiveGroup, PersonLimitedObjectiveStatistic>>());
				}
				if (!limitedObjectiveStatistic[termMId].ContainsKey(term))
				{
					limitedObjectiveStatistic[termMId].Add(term, new Dictionary<LimitedObjectiveGroup, PersonLimitedObjectiveStatistic>());
				}
				limitedObjectiveStatistic[termMId][term].Add(objectiveGroup, statistic);
			}

			// CheckAchievementByLimitedGroup only reads these maps and appends to preAchievedObjs,
			// so enumerating their keys here stays valid.
			foreach (var termMId in limitedObjectiveStatistic.Keys)
			{
				foreach (var term in limitedObjectiveStatistic[termMId].Keys)
				{
					foreach (var objectiveGroup in limitedObjectiveStatistic[termMId][term].Keys)
					{
						CheckAchievementByLimitedGroup(termMId, term, objectiveGroup);
					}
				}
			}
		}

		/// <summary>
		/// Returns the group total capped at the objective's criterion, or 0 when the group has no
		/// statistic. For example, total 120 with criterion 100 gives 100. The master lookup is
		/// assumed to succeed.
		/// </summary>
		public long GetProgressValue(int objective_id)
		{
			var objectiveMaster = G.objectiveMRepos.GetObjectiveMaster(objective_id);
			if (objectiveStatistic.ContainsKey(objectiveMaster.objective_group))
			{
				return Math.Min(objectiveStatistic[objectiveMaster.objective_group].TotalValue, objectiveMaster.criterion);
			}
			else {
				return 0;
			}
		}

		/// <summary>
		/// Without a statistic, returns 0 for larger-is-better groups and long.MaxValue otherwise,
		/// so an objective where smaller is better reads as unmet. Consecutive groups report the
		/// criterion once achieved or once max_value reached it, else the current total_value.
		/// Other groups clamp toward the criterion: for smaller-is-better with criterion 30, total
		/// 25 gives 30 and total 40 gives 40.
		/// </summary>
		public long GetLimitedProgressValue(int objectiveId, long term)
		{
			var objectiveMaster = G.objectiveMRepos.GetLimitedObjectiveMaster(objectiveId);
			if (!limitedObjectiveStatistic.ContainsKey(objectiveMaster.limited_objective_term_m_id) ||
				!limitedObjectiveStatistic[objectiveMaster.limited_objective_term_m_id].ContainsKey(term) ||
				!limitedObjectiveStatistic[objectiveMaster.limited_objective_term_m_id][term].ContainsKey(objectiveMaster.objective_group))
			{
				return objectiveMaster.objective_group.IsBetterLarge() ? 0 : long.MaxValue;
			}

			if (objectiveMaster.objective_group.IsConsecutive())
			{
				var max_value = limitedObjectiveStatistic[objectiveMaster.limited_objective_term_m_id][term][objectiveMaster.objective_group].max_value;
				if (GetIsAchievedLimitedFlag(objectiveMaster.id, term) || objectiveMaster.criterion <= max_value)
				{
					return objectiveMaster.criterion;
				}
				return limitedObjectiveStatistic[objectiveMaster.limited_objective_term_m_id][term][objectiveMaster.objective_group].total_value;
			}

			if (objectiveMaster.objective_group.IsBetterLarge())
			{
				return Math.Min(limitedObjectiveStatistic[objectiveMaster.limited_objective_term_m_id][term][objectiveMaster.objective_group].total_value, objectiveMaster.criterion);
			}
			return Math.Max(limitedObjectiveStatistic[objectiveMaster.limited_objective_term_m_id][term][objectiveMaster.objective_group].total_value, objectiveMaster.criterion);
		}

		/// <summary>
		/// Uncapped total, which buildingLevelCheck needs to compare against the real building
		/// level.
		/// </summary>
		public long GetTotalProgressValue(ObjectiveGroup group)
		{
			if (objectiveStatistic.ContainsKey(group))
			{
				return objectiveStatistic[group].TotalValue;
			}
			return 0;
		}

		public bool GetIsAchievedFlag(int objective_id)
		{
			return achievedObjectives.ContainsKey(objective_id);
		}

		public bool GetIsAchievedLimitedFlag(int objective_id, long term)
		{
			return achievedLimitedObjectives.ContainsKey(objective_id) && achievedLimitedObjectives[objective_id].ContainsKey(term);
		}

		/// <summary>
		/// Term key for a limited objective: the day start from TimeUtil.Get0OClockAtAoeTime for
		/// daily term masters, otherwise 0, so all progress under a non-daily term shares one
		/// bucket.
		/// </summary>
		public long GetLimitedObjectiveTerm(int objective_id, long time)
		{
			var termTime = 0L;
			var objective_master = G.objectiveMRepos.GetLimitedObjectiveMaster(objective_id);
			var term_master = G.objectiveMRepos.GetLimitedObjectiveTermMaster(objective_master.limited_objective_term_m_id);
			if (term_master.is_daily)
			{
				termTime = TimeUtil.Get0OClockAtAoeTime(time);
			}
			return termTime;
		}

		/// <summary>
		/// Same term-key rule as GetLimitedObjectiveTerm, looked up by term master id instead of
		/// objective id.
		/// </summary>
		private long GetLimitedObjectiveTermByTermId(int term_m_id, long time)
		{
			var termTime = 0L;
			var term_master = G.objectiveMRepos.GetLimitedObjectiveTermMaster(term_m_id);
			if (term_master.is_daily)
			{
				termTime = TimeUtil.Get0OClockAtAoeTime(time);
			}
			return termTime;
		}

		public long GetAchievedObjectiveCreatedAt(int objective_id)
		{
			return achievedObjectives.ContainsKey(objective_id) ? achievedObjectives[objective_id] : 0L;
		}

		public long GetAchievedLimitedObjectiveCreatedAt(int objective_id, long term)
		{
			if (achievedLimitedObjectives.ContainsKey(objective_id) && achievedLimitedObjectives[objective_id].ContainsKey(term))
			{
				return achievedLimitedObjectives[objective_id][term];
			}
			return 0;
		}

		/// <summary>
		/// Counts the visible achieved list built by getObjectiveList, including achieved limited
		/// objectives of the terms active now.
		/// </summary>
		public int GetAchievedObjectiveCount()
		{
			var objectiveTuple = getObjectiveList();
			return objectiveTuple.B.Count;
		}

		/// <summary>
		/// Counts objectives flagged IsNew among the unachieved entries that getObjectiveList would
		/// show.
		/// </summary>
		public int GetNewCount()
		{
			var ret = 0;
			var unachliev = getObjectiveList().A;

			foreach(IPersonObjective obj in unachliev)
			{
				if(obj.IsNew) 
					ret++;
			}
			return ret;
		}

		/// <summary>
		/// For each unlocked group, walks objectives in ascending GroupSortId, collecting achieved
		/// ones and stopping at the first unachieved one, so each group shows at most one
		/// unachieved entry. While any guide is unachieved, only guide objectives of normal groups
		/// are considered. Every limited objective of each term active now is added, keyed by the
		/// current term.
		/// </summary>
		private Tuple<List<IPersonObjective>, List<IPersonObjective>> getObjectiveList()
		{
			var unachievedList = new List<IPersonObjective>();
			var achievedList = new List<IPersonObjective>();
			var hasUnachievedGuide = HasUnachievedGuide();

			foreach (var group in objectiveList)
			{
				if (IsObjectiveGroupLocked(group.Key)) continue;
				// SortedList holds the group in descending order, so Reverse yields ascending
				// GroupSortId.
				var list = group.Value.Reverse();
				foreach (var obj in list)
				{
					// continue rather than break, so a later guide objective in the same group can
					// still be shown.
					if (hasUnachievedGuide && !obj.Value.IsGuide) continue;
					if (IsGuideObjectiveLocked(obj.Value.ObjectiveId)) continue;
					// Invisible objectives are skipped without ending the walk, so the next
					// visible one can become the group's unachieved entry.
					if (!G.objectiveMRepos.GetObjectiveMaster(obj.Value.ObjectiveId).visible) continue;
					if (!obj.Value.IsAchieved)
					{
						unachievedList.Add(obj.Value);
						break;
					}
					else
					{
						achievedList.Add(obj.Value);
					}
				}
			}

			foreach (var term in G.objectiveMRepos.GetLimitedObjectiveTermMasterList(G.Clock.Now))
			{
				var termTime = GetLimitedObjectiveTermByTermId(term.id, G.Clock.Now);
				foreach (var obj in G.objectiveMRepos.GetLimitedObjectiveMasterList(term.id))
				{
					var limitedObjective = new PersonObjective(obj, termTime);
					if (limitedObjective.IsAchieved)
					{
						achievedList.Add(limitedObjective);
					}
					else
					{
						unachievedList.Add(limitedObjective);
					}
				}
			}

			return new Tuple<List<IPersonObjective>, List<IPersonObjective>>(unachievedList, achievedList);
		}

		/// <summary>
		/// Sorts both lists for display and hands them to the callback synchronously.
		/// </summary>
		private void getUIObjectiveList(Action<IList<IPersonObjective>, IList<IPersonObjective>> callback)
		{
			var objectiveTuple = getObjectiveList();
			objectiveTuple.A.Sort(CompareUnachievedList);
			objectiveTuple.B.Sort(CompareAchievedList);

			callback(objectiveTuple.A, objectiveTuple.B);
		}

		/// <summary>
		/// Unachieved display order: daily first, then event, then guide, then limited pairs by
		/// group and GroupSortId. Other pairs compare equal, and List.Sort is not stable, so their
		/// relative order is not guaranteed.
		/// </summary>
		private int CompareUnachievedList(IPersonObjective x, IPersonObjective y)
		{
			if (!x.IsDaily && y.IsDaily) return 1;
			if (x.IsDaily && !y.IsDaily) return -1;
			if (!x.IsEvent && y.IsEvent) return 1;
			if (x.IsEvent && !y.IsEvent) return -1;
			if (!x.IsGuide && y.IsGuide) return 1;
			if (x.IsGuide && !y.IsGuide) return -1;
			if (x.IsLimited)
			{
				// The casts rely on getObjectiveList building only PersonObjective instances.
				var x1 = x as PersonObjective;
				var y1 = y as PersonObjective;
				if (x1.LimitedObjectiveGroup > y1.LimitedObjectiveGroup) return 1;
				if (x1.LimitedObjectiveGroup < y1.LimitedObjectiveGroup) return -1;
				return x1.GroupSortId.CompareTo(y1.GroupSortId);
			}
			return 0;
		}

		/// <summary>
		/// Achieved display order: daily, then event, then non-guide before guide, then newest
		/// ArchivedDate first.
		/// </summary>
		private int CompareAchievedList(IPersonObjective x, IPersonObjective y)
		{
			if (!x.IsDaily && y.IsDaily) return 1;
			if (x.IsDaily && !y.IsDaily) return -1;
			if (!x.IsEvent && y.IsEvent) return 1;
			if (x.IsEvent && !y.IsEvent) return -1;
			if (x.IsGuide && !y.IsGuide) return 1;
			if (!x.IsGuide && y.IsGuide) return -1;
			if (x.ArchivedDate < y.ArchivedDate) return 1;
			if (x.ArchivedDate > y.ArchivedDate) return -1;
			return 0;
		}

		public void GetObjectiveList(Action<IList<IPersonObjective>, IList<IPersonObjective>> callback)
		{
			getUIObjectiveList(callback);
		}

		/// <summary>
		/// A group is locked only when it has an unlock master and the required objective is
		/// neither confirmed nor pending; counting pending objectives lets chained groups open
		/// before the server confirms.
		/// </summary>
		private bool IsObjectiveGroupLocked(ObjectiveGroup objective_group)
		{
			var unlockMaster = G.objectiveMRepos.GetObjectiveGroupUnlockMaster(objective_group);
			if (unlockMaster == null)
			{
				return false;
			}
			ObjectiveMaster requireMaster = G.objectiveMRepos.GetObjectiveMaster(unlockMaster.requires_objective_id);
			PersonObjective requirePerson = new PersonObjective(requireMaster);
			if (!achievedObjectives.ContainsKey(unlockMaster.requires_objective_id) && !preAchievedObjs.Contains(requirePerson))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Same rule for guide objectives; no guide master, or one without a requirement, means
		/// unlocked.
		/// </summary>
		private bool IsGuideObjectiveLocked(int objective_id)
		{
			var guideMaster = G.objectiveMRepos.GetObjectiveGuideMaster(objective_id);
			if (guideMaster == null || !guideMaster.requires_objective_id.HasValue)
			{
				return false;
			}
			ObjectiveMaster requireMaster = G.objectiveMRepos.GetObjectiveMaster(guideMaster.requires_objective_id.Value);
			PersonObjective requirePerson = new PersonObjective(requireMaster);
			if (!achievedObjectives.ContainsKey(guideMaster.requires_objective_id.Value) && !preAchievedObjs.Contains(requirePerson))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// A group absent from the master list counts as achieved, which stops updates to unknown
		/// groups. Otherwise every objective must be server-confirmed, so pending ones keep the
		/// group open to further updates.
		/// </summary>
		private bool HasObjectiveGroupAchieved(ObjectiveGroup group)
		{
			if (!this.objectiveList.ContainsKey(group))
			{
				return true;
			}
			return this.objectiveList[group].Values.All((x) => GetIsAchievedFlag(x.ObjectiveId));
		}

		/// <summary>
		/// True when any guide objective is neither confirmed nor pending; every guide master is
		/// scanned on each call.
		/// </summary>
		public bool HasUnachievedGuide()
		{
			var guideMasters = G.objectiveMRepos.GetObjectiveGuideMasterList();
			foreach (var guideMaster in guideMasters)
			{
				ObjectiveMaster requireMaster = G.objectiveMRepos.GetObjectiveMaster(guideMaster.objective_m_id);
				PersonObjective requirePerson = new PersonObjective(requireMaster);
				if (!achievedObjectives.ContainsKey(guideMaster.objective_m_id) && !preAchievedObjs.Contains(requirePerson))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the first guide in the unachieved list in its unsorted order, or null when none
		/// is available.
		/// </summary>
		public IPersonObjective GetAvailableGuideObject()
		{
			var list = getObjectiveList();
			foreach (var person in list.A)
			{
				if (!person.IsGuide)
				{
					continue;
				}
				return person;
			}
			return null;
		}

		/// <summary>
		/// The cast throws if the objective is not a PersonObjective; returns null when the
		/// objective has no guide master.
		/// </summary>
		public IList<IObjectiveGuideSequence> GetSequenceList(IPersonObjective objective)
		{
			var id = ((PersonObjective)objective).ObjectiveId;
			var master = G.objectiveMRepos.GetObjectiveGuideMaster(id);
			if (master == null)
			{
				return null;
			}
			var list = new List<IObjectiveGuideSequence>();
			foreach (var smaster in G.objectiveMRepos.GetObjectiveGuideSequenceMaster(master.objective_m_id))
			{
				list.Add(new ObjectiveGuideSequence(smaster));
			}

			// create はシーケンスNoが0-Originだが、DBに入っている内容は1-Originなのでソートしなおす
			list.Sort((a, b) => a.SequenceNo.CompareTo(b.SequenceNo));

			return list;
		}

		/// <summary>
		/// When any pending objective has a group value of 5000 or less, the interior state is
		/// saved remotely before the callback runs; otherwise the callback runs at once.
		/// </summary>
		private void checkInteriorAndSave(Action callback)
		{
			if(HasInteriorPreAchieved)
			{
				G.interiorServiceRemote.Save(()=>{
					callback();
				}, false);
			}
			else
			{
				callback();
			}
		}

		/// <summary>
		/// Splits objectives into normal ids and limited ids with their terms, then sends them to
		/// the server.
		/// </summary>
		public void AchieveObjectives(IList<PersonObjective> objectives, Action callback)
		{
			IList<int> normalObjectiveIds = new List<int>();
			IDictionary<int, IList<long>> limitedObjectiveIds = new Dictionary<int, IList<long>>();
			foreach (var obj in objectives)
			{
				if (obj.IsLimited)
				{
					if (!limitedObjectiveIds.ContainsKey(obj.LimitedObjectiveId))
					{
						limitedObjectiveIds.Add(obj.LimitedObjectiveId, new List<long>());
					}
					limitedObjectiveIds[obj.LimitedObjectiveId].Add(obj.Term);
				}
				else
				{
					normalObjectiveIds.Add(obj.ObjectiveId);
				}
			}

			G.objectiveServiceRemote.AchieveObjectives(
				normalObjectiveIds,
				limitedObjectiveIds,
				delegate(AchieveObjectivesResponse res)
				{
					// Records the client time of this response; ObjectiveCountEvent later reports
					// it.
					lastFetch = G.Clock.Now;

					// Only confirmations still found in preAchievedObjs are recorded; entries are
					// not removed from the pending list here, which is left to Save. A
					// confirmation for an id already present makes Add throw.
					foreach (var achievedNormal in res.achieved_objectives)
					{
						var master = G.objectiveMRepos.GetObjectiveMaster(achievedNormal.objective_id);
						var entity = new PersonObjective(master);
						if (!preAchievedObjs.Contains(entity))
						{
							continue;
						}

						achievedObjectives.Add(achievedNormal.ObjectiveID, achievedNormal.CreatedAt);
					}
					// Same rule per limited id and term, creating the inner term map on first use.
					foreach (var achievedLimitedNormal in res.achieved_limited_objectives)
					{
						var master = G.objectiveMRepos.GetLimitedObjectiveMaster(achievedLimitedNormal.limited_objective_m_id);
						var entity = new PersonObjective(master, achievedLimitedNormal.term);
						if (!preAchievedObjs.Contains(entity))
						{
							continue;
						}

						if (!achievedLimitedObjectives.ContainsKey(achievedLimitedNormal.limited_objective_m_id))
						{
							achievedLimitedObjectives.Add(achievedLimitedNormal.limited_objective_m_id, new Dictionary<long, long>());
						}
						achievedLimitedObjectives[achievedLimitedNormal.limited_objective_m_id].Add(achievedLimitedNormal.term, achievedLimitedNormal.created_at);
					}

					//報酬の保存
					if (res.rewards.Any())
						G.rewardService.SetNotOpenedList(res.rewards, lastFetch);

					// Runs after both achieved maps and rewards are updated.
					callback();
				}
			);
		}

		/// <summary>
		/// Builds a new list on each read holding the ids of pending objectives that are neither
		/// event nor daily.
		/// </summary>
		public List<int> PreAchievedIdsForServerCheck { 
			get {
				var list = new List<int>();
				foreach(var poj in preAchievedObjs)
				{
					if(poj.IsEvent || poj.IsDaily) continue;
					list.Add(poj.ObjectiveId);
				}
				return list;
				}
		}

		/// <summary>
		/// Uses the limited group value for limited objectives and the normal group value otherwise
		/// when comparing against 5000.
		/// </summary>
		private bool HasInteriorPreAchieved
		{
			get
			{
				return preAchievedObjs.Any(x => (x.IsLimited ? (int)x.LimitedObjectiveGroup : (int)x.ObjectiveGroup) <= 5000);
			}
		}

		/// <summary>
		/// Set to true whenever statistics change; this class only ever sets it to true.
		/// </summary>
		public bool Updated{ get; set; }

		#region check achivements

		/// <summary>
		/// Queues every unlocked objective of the group whose capped progress reaches its criterion
		/// and that is neither confirmed nor pending. While guides remain unachieved, only guide or
		/// invisible objectives are queued and others wait for a later check. It then follows
		/// unlock chains recursively; each objective is queued at most once because of the Contains
		/// and achieved checks.
		/// </summary>
		private void CheckAchievementByGroup(ObjectiveGroup objective_group)
		{
			if (!objectiveList.ContainsKey(objective_group))
			{
				return;
			}
			if (IsObjectiveGroupLocked(objective_group))
			{
				return;
			}

			foreach (var pair in objectiveList[objective_group])
			{
				if (IsGuideObjectiveLocked(pair.Value.ObjectiveId))
				{
					continue;
				}
				// Because progress is capped, this compares against the criterion exactly:
				// criterion 100 with total 150 gives 100, which counts as met.
				long total = GetProgressValue(pair.Value.ObjectiveId);
				if (total >= pair.Value.Criterion && !achievedObjectives.ContainsKey(pair.Value.ObjectiveId) && !preAchievedObjs.Contains(pair.Value))
				{
					if (HasUnachievedGuide())
					{
						if (pair.Value.IsGuide || !G.objectiveMRepos.GetObjectiveMaster(pair.Value.ObjectiveId).visible)
						{
							preAchievedObjs.Add(pair.Value);
						}
					}
					else
					{
						preAchievedObjs.Add(pair.Value);
					}
					// ガイドは開放条件がチェーンしている場合がある
					if (pair.Value.IsGuide)
					{
						var masterGuide = G.objectiveMRepos.GetObjectiveGuideMasterByRequiredId(pair.Value.ObjectiveId);
						if (masterGuide != null)
						{
							var master = G.objectiveMRepos.GetObjectiveMaster(masterGuide.objective_m_id);
							CheckAchievementByGroup(master.objective_group);
						}
						else
						{
							// When no guide depends on this one, every group with a statistic is
							// re-checked, since finishing the guides can release objectives held
							// back above.
							foreach (var kv in objectiveStatistic)
							{
								CheckAchievementByGroup(kv.Key);
								Updated = true;
							}
						}
					}
					// 非同期でガイド進行する可能性もあるのでループ前に実施してはならない
					var masters = G.objectiveMRepos.GetObjectiveGroupUnlockMasterByRequiredId(pair.Value.ObjectiveId);

					if (masters != null)
					{
						foreach (var master in masters)
						{
							CheckAchievementByGroup(master.id);
						}
					}
				}
			}
		}

		/// <summary>
		/// Checks each limited master of the term master in this group that is not achieved for the
		/// term. Larger-is-better objectives need progress at least the criterion; others need
		/// progress at most the criterion.
		/// </summary>
		private void CheckAchievementByLimitedGroup(int termMId, long term, LimitedObjectiveGroup objectiveGroup)
		{
			foreach (var objective in G.objectiveMRepos.GetLimitedObjectiveMasterList(termMId))
			{
				if (objective.objective_group != objectiveGroup || GetIsAchievedLimitedFlag(objective.id, term))
				{
					continue;
				}

				if (objective.objective_group.IsBetterLarge())
				{
					if (GetLimitedProgressValue(objective.id, term) < objective.criterion)
					{
						continue;
					}
				}
				else
				{
					if (objective.criterion < GetLimitedProgressValue(objective.id, term))
					{
						continue;
					}
				}

				// Contains prevents the same objective and term from being queued twice across
				// repeated checks.
				var entity = new PersonObjective(objective, term);
				if (!preAchievedObjs.Contains(entity))
				{
					preAchievedObjs.Add(entity);
				}
			}
		}

		/// <summary>
		/// Non-positive increments throw. A missing statistic starts at 0, and the group is always
		/// rechecked afterwards.
		/// </summary>
		public void UpdateObjectiveCriteriaIncr(ObjectiveGroup objective_group, long incr_value)
		{
			if (incr_value <= 0)
			{
				throw new Exception("value in UpdateObjectiveCriteria is less than or equal to 0");
			}
			if (!objectiveStatistic.ContainsKey(objective_group))
			{
				objectiveStatistic.Add(objective_group, new PersonObjectiveStatistic(objective_group, 0));
			}
			objectiveStatistic[objective_group].UpdateStatisticValueIncr(incr_value);
			this.LastUpdatedStatisticAt = G.Clock.Now;

			this.Updated = true;
			CheckAchievementByGroup(objective_group);
		}

		/// <summary>
		/// Creates any missing term master, term and group levels, with a zeroed statistic, before
		/// adding the increment and rechecking the group.
		/// </summary>
		public void UpdateLimitedObjectiveCriteriaIncr(int termMId, long term, LimitedObjectiveGroup objective_group, long incr_value)
		{
			if (incr_value <= 0)
			{
				throw new Exception("value in UpdateLimitedObjectiveCriteria is less than or equal to 0");
			}
			if (!limitedObjectiveStatistic.ContainsKey(termMId))
			{
				limitedObjectiveStatistic.Add(termMId, new Dictionary<long, Dictionary<LimitedObjectiveGroup, PersonLimitedObjectiveStatistic>>());
			}
			if (!limitedObjectiveStatistic[termMId].ContainsKey(term))
			{
				limitedObjectiveStatistic[termMId].Add(term, new Dictionary<LimitedObjectiveGroup, PersonLimitedObjectiveStatistic>());
			}
			if (!limitedObjectiveStatistic[termMId][term].ContainsKey(objective_group))
			{
				limitedObjectiveStatistic[termMId][term].Add(objective_group, new PersonLimitedObjectiveStatistic(termMId, objective_group, term, 0, 0));
			}
			limitedObjectiveStatistic[termMId][term][objective_group].UpdateStatisticValueIncr(incr_value);
			LastUpdatedStatisticAt = G.Clock.Now;

			Updated = true;
			CheckAchievementByLimitedGroup(termMId, term, objective_group);
		}

		/// <summary>
		/// Negative totals throw; 0 is allowed. The recheck, timestamp and Updated flag happen only
		/// when UpdateStatisticValueTotal reports a change, so repeating the same total is cheap.
		/// </summary>
		public void UpdateObjectiveCriteriaTotal(ObjectiveGroup objective_group, long total_value)
		{
			if (total_value < 0)
			{
				throw new Exception("value in UpdateObjectiveCriteria is less than or equal to 0");
			}
			if (!objectiveStatistic.ContainsKey(objective_group))
			{
				objectiveStatistic.Add(objective_group, new PersonObjectiveStatistic(objective_group, 0));
			}
			var updated = objectiveStatistic[objective_group].UpdateStatisticValueTotal(total_value);
			if (updated)
			{
				CheckAchievementByGroup(objective_group);
				this.LastUpdatedStatisticAt = G.Clock.Now;

				this.Updated = true;
			}
		}

		/// <summary>
		/// Each incoming statistic replaces any stored one for the same key rather than adding to
		/// it, then its group is rechecked; the timestamp is set even for an empty list.
		/// </summary>
		public void UpdateLimitedObjectiveStatistic(List<PersonLimitedObjectiveStatistic> statistics)
		{
			foreach (var statistic in statistics)
			{
				var termMId = statistic.limited_objective_term_m_id;
				var term = statistic.term;
				var objectiveGroup = statistic.limited_objective_group;
				if (!limitedObjectiveStatistic.ContainsKey(termMId))
				{
					limitedObjectiveStatistic.Add(termMId, new Dictionary<long, Dictionary<LimitedObjectiveGroup, PersonLimitedObjectiveStatistic>>());
				}
				if (!limitedObjectiveStatistic[termMId].ContainsKey(term))
				{
					limitedObjectiveStatistic[termMId].Add(term, new Dictionary<LimitedObjectiveGroup, PersonLimitedObjectiveStatistic>());
				}
				if (!limitedObjectiveStatistic[termMId][term].ContainsKey(objectiveGroup))
				{
					limitedObjectiveStatistic[termMId][term].Add(objectiveGroup, statistic);
				}
				else {
					limitedObjectiveStatistic[termMId][term][objectiveGroup] = statistic;	
				}
				CheckAchievementByLimitedGroup(termMId, term, objectiveGroup);
			}
			this.LastUpdatedStatisticAt = G.Clock.Now;
		}

		#endregion
		#region update Interior

		/* メモリ上で管理しているデータを基に統計データを更新する */
		public void UpdateStatisticForInteriror()
		{
			buildingCheck();
			buildingLevelCheck();
			buildingCountCheck();

			UpdateCivilizationAge2();
		}

		/// <summary>
		/// Looks only at the first building of the category in G.city.InternalBuilding: true when
		/// that building is not under construction, false when it is or when none exists.
		/// </summary>
		private bool hasBuiltEver(BuildingCategory category)
		{
			foreach (Building bu in G.city.InternalBuilding) {
				if (bu.BuildingCategory == category) {
					return bu.Status != BuildingStatus.UNDER_CONSTRUCTION;
				}
			}
			return false;
		}

		/// <summary>
		/// Highest level among finished buildings of the category, or 0 when there are none.
		/// </summary>
		private long getGreatestLevelInBuildingCategory(BuildingCategory category)
		{
			long greatest = 0;
			foreach (Building bu in G.city.InternalBuilding) {
				if (bu.BuildingCategory == category) {
					if (bu.Status == BuildingStatus.UNDER_CONSTRUCTION) continue;
					if (bu.Level > greatest) {
						greatest = bu.Level;
					}
				}
			}
			return greatest;
		}

		/// <summary>
		/// Number of finished buildings in the category; buildings under construction are not
		/// counted.
		/// </summary>
		private int GetCountBuildingCategory(BuildingCategory category)
		{
			int count = 0;
			foreach(Building bu in G.city.InternalBuilding)
			{
				if (bu.Status == BuildingStatus.UNDER_CONSTRUCTION) continue;
				if(bu.BuildingCategory == category)
				{
					count++;
				}
			}
			return count;
		}

		/* 建築物系統 目的達成チェック */
		private void buildingCheck()
		{
			foreach (var pair in buildingCheckerMap) {
				if (HasObjectiveGroupAchieved(pair.Key)) {
					continue;
				}
				if (hasBuiltEver(pair.Value)) {
					UpdateObjectiveCriteriaTotal(pair.Key, 1);
				}
			}
		}
		/// <summary>
		/// Only raises totals: stored 3 with greatest 5 sets 5, while greatest 2 leaves it alone.
		/// </summary>
		private void buildingLevelCheck()
		{
			foreach (var pair in buildingLevelCheckerMap) {
				if (HasObjectiveGroupAchieved(pair.Key)) {
					continue;
				}
				var greatest = getGreatestLevelInBuildingCategory(pair.Value);
				if (this.GetTotalProgressValue(pair.Key) < greatest) {
					UpdateObjectiveCriteriaTotal(pair.Key, greatest);
				}
			}
		}

		/// <summary>
		/// Sets the total to the current count whenever at least one finished building exists.
		/// </summary>
		private void buildingCountCheck()
		{
			foreach (var pair in buildingCountCheckerMap) {
				if (HasObjectiveGroupAchieved(pair.Key)) {
					continue;
				}
				int count = GetCountBuildingCategory(pair.Value);
				if (count > 0)
				{
					UpdateObjectiveCriteriaTotal(pair.Key, count);
				}
			}
		}

		#endregion
		#region local update

		#region Harvest

		/// <summary>
		/// Ignores non-positive gains, which also keeps UpdateObjectiveCriteriaIncr from throwing,
		/// and ignores calls before the tutorial is clear. Unknown resource types throw before
		/// anything is updated.
		/// </summary>
		public void SetHarvestObjective(DataModel.ResourceType type, int gain)
		{
			if (gain <= 0)
			{
				return;
			}
			if (!G.playerService.IsTutorialClear)
			{
				return;
			}

			ObjectiveGroup triger;
			ObjectiveGroup group;
			LimitedObjectiveGroup limited_group = LimitedObjectiveGroup.harvest_resource;

			switch (type)
			{
				case DataModel.ResourceType.FOOD:
					triger = ObjectiveGroup.trigger_harvest_food;
					group = ObjectiveGroup.harvest_food;
					break;
				case DataModel.ResourceType.GOLD:
					triger = ObjectiveGroup.trigger_harvest_gold;
					group = ObjectiveGroup.harvest_gold;
					break;
				case DataModel.ResourceType.STONE:
					triger = ObjectiveGroup.trigger_harvest_stone;
					group = ObjectiveGroup.harvest_stone;
					break;
				case DataModel.ResourceType.WOOD:
					triger = ObjectiveGroup.trigger_harvest_wood;
					group = ObjectiveGroup.harvest_wood;
					break;
				default:
					throw new ArgumentException("Invalid ResourseType");
			}

			// 通常目的の更新
			if (!HasObjectiveGroupAchieved(triger))
			{
				// The trigger group is set to 1 until it is fully achieved, while the cumulative
				// group grows by the gain.
				UpdateObjectiveCriteriaTotal(triger, 1);
			}
			UpdateObjectiveCriteriaIncr(group, gain);
			// Every term active now receives the gain under its current term key.
			foreach (var termMst in G.objectiveMRepos.GetLimitedObjectiveTermMasterList(G.Clock.Now))
			{
				var termTime = GetLimitedObjectiveTermByTermId(termMst.id, G.Clock.Now);
				UpdateLimitedObjectiveCriteriaIncr(termMst.id, termTime, limited_group, gain);
			}
		}

		#endregion
		#region Civilazation

		/// <summary>
		/// Returns false for civilizations without a selection group.
		/// </summary>
		public bool HasAlreadySelectedCivilization(int civilizationId)
		{
			var id = (CivilizationType)civilizationId;
			if (changeCivilizaionMap.ContainsKey(id))
			{
				return HasObjectiveGroupAchieved(changeCivilizaionMap[id]);
			}
			return false;
		}
				
		public void SetChangeCivilizationObjective(int civilizationId)
		{
			var id = (CivilizationType)civilizationId;
			if (changeCivilizaionMap.ContainsKey(id))
			{
				var objectiveGroup = changeCivilizaionMap[id];
				if (!HasObjectiveGroupAchieved(objectiveGroup))
				{
					UpdateObjectiveCriteriaTotal(objectiveGroup, 1);
				}
			}
		}
		
		/// <summary>
		/// Sets the civilization's age group to the given age, then refreshes civ_age2 from
		/// G.playerCivilization.MaxAge.
		/// </summary>
		public void SetIncreaseAgeObjective(int civilizationId, int age)
		{
			var id = (CivilizationType)civilizationId;
			if (increaseAgeMap.ContainsKey(id) && !HasObjectiveGroupAchieved(increaseAgeMap[id]))
			{
				UpdateObjectiveCriteriaTotal(increaseAgeMap[id], age);
			}

			UpdateCivilizationAge2();
		}

		/// <summary>
		/// Skipped once civ_age2 is fully achieved.
		/// </summary>
		private void UpdateCivilizationAge2()
		{
			var group = ObjectiveGroup.civ_age2;
			if(!HasObjectiveGroupAchieved(group))
			{
				UpdateObjectiveCriteriaTotal(group, G.playerCivilization.MaxAge);
			}
		}
		
		/// <summary>
		/// Sets the civilization's level group to the given level, then refreshes civ_lv5 from
		/// G.playerCivilization.MaxCivLevel.
		/// </summary>
		public void SetIncreaseCivilizationLevelObjective(int civilizationId, int level)
		{
			var id = (CivilizationType)civilizationId;
			if (increaseCivilizaionLevelMap.ContainsKey(id) && !HasObjectiveGroupAchieved(increaseCivilizaionLevelMap[id]))
			{
				UpdateObjectiveCriteriaTotal(increaseCivilizaionLevelMap[id], level);
			}

			var group = ObjectiveGroup.civ_lv5;
			if(!HasObjectiveGroupAchieved(group))
			{
				UpdateObjectiveCriteriaTotal(group, G.playerCivilization.MaxCivLevel);
			}
		}
		
		/// <summary>
		/// Builds the enum name from the id; for id 12 it looks for unlock_technology_12 and sets
		/// it to 1 only if that member is defined.
		/// </summary>
		public void SetSpecificTechnologyUnlockObjective(int technologyid)
		{
			var groupName = "unlock_technology_" + technologyid;
			if (Enum.IsDefined(typeof(ObjectiveGroup), groupName))
			{
				var group = (ObjectiveGroup)Enum.Parse(typeof(ObjectiveGroup), groupName);
				UpdateObjectiveCriteriaTotal(group, 1);
			}

			var soldierMaster = G.unitMRepos.GetBattleSoldierMasterByTechnology(technologyid);
			if (soldierMaster != null)
			{
				SetSoldierTechnologyUnlockObjective(soldierMaster.soldier_type);
			}
		}

		/// <summary>
		/// Soldier types other than cavalry, spearman and archer have no trigger and are ignored.
		/// </summary>
		private void SetSoldierTechnologyUnlockObjective(SoldierType soldierType)
		{
			switch (soldierType)
			{
				case SoldierType.cavalry:
					UpdateObjectiveCriteriaTotal(ObjectiveGroup.trigger_get_cavalry, 1);
					break;
				case SoldierType.spear_man:
					UpdateObjectiveCriteriaTotal(ObjectiveGroup.trigger_get_spearman, 1);
					break;
				case SoldierType.archer:
					UpdateObjectiveCriteriaTotal(ObjectiveGroup.trigger_get_archer, 1);
					break;
			}
		}
		
		/// <summary>
		/// number must be positive when the soldier type maps to an unachieved group, since
		/// UpdateObjectiveCriteriaIncr throws otherwise. The soldier master lookup is assumed to
		/// succeed.
		/// </summary>
		public void SetIncreaseProduceSoldierObjective(int soldierTypeId, int number, IList<long> trainingAtList = null)
		{
			var type = G.unitMRepos.GetBattleSoldierMaster(soldierTypeId).soldier_type;
			if (increaseProduceSoldierMap.ContainsKey(type) && !HasObjectiveGroupAchieved(increaseProduceSoldierMap[type]))
			{
				UpdateObjectiveCriteriaIncr(increaseProduceSoldierMap[type], number);
			}

			if (trainingAtList == null)
			{
				//Tutorial中テクロックによる発生兵数の特例
				trainingAtList = new List<long>();
				for (var i = 0; i < number; ++i)
				{
					trainingAtList.Add(G.Clock.Now);
				}
			}
			// Collects the distinct term masters that have produce_soldier objectives, whether or
			// not they are active now.
			var termIds = new HashSet<int>();
			foreach (var objectiveMaster in G.objectiveMRepos.GetLimitedObjectiveMasterList(LimitedObjectiveGroup.produce_soldier))
			{
				termIds.Add(objectiveMaster.limited_objective_term_m_id);
			}
			foreach (var termMId in termIds)
			{
				var termMst = G.objectiveMRepos.GetLimitedObjectiveTermMaster(termMId);

				// Buckets training times by term key so each term is credited separately. For a
				// daily term, two soldiers before midnight and one after give two buckets of 2 and
				// 1.
				var trainingDict = new Dictionary<long, int>();
				foreach (var trainingAt in trainingAtList)
				{
					var term = GetLimitedObjectiveTermByTermId(termMId, trainingAt);
					if (!trainingDict.ContainsKey(term))
					{
						trainingDict.Add(term, 0);
					}
					trainingDict[term]++;
				}
				foreach (var term in trainingDict.Keys)
				{
					UpdateLimitedObjectiveCriteriaIncr(termMId, term, LimitedObjectiveGroup.produce_soldier, trainingDict[term]);
				}
			}
		}

		#endregion
		#endregion
		#region remote update

		/// <summary>
		/// Replays executed interior commands; each command passes through all five checks, and
		/// each check filters on its own command code.
		/// </summary>
		public void UpdateStatisticForInterirorRestore(List<InteriorCommand> commands)
		{
			if (commands == null || commands.Count == 0)
				return;

			for (int i = 0, listCont = commands.Count; i < listCont; ++i)
			{
				soldierProduceCountCheck(commands[i]);
				ageEvolveCheck(commands[i]);
				civilizationLevelUpCheck(commands[i]);
				specificTechnologyUnlockCheck(commands[i]);
				harvestResourceCheck(commands[i]);
			}
		}

		/// <summary>
		/// Result values are unboxed with direct int casts, so they must be stored as boxed ints,
		/// and training_at must be a List of long.
		/// </summary>
		private void soldierProduceCountCheck(InteriorCommand command)
		{
			if (command.result == null || command.result.Count == 0)
			{
				return;
			}

			switch (command.code)
			{
				case CommandCode.produce_soldier_training_counter:
					if (command.result.ContainsKey("soldier_m_id") && command.result.ContainsKey("added_number"))
					{
						int type_id = (int)command.result["soldier_m_id"];
						int add_number = (int)command.result["added_number"];
						if (add_number > 0 && add_number > 0)
						{
							var trainingAtList = (List<long>)command.result["training_at"];
							SetIncreaseProduceSoldierObjective(type_id, add_number, trainingAtList);
						}
					}
					break;
				// Every soldier in an entry is stamped with the command's executed_at, so all of
				// them fall into that time's term.
				case CommandCode.charge_soldiers:
					if (command.result.ContainsKey("added_soldiers_list") && command.result.ContainsKey("used_money"))
					{

						var soldier_list = command.result["added_soldiers_list"] as List<object>;
						if (soldier_list == null)
						{
							// Leaves only this check; the loop still runs the remaining checks for
							// the same command.
							return;
						}
						foreach (var soldier in soldier_list)
						{
							var add_soldier = soldier as Dictionary<string, object>;
							if (add_soldier == null || !add_soldier.ContainsKey("soldier_m_id") || !add_soldier.ContainsKey("number"))
							{
								continue;
							}
							var type_id = (int)add_soldier["soldier_m_id"];
							var count = (int)add_soldier["number"];

							var trainingAtList = new List<long>();
							for (var i = 0; i < count; ++i)
							{
								trainingAtList.Add(command.executed_at);
							}

							SetIncreaseProduceSoldierObjective(type_id, count, trainingAtList);
						}
					}
					break;
			}
		}

		/// <summary>
		/// Scans changed_dict of person_data commands for keys matching the pattern. For example,
		/// Civilization_3_AgeEnvolved with value 2 calls SetIncreaseAgeObjective(3, 2); keys that
		/// do not match are skipped.
		/// </summary>
		private void ageEvolveCheck(InteriorCommand command)
		{
			if (command.result == null || command.result.Count == 0)
			{
				return;
			}

			if (command.code != CommandCode.person_data)
			{
				return;
			}

			if (command.result.ContainsKey("changed_dict"))
			{
				var changed_dict = (Dictionary<string, object>)command.result["changed_dict"];
				var regex = new Regex(@"Civilization_(?<civ_id>[0-9]+)_AgeEnvolved");
				foreach (KeyValuePair<string, object> kv in changed_dict)
				{
					var match = regex.Match(kv.Key);
					if (match != Match.Empty)
					{
						var civId = Convert.ToInt32(match.Groups["civ_id"].Value);
						var age = Convert.ToInt32(kv.Value);
						SetIncreaseAgeObjective(civId, age);
					}
				}
			}
		}

		/// <summary>
		/// Acts only when is_level_up is true; Convert.ToInt32 accepts the id and level whether
		/// they are boxed as int or long.
		/// </summary>
		private void civilizationLevelUpCheck(InteriorCommand command)
		{
			if (command.result == null || command.result.Count == 0)
			{
				return;
			}

			if (command.code == CommandCode.building_receive_civilization_exp && command.result.ContainsKey("is_level_up") && (bool)command.result["is_level_up"])
			{
				SetIncreaseCivilizationLevelObjective(Convert.ToInt32(command.result["civilization_m_id"]), Convert.ToInt32(command.result["after_level"]));
			}
		}

		/// <summary>
		/// technology_m_id must be a boxed int because of the direct cast.
		/// </summary>
		private void specificTechnologyUnlockCheck(InteriorCommand command)
		{
			if (command.result == null || command.result.Count == 0)
			{
				return;
			}

			if (command.code == CommandCode.unlock_technology && command.result.ContainsKey("technology_m_id"))
			{
				int techid = (int)command.result["technology_m_id"];
				SetSpecificTechnologyUnlockObjective(techid);
			}
		}

		/// <summary>
		/// Only limited harvest_resource objectives are credited, using the summed amount across
		/// the four resources; food 10 and wood 5 add 15. Terms are chosen by executed_at, not the
		/// current time.
		/// </summary>
		private void harvestResourceCheck(InteriorCommand command)
		{
			if (command.result == null || command.result.Count == 0)
			{
				return;
			}

			if (command.code == CommandCode.building_harvest && command.result.ContainsKey("added_resource"))
			{
				var added_resource = (IDictionary<string, object>)command.result["added_resource"];
				var addedAmount = new ResourceSet((int)added_resource["food"], (int)added_resource["wood"], (int)added_resource["stone"], (int)added_resource["gold"]);
				if (addedAmount.sum() <= 0)
					return;

				// 日付跨いでる場合を考慮して期間限定ミッションは時間で判定できるようにしとく
				var termList = G.objectiveMRepos.GetLimitedObjectiveTermMasterList(command.executed_at);
				foreach (var termMst in termList)
				{
					var termTime = GetLimitedObjectiveTermByTermId(termMst.id, command.executed_at);
					UpdateLimitedObjectiveCriteriaIncr(termMst.id, termTime, LimitedObjectiveGroup.harvest_resource, addedAmount.sum());
				}
			}
		}
		#endregion

		#region request statistc

		/// <summary>
		/// Refreshes building statistics first, then serializes normal totals as a
		/// group-value-to-total map and limited totals as a list of term master, group, term and
		/// total_value records, using MiniJSON.
		/// </summary>
		public IDictionary<string, string> GetStatisticRequestParam()
		{
			UpdateStatisticForInteriror();

			var objTotal = new Dictionary<int, long>();
			foreach (var statistic in objectiveStatistic.Values)
			{
				objTotal.Add((int)statistic.ObjectiveGroup, statistic.TotalValue);
			}
			var limTotal = new List<Dictionary<string, long>>();
			foreach (var termMId in limitedObjectiveStatistic.Keys)
			{
				foreach (var term in limitedObjectiveStatistic[termMId].Keys)
				{
					foreach (var objectiveGroup in limitedObjectiveStatistic[termMId][term].Keys)
					{
						var param = new Dictionary<string, long>();
						param["limited_objective_term_m_id"] = termMId;
						param["limited_objective_group"] = (int)objectiveGroup;
						param["term"] = term;
						param["total_value"] = limitedObjectiveStatistic[termMId][term][objectiveGroup].total_value;
						limTotal.Add(param);
					}
				}
			}

			return new Dictionary<string, string>(){
				{ "objective_statistic", Json.Serialize(objTotal) },
				{ "limited_objective_statistic", Json.Serialize(limTotal) }
			};
		}
		#endregion
		/// <summary>
		/// Minimal immutable pair; in getObjectiveList, A holds the unachieved list and B the
		/// achieved list.
		/// </summary>
		private class Tuple<T1, T2>
		{
			readonly T1 a;
			readonly T2 b;

			public Tuple(T1 A, T2 B)
			{
				a = A;
				b = B;
			}

			public T1 A { get { return this.a; } }
			public T2 B { get { return this.b; } }
		}

		/// <summary>
		/// Reverses integer order so SortedList keeps the highest GroupSortId first; Compare(1, 2)
		/// returns 1.
		/// </summary>
		private class InvertedComparer : IComparer<int>
		{

		    public InvertedComparer()
			{}

			public int Compare(int x, int y)
			{
				return y.CompareTo(x);
			}
		}
	}
}
