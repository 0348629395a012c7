// Stand-in for the game's API server: the master data file it serves, built at start from
// src/MasterData/schema.sql and rows.sql with the game's own SqliteConnection (native sqlcipher) and
// the PRAGMA key that APIConfig holds; rows in *.sql files of its folder (a test's own) come after them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Sisters;

namespace GameServer
{
	sealed class MasterFile
	{
		public readonly string FilePath;
		public readonly byte[] Bytes;
		public readonly string Hash;
		public readonly int Version;
		public readonly List<AssetBundleListMaster> Bundles;
		public readonly HashSet<int> Civilizations;
		public readonly List<InitialHeroesMaster> InitialHeroes;
		// Gems are the managed virtual money of the money category.
		public readonly int GemsId;

		public MasterFile(string folder)
		{
			Directory.CreateDirectory(folder);
			FilePath = Path.Combine(folder, "client.db");
			File.WriteAllBytes(FilePath, new byte[0]);
			string sqlDir = Path.Combine(AppContext.BaseDirectory, "MasterData");
			var conn = new SqliteConnection(FilePath);
			conn.Open();
			try {
				conn.ExecuteNonQuery("PRAGMA key=\"" + APIConfig.masterDBKey + "\"");
				conn.ExecuteNonQuery("BEGIN");
				foreach (string file in new[] { Path.Combine(sqlDir, "schema.sql"), Path.Combine(sqlDir, "rows.sql") }.Concat(Directory.GetFiles(folder, "*.sql").OrderBy(f => f)))
					foreach (string statement in Statements(File.ReadAllLines(file)))
						conn.ExecuteNonQuery(statement);
				conn.ExecuteNonQuery("COMMIT");
				Version = DataModel.SqliteMasterLoader.GetVersion(conn);
				Bundles = AssetBundleListMaster.LoadAll(conn, string.Empty).ToList();
				Civilizations = new HashSet<int>(CivilizationMaster.LoadAll(conn, string.Empty).Select(c => c.civilization_m_id));
				InitialHeroes = InitialHeroesMaster.LoadAll(conn, string.Empty).ToList();
				GemsId = ManagedVirtualMoneyMaster.LoadAll(conn, "virtual_money_category = " + (int)VirtualMoneyCategory.money)
					.Select(m => m.managed_virtual_money_m_id).FirstOrDefault();
			} finally {
				conn.Close();
			}
			Bytes = File.ReadAllBytes(FilePath);
			using (var sha1 = SHA1.Create())
				Hash = string.Concat(sha1.ComputeHash(Bytes).Select(b => b.ToString("x2")));
		}

		// One statement per run of lines ending in ';'; "--" lines are comments.
		static IEnumerable<string> Statements(IEnumerable<string> lines)
		{
			var sb = new StringBuilder();
			foreach (string line in lines) {
				string t = line.Trim();
				if (t.Length == 0 || t.StartsWith("--")) continue;
				sb.AppendLine(line);
				if (t.EndsWith(";")) { yield return sb.ToString(); sb.Clear(); }
			}
		}

		// The id that LoadDB puts in the download URL: SHA-1 of the version's four bytes.
		public string VersionId {
			get {
				using (var sha1 = SHA1.Create())
					return string.Concat(sha1.ComputeHash(BitConverter.GetBytes(Version)).Select(b => b.ToString("x2")));
			}
		}

		public IEnumerable<AssetBundleListMaster> BundlesOf(AssetBundlePlatformType platform)
		{
			return Bundles.Where(b => b.platform == platform);
		}

		// A bundle's bytes: its name, then zeros up to the size the list gives. The engine stand-in
		// opens any bundle file that exists; what is loaded from it is a placeholder.
		public static byte[] BundleBytes(AssetBundleListMaster bundle)
		{
			byte[] name = Encoding.UTF8.GetBytes(bundle.filename);
			byte[] body = new byte[Math.Max(bundle.filesize, name.Length)];
			Array.Copy(name, body, name.Length);
			return body;
		}
	}
}
