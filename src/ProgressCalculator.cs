/*
 * Animates a value toward a target in equal steps, one per GetCalculatedValue call, for a
 * bar-style display. The step is remain / (duration * 30), assuming 30 calls a second: current 0,
 * gained 90, duration 3 gives 1 per call and 90 calls. The last step takes exactly what remains,
 * and onFull fires once when the value reaches max.
 */
using System;
using UnityEngine;

public class ProgressCalculator
{
	private const float FrameRate = 30f;
	private const float DefaultDuration = 3f;

	private float endResult;
	private float value;

	private float minValue;
	private float maxValue;
	private float remain;
	private float updateSpeed;
	private Action onFull;

	public ProgressCalculator(float current, float gained, float duration = DefaultDuration, float max = float.MaxValue, float min = 0.0f, Action onFull = null)
	{
		endResult = Mathf.Clamp(current + gained, min, max);
		value = current;
		remain = gained;

		minValue = min;
		maxValue = max;
		this.onFull = onFull;
		CalculateSpeed(duration);
	}

	public bool HasRemain { get { return (remain != 0.0f); } }
	public float EndResult { get { return endResult; } }

	/// <summary>
	/// The speed is recomputed from the whole remaining amount: 30 left plus 60 gained over 3
	/// seconds gives 90 / 90 = 1 per call.
	/// </summary>
	public void AppendRemain(float gained, float duration = DefaultDuration)
	{
		endResult = Mathf.Clamp(endResult + gained, minValue, maxValue);
		remain += gained;
		CalculateSpeed(duration);
	}

	public void ChangeRange(float min, float max, Action onFull = null)
	{
		minValue = min;
		maxValue = max;
		this.onFull = onFull;
	}

	public float GetCalculatedValue()
	{
		// Absolute values let negative gains count down with the same logic.
		if (Mathf.Abs(remain) > Mathf.Abs(updateSpeed))
		{
			value += updateSpeed;
			remain -= updateSpeed;
		}
		else
		{
			value += remain;
			remain = 0.0f;
		}

		if (value >= maxValue && onFull != null)
		{
			onFull();
			onFull = null;
		}

		// While steps remain the value is clamped to the range; once done it returns the
		// precomputed clamped target.
		return HasRemain ? Mathf.Clamp(value, minValue, maxValue) : endResult;
	}

	public float GetCalculatedRatioValue()
	{
		return (GetCalculatedValue() - minValue) / (maxValue - minValue);
	}

	private void CalculateSpeed(float duration)
	{
		updateSpeed = remain / (duration * FrameRate);
	}
}
