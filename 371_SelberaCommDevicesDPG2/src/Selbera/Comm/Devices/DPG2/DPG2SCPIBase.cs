using System;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;
using UserCalibrationData = Selbera.Comm.Devices.DPC2.UserCalibrationData;

namespace Selbera.Comm.Devices.DPG2
{
    /// <summary>
    /// The DPG2 digital pressure gauge (SCPI): pressure, barometer, its user calibration and the
    /// calibration reminder; its internal pressure module is a DPS-EX (<see cref="FW_IPM"/>). The
    /// command set of the DPG2 is not in this code base, so every call is refused before anything
    /// is sent (<see cref="UnknownCommand"/>).
    /// </summary>
    public class DPG2SCPIBase : SCPIBaseDevice
    {
        private DPSEXBase _IPM;

        /// <summary>
        /// Initializes a new instance of the <see cref="DPG2SCPIBase"/> class.
        /// </summary>
        public DPG2SCPIBase(CommSettings settings)
            : base(settings)
        {
        }

        /// <summary>
        /// Gets or sets the address of the gauge.
        /// </summary>
        public int Address { get; set; }

        /// <summary>
        /// Gets the internal pressure module, reached through the link of the gauge.
        /// </summary>
        public DPSEXBase FW_IPM
        {
            get
            {
                if (_IPM == null)
                    _IPM = new DPSEXBase(this.CommInstance);
                return _IPM;
            }
        }

        /// <summary>
        /// Reads the pressure.
        /// </summary>
        public iResponse<Pressure> GetPressure()
        {
            return UnknownCommand.Response<Pressure>();
        }

        /// <summary>
        /// Reads the pressure range.
        /// </summary>
        public iResponse<PressureRange> GetPressureRange()
        {
            return UnknownCommand.Response<PressureRange>();
        }

        /// <summary>
        /// Sets the pressure unit.
        /// </summary>
        public iResponse SetPressureUnit(Unit unit)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Zeroes the pressure.
        /// </summary>
        public iResponse PressureZero()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads whether the barometer module is there.
        /// </summary>
        public iResponse<OpenCloseState> GetATM()
        {
            return UnknownCommand.Response<OpenCloseState>();
        }

        /// <summary>
        /// Reads whether the sub view can show the barometer.
        /// </summary>
        public iResponse<OpenCloseState> GetSubViewSupportDisplayATMInfo()
        {
            return UnknownCommand.Response<OpenCloseState>();
        }

        /// <summary>
        /// Sets what the sub view shows.
        /// </summary>
        public iResponse SetSubViewDisplayInfo(SubViewType type)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the serial number of the barometer.
        /// </summary>
        public iResponse<string> GetAutomSN()
        {
            return UnknownCommand.Response<string>();
        }

        /// <summary>
        /// Reads the barometric pressure.
        /// </summary>
        public iResponse<Pressure> GetAtmValue()
        {
            return UnknownCommand.Response<Pressure>();
        }

        /// <summary>
        /// Reads the range of the barometer.
        /// </summary>
        public iResponse<PressureRange> GetATMRange()
        {
            return UnknownCommand.Response<PressureRange>();
        }

        /// <summary>
        /// Reads the multipoint user calibration of the barometer.
        /// </summary>
        public iResponse<UserCalibrationData> GetATMMultiPointUserCalibrationData()
        {
            return UnknownCommand.Response<UserCalibrationData>();
        }

        /// <summary>
        /// Reads the single point user calibration of the barometer.
        /// </summary>
        public iResponse<UserCalibrationData> GetATMSinglePointUserCalibrationData()
        {
            return UnknownCommand.Response<UserCalibrationData>();
        }

        /// <summary>
        /// Reads the raw barometric pressure for a user calibration.
        /// </summary>
        public iResponse<Pressure> GetAtmRawValue(AtmCalType type)
        {
            return UnknownCommand.Response<Pressure>();
        }

        /// <summary>
        /// Restores the factory calibration of the barometer.
        /// </summary>
        public iResponse RestoreATMUserCalibrationData()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Writes the user calibration of the barometer.
        /// </summary>
        public iResponse SetATMUserCalibrationData(UserCalibrationData data)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the serial number.
        /// </summary>
        public iResponse<string> GetSerialNumber()
        {
            return UnknownCommand.Response<string>();
        }

        /// <summary>
        /// Reads the device type.
        /// </summary>
        public iResponse<string> GetDevType()
        {
            return UnknownCommand.Response<string>();
        }

        /// <summary>
        /// Reads the firmware version.
        /// </summary>
        public iResponse<string> GetVersion()
        {
            return UnknownCommand.Response<string>();
        }

        /// <summary>
        /// Locks or unlocks the keyboard.
        /// </summary>
        public iResponse SetKeyboardState(OpenCloseState state)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Resets the gauge.
        /// </summary>
        public iResponse Reset()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Starts or stops the continuous upload of readings.
        /// </summary>
        public iResponse SetContinuousUploadState(OpenCloseState state)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the dates of the calibration reminder.
        /// </summary>
        public iResponse<CalReminderInfo> GetCalReminderInfo()
        {
            return UnknownCommand.Response<CalReminderInfo>();
        }

        /// <summary>
        /// Writes the dates of the calibration reminder.
        /// </summary>
        public iResponse SetCalReminderInfo(DateTime lastCalDate, DateTime nextCalDate)
        {
            return UnknownCommand.Response();
        }
    }
}
