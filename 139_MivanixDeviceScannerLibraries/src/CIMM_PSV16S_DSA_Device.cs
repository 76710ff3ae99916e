/*
 * Adapts the CIMM_PSV16S_DSA communication driver to the Cal2 device interfaces, so the
 * calibration software can treat a 16-channel pressure scanner as a solution device.
 * InitializeCommunication builds the connection settings, and IDevice.Open needs them. Open then
 * creates the single driver instance that every later device call goes through. Most device calls
 * run under _lock, so readings, range queries and calibration sequences never interleave on that
 * shared instance. Zero and full-span calibration are done on the device; full-span rescales each
 * chosen channel's gain and reports progress through SavingProgressChanged. Coefficient fitting
 * and its inverse are pure arithmetic and touch no hardware.
 */
using Cal2.Device.Base;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Others;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Selbera.Comm.Core;
using Selbera.Comm.Devices.ScannerLibraries;
using Selbera.Domain.Mechanics;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Unit = Cal2.MetrologyBase.Unit;
using Pressure = Cal2.MetrologyBase.Pressure;
using PressureRange = Cal2.MetrologyBase.PressureRange;
using PressureUnit = Selbera.Domain.Mechanics.PressureUnit;

namespace Cal2.Device.ScannerLibraries
{
    public class CIMM_PSV16S_DSA_Device : ISolutionDevice, IPressureScanner, IPressureScannerCalibration, ISavingProgress, IMeasuringCapability
    {
        /// <summary>
        /// Null until IDevice.Open runs; Open replaces it on each call, and almost every member
        /// below dereferences it.
        /// </summary>
        CIMM_PSV16S_DSA _DeviceCommInstance = null;
        ISolutionDevice ISolutionDeviceInterface;
        /// <summary>
        /// The constructor replaces this default with the configuration stored under "PSV16S".
        /// InitializeCommunication can replace it again with a caller-supplied configuration.
        /// </summary>
        SerialPortConfig _SerialPortConfig = new SerialPortConfig();
        /// <summary>
        /// Guards the shared driver instance so that a multi-step exchange, such as the per-channel
        /// gain writes in FullSpanCal, is not interleaved with another call.
        /// </summary>
        object _lock = new object();
        DeviceInfoBase _DeviceInfo = new DeviceInfoBase("PSI9116");
        CommSettings _CommSettings;
        /// <summary>
        /// Becomes true once RegisterAsyncReceivedHandler runs. The shown code reads it only
        /// through IDevice.IsASyncReceived.
        /// </summary>
        bool _IsASyncReceived = false;
        bool _IsHandlingAsyncMessage;

        List<ISolutionDevice> _ISubDevices;
        ISolutionDevice _HostDevice;
        DeviceDataReceivedHandler _OnInstrumentComm;
        Thread SyncDataUploadThread;
        /// <summary>
        /// Default interval that is only exposed through ISolutionDevice.SyncReceiveInterval;
        /// nothing in this class reads it.
        /// </summary>
        int _SyncReceiveInterval = 300;
        /// <summary>
        /// Raised by FullSpanCal as (channels done, channels requested). It starts at (0, n) and
        /// advances only after each successful gain write.
        /// </summary>
        public event Action<int, int> SavingProgressChanged;
        public CIMM_PSV16S_DSA_Device()
        {
            ISolutionDeviceInterface = this;
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("PSV16S");
        }

        int IDevice.DeviceAddress { get { return 0; } }
        bool IDevice.SupportDeviceAddress { get { return false; } }
        void IDevice.SetDeviceAddress(int deviceAddress) { }
        bool IDevice.SupportConfigUsbLocation { get { return false; } }

        Selbera.Comm.Devices.BaseDevice IDevice.DeviceCommInstance { get { return _DeviceCommInstance; } }

        CommSettings IDevice.CommSettings { get { return _CommSettings; } set { _CommSettings = value; } }

        /// <summary>
        /// False before the first Open and whenever the driver reports it has lost its connection.
        /// </summary>
        bool IDevice.Online { get { return _DeviceCommInstance != null && _DeviceCommInstance.Connected; } }

