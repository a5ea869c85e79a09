// Stand-in for UnityEngine.CapsuleCollider (Unity engine).
namespace UnityEngine
{
    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }

        public float radius { get; set; } = 0.5f;

        public float height { get; set; } = 2f;

        // 0 = x, 1 = y, 2 = z.
        public int direction { get; set; } = 1;

        /// <summary>
        /// Gives the axis-aligned box around the capsule's local box. For a rotated capsule,
        /// Unity's bounds can be tighter.
        /// </summary>
        public override Bounds bounds
        {
            get { return CapsuleBounds(this, center, radius, height, direction); }
        }

        internal static Bounds CapsuleBounds(Collider collider, Vector3 center, float radius, float height, int direction)
        {
            Vector3 size = new Vector3(radius * 2f, radius * 2f, radius * 2f);
            size[direction] = Mathf.Max(height, radius * 2f);
            return collider.LocalBoxToWorld(center, size);
        }
    }
}
