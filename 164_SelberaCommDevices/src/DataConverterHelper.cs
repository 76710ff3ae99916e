/*
 * Converts between 32-bit integers and four-byte big-endian arrays, and renders byte arrays as hex
 * text.
 */
namespace Selbera.Comm.Devices
{
    public class DataConverterHelper
    {
        /// <summary>
        /// Int类型数据
        /// </summary>
        /// <param name="dataStartIndex"></param>
        /// <returns></returns>
        public static byte[] IntToBytes(int dataStartIndex)
        {
            // Most significant byte first: 0x01020304 becomes {0x01, 0x02, 0x03, 0x04}.
            return new byte[]{
                                    (byte)(dataStartIndex >> 24),
                                    (byte)(dataStartIndex >> 16),
                                    (byte)(dataStartIndex >> 8),
                                    (byte)dataStartIndex };
        }
        public static byte[] UintToBytes(uint dataStartIndex)
        {
            return new byte[]{
                                    (byte)(dataStartIndex >> 24),
                                    (byte)(dataStartIndex >> 16),
                                    (byte)(dataStartIndex >> 8),
                                    (byte)dataStartIndex };
        }
        public static int BytesToInt(byte[] returnvalue)
        {
            // Returns int.MinValue for null input or fewer than four bytes. Bytes past index 3 are
            // ignored.
            if (returnvalue == null || returnvalue.Length < 4)
                return int.MinValue;
            return (returnvalue[0] << 24) | (returnvalue[1] << 16) | (returnvalue[2] << 8) | returnvalue[3];
        }
        public static string ByteToHexStr(byte[] bytes)
        {
            string returnStr = "";
            if (bytes != null)
            {
                for (int i = 0; i < bytes.Length; i++)
                {
                    // Uppercase, two digits per byte, with no separators: {0x0A, 0xFF} gives
                    // "0AFF", and null gives "".
                    returnStr += bytes[i].ToString("X2");
                }
            }
            return returnStr;
        }
    }
}
