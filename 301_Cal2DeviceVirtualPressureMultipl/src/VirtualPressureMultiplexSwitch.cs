/*
 * Stands in for a pressure multiplex switch that has no hardware behind it, so the device
 * framework can treat it like any other configured device. Most queries answer with a fixed value,
 * and every command reports success without doing any work. The settable members (sub-devices,
 * host, device info, sync interval, comm settings and enabled flag) only store what callers
 * assign. Apart from VentWaitSeconds, every member is an explicit interface implementation, so
 * callers must hold the object as one of its interfaces to reach it.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Pressure;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;

#endregion

namespace Cal2.Device.VirtualPressureMultiplexSwitch
{
    [ConfigurableDevice( "1500" )]
    public class VirtualPressureMultiplexSwitch : ISolutionDevice, IPressureMultiplexSwitch, IPressureSwitchOfChannelCount, IPressureSwitchOfSetChannel, IPressureSwitchOfMainCircuit
    {
        /// <summary>
        /// Holds the device name until a caller replaces the whole object through the DeviceInfo
        /// setter.
        /// </summary>
        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase( "VirtualPressureMultiplexSwitch" );

        private List<ISolutionDevice> _ISubDevices;
        private ISolutionDevice _HostDevice;
        /// <summary>
        /// Handlers are added and removed here, but nothing in this class raises the event.
        /// </summary>
        private DeviceDataReceivedHandler _OnInstrumentComm;
        private int _SyncReceiveInterval;
        private CommSettings _CommSettings;
        private bool _Enabled;
        /// <summary>
        /// Readonly, and nothing in this class adds to it, so SupportCommModes reports an empty set
        /// of modes, in line with DefaultCommMode being NA.
        /// </summary>
        private readonly ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>();


        #region Implementation of ISolutionDevice

        string ISolutionDevice.DeviceID
        {
            get { return "VirtualPressureMultiplexSwitch"; }
        }

        List<ISolutionDevice> ISolutionDevice.ISubDevices
        {
            get { return _ISubDevices; }
            set { _ISubDevices = value; }
        }

        ISolutionDevice ISolutionDevice.HostDevice
        {
            get { return _HostDevice; }
            set { _HostDevice = value; }
        }

        /// <summary>
        /// Together with Online returning true, this makes the device count as present and
        /// connected without any probe.
        /// </summary>
        bool ISolutionDevice.IsExist()
        {
            return true;
        }

        DeviceInfoBase ISolutionDevice.DeviceInfo
        {
            get { return _DeviceInfo; }
            set { _DeviceInfo = value; }
        }

        bool ISolutionDevice.HasError
        {
            get { return false; }
        }

        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            // A new collection is built on every read, so changes a caller makes to a returned
            // collection do not persist.
            get { return new DeviceErrorMessageCollection( 1 ); }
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

        bool ISolutionDevice.InitializeDevice( DeviceInitializationArgument argument )
        {
            return true;
        }

        bool ISolutionDevice.LockKeyboard( bool isLock )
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

        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add { _OnInstrumentComm += value; }
            remove { _OnInstrumentComm -= value; }
        }

        /// <summary>
        /// Stored only; no code in this class reads it for timing.
        /// </summary>
        int ISolutionDevice.SyncReceiveInterval
        {
            get { return _SyncReceiveInterval; }
            set { _SyncReceiveInterval = value; }
        }

        void ISolutionDevice.StartPostbackData() { }

        void ISolutionDevice.StopDataRecieve() { }


        /// <summary>
        /// Reports true, marking this device as virtual to code that checks the flag.
        /// </summary>
        bool ISolutionDevice.IsVirtualed
        {
            get { return true; }
        }

        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.NA; }
        }

        void ISolutionDevice.InitializeCommunication( CommunicationConfiguration config )
        {
        }

        bool ISolutionDevice.IsMeetTestRequirements( DeviceInitializationArgument args )
        {
            return true;
        }

        /// <summary>
        /// Only IPressureMultiplexSwitch matches. Every other type returns false.
        /// </summary>
        bool ISolutionDevice.AsOneTypeOf( Type type )
        {
            if ( type == typeof (IPressureMultiplexSwitch) )
                return true;
            return false;
        }

        /// <summary>
        /// Returns false for every device ID, so this switch never acts as host for another device.
        /// </summary>
        bool ISolutionDevice.AsDeviceHost( string deviceID )
        {
            return false;
        }

        #endregion

        #region Implementation of IDevice


        int IDevice.DeviceAddress
        {
            // Fixed value; SetDeviceAddress ignores its argument, which matches
            // SupportDeviceAddress returning false.
            get { return 0xFF; }
        }

        bool IDevice.SupportDeviceAddress
        {
            get { return false; }
        }

        void IDevice.SetDeviceAddress( int deviceAddress ) { }

        bool IDevice.SupportConfigUsbLocation
        {
            get { return false; }
        }

        BaseDevice IDevice.DeviceCommInstance
        {
            // Builds a new instance on every read from whatever CommSettings holds at that moment,
            // which is null until a caller assigns it.
            get { return new ConSTBaseDevice( ( (IDevice) this ).CommSettings ); }
        }

        CommSettings IDevice.CommSettings
        {
            get { return _CommSettings; }
            set { _CommSettings = value; }
        }

        bool IDevice.Online
        {
            get { return true; }
        }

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

        /// <summary>
        /// Public rather than explicit, so it can be read on the class type itself; the value is
        /// fixed at 3.
        /// </summary>
        public int VentWaitSeconds
        {
            get => 3;
        }

        void IDevice.RegisterAsyncReceivedHandler() { }

        void IDevice.UnRegisiterAsyncReceivedHandler() { }

        #endregion

        #region Implementation of IPressureSwitchOfChannelCount

        int IPressureSwitchOfChannelCount.ChannelCount
        {
            // Reports six channels regardless of any configuration, and IsAutoGetChannelCount is
            // false.
            get { return 6; }
        }

        #endregion

        #region Implementation of IPressureSwitchOfSetChannel

        /// <summary>
        /// Accepts any channel and board, with no range check, and reports success without changing
        /// any state.
        /// </summary>
        bool IPressureSwitchOfSetChannel.SetChannel( int channel, int board )
        {
            return true;
        }

        #endregion

        #region Implementation of IPressureSwitchOfChannelCount

        bool IPressureSwitchOfChannelCount.IsAutoGetChannelCount
        {
            get { return false; }
        }

        List<DataAcquisitionChannelInfo> IPressureSwitchOfChannelCount.Channels
        {
            // Returns null rather than a list, so callers that read Channels must handle null.
            get { return null; }
        }

        #endregion

        #region Implementation of IPressureSwitchOfMainCircuit

        /// <summary>
        /// The main circuit calls keep no state, so nothing can later report whether the circuit
        /// was last connected or disconnected.
        /// </summary>
        bool IPressureSwitchOfMainCircuit.DisconnectedMainCircuit()
        {
            return true;
        }

        bool IPressureSwitchOfMainCircuit.ConnectedMainCircuit()
        {
            return true;
        }

        /// <summary>
        /// Any channel number is accepted and reported as connected.
        /// </summary>
        bool IPressureSwitchOfMainCircuit.ConnectedMainCircuit( int channel )
        {
            return true;
        }

        #endregion


        #region Implementation of System.IDisposable

        /// <summary>
        /// Has nothing to release, since Open and Close do no work and no connection is ever
        /// opened.
        /// </summary>
        void IDisposable.Dispose()
        {
        }

        #endregion
    }
}
