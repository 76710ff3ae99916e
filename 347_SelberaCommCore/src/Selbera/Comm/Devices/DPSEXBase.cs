using System;
using Selbera.Domain.Mechanics;
using Selbera.Comm.Commander;
using System.Collections.Generic;
using Selbera.Comm.Core;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// A pressure module of the DPS-EX (and DS) series. It speaks ConST on the link of the controller or gauge it sits
    /// in, at the address the owner gives it (<see cref="ConSTBaseDevice.Address"/>).
    /// </summary>
    [Serializable]
    public class DPSEXBase : ConSTBaseDevice
    {
        /// <summary>
        /// A module reached through the link of its owner.
        /// </summary>
        public DPSEXBase(ICommClient commInstance)
            : base(commInstance)
        {
        }

        /// <summary>
        /// A module reached on its own link, opened from the given settings.
        /// </summary>
        public DPSEXBase(CommSettings settings)
            : base(settings)
        {
        }

        /// <summary>
        /// Reads the module's serial number. The module's command for it is not in the code base,
        /// so the call is refused before anything is sent (Fault6000).
        /// </summary>
        public iResponse<string> GetSerialNumber()
        {
            return new iResponse<string>(new List<iResult>(), iErrorCode.Fault6000);
        }

        /// <summary>
        /// Reads the voltage of the module's sensor supply; refused as <see cref="GetSerialNumber"/>.
        /// </summary>
        public iResponse<double> GetSensorPowerSupplyValue()
        {
            return new iResponse<double>(new List<iResult>(), iErrorCode.Fault6000);
        }

        /// <summary>
        /// Reads the module's pressure range; refused as <see cref="GetSerialNumber"/>.
        /// </summary>
        public iResponse<PressureRange> GetPressureRange()
        {
            return new iResponse<PressureRange>(new List<iResult>(), iErrorCode.Fault6000);
        }
    }
}
