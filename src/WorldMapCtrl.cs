/*
 * Drives the pannable, zoomable world map that sits under the campaign list. Setup picks the first
 * camera target from the campaign service, then starts the fog animation for the matching category
 * and keeps the list and pin controllers it is given. The target is one of four things: the
 * category before the newest when its open effect is due, the newest scenario, a cleared scenario,
 * or a stored position. The Move overloads turn a category, scenario or raw point into a target
 * and zoom level for the base map. Touch, swipe and pinch handlers close the list or clear the pin
 * selection.
 */
using System.Collections.Generic;

using UnityEngine;

using DataModel;

public class WorldMapCtrl : WorldMapMapCtrl
{
    /// <summary>
    /// Added to the pin's Y in both pin-based Move overloads, so the camera target sits 100 units
    /// above the pin rather than on it.
    /// </summary>
    const float PinYDiff = 100;

    public WorldMapCtrl() {}

    /// <summary>
    /// The point-based Move uses MaxScale for category views and MinScale for scenario views.
    /// </summary>
    public override float MaxScale        { get { return 1.8f; } }
    public override float MinScale        { get { return 1f; } }
    public override float CameraPosZ { get { return -200f; } }
    public override float InertiaAnimDuration { get { return 2f; } }

    WorldMapListCtrl scrollCtrl { get; set; }
    WorldMapPinCtrl pinCtrl { get; set; }

    public void Setup(WorldMapListCtrl listCtrl, WorldMapPinCtrl pinCtrl)
    {
        SetupMap();
        // The map's extent is one quad's size times the number of grid columns and rows.
        SetUp(MapQuadSize.x * mapColumnsMax, MapQuadSize.y * mapRowsMax, touchAbleColllider.center, 1.8f);
        ICampaignCategory category = null;
        ICampaignScenario scenario = null;
        // A pending open effect wins over the stored focus, and the map starts on the category
        // before the newest one.
        if (Model.Instance.D.CampaignService.IsShowOpenEffectCampaignCategory())
        {
            category = Model.Instance.D.CampaignService.GetBeforeCategoryFromNewest(1);
            Move(new Vector3(category.PinX, category.PinY), MinScale, true);
        }
        else
        {
            IFocusWorldMapInfo focusInfo = Model.Instance.D.CampaignService.FocusWorldMapPosition;

            switch (focusInfo.FocusType)
            {
            case FocusWorldMapType.NewestCampaign:
                category = Model.Instance.D.CampaignService.GetNewestCategory();
                scenario = Model.Instance.D.CampaignService.GetNewestScenario(category);
                Move(new Vector3(scenario.PinX, scenario.PinY), MinScale, true);
                break;
            case FocusWorldMapType.ClearedCampaign:
                scenario = Model.Instance.D.CampaignService.GetCampaignScenarioByScenarioId(focusInfo.CampaignScenarioId);
                category = scenario.Category;
                Move(new Vector3(scenario.PinX, scenario.PinY), MinScale, true);
                break;
            // Any other focus type jumps to the stored pin coordinates, while the fog still
            // follows the newest category.
            default:
                category = Model.Instance.D.CampaignService.GetNewestCategory();
                scenario = Model.Instance.D.CampaignService.GetNewestScenario(category);
                Move(new Vector3(focusInfo.PinX, focusInfo.PinY), MinScale, true);
                break;
            }
        }

        SetFogAnim(category);

        // These are set only after the initial moves, which use the Vector3 overload. The
        // pin-based Move overloads and the touch handlers read them, so those may run only after
        // Setup.
        scrollCtrl = listCtrl;
        this.pinCtrl = pinCtrl;
    }

    public override void Remove()
    {
        base.Remove();
        RemoveMap();
        scrollCtrl = null;
    }

    public void Move(ICampaignCategory category, float diffX = 0, bool isCategoryView = true)
    {
        Move(category.PinX + diffX, category.PinY + PinYDiff, isCategoryView);
        // The fog is reloaded only when the pin controller's current category differs by ID from
        // the target, so moves within one category keep the running fog animation.
        if (pinCtrl.CurrentCatgeory != null && pinCtrl.CurrentCatgeory.CampaignCategoryID == category.CampaignCategoryID)
        {
            return;
        }
        SetFogAnim(category);
    }

    public void Move(ICampaignScenario scenario, float diffX = 0)
    {
        Move(scenario.PinX + diffX, scenario.PinY + PinYDiff);
        if (pinCtrl.CurrentCatgeory != null && pinCtrl.CurrentCatgeory.CampaignCategoryID == scenario.Category.CampaignCategoryID)
        {
            return;
        }
        SetFogAnim(scenario.Category);
    }

    public void Move(float posX, float posY, bool isCategoryView = false, bool immediate = false, bool isEasing = false)
    {
        var scale = isCategoryView ? MaxScale : MinScale;
        // The camera's own z is kept, so only x and y change.
        var target = new Vector3(posX, posY, this.position.z);
        var isMoved = Move(target, scale, immediate, isEasing);
        // The move sound plays only for an animated move that the base class reports as actually
        // happening.
        if (isMoved && !immediate)
            SoundManager.Instance.PlaySE("Play_UI_MAP_MOVE");
    }

    public void CategoryOpenEffect(ICampaignCategory category)
    {
        Material targetMaterial = null;
        // Looks up the fog entry whose key is the category ID. If nothing matches, targetMaterial
        // stays null.
        foreach (var item in fogItems)
        {
            if (item.Key == category.CampaignCategoryID)
            {
                targetMaterial = item.Value.renderer.material;
                break;
            }
        }

        SoundManager.Instance.PlaySE("Play_UI_MAP_NEWMAP");

        // After the fog of the newly opened category fades out, all fog animations are reloaded.
        UIAnimationUtil.FadeOut(targetMaterial, 1, 0, GoEaseType.Linear, () =>
        {
            ReloadFogAnim();
        });
    }

    protected override void OnTouchUp(Gesture gesture)
    {
        base.OnTouchUp(gesture);
        if (pinCtrl.IsPressing)
            return;

        // A touch that began on the map closes the list if it is shown, and otherwise clears the
        // selected pin. Releases during a pin press are ignored above.
        if (isTouchStart)
        {
            if (scrollCtrl.IsShow)
                scrollCtrl.Close();
            else
                pinCtrl.ResetCurrentPin();
            return;
        }
    }

    protected override void OnSwipe(Gesture gesture)
    {
        base.OnSwipe(gesture);
        scrollCtrl.Close();
    }

    protected override void OnPinch(Gesture gesture)
    {
        base.OnPinch(gesture);
        // Pinches before the base setup is complete leave the list alone.
        if (!IsSetUp)
            return;

        scrollCtrl.Close();
    }
}
