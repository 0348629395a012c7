using System;

namespace Jackpot
{
	/// <summary>
	/// A cached file's relative path with the time it was last used.
	/// </summary>
	public class LastAccessTimePathSet
	{
		public LastAccessTimePathSet(string path, DateTime lastAccessTime)
		{
			Path = path;
			LastAccessTime = lastAccessTime;
		}

		public string Path { get; private set; }

		public DateTime LastAccessTime { get; private set; }
	}
}
