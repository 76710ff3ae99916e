/*
 * Drives a temperature controller over a 9600-baud, 8-data-bit, no-parity, one-stop-bit serial
 * link using fixed 14-byte binary frames. Each frame holds the device address twice (as 128 plus
 * Addr), a command letter, a sub-code, eight data bytes and a two-byte additive checksum. Each
 * command method builds a frame and passes it to the private Execute. Execute sends the frame
 * through the base device's Execute and resends it when the reply length is wrong. It decodes a
 * matching 14-byte reply into the shared cur* string fields, which the read methods then turn into
 * typed results.
 */
using System;
using System.Collections.Generic;
using Selbera.Comm.Commander;

using Thermology = Selbera.Domain.Thermology;
using DataCommon = Selbera.Comm.Data.Common;
using System.IO.Ports;
using System.Threading;


namespace Selbera.Comm.Devices.CF21
{
    /// <summary>
    /// Keeps the last known controller state as strings. Execute overwrites these fields while
    /// decoding a reply, and Start, Stop and SetTargetTemperature also write them before sending.
    /// </summary>
    public class CF21Base : BaseDevice
    {
        /// <summary>
        /// Target temperature in °C, taken from reply bytes 6–8 divided by 100, or from the
        /// argument of SetTargetTemperature.
        /// </summary>
        public string curSv { get; set; }
        /// <summary>
        /// Measured temperature in °C, taken from reply bytes 9–11 divided by 100.
        /// </summary>
        public string curPv { get; set; }
        /// <summary>
        /// Lower seven bits of reply byte 4, so 0–127. GetCurrentControlData reports it as heating
        /// power.
        /// </summary>
        public string curOut { get; set; }
        /// <summary>
        /// "1" or "0": the top bit of reply byte 4. Start and Stop also set it directly.
        /// </summary>
        public string curRun { get; set; }

        /// <summary>
        /// Each frame build parses this with int.Parse. Non-numeric text throws, and a value above
        /// 127 makes Convert.ToByte throw, because 128 plus the value would exceed 255.
        /// </summary>
        public string Addr { get; set; }

        #region commands

        /// <summary>
        /// Builds a new read frame on every access: sub-code 1 with all eight data bytes zero.
        /// Execute's decoding of the reply fills curSv, curPv, curOut and curRun.
        /// </summary>
        byte[] GetDeviceInfoCmd
        {
            get
            {
                byte[] infostring = new byte[14];
                infostring[0] = Convert.ToByte(128 + int.Parse(Addr));
                infostring[1] = Convert.ToByte(128 + int.Parse(Addr));
                infostring[2] = Convert.ToByte(82); //R 52
                infostring[3] = Convert.ToByte(1);
                infostring[4] = Convert.ToByte(0);
                infostring[5] = Convert.ToByte(0);
                infostring[6] = Convert.ToByte(0);
                infostring[7] = Convert.ToByte(0);
                infostring[8] = Convert.ToByte(0);
                infostring[9] = Convert.ToByte(0);
                infostring[10] = Convert.ToByte(0);
                infostring[11] = Convert.ToByte(0);
                // The checksum is the plain sum of bytes 0–11. Its largest value is 12 × 255 =
                // 3060, so "X4" always yields exactly four hex digits.
                int sum = 0;
                for (int i = 0; i < 12; i++)
                {
                    sum += infostring[i];
                }
                // The high byte goes first. Example with Addr 125: 253 + 253 + 82 + 1 = 589 =
                // 0x024D, so bytes 12 and 13 are 0x02 and 0x4D.
                infostring[12] = Convert.ToByte(sum.ToString("X4").Substring(0, 2), 16);
                infostring[13] = Convert.ToByte(sum.ToString("X4").Substring(2, 2), 16);
                return infostring;
            }
        }

        #endregion

