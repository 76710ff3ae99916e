using System;
using System.Globalization;
using System.Reflection;

namespace Selbera.Domain.DataProcessing
{
    /// <summary>
    /// Conversions of instrument data: numbers written with the invariant culture ("IC" strings)
    /// and numbers packed in byte blocks. The byte-order flag of the block methods is
    /// <c>isBigEndian</c>: false reads and writes the low byte first, true the high byte first.
    /// </summary>
    public static class DataConverter
    {
        /// <summary>
        /// The number in invariant-culture text; NaN when the text holds none.
        /// </summary>
        public static double ICStringToDouble(this string icStr)
        {
            double value;
            return ICStringToDouble(icStr, out value) ? value : double.NaN;
        }

        public static bool ICStringToDouble(this string icStr, out double value)
        {
            value = double.NaN;
            if (string.IsNullOrEmpty(icStr))
                return false;
            return double.TryParse(icStr.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        /// <summary>
        /// The integer in invariant-culture text; 0 when the text holds none.
        /// </summary>
        public static int ICStringToInt32(this string icStr)
        {
            int value;
            if (string.IsNullOrEmpty(icStr) || !int.TryParse(icStr.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                return 0;
            return value;
        }

        public static int ICStringToInt(string icStr)
        {
            return ICStringToInt32(icStr);
        }

        public static int ICToInt(string icStr)
        {
            return ICStringToInt32(icStr);
        }

        /// <summary>
        /// A reading and its unit as the instrument gives them, e.g. "12.5|kPa"; the value is NaN
        /// when the text holds no number, the unit empty when there is none.
        /// </summary>
        public static Selbera.Comm.Data.Common.ValueAndUnit ICToValueAndUnit(string icStr)
        {
            string[] parts = (icStr ?? string.Empty).Split(Selbera.Comm.Commander.iConst.ComplexSplitChar);
            double value;
            ICStringToDouble(parts[0], out value);
            return new Selbera.Comm.Data.Common.ValueAndUnit(value, parts.Length > 1 ? parts[1].Trim() : string.Empty);
        }

        /// <summary>
        /// The 16-bit integer in invariant-culture text; 0 when the text holds none.
        /// </summary>
        public static short ToInt16(string icStr)
        {
            short value;
            if (string.IsNullOrEmpty(icStr) || !short.TryParse(icStr.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                return 0;
            return value;
        }

        public static string DoubleToICString(this double value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The number written with <paramref name="digits"/> decimals and '.' as the decimal point.
        /// </summary>
        public static string DoubleToICString(this double value, int digits)
        {
            return value.ToString("F" + digits, CultureInfo.InvariantCulture);
        }

        public static string DecimalToICString(decimal value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads a quantity (T a PhysicalQuantity type, one text) or a range (T a
        /// PhysicalQuantityRange type, two texts: lower and upper bound) from texts that each hold
        /// a number followed by its unit, e.g. "100.5 kPa". Null when a text cannot be read.
        /// </summary>
        public static T ICToDoubleByTOP<T>(params string[] values) where T : class
        {
            if (values == null || values.Length == 0)
                return null;
            if (typeof(PhysicalQuantity).IsAssignableFrom(typeof(T)))
                return ReadQuantity(typeof(T), values[0]) as T;
            if (typeof(PhysicalQuantityRange).IsAssignableFrom(typeof(T)) && values.Length >= 2)
            {
                foreach (ConstructorInfo ctor in typeof(T).GetConstructors())
                {
                    ParameterInfo[] ps = ctor.GetParameters();
                    if (ps.Length == 2 && typeof(PhysicalQuantity).IsAssignableFrom(ps[0].ParameterType) && ps[0].ParameterType == ps[1].ParameterType)
                    {
                        PhysicalQuantity lower = ReadQuantity(ps[0].ParameterType, values[0]);
                        PhysicalQuantity upper = ReadQuantity(ps[0].ParameterType, values[1]);
                        if (lower == null || upper == null)
                            return null;
                        return (T)ctor.Invoke(new object[] { lower, upper });
                    }
                }
            }
            return null;
        }

        private static PhysicalQuantity ReadQuantity(Type type, string text)
        {
            double value;
            string unitText;
            if (!PhysicalQuantity.SplitText(text, out value, out unitText))
                return null;
            PhysicalQuantity prototype = (PhysicalQuantity)Activator.CreateInstance(type);
            DomainUnitCollectionBase units = prototype.UnitCollection ?? UnitCollection.Units;
            PhysicalQuantity result = prototype.CreateInstance(value, units.Parse(unitText));
            return result.IsEmpty() ? null : result;
        }

        /// <summary>
        /// A copy of <paramref name="length"/> bytes from <paramref name="startIndex"/>, in reverse order.
        /// </summary>
        public static byte[] ByteReverse(byte[] value, int startIndex, int length)
        {
            byte[] result = new byte[length];
            Array.Copy(value, startIndex, result, 0, length);
            Array.Reverse(result);
            return result;
        }

        /// <summary>
        /// The bytes at startIndex in the machine order of BitConverter.
        /// </summary>
        private static byte[] Take(byte[] value, int startIndex, int length, bool isBigEndian)
        {
            byte[] result = new byte[length];
            Array.Copy(value, startIndex, result, 0, length);
            if (isBigEndian == BitConverter.IsLittleEndian)
                Array.Reverse(result);
            return result;
        }

        private static byte[] Order(byte[] bytes, bool isBigEndian)
        {
            if (isBigEndian == BitConverter.IsLittleEndian)
                Array.Reverse(bytes);
            return bytes;
        }

        public static float ToSingle(byte[] value, int startIndex, bool isBigEndian = false)
        {
            return BitConverter.ToSingle(Take(value, startIndex, 4, isBigEndian), 0);
        }

        public static double ToDouble(byte[] value, int startIndex, bool isBigEndian = false)
        {
            return BitConverter.ToDouble(Take(value, startIndex, 8, isBigEndian), 0);
        }

        public static ushort ToUInt16(byte[] value, int startIndex, bool isBigEndian = false)
        {
            return BitConverter.ToUInt16(Take(value, startIndex, 2, isBigEndian), 0);
        }

        public static uint ToUInt32(byte[] value, int startIndex, bool isBigEndian = false)
        {
            return BitConverter.ToUInt32(Take(value, startIndex, 4, isBigEndian), 0);
        }

        public static byte[] GetBytes(float value, bool isBigEndian = false)
        {
            return Order(BitConverter.GetBytes(value), isBigEndian);
        }

        public static byte[] GetBytes(double value, bool isBigEndian = false)
        {
            return Order(BitConverter.GetBytes(value), isBigEndian);
        }

        public static byte[] GetBytes(ushort value, bool isBigEndian = false)
        {
            return Order(BitConverter.GetBytes(value), isBigEndian);
        }

        public static byte[] GetBytes(short value, bool isBigEndian = false)
        {
            return Order(BitConverter.GetBytes(value), isBigEndian);
        }

        public static byte[] GetBytes(uint value, bool isBigEndian = false)
        {
            return Order(BitConverter.GetBytes(value), isBigEndian);
        }

        public static byte[] GetBytes(int value, bool isBigEndian = false)
        {
            return Order(BitConverter.GetBytes(value), isBigEndian);
        }
    }
}
