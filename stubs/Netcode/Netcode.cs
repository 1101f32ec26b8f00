// Stand-in for Unity Netcode for GameObjects (Unity.Netcode) and Unity.Collections' Allocator: one process
// plays the host and any clients the host's part connects. FastBufferWriter/FastBufferReader really write
// and read the bytes, a named message sent reaches the handler registered for its name in this same
// process at once, played as the client it was sent to, and spawned objects are kept by id in the spawn
// manager.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Unity.Collections
{
    public enum Allocator { Temp }
}

namespace Unity.Netcode
{
    using Unity.Collections;

    public enum NetworkDelivery { ReliableSequenced }

    /// <summary>The session. The host's part sets Singleton and calls StartHost.</summary>
    public class NetworkManager : UnityEngine.MonoBehaviour
    {
        public const ulong ServerClientId = 0;
        public static NetworkManager Singleton { get; set; }

        public bool IsServer { get; private set; }
        public bool IsListening { get; private set; }
        public bool IsConnectedClient { get; private set; }
        public ulong LocalClientId { get; private set; }
        public IReadOnlyList<ulong> ConnectedClientsIds { get; private set; } = Array.Empty<ulong>();
        public CustomMessagingManager CustomMessagingManager { get; private set; }
        public NetworkSpawnManager SpawnManager { get; private set; }

        /// <summary>Starts this process as host: server and the one connected client, id 0.</summary>
        public bool StartHost()
        {
            IsServer = IsListening = IsConnectedClient = true;
            LocalClientId = ServerClientId;
            ConnectedClientsIds = new[] { ServerClientId };
            CustomMessagingManager = new CustomMessagingManager(this);
            SpawnManager = new NetworkSpawnManager();
            return true;
        }

        /// <summary>The host's part: another player's game joins the session (this process plays it).</summary>
        public void ConnectClient(ulong clientId) => ConnectedClientsIds = ConnectedClientsIds.Append(clientId).ToArray();

        public void DisconnectClient(ulong clientId) => ConnectedClientsIds = ConnectedClientsIds.Where(id => id != clientId).ToArray();

        /// <summary>The host's part: runs what the given client's game does, this process playing that client.</summary>
        public void Play(ulong clientId, Action action)
        {
            ulong id = LocalClientId;
            bool server = IsServer;
            LocalClientId = clientId;
            IsServer = clientId == ServerClientId;
            try { action(); }
            finally { LocalClientId = id; IsServer = server; }
        }
    }

    /// <summary>Named messages: one handler per name; a message sent to a connected client (or the server)
    /// is handed to the handler registered for its name in this process, played as that client, with the
    /// local client as the sender.</summary>
    public class CustomMessagingManager
    {
        public delegate void HandleNamedMessageDelegate(ulong senderClientId, FastBufferReader messagePayload);

        readonly NetworkManager manager;
        readonly Dictionary<string, HandleNamedMessageDelegate> handlers = new Dictionary<string, HandleNamedMessageDelegate>();

        internal CustomMessagingManager(NetworkManager manager) { this.manager = manager; }

        public void RegisterNamedMessageHandler(string name, HandleNamedMessageDelegate callback) => handlers[name] = callback;

        public void SendNamedMessage(string messageName, ulong clientId, FastBufferWriter messageStream, NetworkDelivery networkDelivery = NetworkDelivery.ReliableSequenced)
        {
            if (!handlers.TryGetValue(messageName, out var handler)) return;
            if (clientId != NetworkManager.ServerClientId && !manager.ConnectedClientsIds.Contains(clientId)) return;
            ulong sender = manager.LocalClientId;
            using (var reader = new FastBufferReader(messageStream, Allocator.Temp))
                manager.Play(clientId, () => handler(sender, reader));
        }
    }

    /// <summary>Bytes written in order; the buffer holds at most max(size, maxSize) bytes.</summary>
    public struct FastBufferWriter : IDisposable
    {
        internal sealed class Bytes { internal byte[] Data; internal int Length; }
        internal readonly Bytes buffer;

        public FastBufferWriter(int size, Allocator allocator, int maxSize = -1)
        {
            buffer = new Bytes { Data = new byte[Math.Max(size, maxSize)] };
        }

        public int Length => buffer.Length;

        public void WriteValueSafe<T>(in T value) where T : unmanaged
        {
            int size = Unsafe.SizeOf<T>();
            if (buffer.Length + size > buffer.Data.Length) throw new OverflowException("Writing past the end of the buffer");
            MemoryMarshal.Write(buffer.Data.AsSpan(buffer.Length), in value);
            buffer.Length += size;
        }

        public void Dispose() { }
    }

