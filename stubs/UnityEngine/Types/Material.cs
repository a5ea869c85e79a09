// Stand-in for UnityEngine.Material (Unity engine): properties are kept by name.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        private Dictionary<string, float> _floats = new Dictionary<string, float>();
        private Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
        private Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>();
        private Dictionary<string, Vector2> _scales = new Dictionary<string, Vector2>();
        private Dictionary<string, Vector4> _vectors = new Dictionary<string, Vector4>();
        private int _renderQueue = -1;

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            _colors = new Dictionary<string, Color>(source._colors);
            _floats = new Dictionary<string, float>(source._floats);
            _textures = new Dictionary<string, Texture>(source._textures);
            _offsets = new Dictionary<string, Vector2>(source._offsets);
            _scales = new Dictionary<string, Vector2>(source._scales);
            _vectors = new Dictionary<string, Vector4>(source._vectors);
            _renderQueue = source._renderQueue;
        }

        internal Material() : this(Shader.Find("Standard"))
        {
        }

        public Shader shader { get; set; }

        // -1 means the shader's own queue, as in Unity.
        public int renderQueue
        {
            // With no shader and no queue set, the queue reads 2000.
            get { return _renderQueue >= 0 ? _renderQueue : shader != null ? shader.renderQueue : 2000; }
            set { _renderQueue = value; }
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Vector2 mainTextureOffset
        {
            get { return GetTextureOffset("_MainTex"); }
            set { SetTextureOffset("_MainTex", value); }
        }

        public Vector2 mainTextureScale
        {
            get { return GetTextureScale("_MainTex"); }
            set { SetTextureScale("_MainTex", value); }
        }

        public bool HasProperty(string propertyName)
        {
            // True only for properties given a value through a Set call, not counting texture
            // offsets and scales; Unity's HasProperty asks the shader, so it also finds properties
            // that were never set.
            return _colors.ContainsKey(propertyName) || _floats.ContainsKey(propertyName) || _textures.ContainsKey(propertyName)
                || _vectors.ContainsKey(propertyName);
        }

        public void SetColor(string propertyName, Color value) { _colors[propertyName] = value; }

        public Color GetColor(string propertyName)
        {
            Color value;
            return _colors.TryGetValue(propertyName, out value) ? value : new Color(0f, 0f, 0f, 0f);
        }

        public void SetFloat(string propertyName, float value) { _floats[propertyName] = value; }

        public float GetFloat(string propertyName)
        {
            float value;
            return _floats.TryGetValue(propertyName, out value) ? value : 0f;
        }

        public void SetInt(string propertyName, int value) { SetFloat(propertyName, value); }
        public int GetInt(string propertyName) { return (int)GetFloat(propertyName); }

        public void SetVector(string propertyName, Vector4 value) { _vectors[propertyName] = value; }

        public Vector4 GetVector(string propertyName)
        {
            Vector4 value;
            return _vectors.TryGetValue(propertyName, out value) ? value : Vector4.zero;
        }

        public void SetTexture(string propertyName, Texture value) { _textures[propertyName] = value; }

        public Texture GetTexture(string propertyName)
        {
            Texture value;
            return _textures.TryGetValue(propertyName, out value) ? value : null;
        }

        public void SetTextureOffset(string propertyName, Vector2 offset) { _offsets[propertyName] = offset; }

        public Vector2 GetTextureOffset(string propertyName)
        {
            Vector2 value;
            return _offsets.TryGetValue(propertyName, out value) ? value : Vector2.zero;
        }

        public void SetTextureScale(string propertyName, Vector2 scale) { _scales[propertyName] = scale; }

        public Vector2 GetTextureScale(string propertyName)
        {
            Vector2 value;
            return _scales.TryGetValue(propertyName, out value) ? value : Vector2.one;
        }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            _colors = new Dictionary<string, Color>(mat._colors);
            _floats = new Dictionary<string, float>(mat._floats);
            _textures = new Dictionary<string, Texture>(mat._textures);
            _offsets = new Dictionary<string, Vector2>(mat._offsets);
            _scales = new Dictionary<string, Vector2>(mat._scales);
            _vectors = new Dictionary<string, Vector4>(mat._vectors);
        }
    }
}