        bool IDevice.Enabled
        {
            get { return _DeviceCommInstance.Enabled; }
            set { _DeviceCommInstance.Enabled = value; }
        }

        /// <summary>
        /// Missing settings throw before the try block, so the caller sees that exception. Failures
        /// while creating or opening the driver are logged and come back as false.
        /// </summary>
        bool IDevice.Open()
        {
            if (((IDevice)this).CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }
            
            try
            {
                // An existing connection is closed first so its port or socket is released before
                // a new driver instance claims the same settings.
                if (_DeviceCommInstance != null &&
                    _DeviceCommInstance.Connected)
                    _DeviceCommInstance.Close();
                _DeviceCommInstance = new CIMM_PSV16S_DSA(((IDevice)this).CommSettings);
                // Retry count and idle timeout are fixed here for every connection and are not
                // read from CommSettings.
                _DeviceCommInstance.RetryCount = 2;
                _DeviceCommInstance.Policy.ReceiveIdleTimeOut = 100;
                return _DeviceCommInstance.Open();
            }
            catch (Exception exc)
            {
                Cal2Logger.Instance.Exception(exc);
                return false;
            }
        }

        void IDevice.OnBeforeClose()
        {
        }

        /// <summary>
        /// The second output is switched off before closing, matching the finally block in
        /// FullSpanCal, so the device is not left with that output active.
        /// </summary>
        void IDevice.Close()
        {
            if (_DeviceCommInstance != null)
            {
                _DeviceCommInstance.SetSecondOutStatus(false);
                _DeviceCommInstance.Close();
            }
        }

        bool IDevice.IsASyncReceived { get { return _IsASyncReceived; } }

        bool IDevice.IsHandlingAsyncMessage { get { return _IsHandlingAsyncMessage; } }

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

        /// <summary>
        /// Disposes only the driver's underlying communication object. It does not go through
        /// Close, so the second output is not reset here.
        /// </summary>
        void IDisposable.Dispose()
        {
            _DeviceCommInstance?.CommInstance.Dispose();
        }

        Type IMeasuringCapability.DisplayRangeInfoInterface { get { return typeof(Cal2.Device.Interfaces.Pressure.IPressureScanner); } }

