/*
 * Immutable harvest result holding the resource type, the amount and a remaining time, all set
 * once in the constructor.
 */
using Sisters;

namespace DataModel.BuildingClasses
{
	public class ResultHarvest
	{
		public ResultHarvest(ResourceType type, int value, long remainingTime)
		{
			Type = type;
			Value = value;
			RemainingTime = remainingTime;
		}

		public ResourceType Type { get; private set; }
		public int Value { get; private set; }
		public long RemainingTime { get; private set; }
	}
}
