// Stand-in for More Effective Coroutines (MovementEffects.Timing): IEnumerator<float> coroutines
// stepped after Update on PlayerLoop's clock. A yielded float is the time to resume at (a value
// not in the future waits one frame); float.NaN from WaitUntilDone waits for a coroutine or a
// CustomYieldInstruction. Coroutines belong to no object: they are killed by handle or tag.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MovementEffects
{
    /// <summary>Names one run of a coroutine; the default handle names none.</summary>
    public struct CoroutineHandle
    {
        internal readonly int id;
        internal CoroutineHandle(int id) { this.id = id; }
    }

    public static class Timing
    {
        class Routine
        {
            public int id;
            public IEnumerator<float> e;
            public string tag;
            public float until;
            public object waitFor; // a Routine or a CustomYieldInstruction
            public bool done;
        }

        static readonly List<Routine> running = new List<Routine>();
        static int lastId;
        static object pendingWait;

        static Timing()
        {
            PlayerLoop.afterUpdate += Update;
            PlayerLoop.onReset += () => { foreach (Routine r in running) r.done = true; running.Clear(); pendingWait = null; };
        }

        public static float LocalTime => Time.time;

        public static float WaitForSeconds(float seconds) => LocalTime + seconds;

        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine) => RunCoroutine(coroutine, null);

        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine, string tag)
        {
            if (coroutine == null) return default;
            var r = new Routine { id = ++lastId, e = coroutine, tag = tag };
            running.Add(r);
            Step(r);
            return new CoroutineHandle(r.id);
        }

        /// <summary>Yielded by a coroutine: resumes it once the other coroutine has ended or was killed.</summary>
        public static float WaitUntilDone(CoroutineHandle other)
        {
            Routine r = running.Find(x => x.id == other.id && other.id != 0);
            if (r == null) return 0;
            pendingWait = r;
            return float.NaN;
        }

        /// <summary>Yielded by a coroutine: resumes it once keepWaiting is false (WWW, WaitUntil...).</summary>
        public static float WaitUntilDone(CustomYieldInstruction instruction)
        {
            if (instruction == null || !instruction.keepWaiting) return 0;
            pendingWait = instruction;
            return float.NaN;
        }

        public static int KillCoroutines() => Kill(r => true);
        public static int KillCoroutines(string tag) => Kill(r => r.tag == tag);
        public static int KillCoroutines(CoroutineHandle handle) => handle.id == 0 ? 0 : Kill(r => r.id == handle.id);

        static int Kill(Predicate<Routine> which)
        {
            foreach (Routine r in running) if (which(r)) r.done = true;
            return running.RemoveAll(which);
        }

        static void Update()
        {
            foreach (Routine r in running.ToArray())
                if (!r.done && Ready(r)) Step(r);
        }

        static bool Ready(Routine r)
        {
            switch (r.waitFor)
            {
                case Routine other: return other.done;
                case CustomYieldInstruction y: return !y.keepWaiting;
                default: return (float)(Time.now + 1e-5) >= r.until;
            }
        }

        static void Step(Routine r)
        {
            bool more;
            object outer = pendingWait; // a coroutine may start another before it yields
            pendingWait = null;
            try { more = r.e.MoveNext(); }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                more = false;
            }
            object wait = pendingWait;
            pendingWait = outer;
            if (r.done) return;
            if (!more)
            {
                r.done = true;
                running.Remove(r);
                return;
            }
            float value = r.e.Current;
            r.waitFor = float.IsNaN(value) ? wait : null;
            r.until = float.IsNaN(value) ? 0 : value;
        }
    }
}
