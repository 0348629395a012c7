/*
 * Shows a shared message dialog with up to three buttons and reports the pressed button through an
 * index callback or a ButtonType callback. Each button is hidden or styled as positive, negative
 * or neutral. Every static Show variant loads the same prefab and calls Set in the setup lambda.
 * Set stores the callbacks, resets the per-showing flags, picks a text area by whether any button
 * is visible and styles the buttons. A click is handled once per showing by OnButtonClick, which
 * can remove the screen before the callbacks run. The API error variants chain a reload dialog and
 * a back-key dialog through ForceAddScene.
 */
using System;
using UnityEngine;
using Battle.SyncBattle;
using Home;

/// <summary>
/// Common dialog
/// </summary>
public class UICommonDialog : UISceneNode
{
    /// <summary>
    /// Hide deactivates a slot; the other three styles set its sprite, sound and enabled state in
    /// SetButtonStyle.
    /// </summary>
    public enum ButtonStyle
    {
        Hide,
        Positive,
        Negative,
        Neutral,
    }

    /// <summary>
    /// Bit values let callers combine buttons, for example Positive | Negative is 3.
    /// </summary>
    [Flags]
    public enum ButtonType
    {
        Positive = 1 << 0,
        Negative = 1 << 1,
        Cancel   = 1 << 2,
    }

    public const UISceneAttributes DefaultAttributes = UISceneAttributes.StrongDialog;

    /// <summary>
    /// Static and shared by all instances. ShowError and ShowAPIExceptionError each run it once and
    /// clear it before adding their dialog.
    /// </summary>
    public static Action ErrorDialogCallback = null;

    /// <summary>
    /// Button slots 0 to 2 pair with label0 to label2 and with the styles stored by Set.
    /// </summary>
    [SerializeField]
    private UIButtonAOE button0;
    [SerializeField]
    private UIButtonAOE button1;
    [SerializeField]
    private UIButtonAOE button2;
    // 本文テキスト
    [SerializeField]
    private UILabel textArea;
    /// <summary>
    /// Shown instead of textArea when every button is hidden.
    /// </summary>
    [SerializeField]
    private UILabel textAreaForNoButton;
    // ボタンラベル
    [SerializeField]
    private UILabel label0;
    [SerializeField]
    private UILabel label1;
    [SerializeField]
    private UILabel label2;
    // グリッド
    [SerializeField]
    private UISmartGrid grid;


    /// <summary>
    /// Blocks a second click in the same showing; Set clears it.
    /// </summary>
    private bool processed = false;

    /// <summary>
    /// Each Show overload sets at most one of callback and intCallback, but OnButtonClick invokes
    /// whichever are non-null.
    /// </summary>
    private Action<ButtonType> callback;
    private Action<int> intCallback;
    private bool autoDestroy;

    /// <summary>
    /// Invoked from OnHidden only when OnActive ran earlier in this showing.
    /// </summary>
    private Action onTurnedHidden;

    private UIButtonEvent button0Event;
    private UIButtonEvent button1Event;
    private UIButtonEvent button2Event;

    private ButtonStyle button0Style;
    private ButtonStyle button1Style;
    private ButtonStyle button2Style;

    private Action onBackKeyAction;

    /// <summary>
    /// Set replaces this with StrongDialog or ErrorDialog, AddUISceneAttributes adds bits to it,
    /// and ForceAddScene sets it back to StrongDialog.
    /// </summary>
    private UISceneAttributes sceneAttributes = UISceneAttributes.StrongDialog;

    /// <summary>
    /// 表示中かどうか
    /// </summary>
    private bool isShow;

    public override string Name { get { return "Common Dialog"; } }
    public override UISceneAttributes Attributes { get { return sceneAttributes; } }

    /// <summary>
    /// Example: with Negative and Positive visible, the first check finds two matches and does
    /// nothing, and the second finds one Negative and presses slot 0. With two Negative buttons
    /// neither check fires, so back does nothing.
    /// </summary>
    public override void OnBackKey()
    {
        // 戻るキーの動作をセットされていればそれを優先
        if (onBackKeyAction != null)
        {
            onBackKeyAction();
            return;
        }

        // Hideでない、Noがないことを確認してボタンを押下
        if (ExecuteOnlyButton(s => s != ButtonStyle.Hide)) return;

        // 否定のボタンがない場合のバックキー動作を実行
        if (ExecuteOnlyButton(s => s == ButtonStyle.Negative)) return;
    }

