/*
 * Assert hooks whose call sites are removed without the DEBUG symbol, plus a translation stub that
 * returns its key unchanged.
 */
using System.Diagnostics;

public static class DebugUtils
{
	[System.Diagnostics.Conditional("DEBUG")]
	public static void Assert(bool condition)
	{
	}

	[System.Diagnostics.Conditional("DEBUG")]
	public static void Assert(bool condition, string message)
	{
	}

	public static string TranslateStub(string key)
	{
		return key;
	}
}
