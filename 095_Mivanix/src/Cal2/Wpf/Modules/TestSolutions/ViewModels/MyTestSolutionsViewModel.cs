/*
 * Backs a dialog that lists the test solutions the user has subscribed to for one UUT type,
 * optionally at a temperature set point. The user can pick a solution, configure it, subscribe to
 * more, remove one, mark one as default and confirm. Construction builds the commands, sets the
 * title and device list, then assigns SelectedUUTType, whose setter runs
 * RefreshCalibrationSolutions to load calibration profiles and solutions and choose a selection.
 * Selecting a solution loads its configuration against AllDeviceList and exposes its devices and
 * configs. The commands that change data call a dialog or DAO first and refresh only when that
 * reports success.
 */
using System;
using System.Linq;
using System.Windows;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Cal2.Core.Services;
using Cal2.DataAccess.Config;
using Cal2.DomainModel;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Util;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Device.Interfaces;
using Cal2.DomainModel.TestConfiguration.ViewModels;
using Cal2.DataAccess;
using System.Collections.ObjectModel;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.UUT.Constants;

namespace Cal2.Wpf.Modules.TestSolutions.ViewModels
{
    public class MyTestSolutionsViewModel : ViewModel
    {
        private bool _IsShowCalProfile;
        private string _title;
        private UUTType _SelectedUUTType;
        private ObservableCollection<SubscribedTestSolutionDataView> _CalibrationSolutionList;
        private SubscribedTestSolutionDataView _SelectedCalibrationSolution;
        private ObservableCollection<ConfigurableDevice> _SolutionDeviceList;
        private ConfigurableDevice _SelectedSolutionDevice;
        private ObservableCollection<InterfaceDeviceConfigViewModel> _SolutionConfigs;
        private bool _OpenCalProfileVisibleFlyout;
        /// <summary>
        /// Device catalogue passed to LoadConfig and to the temperature-solution query; reloaded in
        /// Initialize and again on every refresh.
        /// </summary>
        private ObservableCollection<ConfigurableDevice> AllDeviceList;

        /// <summary>
        /// Enabled profiles for every UUT type; RefreshCalibrationSolutions filters them by
        /// UUTTypeID into CurrentUUTTypeCalProfileList.
        /// </summary>
        private ObservableCollection<UUTConfiguration> _AllUUTCalProfileList;
        private ObservableCollection<UUTConfiguration> _CurrentUUTTypeCalProfileList;
        private UUTConfiguration _SelectedCalProfile;

        private bool _IsHasCalibrationSolution;

        #region [Properties]
        public IDelegateCommand ConfirmCommand { get; private set; }
        public IDelegateCommand CalibrationSolutionConfigurationCommand { get; private set; }
        public IDelegateCommand RefreshCalibrationSolutionCommand { get; private set; }
        public IDelegateCommand SubScriptionCalibrationSolutionCommand { get; private set; }
        public IDelegateCommand DoubleEditCalibrationSolutionCommand { get; private set; }
        public IDelegateCommand RemoveCalibrationSolutionCommand { get; private set; }
        public IDelegateCommand OpenCalProfileCommand { get; private set; }
        public IDelegateCommand SetDefaultSolutionCommand { get; private set; }
        public bool IsShowCalProfile
        {
            get { return _IsShowCalProfile; }
            set { SetPropertyValue(ref _IsShowCalProfile, value, "IsShowCalProfile"); }
        }
        public string Title
        {
            get { return _title; }
            set { 
                SetPropertyValue(ref _title, value, "Title"); 
            }
        }
        public UUTType SelectedUUTType
        {
            get { return _SelectedUUTType; }
            set 
            {
                // A refresh runs only when SetPropertyValue returns true. Any exception it throws
                // is discarded here, whereas Refresh passes exceptions to ExceptionHelper.
                if (SetPropertyValue(ref _SelectedUUTType, value, "SelectedUUTType"))
                {
                    try
                    {
                        RefreshCalibrationSolutions();
                    }
                    catch
                    {
                    }
                }
            }
        }
        public ObservableCollection<SubscribedTestSolutionDataView> CalibrationSolutionList
        {
            get { return _CalibrationSolutionList; }
            set { SetPropertyValue(ref _CalibrationSolutionList, value, "CalibrationSolutionList"); }
        }
        public SubscribedTestSolutionDataView SelectedCalibrationSolution
        {
            get { return _SelectedCalibrationSolution; }
            set 
            {
                if (SetPropertyValue(ref _SelectedCalibrationSolution, value, "SelectedCalibrationSolution"))
                {
                    // The lists are replaced only for a non-null selection with non-empty
                    // ConfigXml; a null selection, or one without config, leaves
                    // SolutionDeviceList and SolutionConfigs holding the previous solution's
                    // values.
                    if (_SelectedCalibrationSolution != null && !string.IsNullOrEmpty(_SelectedCalibrationSolution.ConfigXml))
                    {
                        // The solution is loaded against the current AllDeviceList before its
                        // device list and non-null configs are read back from it.
                        _SelectedCalibrationSolution.LoadConfig(AllDeviceList);
                        SolutionDeviceList = _SelectedCalibrationSolution.SolutionDeviceList;
                        SolutionConfigs = _SelectedCalibrationSolution.GetNotNullSolutionConfigs();
                    }
                }
            }
        }

