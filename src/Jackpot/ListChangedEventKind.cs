/*
 * Kinds of list change notification, with ForceUpdate at 0 as the default.
 */
namespace Jackpot
{
	public enum ListChangedEventKind
	{
		ForceUpdate,
		Update,
		Add,
		Remove,
		Edit
	}
}
