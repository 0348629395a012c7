/*
 * Callback that receives a list of incoming Talks.
 */
using System.Collections.Generic;

namespace Jackpot.Messaging
{
	public delegate void ReceiveTalksDelegate(List<Talk> list);
}
