/*
 * Computes a check value over a byte block with one of five CRC variants or a plain byte sum,
 * chosen once by the CRCCoding given to the constructor. Sum dispatches to three bit-by-bit
 * routines. One is a reflected 16-bit routine (polynomial 0xA001, low bit first) and another works
 * most-significant bit first (polynomial 0x1021). The third is the standard reflected CRC-32. The
 * 16-bit codings differ from each other only in their start value.
 */
using System;

namespace Selbera.Comm.Commander
{
    /// <summary>
    /// Computes the check sum of a block of bytes with the chosen <see cref="CRCCoding"/>.
    /// </summary>
    public class CRCEntity
    {
        public CRCEntity(CRCCoding coding)
        {
            Coding = coding;
        }

        public CRCCoding Coding { get; private set; }

        /// <summary>
        /// The check sum of <paramref name="data"/>.
        /// </summary>
        public long Sum(byte[] data)
        {
            // Null is treated as empty, so MODBUS_RTU_CRC16 of null returns its start value
            // 0xFFFF, and CRC32 returns 0.
            if (data == null)
                data = new byte[0];
            switch (Coding)
            {
                case CRCCoding.CRC16:
                    return Reflected16(data, 0x0000);
                case CRCCoding.MODBUS_RTU_CRC16:
                    return Reflected16(data, 0xFFFF);
                case CRCCoding.Ccitt:
                    return MsbFirst16(data, 0xFFFF);
                case CRCCoding.High:
                    return MsbFirst16(data, 0x0000);
                case CRCCoding.CRC32:
                    return Crc32(data);
                default:
                    // Any other coding falls back to a byte sum that wraps at 2^32; the bytes
                    // 0x01, 0x02, 0xFF give 258.
                    uint sum = 0;
                    foreach (byte b in data)
                        sum += b;
                    return sum;
            }
        }

        /// <summary>
        /// The CRC-16/CCITT of <paramref name="data"/>.
        /// </summary>
        public ushort SumCcitt(byte[] data)
        {
            // Same value as Sum with CRCCoding.Ccitt, whatever Coding is, but typed as ushort.
            return MsbFirst16(data ?? new byte[0], 0xFFFF);
        }

        private static ushort Reflected16(byte[] data, ushort start)
        {
            ushort crc = start;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
            }
            return crc;
        }

        private static ushort MsbFirst16(byte[] data, ushort start)
        {
            ushort crc = start;
            foreach (byte b in data)
            {
                // The byte goes into the high half because this variant processes each byte from
                // its top bit down.
                crc ^= (ushort)(b << 8);
                for (int i = 0; i < 8; i++)
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
            }
            return crc;
        }

        private static uint Crc32(byte[] data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            // CRC-32 starts from all ones and inverts at the end; the ASCII text 123456789 gives
            // 0xCBF43926.
            return ~crc;
        }
    }
}
