namespace Jackpot
{
	/// <summary>
	/// A request built step by step (its callbacks set one by one) and then run by Execute, which
	/// hands it to the service that can carry it out.
	/// </summary>
	public abstract class Context
	{
		public abstract void Execute();
	}
}
