/*
 * Runs one process-instrument panel in a calibration station, from checking devices and
 * references, through driving the source across the profile's set points, to saving the
 * calibration record. StartStationCalibration validates the panel and sets Initializing. It then
 * starts Calibrate on a main worker thread, ReadCheckSourceLiveData on a second thread, and a
 * one-second countdown timer. Calibrate walks cycles, an ascending and a descending stroke, and
 * every profile point, calling the overridable AutoCollectData hook and honouring pause requests
 * through ButtonEvent. ProgramStatus is the state shared by all of these: its setter drives button
 * visibility, station callbacks and auto-reader notifications, and the worker loops poll it and
 * IsCalibrating to know when to end. StopCalibration tears down the threads and timer, sets
 * Finished or Stopped, and on a normal finish builds and saves the record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;
using System.Windows;

using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.Device.Base;
using Cal2.Device.Base.InstrumentRecognizer;
using Cal2.Device.Base.Multimeters;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.UUTInfo.ProcessNew;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Wpf.Business;
using Cal2.Wpf.Business.Base.UserPlugin;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using System.Timers;
using Cal2.Wpf.Modules.LabDevices.ViewModels;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.InstrumentRecognizer;
using System.Threading;
using System.Threading.Tasks;
using Cal2.Device.Base.Exceptions;
using Cal2.Exceptions;
using Cal2.DataAccess.DataClass;
using System.Windows.Controls;
using System.Windows.Media;
using Cal2.Util;
using Cal2.Core.Extensions;
using Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels;
using Cal2.DataAccess;
using Cal2.Wpf.Business.Base.DataClass;
using Cal2.Device.Interfaces.Base;
using Selbera.Comm.Data.Common;
using Cal2.UserPlugin;
using UserPluginHelper = Cal2.Wpf.Business.Base.UserPlugin.UserPluginHelper;
using Cal2.UserPlugs.UserPlugsBase;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    /// Derived panels supply the real data collection by overriding AutoCollectData,
    /// AutoCalibration and the other virtual hooks. The constructor runs InitStationTestPanel,
    /// which reads UUTInfo.DUTProfile directly, so the base constructor must already have stored a
    /// UUT, the test configuration and the test program view model.
    /// </summary>
    public abstract class ProcessUUTTestPanelViewModelBase : UUTTestPanelViewModelBase
    {
        /// <summary>
        /// 处理测试状态变更
        /// </summary>
        public Action<ProcessTestProgramStationViewModel, TestProgramStatus> TestProgramStatusChangedAction { get; set; }

        /// <summary>
        /// Raised with a null sender from the ProgramStatus setter while an auto reader is
        /// attached, and with NoTestTask after a stop or a successful record save.
        /// InitStationTestPanel subscribes this panel's own handler, which passes the status to the
        /// reader on a pool task; DisposedConfigurableDevices removes it again.
        /// </summary>
        public event EventHandler<AIRTaskEventArgs> NotifyAIRTestStatusChanged;

        // The command for start station calibration.
        public IDelegateCommand StartStationCalibrationCommand { get; private set; }

        // The command for stop station calibration.
        public IDelegateCommand StopStationCalibrationCommand { get; private set; }

        /// <summary>
        /// The command for pause station calibration
        /// </summary>
        public IDelegateCommand PauseStationCalibrationCommand { get; private set; }

        /// <summary>
        /// The command for continue station calibration
        /// </summary>
        public IDelegateCommand ContinueStationCalibrationCommand { get; private set; }

        /// <summary>
        /// Bound to the editable calibration-data boxes; when a box loses focus the whole record is
        /// rebuilt and saved through BuildAndSaveCalibrationRecord.
        /// </summary>
        public IDelegateCommand CalibrationDataLostFocusCommand { get; private set; }

        /// <summary>
        /// Double-click switches a read-only data box into edit mode, see
        /// CalibrationDataDoubleClick.
        /// </summary>
        public IDelegateCommand CalibrationDataDoubleClickCommand { get; private set; }

        /// <summary>
        /// Losing keyboard focus returns the box to its read-only display look.
        /// </summary>
        public IDelegateCommand CalibrationDataLostKeyBoardFocusCommand { get; private set; }

        /// <summary>
        /// On mouse leave the box stays focusable only while it is editable.
        /// </summary>
        public IDelegateCommand CalibrationDataMouseLeaveCommand { get; private set; }

        /// <summary>
        /// Station whose UUT is parsed into UUTInfo by UpdateUUTPanelUUTInfo and which is passed to
        /// OnStatusChanged on every status change, so it must be set before a calibration starts.
        /// </summary>
        public ProcessTestProgramStationViewModel Station { get; set; }

        public TemperatureSourceOutputInfo SourceInfo
        {
            get { return _SourceInfo; }
            set
            {
                if(SetPropertyValue(ref _SourceInfo, value, () => SourceInfo))
                {
                    // A null reading or the Empty marker shows the "---" placeholder; any other
                    // reading shows the text of its electrical quantity. Both only happen when the
                    // value actually changed.
                    if(value == null || value == TemperatureSourceOutputInfo.Empty)
                        SourceInfoElectricBinding = "---";
                    else
                        SourceInfoElectricBinding = value.Electric.ToString(); 
                }
            }
        }

        /// <summary>
        /// Display text for the source's electrical output, maintained only by the SourceInfo
        /// setter.
        /// </summary>
        public string SourceInfoElectricBinding
        {
            get { return _SourceInfoElectricBinding; }
            set { SetPropertyValue(ref _SourceInfoElectricBinding, value, () => SourceInfoElectricBinding); }
        }

        /// <summary>
        /// UsingReferences
        /// </summary>
        public string UsingReferenceDeviceID
        {
            get { return _UsingReferenceDeviceID; }
            set { SetPropertyValue(ref _UsingReferenceDeviceID, value, "UsingReferenceDeviceID"); }
        }

        /// <summary>
        /// Reference devices for this panel. It starts as an empty collection, the selection dialog
        /// in ValidUUTAndReference can replace it, a valid multifunction source is added to it, and
        /// its lab-device entries become the record's calibration device list.
        /// </summary>
        public ObservableCollection<ConfigurableDevice> UsingReferences
        {
            get { return _UsingReferences; }
            set
            {
                if(SetPropertyValue(ref _UsingReferences, value, "UsingReferences"))
                {
                }
            }
        }

        /// <summary>
        /// Gets or sets the multifunction machine.
        /// </summary>
        public ConfigurableDevice MultifunctionSource
        {
            get { return _MultifunctionSource; }
            set
            {
                if(SetPropertyValue(ref _MultifunctionSource, value, () => MultifunctionSource))
                {
                    // A source counts as valid only when it has a communication instance that is
                    // not virtual. A valid source is appended to UsingReferences each time the
                    // property changes to it, so assigning two different valid sources one after
                    // the other leaves both in the list.
                    IsMultifunctionSourceValid = value != null && value.CommInstance != null && !value.CommInstance.IsVirtualed;
                    if(IsMultifunctionSourceValid)
                    {
                        UsingReferences.Add(value);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the multifunction source valid flag.
        /// </summary>
        public bool IsMultifunctionSourceValid
        {
            get { return _IsMultifunctionSourceValid; }
            set { SetPropertyValue(ref _IsMultifunctionSourceValid, value, () => IsMultifunctionSourceValid); }
        }

        /// <summary>
        /// Gets or sets the auto reader.
        /// </summary>
        public AutoReaderViewModel AutoReader
        {
            get { return _AutoReader; }
            set
            {
                // IsAutoReader mirrors whether a reader is attached and is rewritten on every set,
                // even when the value did not change.
                SetPropertyValue(ref _AutoReader, value, () => AutoReader);
                if(value != null)
                    IsAutoReader = true;
                else
                    IsAutoReader = false;
            }
        }

        /// <summary>
        /// Optional channel-switching device. ValidTestSolutionDeviceOnlineStatus opens it
        /// alongside the multifunction source, and DisposedConfigurableDevices closes it.
        /// </summary>
        public ConfigurableDevice MultiplexChannelDevice
        {
            get { return _MultiplexChannelDevice; }
            set { SetPropertyValue(ref _MultiplexChannelDevice, value, () => MultiplexChannelDevice); }
        }

        /// <summary>
        /// 可保存校准数据
        /// </summary>
        public bool CanSaveCalibrationData
        {
            get
            {
                // Computed from the backing status field on each read, so saving is allowed only
                // after a run ended, either normally or by a stop.
                if(_ProgramStatus == TestProgramStatus.Finished || _ProgramStatus == TestProgramStatus.Stopped)
                {
                    return true;
                } else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// 开始校准按钮是否可操作
        /// </summary>
        public bool EnableStartCal
        {
            get { return _EnableStartCal; }
            set { SetPropertyValue(ref _EnableStartCal, value, () => EnableStartCal); }
        }

        /// <summary>
        /// 是否显示开始校准按钮
        /// </summary>
        public bool IsShowStartCalButton
        {
            get { return _IsShowStartCalButton; }
            set { SetPropertyValue(ref _IsShowStartCalButton, value, () => IsShowStartCalButton); }
        }

        /// <summary>
        /// 是否显示停止校准按钮
        /// </summary>
        public bool IsShowStopCalButton
        {
            get { return _IsShowStopCalButton; }
            set { SetPropertyValue(ref _IsShowStopCalButton, value, () => IsShowStopCalButton); }
        }

        /// <summary>
        /// 是否显示暂停校准按钮
        /// </summary>
        public bool IsShowPauseCalButton
        {
            get { return _IsShowPauseCalButton; }
            set { SetPropertyValue(ref _IsShowPauseCalButton, value, () => IsShowPauseCalButton); }
        }

        /// <summary>
        /// 是否显示继续校准按钮
        /// </summary>
        public bool IsShowContinueCalButton
        {
            get { return _IsShowContinueCalButton; }
            set { SetPropertyValue(ref _IsShowContinueCalButton, value, () => IsShowContinueCalButton); }
        }

        /// <summary>
        /// 标识：是否是重测
        /// </summary>
        public bool IsRetest
        {
            get { return _IsRetest; }
            set { SetPropertyValue(ref _IsRetest, value, () => IsRetest); }
        }

        /// <summary>
        /// 是否启动循环检定点，检定循环数在1时，则不启动
        /// </summary>
        public bool IsShowBindingCycleInfo
        {
            // Computed from CycleCount; the CycleCount setter raises the change notification for
            // this property and for BindingCycleInfo.
            get { return this.CycleCount > 1; }
        }

        /// <summary>
        /// 当前选择的检定循环数
        /// </summary>
        public int CycleCount
        {
            get { return _CycleCount; }
            set
            {
                if(SetPropertyValue(ref _CycleCount, value, "CycleCount"))
                {
                    this.RaisePropertyChanged("BindingCycleInfo");
                    this.RaisePropertyChanged("IsShowBindingCycleInfo");
                }
            }
        }

        /// <summary>
        /// 绑定当前循环数
        /// </summary>
        public string BindingCycleInfo
        {
            get
            {
                // CycleIndex is 1-based because Calibrate stores cycleIndex + 1, so the second of
                // three cycles shows "2 / 3". Before a run CycleIndex is -1, or 0 after
                // InitializeCalibration, and the text is empty.
                if(this.CycleIndex < 1 || this.CycleCount < 1)
                    return "";

                return string.Format("{0} / {1}", this.CycleIndex, this.CycleCount);
            }
        }

        // The index for current channel.
        public int ChannelIndex
        {
            get { return _ChannelIndex; }
            set
            {
                // 0-based index; BindingChannelInfo adds one for display, and -1 means no channel
                // is selected yet.
                if(SetPropertyValue(ref _ChannelIndex, value, "ChannelIndex"))
                {
                    this.RaisePropertyChanged("BindingChannelInfo");
                }
            }
        }

        public int ChannelCount
        {
            get { return _ChannelCount; }
            set
            {
                if(SetPropertyValue(ref _ChannelCount, value, "ChannelCount"))
                {
                    this.RaisePropertyChanged("BindingChannelInfo");
                    this.RaisePropertyChanged("IsShowBindingChannelInfo");
                }
            }
        }

        /// <summary>
        /// Gets or sets whether to show the binding channel info.
        /// </summary>
        public bool IsShowBindingChannelInfo
        {
            get { return this.ChannelCount > 1; }
        }

        /// <summary>
        /// Gets the binding channel info.
        /// </summary>
        public string BindingChannelInfo
        {
            get
            {
                // With the -1 defaults the text is empty. Channel index 0 of 4 channels shows "1 /
                // 4".
                if(this.ChannelIndex < 0 || this.ChannelCount < 1)
                    return "";

                return string.Format("{0} / {1}", this.ChannelIndex + 1, this.ChannelCount);
            }
        }

        /// <summary>
        /// 开始校准的时间
        /// </summary>
        public DateTime? StartTestDate
        {
            get { return _StartTestDate; }
            set
            {
                if(SetPropertyValue(ref _StartTestDate, value, "StartTestDate"))
                {
                    // Elapsed text is recomputed only when both ends are set. A negative span,
                    // where the finish is earlier than the start, keeps the previous text.
                    if(_StartTestDate != null && _FinishTestDate != null)
                    {
                        TimeSpan tSpan = _FinishTestDate.Value - _StartTestDate.Value;
                        if(tSpan.TotalMilliseconds >= 0)
                            this.TestElapsedTime = string.Format("{0:D2}:{1:D2}:{2:D2}", tSpan.Hours, tSpan.Minutes, tSpan.Seconds);
                    }
                }
            }
        }

        /// <summary>
        /// 校准完成的时间
        /// </summary>
        public DateTime? FinishTestDate
        {
            get { return _FinishTestDate; }
            set
            {
                if(SetPropertyValue(ref _FinishTestDate, value, "FinishTestDate"))
                {
                    // Mirrors the StartTestDate setter. StartStationCalibration clears
                    // FinishTestDate before setting StartTestDate, so no span is computed against
                    // the previous run's finish. StopCalibration sets FinishTestDate only on a
                    // normal finish, which produces the final HH:MM:SS text.
                    if(_StartTestDate != null && _FinishTestDate != null)
                    {
                        TimeSpan tSpan = _FinishTestDate.Value - _StartTestDate.Value;
                        if(tSpan.TotalMilliseconds >= 0)
                            this.TestElapsedTime = string.Format("{0:D2}:{1:D2}:{2:D2}", tSpan.Hours, tSpan.Minutes, tSpan.Seconds);
                    }
                }
            }
        }

        /// <summary>
        /// 一共测试的时间HH:MM:SS
        /// </summary>
        public string TestElapsedTime
        {
            get { return _TestElapsedTime; }
            set { SetPropertyValue(ref _TestElapsedTime, value, "TestElapsedTime"); }
        }

        /// <summary>
        /// Remaining stabilisation time, refreshed once a second by TimerThread_Elapsed and clamped
        /// at zero there.
        /// </summary>
        public TimeSpan CountdownTSpan
        {
            get { return _CountdownTSpan; }
            set { SetPropertyValue(ref _CountdownTSpan, value, () => CountdownTSpan); }
        }

        /// <summary>
        /// Reference time the countdown is measured from. ButtonEvent and SetPauseStatus reset it
        /// after a pause, so the countdown starts again from maxDelayTimeSpan instead of counting
        /// the pause.
        /// </summary>
        public DateTime StartCountdown
        {
            get { return _StartCountdown; }
            set { SetPropertyValue(ref _StartCountdown, value, () => StartCountdown); }
        }

        /// <summary>
        /// 是否显示倒计时
        /// </summary>
        public bool IsShowCountdownTSpan
        {
            get { return _IsShowCountdownTSpan; }
            set { SetPropertyValue(ref _IsShowCountdownTSpan, value, () => IsShowCountdownTSpan); }
        }

        /// <summary>
        /// A temperature-gauge UUT is invalid when either input-signal limit is NaN. Any UUT is
        /// invalid without a profile or with an empty point list; a null point list is not rejected
        /// here. This also serves as the CanExecute of StartStationCalibrationCommand.
        /// </summary>
        public bool IsUUTInfoValid
        {
            get
            {
                bool isValid = true;
                ///过程输入信号下限值
                var temperatureInfo = UUTInfo as Pro_TemperatureGaugeInfoBase;
                if(temperatureInfo != null && double.IsNaN(temperatureInfo.InputSignalLRV))
                    isValid = false;
                ///过程输入信号上限值
                if(temperatureInfo != null && double.IsNaN(temperatureInfo.InputSignalURV))
                    isValid = false;
                if(UUTInfo.DUTProfile == null || (UUTInfo.DUTProfile.Points != null && UUTInfo.DUTProfile.Points.Count == 0))
                    isValid = false;
                return isValid;
            }
        }

        public bool IsValidChannelProfile
        {
            // Only meaningful for programs that need a per-panel channel profile; otherwise it is
            // false regardless of ChannelInfo.
            get { return PROTestProgramViewModel.IsNeedInitTestPanelChannelProfile && ChannelInfo != null; }
        }

        public bool IsShowChannelConfig
        {
            get { return _IsShowChannelConfig; }
            set { SetPropertyValue(ref _IsShowChannelConfig, value, () => IsShowChannelConfig); }
        }

        public bool IsShowSwitchConfig
        {
            get { return _IsShowSwitchConfig; }
            set { SetPropertyValue(ref _IsShowSwitchConfig, value, () => IsShowSwitchConfig); }
        }

        /// <summary>
        /// Seeds a temperature-gauge UUT with the first entry of each non-empty option list from
        /// the test program: service condition, input signal type, input unit and resolution.
        /// Existing values are overwritten. Other UUT types, and lists that are null or empty, are
        /// left untouched.
        /// </summary>
        protected virtual void InitStationUUTInfo()
        {
            if(UUTInfo == null || !(UUTInfo is Pro_TemperatureGaugeInfoBase))
                return;

            //设置使用条件
            if(PROTestProgramViewModel.ServiceConditionTypeList != null && PROTestProgramViewModel.ServiceConditionTypeList.Count > 0)
                UUTInfo.ServiceCondition = PROTestProgramViewModel.ServiceConditionTypeList.FirstOrDefault();
            //设置输入信号类型
            if(PROTestProgramViewModel.InputSignalTypesList != null && PROTestProgramViewModel.InputSignalTypesList.Count > 0)
                (UUTInfo as Pro_TemperatureGaugeInfoBase).InputSignalType = PROTestProgramViewModel.InputSignalTypesList.FirstOrDefault();
            //设置输入信号单位
            if(PROTestProgramViewModel.InputSignalUnitsList != null && PROTestProgramViewModel.InputSignalUnitsList.Count > 0)
                (UUTInfo as Pro_TemperatureGaugeInfoBase).InputSignalUnit = PROTestProgramViewModel.InputSignalUnitsList.FirstOrDefault();
            //设置分辨力
            if(PROTestProgramViewModel.ResolutionList != null && PROTestProgramViewModel.ResolutionList.Count > 0)
                (UUTInfo as Pro_TemperatureGaugeInfoBase).Resolution = PROTestProgramViewModel.ResolutionList.FirstOrDefault();
        }

        /// <summary>
        /// 自动校准
        /// </summary>
        public bool IsAutoReader
        {
            // Set from the AutoReader setter; the ProgramStatus setter sends reader notifications
            // only while this is true.
            get { return _IsAutoReader; }
            set { SetPropertyValue(ref _IsAutoReader, value, () => IsAutoReader); }
        }

        private void ScanedCameraDisplay_OnBarcodeReceived(object sender, AIRBarcodeEventArgs e)
        {
        }

        /// <summary>
        /// Opens the profile editor for this UUT. On save it stores the profile on the UUT, and in
        /// the database when the UUT is already known there, then rebuilds test data and graph. It
        /// returns false when the UUT is invalid or the dialog is cancelled.
        /// </summary>
        public virtual bool OpenCalibrationProfile()
        {
            if(!IsUUTInfoValid)
            {
                ACalMessageBox.ShowInfoWithCountDown(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"), LanguageHelper.Instance.GetString("UUT_MODULE_BASEDATA_PROMPT_NECESSARRYFIELD") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY"), 10);
                return false;
            }
            // Without a profile, a default is built from the UUT's input-signal range, unit and
            // type, with 1 cycle and 5 set points, stamped with the current time and the logged-in
            // user's full name. The casts require UUTInfo to be a Pro_TemperatureGaugeInfoBase.
            if(TestConfiguration.Profile == null)
            {
                var newProfile = new ProcessCalibrationProfile();
                newProfile.InputSignalLRV = (UUTInfo as Pro_TemperatureGaugeInfoBase).InputSignalLRV;
                newProfile.InputSignalURV = (UUTInfo as Pro_TemperatureGaugeInfoBase).InputSignalURV;
                newProfile.InputSignalUnit = (UUTInfo as Pro_TemperatureGaugeInfoBase).InputSignalUnit.ToString();
                newProfile.InputSignalType = (UUTInfo as Pro_TemperatureGaugeInfoBase).InputSignalType;
                newProfile.Cycles = 1;
                newProfile.SetPointNumber = 5;
                newProfile.IsEnvironmentRange = false;
                newProfile.CalibrationDate = DateTime.Now;
                newProfile.Verifier = GlobalParam.Instance.LoginUser.FullName;
                TestConfiguration.Profile = newProfile;
            }
            // While the dialog is open, the configuration's UUT list holds only this panel's UUT.
            if(TestConfiguration.UUTObjects == null)
                TestConfiguration.UUTObjects = new ObservableCollection<UUTBaseInfo>();
            else
                TestConfiguration.UUTObjects.Clear();
            TestConfiguration.UUTObjects.Add(UUTInfo);

            var viewModel = new ProcessProfileWindowViewModel(TestConfiguration);
            if(viewModel.ProfileData != null)
            {
                viewModel.ProfileData.IsCalibrationMode = IsCalibrationMode;
                // Whatever range and unit the editor's profile carried, it is given the UUT's
                // current input-signal limits and unit, and then becomes the configuration profile
                // before the dialog opens.
                if (viewModel.ProfileData.Profile != null)
                { 
                    ///过程输入信号下限值
                    (viewModel.ProfileData.Profile as ProcessCalibrationProfile).InputSignalLRV = (UUTInfo as Pro_TemperatureGaugeInfoBase).InputSignalLRV;
                    ///过程输入信号上限值
                    (viewModel.ProfileData.Profile as ProcessCalibrationProfile).InputSignalURV = (UUTInfo as Pro_TemperatureGaugeInfoBase).InputSignalURV;
                    /// 输入信号的单位
                    (viewModel.ProfileData.Profile as ProcessCalibrationProfile).InputSignalUnit = (UUTInfo as Pro_TemperatureGaugeInfoBase).InputSignalUnit.ToString();
                    TestConfiguration.Profile = viewModel.ProfileData.Profile;
                }
            }
            // Modal dialog; only a true result, meaning the user saved, applies the changes.
            bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, viewModel.View, viewModel, PROTestProgramViewModel.View, PROTestProgramViewModel.MyWindow);
            if(result.HasValue && result.Value)
            {
                //在校准配置界面点击保存时，将该UUT对象保存到数据库中
                try
                {
                    var model = UUTInfo.ConvertToUUT();
                    // Only a UUT with an ID that already exists in the database gets its
                    // binary-serialized profile and update time written; an unknown UUT is not
                    // inserted here. A database error is reported and the in-memory update below
                    // still runs.
                    if(model != null && !String.IsNullOrEmpty(model.UUTID))
                    {
                        var dbUut = UUTDAO.GetDataByUUTID(model.UUTID);
                        if(dbUut != null)
                        {
                            model.CalProfileData = SerializerFactory.BinarySerialize(viewModel.ProfileData.Profile).GetBuffer();
                            model.UpdateDate = DateTime.Now;
                            var isSuccess = UUTDAO.Save(model);
                        }
                    }
                }
                catch(Exception ex)
                {
                    ExceptionHelper.HandleException(ex);
                }

                // Copies the edited profile back onto the UUT before test data and graph are
                // rebuilt from it, then adopts the business type chosen in the editor.
                UUTInfo.DUTProfile = TestConfiguration.Profile;
                InitializeTestData();
                InitialGraph();
                PROTestProgramViewModel.BusinessType = viewModel.ProfileData.BusinessType;
                return true;
            }

            return false;
        }

        /// <summary>
        /// The base returns a new empty profile and ignores both arguments; derived panels override
        /// this to build a type-specific profile.
        /// </summary>
        public virtual CalibrationProfileBase CreateCalibrationProfile(UUT uut, CalibrationProfileBase profile)
        {
            return new CalibrationProfileBase();
        }

        /// <summary>
        /// 程序状态
        /// </summary>
        public TestProgramStatus ProgramStatus
        {
            get { return _ProgramStatus; }
            set
            {
                // All side effects run only on an actual change. The countdown is hidden first and
                // shown again only for WaitForStable when an auto reader is attached.
                if(SetPropertyValue(ref _ProgramStatus, value, "ProgramStatus"))
                {
                    this.IsShowCountdownTSpan = false;
                    // Button visibility by status: Initializing hides Start; Calibrating shows
                    // Stop and Pause; Paused swaps Pause for Continue; Stopped and Finished show
                    // only Start. Statuses such as Pausing, CollectingData or SettingSource leave
                    // the buttons as they were.
                    if(value == TestProgramStatus.Initializing)
                    {
                        this.IsShowStartCalButton = false;
                    } else if(value == TestProgramStatus.Calibrating)
                    {
                        this.IsShowStartCalButton = false;
                        this.IsShowStopCalButton = true;

                        this.IsShowPauseCalButton = true;
                        this.IsShowContinueCalButton = false;
                    } else if(value == TestProgramStatus.Paused)
                    {
                        this.IsShowPauseCalButton = false;
                        this.IsShowContinueCalButton = true;
                    } else if(value == TestProgramStatus.Stopped || value == TestProgramStatus.Finished)
                    {
                        this.IsShowStartCalButton = true;
                        this.IsShowStopCalButton = false;
                        IsShowPauseCalButton = false;
                        IsShowContinueCalButton = false;
                    } else if(value == TestProgramStatus.WaitForStable)
                    {
                        this.IsShowCountdownTSpan = AutoReader != null;
                    }

                    // This runs on whichever thread set the status, which during a run is usually
                    // the calibration worker thread rather than the UI thread.
                    OnStatusChanged(Station, value);

                    // Statuses that map to NoTestTask send nothing here. For example Finished,
                    // Stopped, WaitForStable and SettingSource fall through to NoTestTask.
                    // StopCalibration sends NoTestTask explicitly instead.
                    if(IsAutoReader)
                    {
                        var testStatus = GetAIRTestStatus();
                        if(testStatus != AIRTestStatus.NoTestTask)
                        {
                            if(NotifyAIRTestStatusChanged != null)
                            {
                                NotifyAIRTestStatusChanged(null, new AIRTaskEventArgs(testStatus));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 当前校准点
        /// </summary>
        public CalibrationPointInfo CurrentSetPoint
        {
            // Point being calibrated. Calibrate sets it for each point, StopCalibration resets it
            // to null, and ReadCheckSourceLiveData reads it to build the displayed temperature.
            get { return _CurrentSetPoint; }
            set { SetPropertyValue(ref _CurrentSetPoint, value, "CurrentSetPoint"); }
        }

        private void InitStationTestPanel()
        {
            // Start can execute only while IsUUTInfoValid holds; the other commands have no
            // CanExecute condition.
            StartStationCalibrationCommand = new DelegateCommand(StartStationCalibration, () => IsUUTInfoValid);
            StopStationCalibrationCommand = new DelegateCommand(StopStationCalibration);
            PauseStationCalibrationCommand = new DelegateCommand(PauseStationCalibration);
            ContinueStationCalibrationCommand = new DelegateCommand(ContinueStationCalibration);
            CalibrationDataLostFocusCommand = new DelegateCommand<object>(CalibrationDataLostFocus);
            CalibrationDataDoubleClickCommand = new DelegateCommand<object>(CalibrationDataDoubleClick);
            CalibrationDataLostKeyBoardFocusCommand = new DelegateCommand<object>(CalibrationDataLostKeyBoardFocus);
            CalibrationDataMouseLeaveCommand = new DelegateCommand<object>(CalibrationDataMouseLeave);

            // If the UUT already carries a profile, it becomes the configuration profile and the
            // test data, other-item data and graph are built from it. Otherwise this waits until
            // OpenCalibrationProfile supplies one.
            if(UUTInfo.DUTProfile != null)
            {
                TestConfiguration.Profile = UUTInfo.DUTProfile;
                InitializeTestData();
                InitializeOtherItemTestData();
                InitialGraph();
            }

            // Forwards every status notification to the auto reader; DisposedConfigurableDevices
            // removes the subscription.
            NotifyAIRTestStatusChanged += this.TestProgramBaseViewModel_NotifyAIRTestStatusChanged;
        }

        /// <summary>
        /// 启动显示工作站校准
        /// </summary>
        protected virtual void StartStationCalibration()
        {
            // Once the password check succeeds, the flag is stored on the shared test program view
            // model, so later starts on any panel of that program skip the prompt.
            if(GlobalParam.Instance.ProfileParameterDisplay.IsPasswordRequiredInCalibration && !PROTestProgramViewModel.IsPassedVerification)
            {
                if(PermissionHelper.PermissionValidation(MyViewWindow.Title))
                    PROTestProgramViewModel.IsPassedVerification = true;
                else return;
            }

            // Each guard below returns before ProgramStatus changes, so a failed check leaves the
            // panel idle with its Start button still shown.
            if(!ValidUUTAndReference())
                return;

            // For programs that need per-panel channels, the channel dialog is offered once; if
            // channel info is still missing afterwards, an error is shown and the start is
            // refused.
            if(PROTestProgramViewModel.IsNeedInitTestPanelChannelProfile)
            {
                if(!IsValidChannelProfile)
                {
                    PROTestProgramViewModel.MuiltiChannelSetting();
                }

                if(!IsValidChannelProfile)
                {
                    ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_FAILED_SET_CHANNEL"));
                    return;
                }
            }

            // A true result from the uniqueness check aborts the start.
            if(PROTestProgramViewModel.CheckStationUUTUnique())
            {
                return;
            }

            // The save-option flags are copied from the station-level settings only when the
            // program allows the business type to be set.
            if(PROTestProgramViewModel.CanSetBizType)
            {
                this.IsAsFoundSaveOption = PROTestProgramViewModel.IsStationSaveAsFound;
                this.IsAsLeftSaveOption = PROTestProgramViewModel.IsStationSaveAsLeft;
            }


            // Initializing must be set before the threads start. ReadCheckSourceLiveData exits as
            // soon as it sees Finished, Stopping or Stopped, so a status left over from the
            // previous run would end the reader at once.
            this.ProgramStatus = TestProgramStatus.Initializing;

            this.UpdateUUTPanelUUTInfo();

            // Calibrate runs on a background thread, which does not keep the process alive. The UI
            // culture is copied to it so localized log and message strings match the interface.
            this._CalibrationMainThread = new Thread(new ThreadStart(Calibrate));
            this._CalibrationMainThread.IsBackground = true;
            this._CalibrationMainThread.Name = "CalibrationMainThread";
            Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.SetNonUIThreadCulture(_CalibrationMainThread);
            this._CalibrationMainThread.Start();

            // Second worker that polls the source once a second to update SourceInfo;
            // StopCalibration aborts it.
            this._ReadSourceLiveDataThread = new Thread(new ThreadStart(ReadCheckSourceLiveData));
            this._ReadSourceLiveDataThread.IsBackground = true;
            this._ReadSourceLiveDataThread.Name = "ReadSourceLiveDataThread";
            Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.SetNonUIThreadCulture(_ReadSourceLiveDataThread);
            this._ReadSourceLiveDataThread.Start();

            // A fresh one-second timer is created for every run; its Elapsed handler runs on a
            // thread-pool thread and StopCalibration unsubscribes and stops it.
            this.timerThread = new System.Timers.Timer(1000);
            this.timerThread.Elapsed += new ElapsedEventHandler(this.TimerThread_Elapsed);
            this.timerThread.Start();

            // FinishTestDate is cleared first so that setting StartTestDate does not compute a
            // span against the previous run.
            this.FinishTestDate = null;
            this.TestElapsedTime = "";
            this.StartTestDate = DateTime.Now;
        }

        /// <summary>
        /// 通过测试程序启动工作站校准
        /// </summary>
        public void StartStationCalibrationByTestProgram()
        {
            StartStationCalibration();
            // With a multi-channel device the caller stays here, pumping UI events, until
            // Calibrate's thread ends, so the test program can run panels one after another.
            if(this.PROTestProgramViewModel.IsHasMultiChannelDevice)
            {
                WaitForCalibrateToComplete();
            }
        }


        /// <summary>
        /// [工作站基于标准模式]自动校准动作
        /// </summary>
        public virtual void Calibrate()
        {
            // Order: device check, initialisation on the UI thread, then cycles, strokes and
            // points. Stop requests are seen through IsContinueRunning at the start of each cycle
            // and after each point, and pauses through ButtonEvent. Any exception ends in
            // StopCalibration(false).
            try
            {
                Cal2Logger.Instance.Debug(LanguageHelper.Instance.GetString("LANG_LOGS_VERIFICATEANDINITIALIZATIONTESTDEVICE"));
                // On a device failure StopStationCalibration resets the buttons and sets Stopped
                // before the worker returns.
                if(!ValidTestSolutionDeviceOnlineStatus())
                {
                    this.StopStationCalibration();
                    return;
                }

                Cal2Logger.Instance.Debug(LanguageHelper.Instance.GetString("LANG_LOGS_INITIALIZATIONTESTSTATUS"));
                // InitializeCalibration changes bound state and rebuilds test data and graph, so
                // it runs through the dispatcher; the one-second sleep runs inside that dispatched
                // action.
                this.DispatcherInvoke(new Action(() =>
                {
                    this.InitializeCalibration();
                    System.Threading.Thread.Sleep(1000);
                }));
                Cal2Logger.Instance.Debug(LanguageHelper.Instance.GetString("LANG_LOGS_STARTREADREFERANCELIVEDATATHREAD"));
                // The first Calibrating transition shows the Stop and Pause buttons and tells an
                // attached reader that testing started.
                this.ProgramStatus = TestProgramStatus.Calibrating;

                var profile = this.UUTInfo.DUTProfile;

                // IsCalibrating is the run flag polled by IsContinueRunning and
                // TimerThread_Elapsed; StopCalibration clears it in its finally block.
                this.IsCalibrating = true;
                this.IsCalibrationFinished = false;

                // Each cycle runs an ascending and then a descending stroke over every point, so a
                // profile with 5 points and 2 cycles visits 20 set points.
                for(int cycleIndex = 0; cycleIndex < profile.Cycles; cycleIndex++)
                {
                    if(!this.IsContinueRunning())
                        return;

                    this.ProgramStatus = TestProgramStatus.Calibrating;

                    ///该方法响应暂停、停止校准操作
                    this.ButtonEvent();
                    if(!this.IsContinueRunning())
                        return;

                    // CycleIndex is 1-based for display, while PointIndex restarts at 0 for each
                    // cycle.
                    this.CycleIndex = cycleIndex + 1;
                    this.PointIndex = 0;

                    TestStroke[] testStrokes = new TestStroke[] { TestStroke.Asc, TestStroke.Desc };
                    foreach(TestStroke testStroke in testStrokes)
                    {
                        this.CurrentTestStroke = testStroke;

                        // pScaleIndex starts one position outside the range in the direction of
                        // travel: -1 for Asc, so the first increment gives 0, and Count for Desc,
                        // so the first decrement gives Count-1. With 3 points, Asc visits 0, 1, 2
                        // and Desc visits 2, 1, 0; pointIndex only counts iterations.
                        int pointIndex = 0;
                        int pScaleIndex = -1;

                        if(testStroke == TestStroke.Desc)
                        {
                            pScaleIndex = profile.Points.Count;
                        }

                        while(++pointIndex <= profile.Points.Count)
                        {
                            if(testStroke == TestStroke.Asc)
                            {
                                pScaleIndex++;
                            } else
                            {
                                pScaleIndex--;
                            }

                            this.CurrentSetPoint = profile.Points[pScaleIndex];
                            // SourceProcessData is indexed by point position, so when present it
                            // must hold at least as many entries as the profile has points.
                            var pro_testData = this.UUTTestData as Pro_TestDataBase;
                            if(pro_testData != null && pro_testData.SourceProcessData != null)
                            {
                                this.SelectedSourceProcessData = pro_testData.SourceProcessData[pScaleIndex];
                            }
                            this.PointIndex = pScaleIndex;

                            ///开始采集数据
                            this.ProgramStatus = TestProgramStatus.CollectingData;
                            this.AutoCollectData();

                            // Environment readings are refreshed into the profile after every
                            // point.
                            GlobalDAO.GetEnvironmentRealInfo(profile);
                            ///该方法响应暂停、停止校准操作
                            this.ButtonEvent();
                            if(!this.IsContinueRunning())
                                return;

                            ///工作站基于标准模式的一个检定点过程--结束>

                        }//end while..
                    }//end foreach..
                }//end for..
                // After all cycles, the data is assigned and calculated once, and then the normal
                // stop builds and saves the record.
                this.UUTTestData.AssignmentData();
                this.UUTTestData.Calculate();

                this.StopCalibration(true);

            } catch(MachineException)
            {
                this.StopCalibration(false);
            } catch(Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                this.StopCalibration(false);
            }
        }

        /// <summary>
        /// 校准初始化
        /// </summary>
        public virtual void InitializeCalibration()
        {
            // Resets indices and, through InitDefaultSaveOptions, may discard the previous record
            // before test data is rebuilt for the profile.
            this.CycleIndex = 0;
            this.CurrentSetPoint = null;

            this.InitDefaultSaveOptions();

            CalibrationProfileBase profile = this.UUTInfo.DUTProfile;

            if(profile != null)
            {
                this.InitializeTestData();

                this.UUTTestData.Initialize();

                // A new GUID is assigned only when the test data has no ID yet, so data that
                // already has an ID keeps it.
                if(string.IsNullOrEmpty(this.UUTTestData.ID))
                {
                    this.UUTTestData.ID = Guid.NewGuid().ToString();
                }
                this.InitialGraph();

                // Shows the first point before the loop starts; an empty point list gives null.
                this.CurrentSetPoint = profile.Points.FirstOrDefault();
            }
        }

        /// <summary>
        /// Unless references are globally optional, an empty reference list prompts the user and
        /// opens the selection dialog, and the dialog's result replaces UsingReferences. UUT
        /// validity is checked separately, so both messages can appear in one call. Either failure
        /// returns false.
        /// </summary>
        protected virtual bool ValidUUTAndReference()
        {
            bool valid = true;
            string uiHeader = null;

            if(!GlobalParam.Instance.IsEnableReferenceUnnecessary)
            {
                if(UsingReferences == null || UsingReferences.Count == 0)
                {
                    ACalMessageBox.ShowInfo(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CONFIG_STATION_REFERENCES_BEFORE_STARTCAL"), PanelName));
                    UsingReferences = TesSolutionLabDeviceViewModel.SelectReferences(_uiVisualizer, out uiHeader);
                    if(UsingReferences == null || UsingReferences.Count == 0)
                        valid = false;
                }
            }

            if(!IsUUTInfoValid)
            {
                ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_TESTPROGRAME_CONFIG_REFERENCES_BEFORE_STARTCAL");
                ShowModalInfo(LanguageHelper.Instance.GetString("UUT_MODULE_BASEDATA_PROMPT_NECESSARRYFIELD") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY"), 10);
                valid = false;
            }

            return valid;
        }

        /// <summary>
        /// Opens each real device with up to four attempts and checks that the auto reader answered
        /// both its ping and its status query. All failures are gathered under one heading into a
        /// single message. The source is initialised for the UUT signal only after every device is
        /// reachable.
        /// </summary>
        protected virtual bool ValidTestSolutionDeviceOnlineStatus()
        {
            string errorMsg = "";
            if(MultifunctionSource != null && !MultifunctionSource.CommInstance.IsVirtualed)
            {
                // tryCount increments after each failed Open. After the fourth failure it reaches
                // 4 and the loop ends, so tryCount > 3 means all four attempts failed, while a
                // success breaks with tryCount at most 3.
                int tryCount = 0;
                do
                {
                    if(MultifunctionSource.CommInstance.Open())
                        break;

                } while(++tryCount < 4);

                if(tryCount > 3)
                {
                    // The heading is added only before the first failing device, so a later device
                    // adds just its own name line.
                    if(errorMsg == "")
                        errorMsg += LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_FAILEDTOSTARTDEVICES") + "\r\n";

                    errorMsg += MultifunctionSource.DeviceNameWithSequenceNumber + "\r\n";
                }
            }

            if(MultiplexChannelDevice != null && !MultiplexChannelDevice.CommInstance.IsVirtualed)
            {
                int tryCount = 0;
                do
                {
                    if(MultiplexChannelDevice.CommInstance.Open())
                        break;

                } while(++tryCount < 4);

                if(tryCount > 3)
                {
                    if(errorMsg == "")
                        errorMsg += LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_FAILEDTOSTARTDEVICES") + "\r\n";

                    errorMsg += MultiplexChannelDevice.DeviceNameWithSequenceNumber + "\r\n";
                }
            }

            // A reader with no device object is not checked; a reader that has one must have both
            // answered the ping and returned a status response.
            if(AutoReader != null && AutoReader.Device != null)
            {
                if(!AutoReader.IsSuccessPing || !AutoReader.AIRStatus.HasResponse)
                {
                    if(errorMsg == "")
                        errorMsg += LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_FAILEDTOSTARTDEVICES") + "\r\n";

                    errorMsg += AutoReader.Device.DeviceNameWithSequenceNumber + "\r\n";
                }
            }

            if(errorMsg.Length > 0)
            {
                this.ShowModalError(errorMsg);
                return false;
            } else
            {
                // InitializeWorkingCheckSource shows its own error when it fails, so this path
                // only returns false.
                if(!InitializeWorkingCheckSource())
                    return false;

                return true;
            }
        }


        /// <summary>
        /// [工作站基于标准模式] 停止按钮事件
        /// </summary>
        public virtual void StopStationCalibration()
        {
            // A user stop never saves. It closes any open modal dialog and resets the buttons in
            // finally, so the panel can be started again even if stopping throws.
            try
            {
                this.StopCalibration(false);

                if(this.ModalDialog != null && this.ModalDialog.IsOpen)
                    this.ModalDialog.IsOpen = false;
            } catch(Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            } finally
            {
                IsShowStartCalButton = true;
                IsShowStopCalButton = false;
                IsShowPauseCalButton = false;
                IsShowContinueCalButton = false;
            }
        }

        /// <summary>
        /// [工作站基于标准模式]停止校准
        /// </summary>
        /// <param name="normalFinished"></param>
        public virtual void StopCalibration(bool normalFinished)
        {
            // The inner block releases hardware, threads and the timer, and swallows expected
            // thread-abort, user and device exceptions. The outer finally always clears run state,
            // sets the final status, saves the record on a normal finish, and notifies the test
            // program and the reader.
            try
            {
                try
                {
                    try
                    {
                        // Commands the source to a set point of 0 in degrees Celsius with messages
                        // turned off, so an offline device throws instead of prompting; the empty
                        // catch lets teardown continue.
                        if(MultifunctionSource != null && !MultifunctionSource.CommInstance.IsVirtualed)
                        {
                            this.AutoControlSourceOutput(UUTInfo, new CalibrationPointInfo(0, Selbera.Domain.Thermology.TemperatureUnit.C.Display), false);
                        }
                    } catch { }

                    OnStoppingCalibration();

                    // The live-data reader catches ThreadAbortException and returns from its loop.
                    if(_ReadSourceLiveDataThread != null) { _ReadSourceLiveDataThread.Abort(); }

                    // Unsubscribing and stopping ends the countdown updates; the next
                    // StartStationCalibration creates a new timer.
                    if(this.timerThread != null)
                    {
                        this.timerThread.Elapsed -= new ElapsedEventHandler(this.TimerThread_Elapsed);
                        this.timerThread.Stop();
                    }

                    // On a normal finish a focus request is raised and the thread waits 100 ms
                    // before the finally block builds the record.
                    if(normalFinished)
                    {
                        this.RaiseSetFocusRequest();
                        System.Threading.Thread.Sleep(100);
                    }
                } catch(ThreadAbortException) { }
                catch(UserException) { }
                catch(MachineException) { }
                catch(Exception ex)
                {
                    // Unexpected errors are shown on the UI thread together with their stack
                    // trace, and are logged.
                    this.DispatcherInvoke(new Action(() =>
                    {
                        ACalMessageBox.ShowError(ex.Message + ex.StackTrace);
                    }));
                    Cal2Logger.Instance.Exception(ex);
                }
            } finally
            {
                // Clearing IsCalibrating makes the Calibrate loop and the timer handler stop at
                // their next check.
                this.SelectedSourceProcessData = null;
                this.CurrentSetPoint = null;
                this.IsCalibrating = false;

                // Finished builds and saves the record on the dispatcher and stamps
                // FinishTestDate, which also fills TestElapsedTime. An abnormal stop only sets
                // Stopped.
                if(normalFinished)
                {
                    this.ProgramStatus = TestProgramStatus.Finished;
                    ///输出校准记录
                    this.DispatcherInvoke(new Action(() =>
                    {
                        this.BuildAndSaveCalibrationRecord(false);
                    }));
                    FinishTestDate = DateTime.Now;

                } else
                {
                    this.ProgramStatus = TestProgramStatus.Stopped;
                }

                // The test program's stop callback and the reader's NoTestTask notice run after
                // both kinds of stop.
                if(PROTestProgramViewModel.StopCalibrationAction != null)
                    PROTestProgramViewModel.StopCalibrationAction();

                if(NotifyAIRTestStatusChanged != null)
                {
                    NotifyAIRTestStatusChanged(null, new AIRTaskEventArgs(AIRTestStatus.NoTestTask));
                }
            }
        }

        protected virtual bool IsContinueRunning()
        {
            // Virtual so that derived panels can add stop conditions; the base checks only the run
            // flag.
            return this.IsCalibrating;
        }

        /// <summary>
        /// [工作站基于标准模式] pause
        /// </summary>
        public virtual void PauseStationCalibration()
        {
            // Pausing is turned into Paused by the worker at its next ButtonEvent. The buttons are
            // swapped here because the Pausing status on its own changes none of them.
            this.ProgramStatus = TestProgramStatus.Pausing;

            this.IsShowPauseCalButton = false;
            this.IsShowContinueCalButton = true;
        }

        /// <summary>
        /// [工作站基于标准模式] resume
        /// </summary>
        public virtual void ContinueStationCalibration()
        {
            // Setting Calibrating releases the wait loop in SetPauseStatus, which polls every 300
            // ms, and the status setter shows Pause again.
            this.ProgramStatus = TestProgramStatus.Calibrating;
            this.IsShowPauseCalButton = true;

            this.IsShowContinueCalButton = false;
        }

        /// <summary>
        /// 处置测试过程中的动态对象
        /// </summary>
        public void DisposedConfigurableDevices()
        {
            // Only real, non-virtual connections are closed and disposed; virtual ones are left as
            // they are.
            NotifyAIRTestStatusChanged -= this.TestProgramBaseViewModel_NotifyAIRTestStatusChanged;

            if(MultifunctionSource != null && !MultifunctionSource.CommInstance.IsVirtualed)
            {
                MultifunctionSource.CommInstance.Close();
                MultifunctionSource.CommInstance.Dispose();
            }
            if(MultiplexChannelDevice != null && !MultiplexChannelDevice.CommInstance.IsVirtualed)
            {
                MultiplexChannelDevice.CommInstance.Close();
                MultiplexChannelDevice.CommInstance.Dispose();
            }
        }

        public override void CloseUUTTestPanel()
        {
            // Closing is refused while the Start button is hidden, which is the case from
            // Initializing until the run ends.
            if(!IsShowStartCalButton)
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CALIBRATIONCONNOTEXIT"));
                return;
            }

            base.CloseUUTTestPanel();
            // Devices are released only if the base close actually removed this panel. A
            // station-mode program closes itself once its last panel is gone.
            if(!PROTestProgramViewModel.UUTTestPanels.Contains(this))
            {
                DisposedConfigurableDevices();
            }
            if(PROTestProgramViewModel.UUTTestPanels.Count == 0 && PROTestProgramViewModel.IsSupportStation)
            {
                PROTestProgramViewModel.RaiseCloseRequest(true);
            }
        }

        public override void CloseDevice()
        {
            // Releases the device connections without the running-state check done by
            // CloseUUTTestPanel.
            DisposedConfigurableDevices();
        }


        protected void ButtonEvent()
        {
            // Called by the worker between points; a pending pause blocks in SetPauseStatus, and
            // the countdown start is then reset.
            if(this.ProgramStatus == TestProgramStatus.Pausing)
            {
                this.SetPauseStatus();
                this.StartCountdown = DateTime.Now;
            }

            if(this.ProgramStatus == TestProgramStatus.Stopping)
            {
            }
        }

        /// <summary>
        /// Blocks the calling worker while Paused, polling every 300 ms, until another thread
        /// changes the status; ContinueStationCalibration sets Calibrating and a stop sets Stopped.
        /// The same stop check follows outside the try, so a stop that arrived first skips the
        /// pause in every mode.
        /// </summary>
        protected virtual void SetPauseStatus()
        {
            try
            {
                if(!SystemTestDevice.IsTestMode)
                {
                    if(ProgramStatus == TestProgramStatus.Stopping || ProgramStatus == TestProgramStatus.Stopped)
                    {
                        return;
                    }
                }
            } catch(Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }

            if(ProgramStatus == TestProgramStatus.Stopping || ProgramStatus == TestProgramStatus.Stopped)
            {
            } else
            {
                this.ProgramStatus = TestProgramStatus.Paused;
                while(this.ProgramStatus == TestProgramStatus.Paused)
                {
                    Thread.Sleep(300);
                }
                this.StartCountdown = DateTime.Now;
            }
        }

        private void DisposeAutoReader()
        {
            try
            {
                NotifyAIRTestStatusChanged -= this.TestProgramBaseViewModel_NotifyAIRTestStatusChanged;
            } catch { }
        }

        private void InitDefaultSaveOptions()
        {
            // The previous record is kept for a retest, or when its as-found result is
            // InCalibration; otherwise it is dropped so a new one is built. A null record or null
            // as-found data compares unequal and therefore clears the record.
            if(CalRecord?.AsFoundData?.TestResult == CalibrationRecordTestItemStatus.InCalibration || IsRetest)
            {

            } else
                CalRecord = null;
        }

        private void TimerThread_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Remaining time is maxDelayTimeSpan minus the time since StartCountdown, clamped at
            // zero. For example, a 30 s delay started 12 s ago shows 18 s, and after 31 s it shows
            // 0. It is updated only while waiting for stability or collecting data.
            if(!IsContinueRunning())
                return;

            if(this.ProgramStatus == TestProgramStatus.WaitForStable || this.ProgramStatus == TestProgramStatus.CollectingData)
            {
                TimeSpan tSpan = this.maxDelayTimeSpan - (DateTime.Now - this.StartCountdown);
                if(tSpan >= TimeSpan.Zero)
                    this.CountdownTSpan = tSpan;
                else
                    this.CountdownTSpan = TimeSpan.Zero;
            }
        }

        protected virtual void CalibrationDataLostFocus(object sender)
        {
            // Every commit of an edit rebuilds and saves the whole record, not just the edited
            // value.
            BuildAndSaveCalibrationRecord(false);
        }

        private void CalibrationDataLostKeyBoardFocus(object obj)
        {
            // Restores the read-only look: fully transparent background (alpha 0), centred text,
            // read-only and not focusable.
            if(obj is TextBox)
            {
                var tb = obj as TextBox;
                tb.Background = new SolidColorBrush(Color.FromArgb(0, 255, 255, 255));
                tb.TextAlignment = TextAlignment.Center;
                tb.IsReadOnly = true;
                tb.Focusable = false;
            }
        }

        private void CalibrationDataDoubleClick(object obj)
        {
            // Turns the box into an editor: writable, opaque white background, left-aligned, with
            // all text selected for overwriting.
            if(obj is TextBox)
            {
                var tb = obj as TextBox;
                tb.IsReadOnly = false;
                tb.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                tb.TextAlignment = TextAlignment.Left;
                tb.SelectAll();
            }
        }

        private void CalibrationDataMouseLeave(object obj)
        {
            // Keeps the box focusable only while it is editable, so a read-only box cannot take
            // keyboard focus.
            if(obj is TextBox)
            {
                var tb = obj as TextBox;
                tb.Focusable = tb.IsReadOnly ? false : true;
            }
        }

        /// <summary>
        /// Skipped in test mode and for an absent or virtual source. A missing process profile,
        /// unit or signal type counts as success without initialising anything.
        /// </summary>
        protected virtual bool InitializeWorkingCheckSource()
        {
            if(SystemTestDevice.IsTestMode)
                return true;

            if(MultifunctionSource != null && MultifunctionSource.CommInstance != null && !MultifunctionSource.CommInstance.IsVirtualed)
            {
                DeviceInitializationArgument argment = new DeviceInitializationArgument();
                var profile = UUTInfo.DUTProfile as ProcessCalibrationProfile;
                if(profile == null || (String.IsNullOrEmpty(profile.InputSignalUnit) || profile.InputSignalType == null))
                    return true;

                argment.UUTType = UUTInfo.UUTType;
                argment.InterfaceTypes = new System.Collections.Generic.List<Type> { typeof(ITemperatureMultiSource) };
                argment.Unit = (UUTInfo as Pro_TemperatureGaugeInfoBase).InputSignalUnit;

                argment.SubUUTType = (UUTInfo as Pro_TemperatureGaugeInfoBase).InputSignalType;
                // Thermocouple inputs get the cold-junction mode from the profile, internal for
                // Int_Ref and external otherwise, plus the fixed cold-junction value. RTD inputs
                // need no extra settings. Any other signal type skips initialisation and counts as
                // success.
                if(SubUUTTypeConstant.IsTc(argment.SubUUTType.UUTTypeID))
                {
                    argment.CJCType = profile.CJCModeSelected.CJCModeType == CJCTypeEnum.Int_Ref ? CJCType.InnerCJC : CJCType.OuterCJC;
                    argment.FixedValue = profile.CJCValue;
                } else if(SubUUTTypeConstant.IsRTD(argment.SubUUTType.UUTTypeID))
                {
                } else
                    return true;

                if(!MultifunctionSource.CommInstance.InitializeDevice(argment))
                {
                    // Flattens the exception tree into text, one device name and message per node,
                    // for the error dialog.
                    string results = argment.InitializeException?.AsHierarchical(e => e.Children).ToString(e => MultifunctionSource.DeviceNameWithSequenceNumber + System.Environment.NewLine + e.Message);
                    string errorMsg = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_INITIALIZEDEVICEFAILED") + System.Environment.NewLine + results;
                    this.ShowModalError(errorMsg);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns true in test mode or when there is no real source. Otherwise it sets
        /// SettingSource and picks the output path by UUT type: temperature gauges use the
        /// temperature API when present, else an electrical value converted from the temperature;
        /// the two flowmeter types convert the set point to EMF; plain process gauges output the
        /// set point as it is. Other UUT types send nothing and report success.
        /// </summary>
        public virtual bool AutoControlSourceOutput(UUTBaseInfo uutInfo, CalibrationPointInfo setPoint, bool isShowMsg = true)
        {
            if(SystemTestDevice.IsTestMode)
                return true;

            bool result = true;
            int tryCount = 0;
            if(MultifunctionSource != null && !MultifunctionSource.CommInstance.IsVirtualed)
            {
                var profile = UUTInfo.DUTProfile as ProcessCalibrationProfile;
                // Any cold-junction mode other than internal means fixed compensation at the
                // profile's value. Without a process profile it is internal compensation at 0.
                var cjModeType = profile != null ? (profile.CJCModeSelected.CJCModeType != CJCMode.CJCMode_Inner.CJCModeType ? TemperatureSourceCJCMode.FixCompensation : TemperatureSourceCJCMode.InternalCompensation) : TemperatureSourceCJCMode.InternalCompensation;
                double cjTemperature = profile != null ? profile.CJCValue : 0.0f;

                var temperatureMultiSource = MultifunctionSource.CommInstance as Cal2.Device.Interfaces.Electrics.ITemperatureMultiSource;
                Cal2.Device.Interfaces.Electrics.IMultiSource multiSource = MultifunctionSource.CommInstance as Cal2.Device.Interfaces.Electrics.IMultiSource;
                var newTemperature = new Cal2.MetrologyBase.Temperatures.Temperature(setPoint.SetPoint, Selbera.Domain.Thermology.TemperatureUnit.Parse(setPoint.Unit));
                // The cold-junction temperature is expressed in the set point's unit.
                var cjTtemperature = new Cal2.MetrologyBase.Temperatures.Temperature(cjTemperature, Selbera.Domain.Thermology.TemperatureUnit.Parse(setPoint.Unit));
                this.ProgramStatus = TestProgramStatus.SettingSource;

                // tryCount++ < 3 compares before incrementing, so a persistent failure runs four
                // attempts: after tryCount 0, 1 and 2 the loop continues, and at 3 it ends.
                do
                {
                    if(this.PROTestProgramViewModel.CanAutoOutputSource)
                    {
                        if(uutInfo is Pro_TemperatureGaugeInfoBase)
                        {
                            if(temperatureMultiSource != null)
                            {
                                result = temperatureMultiSource.SetSourceOutput(((Pro_TemperatureGaugeInfoBase)uutInfo).InputSignalType, newTemperature, cjModeType, cjTemperature);
                            } else if(multiSource != null)
                            {
                                PhysicalQuantity pq = PhysicalQuantity.Empty;
                                pq = ((Pro_TemperatureGaugeInfoBase)uutInfo).GetElectricalData(newTemperature, cjTtemperature);
                                result = multiSource.SetSourceValue(pq);
                            }
                        } else if(uutInfo is FLOWDeltaPressureFlowmetersGaugeInfo)
                        {
                            if(multiSource != null)
                            {
                                var pq = new PhysicalQuantity((uutInfo as FLOWDeltaPressureFlowmetersGaugeInfo).PressureToEMF(setPoint.SetPoint), (uutInfo as FLOWDeltaPressureFlowmetersGaugeInfo).OutputUnitStr);
                                result = multiSource.SetSourceValue(pq);
                            }
                        } else if(uutInfo is FLOWTachometersVortexMetersGaugeInfo)
                        {
                            if(multiSource != null)
                            {
                                var pq = new PhysicalQuantity((uutInfo as FLOWTachometersVortexMetersGaugeInfo).PressureToEMF(setPoint.SetPoint), (uutInfo as FLOWTachometersVortexMetersGaugeInfo).OutputUnitStr);
                                result = multiSource.SetSourceValue(pq);
                            }
                        } else if(uutInfo is ProcessGaugeInfo)
                        {
                            if(multiSource != null)
                            {
                                var pq = new PhysicalQuantity(setPoint.SetPoint, setPoint.Unit);
                                result = multiSource.SetSourceValue(pq);
                            }
                        }

                        // A failed output on a device that no longer exists either shows a message
                        // and stops retrying, or, with messages turned off as StopCalibration
                        // uses, throws. A failure on a present device is retried.
                        if(!result)
                        {
                            if(!MultifunctionSource.CommInstance.IsExist())
                            {
                                if(isShowMsg)
                                {
                                    var error = string.Format("{0}: {1}", MultifunctionSource.DeviceNameWithSequenceNumber, LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_COMMUNICATION_ANOMALY"));
                                    this.ShowModalError(error);
                                    break;
                                } else
                                    throw new Exception("Auto Set device Source Error,The device not online!");
                            }
                        }
                    } else
                    {
                        // With automatic output off, the operator is asked to set the source by
                        // hand. With messages turned off nothing is sent, result stays true and
                        // the loop ends.
                        if(isShowMsg)
                        {
                            var message = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_PRONEW_MANUALCONTROLPROCESSOUTPUT2"), setPoint.BindingSetPoint + setPoint.Unit);
                            this.ShowModalInfo(message);
                            break;
                        }
                    }

                } while(tryCount++ < 3 && !result);
            } else
            {
            }
            return result;
        }

        /// <summary>
        /// 读取检测源的输出数据
        /// </summary>
        public virtual void ReadCheckSourceLiveData()
        {
            // Worker loop that reads the source's output into SourceInfo once a second until the
            // run ends, or the source disappears or becomes virtual.
            if(SystemTestDevice.IsTestMode)
                return;

            var profile = UUTInfo.DUTProfile as ProcessCalibrationProfile;
            // Same cold-junction rule as AutoControlSourceOutput.
            var cjModeType = profile != null ? (profile.CJCModeSelected.CJCModeType != CJCMode.CJCMode_Inner.CJCModeType ? TemperatureSourceCJCMode.FixCompensation : TemperatureSourceCJCMode.InternalCompensation) : TemperatureSourceCJCMode.InternalCompensation;
            double cjTemperature = profile != null ? profile.CJCValue : 0.0f;

            // Without a ProcessCalibrationProfile the cold-junction temperature stays empty.
            var cjTtemperature = profile == null ? Cal2.MetrologyBase.Temperatures.Temperature.Empty : new Cal2.MetrologyBase.Temperatures.Temperature(cjTemperature, Selbera.Domain.Thermology.TemperatureUnit.Parse(profile.InputSignalUnit));
            // Status is checked again after the one-second sleep, so a stop that arrives during
            // the sleep is not followed by another device read.
            while(true)
            {
                if(this.ProgramStatus == TestProgramStatus.Finished || this.ProgramStatus == TestProgramStatus.Stopping || this.ProgramStatus == TestProgramStatus.Stopped)
                    return;

                if(MultifunctionSource == null)
                    return;

                if(MultifunctionSource.CommInstance.IsVirtualed)
                    return;

                System.Threading.Thread.Sleep(1000);
                try
                {
                    if(MultifunctionSource.CommInstance is ITemperatureMultiSource && !MultifunctionSource.CommInstance.IsVirtualed)
                    {
                        var multifunctionEmulator = (MultifunctionSource.CommInstance as ITemperatureMultiSource);
                        
                        if(multifunctionEmulator.Online)
                        {
                            if(this.ProgramStatus == TestProgramStatus.Finished || this.ProgramStatus == TestProgramStatus.Stopping || this.ProgramStatus == TestProgramStatus.Stopped)
                                return;

                            var outputInfo = multifunctionEmulator.GetTemperatureSourceOutputInfo();
                            var temperatureUUTInfo = UUTInfo as Pro_TemperatureGaugeInfoBase;
                            // When a temperature source reports nothing, the displayed info is
                            // built from the current set point, with the electrical value taken
                            // from the UUT's conversion. Under internal compensation the
                            // cold-junction value is replaced with the empty temperature's value.
                            if(outputInfo == TemperatureSourceOutputInfo.Empty && temperatureUUTInfo != null)
                            {
                                outputInfo = new TemperatureSourceOutputInfo()
                                {
                                    Electric = temperatureUUTInfo.GetElectricalData(new Cal2.MetrologyBase.Temperatures.Temperature(CurrentSetPoint.SetPoint, Selbera.Domain.Unit.Parse(CurrentSetPoint.Unit)), cjTtemperature),
                                    CJCMode = cjModeType.ToString(),
                                    CJCTemperatureValue = cjTemperature,
                                    Temperature = new Cal2.MetrologyBase.Temperatures.Temperature(CurrentSetPoint.SetPoint, Selbera.Domain.Unit.Parse(CurrentSetPoint.Unit))
                                };
                                if(cjModeType == TemperatureSourceCJCMode.InternalCompensation)
                                    outputInfo.CJCTemperatureValue = Cal2.MetrologyBase.Temperatures.Temperature.Empty.Value;
                            }

                            SourceInfo = outputInfo;
                        } else
                        {
                            SourceInfo = TemperatureSourceOutputInfo.Empty;
                        }
                    } else if(MultifunctionSource.CommInstance is IMultiSource && !MultifunctionSource.CommInstance.IsVirtualed)
                    {
                        Cal2.Device.Interfaces.Electrics.IMultiSource source = MultifunctionSource.CommInstance as Cal2.Device.Interfaces.Electrics.IMultiSource;
                        
                        if(source.Online)
                        {
                            if(this.ProgramStatus == TestProgramStatus.Finished || this.ProgramStatus == TestProgramStatus.Stopping || this.ProgramStatus == TestProgramStatus.Stopped)
                                return;

                            // Generic sources report only an electrical value. The temperature
                            // shown is the current set point, and voltages are converted to mV for
                            // display.
                            SourceInfo = new TemperatureSourceOutputInfo()
                            {
                                Electric = source.GetSourceValue(),
                                CJCMode = cjModeType.ToString(),
                                Temperature = new Cal2.MetrologyBase.Temperatures.Temperature(CurrentSetPoint.SetPoint, Selbera.Domain.Unit.Parse(CurrentSetPoint.Unit))
                            };
                            if(SourceInfo.Electric is Voltage)
                            {
                                SourceInfo.Electric = SourceInfo.Electric.ToOtherUnit(Selbera.Domain.Unit.Parse("mV"));
                            }
                        } else
                        {
                            SourceInfo = TemperatureSourceOutputInfo.Empty;
                        }
                    }
                } catch(ThreadAbortException)
                {
                    return;
                } catch(UserException)
                {
                    return;
                } catch(Exception ex)
                {
                    if(this.ProgramStatus != TestProgramStatus.Finished && this.ProgramStatus != TestProgramStatus.Stopped && this.ProgramStatus != TestProgramStatus.Stopping)
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes UUT info and test data, builds the record for the chosen save option, attaches
        /// the references and optionally a plugin record number, then saves unless isOnlyBuild.
        /// Returns false on a save failure or on any exception, which ExceptionHelper reports.
        /// </summary>
        public virtual bool BuildAndSaveCalibrationRecord(bool isOnlyBuild)
        {
            try
            {
                this.UpdateUUTPanelUUTInfo();

                this.ImportOtherItemTestData();

                if(this.UUTTestData != null)
                {
                    this.UUTTestData.AssignmentData();
                    if(UUTTestData.IsValidData())
                        this.UUTTestData.Calculate();
                }

                var savingOptionsName = "";

                // The batch number is the local time formatted from year down to second with no
                // separators, so two saves within the same second share it.
                var id = DateTime.Now.ToString("yyyyMMddHHmmss");
                // Outside calibration mode the option is AsFound. In calibration mode the two
                // flags select AsFound, AsLeft or both, and with neither flag set it also stays
                // AsFound.
                Cal2.DomainModel.Calibration.TestData.TestDataType saveOptions = Cal2.DomainModel.Calibration.TestData.TestDataType.AsFound;
                if(IsCalibrationMode)
                {
                    if(this.IsAsFoundSaveOption && !this.IsAsLeftSaveOption)
                    {
                        saveOptions = Cal2.DomainModel.Calibration.TestData.TestDataType.AsFound;
                    } else if(!this.IsAsFoundSaveOption && this.IsAsLeftSaveOption)
                    {
                        saveOptions = Cal2.DomainModel.Calibration.TestData.TestDataType.AsLeft;
                    } else if(this.IsAsFoundSaveOption && this.IsAsLeftSaveOption)
                    {
                        saveOptions = Cal2.DomainModel.Calibration.TestData.TestDataType.AsFoundAndAsLeft;
                    }
                }
                // Picks the localized system-log label by option ID; an ID not listed leaves the
                // label empty.
                switch(saveOptions.ID)
                {
                    case 10:
                        savingOptionsName = LanguageHelper.Instance.GetString("MODULE_SYSTEM_SYSTEMLOG_ASFOUNDCALIBRATION");
                        break;
                    case 20:
                        savingOptionsName = LanguageHelper.Instance.GetString("MODULE_SYSTEM_SYSTEMLOG_ASLEFTCALIBRATION");
                        break;
                    case 30:
                        savingOptionsName = LanguageHelper.Instance.GetString("MODULE_SYSTEM_SYSTEMLOG_ASFOUNDASLEFTCALIBRATION");
                        break;
                }

                if(BuildCalibrationRecord(saveOptions))
                {
                    // Audit status is reset, and the batch number and remark are stamped, only
                    // when building the record succeeds.
                    CalRecord.CalibrationInfo.AuditStatus = null;

                    CalRecord.TestBatchNo = id;
                    CalRecord.CalibrationInfo.Remark = CalRemark;

                    if(UUTTestData != null && UUTTestData.IsValidData())
                    {
                        this.UUTTestData.AssignmentData();
                        this.UUTTestData.Calculate();
                    }
                }

                // The device list is rebuilt from the references on every call, skipping
                // references without lab-device info and duplicate entries.
                CalRecord.CalibrationInfo.CalibrationDeviceList.Clear();
                if(UsingReferences != null && UsingReferences.Count > 0)
                {
                    var references = new ObservableCollection<LabDevice>();
                    foreach(var reference in UsingReferences)
                    {
                        if(reference.LabDeviceInfo == null)
                            continue;
                        if(reference.LabDeviceInfo != null && !references.Contains(reference.LabDeviceInfo))
                            references.Add(reference.LabDeviceInfo);
                    }
                    CalRecord.CalibrationInfo.CalibrationDeviceList.AddRange(references);
                }

                ///获取平台证书编号
                ///配置校准记录的编号(通过驱动获取)
                if(UserPluginProfile.EnabledGetRecordNo)
                {
                    // Requests one number and uses the first one only when the record has none
                    // yet, so an existing record number is kept.
                    RecordNoResponseMsg responseMsg = UserPluginHelper.GetRecordNo(TestConfiguration.UUTType, 1);
                    if(responseMsg != null && responseMsg.IsSuccess)
                    {
                        int index = 0;
                        if(String.IsNullOrEmpty(CalRecord.CalibrationInfo.RecordNo))
                        {
                            if(index < responseMsg.RecordNoList.Count) CalRecord.CalibrationInfo.RecordNo = responseMsg.RecordNoList[index++];
                        }
                    }
                }

                var isSuccess = true;
                if(!isOnlyBuild)
                {
                    // A successful save optionally writes a system-log entry and tells the reader
                    // there is no test task.
                    if(CalibrationDataBAO.Save(new ObservableCollection<CalibrationRecord>() { CalRecord }))
                    {
                        if(GlobalParam.Instance.IsRecordSystemLog)
                        {
                            var log = new Cal2.DomainModel.SystemLog();
                            log = Cal2.DomainModel.SystemLog.CreateLog(LanguageHelper.Instance.GetString("Module_Class_TestCenter"),
                                                    UUTTypeHelper.GetUUTType(TestConfiguration.UUTType.UUTTypeID).Name, savingOptionsName, new List<string> { CalRecord.CalibrationInfo.RecordNo }, new List<string>(), null);
                            SystemLogDAO dao = new SystemLogDAO();
                            dao.AddLog(log);
                        }

                        NotifyAIRTestStatusChanged?.Invoke(null, new AIRTaskEventArgs(AIRTestStatus.NoTestTask));
                    } else
                    {
                        isSuccess = false;
                    }
                }
                return isSuccess;
            } catch(Exception ex)
            {
                ExceptionHelper.HandleException(ex);
                return false;
            }
        }

        public virtual void UpdateUUTPanelUUTInfo()
        {
            ///还原计算栏位
            this.ClearDataWhenFieldHidden();

            // Re-parses the station's UUT into this panel's UUTInfo and then refreshes the input
            // format, which depends on the resolution.
            this.UUTInfo.ParseUUT(Station.UUT);

            this.SetUUTDataFormat();

            if(this.AutoReader != null)
            {
                this.AutoReader.UUTPanel = this;
                if(Station.UUT.IsValidUUT() && Station.UUT.IsValialRange_Process())
                {
                    // For a valid UUT with a valid range, a pool task waits up to 10 seconds for
                    // the camera connection to finish and then pushes the meter info to the
                    // reader.
                    Task.Factory.StartNew(() =>
                    {
                        DateTime timeout = DateTime.Now.AddSeconds(10);
                        do
                        {
                            if(AutoReader?.IsConntectingCamera == false)
                            {
                                AutoReader.SetMeterInfo();
                                break;
                            }
                        } while(timeout >= DateTime.Now);
                    });
                }
            }
        }

        /// <summary>
        /// 清空不显示的栏位样式，主要计算结果隐藏时，将此计算结果栏位设置为"-"，避免排异样式问题。
        /// </summary>
        public virtual void ClearDataWhenFieldHidden()
        {
        }

        /// <summary>
        /// Virtual hook; the base does nothing here.
        /// </summary>
        public virtual void BeforeCalibration()
        {
            if(PROTestProgramViewModel.IsHasMultiChannelDevice)
            {
            }
        }

        protected virtual void OnStatusChanged(ProcessTestProgramStationViewModel station, TestProgramStatus status)
        {
            // The callback is optional; with no handler set, status changes are not reported to
            // the station.
            TestProgramStatusChangedAction?.Invoke(station, status);
        }

        public bool IsCalibratingStatus()
        {
            // Every status except Finished, Stopped and NoStartup counts as calibrating, including
            // Initializing and Paused.
            if(_ProgramStatus == TestProgramStatus.Finished ||
                            _ProgramStatus == TestProgramStatus.Stopped ||
                            _ProgramStatus == TestProgramStatus.NoStartup)
            {
                return false;
            }
            return true;
        }

        private AIRTestStatus GetAIRTestStatus()
        {
            // Maps the program status to the reader's task status. Initializing starts a task;
            // active statuses, including pauses and data collection, map to StartTest; Stopping
            // maps to Stopped. Everything else, including WaitForStable and SettingSource, stays
            // NoTestTask.
            AIRTestStatus status = AIRTestStatus.NoTestTask;
            if(_ProgramStatus == TestProgramStatus.Initializing)
            {
                status = AIRTestStatus.StartTask;
            }
            else if(_ProgramStatus == TestProgramStatus.Calibrating ||
                _ProgramStatus == TestProgramStatus.Pausing ||
                _ProgramStatus == TestProgramStatus.Paused ||
                _ProgramStatus == TestProgramStatus.OverPressure ||
                _ProgramStatus == TestProgramStatus.Exercising ||
                _ProgramStatus == TestProgramStatus.ExerciseFinishing ||
                _ProgramStatus == TestProgramStatus.CollectingData)
            {
                status = AIRTestStatus.StartTest;
            }
            else if(_ProgramStatus == TestProgramStatus.Stopping)
            {
                status = AIRTestStatus.Stopped;
            }
            else if(_ProgramStatus == TestProgramStatus.Finished ||
                _ProgramStatus == TestProgramStatus.Stopped ||
                _ProgramStatus == TestProgramStatus.NoStartup)
            {
                status = AIRTestStatus.NoTestTask;
            }
            return status;
        }

        private void TestProgramBaseViewModel_NotifyAIRTestStatusChanged(object sender, AIRTaskEventArgs e)
        {
            // The status is sent to the reader on a pool task, so the status setter does not wait
            // on device I/O. Nothing is sent when there is no reader or the reader lacks the
            // interface.
            Task.Factory.StartNew(() =>
            {
                var reader = AutoReader?.Reader as IIntelligentReader;
                reader?.SetTestStatus(e.TaskStatus);
            });
        }

        protected bool IsAutoReaderOnLine()
        {
            // Without an auto reader the panel reports online. Otherwise it polls once a second
            // while the camera is connecting; wait runs from 0 up to 6, allowing up to six
            // one-second sleeps before giving up with a 15-second info message.
            if(!IsAutoReader)
                return true;

            bool isOnline = false;
            int wait = 0;
            do
            {
                isOnline = !AutoReader.IsConntectingCamera;
                if(!isOnline)
                {
                    Thread.Sleep(1000);
                    wait++;
                }
                //二维码数据采集时等待5秒，等设备初始化完成。
            } while(!isOnline && wait <= 5);

            if(!isOnline)
            {
                ShowModalInfo(LanguageHelper.Instance.GetString("LANG_AUTOMATICCOLLECTION_ONEOFFLINEMESSAGE"), 15);
            }
            return isOnline;
        }

        public void WaitForCalibrateToComplete()
        {
            // Blocks until the main calibration thread ends, pumping dispatcher events every 100
            // ms so a caller on the UI thread keeps the UI responsive. It returns at once when no
            // run was started.
            while(true)
            {
                if(_CalibrationMainThread == null || !_CalibrationMainThread.IsAlive)
                    break;

                Thread.Sleep(100);
                DispatcherHelper.DoEvents();
            }

        }

        public override UUTBaseInfo UUTInfo
        {
            get { return base.UUTInfo; }
            set
            {
                // Clearing the UUT resets the electric-signal flag and the unit text.
                base.UUTInfo = value;
                if(value == null)
                {
                    IsElectricSignalData = true;
                    UUTUnitString = "";
                }
            }
        }

        protected MetrologyBase.DataCollector dataCollector = null;
        private TemperatureSourceOutputInfo _SourceInfo;
        private string _SourceInfoElectricBinding;
        private System.Windows.Threading.DispatcherOperation taskReceivedOperation = null;
        /// <summary>
        /// Starts empty, never null, so the MultifunctionSource setter can add to it straight away.
        /// </summary>
        private ObservableCollection<ConfigurableDevice> _UsingReferences = new ObservableCollection<ConfigurableDevice>();
        private string _UsingReferenceDeviceID;
        private ConfigurableDevice _MultifunctionSource;
        private bool _IsMultifunctionSourceValid;
        private AutoReaderViewModel _AutoReader;
        private ConfigurableDevice _MultiplexChannelDevice;

        /// <summary>
        /// 开始校准按钮是否可操作
        /// </summary>
        private bool _EnableStartCal = true;

        /// <summary>
        /// 是否显示开始校准按钮
        /// </summary>
        private bool _IsShowStartCalButton = true;

        /// <summary>
        /// 是否显示停止校准按钮
        /// </summary>
        private bool _IsShowStopCalButton = false;

        /// <summary>
        /// 是否显示暂停校准按钮
        /// </summary>
        private bool _IsShowPauseCalButton = false;

        /// <summary>
        /// 是否显示继续校准按钮
        /// </summary>
        private bool _IsShowContinueCalButton = false;

        /// <summary>
        /// 是否是重测
        /// </summary>
        private bool _IsRetest = false;

        /// <summary>
        /// 校准循环数(通道数外循环 < 校准循环数外循环 < 量程数外循环 < 检定点数循环 < 重复数循环 < 检定回差 < 正反行程 < 校准循环数内循环 < 量程数内循环 < 检定点数循环 < 重复数循环 ...)
        /// </summary>
        private int _CycleCount;

        /// <summary>
        /// 通道的序号
        /// </summary>
        private int _ChannelIndex = -1;

        /// <summary>
        /// 通道的数目
        /// </summary>
        private int _ChannelCount = -1;

        /// <summary>
        /// 自动校准
        /// </summary>
        private bool _IsAutoReader = false;

        /// <summary>
        /// 开始校准的时间
        /// </summary>
        private DateTime? _StartTestDate;

        /// <summary>
        /// 完成校准的时间
        /// </summary>
        private DateTime? _FinishTestDate;

        /// <summary>
        /// 一共测试的时间
        /// </summary>
        private string _TestElapsedTime;

        /// <summary>
        /// 倒计时
        /// </summary>
        private TimeSpan _CountdownTSpan;

        /// <summary>
        /// 倒计时开始时间
        /// </summary>
        private DateTime _StartCountdown;

        /// <summary>
        /// 是否显示倒计时
        /// </summary>
        private bool _IsShowCountdownTSpan;

        /// <summary>
        /// 是否显示通道的配置
        /// </summary>
        private bool _IsShowChannelConfig;

        /// <summary>
        /// 是否显示切换设备的配置
        /// </summary>
        private bool _IsShowSwitchConfig;

        /// <summary>
        /// Starts at NoStartup, which GetAIRTestStatus and IsCalibratingStatus both treat as idle.
        /// </summary>
        private TestProgramStatus _ProgramStatus = TestProgramStatus.NoStartup;

        /// <summary>
        /// 当前校准点
        /// </summary>
        private CalibrationPointInfo _CurrentSetPoint;

        /// <summary>
        /// Worker for AutoCalibration, started by StartAutoCalibration and separate from
        /// _CalibrationMainThread.
        /// </summary>
        protected Thread autoCalibrationThread;

        protected System.Timers.Timer timerThread;

        /// <summary>
        /// Main calibration worker; WaitForCalibrateToComplete waits on it.
        /// </summary>
        protected Thread _CalibrationMainThread;
        protected Thread _ReadSourceLiveDataThread;

        protected System.Timers.Timer updateUUTLiveDataValidityTimerThread;

        protected DateTime liveDataLimitTime;
        /// <summary>
        /// Full countdown length used by TimerThread_Elapsed. This class never assigns it, so it
        /// stays zero, and the countdown shows zero, unless a derived panel sets it.
        /// </summary>
        protected TimeSpan maxDelayTimeSpan;

        /// <summary>
        /// 是否可以开始自动校准
        /// </summary>
        private bool _CanStartAutoCalibration = false;

        public ProcessUUTTestPanelViewModelBase(UUTBaseInfo uutInfo, TestProgramConfiguration testConfig, ProcessTestProgramBaseViewModel ptpViewModel)
            : base(uutInfo, testConfig, ptpViewModel)
        {
            // Auto-calibration commands are created before InitStationTestPanel; SetUUTDataFormat
            // and SetUUTInputElectricUnit then derive display formats and units from the UUT.
            ManualCollectDataCommand = new DelegateCommand(ManualCollectData);
            StartAutoCalibrationCommand = new DelegateCommand(StartAutoCalibration);
            NextCalPointCommand = new DelegateCommand(NextCalPoint);
            PreviousCalPointCommand = new DelegateCommand(PreviousCalPoint);
            CollectUUTValueCommand = new DelegateCommand(CollectUUTValue);

            InitStationTestPanel();
            SetUUTDataFormat();
            SetUUTInputElectricUnit(uutInfo);
        }

        /// <summary>
        /// Gets the command for manual collect data.
        /// </summary>
        public IDelegateCommand ManualCollectDataCommand { get; private set; }

        /// <summary>
        /// Gets the command for auto calibration.
        /// </summary>
        public IDelegateCommand StartAutoCalibrationCommand { get; private set; }

        /// <summary>
        /// The command for next calibration point.
        /// </summary>
        public IDelegateCommand NextCalPointCommand { get; private set; }

        /// <summary>
        /// Gets the command for previous calibration point.
        /// </summary>
        public IDelegateCommand PreviousCalPointCommand { get; private set; }

        /// <summary>
        /// Gets the command for collecting UUT value.
        /// </summary>
        public IDelegateCommand CollectUUTValueCommand { get; private set; }
        /// <summary>
        /// Flag a derived panel can bind to in order to enable its auto-calibration button.
        /// </summary>
        public bool CanStartAutoCalibration
        {
            get { return this._CanStartAutoCalibration; }
            set { this.SetPropertyValue(ref this._CanStartAutoCalibration, value, "CanStartAutoCalibration"); }
        }

        private string _OutputUnitString;
        private string _UUTInputElectricUnit = "";
        /// <summary>
        /// Unit of the UUT's electrical input, set by SetUUTInputElectricUnit.
        /// </summary>
        public string UUTInputElectricUnit
        {
            get { return this._UUTInputElectricUnit; }
            set { this.SetPropertyValue(ref this._UUTInputElectricUnit, value, "UUTInputElectricUnit"); }
        }

        /// <summary>
        /// -1 before any run; Calibrate sets values starting at 1.
        /// </summary>
        private int _CycleIndex = -1;
        public int CycleIndex
        {
            get { return this._CycleIndex; }
            set
            {
                if(this.SetPropertyValue(ref this._CycleIndex, value, "CycleIndex"))
                {
                    this.RaisePropertyChanged("BindingCycleInfo");
                }
            }
        }

        /// <summary>
        /// Position of the current point in the profile; during a descending stroke it counts down.
        /// </summary>
        private int _PointIndex = -1;
        public int PointIndex
        {
            get { return this._PointIndex; }
            set
            {
                this.SetPropertyValue(ref this._PointIndex, value, "PointIndex");
            }
        }

        private TestStroke _CurrentTestStroke = TestStroke.Asc;
        public TestStroke CurrentTestStroke
        {
            get { return this._CurrentTestStroke; }
            set
            {
                // The localized stroke label is rewritten on every set, even when the stroke did
                // not change.
                this.SetPropertyValue(ref this._CurrentTestStroke, value, "CurrentTestStroke");
                if(value == TestStroke.Asc)
                    this.CurrentTestStrokeStr = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_ASC");
                else
                    this.CurrentTestStrokeStr = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_DESC");
            }
        }

        public bool IsAsc
        {
            // Computed from CurrentTestStroke on each read.
            get { return CurrentTestStroke == TestStroke.Asc; }
        }

        private string _CurrentTestStrokeStr = "";
        public string CurrentTestStrokeStr
        {
            get { return this._CurrentTestStrokeStr; }
            set { this.SetPropertyValue(ref this._CurrentTestStrokeStr, value, "CurrentTestStrokeStr"); }
        }

        public string OutputUnitString
        {
            get { return this._OutputUnitString; }
            set { this.SetPropertyValue(ref this._OutputUnitString, value, "OutputUnitString"); }
        }

        private bool _IsCalibrationFinished;
        public bool IsCalibrationFinished
        {
            get { return this._IsCalibrationFinished; }
            set { this.SetPropertyValue(ref this._IsCalibrationFinished, value, "IsCalibrationFinished"); }
        }

        private bool _IsCalibrating = false;
        public bool IsCalibrating
        {
            get { return this._IsCalibrating; }
            set { this.SetPropertyValue(ref this._IsCalibrating, value, "IsCalibrating"); }
        }

        private bool _IsShowDisplayValueCollentionPanel = false;
        public bool IsShowDisplayValueCollentionPanel
        {
            get { return this._IsShowDisplayValueCollentionPanel; }
            set { this.SetPropertyValue(ref this._IsShowDisplayValueCollentionPanel, value, "IsShowDisplayValueCollentionPanel"); }
        }

        private bool _IsCollecting = false;
        public bool IsCollecting
        {
            get { return this._IsCollecting; }
            set { this.SetPropertyValue(ref this._IsCollecting, value, "IsCollecting"); }
        }

        private bool _IsOnceCollectionFinished = false;
        public bool IsOnceCollectionFinished
        {
            get { return this._IsOnceCollectionFinished; }
            set { this.SetPropertyValue(ref this._IsOnceCollectionFinished, value, "IsOnceCollectionFinished"); }
        }

        private bool _IsClickSaveValueCommand = false;
        public bool IsClickSaveValueCommand
        {
            get { return this._IsClickSaveValueCommand; }
            set { this.SetPropertyValue(ref this._IsClickSaveValueCommand, value, "IsClickSaveValueCommand"); }
        }

        private bool _IsElectricSignalData;
        public bool IsElectricSignalData
        {
            get { return this._IsElectricSignalData; }
            set { this.SetPropertyValue(ref this._IsElectricSignalData, value, "IsElectricSignalData"); }
        }

        /// <summary>
        /// Per-point source data row chosen by Calibrate and cleared by StopCalibration.
        /// </summary>
        private SetPointDataBase _SelectedSourceProcessData;
        public SetPointDataBase SelectedSourceProcessData
        {
            get { return this._SelectedSourceProcessData; }
            set { this.SetPropertyValue(ref this._SelectedSourceProcessData, value, "SelectedSourceProcessData"); }
        }

        private double _UUTDisplayValue;
        public double UUTDisplayValue
        {
            get { return _UUTDisplayValue; }
            set { SetPropertyValue(ref _UUTDisplayValue, value, () => UUTDisplayValue); }
        }

        private string _UUTDisplayUnit;
        public string UUTDisplayUnit
        {
            get { return _UUTDisplayUnit; }
            set { SetPropertyValue(ref _UUTDisplayUnit, value, () => UUTDisplayUnit); }
        }

        private double _RecordValue;
        public double RecordValue
        {
            get { return _RecordValue; }
            set { SetPropertyValue(ref _RecordValue, value, () => RecordValue); }
        }

        private bool _IsCalRecordData = false;
        public bool IsCalRecordData
        {
            get { return _IsCalRecordData; }
            set { SetPropertyValue(ref _IsCalRecordData, value, () => IsCalRecordData); }
        }

        private string _UUTDisplayStr;
        public string UUTDisplayStr
        {
            get { return _UUTDisplayStr; }
            set { SetPropertyValue(ref _UUTDisplayStr, value, () => UUTDisplayStr); }
        }

        public virtual void NextCalPoint()
        {

            // Sets the flag that WaitForManualDataCollection polls, releasing its wait;
            // CollectUUTValue does the same.
            this.IsClickSaveValueCommand = true;
        }

        public virtual void PreviousCalPoint()
        {
        }

        public virtual void CollectUUTValue()
        {
            this.IsClickSaveValueCommand = true;
        }

        public virtual void ManualCollectData()
        {
        }

        /// <summary>
        /// Recalculates the data and saves it through the test program. If the save succeeds and
        /// the user chooses to close, the panel is removed, and the program is reset after its last
        /// panel goes. IsSavingCalNotFinished stays true on that path and is cleared otherwise.
        /// </summary>
        public override void SaveUUTPanelTestData()
        {
            if(this.UUTTestData == null)
                return;

            this.IsSavingCalNotFinished = true;

            if(this.PROTestProgramViewModel != null)
            {
                this.UUTTestData.AssignmentData();
                this.UUTTestData.Calculate();
                if(this.PROTestProgramViewModel.BuildAndSaveCalibrationRecord(new ObservableCollection<UUTTestPanelViewModelBase>() { this }, false)
                    && ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"), LanguageHelper.Instance.GetString("LANG_MESSAGE_SAVERECORDSUCCESSFULLY_ISCLOSETHISWINDOW")) == MessageBoxResult.Yes)
                {
                    this.PROTestProgramViewModel.UUTTestPanels.Remove(this);
                    if(this.PROTestProgramViewModel.UUTTestPanels.Count == 0)
                    {
                        this.PROTestProgramViewModel.InitializeNewCalibrationStatus();
                    }
                } else
                {
                    this.IsSavingCalNotFinished = false;
                }
            }
        }

        public override void ImportOtherItemTestData()
        {
            // Merges the other-item data only when both sets exist.
            if(this.OtherItemTestData != null && this.UUTTestData != null)
            {
                this.UUTTestData.ImportOtherItemTestData(this.OtherItemTestData);
            }
        }

        public virtual void StartAutoCalibration()
        {
            // After a finished run, answers No, Cancel or None abort; otherwise data is rebuilt
            // and a new worker starts. When the program is paused, a live run resumes through the
            // status and a dead one gets a new worker. Otherwise a worker starts only if none is
            // alive, so repeated clicks do not start a second thread.
            if(this.IsCalibrationFinished)
            {
                var r = this.PROTestProgramViewModel.ShowModalQuestion("是否重新检校？");
                if(r == MessageBoxResult.No || r == MessageBoxResult.Cancel || r == MessageBoxResult.None)
                {
                    return;
                }
                this.InitializeTestData();
                this.InitializeOtherItemTestData();
                this.OpenAutoCalibrationThread();
            } else if(this.PROTestProgramViewModel.ProgramStatus == TestProgramStatus.Paused)
            {
                if(this.IsCalibrating)
                    this.PROTestProgramViewModel.ProgramStatus = TestProgramStatus.Calibrating;
                else
                    this.OpenAutoCalibrationThread();
            } else
            {
                if(this.autoCalibrationThread == null || !this.autoCalibrationThread.IsAlive)
                    this.OpenAutoCalibrationThread();
            }
        }

        protected virtual void OpenAutoCalibrationThread()
        {
            // Background thread with the UI culture, like the station calibration threads.
            this.autoCalibrationThread = new Thread(new ThreadStart(this.AutoCalibration));
            this.autoCalibrationThread.IsBackground = true;
            this.autoCalibrationThread.Name = "CalibrationProcedureThread";
            LanguageHelper.Instance.SetNonUIThreadCulture(this.autoCalibrationThread);
            this.autoCalibrationThread.Start();
        }

        /// <summary>
        /// Empty hook that derived panels override with their calibration procedure.
        /// </summary>
        public virtual void AutoCalibration()
        {

        }

        /// <summary>
        /// Empty hook called for every point by Calibrate.
        /// </summary>
        public virtual void AutoCollectData()
        {
        }

        /// <summary>
        /// Opens the input panel and polls every 100 ms, pumping UI events and honouring pauses
        /// through the program's ButtonEvent. It ends when the user saves a value, when a stop is
        /// seen, or, when IsTDAPDevice is set, once the program's collect delay has passed. The
        /// save flag is reset on exit.
        /// </summary>
        public virtual void WaitForManualDataCollection()
        {
            this.PROTestProgramViewModel.SetIsOpenDataInputPanel();

            DateTime dt = DateTime.Now;
            do
            {
                this.PROTestProgramViewModel.ButtonEvent();
                if(IsTDAPDevice)
                {
                    if(DateTime.Now - dt >= TimeSpan.FromSeconds(PROTestProgramViewModel.DelayBeforeCollect))
                    {
                        break;
                    }
                }
                Thread.Sleep(100);
                DispatcherHelper.DoEvents();

                if(this.ProgramStatus == TestProgramStatus.Stopping || this.ProgramStatus == TestProgramStatus.Stopped)
                {
                    break;
                }
            } while(!IsClickSaveValueCommand);

            IsClickSaveValueCommand = false;
        }

        public override void SetUUTDataFormat()
        {
            ///根据分辨力确定UUT仪表数据采集框的:数据格式和数据间距
            double res = 0;
            // Any other UUT type keeps a resolution of 0 and goes through the same formatting.
            if(UUTInfo is ProcessGaugeInfo)
            {
                res = (UUTInfo as ProcessGaugeInfo).Resolution;
            } else if(UUTInfo is Pro_GaugeInfoBase)
            {
                res = (UUTInfo as Pro_GaugeInfoBase).Resolution;
            }
            // digits indexes the format table, so it must lie in 0..7. The rounded resolution
            // becomes the input interval with "0." replaced by ".", so "0.05" becomes ".05".
            double resValue = Math.Round(res, 7);
            int digits = Cal2.Util.DecimalDigitsRound.GetDataDigits(resValue);
            string[] dataFormat = new string[] { "0", "0.0", "0.00", "0.000", "0.0000", "0.00000", "0.000000", "0.0000000" };
            this.UUTDataInputInterval = Cal2.Util.DecimalDigitsRound.Round(resValue, digits).Replace("0.", ".");
            this.UUTDataInputFormat = dataFormat[digits];
        }

        public void SetUUTInputElectricUnit(UUTBaseInfo uutInfo)
        {
            var ptgUUTInfo = uutInfo as Cal2.DomainModel.Calibration.UUTInfo.Process.Pro_TemperatureGaugeInfoBase;
            // RTD inputs are resistances shown in Ω, and every other signal type is shown in mV. A
            // UUT without a signal type leaves the unit unchanged.
            if(ptgUUTInfo != null && ptgUUTInfo.InputSignalType != null)
            {
                if(SubUUTTypeConstant.IsRTD(ptgUUTInfo.InputSignalType.UUTTypeID))
                    this.UUTInputElectricUnit = "Ω";
                else
                    this.UUTInputElectricUnit = "mV";
            }
        }

        protected void UpdateUUTLiveDataValidityTimerThread_Elapsed(object sender, ElapsedEventArgs e)
        {
            //update the validity of live data
            if(IsTDAPDevice)
            {
                // Live data counts as valid only when its timestamp is later than
                // liveDataLimitTime; when IsTDAPDevice is false the flag is left untouched.
                this.IsLiveDataValid = this.LiveDataTime > this.liveDataLimitTime;
            }
        }
    }
}
