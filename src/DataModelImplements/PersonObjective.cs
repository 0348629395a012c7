/*
 * Wraps either a permanent objective master or a limited objective master together with its term
 * number, and answers display, progress, reward and read-state questions about it. Which master is
 * set decides every branch: IsLimited is true exactly when the limited master is non-null. Members
 * such as ObjectiveId and LimitedObjectiveId read only one master, so each is meaningful only for
 * its own kind. Progress, achievement flags and achievement times come from G.objectiveService,
 * term and reward masters come from G.objectiveMRepos, and the read lists behind IsNew come from
 * G.personDataService. Rewards are built once and cached, while every other value is recomputed on
 * each access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataModel;
using Sisters;

namespace DataModelImplements
{
	public class PersonObjective : IPersonObjective, IEquatable<IPersonObjective>, IEquatable<PersonObjective>
	{
		/// <summary>
		/// Built on the first Reward access and reused for the life of this instance.
		/// </summary>
		List<IObjectiveRewardPack> rewards;

		ObjectiveMaster Objective;
		LimitedObjectiveMaster LimitedObjective;
		/// <summary>
		/// Term number of a limited objective; it stays 0 for permanent ones, and ToString prints
		/// it in both cases.
		/// </summary>
		long term;

		public PersonObjective(ObjectiveMaster objective)
		{
			this.Objective = objective;
		}

		public PersonObjective(LimitedObjectiveMaster limitedObjective, long term)
		{
			this.LimitedObjective = limitedObjective;
			this.term = term;
		}

		public bool IsVisible
		{
			get
			{
				// Limited objectives are always visible, while permanent ones follow the master's
				// flag.
				return IsLimited ? true : Objective.visible;
			}
		}

		public bool IsVisibleEffect
		{
			get
			{
				if(!IsLimited)
				{
					return IsVisible;
				}

				// The effect shows only when this instance's term is the current term now and the
				// term master's end time has not passed. For example, term 5 while the service
				// reports term 6 gives false.
				var nowLimitedObjectiveTerm = G.objectiveService.GetLimitedObjectiveTerm(LimitedObjectiveId, G.Clock.Now);
				var limitedObjectiveTerm = G.objectiveMRepos.GetLimitedObjectiveTermMaster(LimitedObjective.limited_objective_term_m_id);
				return IsVisible && nowLimitedObjectiveTerm == term && G.Clock.Now < limitedObjectiveTerm.end;

			}
		}

		public int GroupSortId
		{
			get { return IsLimited ? LimitedObjective.group_sort_id : Objective.group_sort_id; }
		}

		public int Criterion
		{
			get { return IsLimited ? LimitedObjective.criterion : Objective.criterion; }
		}

		public string Name
		{
			get { return IsLimited ? LimitedObjective.Name : Objective.Name; }
		}

		public string Description
		{
			get { return IsLimited ? LimitedObjective.Description : Objective.Description; }
		}

		public int ObjectiveId
		{
			get { return Objective.id; }
		}

		public int LimitedObjectiveId
		{
			get { return LimitedObjective.id; }
		}

		public long Term
		{
			get { return term; }
		}

		public ObjectiveGroup ObjectiveGroup
		{
			get { return Objective.objective_group; }
		}

		public LimitedObjectiveGroup LimitedObjectiveGroup
		{
			get { return LimitedObjective.objective_group; }
		}

		public IList<IObjectiveRewardPack> Reward
		{
			get
			{
				// Returns the cached list so the repository is queried at most once per instance.
				if (rewards != null) {
					return rewards;
				} 

				int? title_id, reward_pack_id;
				if (IsLimited) {
					title_id = LimitedObjective.title_id;
					reward_pack_id = LimitedObjective.reward_pack_id;
				} else {
					title_id = Objective.title_id;
					reward_pack_id = Objective.reward_pack_id;
				}

				// A title comes first, as a person_title reward of amount 1 with pack id and sort
				// id 0. The pack's entries follow in the order the repository returns them.
				rewards = new List<IObjectiveRewardPack>();
				if (title_id != null) {
					rewards.Add(new ObjectiveRewardPack (0, 0, GameElementType.person_title, title_id.Value, 1));
				}
				if (reward_pack_id != null) {
					foreach(var pack in G.objectiveMRepos.GetObjectiveRewardPackMaster(reward_pack_id.Value)) {
						rewards.Add(new ObjectiveRewardPack (pack.reward_pack_id, pack.sort_id, pack.game_element_type, pack.element_m_id, pack.amount));
					}
				}

				return rewards;
			}
		}

		public long ProgressValue
		{
			// Limited progress is keyed by id and term, so the same limited objective in another
			// term has separate progress.
			get { return IsLimited ? G.objectiveService.GetLimitedProgressValue(LimitedObjectiveId, term) : G.objectiveService.GetProgressValue(ObjectiveId); }
		}

		public bool IsVisibleProgress
		{
			get { return IsLimited ? LimitedObjective.visible_progress : Objective.visible_progress; }
		}

		public bool IsAchieved
		{
			get
			{
				if(IsLimited)
				{
					// Groups where larger is better are achieved at progress ≥ criterion, and the
					// others at progress ≤ criterion. For example, criterion 10 with progress 8
					// counts as achieved in a lower-is-better group. The stored achieved flag wins
					// in either case.
					return LimitedObjectiveGroup.IsBetterLarge() ? (G.objectiveService.GetIsAchievedLimitedFlag(LimitedObjectiveId, term) || (Criterion <= ProgressValue)) :
														(G.objectiveService.GetIsAchievedLimitedFlag(LimitedObjectiveId, term) || (ProgressValue <= Criterion));
				}
				else
				{
					// Permanent objectives always use the larger-is-better comparison.
					return G.objectiveService.GetIsAchievedFlag(ObjectiveId) || (Criterion <= ProgressValue);
				}
			}
		}

		public bool IsNew {
			get {
				// Daily, event and permanent objectives each track their own list of read ids.
				if (IsDaily) {
					var persistedTerm = G.personDataService.ReadDailyObjectivesTerm;
					var id_list = G.personDataService.ReadDailyObjectives;
					// When the stored daily term differs from this one, the getter resets the
					// daily read list to empty and saves the new term. This writes persisted data,
					// and the objective then counts as new.
					if (term != persistedTerm) {
						G.personDataService.ReadDailyObjectivesTerm = term;
						id_list = new List<long>();
						G.personDataService.ReadDailyObjectives = id_list;
						return true;
					}
					// A missing list means nothing has been read yet.
					return id_list == null || !id_list.Contains (LimitedObjectiveId);
				} else if (IsEvent) {
					var id_list = G.personDataService.ReadEventObjectives;
					return id_list == null || !id_list.Contains (LimitedObjectiveId);
				} else {
					var id_list = G.personDataService.readobjectives;
					return id_list == null || !id_list.Contains (ObjectiveId);
				}
			}
			set {
				// Reading IsNew first also triggers the daily term reset, and no write happens
				// when the state already matches.
				if (IsNew == value) { return; }

				if (IsDaily) {
					var id_list = G.personDataService.ReadDailyObjectives;
					// Marking as new removes the id, while marking as read appends it and creates
					// the list if needed. The list is then written back.
					if (value) {
						id_list.Remove (LimitedObjectiveId);
					} else {
						if (id_list == null) {
							id_list = new List<long>();
						}
						id_list.Add (LimitedObjectiveId);
					}
					G.personDataService.ReadDailyObjectives = id_list;
				} else if (IsEvent) {
					var id_list = G.personDataService.ReadEventObjectives;
					if (value) {
						id_list.Remove (LimitedObjectiveId);
					} else {
						if (id_list == null) {
							id_list = new List<long>();
						}
						id_list.Add (LimitedObjectiveId);
					}
					G.personDataService.ReadEventObjectives = id_list;
				} else {
					var id_list = G.personDataService.readobjectives;
					if (value) {
						id_list.Remove (ObjectiveId);
					} else {
						if (id_list == null) {
							id_list = new List<long>();
						}
						id_list.Add (ObjectiveId);
					}
					G.personDataService.readobjectives = id_list;
				}
			}
		}

		public bool IsLimited
		{
			get
			{
				return LimitedObjective != null;
			}
		}

		public bool IsEvent
		{
			get
			{
				if(!IsLimited)
				{
					return false;
				}

				LimitedObjectiveTermMaster limitedObjectiveTermMaster = G.objectiveMRepos.GetLimitedObjectiveTermMaster(LimitedObjective.limited_objective_term_m_id);
				// Any limited objective whose term master is not daily counts as an event.
				return !limitedObjectiveTermMaster.is_daily;
			}
		}

		public bool IsDaily
		{
			get
			{
				if(!IsLimited)
				{
					return false;
				}

				LimitedObjectiveTermMaster limitedObjectiveTermMaster = G.objectiveMRepos.GetLimitedObjectiveTermMaster(LimitedObjective.limited_objective_term_m_id);
				return limitedObjectiveTermMaster.is_daily;
			}
		}

		public bool IsGuide
		{
			get
			{
				if(IsLimited)
				{
					return false;
				}

				// A permanent objective is a guide when a guide master exists for its id.
				ObjectiveGuideMaster guideMaster = G.objectiveMRepos.GetObjectiveGuideMaster(ObjectiveId);
				if(guideMaster == null)
				{
					return false;
				}

				return true;
			}
		}
				
		public long ArchivedDate
		{
			get
			{
				// Objectives that are not achieved report 0.
				if(!IsAchieved)
				{
					return 0;
				}

				long archievedDate = 0;
				if(IsLimited)
				{
					archievedDate = G.objectiveService.GetAchievedLimitedObjectiveCreatedAt(LimitedObjectiveId, term);
				}
				else
				{
					archievedDate = G.objectiveService.GetAchievedObjectiveCreatedAt(ObjectiveId);
				}

				// When the service has no achievement time (0), the time of the last statistics
				// update is returned instead.
				if(archievedDate == 0)
				{
					return G.objectiveService.LastUpdatedStatisticAt;
				}
				else
				{
					return archievedDate;
				}
			}
		}

		public long RemainingSeconds
		{
			get
			{
				if(!IsLimited)
				{
					return 0;
				}
				
				LimitedObjectiveTermMaster limitedObjectiveTermMaster = G.objectiveMRepos.GetLimitedObjectiveTermMaster(LimitedObjective.limited_objective_term_m_id);

				long rest;
				// End of the current day: the 0 o'clock time from TimeUtil.Get0OClockAtAoeTime
				// plus 86,400 seconds.
				long endOfDayTime = TimeUtil.Get0OClockAtAoeTime(G.Clock.Now) + 24 * 60 * 60;

				// Daily objectives count down to the end of today unless the term ends sooner. For
				// example, with 3,600 seconds left in the day and the term ending in 600, the term
				// end is used. Non-daily objectives always use the term end.
				if(IsDaily && endOfDayTime < limitedObjectiveTermMaster.end)
				{
					rest = endOfDayTime - G.Clock.Now;
				} else
				{
					rest = limitedObjectiveTermMaster.end - G.Clock.Now;
				}

				// The remainder turns negative once the end has passed, so it is clamped to 0.
				if(rest < 0)
				{
					return 0;
				}

				return rest;
			}
		}

		/// <summary>
		/// Marks the objective as read through the IsNew setter, which stores its id in the
		/// matching read list.
		/// </summary>
		public void Read()
		{
			IsNew = false;
		}

		public bool Equals(IPersonObjective obj)
		{
			if(obj == null)
			{
				return false;
			}

			// Only PersonObjective instances can compare equal.
			if(!(obj is PersonObjective))
			{
				return false;
			}

			return Equals(obj as PersonObjective);
		}

		public bool Equals(PersonObjective obj)
		{
			if(obj == null)
			{
				return false;
			}

			// Limited objectives match on id and term, and permanent ones on id alone. A limited
			// objective never equals a permanent one.
			if(IsLimited != obj.IsLimited)
			{
				return false;
			}

			if(IsLimited)
			{
				return this.LimitedObjectiveId == obj.LimitedObjectiveId
					&& this.term ==obj.term;
			}
			else
			{
				return this.ObjectiveId == obj.ObjectiveId;
			}
		}

		public override string ToString ()
		{
			return string.Format ("isLimited: {0}, id:{1}, term:{2}",
				IsLimited,
				IsLimited ? LimitedObjectiveId : ObjectiveId,
				term);
		}
	}
}
