/*
 * Describes a temperature source that fits into the device framework without talking to any
 * instrument. Each ISolutionDevice and IDevice member is implemented explicitly and answers with
 * either a fixed value or a stored field. None of them opens a connection; DeviceCommInstance only
 * builds a communication object from the stored settings when it is read. The device reports
 * itself as virtual, present, online and error-free, and its open, initialize and reset calls
 * succeed at once. Its own data are a rated range of 300 to 1200 °C and a set-point range of 0 to
 * 1210 °C. Because every member is explicit, callers must use an interface reference to reach
 * them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Cal2.Device.Interfaces.Base;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Communications;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Temperatures;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Selbera.Domain.Thermology;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;

namespace Cal2.Device.CalibrationFurnace
{
    /// <summary>
    /// SELVENO40014 and SELVENO40015 carry the same attribute argument as this class.
    /// </summary>
    [ConfigurableDevice("6530")]
    public class SELVENO40013
        : ITemperatureField, IMeasuringCapability
    {
        #region public
        /// <summary>
        /// Built from the same text that DeviceID returns. The DeviceInfo setter can replace this
        /// object, but DeviceID keeps returning its fixed string either way.
        /// </summary>
        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("SELVENO40013");
        /// <summary>
        /// Starts empty, and no member of this class adds to it. SupportCommModes hands out this
        /// same instance, so anything a caller adds is seen by every later reader.
        /// </summary>
        private ObservableCollection<CommunicationMode> _commModes
            = new ObservableCollection<CommunicationMode>();

        /// <summary>
        /// The rated range of 300 to 1200 °C. GetTemperatureFieldRatedRange returns this single
        /// instance on every call, while the set-point range is built again on each call.
        /// </summary>
        private TemperatureRange range
            = new TemperatureRange(300, 1200, TemperatureUnit.C);
        #endregion

        #region ISolutionDevice 成员

        string ISolutionDevice.DeviceID
        {
            get { return "SELVENO40013"; }
        }

        private List<ISolutionDevice> _ISubDevices;
        /// <summary>
        /// Null until a caller assigns a list. The getter returns the stored reference itself.
        /// </summary>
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

        private ISolutionDevice _HostDevice;
        ISolutionDevice ISolutionDevice.HostDevice
        {
            get
            {
                return this._HostDevice;
            }
            set
            {
                this._HostDevice = value;
            }
        }

        /// <summary>
        /// Reports presence without checking anything.
        /// </summary>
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

        bool ISolutionDevice.HasError
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// A new collection is created on every read, so an entry a caller adds is gone by the next
        /// read. HasError stays false either way.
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
        /// Ignores the argument and reports success. InitializeCommunication below does nothing
        /// with its configuration either.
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

        private DeviceDataReceivedHandler _OnInstrumentComm;
        /// <summary>
        /// Subscriptions are kept in _OnInstrumentComm through explicit add and remove accessors,
        /// because an explicitly implemented interface event cannot use field-like syntax.
        /// </summary>
        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add { this._OnInstrumentComm += value; }
            remove { this._OnInstrumentComm -= value; }
        }

        int _SyncReceiveInterval;
        int ISolutionDevice.SyncReceiveInterval
        {
            get
            {
                return this._SyncReceiveInterval;
            }
            set
            {
                this._SyncReceiveInterval = value;
            }
        }

        void ISolutionDevice.StartPostbackData()
        {

        }

        void ISolutionDevice.StopDataRecieve()
        {

        }

        /// <summary>
        /// Together with IsExist and Online returning true, this lets callers treat the device as
        /// available even though it has no connection.
        /// </summary>
        bool ISolutionDevice.IsVirtualed
        {
            get
            {
                return true;
            }
        }

        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get
            {
                return this._commModes;
            }
        }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get
            {
                return CommunicationMode.NA;
            }
        }

        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {

        }

        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }
        #endregion

        #region ISolutionDevice 虚拟功能
        /// <summary>
        /// Compares types exactly, so only typeof(ITemperatureField) yields true. Asking for
        /// IMeasuringCapability or ISolutionDevice returns false even though the class implements
        /// both, and so does any interface derived from ITemperatureField.
        /// </summary>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            if (type == typeof(ITemperatureField))
                return true;
            else
                return false;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }
        #endregion

        #region IDevice 成员

        /// <summary>
        /// Fixed at 0xFF. SetDeviceAddress discards its argument, so this value never changes, and
        /// SupportDeviceAddress reports false.
        /// </summary>
        int IDevice.DeviceAddress
        {
            get { return 0xFF; }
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
        /// Each read builds a new ConSTBaseDevice from the current CommSettings, which stays null
        /// until something assigns it. Two reads never return the same object.
        /// </summary>
        BaseDevice IDevice.DeviceCommInstance
        {
            get { return new ConSTBaseDevice((this as IDevice).CommSettings); }
        }

        private CommSettings _CommSettings = null;
        CommSettings IDevice.CommSettings
        {
            get
            {
                return this._CommSettings;
            }
            set
            {
                this._CommSettings = value;
            }
        }

        bool IDevice.Online
        {
            get { return true; }
        }

        /// <summary>
        /// Defaults to false and changes only through the Enabled setter.
        /// </summary>
        private bool _Enabled = false;
        bool IDevice.Enabled
        {
            get
            {
                return this._Enabled;
            }
            set
            {
                this._Enabled = value;
            }
        }

        /// <summary>
        /// Open succeeds at once, and OnBeforeClose and Close do nothing, so these calls can come
        /// in any order or be repeated.
        /// </summary>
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

        /// <summary>
        /// Asynchronous reception is reported as off, and the register and unregister methods below
        /// do nothing.
        /// </summary>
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

        #region IDisposable 成员

        /// <summary>
        /// Releases nothing. The stored delegate, settings and lists stay referenced until the
        /// object itself is collected.
        /// </summary>
        void IDisposable.Dispose()
        {

        }

        #endregion

        #region ITemperatureField Members

        TemperatureFieldType ITemperatureField.DeviceType
        {
            get { return TemperatureFieldType.FurnaceHA300C1200C; }
        }

        /// <summary>
        /// Matches the hard-coded ranges: the range field is never reassigned in this class, and
        /// the set-point limits are literals.
        /// </summary>
        bool ITemperatureField.IsFixedTemperatureRange
        {
            get { return true; }
        }

        TemperatureRange ITemperatureField.GetTemperatureFieldRatedRange()
        {
            return range;
        }

        /// <summary>
        /// The set-point span is wider than the rated one. For example, 1205 °C lies inside 0 to
        /// 1210 °C but above the 1200 °C rated maximum, and 100 °C lies inside it but below the 300
        /// °C rated minimum.
        /// </summary>
        TemperatureRange ITemperatureField.GetTemperatureFieldSetPointRange()
        {
            return new TemperatureRange( 0, 1210, TemperatureUnit.C);
        }
        #endregion

        #region IMeasuringCapability Members

        /// <summary>
        /// Names ITemperatureField, the one interface AsOneTypeOf accepts, as the interface that
        /// supplies range information for display.
        /// </summary>
        Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            get { return typeof(ITemperatureField); }
        }
        #endregion


    }
}
