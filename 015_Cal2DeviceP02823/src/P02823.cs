/*
 * Adapts one BELLEMEX communication object to the calibration framework's device interfaces, so a
 * single junction-board object acts as pressure multiplexer, switch tester, pilot-lamp controller,
 * vent-valve driver and 24 V supply. Setup runs InitializeCommunication to build CommSettings,
 * then IDevice.Open to create the comm instance, then InitializeDevice to pick a measurement mode
 * or power and lock the keyboard. Most hardware members send one command and turn the iResponse
 * into a bool, a result, null or an empty string. Identity reads, the presence probe, keyboard
 * locking and 24 V switching share _lock around the comm instance. P02823_1 and P02823_2 change
 * only the vent valve type and the controller vent hooks.
 */
namespace Cal2.Device.P02823
{
	using Cal2.Core.Extensions;
	using Cal2.Device.Base;
	using Cal2.Device.Base.DeviceInfo;
	using Cal2.Device.Base.ErrorMessage;
	using Cal2.Device.Base.TemperatureMultipexSwitch;
	using Cal2.Device.Communications;
	using Cal2.Device.Interfaces;
	using Cal2.Device.Interfaces.Base;
	using Cal2.Device.Interfaces.Electrics;
	using Cal2.Device.Interfaces.Pressure;
	using Cal2.Exceptions;
	using Cal2.MetrologyBase;
	using Cal2.MetrologyBase.Electricity;
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Net;
	using Selbera.Comm.Commander;
	using Selbera.Comm.Core;
	using Selbera.Comm.Data.Common;
	using Selbera.Comm.Devices;
	using Selbera.Comm.Devices.BELLEMEX;
using Cal2.Wpf.ModuleBase;
using SwitchValue = Cal2.MetrologyBase.Electricity.SwitchValue;
using SwitchStatus = Cal2.MetrologyBase.Electricity.SwitchStatus;

	/// <summary>
	/// Device adapter for the pressure junction board. It implements many capability interfaces
	/// over one BELLEMEX communication instance, which is created only by IDevice.Open, so every
	/// hardware call before Open dereferences null.
	/// </summary>
	public abstract class P02823 : ISolutionDevice, IDevice, IDisposable, IPressureMultiplexSwitch, IPressureSwitchOfMainCircuit, IPressureSwitchOfChannelCount, IPressureSwitchOfSetChannel, IPressureJunctionBoard, ITestPressureSwitchOfBELLEMEX, ITestPressureSwitchOfLampState, ITestPressureSwitchOfMeasMode, I24VPower, IIgnoreAddStdInstrument, IValidationDeviceSN, IFieldbusTransmitterModelOfBELLEMEX
	{
		/// <summary>
		/// Points at this object so that casts through it reach the explicit IDevice and
		/// ISolutionDevice members, which cannot be called on this directly.
		/// </summary>
		private ISolutionDevice ISolutionDeviceInterface;
		private I24VPower _24VPower;
		/// <summary>
		/// Protected so derived classes can call the explicit junction-board vent members.
		/// </summary>
		protected IPressureJunctionBoard _PressureJunctionBoard;
		private List<ISolutionDevice> _ISubDevices;
		private ISolutionDevice _HostDevice;
		private DeviceDataReceivedHandler _OnInstrumentComm;
		private CommSettings _CommSettings;
		private bool _IsASyncReceived;
		private bool _IsHandlingAsyncMessage;
		/// <summary>
		/// Stays null until IDevice.Open builds it, and Open replaces it each time it runs.
		/// </summary>
		private BELLEMEX _DeviceCommInstance = null;
		private SerialPortConfig _SerialPortConfig = new SerialPortConfig();
		/// <summary>
		/// Serialises the locked members so that one command or timeout change on the comm instance
		/// finishes before the next starts.
		/// </summary>
		private object _lock = new object();
		/// <summary>
		/// Lowest firmware version that SupplyFieldbusTransmitterMode accepts.
		/// </summary>
		private string supplyFieldbusModeVersion = "1.0.0.2";
		private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("BELLEMEX");
		/// <summary>
		/// Holds the last argument passed to InitializeDevice.
		/// </summary>
		private DeviceInitializationArgument testArgs = null;
		private int _SyncReceiveInterval = 300;
		/// <summary>
		/// Returned as is by SupportCommModes, so callers share this one collection.
		/// </summary>
		private ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>() { CommunicationMode.SerialPort, CommunicationMode.Cascade };

