/*
 * Base behaviour for a popup balloon that slides and fades in on AnimRoot and closes when a touch
 * ends anywhere except on itself. A static reference lets Open close the previously opened balloon
 * first. Initialize must run before each Open, because closing ends by returning this object and
 * AnimRoot to ResourceManager and clearing AnimRoot and ParentTransform. Subclasses hook the
 * OnOpen/OnOpened/OnClose/OnClosed virtuals, which run at the start and end of each tween.
 */
using UnityEngine;

/// <summary>
/// 吹き出しUI
/// </summary>
[RequireComponent(typeof(BoxCollider))]
public abstract class BalloonBase : MonoBehaviour
{
    private readonly float AnimDuration = 0.15f;
    /// <summary>
    /// Distance the balloon travels: depending on pivot, it starts this far below or above its rest
    /// position and closes toward the same side.
    /// </summary>
    private readonly Vector3 popDiff = new Vector3(0, 16f, 0);

    private static BalloonBase currentBalloon;

    /// <summary>
    /// Set by NGUI press and click messages on this object's collider, so the next touch-ended
    /// check in Update skips closing once.
    /// </summary>
    private bool balloonTap;

    private AbstractGoTween openAnim = null;
    private AbstractGoTween closeAnim = null;

    protected bool isAnimation
    {
        get;
        private set;
    }
    
    protected bool isClosed
    {
        get;
        private set;
    }

    public UIWidget AnimRoot
    {
        get;
        private set;
    }

    public Transform ParentTransform
    {
        get;
        private set;
    }