        /// <summary>
        /// Uses device address 125. The cur* fields start at "0" so the double.Parse calls in the
        /// read methods have text to parse.
        /// </summary>
        public CF21Base(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(true, true, true, 9600, 8, StopBits.One, Parity.None))
        {
            curSv = "0";
            curPv = "0";
            curOut = "0";
            curRun = "0";


            Addr = "125";
            ConstructDefaultInfo();
        }

        public CF21Base(string serialPortName, int addr)
            : base(serialPortName, new DefaultDeviceCommSettings(true, true, true, 9600, 8, StopBits.One, Parity.None))
        {
            curSv = "0";
            curPv = "0";
            curOut = "0";
            curRun = "0";

            Addr = addr.ToString();
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Re-applies the same serial settings the constructor passed to the base class, then sets
        /// identity and timing defaults. It is virtual and runs from the constructor, so an
        /// override runs before a subclass constructor body.
        /// </summary>
        public virtual void ConstructDefaultInfo()
        {
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(true, true, true, 9600, 8, StopBits.One, Parity.None));

            Name = "CF21";
            SN = String.Empty;
            Tag = new object();
            Policy = new iPolicy();
            Policy.RequestTimeOut = 3000;
            Policy.TryCount = 3;
            // Execute's loop sends the frame up to RetryCount + 1 times: three sends with the
            // value 2.
            RetryCount = 2;
            RetryTimeSpan = 300;
        }

        #region 一般コマンド

        /// <summary>
        /// コマンド実行
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        private iResponse Execute(byte[] cmd)
        {
            // Every attempt's result is kept in this list, so the returned response carries all
            // replies, not just the last one.
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            int _iRetryCount = 0;
            do
            {
                // Delegates the actual send and receive to the base device's Execute, which uses
                // Policy's timeout and try count.
                iResult iR = Execute(new iBinaryCommand(cmd), Policy);
                result.Add(iR);

                // A reply that is not exactly 14 bytes gets error -9999 and falls through to the
                // retry step below.
                if (iR.Data.Length != 14)
                {
                    errorCode = new iErrorCode("-9999"); ;
                }
                else
                {
                    bool isValiedData = true;
                    // Bytes 0–3 of the reply must echo the command: both address bytes, the
                    // command letter and the sub-code.
                    for (int j = 0; j < 4; j++)
                    {
                        if (iR.Data[j] != cmd[j])
                        {
                            isValiedData = false;
                            errorCode = new iErrorCode("-9998");
                            break;
                        }
                    }

                    if (isValiedData)
                    {
                        try
                        {
                            // Example: byte 4 = 0x8A gives "10001010", so curRun is "1" and curOut
                            // is 0b0001010 = 10.
                            string byte4 = Convert.ToString(iR.Data[4], 2).PadLeft(8, '0');
                            curRun = byte4.Substring(0, 1);
                            curOut = Convert.ToInt32(byte4.Substring(1, 7), 2).ToString();

                            // Three bytes are read as one big-endian 24-bit unsigned value in
                            // hundredths of a degree. Example: 0x00 0x09 0xC4 = 2500, giving curSv
                            // "25".
                            string sv = Convert.ToString(iR.Data[6], 2).PadLeft(8, '0') +
                                Convert.ToString(iR.Data[7], 2).PadLeft(8, '0') +
                                Convert.ToString(iR.Data[8], 2).PadLeft(8, '0');

                            curSv = ((double)Convert.ToInt32(sv, 2) / 100).ToString();

                            string pv = Convert.ToString(iR.Data[9], 2).PadLeft(8, '0') +
                                Convert.ToString(iR.Data[10], 2).PadLeft(8, '0') +
                                Convert.ToString(iR.Data[11], 2).PadLeft(8, '0');

                            curPv = ((double)Convert.ToInt32(pv, 2) / 100).ToString();
                        }
                        catch
                        {
                            errorCode = new iErrorCode("-9997");
                            _iRetryCount++;
                            if (_iRetryCount > this.RetryCount)
                                break;
                        }
                    }
                    return new iResponse(result);
                }
                // Only the wrong-length path reaches this point. After RetryCount extra attempts
                // the loop ends, and each resend waits a fixed 300 ms first.
                _iRetryCount++;
                if (_iRetryCount > this.RetryCount)
                    break;
                Thread.Sleep(300);
            } while (true);
            // Returns every collected result together with the last error code that was set.
            return new iResponse(result, errorCode);
        }


