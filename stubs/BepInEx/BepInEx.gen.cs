// Generated skeleton of the stand-in (members the plug-in uses, from its callers).
#pragma warning disable CS0067, CS0649, CS0108, CS0114
namespace BepInEx
{
    public partial class BaseUnityPlugin : global::UnityEngine.MonoBehaviour
    {
        public global::BepInEx.PluginInfo Info;
        public global::BepInEx.Logging.ManualLogSource Logger;
    }
    public partial class BepInPluginAttribute : global::System.Attribute
    {
        public string GUID, Name, Version;
        public BepInPluginAttribute(string GUID, string Name, string Version) { this.GUID = GUID; this.Name = Name; this.Version = Version; }
    }
    public partial class Paths
    {
        public static string ConfigPath;
    }
    public partial class PluginInfo
    {
        public object Metadata;
    }
}
namespace BepInEx.Configuration
{
    public partial class ConfigEntry<T>
    {
        public T Value;
    }
    public partial class ConfigFile
    {
    }
}
namespace BepInEx.Logging
{
    public partial class ManualLogSource
    {
        public void LogInfo(string a0) {  }
        public void LogWarning(string a0) {  }
    }
}
