using System;
using System.Runtime.InteropServices;

namespace DALMELIO.Core.DataManager.Memory
{
    /// <summary>
    /// Values must stay equal to the Win32 heap entry flags, so they are not to be renumbered.
    /// </summary>
    [Flags]
    public enum HeapFlags : ushort
    {
        PROCESS_HEAP_REGION = 0x0001,
        PROCESS_HEAP_UNCOMMITTED_RANGE = 0x0002,
        PROCESS_HEAP_ENTRY_BUSY = 0x0004,
        PROCESS_HEAP_ENTRY_MOVEABLE = 0x0010,
        PROCESS_HEAP_ENTRY_DDESHARE = 0x0020
    }

    /// <summary>
    /// Mirrors the Win32 heap walk entry; sequential layout and field order must match the native
    /// struct.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct PROCESS_HEAP_ENTRY
    {
        /// <summary>
        /// A pointer to the first byte of the heap element. The pointer is set to NULL if a region is committed.
        /// </summary>
        public IntPtr lpData;

        /// <summary>
        /// The size of the heap element, in bytes. If wFlags is PROCESS_HEAP_ENTRY_BUSY, this member is a valid size.
        /// If wFlags is PROCESS_HEAP_REGION, this member is the committed size.
        /// </summary>
        public uint cbData;

        /// <summary>
        /// This member is zero.
        /// </summary>
        public byte cbOverhead;

        /// <summary>
        /// This member is zero.
        /// </summary>
        public byte iRegionIndex;

        /// <summary>
        /// Indicates the current state of the heap element.
        /// </summary>
        public HeapFlags wFlags;

        /// <summary>
        /// These four fields are valid only for region entries, and the native struct overlays them
        /// with block data.
        /// </summary>
        public uint dwCommittedSize;

        public uint dwUnCommittedSize;

        public IntPtr lpFirstBlock;

        public IntPtr lpLastBlock;
    }
}
