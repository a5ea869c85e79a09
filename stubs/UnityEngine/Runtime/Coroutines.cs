// Stand-in runtime (not Unity API): runs the coroutines of every MonoBehaviour, as Unity's player loop does.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Coroutines
    {
        private static readonly List<Coroutine> s_running = new List<Coroutine>();
        internal static bool s_inEndOfFrame;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                return null;
            }
            if (owner._destroyed || !owner.gameObject.IsLive)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine(owner, routine, methodName);
            s_running.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in s_running)
            {
                if (c._owner == owner && !c._done && match(c))
                {
                    c._done = true;
                }
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            Stop(owner, c => true);
        }

        // Resumes the coroutines whose wait is over: after Update (endOfFrame false) or at the end of the frame.
        internal static void Resume(bool endOfFrame)
        {
            s_inEndOfFrame = endOfFrame;
            int frame = Time.frameCount;
            foreach (Coroutine c in s_running.ToArray())
            {
                if (c._done || c._resumeFrame > frame)
                {
                    continue;
                }
                bool ready;
                switch (c._mode)
                {
                    case Coroutine.WaitMode.NextFrame:
                        ready = !endOfFrame;
                        break;
                    case Coroutine.WaitMode.Seconds:
                        ready = !endOfFrame && Time.time >= c._resumeTime;
                        break;
                    case Coroutine.WaitMode.EndOfFrame:
                        ready = endOfFrame;
                        break;
                    case Coroutine.WaitMode.Condition:
                        ready = !endOfFrame && ConditionMet(c._condition);
                        break;
                    default:
                        ready = false;
                        break;
                }
                if (ready)
                {
                    Step(c);
                }
            }
            s_inEndOfFrame = false;
            s_running.RemoveAll(c => c._done);
        }

        internal static void Clear()
        {
            foreach (Coroutine c in s_running)
            {
                c._done = true;
            }
            s_running.Clear();
        }

        private static bool ConditionMet(object condition)
        {
            if (condition is AsyncOperation operation)
            {
                return operation.isDone;
            }
            return !((CustomYieldInstruction)condition).keepWaiting;
        }

        private static void Step(Coroutine c)
        {
            IEnumerator routine = c._root;
            while (!c._done)
            {
                bool moved;
                try
                {
                    moved = routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    moved = false;
                }
                if (c._done)
                {
                    return;
                }
                if (!moved)
                {
                    Finish(c);
                    return;
                }
                if (Wait(c, routine.Current))
                {
                    return;
                }
            }
        }

        // Sets up the wait for a yielded value; false if the coroutine goes on at once.
        private static bool Wait(Coroutine c, object yielded)
        {
            int frame = Time.frameCount;
            c._resumeFrame = frame + 1;
            switch (yielded)
            {
                case null:
                    c._mode = Coroutine.WaitMode.NextFrame;
                    return true;
                case WaitForSeconds wait:
                    c._mode = Coroutine.WaitMode.Seconds;
                    c._resumeTime = Time.time + wait._seconds;
                    return true;
                case WaitForEndOfFrame _:
                    c._mode = Coroutine.WaitMode.EndOfFrame;
                    c._resumeFrame = s_inEndOfFrame ? frame + 1 : frame;
                    return true;
                case Coroutine inner:
                    return WaitFor(c, inner);
                case AsyncOperation operation:
                    c._mode = Coroutine.WaitMode.Condition;
                    c._condition = operation;
                    return !operation.isDone;
                case CustomYieldInstruction custom:
                    c._mode = Coroutine.WaitMode.Condition;
                    c._condition = custom;
                    return custom.keepWaiting;
                case IEnumerator nested:
                    return WaitFor(c, Start(c._owner, nested, null));
                // A yielded WaitForFixedUpdate also ends up here and resumes after the next
                // Update, while Unity resumes it after the next FixedUpdate.
                default:
                    c._mode = Coroutine.WaitMode.NextFrame;
                    return true;
            }
        }

        private static bool WaitFor(Coroutine c, Coroutine inner)
        {
            if (inner == null || inner._done)
            {
                return false;
            }
            c._mode = Coroutine.WaitMode.Coroutine;
            inner._waiters.Add(c);
            return true;
        }

        private static void Finish(Coroutine c)
        {
            c._done = true;
            foreach (Coroutine waiter in c._waiters)
            {
                if (!waiter._done && waiter._mode == Coroutine.WaitMode.Coroutine)
                {
                    Step(waiter);
                }
            }
            c._waiters.Clear();
        }
    }
}
