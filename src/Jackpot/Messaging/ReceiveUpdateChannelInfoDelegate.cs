/*
 * Callback that receives the channels whose information was updated.
 */
using System.Collections.Generic;

namespace Jackpot.Messaging
{
	public delegate void ReceiveUpdateChannelInfoDelegate(List<Channel> list);
}
