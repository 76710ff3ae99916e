/*
 * Declares a device class on ATC2Base, registered via the configurable-device attribute, that
 * supplies only its device ID string and communication type.
 */
using System;
using Cal2.Device.Base.Attributes;
using Selbera.Comm.Devices;
using Cal2.Device.Base;
using Selbera.Comm.Common;


namespace Cal2.Device.T01_U
{
    [ConfigurableDeviceAttribute("6550")]
    public class ATCU_S : ATC2Base
    {
        public ATCU_S()
        {
        }
        protected override string CurrentDeviceID
        {
            get { return "UTCS"; }
        }
        /// <summary>
        /// Returns a Type rather than an object, so no communication instance is created here.
        /// </summary>
        protected override Type DeviceCommInstanceType
        {
            get { return typeof(Selbera.Comm.Devices.UTC); }
        }
    }    
}
