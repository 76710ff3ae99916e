using System;
using System.Runtime.InteropServices;

namespace Cal2.Dongles.Client.Interfaces
{
    /// <summary>
    /// Turns the fixed-layout licence structures into the byte blocks stored in dongles and
    /// activation files, and back.
    /// </summary>
    public static class StructureHelper
    {
        /// <summary>
        /// The structure's bytes in a block of the given size (zero-padded, or cut to it).
        /// </summary>
        public static byte[] StructToBytes(object structObj, int size)
        {
            int structSize = Marshal.SizeOf(structObj);
            IntPtr buffer = Marshal.AllocHGlobal(Math.Max(size, structSize));
            try
            {
                byte[] zero = new byte[Math.Max(size, structSize)];
                Marshal.Copy(zero, 0, buffer, zero.Length);
                Marshal.StructureToPtr(structObj, buffer, false);
                byte[] bytes = new byte[size];
                Marshal.Copy(buffer, bytes, 0, size);
                return bytes;
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        /// <summary>
        /// Reads a structure of the given type from the start of the block; a block shorter than
        /// the structure is read as if zero-padded.
        /// </summary>
        public static object ByteToStruct(byte[] bytes, Type type)
        {
            if (bytes == null)
            {
                throw new ArgumentNullException(nameof(bytes));
            }
            int size = Marshal.SizeOf(type);
            IntPtr buffer = Marshal.AllocHGlobal(size);
            try
            {
                byte[] block = new byte[size];
                Array.Copy(bytes, block, Math.Min(size, bytes.Length));
                Marshal.Copy(block, 0, buffer, size);
                return Marshal.PtrToStructure(buffer, type);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }
    }
}
