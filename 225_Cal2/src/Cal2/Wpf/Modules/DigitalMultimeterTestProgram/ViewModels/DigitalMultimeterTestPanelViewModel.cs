/*
 * Drives one digital-multimeter unit-under-test panel in an electrical calibration run. It builds
 * the gear test items and the port list from the unit's calibration profile, connects to the meter
 * on a worker thread, then polls its reading on a second background thread. The poller writes
 * UUTValue, UUTValueString and a DataCollector, which AutoReadValue later scans for a stable
 * reading near the set point. SetMeasureGear and SetDefaultGear switch the meter's range and the
 * digits the poller formats with. CloseReadUUTLiveData stops the poller and releases the meter,
 * and runs before any reconnect.
 */
using Cal2.Core.Extensions;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Electrical;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Electrical;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Electrical;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Multimeter;
using Cal2.DomainModel.Temperatures;
using Cal2.Core;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Electrical;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.DigitalMultimeterTestProgram.Model;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels.Electrical;
using Cal2.Wpf.Modules.UUT.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;

using Selbera.Domain.Electricity;
using Voltage = Cal2.MetrologyBase.Electricity.Voltage;
using Resistance = Cal2.MetrologyBase.Electricity.Resistance;

namespace Cal2.Wpf.Modules.DigitalMultimeterTestProgram.ViewModels
{
    public class DigitalMultimeterTestPanelViewModel : ElectricalUUTTestPanelViewModelBase
    {
        /// <summary>
        /// Background thread running ReadUUTLiveData. It is null when no polling is active, and
        /// CloseReadUUTLiveData aborts it and clears it.
        /// </summary>
        protected Thread uutLiveDataThread;

        private ObservableCollection<DigitalMultimeterTestItem> _TestItems;
        public ObservableCollection<DigitalMultimeterTestItem> TestItems
        {
            get
            {
                return this._TestItems;
            }
            set
            {
                base.SetPropertyValue<ObservableCollection<DigitalMultimeterTestItem>>(ref this._TestItems, value, "TestItems");
            }
        }

        private int _CurrentGearIndex = 0;
        /// <summary>
        /// Setting an index that differs from the current one also selects TestItems[index], but
        /// only when the index lies inside the list. Negative or out-of-range values are only
        /// stored.
        /// </summary>
        public int CurrentGearIndex
        {
            get
            {
                return _CurrentGearIndex;
            }
            set
            {
                if (base.SetPropertyValue<int>(ref _CurrentGearIndex, value, "CurrentGearIndex"))
                {
                    if (TestItems != null && _CurrentGearIndex >= 0 && _CurrentGearIndex < TestItems.Count)
                    {
                        SelectedTestItem = TestItems[value];
                    }
                }
            }
        }
        private DigitalMultimeterTestItem _SelectedTestItem = null;
        public DigitalMultimeterTestItem SelectedTestItem
        {
            get { return this._SelectedTestItem; }
            set { base.SetPropertyValue<DigitalMultimeterTestItem>(ref this._SelectedTestItem, value, "SelectedTestItem"); }
        }

        private SetPointDataBase _CurrentSetPointData = null;
        public SetPointDataBase CurrentSetPointData
        {
            get { return this._CurrentSetPointData; }
            set
            {
                base.SetPropertyValue<SetPointDataBase>(ref this._CurrentSetPointData, value, "CurrentSetPointData");
                // Every new current set point also becomes the selected one, so the two stay in
                // step whenever this setter is used.
                SelectedSetPointData = value;
            }
        }

        private ObservableCollection<MultimeterPortModel> _Ports;
        public ObservableCollection<MultimeterPortModel> Ports
        {
            get
            {
                return _Ports;
            }
            set
            {
                SetPropertyValue(ref _Ports, value, () => Ports);
            }
        }

        private SetPointDataBase _SelectedSetPointData = null;
        public SetPointDataBase SelectedSetPointData
        {
            get { return this._SelectedSetPointData; }
            set { base.SetPropertyValue<SetPointDataBase>(ref this._SelectedSetPointData, value, "SelectedSetPointData"); }
        }       

        private bool _IsManual = false;
        public bool IsManual
        {
            get { return this._IsManual; }
            set { base.SetPropertyValue<bool>(ref this._IsManual, value, "IsManual"); }
        }

