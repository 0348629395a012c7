/*
 * Common contract for social-network back ends, which answer through callbacks, and the login
 * result they return: a success flag, the SNS id and a token.
 */
using System;
using Sisters;

namespace DataModelRemote
{
	public interface ISnsApiRemote
	{
		void Login (Action<SnsLoginResponse> callback);
		void GetFriends (Action<string> callback);
		void Post (byte[] img, string content, Action callback);
		void Invite (string snsID, Action callback);
	}

	public class SnsLoginResponse
	{
		public bool Succeed;
		public string SnsID;
		public string SnsToken;

		public SnsLoginResponse (
			bool succeed,
			string snsId,
			string snsToken
		)
		{
			Succeed = succeed;
			SnsID = snsId;
			SnsToken = snsToken;
		}
	}
}
