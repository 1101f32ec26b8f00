// Stand-in for the Unity engine: Resources (every live object) and asset bundles, whose files this
// stand-in cannot read: loading one gives null, as Unity does for a file it cannot open.
using System.Linq;

namespace UnityEngine
{
    public class Resources
    {
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.Live<T>(true).ToArray();
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }

    public class AssetBundle : Object
    {
        public bool isStreamedSceneAssetBundle => false;

        public static AssetBundle LoadFromFile(string path)
        {
            EngineLog.Error("Unable to read asset bundle '" + path + "'.");
            return null;
        }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) => new AssetBundleCreateRequest { assetBundle = LoadFromFile(path) };

        public Object[] LoadAllAssets() => new Object[0];
        public T[] LoadAllAssets<T>() where T : Object => new T[0];
        public string[] GetAllAssetNames() => new string[0];
        public string[] GetAllScenePaths() => new string[0];
        public void Unload(bool unloadAllLoadedObjects) => DestroyImmediate(this);
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }
}
