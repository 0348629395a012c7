/*
 * Holds an integer version, a hash string, an is_review flag and a list of asset bundle entries,
 * converting them to and from the dictionary form.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sisters
{
	[Serializable]
	public class GetMasterVersionResponse : IDLiteBase
	{
		public Int32 version;
		public String hash;
		public bool is_review;
		public List<AssetBundleInfo> asset_bundles;
		
		public GetMasterVersionResponse(Int32 version, String hash, bool is_review, List<AssetBundleInfo> asset_bundles)
		{
			this.version = version;
			this.hash = hash;
			this.is_review = is_review;
			this.asset_bundles = asset_bundles;
		}
		
		public GetMasterVersionResponse(Dictionary<String, object> dict)
		{
			this.version = ParseInt(GetItem(dict, "version"));
			// hash goes through ParseString, not the ParseNullableString used for sns_id and
			// alliance_channel_id elsewhere. is_review goes through ParseBool.
			this.hash = ParseString(GetItem(dict, "hash"));
			this.is_review = ParseBool(GetItem(dict, "is_review"));
			// Each asset bundle element is cast to a dictionary and wrapped as an AssetBundleInfo;
			// any other element type fails the cast.
			this.asset_bundles = GetList<AssetBundleInfo>(dict, "asset_bundles", (o) => new AssetBundleInfo((Dictionary<String, object>)o));
		}
		
		public override string ToString()
		{
			return "GetMasterVersionResponse(version=" + version + ", hash=" + hash + ", is_review=" + is_review + ", asset_bundles=" + asset_bundles + ")";
		}
		
		public override Dictionary<String, object> Serialize()
		{
			// Values are written as plain int, string and bool so the Parse helpers in the
			// constructor can read them back.
			return new Dictionary<String, object>() {
				{ "version", version },
				{ "hash", hash },
				{ "is_review", is_review },
				{ "asset_bundles", SerializeList<AssetBundleInfo>(asset_bundles) }
			};
		}
	  }
}
