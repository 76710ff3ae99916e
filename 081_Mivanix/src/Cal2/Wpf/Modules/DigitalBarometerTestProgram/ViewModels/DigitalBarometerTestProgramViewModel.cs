using Cal2.Core.Extensions;
using Cal2.DataAccess;
using Cal2.Device.Base;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Pressure;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DomainModel.TestConfiguration.ViewModels;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.MeasureValue;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.BarometerTestProgram.Domain;
using Cal2.Wpf.Modules.BarometerTestProgram.ViewModels;
using Cal2.Wpf.Modules.BarometerTestProgram.Views;
using Cal2.Wpf.Modules.BaseData.ViewModels;
using Cal2.Wpf.Modules.DataCenter.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.TestSolutions.ViewModels;
using Cal2.Wpf.Modules.UUT.Entities;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using Selbera.Domain;
using Unit = Cal2.MetrologyBase.Unit;
using UnitConverter = Cal2.MetrologyBase.UnitConverter;

namespace Cal2.Wpf.Modules.DigitalBarometerTestProgram.ViewModels
{
    /// <summary>
    /// NonShared makes the MEF container build a new instance for each import, so panels,
    /// ProgramStatus and the worker threads below belong to one test program window and are not
    /// shared with another.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2_JJG1084_2013_DigitalBarometerTestProgramVM")]
    public class DigitalBarometerTestProgramViewModel : PressureTestProgramBaseViewModel
    {
        /// <summary>
        /// Base of the acceptance band used in adjustment: 5 % of this pressure, converted to the
        /// unit in use, is the largest allowed gap between reference and barometer reading. In kPa
        /// that is 110 × 0.05 = 5.5; ReadUUTLiveData_Adjustment uses it for the reading colour and
        /// ValidateUserCalibrationData for the save check.
        /// </summary>
        private const double ADJUSTMENT_HIGHTPOINT_KPA = 110;

        #region ctor

        /// <summary>
        /// Read from the product info on every access. When true, the scan button is hidden, the
        /// TDAP component is not loaded, stations get communication configs and background
        /// connections, InitializeUUTReadingDevice opens nothing, and ReadUUTLiveData does not
        /// query barometer pressure.
        /// </summary>
        public bool IsMeteorologicalVersion => ACalProductInfo.IsPressureMet;
        /// <summary>
        /// 初始化一个 <see cref="DigitalBarometerTestProgramViewModel" /> 类型的新实例。
        /// </summary>
        public DigitalBarometerTestProgramViewModel()
        {

            // Default view key; InitializeTestProgram swaps it for the station view key in station
            // mode, so View only has its final value after initialization has run.
            _View = "Cal2UI_PressureTestProgram_DigitalBarometerTestProgramView";
			
            // Scanning is offered only outside the meteorological version, which matches ScanUUT
            // being the route that fills panels from detected devices.
            this.IsShowScanUUTButton = !IsMeteorologicalVersion;
            
            // The TDAP component is loaded with the given numeric identifier only outside the
            // meteorological version; TDAP panels then receive readings through
            // TDAPDevice_LiveDatasChanged.
            if (!IsMeteorologicalVersion) LoadTDAPComponent(1001210);
            
            this.AutoAdjustmentEnabled = true;
            // The command hands the bound panel to RestoreAdjustmentData, which ignores anything
            // that is not a DigitalBarometerTestPanelViewModel.
            this.RestoreAdjustmentDataCommand = new DelegateCommand<UUTTestPanelViewModelBase>(RestoreAdjustmentData);
        }
        #endregion ctor

        #region 属性

        /// <summary>
        /// Backing field for View; written by the constructor and, in station mode, by
        /// InitializeTestProgram.
        /// </summary>
        private string _View;
        public override string View { get { return _View; } }

        /// <summary>
        /// Kept in step with the panel collection by UUTTestPanels_CollectionChanged: true whenever
        /// at least one panel exists.
        /// </summary>
        private bool _IsShowDUTTestPanel;
        public bool IsShowDUTTestPanel
        {
            get { return _IsShowDUTTestPanel; }
            set { this.SetPropertyValue(ref _IsShowDUTTestPanel, value, () => this.IsShowDUTTestPanel); }
        }

        /// <summary>
        /// 第一个待检仪表UI
        /// </summary>
        private DigitalBarometerTestPanelViewModel _DUTTestPanel;
        /// <summary>
        /// Always the first entry of UUTTestPanels, or null when there are none (see
        /// UUTTestPanels_CollectionChanged). CalibrationProcess attaches the profile to this
        /// panel's test data.
        /// </summary>
        public DigitalBarometerTestPanelViewModel DUTTestPanel
        {
            get { return _DUTTestPanel; }
            set
            {
                this.SetPropertyValue(ref _DUTTestPanel, value, () => this.DUTTestPanel);
            }
        }

        /// <summary>
        /// Updated at the start of each stroke in CalibratePointsForCurrentCycle; the
        /// completed-point flags on each set point are derived from it.
        /// </summary>
        private TestStroke _CurrStroke = TestStroke.Asc;
        /// <summary>
        /// 当前标定行程
        /// </summary>
        public TestStroke CurrStroke
        {
            get { return _CurrStroke; }
            set { this.SetPropertyValue(ref _CurrStroke, value, () => this.CurrStroke); }
        }

        /// <summary>
        /// Set from the profile's point count when calibration starts.
        /// </summary>
        private int _PointCount = 0;
        /// <summary>
        /// 点数
        /// </summary>
        public int PointCount
        {
            get { return _PointCount; }
            set
            {
                // Only when SetPropertyValue reports an actual change are the two navigation
                // properties re-announced; their backing fields are changed inside the point loop
                // without notification, so this is one of the moments bound buttons re-query them.
                if (this.SetPropertyValue(ref _PointCount, value, () => this.PointCount))
                {
                    this.RaisePropertyChanged("CanCalPreviousPoint");
                    this.RaisePropertyChanged("CanCalNextPoint");
                }
            }
        }

        /// <summary>
        /// Written by CalibratePointsForCurrentCycle for the current position; exposed only through
        /// the status-gated getter below.
        /// </summary>
        private bool _CanCalPreviousPoint = false;
        /// <summary>
        /// Reports the backing field only while the program is calibrating, in over-pressure or
        /// collecting data; in every other status stepping back is disabled.
        /// </summary>
        public override bool CanCalPreviousPoint { get { return (base.ProgramStatus == TestProgramStatus.Calibrating || ProgramStatus == TestProgramStatus.OverPressure || base.ProgramStatus == TestProgramStatus.CollectingData) ? _CanCalPreviousPoint : false; } }

        private bool _CanCalNextPoint = false;
        /// <summary>
        /// Same status gate as CanCalPreviousPoint, plus a profile with at least two points; with a
        /// single point there is nowhere to advance to.
        /// </summary>
        public override bool CanCalNextPoint { get { return (base.ProgramStatus == TestProgramStatus.Calibrating || ProgramStatus == TestProgramStatus.OverPressure || base.ProgramStatus == TestProgramStatus.CollectingData) ? (CalibrationProfile != null && CalibrationProfile.Points != null && CalibrationProfile.Points.Count >= 2 && _CanCalNextPoint) : false; } }

        /// <summary>
        /// Chosen from the test solution by GetWorkingSolutionDevice for every set point;
        /// VentTemperatureCalBox uses whatever device is stored here at the moment it runs.
        /// </summary>
        private ConfigurableDevice _WorkingAneroidBarometerCalibrationBox = null;
        public ConfigurableDevice WorkingAneroidBarometerCalibrationBox
        {
            get { return _WorkingAneroidBarometerCalibrationBox; }
            set { this.SetPropertyValue(ref _WorkingAneroidBarometerCalibrationBox, value, () => WorkingAneroidBarometerCalibrationBox); }
        }

        /// <summary>
        /// 还原调试数据命令
        /// </summary>
        public IDelegateCommand RestoreAdjustmentDataCommand { get; private set; }

        /// <summary>
        /// 关闭标定数据历史信息命令
        /// </summary>
        public IDelegateCommand CloseCalDataLastTimeInfoCommand { get; private set; }
        #endregion 属性

        #region 成员

        /// <summary>
        /// Status captured by EnterAdjustmentMode and put back by ExitAdjustmentMode in its finally
        /// block, so leaving adjustment returns the program to where it was.
        /// </summary>
        private TestProgramStatus _StateBeforEnterAdjustmentMode = TestProgramStatus.NoStartup;

        /// <summary>
        /// Created fresh by each CalibrationProcess run with a 100 ms interval, started when
        /// collection of a point begins on TDAP-capable setups, and stopped after the point's
        /// values are stored.
        /// </summary>
        protected System.Timers.Timer updateUUTLiveDataValidityTimerThread;

        /// <summary>
        /// Cut-off for TDAP freshness: set to the current time when collection of a point begins,
        /// and a TDAP reading counts only if its LiveDataTime is later. A reading stamped before
        /// that moment is treated as left over from the previous point.
        /// </summary>
        private DateTime liveDataLimitTime;

        /// <summary>
        /// 初始化测试程序。
        /// </summary>
        public override void InitializeTestProgram()
        {
            // Station mode is chosen only when the configuration is not the traditional model and
            // its standard is JJG; a null configuration makes the null-conditional comparison
            // false and keeps single mode. This must happen before the base call so base
            // initialization sees IsSupportStation, StationSetting and the station view key.
            if (this.TestConfiguration?.UsingTraditionalModel == false && this.TestConfiguration?.Configuration?.StandardType == IndustryStandardType.JJG)
            {
                this.IsSupportStation = true;
                this.StationSetting = new DigitalBarometerStationModeConfigViewModel(this.TestConfiguration);
                this.IsPerformAdjustmentBuiness = this.StationSetting.IsPerformAdjustment;
                _View = "Cal2UI_PressureTestProgram_DigitalBarometerTestProgramStationView";
            }

            // Runs after the station decision so the base class builds stations or single panels
            // according to the flags set above.
            base.InitializeTestProgram();
        }

        /// <summary>
        /// 弹出数据中心。
        /// </summary>
        public override void OpenDataCenter()
        {
            // Opens the data center filtered to the configured UUT type, owned by this window.
            SpecifyUUTDataCenterViewModel spDcVm = new SpecifyUUTDataCenterViewModel(base.TestConfiguration.UUTType);
            ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_DataProgram_SpecifyUUTDataCenterView", spDcVm, this.View, base.MyWindow);
        }

        /// <summary>
        /// 获得待检字段的可见性。
        /// </summary>
        /// <returns></returns>
        public override StationSelectionDUTFieldVisibilityState GetDUTFieldVisibility()
        {
            // Fields that carry a numbering rule (consignation, sample, DUT, factory and reserve
            // numbers) are visible only if both the field setting and the global numbering setting
            // are on; customer, name, manufacturer and model follow the field setting alone.
            return new StationSelectionDUTFieldVisibilityState()
            {
                ConsignationNoVisibility = DUTFiledSetting.Instance.ConsignationNoVisibility && GlobalParam.Instance.ConsignationNoSetting.IsUsing,
                SampleNoVisibility = DUTFiledSetting.Instance.SampleNoVisibility && GlobalParam.Instance.SampleNoSetting.IsUsing,
                DUTNoVisibility = DUTFiledSetting.Instance.DUTNoVisibility && GlobalParam.Instance.DUTNoSetting.IsUsing,
                CustomerVisibility = DUTFiledSetting.Instance.CustomerVisibility,
                DUTNameVisibility = DUTFiledSetting.Instance.DUTNameVisibility,
                FactoryNoVisibility = DUTFiledSetting.Instance.FactoryNoVisibility && GlobalParam.Instance.FactoryNoSetting.IsUsing,
                ManufacturerVisibility = DUTFiledSetting.Instance.ManufacturerVisibility,
                DUTModelVisibility = DUTFiledSetting.Instance.DUTModelVisibility,
                ReserveNoOneVisibility = DUTFiledSetting.Instance.ReserveNoOneVisibility && GlobalParam.Instance.ReserveNoOneSetting.IsUsing,
                ReserveNoTwoVisibility = DUTFiledSetting.Instance.ReserveNoTwoVisibility && GlobalParam.Instance.ReserveNoTwoSetting.IsUsing
            };
        }

        /// <summary>
        /// 业务类型选择后执行
        /// </summary>
        protected override void OnBusinessTypeChecked(object param)
        {
            // Any parameter that is not a BusinessType is ignored, leaving the current business
            // type unchanged.
            if (param is BusinessType)
            {
                BusinessType businessType = (BusinessType)param;
                this.BusinessType = businessType;
                // Persists the type ID under section BusinessType, key Type, in the digital
                // barometer calibration config file so the choice can be restored later.
                INIFile.WriteINIValue(Path.Combine(Cal2FileSystem.Instance.CalibrationConfigPath, "DigitalBarometerCalibrationConfig.ini"), "BusinessType", "Type", this.BusinessType.TypeID.ToString());
            }
        }

        /// <summary>
        /// 创建压力台配置的 <see cref="PressureStationModeConfigBaseViewModel" /> 类型的对象。
        /// </summary>
        /// <returns>压力台配置的 <see cref="PressureStationModeConfigBaseViewModel" /> 类型的对象。</returns>
        protected override PressureStationModeConfigBaseViewModel CreatePressureStationModeConfigVm()
        {
            // Both this factory and InitializeTestProgram build the digital barometer variant of
            // the station settings, so station mode always works with
            // DigitalBarometerStationModeConfigViewModel.
            return new DigitalBarometerStationModeConfigViewModel(base.TestConfiguration);
        }

        /// <summary>
        /// 初始化一个 <see cref="PressureTestProgramStationViewModel" /> 的新实例。
        /// </summary>
        /// <param name="autoReader">自动读取实例。</param>
        /// <returns>指定的 <see cref="PressureTestProgramStationViewModel" /> 对象。</returns>
        protected override PressureTestProgramStationViewModel CreateStation(AutoReaderViewModel autoReader)
        {
            // The one-argument constructor is used when no auto reader is supplied; otherwise the
            // reader is passed through to the station.
            if (autoReader == null)
            {
                return new DigitalBarometerStationViewModel(this);
            }
            else
            {
                return new DigitalBarometerStationViewModel(this, autoReader);
            }
        }

        /// <summary>
        /// 初始化 <see cref="PressureTestProgramStationViewModel" /> 的对象。        
        /// </summary>
        /// <param name="station">需要初始化的 <see cref="PressureTestProgramStationViewModel" /> 对象。</param>
        /// <param name="stationNumber">作为站位序列号的数字。</param>
        /// <param name="isReload">是否重新加载。</param>
        protected override void InitialTestProgramStation(PressureTestProgramStationViewModel station, int stationNumber, bool isReload = false)
        {
            // Base initialization comes first so the station already has its UUT panel before the
            // meteorological settings are applied to it.
            base.InitialTestProgramStation(station, stationNumber, isReload);
            if (IsMeteorologicalVersion)
            {
                if (station != null && station.UUTPanel is DigitalBarometerTestPanelViewModel)
                {
                    if (DigitalBarometerStationSetting.Instance.StationCommunicationConfigs != null)
                    {
                        // The saved communication config is matched by station name; only the
                        // first match is used and a station with no entry keeps its current
                        // settings.
                        DigitalBarometerCommunicationConfig dbcc = DigitalBarometerStationSetting.Instance.StationCommunicationConfigs.FirstOrDefault(i => i.StationName == station.Name);

                        if (dbcc != null)
                        {
                            (station.UUTPanel as DigitalBarometerTestPanelViewModel).CurrentCommunicationDUTModel = dbcc.CommunicationDUTModel;

                            // A new config object is built from the stored name, address,
                            // communication type and port rather than handing the stored entry
                            // itself to the panel.
                            DigitalBarometerCommunicationConfig config = new DigitalBarometerCommunicationConfig()
                            {
                                StationName = dbcc.StationName,
                                IPAddress = dbcc.IPAddress,
                                CommTypeID = dbcc.CommTypeID,
                                Port = dbcc.Port
                            };

                            (station.UUTPanel as DigitalBarometerTestPanelViewModel).CurrentCommunicationConfig = config;
                        }
                    }

                    // Creating the barometer connection can block on communication, so it runs on
                    // a background thread; IsBackground lets the application exit without waiting
                    // for it.
                    Thread initWorkingDigitalBarometerThread = new Thread(() =>
                    {
                        (station.UUTPanel as DigitalBarometerTestPanelViewModel).CreateWorkingDigitalBarometer();
                    });
                    initWorkingDigitalBarometerThread.IsBackground = true;
                    initWorkingDigitalBarometerThread.Start();
                }
            }
        }

