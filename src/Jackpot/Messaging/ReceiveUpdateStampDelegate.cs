/*
 * Callback that receives the updated Stamp list.
 */
using System.Collections.Generic;

namespace Jackpot.Messaging
{
	public delegate void ReceiveUpdateStampDelegate(List<Stamp> list);
}
