using System;
using System.ComponentModel.DataAnnotations;

using Cal2.MetrologyBase;

namespace Cal2.DomainModel
{
    /// <summary>
    /// Details of a pressure transmitter. If TransferFunction is never set, it stays at its
    /// default, ID 0, which compares equal to TransferFunction.Unknow.
    /// </summary>
    public class TransmitterDeviceInfo
    {
        public string SerialNumber { get; set; }
        public string Name { get; set; }
        public PressureRange Range { get; set; }       
        public TransferFunction TransferFunction { get; set; }
        public double Resolution { get; set; }
        public string Manufacturer { get; set; }
    }
}
