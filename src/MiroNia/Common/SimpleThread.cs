/*
 * Runs actions on thread-pool threads and delivers their completion back on the Unity main thread.
 * Execute wraps each action in a ThreadItem, adds it to a list and queues it; the worker marks it
 * completed, storing the exception message if the action threw. Update, on the main thread each
 * frame, removes completed items, logs any error and then runs the callback, so callbacks may
 * touch Unity objects. The callback runs whether or not the action threw.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Threading;
using System;

namespace MiroNia.Common
{
    public class SimpleThread : MonoSingleton<SimpleThread>
    {
        private class ThreadItem
        {
            public bool isCompleted;
            public string error;
            public Action action;
            public Action callback;

            public ThreadItem(Action action, Action callback)
            {
                this.isCompleted = false;
                this.error = string.Empty;
                this.action = action;
                this.callback = callback;
            }
        }

        /// <summary>
        /// Loop index kept as a field; only Update uses it.
        /// </summary>
        private int i;
        private List<ThreadItem> threadItems = new List<ThreadItem>();

        public static void Call(Action action, Action callback)
        {
            SimpleThread.Instance.Execute(action, callback);
        }

        private void Execute(Action action, Action callback)
        {
            var threadItem = new ThreadItem(action, callback);
            this.threadItems.Add(threadItem);

            ThreadPool.QueueUserWorkItem((state) =>
            {
                // The item is passed as state, so each worker sees only its own ThreadItem.
                var item = state as ThreadItem;
                try
                {
                    if (item.action != null)
                    {
                        item.action();
                    }

                    item.isCompleted = true;
                }
                catch (Exception err)
                {
                    // Only the message is kept; the stack trace is not logged.
                    item.error = err.Message;
                    item.isCompleted = true;
                }
            }, threadItem);
        }

        private void Update()
        {
            for (i = 0; i < this.threadItems.Count; i++)
            {
                if (this.threadItems[i].isCompleted)
                {
                    var workItem = this.threadItems[i];
                    // Post-decrement steps the index back so the item shifted into this slot is
                    // not skipped.
                    this.threadItems.RemoveAt(i--);
                    if (!string.IsNullOrEmpty(workItem.error))
                    {
                        Debug.LogError(workItem.error);
                    }

                    if (null != workItem.callback)
                    {
                        workItem.callback();
                    }
                }
            }
        }

        protected override bool OnInitialize()
        {
            Jackpot.MainThreadDispatcher.Initialize();

            return true;
        }
    }
}
