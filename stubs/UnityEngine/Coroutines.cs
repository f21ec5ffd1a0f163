// Stand-in for Unity's coroutines and yield instructions, stepped by PlayerLoop on the simulated
// clock: null waits a frame, WaitForSeconds the given time, a nested IEnumerator (such as a
// CustomYieldInstruction) runs to its end first, a Coroutine or AsyncOperation until it is done.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Coroutines keeps every running coroutine in one static list. Start runs a routine at once up
    /// to its first yield, and Process resumes those whose wait is over. Step walks a stack of
    /// enumerators, so a nested routine finishes before its parent continues. Any other yielded
    /// object resumes at the next Process call, and an exception is logged and ends the coroutine.
    /// </summary>
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal IEnumerator Root;
        internal string Method;
        internal object wait;
        internal double waitUntil;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }
        public float progress { get; internal set; }
        public int priority;
        public event Action<AsyncOperation> completed;
        internal void Complete()
        {
            progress = 1;
            isDone = true;
            completed?.Invoke(this);
        }
    }

    static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();

        public static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, Root = routine, Method = routine.GetType().Name.Split('>')[0].TrimStart('<') };
            c.stack.Push(routine);
            running.Add(c);
            Step(c);
            return c;
        }

        public static void Stop(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in running.Where(c => c.owner == owner && which(c)).ToList())
            {
                c.done = true;
                running.Remove(c);
            }
        }

        public static void Clear() => running.Clear();

        public static void Process()
        {
            foreach (Coroutine c in running.ToArray())
                if (!c.done && Ready(c)) Step(c);
        }

        static bool Ready(Coroutine c)
        {
            switch (c.wait)
            {
                case WaitForSeconds _: return Time.now >= c.waitUntil - 1e-6;
                case Coroutine other: return other.done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        static void Step(Coroutine c)
        {
            try
            {
                while (c.stack.Count > 0)
                {
                    IEnumerator e = c.stack.Peek();
                    if (!e.MoveNext())
                    {
                        c.stack.Pop();
                        continue;
                    }
                    object current = e.Current;
                    if (current is IEnumerator nested)
                    {
                        c.stack.Push(nested);
                        continue;
                    }
                    c.wait = current;
                    if (current is WaitForSeconds w) c.waitUntil = Time.now + w.seconds;
                    return;
                }
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
            c.done = true;
            running.Remove(c);
        }
    }
}
