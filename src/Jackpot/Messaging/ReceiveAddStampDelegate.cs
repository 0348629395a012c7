/*
 * Callback that receives a user id and the Stamps added for it.
 */
using System.Collections.Generic;

namespace Jackpot.Messaging
{
	public delegate void ReceiveAddStampDelegate(string userId, List<Stamp> stamps);
}
