/*
 * Gives read and write access to a PriorityEnum, either synchronous or asynchronous.
 */
namespace Daughters
{
	public interface IPrioritizable
	{
		PriorityEnum Priority { get; set; }
	}
}
