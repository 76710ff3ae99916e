/*
 * Provides a pressure controller with no hardware behind it, which the device framework can drive
 * through the same controller, gauge and device interfaces it uses for real instruments. Almost
 * every member is an explicit interface implementation, so callers reach it only through an
 * interface reference; VentWaitSeconds is the only public member. The one piece of state that
 * changes what callers see is the control-mode flag, which SetControlMode sets and SetMeasureMode
 * and Vent clear. The remaining fields only store what the host assigns and return it, while
 * readings, ranges and units come back empty or null and most commands report success without
 * acting.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Interfaces.Pressure;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.MeasureValue;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces;
using Cal2.Device.Base;
using Cal2.Device.Communications;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;

namespace Cal2.Device.LanlaNorontroller
{
    [ConfigurableDevice("3000")]
    public class VirtualPressureController : IPressureController, IPressureGauge, IMeasuringCapability
    {
        /// <summary>
        /// Starts false, so a new instance reports measure mode until SetControlMode is called.
        /// </summary>
        private bool _IsControlMode = false;
        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("VirtualPressureController");
        /// <summary>
        /// Never filled here; SupportCommModes returns this same instance on every read, so
        /// anything a caller adds is shared with later readers.
        /// </summary>
        private ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>();

        /// <summary>
        /// A new zero-length array is built on each read rather than returning null, so callers can
        /// iterate it directly.
        /// </summary>
        PressureRange[] IPressureController.ControllerRanges => new PressureRange[0];

        PressureRange IPressureController.RatedRange => PressureRange.Empty;

        PressureRange IPressureController.SetPointRange => PressureRange.Empty;

        bool IPressureController.GetSetPointLimitsState()
        {
            return true;
        }

        PressureRange[] IPressureController.InvalidRange => new PressureRange[0];

        bool IPressureController.IsControlMode()
        {
            return _IsControlMode;
        }

        bool IPressureController.SetMeasureMode()
        {
            _IsControlMode = false;
            return true;
        }

        bool IPressureController.SetControlMode()
        {
            _IsControlMode = true;
            return true;
        }

        /// <summary>
        /// Venting leaves control mode just as SetMeasureMode does, so IsControlMode returns false
        /// afterwards until SetControlMode runs again.
        /// </summary>
        bool IPressureController.Vent()
        {
            _IsControlMode = false;
            return true;
        }

        Pressure IPressureController.GetVentPressure()
        {
            return Pressure.Empty;
        }

        bool IPressureController.Zero()
        {
            return true;
        }

        /// <summary>
        /// The value is not stored, so GetTargetPressure still returns Pressure.Empty after this
        /// reports success.
        /// </summary>
        bool IPressureController.SetTargetPressure(Pressure pressure)
        {
            return true;
        }

        PressureRange IPressureController.GetSlewrateRange()
        {
            return PressureRange.Empty;
        }

        bool IPressureController.SetPressureControllerUnit(string unit)
        {
            return true;
        }

        /// <summary>
        /// default(SlewRateType) is the enum's zero value.
        /// </summary>
        SlewRateType IPressureController.SlewRateType
        {
            get
            {
                return default(SlewRateType);
            }
        }

        /// <summary>
        /// Both numeric slew-rate setters report false, while SetSlewrate with a mode reports true,
        /// so callers see mode changes accepted and rate values refused.
        /// </summary>
        bool IPressureController.SetMaxSlewrateValue()
        {
            return false;
        }

        bool IPressureController.SetSlewrateValue(Pressure value)
        {
            return false;
        }

        bool IPressureController.SetSlewrate(SlewRateMode mode)
        {
            return true;
        }

        Pressure IPressureController.GetTargetPressure()
        {
            return Pressure.Empty;
        }

        PressureControllerMeasureValue IPressureController.GetPressureControllerLiveData()
        {
            PressureControllerMeasureValue value = PressureControllerMeasureValue.Empty;
            return value;
        }

        bool IPressureController.SetPressureType(PressureSensorType sensorType)
        {
            return true;
        }

        PressureSensorType IPressureController.GetPressureType()
        {
            return PressureSensorType.Unknow;
        }

        string IPressureController.GetPressureControllerUnit()
        {
            return string.Empty;
        }

        /// <summary>
        /// Returns null rather than an empty info object, as does the next method; dereferencing
        /// the result throws.
        /// </summary>
        PressureModuleInfo IPressureController.GetExtenalPressureModuleInfo()
        {
            return null;
        }

        PressureModuleInfo IPressureController.GetExtenalPressureStandardDeviceInfo()
        {
            return null;
        }

        /// <summary>
        /// default(T) yields null for a reference type and zero for a numeric type.
        /// </summary>
        T IPressureController.GetPressureRate<T>()
        {
            return default(T);
        }

        void IPressureGauge.SetPressureChannel(PressureChannelType channelType)
        {
        }

        Pressure IPressureGauge.GetPressure()
        {
            return Pressure.Empty;
        }

        PressureRange IPressureGauge.GetPressureRange()
        {
            return PressureRange.Empty;
        }

        bool IPressureGauge.SetPressureUnit(string unit)
        {
            return true;
        }

        bool IPressureGauge.Zero()
        {
            return true;
        }

        /// <summary>
        /// Returns null, unlike the other gauge getters, which return Empty values.
        /// </summary>
        PressureAccuracy IPressureGauge.GetPressureAccuracy()
        {
            return null;
        }

        string ISolutionDevice.DeviceID => "VirtualPressureController";

        /// <summary>
        /// Starts null; the getter hands back whatever the host last assigned, with no copying.
        /// </summary>
        List<ISolutionDevice> _ISubDevices;
        List<ISolutionDevice> ISolutionDevice.ISubDevices {
            get
            {
                return _ISubDevices;
            }
            set
            {
                _ISubDevices = value;
            }
        }

        ISolutionDevice _HostDevice;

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

        /// <summary>
        /// The setter can replace the info object built at construction, so DeviceInfo may differ
        /// from the fixed DeviceID.
        /// </summary>
        DeviceInfoBase ISolutionDevice.DeviceInfo {
            get
            {
                return _DeviceInfo;
            }
            set
            {
                _DeviceInfo = value;
            }
        }


        bool ISolutionDevice.HasError
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// A new collection is built on every read, so nothing added to one result is kept,
        /// consistent with HasError always returning false.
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

        DeviceDataReceivedHandler _OnInstrumentComm;

        /// <summary>
        /// Handlers are stored in _OnInstrumentComm but this class never invokes them, and
        /// StartPostbackData does nothing.
        /// </summary>
        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm {
            add
            {
                _OnInstrumentComm += value;
            }
            remove
            {
                _OnInstrumentComm -= value;
            }
        }

        int _SyncReceiveInterval;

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

        bool ISolutionDevice.IsVirtualed => true;

        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes => _commModes;

        CommunicationMode ISolutionDevice.DefaultCommMode => CommunicationMode.NA;

        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            
        }

        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        /// <summary>
        /// Exact type equality, so asking about IPressureGauge, IDevice or any other interface
        /// returns false.
        /// </summary>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            if (type == typeof(IPressureController))
                return true;
            else
                return false;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }

        /// <summary>
        /// Fixed at 255; SupportDeviceAddress is false and SetDeviceAddress ignores its argument,
        /// so the address never changes.
        /// </summary>
        int IDevice.DeviceAddress => 255;

        bool IDevice.SupportDeviceAddress => false;

        void IDevice.SetDeviceAddress(int deviceAddress)
        {
        }

        bool IDevice.SupportConfigUsbLocation => false;

        /// <summary>
        /// Each read builds a separate ConSTBaseDevice from the current CommSettings, which is null
        /// until the host assigns it.
        /// </summary>
        BaseDevice IDevice.DeviceCommInstance
        {
            get
            {
                return new ConSTBaseDevice(((IDevice)this).CommSettings);
            }
        }

        CommSettings _CommSettings;
        CommSettings IDevice.CommSettings {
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
        /// Reports online whether or not Open or Close has been called.
        /// </summary>
        bool IDevice.Online => true;
        
        bool _Enabled;

        bool IDevice.Enabled {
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

        bool IDevice.IsASyncReceived => false;

        bool IDevice.IsHandlingAsyncMessage => false;

        /// <summary>
        /// Constant 3.
        /// </summary>
        public int VentWaitSeconds => 3;

        void IDevice.RegisterAsyncReceivedHandler()
        {
        }

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
        }

        /// <summary>
        /// Display-range lookups are pointed at IPressureGauge, whose GetPressureRange here returns
        /// PressureRange.Empty.
        /// </summary>
        Type IMeasuringCapability.DisplayRangeInfoInterface => typeof(IPressureGauge);
        
        /// <summary>
        /// Nothing to release, since Open acquires no connection and no member holds unmanaged
        /// resources.
        /// </summary>
        void IDisposable.Dispose()
        {
        }
    }
}
