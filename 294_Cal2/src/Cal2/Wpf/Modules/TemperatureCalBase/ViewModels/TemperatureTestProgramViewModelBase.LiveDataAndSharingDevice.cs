/*
 * Drives the live side of a temperature calibration run in this part of the view model. It draws
 * dashed horizontal mark lines on the chart and keeps a copy of each in a second list. It tracks
 * which set point is current, formats temperatures and the control-deviation history shown to the
 * user, and prepares each point's limits before starting the data collector. It connects to and
 * disconnects from the TDAP live-data source and routes incoming readings to the matching DUT
 * panel. It also waits for peer tasks to reach the same phase, and locks, queries and releases the
 * measuring devices shared with other running tasks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Cal2.Core.Extensions;
using Cal2.Device;
using Cal2.Device.TDAPDevice;
using Cal2.Device.Interfaces.MultiMedia;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TCalSettings;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DomainModel.Uncertainty;
using Cal2.DomainModel.Uncertainty.Configurations;
using Cal2.DomainModel.Uncertainty.EvaluationDatas;
using Cal2.DynamicDataDisplay.Cal2Chart2D.Line;
using Cal2.DynamicDataDisplay.Cal2Chart2D.Point;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Util;
using Cal2.Wpf.Modules.TemperatureCalBase.Views;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;
using Selbera.Domain;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    public abstract partial class TemperatureTestProgramViewModelBase : TestProgramViewModelBase, ILockSharingDeviceViewModel
    {
        #region Fields
        /// <summary>
        /// InitializeTestItemProfile also uses this 30 as the tab item height when more than one
        /// test item is enabled.
        /// </summary>
        private const int HEAT_PRESERVATION_EXTENDED_TIME_S = 30;
        /// <summary>
        /// Origin time for the chart: AddMarkLine measures each mark point's TimeLong from this
        /// instant.
        /// </summary>
        protected DateTime _ChartStartTime;
        
        /// <summary>
        /// Backing field for SelectedTestProgressTabIndex, which SetSetPointRunState and
        /// InitializeTestItemProfile write.
        /// </summary>
        private int _SelectedTestProgressTabIndex;
        #endregion
        #region Testpanel

        #endregion
        #region UI properties

        #endregion

        #region Mark Line classes
        /// <summary>
        /// Creates or updates the mark line named lineName in both MarkLines and ListViewMarkLines,
        /// placing it at newMarkLineValue and stamping it with the current time. Calling it again
        /// with the same name moves the existing line and replaces its text, but keeps its original
        /// pen and label offset, so lineColor and isDescribtionOnTheLine only take effect the first
        /// time.
        /// </summary>
        protected void AddMarkLine(string lineName, double newMarkLineValue, string describtion, SolidColorBrush lineColor, bool isDescribtionOnTheLine)
        {
            var markPoint = new Cal2Chart2DPoint();
            markPoint.YValue = newMarkLineValue;
            var time = DateTime.Now;
            markPoint.TimeAt = time;
            // Elapsed time since _ChartStartTime; for example, a chart started at 10:00:00 and
            // marked at 10:02:30 gives 2 min 30 s.
            markPoint.TimeLong = time - _ChartStartTime;

            Cal2Chart2DMarkLine<Cal2Chart2DPoint> line = MarkLines.FirstOrDefault(l => l.Name == lineName);
            Cal2Chart2DPoint point;
            Cal2Chart2DMarkLine<Cal2Chart2DPoint> point2;
            Pen pen;
            if (line != null)
            {
                line.MarkPoint = markPoint;
                line.MarkText = describtion;
            }
            else
            {
                pen = new Pen(lineColor, 1);
                // Dash pattern of 20 units drawn and 10 units blank, starting with no offset.
                pen.DashStyle = new DashStyle(new double[] { 20, 10 }, 0);

                line = new Cal2Chart2DMarkLine<Cal2Chart2DPoint>(lineName, markPoint, Orientation.Horizontal, pen, describtion);
                // The label sits above the line at (10, -15) when it should appear on the line,
                // and just below it at (12, 3) otherwise.
                line.MarkTextLocationShift = isDescribtionOnTheLine ? new Vector(10, -15) : new Vector(12, 3);
                MarkLines.Add(line);
            }

            // The list-view line gets its own point object, filled from the chart point's exported
            // data, so the two lines do not share one point instance.
            point = new Cal2Chart2DPoint();
            point.ImportData(markPoint.ExportData());            
            point2 = ListViewMarkLines.FirstOrDefault(l => l.Name == lineName);
            if (point2 != null)
            {
                point2.MarkPoint = point;
                point2.MarkText = describtion;
            }
            else
            {
                pen = new Pen(lineColor, 1);
                pen.DashStyle = new DashStyle(new double[] { 20, 10 }, 0);

                point2 = new Cal2Chart2DMarkLine<Cal2Chart2DPoint>(lineName, point, Orientation.Horizontal, pen, describtion);
                point2.MarkTextLocationShift = isDescribtionOnTheLine ? new Vector(10, -15) : new Vector(12, 3);
                ListViewMarkLines.Add(point2);
            }
        }

        /// <summary>
        /// Removes the named line from both lists. Any exception is logged and swallowed, so a
        /// failed removal never reaches the caller.
        /// </summary>
        private void RemoveMarkLine(string lineName)
        {
            try
            {
                MarkLines.Remove(lineName);
                ListViewMarkLines.Remove(lineName);
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        public int SelectedTestProgressTabIndex
        {
            get
            {
                return _SelectedTestProgressTabIndex;
            }
            set
            {
                SetPropertyValue(ref _SelectedTestProgressTabIndex, value, () => SelectedTestProgressTabIndex);
            }
        }

        public int TestProgressTabItemHeight
        {
            get
            {
                return _TestProgressTabItemHeight;
            }
            set
            {
                SetPropertyValue(ref _TestProgressTabItemHeight, value, () => TestProgressTabItemHeight);
            }
        }
        #endregion
        #region Methods

        #region SetPoint's CalibrationPoint State Methods
        /// <summary>
        /// Clears IsCurrent on every point of every test item, then marks only cpInfo as current.
        /// The All calls always return true, so they visit every element and act as a plain loop.
        /// </summary>
        private void SetSetPointRunState(GeneralTemperatureTaskCalPointInfo cpInfo)
        {
            CalibrationTask.CalProfile.TestItems.All(t =>
            {
                t.Points.All(p =>
                {
                    p.IsCurrent = false;
                    return true;
                });
                return true;
            });

            if (cpInfo != null)
                cpInfo.IsCurrent = true;

            // Shows the tab of CurrentCalibrationItem. If that item is not in TestItems, IndexOf
            // returns -1 and the first tab is used instead.
            var index = CalibrationTask.CalProfile.TestItems.IndexOf(CurrentCalibrationItem);
            if (index < 0)
                index = 0;
            SelectedTestProgressTabIndex = index;
        }
        #endregion
        /// <summary>
        /// Resets the test-progress tabs for a new profile. The tab item height is 30 when more
        /// than one item is enabled and 0 otherwise. IsShowTestItemInfo counts all items, whether
        /// enabled or not.
        /// </summary>
        public void InitializeTestItemProfile()
        {            
            TestProgressTabItemHeight = CalibrationTask.CalProfile.TestItems.Count(t => t.IsEnable) > 1 ? HEAT_PRESERVATION_EXTENDED_TIME_S : 0;
            SelectedTestProgressTabIndex = 0;
            IsShowTestItemInfo = CalibrationTask.CalProfile.TestItems.Count > 1;
        }

        /// <summary>
        /// Returns "---" for a missing or empty temperature. Otherwise it returns the value rounded
        /// to ControllerDisplayDecimals, followed by the unit's display text; a value rounded to
        /// 25.12 with a unit displayed as °C gives "25.12°C".
        /// </summary>
        public string GetTemperatureString(Temperature t)
        {
            if (t == null || t.IsEmpty())
                return "---";

            return t.Value.Round(ControllerDisplayDecimals) + t.Unit.Display;
        }

        /// <summary>
        /// Same formatting for a raw double with an explicit unit string. NaN is shown as "---".
        /// </summary>
        public string GetTemperatureString(double t, string unit)
        {
            if (double.IsNaN(t))
                return "---";

            return t.Round(ControllerDisplayDecimals) + unit;
        }

        /// <summary>
        /// Adds one row to the control-deviation history, giving the current phase, the standard
        /// temperature, the deviation and the clock time. The phase label stays empty for any
        /// process other than the three listed.
        /// </summary>
        public void SetCurrentControlDeviationHistoryInfo(string deviationString)
        {
            var temp = GetTemperatureString(StandardTemperature);
            string currentPointCalibrateProcessString = string.Empty;
            if (CurrentPointCalibrateProcess == SetPointCalibrateProcess.JudgeControlDeviation)
                currentPointCalibrateProcessString = LanguageHelper.Instance.GetString("LANG_DOMAIN_TESTPROGRAMSTATUS_BEFORE_KEEPING_TEMPERATURE");
            else if (CurrentPointCalibrateProcess == SetPointCalibrateProcess.JudgingStableBeforeCollectingData)
                currentPointCalibrateProcessString = LanguageHelper.Instance.GetString("LANG_DOMAIN_TESTPROGRAMSTATUS_BEFORE_COLLECTING_DATA");
            else if (CurrentPointCalibrateProcess == SetPointCalibrateProcess.CollectingData)
                currentPointCalibrateProcessString = LanguageHelper.Instance.GetString("LANG_DOMAIN_TESTPROGRAMSTATUS_COLLECTING_DATA");

            // Columns are padded to 15, 15, 15 and 10 characters to match the header built in
            // InitTestPanelPointCalParameter, so the rows line up under it.
            var controlDeviationLine = string.Format("{0} | {1} | {2} | {3}",
                currentPointCalibrateProcessString.PadRight(15),
                temp.PadRight(15),
                deviationString.PadRight(15),
                DateTime.Now.ToString("HH:mm:ss").PadRight(10));

            // The history starts as the WaitingDetection placeholder. The first real row replaces
            // that placeholder, and each later row is put in front, so the newest entry is always
            // on top.
            if (CurrentControlDeviationHistoryInfo == TemperatureControlDeviationStatus.WaitingDetection.ToString())
                CurrentControlDeviationHistoryInfo = controlDeviationLine;
            else
                CurrentControlDeviationHistoryInfo = string.Format("{0}{1}{2}", controlDeviationLine, System.Environment.NewLine, CurrentControlDeviationHistoryInfo);
        }

        /// <summary>
        /// Prepares the test panel for one calibration point. It looks up the parameters bound to
        /// the point's temperature, resets every indicator to WaitingDetection or NaN, builds the
        /// limit texts and the history header, and finally starts the data collector with the
        /// fluctuation limit and window.
        /// </summary>
        private void InitTestPanelPointCalParameter(GeneralTemperatureTaskCalPointInfo point)
        {
            CurrentCalibrationParameter = CalibrationTask.CalSetting.GetParameter(point.BindingCalPointTemperature);

            CurrentFluctuationLimitTime = CurrentCalibrationParameter.FluctuateMinutes.ToString() + "min";
            CurrentControlDeviation = TemperatureControlDeviationStatus.WaitingDetection.ToString();
            CurrentFluctuation = TemperatureControlDeviationStatus.WaitingDetection.ToString();           
            CurrentFluctuationValue = Double.NaN;
            CurrentControlDeviationValue = Double.NaN;
            CurrentControlDeviationHistoryInfo = TemperatureControlDeviationStatus.WaitingDetection.ToString();
            CurrentControlDeviationHistoryInfoHeader = string.Format("{0} | {1} | {2} | {3}",
                                            LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TASKSTATUS").PadRight(15),
                                            LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_REFERENCEVALUE").PadRight(15),
                                            LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TEMPERATUREDEVIATION").PadRight(15),
                                            LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TEMPERATUREDEVIATION_CHECKTIME").PadRight(10));
            // The toggle appears only when the temperature standard panel is hidden and the
            // standard test data panel needs a channel configured.
            IsShowControlDeviationToggleButton = !IsShowTemperatureStandardPanel && StandardTestDataPanel.IsNeedConfigChannel;

            // A fluctuation limit of 0.01 with unit °C is shown as "0.01°C", and an allowable
            // deviation of 0.05 is shown as "±0.05°C".
            CurrentFluctuationLimitStr = CurrentCalibrationParameter.ControlFluctuationLimits.Value.ToString() + point.Unit;
            CurrentControlDeviationLimitStr = string.Format("±{0}", CurrentCalibrationParameter.AllowableControlDeviation.Value.ToString() + point.Unit);

            IsShowControlDeviationInfo = true;
            HeatPreservationTimeSpan = TimeSpan.FromMinutes(CurrentCalibrationParameter.HeatPreservationMinutes);

            // Must run after the fields above are reset, because collection judges stability
            // against ControlFluctuationLimits over a FluctuateMinutes window.
            BeginDataCollector(CurrentCalibrationParameter.ControlFluctuationLimits.Value, TimeSpan.FromMinutes(CurrentCalibrationParameter.FluctuateMinutes));
        }
        private void SetCurrentPointUncertaintyData()
        {
        }

        private void SetCalItemPointUncertaintyData(List<UncertaintyConfiguration> uncertaintyConifgs, TemperatureDUTTestPanel dutPanel, UncertaintyCalibrationItemType type)
        {
        }

        private void SetCurrentPointEvaluationData(SetPointEvaluationData currentData, TemperatureSetPointDataBase currentSetPointData, UncertaintyCalibrationItemType type, string modelID)
        {
        }


        /// <summary>
        /// True only after StartGetLiveData has connected successfully. StopGetLiveData clears it
        /// first thing.
        /// </summary>
        public bool IsStartTDAP 
        { 
            get 
            {
                return _IsStartTDAP;
            }
            set
            {
                SetPropertyValue(ref _IsStartTDAP, value, () => IsStartTDAP);
            }
        }

        /// <summary>
        /// Restarts live data from the TDAP source. An earlier session is stopped first, then the
        /// component for the UUT type is loaded. Next, the component's entries are marked, the
        /// server address is read from "&lt;UUT type name&gt;.ini", and the server and then the
        /// device are connected. Any missing setting or failed connection shows a message and stops
        /// the calibration, leaving IsStartTDAP false.
        /// </summary>
        protected override void StartGetLiveData()
        {
            if (IsStartTDAP)
            {
                StopGetLiveData();
            }

            LoadTDAPComponent(CalibrationTask.UUTType.UUTTypeID);
            var configFileName = string.Format("{0}.ini",
                                               CalibrationTask.UUTType.Name);

            if (TDAPComponentHelper.ComponentInfoList != null)
            {
                // An entry is checked if any UUT in the task refers to it by TdapDCInfo.Id. The
                // return only ends the lambda for that entry, which skips the Checked = false
                // below it.
                TDAPComponentHelper.ComponentInfoList.ForEach(t =>
                {
                    foreach (TemperatureUUTInfo uutInfo in CalibrationTask.UUTList)
                    {
                        if (uutInfo.TdapDCInfo != null && uutInfo.TdapDCInfo.Id == t.ID)
                        {
                            t.Checked = true;
                            return;
                        }
                    }
                    t.Checked = false;
                });
            }
            TDAPComponentHelper.CreateComponentInstance();
            // Reads the IPAddress and Port keys from the ScanSettings section. A missing value or
            // a port that is not an integer aborts the start.
            var ip = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + configFileName, "ScanSettings", "IPAddress");
            var str_temp = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + configFileName, "ScanSettings", "Port");
            int port;
            if (string.IsNullOrEmpty(ip) || string.IsNullOrEmpty(str_temp) || !int.TryParse(str_temp, out port))
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TDAP_MQTT_SERVER_CONECTTING"));
                StopCalibration(false, true, true);
                return;
            }

            //连接MQTT服务器
            TDAPComponentHelper.ConnectTDAPServer(ip, port);
            // Waits 200 ms after the server connection, before the device connects to the same
            // address and port.
            System.Threading.Thread.Sleep(200);

            var result = TDAPComponentHelper.TDAPDevice.Connect(ip, port);

            
            if (!result)
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TDAP_MQTT_SERVER_CONECTTING"));
                StopCalibration(false, true, true);
                return;
            }

            // Base live-data handling starts only after a successful connect, and only then is the
            // flag set.
            base.StartGetLiveData();
            IsStartTDAP = true;
        }

        /// <summary>
        /// Clears the flag and stops base live-data handling, then disposes the TDAP device before
        /// disposing the component itself.
        /// </summary>
        protected override void StopGetLiveData()
        {
            IsStartTDAP = false;
            base.StopGetLiveData();            
            if (TDAPComponentHelper != null)
            {
                TDAPComponentHelper.TDAPDevice.Dispose();
                TDAPComponentHelper.DisposeComponent();
            }
        }

        /// <summary>
        /// Routes one TDAP reading to its DUT panel. A null event, DUT or live data is ignored.
        /// </summary>
        protected override void TDAPDevice_LiveDatasChanged(object sender, LiveDataChangedEventArgs e)
        {
            if (e == null || e.DUT == null || e.DUT.LiveData == null)
                return;

            var factoryNo = e.DUT.SerialNumber;
            // The panel is first matched by serial number. If the reading carries a device
            // address, the address match replaces it, even when that leaves no panel.
            var dutPanel = DUTTestPanelList.Where(t => t.UUTInfo.FactoryNo == factoryNo).FirstOrDefault();
            if (!string.IsNullOrEmpty(e.DUT.DeviceAdress))
                dutPanel = DUTTestPanelList.Where(t => t.UUTInfo.DeviceAddress == e.DUT.DeviceAdress).FirstOrDefault();

            if (dutPanel == null) return;  //如果没有对应的UUT,则返回

            // Only the first channel of the reading is used.
            var liveData = e.DUT.LiveData.Channels[0].Value;
            var unit = e.DUT.LiveData.Channels[0].UnitId;
            dutPanel.UUTLiveData = liveData;
            dutPanel.LiveDataTime = e.DUT.LiveDataTime;
            // NaN or infinite readings are shown as "---". Other readings are rounded to the UUT's
            // decimal digits and followed by the parsed unit text.
            if (double.IsNaN(liveData) || double.IsInfinity(liveData))
                dutPanel.UUTLiveDataString = "---";
            else
                dutPanel.UUTLiveDataString = string.Format("{0}{1}", liveData.Round(dutPanel.TestData.UUTDecimalDigits), Unit.Parse(unit).ToString());
        }

        //同步各个点的任务
        private void DataCollectionSync(List<SetPointCalibrateProcess> calibrateProcesses, TemperatureTestProgramStatus testProgramStatus)
        {
            // Returns at once for a null or empty phase list. Otherwise it closes the data
            // collection panel and, if the peers are not yet in sync, sets the given status and
            // polls until they are or until the task should stop running.
            if (calibrateProcesses == null || calibrateProcesses.Count == 0)
                return;

            IsOpenDataCollectionPanel = false;

            if (!TasksSyncCompleted(calibrateProcesses))
            {
                ProgramStatus = testProgramStatus;
                do
                {
                    // Waits 0.9 through DispatcherSleeper between checks, then gives up as soon as
                    // IsContinueRunningTask returns false.
                    DispatcherSleeper.Sleep(0.9);
                    if (!IsContinueRunningTask())
                    {
                        break;
                    }
                } while (!TasksSyncCompleted(calibrateProcesses));
            }
        }

        /// <summary>
        /// Collects the online tasks that have task sync enabled, are running, and share this
        /// task's set point value and unit, UUT type ID and configuration ID. Sync is complete when
        /// every one of them is in one of the given phases. If no task qualifies, All returns true.
        /// </summary>
        private bool TasksSyncCompleted(List<SetPointCalibrateProcess> calibrateProcesses)
        {
            List<TemperatureSensorTestProgramViewModelBase> sycnedTask = new List<TemperatureSensorTestProgramViewModelBase>();
            // Each list entry must be null or a TemperatureSensorTestProgramViewModelBase, because
            // the typed foreach casts every item.
            foreach (TemperatureSensorTestProgramViewModelBase temperatureTestProgramViewModel
                                    in TemperatureCalTaskManager.Instance.DashboardViewModel.OnlineTestProgramViewModelList)
            {
                if (temperatureTestProgramViewModel == null ||
                        !temperatureTestProgramViewModel.CalibrationTask.CalStrategySettings.IsCheckedTaskSync)
                    continue;

                if (temperatureTestProgramViewModel.CurrentSetPoint.SetPoint == CurrentSetPoint.SetPoint &&
                    temperatureTestProgramViewModel.CurrentSetPoint.Unit == CurrentSetPoint.Unit &&
                    temperatureTestProgramViewModel.CalibrationTask.UUTType.UUTTypeID == CalibrationTask.UUTType.UUTTypeID &&
                    temperatureTestProgramViewModel.CalibrationTask.CalConfigurationID == CalibrationTask.CalConfigurationID &&
                    temperatureTestProgramViewModel.IsRunning)
                {
                    sycnedTask.Add(temperatureTestProgramViewModel);
                }
            }

            return sycnedTask.All(t => calibrateProcesses.Contains(t.CurrentPointCalibrateProcess));
        }

        #region SharingDevice
        /// <summary>
        /// Devices need locking during collection if any standard panel, the cooling panel or any
        /// DUT panel needs a channel configured.
        /// </summary>
        public bool IsLockSharingDeviceWhenCollectingData()
        {
            return (StdTestPanelList.Count(t => t.IsNeedConfigChannel) > 0 || CoolTestDataPanel.IsNeedConfigChannel) ||
                    DUTTestPanelList.FirstOrDefault(t => t.IsNeedConfigChannel) != null;
        }

        /// <summary>
        /// Same check as during collection, but DUT panels are not considered when only reference
        /// values are read.
        /// </summary>
        public bool IsLockSharingDeviceWhenReadingReference()
        {
            return StdTestPanelList.Count(t => t.IsNeedConfigChannel) > 0 || CoolTestDataPanel.IsNeedConfigChannel;
        }

        /// <summary>
        /// Asks the shared-device manager to lock this task's measuring devices for it, and always
        /// succeeds in developer mode. The multimeter and channel-switch pair takes priority, and
        /// each of them is added only if its communication instance is an ISharingDevice. The
        /// multichannel collector is used only when that pair is incomplete. The list passed on can
        /// be empty.
        /// </summary>
        public bool LockSharingDevice()
        {
            //在调试模式下不管
            if (TemperatureCalTaskManager.Instance.IsDeveloperMode)
                return true;
            //先添加要锁定的设备
            var sharingDevices = new List<ConfigurableDevice>();
            if (WorkingMultimeter != null && WorkingMultiplexChannelSwitch != null)
            {
                if (WorkingMultimeter.CommInstance is ISharingDevice)
                    sharingDevices.Add(WorkingMultimeter);
                if (WorkingMultiplexChannelSwitch.CommInstance is ISharingDevice)
                    sharingDevices.Add(WorkingMultiplexChannelSwitch);
            }
            else if (WorkingMultiChannelTemperatureCollector != null && WorkingMultiChannelTemperatureCollector.CommInstance is ISharingDevice)
            {
                sharingDevices.Add(WorkingMultiChannelTemperatureCollector);
            }
            return SharingDeviceManager.Instance.LockSharingDevice(sharingDevices, this);
        }

        /// <summary>
        /// Uses the same device selection as LockSharingDevice, but only asks the manager whether
        /// this task could take the devices, without locking them.
        /// </summary>
        public bool IsEnableOccupySharingDevice()
        {
            //在调试模式下不管
            if (TemperatureCalTaskManager.Instance.IsDeveloperMode)
                return true;
            //先添加要锁定的设备
            var sharingDevices = new List<ConfigurableDevice>();
            
            if (WorkingMultimeter != null && WorkingMultiplexChannelSwitch != null)
            {
                if (WorkingMultimeter.CommInstance is ISharingDevice)
                    sharingDevices.Add(WorkingMultimeter);
                if (WorkingMultiplexChannelSwitch.CommInstance is ISharingDevice)
                    sharingDevices.Add(WorkingMultiplexChannelSwitch);
            }
            else if (WorkingMultiChannelTemperatureCollector != null && WorkingMultiChannelTemperatureCollector.CommInstance is ISharingDevice)
            {
                sharingDevices.Add(WorkingMultiChannelTemperatureCollector);
            }
            return SharingDeviceManager.Instance.IsEnableOccupySharingDevice(sharingDevices, this);
        }

        /// <summary>
        /// The pair is checked only when both devices are sharing devices; otherwise the collector
        /// is checked. When neither case applies there is nothing to hold, so it returns true.
        /// </summary>
        public bool IsLockingSharingDevice()
        {
            if (WorkingMultimeter != null && WorkingMultiplexChannelSwitch != null
                        && WorkingMultimeter.CommInstance is ISharingDevice
                        && WorkingMultiplexChannelSwitch.CommInstance is ISharingDevice)
            {
                return SharingDeviceManager.Instance.IsLockingSharingDevice(new List<ConfigurableDevice>() { WorkingMultimeter, WorkingMultiplexChannelSwitch }, this);
            }
            else if (WorkingMultiChannelTemperatureCollector != null && WorkingMultiChannelTemperatureCollector.CommInstance is ISharingDevice)
            {
                return SharingDeviceManager.Instance.IsLockingSharingDevice(new List<ConfigurableDevice>() { WorkingMultiChannelTemperatureCollector }, this);
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Releases the devices only when device sharing mode is enabled.
        /// </summary>
        public void UnLockCurrentPointSharingDevice()
        {
            //当前点锁定需要解锁
            if (_EnabledDeviceSharingMode)
            {
                UnLockSharingDevice();
            }
        }

        /// <summary>
        /// The three checks are independent, so one call can release the pair, the collector and
        /// the temperature controller together. The controller is released here even though
        /// LockSharingDevice never includes it.
        /// </summary>
        public void UnLockSharingDevice()
        {
            if ((WorkingMultimeter != null && WorkingMultiplexChannelSwitch != null
                                           && WorkingMultimeter.CommInstance is ISharingDevice
                                           && WorkingMultiplexChannelSwitch.CommInstance is ISharingDevice)
           )
            {
                SharingDeviceManager.Instance.UnLockSharingDevice(new List<ConfigurableDevice>() { WorkingMultimeter, WorkingMultiplexChannelSwitch }, this);
            }
            if ((WorkingMultiChannelTemperatureCollector != null && WorkingMultiChannelTemperatureCollector.CommInstance is ISharingDevice)
            )
            {
                SharingDeviceManager.Instance.UnLockSharingDevice(new List<ConfigurableDevice>() { WorkingMultiChannelTemperatureCollector }, this);
            }
            if ((WorkingTemperatureController != null && WorkingTemperatureController.CommInstance is ISharingDevice)
                                           )
            {
                SharingDeviceManager.Instance.UnLockSharingDevice(new List<ConfigurableDevice>() { WorkingTemperatureController }, this);
            }
        }
        #endregion
        #endregion
    }
}
