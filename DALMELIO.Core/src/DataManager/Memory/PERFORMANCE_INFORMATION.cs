/*
 * Holds system-wide memory and process counters in a sequential layout for native interop, and
 * ToString turns them into readable figures. The count fields are in pages: ToString multiplies
 * each by PageSize and divides by 1,024,000, so 262,144 pages of 4,096 bytes print as about
 * 1048.58. HandleCount, ProcessCount and ThreadCount print as plain counts.
 */
using System;
using System.Runtime.InteropServices;


namespace DALMELIO.Core.DataManager.Memory
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct PERFORMANCE_INFORMATION
    {
        public uint dwLength;
        public UInt64 CommitTotal;
        public UInt64 CommitLimit;
        public UInt64 CommitPeak;
        public UInt64 PhysicalTotal;
        public UInt64 PhysicalAvailable;
        public UInt64 SystemCache;
        public UInt64 KernelTotal;
        public UInt64 KernelPaged;
        public UInt64 KernelNonpaged;
        public UInt64 PageSize;
        public uint HandleCount;
        public uint ProcessCount;

        public uint ThreadCount;

        public override string ToString()
        {
            // Each page product is computed in UInt64 before the division by 1024000.0 converts it
            // to double.
            return
                string.Format(
                    "CommitTotal:{0:F2},CommitLimit:{1:F2},CommitPeak:{2:F2},PhysicalTotal:{3:F2}, PhysicalAvailable:{4:F2},SystemCache:{5:F2},KernelTotal:{6:F2},KernelPaged:{7:F2},KernelNonpaged:{8:F2},PageSize:{9}, HandleCount:{10},ProcessCount:{11},ThreadCount:{12}",
                    CommitTotal * PageSize / 1024000.0, CommitLimit * PageSize / 1024000.0, CommitPeak * PageSize / 1024000.0, PhysicalTotal * PageSize / 1024000.0, PhysicalAvailable * PageSize / 1024000.0, SystemCache * PageSize / 1024000.0,
                    KernelTotal * PageSize / 1024000.0, KernelPaged * PageSize / 1024000.0, KernelNonpaged * PageSize / 1024000.0, PageSize, HandleCount, ProcessCount, ThreadCount);
        }
    }
}
