using System;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;

namespace Selbera.Comm.Devices.TAU
{
    /// <summary>
    /// The third TAU extension box: a channel switch.
    /// </summary>
    public class TAU_Box3 : SCPIBaseDevice
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TAU_Box3"/> class.
        /// </summary>
        public TAU_Box3(CommSettings settings)
            : base(settings)
        {
        }

        /// <summary>
        /// Switches to a channel of a board.
        /// </summary>
        public iResponse SwitchChannel(byte board, byte channel)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the firmware version.
        /// </summary>
        public iResponse<string> GetFirmwareVersion()
        {
            return UnknownCommand.Response<string>();
        }
    }
}
