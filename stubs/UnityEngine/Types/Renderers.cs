// Stand-ins for UnityEngine.MeshRenderer, SkinnedMeshRenderer, ParticleSystemRenderer and LineRenderer (Unity engine).
namespace UnityEngine
{
    /// <summary>
    /// These renderers add no members of their own here; Unity's classes have many, such as
    /// SkinnedMeshRenderer.sharedMesh.
    /// </summary>
    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class ParticleSystemRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] _positions = new Vector3[2];

        public bool useWorldSpace { get; set; } = true;

        public int positionCount
        {
            get { return _positions.Length; }
            set { System.Array.Resize(ref _positions, value); }
        }

        public void SetVertexCount(int count)
        {
            positionCount = count;
        }

        public void SetPosition(int index, Vector3 position)
        {
            _positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return _positions[index];
        }
    }
}
