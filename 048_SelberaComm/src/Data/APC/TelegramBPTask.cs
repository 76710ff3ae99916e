/*
 * Lays out a packed frame with inline byte buffers and an embedded BPTask, and copies a
 * marshalable object into a pinned byte array of its marshaled size.
 */
using System;
using System.Runtime.InteropServices;
using Selbera.Comm.Data.APC;	

namespace Selbera.Comm.Data.APC
{
    /// <summary>
    /// Pack = 1 removes padding, so field offsets follow declaration order.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct TelegramBPTask
    {
        public fixed byte Header[4];
        public byte Address;
        public byte Control;
        public fixed byte FC[2]; 
        public ushort DataLength;
		public BPTask BPTask;
		public ushort CRC;
        public fixed byte Trailer[4];

        /// <summary>
        /// Serializes the obj argument, not this instance.
        /// </summary>
        public byte[] StructToBytes(object obj)
        {
            int rawsize = Marshal.SizeOf(obj);
            byte[] rawdatas = new byte[rawsize];
            GCHandle handle = GCHandle.Alloc(rawdatas, GCHandleType.Pinned);
            try
            {
                IntPtr rawbuffer = Marshal.UnsafeAddrOfPinnedArrayElement(rawdatas, 0);
                Marshal.StructureToPtr(obj, rawbuffer, true);
            }
            finally
            {
                // Unpins the array even if marshaling throws.
                handle.Free();
            }

            return rawdatas;
        }
    }
}
