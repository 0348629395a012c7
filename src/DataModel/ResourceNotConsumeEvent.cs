/*
 * Wraps one parameter-override row for an event. From it, the class derives an end time, a
 * remaining time clamped at zero, an event kind mapped from the parameter key, and flags for being
 * near the end or over. MatchesBattleType combines the kind with a battle type to decide whether
 * the event applies.
 */
using DataModelImplements;
using DataStorage;
using Sisters;

namespace DataModel
{
	public class ResourceNotConsumeEvent
	{
		Sisters.AoeParameterOverride Master;

		public ResourceNotConsumeEvent(Sisters.AoeParameterOverride master)
		{
			this.Master = master;
		}

		public long EndTime { get { return this.Master.end; } }
		public long RemainingTime
		{
			get
			{
				var r = EndTime - G.Clock.Now;
				// Clamped so an ended event reports 0 rather than a negative time.
				return r < 0 ? 0 : r;
			}
		}
		public ResourceNotConsumeEventType EventType
		{
			get
			{
				// Any key not listed maps to None, which MatchesBattleType accepts for no battle
				// type.
				switch (this.Master.parameter_key)
				{
				case "EVENT_WIN_NO_CONSUME_ALL_BATTLE":
					return ResourceNotConsumeEventType.All;
				case "EVENT_WIN_NO_CONSUME_CAMPAIGN_BATTLE":
					return ResourceNotConsumeEventType.Campaign;
				case "EVENT_WIN_NO_CONSUME_OFFLINE_PLAYER_BATTLE":
					return ResourceNotConsumeEventType.Async;
				case "EVENT_WIN_NO_CONSUME_ARENA_BATTLE":
					return ResourceNotConsumeEventType.Sync;
				default:
					return ResourceNotConsumeEventType.None;
				}
			}
		}
		
		public bool IsNearTheEnd
		{
			get
			{
				// The minute constant is multiplied by 60 to match EndTime's units; e.g. with 30
				// minutes and EndTime 10000, the flag turns true once Now reaches 8200.
				var countDown = EndTime - G.constant.EVENT_WIN_NO_CONSUME_BEFORE_END_MINUTES * 60;
				return countDown <= G.Clock.Now;
			}
		}

		public bool IsEnd
		{
			get
			{
				return EndTime < G.Clock.Now; ;
			}
		}

		public bool MatchesBattleType(BattleType battleType)
		{
			switch (battleType)
			{
			case BattleType.campaign:
				return 
					(EventType == ResourceNotConsumeEventType.Campaign ||
					EventType == ResourceNotConsumeEventType.All);
			case BattleType.@async:
			// Rob and revenge battles are treated like async battles for this check.
			case BattleType.rob:
			case BattleType.revenge:
				return 
					(EventType == ResourceNotConsumeEventType.Async ||
					EventType == ResourceNotConsumeEventType.All);
			case BattleType.sync_arena:
				return 
					(EventType == ResourceNotConsumeEventType.Sync ||
					EventType == ResourceNotConsumeEventType.All);
			default:
				return false;
			}
		}
	}
}
