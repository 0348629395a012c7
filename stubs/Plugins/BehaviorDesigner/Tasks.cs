// Stand-in for the Behavior Designer runtime (BehaviorDesigner.Runtime.Tasks): Task, Action,
// Conditional, Composite with Sequence and Selector, TaskStatus and the task attributes, written
// from the game's own tasks in src/BehaviorDesigner/AoE. A parent runs its children while
// CanExecute() holds, picking CurrentChildIndex() and being told OnChildExecuted(status).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
	public enum TaskStatus { Inactive, Failure, Success, Running }

	[AttributeUsage(AttributeTargets.Class)]
	public class TaskCategoryAttribute : Attribute
	{
		public readonly string Category;
		public TaskCategoryAttribute(string category) { Category = category; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class TaskDescriptionAttribute : Attribute
	{
		public readonly string Description;
		public TaskDescriptionAttribute(string description) { Description = description; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class TaskIconAttribute : Attribute
	{
		public readonly string IconPath;
		public TaskIconAttribute(string iconPath) { IconPath = iconPath; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class TooltipAttribute : Attribute
	{
		public readonly string Tooltip;
		public TooltipAttribute(string tooltip) { Tooltip = tooltip; }
	}

	public abstract class Task
	{
		protected GameObject gameObject;
		protected Transform transform;
		public Behavior Owner { get; private set; }
		internal bool awake, started;

		public virtual void OnAwake() { }
		public virtual void OnStart() { }
		public virtual TaskStatus OnUpdate() { return TaskStatus.Success; }
		public virtual void OnEnd() { }

		internal void Awake(Behavior owner)
		{
			Owner = owner;
			gameObject = owner.gameObject;
			transform = owner.transform;
			var parent = this as ParentTask;
			if (parent != null) foreach (var child in parent.children) child.Awake(owner);
			awake = true;
			OnAwake();
		}

		// Runs the task for one tick: OnStart on the first tick, OnEnd once it is no longer Running.
		internal TaskStatus Run()
		{
			if (!started) {
				started = true;
				OnStart();
			}
			var status = Execute();
			if (status != TaskStatus.Running) End();
			return status;
		}

		protected internal virtual TaskStatus Execute() { return OnUpdate(); }

		// Ends this task and any running task below it (when the tree stops or a parent moves on).
		internal void End()
		{
			var parent = this as ParentTask;
			if (parent != null) foreach (var child in parent.children) if (child.started) child.End();
			if (!started) return;
			started = false;
			OnEnd();
		}
	}

	public abstract class Action : Task
	{
	}

	public abstract class Conditional : Task
	{
	}

	public abstract class ParentTask : Task
	{
		public List<Task> children = new List<Task>();

		public virtual bool CanExecute() { return true; }
		public virtual int CurrentChildIndex() { return 0; }
		public virtual void OnChildExecuted(TaskStatus childStatus) { }
		public virtual void OnConditionalAbort(int childIndex) { }

		// While CanExecute(), runs the current child; the answer is the last child's status, or
		// the task's own OnUpdate() when no child ran.
		protected internal override TaskStatus Execute()
		{
			var status = TaskStatus.Inactive;
			while (CanExecute()) {
				int index = CurrentChildIndex();
				if (index < 0 || index >= children.Count) break;
				status = children[index].Run();
				if (status == TaskStatus.Running) return status;
				OnChildExecuted(status);
			}
			return status == TaskStatus.Inactive ? OnUpdate() : status;
		}
	}

	public abstract class Composite : ParentTask
	{
	}

	// Runs its children in order until one fails.
	public class Sequence : Composite
	{
		int index;
		TaskStatus last = TaskStatus.Inactive;

		public override int CurrentChildIndex() { return index; }
		public override bool CanExecute() { return index < children.Count && last != TaskStatus.Failure; }
		public override void OnChildExecuted(TaskStatus childStatus) { index++; last = childStatus; }
		public override void OnConditionalAbort(int childIndex) { index = childIndex; last = TaskStatus.Inactive; }
		public override void OnEnd() { index = 0; last = TaskStatus.Inactive; }
	}

	// Runs its children in order until one succeeds.
	public class Selector : Composite
	{
		int index;
		TaskStatus last = TaskStatus.Inactive;

		public override int CurrentChildIndex() { return index; }
		public override bool CanExecute() { return index < children.Count && last != TaskStatus.Success; }
		public override void OnChildExecuted(TaskStatus childStatus) { index++; last = childStatus; }
		public override void OnConditionalAbort(int childIndex) { index = childIndex; last = TaskStatus.Inactive; }
		public override void OnEnd() { index = 0; last = TaskStatus.Inactive; }
		public override TaskStatus OnUpdate() { return TaskStatus.Failure; }
	}
}
