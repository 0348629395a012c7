/*
 * Loads NGUI atlas prefabs through ResourceManager as GameObjects and later takes the UIAtlas
 * component from a loaded prefab. Load skips any path that ResourceManager.ReserveIfContains
 * already reports. It requests the rest asynchronously with an OnLevelChange lifetime and runs the
 * callback once all of them are available. Get belongs after that callback, since it returns null
 * for a path ResourceManager does not yet hold.
 */
using System;
using System.Collections.Generic;
using Daughters;
using UnityEngine;

/// <summary>
/// Atlasを汎用的にロード/取得するクラス
/// </summary>
public static class LoadAtlasHelper
{
    /// <summary>
    /// Atlasをロード
    /// </summary>
    /// <param name="path">パス</param>
    /// <param name="callback">終了したら呼ばれるコールバック</param>
    public static void Load(string path, Action callback)
    {
        // A path that is already held runs the callback synchronously, before Load returns.
        if (ResourceManager.ReserveIfContains(path))
            callback();
        else
            ResourceManager.AddLoadRequest<GameObject>(path, PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange, (type, name) => callback());
    }

    public static void Load(List<string> paths, Action callback)
    {
        List<string> loadPaths = new List<string>();

        foreach (var p in paths)
        {
            if (ResourceManager.ReserveIfContains(p))
                continue;

            loadPaths.Add(p);
        }

        if (loadPaths.Count != 0)
        {
            // Counts completions so the callback fires once: with three paths of which one is
            // already held, loadPaths has two entries and the callback runs on the second
            // completion.
            int done = 0;
            ResourceManager.AddLoadRequest<GameObject>(loadPaths, PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange, (type, name) =>
            {
                done++;
                if (loadPaths.Count == done)
                    callback();
            });
        }
        else
        {
            callback();
        }
    }

    /// <summary>
    /// ロード済みのAtlasを取得
    /// </summary>
    /// <param name="path">パス</param>
    /// <param name="category">カテゴリ</param>
    public static UIAtlas Get(string path, CategoryEnum category)
    {
        if (!ResourceManager.ReserveIfContains(path))
        {
            return null;
        }

        GameObject go = ResourceManager.Get<GameObject>(path, category);

        if (go == null)
        {
            return null;
        }

        UIAtlas atlas = go.GetComponent<UIAtlas>();

        return atlas;
    }
}
