// Stand-in for UnityEngine.Profiling.Profiler (Unity engine): memory figures from the .NET garbage collector.
using System;

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static uint usedHeapSize
        {
            get { return GetMonoUsedSize(); }
        }

        public static uint GetMonoHeapSize()
        {
            return Clamp(GC.GetGCMemoryInfo().HeapSizeBytes);
        }

        public static uint GetMonoUsedSize()
        {
            return Clamp(GC.GetTotalMemory(false));
        }

        /// <summary>
        /// Gives the same figure as GetMonoUsedSize, since only managed memory is counted, whereas
        /// Unity also counts native allocations.
        /// </summary>
        public static uint GetTotalAllocatedMemory()
        {
            return Clamp(GC.GetTotalMemory(false));
        }

        public static uint GetTotalReservedMemory()
        {
            return Clamp(GC.GetGCMemoryInfo().TotalCommittedBytes);
        }

        public static uint GetTotalUnusedReservedMemory()
        {
            long unused = GC.GetGCMemoryInfo().TotalCommittedBytes - GC.GetTotalMemory(false);
            return Clamp(Math.Max(0L, unused));
        }

        private static uint Clamp(long bytes)
        {
            return (uint)Math.Min(bytes, uint.MaxValue);
        }
    }
}