        /// <summary>
        /// 配置
        /// </summary>
        public override void OpenStationConfig()
        {
            // A fresh settings view model is built on each opening, so an earlier cancelled edit
            // does not carry over.
            base.StationSetting = this.CreatePressureStationModeConfigVm();
            if (StationSetting != null)
            {
                if (IsMeteorologicalVersion)
                {
                    // Before the dialog opens, each station's live reading is closed in parallel;
                    // a failure is logged per station so one faulty device does not stop the
                    // others from closing.
                    TestProgramStations.AsParallel().ForAll(station =>
                    {
                        try
                        {
                            (station.UUTPanel as DigitalBarometerTestPanelViewModel).CloseReadUUTLiveData();
                        }
                        catch (Exception ex)
                        {
                            Cal2Logger.Instance.Exception(ex);
                        }
                    });
                }
                // The current environment info is written to the INI file before the dialog so the
                // dialog shows the latest values.
                GlobalDAO.SaveEnvironmentInfoToIniFile(CalibrationProfile);

                // The settings are saved only when the dialog returns true; the station rebinding
                // below runs in either case.
                bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_PressureTestProgram_PressureStationModeConfigView", StationSetting, this.View, base.MyWindow);
                if (result.HasValue && result.Value)
                {
                    this.SaveStationConfig();
                }
                // Each station's panel is rebound from the settings view model; a station without
                // an entry gets a null config and the unknown-device model.
                if (IsMeteorologicalVersion)
                {
                    foreach (var station in TestProgramStations)
                    {
                        //触发模式改变事件_通讯设备用
                        (station as DigitalBarometerStationViewModel).IsTriggerModelChangedEvent = false;
                        // IsTriggerModelChangedEvent is switched off around the assignments so
                        // setting the device model does not fire the station's model-changed
                        // handling halfway through the update, and switched back on afterwards.
                        DigitalBarometerCommunicationConfig dbcc = (StationSetting as DigitalBarometerStationModeConfigViewModel).DUTCommunicationConfigInfo.FirstOrDefault(config => config.StationName == station.Name);
                        if (dbcc != null)
                        {
                            (station.UUTPanel as DigitalBarometerTestPanelViewModel).CurrentCommunicationConfig = dbcc;
                            (station.UUTPanel as DigitalBarometerTestPanelViewModel).CurrentCommunicationDUTModel = dbcc.CommunicationDUTModel;
                        }
                        else
                        {
                            (station.UUTPanel as DigitalBarometerTestPanelViewModel).CurrentCommunicationConfig = null;
                            (station.UUTPanel as DigitalBarometerTestPanelViewModel).CurrentCommunicationDUTModel = MeteorologicalDeviceHelper.UnknownDevice;
                        }
                        //触发模式改变事件_通讯设备用
                        (station as DigitalBarometerStationViewModel).IsTriggerModelChangedEvent = true;
                    }
                    // Connections are recreated for all stations one after another on a single
                    // background thread, so the UI returns as soon as the dialog closes.
                    Thread initWorkingDigitalBarometerThread = new Thread(() =>
                    {
                        foreach (var station in TestProgramStations)
                        {
                            (station.UUTPanel as DigitalBarometerTestPanelViewModel).CreateWorkingDigitalBarometer();
                        }
                    });
                    initWorkingDigitalBarometerThread.IsBackground = true;
                    initWorkingDigitalBarometerThread.Start();

                }
            }
        }

        /// <summary>
        /// Called when the manual input panel may be needed; afterwards base.IsOpenDataInputPanel
        /// decides whether it is shown.
        /// </summary>
        protected override void OpenDataInputPanel()
        {
            base.OpenDataInputPanel();
            // Starts true and is cleared by any non-TDAP panel that cannot read automatically.
            bool flag = true;
            for (int i = 0; i < UUTTestPanels.Count; i++)
            {
                DigitalBarometerTestPanelViewModel panelVm = UUTTestPanels[i] as DigitalBarometerTestPanelViewModel;
                // A panel counts as reading automatically when it has a device, a communication
                // instance, and that instance is not virtual; such panels are confirmed at once.
                if (panelVm.WorkingDigitalBarometer != null && panelVm.WorkingDigitalBarometer.CommInstance != null && !panelVm.WorkingDigitalBarometer.CommInstance.IsVirtualed)
                {
                    panelVm.IsConfirmUUTValue = true;
                }
                else if (!panelVm.IsTDAPDevice)
                {
                    flag = false;
                }

                // For TDAP panels the confirmation is recomputed: only a reading newer than
                // liveDataLimitTime confirms the panel.
                if (panelVm.IsTDAPDevice)
                {
                    panelVm.IsConfirmUUTValue = panelVm.LiveDataTime > liveDataLimitTime;
                }
            }

            // The manual input panel opens only when some non-TDAP panel has no real
            // communication. TDAP panels do not affect it.
            base.IsOpenDataInputPanel = !flag;
        }

