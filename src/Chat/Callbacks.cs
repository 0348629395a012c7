/*
 * Declares the callback signatures for chat events: connection success, disconnection,
 * maintenance, server errors, channel initialisation, users entering, leaving or being updated,
 * talks received, last-read markers, and talk success or failure. Channel and user ids are passed
 * as strings, and the last read talk id is passed as a long.
 */
using System.Collections.Generic;

namespace Chat
{
	public delegate void DelegateChannelInitialized(string channelId);
	public delegate void DelegateChatUserEnteredChannel(string channelId, List<string> userIds);
	public delegate void DelegateChatUserInfoUpdated(List<string> userIds);
	public delegate void DelegateChatUserLeftChannel(string channelId, List<string> userIds);
	public delegate void DelegateConnectSucceeded();
	public delegate void DelegateDisconnected();
	public delegate void DelegateInMaintenance();
	public delegate void DelegateMarkLastTalkRead(string channelId, long lastReadTalkId);
	public delegate void DelegateReceivedTalks(List<string> channelIds);
	public delegate void DelegateServerErrorOccurred();
	public delegate void DelegateTalkFailed(TalkFailedReason reason);
	public delegate void DelegateTalkSucceeded(ChatMessage message);
}
