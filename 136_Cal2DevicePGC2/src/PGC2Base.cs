/*
 * Adapts a pressure instrument, reached through a PGC2Device communication object, to the Cal2
 * interfaces for pressure gauges, barometers, switch measurement, atmospheric and module user
 * calibration, driver installation and connection handling. InitializeCommunication turns a
 * CommunicationConfiguration into CommSettings on ISolutionDeviceInterface. Open then builds a
 * fresh DeviceCommInstance from those settings, and every later query goes through that object.
 * Device calls run inside lock (Lock), so Lock must be assigned before any of them is used. Where
 * a query checks IsCorrect, a failed response becomes Pressure.Empty, PressureRange.Empty, null,
 * false or an empty string. Asynchronous input is assembled from '\0'-terminated chunks, with
 * unfinished text carried between events in MemoryStr.
 */
namespace Cal2.Device.PGC2

{
    using System;
    using System.Collections.Generic;
    using System.Text;

    using Selbera.Comm.Devices;
    using Selbera.Comm.Core;
    using Cal2.MetrologyBase;

    using Cal2.Device.Base;
    using Cal2.Device.Base.ErrorMessage;
    using Cal2.Wpf.ModuleBase;
    using Cal2.MetrologyBase.MeasureValue;
    using Selbera.Drivers.DriverInstaller;
    using System.Collections.ObjectModel;
    using Cal2.Device.Communications;

    using System.IO.Ports;
    using Cal2.Device.Interfaces.Pressure;
    using System.Threading;

