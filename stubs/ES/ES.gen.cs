// Generated skeleton of the stand-in (members the plug-in uses, from its callers).
#pragma warning disable CS0067, CS0649, CS0108, CS0114
public partial class ES3
{
    public static void DeleteFile() {  }
    public static void DeleteKey(string a0, string a1) {  }
    public static bool FileExists(string a0) { return default; }
    public static bool KeyExists(string a0, string a1) { return default; }
    public static void Save(string a0, int a1, string a2) {  }
    public static void Save(string a0, bool a1, string a2) {  }
    public static void Save(string a0, int[] a1, string a2) {  }
    public static void Save(string a0, string a1, string a2) {  }
    public static void Save(string a0, float[] a1, string a2) {  }
    public static void Save(string a0, global::UnityEngine.Vector3[] a1, string a2) {  }
}
