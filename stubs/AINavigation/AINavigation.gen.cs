// Generated skeleton of the stand-in (members the plug-in uses, from its callers).
#pragma warning disable CS0067, CS0649, CS0108, CS0114
namespace Unity.AI.Navigation
{
    public partial class NavMeshSurface : global::UnityEngine.MonoBehaviour
    {
        public int agentTypeID;
        public object collectObjects;
        public global::UnityEngine.LayerMask layerMask;
        public object navMeshData;
        public int useGeometry;
    }
}
namespace UnityEngine.AI
{
    public partial class NavMesh
    {
        public static int AllAreas;
        public static bool CalculatePath(object a0, global::UnityEngine.Vector3 a1, int a2, global::UnityEngine.AI.NavMeshPath a3) { return default; }
        public static bool CalculatePath(global::UnityEngine.Vector3 a0, global::UnityEngine.Vector3 a1, int a2, global::UnityEngine.AI.NavMeshPath a3) { return default; }
        public static global::UnityEngine.AI.NavMeshTriangulation CalculateTriangulation() { return default; }
        public static global::UnityEngine.AI.NavMeshBuildSettings GetSettingsByID(int a0) { return default; }
        public static int GetSettingsCount() { return default; }
        public static bool SamplePosition(object a0, out object a1, float a2, int a3) { a1 = default; return default; }
        public static bool SamplePosition(global::UnityEngine.Vector3 a0, out object a1, int a2, int a3) { a1 = default; return default; }
        public static bool SamplePosition(global::UnityEngine.Vector3 a0, out object a1, float a2, int a3) { a1 = default; return default; }
        public static bool SamplePosition(object a0, out global::UnityEngine.AI.NavMeshHit a1, float a2, int a3) { a1 = default; return default; }
        public static bool SamplePosition(global::UnityEngine.Vector3 a0, out global::UnityEngine.AI.NavMeshHit a1, float a2, int a3) { a1 = default; return default; }
    }
    public partial class NavMeshAgent : global::UnityEngine.Behaviour
    {
        public float acceleration;
        public float angularSpeed;
        public bool autoBraking;
        public global::UnityEngine.Vector3 destination;
        public bool hasPath;
        public float height;
        public bool isOnNavMesh;
        public bool isStopped;
        public void Move(global::UnityEngine.Vector3 a0) {  }
        public global::UnityEngine.AI.NavMeshPathStatus pathStatus;
        public float radius;
        public float remainingDistance;
        public void ResetPath() {  }
        public bool SetDestination(global::UnityEngine.Vector3 a0 = default) { return default; }
        public float speed;
        public float stoppingDistance;
        public global::UnityEngine.Vector3 velocity;
        public bool Warp(global::UnityEngine.Vector3 a0) { return default; }
    }
    public partial struct NavMeshBuildSettings
    {
        public float agentClimb;
        public float agentHeight;
        public float agentRadius;
        public float agentSlope;
    }
    public partial struct NavMeshHit
    {
        public bool hit;
        public global::UnityEngine.Vector3 position;
    }
    public partial class NavMeshObstacle : global::UnityEngine.Behaviour
    {
    }
    public partial class NavMeshPath
    {
        public global::UnityEngine.Vector3[] corners;
        public global::UnityEngine.AI.NavMeshPathStatus status;
    }
    public enum NavMeshPathStatus { PathComplete, PathPartial }
    public partial struct NavMeshTriangulation
    {
        public global::UnityEngine.Vector3[] vertices;
    }
}
