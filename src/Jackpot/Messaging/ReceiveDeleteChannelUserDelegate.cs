/*
 * Callback that receives a Channel and the Users removed from it.
 */
using System.Collections.Generic;

namespace Jackpot.Messaging
{
	public delegate void ReceiveDeleteChannelUserDelegate(Channel channel, List<User> users);
}
