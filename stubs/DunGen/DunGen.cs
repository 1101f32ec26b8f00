// Stand-in for DunGen, the dungeon generator the game builds its interiors with: plain data holders for
// the parts the plug-in reads (the runtime generator and its flow, rooms, doorways and their sockets).
using System.Collections.Generic;

namespace DunGen
{
    public class RuntimeDungeon : UnityEngine.MonoBehaviour
    {
        public DungeonGenerator Generator = new DungeonGenerator();
    }

    public class DungeonGenerator
    {
        public Graph.DungeonFlow DungeonFlow;
    }

    public class IntRange
    {
        public int Min, Max;
        public IntRange(int min, int max) { Min = min; Max = max; }
    }

    /// <summary>A room; Bounds is its extent in the world.</summary>
    public class Tile : UnityEngine.MonoBehaviour
    {
        public UnityEngine.Bounds Bounds;
    }

    public class Doorway : UnityEngine.MonoBehaviour
    {
        public DoorwaySocket Socket;
    }

    /// <summary>A doorway kind; Size is its width and height.</summary>
    public class DoorwaySocket : UnityEngine.ScriptableObject
    {
        public UnityEngine.Vector2 Size = new UnityEngine.Vector2 { x = 1, y = 2 };
    }
}

namespace DunGen.Graph
{
    /// <summary>The plan of an interior: its length range and the graph of nodes and lines.</summary>
    public class DungeonFlow : UnityEngine.ScriptableObject
    {
        public IntRange Length = new IntRange(5, 10);
        public List<GraphLine> Lines = new List<GraphLine>();
        public List<GraphNode> Nodes = new List<GraphNode>();
    }

    public class GraphNode { }
    public class GraphLine { }
}
