/*
 * Kinds of PlayerPrefs change event, from Update at 0 to DeletedAll at 2.
 */
namespace Jackpot
{
	public enum PlayerPrefsChangedEventKind
	{
		Update,
		Delete,
		DeletedAll
	}
}