    /// <summary>Reads back, in order, the bytes a FastBufferWriter wrote (a copy of them).</summary>
    public struct FastBufferReader : IDisposable
    {
        sealed class Bytes { internal byte[] Data; internal int Position; }
        readonly Bytes buffer;

        public FastBufferReader(FastBufferWriter writer, Allocator copyAllocator, int length = -1, int offset = 0, Allocator internalAllocator = Allocator.Temp)
        {
            int count = length < 0 ? writer.Length - offset : length;
            buffer = new Bytes { Data = writer.buffer.Data.AsSpan(offset, count).ToArray() };
        }

        public void ReadValueSafe<T>(out T value) where T : unmanaged
        {
            int size = Unsafe.SizeOf<T>();
            if (buffer.Position + size > buffer.Data.Length) throw new OverflowException("Reading past the end of the buffer");
            value = MemoryMarshal.Read<T>(buffer.Data.AsSpan(buffer.Position));
            buffer.Position += size;
        }

        public void Dispose() { }
    }

    /// <summary>The objects spawned in the session, by id.</summary>
    public class NetworkSpawnManager
    {
        ulong nextId = 1;
        public Dictionary<ulong, NetworkObject> SpawnedObjects { get; } = new Dictionary<ulong, NetworkObject>();

        internal void Spawn(NetworkObject obj)
        {
            obj.NetworkObjectId = nextId++;
            obj.OwnerClientId = NetworkManager.ServerClientId;
            obj.IsSpawned = true;
            SpawnedObjects[obj.NetworkObjectId] = obj;
        }
    }

    public class NetworkObject : UnityEngine.MonoBehaviour
    {
        public ulong NetworkObjectId { get; internal set; }
        public ulong OwnerClientId { get; internal set; }
        public bool IsSpawned { get; internal set; }
        public bool IsOwner => NetworkManager.Singleton != null && OwnerClientId == NetworkManager.Singleton.LocalClientId;

        /// <summary>Only the server spawns; the object gets the next id and the server owns it.</summary>
        public void Spawn(bool destroyWithScene = false)
        {
            var manager = NetworkManager.Singleton;
            if (manager == null || !manager.IsListening) throw new InvalidOperationException("NetworkManager is not listening, start a server or host before spawning objects");
            if (!manager.IsServer) throw new InvalidOperationException("Only server can spawn NetworkObjects");
            if (IsSpawned) throw new InvalidOperationException("Object is already spawned");
            manager.SpawnManager.Spawn(this);
        }

        public void Despawn(bool destroy = true)
        {
            if (!IsSpawned) throw new InvalidOperationException("Object is not spawned");
            NetworkManager.Singleton?.SpawnManager.SpawnedObjects.Remove(NetworkObjectId);
            IsSpawned = false;
            if (destroy) Destroy(gameObject);
        }

        public bool TrySetParent(UnityEngine.Transform parent, bool worldPositionStays = true)
        {
            if (!IsSpawned || NetworkManager.Singleton == null || !NetworkManager.Singleton.IsServer) return false;
            transform.SetParent(parent, worldPositionStays);
            return true;
        }
    }

    /// <summary>A reference to a spawned object by its id.</summary>
    public struct NetworkObjectReference
    {
        public ulong NetworkObjectId { get; }

        public NetworkObjectReference(NetworkObject networkObject)
        {
            if (networkObject == null) throw new ArgumentNullException(nameof(networkObject));
            if (!networkObject.IsSpawned) throw new ArgumentException("NetworkObjectReference can only be created from spawned NetworkObjects.");
            NetworkObjectId = networkObject.NetworkObjectId;
        }

        public bool TryGet(out NetworkObject networkObject, NetworkManager networkManager = null)
        {
            networkManager ??= NetworkManager.Singleton;
            networkObject = null;
            return networkManager != null && networkManager.SpawnManager != null
                && networkManager.SpawnManager.SpawnedObjects.TryGetValue(NetworkObjectId, out networkObject);
        }

        public static implicit operator NetworkObjectReference(NetworkObject networkObject) => new NetworkObjectReference(networkObject);
    }

    /// <summary>A script on a networked object; the session state comes from NetworkManager.Singleton.</summary>
    public class NetworkBehaviour : UnityEngine.MonoBehaviour
    {
        NetworkObject networkObject;

        public bool IsServer => NetworkManager.Singleton != null && NetworkManager.Singleton.IsServer;
        public NetworkObject NetworkObject => networkObject ??= GetComponentInParent<NetworkObject>();
        public bool IsOwner => NetworkObject != null && NetworkObject.IsOwner;
        public ulong NetworkObjectId => NetworkObject != null ? NetworkObject.NetworkObjectId : 0;
    }
}
