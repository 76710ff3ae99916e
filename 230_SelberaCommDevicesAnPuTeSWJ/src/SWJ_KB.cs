/*
 * Reads temperatures from a two-channel recorder over TCP or a serial port. Every constructor
 * passes its transport settings to BaseDevice and then calls ConstructDefaultInfo, which sets
 * defaults and the call policy. GetTemperature clamps the channel, sends one binary command, then
 * lets DataReceived poll the link and parse the reply text. In its finally block it always sends a
 * second command. IsExist reuses GetTemperature on channel 1.
 */
using System;
using System.Linq;
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Collections.Generic;
using System.Text;

using Selbera.Domain;
using Selbera.Domain.Thermology;

using Selbera.Comm.Core;
using Selbera.Comm.Commander;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.AnPuTeSWJ
{
    /// <summary>
    /// 昂坡记录仪
    /// </summary>
    public class SWJ_KB : BaseDevice
    {
        /// <summary>
        /// 通过TCP传参初始化实例
        /// </summary>
        /// <param name="ipAddress">IP</param>
        /// <param name="port">端口</param>
        public SWJ_KB(IPAddress ipAddress, Int32 port, Boolean isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            // ConstructDefaultInfo runs after the base constructor, so the defaults it sets apply
            // on top of whichever transport this overload chose.
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 通过TCP传参初始化实例
        /// </summary>
        /// <param name="ipAddress">IP</param>
        /// <param name="port">端口</param>
        public SWJ_KB(IPAddress ipAddress, Int32 port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 通过串口参数初始化实例
        /// </summary>
        /// <param name="serialPortName">串口名称</param>
        /// <param name="baudrate">波特率</param>
        /// <param name="databits">数据位</param>
        /// <param name="stopBits">停止位</param>
        /// <param name="parity">校检位</param>
        public SWJ_KB(String serialPortName, Int32 baudrate, Int32 databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 通过串口参数初始化实例
        /// </summary>
        /// <param name="serialPortName">串口名称</param>
        public SWJ_KB(String serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 19200, 8, StopBits.One, Parity.None))
        {
            // This overload passes the same serial defaults that ConstructDefaultInfo registers:
            // 19200 baud, 8 data bits, one stop bit and no parity.
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 通过参数初始化实例
        /// </summary>
        /// <param name="settings">参数</param>
        public SWJ_KB(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }        

        /// <summary>
        /// 构造默认信息
        /// </summary>
        private void ConstructDefaultInfo()
        {
            this.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 19200, 8, StopBits.One, Parity.None));

            this.Name = "SWJ_KB";
            this.SN = String.Empty;
            this.Tag = new Object();

            this.Policy = new iPolicy(2000, 100, 3);
        }

        #region   实现BaseDevice

        public override Boolean IsExist()
        {
            // The device counts as present only if a full reading of channel 1 succeeds, so a
            // missing device can take about three seconds of polling to report false.
            return GetTemperature(1).IsCorrect;
        }

        #endregion

        /// <summary>
        /// 是否为多通道
        /// </summary>
        public Boolean IsMultiChannel
        {
            get { return true; }
        }
        
        /// <summary>
        /// 获取温度值
        /// </summary>
        public iResponse<Temperature> GetTemperature(Int32 channelNo)
        {
            iResult sendResult = new iResult();
            try
            {
                // Out-of-range channels are clamped rather than rejected. For example, 0 reads
                // channel 1 and 5 reads channel 2.
                channelNo = ChannelNoFiltration(channelNo);
                                
                sendResult = this.Execute(new iBinaryCommand("A0".HexStringToBytes()));

                if (sendResult.IsCorrect)
                {
                    Double data;

                    // The reply is not taken from Execute's result. DataReceived reads it straight
                    // from CommInstance after the command has gone out.
                    Boolean isOk = DataReceived(channelNo, out data);

                    if (isOk)
                    {
                        Temperature temperature = new Temperature(data, Unit.Parse(1001));

                        return new iResponse<Temperature>(new List<iResult>() { sendResult }, temperature); 
                    }
                   
                    // Fault2001 marks a command that was sent but whose reply held no parsable
                    // value for the channel.
                    return new iResponse<Temperature>(new List<iResult>() { sendResult }, iErrorCode.Fault2001);                    
                }

                this.Execute(new iBinaryCommand("AF".HexStringToBytes()));
                // Fault0000 is returned when the send fails here, and also for any exception
                // caught below.
                return new iResponse<Temperature>(new List<iResult>() { sendResult }, iErrorCode.Fault0000);                
            }
            catch
            {
                return new iResponse<Temperature>(new List<iResult>() { sendResult }, iErrorCode.Fault0000);
            }
            finally
            {
                // The finally block sends this command on every path. Its result is not part of
                // the response already chosen for return.
                sendResult = this.Execute(new iBinaryCommand("AF".HexStringToBytes()));
            }                                      
        }

        /// <summary>
        /// 过滤收到的数据
        /// </summary>
        private Boolean DataReceived(Int32 channelNo, out Double data)
        {
            // There are up to three rounds, each starting with a one-second sleep, so a missing
            // reply costs about three seconds.
            Int32 k = 0;

            String def1 = "\uE4DA";
            String def2 = ((Char)0x003f).ToString();

            while (k < 3)
            {
                Thread.Sleep(1000);

                if (this.CommInstance.Available > 0)
                {
                    Byte[] bytes = new Byte[0];

                    int len = this.CommInstance.Read(out bytes);

                    if (len > 0)
                    {
                        // The bytes are decoded with the link's configured encoding, and NUL
                        // characters are removed before any parsing.
                        String str = this.CommInstance.Settings.Encoding.GetString(bytes).Replace(((Char)0x0000).ToString(), "");

                        try
                        {
                            str = str.Replace(def1, "").Replace(def2, "");

                            // The text is split on a single separator character into fields.
                            // LastOrDefault picks the last field carrying the channel tag, so a
                            // buffer holding several readings yields the newest one.
                            List<String> lst = str.Split(((Char)0x2170)).ToList();

                            String idx = String.Empty;

                            if (channelNo == 1)
                                idx = lst.LastOrDefault(t => t.Contains("AN"));
                            else
                                idx = lst.LastOrDefault(t => t.Contains("BN"));
                            
                            if (!String.IsNullOrEmpty(idx))
                            {
                                // The value is the text after the first 'N'. For example, the
                                // field "AN23.5" gives "23.5", which ICStringToDouble must then
                                // parse for success.
                                String txt = idx.Split('N')[1];
                              
                                if (iAnalyzer.ICStringToDouble(txt, out data))
                                    return true;
                            }
                        }
                        catch { }
                    }
                }

                // A round with nothing available, an empty read, a missing tag or a failed parse
                // simply moves on to the next round.
                k += 1;
            }

            // After three unsuccessful rounds, data is set to NaN and the caller receives false.
            data = Double.NaN;

            return false;
        }

        /// <summary>
        /// 修正通道号
        /// </summary>
        private Int32 ChannelNoFiltration(Int32 channelNo)
        {
            // Channel 1 is tagged "AN" and every other channel is tagged "BN", so clamping keeps
            // callers inside these two cases.
            if (channelNo < 1)
                channelNo = 1;
            else if (channelNo > 2)
                channelNo = 2;

            return channelNo;
        }
    }
}
