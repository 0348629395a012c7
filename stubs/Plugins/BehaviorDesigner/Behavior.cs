// Stand-in for the Behavior Designer runtime (BehaviorDesigner.Runtime): Behavior/BehaviorTree,
// the component that holds a task tree, and BehaviorManager, which ticks the enabled trees when
// the battle calls Tick(), written from the calls in src/.
using System.Collections.Generic;
using System.Linq;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
	public abstract class Behavior : MonoBehaviour
	{
		// The tree's group number; the battle enables the tree whose group matches its AI mode.
		public int Group;
		// The root of the task tree (a prefab would carry it; without assets the host sets it).
		public Task RootTask;
		// The tree as a prefab holds it: its tasks' class names, a composite's children in brackets
		// ("Selector(A,B)"); each behavior builds its own tasks from it when it wakes.
		public string tree;

		protected virtual void Awake()
		{
			if (RootTask == null && !string.IsNullOrEmpty(tree)) {
				int at = 0;
				RootTask = Parse(tree, ref at);
			}
		}

		static Task Parse(string text, ref int at)
		{
			int start = at;
			while (at < text.Length && "(),".IndexOf(text[at]) < 0) at++;
			string name = text.Substring(start, at - start);
			System.Type type = System.AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);
			if (type == null) throw new System.ArgumentException("no task " + name);
			var task = (Task)System.Activator.CreateInstance(type);
			if (at < text.Length && text[at] == '(') {
				do { at++; ((ParentTask)task).children.Add(Parse(text, ref at)); } while (at < text.Length && text[at] == ',');
				at++;
			}
			return task;
		}

		public void EnableBehavior() { BehaviorManager.instance.EnableBehavior(this); }

		public void DisableBehavior(bool pause = false) { BehaviorManager.instance.DisableBehavior(this, pause); }

		protected virtual void OnDestroy()
		{
			if (BehaviorManager.current != null) BehaviorManager.current.DisableBehavior(this);
		}
	}

	public class BehaviorTree : Behavior
	{
	}

	public class BehaviorManager : MonoBehaviour
	{
		internal static BehaviorManager current;
		readonly List<Behavior> enabledBehaviors = new List<Behavior>();

		public static BehaviorManager instance
		{
			get
			{
				if (current == null) current = new GameObject("Behavior Manager").AddComponent<BehaviorManager>();
				return current;
			}
		}

		public void EnableBehavior(Behavior behavior)
		{
			if (behavior == null || enabledBehaviors.Contains(behavior)) return;
			enabledBehaviors.Add(behavior);
			if (behavior.RootTask != null && !behavior.RootTask.awake) behavior.RootTask.Awake(behavior);
		}

		// A paused tree keeps its running tasks and goes on from them when enabled again.
		public void DisableBehavior(Behavior behavior, bool paused = false)
		{
			if (!enabledBehaviors.Remove(behavior)) return;
			if (!paused && behavior.RootTask != null) behavior.RootTask.End();
		}

		public bool IsBehaviorEnabled(Behavior behavior)
		{
			return enabledBehaviors.Contains(behavior);
		}

		// Runs every enabled tree once; a tree that finished starts again on the next tick.
		public void Tick()
		{
			foreach (var behavior in enabledBehaviors.ToArray()) {
				if (behavior == null) { enabledBehaviors.Remove(behavior); continue; }
				if (behavior.RootTask != null && enabledBehaviors.Contains(behavior)) behavior.RootTask.Run();
			}
		}
	}
}
