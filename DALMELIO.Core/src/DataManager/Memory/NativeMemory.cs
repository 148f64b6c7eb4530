using System;
using System.Runtime.InteropServices;

namespace DALMELIO.Core.DataManager.Memory
{
    /// <summary>
    /// Raw memory copies and the system's memory figures.
    /// </summary>
    public static class NativeMemory
    {
        [StructLayout(LayoutKind.Sequential)]
        public struct MEMORYSTATUSEX
        {
            public uint dwLength;
            public uint dwMemoryLoad;
            public ulong ullTotalPhys;
            public ulong ullAvailPhys;
            public ulong ullTotalPageFile;
            public ulong ullAvailPageFile;
            public ulong ullTotalVirtual;
            public ulong ullAvailVirtual;
            public ulong ullAvailExtendedVirtual;
        }

        [DllImport("Kernel32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool GlobalMemoryStatusEx(ref MEMORYSTATUSEX lpBuffer);

        [DllImport("psapi.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool GetPerformanceInfo(ref PERFORMANCE_INFORMATION pPerformanceInformation, uint cb);

        /// <summary>
        /// Copies length bytes from source to destination; the blocks must not overlap.
        /// </summary>
        public static unsafe void Copy(IntPtr destination, IntPtr source, long length)
        {
            Buffer.MemoryCopy((void*)source, (void*)destination, length, length);
        }

        public static MEMORYSTATUSEX GlobalMemoryStatus()
        {
            var status = new MEMORYSTATUSEX { dwLength = (uint)Marshal.SizeOf(typeof(MEMORYSTATUSEX)) };
            GlobalMemoryStatusEx(ref status);
            return status;
        }

        /// <summary>
        /// The memory figures as one line of text, for error logs.
        /// </summary>
        public static string DumpGlobalMemoryStatus()
        {
            var status = GlobalMemoryStatus();
            uint size = (uint)Marshal.SizeOf(typeof(PERFORMANCE_INFORMATION));
            var performance = new PERFORMANCE_INFORMATION { dwLength = size };
            string performanceText = GetPerformanceInfo(ref performance, size)
                ? performance.ToString()
                : string.Empty;
            return string.Format("Load:{0}%, Phys:{1}/{2} MB, PageFile:{3}/{4} MB, Virtual:{5}/{6} MB. {7}",
                status.dwMemoryLoad,
                status.ullAvailPhys >> 20, status.ullTotalPhys >> 20,
                status.ullAvailPageFile >> 20, status.ullTotalPageFile >> 20,
                status.ullAvailVirtual >> 20, status.ullTotalVirtual >> 20,
                performanceText);
        }
    }
}
