using Cal2.Device.Base;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using Selbera.Comm.Core;

namespace Cal2.Device.T03
{
    public partial class T03Base
    {
        #region ISolutionDevice
        /// <summary>
        /// Stored as given; no copy is made and null is accepted.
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
        /// Check whether design onto software system are exist or not
        /// </summary>
        /// <returns>True: online, False: offline</returns>
        bool ISolutionDevice.IsExist()
        {
            // The comm instance must exist, so this throws rather than returning false before
            // Open.
            lock (_lock)
            {
                return _DeviceCommInstance.IsExist();
            }
        }

        /// <summary>
        /// Device ID(DVE_ID in SystemInitialize.xml) which can find in original Manufacturer solution
        /// <para>If device use shared way to connect PC, the master device will initialize communication,but sub-device need know own DeviceID</para>
        /// <para>such as:For we use master-single to read board data, so Manufacturer Code store in master only</para>
        /// </summary>
        string ISolutionDevice.DeviceID
        {
            get { return CurrentDeviceID; }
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

        /// <summary>
        /// Check whether device has error or not
        /// <para>if error occure, please access ErrorMsgList and then display it to user</para>
        /// </summary>
        bool ISolutionDevice.HasError
        {
            get
            {
                // Always false, and ErrorMsgList always returns a new collection, so device errors
                // are never reported here.
                return false;
            }
        }

        /// <summary>
        /// Error list of device
        /// </summary>
        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get
            {
                return new DeviceErrorMessageCollection(1);
            }
        }

        /// <summary>
        /// Get device manufacturer code
        /// </summary>
        /// <returns></returns>
        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.GetSN();
            }
        }

        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                // A failed reply yields an empty string, not an exception, so callers cannot tell
                // a failed read from a blank type.
                var response = _DeviceCommInstance.GetDevType();
                if (response.IsCorrect)
                {
                    return response.Result;
                }
                return string.Empty;
            }
        }

        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.GetVersion();
                if (response.IsCorrect)
                {
                    return response.Result;
                }
                return string.Empty;
            }
        }

        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            return InitializeDevice(argument);
        }

        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            lock (_lock)
            {
                // Note the mapping: isLock true sends Open and false sends Close.
                var response = _DeviceCommInstance.SetKeyboardState(isLock ? Selbera.Comm.Data.Common.OpenCloseState.Open : Selbera.Comm.Data.Common.OpenCloseState.Close);
                if (response.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Always returns true without talking to the device.
        /// </summary>
        bool ISolutionDevice.LostTrouble()
        {
            return true;
        }

        bool ISolutionDevice.Reset()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.Reset();
                if (response.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        DeviceDataReceivedHandler _OnInstrumentComm;
        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add { _OnInstrumentComm += value; }
            remove { _OnInstrumentComm -= value; }
        }

        /// <summary>
        /// Sync receive poll interval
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
        /// <summary>
        /// Poll interval in milliseconds unit as used by callers; default 300.
        /// </summary>
        int _SyncReceiveInterval = 300;

        System.Threading.Thread SyncDataUploadThread;
        /// <summary>
        /// Only takes the lock; no thread is started, so SyncDataUploadThread stays null.
        /// </summary>
        void ISolutionDevice.StartPostbackData()
        {
            lock (_lock)
            {
            }
        }

        /// <summary>
        /// Stop synchronous data reciving and inform thread to abort work
        /// </summary>
        void ISolutionDevice.StopDataRecieve()
        {
            lock (_lock)
            {
            }
        }
        #endregion ISolutionDevice

        #region New Communication implement
        bool ISolutionDevice.IsVirtualed
        {
            get { return false; }
        }

        /// <summary>
        /// Only USB and Network are offered; InitializeCommunication ignores any other mode and
        /// leaves CommSettings unchanged.
        /// </summary>
        ObservableCollection<Communications.CommunicationMode> _commModes = new ObservableCollection<Communications.CommunicationMode>() { Communications.CommunicationMode.USB, Communications.CommunicationMode.Network };
        ObservableCollection<Communications.CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }

        Cal2.Device.Communications.CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return Communications.CommunicationMode.USB; }
        }

        /// <summary>
        /// Parse failures (bad hex VID or PID, bad IP or port) are logged and swallowed, leaving
        /// the previous CommSettings in place, so Open may then throw MissingCommSettingException.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(Cal2.Device.Communications.CommunicationConfiguration config)
        {
            try
            {
                // Vid and Pid are hexadecimal text, e.g. "0483" becomes 0x0483 = 1155.
                if(config.CommunicationMode == Cal2.Device.Communications.CommunicationMode.USB)
                {
                    ISolutionDeviceInterface.CommSettings = new UsbCommSettings(Convert.ToUInt16(config.Vid, 16), Convert.ToUInt16(config.Pid, 16), config.Location);
                }
                else if (config.CommunicationMode == Cal2.Device.Communications.CommunicationMode.Network)
                {
                    // 2500 and a retry count of 4 are passed straight to the socket settings; the
                    // trailing true is the library's own flag.
                    SocketCommSettings socketSettings = new SocketCommSettings(IPAddress.Parse(config.IPAddress), Int32.Parse(config.Port), true, 2500);
                    socketSettings.MaxConnectRetryCount = 4;
                    ISolutionDeviceInterface.CommSettings = socketSettings;
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        //for base class process it, or usr can overide default process
        //return value: true:test, false:set default empty channel
        bool ISolutionDevice.IsMeetTestRequirements(Cal2.Device.Base.DeviceInitializationArgument args) { return true; }

        //only for unit test
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            // Matches by interface simple name only, so two interfaces with the same name in
            // different namespaces are treated alike.
            if (type == null) return false;
            return this.GetType().GetInterface(type.Name) != null;
        }
        #endregion New Communication implement

        #region AsDeviceHost
        /// <summary>
        /// If device control by other RS232 device, must implement this method,
        /// to sync the deviceState(embedded RS232 Comm), or return false;
        /// </summary>
        /// <param name="deviceID"> resource name</param>
        /// <returns>True:sync ok; Flase:No sync</returns>
        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            // Never acts as host for another device.
            return false;
        }
        #endregion
    }
}
