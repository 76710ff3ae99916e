using System;
using System.Collections.Generic;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.HartProtocal;
using HartProcessItem = Selbera.Comm.HartProtocal.HartProcessItem;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// The DPC2 documenting process calibrator: measure and source functions, HART, Profibus PA and
    /// Foundation Fieldbus, the barometer and the tasks stored in the calibrator. The command set of
    /// the DPC2 is not in this code base, so every call is refused before anything is sent
    /// (<see cref="UnknownCommand"/>).
    /// </summary>
    public class DPC2Base : SCPIBaseDevice
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DPC2Base"/> class.
        /// </summary>
        public DPC2Base(CommSettings settings)
            : base(settings)
        {
        }

        /// <summary>
        /// Switches the measure function to current.
        /// </summary>
        public iResponse ChangeToMeasure_mA()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Switches the measure function to millivolts.
        /// </summary>
        public iResponse ChangeToMeasure_mV()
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
        /// Switches the measure function to frequency.
        /// </summary>
        public iResponse ChangeToMeasure_Hz()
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
        /// Switches the measure function to resistance.
        /// </summary>
        public iResponse ChangeToMeasure_OHM(OhmWires wires)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Switches the measure function to resistance in kilo-ohms.
        /// </summary>
        public iResponse ChangeToMeasure_KOHM(OhmWires wires)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Switches the measure function to a thermocouple.
        /// </summary>
        public iResponse ChangeToMeasure_TC(TCConfig config)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Switches the measure function to HART.
        /// </summary>
        public iResponse ChangeToMeasure_HART()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Switches the measure function to Profibus PA.
        /// </summary>
        public iResponse ChangeToMeasure_PA()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Switches the measure function to Foundation Fieldbus.
        /// </summary>
        public iResponse ChangeToMeasure_FF()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Switches the source function to current.
        /// </summary>
        public iResponse ChangeToSource_mA()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Switches the source function to millivolts.
        /// </summary>
        public iResponse ChangeToSource_mV()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Switches the source function to volts.
        /// </summary>
        public iResponse ChangeToSource_V()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Switches the source function to frequency.
        /// </summary>
        public iResponse ChangeToSource_Hz()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Switches the source function to resistance.
        /// </summary>
        public iResponse ChangeToSource_OHM()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Switches the source function to resistance in kilo-ohms.
        /// </summary>
        public iResponse ChangeToSource_KOHM()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Switches the source function to pulses.
        /// </summary>
        public iResponse ChangeToSource_Pulse(PluseConfig config)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the measure function.
        /// </summary>
        public iResponse<MeasureChannelType> GetCalibratorMeasureFunction()
        {
            return UnknownCommand.Response<MeasureChannelType>();
        }

        /// <summary>
        /// Sets the measure function.
        /// </summary>
        public iResponse SetCalibratorMeasureFunction(MeasureChannelType function)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the electrical measure function.
        /// </summary>
        public iResponse<MeasureChannelType> GetCalibratorEMMeasureFunction()
        {
            return UnknownCommand.Response<MeasureChannelType>();
        }

        /// <summary>
        /// Sets the electrical measure function.
        /// </summary>
        public iResponse SetCalibratorEMMeasureFunction(MeasureChannelType function)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the switch contact of the electrical measure function.
        /// </summary>
        public iResponse<OpenCloseState> GetCalibratorEMMeasureSwitchState()
        {
            return UnknownCommand.Response<OpenCloseState>();
        }

        /// <summary>
        /// Reads the value of the electrical measure function.
        /// </summary>
        public iResponse<MeasureStruct> GetCalibratorEMMeasureValue()
        {
            return UnknownCommand.Response<MeasureStruct>();
        }

        /// <summary>
        /// Reads the measure function and the measured value.
        /// </summary>
        public iResponse<CalibratorMeasureValue> GetCalibratorMeasureValue()
        {
            return UnknownCommand.Response<CalibratorMeasureValue>();
        }

        /// <summary>
        /// Reads the switch contact.
        /// </summary>
        public iResponse<OpenCloseState> GetMeasureValue_Switch()
        {
            return UnknownCommand.Response<OpenCloseState>();
        }

        /// <summary>
        /// Reads the thermocouple measurement.
        /// </summary>
        public iResponse<TCValue> GetTCMeasureValue()
        {
            return UnknownCommand.Response<TCValue>();
        }

        /// <summary>
        /// Reads the resistance thermometer measurement.
        /// </summary>
        public iResponse<RTDValue> GetRTDMeasureValue()
        {
            return UnknownCommand.Response<RTDValue>();
        }

        /// <summary>
        /// Reads the source function.
        /// </summary>
        public iResponse<SourceChannelType> GetCalibratorOutputFuction()
        {
            return UnknownCommand.Response<SourceChannelType>();
        }

        /// <summary>
        /// Sets the source function.
        /// </summary>
        public iResponse SetCalibratorOutputFunction(SourceChannelType function)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the source function and the value put out.
        /// </summary>
        public iResponse<CalibratorOutputValue> GetCalibratorOutputValue()
        {
            return UnknownCommand.Response<CalibratorOutputValue>();
        }

        /// <summary>
        /// Sets the value put out.
        /// </summary>
        public iResponse SetCalibratorOutputValue(double value)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Sets the pulse output.
        /// </summary>
        public iResponse SetCalibratorOutputPulseConfig(PluseConfig config)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Sets the thermocouple source.
        /// </summary>
        public iResponse SetCalibratorTCOutputFunction(TCConfig config)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the thermocouple source settings and value.
        /// </summary>
        public iResponse<TCOutputInfo> GetCalibratorTCOutputInfo()
        {
            return UnknownCommand.Response<TCOutputInfo>();
        }

        /// <summary>
        /// Sets the resistance thermometer source.
        /// </summary>
        public iResponse SetCalibratorRTDOutputFunction(RTDConfig config)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the resistance thermometer source settings and value.
        /// </summary>
        public iResponse<RTDOutputInfo> GetCalibratorRTDOutputInfo()
        {
            return UnknownCommand.Response<RTDOutputInfo>();
        }

        /// <summary>
        /// Zeroes the pressure of the source function.
        /// </summary>
        public iResponse SetCalibratorOutputPressureZero()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the pressure of a pressure module.
        /// </summary>
        public iResponse<Pressure> GetCalibratorPressureChannelValue(PressureModelType module)
        {
            return UnknownCommand.Response<Pressure>();
        }

        /// <summary>
        /// Sets the unit of a pressure module.
        /// </summary>
        public iResponse SetCalibrationPressureChannelUnit(PressureModelType module, Unit unit)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Sets the unit of the measured pressure.
        /// </summary>
        public iResponse SetCalibrationMeasurePressureUnit(Unit unit)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Zeroes the measured pressure.
        /// </summary>
        public iResponse SetCalibrationMeasureZero()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Clears the zero of the measured pressure.
        /// </summary>
        public iResponse SetCalibrationMeasureCZERo()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the range of the external pressure module.
        /// </summary>
        public iResponse<PressureRange> GetPressureRange_EPM()
        {
            return UnknownCommand.Response<PressureRange>();
        }

        /// <summary>
        /// Reads whether external pressure module A is connected.
        /// </summary>
        public iResponse<OnOFFLineState> GetPM_ExtAOnlineState()
        {
            return UnknownCommand.Response<OnOFFLineState>();
        }

        /// <summary>
        /// Reads whether external pressure module B is connected.
        /// </summary>
        public iResponse<OnOFFLineState> GetPM_ExtBOnlineState()
        {
            return UnknownCommand.Response<OnOFFLineState>();
        }

        /// <summary>
        /// Reads whether the barometer is connected.
        /// </summary>
        public iResponse<OnOFFLineState> GetBMPOnlineState()
        {
            return UnknownCommand.Response<OnOFFLineState>();
        }

        /// <summary>
        /// Reads the raw values of the barometer.
        /// </summary>
        public iResponse<List<double>> GetBMPOrgValue()
        {
            return UnknownCommand.Response<List<double>>();
        }

        /// <summary>
        /// Reads the barometer.
        /// </summary>
        public iResponse<Pressure> GetDiagnosticBarosensor()
        {
            return UnknownCommand.Response<Pressure>();
        }

        /// <summary>
        /// Reads the range of the barometer.
        /// </summary>
        public iResponse<PressureRange> GetDiagnosticBarosensorRange()
        {
            return UnknownCommand.Response<PressureRange>();
        }

        /// <summary>
        /// Reads the serial number of the barometer.
        /// </summary>
        public iResponse<string> GetDiagnosticBarosensorSN()
        {
            return UnknownCommand.Response<string>();
        }

        /// <summary>
        /// Reads the model of the calibrator.
        /// </summary>
        public iResponse<string> GetDiagnosticModel()
        {
            return UnknownCommand.Response<string>();
        }

        /// <summary>
        /// Reads the user calibration of the barometer.
        /// </summary>
        public iResponse<UserCalibrationData> GetATMUserCalibrationData(ATMCalType type)
        {
            return UnknownCommand.Response<UserCalibrationData>();
        }

        /// <summary>
        /// Writes the user calibration of the barometer.
        /// </summary>
        public iResponse SetATMUserCalibrationData(UserCalibrationData data)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Restores the factory calibration of the barometer.
        /// </summary>
        public iResponse RestoreATMUserCalibrationData()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Switches the calibrator into or out of remote mode.
        /// </summary>
        public iResponse SetCalibratorMode(bool enable)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Locks or unlocks the keyboard.
        /// </summary>
        public iResponse SetLockState(OpenCloseState state)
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
        /// Switches the 24 V loop supply.
        /// </summary>
        public iResponse Set24VState(Power24VState state)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Resets the calibrator.
        /// </summary>
        public iResponse Reset()
        {
            return UnknownCommand.Response();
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
        /// Reads the HART connection state.
        /// </summary>
        public iResponse<bool> GetHartConnectStatus()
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
        /// Reads how the calibrator talks to a fieldbus device.
        /// </summary>
        public iResponse<FieldBusConnectType> GetFieldBusConnectType()
        {
            return UnknownCommand.Response<FieldBusConnectType>();
        }

        /// <summary>
        /// Sets how the calibrator talks to a fieldbus device.
        /// </summary>
        public iResponse SetFieldBusConnectType(FieldBusConnectType type)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Searches the Profibus PA bus.
        /// </summary>
        public iResponse<bool> SearchPA()
        {
            return UnknownCommand.Response<bool>();
        }

        /// <summary>
        /// Reads the Profibus PA devices found.
        /// </summary>
        public iResponse<List<PADeviceInfo>> GetPADeviceList()
        {
            return UnknownCommand.Response<List<PADeviceInfo>>();
        }

        /// <summary>
        /// Connects a Profibus PA device.
        /// </summary>
        public iResponse<bool> ConnectPADevice(string address)
        {
            return UnknownCommand.Response<bool>();
        }

        /// <summary>
        /// Disconnects a Profibus PA device.
        /// </summary>
        public iResponse<bool> DisconnectPADevice(string address)
        {
            return UnknownCommand.Response<bool>();
        }

        /// <summary>
        /// Reads whether a Profibus PA device is connected.
        /// </summary>
        public iResponse<bool> IsPADeviceConnected(string address)
        {
            return UnknownCommand.Response<bool>();
        }

        /// <summary>
        /// Reads all information of a Profibus PA device.
        /// </summary>
        public iResponse<string> GetPADeviceAllInfo(string address)
        {
            return UnknownCommand.Response<string>();
        }

        /// <summary>
        /// Reads a process value of a Profibus PA device.
        /// </summary>
        public iResponse<ValueAndUnit> GetPADeviceProcessInfo(PAProcessItem item, string address)
        {
            return UnknownCommand.Response<ValueAndUnit>();
        }

        /// <summary>
        /// Selects the process value of a Profibus PA device.
        /// </summary>
        public iResponse<bool> SetPADeviceProcess(PAProcessItem item, string address)
        {
            return UnknownCommand.Response<bool>();
        }

        /// <summary>
        /// Searches the Foundation Fieldbus.
        /// </summary>
        public iResponse<bool> SearchFF()
        {
            return UnknownCommand.Response<bool>();
        }

        /// <summary>
        /// Reads the Foundation Fieldbus devices found.
        /// </summary>
        public iResponse<List<FFDeviceInfo>> GetFFDeviceList()
        {
            return UnknownCommand.Response<List<FFDeviceInfo>>();
        }

        /// <summary>
        /// Connects a Foundation Fieldbus device.
        /// </summary>
        public iResponse<bool> ConnectFFDevice(string address)
        {
            return UnknownCommand.Response<bool>();
        }

        /// <summary>
        /// Disconnects a Foundation Fieldbus device.
        /// </summary>
        public iResponse<bool> DisconnectFFDevice(string address)
        {
            return UnknownCommand.Response<bool>();
        }

        /// <summary>
        /// Reads whether a Foundation Fieldbus device is connected.
        /// </summary>
        public iResponse<bool> IsFFDeviceConnected(string address)
        {
            return UnknownCommand.Response<bool>();
        }

        /// <summary>
        /// Reads all information of a Foundation Fieldbus device.
        /// </summary>
        public iResponse<string> GetFFDeviceAllInfo(string address)
        {
            return UnknownCommand.Response<string>();
        }

        /// <summary>
        /// Reads a process value of a Foundation Fieldbus device.
        /// </summary>
        public iResponse<ValueAndUnit> GetFFDeviceProcessInfo(FFProcessItem item, string address)
        {
            return UnknownCommand.Response<ValueAndUnit>();
        }

        /// <summary>
        /// Selects the process value of a Foundation Fieldbus device.
        /// </summary>
        public iResponse<bool> SetFFDeviceProcess(FFProcessItem item, string address)
        {
            return UnknownCommand.Response<bool>();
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
        public iResponse ExistFolder(string id)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Adds a task folder.
        /// </summary>
        public iResponse AddFolder(string name, string parentId)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Renames a task folder.
        /// </summary>
        public iResponse UpDateFolder(string id, string name)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Deletes a task folder.
        /// </summary>
        public iResponse DeleteFolder(string id)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the number of tasks.
        /// </summary>
        public iResponse<int> GetAllTaskCount()
        {
            return UnknownCommand.Response<int>();
        }

        /// <summary>
        /// Reads task headers.
        /// </summary>
        public iResponse<List<DITTaskHeader>> GetTaskHeader(int start, int count)
        {
            return UnknownCommand.Response<List<DITTaskHeader>>();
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
        /// Adds a task for an instrument.
        /// </summary>
        public iResponse AddTaskInstrument(DIInstrument instrument)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Deletes a task.
        /// </summary>
        public iResponse DeleteTask(string taskId)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Deletes every task.
        /// </summary>
        public iResponse DeleteTaskAll()
        {
            return UnknownCommand.Response();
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
        /// Deletes a result.
        /// </summary>
        public iResponse DeleteResult(string resultId)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Deletes every result.
        /// </summary>
        public iResponse DeleteResultAll()
        {
            return UnknownCommand.Response();
        }
    }
}
