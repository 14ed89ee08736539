// Stand-in for Unity's engine (UnityEngine): coroutines, yield instructions and Invoke timers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// Resumes only in the next frame's coroutine phase in this stub, unlike Unity, which resumes
    /// it at the end of the same frame.
    /// </summary>
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done, advancing;
        internal Coroutine waitingOn;   // a nested coroutine this one waits for
        internal int yieldFrame;        // the frame of the last yield: it resumes in a later one
        internal double resumeAt;       // the game time a WaitForSeconds waits for

        internal Coroutine() { }
    }

    /// <summary>Runs coroutines and Invoke timers in the coroutine phase of each frame.</summary>
    internal static class Scheduler
    {
        const double Epsilon = 1e-6;
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Timer> timers = new List<Timer>();

        sealed class Timer
        {
            public MonoBehaviour owner;
            public string methodName;
            public double due;
            public float rate;          // below zero: fires once
            public bool cancelled;
        }

        public static void Clear()
        {
            coroutines.Clear();
            timers.Clear();
        }

        public static bool CanStart(MonoBehaviour owner)
        {
            if (!owner.destroyed && owner.gameObject.activeInHierarchy) return true;
            Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
            return false;
        }

        /// <summary>Runs the body at once up to its first yield.</summary>
        public static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            if (!CanStart(owner)) return null;
            var coroutine = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        static void Advance(Coroutine c)
        {
            c.advancing = true;
            try
            {
                while (true)
                {
                    bool more;
                    try
                    {
                        more = c.routine.MoveNext();
                    }
                    catch (Exception e)
                    {
                        Engine.Report(e);
                        more = false;
                    }
                    if (!more || c.done) { Finish(c); return; }

                    c.yieldFrame = Time.frameCount;
                    c.resumeAt = 0;
                    c.waitingOn = null;
                    switch (c.routine.Current)
                    {
                        case WaitForSeconds wait:
                            c.resumeAt = Time.exactTime + wait.seconds;
                            return;
                        case Coroutine other:
                            if (other.done) continue;
                            c.waitingOn = other;
                            return;
                        case IEnumerator nested:
                            var child = new Coroutine { owner = c.owner, routine = nested };
                            coroutines.Add(child);
                            Advance(child);
                            if (child.done) continue;
                            c.waitingOn = child;
                            return;
                        default:    // null, WaitForEndOfFrame, anything else: the next frame
                            return;
                    }
                }
            }
            finally
            {
                c.advancing = false;
            }
        }

        /// <summary>Ends a coroutine and resumes at once those that waited for it.</summary>
        static void Finish(Coroutine c)
        {
            c.done = true;
            foreach (Coroutine waiter in coroutines.ToArray())
            {
                if (waiter.done || waiter.advancing || !ReferenceEquals(waiter.waitingOn, c)) continue;
                if (!Alive(waiter)) { waiter.done = true; continue; }
                Advance(waiter);
            }
        }

        static bool Alive(Coroutine c) => !c.owner.destroyed && c.owner.gameObject.activeInHierarchy;

        public static void Stop(Predicate<Coroutine> match)
        {
            foreach (Coroutine c in coroutines)
                if (match(c)) c.done = true;
        }

        public static void Step()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.advancing) continue;
                if (!Alive(c)) { c.done = true; continue; }
                bool ready = c.waitingOn != null
                    ? c.waitingOn.done
                    : Time.frameCount > c.yieldFrame && Time.exactTime + Epsilon >= c.resumeAt;
                if (ready) Advance(c);
            }
            coroutines.RemoveAll(c => c.done);

            foreach (Timer timer in timers.ToArray())
            {
                if (timer.cancelled) continue;
                if (timer.owner.destroyed) { timer.cancelled = true; continue; }
                if (!timer.owner.gameObject.activeInHierarchy || Time.exactTime + Epsilon < timer.due) continue;
                if (timer.rate < 0) timer.cancelled = true;
                else
                {
                    timer.due += timer.rate;
                    if (timer.due <= Time.exactTime) timer.due = Time.exactTime + Math.Max(timer.rate, 0);
                }
                MethodInfo method = Lifecycle.FindMethod(timer.owner.GetType(), timer.methodName, m => m.GetParameters().Length == 0);
                if (method == null)
                    Debug.LogError($"Trying to Invoke method: {timer.owner.GetType().Name}.{timer.methodName} couldn't be called.");
                else
                    Lifecycle.Call(timer.owner, method, null);
            }
            timers.RemoveAll(t => t.cancelled);
        }

        public static void AddTimer(MonoBehaviour owner, string methodName, float delay, float rate)
        {
            timers.Add(new Timer { owner = owner, methodName = methodName, due = Time.exactTime + delay, rate = rate });
        }

        public static void CancelTimers(MonoBehaviour owner, string methodName)
        {
            foreach (Timer timer in timers)
                if (ReferenceEquals(timer.owner, owner) && (methodName == null || timer.methodName == methodName))
                    timer.cancelled = true;
        }

        /// <summary>Drops the coroutines and timers of a destroyed behaviour.</summary>
        public static void Forget(MonoBehaviour owner)
        {
            Stop(c => ReferenceEquals(c.owner, owner));
            CancelTimers(owner, null);
        }
    }
}
