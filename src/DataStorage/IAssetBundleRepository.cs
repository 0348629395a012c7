/*
 * Declares a lookup of asset bundle list rows for one platform type.
 */
using Sisters;
using System.Collections.Generic;

namespace DataStorage
{
	public interface IAssetBundleRepository
	{
		IEnumerable<AssetBundleListMaster> GetByPlatform(AssetBundlePlatformType type);
	}
}
