// Stands in for the Unity engine (UnityEngine.AI): an agent that walks its path corner by corner (a straight line, as no navmesh is
// computed) at its speed each frame, turning toward where it walks, and stops at its stopping distance from the destination.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        private Vector3[] corners;
        private int nextCorner;

        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120.0f;
        public float stoppingDistance { get; set; }
        public float radius { get; set; } = 0.5f;
        public int areaMask { get; set; } = NavMesh.AllAreas;
        public int avoidancePriority { get; set; } = 50;
        public bool updateRotation { get; set; } = true;
        public bool isStopped { get; set; }

        public bool hasPath
        {
            get { return corners != null; }
        }

        // Paths are computed at once.
        public bool pathPending
        {
            get { return false; }
        }

        public Vector3 steeringTarget
        {
            get { return hasPath ? corners[nextCorner] : transform.position; }
        }

        public float remainingDistance
        {
            get
            {
                if (!hasPath)
                    return 0.0f;
                float distance = 0.0f;
                Vector3 from = transform.position;
                for (int i = nextCorner; i < corners.Length; i++)
                {
                    distance += (corners[i] - from).magnitude;
                    from = corners[i];
                }
                return distance;
            }
        }

        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            return NavMesh.CalculatePath(transform.position, targetPosition, areaMask, path);
        }

        public bool SetPath(NavMeshPath path)
        {
            if (!isActiveAndEnabled || path == null || path.status == NavMeshPathStatus.PathInvalid || path.corners.Length == 0)
            {
                ResetPath();
                return false;
            }
            corners = (Vector3[])path.corners.Clone();
            nextCorner = corners.Length > 1 ? 1 : 0;
            return true;
        }

        public void ResetPath()
        {
            corners = null;
        }

        private void OnDisable()
        {
            ResetPath();
        }

        /// <summary>
        /// This stub moves at full speed from the first frame and stops without slowing, with no
        /// avoidance of other agents. Unity's agent instead speeds up and brakes by its
        /// acceleration and steers around other agents using radius and avoidance priority.
        /// </summary>
        private void Update()
        {
            if (!hasPath || isStopped)
                return;
            Vector3 position = transform.position;
            Vector3 heading = Vector3.zero;
            // It stops a millimetre inside its stopping distance, so the remaining distance is then within it.
            float step = Mathf.Min(speed * Time.deltaTime, Mathf.Max(0.0f, remainingDistance - stoppingDistance + 0.001f));
            while (nextCorner < corners.Length)
            {
                Vector3 offset = corners[nextCorner] - position;
                float distance = offset.magnitude;
                if (distance > 0.0f)
                    heading = offset;
                if (distance > step)
                {
                    position += offset / distance * step;
                    break;
                }
                position = corners[nextCorner];
                step -= distance;
                nextCorner++;
            }
            transform.position = position;
            heading.y = 0.0f;
            if (updateRotation && heading.sqrMagnitude > 0.0f)
            {
                Quaternion target = Quaternion.LookRotation(heading);
                float angle = Quaternion.Angle(transform.rotation, target);
                float turn = angularSpeed * Time.deltaTime;
                transform.rotation = angle <= turn ? target : Quaternion.LerpUnclamped(transform.rotation, target, turn / angle);
            }
            if (nextCorner >= corners.Length)
                corners = null;
        }
    }
}
