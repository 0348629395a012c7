/*
 * Callback that receives the channel list after an unread-count request.
 */
using System.Collections.Generic;

namespace Jackpot.Messaging
{
	public delegate void GetUnreadCountFinishedDelegate(List<Channel> channels);
}
