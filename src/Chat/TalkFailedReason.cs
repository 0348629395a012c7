/*
 * These are the reasons for a failed talk that DelegateTalkFailed receives.
 */
namespace Chat
{
	public enum TalkFailedReason
	{
		Unknown,
		NotJoinChannel,
		ClosedChannel,
		NgWord,
	}
}
