namespace DataModel
{
	/// <summary>
	/// Technologies that the code treats by their id. START_TUTORIAL is the technology the
	/// technology tutorial begins with; a reset leaves it unlocked. Its id must match the master
	/// data's technology row (1, the first technology).
	/// </summary>
	public enum TechnologyType
	{
		START_TUTORIAL = 1,
	}
}