    protected virtual void Update()
    {
        // Touches are not handled while closed or mid-tween, so the tap that opened the balloon
        // cannot close it during the open animation.
        if (isClosed || isAnimation)
        {
            return;
        }

        for (int i = 0; i < Input.touchCount; i++)
        {
            if (Input.GetTouch(i).phase == TouchPhase.Ended)
            {
                // This is a non-forced close, so Close consumes balloonTap instead of closing when
                // the touch was on this balloon.
                Close(false);
                break;
            }
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="animRoot">アニメーションを掛けるRoot。</param>
    /// <param name="parent">親</param>
    public void Initialize(UIWidget animRoot, Transform parent)
    {
        this.AnimRoot = animRoot;
        this.ParentTransform = parent;
        UIWidget w = parent.GetComponentInParent<UIWidget>();
        if (null != w)
        {
            // Places the balloon one depth above the nearest ancestor widget, so depth 5 gives 6;
            // only an ancestor depth of -1, which gives 0, is skipped.
            int layer = w.depth + 1;
            if (layer != 0)
            {
                NGUIToolsAOE.SetWidgetDepthsTo(animRoot.cachedTransform, layer);
            }
        }
        this.balloonTap = false;

        isAnimation = false;
        isClosed = true;
    }

    /// <summary>
    /// 吹き出しを開く
    /// </summary>
    public void Open()
    {        
        if (!isClosed || isAnimation)
        {
            return;
        }

        if (currentBalloon != null)
        {
            currentBalloon.Close();
        }
        currentBalloon = this;

        isClosed = false;
        isAnimation = true;

        OnOpen();

        Vector3 endPos = AnimRoot.cachedTransform.localPosition;

        switch (AnimRoot.pivot)
        {
            case UIWidget.Pivot.BottomLeft:
            case UIWidget.Pivot.Bottom:
            case UIWidget.Pivot.BottomRight:
                // Moves the balloon to its start position; endPos still holds the rest position
                // that the tween returns to.
                AnimRoot.cachedTransform.localPosition -= popDiff;
                break;
            case UIWidget.Pivot.TopLeft:
            case UIWidget.Pivot.Top:
            case UIWidget.Pivot.TopRight:
                AnimRoot.cachedTransform.localPosition += popDiff;
                break;
            default:
                break;
        }

        AnimRoot.alpha = 0.0f;

        var config = new GoTweenConfig()
                    .setEaseType(GoEaseType.QuartOut)
                    .localPosition(endPos, false)
                    .onBegin(tw =>
                    {
                        SoundManager.Instance.PlaySE("Play_UI_BALLOON");
                    })
                    .onUpdate(tw =>
                    {
                        // The fade follows the elapsed fraction of the tween, so alpha reaches 1
                        // as the position arrives.
                        AnimRoot.alpha = Mathf.Lerp(0.0f, 1.0f, tw.totalElapsedTime / tw.totalDuration);
                    })
                    .onComplete(tw =>
                    {
                        AnimRoot.alpha = 1.0f;
                        AnimRoot.cachedTransform.localPosition = endPos;

                        OnOpened();

                        isAnimation = false;

                        openAnim.destroy();
                        openAnim = null;
                    });

        openAnim = Go.to(AnimRoot.cachedTransform, AnimDuration, config);
    }

    /// <summary>
    /// 吹き出しを閉じる
    /// </summary>
    public void Close(bool forcedClose = true, bool isSkipAnimation = false)
    {
        // A close during the open tween first finishes that tween. A close during a close tween
        // finishes it and returns, because CompCloseAnim has already done the release.
        if (isAnimation)
        {
            if (openAnim != null)
            {
                openAnim.complete();
            }

            if (closeAnim != null)
            {
                closeAnim.complete();
                return;
            }
        }

        if (isClosed)
        {
            return;
        }

        // A tap on this balloon is consumed here, which keeps the balloon open through one
        // touch-ended event.
        if (!forcedClose && balloonTap)
        {
            balloonTap = false;
            return;
        }

        isClosed = true;
        isAnimation = true;
        // Cleared before the tween so that another balloon's Open does not try to close this one
        // again.
        currentBalloon = null;

        OnClose();

        Vector3 endPos = AnimRoot.cachedTransform.localPosition;

        switch (AnimRoot.pivot)
        {
            case UIWidget.Pivot.BottomLeft:
            case UIWidget.Pivot.Bottom:
            case UIWidget.Pivot.BottomRight:
                endPos -= popDiff;
                break;
            case UIWidget.Pivot.TopLeft:
            case UIWidget.Pivot.Top:
            case UIWidget.Pivot.TopRight:
                endPos += popDiff;
                break;
            default:
                break;
        }

        AnimRoot.alpha = 1.0f;

        if (isSkipAnimation)
        {
            // Skipping the tween applies the end state at once, including releasing the objects.
            CompCloseAnim(endPos);
        }
        else
        {
            var config = new GoTweenConfig()
                        .setEaseType(GoEaseType.QuartOut)
                        .localPosition(endPos, false)
                        .onUpdate(tw =>
                        {
                            AnimRoot.alpha = Mathf.Lerp(1.0f, 0.0f, tw.totalElapsedTime / tw.totalDuration);
                        })
                        .onComplete(tw =>
                        {
                            CompCloseAnim(endPos);
                        });

            closeAnim = Go.to(AnimRoot.cachedTransform, AnimDuration, config);
        }
    }

    public void CompCloseAnim(Vector3 endPos)
    {
        AnimRoot.alpha = 0.0f;
        AnimRoot.cachedTransform.localPosition = endPos;

        OnClosed();

        isClosed = true;
        isAnimation = false;
        balloonTap = false;

        // 吹き出し情報の開放
        ResourceManager.Unspawn(gameObject);
        // After this AnimRoot and ParentTransform are null, so Initialize must be called again
        // before the next Open.
        ResourceManager.Unspawn(AnimRoot.gameObject);
        AnimRoot = null;
        ParentTransform = null;

        if (closeAnim != null)
        {
            closeAnim.destroy();
            closeAnim = null;
        }
    }

    protected virtual void OnOpen() { }
    protected virtual void OnOpened() { }
    protected virtual void OnClose() { }
    protected virtual void OnClosed() { }

    /// <summary>
    /// NGUI sends OnPress with false on release; both release and click mark the touch as having
    /// landed on this balloon.
    /// </summary>
    private void OnPress(bool isPress)
    {
        if (!isPress)
        {
            balloonTap = true;
        }
    }
    private void OnClick()
    {
        balloonTap = true;
    }
}
