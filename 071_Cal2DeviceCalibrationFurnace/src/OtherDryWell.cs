/*
 * Presents a dry-well temperature source to the device framework, but none of its operations
 * exchange data with an instrument. Commands such as Open, InitializeDevice or
 * SetTargetTemperature discard their arguments and report success. Reads return fixed values,
 * Empty ranges or null. The only state is what callers assign: sub-devices, host, device info,
 * comm settings, the enabled flag, the receive interval and event handlers, each handed back
 * unchanged. No call order is required, because opening, initializing and closing change nothing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Interfaces;
using Cal2.MetrologyBase.Temperatures;
using Selbera.Comm.Data.Common;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Communications;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Base;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using ControllingTemperatureState = Cal2.MetrologyBase.Temperatures.ControllingTemperatureState;
using TemperatureControllerProcessValue = Cal2.MetrologyBase.Temperatures.TemperatureControllerProcessValue;

namespace Cal2.Device.CalibrationFurnace
{
    /// <summary>
    /// Every interface member is implemented explicitly, so code holding an OtherDryWell reference
    /// must cast to one of the interfaces before it can reach any of them.
    /// </summary>
    [ConfigurableDevice("6550")]
    public class OtherDryWell : ITemperatureController, ITemperatureField, ISolutionDevice, IDevice, IDisposable, IMeasuringCapability
    {
        /// <summary>
        /// Built with the same text that DeviceID returns; the DeviceInfo setter can replace this
        /// object, but DeviceID keeps its literal.
        /// </summary>
        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("OtherDryWell");
        /// <summary>
        /// Null until the ISubDevices setter runs, so a read before that yields null rather than an
        /// empty list.
        /// </summary>
        private List<ISolutionDevice> _ISubDevices;
        private ISolutionDevice _HostDevice = null;
        private DeviceDataReceivedHandler _OnInstrumentComm = null;
        private int _SyncReceiveInterval = 0;
        private CommSettings _CommSettings = null;
        /// <summary>
        /// Created empty and never filled here, so SupportCommModes lists no modes unless a caller
        /// adds to the returned collection.
        /// </summary>
        private ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>();
        private bool _Enabled = false;

        #region ISolutionDevice,Solution对设备的管理功能

        /// <summary>
        /// Fixed literal, independent of _DeviceInfo, so renaming through DeviceInfo does not
        /// change the ID the solution looks devices up by.
        /// </summary>
        string ISolutionDevice.DeviceID { get { return "OtherDryWell"; } }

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

        bool ISolutionDevice.IsExist()
        {
            return true;
        }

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

        bool ISolutionDevice.HasError { get { return false; } }

        /// <summary>
        /// A new collection is built on every read, so nothing a caller adds to it is seen by the
        /// next read.
        /// </summary>
        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get
            {
                return new DeviceErrorMessageCollection(1);
            }
        }

        string ISolutionDevice.GetDeviceCode()
        {
            return string.Empty;
        }

        string ISolutionDevice.GetDeviceType()
        {
            return string.Empty;
        }

        string ISolutionDevice.GetDeviceVersion()
        {
            return string.Empty;
        }

        /// <summary>
        /// The argument is ignored; together with IsMeetTestRequirements, which also returns true,
        /// any initialization argument is accepted.
        /// </summary>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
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

        #endregion

        #region ISolutionDevice,可通过记录的命令消息异步模式获取数据流

        /// <summary>
        /// Handlers are combined into _OnInstrumentComm with delegate += and -=; removing a handler
        /// that was never added leaves the list unchanged.
        /// </summary>
        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add { _OnInstrumentComm += value; }
            remove { _OnInstrumentComm -= value; }
        }

        /// <summary>
        /// Stored exactly as given with no range check; it starts at 0.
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

        void ISolutionDevice.StartPostbackData()
        {
        }

        void ISolutionDevice.StopDataRecieve()
        {
        }

        #endregion

        #region 服务于[仿真/通讯]主备设备切换模式，当仿真设备接入时，获取到的是仿真特性

        /// <summary>
        /// Reports true, and with DefaultCommMode of NA the device is treated as needing no
        /// communication link.
        /// </summary>
        bool ISolutionDevice.IsVirtualed { get { return true; } }

        /// <summary>
        /// Returns the same instance on each read, so changes a caller makes to it persist across
        /// reads.
        /// </summary>
        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.NA; }
        }

        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
        }

        #endregion

        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        /// <summary>
        /// Compares Type objects for exact equality, so only ITemperatureField matches.
        /// AsOneTypeOf(typeof(ITemperatureController)) returns false even though this class
        /// implements that interface.
        /// </summary>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            if (type == typeof(ITemperatureField))
                return true;
            return false;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }

        #region IDevice,Device的基本属性，如设备状态，通讯句柄

        /// <summary>
        /// Constant; SetDeviceAddress discards its input and SupportDeviceAddress is false, so the
        /// value never changes.
        /// </summary>
        int IDevice.DeviceAddress
        {
            get { return 0xff; }
        }

        bool IDevice.SupportDeviceAddress { get { return false; } }

        void IDevice.SetDeviceAddress(int deviceAddress)
        {
        }

        bool IDevice.SupportConfigUsbLocation { get { return false; } }

        /// <summary>
        /// A new ConSTBaseDevice is built on each read from the current CommSettings, which stay
        /// null until the CommSettings setter is called.
        /// </summary>
        BaseDevice IDevice.DeviceCommInstance
        {
            get { return new ConSTBaseDevice(((IDevice)this).CommSettings); }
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

        /// <summary>
        /// True regardless of Enabled, Open or Close, because none of them changes any state.
        /// </summary>
        bool IDevice.Online
        {
            get { return true; }
        }

        bool IDevice.Enabled
        {
            get
            {
                return _Enabled;
            }
            set
            {
                _Enabled = value;
            }
        }

        bool IDevice.Open()
        {
            return true;
        }

        void IDevice.OnBeforeClose()
        {
        }

        void IDevice.Close()
        {
        }

        bool IDevice.IsASyncReceived { get { return false; } }

        bool IDevice.IsHandlingAsyncMessage { get { return false; } }

        void IDevice.RegisterAsyncReceivedHandler()
        {
        }

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
        }

        #endregion

        #region IDisposable,垃圾回收实现

        void IDisposable.Dispose()
        {
        }

        #endregion

        /// <summary>
        /// Reports DryWell, which sets this class apart from the otherwise matching
        /// OtherTemperatureFieldDevice.
        /// </summary>
        TemperatureFieldType ITemperatureField.DeviceType
        {
            get { return TemperatureFieldType.DryWell; }
        }

        bool ITemperatureField.IsFixedTemperatureRange
        {
            get { return false; }
        }

        /// <summary>
        /// Returns the range field, which holds TemperatureRange.Empty and is not reassigned by any
        /// member of this class.
        /// </summary>
        TemperatureRange ITemperatureField.GetTemperatureFieldRatedRange()
        {
            return range;
        }

        TemperatureRange ITemperatureField.GetTemperatureFieldSetPointRange()
        {
            return TemperatureRange.Empty;
        }

        /// <summary>
        /// Returns _RatedControlRange, which is null, unlike the field ranges, which are Empty, so
        /// callers must check for null here.
        /// </summary>
        TemperatureRange ITemperatureController.RatedControlRange
        {
            get
            {
                return _RatedControlRange;
            }
        }

        TemperatureRange ITemperatureController.SetPointRange
        {
            get
            {
                return TemperatureRange.Empty;
            }
        }

        TemperatureRange range = TemperatureRange.Empty;
        TemperatureRange _RatedControlRange = null;

        /// <summary>
        /// False, yet SetControllingTemperatureSettings below still returns true and keeps nothing
        /// from its settings.
        /// </summary>
        bool ITemperatureController.CanWriteControllingTemperature
        {
            get
            {
                return false;
            }
        }

        bool ITemperatureController.SetControllingTemperatureSettings(ControllingTemperatureSettings settings)
        {
            return true;
        }

        int ITemperatureController.MaxDisplayDecimals
        {
            get
            {
                return 3;
            }
        }

        int ITemperatureController.DefaultDisplayDecimals
        {
            get { return 3; }
        }

        /// <summary>
        /// The input is discarded. SetDisplayDecimals(1) returns true, while MaxDisplayDecimals and
        /// DefaultDisplayDecimals still read 3.
        /// </summary>
        bool ITemperatureController.SetDisplayDecimals(int decimals)
        {
            return true;
        }

        /// <summary>
        /// Nothing is stored. After SetTargetTemperature(t) returns true, GetCurrentSetTemperature
        /// still gives Temperature.Empty.
        /// </summary>
        bool ITemperatureController.SetTargetTemperature(Temperature t)
        {
            return true;
        }

        /// <summary>
        /// Always null, so a caller polling the process value must handle a missing reading.
        /// </summary>
        TemperatureControllerProcessValue ITemperatureController.GetProcessTemperature()
        {
            return null;
        }

        Temperature ITemperatureController.GetCurrentSetTemperature()
        {
            return Temperature.Empty;
        }

        bool ITemperatureController.SupportSetControlRate
        {
            get
            {
                return false;
            }
        }

        bool ITemperatureController.SupportReadControlStatus
        {
            get
            {
                return false;
            }
        }

        bool ITemperatureController.SupportExternalControlTemperature
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Accepts every state, although the three Support flags above all report false.
        /// </summary>
        bool ITemperatureController.IsSupplyControlMode(ControllingTemperatureState state)
        {
            return true;
        }

        /// <summary>
        /// Returns true without switching any mode, since there is no device state to change.
        /// </summary>
        bool ITemperatureController.SetMeasureMode()
        {
            return true;
        }

        System.Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            // The display range is looked up through ITemperatureField here, the same interface
            // the temperature field device uses for this purpose.
            get { return typeof(ITemperatureField); }
        }
    }
}
