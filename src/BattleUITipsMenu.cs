/*
 * Shows a battle pop-up with an advice tip and one to three captioned buttons, each bound to a
 * callback. The static Show helpers turn each ButtonType into a localized caption and pass the
 * pairs to Show, which loads and spawns the prefab on the pause layer and loads the atlas
 * materials; only once they are loaded are the buttons set up, isShow set and the menu faded in. A
 * click runs its button's callback and then disables every button, and Dispose unloads the atlas
 * materials if the menu was shown.
 */
using System;
using DataModel;
using UnityEngine;

/// <summary>
/// バトルでの汎用的なメニュースプライトをタップし、OKやCancelなどを選択できるメニュー。
/// </summary>
public class BattleUITipsMenu : MonoBehaviour {
    /// <summary>
    /// Caption and callback for one requested button, in order of display.
    /// </summary>
    private struct TipsButtonParam {
        public string ButtonTitle;
        public Action Callback;

        public TipsButtonParam(string title, Action callback) {
            ButtonTitle = title;
            Callback = callback;
        }
    }

    [SerializeField]
    private UIWidget rootWidget;

    [SerializeField]
    private UISprite adviceImage;

    [SerializeField]
    private UILabel adviceLabel;

    [SerializeField]
    private TipsButtonComponent[] buttonComponents;

    [SerializeField]
    private UISmartGrid buttonGrid;

    /// <summary>
    /// Shared by every instance; it tells Dispose whether the materials were loaded.
    /// </summary>
    static bool isShow = false;

    public static void Show1Button(ButtonType type, Action callback) {
        TipsButtonParam param1 = new TipsButtonParam(GetLocalizedTitle(type), callback);
        Show(param1);
    }

    public static void Show2Buttons(ButtonType button1Type, Action button1Callback,
                                    ButtonType button2Type, Action button2Callback) {
        TipsButtonParam param1 = new TipsButtonParam(GetLocalizedTitle(button1Type), button1Callback);
        TipsButtonParam param2 = new TipsButtonParam(GetLocalizedTitle(button2Type), button2Callback);
        Show(param1, param2);
    }

    public static void Show3Buttons(ButtonType button1Type, Action button1Callback,
                                    ButtonType button2Type, Action button2Callback,
                                    ButtonType button3Type, Action button3Callback) {
        TipsButtonParam param1 = new TipsButtonParam(GetLocalizedTitle(button1Type), button1Callback);
        TipsButtonParam param2 = new TipsButtonParam(GetLocalizedTitle(button2Type), button2Callback);
        TipsButtonParam param3 = new TipsButtonParam(GetLocalizedTitle(button3Type), button3Callback);
        Show(param1, param2, param3);
    }

    public void OnClickButton1() {
        // Each handler indexes buttonComponents directly, so the prefab needs at least three
        // components for OnClickButton3.
        OnButtonClick(buttonComponents[0].Callback);
    }

    public void OnClickButton2() {
        OnButtonClick(buttonComponents[1].Callback);
    }

    public void OnClickButton3() {
        OnButtonClick(buttonComponents[2].Callback);
    }

    public static void Dispose() {
        if (isShow) {
            AtlasManager.ReplaceAtlasTextureService.Instance.UnloadMaterials(Daughters.CategoryEnum.Loading);
        }
        isShow = false;
    }

    void OnEnable() {
        // Re-enables every button, undoing the lock ExclusiveTouches sets after a click.
        for (int i = 0; i < buttonComponents.Length; i++) {
            TipsButtonComponent component = buttonComponents[i];
            component.Button.isEnabled = true;
        }
    }

    static void Show(params TipsButtonParam[] buttonParams) {
        if (!ResourceManager.ReserveIfContains("Prefabs/SceneBattle/UI/BattleUITipsMenu")) {
            ResourceManager.AddLoadRequest("Prefabs/SceneBattle/UI/BattleUITipsMenu",
                                           Daughters.PriorityEnum.Synchronous,
                                           Daughters.LifeTimeEnum.OnLevelChange);
        }

        GameObject go = BattleUIController.Instance.Spawn("Prefabs/SceneBattle/UI/BattleUITipsMenu", BattleUIController.BattleUILayer.Pause, true);

        BattleUITipsMenu resultMenu = go.GetComponent<BattleUITipsMenu>();
        // Setup, isShow and the fade wait for the material load callback, so the menu stays
        // unconfigured until then.
        AtlasManager.ReplaceAtlasTextureService.Instance.LoadMaterials(Daughters.CategoryEnum.Loading, delegate() {
            resultMenu.Setup(buttonParams);
            isShow = true;
            UIAnimationUtil.FadeIn(resultMenu.rootWidget, 0.5f);
        });
    }

    static string GetLocalizedTitle(ButtonType type) {
        string resultTitle;
        switch (type) {
        case ButtonType.City:
            resultTitle = "CAMPAIGN_LOSE_CITY";
            break;
        case ButtonType.Map:
            resultTitle = "CAMPAIGN_LOSE_WORLD_MAP";
            break;
        case ButtonType.Result:
            resultTitle = "BATTLE_LOSE_RESULT_BUTTON";
            break;
        case ButtonType.Inquiry:
            resultTitle = "BATTLE_SYNC_END_SUPPORT";
            break;
        // An unknown type yields an empty caption without a dictionary lookup.
        default:
            return String.Empty;
        }
        return DMUtility.GetDicMappedString(resultTitle);
    }

    void Setup(TipsButtonParam[] buttonParams) {
        rootWidget.SetUnifiedAnchorsToZero(rootWidget.cachedTransform.parent);

        TipsInfo info = Model.Instance.D.MiscServices.GetBattleResultAdvice();
        adviceImage.spriteName = info.Graphic;
        adviceLabel.text = info.Text;

        for (int j = 0; j < buttonComponents.Length; j++) {
            TipsButtonComponent component = buttonComponents[j];

            // Buttons beyond the given count are hidden with a null callback; Show2Buttons with
            // three components shows buttons 0 and 1 and hides 2.
            if (j < buttonParams.Length) {
                TipsButtonParam param = buttonParams[j];
                component.Label.text = param.ButtonTitle;
                component.Button.gameObject.SetActive(true);
                component.Callback = param.Callback;
            }
            else {
                component.Button.gameObject.SetActive(false);
                component.Callback = null;
            }
        }

        buttonGrid.Reposition();
    }

    void OnButtonClick(Action callback) {
        // A null callback ignores the click and leaves the buttons enabled.
        if (callback == null) {
            return;
        }
        callback();
        // Disabling all buttons after the callback stops a second tap from firing another one.
        ExclusiveTouches();
    }

    void ExclusiveTouches() {
        for (int j = 0; j < buttonComponents.Length; j++) {
            TipsButtonComponent component = buttonComponents[j];
            component.Button.isEnabled = false;
        }
    }

    [Serializable]
    class TipsButtonComponent {
        public UIButtonAOE Button;
        public UILabel Label;

        public Action Callback;
    }

    public enum ButtonType {
        City,
        Map,
        Result,
        Inquiry,
    }
}
