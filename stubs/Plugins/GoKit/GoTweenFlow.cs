// Stand-in for the GoKit tween library: GoTweenFlow (tweens placed at start times on one timeline)
// and GoTweenChain (tweens and delays one after another), written from the calls in src/.
using System;
using System.Collections.Generic;

/// <summary>
/// Keeps child tweens ordered by start time and seeks each one to the collection time minus its
/// start, clamped to its span and skipped when unchanged. killTarget destroys matching children but
/// never removes the collection itself.
/// </summary>
public abstract class AbstractGoTweenCollection : AbstractGoTween
{
	sealed class Item
	{
		public float start;
		public AbstractGoTween tween;
		public float last = float.NaN;
	}

	readonly List<Item> items = new List<Item>();

	protected AbstractGoTweenCollection(GoTweenCollectionConfig config)
	{
		if (config != null) copyHandlers(config);
	}

	protected void add(float start, AbstractGoTween tween, float span)
	{
		if (tween != null) {
			Go.removeTween(tween);
			tween.parent = this;
		}
		var item = new Item { start = start, tween = tween };
		int index = items.FindLastIndex(i => i.start <= start) + 1;
		items.Insert(index, item);
		duration = Math.Max(duration, start + span);
	}

	protected void shift(float seconds)
	{
		foreach (var item in items) item.start += seconds;
		duration += seconds;
	}

	protected override void apply(float time, bool backward)
	{
		int count = items.Count;
		for (int n = 0; n < count && n < items.Count; n++) {
			var item = items[backward ? count - 1 - n : n];
			if (item.tween == null) continue;
			float t = time - item.start;
			if (t < 0f && !item.tween.didBegin) continue;
			t = Math.Max(0f, Math.Min(t, item.tween.span));
			if (t == item.last) continue;
			item.last = t;
			item.tween.seekInParent(t);
		}
	}

	internal override bool killTarget(object target)
	{
		foreach (var item in items)
			if (item.tween != null) item.tween.killTarget(target);
		return false;
	}
}

public class GoTweenFlow : AbstractGoTweenCollection
{
	public GoTweenFlow() : this(null) { }

	public GoTweenFlow(GoTweenCollectionConfig config) : base(config) { }

	public GoTweenFlow insert(float startTime, AbstractGoTween tween)
	{
		add(startTime, tween, tween.span);
		return this;
	}
}

public class GoTweenChain : AbstractGoTweenCollection
{
	public GoTweenChain() : this(null) { }

	public GoTweenChain(GoTweenCollectionConfig config) : base(config) { }

	public GoTweenChain append(AbstractGoTween tween)
	{
		add(duration, tween, tween.span);
		return this;
	}

	public GoTweenChain appendDelay(float seconds)
	{
		add(duration, null, seconds);
		return this;
	}

	public GoTweenChain prepend(AbstractGoTween tween)
	{
		shift(tween.span);
		add(0f, tween, tween.span);
		return this;
	}
}
