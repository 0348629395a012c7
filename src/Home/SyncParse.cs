/*
 * A lazily created singleton that registers the device's Parse installation with the game server
 * once per instance, then writes the player's language and push setting to Parse columns.
 * SyncInitData reads the installation object ID and, if the player has none stored, sends it with
 * the push flag and possibly the device token through OptionService. That service's completion
 * callback then calls SyncToPrase.
 */
namespace Home
{
    using UnityEngine;

    public class SyncParse : BaseCtrl
    {
        static SyncParse syncParse;
        /// <summary>
        /// The flag is set before the server call, so repeated SyncInitData calls on the same
        /// instance do not send again.
        /// </summary>
        bool isSyncedToServer = false;

        SyncParse()
        {
        }

        public static SyncParse Instance()
        {
            if (syncParse == null)
            {
                // The private constructor leaves Instance as the only way to get an object.
                syncParse = new SyncParse();
            }
            return syncParse;
        }

        /// <summary>
        /// Initializing datas on level 0.
        /// </summary>
        public void SyncInitData()
        {
            var hasToken = Model.Instance.D.PlayerService.HasObjectId;
            var notify = Model.Instance.D.PlayerService.RemotePushOn;

            // Nothing is sent when the player already has an object ID stored.
            if (!isSyncedToServer && !hasToken)
            {
                var installationData = Game.Instance.AoeClientObject.GetParseInstallationData();
                var objectId = Game.Instance.AoeClientObject.GetParseObjectId(installationData);

                if (!string.IsNullOrEmpty(objectId) && !isSyncedToServer)
                {
                    isSyncedToServer = true;

                    var hasDeviceToken = Model.Instance.D.PlayerService.HasDeviceToken;
                    // The device token is read from the installation only when none is stored;
                    // otherwise null is passed.
                    var deviceToken = hasDeviceToken ? null : Game.Instance.AoeClientObject.GetParseDeviceToken(installationData);

                    Model.Instance.D.OptionService.SetRemotePushNotification(notify, deviceToken, objectId, () =>
                    {
                        SyncToPrase();
                    });
                }
            }
        }

        public void SyncToPrase()
        {
            // The language is sent as its enum's integer value in string form, so a value of 2
            // becomes "2".
            var langCode = ((int)Model.Instance.D.PlayerService.Language).ToString();
            var isPushNotificationEnabled = Model.Instance.D.PlayerService.RemotePushOn;

            Game.Instance.AoeClientObject.UpdateParseColumn(ClientObject.ParseColumn.languageCode, langCode);
            Game.Instance.AoeClientObject.UpdateParseColumn(ClientObject.ParseColumn.isPushNotificationEnabled, isPushNotificationEnabled);
        }
    }
}
