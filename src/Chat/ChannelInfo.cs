/*
 * Parses a chat channel id of the form "<prefix>_<number>" and tracks that channel's unread log
 * count. The number must be the last underscore-separated part and must be a positive integer. If
 * the id is null or empty, or fails any check, ChannelId stays null and ChannelNumber stays 0.
 */
namespace Chat
{
    using System;
    using UnityEngine;

    public class ChannelInfo
    {
        private string channelId;
        private int channelNumber;
        private int unreadLogCount;

        public ChannelInfo(string channelId)
        {
            if (string.IsNullOrEmpty(channelId))
            {
                return;
            }

            string[] channelIdInfo = channelId.Split('_');
            int length = channelIdInfo.Length;
            if (length < 2)
            {
                Debug.LogError($"channel id is invalid with bad format: {channelId}");
                return;
            }

            // Only the last part is read, so "a_b_7" gives channel number 7.
            string channelNumberStr = channelIdInfo[length - 1];
            this.channelNumber = 0;
            if (!int.TryParse(channelNumberStr, out this.channelNumber))
            {
                Debug.LogError($"channel id is invalid with bad channel number: {channelNumberStr}");
                this.channelNumber = 0;
                return;
            }

            // "x_0" parses as 0 and is rejected here, the same as a non-numeric suffix.
            if (this.channelNumber <= 0)
            {
                Debug.LogError($"channel id is invalid with bad channel number: {channelNumberStr}");
                this.channelNumber = 0;
                return;
            }

            // The id is stored only after every check passes.
            this.channelId = channelId;
        }

        public string ChannelId => this.channelId;

        public int ChannelNumber => this.channelNumber;

        public int UnreadLogCount => this.unreadLogCount;

        public void UpdateUnreadLogCount(int count)
        {
            // A negative count is logged as an error but is still stored.
            if (count < 0)
            {
                Debug.LogError($"Invalid unread log count: {count}");
            }

            this.unreadLogCount = count;
        }
    }
}
