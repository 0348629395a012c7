/*
 * Read state of a help category: none, already read, or new.
 */
namespace DataModel.HelpClasses
{
	public enum CategoryState
	{
		None = 0,
		Read = 1,
		New = 2
	}
}
