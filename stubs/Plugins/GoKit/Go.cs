// Stand-in for the GoKit tween library: Go, the static registry that runs every top-level tween
// once a frame over the engine's Time (from a hidden MonoBehaviour), written from the calls in src/.
using System.Collections.Generic;
using UnityEngine;

public static class Go
{
	static readonly List<AbstractGoTween> tweens = new List<AbstractGoTween>();
	static GoKitDriver driver;

	sealed class GoKitDriver : MonoBehaviour
	{
		void Update() { Go.update(Time.deltaTime); }
	}

	static void ensureDriver()
	{
		if (driver != null) return;
		var go = new GameObject("GoKit");
		Object.DontDestroyOnLoad(go);
		driver = go.AddComponent<GoKitDriver>();
	}

	static void update(float deltaTime)
	{
		var running = tweens.ToArray();
		foreach (var tween in running) {
			if (tween.update(deltaTime) && (tween.autoRemoveOnComplete || tween.state == GoTweenState.Destroyed))
				tweens.Remove(tween);
		}
	}

	public static GoTween to(object target, float duration, GoTweenConfig config)
	{
		var tween = new GoTween(target, duration, config);
		addTween(tween);
		tween.play();
		return tween;
	}

	public static void addTween(AbstractGoTween tween)
	{
		if (tween == null || tweens.Contains(tween)) return;
		ensureDriver();
		tweens.Add(tween);
	}

	public static bool removeTween(AbstractGoTween tween)
	{
		return tweens.Remove(tween);
	}

	public static List<AbstractGoTween> tweensWithId(int id)
	{
		return tweens.FindAll(t => t.id == id);
	}

	public static void killAllTweensWithTarget(object target)
	{
		foreach (var tween in tweens.ToArray())
			if (tween.killTarget(target)) tweens.Remove(tween);
	}
}