        string ISolutionDevice.DeviceID { get { return "PSV16S"; } }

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

        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.IsExist();
            }
        }

        DeviceInfoBase ISolutionDevice.DeviceInfo { get { return _DeviceInfo; } set { _DeviceInfo = value; } }

        bool ISolutionDevice.HasError { get { return false; } }

        /// <summary>
        /// A new, empty collection on every read; errors are never accumulated, which matches
        /// HasError always being false.
        /// </summary>
        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList { get { return new DeviceErrorMessageCollection(1); } }

        /// <summary>
        /// The serial number read from the device serves as the device code.
        /// </summary>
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
                return "DSA 3721";
            }
        }

        /// <summary>
        /// Falls back to an empty string when the device rejects the request or returns no text, so
        /// callers never get null from here.
        /// </summary>
        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.GetVersion();
                if (response.IsCorrect && !string.IsNullOrEmpty(response.Result))
                {
                    return response.Result;
                }
                return string.Empty;
            }
        }

        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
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

        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add { _OnInstrumentComm += value; }
            remove { _OnInstrumentComm -= value; }
        }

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

        bool ISolutionDevice.IsVirtualed { get { return false; } }

        ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>() { CommunicationMode.SerialPort, CommunicationMode.Network };
        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes { get { return _commModes; } }

        CommunicationMode ISolutionDevice.DefaultCommMode { get { return CommunicationMode.SerialPort; } }

        /// <summary>
        /// Serial mode prefers a SerialPortConfig passed in the configuration and otherwise keeps
        /// the one loaded in the constructor. Only the port name comes from config. Network mode
        /// uses int.Parse and IPAddress.Parse, so a malformed address or port throws here rather
        /// than at Open. Any other mode leaves CommSettings unchanged.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                if (config.SerialPortConfig != null)
                {
                    _SerialPortConfig = config.SerialPortConfig;
                }
                ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort, _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity);
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                ISolutionDeviceInterface.CommSettings = new SocketCommSettings(System.Net.IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 2500);
            }
        }

        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        /// <summary>
        /// Only IPressureScanner is claimed, even though the class also implements the calibration
        /// and progress interfaces.
        /// </summary>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            if (type == typeof(IPressureScanner)) return true;
            return false;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }

    

        #region T50BASE.Calibrator.Instrument.Interfaces.Pressure.IPressureScanner
        bool IPressureScanner.HasSolenoidValve { get { return false; } }//默认无电磁阀

        /// <summary>
        /// Fixed at 16, which is also the upper bound FullSpanCal enforces on channel numbers.
        /// </summary>
        int IPressureScanner.GetChannelCount()
        {
            return 16;

        }

        bool IPressureScanner.SetPressureUnit(Unit unit)
        {
            return true;
        }

        /// <summary>
        /// Reads every channel in one request and ignores channelNumbers. Results are numbered 1,
        /// 2, 3… in the order the driver returns them, not by each item's own ChannelNumber. A null
        /// or empty response yields an empty list.
        /// </summary>
        List<PressureScannerLiveData> IPressureScanner.GetPressure(List<int> channelNumbers)
        {
            lock (_lock)
            {
                var result = new List<PressureScannerLiveData>();
                var response = _DeviceCommInstance.GetAllChannelPressure();
                if (response != null && response.Count > 0)
                {
                    int index = 1;
                    foreach (ChannelData<string> channelValue in response)
                    {
                        result.Add(new PressureScannerLiveData(index, channelValue.ChannelPressure.ToACal()));
                        index++;
                    }
                }
                return result;
            }
        }

        bool IPressureScanner.SetCalibrationValveState(PressureScannerCalibrationValveState state)
        {
            lock (_lock)
            {

                return true;
            }
        }

        PressureScannerCalibrationValveState IPressureScanner.GetCalibrationValveState()
        {
            lock (_lock)
            {
                return default(PressureScannerCalibrationValveState);
            }
        }

        /// <summary>
        /// PressureRange.Empty is returned both when the device rejects the request and when it
        /// reports an empty range, so callers cannot tell these apart.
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

        /// <summary>
        /// Empty ranges from the device are dropped, then duplicates are removed using
        /// PressureRange's own equality. When all channels share one range, the list therefore
        /// shrinks to one entry.
        /// </summary>
        List<PressureRange> IPressureScanner.GetPressureRange()
        {
            lock (_lock)
            {
                var result = new List<PressureRange>();
                var response = _DeviceCommInstance.GetPressureRange();
                if (response.IsCorrect && response.Result != null)
                {
                    foreach (var item in response.Result)
                    {
                        if (!item.IsEmpty()) result.Add(item.ToACal());
                    }
                }

                if (result.Count > 0)
                {
                    result = result.Distinct().ToList();
                }

                return result;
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

        #region T50BASE.Calibrator.Instrument.Interfaces.IPressureScannerCalibration
        /// <summary>
        /// Only zero and full-span calibration are supported; the multi-point and coefficient-write
        /// members below return false or null to match these flags.
        /// </summary>
        bool IPressureScannerCalibration.IsSupportZeroCal { get { return true; } }

        bool IPressureScannerCalibration.IsSupportFullSpanCal { get { return true; } }

        bool IPressureScannerCalibration.IsSupportMultiPointCal { get { return false; } }

        bool IPressureScannerCalibration.IsSupportWirteCalCoefficient { get { return false; } }

        bool IPressureScannerCalibration.RequiresExplicitSave { get { return false; } }

        /// <summary>
        /// The channel list goes to the device unchecked, unlike FullSpanCal. When persistence is
        /// requested, the result reflects the save, so a good zero followed by a failed save
        /// returns false.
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
                        var saveResponse = _DeviceCommInstance.SaveDataToPersistentStorage();
                        return saveResponse.IsCorrect;
                    }
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Example: channels [3, 1, 3] become [1, 3]. An empty list, a null list, or any channel
        /// outside 1..16 rejects the whole call before anything is sent.
        /// </summary>
        bool IPressureScannerCalibration.FullSpanCal(List<int> channelNumber, Pressure pressure, bool isWriteToNoVolatileMemory)
        {
            lock (_lock)
            {
                var calibratedChannels = channelNumber == null
                    ? null
                    : channelNumber.Distinct().OrderBy(channel => channel).ToList();
                if (calibratedChannels == null || calibratedChannels.Count == 0 ||
                    calibratedChannels.Any(channel => channel < 1 || channel > 16))
                {
                    return false;
                }

                // Progress starts at zero before any device traffic, so a listener sees (0, n)
                // even if the gain read below fails.
                SavingProgressChanged?.Invoke(0, calibratedChannels.Count);

                // Gains are read before the try block, so a failure here returns without the
                // second-output reset in finally.
                var gainResponse = _DeviceCommInstance.GetAllChannelGain();
                if (!gainResponse.IsCorrect || gainResponse.Result == null)
                {
                    return false;
                }

                // Every exit from this block, including the early returns and any exception from
                // the driver, turns the second output off.
                try
                {
                    var pressureResponse = _DeviceCommInstance.GetAllChannelPressure();
                    if (pressureResponse == null || pressureResponse.Count == 0)
                    {
                        return false;
                    }

                    // The target is converted to psi so that it is compared in the same unit as
                    // the raw channel readings used in the gain ratio below.
                    var targetPressure = pressure.ToSelbera();
                    targetPressure = targetPressure.ToUnit(PressureUnit.psi);
                    var targetPressureValue = targetPressure.Value;
                    // A NaN or effectively zero target would produce a zero or undefined gain, so
                    // the run is refused.
                    if (double.IsNaN(targetPressureValue) || Math.Abs(targetPressureValue) < Math.Pow(10, -10))
                    {
                        return false;
                    }

                    // Items with a missing pressure or a non-numeric channel number are skipped.
                    // ToDictionary throws if the device reports the same channel number twice.
                    var sampleReadings = pressureResponse
                        .Where(item => item != null && int.TryParse(item.ChannelNumber, out var _) && item.ChannelPressure != null)
                        .ToDictionary(item => int.Parse(item.ChannelNumber), item => item.ChannelPressure.Value);

                    for (var i = 0; i < calibratedChannels.Count; i++)
                    {
                        // Gains and readings are both keyed by zero-based channel number, so user
                        // channel 1 is looked up as key 0.
                        var zeroBasedChannel = calibratedChannels[i] - 1;
                        // A channel missing from either map, or reading effectively zero, aborts
                        // the remaining channels. Gains already written to earlier channels in
                        // this run stay on the device.
                        if (!gainResponse.Result.ContainsKey(zeroBasedChannel) ||
                            !sampleReadings.ContainsKey(zeroBasedChannel) ||
                            Math.Abs(sampleReadings[zeroBasedChannel]) < Math.Pow(10, -10))
                        {
                            return false;
                        }

                        // Scales the current gain by target over reading. Example: gain 1.0,
                        // target 10 psi, reading 8 gives 1.25, so the same input would then read
                        // 10.
                        var newGainValue = gainResponse.Result[zeroBasedChannel] *
                                           targetPressureValue / sampleReadings[zeroBasedChannel];
                        // A failed gain write stops the run before progress advances.
                        var setGainResponse = _DeviceCommInstance.SetChannelGain(zeroBasedChannel, newGainValue);
                        if (setGainResponse == null || !setGainResponse.IsCorrect)
                        {
                            return false;
                        }
                        SavingProgressChanged?.Invoke(i + 1, calibratedChannels.Count);
                    }
                }
                finally
                {
                    _DeviceCommInstance.SetSecondOutStatus(false);
                }

                // Persistence happens only after every channel's gain was written, and the second
                // output has already been switched off by then.
                if (isWriteToNoVolatileMemory)
                {
                    var saveResponse = _DeviceCommInstance.SaveDataToPersistentStorage();
                    return saveResponse.IsCorrect;
                }

                return true;
            }
        }

        bool IPressureScannerCalibration.StartMultiPointCal(List<int> channelNumber, int pointCount)
        {
            lock (_lock)
            {
                return false;
            }
        }

        bool IPressureScannerCalibration.ExecuteMultiPointCal(int pointIndex, Pressure pressure)
        {
            lock (_lock)
            {
                return false;
            }
        }

        bool IPressureScannerCalibration.SaveMultiPointCal(bool isWriteToNoVolatileMemory)
        {
            lock (_lock)
            {
                return false;
            }
        }

        bool IPressureScannerCalibration.CancelMultiPointCal()
        {
            lock (_lock)
            {
                return false;
            }
        }

        bool IPressureScannerCalibration.SaveCalCoefficient(PressureScannerChannelAdjustmentCoefficients channelAdjustmentCoefficients)
        {
            lock (_lock)
            {
                return false;
            }
        }

        PressureScannerChannelAdjustmentCoefficients IPressureScannerCalibration.GetCalCoefficient(int channelNumber)
        {
            lock (_lock)
            {
                return null;
            }
        }

        /// <summary>
        /// Inverts display = slope × raw − offset, the form that CalculateCalCoefficient produces.
        /// Example: slope 2, offset −1 and display 5 give (5 − 1) / 2 = 2. A slope that is
        /// effectively zero yields NaN instead of dividing.
        /// </summary>
        double IPressureScannerCalibration.GetChannelOriginalValue(double slope, double offset, double displayValue)
        {
            lock (_lock)
            {
                if (Math.Abs(slope) < double.Epsilon)
                {
                    return double.NaN;
                }

                return (displayValue + offset) / slope;
            }
        }

        /// <summary>
        /// Least-squares fit of the standard value against the sample value. At least two points
        /// are needed; with fewer, or with a null argument, the result is null. Unlike the device
        /// methods, this runs without the lock.
        /// </summary>
        PressureScannerChannelAdjustmentCoefficients IPressureScannerCalibration.CalculateCalCoefficient(PressureScannerChannelAdjustmentData calData)
        {
            var adjustmentPoints = calData?.AdjustmentPoints;
            if (adjustmentPoints == null || adjustmentPoints.Count < 2)
                return null;

            int n = adjustmentPoints.Count;
            double sumC = 0.0;   // standard: ΣX
            double sumD = 0.0;   // sample:   ΣY

            foreach (var p in adjustmentPoints)
            {
                sumC += p.StandardValue;
                sumD += p.SampleValue;
            }

            double avgC = sumC / n;
            double avgD = sumD / n;

            // 计算求和项
            double numerator = 0.0;   // Σ(D - avgD)*(C - avgC)
            double denominator = 0.0; // Σ(D - avgD)²

            foreach (var p in adjustmentPoints)
            {
                double dCentered = p.SampleValue - avgD;
                double cCentered = p.StandardValue - avgC;

                numerator += dCentered * cCentered;
                denominator += dCentered * dCentered;
            }

            // All sample values equal (zero variance) leaves no slope to fit.
            if (Math.Abs(denominator) < 1e-12)
                return null; // 分母为零，无法拟合

            // Example: points (sample 1, standard 3) and (sample 2, standard 5) give averages 1.5
            // and 4, numerator 1 and denominator 0.5, so the slope is 2 and the intercept is 4 − 2
            // × 1.5 = 1.
            double slopeRaw = numerator / denominator;
            double offsetRaw0 = avgC - slopeRaw * avgD;
            // The intercept is stored negated (1 becomes −1), so GetChannelOriginalValue recovers
            // the sample as (display + offset) / slope.
            double offsetRaw = 0 - offsetRaw0;

            // 构造返回值
            var ret = new PressureScannerChannelAdjustmentCoefficients
            {
                ChannelNumber = calData.ChannelNumber,
                Slope = Math.Round(slopeRaw, 6),
                Offset = Math.Round(offsetRaw, 6),
            };

            return ret;
        }

        #endregion
    }
}
