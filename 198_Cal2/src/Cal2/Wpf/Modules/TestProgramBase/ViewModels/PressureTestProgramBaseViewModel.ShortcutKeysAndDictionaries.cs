/*
 * Handles the pressure-program side of a calibration run. Before a run, it checks live environment
 * readings against the profile's alarm ranges and asks the user whether to continue. It also shows
 * silent-mode countdown messages, closes windows owned by the program window, and waits for
 * reference readings to settle at or below zero. Dictionary and customer handlers either show a
 * modal management dialog or reload data, then store the new list in a cache property and push the
 * same list to every station. TDAP handling records which serial ports the solution's devices
 * already use and turns DUT live data into panel display text. The keyboard handlers check a
 * global enable flag and the program state before starting, pausing, stopping or scrolling, and
 * most of them swallow exceptions so a failed key press does nothing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows;
using Cal2.Device.Interfaces.Pressure;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.Wpf.Business.Views;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Metro.Controls;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase.Views;
using Cal2.Util;
using Cal2.DataAccess;
using Cal2.Wpf.ModuleBase.ViewModels;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Selbera.Domain.Mechanics;
using Cal2.DataAccess.DataClass;
using System.Windows.Controls;
using Cal2.Wpf.ModuleBase.Views;
using Cal2.Device;
using System.Threading;
using Selbera.Domain.Electricity;
using Cal2.Device.TDAPDevice;
using Cal2.Device.Interfaces.Base;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    public abstract partial class PressureTestProgramBaseViewModel : TestProgramViewModelBase
    {
        /// <summary>
        /// Returns false only when at least one reading is out of range and the user answers
        /// anything other than Yes. It returns true when the check is turned off, when environment
        /// data is invalid, when every reading is in range, or when any step throws, because the
        /// empty catch falls through to the final return.
        /// </summary>
        public bool ValidEnvironmentDeviceValue()
        {
            try
            {
                // The global device switch and the profile's alarm flag must both be set, and the
                // monitor must report valid data. Otherwise no reading is examined and the method
                // goes straight to returning true.
                if (GlobalParam.Instance.EnableEnvironmentDevice && CalibrationProfile.IsEnableEnvironmentInfoOverRangeAlarm)
                    if (MyEnvironmentMonitorService.Instance.IsValidEnvironmentData)
                    {
                        // Collects one localized line per out-of-range quantity, so a single
                        // question can list temperature, humidity and pressure problems together.
                        StringBuilder sb = new StringBuilder();

                        Temperature temperature;
                        Humidity humidity;
                        // Temperature and humidity are checked only when the live read succeeds.
                        // Barometric pressure below is read and checked whatever this call
                        // returns.
                        if (MyEnvironmentMonitorService.Instance.GetTemperatureHumidityLiveData(out temperature, out humidity))
                        {
                            // The profile's bounds are taken as degrees Celsius. An empty reading
                            // or an empty range skips the check, so unset bounds raise no alarm.
                            // For example, a range of 20 to 25 with a reading of 27 appends one
                            // line showing both values.
                            TemperatureRange temperatureRange = new TemperatureRange(CalibrationProfile.TemperatureAlarmLower, CalibrationProfile.TemperatureAlarmUpper, TemperatureUnit.C);
                            if (!temperature.IsEmpty() && !temperatureRange.IsEmpty())
                                if (!temperatureRange.Contains(temperature))
                                    sb.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_ENVIRONMENT_TEMPERATURE_OVER_RANGE"), temperatureRange.ToString(), temperature.ToString()));

                            // The humidity bounds are taken in %RH and follow the same rule: the
                            // check runs only when both the reading and the range are non-empty.
                            HumidityRange humidityRange = new HumidityRange(CalibrationProfile.HumidityAlarmLower, CalibrationProfile.HumidityAlarmUpper, HumidityUnit.RH);
                            if (!humidity.IsEmpty() && !humidityRange.IsEmpty())
                                if (!humidityRange.Contains(humidity))
                                    sb.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_ENVIRONMENT_HUMIDITY_OVER_RANGE"), humidityRange.ToString(), humidity.ToString()));
                        }

                        // The pressure bounds are in kPa. The reading is fetched on its own,
                        // outside the temperature and humidity success branch.
                        Pressure pressure = MyEnvironmentMonitorService.Instance.GetBarometricPressureLiveData();
                        PressureRange pressureRange = new PressureRange(CalibrationProfile.AtmosphereAlarmLower, CalibrationProfile.AtmosphereAlarmUpper, PressureUnit.kPa);
                        if (!pressure.IsEmpty() && !pressureRange.IsEmpty())
                            if (!pressureRange.Contains(pressure))
                                sb.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_ENVIRONMENT_PRESSURE_OVER_RANGE"), pressureRange.ToString(), pressure.ToString()));

                        // With no lines collected, the method skips the question and returns true.
                        // Otherwise a blank line and the continue prompt are appended before the
                        // Yes/No dialog.
                        if (sb.Length > 0)
                        {
                            sb.Append(System.Environment.NewLine);
                            sb.Append(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DO_YOU_WANT_TO_CONTINUE"));
                            if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), sb.ToString()) != MessageBoxResult.Yes)
                                return false;
                        }
                    }
            }
            catch { }
            return true;
        }

        #region 安静校准模式
        /// <summary>
        /// Read-only view of the configuration's silent-mode switch; nothing here sets it.
        /// </summary>
        public bool IsQuiteTestMode
        {
            get
            {
                return TestConfiguration.SilentModeEnabled;
            }
        }

        /// <summary>
        /// Holds the countdown passed to the message box by ShowWarningAndErrorOfQuiteTestMode. The
        /// setter stores any value unchecked.
        /// </summary>
        public int CountdownOfQuiteTestMode
        {
            get
            {
                return _CountdownOfQuiteTestMode;
            }
            set
            {
                _CountdownOfQuiteTestMode = value;
            }
        }

        /// <summary>
        /// 显示安静校准模式倒计时信息和错误信息
        /// </summary>
        protected virtual void ShowWarningAndErrorOfQuiteTestMode(string resxMsg, bool isResx = true)
        {
            // When isResx is true, resxMsg is looked up as a localization key. When it is false,
            // the text is shown as given.
            ACalMessageBox.ShowWarningAndErrorWithCountDown(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                isResx ? LanguageHelper.Instance.GetString(resxMsg) : resxMsg, CountdownOfQuiteTestMode);
        }
        #endregion

        #region Close Special Window
        /// <summary>
        /// 校准程序所在的Windows
        /// </summary>
        /// <returns></returns>
        private bool IsInTestProgrameWindows()
        {
            // CloseWindow runs first and unconditionally, so qualifying owned windows are closed
            // even when this view is already the active module view. The result is true if either
            // condition holds.
            var isValid = CloseWindow(Application.Current.Windows, MyWindow);
            return View == ModuleManager.Instance.CurrentModuleActivatedViewKey || isValid;
        }

        /// <summary>
        /// 返回关闭窗口
        /// </summary>
        /// <param name="windows"></param>
        /// <param name="ownerWindow"></param>
        /// <returns>True：成功关闭窗口</returns>
        private bool CloseWindow(WindowCollection windows, Window ownerWindow)
        {
            try
            {
                var validWindows = new List<Window>();
                // Scans every application window. A data-program window, certificate export, PDF
                // print dialog or message box anywhere aborts the scan with false before anything
                // is closed.
                foreach (Window item in windows)
                {
                    //判断Window是否有效
                    if ((item.DataContext is DataProgramViewModelBase) || item is CertificateExportConfigView || item is PdfPrintDialog || item is ACalMessageboxView)
                        return false;

                    // Only windows whose owner is MyWindow become candidates for closing.
                    if (item.Owner == MyWindow)
                        validWindows.Add(item);
                }

                //只有存在特定类型窗口，且所有有效窗口均为特定窗口时，强制关闭
                if (validWindows.All(t => (t is OperationOptionsOnFinishingTestView) || t is GlowWindow))
                {
                    // If closing a window throws, the catch turns the result into false, even
                    // though earlier windows may already be closed.
                    validWindows.ForEach(t => t.Close());
                    return true;
                }
            }
            catch { }
            return false;
        }
        #endregion

        #region 等待压力控制器和压力计读数归零
        /// <summary>
        /// 等待压力控制器和压力计读数归零，避免安静校准模式函数超时未返回的问题
        /// </summary>
        protected virtual bool IsZero()
        {
            // The query is lazy, so each poll below re-reads ReadingValue from the auto readers
            // that have a UUT panel. Waiting happens only when the working controller's comm
            // instance implements IWaitZero and at least one such reader exists.
            var workingReferences = AutoReaderVmList.Where(t => t.UUTPanel != null);
            if (WorkingPressureController != null && WorkingPressureController.CommInstance is IWaitZero
                && workingReferences != null && workingReferences.Count() > 0)
            {
                //等待压力计归零
                var terminateEvent = DateTime.Now.AddSeconds(60);
                bool isZero = false;
                int count = 0;
                do
                {
                    // Polls every 100 ms. A NaN reading counts as zero, so a reader with no value
                    // never blocks the wait.
                    Thread.Sleep(100);
                    isZero = workingReferences.All(t => double.IsNaN(t.ReadingValue) || t.ReadingValue <= 0);
                    // Counts consecutive zero polls, and any nonzero poll resets the count. The
                    // loop continues while the count is at most 5, so it exits on the sixth
                    // straight zero poll, after about 600 ms of stable readings, or at the
                    // deadline.
                    if (isZero)
                        count++;
                    else
                        count = 0;
                }
                while (DateTime.Now <= terminateEvent && count <= 5);
            }

            // Returns true on every path, including a timeout, so callers cannot tell whether the
            // readings settled.
            return true;
        }
        #endregion

        #region Dictionary
        /// <summary>
        /// Shows the dictionary management dialog for one category, then rebuilds the list from the
        /// dialog's entries. The rebuilt list is stored in that category's cache property and
        /// assigned to every station.
        /// </summary>
        public void ManageDictionary(DictionaryCategory category)
        {
            int? uutTypeID = TestConfiguration.Configuration.UUTTypeID;
            // Manufacturer, install mode and install location entries are not tied to a UUT type,
            // so the dialog receives a null type id for them. The other categories use the
            // configuration's UUT type id.
            if (category == DictionaryCategory.Manufacturer || category == DictionaryCategory.InstallMode || category == DictionaryCategory.InstallLocation)
            {
                uutTypeID = null;
            }
            SystemDictionaryManagementViewModel vm = new SystemDictionaryManagementViewModel(category, uutTypeID);
            _uiVisualizer.ShowDialog("Cal2UI_System_DictionaryManagementView", vm, MyViewWindow);

            // Builds one collection from the dialog's entry values after ShowDialog returns. The
            // same instance goes to the cache and to every station, so they all share it.
            var dictionary = new ObservableCollection<string>(vm.SystemDics.Select(t => t.Value).ToList());
            // A category not matched by any branch still shows the dialog, but the rebuilt list is
            // discarded.
            if (category == DictionaryCategory.UUTName)
            {
                UUTNameListCache = dictionary;
                foreach (var item in TestProgramStations)
                {
                    item.UUTNameList = dictionary;
                }
            }
            else if (category == DictionaryCategory.Specification)
            {
                UUTModelListCache = dictionary;
                foreach (var item in TestProgramStations)
                {
                    item.UUTModelList = dictionary;
                }
            }
            else if (category == DictionaryCategory.Manufacturer)
            {
                UUTManufacturerNameListCache = dictionary;
                foreach (var item in TestProgramStations)
                {
                    item.UUTManufacturerNameList = dictionary;
                }
            }
            else if (category == DictionaryCategory.InstallLocation)
            {
                UUTInstallLocationListCache = dictionary;
                foreach (var item in TestProgramStations)
                {
                    item.UUTInstallLocationList = dictionary;
                }
            }
            else if (category == DictionaryCategory.InstallMode)
            {
                UUTInstallModeListCache = dictionary;
                foreach (var item in TestProgramStations)
                {
                    item.UUTInstallModeList = dictionary;
                }
            }
            else if (category == DictionaryCategory.ConnectionType)
            {
                UUTConnectionTypeListCache = dictionary;
                foreach (var item in TestProgramStations)
                {
                    item.UUTConnectionTypeList = dictionary;
                }
            }
            else if (category == DictionaryCategory.OtherInformation)
            {
                UUTOtherInformationListCache = dictionary;
                foreach (var item in TestProgramStations)
                {
                    item.UUTOtherInformationList = dictionary;
                }
            }
        }
        #endregion

        #region Customer

        /// <summary>
        /// 客户的字典维护
        /// </summary>
        public void ManageCustomer()
        {
            // Reloads customers from the data store without showing a dialog. Each station
            // receives the refreshed cache through SetCustomerNameList.
            CustomerListCache = CustomerDAO.GetData();
            foreach (var item in TestProgramStations)
            {
                item.SetCustomerNameList(CustomerListCache);
            }
        }




        #endregion


        /// <summary>
        /// 管理校准地点字典
        /// </summary>
        public void ManageCalPlaceDictionary()
        {
            // Calibration places are not scoped to a UUT type, so the type id is null.
            SystemDictionaryManagementViewModel vm = new SystemDictionaryManagementViewModel(DictionaryCategory.CalPlace, null);

            _uiVisualizer.ShowDialog("Cal2UI_System_DictionaryManagementView", vm, MyViewWindow);

            // Replaces CalPlaceList with a new collection built from the entries left in the
            // dialog.
            CalPlaceList = new ObservableCollection<String>(vm.SystemDics.Select(t => t.Value).ToList());

        }

        /// <summary>
        /// Does nothing without a profile. Otherwise it saves the raw place to the INI file before
        /// any trimming, then adds the trimmed place to the dictionary if it is missing. For
        /// example, " Lab A " is stored in the INI as " Lab A ", while "Lab A" is checked and
        /// added.
        /// </summary>
        public void OnCalPlaceChanged()
        {
            if (CalibrationProfile != null)
            {
                // The INI write happens even when the place is null, empty or whitespace, because
                // it comes before the emptiness check.
                INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "CalibrationConfig.ini", "Environment", "CalPlace", CalibrationProfile.CalPlace);
                //不存则添加校准地点
                if (!string.IsNullOrEmpty(CalibrationProfile.CalPlace?.Trim()))
                {
                    // Contains uses ordinal string equality, so a place that differs only in
                    // letter case is added as a new entry.
                    if (!CalPlaceList.Contains(CalibrationProfile.CalPlace?.Trim()))
                    {
                        SystemDictionaryDAO.BatchAdd(new List<string>() { CalibrationProfile.CalPlace?.Trim() }, DictionaryCategory.CalPlace.TypeName, null);
                        // Reloads CalPlaceList after the insert so the new place shows up in the
                        // list.
                        LoadCalPlaceDictionary();
                    }
                }
            }
        }

        #region TDAP设备
        /// <summary>
        /// Runs the base loading first. When scanning is supported, it shows the scan button and
        /// publishes the serial ports already used by this solution's devices to
        /// TDAPComponentHelper.OccupiedComPorts.
        /// </summary>
        protected override void LoadTDAPComponent(int uutTypeid)
        {
            base.LoadTDAPComponent(uutTypeid);
            if (IsSupportScanTDAPDevice)
            {
                IsShowScanUUTButton = true;

                var ports = GetTestSolutionDevicesCommPorts();
                TDAPComponentHelper.OccupiedComPorts = ports;
            }
        }

        /// <summary>
        /// Gathers distinct serial port names in a fixed order: multimeter, parallel collector,
        /// pressure controller, multiplex switch and reference. A device whose settings are not
        /// serial-port settings is skipped by the as-cast. For example, a controller and a
        /// reference both on COM3 produce a single COM3 entry. With no such devices the list is
        /// empty.
        /// </summary>
        protected List<string> GetTestSolutionDevicesCommPorts()
        {
            List<string> ports = new List<string>();
            if (WorkingMultimeter != null && WorkingMultimeter.CommInstance != null)
            {
                var multimeter = WorkingMultimeter.CommInstance.CommSettings as Selbera.Comm.Core.SerialPortCommSettings;
                if (multimeter != null)
                {
                    if (!ports.Contains(multimeter.PortName))
                        ports.Add(multimeter.PortName);
                }
            }
            if (WorkingParallelCollector != null && WorkingParallelCollector.CommInstance != null)
            {
                var parallelCollector = WorkingParallelCollector.CommInstance.CommSettings as Selbera.Comm.Core.SerialPortCommSettings;
                if (parallelCollector != null)
                {
                    if (!ports.Contains(parallelCollector.PortName))
                        ports.Add(parallelCollector.PortName);
                }
            }
            if (WorkingPressureController != null && WorkingPressureController.CommInstance != null)
            {
                var pressureController = WorkingPressureController.CommInstance.CommSettings as Selbera.Comm.Core.SerialPortCommSettings;
                if (pressureController != null)
                {
                    if (!ports.Contains(pressureController.PortName))
                        ports.Add(pressureController.PortName);
                }
            }
            if (WorkingPressureMultiplexSwitch != null && WorkingPressureMultiplexSwitch.CommInstance != null)
            {
                var pressureMultiplex = WorkingPressureMultiplexSwitch.CommInstance.CommSettings as Selbera.Comm.Core.SerialPortCommSettings;
                if (pressureMultiplex != null)
                {
                    if (!ports.Contains(pressureMultiplex.PortName))
                        ports.Add(pressureMultiplex.PortName);
                }
            }
            if (WorkingReference != null && WorkingReference.CommInstance != null)
            {
                var reference = WorkingReference.CommInstance.CommSettings as Selbera.Comm.Core.SerialPortCommSettings;
                if (reference != null)
                {
                    if (!ports.Contains(reference.PortName))
                        ports.Add(reference.PortName);
                }
            }
            return ports;
        }

        /// <summary>
        /// Finds the panel for the DUT in the event and writes its first channel's value, unit and
        /// timestamp into that panel's live-data fields.
        /// </summary>
        protected override void TDAPDevice_LiveDatasChanged(object sender, LiveDataChangedEventArgs e)
        {
            if (e != null && e.DUT != null)
                if (e.DUT.LiveData != null)
                {
                    // The first lookup matches the panel's factory number against the DUT serial
                    // number, considering TDAP panels only.
                    var uutPanel = UUTTestPanels.Where(t => t.UUTInfo.FactoryNo == e.DUT.SerialNumber && t.IsTDAPDevice).FirstOrDefault();

                    //TDAP压重打的时候，需要重新配置一次序列号
                    if (!string.IsNullOrEmpty(e.DUT.DeviceAdress))
                        uutPanel = UUTTestPanels.Where(t => t.UUTInfo.DeviceAddress == e.DUT.DeviceAdress && t.IsTDAPDevice).FirstOrDefault();

                    if (uutPanel != null)
                    {
                        // Only channel 0 is used, so Channels must hold at least one entry.
                        // Nothing in this method catches an index failure.
                        var value = e.DUT.LiveData.Channels[0].Value;
                        var unit = e.DUT.LiveData.Channels[0].UnitId;
                        uutPanel.UUTLiveData = value;
                        // Converts the unit id to the unit's display text, which is reused in the
                        // formatted string below.
                        uutPanel.UUTLiveDatUnit = Unit.Parse(unit).ToString();
                        uutPanel.LiveDataTime = e.DUT.LiveDataTime;
                        // NaN and infinite values display as "---". Other values are rounded to
                        // the UUT's decimal digits and followed directly by the unit text, with no
                        // space between them.
                        if (double.IsNaN(value) || double.IsInfinity(value))
                            uutPanel.UUTLiveDataString = "---";
                        else
                            uutPanel.UUTLiveDataString = string.Format("{0}{1}", DecimalDigitsRound.Round(value, uutPanel.UUTTestData.UUTDecimalDigits), uutPanel.UUTLiveDatUnit);
                    }
                }
        }
        #endregion

        #region Shortcut Key
        /// <summary>
        /// 开始校准快捷键触发
        /// </summary>
        private void F5ShortcutKeyTrigger()
        {
            // Starts, resumes or begins adjustment when F5 is enabled globally. Any exception is
            // swallowed, so a failed start does nothing visible here.
            try
            {
                //开始校准快捷键
                if (GlobalParam.Instance.IsEnableStartCalibrationShortcutKey)
                {
                    // By De Morgan, this requires CanStartCalibration and a status of Finished,
                    // Stopped, NoStartup or Paused. A running program therefore ignores F5.
                    if (CanStartCalibration && (!(ProgramStatus != TestProgramStatus.Finished && ProgramStatus != TestProgramStatus.Stopped && ProgramStatus != TestProgramStatus.NoStartup) || ProgramStatus == TestProgramStatus.Paused))
                    {
                        // Adjustment mode always calls StartAdjustment, even when the status is
                        // Paused.
                        if (IsInAdjustmentMode)
                        {
                            StartAdjustment();
                        }
                        else
                        {
                            // Outside adjustment mode, a paused run is continued rather than
                            // restarted.
                            if (ProgramStatus == TestProgramStatus.Paused)
                            {
                                ContinueCalibration();
                            }
                            else
                            {
                                StartCalibration();
                            }
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// 停止校准快捷键触发
        /// </summary>
        private void CtrlAndF5ShortcutKeyTrigger()
        {
            // Needs the global stop flag, IsStopCalibration, and a started calibration or
            // adjustment. The mode then decides whether adjustment or calibration is stopped.
            try
            {
                //停止校准快捷键
                if (GlobalParam.Instance.IsEnableStopCalibrationShortcutKey)
                {
                    if (IsStopCalibration && (IsStartCalibration || IsStartAdjustment))
                    {
                        if (IsInAdjustmentMode)
                        {
                            StopAdjustment();
                        }
                        else
                        {
                            StopCalibration();
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// 暂停校准快捷键触发
        /// </summary>
        private void AltAndF5ShortcutKeyTrigger()
        {
            // Needs the global pause flag, IsPauseCalibration, and a started run.
            try
            {
                //暂停校准快捷键
                if (GlobalParam.Instance.IsEnablePauseCalibrationShortcutKey)
                {
                    if (IsPauseCalibration && (IsStartCalibration || IsStartAdjustment))
                    {
                        // In adjustment mode this handler does nothing; only calibration can be
                        // paused with this key.
                        if (IsInAdjustmentMode)
                        {
                        }
                        else
                        {
                            PauseCalibration();
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// 右移快捷键触发
        /// </summary>
        public void CtrlAndRightShortcutKeyTrigger(object parameter)
        {
            // Applies only to horizontal station layouts, and the parameter must be the stations'
            // ScrollViewer. Each press scrolls by the first station's panel width plus a 6-unit
            // border margin. For example, a width of 300 moves the offset by 306.
            try
            {
                //站位移动快捷键
                if (TestConfiguration.StationLayoutMethod == LayoutMethod.Horizontal)
                {
                    if (GlobalParam.Instance.IsEnableStationMoveRightShortcutKey)
                    {
                        //移动端口
                        ScrollViewer stationsViewSV = parameter as ScrollViewer;
                        if (stationsViewSV != null)
                        {
                            int SCROLLVIEW_TO_CONTROL_BORDER_MARGIN = 6;
                            var hOffset = stationsViewSV.HorizontalOffset;
                            //由左到右
                            stationsViewSV.ScrollToHorizontalOffset(hOffset + TestProgramStations[0].UUTPanel.PanelWidth + SCROLLVIEW_TO_CONTROL_BORDER_MARGIN);
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// 左移快捷键触发
        /// </summary>
        public void CtrlAndLeftShortcutKeyTrigger(object parameter)
        {
            // Mirrors the right-move handler: it subtracts the first panel's width plus 6 from the
            // current horizontal offset, and works only in horizontal layout.
            try
            {
                //站位移动快捷键
                if (TestConfiguration.StationLayoutMethod == LayoutMethod.Horizontal)
                {
                    if (GlobalParam.Instance.IsEnableStationMoveLeftShortcutKey)
                    {
                        //移动端口
                        ScrollViewer stationsViewSV = parameter as ScrollViewer;
                        if (stationsViewSV != null)
                        {
                            int SCROLLVIEW_TO_CONTROL_BORDER_MARGIN = 6;
                            var hOffset = stationsViewSV.HorizontalOffset;
                            stationsViewSV.ScrollToHorizontalOffset(stationsViewSV.HorizontalOffset - TestProgramStations[0].UUTPanel.PanelWidth - SCROLLVIEW_TO_CONTROL_BORDER_MARGIN);
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// 下移快捷键触发
        /// </summary>
        public void CtrlAndDownShortcutKeyTrigger(object parameter)
        {
            // Applies only to vertical layouts and scrolls down by the first station's panel
            // height plus 6. For example, a height of 200 moves the offset by 206.
            try
            {
                //站位移动快捷键
                if (TestConfiguration.StationLayoutMethod == LayoutMethod.Vertical)
                {
                    if (GlobalParam.Instance.IsEnableStationMoveDownShortcutKey)
                    {
                        //移动端口
                        ScrollViewer stationsViewSV = parameter as ScrollViewer;
                        if (stationsViewSV != null)
                        {
                            int SCROLLVIEW_TO_CONTROL_BORDER_MARGIN = 6;
                            var vOffset = stationsViewSV.VerticalOffset;
                            stationsViewSV.ScrollToVerticalOffset(vOffset + TestProgramStations[0].UUTPanel.PanelHeight + SCROLLVIEW_TO_CONTROL_BORDER_MARGIN);
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// 上移快捷键触发
        /// </summary>
        public void CtrlAndUpShortcutKeyTrigger(object parameter)
        {
            // Mirrors the down-move handler: it subtracts the first panel's height plus 6 from the
            // vertical offset, and works only in vertical layout.
            try
            {
                //站位移动快捷键
                if (TestConfiguration.StationLayoutMethod == LayoutMethod.Vertical)
                {
                    if (GlobalParam.Instance.IsEnableStationMoveUpShortcutKey)
                    {
                        //移动端口
                        ScrollViewer stationsViewSV = parameter as ScrollViewer;
                        if (stationsViewSV != null)
                        {
                            int SCROLLVIEW_TO_CONTROL_BORDER_MARGIN = 6;
                            var vOffset = stationsViewSV.VerticalOffset;
                            stationsViewSV.ScrollToVerticalOffset(vOffset - TestProgramStations[0].UUTPanel.PanelHeight - SCROLLVIEW_TO_CONTROL_BORDER_MARGIN);
                        }
                    }
                }
            }
            catch { }
        }
        #endregion

        /// <summary>
        /// 打开向导流程
        /// </summary>
        public void OpenStationWizardWindow()
        {
            // The wizard opens only when its view model's AllowOpen returns true. ShowView is then
            // run through DispatcherInvoke.
            OnlineFeedbackWizardViewModel vm = new OnlineFeedbackWizardViewModel();
            if (vm.AllowOpen())
            {
                DispatcherInvoke(() =>
                {
                    var ret = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_App_OnlineFeedbackWizardView", vm, View, MyWindow);
                });
            }
        }
    }
}
