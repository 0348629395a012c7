using System;
using DataModelRemote;

namespace DataModelRemoteImplements
{
	/// <summary>
	/// Every member is empty, so callbacks passed here are never invoked.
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
		}

		public void Invite (string snsID, Action callback)
		{
		}
	}
}
