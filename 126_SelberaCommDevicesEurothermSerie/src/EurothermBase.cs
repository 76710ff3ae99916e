/*
 * Talks to a temperature controller over Modbus RTU: it builds read (0x03) and write (0x10)
 * request frames as hex strings, appends a CRC-16, sends them through the base device's Execute
 * and decodes the replies. Reads go through OnExecute, which checks the reply CRC in
 * ResolveDataStr and hands the 16-bit register value to a per-call lambda. Writes go through
 * OnExecuteCheckError, which judges the reply by its function code. Both retry under ExecuteLock.
 * Register values are fixed-point, so reads divide by and writes multiply by 10^Decimals. The
 * decimal count and the temperature unit are read lazily from the device and cached in fields.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Devices.ModBus;
using Selbera.Comm.Device.Interface;
using Selbera.Domain;
using Selbera.Domain.Thermology;


namespace Selbera.Comm.Devices.EurothermSeries
{
    /// <summary>
    /// 欧陆温控仪型号：3500/2000 
    /// </summary> 
    /// <remarks>
    /// 通信协议为标准 MODBUS(RTU)通信协议。
    /// 数据类型字
    /// 数据值i1 | i0
    /// 字节： 8  |8  |
    /// 2个字节 16位 ≤ Int 16 (-32768~32767)
    ///  
    /// </remarks>
    public class EurothermBase : ModbusBaseDevice, ITemperatureController 
    {
        #region 构造函数

        /// <summary>
        /// Each constructor lets the base set up the transport, then calls ConstructDefaultInfo.
        /// That call replaces the default settings, name and encoding, so it has to run after the
        /// base constructor.
        /// </summary>
        public EurothermBase(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        public EurothermBase(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        public EurothermBase(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// The serial-port-only overload hands the base the same 19200 baud, 8 data bits, one stop
        /// bit, no parity defaults that ConstructDefaultInfo registers.
        /// </summary>
        public EurothermBase(string serialPortName)
            : base(serialPortName,
            new DefaultDeviceCommSettings
            (
            false, false, true, 19200, 8, StopBits.One, Parity.None))
        {
            ConstructDefaultInfo();
        }

        public EurothermBase(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        public EurothermBase(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        private void ConstructDefaultInfo()
        {
            // Registers 19200 baud, 8N1 as the device defaults. It then sets the client's encoding
            // to ASCII and re-applies the client's settings so the encoding change is pushed to
            // the connection.
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings
            (
            false, false, true, 19200, 8, StopBits.One, Parity.None));
            Name = "EurothermBase";
            CommInstance.Settings.Encoding = Encoding.ASCII;
            CommInstance.SetCommSettings(CommInstance.Settings);
        }

        #endregion

        #region ITemperatureController 成员
        /// <summary>
        /// 设备的地址
        /// </summary>
        private int _DeviceAddress = 1;

        /// <summary>
        /// Modbus function codes: 0x03 reads holding registers and 0x10 writes multiple registers.
        /// OnExecuteCheckError and ResolveDataStr recognise replies by these same two codes.
        /// </summary>
        private short _Read = 0x03;
        private short _Write = 0x10;
        /// <summary>
        /// 测量传感器输入值地址
        /// </summary>
        private short PV_ADDR = 1;
        /// <summary>
        /// 目标设置值地址
        /// </summary>
        private short TG_ADDR = 2;
        /// <summary>
        /// 启动/停止地址
        /// </summary>
        private short StAt_ADDR = 23;
        /// <summary>
        ///  设备的单位
        /// </summary>
        private short Unit_ADDR = 516;
        /// <summary>
        ///  温度小数位数地址
        /// </summary>
        private short Decimal_ADDR = 525;
        /// <summary>
        /// Set point low limit address
        /// </summary>
        private short SPLo_ADDR = 112;
        /// <summary>
        /// 设备版本号地址
        /// </summary>
        private short VN_ADDR = 107;
        /// <summary>
        ///  设备类型
        /// </summary>
        private short IT_ADDR = 122;

        /// <summary>
        /// A value of -1 means "not read yet". Decimals treats anything outside 0..3 as unknown and
        /// queries the device again.
        /// </summary>
        private int _decimals = -1;

        /// <summary>
        /// Starts as unknown so that the first use of CurrentUnit reads the unit register.
        /// </summary>
        private Unit _CurrentUnit = Unit.unknown;

        /// <summary>
        /// 温度小数位数
        /// </summary>
        public int Decimals
        {
            get
            {
                // Re-reads the register on every access until a value in 0..3 has been cached. A
                // failed read or an exception is swallowed, and the current field value is
                // returned unchanged.
                if (_decimals < 0 || _decimals > 3)
                {
                    try
                    {
                        var result = GetDecimals();
                        if (result.IsCorrect) _decimals = result.Result;
                    }
                    catch
                    {
                    }
                }
                return _decimals;
            }
        }

        /// <summary>
        /// 温度单位
        /// </summary>
        public Unit CurrentUnit
        {
            get
            {
                // Lazy read: the unit register is queried only while the cached unit is empty.
                // Failures are swallowed, so callers can get the empty unit back.
                if (_CurrentUnit.IsEmpty())
                {
                    try
                    {
                        var result = GetTemperatureUnit();
                        if (result.IsCorrect) _CurrentUnit = result.Result;
                    }
                    catch
                    {
                    }             
                }
                return _CurrentUnit;
            }
        }

        /// <summary>
        /// 初始化设备：读取温度单位和小数位数
        /// </summary>
        public override void Initialize()
        {
            // IsExist reads and caches the unit through CurrentUnit. The decimal count is then
            // read directly and stored, whether or not the read succeeded.
            IsExist();
            _decimals = GetDecimals().Result;
        }

        /// <summary>
        /// 设置设备地址，默认为1
        /// </summary>
        /// <param name="address"></param>
        public void SetAddress(int address)
        {
            // Zero and negative addresses are ignored. The address is written into each frame as
            // two hex digits.
            if (address > 0) _DeviceAddress = address;
        }

        /// <summary>
        /// 得到设备序列号 -- 默认返回设备地址的16进制字符串
        /// 设备不存储序列号 
        /// </summary>
        /// <returns></returns>
        public override string GetSN()
        {
            // For example, address 1 gives "00000001".
            return _DeviceAddress.ToString("X8");
        }

        /// <summary>
        /// 是否存在 
        /// </summary>
        /// <returns></returns>
        public override bool IsExist()
        {
            // Existence is judged by whether the unit register could be read and mapped to C, F or
            // K. On the first call this performs the read and caches the unit.
            return !CurrentUnit.IsEmpty();
        }


        /// <summary>
        /// 设置目标设备温度 
        /// </summary>
        /// <param name="targetT">目标温度</param>
        /// <returns></returns>
        public iResponse SetTargetTemperature(Temperature targetT)
        {
            // If the requested unit differs from the device's, the device unit is switched first.
            // The cache is updated only when that write succeeds, so the conversion below uses
            // whichever unit the device is believed to have.
            if (targetT.Unit != CurrentUnit)
            {
                var result = SetTemperatureUnit(targetT.Unit);
                if (result.IsCorrect) _CurrentUnit = targetT.Unit;
            }

            // Scales to the register's fixed-point form. For example, 25.3 with Decimals = 1 gives
            // 253, which is written to TG_ADDR.
            int value = Convert.ToInt32(targetT.ToUnit(CurrentUnit).Value * Math.Pow(10, Decimals));
          

            int[] writeValue = new int[1] { value };

            byte[] cmd = WriteNWords(TG_ADDR, writeValue);
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 获取当前设备温度
        /// </summary>
        /// <returns></returns>
        public iResponse<Temperature> GetCurrentTemperature()
        {
            // Reads one register at PV_ADDR, for example the frame "010300010001" followed by its
            // CRC for address 1.
            byte[] cmd = ReadNWords(PV_ADDR, 1);
            AnalyseReturnValueHandler_Byte<Temperature> analyseReturnValue = (byte[] returnValue, out Temperature result) =>
            {
                result = Temperature.Empty;
                if (returnValue.Length == 0) return false;
                // The bytes come from ResolveDataStr in BitConverter order, so ToInt16 recovers
                // the signed register value. For example, raw 253 with Decimals = 1 gives 25.3 in
                // the cached unit.
                double value = BitConverter.ToInt16(returnValue, 0) / Math.Pow(10, Decimals); 
                result = new Temperature(value, CurrentUnit);
                return true;
            };
            iResponse<Temperature> resp = OnExecute(analyseReturnValue, cmd);
            return resp;
        }

        /// <summary>
        /// 获取当前设定值
        /// </summary>
        /// <returns></returns>
        public iResponse<Temperature> GetCurrentSetTemperature()
        {
            // Same decoding as GetCurrentTemperature, applied to the set-point register at
            // TG_ADDR.
            byte[] cmd = ReadNWords(TG_ADDR, 1);

            AnalyseReturnValueHandler_Byte<Temperature> analyseReturnValue = (byte[] returnValue, out Temperature result) =>
            {
                result = Temperature.Empty;
                if (returnValue.Length == 0) return false;
                double value = BitConverter.ToInt16(returnValue, 0) / Math.Pow(10, Decimals);
                result = new Temperature(value, CurrentUnit);
                return true;
            };
            iResponse<Temperature> resp = OnExecute(analyseReturnValue, cmd);
            return resp;
        }

        /// <summary>
        /// 开启设备温控功能
        /// </summary>
        /// <returns></returns>
        public virtual iResponse StartControl()
        {
            // Writes 1 to the start/stop register. The call succeeds when the reply carries
            // function code 0x10 (or 0x03).
            int[] writeValue = new int[1] { 1 };
            byte[] cmd = WriteNWords(StAt_ADDR, writeValue);
            iResponse resp = OnExecuteCheckError(cmd);
            return resp;
        }

        /// <summary>
        /// 开启设备的待机模式
        /// </summary>
        /// <returns></returns>
        public iResponse Standby()
        {
            // 将目标温度设置为最低温度
            double _Temperature = 30;
            // The floor is 30 °C. It is raised to the device's set-point low limit when that read
            // succeeds and the limit is higher, for example a limit of 50 gives 50.
            var result = GetTemperatureRangeLow();
            if (result.IsCorrect)
            {
                if (result.Result > _Temperature) _Temperature = result.Result;
            }
            Temperature tempT = new Temperature(_Temperature, TemperatureUnit.C);
            // The value is re-labelled in the cached device unit before being written.
            tempT = Temperature.Parse(tempT.Value, CurrentUnit);
            iResponse setResp = SetTargetTemperature(tempT);
            // A failed set-point write returns right away, so control is started only once the new
            // target has been accepted.
            if (!setResp.IsCorrect) return setResp;

            return StartControl();
        }
        #endregion

        #region 功能查询

        /// <summary>
        /// 获取设备的小数位数
        /// </summary>
        /// <returns></returns>
        public virtual iResponse<int> GetDecimals()
        {
            byte[] cmd = ReadNWords(Decimal_ADDR, 1);
            // The register is returned as the raw signed count. The Decimals property accepts it
            // only when it lies in 0..3.
            AnalyseReturnValueHandler_Byte<int> analyseReturnValue = (byte[] returnValue, out int result) =>
            {
                result = 0;
                if (returnValue.Length == 0) return false;
                result = BitConverter.ToInt16(returnValue, 0);
                return true;
            };
            iResponse<int> resp = OnExecute(analyseReturnValue, cmd);
            return resp;
        }

        /// <summary>
        /// 获取设备的温度单位
        /// </summary>
        /// <returns></returns>
        public virtual iResponse<Unit> GetTemperatureUnit()
        {
            byte[] cmd = ReadNWords(Unit_ADDR, 1);
            AnalyseReturnValueHandler_Byte<Unit> analyseReturnValue = (byte[] returnValue, out Unit result) =>
            {
                result = TemperatureUnit.unknown;
                if (returnValue.Length == 0) return false;
                var retVal = BitConverter.ToInt16(returnValue, 0);
                // Register mapping: 0 is C, 1 is F, 2 is K. Any other value makes the lambda
                // return false, and OnExecute counts that as a failed attempt and retries.
                if (retVal == 0)
                    result = TemperatureUnit.C;
                else if (retVal == 1)
                    result = TemperatureUnit.F;
                else if (retVal == 2)
                    result = TemperatureUnit.K;
                else
                {
                    result = TemperatureUnit.unknown;
                    return false;
                }
                return true;
            };
            iResponse<Unit> resp = OnExecute(analyseReturnValue, cmd);
            return resp;
        }

        /// <summary>
        /// 设置设备的温度单位
        /// </summary>
        /// <param name="unit"> 单位 </param>
        /// <returns></returns>
        public virtual iResponse SetTemperatureUnit(Unit unit)
        {
            int value = -1;
            // Reverse of the mapping in GetTemperatureUnit.
            if (unit.Value == TemperatureUnit.C.Value) value = 0;
            else if (unit.Value == TemperatureUnit.F.Value) value = 1;
            else if (unit.Value == TemperatureUnit.K.Value) value = 2;

            int[] writeValue = new int[1] { value };
            byte[] cmd = WriteNWords(Unit_ADDR, writeValue);
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 获取设备的最低设定温度
        /// </summary>
        /// <returns></returns>
        public iResponse<double> GetTemperatureRangeLow()
        {
            byte[] cmd = ReadNWords(SPLo_ADDR, 1);

            AnalyseReturnValueHandler_Byte<double> analyseReturnValue = (byte[] returnValue, out double result) =>
            {
                result = 0;
                if (returnValue.Length == 0) return false;
                // The low limit is stored with the same fixed-point scaling as temperatures. For
                // example, raw 500 with Decimals = 1 gives 50.0.
                result = BitConverter.ToInt16(returnValue, 0) / Math.Pow(10, Decimals);
                return true;
            };
            iResponse<double> resp = OnExecute(analyseReturnValue, cmd);
            return resp;
        }

        /// <summary>
        /// 获取设备的版本号
        /// </summary>
        /// <returns></returns>
        public virtual string GetVersion()
        {
            byte[] cmd = ReadNWords(VN_ADDR, 1);
            AnalyseReturnValueHandler_Byte<string> analyseReturnValue = (byte[] returnValue, out string result) =>
            {
                result = "";
                try
                {
                    // Reads the register as four hex digits and shows each pair as a decimal
                    // number. For example, 0x0312 gives "V3.12". A pair with a hex letter makes
                    // int.Parse throw, and the attempt then counts as failed.
                    if (returnValue.Length < 2) return false;
                    string str = BitConverter.ToInt16(returnValue, 0).ToString("X4");
                    result = String.Format("V{0}.{1}", int.Parse(str.Substring(0, 2)), int.Parse((str.Substring(2, 2))));

                }
                catch
                {
                    return false;
                }
                return true;
            };
            iResponse<string> resp = OnExecute(analyseReturnValue, cmd);
            // Only the decoded string is returned. Whether the read succeeded is not reported to
            // the caller.
            return resp.Result;
        }

        /// <summary>
        /// 获取设备类型 
        /// </summary>
        /// <returns></returns>
        public virtual string GetDeviceType()
        {
            byte[] cmd = ReadNWords(IT_ADDR, 1);
            AnalyseReturnValueHandler_Byte<string> analyseReturnValue = (byte[] returnValue, out string result) =>
            {
                result = "";
                try
                {
                    if (returnValue.Length < 2)
                        return false;
                    // The type is the raw register shown as four uppercase hex digits. For
                    // example, -1 gives "FFFF".
                    string str = BitConverter.ToInt16(returnValue, 0).ToString("X4");
                    result = str;
                }
                catch
                {
                    return false;
                }
                return true;
            };
            iResponse<string> resp = OnExecute(analyseReturnValue, cmd);
            return resp.Result;
        }

        #endregion


        #region 其他
        /// <summary>
        /// 读取N个字的值
        /// </summary>
        /// <param name="modbusAddress">起始地址</param>
        /// <param name="count">地址个数</param> 
        /// <returns></returns>
        public byte[] ReadNWords(int modbusAddress, int count)
        {
            // Frame layout in hex: address (2 digits), function 03 (2), start register (4),
            // register count (4), then the CRC. For example, address 1, register 1, count 1 gives
            // "010300010001" plus the CRC before conversion to bytes.
            var builder = new StringBuilder();
            builder.Append(_DeviceAddress.ToString("X2"));
            builder.Append(_Read.ToString("X2"));
            builder.Append(modbusAddress.ToString("X4"));
            builder.Append(count.ToString("X4"));
            builder.Append(GetCRC(builder.ToString()));
            return SoftBasic.HexStringToBytes(builder.ToString());
        }

        /// <summary>
        /// 获取 字符数组
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public char[] GetCharArr(string str)
        {
            // Each pair of hex digits becomes one character, for example "3031" gives '0','1'. A
            // trailing odd digit is dropped, and a non-hex pair makes Convert.ToInt32 throw.
            char[] chars = new char[str.Length / 2];
            for (int _charA = 0; _charA < str.Length / 2; _charA++)
            {
                int _charNumb = Convert.ToInt32(
                    str.Substring(_charA * 2, 2), 16);
                chars[_charA] = Convert.ToChar(_charNumb);
            }
            return chars;
        }

        /// <summary>
        /// 写N个字符的值
        /// </summary>
        /// <param name="modbusAddress">起始地址</param>
        /// <param name="values">值数组</param>
        /// <returns></returns>
        public byte[] WriteNWords(int modbusAddress, int[] values)
        {
            // Frame layout in hex: address, function 10, start register, register count, byte
            // count, the values, then the CRC. For example, 250 to register 2 at address 1 gives
            // "01100002000102" + "00FA" + CRC.
            StringBuilder _builder = new StringBuilder();
            _builder.Append(_DeviceAddress.ToString("X2"));
            _builder.Append(_Write.ToString("X2"));
            _builder.Append(modbusAddress.ToString("X4"));
            _builder.Append(values.Count().ToString("X4"));
            // The byte count is two per 16-bit register. Each value is written as four hex
            // characters holding its low 16 bits, so a negative int is sent in two's complement.
            _builder.Append((2 * values.Count()).ToString("X2"));
            for (int i = 0; i < values.Count(); i++)
            {
                _builder.Append(unchecked((ushort)values[i]).ToString("X4"));
            }
            _builder.Append(GetCRC(_builder.ToString()));
            return SoftBasic.HexStringToBytes(_builder.ToString());

        }


        /// <summary>
        /// Hex格式字符串的CRC校验
        /// </summary>
        /// <param name="cmdStr">Hex格式CRC字符串</param>
        /// <returns>校验值</returns>
        public string GetCRC(string cmdStr)
        {
            int count;
            byte[] _data;
            string reStr;
            // An empty or odd-length input yields "", which cannot match a real CRC in
            // ResolveDataStr. A non-hex pair makes byte.Parse throw to the caller, because it sits
            // outside the try.
            if ((string.IsNullOrEmpty(cmdStr)) || (cmdStr.Length % 2 != 0))
                reStr = "";
            else
            {
                count = cmdStr.Length / 2;
                _data = new byte[count];
                for (int i = 0; i < count; i++)
                    _data[i] = byte.Parse(cmdStr.Substring(i * 2, 2), System.Globalization.NumberStyles.AllowHexSpecifier);

                string redStr = "";
                reStr = "";
                if (_data != null && _data.Length != 0)
                {
                    try
                    {
                        // Modbus CRC-16: the register starts at 0xFFFF, each byte is XORed into
                        // the low bits, then it is shifted right eight times and XORed with the
                        // reflected polynomial 0xA001 whenever the bit shifted out is 1.
                        ushort crc16 = 0xFFFF;     //crc寄存器预置为十六进制FFFF, 称此寄存器为CRC寄存器
                        for (int i = 0; i < _data.Length; i++)
                        {
                            crc16 = (ushort)(_data[i] ^ crc16);  //把数据帧的第一个字节的8位移入CRC寄存器的低8位中
                            for (int j = 0; j < 8; j++)
                            {
                                ushort temp = (ushort)(crc16 & 1);
                                crc16 = (ushort)(crc16 >> 1);
                                if (temp == 1)
                                {
                                    crc16 = (ushort)(crc16 ^ 0xA001);
                                }
                            }
                        }

                        // BitConverter uses machine byte order. On little-endian hosts the low CRC
                        // byte comes first, which is the order Modbus RTU frames carry it in.
                        byte[] bytes = BitConverter.GetBytes(crc16);
                        foreach (var item in bytes)
                        {
                            redStr = redStr + item.ToString("X2").ToUpper();
                        }
                        reStr = redStr;

                    }
                    catch
                    {
                        reStr = "";
                    }
                }
            }
            return reStr;
        }
        #endregion

        #region 扩展

        protected iResponse<T> OnExecute<T>(AnalyseReturnValueHandler_Byte<T> analyseReturnValue, byte[] cmd)
        {
            // ExecuteLock keeps request/reply exchanges from overlapping. The trace collects every
            // attempt's raw result so that the response can show all of them.
            lock (ExecuteLock)
            {
                var trace = new List<iResult>();
                iErrorCode errorCode = new iErrorCode();
                int retryIndex = 0;
                while (true)
                {
                    // 操作
                    iResult rtn = this.Execute(new iBinaryCommand(cmd), Policy);
                    trace.Add(rtn);
                    // 解析数据
                    T value;
                    byte[] valueBuf;
                    // 解析返回数据
                    if (ResolveDataStr(rtn.Data, out valueBuf))
                    {

                        // A reply counts as good only when both the CRC/function check and the
                        // caller's lambda succeed. Otherwise the error code records which stage
                        // failed, and the last one is returned.
                        if (analyseReturnValue(valueBuf, out value))
                            return new iResponse<T>(trace, value);
                        else
                            errorCode = new iErrorCode("1", "analyseReturnValue方法解析错误,返回值："+Encoding.ASCII.GetString(rtn.Data,0,rtn.Data.Length));
                    }
                    else
                        errorCode = new iErrorCode("1", "ResolveDataStr方法解析错误");
                    // 重试处理
                    ++retryIndex;
                    // With RetryCount = 2 this makes three attempts in total, with a 500 ms pause
                    // between them.
                    if (retryIndex > RetryCount) break; 
                    //失败处理
                    Thread.Sleep(500);
                }
                return new iResponse<T>(trace, errorCode); 
            }
        }

        protected iResponse OnExecuteCheckError( byte[] cmd)
        {
            // Retries follow the same count as OnExecute, but the pause is RetryTimeSpan.
            lock (ExecuteLock)
            {
                var trace = new List<iResult>();
                iErrorCode _ErrorCode = new iErrorCode();
                int _RetryIndex = 0;
                while (true)
                {
                    // 操作
                    iResult rtn =this. Execute(new iBinaryCommand (cmd), Policy);
                    trace.Add(rtn);
                    // 解析数据  
                    if (rtn.IsCorrect)
                    {
                        bool bReturn = false;
                        try
                        {
                            #region 获取返回功能码
                            string _Str = "";
                            // Turns the reply into hex text so that the function code can be taken
                            // from characters 2-3, the second byte of the frame.
                            for (int i = 0; i < rtn.Data.Length; i++)
                            {
                                _Str += rtn.Data[i].ToString("X2");
                            }
                            string _FunValue = _Str.Substring(2, 2).ToUpper();
                            #endregion

                            #region 解析功能码返回值
                            // Success is decided by the function code alone. A Modbus exception
                            // reply (function code with the high bit set) lands in the default
                            // case and sets error "09".
                            switch (_FunValue)
                            {
                                case ("03"):
                                case ("10"):
                                    bReturn = true;
                                    break;
                                default:
                                    _ErrorCode = new iErrorCode("09", "数据的地址或数据错误");
                                    break;
                            }
                            #endregion
                        }
                        catch {}

                        if (bReturn)
                            return new iResponse(trace);
                    }
                    // 重试处理
                    ++_RetryIndex;
                    if (_RetryIndex > RetryCount)
                        break;
                    //失败处理
                    Thread.Sleep(RetryTimeSpan);
                }
                return new iResponse(trace, _ErrorCode);
            }
        }
        /// <summary>
        /// 从返回的数据中解析出有效值，返回值true代表正确，false代表错误,
        /// Byte[0] 
        /// <para>此为返回的数据格式为：设备地址+功能码+刷新频率+区号+起始地址+单位+数值+CRC</para>
        /// <para>转换为:03 03 Byte[0](单位)Byte[1-2](数值)CRC</para>
        /// <para>转换为:10 10 Byte[0](单位)Byte[1-2](数值)CRC</para>
        /// </summary>
        /// <param name="dataBuf"></param>
        /// <param name="valueBuf"></param>
        /// <returns></returns>
        public bool ResolveDataStr(byte[] dataBuf, out Byte[] valueBuf)
        {
            // The whole reply is handled as uppercase hex text. The last four characters must
            // equal GetCRC of the rest, which also rejects frames shorter than two bytes.
            valueBuf = new byte[2];
            string str = "";
            for (int i = 0; i < dataBuf.Length; i++)
            {
                str += dataBuf[i].ToString("X2");
            }
            int count = str.Length;
            #region 验证检验码
            if (count < 4 || (str.Substring(count - 4, 4) != GetCRC(str.Substring(0, count - 4))))
                return false;
            #endregion
            #region 获取返回功能码
            switch (str.Substring(2, 2))
            {
                case ("03"):
                    {
                        // The third byte is the data byte count, and doubling it gives the number
                        // of hex characters. For example, a byte count of 02 takes "00FA" from
                        // position 6, which parses to 250.
                        count = Convert.ToInt16(str.Substring(4, 2),16) * 2;
                        var returnValue = str.Substring(6, count);
                        try
                        {
                          // Convert.ToInt16 with base 16 reads "FFFF" as -1, and GetBytes stores
                          // the value in the order BitConverter.ToInt16 reads back. Payloads too
                          // long for Int16 throw, and the hex text's ASCII bytes are returned
                          // instead.
                          valueBuf= BitConverter.GetBytes( Convert.ToInt16(returnValue, 16)); 
                        }
                        catch { 
                            valueBuf= Encoding.ASCII.GetBytes(returnValue);
                        }
                    } break;
                case ("10"):
                    {
                        // For a write echo the whole frame is passed on, because write callers
                        // only need the success flag.
                        valueBuf = dataBuf;
                    } break;
                default:
                    // Any other function code, including exception replies, is reported as a parse
                    // failure.
                    return false;
            }
            return true;
            #endregion

        }


        #endregion
    }
}
