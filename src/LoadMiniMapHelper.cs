/*
 * Loads and fetches the two textures of the minimap: a fixed frame, and a per-map texture whose
 * path DMUtility derives from the map number. Load requests both in one batch through
 * LoadTextureHelper. Each getter checks ResourceManager.ReserveIfContains first, so a texture that
 * is not held quietly yields null instead of reaching LoadTextureHelper.Get, which logs an error
 * in that case.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Daughters;

/// <summary>
/// ミニマップのテクスチャをロード/取得するクラス
/// </summary>
public static class LoadMiniMapHelper
{
    private const string FramePath = "ui-minimap.unity3d|bg-frame-minimap";

    /// <summary>
    /// ミニマップとフレームのテクスチャをロード
    /// </summary>
    /// <param name="mapNo">マップ番号</param>
    /// <param name="callback">終了したら呼ばれるコールバック</param>
    public static void Load(int mapNo, Action callback)
    {
        string mapPath = DMUtility.GetMiniMapTexturePath(mapNo);
        string framePath = FramePath;
        LoadTextureHelper.Load(new List<string>() { framePath, mapPath }, callback);
    }

    /// <summary>
    /// ロード済みのミニマップのテクスチャを取得
    /// </summary>
    public static Texture2D Get(int mapNo, CategoryEnum category)
    {
        string mapPath = DMUtility.GetMiniMapTexturePath(mapNo);
        if (!ResourceManager.ReserveIfContains(mapPath))
        {
            return null;
        }
        return LoadTextureHelper.Get(mapPath, category);
    }

    /// <summary>
    /// ロード済みのフレームのテクスチャを取得
    /// </summary>
    public static Texture2D GetFrame(CategoryEnum category)
    {
        if (!ResourceManager.ReserveIfContains(FramePath))
        {
            return null;
        }
        return LoadTextureHelper.Get(FramePath, category);
    }
}
