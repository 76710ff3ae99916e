/*
 * Runs one pressure-scanner test station: it keeps the channel count, channel groups, calibration
 * profile and data-grid columns in step, guides the operator through switching the gas path before
 * and after calibration, prepares adjustment points, and stores communication settings. Commands
 * created in Init are the entry points from the view, and channel and range edits end in
 * UpdateUUTPanel, which regenerates the columns. SetPushValveBeforeStartCal and
 * ResetPushValveAfterCal block their caller and poll CurrentCalDeviceStatus. DriveProcessNextStep
 * advances the manual steps, and the status setter marks the list built by GetCurrentSubStep.
 * Settings are written to the station's ini file.
 */
using Cal2.Core;
using Cal2.Core.Extensions;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.ViewModels;
using Cal2.Device.Base;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Pressure;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.MeasureValue;
using Cal2.Util;
using Cal2.Windows;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.PressureScannerTestProgram.Domain;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.Entities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SqlTypes;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Binding = System.Windows.Data.Binding;
using System.Windows.Media;
using Cal2.Wpf.Modules.Calibrator.ViewModels.DPC2TaskImportAssistant;

namespace Cal2.Wpf.Modules.PressureScannerTestProgram.ViewModels
{
    public class PressureScannerStationViewModel:PressureTestProgramStationViewModel
    {
        public PressureScannerStationViewModel(PressureTestProgramBaseViewModel pressureTestProgram) : this(pressureTestProgram, null)
        {
            Init();
        }

        /// <summary>
        /// Init runs after the base constructor. Setting SelectedPushValveWay inside Init already
        /// calls GetCurrentSubStep, which reads TestProgramViewModel and UUTPanel through
        /// AllowedAutoPushValve and AllowedSetValve.
        /// </summary>
        public PressureScannerStationViewModel(PressureTestProgramBaseViewModel pressureTestProgram, AutoReaderViewModel autoReader) : base(pressureTestProgram, autoReader)
        {
            Init();
        }

        private void Init()
        {
            // Accuracy choices come from the global pressure-scanner parameters. The resolution
            // list runs from 1 down to 0.00001, one decade per entry. Its first entry is the value
            // InitializeUUTDefaultValue uses when a UUT has no resolution.
            AccuracyGradeCN = GlobalParam.Instance.PressureScanner.Accuracy.AccuracyList;
            ResolutionList = new List<double> { 1, 0.1, 0.01, 0.001, 0.0001, 0.00001 };
            // Every command is rebuilt here. DeleteGroupCommand can run only while a channel group
            // is selected, and ChannelManagementCommand only while the UUT has a channel count
            // above zero. The typed commands receive a double, the grid's cell-edit-ending
            // arguments or a channel group as their parameter.
            DUTModelChangedCommand =new DelegateCommand(DUTModelChanged);
            ChannelCountChangedCommand = new DelegateCommand(ChannelCountChanged);
            CommunicationParamSettingCommand = new DelegateCommand(CommunicationParamSetting);
            ConnectDeviceCommand = new DelegateCommand(ConnectDevice);
            CalValveSettingCommand = new DelegateCommand(CalValveSetting);
            DUTReconnectCommand = new DelegateCommand(DUTReconnect);
            DriveProcessNextStepCommand = new DelegateCommand(DriveProcessNextStep);
            PushValvePressureChangedCommand = new DelegateCommand<double>(PushValvePressureChanged);
            CalDataEdittingCommand = new DelegateCommand<DataGridCellEditEndingEventArgs>(CalDataEditting);
            OnCalibrationTypeCheckedCommand = new DelegateCommand(OnCalibrationTypeChecked);
            AdapterSettingsCommand = new DelegateCommand(AdapterSettings);
            AdjustmentDataWriteCommand = new DelegateCommand(AdjustmentDataWrite);
            NewGroupCommand = new DelegateCommand(NewGroup);
            DeleteGroupCommand = new DelegateCommand(DeleteGroup, () => CanEditGroup);
            ChannelManagementCommand = new DelegateCommand(ChannelManagement, () => CanManageChannel);
            ChannelRangeChangedCommand = new DelegateCommand<PressureScannerChannelGroup>(OnChannelRangeChanged);
            EditIsShowFinalResultDataViewStateCommand = new DelegateCommand(EditIsShowFinalResultDataViewState);
            IsMultiGroupChangedCommand = new DelegateCommand(OnIsMultiGroupChanged);
        
            // The push-valve mode is loaded through the property setter, not the field, so it also
            // sets that mode's first sub-step and rebuilds the step list, including the 200 ms
            // pause in GetCurrentSubStep. IsGuidePushValve decides later whether the guided
            // switching runs at all.
            SelectedPushValveWay = PressureScannerStationSetting.Instance.SelectedPushValveWay;
            IsGuidePushValve = PressureScannerStationSetting.Instance.IsGuidePushValve;
        }

        public string StationConfigFilePath
        {
            get
            {
                // The path is concatenated again on every read, so a change to the user
                // calibration center directory is picked up on the next access.
                // PushValvePressureChanged builds the same path on its own instead of reading this
                // property.
                return Cal2FileSystem.Instance.UserCalCenterStationConfigPath + "PressureScannerStationConfig.ini";
                
            }
        }

        private List<double> _ResolutionList;
        public List<double> ResolutionList
        {
            get { return _ResolutionList; }
            set { SetPropertyValue(ref _ResolutionList, value, "ResolutionList"); }
        }

        /// <summary>
        /// Holds one column collection per data grid. There is a single entry for a scanner without
        /// groups, or one entry per channel group in multi-group mode, in the order of
        /// ChannelGroups. GenerateDynamicColumns replaces the whole outer collection each time.
        /// </summary>
        private ObservableCollection<ObservableCollection<DataGridColumn>> _DataGridDynamicColumns = new ObservableCollection<ObservableCollection<DataGridColumn>>();
        /// <summary>
        /// 动态生成DataGrid的列
        /// </summary>
        public ObservableCollection<ObservableCollection<DataGridColumn>> DataGridDynamicColumns
        {
            get { return _DataGridDynamicColumns; }
            set
            {
                SetPropertyValue(ref _DataGridDynamicColumns, value,
                    () => DataGridDynamicColumns);
            }
        }

        /// <summary>
        /// The group shown and edited in the channel-group panel. In multi-group mode it is also
        /// the group GetStationAdjustmentFeatureInfo uses for adjustment. NewGroup selects a new
        /// group only when none is selected, and DeleteGroup moves the selection to a neighbouring
        /// group.
        /// </summary>
        private PressureScannerChannelGroup _SelectedChannelGroup;
        /// <summary>
        /// UUT 扫描通道
        /// </summary>
        public PressureScannerChannelGroup SelectedChannelGroup
        {
            get { return _SelectedChannelGroup; }
            set
            {
                SetPropertyValue(ref _SelectedChannelGroup, value,
                    () => SelectedChannelGroup);
            }
        }

        /// <summary>
        /// Guard for DeleteGroupCommand. CanManageChannel guards ChannelManagementCommand and is
        /// false while ChannelCount is null or zero.
        /// </summary>
        public bool CanEditGroup => SelectedChannelGroup != null;

        public bool CanManageChannel => UUT != null && UUT.ChannelCount > 0;

        /// <summary>
        /// Reset to 0 by NewRecord, and by UpdateUUTPanel when the test data has more than one
        /// group, so a new record or rebuilt panel opens on the first group's table.
        /// </summary>
        private int _SelectedGroupDataViewIndex = 0;
        /// <summary>
        /// 扫描组数据视图的选中索引
        /// </summary>
        public int SelectedGroupDataViewIndex
        {
            get { return _SelectedGroupDataViewIndex; }
            set
            {
                SetPropertyValue(ref _SelectedGroupDataViewIndex, value,
                    () => SelectedGroupDataViewIndex);
            }
        }

        /// <summary>
        /// Flipped by EditIsShowFinalResultDataViewState and reset to false whenever a new record
        /// starts or a multi-group panel is rebuilt.
        /// </summary>
        private bool _IsShowFinalResultDataView = false;
        /// <summary>
        /// 是否显示通道总数据表格
        /// </summary>
        public bool IsShowFinalResultDataView
        {
            get { return _IsShowFinalResultDataView; }
            set
            {
                SetPropertyValue(ref _IsShowFinalResultDataView, value,
                    () => IsShowFinalResultDataView);
            }
        }

        #region 压力切换相关
        /// <summary>
        /// When false, both SetPushValveBeforeStartCal and ResetPushValveAfterCal return true
        /// without touching the valve or the controller. Loaded from the station settings in Init
        /// and again after the valve dialog closes with OK.
        /// </summary>
        private bool _IsGuidePushValve;
        /// <summary>
        /// 是否需要引导操作压力阀
        /// </summary>
        public bool IsGuidePushValve
        {
            get { return _IsGuidePushValve; }
            set
            {
                SetPropertyValue(ref _IsGuidePushValve, value, () => IsGuidePushValve);
            }
        }

        private PushValveWay _SelectedPushValveWay;

        public PushValveWay SelectedPushValveWay
        {
            get => _SelectedPushValveWay;
            set
            {
                SetPropertyValue(ref _SelectedPushValveWay, value, () => SelectedPushValveWay);
                // Choosing a mode sets that mode's first sub-step, then rebuilds the sub-step list
                // for main step One with every entry UnExecuted. A value outside the three known
                // modes leaves CurrentCalDeviceStatus unchanged, and GetCurrentSubStep then builds
                // an empty list.
                if (value == PushValveWay.CalibrationDevice)
                    CurrentCalDeviceStatus = PushValveSubStep.CalDevive_TurnDrive;
                else if (value == PushValveWay.TwoGasSources)
                    CurrentCalDeviceStatus = PushValveSubStep.TwoGasSource_Initial;
                else if (value == PushValveWay.SingleGasSource)
                    CurrentCalDeviceStatus = PushValveSubStep.SingleGasSource_Initial;
                InitializePushValveStep();
            }
        }

        /// <summary>
        /// Filled by GetCurrentPushValvePressure from the live reference reading, converted into
        /// the push-valve pressure unit and rounded to the reference's decimal digits.
        /// </summary>
        private double _CurrentPushValvePressure;
        /// <summary>
        /// 切换期间的参考值
        /// </summary>
        public double CurrentPushValvePressure
        {
            get { return _CurrentPushValvePressure; }
            set
            {
                SetPropertyValue(ref _CurrentPushValvePressure, value, () => CurrentPushValvePressure);
            }
        }

        /// <summary>
        /// Text form of CurrentPushValvePressure. It is set to an empty string when the converted
        /// value is NaN.
        /// </summary>
        private string _CurrentPushValvePressureBinding;
        /// <summary>
        /// 单位转换后的参考值
        /// </summary>
        public string CurrentPushValvePressureBinding
        {
            get { return _CurrentPushValvePressureBinding; }
            set
            {
                SetPropertyValue(ref _CurrentPushValvePressureBinding, value, () => CurrentPushValvePressureBinding);
            }
        }

        /// <summary>
        /// Set only by the CurrentCalDeviceStatus setter. It is true during the automatic driving,
        /// valve setting and turn-close steps, and then only when AllowedAutoPushValve holds.
        /// </summary>
        private bool _IsShowCurrentPushValvePressureConfig = false;
        /// <summary>
        /// 是否显示压力设置界面
        /// </summary>
        public bool IsShowCurrentPushValvePressureConfig
        {
            get { return _IsShowCurrentPushValvePressureConfig; }
            set
            {
                SetPropertyValue(ref _IsShowCurrentPushValvePressureConfig, value, () => IsShowCurrentPushValvePressureConfig);
            }
        }

        /// <summary>
        /// Which stage of the guided sequence is showing. The calibration-device mode uses stages
        /// One to Four and the gas-source modes use One to Three. The reset methods compare against
        /// the last stage so that a second reset call does nothing.
        /// </summary>
        private MainStepType _CurrentPushValveMainStep = MainStepType.One;
        /// <summary>
        /// 当前阀引导操作主节点
        /// </summary>
        public MainStepType CurrentPushValveMainStep
        {
            get => _CurrentPushValveMainStep;
            set => SetPropertyValue(ref _CurrentPushValveMainStep, value, () => CurrentPushValveMainStep);
        }

