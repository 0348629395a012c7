/*
 * Talk JSON kinds with explicit values 1 and 2, so 0 matches no member.
 */
namespace Jackpot.Messaging
{
	public enum TalkJsonType
	{
		Talk = 1,
		Stamp = 2
	}
}