        /// <summary>
        /// Sends a read frame and reports whether Execute judged the reply correct.
        /// </summary>
        public override bool IsExist()
        {
            iResponse ir = Execute(GetDeviceInfoCmd);
            return ir.IsCorrect;
        }

        #endregion

        /// <summary>
        /// 現在の温度取得
        /// </summary>
        /// <returns></returns>
        public iResponse<DataCommon.TemperatureControllerProcessValue> GetCurrentControlData()
        {
            byte[] cmd = GetDeviceInfoCmd;
            iResponse ir = Execute(cmd);
            if (!ir.IsCorrect)
                return new iResponse<DataCommon.TemperatureControllerProcessValue>(ir.Content, ir.IsCorrect, ir.ErrorCode, new DataCommon.TemperatureControllerProcessValue());
            else
            {
                DataCommon.TemperatureControllerProcessValue result = new DataCommon.TemperatureControllerProcessValue();
                // Builds the result from the cur* fields that Execute sets while decoding. Only a
                // "0" run flag counts as Off; any other value counts as On.
                result.ControlState = curRun == "0" ? DataCommon.ControllingTemperatureState.Off : DataCommon.ControllingTemperatureState.On;
                result.DiffTemperature = Thermology.Temperature.Empty;

                // curOut is the raw 0–127 output value from byte 4, passed through without
                // scaling.
                result.HeatingPower = double.Parse(curOut);
                result.MeasureTemperature = new Thermology.Temperature(double.Parse(curPv), Thermology.TemperatureUnit.C);
                return new iResponse<DataCommon.TemperatureControllerProcessValue>(ir.Content, result);
            }
        }

        /// <summary>
        /// 温度セット
        /// </summary>
        /// <param name="t">温度</param>
        /// <returns></returns>
        public iResponse SetTargetTemperature(Thermology.Temperature t)
        {
            // curSv is written before the frame is sent, so it holds the requested value even if
            // the device does not answer.
            double value = t.ToUnit(Thermology.TemperatureUnit.C).Value;
            curSv = value.ToString();
            // The cast truncates toward zero. Example: 25.5 °C becomes 2550.
            int intvalue = (int)(value * 100);
            // The value is written as sixteen hex digits and split into eight big-endian data
            // bytes. Example: 2550 → "00000000000009F6", so bytes 4–11 are 00 00 00 00 00 00 09
            // F6.
            string strvalue = intvalue.ToString("X16");

            byte[] infostring = new byte[14];
            infostring[0] = Convert.ToByte(128 + int.Parse(Addr));//デバイス番号
            infostring[1] = Convert.ToByte(128 + int.Parse(Addr));//デバイス番号2
            infostring[2] = Convert.ToByte(67); //C 043
            // Sub-code 2 marks a target-temperature write.
            infostring[3] = Convert.ToByte(2);
            infostring[4] = Convert.ToByte(strvalue.Substring(0, 2), 16);
            infostring[5] = Convert.ToByte(strvalue.Substring(2, 2), 16);
            infostring[6] = Convert.ToByte(strvalue.Substring(4, 2), 16);
            infostring[7] = Convert.ToByte(strvalue.Substring(6, 2), 16);
            infostring[8] = Convert.ToByte(strvalue.Substring(8, 2), 16);
            infostring[9] = Convert.ToByte(strvalue.Substring(10, 2), 16);
            infostring[10] = Convert.ToByte(strvalue.Substring(12, 2), 16);
            infostring[11] = Convert.ToByte(strvalue.Substring(14, 2), 16);
            int sum = 0;
            for (int i = 0; i < 12; i++)
            {
                sum += infostring[i];
            }
            infostring[12] = Convert.ToByte(sum.ToString("X4").Substring(0, 2), 16);
            infostring[13] = Convert.ToByte(sum.ToString("X4").Substring(2, 2), 16);
            return Execute(infostring);
        }

