/*
 * Loads the shader asset bundle into its own resource category and warms up all shaders before
 * calling back, so the callback runs only after shaders are ready.
 */
using UnityEngine;
using System;

public class ShaderLoader
{
    public static readonly string AssetName = "Shaders.unity3d";

    public static void Load(Action callback)
    {
        // Drops anything already cached in this category so a repeated Load starts from a fresh
        // bundle.
        ResourceManager.KillByCategory(Daughters.CategoryEnum.ShaderLoader);
        ResourceManager.CacheAssetBundle(new string[] { AssetName },
            Daughters.CategoryEnum.ShaderLoader,
            (System.Type type, string name) =>
            {
                var shaders = ResourceManager.Get<AssetBundle>(name, Daughters.CategoryEnum.ShaderLoader);
                var loadedShader = shaders.LoadAll();

                Shader.WarmupAllShaders();
                callback();
            }
        );
    }
}
