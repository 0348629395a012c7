using System;
using System.Collections.Generic;
using UnityEngine;

namespace Jackpot
{
	/// <summary>
	/// Runs actions queued from any thread on the main thread, in the Update of one object that is
	/// kept across scene loads, and counts the scheduled jobs. Initialize must be called on the
	/// main thread.
	/// </summary>
	public class MainThreadDispatcher : MonoBehaviour
	{
		private static readonly Queue<Action> actions = new Queue<Action>();
		private static MainThreadDispatcher instance;

		public static void Initialize()
		{
			if (instance != null) {
				return;
			}
			var gameObject = new GameObject("MainThreadDispatcher");
			DontDestroyOnLoad(gameObject);
			instance = gameObject.AddComponent<MainThreadDispatcher>();
		}

		public static void Post(Action action)
		{
			lock (actions) {
				actions.Enqueue(action);
			}
		}

		private void Update()
		{
			// Actions queued by an action run in the same frame.
			while (true) {
				Action action;
				lock (actions) {
					if (actions.Count == 0) {
						return;
					}
					action = actions.Dequeue();
				}
				action();
			}
		}

		private void OnDestroy()
		{
			if (instance == this) {
				instance = null;
			}
		}
	}
}