        /// <summary>
        /// GetCurrentSubStep replaces this with a new collection whenever the stage changes, so the
        /// view gets one change notification per stage. UpdateSubStepState then changes the State
        /// of the existing items in place.
        /// </summary>
        private ObservableCollection<PushValveSubStepStateInfo> _CurrentPushValveSubStep;
        /// <summary>
        /// 当前阀引导操作的子节点集合
        /// </summary>
        public ObservableCollection<PushValveSubStepStateInfo> CurrentPushValveSubStep
        {
            get => _CurrentPushValveSubStep;
            set => SetPropertyValue(ref _CurrentPushValveSubStep, value, () => CurrentPushValveSubStep);
        }

        /// <summary>
        /// True while the current sub-step's ExecuteType is Manual, so the next-step button is
        /// offered only for steps the operator must confirm. Automatic steps are advanced by the
        /// push-valve methods themselves.
        /// </summary>
        private bool _IsShowNextStep = false;
        public bool IsShowNextStep
        {
            get => _IsShowNextStep;
            set => SetPropertyValue(ref _IsShowNextStep, value, () => IsShowNextStep);
        }

        /// <summary>
        /// The state shared between the view and the blocking push-valve methods. The operator
        /// moves it with DriveProcessNextStep, the methods move it for automatic steps through
        /// DispatcherInvoke, and the same methods poll it to know when to continue.
        /// </summary>
        private PushValveSubStep _CurrentCalDeviceStatus = PushValveSubStep.CalDevive_TurnDrive;
        /// <summary>
        /// 当前所处的自动标定装置操作步骤
        /// </summary>
        public PushValveSubStep CurrentCalDeviceStatus
        {
            get => _CurrentCalDeviceStatus;
            set
            {
                SetPropertyValue(ref _CurrentCalDeviceStatus, value, () => CurrentCalDeviceStatus);
                // After the value is stored, the pressure settings panel is hidden. It is shown
                // again only for AutoDriving, ValveSetting or TurnClose, and only when
                // AllowedAutoPushValve holds. UpdateSubStepState then marks the sub-step list to
                // match the new step.
                if (value != null)
                {
                    IsShowCurrentPushValvePressureConfig = false;
                    if (value == PushValveSubStep.CalDevive_AutoDriving || value == PushValveSubStep.CalDevive_ValveSetting || value == PushValveSubStep.CalDevive_TurnClose)
                    {
                        IsShowCurrentPushValvePressureConfig = AllowedAutoPushValve;
                    }
                }
                UpdateSubStepState(value);
            }
        }

        /// <summary>
        /// True only when the test program has a working pressure controller whose communication
        /// instance exists and is not virtual. This chooses the automatic driving and venting steps
        /// over the manual ones.
        /// </summary>
        public bool AllowedAutoPushValve => TestProgramViewModel.WorkingPressureController != null && TestProgramViewModel.WorkingPressureController.CommInstance != null && !TestProgramViewModel.WorkingPressureController.CommInstance.IsVirtualed;
        /// <summary>
        /// True only when the UUT panel can talk to the scanner automatically and the scanner's
        /// communication instance is an IPressureScanner reporting a solenoid valve. It decides
        /// whether the valve-setting and valve-reset steps are added and carried out.
        /// </summary>
        public bool AllowedSetValve => UUTPanel != null && (UUTPanel as PressureScannerTestPanelViewModel).CanAutoCommunication && ((UUTPanel as PressureScannerTestPanelViewModel).WorkingPressureScanner.CommInstance as IPressureScanner)?.HasSolenoidValve == true;

        /// <summary>
        /// Called before a calibration starts. With guidance off it returns true at once; otherwise
        /// it runs the guide for the selected mode and returns its result. That result is false
        /// when the program is stopping, the operator declines a prompt or retry, or a controller
        /// command fails. An unknown mode returns false.
        /// </summary>
        public bool SetPushValveBeforeStartCal()
        {
            if (!IsGuidePushValve)
                return true;
            else if (SelectedPushValveWay == PushValveWay.CalibrationDevice)
                return PushValveByCalibrationDevice();
            else if (SelectedPushValveWay == PushValveWay.TwoGasSources)
                return PushValveByTwoGasSource();
            else if (SelectedPushValveWay == PushValveWay.SingleGasSource)
                return PushValveBySingleGasSource();
            else return false;
        }

        /// <summary>
        /// Counterpart run after a calibration. With guidance off it returns true; otherwise it
        /// runs the reset for the selected mode. Each reset returns true whatever the valve command
        /// reports, and only an unknown mode gives false.
        /// </summary>
        public bool ResetPushValveAfterCal()
        {
            if (!IsGuidePushValve)
                return true;
            else if (SelectedPushValveWay == PushValveWay.CalibrationDevice)
                return ResetPushValveByCalibrationDevice();
            else if (SelectedPushValveWay == PushValveWay.TwoGasSources)
                return ResetPushValveByTwoGasSource();
            else if (SelectedPushValveWay == PushValveWay.SingleGasSource)
                return ResetPushValveBySingleGasSource();
            else return false;
        }

