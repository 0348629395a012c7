/*
 * Callback that receives the loaded channels plus the isFuture flag.
 */
using System.Collections.Generic;

namespace Jackpot.Messaging
{
	public delegate void LoadTalksDelegate(List<Channel> list, bool isFuture);
}
