namespace Jackpot
{
	/// <summary>
	/// A cached file's relative path with the tag it was filed under.
	/// </summary>
	public class TaggedPathSet
	{
		public TaggedPathSet(string tag, string path)
		{
			Tag = tag;
			Path = path;
		}

		public string Tag { get; private set; }

		public string Path { get; private set; }
	}
}
