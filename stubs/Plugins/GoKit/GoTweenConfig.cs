// Stand-in for the GoKit tween library: GoTweenConfig and GoTweenCollectionConfig, the fluent
// settings (id, delay, iterations, ease, handlers, the properties to tween), written from the calls in src/.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the fluent settings that tweens and tween collections copy when they are built. The id,
/// delay, loop and handler settings sit in one generic base, so each setter returns the derived
/// config. GoKit gives GoTweenConfig and GoTweenCollectionConfig their own copies of these
/// settings.
/// </summary>
public abstract class GoConfigBase<T> where T : GoConfigBase<T>
{
	public int id;
	public float delay;
	public int iterations = 1;
	public GoLoopType loopType;
	public Action<AbstractGoTween> onInitHandler, onBeginHandler, onIterationStartHandler, onUpdateHandler, onCompleteHandler;

	public T setId(int id) { this.id = id; return (T)this; }
	public T setDelay(float seconds) { delay = seconds; return (T)this; }
	public T setIterations(int iterations) { this.iterations = iterations; return (T)this; }
	public T setIterations(int iterations, GoLoopType loopType) { this.iterations = iterations; this.loopType = loopType; return (T)this; }
	public T onInit(Action<AbstractGoTween> handler) { onInitHandler = handler; return (T)this; }
	public T onBegin(Action<AbstractGoTween> handler) { onBeginHandler = handler; return (T)this; }
	public T onIterationStart(Action<AbstractGoTween> handler) { onIterationStartHandler = handler; return (T)this; }
	public T onUpdate(Action<AbstractGoTween> handler) { onUpdateHandler = handler; return (T)this; }
	public T onComplete(Action<AbstractGoTween> handler) { onCompleteHandler = handler; return (T)this; }
}

public class GoTweenCollectionConfig : GoConfigBase<GoTweenCollectionConfig>
{
}

public class GoTweenConfig : GoConfigBase<GoTweenConfig>
{
	public GoEaseType easeType = GoEaseType.Linear;
	internal readonly List<GoTweenProperty> properties = new List<GoTweenProperty>();

	public GoTweenConfig setEaseType(GoEaseType easeType) { this.easeType = easeType; return this; }

	GoTweenConfig add(string name, object end, bool isRelative, string materialProperty = null)
	{
		properties.Add(new GoTweenProperty(name, end, isRelative, materialProperty));
		return this;
	}

	public GoTweenConfig position(Vector3 end, bool isRelative = false) { return add("position", end, isRelative); }
	public GoTweenConfig localPosition(Vector3 end, bool isRelative = false) { return add("localPosition", end, isRelative); }
	public GoTweenConfig scale(Vector3 end, bool isRelative = false) { return add("localScale", end, isRelative); }
	public GoTweenConfig scale(float end, bool isRelative = false) { return add("localScale", new Vector3(end, end, end), isRelative); }
	public GoTweenConfig rotation(Vector3 endEulers, bool isRelative = false) { return add("eulerAngles", endEulers, isRelative); }
	public GoTweenConfig localEulerAngles(Vector3 endEulers, bool isRelative = false) { return add("localEulerAngles", endEulers, isRelative); }
	public GoTweenConfig floatProp(string propertyName, float end, bool isRelative = false) { return add(propertyName, end, isRelative); }
	public GoTweenConfig materialColor(Color end, string colorName = "_Color", bool isRelative = false) { return add(null, end, isRelative, colorName); }
}
