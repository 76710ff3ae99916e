/*
 * Simple settable data holders for the Calsaren device: a channel number with its pressure, a code
 * with a pressure range and type, and a per-channel slope and offset.
 */
using System;
using Selbera.Domain.Mechanics;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.Calsaren
{
    public class ChannelData
    {
        /// <summary>
        /// Leaves both properties at their type defaults, so ChannelNumber starts at 0.
        /// </summary>
        public ChannelData() 
        {
        }
        public ChannelData(int channelNumber, Pressure channelPressure)
        {
            this.ChannelNumber = channelNumber;
            this.ChannelPressure = channelPressure;
        }

        public int ChannelNumber { get; set; }
        public Pressure ChannelPressure { get; set; }
    }

    public class CodeRangeInfo
    {
        public double Code { get; set; }
        public PressureRange Range { get; set; }
        public PressureType Type { get; set; }
    }
    /// <summary>
    /// Slope and Offset are stored per channel number, and no method here applies them.
    /// </summary>
    public class CalCoefficient
    {
        public int ChannelNumber { get; set; }
        public double Slope {get;set;}
        public double Offset { get; set; }
    }
}
