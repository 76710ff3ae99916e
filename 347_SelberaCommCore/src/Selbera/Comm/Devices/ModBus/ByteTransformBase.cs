using System;

namespace Selbera.Comm.Devices.ModBus
{
    /// <summary>
    /// Reads values out of Modbus register data, which is big-endian (high byte first).
    /// </summary>
    public class ByteTransformBase
    {
        /// <summary>
        /// The 32-bit integer in the four bytes from <paramref name="index"/>.
        /// </summary>
        public int TransInt32(byte[] buffer, int index)
        {
            return (buffer[index] << 24) | (buffer[index + 1] << 16) | (buffer[index + 2] << 8) | buffer[index + 3];
        }

        /// <summary>
        /// The 16-bit integer in the two bytes from <paramref name="index"/>.
        /// </summary>
        public short TransInt16(byte[] buffer, int index)
        {
            return (short)((buffer[index] << 8) | buffer[index + 1]);
        }
    }
}