        /// <summary>
        /// Connection state reported by the connect and setup code: OnConnection, NotConfigured,
        /// Connected or ConnectionFailed.
        /// </summary>
        private CommunicatibleDeviceConnectStatus _DUTConnectStatus;
        public CommunicatibleDeviceConnectStatus DUTConnectStatus
        {
            get
            {
                return this._DUTConnectStatus;
            }
            set
            {
                SetPropertyValue(ref _DUTConnectStatus, value, () => DUTConnectStatus);
            }
        }

        /// <summary>
        /// Meter connection the poller reads from. It is set only after Open and IsExist succeed,
        /// and CloseReadUUTLiveData clears it.
        /// </summary>
        private DomainModel.TestConfiguration.ConfigurableDevice _WorkingDigitalMultimeterGauge;
        public DomainModel.TestConfiguration.ConfigurableDevice WorkingDigitalMultimeterGauge
        {
            get
            {
                return _WorkingDigitalMultimeterGauge;
            }
            set
            {
                SetPropertyValue(ref _WorkingDigitalMultimeterGauge, value, () => WorkingDigitalMultimeterGauge);
            }
        }
        private DigitalMultimeterCommunicationConfig _CurrentModeConfig;
        public DigitalMultimeterCommunicationConfig CurrentModeConfig
        {
            get
            {
                return this._CurrentModeConfig;
            }
            set
            {
                SetPropertyValue(ref _CurrentModeConfig, value, () => CurrentModeConfig);
            }
        }

        private MultimeterModel _Model;
        public MultimeterModel Model
        {
            get
            {
                return this._Model;
            }
            set
            {
                SetPropertyValue(ref this._Model, value, () => this.Model);
            }
        }

        /// <summary>
        /// Decimal places used to format readings. SetMeasureGear takes them from the range, and
        /// SetDefaultGear takes them from Model.DisplayBits.
        /// </summary>
        private int digits = 4;
        /// <summary>
        /// Holds the recent polled readings. AutoReadValue treats the meter as stable only when
        /// every item in its DataList is near the set point.
        /// </summary>
        private MetrologyBase.DataCollector dataCollector = new MetrologyBase.DataCollector(0, 3);

        /// <summary>
        /// UUT panel
        /// </summary>
        /// <param name="ptpViewModel"></param>
        public DigitalMultimeterTestPanelViewModel(UUTBaseInfo uutInfo,
            DomainModel.TestConfiguration.TestProgram.TestProgramConfiguration testConfig,
            Cal2.Wpf.Modules.TestProgramBase.ViewModels.Electrical.ElectricalTestProgramBaseViewModel ptpViewModel)
            : base(uutInfo, testConfig, ptpViewModel)
        {
            // Dashes are the placeholder shown whenever no valid reading exists.
            UUTValueString = "-----";
        }