		/// <summary>
		/// The self-references are set before anything else so that later code can reach explicit
		/// interface members through the fields.
		/// </summary>
		public P02823()
		{
			this.ISolutionDeviceInterface = this;
			this._24VPower = this;
			this._PressureJunctionBoard = this;
			// Replaces the default config set above with the stored settings for "BELLEMEX";
			// InitializeCommunication may later override them again.
			this._SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("BELLEMEX");
		}

		/// <summary>
		/// Both measurement-mode setters report true only for a non-null response that the device
		/// marks correct.
		/// </summary>
		bool ITestPressureSwitchOfMeasMode.SetSingleSwitchMeasMode()
		{
			iResponse response = this._DeviceCommInstance.SetSingleSwitchMeasMode();
			return response != null && response.IsCorrect;
		}

		bool ITestPressureSwitchOfMeasMode.SetDualSwitchMeasMode()
		{
			iResponse response = this._DeviceCommInstance.SetDualSwitchMeasMode();
			return response != null && response.IsCorrect;
		}

		/// <summary>
		/// NormallyOpen and NormallyClosed both map to Single, and Dual maps to Dual. Other
		/// subtypes are left out of the map. A repeated ChannelNum makes Dictionary.Add throw
		/// before any command is sent. Example: channel 1 NormallyClosed and channel 2 Dual give
		/// {1: Single, 2: Dual}.
		/// </summary>
		bool ITestPressureSwitchOfBELLEMEX.SetSwitchMode(List<SwitchConfig> channelConfigs)
		{
			Dictionary<int, BELLEMEXSwitchType> switchModes = new Dictionary<int, BELLEMEXSwitchType>();
			foreach (SwitchConfig config in channelConfigs)
			{
				switch (config.SwitchType)
				{
					case SwitSubtype.NormallyOpen:
						switchModes.Add(config.ChannelNum, BELLEMEXSwitchType.Single);
						break;
					case SwitSubtype.NormallyClosed:
						switchModes.Add(config.ChannelNum, BELLEMEXSwitchType.Single);
						break;
					case SwitSubtype.Dual:
						switchModes.Add(config.ChannelNum, BELLEMEXSwitchType.Dual);
						break;
				}
			}
			iResponse response = this._DeviceCommInstance.SetSwitchMode(switchModes);
			return response != null && response.IsCorrect;
		}

		/// <summary>
		/// Returns null on a failed read so that callers can tell it apart from an empty result.
		/// </summary>
		private List<BELLEMEXSwitchProcessValue> GetSwitchProcessValue()
		{
			iResponse<List<BELLEMEXSwitchProcessValue>> response = this._DeviceCommInstance.GetSwitchProcessValue();
			if (response != null && response.IsCorrect)
			{
				return response.Result;
			}
			return null;
		}

