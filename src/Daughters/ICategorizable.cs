/*
 * Gives read and write access to a CategoryEnum, which may hold several combined flags.
 */
namespace Daughters
{
	public interface ICategorizable
	{
		CategoryEnum Category { get; set; }
	}
}
