/*
 * Handles the task editor's test solution and UUT type choices, its two reference sensor slots and
 * the per-point group plans of the test items. Choosing a test solution enables its configuration
 * menu and re-evaluates channel sensor reading, which also depends on the currently selected UUT
 * type. Choosing a UUT type may first ask to clear existing UUTs. It then reloads UUT
 * configurations, toggles the type-specific options and rebuilds the test items. Reference dialogs
 * reload the available sensor list and then reselect both slots by device ID. Group planning
 * rebuilds each point's TestGroupProgress from the item's Groups and DownTripGroups and the task's
 * CalProfile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using Cal2.Windows.Mvvm;

using System.ComponentModel.Composition;
using System.Collections.ObjectModel;
using Selbera.Domain;
using Selbera.Comm.Common;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.Wpf.Modules.LabDevices.ViewModels;
using Cal2.Device.Base;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.Wpf.Modules.TestSolutions.ViewModels;
using Cal2.DomainModel.Calibration.CalibrationPoint;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    public partial class NewTemperatureCalTaskViewModel : ViewModel
    {
        /// <summary>
        /// Bound flag for the test solution configuration menu. The SelectedTestSolution setter
        /// turns it on for any non-null solution and off for null.
        /// </summary>
        public bool EnableConfigTestSolution
        {
            get { return _EnableConfigTestSolution; }
            set
            {
                SetPropertyValue(ref _EnableConfigTestSolution, value, "EnableConfigTestSolution");
            }
        }

        /// <summary>
        /// GetTestSolutionInterface runs after the field is stored, because it reads
        /// SelectedTestSolution. It runs on every assignment, even when SetPropertyValue sees no
        /// change.
        /// </summary>
        public NewTestSolution SelectedTestSolution
        {
            get { return _SelectedTestSolution; }
            set
            {
                EnableConfigTestSolution = (value != null);
                SetPropertyValue(ref _SelectedTestSolution, value, "SelectedTestSolution");
                GetTestSolutionInterface();
            }
        }

        /// <summary>
        /// Opened by OpenTaskConfigTestSolutionContextMenu. ConfigTaskTestSolution and
        /// OpenTaskTestSolutionLibrary close it before showing their dialogs.
        /// </summary>
        public bool IsOpenTaskCalSolutionMenu
        {
            get { return _IsOpenTaskCalSolutionMenu; }
            set { SetPropertyValue(ref _IsOpenTaskCalSolutionMenu, value, "IsOpenTaskCalSolutionMenu"); }
        }

        /// <summary>
        /// Reference slot "1". The reference commands take "1" or "2" as their parameter and put
        /// the chosen device here or in Reference2.
        /// </summary>
        public LabDevice Reference
        {
            get { return _Reference; }
            set { SetPropertyValue(ref _Reference, value, () => Reference); }
        }
        /// <summary>
        /// Reference slot "2". After a reference dialog, the slot not being edited is restored from
        /// its saved device ID.
        /// </summary>
        public LabDevice Reference2
        {
            get { return _Reference2; }
            set { SetPropertyValue(ref _Reference2, value, () => Reference2); }
        }

        /// <summary>
        /// Context menu for reference slot "1". Slot "2" has its own flag below, so each menu opens
        /// and closes on its own.
        /// </summary>
        public bool IsOpenTaskReferenceSensorContextMenu
        {
            get { return _IsOpenTaskReferenceSensorContextMenu; }
            set { SetPropertyValue(ref _IsOpenTaskReferenceSensorContextMenu, value, () => IsOpenTaskReferenceSensorContextMenu); }
        }
        public bool IsOpenTaskReferenceSensorContextMenu2
        {
            get { return _IsOpenTaskReferenceSensorContextMenu2; }
            set { SetPropertyValue(ref _IsOpenTaskReferenceSensorContextMenu2, value, () => IsOpenTaskReferenceSensorContextMenu2); }
        }

        private void OpenTaskConfigTestSolutionContextMenu()
        {
            IsOpenTaskCalSolutionMenu = true;
        }
        /// <summary>
        /// 配置任务方法
        /// </summary>
        private void ConfigTaskTestSolution()
        {
            IsOpenTaskCalSolutionMenu = false;
            //1.先在订阅方法列表里取得订阅好的方法，或者是创建一个方法
            SubscribedTestSolutionDataView sts = SubscribedTestSolutionDataViewDAO.GetOrCreateSubscribedTestSolutionView(TestConfigurationGlobal.ClientID, SelectedTestSolution);
            
            // sts is the existing subscription of this client for the selected solution, or a
            // newly created one. It is edited in the configuration dialog owned by MyViewWindow.
            var vm = new NewTestSolutionConfigurationViewModel(sts);
            var result = _uiVisualizer.ShowDialog("Cal2UI_TestSolutions_NewTestSolutionConfigurationView", vm, MyViewWindow);
        }

        private void OpenTaskTestSolutionLibrary()
        {
            // Both menus are closed before the library view opens, so neither stays open over it.
            IsOpenAutoDivideSetPointMenu = false;
            IsOpenTaskCalSolutionMenu = false;
            try
            {
                var subStdsVm = new TestSolutionSubScriptionViewModel(200);
                var result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_SystemProfiles_TestSolutionSubScriptionView", subStdsVm, null);
                // The task profile is reloaded only when the subscription view returns true.
                // Cancel or close leaves it unchanged.
                if (result == true)
                {
                    InitializeTaskProfile();
                }
            }
            catch (Exception ex)
            {
                // Failures while showing the view or reloading the profile are passed to
                // ExceptionHelper rather than thrown to the command.
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// index is the command parameter, compared as text to "1" or "2", and must not be null.
        /// Any other value opens no menu.
        /// </summary>
        private void OpenConfigTaskReferenceSensorContextMenu(object index)
        {
            if (index.ToString() == "1")
            {
                IsOpenTaskReferenceSensorContextMenu = true;
            }
            else if (index.ToString() == "2")
            {
                IsOpenTaskReferenceSensorContextMenu2 = true;
            }
        }
        /// <summary>
        /// referenceID keeps the device ID of the slot not being edited, so it can be found again
        /// in the reloaded list. Example: index "1", Reference = A, Reference2 = B gives
        /// referenceID = B. After saving, Reference is reselected by A's ID and Reference2 by B's
        /// ID.
        /// </summary>
        private void EditTaskReference(object index)
        {
            string referenceID = "";
            if (index.ToString().Equals("1"))
            {
                IsOpenTaskReferenceSensorContextMenu = false;
                referenceID = Reference2 != null ? Reference2.DeviceID : "";
            }
            else if (index.ToString().Equals("2"))
            {
                IsOpenTaskReferenceSensorContextMenu2 = false;
                referenceID = Reference != null ? Reference.DeviceID : "";
            }
            try
            {
                // Only index "2" edits Reference2. Every other value edits Reference.
                LabDevice std = Reference;
                if(index.ToString().Equals("2"))
                    std = Reference2;
                // An empty slot has nothing to edit, so no dialog is shown.
                if (std == null)
                    return;
                // The dialog edits a copy reloaded from the DAO by device ID, not the instance
                // bound to the slot.
                LabDevice thermometer = LabDeviceDAO.GetLabDeviceByDeviceID(std.DeviceID);
                var vm = new NewLabDeviceViewModelV2(thermometer);
                vm.Title = LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_EDITCALIBRATORDEVICE");
                vm.IsShowEditRecordButton = true;
                var result = _uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_V2NewLabDeviceView", vm, MyViewWindow);
                if (result == true)
                {
                    // The sensor list is rebuilt, so both slots are reassigned from it by device
                    // ID. An ID that is no longer present makes FirstOrDefault return null, which
                    // clears that slot.
                    InitializeReferenceTemperatureSensorAndThermometer();
                    if (index.ToString().Equals("1"))
                    {
                        Reference = AvailableTemperatureSensorList.FirstOrDefault(t => t.DeviceID == std.DeviceID);
                        Reference2 = AvailableTemperatureSensorList.FirstOrDefault(t => t.DeviceID == referenceID);
                    }
                    else if (index.ToString().Equals("2"))
                    {
                        Reference = AvailableTemperatureSensorList.FirstOrDefault(t => t.DeviceID == referenceID);
                        Reference2 = AvailableTemperatureSensorList.FirstOrDefault(t => t.DeviceID == std.DeviceID);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }
        /// <summary>
        /// Uses the same slot logic as EditTaskReference, but opens the temperature sensor browser.
        /// The browsed device goes into the indexed slot and the other slot is restored by
        /// referenceID. No exception handling is done here.
        /// </summary>
        private void ManageTemperatureReference(object index)
        {
            string referenceID = "";
            if (index.ToString().Equals("1"))
            {
                IsOpenTaskReferenceSensorContextMenu = false;
                referenceID = Reference2 != null ? Reference2.DeviceID : "";
            }
            else if (index.ToString().Equals("2"))
            {
                IsOpenTaskReferenceSensorContextMenu2 = false;
                referenceID = Reference != null ? Reference.DeviceID : "";
            }

            DeviceType gaugeType = DeviceType.TemperatureSensor;
            TemperatureReferenceBrowserViewModel labDeviceBrowserViewModel = new TemperatureReferenceBrowserViewModel(gaugeType);

            bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_Modules_ReferenceTemperatureSensorBrowserView", labDeviceBrowserViewModel, "Cal2UINewTemperatureCalTaskView", MyViewWindow);
            if (result == true)
            {
                InitializeReferenceTemperatureSensorAndThermometer();
                if (index.ToString().Equals("1"))
                {
                    // For slot "1", the browser's selected device fills Reference and the saved ID
                    // refills Reference2.
                    Reference = AvailableTemperatureSensorList.FirstOrDefault(t => t.DeviceID == labDeviceBrowserViewModel?.SelectedLabDevice.DeviceID);
                    Reference2 = AvailableTemperatureSensorList.FirstOrDefault(t => t.DeviceID == referenceID);
                }
                else if (index.ToString().Equals("2"))
                {
                    // For slot "2", the roles are swapped: the saved ID refills Reference and the
                    // browsed device fills Reference2.
                    Reference = AvailableTemperatureSensorList.FirstOrDefault(t => t.DeviceID == referenceID);
                    Reference2 = AvailableTemperatureSensorList.FirstOrDefault(t => t.DeviceID == labDeviceBrowserViewModel?.SelectedLabDevice.DeviceID);
                }
            }
        }

        #region Member
        /// <summary>
        /// Rebuilds group plans for every point of each enabled item that has points. As written,
        /// it returns true with an empty message.
        /// </summary>
        public bool UpdateTaskTestItemProfile(out StringBuilder message)
        {
            StringBuilder info = new StringBuilder();
            var result = true;
            foreach (var testItemVM in TestItemViewModels)
            {
                if (testItemVM.TestItem.Points != null && testItemVM.TestItem.IsEnable)
                {
                    // The lambda always returns true, so All visits every point and acts as a
                    // loop.
                    testItemVM.TestItem.Points.All(cpInfo =>
                        {
                            InitializeTestGroupProgress(cpInfo);

                            return true;
                        });
                }
            }
            message = info;
            return result;
        }
        #endregion
        #region ....
        /// <summary>
        /// Set only by GetTestSolutionInterface, and only for the UUT types it allows.
        /// </summary>
        public bool EnableGetChannelTemperatureSensor
        {
            get { return _EnableGetChannelTemperatureSensor; }
            set
            {
                SetPropertyValue(ref _EnableGetChannelTemperatureSensor, value, () => EnableGetChannelTemperatureSensor);
            }
        }
        public void GetTestSolutionInterface()
        {
            // Only UUT types 290000 and 290010 can read reference data from channel sensors; for
            // others, or when no type is selected, the flag keeps its previous value.
            if (SelectedUUTType == null || (SelectedUUTType.UUTTypeID != UUTTypeConstant.T_THERMOSTATIC_BATH && SelectedUUTType.UUTTypeID != UUTTypeConstant.T_CALIBRATION_FURNACE))
                return;

            // With no solution or no device list, the flag keeps its value.
            if (SelectedTestSolution != null && SelectedTestSolution.SolutionDeviceList != null)
            {
                // The flag is true only if some solution device has a communication instance
                // implementing IChannelTemperatureSensor and the global auto-get reference setting
                // is on.
                EnableGetChannelTemperatureSensor = SelectedTestSolution.SolutionDeviceList.Any(t => t.CommInstance != null && t.CommInstance is IChannelTemperatureSensor) && GlobalParam.Instance.IsAutoGetReferenceParameters;
            }
        }
        #endregion

        /// <summary>
        /// A plain auto-property, so changing it raises no change notification.
        /// </summary>
        public String Title { get; set; }

        /// <summary>
        /// The commands have private setters and are assigned elsewhere in this class.
        /// </summary>
        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand StartCalibrationCommand { get; private set; }
        public IDelegateCommand UUTTypeSelectionChangedCommand { get; private set; }
        public IDelegateCommand OnClosingWindowCommand { get; private set; }


        public ObservableCollection<UUTType> TemperatureUUTTypeList
        {
            get { return _TemperatureUUTTypeList; }
            set { SetPropertyValue(ref _TemperatureUUTTypeList, value, "TemperatureUUTTypeList"); }
        }

        /// <summary>
        /// Replaced as a whole by the SelectedUUTType setter each time the type changes.
        /// </summary>
        public ObservableCollection<UUTConfiguration> UUTConfigurationList
        {
            get { return _UUTConfigurationList; }
            set { SetPropertyValue(ref _UUTConfigurationList, value, "UUTConfigurationList"); }
        }

        public List<Unit> TemperatureUnitList
        {
            get { return _TemperatureUnitList; }
            set { SetPropertyValue(ref _TemperatureUnitList, value, "TemperatureUnitList"); }
        }

        public UUTType SelectedUUTType
        {
            get { return _SelectedUUTType; }
            set
            {
                // Switching type on a new task that already has UUTs requires confirmation first.
                if (IsNew && Task != null && Task.UUTList != null && Task.UUTList.Count > 0)
                {

                    MessageBoxResult result = MessageBoxResult.None;
                    // The question runs inside DispatcherInvoke, and the answer is captured into
                    // result by the delegate.
                    DispatcherInvoke(new Action(() =>
                    {
                        result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_SWITCH_UUT_TYPR_CONFIRMATION"));
                    }));
                    if (result == MessageBoxResult.Yes)
                    {
                        // On Yes, all UUTs are cleared before the new type is stored.
                        ClearAllUUT(false);
                    }
                    else
                    {
                        // On any other answer, the field is left unchanged. The notification makes
                        // the bound selector show the old type again, and the return skips all
                        // reloading.
                        RaisePropertyChanged(() => SelectedUUTType);
                        return;
                    }
                }

                // The block runs only when SetPropertyValue reports a change, so picking the same
                // type again reloads nothing.
                if (SetPropertyValue(ref _SelectedUUTType, value, "SelectedUUTType"))
                {
                    // Type-dependent options are hidden first, so a null type leaves them hidden.
                    IsShowRTDWireType = IsShowTCDiameter = false;
                    IsShowSetDefaultSetPointButton = false;
                    IsShowLabDeviceRange = false;

                    #region 根据不同的UUT类型,载入不同的参数

                    UUTConfiguration config;
                    // The DAO returns the configurations for the type along with a preferred one.
                    // If the preferred one is null, the first entry is used. An empty list leaves
                    // SelectedUUTConfiguration unchanged.
                    UUTConfigurationList = new ObservableCollection<UUTConfiguration>(UUTProfileDAO.GetDifferentialUUTProfile(value, IsNew, out config));
                    if (UUTConfigurationList != null && UUTConfigurationList.Count > 0)
                    {
                        SelectedUUTConfiguration = config;
                        if (SelectedUUTConfiguration == null)
                        {
                            SelectedUUTConfiguration = UUTConfigurationList[0];
                        }
                    }
                    // Start calibration is hidden unless starting is enabled, the product is not
                    // limited to task management and the type supports calibration.
                    IsShowStartCalibration = false;
                    if (value != null)
                    {
                        IsSwitchControlType = true;
                        IsShowStartCalibration = IsEnableStartCalibration && !ACalProductInfo.OnlyAccessTaskManagement && value.SupportCalibration;

                        // The default set point button appears for RTD and TC types. Wire type
                        // shows for RTD types except SPRT, and diameter shows for TC types.
                        IsShowSetDefaultSetPointButton = value.IsRTD() || value.IsTC();
                        IsShowRTDWireType = value.IsRTD() && value.UUTTypeID != UUTTypeConstant.T_SPRT;
                        IsShowTCDiameter = value.IsTC();
                        IsCalCheapTC = value.UUTTypeID == UUTTypeConstant.T_CHEAP_METAL_TC;
                        IsCalSPRT = value.UUTTypeID == UUTTypeConstant.T_SPRT;
                        // The lab device range is hidden only for the multiplex channel switch.
                        IsShowLabDeviceRange = value.UUTTypeID != UUTTypeConstant.T_MULTIPLEX_CHANNEL_SWITCH;
                        if (value.UUTTypeID == UUTTypeConstant.T_GLASS_LIQUID_THERMOMETER)
                        {
                            IsShowCommDUTLevel = false;
                            IsShowGlassLiquidThermometer = true;
                        }
                        else
                        {
                            IsShowCommDUTLevel = true;
                            IsShowGlassLiquidThermometer = false;
                        }

                        // The bath, furnace and multiplex channel switch types use the simple
                        // configuration mode. Every other type, and a null type, uses advanced
                        // mode.
                        if (value.UUTTypeID == UUTTypeConstant.T_THERMOSTATIC_BATH
                            || value.UUTTypeID == UUTTypeConstant.T_CALIBRATION_FURNACE
                            || value.UUTTypeID == UUTTypeConstant.T_MULTIPLEX_CHANNEL_SWITCH)
                        {
                            IsAdvancedConfigMode = false;
                        }
                        else
                        {
                            IsAdvancedConfigMode = true;
                        }

                        // Switching control type is turned on for every non-null type. Here it is
                        // turned off again for pressure-filled, bimetal and indicator types.
                        if (value.UUTTypeID == UUTTypeConstant.T_PRESSURE_FILLED_THERMOMETER
                            || value.UUTTypeID == UUTTypeConstant.T_BIMETAL_THERMOMETER
                            || value.UUTTypeID == UUTTypeConstant.T_INDICATOR)
                        {
                            IsSwitchControlType = false;
                        }

                        LoadTDAPComponent(value.UUTTypeID);
                    }
                    else
                    {
                        IsAdvancedConfigMode = true;
                    }
                    // These two calls run for a null type too, after all flags are set.
                    AutoChooseCalParameter();

                    InitializeTestItemByUUTType(value);

                    #endregion
                }
            }
        }

        /// <summary>
        /// Nothing changes when the point has no solution or this client has no subscription to it.
        /// Standard IDs that resolve to nothing are skipped: IDs [a, b] with b unknown gives a list
        /// holding only a. With no IDs, the point's existing list is kept.
        /// </summary>
        void SetOtherDeviceByTestSolution(GeneralTemperatureTaskCalPointInfo cpInfo)
        {
            if (cpInfo.SelectedTestSolution != null)
            {
                SubscribedTestSolutionDataView subscribedSolution = SubscribedTestSolutionDataViewDAO.GetSubscribedTestSolutionView(TestConfigurationGlobal.ClientID,
                    cpInfo.SelectedTestSolution.ID);
                if (subscribedSolution == null) return;
                subscribedSolution.LoadReferenceConfig();
                if (subscribedSolution.UsingMeasurementStandardInfos.Count > 0)
                {
                    List<MeasurementStandardInfo> list = new List<MeasurementStandardInfo>();
                    foreach (string measurementstd in subscribedSolution.UsingMeasurementStandardInfos)
                    {
                        MeasurementStandardInfo std = MeasurementStandarDAO.GetMeasurementStandarInfoByID(measurementstd);
                        if (std != null)
                        {
                            list.Add(std);
                        }
                    }
                    cpInfo.MeasurementStandardList = list;
                }
            }
        }

        /// <summary>
        /// A point whose reference is a general temperature sensor browses sensors. Every other
        /// reference feature browses gauges. After OK, the references and all test item profiles
        /// are reloaded, and currCalPoint itself is not changed.
        /// </summary>
        void ManageSetPointReference(GeneralTemperatureTaskCalPointInfo currCalPoint)
        {
            DeviceType std = DeviceType.Unknown;
            if (currCalPoint.ReferenceFeature == TemperatureReferenceFeature.GeneralTemperatureSensor)
            {
                std = DeviceType.TemperatureSensor;
            }
            else
            {
                std = Cal2.Device.Base.DeviceType.TemperatureGauge;
            }

            TemperatureReferenceBrowserViewModel labDeviceBrowserViewModel = new TemperatureReferenceBrowserViewModel(std);

            bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_Modules_ReferenceTemperatureSensorBrowserView", labDeviceBrowserViewModel, "Cal2UINewTemperatureCalTaskView", MyViewWindow);
            if (result == true)
            {
                InitializeReferenceTemperatureSensorAndThermometer();
                UpdateAllTestItemProfile();
            }
        }

        /// <summary>
        /// Builds the per-group progress for one point. Rebuilding is skipped when the existing
        /// entries already match the item's group counts.
        /// </summary>
        void InitializeTestGroupProgress(GeneralTemperatureTaskCalPointInfo cpInfo)
        {
            TemperatureCalibrationItemViewModel testItemViewModel = GetTestItemViewModel(cpInfo);

            // The point's position matters because the first and last points can be excluded from
            // the down trip.
            int index = testItemViewModel.TestItem.Points.IndexOf(cpInfo);
            if (cpInfo.TestGroupProgress == null)
                cpInfo.TestGroupProgress = new ObservableCollection<TestGroupProgress>();
            // vis counts the entries visible ascending and viscount the entries visible
            // descending.
            int vis = cpInfo.TestGroupProgress.Count(t => t.IsVisibleAsc);
            int viscount = cpInfo.TestGroupProgress.Count(t => t.IsVisibleDesc);
            //只要含有下点，都应该重新规划下点组
            if ((index == 0 && Task.CalProfile.EnabledExcludeDownTripLowerPoint)
                || (index == testItemViewModel.TestItem.Points.Count - 1 && Task.CalProfile.EnabledExcludeDownTripUpperPoint))
            {
                // For an excluded end point, viscount is set equal to DownTripGroups. A mismatch
                // in descending entries alone then does not force a rebuild there.
                viscount = testItemViewModel.TestItem.DownTripGroups;
            }
            // The plan is rebuilt when the ascending count differs from Groups, the descending
            // count differs from DownTripGroups, or the profile reports changed settings. Example:
            // Groups 3 and DownTripGroups 2, with 3 ascending and 2 descending entries, keeps the
            // plan.
            if (vis != testItemViewModel.TestItem.Groups || viscount != testItemViewModel.TestItem.DownTripGroups || Task.CalProfile.CalSettingParmeterChanged)
            {
                // A rebuild starts empty and adds one entry per group, numbered 1 to Groups. The
                // numbers are cast to byte, so values above 255 would wrap.
                cpInfo.TestGroupProgress = new ObservableCollection<TestGroupProgress>();
                //规划点组
                for (int group = 1; group <= testItemViewModel.TestItem.Groups; group++)
                {
                    // For symmetric indicators, an excluded first or last point gets false for
                    // every group. Other points get true for the first DownTripGroups groups:
                    // Groups 3 and DownTripGroups 2 gives true, true, false.
                    if (testItemViewModel.TestItem.Type == TemperatureCalibrationItemType.Indicator && Task.CalProfile.PointDivisionMethod == Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric)
                    {
                        if (index == 0 && Task.CalProfile.EnabledExcludeDownTripLowerPoint)
                        {
                            cpInfo.TestGroupProgress.Add(new TestGroupProgress((byte)group, false));
                        }
                        else if (index == testItemViewModel.TestItem.Points.Count - 1 && Task.CalProfile.EnabledExcludeDownTripUpperPoint)
                        {
                            cpInfo.TestGroupProgress.Add(new TestGroupProgress((byte)group, false));
                        }
                        else
                        {
                            cpInfo.TestGroupProgress.Add(new TestGroupProgress((byte)group, group <= testItemViewModel.TestItem.DownTripGroups));
                        }
                    }
                    else if (testItemViewModel.TestItem.Type == TemperatureCalibrationItemType.Indicator && Task.CalProfile.PointDivisionMethod == Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay)
                    {
                        // For one-way indicators, every group gets false.
                        cpInfo.TestGroupProgress.Add(new TestGroupProgress((byte)group, false));
                    }
                    else if (testItemViewModel.TestItem.Type == TemperatureCalibrationItemType.QualitativeResponseCapability)
                    {
                        // For qualitative response capability items, every group gets true.
                        cpInfo.TestGroupProgress.Add(new TestGroupProgress((byte)group, true));
                    }
                    else if (testItemViewModel.TestItem.Type == TemperatureCalibrationItemType.SelfHeatingErrorTest
                        || testItemViewModel.TestItem.Type == TemperatureCalibrationItemType.SelfHeatingErrorTest_MRPT)
                    {
                        // For both self-heating error test types, every group gets false.
                        cpInfo.TestGroupProgress.Add(new TestGroupProgress((byte)group, false));
                    }
                    else
                    {
                        // For any other item type, the first DownTripGroups groups get true, as
                        // for middle points of symmetric indicators.
                        cpInfo.TestGroupProgress.Add(new TestGroupProgress((byte)group, group <= testItemViewModel.TestItem.DownTripGroups));
                        
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds group plans for enabled items only, and expects Points to be non-null on each
        /// of them.
        /// </summary>
        void UpdateTestGroupProgress()
        {
            foreach (var vm in TestItemViewModels)
            {
                if (vm.TestItem.IsEnable == false)
                    continue;
                vm.TestItem.Points.All(t =>
                {
                    // The lambda always returns true, so every point of the item is planned.
                    InitializeTestGroupProgress(t);
                    return true;
                });
            }
        }
    }
}