        public ObservableCollection<ConfigurableDevice> SolutionDeviceList
        {
            get { return _SolutionDeviceList; }
            set { SetPropertyValue(ref _SolutionDeviceList, value, "SolutionDeviceList"); }
        }
        public ConfigurableDevice SelectedSolutionDevice
        {
            get { return _SelectedSolutionDevice; }
            set { SetPropertyValue(ref _SelectedSolutionDevice, value, "SelectedSolutionDevice"); }
        }
        public ObservableCollection<InterfaceDeviceConfigViewModel> SolutionConfigs
        {
            get { return _SolutionConfigs; }
            set { SetPropertyValue(ref _SolutionConfigs, value, "SolutionConfigs"); }
        }

        /// <summary>
        /// Computed on each read from the list, so it is never stored. It gates the configure,
        /// remove, profile, set-default and confirm commands, but it does not check that a solution
        /// is selected.
        /// </summary>
        public bool CanEditSolution
        {
            get
            {
                return CalibrationSolutionList != null && CalibrationSolutionList.Count > 0; 
            }
        }

        public bool OpenCalProfileVisibleFlyout
        {
            get { return _OpenCalProfileVisibleFlyout; }
            set { SetPropertyValue(ref _OpenCalProfileVisibleFlyout, value, "OpenCalProfileVisibleFlyout"); }
        }

        
        public ObservableCollection<UUTConfiguration> CurrentUUTTypeCalProfileList
        {
            get { return _CurrentUUTTypeCalProfileList; }
            set { SetPropertyValue(ref _CurrentUUTTypeCalProfileList, value, "CurrentUUTTypeCalProfileList"); }
        }
        public UUTConfiguration SelectedCalProfile
        {
            get { return _SelectedCalProfile; }
            set { SetPropertyValue(ref _SelectedCalProfile, value, "SelectedCalProfile"); }
        }
        public bool IsHasCalibrationSolution
        {
            get { return _IsHasCalibrationSolution; }
            set { SetPropertyValue(ref _IsHasCalibrationSolution, value, "IsHasCalibrationSolution"); }
        }
        #endregion

        /// <summary>
        /// Filled by MEF composition; it stays null until then, and both dialog-opening commands
        /// use it.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        public MyTestSolutionsViewModel(UUTType uUTType)
        {
            Initialize(uUTType);
        }

        /// <summary>
        /// Null when the single-argument constructor is used; read by Initialize for the title and
        /// by the temperature-calibrator query.
        /// </summary>
        private Temperature temperatureSetPoint;
        public MyTestSolutionsViewModel(UUTType uUTType,Temperature setPoint)
        {

            // Must be assigned before Initialize, which reads it to build the title and, through
            // the refresh, the solution query.
            temperatureSetPoint = setPoint;
            Initialize(uUTType);   
        }

        private void Initialize(UUTType uUTType)
        {
            #region [Commands]

            CalibrationSolutionConfigurationCommand = new DelegateCommand(CalibrationSolutionConfiguration, () => CanEditSolution);
            RefreshCalibrationSolutionCommand = new DelegateCommand(Refresh);
            SubScriptionCalibrationSolutionCommand = new DelegateCommand(SubScriptionCalibrationSolution);
            DoubleEditCalibrationSolutionCommand = new DelegateCommand<MouseButtonEventArgs>(DoubleEditCalibrationSolution);
            RemoveCalibrationSolutionCommand = new DelegateCommand(RemoveCalibrationSolution, () => CanEditSolution);
            OpenCalProfileCommand = new DelegateCommand(OpenCalProfile, () => CanEditSolution);
            SetDefaultSolutionCommand = new DelegateCommand(SetDefaultSolution, () => CanEditSolution);

            this.ConfirmCommand = new DelegateCommand(Confirm, () => CanEditSolution);
            #endregion

            // A null or empty set point gives "<localized text> - <UUT name>"; otherwise " - "
            // plus the set point's ToString() is appended.
            if (temperatureSetPoint == null || temperatureSetPoint.IsEmpty()) this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_SELECTIONSOLUTION") + " - " + uUTType.Name;
            else this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_SELECTIONSOLUTION") + " - " + uUTType.Name + " - " + temperatureSetPoint.ToString();
            IsShowCalProfile = !GlobalParam.Instance.IsNoSupportMultiIndustryStandard;
            // Loaded here and then reloaded by the refresh that the next assignment triggers.
            AllDeviceList = TestConfigurationGlobal.GetAllConfigurableDeviceList();
            // Through the setter this runs RefreshCalibrationSolutions, which fills
            // CalibrationSolutionList and selects an item.
            SelectedUUTType = uUTType;
            // No earlier selection exists at construction, so the refresh has already chosen the
            // first item; this assigns the same first item again.
            if (CalibrationSolutionList != null && CalibrationSolutionList.Count > 0)
                SelectedCalibrationSolution = CalibrationSolutionList[0];
        }

