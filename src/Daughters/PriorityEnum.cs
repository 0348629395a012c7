/*
 * Synchronous is 0 and therefore the default value; Asynchronous is 1.
 */
namespace Daughters
{
	public enum PriorityEnum
	{
		Synchronous
	,	Asynchronous
	}
}
