using System;
using System.Collections.Generic;

namespace Jackpot.Social.GameService
{
	/// <summary>
	/// The platform's game service (sign-in, achievements, shared data). Signing in to it is not
	/// rebuilt here: the player is never signed in, so authentication fails and everything that
	/// needs a signed-in player answers with an error.
	/// </summary>
	public class PlatformGameService
	{
		private const string NotSignedIn = "The player is not signed in to the platform game service.";

		private static readonly PlatformGameService instance = new PlatformGameService();
		private FailureAuthenticationDelegate onFailureAuthentication;
		private bool enableAchievements;
		private bool enableSharedData;

		private PlatformGameService()
		{
		}

		public static PlatformGameService Instance {
			get { return instance; }
		}

		/// <summary>
		/// onSuccess would be called on sign-in, which never happens here.
		/// </summary>
		public void Initialize(SuccessAuthenticationDelegate onSuccess, FailureAuthenticationDelegate onFailure, bool enableAchievements, bool enableSharedData)
		{
			onFailureAuthentication = onFailure;
			this.enableAchievements = enableAchievements;
			this.enableSharedData = enableSharedData;
		}

		public bool IsSignedIn()
		{
			return false;
		}

		/// <summary>
		/// The signed-in player's id; null when nobody is signed in.
		/// </summary>
		public string PlayerIdentifier()
		{
			return null;
		}

		/// <summary>
		/// Answers through the callbacks given to Initialize: sign-in is refused.
		/// </summary>
		public void Authenticate()
		{
			if (onFailureAuthentication != null) {
				onFailureAuthentication(new GameServiceError(GameServiceErrorType.FailedAuthentication, NotSignedIn));
			}
		}

		public void ShowAchievements()
		{
			Logger.Get<PlatformGameService>().Warn(NotSignedIn);
		}

		public void LoadSharedData(string key, Action<GameServiceSharedData> onSuccess, Action<GameServiceError> onFailure)
		{
			onFailure(Refusal(enableSharedData, GameServiceErrorType.FailedLoadSharedData));
		}

		internal void SaveSharedData(GameServiceSharedData data, Action onSuccess, Action<GameServiceError> onFailure)
		{
			onFailure(Refusal(enableSharedData, GameServiceErrorType.FailedSaveSharedData));
		}

		internal void Report(ReportAchievementContext context)
		{
			if (context.Failure != null) {
				context.Failure(Refusal(enableAchievements, GameServiceErrorType.FailedReportAchievement));
			}
		}

		private static GameServiceError Refusal(bool enabled, GameServiceErrorType type)
		{
			return enabled ? new GameServiceError(type, NotSignedIn) : new GameServiceError(GameServiceErrorType.NotImplemented, "Not enabled at Initialize.");
		}
	}
}
