/*
 * Converts numbers to and from byte arrays in a chosen byte order, built on System.BitConverter.
 * When isLittleEndian is true, each method uses BitConverter's own result or reads in place. When
 * it is false, the bytes pass through ByteReverse, so the order is the mirror of BitConverter's.
 * BitConverter follows the host order, so the true case gives little-endian bytes only on a
 * little-endian host.
 */
using System;
using System.Text;

namespace Selbera.Comm.Devices.YuDian.Data
{
    public class IBitConverter
    {
        /// <summary>
        /// Copies the window value[startIndex .. startIndex+size-1] into a new array in reverse
        /// order, so {1,2,3,4,5} with start 1 and size 3 gives {4,3,2}. A size of 0 gives an empty
        /// array, and a window that runs past the end throws IndexOutOfRangeException.
        /// </summary>
        public static Byte[] ByteReverse(Byte[] value, int startIndex, int size)
        {
            Byte[] temp = new Byte[size];

            int iCount = 0;

            for (int i = startIndex + size - 1; i >= startIndex; i--)
            {
                temp[iCount] = value[i];
                iCount++;
            }

            return temp;
        }


        /// <summary>
        /// The reverse covers all 8 bytes of the double; the float, int and uint overloads reverse
        /// 4 bytes, and the short and ushort overloads reverse 2.
        /// </summary>
        public static Byte[] GetBytes(double value, bool isLittleEndian)
        {
            Byte[] bytes = BitConverter.GetBytes(value);

            if (isLittleEndian)
            {
                return bytes;
            }
            else
                return ByteReverse(bytes, 0, 8);
        }

        public static Byte[] GetBytes(System.Single value, bool isLittleEndian)
        {
            Byte[] bytes = BitConverter.GetBytes(value);

            if (isLittleEndian)
            {
                return bytes;
            }
            else
                return ByteReverse(bytes, 0, 4);
        }

        //-----------------------------------
        public static Byte[] GetBytes(int value, bool isLittleEndian)
        {
            // For false, 258 (0x00000102) comes out as 00 00 01 02 on a little-endian host instead
            // of 02 01 00 00.
            Byte[] bytes = BitConverter.GetBytes(value);

            if (isLittleEndian)
            {
                return bytes;
            }
            else
                return ByteReverse(bytes, 0, 4);
        }

        public static Byte[] GetBytes(Int64 value, bool isLittleEndian)
        {
            Byte[] bytes = BitConverter.GetBytes(value);

            if (isLittleEndian)
            {
                return bytes;
            }
            else
                return ByteReverse(bytes, 0, 8);
        }

        public static Byte[] GetBytes(Int16 value, bool isLittleEndian)
        {
            Byte[] bytes = BitConverter.GetBytes(value);

            if (isLittleEndian)
            {
                return bytes;
            }
            else
                return ByteReverse(bytes, 0, 2);
        }
        //-----------------------------------

        public static Byte[] GetBytes(uint value, bool isLittleEndian)
        {
            Byte[] bytes = BitConverter.GetBytes(value);

            if (isLittleEndian)
            {
                return bytes;
            }
            else
                return ByteReverse(bytes, 0, 4);
        }

        public static Byte[] GetBytes(ulong value, bool isLittleEndian)
        {
            Byte[] bytes = BitConverter.GetBytes(value);

            if (isLittleEndian)
            {
                return bytes;
            }
            else
                return ByteReverse(bytes, 0, 8);
        }

        public static Byte[] GetBytes(ushort value, bool isLittleEndian)
        {
            Byte[] bytes = BitConverter.GetBytes(value);

            if (isLittleEndian)
            {
                return bytes;
            }
            else
                return ByteReverse(bytes, 0, 2);
        }
        //-----------------------------------
        public static float ToSingle(Byte[] value, int startIndex, bool isLittleEndian)
        {
            // For false, the four bytes at startIndex are reversed into a fresh array and read
            // from index 0, so the input array itself is never changed.
            if (isLittleEndian)
            {
                return BitConverter.ToSingle(value, startIndex);
            }
            else
                return BitConverter.ToSingle(ByteReverse(value, startIndex, 4), 0);
        }

        public static double ToDouble(Byte[] value, int startIndex, bool isLittleEndian)
        {
            if (isLittleEndian)
            {
                return BitConverter.ToDouble(value, startIndex);
            }
            else
                return BitConverter.ToDouble(ByteReverse(value, startIndex, 8), 0);
        }

        //-----------------------------------
        public static Int16 ToInt16(Byte[] value, int startIndex, bool isLittleEndian)
        {
            if (isLittleEndian)
            {
                return BitConverter.ToInt16(value, startIndex);
            }
            else
                return BitConverter.ToInt16(ByteReverse(value, startIndex, 2), 0);
        }

        public static Int32 ToInt32(Byte[] value, int startIndex, bool isLittleEndian)
        {
            // For false, {0x00,0x00,0x01,0x02} at index 0 reads as 258 on a little-endian host.
            // Every To method follows this pattern with its own width.
            if (isLittleEndian)
            {
                return BitConverter.ToInt32(value, startIndex);
            }
            else
                return BitConverter.ToInt32(ByteReverse(value, startIndex, 4), 0);
        }

        public static Int64 ToInt64(Byte[] value, int startIndex, bool isLittleEndian)
        {
            if (isLittleEndian)
            {
                return BitConverter.ToInt64(value, startIndex);
            }
            else
                return BitConverter.ToInt64(ByteReverse(value, startIndex, 8), 0);
        }
        //-----------------------------------
        public static UInt16 ToUInt16(Byte[] value, int startIndex, bool isLittleEndian)
        {
            if (isLittleEndian)
            {
                return BitConverter.ToUInt16(value, startIndex);
            }
            else
                return BitConverter.ToUInt16(ByteReverse(value, startIndex, 2), 0);
        }
        public static UInt32 ToUInt32(Byte[] value, int startIndex, bool isLittleEndian)
        {
            if (isLittleEndian)
            {
                return BitConverter.ToUInt32(value, startIndex);
            }
            else
                return BitConverter.ToUInt32(ByteReverse(value, startIndex, 4), 0);
        }
        public static UInt64 ToUInt64(Byte[] value, int startIndex, bool isLittleEndian)
        {
            if (isLittleEndian)
            {
                return BitConverter.ToUInt64(value, startIndex);
            }
            else
                return BitConverter.ToUInt64(ByteReverse(value, startIndex, 8), 0);
        }

    }
}
