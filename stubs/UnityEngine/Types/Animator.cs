// Stand-in for UnityEngine.Animator (Unity engine): keeps parameters and layer weights; each state lasts one second and never blends; the controller's layers after the base layer are as the prefab names them (AddLayer), each with the bools whose states play on it; a bool switched on leads its layer (the base layer if none names it) to the state of its name until it is switched off, and restarts that layer's clock only (layers without bools of their own keep the base layer's); a state's clip events (set by AddClipEvent, as the clip asset holds them) are sent once each time the state plays past them.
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
        private Dictionary<int, float> _stateStartTimes = new Dictionary<int, float>();
        private List<Layer> _layers = new List<Layer>();
        private List<ClipEvent> _clipEvents = new List<ClipEvent>();
        [NonSerialized]
        private Dictionary<int, int> _eventStates = new Dictionary<int, int>();
        [NonSerialized]
        private HashSet<ClipEvent> _eventsSent = new HashSet<ClipEvent>();

        private sealed class Layer
        {
            public string Name;
            public string[] Bools;
        }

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
            get { return _layers.Count + 1; }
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
                StateChanged(LayerOf(name));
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
            StateChanged(0);
        }

        public void ResetTrigger(string name)
        {
            _triggers.Remove(name);
        }

        public string GetLayerName(int layerIndex)
        {
            return layerIndex == 0 ? "Base Layer" : layerIndex < layerCount ? _layers[layerIndex - 1].Name : "";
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
            string state = _boolStates.FindLast(name => LayerOf(name) == layerIndex);
            if (!_layerStates.TryGetValue(layerIndex, out hash) && state != null)
            {
                hash = StringToHash(GetLayerName(layerIndex) + "." + state);
            }
            float start;
            if (!_stateStartTimes.TryGetValue(layerIndex, out start))
            {
                _stateStartTimes.TryGetValue(0, out start);
            }
            float elapsed = (Time.time - start) * speed;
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
            StateChanged(0);
        }

        public void Rebind()
        {
            _layerStates.Clear();
            _triggers.Clear();
            StateChanged(0);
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

        // Stand-in only: a layer of the controller, after the base layer and those named before it, and
        // the bools whose states play on it ("Damage" on a layer "Hit" plays "Hit.Damage").
        public void AddLayer(string name, params string[] bools)
        {
            _layers.Add(new Layer { Name = name, Bools = bools });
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
                    for (int layer = 0; layer < animator.layerCount; layer++)
                    {
                        animator.SendClipEvents(layer);
                    }
                    foreach (int layer in new List<int>(animator._layerStates.Keys))
                    {
                        if (layer >= animator.layerCount)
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

        // The index of the layer that names the bool, 0 (the base layer) if none does.
        private int LayerOf(string name)
        {
            return _layers.FindIndex(layer => Array.IndexOf(layer.Bools, name) >= 0) + 1;
        }

        private void StateChanged(int layer)
        {
            _stateStartTimes[layer] = Time.time;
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
