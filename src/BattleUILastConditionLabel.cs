/*
 * Shows the win or loss condition that ended the battle, in one of two ways. Initialize loads and
 * spawns the win or lose prefab and fills it through Setup. By default it also builds a timeline
 * that Open plays: the label slides in from the left, waits, slides out to the right, runs the
 * caller's callback and returns itself to the pool. ShowPopup and HidePopup move the same object
 * up and back down between two heights near the bottom of the window, fading the background and
 * icon as they go. Both kinds of animation use the cached transform and the window size that Setup
 * reads from the UI root.
 */
using Battle;
using Battle.UI;
using Daughters;
using UnityEngine;

/// <summary>
/// 戦闘終了時に表示する 勝利／敗北条件のUI
/// </summary>
public class BattleUILastConditionLabel : MonoBehaviour
{
    /// <summary>
    /// One sprite for each win-condition index; Setup hides them all and, on a win, shows only the
    /// one that matches the condition.
    /// </summary>
    [SerializeField] private UISprite[] conditionNo;
    [SerializeField] private UISprite conditionIcon;
    [SerializeField] private UILabel conditionLabel;
    [SerializeField] private UISprite checkMark;
    [SerializeField] private UISprite checkMarkEffect;
    [SerializeField] private UISprite background;

    /// <summary>
    /// Kept from Setup so CreateShowTimeline knows whether to add the check mark effect.
    /// </summary>
    private bool isWin;
    private GoTweenFlow showTimeline;
    private System.Action onComplete;

    private GameObject cachedGameObject;
    private Transform cachedTransform;

    private GoTween tweenSlide;
    private float popupStartPosY;
    /// <summary>
    /// Heights for ShowPopup and HidePopup, PopupSlideOffset below and above minus half the window
    /// height.
    /// </summary>
    private float popupEndPosY;
    private static readonly float PopupSlideOffset = 60f;
    /// <summary>
    /// Smallest rise above popupStartPosY that HidePopup will animate; below that, the popup counts
    /// as already closed.
    /// </summary>
    private static readonly float IgnoreCloseDistance = 0.01f;

    private Vector2 windowSize;

    public static BattleUILastConditionLabel Initialize(BattleModel.BattleWinLoseCondition condition, bool isWin, bool hasDefaultTimeline = true)
    {
        string path = isWin ? "Prefabs/SceneBattle/UI/BattleUILastWinCondition" : "Prefabs/SceneBattle/UI/BattleUILastLoseCondition";
        // The prefab is loaded synchronously when it cannot be reserved, so Spawn below can find
        // it.
        if (ResourceManager.ReserveIfContains(path, null) == false)
        {
            ResourceManager.AddLoadRequest(path, Daughters.PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange);
        }
        GameObject obj = BattleUIController.Instance.Spawn(path, layer: BattleUIController.BattleUILayer.MainEffect);
        BattleUILastConditionLabel script = obj.GetComponent<BattleUILastConditionLabel>();

        script.Setup(condition, isWin);
        // Passing false leaves showTimeline null; Open then only stores the callback, and the
        // label is driven through ShowPopup and HidePopup.
        if (hasDefaultTimeline)
        {
            script.CreateShowTimeline();
        }

        return script;
    }

    public void Open(System.Action callback = default(System.Action))
    {
        // This callback only runs from the show timeline's completion handler.
        this.onComplete = callback;

        if (this.showTimeline != null)
        {
            this.showTimeline.play();
        }
    }

