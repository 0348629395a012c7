/*
 * Shows tutorial messages in a window anchored to the top or bottom of the screen, using fades,
 * and reports through IsEnd when the current transition has finished. Show chooses among four
 * paths. An empty message hides the window. An open window at a different position fades out, is
 * repositioned and refilled, and fades back in. Otherwise the position is set and the window is
 * shown. A null info only logs a warning. Each animated path first runs InitTween to finish and
 * discard running tweens, then stores new tweens. isEnd goes false at the start of Show and back
 * to true in the last tween's callback, or at once when nothing animates. Skip and Hide end
 * transitions immediately.
 */
using System.Collections.Generic;
using DataModel;
using Sisters;
using UnityEngine;


public sealed class TutorialWindowParts : AbstractTutorialParts
{
    /// <summary>
    /// ルート
    /// </summary>
    [SerializeField]
    private UIWidget root;

    /// <summary>
    /// ウインドウルート
    /// </summary>
    [SerializeField]
    private UIWidget windowRoot;

    /// <summary>
    /// メインメッセージ
    /// </summary>
    [SerializeField]
    private UILabel messageLabel;

    /// <summary>
    /// 情報
    /// </summary>
    private ITutorial info;

    /// <summary>
    /// 表示位置
    /// </summary>
    private TutorialMessagePosition position;

    /// <summary>
    /// 開いているかどうか
    /// </summary>
    private bool isOpen;

    /// <summary>
    /// 終了しているかどうか
    /// </summary>
    private bool isEnd = true;

    /// <summary>
    /// Holds the tweens of the current transition so InitTween and Skip can finish them early.
    /// </summary>
    private IList<AbstractGoTween> tweens = new List<AbstractGoTween>();

    /// <summary>
    /// WindowHeight and WindowMargin set the anchor offsets in SetPosition.
    /// </summary>
    private readonly float WindowHeight = 266f;
    private readonly float WindowMargin = 32f;
    /// <summary>
    /// FadeAnimDuration is the length of each fade, and a third of it is used as a stagger delay.
    /// </summary>
    private readonly float FadeAnimDuration = 0.35f;

    /// <summary>
    /// 処理が終わったどうか
    /// </summary>
    public override bool IsEnd
    {
        get { return isEnd; }
    }

    /// <summary>
    /// 表示するメッセージを設定
    /// </summary>
    public string message
    {
        // Sets only the label text; a later Show replaces it with info.Message.
        set { messageLabel.text = value; }
    }

    /// <summary>
    /// 表示
    /// </summary>
    public override void Show(ITutorial info)
    {
        // A null info returns before isEnd changes, so IsEnd keeps its previous value.
        if (info == null)
        {
            Debug.LogWarning("Tutorial info is empty..");
            return;
        }
        // Stays false until the chosen path finishes, either immediately or in a tween callback.
        isEnd = false;
        // メッセージなしならウインドウを閉じる
        if (string.IsNullOrEmpty(info.Message))
        {
            HideWindow();
            return;
        }

        // When the window is open and the position is unchanged, the else branch runs. There,
        // SetPosition returns early and ShowWindow only swaps the text.
        if (isOpen && position != info.MessagePosition)
        {
            // The fade-out callback reads the info field rather than a parameter, so it depends on
            // the assignment at the end of Show.
            SwitchWindow(info.Message);
        }
        else
        {
            // 表示位置の更新を行う
            SetPosition(info.MessagePosition);
            ShowWindow(info.Message);
        }
        // 保持
        this.info = info;
    }

    /// <summary>
    /// スキップを行う場合
    /// </summary>
    public override void Skip()
    {
        // With no tweens, Skip returns without setting isEnd. Completing each tween runs its
        // callback, and the count is fixed before the loop.
        if (tweens == null || tweens.Count == 0)
        {
            return;
        }

        for (int i = 0, count = tweens.Count; i < count; ++i)
        {
            tweens[i].complete();
        }
        tweens.Clear();
        isEnd = true;
    }

    /// <summary>
    /// 非表示
    /// </summary>
    public override void Hide()
    {
        // Hide is immediate: pending tweens are finished, both widgets are made transparent, the
        // text is cleared, and the state is reset.
        InitTween();
        root.alpha = 0f;
        windowRoot.alpha = 0f;
        isOpen = false;
        messageLabel.text = string.Empty;
        isEnd = true;
    }

