/*
 * Profile update check result: available, a name problem, or a title not owned.
 */
namespace DataModel
{
	public enum UpdateProfileStatus
	{
		AVAILABLE = 0,
		NAME_IS_EMPTY = 1,
		NG_NAME = 2,
		NAME_TOO_LONG = 3,
		NAME_TOO_SHORT = 4,
		NOT_OWN_TITLE = 5,
	}
}