    public void ShowPopup()
    {
        if (this.tweenSlide != null)
        {
            this.tweenSlide.destroy();
            this.tweenSlide = null;
        }

        Vector3 posLocal = this.cachedTransform.localPosition;
        // For a window 720 high, baseY is -360, so the popup starts at -420 and rises to -300.
        posLocal.y = popupStartPosY;

        this.cachedTransform.localPosition = posLocal;
        cachedGameObject.SetActive(true);

        // This tween animates no property of its own; onUpdate works out the fade and the height
        // from elapsed time over its 0.3 seconds.
        GoTweenConfig config = new GoTweenConfig();
        this.background.alpha = 0;
        this.conditionIcon.alpha = 0;
        config.onUpdate(tw =>
        {
            // Alpha rises linearly while the height follows a CircOut curve, so the slide slows
            // down near its end but the fade does not.
            this.background.alpha = Mathf.Lerp(0, 1, tw.totalElapsedTime / tw.totalDuration);
            this.conditionIcon.alpha = this.background.alpha;
            float t = Utility.GetEasingFuncCustomCircOut(tw.totalElapsedTime, 0.0f, 1.0f, tw.totalDuration);
            var posLocalT = this.cachedTransform.localPosition;
            posLocalT.y = Mathf.Lerp(popupStartPosY, popupEndPosY, t);
            this.cachedTransform.localPosition = posLocalT;
        });
        // Ends on exactly full alpha even if the last update stopped short of the full duration.
        config.onComplete(tw =>
        {
            this.background.alpha = 1;
            this.conditionIcon.alpha = 1;
        });
        config.setId(UIAnimationUtil.AnimationId);
        tweenSlide = Go.to(this.cachedTransform, 0.3f, config);
    }

    public void HidePopup()
    {
        if (this.tweenSlide != null)
        {
            this.tweenSlide.destroy();
            this.tweenSlide = null;
        }

        // Share of the slide already covered: 0 at the start height and 1 at the end height. It
        // scales the close duration.
        float endProgress = (this.cachedTransform.localPosition.y - popupStartPosY) / (popupEndPosY - popupStartPosY);

        Vector3 posLocal = this.cachedTransform.localPosition;
        float distance = posLocal.y - popupStartPosY;
        // The previous tween has already been stopped at this point, so a popup near its start
        // height stays where it is and does not fade.
        if (distance < IgnoreCloseDistance)
        {
            return;
        }

        posLocal.y = popupStartPosY;

        // 閉じるアニメーション
        // 戦闘終了条件アニメーションの反転
        GoTweenConfig config = new GoTweenConfig();
        this.background.alpha = 1;
        this.conditionIcon.alpha = 1;
        // Slides linearly back to the start height.
        config.localPosition(posLocal, false);
        config.setEaseType(GoEaseType.Linear);
        config.onUpdate(tw =>
        {
            this.background.alpha = Mathf.Lerp(1, 0, tw.totalElapsedTime / tw.totalDuration);
            this.conditionIcon.alpha = this.background.alpha;
        });

        config.onComplete(tw =>
        {
            // Alpha goes back to full after the fade; ShowPopup sets it to zero again before it
            // shows the popup.
            this.background.alpha = 1;
            this.conditionIcon.alpha = 1;
            // コマンド選択中にポップアップが閉じた場合は，カメラのNGUI有効を元に戻す
            if (RingMenuBase.Current != null && RingMenuBase.Current.IsSelectedNguiModeOff)
            {
                BattleCamera.EnableNgui(false);
            }
        });
        config.setId(UIAnimationUtil.AnimationId);
        // A fully open popup closes in 0.1 seconds; in the 720 example, a popup at -360 has
        // endProgress 0.5 and closes in 0.05 seconds.
        tweenSlide = Go.to(this.cachedTransform, 0.1f * endProgress, config);
    }

    public void Unspawn()
    {
        // Alpha is reset so that an instance taken from the pool again comes back fully visible.
        this.background.alpha = 1;
        this.conditionIcon.alpha = 1;

        if (this.tweenSlide != null)
        {
            this.tweenSlide.destroy();
            this.tweenSlide = null;
        }


        // 解放
        if (ResourceManager.IsContainsUsed(this.cachedGameObject))
        {
            // Returned to the pool only while the resource manager still counts the object as in
            // use.
            ResourceManager.Unspawn(this.cachedGameObject);
        }
    }