		/// <summary>
		/// Updates the caller's SwitchValue objects in place from one process-value read, tracking
		/// the high and low contacts separately. The first known state only seeds CurrentStatus.
		/// Each later change moves slot 2 into slot 1 and stores the new state and
		/// realReferencePressure in slot 2, so the two slots hold the last two actions. Example:
		/// CurrentStatus On, then a Close read at 2.1 gives Status2 Off and ActionPressure2 2.1.
		/// </summary>
		void ITestPressureSwitchOfBELLEMEX.GetSwitchValue(List<SwitchValue> switchValues, Pressure realReferencePressure)
		{
			int count = switchValues.Count;
			List<BELLEMEXSwitchProcessValue> processValues = this.GetSwitchProcessValue();
			if (processValues == null)
			{
				return;
			}
			for (int index = 0; index < count; index++)
			{
				SwitchValue sv = switchValues[index];

				// A channel missing from the process values is skipped; a failed read (null list)
				// returns above.
				BELLEMEXSwitchProcessValue processValue = processValues.Where(t => t.Channel == sv.ChannelNum).FirstOrDefault();
				if (processValue == null)
				{
					continue;
				}
				// High contact: a state that disagrees with CurrentStatus counts as a switching
				// action at the current reference pressure.
				OpenCloseState highState = processValue.HighActionState;
				if (sv.CurrentStatus == SwitchStatus.Unknown)
				{
					sv.CurrentStatus = this.GetSwitchAction(highState);
				}
				else if (!this.CompareSwitchAction(sv.CurrentStatus, highState))
				{
					sv.Status1 = sv.Status2;
					sv.ActionPressure1 = sv.ActionPressure2;
					SwitchStatus status = this.GetSwitchAction(highState);
					sv.Status2 = status;
					sv.CurrentStatus = status;
					sv.ActionPressure2 = realReferencePressure;
				}

				// The low contact follows the same rule using the L fields. The lookup finds the
				// same item that was matched above.
				OpenCloseState lowState = processValues.Where(t => t.Channel == sv.ChannelNum).FirstOrDefault().LowActionState;
				if (sv.CurrentStatusL == SwitchStatus.Unknown)
				{
					sv.CurrentStatusL = this.GetSwitchAction(lowState);
				}
				else if (!this.CompareSwitchAction(sv.CurrentStatusL, lowState))
				{
					sv.Status1L = sv.Status2L;
					sv.ActionPressure1L = sv.ActionPressure2L;
					SwitchStatus status = this.GetSwitchAction(lowState);
					sv.Status2L = status;
					sv.CurrentStatusL = status;
					sv.ActionPressure2L = realReferencePressure;
				}
			}
		}

		/// <summary>
		/// True when the stored status already agrees with the board: On with Open, Off with Close,
		/// or Unknown with a raw state of -1.
		/// </summary>
		private bool CompareSwitchAction(SwitchStatus switchStatus, OpenCloseState openCloseState)
		{
			return (switchStatus == SwitchStatus.On && openCloseState == OpenCloseState.Open)
				|| (switchStatus == SwitchStatus.Off && openCloseState == OpenCloseState.Close)
				|| (switchStatus == SwitchStatus.Unknown && (int)openCloseState == -1);
		}

		/// <summary>
		/// Open maps to On and Close to Off. Any other state becomes Unknown, which leaves the
		/// status unseeded on the next read.
		/// </summary>
		private SwitchStatus GetSwitchAction(OpenCloseState openCloseState)
		{
			if (openCloseState == OpenCloseState.Open)
			{
				return SwitchStatus.On;
			}
			if (openCloseState == OpenCloseState.Close)
			{
				return SwitchStatus.Off;
			}
			return SwitchStatus.Unknown;
		}

		/// <summary>
		/// The list of lamp states is handed to the comm instance unchanged.
		/// </summary>
		bool ITestPressureSwitchOfLampState.SetPilotLampState(List<bool> lampStatesList)
		{
			iResponse response = this._DeviceCommInstance.SetPilotLampState(lampStatesList);
			return response.IsCorrect;
		}

		/// <summary>
		/// Returns null when the device reports a failed read.
		/// </summary>
		List<bool> ITestPressureSwitchOfLampState.GetPilotLampState()
		{
			List<bool> lampStates = null;
			iResponse<List<bool>> response = this._DeviceCommInstance.GetPilotLampState();
			if (response.IsCorrect)
			{
				lampStates = response.Result;
			}
			return lampStates;
		}

		bool ITestPressureSwitchOfLampState.TurnOffAllPilotLamps()
		{
			iResponse response = this._DeviceCommInstance.TurnOffAllPilotLamps();
			return response.IsCorrect;
		}

		/// <summary>
		/// A fixed six channels. Because IsAutoGetChannelCount is false and Channels is null,
		/// callers rely on this count.
		/// </summary>
		int IPressureSwitchOfChannelCount.ChannelCount
		{
			get { return 6; }
		}

