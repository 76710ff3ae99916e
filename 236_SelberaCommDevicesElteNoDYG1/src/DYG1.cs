/*
 * Drives a barometer that replies with comma-separated fields inside angle brackets and can also
 * stream readings on its own. The request/reply commands for the serial number and the unit switch
 * streaming off first through SetSecdOutStatus(false); the ID command does the same. They embed
 * _DeviceID, which stays "000" until a successful IsExist stores the ID that GetDeviceID reads.
 * GetBarometerPressure goes the other way: it turns streaming on with a debug-mode command
 * followed by the output command, then polls the port for up to three one-second passes and keeps
 * the first field of the last line as an hPa value. SecdOutStatus is the shared flag that records
 * which of these two modes the device was last put in.
 */
using System;
using System.Text;
using System.IO.Ports;
using System.Threading;
using System.Net;
using System.Collections.Generic;
using System.Linq;


using Selbera.Comm.Data.Common;
using Selbera.Domain.Mechanics;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Domain;

namespace Selbera.Comm.Devices.ElteNoDYG1
{
    /// <summary>
    /// 华云气压计。
    /// 
    /// SN=华云DYG1，型号：DYG1
    /// <para>
    /// 通信参数：<br></br>
    /// 19200bps，数据位为8bit，1位停止位，无校验，接受缓冲区无需设置。
    /// </para>
    /// <para>
    /// 功能函数编号：<br></br>
    /// 1、							GetModel<br></br>
    /// 2、        GetSerialNumber<br></br>
    /// 3、                         GetDeviceID<br></br>
    /// 4、        GetPressureUnit<br></br>
    /// 5、                         SetPressureUnit<br></br>
    /// 6、                         GetRange<br></br>
    /// </para>
    /// </summary>
    public class DYG1 :SCPIBaseDevice
    {
        //开机后，默认设备的开关为关闭状态
        public bool SecdOutStatus = false;
        //设备当前设备识别码
        private string _DeviceID = "000";
        //当前气压
        public Pressure CurrentPressure;
        /// <summary>单位互转词典。</summary>
        private Dictionary<Unit, string> unitList = new Dictionary<Unit, string>();

        #region 构造函数与析构函数


        /// <summary>
        /// Every constructor ends in ConstructDefaultInfo, which must run only once per instance
        /// because unitList.Add throws on a duplicate key.
        /// </summary>
        public DYG1(IPAddress ipAddress, int port, bool isConnectionOriented) : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }
        public DYG1(IPAddress ipAddress, int port) : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        public DYG1(String serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        public DYG1(String serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None))
        {
            ConstructDefaultInfo();
        }

        public DYG1(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        public DYG1(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }
        /// <summary>
        /// 用于为实例设置默认的通讯参数：用于不能获取通信参数时的默认参数。
        /// 在创建实例的时候，实例通过默认参数进行查找设备。
        /// 构造函数中的 target 通讯实例为空，创建通讯实例目标的时候，也使用默认参数创建。
        /// 后续查找设备期间，实例会修改默认的通讯参数。
        /// </summary>
        private void ConstructDefaultInfo()
        {
            // 为 类 设备向量表赋值
            unitList.Add(PressureUnit.hPa, "1");
            // The values are the numeric unit codes that the device uses in UNIT replies and
            // commands; only these four units can be read or set.
            unitList.Add(PressureUnit.mbar, "2");
            unitList.Add(PressureUnit.mmHg, "3");
            unitList.Add(PressureUnit.inHg, "4");

            // The default link registered here is 19200 bps, 8 data bits, one stop bit and no
            // parity.
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 19200, 8, StopBits.One, Parity.None));

            // 实例基本信息
            Name = "DYG1";
            SN = String.Empty;
            Tag = new Object();

            CmdPostfixs = new Char[] { '\r', '\n' };


