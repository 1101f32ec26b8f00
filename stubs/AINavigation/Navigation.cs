// Stand-in for the Unity engine's navigation (UnityEngine.AI and Unity.AI.Navigation). No navigation
// mesh is ever built here, so queries on it find nothing; agents keep what is set on them, and
// Warp/Move move their transform directly.
namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }
    public enum NavMeshCollectGeometry { RenderMeshes, PhysicsColliders }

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

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = default;
            return false;
        }

        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.status = NavMeshPathStatus.PathInvalid;
            path.corners = new Vector3[0];
            return false;
        }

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

        public bool SetDestination(Vector3 target) { destination = target; return true; }
        public void ResetPath() => hasPath = false;
        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path) =>
            NavMesh.CalculatePath(transform.position, targetPosition, NavMesh.AllAreas, path);
        public bool Warp(Vector3 newPosition) { transform.position = newPosition; return true; }
        public void Move(Vector3 offset) { }
    }

    public class NavMeshObstacle : Behaviour { }
}

namespace Unity.AI.Navigation
{
    using UnityEngine;
    using UnityEngine.AI;

    public enum CollectObjects { All, Volume, Children, MarkedWithModifier }

    public class NavMeshSurface : MonoBehaviour
    {
        public int agentTypeID;
        public CollectObjects collectObjects;
        public LayerMask layerMask;
        public NavMeshCollectGeometry useGeometry;
        public NavMeshData navMeshData;
    }
}
