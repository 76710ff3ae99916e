/*
 * Pairs one channel with its online state; GetAllChannelOnlineState fills a list of these, one per
 * reply record.
 */
using System;using System.Collections.Generic;using System.Linq;using System.Text;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.PPI
{
    public class ChannelState
    {

        public DeviceChannel Channel { get; set; }


        public OnOFFLineState State { get; set; }
    }
}
