// Stand-in for the Unity engine's navigation (UnityEngine.AI and Unity.AI.Navigation). The navigation
// mesh is the walkable ground baked (NavMesh.Baked): a surface bakes the tops of the solid colliders in
// its box. Queries find the nearest point on it, a path runs straight between two points on it. Agents
// keep what is set on them, and Warp/Move move their transform directly.
namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }
    public enum NavMeshCollectGeometry { RenderMeshes, PhysicsColliders }
    public enum ObstacleAvoidanceType { NoObstacleAvoidance, HighQualityObstacleAvoidance }

    public struct NavMeshHit
    {
        public Vector3 position;
        public bool hit;
    }

    public struct NavMeshBuildSettings
    {
        public int agentTypeID;
        public float agentRadius, agentHeight, agentSlope, agentClimb;
    }

    public struct NavMeshTriangulation
    {
        public Vector3[] vertices;
        public int[] indices;
        public int[] areas;
    }

    public class NavMeshData : Object { }

    public class NavMeshPath
    {
        public NavMeshPathStatus status = NavMeshPathStatus.PathInvalid;
        public Vector3[] corners = new Vector3[0];
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        /// <summary>The walkable ground: the level's, baked by its surfaces.</summary>
        public static readonly System.Collections.Generic.List<Bounds> Baked = new System.Collections.Generic.List<Bounds>();

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = default;
            foreach (Bounds ground in Baked)
            {
                Vector3 on = ground.ClosestPoint(sourcePosition);
                if (Vector3.Distance(on, sourcePosition) <= maxDistance && (!hit.hit || Vector3.Distance(on, sourcePosition) < Vector3.Distance(hit.position, sourcePosition)))
                    hit = new NavMeshHit { position = on, hit = true };
            }
            return hit.hit;
        }

        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            bool on = SamplePosition(sourcePosition, out NavMeshHit from, 0.5f, areaMask) & SamplePosition(targetPosition, out NavMeshHit to, 0.5f, areaMask);
            path.status = on ? NavMeshPathStatus.PathComplete : NavMeshPathStatus.PathInvalid;
            path.corners = on ? new[] { from.position, to.position } : new Vector3[0];
            return on;
        }

        /// <summary>
        /// Always empty in this stub; Unity returns the vertices, indices and areas of the baked
        /// navigation mesh.
        /// </summary>
        public static NavMeshTriangulation CalculateTriangulation() =>
            new NavMeshTriangulation { vertices = new Vector3[0], indices = new int[0], areas = new int[0] };

        // The one agent type every project has, with the engine's defaults.
        public static int GetSettingsCount() => 1;
        public static NavMeshBuildSettings GetSettingsByID(int agentTypeID) => agentTypeID == 0
            ? new NavMeshBuildSettings { agentRadius = 0.5f, agentHeight = 2f, agentSlope = 45f, agentClimb = 0.75f }
            : new NavMeshBuildSettings { agentTypeID = -1 };
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, angularSpeed = 120f, acceleration = 8f, stoppingDistance;
        public float radius = 0.5f, height = 2f;
        public bool autoBraking = true, isStopped;
        public Vector3 velocity;
        public Vector3 destination;
        public bool isOnNavMesh, hasPath;
        public float remainingDistance;
        public NavMeshPathStatus pathStatus;
        public ObstacleAvoidanceType obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;

        /// <summary>
        /// Only stores the target and returns true. Unity also plans a path and moves the agent
        /// along it over the following frames, so hasPath, pathStatus and remainingDistance stay as
        /// set here.
        /// </summary>
        public bool SetDestination(Vector3 target) { destination = target; return true; }
        public void ResetPath() => hasPath = false;
        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path) =>
            NavMesh.CalculatePath(transform.position, targetPosition, NavMesh.AllAreas, path);
        /// <summary>
        /// Returns true even where nothing is baked; Unity returns false when the position cannot
        /// be placed on the navigation mesh.
        /// </summary>
        public bool Warp(Vector3 newPosition) { transform.position = newPosition; return true; }
        public void Move(Vector3 offset) => transform.position += offset;
    }

    public class NavMeshObstacle : Behaviour
    {
        public bool carving;
    }
}

namespace Unity.AI.Navigation
{
    using UnityEngine;
    using UnityEngine.AI;

    public enum CollectObjects { All, Volume }

    public class NavMeshSurface : MonoBehaviour
    {
        public int agentTypeID;
        public CollectObjects collectObjects;
        public LayerMask layerMask = -1;
        public NavMeshCollectGeometry useGeometry;
        public Vector3 size = new Vector3(10f, 10f, 10f);
        public NavMeshData navMeshData;
        readonly System.Collections.Generic.List<Bounds> ground = new System.Collections.Generic.List<Bounds>();

        // The top of each solid collider whose top lies in the box becomes walkable ground.
        public void BuildNavMesh()
        {
            RemoveData();
            var box = new Bounds(transform.position, size);
            foreach (Collider c in FindObjectsOfType<Collider>())
            {
                Bounds b = c.bounds;
                var top = new Vector3(b.center.x, b.max.y, b.center.z);
                if (c.enabled && !c.isTrigger && !(c is CharacterController) && box.ClosestPoint(top) == top)
                    ground.Add(new Bounds(top, new Vector3(b.size.x, 0f, b.size.z)));
            }
            NavMesh.Baked.AddRange(ground);
            navMeshData = new NavMeshData();
        }

        public void RemoveData()
        {
            foreach (Bounds b in ground) NavMesh.Baked.Remove(b);
            ground.Clear();
            navMeshData = null;
        }

        void OnDestroy() => RemoveData();
    }
}
