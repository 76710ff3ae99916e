/*
 * Connects auto-reader devices to the test program and keeps station state around them. Barcode
 * and task events from a reader's comm instance are subscribed in RegisterRecognizer and routed
 * through AutoReaderVmList to the matching AutoReaderViewModel. Barcodes become UUT scan messages.
 * Task events either drive the program-wide StartStationCalibration/StopStationCalibration when a
 * multi-channel device is present, or start and stop only the reader's own panel. SaveStationInfos
 * and ReadStationInfos share StationsCache, persisted as a Base64 binary file and matched through
 * GetStationInfo. The remaining methods size station and reader panels to the window and start,
 * stop, pause or continue every enabled station panel, mostly through the UI dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using ACalAPIService.DtoConverters;
using Cal2.Core.Extensions;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Wpf.ModuleBase;
using Cal2.Device.Base.InstrumentRecognizer;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.InstrumentRecognizer;
using Cal2.MetrologyBase.Scanner;
using Cal2.Util;
using Cal2.Wpf.Business.Base.InstrumentRecognizer;
using Cal2.Wpf.CommonResx;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.BaseData.ViewModels;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Modules.LabDevices.ViewModels;
using Newtonsoft.Json;
using UUT = Cal2.DomainModel.UUT;
using Cal2.MetrologyBase;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    using UUT = Cal2.DomainModel.UUT;

    public abstract partial class ProcessTestProgramBaseViewModel : TestProgramViewModelBase
    {

        /// <summary>
        /// Subscribes only to the event interfaces the comm instance actually implements. A reader
        /// offering barcodes but not task events gets just the barcode handler.
        /// </summary>
        private void RegisterRecognizer(ConfigurableDevice recognizerInstance)
        {
            var barCodeEvent = recognizerInstance.CommInstance as IAIRBarcodeEvent;
            if (barCodeEvent != null)
            {
                // Removing the handler before adding it makes repeated registration of the same
                // instance harmless; otherwise each barcode or task event would be handled once
                // per registration.
                barCodeEvent.OnBarcodeReceived -= ScanedCameraDisplay_OnBarcodeReceived;
                barCodeEvent.OnBarcodeReceived += ScanedCameraDisplay_OnBarcodeReceived;
            }

            var taskEvent = recognizerInstance.CommInstance as IAIRTaskEvent;
            if (taskEvent != null)
            {
                taskEvent.OnTaskReceived -= ScanedCameraDisplay_OnTaskReceived;
                taskEvent.OnTaskReceived += ScanedCameraDisplay_OnTaskReceived;
            }
        }

        /// <summary>
        /// Detaches both handlers through readerVm.Reader; with a null Reader it returns without
        /// touching anything.
        /// </summary>
        private void UnRegisterRecognizer(AutoReaderViewModel readerVm)
        {
            if (readerVm.Reader == null)
                return;

            var barCodeEvent = readerVm.Reader as IAIRBarcodeEvent;
            if (barCodeEvent != null)
            {
                barCodeEvent.OnBarcodeReceived -= ScanedCameraDisplay_OnBarcodeReceived;
            }

            var taskEvent = readerVm.Reader as IAIRTaskEvent;
            if (taskEvent != null)
            {
                taskEvent.OnTaskReceived -= ScanedCameraDisplay_OnTaskReceived;
            }
        }

        /// <summary>
        /// The whole handler runs under _lock, so task events arriving from several readers at once
        /// are processed one after another. Events from a sender that matches no known reader, or
        /// from a reader not yet bound to a UUT panel, are ignored.
        /// </summary>
        private void ScanedCameraDisplay_OnTaskReceived(object sender, AIRTaskEventArgs e)
        {
            lock (_lock)
            {
                var readerVm = QueryAutoReaderByXmasCommInstance(sender);
                if (readerVm == null || readerVm.UUTPanel == null)
                {
                    return;
                }

                DispatcherInvoke(() =>
                {
                    if (!IsInTestProgrameWindows())
                    {
                    }
                });

                // With a multi-channel device a single reader's task status controls all stations.
                // IT_Fine starts program-wide calibration only if no start thread is still
                // running, and IT_End stops only while that thread is alive, so repeated statuses
                // do not start or stop twice.
                if (IsHasMultiChannelDevice)
                {
                    if (e.TaskStatus == AIRTestStatus.IT_Fine)
                    {
                        if (_startStationCalThread == null || !_startStationCalThread.IsAlive)
                            StartStationCalibration();
                    }
                    else if (e.TaskStatus == AIRTestStatus.IT_End)
                    {
                        if (_startStationCalThread != null && _startStationCalThread.IsAlive)
                            StopStationCalibration();
                    }
                }
                else
                {
                    // Without a multi-channel device only the panel bound to this reader is
                    // affected; panels not derived from ProcessUUTTestPanelViewModelBase are
                    // skipped.
                    var uutTestPanelVm = readerVm.UUTPanel as ProcessUUTTestPanelViewModelBase;
                    if (uutTestPanelVm == null)
                        return;

                    if (e.TaskStatus == AIRTestStatus.IT_Fine)
                    {
                        // A repeated IT_Fine while this panel is already calibrating is ignored,
                        // so the running calibration is not restarted.
                        if (uutTestPanelVm.IsCalibrating) return;
                        uutTestPanelVm.StartStationCalibrationByTestProgram();
                    }
                    //停止校准
                    else if (e.TaskStatus == AIRTestStatus.IT_End)
                    {
                        if (uutTestPanelVm.IsCalibrating)
                        {
                            uutTestPanelVm.StopCalibration(false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Wraps the reader's raw text as UUT-type barcode data for the currently active view and
        /// hands it to BarCode. The isReceiveTaskFromAutoReader flag is set only after BarCode has
        /// returned.
        /// </summary>
        void ScanedCameraDisplay_OnBarcodeReceived(object sender, AIRBarcodeEventArgs e)
        {
            string act = string.Empty;
            // Falls back to an empty key when no module view is active.
            if (!string.IsNullOrEmpty(ModuleManager.Instance.CurrentModuleActivatedViewKey))
                act = ModuleManager.Instance.CurrentModuleActivatedViewKey;

            BarCodeData dt = new BarCodeData(ScannerDataType.UUT.TypeID, MakerProvider.MakerInstance.SubDataType.SubTypeID, e.Data);
            // The sender is the reader's comm instance, the same object
            // QueryAutoReaderByXmasCommInstance matches on.
            dt.Sender = sender;
            ModuleBase.Messaging.BarCodeMessage message = new ModuleBase.Messaging.BarCodeMessage(act, dt);
            BarCode(message);
            isReceiveTaskFromAutoReader = true;//标识扫描是来自AutoReader
        }

        /// <summary>
        /// Matches by reference equality against each reader's DeviceCommInstance, skipping entries
        /// with no Reader; returns null when nothing matches.
        /// </summary>
        public AutoReaderViewModel QueryAutoReaderByXmasCommInstance(object xmasCommInstance)
        {
            return AutoReaderVmList.FirstOrDefault(t => t.Reader != null && t.Reader.DeviceCommInstance == xmasCommInstance);
        }

        public AutoReaderViewModel QueryAutoReaderByUUTPanel(UUTTestPanelViewModelBase uutPanel)
        {
            // Returns the first reader bound to this exact panel instance, or null.
            return AutoReaderVmList.FirstOrDefault(t => t.UUTPanel == uutPanel);
        }

        /// <summary>
        /// Prefers the first reader not yet bound to a panel. If every reader is bound, it falls
        /// back to the last one even though it already has a panel; null only for an empty list.
        /// </summary>
        public AutoReaderViewModel QueryNullUUTAutoReader()
        {
            var auto = AutoReaderVmList.FirstOrDefault(t => t.UUTPanel == null);
            if (auto == null)
            {
                auto = AutoReaderVmList.LastOrDefault();
            }

            return auto;
        }

        /// <summary>
        /// Does nothing outside recognizer mode. Each station's reader is disposed in parallel;
        /// after that the standby monitor is stopped and the reader list emptied.
        /// </summary>
        public void CloseInstrumentReader()
        {
            if (!IsRecognizer)
                return;

            Parallel.ForEach(TestProgramStations, station =>
            {
                if (station.AutoReader != null)
                {
                    DisposeAutoReader(station.AutoReader);
                }
            });

            StopAutoStandbyMonitor();
            AutoReaderVmList?.Clear();
        }

        /// <summary>
        /// Handlers are detached first so no further events reach this view model during disposal.
        /// Cached images are cleared by the panel's UUT test data ID. The meter-info clearing and
        /// Dispose run on a background task, so this method returns before the reader is actually
        /// disposed. Any exception in the synchronous steps, such as a reader without UUTPanel, is
        /// swallowed and the remaining steps are skipped.
        /// </summary>
        private void DisposeAutoReader(AutoReaderViewModel readerVm)
        {
            try
            {
                UnRegisterRecognizer(readerVm);
                ImageOfReading.ClearCache(readerVm.UUTPanel.UUTTestData?.ID);
                readerVm.ClearRecognizeType();

                Task.Factory.StartNew(() =>
                {
                    readerVm.ClearMeterInfo();
                    readerVm.Dispose();
                });
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs only when stations are supported. Each station is merged into StationsCache: an
        /// existing entry gets its Enabled flag and UUT snapshot refreshed, otherwise a new entry
        /// is created. The whole cache is then written to StationConfigFile, replacing any previous
        /// file. Failures are logged and not rethrown.
        /// </summary>
        void SaveStationInfos()
        {
            if (IsSupportStation && TestProgramStations != null)
            {
                foreach (var station in TestProgramStations)
                {
                    if (station == null) continue;

                    // Stations are skipped while no UUT type is configured, because both the cache
                    // lookup and the new entry depend on it.
                    if (TestConfiguration.UUTType == null) continue;

                    // Lookup uses the current test solution, UUT type, station name and reader
                    // serial number.
                    StationInfo st = GetStationInfo(station);

                    if (st == null)
                    {
                        st = new StationInfo()
                        {
                            Name = station.Name,
                            Enabled = station.Enabled,
                            TestSolutionID = TestConfiguration.TestSolution.ID,
                            CurrentUUTType = TestConfiguration.UUTType
                        };

                        // A UUT snapshot is stored only when IsValialRange_Process accepts the
                        // station's UUT; otherwise the new entry has no UUTInfo.
                        if (station.UUT.IsValialRange_Process())
                        {
                            st.UUTInfo = UUTBaseInfo.CreateInstance(station.UUT);
                        }

                        if (station.IsAutoReader)
                        {
                            st.IsAutoReader = true;
                            // The reader serial is stored only when it is non-empty.
                            // GetStationInfo matches on it later, so the same station name with a
                            // different reader gets its own entry.
                            if (!string.IsNullOrEmpty(station.AutoReader?.Device?.CurrentCommunicationConfig?.DeviceSN))
                            {
                                st.ReaderSN = station.AutoReader.Device.CurrentCommunicationConfig.DeviceSN;
                            }
                        }
                        StationsCache.Add(st);
                    }
                    else
                    {
                        //列表中启停属性对应站UI上的启停属性
                        st.Enabled = station.Enabled;

                        // For an existing entry only Enabled and the UUT snapshot change. Name,
                        // reader flag and serial stay as they are, since they form the lookup key.
                        // An invalid UUT leaves the previous snapshot in place.
                        if (station.UUT.IsValialRange_Process())
                        {
                            st.UUTInfo = UUTBaseInfo.CreateInstance(station.UUT);
                        }
                    }

                }

                // With an empty cache nothing is written, so a file from an earlier save is left
                // untouched.
                if (StationsCache?.Count>0)
                {
                    try
                    {
                        if (!Directory.Exists(Cal2FileSystem.Instance.UserCalCenterStationConfigPath))
                        {
                            Directory.CreateDirectory(Cal2FileSystem.Instance.UserCalCenterStationConfigPath);
                        }
                        // The cache is binary-serialized, Base64-encoded and written as text;
                        // ReadStationInfos reverses exactly these steps.
                        using (var smStream = SerializerFactory.BinarySerialize(StationsCache))
                        {
                            var str = Convert.ToBase64String(smStream.GetBuffer());
                            // FileMode.Create truncates any existing file, so the file always
                            // holds the complete current cache rather than appended entries.
                            using (FileStream fs = new FileStream(Cal2FileSystem.Instance.StationConfigFile, FileMode.Create))
                            {
                                StreamWriter sw = new StreamWriter(fs);
                                sw.Write(str);
                                sw.Flush();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                }
            }

        }

        /// <summary>
        /// The empty list is created before reading, so a missing file or a failed read still
        /// leaves a usable, empty StationsCache. When the file exists, its Base64 text is decoded
        /// and binary-deserialized to replace the cache. Errors are logged and the prior cache is
        /// kept.
        /// </summary>
        void ReadStationInfos()
        {
            if (StationsCache == null)
            {
                StationsCache = new List<StationInfo>();
            }

            try
            {
                if (File.Exists(Cal2FileSystem.Instance.StationConfigFile))
                {
                    using (StreamReader sr = new StreamReader(Cal2FileSystem.Instance.StationConfigFile))
                    {
                        var stationsCache = SerializerFactory.BinaryDeserialize(typeof(List<StationInfo>), Convert.FromBase64String(sr.ReadToEnd()));
                        StationsCache = stationsCache as List<StationInfo>;
                    }
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// Only entries for the current test solution ID and UUT type ID are considered. When the
        /// station's reader has a serial number, the entry must also be a reader entry with the
        /// same name and serial. Otherwise name plus the station's IsAutoReader flag decide. For
        /// example, station "A" with reader serial "S1" will not match an entry saved for "A"
        /// without a serial, because that entry's ReaderSN was never set.
        /// </summary>
        private StationInfo GetStationInfo(ProcessTestProgramStationViewModel station)
        {
            StationInfo st = null;

            // Deferred query; it is evaluated inside the FirstOrDefault calls below.
            var caches = StationsCache.Where(t => t.TestSolutionID == TestConfiguration.TestSolution.ID &&
                                                t.CurrentUUTType.UUTTypeID == TestConfiguration.UUTType.UUTTypeID);


            if (!String.IsNullOrEmpty(station.AutoReader?.Device?.CurrentCommunicationConfig?.DeviceSN))
            {
                st = caches.FirstOrDefault(t => t.IsAutoReader == true && station.Name == t.Name && t.ReaderSN == station.AutoReader.Device.CurrentCommunicationConfig.DeviceSN);
            }
            else
            {
                if (station.IsAutoReader) st = caches.FirstOrDefault(t => t.IsAutoReader == true && station.Name == t.Name);
                else st = caches.FirstOrDefault(t => t.IsAutoReader == false && station.Name == t.Name);
            }

            return st;
        }

        /// <summary>
        /// The base class builds no panel and returns null; derived view models supply the station
        /// panel for a source device and reader.
        /// </summary>
        protected virtual ProcessUUTTestPanelViewModelBase CreateStationUUTTestPanel(ConfigurableDevice multSource, ConfigurableDevice autoReader)
        {
            return null;
        }

        /// <summary>
        /// Derived classes can replace the station mode configuration view model; the base one
        /// receives recognizer mode and the test configuration.
        /// </summary>
        protected virtual ProcessStationModeConfigBaseViewModel CreateProcessStationModeConfigViewModel()
        {
            return new ProcessStationModeConfigBaseViewModel(IsRecognizer, TestConfiguration);
        }

        /// <summary>
        /// By default the most recently updated UUT of the current type is reused as a template. It
        /// is marked as latest, put in add status and stripped of its calibration profile, so old
        /// results are not carried over. With the flag off, or when no stored UUT exists, a fresh
        /// UUT is built with only classification and type set.
        /// </summary>
        public UUT CreateUUTObject(bool isBaseLatserUUT=true)
        {
            UUT uut = null;

            if (isBaseLatserUUT)
            {
                uut = UUTDAO.GetLastUpdateUUT(TestConfiguration.Configuration.CurrentUUTType);
            }

            if (uut != null)
            {
                uut.IsLatestUUT = true;
                uut.SetAddStatus();
                uut.CalProfileData = null;//清空上次的校准结果
            }
            else
            {
                uut = new UUT()
                {
                    CurrentUUTClassification = TestConfiguration.Configuration.CurrentUUTClassification,
                    CurrentUUTType = TestConfiguration.Configuration.CurrentUUTType,
                };
            }
            return uut;
        }

        /// <summary>
        /// The incoming width is recomputed from WindowWidth divided by the station count. The
        /// first station's panel minimum width acts as a floor. Example: width 1200, 4 stations
        /// gives 300. With a minimum of 400, three panels fit per row, so each gets 400, then 394
        /// after the 6-pixel margin. Requires at least one station whose first panel is present.
        /// </summary>
        private void SetUUTPanelWithInStationHorizontalLayout(int onePanelWidth)
        {
            onePanelWidth = WindowWidth / TestProgramStations.Count;

            if (onePanelWidth < TestProgramStations[0].UUTPanel.PanelMinWidth)
            {
                var panelInRow = Math.Max(1, WindowWidth / TestProgramStations[0].UUTPanel.PanelMinWidth);
                onePanelWidth = WindowWidth / panelInRow;
            }
            var left = 6;
            onePanelWidth = onePanelWidth - left;

            int uutInfoColumns;
            //单位测试项显示列数;
            int testItemColumns;

            // UUT info uses a single column in recognizer mode; otherwise one column per 240
            // pixels, so a 394-wide panel gets 1.
            uutInfoColumns = 1;
            if (IsRecognizer)
                uutInfoColumns = 1;
            else
                uutInfoColumns = onePanelWidth / 240;

            // Test item columns follow the station count: 1 station gives 6, 2 or 3 give 3. With
            // more stations, recognizer mode gives 3, otherwise 4 stations give 2 and 5 or more
            // give 1.
            testItemColumns = 1;
            if (TestProgramStations.Count == 1)
            {
                testItemColumns = 6;
            }
            else if (TestProgramStations.Count == 2 || TestProgramStations.Count == 3)
            {
                testItemColumns = 3;
            }
            else
            {
                if (IsRecognizer)
                    testItemColumns = 3;
                else
                {
                    if (TestProgramStations.Count == 4)
                        testItemColumns = 2;
                    else
                        testItemColumns = 1;
                }
            }

            foreach (var station in TestProgramStations)
            {
                if (station.UUTPanel != null)
                {
                    station.UUTPanel.PanelWidth = onePanelWidth;
                    station.UUTPanel.UUTInfoColumns = uutInfoColumns;
                    station.UUTPanel.TestItemColumns = testItemColumns;
                    station.UUTPanel.IsShowShrinkUUTTestPanelButton = false;
                }
            }
        }

        /// <summary>
        /// The station count comes from the configured StationNumber, or from the actual station
        /// list in recognizer mode. A count below 1 leaves the panels unchanged.
        /// </summary>
        private void SetUUTPanelWithInStationVerticalLayout(int onePanelWidth)
        {
            //根据站点申明的阀体路数设置测试面板宽高
            var channelsDeviceMaxNumber = TestConfiguration.StationNumber;

            if (IsRecognizer)
            {
                channelsDeviceMaxNumber = TestProgramStations.Count;
            }

            if (channelsDeviceMaxNumber < 1)
                return;


            int fitWidth = 630;

            bool fitHalf = false;

            bool isShowHorizontalScrollBar = false;

            // row is how many 630-pixel panels fit side by side, at least 1. When there are more
            // stations than that, panels wrap and each gets half the height.
            int row = Math.Max(1, WindowWidth / fitWidth);
            if (channelsDeviceMaxNumber > row)
            {
                fitHalf = true;

                // yu becomes the number of rows needed, rounded up. Example: width 1900 gives row
                // 3. Five stations give yu 1, remainder 2, so yu 2.
                var yu = channelsDeviceMaxNumber / row;
                var shanfu = channelsDeviceMaxNumber % row;
                if (shanfu != 0) yu++;

                // For two rows, if the last row would leave more than one slot empty, stations are
                // spread evenly instead. With 4 stations and row 3: 3 - 1 = 2 > 1, so row becomes
                // ceil(4/2) = 2 and each panel gets 950. With 5 stations: 3 - 2 = 1, so row stays
                // 3 and each panel gets 633.
                if (yu == 2)
                {
                    if (row - shanfu > 1)
                    {
                        row = (int)Math.Ceiling((double)channelsDeviceMaxNumber / yu);
                        onePanelWidth = WindowWidth / row;
                    }
                    else
                    {
                        onePanelWidth = WindowWidth / row;
                    }
                }
                else
                {
                    // Three or more rows need a horizontal scroll bar, so 15 pixels are reserved
                    // for it. Example: 7 stations at width 1900 give (1900-15)/3 = 628.
                    var scroll = 15;
                    onePanelWidth = (WindowWidth - scroll) / row;
                    isShowHorizontalScrollBar = true;
                }
            }
            else
            {
                // Everything fits in one row, so the window width is split evenly across the
                // stations.
                onePanelWidth = WindowWidth / channelsDeviceMaxNumber;
            }

            var left = 6;
            onePanelWidth = onePanelWidth - left;

            var toobarHeight = 30;
            var bottomHeight = 60;
            // The toolbar and bottom bar are subtracted from the height. Example: height 900 gives
            // 810, then 405 when wrapped, then 399 after the margin.
            var uutPanelHeight = WindowHeight - toobarHeight - bottomHeight;

            if (fitHalf)
                uutPanelHeight = uutPanelHeight / 2;


            uutPanelHeight = uutPanelHeight - 6;


            int uutInfoColumns;
            //单位测试项显示列数;
            int testItemColumns;

            uutInfoColumns = 1;
            if (IsRecognizer)
                uutInfoColumns = 1;
            else
                uutInfoColumns = onePanelWidth / 240;

            // One test item column per 200 pixels, e.g. 944 / 200 = 4.
            testItemColumns = onePanelWidth / 200;

            // The view's scroll bar visibility is set from the layout decision above.
            IsShowHorizontalScrollBar = isShowHorizontalScrollBar;

            foreach (var station in TestProgramStations)
            {
                if (station.UUTPanel != null)
                {
                    station.UUTPanel.PanelWidth = onePanelWidth;
                    station.UUTPanel.PanelHeight = uutPanelHeight;
                    station.UUTPanel.UUTInfoColumns = uutInfoColumns;
                    station.UUTPanel.TestItemColumns = testItemColumns;
                    station.UUTPanel.IsShowShrinkUUTTestPanelButton = false;
                }
            }
        }

        /// <summary>
        /// Does nothing without a view window or readers. In automatic mode, (WindowWidth - 408 + 8
        /// per extra reader) is split across readers; otherwise (WindowWidth - 48). Example:
        /// automatic, width 1600, 3 readers: (1600-408+16)/3 = 402, then 397 after the 5-pixel gap.
        /// A single manual reader at 1600 gets 1552 - 460 = 1092, since room is left for the UUT
        /// test data panel.
        /// </summary>
        public void SetAutoReaderPanelWidth()
        {
            if (MyViewWindow == null) return;

            var w = 425;
            if (AutoReaderVmList.Count > 0)
            {
                if (IsAutomatic)
                {
                    var plus = 8 * (AutoReaderVmList.Count - 1);
                    w = (WindowWidth - 408 + plus) / AutoReaderVmList.Count;
                }
                else
                {
                    w = (WindowWidth -48) / AutoReaderVmList.Count;
                }

                if (AutoReaderVmList.Count == 1)
                {
                    w = w - GetUUTTestDataPanelWidth();
                }
                else
                {
                    w = w - 5;
                }

                foreach (var autoReaderVm in AutoReaderVmList)
                {
                    autoReaderVm.PanelWidth = w;
                    // The extend button is offered only when several readers share the width; a
                    // single reader shows neither button.
                    if (AutoReaderVmList.Count > 1)
                    {
                        autoReaderVm.IsShowShrinkUUTTestPanelButton = false;
                        autoReaderVm.IsShowExtendUUTTestPanelButton = true;
                    }
                    else
                    {
                        autoReaderVm.IsShowShrinkUUTTestPanelButton = false;
                        autoReaderVm.IsShowExtendUUTTestPanelButton = false;
                    }
                }
            }
        }

        /// <summary>
        /// Width reserved beside a lone reader panel; derived classes may change it.
        /// </summary>
        protected virtual int GetUUTTestDataPanelWidth()
        {
            return 460;
        }

        /// <summary>
        /// Reader panel widths are recomputed whenever readers are added to or removed from the
        /// list.
        /// </summary>
        protected virtual void AutoReaderVmList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            SetAutoReaderPanelWidth();
        }

        /// <summary>
        /// Counts process panels whose reader carries a licence with this number. Returns 0 for no
        /// panels or an empty number.
        /// </summary>
        public int GetSameLicenseDevice(string licenseNumber)
        {
            if (UUTTestPanels.Count < 1 || string.IsNullOrEmpty(licenseNumber))
            {
                return 0;
            }


            return UUTTestPanels.OfType<ProcessUUTTestPanelViewModelBase>().Count(t => t.AutoReader != null && t.AutoReader.License != null && t.AutoReader.License.Number == licenseNumber);
        }

        /// <summary>
        /// Aborts when station UUTs are not unique or ValidUUTInfo fails. Otherwise start and
        /// finish times are cleared on enabled stations. Without a multi-channel device each
        /// enabled panel is started asynchronously on the UI thread. With one, references and
        /// channel profiles are checked first, and stations are then started one after another on a
        /// background thread.
        /// </summary>
        protected virtual void StartStationCalibration()
        {
            if (TestProgramStations != null && TestProgramStations.Count > 0)
            {
                //判断站位UUT是否一致，一样不允许启动
                if (CheckStationUUTUnique())
                {
                    return;
                }

                // Collects each panel's UUT ID and factory number purely for the log entry written
                // before validation.
                StringBuilder sb1 = new StringBuilder();
                foreach (var item in TestProgramStations)
                {
                    var uutp = item?.UUTPanel as ProcessUUTTestPanelViewModelBase; 
                    if (uutp != null)
                    {
                        if(uutp.UUTInfo?.UUT != null)
                        {
                            var uutDto = ACalAPIService.DtoConverters.Instruments.UUTDtoConverter.GetDtoObject(uutp.UUTInfo.UUT);
                            if (uutDto != null)
                            {
                                sb1.Append("\n UUTPanel USN:" + uutDto.ID + ",FacotryID:" + uutDto.FactoryNo);
                            }
                            else
                            {
                                sb1.Append("\n UUTPanel ExampleConverter.ToDto(uutp.UUT)==null");
                            }

                        }
                        else
                        {
                            sb1.Append("\n UUTPanel.UUT==null");
                        }
                    }
                }
                Cal2Logger.Instance.Info(sb1.ToString());
                if (!ValidUUTInfo())
                    return;

                // Start and finish times of every enabled station are reset before any panel
                // starts.
                TestProgramStations.Where(t => t.Enabled).ForEach(station =>
                {

                    (station.UUTPanel as ProcessUUTTestPanelViewModelBase).StartTestDate = null;
                    (station.UUTPanel as ProcessUUTTestPanelViewModelBase).FinishTestDate = null;
                });

                // The stop and pause buttons appear only if at least one enabled panel is actually
                // calibrating once the dispatched loop has finished.
                if (!IsHasMultiChannelDevice)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        try
                        {
                            foreach (var station in TestProgramStations)
                            {
                                if (station != null && station.Enabled)
                                {
                                    var p = station?.UUTPanel as ProcessUUTTestPanelViewModelBase;
                                    if (p != null)
                                    {
                                        p.EnableStartCal = true;
                                        // EnableStartCal is set on every enabled panel, but only
                                        // idle panels with valid UUT info are started.
                                        if (!p.IsCalibrating && p.IsUUTInfoValid)
                                        {
                                            p.StartStationCalibrationByTestProgram();
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Cal2Logger.Instance.Exception(ex);
                        }

                        //如果有一个站是校准状态
                        if (TestProgramStations.Any(t => t.Enabled && (t.UUTPanel as ProcessUUTTestPanelViewModelBase)?.IsCalibrating == true))
                        {
                            IsShowStopCalButton = true;
                            IsShowPauseCalButton = true;
                        }
                    }));
                }
                else
                {
                    try
                    {
                        // Unless references are optional, the current station must have
                        // references. If it has none, the user is asked to pick some, and an empty
                        // choice aborts the start. The selection is copied into a new collection
                        // for each enabled station, so stations do not share one collection
                        // instance.
                        if (!GlobalParam.Instance.IsEnableReferenceUnnecessary)
                        {
                            if ((CurrentTestProgramStation.UUTPanel as ProcessUUTTestPanelViewModelBase).UsingReferences == null ||
                            (CurrentTestProgramStation.UUTPanel as ProcessUUTTestPanelViewModelBase).UsingReferences.Count == 0)
                            {
                                ACalMessageBox.ShowInfo(ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CONFIG_REFERENCES_BEFORE_STARTCAL"));
                                string mess;
                                var activeReferences = TesSolutionLabDeviceViewModel.SelectReferences(_uiVisualizer, out mess);
                                if (activeReferences == null || activeReferences.Count == 0) return;
                                UsingReferences = activeReferences;
                                TestProgramStations.Where(t => t.Enabled).ForEach(station =>
                                    (station.UUTPanel as ProcessUUTTestPanelViewModelBase).UsingReferences =
                                        new ObservableCollection<ConfigurableDevice>(activeReferences));
                            }
                        }
                        // An invalid channel profile gets one configuration attempt through
                        // MuiltiChannelSetting; if it is still invalid, an error is shown and
                        // nothing starts.
                        if (IsNeedInitTestPanelChannelProfile)
                        {
                            if (!IsValidChannelProfile)
                            {
                                MuiltiChannelSetting();
                            }
                            if (!IsValidChannelProfile)
                            {
                                ACalMessageBox.ShowError(ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_FAILED_SET_CHANNEL"));
                                return;
                            }
                        }
                        TestProgramStations.ForEach(station=>
                        {
                            //防止在设置通道时抛异常，面板没有刷新成功
                            station.UpdateUUTPanel();
                        });
                       // The thread is kept in _startStationCalThread so the task handler and
                       // StopStationCalibration can check IsAlive. Stations start strictly one
                       // after another.
                       _startStationCalThread = new Thread(() =>
                        {
                            foreach (var station in TestProgramStations)
                            {
                                if (station != null && station.Enabled)
                                {
                                    var p = station?.UUTPanel as ProcessUUTTestPanelViewModelBase;
                                    if (p != null)
                                    {
                                        if (!p.IsCalibrating && p.IsUUTInfoValid)
                                        {
                                            p.EnableStartCal = true;
                                            //在进行此步操作之前一定要把当前站设置为被绑定的站
                                            CurrentTestProgramStation = station;
                                            p.StartStationCalibrationByTestProgram();
                                        }
                                    }
                                }
                            }
                        });

                        // As a background thread it does not keep the process alive on exit.
                        _startStationCalThread.IsBackground = true;
                        _startStationCalThread.Start();

                        // Buttons switch immediately, before the thread has started any station.
                        IsShowStartCalButton = false;
                        IsShowStopCalButton = true;
                        IsShowPauseCalButton = true;
                    }
                    catch (System.Exception ex)
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                }
            }
        }

        /// <summary>
        /// With a multi-channel device the start thread is aborted first, so no further stations
        /// are started. Then every enabled, calibrating panel is stopped asynchronously on the UI
        /// thread. Buttons are reset only in multi-channel mode.
        /// </summary>
        protected virtual void StopStationCalibration()
        {
            if (TestProgramStations != null && TestProgramStations.Count > 0)
            {
                if (IsHasMultiChannelDevice)
                {
                    if (_startStationCalThread != null)
                    {
                        _startStationCalThread.Abort();
                    }
                }
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        foreach (var station in TestProgramStations)
                        {
                            if (station != null && station.Enabled)
                            {
                                var p = station?.UUTPanel as ProcessUUTTestPanelViewModelBase;
                                if (p != null)
                                {
                                    if (p.IsCalibrating) p.StopStationCalibration();
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                    
                }));

                if (IsHasMultiChannelDevice)
                {
                    IsShowStartCalButton = true;
                    IsShowStopCalButton = false;
                    IsShowPauseCalButton = false;
                    IsShowContinueCalButton = false;
                }
            }
        }

        /// <summary>
        /// The pause work is queued on the UI thread, but AsParallel().ForAll spreads the
        /// per-station calls over worker threads. Only panels reporting IsCalibratingStatus are
        /// paused. The pause and continue buttons toggle right away, before the queued work runs.
        /// </summary>
        protected virtual void PauseStationCalibration()
        {
            try
            {
                if (TestProgramStations != null && TestProgramStations.Count > 0)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        TestProgramStations.AsParallel().ForAll(station =>
                        {
                            if (station != null && station.Enabled && station.UUTPanel != null)
                            {
                                var p = station.UUTPanel as ProcessUUTTestPanelViewModelBase;
                                if (p != null)
                                {
                                    if (p.IsCalibratingStatus())
                                        p.PauseStationCalibration();
                                }
                            }
                        });
                    }));

                    IsShowPauseCalButton = false;
                    IsShowContinueCalButton = true;
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// Mirrors pausing: only panels in the Pausing or Paused state are resumed, in parallel
        /// from the dispatched action, and the buttons switch back immediately.
        /// </summary>
        protected virtual void ContinueStationCalibration()
        {
            try
            {
                if (TestProgramStations != null && TestProgramStations.Count > 0)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        TestProgramStations.AsParallel().ForAll(station =>
                        {
                            if (station != null && station.Enabled && station.UUTPanel != null)
                            {
                                var p = station.UUTPanel as ProcessUUTTestPanelViewModelBase;
                                if (p != null)
                                {
                                    if (p.ProgramStatus == TestProgramStatus.Pausing ||
                                        p.ProgramStatus == TestProgramStatus.Paused)
                                        p.ContinueStationCalibration();
                                }
                            }
                        });
                    }));
                    IsShowPauseCalButton = true;
                    IsShowContinueCalButton = false;
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }
    }
}
