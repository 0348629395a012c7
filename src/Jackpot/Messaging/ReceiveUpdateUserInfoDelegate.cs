/*
 * Callback that receives the updated User list.
 */
using System.Collections.Generic;

namespace Jackpot.Messaging
{
	public delegate void ReceiveUpdateUserInfoDelegate(List<User> list);
}
