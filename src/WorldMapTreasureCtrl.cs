/*
 * Controls a treasure pin on the world map that shows a gem or resource icon with an amount and
 * can be collected. Setup spawns the open effect if one is assigned, hides the animation root and
 * fills the icon and amount. A press on the current map asks the battle service to receive the
 * treasure. When that call reports back, the indicator stops, resource labels refresh, the pin is
 * marked open, the effect plays, and the root pops open then closes, with a sound picked by
 * resource type. ReleaseAnimation finishes the running tween and disposes of the effect.
 */
using UnityEngine;

public class WorldMapTreasureCtrl : WorldMapOverlayPartBaseCtrl
{
    [SerializeField]
    private UIWidget animRoot;

    [SerializeField]
    private UISprite icon;

    [SerializeField]
    private UILabel amount;

    [SerializeField]
    private UISmartGrid grid;

    /// <summary>
    /// This is null if Data is not a treasure, and Setup and the click read it without a check.
    /// </summary>
    private DataModel.IWorldMapTreasure treasureData { get { return Data as DataModel.IWorldMapTreasure; } }

    /// <summary>
    /// Set back to false by Setup and to true only in the receive callback; once it is true, later
    /// presses are ignored.
    /// </summary>
    private bool isOpen;
    private GoTween currentTween;

    public EffectBase OpenEffect { get; set; }

    public override void Setup(DataModel.IWorldMapPin info, WorldMapPinCtrl pinCtrl, WorldMapCtrl mapCtrl, WorldMapListCtrl listCtrl, bool isFirstAnim = true)
    {
        base.Setup(info, pinCtrl, mapCtrl, listCtrl, isFirstAnim);

        isOpen = false;
        if (OpenEffect != null)
        {
            OpenEffect.Spawn(this.transform, Vector3.zero);
        }
        animRoot.alpha = 0;
        // Gems (money) use a fixed icon, and any other type asks DMUtility for its small resource
        // icon.
        if (treasureData.GameElementType == Sisters.GameElementType.money)
        {
            icon.spriteName = "icon-gem";
        }
        else
        {
            icon.spriteName = DMUtility.GetSmallResourceIconByGameElementType(treasureData.GameElementType);
        }
        amount.text = treasureData.Amount.ToString();
        grid.Reposition();
    }

    public void OnTreasureClick(bool isPress)
    {
        // Acts on press down only; the release call, with false, returns at once.
        if (!isPress)
        {
            return;
        }

        if (!IsCurrentWorldMap)
        {
            return;
        }

        if (isOpen)
        {
            return;
        }

        UISceneManager.StartIndicator(true);

        Model.Instance.D.BattleService.worldMapTreasureReceive(treasureData.ID, () =>
        {
            UISceneManager.StopIndicator();

            UISceneManager.Instance.ResourcesUI.RefreshLabels();

            isOpen = true;
            if (OpenEffect != null)
            {
                OpenEffect.Play("wmap001_anim");
            }

            // When the open pop completes, its callback replaces currentTween with the close pop,
            // so ReleaseAnimation stops whichever pop is running.
            currentTween = UIAnimationUtil.OpenPop(animRoot, 10f, 0f, true, () =>
            {
                currentTween = UIAnimationUtil.ClosePop(animRoot, 1f);
            });

            // 回収SE再生
            switch (treasureData.GameElementType)
            {
                // Types without a case play no sound.
                case Sisters.GameElementType.money:
                    SoundManager.Instance.PlaySE("Play_SE_GET_GEM");
                    break;
                case Sisters.GameElementType.food:
                    SoundManager.Instance.PlaySE("Play_SE_GET_FOOD");
                    break;
                case Sisters.GameElementType.wood:
                    SoundManager.Instance.PlaySE("Play_SE_GET_WOOD");
                    break;
                case Sisters.GameElementType.stone:
                    SoundManager.Instance.PlaySE("Play_SE_GET_STONE");
                    break;
                case Sisters.GameElementType.gold:
                    SoundManager.Instance.PlaySE("Play_SE_GET_GOLD");
                    break;
            }
        });
    }

    public void ReleaseAnimation()
    {
        // The tween is completed, destroyed and cleared, so a second call skips it; the effect is
        // disposed on every call while one is assigned.
        if (currentTween != null)
        {
            currentTween.complete();
            currentTween.destroy();
            currentTween = null;
        }
        if (OpenEffect != null)
        {
            OpenEffect.Dispose();
        }
    }
}
