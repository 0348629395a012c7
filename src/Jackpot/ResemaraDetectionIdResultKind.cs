/*
 * Outcomes of getting the detection id, three of which are Google Play Services states.
 */
namespace Jackpot
{
	public enum ResemaraDetectionIdResultKind
	{
		Succeeded,
		Failed,
		GooglePlayServicesNotAvailable,
		GooglePlayServicesDisconnect,
		GooglePlayServicesRepairable,
		UnknownError
	}
}
