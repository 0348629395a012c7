/*
 * Messaging format versions, with V1 as 0 and Stamp as 1.
 */
namespace Jackpot.Messaging
{
	public enum KmsVersion
	{
		V1,
		Stamp
	}
}
