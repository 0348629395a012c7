/*
 * Requests a login-bonus shuffle with no parameters and passes the wrapped response to the
 * callback, which must not be null.
 */
using System;
using System.Collections.Generic;
using DataModelRemote;
using Sisters;
using MiniJSON;
using DataModelImplements;

namespace DataModelRemoteImplements
{
	public class LoginBonusServiceRemote : ILoginBonusServiceRemote
	{
		public LoginBonusServiceRemote()
		{
		}

		public void Shuffle(Action<LoginBonusShuffleResponse> callback)
		{
			var param = new Dictionary<string, string>();

			G.CallAPI(
				"/login_bonus/shuffle",
				param,
				(Dictionary<string, object> data) =>
				{
					callback( new LoginBonusShuffleResponse( data ) );
				}
			);
		}
		
	}
}
