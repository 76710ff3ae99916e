/*
 * Presents an automatic temperature apparatus to the device framework, with the same behaviour as
 * the dry-well class in this namespace. The differences are its reported field type, its DeviceID
 * and device info text, and that it also implements ISupportBlackbody. Each operation is reached
 * only through an interface. Commands return success without keeping their inputs. Reads give
 * constants, Empty ranges or null, and the only state held is what callers assign through property
 * setters or event subscriptions. Nothing is sent to or read from hardware, so calls may come in
 * any order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Device.Base;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using Selbera.Comm.Core;
using Cal2.Device.Communications;
using Selbera.Comm.Devices;
using Cal2.Device.Interfaces.Temperatures;
using Selbera.Comm.Data.Common;
using ControllingTemperatureState = Cal2.MetrologyBase.Temperatures.ControllingTemperatureState;
using TemperatureControllerProcessValue = Cal2.MetrologyBase.Temperatures.TemperatureControllerProcessValue;

namespace Cal2.Device.CalibrationFurnace
{
    /// <summary>
    /// Every member is an explicit interface implementation, so callers must go through an
    /// interface. No member belongs only to ISupportBlackbody, so implementing it just adds a type
    /// a caller can test for, for example with is.
    /// </summary>
    [ConfigurableDevice("6530")]
    public class OtherTemperatureFieldDevice : ITemperatureController, ITemperatureField, ISolutionDevice, IDevice, IDisposable, IMeasuringCapability, ISupportBlackbody
    {
        #region Fields,ISolutionDevice/IDevice/IDisposable的相关字段定义

        /// <summary>
        /// Shares its text with DeviceID; replacing it through the DeviceInfo setter does not alter
        /// DeviceID.
        /// </summary>
        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("OtherTemperatureFieldDevice");

        /// <summary>
        /// Starts as null; ISubDevices returns null until a list is assigned.
        /// </summary>
        private List<ISolutionDevice> _ISubDevices;
        private ISolutionDevice _HostDevice = null;
        private DeviceDataReceivedHandler _OnInstrumentComm = null;
        private int _SyncReceiveInterval = 0;
        private CommSettings _CommSettings = null;
        /// <summary>
        /// Starts empty and is returned by SupportCommModes as the same shared instance.
        /// </summary>
        private ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>();
        private bool _Enabled = false;

        #endregion

        #region Implement ISolutionDevice,装置内部设备的管理关系，

        /// <summary>
        /// A fixed literal, so two instances report the same ID.
        /// </summary>
        string ISolutionDevice.DeviceID { get { return "OtherTemperatureFieldDevice"; } }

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
        /// A new collection is built on each read, so entries added by a caller are lost on the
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
        /// The argument is discarded, and success is reported whatever it contains.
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
        /// Subscriptions are combined into _OnInstrumentComm using delegate += and -=; removing an
        /// absent handler has no effect.
        /// </summary>
        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add { _OnInstrumentComm += value; }
            remove { _OnInstrumentComm -= value; }
        }

        /// <summary>
        /// Kept exactly as assigned, including zero or negative values, and starts at 0.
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

        /// <summary>
        /// True, and DefaultCommMode below is NA, so no communication mode is expected to be set
        /// up.
        /// </summary>
        bool ISolutionDevice.IsVirtualed { get { return true; } }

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

        #endregion

        /// <summary>
        /// Matches by exact Type equality. AsOneTypeOf(typeof(ISupportBlackbody)) returns false
        /// even though the class implements that interface.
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

        #region IDevice,装置内部装置的通讯特性

        /// <summary>
        /// Constant; SupportDeviceAddress is false and SetDeviceAddress ignores its argument.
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
        /// Each read builds a new ConSTBaseDevice from the current CommSettings, which start as
        /// null.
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
        /// Reports true no matter what Enabled holds or whether Open or Close has been called.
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
        /// Reports AutomaticTemperatureApparatus, the value that sets this class apart from the
        /// dry-well class.
        /// </summary>
        TemperatureFieldType ITemperatureField.DeviceType
        {
            get { return TemperatureFieldType.AutomaticTemperatureApparatus; }
        }

        bool ITemperatureField.IsFixedTemperatureRange
        {
            get { return false; }
        }

        /// <summary>
        /// Hands back the range field, which starts as TemperatureRange.Empty and is not reassigned
        /// anywhere in this class.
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
        /// Returns null rather than Empty, because _RatedControlRange is initialised to null.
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
        /// Reports false, while SetControllingTemperatureSettings still returns true without
        /// keeping the settings.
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
        /// Ignores its argument. After SetDisplayDecimals(5) returns true, both decimal properties
        /// still read 3.
        /// </summary>
        bool ITemperatureController.SetDisplayDecimals(int decimals)
        {
            return true;
        }

        /// <summary>
        /// The temperature is not kept, so GetCurrentSetTemperature keeps returning
        /// Temperature.Empty afterwards.
        /// </summary>
        bool ITemperatureController.SetTargetTemperature(Temperature t)
        {
            return true;
        }

        /// <summary>
        /// Returns null on every call, so callers must treat the process value as unavailable.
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
        /// Returns true for any state passed in.
        /// </summary>
        bool ITemperatureController.IsSupplyControlMode(ControllingTemperatureState state)
        {
            return true;
        }

        /// <summary>
        /// Reports success with nothing switched, since this class holds no measuring state.
        /// </summary>
        bool ITemperatureController.SetMeasureMode()
        {
            return true;
        }

        System.Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            // The display range is looked up through ITemperatureField here, as in the dry-well.
            get { return typeof(ITemperatureField); }
        }
    }
}
