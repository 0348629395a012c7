namespace Daughters
{
	/// <summary>
	/// The database handed to an ICanAccessDB; nothing in the code reads from it, so it carries no
	/// members.
	/// </summary>
	public class Database
	{
	}
}
