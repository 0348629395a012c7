// Stand-in for the rest of Google Play Games for Unity: PlayGamesPlatform and the match,
// invitation and saved-state listener types that the first-commit files under src/GooglePlayGames
// name. There is no Play Games service here: nobody is ever signed in, and no match, invitation
// or state is delivered.
namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static readonly PlayGamesPlatform Instance = new PlayGamesPlatform();

		// Nobody is signed in, so there is nothing to sign out of.
		public void SignOut() { }
	}
}

namespace GooglePlayGames.BasicApi
{
	public interface OnStateLoadedListener
	{
	}
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class Invitation
	{
	}

	public class TurnBasedMatch
	{
	}
}
