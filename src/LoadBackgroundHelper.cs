/*
 * Loads and fetches civilization background textures from the ui-background bundle. Each public
 * overload accepts a graphic name, a civilization id or a civilization, and turns the last two
 * into a graphic name through DMUtility. It then builds the bundle path and hands the work to
 * LoadTextureHelper, so Load and Get for the same input resolve the same path.
 */
using UnityEngine;
using DataModel;
using Daughters;

public static class LoadBackgroundHelper
{
	public static void Load(string graphic, System.Action callback)
	{
		string path = GetBundlePath(graphic);
		LoadTextureHelper.Load(path, callback);
	}

	public static void Load(int civilizationId, System.Action callback)
	{
		string path = GetBundlePath(civilizationId);
		LoadTextureHelper.Load(path, callback);
	}

	public static void Load(ICivilization civilization, System.Action callback)
	{
		string path = GetBundlePath(civilization);
		LoadTextureHelper.Load(path, callback);
	}

	public static Texture2D Get(string graphic, CategoryEnum category)
	{
		string path = GetBundlePath(graphic);
		return LoadTextureHelper.Get(path, category);
	}

	public static Texture2D Get(int civilizationId, CategoryEnum category)
	{
		string path = GetBundlePath(civilizationId);
		return LoadTextureHelper.Get(path, category);
	}

	public static Texture2D Get(ICivilization civilization, CategoryEnum category)
	{
		string path = GetBundlePath(civilization);
		return LoadTextureHelper.Get(path, category);
	}

	private static string GetBundlePath(int civilizationId)
	{
		string graphicName = DMUtility.CivilizationIdToBackgroundName(civilizationId);
		return GetBundlePath(graphicName);
	}

	private static string GetBundlePath(ICivilization civilization)
	{
		string graphicName = DMUtility.CivilizationToBackgroundName(civilization);
		return GetBundlePath(graphicName);
	}

	private static string GetBundlePath(string graphic)
	{
		// The graphic name becomes the asset name inside this fixed bundle file.
		string file = DMUtility.AssetBundlePathOf("ui-background.unity3d", graphic);
		return file;
	}
}
