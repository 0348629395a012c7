/*
 * A singleton that maps the game service onto Google Play Games. Initialize stores the sign-in
 * callbacks and the achievement and shared-data switches that later calls consult. Loading and
 * saving shared data both go through Open, which refuses when shared data is off. Otherwise it
 * opens the saved game named by the key from the network, resolving conflicts by longest playtime.
 * Load then decodes the bytes as UTF-8 JSON, save writes the dictionary as UTF-8 JSON, and every
 * failing step reports the request's status text. All results arrive through the callbacks passed
 * in.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GooglePlayGames;
using GooglePlayGames.BasicApi.SavedGame;

namespace Jackpot.Social.GameService
{
	/// <summary>
	/// The platform's game service (sign-in, achievements, shared data) through Google Play Games.
	/// Shared data is the saved game named by its key, holding the dictionary as JSON.
	/// </summary>
	public class PlatformGameService
	{
		private static readonly PlatformGameService instance = new PlatformGameService();
		private SuccessAuthenticationDelegate onSuccessAuthentication;
		private FailureAuthenticationDelegate onFailureAuthentication;
		/// <summary>
		/// Both switches start false, so before Initialize the achievement and shared-data calls
		/// fail with NotImplemented.
		/// </summary>
		private bool enableAchievements;
		private bool enableSharedData;

		private PlatformGameService()
		{
		}

		public static PlatformGameService Instance {
			get { return instance; }
		}

		/// <summary>
		/// The callbacks answer every later Authenticate.
		/// </summary>
		public void Initialize(SuccessAuthenticationDelegate onSuccess, FailureAuthenticationDelegate onFailure, bool enableAchievements, bool enableSharedData)
		{
			onSuccessAuthentication = onSuccess;
			onFailureAuthentication = onFailure;
			this.enableAchievements = enableAchievements;
			this.enableSharedData = enableSharedData;
		}

		public bool IsSignedIn()
		{
			return PlayGamesPlatform.Instance.IsAuthenticated();
		}

		/// <summary>
		/// The signed-in player's id; null when nobody is signed in.
		/// </summary>
		public string PlayerIdentifier()
		{
			return IsSignedIn() ? PlayGamesPlatform.Instance.GetUserId() : null;
		}

		public void Authenticate()
		{
			// When no callback is set for the outcome, the result is dropped silently.
			PlayGamesPlatform.Instance.Authenticate(success => {
				if (success && onSuccessAuthentication != null) {
					onSuccessAuthentication();
				} else if (!success && onFailureAuthentication != null) {
					onFailureAuthentication(new GameServiceError(GameServiceErrorType.FailedAuthentication, "Signing in to the platform game service failed."));
				}
			});
		}

		public void ShowAchievements()
		{
			PlayGamesPlatform.Instance.ShowAchievementsUI();
		}

		/// <summary>
		/// A key never saved gives an empty dictionary.
		/// </summary>
		public void LoadSharedData(string key, Action<GameServiceSharedData> onSuccess, Action<GameServiceError> onFailure)
		{
			Open(key, GameServiceErrorType.FailedLoadSharedData, onFailure, metadata => PlayGamesPlatform.Instance.SavedGame.ReadBinaryData(metadata, (status, data) => {
				if (status != SavedGameRequestStatus.Success) {
					onFailure(new GameServiceError(GameServiceErrorType.FailedLoadSharedData, status.ToString()));
				} else {
					// An empty save gives an empty dictionary. Otherwise the JSON must decode to
					// an object, or the cast throws.
					onSuccess(new GameServiceSharedData(key, data.Length == 0 ? new Dictionary<string, object>() : (Dictionary<string, object>)MiniJSON.Json.Deserialize(Encoding.UTF8.GetString(data))));
				}
			}));
		}

		internal void SaveSharedData(GameServiceSharedData data, Action onSuccess, Action<GameServiceError> onFailure)
		{
			// The serialized dictionary replaces the saved bytes as a whole, and the metadata
			// update carries no changes.
			Open(data.Key, GameServiceErrorType.FailedSaveSharedData, onFailure, metadata => PlayGamesPlatform.Instance.SavedGame.CommitUpdate(metadata, new SavedGameMetadataUpdate(), Encoding.UTF8.GetBytes(MiniJSON.Json.Serialize(data.Dictionary)), (status, saved) => {
				if (status != SavedGameRequestStatus.Success) {
					onFailure(new GameServiceError(GameServiceErrorType.FailedSaveSharedData, status.ToString()));
				} else {
					onSuccess();
				}
			}));
		}

		private void Open(string key, GameServiceErrorType errorType, Action<GameServiceError> onFailure, Action<ISavedGameMetadata> onOpen)
		{
			// onFailure is called here without a null check, so both shared-data calls need a
			// non-null failure callback.
			if (!enableSharedData) {
				onFailure(new GameServiceError(GameServiceErrorType.NotImplemented, "Not enabled at Initialize."));
				return;
			}
			// ReadNetworkOnly reads the saved game from the network, so opening it needs a
			// connection.
			PlayGamesPlatform.Instance.SavedGame.OpenWithAutomaticConflictResolution(key, DataSource.ReadNetworkOnly, ConflictResolutionStrategy.UseLongestPlaytime, (status, metadata) => {
				if (status != SavedGameRequestStatus.Success) {
					onFailure(new GameServiceError(errorType, status.ToString()));
				} else {
					onOpen(metadata);
				}
			});
		}

		/// <summary>
		/// Unlocks the context's achievement (a progress of 100).
		/// </summary>
		internal void Report(ReportAchievementContext context)
		{
			// Unlike the shared-data calls, achievement callbacks may be null and are checked
			// before every call.
			if (!enableAchievements) {
				if (context.Failure != null) {
					context.Failure(new GameServiceError(GameServiceErrorType.NotImplemented, "Not enabled at Initialize."));
				}
				return;
			}
			// Progress 100.0 unlocks the achievement at once, and no partial progress is ever
			// sent.
			PlayGamesPlatform.Instance.ReportProgress(context.AchievementId, 100.0, success => {
				if (success && context.Success != null) {
					context.Success();
				} else if (!success && context.Failure != null) {
					context.Failure(new GameServiceError(GameServiceErrorType.FailedReportAchievement, "The achievement " + context.AchievementId + " was not reported."));
				}
			});
		}
	}
}
