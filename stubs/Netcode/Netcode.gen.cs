// Generated skeleton of the stand-in (members the plug-in uses, from its callers).
#pragma warning disable CS0067, CS0649, CS0108, CS0114
namespace Unity.Collections
{
    public enum Allocator { Temp }
}
namespace Unity.Netcode
{
    public partial class CustomMessagingManager
    {
        public void RegisterNamedMessageHandler(string a0, global::System.Action a1) {  }
        public void SendNamedMessage(string a0, ulong a1, global::Unity.Netcode.FastBufferWriter a2, global::Unity.Netcode.NetworkDelivery a3) {  }
    }
    public partial struct FastBufferReader
    {
    }
    public partial struct FastBufferWriter
    {
        public int Length;
    }
    public partial class NetworkBehaviour : global::UnityEngine.MonoBehaviour
    {
        public bool IsOwner;
        public bool IsServer;
        public global::Unity.Netcode.NetworkObject NetworkObject;
        public ulong NetworkObjectId;
    }
    public enum NetworkDelivery { ReliableSequenced }
    public partial class NetworkManager : global::UnityEngine.MonoBehaviour
    {
        public global::System.Collections.Generic.IReadOnlyList<ulong> ConnectedClientsIds;
        public global::Unity.Netcode.CustomMessagingManager CustomMessagingManager;
        public bool IsConnectedClient;
        public bool IsListening;
        public bool IsServer;
        public ulong LocalClientId;
        public static ulong ServerClientId;
        public static global::Unity.Netcode.NetworkManager Singleton;
        public global::Unity.Netcode.NetworkSpawnManager SpawnManager;
    }
    public partial class NetworkObject : global::UnityEngine.MonoBehaviour
    {
        public void Despawn(bool a0 = default) {  }
        public bool IsSpawned;
        public ulong NetworkObjectId;
        public void Spawn() {  }
        public void Spawn(bool a0) {  }
        public bool TrySetParent(global::UnityEngine.Transform a0, bool a1) { return default; }
    }
    public partial struct NetworkObjectReference
    {
        public bool TryGet(out object a0) { a0 = default; return default; }
        public bool TryGet(out global::Unity.Netcode.NetworkObject a0) { a0 = default; return default; }
        public bool TryGet(out object a0, object a1) { a0 = default; return default; }
        public bool TryGet(out global::Unity.Netcode.NetworkObject a0, object a1) { a0 = default; return default; }
    }
    public partial class NetworkSpawnManager
    {
        public global::System.Collections.Generic.Dictionary<ulong, global::Unity.Netcode.NetworkObject> SpawnedObjects;
    }
}
