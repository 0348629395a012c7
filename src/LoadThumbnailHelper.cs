/*
 * Loads hero thumbnail or portrait atlases in one batch and returns a single atlas by graphic
 * name.
 */
using System.Collections.Generic;
using UnityEngine;
using Daughters;

public static class LoadThumbnailHelper
{
	public static void Load(System.Action callback, bool isPortrait = false, bool ignoreMobHero = false)
	{
		string atlasType = isPortrait ? "portrait" : "thumb";
		
		// まずヒーロー画像のアトラスを追加する
		List<string> atlasNames = new List<string>(ignoreMobHero ? 3 : 4);
		// For thumbnails this adds ui-hero-thumb00 through ui-hero-thumb02, each as
		// "file.unity3d|atlas"; the atlas numbered 90 comes last unless ignoreMobHero is set.
		for (int i = 0; i < 3; ++i) {
			atlasNames.Add(string.Format(
				"ui-hero-{0}{1}.unity3d|ui-hero-{0}{1}",
				atlasType,
				string.Format("{0:D2}", i)
			));
		}
		
		// その後にモブ画像を付け加える
		if (!ignoreMobHero) {
			atlasNames.Add(string.Format(
				"ui-hero-{0}{1}.unity3d|ui-hero-{0}{1}",
				atlasType,
				"90"
			));
		}
		
		LoadAtlasHelper.Load(atlasNames, callback);
	}

	public static UIAtlas Get(string graphic, CategoryEnum category)
	{
		string path = DMUtility.HeroThumbnailToAssetBundle(graphic);
		path = Utility.ConvAssetBundleName(path, path, true);
		return LoadAtlasHelper.Get(path, category);
	}
}
