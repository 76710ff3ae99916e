/*
 * Connects a pressure controller over a serial or network link and presents it to the calibration
 * framework as a pressure controller, pressure gauge, pressure source and solution device. Most
 * calls go to one communication object, which Open creates from the settings that
 * InitializeCommunication stores, so both must run before anything reads from the device. Nearly
 * every member that talks to the device takes the shared _lock, so requests go over the link one
 * at a time. A target of zero starts a background timer that works with the live-data poll: the
 * reported stable state stays false until the device has reported stable for 10 seconds in a row.
 * Range queries are cached after the first successful read. IsExist also launches a companion
 * desktop program when it is not already running.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using Cal2.MetrologyBase.MeasureValue;
using IDevice = Cal2.Device.Interfaces.Base.IDevice;
using Pressure = Cal2.MetrologyBase.Pressure;
using PressureModuleInfo = Cal2.MetrologyBase.PressureModuleInfo;
using PressureRange = Cal2.MetrologyBase.PressureRange;
using PressureControlMode = Cal2.MetrologyBase.MeasureValue.PressureControlMode;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices;
using Selbera.Domain;
using Selbera.Domain.Mechanics;
using PressureUnit = Selbera.Domain.Mechanics.PressureUnit;
using Selbera.Comm.Devices.FRS4;
using Cal2.DomainModel;
using System.Diagnostics;
using System.Linq;
using System.IO;
using System.Threading;

namespace Cal2.Device.FRS4
{
    /// <summary>
    /// All interface members are implemented explicitly, so they can only be reached through an
    /// interface reference; inside the class this is done through ISolutionDeviceInterface.
    /// </summary>
    [ConfigurableDevice("2000")]
    public class FRS4Device : IPressureSource, ISolutionDevice, IDevice, IDisposable, IPressureController, IPressureGauge, IMeasuringCapability
    {
        /// <summary>
        /// 控制器线程，提供真空段多次开关时间
        /// </summary>
        Thread t;
        /// <summary>
        /// Set by SetTargetPressure when the target is zero and cleared by any other target; while
        /// it is true, GetPressureControllerLiveData copies the device's stability into
        /// isVentStable and hides stability until isVentFinished.
        /// </summary>
        bool isVentPoint = false;
        /// <summary>
        /// Written by the live-data poll and read by the timer thread; each false value restarts
        /// the timer's 10-second window.
        /// </summary>
        bool isVentStable = false;
        /// <summary>
        /// Set only by the timer thread when its loop ends; reset to false each time a new zero
        /// target is set.
        /// </summary>
        bool isVentFinished = false;
        /// <summary>
        /// 当前目标压力，用于多次压力判定
        /// </summary>
        Selbera.Domain.Mechanics.Pressure currenttargetPressure = new Selbera.Domain.Mechanics.Pressure(0, PressureUnit.Pa);

      

        private List<ISolutionDevice> _ISubDevices;
        private ISolutionDevice _HostDevice;
        
        /// <summary>
        /// Holds this object as an interface reference so that explicitly implemented members such
        /// as CommSettings, Enabled and DeviceCommInstance can be used from inside the class.
        /// </summary>
        private ISolutionDevice ISolutionDeviceInterface;

       
        public FRS4Device()
        {
            // Must be assigned before InitializeCommunication or Open, because both go through
            // this reference.
            ISolutionDeviceInterface = this;
            //载入串口配置
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("FRS4");
        }

        #region 变量声明

        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("FRS4");
        /// <summary>
        /// Filled and emptied through the OnInstrumentComm event accessors.
        /// </summary>
        private DeviceDataReceivedHandler _OnInstrumentComm;
        private int _SyncReceiveInterval = 300;
        private Thread SyncDataUploadThread;
        private Selbera.Comm.Core.CommSettings _CommSettings;

        private bool _IsASyncReceived;
        private bool _IsHandlingAsyncMessage;

        /// <summary>
        /// Process.GetProcessesByName matches on names without the extension, so this must not end
        /// in ".exe".
        /// </summary>
        private readonly string PROCESS_NAME = "FRS4 Control"; // 没有 .exe 扩展名
        /// <summary>
        /// Launched by StartProcessAsAdmin when IsExist finds no running process with PROCESS_NAME.
        /// </summary>
        private readonly string PROCESS_PATH = @"C:\Program Files (x86)\Furness Controls\FCS545 FRS4 Control\FRS4 Control.exe";

        /// <summary>
        /// 操作设备类实例
        /// </summary>
        private Selbera.Comm.Devices.FRS4.FRS4 _DeviceCommInstance = null;
        /// <summary>
        /// 压力控制段，压力测量段
        /// </summary>
        private PressureChannelType _PressureChannelType = PressureChannelType.None;
        /// <summary>
        /// 通信方式
        /// </summary>
        private SerialPortConfig _SerialPortConfig = new SerialPortConfig();

		/// <summary>
		/// Serializes device commands and guards the lazily filled range caches; one request or
		/// reply exchange runs at a time.
		/// </summary>
		private object _lock=new object();

        #endregion

        #region 实现IPressureController

        /// <summary>
        /// 控制点可设定范围
        /// <remarks>量程为台体量程，在此范围内，进行控压</remarks>
        /// </summary>
		private PressureRange[] _ControllerRanges = null;
		/// <summary>
		/// Read from the device on first access and wrapped in a one-element array; if the read
		/// fails the field stays null, null is returned, and the next access tries again.
		/// </summary>
		PressureRange[] IPressureController.ControllerRanges
		{
			get{
				lock(_lock){
					if (_ControllerRanges == null) //仅获取一次,量程为台体量程
					{
						iResponse<Selbera.Domain.Mechanics.PressureRange> pressureRange = _DeviceCommInstance.GetPressureRange();
						if (pressureRange.IsCorrect)
						{
							PressureRange range = new PressureRange(pressureRange.Result.LowerValue,
								pressureRange.Result.UpperValue, pressureRange.Result.Unit.ToString());
							_ControllerRanges = new PressureRange[] { range };
						}
					}
				}
				return _ControllerRanges;
			}
		}

        /// <summary>
        /// Cached result of RatedRange; when it is null the property recomputes it on its next
        /// read.
        /// </summary>
        private PressureRange _RatedRange = null;
        /// <summary>
        /// 额定范围，对应的目标压力可选范围
        /// <remarks>满量程子段最大值</remarks>
        /// </summary>
        PressureRange IPressureController.RatedRange
        {
            // Builds the envelope of all controller ranges, taking the smallest Down and the
            // largest Up; for example, ranges [0, 100] and [-50, 70] give [-50, 100]. This getter
            // takes no lock itself, but ControllerRanges locks while it reads the device.
            get
            {
                if (_RatedRange == null)
                {
					PressureRange[] ranges = ((IPressureController)this).ControllerRanges;
                    PressureRange ratedRange = null;
                    if (ranges != null && ranges.Length > 0)
                    {
                        if (ranges[0] != null)
                            ratedRange = new PressureRange(ranges[0].Down, ranges[0].Up);
                        for (int i = 1; i < ranges.Length; i++)
                        {
                            if (ranges[i] != null)
                            {
                                if (ratedRange == PressureRange.Empty)
                                    ratedRange = new PressureRange(ranges[i].Down, ranges[i].Up);
                                if (ranges[i].Down < ratedRange.Down) //量程最小值
                                    ratedRange.Down = ranges[i].Down;
                                if (ranges[i].Up > ratedRange.Up) //量程最大值
                                    ratedRange.Up = ranges[i].Up;
                            }
                        }
                    }
                    if (ratedRange != null && !ratedRange.IsEmpty())
                        ratedRange = new PressureRange(ratedRange.Down.P, ratedRange.Up.P, ratedRange.Unit);
                    _RatedRange = ratedRange;
                }
                return _RatedRange;
            }
        }

        /// <summary>
        /// Cached separately from _ControllerRanges even though both come from the same device
        /// query; both are cleared together by SetPressureControllerUnit and InitializeDevice.
        /// </summary>
        private PressureRange _SetPointRange = null;
        /// <summary>
        /// 目标压力可设定范围
        /// <remarks>控制点可设定范围</remarks>
        /// </summary>
		PressureRange IPressureController.SetPointRange
		{
			get{
				lock(_lock){
					// As with ControllerRanges, a failed read leaves the cache null, returns null
					// and is retried on the next access.
					if (_SetPointRange == null)
					{
						iResponse<Selbera.Domain.Mechanics.PressureRange> pressureRange = _DeviceCommInstance.GetPressureRange();
						if (pressureRange.IsCorrect)
						{
							_SetPointRange = new PressureRange(pressureRange.Result.LowerValue,
							  pressureRange.Result.UpperValue, pressureRange.Result.Unit.ToString());
						}
					}
				}
				return _SetPointRange;
			}
		}

		/// <summary>
		/// Sends no device command and always returns true.
		/// </summary>
		bool IPressureController.GetSetPointLimitsState()
		{
			lock (_lock)
			{
				return true;
			}
		}
		/// <summary>
		/// 获取控制器无效的压力范围
		/// </summary>
		PressureRange[] IPressureController.InvalidRange
		{
			// Returns an empty array, never null, so callers can loop over it without a check.
			get { return new PressureRange[0]; }
		}

		/// <summary>
		/// 是否为控制模式
		/// </summary>
		/// <returns>处于控制模式返回true，否则返回false</returns>
		bool IPressureController.IsControlMode()
		{
			lock (_lock)
			{
				// Returns true only when the device answers and reports On; a communication
				// failure counts as not being in control mode.
				iResponse<Selbera.Comm.Data.Common.PressureControlMode> code = _DeviceCommInstance.GetPressureControlMode();
				if (code.IsCorrect)
				{
					return code.Result == Selbera.Comm.Data.Common.PressureControlMode.On;
				}
				return false;
			}
		}

		/// <summary>
		/// 激活测量模式
		/// </summary>
		/// <returns>成功返回true，否则返回false</returns>
		bool IPressureController.SetMeasureMode()
		{
			lock (_lock)
			{
				iResponse code = _DeviceCommInstance.ChangeToPressureMeasure();
				if (code.IsCorrect)
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// 激活控制模式，使用该能力前，先调用SetPressureTpye设置控压源类型
		/// <remarks>使用该能力前，先调用SetControllerPressureType设置控压源类型</remarks>
		/// </summary>
		/// <returns>成功返回true，否则返回false</returns>
		bool IPressureController.SetControlMode()
		{
			lock (_lock)
			{
				iResponse code = _DeviceCommInstance.ChangeToPressureControl(); 
				if (code.IsCorrect)
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// 启用通大气操作
		/// <remarks>激活&quot;通大气&quot;后，执行后续操作, 需要切换到true大气压量程，（例如实部量程）</remarks>
		/// <remarks>激活控制器的&quot;通大气&quot;后，重启控制</remarks>
		/// </summary>
		/// <returns>成功返回true 否则返回false</returns>
		bool IPressureController.Vent()
		{
			lock (_lock)
			{
				iResponse code = _DeviceCommInstance.ChangeToPressureVent(); 
				if (code.IsCorrect)
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// 获取通大气前的压力
		/// </summary>
		/// <returns>成功返回压力，否则返回空</returns>
		Pressure IPressureController.GetVentPressure()
		{
			// Always returns an empty pressure; the pressure before venting is not tracked.
			return Pressure.Empty;
		}

        /// <summary>
        /// Sends no zero command to the device and always reports success.
        /// </summary>
        bool IPressureController.Zero()
        {
			lock (_lock)
			{
				return true;
			}
        }

        /// <summary>
        /// 设置控压设置点，使用该能力前，先调用SetControllerPressureType设置控压源类型
        /// <remarks>使用该能力前，先调用SetControllerPressureType设置控压源类型</remarks>
        /// </summary>
        /// <param name="pressure">控压压力值</param>
        /// <returns>成功返回true 否则返回false</returns>
        bool IPressureController.SetTargetPressure(Pressure pressure)
        {
			// In system test mode the call succeeds at once; it touches neither the device nor the
			// vent timer.
			if (SystemTestDevice.IsTestMode)
			{
				return true;
			}
			lock (_lock)
			{
                #region t
                // Any magnitude below 1e-8 counts as a vent point in whatever unit the target
                // uses: 0 Pa is a vent point, 0.00001 kPa is not.
                if (Math.Abs(pressure.P) < Math.Pow(10, -8)) //判断是否为排气点
				{
					isVentPoint = true;
					isVentStable = false;
					isVentFinished = false;
					// Aborts any timer from an earlier zero target so that only one timer updates
					// isVentFinished.
					if (t != null && t.IsAlive)
					{
						t.Abort();
					}
					// The window restarts whenever isVentStable is false, so the loop ends only
					// after 10 continuous stable seconds, checked every 100 ms, or once
					// isVentPoint is cleared. Example: stable at 2 s, unstable at 5 s, stable
					// again from 6 s, so it finishes at about 16 s.
					t=new Thread(delegate()
					{
						DateTime startTime = DateTime.Now;
						while (isVentPoint && DateTime.Now - startTime < new TimeSpan(0, 0, 10))
						{
							if (!isVentStable)
							{
								startTime = DateTime.Now;
							}
							Thread.Sleep(100);
						}
						isVentFinished = true;
					});
					t.IsBackground = true;
					t.Start();
				}
				else
				{
					// Leaving the vent point stops live data from overriding stability. Any timer
					// still running ends at its next check and is no longer consulted.
					isVentPoint = false;
				}
                #endregion
                // Up to three attempts with a one-second pause between them, so failures add about
                // two seconds; the lock is held the whole time, which blocks live-data polls
                // meanwhile.
                int retryCount = 0;
				bool isSuccess = false;
				Selbera.Domain.Mechanics.Pressure tempPressure = Selbera.Domain.Mechanics.Pressure.Empty;
				while (retryCount < 3 && !isSuccess)
				{
					retryCount++;
					tempPressure.Value = pressure.P;
					// The unit is taken from the framework pressure's unit string on every
					// attempt, so the device receives the same value and unit each time.
					tempPressure.Unit = PressureUnit.Parse(pressure.SUnit);
					iResponse code = _DeviceCommInstance.SetTargetPressure(tempPressure);
					isSuccess = code.IsCorrect;
					if (retryCount < 3 && !isSuccess)
						System.Threading.Thread.Sleep(1000);
				}
				// Only a target the device accepted becomes the target that
				// GetPressureControllerLiveData reports.
				if (isSuccess)
					currenttargetPressure = tempPressure;
				return isSuccess;
			}
        }



		/// <summary>
		/// The controller reports a fixed slew rate, so the slew-rate range is empty and the
		/// slew-rate setters below do nothing and return true.
		/// </summary>
		PressureRange IPressureController.GetSlewrateRange()
		{
			return PressureRange.Empty;
		}

		bool IPressureController.SetPressureControllerUnit(string unit)
		{
			lock (_lock)
			{
				iResponse code = _DeviceCommInstance.SetPressureUnit(PressureUnit.Parse(unit));
				if (code.IsCorrect)
				{
					// Cached ranges were read in the old unit; clearing them makes the next read
					// query the device again in the new unit.
					_ControllerRanges = null;
					_SetPointRange = null;
					return true;
				}
				return false;
			}
		}

		SlewRateType IPressureController.SlewRateType
		{
			get
			{
				return SlewRateType.FixedRate;
			}
		}

		bool IPressureController.SetMaxSlewrateValue()
		{
			return true;
		}

		bool IPressureController.SetSlewrateValue(Pressure value)
		{
			return true;
		}

		bool IPressureController.SetSlewrate(SlewRateMode mode)
		{
            return true;
		}

		bool IPressureController.SetPressureType(PressureSensorType sensorType)
		{
			lock (_lock)
			{
				// Any sensor type other than G or A is sent as the cast value -1. Only gauge and
				// absolute have named mappings here.
				PressureType type = (PressureType)(-1);
				if (sensorType == PressureSensorType.G)
					type = PressureType.Gauge;
				else if (sensorType == PressureSensorType.A)
					type = PressureType.Absolut;
				iResponse code = _DeviceCommInstance.SetPressureType(type);
				if (code.IsCorrect)
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Any device type other than gauge or absolute, or a failed read, gives Unknow.
		/// </summary>
		PressureSensorType IPressureController.GetPressureType()
		{
			lock (_lock)
			{
				iResponse<PressureType> type = _DeviceCommInstance.GetPressureType();
				if (type.IsCorrect)
				{
					if (type.Result == PressureType.Gauge)
						return PressureSensorType.G;
					else if (type.Result == PressureType.Absolut)
						return PressureSensorType.A;
				}
				return PressureSensorType.Unknow;
			}
		}

        /// <summary>
        /// Reads the setpoint back from the device, unlike the live data, which reports the last
        /// target that was set here successfully.
        /// </summary>
        Pressure IPressureController.GetTargetPressure()
        {
			lock (_lock)
			{
				iResponse<Selbera.Domain.Mechanics.Pressure> targetPressure = _DeviceCommInstance.GetTargetPressure();
				if (targetPressure.IsCorrect)
				{
					double p = targetPressure.Result.Value;
					Selbera.Domain.Unit unit = targetPressure.Result.Unit;
					return new Pressure(p, unit.ToString());
				}
				return Pressure.Empty;
			}
        }


        /// <summary>
        /// 获取压力控制器工作时数据
        /// <remarks>调用方会在用户设置的时间间隔后请求数据，如果间隔时间短于数据阻塞时间，会在数据通讯阻塞时等待</remarks>
        /// </summary>
        /// <returns>返回压力控制器工作时数据，如果没有数据返回null</returns>
        PressureControllerMeasureValue IPressureController.GetPressureControllerLiveData()
        {
			lock (_lock)
			{
                // Test mode returns random current and target values between 0 and 1 MPa, rounded
                // to three decimals and marked stable.
                if (SystemTestDevice.IsTestMode)
                {
                    Random r = new Random(DateTime.Now.Millisecond);
                    return new PressureControllerMeasureValue(
                        new Pressure(Math.Round(r.NextDouble(), 3), "MPa"),
                        new Pressure(Math.Round(r.NextDouble(), 3), "MPa"),
                        null, null, true, PressureControlMode.On, false
                        , false);
                }
				// Placeholder returned when the device read fails: empty pressures, stability
				// false and control mode Unknown.
				PressureControllerMeasureValue value = new PressureControllerMeasureValue(
					Pressure.Empty, Pressure.Empty, null, null, false, PressureControlMode.Unknown, false, false);
				iResponse<PressureControllerData_AllData> response = _DeviceCommInstance.GetPressureControllerData_AllData();
				if (response.IsCorrect)
			{
                // The target comes from currenttargetPressure, not from the device, so it stays at
                // 0 Pa until a SetTargetPressure call succeeds.
                value.TargetPressure = new Pressure(
                    currenttargetPressure.Value, currenttargetPressure.Unit.ToString());
				value.CurrentPressure = new Pressure(
					response.Result.CurrentPressure.Value, response.Result.CurrentPressure.Unit.ToString());
				value.StableState = response.Result.StableState == PressureStableState.Stable;
				// At a vent point the device's own stability is passed to the timer thread, and
				// the caller sees not stable until that thread reports 10 continuous stable
				// seconds.
				if (isVentPoint) //操作排气点判断
				{
					isVentStable = value.StableState;
					if (!isVentFinished)
					{
						value.StableState = false;
					}
				}
					// Whenever the read succeeds, the mode is reported as On whatever the device
					// is doing, and fault and range-changing are reported false.
					value.ControlMode = PressureControlMode.On;
				value.IsFault = false;
				value.RangeChangingState = false;
			}
				return value;
			}
        }

        string IPressureController.GetPressureControllerUnit()
		{
			lock (_lock)
			{
				iResponse<Selbera.Domain.Unit> unit = _DeviceCommInstance.GetPressureUnit();
				if (unit.IsCorrect)
				{
					Selbera.Domain.Unit value = unit.Result;
					return value.ToString();
				}
				// An empty string signals a failed read; callers that parse the unit must handle
				// it.
				return string.Empty;
			}
        }

		PressureModuleInfo IPressureController.GetExtenalPressureModuleInfo()
		{
			return null;
		}

        PressureModuleInfo IPressureController.GetExtenalPressureStandardDeviceInfo()
        {
            return null;
        }

        T IPressureController.GetPressureRate<T>()
        {
			lock (_lock)
			{
				// Always returns the default value of T; no rate is read from the device.
				return default(T);
			}
        }

        #endregion

        #region 实现IPressureGauge

        void IPressureGauge.SetPressureChannel(PressureChannelType channelType)
        {
            // Only stored; no command is sent, and nothing shown here reads it back.
            _PressureChannelType = channelType;
        }

        Pressure IPressureGauge.GetPressure()
        {
			lock (_lock)
			{
				iResponse<Selbera.Domain.Mechanics.Pressure> pressure = _DeviceCommInstance.GetPressure();
				if (pressure.IsCorrect)
				{
					double p = pressure.Result.Value;
					Selbera.Domain.Unit unit = pressure.Result.Unit;
					return new Pressure(p, unit.ToString());
				}
				return Pressure.Empty;
			}
        }

        /// <summary>
        /// 获取压力测量的范围
        /// <remarks>目前压力测量范围都是rpm的量程</remarks>
        /// </summary>
        PressureRange IPressureGauge.GetPressureRange()
        {
			lock (_lock)
			{
				iResponse<Selbera.Domain.Mechanics.PressureRange> wholeRange = _DeviceCommInstance.GetPressureRange();
				if (wholeRange.IsCorrect)
				{
					double lv = wholeRange.Result.LowerValue;
					double uv = wholeRange.Result.UpperValue;
					Selbera.Domain.Unit unit = wholeRange.Result.Unit;
					return new PressureRange(lv, uv, unit.ToString());
				}
				return PressureRange.Empty;
			}
        }

        /// <summary>
        /// 设置压力测量段的显示单位
        /// </summary>
        bool IPressureGauge.SetPressureUnit(string unit)
        {
			lock (_lock)
			{
				// Sends the same unit command as SetPressureControllerUnit.
				iResponse code = _DeviceCommInstance.SetPressureUnit(PressureUnit.Parse(unit));
				if (code.IsCorrect)
				{
					return true;
				}
				return false;
			}
        }

        bool IPressureGauge.Zero()
        {
			lock (_lock)
			{
				return true;
			}
        }

        PressureAccuracy IPressureGauge.GetPressureAccuracy()
        {
            return null;
        }

        #endregion

        #region defination of ISolutableDevice

        /// <summary>
        /// Fixed identifier, and the same name that the constructor passes when it loads the serial
        /// configuration.
        /// </summary>
        string ISolutionDevice.DeviceID { get { return "FRS4"; } }

        List<ISolutionDevice> ISolutionDevice.ISubDevices { get { return _ISubDevices; } set { _ISubDevices = value; } }

        ISolutionDevice ISolutionDevice.HostDevice { get { return _HostDevice; } set { _HostDevice = value; } }

        bool ISolutionDevice.IsExist()
        {
			lock (_lock)
			{
				// A failed launch is ignored so that the device check below still runs; the launch
				// can hold the lock for about five seconds while the program starts.
				try
				{
					this.CheckAndStartProcess(PROCESS_NAME, PROCESS_PATH);
				}
				catch { }
				return _DeviceCommInstance.IsExist();
			}
        }

        DeviceInfoBase ISolutionDevice.DeviceInfo
        {
            get{return _DeviceInfo;}
            set { _DeviceInfo = value; }
        }

        bool ISolutionDevice.HasError { get { return false; } }

        /// <summary>
        /// A new collection is created on every read, and HasError is always false, so no device
        /// errors are reported.
        /// </summary>
        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList { get { return new DeviceErrorMessageCollection(1); } }

        string ISolutionDevice.GetDeviceCode()
        {
			lock (_lock)
			{
				// The three identity queries below return an empty string when the device does not
				// answer correctly.
				iResponse<string> response = _DeviceCommInstance.GetSerialNumber();
				if (response.IsCorrect)
					return response.Result;
				else
					return string.Empty;
			}
        }

        string ISolutionDevice.GetDeviceType()
        {
			lock (_lock)
			{
				iResponse<string> response = _DeviceCommInstance.GetDevType();
				if (response.IsCorrect)
					return response.Result;
				else
					return string.Empty;
			}
        }

        string ISolutionDevice.GetDeviceVersion()
        {
			lock (_lock)
			{
				iResponse<string> response = _DeviceCommInstance.GetVersion();
				if (response.IsCorrect)
					return response.Result;
				else
					return string.Empty;
			}
        }

		bool ISolutionDevice.InitializeDevice(Cal2.Device.Base.DeviceInitializationArgument argument)
        {
			// Clearing the caches makes the next range access read the device again; the method
			// always reports success.
			if (argument.ContainInterface(typeof(IPressureController)))
			{
				_ControllerRanges = null;
				_SetPointRange = null;
			}
			return true;
        }

        /// <summary>
        /// Keyboard lock, trouble clearing and reset send no device commands and always report
        /// success.
        /// </summary>
        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
			lock (_lock)
			{
				return true;
			}
        }

        bool ISolutionDevice.LostTrouble()
        {
            return true;
        }

        bool ISolutionDevice.Reset()
        {
			lock (_lock)
			{
				return true;
			}
        }

        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add
            {
                this._OnInstrumentComm += value;
            }
            remove
            {
                this._OnInstrumentComm -= value;
            }
        }

        /// <summary>
        /// Stored and returned as set; nothing here starts a synchronous receive loop that would
        /// use it.
        /// </summary>
        int ISolutionDevice.SyncReceiveInterval
        {
            get
            {
                return _SyncReceiveInterval;
            }
            set
            {
                _SyncReceiveInterval = value;
            }
        }

        private string MemoryStr = string.Empty;

        /// <summary>
        /// Both streaming hooks are empty; data is only read when a caller polls for it.
        /// </summary>
        void ISolutionDevice.StartPostbackData()
        {
        }

        void ISolutionDevice.StopDataRecieve()
        {
        }

        bool ISolutionDevice.IsVirtualed { get { return false; } }

        private ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>()
        {
            CommunicationMode.SerialPort, CommunicationMode.Network
        };
        /// <summary>
        /// 支持的通信模式
        /// </summary>
        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }
        /// <summary>
        /// 默认通信模式
        /// </summary>
        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.SerialPort; }
        }
        /// <summary>
        /// 初始化通信接口
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            // For a serial link the port comes from the supplied configuration, while baud rate,
            // data bits, stop bits and parity come from the supplied serial configuration or, if
            // that is null, from the one loaded in the constructor.
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                if (config.SerialPortConfig != null)
                {
                    _SerialPortConfig = config.SerialPortConfig;
                }
                ISolutionDeviceInterface.CommSettings = new Selbera.Comm.Core.SerialPortCommSettings(
                    config.SerialPort, _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity);
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                // IPAddress.Parse and Int32.Parse throw on malformed text, so a bad address or
                // port raises an exception here instead of at Open. Modes other than serial and
                // network leave CommSettings unchanged.
                ISolutionDeviceInterface.CommSettings = new Selbera.Comm.Core.SocketCommSettings(IPAddress.Parse(config.IPAddress),
                                                                                Int32.Parse(config.Port), true, 2500);
            }
        }
        /// <summary>
        /// 测试类设备实现该方法，来判断设备初始化的参数是否满足要求
        /// <remarks>若该方法返回false，那么该设备将不能实现测试功能</remarks>
        /// </summary>
        /// <param name="args">初始化参数</param>
        /// <returns>满足测试要求返回true，否则返回false</returns>
        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            // Claims the source, controller and gauge roles only; every other type, including
            // ISolutionDevice itself, gives false.
            if (type == typeof(IPressureSource))
                return true;
            else if (type == typeof(IPressureController))
                return true;
            else if (type == typeof(IPressureGauge))
                return true;
            else
                return false;
        }
        /// <summary>
        /// 如果设备带有子设备，该方法代表设备是否作为该子设备的主机
        /// </summary>
        /// <param name="deviceID">子设备ID</param>
        /// <returns>是返回true，否则返回false</returns>
        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }


        #endregion


        #region defination of IDevice
        /// <summary>
        /// A fixed address is reported, and SetDeviceAddress ignores its argument, because
        /// addressing is not supported.
        /// </summary>
        int IDevice.DeviceAddress { get { return 255; } }

        bool IDevice.SupportDeviceAddress { get { return false; } }

        void IDevice.SetDeviceAddress(int deviceAddress)
        {

        }

        bool IDevice.SupportConfigUsbLocation { get { return false; } }

        Selbera.Comm.Devices.BaseDevice IDevice.DeviceCommInstance { get { return _DeviceCommInstance; } }

        Selbera.Comm.Core.CommSettings IDevice.CommSettings { get { return _CommSettings; } set { _CommSettings = value; } }

        bool IDevice.Online { get { return _DeviceCommInstance.Connected; } }

        bool IDevice.Enabled { get { return _DeviceCommInstance.Enabled; } set { _DeviceCommInstance.Enabled = value; } }

        /// <summary>
        /// 若设备不仅支持通过串口通信，也可以通过RS485进行网络通信等等。则在打开串口/网口之前，视具体情况防止下位机
        /// </summary>
        /// <returns></returns>
        bool IDevice.Open()
        {
            // CommSettings must be set, normally by InitializeCommunication, before the connection
            // is opened.
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }
            try
            {
                // A connected earlier instance is closed before being replaced, so the port is
                // released before a new object opens it.
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
                    _DeviceCommInstance.Close();
                
                _DeviceCommInstance = new Selbera.Comm.Devices.FRS4.FRS4(ISolutionDeviceInterface.CommSettings);
                // Set on each new instance because every Open builds a new communication object.
                _DeviceCommInstance.RetryCount = 2;
                return _DeviceCommInstance.Open();
            }
            catch (Exception e)
            {
                // Connection errors are logged and reported as false rather than thrown; only
                // missing settings throw.
                Cal2Logger.Instance.Exception(e);
                return false;
            }
        }

        void IDevice.OnBeforeClose()
        {
        }

        void IDevice.Close()
        {
            _DeviceCommInstance.Close();
        }

        bool IDevice.IsASyncReceived
        {
            get { return _IsASyncReceived; }
        }

        bool IDevice.IsHandlingAsyncMessage
        {
            get { return _IsHandlingAsyncMessage; }
        }
        /// <summary>
        /// Fixed at three seconds and public, outside any explicit interface implementation.
        /// </summary>
        public int VentWaitSeconds { get => 3 /*排气等待*/; }

        void IDevice.RegisterAsyncReceivedHandler()
        {
            // The flag is set before subscribing, so the handler's IsASyncReceived check passes
            // from the first event on.
            _IsASyncReceived = true;
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += CommInstance_DataReceived;
        }

        private void CommInstance_DataReceived()
        {
            // Returns early when the device is disabled, when asynchronous receiving is off, or
            // when a message is already being handled, so handling never overlaps.
            if (!ISolutionDeviceInterface.Enabled)
                return;
            if (!ISolutionDeviceInterface.IsASyncReceived)
                return;
            if (ISolutionDeviceInterface.IsHandlingAsyncMessage)
                return;
            try
            {
                // The flag is raised and lowered around an empty body; nothing from the received
                // data is processed.
                _IsHandlingAsyncMessage = true;

            }
            catch (Exception e)
            {
                Cal2Logger.Instance.Exception(e);
            }
            finally
            {
                _IsHandlingAsyncMessage = false;
            }
        }

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            // Unsubscribes before clearing the flag; UnRegisiter must be called while the same
            // communication instance is current, since Open replaces that instance.
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= CommInstance_DataReceived;
            _IsASyncReceived = false;
        }

        void IDisposable.Dispose()
        {
            // Disposes only the underlying communication object of the current connection.
            _DeviceCommInstance.CommInstance.Dispose();
        }



        #endregion

        #region IPressureSource接口成员

        /// <summary>
        /// 工作介质
        /// </summary>
        string IPressureSource.WorkMedium
		{
			get { return WorkMediumHelper.Air; }
		}
        /// <summary>
        /// 压力控制器或者压力表显示范围所需的接口类型
        /// <remarks>用于区分压力控制器及压力表每个点的显示范围；
        /// 如果该压力源类型是压力控制器，则返回值为typeof(IPressureController)。如果是压力表，则返回值为typeof(IPressureGauge)</remarks>
        /// </summary>
        Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            get 
            {
                // The display range comes from the gauge interface, even though the class also
                // acts as a controller.
                return typeof(IPressureGauge);
            }
        }

        #endregion

        private void CheckAndStartProcess(string processName, string processPath)
        {
            // Only the existence of a process with this name is checked; its path and state are
            // not.
            bool processExists = Process.GetProcessesByName(processName).Any(); // .NET 3.5 兼容，返回 bool

            if (processExists)
            {
                // 进程已运行，不做任何操作
            }
            else
            {
                // 进程未运行，尝试自动启动
                StartProcessAsAdmin(processPath);
            }
        }
        /// <summary>
        /// Returns quietly when the program file is missing, so IsExist continues without it.
        /// </summary>
        private void StartProcessAsAdmin(string processPath)
        {
            if (!File.Exists(processPath))
            {
                return;
            }

            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = processPath;
                startInfo.UseShellExecute = true;
                // With shell execute, the "runas" verb asks Windows to start the program elevated,
                // which shows the UAC prompt.
                startInfo.Verb = "runas"; // 以管理员身份运行，触发 UAC

                // Disposing the Process object only releases its handle; the started program keeps
                // running.
                using (Process process = new Process())
                {
                    process.StartInfo = startInfo;
                    process.Start();
                }
                // 给外部程序一点启动时间（可选）
                System.Threading.Thread.Sleep(5000);
            }
            catch
            {
            }
        }
    }
}
