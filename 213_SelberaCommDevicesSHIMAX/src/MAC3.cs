/*
 * Drives a temperature controller with Modbus function codes: reads use 0x03 with a register count
 * of one, and writes use 0x06 with one 16-bit value. GetCommandStr builds each frame from the
 * address byte, register number and data bytes, then passes it through SoftCRC16.CRC16. OnExecute
 * and OnExecuteCheckError send a frame under ExecuteLock and retry up to RetryCount extra times.
 * Each reply goes to ResolveDataStr, which pulls out one register value with its two bytes swapped
 * for BitConverter. Each public getter or setter pairs a fixed register with a small handler that
 * turns those two bytes into a string, number, unit or Temperature, and the controller's unit is
 * read lazily and cached in _unit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selbera.Comm.Core;
using Selbera.Comm.Commander;
using Selbera.Comm.Device.Interface;
using Selbera.Comm.Devices.ModBus;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using System.Net;
using System.IO.Ports;
using System.Threading;

namespace Selbera.Comm.Devices.SHIMAX
{
    /// <summary>
    /// 温度控制器，型号为：MAC3
    /// </summary>
    public class MAC3 : BaseDevice, ITemperatureController
    {
        // 设备地址。
        private readonly string DeviceAddress = "01";

        // 温度值单位。
        private Unit _unit = Unit.unknown;

        // 温度值小数点位数。
        private int _decimals = 0;

        #region [构造函数]

        /// <summary>
        /// 温度控制器
        /// </summary>
        /// <param name="ipAddress">IP地址</param>
        /// <param name="port">端口号</param>
        /// <param name="isConnectionOriented">传输协议类型</param>
        public MAC3(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 温度控制器
        /// </summary>
        /// <param name="ipAddress">IP地址</param>
        /// <param name="port">端口号</param>
        public MAC3(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 温度控制器
        /// </summary>
        /// <param name="serialPortName">串口名称</param>
        /// <param name="baudrate">波特率</param>
        /// <param name="databits">数据位</param>
        /// <param name="stopBits">停止位</param>
        /// <param name="parity">效验位</param>
        public MAC3(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 温度控制器
        /// </summary>
        /// <param name="serialPortName">串口名称</param>
        public MAC3(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None))
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 温度控制器
        /// </summary>
        /// <param name="settings">通讯设置</param>
        public MAC3(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 温度控制器
        /// </summary>
        /// <param name="commInstance">通讯实例</param>
        public MAC3(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 初始化器件通讯方式
        /// </summary>
        /// <returns></returns>
        private void ConstructDefaultInfo()
        {
            // Every constructor ends here, so 9600 baud, 8 data bits, one stop bit and no parity
            // are registered as the default settings whichever constructor was used.
            this.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None));
            this.Name = "ConST40012";
            // The hex string "01" parses to byte 1, which GetCommandStr puts first in every frame
            // as the device address.
            deviceAddress = Convert.ToByte(DeviceAddress, 16);
            // ASCII is set on the current settings object, and that object is then handed back to
            // SetCommSettings.
            CommInstance.Settings.Encoding = Encoding.ASCII;
            CommInstance.SetCommSettings(CommInstance.Settings);
        }
        #endregion

        #region [公共属性和方法]

        /// <summary>
        /// 温度控制器的SN号
        /// </summary>
        public string sn { get; set; }

        /// <summary>
        /// 温度控制器的版本信息
        /// </summary>
        public string version { get; set; }

        /// <summary>
        /// 温度控制器的温度值单位
        /// </summary>
        public Unit unit
        {
            get
            {
                // Only an unknown unit triggers a device read, so once a Celsius or Fahrenheit
                // answer is cached no further traffic occurs. Exceptions are swallowed, and a
                // failed read leaves _unit unknown, so the next access queries the device again.
                if (_unit.IsEmpty())
                {
                    try
                    {
                        var tempUnit = this.GetTemperatureUnit();
                        // A reply other than 0 or 1 still counts as correct but carries unknown,
                        // which keeps the cache empty.
                        if (tempUnit.IsCorrect)
                            _unit = tempUnit.Result;
                    }
                    catch { }
                }
                return _unit;
            }
        }

        /// <summary>
        /// 温度控制器的温度值小数点位数
        /// </summary>
        public int decimals
        {
            // Nothing in this class assigns _decimals, so this returns 0 and SetTargetTemperature
            // rounds to whole numbers.
            get { return this._decimals; }
        }

        /// <summary>
        /// 温度控制器设备地址
        /// </summary>
        public byte deviceAddress
        {
            // Set from DeviceAddress during construction; changing it alters the first byte of
            // every later frame.
            get;
            set;
        }

        #endregion

        #region [实现基类数据发送抽象方法]

        /// <summary>
        /// 得到数据内容字节流
        /// </summary>
        /// <param name="isRead">是否为读数据</param>
        /// <param name="count">读取数据个数</param>
        /// <param name="data">数据</param>
        /// <returns></returns>
        private byte[] GetDataBytes(bool isRead, byte count, short data)
        {
            // The read payload is the register count as a big-endian 16-bit number with high byte
            // 0. The write payload is the value itself, high byte first: 250 (0x00FA) gives {0x00,
            // 0xFA} and -5 gives {0xFF, 0xFB}.
            if (isRead)
            {
                return new byte[] { 0x00, count };
            }
            else
            {
                return new byte[] { (byte)(data >> 8), (byte)data };
            }
        }

        /// <summary>
        /// 得到命令字符串
        /// </summary>
        /// <param name="isRead">是否为读数据</param>
        /// <param name="cmdCode">命令代码</param>
        /// <param name="data">数据</param>
        /// <returns></returns>
        private byte[] GetCommandStr(bool isRead, ushort cmdCode, byte[] data)
        {
            List<byte> temp = new List<byte>();
            temp.Add(deviceAddress);
            // Function 0x03 reads holding registers and 0x06 writes a single register, and the
            // register number follows high byte first, so 0x0300 becomes 0x03, 0x00.
            byte tempByte = isRead ? (byte)0x03 : (byte)0x06;
            temp.Add(tempByte);
            temp.Add((byte)(cmdCode >> 8));
            temp.Add((byte)cmdCode);
            // data must already be the two-byte payload from GetDataBytes, and its bytes are
            // appended unchanged.
            temp.AddRange(data);
            // The frame so far is handed to SoftCRC16.CRC16, and its output is what the caller
            // sends.
            var com = SoftCRC16.CRC16(temp.ToArray());
            return com.ToArray();
        }

        /// <summary>
        /// 得到命令字符串
        /// </summary>
        /// <param name="isRead">是否为读数据</param>
        /// <param name="cmdCode">命令代码</param>
        /// <returns></returns>
        private byte[] GetCommandStr(bool isRead, ushort cmdCode)
        {
            // Builds a frame for one register with a count of one; for register 0x0100 at address
            // 1 the bytes before the checksum step are 01 03 01 00 00 01.
            List<byte> temp = new List<byte>();
            temp.Add(deviceAddress);
            byte tempByte = isRead ? (byte)0x03 : (byte)0x06;
            temp.Add(tempByte);
            temp.Add((byte)(cmdCode >> 8));
            temp.Add((byte)cmdCode);
            temp.AddRange(GetDataBytes(isRead, 1, 0));
            var com = SoftCRC16.CRC16(temp.ToArray());
            return com.ToArray();
        }

        /// <summary>
        /// 解析返回数据流
        /// </summary>
        /// <param name="dataBuf"></param>
        /// <param name="valueBuf"></param>
        /// <returns></returns>
        public bool ResolveDataStr(byte[] dataBuf, out byte[] valueBuf)
        {
            //返回值：
            valueBuf = new byte[2];

            // Five bytes is the shortest reply accepted. Any other function code, including an
            // exception reply, falls through to false with valueBuf left as two zero bytes.
            if (dataBuf.Length >= 5)
            {
                byte readCmd = dataBuf[1];
                if (readCmd == 0x03)
                {
                    // A 0x03 reply is laid out as address, function, byte count, data, checksum.
                    // Only the first two data bytes are kept, so the code expects a byte count of
                    // at least two.
                    byte tempCount = dataBuf[2];
                    byte[] tempResult = new byte[tempCount];
                    System.Array.Copy(dataBuf, 3, tempResult, 0, tempResult.Length);
                    // The bytes are swapped so BitConverter.ToInt16 on a little-endian machine
                    // reads the big-endian register. Example: a reply of 01 03 02 00 FA gives
                    // {0xFA, 0x00}, which reads as 250.
                    valueBuf = new byte[2] { tempResult[1], tempResult[0] };
                    return true;
                }
                else if (readCmd == 0x06)
                {
                    // A 0x06 reply echoes the request: address, function, register high and low,
                    // then the written value at offsets 4 and 5. That value is copied and swapped
                    // as for a read.
                    valueBuf = new byte[2]; //先初始化为空值;
                    byte[] tempResult = new byte[2];
                    //从4开始获取指令的值
                    System.Array.Copy(dataBuf, 4, tempResult, 0, tempResult.Length);
                    valueBuf = new byte[2] { tempResult[1], tempResult[0] };
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region [重写基类方法]

        /// <summary>
        /// 重写基类的OnExecute方法，用以得到设备上执行命令后返回的内容字符串，不会报错且只会返回有效数据区域的数据内容
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="analyseReturnValue">结果分析器</param>
        /// <param name="cmd">命令代码</param>
        /// <returns>返回值是设备上执行命令后返回的内容字符串</returns>
        protected iResponse<T> OnExecute<T>(AnalyseReturnValueHandler_Byte<T> analyseReturnValue, byte[] cmd)
        {
            // Whole request and retry cycles are serialised on ExecuteLock. C# locks are
            // reentrant, so a handler on the same thread that reads unit can call back in without
            // blocking.
            lock (ExecuteLock)
            {
                //执行结果列表
                List<iResult> results = new List<iResult>();
                iErrorCode errorCode = new iErrorCode();

                //发送执行命令
                int times = 0;
                while (true)
                {
                    //发送执行命令
                    var result = this.Execute(new iBinaryCommand(cmd), Policy);
                    // Every attempt is recorded, so the response carries the full history of tries
                    // whether it succeeds or fails.
                    results.Add(result);

                    //分解出通讯协议中有用的字符串区
                    byte[] dataNotProtocol;
                    // The transport result's IsCorrect is not checked here; success depends only
                    // on the reply parsing and the handler accepting it.
                    if (ResolveDataStr(result.Data, out dataNotProtocol))
                    {
                        //解析返回值数据
                        T temp;
                        if (analyseReturnValue(dataNotProtocol, out temp))
                            return new iResponse<T>(results, temp); //解析OK！所以，供外面调用的返回值是成功的！
                    }
                    // Reaching this line means the reply could not be split or the handler
                    // rejected it.
                    errorCode = iErrorCode.Fault3001;

                    times++;
                    // times counts failed attempts, so RetryCount 2 gives three sends with two 300
                    // ms pauses before giving up.
                    if (times > RetryCount) //重试最大次数退出
                    {
                        break;
                    }
                    else//睡眠一段时间后，进行重试
                    {
                        System.Threading.Thread.Sleep(300);
                    }
                }

                return new iResponse<T>(results, errorCode);
            }
        }

        /// <summary>
        /// 重写基类的OnExecuteCheckError方法，用以得到设备上执行命令后是否执行成功
        /// </summary>
        /// <param name="cmd">命令代码</param>
        /// <returns>返回值用于监测设备是否执行命令报错</returns>
        protected iResponse OnExecuteCheckError(byte[] cmd)
        {
            lock (ExecuteLock)
            {
                //执行结果列表
                List<iResult> results = new List<iResult>();
                iErrorCode errorCode = new iErrorCode();

                //发送执行命令
                int times = 0;
                while (true)
                {
                    //发送执行命令
                    var result = this.Execute(new iBinaryCommand(cmd), Policy);
                    results.Add(result);

                    //分解出通讯协议中有用的字符串区
                    byte[] dataNotProtocol;
                    // Only the reply's shape is checked and its value is discarded, so any
                    // well-formed 0x03 or 0x06 reply counts as success.
                    if (result.IsCorrect && ResolveDataStr(result.Data, out dataNotProtocol))
                        return new iResponse(results); //解析OK！所以，供外面调用的返回值是成功的！

                    //Response是错误的
                    times++;
                    if (times > RetryCount) //重试最大次数退出
                    {
                        break;
                    }
                    else//睡眠一段时间后，进行重试
                    {
                        // The pause here is RetryTimeSpan rather than the fixed 300 ms used by
                        // OnExecute.
                        System.Threading.Thread.Sleep(RetryTimeSpan);
                    }
                }

                // errorCode is never reassigned in this method, so a failure returns the
                // default-constructed iErrorCode together with all attempts.
                return new iResponse(results, errorCode);
            }
        }

        #endregion

        #region [ITemperatureController 成员]
        /// <summary>
        /// 得到SN号
        /// </summary>
        /// <returns></returns>
        public override string GetSN()
        {
            // The two registers are joined with a dot, but only when 0x44 is read successfully. A
            // register whose read fails is left out.
            byte[] addrs = { 0x44, 0x45 };
            AnalyseReturnValueHandler_Byte<string> handler = (byte[] returnValue, out string result) =>
            {
                result = string.Empty;
                if (returnValue.Length == 0)
                    return false;
                // ResolveDataStr swaps the bytes, so a register holding 0x41 0x42 decodes here as
                // "BA", and each register contributes two characters.
                result = Encoding.ASCII.GetString(returnValue, 0, returnValue.Length);
                return true;
            };
            // sn is cleared first, so if every register fails the property also ends up empty.
            sn = "";
            foreach (byte addr in addrs)
            {
                byte[] cmd = this.GetCommandStr(true, addr);
                var result = this.OnExecute(handler, cmd);
                if (result.IsCorrect)
                {
                    sn += result.Result;
                    if (addr == 0x44)
                        sn += ".";
                }
            }
            return sn;
        }

        /// <summary>
        /// 得到版本信息
        /// </summary>
        /// <returns></returns>
        public string GetVersion()
        {
            // Four registers are concatenated in order with no separator, and failed reads are
            // skipped.
            byte[] addrs = { 0x46, 0x47, 0x48, 0x49 };
            AnalyseReturnValueHandler_Byte<string> handler = (byte[] returnValue, out string result) =>
            {
                result = string.Empty;
                if (returnValue.Length == 0)
                    return false;
                result = Encoding.ASCII.GetString(returnValue, 0, returnValue.Length);
                return true;
            };
            version = "";
            foreach (byte addr in addrs)
            {
                byte[] cmd = this.GetCommandStr(true, addr);
                var result = this.OnExecute(handler, cmd);
                if (result.IsCorrect)
                    version += result.Result;
            }
            return version;
        }

        /// <summary>
        /// 温度控制器是否存在。注意，此方法是同步的，耗时较长！
        /// </summary>
        public override bool IsExist()
        {
            // This may cost a full retry cycle on register 0x0704 when the unit is not cached yet.
            // It returns true only once the controller has reported 0 or 1.
            return !this.unit.IsEmpty();
        }

        /// <summary>
        /// 设置目标温度
        /// </summary>
        /// <param name="targetT"></param>
        /// <returns></returns>
        public iResponse SetTargetTemperature(Temperature targetT)
        {
            //首先根据温度控制器的单位与传入的温度架构的单位进行判断如果待设置的单位与控制器的单位不一致则需要设置控制器的温度值单位
            if (this.unit.IsEmpty()) //单位获取之前为止
            {
                // The unit getter has already tried reading the device. Only when that gave
                // nothing is the target's own unit written, and it is cached on success.
                var r = SetTemperatureUnit(targetT.Unit);
                if (r.IsCorrect)
                {
                    _unit = targetT.Unit;
                }
                else
                {
                    _unit = Unit.unknown;
                }
            }

            //将传入的温度架构的温度值保留配置的小数点位数并转换为控制器单位的温度值数值型
            Unit targetUnit = _unit.IsEmpty() ? TemperatureUnit.C : _unit;
            // An unknown unit falls back to Celsius. Example: 25.6 °C with decimals 0 rounds to
            // 26, which goes to register 0x0300 as 0x00 0x1A. Convert.ToInt16 throws
            // OverflowException outside -32768 to 32767.
            var value = Math.Round(targetT.ToUnit(targetUnit).Value, this.decimals);
            byte[] cmd = this.GetCommandStr(false, 0x0300, this.GetDataBytes(false, 1, Convert.ToInt16(value)));
            return this.OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 获取当前温度
        /// </summary>
        /// <returns></returns>
        public iResponse<Temperature> GetCurrentTemperature()
        {
            // Register 0x0100 holds the measured value, and the raw 16-bit number is used as the
            // temperature with no decimal scaling.
            byte[] cmd = this.GetCommandStr(true, 0x0100);
            AnalyseReturnValueHandler_Byte<Temperature> handler = (byte[] returnValue, out Temperature result) =>
            {
                result = Temperature.Empty;
                if (returnValue.Length == 0)
                    return false;
                double value = BitConverter.ToInt16(returnValue, 0);
                // this.unit may itself query register 0x0704 while ExecuteLock is held, which
                // works because the lock is reentrant.
                result = new Temperature(value, this.unit);
                return true;
            };
            return this.OnExecute(handler, cmd);
        }

        /// <summary>
        /// 获取当前设定的温度
        /// </summary>
        /// <returns></returns>
        public iResponse<Temperature> GetCurrentSetTemperature()
        {
            // Register 0x0101 is the set point, and unlike the measured value it is always
            // labelled Celsius whatever unit the controller uses.
            byte[] cmd = this.GetCommandStr(true, 0x0101);
            AnalyseReturnValueHandler_Byte<Temperature> handler = (byte[] returnValue, out Temperature result) =>
            {
                result = Temperature.Empty;
                if (returnValue.Length == 0)
                    return false;
                double value = BitConverter.ToInt16(returnValue, 0);
                result = new Temperature(value, TemperatureUnit.C);
                return true;
            };
            return this.OnExecute(handler, cmd);
        }

        /// <summary>
        /// 打开温度控制器温度控制功能
        /// </summary>
        /// <returns></returns>
        public iResponse StartControl()
        {
            // Writing 0 to register 0x0186 starts control, and Standby writes 1; no local state is
            // kept.
            byte[] cmd = this.GetCommandStr(false, 0x0186, this.GetDataBytes(false, 1, 0x0000));
            return this.OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 关闭温度控制器温度控制功能
        /// </summary>
        /// <returns></returns>
        public iResponse Standby()
        {
            byte[] cmd = this.GetCommandStr(false, 0x0186, this.GetDataBytes(false, 1, 0x0001));
            return this.OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 获取温度控制器上温度值小数点位数
        /// </summary>
        /// <returns></returns>
        public iResponse<int> GetDecimals()
        {
            // Register 0x0707 is read and returned as is; the result is not stored in _decimals.
            byte[] cmd = this.GetCommandStr(true, 0x0707);
            AnalyseReturnValueHandler_Byte<int> handler = (byte[] returnValue, out int result) =>
            {
                result = 0;
                if (returnValue.Length == 0)
                    return false;
                result = BitConverter.ToInt16(returnValue, 0);
                return true;
            };
            return this.OnExecute(handler, cmd);
        }

        /// <summary>
        /// 获取温度控制器当前设置的温度值单位
        /// </summary>
        /// <returns></returns>
        public iResponse<Unit> GetTemperatureUnit()
        {
            byte[] cmd = this.GetCommandStr(true, 0x0704);
            AnalyseReturnValueHandler_Byte<Unit> handler = (byte[] returnValue, out Unit result) =>
            {
                result = TemperatureUnit.unknown;
                if (returnValue.Length == 0)
                    return false;
                // 0 means Celsius and 1 Fahrenheit. Any other value still returns true but leaves
                // the result unknown.
                short value = BitConverter.ToInt16(returnValue, 0);
                if (value == 0)
                    result = TemperatureUnit.C;
                else if (value == 1)
                    result = TemperatureUnit.F;
                return true;
            };
            return this.OnExecute(handler, cmd);
        }

        /// <summary>
        /// 设置温度控制器温度单位
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public iResponse SetTemperatureUnit(Unit unit)
        {
            // Only C and F map to register values; any other unit returns a new iResponse without
            // contacting the device. _unit is not updated here, because SetTargetTemperature
            // caches it itself.
            int word = -1;
            if (unit.Value == TemperatureUnit.C.Value)
                word = 0;
            else if (unit.Value == TemperatureUnit.F.Value)
                word = 1;
            else
                return new iResponse();
            byte[] cmd = this.GetCommandStr(false, 0x0704, this.GetDataBytes(false, 1, (short)word));
            return this.OnExecuteCheckError(cmd);
        }

        #endregion

    }
}
