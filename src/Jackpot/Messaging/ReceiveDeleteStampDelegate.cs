/*
 * Callback that receives the ids of the deleted stamps as an array.
 */
namespace Jackpot.Messaging
{
	public delegate void ReceiveDeleteStampDelegate(string[] delStampIds);
}
