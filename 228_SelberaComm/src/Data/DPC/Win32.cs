/*
 * Exposes the C runtime memcpy for copying bytes between raw pointers in unsafe code.
 */
using System;
using System.Runtime.InteropServices;
namespace Selbera.Comm.Data.DPC
{
    public class Win32
    {
        [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "memcpy")]
        public static unsafe extern IntPtr memcpy(void* dest, void* source, int size);
    }
}
