/*
 * Holds what GetChannelModuleInfo parses for one channel: serial number, version text and pressure
 * ranges. When it is built there, RangeCount always equals Ranges.Count.
 */
using System;using System.Collections.Generic;using System.Linq;using System.Text;
using Selbera.Comm.Devices;
using Selbera.Domain;
namespace Selbera.Comm.Devices.PPI
{
    public class ChannelModuleInfo
    {

        public DeviceChannel Channel { get; set; }


        public string SerialNumber { get; set; }


        public string Version { get; set; }


        public int RangeCount { get; set; }


        public List<Selbera.Domain.Mechanics.PressureRange> Ranges { get; set; }
    }
}
