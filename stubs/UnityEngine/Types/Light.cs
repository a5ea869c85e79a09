// Stand-in for UnityEngine.Light (Unity engine).
namespace UnityEngine
{
    /// <summary>
    /// Keeps a light's color, intensity and range as plain values and lights nothing, unlike a
    /// Unity light.
    /// </summary>
    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;

        public float intensity { get; set; } = 1f;

        public float range { get; set; } = 10f;
    }
}