        public override void InitializeTestData()
        {
            // Starts a fresh result record with a new ID and clears the calibration record, so a
            // re-initialized panel never mixes with earlier results.
            UUTTestData = new JJF1587_2016TestData(UUTInfo, this.UUTInfo.DUTProfile);
            UUTTestData.ID = Cal2Guid.NewGuid();
            CalRecord = null;

            TestItems?.Clear();
            TestItems = new ObservableCollection<DigitalMultimeterTestItem>();
            Ports = new ObservableCollection<MultimeterPortModel>();

            // Without a multimeter profile that has gear profiles, the panel keeps empty item and
            // port lists.
            DigitalMultimeterCalibrationProfile profile = UUTInfo.DUTProfile as DigitalMultimeterCalibrationProfile;
            if (profile?.Model?.GearProfiles is not null)
            {
                // IsManual depends only on the sub-type ID of a DigitalMultimeterInfo. Any other
                // info type counts as not manual.
                if (UUTInfo is DigitalMultimeterInfo)
                    IsManual = (UUTInfo as DigitalMultimeterInfo).SubUUTType.UUTTypeID == 70001020;
                else
                    IsManual = false;

                // One indicator test item is made per gear profile, in profile order, so TestItems
                // indices follow gear order for CurrentGearIndex.
                foreach (MultimeterGearProfile dp in profile.Model.GearProfiles)
                {
                    DigitalMultimeterTestItem testItem = new DigitalMultimeterTestItem(UUTTestData as JJF1587_2016TestData, true, dp);
                    TestItems.Add(testItem);
                }

                // When the model has a communication interface, the port list comes from
                // instantiating the named library type and asking its port line for ports. If the
                // type cannot be loaded or has no port line, the list stays empty here.
                if (profile.Model.CommunicableInterfaceType == ComunicationInterfaceType.Exist)
                {
                    Type changerType = Type.GetType(profile.Model.CommunicableModel.CommunicationLibrary);
                    if (changerType != null)
                    {
                        ISolutionDevice device = Activator.CreateInstance(changerType) as ISolutionDevice;
                        if (device is IMultimeterPortLine line)
                        {
                            foreach (MultimeterPort port in line.GetMultimeterPorts())
                            {
                                Ports.Add(new MultimeterPortModel(port));
                            }
                        }
                    }
                }
                // Fallback when the driver gave no ports: only profile ports marked IsSelected are
                // added, each through MultimeterPortModel.Clone.
                if (Ports.Count == 0)
                {
                    foreach (MultimeterPortModel port in profile.Model?.Ports)
                    {
                        if (port.IsSelected)
                            Ports.Add(MultimeterPortModel.Clone(port));
                    }
                }

                // The appearance check is appended after all gear items and starts checked.
                TestItems.Add(new DigitalMultimeterTestItem(UUTTestData as JJF1587_2016TestData)
                {
                    OtherTestItem = new TestResultItemWithBool("AppearanceCheck") { IsCheck = true },
                    OtherTestItemName = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_APPEARANCE"),
                });
            }
        }        

        public override void InitialUUTPanelCommunication()
        {
            // Any earlier poller and meter connection are released first, so a reconnect never
            // leaves two threads reading one device.
            CloseReadUUTLiveData();

            if (Model?.CommunicableModel != null)
            {
                // All connection work runs on a background thread. Results come back only through
                // WorkingDigitalMultimeterGauge and DUTConnectStatus.
                Thread thread = new Thread(new ThreadStart(() =>
                {
                    //find deivce in software
                    Type changerType = Type.GetType(Model.CommunicableModel.CommunicationLibrary);
                    if (changerType != null)
                    {
                        ISolutionDevice device = Activator.CreateInstance(changerType) as ISolutionDevice;
                        DomainModel.TestConfiguration.ConfigurableDevice newDevice = new DomainModel.TestConfiguration.ConfigurableDevice();
                        newDevice.CommInstance = device;
                        if (device != null)
                        {
                            try
                            {
                                // With no communication configuration for the current mode,
                                // nothing is opened, and the finally block disposes the device.
                                CommunicationConfiguration communicationConfig = CurrentModeConfig?.GetCommunicationConfiguration();
                                if (communicationConfig != null)
                                {
                                    device.InitializeCommunication(communicationConfig);
                                    try
                                    {
                                        if (device.Open())
                                        {
                                            // The device is kept only if it opens, is an
                                            // IMultimeter and reports that it exists. Otherwise it
                                            // is closed at once.
                                            if (device is IMultimeter && device.IsExist())
                                            {
                                                WorkingDigitalMultimeterGauge = newDevice;
                                                WorkingDigitalMultimeterGauge.CurrentCommunicationConfig = communicationConfig;
                                            }
                                            else
                                                device.Close();
                                        }
                                        else
                                            device.Close();
                                    }
                                    catch (Exception ex)
                                    {
                                        Cal2Logger.Instance.Exception(ex);
                                        DUTConnectStatus = CommunicatibleDeviceConnectStatus.ConnectionFailed;
                                        device.Close();
                                    }
                                }
                            }
                            finally
                            {
                                // Ownership rule: any device that did not become the working gauge
                                // is disposed here, on normal paths and after exceptions alike.
                                if (WorkingDigitalMultimeterGauge != newDevice)
                                    device.Dispose();
                            }
                        }
                    }

                    // In system test mode, reading setup continues with no real meter so the
                    // simulated poller can run.
                    if (WorkingDigitalMultimeterGauge is not null || Device.Base.SystemTestDevice.IsTestMode)
                    {
                        // Connected is set here only when setup returned true and a poller thread
                        // exists. A NotConfigured or ConnectionFailed status set during setup is
                        // left unchanged.
                        if (InitializeUUTReadingDevice() && uutLiveDataThread != null)
                            DUTConnectStatus = CommunicatibleDeviceConnectStatus.Connected;
                    }
                    else//设备连接失败
                    {
                        DUTConnectStatus = CommunicatibleDeviceConnectStatus.ConnectionFailed;
                    }
                }));
                thread.IsBackground = true;
                thread.Start();
            }
        }

