using System;
using DataModelRemote;

namespace DataModelRemoteImplements
{
	public class FacebookApiRemote : ISnsApiRemote
	{
		public FacebookApiRemote ()
		{
		}

		public void	Login (Action<SnsLoginResponse> callback)
		{
			// Always reports success, using the player id as the SNS id and a fixed token. No real
			// network login is made.
			callback (new SnsLoginResponse (
				true,
				DataModelImplements.G.playerService.ID.ToString (),
				"321"
			));
		}

		/// <summary>
		/// Throws when the player is not bound to Facebook; otherwise hands the callback the
		/// friend list as JSON (uid, name, pic_square, is_app_user each). No network is reached, as
		/// in Login, so the list is empty.
		/// </summary>
		public void GetFriends (Action<string> callback)
		{
			if (DataModelImplements.G.playerService.SnsType != Sisters.SnsType.facebook) {
				throw new Exception ("no bound facebook with this user");
			}
			callback ("[]");
		}

		public void	Post (byte[] img, string content, Action callback)
		{
			Console.WriteLine ("FACEBOOK POST: " + content);
			callback ();
		}

		public void Invite (string snsID, Action callback)
		{
			Console.WriteLine ("FACEBOOK INVITE: " + snsID);
			callback ();
		}
	}
}
