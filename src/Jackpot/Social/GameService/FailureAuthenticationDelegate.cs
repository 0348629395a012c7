/*
 * Callback that receives the GameServiceError of a failed authentication.
 */
namespace Jackpot.Social.GameService
{
	public delegate void FailureAuthenticationDelegate(GameServiceError error);
}
