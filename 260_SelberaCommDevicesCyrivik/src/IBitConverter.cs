/*
 * Converts numeric values to and from byte arrays in a chosen byte order on top of BitConverter.
 * With isLittleEndian true each method passes BitConverter's own order straight through; with
 * false it reverses the bytes through ByteReverse. So true means the host's native order and false
 * its opposite; on a little-endian host false gives big-endian, the order BinaryHelper uses for
 * commands and CRCs.
 */
using System;

namespace Selbera.Comm.Devices.Cyrivik
{
    public class IBitConverter
    {
        /// <summary>
        /// Copies size bytes starting at startIndex into a new array in reverse order and leaves
        /// the input untouched. Example: {1,2,3,4,5} with startIndex 1 and size 3 gives {4,3,2}. A
        /// range past the array's end throws IndexOutOfRangeException; size 0 returns an empty
        /// array.
        /// </summary>
        public static byte[] ByteReverse(byte[] value, int startIndex, int size)
        {
            byte[] newValue = new byte[size];
            int j = 0;

            for (int i = startIndex + size - 1; i >= startIndex; i--)
            {
                newValue[j] = value[i];
                j++;
            }

            return newValue;
        }

        #region 获取byte数组

        /// <summary>
        /// Each GetBytes overload reverses exactly the width of its type: 8 bytes for double, long
        /// and ulong, 4 for float, int and uint, 2 for short and ushort. Example on a little-endian
        /// host: ushort 0x1234 with false gives {0x12, 0x34}.
        /// </summary>
        public static byte[] GetBytes(double value, bool isLittleEndian)
        {
            byte[] array = BitConverter.GetBytes(value);
            if (isLittleEndian)
            {
                return array;
            }
            else
            {
                return ByteReverse(array, 0, 8);
            }
        }

        public static byte[] GetBytes(float value, bool isLittleEndian)
        {
            byte[] array = BitConverter.GetBytes(value);
            if (isLittleEndian)
            {
                return array;
            }
            else
            {
                return ByteReverse(array, 0, 4);
            }
        }

        public static byte[] GetBytes(int value, bool isLittleEndian)
        {
            byte[] array = BitConverter.GetBytes(value);
            if (isLittleEndian)
            {
                return array;
            }
            else
            {
                return ByteReverse(array, 0, 4);
            }
        }

        public static byte[] GetBytes(long value, bool isLittleEndian)
        {
            byte[] array = BitConverter.GetBytes(value);
            if (isLittleEndian)
            {
                return array;
            }
            else
            {
                return ByteReverse(array, 0, 8);
            }
        }

        public static byte[] GetBytes(short value, bool isLittleEndian)
        {
            byte[] array = BitConverter.GetBytes(value);
            if (isLittleEndian)
            {
                return array;
            }
            else
            {
                return ByteReverse(array, 0, 2);
            }
        }

        public static byte[] GetBytes(uint value, bool isLittleEndian)
        {
            byte[] array = BitConverter.GetBytes(value);
            if (isLittleEndian)
            {
                return array;
            }
            else
            {
                return ByteReverse(array, 0, 4);
            }
        }

        public static byte[] GetBytes(ulong value, bool isLittleEndian)
        {
            byte[] array = BitConverter.GetBytes(value);
            if (isLittleEndian)
            {
                return array;
            }
            else
            {
                return ByteReverse(array, 0, 8);
            }
        }

        public static byte[] GetBytes(ushort value, bool isLittleEndian)
        {
            byte[] array = BitConverter.GetBytes(value);
            if (isLittleEndian)
            {
                return array;
            }
            else
            {
                return ByteReverse(array, 0, 2);
            }
        }
        #endregion 获取byte数组

        #region 读取
        /// <summary>
        /// Like every reader below, with isLittleEndian true this hands the array and offset to
        /// BitConverter directly; with false it copies and reverses the slice first, then reads
        /// index 0 of the copy. Example on a little-endian host: {0x12, 0x34} read by ToUInt16 at 0
        /// with false gives 0x1234.
        /// </summary>
        public static float ToSingle(byte[] value, int startIndex, bool isLittleEndian)
        {
            if (isLittleEndian)
            {
                return BitConverter.ToSingle(value, startIndex);
            }
            else
            {
                // The reversed copy keeps the caller's array unchanged, and a slice running past
                // the end throws from ByteReverse before BitConverter sees it.
                return BitConverter.ToSingle(ByteReverse(value, startIndex, 4), 0);
            }
        }

        public static double ToDouble(byte[] value, int startIndex, bool isLittleEndian)
        {
            if (isLittleEndian)
            {
                return BitConverter.ToDouble(value, startIndex);
            }
            else
            {
                return BitConverter.ToDouble(ByteReverse(value, startIndex, 8), 0);
            }
        }

        /// <summary>
        /// Signed readers reinterpret the bits, so {0xFF, 0xFE} read with false gives 0xFFFE, which
        /// is -2.
        /// </summary>
        public static short ToInt16(byte[] value, int startIndex, bool isLittleEndian)
        {
            if (isLittleEndian)
            {
                return BitConverter.ToInt16(value, startIndex);
            }
            else
            {
                return BitConverter.ToInt16(ByteReverse(value, startIndex, 2), 0);
            }
        }

        public static int ToInt32(byte[] value, int startIndex, bool isLittleEndian)
        {
            if (isLittleEndian)
            {
                return BitConverter.ToInt32(value, startIndex);
            }
            else
            {
                return BitConverter.ToInt32(ByteReverse(value, startIndex, 4), 0);
            }
        }

        public static long ToInt64(byte[] value, int startIndex, bool isLittleEndian)
        {
            if (isLittleEndian)
            {
                return BitConverter.ToInt64(value, startIndex);
            }
            else
            {
                return BitConverter.ToInt64(ByteReverse(value, startIndex, 8), 0);
            }
        }

        public static ushort ToUInt16(byte[] value, int startIndex, bool isLittleEndian)
        {
            if (isLittleEndian)
            {
                return BitConverter.ToUInt16(value, startIndex);
            }
            else
            {
                return BitConverter.ToUInt16(ByteReverse(value, startIndex, 2), 0);
            }
        }

        public static uint ToUInt32(byte[] value, int startIndex, bool isLittleEndian)
        {
            if (isLittleEndian)
            {
                return BitConverter.ToUInt32(value, startIndex);
            }
            else
            {
                return BitConverter.ToUInt32(ByteReverse(value, startIndex, 4), 0);
            }
        }

        public static ulong ToUInt64(byte[] value, int startIndex, bool isLittleEndian)
        {
            if (isLittleEndian)
            {
                return BitConverter.ToUInt64(value, startIndex);
            }
            else
            {
                return BitConverter.ToUInt64(ByteReverse(value, startIndex, 8), 0);
            }
        }
        #endregion 读取
    }
}
