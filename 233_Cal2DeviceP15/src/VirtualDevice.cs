/*
 * Implements a virtual meter and source that answers every multimeter, solution-device,
 * multi-source and device call from memory, without opening any communication channel. Most
 * setters and commands report success and leave state unchanged, and queries return fixed values,
 * null or empty results. The only state that changes is the present measuring gear, which
 * InitializeDevice switches from voltage auto-range to pulse auto-range, plus the host,
 * sub-device, device-info, comm-settings and interval values that callers assign and read back.
 * IsVirtualed reports true, so callers can tell this device from a physical one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;

namespace Cal2.Device.P15
{
    /// <summary>
    /// The attribute tags the class with the code string "6560". Interface members are implemented
    /// explicitly, so most of them are reachable only through an interface reference.
    /// </summary>
    [ConfigurableDevice("6560")]
    public class VirtualDevice : IMultimeter, ISolutionDevice, IMultiSource
    {
        /// <summary>
        /// The list starts empty and nothing here adds to it. SetSourceType never assigns the
        /// current type, so CurrentSourceType keeps reporting Unknown.
        /// </summary>
        List<SourceType> _SupportSourceTypes = new List<SourceType>();
        SourceType _CurrentSourceType = SourceType.Unknown;

        /// <summary>
        /// Answers true for any type, including types absent from SupportSourceTypes, so a caller's
        /// support check always passes.
        /// </summary>
        bool IMultiSource.IsContainSourceType(SourceType type)
        {
            return true;
        }

        /// <summary>
        /// Reports success without storing the type; it has no effect on CurrentSourceType.
        /// </summary>
        bool IMultiSource.SetSourceType(SourceType type)
        {
            return true;
        }

        bool IMultiSource.SetSourceValue(PhysicalQuantity value)
        {
            return true;
        }

        /// <summary>
        /// Returns null rather than a quantity, so callers reading the source value must handle
        /// null.
        /// </summary>
        PhysicalQuantity IMultiSource.GetSourceValue()
        {
            return null;
        }

        private ISolutionDevice ISolutionDeviceInterface;
        List<SourceType> IMultiSource.SupportSourceTypes
        {
            get { return _SupportSourceTypes; }
        }

        SourceType IMultiSource.CurrentSourceType
        {
            get { return _CurrentSourceType; }
        }

        /// <summary>
        /// Never assigned in this class, so SupportMeasureingGearList returns null.
        /// </summary>
        List<MeasuringGearBase> _SupportMeasureingGearList;
        /// <summary>
        /// Voltage auto-range holds until InitializeDevice replaces it with pulse auto-range.
        /// </summary>
        MeasuringGearBase _PresentMeasuringGear = VoltageMeasuringGear.AutoRange;
        List<MeasuringGearBase> IMultimeter.SupportMeasureingGearList
        {
            get { return _SupportMeasureingGearList; }
        }

        MeasuringGearBase IMultimeter.PresentMeasuringGear
        {
            get { return _PresentMeasuringGear; }
        }

        /// <summary>
        /// Returns PhysicalQuantity.Empty rather than null, so callers get an object that carries
        /// no reading.
        /// </summary>
        PhysicalQuantity IMultimeter.GetMeasurementValue()
        {
            return PhysicalQuantity.Empty;
        }

        /// <summary>
        /// Both overloads accept any gear and report success without storing it, so
        /// PresentMeasuringGear does not follow them.
        /// </summary>
        public bool SetMeasureGear(MeasuringGearBase gear)
        {
            return true;
        }

        public bool SetMeasureGear(MeasuringGearBase gear, RTDWireType wire)
        {
            return true;
        }

        /// <summary>
        /// Returns null, so a caller reading switch state must handle the missing value.
        /// </summary>
        SwitchValue IMultimeter.GetSwitchValue()
        {
            return null;
        }

        bool IMultimeter.ClearSwitchStatus()
        {
            return true;
        }

        /// <summary>
        /// A fixed identifier returned on every call, whatever configuration has been applied.
        /// </summary>
        string ISolutionDevice.DeviceID
        {
            get { return "Virtual Decice"; }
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
            return true;
        }

        /// <summary>
        /// Created once per instance; the setter replaces it, and the getter then returns the
        /// assigned object.
        /// </summary>
        DeviceInfoBase _DeviceInfo = new DeviceInfoBase("Agilent3458A");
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
        /// Builds a new collection on every read, so additions made to one result are lost on the
        /// next read. HasError reports false in any case.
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
        /// The only command here that changes state: it switches the present gear to pulse
        /// auto-range whatever the argument holds.
        /// </summary>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            _PresentMeasuringGear = PluseMeasuringGear.AutoRange;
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
        /// Subscribers are stored through the explicit add and remove accessors, but nothing in
        /// this class invokes the delegate, so handlers never receive data.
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

        Thread SyncDataUploadThread;
        /// <summary>
        /// Defaults to 300 and round-trips through the property. StartPostbackData and
        /// StopDataRecieve are empty, so no method here reads the value.
        /// </summary>
        int _SyncReceiveInterval = 300;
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
            get { return true; }
        }

        /// <summary>
        /// Each instance owns its own collection of two modes; serial port is also the default
        /// mode.
        /// </summary>
        ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode> { CommunicationMode.SerialPort, CommunicationMode.Network };
        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.SerialPort; }
        }

        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {

        }

        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        /// <summary>
        /// Claims to match any requested type, while AsDeviceHost refuses every device ID, so this
        /// device never acts as a host.
        /// </summary>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            return true;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }

        /// <summary>
        /// Fixed at 255. SupportDeviceAddress is false and SetDeviceAddress ignores its argument,
        /// so the address cannot change.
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
            get { return null; }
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

        /// <summary>
        /// Online and Enabled always read true; the Enabled setter discards the assigned value.
        /// </summary>
        bool IDevice.Online
        {
            get { return true; }
        }

        bool IDevice.Enabled
        {
            get
            {
                return true;
            }
            set { }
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

        /// <summary>
        /// Neither async flag is ever set in this class, so both properties read false.
        /// </summary>
        bool _IsASyncReceived;
        bool IDevice.IsASyncReceived
        {
            get
            {
                return _IsASyncReceived;
            }
        }

        bool _IsHandlingAsyncMessage;
        bool IDevice.IsHandlingAsyncMessage
        {
            get
            {
                return _IsHandlingAsyncMessage;
            }
        }

        public bool SupportStandbyFunction
        {
            get { return false; }
        }

        void IDevice.RegisterAsyncReceivedHandler()
        {

        }
        string MemoryStr = string.Empty;
        private void CommInstance_DataReceived()
        {

        }

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {

        }

        void IDisposable.Dispose()
        {

        }

        /// <summary>
        /// Accepts any source and frequency pair and reports success without storing either value.
        /// </summary>
        public bool SetSourceValue(PhysicalQuantity source, PhysicalQuantity frequency)
        {
            return true;
        }

        /// <summary>
        /// Each call returns a new empty list, so callers can iterate it without a null check.
        /// </summary>
        public List<PhysicalQuantity> GetSourceValues()
        {
            return new List<PhysicalQuantity>();
        }

        public List<MultimeterPort> GetMultimeterPorts()
        {
            return new List<MultimeterPort>();
        }

        /// <summary>
        /// Reports success without any other effect, whatever SupportStandbyFunction says.
        /// </summary>
        public bool Standby()
        {
            return true;
        }
    }
}
