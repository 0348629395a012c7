/*
 * Texture2D loader in the same pattern as the atlas loader. Paths that
 * ResourceManager.ReserveIfContains already reports are skipped, and the rest are requested
 * asynchronously with an OnLevelChange lifetime. Get reads a texture back from ResourceManager by
 * path and category.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Daughters;

public static class LoadTextureHelper
{

    public static void Load(string path, Action callback)
    {
        if (ResourceManager.ReserveIfContains(path))
            callback();
        else
            ResourceManager.AddLoadRequest<Texture2D>(path, PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange, (type, name) => callback());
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

        ResourceManager.AddLoadRequest<Texture2D>(loadPaths, PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange, (type, name) => callback());
    }

    public static Texture2D Get(string path, CategoryEnum category)
    {
        if (!ResourceManager.ReserveIfContains(path))
        {
            // Get expects Load to have run first; a path that is not held logs this error and
            // returns null.
            Debug.LogError("ResourceManagerにありません ResourceManager.AddLoadRequest()を事前に呼ぶ必要があります");
            return null;
        }
        return ResourceManager.Get<Texture2D>(path, category);
    }
}
