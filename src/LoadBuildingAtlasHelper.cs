/*
 * Works out the building atlas path, either the shared common bundle or the bundle tied to a
 * civilization ID, and hands it to LoadAtlasHelper for loading or lookup. When isCommon is false,
 * the bool overloads read the player's current civilization from the model at call time. So
 * Load(false) and Get(false) reach the same atlas only while that civilization stays unchanged
 * between the two calls. The int overloads build the path the same way in Load and in Get, which
 * is what lets Get find what Load requested.
 */
using System;
using Daughters;
using UnityEngine;

/// <summary>
/// Atlasを汎用的にロード/取得するクラス
/// </summary>
public static class LoadBuildingAtlasHelper
{

    /// <summary>
    /// Atlasをロード
    /// </summary>
    /// <param name="isCommon">文明IDは共通か</param>
    /// <param name="callback">終了したら呼ばれるコールバック</param>
    public static void Load(bool isCommon, Action callback)
    {
        string path = string.Empty;
        if (isCommon)
        {
            path = Utility.ConvAssetBundleName("ui-civilization-common", "buildings-common");
            LoadAtlasHelper.Load(path, callback);
        }
        else
        {
            int civilizationId = Model.Instance.D.City.PlayerCivilization.CurrentCivilization.CivilizationID;
            Load(civilizationId, callback);
        }
        
    }
    public static void Load(int civilizationId, Action callback)
    {
        // DMUtility derives the bundle name, the atlas name and the path from the ID. Get(int)
        // repeats the same three steps, so a change here must be mirrored there.
        string assetBundleName = DMUtility.GetBuildingAssetBundleName(civilizationId);
        string atlasName = DMUtility.GetBuildingAtlasName(civilizationId);
        string path = DMUtility.AssetBundlePathOf(assetBundleName, atlasName);
        LoadAtlasHelper.Load(path, callback);
    }

    /// <summary>
    /// ロード済みのAtlasを取得
    /// </summary>
    /// <param name="isCommon">文明IDは共通か</param>
    /// <param name="category">カテゴリ</param>
    public static UIAtlas Get(bool isCommon, CategoryEnum category)
    {
        string path = string.Empty;
        if (isCommon)
        {
            path = Utility.ConvAssetBundleName("ui-civilization-common", "buildings-common");
            return LoadAtlasHelper.Get(path, category);
        }
        else
        {
            int civilizationId = Model.Instance.D.City.PlayerCivilization.CurrentCivilization.CivilizationID;
            return Get(civilizationId, category);
        }
    }

    public static UIAtlas Get(int civilizationId, CategoryEnum category)
    {

        string assetBundleName = DMUtility.GetBuildingAssetBundleName(civilizationId);
        string atlasName = DMUtility.GetBuildingAtlasName(civilizationId);
        string path = DMUtility.AssetBundlePathOf(assetBundleName, atlasName);
        return LoadAtlasHelper.Get(path, category);
    }
}
