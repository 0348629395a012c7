/*
 * Records one asset bundle archive by file name, size and version, and converts it to and from a
 * dictionary keyed by the field names.
 */
#pragma warning disable 0219
using System;
using System.Collections.Generic;
namespace Sisters
{
	[Serializable]
	public class AssetBundleInfo : IDLiteBase {
		
		//assetBundle CRI アーカイブ ファイル名
		//型: string
		public string file_name;
	
		//assetBundle CRI アーカイブ ファイルサイズ
		//型: int
		public int file_size;
	
		//assetBundleCRI アーカイブ バージョン
		//型: int
		public int version;
	
		public AssetBundleInfo(string file_name, int file_size, int version) {
			this.file_name = file_name;
			this.file_size = file_size;
			this.version = version;
		}
		
		/// <summary>
		/// Only file_name is parsed as a string; size and version go through ParseInt, and
		/// Serialize writes all three back under the same keys.
		/// </summary>
		public AssetBundleInfo(Dictionary<string, System.Object> dict) {
			this.file_name = ParseString(GetItem(dict, "file_name"));
			this.file_size = ParseInt(GetItem(dict, "file_size"));
			this.version = ParseInt(GetItem(dict, "version"));
		}
		
		public override string ToString() {
			return "AssetBundleInfo(file_name=" + this.file_name + ", file_size=" + this.file_size + ", version=" + this.version + ")";
		}
		
		public override Dictionary<string, System.Object> Serialize() {
			return new Dictionary<string, System.Object> {
				{ "file_name", this.file_name },
				{ "file_size", this.file_size },
				{ "version", this.version },
			};
		}
	}
}
