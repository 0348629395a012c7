/*
 * Loads or returns a battle map's object prefab by map number through ResourceManager.
 */
using UnityEngine;
using Daughters;

public static class LoadMapObjectHelper
{
	public static void Load(int mapNo, System.Action callback)
	{
		string path = DMUtility.GetBattleMapObjectBundlePath(mapNo);
		if (ResourceManager.ReserveIfContains(path)) {
			// For a path already held, the callback runs at once, before Load returns; otherwise
			// it runs when the asynchronous request completes.
			callback();
			return ;
		}
		
		ResourceManager.AddLoadRequest<GameObject>(
			path,
			PriorityEnum.Asynchronous, // 重要度は低くしておく
			LifeTimeEnum.OnLevelChange,
			(type, name) => { callback(); }
		);
	}

	public static GameObject Get(int mapNo, CategoryEnum category)
	{
		string path = DMUtility.GetBattleMapObjectBundlePath(mapNo);
		if (!ResourceManager.ReserveIfContains(path)) {
			return null;
		}
		return ResourceManager.Get<GameObject>(path, category);
	}
}
