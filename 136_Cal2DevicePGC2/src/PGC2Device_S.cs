/*
 * Registers a second configurable device under attribute key "4000". It reuses PGC2Base and the
 * same communication class as PGC2Device, but loads serial settings under "P22_PGCS" and reports
 * the ID "PGC2S". Its declaration adds no multimeter, HART or power interfaces of its own.
 */
using Cal2.Device.Base.Attributes;
using System;
using Cal2.Device.Base.Hart;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Pressure.Transmitter;
using Cal2.Device.Interfaces.Transmitter;
using Cal2.DomainModel;
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices;
using Selbera.Comm.HartProtocal;
using Selbera.Comm.Core;
using Selbera.Comm.Devices.Common;

namespace Cal2.Device.PGC2
{
    [ConfigurableDeviceAttribute("4000")]
    public class PGC2Device_S : PGC2Base
    {
        public PGC2Device_S()
        {
            this.ISolutionDeviceInterface = this;
            // Writes through this.SerialPortConfig, which here is the base class property, since
            // this class declares none.
            this.SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("P22_PGCS");
        }

        protected override string CurrentDeviceID
        {
            get { return "PGC2S"; }
        }

        protected override Type DeviceCommInstanceType
        {
            get { return typeof(Selbera.Comm.Devices.PGC2Device); }
        }
    }
}