        private void Confirm()
        {
            RaiseCloseRequest(true);
        }

        /// <summary>
        /// Command entry point; unlike the SelectedUUTType setter, it reports failures through
        /// ExceptionHelper.
        /// </summary>
        public void Refresh()
        {
            try
            {
                RefreshCalibrationSolutions();
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        public void RefreshCalibrationSolutions()
        {
            // Called before any of the DAO queries below.
            GlobalDAO.Initialize(false);
            string selectedSolutionID = string.Empty;
            // The current solution's ID is remembered so the same solution can be reselected after
            // the list is rebuilt.
            if (SelectedCalibrationSolution != null) selectedSolutionID = SelectedCalibrationSolution.SolutionID;
            AllDeviceList = TestConfigurationGlobal.GetAllConfigurableDeviceList();
            _AllUUTCalProfileList = UUTProfileDAO.GetUserEnableProfiles();
            // Cleared first, so a type with no enabled profiles ends with a null list;
            // SelectedCalProfile is not reset and keeps its earlier value.
            CurrentUUTTypeCalProfileList = null;
            if (SelectedUUTType != null)
            {
                var profilelist = _AllUUTCalProfileList.Where(t => t.UUTTypeID == SelectedUUTType.UUTTypeID);
                if (profilelist != null && profilelist.Count() > 0)
                {
                    CurrentUUTTypeCalProfileList = new ObservableCollection<UUTConfiguration>(profilelist.ToArray());
                    var isSettings = GlobalParam.Instance.IndustryStandardSettings.FirstOrDefault(t => t.UUTTypeID == SelectedUUTType.UUTTypeID);
                    // Defaults to the first profile of this type. The industry-standard setting
                    // overrides it, but the lookup searches all enabled profiles, not just this
                    // type's. Example: profiles [A, B] with default ID B.ID selects B; a default
                    // ID not among the enabled profiles leaves A.
                    SelectedCalProfile = CurrentUUTTypeCalProfileList[0];
                    if (isSettings != null)
                    {
                        var selProfile = _AllUUTCalProfileList.FirstOrDefault(t => t.ID.Equals(isSettings.DefaultIndustryStandardID));
                        if (selProfile != null)
                            SelectedCalProfile = selProfile;
                    }
                }
            }
            // This runs outside the null check above, so a null SelectedUUTType throws here.
            if (SelectedUUTType.ClassID == (int)UUTClassEnum.TemperatureCalibrator)
            {
                
                // Temperature calibrators get solutions filtered by the set point and the device
                // catalogue; other classes are looked up by client, class and type only.
                CalibrationSolutionList = TestSolutionAuthorityHelper.GetUserTemperatureTestSolutionDataViewsByUUTType(TestConfigurationGlobal.ClientID,
                    SelectedUUTType.ClassID, SelectedUUTType,this.temperatureSetPoint,AllDeviceList);
            }
            else
            {
                CalibrationSolutionList = TestSolutionAuthorityHelper.GetUserTestSolutionDataViewsByUUTType(TestConfigurationGlobal.ClientID,
                                     SelectedUUTType.ClassID, SelectedUUTType);
            }
            // Sorts default solutions first, then lab solutions. IsDefault is nullable, and
            // descending order puts true, then false, then null. Example: [lab non-default,
            // non-lab default, plain] becomes [non-lab default, lab non-default, plain].
            var newCalibrationSolutionList = CalibrationSolutionList.OrderByDescending(s=>s.IsDefault).ThenByDescending(t=>t.IsLabSolution);
            CalibrationSolutionList = new ObservableCollection<SubscribedTestSolutionDataView>(newCalibrationSolutionList);
            // Runs after sorting, so it sees the final order; the collection it returns replaces
            // the list.
            CalibrationSolutionList = SequencingService.SetCollectionSequence(CalibrationSolutionList);
            SelectedCalibrationSolution = null;
            if (CalibrationSolutionList != null && CalibrationSolutionList.Count > 0)
            {
                SelectedCalibrationSolution = CalibrationSolutionList[0];
            }

            // The selection is cleared again and then restored. Example: previous ID S2 with new
            // list [S1, S2] selects S2; if S2 is gone, S1 is selected; an empty list leaves null.
            SelectedCalibrationSolution = null;
            if (CalibrationSolutionList != null && CalibrationSolutionList.Count > 0)
            {
                if (!string.IsNullOrEmpty(selectedSolutionID))
                {
                    var selSolution = CalibrationSolutionList.FirstOrDefault(t => t.SolutionID.Equals(selectedSolutionID));
                    if (selSolution != null)
                        SelectedCalibrationSolution = selSolution;
                }
                if (SelectedCalibrationSolution == null)
                    SelectedCalibrationSolution = CalibrationSolutionList[0];
            }
            // Exposes whether any solution was found.
            IsHasCalibrationSolution = (CalibrationSolutionList != null && CalibrationSolutionList.Count > 0) ? true : false;
        }

        private void CalibrationSolutionConfiguration()
        {
            try
            {
                var newTestSolutionConfig = new NewTestSolutionConfigurationViewModel(SelectedCalibrationSolution);
                // The dialog is owned by this view's window. A null result counts as cancel, so
                // the list is refreshed only on true.
                bool? result = ModuleManager.Instance.ShowView(_uiVisualizer,
                    "Cal2UI_TestSolutions_NewTestSolutionConfigurationView", newTestSolutionConfig, null, this.MyViewWindow);
                if (result ?? false)
                {
                    RefreshCalibrationSolutions();
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        public void DoubleEditCalibrationSolution(MouseButtonEventArgs e)
        {
            // Double-clicks on a scroll bar or toggle button are marked handled and ignored, so
            // they neither confirm nor open configuration.
            if (e.MouseDevice.DirectlyOver is System.Windows.Controls.ScrollViewer || e.MouseDevice.DirectlyOver is System.Windows.Controls.Primitives.ToggleButton)
            {
                e.Handled = true;
                return;
            }
            if (SelectedCalibrationSolution == null)
                return;
            e.Handled = true;
            // For meter types a double-click confirms and closes; for all other classes it opens
            // the configuration dialog for the selected solution.
            if (SelectedUUTType.ClassID == (int)UUTClassEnum.Meter)
            {
                Confirm();
            }
            else
            {
                CalibrationSolutionConfiguration();
            }
        }

        private void SubScriptionCalibrationSolution()
        {
            try
            {
                int classid = 0;
                // Class ID 0 is used when no UUT type is set.
                if (SelectedUUTType != null) classid = SelectedUUTType.ClassID;
                var subScriptionViewModel = new TestSolutionSubScriptionViewModel(classid);
                // Unlike configuration, this dialog is opened directly through _uiVisualizer; only
                // a true result triggers a refresh.
                bool? r = _uiVisualizer.ShowDialog("Cal2UI_SystemProfiles_TestSolutionSubScriptionView", subScriptionViewModel, this.MyViewWindow);
                if (r ?? false)
                {
                    RefreshCalibrationSolutions();
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        private void RemoveCalibrationSolution()
        {
            try
            {
                // Deletes only after the user answers Yes. A null selection can reach here,
                // because CanEditSolution checks only the list count; its exception goes to
                // ExceptionHelper.
                if (ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION", "LANG_MODULE_UUT_DELETEMESSAGE") == System.Windows.MessageBoxResult.Yes)
                {
                    bool result = TestSolutionSubScriptionDAO.Delete(SelectedCalibrationSolution.SubScriptionID);
                    if (result)
                        RefreshCalibrationSolutions();
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        private void OpenCalProfile()
        {
            // Each call flips the flyout between open and closed.
            OpenCalProfileVisibleFlyout = !OpenCalProfileVisibleFlyout;
        }

        private void SetDefaultSolution()
        {
            try
            {
                if (SelectedCalibrationSolution != null)
                {
                    bool isdefault = false;
                    // The solution's current IsDefault value is sent to the DAO, with null treated
                    // as false. The list is refreshed only when the DAO returns true.
                    if (SelectedCalibrationSolution.IsDefault.HasValue)
                    {
                        isdefault = SelectedCalibrationSolution.IsDefault.Value;
                    }
                    bool result = TestSolutionSubScriptionDAO.SetDefaultSolution(TestConfigurationGlobal.ClientID,
                        SelectedCalibrationSolution.SubScriptionID, SelectedUUTType.ClassID, SelectedUUTType.UUTTypeID, isdefault);
                    if (result)
                        RefreshCalibrationSolutions();
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }
    }
}
