/*
 * Extension methods that split the low 32 bits of an IntPtr into 16-bit low and high words.
 */
using System;

namespace garlatix {
    static class IntPtrExtensions {
        public static ushort ToLoWord(this IntPtr dword) {
            // For a value of 0x12345678 this returns 0x5678, and ToHiWord returns 0x1234.
            return (ushort)((int)dword & 0xFFFF);
        }

        public static ushort ToHiWord(this IntPtr dword) {
            return (ushort)(((uint)((int)dword)) >> 16);
        }
    }
}
