/*
 * Whether alliance features are enabled and whether each alliance action is allowed, plus an error
 * message.
 */
namespace DataModel
{
	/// <summary>
	/// 部族機能の利用可否
	/// </summary>
	public interface IAllianceFunctionControl
	{
		bool IsEnabled { get; }
		bool CanEstablish { get; }
		bool CanLeave { get; }
		bool CanJoin { get; }
		bool CanDissolve { get; }
		bool CanKick { get; }
		string ErrorMessage { get; }
	}
}
