// Stand-in for the Unity engine: what a coroutine may yield, and AsyncOperation.
using System;
using System.Collections;
using UnityEngine.StandIn;

namespace UnityEngine
{
    /// <summary>
    /// The yield instructions only carry data, such as a wait length, a stack of enumerators or a
    /// done flag, for the host's coroutine runner to read; as in Unity, a CustomYieldInstruction
    /// keeps a coroutine waiting while keepWaiting is true.
    /// </summary>
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float until;

        public WaitForSecondsRealtime(float time)
        {
            until = Time.realtimeSinceStartup + time;
        }

        public override bool keepWaiting
        {
            get { return Time.realtimeSinceStartup < until; }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !predicate(); }
        }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;

        public WaitWhile(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return predicate(); }
        }
    }

    /// <summary>A running coroutine: a stack of enumerators, the innermost on top.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly System.Collections.Generic.Stack<IEnumerator> stack = new System.Collections.Generic.Stack<IEnumerator>();
        internal object waitingFor;
        internal int waitFrame;
        internal float resumeTime;
        internal bool finished;
    }

    /// <summary>
    /// Unlike Unity's AsyncOperation, this one has no completed event, allowSceneActivation or
    /// priority.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        internal bool done;

        public bool isDone
        {
            get
            {
                if (!done && IsComplete())
                {
                    Complete();
                }
                return done;
            }
        }

        public float progress
        {
            get { return isDone ? 1f : CurrentProgress(); }
        }

        /// <summary>Polled by isDone: an operation that runs outside the frame loop says here when it ended.</summary>
        internal virtual bool IsComplete()
        {
            return false;
        }

        internal virtual float CurrentProgress()
        {
            return 0f;
        }

        internal void Complete()
        {
            done = true;
        }
    }
}
