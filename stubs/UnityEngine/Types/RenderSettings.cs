// Stand-in for UnityEngine.RenderSettings (Unity engine).
namespace UnityEngine
{
    public static class RenderSettings
    {
        public static bool fog { get; set; }
    }
}
