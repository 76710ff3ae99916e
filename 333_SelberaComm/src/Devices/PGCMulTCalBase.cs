/*
 * Runs a pressure device's calibration sessions over a command protocol. Each primitive sends one
 * named read or write command through Execute and parses the reply with AnalyseResult. It tries
 * RetryCount + 1 times in all and waits RetryTimeSpan between attempts. A write counts as done
 * only when its reply contains "OK", and a read turns numbered reply fields into values. The AD
 * setting, range setting and multi-temperature matrix areas each open a session, set values, stop
 * with save and read back for comparison, while linear correction has its own start, set and stop
 * commands. Composite methods chain these primitives and retry the whole chain, so retries nest;
 * Fault0000 from any step ends a composite at once, and every response carries the accumulated raw
 * iResult exchanges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.IO.Ports;
using System.Threading;

using Selbera.Domain.DataProcessing;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Data.PGC;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.Interface;
using UnitIDConverter = Selbera.Comm.Data.DPGW.UnitIDConverter;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// 多温度校准压力型设备Base类
    /// </summary>
    [Serializable]
    public class PGCMulTCalBase : PGCBase, IPressureCalDataResumable_AD_RS_MT
    {
        #region 构造器
        /// <summary>
        /// 初始化 PGCMulTCalBase 的新实例（通讯参数：网络）
        /// </summary>
        /// <param name="ipAddress">要连接的IP地址</param>
        /// <param name="port">要连接的端口号</param>
        /// <param name="isConnectionOriented">是否以连接方式Socket连接，默认false</param>
        public PGCMulTCalBase(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        { }

        /// <summary>
        /// 初始化 PGCMulTCalBase 的新实例（通讯参数：网络）
        /// </summary>
        /// <param name="ipAddress">要连接的IP地址</param>
        /// <param name="port">要连接的端口号</param>
        public PGCMulTCalBase(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        { }

        /// <summary>
        /// 初始化 PGCMulTCalBase 的新实例（通讯参数：串口）
        /// </summary>
        /// <param name="serialPortName">串口名称</param>
        /// <param name="baudrate">波特率（如9.6K,56K）</param>
        /// <param name="databits">数据位</param>
        /// <param name="stopBits">停止位</param>
        /// <param name="parity">指定奇偶校验方案</param>
        public PGCMulTCalBase(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        { }

        /// <summary>
        /// 初始化 PGCMulTCalBase 的新实例（通讯参数：串口）
        /// </summary>
        /// <param name="serialPortName">串口名称</param>
        public PGCMulTCalBase(string serialPortName)
            : base(serialPortName)
        { }

        /// <summary>
        /// 初始化 PGCMulTCalBase 的新实例
        /// </summary>
        /// <param name="settings">设备通讯所必须的设定</param>
        public PGCMulTCalBase(CommSettings settings)
            : base(settings)
        { }

        /// <summary>
        /// 初始化 PGCMulTCalBase 的新实例
        /// </summary>
        /// <param name="commInstance">设备使用的通讯实例</param>
        public PGCMulTCalBase(ICommClient commInstance)
            : base(commInstance)
        { }
        #endregion

        #region IPressureCalDataResumable_AD_RS_MT 接口实现
        /// <summary>
        /// 恢复校准值数据
        /// </summary>
        /// <param name="data">校准基础数据</param>
        public iResponse AD_ResumeAD(ADData data)
        {
            // Restores the AD sample count and power mode in one attempt: start an AD session,
            // write the count and mode, save through AD_SafeStopAndSave, read the setting back and
            // compare. The attempt repeats until the read-back matches or attempts run out.
            // content gathers the exchanges of every attempt, and err holds the last error that
            // did not end the call.
            List<iResult> content = new List<iResult>();
            iErrorCode err = new iErrorCode();

            // A sample count of unknown cannot be written, so the call is rejected before the device
            // is touched.
            if (data.Times == ADTimes.unknown)
                return new iResponse(content, iErrorCode.Fault4000);

            // The mode comes from the requested Input. Below 6.0 selects External and 6.0 or more
            // selects Battery, so 4.5 gives External and 12.0 gives Battery. NaN fails the
            // comparison and starts as Battery, but the loop below chooses the mode again from a
            // fresh device reading.
            SensorPowerSupplyMode mode = SensorPowerSupplyMode.Battery;
            if (data.Input < 6.0)
                mode = SensorPowerSupplyMode.External;

            for (int i = 0; i <= RetryCount; i++)
            {
                bool bFlag = true;

                //根据当前的采集值和恢复ADData的Input判断供电模式是否需要变更
                if (double.IsNaN(data.Input))
                {
                    // With no usable Input, the current device reading decides the mode on every
                    // attempt. A failed read does not end the call; it selects External, and its
                    // exchanges are still kept in content.
                    iResponse<ADData> adDataResponse = this.AD_GetAD();
                    content.AddRange(adDataResponse.Content);
                    if (!adDataResponse.IsCorrect)
                    {
                        mode = SensorPowerSupplyMode.External;
                    }
                    else if (adDataResponse.Result.Input < 6.0)
                        mode = SensorPowerSupplyMode.External;
                    else
                        mode = SensorPowerSupplyMode.Battery;
                }

                //执行校准值启动命令
                iResponse rse = this.AD_Start();
                content.AddRange(rse.Content);
                if (!rse.IsCorrect)
                {
                    // This pattern repeats after every step in this file's composite methods.
                    // Fault0000 returns at once with everything gathered so far and no further
                    // attempts. Any other error is stored in err, and bFlag false skips the
                    // remaining steps of this attempt.
                    if (rse.ErrorCode == iErrorCode.Fault0000)
                    {
                        return new iResponse(content, rse.ErrorCode);
                    }
                    else
                    {
                        err = rse.ErrorCode;
                        bFlag = false;
                    }
                }

                //调用设置信息接口
                if (bFlag)
                {
                    // Runs only after AD_Start succeeded in this attempt. The count and the mode
                    // chosen above go out together in one AD_SetAD write.
                    rse = this.AD_SetAD(data.Times, mode);
                    content.AddRange(rse.Content);
                    if (!rse.IsCorrect)
                    {
                        if (rse.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new iResponse(content, rse.ErrorCode);
                        }
                        else
                        {
                            err = rse.ErrorCode;
                            bFlag = false;
                        }
                    }
                }

                //使用SafeStop结束命令调用
                if (bFlag)
                {
                    // AD_SafeStopAndSave retries on its own, and so does each command inside it.
                    // One failure seen here can therefore already stand for several device
                    // exchanges.
                    rse = this.AD_SafeStopAndSave();
                    content.AddRange(rse.Content);
                    if (!rse.IsCorrect)
                    {
                        if (rse.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new iResponse(content, rse.ErrorCode);
                        }
                        else
                        {
                            err = rse.ErrorCode;
                            bFlag = false;
                        }
                    }
                }

                // result stays a fresh ADData unless the read below succeeds; it is only examined
                // while bFlag is still true.
                ADData result = new ADData();
                //读取自检输出数据，对自检输出的数据进行判断
                if (bFlag)
                {
                    iResponse<ADData> adDataResponse = this.AD_GetAD();
                    content.AddRange(adDataResponse.Content);
                    if (!adDataResponse.IsCorrect)
                    {
                        if (adDataResponse.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new iResponse(content, adDataResponse.ErrorCode);
                        }
                        else
                        {
                            err = adDataResponse.ErrorCode;
                            bFlag = false;
                        }
                    }
                    else
                    {
                        result = adDataResponse.Result;
                    }
                }

                if (bFlag)
                {
                    // The read-back must have the same sample count, and its Input must lie on the
                    // side of 6.0 that matches the mode: below 6.0 for External, 6.0 or more for
                    // Battery. With mode External and the same count, a read-back Input of 4.8
                    // passes. An Input of 7.2 gives Fault5000 and runs the whole sequence again. A
                    // NaN Input matches neither side and always fails.
                    if (result.Times != data.Times || (!(result.Input < 6.0 && mode == SensorPowerSupplyMode.External) && !(result.Input >= 6.0 && mode == SensorPowerSupplyMode.Battery)))
                    {
                        bFlag = false;
                        err = iErrorCode.Fault5000;
                    }
                }

                if (bFlag)
                {
                    // A verified restore waits one second before it reports success.
                    Thread.Sleep(1000);

                    return new iResponse(content);
                }

                // There is no wait after the last attempt. With RetryCount 2 the sequence runs at
                // most three times with two waits between.
                if (i < RetryCount)
                    Thread.Sleep(RetryTimeSpan);
            }
            // Reached only when every attempt failed; err is the error of the last step that
            // failed.
            return new iResponse(content, err);
        }

        /// <summary>
        /// 恢复量程档位数据
        /// </summary>
        /// <param name="rsData">量程档位数组</param>
        public iResponse RS_ResumeRangeSettingData(RangeSettingData rsData)
        {
            // Restores the pressure range and the voltage output range as one RangeSettingData.
            // Each attempt opens a range session, writes both ranges, saves through
            // RS_SafeStopAndSave, reads them back and compares them with the request. The whole
            // attempt repeats on any failure that is not Fault0000.
            List<iResult> content = new List<iResult>();
            iErrorCode err = new iErrorCode();

            // An empty request is rejected with Fault4000 before any command is sent.
            if (rsData.IsEmpty())
                return new iResponse(content, iErrorCode.Fault4000);

            for (int i = 0; i <= RetryCount; i++)
            {
                bool bFlag = true;

                // The session is opened with RS_Start directly; no stop commands for other
                // sessions are sent first.
                iResponse rse = this.RS_Start();
                content.AddRange(rse.Content);
                if (!rse.IsCorrect)
                {
                    if (rse.ErrorCode == iErrorCode.Fault0000)
                    {
                        return new iResponse(content, rse.ErrorCode);
                    }
                    else
                    {
                        err = rse.ErrorCode;
                        bFlag = false;
                    }
                }

                //调用设置信息接口
                if (bFlag)
                {
                    // RS_SetRangeSettingData checks the pressure unit itself and may reject the
                    // data with Fault4000, which then counts as a failed attempt here.
                    rse = this.RS_SetRangeSettingData(rsData);
                    content.AddRange(rse.Content);
                    if (!rse.IsCorrect)
                    {
                        if (rse.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new iResponse(content, rse.ErrorCode);
                        }
                        else
                        {
                            err = rse.ErrorCode;
                            bFlag = false;
                        }
                    }
                }

                //使用SafeStop结束命令调用
                if (bFlag)
                {
                    // The save step stops the session with saving and then runs its own start and
                    // stop pair. RS_SafeStopAndSave also waits one second on success.
                    rse = this.RS_SafeStopAndSave();
                    content.AddRange(rse.Content);
                    if (!rse.IsCorrect)
                    {
                        if (rse.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new iResponse(content, rse.ErrorCode);
                        }
                        else
                        {
                            err = rse.ErrorCode;
                            bFlag = false;
                        }
                    }
                }

                // result stays Empty unless the read succeeds, and it is only compared while bFlag
                // is true.
                RangeSettingData result = RangeSettingData.Empty;
                //读取量程档位数据，对量程档位的数据进行判断
                if (bFlag)
                {
                    iResponse<RangeSettingData> adDataResponse = this.RS_GetRangeSettingData();
                    content.AddRange(adDataResponse.Content);
                    if (!adDataResponse.IsCorrect)
                    {
                        if (adDataResponse.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new iResponse(content, adDataResponse.ErrorCode);
                        }
                        else
                        {
                            err = adDataResponse.ErrorCode;
                            bFlag = false;
                        }
                    }
                    else
                    {
                        result = adDataResponse.Result;
                    }
                }

                if (bFlag)
                {
                    // The write puts a reversed voltage range in order before sending it, so the
                    // request is reordered the same way here. For example, a request of 5000 down
                    // to 0 is compared as 0 to 5000. The VoltageRange is rebuilt from its Upper
                    // and Lower in reverse order.
                    if (rsData.ERange.UpperValue < rsData.ERange.LowerValue)
                    {
                        rsData.ERange = new Selbera.Domain.Electricity.VoltageRange(rsData.ERange.Upper, rsData.ERange.Lower);
                    }
                    // Any difference between the read-back and the request, including the mV unit
                    // that the read always assigns to the voltage range, gives Fault5000 and
                    // another full attempt.
                    if (result != rsData)
                    {
                        bFlag = false;
                        err = iErrorCode.Fault5000;
                    }
                }

                if (bFlag)
                {
                    // A verified restore waits one second before returning success.
                    Thread.Sleep(1000);

                    return new iResponse(content);
                }

                if (i < RetryCount)
                    Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(content, err);
        }

        /// <summary>
        /// 恢复多温度校准数据
        /// </summary>
        /// <param name="pPow">Table参数——压力程数</param>
        /// <param name="tPow">Table参数——Ratio程数</param>
        /// <param name="coeArray">矩阵数据值数组</param>
        public iResponse MT_ResumeMultiTemperatureCalData(int pPow, int tPow, string[] coeArray)
        {

            // Restores the multi-temperature table. Each attempt opens the session through
            // MT_SafeStart, writes the two orders and the coefficient entries, and saves through
            // MT_SafeStopAndSave. It then reads back both orders and the table they size. The
            // whole attempt repeats until the read-back orders equal the requested ones.
            List<iResult> content = new List<iResult>();
            iErrorCode err = new iErrorCode();

            // Both orders must be at least 1, and the coefficient array must hold at least one
            // entry. Otherwise Fault4000 is returned before anything is sent.
            if (pPow < 1 || tPow < 1)
                return new iResponse(content, iErrorCode.Fault4000);

            if (null == coeArray || coeArray.Length == 0)
                return new iResponse(content, iErrorCode.Fault4000);

            for (int i = 0; i <= RetryCount; i++)
            {
                bool bFlag = true;
                // MT_SafeStart stops any open multi-temperature session without saving before it
                // starts a new one. A fresh session is therefore opened on every attempt.
                iResponse rse = this.MT_SafeStart();
                content.AddRange(rse.Content);
                if (!rse.IsCorrect)
                {
                    if (rse.ErrorCode == iErrorCode.Fault0000)
                    {
                        return new iResponse(content, rse.ErrorCode);
                    }
                    else
                    {
                        err = rse.ErrorCode;
                        bFlag = false;
                    }
                }

                //调用设置信息接口
                if (bFlag)
                {
                    // The orders are written before the entries, inside the same session.
                    rse = this.MT_SetMTOrder(pPow, tPow);
                    content.AddRange(rse.Content);
                    if (!rse.IsCorrect)
                    {
                        if (rse.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new iResponse(content, rse.ErrorCode);
                        }
                        else
                        {
                            err = rse.ErrorCode;
                            bFlag = false;
                        }
                    }
                }

                if (bFlag)
                {
                    // MT_SetMatrixData sends the array in chunks of up to six entries and has its
                    // own failure budget. A failure here means that budget ran out for this
                    // attempt.
                    rse = this.MT_SetMatrixData(coeArray);
                    content.AddRange(rse.Content);
                    if (!rse.IsCorrect)
                    {
                        if (rse.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new iResponse(content, rse.ErrorCode);
                        }
                        else
                        {
                            err = rse.ErrorCode;
                            bFlag = false;
                        }
                    }
                }

                if (bFlag)
                {
                    // Saving ends the session; the read-back below happens after it.
                    rse = this.MT_SafeStopAndSave();
                    content.AddRange(rse.Content);
                    if (!rse.IsCorrect)
                    {
                        if (rse.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new iResponse(content, rse.ErrorCode);
                        }
                        else
                        {
                            err = rse.ErrorCode;
                            bFlag = false;
                        }
                    }
                }

                //校验Table参数
                int pPow2 = -1;
                if (bFlag)
                {
                    // pPow2 and tPow2 start at -1 and are replaced only by successful reads, and
                    // later steps run only when those reads succeeded.
                    iResponse<int> rsw = this.MT_GetPressurePow();
                    content.AddRange(rsw.Content);
                    if (!rsw.IsCorrect)
                    {
                        if (rsw.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new iResponse(content, rsw.ErrorCode);
                        }
                        else
                        {
                            err = rsw.ErrorCode;
                            bFlag = false;
                        }
                    }
                    else
                    {
                        pPow2 = rsw.Result;
                    }
                }

                int tPow2 = -1;
                if (bFlag)
                {
                    iResponse<int> rsw = this.MT_GetTemperaturePow();
                    content.AddRange(rsw.Content);
                    if (!rsw.IsCorrect)
                    {
                        if (rsw.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new iResponse(content, rsw.ErrorCode);
                        }
                        else
                        {
                            err = rsw.ErrorCode;
                            bFlag = false;
                        }
                    }
                    else
                    {
                        tPow2 = rsw.Result;
                    }
                }

                string[] matrix = new string[] { };
                //读取矩阵数据，对矩阵数据进行判断
                if (bFlag)
                {
                    // The table holds (pPow2 + 1) * (tPow2 + 1) entries. Orders 3 and 2 read 4 * 3
                    // = 12 entries in two chunks of six.
                    iResponse<string[]> rsw = this.MT_GetMatrixData((pPow2 + 1) * (tPow2 + 1));
                    content.AddRange(rsw.Content);
                    if (!rsw.IsCorrect)
                    {
                        if (rsw.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new iResponse(content, rsw.ErrorCode);
                        }
                        else
                        {
                            err = rsw.ErrorCode;
                            bFlag = false;
                        }
                    }
                    else
                    {
                        matrix = rsw.Result;
                    }
                }

                if (bFlag)
                {
                    // Success requires the read-back orders to equal the requested pPow and tPow
                    // and the table read above to have succeeded. A mismatch gives Fault5000 and a
                    // new attempt.
                    if (pPow2 != pPow || tPow2 != tPow)
                    {
                        bFlag = false;
                        err = iErrorCode.Fault5000;
                    }
                }
                if (bFlag)
                {
                    // Unlike the AD and range restores, no one-second wait follows a verified
                    // restore here.
                    return new iResponse(content);
                }

                if (i < RetryCount)
                    Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(content, err);
        }


        /// <summary>
        /// 恢复所有多温度校准的压力校准数据
        /// </summary>
        /// <param name="allData">压力校准数据集合</param>
        /// <returns>是否成功</returns>
        public iResponse ResumeAllPressureCalData_AD_RS_MT(AllPressureCalData_AD_RS_MT allData)
        {
            // Restores all three areas in a fixed order: AD setting, range setting, then the
            // multi-temperature table. Any failure restarts from the AD step. Each restore and
            // each command below it retries as well, so with RetryCount 2 a single command can be
            // sent up to 3 * 3 * 3 * 3 = 81 times in the worst case.
            List<iResult> content = new List<iResult>();
            iErrorCode err = new iErrorCode();

            // A null container is rejected with Fault4000; its parts are checked by the individual
            // restores.
            if (null == allData)
                return new iResponse(content, iErrorCode.Fault4000);

            for (int i = 0; i <= RetryCount; i++)
            {
                bool bFlag = true;
                // AD_ResumeAD rejects an unknown sample count with Fault4000. That error is not
                // Fault0000 only if the two codes differ, and then it is simply retried here.
                iResponse rse = this.AD_ResumeAD(allData.AD);
                content.AddRange(rse.Content);
                if (!rse.IsCorrect)
                {
                    if (rse.ErrorCode == iErrorCode.Fault0000)
                    {
                        return new iResponse(content, rse.ErrorCode);
                    }
                    else
                    {
                        err = rse.ErrorCode;
                        bFlag = false;
                    }
                }

                if (bFlag)
                {
                    // Runs only after the AD restore has been verified in this attempt.
                    rse = this.RS_ResumeRangeSettingData(allData.RangeSetting);
                    content.AddRange(rse.Content);
                    if (!rse.IsCorrect)
                    {
                        if (rse.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new iResponse(content, rse.ErrorCode);
                        }
                        else
                        {
                            err = rse.ErrorCode;
                            bFlag = false;
                        }
                    }
                }

                if (bFlag)
                {
                    // The table is restored last, using the stored orders and coefficient array.
                    rse = this.MT_ResumeMultiTemperatureCalData(allData.PressurePow, allData.TemperaturePow, allData.CoeArray);
                    content.AddRange(rse.Content);
                    if (!rse.IsCorrect)
                    {
                        if (rse.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new iResponse(content, rse.ErrorCode);
                        }
                        else
                        {
                            err = rse.ErrorCode;
                            bFlag = false;
                        }
                    }
                }

                if (bFlag)
                {
                    return new iResponse(content);
                }

                // The container is not changed, so every retry sends the same data again.
                if (i < RetryCount)
                    Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(content, err);
        }
        /// <summary>
        /// 获得所有多温度校准的压力校准数据
        /// </summary>
        /// <returns>压力校准数据集合</returns>
        public iResponse<AllPressureCalData_AD_RS_MT> GetAllPressureCalData_AD_RS_MT()
        {
            // Reads the AD setting, the range setting, both table orders and the table itself, and
            // packs them into one AllPressureCalData_AD_RS_MT. Any failed read restarts from the
            // AD read. A fresh result is built only when every read in one attempt succeeded.
            List<iResult> content = new List<iResult>();
            iErrorCode err = new iErrorCode();
            // These locals survive across attempts. Each successful read overwrites its value, and
            // nothing is returned unless all five reads succeed in the same attempt.
            ADData adData = ADData.Empty;
            RangeSettingData rsData = RangeSettingData.Empty;
            int pPow = -1, tPow = -1;
            string[] coeArray = new string[] { };

            for (int i = 0; i <= RetryCount; i++)
            {
                bool bFlag = true;
                if (bFlag)
                {
                    // The AD read issues two commands itself, one for the count and Input and one
                    // for the result value.
                    iResponse<ADData> rsw = this.AD_GetAD();
                    content.AddRange(rsw.Content);
                    if (!rsw.IsCorrect)
                    {
                        if (rsw.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new iResponse<AllPressureCalData_AD_RS_MT>(content, rsw.ErrorCode);
                        }
                        else
                        {
                            err = rsw.ErrorCode;
                            bFlag = false;
                        }
                    }
                    else
                    {
                        adData = rsw.Result;
                    }
                }

                if (bFlag)
                {
                    iResponse<RangeSettingData> rsw = this.RS_GetRangeSettingData();
                    content.AddRange(rsw.Content);
                    if (!rsw.IsCorrect)
                    {
                        if (rsw.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new iResponse<AllPressureCalData_AD_RS_MT>(content, rsw.ErrorCode);
                        }
                        else
                        {
                            err = rsw.ErrorCode;
                            bFlag = false;
                        }
                    }
                    else
                    {
                        rsData = rsw.Result;
                    }
                }

                if (bFlag)
                {
                    iResponse<int> rsw = this.MT_GetPressurePow();
                    content.AddRange(rsw.Content);
                    if (!rsw.IsCorrect)
                    {
                        if (rsw.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new iResponse<AllPressureCalData_AD_RS_MT>(content, rsw.ErrorCode);
                        }
                        else
                        {
                            err = rsw.ErrorCode;
                            bFlag = false;
                        }
                    }
                    else
                    {
                        pPow = rsw.Result;
                    }
                }

                if (bFlag)
                {
                    iResponse<int> rsw = this.MT_GetTemperaturePow();
                    content.AddRange(rsw.Content);
                    if (!rsw.IsCorrect)
                    {
                        if (rsw.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new iResponse<AllPressureCalData_AD_RS_MT>(content, rsw.ErrorCode);
                        }
                        else
                        {
                            err = rsw.ErrorCode;
                            bFlag = false;
                        }
                    }
                    else
                    {
                        tPow = rsw.Result;
                    }
                }

                if (bFlag)
                {
                    // The table size comes from the orders just read. Orders 3 and 2 give 4 * 3 =
                    // 12 entries.
                    iResponse<string[]> rsw = this.MT_GetMatrixData((pPow + 1) * (tPow + 1));
                    content.AddRange(rsw.Content);
                    if (!rsw.IsCorrect)
                    {
                        if (rsw.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new iResponse<AllPressureCalData_AD_RS_MT>(content, rsw.ErrorCode);
                        }
                        else
                        {
                            err = rsw.ErrorCode;
                            bFlag = false;
                        }
                    }
                    else
                    {
                        coeArray = rsw.Result;
                    }
                }

                if (bFlag)
                {
                    // The returned container holds the values exactly as read, without further
                    // checks.
                    return new iResponse<AllPressureCalData_AD_RS_MT>(content, new AllPressureCalData_AD_RS_MT(adData, rsData, pPow, tPow, coeArray));
                }
                if (i < RetryCount)
                    Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<AllPressureCalData_AD_RS_MT>(content, err);

        }

        /// <summary>
        /// 开始AD校准
        /// </summary>
        public iResponse AD_Start()
        {
            // Opens an AD session with a single write that takes no arguments. The other simple
            // write commands in this file share this shape: send, let AnalyseResult judge the
            // reply, then require "OK" in it.
            List<iResult> content = new List<iResult>();
            iErrorCode err = new iErrorCode();
            string apiName = "OAVS";
            for (int i = 0; i <= RetryCount; i++)
            {
                // Every exchange, failed or not, is appended to content so the caller sees all
                // attempts.
                iResult result = this.Execute(ConST.RWMark.Write, apiName);
                content.Add(result);
                string rtnStr = string.Empty;
                // When AnalyseResult rejects the reply, it also supplies err. When it accepts a
                // reply that lacks "OK", Fault3002 is recorded instead and the command is sent
                // again after the wait.
                if (AnalyseResult(out rtnStr, out err, result, apiName))
                {
                    if (rtnStr.Contains("OK"))
                        return new iResponse(content);
                    else
                        err = iErrorCode.Fault3002;
                }
                if (i < RetryCount)
                    Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(content, err);
        }

        /// <summary>
        /// 安全启动AD校准
        /// </summary>
        public iResponse AD_SafeStart()
        {
            // Stops the AD, range and linear-correction sessions without saving, then opens an AD
            // session. The three stops run once each with no outer retry. Their errors other than
            // Fault0000 are ignored, so a stop that fails because no session was open does not
            // block the start.
            List<iResult> content = new List<iResult>();
            iErrorCode err = new iErrorCode();

            // Passing false closes the session without keeping its data.
            iResponse rsw = this.AD_Stop(false);
            content.AddRange(rsw.Content);
            if (!rsw.IsCorrect)
            {
                if (rsw.ErrorCode == iErrorCode.Fault0000)
                {
                    return new iResponse(content, rsw.ErrorCode);
                }
            }

            rsw = this.RS_Stop(false);
            content.AddRange(rsw.Content);
            if (!rsw.IsCorrect)
            {
                if (rsw.ErrorCode == iErrorCode.Fault0000)
                {
                    return new iResponse(content, rsw.ErrorCode);
                }
            }

            rsw = this.LC_Stop(false);
            content.AddRange(rsw.Content);
            if (!rsw.IsCorrect)
            {
                if (rsw.ErrorCode == iErrorCode.Fault0000)
                {
                    return new iResponse(content, rsw.ErrorCode);
                }
            }

            // Only the result of AD_Start decides the outcome; its error code is passed through
            // unchanged.
            rsw = this.AD_Start();
            content.AddRange(rsw.Content);
            if (rsw.IsCorrect)
                return new iResponse(content);
            else
                return new iResponse(content, rsw.ErrorCode);
        }

        /// <summary>
        /// 设置AD校准数据
        /// </summary>
        /// <param name="times">采样次数</param>
        /// <param name="mode">供电方式</param>
        public iResponse AD_SetAD(ADTimes times, SensorPowerSupplyMode mode)
        {
            // Writes the sample count and power mode as two arguments. The first is the numeric
            // value of the ADTimes member; the second depends only on the mode.
            List<iResult> content = new List<iResult>();
            iErrorCode err = new iErrorCode();
            string apiName = "OAV";

            // unknown has no count value to send, so the call is rejected.
            if (times == ADTimes.unknown)
                return new iResponse(content, iErrorCode.Fault4000);

            for (int i = 0; i <= RetryCount; i++)
            {
                iResult result = new iResult();
                // External sends "4" and any other mode sends "30". A mode that is neither
                // External nor Battery is therefore sent as "30".
                if (mode == SensorPowerSupplyMode.External)
                    result = this.Execute(ConST.RWMark.Write, apiName, new string[] { ((int)times).ToString(), "4" });
                else
                    result = this.Execute(ConST.RWMark.Write, apiName, new string[] { ((int)times).ToString(), "30" });
                content.Add(result);
                string rtnStr = string.Empty;
                if (AnalyseResult(out rtnStr, out err, result, apiName))
                {
                    if (rtnStr.Contains("OK"))
                        return new iResponse(content);
                    else
                        err = iErrorCode.Fault3002;
                }
                if (i < RetryCount)
                    Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(content, err);
        }
        /// <summary>
        /// 获得AD校准数据
        /// </summary>
        public iResponse<ADData> AD_GetAD()
        {
            // Reads the AD setting with two commands in one attempt. The first gives the sample
            // count in field 0 and Input in field 1; the second gives the result value in field 0.
            // The attempt succeeds only when both replies parse, and otherwise both commands are
            // sent again.
            List<iResult> content = new List<iResult>();
            iErrorCode err = new iErrorCode();
            string apiName = "OAV";
            string apiName2 = "MRMD";

            for (int i = 0; i <= RetryCount; i++)
            {
                bool bFlag = false;
                // rtnADData and rtnValue are recreated on every attempt, so no value from a failed
                // attempt is carried forward.
                iResult result = this.Execute(ConST.RWMark.Read, apiName);
                content.Add(result);
                ADData rtnADData = ADData.Empty;
                string[] rtnValue = new string[] { };
                if (AnalyseResult(out rtnValue, out err, result, apiName, 5, 3, 2))
                {
                    int times = -1;
                    // bFlag is overwritten by the Input parse right after. A failed count parse
                    // still fails the attempt, because Int32.TryParse leaves times at 0 and the
                    // switch below has no case for 0.
                    if (Int32.TryParse(rtnValue[0], out times))
                        bFlag = true;
                    else
                        bFlag = false;

                    double input = Double.NaN;
                    if (iAnalyzer.ICStringToDouble(rtnValue[1], out input))
                        bFlag = true;
                    else
                        bFlag = false;

                    if (bFlag)
                    {
                        // Only the counts 1, 2, 4, 8, 16, 32, 64 and 128 are accepted. For
                        // example, "16" gives AD16, while "3" or "0" ends the attempt with
                        // Fault3001.
                        switch (times)
                        {
                            case 1: { rtnADData.Times = ADTimes.AD1; break; }
                            case 2: { rtnADData.Times = ADTimes.AD2; break; }
                            case 4: { rtnADData.Times = ADTimes.AD4; break; }
                            case 8: { rtnADData.Times = ADTimes.AD8; break; }
                            case 16: { rtnADData.Times = ADTimes.AD16; break; }
                            case 32: { rtnADData.Times = ADTimes.AD32; break; }
                            case 64: { rtnADData.Times = ADTimes.AD64; break; }
                            case 128: { rtnADData.Times = ADTimes.AD128; break; }
                            default: { bFlag = false; break; }
                        }
                    }

                    if (bFlag)
                        rtnADData.Input = input;
                    else
                        err = iErrorCode.Fault3001;
                }
                if (bFlag)
                {
                    // The second command is sent only when the first reply gave a valid count and
                    // Input.
                    result = this.Execute(ConST.RWMark.Read, apiName2);
                    content.Add(result);
                    if (AnalyseResult(out rtnValue, out err, result, apiName2, 5, 3, 2))
                    {
                        double result2 = Double.NaN;
                        // If the second reply is rejected by AnalyseResult, err comes from it; if
                        // field 0 does not parse as a number, err is Fault3001.
                        if (iAnalyzer.ICStringToDouble(rtnValue[0], out result2))
                        {
                            rtnADData.Result = result2;
                            return new iResponse<ADData>(content, rtnADData);
                        }
                        else
                            err = iErrorCode.Fault3001;
                    }
                }
                if (i < RetryCount)
                    Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<ADData>(content, err);
        }
        /// <summary>
        /// 仅获取AD校准输出值次数
        /// </summary>
        public iResponse<ADTimes> AD_GetADTimes()
        {
            // Reads only the sample count from field 0 of the same command that AD_GetAD reads
            // first, and skips the Input and result values.
            string apiName = "OAV";
            List<iResult> content = new List<iResult>();
            iErrorCode err = new iErrorCode();
            for (int i = 0; i <= RetryCount; i++)
            {
                iResult result = this.Execute(ConST.RWMark.Read, apiName);
                content.Add(result);
                string[] rtnValue = new string[] { };
                if (AnalyseResult(out rtnValue, out err, result, apiName, 5, 3, 2))
                {
                    int times = -1;
                    // A count that parses but is not one of the eight accepted powers of two falls
                    // through the switch and is treated like a parse failure.
                    if (Int32.TryParse(rtnValue[0], out times))
                    {
                        switch (times)
                        {
                            case 1: { return new iResponse<ADTimes>(content, ADTimes.AD1); }
                            case 2: { return new iResponse<ADTimes>(content, ADTimes.AD2); }
                            case 4: { return new iResponse<ADTimes>(content, ADTimes.AD4); }
                            case 8: { return new iResponse<ADTimes>(content, ADTimes.AD8); }
                            case 16: { return new iResponse<ADTimes>(content, ADTimes.AD16); }
                            case 32: { return new iResponse<ADTimes>(content, ADTimes.AD32); }
                            case 64: { return new iResponse<ADTimes>(content, ADTimes.AD64); }
                            case 128: { return new iResponse<ADTimes>(content, ADTimes.AD128); }
                        }
                    }
                    // Reached for both an unparsable and an unmatched count; the attempt is then
                    // repeated after the wait.
                    err = iErrorCode.Fault3001;
                }
                if (i < RetryCount)
                    Thread.Sleep(this.RetryTimeSpan);
            }
            // On failure the result is unknown, which AD_ResumeAD and AD_SetAD reject as input.
            return new iResponse<ADTimes>(content, err, ADTimes.unknown);
        }
        /// <summary>
        /// 结束AD校准
        /// </summary>
        /// <param name="isSave">是否确认校准结果</param>
        public iResponse AD_Stop(bool isSave)
        {
            // Ends the AD session; isSave selects the argument "1" or "0". Reply handling matches
            // AD_Start.
            string apiName = "OAVOK";
            List<iResult> content = new List<iResult>();
            iErrorCode err = new iErrorCode();
            for (int i = 0; i <= RetryCount; i++)
            {
                // The flag is the only argument, so the same command both keeps and discards the
                // session data.
                iResult result = this.Execute(ConST.RWMark.Write, apiName, new string[] { isSave ? "1" : "0" });
                content.Add(result);
                string rtnStr = string.Empty;
                if (AnalyseResult(out rtnStr, out err, result, apiName))
                {
                    if (rtnStr.Contains("OK"))
                        return new iResponse(content);
                    else
                        err = iErrorCode.Fault3002;
                }
                if (i < RetryCount)
                    Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(content, err);
        }

        /// <summary>
        /// 安全停止AD校准并保存数据
        /// </summary>
        public iResponse AD_SafeStopAndSave()
        {
            // Saves the AD session in three steps: stop with saving, start a new session, stop it
            // without saving. A failure in any step restarts all three, so a retry sends the save
            // again.
            List<iResult> content = new List<iResult>();
            iErrorCode err = new iErrorCode();

            for (int i = 0; i <= RetryCount; i++)
            {
                bool bFlag = true;
                // Each of the three calls retries by itself before this loop counts a failure.
                iResponse rsw = this.AD_Stop(true);
                content.AddRange(rsw.Content);
                if (!rsw.IsCorrect)
                {
                    if (rsw.ErrorCode == iErrorCode.Fault0000)
                    {
                        return new iResponse(content, rsw.ErrorCode);
                    }
                    else
                    {
                        err = rsw.ErrorCode;
                        bFlag = false;
                    }
                }

                if (bFlag)
                {
                    // The new session opened here is closed without saving in the next step. The
                    // device is therefore left with no open AD session after success.
                    rsw = this.AD_Start();
                    content.AddRange(rsw.Content);
                    if (!rsw.IsCorrect)
                    {
                        if (rsw.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new iResponse(content, rsw.ErrorCode);
                        }
                        else
                        {
                            err = rsw.ErrorCode;
                            bFlag = false;
                        }
                    }
                }

                if (bFlag)
                {
                    // No wait follows success here, unlike the range and linear-correction
                    // versions.
                    rsw = this.AD_Stop(false);
                    content.AddRange(rsw.Content);
                    if (!rsw.IsCorrect)
                    {
                        if (rsw.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new iResponse(content, rsw.ErrorCode);
                        }
                        else
                        {
                            err = rsw.ErrorCode;
                            bFlag = false;
                        }
                    }
                }

                if (bFlag)
                {
                    return new iResponse(content);
                }

                if (i < RetryCount)
                    Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(content, err);
        }

        /// <summary>
        /// 开始量程档位数据设置
        /// </summary>
        public iResponse RS_Start()
        {
            // Opens a range session with one write that takes no arguments; reply handling matches
            // AD_Start.
            List<iResult> content = new List<iResult>();
            iErrorCode err = new iErrorCode();
            string apiName = "ORS";
            for (int i = 0; i <= RetryCount; i++)
            {
                iResult result = this.Execute(ConST.RWMark.Write, apiName);
                content.Add(result);
                string rtnStr = string.Empty;
                if (AnalyseResult(out rtnStr, out err, result, apiName))
                {
                    if (rtnStr.Contains("OK"))
                        return new iResponse(content);
                    else
                        err = iErrorCode.Fault3002;
                }
                if (i < RetryCount)
                    Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(content, err);
        }
        /// <summary>
        /// 设置标准压力量程档位
        /// </summary>
        /// <param name="pressureRange">量程数据值</param>
        public iResponse RS_SetPressureRange(Selbera.Domain.Mechanics.PressureRange pressureRange)
        {
            // Writes only the pressure range as lower value, upper value and unit text. The values
            // are formatted with DoubleToICString.
            List<iResult> content = new List<iResult>();
            iErrorCode err = new iErrorCode();
            string apiName = "ORAN";

            // An empty range is rejected with Fault4000 before sending.
            if (pressureRange.IsEmpty())
                return new iResponse(content, iErrorCode.Fault4000);

            string unit = string.Empty;
            // The unit must have an entry in UnitIDConverter.UnitStringDictionary; any unit
            // without one is rejected with Fault4000. This is checked once, outside the retry
            // loop.
            if (UnitIDConverter.UnitStringDictionary.ContainsKey(pressureRange.Unit))
                unit = UnitIDConverter.UnitStringDictionary[pressureRange.Unit];
            else
                return new iResponse(content, iErrorCode.Fault4000);

            for (int i = 0; i <= RetryCount; i++)
            {
                // Lower goes first and upper second, as given; this method does not reorder them.
                iResult result = this.Execute(ConST.RWMark.Write, apiName, new string[] 
                { 
                     pressureRange.LowerValue.DoubleToICString()
                    ,pressureRange.UpperValue.DoubleToICString()
                    ,unit
                });
                content.Add(result);
                string rtnStr = string.Empty;
                if (AnalyseResult(out rtnStr, out err, result, apiName))
                {
                    if (rtnStr.Contains("OK"))
                        return new iResponse(content);
                    else
                        err = iErrorCode.Fault3002;
                }
                if (i < RetryCount)
                    Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(content, err);
        }
        /// <summary>
        /// 以上限为基准点的量程覆盖命令
        /// </summary>
        public iResponse RS_SetPressureRangeUpper()
        {
            // Sends the range-fixing command with the argument "F". RS_SetPressureRangeLower sends
            // the same command with "Z".
            List<iResult> content = new List<iResult>();
            iErrorCode err = new iErrorCode();
            string apiName = "ORZF";
            for (int i = 0; i <= RetryCount; i++)
            {
                iResult result = this.Execute(ConST.RWMark.Write, apiName, new string[] { "F" });
                content.Add(result);
                string rtnStr = string.Empty;
                if (AnalyseResult(out rtnStr, out err, result, apiName))
                {
                    if (rtnStr.Contains("OK"))
                        return new iResponse(content);
                    else
                        err = iErrorCode.Fault3002;
                }
                if (i < RetryCount)
                    Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(content, err);
        }
        /// <summary>
        /// 以下限为基准点的量程覆盖命令
        /// </summary>
        public iResponse RS_SetPressureRangeLower()
        {
            // Same command as RS_SetPressureRangeUpper, differing only in the argument "Z".
            List<iResult> content = new List<iResult>();
            iErrorCode err = new iErrorCode();
            string apiName = "ORZF";
            for (int i = 0; i <= RetryCount; i++)
            {
                iResult result = this.Execute(ConST.RWMark.Write, apiName, new string[] { "Z" });
                content.Add(result);
                string rtnStr = string.Empty;
                if (AnalyseResult(out rtnStr, out err, result, apiName))
                {
                    if (rtnStr.Contains("OK"))
                        return new iResponse(content);
                    else
                        err = iErrorCode.Fault3002;
                }
                if (i < RetryCount)
                    Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(content, err);
        }
        /// <summary>
        /// 设置量程档位数据和传感器彻底数据（包括量程档位和模拟输出）
        /// </summary>
        /// <param name="rsData">量程档位和模拟信号数据</param>
        public iResponse RS_SetRangeSettingData(RangeSettingData rsData)
        {
            // Writes the pressure range and the voltage range in one command with five arguments:
            // pressure lower, pressure upper, unit text, voltage lower and voltage upper.
            List<iResult> content = new List<iResult>();
            iErrorCode err = new iErrorCode();
            string apiName = "ORANA";

            if (rsData.IsEmpty())
                return new iResponse(content, iErrorCode.Fault4000);

            string unit = string.Empty;
            // The pressure unit has to map to a text through UnitIDConverter.UnitStringDictionary;
            // otherwise the call fails with Fault4000 before any exchange.
            if (UnitIDConverter.UnitStringDictionary.ContainsKey(rsData.PRange.Unit))
                unit = UnitIDConverter.UnitStringDictionary[rsData.PRange.Unit];
            else
                return new iResponse(content, iErrorCode.Fault4000);

            for (int i = 0; i <= RetryCount; i++)
            {
                // A reversed voltage range is put in order before sending. The check is inside the
                // loop, but after the first swap the condition no longer holds, so later attempts
                // send the same order.
                if (rsData.ERange.UpperValue < rsData.ERange.LowerValue)
                {
                    rsData.ERange = new Selbera.Domain.Electricity.VoltageRange(rsData.ERange.Upper, rsData.ERange.Lower);
                }
                // The voltage values are sent without a unit; RS_GetRangeSettingData treats them
                // as mV when reading them back.
                iResult result = this.Execute(ConST.RWMark.Write, apiName, new string[] 
                { 
                     rsData.PRange.LowerValue.DoubleToICString()
                    ,rsData.PRange.UpperValue.DoubleToICString()
                    ,unit
                    ,rsData.ERange.LowerValue.DoubleToICString()
                    ,rsData.ERange.UpperValue.DoubleToICString()
                });
                content.Add(result);
                string rtnStr = string.Empty;
                if (AnalyseResult(out rtnStr, out err, result, apiName))
                {
                    if (rtnStr.Contains("OK"))
                        return new iResponse(content);
                    else
                        err = iErrorCode.Fault3002;
                }
                if (i < RetryCount)
                    Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(content, err);
        }
        /// <summary>
        /// 获得量程档位数据和传感器彻底数据（包括量程档位和模拟输出）
        /// </summary>
        public iResponse<RangeSettingData> RS_GetRangeSettingData()
        {
            // Reads both ranges back from five reply fields and builds a RangeSettingData. The
            // pressure unit is parsed from field 2, and the voltage range always gets mV.
            List<iResult> content = new List<iResult>();
            iErrorCode err = new iErrorCode();
            string apiName = "ORANA";

            for (int i = 0; i <= RetryCount; i++)
            {
                iResult result = this.Execute(ConST.RWMark.Read, apiName);
                content.Add(result);
                bool bFlag = true;
                string[] rtnValue = new string[] { };
                // On a rejected reply, err comes from AnalyseResult and the read is repeated after
                // the wait.
                if (AnalyseResult(out rtnValue, out err, result, apiName, 8, 3, 5))
                {
                    double pLowerValue = Double.NaN;
                    if (!iAnalyzer.ICStringToDouble(rtnValue[0], out pLowerValue))
                        bFlag = false;
                    double pUppertValue = Double.NaN;
                    if (!iAnalyzer.ICStringToDouble(rtnValue[1], out pUppertValue))
                        bFlag = false;
                    // PressureUnit.TryParse must recognise the unit text in field 2, or the whole
                    // reply counts as malformed.
                    Selbera.Domain.Unit pUnit = Selbera.Domain.Unit.unknown;
                    if (!Selbera.Domain.Mechanics.PressureUnit.TryParse(rtnValue[2], out pUnit))
                        bFlag = false;
                    double eLowerValue = Double.NaN;
                    if (!iAnalyzer.ICStringToDouble(rtnValue[3], out eLowerValue))
                        bFlag = false;
                    double eUppertValue = Double.NaN;
                    if (!iAnalyzer.ICStringToDouble(rtnValue[4], out eUppertValue))
                        bFlag = false;

                    // Every field must parse; a single bad field gives Fault3001 and a repeat of
                    // the read.
                    if (bFlag)
                        return new iResponse<RangeSettingData>(content
                            , new RangeSettingData(
                                new Selbera.Domain.Mechanics.PressureRange(pLowerValue, pUppertValue, pUnit)
                                , new Selbera.Domain.Electricity.VoltageRange(eLowerValue, eUppertValue, Selbera.Domain.Electricity.VoltageUnit.mV)));
                    else
                        err = iErrorCode.Fault3001;
                }
                if (i < RetryCount)
                    Thread.Sleep(this.RetryTimeSpan);
            }
            // On failure the result is RangeSettingData.Empty, which RS_ResumeRangeSettingData and
            // RS_SetRangeSettingData both reject as input.
            return new iResponse<RangeSettingData>(content, err, RangeSettingData.Empty);
        }
        /// <summary>
        /// 结束量程档位数据设置
        /// </summary>
        /// <param name="isSave">是否保存并结束</param>
        public iResponse RS_Stop(bool isSave)
        {
            // Ends the range session; isSave selects "1" or "0" as the only argument.
            List<iResult> content = new List<iResult>();
            iErrorCode err = new iErrorCode();
            string apiName = "OROK";
            for (int i = 0; i <= RetryCount; i++)
            {
                iResult result = this.Execute(ConST.RWMark.Write, apiName, new string[] { isSave ? "1" : "0" });
                content.Add(result);
                string rtnStr = string.Empty;
                if (AnalyseResult(out rtnStr, out err, result, apiName))
                {
                    if (rtnStr.Contains("OK"))
                        return new iResponse(content);
                    else
                        err = iErrorCode.Fault3002;
                }
                if (i < RetryCount)
                    Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(content, err);
        }
        /// <summary>
        /// 安全停止量程档位数据设置并保存数据
        /// </summary>
        public iResponse RS_SafeStopAndSave()
        {
            // Saves the range session with the same three steps as AD_SafeStopAndSave: stop with
            // saving, start, stop without saving. A failure restarts all three.
            List<iResult> content = new List<iResult>();
            iErrorCode err = new iErrorCode();

            for (int i = 0; i <= RetryCount; i++)
            {
                bool bFlag = true;
                iResponse rsw = this.RS_Stop(true);
                content.AddRange(rsw.Content);
                if (!rsw.IsCorrect)
                {
                    if (rsw.ErrorCode == iErrorCode.Fault0000)
                    {
                        return new iResponse(content, rsw.ErrorCode);
                    }
                    else
                    {
                        err = rsw.ErrorCode;
                        bFlag = false;
                    }
                }

                if (bFlag)
                {
                    rsw = this.RS_Start();
                    content.AddRange(rsw.Content);
                    if (!rsw.IsCorrect)
                    {
                        if (rsw.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new iResponse(content, rsw.ErrorCode);
                        }
                        else
                        {
                            err = rsw.ErrorCode;
                            bFlag = false;
                        }
                    }
                }

                if (bFlag)
                {
                    rsw = this.RS_Stop(false);
                    content.AddRange(rsw.Content);
                    if (!rsw.IsCorrect)
                    {
                        if (rsw.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new iResponse(content, rsw.ErrorCode);
                        }
                        else
                        {
                            err = rsw.ErrorCode;
                            bFlag = false;
                        }
                    }
                }

                if (bFlag)
                {
                    // On success the method waits one second before returning.
                    Thread.Sleep(1000);
                    return new iResponse(content);
                }

                if (i < RetryCount)
                    Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(content, err);
        }

        /// <summary>
        /// 是否存在未完成的线性校准
        /// </summary>
        public iResponse LC_IsContainsLCData()
        {
            // Reads the linear-correction summary. Success means field 1 is exactly "1"; field 0
            // is not examined here.
            List<iResult> content = new List<iResult>();
            iErrorCode err = new iErrorCode();
            string apiName = "OLSUM";
            for (int i = 0; i <= RetryCount; i++)
            {
                iResult result = this.Execute(ConST.RWMark.Read, apiName);
                content.Add(result);
                string[] rtnValue = new string[] { };
                if (AnalyseResult(out rtnValue, out err, result, apiName, 5, 3, 2))
                {
                    // A well-formed reply with any other flag returns Fault3003 at once, without
                    // retrying. Only a reply that AnalyseResult rejects leads to another attempt.
                    if (rtnValue[1] == "1")
                        return new iResponse(content);
                    else
                        return new iResponse(content, iErrorCode.Fault3003);
                }
                if (i < RetryCount)
                    Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(content, err);
        }

        /// <summary>
        /// 开始线性校准
        /// </summary>
        public iResponse LC_Start()
        {
            // Opens a linear-correction session with one write that takes no arguments; reply
            // handling matches AD_Start.
            List<iResult> content = new List<iResult>();
            iErrorCode err = new iErrorCode();
            string apiName = "OLS";
            for (int i = 0; i <= RetryCount; i++)
            {
                iResult result = this.Execute(ConST.RWMark.Write, apiName);
                content.Add(result);
                string rtnStr = string.Empty;
                if (AnalyseResult(out rtnStr, out err, result, apiName))
                {
                    if (rtnStr.Contains("OK"))
                        return new iResponse(content);
                    else
                        err = iErrorCode.Fault3002;
                }
                if (i < RetryCount)
                    Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(content, err);
        }
        /// <summary>
        /// 设置线性校准的点个数
        /// </summary>
        /// <param name="count">点个数</param>
        public iResponse LC_SetCount(int count)
        {
            // Writes the number of linear-correction points with the same command that LC_GetCount
            // and LC_IsContainsLCData read.
            List<iResult> content = new List<iResult>();
            iErrorCode err = new iErrorCode();
            string apiName = "OLSUM";

            // A count below 1 is rejected with Fault4000 before sending.
            if (count < 1)
                return new iResponse(content, iErrorCode.Fault4000);

            for (int i = 0; i <= RetryCount; i++)
            {
                iResult result = this.Execute(ConST.RWMark.Write, apiName, new string[] { count.ToString() });
                content.Add(result);
                string rtnStr = string.Empty;
                if (AnalyseResult(out rtnStr, out err, result, apiName))
                {
                    if (rtnStr.Contains("OK"))
                        return new iResponse(content);
                    else
                        err = iErrorCode.Fault3002;
                }
                if (i < RetryCount)
                    Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(content, err);
        }
        /// <summary>
        /// 获取线性校准的点个数
        /// </summary>
        public iResponse<int> LC_GetCount()
        {
            // Reads the point count from field 0 of the summary reply without checking the flag in
            // field 1.
            List<iResult> content = new List<iResult>();
            iErrorCode err = new iErrorCode();
            string apiName = "OLSUM";
            for (int i = 0; i <= RetryCount; i++)
            {
                iResult result = this.Execute(ConST.RWMark.Read, apiName);
                content.Add(result);
                string[] rtnValue = new string[] { };
                if (AnalyseResult(out rtnValue, out err, result, apiName, 5, 3, 2))
                {
                    // GetIntValue gives -1 when field 0 cannot be read as a number, so only counts
                    // of 1 or more succeed. A reply of 0 is treated as malformed and gives
                    // Fault3001.
                    int iCount = iAnalyzer.GetIntValue(rtnValue[0], -1);
                    if (iCount > 0)
                        return new iResponse<int>(content, iCount);
                    else
                        err = iErrorCode.Fault3001;
                }
                if (i < RetryCount)
                    Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<int>(content, err);
        }
        /// <summary>
        /// 设置单块线性校准数据
        /// </summary>
        /// <param name="lcData">线性校准数据</param>
        public iResponse LC_SetOneData(LinearCorrectionData lcData)
        {
            // Writes one point as its own Index, its standard value and its measured value. Both
            // values are formatted by FixedLengthRoundToString with the argument 6, and no unit is
            // sent.
            List<iResult> content = new List<iResult>();
            iErrorCode err = new iErrorCode();
            string apiName = "OLRAM";

            if (lcData.IsEmpty())
                return new iResponse(content, iErrorCode.Fault4000);

            for (int i = 0; i <= RetryCount; i++)
            {
                // The Index is taken from the data, not from its position in any list.
                // LC_SetAllData therefore relies on each entry carrying its own index.
                iResult result = this.Execute(ConST.RWMark.Write, apiName, new string[] 
                { 
                     lcData.Index.ToString()
                    ,iAnalyzer.FixedLengthRoundToString(lcData.StandardValue, 6)
                    ,iAnalyzer.FixedLengthRoundToString(lcData.MeasureValue, 6)
                });
                content.Add(result);
                string rtnStr = string.Empty;
                if (AnalyseResult(out rtnStr, out err, result, apiName))
                {
                    if (rtnStr.Contains("OK"))
                        return new iResponse(content);
                    else
                        err = iErrorCode.Fault3002;
                }
                if (i < RetryCount)
                    Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(content, err);
        }
        /// <summary>
        /// 获取单块线性校准数据
        /// </summary>
        /// <param name="index">要获取的线性校准数据块数值</param>
        public iResponse<LinearCorrectionData> LC_GetOneData(int index)
        {
            // Reads one point by its index. The reply must echo the same index in field 0,
            // followed by the standard value, the measured value and a pressure unit.
            List<iResult> content = new List<iResult>();
            iErrorCode err = new iErrorCode();
            string apiName = "OLRAM";

            if (index < 1)
                return new iResponse<LinearCorrectionData>(content, iErrorCode.Fault4000);

            for (int i = 0; i <= RetryCount; i++)
            {
                iResult result = this.Execute(ConST.RWMark.Read, apiName, new string[] { index.ToString() });
                content.Add(result);
                string[] rtnValue = new string[] { };
                if (AnalyseResult(out rtnValue, out err, result, apiName, 7, 3, 4))
                {
                    int rtnIndex = iAnalyzer.GetIntValue(rtnValue[0], -1);
                    // A reply for another index, or one with any field that does not parse, gives
                    // Fault3001 and the request is repeated.
                    if (rtnIndex == index)
                    {
                        double standard = Double.NaN;
                        double measure = Double.NaN;
                        Selbera.Domain.Unit unit = Selbera.Domain.Unit.unknown;
                        if (iAnalyzer.ICStringToDouble(rtnValue[1], out standard)
                            && iAnalyzer.ICStringToDouble(rtnValue[2], out measure)
                            && Selbera.Domain.Mechanics.PressureUnit.TryParse(rtnValue[3], out unit))
                            return new iResponse<LinearCorrectionData>(content, new LinearCorrectionData(index, standard, measure, unit));
                    }
                    err = iErrorCode.Fault3001;
                }
                if (i < RetryCount)
                    Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<LinearCorrectionData>(content, err);
        }
        /// <summary>
        /// 设置线性校准数据表
        /// </summary>
        /// <param name="lcDataList">线性校准数据表</param>
        public iResponse LC_SetAllData(List<LinearCorrectionData> lcDataList)
        {
            // Writes the whole linear-correction table: first the point count, then each entry in
            // list order. Any failure restarts from the count, so earlier entries are written
            // again on retry.
            List<iResult> content = new List<iResult>();
            iErrorCode err = new iErrorCode();

            if (lcDataList == null || lcDataList.Count == 0)
                return new iResponse(content, iErrorCode.Fault4000);

            for (int i = 0; i <= RetryCount; i++)
            {
                bool bFlag = true;

                // A 300 ms pause comes before the count and before each entry. A list of 3 entries
                // spends at least 4 * 300 = 1200 ms in these pauses, plus one second after
                // success.
                Thread.Sleep(300);
                iResponse rsw = this.LC_SetCount(lcDataList.Count);
                content.AddRange(rsw.Content);
                if (!rsw.IsCorrect)
                {
                    if (rsw.ErrorCode == iErrorCode.Fault0000)
                    {
                        return new iResponse(content, rsw.ErrorCode);
                    }
                    else
                    {
                        err = rsw.ErrorCode;
                        bFlag = false;
                    }
                }

                // The list's Count is written as the point count, so three entries announce 3
                // regardless of the Index values they carry.
                for (int j = 0; j < lcDataList.Count; j++)
                {
                    if (bFlag)
                    {
                        Thread.Sleep(300);
                        rsw = this.LC_SetOneData(lcDataList[j]);
                        content.AddRange(rsw.Content);
                        if (!rsw.IsCorrect)
                        {
                            if (rsw.ErrorCode == iErrorCode.Fault0000)
                            {
                                return new iResponse(content, rsw.ErrorCode);
                            }
                            else
                            {
                                err = rsw.ErrorCode;
                                bFlag = false;
                            }
                        }
                    }
                    else
                    {
                        // After the first failed entry, the rest of the list is skipped for this
                        // attempt.
                        break;
                    }
                }

                if (bFlag)
                {
                    // Success waits one second before returning.
                    Thread.Sleep(1000);
                    return new iResponse(content);
                }

                if (i < RetryCount)
                    Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(content, err);
        }
        /// <summary>
        /// 获取线性校准数据表
        /// </summary>
        /// <returns>线性校准数据集合</returns>
        public iResponse<List<LinearCorrectionData>> LC_GetAllData()
        {
            // Reads the summary until field 1 is "1" and field 0 gives a count above 0, then
            // fetches points 1 through that count one by one. The summary poll uses its own loop;
            // the point reads rely on the retries inside LC_GetOneData.
            List<iResult> content = new List<iResult>();
            iErrorCode err = new iErrorCode();
            string apiName = "OLSUM";
            List<LinearCorrectionData> lcDataList = new List<LinearCorrectionData>();
            int count = 0;
            for (int i = 0; i <= RetryCount; i++)
            {
                iResult result = this.Execute(ConST.RWMark.Read, apiName);
                content.Add(result);
                string[] rtnValue = new string[] { };
                if (AnalyseResult(out rtnValue, out err, result, apiName, 5, 3, 2))
                {
                    // Both conditions must hold in the same reply. For example, a flag of "1" with
                    // count 0 counts as a failed poll.
                    if (rtnValue[1] == "1")
                    {
                        count = iAnalyzer.GetIntValue(rtnValue[0], -1);
                        if (count > 0)
                            break;
                    }
                }
                // After RetryCount + 1 polls without a usable reply, Fault3003 is returned with an
                // empty list, even when the last replies were rejected as malformed. Because of
                // this return, no wait follows the last poll.
                if (i == RetryCount)
                    return new iResponse<List<LinearCorrectionData>>(content, iErrorCode.Fault3003, lcDataList);
                Thread.Sleep(this.RetryTimeSpan);
            }

            // Indices start at 1. The first point that cannot be read ends the call with its
            // error, and no partial list is returned.
            for (int j = 1; j <= count; j++)
            {
                iResponse<LinearCorrectionData> lcDataResponse = this.LC_GetOneData(j);
                content.AddRange(lcDataResponse.Content);
                if (lcDataResponse.IsCorrect)
                    lcDataList.Add(lcDataResponse.Result);
                else
                    return new iResponse<List<LinearCorrectionData>>(content, lcDataResponse.ErrorCode);
            }
            return new iResponse<List<LinearCorrectionData>>(content, lcDataList);
        }

        /// <summary>
        /// 结束线性校准
        /// </summary>
        /// <param name="isSave">是否保存并结束</param>
        public iResponse LC_Stop(bool isSave)
        {
            // Ends the linear-correction session; isSave selects "1" or "0".
            List<iResult> content = new List<iResult>();
            iErrorCode err = new iErrorCode();
            string apiName = "OLOK";
            for (int i = 0; i <= RetryCount; i++)
            {
                iResult result = this.Execute(ConST.RWMark.Write, apiName, new string[] { isSave ? "1" : "0" });
                content.Add(result);
                string rtnStr = string.Empty;
                if (AnalyseResult(out rtnStr, out err, result, apiName))
                {
                    if (rtnStr.Contains("OK"))
                        return new iResponse(content);
                    else
                        err = iErrorCode.Fault3002;
                }
                if (i < RetryCount)
                    Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(content, err);
        }
        /// <summary>
        /// 安全停止线性校准数据设置并保存数据
        /// </summary>
        public iResponse LC_SafeStopAndSave()
        {
            // Saves the linear-correction session with the same stop, start and stop sequence as
            // the other areas, and waits one second on success.
            List<iResult> content = new List<iResult>();
            iErrorCode err = new iErrorCode();

            for (int i = 0; i <= RetryCount; i++)
            {
                bool bFlag = true;
                iResponse rsw = this.LC_Stop(true);
                content.AddRange(rsw.Content);
                if (!rsw.IsCorrect)
                {
                    if (rsw.ErrorCode == iErrorCode.Fault0000)
                    {
                        return new iResponse(content, rsw.ErrorCode);
                    }
                    else
                    {
                        err = rsw.ErrorCode;
                        bFlag = false;
                    }
                }

                if (bFlag)
                {
                    rsw = this.LC_Start();
                    content.AddRange(rsw.Content);
                    if (!rsw.IsCorrect)
                    {
                        if (rsw.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new iResponse(content, rsw.ErrorCode);
                        }
                        else
                        {
                            err = rsw.ErrorCode;
                            bFlag = false;
                        }
                    }
                }

                if (bFlag)
                {
                    rsw = this.LC_Stop(false);
                    content.AddRange(rsw.Content);
                    if (!rsw.IsCorrect)
                    {
                        if (rsw.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new iResponse(content, rsw.ErrorCode);
                        }
                        else
                        {
                            err = rsw.ErrorCode;
                            bFlag = false;
                        }
                    }
                }

                if (bFlag)
                {
                    Thread.Sleep(1000);
                    return new iResponse(content);
                }

                if (i < RetryCount)
                    Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(content, err);
        }

        /// <summary>
        /// 开始多温度校准
        /// </summary>
        public iResponse MT_Start()
        {
            // Opens a multi-temperature session with one write that takes no arguments; reply
            // handling matches AD_Start.
            List<iResult> content = new List<iResult>();
            iErrorCode err = new iErrorCode();
            string apiName = "OPOYS";
            for (int i = 0; i <= RetryCount; i++)
            {
                iResult result = this.Execute(ConST.RWMark.Write, apiName);
                content.Add(result);
                string rtnStr = string.Empty;
                if (AnalyseResult(out rtnStr, out err, result, apiName))
                {
                    if (rtnStr.Contains("OK"))
                        return new iResponse(content);
                    else
                        err = iErrorCode.Fault3002;
                }
                if (i < RetryCount)
                    Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(content, err);
        }

        /// <summary>
        /// 安全启动多温度校准
        /// </summary>
        public iResponse MT_SafeStart()
        {
            // Closes any open multi-temperature session without saving, then opens a new one. Both
            // steps repeat together until the start succeeds.
            List<iResult> content = new List<iResult>();
            iErrorCode err = new iErrorCode();

            for (int i = 0; i <= RetryCount; i++)
            {
                // A failed stop does not block the start unless its error is Fault0000.
                iResponse rsw = this.MT_Stop(false);
                content.AddRange(rsw.Content);
                if (!rsw.IsCorrect)
                {
                    if (rsw.ErrorCode == iErrorCode.Fault0000)
                    {
                        return new iResponse(content, rsw.ErrorCode);
                    }
                }

                rsw = this.MT_Start();
                content.AddRange(rsw.Content);
                if (rsw.IsCorrect)
                    return new iResponse(content);
                else
                    err = rsw.ErrorCode;

                if (i < RetryCount)
                    Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(content, err);
        }

        /// <summary>
        /// 设置压力程数和Ratio程数
        /// </summary>
        /// <param name="pPow">压力程数</param>
        /// <param name="tPow">Ratio程数</param>
        public iResponse MT_SetMTOrder(int pPow, int tPow)
        {
            // Writes the pressure order and the second order as two arguments of one command. The
            // two readers below read them back from the same command.
            List<iResult> content = new List<iResult>();
            iErrorCode err = new iErrorCode();
            string apiName = "OPOYPRA";

            if (pPow < 1 || tPow < 1)
                return new iResponse(content, iErrorCode.Fault4000);

            for (int i = 0; i <= RetryCount; i++)
            {
                iResult result = this.Execute(ConST.RWMark.Write, apiName, new string[] { pPow.ToString(), tPow.ToString() });
                content.Add(result);
                string rtnStr = string.Empty;
                if (AnalyseResult(out rtnStr, out err, result, apiName))
                {
                    if (rtnStr.Contains("OK"))
                        return new iResponse(content);
                    else
                        err = iErrorCode.Fault3002;
                }
                if (i < RetryCount)
                    Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(content, err);
        }
        /// <summary>
        /// 获取压力程数
        /// </summary>
        public iResponse<int> MT_GetPressurePow()
        {
            // Reads the pressure order from field 0 of the order command.
            string apiName = "OPOYPRA";
            List<iResult> content = new List<iResult>();
            iErrorCode err = new iErrorCode();
            for (int i = 0; i <= RetryCount; i++)
            {
                iResult result = this.Execute(ConST.RWMark.Read, apiName);
                content.Add(result);
                string[] rtnValue = new string[] { };
                if (AnalyseResult(out rtnValue, out err, result, apiName, 5, 3, 2))
                {
                    int pPow = -1;
                    if (Int32.TryParse(rtnValue[0], out pPow))
                        return new iResponse<int>(content, pPow);
                    else
                        err = iErrorCode.Fault3001;
                }
                if (i < RetryCount)
                    Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<int>(content, err);
        }
        /// <summary>
        /// 获取Ratio程数
        /// </summary>
        public iResponse<int> MT_GetTemperaturePow()
        {
            // Sends the same read command as MT_GetPressurePow and takes field 1. Reading both
            // orders therefore costs two separate exchanges.
            string apiName = "OPOYPRA";
            List<iResult> content = new List<iResult>();
            iErrorCode err = new iErrorCode();
            for (int i = 0; i <= RetryCount; i++)
            {
                iResult result = this.Execute(ConST.RWMark.Read, apiName);
                content.Add(result);
                string[] rtnValue = new string[] { };
                if (AnalyseResult(out rtnValue, out err, result, apiName, 5, 3, 2))
                {
                    int tPow = -1;
                    if (Int32.TryParse(rtnValue[1], out tPow))
                        return new iResponse<int>(content, tPow);
                    else
                        err = iErrorCode.Fault3001;
                }
                if (i < RetryCount)
                    Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<int>(content, err);
        }
        /// <summary>
        /// 设置多温度校准的单行矩阵数据（列数限制在6个之内）
        /// </summary>
        /// <param name="firstIndex">设置矩阵数值的第一列的矩阵索引</param>
        /// <param name="count">设备矩阵数值的列数</param>
        /// <param name="coe1">待设置的第一列矩阵数值</param>
        /// <param name="coe2">待设置的第二列矩阵数值</param>
        /// <param name="coe3">待设置的第三列矩阵数值</param>
        public iResponse MT_SetMTOneMatrixData(int firstIndex, int count, string coe1, string coe2, string coe3)
        {
            // Writes up to six table entries starting at the 1-based firstIndex. The entries
            // arrive packed in three fields, each holding one or two entries joined together.
            // count tells how many entries the fields carry in total.
            List<iResult> content = new List<iResult>();
            iErrorCode err = new iErrorCode();
            string apiName = "OPOYCOE";

            if (firstIndex < 1 || count < 1)
                return new iResponse(content, iErrorCode.Fault4000);
            // coe1 is required and must be 8 or 16 characters long, that is one entry or two
            // joined entries.
            if (string.IsNullOrEmpty(coe1) || (coe1.Length != 8 && coe1.Length != 16))
                return new iResponse(content, iErrorCode.Fault4000);
            // coe2 and coe3 may be empty, but when present they follow the same 8-or-16 rule. Two
            // joined entries pass only if each is 8 characters long.
            if ((!string.IsNullOrEmpty(coe2) && coe2.Length != 8 && coe2.Length != 16)
                || (!string.IsNullOrEmpty(coe3) && coe3.Length != 8 && coe3.Length != 16))
                return new iResponse(content, iErrorCode.Fault4000);

            for (int i = 0; i <= RetryCount; i++)
            {
                // Empty fields are still sent as arguments, so the command always carries five
                // arguments.
                iResult result = this.Execute(ConST.RWMark.Write, apiName
                    , new string[] { firstIndex.ToString(), count.ToString(), coe1, coe2, coe3 });
                content.Add(result);
                string rtnStr = string.Empty;
                if (AnalyseResult(out rtnStr, out err, result, apiName))
                {
                    if (rtnStr.Contains("OK"))
                        return new iResponse(content);
                    else
                        err = iErrorCode.Fault3002;
                }
                if (i < RetryCount)
                    Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(content, err);
        }
        /// <summary>
        /// 获取多温度校准的单行矩阵数据（列数限制在6个之内）
        /// </summary>
        /// <param name="firstIndex">获取矩阵数值的第一列的矩阵索引</param>
        /// <param name="count">获取矩阵数值的列数</param>
        public iResponse<string[]> MT_GetMTOneMatrixData(int firstIndex, int count)
        {
            // Reads up to six table entries starting at the 1-based firstIndex. The reply's fields
            // 2 to 4 are split into single 8-character entries.
            List<iResult> content = new List<iResult>();
            iErrorCode err = new iErrorCode();
            string apiName = "OPOYCOE";

            if (firstIndex < 1 || count < 1)
                return new iResponse<string[]>(content, iErrorCode.Fault4000);

            for (int i = 0; i <= RetryCount; i++)
            {
                iResult result = this.Execute(ConST.RWMark.Read, apiName, new string[] { firstIndex.ToString(), count.ToString() });
                content.Add(result);
                string[] rtnValue = new string[] { };
                // The reply's fields 2, 3 and 4 can each hold a joined pair of entries, so they
                // are split into single 8-character entries before they are returned.
                if (AnalyseResult(out rtnValue, out err, result, apiName, 8, 3, 5))
                {
                    List<string> coes = new List<string>();
                    // Each field yields one entry per full 8 characters. Fields of 16, 16 and 8
                    // characters give 2 + 2 + 1 = 5 entries. A null field adds nothing, and a
                    // leftover of fewer than 8 characters is dropped.
                    for (int k = 2; k <= 4; k++)
                        for (int p = 0; rtnValue[k] != null && p + 8 <= rtnValue[k].Length; p += 8)
                            coes.Add(rtnValue[k].Substring(p, 8));
                    return new iResponse<string[]>(content, coes.ToArray());
                }
                if (i < RetryCount)
                    Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<string[]>(content, err);
        }
        /// <summary>
        /// 设置多温度校准矩阵数据
        /// </summary>
        /// <param name="coeArray">矩阵数据数组</param>
        public iResponse MT_SetMatrixData(string[] coeArray)
        {
            // Sends the whole table in chunks of up to six entries, pairing neighbouring entries
            // into the three fields that MT_SetMTOneMatrixData takes. Chunks go out in array
            // order, with 1-based start indices 1, 7, 13 and so on.
            List<iResult> content = new List<iResult>();
            iErrorCode err = new iErrorCode();

            if (coeArray == null || coeArray.Length == 0)
                return new iResponse(content, iErrorCode.Fault4000);

            // i counts failed chunk sends across the whole array, not per chunk. RetryCount
            // therefore limits the total number of failures for the table, and a later success
            // does not reset it.
            int i = 0;
            bool bFlag = true;
            for (int index = 0; index < coeArray.Length; )
            {
                iResponse rsw;
                // The branch depends on how many entries remain. With 14 entries, the first two
                // chunks send six entries each. At index 12 only two remain, so one chunk with
                // count 2 sends entries 13 and 14 joined in the first field.
                if (index + 5 < coeArray.Length)
                    rsw = this.MT_SetMTOneMatrixData(index + 1, 6, coeArray[index] + coeArray[index + 1], coeArray[index + 2] + coeArray[index + 3], coeArray[index + 4] + coeArray[index + 5]);
                else if (index + 4 < coeArray.Length)
                    rsw = this.MT_SetMTOneMatrixData(index + 1, 5, coeArray[index] + coeArray[index + 1], coeArray[index + 2] + coeArray[index + 3], coeArray[index + 4]);
                else if (index + 3 < coeArray.Length)
                    rsw = this.MT_SetMTOneMatrixData(index + 1, 4, coeArray[index] + coeArray[index + 1], coeArray[index + 2] + coeArray[index + 3], "");
                else if (index + 2 < coeArray.Length)
                    rsw = this.MT_SetMTOneMatrixData(index + 1, 3, coeArray[index] + coeArray[index + 1], coeArray[index + 2], "");
                else if (index + 1 < coeArray.Length)
                    rsw = this.MT_SetMTOneMatrixData(index + 1, 2, coeArray[index] + coeArray[index + 1], "", "");
                else
                    rsw = this.MT_SetMTOneMatrixData(index + 1, 1, coeArray[index], "", "");
                content.AddRange(rsw.Content);

                // A successful chunk moves index on by six. This ends the loop once index passes
                // the array length, even when the last chunk was shorter.
                if (rsw.IsCorrect)
                {
                    bFlag = true;
                    index += 6;
                    continue;
                }
                else
                {
                    if (rsw.ErrorCode == iErrorCode.Fault0000)
                    {
                        return new iResponse(content, rsw.ErrorCode);
                    }
                    else
                    {
                        err = rsw.ErrorCode;
                        bFlag = false;
                    }
                }
                // A failed chunk leaves index unchanged, so the same chunk is sent again after the
                // wait. Once the shared budget is used up, the loop stops with bFlag false.
                i++;
                if (i > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            if (bFlag)
                return new iResponse(content);
            else
                return new iResponse(content, err);
        }
        /// <summary>
        /// 获取多温度校准矩阵数据
        /// </summary>
        /// <param name="count">矩阵数据总量长度</param>
        public iResponse<string[]> MT_GetMatrixData(int count)
        {
            // Reads count entries in chunks of up to six, using the same size steps as
            // MT_SetMatrixData, and appends them to matrix.
            List<iResult> content = new List<iResult>();
            iErrorCode err = new iErrorCode();
            // A negative count is rejected with Fault4000. A count of 0 skips the loop and returns
            // an empty array as success.
            if (count < 0)
                return new iResponse<string[]>(content, iErrorCode.Fault4000);

            List<string> matrix = new List<string>();
            int i = 0;
            bool bFlag = true;
            // Failed chunks use one shared budget of RetryCount + 1 failures for the whole read. A
            // failed chunk is read again at the same index.
            for (int index = 0; index < count; )
            {
                iResponse<string[]> rsw;
                if (index + 5 < count)
                    rsw = this.MT_GetMTOneMatrixData(index + 1, 6);
                else if (index + 4 < count)
                    rsw = this.MT_GetMTOneMatrixData(index + 1, 5);
                else if (index + 3 < count)
                    rsw = this.MT_GetMTOneMatrixData(index + 1, 4);
                else if (index + 2 < count)
                    rsw = this.MT_GetMTOneMatrixData(index + 1, 3);
                else if (index + 1 < count)
                    rsw = this.MT_GetMTOneMatrixData(index + 1, 2);
                else
                    rsw = this.MT_GetMTOneMatrixData(index + 1, 1);
                content.AddRange(rsw.Content);

                if (rsw.IsCorrect)
                {
                    // Each successful chunk appends its single entries in table order.
                    matrix.AddRange(rsw.Result);
                    bFlag = true;
                    index += 6;
                    continue;
                }
                else
                {
                    if (rsw.ErrorCode == iErrorCode.Fault0000)
                    {
                        return new iResponse<string[]>(content, rsw.ErrorCode);
                    }
                    else
                    {
                        err = rsw.ErrorCode;
                        bFlag = false;
                    }
                }
                i++;
                if (i > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            // When the budget runs out, the error is returned together with the entries gathered
            // so far. A failure at index 6 of a 12-entry read returns the first six entries and
            // err.
            if (bFlag)
                return new iResponse<string[]>(content, matrix.ToArray());
            else
                return new iResponse<string[]>(content, err, matrix.ToArray());
        }

        /// <summary>
        /// 停止多温度校准
        /// </summary>
        /// <param name="isSave">保存数据，并结束</param>
        public iResponse MT_Stop(bool isSave)
        {
            // Ends the multi-temperature session; isSave selects "1" or "0".
            List<iResult> content = new List<iResult>();
            iErrorCode err = new iErrorCode();
            string apiName = "OPOYOK";
            for (int i = 0; i <= RetryCount; i++)
            {
                iResult result = this.Execute(ConST.RWMark.Write, apiName, new string[] { isSave ? "1" : "0" });
                content.Add(result);
                string rtnStr = string.Empty;
                if (AnalyseResult(out rtnStr, out err, result, apiName))
                {
                    if (rtnStr.Contains("OK"))
                        return new iResponse(content);
                    else
                        err = iErrorCode.Fault3002;
                }
                if (i < RetryCount)
                    Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(content, err);
        }

        /// <summary>
        /// 安全停止多温度校准并保存数据
        /// </summary>
        public iResponse MT_SafeStopAndSave()
        {
            // Saves the multi-temperature session with the stop, start and stop sequence. A
            // failure restarts all three steps, and no wait follows success.
            List<iResult> content = new List<iResult>();
            iErrorCode err = new iErrorCode();

            for (int i = 0; i <= RetryCount; i++)
            {
                bool bFlag = true;
                iResponse rsw = this.MT_Stop(true);
                content.AddRange(rsw.Content);
                if (!rsw.IsCorrect)
                {
                    if (rsw.ErrorCode == iErrorCode.Fault0000)
                    {
                        return new iResponse(content, rsw.ErrorCode);
                    }
                    else
                    {
                        err = rsw.ErrorCode;
                        bFlag = false;
                    }
                }

                if (bFlag)
                {
                    rsw = this.MT_Start();
                    content.AddRange(rsw.Content);
                    if (!rsw.IsCorrect)
                    {
                        if (rsw.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new iResponse(content, rsw.ErrorCode);
                        }
                        else
                        {
                            err = rsw.ErrorCode;
                            bFlag = false;
                        }
                    }
                }

                if (bFlag)
                {
                    rsw = this.MT_Stop(false);
                    content.AddRange(rsw.Content);
                    if (!rsw.IsCorrect)
                    {
                        if (rsw.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new iResponse(content, rsw.ErrorCode);
                        }
                        else
                        {
                            err = rsw.ErrorCode;
                            bFlag = false;
                        }
                    }
                }

                if (bFlag)
                {
                    return new iResponse(content);
                }

                if (i < RetryCount)
                    Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(content, err);
        }

        /// <summary>
        /// 取消多温度校准数据设置
        /// </summary>
        /// <returns>对应结果</returns>
        public iResponse MT_Cancel()
        {
            // Sends the cancel command with the fixed argument "0"; reply handling matches the
            // other simple writes.
            List<iResult> content = new List<iResult>();
            iErrorCode err = new iErrorCode();
            string apiName = "OPOYCL";
            for (int i = 0; i <= RetryCount; i++)
            {
                iResult result = this.Execute(ConST.RWMark.Write, apiName, new string[] { "0" });
                content.Add(result);
                string rtnStr = string.Empty;
                if (AnalyseResult(out rtnStr, out err, result, apiName))
                {
                    if (rtnStr.Contains("OK"))
                        return new iResponse(content);
                    else
                        err = iErrorCode.Fault3002;
                }
                if (i < RetryCount)
                    Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(content, err);
        }
        #endregion
    }
}
