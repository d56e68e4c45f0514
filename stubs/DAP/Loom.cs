// Replacement for the DAP ad SDK's Loom, written from its callers in this repository: actions queued from any thread
// run on the main thread, in a later frame.
namespace DAP
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public static class Loom
    {
        private static readonly List<Action> queued = new List<Action>();
        private static Runner runner;

        /// <summary>Runs the action on the main thread in a later frame.</summary>
        public static void QueueOnMainThread(Action action)
        {
            lock (queued)
            {
                Initialize();
                queued.Add(action);
            }
        }

        /// <summary>Creates the runner, on the main thread, before any other thread queues an action.</summary>
        internal static void Initialize()
        {
            lock (queued)
            {
                if (runner == null)
                {
                    queued.Clear();
                    var gameObject = new GameObject("Loom");
                    GameObject.DontDestroyOnLoad(gameObject);
                    runner = gameObject.AddComponent<Runner>();
                }
            }
        }

        private sealed class Runner : MonoBehaviour
        {
            private void Update()
            {
                Action[] due;
                lock (queued)
                {
                    due = queued.ToArray();
                    queued.Clear();
                }
                foreach (var action in due)
                {
                    action();
                }
            }
        }
    }
}
