using System.Collections.Generic;
using Selbera.Comm.Core;
using Selbera.Comm.Devices.ScannerLibraries;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.PSIScanner
{
    /// <summary>
    /// The PSI 9116 16-channel pressure scanner: channel pressures, the calibration valve and the
    /// zero, span and multi-point calibration of its channels. The command set of the PSI 9116 is
    /// not in this code base, so every call is refused before anything is sent
    /// (<see cref="UnknownCommand"/>).
    /// </summary>
    public class PSI9116Device : SCPIBaseDevice
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PSI9116Device"/> class.
        /// </summary>
        public PSI9116Device(CommSettings settings)
            : base(settings)
        {
        }

        /// <summary>
        /// Reads the firmware version.
        /// </summary>
        public iResponse<string> GetVersion()
        {
            return UnknownCommand.Response<string>();
        }

        /// <summary>
        /// Reads the pressure of the given channels.
        /// </summary>
        public iResponse<List<ChannelData<int>>> GetAllChannelPressure(List<int> channels)
        {
            return UnknownCommand.Response<List<ChannelData<int>>>();
        }

        /// <summary>
        /// Opens or closes the calibration valve.
        /// </summary>
        public iResponse SetCalValveState(CalValveState state)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the state of the calibration valve.
        /// </summary>
        public iResponse<CalValveState> GetCalValveState()
        {
            return UnknownCommand.Response<CalValveState>();
        }

        /// <summary>
        /// Reads the pressure range the calibration valve's push pressure must lie in.
        /// </summary>
        public iResponse<PressureRange> GetPushCalValvePressureRange()
        {
            return UnknownCommand.Response<PressureRange>();
        }

        /// <summary>
        /// Calibrates the zero of the given channels at the given pressure.
        /// </summary>
        public iResponse ZeroCal(List<int> channels, Pressure calPoint)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Calibrates the full span of the given channels at the given pressure.
        /// </summary>
        public iResponse FullSpanCal(List<int> channels, Pressure calPoint)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Starts a multi-point calibration of the given channels.
        /// </summary>
        public iResponse StartMultiPointCal(List<int> channels, int pointCount)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Takes one point of the multi-point calibration at the given pressure.
        /// </summary>
        public iResponse ExecutePointCal(int pointIndex, Pressure calPoint)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Applies the points of the multi-point calibration.
        /// </summary>
        public iResponse SaveMultiPointCal()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Cancels the multi-point calibration.
        /// </summary>
        public iResponse CancelMultiPointCal()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Writes the zero calibration data to the scanner's persistent storage.
        /// </summary>
        public iResponse SaveZeroCalDataToPersistentStorage()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Writes the full-span calibration data to the scanner's persistent storage.
        /// </summary>
        public iResponse SaveFullSpanCalDataToPersistentStorage()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Writes the calibration coefficients of a channel.
        /// </summary>
        public iResponse SetChannelCalCoefficient(CalCoefficient coefficient)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the calibration coefficients of a channel.
        /// </summary>
        public iResponse<CalCoefficient> GetChannelCalCoefficient(int channelNumber)
        {
            return UnknownCommand.Response<CalCoefficient>();
        }
    }
}
