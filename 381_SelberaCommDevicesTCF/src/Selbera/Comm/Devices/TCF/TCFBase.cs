using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.TCF.Data;
using Selbera.Domain;
using Selbera.Domain.Thermology;

namespace Selbera.Comm.Devices.TCF
{
    /// <summary>
    /// The TCF (T06) metal-block temperature calibration furnace: controller, slew rate, set-point
    /// limit, fast cooling and keyboard. The command set of the TCF is not in this code base, so every
    /// call is refused before anything is sent (<see cref="UnknownCommand"/>).
    /// </summary>
    public class TCFBase : SCPI_ECHO_BaseDevice
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TCFBase"/> class.
        /// </summary>
        public TCFBase(CommSettings settings)
            : base(settings)
        {
        }

        /// <summary>
        /// Reads the device type.
        /// </summary>
        public iResponse<string> GetDevType()
        {
            return UnknownCommand.Response<string>();
        }

        /// <summary>
        /// Reads the version.
        /// </summary>
        public iResponse<string> GetVersion()
        {
            return UnknownCommand.Response<string>();
        }

        /// <summary>
        /// Unlocks the keyboard.
        /// </summary>
        public iResponse UnlockKeyboard()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Returns the device to its main screen.
        /// </summary>
        public iResponse SetDeviceGoBackToMainForm()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Starts or stops fast cooling.
        /// </summary>
        public iResponse StartFastCooling(OpenCloseState state)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Switches the cooling mode on or off (firmware before the fast cooling command).
        /// </summary>
        public iResponse SetCoolingMode(OpenCloseState state)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Locks (<see cref="OpenCloseState.Open"/>) or unlocks the keyboard.
        /// </summary>
        public iResponse SetKeyboardState(OpenCloseState state)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Resets the device.
        /// </summary>
        public iResponse Reset()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the rated control range.
        /// </summary>
        public iResponse<TemperatureRange> GetControlRange()
        {
            return UnknownCommand.Response<TemperatureRange>();
        }

        /// <summary>
        /// Reads the set-point limit.
        /// </summary>
        public iResponse<SetPointLimit> GetSetPointLimit()
        {
            return UnknownCommand.Response<SetPointLimit>();
        }

        /// <summary>
        /// Sets the number of decimals displayed.
        /// </summary>
        public iResponse SetDisPlayDigit(int decimals)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the controlling temperature settings.
        /// </summary>
        public iResponse<ControllingTemperatureSettings_TCF> GetControllingTemperatureSettings()
        {
            return UnknownCommand.Response<ControllingTemperatureSettings_TCF>();
        }

        /// <summary>
        /// Writes the controlling temperature settings.
        /// </summary>
        public iResponse SetControllingTemperatureSettings(ControllingTemperatureSettings_TCF settings)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Sets the target temperature within an upper limit.
        /// </summary>
        public iResponse SetTargetTemperatureWithinLimit(Temperature t, Temperature limit)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the target temperature.
        /// </summary>
        public iResponse<Temperature> GetTargetTemperature()
        {
            return UnknownCommand.Response<Temperature>();
        }

        /// <summary>
        /// Reads the controller state and the measured temperatures.
        /// </summary>
        public iResponse<ControllerInfo> GetControllerInfo(bool flag)
        {
            return UnknownCommand.Response<ControllerInfo>();
        }

        /// <summary>
        /// Switches to measuring (control off).
        /// </summary>
        public iResponse SetMeasureState()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Sets the slew rate.
        /// </summary>
        public iResponse SetControlSlew(Temperature slew)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Sets the target temperature with a slew rate.
        /// </summary>
        public iResponse SetTargetTemperature(Temperature t, Temperature slew)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the slew rate.
        /// </summary>
        public iResponse<Temperature> GetControlSlew()
        {
            return UnknownCommand.Response<Temperature>();
        }

        /// <summary>
        /// Reads the range of the slew rate.
        /// </summary>
        public iResponse<TemperatureRange> GetSlewRateRange()
        {
            return UnknownCommand.Response<TemperatureRange>();
        }

        /// <summary>
        /// Sets the slew rate as a percentage of the full rate.
        /// </summary>
        public iResponse SetControlSlewPercent(double percent)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Sets the target temperature with a slew rate as a percentage of the full rate.
        /// </summary>
        public iResponse SetTargetTemperature(Temperature t, double percent)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the slew rate as a percentage of the full rate.
        /// </summary>
        public iResponse<double> GetControlSlewPercent()
        {
            return UnknownCommand.Response<double>();
        }

        /// <summary>
        /// Sets the temperature unit.
        /// </summary>
        public iResponse SetTemperatureUnit(Unit unit)
        {
            return UnknownCommand.Response();
        }
    }
}