        /// <summary>
        /// 温度取得
        /// </summary>
        /// <returns></returns>
        public iResponse<Thermology.Temperature> GetCurrentSetTemperature()
        {
            // This sends a full read and returns curSv in °C, so the value comes from the device's
            // reply rather than from a cached setting.
            iResponse ir = Execute(GetDeviceInfoCmd);
            if (!ir.IsCorrect)
                return new iResponse<Thermology.Temperature>(ir.Content, ir.ErrorCode);
            else
                return new iResponse<Thermology.Temperature>(ir.Content, new Thermology.Temperature(double.Parse(curSv), Thermology.TemperatureUnit.C));
        }

        /// <summary>
        /// run
        /// </summary>
        /// <returns></returns>
        public iResponse Start()
        {
            // The run flag is set locally before sending, whatever the device replies.
            curRun = "1";
            byte[] infostring = new byte[14];
            infostring[0] = Convert.ToByte(128 + int.Parse(Addr));//デバイス番号2
            infostring[1] = Convert.ToByte(128 + int.Parse(Addr));//デバイス番号
            infostring[2] = Convert.ToByte(67); //C 043
            // Sub-code 3 is the run/stop command. Only data byte 11 differs between Start and
            // Stop.
            infostring[3] = Convert.ToByte(3);
            infostring[4] = Convert.ToByte(0);
            infostring[5] = Convert.ToByte(0);
            infostring[6] = Convert.ToByte(0);
            infostring[7] = Convert.ToByte(0);
            infostring[8] = Convert.ToByte(0);
            infostring[9] = Convert.ToByte(0);
            infostring[10] = Convert.ToByte(0);
            // 1 in the last data byte requests run.
            infostring[11] = Convert.ToByte(1);
            int sum = 0;
            for (int i = 0; i < 12; i++)
            {
                sum += infostring[i];
            }
            infostring[12] = Convert.ToByte(sum.ToString("X4").Substring(0, 2), 16);
            infostring[13] = Convert.ToByte(sum.ToString("X4").Substring(2, 2), 16);
            return Execute(infostring);
        }

        /// <summary>
        /// 温度制御停止
        /// </summary>
        /// <returns></returns>
        public iResponse Stop()
        {
            // The run flag is cleared locally before sending, whatever the device replies.
            curRun = "0";
            byte[] infostring = new byte[14];
            infostring[0] = Convert.ToByte(128 + int.Parse(Addr));//デバイス番号2
            infostring[1] = Convert.ToByte(128 + int.Parse(Addr));//デバイス番号
            infostring[2] = Convert.ToByte(67); //C 043
            infostring[3] = Convert.ToByte(3);
            infostring[4] = Convert.ToByte(0);
            infostring[5] = Convert.ToByte(0);
            infostring[6] = Convert.ToByte(0);
            infostring[7] = Convert.ToByte(0);
            infostring[8] = Convert.ToByte(0);
            infostring[9] = Convert.ToByte(0);
            infostring[10] = Convert.ToByte(0);
            // 0 in the last data byte requests stop.
            infostring[11] = Convert.ToByte(0);
            int sum = 0;
            for (int i = 0; i < 12; i++)
            {
                sum += infostring[i];
            }
            infostring[12] = Convert.ToByte(sum.ToString("X4").Substring(0, 2), 16);
            infostring[13] = Convert.ToByte(sum.ToString("X4").Substring(2, 2), 16);
            return Execute(infostring);
        }
    }
}
