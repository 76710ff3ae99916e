/*
 * Holds the controller logic shared by MAC50 and MAP6, which derive from it and add only
 * constructors plus their own name and default settings. Each operation builds a request with the
 * inherited GetCommandStr and GetDataBytes and sends it through OnExecute, which decodes the reply
 * with a handler, or through OnExecuteCheckError, which only reports success. Decimal places and
 * temperature unit are read from the device on first use and cached. Those cached values then
 * scale and label every temperature read or written, so a wrong cached value affects all later
 * conversions. Control state and output ratio are kept only locally, and Initialize picks the
 * start-character format by probing the unit.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Text;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Device.Interface;
using Selbera.Comm.Devices.SHIMAX.Base;
using Selbera.Comm.Devices.SHIMAX.Data;
using Selbera.Domain;
using Selbera.Domain.Thermology;

namespace Selbera.Comm.Devices.SHIMAX
{
    /// <summary>
    /// 系列温度控制器（MAC50系列，MAP6系列）的基类【以后对其它系列的温度控制器需要做相应修改】
    /// </summary>
    public class ShimaxCommonController : SHIMAX_Base, ITemperatureController
    {
        #region [全局属性]

        //温度值小数点位数
        private int _decimals = -1;

        //温度值单位
        private Unit _CurrentUnit = Unit.unknown;

        //当前温度控制器的状态为工作状态还是待机状态
        private ControlModel _ControlState = ControlModel.Standby;

        //当前温度控制器的电流输出量占比
        private double _PWM = 100;

        #endregion

        #region [构造函数]

        /// <summary>
        /// 温控器
        /// </summary>
        /// <param name="ipAddress">IP地址</param>
        /// <param name="port">端口号</param>
        /// <param name="isConnectionOriented">传输协议类型</param>
        public ShimaxCommonController(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 温控器
        /// </summary>
        /// <param name="ipAddress">IP地址</param>
        /// <param name="port">端口号</param>
        public ShimaxCommonController(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 温控器
        /// </summary>
        /// <param name="serialPortName">串口名称</param>
        /// <param name="baudrate">波特率</param>
        /// <param name="databits">数据位</param>
        /// <param name="stopBits">停止位</param>
        /// <param name="parity">效验位</param>
        public ShimaxCommonController(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 温控器
        /// </summary>
        /// <param name="serialPortName">串口名称</param>
        public ShimaxCommonController(string serialPortName)
            : base(serialPortName)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 温控器
        /// </summary>
        /// <param name="settings">通讯设置</param>
        public ShimaxCommonController(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 温控器
        /// </summary>
        /// <param name="commInstance">通讯实例</param>
        public ShimaxCommonController(ICommClient commInstance)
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
            // Every constructor ends here. MAC50 and MAP6 then run their own private version
            // afterwards, which overwrites Name.
            this.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None));
            this.Name = "SHIMAX_Controller";
            // ASCII is set on the current settings, which are then handed back to SetCommSettings.
            CommInstance.Settings.Encoding = Encoding.ASCII;
            CommInstance.SetCommSettings(CommInstance.Settings);
        }
        #endregion

        #region [公共属性和方法]

        /// <summary>
        /// 温度值小数点位数
        /// </summary>
        public int Decimals
        {
            get
            {
                // -1 marks a value not yet read, and any value outside 0 to 3, such as a reply of
                // 5, triggers a fresh read on every access. Exceptions are swallowed, and a failed
                // read keeps -1, so callers then scale by 10^-1 = 0.1.
                if (_decimals < 0 || _decimals > 3)
                {
                    try
                    {
                        var tempDis = this.GetDecimals();
                        if (tempDis.IsCorrect)
                            _decimals = tempDis.Result;
                    }
                    catch { }
                }
                return this._decimals;
            }
        }

        /// <summary>
        /// 温度值单位
        /// </summary>
        public Unit CurrentUnit
        {
            get
            {
                // Only an unknown unit triggers a read of register 0x0704. A failed or
                // unrecognised reply leaves it unknown, so the next access asks again.
                if (_CurrentUnit.IsEmpty())
                {
                    try
                    {
                        var tempUnit = this.GetTemperatureUnit();
                        if (tempUnit.IsCorrect)
                            _CurrentUnit = tempUnit.Result;
                    }
                    catch { }
                }
                return this._CurrentUnit;
            }
        }

        /// <summary>
        /// 当前控制器的状态
        /// </summary>
        public ControlModel ControlState
        {
            // Kept locally only: StartControl, Standby and SetControlModel update it after a
            // successful write, and the setter changes it with no device traffic.
            get { return _ControlState; }
            set { _ControlState = value; }
        }

        /// <summary>
        /// 当前温度控制器的电流输出量占比
        /// </summary>
        public double PWM
        {
            // Holds the percentage passed to SetPWM, not the value sent to the device; it starts
            // at 100.
            get { return _PWM; }
            set { _PWM = value; }
        }

        /// <summary>
        /// 设置协议字符串的起始字符
        /// </summary>
        public void SetStartCharacter(bool isATT)
        {
            // _IsATT is the inherited start-character flag, which Initialize overwrites with the
            // result of its probe.
            _IsATT = isATT;
        }

        /// <summary>
        /// 设置设备地址 
        /// </summary>
        /// <param name="address"></param>
        public void SetAddress(string address)
        {
            // A single character gets a leading zero, so "1" becomes "01"; longer or empty strings
            // are stored unchanged.
            if (address.Length == 1)
                _DeviceAddress = "0" + address;
            else
                _DeviceAddress = address;
        }
        #endregion

        #region [重写基类方法]

        /// <summary>
        /// 初始化温控器
        /// </summary>
        public override void Initialize()
        {
            //去掉命令的第一个字符
            _IsATT = true;
            // Probing starts with the flag on. If the unit read succeeds in that format the flag
            // stays true; otherwise it turns false.
            _IsATT = this.IsExist();//这些命令在使用ATT的格式作为通讯协议时是不应该发送的字符串
            // After a success the unit is cached and this returns without traffic. After a failure
            // it repeats the unit read with the flag off.
            bool result = this.IsExist();
            // Writes 1 to register 0x0180 whatever the probes found, and the response is not
            // checked.
            var t = this.SetFixSVNo(1);
        }

        /// <summary>
        /// 得到温控器的设备类型
        /// </summary>
        /// <returns></returns>
        public virtual string GetDeviceType()
        {
            // Each of the four registers gives a short ASCII string, which is reversed character
            // by character before being appended, so "BA" becomes "AB". All with a predicate that
            // always returns true just walks every character, and failed registers are skipped.
            byte[] addrs = { 0x40, 0x41, 0x42, 0x43 };
            AnalyseReturnValueHandler_Byte<string> handler = (byte[] returnValue, out string result) =>
            {
                result = string.Empty;
                if (returnValue.Length == 0)
                    return false;
                result = Encoding.ASCII.GetString(returnValue, 0, returnValue.Length);
                return true;
            };
            // DeviceType is cleared first, so it ends up empty if every read fails.
            DeviceType = "";
            foreach (byte addr in addrs)
            {
                byte[] cmd = this.GetCommandStr(true, addr);
                var tempResult = this.OnExecute(handler, cmd);
                if (tempResult.IsCorrect)
                    tempResult.Result.Reverse().All(t =>
                    {
                        DeviceType += t.ToString();
                        return true;
                    });
            }
            return DeviceType;
        }

        /// <summary>
        /// 得到SN号
        /// </summary>
        /// <returns></returns>
        public override string GetSN()
        {
            // Registers 0x46 to 0x49 go through the same pattern for the serial number: each is
            // reversed and they are concatenated with no separator.
            byte[] addrs = { 0x46, 0x47, 0x48, 0x49 };
            AnalyseReturnValueHandler_Byte<string> handler = (byte[] returnValue, out string result) =>
            {
                result = string.Empty;
                if (returnValue.Length == 0)
                    return false;
                result = Encoding.ASCII.GetString(returnValue, 0, returnValue.Length);
                return true;
            };
            SN = "";
            foreach (byte addr in addrs)
            {
                byte[] cmd = this.GetCommandStr(true, addr);
                var tempResult = this.OnExecute(handler, cmd);
                if (tempResult.IsCorrect)
                    tempResult.Result.Reverse().All(t =>
                        {
                            SN += t.ToString();
                            return true;
                        });
            }
            return SN;
        }

        /// <summary>
        /// 得到版本信息
        /// </summary>
        /// <returns></returns>
        public virtual string GetVersion()
        {
            // The two registers are joined with a dot, added only when 0x44 is read successfully;
            // reversed strings "12" and "03" give "12.03".
            byte[] addrs = { 0x44, 0x45 };
            AnalyseReturnValueHandler_Byte<string> handler = (byte[] returnValue, out string result) =>
            {
                result = string.Empty;
                if (returnValue.Length == 0)
                    return false;
                result = Encoding.ASCII.GetString(returnValue, 0, returnValue.Length);
                return true;
            };
            Version = "";
            foreach (byte addr in addrs)
            {
                byte[] cmd = this.GetCommandStr(true, addr);
                var tempResult = this.OnExecute(handler, cmd);
                if (tempResult.IsCorrect)
                {
                    tempResult.Result.Reverse().All(t =>
                    {
                        Version += t.ToString();
                        return true;
                    });
                    if (addr == 0x44)
                        Version += ".";
                }
            }
            return Version;
        }

        /// <summary>
        /// 温控器是否存在。注意，此方法是同步的，耗时较长！
        /// </summary>
        public override bool IsExist()
        {
            // This costs a retry cycle on register 0x0704 when the unit is not cached. It returns
            // true only after a Celsius or Fahrenheit reply.
            return !this.CurrentUnit.IsEmpty();
        }

        /// <summary>
        /// 设置目标温度
        /// </summary>
        /// <param name="targetT"></param>
        /// <returns></returns>
        public virtual iResponse SetTargetTemperature(Temperature targetT)
        {
            byte[] cmd;

            //将传入的温度架构的温度值保留配置的小数点位数并转换为控制器单位的温度值数值型
            // An unknown controller unit falls back to Celsius, since converting to it gives no number.
            Unit unit = this.CurrentUnit;
            // The temperature is scaled to an integer by 10^Decimals, so 25.3 °C with Decimals 1
            // gives 253, written to register 0x0300. Convert.ToInt16 rounds a fractional result to
            // the nearest even integer and throws OverflowException beyond the 16-bit range; 400
            // with Decimals 2 gives 40000, which is out of range.
            var value = (targetT.ToUnit(unit.IsEmpty() ? TemperatureUnit.C : unit).Value) * Math.Pow(10, this.Decimals);
            cmd = this.GetCommandStr(false, 0x0300, this.GetDataBytes(false, 1, Convert.ToInt16(value)));
            return this.OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 获取当前温度
        /// </summary>
        /// <returns></returns>
        public virtual iResponse<Temperature> GetCurrentTemperature()
        {
            // Register 0x0100 holds the measured value as a scaled integer, so raw 253 with
            // Decimals 1 reads as 25.3. Decimals and CurrentUnit may query the device from inside
            // the handler while OnExecute is running.
            byte[] cmd = this.GetCommandStr(true, 0x0100);
            AnalyseReturnValueHandler_Byte<Temperature> handler = (byte[] returnValue, out Temperature result) =>
            {
                result = Temperature.Empty;
                if (returnValue.Length == 0)
                    return false;
                double value = BitConverter.ToInt16(returnValue, 0) / Math.Pow(10, this.Decimals);
                result = new Temperature(value, this.CurrentUnit);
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
            // Register 0x0101 is the set point, decoded exactly like the measured value.
            byte[] cmd = this.GetCommandStr(true, 0x0101);
            AnalyseReturnValueHandler_Byte<Temperature> handler = (byte[] returnValue, out Temperature result) =>
            {
                result = Temperature.Empty;
                if (returnValue.Length == 0)
                    return false;
                double value = BitConverter.ToInt16(returnValue, 0) / Math.Pow(10, this.Decimals);
                result = new Temperature(value, this.CurrentUnit);
                return true;
            };
            return this.OnExecute(handler, cmd);
        }

        /// <summary>
        /// 打开温度控制器温度控制功能
        /// </summary>
        /// <returns></returns>
        public virtual iResponse StartControl()
        {
            // Writes 0 to register 0x0186 to start control; ControlState moves to Auto only when
            // the write succeeds.
            byte[] cmd = this.GetCommandStr(false, 0x0186, this.GetDataBytes(false, 1, 0x0000));
            var result = this.OnExecuteCheckError(cmd);
            if (result.IsCorrect)
                ControlState = ControlModel.Auto;
            return result;
        }

        /// <summary>
        /// 关闭温度控制器温度控制功能
        /// </summary>
        /// <returns></returns>
        public virtual iResponse Standby()
        {
            // Writes 1 to register 0x0186, and a failed write leaves ControlState as it was.
            byte[] cmd = this.GetCommandStr(false, 0x0186, this.GetDataBytes(false, 1, 0x0001));
            var result = this.OnExecuteCheckError(cmd);
            if (result.IsCorrect)
                ControlState = ControlModel.Standby;
            return result;
        }

        /// <summary>
        /// 获取温度控制器上温度值小数点位数
        /// </summary>
        /// <returns></returns>
        public virtual iResponse<int> GetDecimals()
        {
            // A raw read of register 0x0707; caching happens in the Decimals getter.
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
        /// 设置温度控制器
        /// </summary>
        /// <param name="decimals"></param>
        /// <returns></returns>
        public virtual iResponse SetDecimals(int decimals)
        {
            // Out-of-range values become 0 rather than the nearest bound, so 5 and -1 both write
            // 0. The cache changes only after the write succeeds.
            decimals = (decimals >= 0 && decimals <= 3) ? decimals : 0;
            byte[] cmd = this.GetCommandStr(false, 0x0707, this.GetDataBytes(false, 1, (short)decimals));
            var r = this.OnExecuteCheckError(cmd);
            if (r.IsCorrect)
                _decimals = decimals;
            return r;
        }

        /// <summary>
        /// 获取温度控制器当前设置的温度值单位
        /// </summary>
        /// <returns></returns>
        public virtual iResponse<Unit> GetTemperatureUnit()
        {
            byte[] cmd = this.GetCommandStr(true, 0x0704);
            AnalyseReturnValueHandler_Byte<Unit> handler = (byte[] returnValue, out Unit result) =>
            {
                result = TemperatureUnit.unknown;
                if (returnValue.Length == 0)
                    return false;
                short value = BitConverter.ToInt16(returnValue, 0);
                // 0 is Celsius and 1 is Fahrenheit. Other values return true with unknown, which
                // CurrentUnit treats as not yet read.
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
        public virtual iResponse SetTemperatureUnit(Unit unit)
        {
            // Only C and F are sent; any other unit gets a new iResponse with no device traffic.
            // The cached unit changes only on success.
            int word = -1;
            if (unit.Value == TemperatureUnit.C.Value)
                word = 0;
            else if (unit.Value == TemperatureUnit.F.Value)
                word = 1;
            else
                return new iResponse();
            byte[] cmd = this.GetCommandStr(false, 0x0704, this.GetDataBytes(false, 1, (short)word));
            var r = this.OnExecuteCheckError(cmd);
            if (r.IsCorrect)
                _CurrentUnit = unit;
            return r;
        }

        /// <summary>
        /// 设置温度控制器的控制方式
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public iResponse SetControlModel(ControlModel model)
        {
            // The model's numeric value is written to register 0x0185, but on success ControlState
            // becomes Manual whatever model was passed.
            byte[] cmd = this.GetCommandStr(false, 0x0185, this.GetDataBytes(false, 1, (short)model));
            var result = this.OnExecuteCheckError(cmd);
            if (result.IsCorrect)
                ControlState = ControlModel.Manual;
            return result;
        }

        /// <summary>
        /// 设置电流输出量占比
        /// </summary>
        /// <param name="speed">范围在0——100</param>
        /// <returns></returns>
        public iResponse SetPWM(double speed)
        {
            // The percentage is clamped to 0 to 100 and mapped through 0.05 times its square plus
            // 1.5 times itself, then truncated by the cast. So 100 gives 650, 50 gives 200, and 33
            // gives 103.95, which sends 103.
            if (speed < 0)
                speed = 0;
            else if (speed > 100)
                speed = 100;
            var value = 0.05 * Math.Pow(speed, 2.0) + 1.5 * speed;
            byte[] cmd = this.GetCommandStr(false, 0x0182, this.GetDataBytes(false, 1, (short)value));
            var result = this.OnExecuteCheckError(cmd);
            if (result.IsCorrect)
                PWM = speed;
            return result;
        }

        /// <summary>
        /// 根据温度控制器上存储的不同温度值设置的定值按钮得到当前定值温控温度并将其设置到温度控制器上
        /// </summary>
        /// <returns></returns>
        public iResponse SetFixSVNo(int no)
        {
            // no is written to register 0x0180 as given, with no range check; Initialize passes 1.
            byte[] cmd = this.GetCommandStr(false, 0x0180, this.GetDataBytes(false, 1, (short)no));
            return this.OnExecuteCheckError(cmd);
        }

        #endregion
    }
}
