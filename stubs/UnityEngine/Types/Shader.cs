// Stand-in for UnityEngine.Shader (Unity engine): Find returns a shader that carries the name asked for.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> _shaders = new Dictionary<string, Shader>();

        private Shader()
        {
        }

        /// <summary>
        /// Any non-empty name gives a shader here; Unity returns null for an unknown one.
        /// </summary>
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            Shader shader;
            if (!_shaders.TryGetValue(name, out shader))
            {
                shader = new Shader();
                shader.name = name;
                _shaders[name] = shader;
            }
            return shader;
        }

        public static int PropertyToID(string name)
        {
            return name.GetHashCode();
        }

        public int renderQueue
        {
            get { return 2000; }
        }

        public bool isSupported
        {
            get { return true; }
        }
    }
}
