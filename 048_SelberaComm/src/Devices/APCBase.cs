/*
 * Sends request/reply commands to an APC device and turns each reply into a typed result: key
 * values, restart, battery status, memory self-tests, pressure readings and pressure controller
 * data. Every method has the same shape. It builds a command text and calls Execute with a read or
 * write mark. It keeps each raw iResult, parses it with AnalyseResult, and either returns an
 * iResponse at once or records an error code and retries after RetryTimeSpan, for up to RetryCount
 * + 1 attempts. The code sets Fault3001 when a reply cannot be mapped or converted, and Fault3002
 * when a reply lacks OK or read-back data differs. The methods share no state with each other and
 * need no call order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Data.APC;
using Selbera.Domain.Mechanics;
using Selbera.Domain.DataProcessing;
using Selbera.Comm.Commander;
using Selbera.Comm.Devices.Interface;

namespace Selbera.Comm.Devices
{
    public partial class APCBase :
        ConSTBaseDevice,
        IVersionReadable,
        IVersionStringReadable,
        IDevTypeModifiable,
        ISerialNumberModifiable,
        IDevGUIDModifiable,
        IManufactureDateModifiable,
        ISystemDateTimeModifiable,
        IContinuousUploadable,
        IKeyboardLockable,
        IRestartable,
        IPressureMeasurementReadable,
        IPressureControllerDataReadable_PressureData,
        IPressureControllerDataReadable_AllData,
        IPressureRangeReadable,
        IPressureRangeDetailedInfoReadable,
        ISupplyPressureMeasurementReadable,
        IVacuumPressureMeasurementReadable,
        IAtmosReadable,
        IPressureUnitModifiable,
        IPressureZeroable,
        IPressureSetValueModifiable,
        IPressureControlRangeModifiable,
        IPressureStableStateReadable,
        IPressureControlModeModifiable,
        IPressureTypeModifiable,
        IVentPressureModifiable,
        IVentable,
        IExternalPressureModuleSupportable,
        IMeasureItemChangable_mA,
        IMeasureItemChangable_V,
        IMeasureItemChangable_Switch,
        ISourceItemChangable_mAByExternalPower,
        ISourceItemChangable_mAByInnerPower,
        IMeasureValueReadable,
        IMeasureValueReadable_mA,
        IMeasureValueReadable_V,
        IMeasureValueReadable_Switch,
        ISourceValueModifiable_mA,
        I24VStateChangable
    {
        #region 按键值指令

        #region [原子化指令] 获取按键值


        /// <summary>
        /// [原子化指令] 获取按键值
        /// </summary>
        /// <returns></returns>
        public iResponse<KeyValues> GetKeyValue()
        {
            // Every attempt's raw result is kept, failed or not, and handed back inside the
            // response so a caller can inspect the whole exchange.
            List<iResult> results = new List<iResult>();
            // Starts as a default error code, which is what gets returned, together with an empty
            // result list, only if the loop body never runs, i.e. when RetryCount is negative.
            iErrorCode err = new iErrorCode();

            string _commandText = "OKEYVALUE";
            // The loop makes RetryCount + 1 attempts. With RetryCount = 2 there are up to three
            // attempts and two sleeps, because the sleep is skipped after the last one.
            for (int i = 0; i <= RetryCount; i++)
            {
                iResult result = Execute(ConST.RWMark.R, _commandText);

                results.Add(result);

                String keyValue;

                // When AnalyseResult returns false, err keeps the code it set and the attempt goes
                // straight to the retry sleep.
                if (AnalyseResult(out keyValue, out err, result, _commandText, 4, 3))
                {
                    // The reply is matched as an exact string, so "07" or " 7" hits no case. Codes
                    // 20 to 23 have no case and fall through to Fault3001, like any other text.
                    // The literal text NULL maps to KeyValues.NULL rather than to an error.
                    switch (keyValue)
                    {
                        case "0"://[数字0]
                            return new iResponse<KeyValues>(results, KeyValues.NUM0);
                        case "1"://[数字 1]
                            return new iResponse<KeyValues>(results, KeyValues.NUM1);
                        case "2"://[数字 2]
                            return new iResponse<KeyValues>(results, KeyValues.NUM2);
                        case "3"://[数字 3]
                            return new iResponse<KeyValues>(results, KeyValues.NUM3);
                        case "4"://[数字 4]
                            return new iResponse<KeyValues>(results, KeyValues.NUM4);
                        case "5"://[数字 5]
                            return new iResponse<KeyValues>(results, KeyValues.NUM5);
                        case "6"://[数字 6]
                            return new iResponse<KeyValues>(results, KeyValues.NUM6);
                        case "7"://[数字 7]
                            return new iResponse<KeyValues>(results, KeyValues.NUM7);
                        case "8"://[数字 8]
                            return new iResponse<KeyValues>(results, KeyValues.NUM8);
                        case "9"://[数字 9]
                            return new iResponse<KeyValues>(results, KeyValues.NUM9);
                        case "10":
                            return new iResponse<KeyValues>(results, KeyValues.NEG);
                        case "11":
                            return new iResponse<KeyValues>(results, KeyValues.DOT);
                        case "12":
                            return new iResponse<KeyValues>(results, KeyValues.F1);
                        case "13":
                            return new iResponse<KeyValues>(results, KeyValues.F2);
                        case "14":
                            return new iResponse<KeyValues>(results, KeyValues.F3);
                        case "15":
                            return new iResponse<KeyValues>(results, KeyValues.F4);
                        case "16":
                            return new iResponse<KeyValues>(results, KeyValues.UP);
                        case "17":
                            return new iResponse<KeyValues>(results, KeyValues.DOWN);
                        case "18":
                            return new iResponse<KeyValues>(results, KeyValues.LEFT);
                        case "19":
                            return new iResponse<KeyValues>(results, KeyValues.RIGHT);
                        case "24":
                            return new iResponse<KeyValues>(results, KeyValues.HART);
                        case "25":
                            return new iResponse<KeyValues>(results, KeyValues.STANDBY);
                        case "26":
                            return new iResponse<KeyValues>(results, KeyValues.SETUP);
                        case "27":
                            return new iResponse<KeyValues>(results, KeyValues.SAVE);
                        case "28":
                            return new iResponse<KeyValues>(results, KeyValues.TASK);
                        case "29":
                            return new iResponse<KeyValues>(results, KeyValues.VENT);
                        case "30":
                            return new iResponse<KeyValues>(results, KeyValues.ENTER);
                        case "31":
                            return new iResponse<KeyValues>(results, KeyValues.ESC);
                        case "NULL":
                            return new iResponse<KeyValues>(results, KeyValues.NULL);
                    }

                    // A reply that parses but carries an unknown code is treated like a garbled
                    // reply and retried, not returned at once.
                    err = iErrorCode.Fault3001;
                }

                if (i < RetryCount) System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            // err holds the state of the last attempt only; an unlisted key code sets err to
            // Fault3001.
            return new iResponse<KeyValues>(results, err);
        }


        #endregion

        #region [原子化指令] 设置按键值


        /// <summary>
        /// [原子化指令] 设置按键值
        /// </summary>
        /// <returns></returns>
        public iResponse SetKeyValue(KeyValues keyValue)
        {
            List<iResult> results = new List<iResult>();
            iErrorCode err = new iErrorCode();

            string _commandText = "OKEYVALUE";
            for (int i = 0; i <= RetryCount; i++)
            {
                // The key goes out as the integer value of its KeyValues member, written with
                // ToString, as the single parameter of a write to the same OKEYVALUE command that
                // GetKeyValue reads.
                iResult result = Execute(ConST.RWMark.W, _commandText, ((int)keyValue).ToString());

                results.Add(result);

                string resultStr;
                if (AnalyseResult(out resultStr, out err, result, _commandText, 4, 3))
                {
                    // Success needs only a reply containing OK somewhere; any other parsed reply
                    // becomes Fault3002 and the write is sent again on the next attempt.
                    if (resultStr.Contains("OK"))
                        return new iResponse(results);
                    else
                        err = iErrorCode.Fault3002;
                }

                if (i < RetryCount) System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(results, err);
        }


        #endregion

        #endregion

        #region 启动

        #region 电源指令

        #region [原子化指令] 重启


        /// <summary>
        /// [原子化指令] 重启
        /// </summary>
        /// <returns></returns>
        public iResponse Restart()
        {
            List<iResult> results = new List<iResult>();
            iErrorCode err = new iErrorCode();

            string _commandText = "ORESET";
            for (int i = 0; i <= RetryCount; i++)
            {
                // ORESET is a write without parameters. If a reply lacks OK, the command is sent
                // again on the next attempt, so the device can receive ORESET more than once in
                // one call.
                iResult result = Execute(ConST.RWMark.W, _commandText);

                results.Add(result);

                string resultStr;
                if (AnalyseResult(out resultStr, out err, result, _commandText, 4, 3))
                {
                    if (resultStr.Contains("OK"))
                        return new iResponse(results);
                    else
                        err = iErrorCode.Fault3002;
                }

                if (i < RetryCount) System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(results, err);
        }


        #endregion

        #region [原子化指令] 读取电池在线状态


        /// <summary>
        /// [原子化指令] 读取电池在线状态
        /// </summary>
        /// <returns></returns>
        public iResponse<OnOFFLineState> ReadBatteryOnlineStatus()
        {
            List<iResult> results = new List<iResult>();
            iErrorCode err = new iErrorCode();

            string _commandText = "OBATSTAT";
            for (int i = 0; i <= RetryCount; i++)
            {
                iResult result = Execute(ConST.RWMark.R, _commandText);

                results.Add(result);

                string resultStr;
                if (AnalyseResult(out resultStr, out err, result, _commandText, 4, 3))
                {
                    // Only the exact replies "1" and "0" are accepted; anything else is Fault3001
                    // and retried.
                    if (resultStr == "1") return new iResponse<OnOFFLineState>(results, OnOFFLineState.OnLine);
                    if (resultStr == "0") return new iResponse<OnOFFLineState>(results, OnOFFLineState.OffLine);

                    err = iErrorCode.Fault3001;
                }

                if (i < RetryCount) System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<OnOFFLineState>(results, err);
        }


        #endregion

        #region [原子化指令] 测量电池电压


        /// <summary>
        /// [原子化指令] 测量电池电压
        /// </summary>
        /// <returns></returns>
        public iResponse<List<double>> GetBatteryVoltage()
        {
            List<iResult> results = new List<iResult>();
            iErrorCode err = new iErrorCode();

            string _commandText = "MBATVOLTAGE";
            for (int i = 0; i <= RetryCount; i++)
            {
                iResult result = Execute(ConST.RWMark.R, _commandText);

                results.Add(result);

                string[] resultStr;
                // The array overload of AnalyseResult is called here with 11, 3, 7 instead of the
                // 4, 3 used by single-value reads, and the split fields land in resultStr.
                if (AnalyseResult(out resultStr, out err, result, _commandText, 11, 3, 7))
                {
                    List<double> list = new List<double>();

                    // Fields are converted in reply order, so index i of the list matches field i
                    // of the reply.
                    foreach (string v in resultStr)
                    {
                        double v_d = 0d;
                        if (DataConverter.ICStringToDouble(v, out v_d))
                        {
                            list.Add(v_d);
                        }
                        else
                        {
                            // A field that fails to convert ends the call at once without
                            // retrying. It returns Fault3001 together with the values converted so
                            // far; for example, if the third field is bad, the list holds two
                            // entries.
                            return new iResponse<List<double>>(results, iErrorCode.Fault3001, list);
                        }
                    }


                    return new iResponse<List<double>>(results, list);
                }
                if (i < RetryCount) System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            // Reached only when every attempt failed in AnalyseResult, so err is from the last
            // attempt and no list is attached.
            return new iResponse<List<double>>(results, err);
        }


        #endregion

        #region [原子化指令] 读取电池充电状态


        /// <summary>
        /// [原子化指令] 读取电池充电状态
        /// </summary>
        /// <returns></returns>
        public iResponse<BatteryChartingState> GetBatteryChargingState()
        {
            List<iResult> results = new List<iResult>();
            iErrorCode err = new iErrorCode();

            string _commandText = "OCHARGSTAT";
            for (int i = 0; i <= RetryCount; i++)
            {
                iResult result = Execute(ConST.RWMark.R, _commandText);

                results.Add(result);

                string resultStr;
                if (AnalyseResult(out resultStr, out err, result, _commandText, 4, 3))
                {
                    // Reply "1" maps to BatteryChartingState.OffLine and "0" to OnLine; other text
                    // is Fault3001 and retried.
                    if (resultStr == "1") return new iResponse<BatteryChartingState>(results, BatteryChartingState.OffLine);
                    if (resultStr == "0") return new iResponse<BatteryChartingState>(results, BatteryChartingState.OnLine);

                    err = iErrorCode.Fault3001;
                }
                if (i < RetryCount) System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<BatteryChartingState>(results, err);
        }


        #endregion

        #region [原子化指令] 读取充电电流


        /// <summary>
        /// [原子化指令] 读取充电电流
        /// </summary>
        /// <returns></returns>
        public iResponse<double> GetChargeCurrent()
        {
            List<iResult> results = new List<iResult>();
            iErrorCode err = new iErrorCode();

            string _commandText = "MCHARGCURRENT";
            for (int i = 0; i <= RetryCount; i++)
            {
                iResult result = Execute(ConST.RWMark.R, _commandText);

                results.Add(result);

                string resultStr;
                if (AnalyseResult(out resultStr, out err, result, _commandText, 4, 3))
                {
                    double v;
                    // The converted number is returned bare, with no unit attached; a conversion
                    // failure is Fault3001 and retried.
                    if (DataConverter.ICStringToDouble(resultStr, out v)) return new iResponse<double>(results, v);

                    err = iErrorCode.Fault3001;
                }

                if (i < RetryCount) System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<double>(results, err);
        }


        #endregion

        #endregion

        #region 启动诊断

        #region [原子化指令] 铁电存储器状态测试


        /// <summary>
        /// [原子化指令] 铁电存储器状态测试
        /// </summary>
        /// <returns></returns>
        public iResponse GetFerroelectricStatus()
        {
            List<iResult> results = new List<iResult>();
            iErrorCode err = new iErrorCode();

            string _commandText = "OFM24V10TEST";
            for (int i = 0; i <= RetryCount; i++)
            {
                // The test is a write carrying the fixed parameter "88", the same parameter the
                // OFLASHTEST method below sends.
                iResult result = Execute(ConST.RWMark.W, _commandText, "88");

                results.Add(result);

                string resultStr;
                if (AnalyseResult(out resultStr, out err, result, _commandText, 4, 3))
                {
                    // Pass means the reply contains OK; any other parsed reply is Fault3002, and
                    // the test is run again on the next attempt.
                    if (resultStr.Contains("OK"))
                        return new iResponse(results);
                    else
                        err = iErrorCode.Fault3002;
                }

                if (i < RetryCount) System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(results, err);
        }


        #endregion

        #region [原子化指令] 闪存状态测试


        /// <summary>
        /// [原子化指令] 闪存状态测试
        /// </summary>
        /// <returns></returns>
        public iResponse GetFlashMemoryStatus()
        {
            List<iResult> results = new List<iResult>();
            iErrorCode err = new iErrorCode();
            
            string _commandText = "OFLASHTEST";
            for (int i = 0; i <= RetryCount; i++)
            {
                // Same fixed "88" parameter and same OK rule as the ferroelectric test, sent to
                // OFLASHTEST.
                iResult result = Execute(ConST.RWMark.W, _commandText, "88");

                results.Add(result);

                string resultStr;
                if (AnalyseResult(out resultStr, out err, result, _commandText, 4, 3))
                {
                    if (resultStr.Contains("OK"))
                        return new iResponse(results);
                    else
                        err = iErrorCode.Fault3002;
                }

                if (i < RetryCount) System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(results, err);
        }


        #endregion

        #region [原子化指令] Nand Flash 读写测试

        /// <summary>
        /// [原子化指令] Nand Flash 读写测试
        /// </summary>
        /// <returns></returns>
        public iResponse GetFlashMemoryState()
        {
            List<iResult> results = new List<iResult>();
            iErrorCode err = new iErrorCode();


            // A fixed probe that is written to the device and read back. BitConverter uses the
            // host's byte order, so on a little-endian host 1601 (0x0641) becomes the four bytes
            // 41 06 00 00, which Base64 encodes as QQYAAA==.
            int idWrite = 1601;
            byte[] idWriteB = BitConverter.GetBytes(idWrite);
            string idWriteStr = Convert.ToBase64String(idWriteB, 0, idWriteB.Length, Base64FormattingOptions.None);


            // Write and read use the same command name; only the RWMark passed to Execute tells
            // them apart.
            string commandText_write = "ONANDPAGE";
            string commandText_read = "ONANDPAGE";
            for (int i = 0; i <= RetryCount; i++)
            {
                // This calls base.Execute with an explicit iPolicy(2000, 300, 1), where the other
                // methods call Execute without one. The write passes "10" and "0" and then the
                // Base64 probe. Its reply is not parsed with AnalyseResult, only checked through
                // IsCorrect.
                iResult result_write = base.Execute(new iPolicy(2000, 300, 1), ConST.RWMark.W, commandText_write, "10", "0",idWriteStr);//写一页
                results.Add(result_write);


                if (result_write.IsCorrect)
                {
                    // The read passes the same "10" as the write and is sent only when the write
                    // reported IsCorrect.
                    iResult result_read = base.Execute(new iPolicy(2000, 300, 1), ConST.RWMark.R, commandText_read, "10");                    
                    // Each attempt can therefore add two entries to results, the write and then
                    // the read.
                    results.Add(result_read);

                    // The probe is expected at byte offsets 10 to 13 of the raw reply; a failed read
                    // or a reply shorter than 14 bytes counts as a failed attempt.
                    byte[] b = result_read.IsCorrect ? result_read.GetResultBytes() : null;
                    byte[] readB1 = (b != null && b.Length >= 14) ? new byte[] { b[10], b[11], b[12], b[13] } : new byte[0];
                    if (readB1.Length == 0) err = iErrorCode.Fault3001;
                    bool correct = true;
                    // The guard rejects an empty read-back, and the attempt then falls through to a
                    // retry with err set to Fault3001.
                    if (idWriteB.Length>0 && idWriteB.Length == readB1.Length)
                    {
                        // Byte-by-byte comparison of the 4 written bytes with the 4 read back. The
                        // first difference sets Fault3002 and stops the loop, and the next attempt
                        // starts again with a fresh write.
                        for (int j = 0; j < idWriteB.Length; j++)
                        {
                            if (idWriteB[j] != readB1[j])
                            {
                                err = iErrorCode.Fault3002;
                                correct = false;
                                break;
                            }
                        }
                        if (correct)
                        {
                            return new iResponse(results);
                        }
                    }
                }
                else
                    err = iErrorCode.Fault3001;

                // The final err comes from the last attempt: Fault3001 for a failed write or an
                // unusable read, Fault3002 for a mismatch.
                if (i < RetryCount) System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(results, err);
        }

        #endregion

        #endregion

        #endregion

        #region 压力测量指令

        #region [原子化指令] 测量压力


        /// <summary>
        /// [原子化指令] 测量压力
        /// </summary>
        /// <returns></returns>
        public iResponse<Pressure> GetPressure()
        {
            List<iResult> results = new List<iResult>();
            iErrorCode err = new iErrorCode();

            string _commandText = "CPV";
            for (int i = 0; i <= RetryCount; i++)
            {
                // CPV read with no parameter; GetPressure_CurrentUnit below sends "1" to the same
                // command.
                iResult result = Execute(ConST.RWMark.R, _commandText);

                results.Add(result);

                string[] resultStrArr;
                // Two fields are used: [0] is the number and [1] the unit text.
                if (AnalyseResult(out resultStrArr, out err, result, _commandText, 5, 3, 2))
                {
                    double v_num = double.NaN;
                    // The number is parsed with iAnalyzer.ICStringToDouble, while the battery
                    // reads use DataConverter.ICStringToDouble.
                    if (iAnalyzer.ICStringToDouble(resultStrArr[0], out v_num))
                    {
                        // An unrecognised unit string does not fail the read. The value is
                        // returned tagged kPa, so "101.3" with an unknown unit becomes 101.3 kPa.
                        if (PressureUnit.IsUnit(resultStrArr[1]))
                            return new iResponse<Pressure>(results, new Pressure(v_num, PressureUnit.Parse(resultStrArr[1])));
                        else
                            return new iResponse<Pressure>(results, new Pressure(v_num, PressureUnit.kPa));
                    }

                    // Only a number that fails to convert is Fault3001 here; the unit never causes
                    // a retry.
                    err = iErrorCode.Fault3001;
                }

                if (i < RetryCount) System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<Pressure>(results, err);
        }


        #endregion

        #region [原子化指令] 测量压力(当前单位)


        /// <summary>
        /// [原子化指令] 测量压力(当前单位)
        /// </summary>
        /// <returns></returns>
        public iResponse<Pressure> GetPressure_CurrentUnit()
        {
            List<iResult> results = new List<iResult>();
            iErrorCode err = new iErrorCode();

            string _commandText = "CPV";
            for (int i = 0; i <= RetryCount; i++)
            {
                // Same CPV command with the parameter "1"; the reply is parsed in the same
                // two-field layout as GetPressure.
                iResult result = Execute(ConST.RWMark.R, _commandText, "1");

                results.Add(result);

                string[] resultStrArr;
                if (AnalyseResult(out resultStrArr, out err, result, _commandText, 5, 3, 2))
                {
                    double v_num = double.NaN;
                    if (iAnalyzer.ICStringToDouble(resultStrArr[0], out v_num))
                    {
                        // Unlike GetPressure there is no kPa fallback: an unrecognised unit is
                        // Fault3001 and the read is retried.
                        if (PressureUnit.IsUnit(resultStrArr[1]))
                            return new iResponse<Pressure>(results, new Pressure(v_num, PressureUnit.Parse(resultStrArr[1])));
                        else
                            err = iErrorCode.Fault3001;
                    }
                    else
                    {
                        err = iErrorCode.Fault3001;
                    }
                }

                if (i < RetryCount) System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<Pressure>(results, err);
        }


        #endregion

        #endregion

        #region 压力控制指令

        #region [原子化指令] 获取压力控制器数据(压力信息)


        /// <summary>
        /// [原子化指令] 获取压力控制器数据(压力信息)
        /// </summary>
        /// <returns></returns>
        public iResponse<PressureControllerData_PressureData> GetPressureControllerData_PressureData()
        {
            List<iResult> results = new List<iResult>();
            iErrorCode err = new iErrorCode();

            string _commandText = "OALLCTRLDATA";
            for (int i = 0; i <= RetryCount; i++)
            {
                iResult result = Execute(ConST.RWMark.R, _commandText);

                results.Add(result);

                string[] resultStrArr;
                // The reply is first parsed in the 11, 3, 8 layout, where field 0 is the current
                // pressure, field 3 the target and field 4 the stable flag; fields 1, 2 and 5 to 7
                // are not read.
                if (AnalyseResult(out resultStrArr, out err, result, _commandText, 11, 3, 8))
                {
                    bool isCorrect = true;
                    // Starts from Empty and is filled as fields parse. If either number fails, the
                    // partly filled value is thrown away.
                    PressureControllerData_PressureData resultInfo = PressureControllerData_PressureData.Empty;

                    double v_num1 = double.NaN;
                    if (!iAnalyzer.ICStringToDouble(resultStrArr[0], out v_num1)) isCorrect = false;
                    else resultInfo.CurrentPressure = new Pressure(v_num1, PressureUnit.kPa);

                    double v_num2 = double.NaN;
                    if (!iAnalyzer.ICStringToDouble(resultStrArr[3], out v_num2)) isCorrect = false;
                    else resultInfo.TargetPressure = new Pressure(v_num2, PressureUnit.kPa);

                    // The stable flag never fails the read: "0" is UnStable, "1" Stable and
                    // anything else UnKnown.
                    if (resultStrArr[4] == "0")
                        resultInfo.StableState = PressureStableState.UnStable;
                    else if (resultStrArr[4] == "1")
                        resultInfo.StableState = PressureStableState.Stable;
                    else
                        resultInfo.StableState = PressureStableState.UnKnown;


                    // Both numbers must convert, and both are tagged kPa whatever the device
                    // reports.
                    if (isCorrect)
                        return new iResponse<PressureControllerData_PressureData>(results, resultInfo);

                    err = iErrorCode.Fault3001;
                }
                else if (err == iErrorCode.Fault2001)
                {
                    // Reached only when the first layout failed with Fault2001. The same result,
                    // without a new request, is reparsed in the shorter 9, 3, 6 layout, where
                    // current, target and stable flag are fields 0, 1 and 2. Any other error from
                    // the first parse skips this and goes to the retry. This call overwrites err.
                    if (AnalyseResult(out resultStrArr, out err, result, _commandText, 9, 3, 6))
                    {
                        bool isCorrect = true;
                        PressureControllerData_PressureData resultInfo = PressureControllerData_PressureData.Empty;

                        double v_num1 = double.NaN;
                        if (!iAnalyzer.ICStringToDouble(resultStrArr[0], out v_num1)) isCorrect = false;
                        else resultInfo.CurrentPressure = new Pressure(v_num1, PressureUnit.kPa);

                        double v_num2 = double.NaN;
                        if (!iAnalyzer.ICStringToDouble(resultStrArr[1], out v_num2)) isCorrect = false;
                        else resultInfo.TargetPressure = new Pressure(v_num2, PressureUnit.kPa);

                        // Same stable-flag rule as the longer layout, read from field 2 instead of
                        // field 4.
                        if (resultStrArr[2] == "0")
                            resultInfo.StableState = PressureStableState.UnStable;
                        else if (resultStrArr[2] == "1")
                            resultInfo.StableState = PressureStableState.Stable;
                        else
                            resultInfo.StableState = PressureStableState.UnKnown;

                        if (isCorrect)
                            return new iResponse<PressureControllerData_PressureData>(results, resultInfo);

                        // A conversion failure in the short layout is Fault3001 and retried, just
                        // like in the long one.
                        err = iErrorCode.Fault3001;
                    }
                }

                if (i < RetryCount) System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            // err is the code from the last parse step of the last attempt, which is Fault2001
            // only when neither layout matched and the second parse itself set it.
            return new iResponse<PressureControllerData_PressureData>(results, err);
        }


        #endregion

        #endregion
    }
}
