/*
 * Exposes a serial-port flowmeter through IFlowmeter, ISolutionDevice and IDevice. The constructor
 * loads the saved serial settings. InitializeCommunication turns them into CommSettings. Open
 * builds the comm object from those settings, and GetFlow queries it for the current flow. Close
 * and Dispose release it. Most other interface members return fixed values or do nothing, so
 * callers learn little beyond the flow reading and the supported comm mode.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.MetrologyBase.VolFlow;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.Accu;
using Selbera.Domain;
using Cal2.Exceptions;

namespace Cal2.Device.ACU10FD
{
    [ConfigurableDevice("8010")]
    public class ACU10FDDevice : IFlowmeter
    {
        #region[=====ISolutionDeviceInterfcae=====]
        /// <summary>
        /// Interface-typed alias of this instance, set in the constructor. Open reads CommSettings
        /// through it because explicitly implemented members cannot be reached through a plain this
        /// reference.
        /// </summary>
        ISolutionDevice ISolutionDeviceInterface = null;
        public ACU10FDDevice()
        {
            ISolutionDeviceInterface = this;
            // Default serial parameters stored under the "ACU10FD" key. InitializeCommunication
            // uses them unless its configuration supplies its own SerialPortConfig.
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("ACU10FD");
        }
        #endregion[=====ISolutionDeviceInterfcae=====]
        #region[=====SolutionDevice Function=====]
        /// <summary>
        /// Created anew by each successful call into Open. GetFlow, Close and Dispose all act on
        /// whichever instance was created last.
        /// </summary>
        Selbera.Comm.Devices.Accu.ACU10FD _DeviceCommInstance = null;
        SerialPortConfig _SerialPortConfig = new SerialPortConfig();
        /// <summary>
        /// Serializes flow queries, so concurrent GetFlow calls do not interleave requests on the
        /// same comm object. No other member takes this lock.
        /// </summary>
        object _lock = new object();
        VolFlow IFlowmeter.GetFlow()
        {
            lock (_lock)
            {
                // The comm layer returns its own VolFlow type wrapped in a response. Only a
                // response flagged IsCorrect is converted into the Cal2 VolFlow, with value and
                // unit copied across.
                Selbera.Comm.Devices.iResponse<Selbera.Domain.Mechanics.VolFlow> ret = _DeviceCommInstance.GetCurrentFlow();
                if (ret.IsCorrect)
                    return new VolFlow(ret.Result.Value, ret.Result.Unit);
                // A failed or incorrect read is reported as VolFlow.Empty rather than as an
                // exception. IsExist relies on this marker.
                return VolFlow.Empty;
            }
        }
        VolFlowRange IFlowmeter.GetFlowRange()
        {
            // No range is reported; callers always receive VolFlowRange.Empty.
            return VolFlowRange.Empty;
        }
        #region[--ISolutionDevice members--]
        string ISolutionDevice.DeviceID
        {
            get { return "ACU10FDDevice"; }
        }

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
            // Presence is probed by a live flow read. The device counts as present whenever that
            // read yields anything other than VolFlow.Empty.
            if ((this as IFlowmeter).GetFlow() != VolFlow.Empty)
                return true;
            else
                return false;
        }

        DeviceInfoBase _DeviceInfo = new DeviceInfoBase("ACU10FDDevice");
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
            // Each read of this property builds a fresh collection, so entries added to it are not
            // kept between calls.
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
        /// Subscribers are stored through the explicit event accessors, but this class never raises
        /// the event.
        /// </summary>
        DeviceDataReceivedHandler _OnInstrumentComm;
        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add { _OnInstrumentComm += value; }
            remove { _OnInstrumentComm -= value; }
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

        bool ISolutionDevice.IsVirtualed
        {
            get { return false; }
        }

        #region[--ISolutionDevice members--]
        #region ISolutionDevice Members

        ObservableCollection<CommunicationMode> _SupportCommModes = new ObservableCollection<CommunicationMode>()
        {
            CommunicationMode.SerialPort
        };
        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get
            {
                return _SupportCommModes;
            }
        }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.SerialPort; }
        }

        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            // Only serial-port configurations have any effect. Any other mode leaves CommSettings
            // as it was, which can leave it null and make Open throw.
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                if (config.SerialPortConfig != null)
                {
                    // A non-null SerialPortConfig from the caller replaces the one loaded in the
                    // constructor. It then persists for later calls that pass none.
                    _SerialPortConfig = config.SerialPortConfig;
                }
                (this as IDevice).CommSettings = new SerialPortCommSettings(config.SerialPort,
                    _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity);
            }
        }

        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            return false;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }

        #endregion
        #endregion
        #endregion[--ISolutionDevice members--]

        #endregion[=====SolutionDevice Function=====]

        #region[=====IDevice members======]
        int IDevice.DeviceAddress
        {
            // A fixed address is reported. SupportDeviceAddress is false and SetDeviceAddress
            // ignores its argument.
            get { return 0xff; }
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
            get
            {
                // Returns a newly built ConSTBaseDevice on every access, created from the current
                // CommSettings. It is a separate object from the ACU10FD instance that Open
                // creates and GetFlow uses.
                return new ConSTBaseDevice((this as IDevice).CommSettings);
            }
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
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                // Thrown before the try block, so this exception reaches the caller instead of
                // being logged and turned into false.
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }
            try
            {
                // An earlier connected instance is closed before being replaced, so the port is
                // released before the new object opens it.
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
                    _DeviceCommInstance.Close();

                _DeviceCommInstance = new Selbera.Comm.Devices.Accu.ACU10FD(ISolutionDeviceInterface.CommSettings);
                // Allows the comm object two retries per request.
                _DeviceCommInstance.RetryCount = 2;
                // Opening reports its success as the result. Exceptions from construction or
                // opening are logged and converted to false below.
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

        void IDevice.Close()
        {
            try
            {
                // Acts on the instance created by the last call into Open.
                _DeviceCommInstance.Close();
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc);
                // After the exception is printed to the console, it is rethrown with its original
                // stack trace.
                throw;
            }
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
        #endregion[=====IDevice member=====]

        #region IDisposable Members

        void IDisposable.Dispose()
        {
            // Disposes only the underlying CommInstance held by the comm object, and only when
            // Open has created one.
            if (_DeviceCommInstance != null)
                _DeviceCommInstance.CommInstance.Dispose();
        }

        #endregion
    }
}