    /// <summary>
    /// 指定した条件に合致するボタンが1つの場合のみそのボタンを押下する
    /// </summary>
    /// <param name="condition">押下ボタンの条件</param>
    /// <returns>ボタンを押下したかどうか</returns>
    private bool ExecuteOnlyButton(Func<ButtonStyle, bool> condition)
    {
        // 条件に合致するボタンを確認
        var styles    = new[] { button0Style, button1Style, button2Style };
        // -1 means no match yet. A second match resets it to -1 and stops the loop, so only a
        // unique match survives.
        var execIndex = -1;
        for (int i = 0; i < styles.Length; i++)
        {
            if (!condition(styles[i])) continue;

            if (execIndex == -1)
            {
                execIndex = i;
            }
            else
            {
                execIndex = -1;
                break;
            }
        }

        // A matched but disabled button still returns true without a click, so OnBackKey stops
        // there and back does nothing.
        switch (execIndex)
        {
            case 0:
                if (button0.isEnabled) OnButton0Click();
                return true;

            case 1:
                if (button1.isEnabled) OnButton1Click();
                return true;

            case 2:
                if (button2.isEnabled) OnButton2Click();
                return true;
        }

        return false;
    }

    protected override void OnActive()
    {
        base.OnActive();
        // Marks that this showing became active; OnHidden checks it so onTurnedHidden runs once
        // per activation.
        isShow = true;
    }

    protected override void OnHidden()
    {
        base.OnHidden();

        // A hide with no preceding OnActive, or a second hide, leaves onTurnedHidden uncalled.
        if (isShow && onTurnedHidden != null)
        {
            onTurnedHidden();
        }

        if (isShow)
        {
            isShow = false;
        }
    }

    /// <summary>
    /// Single-button variant: slot 0 takes the given style, the other slots are hidden, and a click
    /// reports index 0 to the callback.
    /// </summary>
    public static void Show(string mainText, ButtonStyle style0, string text0, Action<int> callback = null, bool autoDestroy = true, Action onTurnedHidden = null)
    {
        UISceneManager.Instance.AddScreen(
            "Prefabs/Dialogs/Common/CommonDialog"
          , new TransitionDialog()
          , Daughters.CategoryEnum.Common
          , obj =>
            {
                var dialog = obj.GetComponent<UICommonDialog>();
                dialog.Set(mainText, style0, text0, ButtonStyle.Hide, string.Empty, ButtonStyle.Hide, string.Empty, callback, null, autoDestroy, onTurnedHidden);
            }
        );
    }

    /// <summary>
    /// Two buttons in slots 0 and 1. The back-key action and forceShow are forwarded, the latter to
    /// AddScreen.
    /// </summary>
    public static void Show(string mainText, ButtonStyle style0, string text0, ButtonStyle style1, string text1, Action<int> callback = null, bool autoDestroy = true, Action onTurnedHidden = null, Action onBackKeyAction = null, bool forceShow = false)
    {
        UISceneManager.Instance.AddScreen(
            "Prefabs/Dialogs/Common/CommonDialog"
          , new TransitionDialog()
          , Daughters.CategoryEnum.Common
          , obj =>
            {
                var dialog = obj.GetComponent<UICommonDialog>();
                dialog.Set(mainText, style0, text0, style1, text1, ButtonStyle.Hide, string.Empty, callback, null, autoDestroy, onTurnedHidden, false, onBackKeyAction);
            }
            , false
            , forceShow
        );
    }

    /// <summary>
    /// All three slots are styled by the caller, and the index callback receives 0, 1 or 2.
    /// </summary>
    public static void Show(string mainText, ButtonStyle style0, string text0, ButtonStyle style1, string text1, ButtonStyle style2, string text2, Action<int> callback = null, bool autoDestroy = true, Action onTurnedHidden = null)
    {
        UISceneManager.Instance.AddScreen(
            "Prefabs/Dialogs/Common/CommonDialog"
          , new TransitionDialog()
          , Daughters.CategoryEnum.Common
          , obj =>
            {
                var dialog = obj.GetComponent<UICommonDialog>();
                dialog.Set(mainText, style0, text0, style1, text1, style2, text2, callback, null, autoDestroy, onTurnedHidden);
            }
        );
    }

