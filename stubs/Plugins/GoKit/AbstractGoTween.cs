// Stand-in for the GoKit tween library: AbstractGoTween, the timing shared by single tweens, chains
// and flows (delay, iterations, loop types, state, handlers), written from the calls in src/.
using System;

public enum GoTweenState { Running, Paused, Complete, Destroyed }

public enum GoLoopType { RestartFromBeginning, PingPong, Restart }

public abstract class AbstractGoTween
{
	public int id;
	public GoTweenState state = GoTweenState.Paused;
	public float duration;
	public float delay;
	public int iterations = 1;
	public GoLoopType loopType;
	public float timeScale = 1f;
	public bool autoRemoveOnComplete = true;
	public float totalElapsedTime { get; private set; }
	public float elapsedTime { get; private set; }
	public int completedIterations { get; private set; }
	public float totalDuration { get { return iterations < 0 ? float.PositiveInfinity : duration * iterations; } }

	internal Action<AbstractGoTween> onInitHandler, onBeginHandler, onIterationStartHandler, onUpdateHandler, onCompleteHandler;
	internal AbstractGoTween parent;
	internal bool didBegin;
	bool didInit;
	float delayElapsed;
	float lastTime = -1f;
	int lastIteration = -1;
	bool completeDue;

	public void setOnCompleteHandler(Action<AbstractGoTween> handler) { onCompleteHandler = handler; }

	public void setOnUpdateHandler(Action<AbstractGoTween> handler) { onUpdateHandler = handler; }

	public void play()
	{
		if (state == GoTweenState.Destroyed || state == GoTweenState.Complete) return;
		if (parent == null) Go.addTween(this);
		state = GoTweenState.Running;
	}

	public void pause()
	{
		if (state == GoTweenState.Running) state = GoTweenState.Paused;
	}

	// Puts the tween at its end at once; its completion handler is left to the next update, which
	// finishes it off (a tween destroyed before then never calls it).
	public void complete()
	{
		if (state == GoTweenState.Destroyed || state == GoTweenState.Complete) return;
		if (iterations < 0) { state = GoTweenState.Complete; return; }
		Action<AbstractGoTween> handler = onCompleteHandler;
		onCompleteHandler = null;
		seek(totalDuration);
		onCompleteHandler = handler;
		completeDue = state == GoTweenState.Complete && handler != null;
	}

	public void destroy()
	{
		state = GoTweenState.Destroyed;
		Go.removeTween(this);
	}

	public void restart(bool skipDelay = true)
	{
		goToAndPlay(0f, skipDelay);
	}

	public void goToAndPlay(float time, bool skipDelay = true)
	{
		if (state == GoTweenState.Destroyed) return;
		completeDue = false;
		delayElapsed = skipDelay ? delay : 0f;
		if (parent == null) Go.addTween(this);
		// A finished tween turns Running again in seek, which begins it anew.
		if (state != GoTweenState.Complete) state = GoTweenState.Running;
		if (delayElapsed >= delay) seek(time);
		else {
			if (state == GoTweenState.Complete) { state = GoTweenState.Running; didBegin = false; }
			totalElapsedTime = time;
			lastTime = -1f;
		}
	}

	// Advances a top-level tween by one frame; true once it is complete or destroyed.
	internal bool update(float deltaTime)
	{
		if (completeDue && state == GoTweenState.Complete) { completeDue = false; onCompleteHandler(this); }
		if (state != GoTweenState.Running) return state == GoTweenState.Complete || state == GoTweenState.Destroyed;
		if (!targetAlive()) { state = GoTweenState.Destroyed; return true; }
		deltaTime *= timeScale;
		if (delayElapsed < delay) {
			init();
			delayElapsed += deltaTime;
			if (delayElapsed < delay) return false;
			deltaTime = delayElapsed - delay;
		}
		seek(totalElapsedTime + deltaTime);
		return state == GoTweenState.Complete;
	}

	// Places a tween that a chain or flow drives at the given time from its own start (delay included).
	internal void seekInParent(float time)
	{
		if (state == GoTweenState.Destroyed) return;
		if (time < delay && !didBegin) return;
		seek(Math.Max(0f, time - delay));
	}

	void init()
	{
		if (didInit) return;
		didInit = true;
		if (onInitHandler != null) onInitHandler(this);
	}

	internal void seek(float time)
	{
		init();
		float total = totalDuration;
		// Going back into a finished tween (a loop of its chain or flow) begins it again.
		if (state == GoTweenState.Complete && time < total) {
			state = GoTweenState.Running;
			didBegin = false;
		}
		if (!didBegin) {
			didBegin = true;
			if (onBeginHandler != null) onBeginHandler(this);
		}
		bool done = time >= total;
		if (done) time = total;
		int iteration = done ? iterations - 1 : (duration > 0f ? (int)(time / duration) : 0);
		// Passing into a later iteration first finishes the one that was running.
		if (lastIteration >= 0 && iteration > lastIteration) apply(loopType == GoLoopType.PingPong && (lastIteration & 1) == 1 ? 0f : duration, false);
		if (!done && iteration != lastIteration && onIterationStartHandler != null) onIterationStartHandler(this);
		lastIteration = iteration;
		completedIterations = done ? iterations : iteration;
		elapsedTime = done ? duration : time - iteration * duration;
		bool backward = time < lastTime;
		lastTime = totalElapsedTime = time;
		float local = loopType == GoLoopType.PingPong && (iteration & 1) == 1 ? duration - elapsedTime : elapsedTime;
		apply(local, backward);
		if (onUpdateHandler != null) onUpdateHandler(this);
		if (done && state != GoTweenState.Destroyed) {
			state = GoTweenState.Complete;
			if (onCompleteHandler != null) onCompleteHandler(this);
		}
	}

	internal float span { get { return delay + totalDuration; } }

	protected abstract void apply(float time, bool backward);

	protected virtual bool targetAlive() { return true; }

	// Destroys this tween if it (or, for collections, a tween inside it) tweens the target; true if this one went.
	internal abstract bool killTarget(object target);

	internal void copyHandlers<T>(GoConfigBase<T> config) where T : GoConfigBase<T>
	{
		id = config.id;
		delay = config.delay;
		iterations = config.iterations;
		loopType = config.loopType;
		onInitHandler = config.onInitHandler;
		onBeginHandler = config.onBeginHandler;
		onIterationStartHandler = config.onIterationStartHandler;
		onUpdateHandler = config.onUpdateHandler;
		onCompleteHandler = config.onCompleteHandler;
	}
}
