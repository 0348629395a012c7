// Stand-in for the Unity engine: the Android Java bridge (there is no Java side: calls do nothing and
// give empty answers), immediate-mode GUI (nothing is drawn or pressed) and the profiler.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { ClassName = className; }
		internal string ClassName { get; private set; }
		public void Call(string methodName, params object[] args) { }
		public T Call<T>(string methodName, params object[] args) { return typeof(T) == typeof(string) ? (T)(object)"" : default(T); }
		public void Dispose() { }
	}

	public static class GUI
	{
		public static bool Button(Rect position, string text) { return false; }
	}
}

namespace UnityEngine.Profiling
{
	public static class Profiler
	{
		public static bool enabled { get; set; }
		public static void BeginSample(string name) { }
		public static void EndSample() { }
	}
}
