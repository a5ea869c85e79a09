// Stand-in for UnityEngine.NavMeshAgent (Unity engine): keeps its path state; paths are straight lines, along which
// the frame loop moves each enabled agent at its speed.
using UnityEngine.AI;

namespace UnityEngine
{
    public class NavMeshAgent : Behaviour
    {
        private Vector3 _destination;

        public float speed { get; set; } = 3.5f;

        public float acceleration { get; set; } = 8f;

        public float stoppingDistance { get; set; }

        public bool updateRotation { get; set; } = true;

        public bool isStopped { get; set; }

        public Vector3 velocity { get; set; }

        public ObstacleAvoidanceType obstacleAvoidanceType { get; set; } = ObstacleAvoidanceType.HighQualityObstacleAvoidance;

        public bool hasPath { get; private set; }

        public bool pathPending
        {
            // Always false, since paths are made at once; in Unity it is true while a requested
            // path is still being computed.
            get { return false; }
        }

        public Vector3 destination
        {
            get { return hasPath ? _destination : transform.position; }
            set { SetDestination(value); }
        }

        public float remainingDistance
        {
            get { return hasPath ? Vector3.Distance(transform.position, _destination) : 0f; }
        }

        public bool SetDestination(Vector3 target)
        {
            _destination = target;
            hasPath = true;
            // Always succeeds and ignores the navigation mesh, whereas Unity's SetDestination
            // returns false when the request fails, for example with the agent off the mesh.
            return true;
        }

        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            path.corners = new Vector3[] { transform.position, targetPosition };
            path.status = NavMeshPathStatus.PathComplete;
            return true;
        }

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            ResetPath();
            return true;
        }

        // Each frame after Update: every active, enabled agent with a path moves toward its destination
        // and stops there, facing the way it goes when it turns its object.
        internal static void Step(float deltaTime)
        {
            foreach (NavMeshAgent agent in Object.FindObjectsOfType<NavMeshAgent>())
            {
                agent.Move(deltaTime);
            }
        }

        private void Move(float deltaTime)
        {
            if (!enabled || !hasPath || isStopped || deltaTime <= 0f)
            {
                return;
            }
            Vector3 toTarget = _destination - transform.position;
            float distance = toTarget.magnitude;
            if (distance <= Mathf.Max(stoppingDistance, speed * deltaTime))
            {
                transform.position = _destination - toTarget.normalized * Mathf.Min(stoppingDistance, distance);
                ResetPath();
                return;
            }
            // Moves at full speed from the first frame and ignores acceleration and
            // obstacleAvoidanceType, which Unity's agent uses to speed up and to steer around
            // others.
            velocity = toTarget / distance * speed;
            transform.position += velocity * deltaTime;
            if (updateRotation && (velocity.x != 0f || velocity.z != 0f))
            {
                transform.rotation = Quaternion.LookRotation(new Vector3(velocity.x, 0f, velocity.z));
            }
        }

        public void ResetPath()
        {
            hasPath = false;
            velocity = Vector3.zero;
        }

        public void Stop()
        {
            isStopped = true;
            velocity = Vector3.zero;
        }

        public void Stop(bool stopUpdates)
        {
            Stop();
        }

        public void Resume()
        {
            isStopped = false;
        }
    }
}
