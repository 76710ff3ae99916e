using System;
using Selbera.Domain.Electricity;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// The battery voltage an instrument reports, with the two further voltages it gives beside
    /// it (the cells, or the lower and upper limit).
    /// </summary>
    [Serializable]
    public class BatteryVoltage
    {
        public BatteryVoltage()
            : this(Voltage.Empty, Voltage.Empty, Voltage.Empty)
        {
        }

        public BatteryVoltage(Voltage voltage, Voltage value1, Voltage value2)
        {
            Voltage = voltage;
            Value1 = value1;
            Value2 = value2;
        }

        /// <summary>
        /// No reading.
        /// </summary>
        public static BatteryVoltage Empty
        {
            get { return new BatteryVoltage(); }
        }

        /// <summary>
        /// The battery voltage.
        /// </summary>
        public Voltage Voltage { get; private set; }

        /// <summary>
        /// The first further voltage.
        /// </summary>
        public Voltage Value1 { get; private set; }

        /// <summary>
        /// The second further voltage.
        /// </summary>
        public Voltage Value2 { get; private set; }
    }
}
