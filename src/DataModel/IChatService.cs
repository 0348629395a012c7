/*
 * Sets out chat login, world-channel switching and per-channel online user counts. Every operation
 * reports its outcome through callbacks instead of a return value.
 */
using System;

namespace DataModel
{
    public interface IChatService
    {
        bool HasChatError { get; }

        int KMSChatErrorCode { get; set; }

        Sisters.ErrorCode? KMSChatErrorCodeEnum { get; }

        string KMSWorldChannelId { get; set; }
        string KMSAllianceChannelId { get; set; }

        void ChatLogin(Action callback, Action onMaintenance, Action onOtherError);

        /// <summary>
        /// Each failure kind has its own callback, so a caller passes one handler per outcome.
        /// </summary>
        void ChangeWorldChatChannel(
            int channelNumber,
            Action callback,
            Action onInvalidChannelId,
            Action onMaintenance,
            Action onOverChannelCapacity,
            Action onUnauthorized
        );

        void GetOnlineUserCount(string channelId, Action<int> callback);
    }
}
