/*
 * Gives read and write access to a bool Reserved flag.
 */
namespace Daughters
{
	public interface IReservable
	{
		bool Reserved { get; set; }
	}
}
