/*
 * Drives a battle UI button that, on each click, moves the camera to the next building owned by
 * the player's group. Awake hooks MoveOwnBuilding to the button's click event. Each click rebuilds
 * the building list, so the index field is the only state kept between clicks. The camera is moved
 * by sending the building's display object a tap through BattleCamera.
 */
using BattleModel;
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleUIMoveToBuildingButton : MonoBehaviour
{
    /// <summary>
    /// Position in the player-building list for the next click; it wraps to 0 once it reaches the
    /// list's count.
    /// </summary>
    int index = 0;

    void Awake()
    {
        UIButtonEvent comp = GetComponent<UIButtonEvent>();
        EventDelegate.Add(comp.onClick, MoveOwnBuilding);
    }

    void OnPress(bool isPress)
    {
        if (isPress)
        {
            // Switches NGUI input on for the battle camera whenever the button is pressed down.
            Battle.BattleCamera.EnableNgui(true);
        }
    }

    private void MoveOwnBuilding()
    {
        List<BattleBasicModel> buildingList = CreateOwnBuildingList();
        // The list is rebuilt on every click and can shrink. With 3 buildings and index 3, index
        // resets to 0, the camera goes to the first building, and index becomes 1.
        if (index >= buildingList.Count)
        {
            index = 0;
        }
        if (Battle.UI.BuildRingMenu.Menu)
        {
            Battle.UI.BuildRingMenu.Menu.Close();
        }
        MoveCamera(buildingList[index]);
        index++;
        Battle.UI.BattleUIAllChangelAI.Hide();
    }

    private List<BattleBasicModel> CreateOwnBuildingList()
    {
        List<BattleBasicModel> buildingList = new List<BattleBasicModel>();

        List<BattleBuildingModel> buildingModelList = BattleModel.BattleBuildingModel.BuildingModels;
        for (int i = 0, count = buildingModelList.Count; i < count; i++)
        {
            BattleBuildingModel model = buildingModelList[i];
            if (model.IsPlayerGroup())
            {
                buildingList.Add(model);
            }
        }
        return buildingList;
    }

    private void MoveCamera(BattleBasicModel buildingModel)
    {
        Battle.DisplayObject displayObject = Battle.DisplayObject.GetDisplayObject(buildingModel);
        Battle.BattleCamera battleCamera = Camera.main.GetComponent<Battle.BattleCamera>();
        // Moves the view by sending the building's display object a tap, as if the player had
        // tapped it.
        battleCamera.SendTapMessageToDisplayObject(displayObject);
    }
}