        private bool InitializeUUTReadingDevice()
        {
            try
            {
                // OnConnection is shown while setup runs. Every exit replaces it with
                // NotConfigured, Connected or ConnectionFailed.
                DUTConnectStatus = CommunicatibleDeviceConnectStatus.OnConnection;
                if (CurrentModeConfig?.GetCommunicationConfiguration() is null)
                {
                    DUTConnectStatus = CommunicatibleDeviceConnectStatus.NotConfigured;
                    return false;
                }
                    
                // The meter counts as usable in test mode, when its underlying comm instance is
                // already connected, or when Open succeeds now. Because of short-circuiting, Open
                // is tried only when neither earlier condition holds.
                if ((Device.Base.SystemTestDevice.IsTestMode || 
                    (WorkingDigitalMultimeterGauge.CommInstance.DeviceCommInstance != null && WorkingDigitalMultimeterGauge.CommInstance.DeviceCommInstance.Connected)) 
                    || WorkingDigitalMultimeterGauge.CommInstance.Open())
                {
                    if (!Device.Base.SystemTestDevice.IsTestMode)
                    {
                        // A real meter is first put on its default range, so readings start from a
                        // known gear.
                        SetDefaultGear();
                    }
                    uutLiveDataThread = new Thread(new ThreadStart(ReadUUTLiveData));
                    uutLiveDataThread.IsBackground = true;
                    // The poller takes the culture LanguageHelper assigns to non-UI threads, so
                    // formatted readings follow the application language.
                    LanguageHelper.Instance.SetNonUIThreadCulture(uutLiveDataThread);
                    uutLiveDataThread.Start();
                    DUTConnectStatus = CommunicatibleDeviceConnectStatus.Connected;
                }
                else
                {
                    DUTConnectStatus = CommunicatibleDeviceConnectStatus.ConnectionFailed;
                }
                // True means only that a configuration existed and no exception occurred. A failed
                // open still returns true, with ConnectionFailed left in DUTConnectStatus.
                return true;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                DUTConnectStatus = CommunicatibleDeviceConnectStatus.ConnectionFailed;
                return false;
            }
        }

        private void ReadUUTLiveData()
        {
            // Loops until an abort or a UserException ends it, one pass every 300 ms.
            while (true)
            {
                Thread.Sleep(300);
                try
                {
                    if (Device.Base.SystemTestDevice.IsTestMode)
                    {
                        // Test mode simulates readings between 100 and 100.01. For example,
                        // NextDouble 0.5 gives 100.005, rounded to four places.
                        Random rdnumber = new Random(DateTime.Now.Millisecond);
                        double Value = Math.Round(100 + rdnumber.NextDouble() * 0.01, 4);
                        UUTValue = Value;

                        if (double.IsNaN(Value))
                            UUTValueString = "-----";
                        else
                        {
                            UUTValueString = DecimalDigitsRound.GetBindingValue(Value, digits);
                            dataCollector.Add(Value);
                        }
                    }
                    else
                    {
                        // Only comm instances implementing IMultimeterRangeGear are read;
                        // otherwise the loop just idles.
                        if (WorkingDigitalMultimeterGauge.CommInstance is IMultimeterRangeGear mutlmeter)
                        {
                            PhysicalQuantity reading = mutlmeter.GetMeasureValue();
                            UUTValue = reading.Value;
                            // A NaN reading, or one whose magnitude exceeds 1e8, shows dashes and
                            // is kept out of the data collector. UUTValue still receives the raw
                            // value.
                            if (double.IsNaN(reading.Value) || Math.Abs(reading.Value) > Math.Pow(10, 8))
                                UUTValueString = "-----";
                            else
                            {
                                UUTValueString = DecimalDigitsRound.GetBindingValue(reading.Value, digits);
                                dataCollector.Add(reading.Value);
                            }
                        }
                    }
                }
                catch (ThreadAbortException)
                {
                    // An abort from CloseReadUUTLiveData ends polling without logging.
                    return;
                }
                catch (Exceptions.UserException)
                {
                    return;
                }
                catch (Exception ex)
                {
                    // Any other error is logged and shown as dashes with a NaN value, and polling
                    // resumes on the next pass.
                    UUTValue = double.NaN;
                    UUTValueString = "-----";
                    Cal2Logger.Instance.Exception(ex);
                }
            }
        }

