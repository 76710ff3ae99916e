using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Net;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Data.HPC;
using Selbera.Comm.HartProtocal;
using Selbera.Comm.Devices.HPCTask;
using HartProcessItem = Selbera.Comm.HartProtocal.HartProcessItem;
using Selbera.IO.USB;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// The HPC hand-held pressure calibrator: pressure modules, electrical measure and source,
    /// HART and the task instruments and results stored in it. It speaks the ConST protocol: the
    /// calibrator scan finds it by sending the ConST read "OVER" and looking for "HPC" in the name, and
    /// its address is the ConST broadcast 255. Apart from the version, the commands of the HPC are not
    /// in this code base, so the other calls are refused before anything is sent
    /// (<see cref="UnknownCommand"/>).
    /// </summary>
    public class HPCBase : ConSTBaseDevice
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HPCBase"/> class on a network connection.
        /// </summary>
        public HPCBase(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HPCBase"/> class on a network connection.
        /// </summary>
        public HPCBase(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HPCBase"/> class on a serial port.
        /// </summary>
        public HPCBase(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HPCBase"/> class on a USB device (the task import
        /// opens the HPC by its USB location).
        /// </summary>
        public HPCBase(ushort vid, ushort pid, string location)
            : base(vid, pid, location)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HPCBase"/> class.
        /// </summary>
        public HPCBase(CommSettings settings)
            : base(settings)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HPCBase"/> class on a client that is already made.
        /// </summary>
        public HPCBase(ICommClient commInstance)
            : base(commInstance)
        {
        }

        /// <summary>
        /// Gets the internal pressure module.
        /// </summary>
        public HPCModule FW_IPM { get; set; }

        /// <summary>
        /// Gets external pressure module A.
        /// </summary>
        public HPCModule FW_EPM_A { get; set; }

        /// <summary>
        /// Gets external pressure module B.
        /// </summary>
        public HPCModule FW_EPM_B { get; set; }

        /// <summary>
        /// Reads the version: the ConST read "OVER", whose reply is the name and version text of the
        /// calibrator (the scans look for "HPC" in it).
        /// </summary>
        public iResponse<string> GetVersion()
        {
            return OnExecute("OVER", 4, 3);
        }

        /// <summary>
        /// Gets or sets the USB vendor id <see cref="GetAllOnlineUSBDevices"/> looks for: the maker's id,

        /// which the PCB driver and the calibrator scan use (the HPC's own ids are not in the code base).

        /// </summary>

        public static int USBVendorId { get; set; } = 0x2E19;

        /// <summary>
        /// Gets or sets the USB product id <see cref="GetAllOnlineUSBDevices"/> looks for: the default of
        /// the calibrator scan's USB settings (the HPC's own id is not in the code base).

        /// </summary>

        public static int USBProductId { get; set; } = 0x02F8;

        /// <summary>
        /// Lists the USB devices with <see cref="USBVendorId"/> and <see cref="USBProductId"/> that are
        /// connected.
        /// </summary>
        public static List<DeviceProperties> GetAllOnlineUSBDevices()
        {
            List<DeviceProperties> devices = new List<DeviceProperties>();
            USBDevice.Find(USBVendorId, USBProductId, ref devices);
            return devices;
        }

        /// <summary>
        /// Reads one test result stored in the calibrator.
        /// </summary>
        public iResponse<DITestResultInfo> GetTaskAResult(Guid resultId)
        {
            return UnknownCommand.Response<DITestResultInfo>();
        }

        /// <summary>
        /// Reads whether a function of the calibrator is granted (one state per function).
        /// </summary>
        public iResponse<List<bool>> GetFunctionState(FunctionType function)
        {
            return UnknownCommand.Response<List<bool>>();
        }

        /// <summary>
        /// Reads the device type.
        /// </summary>
        public iResponse<string> GetDevType()
        {
            return UnknownCommand.Response<string>();
        }

        /// <summary>
        /// Reads the serial number.
        /// </summary>
        public iResponse<string> GetSerialNumber()
        {
            return UnknownCommand.Response<string>();
        }

        /// <summary>
        /// Reads the model.
        /// </summary>
        public iResponse<DeviceModel> GetDeviceModel()
        {
            return UnknownCommand.Response<DeviceModel>();
        }

        /// <summary>
        /// Resets the calibrator.
        /// </summary>
        public iResponse Reset()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Locks or unlocks the keyboard.
        /// </summary>
        public iResponse SetKeyboardState(OpenCloseState state)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Returns the calibrator to its main screen.
        /// </summary>
        public iResponse SetDeviceGoBackToMainForm()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the pressure modules.
        /// </summary>
        public iResponse<List<HPCModuleInfo>> GetAllModulesInfo()
        {
            return UnknownCommand.Response<List<HPCModuleInfo>>();
        }

        /// <summary>
        /// Checks that the internal pressure module is connected.
        /// </summary>
        public iResponse IsOnLine_IPM()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Checks that external pressure module A is connected.
        /// </summary>
        public iResponse IsOnLine_EPM_A()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Checks that external pressure module B is connected.
        /// </summary>
        public iResponse IsOnLine_EPM_B()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the pressure of the internal module.
        /// </summary>
        public iResponse<Pressure> GetPressure_IPM()
        {
            return UnknownCommand.Response<Pressure>();
        }

        /// <summary>
        /// Reads the range of the internal module.
        /// </summary>
        public iResponse<PressureRange> GetPressureRange_IPM()
        {
            return UnknownCommand.Response<PressureRange>();
        }

        /// <summary>
        /// Reads the range of external module A.
        /// </summary>
        public iResponse<PressureRange> GetPressureRange_EMP_A()
        {
            return UnknownCommand.Response<PressureRange>();
        }

        /// <summary>
        /// Reads the range of external module B.
        /// </summary>
        public iResponse<PressureRange> GetPressureRange_EMP_B()
        {
            return UnknownCommand.Response<PressureRange>();
        }

        /// <summary>
        /// Reads the pressure type of the internal module.
        /// </summary>
        public iResponse<PressureType> GetPressureType_IPM()
        {
            return UnknownCommand.Response<PressureType>();
        }

        /// <summary>
        /// Sets the pressure type of the internal module.
        /// </summary>
        public iResponse SetPressureType_IPM(PressureType type)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the pressure unit of the internal module.
        /// </summary>
        public iResponse<Unit> GetPressureUnit_IPM()
        {
            return UnknownCommand.Response<Unit>();
        }

        /// <summary>
        /// Sets the pressure unit of the internal module.
        /// </summary>
        public iResponse SetPressureUnit_IPM(Unit unit)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Zeroes the internal module.
        /// </summary>
        public iResponse SetPressureZero_IPM()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the pressures of all modules.
        /// </summary>
        public iResponse<List<Pressure>> GetMultiPressure()
        {
            return UnknownCommand.Response<List<Pressure>>();
        }

        /// <summary>
        /// Reads the pressure control mode.
        /// </summary>
        public iResponse<PressureControlMode> GetPressureControlMode()
        {
            return UnknownCommand.Response<PressureControlMode>();
        }

        /// <summary>
        /// Sets the pressure control mode.
        /// </summary>
        public iResponse SetPressureControlMode(PressureControlMode mode)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the pressure control range.
        /// </summary>
        public iResponse<PressureRange> GetPressureControlRange()
        {
            return UnknownCommand.Response<PressureRange>();
        }

        /// <summary>
        /// Reads the pressure controller data.
        /// </summary>
        public iResponse<PressureControllerData_AllData> GetPressureControllerData_AllData()
        {
            return UnknownCommand.Response<PressureControllerData_AllData>();
        }

        /// <summary>
        /// Reads the target pressure.
        /// </summary>
        public iResponse<Pressure> GetTargetPressure()
        {
            return UnknownCommand.Response<Pressure>();
        }

        /// <summary>
        /// Sets the target pressure.
        /// </summary>
        public iResponse SetTargetPressure(Pressure pressure)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the pressure rate.
        /// </summary>
        public iResponse<Pressure> GetPressureRate()
        {
            return UnknownCommand.Response<Pressure>();
        }

        /// <summary>
        /// Sets the pressure rate.
        /// </summary>
        public iResponse SetPressureRate(Pressure rate)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the range of the pressure rate.
        /// </summary>
        public iResponse<PressureRange> GetPressureRateRange()
        {
            return UnknownCommand.Response<PressureRange>();
        }

        /// <summary>
        /// Reads the vent pressure.
        /// </summary>
        public iResponse<Pressure> GetVentPressure()
        {
            return UnknownCommand.Response<Pressure>();
        }

        /// <summary>
        /// Switches quick pressure reading on or off.
        /// </summary>
        public iResponse SetQuickReadingPressureMode(bool enable)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads whether the pressure type of a switch test can be changed.
        /// </summary>
        public iResponse<bool> CheckSupportSwitchPressureType()
        {
            return UnknownCommand.Response<bool>();
        }

        /// <summary>
        /// Sets the pressure range of the automatic switch test.
        /// </summary>
        public iResponse SetSwitchAutoCalibrationPressureRange(PressureRange range)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Starts, narrows or stops the automatic switch test.
        /// </summary>
        public iResponse SetSwitchAutoCalibrationState(PressureSwitchAutoCalibrationState state, PressureSwitchAutoCalibrationMode mode)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Zeroes the switch test.
        /// </summary>
        public iResponse SwitchZero()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the range of the barometer.
        /// </summary>
        public iResponse<PressureRange> GetATMRange()
        {
            return UnknownCommand.Response<PressureRange>();
        }

        /// <summary>
        /// Reads the barometer.
        /// </summary>
        public iResponse<Pressure> GetAtmosSensor()
        {
            return UnknownCommand.Response<Pressure>();
        }

        /// <summary>
        /// Reads the serial number of the barometer.
        /// </summary>
        public iResponse<string> GetAtmosSensorSN()
        {
            return UnknownCommand.Response<string>();
        }

        /// <summary>
        /// Reads the raw barometer value, in kPa.
        /// </summary>
        public iResponse<double> GetBMP280_OriginalAtmosphere()
        {
            return UnknownCommand.Response<double>();
        }

        /// <summary>
        /// Reads the user calibration of the barometer.
        /// </summary>
        public iResponse<AtmosUserCalData> GetAtmosUsaerPCalData()
        {
            return UnknownCommand.Response<AtmosUserCalData>();
        }

        /// <summary>
        /// Writes a two point user calibration of the barometer.
        /// </summary>
        public iResponse PCalAtmos_UserCal(double standard1, double actual1, double standard2, double actual2, int year, int month, int day)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Cancels the user calibration of the barometer.
        /// </summary>
        public iResponse PCalAtmos_UserCancelCal()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Sets the electrical measure function.
        /// </summary>
        public iResponse SetMeasureItem(MeasureItem item)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the electrical measurement.
        /// </summary>
        public iResponse<ValueAndUnit> GetMeasureValue()
        {
            return UnknownCommand.Response<ValueAndUnit>();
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
        /// Sets the electrical source function.
        /// </summary>
        public iResponse SetSourceItem(SourceItem item)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the current put out.
        /// </summary>
        public iResponse<Current> GetSourceCurrent()
        {
            return UnknownCommand.Response<Current>();
        }

        /// <summary>
        /// Sets the current put out.
        /// </summary>
        public iResponse SetCurrent(Current current)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Switches the 24 V loop supply.
        /// </summary>
        public iResponse Set24VState(Power24VState state)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Sets the HART loop supply.
        /// </summary>
        public iResponse SetHartSupplyMode(Selbera.Comm.Data.Common.PowerSupplyMode mode)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Starts HART remote mode.
        /// </summary>
        public bool StartRemoteMode(Selbera.Comm.HartProtocal.PowerSupplyMode supplyMode)
        {
            return false;
        }

        /// <summary>
        /// Polls for a HART device.
        /// </summary>
        public HartIdentifier Polling()
        {
            return null;
        }

        /// <summary>
        /// Reads the output settings of a HART device.
        /// </summary>
        public OutputInfo GetDeviceInfo(HartIdentifier identifier)
        {
            return null;
        }

        /// <summary>
        /// Reads a process value of a HART device.
        /// </summary>
        public PhysicalQuantity GetHARTProcessValue(HartIdentifier identifier, HartProcessItem item)
        {
            return null;
        }

        /// <summary>
        /// Starts or stops the HART device search.
        /// </summary>
        public iResponse SearchHart(SearchState state)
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
        /// Connects a HART device.
        /// </summary>
        public iResponse ConnectHartDevice(int address)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the connected HART device.
        /// </summary>
        public iResponse GetHartDeviceInfo()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads all information of the connected HART device.
        /// </summary>
        public iResponse<string> GetHartDeviceAllInfo()
        {
            return UnknownCommand.Response<string>();
        }

        /// <summary>
        /// Reads a process value of the connected HART device.
        /// </summary>
        public iResponse<ValueAndUnit> GetHartDeviceProcessInfo(HartProcessItem item)
        {
            return UnknownCommand.Response<ValueAndUnit>();
        }

        /// <summary>
        /// Adds a task instrument.
        /// </summary>
        public iResponse AddTaskInstrument(DIInstrument instrument)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads a task instrument.
        /// </summary>
        public iResponse<DIInstrument> GetTaskInstrument(Guid instrumentId)
        {
            return UnknownCommand.Response<DIInstrument>();
        }

        /// <summary>
        /// Reads the number of instruments that meet the conditions.
        /// </summary>
        public iResponse<int> GetQueryTaskCount(DIQueryInstumentConditions conditions)
        {
            return UnknownCommand.Response<int>();
        }

        /// <summary>
        /// Reads the instruments that meet the conditions.
        /// </summary>
        public iResponse<List<DIInstrumentBriefInfo>> GetQueryTaskBriefInfo(DIQueryInstumentConditions conditions, int start, int count)
        {
            return UnknownCommand.Response<List<DIInstrumentBriefInfo>>();
        }

        /// <summary>
        /// Deletes task instruments.
        /// </summary>
        public iResponse DeleteTaskInstruments(List<Guid> instrumentIds)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Deletes every task instrument.
        /// </summary>
        public iResponse DeleteAllInstruments()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Adds a test result.
        /// </summary>
        public iResponse AddTaskResult(DITestResultInfo result)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the number of results of an instrument.
        /// </summary>
        public iResponse<int> GetTaskInstrumentResultCount(Guid instrumentId)
        {
            return UnknownCommand.Response<int>();
        }

        /// <summary>
        /// Reads the result headers of an instrument.
        /// </summary>
        public iResponse<List<DITestResultInfoHeader>> GetTaskInstrumentResultHeader(Guid instrumentId, uint start, ushort count)
        {
            return UnknownCommand.Response<List<DITestResultInfoHeader>>();
        }

        /// <summary>
        /// Deletes test results.
        /// </summary>
        public iResponse DeleteTaskResults(List<Guid> resultIds)
        {
            return UnknownCommand.Response();
        }
    }
}
