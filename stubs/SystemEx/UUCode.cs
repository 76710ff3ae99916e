// Stand-in for the SystemEx ISP tool library (in-system programming of NXP microcontrollers over
// their serial boot loader): the UU-decoding of the lines the boot loader sends.
using System;
using System.Collections.Generic;

namespace SystemEx.Tool.ISP.Utilities
{
    /// <summary>
    /// UU-encoding as the NXP boot loader uses it: each line starts with a character giving its
    /// byte count (count + 0x20), then every 4 characters carry 3 bytes, 6 bits each (+ 0x20; '`'
    /// stands for 0).
    /// </summary>
    public static class UUCode
    {
        /// <summary>
        /// The bytes of one UU-encoded line (a trailing CR/LF is ignored).
        /// </summary>
        public static byte[] Decode(byte[] line)
        {
            if (line == null || line.Length == 0)
                return new byte[0];
            int count = Sixbits(line[0]);
            List<byte> bytes = new List<byte>(count);
            int length = line.Length;
            while (length > 0 && (line[length - 1] == (byte)'\r' || line[length - 1] == (byte)'\n'))
                length--;
            for (int i = 1; bytes.Count < count; i += 4)
            {
                if (i + 1 >= length)
                    throw new FormatException("The UU-encoded line is shorter than its count.");
                int a = Sixbits(At(line, length, i)), b = Sixbits(At(line, length, i + 1)), c = Sixbits(At(line, length, i + 2)), d = Sixbits(At(line, length, i + 3));
                byte[] three = { (byte)((a << 2) | (b >> 4)), (byte)(((b & 0x0F) << 4) | (c >> 2)), (byte)(((c & 0x03) << 6) | d) };
                for (int k = 0; k < 3 && bytes.Count < count; k++)
                    bytes.Add(three[k]);
            }
            return bytes.ToArray();
        }

        /// <summary>
        /// The character at the index, or '`' (0) past the end of a line whose last group is cut.
        /// </summary>
        private static byte At(byte[] line, int length, int index)
        {
            return index < length ? line[index] : (byte)'`';
        }

        private static int Sixbits(byte c)
        {
            return (c - 0x20) & 0x3F;
        }
    }
}