    /// <summary>
    /// Flags map to slots: Negative goes to slot 0, Cancel to slot 1 and Positive to slot 2. Null
    /// or empty labels fall back to NO, CANCEL and YES. For example, Positive | Negative shows
    /// slots 0 and 2 and hides slot 1.
    /// </summary>
    public static void Show(string text, string positiveString, string negativeString, string cancelString, ButtonType bitMask, Action<ButtonType> callback = null, bool autoDestroy = true, Action onTurnedHidden = null,
        Action onBackKeyAction = null)
    {
        UISceneManager.Instance.AddScreen(
            "Prefabs/Dialogs/Common/CommonDialog"
          , new TransitionDialog()
          , Daughters.CategoryEnum.Common
          , obj =>
            {
                var dialog = obj.GetComponent<UICommonDialog>();
                dialog.Set(
                    text,
                    (bitMask & ButtonType.Negative) == ButtonType.Negative ? ButtonStyle.Negative : ButtonStyle.Hide,
                    string.IsNullOrEmpty(negativeString) ? "NO" : negativeString,
                    (bitMask & ButtonType.Cancel)   == ButtonType.Cancel ? ButtonStyle.Neutral : ButtonStyle.Hide,
                    string.IsNullOrEmpty(cancelString) ? "CANCEL" : cancelString,
                    (bitMask & ButtonType.Positive) == ButtonType.Positive ? ButtonStyle.Positive : ButtonStyle.Hide,
                    string.IsNullOrEmpty(positiveString) ? "YES" : positiveString,
                    null,
                    callback,
                    autoDestroy,
                    onTurnedHidden,
                    false,
                    onBackKeyAction);
            }
        );
    }
    /// <summary>
    /// Same flag mapping with fixed labels and no back-key action.
    /// </summary>
    public static void Show(string text, ButtonType bitMask, Action<ButtonType> callback = null, bool autoDestroy = true, Action onTurnedHidden = null)
    {
        UISceneManager.Instance.AddScreen(
            "Prefabs/Dialogs/Common/CommonDialog"
          , new TransitionDialog()
          , Daughters.CategoryEnum.Common
          , obj =>
            {
                var dialog = obj.GetComponent<UICommonDialog>();
                dialog.Set(
                    text,
                    (bitMask & ButtonType.Negative) == ButtonType.Negative ? ButtonStyle.Negative : ButtonStyle.Hide,
                    "NO",
                    (bitMask & ButtonType.Cancel) == ButtonType.Cancel ? ButtonStyle.Neutral : ButtonStyle.Hide,
                    "CANCEL",
                    (bitMask & ButtonType.Positive) == ButtonType.Positive ? ButtonStyle.Positive : ButtonStyle.Hide,
                    "YES",
                    null,
                    callback,
                    autoDestroy,
                    onTurnedHidden);
            }
        );
    }

    /// <summary>
    /// Like the flag variant, but the labels come from the dictionary and isFatalError is true, so
    /// the scene attributes become ErrorDialog.
    /// </summary>
    public static void ShowError(string text, ButtonType bitMask, Action<ButtonType> callback = null, bool autoDestroy = true, Action onTurnedHidden = null)
    {
        // コールバック内に新しいエラーが発生しっぱなしになり、画面表示が永遠に終わらなかった不具合を回避
        if (ErrorDialogCallback != null)
        {
            ErrorDialogCallback();
            ErrorDialogCallback = null;
        }

        UISceneManager.Instance.AddScreen(
            "Prefabs/Dialogs/Common/CommonDialog"
          , new TransitionDialog()
          , Daughters.CategoryEnum.Common
          , obj =>
            {
                var dialog = obj.GetComponent<UICommonDialog>();
                dialog.Set(
                    text,
                    (bitMask & ButtonType.Negative) == ButtonType.Negative ? ButtonStyle.Negative : ButtonStyle.Hide,
                    DMUtility.GetDicMappedString("HELP_INQUIRY_MAIN_TITLE"),
                    (bitMask & ButtonType.Cancel) == ButtonType.Cancel ? ButtonStyle.Neutral : ButtonStyle.Hide,
                    DMUtility.GetDicMappedString("HELP_INQUIRY_MAIN_TITLE"),
                    (bitMask & ButtonType.Positive) == ButtonType.Positive ? ButtonStyle.Positive : ButtonStyle.Hide,
                    DMUtility.GetDicMappedString("HELP_INQUIRY_NOTICE_DIALOG_OK"),
                    null,
                    callback,
                    autoDestroy,
                    onTurnedHidden,
                    true);
            }
        );
    }

