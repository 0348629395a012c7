/*
 * Messaging error codes, with 0 to 5 set explicitly for the first group. The server codes run in
 * thousands bands: 1001 to 1004, 2001 to 2003, 3001 to 3004 and 4001 to 4002. UnknownError is 0,
 * so it is the default value.
 */
namespace Jackpot.Messaging
{
	public enum MessagingErrorKind
	{
		// クライアント側に起因するエラー
		UnknownError = 0,
		DisConnected = 1,
		SendException = 2,

		// サーバ側に起因するエラー
		LoginFailed = 3,
		TalkFailed = 4,
		MarkLastReadTalk = 5,
		Error = 1001,
		InvalidRequestParameter = 1002,
		InvalidAppId = 1003,
		Maintenance = 1004,
		InvalidUserId = 2001,
		AuthenticationError = 2002,
		BanUser = 2003,
		InvalidChannelId = 3001,
		NotJoinChannel = 3002,
		ClosedChannel = 3003,
		ReadOnlyChannel = 3004,
		InvalidTalkId = 4001,
		OversizeMessage = 4002
	}
}
