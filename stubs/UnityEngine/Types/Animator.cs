// Stand-in for UnityEngine.Animator (Unity engine): keeps parameters and layer weights; each state lasts one second and never blends; a bool switched on leads the base layer to the state of its name until it is switched off; a state's clip events (set by AddClipEvent, as the clip asset holds them) are sent once each time the state plays past them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private const float StateLength = 1f;

        private static uint[] _crcTable;

        [NonSerialized]
        private Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        [NonSerialized]
        private Dictionary<string, float> _floats = new Dictionary<string, float>();
        [NonSerialized]
        private HashSet<string> _triggers = new HashSet<string>();
        [NonSerialized]
        private Dictionary<int, float> _layerWeights = new Dictionary<int, float>();
        [NonSerialized]
        private Dictionary<int, int> _layerStates = new Dictionary<int, int>();
        [NonSerialized]
        private List<string> _boolStates = new List<string>();
        [NonSerialized]
        private float _stateStartTime;
        private List<ClipEvent> _clipEvents = new List<ClipEvent>();
        [NonSerialized]
        private Dictionary<int, int> _eventStates = new Dictionary<int, int>();
        [NonSerialized]
        private HashSet<ClipEvent> _eventsSent = new HashSet<ClipEvent>();

        private sealed class ClipEvent
        {
            public int StateHash;
            public float NormalizedTime;
            public string Function;
            public string Parameter;
        }

        public bool applyRootMotion { get; set; }

        public float speed { get; set; } = 1f;

        public Quaternion rootRotation { get; set; } = Quaternion.identity;

        public int layerCount
        {
            get { return 0; }
        }

        // Unity hashes state and parameter names with CRC-32.
        public static int StringToHash(string name)
        {
            if (_crcTable == null)
            {
                uint[] table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    }
                    table[n] = c;
                }
                _crcTable = table;
            }
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc = _crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }
            return (int)(crc ^ 0xFFFFFFFFu);
        }

        public bool GetBool(string name)
        {
            bool value;
            return _bools.TryGetValue(name, out value) && value;
        }

        public void SetBool(string name, bool value)
        {
            bool old;
            if (!_bools.TryGetValue(name, out old) || old != value)
            {
                StateChanged();
            }
            _bools[name] = value;
            _boolStates.Remove(name);
            if (value)
            {
                _boolStates.Add(name);
            }
        }

        public float GetFloat(string name)
        {
            float value;
            return _floats.TryGetValue(name, out value) ? value : 0f;
        }

        public void SetFloat(string name, float value)
        {
            _floats[name] = value;
        }

        public void SetTrigger(string name)
        {
            _triggers.Add(name);
            StateChanged();
        }

        public void ResetTrigger(string name)
        {
            _triggers.Remove(name);
        }

        public string GetLayerName(int layerIndex)
        {
            return layerIndex == 0 ? "Base Layer" : "";
        }

        public float GetLayerWeight(int layerIndex)
        {
            float weight;
            return _layerWeights.TryGetValue(layerIndex, out weight) ? weight : layerIndex == 0 ? 1f : 0f;
        }

        public void SetLayerWeight(int layerIndex, float weight)
        {
            _layerWeights[layerIndex] = weight;
        }

        public bool IsInTransition(int layerIndex)
        {
            return false;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            int hash;
            if (!_layerStates.TryGetValue(layerIndex, out hash) && layerIndex == 0 && _boolStates.Count > 0)
            {
                hash = StringToHash("Base Layer." + _boolStates[_boolStates.Count - 1]);
            }
            float elapsed = (Time.time - _stateStartTime) * speed;
            return new AnimatorStateInfo(hash, elapsed / StateLength);
        }

        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex)
        {
            return new AnimatorTransitionInfo();
        }

        public void CrossFade(int stateNameHash, float transitionDuration, int layer = -1)
        {
            _layerStates[layer < 0 ? 0 : layer] = stateNameHash;
            _eventsSent.RemoveWhere(e => e.StateHash == stateNameHash);
            StateChanged();
        }

        public void Rebind()
        {
            _layerStates.Clear();
            _triggers.Clear();
            StateChanged();
        }

        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition)
        {
        }

        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation)
        {
        }

        public void SetIKPositionWeight(AvatarIKGoal goal, float value)
        {
        }

        public void SetIKRotationWeight(AvatarIKGoal goal, float value)
        {
        }

        // Stand-in only: an event of the clip a state plays, the state named as the code reaches it: a
        // bool's state by its full path ("Base Layer.Reload"), a cross-faded one by the name played.
        public void AddClipEvent(string statePath, float normalizedTime, string function, string parameter)
        {
            _clipEvents.Add(new ClipEvent { StateHash = StringToHash(statePath), NormalizedTime = normalizedTime, Function = function, Parameter = parameter });
        }

        // Each frame after Update: the clip events that the enabled animators' current states have reached.
        internal static void Step()
        {
            foreach (Animator animator in Object.FindObjectsOfType<Animator>())
            {
                if (animator.enabled && animator._clipEvents.Count > 0)
                {
                    animator.SendClipEvents(0);
                    foreach (int layer in new List<int>(animator._layerStates.Keys))
                    {
                        if (layer != 0)
                        {
                            animator.SendClipEvents(layer);
                        }
                    }
                }
            }
        }

        private void SendClipEvents(int layer)
        {
            AnimatorStateInfo info = GetCurrentAnimatorStateInfo(layer);
            int previous;
            if (!_eventStates.TryGetValue(layer, out previous) || previous != info.nameHash)
            {
                _eventStates[layer] = info.nameHash;
                _eventsSent.RemoveWhere(e => e.StateHash == previous);
            }
            foreach (ClipEvent clipEvent in _clipEvents.ToArray())
            {
                if (clipEvent.StateHash == info.nameHash && clipEvent.NormalizedTime <= info.normalizedTime && _eventsSent.Add(clipEvent))
                {
                    gameObject.SendMessage(clipEvent.Function, clipEvent.Parameter, SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        private void StateChanged()
        {
            _stateStartTime = Time.time;
        }
    }

    public struct AnimatorStateInfo
    {
        private int _nameHash;
        private float _normalizedTime;

        internal AnimatorStateInfo(int nameHash, float normalizedTime)
        {
            _nameHash = nameHash;
            _normalizedTime = normalizedTime;
        }

        public int nameHash
        {
            get { return _nameHash; }
        }

        public float normalizedTime
        {
            get { return _normalizedTime; }
        }
    }

    public struct AnimatorTransitionInfo
    {
        public float normalizedTime
        {
            get { return 0f; }
        }
    }
}
