// Stand-in for UnityEngine.MeshCollider (Unity engine): without mesh data its bounds are the transform's unit box.
namespace UnityEngine
{
    public class MeshCollider : Collider
    {
        public bool convex { get; set; }

        public override Bounds bounds
        {
            get { return LocalBoxToWorld(Vector3.zero, Vector3.one); }
        }
    }
}
