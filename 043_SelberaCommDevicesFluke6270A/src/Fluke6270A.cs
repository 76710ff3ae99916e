/*
 * Drives a 6270A pressure controller over a serial or network link by sending SCPI text commands
 * ended by a carriage return and parsing the replies. Most public methods build one or more
 * command strings and an AnalyseReturnValueHandler callback, then hand both to the inherited
 * OnExecute or OnExecuteCheckError. The callback turns the raw reply strings into a typed result
 * and reports whether parsing succeeded. Composite operations such as the controller data
 * snapshot, venting and the module slot queries are built from the single-command methods. All six
 * constructors finish by calling ConstructDefaultInfo, which sets the framing, timing policy and
 * encoding the other methods use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selbera.Comm.Core;
using System.Net;
using System.IO.Ports;
using Selbera.Comm.Commander;
using Selbera.Comm.Data.Common;
using Selbera.Domain.Mechanics;
using Selbera.Domain;
using Selbera.Domain.DataProcessing;
using Selbera.Domain.Mathematics;
using Selbera.Comm.Devices.Interface;

namespace Selbera.Comm.Devices.Fluke6270A
{
    /// <summary>
    /// One instance wraps one connection and every method is synchronous. Vent and JustOnlyVent
    /// block the calling thread with Thread.Sleep and polling loops that can run for minutes.
    /// </summary>
    public class Fluke6270A
        : SCPIBaseDevice
        , IVersionStringReadable
        , IKeyboardLockable
        , IResettable
        , IPressureMeasurementReadable
        , IPressureControllerDataReadable_PressureData
        , IPressureControllerDataReadable_AllData
        , IPressureRangeReadable
        , IPressureRangeDetailedInfoReadable
        , IAtmosReadable
        , IPressureUnitModifiable
        , IPressureZeroable
        , IPressureSetValueModifiable
        , IPressureStableStateReadable
        , IPressureControlModeModifiable
        , IPressureTypeModifiable
	{



		//----------------------------------------------------------
		#region 构造方法

		public Fluke6270A(string serialPortName) : base(serialPortName,new DefaultDeviceCommSettings(true, true, true,9600, 8, StopBits.Two, Parity.None))
		{
			// The 9600 baud, 8 data bits, two stop bits, no parity defaults passed to the base
			// constructor here are the same ones ConstructDefaultInfo registers for every other
			// constructor.
			ConstructDefaultInfo();
		}

		public Fluke6270A(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
			: base(serialPortName, baudrate, databits, stopBits, parity)
		{
			ConstructDefaultInfo();
		}

		/// <summary>
		/// The network variants still go through ConstructDefaultInfo, so they also get the serial
		/// defaults registered and UTF-8 set on whatever link the base constructor created.
		/// </summary>
		public Fluke6270A(IPAddress ipAddress, int port)
			: base(ipAddress, port)
		{
			ConstructDefaultInfo();
		}

		public Fluke6270A(IPAddress ipAddress, int port, bool isConnectionOriented)
			: base(ipAddress, port, isConnectionOriented)
		{
			ConstructDefaultInfo();
		}

		public Fluke6270A(CommSettings settings)
			: base(settings)
		{
			ConstructDefaultInfo();
		}

		public Fluke6270A(ICommClient commInstance)
			: base(commInstance)
		{
			ConstructDefaultInfo();
		}

		#endregion


        /// <summary>
        /// Runs last in every constructor. It must come after the base constructor because it
        /// writes to CommInstance.Settings. CmdPostfixs must be assigned before the iPolicy is
        /// built because the policy is given that array.
        /// </summary>
        private void ConstructDefaultInfo()
        {
			SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(true, true, true,9600, 8, StopBits.Two, Parity.None));
            this.Name = "Fluke6270A";
			SN = string.Empty;
			this.Tag = new object();
            // Every command is terminated by a single carriage return, 0x0D.
            CmdPostfixs = new char[] { (char)0x0D };
            Policy = new iPolicy(3000, 50, 1, CmdPostfixs);

            CommInstance.Settings.Encoding = Encoding.UTF8;
			this.RetryCount = 0;
			this.RetryTimeSpan = 300;
        }


		
		#region IVersionStringReadable members
		/// <summary>
		/// 获取设备的固件版本号。
		/// </summary>
		/// <returns>非空字符串表示版本号，空字符串表示未知版本号，空引用表示获取发生错误</returns>
		public iResponse<string> GetVersion()
		{
			//检验是否有效的返回值
			AnalyseReturnValueHandler<string> callback =
				delegate(string[] returnValue, out string result)
				{
					// The *IDN? reply is one comma-separated line. In the IEEE 488.2 layout of
					// manufacturer, model, serial number and firmware, index 3 is the firmware
					// field. Fewer than four fields make the callback fail with an empty result.
					// Example: a reply A,B,C,D yields D.
					result = string.Empty;
					//返回值判断
					if (returnValue != null && returnValue.Length > 0)
					{
						string[] values = returnValue[0].Split(new char[] { ',' });
						if (values != null && values.Length > 3)
						{
							result = values[3];
							return true;
						}
					}

					return false;
				};


			return OnExecute<string>(callback, "*IDN?");
		}
		#endregion

		/// <summary>
		/// 获取设备型号名称。如：6270A
		/// </summary>
		/// <returns></returns>
		public iResponse<string> GetDevType()
		{
			//检验是否有效的返回值
			AnalyseReturnValueHandler<string> callback =
				delegate(string[] returnValue, out string result)
				{
					result = string.Empty;
					//返回值判断
					if (returnValue != null && returnValue.Length > 0)
					{
						string[] values = returnValue[0].Split(new char[] { ',' });
						if (values != null && values.Length > 3)
						{
							// Joins the first two *IDN? fields with no separator, so fields X and
							// 6270A give X6270A. IsExist only checks that this joined text
							// contains 6270A.
							result = values[0] + values[1];
							return true;
						}
					}

					return false;
				};


			return OnExecute<string>(callback, "*IDN?");
		}

		/// <summary>
		/// 获取设备的序列号。
		/// </summary>
		/// <returns>非空字符串表示设备的序列号，空字符串表示未知序列号，空引用表示获取发生错误</returns>
		public iResponse<string> GetSerialNumber()
		{
			//检验是否有效的返回值
			AnalyseReturnValueHandler<string> callback =
				delegate(string[] returnValue, out string result)
				{
					result = string.Empty;
					//返回值判断
					if (returnValue != null && returnValue.Length > 0)
					{
						string[] values = returnValue[0].Split(new char[] { ',' });
						if (values != null && values.Length > 3)
						{
							// Takes index 2 of the *IDN? reply. GetVersion, GetDevType and this
							// method each send their own *IDN? query, so reading all three costs
							// three round trips.
							result = values[2];
							return true;
						}
					}

					return false;
				};

			return OnExecute<string>(callback, "*IDN?");
		}

		


		#region IKeyboardLockable members
		/// <summary>
		/// 设置键盘锁定状态。
		/// </summary>
		/// <param name="state">键盘锁定状态</param>
		/// <returns></returns>
		public iResponse SetKeyboardState(OpenCloseState state)
		{
			List<iResult> step_results = new List<iResult>();

			string cmd = string.Empty;
			// Queries the current state first. If the keyboard is already in the requested state,
			// that query response is returned and no SYST:KLOC command is sent. If the query
			// fails, the command is still sent.
			if (state == OpenCloseState.Open)//打开
			{
				iResponse<bool> response = IsKeyboardUnlocked();
				if (response.IsCorrect && response.Result)
					return response;
				cmd = "0";//解锁键盘
				step_results.AddRange(response.Content);
			}
			else if (state == OpenCloseState.Closed)//关闭
			{
				iResponse<bool> response = IsKeyboardLocked();
				if (response.IsCorrect && response.Result)
					return response;
				cmd = "1";//锁定键盘
				step_results.AddRange(response.Content);
			}
			else
			{
				// Any state other than Open or Closed, such as UnKnown, is rejected with Fault4000
				// before anything is sent.
				return new iResponse(step_results, iErrorCode.Fault4000);
			}

			// Closed sends 1 and Open sends 0, which is why GetKeyboardState swaps the two values
			// when reading SYST:KLOC? back.
			string fullCmd = "SYST:KLOC " + cmd;
			return OnExecuteCheckError(fullCmd);
		}

		/// <summary>
		/// 锁定键盘
		/// </summary>
		public iResponse LockKeyboard()
		{
			return SetKeyboardState(OpenCloseState.Closed);
		}

		/// <summary>
		/// 解锁键盘
		/// </summary>
		public iResponse UnlockKeyboard()
		{
			return SetKeyboardState(OpenCloseState.Open);
		}

		/// <summary>
		/// 获取键盘当前的锁定状态。
		/// </summary>
		/// <returns>键盘锁定状态，错误返回未初始化</returns>
		public iResponse<OpenCloseState> GetKeyboardState()
		{
			string cmd = "SYST:KLOC?";
			// InnerGetOpenCloseState reads 1 or ON as Open, but SetKeyboardState sends 1 to lock,
			// so Open and Closed are swapped here to make Closed mean locked. UnKnown passes
			// through unchanged. Example: reply 1 becomes Open, then Closed, and IsKeyboardLocked
			// reports true.
			iResponse<OpenCloseState> response = InnerGetOpenCloseState(cmd);
            if (response.Result == OpenCloseState.Open)
                response.Result = OpenCloseState.Closed;
            else if (response.Result == OpenCloseState.Closed)
                response.Result = OpenCloseState.Open;
            return response;
		}

        /// <summary>
        /// 判断键盘是否锁定。
        /// </summary>
        /// <returns>true为已锁定，false为未锁定，错误返回未初始化</returns>
        public iResponse<bool> IsKeyboardLocked()
        {
            // On a correct read, only Closed gives true. On a failed read, the keyboard query's
            // step results and error code are carried over into the bool response.
            iResponse<OpenCloseState> response = GetKeyboardState();
            if (response.IsCorrect)
            {
                if (response.Result == OpenCloseState.Closed)
                    return new iResponse<bool>(response.Content, true);
                else
                    return new iResponse<bool>(response.Content, false);
            }
            else
            {
                return new iResponse<bool>(response.Content, response.ErrorCode);
            }
        }

        /// <summary>
        /// 判断键盘是否解锁。
        /// </summary>
        /// <returns>true为已解锁，false为未解锁，错误返回未初始化</returns>
        public iResponse<bool> IsKeyboardUnlocked()
        {
            // Mirror of IsKeyboardLocked: on a correct read only Open gives true, and a failed
            // read passes its step results and error code through.
            iResponse<OpenCloseState> response = GetKeyboardState();
            if (response.IsCorrect)
            {
                if (response.Result == OpenCloseState.Open)
                    return new iResponse<bool>(response.Content, true);
                else
                    return new iResponse<bool>(response.Content, false);
            }
            else
            {
                return new iResponse<bool>(response.Content, response.ErrorCode);
            }
        }
		#endregion

		#region IResettable members
		/// <summary>
		/// 将设备复位到工厂初始化状态。
		/// </summary>
		/// <returns>true表示操作成功，false表示操作失败</returns>
		public iResponse Reset()
		{
			List<iResult> step_results = new List<iResult>();
			// Sends *RST through ExetuteNonQuery instead of OnExecuteCheckError as the other
			// setters do. The response wraps only that one step result.
			iResult cmder1 = base.ExetuteNonQuery("*RST");
			step_results.Add(cmder1);


			return new iResponse(step_results);
		}
		#endregion




        #region IPressureControllerDataReadable_PressureData members
        /// <summary>
        /// 获取压力当前压力值。
        /// </summary>
        /// <returns>压力值与单位</returns>
        public iResponse<Pressure> GetPressure()
        {
			//构造命令

            string cmd = "MEASure?;UNIT?";
            // Both queries go out as one compound command, so the reply is one line holding value
            // and unit separated by ';'. The value is rounded to 7 decimals; for example
            // 0.123456789 gives 0.1234568. If either part fails to parse, the callback returns an
            // empty Pressure with false.
            AnalyseReturnValueHandler<Pressure> callback =
                delegate(string[] returnValue, out Pressure pressure)
                {
                    //将测量值与单位拆分
                    string[] values = returnValue[0].Split(new char[] { ';' });
                    if (values.Length > 1)
                    {
                        double dataValue = double.NaN;
                        Unit dataUnit = PressureUnit.unknown;
                        if (DataConverter.ICStringToDouble(values[0].Trim(), out dataValue)
							&& PressureUnit.TryParse(values[1].Trim(), out dataUnit))
                        {
                            pressure = new Pressure(Math.Round(dataValue, 7), dataUnit);
                            return true;
                        }
                    }

                    pressure = new Pressure();
                    return false;
                };

            return OnExecute(callback, cmd);
        }
        #endregion

        #region IPressureControllerDataReadable_AllData members
        /// <summary>
        /// 获取压力控制器的当前数据。
        /// </summary>
        /// <returns>压力控制器的当前数据</returns>
        public iResponse<PressureControllerData_PressureData> GetPressureControllerData_PressureData()
        {
            //压力控制器数据
            List<iResult> step_results = new List<iResult>();
            // Makes three separate round trips through GetPressure, GetTargetPressure and
            // GetPressureStableState, unlike GetPressureControllerData_AllData, which uses one
            // compound command. Each field stays at its Empty value when its own read fails. The
            // step results of all three reads are returned with the partly filled data.
            PressureControllerData_PressureData data = PressureControllerData_PressureData.Empty;

            //当前实际输出压力
            iResponse<Pressure> response_CurrentPressure = GetPressure();
            step_results.AddRange(response_CurrentPressure.Content);

            if (response_CurrentPressure.IsCorrect)
            {
                data.CurrentPressure = response_CurrentPressure.Result;
            }

            //当前目标压力值
            iResponse<Pressure> response_targetPressure = GetTargetPressure();
            step_results.AddRange(response_targetPressure.Content);

            if (response_targetPressure.IsCorrect)
            {
                data.TargetPressure = response_targetPressure.Result;
            }

            //压力稳定状态
            iResponse<PressureStableState> response_stableState = GetPressureStableState();
            step_results.AddRange(response_stableState.Content);

            if (response_stableState.IsCorrect)
            {
                data.StableState = response_stableState.Result;
            }

            return new iResponse<PressureControllerData_PressureData>(step_results, data);
        }
        #endregion

        public iResponse<PressureControllerData_AllData> GetPressureControllerData_AllData()
        {
            //构造命令

            string cmd = "UNIT?;:MEASure?;:SOURCE:PRESsure:LEVel?;" +
                "" +
                ":STAT:OPER:COND?;:OUTP:MODE?";

            // Five queries in one line. Each ';:' separator returns the next query to the SCPI
            // root, so every path is absolute. Reply fields by index: 0 unit, 1 current pressure,
            // 2 target pressure, 3 operation condition register, 4 output mode.
            AnalyseReturnValueHandler<PressureControllerData_AllData> callback =
                delegate(string[] returnValue, out PressureControllerData_AllData result)
                {
                    result = PressureControllerData_AllData.Empty;

                    if (returnValue != null && returnValue.Length > 0)
                    {
                        //将测量值与单位拆分
                        string[] values = returnValue[0].Split(new char[] { ';' });
                        if (values != null && values.Length >= 5)
                        {
                            result = new PressureControllerData_AllData();

                            //------------------------------
                            //--设备单位
                            Unit deviceUnit = Unit.Parse(values[0]);
                            // If the unit text parses to an empty unit, both pressures keep their
                            // default values. Parsing still continues and the callback still
                            // returns true, so a correct response can carry no pressures.
                            if (!deviceUnit.IsEmpty())
                            {
                                double pressure = double.NaN;
                                if (DataConverter.ICStringToDouble(values[1], out pressure))
                                {
                                    result.CurrentPressure = Pressure.Parse(Math.Round(pressure, 7), deviceUnit);    //当前压力
                                }

                                if (DataConverter.ICStringToDouble(values[2], out pressure))
                                {
                                    result.TargetPressure = Pressure.Parse(Math.Round(pressure, 7), deviceUnit);    //目标压力
                                }
                            }

                            // Neither parser can fail the callback. An unreadable register or mode
                            // is stored as the (-1) sentinel of its enum, not reported as an
                            // error.
                            result.StableState = ParsePressureStableState(values[3]);     //稳定状态
                            result.ControlMode = ParsePressureControlMode(values[4].ToUpper());         //控制模型
                            return true;
                        }
                    }

                    return false;
                };

            return OnExecute(callback, cmd);
        }

        #region IPressureRangeReadable members
        /// <summary>
        /// 获取压力表量程。
        /// </summary>
        /// <returns>压力表量程，错误返回未初始化</returns>
        public iResponse<PressureRange> GetPressureRange()
        {
            string cmd1 = "SENSe:PRESsure:RANGe:LOWer?";
            string cmd2 = "SENSe:PRESsure:RANGe:UPPer?";
            string cmd3 = "UNIT?";
            // The three queries are sent without a count. InnerGetPressureRange then expects the
            // replies joined by ';' in returnValue[0], in the order low, upper, unit.
            return InnerGetPressureRange(cmd1, cmd2, cmd3);
        }
        #endregion

        #region IPressureRangeDetailedInfoReadable members
        /// <summary>
        /// 获取压力表量程（包括压力类型）。
        /// </summary>
        /// <returns>压力表量程，错误返回未初始化</returns>
        public iResponse<PressureRangeDetailedInfo> GetPressureRangeDetailedInfo()
        {
            string cmd1 = "SENSe:PRESsure:RANGe:LOWer?";
            string cmd2 = "SENSe:PRESsure:RANGe:UPPer?";
            string cmd3 = "UNIT?";
            string cmd4 = "SENSe:PRESsure:MODE?";

            // Unlike InnerGetPressureRange, this callback reads one array entry per query: [0]
            // lower, [1] upper, [2] unit, [3] sensing mode. The count 4 is passed to OnExecute
            // together with the four commands.
            AnalyseReturnValueHandler<PressureRangeDetailedInfo> callback =
                delegate(string[] returnValue, out PressureRangeDetailedInfo result)
                {
                    result = PressureRangeDetailedInfo.Empty;

                    if (returnValue != null && returnValue.Length >= 4)
                    {
                        double low = double.NaN, upper = double.NaN;
                        Unit unit;
                        if (iAnalyzer.ICStringToDouble(returnValue[0], out low)
                            && iAnalyzer.ICStringToDouble(returnValue[1], out upper)
                            && PressureUnit.TryParse(returnValue[2], out unit)
                            )
                        {
                            // The mode text must equal GAUGE or ABSOLUTE exactly, case included.
                            // Any other reply falls through and fails with an Empty result even
                            // when the numbers parsed. Both matching cases attach Accuracy.Empty.
                            switch (returnValue[3])
                            {
                                case "GAUGE":
                                    result = new PressureRangeDetailedInfo(
                                        new PressureRange(
                                        new Pressure(Math.Round(low, 7), unit),
                                        new Pressure(Math.Round(upper, 7), unit)
                                        ), PressureType.Gaug, Accuracy.Empty);
                                    return true;

                                case "ABSOLUTE":
                                    result = new PressureRangeDetailedInfo(
                                        new PressureRange(
                                        new Pressure(Math.Round(low, 7), unit),
                                        new Pressure(Math.Round(upper, 7), unit)
                                        ), PressureType.Absolute, Accuracy.Empty);
                                    return true;
                            }
                        }
                    }

                    return false;
                };

            return OnExecute(callback, 4, cmd1, cmd2, cmd3, cmd4);
        }
        #endregion

        #region IAtmosReadable
        public iResponse<Pressure> GetAtmos()
        {
            string cmd1 = "MEASure:ATMosphere?";
            string cmd2 = "UNIT?";
            // The atmospheric reading and the unit arrive as two separate entries. The value is
            // rounded to 7 decimals and paired with the unit UNIT? reports, so the result follows
            // any unit set by SetPressureUnit.
            AnalyseReturnValueHandler<Pressure> callback =
                delegate(string[] returnValue, out Pressure result)
                {
                    result = Pressure.Empty;

                    if (returnValue != null && returnValue.Length >= 2)
                    {
                        double val;
                        Unit unit;
                        if (iAnalyzer.ICStringToDouble(returnValue[0], out val)
                            && PressureUnit.TryParse(returnValue[1], out unit))
                        {
                            result = new Pressure(Math.Round(val, 7), unit);
                            return true;
                        }
                    }

                    return false;
                };

            return OnExecute<Pressure>(callback, 2, cmd1, cmd2);
        }
        #endregion

        /// <summary>
        /// 读取压力单位。
        /// </summary>
        /// <returns></returns>
        public iResponse<Unit> GetPressureUnit()
        {
            string cmd = "UNIT?";
            AnalyseReturnValueHandler<Unit> callback =
                delegate(string[] returnValue, out Unit pressureUnit)
                {
                    // Uses Unit.TryParse, where the pressure readers use PressureUnit.TryParse. An
                    // empty reply or unparsable text gives a new Unit and false.
                    string value = returnValue[0];
                    if (value.Length > 0)
                    {
                        Unit unit = Unit.unknown;
                        if (Unit.TryParse(value.Trim(), out unit))
                        {
                            pressureUnit = unit;
                            return true;
                        }
                    }
                    pressureUnit = new Unit();
                    return false;
                };

            return OnExecute<Unit>(callback, cmd);
        }

        /// <summary>
        /// 设置压力单位。
        /// </summary>
        /// <param name="unit">压力单位</param>
        /// <returns></returns>
        public iResponse SetPressureUnit(Unit unit)
        {
            // The unit's ToString text is sent verbatim after UNIT, so that text has to be a
            // spelling the instrument accepts. SetTargetPressure sends no level unless this call
            // reports success.
            string cmd = "UNIT " + unit.ToString();
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 压力调零。
        /// </summary>
        public iResponse PressureZero()
        {
            string cmd = "CALibration:ZERO:RUN";
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 获取压控器当前正在控制的目标压力值。
        /// </summary>
        /// <returns>目标压力</returns>
        public iResponse<Pressure> GetTargetPressure()
        {
            string cmd1 = "SOURCE:PRESsure:LEVel?";
            string cmd2 = "UNIT?";
            // The level comes back in whatever unit UNIT? reports at that moment. Because
            // SetTargetPressure switches the device unit first, a read right after it returns in
            // that same unit. JustOnlySetPressureValue relies on this when it compares raw values.
            AnalyseReturnValueHandler<Pressure> callback =
                delegate(string[] returnValue, out Pressure result)
                {
                    if (returnValue.Length > 1)
                    {
                        double targetPressure = double.NaN;
                        Unit unit = Unit.unknown;
                        if (iAnalyzer.ICStringToDouble(returnValue[0], out targetPressure)
                            && PressureUnit.TryParse(returnValue[1], out unit))
                        {
                            result = new Pressure(Math.Round(targetPressure, 7), unit);
                            return true;
                        }
                    }
                    result = Pressure.Empty;
                    return false;
                };

            return OnExecute<Pressure>(callback, 2, cmd1, cmd2);
        }

        /// <summary>
        /// 设置目标压力值。
        /// </summary>
        /// <param name="pressure">目标压力</param>
        public iResponse SetTargetPressure(Pressure pressure)
        {
            // Order matters: the unit is changed first so the bare number in SOURCE:PRESsure:LEVel
            // is read in that unit. If the unit change fails, its response is returned and no
            // level is sent. Example: 2 MPa sends UNIT with the MPa text, then the level text for
            // 2, then OUTP:MODE CONTrol.
            iResponse response = SetPressureUnit(pressure.Unit);
            if (response.IsCorrect)
            {
                //设置压力
                string cmd1 = "SOURCE:PRESsure:LEVel " + DataConverter.DoubleToICString(pressure.Value);
                //开启压力输出
                string cmd2 = "OUTP:MODE CONTrol";    //分压力控制状态和压力测量状态：SENSe:OUTPut:CONTrol 1(或ON)
                // Setting a level also switches the output to control mode. Every caller of this
                // method, including the last step of JustOnlyVent, therefore leaves the controller
                // regulating to the new target.
                return OnExecuteCheckError(cmd1, cmd2);
            }
            else
            {
                return response;
            }
            
        }

        /// <summary>
        /// 获取压力稳定状态。
        /// </summary>
        public iResponse<PressureStableState> GetPressureStableState()
        {
            string cmd = "STAT:OPER:COND?";
            AnalyseReturnValueHandler<PressureStableState> callback =
                delegate(string[] returnValue, out PressureStableState result)
                {
                    // Only the first reply entry is read. The callback succeeds whenever the
                    // parsed state differs from UnKnown.
                    result = ParsePressureStableState(returnValue[0]);
                    return result != PressureStableState.UnKnown;
                };

            return OnExecute<PressureStableState>(callback, cmd);
        }

        /// <summary>
        /// 判断压力是否达到稳定状态。
        /// </summary>
        /// <returns>true表示是，false表示否</returns>
        public iResponse IsPressureStable()
        {
            // Turns the stable state into a pass/fail response. Stable gives success, any other
            // correctly read state gives Fault3003, and a failed read keeps its own error code.
            iResponse<PressureStableState> response = GetPressureStableState();
            if (response.IsCorrect)
                if (response.Result == PressureStableState.Stable)
                    return new iResponse(response.Content);//稳定
                else
                    return new iResponse(response.Content, iErrorCode.Fault3003);//不稳定
            else
                return new iResponse(response.Content, response.ErrorCode);
        }

        public iResponse<PressureControlMode> GetPressureControlMode()
        {
            //压力输出控制模式：OUTPUT:MODE?
            string cmd = "OUTP:MODE?";
            AnalyseReturnValueHandler<PressureControlMode> callback =
                delegate(string[] returnValue, out PressureControlMode result)
                {
                    // The reply is upper-cased because ParsePressureControlMode compares exact
                    // full words: CONTROL, MEASURE, VENT and TEST. Any other text yields the
                    // (PressureControlMode)(-1) sentinel, which the callback treats as failure.
                    result = ParsePressureControlMode(returnValue[0].ToUpper());
                    return result != (PressureControlMode)(-1);
                };

            return OnExecute<PressureControlMode>(callback, cmd);
        }

        /// <summary>
        /// 设置压力输出控制模式。
        /// </summary>
        /// <returns></returns>
        public iResponse SetPressureControlMode(PressureControlMode mode)
        {
            // Only Measure, Control and Vent have OUTP:MODE words. Test or any other value is
            // rejected with Fault4000 and an empty step list, and nothing is sent.
            string modeString = string.Empty;
            if (mode == PressureControlMode.Measure)
                modeString = "MEASure";
            else if (mode == PressureControlMode.Control)
                modeString = "CONTrol";
            else if (mode == PressureControlMode.Vent)
                modeString = "VENT";
            else
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);

            string cmd = "OUTP:MODE " + modeString;
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 切换到压力控制状态。
        /// </summary>
        public iResponse ChangeToPressureControl()
        {
            //CONTROL: The MultiPressure enters compensated control and uses the present Level value as a target value.
            return SetPressureControlMode(PressureControlMode.Control);
        }

        /// <summary>
        /// 切换到压力测量状态。
        /// </summary>
        public iResponse ChangeToPressureMeasure()
        {
            //MEASURE: Cancels previously entered Level commands and outputs ambient pressure (disconnect MultiPressure from pressure source and read ambient pressure).
            return SetPressureControlMode(PressureControlMode.Measure);
        }

        /// <summary>
        /// 通过设置目标压力为0来排气（大气表压）。
        /// </summary>
        /// <returns></returns>
        public bool Vent()
        {
            // If the current pressure cannot be read, nothing is sent and false is returned.
            iResponse<Pressure> response = GetPressure();
            if (!response.IsCorrect)
            {
                return false;
            }
            Pressure currentValue = response.Result;
            // Above 5 MPa the target is first lowered to 1 MPa. Because 1 MPa is above the 0.1 MPa
            // cut-off in JustOnlySetPressureValue, that call stays in control mode and does not
            // call Vent again.
            if (currentValue > new Pressure(5, PressureUnit.MPa))
            {
                JustOnlySetPressureValue(new Pressure(1, PressureUnit.MPa));    //先降
                int stablesecond = 0;
                // One reading a second. It exits after six consecutive readings below 5 MPa, or
                // fails after 2.5 minutes without them.
                DateTime startTime = DateTime.Now;
                while (true)
                {
                    if ((DateTime.Now - startTime).TotalMinutes > 2.5)
                        return false;
                    System.Threading.Thread.Sleep(1000);
                    iResponse<Pressure> response2 = GetPressure();
                    // A failed or empty reading neither counts toward nor resets the run of low
                    // readings.
                    if (!response2.IsCorrect)
                    {
                        continue;
                    }
                    currentValue = response2.Result;
                    if (currentValue.IsEmpty())
                    {
                        continue;
                    }
                    if (currentValue < new Pressure(5, PressureUnit.MPa))
                        stablesecond++;
                    else
                        stablesecond = 0;
                    if (stablesecond > 5)
                    {
                        break;
                    }
                }

                // Both branches end in JustOnlyVent, whose result becomes the return value. At or
                // below 5 MPa it is called at once, without the pre-lowering step.
                if (!JustOnlyVent())
                    return false;
                else
                    return true;
            }
            else
            {
                if (!JustOnlyVent())
                    return false;
                else
                    return true;
            }
        }

        /// <summary>
        /// 实施排气。
        /// </summary>
        /// <returns></returns>
        private bool JustOnlyVent()
        {
            // Allows up to six venting attempts, because trycount is checked only after it is
            // incremented and the loop breaks once it exceeds 5.
            int trycount = 0;
            bool isSuccess = false;
            while (true)
            {
                isSuccess = false;

                // Each attempt forces gauge mode and then vent mode, waits one second, and then
                // watches the pressure for up to 2.5 minutes.
                SetPressureType(PressureType.Gaug); //置表压
                ChangeToPressureVent(); //置排气模式
                System.Threading.Thread.Sleep(1000);
                DateTime startTime = DateTime.Now;
                // valueStack is a sliding window of the latest 40 readings in MPa. Readings are
                // taken back to back with no sleep, so the window spans however long 40 round
                // trips take.
                List<double> valueStack = new List<double>();
                while (true)
                {
                    if ((DateTime.Now - startTime).TotalMinutes > 2.5)
                        break;
                    Pressure nowPressure = GetPressure().Result.ToUnit(PressureUnit.MPa);
                    valueStack.Add(nowPressure.Value);
                    while (valueStack.Count > 40)
                        valueStack.RemoveAt(0);
                    if (valueStack.Count < 2)
                        continue;
                    //如果稳定了，且为差不多大气压
                    if (Math.Abs(valueStack.Max() - valueStack.Min()) < 0.001
                        && Math.Abs(nowPressure.Value - 0.0) < 0.001
                        )
                    {
                        // Success needs at least two readings, a window spread under 0.001 MPa,
                        // and a latest reading within 0.001 MPa of zero gauge. Example: a window
                        // from 0.0004 to 0.0009 with latest 0.0006 passes; a latest of 0.002 does
                        // not.
                        isSuccess = true;
                        break;
                    }
                }

                if (isSuccess)
                    break;

                // A failed attempt re-pressurises to 1 MPa in control mode and waits 10 seconds
                // before the next venting attempt.
                SetTargetPressure(new Pressure(1, PressureUnit.MPa));
                ChangeToPressureControl();
                System.Threading.Thread.Sleep(10000);
                trycount++;

                if (trycount > 5)
                    break;

            }
            // This runs whether or not venting succeeded. Since SetTargetPressure also sends
            // OUTP:MODE CONTrol, the method exits in control mode with a 0 MPa target, not in vent
            // mode.
            SetTargetPressure(new Pressure(0, PressureUnit.MPa));
            return isSuccess;
        }

        /// <summary>
        /// 实施压力设置。
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        private bool JustOnlySetPressureValue(Pressure p)
        {
            // Every step runs even after an earlier one fails. result only records whether any
            // step went wrong.
            bool result = true;

            iResponse response = ChangeToPressureControl();
            if (!response.IsCorrect)
                result = false;
            iResponse<PressureControlMode> response2 = GetPressureControlMode();
            if (!response2.IsCorrect || response2.Result != PressureControlMode.Control)
                result = false;

            // The target is converted to MPa and rounded to 7 decimals. Anything under 0.1 MPa,
            // negatives included, becomes 0. Example: 0.05 MPa or -0.2 MPa becomes 0, while 0.25
            // MPa stays 0.25.
            double dataPressure = p.ToUnit(PressureUnit.MPa).Value;
            dataPressure = Math.Round(dataPressure, 7);
            if (dataPressure < 0.1)
                dataPressure = 0;
            SetTargetPressure(new Pressure(dataPressure, PressureUnit.MPa));
            iResponse<Pressure> response3 = GetTargetPressure();
            // The readback is compared by raw Value with a 1e-4 tolerance. This works because
            // SetTargetPressure has just set the device unit to MPa, so GetTargetPressure replies
            // in MPa.
            if (!response3.IsCorrect || Math.Abs(response3.Result.Value - dataPressure) > 1e-4)
                result = false;
            // A zero target goes through Vent. Vent calls back into this method only with 1 MPa,
            // which takes the other branch, so the recursion stops after one level.
            if (Math.Abs(dataPressure) < 0.1)
            {
                if (!Vent())
                    result = false;
            }
            else
            {
                // A non-zero target re-asserts control mode and confirms it by reading OUTP:MODE?
                // back.
                response = ChangeToPressureControl();
                if (!response.IsCorrect)
                    result = false;
                response2 = GetPressureControlMode();
                if (!response2.IsCorrect || response2.Result != PressureControlMode.Control)
                    result = false;
            }

        
            return result;
        }

        /// <summary>
        /// 切换到排气状态。
        /// </summary>
        public iResponse ChangeToPressureVent()
        {
            string cmd = "OUTPut:MODE VENT";
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 获取压力类型（Absolute，Gauge）。
        /// </summary>
        /// <returns></returns>
        public iResponse<PressureType> GetPressureType()
        {
            string cmd = "SENSe:PRESsure:MODE?";
            AnalyseReturnValueHandler<PressureType> callback =
                delegate(string[] returnValue, out PressureType result)
                {
                    // The reply is upper-cased and must equal GAUGE or ABSOLUTE as a whole word.
                    // Anything else gives UnKnown and a failed response.
                    string value = returnValue[0].ToUpper();
                    if (value.Equals("GAUGE"))
                    {
                        result = PressureType.Gaug;
                        return true;
                    }
                    else if (value.Equals("ABSOLUTE"))
                    {
                        result = PressureType.Absolute;
                        return true;
                    }
                    else
                    {
                        result = PressureType.UnKnown;
                        return false;
                    }
                };

            return OnExecute<PressureType>(callback, cmd);
        }

        /// <summary>
        /// 设置压力类型（Absolute，Gauge）。
        /// </summary>
        public iResponse SetPressureType(PressureType type)
        {
            // Only Absolute and Gaug map to a SENSe:PRESsure:MODE word. Any other value fails with
            // Fault4000 and nothing is sent.
            string typeString = string.Empty;
            if (type == PressureType.Absolute)
                typeString = "ABSOLUTE";
            else if (type == PressureType.Gaug)
                typeString = "GAUGE";
            else
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);

            string cmd = "SENSe:PRESsure:MODE " + typeString;
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 获取模块插槽个数。
        /// </summary>
        /// <returns>模块插槽个数</returns>
        public iResponse<int> GetModuleSoltCount()
        {
            //机箱设计最多可同时插有5个模块，但是设备没有提供返回模块插槽个数的指令。
            //此处平台设定为最多可同时插有5个模块。
            return new iResponse<int>(new List<iResult>(), 5);
        }

        /// <summary>
        /// 获取模块选择状态；
        /// 当处于AUTO状态时，返回值为AUTO。
        /// 当选择某个插槽（或处于FAST状态）时，返回值为选择的插槽号，如“2”。
        /// </summary>
        /// <returns>模块选择状态</returns>
        public iResponse<ModuleSlot> GetSelectedModuleSlot()
        {
            AnalyseReturnValueHandler<ModuleSlot> callback =
                delegate(string[] returnValue, out ModuleSlot result)
                {
                    // Any non-empty reply counts as success. A reply outside 1 to 5, AUTO and FAST
                    // still returns true with ModuleSlot.Unknown, so IsCorrect alone does not show
                    // that the slot was recognised.
                    result = ModuleSlot.Unknown;
                    if (returnValue != null && returnValue.Length > 0)
                    {
                        string value = returnValue[0].ToUpper();
                        switch (value)
                        {
                            case "1":
                                result = ModuleSlot.One;
                                break;

                            case "2":
                                result = ModuleSlot.Two;
                                break;

                            case "3":
                                result = ModuleSlot.Three;
                                break;

                            case "4":
                                result = ModuleSlot.Four;
                                break;

                            case "5":
                                result = ModuleSlot.Five;
                                break;

                            case "AUTO":
                                result = ModuleSlot.Auto;
                                break;

                            case "FAST":
                                result = ModuleSlot.Fast;
                                break;

                            default:
                                break;
                        }
                        return true;
                    }
                    else
                        return false;
                };

            return OnExecute(callback, "SENSe:PRESsure:MODule?");    //电源在开机时为自动模块选择
        }

        /// <summary>
        /// 手动设置模块；
        /// 当soltIndex参数小于1时，报错。
        /// </summary>
        /// <param name="soltIndex">模块插槽号</param>
        public iResponse SetSelectedModuleSlot(int soltIndex)
        {
            // Only values below 1 are rejected locally. Larger numbers, including ones above the
            // count of 5 from GetModuleSoltCount, are formatted straight into the command.
            if (soltIndex < 1)
            {
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
            }
            return OnExecuteCheckError(string.Format("SENSe:PRESsure:MODule {0}", soltIndex));
        }

        /// <summary>
        /// 将模块选择状态设为自动状态
        /// </summary>
        /// <returns></returns>
        public iResponse SetAutoSelectedModuleSlot()
        {
            return OnExecuteCheckError("SENSe:PRESsure:MODule AUTO");
        }

        /// <summary>
        /// 将模块选择状态设为极速状态
        /// </summary>
        /// <returns></returns>
        public iResponse SetFastSelectedModuleSlot()
        {
            return OnExecuteCheckError("SENSe:PRESsure:MODule FAST");
        }

        /// <summary>
        /// 获取当前处于激活状态的模块插槽。
        /// </summary>
        /// <returns>当前处于激活状态的模块插槽号</returns>
        public iResponse<int> GetActiveModuleSlotIndex()
        {
            AnalyseReturnValueHandler<int> callback =
                delegate(string[] returnValue, out int result)
                {
                    result = 0;
                    int index = 0;
                    // Both a missing reply and a non-numeric one fail and leave result at 0.
                    if (returnValue != null && returnValue.Length > 0 && int.TryParse(returnValue[0], out index))
                    {
                        result = index;
                        return true;
                    }
                    else
                        return false;
                };

            return OnExecute<int>(callback, "SENSE:PRESSURE:RANGE:MODULE?");
        }

        /// <summary>
        /// 获取某个插槽的模块信息。
        /// 如果soltIndex参数等于-1，则返回当前处于激活状态（选择状态）的模块插槽的信息。
        /// </summary>
        /// <param name="soltIndex">模块插槽号</param>
        /// <returns>模块信息</returns>
        public iResponse<ModuleSlotInfo> GetModuleSlot(int soltIndex = -1)
        {
            // -1 is the only sentinel. It is replaced by the active slot before the command is
            // built, and the callback captures the updated soltIndex, so the returned info carries
            // the real slot number. Zero or other negative values are sent as given.
            if (soltIndex == -1)
            {
                iResponse<int> response = GetActiveModuleSlotIndex();
                if (!response.IsCorrect)
                {
                    return new iResponse<ModuleSlotInfo>(response.Content, response.ErrorCode);
                }
                soltIndex = response.Result;
            }

            string cmd = ParseGetModuleSlotInfoCommand(soltIndex);
            AnalyseReturnValueHandler<ModuleSlotInfo> callback =
                delegate(string[] returnValue, out ModuleSlotInfo result)
                {
                    result = null;
                    // ParseGetModuleSlotInfoCommand joins six queries into one command. With the
                    // count 6 passed alongside, this callback reads them as six separate entries
                    // in query order.
                    if (returnValue != null && returnValue.Length >= 6)
                    {
                        result = ParseModuleSlotInfo(soltIndex, returnValue);
                    }
                    return result != null;
                };

            return OnExecute<ModuleSlotInfo>(callback, 6, cmd);
        }

        /// <summary>
        /// 获取所有插槽的模块信息。
        /// </summary>
        /// <returns>模块信息</returns>
        public iResponse<IEnumerable<ModuleSlotInfo>> GetAllModuleSlots()
        {
            iResponse<int> response = GetModuleSoltCount();
            if (!response.IsCorrect)
            {
                return new iResponse<IEnumerable<ModuleSlotInfo>>(response.Content, response.ErrorCode);
            }

            // Builds one six-query command per slot, from 1 to the count GetModuleSoltCount
            // returns (5), for 30 queries in all.
            List<string> commands = new List<string>();
            for (int i = 1; i <= response.Result; i++)
            {
                commands.Add(ParseGetModuleSlotInfoCommand(i));
            }

            AnalyseReturnValueHandler<IEnumerable<ModuleSlotInfo>> callback =
                delegate(string[] returnValue, out IEnumerable<ModuleSlotInfo> result)
                {
                    result = null;
                    if (returnValue != null && returnValue.Length > 0)
                    {
                        // Here the replies are read as one ';'-joined line in returnValue[0] and
                        // cut into runs of six. Slot i+1 uses items i*6 to i*6+5, so slot 3 uses
                        // items 12 to 17. A run shorter than six items is left out rather than
                        // failing the whole read.
                        List<string> returnValue_all = returnValue[0].Split(new char[] { ';' }).ToList();
                        List<ModuleSlotInfo> infos = new List<ModuleSlotInfo>();
                        for (int i = 0; i < commands.Count; i++)
                        {
                            string[] returnValue_single = returnValue_all.Skip(i * 6).Take(6).ToArray();
                            if (returnValue_single.Length == 6)
                            {
                                infos.Add(ParseModuleSlotInfo(i + 1, returnValue_single));
                            }
                        }

                        result = infos;
                    }

                    return result != null;
                };

            return OnExecute(callback, commands.ToArray());
        }

        /// <summary>
        /// 获取所有插有模块的插槽的模块信息。
        /// </summary>
        /// <returns>模块信息</returns>
        public iResponse<IEnumerable<ModuleSlotInfo>> GetInstalledModuleSlots()
        {
            iResponse<IEnumerable<ModuleSlotInfo>> response = GetAllModuleSlots();
            if (response.IsCorrect)
            {
                // Keeps slots with a non-empty Name, treating an empty name as an empty slot. The
                // new response holds the filtered list with an empty step list. A failed read is
                // returned unchanged.
                return new iResponse<IEnumerable<ModuleSlotInfo>>(new List<iResult>(), response.Result.Where(t => !string.IsNullOrEmpty(t.Name)).ToList());
            }
            else
            {
                return response;
            }
        }

        /// <summary>
        /// 获取某个插槽的模块的不确定度信息。
        /// 如果soltIndex参数等于-1，则返回当前处于激活状态（选择状态）的模块插槽的信息。
        /// </summary>
        /// <param name="soltIndex">模块插槽号</param>
        /// <returns>不确定度信息</returns>
        public iResponse<UncertaintyInfo> GetModuleSlotUncertainty(int soltIndex = -1)
        {
            if (soltIndex == -1)
            {
                iResponse<int> response = GetActiveModuleSlotIndex();
                if (!response.IsCorrect)
                {
                    return new iResponse<UncertaintyInfo>(response.Content, response.ErrorCode);
                }
                soltIndex = response.Result;
            }

            // Uses the same -1 handling as GetModuleSlot. The four per-module queries are read as
            // four separate entries: combination type, threshold, relative and zero.
            string cmd1 = string.Format("SENSe:PRESsure:MODule{0}:UNCertainty:ADD?", soltIndex);
            string cmd2 = string.Format("SENSe:PRESsure:MODule{0}:UNCertainty:THReshold?", soltIndex);
            string cmd3 = string.Format("SENSe:PRESsure:MODule{0}:UNCertainty:RELative?", soltIndex);
            string cmd4 = string.Format("SENSe:PRESsure:MODule{0}:UNCertainty:ZERO?", soltIndex);
            AnalyseReturnValueHandler<UncertaintyInfo> callback =
                delegate(string[] returnValue, out UncertaintyInfo result)
                {
                    result = null;
                    if (returnValue != null && returnValue.Length >= 4)
                    {
                        int type;
                        double threshold, relative, zero;
                        if (int.TryParse(returnValue[0], out type) 
                            && iAnalyzer.ICStringToDouble(returnValue[1], out threshold)
                            && iAnalyzer.ICStringToDouble(returnValue[2], out relative)
                            && iAnalyzer.ICStringToDouble(returnValue[3], out zero)
                            )
                        {
                            // Type 1 maps to Add and every other integer maps to SumSquares. The
                            // three numbers are rounded to 7 decimals. All four values must parse,
                            // otherwise result stays null and the call fails.
                            result = new UncertaintyInfo()
                            {
                                CombinationMethod = type == 1 ? CombinationMethodType.Add : CombinationMethodType.SumSquares,   //取反
                                THReshold = Math.Round(threshold, 7),
                                Relative = Math.Round(relative, 7),
                                Zero = Math.Round(zero, 7)
                            };
                        }
                    }
                    return result != null;
                };

            return OnExecute<UncertaintyInfo>(callback, 4, cmd1, cmd2, cmd3, cmd4);
        }

        /// <summary>
        /// 获取压力变化速率。
        /// </summary>
        /// <returns>压力变化速率</returns>
        public iResponse<Pressure> GetPressureRate()
        {
            string cmd1 = "SOURce:PRESsure:SLEW?";
            string cmd2 = "UNIT?";

            //命令中获取到的速率单位按kPa为1000则是kPa/s，
            //按kPa为1则是PSI/s,压力控制器显示的是psi/min，需要换算
            AnalyseReturnValueHandler<Pressure> callback =
                delegate(string[] returnValue, out Pressure pressure)
                {
                    //将测量值与单位拆分
                    if (returnValue.Length > 1)
                    {
                        // Value and unit arrive as two separate entries, because the count is 2.
                        // Both are trimmed before parsing.
                        double dataValue = double.NaN;
                        Unit dataUnit = PressureUnit.unknown;
                        if (DataConverter.ICStringToDouble(returnValue[0].Trim(), out dataValue)
                            && PressureUnit.TryParse(returnValue[1].Trim(), out dataUnit))
                        {
                            pressure = new Pressure(Math.Round(dataValue, 7), dataUnit);
                            return true;
                        }
                    }

                    pressure = Pressure.Empty;
                    return false;
                };

            return OnExecute(callback, 2, cmd1, cmd2);
        }

        /// <summary>
        /// 获取压力变化速率范围。
        /// </summary>
        /// <returns>压力表速率范围，错误返回未初始化</returns>
        public iResponse<PressureRange> GetPressureRateRange()
        {
            string cmd = "UNIT?";

            //命令中获取到的速率最大值按kPa为1000则是kPa/s，
            //按kPa为1则是PSI/s,压力控制器显示的是psi/min，需要换算
            AnalyseReturnValueHandler<PressureRange> callback =
                delegate(string[] returnValue, out PressureRange pressureRange)
                {
                    string value = returnValue[0];
                    if (value.Length > 0)
                    {
                        Unit dataUnit = Unit.unknown;
                        if (Unit.TryParse(value.Trim(), out dataUnit))
                        {
                            // Only the unit is queried. The range is a fixed 0 to 206843 kPa
                            // converted into the device unit. A unit that parses but is empty
                            // still returns true, with PressureRange.Empty.
                            PressureRange maxSpeeedRange = new PressureRange(0, 206843, PressureUnit.kPa);

                            if (!dataUnit.IsEmpty())
                                pressureRange = maxSpeeedRange.ToUnit(dataUnit);
                            else
                                pressureRange = PressureRange.Empty;
                            return true;
                        }
                    }

                    pressureRange = PressureRange.Empty;
                    return false;
                };

            return OnExecute(callback, cmd);
        }

        /// <summary>
        /// 设置压力变化速率。
        /// </summary>
        /// <returns></returns>
        public iResponse SetPressureRate(Pressure rate)
        {
            // Sends only rate.Value, formatted by double.ToString under the current culture rather
            // than DataConverter.DoubleToICString. rate.Unit is neither sent nor converted.
            string cmd = "SOURce:PRESsure:SLEW " + rate.Value.ToString();
            return OnExecuteCheckError(cmd);
        }
        #region 内部方法
        #region 辅助方法
        /// <summary>
        /// 集成获取压力量程命令的命令串和量程返回值的匹配。
        /// </summary>
        /// <param name="cmd1">命令1</param>
        /// <param name="cmd2">命令2</param>
        /// <param name="cmd3">命令3</param>
        /// <returns>压力量程，错误返回未初始化</returns>
        private iResponse<PressureRange> InnerGetPressureRange(string cmd1, string cmd2, string cmd3)
        {
            // Expects low;upper;unit in returnValue[0]. At least three ';'-separated items are
            // required, and extra items are ignored. Both bounds are rounded to 7 decimals and
            // share the one parsed unit.
            AnalyseReturnValueHandler<PressureRange> callback =
                delegate(string[] returnValue, out PressureRange result)
                {
                    result = PressureRange.Empty;

                    if (returnValue != null && returnValue.Length > 0)
                    {
                        //将量程数值与单位拆分。
                        string[] values = returnValue[0].Split(new char[] { ';' });
                        if (values != null && values.Length >= 3)
                        {
                            double low = double.NaN, upper = double.NaN;
                            Unit unit;
                            if (iAnalyzer.ICStringToDouble(values[0], out low)
                                && iAnalyzer.ICStringToDouble(values[1], out upper)
                                && PressureUnit.TryParse(values[2], out unit))
                            {
                                result = new PressureRange(
                                    new Pressure(Math.Round(low, 7), unit),
                                    new Pressure(Math.Round(upper, 7), unit));
                                return true;
                            }
                        }
                    }

                    return false;
                };

            return OnExecute<PressureRange>(callback, cmd1, cmd2, cmd3);
        }

        /// <summary>
        /// 根据带回的返回值匹配为开关状态。
        /// </summary>
        /// <param name="cmd">命令</param>
        /// <returns>键盘锁定状态，错误返回未初始化</returns>
        private iResponse<OpenCloseState> InnerGetOpenCloseState(string cmd)
        {
            AnalyseReturnValueHandler<OpenCloseState> callback =
                delegate(string[] returnValue, out OpenCloseState result)
                {
                    // Matching is exact. 1, or ON or RUNNING in any case, gives Open. 0, or OFF or
                    // EXITED, gives Closed. Anything else fails with UnKnown. The text is not
                    // trimmed, so surrounding spaces also fail.
                    if (returnValue[0].Equals("1") || returnValue[0].ToUpper().Equals("ON")
                        || returnValue[0].ToUpper().Equals("RUNNING")
                        )
                    {
                        result = OpenCloseState.Open;
                        return true;
                    }
                    else if (returnValue[0].Equals("0") || returnValue[0].ToUpper().Equals("OFF")
                         || returnValue[0].ToUpper().Equals("EXITED")
                        )
                    {
                        result = OpenCloseState.Closed;
                        return true;
                    }
                    else
                    {
                        result = OpenCloseState.UnKnown;
                        return false;
                    }
                };

            return OnExecute<OpenCloseState>(callback, cmd);
        }

        /// <summary>
        /// 解析控制模式。
        /// </summary>
        /// <param name="pressureControlMode">控制模式原始值</param>
        /// <returns></returns>
        private PressureControlMode ParsePressureControlMode(string pressureControlMode)
        {
            // Starts from the (PressureControlMode)(-1) sentinel and matches exact upper-case
            // words only, which is why both callers upper-case the reply first.
            PressureControlMode result = (PressureControlMode)(-1);
            if (pressureControlMode.Equals("CONTROL"))
            {
                result = PressureControlMode.Control;
            }
            else if (pressureControlMode.Equals("MEASURE"))
            {
                result = PressureControlMode.Measure;
            }
            else if (pressureControlMode.Equals("VENT"))
            {
                result = PressureControlMode.Vent;
            }
            else if (pressureControlMode.Equals("TEST"))
            {
                result = PressureControlMode.Test;
            }
            return result;
        }

        /// <summary>
        /// 解析稳定状态。
        /// </summary>
        /// <param name="pressureStableState">稳定状态原始值</param>
        /// <returns></returns>
        private PressureStableState ParsePressureStableState(string pressureStableState)
        {
            // Returns (PressureStableState)(-1) when the reply does not parse.
            // GetPressureStableState compares against UnKnown, so -1 only fails there
            // if UnKnown equals -1.
            PressureStableState result = (PressureStableState)(-1);
            int value;
            bool parsed = int.TryParse(pressureStableState, out value);
            string state = null;
            // Binary text is most-significant bit first, so it is padded to two digits and read
            // from the right; binaryText[binaryText.Length - 2] is always status bit 1 (settling). Example: reply
            // "16" gives "10000", bit 1 is '0', so the state is Stable; reply "18" gives "10010",
            // bit 1 is '1', so it is UnStable.
            string binaryText = Convert.ToString(value, 2).PadLeft(2, '0');
            if (parsed)
            {
                state = binaryText[binaryText.Length - 2] == '1' ? "0" : "1"; //第三位不为1表示稳定
            }
            // If the reply is not an integer, state stays null, no case matches and the sentinel
            // is returned. The binary text is still built from value 0 but never read.
            switch (state)
            {
                case "0":
                    result = PressureStableState.UnStable;
                    break;

                case "1":
                    result = PressureStableState.Stable;
                    break;
            }

            return result;
        }

        #endregion
        #endregion

        #region SCPI命令匹配函数
        /// <summary>
        /// 解析出查询模块完整信息的命令。
        /// </summary>
        /// <param name="soltIndex">模块插槽序号</param>
        /// <returns>命令</returns>
        private string ParseGetModuleSlotInfoCommand(int soltIndex)
        {
            //一共6条命令；第一条命令查询模块名字，第二条查询模块序列号，第三条查询模块版本；第四条查询模块压力初始范围最小值、第五条查找模块压力初始范围最大值、第六条查询模块压力初始范围单位（分号分割）。
            return string.Format("SENSe:PRESsure:MODule{0}:NAME?;" +
                ":SENSe:PRESsure:MODule{1}:SERial?;" +
                ":SENSe:PRESsure:MODule{2}:VERSion?;" +
                ":SENSE:PRESSURE:MODULE{3}:LOWER?;" +
                ":SENSE:PRESSURE:MODULE{4}:UPPER?;" +
                ":UNIT?", soltIndex, soltIndex, soltIndex, soltIndex, soltIndex);
        }

        /// <summary>
        /// 解析模块信息。
        /// </summary>
        /// <param name="soltIndex">模块插槽序号</param>
        /// <param name="returnValue">返回值</param>
        /// <returns>模块信息</returns>
        private ModuleSlotInfo ParseModuleSlotInfo(int soltIndex, string[] returnValue)
        {
            // The name, serial and version fields are copied as raw text, so an empty slot still
            // produces an entry. Range is set only when lower, upper and unit all parse; otherwise
            // it keeps its default.
            ModuleSlotInfo result = new ModuleSlotInfo()
            {
                Postion = soltIndex,
                Name = returnValue[0],
                SerialNumber = returnValue[1],
                Version = returnValue[2]
            };
            double value1, value2;
            Unit dataUnit;
            if (iAnalyzer.ICStringToDouble(returnValue[3], out value1)
                && iAnalyzer.ICStringToDouble(returnValue[4], out value2)
                && PressureUnit.TryParse(returnValue[5], out dataUnit)
                )
            {
                result.Range = new PressureRange(new Pressure(Math.Round(value1, 7), dataUnit), new Pressure(Math.Round(value2, 7), dataUnit));

            }
            return result;
        }

        #endregion
        #region 辅助方法

        /// <summary>
        /// These two checks compare the slot text with AUTO or FAST, ignoring case. Null or empty
        /// text gives false.
        /// </summary>
        public bool IsAutomaticSelection(string moduleSlot)
        {
            return !string.IsNullOrEmpty(moduleSlot) && moduleSlot.Equals("AUTO", StringComparison.OrdinalIgnoreCase);
        }

        public bool IsFastAutomaticSelection(string moduleSlot)
        {
            return !string.IsNullOrEmpty(moduleSlot) && moduleSlot.Equals("FAST", StringComparison.OrdinalIgnoreCase);
        }
        #endregion

		public override bool IsExist()
		{
			// Identifies the device by whether the joined *IDN? manufacturer and model text
			// contains 6270A, ignoring case. A failed query or a different model gives false.
			iResponse<string> response = GetDevType();
			if (response.IsCorrect)
			{
				if (!string.IsNullOrEmpty(response.Result) && response.Result.ToUpper().Contains("6270A"))
				{
					return true;
				}
				else
					return false;
			}
			else
				return false;
		}
		public override string GetName()
		{
			// On success, also stores the result in base.Name, replacing the fixed name set by
			// ConstructDefaultInfo. On failure, Name keeps its old value and an empty string is
			// returned.
			iResponse<string> response = GetDevType();
			if (response.IsCorrect)
			{
				base.Name = response.Result;
				return response.Result;
			}
			else
				return string.Empty;
		}
		public override string GetSN()
		{
			// On success, caches the serial number in base.SN, which starts as string.Empty from
			// ConstructDefaultInfo. On failure, SN is left unchanged and an empty string is
			// returned.
			iResponse<string> response = GetSerialNumber();
			if (response.IsCorrect)
			{
				base.SN = response.Result;
				return response.Result;
			}
			else
				return string.Empty;
		}
    }
}