        /// <summary>
        /// 设置标定装置气路状态
        /// </summary>
        private bool SetCalDeviceValveState(PressureScannerCalibrationValveState state)
        {
            // Sends the requested valve state to the scanner. When the panel cannot communicate
            // automatically, or the instance is not an IPressureScanner, nothing is sent and the
            // call counts as success. Only the device's own false result or an exception yields
            // false, which the callers turn into a retry prompt.
            try
            {
                if ((UUTPanel as PressureScannerTestPanelViewModel).CanAutoCommunication)
                {
                    var instance = (UUTPanel as PressureScannerTestPanelViewModel).WorkingPressureScanner.CommInstance as IPressureScanner;
                    if (instance != null)
                    {
                        return instance.SetCalibrationValveState(state);
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        #region 压力阀引导
        /// <summary>
        /// 初始化标定压力阀引导状态
        /// </summary>
        public void InitializePushValveStep()
        {
            // Returns the guide to stage One of the current mode. GetCurrentSubStep runs on the
            // calling thread, while hiding the next-step button goes through DispatcherInvoke.
            GetCurrentSubStep(MainStepType.One);
            DispatcherInvoke(() =>
            {
                IsShowNextStep = false;
            });
        }

        /// <summary>
        /// 根据主节点获取执行的子节点集合
        /// </summary>
        /// <param name="mainStep"></param>
        public void GetCurrentSubStep(MainStepType mainStep)
        {
            //先等待界面加载
            Thread.Sleep(200);
            // Builds the sub-step list for one stage after a 200 ms pause on the calling thread.
            // For example, calibration-device stage One with a real controller and a solenoid
            // valve gives TurnDrive, AutoDriving, ValveSetting; without either it gives TurnDrive,
            // ManualDriving. Stage Four, and stage Three of the gas-source modes, start with a
            // valve reset only when AllowedSetValve holds. A stage the mode does not define yields
            // an empty list.
            CurrentPushValveMainStep = mainStep;
            ObservableCollection<PushValveSubStepStateInfo> list = new ObservableCollection<PushValveSubStepStateInfo>();
            List<PushValveSubStep> subSteps = new List<PushValveSubStep>();
            if (SelectedPushValveWay == PushValveWay.CalibrationDevice)
            {
                if (mainStep == MainStepType.One)
                {
                    subSteps.Add(PushValveSubStep.CalDevive_TurnDrive);
                    subSteps.Add(AllowedAutoPushValve ? PushValveSubStep.CalDevive_AutoDriving : PushValveSubStep.CalDevive_ManualDriving);
                    if (AllowedSetValve)
                    {
                        subSteps.Add(PushValveSubStep.CalDevive_ValveSetting);
                    }
                }
                else if (mainStep == MainStepType.Two)
                {
                    subSteps.Add(PushValveSubStep.CalDevive_TurnClose);
                    subSteps.Add(AllowedAutoPushValve ? PushValveSubStep.CalDevive_AutoVentPushValvePressure : PushValveSubStep.CalDevive_ManualVentPushValvePressure);
                }
                else if (mainStep == MainStepType.Three)
                {
                    subSteps = new List<PushValveSubStep>() { PushValveSubStep.CalDevive_TurnTest, PushValveSubStep.CalDevive_OnTest };
                }
                else if (mainStep == MainStepType.Four)
                {
                    if (AllowedSetValve)
                    {
                        subSteps.Add(PushValveSubStep.CalDevive_ValveReset);
                    }
                    subSteps.Add(PushValveSubStep.CalDevive_TestEnd);
                }
            }
            else if (SelectedPushValveWay == PushValveWay.TwoGasSources)
            {
                if(mainStep == MainStepType.One)
                {
                    subSteps= new List<PushValveSubStep>() { PushValveSubStep.TwoGasSource_Initial, PushValveSubStep.TwoGasSource_ManualDriving };
                    if (AllowedSetValve) subSteps.Add(PushValveSubStep.TwoGasSource_ValveSetting);
                }
                else if(mainStep == MainStepType.Two)
                {
                    subSteps = new List<PushValveSubStep>() { PushValveSubStep.TwoGasSource_OnTest };
                }
                else if(mainStep == MainStepType.Three)
                {
                    if (AllowedSetValve)subSteps.Add(PushValveSubStep.TwoGasSource_ValveReset);
                    subSteps.Add(PushValveSubStep.TwoGasSource_TestEnd);
                }
            }
            else if (SelectedPushValveWay == PushValveWay.SingleGasSource)
            {
                if (mainStep == MainStepType.One)
                {
                    subSteps = new List<PushValveSubStep>() { PushValveSubStep.SingleGasSource_Initial, PushValveSubStep.SingleGasSource_ManualDriving };
                    if (AllowedSetValve) subSteps.Add(PushValveSubStep.SingleGasSource_ValveSetting);
                    subSteps.Add(PushValveSubStep.SingleGasSource_SwitchGasPath);
                }
                else if (mainStep == MainStepType.Two)
                {
                    subSteps = new List<PushValveSubStep>() { PushValveSubStep.SingleGasSource_OnTest };
                }
                else if (mainStep == MainStepType.Three)
                {
                    if (AllowedSetValve) subSteps.Add(PushValveSubStep.SingleGasSource_ValveReset);
                    subSteps.Add(PushValveSubStep.SingleGasSource_TestEnd);
                }
            }
            // The list is filled locally and assigned once at the end, so bindings never see a
            // partly built stage, and every entry starts UnExecuted.
            foreach (var step in subSteps)
            {
                list.Add(new PushValveSubStepStateInfo
                {
                    Step = step,
                    State = PushValveStepState.UnExecuted
                });
            }
            CurrentPushValveSubStep = list;
        }
        /// <summary>
        /// 标定装置，手动模式/自动模式的下一步跳转
        /// </summary>
        private void DriveProcessNextStep()
        {
            // Handles the operator's next-step click, and only manual steps move here. TurnDrive
            // goes to automatic or manual driving. ManualDriving goes to ValveSetting when a valve
            // exists, or else straight to stage Two. TurnClose goes to automatic or manual
            // venting, ManualVent to stage Three, and TurnTest to OnTest. Automatic steps and
            // ValveSetting are advanced by PushValveByCalibrationDevice, and any other current
            // step is ignored.
            if (SelectedPushValveWay == PushValveWay.CalibrationDevice)
            {
                if (CurrentCalDeviceStatus == PushValveSubStep.CalDevive_TurnDrive)
                {

                    if (AllowedAutoPushValve)
                    {
                        CurrentCalDeviceStatus = PushValveSubStep.CalDevive_AutoDriving;
                    }
                    else
                    {
                        CurrentCalDeviceStatus = PushValveSubStep.CalDevive_ManualDriving;
                    }
                }
                else if (CurrentCalDeviceStatus == PushValveSubStep.CalDevive_ManualDriving)
                {
                    if (AllowedSetValve)
                    {
                        CurrentCalDeviceStatus = PushValveSubStep.CalDevive_ValveSetting;
                    }
                    else
                    {
                        // Stage Two's list is built before its first step is set, so
                        // UpdateSubStepState finds TurnClose in the new list and marks it
                        // InProgress.
                        GetCurrentSubStep(MainStepType.Two);
                        DispatcherInvoke(() =>
                        {
                            CurrentCalDeviceStatus = PushValveSubStep.CalDevive_TurnClose;
                        });
                    }
                }
                else if (CurrentCalDeviceStatus == PushValveSubStep.CalDevive_TurnClose)
                {
                    if (AllowedAutoPushValve)
                    {
                        CurrentCalDeviceStatus = PushValveSubStep.CalDevive_AutoVentPushValvePressure;
                    }
                    else
                    {
                        CurrentCalDeviceStatus = PushValveSubStep.CalDevive_ManualVentPushValvePressure;
                    }
                }
                else if (CurrentCalDeviceStatus == PushValveSubStep.CalDevive_ManualVentPushValvePressure)
                {
                    GetCurrentSubStep(MainStepType.Three);
                    CurrentCalDeviceStatus = PushValveSubStep.CalDevive_TurnTest;
                }
                else if (CurrentCalDeviceStatus == PushValveSubStep.CalDevive_TurnTest)
                {
                    CurrentCalDeviceStatus = PushValveSubStep.CalDevive_OnTest;
                }
            }
            else if (SelectedPushValveWay == PushValveWay.TwoGasSources)
            {
                // In the two gas-source mode only the manual driving step moves from here. It goes
                // to ValveSetting when a valve exists, and PushValveByTwoGasSource then sets the
                // valve. Otherwise it goes directly to stage Two's OnTest, which that method is
                // waiting for.
                if (CurrentCalDeviceStatus == PushValveSubStep.TwoGasSource_ManualDriving)
                {
                    if (AllowedSetValve)
                    {
                        CurrentCalDeviceStatus = PushValveSubStep.TwoGasSource_ValveSetting;
                    }
                    else
                    {
                        GetCurrentSubStep(MainStepType.Two);
                        DispatcherInvoke(() =>
                        {
                            CurrentCalDeviceStatus = PushValveSubStep.TwoGasSource_OnTest;
                        });
                    }
                }
            }
            else if (SelectedPushValveWay == PushValveWay.SingleGasSource)
            {
                // In single gas-source mode, ManualDriving goes to ValveSetting or, without a
                // valve, to SwitchGasPath. A click on SwitchGasPath opens stage Two at OnTest, the
                // state PushValveBySingleGasSource waits for before it returns.
                if (CurrentCalDeviceStatus == PushValveSubStep.SingleGasSource_ManualDriving)
                {
                    if (AllowedSetValve)
                    {
                        CurrentCalDeviceStatus = PushValveSubStep.SingleGasSource_ValveSetting;
                    }
                    else
                    {
                        CurrentCalDeviceStatus = PushValveSubStep.SingleGasSource_SwitchGasPath;
                    }
                }
                else if (CurrentCalDeviceStatus == PushValveSubStep.SingleGasSource_SwitchGasPath)
                {
                    GetCurrentSubStep(MainStepType.Two);
                    DispatcherInvoke(() =>
                    {
                        CurrentCalDeviceStatus = PushValveSubStep.SingleGasSource_OnTest;
                    });
                }
            }

        }

        /// <summary>
        /// Marks the list relative to the given step: earlier items Completed, the step itself
        /// InProgress, later items UnExecuted. For example, [TurnDrive, AutoDriving, ValveSetting]
        /// with AutoDriving is index 1, giving Completed, InProgress, UnExecuted. A step not in the
        /// list gives index -1, so nothing is InProgress and every item is set to UnExecuted. A
        /// null step or an empty or missing list does nothing.
        /// </summary>
        public void UpdateSubStepState(PushValveSubStep currentStep)
        {
            if (currentStep != null && CurrentPushValveSubStep != null && CurrentPushValveSubStep.Count > 0)
            {
                DispatcherInvoke(() =>
                {
                    IsShowNextStep = currentStep.ExecuteType == SubStepExecuteType.Manual;
                });
                var currentSubStep = CurrentPushValveSubStep.FirstOrDefault(step => step.Step == currentStep);
                if (currentSubStep != null)
                {
                    currentSubStep.State = PushValveStepState.InProgress;
                }
                var index = CurrentPushValveSubStep.IndexOf(currentSubStep);
                if (index > 0)
                {
                    for (int i = 0; i < index; i++)
                    {
                        var subStep = CurrentPushValveSubStep[i];
                        if (subStep != null)
                        {
                            subStep.State = PushValveStepState.Completed;
                        }
                    }
                }
                if (index < CurrentPushValveSubStep.Count - 1)
                {
                    for (int i = index + 1; i < CurrentPushValveSubStep.Count; i++)
                    {
                        var subStep = CurrentPushValveSubStep[i];
                        if (subStep != null)
                        {
                            subStep.State = PushValveStepState.UnExecuted;
                        }
                    }
                }
            }
        }
        #endregion

        #region 压力阀动作
        /// <summary>
        /// 标定装置阀门设置
        /// </summary>
        /// <returns></returns>
        private bool PushValveByCalibrationDevice()
        {
            //首先做参考值压力范围的检查
            if ((UUTPanel as PressureScannerTestPanelViewModel) is PressureScannerTestPanelViewModel panel)
            {
                // Before anything moves, the configured push-valve pressure is checked against the
                // panel's push-valve range. An empty range skips the check. A pressure outside the
                // range asks the operator, and any answer other than Yes ends the guide with
                // false.
                if (!panel.PushValvePressureRange.IsEmpty())
                {
                    Pressure pressure = new Pressure(PressureScannerStationSetting.Instance.PushValvePressure, PressureScannerStationSetting.Instance.PushValvePressureUnit.Name);
                    if (!panel.PushValvePressureRange.Contains(pressure))
                    {
                        var result = MessageBoxResult.None;
                        DispatcherInvoke(() =>
                        {
                            var msg = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_PUSHVALVEPRESSUREOVERRANGE");
                            result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), msg);
                        });
                        if (result != MessageBoxResult.Yes) return false;
                    }
                }
            }
            // The rest is a chain of waits on CurrentCalDeviceStatus: driving, venting, switching
            // to the test side and finally OnTest. Each wait spins on the calling thread until
            // this method or the operator, through DriveProcessNextStep, sets the expected step.
            // Every wait returns false as soon as the program status becomes Stopping.
            GetCurrentSubStep(MainStepType.One);
            DispatcherInvoke(() =>
            {
                CurrentCalDeviceStatus = PushValveSubStep.CalDevive_TurnDrive;
            });
            // Waits for the operator to leave TurnDrive, which DriveProcessNextStep turns into
            // AutoDriving or ManualDriving depending on AllowedAutoPushValve.
            while (true)
            {
                if (TestProgramViewModel.ProgramStatus == TestProgramStatus.Stopping)
                {
                    return false;
                }
                else if (CurrentCalDeviceStatus == PushValveSubStep.CalDevive_AutoDriving || CurrentCalDeviceStatus == PushValveSubStep.CalDevive_ManualDriving)
                {
                    break;
                } 
            }
            while (true)
            {
                if (TestProgramViewModel.ProgramStatus == TestProgramStatus.Stopping)
                {
                    return false;
                }
                if (AllowedAutoPushValve)
                {
                    //测量站存在控制器
                    IPressureController controller = TestProgramViewModel.WorkingPressureController.CommInstance as IPressureController;
                    // Automatic driving switches the controller to gauge pressure and the
                    // push-valve unit, then sends the push-valve pressure as target. A failed type
                    // or unit change aborts with an error. A failed target prompts the operator:
                    // No aborts, and any other answer restarts this loop from the type setting.
                    if (!controller.SetPressureType(PressureSensorType.G))
                    {
                        ACalMessageBox.ShowResxError(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CONTROLORPRESSURETYPESETERROR"));
                        return false;
                    }
                    if (!controller.SetPressureControllerUnit(PressureScannerStationSetting.Instance.PushValvePressureUnit.Name))
                    {
                        ACalMessageBox.ShowResxError(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CONTROLORUNITSETERROR"));
                        return false;
                    }
                    // Half-second pauses separate the unit change from the target command, and the
                    // target command from the first stability check.
                    Thread.Sleep(500);
                    var pressure = new Pressure(PressureScannerStationSetting.Instance.PushValvePressure, PressureScannerStationSetting.Instance.PushValvePressureUnit.Name);
                    try
                    {
                        controller.SetTargetPressure(pressure);
                    }
                    catch
                    {
                        var result = MessageBoxResult.None;
                        DispatcherInvoke(() =>
                        {
                            var msg = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CONTROLERRORRETRY");
                            result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), msg);
                        });
                        if (result == MessageBoxResult.No) return false;
                        continue;
                    }
                    //等待标准器稳定
                    Thread.Sleep(500);
                    // Stability needs at least three stable readings in a row, each taken after a
                    // short DispatcherSleeper pause. An unstable reading resets the count to zero;
                    // a missing or faulted reading leaves it unchanged and the loop goes on. For
                    // example, stable, stable, unstable, stable, stable, stable ends on the sixth
                    // reading. The controller's stable and control states are copied to the test
                    // program on each pass.
                    var stablePointsCount = 0;
                    do
                    {
                        if (TestProgramViewModel.ProgramStatus == TestProgramStatus.Stopping)
                        {
                            return false;
                        }
                        DispatcherSleeper.Sleep(0.1);
                        if (TestProgramViewModel.RealControllerValue == null)
                            continue;
                        if (TestProgramViewModel.RealControllerValue.IsFault)  //如果有故障，将停止稳定判断
                        {
                            continue;
                        }
                        if (TestProgramViewModel.RealControllerValue.ControlMode == PressureControlMode.Control 
                            || TestProgramViewModel.RealControllerValue.ControlMode == PressureControlMode.Control)
                        {
                            TestProgramViewModel.PressureControllerControlState = true;
                        }
                        if (TestProgramViewModel.RealControllerValue.StableState == false)
                            stablePointsCount = 0;
                        else
                            stablePointsCount++;
                        TestProgramViewModel.PressureControllerStableState = TestProgramViewModel.RealControllerValue.StableState;
                    }
                    while (TestProgramViewModel.RealControllerValue == null || !TestProgramViewModel.RealControllerValue.StableState || stablePointsCount < 3);
                    // With a solenoid valve, the step is shown as ValveSetting and the scanner is
                    // switched to its calibration state. If that fails, No aborts, and any other
                    // answer makes continue repeat the whole automatic drive, target pressure
                    // included. Success, or having no valve, opens stage Two at TurnClose.
                    if (AllowedSetValve)
                    {
                        DispatcherInvoke(() =>
                        {
                            CurrentCalDeviceStatus = PushValveSubStep.CalDevive_ValveSetting;
                        });
                        if(!SetCalDeviceValveState(PressureScannerCalibrationValveState.Cal))
                        {
                            var result = MessageBoxResult.None;
                            DispatcherInvoke(() =>
                            {
                                var msg = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_VALVESETTINGERRORRETRY");
                                result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), msg);
                            });
                            if (result == MessageBoxResult.No) return false;
                            continue;
                        }
                    }
                    GetCurrentSubStep(MainStepType.Two);
                    DispatcherInvoke(() =>
                    {
                        CurrentCalDeviceStatus = PushValveSubStep.CalDevive_TurnClose;
                    });

                    break;
                }
                else
                {
                    // Manual driving waits for the operator's click. The wait ends at ValveSetting
                    // when a valve exists, or otherwise at TurnClose, which DriveProcessNextStep
                    // sets directly in that case.
                    while (true)
                    {
                        if (TestProgramViewModel.ProgramStatus == TestProgramStatus.Stopping)
                        {
                            return false;
                        }
                        if (AllowedSetValve)
                        {
                            if (CurrentCalDeviceStatus == PushValveSubStep.CalDevive_ValveSetting)
                            {
                                break;
                            }
                        }
                        else
                        {
                            if (CurrentCalDeviceStatus == PushValveSubStep.CalDevive_TurnClose)
                            {
                                break;
                            }
                        }
                    }
                    // On the manual path the valve is set here. After a failed set and a retry,
                    // continue leads back into the wait above. That wait passes at once because
                    // the status is still ValveSetting, so only the valve command is repeated.
                    if (AllowedSetValve)
                    {
                        if (!SetCalDeviceValveState(PressureScannerCalibrationValveState.Cal))
                        {
                            var result = MessageBoxResult.None;
                            DispatcherInvoke(() =>
                            {
                                var msg = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_VALVESETTINGERRORRETRY");
                                result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), msg);
                            });
                            if (result == MessageBoxResult.No) return false;
                            continue;
                        }
                        GetCurrentSubStep(MainStepType.Two);
                        DispatcherInvoke(() =>
                        {
                            CurrentCalDeviceStatus = PushValveSubStep.CalDevive_TurnClose;
                        });

                    }
                    break;
                }
            }
            //重置为排空
            while (true)
            {
                if (TestProgramViewModel.ProgramStatus == TestProgramStatus.Stopping)
                {
                    return false;
                }
                // Stage Two waits until the operator moves past TurnClose into automatic or manual
                // venting.
                if (CurrentCalDeviceStatus == PushValveSubStep.CalDevive_AutoVentPushValvePressure || CurrentCalDeviceStatus == PushValveSubStep.CalDevive_ManualVentPushValvePressure)
                {
                    break;
                }
            }
            //自动时，排空压力并切换至测试端为参考值
            if (AllowedAutoPushValve)
            {
                // Automatic venting is tried a second time if the first attempt reports failure.
                // Two failures end the guide with an error message.
                bool vent = TestProgramViewModel.Vent();
                //有无可能已经点了一次排空却未成功
                if (!vent)
                {
                    vent = TestProgramViewModel.Vent();
                }
                if (!vent)
                {
                    ACalMessageBox.ShowResxError(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_VENTEERROR"));
                    return false;
                }
                Thread.Sleep(500);
                //通道控制
                IPressureController controller = TestProgramViewModel.WorkingPressureController.CommInstance as IPressureController;
                // After venting, the controller is set to the DUT's pressure type and to the unit
                // of the lower bound of the profile range union. Either failure aborts with an
                // error; otherwise stage Three starts at TurnTest.
                if (!controller.SetPressureType(TestProgramViewModel.GetDUTPressureType()))
                {
                    ACalMessageBox.ShowResxError(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CONTROLORPRESSURETYPESETERROR"));
                    return false;
                }
                if (!controller.SetPressureControllerUnit(TestProgramViewModel.GetProfileRangeUnionOnSolutionInit().Down.SUnit))
                {
                    ACalMessageBox.ShowResxError(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CONTROLORUNITSETERROR"));
                    return false;
                }
                GetCurrentSubStep(MainStepType.Three);
                DispatcherInvoke(() =>
                {
                    CurrentCalDeviceStatus = PushValveSubStep.CalDevive_TurnTest;
                });
            }
            else
            {
                // Manual venting relies on DriveProcessNextStep: once the operator confirms, stage
                // Three opens at TurnTest and this wait ends.
                while (true)
                {
                    if (TestProgramViewModel.ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return false;
                    }
                    if (CurrentCalDeviceStatus == PushValveSubStep.CalDevive_TurnTest)
                    {
                        break;
                    }
                }
            }

            // Last wait: the operator confirms the switch to the test side, moving TurnTest to
            // OnTest, and only then does the guide report success.
            while (true)
            {
                if (TestProgramViewModel.ProgramStatus == TestProgramStatus.Stopping)
                {
                    return false;
                }
                if (CurrentCalDeviceStatus == PushValveSubStep.CalDevive_OnTest)
                {
                    break;
                }
            }
            return true;
        }

        private bool ResetPushValveByCalibrationDevice()
        {
            // Returns at once when stage Four is already showing, so a second call does nothing.
            // Otherwise stage Four is built, the valve is returned to its run state when one
            // exists, and TestEnd is shown. The outcome of the valve command does not change the
            // return value.
            if (CurrentPushValveMainStep == MainStepType.Four)
                return true;
            GetCurrentSubStep(MainStepType.Four);
            if (AllowedSetValve)
            {
                DispatcherInvoke(() =>
                {
                    CurrentCalDeviceStatus = PushValveSubStep.CalDevive_ValveReset;
                });
                SetCalDeviceValveState(PressureScannerCalibrationValveState.Run);
            }
            DispatcherInvoke(() =>
            {
                CurrentCalDeviceStatus = PushValveSubStep.CalDevive_TestEnd;
            });
            return true;
        }

        /// <summary>
        /// Updates the shown reference pressure only when a real controller is present and the test
        /// program has a non-empty reference reading; otherwise both properties keep their last
        /// values. The reading is converted from its own unit into the push-valve unit, then
        /// rounded to the reference decimal digits. Any exception is logged and swallowed.
        /// </summary>
        public void GetCurrentPushValvePressure()
        {
            try
            {
                if (AllowedAutoPushValve && TestProgramViewModel.RealReferencePressure != null && !TestProgramViewModel.RealReferencePressure.IsEmpty())
                {
                    var value = UnitConverter.TransferUnit(TestProgramViewModel.RealReferencePressure.P, TestProgramViewModel.RealReferencePressure.Unit, PressureScannerStationSetting.Instance.PushValvePressureUnit);
                    CurrentPushValvePressure = DecimalDigitsRound.RoundDouble(value, TestProgramViewModel.PressureReferenceDigitDecimals);

                    if (double.IsNaN(CurrentPushValvePressure))
                    {
                        CurrentPushValvePressureBinding = string.Empty;
                    }
                    else
                    {
                        CurrentPushValvePressureBinding = DecimalDigitsRound.Round(CurrentPushValvePressure, TestProgramViewModel.PressureReferenceDigitDecimals);
                    }
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// 双气源模式阀门设置
        /// </summary>
        /// <returns></returns>
        private bool PushValveByTwoGasSource()
        {
            // Two gas-source guide. After stage One is built, Initial is shown and replaced by
            // ManualDriving after 200 ms. The method then waits for the operator's click, which
            // leads to ValveSetting when a valve exists, or otherwise to stage Two's OnTest. A
            // stop request, checked before and during the wait, returns false.
            GetCurrentSubStep(MainStepType.One);
            if (TestProgramViewModel.ProgramStatus == TestProgramStatus.Stopping)
            {
                return false;
            }
            DispatcherInvoke(() =>
            {
                CurrentCalDeviceStatus = PushValveSubStep.TwoGasSource_Initial;
            });
            Thread.Sleep(200);
            DispatcherInvoke(() =>
            {
                CurrentCalDeviceStatus = PushValveSubStep.TwoGasSource_ManualDriving;
            });
            while (true)
            {
                if (TestProgramViewModel.ProgramStatus == TestProgramStatus.Stopping)
                {
                    return false;
                }
                if (AllowedSetValve)
                {
                    if (CurrentCalDeviceStatus == PushValveSubStep.TwoGasSource_ValveSetting)
                    {
                        break;
                    }
                }
                else
                {
                    if (CurrentCalDeviceStatus == PushValveSubStep.TwoGasSource_OnTest)
                    {
                        break;
                    }
                }
            }
            // With a valve, the scanner is switched to its calibration state, repeated while the
            // operator asks to retry; then stage Two is built and OnTest is shown. Without a
            // valve, DriveProcessNextStep has already set OnTest, so the method returns true
            // directly.
            if (AllowedSetValve)
            {
                while (true)
                {
                    if (TestProgramViewModel.ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return false;
                    }
                    if (!SetCalDeviceValveState(PressureScannerCalibrationValveState.Cal))
                    {
                        var result = MessageBoxResult.None;
                        DispatcherInvoke(() =>
                        {
                            var msg = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_VALVESETTINGERRORRETRY");
                            result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), msg);
                        });
                        if (result == MessageBoxResult.No) return false;
                        continue;
                    }
                    break;
                }
                GetCurrentSubStep(MainStepType.Two);
                DispatcherInvoke(() =>
                {
                    CurrentCalDeviceStatus = PushValveSubStep.TwoGasSource_OnTest;
                });
            }
            return true;
        }

        private bool ResetPushValveByTwoGasSource()
        {
            // Stage Three being shown means the reset already ran. Otherwise stage Three is built,
            // the valve is returned to its run state when present, and TestEnd is shown, always
            // returning true.
            if (CurrentPushValveMainStep == MainStepType.Three)
                return true;
            GetCurrentSubStep(MainStepType.Three);
            if (AllowedSetValve)
            {
                DispatcherInvoke(() =>
                {
                    CurrentCalDeviceStatus = PushValveSubStep.TwoGasSource_ValveReset;
                });
                SetCalDeviceValveState(PressureScannerCalibrationValveState.Run);
            }
            DispatcherInvoke(() =>
            {
                CurrentCalDeviceStatus = PushValveSubStep.TwoGasSource_TestEnd;
            });
            return true;
        }

        /// <summary>
        /// 单气源模式阀门设置
        /// </summary>
        /// <returns></returns>
        private bool PushValveBySingleGasSource()
        {
            // Single gas-source guide, built like the two-source version except that stage One
            // ends with SwitchGasPath. The first wait ends at ValveSetting when a valve exists, or
            // at SwitchGasPath otherwise.
            GetCurrentSubStep(MainStepType.One);
            if (TestProgramViewModel.ProgramStatus == TestProgramStatus.Stopping)
            {
                return false;
            }
            DispatcherInvoke(() =>
            {
                CurrentCalDeviceStatus = PushValveSubStep.SingleGasSource_Initial;
            });
            Thread.Sleep(200);
            DispatcherInvoke(() =>
            {
                CurrentCalDeviceStatus = PushValveSubStep.SingleGasSource_ManualDriving;
            });
            while (true)
            {
                if (TestProgramViewModel.ProgramStatus == TestProgramStatus.Stopping)
                {
                    return false;
                }
                if (AllowedSetValve)
                {
                    if (CurrentCalDeviceStatus == PushValveSubStep.SingleGasSource_ValveSetting)
                    {
                        break;
                    }
                }
                else
                {
                    if (CurrentCalDeviceStatus == PushValveSubStep.SingleGasSource_SwitchGasPath)
                    {
                        break;
                    }
                }
            }
            // After the valve is set, with retry on failure, the guide shows SwitchGasPath itself.
            // The method then waits until the operator's next click there opens stage Two at
            // OnTest.
            if (AllowedSetValve)
            {
                while (true)
                {
                    if (TestProgramViewModel.ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return false;
                    }
                    if (!SetCalDeviceValveState(PressureScannerCalibrationValveState.Cal))
                    {
                        var result = MessageBoxResult.None;
                        DispatcherInvoke(() =>
                        {
                            var msg = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_VALVESETTINGERRORRETRY");
                            result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), msg);
                        });
                        if (result == MessageBoxResult.No) return false;
                        continue;
                    }
                    break;
                }
                DispatcherInvoke(() =>
                {
                    CurrentCalDeviceStatus = PushValveSubStep.SingleGasSource_SwitchGasPath;
                });
            }

            while (true)
            {
                if (TestProgramViewModel.ProgramStatus == TestProgramStatus.Stopping)
                {
                    return false;
                }
                if (CurrentCalDeviceStatus == PushValveSubStep.SingleGasSource_OnTest)
                {
                    break;
                }
            }
            return true;
        }

        private bool ResetPushValveBySingleGasSource()
        {
            // Same pattern as the two-source reset: stage Three is the end stage, so a repeated
            // call returns at once with true.
            if (CurrentPushValveMainStep == MainStepType.Three)
                return true;
            GetCurrentSubStep(MainStepType.Three);
            if (AllowedSetValve)
            {
                DispatcherInvoke(() =>
                {
                    CurrentCalDeviceStatus = PushValveSubStep.SingleGasSource_ValveReset;
                });
                SetCalDeviceValveState(PressureScannerCalibrationValveState.Run);
            }
            DispatcherInvoke(() =>
            {
                CurrentCalDeviceStatus = PushValveSubStep.SingleGasSource_TestEnd;
            });
            return true;
        }
        #endregion
        #endregion

        #region 调零
        /// <summary>
        /// 校准类型
        /// </summary>
        public IDelegateCommand OnCalibrationTypeCheckedCommand { get; private set; }

        /// <summary>
        /// Filled by GetStationAdjustmentType with the adjustment kinds the connected scanner
        /// reports, in the order Zero, FullSpan, MultiPoint.
        /// </summary>
        private ObservableCollection<PressureScannerCalibrationType> _CalibrationTypes;
        /// <summary>
        /// 校准类型列表
        /// </summary>
        public ObservableCollection<PressureScannerCalibrationType> CalibrationTypes
        {
            get => _CalibrationTypes;
            set => SetPropertyValue(ref _CalibrationTypes, value, () => CalibrationTypes);
        }


        private PressureScannerCalibrationType _SelectedCalibrationType;
        /// <summary>
        /// 选中的校准类型
        /// </summary>
        public PressureScannerCalibrationType SelectedCalibrationType
        {
            get => _SelectedCalibrationType;
            set => SetPropertyValue(ref _SelectedCalibrationType, value, () => SelectedCalibrationType);
        }

        private PressureScannerCalibrationData _UserCalibrationData;
        /// <summary>
        /// 用户自定义校准数据
        /// </summary>
        public PressureScannerCalibrationData UserCalibrationData
        {
            get => _UserCalibrationData;
            set => SetPropertyValue(ref _UserCalibrationData, value, () => UserCalibrationData);
        }

        /// <summary>
        /// Number of adjustment points. The setter regenerates DefaultCalibrationPoints on every
        /// assignment, even when the value is unchanged, because OnAdjustmentPointCountChanged is
        /// called after SetPropertyValue without any condition.
        /// </summary>
        private int _AdjustmentPointCount;
        /// <summary>
        /// 多点校准时有自动生成调整点的功能
        /// </summary>
        public int AdjustmentPointCount
        {
            get => _AdjustmentPointCount;
            set
            {
                SetPropertyValue(ref _AdjustmentPointCount, value, () => AdjustmentPointCount);
                OnAdjustmentPointCountChanged(value);
            }
        }

        /// <summary>
        /// Replaced with a new collection on every point-count change. Index runs from 1 to the
        /// point count.
        /// </summary>
        private ObservableCollection<PressureCalibrationPointData> _DefaultCalibrationPoints;
        /// <summary>
        /// 默认生成的点
        /// </summary>
        public ObservableCollection<PressureCalibrationPointData> DefaultCalibrationPoints
        {
            get => _DefaultCalibrationPoints;
            set => SetPropertyValue(ref _DefaultCalibrationPoints, value, () => DefaultCalibrationPoints);
        }

        /// <summary>
        /// Shown only for MultiPoint, where the operator may change the count. Zero and FullSpan
        /// fix the count at one.
        /// </summary>
        private bool _IsShowPointCountInput;
        public bool IsShowPointCountInput
        {
            get => _IsShowPointCountInput;
            set => SetPropertyValue(ref _IsShowPointCountInput, value, () => IsShowPointCountInput);
        }

        /// <summary>
        /// Range, unit, channels and other features used for adjustment. Set by
        /// GetStationAdjustmentFeatureInfo, and read by OnAdjustmentPointCountChanged for the lower
        /// and upper range values.
        /// </summary>
        private PressureScannerChannelGroup _CurrentAdjustmentFeatureInfo;
        /// <summary>
        /// 当前校准的量程类型信息
        /// </summary>
        public PressureScannerChannelGroup CurrentAdjustmentFeatureInfo
        {
            get => _CurrentAdjustmentFeatureInfo;
            set => SetPropertyValue(ref _CurrentAdjustmentFeatureInfo, value, () => CurrentAdjustmentFeatureInfo);
        }

        private List<int> _AdjustmentChannelNumbers;
        /// <summary>
        /// 调零选择的通道编号集合
        /// </summary>
        public List<int> AdjustmentChannelNumbers
        {
            get => _AdjustmentChannelNumbers;
            set => SetPropertyValue(ref _AdjustmentChannelNumbers, value, () => AdjustmentChannelNumbers);
        }

        /// <summary>
        /// In multi-group mode the selected channel group is used as it is. Otherwise a temporary
        /// group is built from the scanner's range, unit, accuracy, resolution, sensor type and
        /// full channel list. AdjustmentChannelNumbers then holds that group's checked channel
        /// numbers; for example, channels 1 to 4 with 2 and 3 checked gives [2, 3]. Without a
        /// pressure-scanner panel or extended info, it stays empty and the group stays null.
        /// </summary>
        public void GetStationAdjustmentFeatureInfo()
        {
            AdjustmentChannelNumbers = new List<int>();
            CurrentAdjustmentFeatureInfo = null;
            if ((UUTPanel as PressureScannerTestPanelViewModel) is PressureScannerTestPanelViewModel panel
                    && panel.UUTInfo is PressureScannerInfo pressureScannerInfo && pressureScannerInfo.PressureScannerExtendInfo != null)
            {
                //调零及校准，需要准确的量程信息
                if (pressureScannerInfo.PressureScannerExtendInfo.IsMultiGroup)
                {
                    CurrentAdjustmentFeatureInfo = SelectedChannelGroup;
                }
                else
                {
                    CurrentAdjustmentFeatureInfo = new PressureScannerChannelGroup()
                    {
                        Channels = pressureScannerInfo.PressureScannerExtendInfo.Channels,
                        InputSignalLRV = pressureScannerInfo.Range.Down.P,
                        InputSignalURV = pressureScannerInfo.Range.Up.P,
                        InputSignalUnitObject = pressureScannerInfo.Range.Unit,
                        ToleranceLevelSelectedItem = pressureScannerInfo.Accuracy.FSPercent,
                        UUTResolution = pressureScannerInfo.Resolution,
                        PressureSensorType = pressureScannerInfo.SensorType,
                    };
                }
                AdjustmentChannelNumbers = CurrentAdjustmentFeatureInfo.Channels.Where(c => c.IsChecked).Select(c => c.ChannelNumber).ToList();
            }
        }

        /// <summary>
        /// 获取压力扫描仪的可用调零方式
        /// </summary>
        public void GetStationAdjustmentType()
        {
            // Asks the scanner's communication instance which adjustment kinds it supports. When
            // the instance does not implement IPressureScannerCalibration, the list stays empty
            // and the selection and points are left as they were. Otherwise the first supported
            // kind is selected and its default points are generated.
            var panel = UUTPanel as PressureScannerTestPanelViewModel;
            var inst = panel.WorkingPressureScanner.CommInstance as IPressureScannerCalibration;
            CalibrationTypes = new ObservableCollection<PressureScannerCalibrationType>();
            if (inst == null)
                return;
            if (inst.IsSupportZeroCal)
            {
                CalibrationTypes.Add(PressureScannerCalibrationType.Zero);
            }
            if (inst.IsSupportFullSpanCal)
            {
                CalibrationTypes.Add(PressureScannerCalibrationType.FullSpan);
            }
            if (inst.IsSupportMultiPointCal)
            {
                CalibrationTypes.Add(PressureScannerCalibrationType.MultiPoint);
            }
            //默认选第一项
            SelectedCalibrationType = CalibrationTypes.FirstOrDefault();
            GetDefaultCalibrationPoint();
        }

        /// <summary>
        /// The command parameter must be a PressureScannerCalibrationType, and anything else is
        /// ignored. A valid choice replaces the selection and resets the point count for it.
        /// </summary>
        private void OnCalibrationTypeChecked(object param)
        {
            if (param is PressureScannerCalibrationType)
            {
                SelectedCalibrationType = (PressureScannerCalibrationType)param;
                GetDefaultCalibrationPoint();
            }
        }

        /// <summary>
        /// Zero and FullSpan need exactly one point and hide the count input. MultiPoint starts at
        /// two points with the input shown. Assigning AdjustmentPointCount is what regenerates the
        /// points. A null or other selection leaves the count unchanged and the input hidden.
        /// </summary>
        private void GetDefaultCalibrationPoint()
        {
            IsShowPointCountInput = false;
            if (SelectedCalibrationType == PressureScannerCalibrationType.Zero || SelectedCalibrationType == PressureScannerCalibrationType.FullSpan)
            {
                AdjustmentPointCount = 1;
            }
            else if (SelectedCalibrationType == PressureScannerCalibrationType.MultiPoint)
            {
                IsShowPointCountInput = true;
                AdjustmentPointCount = 2;
            }
        }

        /// <summary>
        /// 当调整点发生改变时
        /// </summary>
        /// <param name="setPointCount"></param>
        private void OnAdjustmentPointCountChanged(int setPointCount)
        {
            // Zero uses the lower range value and FullSpan the upper. MultiPoint needs at least
            // two points and spaces them from lower to upper, with the step rounded to two
            // decimals. For 0 to 25 psi and four points, 25 / 3 = 8.333 becomes 8.33, giving 0,
            // 8.33, 16.66 and 25. The first and last points are the exact range ends. Missing
            // range info, or a count of zero or less, produces no points.
            DefaultCalibrationPoints = new ObservableCollection<PressureCalibrationPointData>();
            if (setPointCount > 0)
            {
                if (CurrentAdjustmentFeatureInfo != null)
                {
                    var lrv = CurrentAdjustmentFeatureInfo.InputSignalLRV.Value;
                    var urv = CurrentAdjustmentFeatureInfo.InputSignalURV.Value;
                    var unit = CurrentAdjustmentFeatureInfo.InputSignalUnitObject.Name;
                    if (SelectedCalibrationType == PressureScannerCalibrationType.Zero)
                    {
                        DefaultCalibrationPoints.Add(new PressureCalibrationPointData { Index = 1, SetPointValue = lrv, StrUnit = unit });
                    }
                    else if (SelectedCalibrationType == PressureScannerCalibrationType.FullSpan)
                    {
                        DefaultCalibrationPoints.Add(new PressureCalibrationPointData { Index = 1, SetPointValue = urv, StrUnit = unit });
                    }
                    else if (SelectedCalibrationType == PressureScannerCalibrationType.MultiPoint && setPointCount > 1)
                    {
                        // Math.Abs makes the step positive whatever the order of the two range
                        // values.
                        var distance = Math.Abs(lrv - urv) / (setPointCount - 1);
                        distance = Math.Round(distance, 2);
                        DefaultCalibrationPoints.Add(new PressureCalibrationPointData { Index = 1, SetPointValue = lrv, StrUnit = unit });
                        for (int i = 1; i < setPointCount - 1; i++)
                        {
                            DefaultCalibrationPoints.Add(new PressureCalibrationPointData { Index = i + 1, SetPointValue = Math.Round(lrv + i * distance, 2), StrUnit = unit });
                        }
                        DefaultCalibrationPoints.Add(new PressureCalibrationPointData { Index = setPointCount, SetPointValue = urv, StrUnit = unit });
                    }
                }
            }
        }
        #endregion
        public IDelegateCommand DUTModelChangedCommand { get; private set; }
        public IDelegateCommand ChannelCountChangedCommand { get; private set; }
        public IDelegateCommand CommunicationParamSettingCommand { get; private set; }
        public IDelegateCommand ConnectDeviceCommand { get; private set; }
        public IDelegateCommand DUTReconnectCommand { get; private set; }
        public IDelegateCommand DriveProcessNextStepCommand { get; private set; }
        public IDelegateCommand PushValvePressureChangedCommand { get; private set; }

        public IDelegateCommand CalDataEdittingCommand { get; private set; }
        public IDelegateCommand CalValveSettingCommand { get; private set; }
        public IDelegateCommand AdapterSettingsCommand { get; private set; }
        public IDelegateCommand AdjustmentDataWriteCommand { get; private set; }
        #region 通道设置
        /// <summary>
        /// 新增扫描组
        /// </summary>
        public IDelegateCommand NewGroupCommand { get; private set; }

        /// <summary>
        /// 删除扫描组
        /// </summary>
        public IDelegateCommand DeleteGroupCommand { get; private set; }

        /// <summary>
        /// 扫描通道配置
        /// </summary>
        public IDelegateCommand ChannelManagementCommand { get; private set; }
        /// <summary>
        /// 扫描通道范围或者名称修改
        /// </summary>
        public IDelegateCommand ChannelRangeChangedCommand { get; private set; }

        /// <summary>
        /// 编辑是否显示通道总数据表格
        /// </summary>
        public IDelegateCommand EditIsShowFinalResultDataViewStateCommand { get; private set; }

        public IDelegateCommand IsMultiGroupChangedCommand { get; private set; }
        #endregion

        #region 被检信息
        /// <summary>
        /// On top of the base defaults, a scanner UUT without a unit gets psi, a missing range
        /// becomes 0 to 25, and a missing resolution takes the first ResolutionList entry, which is
        /// 1 after Init.
        /// </summary>
        protected override void InitializeUUTDefaultValue(Cal2.DomainModel.UUT uut)
        {
            base.InitializeUUTDefaultValue(uut);
            if (UUT.InputSignalUnitObject == null)
            {
                UUT.InputSignalUnitObject = PressureUnit.psi;
            }
            if (!UUT.InputSignalLRV.HasValue)
                UUT.InputSignalLRV = 0;
            if (!UUT.InputSignalURV.HasValue)
                UUT.InputSignalURV = 25;
            if (uut != null && !uut.Resolution.HasValue)
            {
                uut.Resolution = ResolutionList?.FirstOrDefault();
            }
        }

        public override void InitializeUUT(Cal2.DomainModel.UUT uut)
        {
            base.InitializeUUT(uut);
        }

        public override void InitializeUUT(CalibrationRecord record)
        {
            base.InitializeUUT(record);
            // Columns can be built only once the loaded record carries a channel count; without
            // one, the previous columns stay.
            if (UUT != null && UUT.ChannelCount.HasValue)
            {
                GenerateDynamicColumns();
            }
        }

        protected override CalibrationProfileBase CreateCalibrationProfile(Cal2.DomainModel.UUT uut, CalibrationProfileBase profile)
        {
            return base.CreateCalibrationProfile(uut, profile);
        }

        protected override void NewRecord()
        {
            base.NewRecord();
            // After a new record, the group tabs return to the first group and the overall channel
            // table is hidden.
            DispatcherInvoke(() =>
            {
                SelectedGroupDataViewIndex = 0;
                IsShowFinalResultDataView = false;
            });
        }

        protected override void ReplaceHiddenFields(Cal2.DomainModel.UUT queryUUT)
        {
            base.ReplaceHiddenFields(queryUUT);
            // Beyond the base fields, the sensor type, channel count and extended scanner info are
            // always taken from the queried UUT.
            UUT.PressureSensorType = queryUUT.PressureSensorType;
            UUT.ChannelCount = queryUUT.ChannelCount;
            UUT.PressureScannerExtendInfo = queryUUT.PressureScannerExtendInfo;
        }

        public override void UpdateUUTInfo(Cal2.DomainModel.UUT uut, bool checkDutInfo, bool copyOtherInfo, bool isAutoGenerateModel = true, bool isVerifyFieldAllowCopy = false)
        {
            // The scanner fields are copied before the base update, and only when copyOtherInfo is
            // set. When checkDutInfo is also set, an Unknow sensor type in the incoming UUT does
            // not overwrite the current one. Without checkDutInfo, the sensor type is copied
            // whatever its value.
            if (uut != null)
            {
                if (checkDutInfo)
                {
                    if (copyOtherInfo)
                    {
                        if (uut.PressureSensorType != PressureSensorType.Unknow)
                        {
                            UUT.PressureSensorType = uut.PressureSensorType;
                        }
                        UUT.ChannelCount = uut.ChannelCount;
                        UUT.PressureScannerExtendInfo = uut.PressureScannerExtendInfo;
                    }
                }
                else if (copyOtherInfo)
                {
                    UUT.PressureSensorType = uut.PressureSensorType;
                    UUT.ChannelCount = uut.ChannelCount;
                    UUT.PressureScannerExtendInfo = uut.PressureScannerExtendInfo;
                }
            }
            base.UpdateUUTInfo(uut, checkDutInfo, copyOtherInfo, isAutoGenerateModel, isVerifyFieldAllowCopy);
        }

        protected override bool IsUUTFeatureChanged(PressureTestProgramStationViewModel station, Cal2.DomainModel.UUT newUUT)
        {
            // A change of pressure sensor type counts as a feature change, on top of whatever the
            // base comparison checks.
            return base.IsUUTFeatureChanged(station, newUUT) || station.UUT.PressureSensorType != UUT.PressureSensorType;
        }

        /// <summary>
        /// 量程修改时
        /// </summary>
        protected override void OnRangeTextChanged()
        {
            // Ignored while the window closes or when there is no extended scanner info. A
            // single-range scanner uses the base range handling. In multi-group mode the base
            // handling is skipped, and the sub-range profiles are rebuilt through
            // UUTFeatureInfoChanged only when IsMultiRangeProfileNeedUpdate reports a difference.
            // In both modes, a valid range without profile data initialises the panel's profile.
            if (TestProgramViewModel?.IsClosingWindow == false)
            {
                if (UUT.PressureScannerExtendInfo == null) return;
                if (!UUT.PressureScannerExtendInfo.IsMultiGroup)
                {
                    base.OnRangeTextChanged();
                    if (UUT.IsValialRange() && UUT.CalProfileData == null)
                    {
                        UpdateUUTPanel(isInitDUTCalibrationProfile: true);
                    }
                }
                else
                {
                    //多量程时，量程变化需要更新各子量程方案
                    if (UUT.IsValialRange() && IsMultiRangeProfileNeedUpdate())
                    {
                        UUTFeatureInfoChanged(true);
                    }
                    if (UUT.IsValialRange() && UUT.CalProfileData == null)
                    {
                        UpdateUUTPanel(isInitDUTCalibrationProfile: true);
                    }
                }
            }
        }

        /// <summary>
        /// 字段隐藏时清除对应数据
        /// </summary>
        public override void ClearDataWhenFieldHidden()
        {
            // Does nothing in DUT association mode. The consignation, sample, DUT and two reserve
            // numbers are cleared when their field is hidden or their global number setting is not
            // in use. The other fields are cleared only by their visibility flag, and hiding the
            // customer also drops the linked customer object.
            if (DUTAssociationMode) return;
            var fieldSetting = DUTFiledSetting.Instance;
            var globalParam = GlobalParam.Instance;
            if (!fieldSetting.ConsignationNoVisibility || !globalParam.ConsignationNoSetting.IsUsing)
                UUT.ConsignationNo = string.Empty;
            if (!fieldSetting.SampleNoVisibility || !globalParam.SampleNoSetting.IsUsing)
                UUT.SampleNo = string.Empty;
            if (!fieldSetting.DUTNoVisibility || !globalParam.DUTNoSetting.IsUsing)
                UUT.DUTNo = string.Empty;
            if (!fieldSetting.ReserveNoOneVisibility || !globalParam.ReserveNoOneSetting.IsUsing)
                UUT.ReserveNoOne = string.Empty;
            if (!fieldSetting.ReserveNoTwoVisibility || !globalParam.ReserveNoTwoSetting.IsUsing)
                UUT.ReserveNoTwo = string.Empty;
            if (!fieldSetting.CustomerVisibility)
            {
                UUT.CustomerText = string.Empty;
                UUT.Customer = null;
            }
            if (!fieldSetting.DUTNameVisibility)
                UUT.Name = string.Empty;
            if (!fieldSetting.ManufacturerVisibility)
                UUT.ManufacturerName = string.Empty;
            if (!fieldSetting.DUTModelVisibility)
                UUT.Model = string.Empty;
            if (!fieldSetting.CalFeeVisibility)
                UUT.CalFee = string.Empty;
            if (!fieldSetting.DUTInstallLocationVisibility)
                UUT.InstallLocation = string.Empty;
            if (!fieldSetting.DUTInstallModeVisibility)
                UUT.InstallMode = string.Empty;
            if (!fieldSetting.ConnectionTypeVisibility)
                UUT.ConnectionType = string.Empty;
            if (!fieldSetting.OtherInformationVisibility)
                UUT.OtherInformation = string.Empty;
        }
        #endregion

        private void DUTModelChanged()
        {
            // A new DUT model creates a fresh scanner instance and stores the model for this
            // station. Passing null as the communication settings keeps the station's stored
            // connection settings as they were.
            if (TestProgramViewModel?.IsClosingWindow == false)
            {
                (UUTPanel as PressureScannerTestPanelViewModel).CreateWorkingPressureScannerInstance();
                SaveCommunicationConfig((UUTPanel as PressureScannerTestPanelViewModel).SelectedCommunicatibleDeviceModel, null);
            }
        }

        private void EditIsShowFinalResultDataViewState()
        {
            IsShowFinalResultDataView = !IsShowFinalResultDataView;
        }
        private void PushValvePressureChanged(double pushValvePressure)
        {
            try
            {
                // Writes the push-valve pressure into the ValveConfig section of the same station
                // ini file that StationConfigFilePath names, using the double's default string
                // form. Write errors are logged and otherwise ignored.
                string configPath = Cal2FileSystem.Instance.UserCalCenterStationConfigPath + "PressureScannerStationConfig.ini";
                INIFile.WriteINIValue(configPath, "ValveConfig", "PushValvePressure", pushValvePressure.ToString());
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// 校准数据编辑结束时重新计算
        /// </summary>
        private void CalDataEditting(DataGridCellEditEndingEventArgs e)
        {
            // DataGrid raises CellEditEnding before the edited text reaches the bound property, so
            // the binding is pushed to its source first, and only then are the row's values
            // assigned and recalculated. Cancelled edits and rows that are not
            // PressureScannerSetPointData are left alone, and exceptions are logged.
            if (e.EditAction == DataGridEditAction.Commit)
            {
                try
                {
                    var bindingExpression = e.EditingElement.GetBindingExpression(TextBox.TextProperty);
                    bindingExpression?.UpdateSource();
                    if (e.Row.DataContext is PressureScannerSetPointData setPointData)
                    {
                        setPointData.AssignmentData();
                        setPointData.Calculate();
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
            }
        }

        public override void UpdateStationInfoAfterSaveConfig()
        {
            base.UpdateStationInfoAfterSaveConfig();
            if (TestProgramViewModel.CalibrationProfile != null && TestProgramViewModel.CalibrationProfile is PressureScannerCalibrationProfile && TestProgramViewModel.StationSetting is PressureScannerStationModeConfigViewModel)
            {
            }
        }

        public override void UpdateUUTPanel(CalibrationProfileBase calibrationProfile = null, bool isInitDUTCalibrationProfile = true, bool isClearCalRecord = true)
        {
            // After the base rebuild, the grid columns are regenerated from the current groups.
            // When the test data is a multi-group JJF329_2022_TestData with more than one group,
            // the view returns to the first group's table.
            base.UpdateUUTPanel(calibrationProfile, isInitDUTCalibrationProfile, isClearCalRecord);
            GenerateDynamicColumns();
            if (UUTPanel != null && UUTPanel.UUTTestData is JJF329_2022_TestData data && data.IsMultiGroup && data.TestDataGroup != null && data.TestDataGroup.Count > 1)
            {
                DispatcherInvoke(() =>
                {
                    SelectedGroupDataViewIndex = 0;
                    IsShowFinalResultDataView = false;
                });
            }
        }

        protected override bool ValidateCalibrationProfilePoints(CalibrationProfileBase calibrationProfile)
        {
            // In multi-group mode this returns true only when every sub-range profile is null or
            // has no points, which includes an empty sub-range list. A missing scanner profile or
            // sub-range list falls through to false. Single-range scanners use the base check, and
            // a panel that is not a pressure scanner with extended info gives false.
            if ((UUTPanel as PressureScannerTestPanelViewModel) is PressureScannerTestPanelViewModel panel
                    && panel.UUTInfo is PressureScannerInfo pressureScannerInfo
                        && pressureScannerInfo.PressureScannerExtendInfo != null)
            {
                //多量程
                if (pressureScannerInfo.PressureScannerExtendInfo.IsMultiGroup)
                {
                    if (panel.UUTInfo.DUTProfile is PressureScannerCalibrationProfile p && p.SubRangeProfiles != null)
                    {
                        return p.SubRangeProfiles.All(subProfile => subProfile == null || subProfile.Points == null || subProfile.Points.Count == 0);
                    }

                }
                else
                {
                    return base.ValidateCalibrationProfilePoints(calibrationProfile);
                }
            }
            return false;
        }

        #region 通道分组

        /// <summary>
        /// 生成新的扫描组
        /// </summary>
        private void NewGroup()
        {
            // Needs a UUT with extended scanner info, and creates the group list on first use. A
            // new group gets a fresh GUID, the first available sensor type, psi, accuracy 0.05 and
            // resolution 0.001. When a channel count is known, it gets all channels from 1 to that
            // count. It is selected only if nothing is selected yet, and then the range-changed
            // command runs.
            if (UUT == null || UUT.PressureScannerExtendInfo == null) return;

            var extendInfo = UUT.PressureScannerExtendInfo;
            if (extendInfo.ChannelGroups == null)
                extendInfo.ChannelGroups = new ObservableCollection<PressureScannerChannelGroup>();

            var newGroup = new PressureScannerChannelGroup
            {
                GroupID = Cal2Guid.NewGuid(),
                PressureSensorType = PressureSensorTypeList.FirstOrDefault(),
                InputSignalUnitObject = PressureUnit.psi,
                ToleranceLevelSelectedItem = 0.05, // 默认精度等级
                UUTResolution = 0.001 // 默认分辨率
            };

            // 初始化通道列表
            int channelCount = UUT.ChannelCount.GetValueOrDefault(0);
            if (channelCount > 0)
            {
                newGroup.Channels = GenerateChannel(channelCount).Clone();
                newGroup.ChannelStartNumber = 1;
                newGroup.ChannelEndNumber = channelCount;
            }

            extendInfo.ChannelGroups.Add(newGroup);

            // 选中新建的分组
            if (SelectedChannelGroup == null)
                SelectedChannelGroup = newGroup;

            // 触发重新生成列
            RangeTextChangedCommand?.Execute(null);
        }

        /// <summary>
        /// 删除当前选中的扫描组
        /// </summary>
        private void DeleteGroup()
        {
            // Deletes the selected group, or the first group when none is selected. The selection
            // then moves to the group now at the same index, or to the new last group. For
            // example, deleting B from [A, B, C] selects C, deleting C selects B, and deleting the
            // only group leaves nothing selected.
            var extendInfo = UUT?.PressureScannerExtendInfo;
            if (extendInfo?.ChannelGroups == null || extendInfo.ChannelGroups.Count == 0) return;

            var currentGroup = SelectedChannelGroup ?? extendInfo.ChannelGroups.FirstOrDefault();
            if (currentGroup == null) return;

            int idx = extendInfo.ChannelGroups.IndexOf(currentGroup);
            if (idx < 0) return;

            // 删除当前分组
            extendInfo.ChannelGroups.RemoveAt(idx);

            // 智能选择下一个选中的分组
            // 策略：优先选择删除位置的下一项，否则选前一项
            PressureScannerChannelGroup nextGroup = null;
            if (extendInfo.ChannelGroups.Count > 0)
            {
                // 尝试选择相同索引位置的分组，如果索引越界则选择最后一个
                int nextIdx = Math.Min(idx, extendInfo.ChannelGroups.Count - 1);
                nextGroup = extendInfo.ChannelGroups[nextIdx];
            }

            // 清除当前选中，切换到下一个（解决引用失效空指针问题）
            SelectedChannelGroup = nextGroup;

            // 触发重新生成列
            RangeTextChangedCommand?.Execute(null);
        }

        /// <summary>
        /// 是否多量程状态变化触发
        /// </summary>
        private void OnIsMultiGroupChanged()
        {
            // Switching between single and multi-group mode runs the UUT feature-changed command,
            // unless the window is closing.
            if (TestProgramViewModel?.IsClosingWindow == false)
            {
                UUTFeatureInfoChangedCommand?.Execute(null);
            }

        }
        #endregion
        /// <summary>
        /// 通道管理
        /// </summary>
        private void ChannelManagement()
        {
            // Opens the channel settings dialog on the current extended info and channel count.
            // Only on OK is the edited info taken over and applied with
            // SetPressureScannerExtendInfo, announced as a UUT change and followed by a profile
            // rebuild. Cancel leaves everything unchanged.
            PressureScannerChannelSettingViewModel settingViewModel = new PressureScannerChannelSettingViewModel(UUT.PressureScannerExtendInfo, UUT.ChannelCount);
            bool? dialogResult = _uiVisualizer.ShowDialog("Cal2UI_PressureScannerChannelSettingView", settingViewModel);
            if (dialogResult.HasValue && dialogResult.Value)
            {
                UUT.PressureScannerExtendInfo = settingViewModel.PressureScannerExtendInfo;
                UUT.SetPressureScannerExtendInfo();

                RaiseUUTChanged();
                UpdateUUTPanel(isInitDUTCalibrationProfile: true);
            }
        }

        /// <summary>
        /// 某扫描范围修改时
        /// </summary>
        /// <param name="group"></param>
        private void OnChannelRangeChanged(PressureScannerChannelGroup group)
        {
            // Regenerates one group's channels after its start or end number changes. A valid
            // range, say 3 to 8 of 16 channels, gives channels 3 to 8. An invalid range falls back
            // to all channels when a count exists, without changing the stored start and end. The
            // profile is rebuilt unless the old and new lists share the same lowest and highest
            // numbers. When no channels can be generated, the old list stays but the profile is
            // still rebuilt.
            if (TestProgramViewModel?.IsClosingWindow == false)
            {
                if (group == null) return;

                // 新的通道集合
                var newChannels = new ObservableCollection<PressureScannerChannelInfo>();

                if (ValidChannelRange(group.ChannelStartNumber, group.ChannelEndNumber, UUT.ChannelCount))
                {
                    // 使用新范围初始化通道
                    newChannels = GenerateChannel(group.ChannelEndNumber.Value, group.ChannelStartNumber.Value).Clone();

                }
                else if (UUT.ChannelCount.HasValue)
                {
                    // 范围无效时，设为所有可用通道
                    newChannels = GenerateChannel(UUT.ChannelCount.Value).Clone();
                }

                // 检查通道是否变化，只有变化时才更新 CalProfileData
                bool needUpdateCalProfile = true;
                if (newChannels.Count > 0 && group.Channels.Count > 0)
                {
                    // 检查通道范围是否相同
                    if (newChannels.Max(c => c.ChannelNumber) == group.Channels.Max(c => c.ChannelNumber) &&
                        newChannels.Min(c => c.ChannelNumber) == group.Channels.Min(c => c.ChannelNumber))
                    {
                        needUpdateCalProfile = false;
                    }
                }

                if (newChannels.Count > 0)
                {
                    group.Channels = newChannels;
                }

                if (needUpdateCalProfile)
                {
                    UpdateUUTPanel(isInitDUTCalibrationProfile: true);
                }
            }
        }

        /// <summary>
        /// 扫描通道数量发生改变
        /// </summary>
        private void ChannelCountChanged()
        {
            if (TestProgramViewModel?.IsClosingWindow == false)
            {
                // The ungrouped list always gets channels 1 to the count. Each group keeps its
                // range while it still fits, such as 3 to 6 with a new count of 8, and is reset to
                // 1 to the count otherwise, so 5 to 12 becomes 1 to 8. A null or zero count
                // empties every list. The first group is selected if nothing is selected, and the
                // profile is rebuilt whenever extended info exists.
                int count = UUT.ChannelCount.GetValueOrDefault();
                var ext = UUT.PressureScannerExtendInfo;
                if (ext == null) return;

                // 1. 处理主 Channels 列表 (向后兼容/全选)
                if (UUT.ChannelCount.HasValue && UUT.ChannelCount.Value > 0)
                {
                    var newChannels = GenerateChannel(count);
                    ext.Channels = newChannels.Clone();

                    // 2. 处理分组
                    if (ext.ChannelGroups != null && ext.ChannelGroups.Count > 0)
                    {
                        foreach (var group in ext.ChannelGroups)
                        {
                            // 如果当前范围有效则保留，否则重置
                            if (ValidChannelRange(group.ChannelStartNumber, group.ChannelEndNumber, count))
                            {
                                // 重新生成该分组内的通道
                                group.Channels = GenerateChannel(group.ChannelEndNumber.Value, group.ChannelStartNumber.Value).Clone();
                            }
                            else
                            {
                                // 范围非法则重置为全选
                                group.ChannelStartNumber = 1;
                                group.ChannelEndNumber = count;
                                group.Channels = newChannels.Clone();
                            }
                        }
                    }
                }
                else
                {
                    if (ext.Channels != null) ext.Channels = new ObservableCollection<PressureScannerChannelInfo>(); // 清空
                    if (ext.ChannelGroups != null && ext.ChannelGroups.Count > 0)
                    {
                        foreach (var group in ext.ChannelGroups)
                        {
                            group.Channels = new ObservableCollection<PressureScannerChannelInfo>(); // 清空
                        }
                    }
                }

                // 如果之前没有选中组，默认选中第一个
                if (SelectedChannelGroup == null && ext.ChannelGroups != null && ext.ChannelGroups.Count > 0)
                {
                    SelectedChannelGroup = ext.ChannelGroups.FirstOrDefault();
                }
                UpdateUUTPanel(isInitDUTCalibrationProfile: true);
            }
        }

        /// <summary>
        /// 检查扫描组通道数量范围是合法的
        /// </summary>
        /// <param name="channelStartNumber"></param>
        /// <param name="channelEndNumber"></param>
        /// <param name="channelCount"></param>
        /// <returns></returns>
        private bool ValidChannelRange(int? channelStartNumber, int? channelEndNumber, int? channelCount)
        {
            // A range is valid only when all three values exist, both ends lie between 1 and the
            // channel count, and the end is not below the start. With 16 channels, 3 to 8 and 5 to
            // 5 pass, while 0 to 4, 3 to 17 and 8 to 3 fail.
            return channelCount.HasValue &&
                   channelStartNumber.HasValue && channelEndNumber.HasValue &&
                   channelStartNumber > 0 && channelStartNumber <= channelCount &&
                   channelEndNumber > 0 && channelEndNumber <= channelCount &&
                   channelEndNumber >= channelStartNumber;
        }

        /// <summary>
        /// 生成Channel集合
        /// </summary>
        /// <param name="endNumber"></param>
        /// <param name="startNumber"></param>
        /// <returns></returns>
        private ObservableCollection<PressureScannerChannelInfo> GenerateChannel(int endNumber, int startNumber = 1)
        {
            // Creates one channel entry per number from startNumber to endNumber inclusive.
            // GenerateChannel(8, 3) gives six channels numbered 3 to 8, and an end below the start
            // gives an empty collection.
            ObservableCollection<PressureScannerChannelInfo> channels = new ObservableCollection<PressureScannerChannelInfo>();
            for (int i = startNumber; i <= endNumber; i++)
            {
                channels.Add(new PressureScannerChannelInfo { ChannelNumber = i });
            }

            return channels;
        }

        #region 动态列
        /// <summary>
        /// 根据扫描组生成数据表格的动态列
        /// </summary>
        private void GenerateDynamicColumns()
        {
            // Starts a new outer collection. In multi-group mode it adds one column set per group,
            // or none when the group list is null; otherwise it adds a single set from the
            // ungrouped channel list. The panel's live channel data is initialised again
            // afterwards.
            DataGridDynamicColumns = new ObservableCollection<ObservableCollection<DataGridColumn>>();
            var extendInfo = UUT.PressureScannerExtendInfo;
            if (extendInfo.IsMultiGroup)
            {
                if (extendInfo.ChannelGroups != null)
                {
                    foreach (var group in extendInfo.ChannelGroups)
                    {
                        DataGridDynamicColumns.Add(GenerateDynamicColumnsMethod(UUT.ChannelCount, group.Channels));
                    }
                }
            }
            else
            {
                DataGridDynamicColumns.Add(GenerateDynamicColumnsMethod(UUT.ChannelCount, extendInfo.Channels));
            }
            (UUTPanel as PressureScannerTestPanelViewModel).InitChannelsLiveData();
        }

        /// <summary>
        /// Builds the columns for one table: a result icon bound to Passed, the sequence number,
        /// the set point, an editable two-way reference value, and one column per checked channel.
        /// An empty collection is returned when the channel count is unset or the list is null or
        /// empty. With no checked channels, only the four fixed columns appear.
        /// </summary>
        private ObservableCollection<DataGridColumn> GenerateDynamicColumnsMethod(int? channelCount, ObservableCollection<PressureScannerChannelInfo> channels)
        {
            var columns = new ObservableCollection<DataGridColumn>();
            if (!channelCount.HasValue || channels == null || channels.Count == 0)
                return columns;

            Style CenteredStyle(Type targetType) => new Style(targetType)
            {
                Setters =
                {
                    new Setter(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center),
                    new Setter(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center)
                }
            };

            // 结果图标列
            var iconFactory = new FrameworkElementFactory(typeof(Label));
            iconFactory.SetBinding(Control.BackgroundProperty, new Binding("Passed") { Converter = new BooleanToCanvasImageConverter() });
            iconFactory.SetValue(FrameworkElement.WidthProperty, 16d);
            iconFactory.SetValue(FrameworkElement.HeightProperty, 16d);
            columns.Add(new DataGridTemplateColumn { CellTemplate = new DataTemplate { VisualTree = iconFactory }, IsReadOnly = true });

            columns.Add(new DataGridTextColumn
            {
                Header = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_ID"),
                Binding = new Binding("SequenceNumber"),
                IsReadOnly = true,
                ElementStyle = CenteredStyle(typeof(TextBlock))
            });
            columns.Add(new DataGridTextColumn
            {
                Header = LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINT"),
                Binding = new Binding("CalibrationPoint.BindingSetPoint"),
                IsReadOnly = true,
                ElementStyle = CenteredStyle(typeof(TextBlock))
            });
            columns.Add(new DataGridTextColumn
            {
                Header = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_REFERENCEVALUE"),
                Binding = new Binding("RefValueString") { Mode = BindingMode.TwoWay },
                ElementStyle = CenteredStyle(typeof(TextBlock)),
                EditingElementStyle = CenteredStyle(typeof(TextBox))
            });

            // 每个选中的通道一列，超差时显示红色
            var checkedChannels = channels.Where(channel => channel.IsChecked).ToList();
            // Channel columns bind by position among the checked channels, not by channel number.
            // With channels 1 to 4 and only 2 and 4 checked, channel 2's column binds UUTData[0]
            // and channel 4's binds UUTData[1], so each row's UUTData must follow that order. Text
            // is black when the channel's reading error passed and red when it failed; a null
            // result matches neither trigger.
            for (int i = 0; i < checkedChannels.Count; i++)
            {
                string passedPath = string.Format("UUTData[{0}].IsChannelReadingErrorPassed", i);
                var elementStyle = CenteredStyle(typeof(TextBlock));
                elementStyle.Triggers.Add(new DataTrigger
                {
                    Binding = new Binding(passedPath),
                    Value = true,
                    Setters = { new Setter(TextBlock.ForegroundProperty, Brushes.Black) }
                });
                elementStyle.Triggers.Add(new DataTrigger
                {
                    Binding = new Binding(passedPath),
                    Value = false,
                    Setters = { new Setter(TextBlock.ForegroundProperty, Brushes.Red) }
                });
                columns.Add(new DataGridTextColumn
                {
                    Header = checkedChannels[i].ChannelDisplayName,
                    Binding = new Binding(string.Format("UUTData[{0}].UUTValueString", i)),
                    ElementStyle = elementStyle,
                    EditingElementStyle = CenteredStyle(typeof(TextBox))
                });
            }
            return columns;
        }

        /// <summary>
        /// 多量程方案是否需要更新
        /// </summary>
        protected bool IsMultiRangeProfileNeedUpdate()
        {
            // Returns true when there is no scanner profile or sub-range list, or when the counts
            // differ, for example three groups against two sub-profiles. It is also true when a
            // group has no sub-profile with its GroupID, or when a sub-profile's range differs
            // from the group's lower value, upper value and unit under the != comparison. Only a
            // full match returns false.
            var profile = UUTPanel.UUTInfo?.DUTProfile as PressureScannerCalibrationProfile;
            if (profile == null || profile.SubRangeProfiles == null)
                return true;
            var groups = UUT.PressureScannerExtendInfo.ChannelGroups;
            if (groups.Count != profile.SubRangeProfiles.Count)
                return true;
            foreach (var group in groups)
            {
                var subProfile = profile.SubRangeProfiles.FirstOrDefault(g => g.GroupID == group.GroupID);
                if (subProfile == null)
                    return true;
                if (subProfile.Range != new PressureRange(group.InputSignalLRV.Value, group.InputSignalURV.Value, group.InputSignalUnitObject))
                    return true;
            }
            return false;
        }
        #endregion

        private void ConnectDevice(object obj)
        {
            // Clears earlier field replacement info, then shows the connect dialog. On OK, a
            // manual setup uses the entered mode, IP and port, while a discovered device always
            // uses Network with that device's address and port; serial settings are copied in both
            // cases. The device's DUT info is applied, the UUT change is raised, a new scanner
            // instance is created and the settings are saved for this station.
            ClearDutInfoFieldReplaceInfos();
            var connectDeviceViewModel = new PressureScannerConnectDeviceViewModel(UUTPanel as PressureScannerTestPanelViewModel);
            var dialogResult = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_TestProgram_PressureScannerConnectDeviceView", connectDeviceViewModel, TestProgramViewModel.View, TestProgramViewModel.MyWindow);
            if (dialogResult.HasValue && dialogResult.Value)
            {
                (UUTPanel as PressureScannerTestPanelViewModel).SelectedCommunicatibleDeviceModel = connectDeviceViewModel.SelectedCommunicatibleDeviceModel;

                (UUTPanel as PressureScannerTestPanelViewModel).DUTCommunicationConfig = new CommunicationConfiguration
                {
                    CommunicationMode = connectDeviceViewModel.IsManualConfig ? connectDeviceViewModel.SelectedCommunicationMode : CommunicationMode.Network,
                    IPAddress = connectDeviceViewModel.IsManualConfig ? connectDeviceViewModel.IPAddress.ToString() : connectDeviceViewModel.SelectDevice.Address.ToString(),
                    Port = connectDeviceViewModel.IsManualConfig ? connectDeviceViewModel.Port : connectDeviceViewModel.SelectDevice.Port.ToString(),
                    SerialPort = connectDeviceViewModel.SelectedSerialPort,
                    SerialPortConfig = connectDeviceViewModel.SerialPortParam,
                    IsManualConfig = connectDeviceViewModel.IsManualConfig,

                };
                //更新扩展UUT默认特征
                ApplyQueryDutInfo(connectDeviceViewModel.DeviceInfo.UUT, TestProgramViewModel.GetQueryFieldSettings(), false);
                RaisePropertyChanged("UUT");

                (UUTPanel as PressureScannerTestPanelViewModel).CreateWorkingPressureScannerInstance();
                SaveCommunicationConfig(connectDeviceViewModel.SelectedCommunicatibleDeviceModel, (UUTPanel as PressureScannerTestPanelViewModel).DUTCommunicationConfig);
            }
        }

        /// <summary>
        /// 适配器设置
        /// </summary>
        private void AdapterSettings(object obj)
        {
            // After OK in the adapter dialog, a network connection is checked with up to three
            // pings within the given timeouts, and the scanner instance is recreated only when the
            // address does not answer. Serial connections and a cancelled dialog change nothing.
            var adapterSettingViewModel = new PressureScannerAdapterSettingsViewModel(UUTPanel as PressureScannerTestPanelViewModel);
            var dialogResult = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_TestProgram_PressureScannerAdapterSettingsView", adapterSettingViewModel, TestProgramViewModel.View, TestProgramViewModel.MyWindow);
            if (dialogResult.HasValue && dialogResult.Value)
            {
                if ((UUTPanel as PressureScannerTestPanelViewModel).DUTCommunicationConfig != null && (UUTPanel as PressureScannerTestPanelViewModel).DUTCommunicationConfig.CommunicationMode == CommunicationMode.Network)
                {
                    //验证网络配置是否发生了变化
                    var ipAddress = (UUTPanel as PressureScannerTestPanelViewModel).DUTCommunicationConfig.IPAddress;
                    var pingResult = PingHelper.PingDevice(ipAddress, attempts: 3, pingTimeout: 200, retryInterval: 500, totalTimeout: 5000);
                    if (!pingResult)
                    {
                        (UUTPanel as PressureScannerTestPanelViewModel).CreateWorkingPressureScannerInstance();
                    }
                }
            }
        }
        /// <summary>
        /// 调整数据写入
        /// </summary>
        private void AdjustmentDataWrite()
        {
            // Opens the adjustment-data write dialog with the panel's current test data and its
            // working scanner.
            var adjustmentDataWriteViewModel = new PressureScannerAdjustmentDataWriteViewModel(UUTPanel.UUTTestData, (UUTPanel as PressureScannerTestPanelViewModel).WorkingPressureScanner);
            var dialogResult = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_TestProgram_PressureScannerAdjustmentDataWriteView", adjustmentDataWriteViewModel, TestProgramViewModel.View, TestProgramViewModel.MyWindow);
            if (dialogResult.HasValue && dialogResult.Value)
            {

            }
        }
        private void CalValveSetting()
        {
            // After OK in the valve dialog, the guide flag and mode are reloaded from the station
            // settings. Assigning the mode through its setter also resets the guide to stage One.
            CalValveAppViewModel calValveAppViewModel = new CalValveAppViewModel((UUTPanel as PressureScannerTestPanelViewModel).WorkingPressureScanner);
            bool? dialogResult = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_TestProgram_PressureScannerCalValveAppView", calValveAppViewModel, TestProgramViewModel.View, TestProgramViewModel.MyWindow);
            if (dialogResult.HasValue && dialogResult.Value)
            {
                IsGuidePushValve = PressureScannerStationSetting.Instance.IsGuidePushValve;
                SelectedPushValveWay= PressureScannerStationSetting.Instance.SelectedPushValveWay;
            }
        }
        #region 实体信息更新
        private void SaveCommunicationConfig(CommunicatibleDeviceInfo dutModel, CommunicationConfiguration communicationParam)
        {
            try
            {
                // Adds or updates this station's entry, matched by station Name. A null model or
                // configuration leaves that field as it was, so callers can update one without the
                // other. The whole list for all stations is then serialized to JSON and written as
                // one value in the StationCommunicableConfig section. Failures are only logged.
                if (PressureScannerStationSetting.Instance.StationCommunicationConfigs == null)
                    PressureScannerStationSetting.Instance.StationCommunicationConfigs = new ObservableCollection<PressureScannerCommunicationConfig>();
                var station = PressureScannerStationSetting.Instance.StationCommunicationConfigs.FirstOrDefault(i => i.StationName == Name);
                if (station != null)
                {
                    if (dutModel != null) station.DUTModelID = dutModel.PrimaryKey;
                    if (communicationParam != null) station.CommConfig = communicationParam;
                }
                else
                {
                    station = new PressureScannerCommunicationConfig { StationName = Name };
                    if (dutModel != null) station.DUTModelID = dutModel.PrimaryKey;
                    if (communicationParam != null) station.CommConfig = communicationParam;
                    PressureScannerStationSetting.Instance.StationCommunicationConfigs.Add(station);
                }

                string jsonStr = JsonConvert.SerializeObject(PressureScannerStationSetting.Instance.StationCommunicationConfigs);
                INIFile.WriteINIValue(StationConfigFilePath, "StationCommunicableConfig", "ConfigInfo", jsonStr);
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }
        /// <summary>
        /// 重新连接
        /// </summary>
        private void DUTReconnect()
        {
            (UUTPanel as PressureScannerTestPanelViewModel).CreateWorkingPressureScannerInstance();
        }
        /// <summary>
        /// 通讯设置
        /// </summary>
        private void CommunicationParamSetting()
        {
            // Opens the settings dialog prefilled from the current configuration, or with defaults
            // when none exists. On OK a new configuration replaces the old one and the scanner
            // instance is recreated. The settings are then saved without touching the stored DUT
            // model.
            CommunicationConfiguration commConfig = (UUTPanel as PressureScannerTestPanelViewModel).DUTCommunicationConfig;
            PressureScannerCommunicationParamSettingViewModel viewModel;
            if (commConfig != null)
            {
                viewModel = new PressureScannerCommunicationParamSettingViewModel(commConfig.CommunicationMode, commConfig.IPAddress, commConfig.Port, commConfig.SerialPort, commConfig.SerialPortConfig);
            }
            else
            {
                viewModel = new PressureScannerCommunicationParamSettingViewModel();
            }

            var dialogResult = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_TestProgram_PressureScannerCommParamSettingView", viewModel, TestProgramViewModel.View, TestProgramViewModel.MyWindow);
            if (dialogResult.HasValue && dialogResult.Value)
            {
                (UUTPanel as PressureScannerTestPanelViewModel).DUTCommunicationConfig = new CommunicationConfiguration
                {
                    CommunicationMode = viewModel.SelectedCommunicationMode,
                    IPAddress = viewModel.IPAddress,
                    Port = viewModel.Port,
                    SerialPort = viewModel.SelectedSerialPort,
                    SerialPortConfig = viewModel.SerialPortParam
                };

                (UUTPanel as PressureScannerTestPanelViewModel).CreateWorkingPressureScannerInstance();
                SaveCommunicationConfig(null, (UUTPanel as PressureScannerTestPanelViewModel).DUTCommunicationConfig);
            }
        }
        #endregion
    }
}
