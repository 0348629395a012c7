/*
 * Contract for a file store rooted at BasePath, with a table-of-contents file. Entries are keyed
 * by path and carry a version number, an optional tag and a last access time. Queries return
 * sizes, counts and access times for one path, one tag, several tags or all entries. Modify
 * records a version and VerifyNeedUpdate checks one. The Remove variants drop entries and report
 * what went. Flush returns its success as a bool.
 */
using System;
using System.Collections.Generic;

namespace Jackpot
{
	public interface IFileSystem : IDisposable
	{
		string Id {
			get;
		}

		string BasePath {
			get;
		}

		string TocFilePath {
			get;
		}

		int Version (string path);

		string FullPath (string path);

		string FullPath (string path, bool strictly);

		long UsedSize (string path);

		long UsedSizeByTag (string tag);

		long UsedSizeByTags (ICollection<string> tags);

		long UsedSizeAll ();

		DateTime? LastAccessTime (string path);

		ICollection<LastAccessTimePathSet> LastAccessTimeByTag (string tag);

		ICollection<LastAccessTimePathSet> LastAccessTimeByTags (ICollection<string> tags);

		ICollection<LastAccessTimePathSet> LastAccessTimeAll ();

		int Count ();

		int CountByTag (string tag);

		int CountByTags (ICollection<string> tags);

		bool Contains (string path);

		bool Contains (string path, bool strictly);

		bool VerifyNeedUpdate (string path, int version);

		bool Modify (string path, int version);

		bool Modify (string path, string tag, int version);

		bool Remove (string path);

		ICollection<string> RemoveByTag (string tag);

		ICollection<TaggedPathSet> RemoveByTags (ICollection<string> tags);

		ICollection<string> RemoveNotExistFiles ();

		void Clear ();

		bool Flush ();
	}
}
