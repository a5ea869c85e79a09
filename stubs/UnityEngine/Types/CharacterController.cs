// Stand-in for UnityEngine.CharacterController (Unity engine): a capsule collider, no movement.
namespace UnityEngine
{
    public class CharacterController : Collider
    {
        public Vector3 center { get; set; }

        public float radius { get; set; } = 0.5f;

        public float height { get; set; } = 2f;

        public override Bounds bounds
        {
            get { return CapsuleCollider.CapsuleBounds(this, center, radius, height, 1); }
        }
    }
}
