/*
 * Drives a channel-scanning instrument that pushes text records without being asked.
 * GetAllChannelDatas connects if needed, then polls the receive buffer once a second, up to three
 * times, through DataReceived. DataReceived decodes whatever bytes are waiting, splits them into
 * records with OperateRecData and parses only the newest matching record into CurrentChannelDatas
 * and CurrentRefTemperture. Those two public fields are the state shared between the parser and
 * the query methods; the queries empty the channel list before polling, so an empty list means
 * nothing new was parsed. Clear is the only method here that sends a command and checks its reply.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;
using Selbera.Comm;
using Selbera.Comm.Commander;
using Selbera.Comm.Common;
using Selbera.Comm.Core;
using Selbera.Domain;
using Selbera.Domain.DataProcessing;
using Selbera.Domain.Thermology;

namespace Selbera.Comm.Devices.CF55
{
    /// <summary>
    /// Serial or network driver for a 32-channel patrol instrument that streams its records on its
    /// own; reading never sends a request, it only parses what has already arrived.
    /// </summary>
    [Serializable]
    public class CF55_DL : BaseDevice
    {
        #region 构造

        /// <summary>
        /// Replaced as a whole by each successful parse, never appended to; the query methods reset
        /// it to an empty list before polling.
        /// </summary>
        public List<SwitchChannelData> CurrentChannelDatas = new List<SwitchChannelData>();
        /// <summary>
        /// Updated only when the reference field parses and never reset by the query methods, so it
        /// keeps the last value seen.
        /// </summary>
        public Temperature CurrentRefTemperture = Temperature.Empty;//当前温度

        /// <summary>
        /// 初始化一个巡测仪对象
        /// </summary>
        /// <param name="serialPortName"></param>
        public CF55_DL(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(true, true, true, 9600, 8, StopBits.One, Parity.None))
        {
            this.ConstructDefaultInfo();
        }

        public CF55_DL(CommSettings settings)
            : base(settings)
        {
            this.ConstructDefaultInfo();
        }
        #endregion

        #region 初始化
        /// <summary>
        /// Called from both constructors, so a derived override runs before the derived constructor
        /// body. It fixes 9600 baud, 8 data bits, one stop bit, no parity and UTF-8, and
        /// OperateRecData decodes raw bytes with that encoding.
        /// </summary>
        public virtual void ConstructDefaultInfo()
        {
            this.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(true, true, true, 9600, 8, StopBits.One, Parity.None));
            this.Name = "CF55_DL";
            this.SN = String.Empty;
            this.Tag = new Object();
            this.Policy = new iPolicy(2000, 100, 1, '\n');
            this.Policy.RequestTimeOut = 3000;
            this.Policy.TryCount = 3;
            this.RetryCount = 2;
            this.RetryTimeSpan = 300;
            this.CommInstance.Settings.Encoding = System.Text.Encoding.UTF8;
        }
        #endregion

        #region 验证设备有效性
        public override bool IsExist()
        {
            // Presence is judged by receiving a parseable record, so this call can block for about
            // three seconds when the instrument is silent.
            return this.GetAllChannelDatas().IsCorrect;
        }
        #endregion

        #region 获取设备信息
        public override string GetSN()
        {
            return "CF55_DL";
        }
        public override string GetName()
        {
            return "CF55_DL";
        }
        #endregion

        #region 指令
        /// <summary>
        /// 清理状态位
        /// </summary>
        /// <returns></returns>
        public iResponse Clear()
        {
            // An open port has waiting input discarded so the reply read by Execute follows this
            // command; a closed port is connected instead.
            if (this.CommInstance.IsOpen)
            {
                this.CommInstance.ClearAllBuffer();
            }
            else
            {
                this.CommInstance.Connect();
            }
            iResponse response;
            iResult result = this.Execute(new iTextCommand("%00;Clear"));
            if (result.IsCorrect)
            {
                string giveback = result.GetResultString();
                if (!String.IsNullOrEmpty(giveback))
                {
                    //“%00;OK”	动作执行正常（Clear/Buz ON/Buz OFF） >nomalResponse
                    //“%00;NG”	动作出现异常（Clear/Buz ON/Buz OFF）>exceptionResponse
                    //未知指令=“%00;Unknown Cmd.\r\n”>Overtime Response
                    if (giveback.Contains("%00;OK"))
                    {
                        response = new iResponse(new List<iResult>() { result }, true, new iErrorCode());
                    }
                    else
                    {
                        // Any non-empty reply without %00;OK counts as failure, including NG and
                        // unknown-command replies.
                        response = new iResponse(new List<iResult>() { result }, false, new iErrorCode("", "返回值异常，清除动作状态失败"));
                    }
                }
                else
                {
                    response = new iResponse(new List<iResult>() { result }, false, new iErrorCode("", "返回值为空，清除动作状态失败"));
                }
            }
            else
            {
                response = new iResponse(new List<iResult>() { result }, false, new iErrorCode("", "通讯异常"));
            }
            return response;
        }

        #region 获取32通道状态数据
        public iResponse<List<SwitchChannelData>> GetAllChannelDatas()
        {
            if (!this.CommInstance.IsOpen)
            {
                this.CommInstance.Connect();
            }

            // Three passes of one second each bound the wait at roughly three seconds.
            int tryTime = 0;
            // Emptied first, so the Count check below succeeds only on data parsed during this
            // call and never on an earlier result.
            this.CurrentChannelDatas = new List<SwitchChannelData>();
            do
            {
                Thread.Sleep(1000);
                this.DataReceived();
                if (this.CurrentChannelDatas.Count > 0)
                {
                    // The returned list is the same object as CurrentChannelDatas; a later parse
                    // replaces the field but leaves this list as it is.
                    return new iResponse<List<SwitchChannelData>>(null, this.CurrentChannelDatas);
                }
            } while (++tryTime < 3);
            // Callers get this parameterless response when no matching record was parsed in the
            // three passes.
            return new iResponse<List<SwitchChannelData>>();
        }

        /// <summary>
        /// Polls the same way as the overload above, but an exception inside a pass is swallowed
        /// and still counts as a pass. refTemp is copied from CurrentRefTemperture after each pass,
        /// and that field is not reset here, so refTemp can hold a value parsed before this call,
        /// or Temperature.Empty if none ever was.
        /// </summary>
        public iResponse<List<SwitchChannelData>> GetAllChannelDatas(out Temperature refTemp)
        {
            refTemp = Temperature.Empty;
            if (!this.CommInstance.IsOpen)
            {
                this.CommInstance.Connect();
            }

            int tryTime = 0;
            this.CurrentChannelDatas = new List<SwitchChannelData>();
            do
            {
                try
                {
                    Thread.Sleep(1000);
                    this.DataReceived();
                    refTemp = this.CurrentRefTemperture;
                    if (this.CurrentChannelDatas.Count > 0)
                    {
                        return new iResponse<List<SwitchChannelData>>(null, this.CurrentChannelDatas);
                    }
                }
                catch (Exception)
                { }
            } while (++tryTime < 3);
            return new iResponse<List<SwitchChannelData>>();
        }

        public iResponse<SwitchChannelData> GetTargetChannelData(int channelNum)
        {
            // Each call polls the instrument again, so reading several channels this way costs one
            // full wait per channel.
            var response = this.GetAllChannelDatas();
            // channelNum is 1-based: with 32 parsed channels, 1 maps to index 0 and 32 to index
            // 31, while 0, negatives or 33 give the empty response.
            if (response.IsCorrect && channelNum >= 1 && response.Result != null && channelNum <= response.Result.Count)
            {
                return new iResponse<SwitchChannelData>(null, response.Result[channelNum - 1]);
            }
            else
                return new iResponse<SwitchChannelData>();
        }


        #endregion
        #endregion

        #region 数据处理
        /// <summary>
        /// Reads everything waiting in the receive buffer at once and parses only the last matching
        /// record. With no bytes waiting, both shared fields are left untouched.
        /// </summary>
        private void DataReceived()
        {
            if (this.CommInstance.Available > 0)
            {
                byte[] data = null;
                int count = this.CommInstance.Read(out data);
                if (count > 0)
                {
                    // A record cut off at the end of this read has no terminator yet, so
                    // OperateRecData drops it rather than keeping it for the next read.
                    List<string> recData = this.OperateRecData(data);
                    List<SwitchChannelData> lstChannelDatas = new List<SwitchChannelData>();
                    try
                    {
                        if (recData != null)
                        {
                            if (recData.Count > 0)
                            {
                                string recStr = recData.LastOrDefault();
                                string[] dataStr = recStr.Split(';');

                                double refTemperture = double.NaN;
                                // Field 1 holds the reference temperature after a four-character
                                // prefix; a failed parse keeps the previous reference value. This
                                // update runs before channel parsing, so it stands even if a
                                // channel field later throws.
                                if (DataConverter.ICStringToDouble(dataStr[1].Substring(4), out refTemperture))
                                {
                                    this.CurrentRefTemperture = new Temperature(refTemperture, TemperatureUnit.C);
                                }

                                // Each channel takes five fields starting at index 2: name, first
                                // status, first value, second status, second value. Channel 1 uses
                                // indices 2 to 6 and channel 32 uses 157 to 161. The bound checks
                                // only the name index, so a record that ends inside a channel
                                // throws IndexOutOfRange, and the catch below absorbs it without
                                // publishing any channel from that record.
                                for (int i = 0; i < 32 && (i * 5 + 2) < dataStr.Length; i++)
                                {
                                    SwitchChannelData channelData = new SwitchChannelData();
                                    channelData.ChannelName = dataStr[i * 5 + 2];//通道1名称
                                    // A status is written only when its paired value parses, so an
                                    // unparseable value leaves both at Unknown and NaN.
                                    // Convert.ToInt32 throws on a non-numeric status, which also
                                    // ends the whole parse.
                                    if (DataConverter.ICStringToDouble(dataStr[i * 5 + 4], out refTemperture))//通道1接线1温度值
                                    {
                                        channelData.FirstSwitchStatus = (SwitchStatus)Convert.ToInt32(dataStr[i * 5 + 3]);//通道1接线1状态
                                        channelData.FirstSwitchValue = refTemperture;//通道1接线1温度值
                                    }

                                    if (DataConverter.ICStringToDouble(dataStr[i * 5 + 6], out refTemperture))//通道1接线2温度值
                                    {
                                        channelData.SecondSwitchStatus = (SwitchStatus)Convert.ToInt32(dataStr[i * 5 + 5]);//通道1接线2状态
                                        channelData.SecondSwitchValue = refTemperture;//通道1接线2温度值
                                    }

                                    lstChannelDatas.Add(channelData);
                                }

                                // Published only after every channel has parsed, so a throw
                                // anywhere above leaves the previous list in place.
                                this.CurrentChannelDatas = lstChannelDatas;//Response通道数据
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            //方法到此即结束,不主动结束仪器的输出或其他状态
        }

        /// <summary>
        /// Splits decoded text into records that end at NUL, CR or LF; a run of CR and LF counts as
        /// one terminator and stays at the end of the record. Only records that start with %00 and
        /// contain Ch32 are kept. In "%00;...Ch32...\r\nX" the record closes at the LF because the
        /// next character is X.
        /// </summary>
        private List<string> OperateRecData(byte[] data)
        {
            string checkStr = null;
            List<string> checkStrList = new List<string>();
            string output = this.CommInstance.Settings.Encoding.GetString(data);
            for (int i = 0; i < output.Length; i++)
            {
                if ((output[i] != 0x00) && (output[i] != 0x0d) && (output[i] != 0x0a))
                {
                    checkStr += output[i];
                }
                else
                {
                    checkStr += output[i];
                    // A terminator followed by another CR or LF extends the current record instead
                    // of closing it.
                    if ((i + 1) < output.Length)
                    {
                        if ((output[i + 1] != 0x0d) && (output[i + 1] != 0x0a))
                        {
                            if (checkStr.StartsWith("%00") && checkStr.Contains("Ch32"))
                            {
                                checkStrList.Add(checkStr);
                            }
                            checkStr = null;
                        }
                    }
                    else
                    {
                        // A terminator in the last position closes the final record; if there is
                        // no terminator, the trailing partial text is never added.
                        if (checkStr.StartsWith("%00") && checkStr.Contains("Ch32"))
                        {
                            checkStrList.Add(checkStr);
                        }
                    }
                }

            }
            return checkStrList;
        }

        #endregion
    }
}