            Policy = new iPolicy(1000, 500, 3);
        }
        #endregion

        #region 功能函数
        /// <summary>
        /// Returns "000" until IsExist succeeds, and after that the last ID it read.
        /// </summary>
        public String DeviceID
        {
            get
            {
                return _DeviceID;
            }
        }
        /// <summary>
        /// 设备存在 - IsExist
        /// <para>
        /// 该功能函数为必须实现功能函数。
        /// </para>
        /// </summary>
        /// <returns></returns>
        public override bool IsExist()
        {
            // 获取设备识别码
            iResponse<String> response = GetDeviceID();

            // The stored ID is replaced only after a correct, non-empty reply, so a failed probe
            // keeps the previous ID.
            if (response.IsCorrect && !String.IsNullOrEmpty(response.Result))
            {
                _DeviceID = response.Result;
            }

            return response.IsCorrect && !String.IsNullOrEmpty(response.Result);
        }

        /// <summary>
        /// <para>
        /// 获取序列号。
        /// </para>
        /// </summary>
        /// <returns></returns>
        public iResponse<String> GetSerialNumber()
        {
            // The switch-off result is not checked, so the SN command is sent even if turning
            // streaming off failed.
            if (SecdOutStatus)
            {
                SetSecdOutStatus(false);
            }
            //{SN，Product Category，ID} YTPS 背景大气压
            String commandStr = "SN,YTPS," + _DeviceID;

            iResult result = Execute(commandStr);

            //<001,YTPS,9628-QD43-H021>
            if (result.IsCorrect)
            {
                // A reply such as "<001,YTPS,9628-QD43-H021>" is unwrapped and split into ["001",
                // "YTPS", "9628-QD43-H021"], and the third field becomes the serial number.
                String strData = result.GetResultString().Replace("\r\n", "").Trim();
                if (!string.IsNullOrEmpty(strData) && strData.StartsWith("<")
                    && strData.EndsWith(">"))
                {
                    string[] arr = strData.TrimStart('<').TrimEnd('>').Split(',');
                    //获取结果集中的最后一项
                    if (arr.Length > 2 && !string.IsNullOrEmpty(arr[2]))
                    {
                        return new iResponse<string>(new List<iResult> { result }, arr[2]);
                    }
                }
                // Returned when the brackets are missing or the reply has fewer than three fields
                // or an empty third field.
                return new iResponse<string>(new List<iResult>() { result }, iErrorCode.Fault2001);
            }
            else
                return new iResponse<string>(new List<iResult>() { result }, iErrorCode.Fault0000);
        }

        /// <summary>设置设备的输出状态。</summary>
        /// <param name="isOn">设置设备的输出状态参数。 true为打开，false为关闭。</param>
        /// <returns></returns>
        public bool SetSecdOutStatus(bool isOn)
        {
            //SECDOUT{Product Category，ID}
            //只允许向设备发送一条命令，不然会出现超时的情况
            //--开启设备的调试模式
            if (isOn == true)
            {
                // Switching on takes two commands in order, DEBUGON and then SECDOUTON, each after
                // a 50 ms pause; if DEBUGON fails, SECDOUTON is never sent and the method falls
                // through to return false.
                System.Threading.Thread.Sleep(50);
                iResult debugOnResult = Execute("DEBUGON,YTPS," + _DeviceID);
                //--设备开启成功后，再让其发送数据
                if (debugOnResult.IsCorrect == true)
                {
                    System.Threading.Thread.Sleep(50);
                    iResult result = Execute("SECDOUTON,YTPS," + _DeviceID);

                    if (result.IsCorrect == true)
                    {
                        // The flag becomes true only after the second command succeeds.
                        SecdOutStatus = true;
                    }
                    return result.IsCorrect;
                }
            }
            else
            {
                // Switching off runs the reverse order, SECDOUTOFF and then DEBUGOFF. If
                // SECDOUTOFF succeeds but DEBUGOFF fails, the method returns false and
                // SecdOutStatus stays true, so the next request sends both commands again.
                System.Threading.Thread.Sleep(50);
                iResult secdOutOffResult = Execute("SECDOUTOFF,YTPS," + _DeviceID);
                //--设备关闭成功后，开始关闭调试模式
                if (secdOutOffResult.IsCorrect == true)
                {
                    System.Threading.Thread.Sleep(50);
                    iResult debugOffResult = Execute("DEBUGOFF,YTPS," + _DeviceID);
                    if (debugOffResult.IsCorrect == true)
                    {
                        SecdOutStatus = false;
                    }
                    return debugOffResult.IsCorrect;
                }
            }
            // Reached only when the first command of either pair fails.
            return false;
        }
        /// <summary>
        /// 清空的通讯的缓冲区。
        /// 
        /// <para>
        /// 说明：<br></br>
        /// 设备发送数据的格式为：
        /// &lt;25.0080,00000000,00000002&gt;
        /// </para>
        /// </summary>
        public void Clear()
        {
            // On an open port the buffered bytes are discarded so that older streamed lines are
            // not parsed. A closed port is instead connected, streaming is switched on, and the
            // method waits one second; no buffer is cleared on that path.
            if (CommInstance.IsOpen)
            {
                CommInstance.ClearAllBuffer();
            }
            else
            {
                CommInstance.Connect();
                SetSecdOutStatus(true);
                Thread.Sleep(1000);
            }
        }

        public Pressure GetBarometerPressure()
        {
            Clear();
            //独立接收数据，确保接受前，串口是打开状态
            if (!SecdOutStatus)
            {
                // Covers a port that was already open but not streaming; the one-second wait
                // leaves time for a line to arrive.
                SetSecdOutStatus(true);
                Thread.Sleep(1000);
            }
            
            // Resetting to Empty keeps DataReceived's loop running. Without it, the previous
            // reading would end the loop at once and be returned again. If no pass yields a value,
            // Pressure.Empty is returned, and streaming is left on afterwards.
            CurrentPressure = Pressure.Empty;
            DataReceived();
            return CurrentPressure;
        }
        private void DataReceived()
        {
            // The loop runs at most three passes, each starting with a one-second sleep, so a call
            // can block for about three seconds. It stops as soon as a pass parses a value.
            int recordSum = 0;
            //接收气压方式为：每1秒中，将当前气压通过串口发送到计算机。
            //第一次连接时，默认是关闭状态。
            //也有可能一直未关闭，直接连接设备，也接受数据
            while (CurrentPressure.IsEmpty() && recordSum < 3)
            {
                Thread.Sleep(1000);

                if (CommInstance.Available > 0)
                {
                    byte[] rec = null;
                    //直接接收串口的数据
                    int result = CommInstance.Read(out rec);
                    if (result > 0)
                    {
                        //将字节数据转换成字符串，并按行分隔
                        List<string> strTemps = OperateRecData(rec);
                        // Any exception while parsing is swallowed, and that pass simply yields no
                        // value.
                        try
                        {
                            if (strTemps != null && strTemps.Count > 0)
                            {
                                //最后一个记录
                                string strTemp = strTemps.Last();
                                //每行的格式为：<Status,ID,Current value>或<Status,ID,Version> 
                                if (!string.IsNullOrEmpty(strTemp) && strTemp.StartsWith("<") && strTemp.EndsWith(">"))
                                {
                                    // Only the first field is parsed as the number, e.g.
                                    // "<25.0080,00000000,00000002>" gives 25.0080 hPa; a line
                                    // whose first field is status text such as "OK" fails to parse
                                    // and leaves the pass empty.
                                    string[] strResult = strTemp.TrimStart('<').TrimEnd('>').Split(',');
                                    if (strResult.Length > 1 && !string.IsNullOrEmpty(strResult[0]))
                                    {
                                        if (Double.TryParse(strResult[0], out double temp))
                                        {
                                            //单位是一致的
                                            this.CurrentPressure = new Pressure(temp, PressureUnit.hPa);
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }//接收到正常响应数据

                // The counter advances on every pass, whether data arrived or not.
                recordSum++;
            }//接收定时报文数据
        }

        /// <summary>操作设备返回的数据</summary>
        /// <param name="data">接收到的数据</param>
        /// <returns></returns>
        private List<string> OperateRecData(byte[] data)
        {
            //{Status,ID,Current value}
            //Status - 表示设备的当前状态。 
            //OK: 状态正常
            //Unstable: 设备未稳定
            //Value underflow: 测试值存在最小范围误差（原来的Underflow）
            //Value overflow: 测试值存在最大范围误差（原来的Overflow）
            //Error!: 当前设备错误，请重新启动
            //ID - 设备识别码

            //Current value - 设备当前值，有些指令只会有状态值和识别码，没有当前值。

            List<string> strTemps = new List<string>();
            //当数据长度超过接受缓存区时，实际会返回0x00终结符。此处需要过滤掉。
            string strData = CommInstance.Settings.Encoding.GetString(data).Replace("\0", "");
            // Splitting on CR and LF separately turns each "\r\n" into an empty entry, and the
            // length filter drops those entries along with any line of three characters or fewer,
            // e.g. "OK".
            string[] strLines = strData.Split(new char[] { '\r', '\n' });
            for (int i = 0; i < strLines.Length; i++)
            {
                if (strLines[i].Length > 3)
                {
                    strTemps.Add(strLines[i]);
                }
            }
            return strTemps;  // 返回一个List类型，主要是确保只返回最后一组完整的数据
        }
   

        public iResponse<String> GetModel()
        {
            return new iResponse<string>(new List<iResult>(), "DYG1");
        }

        /// <summary>
        /// The command is a fixed string that does not use _DeviceID, so it can run before any ID
        /// is known. A reply such as "&lt;OK,001,001&gt;" returns the second field, "001".
        /// </summary>
        public iResponse<String> GetDeviceID()
        {

            if (SecdOutStatus)
            {
                SetSecdOutStatus(false);
            }
            //获取识别码
            //ID{Product Category,ID}{New ID}
            String commandStr = "ID,YALL,FFF";

            iResult result = Execute(commandStr);

            //<OK,001,001>
            if (result.IsCorrect)
            {
                String strData = result.GetResultString().Replace("\r\n", "").Trim();
                if (!string.IsNullOrEmpty(strData) && strData.StartsWith("<")
                    && strData.EndsWith(">"))
                {
                    string[] arr = strData.TrimStart('<').TrimEnd('>').Split(',');
                    //获取结果集中的最后一项
                    if (arr.Length > 1 && !string.IsNullOrEmpty(arr[1]))
                    {
                        return new iResponse<string>(new List<iResult> { result }, arr[1]);
                    }
                }
                return new iResponse<string>(new List<iResult>() { result }, iErrorCode.Fault2001);
            }
            else
            {
                return new iResponse<string>(new List<iResult>() { result }, iErrorCode.Fault0000);
            }
        }

        /// <summary>
        /// A reply such as "&lt;OK,001,3&gt;" yields "3", which maps to mmHg; a code not in the
        /// table still returns a correct response, with Unit.unknown.
        /// </summary>
        public iResponse<Unit> GetPressureUnit()
        {
            if (SecdOutStatus)
            {
                SetSecdOutStatus(false);
            }


            //{Product Category, ID, Pressure unit}
            String commandStr = "UNIT,YTPS," + _DeviceID;

            iResult result = Execute(commandStr);

            //<OK,001,3>
            //OK, 001 - 状态,ID
            //3       - 1:hPa 2:mbar 3:mmHg 4:inHg
            if (result.IsCorrect)
            {
                String strData = result.GetResultString().Replace("\r\n", "").Trim();
                if (!string.IsNullOrEmpty(strData) && strData.StartsWith("<")
                    && strData.EndsWith(">"))
                {
                    string[] arr = strData.TrimStart('<').TrimEnd('>').Split(',');
                    //获取结果集中的最后一项
                    if (arr.Length > 2 && !string.IsNullOrEmpty(arr[2]))
                    {
                        return new iResponse<Unit>(new List<iResult> { result }, GetUnitFromXmasUnit(arr[2]));
                    }
                }
                return new iResponse<Unit>(new List<iResult>() { result }, iErrorCode.Fault2001);
            }
            else
                return new iResponse<Unit>(new List<iResult>() { result }, iErrorCode.Fault0000);
        }

        public iResponse<Boolean> SetPressureUnit(Unit unit)
        {
            if (SecdOutStatus)
            {
                SetSecdOutStatus(false);
            }
            // A unit outside the four-entry table returns Fault0000 with an empty iResult and
            // sends nothing, although streaming has already been switched off above. For inHg the
            // command sent is "UNIT,YTPS,<id>,4".
            string strUnit = GetUnitFromXmasUnit(unit);
            if (String.IsNullOrEmpty(strUnit))
                return new iResponse<bool>(new List<iResult>() { new iResult() }, iErrorCode.Fault0000);

            //{Product Category, ID, Pressure unit, clear}
            String commandStr = "UNIT,YTPS," + _DeviceID + "," + strUnit;

            iResult result = Execute(commandStr);

            //<OK,001,T>
            //OK,001  - 状态,ID
            //T       - T: 操作成功 NT：操作失败
            if (result.IsCorrect)
            {
                String strData = result.GetResultString().Replace("\r\n", "").Trim();
                if (!string.IsNullOrEmpty(strData) && strData.StartsWith("<")
                    && strData.EndsWith(">"))
                {
                    string[] arr = strData.TrimStart('<').TrimEnd('>').Split(',');
                    //获取结果集中的最后一项
                    if (arr.Length > 2 && !string.IsNullOrEmpty(arr[2]))
                    {
                        // The value is true only when the third field is exactly "T"; "NT" gives
                        // false while the response itself is still marked correct.
                        return new iResponse<bool>(new List<iResult> { result }, arr[2] == "T");
                    }
                }
                return new iResponse<bool>(new List<iResult>() { result }, iErrorCode.Fault2001);
            }
            else
                return new iResponse<bool>(new List<iResult>() { result }, iErrorCode.Fault0000);
        }

        /// <summary>
        /// Returns a fixed 450–1100 hPa range without querying the device.
        /// </summary>
        public iResponse<PressureRange> GetRange()
        {
            return new iResponse<PressureRange>(new List<iResult>(), new PressureRange(450, 1100, PressureUnit.hPa));
        }


        /// <summary>
        /// Translates a Unit to its device code, or to an empty string if the unit is not one of
        /// the four in the table.
        /// </summary>
        public String GetUnitFromXmasUnit(Unit unit)
        {
            if (unitList.ContainsKey(unit))
                return unitList[unit];
            else
                return "";
        }
        /// <summary>
        /// Translates a device code back to a Unit using case-sensitive string equality; unknown
        /// codes give Unit.unknown.
        /// </summary>
        public Unit GetUnitFromXmasUnit(String unit)
        {
            if (unitList.ContainsValue(unit))
                return unitList.FirstOrDefault(t => t.Value == unit).Key;
            else
                return Unit.unknown;
        }
        #endregion
    }
}
