/*
 * Drives a pressure controller by exchanging SCPI text commands over the channel set up by the
 * base device class. Nearly every operation sends a command, reads the reply through AnalyseResult
 * and strips line ends and nulls, and often spaces. It repeats up to RetryCount extra times,
 * waiting RetryTimeSpan between tries, and gathers every iResult into the returned iResponse.
 * Setpoints flow through JustOnlySetPressureValue. It enters control, sets the display unit,
 * writes and reads back the level, then vents for low targets or re-enters control, and finally
 * reads the error queue. The last setpoint in MPa, kept in _currentTargetP, decides whether the
 * control-mode methods send anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.IO.Ports;
using System.Threading;
using Selbera.Comm.Core;
using Selbera.Comm.Commander;
using Selbera.Comm.Data.Common;
using Selbera.Domain.Mechanics;
using Selbera.Domain;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// 美国FLUKE公司生产的PPC3 COMPACT系列的压力源（压力控制器）。
    /// </summary>
    /// <remarks>
    /// 以太网通信口地址端口：3001。
    /// 串口通信口设置波特率9600.8/n/1.设定
    /// 仪器使用常用的SCPI控制指令,
    /// </remarks>
    [Serializable]
    public class Fluke7350 : SCPIBaseDevice
    {
        /// <summary>
        /// Sliding window over the latest readings. It reports stability once the window is full
        /// and its spread, max minus min, is within a tolerance. CalibrateZero feeds it readings in
        /// kPa.
        /// </summary>
        private class Fluctuation
        {
            /// <summary>
            /// Largest allowed spread between the highest and lowest value in the window, in the
            /// units of the added values.
            /// </summary>
            private double _fluctuateValue;
            /// <summary>
            /// Window length; stability is reported only once this many values are held.
            /// </summary>
            private int _capacity;
            private List<double> _list = new List<double>();
            /// <summary>
            /// Cached extremes of the window. Add refreshes them only once at least two values are
            /// held; until then they stay 0.
            /// </summary>
            double min = 0;
            double max = 0;

            /// <summary>
            /// 构造函数。
            /// </summary>
            /// <param name="fluctuateValue">设定的稳定值范围</param>
            /// <param name="capacity">设定的稳定值记录队列长度</param>
            public Fluctuation(double fluctuateValue, int capacity)
            {
                _fluctuateValue = fluctuateValue;
                _capacity = capacity;
                _list = new List<double>();
            }

            /// <summary>
            /// 设定的波动范围。
            /// </summary>
            public double FluctuateValue
            {
                get { return this._fluctuateValue; }
                set { this._fluctuateValue = value; }
            }

            /// <summary>
            /// 设定的稳定值记录队列长度
            /// </summary>
            public int Capacity
            {
                get { return _capacity; }
                set { _capacity = value; }
            }

            /// <summary>
            /// 添加一个当前值。
            /// </summary>
            /// <param name="value"></param>
            public void Add(double value)
            {
                // NaN readings are dropped, so they neither take a slot nor spoil the min/max
                // scan.
                if (double.IsNaN(value)) return;

                // Values are appended at the end and the loop below removes from index 0. With
                // capacity 3, the inputs 1, 2, 3, 4 leave 2, 3, 4.
                this._list.Add(value);

                while (_list.Count > _capacity) _list.RemoveAt(0);

                // With a single value the cached min and max keep their earlier values.
                if (_list.Count < 2) return;

                min = GetMinTValue();
                max = GetMaxTValue();
            }

            /// <summary>
            /// 当达到设置的队列长度且当前值的波动范围小于等于设定值时返回True，否则返回False.
            /// </summary>
            /// <returns></returns>
            public bool IsStability()
            {
                // A partly filled window is never stable, so CalibrateZero needs at least 40
                // accepted samples in a row.
                if (_list.Count < _capacity) return false;

                // With tolerance 0.3, a window of 100.1, 100.3, 100.2 spans 0.2 and gives true. A
                // window holding both 100.0 and 100.4 spans 0.4 and gives false.
                return max - min <= FluctuateValue;
            }

            /// <summary>
            /// Linear scan seeded with the first element. It returns NaN for an empty window, but
            /// Add calls it only once two or more values are held.
            /// </summary>
            private double GetMinTValue()
            {
                double v;
                double min = double.NaN;
                for (int t = 0; t < _list.Count; t++)
                {
                    if (t == 0)
                    {
                        min = _list[t];
                        continue;
                    }

                    v = _list[t];

                    if (min > v)
                    {
                        min = v;
                    }
                }

                return min;
            }

            /// <summary>
            /// Same scan as GetMinTValue, keeping the largest value instead.
            /// </summary>
            private double GetMaxTValue()
            {
                double v;
                double max = double.NaN;
                for (int t = 0; t < _list.Count; t++)
                {
                    if (t == 0)
                    {
                        max = _list[t];
                        continue;
                    }

                    v = _list[t];

                    if (max < v) max = v;
                }

                return max;
            }

            /// <summary>
            /// 计算队列当前值的平均值。
            /// </summary>
            /// <returns></returns>
            public double GetAverage()
            {
                // Averages an array snapshot of the window; an empty window yields NaN rather than
                // dividing by zero.
                double[] values = _list.ToArray();

                if (values.Length == 0) return double.NaN;

                double sum = 0;

                foreach (double d in values) sum += d;

                return sum / values.Length;
            }
        }

        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="port"></param>
        /// <param name="isConnectionOriented"></param>
        public Fluke7350(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            // Every constructor ends in ConstructDefaultInfo, so the same name, terminator and
            // retry defaults apply whichever transport is chosen.
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="port"></param>
        public Fluke7350(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="serialPortName"></param>
        /// <param name="baudrate">Fluke7350默认波特率：9600</param>
        /// <param name="databits">Fluke7350默认数据位：8</param>
        /// <param name="stopBits">Fluke7350默认停止位：1</param>
        /// <param name="parity">Fluke7350默认无校验</param>
        public Fluke7350(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="serialPortName"></param>
        public Fluke7350(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None))
        {
            // The serial settings passed here match those that ConstructDefaultInfo registers as
            // defaults: 9600 baud, 8 data bits, one stop bit and no parity.
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="settings"></param>
        public Fluke7350(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="commInstance"></param>
        public Fluke7350(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        private void ConstructDefaultInfo()
        {
            // Registers 9600 baud, 8 data bits, one stop bit and no parity as the default serial
            // settings.
            this.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None));
            this.Name = "Fluke7350";
            this.SN = string.Empty;
            this.Tag = new object();
            this.Policy = new iPolicy();
            // Commands and replies are delimited by a single line feed.
            CmdPostfixs = new char[] { '\n' };
            // With RetryCount 0, every retry loop in this class runs exactly once. After the first
            // failed try n becomes 1, which is greater than 0, so the loop breaks before any
            // RetryTimeSpan wait.
            RetryCount = 0;
            // Pause in milliseconds between tries, used only when RetryCount is raised above 0.
            RetryTimeSpan = 300;
        }

        /// <summary>
        /// Selects a device range that covers the given range. It sets the display unit, vents, and
        /// sends a range upper of 20, 40 or 70 MPa expressed in range.Unit. It then confirms the
        /// change by reading the upper back and checking the error queue.
        /// </summary>
        public iResponse<bool> SetInUsePressureRange(PressureRange range)
        {
            List<iResult> list = new List<iResult>();
            string content = string.Empty;
            iErrorCode errorCode = new iErrorCode();

            int n = 0;
            while (true)
            {
                // Stored before the range is computed below, because InUseMaxMPaPressure reads
                // this field rather than the parameter.
                _inUserPressureRange = range;

                bool r = true;

                iResponse<bool> rcMU = this.SetMachineUnit(range.Unit);
                list.AddRange(rcMU.Content);

                // A unit the device cannot show, or a failed unit change, ends the call at once
                // with that error.
                if (!rcMU.IsCorrect || !rcMU.Result) return new iResponse<bool>(list, rcMU.ErrorCode, false);

                // Vent may first bring the pressure under 5 MPa, waiting up to 120 s, before it
                // switches to vent mode.
                iResponse<bool> rcV = this.Vent();
                list.AddRange(rcV.Content);

                if (!rcV.IsCorrect || !rcV.Result) return new iResponse<bool>(list, rcV.ErrorCode, false);

                // A range whose upper is 25 MPa gives 40 MPa; with range.Unit kPa that becomes
                // 40000 kPa.
                Pressure maxValue = InUseMaxMPaPressure().ToUnit(range.Unit);

                // The new range is sent in the display unit just set, and the readback uses the
                // same display unit.
                iResult r1 = this.ExetuteNonQuery("SENSE:PRESSure:RANGE " + maxValue.ToString());
                list.Add(r1);

                // Short pause before the readback.
                Thread.Sleep(100);

                iResponse<Pressure> rc = this.GetCurrentPressureRangeUpper();
                list.AddRange(rc.Content);

                if (rc.IsCorrect)
                {
                    // If the read-back upper differs from the value sent, this try fails and is
                    // retried.
                    if (rc.Result != maxValue) r = false;
                }
                else
                {
                    // Fault0000 from the readback aborts at once. Any other read error is kept, r
                    // stays true, and the error queue below then decides.
                    if (rc.ErrorCode == iErrorCode.Fault0000) return new iResponse<bool>(list, rc.ErrorCode, false);
                    else
                    {
                        errorCode = rc.ErrorCode;
                    }
                }

                iResponse<bool> rc2 = this.HadNoneErrorMessage();
                list.AddRange(rc2.Content);

                if (!rc2.IsCorrect)
                {
                    r = false;
                    errorCode = rc2.ErrorCode;
                }

                // Success needs r still true, which means no mismatch and a readable error queue.
                if (r) return new iResponse<bool>(list, true);

                n++;
                if (n > RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            }

            // Reached only after all tries fail; carries the last error seen.
            return new iResponse<bool>(list, errorCode, false);
        }

        /// <summary>
        /// 获取压力稳定定状态。
        /// </summary>
        /// <returns>只有当Fault为true时，PressureStableState返回-1是才有意义。</returns>
        public iResponse<PressureStableState> GetPressureStableState()
        {
            List<iResult> list = new List<iResult>();
            string content = string.Empty;
            iErrorCode errorCode = new iErrorCode();

            List<string> alist = new List<string>();

            int m = 0;
            while (true)
            {
                // Takes five samples of the operation condition register, one every 500 ms, so a
                // call lasts at least 2.5 s.
                for (int i = 0; i < 5; i++)
                {
                    Thread.Sleep(500);

                    iResult r = this.Execute("STAT:OPER:COND?");
                    list.Add(r);

                    if (this.AnalyseResult(out content, out errorCode, r))
                    {
                        // Replies that are not numeric become -1.
                        int v = iAnalyzer.GetIntValue(
                        content
                        .Replace("\0", string.Empty)
                        .Replace(" ", string.Empty)
                        .Replace("\r", string.Empty)
                        .Replace("\n", string.Empty)
                        , -1);


                        // The binary text is reversed so that index i holds bit i. For example, 5
                        // gives "101", and 6 gives "110", reversed to "011". The value -1 gives 32
                        // ones, so bit 1 reads as set.
                        string s = Convert.ToString(v, 2);
                        char[] chars = s.ToCharArray();
                        Array.Reverse(chars);

                        // Values 0 and 1 give a single digit and have no bit 1, so those samples
                        // are not kept.
                        if (chars.Length > 1)
                        {
                            alist.Add(string.Join<char>("", chars));
                        }
                    }
                }

                // Counts the kept samples whose bit 1 is clear; for 5 that bit is '0', for 6 it is
                // '1'.
                int n = alist.Where(i => i[1].ToString() == "0").Count();

                // One clear sample out of the five is enough for Yes. A reply of 6 on every
                // sample, or no kept samples at all, gives No.
                if (n >= 1)
                {
                    return new iResponse<PressureStableState>(list, PressureStableState.Yes);
                }
                else if (n == 0)
                {
                    return new iResponse<PressureStableState>(list, PressureStableState.No);
                }

                m++;
                if (m > RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse<PressureStableState>(list, errorCode, (PressureStableState)(-1));
        }

        /// <summary>
        /// 获取当前压力量程上限。
        /// </summary>
        /// <returns></returns>
        public iResponse<Pressure> GetCurrentPressureRangeUpper()
        {
            List<iResult> list = new List<iResult>();
            string content = string.Empty;
            iErrorCode errorCode = new iErrorCode();

            int n = 0;
            while (true)
            {
                // The range reply is a bare number, so a current reading is taken next to learn
                // the display unit.
                iResult r0 = this.Execute("SENSE:PRESSure:RANGE?");
                list.Add(r0);

                // This reading's iResults are not added to the list. If the reading fails,
                // whatever Pressure it returns still supplies the unit.
                iResponse<Pressure> rc = GetCurrentPressure();

                if (this.AnalyseResult(out content, out errorCode, r0))
                {
                    // Only line ends and nulls are stripped here; spaces are left to the number
                    // parser.
                    string v = content.Replace("\r", string.Empty).Replace("\n", string.Empty).Replace("\0", string.Empty);

                    double dv = double.NaN;

                    if (iAnalyzer.ICStringToDouble(v, out dv))
                    {
                        Thread.Sleep(50);

                        // A reply of "40" while the display unit is MPa gives 40 MPa.
                        return new iResponse<Pressure>(list, new Pressure(dv, rc.Result.Unit));
                    }
                    else
                    {
                        // A reply that is not a number is retried; if all tries fail, the error is
                        // Fault2003.
                        errorCode = iErrorCode.Fault2003;
                    }
                }

                n++;
                if (n > RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse<Pressure>(list, errorCode, default(Pressure));
        }

        /// <summary>
        /// Maps a pressure unit to the device's unit token, sends UNIT, reads the unit back and
        /// checks the error queue.
        /// </summary>
        public iResponse<bool> SetMachineUnit(Unit unit)
        {
            List<iResult> list = new List<iResult>();
            string content = string.Empty;
            iErrorCode errorCode = new iErrorCode();

            string deviceUnit = string.Empty;
            // Units without a token are rejected below with Fault4000 before any command is sent.
            // This includes kg_cm2, which maps to an empty string.
            if (unit == PressureUnit.bar) deviceUnit = "bar";
            else if (unit == PressureUnit.inH2O_4C) deviceUnit = "H2O20";
            else if (unit == PressureUnit.inHg_0C) deviceUnit = "inHg";
            else if (unit == PressureUnit.kg_cm2) deviceUnit = string.Empty;
            else if (unit == PressureUnit.kPa) deviceUnit = "kPa";
            else if (unit == PressureUnit.mbar) deviceUnit = "mbar";
            else if (unit == PressureUnit.mmH2O_4C) deviceUnit = "mmH2O";
            else if (unit == PressureUnit.mmHg_0C) deviceUnit = "mmHg";
            else if (unit == PressureUnit.MPa) deviceUnit = "MPa";
            else if (unit == PressureUnit.Pa) deviceUnit = "Pa";
            else if (unit == PressureUnit.psi) deviceUnit = "psi";

            if (string.IsNullOrEmpty(deviceUnit)) return new iResponse<bool>(list, iErrorCode.Fault4000, false);

            int n = 0;
            while (true)
            {
                iResult rc0 = this.ExetuteNonQuery("UNIT " + deviceUnit);
                list.Add(rc0);

                Thread.Sleep(50); //Important !!! Don't remove. 2014/02/27
                iResult rc1 = this.Execute("UNIT?");
                list.Add(rc1);

                bool r = true;

                if (this.AnalyseResult(out content, out errorCode, rc1))
                {
                    string v = content.Replace("\r", string.Empty).Replace("\n", string.Empty).Replace("\0", string.Empty);

                    // The comparison ignores case and surrounding blanks, so "KPA" matches "kPa".
                    if (v.Trim().ToUpper() != deviceUnit.ToUpper())
                    {
                        r = false;
                        // Any other unit in the reply fails this try with Fault3001.
                        errorCode = iErrorCode.Fault3001;
                    }
                }

                // Each try also reads one entry of the error queue, and a faulty entry overrides
                // the result.
                iResponse<bool> rc2 = this.HadNoneErrorMessage();
                list.AddRange(rc2.Content);

                if (!rc2.IsCorrect)
                {
                    r = false;
                    errorCode = rc2.ErrorCode;
                }

                if (r) return new iResponse<bool>(list, true);

                n++;
                if (n > RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse<bool>(list, errorCode, false);
        }

        /// <summary>
        /// Reads one entry from the device error queue with SYSTem:ERRor? and reports true only
        /// when its code field is 0.
        /// </summary>
        private iResponse<bool> HadNoneErrorMessage()
        {
            List<iResult> list = new List<iResult>();
            string content = string.Empty;
            iErrorCode errorCode = new iErrorCode();

            int n = 0;
            while (true)
            {
                iResult r = this.Execute("SYSTem:ERRor?");
                list.Add(r);

                if (this.AnalyseResult(out content, out errorCode, r))
                {
                    // Spaces are removed before splitting on commas, so a reply such as 0, "No
                    // error" gives "0" as the first field.
                    string[] v = content.Replace("\r", string.Empty)
                        .Replace("\n", string.Empty)
                        .Replace("\0", string.Empty)
                        .Replace(" ", string.Empty).Split(',');

                    // Pause before the next command.
                    Thread.Sleep(50);

                    // An empty reply, or one without a comma, is a format fault (Fault2001) and is
                    // retried.
                    if (v == null || (v.Length == 1 && string.IsNullOrEmpty(v[0])))
                    {
                        errorCode = iErrorCode.Fault2001;
                    }
                    else if (v.Length < 2)
                    {
                        errorCode = iErrorCode.Fault2001;
                    }
                    else
                    {
                        // Code 0 means the queue held no error.
                        if (v[0] == "0")
                        {
                            return new iResponse<bool>(list, true);
                        }
                        // Any other code is returned as the error code, with no retry. Each read
                        // takes one entry from the SCPI error queue, so several queued errors need
                        // several calls.
                        return new iResponse<bool>(list, new iErrorCode(v[0]), false);
                    }
                }

                n++;
                if (n > RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            }

            // Reached when every try gave an unreadable reply.
            return new iResponse<bool>(list, errorCode, false);
        }

        /// <summary>
        /// 设定新的压力值。
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public bool SetPressureValue(Pressure p)
        {
            // Drains the device error queue, up to 11 reads, and stops at the first read that is
            // clean. This is meant to clear stale errors before the new target is set.
            int count = 0;
            while(true)
            {
                // Each call to HadNoneErrorMessage reads one queue entry.
                if (this.HadNoneErrorMessage().Result) break;
                count++;
                if (count > 10) break;
            }
            
            bool r = true;

            // Only the boolean outcome is passed on; the iResult list and error code from
            // JustOnlySetPressureValue are dropped.
            if (!this.JustOnlySetPressureValue(p).Result) r = false;
            
            return r;
        }

        /// <summary>
        /// Puts the device into vent mode. Above 5 MPa it first controls down toward 1 MPa and
        /// waits until the reading is under 5 MPa. It then sends OUTPut:MODE VENT and confirms the
        /// mode.
        /// </summary>
        public iResponse<bool> Vent()
        {
            List<iResult> list = new List<iResult>();
            string content = string.Empty;
            iErrorCode errorCode = new iErrorCode();

            iResponse<Pressure> r0 = this.GetCurrentPressure();
            list.AddRange(r0.Content);
            if (r0.IsCorrect)
            {
                // A reading of 8 MPa triggers the controlled descent, while 3 MPa goes straight to
                // venting.
                if (r0.Result > new Pressure(5, PressureUnit.MPa))
                {
                    // 1 MPa is at least 100 kPa, so JustOnlySetPressureValue takes its control
                    // branch and leaves the device controlling toward 1 MPa.
                    iResponse<bool> r2 = this.JustOnlySetPressureValue(new Pressure(1, PressureUnit.MPa));
                    list.AddRange(r2.Content);

                    if (!r2.IsCorrect)
                    {
                        // Any other setpoint failure is ignored, and the descent wait still runs.
                        if (r2.ErrorCode == iErrorCode.Fault0000) return new iResponse<bool>(list, r2.ErrorCode, false);
                    }

                    // This loop ends when a reading is below 5 MPa, a read fails with Fault0000,
                    // or 120 s pass.
                    DateTime tStart = DateTime.Now;
                    while (true)
                    {
                        if (DateTime.Now - tStart > TimeSpan.FromSeconds(120)) return new iResponse<bool>(list, iErrorCode.Fault3002, false);

                        r0 = this.GetCurrentPressure();
                        // Readings are about 500 ms apart, plus the 50 ms pause GetCurrentPressure
                        // adds.
                        Thread.Sleep(500);

                        list.AddRange(r0.Content);

                        if (r0.IsCorrect)
                        {
                            if (r0.Result < new Pressure(5, PressureUnit.MPa))
                            {
                                break;
                            }
                        }
                        else
                        {
                            if (r0.ErrorCode == iErrorCode.Fault0000) return new iResponse<bool>(list, r0.ErrorCode, false);
                            else errorCode = r0.ErrorCode;
                        }
                    }
                }
            }
            else
            {
                // Fault0000 on the first reading aborts. Other read errors skip the descent and go
                // straight to venting.
                if (r0.ErrorCode == iErrorCode.Fault0000) return new iResponse<bool>(list, r0.ErrorCode, false);
                else
                {
                    errorCode = r0.ErrorCode;
                }
            }

            int n = 0;
            while (true)
            {
                DateTime t0 = DateTime.Now;
                iResult r3 = this.ExetuteNonQuery("OUTPut:MODE VENT");
                list.Add(r3);

                // Gives the device 200 ms to switch before the mode is queried.
                Thread.Sleep(200);

                iResponse<string> r = this.GetControlMode();
                // The mode must read exactly "VENT" once spaces and line ends are stripped.
                // GetControlMode's own iResults are not added to the list.
                if(r.IsCorrect && r.Result == "VENT") return new iResponse<bool>(list, true);
                
                // Any other reply, or a failed query, counts as Fault3002 for this try.
                errorCode = iErrorCode.Fault3002;

                n++;
                if (n > RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse<bool>(list, errorCode, false);
        }

        /// <summary>
        /// 测试台常用的执行零位校准流程。
        /// ExecuteZeroing
        /// </summary>
        /// <returns></returns>
        public iResponse<bool> CalibrateZero()
        {
            List<iResult> list = new List<iResult>();
            string content = string.Empty;
            iErrorCode errorCode = new iErrorCode();

            int n = 0;
            while (true)
            {
                // Tare goes off first, so the settling readings below are taken with tare off;
                // GetPressureType reports this state as NotGauge.
                iResult r0 = this.ExetuteNonQuery("CALCulate:TARE:STAT OFF");
                list.Add(r0);

                // Timer for the 1.5 min stability wait; it restarts on each retry.
                DateTime startTime = DateTime.Now;

                // Stable means 40 accepted readings in a row spanning at most 0.3 kPa.
                Fluctuation fl = new Fluctuation(0.3, 40);

                while (true)
                {
                    TimeSpan ts = DateTime.Now - startTime;

                    // Fault3002 here ends the whole call, not just this try.
                    if (ts.TotalMinutes > 1.5) return new iResponse<bool>(list, iErrorCode.Fault3002, false);

                    // Each sample costs at least 250 ms, counting the pause inside
                    // GetCurrentPressure, so 40 samples need at least about 10 s.
                    Thread.Sleep(200);

                    iResponse<Pressure> rc = this.GetCurrentPressure();
                    list.AddRange(rc.Content);

                    if (rc.IsCorrect)
                    {
                        // Converted to kPa so that the band and tolerance do not depend on the
                        // display unit.
                        double v = UnitConverter.Transfer(rc.Result.Value, rc.Result.Unit, PressureUnit.kPa);

                        // A reading outside 70 to 130 kPa discards the window. For example, 135
                        // kPa restarts the count, while 101.2 kPa is added.
                        if (v > 130 || v < 70)
                        {
                            fl = new Fluctuation(0.3, 40);
                        }
                        else
                        {
                            fl.Add(v);

                            if (fl.IsStability()) break;
                        }
                    }
                    else
                    {
                        // Fault0000 aborts; other read errors are remembered and sampling goes on.
                        if (rc.ErrorCode == iErrorCode.Fault0000) return new iResponse<bool>(list, rc.ErrorCode, false);
                        else errorCode = rc.ErrorCode;
                    }
                }

                // Tare is switched on only after the readings have settled.
                iResult r1 = this.ExetuteNonQuery("CALCulate:TARE:STAT ON");// CALCulate:TARE:STATe
                list.Add(r1);

                // Half a second for the tare state to take effect before it is queried.
                Thread.Sleep(500);
                
                iResult r = this.Execute("CALCulate:TARE:STAT?");
                list.Add(r);

                if (this.AnalyseResult(out content, out errorCode, r))
                {
                    bool s = true;

                    string v = content.Replace("\0", string.Empty).Replace(" ", string.Empty).Replace("\r", "").Replace("\n", "");
                    // Any reply containing the digit 1 counts as on.
                    if (v.IndexOf('1') < 0) 
                    {
                        errorCode = iErrorCode.Fault3002;
                        s = false;
                    }

                    iResponse<bool> rc = this.HadNoneErrorMessage();
                    list.AddRange(rc.Content);

                    // A failed error-queue read leaves s unchanged but records its error.
                    if (rc.IsCorrect)
                    {
                        if (!rc.Result)
                        {
                            s = false;
                            errorCode = rc.ErrorCode;
                        }
                    }
                    else
                    {
                        errorCode = rc.ErrorCode;
                    }

                    // Success needs tare on and a clean error queue. Otherwise the whole sequence
                    // is retried, including the stability wait.
                    if (s) return new iResponse<bool>(list, true);
                }

                n++;
                if (n > RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse<bool>(list, errorCode, false);
        }

        /// <summary>
        /// Reads the value and the display unit in one exchange and returns them as a Pressure. The
        /// finally block pauses 50 ms after every call, whatever the outcome.
        /// </summary>
        public iResponse<Pressure> GetCurrentPressure()
        {
            try
            {
                List<iResult> list = new List<iResult>();
                string content = string.Empty;
                iErrorCode errorCode = new iErrorCode();

                Pressure model = default(Pressure);

                int n = 0;
                while (true)
                {
                    // In SCPI, two queries joined by ';' produce one reply with both answers
                    // separated by ';'.
                    iResult r0 = this.Execute("MEASure?;UNIT?");
                    list.Add(r0);

                    if (this.AnalyseResult(out content, out errorCode, r0))
                    {
                        // A cleaned reply of "12.5;kPa" splits into "12.5" and "kPa".
                        string[] values = content.Replace("\0", string.Empty).Replace(" ", string.Empty).Replace("\r", "").Replace("\n", "").Split(';');//得到压力值和压力单位

                        // A reply without a ';' is Fault2001.
                        if (values.Length < 2)
                        {
                            errorCode = iErrorCode.Fault2001;
                        }
                        else
                        {
                            double doubleValue = double.NaN;

                            // A value that is not numeric is Fault3001.
                            if (!iAnalyzer.ICStringToDouble(values[0], out doubleValue))
                            {
                                errorCode = iErrorCode.Fault3001;
                            }
                            else
                            {
                                // An unrecognized unit token yields PressureUnit.unknown.
                                Unit unit = PressureUnit.Parse(values[1]);

                                model = new Pressure(doubleValue, unit);

                                {
                                    if (unit != PressureUnit.unknown)
                                    {
                                        return new iResponse<Pressure>(list, model);
                                    }
                                    else
                                    {
                                        // model is kept, so if all tries end here the value is
                                        // still returned, with the unknown unit.
                                        errorCode = iErrorCode.Fault2003;
                                    }
                                }
                            }
                        }
                    }

                    n++;
                    if (n > RetryCount) break;
                    Thread.Sleep(RetryTimeSpan);
                }

                return new iResponse<Pressure>(list, errorCode, model);
            }
            finally
            {
                // The pause applies on every exit path and spaces out commands from callers that
                // read in a loop.
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Reads the setpoint, which the device reports as a bare number, and attaches the unit of
        /// a current reading.
        /// </summary>
        public iResponse<Pressure> GetTargetPressure()
        {
            try
            {
                List<iResult> list = new List<iResult>();
                string content = string.Empty;
                iErrorCode errorCode = new iErrorCode();

                double doubleValue = double.NaN;

                int n = 0;
                while (true)
                {
                    iResult r0 = this.Execute("SOURCE:PRESsure:LEVel?");

                    // This reading is taken on every try; its iResults are not added to the list.
                    iResponse<Pressure> rc = this.GetCurrentPressure();

                    list.Add(r0);

                    if (this.AnalyseResult(out content, out errorCode, r0))
                    {
                        string v = content.Replace("\0", string.Empty).Replace(" ", string.Empty).Replace("\r", "").Replace("\n", "");

                        if (!iAnalyzer.ICStringToDouble(v, out doubleValue))
                        {
                            errorCode = iErrorCode.Fault3001;
                        }
                        else
                        {
                            // A level reply of "2.5" while the display unit is MPa gives 2.5 MPa.
                            return new iResponse<Pressure>(list, new Pressure(doubleValue, rc.Result.Unit));
                        }
                    }
                    n++;
                    if (n > RetryCount) break;
                    Thread.Sleep(RetryTimeSpan);
                }

                return new iResponse<Pressure>(list, errorCode, default(Pressure));
            }
            finally
            {
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Core setpoint sequence used by SetPressureValue and Vent. It enters control, sets the
        /// display unit to p.Unit, then writes and reads back the level. It then either vents down
        /// for a low request or re-enters control, and finally reads the error queue. Failures are
        /// collected while the steps continue; only Fault0000 from several steps aborts early.
        /// </summary>
        private iResponse<bool> JustOnlySetPressureValue(Pressure p)
        {
            // The original request is kept for the low-pressure test further down.
            Pressure op = p;

            if (p.Value == 0)
            {
                // A zero request is replaced by 1000 kPa in the same unit, so 0 MPa becomes 1 MPa,
                // and that value is sent. The kept original zero still selects the venting branch.
                p = new Pressure(1000, PressureUnit.kPa).ToUnit(p.Unit);
            }

            List<iResult> list = new List<iResult>();
            string content = string.Empty;
            iErrorCode errorCode = new iErrorCode();

            bool f = true;

            // Runs before _currentTargetP is updated, so it acts on the previous setpoint; if that
            // was stored as 0, no command is sent.
            iResponse<bool> b = this.AutoControl();

            list.AddRange(b.Content);

            if (b.IsCorrect)
            {
                if (!b.Result)
                {
                    errorCode = b.ErrorCode;
                    f = false;
                }
            }
            else
            {
                if (b.ErrorCode == iErrorCode.Fault0000) return new iResponse<bool>(list, b.ErrorCode, false);
                else
                {
                    errorCode = b.ErrorCode;
                    f = false;
                }
            }    

            // 1000 kPa gives 1 MPa, and 50 kPa gives 0.05 MPa, which is stored as 0. A zero
            // request stores 1, because p was replaced above.
            double v = UnitConverter.Transfer(p.Value, p.Unit, PressureUnit.MPa);

            v = Math.Round(v, 7);

            if (v < 0.1) v = 0;//压力单位转换导致的可能性

            // AutoControl, ManualControl and SetControlStat read this value to skip mode changes
            // for a zero target.
            _currentTargetP = v;

            // The level is written as a plain number, so the display unit must first equal p.Unit.
            iResponse<bool> r2 = this.SetMachineUnit(p.Unit);
            list.AddRange(r2.Content);

            if (r2.IsCorrect)
            {
                if (!r2.Result)
                {
                    errorCode = r2.ErrorCode;
                    f = false;
                }
            }
            else
            {
                if (r2.ErrorCode == iErrorCode.Fault0000) return new iResponse<bool>(list, r2.ErrorCode, false);
                else
                {
                    errorCode = r2.ErrorCode;
                    f = false;
                }
            }
            
            // Short gap between the unit change and the level write.
            Thread.Sleep(20);

            // The value is written with a decimal point whatever the current culture.
            iResult r1 = this.ExetuteNonQuery("SOURCE:PRESsure:LEVel " + iAnalyzer.DoubleToICString(p.Value));
            list.Add(r1);

            int n = 0;
            while (true)
            {
                // The readback loop retries only on empty or unreadable replies. A value that
                // parses ends the loop whether or not it matches.
                iResult r0 = this.Execute("SOURCE:PRESsure:LEVel?");
                list.Add(r0);

                if (this.AnalyseResult(out content, out errorCode, r0))
                {
                    string v1 = content.Replace("\0", string.Empty)
                        .Replace(" ", string.Empty)
                        .Replace("\r", "")
                        .Replace("\n", "");

                    if (v1.Length < 1)
                    {
                        errorCode = iErrorCode.Fault2001;
                        f = false;
                    }
                    else
                    {
                        double aimV = double.NaN;

                        if (!iAnalyzer.ICStringToDouble(v1, out aimV))
                        {
                            errorCode = iErrorCode.Fault3001;
                            f = false;
                        }
                        else
                        {
                            // The tolerance is 0.0001 MPa expressed in p.Unit, which is 0.1 in
                            // kPa. For a target of 500 kPa, a readback of 499.95 passes and 499.8
                            // fails with Fault3002.
                            if (Math.Abs(p.Value - aimV) > UnitConverter.Transfer(0.0001d, PressureUnit.MPa, p.Unit))
                            {
                                errorCode = iErrorCode.Fault3002;
                                f = false;
                            }
                            break;
                        }
                    }
                }

                n++;
                if (n > RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            }
            
            // Requests below 100 kPa, including zero, are reached by venting rather than by
            // control.
            if (op < new Pressure(100, PressureUnit.kPa))
            {
                DateTime t = DateTime.Now;

                while (true)
                {
                    // Polls about every 350 ms: 300 ms here plus 50 ms inside GetCurrentPressure.
                    Thread.Sleep(300);
                    Pressure cp = default(Pressure);
                    // A failed read still yields whatever Pressure GetCurrentPressure returns on
                    // failure.
                    cp = this.GetCurrentPressure().Result;

                    try
                    {
                        // Once the reading is under 3000 kPa, VENT is sent on every poll, and the
                        // loop ends when the reading falls under 100 kPa.
                        if (cp < new Pressure(3000, PressureUnit.kPa))
                        {
                            iResult r3 = this.ExetuteNonQuery("OUTPut:MODE VENT");
                            if (cp < new Pressure(100, PressureUnit.kPa))
                            {
                                break;
                            }
                        }
                    }
                    catch
                    {

                        // An exception in the comparisons skips the rest of this poll and starts
                        // the next one.
                        continue;
                    }

                    if (DateTime.Now - t > TimeSpan.FromSeconds(120))
                    {
                        // After 120 s the call fails with Fault0000 and a full Vent is attempted;
                        // that Vent's result is not recorded.
                        f = false;
                        errorCode = iErrorCode.Fault0000;
                        this.Vent();
                        break;
                    }
                }
            }
            else
            {
                // At or above 100 kPa the device is put back into control, this time with the new
                // _currentTargetP.
                iResponse<bool> r3 = this.AutoControl();

                list.AddRange(r3.Content);

                if (r3.IsCorrect)
                {
                    if (!r3.Result)
                    {
                        errorCode = r3.ErrorCode;
                        f = false;
                    }
                }
                else
                {
                    if (r3.ErrorCode == iErrorCode.Fault0000) return new iResponse<bool>(list, r3.ErrorCode, false);
                    else
                    {
                        errorCode = r3.ErrorCode;
                        f = false;
                    }
                }
            }

            // The final error-queue read can turn an otherwise good result into a failure.
            iResponse<bool> r4 = this.HadNoneErrorMessage();
            list.AddRange(r4.Content);

            if (r4.IsCorrect)
            {
                if (!r4.Result)
                {
                    f = false;
                    errorCode = r4.ErrorCode;
                }
            }
            else
            {
                errorCode = r4.ErrorCode;
            }

            // f collects failures from every step, so one bad step fails the call even if later
            // steps succeed. errorCode holds the last error recorded.
            if (f) return new iResponse<bool>(list, true);
            else return new iResponse<bool>(list, errorCode, false);
        }

        /// <summary>
        /// 自动控制。
        /// </summary>
        /// <returns></returns>
        public iResponse<bool> AutoControl()
        {
            List<iResult> list = new List<iResult>();
            string content = string.Empty;
            iErrorCode errorCode = new iErrorCode();

            // A stored target of 0, meaning any request under 0.1 MPa, skips the mode change and
            // reports success. The initial NaN fails this test, so the command is sent when no
            // setpoint has been written yet.
            if (Math.Abs(_currentTargetP) < 0.000001)
            {
                return new iResponse<bool>(list, true);
            }
            else
            {
                iResult r0 = this.ExetuteNonQuery("OUTP:MODE CONTROL");
                list.Add(r0);
                Thread.Sleep(50);//设定新的压力值后，首先需要至少停止50ms,否则返回“设定错误”，也是Fluke7252源码证明的。


                bool b = false;

                iResponse<string> r = this.GetControlMode();

                list.AddRange(r.Content);

                if (r.IsCorrect)
                {
                    // This is a substring test, so any mode text containing CONTROL in any case
                    // passes.
                    if (r.Result.ToUpper().Contains("CONTROL")) b = true;
                }
                // When the mode text lacks CONTROL, the mode query's error code is taken, even if
                // that query itself succeeded.
                if (!b) errorCode = r.ErrorCode;

                iResponse<bool> r2 = this.HadNoneErrorMessage();
                list.AddRange(r2.Content);

                if (r2.IsCorrect)
                {
                    if (!r2.Result)
                    {
                        b = false;
                        errorCode = r2.ErrorCode;
                    }
                }
                else
                {
                    errorCode = r2.ErrorCode;
                }

                if (b) return new iResponse<bool>(list, true);
                else return new iResponse<bool>(list, errorCode, false);
            }
        }

        /// <summary>
        /// 手动控制。
        /// </summary>
        /// <returns></returns>
        public iResponse<bool> ManualControl()
        {
            List<iResult> list = new List<iResult>();
            string content = string.Empty;
            iErrorCode errorCode = new iErrorCode();

            // This is an exact comparison with 0. The initial NaN is not equal to 0, so MEASURE is
            // sent when no setpoint has been written yet.
            if (_currentTargetP == 0)
            {             
                return new iResponse<bool>(list, true);
            }
            else
            {
                // Switches to measure mode, followed by the same 50 ms pause that AutoControl uses
                // before its mode query.
                iResult r0 = this.ExetuteNonQuery("OUTP:MODE MEASURE");
                list.Add(r0);
                Thread.Sleep(50);

                bool b = false;

                iResponse<string> r = this.GetControlMode();

                list.AddRange(r.Content);

                if (r.IsCorrect)
                {
                    // VENT is accepted as well, since the device is then not controlling either.
                    if (r.Result.ToUpper().Contains("MEASURE") || r.Result.ToUpper().Contains("VENT")) b = true;
                }
                if (!b) errorCode = r.ErrorCode;

                iResponse<bool> r2 = this.HadNoneErrorMessage();
                list.AddRange(r2.Content);

                if (r2.IsCorrect)
                {
                    if (!r2.Result)
                    {
                        b = false;
                        errorCode = r2.ErrorCode;
                    }
                }
                else
                {
                    errorCode = r2.ErrorCode;
                }

                if (b) return new iResponse<bool>(list, true);
                else return new iResponse<bool>(list, errorCode, false);
            }
        }

        /// <summary>
        /// Returns the mode reply with nulls, line ends and spaces removed. On failure it returns
        /// the last reply text, cleaned the same way, along with the error.
        /// </summary>
        public iResponse<string> GetControlMode()
        {
            List<iResult> list = new List<iResult>();
            string content = string.Empty;
            iErrorCode errorCode = new iErrorCode();

            int n = 0;
            while (true)
            {
                iResult r0 = this.Execute("OUTP:MODE?");
                list.Add(r0);

                if (this.AnalyseResult(out content, out errorCode, r0))
                {
                    return new iResponse<string>(list, content
                        .Replace("\0", string.Empty)
                        .Replace("\r", string.Empty)
                        .Replace("\n", string.Empty)
                        .Replace(" ", string.Empty));
                }

                n++;
                if (n > RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse<string>(list, errorCode, content
                        .Replace("\0", string.Empty)
                        .Replace("\r", string.Empty)
                        .Replace("\n", string.Empty)
                        .Replace(" ", string.Empty));
        }

        /// <summary>
        /// 获取压力量程与设备型号之间的关系，实现比较复杂化。
        /// 特别注意，该方法的调用会影响设备当前的量程。
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetID()
        {
            // The MPa conversion below relies on the unit borrowed from a current reading inside
            // GetCurrentPressureRangeUpper.
            iResponse<Pressure> rc = this.GetCurrentPressureRangeUpper();
            Pressure p = rc.Result;
            p = p.ToUnit(PressureUnit.MPa);

            // The device is recognized only by its current range upper, which must be 70 MPa
            // within 1e-6. With the 20 or 40 MPa ranges that SetInUsePressureRange can choose, an
            // empty string is returned.
            if (Math.Abs(p.Value - 70) < 0.000001)
                return new iResponse<string>(rc.Content, "Fluke7350");
            else
                return new iResponse<string>(rc.Content, rc.ErrorCode, string.Empty);
        }

        /// <summary>
        /// 获取设备的标识信息。
        /// </summary>
        /// <example>
        /// IEEE488.2设备标识
        /// 例如：*IDN?
        /// 返回：Man, PPC3, 8440019，MRR:R4.2.4.2
        /// </example>
        /// <returns></returns>
        public iResponse<string> GetDeviceIDN()
        {
            List<iResult> list = new List<iResult>();
            string content = string.Empty;
            iErrorCode errorCode = new iErrorCode();

            int n = 0;
            while (true)
            {
                iResult r0 = this.Execute("*IDN?");
                list.Add(r0);

                if (this.AnalyseResult(out content, out errorCode, r0))
                {
                    // Spaces are removed from the reply, so a model field with an inner space
                    // reaches GetDeviceModel without it.
                    return new iResponse<string>(list, content
                        .Replace("\0", string.Empty)
                        .Replace("\r", string.Empty)
                        .Replace("\n", string.Empty)
                        .Replace(" ", string.Empty));
                }

                n++;
                if (n > RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse<string>(list, errorCode, content
                        .Replace("\0", string.Empty)
                        .Replace("\r", string.Empty)
                        .Replace("\n", string.Empty)
                        .Replace(" ", string.Empty));
        }

        /// <summary>
        /// 获取设备型号。
        /// 通过设备返回的信息解析出实际设备型号。
        /// 例如: 
        /// SCPIStart>>>"Man, PPC3, 8440019, MRR:R4.2.5.3.142813\r\n"
        /// 返回 PPC3
        /// SCPIStart>>>"Man, PPC3 Constant, 8440019, MRR:R4.2.5.3.142813\r\n"
        /// 返回 PPC3 Constant
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetDeviceModel()
        {
            iResponse<string> rc = this.GetDeviceIDN();
            string model = string.Empty;
            iErrorCode errorCode;
            bool correct = rc.IsCorrect;

            // A reply starting with ERR is turned into an error code through GetDeviceErrorCode,
            // using the whole reply as the code.
            if (rc.Result.StartsWith("ERR"))
            {
                errorCode = GetDeviceErrorCode(rc.Result);
                return new iResponse<string>(rc.Content, correct, errorCode, string.Empty);
            }

            string[] ss = rc.Result.Split(',');

            if (ss.Length > 1)
            {
                // Joins the first two comma fields with a space after trimming double quotes, so
                // "A,B,C,D" gives "A B".
                model = ss[0].Trim(new char[] { '"' }) + " " + ss[1].Trim(new char[] { '"' });
                errorCode = iErrorCode.Empty;
                correct = true;
            }
            else
            {
                // Fewer than two fields is a format fault.
                correct = false;
                errorCode = iErrorCode.Fault2001;
            }

            return new iResponse<string>(rc.Content, correct, errorCode, model);
        }

        /// <summary>
        /// Reads the lower limit as a bare number and, as with the range upper, attaches the unit
        /// of a current reading taken on each try.
        /// </summary>
        public iResponse<Pressure> GetLimitLowerPressure()
        {
            List<iResult> list = new List<iResult>();
            string content = string.Empty;
            iErrorCode errorCode = new iErrorCode();

            int n = 0;
            while (true)
            {
                iResult r0 = this.Execute("CALC:LIM:LOW?");//开发者指令 
                list.Add(r0);

                iResponse<Pressure> rc = this.GetCurrentPressure();


                if (this.AnalyseResult(out content, out errorCode, r0))
                {
                    string v = content.Replace("\r", string.Empty).Replace("\n", string.Empty).Replace("\0", string.Empty);

                    double dv = double.NaN;

                    if (iAnalyzer.ICStringToDouble(v, out dv))
                    {
                        Thread.Sleep(50);

                        return new iResponse<Pressure>(list, new Pressure(dv, rc.Result.Unit));
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault2003;
                    }
                }

                n++;
                if (n > RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse<Pressure>(list, errorCode, default(Pressure));
        }

        public iResponse<PressureRange> GetPressureRange()
        {
            // Floor for the lower bound of the returned range.
            Pressure n1 = new Pressure(-0.09, PressureUnit.MPa);
            List<iResult> list = new List<iResult>();

            iResponse<Pressure> r0 = this.GetCurrentPressureRangeUpper();
            list.AddRange(r0.Content);

            if (!r0.IsCorrect) 
            {
                return new iResponse<PressureRange>(list, r0.ErrorCode);
            }

            iResponse<Pressure> r1 = this.GetLimitLowerPressure();
            list.AddRange(r1.Content);

            if (!r1.IsCorrect)
            {
                return new iResponse<PressureRange>(list, r1.ErrorCode);
            }

            Pressure p1;

            // The device lower limit is used only when it is above -0.09 MPa, so -0.1 MPa is
            // replaced by -0.09 MPa while 0 is kept. Either value is expressed in the unit of the
            // range upper.
            if (r1.Result > n1)
            {
                p1 = Pressure.ConvertTo(r1.Result, r0.Result.Unit);
            }
            else
            {
                p1 = Pressure.ConvertTo(n1, r0.Result.Unit);
            }

            // The lower bound comes first, the upper second.
            PressureRange r = new PressureRange(p1, r0.Result);

            return new iResponse<PressureRange>(list, r);
        }

        //?是询问命令
        //OUTP:MODE CONT

        public iResponse<bool> ISControlMode()
        {
            iResponse<string> r1 = this.GetControlMode();

            // Compares the whole string, ignoring case, so "CONTROL" matches but "CONT" does not;
            // a null reply gives false.
            return new iResponse<bool>(r1.Content, r1.IsCorrect, r1.ErrorCode
                , r1.Result == null ? false : r1.Result.Equals("CONTrol", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// 获取压力类型。
        /// </summary>
        /// <returns></returns>
        public iResponse<PressureType> GetPressureType()
        {
            List<iResult> list = new List<iResult>();
            iErrorCode errorCode;
            int n = 0;
            while (true)
            {
                iResult r = this.Execute("CALCulate:TARE:STATe?");
                list.Add(r);

                string content;

                if (this.AnalyseResult(out content, out errorCode, r))
                {
                    string v = content
                        .Replace("\r", string.Empty)
                        .Replace("\n", string.Empty)
                        .Replace("\0", string.Empty);

                    // A reply that cannot be parsed becomes -1 and falls to the default case.
                    int intValue = iAnalyzer.GetIntValue(v, -1);

                    Thread.Sleep(50);

                    switch (intValue)
                    {
                        case 0:
                            return new iResponse<PressureType>(list, PressureType.NotGauge);
                        case 1:
                            return new iResponse<PressureType>(list, PressureType.Gauge);
                        default:
                            // Unexpected values fail at once with Fault2003 and are not retried.
                            return new iResponse<PressureType>(list, iErrorCode.Fault2003, (PressureType)(-1));
                    }
                }

                n++;
                if (n > RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse<PressureType>(list, errorCode, (PressureType)(-1));
        }

        /// <summary>
        /// 
        /// PressureType参考JLD120设置方式.JLD120(Gauge),设备显示1个大气压，DN显示压力为1个大气压
        /// 其它设备如果选择JLD120不合理。默认的应该让仪器选择隔离膜片模式
        /// </summary>
        public iResponse<bool> SetPressureType(PressureType pressureType)
        {
            List<iResult> list = new List<iResult>();

            // Any other PressureType value fails with Fault4000 before anything is sent.
            if (pressureType != PressureType.Gauge && pressureType != PressureType.NotGauge)
            {
                return new iResponse<bool>(list, iErrorCode.Fault4000, false);
            }

            iErrorCode errorCode = new iErrorCode();

            int n = 0;
            while (true)
            {
                bool r = true;

                // Gauge turns tare on and NotGauge turns it off, which matches the mapping
                // GetPressureType reads back.
                iResult r0 = this.ExetuteNonQuery("CALCulate:TARE:STATe " + (pressureType == PressureType.Gauge ? "ON" : "OFF"));
                list.Add(r0);

                Thread.Sleep(100);

                // The tare state is not read back; success rests only on the error queue.
                iResponse<bool> rc = this.HadNoneErrorMessage();
                list.AddRange(rc.Content);

                if (!rc.IsCorrect)
                {
                    r = false;
                    errorCode = rc.ErrorCode;
                }

                if (r) return new iResponse<bool>(list, true);

                n++;
                if (n > RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse<bool>(list, errorCode, false);
        }

        /// <param name="state"></param>
        /// <returns></returns>
        public iResponse<bool> SetKeyboardState(OpenCloseState state)
        {
            List<iResult> list = new List<iResult>();

            // Unknown fails with Fault4000 and sends nothing.
            if (state == OpenCloseState.Unknown)
            {
                return new iResponse<bool>(list, iErrorCode.Fault4000, false);
            }

            iErrorCode errorCode = new iErrorCode();

            int n = 0;
            while (true)
            {
                bool r = true;

                // Open is sent as 1, and any other state as 0.
                iResult r0 = this.ExetuteNonQuery(string.Format("SYSTem:KLOCk {0}", state == OpenCloseState.Open ? 1 : 0));
                list.Add(r0);

                Thread.Sleep(100);

                // As in SetPressureType, the error queue alone decides success.
                iResponse<bool> rc = this.HadNoneErrorMessage();
                list.AddRange(rc.Content);

                if (!rc.IsCorrect)
                {
                    r = false;
                    errorCode = rc.ErrorCode;
                }

                if (r) return new iResponse<bool>(list, true);

                n++;
                if (n > RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse<bool>(list, errorCode, false);
        }

        public iResponse<string> GetDeviceVersion()
        {
            List<iResult> list = new List<iResult>();
            string content = string.Empty;
            iErrorCode errorCode = new iErrorCode();

            int n = 0;
            while (true)
            {
                // Same pattern as GetDeviceIDN: the cleaned reply text, with spaces removed.
                iResult r0 = this.Execute("SYSTem:VERSion?");
                list.Add(r0);

                if (this.AnalyseResult(out content, out errorCode, r0))
                {
                    return new iResponse<string>(list, content
                        .Replace("\0", string.Empty)
                        .Replace("\r", string.Empty)
                        .Replace("\n", string.Empty)
                        .Replace(" ", string.Empty));
                }

                n++;
                if (n > RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse<string>(list, errorCode, content
                        .Replace("\0", string.Empty)
                        .Replace("\r", string.Empty)
                        .Replace("\n", string.Empty)
                        .Replace(" ", string.Empty));
        }

        /// <summary>
        /// Same sequence as AutoControl, except that the skip test is an exact comparison with 0
        /// and the mode check is a lower-case substring test.
        /// </summary>
        public iResponse<bool> SetControlStat()
        {
            List<iResult> list = new List<iResult>();
            string content = string.Empty;
            iErrorCode errorCode = new iErrorCode();

            if (_currentTargetP == 0)
            {
                return new iResponse<bool>(list, true);
            }
            else
            {
                iResult r0 = this.ExetuteNonQuery("OUTP:MODE CONTrol");
                list.Add(r0);
                Thread.Sleep(50);//设定新的压力值后，首先需要至少停止50ms,否则返回“设定错误”，也是Fluke7252源码证明的。


                bool b = false;

                iResponse<string> r = this.GetControlMode();

                list.AddRange(r.Content);

                if (r.IsCorrect)
                {
                    if (r.Result.ToLower().Contains("control")) b = true;
                }
                if (!b) errorCode = r.ErrorCode;

                iResponse<bool> r2 = this.HadNoneErrorMessage();
                list.AddRange(r2.Content);

                if (r2.IsCorrect)
                {
                    if (!r2.Result)
                    {
                        b = false;
                        errorCode = r2.ErrorCode;
                    }
                }
                else
                {
                    errorCode = r2.ErrorCode;
                }

                if (b) return new iResponse<bool>(list, true);
                else return new iResponse<bool>(list, errorCode, false);
            }  
        }

        /// <summary>
        /// 获得压力控制器的 Mode\TargetPressure\CurrentPressure。
        /// </summary>
        /// <returns></returns>
        public iResponse<PressureControllerData_AllData> GetPressureControllerData_AllData()
        {
            PressureControllerData_AllData data = new PressureControllerData_AllData();

            List<iResult> list = new List<iResult>();

            // Reads the target, the mode and the current pressure in that order. The first failure
            // returns with its error and the iResults gathered so far.
            iResponse<Pressure> r0 = this.GetTargetPressure();
            list.AddRange(r0.Content);
            if (!r0.IsCorrect)
            {
                return new iResponse<PressureControllerData_AllData>(list, r0.ErrorCode);
            }

            iResponse<string> r1 = this.GetControlMode();
            list.AddRange(r1.Content);
            if (!r1.IsCorrect)
            {
                return new iResponse<PressureControllerData_AllData>(list, r1.ErrorCode);
            }

            iResponse<Pressure> r2 = this.GetCurrentPressure();
            list.AddRange(r2.Content);
            if (!r2.IsCorrect)
            {
                return new iResponse<PressureControllerData_AllData>(list, r2.ErrorCode);
            }

            data.TargetPressure = r0.Result;
            // The mode text is mapped through ConvetToPressureControlMode.
            data.ControlMode = ConvetToPressureControlMode(r1.Result);
            data.CurrentPressure = r2.Result;
            return new iResponse<PressureControllerData_AllData>(list, data);
        }

        private PressureControlMode ConvetToPressureControlMode(string controlMode)
        {
            // The measure comparison ignores case; any text that is not "MEASure" or "VENT" maps
            // to Control.
            if (controlMode != null && controlMode.Equals("MEASure", StringComparison.OrdinalIgnoreCase))
            {
                return PressureControlMode.Measure;
            }
            else if (controlMode == "VENT")
            {
                // Only the exact upper-case "VENT" maps to Vent, and a null mode falls through to
                // Control.
                return PressureControlMode.Vent;
            }
            else
            {
                return PressureControlMode.Control;
            }
        }

        #region 添加设备故障码 25/08/2014
        /// <summary>
        /// Lazily built table mapping device fault codes to descriptions, shared by every instance.
        /// </summary>
        public static Dictionary<string, string> FaultDictionary
        {
            get
            {
                // The volatile flag is read without the lock. The null check under the lock keeps
                // a second thread from building the table again.
                if (!_FaultDictionaryReady)
                {
                    lock (_lock)
                    {
                        if (_FaultDictionary == null)
                        {
                            _FaultDictionary = new Dictionary<string, string>();

                            _FaultDictionary.Add("1001", "标准器温度不在50℃±0.05℃范围内，无法获取标准值");
                            // The flag is set only after the entry is added, so readers that see
                            // it true get the filled table.
                            _FaultDictionaryReady = true;
                        }
                    }
                }

                return _FaultDictionary;
            }

        }

        /// <summary>
        /// Codes not in the table get an empty description.
        /// </summary>
        protected override iErrorCode GetDeviceErrorCode(string code)
        {
            if (FaultDictionary.ContainsKey(code))
                return new iErrorCode(code, FaultDictionary[code]);
            else
                return new iErrorCode(code, string.Empty);
        }

        #endregion

        /// <summary>
        /// True only when GetID recognizes the device, which requires the current range upper to be
        /// 70 MPa.
        /// </summary>
        public override bool IsExist()
        {
            iResponse<string> rc = this.GetID();
            if (rc.IsCorrect)
            {
                if (rc.Result.Contains("Fluke7350"))
                    return true;
                return false;
            }
            return false;
        }

        public override string GetName()
        {
            return this.Name;
        }
        /// <summary>
        /// Returns an empty string regardless of the SN property.
        /// </summary>
        public override string GetSN()
        {
            return string.Empty;
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Guards the one-time construction of the static fault table.
        /// </summary>
        private static object _lock = new object();

        /// <summary>
        /// SetInUsePressureRange sets this range, and InUseMaxMPaPressure reads it.
        /// </summary>
        PressureRange _inUserPressureRange;//用户选择的检定的量程
        /// <summary>
        /// Rounds the stored range upper up to one of three device ranges: 20, 40 or 70 MPa. For
        /// example, 0.5 MPa gives 20, 25 MPa gives 40, and both 60 MPa and 100 MPa give 70.
        /// </summary>
        private Pressure InUseMaxMPaPressure()
        {
            double vv = UnitConverter.Transfer(_inUserPressureRange.UpperValue, _inUserPressureRange.Unit, PressureUnit.MPa);
            if (vv <= 20) vv = 20;
            else if (vv <= 40) vv = 40;
            else vv = 70;

            return new Pressure(vv, PressureUnit.MPa);
        }

        static Dictionary<string, string> _FaultDictionary = null;
        /// <summary>
        /// Set once the table is ready, so later reads skip the lock.
        /// </summary>
        static volatile bool _FaultDictionaryReady;

        /// <summary>
        /// Last setpoint in MPa, rounded to 7 digits and forced to 0 below 0.1 MPa; it stays NaN
        /// until a setpoint is written.
        /// </summary>
        private double _currentTargetP = double.NaN;
    }
}
