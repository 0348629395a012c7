namespace Jackpot.Messaging
{
	/// <summary>
	/// A stamp (picture message) a user owns.
	/// </summary>
	public class Stamp
	{
		public Stamp(string id)
		{
			Id = id;
		}

		public string Id { get; private set; }
	}
}
