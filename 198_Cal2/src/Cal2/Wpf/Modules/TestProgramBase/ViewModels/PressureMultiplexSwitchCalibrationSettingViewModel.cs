/*
 * Backs the multiplex switch settings window of the pressure calibration program. Initialize
 * decides from the current UUT type ID whether the collect-delay panel is shown, fills the
 * filtering method list and loads the current values. Save writes them back to the
 * TestProgramConfiguration and the GlobalParam singleton, persists the settings and asks the
 * window to close with true. Cancel closes with false and writes nothing. The channel setup window
 * is opened through a handler that the host attaches to
 * OpenConfigPressureMultiplexSwitchChannelWindow.
 */
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    /// <summary>
    /// ViewModel which deal with MultiplexSwitch used at PressureCal program settings
    /// </summary>
    public class PressureMultiplexSwitchCalibrationSettingViewModel : ViewModel
    {
        /// <summary>
        /// test program setting interface data
        /// </summary>
        public TestProgramConfiguration TestProgramConfiguration { get; set; }

        #region UI interfaces

        private bool _IsShowPBJCHCollectDelayPanel;

        public bool IsShowPBJCHCollectDelayPanel
        {
            get { return _IsShowPBJCHCollectDelayPanel; }
            set
            {
                SetPropertyValue(ref _IsShowPBJCHCollectDelayPanel, value, () => IsShowPBJCHCollectDelayPanel);
            }
        }

        /// <summary>
        /// Defaults to 2 until LoadFromGlobalParam replaces it with
        /// GlobalParam.Instance.BELLEMEXDelayBeforeCollecting.
        /// </summary>
        private double _PJBCHCollectDelayTime = 2;

        public double PJBCHCollectDelayTime
        {
            get { return _PJBCHCollectDelayTime; }
            set
            {
                SetPropertyValue(ref _PJBCHCollectDelayTime, value, () => PJBCHCollectDelayTime);
            }
        }

        private MetrologyBase.MultimeterDataCollectProfile _BELLEMEXDataCollectProfile;

        public MetrologyBase.MultimeterDataCollectProfile BELLEMEXDataCollectProfile
        {
            get { return _BELLEMEXDataCollectProfile; }
            set { SetPropertyValue(ref _BELLEMEXDataCollectProfile, value, () => BELLEMEXDataCollectProfile); }
        }

        private List<MetrologyBase.DataCollectorFilteringMethod> _FilteringMethodList;

        public List<MetrologyBase.DataCollectorFilteringMethod> FilteringMethodList
        {
            get { return _FilteringMethodList; }
            set { SetPropertyValue(ref _FilteringMethodList, value, () => FilteringMethodList); }
        }

        #region Commands

        /// <summary>
        /// The host subscribes here to open the channel configuration window.
        /// SetMultiplexSwitchsChannel ignores the bool that the handler returns.
        /// </summary>
        public event Func<bool> OpenConfigPressureMultiplexSwitchChannelWindow;

        /// <summary>
        /// 視窗關閉時執行的命令
        /// </summary>
        public IDelegateCommand OnClosingWindowCommand { get; private set; }

        /// <summary>
        /// 按下 Save 按鈕時會執行此命令
        /// </summary>
        public IDelegateCommand SaveCommand { get; private set; }

        /// <summary>
        /// 按下 Cancel 按鈕時會執行此命令
        /// </summary>
        public IDelegateCommand CancelCommand { get; private set; }

        public IDelegateCommand SetMultiplexSwitchsChannelCommand { get; private set; }

        #endregion Commands

        #endregion UI interfaces

        public PressureMultiplexSwitchCalibrationSettingViewModel()
        {
            OnClosingWindowCommand = new DelegateCommand(OnClosingWindow);
            SaveCommand = new DelegateCommand(Save);
            CancelCommand = new DelegateCommand(Cancel);
            // CanExecute is true only while a handler is attached to
            // OpenConfigPressureMultiplexSwitchChannelWindow.
            SetMultiplexSwitchsChannelCommand = new DelegateCommand(SetMultiplexSwitchsChannel, () => OpenConfigPressureMultiplexSwitchChannelWindow != null);
        }

        /// <summary>
        /// Use this overload, or set TestProgramConfiguration before calling Initialize.
        /// Initialize, LoadFromGlobalParam and SaveToGlobalParam all dereference it.
        /// </summary>
        public PressureMultiplexSwitchCalibrationSettingViewModel(TestProgramConfiguration testProgramConfiguration)
            : this()
        {
            TestProgramConfiguration = testProgramConfiguration;
        }

        public void Initialize()
        {
            var uutTypeId = TestProgramConfiguration.Configuration.CurrentUUTType.UUTTypeID;
            // Only the two listed UUT type IDs show the delay panel. Every other ID hides it.
            IsShowPBJCHCollectDelayPanel = (uutTypeId == 100300) ||
                                             (uutTypeId == 100600);
            FilteringMethodList = MetrologyBase.DataCollectorFilteringMethod.GetAllMethods();
            LoadFromGlobalParam();
        }

        private void OnClosingWindow()
        {
            // Inside the class, assigning null to the event drops every subscriber. The channel
            // window can then no longer be opened from this view model after it closes.
            OpenConfigPressureMultiplexSwitchChannelWindow = null;
        }

        private void Save()
        {
            // The order is fixed: update the in-memory values, persist them, then close. If any
            // step throws, the handler reports the exception and the window stays open. The values
            // assigned before the failure remain changed.
            try
            {
                SaveToGlobalParam();
                DataAccess.GlobalParamDAO.SaveMySettings();
                RaiseCloseRequest(true);
            }
            catch (Exception exception)
            {
                ExceptionHelper.HandleException(exception);
            }
        }

        private void Cancel()
        {
            RaiseCloseRequest(false);
        }

        private void SetMultiplexSwitchsChannel()
        {
            // The check is needed because OnClosingWindow may already have cleared the handlers.
            if (OpenConfigPressureMultiplexSwitchChannelWindow != null)
            {
                OpenConfigPressureMultiplexSwitchChannelWindow();
            }
        }

        private void LoadFromGlobalParam()
        {
            // The window edits a new profile object built from the configuration's profile rather
            // than the configuration's own instance. SaveToGlobalParam assigns it back.
            BELLEMEXDataCollectProfile = new MetrologyBase.MultimeterDataCollectProfile(TestProgramConfiguration.MultimeterDataCollectProfile);

            PJBCHCollectDelayTime = GlobalParam.Instance.BELLEMEXDelayBeforeCollecting;
        }

        private void SaveToGlobalParam()
        {
            // The configuration's profile is replaced only here, during Save. Cancel leaves the
            // original reference in place.
            TestProgramConfiguration.MultimeterDataCollectProfile = BELLEMEXDataCollectProfile;
            GlobalParam.Instance.BELLEMEXDelayBeforeCollecting = PJBCHCollectDelayTime;
        }
    }
}
