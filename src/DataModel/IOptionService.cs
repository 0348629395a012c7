/*
 * Exposes option flags for push notifications and social links, each flag paired with a setter.
 */
using Sisters;

namespace DataModel
{
    public interface IOptionService
    {
        bool CanRemotePushNotification { get; }
        bool CanConnectFacebook { get; }
        bool CanConnectTwitter { get; }
        bool CanConnectGoogle { get; }

        /// <summary>
        /// Only the push setter takes a device token, an object ID and a completion callback.
        /// </summary>
        void SetRemotePushNotification(bool flg, string deviceToken, string objectId, System.Action callback);
        void SetConnectFacebook(bool flg);
        void SetConnectTwitter(bool flg);
        void SetConnectGoogle(bool flg);
    }
}
