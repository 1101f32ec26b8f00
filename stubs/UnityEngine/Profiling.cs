// Stand-in for the Unity engine: the profiler's memory figures (from the .NET runtime).
namespace UnityEngine.Profiling
{
    public class Profiler
    {
        public static long GetMonoHeapSizeLong() => System.GC.GetGCMemoryInfo().HeapSizeBytes;
        public static long GetMonoUsedSizeLong() => System.GC.GetTotalMemory(false);
    }
}
