/*
 * Kinds of property change event, with ForceUpdate at 0 and Update at 1.
 */
namespace Jackpot
{
	public enum PropertyChangedEventKind
	{
		ForceUpdate,
		Update
	}
}
