/*
 * Presents a fixed point thermostat to the device framework as a virtual temperature field that
 * never talks to hardware. Members return constants, stored values or newly built objects.
 * Commands such as Open, InitializeDevice, Reset and SetTargetTemperature report success without
 * doing anything, and queries return empty ranges, empty strings or null. A few fields
 * (CommSettings, Enabled, HostDevice, the sub-device list, DeviceInfo, the sync interval) are
 * written by setters and read back by their getters. Calls can come in any order, since none
 * depends on an earlier one except that DeviceCommInstance wraps whatever CommSettings holds at
 * that moment.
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
    ///     Defines the fixed point thermostat
    /// </summary>
    [ConfigurableDevice("6530")]
    public class FixedPointThermostat : ITemperatureController, ITemperatureField, ISolutionDevice, IDevice, IDisposable, IInnerTemperatureSensor, ITemperatureReference
    {
        #region ITemperatureController


        /// <summary>
        /// Reports false, and SetTargetTemperature and SetControllingTemperatureSettings ignore
        /// their arguments, so the controller side accepts settings without changing anything a
        /// caller can read back.
        /// </summary>
        public bool CanWriteControllingTemperature
        {
            get { return false; }
        }

  
        /// <summary>
        /// MaxDisplayDecimals and DefaultDisplayDecimals are both fixed at 3, and
        /// SetDisplayDecimals stores nothing, so after SetDisplayDecimals(1) both still read 3.
        /// </summary>
        int ITemperatureController.MaxDisplayDecimals
        {
            get { return 3; }
        }

        int ITemperatureController.DefaultDisplayDecimals
        {
            get { return 3; }
        }
        /// <summary>
        /// Starts null and no member assigns it, so RatedControlRange returns null while
        /// SetPointRange returns TemperatureRange.Empty; callers must handle both forms.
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

        bool ITemperatureController.SupportExternalControlTemperature
        {
            get { return false; }
        }

        bool ITemperatureController.SupportReadControlStatus
        {
            get { return false; }
        }

        bool ITemperatureController.SupportSetControlRate
        {
            get { return false; }
        }

        Temperature ITemperatureController.GetCurrentSetTemperature()
        {
            return Temperature.Empty;
        }

        /// <summary>
        /// Returns null rather than a process value, so callers must check for null before reading
        /// a temperature.
        /// </summary>
        TemperatureControllerProcessValue ITemperatureController.GetProcessTemperature()
        {
            return null;
        }        

        /// <summary>
        /// Returns true for every state passed in, so any control mode is reported as supported.
        /// </summary>
        bool ITemperatureController.IsSupplyControlMode(ControllingTemperatureState state)
        {
            return true;
        }

        bool ITemperatureController.SetControllingTemperatureSettings(ControllingTemperatureSettings settings)
        {
            return true;
        }

        bool ITemperatureController.SetDisplayDecimals(int decimals)
        {
            return true;
        }

        bool ITemperatureController.SetMeasureMode()
        {
            return true;
        }

        /// <summary>
        /// The target is not stored, so GetCurrentSetTemperature keeps returning Temperature.Empty
        /// after this call.
        /// </summary>
        bool ITemperatureController.SetTargetTemperature(Temperature t)
        {
            return true;
        }

        #endregion // ITemperatureController

        #region ITemperatureField
        /// <summary>
        /// Stays TemperatureRange.Empty because nothing reassigns it, so the rated field range is
        /// always empty.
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
        #endregion // ITemperatureField

        #region ISolutionDevice

        bool ISolutionDevice.IsExist()
        {
            return true;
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
        /// Reports success for any argument, null included, because the argument is never read.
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
        /// Null until a caller assigns a list; the getter returns that same list, so changes made
        /// through it are shared with whoever assigned it.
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

        void ISolutionDevice.StartPostbackData()
        {

        }

        void ISolutionDevice.StopDataRecieve()
        {

        }

        /// <summary>
        /// Null until assigned; AsDeviceHost still returns false for every ID, whatever is linked
        /// here.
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

        /// <summary>
        /// Being public, this implements ISolutionDevice.DeviceID implicitly and can also be read
        /// without an interface cast.
        /// </summary>
        public string DeviceID
        {
            get { return "FixedPointThermostat"; }
        }

        /// <summary>
        /// Labeled with the same string as DeviceID; the setter can replace it with any object,
        /// including null.
        /// </summary>
        DeviceInfoBase _DeviceInfo = new DeviceInfoBase("FixedPointThermostat");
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
            // A new collection is built on each read, so entries added to one result do not appear
            // in the next, and HasError stays false.
            get { return new DeviceErrorMessageCollection(1); }
        }

        int _SyncReceiveInterval;
        int ISolutionDevice.SyncReceiveInterval 
        {
            get { return _SyncReceiveInterval; }
            set { _SyncReceiveInterval = value; }
        }

        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
        }

        bool ISolutionDevice.IsVirtualed
        {
            get { return true; }
        }

        /// <summary>
        /// Created once and returned as the same instance on every read, so modes a caller adds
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

        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        /// <summary>
        /// Compares types for exact equality, so only typeof(ITemperatureField) yields true;
        /// typeof(ITemperatureController) yields false even though the class implements it.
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
        /// Fixed at 255; SetDeviceAddress discards its argument, so the address never changes.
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
        /// Builds a new wrapper on every read from the current CommSettings, which is null until
        /// assigned, so two reads return different instances.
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
        /// False by default and returned exactly as set; no other member reads it.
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

        public event DeviceDataReceivedHandler OnInstrumentComm;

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

        public bool IsStandaloneDevice 
        {
            get { return false; }
        }

        public TemperatureSensorInfo GetInnerTemperatureSensorInfo()
        {
            return null;
        }

        /// <summary>
        /// Holds no resources, so disposal does nothing and the object behaves the same afterwards.
        /// </summary>
        void IDisposable.Dispose()
        {
            
        }

        /// <summary>
        /// Classifies this field as FixedDryBlock, which distinguishes it from
        /// OtherCalibrationFurnace, which reports Stirred.
        /// </summary>
        TemperatureFieldType ITemperatureField.DeviceType
        {
            get { return TemperatureFieldType.FixedDryBlock; }
        }

        bool ITemperatureField.IsFixedTemperatureRange
        {
            get { return false; }
        }
    }
}
