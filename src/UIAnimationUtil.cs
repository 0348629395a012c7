/*
 * Builds GoKit tweens for NGUI widgets, labels, materials and transforms. They cover fades,
 * blinks, color pulses, scale, position and rotation moves, popup and window open/close motions,
 * and integer counters. Many helpers fill a GoTweenConfig whose onBegin, onUpdate and onComplete
 * callbacks write the animated value by hand from the elapsed/total time ratio. Others use a GoKit
 * property such as scale or localPosition. Each config goes to Go.to, or several tweens are
 * wrapped in a looping GoTweenChain or GoTweenFlow. Most tweens carry AnimationId or a
 * caller-given id, and DestroyGoKit, PauseGoKit and ResumeGoKit find them again through
 * Go.tweensWithId.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Holds no per-instance state: every member is static apart from the nested AlphaBlink holder, so
/// a setting such as PopupDuration is shared by all callers.
/// </summary>
public class UIAnimationUtil
{
    /// <summary>
    /// Fixed length in seconds of both OpenPop and ClosePop; it is a mutable static read when each
    /// tween is created, so changing it affects only popups started afterwards.
    /// </summary>
    public static float PopupDuration = 0.35f;

    /// <summary>
    /// Tag set on most tweens and collections built here; DestroyGoKit(AnimationId), PauseGoKit and
    /// ResumeGoKit use it to find them through Go.tweensWithId.
    /// </summary>
    public static readonly int AnimationId = 1;

    public static readonly int AllianceOnlineAnimationId = 10;

    public static readonly int ForcePlayAnimationId = 100;

    /// <summary>
    /// Same value as the literal 0 that PauseGoKit and ResumeGoKit pass to reach tweens under id 0.
    /// </summary>
    private const int DefaultGoTweenId = 0;

    /// <summary>
    /// Builds a two-step chain that fades the label's alpha from 1 to 0 over fadeOutDuration and
    /// then back to 1 over fadeInDuration. A negative fadeInDuration, the default, reuses
    /// fadeOutDuration. The chain is returned without play being called, unlike the BlinkAnimation
    /// overloads, and only the two inner tweens carry AnimationId, not the chain itself.
    /// </summary>
    public static GoTweenChain BlinkingAnimation(
        UILabel animLabel,
        float fadeOutDuration,
        float fadeInDuration = -1,
        bool isLoop = false)
    {
        if (fadeInDuration < 0)
        {
            fadeInDuration = fadeOutDuration;
        }

        // Mathf.Lerp clamps its t to 0..1, so alpha cannot overshoot if totalElapsedTime runs
        // slightly past the duration; with a 0.5 s fade, 0.25 s elapsed gives alpha 0.5 on the way
        // out.
        GoTweenConfig outDuration = new GoTweenConfig().onUpdate(x => animLabel.alpha = Mathf.Lerp(1, 0, x.totalElapsedTime / fadeOutDuration)).setId(AnimationId);
        GoTweenConfig inDuration = new GoTweenConfig().onUpdate(x => animLabel.alpha = Mathf.Lerp(0, 1, x.totalElapsedTime / fadeInDuration)).setId(AnimationId);

        // afterTween carries the fade-out and is appended first; beforeTween carries the fade-in
        // and follows it, so the label ends each pass fully visible.
        GoTween afterTween = new GoTween(animLabel.gameObject, fadeOutDuration, outDuration);
        GoTween beforeTween = new GoTween(animLabel.gameObject, fadeInDuration, inDuration);

        GoTweenChain chain = GetBlinkAnimationContainer(isLoop).append(afterTween).append(beforeTween);
        // Lets Go drop the chain once it completes, which frees a one-shot blink after its single
        // fade-out/fade-in pass.
        chain.autoRemoveOnComplete = true;

        return chain;
    }

    /// <summary>
    /// Shorthand for a repeating label blink with equal fade-out and fade-in times; passing -1
    /// selects the fadeInDuration default.
    /// </summary>
    public static GoTweenChain BlinkingLoopAnimation(
        UILabel animLabel,
        float fadeOutDuration)
    {
        return BlinkingAnimation(animLabel, fadeOutDuration, -1, true);
    }

    /// <summary>
    /// Returns a plain chain for a one-shot blink, or one whose config restarts from the beginning
    /// with -1 iterations, which GoKit uses for endless repetition; neither config carries an id.
    /// </summary>
    private static GoTweenChain GetBlinkAnimationContainer(bool isLoop)
    {
        GoTweenCollectionConfig config = null;
        if (isLoop)
        {
            config = new GoTweenCollectionConfig();
            config.loopType = GoLoopType.RestartFromBeginning;
            config.setIterations(-1);
        }

        GoTweenChain chain = config == null
                                    ? new GoTweenChain()
                                    : new GoTweenChain(config);

        return chain;
    }

    /// <summary>
    /// Starts an endlessly repeating material blink: alpha goes from lastAlpha up to firstAlpha
    /// over duration, then from firstAlpha to lastAlpha over duration, then waits period. Example:
    /// duration 0.5 and period 1 give a 2 s cycle. The optional sound plays once when the method is
    /// called, not on each cycle.
    /// </summary>
    public static GoTweenChain BlinkAnimation(
        Material target, float duration, float period,
        float firstAlpha, float lastAlpha, string soundEffect = "")
    {
        // firstColor snapshots the material color at call time and the tweens reset to it,
        // restoring its RGB and original alpha. currentColor is a captured local shared by all the
        // closures below, so each update changes only its alpha and writes the whole color back.
        Color firstColor = target.color;
        Color currentColor = target.color;

        // Runs second in the chain: resets to firstColor on begin, then fades firstAlpha toward
        // lastAlpha, so the material holds lastAlpha through the trailing period delay.
        GoTweenConfig inDuration = new GoTweenConfig()
                .onBegin(tw => {
                    target.color = firstColor;
                    currentColor = firstColor;
                })
                .onUpdate(tw => {
                    currentColor.a = Mathf.Lerp(firstAlpha, lastAlpha, tw.totalElapsedTime / tw.totalDuration);
                    target.color = currentColor;
                })
                .setId(AnimationId);

        // Runs first in the chain: fades from lastAlpha up to firstAlpha, then onComplete snaps to
        // firstColor, whose alpha is the material's original alpha and not necessarily firstAlpha.
        GoTweenConfig outDuration = new GoTweenConfig()
                .onUpdate(tw => {
                    currentColor.a = Mathf.Lerp(lastAlpha, firstAlpha, tw.totalElapsedTime / tw.totalDuration);
                    target.color = currentColor;
                })
                .onComplete(tw => {
                    target.color = firstColor;
                    currentColor = firstColor;
                })
                .setId(AnimationId);

        // Iterations -1 with RestartFromBeginning loops the whole out, in, delay sequence; this
        // collection config carries no id, unlike the AlphaBlink and UIWidget overloads.
        GoTweenCollectionConfig config = new GoTweenCollectionConfig().setIterations(-1, GoLoopType.RestartFromBeginning);
        GoTweenChain chain = new GoTweenChain(config)
                            .append(new GoTween(target, duration, outDuration))
                            .append(new GoTween(target, duration, inDuration))
                            .appendDelay(period);

        if (!string.IsNullOrEmpty(soundEffect))
        {
            SoundManager.Instance.PlaySE(soundEffect);
        }

        // Started here, so the returned chain is already running.
        chain.play();

        return chain;
    }

    /// <summary>
    /// Drives AlphaBlink.Alpha, a plain value holder, instead of a visual property. Unlike the
    /// Material overload, the chain starts with the period delay, so the first fade begins only
    /// after period seconds; each cycle lasts period plus twice duration, e.g. 1 + 2 × 0.5 = 2 s.
    /// </summary>
    public static GoTweenChain BlinkAnimation(
        AlphaBlink target, float duration, float period,
        float firstAlpha, float lastAlpha = 0f, bool firstAnimIsIn = true, string soundEffect = "")
    {
        // inDuration fades firstAlpha toward lastAlpha after an explicit reset to firstAlpha;
        // outDuration fades lastAlpha back to firstAlpha and snaps to firstAlpha at the end.
        GoTweenConfig inDuration = new GoTweenConfig()
                .onBegin(tw => target.Alpha = firstAlpha)
                .onUpdate(tw => { target.Alpha = Mathf.Lerp(firstAlpha, lastAlpha, tw.totalElapsedTime / tw.totalDuration); })
                .setId(AnimationId);

        GoTweenConfig outDuration = new GoTweenConfig()
                .onUpdate(tw => target.Alpha = Mathf.Lerp(lastAlpha, firstAlpha, tw.totalElapsedTime / tw.totalDuration))
                .onComplete(tw => { target.Alpha = firstAlpha; })
                .setId(AnimationId);

        // Here the collection itself is also tagged with AnimationId, so DestroyGoKit and
        // PauseGoKit reach the chain as well as its tweens.
        GoTweenCollectionConfig config = new GoTweenCollectionConfig().setIterations(-1, GoLoopType.RestartFromBeginning).setId(AnimationId);
        GoTweenChain chain = new GoTweenChain(config)
                            .appendDelay(period);

        // With firstAnimIsIn true, the outDuration tween (lastAlpha to firstAlpha) runs first and
        // each cycle ends, and waits through the next delay, at lastAlpha. With false, the
        // inDuration tween (firstAlpha to lastAlpha) runs first and the value rests at firstAlpha
        // during the delay.
        if (firstAnimIsIn)
        {
            chain.append(new GoTween(target, duration, outDuration))
                 .append(new GoTween(target, duration, inDuration));
        }
        else
        {
            chain.append(new GoTween(target, duration, inDuration))
                 .append(new GoTween(target, duration, outDuration));
        }

        // The sound plays once at call time, not on every loop.
        if (!string.IsNullOrEmpty(soundEffect))
        {
            SoundManager.Instance.PlaySE(soundEffect);
        }

        chain.play();

        return chain;
    }

    /// <summary>
    /// Same blink scheme as the AlphaBlink overload, applied to the widget's alpha. autoPlay
    /// decides whether the chain is started here; when it is false the caller must call play,
    /// though the sound still plays immediately.
    /// </summary>
    public static GoTweenChain BlinkAnimation(
        UIWidget target, float duration, float period,
        float firstAlpha, float lastAlpha = 0, bool firstAnimIsIn = true, string soundEffect = "", bool autoPlay = true)
    {
        GoTweenConfig inDuration = new GoTweenConfig()
                                .onBegin(tw => target.alpha = firstAlpha)
                                .onUpdate(tw => { target.alpha = Mathf.Lerp(firstAlpha, lastAlpha, tw.totalElapsedTime / tw.totalDuration); })
                                .setId(AnimationId);

        GoTweenConfig outDuration = new GoTweenConfig()
                                .onUpdate(tw => target.alpha = Mathf.Lerp(lastAlpha, firstAlpha, tw.totalElapsedTime / tw.totalDuration))
                                .onComplete(tw => { target.alpha = firstAlpha; })
                                .setId(AnimationId);

        GoTweenCollectionConfig config = new GoTweenCollectionConfig().setIterations(-1, GoLoopType.RestartFromBeginning).setId(AnimationId);
        GoTweenChain chain = new GoTweenChain(config)
                            .appendDelay(period);

        if (firstAnimIsIn)
        {
            chain.append(new GoTween(target, duration, outDuration))
                 .append(new GoTween(target, duration, inDuration));
        }
        else
        {
            chain.append(new GoTween(target, duration, inDuration))
                 .append(new GoTween(target, duration, outDuration));
        }

        if (!string.IsNullOrEmpty(soundEffect))
        {
            SoundManager.Instance.PlaySE(soundEffect);
        }

        if (autoPlay)
        {
            chain.play();
        }

        return chain;
    }

    /// <summary>
    /// Loops a color pulse on a label. After startWait it lerps from the call-time color to
    /// changeColor over duration, then back over duration, then idles endWait before restarting.
    /// Example: startWait 0.5, duration 1 and endWait 2 place the tweens at 0.5, 1.5 and 2.5 s, so
    /// each pass lasts 4.5 s. The flow is already playing when returned.
    /// </summary>
    public static AbstractGoTween BlinkColorAnimation(UILabel target, float duration, Color changeColor, float startWait = 0, float endWait = 0)
    {
        GoTweenCollectionConfig config = new GoTweenCollectionConfig().setId(AnimationId).setIterations(-1, GoLoopType.RestartFromBeginning);
        GoTweenFlow flow = new GoTweenFlow(config);
        
        // Read once, so each loop returns to the color the label had when this method was called.
        Color originColor = target.color;
        
        GoTweenConfig color1Setup = new GoTweenConfig()
                .onBegin(tw => target.color = originColor)
                .onUpdate(tw => target.color = Color.Lerp(originColor, changeColor, tw.totalElapsedTime / tw.totalDuration))
                .onComplete(tw => target.color = changeColor)
                .setId(AnimationId);

        GoTweenConfig color2Setup = new GoTweenConfig()
                .onBegin(tw => target.color = changeColor)
                .onUpdate(tw => target.color = Color.Lerp(changeColor, originColor, tw.totalElapsedTime / tw.totalDuration))
                .onComplete(tw => target.color = originColor)
                .setId(AnimationId);

        // Animates no property; it only occupies time so the flow lasts through endWait before it
        // restarts.
        GoTweenConfig waitSetup = new GoTweenConfig().setId(AnimationId);

        flow.insert(startWait, Go.to(target, duration, color1Setup));
        flow.insert(startWait + duration, Go.to(target, duration, color2Setup));
        flow.insert(startWait + duration + duration, Go.to(target, endWait, waitSetup));

        flow.play();

        return flow;
    }

    /// <summary>
    /// Tags the fade with AnimationId; the overload below accepts any id, so a caller can destroy
    /// or pause this fade apart from the others.
    /// </summary>
    public static GoTween FadeIn(
        UIRect animRoot,
        float duration,
        float delay = 0f,
        GoEaseType easeType = GoEaseType.Linear,
        Action callback = null)
    {
        return FadeIn(
            animRoot,
            AnimationId,
            duration,
            delay,
            easeType,
            callback);
    }

    /// <summary>
    /// Alpha is set directly from the elapsed/total ratio on each update rather than through a
    /// tweened property; the transform serves only as the tween's target. Example: a 0.4 s fade at
    /// 0.1 s elapsed sets alpha 0.25. onBegin zeroes alpha, and onComplete forces exactly 1 before
    /// the callback runs.
    /// </summary>
    public static GoTween FadeIn(
        UIRect animRoot,
        int id,
        float duration,
        float delay = 0f,
        GoEaseType easeType = GoEaseType.Linear,
        Action callback = null)
    {
        GoTweenConfig tweenConfig = new GoTweenConfig()
                                   .setDelay(delay)
                                   .setEaseType(easeType)
                                   .onBegin(
                                        tw =>
                                        {
                                            animRoot.alpha = 0;
                                        })
                                   .onUpdate(
                                        tw =>
                                        {
                                            animRoot.alpha = tw.totalElapsedTime / tw.totalDuration;
                                        })
                                   .onComplete(
                                        tw =>
                                        {
                                            animRoot.alpha = 1;

                                            if (callback != null)
                                            {
                                                callback();
                                            }
                                        })
                                    .setId(id);

        // Go.to registers and starts the tween on the transform even though only alpha changes,
        // through the callbacks.
        return Go.to(animRoot.transform, duration, tweenConfig);
    }

    public static GoTween FadeOut(
        UIRect animRoot,
        float duration,
        float delay = 0f,
        GoEaseType easeType = GoEaseType.Linear,
        Action callback = null)
    {
        return FadeOut(
            animRoot,
            AnimationId,
            duration,
            delay,
            easeType,
            callback);
    }

    /// <summary>
    /// Mirror of FadeIn: alpha is 1 on begin and falls as 1 minus the elapsed ratio, so a 0.4 s
    /// fade at 0.3 s shows 0.25; completion forces 0 before the callback.
    /// </summary>
    public static GoTween FadeOut(UIRect animRoot, int id, float duration, float delay = 0f, GoEaseType easeType = GoEaseType.Linear, Action callback = null)
    {
        GoTweenConfig tweenConfig = new GoTweenConfig()
                                    .setDelay(delay)
                                    .setEaseType(easeType)
                                    .onBegin(
                                            tw =>
                                            {
                                                    animRoot.alpha = 1;
                                            })
                                    .onUpdate(
                                            tw =>
                                            {
                                                    animRoot.alpha = 1 - (tw.totalElapsedTime / tw.totalDuration);
                                            })
                                    .onComplete(
                                            tw =>
                                            {
                                                    animRoot.alpha = 0;

                                                    if (callback != null)
                                                    {
                                                            callback();
                                                    }
                                            })
                                    .setId(id);

        return Go.to(animRoot.transform, duration, tweenConfig);
    }

    /// <summary>
    /// Scales the material's call-time alpha down to 0 rather than starting from 1: with alpha 0.8,
    /// the halfway point gives 0.4. The RGB channels stay at their call-time values because
    /// currentColor is captured once and only its alpha changes. Always tagged with AnimationId.
    /// </summary>
    public static GoTween FadeOut(
        Material target, float duration, float delay = 0f, GoEaseType easeType = GoEaseType.Linear,
        Action callback = null)
    {
        Color currentColor = target.color;
        float firstAlpha = currentColor.a;

        GoTweenConfig tweenConfig = new GoTweenConfig()
                                   .setDelay(delay)
                                   .setEaseType(easeType)
                                   .onUpdate(
                                            tw =>
                                            {
                                                currentColor.a = firstAlpha * (1 - (tw.totalElapsedTime / tw.totalDuration));
                                                target.color = currentColor;
                                            })
                                   .onComplete(
                                            tw =>
                                            {
                                                currentColor.a = 0;
                                                target.color = currentColor;

                                                if (callback != null)
                                                {
                                                    callback();
                                                }
                                            })
                                   .setId(AnimationId);

        return Go.to(target, duration, tweenConfig);
    }

    /// <summary>
    /// Hands the rotation to GoKit's rotation property and adds only the callback on completion;
    /// unlike ScaleTo it does not snap a final value itself.
    /// </summary>
    public static GoTween RotationTo(
        UIWidget target,
        Vector3 end,
        float duration,
        float delay = 0f,
        GoEaseType easeType = GoEaseType.Linear,
        Action callback = null)
    {
        GoTweenConfig tweenConfig = new GoTweenConfig()
                                    .rotation(end, true)
                                    .setDelay(delay)
                                    .setEaseType(easeType)
                                    .onComplete(
                                           tw =>
                                           {
                                               if (callback != null)
                                               {
                                                   callback();
                                               }
                                           })
                                    .setId(AnimationId);

        return Go.to(target.transform, duration, tweenConfig);
    }

    /// <summary>
    /// The scale property tween runs from whatever scale the transform has when it begins;
    /// onComplete sets end exactly, so the final scale does not depend on the last frame's
    /// interpolation.
    /// </summary>
    public static GoTween ScaleTo(
        UIWidget target,
        Vector3 end,
        float duration,
        float delay = 0f,
        GoEaseType easeType = GoEaseType.Linear,
        Action callback = null)
    {
        GoTweenConfig tweenConfig = new GoTweenConfig()
                                    .scale(end)
                                    .setDelay(delay)
                                    .setEaseType(easeType)
                                    .onComplete(
                                           tw =>
                                           {
                                               target.transform.localScale = end;

                                               if (callback != null)
                                               {
                                                   callback();
                                               }
                                           })
                                    .setId(AnimationId);

        return Go.to(target.transform, duration, tweenConfig);
    }

    /// <summary>
    /// Same as ScaleTo, except onBegin first snaps the transform to start, so the tween always runs
    /// from start to end regardless of the scale left by earlier animation.
    /// </summary>
    public static GoTween ScaleFromTo(
        UIWidget target,
        Vector3 start,
        Vector3 end,
        float duration,
        float delay = 0f,
        GoEaseType easeType = GoEaseType.Linear,
        Action callback = null)
    {
        GoTweenConfig tweenConfig = new GoTweenConfig()
                                    .scale(end)
                                    .setDelay(delay)
                                    .setEaseType(easeType)
                                    .onBegin(
                                           tw =>
                                           {
                                               target.transform.localScale = start;
                                           })
                                    .onComplete(
                                           tw =>
                                           {
                                               target.transform.localScale = end;

                                               if (callback != null)
                                               {
                                                   callback();
                                               }
                                           })
                                    .setId(AnimationId);

        return Go.to(target.transform, duration, tweenConfig);
    }

    /// <summary>
    /// isLocal picks localPosition or world position for the start snap, the end snap and the
    /// tweened property alike; isRelative is passed only to the tweened property.
    /// </summary>
    public static GoTween PositionFromTo(
        UIWidget target,
        Vector3 start,
        Vector3 end,
        float duration,
        float delay = 0f,
        GoEaseType easeType = GoEaseType.Linear,
        bool isRelative = false,
        bool isLocal = true,
        Action callback = null)
    {
        GoTweenConfig tweenConfig = new GoTweenConfig()
                                    .setDelay(delay)
                                    .setEaseType(easeType)
                                    .onBegin(
                                           tw =>
                                           {
                                               if (isLocal)
                                               {
                                                   target.transform.localPosition = start;
                                               }
                                               else
                                               {
                                                   target.transform.position = start;
                                               }
                                           })
                                    .onComplete(
                                           tw =>
                                           {
                                               if (isLocal)
                                               {
                                                   target.transform.localPosition = end;
                                               }
                                               else
                                               {
                                                   target.transform.position = end;
                                               }

                                               if (callback != null)
                                               {
                                                   callback();
                                               }
                                           })
                                    .setId(AnimationId);

        // Added after the callbacks on the same config object, so the property still takes part in
        // the tween created by Go.to below.
        if (isLocal)
        {
            tweenConfig.localPosition(end, isRelative);
        }
        else
        {
            tweenConfig.position(end, isRelative);
        }

        return Go.to(target.transform, duration, tweenConfig);
    }

    /// <summary>
    /// The start alpha is read when AlphaTo is called, not when the tween begins, so any change to
    /// the widget's alpha during the delay is overwritten by the first update. Example: going from
    /// 0.2 to 1, the halfway point gives 0.6.
    /// </summary>
    public static GoTween AlphaTo(
        UIWidget target,
        float end,
        float duration,
        float delay = 0f,
        GoEaseType easeType = GoEaseType.Linear,
        Action callback = null)
    {
        float currentAlpha = target.alpha;

        GoTweenConfig tweenConfig = new GoTweenConfig()
                                    .setDelay(delay)
                                    .setEaseType(easeType)
                                    .onUpdate(
                                           tw => target.alpha = Mathf.Lerp(currentAlpha, end, tw.totalElapsedTime / tw.totalDuration))
                                    .onComplete(
                                           tw =>
                                           {
                                               target.alpha = end;

                                               if (callback != null)
                                               {
                                                   callback();
                                               }
                                           })
                                    .setId(AnimationId);

        return Go.to(target.transform, duration, tweenConfig);
    }

    /// <summary>
    /// Unlike AlphaTo, onBegin forces start, so the fade always covers start to end whatever alpha
    /// the widget had.
    /// </summary>
    public static GoTween AlphaFromTo(
        UIWidget target,
        float start,
        float end,
        float duration, float delay = 0f,
        GoEaseType easeType = GoEaseType.Linear,
        Action callback = null)
    {
        GoTweenConfig tweenConfig = new GoTweenConfig()
                                    .setDelay(delay)
                                    .setEaseType(easeType)
                                    .onBegin(
                                           tw => target.alpha = start)
                                    .onUpdate(
                                           tw => target.alpha = Mathf.Lerp(start, end, tw.totalElapsedTime / tw.totalDuration))
                                    .onComplete(
                                           tw =>
                                           {
                                               target.alpha = end;

                                               if (callback != null)
                                               {
                                                   callback();
                                               }
                                           })
                                    .setId(AnimationId);

        return Go.to(target.transform, duration, tweenConfig);
    }

    /// <summary>
    /// Fades a popup in while sliding it from local zero to an offset chosen by its pivot and
    /// direction, over PopupDuration with QuartOut easing; isUpDirection false flips the offset
    /// downward.
    /// </summary>
    public static GoTween OpenPop(UIWidget animRoot, float padding, float delay = 0f, bool isUpDirection = true, Action callback = null)
    {
        var endPos = Vector3.zero;
        int checkDirection = isUpDirection ? 1 : -1;

        // Bottom pivots move by padding alone, top pivots by the full height plus padding, and the
        // center pivot by half the height plus padding. Example: Top pivot, height 100, padding 10
        // and upward gives endPos.y 110; downward gives -110. Left, Right and any other pivot
        // leave endPos at zero, so the popup only fades.
        switch (animRoot.pivot)
        {
            case UIWidget.Pivot.BottomLeft:
            case UIWidget.Pivot.Bottom:
            case UIWidget.Pivot.BottomRight:
                endPos.y += (padding * checkDirection);
                break;

            case UIWidget.Pivot.TopLeft:
            case UIWidget.Pivot.Top:
            case UIWidget.Pivot.TopRight:
                endPos.y += ((animRoot.height + padding) * checkDirection);
                break;

            case UIWidget.Pivot.Center:
                endPos.y += (((animRoot.height / 2) + padding) * checkDirection);
                break;

            default:
                break;
        }

        GoTweenConfig tweenConfig = new GoTweenConfig()
                                    .setDelay(delay)
                                    .setEaseType(GoEaseType.QuartOut)
                                    .localPosition(endPos)
                                    .onBegin(
                                           tw =>
                                           {
                                               // Resets the position to zero at begin, so the slide
                                               // always starts from the widget's local origin.
                                               animRoot.alpha = 0f;
                                               animRoot.transform.localPosition = Vector3.zero;
                                           })
                                    .onUpdate(
                                           tw =>
                                           {
                                               animRoot.alpha = tw.totalElapsedTime / tw.totalDuration;
                                           })
                                    .onComplete(
                                           tw =>
                                           {
                                               animRoot.alpha = 1f;
                                               animRoot.transform.localPosition = endPos;

                                               if (callback != null)
                                               {
                                                   callback();
                                               }
                                           })
                                    .setId(AnimationId);

        return Go.to(animRoot.transform, PopupDuration, tweenConfig);
    }

    /// <summary>
    /// Reverse of OpenPop: slides back to local zero while fading from 1 to 0 over PopupDuration.
    /// No padding or pivot is needed because the destination is always zero.
    /// </summary>
    public static GoTween ClosePop(UIWidget animRoot, float delay = 0f, Action callback = null)
    {
        GoTweenConfig tweenConfig = new GoTweenConfig()
                                    .setDelay(delay)
                                    .setEaseType(GoEaseType.QuartOut)
                                    .localPosition(Vector3.zero)
                                    .onBegin(
                                           tw =>
                                           {
                                               animRoot.alpha = 1f;
                                           })
                                    .onUpdate(
                                           tw =>
                                           {
                                               animRoot.alpha = 1 - (tw.totalElapsedTime / tw.totalDuration);
                                           })
                                    .onComplete(
                                           tw =>
                                           {
                                               animRoot.alpha = 0f;
                                               animRoot.transform.localPosition = Vector3.zero;

                                               if (callback != null)
                                               {
                                                   callback();
                                               }
                                           })
                                    .setId(AnimationId);

        return Go.to(animRoot.transform, PopupDuration, tweenConfig);
    }

    /// <summary>
    /// Tweens localPosition to endPos and offers three hooks: beginCallback on begin,
    /// delayStartCallback once on the first update, and completeCallback after the final position
    /// is forced.
    /// </summary>
    public static GoTween MoveToTarget(
        Transform transform,
        Vector3 endPos,
        float duration,
        float delay = 0f,
        Action beginCallback = null,
        Action completeCallback = null,
        Action delayStartCallback = null,
        GoEaseType easeType = GoEaseType.Linear)
    {
        // Captured flag shared with the update closure; it limits delayStartCallback to the first
        // update this tween delivers.
        bool isDelayStart = false;

        GoTweenConfig tweenConfig = new GoTweenConfig()
                                    .setDelay(delay)
                                    .setEaseType(easeType)
                                    .localPosition(endPos)
                                    .onBegin(
                                           tw =>
                                           {
                                               if (beginCallback != null)
                                               {
                                                   beginCallback();
                                               }
                                           })
                                    .onUpdate(
                                           tw =>
                                           {
                                               if (!isDelayStart)
                                               {
                                                   isDelayStart = true;
                                                   if (delayStartCallback != null)
                                                   {
                                                       delayStartCallback();
                                                   }
                                               }
                                           }
                                          )
                                    .onComplete(
                                           tw =>
                                           {
                                               transform.localPosition = endPos;

                                               if (completeCallback != null)
                                               {
                                                   completeCallback();
                                               }
                                           })
                                    .setId(AnimationId);

        return Go.to(transform, duration, tweenConfig);
    }

    /// <summary>
    /// Pops a window in: the scale is set to 0.9 at once, then a flow runs two scaleTo steps
    /// inserted at 0 and 0.084 s. The flow has autoRemoveOnComplete off and destroys itself in its
    /// completion handler after calling onComplete.
    /// </summary>
    public static GoTweenFlow OpenWindow(Transform transform, Action onComplete = null)
    {
        // Set before the flow is built, so the first scale step starts from 0.9.
        transform.localScale = new Vector3(0.9f, 0.9f, 1.0f);

        GoTweenCollectionConfig tweenCollectionConfig = new GoTweenCollectionConfig()
                                                        .setId(AnimationId);

        GoTweenFlow tween = new GoTweenFlow(tweenCollectionConfig);

        GoTween tweenToLargeSize = GoKitTweenExtensions.scaleTo(transform, 0.084f, 0.97f);
        GoTween tweenToNormalSize = GoKitTweenExtensions.scaleTo(transform, 0.042f, 1.0f);

        tween.insert(0f, tweenToLargeSize);
        tween.insert(0.084f, tweenToNormalSize);

        // Keeps Go from removing the flow by itself; the handler below calls destroy after
        // onComplete, so cleanup runs once, from that handler.
        tween.autoRemoveOnComplete = false;
        tween.setOnCompleteHandler(
               (t) =>
               {
                   if (onComplete != null)
                   {
                       onComplete();
                   }

                   tween.destroy();
               });

        tween.play();

        return tween;
    }

    /// <summary>
    /// Same two-step flow as OpenWindow with a different second step. On completion the scale is
    /// set to zero, hiding the window, before onComplete runs and the flow is destroyed.
    /// </summary>
    public static GoTweenFlow CloseWindow(Transform transform, Action onComplete = null)
    {
        GoTweenCollectionConfig tweenCollectionConfig = new GoTweenCollectionConfig()
                                                        .setId(AnimationId);

        GoTweenFlow tween = new GoTweenFlow(tweenCollectionConfig);

        GoTween tweenToLargeSize = GoKitTweenExtensions.scaleTo(transform, 0.084f, 0.97f);
        GoTween tweenToSmallSize = GoKitTweenExtensions.scaleTo(transform, 0.042f, 0.9f);

        tween.insert(0f, tweenToLargeSize);
        tween.insert(0.084f, tweenToSmallSize);
        tween.setOnCompleteHandler((t) =>
                                   {
                                       transform.localScale = Vector3.zero;

                                       if (onComplete != null)
                                       {
                                           onComplete();
                                       }

                                       tween.destroy();
                                   });

        tween.autoRemoveOnComplete = false;

        tween.play();

        return tween;
    }

    /// <summary>
    /// Counts an integer from "from" to "to" by flooring a lerp of the elapsed ratio, so
    /// intermediate values round down: 0 to 10 at 0.99 gives 9, and 10 to 0 at 0.25 gives 7.
    /// onComplete reports "to" explicitly, so the last value is exact, and then runs onComplete if
    /// one was given.
    /// </summary>
    public static GoTween ValueTo(Transform target, float time, float delay, int from, int to, Action<int> onUpdate, Action onComplete = null)
    {
        GoTweenConfig tweenConfig = new GoTweenConfig()
                                    .setDelay(delay)
                                    .onUpdate(tw => onUpdate(Mathf.FloorToInt(Mathf.Lerp(from, to, tw.totalElapsedTime / tw.totalDuration))))
                                    .onComplete(
                                           tw =>
                                           {
                                               onUpdate(to);

                                               if (onComplete == null)
                                               {
                                                   return;
                                               }

                                               onComplete();
                                           })
                                    .setId(AnimationId);

        return Go.to(target, time, tweenConfig);
    }

    /// <summary>
    /// Starts an independent, already playing blink chain for each material with shared settings
    /// and returns the chains in input order, one per target.
    /// </summary>
    public static IList<GoTweenChain> BulkBlinkAnimation(
        IList<Material> targets, float duration, float period,
        float firstAlpha, float lastAlpha)
    {
        IList<GoTweenChain> results = new List<GoTweenChain>(targets.Count);

        foreach (Material target in targets)
        {
            results.Add(BlinkAnimation(target, duration, period,
                firstAlpha, lastAlpha));
        }

        return results;
    }

    /// <summary>
    /// Destroys every tween Go reports under animationId; a null or empty result does nothing, and
    /// the count is read once before the loop.
    /// </summary>
    public static void DestroyGoKit(int animationId)
    {
        List<AbstractGoTween> tList = Go.tweensWithId(animationId);

        if ((tList == null) || (tList.Count == 0))
        {
            return;
        }

        for (int i = 0, n = tList.Count; i < n; ++i)
        {
            AbstractGoTween t = tList[i];
            t.destroy();
        }
    }

        /// <summary>
        /// Pauses running tweens under three ids: 0, this class's AnimationId and
        /// GoKitTweenExtensions.AnimationId; tweens tagged with any other id keep running.
        /// </summary>
        public static void PauseGoKit()
        {
            PauseGoTweenById(0);
            PauseGoTweenById(AnimationId);
            PauseGoTweenById(GoKitTweenExtensions.AnimationId);
        }

        /// <summary>
        /// Resumes paused tweens under the same three ids. Only the state is checked, so tweens
        /// paused by other code are resumed too.
        /// </summary>
        public static void ResumeGoKit()
        {
            ResumeGoTweenById(0);
            ResumeGoTweenById(AnimationId);
            ResumeGoTweenById(GoKitTweenExtensions.AnimationId);
        }

        /// <summary>
        /// A null list returns early and an empty one skips the loop; any tween not in the Running
        /// state is left alone, so nothing is paused twice.
        /// </summary>
        private static void PauseGoTweenById(int animationId)
        {
            List<AbstractGoTween> tweenList = Go.tweensWithId(animationId);

            if (tweenList == null)
            {
                return;
            }

            for (int i = 0, iMax = tweenList.Count; i < iMax; ++i)
            {
                AbstractGoTween tween = tweenList[i];

                if (tween.state != GoTweenState.Running)
                {
                    continue;
                }

                tween.pause();
            }
        }

        /// <summary>
        /// Calls play only on tweens in the Paused state; tweens in any other state are skipped.
        /// </summary>
        private static void ResumeGoTweenById(int animationId)
        {
            List<AbstractGoTween> tweenList = Go.tweensWithId(animationId);

            if (tweenList == null)
            {
                return;
            }

            for (int i = 0, iMax = tweenList.Count; i < iMax; ++i)
            {
                AbstractGoTween tween = tweenList[i];

                if (tween.state != GoTweenState.Paused)
                {
                    continue;
                }

                tween.play();
            }
        }

        /// <summary>
        /// Bare value holder used as the tween target of the AlphaBlink BlinkAnimation overload,
        /// whose callbacks write Alpha; nothing in this class reads it back.
        /// </summary>
        public class AlphaBlink
    {
        public float Alpha { get; set; }
    }
}
