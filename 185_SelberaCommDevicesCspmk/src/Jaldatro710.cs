/*
 * Talks to a pressure device over a serial or network link. It exchanges fixed byte frames to read
 * the pressure together with a current, voltage or switch reading, and to read the pressure range
 * and unit. Readings arrive in one of two ways: in ask-answer mode, the ChangeToMeasure methods
 * send a query and parse the reply; in continuous upload mode, _DataReceived parses frames the
 * device pushes. Both paths write the same cached fields, and every getter reads only that cache.
 * All sends go through retrying Execute loops that raise IsSending, which makes the push handler
 * discard its buffered bytes while a command is waiting for its reply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.IO.Ports;
using System.Linq.Expressions;

using Selbera.Comm.Core;
using Selbera.Comm.Commander;
using Selbera.Comm.Devices.Cspmk.Pressure.Data;
using Selbera.Comm.Devices.Interface;
using Selbera.Domain;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Electricity;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.Cspmk
{
    /// <summary>
    /// CSPMK-710
    /// </summary>
    public class Jaldatro710
        : BaseDevice,
        IContinuousUploadable
        , IPressureMeasurementReadable, IPressureRangeReadable, IPressureUnitModifiable
        , IMeasureItemChangable_mA
        , IMeasureItemChangable_V
        , IMeasureItemChangable_Switch
        , IMeasureValueReadable, IMeasureValueReadable_mA, IMeasureValueReadable_V, IMeasureValueReadable_Switch
        , IDisposable
    {
        /// <summary>
        /// Placed as the third byte of every frame this class builds. It is read each time a frame
        /// is built, so a change applies to the next command. Defaults to 0.
        /// </summary>
        public byte Address { get { return _Address; } set { _Address = value; } }
        byte _Address = 0;

        /// <summary>
        /// Serializes Execute(iCommand, iPolicy), so only one write-and-wait exchange uses
        /// CommInstance at a time.
        /// </summary>
        object _lock = new object();

        #region Properties

        /// <summary>
        /// Cached readings are filled by the ChangeToMeasure methods and by _DataReceived.
        /// GetPressure and the GetMeasureValue methods only read them and never query the device.
        /// </summary>
        private Selbera.Domain.Mechanics.Pressure CurrentPressure { get { return _CurrentPressure; } set { _CurrentPressure = value; } }
        private Current CurrentCurrent { get { return _CurrentCurrent; } set { _CurrentCurrent = value; } }
        private Voltage CurrentVoltage { get { return _CurrentVoltage; } set { _CurrentVoltage = value; } }
        private OpenCloseState CurrentSwitchState { get { return _CurrentSwitchState; } set { _CurrentSwitchState = value; } }
        private Selbera.Domain.Mechanics.Pressure CurrentSwitchActionPressure { get { return _CurrentSwitchActionPressure; } set { _CurrentSwitchActionPressure = value; } }
        //switch action
        private SwitchActionValue LatestActionValue { 
            get { return _LatestActionValue; }
            // The setter also stores the string form, which GetMeasureValue_Switch_SwitchValue
            // compares against to detect a changed action value. Assign through this property so
            // the value and its string stay in step.
            set { _LatestActionValue = value; _LatestActionValueString = value.ToString(); }
        }

        private bool IsSending { 
            // The getter reads under _lockSendCmd, while the setter writes without taking it.
            // _DataReceived checks this flag to drop pushed bytes during a command exchange.
            get { lock (_lockSendCmd) { return _isSending; } }
            set { _isSending = value; }
        }

        #endregion

        /// <summary>
        /// _TargetMeasureType holds the last measure command the device answered correctly and
        /// decides which command StartContinuousUpload sends. _CurrentMeasureType holds the kind of
        /// frame last parsed and decides what GetMeasureValue returns. Both start at mA.
        /// </summary>
        private MeasureType _TargetMeasureType = MeasureType.mA;
        private MeasureType _CurrentMeasureType = MeasureType.mA;

        /// <summary>
        /// Initialize reads this flag: true selects continuous upload with the DataReceived
        /// handler, and false selects ask-answer mode.
        /// </summary>
        public bool UseAsyncReceiveMode { get; set; } = true;
        /// <summary>
        /// Guards RegisterAsyncReceivedHandler against subscribing the handler twice.
        /// </summary>
        public bool IsAsyncReceiveRegistered { get; private set; } = false;

        /// <summary>
        /// Empty and Unknown mean no reading has been parsed yet. The getters return Fault0000
        /// while their value is still in this state.
        /// </summary>
        private Selbera.Domain.Mechanics.Pressure _CurrentPressure = Selbera.Domain.Mechanics.Pressure.Empty;
        private Current _CurrentCurrent = Current.Empty;
        private Voltage _CurrentVoltage = Voltage.Empty;

        private OpenCloseState _CurrentSwitchState = OpenCloseState.Unknown;
        private Selbera.Domain.Mechanics.Pressure _CurrentSwitchActionPressure = Selbera.Domain.Mechanics.Pressure.Empty;

        /// <summary>
        /// These two slots keep the last two distinct switch action values in arrival order, with
        /// the older one in _FirstActionValue.
        /// </summary>
        private SwitchActionValue _FirstActionValue = SwitchActionValue.Empty;
        private SwitchActionValue _SecondActionValue = SwitchActionValue.Empty;
        private SwitchActionValue _LatestActionValue = SwitchActionValue.Empty;
        private string _LatestActionValueString = SwitchActionValue.Empty.ToString();

        private object _lockSendCmd = new object();

        private bool _isSending;

        /// <summary>
        /// Function bytes expected at _FunctionStartIndex of a frame. The TryGet methods compare
        /// against them to tell current, voltage and switch frames apart.
        /// </summary>
        readonly byte[] _ReadCurrentFunction = new byte[] { 0x0D, 0x30, 0x15, 0x01 };
        readonly byte[] _ReadVoltageFunction = new byte[] { 0x0D, 0x30, 0x16, 0x01 };
        readonly byte[] _ReadSwitchStatusFunction = new byte[] { 0x0D, 0x30, 0x17, 0x01 };

        #region Constructors

        public Jaldatro710(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        public Jaldatro710(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        public Jaldatro710(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Uses 9600 baud, 8 data bits, two stop bits and no parity, the same values
        /// ConstructDefaultInfo registers as defaults.
        /// </summary>
        public Jaldatro710(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.Two, Parity.None))
        {
            ConstructDefaultInfo();
        }

        public Jaldatro710(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        public Jaldatro710(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        #endregion

        #region Override Methods

        /// <summary>
        /// Called by every constructor. It sets the default comm settings, the name and Policy,
        /// plus a RetryCount of 5 that the byte[] Execute and ExecuteResult loops read.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.Two, Parity.None));

            this.Name = "Jaldatro710";
            this.Policy = new iPolicy(200, 50, 5);
            this.RetryCount = 5;
        }

        public override void Initialize()
        {
            // The handler is detached before it is checked, which leaves IsAsyncReceiveRegistered
            // false, so the handler is always attached again. Upload is then restarted with the
            // measure command held in _TargetMeasureType.
            if (UseAsyncReceiveMode)
            {
                SetContinuousUploadState(OpenCloseState.Close);

                UnRegisiterAsyncReceivedHandler();
                if (!IsAsyncReceiveRegistered)
                {
                    RegisterAsyncReceivedHandler();
                    
                    SetContinuousUploadState(OpenCloseState.Open);
                }                
            }
            else
            {
                // Ask-answer mode also stops upload and detaches the handler itself.
                EnterAskAnswerMode();
            }
        }

        /// <summary>
        /// The device counts as present when a pressure range query gets a correct reply, after the
        /// full retry schedule of ExecuteResult.
        /// </summary>
        public bool IsExist()
        {
            var response = GetPressureRange();

            return response.IsCorrect;
        }

        public iResponse ShakeHands()
        {
            // Fixed frame with the current Address in the third byte. It is sent through the
            // retrying Execute.
            var cmd = new byte[] { 0x55, 0x55, Address, 0x03, 0x20, 0x00, 0x00, 0x23, 0xAA, 0xAA };

            var response = Execute(cmd);

            return response;
        }

        public iResponse SetContinuousUploadState(OpenCloseState state)
        {
            // A state other than Open or Close sends nothing and returns a default iResponse.
            var response = new iResponse();

            switch (state)
            {
                case OpenCloseState.Close:
                    response = StopContinuousUpload();
                    break;
                case OpenCloseState.Open:
                    response = StartContinuousUpload();
                    break;
            }

            return response;
        }

        /// <summary>
        /// Starting upload means sending the ask command for the target measure type. An
        /// unrecognized target falls back to mA. A correct reply also refreshes the cached reading.
        /// </summary>
        public iResponse StartContinuousUpload()
        {
            //Start Measure Object - Default : mA
            if (_TargetMeasureType == MeasureType.mA)
            {
                return ChangeToMeasure_mA();
            }
            else if (_TargetMeasureType == MeasureType.V)
            {
                return ChangeToMeasure_V();
            }
            else if (_TargetMeasureType == MeasureType.SW)
            {
                return ChangeToMeasure_Switch();
            }

            return ChangeToMeasure_mA();
        }

        public iResponse StopContinuousUpload()
        {
            // Sent through Execute, so it is retried and yields Fault3004 if every attempt fails.
            var cmd = new byte[] { 0x55, 0x55, Address, 0x03, 0x10, 0x01, 0x00, 0x12, 0xAA, 0xAA };

            var response = Execute(cmd);

            return response;
        }

        public iResult EnterAskAnswerMode()
        {
            // Upload is stopped and the handler detached before the mode frame is sent, so pushed
            // frames stop reaching _DataReceived.
            SetContinuousUploadState(OpenCloseState.Close);
            UnRegisiterAsyncReceivedHandler();

            var cmd = new byte[] { 0x55, 0x55, Address, 0x03, 0x30, 0x1E, 0x01, 0x2C, 0xAA, 0xAA };

            // ExetuteNonQuery does not wait for an answer and always reports success with no data.
            var response = ExetuteNonQuery(cmd);

            return response;
        }

        public iResponse<int> GetDisplayDigits_Pressure()
        {
            // Returns the constant without any device traffic. GetPressureRange rounds to the same
            // digit count.
            var response = new iResponse<int>(new List<iResult>(), DISPLAY_DIGITS_PRESSURE);

            return response;
        }

        private const int DISPLAY_DIGITS_PRESSURE = 6;

        #endregion

        public iResponse<Selbera.Domain.Mechanics.Pressure> GetPressure()
        {
            // Returns the pressure from the last parsed frame, or Fault0000 if no frame has been
            // parsed yet.
            if (!Selbera.Domain.Mechanics.Pressure.IsEmpty(CurrentPressure))
            {
                return new iResponse<Selbera.Domain.Mechanics.Pressure>(new List<iResult>(), CurrentPressure);
            }

            return new iResponse<Selbera.Domain.Mechanics.Pressure>(new List<iResult>(), iErrorCode.Fault0000);
        }

        public iResponse<PressureRange> GetPressureRange()
        {
            var cmd = new byte[] { 0x55, 0x55, Address, 0x03, 0x30, 0x02, 0x01, 0x30, 0xAA, 0xAA };
            var functionPart = new byte[] { 0x0C, 0x30, 0x02, 0x01 };

            var result = ExecuteResult(cmd);

            if (result.IsCorrect)
            {
                var bytes = result.Data;

                // The reply is stripped of its framing and must then begin with functionPart.
                // Otherwise an error response is returned with the raw result attached.
                var noHat = CommandUtil.RemoveHeadAddressBccTail(bytes);
                var headDatas = noHat.Take(functionPart.Length).ToList();
                if (headDatas.SequenceEqual(functionPart) == false)
                {
                    return new iResponse<PressureRange>(new List<iResult>() { result }, new iErrorCode());
                }

                noHat = CommandUtil.RemoveFunctionBytes(noHat, functionPart);

                // After the function bytes, the first four bytes hold the lower limit and the next
                // four the upper limit.
                var length = 4;
                var valueBytes = noHat.Take(length);
                var rangeBytes = noHat.Skip(length).Take(length);

                // Going through a G6 string rounds the single-precision value to six significant
                // digits before widening. 0.1f widened directly gives 0.100000001490116, while
                // "G6" gives "0.1", which parses to 0.1. Formatting and parsing both use the
                // current culture. The range is always reported in kPa.
                double ucl = double.Parse(CommandUtil.CommandBytesToSingle(rangeBytes).ToString(string.Format("G{0}", DISPLAY_DIGITS_PRESSURE)));
                double lcl = double.Parse(CommandUtil.CommandBytesToSingle(valueBytes).ToString(string.Format("G{0}", DISPLAY_DIGITS_PRESSURE)));

                return new iResponse<PressureRange>(new List<iResult>() { result }, new PressureRange(lcl, ucl, PressureUnit.kPa));
            }

            return new iResponse<PressureRange>(new List<iResult>() { result }, new iErrorCode());
        }        

        public iResponse SetPressureUnit(Selbera.Domain.Unit unit)
        {
            // The one-byte unit code is appended to the function bytes. AddHeadAddressBccTail then
            // wraps them into a full frame with the current Address, and Execute retries it like
            // the other commands.
            var functionPart = new List<byte>() { 0x04, 0x20, 0x06, 0x00 };

            var unitValue = CommandUtil.PressureUnitToCommandByte(unit);

            functionPart.Add(unitValue);

            var fullCommandData = CommandUtil.AddHeadAddressBccTail(functionPart, Address);
            var commandResult = Execute(fullCommandData);

            return commandResult;
        }

        public iResponse<Selbera.Domain.Unit> GetPressureUnit()
        {
            var cmd = new byte[] { 0x55, 0x55, Address, 0x03, 0x30, 0x03, 0x01, 0x31, 0xAA, 0xAA };
            var functionPart = new byte[] { 0x04, 0x30, 0x03, 0x01 };

            var result = ExecuteResult(cmd);

            if (result.IsCorrect)
            {
                var bytes = result.Data;

                // Same framing check as in GetPressureRange. The single byte after the function
                // bytes is the unit code, which CommandByteToPressureUnit maps back to a Unit.
                var noHat = CommandUtil.RemoveHeadAddressBccTail(bytes);
                var headDatas = noHat.Take(functionPart.Length).ToList();
                if (headDatas.SequenceEqual(functionPart) == false)
                {
                    return new iResponse<Selbera.Domain.Unit>(new List<iResult>() { result }, new iErrorCode());
                }

                noHat = CommandUtil.RemoveFunctionBytes(noHat, functionPart);

                var length = 1;
                var unitBytes = noHat.Take(length).First();

                var unit = CommandUtil.CommandByteToPressureUnit(unitBytes);

                return new iResponse<Selbera.Domain.Unit>(new List<iResult>() { result }, unit);
            }

            return new iResponse<Selbera.Domain.Unit>(new List<iResult>() { result }, new iErrorCode());
        }

        /// <summary>
        /// A correct reply sets _TargetMeasureType even if the frame doesn't parse as a current
        /// frame. _CurrentMeasureType and the cached pressure and current change only when
        /// TryGetPressureCurrent matches.
        /// </summary>
        public iResponse ChangeToMeasure_mA()
        {
            var cmd = new byte[] { 0x55, 0x55, Address, 0x03, 0x30, 0x15, 0x01, 0x27, 0xAA, 0xAA };
            var result = ExecuteResult(cmd);

            if(result.IsCorrect)
            {
                _TargetMeasureType = MeasureType.mA;
                var bytes = result.Data;

                Selbera.Domain.Mechanics.Pressure pressure;
                Current current;
                if(TryGetPressureCurrent(bytes, out pressure, out current))
                {
                    CurrentPressure = pressure;
                    CurrentCurrent = current;

                    _CurrentMeasureType = MeasureType.mA;
                }
            }

            // Success reflects only whether the exchange was correct, not whether the reply
            // parsed.
            return new iResponse(new List<iResult>() { result }, result.IsCorrect, new iErrorCode());
        }

        /// <summary>
        /// Same flow as ChangeToMeasure_mA, using the voltage query and TryGetPressureVoltage.
        /// </summary>
        public iResponse ChangeToMeasure_V()
        {
            var cmd = new byte[] { 0x55, 0x55, Address, 0x03, 0x30, 0x16, 0x01, 0x24, 0xAA, 0xAA };
            var result = ExecuteResult(cmd);

            if (result.IsCorrect)
            {
                _TargetMeasureType = MeasureType.V;
                var bytes = result.Data;

                Selbera.Domain.Mechanics.Pressure pressure;
                Voltage voltage;
                if (TryGetPressureVoltage(bytes, out pressure, out voltage))
                {
                    CurrentPressure = pressure;
                    CurrentVoltage = voltage;

                    _CurrentMeasureType = MeasureType.V;
                }
            }

            return new iResponse(new List<iResult>() { result }, result.IsCorrect, new iErrorCode());
        }


        /// <summary>
        /// Same flow as ChangeToMeasure_mA. A parsed switch frame updates the pressure, the action
        /// pressure and the switch state.
        /// </summary>
        public iResponse ChangeToMeasure_Switch()
        {
            var cmd = new byte[] { 0x55, 0x55, Address, 0x03, 0x30, 0x17, 0x01, 0x25, 0xAA, 0xAA };
            var result = ExecuteResult(cmd);

            if (result.IsCorrect)
            {
                _TargetMeasureType = MeasureType.SW;
                var bytes = result.Data;

                Selbera.Domain.Mechanics.Pressure pressure;
                Selbera.Domain.Mechanics.Pressure actionPressure;
                OpenCloseState switchState;

                if (TryGetPressureSwitch(bytes, out pressure, out actionPressure, out switchState))
                {
                    CurrentPressure = pressure;
                    CurrentSwitchActionPressure = actionPressure;
                    CurrentSwitchState = switchState;

                    _CurrentMeasureType = MeasureType.SW;
                }
            }

            return new iResponse(new List<iResult>() { result }, result.IsCorrect, new iErrorCode());
        }

        /// <summary>
        /// Chooses the reading by the kind of frame last parsed, not by the target type. Returns
        /// Fault0000 when the reading for that kind is still empty.
        /// </summary>
        public iResponse<ValueAndUnit> GetMeasureValue()
        {
            if (_CurrentMeasureType == MeasureType.mA)
            {
                if (!Current.IsEmpty(CurrentCurrent))
                {
                    var valueAndUnit = new ValueAndUnit(CurrentCurrent.Value, CurrentCurrent.Unit.Display);
                    return new iResponse<ValueAndUnit>(new List<iResult>(), valueAndUnit);
                }   
            }
            else if (_CurrentMeasureType == MeasureType.V)
            {                
                if (!Voltage.IsEmpty(CurrentVoltage))
                {
                    var valueAndUnit = new ValueAndUnit(CurrentVoltage.Value, CurrentVoltage.Unit.Display);
                    return new iResponse<ValueAndUnit>(new List<iResult>(), valueAndUnit);
                }
            }
            else if (_CurrentMeasureType == MeasureType.SW)
            {
                if (CurrentSwitchState != OpenCloseState.Unknown)
                {
                    // The switch state is reported as its integer enum value with the unit text
                    // "SW".
                    var valueAndUnit = new ValueAndUnit((int)CurrentSwitchState, "SW");
                    return new iResponse<ValueAndUnit>(new List<iResult>(), valueAndUnit);
                }
            }

            return new iResponse<ValueAndUnit>(new List<iResult>(), iErrorCode.Fault0000);
        }

        public iResponse<Current> GetMeasureValue_mA()
        {
            if (!Current.IsEmpty(CurrentCurrent))
            {
                // The cached current goes through ValueAndUnit, and its display text is parsed
                // back into a unit before the result is converted to mA.
                var valueAndUnit = new ValueAndUnit(CurrentCurrent.Value, CurrentCurrent.Unit.Display);

                return new iResponse<Current>(new List<iResult>(),
                    new Current(valueAndUnit.Value, Selbera.Domain.Electricity.CurrentUnit.Parse(valueAndUnit.Unit)).ToUnit(Selbera.Domain.Electricity.CurrentUnit.mA));
            }

            return new iResponse<Current>(new List<iResult>(), iErrorCode.Fault0000);
        }

        public iResponse<Voltage> GetMeasureValue_V()
        {
            if (!Voltage.IsEmpty(CurrentVoltage))
            {
                var valueAndUnit = new ValueAndUnit(CurrentVoltage.Value, CurrentVoltage.Unit.Display);

                return new iResponse<Voltage>(new List<iResult>(),
                    new Voltage(valueAndUnit.Value, Selbera.Domain.Electricity.VoltageUnit.Parse(valueAndUnit.Unit)).ToUnit(Selbera.Domain.Electricity.VoltageUnit.V));
            }

            return new iResponse<Voltage>(new List<iResult>(), iErrorCode.Fault0000);
        }

        public iResponse<OpenCloseState> GetMeasureValue_Switch()
        {
            // Reads the cached state whatever _CurrentMeasureType is, so a state from an earlier
            // switch frame stays readable after a change to mA or V.
            if (CurrentSwitchState != OpenCloseState.Unknown)
            {
                var valueAndUnit = CurrentSwitchState;
                
                return new iResponse<OpenCloseState>(new List<iResult>(), valueAndUnit);
            }

            return new iResponse<OpenCloseState>(new List<iResult>(), iErrorCode.Fault0000);
        }

        public iResponse<SwitchValue> GetMeasureValue_Switch_SwitchValue()
        {
            // Works only while switch frames are the last ones parsed. Each call folds the current
            // state and action pressure into the two-slot history before reporting it.
            if (_CurrentMeasureType == MeasureType.SW)
            {
                if (CurrentSwitchState != OpenCloseState.Unknown)
                {
                    var switchState = CurrentSwitchState;
                    var actionPressure = CurrentSwitchActionPressure;

                    var actionValue = new SwitchActionValue(switchState, actionPressure);

                    // Values are compared by their string form, so repeats don't enter the
                    // history. For the readings A, A, B, C: the first A fills the first slot, the
                    // second A is skipped, B fills the second slot, and C shifts B into the first
                    // slot and takes the second.
                    if(_LatestActionValueString != actionValue.ToString())
                    {
                        LatestActionValue = actionValue;

                        if(SwitchActionValue.IsEmpty(_FirstActionValue))
                        {
                            _FirstActionValue = actionValue;
                        }
                        else if(SwitchActionValue.IsEmpty(_SecondActionValue))
                        {
                            _SecondActionValue = actionValue;
                        }
                        else
                        {
                            _FirstActionValue = _SecondActionValue;
                            _SecondActionValue = actionValue;
                        }
                    }

                    var valueAndUnit = new SwitchValue(
                        currentSwitchState: switchState,
                        firstActionValue: _FirstActionValue,
                        secondActionValue: _SecondActionValue);

                    return new iResponse<SwitchValue>(new List<iResult>(), valueAndUnit);
                }
            }

            return new iResponse<SwitchValue>(new List<iResult>(), iErrorCode.Fault0000);
        }

        public void Dispose()
        {
            // Stopping upload is a retried device command. It runs before the handler is detached.
            SetContinuousUploadState(OpenCloseState.Close);
            UnRegisiterAsyncReceivedHandler();
        }

        #region Send Command

        /// <summary>
        /// Each pass calls the policy-based Execute, which itself tries up to policy.TryCount
        /// times. With RetryCount 5, tries exceeds 5 after the sixth failure, so there are at most
        /// six passes, 300 ms apart. Every pass result is collected, and exhausting them sets
        /// Fault3004.
        /// </summary>
        private iResponse Execute(byte[] cmd)
        {
            var results = new List<iResult>();
            var error = new iErrorCode();

            int tries = 0;
            while(true)
            {
                // Raising IsSending around the exchange makes _DataReceived discard its leftover
                // bytes and return instead of parsing.
                IsSending = true;
                var result = Execute(new iBinaryCommand(cmd), Policy);
                IsSending = false;
                results.Add(result);

                if (result.IsCorrect)
                {
                    return new iResponse(results);
                }

                tries++;
                if (tries > RetryCount)
                {
                    error = iErrorCode.Fault3004;
                    break;
                }

                System.Threading.Thread.Sleep(300);
            }
            
            return new iResponse(results, error);
        }

        /// <summary>
        /// Passes the command to the base ExetuteNonQuery and returns a result with empty data
        /// without inspecting what the base call did.
        /// </summary>
        protected iResult ExetuteNonQuery(IEnumerable<byte> cmd)
        {
            var array = cmd.ToArray();
            var command = new iBinaryCommand(array);
            base.ExetuteNonQuery(command);

            return new iResult(CommInstance, command, Policy, new byte[0], true);
        }

        /// <summary>
        /// Same retry schedule as Execute(byte[]), but returns only the last iResult. A failure
        /// therefore carries the last attempt's result and no error code.
        /// </summary>
        iResult ExecuteResult(IEnumerable<byte> cmd)
        {
            var result = new iResult();

            int tries = 0;
            while (true)
            {
                IsSending = true;
                result = Execute(new iBinaryCommand(cmd.ToArray()), Policy);
                IsSending = false;

                if (result.IsCorrect)
                {
                    return result;
                }

                tries++;
                if (tries > RetryCount)
                {
                    break;
                }

                System.Threading.Thread.Sleep(300);
            }

            return result;
        }

        #endregion

        #region Custom Execute

        /// <summary>
        /// Sends the command and waits for a framed answer, honouring RequestTimeOut, ReceiveIdleTimeOut and TryCount.
        /// </summary>
        public iResult Execute(iCommand command, iPolicy policy)
        {
            // A command without data returns an empty iResult without touching the connection.
            if (command.Data == null) return new iResult();

            lock (_lock)
            {
                if (!CommInstance.IsOpen)
                {
                    // Connects on demand. A failed connect returns an empty result without any
                    // retry.
                    if (!CommInstance.Connect()) return new iResult();
                }

                int tryCount = policy.TryCount;
                // A TryCount below 1 is raised to 1, so at least one write happens.
                if (tryCount < 1) tryCount = 1;

                int count = 0;
                while (count < tryCount)
                {
                    count++;

                    // Buffers are cleared before each write, so stale bytes from an earlier reply
                    // or a pushed frame aren't read as this answer.
                    CommInstance.ClearAllBuffer();
                    CommInstance.Write(command.Data);

                    var list = new List<byte>();

                    var starter = DateTime.Now;
                    var lastReceived = DateTime.Now;
                    bool isReceived = false;

                    while (true)
                    {
                        // Polls every 10 ms. Bytes accumulate across reads, so a frame split over
                        // several reads is found once its tail arrives.
                        System.Threading.Thread.Sleep(10);

                        if (CommInstance.Available > 0)
                        {
                            byte[] newValue = null;
                            int readBytes = CommInstance.Read(out newValue);
                            if (readBytes > 0)
                            {
                                list.AddRange(newValue);

                                lastReceived = DateTime.Now;

                                if (isReceived == false) isReceived = true;

                                byte[] validData = null;
                                // Returns as soon as the accumulated bytes contain a frame from
                                // head through tail. Bytes outside that frame are dropped.
                                if (GetValidData(list.ToArray(), policy, out validData))
                                    return new iResult(CommInstance, command, policy, validData);
                            }
                        }

                        // Until the first byte arrives, the wait is bounded by RequestTimeOut
                        // counted from the write. After that it is bounded by ReceiveIdleTimeOut
                        // counted from the last byte received.
                        if (isReceived == false)
                        {
                            if ((DateTime.Now - starter).TotalMilliseconds > policy.RequestTimeOut)
                            {
                                break;
                            }
                        }
                        else
                        {
                            var dif = DateTime.Now - lastReceived;
                            if (dif.TotalMilliseconds > policy.ReceiveIdleTimeOut)
                            {
                                // An idle timeout after partial data returns those unframed bytes
                                // as the result instead of trying again. Only a silent try moves
                                // on to the next attempt.
                                if (list.Count > 0) return new iResult(CommInstance, command, policy, list.ToArray());
                                break;
                            }
                        }
                    }
                }
            }

            // Reached when every try timed out without data, giving a result with no payload.
            return new iResult(CommInstance, command, policy);
        }

        /// <summary>
        /// Extracts the first frame running from the head bytes up to and including the tail bytes.
        /// </summary>
        private bool GetValidData(byte[] data, iPolicy policy, out byte[] validData)
        {
            // Null or empty input yields false with validData left null.
            validData = null;
            if (data == null || data.Length == 0)
            {
                return false;
            }
            //Take first header
            var headStartIndex = data.FirstIndexOfSequence(CommandUtil.Head);
            if (headStartIndex < 0)
            {
                return false;
            }
            //Take first tail after the header
            var tailStartIndex = data.FirstIndexOfSequence(CommandUtil.Tail, headStartIndex);
            if (tailStartIndex < 0)
            {
                return false;
            }
            //valid values
            var skip = headStartIndex;
            // For example, a head at index 1 and a tail starting at index 8 with a two-byte tail
            // give take = 8 - 1 + 2 = 9, which covers indices 1 through 9.
            var take = tailStartIndex - headStartIndex + CommandUtil.Tail.Count;
            var list = data.Skip(skip).Take(take).ToList();

            validData = list.ToArray();
            return true;
        }

        #endregion

        #region Manage Receive Event

        public void RegisterAsyncReceivedHandler()
        {
            // Subscribes only once. It also connects if the link isn't open.
            if (IsAsyncReceiveRegistered == false)
            {
                IsAsyncReceiveRegistered = true;
                CommInstance.DataReceived += _DataReceived;

                if (CommInstance.IsOpen == false)
                {
                    CommInstance.Connect();
                }
            }
        }

        public void UnRegisiterAsyncReceivedHandler()
        {
            // Unsubscribes and clears the flag unconditionally. Removing a handler that isn't
            // attached leaves the event unchanged.
            CommInstance.DataReceived -= _DataReceived;
            IsAsyncReceiveRegistered = false;
        }

        /// <summary>
        /// _LeftoverData holds bytes from earlier events that don't yet form a complete frame.
        /// _IsReceivingData stops a second event from parsing while one is already running.
        /// </summary>
        List<byte> _LeftoverData = new List<byte>();
        bool _IsReceivingData = false;

        void _DataReceived()
        {
            // When disabled, the handler returns without reading from CommInstance.
            if (Enabled == false) return;

            if(IsSending)
            {
                // During a command exchange the reply belongs to Execute. Leftovers are cleared so
                // partial pushed bytes don't join later data.
                _LeftoverData.Clear();
                return;
            }

            if(_IsReceivingData)
            {
                // A reentrant event returns without reading, which leaves its bytes in the comm
                // buffer for a later event.
                return;
            }

            _IsReceivingData = true;

            var list = new List<byte>();

            if (_LeftoverData.Count > 0)
            {
                list.AddRange(_LeftoverData);
            }

            var available = CommInstance.Available;
            if (available > 0)
            {
                byte[] buffer = null;
                int readBytes = CommInstance.Read(out buffer);
                if (readBytes > 0)
                {
                    list.AddRange(buffer);
                }
            }

            bool hasMoreProcessing = true;
            while (hasMoreProcessing)
            {
                hasMoreProcessing = false;

                // _LeftoverData refers to the same list, so each frame removed below also leaves
                // the leftover. Whatever remains when the loop stops, such as a partial frame
                // after the last complete one, carries into the next event.
                _LeftoverData = list;

                var headIndex = list.FirstIndexOfSequence(CommandUtil.Head);
                if (headIndex < 0) break;

                var tailIndex = list.FirstIndexOfSequence(CommandUtil.Tail, headIndex);
                if (tailIndex < 0) break;

                // Each complete frame is cut out and tried as a current, voltage and switch frame,
                // in that order. The first match updates the cache and the measure type. A frame
                // that matches none is still removed and discarded.
                var take = tailIndex - headIndex + CommandUtil.Tail.Count;
                var extractedData = list.Skip(headIndex).Take(take).ToList();

                //Remove recognized data
                list.RemoveRange(headIndex, take);
                hasMoreProcessing = true;

                Selbera.Domain.Mechanics.Pressure pressure;
                Current current;                
                if (TryGetPressureCurrent(extractedData, out pressure, out current))
                {
                    CurrentPressure = pressure;
                    CurrentCurrent = current;
                    _CurrentMeasureType = MeasureType.mA;
                    continue;
                }

                Voltage voltage;
                if (TryGetPressureVoltage(extractedData, out pressure, out voltage))
                {
                    CurrentPressure = pressure;
                    CurrentVoltage = voltage;
                    _CurrentMeasureType = MeasureType.V;
                    continue;
                }

                Selbera.Domain.Mechanics.Pressure actionPressure;
                OpenCloseState switchState;
                if (TryGetPressureSwitch(extractedData, out pressure, out actionPressure, out switchState))
                {
                    CurrentPressure = pressure;
                    CurrentSwitchActionPressure = actionPressure;
                    CurrentSwitchState = switchState;
                    _CurrentMeasureType = MeasureType.SW;
                    continue;
                }
            }

            _IsReceivingData = false;         
        }

        #region Common

        /// <summary>
        /// Checks the function bytes at their fixed offset. Only on a match does it read the
        /// pressure float, its unit byte and the current float at the offsets defined at the end of
        /// the class.
        /// </summary>
        private bool TryGetPressureCurrent(IEnumerable<byte> commandBytes, out Selbera.Domain.Mechanics.Pressure outPressure, out Current outCurrent)
        {
            outPressure = default(Selbera.Domain.Mechanics.Pressure);
            outCurrent = default(Current);

            var functionSpace = commandBytes.Skip(_FunctionStartIndex).Take(_FunctionLength);

            if (functionSpace.SequenceEqual(_ReadCurrentFunction))
            {
                //float1
                var floatSpace1 = commandBytes.Skip(_Float1Index).Take(_Float1Length);
                var pressure = CommandUtil.CommandBytesToSingle(floatSpace1);
                // kPa is kept when the frame is too short to contain the unit byte.
                Unit pressureUnit = PressureUnit.kPa;

                //float type1
                var floatTypeSpace1 = commandBytes.Skip(_FloatType1Index).Take(_FloatType1Length);
                if (floatTypeSpace1.Count() >= 1)
                {
                    var pressureUnitByte = floatTypeSpace1.First();
                    pressureUnit = CommandUtil.CommandByteToPressureUnit(pressureUnitByte);
                }

                outPressure = new Selbera.Domain.Mechanics.Pressure((double)pressure, pressureUnit);

                //float2
                var floatSpace2 = commandBytes.Skip(_Float2Index).Take(_Float2Length);
                var current = CommandUtil.CommandBytesToSingle(floatSpace2);
                // The current is always stored in mA.
                outCurrent = new Current((double)current, CurrentUnit.mA);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Same layout as TryGetPressureCurrent, matched against the voltage function bytes. The
        /// second float becomes a Voltage.
        /// </summary>
        private bool TryGetPressureVoltage(IEnumerable<byte> commandBytes, out Selbera.Domain.Mechanics.Pressure outPressure, out Voltage outVoltage)
        {
            outPressure = default(Selbera.Domain.Mechanics.Pressure);
            outVoltage = default(Voltage);

            var functionSpace = commandBytes.Skip(_FunctionStartIndex).Take(_FunctionLength);

            if (functionSpace.SequenceEqual(_ReadVoltageFunction))
            {
                //float1
                var floatSpace1 = commandBytes.Skip(_Float1Index).Take(_Float1Length);
                var pressure = CommandUtil.CommandBytesToSingle(floatSpace1);
                Unit pressureUnit = PressureUnit.kPa;

                //float type1
                var floatTypeSpace1 = commandBytes.Skip(_FloatType1Index).Take(_FloatType1Length);
                if (floatTypeSpace1.Count() >= 1)
                {
                    var pressureUnitByte = floatTypeSpace1.First();
                    pressureUnit = CommandUtil.CommandByteToPressureUnit(pressureUnitByte);
                }

                outPressure = new Selbera.Domain.Mechanics.Pressure((double)pressure, pressureUnit);

                //float2
                var floatSpace2 = commandBytes.Skip(_Float2Index).Take(_Float2Length);
                var voltage = CommandUtil.CommandBytesToSingle(floatSpace2);
                // The voltage is always stored in volts.
                outVoltage = new Voltage((double)voltage, VoltageUnit.V);

                return true;
            }

            return false;
        }

        private bool TryGetPressureSwitch(IEnumerable<byte> commandBytes, out Selbera.Domain.Mechanics.Pressure outPressure, out Selbera.Domain.Mechanics.Pressure outActionPressure, out OpenCloseState outSwitchState)
        {
            outPressure = default(Selbera.Domain.Mechanics.Pressure);
            outActionPressure = default(Selbera.Domain.Mechanics.Pressure);
            // The state starts as Close, so a parsed switch frame never yields Unknown. A type
            // byte of 0x03 gives Open, 0x04 gives Close, and any other value or a missing byte
            // leaves Close.
            outSwitchState = OpenCloseState.Close;

            var functionSpace = commandBytes.Skip(_FunctionStartIndex).Take(_FunctionLength);

            if (functionSpace.SequenceEqual(_ReadSwitchStatusFunction))
            {
                //float1
                var floatSpace1 = commandBytes.Skip(_Float1Index).Take(_Float1Length);
                var pressure = CommandUtil.CommandBytesToSingle(floatSpace1);
                Unit pressureUnit = PressureUnit.kPa;

                //float type1
                var floatTypeSpace1 = commandBytes.Skip(_FloatType1Index).Take(_FloatType1Length);
                if (floatTypeSpace1.Count() >= 1)
                {
                    var pressureUnitByte = floatTypeSpace1.First();
                    pressureUnit = CommandUtil.CommandByteToPressureUnit(pressureUnitByte);
                }

                outPressure = new Selbera.Domain.Mechanics.Pressure((double)pressure, pressureUnit);

                //float2
                var floatSpace2 = commandBytes.Skip(_Float2Index).Take(_Float2Length);
                var actionPressure = CommandUtil.CommandBytesToSingle(floatSpace2);
                // The action pressure is always in kPa, whatever the unit byte read for the main
                // pressure says.
                outActionPressure = new Selbera.Domain.Mechanics.Pressure((double)actionPressure, PressureUnit.kPa);

                //float type2
                var floatTypeSpace2 = commandBytes.Skip(_FloatType2Index).Take(_FloatType2Length);
                if (floatTypeSpace2.Count() >= 1)
                {
                    var floatType = floatTypeSpace2.First();

                    if (floatType == 0x03)
                    {
                        outSwitchState = OpenCloseState.Open;
                    }
                    else if (floatType == 0x04)
                    {
                        outSwitchState = OpenCloseState.Close;
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Static initializers run in textual order, so each index must be declared after the
        /// fields it sums; moved above them, it would read 0. For a head of h bytes, the function
        /// occupies h+1 to h+4, float1 h+5 to h+8, type1 h+9, float2 h+10 to h+13 and type2 h+14.
        /// </summary>
        private static int _FunctionStartIndex = CommandUtil.Head.Count + 1;
        private static int _FunctionLength = 4;
        private static int _Float1Index = _FunctionStartIndex + _FunctionLength;
        private static int _Float1Length = 4;
        private static int _FloatType1Index = _Float1Index + _Float1Length;
        private static int _FloatType1Length = 1;
        private static int _Float2Index = _FloatType1Index + _FloatType1Length;
        private static int _Float2Length = 4;
        private static int _FloatType2Index = _Float2Index + _Float2Length;
        private static int _FloatType2Length = 1;

        #endregion

        #endregion
    }
}
