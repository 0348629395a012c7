/*
 * Extension methods that set a target's local scale to a start value, then start an iTween scale
 * toward an end value. Overloads without a name use the full name of the caller's runtime type.
 * Float overloads become uniform vectors. Every overload ends in the named Vector3 overload, which
 * adds the ease type to the parameters from UITweenSupport.TweenScaleParams before calling
 * TweenScaleTo.
 */
using UnityEngine;

public static class UIScalingSupport {
	public static void TweenScale(this IUITweenSupport obj, Vector3 from, Vector3 to, float time, float delay, string onComplete, GameObject target, iTween.EaseType easeType = iTween.EaseType.linear) {
		var name = obj.GetType().FullName;
		TweenScale(obj, name, from, to, time, delay, onComplete, target, easeType);
	}

	public static void TweenScale(this IUITweenSupport obj, float from, float to, float time, float delay, string onComplete, GameObject target, iTween.EaseType easeType = iTween.EaseType.linear) {
		var name = obj.GetType().FullName;
		TweenScale(obj, name, from, to, time, delay, onComplete, target, easeType);
	}
	
	public static void TweenScale(this IUITweenSupport obj, string name, Vector3 from, Vector3 to, float time, float delay, string onComplete, GameObject target, iTween.EaseType easeType = iTween.EaseType.linear) {
		// Setting the scale first makes the tween start from the given value and not from the
		// current scale.
		target.transform.localScale = from;
		var param = UITweenSupport.TweenScaleParams(obj, name, to, time, delay, onComplete, target);
		param["easetype"] = easeType;

		UITweenSupport.TweenScaleTo(obj, param);
	}
	
	public static void TweenScale(this IUITweenSupport obj, string name, float from, float to, float time, float delay, string onComplete, GameObject target, iTween.EaseType easeType = iTween.EaseType.linear) {
		// For example, from 0.5 becomes (0.5, 0.5, 0.5).
		TweenScale(obj, name, Vector3.one * from, Vector3.one * to, time, delay, onComplete, target, easeType);
	}
}
