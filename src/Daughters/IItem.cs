/*
 * Gives read and write access to an item's string Path.
 */
namespace Daughters
{
	public interface IItem
	{
		string Path { get; set; }
	}
}
