using System;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// A gauge's A/D calibration data: the sample count, the sensor input (its supply voltage
    /// band tells the power mode) and the A/D result.
    /// </summary>
    [Serializable]
    public struct ADData
    {
        /// <summary>
        /// No data: count unknown, input and result NaN.
        /// </summary>
        public static readonly ADData Empty = new ADData { Times = ADTimes.unknown, Input = double.NaN, Result = double.NaN };

        public ADTimes Times { get; set; }

        public double Input { get; set; }

        public double Result { get; set; }
    }
}
