/*
 * Callback that receives the boolean result of a maintenance check.
 */
namespace Jackpot.Messaging
{
	public delegate void IsMaintenanceFinishedDelegate(bool resule);
}
