namespace Home
{
	/// <summary>
	/// What a paid time-shortening finishes at once: a construction, a level raise, a removal, a
	/// soldier training or the civilization's age evolution.
	/// </summary>
	public enum ShortenType
	{
		Building,
		RasingLevel,
		Remove,
		Train,
		AgeEvolve
	}
}
