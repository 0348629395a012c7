/*
 * Generic executor for a Context subtype: CanExecute tests a context and Execute runs it.
 */
namespace Jackpot
{
	public interface IContextExecutor<T> where T : Context
	{
		bool CanExecute(T context);

		void Execute(T context);
	}
}