        /// <summary>
        /// <see cref="DigitalBarometerTestProgramViewModel"/> 类型中的定制码，用以计算标定的结果。
        /// </summary>
        public override void CalibrationProcess()
        {
            // Runs the whole calibration: prepares timers, tolerances and the calibration box,
            // calibrates every cycle through CalibratePointsForCurrentCycle, optionally waits for
            // stability data, then computes errors and stamps finish times. UserException ends it
            // silently; other exceptions are logged only while the program is not already
            // finishing or stopping.
            try
            {
                this.ProgramStatus = TestProgramStatus.Calibrating;

                // A new timer is created and wired on every run but not started; it is started per
                // point only when TDAP scanning is supported.
                updateUUTLiveDataValidityTimerThread = new System.Timers.Timer() { Interval = 100 };
                this.updateUUTLiveDataValidityTimerThread.Elapsed += UpdateUUTLiveDataValidityTimerThread_Elapsed;

                this.IsOpenCycleStabilityDataPanel = false;
                PressureCalibrationProfile profile = this.CalibrationProfile;
                base.IsOpenCycleStabilityDataPanel = false;
                base.IsShowSetPointControlToolbar = base.IsShowDUTPressureControllerToolbar = false;
                // The profile is attached to the first panel's test data; this needs DUTTestPanel
                // to be set and to hold JJG1084_2013_TestData.
                JJG1084_2013_TestData data = this.DUTTestPanel.UUTTestData as JJG1084_2013_TestData;
                data.Profile = profile;
                DigitalBarometerInfo info = this.DUTTestPanel.UUTInfo as DigitalBarometerInfo;
                // Reset and then OR-ed across panels below, so the profile checks stability if at
                // least one panel requires it.
                profile.IsCheckStability = false;
                // Runs before the per-panel timers start so previous calibration data is already
                // in place when the points begin.
                this.AutoEnterCalibrationDataLastTime();
                for (int i = 0; i < UUTTestPanels.Count; i++)
                {
                    JJG1084_2013_TestData item = UUTTestPanels[i].UUTTestData as JJG1084_2013_TestData;
                    item.InitializeTestTimer();

                    // Example: three panels with IsCheckStability false, true, false leave
                    // profile.IsCheckStability true.
                    profile.IsCheckStability = (profile.IsCheckStability || item.IsCheckStability);
                }

                // Tolerances are computed once per panel before any point is measured, since the
                // wait loops read them through GetTolerance.
                foreach (DigitalBarometerTestPanelViewModel item in UUTTestPanels)
                {
                    (item.UUTTestData as JJG1084_2013_TestData).CalculateTolerance();
                }

                // The calibration box is set with false before the points and with true at the end
                // and when stopping; the return value is not used here.
                this.VentTemperatureCalBox(false);

                this.ProgramStatus = TestProgramStatus.Calibrating;
                base.IsShowSetPointControlToolbar = true;
                base.IsExpandPressureControllerPanel = true;
                // Cycle and point counts come from the profile; setting PointCount also refreshes
                // the navigation buttons.
                this.CycleCount = profile.Cycles;                
                this.PointCount = profile.Points.Count;
                // Pause and stop are checked before and after each cycle; a stop request returns
                // at once and skips the error calculation and finish stamping below.
                for (int cycleIndex = 0; cycleIndex < CycleCount; cycleIndex++)
                {
                    if (this.ProgramStatus == TestProgramStatus.Pausing) this.SetPauseStatus();
                    if (this.ProgramStatus == TestProgramStatus.Stopping) return;
                    // CycleIndex is 1-based for display and the result slots are indexed with
                    // CycleIndex − 1; PointIndex −1 means no point is active yet.
                    this.CycleIndex = cycleIndex + 1;
                    this.PointIndex = -1;

                    // Compound range with ascending points and more than one negative point:
                    // calibrated in two slices. Example with NegativeSetPointNumber 3 and 8
                    // points: first (1, 0), where PointIndex = start − position gives points 1
                    // then 0; then (2, 7), giving points 2 to 7.
                    if (profile.Range.RangeType == PressureRangeType.Compound && profile.isPointsInAscOrder() && profile.NegativeSetPointNumber > 1)
                    {
                        this.CalibratePointsForCurrentCycle(profile.NegativeSetPointNumber - 2, 0);
                        this.CalibratePointsForCurrentCycle(profile.NegativeSetPointNumber - 1, profile.Points.Count - 1);
                    }
                    else
                    {
                        // Otherwise the whole profile is one slice from the first to the last
                        // point.
                        this.CalibratePointsForCurrentCycle(0, profile.Points.Count - 1);
                    }
                    if (this.ProgramStatus == TestProgramStatus.Pausing) this.SetPauseStatus();
                    if (this.ProgramStatus == TestProgramStatus.Stopping) return;
                }

                // Only runs when some panel still lacks latest-cycle stability data; the
                // cycle-stability panel is opened and the loop waits until
                // ConfirmStabilityLatestCycleData closes it.
                if (profile.IsCheckStability && this.GetIsExistGaugeNeedCheckStability())
                {
                    this.IsOpenDataInputPanel = false;
                    this.IsOpenCycleStabilityDataPanel = true;
                    // Stopping returns without computing errors; Pausing leaves the wait early and
                    // continues with the error calculation.
                    do
                    {
                        if (this.ProgramStatus == TestProgramStatus.Stopping) return;
                        if (this.ProgramStatus == TestProgramStatus.Pausing)
                        {
                            break;
                        }
                        DispatcherSleeper.Sleep(0.1);
                    } while (this.IsOpenCycleStabilityDataPanel);
                }
                // Measurement errors are computed only after every cycle and the optional
                // stability step have filled the results.
                foreach (DigitalBarometerTestPanelViewModel item in UUTTestPanels)
                {
                    (item.UUTTestData as JJG1084_2013_TestData).CalculateMeasurementError(new StringBuilder());
                }

                //计时结束。
                for (int i = 0; i < UUTTestPanels.Count; i++)
                {
                    JJG1084_2013_TestData item = UUTTestPanels[i].UUTTestData as JJG1084_2013_TestData;
                    item.FinishTestDate = DateTime.Now;
                }

                // Finished is set before the box is set with true, so a failure in that last call
                // no longer changes the outcome.
                this.ProgramStatus = TestProgramStatus.Finished;
                this.VentTemperatureCalBox(true);
            }
            catch (UserException)
            {
            }
            catch (Exception ex)
            {
                // Exceptions raised while the program is already finished, stopped or stopping are
                // expected side effects of shutting down and are not logged.
                if (base.ProgramStatus != TestProgramStatus.Finished && base.ProgramStatus != TestProgramStatus.Stopped && base.ProgramStatus != TestProgramStatus.Stopping)

                    Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// 停止标定程序。
        /// </summary>
        public override void OnStoppingCalibration()
        {
            // The calibration box is set with true before the base stop logic runs.
            this.VentTemperatureCalBox(true);
            base.OnStoppingCalibration();
        }

        /// <summary>
        /// 对每一个循环压力点进行标定。
        /// </summary>
        /// <param name="startPointIndex">开始标定点的索引。</param>
        /// <param name="endpointIndex">终止标定点的索引。</param>
        private void CalibratePointsForCurrentCycle(int startPointIndex, int endpointIndex)
        {
            // Calibrates one slice of points, first in the ascending and then in the descending
            // stroke. For each point it sets the controller, waits for stability, collects
            // readings, stores them for the current cycle and may re-do, skip or step back
            // depending on ProgramStatus changes made by user commands.
            if (this.ProgramStatus == TestProgramStatus.Pausing) this.SetPauseStatus();
            if (this.ProgramStatus == TestProgramStatus.Stopping) return;

            // True only when every panel has a real, non-virtual barometer connection; in that
            // case the stability wait below keeps waiting until the manual input panel is open.
            bool flag1 = true;
            for (int i = 0; i < UUTTestPanels.Count; i++)
            {
                DigitalBarometerTestPanelViewModel panelVm = UUTTestPanels[i] as DigitalBarometerTestPanelViewModel;
                if (!(panelVm.WorkingDigitalBarometer != null && panelVm.WorkingDigitalBarometer.CommInstance != null) || panelVm.WorkingDigitalBarometer.CommInstance.IsVirtualed)
                {
                    flag1 = false;
                }
            }

            PressureCalibrationProfile profile = CalibrationProfile;

            // GetPoints gives the slice for this pass; a null slice ends the pass without touching
            // the results.
            ObservableCollection<CalibrationPointInfo> points = profile.GetPoints(startPointIndex, endpointIndex);
            if (points == null) return;
            // The ascending stroke always runs before the descending one within the same slice.
            TestStroke[] strokes = new TestStroke[2] { TestStroke.Asc, TestStroke.Desc };
            for (int strokeIndex = 0; strokeIndex < strokes.Length; strokeIndex++)
            {
                TestStroke stroke = strokes[strokeIndex];
                this.CurrStroke = stroke;
                // i counts visits (1 to points.Count) and pInfoIndex is the position in the slice;
                // the descending stroke starts at points.Count so the first decrement lands on the
                // last point. PointIndex follows from the position: start 2, end 7, position 0
                // gives point 2; start 1, end 0, position 1 gives point 0.
                int i = 0;
                int pInfoIndex = -1;
                if (stroke == TestStroke.Desc) pInfoIndex = points.Count;
                // Navigation commands move both counters by hand (one back to repeat, two back to
                // go to the previous point) and then continue, so this loop can visit a point more
                // than once.
                while ((++i) <= points.Count)
                {
                    // Example for ascending with 4 points: at position 0 previous is false and
                    // next true; at position 3 previous is true and next still true because 3 < 4.
                    if (stroke == TestStroke.Asc)
                    {
                        pInfoIndex++;
                        this._CanCalPreviousPoint = pInfoIndex > 0;
                        this._CanCalNextPoint = pInfoIndex < points.Count;
                    }
                    else
                    {
                        // When descending values default to ascending ones, the whole descending
                        // stroke is skipped because the ascending collection already copied its
                        // values into the descending fields.
                        if (DefaultDescEqualAsc)
                        {
                            break;
                        }
                        // Descending mirror: at position 3 of 4 previous is false (3 < 3 fails)
                        // and next is true.
                        pInfoIndex--;
                        this._CanCalPreviousPoint = pInfoIndex < points.Count - 1;
                        this._CanCalNextPoint = pInfoIndex >= 0;
                    }

                    //当前压力点索引。
                    this.PointIndex = startPointIndex > endpointIndex ? startPointIndex - pInfoIndex : pInfoIndex + startPointIndex;

                    //上一个点是负的，就不用回空了。
                    if (stroke == TestStroke.Desc && i == 1 && (!CalibrationProfile.IsOverPressure || points[pInfoIndex].SetPoint < 0) && base.ProgramStatus != TestProgramStatus.CalPreviousPoint)
                    {
                        // At the first descending visit, i.e. the top point just measured on the
                        // way up, no new measurement is taken unless the profile is over-pressure
                        // with a positive set point or the user is stepping back; the ascending
                        // reference and reading are copied into the descending fields and the
                        // point is stamped finished.
                        for (int j = 0; j < UUTTestPanels.Count; j++)
                        {
                            RoundTripDigitalBarometerSetPointData result = (UUTTestPanels[j].UUTTestData as JJG1084_2013_TestData).SetPointResult[this.PointIndex].GetSetPointData(CycleIndex - 1);
                            result.DescRefValue = result.AscRefValue;
                            result.DescUUTValue = result.AscUUTValue;
                            result.FinishTestDate = DateTime.Now;
                        }
                    }
                    else
                    {

                        // Normal path for a point: check pause and stop before changing any device
                        // state.
                        if (this.ProgramStatus == TestProgramStatus.Pausing) this.SetPauseStatus();
                        if (this.ProgramStatus == TestProgramStatus.Stopping) return;
                        // When the controller judges stability, a real controller closes the
                        // manual input panel; without one, a real reference closes it only if
                        // every barometer also communicates.
                        if (!profile.IsReferenceJudgeStable)
                        {
                            if (WorkingPressureController != null && WorkingPressureController.CommInstance != null && !WorkingPressureController.CommInstance.IsVirtualed)
                            {
                                this.IsOpenDataInputPanel = false;
                            }
                            else if (WorkingReference != null && WorkingReference.CommInstance != null && !WorkingReference.CommInstance.IsVirtualed)
                            {
                                // Any panel without a real barometer connection keeps the input
                                // panel available, since its reading must be typed in.
                                bool flag = true;
                                for (int j = 0; j < UUTTestPanels.Count; j++)
                                {
                                    DigitalBarometerTestPanelViewModel panelVm = UUTTestPanels[j] as DigitalBarometerTestPanelViewModel;
                                    if (panelVm.WorkingDigitalBarometer == null || panelVm.WorkingDigitalBarometer.CommInstance == null || panelVm.WorkingDigitalBarometer.CommInstance.IsVirtualed)
                                    {
                                        flag = false;
                                        break;
                                    }
                                }

                                if (flag) this.IsOpenDataInputPanel = false;
                            }
                        }
                        else
                        {
                            //标准表通讯起来了
                            if (WorkingReference != null && WorkingReference.CommInstance != null && !WorkingReference.CommInstance.IsVirtualed)
                            {
                                // When the reference judges stability, a real reference alone is
                                // enough to close the manual input panel.
                                this.IsOpenDataInputPanel = false;
                            }
                        }

                        // Control and stability flags are reset so the wait loops below only react
                        // to states reported for this point.
                        this.PressureControllerControlState = false;
                        this.PressureControllerStableState = false;
                        this.ProgramStatus = TestProgramStatus.Calibrating;
                        this.CurrentSetPoint = points[pInfoIndex];
                        // The manual control value is the set point plus the configured offset;
                        // set point 1000 with offset 0.5 gives 1000.5.
                        this.ManualControlPressureValue = this.CurrentSetPoint.SetPoint + this.ManualControlPressureDiff;
                        this.IsShowManualControlPressurePanel = false;

                        // Counter reset for this point before the panels are prepared.
                        this.testPointCount = 0;
                        for (int j = 0; j < UUTTestPanels.Count; j++)
                        {
                            // Focus on the data input text box must be set on the UI thread, so it
                            // is marshalled through the dispatcher; the window type decides which
                            // view's controls are used.
                            base.DispatcherInvoke(new Action(() =>
                            {
                                if (this.MyWindow is DigitalBarometerTestProgramView)
                                {
                                    var barometserView = this.MyWindow as DigitalBarometerTestProgramView;
                                    barometserView.ucCalDataInput.TxtDataInputPanelFocus.Focus();
                                    FocusManager.SetFocusedElement(barometserView.DataInputFlyout, barometserView.ucCalDataInput.TxtDataInputPanelFocus);
                                }
                                else
                                {
                                    var barometerView = this.MyWindow as DigitalBarometerTestProgramStationView;
                                    if (barometerView != null)
                                    {
                                        barometerView.ucCalDataInput.TxtDataInputPanelFocus.Focus();
                                        FocusManager.SetFocusedElement(barometerView.DataInputFlyout, barometerView.ucCalDataInput.TxtDataInputPanelFocus);
                                    }
                                }
                            }));

                            // Every panel starts unconfirmed; non-TDAP panels get the set point as
                            // a placeholder reading, while TDAP panels wait for their live data
                            // event.
                            UUTTestPanels[j].IsConfirmUUTValue = false;
                            if (UUTTestPanels[j].IsTDAPDevice)
                            {

                            }
                            else
                            {
                                UUTTestPanels[j].UUTValue = this.CurrentSetPoint.SetPoint;
                                Cal2Logger.Instance.Debug(string.Format("{0}={1}", j, UUTTestPanels[j].UUTValue));
                            }

                        }

                        // Marks per panel which set point is being calibrated and which are done
                        // in this cycle and stroke, then reassigns the test data so the panel
                        // refreshes.
                        for (int j = 0; j < UUTTestPanels.Count; j++)
                        {
                            JJG1084_2013_TestData data = UUTTestPanels[j].UUTTestData as JJG1084_2013_TestData;
                            if (data != null)
                            {
                                for (int m = 0; m < data.SetPointResult.Count; m++)
                                {
                                    //当前正在标定的压力点。
                                    if (m == this.PointIndex) data.SetPointResult[m].IsCalibrating = true;
                                    else data.SetPointResult[m].IsCalibrating = false;
                                    //是否完成了标定。
                                    if (CurrStroke == TestStroke.Asc) //这里标志完成的是在上升的过程中
                                    {
                                        // Ascending: points below the current index are complete;
                                        // with PointIndex 3, points 0, 1 and 2 are marked done.
                                        if (m < this.PointIndex) data.SetPointResult[m].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = true;
                                        else data.SetPointResult[m].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                                    }
                                    else if (CurrStroke == TestStroke.Desc)
                                    {
                                        // Descending: points above the current index are complete;
                                        // with PointIndex 3 of 6, points 4 and 5 are marked done.
                                        if (m > this.PointIndex) data.SetPointResult[m].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = true;
                                        else data.SetPointResult[m].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                                    }
                                    else data.SetPointResult[m].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                                }
                                UUTTestPanels[j].UUTTestData = data;
                            }

                            // The panel's selected data points at the current set point; on the
                            // way up its start time is stamped and any earlier finish time
                            // cleared.
                            UUTTestPanels[j].SelectedPressureSetPointData = data.SetPointResult[this.PointIndex];
                            if (stroke == TestStroke.Asc)
                            {
                                UUTTestPanels[j].SelectedPressureSetPointData.StartTestDate = DateTime.Now;
                                UUTTestPanels[j].SelectedPressureSetPointData.FinishTestDate = null;
                            }
                        }

                        // Devices are chosen per set point, because the solution can assign
                        // different controllers, references or calibration boxes to different
                        // pressures.
                        this.GetWorkingSolutionDevice(this.CurrentSetPoint);

                        // With a virtual reference there is nothing to read, so the set point in
                        // its own unit becomes the reference pressure.
                        if (WorkingReference != null && WorkingReference.CommInstance != null && WorkingReference.CommInstance.IsVirtualed)
                        {
                            RealReferencePressure = new Pressure(CurrentSetPoint.SetPoint, this.CurrentSetPoint.Unit);
                        }

                        // Only a real controller is commanded; the target is expressed in the
                        // profile range unit.
                        if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed)
                        {
                            Pressure targetPressure = new Pressure(CurrentSetPoint.SetPoint, profile.Range.Unit.Name);
                            try
                            {
                                this.SetTargetPressure(targetPressure);
                            }
                            catch (PressureControllerSetPressureException ex)
                            {
                                // A set point outside the controller's range asks the user: Yes
                                // skips to the next loop pass without collecting this point, No
                                // returns from this pass. Any other controller failure is rethrown
                                // to CalibrationProcess.
                                switch (ex.ExceptionType)
                                {
                                    case PressureControllerSetPressureException.ControlExceptionType.BeyondSetPointRange:
                                        MessageBoxResult result = MessageBoxResult.None;
                                        base.DispatcherInvoke(new Action(() =>
                                       {
                                           string str = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SETPOINTFLOWOUTSKIP");
                                           result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), str);
                                       }));
                                        if (result == MessageBoxResult.Yes)
                                            continue;
                                        else
                                            return;
                                }
                                throw ex;
                            }
                            // After a one-second settle, one live reading is taken and its
                            // pressure converted to the range unit so the wait loops compare like
                            // with like.
                            Thread.Sleep(1000);

                            PressureControllerMeasureValue pcvalue = (WorkingPressureController.CommInstance as IPressureController).GetPressureControllerLiveData();
                            pcvalue.CurrentPressure = new Pressure(UnitConverter.TransferUnit(pcvalue.CurrentPressure.P, pcvalue.CurrentPressure.Unit, profile.Range.Unit), profile.Range.Unit.Name);
                            this.RealControllerValue = pcvalue;
                        }

                        // Scans every panel's tolerance at this set point for the smallest and
                        // largest; with tolerances 0.3 and 0.5, min is 0.3 (stability check) and
                        // max is 0.5 (closeness check). NaN marks "not set yet"; range ends as the
                        // last panel's range.
                        double minTolerance = double.NaN;
                        double maxTolerance = double.NaN;
                        PressureRange range = PressureRange.Empty;
                        for (int j = 0; j < UUTTestPanels.Count; j++)
                        {
                            DigitalBarometerInfo info = UUTTestPanels[j].UUTInfo as DigitalBarometerInfo;
                            range = info.Range;
                            double t = info.GetTolerance(this.CurrentSetPoint.SetPoint, double.NaN);
                            if (double.IsNaN(minTolerance) || minTolerance > t)
                                minTolerance = t;
                            if (double.IsNaN(maxTolerance) || maxTolerance < t)
                                maxTolerance = t;
                        }

                        //等待压力稳定。					
                        bool shouldConfirmDataInput = false;
                        // Set when stability is lost during the post-stability delay; the do loop
                        // then goes back to waiting for stability.
                        bool tooLog = false;
                        do
                        {
                            // Controller-judged stability: needs at least three consecutive stable
                            // polls. Example: stable, stable, unstable, stable, stable, stable
                            // counts 1, 2, 0, 1, 2, 3 and exits at the sixth.
                            if (profile.IsReferenceJudgeStable == false)
                            {
                                //如果压力控制器存在，但不是虚拟的，就根据压力控制器的压力稳定状态。
                                if (WorkingPressureController != null && WorkingPressureController.CommInstance != null && !WorkingPressureController.CommInstance.IsVirtualed)
                                {
                                    // Next point or collect data requested by the user leaves the
                                    // wait and forces collection; pause, redo and previous leave
                                    // it so the navigation code below can act.
                                    int userEqualStableCount = 0;
                                    do
                                    {
                                        if (this.ProgramStatus == TestProgramStatus.Stopping) return;
                                        if (this.ProgramStatus == TestProgramStatus.CalNextPoint || this.ProgramStatus == TestProgramStatus.CollectingData)
                                        {
                                            shouldConfirmDataInput = true;
                                            break;
                                        }

                                        if (this.ProgramStatus == TestProgramStatus.Pausing || this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint || this.ProgramStatus == TestProgramStatus.CalPreviousPoint) break;

                                        DispatcherSleeper.Sleep(0.1);

                                        // Missing or faulted controller readings are skipped
                                        // without touching the stable counter.
                                        if (RealControllerValue == null) continue;
                                        if (RealControllerValue.IsFault) continue;

                                        if (RealControllerValue.ControlMode == PressureControlMode.Control || RealControllerValue.ControlMode == PressureControlMode.Control)
                                            this.PressureControllerControlState = true;
                                        if (RealControllerValue.StableState == false) userEqualStableCount = 0;
                                        else userEqualStableCount++;

                                        this.PressureControllerStableState = RealControllerValue.StableState;
                                    }
                                    while (!(RealControllerValue != null && RealControllerValue.StableState && userEqualStableCount >= 3));
                                }
                            }
                            else
                            {
                                // Reference-judged stability: the reading window is the range span
                                // times the stability percentage; span 1000 with parameter 0.05
                                // gives 1000 × 0.0005 = 0.5. A new DataCollector per point also
                                // carries the sample limit and collection time.
                                if (WorkingReference != null && WorkingReference.CommInstance != null && !WorkingReference.CommInstance.IsVirtualed)
                                {
                                    double instStableRange = range.GetSpan() * (profile.StabilityParameter * 0.01);	//转换之后的瞬时稳定的范围。
                                    this.BalanceInstance = new DataCollector(instStableRange, profile.LimitDataSize, new TimeSpan(0, 0, profile.LimitCollectionTime));
                                    do
                                    {
                                        if (this.ProgramStatus == TestProgramStatus.Stopping) return;
                                        if (this.ProgramStatus == TestProgramStatus.CalNextPoint || this.ProgramStatus == TestProgramStatus.CollectingData)
                                        {
                                            shouldConfirmDataInput = true;
                                            break;
                                        }
                                        if (this.ProgramStatus == TestProgramStatus.Pausing || this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint || this.ProgramStatus == TestProgramStatus.CalPreviousPoint) break;

                                        DispatcherSleeper.Sleep(0.1);

                                        if (RealControllerValue == null) continue;
                                        if (RealControllerValue.IsFault) continue;

                                        if (RealControllerValue.ControlMode == PressureControlMode.Control || RealControllerValue.ControlMode == PressureControlMode.Control)
                                            this.PressureControllerControlState = true;

                                        // Here stability comes from the reference judge using the
                                        // smallest tolerance, and the loop also requires the
                                        // reference to be close enough to the set point.
                                        this.PressureControllerStableState = IsStableByReferenceJudge(minTolerance);
                                    } while (!(RealControllerValue != null && PressureControllerStableState && RealControllerValue != null && IsReferencePressureCloseToCurrentSetPoint(maxTolerance)));
                                }
                            }
                            // After a stable wait with controller judging, the program holds for
                            // DelayAfterStablity seconds, polling about every 30 ms; if stability
                            // drops, tooLog sends it back to the wait. With no delay configured it
                            // only pumps dispatcher events once.
                            tooLog = false;
                            if (this.PressureControllerStableState)
                            {
                                if (profile.IsReferenceJudgeStable == false)
                                {
                                    if (GlobalParam.Instance.DelayAfterStablity > 0)
                                    {
                                        var startTime = DateTime.Now;
                                        do
                                        {
                                            if (this.ProgramStatus == TestProgramStatus.Stopping) return;
                                            if (this.ProgramStatus == TestProgramStatus.CalNextPoint || this.ProgramStatus == TestProgramStatus.CollectingData)
                                            {
                                                shouldConfirmDataInput = true;
                                                break;
                                            }
                                            if (this.ProgramStatus == TestProgramStatus.Pausing || this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint || this.ProgramStatus == TestProgramStatus.CalPreviousPoint) break;
                                            Thread.Sleep(0);
                                            Thread.Sleep(30);
                                            System.Windows.Threading.Dispatcher.CurrentDispatcher.DoEvents();
                                            if (RealControllerValue.StableState == false)
                                            {
                                                tooLog = true;
                                                this.PressureControllerStableState = RealControllerValue.StableState;
                                                break;
                                            }
                                        }
                                        while ((DateTime.Now - startTime).TotalSeconds < GlobalParam.Instance.DelayAfterStablity);
                                    }
                                    else
                                    {
                                        Thread.Sleep(0);
                                        System.Windows.Threading.Dispatcher.CurrentDispatcher.DoEvents();
                                    }
                                }
                            }
                            else
                            {
                                // Not stable: waits until the user acts. With every barometer
                                // communicating it waits for the manual input panel to open;
                                // otherwise it stops waiting when the judging device is missing or
                                // virtual, since no stable signal can come from it.
                                while (true)
                                {
                                    if (this.ProgramStatus == TestProgramStatus.CalNextPoint || this.ProgramStatus == TestProgramStatus.CollectingData)
                                    {
                                        shouldConfirmDataInput = true;
                                        break;
                                    }
                                    if (this.ProgramStatus == TestProgramStatus.Stopping || this.ProgramStatus == TestProgramStatus.Pausing || this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint || this.ProgramStatus == TestProgramStatus.CalPreviousPoint) break;

                                    if (flag1)
                                    {
                                        if (this.IsOpenDataInputPanel) break;
                                    }
                                    else
                                    {
                                        if (profile.IsReferenceJudgeStable == false)
                                        {
                                            if (WorkingPressureController == null || WorkingPressureController.CommInstance == null || WorkingPressureController.CommInstance.IsVirtualed)
                                                break;
                                        }
                                        else
                                        {
                                            if (WorkingReference == null || WorkingReference.CommInstance == null || WorkingReference.CommInstance.IsVirtualed)
                                                break;
                                        }
                                    }

                                    // Poll interval of the unstable wait.
                                    DispatcherSleeper.Sleep(0.2);
                                }
                            }
                        }
                        while (tooLog);
                        // A stop request ends the pass before any value of this point is written.
                        if (this.ProgramStatus == TestProgramStatus.Stopping) return;

                        // Pause or redo: one step back on both counters so the next loop pass
                        // returns to this same point. Ascending at position 3 becomes 2, then the
                        // loop's ++ brings it back to 3.
                        if (this.ProgramStatus == TestProgramStatus.Pausing || this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                        {
                            {
                                if (stroke == TestStroke.Asc) pInfoIndex--;
                                else pInfoIndex++;
                                i--;
                            }
                            continue;
                        }
                        else
                        {
                            // Next point falls through to collection; the collection wait below
                            // then ends at once and the set point is stored as the reading.
                            if (this.ProgramStatus == TestProgramStatus.CalNextPoint)
                            {
                            }
                            else if (this.ProgramStatus == TestProgramStatus.CalPreviousPoint)
                            {
                                // Previous point: two steps back so the loop's increment lands one
                                // point earlier; position 3 becomes 1, then 2. At the first point
                                // of the stroke the request falls through to collection instead.
                                if (stroke == TestStroke.Asc)
                                {
                                    if (pInfoIndex > 0)
                                    {
                                        pInfoIndex -= 2;
                                        i -= 2;
                                        continue;
                                    }
                                }
                                else
                                {
                                    if (pInfoIndex < points.Count - 1)
                                    {
                                        pInfoIndex += 2;
                                        i -= 2;
                                        continue;
                                    }
                                }
                            }
                            // If the user already pressed collect, existing confirmations are
                            // kept; otherwise all panels start unconfirmed before collection
                            // begins.
                            if (this.ProgramStatus != TestProgramStatus.CollectingData)
                            {
                                for (int j = 0; j < UUTTestPanels.Count; ++j)
                                    UUTTestPanels[j].IsConfirmUUTValue = false;
                            }
                            this.ProgramStatus = TestProgramStatus.CollectingData;

                            // Cleared when any non-TDAP panel must be filled in by hand, which
                            // opens the input panel below.
                            bool flagIsCollectionAllPoints = true;
                            for (int j = 0; j < UUTTestPanels.Count; j++)
                            {
                                DigitalBarometerTestPanelViewModel panelVM = UUTTestPanels[j] as DigitalBarometerTestPanelViewModel;
                                // TDAP panels are left alone here; their values come from the live
                                // data event and the validity timer.
                                if (panelVM.IsTDAPDevice)
                                {

                                }
                                else
                                {

                                    // Communicating barometers confirm themselves; others are
                                    // prefilled with the set point and need manual entry.
                                    if (panelVM.WorkingDigitalBarometer != null && panelVM.WorkingDigitalBarometer.CommInstance != null && panelVM.WorkingDigitalBarometer.CommInstance.IsVirtualed == false)
                                    {
                                        panelVM.IsConfirmUUTValue = true;
                                    }
                                    else
                                    {
                                        panelVM.UUTValue = this.CurrentSetPoint.SetPoint;
                                        flagIsCollectionAllPoints = false;
                                    }
                                    // Result slot for this point and cycle, index CycleIndex − 1;
                                    // a value stored on an earlier visit is shown again so
                                    // stepping back displays what was recorded.
                                    RoundTripDigitalBarometerSetPointData result = (UUTTestPanels[j].UUTTestData as JJG1084_2013_TestData).SetPointResult[this.PointIndex][CycleIndex - 1];
                                    if (stroke == TestStroke.Asc)
                                    {
                                        // With a virtual reference, the first panel's stored
                                        // reference (or the set point when none is stored yet)
                                        // becomes the displayed reference pressure.
                                        if (WorkingReference != null && WorkingReference.CommInstance != null && WorkingReference.CommInstance.IsVirtualed)
                                            if (j == 0) RealReferencePressure = double.IsNaN(result.AscRefValue) ? new Pressure(this.CurrentSetPoint.SetPoint, CurrentSetPoint.Unit) : new Pressure(result.AscRefValue, this.CurrentSetPoint.Unit);

                                        if (!double.IsNaN(result.AscUUTValue))
                                        {
                                            panelVM.UUTValue = result.AscUUTValue;
                                            result.AscUUTValueString = DecimalDigitsRound.Round(result.AscUUTValue, result.TestData.UUTDecimalDigits);
                                        }
                                    }
                                    else
                                    {
                                        if (WorkingReference != null && WorkingReference.CommInstance != null && WorkingReference.CommInstance.IsVirtualed)
                                            if (j == 0) RealReferencePressure = double.IsNaN(result.DescRefValue) ? new Pressure(this.CurrentSetPoint.SetPoint, CurrentSetPoint.Unit) : new Pressure(result.DescRefValue, this.CurrentSetPoint.Unit);

                                        if (!double.IsNaN(result.DescUUTValue))
                                        {
                                            panelVM.UUTValue = result.DescUUTValue;
                                            result.DescUUTValueString = DecimalDigitsRound.Round(result.DescUUTValue, result.TestData.UUTDecimalDigits);
                                        }
                                    }
                                }
                            }
                            // Input panel is prepared and shown only if some panel must be entered
                            // manually.
                            if (!flagIsCollectionAllPoints)
                            {
                                this.InitDataInputPanel();
                                this.IsOpenDataInputPanel = true;
                            }

                            // TDAP panels are invalidated, their waiting time reset and the
                            // freshness cut-off set to now; the timer then confirms each panel
                            // once a newer reading arrives.
                            if (this.IsSupportScanTDAPDevice)
                            {
                                //设置为上一次有效，重置等待时间。
                                this.UUTTestPanels.Where(t => t.IsTDAPDevice).ForEach(t =>
                                {
                                    t.IsLiveDataValid = false;
                                    t.WaiteForTime = TimeSpan.Zero;
                                });
                                this.liveDataLimitTime = DateTime.Now;
                                this.VerifyingLiveDataValidity = true;
                                this.updateUUTLiveDataValidityTimerThread.Start();
                            }

                            // Waits until every panel is confirmed, while keeping the control and
                            // stable indicators up to date every poll. Next point breaks out and
                            // forces the set-point values; pause, redo and previous break out for
                            // navigation below.
                            flagIsCollectionAllPoints = true;
                            do
                            {
                                if (this.ProgramStatus == TestProgramStatus.Stopping) return;
                                if (this.ProgramStatus == TestProgramStatus.CalNextPoint)
                                {
                                    shouldConfirmDataInput = true;
                                    break;
                                }
                                if (this.ProgramStatus == TestProgramStatus.Pausing || this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint || this.ProgramStatus == TestProgramStatus.CalPreviousPoint)
                                {
                                    break;
                                }

                                if (this.WorkingPressureController != null && !this.WorkingPressureController.CommInstance.IsVirtualed)
                                {
                                    if (this.RealControllerValue != null && !this.RealControllerValue.IsFault)
                                    {
                                        if (this.RealControllerValue.ControlMode == PressureControlMode.Control)
                                        {
                                            this.PressureControllerControlState = true;
                                        }
                                    }
                                }

                                if (!profile.IsReferenceJudgeStable)
                                {
                                    if (RealControllerValue != null) this.PressureControllerStableState = RealControllerValue.StableState;
                                }
                                else
                                {
                                    if (this.BalanceInstance != null) this.PressureControllerStableState = IsStableByReferenceJudge(minTolerance);
                                }
                                DispatcherSleeper.Sleep(0.2);

                                // Reset each poll; any unconfirmed panel clears it and keeps the
                                // loop going.
                                flagIsCollectionAllPoints = true;
                                for (int j = 0; j < UUTTestPanels.Count; j++)
                                {
                                    if (!UUTTestPanels[j].IsConfirmUUTValue)
                                    {
                                        flagIsCollectionAllPoints = false;
                                        break;
                                    }
                                }

                            } while (flagIsCollectionAllPoints == false);

                            // Environment readings are taken once per collected point, after the
                            // wait.
                            GlobalDAO.GetEnvironmentRealInfo(CalibrationProfile);

                            // Same repeat rule as before collection: step back one and loop to
                            // re-run this point, leaving its stored values unchanged.
                            if (this.ProgramStatus == TestProgramStatus.Pausing || this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                            {
                                {
                                    if (stroke == TestStroke.Asc) pInfoIndex--;
                                    else pInfoIndex++;
                                    i--;
                                }
                                continue;
                            }
                            else
                            {
                                // Next point replaces every panel's reading with the set point and
                                // confirms the input before the values are stored below.
                                if (this.ProgramStatus == TestProgramStatus.CalNextPoint)
                                {
                                    GoNextPointConfirmDataInput(stroke);
                                }
                                else if (this.ProgramStatus == TestProgramStatus.CalPreviousPoint)
                                {
                                    // Same two-step back navigation as before collection; at the
                                    // first point the collected values are stored instead.
                                    if (stroke == TestStroke.Asc)
                                    {
                                        if (pInfoIndex > 0)
                                        {
                                            pInfoIndex -= 2;
                                            i -= 2;
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        if (pInfoIndex < points.Count - 1)
                                        {
                                            pInfoIndex += 2;
                                            i -= 2;
                                            continue;
                                        }
                                    }
                                }

                                // Stores the current reference pressure and each panel's reading
                                // into the slot for this cycle; the ascending stroke also fills
                                // the descending fields when they default to the ascending ones.
                                for (int j = 0; j < UUTTestPanels.Count; j++)
                                {
                                    RoundTripDigitalBarometerSetPointData result = (UUTTestPanels[j].UUTTestData as JJG1084_2013_TestData).SetPointResult[this.PointIndex][CycleIndex - 1];

                                    if (stroke == TestStroke.Asc)
                                    {
                                        result.AscRefValue = RealReferencePressure.P;
                                        result.AscUUTValue = UUTTestPanels[j].UUTValue;
                                        // This copy is what lets the descending stroke be skipped
                                        // entirely when DefaultDescEqualAsc is set.
                                        if (DefaultDescEqualAsc)
                                        {
                                            result.DescRefValue = result.AscRefValue;
                                            result.DescUUTValue = result.AscUUTValue;
                                        }
                                    }
                                    else
                                    {
                                        result.DescRefValue = RealReferencePressure.P;
                                        result.DescUUTValue = UUTTestPanels[j].UUTValue;
                                    }

                                    //记录采集完成的时间。
                                    result.FinishTestDate = DateTime.Now;
                                    result.AssignmentData();
                                }

                                // The validity timer runs only during collection of one point and
                                // is stopped once values are stored.
                                if (updateUUTLiveDataValidityTimerThread != null)
                                {
                                    updateUUTLiveDataValidityTimerThread.Stop();
                                    this.VerifyingLiveDataValidity = false;
                                }

                                //之后，判断跳出时，压力源的状态。
                                if (!shouldConfirmDataInput)
                                {
                                    // Unless the user forced collection, stability is checked
                                    // again; if pressure drifted during collection, the point is
                                    // repeated by stepping back one position.
                                    if (!GetStableAfterCollectionData(minTolerance))
                                    {
                                        if (stroke == TestStroke.Asc) pInfoIndex--;
                                        else pInfoIndex++;
                                        i--;
                                        continue;
                                    }
                                }

                                //超压
                                if (stroke == TestStroke.Asc)
                                {
                                    // Over-pressure is only considered on the ascending stroke,
                                    // after the point's values are saved, and only when the
                                    // profile requires it at this index.
                                    if (CalibrationProfile.RequiredExecuteOverPressureOfJJG(this.PointIndex))
                                    {
                                        ExecuteOverPressure();
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stability check after collection. With controller judging, one fresh live reading
        /// decides; a missing, virtual or faulted controller counts as stable. With reference
        /// judging the DataCollector decides, and without one the point counts as stable.
        /// </summary>
        private bool GetStableAfterCollectionData(double minTolerance)
        {
            bool currentSetPointStable = true;
            if (!this.CalibrationProfile.IsReferenceJudgeStable)
            {
                PressureControllerMeasureValue result = null;
                if (this.WorkingPressureController != null && this.WorkingPressureController.CommInstance != null && !WorkingPressureController.CommInstance.IsVirtualed)
                {
                    result = (this.WorkingPressureController.CommInstance as IPressureController).GetPressureControllerLiveData();
                }
                if (result != null && !result.IsFault) currentSetPointStable = result.StableState;
            }
            else
            {
                if (this.BalanceInstance != null) currentSetPointStable = this.IsStableByReferenceJudge(minTolerance);
            }
            return currentSetPointStable;
        }

        /// <summary>
        /// Used when the user jumps to the next point: every panel's reading becomes the set point,
        /// then the input is confirmed as if entered by hand.
        /// </summary>
        private void GoNextPointConfirmDataInput(TestStroke currStroke)
        {
            for (int j = 0; j < UUTTestPanels.Count; j++)
            {
                DigitalBarometerTestPanelViewModel panelVM = UUTTestPanels[j] as DigitalBarometerTestPanelViewModel;

                panelVM.UUTValue = this.CurrentSetPoint.SetPoint;
            }

            this.ConfirmDataInput(true);
        }

        /// <summary>
        /// 当前的参考压力，接近于用户选择的设定点。
        /// </summary>
        /// <returns>如果组合误差在指定的误差范围内，则返回true，否则返回false。</returns>
        public override bool IsReferencePressureCloseToCurrentSetPoint(double maxTolerance)
        {
            // The allowed deviation is a percentage of the first panel's range span; span 1000
            // with AllowDeviationParameter 0.05 gives 0.05 × 0.01 × 1000 = 0.5.
            PressureRange range = (UUTTestPanels[0].UUTInfo as PressureGaugeInfo).Range;
            

            if (CurrentSetPoint != null && RealReferencePressure != null)
            {
                Pressure currentSetPoint = new Pressure(CurrentSetPoint.SetPoint, CalibrationProfile.Range.Unit.Name);

                double comp = CalibrationProfile.AllowDeviationParameter * 0.01 * range.GetSpan();
                // Negative set points use their own percentage when that option is enabled.
                if (CalibrationProfile.IsEnableNegativeAllowDeviationParameter && CurrentSetPoint.SetPoint < 0)
                    comp = CalibrationProfile.NegativeAllowDeviationParameter * 0.01 * range.GetSpan(); ;

                // Close means the absolute difference between set point and reference, in the
                // profile unit, does not exceed the band; without a current point or reference the
                // answer is false.
                return Math.Abs((currentSetPoint - RealReferencePressure).P) <= comp;
            }
            else
                return false;
        }


        /// <summary>
        /// Handles confirmation of the cycle-stability panel. Each panel that checks stability must
        /// accept its latest-cycle data; the first failure shows an error and leaves the panel
        /// open, so the wait in CalibrationProcess continues. Only when all succeed is the panel
        /// closed, releasing that wait.
        /// </summary>
        public override void ConfirmStabilityLatestCycleData()
        {
            foreach (DigitalBarometerTestPanelViewModel item in UUTTestPanels)
            {
                JJG1084_2013_TestData data = item.UUTTestData as JJG1084_2013_TestData;
                // Panels that do not check stability are skipped and cannot block confirmation.
                if (!data.IsCheckStability) continue;

                if (!data.AssignmentStabilityLatestCycleData())
                {
                    ACalMessageBox.ShowResxError("LANG_MODULE_TESTPROGRAME_PRESSURECONTROLLER_INPUTLASTCYCLEDATA");
                    return;
                }

                data.CalculateStabilityData(new StringBuilder());
            }

            this.IsOpenCycleStabilityDataPanel = false;
        }

        #region 扫描工装


        /// <summary>
        /// 扫描待检仪表。
        /// </summary>
        public override void ScanUUT()
        {
            // Multi-station mode is not the traditional model and supports stations; scanned
            // devices are then assigned to enabled stations by name. Otherwise, existing panels
            // matching a scanned device are removed and new panels are created for the scanned
            // list.
            bool isMultipleStationMode = this.TestConfiguration?.UsingTraditionalModel == false && this.IsSupportStation;
            ScanDigitalBarometerViewModel vm = new ScanDigitalBarometerViewModel(UsingSolutionDevices, base.TestConfiguration.Configuration, base.TDAPComponentHelper);
            if (isMultipleStationMode)
            {
                // Old field replacement info is cleared and only enabled stations are offered as
                // targets in the scan dialog.
                this.TestProgramStations.ForEach(t => t.ClearDutInfoFieldReplaceInfos());
                vm.Stations = new ObservableCollection<string>(TestProgramStations.Where(t => t.Enabled).Select(t => t.Name));
                vm.IsShowSelectStation = true;
                vm.IsStationMode = true;
            }
            // Nothing changes unless the dialog returns true.
            var result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_TestProgram_ScanDigitalBarometerView", vm, this.View, base.MyWindow);
            if (result.HasValue && result.Value)
            {
                if (isMultipleStationMode)
                {
                    foreach (var station in this.TestProgramStations)
                    {
                        if (station.Enabled)
                        {
                            // Each enabled station takes the first scanned device whose station
                            // name equals its own; stations without one are left as they are.
                            ScanedDevice scanedItem = vm.ScanedDeviceList.FirstOrDefault(t => t.StationName == station.Name);
                            if (scanedItem != null && station is DigitalBarometerStationViewModel dstation)
                            {
                                dstation.SetScanUUTToStation(scanedItem);
                            }
                        }
                    }

                    return;
                }

                // Iterates backwards so RemoveAt does not shift panels not yet visited. A panel
                // with a device matches by factory number, same serial port, same IP address and
                // port, or same USB location; a panel without one matches by a non-empty UUT ID.
                for (int i = base.UUTTestPanels.Count - 1; i >= 0; i--)
                {
                    DigitalBarometerTestPanelViewModel item = base.UUTTestPanels[i] as DigitalBarometerTestPanelViewModel;

                    foreach (ScanedDevice item1 in vm.AvailableList)
                    {
                        if (item != null && item.WorkingDigitalBarometer != null)
                        {
                            // Any exception while comparing is swallowed, so that pair simply
                            // counts as not matching.
                            try
                            {
                                if (item1.UUTInfo.FactoryNo.Equals(item.UUTInfo.FactoryNo))
                                {
                                    base.UUTTestPanels.RemoveAt(i);
                                    break;
                                }
                                else if (item.WorkingDigitalBarometer.CurrentCommunicationConfig != null && item1.CommConfig != null)
                                {
                                    if (item.WorkingDigitalBarometer.CurrentCommunicationConfig.CommunicationMode == CommunicationMode.SerialPort && item.WorkingDigitalBarometer.CurrentCommunicationConfig.CommunicationMode == item1.CommConfig.CommunicationMode)
                                    {
                                        if (item.WorkingDigitalBarometer.CurrentCommunicationConfig.SerialPort == item1.CommConfig.SerialPort)
                                        {
                                            base.UUTTestPanels.RemoveAt(i);
                                            break;
                                        }
                                    }
                                    else if (item.WorkingDigitalBarometer.CurrentCommunicationConfig.CommunicationMode == CommunicationMode.Network && item.WorkingDigitalBarometer.CurrentCommunicationConfig.CommunicationMode == item1.CommConfig.CommunicationMode)
                                    {
                                        if (item.WorkingDigitalBarometer.CurrentCommunicationConfig.IPAddress == item1.CommConfig.IPAddress && item.WorkingDigitalBarometer.CurrentCommunicationConfig.Port == item1.CommConfig.Port)
                                        {
                                            base.UUTTestPanels.RemoveAt(i);
                                            break;
                                        }
                                    }
                                    else if (item.WorkingDigitalBarometer.CurrentCommunicationConfig.CommunicationMode == CommunicationMode.USB && item.WorkingDigitalBarometer.CurrentCommunicationConfig.CommunicationMode == item1.CommConfig.CommunicationMode)
                                    {
                                        if (item.WorkingDigitalBarometer.CurrentCommunicationConfig.Location == item1.CommConfig.Location)
                                        {
                                            base.UUTTestPanels.RemoveAt(i);
                                            break;
                                        }
                                    }
                                }

                            }
                            catch
                            {
                            }
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(item.UUTInfo.UUTID) && item1.UUTInfo.UUTID.Equals(item.UUTInfo.UUTID))
                            {
                                base.UUTTestPanels.RemoveAt(i);
                                break;
                            }
                        }
                    }
                }


                // Scanned gauges whose known accuracy type is not allowed by the configuration are
                // collected for the error report instead of being added.
                List<AccuracyType> pointList = base.TestConfiguration.Configuration.GetAccuracyTypeList();
                List<PressureGaugeInfo> errorList = new List<PressureGaugeInfo>();
                List<AccuracyType> haveErrorList = new List<AccuracyType>();
                int haveAddCount = 0;
                foreach (ScanedDevice item in vm.AvailableList)
                {
                    if (item.UUTInfo is PressureGaugeInfo)
                    {
                        PressureGaugeInfo info = item.UUTInfo as PressureGaugeInfo;
                        // Example: a device with a known accuracy type not in pointList is listed,
                        // and its type recorded once in haveErrorList.
                        if (info.Accuracy != null && !info.Accuracy.Type.IsUnknown() && !pointList.Contains(info.Accuracy.Type))
                        {
                            if (!haveErrorList.Contains(info.Accuracy.Type))
                                haveErrorList.Add(info.Accuracy.Type);
                            errorList.Add(info);
                            continue;
                        }
                    }
                    // Accepted devices get a new panel; when scanning found the device itself, the
                    // panel reuses it along with the scanned communication config.
                    DigitalBarometerTestPanelViewModel panelVm = CreateUUTTestPanel(item.UUTInfo) as DigitalBarometerTestPanelViewModel;

                    if (item.DeviceInfo != null)
                    {
                        panelVm.WorkingDigitalBarometer = item.DeviceInfo;
                        panelVm.WorkingDigitalBarometer.CurrentCommunicationConfig = item.CommConfig;
                    }

                    if (item.UUTInfo.IsTDAPDevice) panelVm.IsTDAPDevice = true;
                    base.UUTTestPanels.Add(panelVm);
                }

                // Reports the allowed types, the rejected types and the rejected devices.
                base.ShowCannotAddingUUTList(pointList, haveErrorList, errorList);
            }
        }

        /// <summary>
        /// Applies the same matching rules as the removal loop in ScanUUT: factory number first,
        /// then serial port, network address and port, or USB location when both sides have a
        /// config of the same mode. Any exception gives false.
        /// </summary>
        public bool IsSameDevice(DigitalBarometerTestPanelViewModel panelVm, ScanedDevice sdev)
        {
            try
            {
                if (sdev.UUTInfo.FactoryNo.Equals(panelVm.UUTInfo.FactoryNo))
                {
                    return true;
                }
                else if (panelVm.WorkingDigitalBarometer?.CurrentCommunicationConfig != null && sdev.CommConfig != null)
                {
                    if (panelVm.WorkingDigitalBarometer.CurrentCommunicationConfig.CommunicationMode == CommunicationMode.SerialPort && panelVm.WorkingDigitalBarometer.CurrentCommunicationConfig.CommunicationMode == sdev.CommConfig.CommunicationMode)
                    {
                        if (panelVm.WorkingDigitalBarometer.CurrentCommunicationConfig.SerialPort == sdev.CommConfig.SerialPort)
                        {
                            return true;
                        }
                    }
                    else if (panelVm.WorkingDigitalBarometer.CurrentCommunicationConfig.CommunicationMode == CommunicationMode.Network && panelVm.WorkingDigitalBarometer.CurrentCommunicationConfig.CommunicationMode == sdev.CommConfig.CommunicationMode)
                    {
                        if (panelVm.WorkingDigitalBarometer.CurrentCommunicationConfig.IPAddress == sdev.CommConfig.IPAddress && panelVm.WorkingDigitalBarometer.CurrentCommunicationConfig.Port == sdev.CommConfig.Port)
                        {
                            return true;
                        }
                    }
                    else if (panelVm.WorkingDigitalBarometer.CurrentCommunicationConfig.CommunicationMode == CommunicationMode.USB && panelVm.WorkingDigitalBarometer.CurrentCommunicationConfig.CommunicationMode == sdev.CommConfig.CommunicationMode)
                    {
                        if (panelVm.WorkingDigitalBarometer.CurrentCommunicationConfig.Location == sdev.CommConfig.Location)
                        {
                            return true;
                        }

                    }
                }
            }
            catch
            {
            }
            return false;
        }

        #endregion 扫描工装

        /// <summary>
        /// 读取待检表的绝对测量值。
        /// </summary>
        public override void ReadUUTLiveData()
        {
            // Polls every 100 ms until the program is finished, stopping or stopped. TDAP panels
            // only get the reference value here; communicating panels also get simulated or device
            // readings. ThreadAbortException and UserException end the loop; other errors are
            // logged only while the program is still running.
            while (true)
            {
                if (this.ProgramStatus == TestProgramStatus.Finished || this.ProgramStatus == TestProgramStatus.Stopping || this.ProgramStatus == TestProgramStatus.Stopped) return;
                System.Threading.Thread.Sleep(100);

                try
                {
                    // Nothing is read before the first set point is chosen, since values are
                    // expressed relative to it.
                    if (this.CurrentSetPoint != null)
                    {
                        foreach (DigitalBarometerTestPanelViewModel panelvm in UUTTestPanels)
                        {
                            if (panelvm.IsTDAPDevice)
                            {
                                // The reference is shown with one more decimal than the
                                // barometer's resolution digits; if GetDataDigits gives 2, the
                                // format is F3.
                                int accuracyDigits = 0;
                                accuracyDigits = DecimalDigitsRound.GetDataDigits((panelvm.UUTInfo as DigitalBarometerInfo).Resolution);

                                panelvm.RefValue = this.RealReferencePressure.P;
                                if (!double.IsNaN(panelvm.RefValue)) panelvm.RefValueString = panelvm.RefValue.ToString(string.Format("F{0}", accuracyDigits + 1));
                            }
                            else
                            {
                                if (panelvm.CanAutoCommunication)
                                {
                                    // Test mode simulates a reading of the set point plus up to
                                    // 0.01, rounded to 4 decimals; set point 1000 could give
                                    // 1000.0063.
                                    if (SystemTestDevice.IsTestMode)
                                    {
                                        //测试模式，获取模拟的待检压力
                                        Random randomg = new Random(DateTime.Now.Millisecond);
                                        double noRangePresss = Math.Round(CurrentSetPoint.SetPoint + randomg.NextDouble() * 0.01, 4);
                                        panelvm.UUTValue = noRangePresss;
                                        panelvm.UUTValueString = panelvm.RoundUUTValue(noRangePresss);
                                    }
                                    else
                                    {
                                        // Panels whose communication instance is not an
                                        // IDigitalBarometer get no reading here.
                                        IDigitalBarometer barometerInstance = panelvm.WorkingDigitalBarometer.CommInstance as IDigitalBarometer;

                                        if (barometerInstance != null)
                                        {
                                            int accuracyDigits = 0;
                                            accuracyDigits = DecimalDigitsRound.GetDataDigits((panelvm.UUTInfo as DigitalBarometerInfo).Resolution);

                                            // Unlike TDAP panels, the reference is rounded to
                                            // accuracyDigits + 1 before display.
                                            panelvm.RefValue = DecimalDigitsRound.RoundDouble(this.RealReferencePressure.P, accuracyDigits + 1);
                                            if (!double.IsNaN(panelvm.RefValue)) panelvm.RefValueString = panelvm.RefValue.ToString(string.Format("F{0}", accuracyDigits + 1));

                                            // Outside the meteorological version the device
                                            // pressure is converted into the set point's unit so
                                            // the panel compares like with like.
                                            if (!IsMeteorologicalVersion)
                                            {
                                                Pressure barometerPressure = barometerInstance.GetBarometerPressure();
                                                panelvm.UUTValue = UnitConverter.TransferUnit(barometerPressure.P, barometerPressure.Unit, PressureUnit.Parse(this.CurrentSetPoint.Unit));
                                                panelvm.UUTValueString = panelvm.RoundUUTValue(panelvm.UUTValue);
                                                panelvm.UUTUnitString = this.CurrentSetPoint.Unit;
                                            }
                                        }
                                    }
                                }
                            }

                        }
                    }
                }
                catch (System.Threading.ThreadAbortException)
                {
                    return;
                }
                catch (UserException)
                {
                    return;
                }
                catch (Exception ex)
                {
                    if (base.ProgramStatus != TestProgramStatus.Finished && base.ProgramStatus != TestProgramStatus.Stopped && base.ProgramStatus != TestProgramStatus.Stopping)

                        Cal2Logger.Instance.Exception(ex);
                }

            }
        }

        /// <summary>
        /// After the base close logic, the meteorological version closes every station's live
        /// reading in parallel; each failure is logged without stopping the others.
        /// </summary>
        protected override void OnClosingWindow(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosingWindow(e);
            //关闭程序站位软件关闭通讯设备相关
            if (IsMeteorologicalVersion)
            {
                TestProgramStations.AsParallel().ForAll(station =>
                {
                    try
                    {
                        (station.UUTPanel as DigitalBarometerTestPanelViewModel).CloseReadUUTLiveData();
                    }
                    catch (Exception ex)
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                });
            }
        }

        /// <summary>
        /// 停止标定程序时，一些后续的清理工作。
        /// </summary>
        protected override void StopCalibration(bool normalFinished)
        {
            // Every auto-communicating barometer has its keyboard unlocked, undoing the lock set
            // in InitializeUUTReadingDevice; the base stop always runs in finally, even if
            // unlocking fails.
            try
            {
                for (int i = 0; i < UUTTestPanels.Count; i++)
                {
                    JJG1084_2013_TestData data = UUTTestPanels[i].UUTTestData as JJG1084_2013_TestData;
                    //点击停止标定按钮时，不管是自己停止的还是压力控制器模块发过来的都执行这个
                    DigitalBarometerTestPanelViewModel panel = UUTTestPanels[i] as DigitalBarometerTestPanelViewModel;
                    //只要是自动读取就要关闭键盘锁定
                    if (panel.CanAutoCommunication)
                    {
                        if (panel.WorkingDigitalBarometer.CommInstance != null)
                        {
                            ISolutionDevice device = panel.WorkingDigitalBarometer.CommInstance;
                            if (device != null)
                            {
                                device.LockKeyboard(false);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            finally
            {
                base.StopCalibration(normalFinished);
            }
        }
        /// <summary>
        /// True when any panel that checks stability still has a set point whose latest-cycle error
        /// is blank or NaN, i.e. latest-cycle data must still be entered.
        /// </summary>
        private bool GetIsExistGaugeNeedCheckStability()
        {
            if (base.UUTTestPanels != null)
            {
                for (int i = 0; i < base.UUTTestPanels.Count; i++)
                {
                    var uutPanel = base.UUTTestPanels[i] as DigitalBarometerTestPanelViewModel;
                    if (uutPanel != null && uutPanel.UUTTestData != null)
                    {
                        var testData = uutPanel.UUTTestData as JJG1084_2013_TestData;
                        if (testData != null)
                        {
                            if (testData.IsCheckStability && testData.SetPointResult.Any(t => string.IsNullOrWhiteSpace(t.LatestCycleAverageReadingErrorString) || Double.IsNaN(t.LatestCycleAverageReadingError)))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// 自动写入错标
        /// </summary>
        protected virtual void AutoEnterCalibrationDataLastTime()
        {
            // Only in station mode, and only for panels that check stability, is earlier
            // calibration data fetched automatically.
            if (!base.TestConfiguration.UsingTraditionalModel && this.IsSupportStation)
            {
                foreach (var uut in UUTTestPanels)
                {
                    if (uut is DigitalBarometerTestPanelViewModel panelVM && panelVM.UUTTestData is JJG1084_2013_TestData data && data.IsCheckStability)
                    {
                        panelVM.AutoGetCalibrationDataLastTime();
                    }
                }
            }
        }

        /// <summary>
        /// Prepares communicating barometers for reading; TDAP panels are skipped and panels
        /// without auto communication get an explanatory prompt. Returns false only when an
        /// exception occurs; the meteorological version returns true without touching any device.
        /// </summary>
        protected override bool InitializeUUTReadingDevice()
        {
            if (!IsMeteorologicalVersion)
            {
                try
                {
                    int count = 0;
                    foreach (UUTTestPanelViewModelBase item in UUTTestPanels)
                    {
                        DigitalBarometerTestPanelViewModel panelvm = item as DigitalBarometerTestPanelViewModel;
                        panelvm.NoSupportMultimeterPrompt = "";
                        if (item.IsTDAPDevice)
                        {

                        }
                        else if (panelvm.CanAutoCommunication)
                        {
                            // A device that fails to open is skipped silently and the method still
                            // returns true.
                            if (panelvm.WorkingDigitalBarometer.CommInstance.Open())
                            {
                                count++;
                                // The device range is the profile range during calibration, and
                                // the barometer's own range when adjustment has started or there
                                // is no profile.
                                DigitalBarometerInfo dbInfo = item.UUTInfo as DigitalBarometerInfo;
                                //设置初始化参数
                                DeviceInitializationArgument initArgs = new DeviceInitializationArgument()
                                {
                                    UUTPressureRange = IsStartAdjustment == false && CalibrationProfile != null ? CalibrationProfile.Range : dbInfo.Range,
                                    UUTType = TestConfiguration.UUTType,
                                    InterfaceTypes = new List<Type>() { typeof(IPressureGauge) },
                                    WorkMode = GlobalParam.Instance.WorkMode
                                };
                                ISolutionDevice device = panelvm.WorkingDigitalBarometer.CommInstance;
                                device.InitializeDevice(initArgs);
                                // Barometers also get their display set and their unit set to the
                                // range unit.
                                if (device is IDigitalBarometer)
                                {
                                    (device as IDigitalBarometer).SetScreenDisplay();
                                    (device as IDigitalBarometer).SetBarometerUnit(dbInfo.Range.Unit.Name);
                                }
                                // The keyboard stays locked while reading; StopCalibration and
                                // ExitAdjustmentMode unlock it.
                                device.LockKeyboard(true);
                            }

                        }
                        else
                        {
                            panelvm.NoSupportMultimeterPrompt = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOSUPPORTAUTOREADING");
                        }
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return false;
                }
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Saves the current status and switches to NoStartup, validates the UUT info, runs base
        /// entry, prepares devices, sets each panel's unit to its range unit, and loads stored
        /// adjustment data in the background. A validation or device failure returns early with the
        /// status still NoStartup.
        /// </summary>
        public override void EnterAdjustmentMode()
        {
            try
            {
                this._StateBeforEnterAdjustmentMode = ProgramStatus;
                ProgramStatus = TestProgramStatus.NoStartup;

                if (!ValidUUTInfo())
                    return;
                base.EnterAdjustmentMode();

                if (!InitializeUUTReadingDevice())
                    return;

                if (UUTTestPanels != null && UUTTestPanels.Count > 0)
                {
                    for (int i = 0; i < UUTTestPanels.Count; i++)
                    {
                        DigitalBarometerTestPanelViewModel panel = UUTTestPanels[i] as DigitalBarometerTestPanelViewModel;
                        if (panel != null)
                        {
                            panel.UUTUnitString = (panel.UUTInfo as PressureGaugeInfo).Range.Unit.Name;
                        }
                    }
                }

                // Loading stored adjustment data runs on its own thread, so this call returns
                // before the data arrives.
                RefreshHsitoryAdjustmentData();
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// Clears the adjustment point, resets each panel's adjustment state, and unlocks and
        /// closes each barometer; errors are logged. The finally block restores the saved status
        /// before base exit, whatever happened above.
        /// </summary>
        public override void ExitAdjustmentMode()
        {
            try
            {
                try
                {
                    CurrentAdjustmentPoint = null;
                    AdjustmentPointIndex = -1;
                    if (UUTTestPanels != null && UUTTestPanels.Count > 0)
                    {

                        for (int i = 0; i < UUTTestPanels.Count; i++)
                        {
                            DigitalBarometerTestPanelViewModel panel = UUTTestPanels[i] as DigitalBarometerTestPanelViewModel;
                            if (panel != null)
                            {
                                panel.IsParticipateCalibration = false;
                                panel.UserCalibrationData = null;
                                panel.IsExistHistoryUserCalibrationData = false;
                                if (panel.WorkingDigitalBarometer != null && panel.WorkingDigitalBarometer.CommInstance != null)
                                {
                                    panel.WorkingDigitalBarometer.CommInstance.LockKeyboard(false);
                                    panel.WorkingDigitalBarometer.CommInstance.Close();
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
            }
            finally
            {
                ProgramStatus = _StateBeforEnterAdjustmentMode;
                base.ExitAdjustmentMode();
            }
        }

        /// <summary>
        /// 开启读取仪表调试数据线程
        /// </summary>
        private void RefreshHsitoryAdjustmentData()
        {
            // Loads each barometer's stored user calibration data on a background thread, with
            // IsLoadingAdjustmentData true while it runs. All panels are cleared first, so a panel
            // whose read fails or is not supported ends with no data.
            Thread thread = new Thread(new ThreadStart(() =>
            {
                try
                {
                    this.IsLoadingAdjustmentData = true;
                    if (UUTTestPanels != null && UUTTestPanels.Count > 0)
                    {
                        for (int i = 0; i < UUTTestPanels.Count; i++)
                        {
                            DigitalBarometerTestPanelViewModel panel = this.UUTTestPanels[i] as DigitalBarometerTestPanelViewModel;
                            if (panel != null)
                            {
                                panel.UserCalibrationData = null;
                                panel.IsExistHistoryUserCalibrationData = false;
                            }
                        }
                        for (int i = 0; i < UUTTestPanels.Count; i++)
                        {
                            DigitalBarometerTestPanelViewModel panel = this.UUTTestPanels[i] as DigitalBarometerTestPanelViewModel;
                            if (panel != null)
                            {
                                // Only devices that support user calibration take part; others are
                                // excluded from the adjustment.
                                if (panel.IsUserCalibrationSupported == true)
                                {
                                    panel.IsParticipateCalibration = true;
                                    DigitalBarometerInfo info = panel.UUTInfo as DigitalBarometerInfo;
                                    IATMUserCalibration baroUserCalibInstance = panel.WorkingDigitalBarometer.CommInstance as IATMUserCalibration;
                                    // An offline device is opened before reading its data.
                                    if (panel.WorkingDigitalBarometer.CommInstance.Online == false)
                                        panel.WorkingDigitalBarometer.CommInstance.Open();
                                    PressureCalibrationData calibrationData = baroUserCalibInstance.GetCalibraionData();
                                    if (calibrationData != null && calibrationData.Datas != null && calibrationData.Datas.Count > 0)
                                    {
                                        string targetUnit = info.Range.Unit.Name;
                                        int resolutionDigits = DecimalDigitsRound.GetDataDigits(info.Resolution);
                                        foreach (var item in calibrationData.Datas)
                                        {
                                            // Values are converted to the range unit; actual
                                            // values are rounded to the resolution digits and
                                            // reference values to one more. Example: 101.325 kPa
                                            // shown in hPa becomes 1013.25 hPa before rounding.
                                            item.ActualValue = Math.Round(UnitConverter.TransferUnit(item.ActualValue.Value, Unit.GetUnit(item.StrUnit), Unit.GetUnit(targetUnit)), resolutionDigits);
                                            item.ReferenceValue = Math.Round(UnitConverter.TransferUnit(item.ReferenceValue.Value, Unit.GetUnit(item.StrUnit), Unit.GetUnit(targetUnit)), resolutionDigits + 1);
                                            item.StrUnit = targetUnit;
                                        }
                                        panel.UserCalibrationData = calibrationData;
                                        panel.IsExistHistoryUserCalibrationData = true;
                                    }
                                    else
                                    {
                                        panel.UserCalibrationData = null;
                                        panel.IsExistHistoryUserCalibrationData = false;
                                    }
                                }
                                else
                                    panel.IsParticipateCalibration = false;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    ExceptionHelper.HandleException(ex);
                }
                finally
                {
                    // The loading flag is cleared even after an exception, so the UI does not stay
                    // in a loading state.
                    this.IsLoadingAdjustmentData = false;
                }
            }));
            LanguageHelper.Instance.SetNonUIThreadCulture(thread);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// 批量还原调试数据
        /// </summary>
        public override void BatchRestoreAdjustmentData()
        {
            // Needs at least one participating panel, otherwise an info message is shown. After
            // confirmation each participating device restores its data; successful panels drop
            // their stored data, and failing panels are listed one per line in the result message.
            try
            {
                DigitalBarometerTestPanelViewModel panel = UUTTestPanels.FirstOrDefault(uutTestPanel => (uutTestPanel as DigitalBarometerTestPanelViewModel).IsParticipateCalibration == true) as DigitalBarometerTestPanelViewModel;
                if (panel != null)
                {
                    if (MessageBoxResult.Yes == ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION", "LANG_MODULE_TESTPROGRAME_RESETALLADJUSTMENTDATAPROMPT"))
                    {
                        List<string> errorUUTNames = new List<string>();
                        for (int i = 0; i < UUTTestPanels.Count; i++)
                        {
                            DigitalBarometerTestPanelViewModel item = UUTTestPanels[i] as DigitalBarometerTestPanelViewModel;
                            if (item.IsParticipateCalibration)
                            {
                                IATMUserCalibration baroUserCalibInstance = item.WorkingDigitalBarometer.CommInstance as IATMUserCalibration;
                                if (!baroUserCalibInstance.RestoreCalibrationData())
                                {
                                    errorUUTNames.Add(item.PanelName);
                                }
                                else
                                {
                                    item.UserCalibrationData = null;
                                    item.IsExistHistoryUserCalibrationData = false;
                                }
                            }
                        }
                        if (errorUUTNames.Count > 0)
                        {
                            string nameJoin = string.Join("\r\n", errorUUTNames);
                            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format("{0}\r\n{1}", LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_RESETADJUSTMENTDATAFAILEDPROMPT"), nameJoin));
                        }
                        else
                        {
                            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_RESETADJUSTMENTDATASUCCESSPROMPT"));
                        }
                    }
                }
                else
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_ADJUSTMENTDUTEMPTY"));
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// 还原调试数据
        /// </summary>
        public void RestoreAdjustmentData(UUTTestPanelViewModelBase uutPanel)
        {
            // Restores one panel's device data after confirmation; a panel that does not take part
            // in adjustment is left as is, with no message.
            try
            {
                if (uutPanel != null && uutPanel is DigitalBarometerTestPanelViewModel)
                {
                    if (MessageBoxResult.Yes == ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION", "LANG_MODULE_TESTPROGRAME_RESETADJUSTMENTDATAPROMPT"))
                    {
                        DigitalBarometerTestPanelViewModel panel = uutPanel as DigitalBarometerTestPanelViewModel;
                        if (panel.IsParticipateCalibration)
                        {
                            IATMUserCalibration baroUserCalibInstance = panel.WorkingDigitalBarometer.CommInstance as IATMUserCalibration;
                            bool result = baroUserCalibInstance.RestoreCalibrationData();
                            if (result)
                            {
                                panel.UserCalibrationData = null;
                                panel.IsExistHistoryUserCalibrationData = false;
                                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_RESETADJUSTMENTDATASUCCESSPROMPT"));
                            }
                            else
                            {
                                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_RESETADJUSTMENTDATAFAILEDPROMPT"));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// Uses the first participating panel's device to learn the supported adjustment types and
        /// to open the config dialog with its range and resolution. On OK, both adjustment ways
        /// assign the point list and give each participating panel its own cloned copy of the
        /// points, so panels never share point objects.
        /// </summary>
        protected override void StartAdjustment()
        {
            try
            {
                UUTTestPanelViewModelBase panel = UUTTestPanels.FirstOrDefault(uutTestPanel => (uutTestPanel as DigitalBarometerTestPanelViewModel).IsParticipateCalibration == true);
                if (panel != null)
                {
                    DigitalBarometerTestPanelViewModel testPanel = panel as DigitalBarometerTestPanelViewModel;
                    IATMUserCalibration barometerUserCalibrationInstance = testPanel.WorkingDigitalBarometer.CommInstance as IATMUserCalibration;
                    //设备信息
                    DigitalBarometerInfo info = panel.UUTInfo as DigitalBarometerInfo;
                    //设备支持的调试方式
                    List<ATMCalibrationType> canSupportCalibType = barometerUserCalibrationInstance.GetSupportedCalibrationType();
                    //方案的调试数据集合，用作是否进行压力控制器的判断
                    DigitalBarometerAdjustmentConfigViewModel vm = new DigitalBarometerAdjustmentConfigViewModel(canSupportCalibType, barometerUserCalibrationInstance, info.Range, info.Resolution);
                    bool? result = _uiVisualizer.ShowDialog("Cal2UI_TestProgram_DigitalBarometerAdjustmentConfigView", vm);
                    if (result.HasValue && result.Value)
                    {
                        if (vm.SelectedCalibrationWay == CalibrationWay.PressureCalibration || vm.SelectedCalibrationWay == CalibrationWay.EnterCalibrationData)
                        {
                            this.AdjustmentPointList = vm.DefaultCalibrationPoints;
                            for (int i = 0; i < this.UUTTestPanels.Count; i++)
                            {
                                DigitalBarometerTestPanelViewModel item = this.UUTTestPanels[i] as DigitalBarometerTestPanelViewModel;
                                if (item.IsParticipateCalibration)
                                {
                                    item.UserCalibrationData = new PressureCalibrationData();
                                    if (vm.DefaultCalibrationPoints.Count > 0)
                                    {
                                        item.UserCalibrationData.Datas = new ObservableCollection<PressureCalibrationPointData>(vm.DefaultCalibrationPoints.Select(p => p.Clone()));
                                    }
                                }
                            }
                        }
                        // Pressure calibration runs Adjustment on a named background thread with
                        // the UI culture applied.
                        if (vm.SelectedCalibrationWay == CalibrationWay.PressureCalibration)
                        {
                            this.UsingAdjustmentWay = CalibrationWay.PressureCalibration;
                            adjustmentMainThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.Adjustment));
                            adjustmentMainThread.IsBackground = true;
                            adjustmentMainThread.Name = "adjustmentMainThread";
                            LanguageHelper.Instance.SetNonUIThreadCulture(adjustmentMainThread);
                            adjustmentMainThread.Start();
                            this.IsStartAdjustment = true;
                        }
                        else if (vm.SelectedCalibrationWay == CalibrationWay.EnterCalibrationData)
                        {
                            // Entering calibration data needs no thread: the status moves to
                            // Adjusting and saving is enabled so values can be typed and saved
                            // directly.
                            this.ProgramStatus = TestProgramStatus.Initializing;
                            this.UsingAdjustmentWay = CalibrationWay.EnterCalibrationData;
                            this.IsStartAdjustment = true;
                            this.ProgramStatus = TestProgramStatus.Adjusting;
                            this.EnableSaveAdjustmentData = true;
                        }
                    }
                }
                else
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_ADJUSTMENTDUTEMPTY"));
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// Runs on the adjustment main thread: initializes, validates the solution, starts
        /// reference and UUT reader threads, then AdjustmentProcess on its own thread and waits for
        /// it. A failed validation stops and reloads stored data. When waiting ends, Finished stops
        /// normally, Stopping returns with no further call, and any other status stops as not
        /// finished.
        /// </summary>
        public override void Adjustment()
        {
            try
            {
                this.IsShowTestFlow = false;
                this.PressureControllerRunState = true;
                Cal2Logger.Instance.Debug(LanguageHelper.Instance.GetString("LANG_LOGS_INITIALIZATIONTESTSTATUS"));
                InitializeCalibration();
                Cal2Logger.Instance.Debug(LanguageHelper.Instance.GetString("LANG_LOGS_VERIFICATEANDINITIALIZATIONTESTDEVICE"));
                if (!ValidateAndInitializeTestSolution())
                {
                    StopAdjustment(false);
                    RefreshHsitoryAdjustmentData();
                    return;
                }
                Cal2Logger.Instance.Debug(LanguageHelper.Instance.GetString("LANG_LOGS_STARTREADREFERANCELIVEDATATHREAD"));
                //开启读取参考表器存活数据线程
                readLiveDataThread = new Thread(new ThreadStart(this.ReadReferenceLiveData));
                // Reference readings run on their own background thread so the control loop is
                // never blocked by device I/O.
                readLiveDataThread.IsBackground = true;
                readLiveDataThread.Name = "ReferenceReadLiveDataThread";
                LanguageHelper.Instance.SetNonUIThreadCulture(readLiveDataThread);
                readLiveDataThread.Start();

                //开启读取待检表存活数据线程
                uutLiveDataThread = new Thread(new ThreadStart(this.ReadUUTLiveData_Adjustment));
                // The adjustment reader fills panel readings and the reading colour for the
                // current point.
                uutLiveDataThread.IsBackground = true;
                uutLiveDataThread.Name = "UUTReadLiveDataThread";
                LanguageHelper.Instance.SetNonUIThreadCulture(uutLiveDataThread);
                uutLiveDataThread.Start();

                // A false result from BeforeCalibrationProcess returns without starting the
                // process thread.
                if (!BeforeCalibrationProcess())
                    return;
                adjustmentProcedureThread = new Thread(new ThreadStart(this.AdjustmentProcess));
                adjustmentProcedureThread.IsBackground = true;
                adjustmentProcedureThread.Name = "AdjustmentProcedureThread";
                LanguageHelper.Instance.SetNonUIThreadCulture(adjustmentProcedureThread);
                adjustmentProcedureThread.Start();
                this.RaiseSetFocusRequest();
                Thread.Sleep(100);
                // Both branches wait the same way, polling every 100 ms; the first one also logs
                // exceptions raised inside the wait.
                if (this.EnabledInstrumentReconginer)
                {
                    //等待标定程序结束
                    while (adjustmentProcedureThread.IsAlive && adjustmentProcedureThread.ThreadState != ThreadState.Stopped)
                    {
                        try
                        {
                            Thread.Sleep(100);
                            if (this.ProgramStatus == TestProgramStatus.Stopping) return;
                        }
                        catch (Exception ex)
                        {
                            Cal2Logger.Instance.Exception(ex);
                        }
                    }
                }
                else
                {
                    //等待标定程序结束
                    while (adjustmentProcedureThread.IsAlive && adjustmentProcedureThread.ThreadState != ThreadState.Stopped)
                    {
                        Thread.Sleep(100);
                        if (this.ProgramStatus == TestProgramStatus.Stopping) return;
                    }
                }
                if (this.ProgramStatus == TestProgramStatus.Finished)
                {
                    StopAdjustment(true);
                }
                else if (this.ProgramStatus != TestProgramStatus.Stopping)
                {
                    StopAdjustment(false);
                }

            }
            catch (MachineException)
            {
                // Device errors end the adjustment as not finished without reloading stored data,
                // unlike the general exception case below.
                StopAdjustment(false);
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                StopAdjustment(false);
                RefreshHsitoryAdjustmentData();
            }
        }

        /// <summary>
        /// Walks AdjustmentPointList using the same counter scheme as calibration: the selected
        /// point is highlighted, the controller set, and status is polled every 100 ms.
        /// CalNextPoint moves on, CalPreviousPoint steps back two so the loop's increment lands one
        /// earlier, and CollectingData copies readings into the current point. Returns once the
        /// position passes the last point or on Stopping or Finished.
        /// </summary>
        public override void AdjustmentProcess()
        {
            int i = 0;
            int pInfoIndex = -1;
            while (true)
            {
                if ((++i) > AdjustmentPointList.Count) break;
                pInfoIndex++;
                if (this.ProgramStatus == TestProgramStatus.Stopping) return;
                if (this.ProgramStatus == TestProgramStatus.Finished) return;
                base.ProgramStatus = TestProgramStatus.Adjusting;
                this.AdjustmentPointIndex = pInfoIndex;
                this.CurrentAdjustmentPoint = AdjustmentPointList[AdjustmentPointIndex];
                for (int n = 0; n < AdjustmentPointList.Count; n++)
                {
                    if (n == AdjustmentPointIndex)
                        AdjustmentPointList[n].IsSelected = true;
                    else
                        AdjustmentPointList[n].IsSelected = false;
                }
                // Only a real controller is commanded; with a virtual one the user sets pressure
                // by hand.
                if (this.WorkingPressureController != null && !this.WorkingPressureController.CommInstance.IsVirtualed)
                {
                    SetControllerControl();
                }
                while (true)
                {
                    System.Threading.Thread.Sleep(100);
                    if (this.ProgramStatus == TestProgramStatus.Stopping) break;
                    if (this.ProgramStatus == TestProgramStatus.Finished) break;
                    // Indicators are refreshed from the last controller reading on every poll.
                    this.PressureControllerControlState = (this.RealControllerValue.ControlMode == PressureControlMode.Control || this.RealControllerValue.ControlMode == PressureControlMode.Control);
                    this.PressureControllerStableState = this.RealControllerValue.StableState;
                    //準備下一點或上一點
                    if (this.ProgramStatus == TestProgramStatus.CalNextPoint)
                    {
                        break;
                    }
                    if (this.ProgramStatus == TestProgramStatus.CalPreviousPoint)
                    {
                        if (pInfoIndex > 0)
                        {
                            i -= 2;
                            pInfoIndex -= 2;
                        }
                        break;
                    }
                    // Collect data stores each participating panel's rounded reading as the actual
                    // value of the current point, then status returns to Adjusting so the poll can
                    // wait for the next command.
                    if (this.ProgramStatus == TestProgramStatus.CollectingData)
                    {
                        for (int j = 0; j < UUTTestPanels.Count; j++)
                        {
                            DigitalBarometerTestPanelViewModel panel = UUTTestPanels[j] as DigitalBarometerTestPanelViewModel;
                            if (panel.IsParticipateCalibration && panel.UserCalibrationData != null && panel.UserCalibrationData.Datas != null)
                            {

                                panel.UserCalibrationData.Datas[AdjustmentPointIndex].ActualValue = double.Parse(panel.RoundUUTValue(panel.UUTValue));
                            }

                        }
                        base.ProgramStatus = TestProgramStatus.Adjusting;
                    }
                }
            }
        }


        /// <summary>
        /// Clears the indicators and, for a real controller and a point with a set value, sets the
        /// target in the point's unit, waits one second and stores one converted live reading. For
        /// an out-of-range target the question is shown and the method returns without reading the
        /// controller; other controller failures are rethrown.
        /// </summary>
        private void SetControllerControl()
        {
            base.PressureControllerControlState = false;
            base.PressureControllerStableState = false;
            if (this.WorkingPressureController != null && !this.WorkingPressureController.CommInstance.IsVirtualed && CurrentAdjustmentPoint.SetPointValue.HasValue)
            {
                Pressure targetPressure = new Pressure(CurrentAdjustmentPoint.SetPointValue.Value, CurrentAdjustmentPoint.StrUnit);
                try
                {
                    this.SetTargetPressure(targetPressure);
                }
                catch (PressureControllerSetPressureException ex)
                {
                    switch (ex.ExceptionType)
                    {
                        case PressureControllerSetPressureException.ControlExceptionType.BeyondSetPointRange:
                            MessageBoxResult result = MessageBoxResult.None;
                            base.DispatcherInvoke(new Action(() =>
                           {
                               string str = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SETPOINTFLOWOUTSKIP");
                               result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), str);
                           }));
                            return;
                    }
                    throw ex;
                }
                System.Threading.Thread.Sleep(1000);

                PressureControllerMeasureValue pcvalue = (WorkingPressureController.CommInstance as IPressureController).GetPressureControllerLiveData();
                pcvalue.CurrentPressure = new Pressure(UnitConverter.TransferUnit(pcvalue.CurrentPressure.P, pcvalue.CurrentPressure.Unit, Unit.GetUnit(CurrentAdjustmentPoint.StrUnit)), CurrentAdjustmentPoint.StrUnit);
                this.RealControllerValue = pcvalue;
            }
        }


        /// <summary>
        /// Stepping back clears the current point's actual value for each participating panel, so
        /// that point has to be collected again.
        /// </summary>
        public override void PreviousAdjustmentPoint()
        {
            for (int i = 0; i < UUTTestPanels.Count; i++)
            {
                DigitalBarometerTestPanelViewModel panel = UUTTestPanels[i] as DigitalBarometerTestPanelViewModel;
                if (panel.IsParticipateCalibration && panel.UserCalibrationData != null && panel.UserCalibrationData.Datas != null)
                {
                    (UUTTestPanels[i] as DigitalBarometerTestPanelViewModel).UserCalibrationData.Datas[AdjustmentPointIndex].ActualValue = null;
                }
            }
            this.ProgramStatus = TestProgramStatus.CalPreviousPoint;
        }

        /// <summary>
        /// Next point is allowed only when every participating panel has an actual value at the
        /// current point; the check runs per panel, so the message appears as soon as one missing
        /// value is found.
        /// </summary>
        public override void NextAdjustmentPoint()
        {
            List<string> errorUUTNames = new List<string>();
            for (int j = 0; j < UUTTestPanels.Count; j++)
            {
                DigitalBarometerTestPanelViewModel panel = UUTTestPanels[j] as DigitalBarometerTestPanelViewModel;
                if (panel.IsParticipateCalibration && panel.UserCalibrationData != null && panel.UserCalibrationData.Datas != null
                    && panel.UserCalibrationData.Datas[AdjustmentPointIndex].ActualValue == null)
                {
                    errorUUTNames.Add(panel.PanelName);
                }
                if (errorUUTNames.Count > 0)
                {
                    string nameJoin = string.Join("\r\n", errorUUTNames);
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format("{0}\r\n{1}", LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CURRENTPOINTADJUSTMENTDATAISNULL"), nameJoin));
                    return;
                }
            }

            // Setting CalNextPoint makes AdjustmentProcess leave its poll loop and advance.
            this.ProgramStatus = TestProgramStatus.CalNextPoint;
        }

        /// <summary>
        /// AdjustmentProcess picks this up on its next poll and stores the current readings.
        /// </summary>
        public override void CollectionAdjustmentData()
        {
            this.ProgramStatus = TestProgramStatus.CollectingData;
        }

        /// <summary>
        /// Pressure calibration is stopped by the base logic; entered-data mode only needs its
        /// flags reset. Both reload stored data from the devices afterwards.
        /// </summary>
        protected override void StopAdjustment()
        {
            try
            {
                if (this.UsingAdjustmentWay == CalibrationWay.PressureCalibration)
                {
                    base.StopAdjustment();
                }
                else if (this.UsingAdjustmentWay == CalibrationWay.EnterCalibrationData)
                {
                    this.IsStartAdjustment = false;
                    this.ProgramStatus = TestProgramStatus.Stopped;
                }
                this.RefreshHsitoryAdjustmentData();
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        protected override void StopAdjustment(bool normalFinished)
        {

            // Point index and current point are cleared before base stop so reader loops see no
            // active point.
            AdjustmentPointIndex = -1;
            CurrentAdjustmentPoint = null;
            base.StopAdjustment(normalFinished);
            //在自动调式流程中
            this.IsShowTestFlow = false;
        }

        /// <summary>
        /// Validates all participating panels first; invalid data lists the failing panels and
        /// writes nothing. Otherwise each panel's data is stamped with the current time and written
        /// to its device. Write failures stop (pressure way) or finish (entered way) and list the
        /// panels; success sets Finished. Both outcomes reload stored data from the devices.
        /// </summary>
        public override void SaveAdjustmentData()
        {
            try
            {

                List<string> errorUUTNames = new List<string>();
                if (ValidateUserCalibrationData(ref errorUUTNames))
                {
                    errorUUTNames = new List<string>();
                    for (int i = 0; i < UUTTestPanels.Count; i++)
                    {
                        DigitalBarometerTestPanelViewModel panel = UUTTestPanels[i] as DigitalBarometerTestPanelViewModel;
                        if (panel.IsParticipateCalibration)
                        {
                            IATMUserCalibration baroUserCalibInstance = panel.WorkingDigitalBarometer.CommInstance as IATMUserCalibration;
                            if (panel.UserCalibrationData != null)
                            {
                                panel.UserCalibrationData.CalibrationDate = DateTime.Now;
                                if (!baroUserCalibInstance.SetCalibrationData(panel.UserCalibrationData))
                                {
                                    errorUUTNames.Add(panel.PanelName);
                                }
                            }
                        }
                    }
                    if (errorUUTNames.Count > 0)
                    {
                        if (this.UsingAdjustmentWay == CalibrationWay.PressureCalibration)
                        {
                            StopAdjustment(false);
                        }
                        else if (this.UsingAdjustmentWay == CalibrationWay.EnterCalibrationData)
                        {
                            this.ProgramStatus = TestProgramStatus.Finished;
                            this.IsStartAdjustment = false;
                        }
                        string nameJoin = string.Join("\r\n", errorUUTNames);
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format("{0}\r\n{1}", LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_ADJUSTMENTDATASAVEFAILED"), nameJoin));
                        //重新获取传感器中的数据
                        RefreshHsitoryAdjustmentData();
                    }
                    else
                    {
                        if (this.UsingAdjustmentWay == CalibrationWay.PressureCalibration)
                        {
                            this.ProgramStatus = TestProgramStatus.Finished;
                        }
                        else if (this.UsingAdjustmentWay == CalibrationWay.EnterCalibrationData)
                        {
                            this.ProgramStatus = TestProgramStatus.Finished;
                            this.IsStartAdjustment = false;
                        }
                        //重新获取传感器中的数据
                        RefreshHsitoryAdjustmentData();
                    }
                }
                else
                {
                    if (errorUUTNames.Count > 0)
                    {
                        string nameJoin = string.Join("\r\n", errorUUTNames);
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format("{0}\r\n{1}", LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_ADJUSTMENTDATANOTVALID"), nameJoin));
                    }
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// Polls every 100 ms while adjusting, reading participating auto-communication panels for
        /// the current point. The original device value is read as multi-point when more than one
        /// adjustment point exists. The reading colour string picks one of two values depending on
        /// whether the reading lies within 5 % of 110 kPa (5.5 kPa) of the point's reference.
        /// </summary>
        private void ReadUUTLiveData_Adjustment()
        {
            while (true)
            {
                if (this.ProgramStatus == TestProgramStatus.Finished || this.ProgramStatus == TestProgramStatus.Stopping || this.ProgramStatus == TestProgramStatus.Stopped) return;
                System.Threading.Thread.Sleep(100);

                try
                {
                    // Nothing is read until a point with a set value is active.
                    if (this.CurrentAdjustmentPoint != null && CurrentAdjustmentPoint.SetPointValue.HasValue)
                    {
                        foreach (DigitalBarometerTestPanelViewModel panelvm in UUTTestPanels)
                        {
                            if (panelvm.CanAutoCommunication && panelvm.IsParticipateCalibration)
                            {
                                if (SystemTestDevice.IsTestMode)
                                {
                                    //测试模式，获取模拟的待检压力
                                    Random randomg = new Random(DateTime.Now.Millisecond);
                                    // Test mode simulates the set value plus up to 0.01, rounded
                                    // to 4 decimals, as in ReadUUTLiveData.
                                    double noRangePresss = Math.Round(CurrentAdjustmentPoint.SetPointValue.Value + randomg.NextDouble() * 0.01, 4);
                                    panelvm.UUTValue = noRangePresss;
                                    panelvm.UUTValueString = panelvm.RoundUUTValue(noRangePresss);
                                }
                                else
                                {
                                    IATMUserCalibration baroUserCalibInstance = panelvm.WorkingDigitalBarometer.CommInstance as IATMUserCalibration;

                                    if (baroUserCalibInstance != null)
                                    {
                                        Pressure barometerPressure = baroUserCalibInstance.GetOriginalValue(this.AdjustmentPointList.Count > 1 ? ATMCalibrationType.MultiPoint : ATMCalibrationType.SinglePoint);
                                        int accuracyDigits = 0;
                                        accuracyDigits = DecimalDigitsRound.GetDataDigits((panelvm.UUTInfo as DigitalBarometerInfo).Resolution);

                                        // The reference is shown rounded to one more decimal than
                                        // the resolution digits.
                                        panelvm.RefValue = DecimalDigitsRound.RoundDouble(this.RealReferencePressure.P, accuracyDigits + 1);
                                        if (!double.IsNaN(panelvm.RefValue)) panelvm.RefValueString = panelvm.RefValue.ToString(string.Format("F{0}", accuracyDigits + 1));

                                        panelvm.UUTValue = UnitConverter.TransferUnit(barometerPressure.P, barometerPressure.Unit, PressureUnit.Parse(CurrentAdjustmentPoint.StrUnit));
                                        panelvm.UUTValueString = panelvm.RoundUUTValue(panelvm.UUTValue);
                                        // The limit is 110 kPa converted to the point's unit,
                                        // times 0.05.
                                        double criticalValue = UnitConverter.TransferUnit(ADJUSTMENT_HIGHTPOINT_KPA, PressureUnit.kPa, PressureUnit.Parse(CurrentAdjustmentPoint.StrUnit)) * 0.05;
                                        if (CurrentAdjustmentPoint.ReferenceValue.HasValue && Math.Abs(CurrentAdjustmentPoint.ReferenceValue.Value - panelvm.UUTValue) <= criticalValue)
                                            AdjustmentUUTValueForegroundString = "#FF008000";
                                        else
                                            AdjustmentUUTValueForegroundString = "#FF000000";
                                        panelvm.UUTUnitString = CurrentAdjustmentPoint.StrUnit;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (System.Threading.ThreadAbortException)
                {
                    return;
                }
                catch (UserException)
                {
                    return;
                }
                catch (Exception ex)
                {
                    if (base.ProgramStatus != TestProgramStatus.Finished && base.ProgramStatus != TestProgramStatus.Stopped && base.ProgramStatus != TestProgramStatus.Stopping)

                        Cal2Logger.Instance.Exception(ex);
                }
            }
        }

        /// <summary>
        /// Each participating panel needs non-empty data in which every point has both values and a
        /// gap of at most 5 % of 110 kPa in the range unit; the first bad point adds the panel's
        /// name once. The list is rebuilt here, and true means no panel failed.
        /// </summary>
        private bool ValidateUserCalibrationData(ref List<string> errorUUTNames)
        {
            errorUUTNames = new List<string>();
            for (int j = 0; j < UUTTestPanels.Count; j++)
            {
                DigitalBarometerTestPanelViewModel panel = UUTTestPanels[j] as DigitalBarometerTestPanelViewModel;
                if (panel.IsParticipateCalibration)
                {
                    if (panel.UserCalibrationData != null && panel.UserCalibrationData.Datas != null && panel.UserCalibrationData.Datas.Count > 0)
                    {
                        DigitalBarometerInfo info = panel.UUTInfo as DigitalBarometerInfo;
                        double criticalValue = UnitConverter.TransferUnit(ADJUSTMENT_HIGHTPOINT_KPA, PressureUnit.kPa, info.Range.Unit) * 0.05;
                        for (int i = 0; i < panel.UserCalibrationData.Datas.Count; i++)
                        {
                            PressureCalibrationPointData p = panel.UserCalibrationData.Datas[i];
                            if (p != null && p.ReferenceValue.HasValue && p.ActualValue.HasValue && Math.Abs(p.ReferenceValue.Value - p.ActualValue.Value) <= criticalValue)
                            {

                            }
                            else
                            {
                                errorUUTNames.Add(panel.PanelName);
                                break;
                            }
                        }
                    }
                    else
                    {
                        // A participating panel with no data at all also fails validation.
                        errorUUTNames.Add(panel.PanelName);
                    }
                }
            }

            if (errorUUTNames.Count > 0)
                return false;
            else
                return true;
        }

        #endregion

        /// <summary>
        /// Every panel in this program is a DigitalBarometerTestPanelViewModel linked back to this
        /// view model, which the casts throughout the class depend on.
        /// </summary>
        public override UUTTestPanelViewModelBase CreateUUTTestPanel(UUTBaseInfo uutInfo)
        {
            DigitalBarometerTestPanelViewModel result = new DigitalBarometerTestPanelViewModel(uutInfo, base.TestConfiguration, this);
            return result;
        }

        /// <summary>
        /// Adds the UUTs chosen in the add dialog through the base list processing; errors are
        /// handled and the dialog result false adds nothing.
        /// </summary>
        protected override void BatchNewUUT()
        {
            try
            {
                var vm = new AddUUTViewModel(base.TestConfiguration);
                var result = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", vm);
                if (result.HasValue && result.Value)
                {
                    base.ProcessAddingUUTList(vm.UUTList);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Same as above but the dialog starts from the given UUT list.
        /// </summary>
        protected override void BatchNewUUT(ObservableCollection<Cal2.DomainModel.UUT> uutList)
        {
            try
            {
                var vm = new AddUUTViewModel(uutList);
                var result = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", vm);
                if (result.HasValue && result.Value)
                {
                    base.ProcessAddingUUTList(vm.UUTList);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// The dialog is filled from the plugin response with its unique numbers; confirmed entries
        /// go through the same base processing.
        /// </summary>
        protected override void UserPluginDUTInfoSupplement(Cal2.UserPlugin.UUTResponseMsg uutMsg)
        {
            try
            {
                var vm = new AddUUTViewModel(uutMsg.UUTList, uutMsg.UniqueNoList, true);
                var result = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", vm);
                if (result.HasValue && result.Value)
                {
                    base.ProcessAddingUUTList(vm.UUTList); ;
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 待检面板集合改变时引发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void UUTTestPanels_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // After base handling, DUTTestPanel follows the first panel; an empty collection also
            // clears the profile on both the configuration and this view model.
            base.UUTTestPanels_CollectionChanged(sender, e);
            if (this.UUTTestPanels != null && this.UUTTestPanels.Count > 0)
                this.DUTTestPanel = this.UUTTestPanels[0] as DigitalBarometerTestPanelViewModel;
            else
            {
                this.DUTTestPanel = null;
                base.TestConfiguration.Profile = this.CalibrationProfile = null;
            }
            this.IsShowDUTTestPanel = this.UUTTestPanels != null && this.UUTTestPanels.Count > 0;
        }

        /// <summary>
        /// Shows the UUT editor with this program's configuration; a missing resolution only warns
        /// and the UUT is still added. Batch mode adds one panel per UUT in the batch list. Returns
        /// true when the dialog was confirmed.
        /// </summary>
        public override bool AddUUT(Cal2.DomainModel.UUT uut)
        {
            RefreshUUTHandler handler = new RefreshUUTHandler(this.AddUUTPanel);
            EditUUTViewModel vm = new EditUUTViewModel(uut, handler, base.TestConfiguration.Configuration, false) { Title = LanguageHelper.Instance.GetString("LANG_UUT_NEWUUT"), IsShowOnlyAddBtn = true, IsTestProgramEntry = true, IsEnableEditUUTType = false };
            bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", vm, this.View, base.MyWindow);
            if (result.HasValue && result.Value)
            {
                if (!vm.UUT.Resolution.HasValue) ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_RESOULATIONISNULL"));
                if (!vm.IsBatchMode)
                {
                    AddUUTPanel(vm.UUT);
                }
                else
                {
                    if (vm.BatchUUTList != null && vm.BatchUUTList.Count > 0)
                    {
                        foreach (Cal2.DomainModel.UUT uutItem in vm.BatchUUTList)
                        {
                            AddUUTPanel(uutItem);
                        }
                    }
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// 添加待检面板
        /// </summary>
        /// <param name="uut"></param>
        protected override void AddUUTPanel(UUTBaseInfo uut)
        {
            // Panels are created directly with this view model as owner and appended to the base
            // collection, which triggers UUTTestPanels_CollectionChanged.
            DigitalBarometerTestPanelViewModel uutPanel = new DigitalBarometerTestPanelViewModel(uut, base.TestConfiguration, this);
            base.UUTTestPanels.Add(uutPanel);
        }
        #region ISolution

        /// <summary>
        /// After base selection, a virtual controller is forced stable so the stability waits can
        /// finish; the calibration box is then chosen for this point.
        /// </summary>
        public override void GetWorkingSolutionDevice(CalibrationPointInfo pointInfo)
        {
            base.GetWorkingSolutionDevice(pointInfo);
            if (base.IsVirtualPressureController)
            {
                base.RealControllerValue.StableState = true;
            }

            //获取模拟压力校验箱，用于调节温度
            WorkingAneroidBarometerCalibrationBox = this.GetWorkingAneroidBarometerCalibrationBox();
        }

        /// <summary>
        /// 在调试方案中，查找并且创建工作的<see cref="IAneroidBarometerCalibrationBox"/>实例。
        /// </summary>
        /// <returns>工作的<see cref="IAneroidBarometerCalibrationBox"/>实例。</returns>
        private ConfigurableDevice GetWorkingAneroidBarometerCalibrationBox()
        {
            // The first solution config for the calibration box interface decides; its first
            // device is returned, or null if it has none.
            foreach (var item in base.TestConfiguration.TestSolution.SolutionConfigs)
            {
                if (item.InterfaceInfo.InterfaceID.Equals(typeof(IAneroidBarometerCalibrationBox).Name))
                {
                    //如果解决方案配置需要，但是没有指定设备时（可能是在前面已经被过滤掉了，没有合适的设备供选择），
                    //就返回null，表示没有找到合适的参考器。
                    if (item.InterfaceSolutionDevices == null || item.InterfaceSolutionDevices.Count == 0) return null;
                    return item.InterfaceSolutionDevices[0];
                }
            }

            return null;
        }

        /// <summary>
        /// 尝试获取一个<see cref="IAneroidBarometerCalibrationBox"/>对象。
        /// </summary>
        /// <param name="aneroidBarometerCalibrationBox">配置的设备对象</param>
        /// <param name="instance">输出参数，成功时是获取的<see cref="IAneroidBarometerCalibrationBox"/>对象。失败时，是null。</param>
        /// <returns>如果获取到了<see cref="IAneroidBarometerCalibrationBox"/>对象，则返回true，否则返回false。</returns>
        private bool TryGetIAneroidBarometerCalibrationBoxInstance(ConfigurableDevice aneroidBarometerCalibrationBox, out IAneroidBarometerCalibrationBox instance)
        {
            instance = null;
            //如果实际是在调试状态下，就返回false。
            if (SystemTestDevice.IsTestMode) return false;

            //如果没有配置设备，或者设备的CommInstance没有建立通讯，或者只是虚拟设备，就返回false。
            if (aneroidBarometerCalibrationBox == null || aneroidBarometerCalibrationBox.CommInstance == null || aneroidBarometerCalibrationBox.CommInstance.IsVirtualed) return false;

            //如果实例类型类型不符，就返回false。
            IAneroidBarometerCalibrationBox ab = aneroidBarometerCalibrationBox.CommInstance as IAneroidBarometerCalibrationBox;
            if (ab == null) return false;
            // Only reached for a real, non-virtual device whose instance implements the box
            // interface.
            instance = ab;
            return true;
        }

        /// <summary>
        /// 让模拟压力校验箱的各个储气罐落压或落气。
        /// </summary>
        /// <param name="isVent">true表示落气，false表示落压。</param>
        /// <returns>如果成功控制，就返回true，否则返回false。
        /// 如果返回false，一般是配置工装控制台时，没有配置模拟的压力跳动校验箱，或者配置模拟的压力跳动校验箱后，没有通讯上。
        /// </returns>
        private bool VentTemperatureCalBox(bool isVent)
        {

            // Returns false when no usable box exists, leaving the box untouched.
            if (TryGetIAneroidBarometerCalibrationBoxInstance(this.WorkingAneroidBarometerCalibrationBox, out IAneroidBarometerCalibrationBox ab))
            {
                return ab.SetVenting(isVent);
            }
            return false;
        }
        #endregion ISolution

        /// <summary>
        /// Updates the matching TDAP panel when a live data event arrives. Panels are matched by
        /// factory number equal to the serial number, but when the event carries a device address,
        /// the address match replaces that result. All exceptions are swallowed, so a faulty event
        /// leaves the panel unchanged.
        /// </summary>
        protected override void TDAPDevice_LiveDatasChanged(object sender, Cal2.Device.TDAPDevice.LiveDataChangedEventArgs e)
        {
            try
            {
                if (e == null || e.DUT == null || e.DUT.LiveData == null) return;
               
                var vm= UUTTestPanels.Where(t => t.IsTDAPDevice).Where(t => t.UUTInfo.FactoryNo == e.DUT.SerialNumber && t.IsTDAPDevice).FirstOrDefault();
                if(!string.IsNullOrEmpty(e.DUT.DeviceAdress))  vm = UUTTestPanels.Where(t => t.IsTDAPDevice).Where(t => t.UUTInfo.DeviceAddress == e.DUT.DeviceAdress && t.IsTDAPDevice).FirstOrDefault();
                if (vm == null) return;

                DigitalBarometerInfo info = vm.UUTInfo as DigitalBarometerInfo;
                // The reference is rounded and shown with one more decimal than the resolution
                // digits, the reading with exactly those digits.
                int accuracyDigits = DecimalDigitsRound.GetDataDigits(info.Resolution);
                vm.RefValue = DecimalDigitsRound.RoundDouble(this.RealReferencePressure.P, accuracyDigits + 1);
                if (!double.IsNaN(vm.RefValue)) vm.RefValueString = vm.RefValue.ToString(string.Format("F{0}", accuracyDigits + 1));
                TdapDataType pressureType = TdapDataType.Pressure;
                // Only the first pressure channel is used; an event without one leaves the panel's
                // reading and timestamp unchanged.
                TdapChannelData channelData = e.DUT.LiveData.Channels.Where(t => t.Type == pressureType).FirstOrDefault();
                if (channelData != null)
                {
                    vm.UUTValue = channelData.Value;
                    vm.UUTValueString = vm.UUTValue.ToString(string.Format("F{0}", accuracyDigits));
                    // The timestamp is what the validity timer and OpenDataInputPanel compare
                    // against liveDataLimitTime.
                    vm.LiveDataTime = e.DUT.LiveDataTime;
                }
            }
            catch { }


        }
        /// <summary>
        /// Runs on a timer thread every 100 ms during collection. A TDAP panel with a reading newer
        /// than the cut-off is valid and, with a real controller, confirmed; otherwise it is
        /// unconfirmed and its waiting time is the time since the cut-off, e.g. 2.3 s after
        /// collection began.
        /// </summary>
        private void UpdateUUTLiveDataValidityTimerThread_Elapsed(object sender, ElapsedEventArgs e)
        {
            foreach (var item in UUTTestPanels)
            {
                if (item.IsTDAPDevice)
                {
                    item.IsLiveDataValid = item.LiveDataTime > liveDataLimitTime;
                    if (item.IsLiveDataValid)
                    {
                        // With a virtual controller a fresh reading is marked valid but not
                        // confirmed automatically.
                        if (!base.IsVirtualPressureController) item.IsConfirmUUTValue = true;
                    }
                    else
                    {
                        item.IsConfirmUUTValue = false;
                        item.WaiteForTime = DateTime.Now - liveDataLimitTime;
                    }
                }
            }
        }

        /// <summary>
        /// Puts keyboard focus on the data input box of whichever view hosts this program; the
        /// station view is used when the window is not the single view.
        /// </summary>
        private void FocusDataInputPanel()
        {
            if (this.MyWindow is DigitalBarometerTestProgramView)
            {
                var barometserView = this.MyWindow as DigitalBarometerTestProgramView;
                barometserView.ucCalDataInput.TxtDataInputPanelFocus.Focus();
                FocusManager.SetFocusedElement(barometserView.DataInputFlyout, barometserView.ucCalDataInput.TxtDataInputPanelFocus);
            }
            else
            {
                var barometerView = this.MyWindow as DigitalBarometerTestProgramStationView;
                if (barometerView != null)
                {
                    barometerView.ucCalDataInput.TxtDataInputPanelFocus.Focus();
                    FocusManager.SetFocusedElement(barometerView.DataInputFlyout, barometerView.ucCalDataInput.TxtDataInputPanelFocus);
                }
            }

        }
    }
}