		bool IPressureSwitchOfChannelCount.IsAutoGetChannelCount
		{
			get { return false; }
		}

		List<DataAcquisitionChannelInfo> IPressureSwitchOfChannelCount.Channels
		{
			get { return null; }
		}

		/// <summary>
		/// Switches first, then reads the channel state back. The result is true only when the
		/// board reports the requested channel. The switch response is checked only for null, so
		/// the read-back decides the result. The board argument is not used.
		/// </summary>
		bool IPressureSwitchOfSetChannel.SetChannel(int channel, int board)
		{
			iResponse response = this._DeviceCommInstance.SwitchChannel((byte)channel);
			if (response != null)
			{
				iResponse<byte> state = this._DeviceCommInstance.GetChannelState();
				if (state != null && state.IsCorrect && state.Result == channel)
				{
					return true;
				}
			}
			return false;
		}

		bool IPressureSwitchOfMainCircuit.DisconnectedMainCircuit()
		{
			iResponse response = this._DeviceCommInstance.DisconnectedMainCircuit();
			return response != null && response.IsCorrect;
		}

		/// <summary>
		/// The overload without a parameter connects the main circuit on channel 1.
		/// </summary>
		bool IPressureSwitchOfMainCircuit.ConnectedMainCircuit()
		{
			iResponse response = this._DeviceCommInstance.ConnectedMainCircuit((byte)1);
			return response != null && response.IsCorrect;
		}

		bool IPressureSwitchOfMainCircuit.ConnectedMainCircuit(int channel)
		{
			iResponse response = this._DeviceCommInstance.ConnectedMainCircuit((byte)channel);
			return response != null && response.IsCorrect;
		}

		/// <summary>
		/// The base reports Internal. Derived classes re-implement this property.
		/// </summary>
		VentValveType IPressureJunctionBoard.WorkVentValveType
		{
			get { return VentValveType.Internal; }
		}

		bool IPressureJunctionBoard.OpenVentValve()
		{
			iResponse response = this._DeviceCommInstance.OpenVentValve();
			return response != null && response.IsCorrect;
		}

		bool IPressureJunctionBoard.CloseVentValve()
		{
			iResponse response = this._DeviceCommInstance.CloseVentValve();
			return response != null && response.IsCorrect;
		}

		/// <summary>
		/// Both controller-vent hooks ignore their argument and go through the junction-board vent
		/// member reached via _PressureJunctionBoard.
		/// </summary>
		public virtual bool OpenVentValvePressureControllerVent(PressureControllerVentArgs e)
		{
			return this._PressureJunctionBoard.OpenVentValve();
		}

		public virtual bool CloseVentValvePressureControllerVent(PressureControllerVentArgs e)
		{
			return this._PressureJunctionBoard.CloseVentValve();
		}

		/// <summary>
		/// Only serial numbers beginning with "125" are accepted. Null or empty gives false.
		/// </summary>
		bool IValidationDeviceSN.ValidateDeviceSN(string deviceSN)
		{
			if (string.IsNullOrEmpty(deviceSN))
			{
				return false;
			}
			return deviceSN.StartsWith("125");
		}

