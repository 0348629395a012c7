// Stand-in for Google Play Games for Unity: PlayGamesPlatform (sign-in, achievements, saved games)
// and the match, invitation and saved-state listener types that the files under
// src/GooglePlayGames name. There is no Play Games service: the account signed in is the one that
// the setting PLAY_GAMES_ACCOUNT names (none when it is unset, so sign-in fails), and its saved
// games and unlocked achievements are kept in ACCOUNT.json under the folder PLAY_GAMES_DIR (default:
// <temp>/PlayGames), which every device of the machine reaches. No match, invitation or state is
// delivered.
using System;
using System.Collections.Generic;
using System.IO;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static readonly PlayGamesPlatform Instance = new PlayGamesPlatform();
		private string account;

		public SavedGameClient SavedGame { get { return new SavedGameClient(); } }

		public void Authenticate(Action<bool> callback)
		{
			account = Environment.GetEnvironmentVariable("PLAY_GAMES_ACCOUNT");
			if (account == "") account = null;
			callback(account != null);
		}

		public bool IsAuthenticated() { return account != null; }

		public string GetUserId() { return account; }

		public void SignOut() { account = null; }

		// A progress of 100 unlocks the achievement for the account.
		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (account != null && progress >= 100) {
				var store = Store();
				var unlocked = (List<object>)store["achievements"];
				if (!unlocked.Contains(achievementID)) unlocked.Add(achievementID);
				Keep(store);
			}
			callback(account != null);
		}

		// The achievements window: the account's unlocked achievements, in the log.
		public void ShowAchievementsUI()
		{
			UnityEngine.Debug.Log(account == null ? "Play Games: not signed in" : "Play Games achievements of " + account + ": " + string.Join(", ", (List<object>)Store()["achievements"]));
		}

		private static string StorePath(string name)
		{
			string dir = Environment.GetEnvironmentVariable("PLAY_GAMES_DIR");
			if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Path.GetTempPath(), "PlayGames");
			Directory.CreateDirectory(dir);
			return Path.Combine(dir, name + ".json");
		}

		internal Dictionary<string, object> Store()
		{
			string path = StorePath(account);
			if (File.Exists(path)) return (Dictionary<string, object>)MiniJSON.Json.Deserialize(File.ReadAllText(path));
			return new Dictionary<string, object> { { "saved", new Dictionary<string, object>() }, { "achievements", new List<object>() } };
		}

		internal void Keep(Dictionary<string, object> store)
		{
			File.WriteAllText(StorePath(account), MiniJSON.Json.Serialize(store));
		}
	}
}

namespace GooglePlayGames.BasicApi
{
	public interface OnStateLoadedListener
	{
	}
}

namespace GooglePlayGames.BasicApi.SavedGame
{
	// The signed-in account's saved games, each kept whole under its file name.
	public class SavedGameClient
	{
		// Opens the named saved game (an empty one if there is none yet).
		public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			if (PlayGamesPlatform.Instance.IsAuthenticated()) callback(SavedGameRequestStatus.Success, new Metadata(filename));
			else callback(SavedGameRequestStatus.AuthenticationError, null);
		}

		public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
		{
			object data;
			if (!PlayGamesPlatform.Instance.IsAuthenticated()) completedCallback(SavedGameRequestStatus.AuthenticationError, null);
			else if (((Dictionary<string, object>)PlayGamesPlatform.Instance.Store()["saved"]).TryGetValue(metadata.Filename, out data)) completedCallback(SavedGameRequestStatus.Success, Convert.FromBase64String((string)data));
			else completedCallback(SavedGameRequestStatus.Success, new byte[0]);
		}

		public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			if (!PlayGamesPlatform.Instance.IsAuthenticated()) {
				callback(SavedGameRequestStatus.AuthenticationError, null);
				return;
			}
			var store = PlayGamesPlatform.Instance.Store();
			((Dictionary<string, object>)store["saved"])[metadata.Filename] = Convert.ToBase64String(updatedBinaryData);
			PlayGamesPlatform.Instance.Keep(store);
			callback(SavedGameRequestStatus.Success, new Metadata(metadata.Filename));
		}

		private class Metadata : ISavedGameMetadata
		{
			public Metadata(string filename) { Filename = filename; }
			public string CoverImageURL { get { return null; } }
			public string Description { get { return null; } }
			public string Filename { get; private set; }
			public bool IsOpen { get { return true; } }
			public DateTime LastModifiedTimestamp { get { return DateTime.Now; } }
			public TimeSpan TotalTimePlayed { get { return TimeSpan.Zero; } }
		}
	}

	// What a commit changes in a saved game's description; nothing here.
	public struct SavedGameMetadataUpdate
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
