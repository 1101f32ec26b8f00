// Stand-in for the BepInEx mod loader: the plug-in base class with its attribute, info and log, the
// loader's paths, a settings file (ConfigFile) whose Bind reads the value already in the file and writes
// the file back with its sections, descriptions and defaults, and a log that prints to standard output.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using BepInEx.Configuration;
using BepInEx.Logging;

namespace BepInEx
{
    /// <summary>Base of a plug-in: Info from its [BepInPlugin] and a log named after it.</summary>
    public class BaseUnityPlugin : UnityEngine.MonoBehaviour
    {
        protected BaseUnityPlugin()
        {
            var meta = GetType().GetCustomAttribute<BepInPlugin>();
            Info = new PluginInfo { Metadata = meta, Instance = this };
            // A plug-in class without [BepInPlugin] gets a null Metadata and a log named after its
            // type here. BepInEx instead throws an InvalidOperationException from this constructor
            // when the attribute is missing.
            Logger = new ManualLogSource(meta?.Name ?? GetType().Name);
        }

        public PluginInfo Info { get; }
        protected ManualLogSource Logger { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public string GUID { get; }
        public string Name { get; }
        public Version Version { get; }
        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID; this.Name = Name;
            this.Version = System.Version.TryParse(Version, out var v) ? v : null;
        }
    }

    public class PluginInfo
    {
        public BepInPlugin Metadata { get; internal set; }
        public BaseUnityPlugin Instance { get; internal set; }
    }

    /// <summary>The loader's folders; the host's part points ConfigPath at a folder of this machine.</summary>
    public static class Paths
    {
        public static string ConfigPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "BepInEx", "config");
    }
}

namespace BepInEx.Logging
{
    /// <summary>A named log; each line goes to standard output as "[Level: Source] text".</summary>
    public class ManualLogSource
    {
        public string SourceName { get; }
        public ManualLogSource(string sourceName) { SourceName = sourceName; }

        public void LogInfo(object data) => Log("Info", data);
        public void LogWarning(object data) => Log("Warning", data);

        void Log(string level, object data) => Console.WriteLine("[" + level + ": " + SourceName + "] " + data);
    }
}

namespace BepInEx.Configuration
{
    /// <summary>One setting of a ConfigFile. Setting Value saves the file.</summary>
    public sealed class ConfigEntry<T> : ConfigEntryBase
    {
        T value;

        internal ConfigEntry(ConfigFile file, string section, string key, T defaultValue, string description)
            : base(file, section, key, typeof(T), defaultValue, description) { value = defaultValue; }

        public T DefaultValue => (T)Default;

        public T Value
        {
            get => value;
            // Only stores the value and saves. BepInEx also raises the entry's and the file's
            // SettingChanged events, and saves only while the file's SaveOnConfigSet is on.
            set { this.value = value; ConfigFile.Save(); }
        }

        internal override object Boxed { get => value; set => this.value = (T)value; }
    }

    public abstract class ConfigEntryBase
    {
        internal readonly ConfigFile ConfigFile;
        internal readonly string Section, Key, Description;
        internal readonly Type Type;
        internal readonly object Default;
        internal ConfigEntryBase(ConfigFile file, string section, string key, Type type, object def, string description)
        { ConfigFile = file; Section = section; Key = key; Type = type; Default = def; Description = description; }
        internal abstract object Boxed { get; set; }
    }

    /// <summary>A settings file in the loader's format: "[Section]" lines, then for each setting its
    /// description as "## " lines, its type and default as "# " lines, and "Key = value". Lines of the file
    /// that no Bind has claimed yet are kept and written back.</summary>
    public class ConfigFile
    {
        readonly BepInPlugin owner;
        readonly List<ConfigEntryBase> entries = new List<ConfigEntryBase>();
        readonly Dictionary<(string, string), string> unclaimed = new Dictionary<(string, string), string>();

        public string ConfigFilePath { get; }

        public ConfigFile(string configPath, bool saveOnInit, BepInPlugin ownerMetadata)
        {
            ConfigFilePath = Path.GetFullPath(configPath);
            owner = ownerMetadata;
            if (System.IO.File.Exists(ConfigFilePath)) Read();
            else if (saveOnInit) Save();
        }

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            var found = entries.FirstOrDefault(e => e.Section == section && e.Key == key);
            if (found != null) return (ConfigEntry<T>)found;
            var entry = new ConfigEntry<T>(this, section, key, defaultValue, description);
            if (unclaimed.Remove((section, key), out string text) && TryParse(text, typeof(T), out object v))
                entry.Boxed = v;
            entries.Add(entry);
            Save();
            return entry;
        }

        void Read()
        {
            string section = "";
            foreach (string raw in System.IO.File.ReadAllLines(ConfigFilePath))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (line.StartsWith("[") && line.EndsWith("]")) { section = line.Substring(1, line.Length - 2).Trim(); continue; }
                int eq = line.IndexOf('=');
                if (eq > 0) unclaimed[(section, line.Substring(0, eq).Trim())] = line.Substring(eq + 1).Trim();
            }
        }

        public void Save()
        {
            var text = new StringBuilder();
            if (owner != null)
                text.Append("## Settings file was created by plugin " + owner.Name + " v" + owner.Version + "\n## Plugin GUID: " + owner.GUID + "\n\n");
            var lines = entries.Select(e => (e.Section, e.Key, Text: Write(e)))
                .Concat(unclaimed.Select(u => (Section: u.Key.Item1, Key: u.Key.Item2, Text: u.Key.Item2 + " = " + u.Value + "\n")));
            foreach (var group in lines.GroupBy(l => l.Section).OrderBy(g => g.Key, StringComparer.Ordinal))
            {
                text.Append("[" + group.Key + "]\n\n");
                foreach (var l in group) text.Append(l.Text).Append('\n');
            }
            Directory.CreateDirectory(Path.GetDirectoryName(ConfigFilePath));
            System.IO.File.WriteAllText(ConfigFilePath, text.ToString());
        }

        static string Write(ConfigEntryBase e)
        {
            var text = new StringBuilder();
            if (!string.IsNullOrEmpty(e.Description))
                foreach (string line in e.Description.Split('\n')) text.Append("## " + line.TrimEnd('\r') + "\n");
            text.Append("# Setting type: " + e.Type.Name + "\n# Default value: " + ToText(e.Default) + "\n");
            if (e.Type.IsEnum) text.Append("# Acceptable values: " + string.Join(", ", Enum.GetNames(e.Type)) + "\n");
            return text.Append(e.Key + " = " + ToText(e.Boxed) + "\n").ToString();
        }

        static string ToText(object v) => v switch
        {
            bool b => b ? "true" : "false",
            string s => s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r").Replace("\t", "\\t"),
            IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
            _ => v?.ToString() ?? "",
        };

        static bool TryParse(string text, Type type, out object value)
        {
            value = null;
            try
            {
                if (type == typeof(string)) value = Unescape(text);
                else if (type.IsEnum) value = Enum.Parse(type, text, true);
                else if (type == typeof(bool)) value = bool.Parse(text);
                else value = Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException || e is InvalidCastException)
            { return false; }
        }

        static string Unescape(string s)
        {
            var text = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { text.Append(s[i]); continue; }
                char c = s[++i];
                text.Append(c == 'n' ? '\n' : c == 'r' ? '\r' : c == 't' ? '\t' : c);
            }
            return text.ToString();
        }
    }
}
