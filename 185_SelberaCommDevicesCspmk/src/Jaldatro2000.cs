/*
 * Drives a pressure instrument over a serial or network link through the BaseDevice communication
 * client: it frames binary commands, sends them with retries and parses the replies into
 * pressures, electrical readings, switch states and the pressure range. Most operations first call
 * Handshake, which sends the keyboard Open command until one succeeds and then remembers this in a
 * flag. Later calls skip that step until IsExist sends Close, which clears the flag. Commands go
 * through the private Execute/ExecuteResult retry loops into the public Execute(iCommand,
 * iPolicy), which holds a lock for one request–reply exchange and cuts the first head-to-tail
 * frame out of the received bytes. Successful setters cache the measure type, target pressure and
 * control mode, and GetPressureControllerData_AllData reports these back together with a two-entry
 * history of switch actions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.IO.Ports;
using Selbera.Comm.Core;
using Selbera.Comm.Commander;
using Selbera.Domain.Mechanics;
using Selbera.Comm.Data;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.Cspmk.Pressure.Data;
using Selbera.Comm.Devices.Interface;

namespace Selbera.Comm.Devices.Cspmk
{
    public class Jaldatro2000 : BaseDevice, IPressureMeasurementReadable, IPressureRangeReadable
    {
        #region Fields & Properties

        /// <summary>
        /// Significant digits used both as the reported display precision and to round the range
        /// values parsed in GetStandardDevicePressureRange.
        /// </summary>
        private const int DISPLAY_DIGITS_PRESSURE = 6;

        /// <summary>
        /// Serialises whole request–reply exchanges in Execute(iCommand, iPolicy), so replies from
        /// concurrent callers cannot interleave in the shared receive buffer.
        /// </summary>
        private Object _lock = new object();

        /// <summary>
        /// Set to true only when an Open keyboard command succeeds and to false when a Close
        /// command succeeds; Handshake resends Open only while this is false.
        /// </summary>
        private Boolean _IsKeybordLocked = false;

        /// <summary>
        /// Changed only by a successful SetMeasureItem; it selects what GetMeasureValue() and
        /// GetPressureControllerData_AllData read and how their values are interpreted.
        /// </summary>
        private MeasureType _CurrentMeasureType = MeasureType.kPa;

        /// <summary>
        /// Updated only after SetTargetPressure succeeds and reported back in the all-data
        /// snapshot; SetPressureControlMode resends it.
        /// </summary>
        private Selbera.Domain.Mechanics.Pressure _CurrentTargetPressure = Selbera.Domain.Mechanics.Pressure.Empty;
        private PressureControlMode _ControlMode = PressureControlMode.Unknown;

        /// <summary>
        /// Two-slot history of distinct switch readings: the first slot is filled first, then the
        /// second, and after that each new reading shifts the second slot into the first.
        /// </summary>
        private SwitchActionValue _FirstActionValue = SwitchActionValue.Empty;
        private SwitchActionValue _SecondActionValue = SwitchActionValue.Empty;
        private SwitchActionValue _LatestActionValue = SwitchActionValue.Empty;

        /// <summary>
        /// The setter also refreshes the cached string form, which is what change detection
        /// compares against, so the cached string must always be updated through this property.
        /// </summary>
        private SwitchActionValue LatestActionValue
        {
            get
            {
                return this._LatestActionValue;
            }
            set
            {
                this._LatestActionValue = value;
                this._LatestActionValueString = value.ToString();
            }
        }

        private string _LatestActionValueString = SwitchActionValue.Empty.ToString();

        #endregion

        #region Constructor

        /// <summary>
        /// Every constructor finishes with ConstructDefaultInfo, so name, policy and retry count
        /// are the same whichever transport is chosen.
        /// </summary>
        public Jaldatro2000(IPAddress ipAddress, Int32 port, Boolean isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }
        /// <summary>
        /// Accept TCP/IP connection instance only
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="port"></param>
        public Jaldatro2000(IPAddress ipAddress, Int32 port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }
        public Jaldatro2000(String serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }
        /// <summary>
        /// Accept serial port connection instance only
        /// </summary>
        /// <param name="serialPortName"></param>
        public Jaldatro2000(String serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None))
        {
            ConstructDefaultInfo();
        }
        /// <summary>
        /// Accept serial port(UART) and UDP connection instance.
        /// </summary>
        /// <param name="settings"></param>
        public Jaldatro2000(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Accept full implementation instance of ICommClient
        /// </summary>
        /// <param name="commInstance"></param>
        public Jaldatro2000(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// A retry count of 5 means the private Execute loops make up to six attempts, each of
        /// which may itself send up to the policy's TryCount requests.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None));
            Name = "Jaldatro2000T";
            Policy = new iPolicy(200, 50, 5);
            RetryCount = 5;
        }

        #endregion

        #region Override for BaseDevice

        public override void Initialize()
        {

        }

        /// <summary>
        /// A successful Close command also clears the keyboard flag, so the next Handshake sends
        /// Open again.
        /// </summary>
        public override Boolean IsExist()
        {
            //Set the keyboard state to detect whether device is existed.
            var r = SetKeyboardState(OpenCloseState.Close);

            return r.IsCorrect;
            
        }

        #endregion

        #region Machine Status Control

        /// <summary>
        /// Must connect device before caller, it will check "KeyboardLockState", and the status isn't right, it will set keyboard to lock
        /// </summary>
        /// <returns></returns>
        public iResponse Handshake()
        {
            // When the flag is already set, nothing is sent and a response built from an empty
            // result list is returned.
            var r = new iResponse(new List<iResult>());

            if (!_IsKeybordLocked)
            {
                var lockResult = this.SetKeyboardState(OpenCloseState.Open);

                if (!lockResult.IsCorrect)
                {
                    // On failure the responses from the attempts are kept and the error code is
                    // replaced with Fault0000.
                    r = new iResponse(lockResult.Content, iErrorCode.Fault0000);
                }
                else
                {
                    r = lockResult;
                }
            }
            return r;
        }

        /// <summary>
        /// this.SetKeyboardState(OpenCloseState.Open);
        /// this.SetKeyboardState(OpenCloseState.Close);
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public iResponse SetKeyboardState(OpenCloseState state)
        {
            // Only Open sets the flag to true; any other state value, including Empty, sends the
            // second command.
            Byte[] commandBytes = null;
            if (state == OpenCloseState.Open)
            {
                commandBytes = new Byte[] { 0x55, 0x55, 0x00, 0x03, 0x10, 0x01, 0x00, 0x12, 0xAA, 0xAA };
            }
            else
            {
                commandBytes = new Byte[] { 0x55, 0x55, 0x00, 0x03, 0x10, 0x02, 0x00, 0x11, 0xAA, 0xAA };
            }

            var r = this.Execute(commandBytes);
            if (r.IsCorrect)
            {
                // The flag changes only after a successful exchange, so a failed command leaves
                // the cached state as it was.
                _IsKeybordLocked = (state == OpenCloseState.Open);
            }

            return r;
        }


        public iResponse SetPressureMeasureMode()
        {
            // Sends Open directly instead of going through Handshake, so the command goes out even
            // when the flag is already set.
            var r = SetKeyboardState(OpenCloseState.Open);

            if (r.IsCorrect)
            {
                _ControlMode = PressureControlMode.Measuring;
            }

            return r;
        }

        public iResponse SetPressureControlMode()
        {
            // Resends whatever target the last successful SetTargetPressure stored, which is
            // Pressure.Empty if none has succeeded yet.
            var r = SetTargetPressure(_CurrentTargetPressure);

            return r;
        }

        /// <summary>
        /// Set pressure target to "PROGRAMMED" mode, after the action complete, the state control mode will be "PressureControlMode.Programmed"
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public iResponse SetTargetPressure(Selbera.Domain.Mechanics.Pressure p)
        {
            var r = Handshake();
            if (!r.IsCorrect)
            {
                return r;
            }

            var cmd = new List<Byte>(new Byte[] { 0x00, 0x07, 0x32, 0x06, 0x01 });
            // The value is sent in kPa as a 4-byte single, whatever unit the caller used.
            var targetValue = (Single)p.ToUnit(PressureUnit.kPa).Value;
            // Reverses BitConverter's host-order bytes; on a little-endian host this puts the most
            // significant byte first, e.g. 100 kPa → 100f → 42 C8 00 00.
            var targetValueBytes = BitConverter.GetBytes(targetValue).Reverse();
            cmd.AddRange(targetValueBytes);

            // Wraps the payload in the frame head, checksum and tail that GetValidData later looks
            // for in replies.
            var data = CommandUtil.AddHeadBccTail(cmd);

            var result = Execute(data);

            if (result.IsCorrect)
            {
                _CurrentTargetPressure = p;
                _ControlMode = PressureControlMode.Programmed;
            }

            return result;
        }

        public iResponse SetPressureRate(Selbera.Domain.Mechanics.Pressure p)
        {
            return null;
        }
        #endregion

        #region Measurement Read Control

        public iResponse<Selbera.Domain.Mechanics.Pressure> GetPressure()
        {
            Selbera.Domain.Mechanics.Pressure p = Selbera.Domain.Mechanics.Pressure.Empty;
            // Always reads in kPa, whatever measure type is currently selected, and takes the last
            // value of that reply.
            var result = this.GetMeasureValue(MeasureType.kPa);

            if (result.IsCorrect)
            {
                // On failure the response still carries Pressure.Empty together with the failed
                // results.
                p = new Selbera.Domain.Mechanics.Pressure(result.Result.Value, MeasureType.kPa.Unit);
            }

            return new iResponse<Selbera.Domain.Mechanics.Pressure>(result.Content, p);
        }

        public iResponse<int> GetDisplayDigits_Pressure()
        {
            // No device exchange; the digit count is the fixed constant and the result list is
            // empty.
            return new iResponse<int>(new List<iResult>(), DISPLAY_DIGITS_PRESSURE);
        }

        public iResponse<PressureRange> GetPressureRange()
        {
            var result = GetStandardDevicePressureRange();

            return result;
        }

        public iResponse<PressureControllerData_AllData> GetPressureControllerData_AllData()
        {
            // Reads with the currently selected measure type, so the number and meaning of the
            // entries depend on the last successful SetMeasureItem.
            var result = GetMeasureValues(_CurrentMeasureType);
            if (result.IsCorrect)
            {
                var data = PressureControllerData_AllData.Empty;
                data.TargetPressure = _CurrentTargetPressure;
                data.ControlMode = _ControlMode;

                var list = result.Result;
                // A successful read that yields no values falls through to the error response
                // below and does not return a partial snapshot.
                if (list.Count >= 1)
                {
                    var pValueAndUnit = list[0];

                    data.CurrentPressure = new Selbera.Domain.Mechanics.Pressure(pValueAndUnit.Value, PressureUnit.Parse(pValueAndUnit.Unit));

                    // For mA or V the second entry is the electrical reading; any extra entries
                    // are ignored.
                    if (list.Count >= 2 && (_CurrentMeasureType == MeasureType.mA || _CurrentMeasureType == MeasureType.V))
                    {
                        var eValueAndUnit = list[1];
                        data.ElectricalValue = eValueAndUnit.Value;
                        data.ElectricalUnit = eValueAndUnit.Unit;
                    }
                    else if (list.Count >= 3 && _CurrentMeasureType == MeasureType.SW)
                    {
                        var swVAU = list[1];
                        var swActionValue = new Selbera.Domain.Mechanics.Pressure(swVAU.Value, PressureUnit.Parse(swVAU.Unit));

                        var swS = list[2];
                        // The third value is truncated to an integer and cast to OpenCloseState,
                        // e.g. 1.0 → 1.
                        var swStatusValue = (OpenCloseState)(Int32)swS.Value;

                        SwitchActionValue swStatus = new SwitchActionValue(swStatusValue, swActionValue);

                        // Readings are compared through their string forms, so a repeated
                        // identical reading is not added to the history twice.
                        if (_LatestActionValueString != swStatus.ToString())
                        {
                            this.LatestActionValue = swStatus;
                            if (SwitchActionValue.IsEmpty(_FirstActionValue))
                            {
                                _FirstActionValue = swStatus;
                            }
                            else if (SwitchActionValue.IsEmpty(_SecondActionValue))
                            {
                                _SecondActionValue = swStatus;
                            }
                            else
                            {
                                // With readings A, B, C arriving in that order, the history ends
                                // as first = B and second = C.
                                _FirstActionValue = _SecondActionValue;
                                _SecondActionValue = swStatus;
                            }
                        }

                        data.ElectricalValue = swVAU.Value;
                        data.ElectricalUnit = swS.Unit;
                        data.SwitchValue = new SwitchValue(swStatusValue, _FirstActionValue, _SecondActionValue);
                    }
                    

                    return new iResponse<PressureControllerData_AllData>(result.Content, data);
                }
            }


            // Reached when the read failed or returned no values; it carries the read's error code
            // and results.
            return new iResponse<PressureControllerData_AllData>(result.Content, result.ErrorCode);
        }

        public iResponse SetMeasureItem(MeasureType measureType)
        {
            var r = Handshake();

            if (!r.IsCorrect)
            {
                return r;
            }

            // The switch command comes from the measure type itself; the cached type changes only
            // if the device accepts it.
            var result = Execute(measureType.SwitchMeasureTypeCommand);

            if (result.IsCorrect)
            {
                _CurrentMeasureType = measureType;
            }

            return result;
        }

        public iResponse<ValueAndUnit> GetMeasureValue()
        {
            // Uses the cached measure type, which stays kPa until SetMeasureItem succeeds.
            var r = this.GetMeasureValue(_CurrentMeasureType);

            return r;
        }

        public iResponse<OpenCloseState> GetSwitchValue()
        {
            OpenCloseState overBrust = OpenCloseState.Empty;

            var result = GetMeasureValue(MeasureType.SW);
            if (result.IsCorrect)
            {
                // Takes the last value of the SW reply and truncates it to an integer state; on
                // failure OpenCloseState.Empty is returned.
                overBrust = (OpenCloseState)(int)result.Result.Value;
            }

            return new iResponse<OpenCloseState>(result.Content, overBrust);
        }

        public iResponse<ValueAndUnit> GetMeasureValue(MeasureType measureType)
        {
            ValueAndUnit vs = default(ValueAndUnit);

            var result = GetMeasureValues(measureType);

            if (result.IsCorrect)
            {
                var rs = result.Result;
                // When several values are returned only the last one is kept; an empty list gives
                // default(ValueAndUnit).
                vs = rs.LastOrDefault();
            }

            return new iResponse<ValueAndUnit>(result.Content, vs);
        }

        public iResponse<List<ValueAndUnit>> GetMeasureValues(MeasureType measureType)
        {
            var r = Handshake();

            if (!r.IsCorrect)
            {
                // The handshake's results are returned with Fault0000, and no read command is
                // sent.
                return new iResponse<List<ValueAndUnit>>(r.Content, iErrorCode.Fault0000);
            }

            var result = new List<ValueAndUnit>();

            // Parsing of the reply bytes is delegated to the measure type, which also provides the
            // read command.
            var iResult = ExecuteResult(measureType.ReadMeasureValueCommand);
            if (iResult.IsCorrect)
            {
                var data = iResult.Data;
                result = measureType.GetMeasureValue(data);
            }

            // Only the read result goes into the response content; the handshake results are not
            // included. A failed read gives an empty list.
            return new iResponse<List<ValueAndUnit>>(new List<iResult>() { iResult }, result);
        }

        #endregion

        #region Device Control

        /// <summary>
        /// Reads the pressure range (minimum and maximum, in kPa) of the device.
        /// </summary>
        public iResponse<PressureRange> GetStandardDevicePressureRange()
        {
            var r = Handshake();

            if (!r.IsCorrect)
            {
                return new iResponse<PressureRange>(r.Content, iErrorCode.Fault0000);
            }

            var commandBytes = new Byte[] { 0x55, 0x55, 0x00, 0x03, 0x32, 0x01, 0x01, 0x31, 0xAA, 0xAA };
            var responseHead = new Byte[] { 0x0B, 0x32, 0x01, 0x01 };

            var result = ExecuteResult(commandBytes);
            if (result.IsCorrect)
            {
                var data = result.Data;
                // Removes the frame's head, address, checksum and tail, leaving the function bytes
                // followed by the payload.
                var dataBlock = CommandUtil.RemoveHeadAddressBccTail(data);
                var dataContent = dataBlock.ToList();

                var receiveHead = dataContent.Take(responseHead.Length).ToList();

                // A reply whose function bytes differ from the expected ones is rejected with a
                // default error code, even though the exchange itself succeeded.
                if (!receiveHead.SequenceEqual(responseHead))
                {
                    return new iResponse<PressureRange>(new List<iResult>() { result }, new iErrorCode());
                }

                dataContent = CommandUtil.RemoveFunctionBytes(dataContent, responseHead);

                // After the function bytes the payload holds two 4-byte singles, maximum first and
                // minimum second.
                var bytesPerRow = 4;
                var maxRange = dataContent.Take(bytesPerRow);
                var minRange = dataContent.Skip(bytesPerRow).Take(bytesPerRow);

                // Formatting with G6 and parsing again rounds the single to six significant digits
                // before widening, e.g. 0.1f gives "0.1" → 0.1 and not 0.100000001490116.
                double maxValue = Double.Parse(CommandUtil.CommandBytesToSingle(maxRange).ToString("G" + DISPLAY_DIGITS_PRESSURE));
                double minValue = Double.Parse(CommandUtil.CommandBytesToSingle(minRange).ToString("G" + DISPLAY_DIGITS_PRESSURE));

                return new iResponse<PressureRange>(new List<iResult>() { result }, new PressureRange(minValue, maxValue, PressureUnit.kPa));
            }
            else
                return new iResponse<PressureRange>(new List<iResult>() { result }, new iErrorCode());
        }

        #endregion

        #region Core Communication Implementation

        /// <summary>
        /// Tries up to RetryCount + 1 times, 300 ms apart, and collects every attempt's result so
        /// that the caller sees the whole history.
        /// </summary>
        private iResponse Execute(Byte[] cmd)
        {
            var rs = new List<iResult>();
            var finalErrorCode = new iErrorCode();
            var retry = 0;
            do
            {
                var r = Execute(new iBinaryCommand(cmd), this.Policy);
                rs.Add(r);
                //早退出优化
                if (r.IsCorrect)
                {
                    // Returns at the first success; earlier failed attempts stay in the response
                    // content.
                    return new iResponse(rs);
                }

                retry++;
                if (retry > this.RetryCount)
                {
                    // With RetryCount 5 this is reached after the sixth failure, and the response
                    // carries Fault3004.
                    finalErrorCode = iErrorCode.Fault3004;
                    break;
                }

                System.Threading.Thread.Sleep(300);
            }
            while (true);

            return new iResponse(rs, finalErrorCode);
        }
        /// <summary>
        /// Same retry pattern as Execute(Byte[]) but returns only the last attempt's result, so
        /// failures before a success are dropped.
        /// </summary>
        private iResult ExecuteResult(IEnumerable<Byte> cmd)
        {
            var r = new iResult();
            var retry = 0;
            do
            {
                r = Execute(new iBinaryCommand(cmd.ToArray()), this.Policy);
                //早退出优化
                if (r.IsCorrect)
                {
                    return r;
                }

                retry++;
                if (retry > this.RetryCount)
                {
                    break;
                }

                System.Threading.Thread.Sleep(300);
            }
            while (true);

            return r;
        }

        /// <summary>
        /// compared with a specific "Policy", return valid data no matter what kind of data it is.
        /// </summary>
        /// <param name="command"></param>
        /// <param name="policy"></param>
        /// <returns></returns>
        public iResult Execute(iCommand command, iPolicy policy)
        {
            // A command without data returns an empty result without touching the link.
            if (command.Data == null) return new iResult();

            lock (_lock)
            {
                // Opens the link on first use; if Connect fails, an empty result is returned
                // without sending anything.
                if (!CommInstance.IsOpen)
                {
                    if (!CommInstance.Connect())
                    {
                        return new iResult();
                    }
                }

                // At least one request is always sent, even with a policy TryCount of zero or
                // less.
                var all = policy.TryCount;
                if (all < 1)
                    all = 1;

                var count = 0;
                while (count < all)
                {
                    //　４、发送读数据报文
                    //　５、接收仪器返回的响应数据，校验数据
                    //　５．１读取数据，判断数据是否可用
                    //　５．２如果数据校验成功，则退出
                    //　５．３否则回到４
                    count++;
                    //Clear the receive buffer to adds in case of "request and respond" relationship is broken
                    CommInstance.ClearAllBuffer();
                    //Send request command
                    CommInstance.Write(command.Data);
                    //It has already received corrected data and ready to exit or not.
                    DateTime reqAt = DateTime.Now;
                    DateTime lastByteReceivedAt = DateTime.Now;
                    var hasReceivedData = false;


                    // Starts empty on each try, so bytes from an earlier try are never combined
                    // with the new reply.
                    var receiveBuffer = new List<Byte>();
                    do
                    {
                        //check the data has arrived or not
                        System.Threading.Thread.Sleep(10);

                        if (CommInstance.Available > 0)
                        {
                            Byte[] buff = null;
                            var receiveCount = CommInstance.Read(out buff);
                            if (receiveCount > 0)
                            {
                                receiveBuffer.AddRange(buff);
                                lastByteReceivedAt = DateTime.Now;

                                if (!hasReceivedData)
                                    hasReceivedData = true;

                                Byte[] res = null;
                                // The whole buffer is checked again after every read, so a frame
                                // split across several reads is recognised once its tail arrives.
                                if (GetValidData(receiveBuffer.ToArray(), policy, out res))
                                {
                                    return new iResult(CommInstance, command, policy, res);
                                }
                            }
                        }

                        //exit the RequestTimeOut/ReceiveIdleTimeOut loop and try again
                        if (!hasReceivedData)
                        {
                            //no response yet: stop waiting after the request timeout
                            if ((DateTime.Now - reqAt).TotalMilliseconds > policy.RequestTimeOut)
                            {
                                // With no reply within RequestTimeOut milliseconds of sending,
                                // this try ends and the request is sent again if tries remain.
                                break;
                            }
                        }
                        else
                        {
                            // Once bytes have arrived, the wait ends when the line has been idle
                            // for ReceiveIdleTimeOut milliseconds rather than when the request
                            // timeout is reached.
                            if ((DateTime.Now - lastByteReceivedAt).TotalMilliseconds > policy.ReceiveIdleTimeOut)
                            {
                                if (receiveBuffer.Count > 0)
                                    return new iResult(CommInstance, command, policy, receiveBuffer.ToArray());

                                break;
                            }
                        }
                    }
                    while (true);
                }
            }

            // Reached after every try timed out without data; the result carries the command and
            // policy but no response bytes.
            return new iResult(CommInstance, command, policy);
        }

        /// <summary>
        /// Get correct data of response, no matter on "TryCount" or not.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="policy"></param>
        /// <returns></returns>
        private Boolean GetValidData(Byte[] data, iPolicy policy, out Byte[] validData)
        {
            validData = null;
            if (data == null || data.Length == 0)
                return false;

            // The tail is searched only from the head's position onward, so a tail sequence before
            // the first head is ignored.
            var headOffset = CommandUtil.FirstIndexOfSequence(data, CommandUtil.Head);
            var tailOffset = CommandUtil.FirstIndexOfSequence(data, CommandUtil.Tail, headOffset);

            var startOffset = headOffset;
            // The length runs from the start of the head through the end of the tail, e.g. head at
            // 2, tail at 10 and a 2-byte tail give 10 bytes starting at index 2.
            var usedBuffLength = tailOffset - headOffset + CommandUtil.Tail.Count;
            // Only the first complete frame is returned; any bytes after its tail are discarded.
            if (headOffset >= 0 && tailOffset > 0)
            {
                var validDataList = data.Skip(startOffset).Take(usedBuffLength).ToList();

                validData = validDataList.ToArray();

                return true;
            }
            else
            {
                return false;
            }

        }

        #endregion
    }
}
