using System.Collections.Generic;
using Selbera.Comm.Commander;

namespace Selbera.Comm.Devices.ModBus
{
    /// <summary>
    /// The Modbus CRC-16 of a frame.
    /// </summary>
    public static class SoftCRC16
    {
        /// <summary>
        /// The frame with its Modbus CRC-16 appended, low byte first.
        /// </summary>
        public static byte[] CRC16(byte[] frame)
        {
            ushort crc = (ushort)new CRCEntity(CRCCoding.MODBUS_RTU_CRC16).Sum(frame);
            List<byte> result = new List<byte>(frame);
            result.Add((byte)crc);
            result.Add((byte)(crc >> 8));
            return result.ToArray();
        }
    }
}
