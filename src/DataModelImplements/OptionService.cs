/*
 * Exposes notification and social-connection options by forwarding each read and write to
 * G.playerService or G.personDataService. It keeps no state of its own, so each getter shows what
 * those services currently hold and each setter changes them directly.
 */
using System;
using DataModel;
using Sisters;

namespace DataModelImplements
{
	public class OptionService : IOptionService
	{
		public OptionService()
		{
		}

		public bool CanRemotePushNotification
		{
			get {
				return G.playerService.RemotePushOn;
			}
		}

		public bool CanConnectFacebook
		{
			get{
				return G.personDataService.CanConnectFacebook;
			}
		}
		public bool CanConnectTwitter
		{
			get{
				return G.personDataService.CanConnectTwitter;
			}
		}
		public bool CanConnectGoogle
		{
			get{
				return G.personDataService.CanConnectGoogle;
			}
		}

		/// <summary>
		/// All four arguments, including the callback, are passed to the player service unchanged.
		/// </summary>
		public void SetRemotePushNotification (bool remotePushOn, string deviceToken, string objectId, Action callback)
		{
			G.playerService.UpdateRemotePushNotification(remotePushOn, deviceToken, objectId, callback);
		}

		public void SetConnectFacebook(bool flg)
		{
			G.personDataService.CanConnectFacebook = flg;
		}
		public void SetConnectTwitter(bool flg)
		{
			G.personDataService.CanConnectTwitter = flg;
		}
		public void SetConnectGoogle(bool flg)
		{
			G.personDataService.CanConnectGoogle = flg;
		}
	}
}
