/*
 * Tracks a set of resource loads keyed by type and name, and runs onComplete once every one of
 * them has reported in through HandleCallback. AddTarget ignores a pair that is already present.
 * onComplete is cleared after it runs, so it fires at most once.
 */
using System;
using System.Collections.Generic;

public class LoadRequestJoiner
{
	#region Public types
	public Action onComplete;
	#endregion

	#region Private types
	List<Target> targets;

	class Target
	{
		public Type type;
		public string name;
		public bool isLoaded;
		
		public Target(Type type, string name)
		{
			this.type = type;
			this.name = name;
			this.isLoaded = false;
		}
	}
	#endregion

	#region Public methods
	public LoadRequestJoiner()
	{
		this.targets = new List<Target>();
	}

	public void AddTarget(Type type, string name)
	{
		var found = false;
		foreach (var target in this.targets)
		{
			if (target.type == type && target.name == name)
			{
				found = true;
				break;
			}
		}

		if (!found)
		{
			this.targets.Add(new Target(type, name));
		}
	}

	public void HandleCallback(Type type, string name)
	{
		// A callback for a pair that was never added marks nothing but still triggers the check.
		// With no targets, the first callback completes at once.
		foreach (var target in this.targets)
		{
			if (target.type == type && target.name == name)
			{
				target.isLoaded = true;
				break;
			}
		}

		var allLoaded = true;
		foreach (var target in this.targets)
		{
			if (!target.isLoaded)
			{
				allLoaded = false;
				break;
			}
		}

		if (allLoaded && this.onComplete != null)
		{
			this.onComplete();
			this.onComplete = null;
		}
	}
	#endregion
}
