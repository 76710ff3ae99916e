using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Net;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.APC2;
using Selbera.Comm.Devices.APC2.Data;
using Selbera.Comm.Devices.DPC2;
using Selbera.Comm.HartProtocal;
using HartProcessItem = Selbera.Comm.HartProtocal.HartProcessItem;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// The calls of the APC2 that the task import and the P21/P23 drivers make and that the rest of
    /// the APC2 driver does not hold. Their commands are not in the code base, so each is refused
    /// before anything is sent (<see cref="UnknownCommand"/>).
    /// </summary>
    public partial class APC2Base
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="APC2Base"/> class on a network connection.
        /// </summary>
        public APC2Base(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="APC2Base"/> class on a network connection.
        /// </summary>
        public APC2Base(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="APC2Base"/> class on a serial port.
        /// </summary>
        public APC2Base(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="APC2Base"/> class on a serial port, with the serial
        /// settings of the maker's DPC calibrators (the APC2's own are not in the code base).
        /// </summary>
        public APC2Base(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.Two, Parity.None))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="APC2Base"/> class on a USB device.
        /// </summary>
        public APC2Base(ushort vid, ushort pid, string location)
            : base(vid, pid, location)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="APC2Base"/> class.
        /// </summary>
        public APC2Base(CommSettings settings)
            : base(settings)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="APC2Base"/> class on a client that is already made.
        /// </summary>
        public APC2Base(ICommClient commInstance)
            : base(commInstance)
        {
        }

        /// <summary>
        /// Reads the version.
        /// </summary>
        public iResponse<string> GetVersion()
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
        /// Restarts the calibrator.
        /// </summary>
        public iResponse SetRestart()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Locks or unlocks the screen.
        /// </summary>
        public iResponse SetLockScreenState(bool locked)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the limits of the pressure modules.
        /// </summary>
        public iResponse<PressureModelLimitSetting> GetPressureModelLimitSetting()
        {
            return UnknownCommand.Response<PressureModelLimitSetting>();
        }

        /// <summary>
        /// Reads the pressure module that controls.
        /// </summary>
        public iResponse<string> GetControlPressureModel()
        {
            return UnknownCommand.Response<string>();
        }

        /// <summary>
        /// Selects the pressure module that controls.
        /// </summary>
        public iResponse SetControlPressureModel_Q(PressureModel module)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the information of a pressure module.
        /// </summary>
        public iResponse<string> GetControlPressureModelInfo(PressureModel module)
        {
            return UnknownCommand.Response<string>();
        }

        /// <summary>
        /// Reads which pressure modules are connected.
        /// </summary>
        public iResponse<List<OpenCloseState>> GetPressureModelOnlineState()
        {
            return UnknownCommand.Response<List<OpenCloseState>>();
        }

        /// <summary>
        /// Reads whether a pressure module is connected.
        /// </summary>
        public iResponse<OnOFFLineState> GetPressureModelOnlineState(OnLinePressureModelType module)
        {
            return UnknownCommand.Response<OnOFFLineState>();
        }

        /// <summary>
        /// Reads the pressure of a module.
        /// </summary>
        public iResponse<RoundedPressure> GetPressure(PressureModel module)
        {
            return UnknownCommand.Response<RoundedPressure>();
        }

        /// <summary>
        /// Reads the pressure type of a module.
        /// </summary>
        public iResponse<PressureType> GetPressureModelPressureType(PressureModel module)
        {
            return UnknownCommand.Response<PressureType>();
        }

        /// <summary>
        /// Sets the pressure type of a module.
        /// </summary>
        public iResponse SetPressureModelPressureType(PressureModel module, PressureType type)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the unit of a module.
        /// </summary>
        public iResponse<Unit> GetPressureModelUnit(PressureModel module)
        {
            return UnknownCommand.Response<Unit>();
        }

        /// <summary>
        /// Sets the unit of a module.
        /// </summary>
        public iResponse SetPressureModelUnit(PressureModel module, Unit unit)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Zeroes a module.
        /// </summary>
        public iResponse ClearPressureModel(PressureModel module)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the control mode.
        /// </summary>
        public iResponse<ControlMode> GetCurrentControlMode()
        {
            return UnknownCommand.Response<ControlMode>();
        }

        /// <summary>
        /// Sets the control mode.
        /// </summary>
        public iResponse SetCurrentControlMode(ControlMode mode)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the pressure control mode.
        /// </summary>
        public iResponse<DevicePressureControlMode> GetPressureControlMode()
        {
            return UnknownCommand.Response<DevicePressureControlMode>();
        }

        /// <summary>
        /// Sets the pressure control mode.
        /// </summary>
        public iResponse SetPressureControlMode(DevicePressureControlMode mode)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the pressure rate.
        /// </summary>
        public iResponse<Pressure> GetPressureControlRate()
        {
            return UnknownCommand.Response<Pressure>();
        }

        /// <summary>
        /// Sets the pressure rate.
        /// </summary>
        public iResponse SetPressureControlRate(double rate)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the range of the pressure rate.
        /// </summary>
        public iResponse<PressureRange> GetPressureControlRateRange()
        {
            return UnknownCommand.Response<PressureRange>();
        }

        /// <summary>
        /// Reads whether the fastest pressure rate is on.
        /// </summary>
        public iResponse<bool> GetOpenMaxControlPressureSpeed()
        {
            return UnknownCommand.Response<bool>();
        }

        /// <summary>
        /// Switches the fastest pressure rate on or off.
        /// </summary>
        public iResponse SetOpenMaxControlPressureSpeed(bool enable)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the target pressure.
        /// </summary>
        public iResponse<RoundedPressure> GetTargetPressure()
        {
            return UnknownCommand.Response<RoundedPressure>();
        }

        /// <summary>
        /// Sets the target pressure.
        /// </summary>
        public iResponse SetTargetPressureValue(Pressure pressure)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the vent pressure.
        /// </summary>
        public iResponse<Pressure> GetVentPressure()
        {
            return UnknownCommand.Response<Pressure>();
        }

        /// <summary>
        /// Reads the pressure controller data.
        /// </summary>
        public virtual iResponse<PressureControllerData_AllData> GetPressureControllerData_AllData()
        {
            return UnknownCommand.Response<PressureControllerData_AllData>();
        }

        /// <summary>
        /// Reads the pressure controller data.
        /// </summary>
        public iResponse<PressureControllerData_AllData> GetPressureControllerData_AllData_New()
        {
            return UnknownCommand.Response<PressureControllerData_AllData>();
        }

        /// <summary>
        /// Reads the range of a pressure module.
        /// </summary>
        public iResponse<PressureModuleInfo> GetControlPressureModelRange(PressureModel module)
        {
            return UnknownCommand.Response<PressureModuleInfo>();
        }

        /// <summary>
        /// Reads the range the set point is limited to.
        /// </summary>
        public iResponse<PressureRange> GetSetPointLimitPressureRange()
        {
            return UnknownCommand.Response<PressureRange>();
        }

        /// <summary>
        /// Reads whether the set point limit is on.
        /// </summary>
        public iResponse<OpenCloseState> GetSetPointLimitState()
        {
            return UnknownCommand.Response<OpenCloseState>();
        }

        /// <summary>
        /// Reads the range of the barometer.
        /// </summary>
        public iResponse<PressureRange> GetATMRange()
        {
            return UnknownCommand.Response<PressureRange>();
        }

        /// <summary>
        /// Reads the serial number of the barometer.
        /// </summary>
        public iResponse<string> GetAtmosSensorSN()
        {
            return UnknownCommand.Response<string>();
        }

        /// <summary>
        /// Starts or stops the pressure switch test between two pressures.
        /// </summary>
        public iResponse SetSwitchMeasure(SwitchMode mode, double from, double to)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the switch contact.
        /// </summary>
        public iResponse<SwitchValue> GetSwitchValue()
        {
            return UnknownCommand.Response<SwitchValue>();
        }

        /// <summary>
        /// Reads the electrical measure function.
        /// </summary>
        public iResponse<ElectricMeasureFunction> GetElectricMeasureFunction()
        {
            return UnknownCommand.Response<ElectricMeasureFunction>();
        }

        /// <summary>
        /// Sets the electrical measure function.
        /// </summary>
        public iResponse SetElectricMeasureFunction(ElectricMeasureFunction function, int range = 0)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the electrical measurement.
        /// </summary>
        public iResponse<ElectricMeasureValue> GetCurrentElectricMeasure()
        {
            return UnknownCommand.Response<ElectricMeasureValue>();
        }

        /// <summary>
        /// Reads whether the loop supply is on.
        /// </summary>
        public iResponse<bool> GetCurrentGearLoopPowerState()
        {
            return UnknownCommand.Response<bool>();
        }

        /// <summary>
        /// Reads the electrical source function.
        /// </summary>
        public iResponse<ElectricSourceFunction> GetElectricSourceFunction()
        {
            return UnknownCommand.Response<ElectricSourceFunction>();
        }

        /// <summary>
        /// Sets the electrical source function.
        /// </summary>
        public iResponse SetElectricSourceFunction(ElectricSourceFunction function, int range = 0)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the electrical value put out.
        /// </summary>
        public iResponse<ValueAndUnit> GetElectricSourceTarget()
        {
            return UnknownCommand.Response<ValueAndUnit>();
        }

        /// <summary>
        /// Sets the electrical value put out.
        /// </summary>
        public iResponse SetElectricSourceTarget(double value)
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
        /// Reads whether a HART device is connected.
        /// </summary>
        public iResponse<bool> IsHartDeviceConnected()
        {
            return UnknownCommand.Response<bool>();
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
        /// Selects the process value of the connected HART device.
        /// </summary>
        public iResponse SetHartDeviceProcess(HartProcessItem item)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Sets the loop supply of the HART resistor.
        /// </summary>
        public iResponse SetHartSupplyMode(ResistancePowerSupplyMode mode)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Searches the Profibus PA bus.
        /// </summary>
        public iResponse SearchPA()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the Profibus PA devices found.
        /// </summary>
        public iResponse<List<PAMassage>> GetPAMassage()
        {
            return UnknownCommand.Response<List<PAMassage>>();
        }

        /// <summary>
        /// Connects a Profibus PA device.
        /// </summary>
        public iResponse ConnectPA(string address)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads all information of the connected Profibus PA device.
        /// </summary>
        public iResponse<string> GetPADeviceAllInfo()
        {
            return UnknownCommand.Response<string>();
        }

        /// <summary>
        /// Reads the serial number of the connected Profibus PA device.
        /// </summary>
        public iResponse<string> GetPADeviceSerialNumber()
        {
            return UnknownCommand.Response<string>();
        }

        /// <summary>
        /// Reads a process value of the connected Profibus PA device.
        /// </summary>
        public iResponse<ValueAndUnit> GetProcess(PAProcessItem item)
        {
            return UnknownCommand.Response<ValueAndUnit>();
        }

        /// <summary>
        /// Reads the number of task folders.
        /// </summary>
        public iResponse<int> GetFoldersCount()
        {
            return UnknownCommand.Response<int>();
        }

        /// <summary>
        /// Reads task folders under a parent folder.
        /// </summary>
        public iResponse<List<DITGroup>> GetFolderList(int start, int count, string parentId)
        {
            return UnknownCommand.Response<List<DITGroup>>();
        }

        /// <summary>
        /// Checks that a task folder exists.
        /// </summary>
        public iResponse<int> ExistFolder(string id)
        {
            return UnknownCommand.Response<int>();
        }

        /// <summary>
        /// Adds a task folder.
        /// </summary>
        public iResponse<int> AddFolder(string name, string parentId)
        {
            return UnknownCommand.Response<int>();
        }

        /// <summary>
        /// Renames a task folder.
        /// </summary>
        public iResponse<int> UpDateFolder(string id, string name)
        {
            return UnknownCommand.Response<int>();
        }

        /// <summary>
        /// Deletes a task folder.
        /// </summary>
        public iResponse<int> DeleteFolder(string id)
        {
            return UnknownCommand.Response<int>();
        }

        /// <summary>
        /// Adds a task for an instrument.
        /// </summary>
        public iResponse SetTaskAddTask(DIInstrument instrument)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Deletes a task.
        /// </summary>
        public iResponse<int> ClearTask(string taskId)
        {
            return UnknownCommand.Response<int>();
        }

        /// <summary>
        /// Reads the task headers of a folder.
        /// </summary>
        public iResponse<List<DITTaskHeader>> GetTaskHeaderOfFolder(string folderId, int start, int count)
        {
            return UnknownCommand.Response<List<DITTaskHeader>>();
        }

        /// <summary>
        /// Reads the serial number.
        /// </summary>
        public iResponse<string> GetSerialNumber()
        {
            return UnknownCommand.Response<string>();
        }

        /// <summary>
        /// Reads the number of tasks that meet the conditions.
        /// </summary>
        public iResponse<int> GetQueryTaskCount(Dictionary<int, string> conditions)
        {
            return UnknownCommand.Response<int>();
        }

        /// <summary>
        /// Reads the headers of the tasks that meet the conditions.
        /// </summary>
        public iResponse<List<DITTaskHeader>> GetQueryTaskHeader(Dictionary<int, string> conditions, int start, int count)
        {
            return UnknownCommand.Response<List<DITTaskHeader>>();
        }

        /// <summary>
        /// Reads the instrument of a task.
        /// </summary>
        public iResponse<DIInstrument> GetTaskInstrument(string taskId)
        {
            return UnknownCommand.Response<DIInstrument>();
        }

        /// <summary>
        /// Reads the number of results that meet the conditions.
        /// </summary>
        public iResponse<int> GetQueryResultCount(Dictionary<int, string> conditions)
        {
            return UnknownCommand.Response<int>();
        }

        /// <summary>
        /// Reads the headers of the results that meet the conditions.
        /// </summary>
        public iResponse<List<DITRsultInfoHeader>> GetQueryResultHeader(Dictionary<int, string> conditions, int start, int count)
        {
            return UnknownCommand.Response<List<DITRsultInfoHeader>>();
        }

        /// <summary>
        /// Reads a result.
        /// </summary>
        public iResponse<DITResultInfo> GetTaskResult(string resultId)
        {
            return UnknownCommand.Response<DITResultInfo>();
        }

        /// <summary>
        /// Deletes results (one ID, or several IDs joined by commas).
        /// </summary>
        public iResponse<int> ClearResult(string resultId)
        {
            return UnknownCommand.Response<int>();
        }

        /// <summary>
        /// Checks that the calibrator answers: it does when its version can be read.
        /// </summary>
        public override bool Test()
        {
            return GetVersion().IsCorrect;
        }

        /// <summary>
        /// Sends the command and returns the reply text.
        /// </summary>
        private iResponse<string> InnerGetString(params string[] cmd)
        {
            return OnExecute(cmd);
        }

        /// <summary>
        /// The pressure type of its letter in a reply (G, A, D, S, V, any case); unknown for any
        /// other text.
        /// </summary>
        private static PressureType ParsePressureType(string text)
        {
            switch ((text ?? string.Empty).ToUpper())
            {
                case "G":
                    return PressureType.Gauge;
                case "A":
                    return PressureType.Absolute;
                case "D":
                    return PressureType.Differential;
                case "S":
                    return PressureType.Sealed;
                case "V":
                    return PressureType.Vacuum;
                default:
                    return PressureType.UnKnown;
            }
        }

        /// <summary>
        /// Whether a version prefix is of an APC2 (the scan screens tell it by "APC2" in the text).
        /// </summary>
        public virtual bool isAPC2(string versionPrefix)
        {
            return versionPrefix != null && versionPrefix.ToUpper().Contains("APC2");
        }
    }
}