    /// <summary>
    /// Destroys the Photon connector if there is one, then shows a one-button fatal dialog whose
    /// press reboots. Its back-key action swaps to ShowAPIExceptionBackKeyDialog through
    /// ForceAddScene.
    /// </summary>
    public static void ShowAPIExceptionError()
    {
        if (PhotonConnector.instance != null)
        {
            UnityEngine.Object.Destroy(PhotonConnector.instance);
        }

        // コールバック内に新しいエラーが発生しっぱなしになり、画面表示が永遠に終わらなかった不具合を回避
        if (ErrorDialogCallback != null)
        {
            ErrorDialogCallback();
            ErrorDialogCallback = null;
        }

        UISceneManager.Instance.AddScreen(
          "Prefabs/Dialogs/Common/CommonDialog"
        , new TransitionDialog()
        , Daughters.CategoryEnum.Common
        , obj =>
          {
              var dialog = obj.GetComponent<UICommonDialog>();
              dialog.Set(Model.Instance.D.UIDicMapping.Get("ERROR_UNKNOWN_RELOAD"), ButtonStyle.Positive
                  , Model.Instance.D.UIDicMapping.Get("ERROR_UNKNOWN_RELOAD_RELOAD")

              , ButtonStyle.Hide, string.Empty, ButtonStyle.Hide, string.Empty
              , type =>
                { RebootController.Execute(true); }
              , null
              , true
              , null
              , true
              , () => { dialog.ForceAddScene(ShowAPIExceptionBackKeyDialog); });
          });
    }

    /// <summary>
    /// Opened by back on the API error dialog. Its only button reopens ShowAPIExceptionError, so
    /// back and confirm alternate between the two dialogs until the reload button is pressed.
    /// </summary>
    public static void ShowAPIExceptionBackKeyDialog()
    {
        UISceneManager.Instance.AddScreen(
            "Prefabs/Dialogs/Common/CommonDialog"
          , new TransitionDialog()
          , Daughters.CategoryEnum.Common
          , obj =>
            {
                var dialog = obj.GetComponent<UICommonDialog>();
                dialog.Set(Model.Instance.D.UIDicMapping.Get("COMMON_BACK_KEY_TEXT"), ButtonStyle.Negative
                    , Model.Instance.D.UIDicMapping.Get("COMMON_BACK_KEY_TEXT_OK"),
                    ButtonStyle.Hide, string.Empty, ButtonStyle.Hide, string.Empty,
                    _type => { dialog.ForceAddScene(ShowAPIExceptionError); },
                    null, true, null, true, null);
            });
    }

    public static void ShowRebootDialog(string text, string buttonText)
    {
        // The indicator is stopped before the dialog is added.
        UISceneManager.StopIndicator();

        UISceneManager.Instance.AddScreen(
            "Prefabs/Dialogs/Common/CommonDialog"
          , new TransitionDialog()
          , Daughters.CategoryEnum.Common
          , obj =>
            {
                var dialog = obj.GetComponent<UICommonDialog>();
                // Uses a fatal, one-button dialog that reboots on press. autoDestroy is false, so
                // the dialog is not removed when clicked.
                dialog.Set(DMUtility.GetDicMappedString(text), ButtonStyle.Negative, DMUtility.GetDicMappedString(buttonText),
                    ButtonStyle.Hide, string.Empty, ButtonStyle.Hide, string.Empty, type =>
                    {
                        RebootController.Execute(true);
                    }, null, false, null, true, null);
            }
        );
    }

