using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Net;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.ATC.Data;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIResults;
using Selbera.Comm.Devices.ATC.Task.Serialization.DITasks;
using Selbera.Comm.Devices.ATC.Task.Serialization.SearchCandition;
using Selbera.Comm.Devices.ATC.Task.Types;
using Selbera.Comm.Devices.PCB.Data;
using ExternalSensorState = Selbera.Comm.Devices.TCB_P.ExternalSensorState;
using Selbera.Domain;
using Selbera.Domain.Thermology;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// The base of the measuring and controller board drivers (<see cref="Selbera.Comm.Devices.PCB.PCB"/>):
    /// temperature control, the measuring channels, the sensors and the tasks stored in the calibrator.
    /// The controller calls are virtual: the board drivers give them their commands. The commands of
    /// the other calls are not in the code base except the channel commands the board driver shows;
    /// they are refused before anything is sent (<see cref="UnknownCommand"/>).
    /// </summary>
    public class PCBBase : SCPI_ECHO_BaseDevice
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PCBBase"/> class on a network connection.
        /// </summary>
        public PCBBase(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PCBBase"/> class on a network connection.
        /// </summary>
        public PCBBase(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PCBBase"/> class on a serial port.
        /// </summary>
        public PCBBase(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PCBBase"/> class on a serial port, with the serial
        /// settings of the maker's DPC calibrators (the board's own are not in the code base).
        /// </summary>
        public PCBBase(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.Two, Parity.None))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PCBBase"/> class on a USB device.
        /// </summary>
        public PCBBase(ushort vid, ushort pid, string location)
            : base(vid, pid, location)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PCBBase"/> class.
        /// </summary>
        public PCBBase(CommSettings settings)
            : base(settings)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PCBBase"/> class on a client that is already made.
        /// </summary>
        public PCBBase(ICommClient commInstance)
            : base(commInstance)
        {
        }

        /// <summary>
        /// Sets the opening of the fan.
        /// </summary>
        public virtual iResponse SetControllerFanOpenValue(double value)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Sets the output of the fan.
        /// </summary>
        public virtual iResponse SetControllerFanOutputValue(double value)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Sets the fan speed.
        /// </summary>
        public virtual iResponse SetControllerFanSpeed(FanSpeed speed)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Sets the power of the lower heater.
        /// </summary>
        public virtual iResponse SetControllerLowerPower(double value)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Sets the power of the upper heater.
        /// </summary>
        public virtual iResponse SetControllerUpperPower(double value)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Writes the serial number of the measuring board.
        /// </summary>
        public virtual iResponse SetElectricalPlateNumber(string sn)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the control data.
        /// </summary>
        public virtual iResponse<TemperatureControllerProcessValue> GetCurrentControlData()
        {
            return UnknownCommand.Response<TemperatureControllerProcessValue>();
        }

        /// <summary>
        /// Reads the 12 V supply.
        /// </summary>
        public virtual iResponse<double> GetController12V()
        {
            return UnknownCommand.Response<double>();
        }

        /// <summary>
        /// Reads the 24 V supply.
        /// </summary>
        public virtual iResponse<double> GetController24V()
        {
            return UnknownCommand.Response<double>();
        }

        /// <summary>
        /// Reads the 5 V supply.
        /// </summary>
        public virtual iResponse<double> GetController5V()
        {
            return UnknownCommand.Response<double>();
        }

        /// <summary>
        /// Reads the mains voltage.
        /// </summary>
        public virtual iResponse<double> GetControllerAlternatingVoltage()
        {
            return UnknownCommand.Response<double>();
        }

        /// <summary>
        /// Reads the barometer.
        /// </summary>
        public virtual iResponse<double> GetControllerAtmos()
        {
            return UnknownCommand.Response<double>();
        }

        /// <summary>
        /// Reads the opening of the fan.
        /// </summary>
        public virtual iResponse<double> GetControllerFanOpenValue()
        {
            return UnknownCommand.Response<double>();
        }

        /// <summary>
        /// Reads the output of the fan.
        /// </summary>
        public virtual iResponse<double> GetControllerFanOutputValue()
        {
            return UnknownCommand.Response<double>();
        }

        /// <summary>
        /// Reads the fan speed.
        /// </summary>
        public virtual iResponse<double> GetControllerFanSpeed()
        {
            return UnknownCommand.Response<double>();
        }

        /// <summary>
        /// Reads the power of the lower heater.
        /// </summary>
        public virtual iResponse<double> GetControllerLowerPower()
        {
            return UnknownCommand.Response<double>();
        }

        /// <summary>
        /// Reads the temperature of the controller board.
        /// </summary>
        public virtual iResponse<double> GetControllerPCBTemperature()
        {
            return UnknownCommand.Response<double>();
        }

        /// <summary>
        /// Reads the supply current.
        /// </summary>
        public virtual iResponse<double> GetControllerPowerCurrent()
        {
            return UnknownCommand.Response<double>();
        }

        /// <summary>
        /// Reads the corrected temperature.
        /// </summary>
        public virtual iResponse<double> GetControllerRevisedTemperature()
        {
            return UnknownCommand.Response<double>();
        }

        /// <summary>
        /// Reads the temperature of the control sensor.
        /// </summary>
        public virtual iResponse<double> GetControllerSensorTemperature()
        {
            return UnknownCommand.Response<double>();
        }

        /// <summary>
        /// Reads the power of the upper heater.
        /// </summary>
        public virtual iResponse<double> GetControllerUpperPower()
        {
            return UnknownCommand.Response<double>();
        }

        /// <summary>
        /// Reads the heating power.
        /// </summary>
        public virtual iResponse<double> GetHeatingPower()
        {
            return UnknownCommand.Response<double>();
        }

        /// <summary>
        /// Sends a CPPI command to the electrical board: the frame goes Base64-encoded in
        /// DIAGnostic:ElECtricity:COMMand, and the error queue tells whether it was taken.
        /// </summary>
        protected iResponse ElectricalTransmissionInstruction(iCPPICommand command)
        {
            string cmd = string.Format("DIAGnostic:ElECtricity:COMMand \"{0}\"", Convert.ToBase64String(command.Data));
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// Sends a CPPI command to the electrical board and reads its answer, the reply frame in
        /// Base64, with <paramref name="handler"/>.
        /// </summary>
        protected iResponse<T> ElectricalTransmissionInstruction<T>(iCPPICommand command, AnalyseReturnValueHandler<T> handler)
        {
            string cmd = string.Format("DIAGnostic:ElECtricity:COMMand \"{0}\"", Convert.ToBase64String(command.Data));
            return OnExecute(handler, new iPolicy(3000, 600, 5), cmd);
        }

        /// <summary>
        /// Reads the reply of the all-channel query into the channel readings. The board drivers
        /// know the layout of their reply and override it; here no reply is understood.
        /// </summary>
        protected virtual bool ValidAllChangelDataString(string str, out AllElectricityData result)
        {
            result = null;
            return false;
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
        /// Resets the calibrator.
        /// </summary>
        public iResponse Reset()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Ends the screen saver.
        /// </summary>
        public iResponse StopScreenSaver()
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
        /// Locks or unlocks the keyboard.
        /// </summary>
        public iResponse SetKeyboardState(OpenCloseState state)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Sets the temperature unit.
        /// </summary>
        public iResponse SetTemperatureUnit(Unit unit)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Switches the channels to temperature measurement.
        /// </summary>
        public iResponse SetTemperatureMeasureMode()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Sets the decimals of the control temperature.
        /// </summary>
        public iResponse SetControlTemperatureDecimalNumber(int decimals)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Sets the target temperature.
        /// </summary>
        public iResponse SetTargetTemperature(Temperature target, Temperature limit)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Sets the target temperature.
        /// </summary>
        public iResponse SetTargetTemperature(Temperature target, double limit)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Sets the target temperature within the limit.
        /// </summary>
        public iResponse SetTargetTemperatureWithinLimit(Temperature target, Temperature limit)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the target temperature.
        /// </summary>
        public iResponse<Temperature> GetCurrentSetTemperature()
        {
            return UnknownCommand.Response<Temperature>();
        }

        /// <summary>
        /// Reads the range of the target temperature.
        /// </summary>
        public iResponse<bool> GetSetTemperatureRange(ref TemperatureRange range)
        {
            return UnknownCommand.Response<bool>();
        }

        /// <summary>
        /// Reads the rated control range.
        /// </summary>
        public iResponse<TemperatureRange> GetRatedControlRange()
        {
            return UnknownCommand.Response<TemperatureRange>();
        }

        /// <summary>
        /// Reads the range of the control deviation.
        /// </summary>
        public iResponse<TemperatureRange> GetControlDeviationRange()
        {
            return UnknownCommand.Response<TemperatureRange>();
        }

        /// <summary>
        /// Reads the range of the stability criterion.
        /// </summary>
        public iResponse<TemperatureRange> GetStabilityRange()
        {
            return UnknownCommand.Response<TemperatureRange>();
        }

        /// <summary>
        /// Reads the control settings.
        /// </summary>
        public iResponse<ControllingTemperatureSettings> GetControllingTemperatureSettings()
        {
            return UnknownCommand.Response<ControllingTemperatureSettings>();
        }

        /// <summary>
        /// Writes the control settings.
        /// </summary>
        public iResponse SetControllingTemperatureSettings(ControllingTemperatureSettings settings)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the slew rate.
        /// </summary>
        public iResponse<Temperature> GetSlewrateValue()
        {
            return UnknownCommand.Response<Temperature>();
        }

        /// <summary>
        /// Sets the slew rate.
        /// </summary>
        public iResponse SetSlewrateValue(Temperature rate)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the range of the slew rate.
        /// </summary>
        public iResponse<TemperatureRange> GetSlewrateValueRange()
        {
            return UnknownCommand.Response<TemperatureRange>();
        }

        /// <summary>
        /// Reads the slew rate in percent.
        /// </summary>
        public iResponse<double> GetSlewratePercent()
        {
            return UnknownCommand.Response<double>();
        }

        /// <summary>
        /// Sets the slew rate in percent.
        /// </summary>
        public iResponse SetSlewratePercent(double percent)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the external reference channel.
        /// </summary>
        public iResponse<ChannelData> GetExternalChannelData()
        {
            return UnknownCommand.Response<ChannelData>();
        }

        /// <summary>
        /// Reads whether the external reference sensor can be used.
        /// </summary>
        public iResponse<ExternalSensorState> GetfExternalReferenceSensorAvailableState()
        {
            return UnknownCommand.Response<ExternalSensorState>();
        }

        /// <summary>
        /// Reads the external reference sensor.
        /// </summary>
        public iResponse<TemperatureSensorInfoData> GetExternalReferenceSensorInfo()
        {
            return UnknownCommand.Response<TemperatureSensorInfoData>();
        }

        /// <summary>
        /// Builds the command that sets what a channel measures (as the measuring board's
        /// SENSe:ELECtricity:CHITem command does).
        /// </summary>
        public string CreateSetChannelItemCommand(ChannelEnum channel, ElectricityItemType itemType)
        {
            return "SENSe:ELECtricity:CHITem" + ((int)channel) + " " + itemType.ToString();
        }

        /// <summary>
        /// Builds the command that sets a thermocouple channel (as the measuring board's
        /// SENSe:ELECtricity:TCCHannel command does).
        /// </summary>
        public string CreateSetTCChannelProfileCommand(ChannelEnum channel, string sensorName, Enum cjcType, double cjcValue)
        {
            return string.Format("SENSe:ELECtricity:TCCHannel{0} \"{1}\",{2},{3}", (int)channel, sensorName, cjcType, cjcValue);
        }

        /// <summary>
        /// Builds the command that sets a resistance thermometer channel. Its command is not in the
        /// code base.
        /// </summary>
        public string CreateSetRTDChannelProfileCommand(ChannelEnum channel, string sensorName, string sensorSN, Wire wire)
        {
            throw new NotSupportedException("The command that sets a resistance thermometer channel is not known.");
        }

        /// <summary>
        /// Builds the command that sets a voltage channel. Its command is not in the code base.
        /// </summary>
        public string CreateSetVoltageChannelProfileCommand(int channel, VoltageType range)
        {
            throw new NotSupportedException("The command that sets a voltage channel is not known.");
        }

        /// <summary>
        /// Builds the command that sets a switch channel. Its command is not in the code base.
        /// </summary>
        public string CreateSetSwitchChannelProfileCommand(int channel, Enum switchType)
        {
            throw new NotSupportedException("The command that sets a switch channel is not known.");
        }

        /// <summary>
        /// Reads the headers of the sensors that meet the condition.
        /// </summary>
        public iResponse<List<PCB.Data.SensorHeader>> GetSensorHeaders(PCB.Data.SearchCondition condition)
        {
            return UnknownCommand.Response<List<PCB.Data.SensorHeader>>();
        }

        /// <summary>
        /// Reads a sensor.
        /// </summary>
        public iResponse<TemperatureSensorInfo> GetSensorInfo(string id)
        {
            return UnknownCommand.Response<TemperatureSensorInfo>();
        }

        /// <summary>
        /// Stores a sensor.
        /// </summary>
        public iResponse SensorInfoAdd(string id, TemperatureSensorInfo sensor)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Deletes a sensor.
        /// </summary>
        public iResponse SensorInfoDelete(string id)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the number of instruments that meet the condition.
        /// </summary>
        public iResponse<int> GetInstrumentCount(DIInstrumentSearchCandition condition)
        {
            return UnknownCommand.Response<int>();
        }

        /// <summary>
        /// Reads the headers of the instruments that meet the condition.
        /// </summary>
        public iResponse<List<DIInstrumentHeader>> GetInstrumentHeaders(DIInstrumentSearchCandition condition, int start, int count)
        {
            return UnknownCommand.Response<List<DIInstrumentHeader>>();
        }

        /// <summary>
        /// Reads an instrument.
        /// </summary>
        public iResponse<DIInstrument> GetInstrument(string id)
        {
            return UnknownCommand.Response<DIInstrument>();
        }

        /// <summary>
        /// Stores an instrument.
        /// </summary>
        public iResponse AddInstrument(DIInstrument instrument)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Deletes instruments.
        /// </summary>
        public iResponse DeleteInstruments(string[] ids)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Stores a task.
        /// </summary>
        public iResponse AddTask(DITask task)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the number of results that meet the condition.
        /// </summary>
        public iResponse<int> GetResultCount(DIResultSearchCandition condition)
        {
            return UnknownCommand.Response<int>();
        }

        /// <summary>
        /// Reads the headers of the results that meet the condition.
        /// </summary>
        public iResponse<List<DIResult>> GetResultHeaders(DIResultSearchCandition condition, int start, int count)
        {
            return UnknownCommand.Response<List<DIResult>>();
        }

        /// <summary>
        /// Reads a result.
        /// </summary>
        public iResponse<DIResult> GetResult(string id)
        {
            return UnknownCommand.Response<DIResult>();
        }

        /// <summary>
        /// Deletes results.
        /// </summary>
        public iResponse DeleteResults(string[] ids)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Gives the unit of a unit id the calibrator sends; false (and no unit) when the id is not a number.
        /// </summary>
        public bool GetUnitByID(string unitID, out Unit unit)
        {
            unit = Unit.unknown;
            int id;
            if (!int.TryParse(unitID, out id)) return false;
            unit = Unit.Parse(id);
            return true;
        }

        /// <summary>
        /// Reads the model.
        /// </summary>
        public iResponse<DeviceModel> GetDeviceModel()
        {
            return UnknownCommand.Response<DeviceModel>();
        }

        /// <summary>
        /// Reads all electrical readings of the channels. Its command is not in the code base.
        /// </summary>
        public iResponse<AllElectricityData> GetAllElectricityData()
        {
            return UnknownCommand.Response<AllElectricityData>();
        }

        /// <summary>
        /// Sets the default information of the device; the board drivers add theirs.
        /// </summary>
        protected virtual void ConstructDefaultInfo()
        {
        }

        /// <summary>
        /// Switches the 24 V loop supply.
        /// </summary>
        public iResponse Set24VState(Power24VState state)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Switches the 24 V loop supply on.
        /// </summary>
        public iResponse Open24V()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Checks that the 24 V loop supply is on.
        /// </summary>
        public iResponse Is24VOpen()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Starts the HART device search.
        /// </summary>
        public iResponse SearchHart(Selbera.Comm.Devices.PCB.Data.SearchState state)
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
        public iResponse<ValueAndUnit> GetHartDeviceProcessInfo(Selbera.Comm.HartProtocal.HartProcessItem item)
        {
            return UnknownCommand.Response<ValueAndUnit>();
        }
    }
}
