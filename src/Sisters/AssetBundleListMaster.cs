/*
 * Loads the asset bundle list from asset_bundle_list_m, one immutable object per row with
 * platform, filename, filesize, hash and an upload history id. LoadAll can narrow the rows with
 * caller WHERE text and yields them as the reader advances. The class only holds these values and
 * compares nothing.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class AssetBundleListMaster
	{
		private const string SELECT_STMT =
            "SELECT platform, filename, filesize, hash, asset_bundle_upload_history_id" +
			" FROM asset_bundle_list_m";

		/// <summary>
		/// Cast unchecked from an int column into AssetBundlePlatformType.
		/// </summary>
		public readonly AssetBundlePlatformType platform;
		public readonly string filename;
		/// <summary>
		/// Read as an int with GetInt32, so sizes must fit in 32 bits.
		/// </summary>
		public readonly int filesize;
		/// <summary>
		/// Kept as the string stored in the table; no hashing or comparison happens here.
		/// </summary>
		public readonly string hash;
		public readonly int asset_bundle_upload_history_id;

		public AssetBundleListMaster(AssetBundlePlatformType platform, string filename, int filesize, string hash, int asset_bundle_upload_history_id)
		{
			this.platform = platform;
			this.filename = filename;
			this.filesize = filesize;
			this.hash = hash;
			this.asset_bundle_upload_history_id = asset_bundle_upload_history_id;
		}

		public static IEnumerable<AssetBundleListMaster> LoadAll(SqliteConnection conn, string whereClause="")
        {
			string query;
			if(whereClause != string.Empty)
				query = "SELECT platform, filename, filesize, hash, asset_bundle_upload_history_id" +
					" FROM asset_bundle_list_m" + " WHERE " + whereClause;
			else
				query = SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					yield return new AssetBundleListMaster(
						platform: (AssetBundlePlatformType)reader.GetInt32(0),
						filename: reader.GetString(1),
						filesize: reader.GetInt32(2),
						hash: reader.GetString(3),
						asset_bundle_upload_history_id: reader.GetInt32(4)
                        );
				}
			}
		}

		public override string ToString()
		{
			return "AssetBundleListMaster(platform=" +
				platform +
				 ", " + "filename=" +
				filename +
				 ", " + "filesize=" +
				filesize +
				 ", " + "hash=" +
				hash +
				 ", " + "asset_bundle_upload_history_id=" +
				asset_bundle_upload_history_id +
				")";
		}
	}
}
