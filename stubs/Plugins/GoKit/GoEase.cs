// Stand-in for the GoKit tween library: GoEaseType and the ease functions (t, from, change,
// duration), GoTweenUtils, GoEaseQuadratic/Cubic/Exponential and the Transform extensions
// (scaleTo, localPositionTo, shake), written from the calls in src/.
using System;
using UnityEngine;

public enum GoEaseType
{
	/// <summary>
	/// This stub has only these ease types, while GoKit's own enum also includes others, such as
	/// the sine eases.
	/// </summary>
	Linear, QuadIn, QuadOut, CubicOut, CubicInOut, QuartOut, QuintOut, ExpoIn, ExpoOut,
	CircIn, CircOut, ElasticOut, BackIn, BackOut, BackInOut, BounceOut, Punch,
	OutCubic = CubicOut, EaseOut = QuadOut, BackEaseOut = BackOut, BackEaseInOut = BackInOut
}

public enum GoShakeType { Position }

public static class GoEaseQuadratic
{
	public static float EaseOut(float t, float b, float c, float d) { t /= d; return -c * t * (t - 2f) + b; }
}

public static class GoEaseCubic
{
	public static float EaseOut(float t, float b, float c, float d) { t = t / d - 1f; return c * (t * t * t + 1f) + b; }
}

public static class GoEaseExponential
{
	public static float EaseIn(float t, float b, float c, float d) { return t <= 0f ? b : c * (float)Math.Pow(2, 10 * (t / d - 1f)) + b; }
}

public static class GoTweenUtils
{
	const float Back = 1.70158f;

	static float bounceOut(float t, float b, float c, float d)
	{
		t /= d;
		if (t < 1f / 2.75f) return c * (7.5625f * t * t) + b;
		if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return c * (7.5625f * t * t + 0.75f) + b; }
		if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return c * (7.5625f * t * t + 0.9375f) + b; }
		t -= 2.625f / 2.75f;
		return c * (7.5625f * t * t + 0.984375f) + b;
	}

	public static Func<float, float, float, float, float> easeFunctionForType(GoEaseType easeType, AbstractGoTween tween = null)
	{
		switch (easeType) {
		case GoEaseType.QuadIn: return (t, b, c, d) => { t /= d; return c * t * t + b; };
		case GoEaseType.QuadOut: return GoEaseQuadratic.EaseOut;
		case GoEaseType.CubicOut: return GoEaseCubic.EaseOut;
		case GoEaseType.CubicInOut: return (t, b, c, d) => { t /= d / 2f; if (t < 1f) return c / 2f * t * t * t + b; t -= 2f; return c / 2f * (t * t * t + 2f) + b; };
		case GoEaseType.QuartOut: return (t, b, c, d) => { t = t / d - 1f; return -c * (t * t * t * t - 1f) + b; };
		case GoEaseType.QuintOut: return (t, b, c, d) => { t = t / d - 1f; return c * (t * t * t * t * t + 1f) + b; };
		case GoEaseType.ExpoIn: return GoEaseExponential.EaseIn;
		case GoEaseType.ExpoOut: return (t, b, c, d) => t >= d ? b + c : c * (1f - (float)Math.Pow(2, -10 * t / d)) + b;
		case GoEaseType.CircIn: return (t, b, c, d) => { t /= d; return -c * ((float)Math.Sqrt(Math.Max(0f, 1f - t * t)) - 1f) + b; };
		case GoEaseType.CircOut: return (t, b, c, d) => { t = t / d - 1f; return c * (float)Math.Sqrt(Math.Max(0f, 1f - t * t)) + b; };
		case GoEaseType.ElasticOut: return (t, b, c, d) => {
			if (t <= 0f) return b;
			t /= d;
			if (t >= 1f) return b + c;
			float p = d * 0.3f, s = p / 4f;
			return c * (float)Math.Pow(2, -10 * t) * (float)Math.Sin((t * d - s) * (2 * Math.PI) / p) + c + b;
		};
		case GoEaseType.BackIn: return (t, b, c, d) => { t /= d; return c * t * t * ((Back + 1f) * t - Back) + b; };
		case GoEaseType.BackOut: return (t, b, c, d) => { t = t / d - 1f; return c * (t * t * ((Back + 1f) * t + Back) + 1f) + b; };
		case GoEaseType.BackInOut: return (t, b, c, d) => {
			float s = Back * 1.525f;
			t /= d / 2f;
			if (t < 1f) return c / 2f * (t * t * ((s + 1f) * t - s)) + b;
			t -= 2f;
			return c / 2f * (t * t * ((s + 1f) * t + s) + 2f) + b;
		};
		case GoEaseType.BounceOut: return bounceOut;
		// Rises to the full change and falls back to the start by the end of the duration.
		case GoEaseType.Punch: return (t, b, c, d) => t <= 0f || t >= d ? b : c * (float)Math.Sin(Math.PI * t / d) + b;
		default: return (t, b, c, d) => c * t / d + b;
		}
	}

	public static Vector3 unclampedVector3Lerp(Vector3 from, Vector3 delta, float t)
	{
		return from + delta * t;
	}
}

public static class GoKitTweenExtensions
{
	public const int AnimationId = 2;

	public static GoTween scaleTo(this Transform self, float duration, float endScale, bool isRelative = false)
	{
		return scaleTo(self, duration, new Vector3(endScale, endScale, endScale), isRelative);
	}

	public static GoTween scaleTo(this Transform self, float duration, Vector3 endScale, bool isRelative = false)
	{
		return Go.to(self, duration, new GoTweenConfig().scale(endScale, isRelative).setId(AnimationId));
	}

	public static GoTween localPositionTo(this Transform self, float duration, Vector3 endPosition, bool isRelative = false, System.Action onComplete = null)
	{
		var config = new GoTweenConfig().localPosition(endPosition, isRelative).setId(AnimationId);
		if (onComplete != null) config.onComplete(tween => onComplete());
		return Go.to(self, duration, config);
	}

	// Jitters the position within +-magnitude, fading out over the duration, then puts it back.
	public static GoTween shake(this Transform self, float duration, Vector3 shakeMagnitude, GoShakeType shakeType = GoShakeType.Position, int frameMod = 1, bool useLocalProperties = false)
	{
		// The shakeType argument is ignored, so only position or local position is ever shaken,
		// while in GoKit the shake type chooses among position, scale and rotation.
		var property = new GoTweenProperty(useLocalProperties ? "localPosition" : "position", shakeMagnitude, false, null);
		object lastOffset = null;
		property.custom = (rest, magnitude, t) => {
			if (t >= 1f) return rest;
			if (lastOffset != null && frameMod > 1 && Time.frameCount % frameMod != 0) return lastOffset;
			var m = (Vector3)magnitude * (1f - t);
			lastOffset = (Vector3)rest + new Vector3(UnityEngine.Random.Range(-m.x, m.x), UnityEngine.Random.Range(-m.y, m.y), UnityEngine.Random.Range(-m.z, m.z));
			return lastOffset;
		};
		var tween = new GoTween(self, duration, property, AnimationId);
		Go.addTween(tween);
		tween.play();
		return tween;
	}
}