		bool IFieldbusTransmitterModelOfBELLEMEX.SupplyFieldbusTransmitterMode
		{
			get
			{
				string deviceVersion = ((ISolutionDevice)this).GetDeviceVersion();
				if (!string.IsNullOrEmpty(deviceVersion))
				{
					string[] parts = deviceVersion.ToUpper().Split(' ');
					if (parts.Length == 2)
					{
						string versionText = parts[1];
						if (!string.IsNullOrEmpty(versionText) && versionText.StartsWith("V"))
						{
							versionText = versionText.Substring(1);
						}
						Version requiredVersion = new Version(this.supplyFieldbusModeVersion);
						Version currentVersion = new Version(versionText);
						return currentVersion.CompareTo(requiredVersion) >= 0;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Opening and closing fieldbus transmitter mode map to the comm instance's PAFF mode
		/// commands.
		/// </summary>
		bool IFieldbusTransmitterModelOfBELLEMEX.OpenFieldbusTransmitterMode()
		{
			iResponse response = this._DeviceCommInstance.OpenPAFFMode();
			return response.IsCorrect;
		}

		bool IFieldbusTransmitterModelOfBELLEMEX.CloseFieldbusTransmitterMode()
		{
			iResponse response = this._DeviceCommInstance.ClosePAFFMode();
			return response.IsCorrect;
		}

		string ISolutionDevice.DeviceID
		{
			get { return "BELLEMEX"; }
		}

		/// <summary>
		/// Null until a caller assigns it, and stored as given.
		/// </summary>
		List<ISolutionDevice> ISolutionDevice.ISubDevices
		{
			get { return this._ISubDevices; }
			set { this._ISubDevices = value; }
		}

		ISolutionDevice ISolutionDevice.HostDevice
		{
			get { return this._HostDevice; }
			set { this._HostDevice = value; }
		}

		/// <summary>
		/// For the presence probe the receive idle timeout is shortened to 50 for serial settings
		/// and 1000 for socket settings. Other settings keep the current timeout. A clone of the
		/// policy taken first is restored in finally, so later commands keep their normal timeout
		/// even if the probe throws.
		/// </summary>
		bool ISolutionDevice.IsExist()
		{
			lock (this._lock)
			{
				iPolicy policy = ObjectCloner.Clone<iPolicy>(this._DeviceCommInstance.Policy);
				try
				{
					if (this._CommSettings is SerialPortCommSettings)
					{
						this._DeviceCommInstance.Policy.ReceiveIdleTimeOut = 50;
					}
					else if (this._CommSettings is SocketCommSettings)
					{
						this._DeviceCommInstance.Policy.ReceiveIdleTimeOut = 1000;
					}
					return this._DeviceCommInstance.IsExist();
				}
				finally
				{
					this._DeviceCommInstance.Policy = policy;
				}
			}
		}

		DeviceInfoBase ISolutionDevice.DeviceInfo
		{
			get { return this._DeviceInfo; }
			set { this._DeviceInfo = value; }
		}

		bool ISolutionDevice.HasError
		{
			get { return false; }
		}

		/// <summary>
		/// A new collection is built on each read, so entries added by a caller are not kept.
		/// HasError is fixed at false.
		/// </summary>
		DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
		{
			get { return new DeviceErrorMessageCollection(1); }
		}

		/// <summary>
		/// Like the type and version reads below, this reads under _lock and returns an empty
		/// string when the device reports failure.
		/// </summary>
		string ISolutionDevice.GetDeviceCode()
		{
			lock (this._lock)
			{
				iResponse<string> response = this._DeviceCommInstance.GetSerialNumber();
				if (response.IsCorrect)
				{
					return response.Result;
				}
				return string.Empty;
			}
		}

		string ISolutionDevice.GetDeviceType()
		{
			lock (this._lock)
			{
				iResponse<string> response = this._DeviceCommInstance.GetDeviceType();
				if (response.IsCorrect)
				{
					return response.Result;
				}
				return string.Empty;
			}
		}

		string ISolutionDevice.GetDeviceVersion()
		{
			lock (this._lock)
			{
				iResponse<string> response = this._DeviceCommInstance.GetFirmwareVersion();
				if (response.IsCorrect)
				{
					return response.Result;
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// The UUT type sets up the hardware only when multiplex switch mode is allowed.
		/// Transmitters and sensors get 24 V power, contact gauges and switches get dual
		/// measurement mode, and other types get single mode. A failing step returns false before
		/// the keyboard lock. True is returned whatever the lock command reports.
		/// </summary>
		bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
		{
			this.testArgs = argument;
			if (argument.IsAllowMultiplexSwitchMode)
			{
				if (argument.UUTType.UUTTypeID == UUTTypeConstant.P_TRANSMITTER || argument.UUTType.UUTTypeID == UUTTypeConstant.P_SENSOR)
				{
					if (!this._24VPower.Open24V(true))
					{
						return false;
					}
				}
				else if (argument.UUTType.UUTTypeID == UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE || argument.UUTType.UUTTypeID == UUTTypeConstant.P_SWITCHES)
				{
					if (!((ITestPressureSwitchOfMeasMode)this).SetDualSwitchMeasMode())
					{
						return false;
					}
				}
				else
				{
					if (!((ITestPressureSwitchOfMeasMode)this).SetSingleSwitchMeasMode())
					{
						return false;
					}
				}
			}
			((ISolutionDevice)this).LockKeyboard(true);
			return true;
		}

		/// <summary>
		/// Sends lock or unlock under _lock and returns the device's verdict.
		/// </summary>
		bool ISolutionDevice.LockKeyboard(bool isLock)
		{
			lock (this._lock)
			{
				iResponse response = null;
				if (isLock)
				{
					response = this._DeviceCommInstance.LockDevice();
				}
				else
				{
					response = this._DeviceCommInstance.UnLockDevice();
				}
				return response.IsCorrect;
			}
		}

		/// <summary>
		/// LostTrouble and Reset report success without contacting the hardware.
		/// </summary>
		bool ISolutionDevice.LostTrouble()
		{
			return true;
		}

		bool ISolutionDevice.Reset()
		{
			return true;
		}

		event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
		{
			add { this._OnInstrumentComm += value; }
			remove { this._OnInstrumentComm -= value; }
		}

		int ISolutionDevice.SyncReceiveInterval
		{
			get { return this._SyncReceiveInterval; }
			set { this._SyncReceiveInterval = value; }
		}

		/// <summary>
		/// Starting and stopping data postback do nothing here.
		/// </summary>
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

		ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
		{
			get { return this._commModes; }
		}

		CommunicationMode ISolutionDevice.DefaultCommMode
		{
			get { return CommunicationMode.SerialPort; }
		}

		/// <summary>
		/// Serial mode uses the port from config. The line settings come from
		/// config.SerialPortConfig when one is given, and that config then replaces the stored one
		/// for later calls. Otherwise the settings loaded in the constructor are used. Network mode
		/// parses the address and port text, so malformed text throws. Other modes leave
		/// CommSettings as it was. New settings take effect at the next Open.
		/// </summary>
		void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
		{
			if (config.CommunicationMode == CommunicationMode.SerialPort)
			{
				if (config.SerialPortConfig != null)
				{
					this._SerialPortConfig = config.SerialPortConfig;
				}
				((IDevice)this.ISolutionDeviceInterface).CommSettings = new SerialPortCommSettings(config.SerialPort, this._SerialPortConfig.Baudrate, this._SerialPortConfig.DataBits, this._SerialPortConfig.StopBits, this._SerialPortConfig.Parity);
			}
			else if (config.CommunicationMode == CommunicationMode.Network)
			{
				((IDevice)this.ISolutionDeviceInterface).CommSettings = new SocketCommSettings(IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 5000);
			}
		}

		bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
		{
			return true;
		}

		/// <summary>
		/// Only IPressureJunctionBoard is claimed as a type this device can stand in for.
		/// </summary>
		bool ISolutionDevice.AsOneTypeOf(Type type)
		{
			return type == typeof(IPressureJunctionBoard);
		}

		bool ISolutionDevice.AsDeviceHost(string deviceID)
		{
			return false;
		}

		/// <summary>
		/// The address is fixed at 255 and cannot be configured, so SetDeviceAddress does nothing.
		/// </summary>
		int IDevice.DeviceAddress
		{
			get { return 255; }
		}

		bool IDevice.SupportDeviceAddress
		{
			get { return false; }
		}

		void IDevice.SetDeviceAddress(int deviceAddress)
		{
		}

		bool IDevice.SupportConfigUsbLocation
		{
			get { return false; }
		}

		/// <summary>
		/// Null before Open.
		/// </summary>
		BaseDevice IDevice.DeviceCommInstance
		{
			get { return this._DeviceCommInstance; }
		}

		CommSettings IDevice.CommSettings
		{
			get { return this._CommSettings; }
			set { this._CommSettings = value; }
		}

		/// <summary>
		/// Reports false before Open instead of dereferencing the missing instance.
		/// </summary>
		bool IDevice.Online
		{
			get { return this._DeviceCommInstance != null && this._DeviceCommInstance.Connected; }
		}

		bool IDevice.Enabled
		{
			get { return this._DeviceCommInstance.Enabled; }
			set { this._DeviceCommInstance.Enabled = value; }
		}

		/// <summary>
		/// Any existing connection is closed and a fresh BELLEMEX instance is built from the current
		/// settings with a retry count of 2. Exceptions are logged and reported as false. Only
		/// missing settings throw.
		/// </summary>
		bool IDevice.Open()
		{
			if (((IDevice)this.ISolutionDeviceInterface).CommSettings == null)
			{
				throw new MissingCommSettingException("please set communication parameter before connecting");
			}
			try
			{
				// Closes any previous connection before the instance is replaced, so the new
				// instance does not open alongside the old one.
				if (this._DeviceCommInstance != null && this._DeviceCommInstance.Connected)
				{
					this._DeviceCommInstance.Close();
				}
				this._DeviceCommInstance = new BELLEMEX(((IDevice)this.ISolutionDeviceInterface).CommSettings);
				this._DeviceCommInstance.RetryCount = 2;
				return this._DeviceCommInstance.Open();
			}
			catch (Exception ex)
			{
				Cal2Logger.Instance.Exception(ex);
				return false;
			}
		}

		void IDevice.OnBeforeClose()
		{
		}

		void IDevice.Close()
		{
			if (this._DeviceCommInstance != null)
			{
				this._DeviceCommInstance.Close();
			}
		}

		bool IDevice.IsASyncReceived
		{
			get { return this._IsASyncReceived; }
		}

		bool IDevice.IsHandlingAsyncMessage
		{
			get { return this._IsHandlingAsyncMessage; }
		}

		/// <summary>
		/// Marks asynchronous receiving as active and subscribes to the client's DataReceived. It
		/// needs the instance created by Open.
		/// </summary>
		void IDevice.RegisterAsyncReceivedHandler()
		{
			this._IsASyncReceived = true;
			((IClient)((IDevice)this.ISolutionDeviceInterface).DeviceCommInstance.CommInstance).DataReceived += new DataReceivedEventHandler(this.CommInstance_DataReceived);
		}

		/// <summary>
		/// Drops the event while the device is disabled, unregistered, or already handling an
		/// event. The flag is set on entry and cleared in finally.
		/// </summary>
		private void CommInstance_DataReceived()
		{
			IDevice device = (IDevice)this.ISolutionDeviceInterface;
			if (!device.Enabled || !device.IsASyncReceived || device.IsHandlingAsyncMessage)
			{
				return;
			}
			try
			{
				this._IsHandlingAsyncMessage = true;
			}
			catch (Exception ex)
			{
				Cal2Logger.Instance.Exception(ex);
			}
			finally
			{
				this._IsHandlingAsyncMessage = false;
			}
		}

		/// <summary>
		/// The new delegate for the same method and target equals the one added earlier, so the
		/// subscription is removed.
		/// </summary>
		void IDevice.UnRegisiterAsyncReceivedHandler()
		{
			((IClient)((IDevice)this.ISolutionDeviceInterface).DeviceCommInstance.CommInstance).DataReceived -= new DataReceivedEventHandler(this.CommInstance_DataReceived);
			this._IsASyncReceived = false;
		}

		/// <summary>
		/// Disposes the comm instance's underlying CommInstance, and only once Open has created it.
		/// </summary>
		void IDisposable.Dispose()
		{
			if (this._DeviceCommInstance != null)
			{
				((IDisposable)this._DeviceCommInstance.CommInstance).Dispose();
			}
		}

		/// <summary>
		/// Switches the 24 V supply on or off under _lock and returns the device's verdict.
		/// </summary>
		bool I24VPower.Open24V(bool open)
		{
			lock (this._lock)
			{
				iResponse response = null;
				if (open)
				{
					response = this._DeviceCommInstance.Open24V();
				}
				else
				{
					response = this._DeviceCommInstance.Close24V();
				}
				return response.IsCorrect;
			}
		}
	}
}
