/*
 * Copies raw memory between pointers. MemoryCopy compares the byte count with the destination size
 * and hands the copy to Memmove. Memmove copies short, non-overlapping ranges itself with
 * fixed-size block assignments, and passes overlapping ranges or lengths over 2048 bytes to
 * _Memmove, which wraps Buffer.MemoryCopy. CopyMemory separately exposes the Windows RtlMoveMemory
 * export.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security;

namespace BelreTra.Common
{
    internal static class BufferEx
    {
        [DllImport("kernel32.dll", EntryPoint = "RtlMoveMemory", CharSet = CharSet.Ansi)]
        public static extern long CopyMemory(IntPtr dest, IntPtr source, Int32 size);

        [CLSCompliant(false)]
        [System.Security.SecurityCritical]
        public static unsafe void MemoryCopy(void* source, void* destination, long destinationSizeInBytes, long sourceBytesToCopy)
        {
            if (sourceBytesToCopy > destinationSizeInBytes)
            {
            }
            else
            {
                // checked throws OverflowException for a negative count or one above uint.MaxValue
                // instead of wrapping.
                Memmove((byte*)destination, (byte*)source, checked((uint)sourceBytesToCopy));
            }
        }

        [DllImport("QCall", CharSet = CharSet.Unicode)]
        [SecurityCritical]
        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
        [SuppressUnmanagedCodeSecurity]
        private static unsafe extern void __Memmove(byte* dest, byte* src, uint len);

        /// <summary>
        /// Empty structs with a fixed Size, so one assignment through a Block16 or Block64 pointer
        /// copies exactly 16 or 64 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 16)]
        private struct Block16 {
        }

        [StructLayout(LayoutKind.Sequential, Size = 64)]
        private struct Block64
        {
        }

        [SecurityCritical]
        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static unsafe void _Memmove(byte* dest, byte* src, uint len) {
            Buffer.MemoryCopy(src, dest, len, len);
        }

        [SecurityCritical]
        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
        internal static unsafe void Memmove(byte* dest, byte* src, uint len)
        {
            // Overlapping buffers and large lengths are handed to the native version
            if ((uint)dest - (uint)src < len || (uint)src - (uint)dest < len || len > 2048)
            {
                _Memmove(dest, src, len);
                return;
            }

            byte* srcEnd = src + len;
            byte* destEnd = dest + len;

            // Lengths from 17 to 64 go straight to the 16-byte blocks, which overlap the tail
            // instead of copying a remainder byte by byte.
            if (len > 16)
            {
                if (len > 64)
                {
                    // Worked for len 100: one 64-byte block covers bytes 0 to 64 and len becomes
                    // 36. Blocks at 64 and 80 follow, then the tail block at 84, which overlaps 84
                    // to 96. destEnd and srcEnd still mark the original ends after dest and src
                    // advance.
                    uint count64 = len / 64u;
                    do {
                        *(Block64*)dest = *(Block64*)src;
                        dest += 64;
                        src += 64;
                        count64--;
                    } while (count64 > 0);
                    len %= 64;

                    if (len <= 16) {
                        *(Block16*)(destEnd - 16) = *(Block16*)(srcEnd - 16);
                        return;
                    }
                }

                *(Block16*)dest = *(Block16*)src;   // [0, 16]
                // For len 40: blocks at 0 and 16 are copied, then the tail block at 24, which
                // rewrites bytes 24 to 32.
                if (len > 32) {
                    *(Block16*)(dest + 16) = *(Block16*)(src + 16);       // [16, 32]
                    if (len > 48)
                        *(Block16*)(dest + 32) = *(Block16*)(src + 32);   // [32, 48]
                }
                *(Block16*)(destEnd - 16) = *(Block16*)(srcEnd - 16);       // [n-16, n]
            }
            else if ((len & 24) != 0)
            {
                // Copy the first 8 and last 8 bytes, overlapping may occur in the middle for lengths < 16
                *(int*)dest = *(int*)src;
                *(int*)(dest + 4) = *(int*)(src + 4);
                *(int*)(destEnd - 8) = *(int*)(srcEnd - 8);
                *(int*)(destEnd - 4) = *(int*)(srcEnd - 4);
            }
            else if ((len & 4) != 0)
            {
                // Copy the first 4 bytes and then unconditionally copy the last 4 bytes.
                *(int*)dest = *(int*)src;
                *(int*)(destEnd - 4) = *(int*)(srcEnd - 4);
            }
            else if (len != 0)
            {
                // Copy the first byte and, for lengths 2 and 3, the last two bytes.
                *dest = *src;
                // For len 3, the byte at 0 and the short at 1 together cover all three bytes; len
                // 1 copies only the first byte.
                if ((len & 2) != 0)
                    *(short*)(destEnd - 2) = *(short*)(srcEnd - 2);
            }
        }
    }
}
