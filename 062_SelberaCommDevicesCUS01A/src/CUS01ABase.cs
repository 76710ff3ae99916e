/*
 * Reads and sets a pressure device's reading, unit, range, pressure type and keyboard lock, zeroes
 * it, and pulls the serial number, device type and version out of its identity reply, all through
 * SCPI-style text commands. Every constructor hands one kind of transport to the base class: a
 * network address, a serial port, vendor and product ids with a location, a settings object or an
 * existing client. Each constructor then calls ConstructDefaultInfo to fill the shared base
 * properties for framing, policy and retries. Query methods pass the command text to OnExecute
 * with a delegate that parses the reply lines and returns false on an empty or short reply.
 * Setters go through OnExecuteCheckError.
 */
using System;
using System.IO.Ports;
using System.Linq; 
using System.Net;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Domain; 
using Selbera.Comm.Commander; 
using Selbera.Domain.Mechanics;
using Selbera.Domain.DataProcessing;

namespace Selbera.Comm.Devices.CUS01A
{
    public class CUS01ABase : SCPI_ECHO_BaseDevice
    {
        #region 构造函数

        public CUS01ABase(IPAddress ipAddress, Int32 port, Boolean isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented) {
                ConstructDefaultInfo(); 
        }

        public CUS01ABase(IPAddress ipAddress, Int32 port)
            : base(ipAddress, port) {
                ConstructDefaultInfo();
        }

        public CUS01ABase(string serialPortName, Int32 baudrate, Int32 databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity) {
                ConstructDefaultInfo();
        }

        /// <summary>
        /// The base class gets its own serial settings here: 9600 baud, 8 data bits, two stop bits
        /// and no parity. ConstructDefaultInfo then runs as it does in every other constructor.
        /// </summary>
        public CUS01ABase(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.Two, Parity.None)) {
                ConstructDefaultInfo();
        }

        public CUS01ABase(UInt16 vid, UInt16 pid, String location)
            : base(vid, pid, location) {
                ConstructDefaultInfo();
        }

        public CUS01ABase(CommSettings settings)
            : base(settings) {
                ConstructDefaultInfo();
        }

        public CUS01ABase(ICommClient commInstance)
            : base(commInstance) {
                ConstructDefaultInfo();
        }

