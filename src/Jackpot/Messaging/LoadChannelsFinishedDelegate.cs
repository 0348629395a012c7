/*
 * Declares LoadChannelsFinishedDlegate, a callback that receives the loaded Channel list.
 */
using System.Collections.Generic;

namespace Jackpot.Messaging
{
	public delegate void LoadChannelsFinishedDlegate(List<Channel> list);
}
