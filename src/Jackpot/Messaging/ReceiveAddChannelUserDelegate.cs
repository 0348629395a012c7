/*
 * Callback that receives a Channel and the Users added to it.
 */
using System.Collections.Generic;

namespace Jackpot.Messaging
{
	public delegate void ReceiveAddChannelUserDelegate(Channel channel, List<User> users);
}
