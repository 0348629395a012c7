/*
 * Builds alpha tweens for any IUITweenSupport object: fade-in runs 0 to 1 and fade-out runs 1 to
 * 0. The overloads without a name use the object's full type name as the tween key, then pass to
 * the named versions, which build the shared parameters and start the tween.
 */
using UnityEngine;

public static class UIFadeSupport
{
	private const float MinAlpha = 0.0F;

	private const float MaxAlpha = 1.0F;

	public static void FadeIn(
		this IUITweenSupport obj, 
		float time, 
		float delay, 
		string onUpdate, 
		string onComplete, 
		GameObject target, 
		iTween.EaseType easeType = iTween.EaseType.linear)
	{
		// The full type name is used as the key, so every instance of one type shares it; pass an
		// explicit name to tell instances apart.
		var uniqueKey = obj.GetType().FullName;
		FadeIn(obj, uniqueKey, time, delay, onUpdate, onComplete, target, easeType);
	}

	public static void FadeIn(
		this IUITweenSupport obj, 
		string name,
		float time, 
		float delay, 
		string onUpdate, 
		string onComplete, 
		GameObject target, 
		iTween.EaseType easeType = iTween.EaseType.linear)
	{
		var param = UITweenSupport.TweenValueParams(
			obj, name, MinAlpha, MaxAlpha, time, delay, 
			onUpdate, onComplete, target);
		// The easing is set on the built parameters afterwards, so the chosen ease type is the one
		// the tween uses.
		param["easetype"] = easeType;
		UITweenSupport.TweenValueTo(obj, param);
	}

	public static void FadeOut(
		this IUITweenSupport obj, 
		float time, 
		float delay, 
		string onUpdate, 
		string onComplete, 
		GameObject target, 
		iTween.EaseType easeType = iTween.EaseType.linear)
	{
		var uniqueKey = obj.GetType().FullName;
		FadeOut(obj, uniqueKey, time, delay, onUpdate, onComplete, target, easeType);
	}

	public static void FadeOut(
		this IUITweenSupport obj, 
		string name,
		float time, 
		float delay, 
		string onUpdate, 
		string onComplete, 
		GameObject target, 
		iTween.EaseType easeType = iTween.EaseType.linear)
	{
		var param = UITweenSupport.TweenValueParams(
			obj, name, MaxAlpha, MinAlpha, time, delay, 
			onUpdate, onComplete, target);
		param["easetype"] = easeType;
		UITweenSupport.TweenValueTo(obj, param);
	}
}
