/*
 * Adapts a 16-channel pressure scanner, reached through a PSI9116Device over a serial port or a
 * network socket, to the application's device, scanner and calibration interfaces.
 * InitializeCommunication (or a direct CommSettings assignment) has to come first, because Open
 * builds a new PSI9116Device from those settings, and the members that use that instance expect
 * Open to have run. Query and calibration calls share one lock, so only one request reaches the
 * device at a time. Readings, valve states, ranges and coefficients are converted between the
 * communication library's types and the application's types. Zero, full-span and multi-point
 * calibration can optionally be persisted, and slope and offset can also be computed locally by a
 * least-squares fit.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Threading;
using Cal2.Device.Base;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Pressure;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Cal2.MetrologyBase;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Communications;
using System.Collections.ObjectModel;
using Selbera.Comm.Devices.PSIScanner;
using CalCoefficient = Selbera.Comm.Devices.ScannerLibraries.CalCoefficient;

namespace Cal2.Device.PSIScanner
{
    public class PSI9116 : ISolutionDevice, IPressureScanner,IMeasuringCapability,IPressureScannerCalibration
    {
        /// <summary>
        /// Stays null until Open runs, and each Open replaces it with a new instance; Online is the
        /// only member here that checks it for null.
        /// </summary>
        private PSI9116Device _DeviceCommInstance = null;
        /// <summary>
        /// The field initializer is overwritten in the constructor by the stored configuration, and
        /// InitializeCommunication may replace it again.
        /// </summary>
        private SerialPortConfig _SerialPortConfig = new SerialPortConfig();
        /// <summary>
        /// Holds this object as ISolutionDevice so that explicitly implemented members, such as
        /// CommSettings, can be set from inside the class.
        /// </summary>
        private ISolutionDevice ISolutionDeviceInterface;
        /// <summary>
        /// Taken by every device query and calibration call below, so that requests and their
        /// responses on the shared connection don't interleave.
        /// </summary>
        private object _lock = new object();
        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("PSI9116");

        public PSI9116()
        {
            ISolutionDeviceInterface = this;
            // Loads the serial parameters stored under this device's key. InitializeCommunication
            // later uses them when its configuration supplies only a port name.
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("PSI9116");
        }

        #region IDevice Members

        int IDevice.DeviceAddress
        {
            get { return 0; }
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
            get { return _DeviceCommInstance; }
        }

        private CommSettings _CommSettings;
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
            // Reports false both before the first Open and after the connection drops.
            get { return _DeviceCommInstance != null && _DeviceCommInstance.Connected; }
        }

        bool IDevice.Enabled
        {
            get
            {
                // Forwards to the communication instance, so it needs Open to have created one
                // first.
                return _DeviceCommInstance.Enabled;
            }
            set
            {
                _DeviceCommInstance.Enabled = value;
            }
        }

        /// <summary>
        /// Throws MissingCommSettingException outside the try block, so a missing configuration
        /// reaches the caller, while any failure after that is logged and reported as false.
        /// </summary>
        bool IDevice.Open()
        {
            if (((IDevice)this).CommSettings == null)
            {
                throw new Exceptions.MissingCommSettingException("please set communication parameter before connecting");
            }
            try
            {
                // A connected earlier instance is closed before it is replaced, which frees its
                // port or socket for the new one. An instance that is not connected is replaced
                // without being closed.
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
                    _DeviceCommInstance.Close();
                _DeviceCommInstance = new PSI9116Device(((IDevice)this).CommSettings);
                // These retry and idle-timeout values are set on each new instance before it
                // opens, so every reconnect starts with the same policy.
                _DeviceCommInstance.RetryCount  = 2;
                _DeviceCommInstance.Policy.ReceiveIdleTimeOut  = 100;
                return _DeviceCommInstance.Open();
            }
            catch (Exception e)
            {

                Cal2Logger.Instance.Exception(e);
                return false;
            }
        }

        void IDevice.OnBeforeClose()
        {
           
        }
        void IDevice.Close()
        {
            _DeviceCommInstance.Close();
        }

        private bool _IsASyncReceived;
        bool IDevice.IsASyncReceived
        {
            get { return _IsASyncReceived; }
        }

        private bool _IsHandlingAsyncMessage;
        bool IDevice.IsHandlingAsyncMessage
        {
            get { return _IsHandlingAsyncMessage; }
        }

        /// <summary>
        /// Only raises the flag that IsASyncReceived reports and attaches no handler.
        /// UnRegisiterAsyncReceivedHandler does not clear it.
        /// </summary>
        void IDevice.RegisterAsyncReceivedHandler()
        {
            _IsASyncReceived = true;
        }

        void CommInstance_DataReceived()
        {
        }

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {

        }
        #endregion

        #region IDisposable Members

        void IDisposable.Dispose()
        {
            // Disposes the underlying channel only when Open has created an instance. If the
            // object was never opened, Dispose does nothing.
            _DeviceCommInstance?.CommInstance.Dispose();
        }

        #endregion

        #region IMeasuringCapability Members
        Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            get { return typeof(IPressureScanner); }
        }
        #endregion

        #region ISolutionDevice Members

        string ISolutionDevice.DeviceID
        {
            get { return "PSI9116"; }
        }

        private List<ISolutionDevice> _ISubDevices;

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
                return _HostDevice;
            }
            set
            {
                _HostDevice = value;
            }
        }

        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                // Asks the device itself whether it is present, so it needs an opened instance.
                return _DeviceCommInstance.IsExist();
            }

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
        /// Always false, and ErrorMsgList below returns a new collection on each read, so this
        /// adapter keeps no error state.
        /// </summary>
        bool ISolutionDevice.HasError { get { return false; } }

        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get
            {
                return new DeviceErrorMessageCollection(1);
            }
        }

        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                // Uses the serial number read from the scanner as the device code.
                return _DeviceCommInstance.GetSN();
            }
        }

        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                return "PSI 9116";
            }
        }

        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                // An unsuccessful response or an empty result both give string.Empty, so callers
                // never receive null.
                var response = _DeviceCommInstance.GetVersion();
                if (response.IsCorrect && !string.IsNullOrEmpty(response.Result))
                {
                    return response.Result;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Initialization, keyboard locking, LostTrouble and Reset all report success without
        /// contacting the scanner.
        /// </summary>
        bool ISolutionDevice.InitializeDevice(Cal2.Device.Base.DeviceInitializationArgument argument)
        {
            return true;
        }

        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            lock (_lock)
            {
                return true;
            }
        }

        bool ISolutionDevice.LostTrouble()
        {
            return true;
        }

        bool ISolutionDevice.Reset()
        {
            lock (_lock)
            {
                return true;
            }
        }

        private DeviceDataReceivedHandler _OnInstrumentComm;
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

        private int _SyncReceiveInterval = 300;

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

        private Thread SyncDataUploadThread;

        void ISolutionDevice.StopDataRecieve()
        {
        }

        bool ISolutionDevice.IsVirtualed
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Lists the two modes that InitializeCommunication can turn into settings; DefaultCommMode
        /// picks the serial one.
        /// </summary>
        private ObservableCollection<Cal2.Device.Communications.CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>()
        {
            CommunicationMode.SerialPort,
            CommunicationMode.Network
        };

        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }

        Cal2.Device.Communications.CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get
            {
                return CommunicationMode.SerialPort;
            }
        }

        /// <summary>
        /// Builds the CommSettings that Open will use. Any mode other than SerialPort or Network
        /// leaves the current settings unchanged.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                if (config.SerialPortConfig != null)
                {
                    // A supplied serial configuration replaces the stored one and stays in the
                    // field, so later calls that omit it reuse these values.
                    _SerialPortConfig = config.SerialPortConfig;
                }
                ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(
                     config.SerialPort,
                     _SerialPortConfig.Baudrate,
                  _SerialPortConfig.DataBits,
                  _SerialPortConfig.StopBits,
                  _SerialPortConfig.Parity);
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                // The address and port arrive as strings, and IPAddress.Parse and int.Parse throw
                // FormatException on malformed text.
                ISolutionDeviceInterface.CommSettings = new SocketCommSettings(IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true,2500);
            }
        }

        bool ISolutionDevice.IsMeetTestRequirements(Device.Base.DeviceInitializationArgument args)
        {
            return true;
        }

        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            // Only the pressure scanner interface is claimed, and it matches
            // DisplayRangeInfoInterface.
            if (type == typeof(IPressureScanner)) return true;
            else return false;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }

        #endregion

        #region IPressureScanner Members

        bool IPressureScanner.HasSolenoidValve
        {
            get { return true; }
        }

        int IPressureScanner.GetChannelCount()
        {
            // The channel count is fixed and is not read from the device.
            return 16;
        }

        bool IPressureScanner.SetPressureUnit(Unit unit)
        {
            // Accepts any unit and reports success without sending anything to the scanner.
            return true;
        }

        /// <summary>
        /// Requests all listed channels in a single exchange and converts each library reading to a
        /// live-data entry. If the request fails or returns no channels, the result is an empty
        /// list rather than null.
        /// </summary>
        List<PressureScannerLiveData> IPressureScanner.GetPressure(List<int> channelNumbers)
        {
            lock (_lock)
            {
                List<PressureScannerLiveData> scannerData = new List<PressureScannerLiveData>();
                var response = _DeviceCommInstance.GetAllChannelPressure(channelNumbers);
                if (response.IsCorrect && response.Result.Count > 0)
                {
                    scannerData = response.Result.Select(c => new PressureScannerLiveData(c.ChannelNumber, c.ChannelPressure.ToACal())).ToList();
                }
                return scannerData;
            }
        }

        bool IPressureScanner.SetCalibrationValveState(PressureScannerCalibrationValveState state)
        {
            lock (_lock)
            {
                // Starts at Close, so any requested state other than Open, including None, is sent
                // to the device as Close.
                CalValveState stateForSelbera = CalValveState.Close;
                if (state == PressureScannerCalibrationValveState.Closed)
                {
                    stateForSelbera = CalValveState.Close;
                }else if (state == PressureScannerCalibrationValveState.Open)
                {
                    stateForSelbera = CalValveState.Open;
                }
                return _DeviceCommInstance.SetCalValveState(stateForSelbera).IsCorrect;
            }
        }

        /// <summary>
        /// Returns None when the request fails or when the device reports a state other than Close
        /// or Open.
        /// </summary>
        PressureScannerCalibrationValveState IPressureScanner.GetCalibrationValveState()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.GetCalValveState();
                if (response.IsCorrect)
                {
                    if (response.Result == CalValveState.Close)
                    {
                        return PressureScannerCalibrationValveState.Closed;
                    }
                    else if (response.Result == CalValveState.Open)
                    {
                        return PressureScannerCalibrationValveState.Open;
                    }
                }
                return PressureScannerCalibrationValveState.None;
            }
        }

        /// <summary>
        /// Returns PressureRange.Empty when the request fails or the device reports an empty range.
        /// </summary>
        PressureRange IPressureScanner.GetPushValvePressureRange()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.GetPushCalValvePressureRange();
                if (response.IsCorrect && !response.Result.IsEmpty())
                {
                    return response.Result.ToACal();
                }
                return PressureRange.Empty;
            }
        }

        List<PressureRange> IPressureScanner.GetPressureRange()
        {
            lock (_lock)
            {
                // Always returns an empty list; the device is not queried for ranges.
                return new List<PressureRange>();
            }

        }

        PressureSensorType IPressureScanner.GetPressureType()
        {
            lock (_lock)
            {
                return PressureSensorType.Unknow;
            }
        }

        #endregion

        #region IPressureScannerCalibration Members

        bool IPressureScannerCalibration.IsSupportZeroCal
        {
            get { return true; }
        }
        bool IPressureScannerCalibration.IsSupportFullSpanCal
        {
            get { return true; }
        }
        bool IPressureScannerCalibration.IsSupportMultiPointCal
        {
            get { return true; }
        }
        bool IPressureScannerCalibration.IsSupportWirteCalCoefficient
        {
            get { return true; }
        }
        bool IPressureScannerCalibration.RequiresExplicitSave
        {
            get { return true; }
        }
        /// <summary>
        /// Applies the zero reference pressure, converted to the library's type, to the listed
        /// channels. When persistence is requested, the result is the save's result. A failed
        /// calibration returns false without saving.
        /// </summary>
        bool IPressureScannerCalibration.ZeroCal(List<int> channelNumber, Pressure pressure, bool isWriteToNoVolatileMemory)
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.ZeroCal(channelNumber, pressure.ToSelbera());
                if (response.IsCorrect)
                {
                    if (isWriteToNoVolatileMemory)
                    {
                        var writeResponse = _DeviceCommInstance.SaveZeroCalDataToPersistentStorage();
                        return writeResponse.IsCorrect;
                    }
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Works like ZeroCal, but it applies the full-span reference and persists through the
        /// full-span save command.
        /// </summary>
        bool IPressureScannerCalibration.FullSpanCal(List<int> channelNumber, Pressure pressure, bool isWriteToNoVolatileMemory)
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.FullSpanCal(channelNumber, pressure.ToSelbera());
                if (response.IsCorrect)
                {
                    if (isWriteToNoVolatileMemory)
                    {
                        var writeResponse = _DeviceCommInstance.SaveFullSpanCalDataToPersistentStorage();
                        return writeResponse.IsCorrect;
                    }
                    return true;
                }
                return false;
            }

        }
        /// <summary>
        /// Opens the multi-point sequence on the device for the given channels and point count.
        /// ExecuteMultiPointCal then supplies the points, and SaveMultiPointCal or
        /// CancelMultiPointCal closes the sequence.
        /// </summary>
        bool IPressureScannerCalibration.StartMultiPointCal(List<int> channelNumber, int pointCount)
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.StartMultiPointCal(channelNumber, pointCount);
                return response.IsCorrect;
            }
        }
        bool IPressureScannerCalibration.ExecuteMultiPointCal(int pointIndex, Pressure pressure)
        {
            lock (_lock)
            {
                // Sends the reference pressure for one point index in the sequence that
                // StartMultiPointCal opened.
                var response = _DeviceCommInstance.ExecutePointCal(pointIndex, pressure.ToSelbera());
                return response.IsCorrect;
            }
        }
        /// <summary>
        /// After the device accepts the multi-point data, persistence writes the zero data first
        /// and the full-span data second. Both writes must succeed, and a failed zero write returns
        /// false without attempting the full-span write.
        /// </summary>
        bool IPressureScannerCalibration.SaveMultiPointCal(bool isWriteToNoVolatileMemory)
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.SaveMultiPointCal();
                if (response.IsCorrect)
                {
                    if (isWriteToNoVolatileMemory)
                    {
                        response = _DeviceCommInstance.SaveZeroCalDataToPersistentStorage();
                        if (response.IsCorrect)
                        {
                            response = _DeviceCommInstance.SaveFullSpanCalDataToPersistentStorage();
                            return response.IsCorrect;
                        }
                    }
                    else
                    {
                        return true;
                    }

                }
                return false;
            }
        }
        bool IPressureScannerCalibration.CancelMultiPointCal()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.CancelMultiPointCal();
                return response.IsCorrect;
            }
        }
        /// <summary>
        /// Copies channel number, slope and offset into the library's coefficient type and writes
        /// them for that one channel.
        /// </summary>
        bool IPressureScannerCalibration.SaveCalCoefficient(PressureScannerChannelAdjustmentCoefficients channelAdjustmentCoefficients)
        {
            lock (_lock)
            {
                CalCoefficient tmpCoefficient = new CalCoefficient()
                {
                    ChannelNumber = channelAdjustmentCoefficients.ChannelNumber,
                    Slope = channelAdjustmentCoefficients.Slope,
                    Offset = channelAdjustmentCoefficients.Offset
                };
                var response = _DeviceCommInstance.SetChannelCalCoefficient(tmpCoefficient);
                return response.IsCorrect;
            }
        }
        /// <summary>
        /// Returns null, not an empty object, when the device does not answer correctly.
        /// </summary>
        PressureScannerChannelAdjustmentCoefficients IPressureScannerCalibration.GetCalCoefficient(int channelNumber)
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.GetChannelCalCoefficient(channelNumber);
                if (response.IsCorrect)
                {
                    return new PressureScannerChannelAdjustmentCoefficients()
                    {
                        ChannelNumber = response.Result.ChannelNumber,
                        Slope = response.Result.Slope,
                        Offset = response.Result.Offset
                    };
                }
                return null;
            }
        }

        /// <summary>
        /// Inverts Display = Original * Slope - Offset. For example, slope 2, offset 1 and display
        /// 9 give (9 + 1) / 2 = 5. Because double.Epsilon is the smallest positive double, only a
        /// slope of zero or a subnormal slope produces NaN.
        /// </summary>
        double IPressureScannerCalibration.GetChannelOriginalValue(double slope, double offset, double displayValue)
        {
            lock (_lock)
            {
                // 1. 防止除以 0 (极差情况)
                if (Math.Abs(slope) < double.Epsilon)
                {
                    return double.NaN;
                }

                // 2. 根据公式：Display = Original * Slope - Offset
                // 推导出：Original = (Display + Offset) / Slope
                return (displayValue + offset) / slope;
            }
        }

        /// <summary>
        /// Fits StandardValue against SampleValue with ordinary least squares and makes no device
        /// call. It returns null for null data, for fewer than two points, or when every sample is
        /// the same. The offset is negated so that the result fits the Display = Original * Slope -
        /// Offset form that GetChannelOriginalValue inverts.
        /// </summary>
        PressureScannerChannelAdjustmentCoefficients IPressureScannerCalibration.CalculateCalCoefficient(PressureScannerChannelAdjustmentData calData)
        {
            var points = calData?.AdjustmentPoints;
            if (points == null || points.Count < 2) return null;

            int n = points.Count;

            // 1. 计算 X 和 Y 的平均值
            double sumSample = 0;
            double sumStandard = 0;
            foreach (var pt in points)
            {
                sumSample += pt.SampleValue;
                sumStandard += pt.StandardValue;
            }

            // For example, the points (sample 1, standard 3) and (3, 7) give avgX 2 and avgY 5.
            double avgX = sumSample / n;
            double avgY = sumStandard / n;

            // 2. 计算斜率 Slope
            double numerator = 0;   // Σ((xi - avgX) * (yi - avgY))
            double denominator = 0; // Σ((xi - avgX)^2)

            // Continuing the example, the products are (-1)(-2) + (1)(2) = 4 and the squares are 1
            // + 1 = 2, so the slope is 2 and the offset is -(5 - 2*2) = -1. Then 1*2 - (-1) = 3
            // gives back the first standard value.
            foreach (var pt in points)
            {
                double diffX = pt.SampleValue - avgX;
                double diffY = pt.StandardValue - avgY;

                numerator += (diffX * diffY);
                denominator += (diffX * diffX);
            }

            // 防止除以 0 (如果所有 SampleValue 都一样)
            if (Math.Abs(denominator) < 1e-12) return null;

            // 计算得出的最佳 Slope
            double calculatedSlope = numerator / denominator;

            // 3. 计算偏差 Offset
            // 公式: Offset = -(avgY - Slope * avgX)
            double calculatedOffset = -(avgY - (calculatedSlope * avgX));

            // 返回结果 (保留 6 位小数)
            return new PressureScannerChannelAdjustmentCoefficients
            {
                ChannelNumber = calData.ChannelNumber,
                Slope = Math.Round(calculatedSlope, 6),
                Offset = Math.Round(calculatedOffset, 6)
            };
        }

        #endregion
    }
}
