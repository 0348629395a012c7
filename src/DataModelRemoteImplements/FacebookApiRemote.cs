using System;
using System.Collections.Generic;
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
		/// in Login: the friends are the players whose IDs the setting FACEBOOK_FRIENDS names
		/// (comma-separated), each an app user whose SNS id, as Login gives it, is that ID, named by it.
		/// </summary>
		public void GetFriends (Action<string> callback)
		{
			if (DataModelImplements.G.playerService.SnsType != Sisters.SnsType.facebook) {
				throw new Exception ("no bound facebook with this user");
			}
			var friends = new List<object> ();
			foreach (string id in (Environment.GetEnvironmentVariable ("FACEBOOK_FRIENDS") ?? "").Split (new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)) {
				friends.Add (new Dictionary<string, object> { { "uid", id.Trim () }, { "name", id.Trim () }, { "pic_square", "" }, { "is_app_user", true } });
			}
			callback (MiniJSON.Json.Serialize (friends));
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
