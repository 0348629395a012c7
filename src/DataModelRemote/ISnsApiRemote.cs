/*
 * Declares SNS calls for login, a friend list returned as a string, posting an image and text, and
 * inviting by SNS id.
 */
using System;
using UnityEngine;
using Sisters;

namespace DataModelRemote
{
	public interface ISnsApiRemote
	{
		void Login(Action<SnsLoginResponse> callback);
		void GetFriends(Action<string> callback);
		void Post(byte[] img, string content, Action callback);
		void Invite(string snsID, Action callback);
	}
}
