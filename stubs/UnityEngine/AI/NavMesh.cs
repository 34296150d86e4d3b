// Stand-in for the Unity engine: NavMesh queries on a world that is walkable everywhere, with straight paths. Not Unity's code.
namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete = 0, PathInvalid = 2 }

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
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        /// <summary>
        /// maxDistance and areaMask are ignored here; Unity returns false when no navmesh point
        /// lies within maxDistance.
        /// </summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition, normal = Vector3.up, distance = 0f, hit = true };
            return true;
        }

        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.corners = new[] { sourcePosition, targetPosition };
            path.status = NavMeshPathStatus.PathComplete;
            return true;
        }
    }

    public sealed class NavMeshObstacle : Behaviour
    {
        public bool carveOnlyStationary { get; set; } = true;
    }
}
