// Stand-in for UnityEngine.BoxCollider (Unity engine).
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }

        public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds
        {
            get { return LocalBoxToWorld(center, size); }
        }
    }
}
