using System;
using System.Globalization;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// Parses and formats the values in instrument replies and commands. "IC" is the invariant
    /// culture: instruments always write '.' as the decimal point.
    /// </summary>
    public static class iAnalyzer
    {
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Parses a number such as "+1.2345E-03"; surrounding blanks, NUL and line ends are
        /// ignored. False (and NaN) when the text is not a number.
        /// </summary>
        public static bool ICStringToDouble(string text, out double value)
        {
            value = double.NaN;
            if (text == null)
                return false;
            text = text.Trim(' ', '\t', '\r', '\n', '\0');
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                return true;
            value = double.NaN;
            return false;
        }

        /// <summary>
        /// Reads a HART unit code such as the MPC gives after a process value. The HART unit
        /// codes are not in the code base, so no text is read as a unit (false, INVALID).
        /// </summary>
        public static bool ICStringToHartUnit(string text, out Selbera.Comm.HartProtocal.HartUnit unit)
        {
            unit = Selbera.Comm.HartProtocal.HartUnit.INVALID;
            return false;
        }

        /// <summary>
        /// Writes a number with '.' as the decimal point.
        /// </summary>
        public static string DoubleToICString(double value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The bytes a hexadecimal text such as "A0" or "01 03 0A" stands for.
        /// </summary>
        public static byte[] HexStringToBytes(this string hex)
        {
            return Selbera.Comm.Devices.ModBus.SoftBasic.HexStringToBytes(hex);
        }

        /// <summary>
        /// The integer in the text, or <paramref name="defaultValue"/> when it is none.
        /// </summary>
        public static int GetIntValue(string text, int defaultValue)
        {
            int value;
            if (text != null && int.TryParse(text.Trim(' ', '\t', '\r', '\n', '\0'), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                return value;
            return defaultValue;
        }

        /// <summary>
        /// Rounds half away from zero to the given number of decimals.
        /// </summary>
        public static double Round(double value, int decimals)
        {
            return Math.Round(value, decimals, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Rounds to exactly the given number of decimals, so a value sent and read back compare
        /// equal.
        /// </summary>
        public static double FixedLengthRound(double value, int decimals)
        {
            return Round(value, decimals);
        }

        /// <summary>
        /// The value rounded to the given number of decimals, written with all of them.
        /// </summary>
        public static string FixedLengthRoundToString(double value, int decimals)
        {
            return FixedLengthRound(value, decimals).ToString("F" + decimals, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Splits a version text at its last 'V' (either case) into model and number, e.g.
        /// "P23V1.5.2" gives "P23" and "1.5.2"; a text without 'V' is all model.
        /// </summary>
        public static iVersion SELVENOVersionToiVersion(string text)
        {
            if (string.IsNullOrEmpty(text))
                return iVersion.Empty;
            string trimmed = text.Trim(' ', '\t', '\r', '\n', '\0');
            int index = trimmed.ToUpperInvariant().LastIndexOf('V');
            if (index < 0)
                return new iVersion(trimmed, trimmed, string.Empty);
            return new iVersion(trimmed, trimmed.Substring(0, index).Trim(), trimmed.Substring(index + 1).Trim());
        }

        /// <summary>
        /// The DateTime ticks of a time given in microseconds since 1970-01-01 UTC.
        /// </summary>
        public static long MicrosOfUnixTicksToUnixTicks(long micros)
        {
            return UnixEpoch.Ticks + micros * 10;
        }
    }
}
