// Stand-in for Unity's engine: coroutines, yield instructions and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float resumeTime;
        internal int waitFrame;
        internal bool done;

        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float seconds;
        float until = -1f;

        public WaitForSecondsRealtime(float time) { seconds = time; }
        // the wait starts at the first check and restarts after it ends, so the object can be reused
        public override bool keepWaiting
        {
            get
            {
                if (until < 0f) until = Time.realtimeSinceStartup + seconds;
                if (Time.realtimeSinceStartup < until) return true;
                until = -1f;
                return false;
            }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        /// <summary>
        /// A handler added after Complete has run is never called in this stub, whereas Unity calls
        /// a handler added after completion at once.
        /// </summary>
        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            isDone = true;
            progress = 1f;
            if (completed != null)
            {
                try { completed(this); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    internal static class Coroutines
    {
        internal static List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, root = routine };
            c.stack.Push(routine);
            running.Add(c);
            Step(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.owner == owner && !c.done && match(c)) Finish(c);
            }
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            running.Remove(c);
            // resume the coroutines that wait for this one
            foreach (Coroutine w in running.ToArray())
            {
                if (!w.done && w.wait == c) Step(w);
            }
        }

        static void Step(Coroutine c)
        {
            while (true)
            {
                if (c.done) return;
                if (c.stack.Count == 0 || Object.IsNull(c.owner))
                {
                    Finish(c);
                    return;
                }
                IEnumerator top = c.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(c);
                    return;
                }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator)
                {
                    c.stack.Push((IEnumerator)y);
                    continue;
                }
                if (y is Coroutine && ((Coroutine)y).done) continue;
                c.wait = y;
                c.waitFrame = Time.frameCount;
                if (y is WaitForSeconds) c.resumeTime = Time.time + ((WaitForSeconds)y).seconds;
                return;
            }
        }

        // phase: 0 after Update, 2 end of frame
        internal static void Run(int phase)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.done) continue;
                if (Object.IsNull(c.owner) || !c.owner.gameObject.activeInHierarchy)
                {
                    Finish(c);
                    continue;
                }
                object w = c.wait;
                bool resume;
                if (w is WaitForEndOfFrame) resume = phase == 2;
                else if (phase != 0 || c.waitFrame >= Time.frameCount) resume = false;
                else if (w is WaitForSeconds) resume = Time.time >= c.resumeTime;
                else if (w is Coroutine) resume = ((Coroutine)w).done;
                else if (w is AsyncOperation) resume = ((AsyncOperation)w).isDone;
                else resume = true;
                if (resume) Step(c);
            }
        }
    }
}
