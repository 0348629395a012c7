/*
 * A single parameterless Release method for objects that can be released.
 */
namespace Daughters
{
	public interface IReleasable
	{
		void Release();
	}
}
