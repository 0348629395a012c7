using System;
using DataModelRemote;

namespace DataModelRemoteImplements
{
	/// <summary>
	/// Login, GetFriends and Invite are empty, so callbacks passed to them are never invoked. Post
	/// merely logs the text and calls back.
	/// </summary>
	public class GooglePlusApiRemote : ISnsApiRemote
	{
		public GooglePlusApiRemote ()
		{
		}

		public void	Login (Action<SnsLoginResponse> callback)
		{
		}

		public void GetFriends (Action<string> callback)
		{
		}

		public void	Post (byte[] img, string content, Action callback)
		{
			Console.WriteLine ("GOOGLE+ POST: " + content);
			callback ();
		}

		public void Invite (string snsID, Action callback)
		{
		}
	}
}
