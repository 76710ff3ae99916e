using System;
using System.Collections.Generic;
using System.ComponentModel;
using Selbera.Domain;

namespace Selbera.Comm.Devices.PCB.Data
{
    /// <summary>
    /// All electrical readings of the measuring board.
    /// </summary>
    public class AllElectricityData
    {
        /// <summary>
        /// Gets or sets the ext.
        /// </summary>
        public ChannelData EXT { get; set; }

        /// <summary>
        /// Gets or sets the ch1.
        /// </summary>
        public ChannelData CH1 { get; set; }

        /// <summary>
        /// Gets or sets the ch2.
        /// </summary>
        public ChannelData CH2 { get; set; }

        /// <summary>
        /// Gets or sets the ch3.
        /// </summary>
        public ChannelData CH3 { get; set; }

        /// <summary>
        /// Gets or sets the ch4.
        /// </summary>
        public ChannelData CH4 { get; set; }

        /// <summary>
        /// Gets or sets the standard sensor data.
        /// </summary>
        public ChannelData StandardSensorData { get; set; }

        /// <summary>
        /// Gets or sets the is online of external standard sensor.
        /// </summary>
        public bool IsOnlineOfExternalStandardSensor { get; set; }

        /// <summary>
        /// Gets or sets the ch124 value.
        /// </summary>
        public double CH124Value { get; set; }

        /// <summary>
        /// Gets or sets the ch224 value.
        /// </summary>
        public double CH224Value { get; set; }

        /// <summary>
        /// Gets or sets the volt24 value.
        /// </summary>
        public double Volt24Value { get; set; }

        /// <summary>
        /// Gets or sets the positive5 value.
        /// </summary>
        public double Positive5Value { get; set; }

        /// <summary>
        /// Gets or sets the negative5 value.
        /// </summary>
        public double Negative5Value { get; set; }

        /// <summary>
        /// Gets or sets the positive2 p5 value.
        /// </summary>
        public double Positive2P5Value { get; set; }

        /// <summary>
        /// Gets or sets the negative2 p5 value.
        /// </summary>
        public double Negative2P5Value { get; set; }

        /// <summary>
        /// Gets or sets the negative5 p8 value.
        /// </summary>
        public double Negative5P8Value { get; set; }

        /// <summary>
        /// Gets or sets the ad temperature.
        /// </summary>
        public double ADTemperature { get; set; }

        /// <summary>
        /// Gets or sets the error code.
        /// </summary>
        public string ErrorCode { get; set; }
    }
}
