/*
 * Callback that receives the User list a user-info request returned.
 */
using System.Collections.Generic;

namespace Jackpot.Messaging
{
	public delegate void GetUserInfoFinishedDelegate(List<User> list);
}
