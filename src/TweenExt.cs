/*
 * Extension methods for NGUI tweeners that set start value, end value and duration in one call,
 * then restart the tween forward. Each overload repeats the same steps for a different tween type.
 */
using UnityEngine;

public static class TweenExt
{
	public static void Play(this TweenAlpha tween, float from, float to, float duration)
	{
		tween.from = from;
		tween.to = to;
		tween.duration = duration;
		// Rewinding first makes playback start at the new from value, not at wherever a previous
		// run stopped.
		tween.ResetToBeginning();
		tween.PlayForward();
	}

	public static void Play(this TweenPosition tween, Vector3 from, Vector3 to, float duration)
	{
		tween.from = from;
		tween.to = to;
		tween.duration = duration;
		tween.ResetToBeginning();
		tween.PlayForward();
	}

	/// <summary>
	/// Width and height tweens take whole-pixel integer sizes, unlike the float and vector
	/// overloads.
	/// </summary>
	public static void Play(this TweenWidth tween, int from, int to, float duration)
	{
		tween.from = from;
		tween.to = to;
		tween.duration = duration;
		tween.ResetToBeginning();
		tween.PlayForward();
	}

	public static void Play(this TweenHeight tween, int from, int to, float duration)
	{
		tween.from = from;
		tween.to = to;
		tween.duration = duration;
		tween.ResetToBeginning();
		tween.PlayForward();
	}

	public static void Play(this TweenRotation tween, Vector3 from, Vector3 to, float duration)
	{
		tween.from = from;
		tween.to = to;
		tween.duration = duration;
		tween.ResetToBeginning();
		tween.PlayForward();
	}

	public static void Play(this TweenScale tween, Vector3 from, Vector3 to, float duration)
	{
		tween.from = from;
		tween.to = to;
		tween.duration = duration;
		tween.ResetToBeginning();
		tween.PlayForward();
	}
}
