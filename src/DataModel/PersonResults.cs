/*
 * Exposes a player's experience and level changes from a result as before, after and delta values,
 * reading the stored change objects on every access.
 */
using Sisters;

namespace DataModel
{
	public class PersonResults
	{
		public PersonResults(ChangesExt exp, Sisters.Changes	level)
		{
			this.exp = exp;
			this.level = level;
		}

		private ChangesExt exp;
		private Sisters.Changes	 level;

		public int RewardExp { get { return exp.delta; } }
		public int BeforeExp { get { return exp.before; } }
		public int AfterExp { get { return exp.after; } }
		public int BeforeLevel { get { return level.before; } }
		public int AfterLevel { get { return level.after; } }
		public bool IsLevelUp { get { return level.didIncrease; } }
	}
}
