/*
 * Builds sound instances for animator states and indexes them by state hash. Awake keeps the
 * component disabled. Generate creates one LayerState for each configured layer and state,
 * instantiates and configures that state's sound prefabs, and stores it under the hash of
 * "Layer.State". Only after that does it enable the component.
 */
using Assets.Scripts.Cores.Resources;
using Assets.Scripts.Cores.Sounds;
using System.Collections.Generic;
using UnityEngine;

public class AnimationSound : SoundPresenter
{
    [SerializeField]
    eSoundCategory _category = eSoundCategory.SND_None;

    [SerializeField]
    List<Layer> _layers = new List<Layer>();

    /// <summary>
    /// 동적으로 생성된다.
    /// </summary>
    Animator _animator;

    /// <summary>
    /// 동적으로 생성된다.
    /// </summary>
    Dictionary<int, LayerState> _nameHashes;

    /// <summary>
    /// 동적으로 생성된다.
    /// </summary>
    int[] _currentHashes;

    protected override void Awake()
    {
        base.Awake();

        enabled = false;
    }

    public override void Generate()
    {
        _animator = GetComponent<Animator>();
        _nameHashes = new Dictionary<int, LayerState>();

        // Sized from the animator's layer count, not from the configured layers; every slot starts
        // at int.MinValue.
        _currentHashes = new int[_animator.layerCount];
        for (int i = 0; i < _animator.layerCount; i++)
        {
            _currentHashes[i] = int.MinValue;
        }

        for (int i = 0; i < _layers.Count; i++)
        {
            Layer layer = _layers[i];

            for (int j = 0; j < layer.States.Count; j++)
            {
                Layer.State state = layer.States[j];
                LayerState layerState = new LayerState(layer.Name, state.Name);
                // The key is the hash of "Layer.State", for example "Base Layer.Run", the same
                // form Unity uses for a state's full path hash. A repeated layer and state pair
                // makes Add throw.
                int nameHash = Animator.StringToHash(layerState.Name);

                for (int k = 0; k < state.Prefabs.Count; k++)
                {
                    // When a prefab fails to load or configure, the remaining prefabs of this
                    // state are skipped. The state is still registered with the sounds made so
                    // far.
                    try
                    {

                        Object resource = null;
                        resource = mResourceManager.Get(_category.ToString(), state.Prefabs[k].name, ResourceManager.ResourceCategory.Sounds, typeof(GameObject));

                        if (null != resource)
                        {
                            GameObject result = Instantiate(resource) as GameObject;

                            // The parent is the sound manager's child named after the category,
                            // the same name used for the resource folder.
                            Transform parent = mSoundManager.transform.Find(_category.ToString());

                            result.transform.SetParent(parent.transform);

                            // Loop, rolloff and distance settings come from the state's serialized
                            // values.
                            result.GetComponent<AudioSource>().loop = state.Loop;
                            result.GetComponent<AudioSource>().rolloffMode = state.RolloffMode;
                            result.GetComponent<AudioSource>().minDistance = state.MinDistance;
                            result.GetComponent<AudioSource>().maxDistance = state.MaxDistance;
                            layerState.AddSound(result);
                        }
                    }
                    catch
                    {
                        break;
                    }
                }

                _nameHashes.Add(nameHash, layerState);
            }
        }

        enabled = true;
    }

    [System.Serializable]
    public class Layer
    {
        public string Name = string.Empty;
        public List<State> States = new List<State>();

        [System.Serializable]
        public class State
        {
            public string Name = string.Empty;
            public bool Loop = false;
            public AudioRolloffMode RolloffMode = AudioRolloffMode.Logarithmic;
            public float MinDistance = 1;
            public float MaxDistance = 500;
            public List<GameObject> Prefabs = new List<GameObject>();
        }
    }

    /// <summary>
    /// Holds the sounds built for one animator state; Name joins layer and state with a dot to form
    /// the hashed key.
    /// </summary>
    public class LayerState
    {
        string _layer = string.Empty;
        string _state = string.Empty;
        List<GameObject> _sounds;

        public LayerState(string layer, string state)
        {
            _layer = layer;
            _state = state;
            _sounds = new List<GameObject>();
        }

        public string Name
        {
            get { return _layer + '.' + _state; }
        }

        public List<GameObject> Sounds
        {
            get { return _sounds; }
        }

        public void AddSound(GameObject sound)
        {
            _sounds.Add(sound);
        }
    }
}