    /// <summary>
    /// Device class must inherit Cal2.Device.Interfaces.Base.ISolutionDevice(e.g ISolutionDevice class)
    /// which means this device is a part of ACal solution.
    /// </summary>
    public abstract class PGC2Base
        : Cal2.Device.Base.Multimeters.MultimeterBase, Cal2.Device.Interfaces.Base.ISolutionDevice, Cal2.Device.Interfaces.Base.IDevice, System.IDisposable, Cal2.Device.Interfaces.Pressure.IPressureGauge, Cal2.Device.Interfaces.Pressure.IPressureSwitchAutoMeasure, Cal2.Device.Interfaces.Pressure.IDigitalBarometer, Cal2.Device.Interfaces.Pressure.IATMUserCalibration, Cal2.Device.Interfaces.Pressure.IPressureModuleUserCalibration, Cal2.Device.Interfaces.Base.IInstallDriver
    {
        /// <summary>
        /// Gets the device comm instance type.
        /// </summary>
        /// <value>The type of the device comm instance.</value>
        protected abstract Type DeviceCommInstanceType { get; }

        /// <summary> 
        /// 14066 A
        /// 14067 B
        /// 14068 C、D、Valve
        /// </summary>
        protected abstract string CurrentDeviceID { get; }

        #region ISolutionDevice

        /// <summary>
        /// IDeviceInterface implementation.
        /// use this field as a proxy for all device methods you defined.
        /// </summary>
        protected Cal2.Device.Interfaces.Base.ISolutionDevice ISolutionDeviceInterface { get; set; }

        /// <summary>
        /// Gets or sets the device comm instance.
        /// </summary>
        /// <value>The device comm instance.</value>
        public Selbera.Comm.Devices.PGC2Device DeviceCommInstance { get; set; }
        /// <summary>
        /// Serial settings last taken by InitializeCommunication. The serial branch keeps them when
        /// a new configuration carries none, and the USB branch can overwrite them.
        /// </summary>
        private SerialPortConfig _SerialPortConfig;
        public PressureChannelType PressureChannelType { get; set; }
        
        /// <summary>
        /// Shared monitor for the device calls below. lock on a null object throws
        /// ArgumentNullException, so this must be set before any locked member runs. All members
        /// that lock on it are kept from talking to the instrument at the same time.
        /// </summary>
        public object Lock { get; set; }
        /// <summary>
        /// Backing delegate for the explicit ISolutionDevice.OnInstrumentComm event, whose add and
        /// remove combine into this property. CommInstance_DataReceived invokes it for each long
        /// enough frame.
        /// </summary>
        public Cal2.Device.Interfaces.DeviceDataReceivedHandler OnInstrumentComm { get; set; }
        /// <summary>
        /// Storage separate from the explicit ISolutionDevice.SyncReceiveInterval auto-property
        /// further down, so a value set through one is not seen through the other.
        /// </summary>
        public int SyncReceiveInterval { get; set; }

        /// <summary>
        /// Returned as it stands by ISolutionDevice.SupportCommModes, and null until something
        /// assigns it.
        /// </summary>
        public ObservableCollection<CommunicationMode> CommModes { get; set; }
        public SerialPortConfig SerialPortConfig
        {
            get { return _SerialPortConfig; }
            set { _SerialPortConfig = value; }
        }

        /// <summary>
        /// Backs IDevice.CommSettings. Open reads ISolutionDeviceInterface.CommSettings instead,
        /// and that is also where InitializeCommunication writes.
        /// </summary>
        public CommSettings CommSettings { get; set; }

        /// <summary>
        /// Set by RegisterAsyncReceivedHandler and cleared by UnRegisiterAsyncReceivedHandler.
        /// CommInstance_DataReceived returns at once while it is false.
        /// </summary>
        public bool IsASyncReceived { get; set; }

        /// <summary>
        /// Reentrancy flag for CommInstance_DataReceived. It is set on entry and cleared in
        /// finally, so a DataReceived raised while a chunk is still being handled returns
        /// immediately instead of running in parallel.
        /// </summary>
        public bool IsHandlingAsyncMessage { get; set; }

        /// <summary>
        /// Holds the text after the last '\0' seen so far, a frame not yet terminated. The next
        /// chunk read is appended after it.
        /// </summary>
        public string MemoryStr { get; set; } = string.Empty;

        public bool IsDoublePressureRange { get; set; }

        private USBDriverInstaller _DriverInstaller;
        /// <summary>
        /// device driver installer
        /// </summary>
        public USBDriverInstaller DriverInstaller
        {
            // Created on first access with the name "PGC2" and reused afterwards by every
            // IInstallDriver member.
            get { if (_DriverInstaller == null) _DriverInstaller = new USBDriverInstaller("PGC2"); return _DriverInstaller; }
        }

        /// <summary>
        /// device version of inner
        /// </summary>
        protected Version PGC2Version { get; private set; }

        /// <summary>
        /// Initializes the device and reads its version.
        /// </summary>
        /// <param name="argument">The argument to connect to instrument.like calllegacy,autosetid</param>
        /// <returns>
        /// 	always <c>true</c>.
        /// </returns>
        protected virtual bool InitializeDevice(DeviceInitializationArgument argument)
        {
            // Takes the version text after its last 'V', matched case-insensitively through
            // ToUpper. Example: "PGC2 V1.0.3" has its last V at index 5, leaving "1.0.3" and
            // Version 1.0.3. With no 'V', LastIndexOf returns -1 and Substring(0) parses the whole
            // string.
            iResponse<string> version = this.DeviceCommInstance.GetVersion();
            if (version.IsCorrect && !string.IsNullOrEmpty(version.Result))
            {
                int lastV = version.Result.ToUpper().LastIndexOf('V');
                string strVersion = version.Result.Substring(lastV + 1);
                Version deviceVersion=null;
                // TryParse leaves deviceVersion null on text such as "1.0.3a", so PGC2Version
                // becomes null. A failed or empty response skips this block and leaves PGC2Version
                // as it was.
                Version.TryParse(strVersion, out deviceVersion);
                this.PGC2Version = deviceVersion;
            }
            return true;
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        void IDisposable.Dispose()
        {
            // Disposes the transport under DeviceCommInstance. It dereferences DeviceCommInstance,
            // so a comm object must have been created by Open first.
            this.DeviceCommInstance.CommInstance.Dispose();
        }

        #endregion

        #region IPressureGauge

        void IPressureGauge.SetPressureChannel(PressureChannelType channelType)
        {
            // Only records the channel in PressureChannelType; no command is sent to the
            // instrument here.
            this.PressureChannelType = channelType;
        }

        Pressure IPressureGauge.GetPressure()
        {
            lock (Lock)
            {
                // Reads one pressure sample. Its unit text comes from Unit.ToString, whereas the
                // barometer methods further down use Unit.Display.
                iResponse<Selbera.Domain.Mechanics.Pressure> ack = this.DeviceCommInstance.GetPressure();
                if (ack.IsCorrect)
                {
                    double p = ack.Result.Value;
                    Selbera.Domain.Unit u = ack.Result.Unit;
                    return new Pressure(p, u.ToString());
                }
                return Pressure.Empty;
            }
        }

        PressureRange IPressureGauge.GetPressureRange()
        {
            lock (Lock)
            {
                // The host firmware version picks the range command. At or below the iVersion
                // built from ("PGC-HOST", 0, 0, 4, 10), GetPressureRangeOld(true) is sent; above
                // it, GetPressureRange is sent. If the host version cannot be read, no range query
                // is made and PressureRange.Empty is returned.
                iResponse<Selbera.Comm.Data.Common.iVersion> hostVersion = this.DeviceCommInstance.GetiVersion(Selbera.Comm.Devices.PGC2.VersionType.Host);
                if (hostVersion.IsCorrect)
                {
                    iResponse<Selbera.Domain.Mechanics.PressureRange> ack;
                    if (hostVersion.Result <= new Selbera.Comm.Data.Common.iVersion("PGC-HOST", 0, 0, 4, 10))
                    {
                        ack = this.DeviceCommInstance.GetPressureRangeOld(true);
                    }
                    else
                    {
                        ack = this.DeviceCommInstance.GetPressureRange();
                    }
                    if (ack.IsCorrect)
                    {
                        double low = ack.Result.LowerValue;
                        double high = ack.Result.UpperValue;
                        Selbera.Domain.Unit u = ack.Result.Unit;
                        return new PressureRange(low, high, u.ToString());
                    }
                }
                return PressureRange.Empty;
            }
        }

        bool IPressureGauge.SetPressureUnit(string unit)
        {
            lock (Lock)
            {
                // The caller's unit text is converted with PressureUnit.Parse before sending.
                // Nothing here catches exceptions, so any exception from the parse or the command
                // reaches the caller.
                var ack = this.DeviceCommInstance.SetPressureUnit(Selbera.Domain.Mechanics.PressureUnit.Parse(unit));
                if (ack.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        bool IPressureGauge.Zero()
        {
            lock (Lock)
            {
                // Sends the zero command and returns true only when the instrument acknowledges
                // it.
                var ack = this.DeviceCommInstance.PressureZero();
                if (ack.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        PressureAccuracy IPressureGauge.GetPressureAccuracy()
        {
            lock (Lock)
            {
                // Null is returned when FW_IPM is null, when the range-detail response fails, or
                // when its accuracy is NaN.
                if (this.DeviceCommInstance.FW_IPM != null)
                {
                    var r = this.DeviceCommInstance.FW_IPM.GetPressureRangeDetailedInfo();
                    if (r != null && r.IsCorrect && (!double.IsNaN(r.Result.Accuracy.Value)))
                    {
                        PressureAccuracy acc = new PressureAccuracy();
                        // The accuracy type follows the CompanyName reported by ACalProductInfo:
                        // one specific company gets FullSpan and every other gets
                        // VerificationLevel. FSPercent takes the reported accuracy value
                        // unchanged.
                        AccuracyType type = ACalProductInfo.Company == CompanyName.BRIVOLOR ? AccuracyType.FullSpan : AccuracyType.VerificationLevel;
                        acc.Type = type;
                        acc.FSPercent = r.Result.Accuracy.Value;
                        return acc;
                    }
                }
                return null;
            }
        }

        bool IDigitalBarometer.IsExist()
        {
            lock (Lock)
            {
                // A barometer is reported only when the ATM query succeeds and its state is OPEN.
                // CLOSE or a failed response gives false.
                iResponse<Selbera.Comm.Data.Common.OpenCloseState> ack = this.DeviceCommInstance.GetATM();
                return ack.IsCorrect && ack.Result == Selbera.Comm.Data.Common.OpenCloseState.OPEN;
            }
        }

        bool IDigitalBarometer.SetScreenDisplay()
        {
            lock (Lock)
            {
                // Returns true without sending any command, as SetBarometerUnit further down also
                // does.
                return true;
            }
        }

        string IDigitalBarometer.GetSerialNumber()
        {
            lock (Lock)
            {
                // Gives an empty string when the atmospheric sensor serial-number query fails.
                var ack = this.DeviceCommInstance.GetAtmosSensorSN();
                if (ack.IsCorrect)
                    return ack.Result;
                return string.Empty;
            }
        }

        string IDigitalBarometer.GetModel()
        {
            lock (Lock)
            {
                // Always empty, since no model query is sent.
                return string.Empty;
            }
        }

        bool IDigitalBarometer.SetBarometerUnit(string unit)
        {
            lock (Lock)
            {
                return true;
            }
        }

        Pressure IDigitalBarometer.GetBarometerPressure()
        {
            lock (Lock)
            {
                // Barometer reading from the atmospheric sensor, with its unit text taken from
                // Unit.Display.
                iResponse<Selbera.Domain.Mechanics.Pressure> ack = this.DeviceCommInstance.GetAtmosSensor();
                if (ack.IsCorrect)
                {
                    double p = ack.Result.Value;
                    Selbera.Domain.Unit u = ack.Result.Unit;
                    return new Pressure(p, u.Display);
                }
                return Pressure.Empty;
            }
        }

        PressureRange IDigitalBarometer.GetBarometerRange()
        {
            lock (Lock)
            {
                // Range of the atmospheric sensor in its Display unit, or PressureRange.Empty on a
                // failed response.
                iResponse<Selbera.Domain.Mechanics.PressureRange> ack = this.DeviceCommInstance.GetATMRange();
                if (ack.IsCorrect)
                {
                    double low = ack.Result.LowerValue;
                    double high = ack.Result.UpperValue;
                    Selbera.Domain.Unit u = ack.Result.Unit;
                    return new PressureRange(low, high, u.Display);
                }
                return PressureRange.Empty;
            }
        }

        #endregion

        #region IATMUserCalibration

        List<Cal2.MetrologyBase.ATMCalibrationType> IATMUserCalibration.GetSupportedCalibrationType()
        {
            // Fixed list that does not depend on the instrument: multi-point and single-point
            // calibration are both offered, and no device query or lock is involved.
            return new List<Cal2.MetrologyBase.ATMCalibrationType>()
            {
                Cal2.MetrologyBase.ATMCalibrationType.MultiPoint,
                Cal2.MetrologyBase.ATMCalibrationType.SinglePoint
            };
        }

        Cal2.MetrologyBase.PressureCalibrationData IATMUserCalibration.GetCalibraionData()
        {
            lock (Lock)
            {
                // Tries the stored multi-point ATM record first and falls back to single-point
                // only when the multi-point Result is null. A multi-point record that exists but
                // has zero points is not replaced by the single-point one, and the method then
                // returns null.
                var r = this.DeviceCommInstance.GetATMUserCalibrationData(Selbera.Comm.Devices.PGC2.ATMCalibrationType.MultiPoint);
                var multiData =  r.Result;
                if (multiData == null)
                {
                    var r2 = this.DeviceCommInstance.GetATMUserCalibrationData(Selbera.Comm.Devices.PGC2.ATMCalibrationType.SinglePoint);
                    multiData = r2.Result;
                }
               
                // Each point keeps its index, reference value and actual value. The reference
                // pressure's Display unit is used as the unit text for both values.
                if (multiData != null && multiData.CalDatas!=null && multiData.CalDatas.Count>0)
                {
                    Cal2.MetrologyBase.PressureCalibrationData calData = new Cal2.MetrologyBase.PressureCalibrationData();
                    calData.CalibrationDate = multiData.CalDate;
                    calData.Datas = new ObservableCollection<PressureCalibrationPointData>();
                    for (int i = 0; i < multiData.CalDatas.Count; i++)
                    {
                        var point = multiData.CalDatas[i];
                        calData.Datas.Add(new PressureCalibrationPointData()
                        {
                            Index = point.Index,
                            ReferenceValue = point.ReferencePressure.Value,
                            ActualValue = point.ActualPressure.Value,
                            StrUnit = point.ReferencePressure.Unit.Display,
                        });
                    }
                    return calData;
                }
                return null;
            }
        }

        Pressure IATMUserCalibration.GetOriginalValue(Cal2.MetrologyBase.ATMCalibrationType type)
        {
            lock (Lock)
            {
                // Returns the pre-calibration raw value with its Display unit text, or
                // Pressure.Empty on a failed response.
                var ack = this.DeviceCommInstance.GetATMUserPreCalibratedRawValue();
                if (ack.IsCorrect)
                {
                    double v = ack.Result.Value;
                    Selbera.Domain.Unit u = ack.Result.Unit;
                    return new Pressure(v, u.Display);
                }
                return Pressure.Empty;
            }
        }

        List<PressureCalibrationPointData> IATMUserCalibration.GetDefaultCalibrationPoints(Cal2.MetrologyBase.ATMCalibrationType type)
        {
            // Default ATM points are fixed kPa values. Multi-point gives 60 kPa and 110 kPa as
            // indexes 1 and 2, and single-point gives 110 kPa alone. The set point and reference
            // start out equal, and any other type gets an empty list.
            if (type == Cal2.MetrologyBase.ATMCalibrationType.MultiPoint)
            {
                return new List<PressureCalibrationPointData>()
                {
                    new PressureCalibrationPointData(){Index=1,SetPointValue=60,ReferenceValue=60,StrUnit="kPa"},
                    new PressureCalibrationPointData(){Index=2,SetPointValue=110,ReferenceValue=110,StrUnit="kPa"}
                };
            }
            else if (type == Cal2.MetrologyBase.ATMCalibrationType.SinglePoint)
            {
                return new List<PressureCalibrationPointData>()
                {
                    new PressureCalibrationPointData(){Index=1,SetPointValue=110,ReferenceValue=110,StrUnit="kPa"}
                };
            }
            return new List<PressureCalibrationPointData>();
        }

        bool IATMUserCalibration.SetCalibrationData(PressureCalibrationData calData)
        {
            lock(Lock)
            {
                if(calData != null && calData.Datas != null &&calData.Datas.Count >=0)
                {
                    // The instrument's existing ATM user calibration is restored before the new
                    // record is built. This happens before any point is checked, so a call whose
                    // points are all incomplete still clears the earlier calibration.
                    this.DeviceCommInstance.RestoreATMUserCalibrationData();

                    Selbera.Comm.Devices.DPC2.UserCalibrationData c = new Selbera.Comm.Devices.DPC2.UserCalibrationData();
                    // A missing CalibrationDate is replaced with the current local time.
                    if (calData.CalibrationDate != null)
                        c.CalDate = calData.CalibrationDate.Value;
                    else
                        c.CalDate = DateTime.Now;
                    c.CalDatas = new List<Selbera.Comm.Devices.DPC2.UserCalibrationPoint>();
                    // Points lacking a reference or actual value are skipped, but Index still
                    // comes from the point's position in calData.Datas. With three points where
                    // the second is incomplete, the written indexes are 1 and 3. Both pressures
                    // use the unit parsed from StrUnit.
                    for(int i=0;i<calData.Datas.Count;i++)
                    {
                        var p = calData.Datas[i];
                        if (p.ReferenceValue != null && p.ActualValue != null)
                        {
                            c.CalDatas.Add(new Selbera.Comm.Devices.DPC2.UserCalibrationPoint()
                            {
                                Index = i + 1,
                                ReferencePressure = new Selbera.Domain.Mechanics.Pressure(p.ReferenceValue.Value, Selbera.Domain.Unit.Parse(p.StrUnit)),
                                ActualPressure=new Selbera.Domain.Mechanics.Pressure(p.ActualValue.Value,Selbera.Domain.Unit.Parse(p.StrUnit))
                            });
                        }
                    }
                    // The result reflects only the write; the acknowledgement of the earlier
                    // restore is not checked.
                    return this.DeviceCommInstance.SetATMUserCalibrationData(c).IsCorrect;
                }
                return false;
            }
        }

        bool IATMUserCalibration.RestoreCalibrationData()
        {
            lock(Lock)
            {
                // Returns whether the instrument acknowledged restoring its ATM user calibration.
                return this.DeviceCommInstance.RestoreATMUserCalibrationData().IsCorrect;
            }
        }

        #endregion


        #region IPressureSwitchAutoMeasure

        bool IPressureSwitchAutoMeasure.SetSwitchPressureRange(PressureRange range)
        {
            lock (Lock)
            {
                // No command is sent. The call only reports whether both ends of the range are
                // numbers, so a NaN at either end gives false.
                if (!double.IsNaN(range.Down.P) && !double.IsNaN(range.Up.P))
                {
                    return true;
                }
                return false;
            }
        }

        bool IPressureSwitchAutoMeasure.SetSwitchAutoMeasureStop()
        {
            lock (Lock)
            {
                // Stop, start and narrow stop all return true without talking to the instrument.
                return true;
            }
        }

        bool IPressureSwitchAutoMeasure.SetSwitchAutoMeasureStart()
        {
            lock (Lock)
            {
                return true;
            }
        }

        bool IPressureSwitchAutoMeasure.SetSwitchAutoMeasureStopNarrow()
        {
            lock (Lock)
            {
                return true;
            }
        }
        #endregion

        #region ISolutionDevice

        string Cal2.Device.Interfaces.Base.ISolutionDevice.DeviceID
        {
            get { 

                // Reports the ID supplied by the concrete subclass through CurrentDeviceID.
                return CurrentDeviceID; 
            }
        }

        List<Cal2.Device.Interfaces.Base.ISolutionDevice> Cal2.Device.Interfaces.Base.ISolutionDevice.ISubDevices { get; set; }

        Cal2.Device.Interfaces.Base.ISolutionDevice Cal2.Device.Interfaces.Base.ISolutionDevice.HostDevice { get; set; }

        bool Cal2.Device.Interfaces.Base.ISolutionDevice.IsExist()
        {
            lock (Lock)
            {
                // Presence detection is left to the comm object, under the shared lock.
                return this.DeviceCommInstance.IsExist();
            }
        }

        Cal2.Device.Base.DeviceInfo.DeviceInfoBase Cal2.Device.Interfaces.Base.ISolutionDevice.DeviceInfo
        {
            get;set;
        }

        /// <summary>
        /// HasError is fixed at false. ErrorMsgList builds a new collection, constructed with 1, on
        /// every read, so nothing is collected across calls.
        /// </summary>
        bool Cal2.Device.Interfaces.Base.ISolutionDevice.HasError { get { return false; } }

        DeviceErrorMessageCollection Cal2.Device.Interfaces.Base.ISolutionDevice.ErrorMsgList
        {
            get { return new DeviceErrorMessageCollection(1); }
        }

        string Cal2.Device.Interfaces.Base.ISolutionDevice.GetDeviceCode()
        {
            lock (Lock)
            {
                // Returns the comm object's serial-number result directly as the device code.
                return this.DeviceCommInstance.GetSN();
            }
        }

        string Cal2.Device.Interfaces.Base.ISolutionDevice.GetDeviceType()
        {
            lock (Lock)
            {
                var ack = this.DeviceCommInstance.GetDevType();
                if (ack.IsCorrect)
                {
                    return ack.Result;
                }
                return string.Empty;
            }
        }

        string Cal2.Device.Interfaces.Base.ISolutionDevice.GetDeviceVersion()
        {
            lock (Lock)
            {
                // Returns the raw version text. InitializeDevice parses the same query into
                // PGC2Version.
                var ack = this.DeviceCommInstance.GetVersion();
                if (ack.IsCorrect)
                {
                    return ack.Result;
                }
                return string.Empty;
            }
        }

        bool Cal2.Device.Interfaces.Base.ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            // This explicit interface member reports success and does nothing else. It is distinct
            // from the protected virtual InitializeDevice that reads the version, and calling one
            // does not run the other.
            return true;
        }

        bool Cal2.Device.Interfaces.Base.ISolutionDevice.LockKeyboard(bool isLock)
        {
            lock (Lock)
            {
                // isLock true sends OPEN for the lock-screen state and false sends CLOSE. The
                // result is whether the instrument acknowledged it.
                var lockState = isLock ? Selbera.Comm.Data.Common.OpenCloseState.OPEN : Selbera.Comm.Data.Common.OpenCloseState.CLOSE;
                var ack = this.DeviceCommInstance.SetLockScreenState(lockState);
                if (ack.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        bool Cal2.Device.Interfaces.Base.ISolutionDevice.LostTrouble()
        {
            // Reports success without any device action; Reset below does the same.
            return true;
        }

        bool Cal2.Device.Interfaces.Base.ISolutionDevice.Reset()
        {
            return true;
        }

        event Cal2.Device.Interfaces.DeviceDataReceivedHandler Cal2.Device.Interfaces.Base.ISolutionDevice.OnInstrumentComm
        {
            // Handlers are combined into the public OnInstrumentComm property, so code that
            // assigns that property directly replaces every handler added through the event.
            add {OnInstrumentComm += value; }
            remove { OnInstrumentComm -= value;}
        }

        int Cal2.Device.Interfaces.Base.ISolutionDevice.SyncReceiveInterval
        {
            get;
            set;
        }

        public Thread SyncDataUploadThread { get; set; }

        void Cal2.Device.Interfaces.Base.ISolutionDevice.StartPostbackData()
        {
            
        }

        void Cal2.Device.Interfaces.Base.ISolutionDevice.StopDataRecieve()
        {
            
        }

        bool Cal2.Device.Interfaces.Base.ISolutionDevice.IsVirtualed { get { return false; } }

        #region ao initialize communication

        /// <summary>
        /// The supported modes come from CommModes, and SerialPort is offered as the default.
        /// </summary>
        ObservableCollection<CommunicationMode> Cal2.Device.Interfaces.Base.ISolutionDevice.SupportCommModes { get {  return CommModes; } }
        CommunicationMode Cal2.Device.Interfaces.Base.ISolutionDevice.DefaultCommMode { get { return CommunicationMode.SerialPort; } }

        void Cal2.Device.Interfaces.Base.ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            // Builds CommSettings for the chosen transport and stores them on
            // ISolutionDeviceInterface, which must already be set. Open later reads them from
            // there. A mode that matches no branch leaves the earlier settings in place.
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                // An incoming serial configuration replaces the stored one, and a null one keeps
                // the earlier configuration. If neither exists, _SerialPortConfig stays null and
                // reading Baudrate throws NullReferenceException.
                if (_SerialPortConfig == null || config.SerialPortConfig != null)
                {
                    _SerialPortConfig = config.SerialPortConfig;
                }
                // The port name comes from config.SerialPort; baud rate, data bits, stop bits and
                // parity come from the stored serial configuration.
                ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort, _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity);
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                // IPAddress.Parse and int.Parse throw FormatException on malformed address or port
                // text. The settings are built with fixed extra constructor arguments and allow
                // four connect retries.
                SocketCommSettings settings = new SocketCommSettings(System.Net.IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 2500);
                settings.MaxConnectRetryCount = 4;
                ISolutionDeviceInterface.CommSettings = settings;
            }
            else if (config.CommunicationMode == CommunicationMode.USB)
            {
                // Vid and Pid are parsed as hexadecimal 16-bit values; an empty one is passed as 0,
                // an out-of-range one throws in Convert.ToUInt16.
                if (string.IsNullOrEmpty(config.Pid) && string.IsNullOrEmpty(config.Vid) && string.IsNullOrEmpty(config.Location))
                {
                    // With no Vid, Pid or Location at all, the request's serial configuration is
                    // stored as well. USB settings are still built, with 0 for both IDs and the
                    // empty location.
                    _SerialPortConfig = config.SerialPortConfig;
                }
                ISolutionDeviceInterface.CommSettings = new UsbCommSettings(string.IsNullOrEmpty(config.Vid) ? (ushort)0 : Convert.ToUInt16(config.Vid, 16), string.IsNullOrEmpty(config.Pid) ? (ushort)0 : Convert.ToUInt16(config.Pid, 16), config.Location);
            }
            else if (config.CommunicationMode == CommunicationMode.Bluetooth)
            {
                // The MAC text has its colons removed and is parsed as hexadecimal into a UInt64,
                // so six two-digit pairs become one 48-bit value. When IsBLEDevice is false,
                // BLECommSettings in ShortDistance mode are used. When it is true,
                // BLEDCommSettings through BLEDSerialPort in BLEDShortDistance mode are used. Both
                // pass the same two fixed UUID strings and AdvVersion.
                if (!config.IsBLEDevice)
                {
                    BLECommSettings o = new BLECommSettings(UInt64.Parse(config.BLEMacAddress.Replace(":", ""), System.Globalization.NumberStyles.HexNumber), "af661820-d14a-4b21-90f8-54d58f8614f0", "1b6b9415-ff0d-47c2-9444-a5032f727b2d", config.AdvVersion);
                    o.WorkMode = CommMode.ShortDistance;
                    ISolutionDeviceInterface.CommSettings = o;
                }
                else
                {
                    BLEDCommSettings o = new BLEDCommSettings(config.BLEDSerialPort, UInt64.Parse(config.BLEMacAddress.Replace(":", ""), System.Globalization.NumberStyles.HexNumber), "af661820-d14a-4b21-90f8-54d58f8614f0", "1b6b9415-ff0d-47c2-9444-a5032f727b2d", config.AdvVersion);
                    o.WorkMode = CommMode.BLEDShortDistance;
                    ISolutionDeviceInterface.CommSettings = o;
                }
            }
        }


        #endregion

        bool Cal2.Device.Interfaces.Base.ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            bool isMeetRequirement = true;
            // Only one case fails. The requested interfaces include IMultimeter, the UUT type is
            // DMM, a sub type is given, and that sub type is neither DMM_DC nor DMM_AC. Every
            // other combination passes, including a DMM with no sub type.
            if (args.ContainInterface(typeof(Cal2.Device.Interfaces.Electrics.IMultimeter)))
            {
                if (args.UUTType.UUTTypeID == Cal2.Wpf.ModuleBase.UUTType.DMM && args.SubUUTType != null)
                {
                    if(args.SubUUTType.UUTTypeID == Cal2.Wpf.ModuleBase.UUTType.DMM_DC || args.SubUUTType.UUTTypeID == Cal2.Wpf.ModuleBase.UUTType.DMM_AC)
                        isMeetRequirement = true;
                    else
                        isMeetRequirement= false;
                }
            }
            return isMeetRequirement;
            
        }

        bool Cal2.Device.Interfaces.Base.ISolutionDevice.AsOneTypeOf(Type type)
        { 
            // Claims compatibility with exactly four types: IPressureSource, IPressureController,
            // IPressureGauge and IMultimeter. Any other type gives false, including other
            // interfaces this class implements such as IDigitalBarometer.
            if (type == typeof(IPressureSource))
            {
                return true;
            }
            else if (type == typeof(IPressureController))
            {
                return true;
            }
            else if (type == typeof(IPressureGauge))
            {
                return true;
            }
            else if (type == typeof(Cal2.Device.Interfaces.Electrics.IMultimeter))
            {
                return true;
            }
            else
                return false;
        }

        bool Cal2.Device.Interfaces.Base.ISolutionDevice.AsDeviceHost(string deviceID)
        {
            // Only the exact, case-sensitive ID "ConSTP22" is accepted as a host. A null deviceID
            // throws NullReferenceException.
            if (deviceID.Equals("ConSTP22"))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        int Cal2.Device.Interfaces.Base.IDevice.DeviceAddress
        {
            // The address is fixed. SupportDeviceAddress is false and SetDeviceAddress ignores its
            // argument, so addressing cannot be configured.
            get { return 255; }
        }

        bool Cal2.Device.Interfaces.Base.IDevice.SupportDeviceAddress
        {
            get { return false; }
        }

        void Cal2.Device.Interfaces.Base.IDevice.SetDeviceAddress(int deviceAddress)
        {
        }

        bool Cal2.Device.Interfaces.Base.IDevice.SupportConfigUsbLocation
        {
            get
            {
                return true;
            }
        }

        BaseDevice Cal2.Device.Interfaces.Base.IDevice.DeviceCommInstance
        {
            // Exposes the concrete comm object through the base-typed IDevice view, reflecting
            // whichever object Open created last.
            get { return this.DeviceCommInstance; }
        }

        CommSettings Cal2.Device.Interfaces.Base.IDevice.CommSettings
        {
            get
            {
                return this.CommSettings;
            }
            set
            {
                this.CommSettings = value;
            }
        }

        bool Cal2.Device.Interfaces.Base.IDevice.Online
        {
            // Mirrors the comm object's Connected flag, and throws NullReferenceException if Open
            // has never created one.
            get { return this.DeviceCommInstance.Connected; }
        }

        bool Cal2.Device.Interfaces.Base.IDevice.Enabled
        {
            get
            {
                // Enabled is stored on the comm object itself, so a value set before Open is not
                // carried to the new object Open creates.
                return DeviceCommInstance.Enabled;
            }
            set
            {
                DeviceCommInstance.Enabled = value;
            }
        }

        bool Cal2.Device.Interfaces.Base.IDevice.Open()
        {
            // Settings must come from InitializeCommunication first. This check sits outside the
            // try block, so its exception reaches the caller instead of being logged.
            if (this.ISolutionDeviceInterface.CommSettings == null)
            {
                throw new Cal2.Exceptions.MissingCommSettingException("please set communication parameter before connecting");
            }
            try
            {
                // A connected earlier comm object is closed and then replaced. A DataReceived
                // handler attached to the old transport is not carried over, so
                // RegisterAsyncReceivedHandler must be called again after Open.
                if (this.DeviceCommInstance != null && this.DeviceCommInstance.Connected)
                {
                    this.DeviceCommInstance.Close();
                }
                this.DeviceCommInstance = new Selbera.Comm.Devices.PGC2Device(this.ISolutionDeviceInterface.CommSettings);
                // HighDistance, ShortDistance and BLEDShortDistance work modes get
                // ReceiveIdleTimeOut 500 and RequestTimeOut 2000. Other modes keep the policy
                // defaults.
                if (this.DeviceCommInstance.CommInstance.Settings.WorkMode == CommMode.HighDistance)
                {
                    //判断此时的通讯是否是蓝牙的的通讯，若是则修改心跳时间和超时时间
                    this.DeviceCommInstance.Policy.ReceiveIdleTimeOut = 500;
                    this.DeviceCommInstance.Policy.RequestTimeOut = 2000;
                }
                if (this.DeviceCommInstance.CommInstance.Settings.WorkMode == CommMode.ShortDistance || this.DeviceCommInstance.CommInstance.Settings.WorkMode == CommMode.BLEDShortDistance)
                {
                    //判断此时的通讯是否是蓝牙的的通讯，若是则修改心跳时间和超时时间
                    this.DeviceCommInstance.Policy.ReceiveIdleTimeOut = 500;
                    this.DeviceCommInstance.Policy.RequestTimeOut = 2000;
                }
                // Two retries are set before opening. Any exception from construction, policy
                // setup or Open is logged and turned into false.
                this.DeviceCommInstance.RetryCount = 2;
                return this.DeviceCommInstance.Open();
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }

        void Cal2.Device.Interfaces.Base.IDevice.OnBeforeClose()
        {
        }

        void Cal2.Device.Interfaces.Base.IDevice.Close()
        {
            // Needs an existing comm object and does not clear DeviceCommInstance, so later calls
            // still reach the closed object.
            this.DeviceCommInstance.Close();
        }

        bool Cal2.Device.Interfaces.Base.IDevice.IsASyncReceived
        {
            get { return IsASyncReceived; }
        }

        bool Cal2.Device.Interfaces.Base.IDevice.IsHandlingAsyncMessage
        {
            get { return IsHandlingAsyncMessage; }
        }

        void Cal2.Device.Interfaces.Base.IDevice.RegisterAsyncReceivedHandler()
        {
            // The flag is set before subscribing, and the handler is attached to the transport of
            // the comm object that is current at this moment.
            IsASyncReceived = true;
            ISolutionDeviceInterface.DeviceCommInstance
                .CommInstance.DataReceived += new DataReceivedEventHandler(CommInstance_DataReceived);
        }

        /// <summary>
        /// Reads whatever the transport has buffered, puts the unterminated text from MemoryStr in
        /// front of it, and splits the result on '\0' into frames. It acts only while the device is
        /// enabled, async receive is registered, and no other call is already inside.
        /// </summary>
        private void CommInstance_DataReceived()
        {
            if (!ISolutionDeviceInterface.Enabled)
                return;
            if (!ISolutionDeviceInterface.IsASyncReceived)
                return;
            if (ISolutionDeviceInterface.IsHandlingAsyncMessage)
                return;
            try
            {
                IsHandlingAsyncMessage = true;

                string response = this.MemoryStr;
                // When nothing is available, response starts from MemoryStr and falls into the
                // else branch below, which keeps the partial frame held there.
                if (ISolutionDeviceInterface.DeviceCommInstance.CommInstance.Available > 0)
                {
                    byte[] buf = null;
                    int transCount = ISolutionDeviceInterface.DeviceCommInstance.CommInstance.Read(out buf);
                    if (transCount > 0)
                    {
                        // Bytes are decoded with the transport's configured Encoding. MemoryStr is
                        // cleared once its text is merged, so that text is not prefixed twice.
                        response = ISolutionDeviceInterface.DeviceCommInstance.CommInstance.Settings.Encoding.GetString(buf);
                        response = this.MemoryStr + response;
                        //清空memory判断标志
                        this.MemoryStr = string.Empty;
                    }
                    else
                    {
                        response = this.MemoryStr;
                    }
                }

                if (response.Contains("\0"))
                {
                    string responseSngl = string.Empty;
                    // Everything after the last '\0' is kept for the next chunk. Example:
                    // MemoryStr "AB" plus the read "CD\0EF" gives "ABCD\0EF", split into "ABCD"
                    // and "EF". "EF" is kept and "ABCD" is handled as a frame. Text that ends in
                    // '\0' leaves MemoryStr empty.
                    string[] arrStr = response.Split('\0');
                    this.MemoryStr = arrStr[arrStr.Length - 1];

                    for (int i = 0; i < arrStr.Length - 1; i++)
                    {
                        responseSngl = arrStr[i];
                        // Frames shorter than 32 characters are skipped, so "ABCD" above raises
                        // nothing. Each longer frame raises OnInstrumentComm with a one-element
                        // list when a handler is attached.
                        if (responseSngl.Length < 32)
                        {
                            continue;
                        }
                        Pressure val = Cal2.MetrologyBase.Pressure.Empty;
                        if (this.OnInstrumentComm != null)
                        {
                            this.OnInstrumentComm(this, new List<MeasureValueBase>() { val });
                        }
                    }
                }
                else
                {
                    // Without any '\0', the whole text is held, so it keeps growing until a
                    // terminator arrives.
                    this.MemoryStr = response;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown, and the finally block always clears the
                // reentrancy flag.
                Cal2Logger.Instance.Exception(ex);
            }
            finally
            {
                IsHandlingAsyncMessage = false;
            }
        }

        void Cal2.Device.Interfaces.Base.IDevice.UnRegisiterAsyncReceivedHandler()
        {
            // Removing a newly built delegate works because delegate equality compares target and
            // method. The flag is cleared only after unsubscribing.
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= new DataReceivedEventHandler(CommInstance_DataReceived);
            IsASyncReceived = false;
        }

        #region Implementation of IInstallDriver


        USBDeviceStatus Cal2.Device.Interfaces.Base.IInstallDriver.GetDeviceStatus()
        {
            // Status, automatic install and manual install all go to the lazily created
            // DriverInstaller.
            return this.DriverInstaller.GetDeviceStatus();
        }

        /// <summary>
        /// device support auto install direver
        /// </summary>
        bool Cal2.Device.Interfaces.Base.IInstallDriver.EnableAutoInstallDriver
        {
            get { return true; }
        }

        /// <summary>
        /// Automaticaly install driver.
        /// </summary>
        /// <returns>true - sucessfull  
        /// false - failed
        /// </returns>
        bool Cal2.Device.Interfaces.Base.IInstallDriver.AutoInstallDriver()
        {
            return this.DriverInstaller.AutoInstallDriver();
        }

        /// <summary>
        /// Manually install driver ,no return
        /// </summary>
        void Cal2.Device.Interfaces.Base.IInstallDriver.ManualInstallDriver()
        {
            this.DriverInstaller.ManualInstallDriver();
        }

        #endregion


        #endregion

        #region user calibration for module  

        /// <summary>
        /// Capability flags reported through IPressureModuleUserCalibration. Only
        /// _IsSupportCancelZero is ever changed, by UserCalibraionInitialize; the other two stay
        /// false.
        /// </summary>
        private bool _IsSupportWriteDirect = false;
        private bool _IsSupportCancelZero = false;
        private bool _IsSupportGetHistoryCalibraionData = false;

        bool IPressureModuleUserCalibration.IsSupportWriteDirect => _IsSupportWriteDirect;

        bool IPressureModuleUserCalibration.IsSupportCancelZero => _IsSupportCancelZero;

        bool IPressureModuleUserCalibration.IsSupportGetHistoryCalibraionData => _IsSupportGetHistoryCalibraionData;

        bool IPressureModuleUserCalibration.UserCalibraionInitialize()
        {
            lock (Lock)
            {
                // Cancel-zero support is turned on for any pressure type other than Absolute. When
                // the range query fails, the flag keeps its earlier value and the method still
                // returns true.
                var ack = this.DeviceCommInstance.FW_IPM.GetPressureRangeDetailedInfo();
                if (ack != null && ack.IsCorrect)
                {
                    _IsSupportCancelZero = ack.Result.Type != Selbera.Comm.Data.Common.PressureType.Absolute;
                }
                return true;
            }
        }

        bool IPressureModuleUserCalibration.RestoreCalibrationData()
        {
            lock (Lock)
            {
                try
                {
                    // Resets the module's user calibration. As in the other module calibration
                    // calls below, exceptions are logged and give false.
                    return this.DeviceCommInstance.FW_IPM.PCal_UserReset().IsCorrect;
                }
                catch(System.Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return false;
                }
            }
        }

        bool IPressureModuleUserCalibration.CancleZero()
        {
            lock (Lock)
            {
                try
                {
                    return this.DeviceCommInstance.FW_IPM.CanclePressureZero().IsCorrect;
                }
                catch (System.Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return false;
                }
            }
        }

        bool IPressureModuleUserCalibration.AbsModuleZero(PressureCalibrationPointData calData)
        {
            lock (Lock)
            {
                try
                {
                    // Rejects a point lacking a reference or actual value. Only the reference
                    // value and its parsed unit are sent to the absolute zero command.
                    if (calData == null || calData.ActualValue == null || calData.ReferenceValue == null)
                        return false;
                    return this.DeviceCommInstance.FW_IPM.AbsolutePressureZero(new Selbera.Comm.Data.DPSEX.DPS_EXPressureData(calData.ReferenceValue.Value, Selbera.Domain.Unit.Parse(calData.StrUnit))).IsCorrect;
                }
                catch (System.Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return false;
                }
            }
        }

        PressureCalibrationData IPressureModuleUserCalibration.GetCalibraionData()
        {
            lock (Lock)
            {
                try
                {
                    // Calibration is read only when the state reports that user calibration is in
                    // effect. An item count other than two or three gives null.
                    var pcs = this.DeviceCommInstance.FW_IPM.PCAL_GetState();
                    if (pcs.IsCorrect && pcs.Result.IsUCal)
                    {
                        int count = pcs.Result.CalItemCount;
                        if (count != 3 && count != 2)
                        {
                            return null;
                        }
                        PressureCalibrationData data = new PressureCalibrationData();
                        //date
                        var datestr = this.DeviceCommInstance.FW_IPM.PCal_GetUserDate();
                        if (datestr.IsCorrect && !string.IsNullOrEmpty(datestr.Result))
                        {
                            // Date text that DateTime.TryParse cannot read under the current
                            // culture leaves CalibrationDate unset. SaveAndCancelCalibraion writes
                            // the date in yyyy/MM/dd form.
                            System.DateTime dt = System.DateTime.MinValue;
                            if (System.DateTime.TryParse(datestr.Result, out dt))
                            {
                                data.CalibrationDate = dt;
                            }
                        }
                        data.Datas = new System.Collections.ObjectModel.ObservableCollection<PressureCalibrationPointData>();
                        // The item order matches SetCalibrationData. With 2 items, index 1 is
                        // LOW_POINT and 2 is HIGH_POINT. With 3 items, 1 is ZERO_POINT, 2 is
                        // LOW_POINT and 3 is HIGH_POINT. A point whose read fails is left out, and
                        // the rest keep their original indexes.
                        for (int i = 1; i <= count; i++)
                        {
                            var item = Selbera.Comm.Data.Common.PressureCalItem.LOW_POINT;
                            if (count == 2)
                            {
                                if(i == 1)
                                {
                                    item = Selbera.Comm.Data.Common.PressureCalItem.LOW_POINT;
                                }
                                else if(i==2)
                                {
                                    item = Selbera.Comm.Data.Common.PressureCalItem.HIGH_POINT;
                                }
                            }
                            else
                            {
                                if (i == 1)
                                {
                                    item = Selbera.Comm.Data.Common.PressureCalItem.ZERO_POINT;
                                }
                                if (i == 2)
                                {
                                    item = Selbera.Comm.Data.Common.PressureCalItem.LOW_POINT;
                                }
                                if (i == 3)
                                {
                                    item = Selbera.Comm.Data.Common.PressureCalItem.HIGH_POINT;
                                }
                            }
                            var val = this.DeviceCommInstance.FW_IPM.PCal_GetUserPoint(item);
                            if (val.IsCorrect)
                            {
                                data.Datas.Add(new PressureCalibrationPointData()
                                {
                                    Index = i,
                                    ReferenceValue = val.Result.StandardValue,
                                    ActualValue = val.Result.MeasureValue,
                                    StrUnit = val.Result.Unit.Display
                                });
                            }
                        }
                        // Even when every point read fails, a record with an empty Datas list is
                        // returned rather than null.
                        return data;
                    }
                }
                catch (System.Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
                return null;
            }
        }

        List<PressureModuleCalibrationType> IPressureModuleUserCalibration.GetSupportedCalibrationType()
        {
            // Absolute modules offer multi-point and single-point calibration; every other type,
            // and a failed range query, gets multi-point only.
            var pr = this.DeviceCommInstance.FW_IPM.GetPressureRangeDetailedInfo();
            if(pr.IsCorrect && pr.Result.Type == Selbera.Comm.Data.Common.PressureType.Absolute)
            {
                return new List<PressureModuleCalibrationType>()
                {
                    PressureModuleCalibrationType.MultiPoint,
                    PressureModuleCalibrationType.SinglePoint
                };
            }
            else
            {
                return new List<PressureModuleCalibrationType>()
                {
                    PressureModuleCalibrationType.MultiPoint
                };
            }
        }

        List<PressureCalibrationPointData> IPressureModuleUserCalibration.GetDefaultCalibrationPoints(PressureModuleCalibrationType type)
        {
            lock (Lock)
            {
                try
                {
                    // Defaults depend on the module's range. An empty range, a failed query or any
                    // exception gives an empty list.
                    var pr = this.DeviceCommInstance.FW_IPM.GetPressureRangeDetailedInfo();
                    if (pr.IsCorrect && !pr.Result.Range.IsEmpty())
                    {
                        var absRange = pr.Result.Range;
                        if (type == PressureModuleCalibrationType.MultiPoint)
                        {
                            var prs = new List<Selbera.Domain.Mechanics.PressureRange>() { absRange };
                            if (prs.Count > 0)
                            {
                                // The helper returns default points in kPa for this range and
                                // pressure type. Each point is converted to the range's own unit,
                                // used as both set point and reference, and numbered from 1.
                                var defs = Cal2.Device.Base.PressureCalibrationPointHelper.GetDefaultCalibrationPointsWithkPa(prs, pr.Result.Type);
                                var vs = new List<PressureCalibrationPointData>();
                                for (int i = 1; i <= defs.Count; i++)
                                {
                                    double val = UnitConverter.TransferUnit(defs[i - 1], PressureUnit.kPa, absRange.Unit.ToACal());
                                    vs.Add(new PressureCalibrationPointData()
                                    {
                                        Index = i,
                                        SetPointValue = val,
                                        ReferenceValue = val,
                                        StrUnit = absRange.Unit.Display
                                    });
                                }
                                return vs;
                            }
                        }
                        else
                        {
                            // The single-point default is 100 kPa expressed in the range's unit,
                            // so a range in MPa gets 0.1 and a range in bar gets 1.
                            double valk = 100;
                            double v = UnitConverter.TransferUnit(valk, PressureUnit.kPa, absRange.Unit.ToACal());
                            return new List<PressureCalibrationPointData>()
                            {
                                new PressureCalibrationPointData(){Index=1,SetPointValue=v,ReferenceValue=v,StrUnit=absRange.Unit.Display}
                            };
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
                return new List<PressureCalibrationPointData>();
            }
        }

        Pressure IPressureModuleUserCalibration.GetOriginalValue()
        {
            lock (Lock)
            {
                try
                {
                    // Returns the MeasureValue of PCal_GetValidateBeforeData with its Display unit
                    // text. A failed or null result, or an exception, gives Pressure.Empty.
                    var ack = this.DeviceCommInstance.FW_IPM.PCal_GetValidateBeforeData();
                    if (ack.IsCorrect && ack.Result != null)
                    {
                        double v = ack.Result.MeasureValue;
                        Selbera.Domain.Unit u = ack.Result.Unit;
                        return new Pressure(v, u.Display);
                    }
                    return Pressure.Empty;
                }
                catch (System.Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return Pressure.Empty;
                }
            }

        }

        bool IPressureModuleUserCalibration.StartCalibration(int pointCount)
        {
            lock (Lock)
            {
                try
                {
                    // Any session still open on the module is cancelled first and that result is
                    // ignored. Only the acknowledgement of the start decides the return value.
                    this.DeviceCommInstance.FW_IPM.PCal_UserCancel();
                    return this.DeviceCommInstance.FW_IPM.PCal_UserStart().IsCorrect;
                }
                catch (System.Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return false;
                }
            }
        }

        bool IPressureModuleUserCalibration.SetCalibrationData(PressureCalibrationPointData calData, int pointsCount)
        {
            // The null check runs before the lock is taken, so incomplete points are rejected
            // without touching the instrument.
            if (calData == null || calData.ActualValue == null || calData.ReferenceValue == null)
                return false;
            lock (Lock)
            {
                try
                {
                    // pointsCount selects the item mapping. With 2, Index 1 is LOW_POINT and 2 is
                    // HIGH_POINT, and 3 is rejected by the default case. With 3, indexes 1 to 3
                    // map to ZERO_POINT, LOW_POINT and HIGH_POINT. Example: Index 2 of 3 writes
                    // LOW_POINT.
                    if (pointsCount != 3 && pointsCount != 2)
                    {
                        return false;
                    }
                    if (calData.Index < 1 || calData.Index > 3)
                    {
                        return false;
                    }
                    var item = Selbera.Comm.Data.Common.PressureCalItem.LOW_POINT;
                    if (pointsCount == 2)
                    {
                        switch (calData.Index)
                        {
                            case 1:
                                {
                                    item = Selbera.Comm.Data.Common.PressureCalItem.LOW_POINT;
                                    break;
                                }
                            case 2:
                                {
                                    item = Selbera.Comm.Data.Common.PressureCalItem.HIGH_POINT;
                                    break;
                                }
                            default:
                                {
                                    return false;
                                }
                        }
                    }
                    else
                    {
                        switch (calData.Index)
                        {
                            case 1:
                                {
                                    item = Selbera.Comm.Data.Common.PressureCalItem.ZERO_POINT;
                                    break;
                                }
                            case 2:
                                {
                                    item = Selbera.Comm.Data.Common.PressureCalItem.LOW_POINT;
                                    break;
                                }
                            case 3:
                                {
                                    item = Selbera.Comm.Data.Common.PressureCalItem.HIGH_POINT;
                                    break;
                                }
                            default:
                                {
                                    return false;
                                }
                        }
                    }
                    // The actual value goes to MeasureValue and the reference to StandardValue,
                    // both in the unit parsed from StrUnit.
                    var data = new Selbera.Comm.Data.DPGW.PressureCalData()
                    {
                        CalItem = item,
                        MeasureValue = calData.ActualValue.Value,
                        StandardValue = calData.ReferenceValue.Value,
                        Unit = Selbera.Domain.Unit.Parse(calData.StrUnit)
                    };
                    return this.DeviceCommInstance.FW_IPM.PCal_SetUserPoint(data).IsCorrect;
                }
                catch (System.Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return false;
                }
            }
        }

        bool IPressureModuleUserCalibration.SaveAndCancelCalibraion(System.DateTime lastCalDate, System.DateTime nextCalDate)
        {
            lock (Lock)
            {
                try
                {
                    // The save comes first, and lastCalDate is written only if the module
                    // acknowledges it. The date is formatted yyyy/MM/dd with the invariant
                    // culture, so its separators do not follow the machine's locale. The result of
                    // the date write does not change the returned true.
                    var ack = this.DeviceCommInstance.FW_IPM.PCal_UserSave();
                    if (ack.IsCorrect)
                    {
                        this.DeviceCommInstance.FW_IPM.PCal_SetUserDate(lastCalDate.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture));
                        return true;
                    }
                }
                catch (System.Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
                return false;
            }
        }

        bool IPressureModuleUserCalibration.CancelCalibration()
        {
            lock (Lock)
            {
                try
                {
                    // Discards the module's calibration session; exceptions are logged and give
                    // false.
                    return this.DeviceCommInstance.FW_IPM.PCal_UserCancel().IsCorrect;
                }
                catch (System.Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return false;
                }
            }
        }

        bool IPressureModuleUserCalibration.SetCalibrationDate(System.DateTime lastCalDate, System.DateTime nextCalDate)
        {
            lock (Lock)
            {
                // Writes lastCalDate in the same invariant yyyy/MM/dd format that
                // SaveAndCancelCalibraion uses. The result is the instrument's acknowledgement,
                // and nothing here catches exceptions.
                return this.DeviceCommInstance.FW_IPM.PCal_SetUserDate(lastCalDate.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture)).IsCorrect;
            }
        }


        #endregion
    }
}
