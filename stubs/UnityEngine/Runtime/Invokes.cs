// Stand-in runtime (not Unity API): MonoBehaviour.Invoke and InvokeRepeating, due on game time.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Invokes
    {
        private sealed class Entry
        {
            public MonoBehaviour Owner;
            public string MethodName;
            public float Time;
            public float RepeatRate;
            public bool Cancelled;
        }

        private static readonly List<Entry> s_entries = new List<Entry>();

        internal static void Add(MonoBehaviour owner, string methodName, float delay, float repeatRate)
        {
            s_entries.Add(new Entry { Owner = owner, MethodName = methodName, Time = UnityEngine.Time.time + delay, RepeatRate = repeatRate });
        }

        internal static void Cancel(MonoBehaviour owner, string methodName)
        {
            foreach (Entry e in s_entries)
            {
                if (e.Owner == owner && (methodName == null || e.MethodName == methodName))
                {
                    e.Cancelled = true;
                }
            }
        }

        internal static bool IsInvoking(MonoBehaviour owner, string methodName)
        {
            return s_entries.Exists(e => !e.Cancelled && e.Owner == owner && e.MethodName == methodName);
        }

        internal static void Run()
        {
            float now = UnityEngine.Time.time;
            foreach (Entry e in s_entries.ToArray())
            {
                if (e.Cancelled || now < e.Time)
                {
                    continue;
                }
                if (e.Owner == null)
                {
                    e.Cancelled = true;
                    continue;
                }
                if (e.RepeatRate > 0f)
                {
                    e.Time += e.RepeatRate;
                }
                else
                {
                    e.Cancelled = true;
                }
                MethodInfo method = PlayerLoop.FindMethod(e.Owner.GetType(), e.MethodName, 0);
                if (method == null)
                {
                    Debug.LogError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.MethodName + " couldn't be called.");
                    continue;
                }
                PlayerLoop.Call(e.Owner, method, null);
            }
            s_entries.RemoveAll(e => e.Cancelled);
        }

        internal static void Clear()
        {
            s_entries.Clear();
        }
    }
}
