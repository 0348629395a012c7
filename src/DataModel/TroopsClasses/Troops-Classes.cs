/*
 * Groups response and data holders for troops, decks and hero merging. Troop and DeckInstanceData
 * store ids and capacities as given. MergeEnchantResponse is built either from separate values or
 * by converting a Sisters.MergeEnchantResponse into the app's Hero and ResourceSet types. The
 * level-cap-up and transcendence responses hold a hero and resources under an OK status.
 * MergeEvent turns a parameter-override row into a rate multiplier and a countdown to its end that
 * is clamped at zero.
 */
using System;
using System.Collections.Generic;
using Sisters;
using DataModelImplements;

namespace DataModel.TroopsClasses
{
	public class Troop
	{
		public Troop(int soldierTypeId, int soldierCapacity)
		{
			this.SoldierTypeId = soldierTypeId;
			this.SoldierCapacity = soldierCapacity;
		}

		public int SoldierTypeId { get; private set; }
		public int SoldierCapacity { get; private set; }
	}
	
	public class MergeEnchantResponse
	{
		public MergeEnchantResponse(
			Sisters.MergeResultType merge_result_type,
			IHero hero,
			ResourceSet resource,
			Sisters.Changes exp_changes,
			Sisters.Changes level_changes,
			List<Sisters.PersonObjectiveStatistic> objective_statistics
			)
		{
			// Status is not assigned in this constructor, so it keeps the enum's default value,
			// while the conversion constructor below sets OK.
			this.MergeResultType = merge_result_type;
			this.Hero = hero;
			this.Resource = resource;
			this.ExpChange = exp_changes;
			this.LevelChanges = level_changes;
			this.ObjectiveStatistics = objective_statistics;
		}

		public MergeEnchantResponse(Sisters.MergeEnchantResponse sister)
		{
			this.Status = MergeEnchantResponseStatus.OK;
			this.MergeResultType = sister.merge_result_type;
			// The sister's hero and possession are wrapped in new Hero and ResourceSet objects,
			// while the change and statistic values keep the same references.
			this.Hero = new DataModelImplements.Hero(sister.person_hero);
			this.Resource = new ResourceSet(sister.possession);
			this.ExpChange = sister.exp_changes;
			this.LevelChanges = sister.level_changes;
			this.ObjectiveStatistics = sister.objective_statistics;
		}

		public MergeEnchantResponseStatus Status { get; private set; }
		public Sisters.MergeResultType MergeResultType { get; private set; }
		public IHero Hero { get; private set; }
		public ResourceSet Resource { get; private set; }
		public Sisters.Changes ExpChange { get; private set; }
		public Sisters.Changes LevelChanges { get; private set; }
		public List<Sisters.PersonObjectiveStatistic> ObjectiveStatistics { get; private set; }
	}
	
	[Obsolete("FIXME: omit")]
	public class MergeLevelCapUpResponse
	{
		[Obsolete("FIXME: omit")]
		public MergeLevelCapUpResponse(IHero hero, ResourceSet resource)
		{
			this.Status = MergeLevelCapUpResponseStatus.OK;
			this.Hero = hero;
			this.Resource = resource;
		}
		
		[Obsolete("FIXME: omit")]
		public MergeLevelCapUpResponse()
		{
			this.Status = MergeLevelCapUpResponseStatus.OK;
		}
		
		public MergeLevelCapUpResponseStatus Status { get; private set; }
		public IHero Hero { get; private set; }
		public ResourceSet Resource { get; private set; }
	}
	
	[Obsolete("FIXME: omit")]
	public class MergeTranscendenceResponse
	{
		[Obsolete("FIXME: omit")]
		public MergeTranscendenceResponse(IHero hero, ResourceSet resource)
		{
			this.Status = MergeTranscendenceResponseStatus.OK;
			this.Hero = hero;
			this.Resource = resource;
		}
		
		[Obsolete("FIXME: omit")]
		public MergeTranscendenceResponse()
		{
			this.Status = MergeTranscendenceResponseStatus.OK;
		}
		
		public MergeTranscendenceResponseStatus Status { get; private set; }
		public IHero Hero { get; private set; }
		public ResourceSet Resource { get; private set; }
	}

	public class DeckInstanceData
	{
		public DeckInstanceData(string name, int[] heroes, int[] soldierTypeId)
		{
			this.Name = name;
			// The arrays are stored by reference, so later changes made by the caller show through
			// here.
			this.Heroes = heroes;
			this.SoldierTypeIds = soldierTypeId;
		}

		public string Name { get; private set; }
		public int[] Heroes { get; private set;}
		public int[] SoldierTypeIds { get; private set;}
	}

	public class MergeEvent
	{
		public MergeEvent(Sisters.AoeParameterOverride param)
		{
			// The parameter value goes through Permillion.ToRate, the same conversion used for the
			// anti-unit rates.
			this.Rate = Permillion.ToRate(param.parameter_value);
			this.EndTime = param.end;
		}

		public double Rate { get; private set; }

		public double AdditionalPercentRate
		{
			get
			{
				// The bonus above a neutral rate of 1; e.g. a Rate of 1.2 gives 0.2.
				return Rate - 1;
			}
		}

		public long EndTime { get; private set; }

		public long RemainingTime
		{
			get
			{
				var r = EndTime - G.Clock.Now;
				// Clamped at zero once EndTime has passed.
				return r < 0 ? 0 : r;
			}
		}
	}
}
