/*
 * Callback that receives the Channel after a join finishes.
 */
namespace Jackpot.Messaging
{
	public delegate void JoinChannelFinishedDelegate(Channel channel);
}
