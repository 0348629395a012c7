using System.Collections.Generic;

namespace Jackpot
{
	/// <summary>
	/// Objects kept by key for the life of the process.
	/// </summary>
	public class ApplicationCache
	{
		private static readonly ApplicationCache instance = new ApplicationCache();
		private readonly Dictionary<string, object> items = new Dictionary<string, object>();

		private ApplicationCache()
		{
		}

		public static ApplicationCache Instance {
			get { return instance; }
		}

		public bool Contains(string key)
		{
			return items.ContainsKey(key);
		}

		public void Set(string key, object value)
		{
			items[key] = value;
		}

		/// <summary>
		/// Throws KeyNotFoundException for a key never set.
		/// </summary>
		public T Get<T>(string key)
		{
			return (T)items[key];
		}
	}
}
