// Stand-in for UnityEngine.Renderer (Unity engine): keeps its materials; nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] _materials = new Material[] { new Material(Shader.Find("Standard")) };
        [System.NonSerialized]
        private bool _instanced;

        public bool enabled { get; set; } = true;

        public bool castShadows { get; set; } = true;

        public bool receiveShadows { get; set; } = true;

        public int sortingOrder { get; set; }

        public bool isVisible
        {
            // Depends only on being enabled and active, whereas Unity's isVisible is true only
            // while some camera sees the renderer.
            get { return enabled && gameObject.activeInHierarchy; }
        }

        public Bounds bounds
        {
            // A zero-size box at the object's position, whereas Unity's bounds enclose what the
            // renderer draws.
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        public Material sharedMaterial
        {
            get { return _materials.Length > 0 ? _materials[0] : null; }
            set
            {
                if (_materials.Length == 0)
                {
                    _materials = new Material[1];
                }
                _materials[0] = value;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])_materials.Clone(); }
            set { _materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        // As in Unity, the first use of material(s) gives this renderer its own copies.
        public Material material
        {
            get
            {
                Instance();
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                _instanced = false;
            }
        }

        public Material[] materials
        {
            get
            {
                Instance();
                return (Material[])_materials.Clone();
            }
            set
            {
                sharedMaterials = value;
                _instanced = false;
            }
        }

        private void Instance()
        {
            if (_instanced)
            {
                return;
            }
            for (int i = 0; i < _materials.Length; i++)
            {
                if (_materials[i] != null)
                {
                    Material copy = new Material(_materials[i]);
                    copy.name = _materials[i].name + " (Instance)";
                    _materials[i] = copy;
                }
            }
            _instanced = true;
        }
    }
}