    /// <summary>
    /// リトライのためのダイアログ表示<br />
    /// 今回は起動時のリトライを想定して機能追加しましたが，
    /// UserController起動系からコールした場合のみ正常に挙動します<br />
    /// 例：TopControllerからコールしても同期処理が行われないのお
    /// </summary>
    /// <param name="text">ダイアルログに表示する文字列</param>
    /// <param name="buttonText0">NO ボタンに表示する文字列</param>
    /// <param name="buttonText1">YES ボタンに表示する文字列</param>
    public static void ShowResendDialog(string text, string buttonText0, string buttonText1, Action<ButtonType> callback = null)
    {
        UISceneManager.Instance.AddScreen(
            "Prefabs/Dialogs/Common/CommonDialog"
          , new TransitionDialog()
          , Daughters.CategoryEnum.Common
          , obj =>
            {
                var dialog = obj.GetComponent<UICommonDialog>();
                // Negative goes in slot 0 and Positive in slot 1. The wrapper first tells the
                // scene manager to skip the UIState dispose only for a Negative press, then
                // forwards the type to the caller's callback.
                dialog.Set(text, ButtonStyle.Negative, DMUtility.GetDicMappedString(buttonText0)
                         , ButtonStyle.Positive, DMUtility.GetDicMappedString(buttonText1)
                         , ButtonStyle.Hide, string.Empty
                         , null,
                           // コールバック終了後はリトライし，
                           // 成功の如何を問わずシーンが破棄されて画面が「スタートボタン」のみになるとする
                           buttonType =>
                           {
                               // 想定される条件
                               //   ・データロード完了待ち
                               //   ・Startボタン押下
                               //   ・タイトル画面
                               UISceneManager.Instance.SkipUIStateDialogDispose(buttonType == ButtonType.Negative);
                               if (callback != null)
                               {
                                   callback(buttonType);
                               }
                           }
                         , false
                         , null
                         , false
                         , null);
                // Added after Set because Set resets sceneAttributes and would drop this bit.
                dialog.AddUISceneAttributes(UISceneAttributes.SkipUIState);
            }
            , false
            , true
        );
    }

    public static void Hide()
    {
        // Uses the same RemoveScreen(false) call as the auto-destroy path in OnButtonClick.
        UISceneManager.Instance.RemoveScreen(false);
    }

    /// <summary>
    /// ボタンをクリックしたとき
    /// </summary>
    public void OnButton0Click()
    {
        // Slot 0 always reports Negative, slot 1 Cancel and slot 2 Positive, whatever style the
        // slot has, and index callbacks get the slot number.
        OnButtonClick(ButtonType.Negative, 0);
    }

    /// <summary>
    /// ボタンをクリックしたとき
    /// </summary>
    public void OnButton1Click()
    {
        OnButtonClick(ButtonType.Cancel, 1);
    }

    /// <summary>
    /// ボタンをクリックしたとき
    /// </summary>
    public void OnButton2Click()
    {
        OnButtonClick(ButtonType.Positive, 2);
    }

    public void AddUISceneAttributes(UISceneAttributes attributes)
    {
        // Bits are added with OR, but a later Set or ForceAddScene overwrites the whole value.
        sceneAttributes |= attributes;
    }

    private void OnButtonClick(ButtonType type, int index)
    {
        if (processed == false)
        {
            // Set before anything else, so a click during the callbacks is ignored.
            processed = true;

            if (autoDestroy)
            {
                // With autoDestroy, removal is requested before the callbacks run.
                UISceneManager.Instance.RemoveScreen(false);
            }

            if (callback != null)
            {
                callback(type);
            }

            if (intCallback != null)
            {
                intCallback(index);
            }
        }
    }

