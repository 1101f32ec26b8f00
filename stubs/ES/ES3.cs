// Stand-in for the game's save library (ES3): each save name is a real file under ES3.Folder holding
// its keys and their values as JSON text, so a value saved is the value loaded in a later run.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

public class ES3
{
    /// <summary>Folder of the save files; the host's part may point it elsewhere.</summary>
    public static string Folder { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "saves");

    static readonly JsonSerializerOptions Json = new JsonSerializerOptions { IncludeFields = true, Converters = { new Vector3Json() } };

    public static void Save<T>(string key, T value, string filePath)
    {
        var keys = Read(filePath) ?? new JsonObject();
        keys[key] = JsonSerializer.SerializeToNode(value, Json);
        Write(filePath, keys);
    }

    public static T Load<T>(string key, string filePath)
    {
        var keys = Read(filePath) ?? throw new FileNotFoundException("File \"" + PathOf(filePath) + "\" could not be found.");
        if (!keys.TryGetPropertyValue(key, out var node)) throw new KeyNotFoundException("Key \"" + key + "\" was not found in file \"" + filePath + "\".");
        return node.Deserialize<T>(Json);
    }

    public static T Load<T>(string key, string filePath, T defaultValue)
    {
        var keys = Read(filePath);
        return keys != null && keys.TryGetPropertyValue(key, out var node) ? node.Deserialize<T>(Json) : defaultValue;
    }

    public static bool KeyExists(string key, string filePath) => Read(filePath)?.ContainsKey(key) == true;

    public static bool FileExists(string filePath) => File.Exists(PathOf(filePath));

    public static void DeleteKey(string key, string filePath)
    {
        var keys = Read(filePath);
        if (keys != null && keys.Remove(key)) Write(filePath, keys);
    }

    public static void DeleteFile(string filePath) => File.Delete(PathOf(filePath));

    /// <summary>
    /// Save names resolve under Folder here, while Easy Save resolves relative paths under Unity's
    /// Application.persistentDataPath.
    /// </summary>
    static string PathOf(string filePath) => Path.Combine(Folder, filePath);

    static JsonObject Read(string filePath) =>
        File.Exists(PathOf(filePath)) ? JsonNode.Parse(File.ReadAllText(PathOf(filePath))).AsObject() : null;

    static void Write(string filePath, JsonObject keys)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(PathOf(filePath)));
        File.WriteAllText(PathOf(filePath), keys.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
    }

    /// <summary>A Vector3 as [x, y, z].</summary>
    sealed class Vector3Json : JsonConverter<UnityEngine.Vector3>
    {
        public override UnityEngine.Vector3 Read(ref Utf8JsonReader reader, Type type, JsonSerializerOptions options)
        {
            var v = JsonSerializer.Deserialize<float[]>(ref reader, options);
            return new UnityEngine.Vector3 { x = v[0], y = v[1], z = v[2] };
        }

        public override void Write(Utf8JsonWriter writer, UnityEngine.Vector3 value, JsonSerializerOptions options) =>
            JsonSerializer.Serialize(writer, new[] { value.x, value.y, value.z }, options);
    }
}
