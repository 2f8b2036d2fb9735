// Stand-in for Unity's navigation (not the engine): no NavMesh is baked, so sampling finds nothing and paths are the straight line; agent settings kept.
namespace UnityEngine.AI
{
    public static class NavMesh
    {
        public const int AllAreas = -1;

        /// <summary>
        /// Always reports no hit with a default NavMeshHit, whereas Unity looks for the nearest
        /// point on the baked NavMesh within maxDistance.
        /// </summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit();
            return false;
        }

        /// <summary>
        /// The path here is always the two end points, marked complete, with true returned; Unity
        /// routes over the NavMesh and returns false when it finds no path.
        /// </summary>
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.corners = new[] { sourcePosition, targetPosition };
            path.status = NavMeshPathStatus.PathComplete;
            return true;
        }
    }

    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public bool hit { get; set; }
    }

    public sealed class NavMeshPath
    {
        public Vector3[] corners { get; internal set; } = new Vector3[0];
        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;

        public int GetCornersNonAlloc(Vector3[] results)
        {
            int n = Mathf.Min(results.Length, corners.Length);
            System.Array.Copy(corners, results, n);
            return n;
        }
        public void ClearCorners() { corners = new Vector3[0]; status = NavMeshPathStatus.PathInvalid; }
    }

    public sealed class NavMeshAgent : Behaviour
    {
        public int avoidancePriority { get; set; } = 50;
        public float speed { get; set; } = 3.5f;
        public Vector3 destination { get; set; }
        public NavMeshPath path { get; private set; } = new NavMeshPath();
        public bool hasPath { get { return path.corners.Length > 0; } }
        public bool isOnNavMesh { get { return false; } }
        public bool isOnOffMeshLink { get { return false; } }
        public Vector3 nextPosition { get; set; }
        public Vector3 steeringTarget { get { return hasPath ? path.corners[path.corners.Length - 1] : transform.position; } }

        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path) { return NavMesh.CalculatePath(transform.position, targetPosition, NavMesh.AllAreas, path); }

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return NavMesh.CalculatePath(transform.position, target, NavMesh.AllAreas, path);
        }
    }

    public sealed class NavMeshObstacle : Behaviour { }

    public sealed class OffMeshLink : Behaviour
    {
        public Transform startTransform { get; set; }
        public Transform endTransform { get; set; }
    }

    public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }
}
