/*
 * Extension methods on IUITweenSupport that place an object at a start local position and then
 * tween it to an end position with iTween, through TweenMoveParams and TweenMoveTo. Overloads
 * without a name use the caller's full type name as the tween name, the same name StopTween
 * cancels. Overloads that take a moveTarget move that object while sending the completion callback
 * to target.
 */
using System.Collections;
using UnityEngine;
using Debug = System.Diagnostics.Debug;

/*!
 * Slide functions for easing calls based off of UITween
 * 
 */


public static class UISlideSupport
{
    #region slide for simple UI
    public static void Slide(this IUITweenSupport obj, Vector3 from, Vector3 to, float time, float delay, string onComplete, GameObject target, iTween.EaseType easeType = iTween.EaseType.linear)
    {
        string name = obj.GetType().FullName;
        obj.Slide(name, from, to, time, delay, onComplete, target, easeType);
    }
    public static void Slide(this IUITweenSupport obj, Vector3 from, Vector3 to, float time, float delay, string onComplete, GameObject target, GameObject moveTarget, iTween.EaseType easeType = iTween.EaseType.linear)
    {
        string name = obj.GetType().FullName;
        obj.Slide(name, from, to, time, delay, onComplete, target, moveTarget, easeType);
    }

    public static void Slide(this IUITweenSupport obj, string name, Vector3 from, Vector3 to, float time, float delay, string onComplete, GameObject target, iTween.EaseType easeType = iTween.EaseType.linear)
    {
        // The start position is applied immediately, so the object sits at from for the whole
        // delay.
        target.transform.localPosition = from;

        Hashtable ht = obj.TweenMoveParams(name, to, time, delay, onComplete, target);
        // Easing is added afterwards because TweenMoveParams does not set it.
        ht["easetype"] = easeType;

        obj.TweenMoveTo(target, ht);
    }
    public static void Slide(this IUITweenSupport obj, string name, Vector3 from, Vector3 to, float time, float delay, string onComplete, GameObject target, GameObject moveTarget, iTween.EaseType easeType = iTween.EaseType.linear)
    {
        // Only moveTarget is positioned and moved; target just receives the onComplete message.
        moveTarget.transform.localPosition = from;

        Hashtable ht = obj.TweenMoveParams(name, to, time, delay, onComplete, target);
        ht["easetype"] = easeType;

        obj.TweenMoveTo(moveTarget, ht);
    }

    #endregion

}
