/*
 * Presents a generic calibration furnace to the device framework as a virtual, stirred temperature
 * field that does no hardware communication. Members return fixed values, stored values or new
 * objects. Commands report success without effect, queries return empty ranges, empty strings or
 * null, and status flags report the device as present, online and free of errors. Setters store
 * CommSettings, Enabled, the host and sub-device links, DeviceInfo and the sync interval for their
 * getters, and DeviceCommInstance wraps the stored CommSettings. The measuring capability points
 * display range lookups at ITemperatureField, which is also the only type AsOneTypeOf accepts.
 */
#region using

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Device.Base.DeviceInfo;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Selbera.Comm.Data.Common;
using Cal2.Device.Base.ErrorMessage;
using ControllingTemperatureState = Cal2.MetrologyBase.Temperatures.ControllingTemperatureState;
using TemperatureControllerProcessValue = Cal2.MetrologyBase.Temperatures.TemperatureControllerProcessValue;

#endregion // using

namespace Cal2.Device.CalibrationFurnace
{
    /// <summary>
    /// Description:
    ///     Defines the other calibration furnace
    /// </summary>
    [ConfigurableDevice("6531")]
    public class OtherCalibrationFurnace : ITemperatureController, ITemperatureField, ISolutionDevice, IDevice, IDisposable, IMeasuringCapability, ISupportBlackbody
    {
        #region ISolutionDevice

        /// <summary>
        /// Implemented explicitly, so the ID can only be read through an ISolutionDevice reference;
        /// it differs from the name given to the DeviceInfoBase below.
        /// </summary>
        string ISolutionDevice.DeviceID
        {
            get { return "OtherCalibrationFurnace"; }
        }

        /// <summary>
        /// Null until assigned; the getter returns the assigned list itself, so changes made
        /// through it are shared.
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
        /// Null until assigned; AsDeviceHost returns false for every ID, whatever is linked here.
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

        /// <summary>
        /// Named OtherTemperatureFieldDevice, which is not the DeviceID string, so code that
        /// matches devices by name must use the right one of the two.
        /// </summary>
        DeviceInfoBase _DeviceInfo = new DeviceInfoBase("OtherTemperatureFieldDevice");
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

        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            // A new collection is built on each read, so nothing added to one result is seen by
            // the next, and HasError stays false.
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

        /// <summary>
        /// Returns true without reading the argument, so initialization succeeds for any argument,
        /// null included.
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

        /// <summary>
        /// Backing delegate for the explicitly implemented event, null while no handler is
        /// attached. Add and remove combine and remove handlers with delegate arithmetic, and
        /// removing a handler that was never added leaves the list unchanged.
        /// </summary>
        DeviceDataReceivedHandler _OnInstrumentComm;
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
        /// Zero until set; only this property reads it.
        /// </summary>
        int _SyncReceiveInterval;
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
            get { return true; }
        }

        /// <summary>
        /// One collection, created empty, is returned on every read, so modes a caller adds
        /// persist, while DefaultCommMode stays NA.
        /// </summary>
        ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>();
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

        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        /// <summary>
        /// Exact type equality: typeof(ITemperatureField) gives true, while
        /// typeof(ITemperatureController) or typeof(IDevice) gives false even though the class
        /// implements them.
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

        #endregion // ISolutionDevice

        #region IDevice

        /// <summary>
        /// Fixed at 255; SetDeviceAddress ignores its argument, so the value never changes.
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
        /// A new wrapper is created on each read from the current CommSettings, which is null until
        /// the setter runs.
        /// </summary>
        BaseDevice IDevice.DeviceCommInstance
        {
            get { return new ConSTBaseDevice(((IDevice)this).CommSettings); }
        }

        CommSettings _CommSettings;
        CommSettings IDevice.CommSettings 
        {
            get { return _CommSettings; }
            set { _CommSettings = value; }
        }
        
