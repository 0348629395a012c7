using System;
using System.Collections.Generic;
using BattleModel;

namespace Battle
{
	/// <summary>
	/// Base of the battle's commands. A command queues itself when it is constructed, so callers
	/// may still set its properties; ExecuteCommands runs the queue in the order of construction.
	/// </summary>
	public abstract class BasicCommand
	{
		private static List<BasicCommand> commandQueue = new List<BasicCommand>();

		protected BasicCommand() : this(null)
		{
		}

		protected BasicCommand(BattleBasicModel owner)
		{
			Owner = owner;
			commandQueue.Add(this);
		}

		/// <summary>
		/// The model the command acts for; null for commands that name their target otherwise.
		/// </summary>
		public BattleBasicModel Owner { get; private set; }

		public abstract void Execute();

		/// <summary>
		/// Runs every queued command once. Commands made while these run (a build sending out its
		/// worker) stay queued for the next call.
		/// </summary>
		public static void ExecuteCommands()
		{
			if (commandQueue.Count == 0)
			{
				return;
			}
			List<BasicCommand> commands = commandQueue;
			commandQueue = new List<BasicCommand>();
			for (int i = 0, count = commands.Count; i < count; i++)
			{
				commands[i].Execute();
			}
		}

		/// <summary>
		/// Drops every queued command without running it.
		/// </summary>
		public static void Clean()
		{
			commandQueue.Clear();
		}

		public static bool ExistCommandInQueue<T>(Predicate<T> predicate = null) where T : BasicCommand
		{
			return commandQueue.Exists(c =>
			{
				var t = c as T;
				return t != null && (predicate == null || predicate(t));
			});
		}
	}
}
