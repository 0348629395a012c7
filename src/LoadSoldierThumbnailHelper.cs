/*
 * Loads and returns the soldier unit thumbnail atlas "units" from the ui-units bundle.
 */
using UnityEngine;
using Daughters;

public static class LoadSoldierThumbnailHelper
{
	public static void Load(System.Action callback)
	{
		LoadAtlasHelper.Load("ui-units.unity3d|units", callback);
	}

	public static UIAtlas Get(CategoryEnum category)
	{
		return LoadAtlasHelper.Get("ui-units.unity3d|units", category);
	}
}
