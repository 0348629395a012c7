/*
 * Parameterless callback for a completed mark-last-read-talk request.
 */
namespace Jackpot.Messaging
{
	public delegate void MarkLastReadTalkFinishedDelegate();
}
