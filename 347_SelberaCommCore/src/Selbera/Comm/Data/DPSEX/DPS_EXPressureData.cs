using System;
using Selbera.Domain;

namespace Selbera.Comm.Data.DPSEX
{
    /// <summary>
    /// A pressure value with its unit as a DPS-EX module takes or gives it (a zero reference, the reading before
    /// a calibration).
    /// </summary>
    [Serializable]
    public class DPS_EXPressureData
    {
        /// <summary>
        /// A value in the given unit.
        /// </summary>
        public DPS_EXPressureData(double measureValue, Unit unit)
        {
            MeasureValue = measureValue;
            Unit = unit;
        }

        /// <summary>
        /// The value.
        /// </summary>
        public double MeasureValue { get; set; }

        /// <summary>
        /// The unit of <see cref="MeasureValue"/>.
        /// </summary>
        public Unit Unit { get; set; }
    }
}