        public void CloseReadUUTLiveData()
        {
            UUTValueString = "-----";
            // The poller is stopped before the comm instance is closed, so it is not left reading
            // a closing connection.
            if (uutLiveDataThread != null && uutLiveDataThread.ThreadState != System.Threading.ThreadState.Stopped)
            {
                uutLiveDataThread.Abort();
            }
            uutLiveDataThread = null;
            // Virtual comm instances are left open, but the gauge reference is dropped either way.
            if (WorkingDigitalMultimeterGauge != null && WorkingDigitalMultimeterGauge.CommInstance != null && !WorkingDigitalMultimeterGauge.CommInstance.IsVirtualed)
            {
                WorkingDigitalMultimeterGauge.CommInstance.Close();
            }
            WorkingDigitalMultimeterGauge = null;
        }

        public bool SetMeasureGear(MultimeterGearRange currentRange)
        {
            // Test mode skips range switching and reports success.
            if (Device.Base.SystemTestDevice.IsTestMode)
            {
                return true;
            }

            bool result = false;
            // Without a real, non-virtual comm instance, the result stays false and the failure
            // notice is shown.
            if (WorkingDigitalMultimeterGauge?.CommInstance is not null && !WorkingDigitalMultimeterGauge.CommInstance.IsVirtualed)
            {
                RTDWireType rtd = RTDWireType.Wire4;
                // Resistance ranges default to four-wire and switch to two-wire when the range
                // exceeds the multi-source's GetTwoWireResistance value. If that value were 10 kΩ,
                // a 100 kΩ range would use Wire2 and a 1 kΩ range would keep Wire4.
                if(currentRange.Range is Resistance && ElectricalTestProgramViewModel?.WorkingMultiSource is not null)
                {
                    if(ElectricalTestProgramViewModel.WorkingMultiSource.CommInstance is IMultiSourcePortLine line
                        && currentRange.Range > line.GetTwoWireResistance())
                    rtd = RTDWireType.Wire2;
                }

                // A comm instance that is not IMultimeterRangeGear yields false.
                result = (WorkingDigitalMultimeterGauge?.CommInstance as IMultimeterRangeGear)
                    ?.SetRangeGear(currentRange.Range, rtd, currentRange.IsACTestItem) ?? false;
                // Display digits follow the requested range even when SetRangeGear returned false.
                digits = currentRange.DecimailDigits;
            }

            // Any false result, including a missing or virtual instance, raises the failure notice
            // through DispatcherInvoke.
            if (!result)
            {
                DispatcherInvoke(new Action(() =>
                {
                    ACalMessageBox.ShowInfo("设置万用表档位失败!");
                }));
            }
            return result;
        }

        /// <summary>
        /// Puts a range-capable meter on the 100 V range and resets the digits to the model's
        /// display bits. With no range-capable instance, only the digits change.
        /// </summary>
        public void SetDefaultGear()
        {
            (WorkingDigitalMultimeterGauge?.CommInstance as IMultimeterRangeGear)
                ?.SetRangeGear(new Voltage(100, VoltageUnit.V));
            digits = Model.DisplayBits;
        }

