/*
 * Configurable device that inherits its behaviour from ATC2Base and adds only a fixed device ID
 * and a communication type.
 */
using System;

using Selbera.Comm.Core;
using Selbera.Comm.Devices;

using Cal2.Device.Base.Attributes;

namespace Cal2.Device.T01_U
{
    [ConfigurableDeviceAttribute("6550")]
    public class ATCR_S : ATC2Base
    {
        public ATCR_S()
            : base()
        { }

        protected override string CurrentDeviceID
        {
            get { return "RTCS"; }
        }

        /// <summary>
        /// Returns the RTC Type object, not an RTC instance.
        /// </summary>
        protected override Type DeviceCommInstanceType
        {
            get { return typeof(RTC); }
        }
    }
}
