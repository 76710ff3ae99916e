using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Net;
using System.Threading;
using Selbera.Comm.Commander;
using Selbera.Comm.Commander.ConST;
using Selbera.Comm.Core;
using Selbera.Comm.Data.APC;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using Selbera.Domain.Mechanics;
using PressureType = Selbera.Comm.Data.Common.PressureType;
using HartTransmitterProcessValue = Selbera.Comm.Data.DPC.HartTransmitterProcessValue;
using KeyValues = Selbera.Comm.Data.APC.KeyValues;
using MeasureItem = Selbera.Comm.Data.APC.MeasureItem;
using SourceItem = Selbera.Comm.Data.APC.SourceItem;
using Task = Selbera.Comm.Data.APC.Task;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// The calls of the APC pressure calibrator that the P07 driver and the task import make and that the
    /// rest of the APC driver does not hold. The APC speaks ConST like the maker\'s DPC calibrators: the
    /// calibrator scan finds it with the ConST read "OVER", and it shares "OKEYVALUE" and the reply
    /// layout (command words 4, status field 3) with <see cref="DPCBase"/>. The version, type, serial
    /// number and keyboard lock use the commands the DPC driver uses for them; the commands of the
    /// other calls are not in the code base, so those are refused before anything is sent
    /// (<see cref="UnknownCommand"/>).
    /// </summary>
    public partial class APCBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="APCBase"/> class on a network connection.
        /// </summary>
        public APCBase(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="APCBase"/> class on a network connection.
        /// </summary>
        public APCBase(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="APCBase"/> class on a serial port.
        /// </summary>
        public APCBase(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="APCBase"/> class on a serial port, with the serial
        /// settings of the maker\'s DPC calibrators (9600 baud, 8 data bits, two stop bits, no parity;
        /// the APC\'s own are not in the code base).
        /// </summary>
        public APCBase(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.Two, Parity.None))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="APCBase"/> class on a USB device.
        /// </summary>
        public APCBase(ushort vid, ushort pid, string location)
            : base(vid, pid, location)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="APCBase"/> class.
        /// </summary>
        public APCBase(CommSettings settings)
            : base(settings)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="APCBase"/> class on a client that is already made.
        /// </summary>
        public APCBase(ICommClient commInstance)
            : base(commInstance)
        {
        }

        private CDP _EPM;

        private readonly object _EPMLock = new object();

        /// <summary>
        /// Gets the external pressure module connected to the calibrator. It shares the calibrator\'s
        /// connection and is made on first use, as the DPC driver makes its own.
        /// </summary>
        public CDP FW_EPM
        {
            get
            {
                if (_EPM == null)
                {
                    lock (_EPMLock)
                    {
                        if (_EPM == null)
                        {
                            _EPM = new CDP(this.CommInstance);
                            _EPM.Address = (byte)PMCanAddress.CAL;
                        }
                    }
                }
                return _EPM;
            }
        }

        /// <summary>
        /// Reads the version: the ConST read "OVER", whose reply is the name and version text of the
        /// calibrator (the scans look for "APC" in it).
        /// </summary>
        public iResponse<string> GetVersion()
        {
            return OnExecute("OVER", 4, 3);
        }

        /// <summary>
        /// Reads the device type ("OTYPE", as the DPC driver reads it).
        /// </summary>
        public iResponse<string> GetDevType()
        {
            return OnExecute("OTYPE", 4, 3);
        }

        /// <summary>
        /// Reads the serial number ("OCODE", as the DPC driver reads it).
        /// </summary>
        public iResponse<string> GetSerialNumber()
        {
            return OnExecute("OCODE", 4, 3);
        }

        /// <summary>
        /// Reads the device code, which is the serial number.
        /// </summary>
        public iResponse<string> GetCode()
        {
            return GetSerialNumber();
        }

        /// <summary>
        /// Locks (<see cref="OpenCloseState.Close"/>) or frees (<see cref="OpenCloseState.Open"/>) the
        /// keys: "OLOCKKEY" with "TRUE" or "FALSE", as the DPC driver sends it. Any other state is
        /// refused with <see cref="iErrorCode.Fault4000"/> and nothing is sent.
        /// </summary>
        public iResponse SetKeyboardState(OpenCloseState state)
        {
            if (state == OpenCloseState.Open) return SetParameters("OLOCKKEY", "FALSE");
            if (state == OpenCloseState.Close) return SetParameters("OLOCKKEY", "TRUE");
            return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
        }

        /// <summary>
        /// Locks the keys.
        /// </summary>
        public iResponse LockKeyboard()
        {
            return SetKeyboardState(OpenCloseState.Close);
        }

        /// <summary>
        /// Frees the keys.
        /// </summary>
        public iResponse UnlockKeyboard()
        {
            return SetKeyboardState(OpenCloseState.Open);
        }

        /// <summary>
        /// Reads the version as a version object (the APC's version format is not in the code base).
        /// </summary>
        public iResponse<iVersion> GetiVersion()
        {
            return UnknownCommand.Response<iVersion>();
        }

        /// <summary>
        /// Reads the model of the calibrator.
        /// </summary>
        public iResponse<DeviceModel> GetDeviceModel()
        {
            return UnknownCommand.Response<DeviceModel>();
        }

        /// <summary>
        /// Returns the calibrator to its main screen.
        /// </summary>
        public iResponse GoBackToDesktop()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Starts or stops the continuous sending of readings.
        /// </summary>
        public iResponse SetContinuousUploadState(OpenCloseState state)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads how many tasks of a kind the calibrator holds.
        /// </summary>
        public iResponse<int> GetTaskCount(TaksType type)
        {
            return UnknownCommand.Response<int>();
        }

        /// <summary>
        /// Reads a task (index from 1).
        /// </summary>
        public iResponse<Task> GetTask(TaksType type, int index)
        {
            return UnknownCommand.Response<Task>();
        }

        /// <summary>
        /// Deletes a task (index from 1).
        /// </summary>
        public iResponse DeleteTask(TaksType type, int index)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Deletes all tasks.
        /// </summary>
        public iResponse DeleteAllTasks()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Writes a new task.
        /// </summary>
        public iResponse AddTask(NewTaskParameters parameters)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the pressure range.
        /// </summary>
        public iResponse<PressureRange> GetPressureRange()
        {
            return UnknownCommand.Response<PressureRange>();
        }

        /// <summary>
        /// Reads the range of the module in use.
        /// </summary>
        public iResponse<PressureRange> GetPressureRange_CurrentRange()
        {
            return UnknownCommand.Response<PressureRange>();
        }

        /// <summary>
        /// Reads the range of the high pressure module.
        /// </summary>
        public iResponse<PressureRange> GetPressureRange_HPM()
        {
            return UnknownCommand.Response<PressureRange>();
        }

        /// <summary>
        /// Reads the range of the low pressure module.
        /// </summary>
        public iResponse<PressureRange> GetPressureRange_LPM()
        {
            return UnknownCommand.Response<PressureRange>();
        }

        /// <summary>
        /// Reads the range of the external pressure module.
        /// </summary>
        public iResponse<PressureRange> GetPressureRange_EPM()
        {
            return UnknownCommand.Response<PressureRange>();
        }

        /// <summary>
        /// Reads the control range that is set.
        /// </summary>
        public iResponse<PressureRange> GetPressureControlRange_CurrentSettingRange()
        {
            return UnknownCommand.Response<PressureRange>();
        }

        /// <summary>
        /// Reads the greatest control range of the module in use.
        /// </summary>
        public iResponse<PressureRange> GetPressureControlRange_CurrentModuleMaxRange()
        {
            return UnknownCommand.Response<PressureRange>();
        }

        /// <summary>
        /// Reads which internal module is in use.
        /// </summary>
        public iResponse<PressureRangeState> GetCurrentPressureRangeState()
        {
            return UnknownCommand.Response<PressureRangeState>();
        }

        /// <summary>
        /// Selects the internal module.
        /// </summary>
        public iResponse SetTargetPressureRangeState(PressureRangeState state)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Checks that the high pressure module is there (correct if it is).
        /// </summary>
        public iResponse IsHPMOnLine()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Checks that the low pressure module is there (correct if it is).
        /// </summary>
        public iResponse IsLPMOnLine()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the serial number of an internal module.
        /// </summary>
        public iResponse<string> GetIPMserialnumber(PressureRangeState module)
        {
            return UnknownCommand.Response<string>();
        }

        /// <summary>
        /// Reads the pressure, the target, the state and the electrical reading at once.
        /// </summary>
        public iResponse<PressureControllerData_AllData> GetPressureControllerData_AllData()
        {
            return UnknownCommand.Response<PressureControllerData_AllData>();
        }

        /// <summary>
        /// Reads the control mode.
        /// </summary>
        public iResponse<PressureControlMode> GetPressureControlMode()
        {
            return UnknownCommand.Response<PressureControlMode>();
        }

        /// <summary>
        /// Sets the control mode.
        /// </summary>
        public iResponse SetPressureControlMode(PressureControlMode mode)
        {
            return UnknownCommand.Response();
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
        /// Reads the pressure below which venting is allowed.
        /// </summary>
        public iResponse<Pressure> GetVentPressure()
        {
            return UnknownCommand.Response<Pressure>();
        }

        /// <summary>
        /// Vents.
        /// </summary>
        public iResponse Vent()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Zeroes the pressure reading.
        /// </summary>
        public iResponse PressureZero()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the pressure unit.
        /// </summary>
        public iResponse<Unit> GetPressureUnit()
        {
            return UnknownCommand.Response<Unit>();
        }

        /// <summary>
        /// Sets the pressure unit.
        /// </summary>
        public iResponse SetPressureUnit(Unit unit)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the pressure type.
        /// </summary>
        public iResponse<PressureType> GetPressureType()
        {
            return UnknownCommand.Response<PressureType>();
        }

        /// <summary>
        /// Sets the pressure type.
        /// </summary>
        public iResponse SetPressureType(PressureType type)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the control speed.
        /// </summary>
        public iResponse<PressureRate> GetPressureRate()
        {
            return UnknownCommand.Response<PressureRate>();
        }

        /// <summary>
        /// Sets the control speed.
        /// </summary>
        public iResponse SetPressureRate(PressureRate rate)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Chooses what the electrical input measures.
        /// </summary>
        public iResponse SetMeasureItem(MeasureItem item)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the electrical reading.
        /// </summary>
        public iResponse<ValueAndUnit> GetMeasureValue()
        {
            return UnknownCommand.Response<ValueAndUnit>();
        }

        /// <summary>
        /// Clears the switch test.
        /// </summary>
        public iResponse SwitchZero()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads what is sourced.
        /// </summary>
        public iResponse<SourceItem> GetSourceItem()
        {
            return UnknownCommand.Response<SourceItem>();
        }

        /// <summary>
        /// Chooses what is sourced.
        /// </summary>
        public iResponse SetSourceItem(SourceItem item)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the sourced current.
        /// </summary>
        public iResponse<Current> GetSourceValue_mA()
        {
            return UnknownCommand.Response<Current>();
        }

        /// <summary>
        /// Sets the sourced current.
        /// </summary>
        public iResponse SetSourceValue_mA(Current current)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the state of the 24 V loop supply.
        /// </summary>
        public iResponse<Power24VState> Get24VState()
        {
            return UnknownCommand.Response<Power24VState>();
        }

        /// <summary>
        /// Switches the 24 V loop supply.
        /// </summary>
        public iResponse Set24VState(Power24VState state)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Searches for a HART transmitter.
        /// </summary>
        public iResponse SearchHart()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads whether a HART transmitter was found.
        /// </summary>
        public iResponse<OnOFFLineState> IsHartDeviceExist()
        {
            return UnknownCommand.Response<OnOFFLineState>();
        }

        /// <summary>
        /// Reads a block of the information of the HART transmitter (fields separated by ':').
        /// </summary>
        public iResponse<string> GetHartDeviceAllInfo(GeneralInfoSubID block)
        {
            return UnknownCommand.Response<string>();
        }

        /// <summary>
        /// Reads the process values of the HART transmitter.
        /// </summary>
        public iResponse<HartTransmitterProcessValue> GetHartDeviceProcessInfo(Selbera.Comm.HartProtocal.HartProcessItem item)
        {
            return UnknownCommand.Response<HartTransmitterProcessValue>();
        }

        /// <summary>
        /// Writes a setting as <see cref="SetKeyValue"/> does: a ConST write, retried like the other calls,
        /// that counts as done when the reply holds "OK" (otherwise <see cref="iErrorCode.Fault3002"/>).
        /// </summary>
        private iResponse SetParameters(string command, params string[] arguments)
        {
            List<iResult> results = new List<iResult>();
            iErrorCode err = new iErrorCode();
            for (int i = 0; i <= RetryCount; i++)
            {
                iResult result = Execute(RWMark.W, command, arguments);
                results.Add(result);

                string resultStr;
                if (AnalyseResult(out resultStr, out err, result, command, 4, 3))
                {
                    if (resultStr.Contains("OK"))
                        return new iResponse(results);
                    err = iErrorCode.Fault3002;
                }

                if (i < RetryCount) Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(results, err);
        }
    }
}
