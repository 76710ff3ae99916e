/*
 * Pairs one channel with its reading; GetAllChannelMainValue adds one of these for each reply
 * record that parses.
 */
using System;using System.Collections.Generic;using System.Linq;using System.Text;
using Selbera.Domain;

namespace Selbera.Comm.Devices.PPI
{
    public class ChannelMainValue
    {

        public DeviceChannel Channel { get; set; }


        public PhysicalQuantity MainValue { get; set; }
    }
}
