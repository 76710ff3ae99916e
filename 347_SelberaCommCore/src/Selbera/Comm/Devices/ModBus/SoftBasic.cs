using System;
using System.Collections.Generic;
using System.Globalization;

namespace Selbera.Comm.Devices.ModBus
{
    /// <summary>
    /// Byte helpers for Modbus frames.
    /// </summary>
    public static class SoftBasic
    {
        /// <summary>
        /// The bytes a hexadecimal text stands for, e.g. "01 03 0A" or "01030A"; characters that
        /// are not hexadecimal digits are skipped.
        /// </summary>
        public static byte[] HexStringToBytes(string hex)
        {
            List<byte> bytes = new List<byte>();
            int high = -1;
            foreach (char c in hex ?? string.Empty)
            {
                int digit;
                if (!int.TryParse(c.ToString(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out digit))
                    continue;
                if (high < 0)
                {
                    high = digit;
                }
                else
                {
                    bytes.Add((byte)(high * 16 + digit));
                    high = -1;
                }
            }
            return bytes.ToArray();
        }
    }
}
