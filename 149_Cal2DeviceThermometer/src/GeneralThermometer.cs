/*
 * Presents a thermometer to the rest of the system as a hostable device that answers its queries
 * with fixed values or with fields that callers set, without talking to any hardware. Every member
 * is implemented explicitly, so callers reach it only through a reference typed as one of the
 * interfaces. The only state is a set of backing fields for sub-devices, host, device info, event
 * handlers, receive interval, communication settings and the enabled flag, which are stored and
 * returned unchanged. Readings come back as empty temperature and range values. No call order is
 * needed, because open, close, initialize and reset do nothing beyond returning success.
 */
using System;
using System.Collections.Generic;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Device.Interfaces;
using Selbera.Comm.Core;
using System.Collections.ObjectModel;
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Selbera.Comm.Devices;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Communications;


namespace Cal2.Device.Thermometer
{
    [ConfigurableDeviceAttribute("6600")]
    public class GeneralThermometer : ISolutionDevice, IDevice, IDisposable, ITemperatureGauge, ITemperatureReference, IMeasuringCapability
    {
        #region ISolutionDevice Members

        /// <summary>
        /// This constant matches the name passed to DeviceInfoBase below; changing only one makes
        /// the two identifiers disagree.
        /// </summary>
        string ISolutionDevice.DeviceID
        {
            get { return "GeneralThermometer"; }
        }

        /// <summary>
        /// Starts as null and nothing here creates a list, so readers get null until a caller
        /// assigns one.
        /// </summary>
        List<ISolutionDevice> _ISubDevices;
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

        /// <summary>
        /// Stays null until a host assigns itself; this class never sets it.
        /// </summary>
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

        DeviceInfoBase _DeviceInfo = new DeviceInfoBase("GeneralThermometer");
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

        bool ISolutionDevice.HasError
        {
            get { return false; }
        }

        /// <summary>
        /// Each read builds a new collection with capacity 1, so anything added to a returned
        /// collection is gone on the next read; HasError stays false regardless.
        /// </summary>
        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get { return new DeviceErrorMessageCollection(1); }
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

        /// <summary>
        /// Handlers are kept, but nothing in this class raises the event, so subscribers never
        /// receive data from it.
        /// </summary>
        DeviceDataReceivedHandler _OnInstrumentComm;
        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add { _OnInstrumentComm += value; }
            remove { _OnInstrumentComm -= value; }
        }
        /// <summary>
        /// Only stored and returned; it defaults to 0 and no code here reads it.
        /// </summary>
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

        /// <summary>
        /// Reports the device as virtual, which agrees with Online returning true and Open
        /// succeeding with no connection.
        /// </summary>
        bool ISolutionDevice.IsVirtualed
        {
            get { return true; }
        }

        /// <summary>
        /// The collection is empty, so no communication mode is offered, which fits DefaultCommMode
        /// returning NA.
        /// </summary>
        private ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>();
        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.NA; }
        }

        void ISolutionDevice.InitializeCommunication(Cal2.Device.Communications.CommunicationConfiguration config)
        {            
        }

        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        #region As Device Type

        /// <summary>
        /// Only exact matches on these two interfaces pass: AsOneTypeOf(typeof(ITemperatureGauge))
        /// returns true, but typeof(IDevice) or typeof(IMeasuringCapability) returns false even
        /// though the class implements them.
        /// </summary>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            if (type == typeof(ITemperatureGauge) || type == typeof(ITemperatureReference))
                return true;
            else
                return false;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }
        #endregion
        #endregion

        #region IDevice Members

        /// <summary>
        /// With SupportDeviceAddress false and SetDeviceAddress ignoring its argument, the address
        /// always reads 255.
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

        BaseDevice IDevice.DeviceCommInstance
        {
            // Each read creates a new ConSTBaseDevice from the current CommSettings, which is null
            // unless a caller assigned it; instances are not cached, so one obtained earlier keeps
            // the settings it was built with.
            get { return new ConSTBaseDevice(((IDevice)this).CommSettings); }
        }

        CommSettings _CommSettings;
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
            get { return true; }
        }

        /// <summary>
        /// Defaults to false and has no effect on Online, which is always true.
        /// </summary>
        bool _Enabled;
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

        bool IDevice.IsASyncReceived
        {
            get { return false; }
        }

        bool IDevice.IsHandlingAsyncMessage
        {
            get { return false; }
        }

        void IDevice.RegisterAsyncReceivedHandler()
        {
        }

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
        }

        #endregion

        #region IDisposable Members

        void IDisposable.Dispose()
        {
        }

        #endregion

        #region ITemperatureGauge Members

        bool ITemperatureGauge.IsStandaloneDevice
        {
            get { return true; }
        }

        /// <summary>
        /// Callers must test for Empty rather than treat the result as a real range; GetTemperature
        /// below does the same with Temperature.Empty.
        /// </summary>
        TemperatureRange ITemperatureGauge.GetTemperatureRange()
        {
            return TemperatureRange.Empty;
        }

        Temperature ITemperatureGauge.GetTemperature()
        {           
            return Temperature.Empty;
        }

        /// <summary>
        /// Returning false tells the caller that the requested unit was not applied.
        /// </summary>
        bool ITemperatureGauge.SetTemperatureUnit(Selbera.Domain.Unit unit)
        {
            return false;
        }

        #endregion

        #region IMeasuringCapability Members

        /// <summary>
        /// Range display is routed to the ITemperatureGauge interface, so it draws on
        /// GetTemperatureRange above, which yields an empty range.
        /// </summary>
        Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            get { return typeof(ITemperatureGauge); }
        }

        #endregion
    }
}