        /// <summary>
        /// Every constructor calls this after its base constructor has finished. The same CR LF
        /// array that is set as CmdPostfixs is also passed into the iPolicy, so both keep the same
        /// terminator characters.
        /// </summary>
        private void ConstructDefaultInfo() {
            base.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(true, true, true, 9600, 8, StopBits.One, Parity.None));
            base.Name = String.Empty;
            base.SN = String.Empty;
            base.Tag = new object();
            base.CmdPostfixs = new char[2] { '\r', '\n' };
            base.Policy = new iPolicy(1000, 100, 1, base.CmdPostfixs);
            base.RetryCount = 2;
            base.RetryTimeSpan = 300; 
        }

        #endregion 构造函数

        #region 公共方法

        /// <summary>获取当前压力值</summary>
        public iResponse<Pressure> GetPressure()
        {
            string scpi = "PRESsure?";
            return base.OnExecute<Pressure>(
                new AnalyseReturnValueHandler<Pressure>(
                    delegate(String[] returnValue, out Pressure result) {
                        // C# requires the out value to be set on every path, so a false return
                        // hands back an empty Pressure.
                        result = new Pressure();
                        if (string.IsNullOrWhiteSpace(returnValue[0]))
                            return false;
                        // A reply of "12.5,KPA" splits into two fields: the value comes from
                        // "12.5" and the unit from "KPA". A bare "12.5" gives one field and
                        // returns false.
                        String[] arr = returnValue[0].Split(',');
                        if(arr.Length <= 1)
                            return false;
                        result = new Pressure()
						{
							Value = DataConverter.ICStringToDouble(arr[0]),
							Unit = Unit.Parse(arr[1])
						}; 
                        return true; 
                    }),
                    scpi
            );
        }

        /// <summary>获取压力单位</summary>
        public iResponse<Unit> GetPressureUnit()
        {
            string scpi = "PRESsure:UNIT?";
            return base.OnExecute<Unit>(
                new AnalyseReturnValueHandler<Unit>(
                    delegate(String[] returnValue, out Unit result) {
                        result = new Unit();
                        if (string.IsNullOrWhiteSpace(returnValue[0]))
                            return false;
                        // The whole first reply line goes to Unit.Parse without being split.
                        result = Unit.Parse(returnValue[0]); 
                        return true; 
                    }),
                    scpi
            );
        }

        /// <summary>设置压力单位</summary>
        /// <param name="unit">PA，HPA，KPA，MPA，BAR，MBAR，KGF/CM2，MMH2O，CMH2O，MH2O，MMHG，CMHG，INHG，INH2O，PSI，TORR，ATM，MSW，MTORR，UTORR</param>
        public iResponse SetPressureUnit(string unit)
        {
            // The unit text is appended after one space as given, for example "PRESsure:UNIT KPA".
            // Nothing here checks it against the listed units.
            string scpi = "PRESsure:UNIT " + unit; 
            return base.OnExecuteCheckError(scpi);
        }

        /// <summary>获取压力模块量程</summary>
        public iResponse<PressureModelRange> GetPressureRange()
        {
            string scpi = "PRESsure:RANGe?";
            return base.OnExecute<PressureModelRange>(
                new AnalyseReturnValueHandler<PressureModelRange>(
                    delegate(String[] returnValue, out PressureModelRange result) {
                        result = new PressureModelRange();
						if (string.IsNullOrWhiteSpace(returnValue[0]))
							return false;
						String[] arr = returnValue[0].Split(',');
						// The reply needs at least four comma-separated fields in the order lower,
						// upper, unit, type. A reply with only lower, upper and unit returns
						// false.
						if (arr.Length <= 3)
							return false;
						result = new PressureModelRange
						{
							PressureRange = new PressureRange
							{
								LowerValue = DataConverter.ICStringToDouble(arr[0]), 
                                UpperValue = DataConverter.ICStringToDouble(arr[1]),
                                Unit = Unit.Parse(arr[2])
							}, 
                            PressureType = (PressureType)Enum.Parse(typeof(PressureType), arr[3])
                        }; return true;
						}), 
                    scpi);
        }
        /// <summary>
        /// 获取键盘状态
        /// </summary>
        public iResponse<OpenCloseState> GetKeyboardState()
        {
            string scpi = "SYSTem:LOCK?";
            return base.OnExecute<OpenCloseState>(
                new AnalyseReturnValueHandler<OpenCloseState>(
                    delegate(String[] returnValue, out OpenCloseState result)
                    {
                        result = OpenCloseState.Close;
                        if (string.IsNullOrWhiteSpace(returnValue[0]))
                            return false;
                        // Any "1" in the reply counts as Open, so "1" gives Open and "0" gives
                        // Close.
                        result = returnValue[0].Contains("1") ? OpenCloseState.Open : OpenCloseState.Close;
                        return true;
                    }),
                    scpi);
        }

        /// <summary>设置键盘状态</summary>
        public iResponse SetKeyboardState(OpenCloseState state)
        {
            // The enum is cast to int, so the command carries the numeric value of the state, not
            // its name.
            string scpi = string.Format("SYSTem:LOCK {0}", (int)state);
            return base.OnExecuteCheckError(scpi);
        }

        public iResponse<PressureType> GetPressureType()
        {
            string scpi = "PRESsure:PTYPe?";
            return base.OnExecute<PressureType>(
                new AnalyseReturnValueHandler<PressureType>(
                    delegate(String[] returnValue, out PressureType result)
                    {
                        result = new PressureType(); 
                        if (string.IsNullOrWhiteSpace(returnValue[0]))
                            return false;
                        result = (PressureType)Enum.Parse(typeof(PressureType), returnValue[0]);
                        return true; 
                    }),
                    scpi);
        }

        public iResponse SetPressureType(PressureType pressureType)
        {
            // Without a cast, string.Format writes the enum member's name, unlike
            // SetKeyboardState, which sends a number.
            string scpi = string.Format("PRESsure:PTYPe {0}", pressureType);
            return base.OnExecuteCheckError(scpi);
        }

        public iResponse PressureZero()
        {
            // Sends a bare command with no reply to parse, so only the error-checking path is
            // used.
            string scpi = "PRESsure:ZERO";
            return base.OnExecuteCheckError(scpi);
        }

        public iResponse<string> GetSerialNumber()
        {
            string scpi = "*IDN?";
            return base.OnExecute<string>(
                new AnalyseReturnValueHandler<string>(
                    delegate(String[] returnValue, out string result) {
                        result = string.Empty;
						if (string.IsNullOrWhiteSpace(returnValue[0]))
							return false;
						// The serial number is the third comma field, index 2, so the reply needs
						// at least three fields.
						String[] arr = returnValue[0].Split(',');
						if (arr.Length <= 2)
							return false;
						result = arr[2]; 
						return true; 
					}),
                    scpi);
        }

        public iResponse<string> GetDevType()
        {
            string scpi = "*IDN?";
            return base.OnExecute<string>(
                new AnalyseReturnValueHandler<string>(
                    delegate(String[] returnValue, out string result) {
                        result = string.Empty;
						if (string.IsNullOrWhiteSpace(returnValue[0]))
							return false;
						String[] arr = returnValue[0].Split(',');
						if (arr.Length <= 3)
							return false;
						// This takes the fourth comma field and splits it on '&'. For
						// "m,x,SN01,TYPE&V1" it returns "TYPE". Without an '&' in that field, it
						// returns false.
						if (arr[3].Contains("&"))
						{
							String[] tmp = arr[3].Split('&');
							if (tmp.Length > 1)
							{
								result = tmp[0];
								return true;
							}
						}
						return false;
						}), 
                    scpi);
        }

        public iResponse<string> GetVersion()
        {
            string scpi = "*IDN?";
			return base.OnExecute<string>(
				new AnalyseReturnValueHandler<string>(
					delegate(String[] returnValue, out string result)
					{
						result = string.Empty;
						if (string.IsNullOrWhiteSpace(returnValue[0]))
							return false;
						String[] arr = returnValue[0].Split(',');
						if (arr.Length <= 3)
							return false;
						// This is the same parsing as GetDevType, but it keeps the part after the
						// first '&': "V1" for "m,x,SN01,TYPE&V1".
						if (arr[3].Contains("&"))
						{
							String[] tmp = arr[3].Split('&');
							if (tmp.Length > 1)
							{
								result = tmp[1];
								return true;
							}
						}
						return false;
					}), 
				scpi);
        }
        #endregion 公共方法
    }

    /// <summary>
    /// Only GetPressureRange fills this struct. It pairs the lower and upper bounds and unit with
    /// the type named in the fourth field of the reply.
    /// </summary>
    public struct PressureModelRange
    {
        /// <summary>
        /// 获取压力类型
        /// </summary>
        public PressureType PressureType;

        /// <summary>
        /// 压力范围
        /// </summary>
        public PressureRange PressureRange; 
    }
}