    /// <summary>
    /// 表示位置の設定
    /// </summary>
    private void SetPosition(TutorialMessagePosition position)
    {
        // An unchanged position leaves the anchors alone.
        if (this.position == position)
        {
            // 変更がないなら
            return;
        }
        this.position = position;
        switch (position)
        {
            case TutorialMessagePosition.top:
                // Anchored to the parent's top edge: the top sits 32 below it and the bottom 32 +
                // 266 = 298 below it.
                windowRoot.bottomAnchor.Set(1, -WindowMargin - WindowHeight);
                windowRoot.topAnchor.Set(1, -WindowMargin);
                break;
            case TutorialMessagePosition.bottom:
                // Anchored to the parent's bottom edge: the bottom sits 32 above it and the top
                // 298 above it.
                windowRoot.bottomAnchor.Set(0, WindowMargin);
                windowRoot.topAnchor.Set(0, WindowMargin + WindowHeight);
                break;
        }
    }

    /// <summary>
    /// ウインドウを切り替える
    /// </summary>
    private void SwitchWindow(string message)
    {
        // Without an open window there is nothing to fade, so the transition counts as done at
        // once.
        if (!isOpen)
        {
            isEnd = true;
            return;
        }
        InitTween();
        // フェードアウトしてから、メッセージを表示してフェードインに移る
        tweens.Add(
            UIAnimationUtil.FadeOut(
                windowRoot,
                UIAnimationUtil.ForcePlayAnimationId,
                FadeAnimDuration,
                0f,
                GoEaseType.Linear,
                () =>
                {
                    // The text and position change only after the window is fully faded out, so
                    // the swap is not seen.
                    messageLabel.text = message;
                    SetPosition(info.MessagePosition);
                    tweens.Add(
                        UIAnimationUtil.FadeIn(
                            windowRoot,
                            UIAnimationUtil.ForcePlayAnimationId,
                            FadeAnimDuration,
                            0f,
                            GoEaseType.OutCubic,
                            () =>
                                {
                                    isEnd = true;
                                }));
                }));
    }

    /// <summary>
    /// ウインドウを表示する
    /// </summary>
    private void ShowWindow(string message)
    {
        // The text is set before the isOpen check, so an already open window just shows the new
        // text with no animation.
        messageLabel.text = message;

        if (isOpen)
        {
            isEnd = true;
            return;
        }

        isOpen = true;
        // Drops any running tweens so they do not fight the new fades.
        InitTween();
        // メインタグとウインドウを表示
        tweens.Add(
            UIAnimationUtil.FadeIn(
                root,
                UIAnimationUtil.ForcePlayAnimationId,
                FadeAnimDuration,
                0,
                GoEaseType.OutCubic));
        // The window fades in a third of the duration after the root, and its completion alone
        // sets isEnd.
        tweens.Add(
            UIAnimationUtil.FadeIn(
                windowRoot,
                UIAnimationUtil.ForcePlayAnimationId,
                FadeAnimDuration,
                FadeAnimDuration / 3,
                GoEaseType.OutCubic,
                () =>
                {
                    isEnd = true;
                }));
    }

    /// <summary>
    /// ウインドウを非表示にする
    /// </summary>
    private void HideWindow()
    {
        if (!isOpen)
        {
            isEnd = true;
            return;
        }
        // Cleared at once, so a Show during the fade-out takes the ShowWindow path.
        isOpen = false;

        InitTween();
        tweens.Add(
            UIAnimationUtil.FadeOut(
                root,
                UIAnimationUtil.ForcePlayAnimationId,
                FadeAnimDuration,
                FadeAnimDuration / 3, 
                GoEaseType.OutCubic));
        // The window fades with no delay while the root waits a third of the duration. isEnd
        // becomes true when the window finishes at 0.35, before the root ends at about 0.47.
        tweens.Add(
            UIAnimationUtil.FadeOut(
                windowRoot,
                UIAnimationUtil.ForcePlayAnimationId,
                FadeAnimDuration,
                0,
                GoEaseType.OutCubic,
                () =>
                {
                    isEnd = true;
                }));
    }

    /// <summary>
    /// Completing each tween first runs its end state and callback, and destroying it stops further
    /// updates.
    /// </summary>
    private void InitTween()
    {
        if (tweens == null || tweens.Count == 0)
        {
            return;
        }

        for (int i = 0, count = tweens.Count; i < count; ++i)
        {
            tweens[i].complete();
            tweens[i].destroy();
        }
        tweens.Clear();
    }
}
