/*
 * Exposes raw memory copy, fill and zero operations on unmanaged pointers through the Windows
 * kernel32 Rtl routines, with no checks on the pointers or lengths.
 */
using System;
using System.Runtime.InteropServices;

namespace ThridLibray
{
    public static class Memory {
        [DllImport("kernel32.dll", EntryPoint = "RtlMoveMemory", CharSet = CharSet.Ansi)]
        private static extern void CopyMemory(IntPtr dst, IntPtr src, int len);

        [DllImport("kernel32.dll", EntryPoint = "RtlFillMemory", CharSet = CharSet.Ansi)]
        private static extern void FillMemory(IntPtr dst, int len, byte val);

        [DllImport("kernel32.dll", EntryPoint = "RtlZeroMemory", CharSet = CharSet.Ansi)]
        private static extern void CleanMemory(IntPtr dst, int len);

        /// <summary>
        /// 内存拷贝
        /// </summary>
        static public void Memcpy(IntPtr dst, IntPtr src, int len) {
            // RtlMoveMemory also handles overlapping source and destination ranges.
            CopyMemory(dst, src, len);
        }

        /// <summary>
        /// 内存设置
        /// </summary>
        static public void Memset(IntPtr dst, byte val, int len) {
            // The public order is value then length; the native routine takes length then value,
            // so the arguments are swapped here.
            FillMemory(dst, len, val);
        }

        /// <summary>
        /// 内存清零
        /// </summary>
        static public void ZeroMemory(IntPtr dst, int len) {
            CleanMemory(dst, len);
        }
    }
}
