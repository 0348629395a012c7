using System;
using System.Collections.Generic;

namespace Jackpot.Social.GameService
{
	/// <summary>
	/// A small dictionary saved under a key in the signed-in player's platform storage.
	/// </summary>
	public class GameServiceSharedData
	{
		internal GameServiceSharedData(string key, Dictionary<string, object> dictionary)
		{
			Key = key;
			Dictionary = dictionary;
		}

		public string Key { get; private set; }

		public Dictionary<string, object> Dictionary { get; private set; }

		public void Save(Action onSuccess, Action<GameServiceError> onFailure)
		{
			PlatformGameService.Instance.SaveSharedData(this, onSuccess, onFailure);
		}
	}
}
