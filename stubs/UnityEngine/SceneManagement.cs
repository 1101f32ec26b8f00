// Stand-in for the Unity engine: scenes (the active one, the one kept across loads, those loaded beside
// it) and the sceneLoaded event; EngineHost.LoadScene loads one and EngineHost.UnloadScene unloads one.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Scenes are handles indexing a name list, with a set marking unloaded ones; Load adds a scene
    /// and Loaded raises sceneLoaded.
    /// </summary>
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal readonly int handle;
        internal Scene(int handle) { this.handle = handle; }

        public string name => IsValid() ? SceneManager.names[handle - 1] : null;
        public bool isLoaded => IsValid() && !SceneManager.unloaded.Contains(handle);
        public bool IsValid() => handle > 0;
        public GameObject[] GetRootGameObjects()
        {
            int h = handle;
            return Object.Live<GameObject>(true).Where(g => g.transform.parent == null && g.sceneHandle == h).ToArray();
        }
        public int rootCount => GetRootGameObjects().Length;

        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
        public override bool Equals(object other) => other is Scene s && s.handle == handle;
        public override int GetHashCode() => handle;
    }

    public class SceneManager
    {
        // Scene names by handle - 1: the first scene (unnamed) and the one DontDestroyOnLoad keeps.
        internal static readonly List<string> names = new List<string> { "", "DontDestroyOnLoad" };
        internal static readonly HashSet<int> unloaded = new HashSet<int>();
        internal static int ActiveHandle = 1;
        internal const int DontDestroyHandle = 2;

        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene(ActiveHandle);
        public static Scene GetSceneByName(string name) => new Scene(names.LastIndexOf(name) + 1);
        public static void MoveGameObjectToScene(GameObject go, Scene scene) { if (scene.IsValid()) go.sceneHandle = scene.handle; }

        internal static Scene Load(string name, LoadSceneMode mode)
        {
            names.Add(name);
            if (mode == LoadSceneMode.Additive) return new Scene(names.Count);
            // Single mode here unloads only the previously active scene, whereas Unity also closes
            // scenes loaded additively.
            unloaded.Add(ActiveHandle);
            ActiveHandle = names.Count;
            return new Scene(ActiveHandle);
        }
        internal static void Loaded(Scene scene, LoadSceneMode mode) => sceneLoaded?.Invoke(scene, mode);
    }
}
