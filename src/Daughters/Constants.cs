namespace Daughters
{
	/// <summary>
	/// Path conventions of the resource manager.
	/// </summary>
	public static class Constants
	{
		/// <summary>
		/// Splits "bundle.unity3d|asset" into the bundle file and the asset in it.
		/// </summary>
		public const string separatorAssetBundle = "|";

		/// <summary>
		/// Key of a whole cached bundle: this prefix and the bundle file name. CacheAssetBundle
		/// reports and stores bundles under it.
		/// </summary>
		public const string prefixAssetBundle = "assetbundle://";
	}
}
