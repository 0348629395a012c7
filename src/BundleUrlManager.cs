/*
 * Holds the asset bundle list with each file's version and size and answers lookups and URL
 * building from it. SetFileList fills the list either from a given collection or from the
 * repository for this platform. Until SetFileList runs, HasFileList is false, GetFileList returns
 * null, and GetVersion and GetSize throw. The atlas code checks HasFileList before it loads
 * anything.
 */
using System.Collections.Generic;
using Sisters;

public static class BundleUrlManager
{
    private struct BundleInfo
    {
        public int version;
        public long size;
    }

    /// <summary>
    /// Null until SetFileList runs; keyed by file name.
    /// </summary>
    private static Dictionary<string, BundleInfo> fileDict;

    public static bool HasFileList
    {
        get
        {
            return fileDict != null;
        }
    }

    public static void SetFileList(ICollection<AssetBundleInfo> bundles = null)
    {
        // Each call replaces the whole list. Dictionary.Add throws on a repeated file name, which
        // leaves a partly filled list in place.
        fileDict = new Dictionary<string, BundleInfo>();

        // サーバーから受け取った一覧情報をセット
        if (bundles == null)
        {
            // With no argument the list comes from the repository, filtered by AbPlatformType,
            // with filesize mapped to size and the upload history id mapped to version.
            var fileNames = DataModelImplements.G.assetbundleMRepos.GetByPlatform(AbPlatformType);
            {
                foreach (var fileName in fileNames)
                {
                    var info = new BundleInfo();
                    info.size = fileName.filesize;
                    info.version = fileName.asset_bundle_upload_history_id;
                    fileDict.Add(fileName.filename, info);
                }
            }
        }
        else
        {
            foreach (var bundle in bundles)
            {
                var info = new BundleInfo();
                info.size = bundle.file_size;
                info.version = bundle.version;
                fileDict.Add(bundle.file_name, info);
            }
        }
    }

    /// <summary>
    /// ファイル名の一覧を返す
    /// 複数言語プロジェクトで使うため
    /// </summary>
    /// <returns>ファイル名の配列。ファイル一覧が未設定の状態だとnull</returns>
    public static ICollection<string> GetFileList()
    {
        if (fileDict != null)
        {
            ICollection<string> result = new List<string>();
            // Only names containing .unity3d, .bnk or .byte are returned. This is a substring
            // test, so names ending in .bytes also match.
            foreach (var name in fileDict.Keys)
            {                   
                // bundleデータだけを抽出する
                if (name.Contains(".unity3d") 
                    || name.Contains(".bnk")
                    || name.Contains(".byte"))
                {
                    result.Add(name);
                }
            }
            return result;
        }
        else
        {
            return null;
        }
    }

    public static string UrlPrefix
    {
        get
        {
            // Bundleはリソースとして使うのですが、同じサーバーからくるので ApiEndPoint に指定
            return ApiEndPoint.BundlePath + Platform + "/";
        }
    }

    /// <summary>
    /// Throws rather than returning null, both before the list is loaded and for unknown names.
    /// </summary>
    public static int? GetVersion(string fileName)
    {
        if (fileDict == null)
        {
            throw new System.Exception("file list has not loaded");
        }

        if (!fileDict.ContainsKey(fileName))
        {
            throw new System.Exception(string.Format("invalid asset file name {0}", fileName));
        }

        return fileDict[fileName].version;
    }

    public static long? GetSize(string fileName)
    {
        if (fileDict == null)
        {
            throw new System.Exception("file list has not loaded");
        }

        if (!fileDict.ContainsKey(fileName))
        {
            throw new System.Exception(string.Format("invalid asset file name {0}", fileName));
        }

        return fileDict[fileName].size;
    }

    public static string ResolveUrl(string bundleName)
    {
        // Uses the version from ResourceManager.VersionProviderFunc when one is set. Example: a
        // version of 12 for ui-ShopAtlas.unity3d gives UrlPrefix + "ui-ShopAtlas.unity3d?=12"; a
        // null version gives no query part.
        var ver = ResourceManager.VersionProviderFunc != null ? ResourceManager.VersionProviderFunc(bundleName) : null;
        return ver.HasValue ? UrlPrefix + bundleName + "?=" + ver : UrlPrefix + bundleName;
    }

    private static string Platform
    {
        get
        {
            // Windows players and editors share the OSX folder, and any platform not listed falls
            // to iOS. AbPlatformType maps the same way, so the URL folder and the repository list
            // agree.
            switch (UnityEngine.Application.platform)
            {
                case UnityEngine.RuntimePlatform.OSXEditor:
                case UnityEngine.RuntimePlatform.WindowsPlayer:
                case UnityEngine.RuntimePlatform.WindowsEditor:
                    return "OSX";
                case UnityEngine.RuntimePlatform.Android:
                    return "Android";
                case UnityEngine.RuntimePlatform.WP8Player:
                    return "WP8";
                default:
                    return "iOS";
            }
        }
    }

    public static AssetBundlePlatformType AbPlatformType
    {
        get
        {
            switch (UnityEngine.Application.platform)
            {
                case UnityEngine.RuntimePlatform.OSXEditor:
                case UnityEngine.RuntimePlatform.WindowsPlayer:
                case UnityEngine.RuntimePlatform.WindowsEditor:
                    return AssetBundlePlatformType.OSX;
                case UnityEngine.RuntimePlatform.Android:
                    return AssetBundlePlatformType.Android;
                case UnityEngine.RuntimePlatform.WP8Player:
                    return AssetBundlePlatformType.WP8;
                default:
                    return AssetBundlePlatformType.iOS;
            }
        }
    }
}
