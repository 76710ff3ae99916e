/*
 * Adapts an HP34420A communication driver to the calibration framework's multimeter, device and
 * range-gear interfaces. InitializeCommunication stores CommSettings, and Open builds the driver
 * from them. Nearly every later call goes through _DeviceCommInstance, so Open has to succeed
 * first. There are two reading paths. IMultimeter records a gear in _PresentMeasuringGear, and its
 * type picks the conversion: volts to mV, amperes to mA, ohms unchanged. IMultimeterRangeGear
 * records currentRange and re-expresses the reading in that range's unit. Most driver calls are
 * serialized on _lock, while NPLC and acquisition rate are only kept in fields here.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Text;
using Cal2.Device.Base;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using Cal2.MetrologyBase.Electricity;
using Cal2.Device.Base.Multimeters;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Temperatures;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Selbera.Comm.Data.Common;
using System.Collections.ObjectModel;
using Cal2.Device.Communications;
using SwitchValue = Cal2.MetrologyBase.Electricity.SwitchValue;

namespace Cal2.Device.Agilent3458A
{
	/// <summary>
	/// Agilent 34420A型 多用表
	/// </summary>
	[Cal2.Device.Base.Attributes.ConfigurableDeviceAttribute("6000")]
	public class Agilent34420A : MultimeterBase, Cal2.Device.Interfaces.Electrics.IMultimeter, ISolutionDevice, IDevice, IDisposable, ISetNPLC, IDataAcquisitionRate, ISharingDevice, IMultimeterAccuracyInfo, Cal2.Device.Interfaces.IMeasuringCapability, Cal2.Device.Interfaces.Electrics.IMultimeterPortLine, Cal2.Device.Interfaces.Electrics.IMultimeterRangeGear
	{
		/// <summary>
		/// Wires the interface self-reference, loads the stored serial defaults and builds the
		/// fixed list of selectable gears.
		/// </summary>
		public Agilent34420A()
		{
			// Explicitly implemented interface members cannot be reached through this without a
			// cast, so this field gives InitializeCommunication and Open a typed handle for
			// reading and writing CommSettings.
			ISolutionDeviceInterface = this;

			// This configuration is the fallback that InitializeCommunication uses when its
			// argument carries no SerialPortConfig.
			_SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("HP34420A");

			// Sixteen entries: AutoRange plus fixed ranges for voltage, resistance and current.
			// Selecting one only records it; the commands sent by ChangeToMeasure_V, _A and _OHM
			// choose the function and carry no range.
			_SupportMeasureingGearList = new List<MeasuringGearBase>()
			{
				VoltageMeasuringGear.AutoRange,
				VoltageMeasuringGear.U100mV,
				VoltageMeasuringGear.U1V,
				VoltageMeasuringGear.U10V,
				VoltageMeasuringGear.U100V,
				VoltageMeasuringGear.U1000V,

				ResistanceMeasuringGear.AutoRange,
				ResistanceMeasuringGear.R100ohm,
				ResistanceMeasuringGear.R1Kohm,
				ResistanceMeasuringGear.R10Kohm,
				ResistanceMeasuringGear.R100Kohm,

				CurrentMeasuringGear.AutoRange,
				CurrentMeasuringGear.I10mA,
				CurrentMeasuringGear.I100mA,
				CurrentMeasuringGear.I1A,
				CurrentMeasuringGear.I3A
			};
		}

		#region [ Private Fields ]
		private ISolutionDevice ISolutionDeviceInterface;

		/// <summary>
		/// Only ClearSwitchStatus touches this field, creating it on first use and clearing it
		/// afterwards.
		/// </summary>
		private SwitchValue _SwitchValue;

		/// <summary>
		/// Set only when SetRangeGear succeeds. While it is null,
		/// IMultimeterRangeGear.GetMeasureValue returns Empty without querying the device.
		/// </summary>
		private PhysicalQuantity currentRange;

		private string MemoryStr = string.Empty;
		#endregion

		#region [ ISolutionDevice Members ]

		string ISolutionDevice.DeviceID { get { return "HP34420A"; } }

		List<Cal2.Device.Interfaces.Base.ISolutionDevice> _ISubDevices;
		Cal2.Device.Interfaces.Base.ISolutionDevice _HostDevice;

		List<Cal2.Device.Interfaces.Base.ISolutionDevice> ISolutionDevice.ISubDevices
		{
			get { return _ISubDevices; }
			set { _ISubDevices = value; }
		}

		Cal2.Device.Interfaces.Base.ISolutionDevice ISolutionDevice.HostDevice
		{
			get { return _HostDevice; }
			set { _HostDevice = value; }
		}

		/// <summary>
		/// Needs a driver instance created by Open; before that, _DeviceCommInstance is null and
		/// the call throws NullReferenceException.
		/// </summary>
		bool ISolutionDevice.IsExist()
		{
			lock (_lock)
			{
				return _DeviceCommInstance.IsExist();
			}
		}

		DeviceInfoBase _DeviceInfo = new DeviceInfoBase("HP34420A");

		DeviceInfoBase ISolutionDevice.DeviceInfo
		{
			get
			{
				return _DeviceInfo;
			}
			set
			{
				_DeviceInfo = value;
			}
		}
		/// <summary>
		/// Reports no error at all times, and ErrorMsgList hands out a new collection on each read.
		/// </summary>
		bool ISolutionDevice.HasError { get { return false; } }

		DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
		{
			get { return new DeviceErrorMessageCollection(1); }
		}

		string ISolutionDevice.GetDeviceCode()
		{
			lock (_lock)
			{
				return _DeviceCommInstance.GetSN();
			}
		}

		string ISolutionDevice.GetDeviceType()
		{
			lock (_lock)
			{
				return _DeviceCommInstance.GetName();
			}
		}

		/// <summary>
		/// Returns the same driver name as GetDeviceType.
		/// </summary>
		string ISolutionDevice.GetDeviceVersion()
		{
			lock (_lock)
			{
				return _DeviceCommInstance.GetName();
			}
		}

		/// <summary>
		/// Online reads _DeviceCommInstance.Connected, so Open must have run first. Init is sent
		/// only while connected, but the rate and gear are updated either way.
		/// </summary>
		bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
		{
			lock (_lock)
			{
				if (((IDevice)this).Online)
					_DeviceCommInstance.Init();
				// Unknown leaves the previous rate and NPLC in place.
				if(argument.MultimeterRate!= DataAcquisitionRate.Unknown)
				{
					((IDataAcquisitionRate)this).SetPresentRate(argument.MultimeterRate);
				}
				// GetMeasurementValue picks its conversion from the gear's type, and
				// SetMeasureGear is what replaces this value with a current, resistance or voltage
				// gear.
				_PresentMeasuringGear = PluseMeasuringGear.AutoRange;//默认量程Auto
			}
			return true;
		}

		bool ISolutionDevice.LockKeyboard(bool isLock)
		{
			return true;
		}

		bool ISolutionDevice.LostTrouble()
		{
			return true;
		}

		bool ISolutionDevice.Reset()
		{
			return true;
		}

		DeviceDataReceivedHandler _OnInstrumentComm;

		event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
		{
			add { _OnInstrumentComm += value; }
			remove { _OnInstrumentComm -= value; }
		}

		/// <summary>
		/// Only stored and returned here; the default is 300.
		/// </summary>
		int _SyncReceiveInterval = 300;

		int ISolutionDevice.SyncReceiveInterval
		{
			get { return _SyncReceiveInterval; }
			set { _SyncReceiveInterval = value; }
		}

		void ISolutionDevice.StartPostbackData()
		{

		}

		void ISolutionDevice.StopDataRecieve()
		{
		}

		bool ISolutionDevice.IsVirtualed
		{
			get { return false; }
		}

		/// <summary>
		/// Three modes are offered, but InitializeCommunication builds settings only for SerialPort
		/// and GPIB.
		/// </summary>
		ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>()
		{
			CommunicationMode.SerialPort,CommunicationMode.Network,CommunicationMode.GPIB
		};

		Thread SyncDataUploadThread;

		ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
		{
			get { return _commModes; }
		}

		CommunicationMode ISolutionDevice.DefaultCommMode
		{
			get { return CommunicationMode.SerialPort; }
		}
		SerialPortConfig _SerialPortConfig = new SerialPortConfig();
		/// <summary>
		/// For serial, the port name comes from config while line parameters come from
		/// config.SerialPortConfig, or else from the constructor's defaults. For GPIB, settings are
		/// replaced only when the address is non-empty. For any other mode, CommSettings is left as
		/// it was.
		/// </summary>
		void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
		{
			if (config.CommunicationMode == CommunicationMode.SerialPort)
			{
				if (config.SerialPortConfig != null)
				{
					_SerialPortConfig = config.SerialPortConfig;
				}

				ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(
					config.SerialPort
					, _SerialPortConfig.Baudrate
					, _SerialPortConfig.DataBits
					, _SerialPortConfig.StopBits
					, _SerialPortConfig.Parity);
			}
			else if (config.CommunicationMode == CommunicationMode.GPIB)
			{
				if (!string.IsNullOrEmpty(config.GPIBAddress))
				{
					ISolutionDeviceInterface.CommSettings = new GPIBCommSettings(config.GPIBAddress);
				}
			}
		}

		bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
		{
			return true;
		}

		bool ISolutionDevice.AsOneTypeOf(Type type)
		{
			return true;
		}

		bool ISolutionDevice.AsDeviceHost(string deviceID)
		{
			return false;
		}
		#endregion

		#region [ IDevices ]

		/// <summary>
		/// The address is fixed at 255 and reported as unsupported, and SetDeviceAddress ignores
		/// its argument.
		/// </summary>
		int IDevice.DeviceAddress { get { return 255; } }

		bool IDevice.SupportDeviceAddress { get { return false; } }

		void IDevice.SetDeviceAddress(int deviceAddress)
		{
		}

		bool IDevice.SupportConfigUsbLocation { get { return false; } }

		BaseDevice IDevice.DeviceCommInstance
		{
			get { return _DeviceCommInstance; }
		}

		private CommSettings _CommSettings;

		CommSettings IDevice.CommSettings
		{
			get { return _CommSettings; }
			set { _CommSettings = value; }
		}

		bool IDevice.Online
		{
			get { return _DeviceCommInstance.Connected; }
		}

		bool IDevice.Enabled
		{
			get { return _DeviceCommInstance.Enabled; }
			set { _DeviceCommInstance.Enabled = value; }
		}

		Selbera.Comm.Devices.HP34420A _DeviceCommInstance = null;
		/// <summary>
		/// Throws before connecting when no CommSettings exist. Any other exception raised while
		/// creating or opening the driver is logged and turned into false.
		/// </summary>
		bool IDevice.Open()
		{
			if (ISolutionDeviceInterface.CommSettings == null)
			{
				throw new Cal2.Exceptions.MissingCommSettingException("please set communication parameter before connecting");
			}
			try
			{
				// A still-connected earlier driver is closed before the field is overwritten with
				// a new instance.
				if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
					_DeviceCommInstance.Close();

				_DeviceCommInstance = new HP34420A(ISolutionDeviceInterface.CommSettings);
				// Allows the driver two retries on each exchange.
				_DeviceCommInstance.RetryCount = 2;
				return _DeviceCommInstance.Open();
			}
			catch (Exception e)
			{
				Cal2Logger.Instance.Exception(e);
				return false;
			}
		}

		void IDevice.OnBeforeClose()
		{
		}

		/// <summary>
		/// Requires a prior Open; it does not check for null.
		/// </summary>
		void IDevice.Close()
		{
			_DeviceCommInstance.Close();
		}

		bool _IsASyncReceived;

		bool IDevice.IsASyncReceived
		{
			get { return _IsASyncReceived; }
		}

		bool _IsHandlingAsyncMessage;

		bool IDevice.IsHandlingAsyncMessage
		{
			get { return _IsHandlingAsyncMessage; }
		}


		void IDevice.RegisterAsyncReceivedHandler()
		{
		}

		private void CommInstance_DataReceived()
		{

		}

		void IDevice.UnRegisiterAsyncReceivedHandler()
		{
		}
		#endregion

		object _lock = new object();

		/// <summary>
		/// Disposes the driver's underlying communication object only when Open has created a
		/// driver.
		/// </summary>
		void IDisposable.Dispose()
		{
			if (_DeviceCommInstance != null)
				_DeviceCommInstance.CommInstance.Dispose();
		}

		List<MeasuringGearBase> _SupportMeasureingGearList;
		List<MeasuringGearBase> Cal2.Device.Interfaces.Electrics.IMultimeter.SupportMeasureingGearList
		{
			get { return _SupportMeasureingGearList; }
		}

		MeasuringGearBase _PresentMeasuringGear = VoltageMeasuringGear.AutoRange;
		MeasuringGearBase Cal2.Device.Interfaces.Electrics.IMultimeter.PresentMeasuringGear
		{
			get { return _PresentMeasuringGear; }
		}
		
		/// <summary>
		/// The lock is reentrant, so the GetMeasureValue_* helpers can take it again. A gear of any
		/// type other than current, resistance or voltage yields Empty.
		/// </summary>
		PhysicalQuantity Cal2.Device.Interfaces.Electrics.IMultimeter.GetMeasurementValue()
		{
			lock (_lock)
			{
				if (_PresentMeasuringGear is CurrentMeasuringGear)
				{
					return GetMeasureValue_A();
				}
				else if (_PresentMeasuringGear is ResistanceMeasuringGear)
				{
					return GetMeasureValue_OHM();
				}
				else if (_PresentMeasuringGear is VoltageMeasuringGear)
				{
					return GetMeasureValue_V();
				}
				else
					return PhysicalQuantity.Empty;
			}
		}

		/// <summary>
		/// Resistance switching uses four-wire when no wire type is given.
		/// </summary>
		bool Cal2.Device.Interfaces.Electrics.IMultimeter.SetMeasureGear(MeasuringGearBase gear)
		{
			return ((IMultimeter)this).SetMeasureGear(gear, RTDWireType.Wire4);
		}
		/// <summary>
		/// Holds no lock itself; each ChangeToMeasure_* helper takes _lock. A gear of an
		/// unrecognized type returns false without contacting the device.
		/// </summary>
		bool Cal2.Device.Interfaces.Electrics.IMultimeter.SetMeasureGear(MeasuringGearBase gear, RTDWireType wire)
		{
			bool resu = false;
			if (gear is CurrentMeasuringGear)
			{
				resu = ChangeToMeasure_A(gear);
			}
			else if (gear is VoltageMeasuringGear)
			{
				resu = ChangeToMeasure_V(gear);
			}
			else if (gear is ResistanceMeasuringGear)
			{
				resu = ChangeToMeasure_OHM(gear, wire);
			}
			return resu;
		}

		/// <summary>
		/// Returns null under every condition; the stored _SwitchValue is not exposed.
		/// </summary>
		SwitchValue Cal2.Device.Interfaces.Electrics.IMultimeter.GetSwitchValue()
		{
			lock (_lock)
			{
				return null;
			}
		}

		/// <summary>
		/// Returns true in all cases.
		/// </summary>
		bool Cal2.Device.Interfaces.Electrics.IMultimeter.ClearSwitchStatus()
		{
			lock (_lock)
			{
				if (_SwitchValue == null)
					_SwitchValue = new SwitchValue();
				else
					_SwitchValue.ClearStatus();

				return true;
			}
		}

		#region ISetNPLC 成员
		double Cal2.Device.Interfaces.Electrics.ISetNPLC.MinNPLC
		{
			get { return _MinNPLC; }
		}

		double Cal2.Device.Interfaces.Electrics.ISetNPLC.MaxNPLC
		{
			get { return _MaxNPLC; }
		}

		double Cal2.Device.Interfaces.Electrics.ISetNPLC.PresentNPLC
		{
			get { return _PresentNPLC; }
		}

		/// <summary>
		/// The accepted NPLC range is 0.02 to 100, inclusive at both ends.
		/// </summary>
		double _MinNPLC = 02.0 / 100;
		double _MaxNPLC = 100;
		double _PresentNPLC = 10;
		/// <summary>
		/// Validates and stores the value only. For example, 0.01 returns false and leaves the
		/// current value, while 100 is accepted.
		/// </summary>
		bool Cal2.Device.Interfaces.Electrics.ISetNPLC.SetNPLC(double nplc)
		{
			if (nplc > _MaxNPLC || nplc < _MinNPLC)
				return false;
			else
			{
				_PresentNPLC = nplc;
				return true;
			}
		}
		#endregion

		#region IDataAcquisitionRate 成员
		List<DataAcquisitionRate> _MyRates = new List<DataAcquisitionRate>() { DataAcquisitionRate.Fast, DataAcquisitionRate.Medium, DataAcquisitionRate.Slow };
		List<DataAcquisitionRate> Cal2.Device.Interfaces.Electrics.IDataAcquisitionRate.ConfigurableRates
		{
			get { return _MyRates; }
		}

		DataAcquisitionRate _PresentRate = DataAcquisitionRate.Medium;
		DataAcquisitionRate Cal2.Device.Interfaces.Electrics.IDataAcquisitionRate.PresentDataAcquisitionRate
		{
			get { return _PresentRate; }
		}

		/// <summary>
		/// The rate is stored before being mapped to NPLC: Fast gives 1, Medium gives 10, and Slow
		/// or any other value gives 100. All three values lie inside the SetNPLC range, so the call
		/// never fails.
		/// </summary>
		void Cal2.Device.Interfaces.Electrics.IDataAcquisitionRate.SetPresentRate(DataAcquisitionRate rate)
		{
			_PresentRate = rate;
			if (rate == DataAcquisitionRate.Fast)
			{
				((Cal2.Device.Interfaces.Electrics.ISetNPLC)this).SetNPLC(1);
			}
			else if (rate == DataAcquisitionRate.Medium)
			{
				((Cal2.Device.Interfaces.Electrics.ISetNPLC)this).SetNPLC(10);
			}
			else
				((Cal2.Device.Interfaces.Electrics.ISetNPLC)this).SetNPLC(100);
		}
		/// <summary>
		/// Slow returns 2000 ms and Medium returns 200 ms; Fast or any other rate returns 0.
		/// </summary>
		int Cal2.Device.Interfaces.Electrics.IDataAcquisitionRate.GetIntegrationTimeMilliseconds()
		{
			if (_PresentRate == DataAcquisitionRate.Slow)
			{
				return 2000;
			}
			else if (_PresentRate == DataAcquisitionRate.Medium)
			{
				return 200;
			}
			return 0;
		}
		#endregion

		#region IMultimeterAccuracyInfo 成员


		/// <summary>
		/// Each line pairs by position with the matching line from GetAccuracyInfo: the first with
		/// the mV span, the second with the kΩ span.
		/// </summary>
		string Cal2.Device.Interfaces.Electrics.IMultimeterAccuracyInfo.GetRangeInfo()
		{
			StringBuilder resu = new StringBuilder();
			resu.AppendLine("(-100~100)mV");
			resu.Append("(-1~1)kΩ");
			return resu.ToString();
		}

		string Cal2.Device.Interfaces.Electrics.IMultimeterAccuracyInfo.GetAccuracyInfo()
		{
			StringBuilder resu = new StringBuilder();
			resu.AppendLine("0.004%+0.004%");
			resu.Append("0.007%+0.002%");
			return resu.ToString();
		}
		#endregion		
		#region IMeasuringCapability 成员
		Type Cal2.Device.Interfaces.IMeasuringCapability.DisplayRangeInfoInterface
		{
			get { return typeof(Cal2.Device.Interfaces.Electrics.IMultimeter); }
		}
		#endregion
		#region [IMultimeterPortLine Members]
		/// <summary>
		/// Six entries; the last two are MultimeterPort.Null.
		/// </summary>
		List<MultimeterPort> Cal2.Device.Interfaces.Electrics.IMultimeterPortLine.GetMultimeterPorts()
		{
			return new List<MultimeterPort>() { MultimeterPort.Ω_4Wire, MultimeterPort.V_Ω, 
												 MultimeterPort.Ω_4Wire_Com, MultimeterPort.COM,MultimeterPort.Null,MultimeterPort.Null };
		}

		/// <summary>
		/// A fixed count that does not depend on range or rate.
		/// </summary>
		int Cal2.Device.Interfaces.Electrics.IMultimeterPortLine.GetDisplayBits()
		{
			return 8;
		}
		#endregion

		#region [IMultimeterRangeGear]
		bool Cal2.Device.Interfaces.Electrics.IMultimeterRangeGear.SetRangeGear(MetrologyBase.PhysicalQuantity range, bool isAC)
		{
			return ((Cal2.Device.Interfaces.Electrics.IMultimeterRangeGear)this).SetRangeGear(range, RTDWireType.Wire4, isAC);
		}

		/// <summary>
		/// Accepts a positive value, or one whose magnitude is below 1e-8, which is treated as
		/// zero. For example, 5 and 0 pass, while -1 returns false at once. The type is tested as
		/// Current, then Voltage, then Resistance, and only the function and AC/DC or wire choice
		/// are sent. Because currentRange changes only on success, a failed switch keeps the
		/// previous unit for readings.
		/// </summary>
		bool Cal2.Device.Interfaces.Electrics.IMultimeterRangeGear.SetRangeGear(MetrologyBase.PhysicalQuantity range, RTDWireType wire, bool isAC)
		{
			bool resu = false;
			if (range.Value > 0 || Math.Abs(range.Value) < Math.Pow(10, -8))
			{
				Current rg = range as Current;
				if (rg != null)
				{
					resu = ChangeMeasureToCurrent(rg, isAC);
				}
				else
				{
					Voltage rgVol = range as Voltage;
					if (rgVol != null)
					{
						resu = ChangeMeasureToVoltage(rgVol, isAC);
					}
					else
					{
						Resistance rgRes = range as Resistance;
						if (rgRes != null)
						{
							resu = ChangeMeasureToResistance(rgRes, wire);
						}
					}
				}
				if (resu)
				{
					currentRange = range;
				}
			}
			return resu;
		}

		/// <summary>
		/// Builds the raw reading in A, V or ohm according to currentRange's type and converts it
		/// with ToOtherUnit into currentRange's unit. A failed response, or a range of another
		/// type, yields Empty. Unlike the IMultimeter readers, this path takes no lock.
		/// </summary>
		Cal2.MetrologyBase.PhysicalQuantity Cal2.Device.Interfaces.Electrics.IMultimeterRangeGear.GetMeasureValue()
		{
			Cal2.MetrologyBase.PhysicalQuantity resu = Cal2.MetrologyBase.PhysicalQuantity.Empty;
			if (currentRange != null)
			{
				iResponse<double> resp = _DeviceCommInstance.GetMeasureValue();
				if (resp.IsCorrect)
				{
					Cal2.MetrologyBase.Electricity.Current cr = currentRange as Cal2.MetrologyBase.Electricity.Current;
					if (cr != null)
					{
						resu = new Cal2.MetrologyBase.Electricity.Current(
							resp.Result, Selbera.Domain.Electricity.CurrentUnit.A).ToOtherUnit(cr.Unit);
					}
					else
					{
						Cal2.MetrologyBase.Electricity.Voltage vol = currentRange as Cal2.MetrologyBase.Electricity.Voltage;
						if (vol != null)
						{
							resu = new Cal2.MetrologyBase.Electricity.Voltage(
								resp.Result, Selbera.Domain.Electricity.VoltageUnit.V).ToOtherUnit(vol.Unit);
						}
						else
						{
							Cal2.MetrologyBase.Electricity.Resistance res = currentRange as Cal2.MetrologyBase.Electricity.Resistance;
							if (res != null)
							{
								resu = new Cal2.MetrologyBase.Electricity.Resistance(
									resp.Result, Selbera.Domain.Electricity.ResistanceUnit.Ohm).ToOtherUnit(res.Unit);
							}
						}
					}
				}
			}
			return resu;
		}

		/// <summary>
		/// isAc chooses the AC or DC current command, and the result is the response's IsCorrect.
		/// </summary>
		private bool ChangeMeasureToCurrent(Current rg, bool isAc)
		{
			iResponse resp;
			if (isAc)
			{
				resp = _DeviceCommInstance.ChangeToMeasure_AC_Current();
			}
			else
			{
				resp = _DeviceCommInstance.ChangeToMeasure_Current();
			}
			return resp.IsCorrect;
		}

		private bool ChangeMeasureToVoltage(Voltage rg, bool isAc)
		{
			iResponse resp;
			if (isAc)
			{
				resp = _DeviceCommInstance.ChangeToMeasure_AC_Voltage();
			}
			else
			{
				resp = _DeviceCommInstance.ChangeToMeasure_Voltage();
			}
			return resp.IsCorrect;
		}

		/// <summary>
		/// Wire2 maps to two-wire and Wire3 to three-wire. Wire4, Wire2To4 and any other value use
		/// four-wire.
		/// </summary>
		private bool ChangeMeasureToResistance(Resistance rg, RTDWireType wireType)
		{
			OhmWires wire = OhmWires.FourWire;
			if (wireType == DomainModel.Temperatures.RTDWireType.Wire2)
				wire = OhmWires.TwoWire;
			else if (wireType == DomainModel.Temperatures.RTDWireType.Wire3)
				wire = OhmWires.ThreeWire;
			else if (wireType == DomainModel.Temperatures.RTDWireType.Wire4 || wireType == DomainModel.Temperatures.RTDWireType.Wire2To4)
				wire = OhmWires.FourWire;
			iResponse resp;
			resp = _DeviceCommInstance.ChangeToMeasure_Resistance(wire);


			return resp.IsCorrect;
		}
		#endregion

		#region [IFeature Impletation]

		/// <summary>
		/// Always true; OpenZero and CloseZero below pass straight to the driver without taking
		/// _lock.
		/// </summary>
		public bool IsNeedCloseZero
		{
			get { return true; }
		}

		public bool OpenZero()
		{
			return _DeviceCommInstance.OpenZero().IsCorrect;
		}

		public bool CloseZero()
		{
			return _DeviceCommInstance.CloseZero().IsCorrect;
		}

		#endregion

		#region [IMultimeter Impletation]

		/// <summary>
		/// Sends the DC voltage function and records the gear only on success. A failed switch
		/// therefore keeps the previous gear and its conversion.
		/// </summary>
		protected override bool ChangeToMeasure_V(MeasuringGearBase gear)
		{
			lock (_lock)
			{
				iResponse resp = _DeviceCommInstance.ChangeToMeasure_Voltage();
				if (resp.IsCorrect)
				{
					_PresentMeasuringGear = gear;
					return true;
				}
				else
					return false;
			}
		}

		/// <summary>
		/// The reading is taken as volts and scaled by 1000 into mV; for example, 0.0125 becomes
		/// 12.5 mV. The result is Empty if the recorded gear is not a voltage gear or the response
		/// fails.
		/// </summary>
		protected override PhysicalQuantity GetMeasureValue_V()
		{
			lock (_lock)
			{
				if (_PresentMeasuringGear is VoltageMeasuringGear)
				{
					iResponse<double> resp = _DeviceCommInstance.GetMeasureValue();
					if (resp.IsCorrect)
					{
						double val = resp.Result*1000;
						Selbera.Domain.Unit u = Selbera.Domain.Electricity.VoltageUnit.mV;
						return PhysicalQuantity.CreateRightInstance(val, u.Display);
					}
				}
				return PhysicalQuantity.Empty;
			}
		}

		/// <summary>
		/// Uses the same wire mapping as ChangeMeasureToResistance, but under _lock, and records
		/// the gear only when the switch succeeds.
		/// </summary>
		protected override bool ChangeToMeasure_OHM(MeasuringGearBase gear, RTDWireType wireType)
		{
			lock (_lock)
			{
				OhmWires wire = OhmWires.FourWire;
				if (wireType == DomainModel.Temperatures.RTDWireType.Wire2)
					wire = OhmWires.TwoWire;
				else if (wireType == DomainModel.Temperatures.RTDWireType.Wire3)
					wire = OhmWires.ThreeWire;
				else if (wireType == DomainModel.Temperatures.RTDWireType.Wire4 || wireType == DomainModel.Temperatures.RTDWireType.Wire2To4)
					wire = OhmWires.FourWire;
				iResponse resp;
				resp = _DeviceCommInstance.ChangeToMeasure_Resistance(wire);
				if (resp.IsCorrect)
				{
					_PresentMeasuringGear = gear;
					return true;
				}
				else
					return false;
			}
		}

		/// <summary>
		/// Resistance is returned in ohms without scaling. A non-resistance gear or a failed
		/// response gives Empty.
		/// </summary>
		protected override PhysicalQuantity GetMeasureValue_OHM()
		{
			lock (_lock)
			{
				if (_PresentMeasuringGear is ResistanceMeasuringGear)
				{
					iResponse<double> resp = _DeviceCommInstance.GetMeasureValue();
					if (resp.IsCorrect)
					{
						double val = resp.Result;
						Selbera.Domain.Unit u = Selbera.Domain.Electricity.ResistanceUnit.Ohm;
						return PhysicalQuantity.CreateRightInstance(val, u.Display);
					}
				}
				return PhysicalQuantity.Empty;
			}
		}

		/// <summary>
		/// Always sends the DC current function; the gear is recorded only after a correct
		/// response.
		/// </summary>
		protected override bool ChangeToMeasure_A(MeasuringGearBase gear)
		{
			lock (_lock)
			{
				iResponse resp = _DeviceCommInstance.ChangeToMeasure_Current();
				if (resp.IsCorrect)
				{
					_PresentMeasuringGear = gear;
					return true;
				}
				else
					return false;
			}
		}

		/// <summary>
		/// The reading is taken as amperes and scaled by 1000 into mA; for example, 0.002 becomes 2
		/// mA. The result is Empty if the gear is not a current gear or the response fails.
		/// </summary>
		protected override PhysicalQuantity GetMeasureValue_A()
		{
			lock (_lock)
			{
				if (_PresentMeasuringGear is CurrentMeasuringGear)
				{
					iResponse<double> resp = _DeviceCommInstance.GetMeasureValue();
					if (resp.IsCorrect)
					{
						double val = resp.Result * 1000;
						Selbera.Domain.Unit u = Selbera.Domain.Electricity.CurrentUnit.mA;
						return PhysicalQuantity.CreateRightInstance(val, u.Display);
					}
				}
				return PhysicalQuantity.Empty;
			}
		}
		#endregion
	}
}
