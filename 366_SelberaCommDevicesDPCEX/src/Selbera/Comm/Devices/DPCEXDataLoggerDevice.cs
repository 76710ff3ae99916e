using System.Collections.Generic;
using Selbera.Comm.Core;
using Selbera.Comm.Devices.DPCEX;
using Selbera.Domain;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// The DPC-EX in data logger mode, measuring on a list of channels. Its command set is not in the
    /// code base, so every call is refused before anything is sent (<see cref="UnknownCommand"/>).
    /// </summary>
    public class DPCEXDataLoggerDevice : DPCEXBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DPCEXDataLoggerDevice"/> class.
        /// </summary>
        public DPCEXDataLoggerDevice(CommSettings settings)
            : base(settings)
        {
        }

        /// <summary>
        /// Reads the measurement of the channels.
        /// </summary>
        public iResponse<MeasureStruct> GetMeasureValue(List<ChannelType> channels)
        {
            return UnknownCommand.Response<MeasureStruct>();
        }

        /// <summary>
        /// Sets the channels to measure on.
        /// </summary>
        public iResponse SetChannelList(List<ChannelType> channels)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Sets the pressure unit.
        /// </summary>
        public iResponse SetPressureUnit(Unit unit)
        {
            return UnknownCommand.Response();
        }
    }
}
