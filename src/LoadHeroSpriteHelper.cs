/*
 * Loads and fetches hero sprite textures through LoadTextureHelper, with the bundle chosen per
 * graphic by DMUtility and the graphic naming the asset inside it.
 */
using UnityEngine;
using Daughters;

public static class LoadHeroSpriteHelper
{
	public static void Load(string graphic, System.Action callback)
	{
		string path = GetBundlePath(graphic);
		LoadTextureHelper.Load(path, callback);
	}

	public static Texture2D Get(string graphic, CategoryEnum category)
	{
		string path = GetBundlePath(graphic);
		return LoadTextureHelper.Get(path, category);
	}

	private static string GetBundlePath(string graphic)
	{
		string bundle = DMUtility.HeroSpriteToAssetBundle(graphic);
		string file = DMUtility.AssetBundlePathOf(bundle, graphic);
		return file;
	}
}
