/*
 * Extension methods on IUITweenSupport that build iTween argument Hashtables for value, move and
 * scale tweens, and that start or stop those tweens. Each Params method fills the keys iTween
 * reads, and the matching To method launches the tween. Value and scale tweens run on the
 * GameObject stored under "oncompletetarget", so the table needs one there. Tweens are named so
 * that StopTween can cancel them by the caller's full type name.
 */
using System.Collections;
using UnityEngine;

/*!
 * General support functions for easing calls based off of UITween
 * 
 */

public static class UITweenSupport
{
    #region value (alpha)

    public static void TweenValueTo(this IUITweenSupport obj, Hashtable tweenParams)
    {
        // The tween runs on the object under "oncompletetarget"; the lookup gives null if the key
        // is missing or holds something that is not a GameObject.
        var onUpdateTarget = tweenParams["oncompletetarget"] as GameObject;
        iTween.ValueTo(onUpdateTarget, tweenParams);
    }

    public static Hashtable TweenValueParams(this IUITweenSupport obj, string name, float from, float to, float time, float delay, string onUpdate, string onComplete, GameObject target)
    {
        var hashTable = new Hashtable();
        hashTable["name"]               = name;
        hashTable["from"]               = from;
        hashTable["to"]                 = to;
        hashTable["time"]               = time;
        hashTable["delay"]              = delay;
        hashTable["onupdate"]           = onUpdate;
        // The same target receives both the onupdate and the oncomplete messages.
        hashTable["onupdatetarget"]     = target;
        hashTable["oncomplete"]         = onComplete;
        hashTable["oncompletetarget"]   = target;
        return hashTable;
    }

    #endregion

    #region Move

    public static void TweenMoveTo(this IUITweenSupport obj, GameObject moveTarget, Hashtable tweenParams)
    {
        iTween.MoveTo(moveTarget, tweenParams);
    }

    public static Hashtable TweenMoveParams(this IUITweenSupport obj, string name, Vector3 to, float time, float delay, string onComplete, GameObject target)
    {
        var hashTable = new Hashtable();
        hashTable["name"]               = name;
        hashTable["position"]           = to;
        hashTable["time"]               = time;
        hashTable["delay"]              = delay;
        hashTable["oncomplete"]         = onComplete;
        hashTable["oncompletetarget"]   = target;
        // With "islocal" set, the position is applied in local space.
        hashTable["islocal"]            = true;
        return hashTable;
    }

    #endregion

    #region scale


    public static void TweenScaleTo(this IUITweenSupport obj, Hashtable tweenParams)
    {
        var onUpdateTarget = tweenParams["oncompletetarget"] as GameObject;
        iTween.ScaleTo(onUpdateTarget, tweenParams);
    }

    public static Hashtable TweenScaleParams(this IUITweenSupport obj, string name, Vector3 to, float time, float delay, string onComplete, GameObject target)
    {
        var hashTable = new Hashtable();
        hashTable["name"] = name;
        hashTable["scale"] = to;
        hashTable["time"] = time;
        hashTable["delay"] = delay;
        hashTable["oncomplete"] = onComplete;
        hashTable["oncompletetarget"] = target;
        // The scale tween is also flagged local.
        hashTable["islocal"] = true;
        return hashTable;
    }

    #endregion

    #region cancel tween

    public static void StopTween(this IUITweenSupport obj)
    {
        // This is the default name the UISlideSupport overloads give their tweens, so this call
        // stops those tweens.
        string name = obj.GetType().FullName;
        obj.StopTweenByName(name);
    }

    public static void StopTweenByName(this IUITweenSupport obj, string name)
    {
        iTween.StopByName(name);
    }

    #endregion
}
