/*
 * Callback that receives the Channel list affected by deleted talks.
 */
using System.Collections.Generic;

namespace Jackpot.Messaging
{
	public delegate void ReceiveDeleteTalkDelegate(List<Channel> list);
}
