namespace Selbera.Comm.Commander
{
    /// <summary>
    /// The check sums <see cref="CRCEntity"/> computes.
    /// </summary>
    public enum CRCCoding
    {
        /// <summary>CRC-16/ARC: polynomial 0x8005 reflected, start 0x0000.</summary>
        CRC16,
        /// <summary>CRC-16 as Modbus RTU uses it: polynomial 0x8005 reflected, start 0xFFFF.</summary>
        MODBUS_RTU_CRC16,
        /// <summary>CRC-16/CCITT: polynomial 0x1021, most significant bit first, start 0xFFFF.</summary>
        Ccitt,
        /// <summary>CRC-16 with polynomial 0x1021, most significant bit first, start 0x0000.</summary>
        High,
        /// <summary>CRC-32 (IEEE 802.3).</summary>
        CRC32,
        /// <summary>The 32-bit sum of the bytes.</summary>
        SumBit32,
    }
}
