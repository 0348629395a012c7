/*
 * Callback that receives the Talk a talk request finished with.
 */
namespace Jackpot.Messaging
{
	public delegate void TalkFinishedDelegate(Talk talk);
}
