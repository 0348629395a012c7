/*
 * Callback that receives the Channel after a removal finishes.
 */
namespace Jackpot.Messaging
{
	public delegate void RemoveChannelFinishedDelegate(Channel channel);
}