    /// <summary>
    /// Reinitializes every per-showing field, so nothing from an earlier call remains. The text
    /// areas and buttons are then configured from the styles.
    /// </summary>
    private void Set(string mainText, ButtonStyle style0, string text0, ButtonStyle style1, string text1, ButtonStyle style2, string text2, Action<int> intCallback, Action<ButtonType> callback, bool autoDestroy = true, Action onTurnedHidden = null, bool isFatalError = false, Action onBackKeyAction = null)
    {
        this.intCallback = intCallback;
        this.callback = callback;
        this.autoDestroy = autoDestroy;
        this.onTurnedHidden = onTurnedHidden;
        this.onBackKeyAction = onBackKeyAction;

        // Restarts false so onTurnedHidden waits for this showing's OnActive.
        this.isShow = false;

        processed = false;

        button0Event = button0.GetComponent<UIButtonEvent>();
        button1Event = button1.GetComponent<UIButtonEvent>();
        button2Event = button2.GetComponent<UIButtonEvent>();

        // Kept for ExecuteOnlyButton, which decides the back-key target from these styles.
        button0Style = style0;
        button1Style = style1;
        button2Style = style2;

        // For example, all three styles Hide selects textAreaForNoButton; any visible button
        // selects textArea. Both labels get the text, so either one can be shown.
        var showButton = style0 != ButtonStyle.Hide || style1 != ButtonStyle.Hide || style2 != ButtonStyle.Hide;
        textAreaForNoButton.gameObject.SetActive(!showButton);
        textArea.gameObject.SetActive(showButton);

        textAreaForNoButton.text = mainText;
        textArea.text = mainText;

        label0.text = text0;
        SetButtonStyle(button0, button0Event, style0);
        label1.text = text1;
        SetButtonStyle(button1, button1Event, style1);
        label2.text = text2;
        SetButtonStyle(button2, button2Event, style2);

        // Overwrites any bits added before, which is why callers add extra attributes only after
        // Set.
        sceneAttributes = isFatalError ? UISceneAttributes.ErrorDialog : UISceneAttributes.StrongDialog;

        // サイズが変わっているかもしれないので，リポジションを呼ぶ
        grid.Reposition();
    }

    private void SetButtonStyle(UIButtonAOE btn, UIButtonEvent buttonEvent, ButtonStyle style)
    {
        switch (style)
        {
            // Hide only deactivates the object and leaves its previous sprite and enabled state
            // untouched.
            case ButtonStyle.Hide:
                btn.gameObject.SetActive(false);
                break;

            case ButtonStyle.Negative:
                btn.gameObject.SetActive(true);
                // ゲーム開始時の初回起動時に入れた共通ダイアログ（背景に入れちゃった！一時的なのに！）はキー入力を受け付けなくする
                if (DisableNegativeButton)
                {
                    // The button stays visible but cannot be clicked. ExecuteOnlyButton also skips
                    // clicking it.
                    btn.isEnabled = false;
                    btn.bright    = false;
                }
                else
                {
                    // Both branches set isEnabled explicitly, so the state never depends on an
                    // earlier Set.
                    btn.isEnabled = true;
                    btn.SetBrightnessImmediate(true);
                }
                btn.GetComponent<UISprite>().spriteName = "btn-common-nega";
                btn.SetButtonEnabledSE("Play_UI_CANCEL");
                break;

            case ButtonStyle.Positive:
                btn.gameObject.SetActive(true);
                btn.isEnabled = true;
                btn.SetBrightnessImmediate(true);
                btn.GetComponent<UISprite>().spriteName = "btn-common-posi";
                btn.SetButtonEnabledSE("Play_UI_DECIDE");
                break;

            case ButtonStyle.Neutral:
                btn.gameObject.SetActive(true);
                btn.isEnabled = true;
                btn.SetBrightnessImmediate(true);
                btn.GetComponent<UISprite>().spriteName = "btn-common";
                btn.SetButtonEnabledSE("Play_UI_DECIDE");
                break;

            default:
                break;
        }
    }

    private bool DisableNegativeButton
    {
        get
        {
            // リトライで付加するシーンは通知を表示するので
            if (UISceneManager.Instance.IsSkipUIState) return false;

            // True only outside the retry flow, while the home controller is active and the
            // tutorial is not cleared.
            return Game.ActiveCtrl is HomeCtrl && !Model.Instance.D.PlayerService.IsTutorialClear;
        }
    }

    /// <summary>
    /// Used by the API error pair to open the other dialog. The reset has to come before the
    /// callback, because the next dialog is added inside it.
    /// </summary>
    private void ForceAddScene(Action callback)
    {
        // Attributes drop back from ErrorDialog to StrongDialog before the next dialog is
        // added.
        sceneAttributes = UISceneAttributes.StrongDialog;
        if (callback != null)
        {
            callback();
        }
    }
}
