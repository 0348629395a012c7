/*
 * Replaces UnityEngine.Debug for this project's code with a static class of the same name.
 * Warnings, errors and exceptions pass straight to Unity's logger. Log, Trace and the drawing
 * calls are marked Conditional, so their call sites are removed from builds lacking the matching
 * symbol. Trace shares prevLogTime with the static constructor and prefixes each message with the
 * seconds since the previous trace.
 */
using System;
using System.Diagnostics;
using UnityEngine;

public static class Debug
{
	private static double prevLogTime = 0.0f;
	private static bool isClocked = true;
	private static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	static Debug()
	{
		// Seeds the trace clock so the first Trace shows the time since the class was first used.
		if (isClocked)
			prevLogTime = (DateTime.Now.ToUniversalTime() - UNIX_EPOCH).TotalSeconds;
	}

	public static bool isDebugBuild
	{
		get { return UnityEngine.Debug.isDebugBuild; }
	}

	/// <summary>
	/// Call sites, including the evaluation of their arguments, exist only when UNITY_EDITOR is
	/// defined.
	/// </summary>
	[Conditional("UNITY_EDITOR")]
	public static void Log(object msg)
	{
	}

	public static void LogWarning(object msg)
	{
		UnityEngine.Debug.LogWarning(msg);
	}

	public static void LogError(object msg)
	{
		UnityEngine.Debug.LogError(msg);
	}

	public static void LogError(object msg, UnityEngine.Object context)
	{
		UnityEngine.Debug.LogError(msg, context);
	}

	public static void LogException(System.Exception exception)
	{
		UnityEngine.Debug.LogException(exception);
	}

	public static void LogException(System.Exception exception, UnityEngine.Object context)
	{
		UnityEngine.Debug.LogException(exception, context);
	}

	/// <summary>
	/// Logs the trace.
	/// </summary>
	/// <param name="msg">Message.</param>
	[Conditional("DEBUG")]
	public static void Trace(object msg)
	{
		if (isClocked)
		{
			double now = (DateTime.Now.ToUniversalTime() - UNIX_EPOCH).TotalSeconds;
			double diff = now - prevLogTime;
			double pow = Math.Pow(10.0, 2);
			double floot;
			// Truncates toward zero at two decimals: a gap of 1.2345 seconds shows as [1.23], and
			// -0.019 shows as [-0.01].
			if (diff > 0.0)
				floot = Math.Floor(diff * pow) / pow;
			else
				floot = Math.Ceiling(diff * pow) / pow;

			string diffStr = "[" + floot.ToString() + "] ";
			msg = diffStr.Green() + msg;
			// Each trace measures from the previous one, not from startup.
			prevLogTime = now;
		}

		UnityEngine.Debug.Log(msg);
	}

	[Conditional("DEBUG")]
	public static void DrawLine(Vector3 start, Vector3 end)
	{
	}

	[Conditional("DEBUG")]
	public static void DrawLine(Vector3 start, Vector3 end, Color color)
	{
	}

	[Conditional("DEBUG")]
	public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
	{
	}

	[Conditional("DEBUG")]
	public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest)
	{
	}

	[Conditional("DEBUG")]
	public static void DrawRay(Vector3 start, Vector3 dir, Color color)
	{
	}

	[Conditional("DEBUG")]
	public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
	{
	}

	[Conditional("DEBUG")]
	public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest)
	{
	}

	[Conditional("DEBUG")]
	public static void Break()
	{
	}
}
