using System;

namespace Selbera.Comm.HartProtocal
{
    /// <summary>
    /// The unit of a HART process value. The HART unit codes are not in the code base, so no
    /// code is read as a unit: every value is <see cref="INVALID"/>.
    /// </summary>
    [Serializable]
    public enum HartUnit
    {
        INVALID,
    }

    /// <summary>
    /// Turns a HART unit into the unit text of the instruments.
    /// </summary>
    public static class HartUnitExtensions
    {
        /// <summary>
        /// The unit text of a HART unit; an invalid unit has none.
        /// </summary>
        public static string ToDevice(this HartUnit unit)
        {
            return string.Empty;
        }
    }
}
