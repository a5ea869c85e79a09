// Stand-in for UnityEngine.Coroutine (Unity engine): one running coroutine and what it waits for.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal enum WaitMode
        {
            NextFrame,
            Seconds,
            EndOfFrame,
            Condition,
            Coroutine,
        }

        internal readonly MonoBehaviour _owner;
        internal readonly IEnumerator _root;
        internal readonly string _methodName;
        internal readonly List<Coroutine> _waiters = new List<Coroutine>();
        internal bool _done;
        internal WaitMode _mode;
        internal int _resumeFrame;
        internal float _resumeTime;
        internal object _condition;

        internal Coroutine(MonoBehaviour owner, IEnumerator root, string methodName)
        {
            _owner = owner;
            _root = root;
            _methodName = methodName;
        }
    }
}
