/*
 * Immutable value recording one civilization's experience gain: the starting experience, the
 * amount gained, and the level before and after.
 */
namespace DataModel.BuildingClasses
{
	public struct ResultCivilzationExp
	{
		private readonly int civilizationID;
		private readonly int startExp;
		private readonly int gainedExp;
		private readonly int beforeLevel;
		private readonly int afterLevel;

		/// <summary>
		/// Note the argument order: gained experience comes before starting experience.
		/// </summary>
		public ResultCivilzationExp(
			int civilizationId, int gainedExp, int startExp, int beforeLevel, int afterLevel)
		{
			this.civilizationID = civilizationId;
			this.gainedExp = gainedExp;
			this.startExp = startExp;
			this.beforeLevel = beforeLevel;
			this.afterLevel = afterLevel;
		}

		public int CivilizationID { get { return this.civilizationID; } }
		public int StartExp { get { return this.startExp; } }
		public int GainedExp { get { return this.gainedExp; } }
		public int BeforeLevel { get { return this.beforeLevel; } }
		public int AfterLevel { get { return this.afterLevel; } }
		/// <summary>
		/// True only when the level rose; e.g. before 3 and after 4 gives true, while equal levels
		/// give false.
		/// </summary>
		public bool IsLevelUp { get { return this.AfterLevel > this.BeforeLevel; } }
	}
}
