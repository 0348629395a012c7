/*
 * Plays the sequence shown when a new campaign category opens on the world map, then runs a
 * callback. If the campaign service says no effect is needed, the callback runs at once. Otherwise
 * a tween chain waits, closes the previous category's pins, moves the map to the newest category,
 * plays its open effect and selects its pin. Each action fires when its tween begins, and the
 * tween durations space the actions apart.
 */
using UnityEngine;
using DataModel;

public class WorldMapOpenCategoryEffector
{
    private WorldMapCtrl mapCtrl;
    private WorldMapListCtrl listCtrl;
    private WorldMapPinCtrl pinCtrl;

    public WorldMapOpenCategoryEffector(WorldMapCtrl mapCtrl, WorldMapListCtrl listCtrl, WorldMapPinCtrl pinCtrl)
    {
        this.mapCtrl = mapCtrl;
        this.listCtrl = listCtrl;
        this.pinCtrl = pinCtrl;
    }

    public void Start(System.Action callback)
    {
        // 演出が必要かどうか
        if (!Model.Instance.D.CampaignService.IsShowOpenEffectCampaignCategory())
        {
            callback();
            return;
        }

        ICampaignCategory category = Model.Instance.D.CampaignService.GetNewestCategory();
        ICampaignCategory prevCategory = Model.Instance.D.CampaignService.GetBeforeCategoryFromNewest(1);

        // Steps run one after another, and the callback fires only from the last tween's
        // onComplete, about 6.7 seconds after play (1.5 + 1 + 1.2 + 1.5 + 1.5).
        var tween = new GoTweenChain();

        // 最後に進んだシナリオでのシーンを見せるための間
        tween.appendDelay(1.5f);

        // ピン閉じ
        tween.append(new GoTween(this, 1f, new GoTweenConfig().onBegin(tw =>
        {
            pinCtrl.CloseOnCategoryOpenEffect(prevCategory);
        })));

        // 変更先ワールドマップへの移動
        tween.append(new GoTween(this, 1.2f, new GoTweenConfig().onBegin(tw =>
        {
            pinCtrl.ResetCurrentPin();
            mapCtrl.Move(category);
        })));

        // ワールドマップ開放演出
        tween.append(new GoTween(this, 1.5f, new GoTweenConfig().onBegin(tw =>
        {
            mapCtrl.CategoryOpenEffect(category);
        })));

        // 開放された章へのリストオープンとピン演出
        tween.append(new GoTween(this, 1.5f, new GoTweenConfig().onBegin(tw =>
        {
            pinCtrl.SelectPin(category, false);
        })
        .onComplete(tw =>
        {
            callback();
        })));

        tween.play();
    }
}