        bool IDevice.Online
        {
            get { return true; }
        }

        /// <summary>
        /// False by default and returned exactly as set; nothing else in the class reads it.
        /// </summary>
        bool _Enabled;
        bool IDevice.Enabled 
        {
            get { return _Enabled; }
            set { _Enabled = value; }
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

        #endregion // IDevice

        /// <summary>
        /// There is no state to release, so Dispose has no effect.
        /// </summary>
        void IDisposable.Dispose()
        {
            
        }

        /// <summary>
        /// Reports Stirred, which separates this class from FixedPointThermostat and its
        /// FixedDryBlock.
        /// </summary>
        TemperatureFieldType ITemperatureField.DeviceType
        {
            get { return TemperatureFieldType.Stirred; }
        }

        bool ITemperatureField.IsFixedTemperatureRange
        {
            get { return false; }
        }

        /// <summary>
        /// Initialized to Empty and never reassigned, so the rated field range is always empty.
        /// </summary>
        TemperatureRange range = TemperatureRange.Empty;
        TemperatureRange ITemperatureField.GetTemperatureFieldRatedRange()
        {
            return range;
        }

        TemperatureRange ITemperatureField.GetTemperatureFieldSetPointRange()
        {
            return TemperatureRange.Empty;
        }

        /// <summary>
        /// Null from the start and never assigned, so RatedControlRange yields null while
        /// SetPointRange yields Empty; callers must handle both.
        /// </summary>
        TemperatureRange _RatedControlRange = null;

        TemperatureRange ITemperatureController.RatedControlRange
        {
            get { return _RatedControlRange; }
        }

        TemperatureRange ITemperatureController.SetPointRange
        {
            get { return TemperatureRange.Empty; }
        }

        bool ITemperatureController.CanWriteControllingTemperature
        {
            get { return false; }
        }

        /// <summary>
        /// Accepts any settings and reports success without storing them.
        /// </summary>
        bool ITemperatureController.SetControllingTemperatureSettings(ControllingTemperatureSettings settings)
        {
            return true;
        }

        /// <summary>
        /// Fixed at 3, like DefaultDisplayDecimals; SetDisplayDecimals(2) returns true but both
        /// still read 3.
        /// </summary>
        int ITemperatureController.MaxDisplayDecimals
        {
            get { return 3; }
        }

        int ITemperatureController.DefaultDisplayDecimals
        {
            get { return 3; }
        }

        bool ITemperatureController.SetDisplayDecimals(int decimals)
        {
            return true;
        }

        bool ITemperatureController.SetTargetTemperature(Temperature t)
        {
            return true;
        }

        /// <summary>
        /// Returns null, so callers must check for null before reading a process value.
        /// </summary>
        TemperatureControllerProcessValue ITemperatureController.GetProcessTemperature()
        {
            return null;
        }

        /// <summary>
        /// Always Temperature.Empty, even after SetTargetTemperature has returned true.
        /// </summary>
        Temperature ITemperatureController.GetCurrentSetTemperature()
        {
            return Temperature.Empty;
        }

        bool ITemperatureController.SupportSetControlRate
        {
            get { return false; }
        }

        bool ITemperatureController.SupportReadControlStatus
        {
            get { return false; }
        }

        bool ITemperatureController.SupportExternalControlTemperature
        {
            get { return false; }
        }

        /// <summary>
        /// True for every state passed in, so any control mode is reported as supported.
        /// </summary>
        bool ITemperatureController.IsSupplyControlMode(ControllingTemperatureState state)
        {
            return true;
        }

        bool ITemperatureController.SetMeasureMode()
        {
            return true;
        }

        #region IMeasuringCapability Members

        /// <summary>
        /// Points display range lookups at ITemperatureField, the one type for which AsOneTypeOf
        /// answers true.
        /// </summary>
        Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            get { return typeof(ITemperatureField); }
        }

        #endregion
    }
}
