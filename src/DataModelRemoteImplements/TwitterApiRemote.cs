/*
 * Twitter back end that supports only posting. Login, GetFriends and Invite throw "not supported".
 * Post writes the text to the console, ignores the image and calls back at once.
 */
using System;
using DataModelRemote;
using DataModel;

namespace DataModelRemoteImplements
{
	public class TwitterApiRemote : ISnsApiRemote
	{
		public TwitterApiRemote ()
		{
		}

		public void	Login (Action<SnsLoginResponse> callback)
		{
			throw new Exception ("not supported");
		}

		public void GetFriends (Action<string> callback)
		{
			throw new Exception ("not supported");
		}

		public void	Post (byte[] img, string content, Action callback)
		{
			Console.WriteLine ("TWITTER POST: " + content);
			callback ();
		}

		public void Invite (string snsID, Action callback)
		{
			throw new Exception ("not supported");
		}
	}
}
