/*
 * Talk outcome codes; Success is 0, so it is also the default.
 */
namespace Jackpot.Messaging
{
	public enum TalkResultType
	{
		Success = 0,//正常
		NgwordCheckError = 1//NGワードチェック
	}
}
