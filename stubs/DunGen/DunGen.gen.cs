// Generated skeleton of the stand-in (members the plug-in uses, from its callers).
#pragma warning disable CS0067, CS0649, CS0108, CS0114
namespace DunGen
{
    public partial class Doorway : global::UnityEngine.MonoBehaviour
    {
        public global::DunGen.DoorwaySocket Socket;
    }
    public partial class DoorwaySocket : global::UnityEngine.ScriptableObject
    {
        public global::UnityEngine.Vector2 Size;
    }
    public partial class DungeonGenerator
    {
        public global::DunGen.Graph.DungeonFlow DungeonFlow;
    }
    public partial class IntRange
    {
        public object Max;
        public object Min;
    }
    public partial class RuntimeDungeon : global::UnityEngine.MonoBehaviour
    {
        public global::DunGen.DungeonGenerator Generator;
    }
    public partial class Tile : global::UnityEngine.MonoBehaviour
    {
        public global::UnityEngine.Bounds Bounds;
    }
}
namespace DunGen.Graph
{
    public partial class DungeonFlow : global::UnityEngine.ScriptableObject
    {
        public global::DunGen.IntRange Length;
        public global::System.Collections.Generic.List<object> Lines;
        public global::System.Collections.Generic.List<object> Nodes;
    }
}
