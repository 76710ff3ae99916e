/*
 * Drives a calibrator over a text command protocol. Most public calls build a command string, send
 * it through OnExecute, Execute or ExetuteNonQuery, and parse the comma-separated reply in a
 * lambda that sets an iErrorCode and returns whether the reply is acceptable. The iResult of every
 * exchange is gathered into the returned iResponse, so failed attempts stay visible to the caller.
 * Output settings are verified by reading OUT? back, while operate and standby transitions are
 * verified by decoding ISR? into an ISR struct in GetISR. The retry loops share RetryCount and
 * RetryTimeSpan from ConstructDefaultInfo, and GetName and GetSN store what they read into Name
 * and SN.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Threading;
using System.Net;
using System.IO.Ports;
using Selbera.Comm.Core;
using Selbera.Comm.Data;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using System.Runtime.InteropServices;
using Selbera.Comm.Commander;
using Selbera.Comm.Data.Fluke5720;
namespace Selbera.Comm.Devices
{
    [Serializable]
    public class Fluke57XXA_ACal : FlukeBaseDevice
    {
        #region 构造函数
        public Fluke57XXA_ACal(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        public Fluke57XXA_ACal(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        public Fluke57XXA_ACal(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// This serial constructor passes 9600 baud, 8 data bits, one stop bit and no parity to the
        /// base. These are the same values that ConstructDefaultInfo registers as the defaults.
        /// </summary>
        public Fluke57XXA_ACal(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None))
        {
            ConstructDefaultInfo();
        }

        public Fluke57XXA_ACal(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        public Fluke57XXA_ACal(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Every constructor calls this after its base constructor, so these property values are
        /// the ones an instance starts with. RetryCount 0 makes the retry loops in
        /// GetOperationState, Operate and Standby run a single pass. RetryTimeSpan is the
        /// Thread.Sleep pause in milliseconds between passes.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            SetDefaultDeviceCommSettings(
                new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None));

            Name = "Fluke5700";
            SN = string.Empty;
            Tag = new object();
            Policy = new iPolicy(3000, 100, 1);
            CmdPostfixs = new char[] { '\n' };

            RetryCount = 0;
            RetryTimeSpan = 300;
        }
        #endregion

        /// <summary>
        /// Sends nothing to the instrument.
        /// </summary>
        public override void Initialize()
        {
        }

        /// <summary>
        /// *IDN?
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetDevType()
        {
            // The *IDN? reply must split into at least four comma fields; otherwise the result is
            // empty and the error is Fault2001. The first two fields are joined with no separator,
            // so "FLUKE,5720A,123,1.0" yields "FLUKE5720A", which is the form isFluke5700 tests.
            AnalyseReturnValueHandler_Fluke<string> parser = (string returnValue, out string result, out iErrorCode errorCode) =>
                {
                    string[] results = returnValue.Split(',');
                    if (results.Length < 4)
                    {
                        result = string.Empty;
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                    else
                    {
                        result = results[0] + results[1];
                        errorCode = iErrorCode.Empty;
                        return true;
                    }
                };
            return OnExecute<string>(parser, "*IDN?");
        }

        public iResponse<string> GetSerialNumber()
        {
            // Uses the same *IDN? query as GetDevType but keeps the third field, so
            // "FLUKE,5720A,123,1.0" yields "123".
            AnalyseReturnValueHandler_Fluke<string> parser = (string returnValue, out string result, out iErrorCode errorCode) =>
                {
                    string[] results = returnValue.Split(',');
                    if (results.Length < 4)
                    {
                        errorCode = iErrorCode.Fault2001;
                        result = string.Empty;
                        return false;
                    }
                    else
                    {
                        result = results[2];
                        errorCode = iErrorCode.Empty;
                        return true;
                    }
                };
            return OnExecute<string>(parser, "*IDN?");
        }

        /// <summary>
        /// OPER?
        /// </summary>
        /// <returns></returns>
        public iResponse<OperateStandbyState> GetOperationState()
        {
            List<iResult> results = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            // Makes RetryCount + 1 attempts, which is a single ISR? query with the default of 0.
            // The Content of every attempt, failed ones included, is appended to results.
            for (int i = 0; i <= this.RetryCount; i++)
            {
                var response = this.GetISR();
                results.AddRange(response.Content);

                // Any correctly decoded register ends the loop. The OPER flag alone decides
                // between Operate and Standby.
                if (response.IsCorrect)
                    return new iResponse<OperateStandbyState>(results, response.Result.OPER ? OperateStandbyState.Operate : OperateStandbyState.Standby);
                else
                    errorCode = response.ErrorCode;

                if (i < this.RetryCount)
                    Thread.Sleep(this.RetryTimeSpan);
            }

            // Reached only when every attempt failed. It carries the error code of the last
            // attempt and OperateStandbyState.Empty.
            return new iResponse<OperateStandbyState>(results, errorCode, OperateStandbyState.Empty);
        }

        public iResponse SetOperationState(OperateStandbyState state)
        {
            if (state == OperateStandbyState.Operate)
                return this.Operate();
            else
                return this.Standby();
        }

        public iResponse Operate()
        {
            List<iResult> results = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            for (int i = 0; i <= this.RetryCount; i++)
            {
                // k runs 2, 1, 0, so each outer pass sends the command three times but checks the
                // state after only the first two sends. The third send ends the pass with
                // Fault3002 and no check.
                for (int k = 2; k >= 0; k--)
                {
                    results.Add(this.ExetuteNonQuery("*CLS;OPER;OUT?"));
                    // Waits 2000 ms after each send before reading the register, so one full outer
                    // pass takes at least six seconds.
                    System.Threading.Thread.Sleep(2000);

                    if (k <= 0)
                    {
                        errorCode = iErrorCode.Fault3002;
                        break;
                    }

                    var response = GetOperationState();
                    results.AddRange(response.Content);

                    if (response.IsCorrect)
                    {
                        // A correct read that still shows Standby is recorded as Fault3002, and
                        // the next send is made.
                        if (response.Result == OperateStandbyState.Operate)
                            return new iResponse(results);
                        else
                            errorCode = iErrorCode.Fault3002;
                    }
                    else
                        errorCode = response.ErrorCode;
                }

                if (i < this.RetryCount)
                    Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(results, errorCode);
        }

        public iResponse Standby()
        {
            List<iResult> results = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            for (int i = 0; i <= this.RetryCount; i++)
            {
                // Follows the same three-send, two-check pattern as Operate, but with no wait
                // between sending and checking.
                for (int k = 2; k >= 0; k--)
                {
                    // The line also issues *RST after STBY, so a successful standby leaves the
                    // instrument reset. Success only requires ISR? to show OPER cleared.
                    results.Add(this.ExetuteNonQuery("*CLS;STBY;*RST"));

                    if (k <= 0)
                    {
                        errorCode = iErrorCode.Fault3002;
                        break;
                    }
                    var response = this.GetOperationState();
                    results.AddRange(response.Content);

                    if (response.IsCorrect)
                    {
                        if (response.Result == OperateStandbyState.Standby)
                            return new iResponse(results);
                        else
                            errorCode = iErrorCode.Fault3002;
                    }
                    else
                        errorCode = response.ErrorCode;
                }
                if (i < this.RetryCount)
                    Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(results, errorCode);
        }


        /// <summary>
        /// OUT {Value}A,0HZ;*CLS;OPER;OUT?    '这里必须带OUT?，因为ISR?里无法查询电流
        /// 0.0003 A
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public iResponse SetSourceValue_A(Current value)
        {
            // Sent as an AC current at 0 Hz. For example, 0.0003 A becomes "OUT
            // 0.0003A,0HZ;*CLS;OPER;OUT?", and the readback must report unit A and a frequency
            // within 1e-10 of 0.
            return SetSourceValue_AC_Current(value, new Frequency(0, FrequencyUnit.Hz));
        }

        /// <summary>
        /// OUT {Value}V,0HZ;*CLS;OPER;OUT?     '这里必须带OUT?，因为ISR?里无法查询电压
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public iResponse SetSourceValue_V(Voltage value)
        {
            // Sent as an AC voltage at 0 Hz, so the readback must report unit V and a frequency of
            // 0 within 1e-10.
            return SetSourceValue_AC_Voltage(value, new Frequency(0, FrequencyUnit.Hz));
        }

        /// <summary>
        /// OUT {Value}OHM,0HZ;*CLS;OPER;OUT?        '这里必须带OUT?，因为ISR?里无法查询欧姆
        /// 11 OHM
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public iResponse SetSourceValue_OHM(Resistance value)
        {
            AnalyseReturnValueHandler_Fluke_Check<Resistance> callback =
                (string returnValue, Resistance otherParameter, out iErrorCode errorCode) =>
                {
                    errorCode = iErrorCode.Empty;
                    string[] values = returnValue.Split(',');

                    // Needs at least three fields. The third field, the frequency, is not examined
                    // for resistance.
                    if (values.Length < 3)
                    {
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }

                    double returnRValue;
                    // The readback passes if the unit is OHM and the relative deviation is under
                    // 5%. For example, with 100 Ω requested, 96 passes (0.04) and 94 fails (0.06).
                    // The deviation is taken in either direction, so a readback more than 5% higher
                    // also fails. A requested value of 0 or below skips the tolerance check.
                    if (values[1] == "OHM" && iAnalyzer.ICStringToDouble(values[0], out returnRValue) &&
                            (otherParameter.Value <= 0 || Math.Abs((otherParameter.ToUnit(ResistanceUnit.Ohm).Value - returnRValue) / otherParameter.ToUnit(ResistanceUnit.Ohm).Value) < 0.05)
                        )
                    {
                        return true;
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                        return false;
                    }
                };

            List<iResult> results = new List<iResult>();

            // InvariantCulture keeps the decimal point as '.'. This matters because ',' separates
            // the fields, and a locale that writes 1.5 as "1,5" would split the value in two.
            iResponse response = OnExecute<Resistance>(callback,
                string.Format(CultureInfo.InvariantCulture, "OUT {0}OHM,0HZ;*CLS;OPER;OUT?", value.ToUnit(ResistanceUnit.Ohm).Value), value);
            results.AddRange(response.Content);

            if (!response.IsCorrect)
                return new iResponse(results, response.ErrorCode);
            return new iResponse(results);
        }

        /// <summary>
        /// OUT {Value}V,{value}HZ;*CLS;OPER;OUT?     '这里必须带OUT?，因为ISR?里无法查询电压与频率
        /// </summary>
        /// <param name="voltage"></param>
        /// <param name="frequency"></param>
        /// <returns></returns>
        public iResponse SetSourceValue_AC_Voltage(Voltage voltage, Frequency frequency)
        {
            AnalyseReturnValueHandler_Fluke_Check<Tuple<Voltage, Frequency>> parser =
                (string returnValue, Tuple<Voltage, Frequency> otherParameter, out iErrorCode errorCode) =>
                {
                    errorCode = iErrorCode.Empty;
                    string[] values = returnValue.Split(',');
                    if (values.Length < 3)
                    {
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }

                    double returnVValue, returnFValue;
                    // Both checks use an absolute tolerance of 1e-10, and the unit must be exactly
                    // "V". For example, a request of 10 V at 1000 Hz passes on "10,V,1000" but
                    // fails with Fault3002 on "10.001,V,1000" or "10,MV,1000".
                    if (iAnalyzer.ICStringToDouble(values[0], out returnVValue) && values[1] == "V" &&
                        iAnalyzer.ICStringToDouble(values[2], out returnFValue) &&
                        Math.Abs(returnVValue - otherParameter.Item1.ToUnit(VoltageUnit.V).Value) < Math.Pow(10, -10) &&
                        Math.Abs(returnFValue - otherParameter.Item2.ToUnit(FrequencyUnit.Hz).Value) < Math.Pow(10, -10))
                        return true;
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                        return false;
                    }
                };

            List<iResult> results = new List<iResult>();

            // The same Tuple is handed to the parser as otherParameter, so the readback is
            // compared with the request after conversion to V and Hz.
            iResponse response = OnExecute<Tuple<Voltage, Frequency>>(parser,
                string.Format(CultureInfo.InvariantCulture, "OUT {0}V,{1}HZ;*CLS;OPER;OUT?", voltage.ToUnit(VoltageUnit.V).Value, frequency.ToUnit(FrequencyUnit.Hz).Value),
                new Tuple<Voltage, Frequency>(voltage, frequency)); //'这里必须带OUT?，因为ISR?里无法查询电压与频率
            results.AddRange(response.Content);

            if (!response.IsCorrect)
                return new iResponse(results, response.ErrorCode);
            else
                return new iResponse(results);
        }

        public iResponse SetSourceValue_AC_Current(Current current, Frequency frequency)
        {
            AnalyseReturnValueHandler_Fluke_Check<Tuple<Current, Frequency>> parser =
               (string returnValue, Tuple<Current, Frequency> otherParameter, out iErrorCode errorCode) =>
               {
                   errorCode = iErrorCode.Empty;
                   string[] values = returnValue.Split(',');
                   if (values.Length < 3)
                   {
                       errorCode = iErrorCode.Fault2001;
                       return false;
                   }


                   double returnVValue, returnFValue;
                   // Mirrors the voltage check with unit "A". returnVValue holds the current here.
                   if (iAnalyzer.ICStringToDouble(values[0], out returnVValue) && values[1] == "A" &&
                       iAnalyzer.ICStringToDouble(values[2], out returnFValue) &&
                       Math.Abs(returnVValue - otherParameter.Item1.ToUnit(CurrentUnit.A).Value) < Math.Pow(10, -10) &&
                       Math.Abs(returnFValue - otherParameter.Item2.ToUnit(FrequencyUnit.Hz).Value) < Math.Pow(10, -10))
                       return true;
                   else
                   {
                       errorCode = iErrorCode.Fault3002;
                       return false;
                   }
               };

            List<iResult> results = new List<iResult>();

            iResponse response = OnExecute<Tuple<Current, Frequency>>(parser,
                string.Format(CultureInfo.InvariantCulture, "OUT {0}A,{1}HZ;*CLS;OPER;OUT?", current.ToUnit(CurrentUnit.A).Value, frequency.ToUnit(FrequencyUnit.Hz).Value),
                    new Tuple<Current, Frequency>(current, frequency)); //'这里必须带OUT?，因为ISR?里无法查询电流与频率
            results.AddRange(response.Content);

            if (!response.IsCorrect)
                return new iResponse(results, response.ErrorCode);
            return new iResponse(results);
        }

        /// <summary>
        /// 查询源的输出值及其单位
        /// </summary>
        /// <returns></returns>
        public iResponse<ValueAndUnit> GetSourceValue()
        {
            AnalyseReturnValueHandler_Fluke<ValueAndUnit> parser =
                (string returnValue, out ValueAndUnit result, out iErrorCode errorCode) =>
                {
                    result = ValueAndUnit.Empty;
                    errorCode = iErrorCode.Empty;
                    string[] results = returnValue.Split(',');

                    // Fewer than three fields gives Fault2001 and ValueAndUnit.Empty.
                    if (results.Length < 3)
                    {
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                    double returnValue1;
                    double returnValue2;
                    // The third field must parse as a number even though its value is discarded.
                    // The unit string in field 1 is kept exactly as the instrument sent it, and a
                    // parse failure gives Fault3001.
                    if (iAnalyzer.ICStringToDouble(results[0], out returnValue1) &&
                        iAnalyzer.ICStringToDouble(results[2], out returnValue2))
                    {
                        result = new ValueAndUnit(returnValue1, results[1]);
                        return true;
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3001;
                        return false;
                    }
                };

            iResponse<ValueAndUnit> response = OnExecute<ValueAndUnit>(parser, "OUT?");
            return response;
        }

        /// <summary>
        /// 查询源的输出值及其单位
        /// </summary>
        /// <returns></returns>
        public iResponse<List<ValueAndUnit>> GetSourceValues()
        {
            AnalyseReturnValueHandler_Fluke<List<ValueAndUnit>> parser =
                (string returnValue, out List<ValueAndUnit> results, out iErrorCode errorCode) =>
                {
                    // On success the list always holds two entries: first the output value with
                    // its unit, then the frequency or ValueAndUnit.Empty.
                    results = new List<ValueAndUnit>();
                    errorCode = iErrorCode.Empty;

                    string[] srcResults = returnValue.Split(',');
                    if (srcResults.Length < 3)
                    {
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }

                    double returnValue1;
                    double returnValue2;
                    if (iAnalyzer.ICStringToDouble(srcResults[0], out returnValue1) &&
                        iAnalyzer.ICStringToDouble(srcResults[2], out returnValue2))
                    {
                        results.Add(new ValueAndUnit(returnValue1, srcResults[1]));
                        // A frequency of 0.000001 Hz or less counts as no frequency. For example,
                        // "1,V,50" yields [1 V, 50 Hz], while "1,V,0" yields [1 V, Empty].
                        if (returnValue2 > 0.000001)
                            results.Add(new ValueAndUnit(returnValue2, "Hz"));
                        else
                            results.Add(ValueAndUnit.Empty);
                        return true;
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3001;
                        return false;
                    }
                };

            iResponse<List<ValueAndUnit>> response = OnExecute<List<ValueAndUnit>>(parser, "OUT?");
            return response;
        }

        public void SetRemoteState()
        {
            // The iResult from Execute is discarded, so a failed REMOTE command is not reported to
            // the caller.
            this.Execute("REMOTE");
        }


        /// <summary>
        /// *RST
        /// </summary>
        /// <returns></returns>
        public iResponse Reset()
        {
            var results = new List<iResult>();

            var result = this.ExetuteNonQuery("*RST");
            results.Add(result);

            // The response is built without an error code, so whether *RST went through can be
            // seen only in the contained iResult.
            return new iResponse(results);
        }

        private iResponse<ISR> GetISR()
        {
            var results = new List<iResult>();
            ISR isr = new ISR();

            var result = this.Execute("ISR?");
            results.Add(result);

            // A failed exchange returns Fault0000 with a default ISR. A reply that is not an
            // integer returns Fault3001.
            if (!result.IsCorrect)
                return new iResponse<ISR>(results, iErrorCode.Fault0000, isr);
            else
            {
                int value = 0;
                if (!int.TryParse(result.GetResultString(), out value))
                    return new iResponse<ISR>(results, iErrorCode.Fault3001, isr);

                //解析获取的值,例如：12345678
                //ORB（MSB）位 		   	16
                //CAL. DATA - 1 - 5 	15
                //DISABLE bit 			 	14
                //WARM UP（PREHEAT）		13
                //RESERVED 			 	12
                //RESERVED 			 	11
                //CAL. USER 	 	  	10
                //W（INCREMENT）  	 	09
                //VIEW 			 	  	08
                //TRIGGER bit 	  		07
                //SO 			 	  	06
                //YO 			 	  	05
                //OPER 			 	  	04
                //ERROR 			 	03
                //RANGE 			 	02
                //COMPLIANCE 			01
                //RESET 			 	00(LSB）
                //
                //解析顺序为64位(64)，
                //从1-16位（16再重复4次），
                //每一次循环取最低位写入4个字节，再右移1位：
                //注意1-16位中，最高位对应MSB，而程序数组与MSB相反，所以程序对应0为最高位，63为最低位
                byte[] bytes = new byte[64];
                // Runs sixteen times, so only the low 16 bits of the value are used, and each bit
                // fills four consecutive bytes counted from the end of the buffer. For example, a
                // value of 16 (OPER) sets bit 4, which is taken when i is 16 and fills bytes 44 to
                // 47, while every other byte stays 0.
                for (int i = 0; i < bytes.Length; i += 4)
                {
                    int bit = (value & 0x0001);
                    bytes[bytes.Length - i - 1] = (byte)bit;
                    bytes[bytes.Length - i - 2] = (byte)bit;
                    bytes[bytes.Length - i - 3] = (byte)bit;
                    bytes[bytes.Length - i - 4] = (byte)bit;
                    value >>= 1;
                }

                Type type = typeof(ISR);
                // The buffer is copied into unmanaged memory of ISR's marshalled size and read
                // back as ISR. The field order and sizes of ISR therefore decide which four-byte
                // group lands in which flag.
                int size = Marshal.SizeOf(type);
                IntPtr dest = Marshal.AllocHGlobal(size);
                try
                {
                    Marshal.Copy(bytes, 0, dest, bytes.Length);
                    isr = (ISR)Marshal.PtrToStructure(dest, type);
                }
                finally
                {
                    Marshal.FreeHGlobal(dest);
                }

                return new iResponse<ISR>(results, isr);
            }
        }

        private iResponse<ESR> GetESR()
        {
            var results = new List<iResult>();
            ESR esr = new ESR();

            var result = this.Execute("*ESR?");
            results.Add(result);

            // Uses the same failure codes and the same bit-to-four-bytes decoding as GetISR,
            // applied to the *ESR? reply and the ESR struct.
            if (!result.IsCorrect)
                return new iResponse<ESR>(results, iErrorCode.Fault0000, esr);
            else
            {
                int value = 0;
                if (!int.TryParse(result.GetResultString(), out value))
                    return new iResponse<ESR>(results, iErrorCode.Fault3001, esr);

                //解析获取的值,例如：12345678
                //保留位 		   	16
                //保留位 		   	15
                //保留位 		   	14
                //保留位 		   	13
                //保留位 		   	12
                //保留位 		   	11
                //保留位 		   	10
                //保留位 		   	09
                //保留位 		   	08
                //保留位 		   	07
                //DDE 				    06
                //QYE 			 	    05
                //GPC 			 	    04
                //EXE 			 	    03
                //CME 			 	    02
                //操作完成 	  		    01
                //
                //解析顺序为64位(64)，
                //从1-16位（16再重复4次），
                //每一次循环取最低位写入4个字节，再右移1位：
                //注意1-16位中，最高位对应MSB，而程序数组与MSB相反，所以程序对应0为最高位，63为最低位
                byte[] bytes = new byte[64];
                for (int i = 0; i < bytes.Length; i += 4)
                {
                    int bit = (value & 0x0001);
                    bytes[bytes.Length - i - 1] = (byte)bit;
                    bytes[bytes.Length - i - 2] = (byte)bit;
                    bytes[bytes.Length - i - 3] = (byte)bit;
                    bytes[bytes.Length - i - 4] = (byte)bit;
                    value >>= 1;
                }

                Type type = typeof(ESR);
                int size = Marshal.SizeOf(type);
                IntPtr dest = Marshal.AllocHGlobal(size);
                try
                {
                    Marshal.Copy(bytes, 0, dest, bytes.Length);
                    esr = (ESR)Marshal.PtrToStructure(dest, type);
                }
                finally
                {
                    Marshal.FreeHGlobal(dest);
                }

                return new iResponse<ESR>(results, esr);
            }
        }

        /// <summary>
        /// 获取设备的详细执行错误，
        /// 对应ESR指令的EXE或CME状态为真。
        /// </summary>
        /// <param name="results"></param>
        /// <returns></returns>
        public bool IsFault(out List<iResult> results)
        {
            var response = GetESR();
            // If the first read fails, the method returns false, so a communication failure is
            // reported as no fault.
            results = response.Content;

            if (!response.IsCorrect)
                return false;
            else
            {
                if (response.Result.EXE || response.Result.CME)
                {
                    // Re-reads *ESR? while EXE or CME stays set, at most eleven more times: the
                    // break fires once times reaches 11. Each re-read replaces results, so the
                    // caller receives only the last exchange. The method returns true whether or
                    // not the flags cleared.
                    int times = 0;
                    do
                    {
                        response = GetESR();
                        results = response.Content;

                        times++;
                        if (times > 10)
                            break;
                    } while (response.Result.EXE || response.Result.CME);
                    return true;
                }
                else if (response.Result.DDE)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// 对应EXTGUARD ON或OFF
        /// </summary>
        /// <param name="isOpen"></param>
        /// <returns></returns>
        public iResponse SetEXTGUARDState(bool isOpen)
        {
            string command = "";
            if (isOpen)
            {
                command = "EXTGUARD ON";
            }
            else
            {
                command = "EXTGUARD OFF";
            }

            List<iResult> results = new List<iResult>();
            // No readback follows, and the response carries no error code, so the state is not
            // verified.
            var result = this.ExetuteNonQuery(command);
            results.Add(result);

            return new iResponse(results);
        }

        /// <summary>
        /// CUR_POST {STD/HI/LOWNOISE}，指定电流羽毛源的电极类型(或地线连接类型)
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public iResponse SetmASourceType(CurrentTypes type)
        {
            AnalyseReturnValueHandler_Fluke_Check<CurrentTypes> op =
                (string returnValue, CurrentTypes parameter, out iErrorCode errorCode) =>
                {
                    errorCode = iErrorCode.Empty;
                    // An empty or null reply to CUR_POST? gives Fault2001.
                    if (string.IsNullOrEmpty(returnValue))
                    {
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }

                    //STD
                    if (returnValue == type.ToString())
                        return true;
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                        return false;
                    }
                };

            // The setting and its query are sent in one line, so the reply checked is the state
            // read right after the change.
            iResponse response = OnExecute<CurrentTypes>(op, "CUR_POST " + type.ToString() + ";CUR_POST?", type);
            return response;
        }

        /// <summary>
        /// RCOMP ON/OFF,发生器的校准电路打开/关闭
        /// </summary>
        /// <param name="isOpen"></param>
        /// <returns></returns>
        public iResult Set_2WiresCompensationCircuit(bool isOpen)
        {
            string preCondString = string.Empty;
            if (isOpen)
            {
                preCondString = "RCOMP ON";
            }
            else
            {
                preCondString = "RCOMP OFF";
            }
            // Returns the raw iResult rather than wrapping it in an iResponse as the EXTGUARD and
            // EXTSENSE setters do.
            iResult result = ExetuteNonQuery(preCondString);
            return result;
        }

        /// <summary>
        /// 对应EXTSENSE ON或OFF 
        /// </summary>
        /// <param name="isOpen"></param>
        /// <returns></returns>
        public iResponse SetExtsenseState(bool isOpen)
        {
            string command = "";
            if (isOpen)
            {
                command = "EXTSENSE ON";
            }
            else
            {
                command = "EXTSENSE OFF";
            }

            List<iResult> results = new List<iResult>();
            // Like SetEXTGUARDState, this sends the command without a readback and returns a
            // response with no error code.
            var result = this.ExetuteNonQuery(command);
            results.Add(result);

            return new iResponse(results);
        }

        public override bool IsExist()
        {
            // Any failure of the *IDN? exchange or parse counts as absent. Otherwise the joined
            // manufacturer and model string goes through the virtual isFluke5700, which derived
            // device classes can narrow.
            var response = this.GetDevType();
            if (response.IsCorrect)
            {
                if (this.isFluke5700(response.Result))
                    return true;
                else
                    return false;
            }
            else
                return false;
        }

        public override string GetName()
        {
            var response = this.GetDevType();
            if (response.IsCorrect)
            {
                // Overwrites the default Name of "Fluke5700" only when the query succeeds. On
                // failure Name is left unchanged and an empty string is returned.
                this.Name = response.Result;
                return response.Result;
            }
            return string.Empty;
        }

        public override string GetSN()
        {
            var response = this.GetSerialNumber();
            if (response.IsCorrect)
            {
                // SN stays empty from ConstructDefaultInfo until a successful read stores the
                // third *IDN? field here.
                this.SN = response.Result;
                return response.Result;
            }
            return string.Empty;
        }

        protected iErrorCode GetDeviceErrorCode(string errMsg)
        {
            // Splits on ':' and uses at most the first two pieces. For example, "A:B:C" gives code
            // "A" with text "B", and "A" gives code "A" with empty text.
            string[] err = errMsg.Split(':');
            if (err.Length > 1)
                return new iErrorCode(err[0], err[1]);
            else if (err.Length > 0)
                return new iErrorCode(err[0], "");
            else
                return iErrorCode.Fault2005;
        }

        public virtual bool isFluke5700(string versionPrefix)
        {
            // Matches "FLUKE57" anywhere in the string, ignoring case, so "FLUKE5720A" and
            // "Fluke5700A" both pass.
            if (versionPrefix.ToUpper().Contains("FLUKE57"))
                return true;
            else
                return false;
        }
    }
}
