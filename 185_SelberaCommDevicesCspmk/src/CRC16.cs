/*
 * Computes a 16-bit CRC over a byte range. The register is kept as a high byte and a low byte,
 * both starting at 0xFF, and data is shifted in least significant bit first. 0xA001 is the
 * bit-reversed form of the stated polynomial, 0x8005.
 */
namespace Selbera.Comm.Devices.Cspmk
{
    /// <summary>
    /// CRC校验算法
    /// 生成多项式为：X16+X15+X2+1
    /// </summary>
    public class CRC16
    {
        /// <summary>
        /// 从指定位置开始指定长度计算CRC与
        /// </summary>
        public static ushort Sum(byte[] bytes, int startIndex, int count)
        {
            byte crcHigh = 0xFF;
            byte crcLow = 0xFF;
            byte crcHighPoly = 0xA0;
            byte crcLowPoly = 0x01;
            // count is used as a length. Bytes from startIndex up to startIndex + count - 1
            // are processed.
            for (int i = startIndex; i < startIndex + count; i++)
            {
                crcLow ^= bytes[i];
                for (int j = 0; j < 8; j++)
                {
                    byte crcHighBk = crcHigh;
                    byte crcLowBk = crcLow;
                    crcHigh = (byte)(crcHigh >> 1);
                    crcLow = (byte)(crcLow >> 1);
                    // Carries the high byte's lowest bit into the low byte's top bit; if the low
                    // byte's old lowest bit was 1, the polynomial is XORed in.
                    if ((crcHighBk & 0x01) == 0x01) crcLow |= 0x80;
                    if ((crcLowBk & 0x01) == 0x01)
                    {
                        crcHigh ^= crcHighPoly;
                        crcLow ^= crcLowPoly;
                    }
                }
            }
            return (ushort)((crcHigh << 8) | crcLow);
        }
        public static ushort Sum(byte[] bytes)
        {
            return Sum(bytes, 0, bytes.Length);
        }
    }

}