    private void Setup(BattleModel.BattleWinLoseCondition condition, bool isWin)
    {
        // The animation code reads these cached values instead of gameObject and transform.
        this.cachedGameObject = this.gameObject;
        this.cachedTransform = this.transform;

        this.isWin = isWin;

        UIPanel panel = NGUIToolsAOE.GetUIRoot().GetComponent<UIPanel>();
        this.windowSize = panel.GetWindowSize();
        // Both popup heights are measured from minus half the window height.
        float baseY = -this.windowSize.y * 0.5f;
        popupStartPosY = baseY - PopupSlideOffset;
        popupEndPosY = baseY + PopupSlideOffset;

        // 一旦すべての表示を消す
        if (this.conditionNo != null)
        {
            for (int i = 0, cnt = conditionNo.Length; i < cnt; i++)
            {
                this.conditionNo[i].cachedGameObject.SetActive(false);
            }
        }

        if (this.checkMark != null)
        {
            // The check mark and its effect start at zero scale and stay hidden until
            // StartCheckEffect; the effect is expected to be assigned whenever the check mark is.
            this.checkMark.cachedTransform.localScale = Vector3.zero;
            this.checkMarkEffect.cachedTransform.localScale = Vector3.zero;
            this.checkMarkEffect.alpha = 1.0f;
        }

        // 引数がnullなら何もしない
        if (condition != null)
        {
            if (isWin)
            {
                // ConditionIndex must be a valid index into conditionNo; on a loss, no number is
                // shown.
                this.conditionNo[condition.ConditionIndex].cachedGameObject.SetActive(true);
            }

            // The icon sprite depends on both the result and the condition.
            this.conditionIcon.spriteName = DMUtility.GetConditionBackgroundName(isWin, condition);
            this.conditionLabel.text = condition.Description;
        }
    }

    private void CreateShowTimeline()
    {
        Vector3 posLocal = this.cachedTransform.localPosition;
        // Starts one window width to the left, at minus a quarter of the window height.
        posLocal.x = -windowSize.x;
        posLocal.y = -windowSize.y / 4;
        this.cachedTransform.localPosition = posLocal;
        cachedGameObject.SetActive(true);

        this.showTimeline = new GoTweenFlow();
        GoTweenConfig slideInConfig = new GoTweenConfig()
                                      .localPosition(new Vector3(0, posLocal.y, posLocal.z), false)
                                      .setEaseType(GoEaseType.CircOut);
        // Only a win plays the check mark, once the slide-in ends.
        if (isWin)
        {
            slideInConfig.onComplete(_ =>
            {
                this.StartCheckEffect();
            });
        }
        this.showTimeline.insert(0.0f, Go.to(this.cachedTransform, 0.3f, slideInConfig));

        // The label holds in the centre from 0.3 to 2.0 seconds and then leaves to the right over
        // 0.3 seconds, so the whole timeline takes about 2.3 seconds.
        this.showTimeline.insert(2.0f, Go.to(this.cachedTransform, 0.3f,
                                             new GoTweenConfig()
                                             .localPosition(new Vector3(this.windowSize.x, posLocal.y, posLocal.z), false)
                                             .setEaseType(GoEaseType.CircIn)));

        // The callback runs before the timeline is destroyed and the object goes back to the pool.
        this.showTimeline.setOnCompleteHandler(_ =>
        {
            // 必要ならコールバックの指定
            if (this.onComplete != null)
            {
                this.onComplete();
            }

            this.showTimeline.destroy();
            this.showTimeline = null;

            if (ResourceManager.IsPoolManaged(cachedGameObject))
            {
                ResourceManager.Unspawn(cachedGameObject);
            }
        });
    }

    private void StartCheckEffect()
    {
        // The mark shrinks from 2.5 to 1 in 0.1 seconds. The effect grows from zero to 1.5 between
        // 0.1 and 0.6 seconds, and from 0.3 to 0.6 seconds it fades from alpha 1 to 0.
        this.checkMark.cachedTransform.localScale = Vector3.one * 2.5f;
        GoTweenFlow timeline = new GoTweenFlow();
        timeline.insert(0.0f, this.checkMark.cachedTransform.scaleTo(0.1f, 1.0f));
        timeline.insert(0.1f, this.checkMarkEffect.cachedTransform.scaleTo(0.5f, 1.5f));
        timeline.insert(0.3f, Go.to(this.checkMarkEffect.cachedGameObject, 0.3f, new GoTweenConfig().onUpdate(t =>
        {
            // Goes from 0 to 1 over the 0.3-second fade.
            float progress = t.totalElapsedTime / t.duration;
            this.checkMarkEffect.alpha = 1.0f - progress;
        })));
        timeline.setOnCompleteHandler(_ =>
        {
            // No field holds this flow, so it destroys itself when it finishes.
            timeline.destroy();
        });
        timeline.play();
    }
}
