/*
 * Drives a pressure instrument over a single PPIBase link and exposes it through the device,
 * barometer and pressure-gauge interfaces. InitializeCommunication turns a serial or network
 * configuration into CommSettings. Open then builds a new PPIBase from those settings, and every
 * later query goes through that link. Each query takes the shared _lock and targets the HP
 * channel. IsExist asks for the device model and passes it to the virtual CheckDeviceMode; the two
 * subclasses override that method so each accepts a single model. CommSettings must be set before
 * Open, and Open must run before any query, because the link stays null until then.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Selbera.Comm.Devices;
using Selbera.Comm.Common;
using Cal2.MetrologyBase;
using Selbera.Domain.Mechanics;
using Selbera.Comm.Devices.PPI;
using Selbera.Comm.Core;
using Cal2.Device.Base;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Pressure;
using System.Collections.ObjectModel;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Exceptions;
using Cal2.Device.Communications;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.DeviceInfo;
using Pressure = Cal2.MetrologyBase.Pressure;
using PressureRange = Cal2.MetrologyBase.PressureRange;
using PressureUnit = Selbera.Domain.Mechanics.PressureUnit;
namespace Cal2.Device.T4P
{ 
    /// <summary>
    /// Several interfaces here share one link, and their requests are serialized on _lock. Many
    /// members only report success or return fixed values without contacting the instrument.
    /// </summary>
    [ConfigurableDevice("4000")]
    public class T4PBase:ISolutionDevice,IDevice,IDisposable,IDigitalBarometer,IPressureGauge,IMeasuringCapability
    {
        /// <summary>
        /// Holds this instance typed as ISolutionDevice so that explicitly implemented members,
        /// such as DeviceID, can be reached from inside the class.
        /// </summary>
        private ISolutionDevice ISolutionDeviceInterface;

        public T4PBase() {
            ISolutionDeviceInterface = this;
            // Loads the serial defaults keyed by the DeviceID "T4PDevice". InitializeCommunication
            // falls back to these defaults when its configuration carries no serial settings of
            // its own.
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig(ISolutionDeviceInterface.DeviceID);

        }
        /// <summary>
        /// Stays null until Open constructs it. Most members dereference it without checking, so
        /// Open must come first.
        /// </summary>
        PPIBase _DeviceCommInstance = null;
        CommSettings _CommSettings;
        /// <summary>
        /// The constructor replaces this initial value with the loaded configuration.
        /// </summary>
        SerialPortConfig _SerialPortConfig=new SerialPortConfig();
        /// <summary>
        /// Set to true by RegisterAsyncReceivedHandler and never cleared in this class;
        /// _IsHandlingAsyncMessage is never set here.
        /// </summary>
        bool _IsASyncReceived;
        bool _IsHandlingAsyncMessage;

        /// <summary>
        /// Every request/response exchange on the link runs under this lock, so calls from
        /// different threads cannot interleave their commands.
        /// </summary>
        object _lock = new object();
       
        List<ISolutionDevice> _ISubDevices;
        ISolutionDevice _HostDevice;
        DeviceDataReceivedHandler _OnInstrumentComm;

        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("T4PDevice");
        #region IDevice成员

        /// <summary>
        /// The address is fixed at 0, and SetDeviceAddress ignores its input, matching
        /// SupportDeviceAddress returning false.
        /// </summary>
        int IDevice.DeviceAddress
        {
            get { return 0; }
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

        BaseDevice IDevice.DeviceCommInstance
        {
            get { return _DeviceCommInstance; }
        }

        CommSettings IDevice.CommSettings
        {
            get
            {
                return _CommSettings;
            }
            set
            {
                _CommSettings = value;
            }
        }

        bool IDevice.Online
        {
            get { return _DeviceCommInstance.Connected; }
        }

        bool IDevice.Enabled
        {
            get
            {
               return _DeviceCommInstance.Enabled;

            }
            set
            {
                _DeviceCommInstance.Enabled = value;
            }
        }

        /// <summary>
        /// Missing settings throw before the try block, so that exception reaches the caller. Any
        /// previously connected link is closed, and a fresh PPIBase is built from the current
        /// settings with RetryCount 2, so settings changed since the last Open take effect.
        /// Exceptions raised while building or opening the link are logged and returned as false.
        /// </summary>
        bool IDevice.Open()
        {
            if (((IDevice)this).CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }
            try
            {
                if (_DeviceCommInstance!=null && _DeviceCommInstance.Connected)
                _DeviceCommInstance.Close();
                _DeviceCommInstance = new PPIBase(((IDevice)this).CommSettings);
                _DeviceCommInstance.RetryCount = 2;
                return _DeviceCommInstance.Open();
                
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

        /// <summary>
        /// Closes the connection but keeps the instance, so Online and the query members still
        /// reach the closed link.
        /// </summary>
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

        void IDevice.RegisterAsyncReceivedHandler()
        {
            _IsASyncReceived = true;
        }

        private void CommInstance_DataReceived()
        {
          
        }

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
        }

        #endregion

        #region IDisposable 成员

        /// <summary>
        /// Disposes the transport behind the link if Open has created one; before Open it does
        /// nothing.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (_DeviceCommInstance != null)
                ((IDisposable)_DeviceCommInstance.CommInstance).Dispose();
        }

        #endregion


        /// <summary>
        /// Tells callers to read display and range information through IPressureGauge.
        /// </summary>
        System.Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            get { return typeof(IPressureGauge); }
        }

        #region IDeviceDriver成员

        string ISolutionDevice.DeviceID
        {
            get { return "T4PDevice"; }
        }

        List<ISolutionDevice> ISolutionDevice.ISubDevices
        {
            get
            {
                return _ISubDevices;
            }
            set
            {
                _ISubDevices = value;
            }
        }

        ISolutionDevice ISolutionDevice.HostDevice
        {
            get
            {
                return _HostDevice;
            }
            set
            {
                _HostDevice = value;
            }
        }

        /// <summary>
        /// When the model query succeeds, the answer comes from the virtual CheckDeviceMode. When
        /// it fails, the result falls back to the link's own IsExist probe, which does not look at
        /// the model. For example, a T4PB whose instrument reports InduslandGaugeBRouter returns
        /// false, but one whose model query fails can still return true.
        /// </summary>
        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                iResponse<DeviceModel> responseDeviceModel = _DeviceCommInstance.GetDeviceModel();
                if(responseDeviceModel.IsCorrect)
                {
                    return CheckDeviceMode(responseDeviceModel.Result );

                }
                else
                {
                    return _DeviceCommInstance.IsExist();
                }
            }
        }

        /// <summary>
        /// The base class accepts either of the two router models; T4PA and T4PB each narrow this
        /// to one model.
        /// </summary>
        public virtual bool CheckDeviceMode(DeviceModel deviceModel)
        {

            if(deviceModel== DeviceModel.InduslandGaugeBRouter || deviceModel==DeviceModel.T4PBarometerRouter)
            {
                return true;

            }
            else
                return false;
        }

        DeviceInfoBase ISolutionDevice.DeviceInfo
        {
            get
            {
                return _DeviceInfo;
            }
            set { _DeviceInfo = value; }
        }


        bool ISolutionDevice.HasError
        {
            get { return false; }
        }


        /// <summary>
        /// Builds a new collection on every call, so additions to a returned collection are not
        /// kept.
        /// </summary>
        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get { return new DeviceErrorMessageCollection(1); }
        }

        /// <summary>
        /// Returns the instrument's serial number, or an empty string when the response is not
        /// correct. It sends the same request as IDigitalBarometer.GetSerialNumber.
        /// </summary>
        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                iResponse<string> response = _DeviceCommInstance.GetSerialNumber();
                if (response.IsCorrect)
                    return response.Result;
                return string.Empty;
            }
        }
       
        /// <summary>
        /// Returns a constant without touching the link; the lock only orders this call with the
        /// others.
        /// </summary>
        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                return "T4PDevice";
               
            }

        }

        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                iResponse<string> response = _DeviceCommInstance.GetApplicationVersion();
                if (response.IsCorrect)
                {
                    return response.Result;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// InitializeDevice, LockKeyboard, LostTrouble and Reset all report success without sending
        /// anything to the instrument.
        /// </summary>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            return true;
        }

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
                _OnInstrumentComm += value;
            }
            remove
            {
                _OnInstrumentComm -= value;
            }
        }

        /// <summary>
        /// Defaults to 300.
        /// </summary>
        private int _SyncReceiveInterval = 300;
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

        Thread SyncDataUploadThread;

        /// <summary>
        /// These are the two modes InitializeCommunication handles; SerialPort is reported as the
        /// default.
        /// </summary>
        private ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>() { CommunicationMode.SerialPort,CommunicationMode.Network};
        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.SerialPort; }
        }

        /// <summary>
        /// For serial, the port name comes from config, while baud rate, data bits, stop bits and
        /// parity come from config.SerialPortConfig when it is given, otherwise from the stored
        /// defaults. A supplied SerialPortConfig also replaces the stored defaults for later calls.
        /// For network, IPAddress.Parse and int.Parse throw FormatException on malformed text. Any
        /// other mode leaves CommSettings unchanged. This method only builds settings; Open must be
        /// called afterwards to connect.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                if (config.SerialPortConfig != null)
                {
                    _SerialPortConfig = config.SerialPortConfig;
                }

                ((IDevice)ISolutionDeviceInterface).CommSettings = new SerialPortCommSettings(
                    config.SerialPort,                    
                    _SerialPortConfig.Baudrate,
                    _SerialPortConfig.DataBits,
                    _SerialPortConfig.StopBits,
                    _SerialPortConfig.Parity);   
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                ((IDevice)ISolutionDeviceInterface).CommSettings = new SocketCommSettings
                    (System.Net.IPAddress.Parse(config.IPAddress),
                    int.Parse(config.Port),
                    true,
                    2500);
            }
        }

         bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

         /// <summary>
         /// Only IAneroidBarometerCalibrationBox is claimed; every other type returns false.
         /// </summary>
         bool ISolutionDevice.AsOneTypeOf(Type type)
         {
             if (type == typeof(IAneroidBarometerCalibrationBox))
                 return true;
             return false;
         }

         bool ISolutionDevice.AsDeviceHost(string deviceID)
         {
             return false;
         }
        #endregion

        #region IBarometerControl 成员

         /// <summary>
         /// Unlike ISolutionDevice.IsExist, this probes the link directly with no model check, so
         /// T4PA and T4PB behave the same here.
         /// </summary>
         bool IDigitalBarometer.IsExist()
         {
             lock (_lock)
             {
                 return _DeviceCommInstance.IsExist();
             }
         }

         bool IDigitalBarometer.SetScreenDisplay()
         {
             lock (_lock)
             {
                 return true;
             }
         }

         string IDigitalBarometer.GetSerialNumber()
         {
             lock (_lock)
             {
                 var serialNumber = _DeviceCommInstance.GetSerialNumber();
                 if (serialNumber.IsCorrect)
                     return serialNumber.Result;
                 return string.Empty;
             }
         }

         string IDigitalBarometer.GetModel()
         {
             lock (_lock)
             {
                 iResponse<string> response = _DeviceCommInstance.GetDeviceType();
                 if (response.IsCorrect)
                     return response.Result;
                 else
                     return "";
             }
         }

         /// <summary>
         /// The unit text is parsed with PressureUnit.Parse and applied to the HP channel; the
         /// result is the response's IsCorrect flag.
         /// </summary>
         bool IDigitalBarometer.SetBarometerUnit(string unit)
         {
             lock (_lock)
             {
                 var response = _DeviceCommInstance.SetChannelUnit(DeviceChannel.HP, PressureUnit.Parse(unit));
                 return response.IsCorrect;
             }
         }

         /// <summary>
         /// Reads the HP channel's main value and labels it with the unit's Display text. Returns
         /// Pressure.Empty when the response is not correct.
         /// </summary>
         Pressure IDigitalBarometer.GetBarometerPressure()
         {
             lock (_lock)
             {
                 var response = _DeviceCommInstance.GetChannelMainValue(DeviceChannel.HP);
                 if (response.IsCorrect)
                 {
                     var value = response.Result.Value;
                     var unit = response.Result.Unit;
                     return new Pressure(value, unit.Display);
                 }
                 else
                     return Pressure.Empty;
             }
         }

         /// <summary>
         /// Uses only the first range entry of the HP module info. The conditions are ordered so
         /// that &amp;&amp; short-circuits before Ranges[0] is indexed. For example, a RangeCount
         /// of 0 returns PressureRange.Empty without touching Ranges. A failed response, a null
         /// result or an empty first range also returns Empty.
         /// </summary>
         PressureRange IDigitalBarometer.GetBarometerRange()
         {
             lock (_lock)
             {
                 var response = _DeviceCommInstance.GetChannelModuleInfo(DeviceChannel.HP);
                 if (response.IsCorrect && response.Result != null && response.Result.RangeCount > 0 && !response.Result.Ranges[0].IsEmpty())
                 {
                     var lower = response.Result.Ranges[0].LowerValue;
                     var upper = response.Result.Ranges[0].UpperValue;
                     var unit = response.Result.Ranges[0].Unit;
                     return new PressureRange(lower, upper, unit.Display);
                 }
                 else
                     return PressureRange.Empty;
             }
         }
        #endregion

        #region Cal2.Device.Interfaces.Pressure.IPressureGauge 成员

         void IPressureGauge.SetPressureChannel(PressureChannelType channelType)
         {
         }

         /// <summary>
         /// Sends the same request as GetBarometerPressure, but builds the unit text with ToString
         /// instead of Display.
         /// </summary>
         Pressure IPressureGauge.GetPressure()
         {
             lock (_lock)
             {
                 var response = _DeviceCommInstance.GetChannelMainValue(DeviceChannel.HP);
                 if (response.IsCorrect)
                 {
                     var value = response.Result.Value;
                     var unit = response.Result.Unit;
                     return new Pressure(value, unit.ToString());
                 }
                 else
                     return Pressure.Empty;
             }
         }

         /// <summary>
         /// Uses the same logic and short-circuit order as GetBarometerRange: the first HP range,
         /// or Empty.
         /// </summary>
         PressureRange IPressureGauge.GetPressureRange()
         {
             lock (_lock)
             {
                 var response = _DeviceCommInstance.GetChannelModuleInfo(DeviceChannel.HP);
                 if (response.IsCorrect && response.Result != null && response.Result.RangeCount > 0 && !response.Result.Ranges[0].IsEmpty())
                 {
                     var lower = response.Result.Ranges[0].LowerValue;
                     var upper = response.Result.Ranges[0].UpperValue;
                     var unit = response.Result.Ranges[0].Unit;
                     return new PressureRange(lower, upper, unit.Display);
                 }
                 else
                     return PressureRange.Empty;
             }
         }

         /// <summary>
         /// Sends the same command as SetBarometerUnit, so both interfaces change the one HP
         /// channel unit.
         /// </summary>
         bool IPressureGauge.SetPressureUnit(string unit)
         {
             lock (_lock)
             {
                 var response = _DeviceCommInstance.SetChannelUnit(DeviceChannel.HP, PressureUnit.Parse(unit));
                 return response.IsCorrect;
             }
         }

         /// <summary>
         /// Reports success without sending a zero command. GetPressureAccuracy below returns null,
         /// so callers must handle a null accuracy.
         /// </summary>
         bool IPressureGauge.Zero()
         {
             return true;
         }

         PressureAccuracy IPressureGauge.GetPressureAccuracy()
         {
             return null;
         }
        #endregion
    }

 
    /// <summary>
    /// Accepts only T4PBarometerRouter in ISolutionDevice.IsExist; everything else is inherited
    /// unchanged.
    /// </summary>
    [ConfigurableDevice("4000")]
    public class T4PB:T4PBase
    {
        public override bool CheckDeviceMode(DeviceModel deviceModel)
        {

            if (deviceModel ==  DeviceModel.T4PBarometerRouter)
            {
                return true;

            }
            else
                return false;
        }
    }

    /// <summary>
    /// Accepts only InduslandGaugeBRouter in ISolutionDevice.IsExist; everything else is inherited
    /// unchanged.
    /// </summary>
    [ConfigurableDevice("4000")]
    public class T4PA:T4PBase
    {
        public override bool CheckDeviceMode(DeviceModel deviceModel)
        {
            if (deviceModel ==  DeviceModel.InduslandGaugeBRouter )
            {
                return true;

            }
            else
                return false;
        }
    }
}
