// Stand-in: namespaces of the engine, the network layer and the mod loader that the plug-in imports
// and uses nothing from; a namespace exists for an importer only when a type stands in it.
namespace UnityEngine.InputSystem.UI { internal static class NamespaceMarker { } }
namespace BepInEx.Bootstrap { internal static class NamespaceMarker { } }
namespace Unity.Netcode.Transports.UTP { internal static class NamespaceMarker { } }
namespace Unity.Netcode.Components { internal static class NamespaceMarker { } }
namespace Unity.Collections.LowLevel.Unsafe { internal static class NamespaceMarker { } }
