/*
 * Parameterless callback for a successful game service authentication.
 */
namespace Jackpot.Social.GameService
{
	public delegate void SuccessAuthenticationDelegate();
}
