/*
 * Runs a pressure switch test and keeps each unit's switch reading current while it runs.
 * CalibrationProcess first runs the control-range pass and clears every panel's round-trip
 * set-point data. It then either calibrates the pressure controller panel by panel, or hands off
 * to ProcessWithDifferentialGap, which picks a manual, one-process or one-set-point sequence from
 * the profile. When differential-gap regulation is requested, each path runs a lower-gap pass and
 * then an upper-gap pass, with a prompt before each. Switch states arrive through ReadUUTLiveData.
 * The multimeter route starts one background thread per panel flagged valid by
 * InitializeUUTReadingDevice, so SetUUTMultimeters and that check must run before reading starts.
 * GetSwitchValue stamps the reference pressure onto a reading whenever the switch state flips.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Threading;
using Cal2.Device.Base;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Pressure;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using SwitchStatus = Cal2.MetrologyBase.Electricity.SwitchStatus;
using Cal2.Util;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.Utils;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;

namespace Cal2.Wpf.Modules.PressureSwitchTestProgram.ViewModels
{
    public partial class GeneralTestProgramViewModel : PressureTestProgramBaseViewModel
    {
        private bool? _IsUseControllerAutoCalibrate = null;

        /// <summary>
        /// Returns one pressure per panel, in the same order as UUTTestPanels: the second action
        /// pressure of that panel's occurring switch value.
        /// </summary>
        private List<Pressure> GetSwitchActionPressures()
        {
            //获取测试点
            List<Pressure> testingPressures = new List<Pressure>();
            for (int i = 0; i < UUTTestPanels.Count; i++)
            {
                PressureSwitchTestPanelViewModel panel = UUTTestPanels[i] as PressureSwitchTestPanelViewModel;
                testingPressures.Add(panel.OccurringSwitchValue.ActionPressure2);
            }
            return testingPressures;
        }

        public override string View { get { return _View; } }
        /// <summary>
        /// Starts at 1, the switch-test item. CalibrationProcess moves it to 0 for the
        /// control-range pass and back to 1 afterwards.
        /// </summary>
        private int _SelectedTestItemIndex = 1;
        private SwitchValue _UnknownSwitchValue = new SwitchValue() { CurrentStatus = SwitchStatus.Unknown };
        /// <summary>
        /// Setting this index also pushes it to every panel, so all panels show the same test item
        /// as the program.
        /// </summary>
        public int SelectedTestItemIndex
        {
            get
            {
                return _SelectedTestItemIndex;
            }
            set
            {
                SetPropertyValue(ref _SelectedTestItemIndex, value, "SelectedTestItemIndex");
                // Runs after the store because SetCurrentTestItem reads the property back rather
                // than taking the new value.
                SetCurrentTestItem();
            }
        }

        private void SetCurrentTestItem()
        {
            for (int i = 0; i < UUTTestPanels.Count; i++)
            {
                PressureSwitchTestPanelViewModel panel = UUTTestPanels[i] as PressureSwitchTestPanelViewModel;
                panel.SelectedTestItemIndex = SelectedTestItemIndex;
            }
        }

        /// <summary>
        /// Manual pressure control is turned off for this program.
        /// </summary>
        public override bool CanManualControlPressure { get { return false; } }

        public override System.Windows.Visibility PauseButtonVisibility
        {
            get
            {
                return base.PauseButtonVisibility;
            }
            set
            {
                // Any value passed in is replaced with Collapsed, so the pause button stays hidden
                // whatever a caller asks for.
                value = System.Windows.Visibility.Collapsed;
                SetPropertyValue(ref _PauseButtonVisibility, value, "PauseButtonVisibility");
            }
        }

        /// <summary>
        /// Stepping to the previous or next point by hand is not offered in switch testing.
        /// </summary>
        public override bool CanCalPreviousPoint { get { return false; } }

        public override bool CanCalNextPoint { get { return false; } }

        public override bool EnableCollection
        {
            get
            {
                // Collection follows the base value only while the adjustment controller panel is
                // shown, which means a manual profile or a missing or virtual controller.
                // Otherwise it reads false.
                if (this.IsShowAdjustmentControllerPanel)
                {
                    return base.EnableCollection;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                // The base value is copied into a local so SetPropertyValue can compare it and
                // raise the change notice. The result is then written back to the base property.
                bool temp = base.EnableCollection;
                SetPropertyValue(ref temp, value, "EnableCollection");
                base.EnableCollection = temp;
            }
        }

        public GeneralTestProgramViewModel()
        {
            // The view key, the switch flag and the helpers are set together. The stroke helper is
            // taken from the switch helper so that both refer to the same object.
            _View = "Cal2UI_PressureTestProgram_PressureSwitchTestProgramView";
            IsSwitch = true;
            // The helper gets a back-reference to this program so it can drive the test.
            _SwitchHelper = new PressureSwitchSignalTestProgramHelper() { TestProgram = this };
            _StrokeHelper = _SwitchHelper.StrokeHelper;
        }

        #region BeforeCalibrationProcess
        protected override bool BeforeCalibrationProcess()
        {
            base.BeforeCalibrationProcess();
            ZERO_PRESSURE = new Pressure(0, CalibrationProfile.Range.Unit.Name); //必须把单位賦值进去，否则程序不能判断到该点
            // The vacuum point is −85 kPa converted into the range unit and rounded to the
            // controller's decimals. For an MPa range with 3 decimals this gives −0.085 MPa.
            VACUUM_PRESSURE = new Pressure(DecimalDigitsRound.RoundDouble(UnitConverter.TransferUnit(-85d, PressureUnit.kPa, CalibrationProfile.Range.Unit), PressureControllerDigitDecimals), CalibrationProfile.Range.Unit.Name); //必须把单位賦值进去，否则程序不能判断到该点
            // Returns true whatever the base call produced, once both reference points and the
            // multiplex switch mode are set.
            SetPressureMultiplexSwitchTestMode();
            return true;
        }
        #endregion

        #region Switch Calibration Process For Multiplex Switch
        private Pressure ZERO_PRESSURE { get; set; }
        private Pressure VACUUM_PRESSURE { get; set; }

        /// <summary>
        /// Groups panels by DeviceIndex and pairs each group with the working multiplex switch
        /// whose HostDeviceIndex equals that index. Groups with no matching switch are left out.
        /// Example: panels with indices 0, 0 and 1, with only a switch for host 0, give one entry
        /// holding two panels.
        /// </summary>
        private Dictionary<ConfigurableDevice, List<UUTTestPanelViewModelBase>> DutTestPanelsGroupByMultiplexSwitchDevice(IEnumerable<UUTTestPanelViewModelBase> dutPanels)
        {
            var dutPanelGroups = dutPanels.GroupBy(p => p.DeviceIndex, (p) => p);

            Dictionary<ConfigurableDevice, List<UUTTestPanelViewModelBase>> dutTestPanelDic = new Dictionary<ConfigurableDevice, List<UUTTestPanelViewModelBase>>();
            foreach (var dutPanelsGroup in dutPanelGroups)
            {
                ConfigurableDevice multiplexSwitch = WorkingPressureMultiplexSwitchList.FirstOrDefault(s => s.CurrentCommunicationConfig.HostDeviceIndex == dutPanelsGroup.Key);
                if (multiplexSwitch == null) continue;

                List<UUTTestPanelViewModelBase> dutPanelGroup = dutPanelsGroup.ToList();
                dutTestPanelDic.Add(multiplexSwitch, dutPanelGroup);
            }
            return dutTestPanelDic;
        }

        public override double RealReferenceReadingInterval { get { return 0.05; } }//获取气源标准读数时的最小间隔ms

        public int ReadPressureMultiplexSwitchStatusInterval { get { return 10; } }

        #endregion

        #region CalibrationProcess
        public override void CalibrationProcess()
        {
            try
            {
                //线程
                if (WorkingPressureController != null && WorkingPressureController.CommInstance is IStepPressureController)
                {
                    // A step controller gets its own thread here. The finally block below stops it
                    // however the process ends.
                    StartStepControllerThread(WorkingPressureController.CommInstance as IStepPressureController);
                }

                ProgramStatus = TestProgramStatus.Calibrating;

                // Item 0 is shown to the panels while the control-range calibration runs.
                SelectedTestItemIndex = 0;

                // A failed control-range pass ends the whole process without reaching the Finished
                // status.
                if (!(ControlRangeCalibrationProcess())) { return; }
                // This typed list is used later to set IsRunningMaxDifferentialGapProcess on every
                // panel at once.
                List<PressureSwitchTestPanelViewModel> dutPanels = UUTTestPanels.Select(p => p as PressureSwitchTestPanelViewModel).ToList();
                //clear data
                for (int i = 0; i < UUTTestPanels.Count; i++)
                {
                    // Each panel's test data is treated as JJG544_2011_TestData, and its earlier
                    // round-trip results are cleared before the new run.
                    foreach (RoundTripPressureSwitchSetPointData data in (UUTTestPanels[i].UUTTestData as JJG544_2011_TestData).PressureData)
                    {
                        data.ClearTestData();
                    }
                }

                SelectedTestItemIndex = 1;
                // Controller auto-calibration goes panel by panel, but only for panels whose
                // working multimeter is the working pressure controller itself.
                if (IsUseControllerAutoCalibrate)
                {
                    RegulateType regulateGapType = RegulateType.UnRegulate;
                    //气源校准 
                    List<PressureSwitchTestPanelViewModel> controllerAutoCalibratePanels = UUTTestPanels.Select(p => p as PressureSwitchTestPanelViewModel).Where(p => p.WorkingMultimeter == WorkingPressureController).ToList();

                    if (WorkingPressureMultiplexSwitch != null && !WorkingPressureMultiplexSwitch.CommInstance.IsVirtualed)
                    {//因为是单独的气源校压过程，所以需要把气源连接到指定的选通阀端口上。
                        controllerAutoCalibratePanels = controllerAutoCalibratePanels.Where(p => p.IsValidChannelNum).ToList();
                    }

                    // Switch states are reset before the loop, so a state left over from an
                    // earlier run cannot look like a transition.
                    controllerAutoCalibratePanels.ForEach((p) => { p.ResetSwitchStatus(); });
                    foreach (var panel in controllerAutoCalibratePanels)
                    {
                        if (WorkingPressureMultiplexSwitch != null && !WorkingPressureMultiplexSwitch.CommInstance.IsVirtualed)
                        {
                            // The switch is routed to this panel's channel and IsCollectingData is
                            // raised. Without that flag, ReadSwitchValueLiveData skips this panel
                            // while a real multiplex switch is present.
                            SetPressureMultiplexSwitchChannel(panel);
                            panel.IsCollectingData = true;
                        }
                        // regulateGapType is declared outside the loop, so once any panel asks for
                        // regulation, every later panel also runs both gap passes.
                        if (panel != null && (panel.UUTTestData as JJG544_2011_TestData).IsUseRegulateDiferentialGap)
                        {
                            regulateGapType = RegulateType.Regulate;
                        }

                        bool isMaxDifferentialGapProcess = false;
                        if (regulateGapType == RegulateType.Regulate && !IsShowAdjustmentControllerPanel)//如果为自动定值机则不需要弹出此消息、直接自动调整差动
                        {
                            // A short pause, then a modal prompt shown on the UI thread asking for
                            // the lower gap. Only after that does the lower-gap pass start.
                            Thread.Sleep(200);
                            DispatcherInvoke(new Action(() => { ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SETDIFFERENTGAPTOLOWER")); }));
                            isMaxDifferentialGapProcess = false;
                            dutPanels.ForEach((p) => p.IsRunningMaxDifferentialGapProcess = false);
                        }
                        // A false result from the controller calibration ends CalibrationProcess
                        // at once for all remaining panels.
                        if (!(StartPressureControllerCalibrationProcess(panel, isMaxDifferentialGapProcess))) { return; }

                        if (regulateGapType == RegulateType.Regulate && !IsShowAdjustmentControllerPanel)//如果为自动定值机则不需要弹出此消息、直接自动调整差动
                        {
                            Thread.Sleep(200);
                            DispatcherInvoke(new Action(() => { ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SETDIFFERENTGAPTOUPPER")); }));
                            isMaxDifferentialGapProcess = true;
                            dutPanels.ForEach((p) => p.IsRunningMaxDifferentialGapProcess = true);
                            // The second, upper-gap pass runs with the flag set to true on every
                            // panel.
                            if (!(StartPressureControllerCalibrationProcess(panel, isMaxDifferentialGapProcess))) { return; }
                        }

                        if (WorkingPressureMultiplexSwitch != null && !WorkingPressureMultiplexSwitch.CommInstance.IsVirtualed)
                        {//切换气源校压完成后停止校压状态
                            // Clearing the flag makes this panel's reading thread idle again while
                            // the switch moves on to the next channel.
                            panel.IsCollectingData = false;
                        }
                        if (ProgramStatus == TestProgramStatus.Pausing)
                        {
                            SetPauseStatus();
                        }

                        // Stopping ends the panel loop. Pausing, checked just above, holds inside
                        // SetPauseStatus before the next panel.
                        if (ProgramStatus == TestProgramStatus.Stopping)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    RegulateType regulateGapType = RegulateType.UnRegulate;

                    // Regulation applies to the whole run as soon as any single panel asks for it.
                    if (UUTTestPanels.Any(uutPanel => (uutPanel.UUTTestData as JJG544_2011_TestData).IsUseRegulateDiferentialGap)) regulateGapType = RegulateType.Regulate;

                    // The largest tolerance over all panels is passed on as the gap bound. It
                    // starts at 0, so negative or NaN tolerances leave it at 0. Example:
                    // tolerances of 0.5 and 1.2 give 1.2.
                    double maxTol = 0;
                    for (int i = 0; i < UUTTestPanels.Count; i++)
                    {
                        double tol = (UUTTestPanels[i].UUTInfo as PressureSwitchInfo).GetTolerance(Double.NaN, Double.NaN);
                        if (tol > maxTol) maxTol = tol;
                    }

                    IsShowAdjustmentControllerPanel = false;
                    PressureSwitchCalibrationProfile switchProfile = CalibrationProfile as PressureSwitchCalibrationProfile;

                    if (switchProfile != null)
                    {
                        // A manual profile always shows the adjustment panel.
                        IsShowAdjustmentControllerPanel = switchProfile.IsManual;

                        if (!IsShowAdjustmentControllerPanel)
                        {
                            // The comparison with false is true when the controller or its
                            // communication instance is missing, or when it is virtual. In each of
                            // these cases the run falls back to manual adjustment.
                            if (WorkingPressureController?.CommInstance?.IsVirtualed != false)
                            {
                                IsShowAdjustmentControllerPanel = true;
                            }
                        }
                    }

                    bool isMaxDifferentialGapProcess = false;
                    if (regulateGapType == RegulateType.Regulate && !IsShowAdjustmentControllerPanel)//如果为自动定值机则不需要弹出此消息、直接自动调整差动
                    {
                        Thread.Sleep(200);
                        DispatcherInvoke(new Action(() => { ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SETDIFFERENTGAPTOLOWER")); }));
                        isMaxDifferentialGapProcess = false;
                        dutPanels.ForEach((p) => p.IsRunningMaxDifferentialGapProcess = false);
                    }
                    // The lower-gap pass, or the only pass when there is no regulation. A false
                    // result leaves the status unchanged and returns.
                    if (!(ProcessWithDifferentialGap(maxTol, isMaxDifferentialGapProcess))) { return; }

                    if (regulateGapType == RegulateType.Regulate && !IsShowAdjustmentControllerPanel)//如果为自动定值机则不需要弹出此消息、直接自动调整差动
                    {
                        Thread.Sleep(200);
                        DispatcherInvoke(new Action(() => { ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SETDIFFERENTGAPTOUPPER")); }));
                        isMaxDifferentialGapProcess = true;
                        dutPanels.ForEach((p) => p.IsRunningMaxDifferentialGapProcess = true);
                        if (!(ProcessWithDifferentialGap(maxTol, isMaxDifferentialGapProcess))) { return; }
                    }
                }

                ProgramStatus = TestProgramStatus.Finished;
            }
            catch (Exception ex)
            {
                // Exceptions raised while the program is finishing or stopping are not logged.
                // Only failures during a live run reach the log.
                if (ProgramStatus != TestProgramStatus.Finished && ProgramStatus != TestProgramStatus.Stopped && ProgramStatus != TestProgramStatus.Stopping)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
            }
            finally
            {
                StopStepControllerThread();
            }
        }
        #endregion

        /// <summary>
        /// Returns false only when the chosen sequence fails, and returns true without running
        /// anything when the profile is not a switch profile. Order of choice: manual adjustment
        /// first. Otherwise, any HighAndLow point gives the one-set-point sequence. Otherwise
        /// IsOneProcess gives the one-process sequence. Otherwise the one-set-point sequence runs.
        /// </summary>
        private bool ProcessWithDifferentialGap(double diff, bool isMaxDifferentialGapProcess)
        {
            PressureSwitchCalibrationProfile profile = CalibrationProfile as PressureSwitchCalibrationProfile;
            if (profile != null)
            {
                #region 高高低低 高低高低

                // This query is lazy and is only enumerated in the automatic branch below.
                IEnumerable<PressureSwitchHighLowCalibrationPointInfo> highLows = profile.TestProgramPoints.OfType<PressureSwitchHighLowCalibrationPointInfo>();

                if (IsShowAdjustmentControllerPanel)
                {
                    if (!ManualProcessWithDifferentialGap(diff, isMaxDifferentialGapProcess)) { return false; }
                }
                else
                {
                    #region 高高低低 高低高低

                    if (highLows.Any(p => p != null && p.Type == PressureSwitchSetPointControlType.HighAndLow))
                    {
                        if (!OneSetPointProcessWithDifferentialGap(diff, isMaxDifferentialGapProcess)) { return false; }
                    }

                    #endregion

                    else if (profile.IsOneProcess)
                    {
                        if (!OneProcessWithDifferentialGap(diff, isMaxDifferentialGapProcess)) { return false; }
                    }
                    else
                    {
                        if (!OneSetPointProcessWithDifferentialGap(diff, isMaxDifferentialGapProcess)) { return false; }
                    }
                }
                #endregion
            }


            return true;
        }



        protected override void RestoreWorkingPressureControllerRate()
        {
            // After the base restore, controllers that implement IParticularPressureController are
            // also put into FAST mode. Other controllers skip that step.
            base.RestoreWorkingPressureControllerRate();
            (WorkingPressureController.CommInstance as IParticularPressureController)?.SetWorkMode(WorkMode.FAST);
        }

        #region Read UUT Live Data
        /// <summary>
        /// For each panel, clears the prompt and checks whether a real multimeter meets the test
        /// needs. It sets IsValidMultimeter, which decides whether a reading thread starts later.
        /// Any exception makes the whole call return false.
        /// </summary>
        protected override bool InitializeUUTReadingDevice()
        {
            try
            {
                foreach (UUTTestPanelViewModelBase uutPanel in UUTTestPanels)
                {
                    PressureSwitchTestPanelViewModel panel = uutPanel as PressureSwitchTestPanelViewModel;
                    panel.NoSupportMultimeterPrompt = "";

                    if (panel.WorkingMultimeter != null && panel.WorkingMultimeter.CommInstance != null && !panel.WorkingMultimeter.CommInstance.IsVirtualed)
                    {
                        PressureGaugeInfo info = uutPanel.UUTInfo as PressureGaugeInfo;
                        DeviceInitializationArgument arg = new DeviceInitializationArgument();
                        // The profile range is used unless an adjustment has been started or there
                        // is no profile. In those cases the UUT's own range is used.
                        if (!IsStartAdjustment && CalibrationProfile != null) arg.UUTPressureRange = CalibrationProfile.Range;
                        else arg.UUTPressureRange = info.Range;
                        arg.UUTType = TestConfiguration.UUTType;

                        arg.InterfaceTypes = new List<System.Type>() { typeof(IMultimeter) };
                        arg.WorkMode = GlobalParam.Instance.WorkMode;
                        arg.SwitchType = (info as PressureSwitchInfo)?.GetSwitchType;

                        // Cleared before the check, so a check that throws leaves the panel marked
                        // invalid.
                        panel.IsValidMultimeter = false;

                        IMultimeter multimeter = panel.WorkingMultimeter.CommInstance as IMultimeter;
                        panel.IsValidMultimeter = multimeter.IsMeetTestRequirements(arg);

                        if (panel.IsValidMultimeter)
                        {
                            // For this device type the measuring gear is not set, and the panel
                            // stays valid.
                            if (panel.WorkingMultimeter.CommInstance is ITestPressureSwitchOfBELLEMEX)
                            {
                                continue;//暂定为此类切换表支持万用表
                            }
                            multimeter.SetMeasureGear(SwitchMeasuringGear.AutoRange);
                        }
                        else
                        {
                            panel.NoSupportMultimeterPrompt = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOSUPPORTSWITCHMEASURE");
                        }
                    }
                    else
                    {
                        // When the multiplex switch is enabled, a missing or virtual multimeter
                        // gets no warning, because readings come through the switch instead.
                        if (EnabledPressureMultiplexSwitch) continue;
                        panel.NoSupportMultimeterPrompt = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOSUPPORTSWITCHMEASURE");
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                Cal2Logger.Instance.Exception(e);
                return false;
            }
        }

        /// <summary>
        /// Reading source, in order of priority: the parallel collector, then the multiplex switch,
        /// then the per-panel multimeters.
        /// </summary>
        public override void ReadUUTLiveData()
        {
            if (WorkingParallelCollector != null)//多路采集器接受不一定面板个数
            {
                ReadParallelCollectorUUTLiveData();
            }
            else if (EnabledPressureMultiplexSwitch)
            {
                ReadPressureMultiplexSwitchUUTLiveData();
            }
            else
            {
                ReadMultimeterUUTLiveData();
            }
        }

        /// <summary>
        /// With exactly one multimeter, every panel shares it when it is missing or virtual, or
        /// when a real multiplex switch is present. In every other case panels take multimeters by
        /// index and extra panels get null. Example: three panels and two multimeters leave the
        /// third panel with none.
        /// </summary>
        public override void SetUUTMultimeters()
        {
            bool isMultiplexSwitch = false;
            ConfigurableDevice workingMultimeter = null;
            if (AllMultimeters.Count == 1)
            {
                workingMultimeter = AllMultimeters.First();
                if (workingMultimeter == null || workingMultimeter.CommInstance == null || workingMultimeter.CommInstance.IsVirtualed)
                {
                    isMultiplexSwitch = true;
                }
                else if (WorkingPressureMultiplexSwitch != null && !WorkingPressureMultiplexSwitch.CommInstance.IsVirtualed)
                {
                    isMultiplexSwitch = true;
                }
            }
            if (isMultiplexSwitch)
            {
                foreach (PressureSwitchTestPanelViewModel panel in UUTTestPanels)
                {
                    panel.WorkingMultimeter = workingMultimeter;
                }
            }
            else
            {
                for (int i = 0; i < UUTTestPanels.Count; i++)
                {
                    (UUTTestPanels[i] as PressureSwitchTestPanelViewModel).WorkingMultimeter = null;
                    if (i < AllMultimeters.Count)
                    {
                        (UUTTestPanels[i] as PressureSwitchTestPanelViewModel).WorkingMultimeter = AllMultimeters[i];
                    }
                }
            }
        }
        /// <summary>
        /// Starts one named background thread per valid panel, setting its culture before it
        /// starts. The calling thread then polls every 50 ms until the program has finished, is
        /// stopping or has stopped. After that it aborts any thread still alive and ignores errors
        /// from the abort.
        /// </summary>
        public override void ReadMultimeterUUTLiveData()
        {
            List<Thread> uutDataThreadList = new List<Thread>();

            foreach (PressureSwitchTestPanelViewModel panel in UUTTestPanels)
            {
                if (panel.IsValidMultimeter)
                {
                    Thread GetSwitchValueThread = new Thread(new ParameterizedThreadStart(ReadSwitchValueLiveData));
                    GetSwitchValueThread.IsBackground = true;
                    GetSwitchValueThread.Name = "ReadSwitchValue" + panel.UUTNumber;
                    uutDataThreadList.Add(GetSwitchValueThread);
                    LanguageHelper.Instance.SetNonUIThreadCulture(GetSwitchValueThread);
                    GetSwitchValueThread.Start(panel);
                }
            }

            while (true)
            {
                if (IsTestProgramFinishedOrStoppingOrStopped) break;
                Thread.Sleep(50);
            }

            foreach (Thread GetSwitchValueThread in uutDataThreadList)
            {
                try
                {
                    if (GetSwitchValueThread != null && GetSwitchValueThread.IsAlive)
                    {
                        GetSwitchValueThread.Abort();
                    }
                }
                catch { }
            }
        }
        /// <summary>
        /// Per-panel polling loop, about every 10 ms, that ends once the program has finished, is
        /// stopping or has stopped.
        /// </summary>
        private void ReadSwitchValueLiveData(object obj)
        {
            PressureSwitchTestPanelViewModel panel = obj as PressureSwitchTestPanelViewModel;

            while (true)
            {
                if (IsTestProgramFinishedOrStoppingOrStopped)
                {
                    break;
                }

                Thread.Sleep(10);
                // With a real multiplex switch, only the panel whose channel is currently
                // selected, with IsCollectingData set, is read.
                if ((WorkingPressureMultiplexSwitch != null && !WorkingPressureMultiplexSwitch.CommInstance.IsVirtualed && panel.IsCollectingData == false))
                {
                    continue;
                }

                try
                {
                    // Test mode makes a reading instead of calling the meter. The switch counts as
                    // On, at the current reference pressure, once the reference is more than 0.001
                    // above the target. Example: a target of 1.0 with a reference of 1.002 gives
                    // On at 1.002, while 1.0005 leaves a blank value.
                    if (SystemTestDevice.IsTestMode)
                    {
                        panel.SwitchValue = new SwitchValue();

                        double testPressure = 0;

                        if (IsStartAdjustment)
                            testPressure = ManualControlPressureValue;
                        else if (CurrentSetPoint != null)
                            testPressure = CurrentSetPoint.SetPoint;

                        if ((RealReferencePressure.P - testPressure) > 0.001)
                        {
                            panel.SwitchValue.Status1 = SwitchStatus.Unknown;
                            panel.SwitchValue.Status2 = SwitchStatus.On;
                            panel.SwitchValue.ActionPressure1 = Pressure.Empty;
                            panel.SwitchValue.ActionPressure2 = RealReferencePressure;
                        }

                        continue;
                    }
                    else
                    {
                        GetSwitchValue(panel);
                    }
                }
                catch (ThreadAbortException)
                {
                    // An abort or a UserException ends this thread. Other errors are logged,
                    // unless the program is winding down, and polling goes on.
                    break;
                }
                catch (UserException)
                {
                    break;
                }
                catch (Exception e)
                {
                    if (ProgramStatus != TestProgramStatus.Finished && ProgramStatus != TestProgramStatus.Stopped && ProgramStatus != TestProgramStatus.Stopping)
                    {
                        Cal2Logger.Instance.Exception(e);
                    }
                }
                continue;
            }

        }

        /// <summary>
        /// Reads the meter and compares Status2 with the panel's previous Status2. When a separate
        /// reference is present and both states are known but differ, the live reference pressure
        /// becomes ActionPressure2. Example: Off to On while the reference reads 0.5 records 0.5.
        /// </summary>
        public void GetSwitchValue(PressureSwitchTestPanelViewModel panel)
        {
            SwitchStatus oldSwitchStatus = SwitchStatus.Unknown;
            if (panel.SwitchValue != null) oldSwitchStatus = panel.SwitchValue.Status2;
            IMultimeter multimeter = panel.WorkingMultimeter?.CommInstance as IMultimeter;
            SwitchValue switchValue = multimeter.GetSwitchValue();
            if (WorkingReference != null && WorkingReference != panel.WorkingMultimeter && switchValue != null)
            {
                if (oldSwitchStatus != SwitchStatus.Unknown && switchValue.Status2 != SwitchStatus.Unknown)
                {
                    if (oldSwitchStatus != switchValue.Status2)
                    {
                        switchValue.ActionPressure2 = RealReferencePressure;
                    }
                }
            }

            // A null reading clears the panel's value, so the next read starts from Unknown and
            // cannot record a transition.
            if (switchValue != null) panel.SwitchValue = (SwitchValue)switchValue.Clone();
            else panel.SwitchValue = null;
        }
        #endregion

    }
}
