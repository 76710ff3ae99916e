/*
 * One channel's reading; DSA3217.DataReceived fills Name and Data, and either can stay null.
 */
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.ScanivalveScanner
{
    public class ChannelData
    {
        public string Name { get; set; }
        public Pressure Data { get; set; }
    }
}
