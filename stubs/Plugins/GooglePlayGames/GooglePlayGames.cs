// Stand-in for the rest of Google Play Games for Unity that the first-commit files under
// src/GooglePlayGames name: the match, invitation and saved-state listener types. There is no
// Play Games service here, so no match, invitation or state is ever delivered.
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
