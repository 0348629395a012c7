/*
 * Loads a battle map prefab through ResourceManager, spawns it under this object, positions it
 * from the battle condition's map size, puts it on the field layer, and then calls the caller's
 * callback. Starting a new load or disabling the component destroys the current map.
 */
using UnityEngine;

using System;
using Daughters;


public class BattleMapLoader : MonoBehaviour
{
    GameObject mapObject;
    /// <summary>
    /// Stored by LoadStart and called at the end of LoadMapCallBack; a later LoadStart replaces it.
    /// </summary>
    Action    onLoaded;


    public BattleMapLoader()
    {
    }


    public void LoadStart(Action onLoaded)
    {
        int mapNo = DataModel.BattleCondition.SelectedMap.map_data;
        LoadStart(mapNo, onLoaded);
    }


    public void LoadStart(int mapNo, Action onLoaded)
    {
        this.onLoaded = onLoaded;

        // Numbers of zero or below fall back to map 1, so a map_data of 0 loads map 1.
        if (mapNo <= 0)
        {
            mapNo = 1;
        }

        if (mapObject != null)
        {
            Destroy(mapObject);
            mapObject = null;
        }
        ResourceManager.AddLoadRequest(DMUtility.GetBattleMapFilePath(mapNo), PriorityEnum.Asynchronous, LifeTimeEnum.Immediate, LoadMapCallBack);
    }


    public void UnspawnMap()
    {
        if (mapObject == null)
        {
            return;
        }
        Destroy(mapObject);
        mapObject = null;
    }


    void OnDisable()
    {
        UnspawnMap();
    }


    void LoadMapCallBack(Type type, string key)
    {
        mapObject = ResourceManager.Spawn(key, transform, CategoryEnum.Battle, true);

        float halfMapWidth  = DataModel.BattleCondition.MapWidth  * 0.5f;
        float halfMapHeight = DataModel.BattleCondition.MapHeight * 0.5f;

        // Offset by half the map size: a 20 by 10 map is placed at (10, -0.2, 5).
        mapObject.transform.localPosition = new Vector3(halfMapWidth, -0.2f, halfMapHeight);

        Utility.SetLayerRecursively(mapObject, LayerConst.Field);

        if (onLoaded != null)
        {
            onLoaded();
        }
    }


}
