// Stand-in for UnityEngine.Rigidbody (Unity engine): keeps its settings, no simulation.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        /// <summary>
        /// Nothing simulates here: velocity keeps whatever is set, unlike Unity's physics.
        /// </summary>
        public Vector3 velocity { get; set; }

        public bool useGravity { get; set; } = true;

        public bool isKinematic { get; set; }

        public RigidbodyConstraints constraints { get; set; }
    }

    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }
}