        /// <summary>
        /// Waits until the current reading can be accepted, then sets IsConfirmUUTValue, which is
        /// set on every path, including timeouts.
        /// </summary>
        public void AutoReadValue(MetrologyBase.PhysicalQuantity CurrentSetPoint, MultimeterGearRange currentRange)
        {
            // Handheld meters are read by a camera recognizer after a 200 ms pause, not through
            // the comm poller.
            if (this.ElectricalTestProgramViewModel.TestConfiguration.UUTType.UUTTypeID == UUTTypeConstant.E_DIGITAL_MULTIMETER_HANDHELD)
            {
                System.Threading.Thread.Sleep(200);
                Device.Interfaces.Pressure.IInstrumentRecognizer camera = null;
                // In recognizer mode, the auto reader bound to this panel supplies the camera;
                // otherwise the shared scanned camera is used. Nothing is read if no camera is
                // found or it is not reading.
                if (ElectricalTestProgramViewModel.IsRecognizer)
                {
                    AutoReaderViewModel readerPanel = ElectricalTestProgramViewModel.SolutionAutoReaders.FirstOrDefault(t => t.UUTPanel == this);
                    if (readerPanel != null)
                        camera = readerPanel.Reader;
                }
                else
                {
                    camera = ScanedCamera.CameraInstance;
                }
                if (camera != null && camera.IsStartReading)
                {
                    // Reads using the integrated tapper profile's collect count and stores the
                    // saved image's ID with the value.
                    UUTValue = camera.ReadValue(Device.Base.InstrumentRecognizer.ReadingModeOfIntelligentRecognizer.Analysis, TestConfiguration.IntegratedTapperProfile.CollectCount);
                    NotTappedUUTValueImageFileID = SaveCameraImage(camera);
                }
            }
            else
            {
                // The benchtop wait limit, in seconds, comes from the station settings: the AC
                // value or the DC value, chosen by the range.
                int maxWaitTime = currentRange.IsACTestItem ?
                    (ElectricalTestProgramViewModel.StationSetting as BenchtopDigitalMultimeterStationModeConfigViewModel).ACMaxWaitTime : 
                    (ElectricalTestProgramViewModel.StationSetting as BenchtopDigitalMultimeterStationModeConfigViewModel).DCMaxWaitTime;
                bool finished = false;
                var now = DateTime.Now;
                while (!finished)
                {
                    // Gives up after maxWaitTime seconds even if the readings never settle.
                    if (DateTime.Now - now > new TimeSpan(0, 0, maxWaitTime))
                    {
                        break;
                    }

                    Thread.Sleep(300);
                    // 判断连续3s稳定
                    finished = true;
                    // Stable means every collected reading lies within one thousandth of the set
                    // point. For 10 V the band is ±0.01 V, so 10.005 passes while 10.02 or NaN
                    // keeps waiting. A zero set point gives a zero band, and an empty DataList
                    // counts as stable.
                    foreach (DataCollectorItem item in dataCollector.DataList)
                    {
                        if (double.IsNaN (item.Value) || Math.Abs(CurrentSetPoint.Value - item.Value) > Math.Abs(CurrentSetPoint.Value / 1000))
                        {
                            finished = false;
                            break;
                        }
                    }
                }

                now = DateTime.Now;
                // Then waits up to 10 s, checking every 100 ms, for the output source to exist and
                // report a value within the same band.
                while (this.ElectricalTestProgramViewModel.RealElectricOutputSource == null ||
                    Math.Abs(CurrentSetPoint.Value - this.ElectricalTestProgramViewModel.RealElectricOutputSource.Value)
                    > Math.Abs(CurrentSetPoint.Value / 1000))
                {
                    if (DateTime.Now - now > new TimeSpan(0, 0, 10))
                    {
                        break;
                    }
                    Thread.Sleep(100);
                }
            }
            IsConfirmUUTValue = true;
        }

        public override void ImportOtherItemTestData()
        {
            base.ImportOtherItemTestData();
            // Base data is imported first, then each test item imports its own part.
            foreach (DigitalMultimeterTestItem testItem in TestItems)
            {
                testItem.ImportTestData();
            }
        }
        public override void ExportItemTestData()
        {
            foreach (DigitalMultimeterTestItem testItem in TestItems)
            {
                // Each item is pointed at the current result record before exporting, because
                // InitializeTestData may have replaced that record.
                testItem.TestData = UUTTestData as JJF1587_2016TestData;
                testItem.ExportTestData();
                // An indicator item passes only when all its points passed; a point whose Passed
                // is null counts as failed.
                if (testItem.IsIndicatorTestItem)
                    testItem.IsPassed = testItem.TestDataPoints.All(t => t.Passed.GetValueOrDefault());
            }
        }
    }
}
