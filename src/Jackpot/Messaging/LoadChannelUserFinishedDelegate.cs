/*
 * Callback that receives the channels once their users are loaded.
 */
using System.Collections.Generic;

namespace Jackpot.Messaging
{
	public delegate void LoadChannelUserFinishedDelegate(List<Channel> channels);
}
