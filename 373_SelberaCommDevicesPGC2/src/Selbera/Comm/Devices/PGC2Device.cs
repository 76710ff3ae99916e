using System.Collections.Generic;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.PGC2;
using Selbera.Comm.HartProtocal;
using Selbera.Domain;
using Selbera.Domain.Mechanics;
using HartProcessItem = Selbera.Comm.Devices.PGC2.HartProcessItem;
using UserCalibrationData = Selbera.Comm.Devices.DPC2.UserCalibrationData;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// The PGC2 pressure calibrator: pressure, barometer and its user calibration, electrical
    /// measurement, the 24 V loop supply and HART; its internal pressure module is a DPS-EX
    /// (<see cref="FW_IPM"/>). The command set of the PGC2 is not in this code base, so every call
    /// is refused before anything is sent (<see cref="UnknownCommand"/>).
    /// </summary>
    public class PGC2Device : SCPIBaseDevice
    {
        private DPSEXBase _IPM;

        /// <summary>
        /// Initializes a new instance of the <see cref="PGC2Device"/> class.
        /// </summary>
        public PGC2Device(CommSettings settings)
            : base(settings)
        {
        }

        /// <summary>
        /// Gets the internal pressure module, reached through the link of the calibrator.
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
        /// Reads a version of the calibrator as its parts.
        /// </summary>
        public iResponse<iVersion> GetiVersion(VersionType type)
        {
            return UnknownCommand.Response<iVersion>();
        }

        /// <summary>
        /// Reads the pressure range in the form of the older host firmware.
        /// </summary>
        public iResponse<PressureRange> GetPressureRangeOld(bool isOld)
        {
            return UnknownCommand.Response<PressureRange>();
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
        /// Reads whether the barometer is there.
        /// </summary>
        public iResponse<OpenCloseState> GetATM()
        {
            return UnknownCommand.Response<OpenCloseState>();
        }

        /// <summary>
        /// Reads the serial number of the barometer.
        /// </summary>
        public iResponse<string> GetAtmosSensorSN()
        {
            return UnknownCommand.Response<string>();
        }

        /// <summary>
        /// Reads the barometric pressure.
        /// </summary>
        public iResponse<Pressure> GetAtmosSensor()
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
        /// Reads a user calibration of the barometer.
        /// </summary>
        public iResponse<UserCalibrationData> GetATMUserCalibrationData(ATMCalibrationType type)
        {
            return UnknownCommand.Response<UserCalibrationData>();
        }

        /// <summary>
        /// Reads the raw barometric pressure for a user calibration.
        /// </summary>
        public iResponse<Pressure> GetATMUserPreCalibratedRawValue()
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
        /// Locks or unlocks the screen.
        /// </summary>
        public iResponse SetLockScreenState(OpenCloseState state)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Switches the measure function to volts.
        /// </summary>
        public iResponse ChangeToMeasure_V()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Switches the measure function to current.
        /// </summary>
        public iResponse ChangeToMeasure_mA()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Switches the measure function to a switch contact.
        /// </summary>
        public iResponse ChangeToMeasure_Switch()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the state of the switch contact.
        /// </summary>
        public iResponse<OpenCloseState> GetMeasureValue_Switch()
        {
            return UnknownCommand.Response<OpenCloseState>();
        }

        /// <summary>
        /// Reads the electrical reading.
        /// </summary>
        public iResponse<ValueAndUnit> GetMeasureValue()
        {
            return UnknownCommand.Response<ValueAndUnit>();
        }

        /// <summary>
        /// Switches the 24 V loop supply.
        /// </summary>
        public iResponse Set24VState(Power24VState state)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the electrical function.
        /// </summary>
        public iResponse<MeasureStruct> GetElectricityFunction()
        {
            return UnknownCommand.Response<MeasureStruct>();
        }

        /// <summary>
        /// Sets the electrical function.
        /// </summary>
        public iResponse SetElectricityFunction(MeasureStruct function)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the addresses of the HART devices found.
        /// </summary>
        public iResponse<List<int>> GetHartDevices()
        {
            return UnknownCommand.Response<List<int>>();
        }

        /// <summary>
        /// Reads whether a HART device is connected.
        /// </summary>
        public iResponse<bool> IsHartDeviceConnected()
        {
            return UnknownCommand.Response<bool>();
        }

        /// <summary>
        /// Connects a HART device.
        /// </summary>
        public iResponse ConnectHartDevice(int address)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Sets the loop supply of the HART device.
        /// </summary>
        public iResponse SetHartSupplyMode(SupplyMode mode)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Starts or stops the HART device search.
        /// </summary>
        public iResponse SearchHart(SearchState state)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the identity of the HART device (';'-separated).
        /// </summary>
        public iResponse<string> GetHartDeviceInfo()
        {
            return UnknownCommand.Response<string>();
        }

        /// <summary>
        /// Reads the sensor information of the HART device (';'-separated).
        /// </summary>
        public iResponse<string> GetHartDeviceSensorInfo()
        {
            return UnknownCommand.Response<string>();
        }

        /// <summary>
        /// Reads the output information of the HART device (';'-separated).
        /// </summary>
        public iResponse<string> GetHartDeviceOutputInfo()
        {
            return UnknownCommand.Response<string>();
        }

        /// <summary>
        /// Reads a process value of the HART device.
        /// </summary>
        public iResponse<ValueAndUnit> GetHartDeviceProcessInfo(HartProcessItem item)
        {
            return UnknownCommand.Response<ValueAndUnit>();
        }

        /// <summary>
        /// Sets the process value the HART device shows.
        /// </summary>
        public iResponse SetHartDeviceProcess(HartProcessItem item)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Starts HART remote mode with the given loop supply.
        /// </summary>
        public bool StartRemoteMode(Selbera.Comm.HartProtocal.PowerSupplyMode supplyMode)
        {
            return false;
        }

        /// <summary>
        /// Ends HART remote mode.
        /// </summary>
        public bool CloseRemoteMode()
        {
            return false;
        }

        /// <summary>
        /// Polls for a HART device; none is found, as nothing is sent.
        /// </summary>
        public HartIdentifier Polling()
        {
            return null;
        }

        /// <summary>
        /// Reads the output settings of a HART device; none, as nothing is sent.
        /// </summary>
        public OutputInfo GetDeviceInfo(HartIdentifier identifier)
        {
            return null;
        }

        /// <summary>
        /// Reads a process value of a HART device; empty, as nothing is sent.
        /// </summary>
        public PhysicalQuantity GetHARTProcessValue(HartIdentifier identifier, Selbera.Comm.HartProtocal.HartProcessItem item)
        {
            return PhysicalQuantity.Empty;
        }
    }
}
