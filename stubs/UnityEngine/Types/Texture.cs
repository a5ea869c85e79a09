// Stand-in for UnityEngine.Texture (Unity engine): size only, no pixels on the GPU.
namespace UnityEngine
{
    public class Texture : Object
    {
        protected int _width;
        protected int _height;

        public virtual int width
        {
            get { return _width; }
            set { _width = value; }
        }

        public virtual int height
        {
            get { return _height; }
            set { _height = value; }
        }

        public TextureWrapMode wrapMode { get; set; }

        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }

    /// <summary>
    /// Unity also has Mirror and MirrorOnce; this enum stops at Clamp.
    /// </summary>
    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1
    }

    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2
    }
}
