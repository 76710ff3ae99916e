using System;
using System.Collections.Generic;
using System.ComponentModel;
using Selbera.Domain;

namespace Selbera.Comm.Devices.PCB.Data
{
    /// <summary>
    /// The values of all channels of the measuring board (MEASure:AEINfo?).
    /// </summary>
    public class AllMeasureValueItem
    {
        /// <summary>
        /// Gets or sets the ext electric signal value.
        /// </summary>
        public double EXTElectricSignalValue { get; set; }

        /// <summary>
        /// Gets or sets the ext electric signal original value.
        /// </summary>
        public double EXTElectricSignalOriginalValue { get; set; }

        /// <summary>
        /// Gets or sets the ext cool junction electric signal value.
        /// </summary>
        public double EXTCoolJunctionElectricSignalValue { get; set; }

        /// <summary>
        /// Gets or sets the ext cool junction electric signal original value.
        /// </summary>
        public double EXTCoolJunctionElectricSignalOriginalValue { get; set; }

        /// <summary>
        /// Gets or sets the ch1 electric signal value.
        /// </summary>
        public double Ch1ElectricSignalValue { get; set; }

        /// <summary>
        /// Gets or sets the ch1 electric signal original value.
        /// </summary>
        public double Ch1ElectricSignalOriginalValue { get; set; }

        /// <summary>
        /// Gets or sets the ch1 cool junction electric signal value.
        /// </summary>
        public double Ch1CoolJunctionElectricSignalValue { get; set; }

        /// <summary>
        /// Gets or sets the ch1 cool junction electric signal original value.
        /// </summary>
        public double Ch1CoolJunctionElectricSignalOriginalValue { get; set; }

        /// <summary>
        /// Gets or sets the ch2 electric signal value.
        /// </summary>
        public double Ch2ElectricSignalValue { get; set; }

        /// <summary>
        /// Gets or sets the ch2 electric signal original value.
        /// </summary>
        public double Ch2ElectricSignalOriginalValue { get; set; }

        /// <summary>
        /// Gets or sets the ch2 cool junction electric signal value.
        /// </summary>
        public double Ch2CoolJunctionElectricSignalValue { get; set; }

        /// <summary>
        /// Gets or sets the ch2 cool junction electric signal original value.
        /// </summary>
        public double Ch2CoolJunctionElectricSignalOriginalValue { get; set; }

        /// <summary>
        /// Gets or sets the ch3 electric signal value.
        /// </summary>
        public double Ch3ElectricSignalValue { get; set; }

        /// <summary>
        /// Gets or sets the ch3 electric signal original value.
        /// </summary>
        public double Ch3ElectricSignalOriginalValue { get; set; }

        /// <summary>
        /// Gets or sets the ch3 cool junction electric signal value.
        /// </summary>
        public double Ch3CoolJunctionElectricSignalValue { get; set; }

        /// <summary>
        /// Gets or sets the ch3 cool junction electric signal original value.
        /// </summary>
        public double Ch3CoolJunctionElectricSignalOriginalValue { get; set; }

        /// <summary>
        /// Gets or sets the ch4 electric signal value.
        /// </summary>
        public double Ch4ElectricSignalValue { get; set; }

        /// <summary>
        /// Gets or sets the ch4 electric signal original value.
        /// </summary>
        public double Ch4ElectricSignalOriginalValue { get; set; }

        /// <summary>
        /// Gets or sets the ch4 cool junction electric signal value.
        /// </summary>
        public double Ch4CoolJunctionElectricSignalValue { get; set; }

        /// <summary>
        /// Gets or sets the ch4 cool junction electric signal original value.
        /// </summary>
        public double Ch4CoolJunctionElectricSignalOriginalValue { get; set; }

        /// <summary>
        /// Gets or sets the total24 v.
        /// </summary>
        public double Total24V { get; set; }

        /// <summary>
        /// Gets or sets the tem pad.
        /// </summary>
        public double TemPAD { get; set; }

        /// <summary>
        /// Gets or sets the ch2 24 v.
        /// </summary>
        public double Ch2_24V { get; set; }

        /// <summary>
        /// Gets or sets the ch3 24 v.
        /// </summary>
        public double Ch3_24V { get; set; }

        /// <summary>
        /// Gets or sets the positive205 v.
        /// </summary>
        public double Positive205V { get; set; }

        /// <summary>
        /// Gets or sets the negative205 v.
        /// </summary>
        public double Negative205V { get; set; }

        /// <summary>
        /// Gets or sets the positive5 v.
        /// </summary>
        public double Positive5V { get; set; }

        /// <summary>
        /// Gets or sets the negative5 v.
        /// </summary>
        public double Negative5V { get; set; }

        /// <summary>
        /// Gets or sets the total508 v.
        /// </summary>
        public double Total508V { get; set; }

        /// <summary>
        /// Gets or sets the fault the board reports.
        /// </summary>
        public ElectricException Exception { get; set; }
    }
}
