/*
 * Shows a battle result menu spawned from a single prefab through one of two static Show methods.
 * One is the campaign-lose variant with city and map callbacks; the other shows win or lose text
 * for non-draw results. Both make sure the prefab is loaded, spawn it into the SubUI layer, anchor
 * it across the bottom of the UI root with the given height and margin, and fade its alpha from 0
 * to 1. The spawned object is kept in a static field so Dispose can unspawn it. Clicking either
 * button runs its callback and then disables both buttons.
 */
using BattleModel;
using UnityEngine;
using System.Collections.Generic;

using Daughters;

public class BattleUIResultMenu : MonoBehaviour
{
    [SerializeField]
    private UIWidget rootWidget;
    [SerializeField]
    private GameObject campaignLoseContainer;
    [SerializeField]
    private UILabel asyncTimeupText;
    [SerializeField]
    private UIButtonAOE cityButton;
    [SerializeField]
    private UIButtonAOE mapButton;

    [SerializeField]
    private int campaignLoseMenuHeight = 140;
    [SerializeField]
    private int campaignLoseMenuBottomMargin = 20;
    [SerializeField]
    private int asyncTimeupLabelHeight = 100;
    [SerializeField]
    private int asyncTimeupLabelBottomMargin = 40;

    private System.Action onCityClick;

    private System.Action onMapClick;

    /// <summary>
    /// The most recently spawned menu, shared across both Show variants and Dispose.
    /// </summary>
    static private GameObject resultMenuObject;

    public static void Show(System.Action onCityClick, System.Action onMapClick)
    {
        // Reserves the cached prefab if it is present; otherwise queues a synchronous load that
        // lasts until the level changes, so the Spawn below can find it.
        if(!ResourceManager.ReserveIfContains("Prefabs/SceneBattle/UI/BattleUIResultMenu"))
        {
            ResourceManager.AddLoadRequest("Prefabs/SceneBattle/UI/BattleUIResultMenu", PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange);
        }

        resultMenuObject = BattleUIController.Instance.Spawn(
            "Prefabs/SceneBattle/UI/BattleUIResultMenu",
            BattleUIController.BattleUILayer.SubUI, true);

        var menu = resultMenuObject.GetComponent<BattleUIResultMenu>();
        menu.Setup(true, menu.campaignLoseMenuHeight, menu.campaignLoseMenuBottomMargin);

        menu.onCityClick = onCityClick;
        menu.onMapClick = onMapClick;

        menu.Open();
    }

    /// <summary>
    /// Draw results return before anything is loaded or spawned.
    /// </summary>
    public static void Show(BattleFinishType finishType)
    {
        if (DMUtility.IsDraw(finishType))
        {
            return;
        }

        if (!ResourceManager.ReserveIfContains("Prefabs/SceneBattle/UI/BattleUIResultMenu"))
        {
            ResourceManager.AddLoadRequest("Prefabs/SceneBattle/UI/BattleUIResultMenu", PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange);
        }

        resultMenuObject = BattleUIController.Instance.Spawn(
            "Prefabs/SceneBattle/UI/BattleUIResultMenu",
            BattleUIController.BattleUILayer.SubUI, true);

        var menu = resultMenuObject.GetComponent<BattleUIResultMenu>();
        menu.Setup(false, menu.asyncTimeupLabelHeight, menu.asyncTimeupLabelBottomMargin);

        // Stays empty when finishType is neither a win nor a loss.
        string resultTextKey = string.Empty;

        if (DMUtility.IsWin(finishType))
        {
            resultTextKey = "BATTLE_RESULT_WIN_CONDITION_TEXT";
        }
        else if (DMUtility.IsLose(finishType))
        {
            resultTextKey = "BATTLE_RESULT_LOSE_CONDITION_TEXT";
        }

        menu.asyncTimeupText.text = DMUtility.GetDicMappedString(resultTextKey);
        menu.Open();
    }

    /// <summary>
    /// Unspawns only while ResourceManager still counts the object as in use. The field is cleared
    /// either way, so a second call does nothing.
    /// </summary>
    public static void Dispose()
    {
        if(resultMenuObject != null && ResourceManager.IsContainsUsed(resultMenuObject))
        {
            ResourceManager.Unspawn(resultMenuObject);
        }
        resultMenuObject = null;
    }

    public void OnCityClick()
    {
        if (onCityClick == null)
        {
            return;
        }

        onCityClick();
        ExclusiveTouches();
    }

    public void OnMapClick()
    {
        if (onMapClick == null)
        {
            return;
        }

        onMapClick();
        ExclusiveTouches();
    }

    /// <summary>
    /// Starts fully transparent so that Open can fade it in. The widget is anchored across the full
    /// width, with its bottom raised by bottomMargin and its top by height plus bottomMargin. For
    /// example, the campaign values 140 and 20 place the bottom 20 and the top 160 above the root's
    /// bottom edge.
    /// </summary>
    private void Setup(bool isCampaign, int height, int bottomMargin)
    {
        this.rootWidget.alpha = 0.0f;

        if (isCampaign)
        {
            campaignLoseContainer.SetActive(true);
        }
        else
        {
            this.asyncTimeupText.cachedGameObject.SetActive(true);
        }

        this.cityButton.isEnabled = true;
        this.mapButton.isEnabled = true;

        var parent = UISceneManager.Instance.Root.transform;
        var settings = new List<NGUIToolsAOE.AnchorSetting>
        {
            new NGUIToolsAOE.AnchorSetting(parent, NGUIToolsAOE.AnchorSlot.Left, NGUIToolsAOE.AnchorValue.Left, 0),
            new NGUIToolsAOE.AnchorSetting(parent, NGUIToolsAOE.AnchorSlot.Right, NGUIToolsAOE.AnchorValue.Right, 0),
            new NGUIToolsAOE.AnchorSetting(parent, NGUIToolsAOE.AnchorSlot.Bottom, NGUIToolsAOE.AnchorValue.Bottom, bottomMargin),
            new NGUIToolsAOE.AnchorSetting(parent, NGUIToolsAOE.AnchorSlot.Top, NGUIToolsAOE.AnchorValue.Bottom, height + bottomMargin),
        };
        NGUIToolsAOE.SetAnchors(rootWidget, settings);
    }

    /// <summary>
    /// On every tween update the alpha is set to elapsed time divided by total duration. The tween
    /// destroys itself when it completes.
    /// </summary>
    private void Open()
    {
        const float duration = 0.3f;

        var tween = Go.to(this.rootWidget.cachedTransform, duration, new GoTweenConfig()
            .onUpdate(delegate(AbstractGoTween info)
            {
                this.rootWidget.alpha = info.totalElapsedTime / info.totalDuration;
            })
        );

        tween.setOnCompleteHandler(_ => tween.destroy());

        tween.play();
    }

    /// <summary>
    /// Hides both variants, so the next Setup shows only the one it activates.
    /// </summary>
    void OnDisable()
    {
        this.campaignLoseContainer.SetActive(false);
        this.asyncTimeupText.cachedGameObject.SetActive(false);
    }

    /// <summary>
    /// Clears both callbacks and disables both buttons, so only the first click on either button
    /// has any effect. The callback itself runs before this call.
    /// </summary>
    private void ExclusiveTouches()
    {
        this.onCityClick = null;
        this.cityButton.isEnabled = false;
        this.onMapClick = null;
        this.mapButton.isEnabled = false;
    }
}
