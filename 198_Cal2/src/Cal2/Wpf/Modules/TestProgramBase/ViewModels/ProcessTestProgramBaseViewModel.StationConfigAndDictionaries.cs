/*
 * Manages the station side of a process calibration test program. It updates the toolbar buttons
 * and the per-station start permission whenever a station's status changes. It checks UUT data
 * before shared set points are edited, then runs the station configuration dialog and copies its
 * choices into TestConfiguration, the calibration profile and each station. It also refreshes the
 * dictionary lists (names, models, manufacturers, customers, calibration places) and pushes them
 * to every station. StationSetting, TestConfiguration, TestProgramStations and the dictionary
 * caches are shared by all these paths. The dialog result is applied only after OpenStationConfig
 * has saved station info and the dialog returns true, and cache handlers are always detached
 * before the caches are reloaded.
 */
namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;

    using Cal2.Core.Extensions;
    using Cal2.DataAccess;
    using Cal2.DataAccess.DataClass;
    using Cal2.Device.Base;
    using Cal2.Device.Interfaces.Pressure;
    using Cal2.DomainModel;
    using Cal2.DomainModel.Calibration;
    using Cal2.DomainModel.Calibration.Profiles;
    using Cal2.DomainModel.Calibration.Profiles.Process;
    using Cal2.DomainModel.Calibration.UUTInfo;
    using Cal2.DomainModel.Calibration.UUTInfo.ProcessNew;
    using Cal2.DomainModel.TestConfiguration;
    using Cal2.DomainModel.TestConfiguration.TestProgram;
    using Cal2.MetrologyBase;
    using Cal2.Util;
    using Cal2.Wpf.Business.Base;
    using Cal2.Wpf.Business.Base.ViewModels;
    using Cal2.Wpf.Business.Helper;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Configuration;
    using Cal2.Wpf.ModuleBase.Localization;
    using Selbera.Domain;
    using Selbera.Domain.Thermology;
    using Unit = Selbera.Domain.Unit;

    public abstract partial class ProcessTestProgramBaseViewModel : TestProgramViewModelBase
    {
              
        /// <summary>
        /// Runs through each panel's TestProgramStatusChangedAction and recomputes the button state
        /// from all stations, not just the one that changed. For example, with two stations
        /// calibrating, one Paused and one Running, Start is hidden and Stop shown; allPaused is
        /// false and nextPause is true, so Pause is shown and Continue hidden.
        /// </summary>
        private void OnStationStatusChanged(ProcessTestProgramStationViewModel stationVM, TestProgramStatus status)
        {
            // Start is offered only when no station is calibrating; with an empty station list All
            // returns true, so Start is shown and the other three buttons are hidden.
            IsShowStartCalButton = TestProgramStations.All(t => !((ProcessUUTTestPanelViewModelBase)t.UUTPanel).IsCalibrating);
            if (IsShowStartCalButton)
            {
                IsShowStopCalButton = false;
                IsShowPauseCalButton = false;
                IsShowContinueCalButton = false;
            }
            else
            {
                IsShowStopCalButton = true;
                // Only stations that are calibrating are tested, and Pausing counts the same as
                // Paused, so Continue appears as soon as every running station has at least
                // requested a pause.
                var allPaused = TestProgramStations.Where(t => ((ProcessUUTTestPanelViewModelBase)t.UUTPanel).IsCalibrating).All(t => ((ProcessUUTTestPanelViewModelBase)t.UUTPanel).ProgramStatus == TestProgramStatus.Pausing || ((ProcessUUTTestPanelViewModelBase)t.UUTPanel).ProgramStatus == TestProgramStatus.Paused);
                if (allPaused)
                {
                    IsShowContinueCalButton = true;
                    IsShowPauseCalButton = false;
                }
                else
                {
                    // This is the negation of the allPaused test over the same calibrating
                    // stations, so in this branch it evaluates true and Pause replaces Continue.
                    var nextPause = TestProgramStations.Where(t => ((ProcessUUTTestPanelViewModelBase)t.UUTPanel).IsCalibrating).Any(t => ((ProcessUUTTestPanelViewModelBase)t.UUTPanel).ProgramStatus != TestProgramStatus.Pausing && !(((ProcessUUTTestPanelViewModelBase)t.UUTPanel).ProgramStatus == TestProgramStatus.Paused));
                    if (nextPause)
                    {
                        IsShowContinueCalButton = false;
                        IsShowPauseCalButton = true;
                    }
                }
            }

            // Stations whose panel is calibrating have their scanner-working flag cleared; panels
            // of another type fail the as cast and are left unchanged.
            ProcessUUTTestPanelViewModelBase uc = null;
            foreach (var item in TestProgramStations)
            {
                if (item.UUTPanel != null &&
                    (uc = item.UUTPanel as ProcessUUTTestPanelViewModelBase) != null)
                {
                    if (uc.IsCalibrating)
                    {
                        item.IsScannerWorkingAtCurrentStation = false;
                    }
                }
            }

            // With a multi-channel device, the station that reported the change becomes current.
            // When it starts initializing, Start is disabled on every other station; when it stops
            // or finishes, Start is re-enabled on them. Other statuses leave the other stations'
            // Start state unchanged.
            if (IsHasMultiChannelDevice)
            {
                CurrentTestProgramStation = stationVM;

                if (status == TestProgramStatus.Initializing)
                {
                    TestProgramStations.Where(t => t != stationVM).ForEach(station =>
                    {
                        if (station.UUTPanel != null &&
                            station.UUTPanel is ProcessUUTTestPanelViewModelBase &&
                            ((ProcessUUTTestPanelViewModelBase)station.UUTPanel) != null)
                        {
                            ((ProcessUUTTestPanelViewModelBase)station.UUTPanel).EnableStartCal = false;
                        }
                    });
                }
                else if (status == TestProgramStatus.Stopped ||
                    status == TestProgramStatus.Finished)
                {
                    TestProgramStations.Where(t => t != stationVM).ForEach(station =>
                    {
                        if (station.UUTPanel != null &&
                            station.UUTPanel is ProcessUUTTestPanelViewModelBase &&
                            ((ProcessUUTTestPanelViewModelBase)station.UUTPanel) != null)
                        {
                            ((ProcessUUTTestPanelViewModelBase)station.UUTPanel).EnableStartCal = true;
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Validates the stations first, then deep-clones the first panel's UUT info so the
        /// set-point editor works on a copy and not on live station data. The clone's DUT profile
        /// seeds the editor window. If the user confirms, the edited profile is cloned once, and
        /// that one object is passed to every enabled station; disabled stations keep their
        /// profile.
        /// </summary>
        protected virtual void UUTPointConfig()
        {
            string errorMessage;
            if (this.ValidStationUUTInfo(out errorMessage))
            {
                // The first panel's UUT info is the template for all stations; ValidStationUUTInfo
                // has already rejected an empty panel list.
                UUTBaseInfo uUTBaseInfo = ObjectCloner.Clone<UUTBaseInfo>(this.UUTTestPanels.FirstOrDefault()?.UUTInfo);
                CalibrationProfileBase calibrationProfile = uUTBaseInfo?.DUTProfile;

                // If the template has no DUT profile, nothing happens and no message is shown.
                if (uUTBaseInfo != null && calibrationProfile != null)
                {
                    var comparedUUT = uUTBaseInfo.ConvertToUUT();
                    UUTCalProfileHelper uutProfileHelper = new UUTCalProfileHelper(comparedUUT, calibrationProfile, 
                        true, true, this.MyViewWindow, LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTS"));
                    if (uutProfileHelper.IsOK)
                    {
                        ProcessCalibrationProfile newProfile = uutProfileHelper.Profile.Clone() as ProcessCalibrationProfile;

                        foreach (var item in this.TestProgramStations)
                        {
                            if (item.Enabled)
                            {
                                item.UpdateUUTPanel(newProfile);
                            }
                        }
                    }
                }
            }
            else
            {
                // Shows the localized message produced by the first failed check in
                // ValidStationUUTInfo.
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), errorMessage);
            }
        }

        /// <summary>
        /// Returns false with a localized message on the first failure found, or true with an empty
        /// message. Only panels whose UUTInfo is a Pro_GaugeInfoBase are checked; others pass. The
        /// checks run in order: input signal text, resolution, then accuracy. For example,
        /// Resolution 0.1 with FullScaleAccuracy NaN fails on the third check. A resolution of 0 or
        /// NaN is rejected, but an accuracy of 0 is accepted.
        /// </summary>
        public bool ValidStationUUTInfo(out string errorMessage)
        {
            errorMessage = string.Empty;
            if (UUTTestPanels == null || UUTTestPanels.Count == 0)
            {
                errorMessage = LanguageHelper.Instance.GetString("LANG_MESSAGE_NO_UUT");
                return false;
            }

            var parameterErrors = new List<PressureRange>();
            var pressureSensorTypes = new List<PressureSensorType>();
            var electricTypes = new List<ElectricContactPressureGaugeAdjustType>();
            foreach (var item in this.UUTTestPanels)
            {
                var pressureUut = item.UUTInfo as Pro_GaugeInfoBase;
                if (pressureUut != null)
                {
                    if (string.IsNullOrEmpty(pressureUut.InputSignalString))
                    {
                        errorMessage = LanguageHelper.Instance.GetString("LANG_COMMON_MEASUREMENTRANGECANNOTBEEMPTY");
                        return false;
                    }
                    if (double.IsNaN(pressureUut.Resolution) || pressureUut.Resolution == 0)
                    {
                        errorMessage = LanguageHelper.Instance.GetString("LANG_UUT_INVALIDDIVISION");
                        return false;
                    }
                    if (double.IsNaN(pressureUut.FullScaleAccuracy))
                    {
                        errorMessage = LanguageHelper.Instance.GetString("LANG_UUT_ACCURACYCANNOTBEEMPTY");
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Station info is saved before a fresh StationSetting is built, so the dialog starts from
        /// the current stations. The multi-source option is hidden when a multi-channel device is
        /// present. Environment info is written to the INI file before the dialog opens. Only a
        /// true result applies the settings; false or null discards them.
        /// </summary>
        protected virtual void OpenStationConfig()
        {
            SaveStationInfos();
            StationSetting = CreateProcessStationModeConfigViewModel();
            
            if (StationSetting != null)
            {
                StationSetting.IsShowMulitSourceSetting = !IsHasMultiChannelDevice;
                GlobalDAO.SaveEnvironmentInfoToIniFile(this.CalibrationProfile);
                bool? ret = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_PressureTestProgram_PressureStationModeConfigView", StationSetting, View, MyWindow);
                if (ret.HasValue && ret.Value)
                {
                    SaveStationConfig();
                }
            }
        }

        /// <summary>
        /// Copies the accepted dialog settings into this view model, TestConfiguration and the
        /// stations. Order matters: environment info is loaded first, then the station set may be
        /// rebuilt, and only then are per-station settings applied to the rebuilt stations.
        /// </summary>
        protected virtual void SaveStationConfig()
        {
            LoadEnvironmentInfo(this.CalibrationProfile);
            IsShowBusinessType = StationSetting.IsShowBusinessType;
            IsShowWindowCommandCalPlace = StationSetting.IsShowWindowCommandCalPlace;
            // When the station count or pressure station info changed, the current station is
            // cleared before devices are re-resolved and the stations rebuilt, so no reference to
            // a discarded station remains.
            if (StationSetting.IsGeneralStationInfoChanged)
            {
                CurrentTestProgramStation = null;
                TestConfiguration.StationNumber = StationSetting.StationNumber;
                TestConfiguration.PressureStationInfomation = StationSetting.PressureStationInfomation;
                GetSolutionDeviceByInterfaces();
                InitialTestProgramStations(true);
            }

            // The panel width is recalculated only when the layout method actually differs.
            if (TestConfiguration.StationLayoutMethod != StationSetting.StationLayoutMethod)
            {
                TestConfiguration.StationLayoutMethod = StationSetting.StationLayoutMethod;
                SetUUTPanelWidth();
            }

            // && binds tighter than ||, so this holds in calibration mode, or outside it when the
            // standard is ISO17025. For example, non-calibration mode with another standard skips
            // the business-type settings.
            if (!GlobalParam.Instance.IsCalibrationMode &&
                TestConfiguration?.Configuration?.StandardType == IndustryStandardType.ISO17025 ||
                GlobalParam.Instance.IsCalibrationMode)
            {
                // When adjust type cannot be set per station, the station save mode is reset to
                // as-found only.
                CanSetBizType = !StationSetting.EnableSettingAdjustTypeAtStation;
                if (CanSetBizType)
                {
                    IsStationSaveAsFound = true;
                    IsStationSaveAsLeft = false;
                }
                this.IsShowBizType = StationSetting.IsShowBizType;
            }

            if (StationSetting.IsCalPlaceListChanged)
            {
                LoadCalPlaceDictionary();
            }

            // A recognizer change closes the reader and reinitializes it with the first
            // IInstrumentRecognizer device of the solution. Devices and stations are then rebuilt
            // and sizes recalculated. In every other case only the standby monitor is restarted.
            if (IsRecognizer && StationSetting.IsRecognizerChanged)
            {
                CurrentTestProgramStation = null;
                CloseInstrumentReader();
                InitializeGen2AutoReader(TestSolutionAuthorityHelper.GetFirstInterfaceDevice(TestConfiguration.TestSolution, typeof(IInstrumentRecognizer)));
                GetSolutionDeviceByInterfaces();
                InitialTestProgramStations(true);
                RecalculateSize();
            }
            else
            {
                StartAutoStandbyMonitor();
            }

            BusinessType = StationSetting.BusinessType;
            TestConfiguration.WorkMedium = StationSetting.WorkMedium;
            // The calibration place is written both to the test configuration's profile and to
            // CalibrationProfile, each only when present.
            if (TestConfiguration?.Profile != null)
            {
                TestConfiguration.Profile.CalPlace = StationSetting.CalPlace;
            }

            if (CalibrationProfile != null)
            {
                CalibrationProfile.CalPlace = StationSetting.CalPlace;
            }

            TestConfiguration.IsUsingSpecifiedReference = StationSetting.IsUsingSpecifiedReferences;
            TestConfiguration.IsAddInnerModuleInfo = StationSetting.IsAddInnerModuleInfo;
            TestConfiguration.UsingReferenceGroups = StationSetting.UsingReferenceGroups;
            TestConfiguration.UsingReferences = StationSetting.UsingReferences;
            TestConfiguration.MeasurementReferenceDeviceID = StationSetting.MeasurementReferenceDeviceID;
            this.UsingReferences = StationSetting.UsingReferences;

            // Without specified references, the devices in use fall back to the solution's
            // devices.
            if (!StationSetting.IsUsingSpecifiedReferences)
            {
                InitializeUsingSolutionDevices();
            }

            // Both lists are rebuilt from scratch in the same order, so the index of an ID matches
            // the index of its info.
            this.UsingMeasurementStandards = new List<string>();
            this.UsingMeasurementStandardInfos = new List<MeasurementStandardInfo>();
            foreach (var item in StationSetting.TestSolutionMStandarInfoList)
            {
                this.UsingMeasurementStandards.Add(item.ID);
                this.UsingMeasurementStandardInfos.Add(item);
            }

            if (this.TestProgramStations?.Count > 0)
            {
                foreach (var vm in this.TestProgramStations)
                {
                    if (StationSetting.GlobalConfigBusinessType) // 开启全局业务类型时
                    {
                        // The station's own ID is cleared so that the global BusinessType applies.
                        vm.UUT.BusinessTypeID = null;
                    }
                    else
                    {
                        // Only stations without an ID receive the global type and raise a UUT
                        // change; stations that already have an ID keep it.
                        if (vm.UUT.BusinessTypeID == null)
                        {
                            vm.UUT.BusinessTypeID = BusinessType.TypeID;
                            vm.RaiseUUTChanged();
                        }
                    }

                    vm.UpdateStationInfoAfterSaveConfig();
                }
            }

            // True when there is exactly one station or a multi-channel device is present.
            this.IsOneStationOrHasMultiChannelDevice = TestProgramStations?.Count == 1 || IsHasMultiChannelDevice;
        }

        protected virtual void UpLoadRecords() { }

        protected virtual void OpenDataCenter() { }

        /// <summary>
        /// Builds the stations once the window has rendered, passing false where the
        /// configuration-change paths pass true.
        /// </summary>
        protected virtual void OnContentRendered()
        {
            this.InitialTestProgramStations(false);
        }

        /// <summary>
        /// Ignored unless the event source is a Window; the width is truncated to int, so 1280.6
        /// becomes 1280.
        /// </summary>
        protected virtual void OnStationWindowSizeChanged(SizeChangedEventArgs e)
        {
            var window = e.Source as Window;
            if (window == null)
                return;

            this.WindowWidth = (int)e.NewSize.Width;
            this.RecalculateSize();
        }

        protected virtual void RecalculateSize() { }

        /// <summary>
        /// Before closing, every delegate in StopCalibrationAction is removed one at a time, which
        /// leaves it null after the last removal. OnStationStatusChanged is unsubscribed from each
        /// process panel. Delegate.Remove matches the newly created delegate by target and method,
        /// so the handler added earlier is removed. Station info is saved before the base closing
        /// logic runs.
        /// </summary>
        protected virtual void OnClosingStationWindow(CancelEventArgs e)
        {
            if (StopCalibrationAction != null)
            {
                var invocationList = StopCalibrationAction.GetInvocationList();
                if (invocationList != null && invocationList.Count() > 0)
                {
                    foreach (var vm in invocationList)
                    {
                        StopCalibrationAction = (Action)System.Delegate.Remove(StopCalibrationAction, vm as Action);
                    }
                }
            }

            if (this.TestProgramStations?.Count > 0)
            {
                foreach (var vm in this.TestProgramStations)
                {
                    var uutVM = vm.UUTPanel as ProcessUUTTestPanelViewModelBase;
                    if(uutVM != null)
                    {
                        uutVM.TestProgramStatusChangedAction = (Action<ProcessTestProgramStationViewModel, TestProgramStatus>)System.Delegate.Remove(uutVM.TestProgramStatusChangedAction, new Action<ProcessTestProgramStationViewModel, TestProgramStatus>(OnStationStatusChanged));
                    }
                }
            }
            SaveStationInfos();
            OnClosingWindow(e);
        }

        /// <summary>
        /// Assigns backing fields instead of properties, so the property setters are not run.
        /// Verifier and auditor are shown only when changing the auditor is permitted; otherwise
        /// both are forced off. The business-type fields follow the same mode and standard rule as
        /// SaveStationConfig and are left unchanged outside it.
        /// </summary>
        private void LoadWindowCommandSettings()
        {
            this.CanSetVerifierAndAuditor = GlobalParam.Instance.IsPermitChangeAuditor;
            if (CanSetVerifierAndAuditor)
            {
                this._IsShowVerifier = StationSetting.IsShowVerifier;
                this._IsShowAuditor = StationSetting.IsShowAuditor;
            }
            else
            {
                this._IsShowVerifier = false;
                this._IsShowAuditor = false;
            }

            if (!GlobalParam.Instance.IsCalibrationMode &&
                TestConfiguration?.Configuration?.StandardType == IndustryStandardType.ISO17025 ||
                GlobalParam.Instance.IsCalibrationMode)
            {
                this._CanSetBizType = !StationSetting.EnableSettingAdjustTypeAtStation;
                this._IsShowBizType = StationSetting.IsShowBizType;
            }
            this._IsShowCalDate = StationSetting.IsShowCalDate;
            this._IsShowBusinessType = StationSetting.IsShowBusinessType;
            this._IsShowWindowCommandEnvironmentInfo = StationSetting.IsShowWindowCommandEnvironmentInfo;
            this._IsShowWindowCommandCalPlace = StationSetting.IsShowWindowCommandCalPlace;
        }

        /// <summary>
        /// Mirrors the current window-command flags back into StationSetting and persists them; it
        /// does nothing when StationSetting is null.
        /// </summary>
        private void SaveWindowCommandSettings()
        {
            if (this.StationSetting != null)
            {
                StationSetting.IsShowCalDate = IsShowCalDate;
                StationSetting.IsShowVerifier = IsShowVerifier;
                StationSetting.IsShowAuditor = IsShowAuditor;
                StationSetting.IsShowBusinessType = IsShowBusinessType;
                StationSetting.IsShowBizType = IsShowBizType;
                StationSetting.IsShowWindowCommandEnvironmentInfo = IsShowWindowCommandEnvironmentInfo;
                StationSetting.IsShowWindowCommandWorkMedium = IsShowWindowCommandWorkMedium;
                StationSetting.IsShowWindowCommandCalPlace = IsShowWindowCommandCalPlace;
                StationSetting.SaveWindowCommandSettings();
            }
        }

        /// <summary>
        /// The base returns Unknow; subclasses override it to supply a real type.
        /// </summary>
        protected virtual BusinessType GetBusinessType()
        {
            return BusinessType.Unknow;
        }

        protected virtual void OnBusinessTypeChecked(object param)
        {
        }

        protected virtual void OpenTestProgramStatusPanel()
        {
            this.IsOpenTestProgramStatusPanel = !this.IsOpenTestProgramStatusPanel;
        }

        /// <summary>
        /// Builds a new StationSetting and runs the multi-source dialog. Settings are applied only
        /// when recognizer or general station info changed. Unlike OpenStationConfig, station info
        /// is not saved first.
        /// </summary>
        protected virtual void MulitSourcesConfig()
        {
            StationSetting = CreateProcessStationModeConfigViewModel();

            if (StationSetting != null)
            {
                StationSetting.MulitSourcesConfig();
                if (StationSetting.IsRecognizerChanged || StationSetting.IsGeneralStationInfoChanged)
                    this.SaveStationConfig();
            }
        }

        #region 弹窗修改 3个配置项
        /// <summary>
        /// Manufacturer, install mode and install location are not filtered by UUT type; every
        /// other category uses the configuration's UUT type ID. The dialog result is ignored, and
        /// the list is reread either way. Only UUT name, specification and manufacturer are pushed
        /// to the cache and to every station, all sharing the same collection instance.
        /// </summary>
        public void ManageDictionary(DictionaryCategory category)
        {
            Nullable<int> uutTypeId = new Nullable<int>(TestConfiguration.Configuration.UUTTypeID); 
            if (category == DictionaryCategory.Manufacturer ||
                category == DictionaryCategory.InstallMode ||
                category == DictionaryCategory.InstallLocation)
            {
                uutTypeId = null;
            }

            var stationVM = new SystemDictionaryManagementViewModel(category, uutTypeId);

            Nullable<bool> ret = this._uiVisualizer.ShowDialog("Cal2UI_System_DictionaryManagementView", stationVM, MyViewWindow);
            // The values are copied into a new collection, so stations receive a fresh list
            // instead of the dialog's own data.
            var dict = new ObservableCollection<string>(stationVM.SystemDics.Select(t => t.Value).ToList());
            if (category == DictionaryCategory.UUTName)
            {
                this.UUTNameListCache = dict;
                foreach (var item in this.TestProgramStations)
                {
                    item.UUTNameList = dict;
                }
            }
            else if (category == DictionaryCategory.Specification)
            {
                this.UUTModelListCache = dict;
                foreach (var item in this.TestProgramStations)
                {
                    item.UUTModelList = dict;
                }
            }
            else if (category == DictionaryCategory.Manufacturer)
            {
                this.UUTManufacturerNameListCache = dict;
                foreach (var item in this.TestProgramStations)
                {
                    item.UUTManufacturerNameList = dict;
                }
            }
        }

        /// <summary>
        /// Reloads customers from the data source without opening a dialog and hands the same list
        /// to every station.
        /// </summary>
        public void ManageCustomer()
        {
            this.CustomerListCache = CustomerDAO.GetData();
            foreach (var item in this.TestProgramStations)
            {
                item.SetCustomerNameList(CustomerListCache);
            }
        }

        /// <summary>
        /// CalPlaceList is rebuilt from the dialog's entries whatever the dialog returns.
        /// </summary>
        public void ManageCalPlaceDictionary()
        {
            var vm = new SystemDictionaryManagementViewModel(DictionaryCategory.CalPlace, null);
            Nullable<bool> ret = this._uiVisualizer.ShowDialog("Cal2UI_System_DictionaryManagementView", vm, MyViewWindow);
            this.CalPlaceList = new ObservableCollection<string>(vm.SystemDics.Select(t => t.Value).ToList());
        }

        /// <summary>
        /// The untrimmed place is written to the INI file; the trimmed value is added to the
        /// dictionary only when it is non-empty and not already listed, using case-sensitive string
        /// matching. For example, " Lab A " is stored as-is in the INI file, and "Lab A" is added
        /// to the list, which is then reloaded.
        /// </summary>
        public void OnCalPlaceChanged()
        {
            // set cal place to config file.
            if (CalibrationProfile != null)
            {
                INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "CalibrationConfig.ini", "Environment", "CalPlace", CalibrationProfile.CalPlace);
                if (!string.IsNullOrEmpty(CalibrationProfile.CalPlace?.Trim()))
                {
                    if (!CalPlaceList.Contains(CalibrationProfile.CalPlace?.Trim()))
                    {
                        SystemDictionaryDAO.BatchAdd(new List<string>() { CalibrationProfile.CalPlace?.Trim() }, DictionaryCategory.CalPlace.TypeName, null);
                        LoadCalPlaceDictionary();
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Resets IsRecognizer, then scans every solution config whose interface ID equals the
        /// IInstrumentRecognizer type name. For each device whose communication instance is
        /// created, it initializes the reader, sets the image tooltip flag and starts the standby
        /// monitor.
        /// </summary>
        private void GetAIReaderSolutionDeviceByInterfaces()
        {
            IsRecognizer = false;
            ObservableCollection<ConfigurableDevice> InitializeDevices = new ObservableCollection<ConfigurableDevice>();
            foreach (var item in TestConfiguration.TestSolution.SolutionConfigs)
            {
                if (item.InterfaceSolutionDevices?.Count > 0)
                {
                    foreach (var d in item.InterfaceSolutionDevices)
                    {
                        if (item.InterfaceInfo.InterfaceID.Equals(typeof(IInstrumentRecognizer).Name))
                        {
                            var device = d;
                            // A null device or a failed CreateCommInstance skips that device
                            // without error.
                            if (device?.CreateCommInstance() ?? false)
                            {
                                InitializeGen2AutoReader(device);
                                EnabledReconginerImageToolTip = GlobalParam.Instance.IsSaveRecognizeImage && GlobalParam.Instance.IsShowRecognizeImage;
                                StartAutoStandbyMonitor();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handlers are detached from the old collections before the caches are replaced and
        /// attached to the new ones afterwards, so no handler stays on a list that is no longer
        /// cached. Manufacturer, install location and install mode load through out parameters
        /// straight into the backing fields; the other lists are assigned through properties.
        /// </summary>
        protected virtual void LoadDictionaryCache()
        {
            UnRegisterDictionaryCache();

            UUTDAO.GetUUTManufacturerNameList(out _UUTManufacturerNameListCache);
            UUTDAO.GetInstallLocationList(out _UUTInstallLocationListCache);
            UUTDAO.GetInstallModeList(out _UUTInstallModeListCache);
            UUTNameListCache = UUTDAO.GetUUTNameList(new Nullable<int>(TestConfiguration.Configuration.UUTTypeID));
            UUTModelListCache = UUTDAO.GetUUTModelList(TestConfiguration.UUTType.UUTTypeID);
            CustomerListCache = CustomerDAO.GetData();
            this.ServiceConditionTypeList = new ObservableCollection<ServiceConditionType>(ServiceConditionType.GetServiceConditionType());

            UUTConnectionTypeListCache = UUTDAO.GetConnectionTypeList(TestConfiguration.UUTType.UUTTypeID);
            UUTOtherInformationListCache = UUTDAO.GetOtherInformationList(TestConfiguration.UUTType.UUTTypeID);

            InputSignalTypesList = new ObservableCollection<UUTType>();
            // All is used only for iteration: both lambdas always return true, so every listed
            // type ID and every sub-type is visited, in order, and appended to
            // InputSignalTypesList.
            new int[]
            {
                200000,
                200100,
                200200,
            }.All(uutTypeID =>
            {
                UUTTypeHelper.GetTemperatureUUTType(uutTypeID).SubUUTTypeList.All(graduationType =>
                {
                    InputSignalTypesList.Add(graduationType);
                    return true;
                });
                return true;
            });

            InputSignalUnitsList = new ObservableCollection<Unit>(TemperatureUnitCollection.Units.UnitsArrayKCF);

            // Accuracy types, accuracy values and resolutions are fixed choice lists, not read
            // from the database.
            AccuracyTypeList = new ObservableCollection<AccuracyType> { AccuracyType.FullSpan, AccuracyType.FixedValue };
            AccuracyList = new List<double> { 0.1, 0.2, 0.3, 0.5, 1, 1.5 };
            ResolutionList = new List<double> { 1, 0.1, 0.01, 0.001, 0.0001, 0.00001 };

            RegisterDictionaryCache();
        }

        /// <summary>
        /// Attaches the same collection-changed handler to each cache that is not null; null caches
        /// are skipped.
        /// </summary>
        private void RegisterDictionaryCache()
        {
            if (_UUTManufacturerNameListCache != null)
            {
                _UUTManufacturerNameListCache.CollectionChanged += _StationListCache_CollectionChanged;
            }
            if (UUTNameListCache != null)
            {
                UUTNameListCache.CollectionChanged += _StationListCache_CollectionChanged;
            }
            if (_UUTInstallLocationListCache != null)
            {
                _UUTInstallLocationListCache.CollectionChanged += _StationListCache_CollectionChanged;
            }
            if (UUTInstallModeListCache != null)
            {
                UUTInstallModeListCache.CollectionChanged += _StationListCache_CollectionChanged;
            }
            if (UUTConnectionTypeListCache != null)
            {
                UUTConnectionTypeListCache.CollectionChanged += _StationListCache_CollectionChanged;
            }
            if (UUTOtherInformationListCache != null)
            {
                UUTOtherInformationListCache.CollectionChanged += _StationListCache_CollectionChanged;
            }
        }

        /// <summary>
        /// Detaches the handler that RegisterDictionaryCache attached, skipping null caches, so
        /// repeated loads do not stack handlers.
        /// </summary>
        private void UnRegisterDictionaryCache()
        {
            if (_UUTManufacturerNameListCache != null)
            {
                _UUTManufacturerNameListCache.CollectionChanged -= _StationListCache_CollectionChanged;
            }
            if (UUTNameListCache != null)
            {
                UUTNameListCache.CollectionChanged -= _StationListCache_CollectionChanged;
            }
            if (_UUTInstallLocationListCache != null)
            {
                _UUTInstallLocationListCache.CollectionChanged -= _StationListCache_CollectionChanged;
            }
            if (_UUTInstallModeListCache != null)
            {
                _UUTInstallModeListCache.CollectionChanged -= _StationListCache_CollectionChanged;
            }
            if (UUTConnectionTypeListCache != null)
            {
                UUTConnectionTypeListCache.CollectionChanged -= _StationListCache_CollectionChanged;
            }
            if (UUTOtherInformationListCache != null)
            {
                UUTOtherInformationListCache.CollectionChanged -= _StationListCache_CollectionChanged;
            }
        }
        
        /// <summary>
        /// CloseWindow is called on the application's windows first, before the view key is
        /// compared; the result is true if this view is the module's currently activated view or if
        /// CloseWindow returns true.
        /// </summary>
        private bool IsInTestProgrameWindows()
        {
            bool curWindowIsTestProgram = CloseWindow(Application.Current.Windows, this.MyWindow);
            return View == ModuleManager.Instance.CurrentModuleActivatedViewKey || curWindowIsTestProgram;
        }
    }
}
