/*
 * Adapts a pressure instrument, reached through a DPG2SCPI comm object, to the host's device
 * interfaces: gauge readings, a built-in barometer, ATM and pressure-module user calibration, USB
 * driver handling and the connect/disconnect lifecycle. InitializeCommunication stores
 * CommSettings, and IDevice.Open builds _DeviceCommInstance from them; almost every other member
 * calls through that instance, so Open has to run first. The shared _lock object serializes
 * instrument traffic, including the polling thread that StartPostbackData starts and the async
 * receive handler. Live readings reach listeners through _OnInstrumentComm from one of those two
 * paths. UserCalibraionInitialize sets the capability flags that later pressure-module calibration
 * calls read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Base.Attributes;
using Cal2.MetrologyBase;
using Cal2.Device.Interfaces.Pressure;
using Selbera.Comm.Devices;
using Selbera.Domain;
using Selbera.Domain.Mechanics;
using Cal2.Device.Communications;
using Selbera.Comm.Core;
using Cal2.Device.Base;
using Cal2.Wpf.ModuleBase;
using Selbera.Drivers.DriverInstaller;
using DPG2 = Selbera.Comm.Devices.DPG2;

namespace Cal2.Device.Solroro
{
    /// <summary>
    /// Every interface is implemented explicitly, so its members are reachable only through an
    /// interface reference. Code inside the class casts this to ISolutionDevice or IPressureGauge,
    /// or uses ISolutionDeviceInterface, for the same reason.
    /// </summary>
    [ConfigurableDevice("4000")]
    public class Solroro : IPressureGauge, ISolutionDevice, IMeasuringCapability, IInstallDriver, IUSBLanlaNorommPort, IDigitalBarometer, IATMUserCalibration ,
        IPressureModuleUserCalibration
    {
        /// <summary>
        /// Holds this same object typed as ISolutionDevice. The class can then read explicitly
        /// implemented members such as CommSettings, Enabled and DeviceCommInstance without
        /// repeating a cast each time.
        /// </summary>
        private ISolutionDevice ISolutionDeviceInterface;

        public Solroro()
        {
            ISolutionDeviceInterface = this;
            // Replaces the default instance from the field initializer with the serial settings
            // saved under "Solroro". InitializeCommunication then has baud rate, data bits, stop
            // bits and parity to use when the caller's configuration carries no SerialPortConfig
            // of its own.
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("Solroro");
        }

        #region IPressureGauge Members

        /// <summary>
        /// Accepts any channel type and sends nothing to the instrument, so the reading source is
        /// whatever the device already uses.
        /// </summary>
        void IPressureGauge.SetPressureChannel(PressureChannelType channelType)
        {
        }

        /// <summary>
        /// Reads the live pressure under _lock. A failed reply becomes MetrologyBase.Pressure.Empty
        /// instead of an exception. The unit text comes from Unit.ToString(), while the barometer
        /// methods below use Unit.Display. The polling thread in StartPostbackData calls this
        /// method on every cycle.
        /// </summary>
        MetrologyBase.Pressure IPressureGauge.GetPressure()
        {
            lock (_lock)
            {
                iResponse<Selbera.Domain.Mechanics.Pressure> result = _DeviceCommInstance.GetPressure();
                if (result.IsCorrect)
                {
                    double value = result.Result.Value;
                    Selbera.Domain.Unit unit = result.Result.Unit;
                    return new MetrologyBase.Pressure(value, unit.ToString());
                }
                return MetrologyBase.Pressure.Empty;
            }
        }

        /// <summary>
        /// Builds the host's range type from the device's lower value, upper value and unit. A
        /// failed reply returns PressureRange.Empty, so callers must test for that value and not
        /// for null.
        /// </summary>
        MetrologyBase.PressureRange IPressureGauge.GetPressureRange()
        {
            lock (_lock)
            {
                iResponse<Selbera.Domain.Mechanics.PressureRange> result = _DeviceCommInstance.GetPressureRange();
                if (result.IsCorrect)
                {
                    double lowerValue = result.Result.LowerValue;
                    double upperValue = result.Result.UpperValue;
                    Selbera.Domain.Unit unit = result.Result.Unit;
                    return new MetrologyBase.PressureRange(lowerValue, upperValue, unit.ToString());
                }
                return MetrologyBase.PressureRange.Empty;
            }
        }

        /// <summary>
        /// Parses the unit text with PressureUnit.Parse and returns true only when the instrument
        /// acknowledges the change. IDigitalBarometer.SetBarometerUnit sends the same command.
        /// </summary>
        bool IPressureGauge.SetPressureUnit(string unit)
        {
            lock (_lock)
            {
                iResponse result = _DeviceCommInstance.SetPressureUnit(Selbera.Domain.Mechanics.PressureUnit.Parse(unit));
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Zeroes the gauge and reports only whether the instrument accepted the command.
        /// </summary>
        bool IPressureGauge.Zero()
        {
            lock (_lock)
            {
                iResponse result = _DeviceCommInstance.PressureZero();
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Returns null instead of an accuracy object in three cases: the FW_IPM module object is
        /// absent, the range-detail reply is missing or failed, or the reported accuracy is NaN.
        /// Otherwise the device's accuracy value is passed through unchanged as FSPercent.
        /// </summary>
        MetrologyBase.PressureAccuracy IPressureGauge.GetPressureAccuracy()
        {
            lock (_lock)
            {
                // FW_IPM is checked here before use. The other pressure-module members below call
                // it without this check.
                if (this._DeviceCommInstance.FW_IPM != null)
                {
                    iResponse<Selbera.Comm.Data.Common.PressureRangeDetailedInfo> result = this._DeviceCommInstance.FW_IPM.GetPressureRangeDetailedInfo();
                    if (result != null && result.IsCorrect && !double.IsNaN(result.Result.Accuracy.Value))
                    {
                        // The accuracy type depends on the product brand: full-span for Telveria
                        // builds, verification-level for all others.
                        Cal2.MetrologyBase.AccuracyType accuracyType = ACalProductInfo.Company == CompanyName.Telveria ?
                            Cal2.MetrologyBase.AccuracyType.FullSpan : Cal2.MetrologyBase.AccuracyType.VerificationLevel;
                        return new MetrologyBase.PressureAccuracy()
                        {
                            Type = accuracyType,
                            FSPercent = result.Result.Accuracy.Value
                        };
                    }
                }
                return null;
            }
        }
        #endregion

        #region IDigitalBarometer Members

        /// <summary>
        /// Reports a barometer only when the ATM query succeeds and returns Open. A failed reply is
        /// treated the same as an absent barometer.
        /// </summary>
        bool IDigitalBarometer.IsExist()
        {
            lock (_lock)
            {
                iResponse<Selbera.Comm.Data.Common.OpenCloseState> result = _DeviceCommInstance.GetATM();
                return result.IsCorrect && result.Result == Selbera.Comm.Data.Common.OpenCloseState.Open;
            }
        }

        /// <summary>
        /// When the device says its sub-view can show ATM information, switches the sub-view to
        /// AtmScan and returns that command's result. Otherwise it returns true, which includes the
        /// case where the support query itself failed, so this method never reports failure unless
        /// the switch command fails.
        /// </summary>
        bool IDigitalBarometer.SetScreenDisplay()
        {
            lock (_lock)
            {
                iResponse<Selbera.Comm.Data.Common.OpenCloseState> result1 = _DeviceCommInstance.GetSubViewSupportDisplayATMInfo();
                if (result1.IsCorrect && result1.Result == Selbera.Comm.Data.Common.OpenCloseState.Open)
                {
                    iResponse result = _DeviceCommInstance.SetSubViewDisplayInfo(DPG2.SubViewType.AtmScan);
                    return result.IsCorrect;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Uses GetAutomSN, a separate query from GetSerialNumber, which backs
        /// ISolutionDevice.GetDeviceCode. An empty string means the query failed.
        /// </summary>
        string IDigitalBarometer.GetSerialNumber()
        {
            lock (_lock)
            {
                iResponse<string> result = _DeviceCommInstance.GetAutomSN();
                if (result.IsCorrect)
                    return result.Result;
                return string.Empty;
            }
        }

        /// <summary>
        /// Always returns an empty string, and sends nothing to the device.
        /// </summary>
        string IDigitalBarometer.GetModel()
        {
            lock (_lock)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Sends the same unit command as IPressureGauge.SetPressureUnit. A barometer unit change
        /// therefore goes through the same instrument setting as the gauge unit.
        /// </summary>
        bool IDigitalBarometer.SetBarometerUnit(string unit)
        {
            lock (_lock)
            {
                iResponse result = _DeviceCommInstance.SetPressureUnit(Selbera.Domain.Mechanics.PressureUnit.Parse(unit));
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Reads the atmospheric value and labels it with Unit.Display. Failure returns
        /// Pressure.Empty.
        /// </summary>
        MetrologyBase.Pressure IDigitalBarometer.GetBarometerPressure()
        {
            lock (_lock)
            {
                iResponse<Selbera.Domain.Mechanics.Pressure> result = _DeviceCommInstance.GetAtmValue();
                if (result.IsCorrect)
                {
                    double value = result.Result.Value;
                    Selbera.Domain.Unit unit = result.Result.Unit;
                    return new MetrologyBase.Pressure(value, unit.Display);
                }
                return MetrologyBase.Pressure.Empty;
            }
        }

        /// <summary>
        /// Reads the barometer's range in the same way as GetPressureRange, but labels the unit
        /// with Unit.Display.
        /// </summary>
        MetrologyBase.PressureRange IDigitalBarometer.GetBarometerRange()
        {
            lock (_lock)
            {
                iResponse<Selbera.Domain.Mechanics.PressureRange> result = _DeviceCommInstance.GetATMRange();
                if (result.IsCorrect)
                {
                    double lowerValue = result.Result.LowerValue;
                    double upperValue = result.Result.UpperValue;
                    Selbera.Domain.Unit unit = result.Result.Unit;
                    return new MetrologyBase.PressureRange(lowerValue, upperValue, unit.Display);
                }
                return MetrologyBase.PressureRange.Empty;
            }
        }

        /// <summary>
        /// IATMUserCalibration Members
        /// </summary>
        /// <returns></returns>
        List<ATMCalibrationType> IATMUserCalibration.GetSupportedCalibrationType()
        {
            // Both modes are offered without asking the device, multi-point first.
            return new List<ATMCalibrationType>() {
                ATMCalibrationType.MultiPoint,
                ATMCalibrationType.SinglePoint };
        }

        /// <summary>
        /// 获取校准数据
        /// </summary>
        /// <returns></returns>
        PressureCalibrationData IATMUserCalibration.GetCalibraionData()
        {
            // Tries the multi-point record first and falls back to the single-point record only
            // when that Result is null. The method returns null when neither record holds at least
            // one point.
            lock (_lock)
            {
                // Reads Result without checking IsCorrect, so only a null Result triggers the
                // single-point fallback.
                Selbera.Comm.Devices.DPC2.UserCalibrationData calData = _DeviceCommInstance.GetATMMultiPointUserCalibrationData().Result;
                if (calData == null)
                {
                    //多点没有读取 读取单点
                     calData = _DeviceCommInstance.GetATMSinglePointUserCalibrationData().Result;
                }

                // A record with a null or empty point list counts the same as no record at all.
                if (calData != null && calData.CalDatas != null && calData.CalDatas.Count > 0)
                {
                    PressureCalibrationData data = new PressureCalibrationData();
                    // The device's calibration date is copied as it is, with no conversion.
                    data.CalibrationDate = calData.CalDate;

                    data.Datas = new System.Collections.ObjectModel.ObservableCollection<PressureCalibrationPointData>();
                    // Each device point becomes one row and keeps the device's own Index. The row
                    // is labelled with the reference pressure's unit, and the actual value is
                    // given that same unit label.
                    for (int i = 0; i < calData.CalDatas.Count; i++)
                    {
                        Selbera.Comm.Devices.DPC2.UserCalibrationPoint calPoint = calData.CalDatas[i];
                        data.Datas.Add(new PressureCalibrationPointData()
                        {
                            Index = calPoint.Index,
                            ReferenceValue = calPoint.ReferencePressure.Value,
                            ActualValue = calPoint.ActualPressure.Value,
                            StrUnit = calPoint.ReferencePressure.Unit.Display
                        });
                    }
                    return data;
                }
            }
            return null;
        }

        /// <summary>
        /// Any type other than SinglePoint, including MultiPoint, asks for the multi-point raw
        /// value.
        /// </summary>
        MetrologyBase.Pressure IATMUserCalibration.GetOriginalValue(ATMCalibrationType type)
        {
            lock (_lock)
            {
                iResponse<Selbera.Domain.Mechanics.Pressure> result = _DeviceCommInstance.GetAtmRawValue(type == ATMCalibrationType.SinglePoint ? DPG2.AtmCalType.SinglePoint : DPG2.AtmCalType.MultiPoint);
                if (result.IsCorrect)
                {
                    double value = result.Result.Value;
                    Selbera.Domain.Unit unit = result.Result.Unit;
                    return new MetrologyBase.Pressure(value, unit.Display);
                }
                return MetrologyBase.Pressure.Empty;
            }
        }

        /// <summary>
        /// Fixed kPa defaults: multi-point uses 60 and 110, and single-point uses 110.
        /// SetPointValue and ReferenceValue start equal and ActualValue is left unset.
        /// SetCalibrationData skips any row that still has no ActualValue. Any other type gets an
        /// empty list.
        /// </summary>
        List<PressureCalibrationPointData> IATMUserCalibration.GetDefaultCalibrationPoints(ATMCalibrationType type)
        {
            if (type == ATMCalibrationType.MultiPoint)
            {
                return new List<PressureCalibrationPointData>()  {
                        new PressureCalibrationPointData(){
                            Index=1,
                            SetPointValue = 60,
                            ReferenceValue =60,
                            StrUnit="kPa"
                        },
                        new PressureCalibrationPointData(){
                            Index=2,
                                                SetPointValue = 110,
                            ReferenceValue =110,
                            StrUnit="kPa"
                        }
                    };
            }
            else if (type == ATMCalibrationType.SinglePoint)
            {
                return new List<PressureCalibrationPointData>()  {
                        new PressureCalibrationPointData(){
                            Index=1,
                            SetPointValue =110,
                            ReferenceValue = 110,
                            StrUnit="kPa"
                        }
                    };
            }
            return new List<PressureCalibrationPointData>(); ;
        }

        bool IATMUserCalibration.SetCalibrationData(PressureCalibrationData calData)
        {
            lock (_lock)
            {
                // A null record or a null point list returns false before any command reaches the
                // device.
                if (calData == null || (calData.Datas == null) || calData.Datas.Count < 0)
                    return false;

                // The restore runs before the new record is built, and its result is not checked.
                // The write below therefore runs even when the restore was rejected.
                _DeviceCommInstance.RestoreATMUserCalibrationData();

                Selbera.Comm.Devices.DPC2.UserCalibrationData calD = new Selbera.Comm.Devices.DPC2.UserCalibrationData();
                // When no calibration date is given, the local current time is stored.
                if (calData.CalibrationDate.HasValue)
                    calD.CalDate = calData.CalibrationDate.Value;
                else
                    calD.CalDate = DateTime.Now;

                calD.CalDatas = new List<Selbera.Comm.Devices.DPC2.UserCalibrationPoint>();
                // Only rows that have both a reference value and an actual value are sent. Index
                // comes from the row's position plus one, so skipped rows leave gaps. For example,
                // three rows where the second has no ActualValue are written with Index 1 and 3.
                // Both pressures are parsed with the row's StrUnit.
                for (int i = 0; i < calData.Datas.Count; i++)
                {
                    PressureCalibrationPointData d = calData.Datas[i];
                    if (d.ReferenceValue.HasValue && d.ActualValue.HasValue)
                    {
                        calD.CalDatas.Add(new Selbera.Comm.Devices.DPC2.UserCalibrationPoint()
                        {
                            Index = i + 1,
                            ReferencePressure = new Selbera.Domain.Mechanics.Pressure(d.ReferenceValue.Value, Selbera.Domain.Unit.Parse(d.StrUnit)),
                            ActualPressure = new Selbera.Domain.Mechanics.Pressure(d.ActualValue.Value, Selbera.Domain.Unit.Parse(d.StrUnit))
                        });
                    }
                }
                // The return value reflects only the write, not the restore done earlier.
                return _DeviceCommInstance.SetATMUserCalibrationData(calD).IsCorrect;
            }
        }

        /// <summary>
        /// Sends the same restore command that SetCalibrationData issues before it writes.
        /// </summary>
        bool IATMUserCalibration.RestoreCalibrationData()
        {
            lock (_lock)
            {
                return this._DeviceCommInstance.RestoreATMUserCalibrationData().IsCorrect;
            }
        }
        #endregion

        #region ISolutionDevice Members

        /// <summary>
        /// The same "Solroro" key names the saved serial configuration and the DeviceInfo record.
        /// </summary>
        string ISolutionDevice.DeviceID
        {
            get
            {
                return "Solroro";
            }
        }

        /// <summary>
        /// Stored as given and returned as given. Nothing in this class fills the list or reads it.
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
        /// Plain storage for the host device that the caller assigns. This class never reads it
        /// itself.
        /// </summary>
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

        /// <summary>
        /// Passes the device's own existence check through under _lock. This needs
        /// _DeviceCommInstance, so Open must have run first.
        /// </summary>
        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.IsExist();
            }
        }

        /// <summary>
        /// Starts with a record keyed "Solroro". The setter replaces the whole object.
        /// </summary>
        Cal2.Device.Base.DeviceInfo.DeviceInfoBase _DeviceInfo = new Cal2.Device.Base.DeviceInfo.DeviceInfoBase("Solroro");
        Cal2.Device.Base.DeviceInfo.DeviceInfoBase ISolutionDevice.DeviceInfo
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
        /// Always reports no error. ErrorMsgList builds a new collection on every read, so nothing
        /// added to one instance is seen by the next caller.
        /// </summary>
        bool ISolutionDevice.HasError
        {
            get { return false; }
        }

        Cal2.Device.Base.ErrorMessage.DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get { return new Base.ErrorMessage.DeviceErrorMessageCollection(1); }
        }

        /// <summary>
        /// The device code comes from the instrument's serial-number query. An empty string means
        /// the query failed.
        /// </summary>
        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                iResponse<string> result = _DeviceCommInstance.GetSerialNumber();
                if (result.IsCorrect)
                {
                    return result.Result;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns the device's type text, or an empty string when the query fails.
        /// </summary>
        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                iResponse<string> result = _DeviceCommInstance.GetDevType();
                if (result.IsCorrect)
                {
                    return result.Result;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// This version text is parsed by UserCalibraionInitialize and SetCalibrationDate to decide
        /// whether the calibration reminder is supported. Failure returns an empty string, and both
        /// of those methods then leave the reminder off.
        /// </summary>
        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                iResponse<string> result = _DeviceCommInstance.GetVersion();
                if (result.IsCorrect)
                {
                    return result.Result;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Milliseconds the polling thread sleeps between reads. The loop reads the field on every
        /// pass, so a new SyncReceiveInterval takes effect on the next cycle without restarting the
        /// thread.
        /// </summary>
        int _SyncReceiveInterval = 300;

        /// <summary>
        /// Returns true without contacting the device and ignores the argument.
        /// </summary>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            return true;
        }

        /// <summary>
        /// true locks the keyboard by sending Open, and false unlocks it by sending Close. The
        /// return value is whether the instrument accepted the command.
        /// </summary>
        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            lock (_lock)
            {
                iResponse result = _DeviceCommInstance.SetKeyboardState(isLock ? Selbera.Comm.Data.Common.OpenCloseState.Open : Selbera.Comm.Data.Common.OpenCloseState.Close);
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Returns true without contacting the device.
        /// </summary>
        bool ISolutionDevice.LostTrouble()
        {
            return true;
        }

        /// <summary>
        /// Returns true only when the instrument accepts the reset command.
        /// </summary>
        bool ISolutionDevice.Reset()
        {
            lock (_lock)
            {
                iResponse result = _DeviceCommInstance.Reset();
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Raised from the polling thread and from CommInstance_DataReceived. Handlers therefore
        /// run on those threads, not on the caller's, and in the async path they run while _lock is
        /// held.
        /// </summary>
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

        /// <summary>
        /// Storage for the polling interval in milliseconds. It is read by the loop in
        /// StartPostbackData.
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
        /// Null whenever no polling thread exists. StartPostbackData sets it, and StopDataRecieve
        /// and Dispose abort the thread and null the field.
        /// </summary>
        System.Threading.Thread SyncDataUploadThread;
        /// <summary>
        /// Chooses the delivery path by IsASyncReceived. In async mode it asks the device to start
        /// continuous upload. Otherwise it starts one polling thread, and a second call while that
        /// thread exists does nothing.
        /// </summary>
        void ISolutionDevice.StartPostbackData()
        {
            lock (_lock)
            {
                if (((IDevice)this).IsASyncReceived)
                {
                    // Both outcomes return without further action, so a rejected upload command is
                    // not reported to the caller.
                    iResponse result = _DeviceCommInstance.SetContinuousUploadState(Selbera.Comm.Data.Common.OpenCloseState.Open);
                    if (result.IsCorrect)
                    {
                        return;
                    }
                    return;
                }
                else
                {
                    if (SyncDataUploadThread == null)
                    {
                        // The loop never ends by itself; StopDataRecieve or Dispose stops it, by
                        // aborting the thread. Each poll takes _lock inside GetPressure, so it
                        // waits while other device calls run. It is a background thread, so it
                        // does not keep the process alive.
                        SyncDataUploadThread = new System.Threading.Thread(() =>
                        {
                            while (true)
                            {
                                // The sleep comes before the read and happens outside _lock. With
                                // the default 300 ms, the first event fires roughly 300 ms after
                                // the start and then about every 300 ms plus the time each read
                                // takes.
                                System.Threading.Thread.Sleep(_SyncReceiveInterval);
                                // GetPressure takes _lock, so this read waits while any other
                                // device call runs. A failed read still raises the event, carrying
                                // Pressure.Empty.
                                MetrologyBase.Pressure p = ((IPressureGauge)this).GetPressure();
                                if (_OnInstrumentComm != null)
                                {
                                    // The reading is wrapped in a one-item list, the same shape
                                    // the async receive path sends.
                                    _OnInstrumentComm(this, new System.Collections.Generic.List<Cal2.MetrologyBase.MeasureValue.MeasureValueBase>() { p });
                                }
                            }
                        });
                        SyncDataUploadThread.IsBackground = true;
                        SyncDataUploadThread.Start();
                    }
                }
            }
        }

        /// <summary>
        /// Undoes StartPostbackData by the mode in effect now. Async mode sends Close for
        /// continuous upload. Otherwise any polling thread is aborted and the field is cleared, so
        /// a later start creates a new thread. Exceptions are logged, not thrown.
        /// </summary>
        void ISolutionDevice.StopDataRecieve()
        {
            lock (_lock)
            {
                try
                {
                    if (((IDevice)this).IsASyncReceived)
                    {
                        iResponse result = _DeviceCommInstance.SetContinuousUploadState(Selbera.Comm.Data.Common.OpenCloseState.Close);
                        if (result.IsCorrect)
                        {
                            return;
                        }
                        return;
                    }
                    else
                    {
                        if (SyncDataUploadThread != null)
                        {
                            SyncDataUploadThread.Abort();
                            SyncDataUploadThread = null;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
            }
        }

        /// <summary>
        /// Always reports a real device.
        /// </summary>
        bool ISolutionDevice.IsVirtualed
        {
            get { return false; }
        }

        /// <summary>
        /// The same collection instance is returned on every read, so changes a caller makes to it
        /// are kept for later callers. It offers serial, network and Bluetooth.
        /// </summary>
        System.Collections.ObjectModel.ObservableCollection<CommunicationMode> _commModes =
            new System.Collections.ObjectModel.ObservableCollection<CommunicationMode>() {
                Cal2.Device.Communications.CommunicationMode.SerialPort,Cal2.Device.Communications.CommunicationMode.Network ,Cal2.Device.Communications.CommunicationMode.Bluetooth
            };
        System.Collections.ObjectModel.ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }

        /// <summary>
        /// Serial is the mode offered when nothing else is chosen.
        /// </summary>
        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.SerialPort; }
        }

        /// <summary>
        /// Builds CommSettings for the chosen mode; Open uses them. A config with a
        /// SerialPortConfig replaces the one loaded in the constructor. Otherwise the saved
        /// "Solroro" config is kept.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(Cal2.Device.Communications.CommunicationConfiguration config)
        {
            // The port name comes from config, and the line settings come from _SerialPortConfig,
            // which is either the saved one or the one the caller just supplied.
            if (config.CommunicationMode == Cal2.Device.Communications.CommunicationMode.SerialPort)
            {
                if (config.SerialPortConfig != null)
                {
                    _SerialPortConfig = config.SerialPortConfig;
                }
                this.ISolutionDeviceInterface.CommSettings =
                    new Selbera.Comm.Core.SerialPortCommSettings(config.SerialPort, this._SerialPortConfig.Baudrate,
                        this._SerialPortConfig.DataBits, this._SerialPortConfig.StopBits, this._SerialPortConfig.Parity);
            }
            else if (config.CommunicationMode == Cal2.Device.Communications.CommunicationMode.Network)
            {
                // IPAddress.Parse and int.Parse throw on malformed address or port text, and
                // nothing here catches them. The connection retries up to four times, as set by
                // MaxConnectRetryCount.
                Selbera.Comm.Core.SocketCommSettings settings = new Selbera.Comm.Core.SocketCommSettings(System.Net.IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 2500);
                settings.MaxConnectRetryCount = 4;
                this.ISolutionDeviceInterface.CommSettings = settings;
            }
            else if (config.CommunicationMode == Cal2.Device.Communications.CommunicationMode.Bluetooth)
            {
                // The colon-separated MAC text is stripped of colons and read as hexadecimal into
                // a ulong. For example, "00:1A:2B:3C:4D:5E" becomes 0x001A2B3C4D5E. When
                // IsBLEDevice is false, the WindowsBLE work mode is used. Any mode other than the
                // three handled here leaves CommSettings unchanged.
                if (!config.IsBLEDevice)
                {
                    var btest = new Selbera.Comm.Core.BLECommSettings(ulong.Parse(config.BLEMacAddress.Replace(":", ""), System.Globalization.NumberStyles.HexNumber), "af661820-d14a-4b21-90f8-54d58f8614f0", "1b6b9415-ff0d-47c2-9444-a5032f727b2d", config.AdvVersion);
                    btest.WorkMode = CommMode.WindowsBLE;
                    this.ISolutionDeviceInterface.CommSettings = btest;
                }
                else
                {
                    // This branch also takes the BLEDSerialPort, and sets the HM_11 work mode. It
                    // passes the same two fixed identifier strings as the branch above.
                    var btest = new Selbera.Comm.Core.BLEDCommSettings(config.BLEDSerialPort, ulong.Parse(config.BLEMacAddress.Replace(":", ""), System.Globalization.NumberStyles.HexNumber), "af661820-d14a-4b21-90f8-54d58f8614f0", "1b6b9415-ff0d-47c2-9444-a5032f727b2d", config.AdvVersion);

                    btest.WorkMode = CommMode.HM_11;
                    this.ISolutionDeviceInterface.CommSettings = btest;
                }
            }

        }

        /// <summary>
        /// Returns true without checking the argument.
        /// </summary>
        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        /// <summary>
        /// Only IPressureGauge answers true. Every other type, including the other interfaces this
        /// class implements, answers false.
        /// </summary>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            if (type == typeof(IPressureGauge)) return true;
            return false;
        }

        /// <summary>
        /// Never acts as host for another device.
        /// </summary>
        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }

        #endregion

        #region IDevice Members
        /// <summary>
        /// Read straight from the comm instance, so it needs Open to have created
        /// _DeviceCommInstance.
        /// </summary>
        int IDevice.DeviceAddress
        {
            get
            {
                return this._DeviceCommInstance.Address;
            }
        }

        bool IDevice.SupportDeviceAddress
        {
            get { return true; }
        }

        /// <summary>
        /// The given address is ignored and nothing is sent to the device.
        /// </summary>
        void IDevice.SetDeviceAddress(int deviceAddress)
        {
        }

        bool IDevice.SupportConfigUsbLocation
        {
            get { return false; }
        }
        /// <summary>
        /// Null until the first Open, and replaced by a new instance on every Open. It is the
        /// single channel all device commands go through.
        /// </summary>
        DPG2SCPI _DeviceCommInstance = null;
        BaseDevice IDevice.DeviceCommInstance
        {
            get
            {
                return _DeviceCommInstance;
            }
        }
        /// <summary>
        /// Written by InitializeCommunication and read by Open when building the comm instance.
        /// </summary>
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
        /// Online and Enabled both forward to _DeviceCommInstance and need Open to have run.
        /// </summary>
        bool IDevice.Online
        {
            get
            {
                return _DeviceCommInstance.Connected;
            }
        }

        bool IDevice.Enabled
        {
            get
            {
                return _DeviceCommInstance.Enabled;
            }
            set
            {
                _DeviceCommInstance.Enabled = value;
            }
        }

        /// <summary>
        /// Settings are checked before the try, so the missing-settings exception reaches the
        /// caller. Failures while building or opening the channel are logged and return false.
        /// </summary>
        bool IDevice.Open()
        {
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new Cal2.Exceptions.MissingCommSettingException("please set communication parameter before connecting");
            }
            try
            {
                // Only a connected previous instance is closed. A disconnected one is simply
                // replaced.
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
                    _DeviceCommInstance.Close();
                _DeviceCommInstance = new DPG2SCPI(ISolutionDeviceInterface.CommSettings);
                // Both Bluetooth work modes get a 500 ms receive-idle timeout and a 1000 ms
                // request timeout. Serial and network keep the instance's defaults. All modes
                // retry twice.
                if (_DeviceCommInstance.CommInstance.Settings.WorkMode == CommMode.WindowsBLE ||
                    _DeviceCommInstance.CommInstance.Settings.WorkMode == CommMode.HM_11)
                {
                    _DeviceCommInstance.Policy.ReceiveIdleTimeOut = 500;
                    _DeviceCommInstance.Policy.RequestTimeOut = 1000;
                }
                _DeviceCommInstance.RetryCount = 2;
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

        /// <summary>
        /// Needs an instance from an earlier Open.
        /// </summary>
        void IDevice.Close()
        {
            _DeviceCommInstance.Close();
        }

        bool IDevice.IsASyncReceived
        {
            get { return _IsASyncReceived; }
        }

        /// <summary>
        /// Set by RegisterAsyncReceivedHandler and cleared by UnRegisiterAsyncReceivedHandler.
        /// StartPostbackData and StopDataRecieve use it to choose between device upload and local
        /// polling.
        /// </summary>
        bool _IsASyncReceived = false;
        /// <summary>
        /// Guard that makes a nested DataReceived call return at once while a batch is being
        /// parsed.
        /// </summary>
        bool _IsHandlingAsyncMessage = false;
        bool IDevice.IsHandlingAsyncMessage
        {
            get { return _IsHandlingAsyncMessage; }
        }

        /// <summary>
        /// The flag is set before the subscription, so the first event already passes the
        /// IsASyncReceived check. This goes through DeviceCommInstance and needs Open first.
        /// Calling it twice adds the handler twice.
        /// </summary>
        void IDevice.RegisterAsyncReceivedHandler()
        {
            _IsASyncReceived = true;
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += new Selbera.Comm.Core.DataReceivedEventHandler(CommInstance_DataReceived);
        }

        /// <summary>
        /// Turns streamed bytes into pressure events. Text is split on '\0', every complete piece
        /// becomes one event, and the unfinished tail waits in MemoryStr for the next call. The
        /// method returns early when the device is disabled, async mode is off, or a batch is
        /// already being handled.
        /// </summary>
        private void CommInstance_DataReceived()
        {
            lock (_lock)
            {
                if (!ISolutionDeviceInterface.Enabled)
                    return;
                if (!ISolutionDeviceInterface.IsASyncReceived)
                    return;
                if (ISolutionDeviceInterface.IsHandlingAsyncMessage)
                    return;
                try
                {

                    _IsHandlingAsyncMessage = true;
                    string s = MemoryStr;
                    // If the port has no bytes ready, s starts from MemoryStr, and the else branch
                    // below keeps it.
                    if (ISolutionDeviceInterface.DeviceCommInstance.CommInstance.Available > 0)
                    {
                        byte[] b;
                        // Bytes read are decoded with the channel's own encoding and placed after
                        // any earlier leftover, so a frame split across two reads is joined back
                        // together.
                        int count = ISolutionDeviceInterface.DeviceCommInstance.CommInstance.Read(out b);
                        if (count > 0)
                        {
                            s = ISolutionDeviceInterface.DeviceCommInstance.CommInstance.Settings.Encoding.GetString(b);
                            s = MemoryStr + s;
                            MemoryStr = string.Empty;
                        }
                        else
                        {
                            s = MemoryStr;
                        }
                    }
                    // With no '\0' in the text, everything is kept in MemoryStr and no event
                    // fires.
                    if (s.Contains("\0"))
                    {
                        string[] strs = s.Split('\0');
                        // The last piece is kept as the leftover. For "A\0B\0C", A and B are
                        // processed and C waits. Text ending in '\0' leaves an empty leftover.
                        MemoryStr = strs[strs.Length - 1];
                        for (int i = 0; i < (strs.Length - 1); i++)
                        {
                            string tmp = strs[i];
                            // A frame holds "*P", a 9-character value field and a 5-character unit
                            // field, 16 characters in all. For "*P  101.325  kPa", P becomes
                            // 101.325 and SUnit becomes "kPa". Shorter pieces are dropped. A
                            // 16-character piece without "*P" still sends Pressure.Empty to
                            // listeners.
                            if (tmp.Length < 16)
                                continue;
                            Cal2.MetrologyBase.Pressure pressure = Cal2.MetrologyBase.Pressure.Empty;
                            if (tmp.StartsWith("*P"))
                            {
                                // Invariant culture makes "101.325" parse with a dot on any system
                                // locale. A malformed number throws into the catch below, which
                                // ends this batch, and any later frames in it raise no event.
                                pressure.P = double.Parse(tmp.Substring(2, 9).Replace(" ", ""), System.Globalization.CultureInfo.InvariantCulture);
                                pressure.SUnit = tmp.Substring(11, 5).Replace(" ", "");
                            }
                            if (this._OnInstrumentComm != null)
                            {
                                this._OnInstrumentComm(this, new System.Collections.Generic.List<Cal2.MetrologyBase.MeasureValue.MeasureValueBase>() { pressure });
                            }
                        }
                    }
                    else
                    {
                        MemoryStr = s;
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
                finally
                {
                    // The guard is cleared even after an exception, so the next DataReceived call
                    // can parse again.
                    _IsHandlingAsyncMessage = false;
                }
            }
        }
        /// <summary>
        /// A new delegate for the same method and target compares equal to the one added, so this
        /// removes the subscription. It needs the same comm instance that Register used.
        /// </summary>
        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= new Selbera.Comm.Core.DataReceivedEventHandler(CommInstance_DataReceived);
            _IsASyncReceived = false;
        }

        #endregion

        /// <summary>
        /// Tells the host to read display range information through the gauge interface.
        /// </summary>
        System.Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            get { return typeof(Cal2.Device.Interfaces.Pressure.IPressureGauge); }
        }

        /// <summary>
        /// Stops a polling thread that is still running, then disposes the current comm channel.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (SyncDataUploadThread != null)
            {
                SyncDataUploadThread.Abort();
                SyncDataUploadThread = null;
            }

            if (_DeviceCommInstance != null)
            {
                // Only the underlying comm channel is disposed. The field keeps its reference, and
                // Close is not called first.
                _DeviceCommInstance.CommInstance.Dispose();
            }
        }

        //安装驱动的 接口
        #region IInstallDriver

        public USBDriverInstaller DriverInstaller
        {
            // Created lazily on first read from a fixed name and two fixed IDs, then reused by
            // GetDeviceStatus and ManualInstallDriver.
            get
            {
                if (_DriverInstaller == null)
                    _DriverInstaller = new USBDriverInstaller("STM32", 0x0483, 0x5740);

                return _DriverInstaller;
            }
        }
        USBDriverInstaller _DriverInstaller;

        bool IInstallDriver.EnableAutoInstallDriver
        {
            // Automatic installation is not offered. AutoInstallDriver returns true without
            // installing anything.
            get { return false; }
        }

        USBDeviceStatus IInstallDriver.GetDeviceStatus()
        {
            // Status comes from the USB installer built by DriverInstaller.
            return DriverInstaller.GetDeviceStatus();
        }

        bool IInstallDriver.AutoInstallDriver()
        {
            return true;
        }

        void IInstallDriver.ManualInstallDriver()
        {
            // Delegates to the installer's manual install.
            DriverInstaller.ManualInstallDriver();
        }

        #endregion

        #region Private Attributes

        /// <summary>
        /// Replaced in the constructor by the saved "Solroro" configuration, and replaced again by
        /// InitializeCommunication when the caller supplies one.
        /// </summary>
        SerialPortConfig _SerialPortConfig = new SerialPortConfig();
        /// <summary>
        /// One monitor for all instrument traffic. It is not reentrant across threads, so the
        /// polling thread and the receive handler wait on it.
        /// </summary>
        object _lock = new object();

        /// <summary>
        /// 异步消息的缓存字符串
        /// </summary>
        string MemoryStr = string.Empty;

        #endregion

        #region IPressureModuleUserCalibration Members
        /// <summary>
        /// Fixed at true. Nothing in this class changes it.
        /// </summary>
        bool _IsSupportWriteDirect = true;
        bool IPressureModuleUserCalibration.IsSupportWriteDirect
        {
            get
            {
                return _IsSupportWriteDirect;
            }
        }

        /// <summary>
        /// Starts true. UserCalibraionInitialize sets it to false for absolute-pressure modules and
        /// leaves it unchanged when the range query fails.
        /// </summary>
        bool _IsSupportCancelZero = true;
        bool IPressureModuleUserCalibration.IsSupportCancelZero
        {
            get
            {
                return _IsSupportCancelZero;
            }
        }

        /// <summary>
        /// Fixed at true. Nothing in this class changes it.
        /// </summary>
        bool _IsSupportGetHistoryCalibraionData = true;
        bool IPressureModuleUserCalibration.IsSupportGetHistoryCalibraionData
        {
            get { return _IsSupportGetHistoryCalibraionData; }
        }

        /// <summary>
        /// 是否支持校准提醒功能
        /// </summary>
        bool _IsSupportCalibrationReminder = false;

        bool IPressureModuleUserCalibration.UserCalibraionInitialize()
        {
            lock (_lock)
            {
                iResponse<Selbera.Comm.Data.Common.PressureRangeDetailedInfo> result = _DeviceCommInstance.FW_IPM.GetPressureRangeDetailedInfo();
                if (result != null && result.IsCorrect)
                {
                    _IsSupportCancelZero = result.Result.Type != Selbera.Comm.Data.Common.PressureType.Absolute;
                }

                //获取固件版本号，如果固件支持则获取机械校准时间提醒器的最后机械校准日期和下次校准提醒日期。
                string version = ((ISolutionDevice)this).GetDeviceVersion();
                if (!string.IsNullOrEmpty(version))
                {
                    // Text without exactly one comma, or with other than one 'V' before it, leaves
                    // the reminder flag as it was.
                    string[] versionParts = version.ToUpper().Split(',');
                    if (versionParts.Length == 2)
                    {
                        string[] vers = versionParts[0].Split('V');
                        if (vers.Length == 2)
                        {
                            string vstr = "2.0.3.15";
                            System.Version dvers = new System.Version(vstr);
                            System.Version devvers = new System.Version(vers[1]);
                            _IsSupportCalibrationReminder = (devvers.CompareTo(dvers) >= 0);
                        }
                    }
                }

                return true;
            }
        }

        bool IPressureModuleUserCalibration.RestoreCalibrationData()
        {
            lock (_lock)
            {
                try
                {
                    // Resets the module's user calibration and reports whether the device accepted
                    // it. Exceptions become false.
                    return _DeviceCommInstance.FW_IPM.PCal_UserReset().IsCorrect;
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return false;
                }
            }
        }

        bool IPressureModuleUserCalibration.CancleZero()
        {
            lock (_lock)
            {
                try
                {
                    // Removes the module's zero offset. Exceptions are logged and return false.
                    return _DeviceCommInstance.FW_IPM.CanclePressureZero().IsCorrect;
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return false;
                }
            }
        }

        bool IPressureModuleUserCalibration.AbsModuleZero(PressureCalibrationPointData calData)
        {
            lock (_lock)
            {
                try
                {
                    // ActualValue must be present, but only ReferenceValue and its unit are sent
                    // to the device.
                    if (calData == null || calData.ActualValue == null || calData.ReferenceValue == null)
                        return false;

                    return _DeviceCommInstance.FW_IPM.AbsolutePressureZero(new Selbera.Comm.Data.DPSEX.DPS_EXPressureData(
                        calData.ReferenceValue.Value, Selbera.Domain.Unit.Parse(calData.StrUnit))).IsCorrect;
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return false;
                }
            }
        }

        /// <summary>
        /// Returns data only when the module reports an active user calibration with 2 or 3 items.
        /// Otherwise, and on any exception, it returns null. The date source depends on
        /// _IsSupportCalibrationReminder, so UserCalibraionInitialize should run first.
        /// </summary>
        PressureCalibrationData IPressureModuleUserCalibration.GetCalibraionData()
        {
            lock (_lock)
            {
                try
                {
                    iResponse<Selbera.Comm.Data.Common.PressureCalState> result = _DeviceCommInstance.FW_IPM.PCAL_GetState();
                    if (result.IsCorrect && result.Result.IsUCal)
                    {
                        int count = result.Result.CalItemCount;
                        if (count != 3 && count != 2)
                        {
                            return null;
                        }

                        PressureCalibrationData calData = new PressureCalibrationData();

                        if (_IsSupportCalibrationReminder)
                        {
                            //读取校准提醒时间
                            iResponse<Selbera.Comm.Devices.DPG2.CalReminderInfo> rsult = _DeviceCommInstance.GetCalReminderInfo();
                            if (rsult.IsCorrect && rsult.Result != null)
                            {
                                DateTime lastCalDtae = DateTime.MinValue;
                                // Both reminder dates must be exactly eight digits, year then
                                // month then day. Text that does not parse leaves the matching
                                // date unset instead of failing the whole read.
                                if (!string.IsNullOrEmpty(rsult.Result.LastCalDate) && DateTime.TryParseExact(rsult.Result.LastCalDate, "yyyyMMdd", null
                                    , System.Globalization.DateTimeStyles.None, out lastCalDtae))
                                {
                                    calData.CalibrationDate = lastCalDtae;
                                }

                                DateTime nextCalDate = DateTime.MinValue;
                                if (!string.IsNullOrEmpty(rsult.Result.NextCalDate) && DateTime.TryParseExact(rsult.Result.NextCalDate, "yyyyMMdd", null
                                    , System.Globalization.DateTimeStyles.None, out nextCalDate))
                                {
                                    calData.NextCalibrationDate = nextCalDate;
                                }
                            }
                        }
                        else
                        {
                            //读取校准日期
                            iResponse<string> date = _DeviceCommInstance.FW_IPM.PCal_GetUserDate();
                            if (date.IsCorrect && !string.IsNullOrEmpty(date.Result))
                            {
                                DateTime d = DateTime.MinValue;
                                // Uses the current culture's date parsing. SaveAndCancelCalibraion
                                // writes this date as "yyyy/MM/dd".
                                if (DateTime.TryParse(date.Result, out d))
                                {
                                    calData.CalibrationDate = d;
                                }
                            }
                        }

                        calData.Datas = new System.Collections.ObjectModel.ObservableCollection<PressureCalibrationPointData>();
                        // Two-point records live in CalItem2 and CalItem3, and three-point records
                        // use CalItem1 to CalItem3. Row Index counts from 1 either way. A point
                        // that fails to read is skipped, and later rows keep their position
                        // numbers.
                        for (int i = 1; i <= count; i++)
                        {
                            Selbera.Comm.Data.Common.PressureCalItem cal = Selbera.Comm.Data.Common.PressureCalItem.CalItem1;
                            if (count == 2)
                            {
                                switch (i)
                                {
                                    case 1:
                                        cal = Selbera.Comm.Data.Common.PressureCalItem.CalItem2;
                                        break;
                                    case 2:
                                        cal = Selbera.Comm.Data.Common.PressureCalItem.CalItem3;
                                        break;
                                }
                            }
                            else
                            {
                                switch (i)
                                {
                                    case 1:
                                        cal = Selbera.Comm.Data.Common.PressureCalItem.CalItem1;
                                        break;
                                    case 2:
                                        cal = Selbera.Comm.Data.Common.PressureCalItem.CalItem2;
                                        break;
                                    case 3:
                                        cal = Selbera.Comm.Data.Common.PressureCalItem.CalItem3;
                                        break;
                                }
                            }
                            iResponse<Selbera.Comm.Data.DPGW.PressureCalData> datas = _DeviceCommInstance.FW_IPM.PCal_GetUserPoint(cal);
                            if (datas.IsCorrect)
                            {
                                calData.Datas.Add(new PressureCalibrationPointData()
                                {
                                    Index = i,
                                    ReferenceValue = datas.Result.StandardValue,
                                    ActualValue = datas.Result.MeasureValue,
                                    StrUnit = datas.Result.Unit.Display
                                });
                            }
                        }
                        return calData;
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
                return null;
            }
        }

        List<PressureModuleCalibrationType> IPressureModuleUserCalibration.GetSupportedCalibrationType()
        {
            // Absolute modules offer multi-point and single-point. Any other type, or a failed
            // query, offers multi-point only.
            iResponse<Selbera.Comm.Data.Common.PressureRangeDetailedInfo> result = _DeviceCommInstance.FW_IPM.GetPressureRangeDetailedInfo();
            if (result.IsCorrect && result.Result.Type == Selbera.Comm.Data.Common.PressureType.Absolute)
            {
                return new List<PressureModuleCalibrationType>() {
                    PressureModuleCalibrationType.MultiPoint,
                    PressureModuleCalibrationType.SinglePoint };
            }
            return new List<PressureModuleCalibrationType>() { 
                    PressureModuleCalibrationType.MultiPoint 
                };
        }

        List<PressureCalibrationPointData> IPressureModuleUserCalibration.GetDefaultCalibrationPoints(PressureModuleCalibrationType type)
        {
            lock (_lock)
            {
                try
                {
                    // An empty or unreadable range yields the empty list at the end instead of
                    // default points.
                    iResponse<Selbera.Comm.Data.Common.PressureRangeDetailedInfo> result = _DeviceCommInstance.FW_IPM.GetPressureRangeDetailedInfo();
                    if (result.IsCorrect && !result.Result.Range.IsEmpty())
                    {
                        // 获取压力的量程 计算默认校准点
                        Selbera.Domain.Mechanics.PressureRange range = result.Result.Range;
                        if (type == PressureModuleCalibrationType.MultiPoint)
                        {
                            List<Selbera.Domain.Mechanics.PressureRange> ranges = new List<Selbera.Domain.Mechanics.PressureRange>() { range };
                            if (ranges.Count > 0)
                            {
                                // The helper returns kPa points for this range and pressure type.
                                // Each point is converted into the range's own unit, and that
                                // value is used as both set point and reference.
                                List<double> points = Cal2.Device.Base.PressureCalibrationPointHelper.GetDefaultCalibrationPointsWithkPa(ranges,
                                    result.Result.Type);
                                List<PressureCalibrationPointData> datas = new List<PressureCalibrationPointData>();
                                for (int i = 1; i <= points.Count; i++)
                                {
                                    double v = Cal2.MetrologyBase.UnitConverter.TransferUnit(points[i - 1], Cal2.MetrologyBase.PressureUnit.kPa, range.Unit.ToACal());
                                    datas.Add(new PressureCalibrationPointData()
                                    {
                                        Index = i,
                                        SetPointValue = v,
                                        ReferenceValue = v,
                                        StrUnit = range.Unit.Display
                                    });
                                }
                                return datas;
                            }
                        }
                        else
                        {
                            // The single point is 100 kPa expressed in the range unit, so a range
                            // in MPa gets 0.1 MPa.
                            double v = 100;
                            double vc = Cal2.MetrologyBase.UnitConverter.TransferUnit(v, Cal2.MetrologyBase.PressureUnit.kPa, range.Unit.ToACal());
                            return new List<PressureCalibrationPointData>() {
                                 new PressureCalibrationPointData(){
                                Index=1,
                                SetPointValue = vc,
                                ReferenceValue =vc,
                                StrUnit=range.Unit.Display
                            }
                            };
                        }
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
                // Returned after a failed query, an empty range or an exception, so callers never
                // get null.
                return new List<PressureCalibrationPointData>();
            }
        }

        Cal2.MetrologyBase.Pressure IPressureModuleUserCalibration.GetOriginalValue()
        {
            lock (_lock)
            {
                try
                {
                    // The measured value reported before validation, in the device's unit. A
                    // failed or missing reply gives Pressure.Empty.
                    iResponse<Selbera.Comm.Data.DPSEX.DPS_EXPressureData> result = _DeviceCommInstance.FW_IPM.PCal_GetValidateBeforeData();
                    if (result.IsCorrect && result.Result != null)
                    {
                        double v = result.Result.MeasureValue;
                        Selbera.Domain.Unit unit = result.Result.Unit;
                        return new MetrologyBase.Pressure(v, unit.Display);
                    }
                    return Cal2.MetrologyBase.Pressure.Empty;
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return Cal2.MetrologyBase.Pressure.Empty;
                }
            }
        }

        bool IPressureModuleUserCalibration.StartCalibration(int pointCount)
        {
            lock (_lock)
            {
                try
                {
                    // Cancels any session still open before starting a new one, and ignores the
                    // cancel result. pointCount is not used here; SetCalibrationData receives the
                    // count with each point.
                    _DeviceCommInstance.FW_IPM.PCal_UserCancel();
                    bool started = _DeviceCommInstance.FW_IPM.PCal_UserStart().IsCorrect;
                    return started;
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return false;
                }
            }
        }

        bool IPressureModuleUserCalibration.SetCalibrationData(PressureCalibrationPointData calData, int pointsCount)
        {
            // The null checks run before _lock is taken, so invalid input never waits on the
            // device.
            if (calData == null || calData.ActualValue == null || calData.ReferenceValue == null)
                return false;
            lock (_lock)
            {
                try
                {
                    if (pointsCount != 3 && pointsCount != 2)
                    {
                        return false;
                    }
                    if (calData.Index < 1 || calData.Index > 3)
                    {
                        return false;
                    }
                    Selbera.Comm.Data.Common.PressureCalItem item = Selbera.Comm.Data.Common.PressureCalItem.CalItem1;
                    // Uses the same point mapping as GetCalibraionData, so written and read-back
                    // points line up. With two points, Index 1 goes to CalItem2 and Index 2 to
                    // CalItem3, and Index 3 is rejected.
                    if (pointsCount == 2)
                    {
                        switch (calData.Index)
                        {
                            case 1:
                                item = Selbera.Comm.Data.Common.PressureCalItem.CalItem2;
                                break;
                            case 2:
                                item = Selbera.Comm.Data.Common.PressureCalItem.CalItem3;
                                break;
                            default:
                                return false;
                        }
                    }
                    else
                    {
                        switch (calData.Index)
                        {
                            case 1:
                                item = Selbera.Comm.Data.Common.PressureCalItem.CalItem1;
                                break;
                            case 2:
                                item = Selbera.Comm.Data.Common.PressureCalItem.CalItem2;
                                break;
                            case 3:
                                item = Selbera.Comm.Data.Common.PressureCalItem.CalItem3;
                                break;
                            default:
                                return false;
                        }
                    }

                    Selbera.Comm.Data.DPGW.PressureCalData data = new Selbera.Comm.Data.DPGW.PressureCalData()
                    {
                        CalItem = item,
                        MeasureValue = calData.ActualValue.Value,
                        StandardValue = calData.ReferenceValue.Value,
                        Unit = Selbera.Domain.Unit.Parse(calData.StrUnit)
                    };
                    // Measured and standard values share the unit parsed from StrUnit. Each call
                    // writes one point.
                    return _DeviceCommInstance.FW_IPM.PCal_SetUserPoint(data).IsCorrect;
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return false;
                }
            }
        }

        bool IPressureModuleUserCalibration.SaveAndCancelCalibraion(DateTime lastCalDate, DateTime nextCalDate)
        {
            lock (_lock)
            {
                try
                {
                    // The dates are written only after a successful save, and their results are
                    // not checked. So true means the save succeeded, even if a date write failed.
                    iResponse result = _DeviceCommInstance.FW_IPM.PCal_UserSave();

                    if (result.IsCorrect)
                    {
                        // The last calibration date is written with invariant culture as
                        // "yyyy/MM/dd". nextCalDate is sent only when the reminder is supported.
                        _DeviceCommInstance.FW_IPM.PCal_SetUserDate(lastCalDate.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture));
                        if (_IsSupportCalibrationReminder)
                        {
                            _DeviceCommInstance.SetCalReminderInfo(lastCalDate, nextCalDate);
                        }
                        return true;
                    }
                    return false;
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return false;
                }
            }
        }

        bool IPressureModuleUserCalibration.CancelCalibration()
        {
            lock (_lock)
            {
                try
                {
                    // Ends the session without saving. StartCalibration sends this same cancel
                    // before each start.
                    return _DeviceCommInstance.FW_IPM.PCal_UserCancel().IsCorrect;
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return false;
                }
            }
        }


        /// <summary>
        /// Checks the firmware version again itself instead of reading
        /// _IsSupportCalibrationReminder, so it works without UserCalibraionInitialize. Version
        /// text that System.Version cannot parse throws out of this method. With the reminder, the
        /// date write result is ignored and the reminder write decides the return value.
        /// </summary>
        bool IPressureModuleUserCalibration.SetCalibrationDate(DateTime lastCalDate, DateTime nextCalDate)
        {
            lock (_lock)
            {
                bool isSupportCalibrationReminder = false;
                string version = ((ISolutionDevice)this).GetDeviceVersion();
                if (!string.IsNullOrEmpty(version))
                {
                    string[] versionParts = version.ToUpper().Split(',');
                    if (versionParts.Length == 2)
                    {
                        string[] vers = versionParts[0].Split('V');
                        if (vers.Length == 2)
                        {
                            string vstr = "2.0.3.15";
                            System.Version dvers = new System.Version(vstr);
                            System.Version devvers = new System.Version(vers[1]);
                            isSupportCalibrationReminder = (devvers.CompareTo(dvers) >= 0);
                        }
                    }
                }

                if (isSupportCalibrationReminder)
                {
                    _DeviceCommInstance.FW_IPM.PCal_SetUserDate(lastCalDate.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture));

                    return _DeviceCommInstance.SetCalReminderInfo(lastCalDate, nextCalDate).IsCorrect;
                }
                else
                {
                    return _DeviceCommInstance.FW_IPM.PCal_SetUserDate(lastCalDate.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture)).IsCorrect;
                }
            }
        }
        #endregion
    }
}
