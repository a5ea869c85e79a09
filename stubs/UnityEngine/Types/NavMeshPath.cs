// Stand-ins for UnityEngine.AI.NavMeshPath, NavMeshPathStatus and ObstacleAvoidanceType (Unity engine).
namespace UnityEngine.AI
{
    public sealed class NavMeshPath
    {
        /// <summary>
        /// Reading gives the stored array itself, whereas Unity's corners gives a new copy on each
        /// read.
        /// </summary>
        public Vector3[] corners { get; internal set; } = new Vector3[0];

        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;

        public void ClearCorners()
        {
            corners = new Vector3[0];
        }
    }

    public enum NavMeshPathStatus
    {
        PathComplete = 0,
        PathPartial = 1,
        PathInvalid = 2
    }

    public enum ObstacleAvoidanceType
    {
        NoObstacleAvoidance = 0,
        LowQualityObstacleAvoidance = 1,
        MedQualityObstacleAvoidance = 2,
        GoodQualityObstacleAvoidance = 3,
        HighQualityObstacleAvoidance = 4
    }
}
