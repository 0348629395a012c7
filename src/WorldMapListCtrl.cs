/*
 * Adds the behaviour of the campaign list panel on top of WorldMapListView: opening and closing
 * it, reacting to cell taps and drags, and steering the world map and its pins to the selected
 * category or scenario. A first tap on a cell makes it the selection and recentres the map. A tap
 * on the already selected cell drills into a category or opens a scenario's detail screen; a
 * dialog appears instead while the async battle tutorial runs. Dragging changes the selection as
 * cells cross the centre, and the map follows after a short delay. Setup must run first, since
 * most methods use the controllers it stores.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using DataModel;

public class WorldMapListCtrl : WorldMapListView
{
    [SerializeField] GameObject arrowBtn = null;

    /// <summary>
    /// Holds the pending delayed map move from a drag, so that a newer selection can cancel it.
    /// </summary>
    Coroutine waitAndMoveCoroutine = null;

    public WorldMapListCtrl() {}

    WorldMapScreen screen { get; set; }
    WorldMapCtrl mapCtrl { get; set; }
    WorldMapPinCtrl pinCtrl { get; set; }

    /// <summary>
    /// Horizontal map offset for category moves, equal to half the list background's width scaled
    /// to the maximum view height. Example: a background of 400 by 1200 and a view of 1600 by 900
    /// give 400/1200/1600*900 = 0.1875, then 1600*0.1875 = 300, and the result is 150.
    /// </summary>
    float maxMoveDiffX
    {
        get
        {
            var xRateForY = backgroundSize.x / backgroundSize.y / mapCtrl.MaxViewSize.x * mapCtrl.MaxViewSize.y;
            var returnedX = mapCtrl.MaxViewSize.x * xRateForY;
            return returnedX / 2;
        }
    }
    /// <summary>
    /// Same calculation with MinViewSize, used for scenario moves.
    /// </summary>
    float minMoveDiffX
    {
        get
        {
            var xRateForY = backgroundSize.x / backgroundSize.y / mapCtrl.MinViewSize.x * mapCtrl.MinViewSize.y;
            var returnedX = mapCtrl.MinViewSize.x * xRateForY;
            return returnedX / 2;
        }
    }

    public void Setup(WorldMapScreen screen, WorldMapCtrl mapCtrl, WorldMapPinCtrl pinCtrl)
    {
        this.screen = screen;
        this.mapCtrl = mapCtrl;
        this.pinCtrl = pinCtrl;
        arrowBtn.SetActive(true);
        // The references must be stored before SetUpView, because it ends by calling Close, which
        // uses screen.
        SetUpView();
    }

    public override void Open()
    {
        Slide(true);
        screen.ChangeAsyncBattleButtons(WorldMapScreen.FadeStatus.FadeOut);

        // In category view the map is framed on the category at the larger zoom. In scenario view
        // a scenario already chosen on the map takes priority over the list's selection.
        if (isCategory)
        {
            var category = Model.Instance.D.CampaignService.CampaignCategories[currentSelectedIndex];
            mapCtrl.Move(category, maxMoveDiffX, true);
            pinCtrl.SelectPin(category, false);
        }
        else
        {
            ICampaignScenario scenario = null;
            if (pinCtrl.CurrentScenario == null)
                scenario = currItems[currentSelectedIndex].Data as ICampaignScenario;
            else
                scenario = pinCtrl.CurrentScenario;
            SetCurrentCell(scenario);
            mapCtrl.Move(scenario, minMoveDiffX);
            pinCtrl.SetCurrentPin(scenario);
        }
    }

    public override void Close()
    {
        Slide(false);
        screen.ChangeAsyncBattleButtons(WorldMapScreen.FadeStatus.FadeIn);

        // Leaving scenario view open with a selected pin would leave the pin highlighted while the
        // list hides, so it is cleared.
        if (!isCategory && pinCtrl.CurrentScenario != null)
        {
            pinCtrl.ResetCurrentPin();
        }
    }

    public void Remove()
    {
        arrowBtn.SetActive(false);
        backBtn.SetActive(false);
        Dispose();
    }

    public void SetCurrentCell(ICampaignCategory category)
    {
        // CategoryView rebuilds at once when hidden. When shown, it rebuilds only after the
        // slide-out.
        if (!isCategory)
            CategoryView(null);

        // Moves the highlight from the old selection to the cell mapped from the ID. idAndIndexMap
        // holds category IDs or scenario IDs depending on the current view.
        currItems[currentSelectedIndex].Controller.SetSelected(false);
        currentSelectedIndex = idAndIndexMap[category.CampaignCategoryID];
        currItems[currentSelectedIndex].Controller.SetSelected(true);
        // DragEnd starts the easing that brings the newly selected cell back to the centre.
        DragEnd();
    }

    public void SetCurrentCell(ICampaignScenario scenario)
    {
        if (isCategory)
            ScenarioView(scenario.Category);

        currItems[currentSelectedIndex].Controller.SetSelected(false);
        currentSelectedIndex = idAndIndexMap[scenario.CampaignScenarioID];
        currItems[currentSelectedIndex].Controller.SetSelected(true);
        DragEnd();
    }

    public override void DragCell(float moveY)
    {
        // Ignored while the list is empty or being rebuilt, because cells are then being unspawned
        // and respawned.
        if (currItems == null || currItems.Count == 0 || isUpdatingcurrItems)
            return;

        isDragging = true;
        foreach (var item in currItems)
        {
            var localPosition = item.Target.localPosition;
            localPosition.y += moveY;
            localPosition.x = CalcPosX(localPosition.y);
            item.Target.localPosition = localPosition;

            // This fires only for a cell that is not already selected and whose new position lies
            // inside selectDecision, the thin box at the origin.
            if (!item.Controller.IsSelecting && item.Controller.IsSelecting != selectDecision.Contains(localPosition))
            {
                currItems[currentSelectedIndex].Controller.SetSelected(false);
                item.Controller.SetSelected(true);
                currentSelectedIndex = item.Index;
                // Restarting the coroutine means a fast drag across several cells moves the map
                // only for the last one, 0.1 s after it was reached.
                if (waitAndMoveCoroutine != null)
                {
                    StopCoroutine(waitAndMoveCoroutine);
                    waitAndMoveCoroutine = null;
                }
                waitAndMoveCoroutine = StartCoroutine(SelectCell(item));
            }
        }
    }

    public override void DragEnd()
    {
        if (isUpdatingcurrItems)
            return;

        isDragging = false;
        // The negated Y of the selected cell is the distance UpdatePosition must cover; a nonzero
        // dragPosY makes Update start easing.
        dragPosY = -currItems[currentSelectedIndex].Target.localPosition.y;
        dragAnimTime = 0;
    }

    public override void SelectCell(ICampaignCategory category)
    {
        // Locked categories stay in category view.
        if (!category.IsUnlocked)
        {
            return;
        }
        ScenarioView(category);
    }

    public override void SelectCell(ICampaignScenario scenario)
    {
        // During the async battle tutorial the detail screen is replaced by an informational
        // dialog.
        if (Model.Instance.D.BattleService.IsAsyncBattleTutorial)
        {
            UICommonDialog.Show(
                DMUtility.GetDicMappedString("CAMPAIGN_ERROR_DIALOG_ASYNC_BATTLE_DES"),
                UICommonDialog.ButtonStyle.Positive,
                DMUtility.GetDicMappedString("CAMPAIGN_ERROR_DIALOG_ASYNC_BATTLE_OK"),
                _ => { });
        }
        else
        {
            WorldMapScenarioDetailScreen.Show(scenario);
        }
    }

    public void OnOpenButtonClick()
    {
        if (IsShow)
            Close();
        else
            Open();
    }

    public override void OnCellClick(ICampaignCategory category)
    {
        // A second tap on the selected category drills into it. Afterwards the map framing depends
        // on the tutorial state and the lock state.
        if (currItems[idAndIndexMap[category.CampaignCategoryID]].Controller.IsSelecting)
        {
            SelectCell(category);
            if (Model.Instance.D.BattleService.IsAsyncBattleTutorial)
            {
                SoundManager.Instance.PlaySE("Play_UI_ALERT");
                mapCtrl.Move(category, maxMoveDiffX, true);
                pinCtrl.SelectPin(category, false);
            }
            else
            {
                if (category.IsUnlocked)
                {
                    SoundManager.Instance.PlaySE("Play_UI_DECIDE");
                    // An unlocked category is framed on its newest scenario at the smaller zoom,
                    // and SelectPin receives true.
                    var scenario = Model.Instance.D.CampaignService.GetNewestScenario(category);
                    mapCtrl.Move(scenario, minMoveDiffX);
                    pinCtrl.SelectPin(category, true);
                }
                else
                {
                    SoundManager.Instance.PlaySE("Play_UI_ALERT");
                    mapCtrl.Move(category, maxMoveDiffX, true);
                    pinCtrl.SelectPin(category, false);
                }
            }
        }
        else
        {
            // A first tap only moves the selection here and frames the category.
            SoundManager.Instance.PlaySE("Play_UI_DECIDE");
            SetCurrentCell(category);
            mapCtrl.Move(category, maxMoveDiffX, true);
            pinCtrl.SetCurrentPin(category);
        }
    }

    public override void OnCellClick(ICampaignScenario scenario)
    {
        SoundManager.Instance.PlaySE("Play_UI_DECIDE");
        var listItem = currItems[idAndIndexMap[scenario.CampaignScenarioID]].Controller;
        // A first tap selects the scenario. A second tap opens its detail screen unless the
        // tutorial is running or the cell is locked, and the pin is selected in every second-tap
        // case.
        if (!listItem.IsSelecting)
        {
            SetCurrentCell(scenario);
            mapCtrl.Move(scenario, minMoveDiffX);
            pinCtrl.SetCurrentPin(scenario);
        }
        else
        {
            if (Model.Instance.D.BattleService.IsAsyncBattleTutorial)
            {
                UICommonDialog.Show(
                    DMUtility.GetDicMappedString("CAMPAIGN_ERROR_DIALOG_ASYNC_BATTLE_DES"),
                    UICommonDialog.ButtonStyle.Positive,
                    DMUtility.GetDicMappedString("CAMPAIGN_ERROR_DIALOG_ASYNC_BATTLE_OK"),
                    _ => { });
            }
            else if (!listItem.IsLock)
            {
                // The scenario is recorded with the campaign service before its detail screen
                // opens.
                Model.Instance.D.CampaignService.SetFocusClearedCampaignScenario(scenario);
                WorldMapScenarioDetailScreen.Show(scenario);
            }
            pinCtrl.SelectPin(scenario);
        }
    }

    public void OnWideButtonClick()
    {
        var isShow = IsShow;
        // This assumes the current item is a scenario, so the button acts from scenario view, and
        // its category becomes the target.
        var cell = currItems[currentSelectedIndex].Data as ICampaignScenario;
        var category = cell.Category;
        CategoryView(null);
        // While the list is shown the category is offset to sit beside it. Otherwise it is
        // centred.
        if (isShow)
        {
            mapCtrl.Move(category, maxMoveDiffX, true);
        }
        else
        {
            mapCtrl.Move(category, 0, true);
        }
        pinCtrl.SelectPin(category, false);
    }

    public bool OnBackKey()
    {
        if (IsShow)
        {
            // Returning true tells the caller the back key was consumed by closing the list.
            OnOpenButtonClick();
            return true;
        }
        return false;
    }

    IEnumerator SelectCell(ListItemData item)
    {
        // The 0.1 s pause gives DragCell time to cancel this move if the selection changes again.
        yield return new WaitForSeconds(0.1f);
        if (item.IsCategory)
        {
            var cell = item.Data  as ICampaignCategory;
            mapCtrl.Move(cell, maxMoveDiffX, true);
            pinCtrl.SetCurrentPin(cell);
        }
        else
        {
            var cell = item.Data  as ICampaignScenario;
            mapCtrl.Move(cell, minMoveDiffX);
            pinCtrl.SetCurrentPin(cell);
        }
    }
}
