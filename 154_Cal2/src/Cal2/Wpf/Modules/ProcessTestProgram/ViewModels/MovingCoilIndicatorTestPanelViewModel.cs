/*
 * Runs the automatic calibration of a moving-coil indicator for one test panel, storing results in
 * a Pro_JJG186_1997_TestData. AutoCalibration drives it: for each cycle it walks the profile
 * points upward and then downward, calling AutoCollectData for each point. If the profile asks for
 * it, it then sweeps each switch point up and down through AutoSwitchCollectData. Both collectors
 * read the PointIndex, CycleIndex and CurrentTestStroke that AutoCalibration sets just before each
 * call, and they expect UUTTestData to have been built by InitializeTestData.
 * OnStoppingCalibration aborts the worker thread and clears the collecting flags, and NextCalPoint
 * turns values typed by the operator into stored reference values.
 */
using System;
using System.Linq;
using System.Threading;
using System.Collections.ObjectModel;
using System.Windows;
using Cal2.DataAccess;
using Cal2.Device.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.Profiles.ProcessNew;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;

namespace Cal2.Wpf.Modules.ProcessTestProgram.ViewModels
{
    /// <summary>
    /// 动圈式压力/差压开关压力表 测试面板
    /// </summary>
    public class MovingCoilIndicatorTestPanelViewModel : ProcessUUTTestPanelViewModelBase
    {
        #region 属性

        /// <summary>
        /// Set by AutoCalibration to the switch data of the current switch point before each stroke
        /// is collected.
        /// </summary>
        private ProSwitch_SetPointData_Base _SelectedSwitchProcessData;

        /// <summary>
        /// 开关过程校准计量数据
        /// </summary>
        public ProSwitch_SetPointData_Base SelectedSwitchProcessData
        {
            get { return _SelectedSwitchProcessData; }
            set
            {
                SetPropertyValue(ref _SelectedSwitchProcessData, value, () => SelectedSwitchProcessData);
            }
        }

        /// <summary>
        /// Not read or written anywhere else in this class.
        /// </summary>
        private double _PreviousPointValue = 0;

        /// <summary>
        /// 上一点设定值
        /// </summary>
        public double PreviousPointValue
        {
            get { return _PreviousPointValue; }
            set
            {
                SetPropertyValue(ref _PreviousPointValue, value, () => PreviousPointValue);
            }
        }

        /// <summary>
        /// Set by AutoSwitchCollectData while it sweeps; it stays true only when a change of switch
        /// state was confirmed, and that decides whether a reference switch value is recorded.
        /// </summary>
        private bool _IsSwitchOccurred = false;

        /// <summary>
        /// 是否发生开关动作
        /// </summary>
        public bool IsSwitchOccurred
        {
            get { return _IsSwitchOccurred; }
            set
            {
                SetPropertyValue(ref _IsSwitchOccurred, value, () => IsSwitchOccurred);
            }
        }

        #endregion

        #region 构造

        public MovingCoilIndicatorTestPanelViewModel(UUTBaseInfo uutInfo, TestProgramConfiguration testConfig, ProcessTestProgramBaseViewModel ptpViewModel)
            : base(uutInfo, testConfig, ptpViewModel)
        {
        }

        #endregion

        #region 函数

        /// <summary>
        /// 停止校准时调用的函数
        /// </summary>
        public override void OnStoppingCalibration()
        {
            try
            {
                // Only a thread that exists and has not yet stopped is aborted, so a second stop
                // request does not touch a finished thread.
                if (autoCalibrationThread != null && !(autoCalibrationThread.ThreadState == ThreadState.Stopped))
                    autoCalibrationThread.Abort();

                CanStartAutoCalibration = false;
                // Clearing these flags returns the panel to an idle state, whatever point the
                // aborted thread had reached.
                IsCalibrating = IsCollecting = IsOnceCollectionFinished = false;

                Pro_JJG186_1997_TestData data = UUTTestData as Pro_JJG186_1997_TestData;
                if (data != null && data.SourceProcessData != null)
                {
                    // Each set-point entry may still be marked as collecting, because the stop can
                    // happen mid-stroke; those marks are cleared here, and points without a list
                    // are skipped.
                    foreach (var item in data.SourceProcessData)
                    {
                        if (item.SetPointDataList == null)
                            continue;
                        item.SetPointDataList.ToList().ForEach(t => t.IsAscCollecting = t.IsDescCollecting = false);
                    }
                }
                // Switch data is cleared the same way, since a stop can also arrive during switch
                // calibration.
                if (data != null && data.SwitchProcessData != null)
                {
                    foreach (var item in data.SwitchProcessData)
                    {
                        if (item.SetPointDataList == null)
                            continue;
                        item.SetPointDataList.ToList().ForEach(t => t.IsAscCollecting = t.IsDescCollecting = false);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// 自动校准
        /// </summary>
        public override void AutoCalibration()
        {
            IsCalibrating = true;
            IsCalibrationFinished = false;

            PROTestProgramViewModel.IsShowOpenDataInputPanelButton = false;

            // All() is used only to visit every panel, since the lambda always returns true; this
            // blocks other panels from starting while this one runs.
            PROTestProgramViewModel.UUTTestPanels.All(t =>
            {
                var ptp = t as ProcessUUTTestPanelViewModelBase;
                ptp.CanStartAutoCalibration = false;
                return true;
            });

            Pro_MovingCoil_IndicatorCalibrationProfile profile = PROTestProgramViewModel.CalibrationProfile as Pro_MovingCoil_IndicatorCalibrationProfile;

            //显示数据采集集合面板
            IsShowDisplayValueCollentionPanel = true;
            // Each cycle covers every profile point once upward and once downward.
            for (int cycleIndex = 0; cycleIndex < profile.Cycles; cycleIndex++)
            {
                PROTestProgramViewModel.ButtonEvent();

                // CycleIndex is 1-based; the collectors read the per-cycle data at CycleIndex - 1.
                PROTestProgramViewModel.CycleIndex = CycleIndex = cycleIndex + 1;

                PointIndex = -1;

                TestStroke[] strokes = new TestStroke[] { TestStroke.Asc, TestStroke.Desc };
                foreach (var currentStroke in strokes)
                {
                    CurrentTestStroke = currentStroke;

                    int pointCounter = 0;
                    int pointIndex = -1;
                    // For the downward stroke the index starts one past the end, so the first
                    // decrement lands on the last point. With 3 points, upward visits 0, 1, 2 and
                    // downward visits 2, 1, 0.
                    if (currentStroke == TestStroke.Desc)
                    {
                        pointIndex = profile.Points.Count;
                    }

                    #region 循环点

                    // The counter is pre-incremented, so the body runs exactly
                    // profile.Points.Count times in each stroke.
                    while (!(++pointCounter > profile.Points.Count))
                    {
                        if (currentStroke == TestStroke.Asc)
                        {
                            pointIndex++;
                        }
                        else
                        {
                            pointIndex--;
                        }

                        PROTestProgramViewModel.CurrentSetPoint = profile.Points[pointIndex];
                        // SourceProcessData is indexed in step with profile.Points, so both lists
                        // must hold the same points in the same order.
                        SelectedSourceProcessData = (UUTTestData as Pro_JJG186_1997_TestData).SourceProcessData[pointIndex];

                        //当前设定点
                        PointIndex = pointIndex;

                        PROTestProgramViewModel.ProgramStatus = TestProgramStatus.CollectingData;
                        AutoCollectData();

                        // Environment readings are taken again after every point.
                        GlobalDAO.GetEnvironmentRealInfo(profile);

                        PROTestProgramViewModel.ButtonEvent();
                    }

                    #endregion
                }
            }

            // Results are assigned and calculated once all process cycles are done, before any
            // switch calibration starts.
            UUTTestData.AssignmentData();
            UUTTestData.Calculate();

            if (profile.IsCheckSwitchValue)
            {
                // Switch calibration runs only when the profile asks for it and SetSwitchGear
                // returns true; otherwise the run goes straight to the finishing steps.
                if (PROTestProgramViewModel.SetSwitchGear())
                {
                    PROTestProgramViewModel.IsOpenDataInputPanel = false;
                    PROTestProgramViewModel.IsSwitchCalibration = true;

                    for (int pointIndex = 0; pointIndex < profile.SwitchPoints.Count; pointIndex++)
                    {
                        PROTestProgramViewModel.ButtonEvent();

                        PointIndex = pointIndex;
                        // The operator is told which switch point comes next before any stroke on
                        // it starts.
                        DispatcherInvoke(new Action(() =>
                        {
                            ACalMessageBox.ShowInfo(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_PRONEW_SWITCHCALBRATIONTIPS"), profile.SwitchPoints[pointIndex].ToString()));
                        }));

                        //定义值上行/下行循环次数(注：开关只有周循环，没有点循环)
                        TestStroke[] switchStrokes = new TestStroke[] { TestStroke.Asc, TestStroke.Desc };

                        // Switch points use whole cycles of one upward and one downward stroke;
                        // there is no per-point stepping as in the process cycles.
                        for (int cIndex = 0; cIndex < profile.SwitchCycle; cIndex++)
                        {
                            PROTestProgramViewModel.CycleCount = profile.SwitchCycle;
                            PROTestProgramViewModel.CycleIndex = CycleIndex = cIndex + 1;

                            foreach (var stroke in switchStrokes)
                            {
                                CurrentTestStroke = stroke;

                                PROTestProgramViewModel.CurrentSetPoint = profile.SwitchPoints[pointIndex];
                                SelectedSwitchProcessData = (UUTTestData as Pro_JJG186_1997_TestData).SwitchProcessData[pointIndex];

                                PROTestProgramViewModel.ProgramStatus = TestProgramStatus.CollectingData;
                                PROTestProgramViewModel.IsSwitchCalibration = true;
                                AutoSwitchCollectData();

                                GlobalDAO.GetEnvironmentRealInfo(profile);

                                PROTestProgramViewModel.ButtonEvent();

                                // AutoSwitchCollectData increments PointIndex when the operator
                                // cancels the range-adjust dialog. A mismatch therefore means this
                                // switch point was abandoned, and both loops are left.
                                if (PointIndex != pointIndex)  //表示中途跳出标识
                                {
                                    break;
                                }
                            }

                            if (PointIndex != pointIndex)  //表示中途跳出标识
                            {
                                break;
                            }
                        }

                        // For an abandoned switch point every cycle entry is marked as collected
                        // in both directions. PointIndex is reset at the top of the next switch
                        // point.
                        if (PointIndex != pointIndex)
                        {
                            foreach (var item in (UUTTestData as Pro_JJG186_1997_TestData).SwitchProcessData[pointIndex].SetPointDataList)
                            {
                                item.IsAscCollected = item.IsDescCollected = true;
                            }
                        }
                    }
                }
            }

            // Status, panel flags and start permissions on all panels are restored after both the
            // process and the switch phases end.
            PROTestProgramViewModel.ProgramStatus = TestProgramStatus.Calibrating;
            //隐藏数据采集集合面板
            IsShowDisplayValueCollentionPanel = false;

            IsCalibrating = false;
            IsCalibrationFinished = true;

            PROTestProgramViewModel.UUTTestPanels.All(t =>
            {
                ProcessUUTTestPanelViewModelBase ptp = t as ProcessUUTTestPanelViewModelBase;
                ptp.CanStartAutoCalibration = true;
                return true;
            });
        }

        /// <summary>
        /// 自动开关压校准数据采集
        /// </summary>
        public void AutoSwitchCollectData()
        {
            #region 准备自动采集...

            PROTestProgramViewModel.EnableCollection = false;

            var uutInfo = this.UUTInfo as Pro_MovingCoilIndicatorGaugeInfo;
            // Uses the current switch point and the 0-based cycle chosen by AutoCalibration.
            var switchData = (UUTTestData as Pro_JJG186_1997_TestData).SwitchProcessData[PointIndex].GetSetPointData(CycleIndex - 1) as ProSwitch_MovingCoilIndicator_SingleCyclePointData;

            bool isAsc = (CurrentTestStroke == TestStroke.Asc);

            //设置开关上/下采集状态
            switchData.IsAscCollecting = isAsc;
            switchData.IsDescCollecting = !isAsc;

            Pro_MovingCoil_IndicatorCalibrationProfile profile = PROTestProgramViewModel.CalibrationProfile as Pro_MovingCoil_IndicatorCalibrationProfile;
            ProNew_SwitchCalibrationPointInfo switchPointInfo = profile.SwitchPoints[PointIndex] as ProNew_SwitchCalibrationPointInfo;

            // These are local copies. The sweep moves them, and the profile is only changed when
            // the operator accepts new values in the dialog.
            double switchIntervalLower = switchPointInfo.SwitchIntervalLower;
            double switchIntervalUpper = switchPointInfo.SwitchIntervalUpper;
            double resolution = switchPointInfo.Resolution;
            double intervalTime = switchPointInfo.IntervalTime;

            // The first multimeter reading is the baseline; a reading of 1 is shown as switch on,
            // and any later reading that differs from it counts as a switch action.
            double previousValue = (PROTestProgramViewModel.WorkingMultimeter.CommInstance as IMultimeter).GetMeasurementValue().Value;
            PROTestProgramViewModel.IsSwitchOn = (previousValue == 1);

            IsSwitchOccurred = false;

            #endregion

            #region 步进调整

            // The loop ends only when a switch change is confirmed or the operator cancels the
            // adjust dialog.
            while (true)
            {
                PROTestProgramViewModel.ButtonEvent();

                #region 模拟输出增加电压 或 减小电压

                // The source is driven only when it is not virtual; with a virtual source the
                // bounds do not move and only the readings are checked.
                if (!PROTestProgramViewModel.WorkingCheckSource.CommInstance.IsVirtualed)
                {
                    // The upward stroke starts at the lower bound and rises by one resolution step
                    // each pass. The downward stroke starts at the upper bound and falls. Each
                    // output is held for intervalTime seconds, so 0.5 gives a 500 ms pause.
                    if (isAsc)
                    {
                        //控制源输出
                        PROTestProgramViewModel.AutoControlSourceOutput(this.UUTInfo, new CalibrationPointInfo(switchIntervalLower, switchPointInfo.Unit));

                        //上行按分辨率步进
                        switchIntervalLower += resolution;

                        //暂停间隔时间
                        System.Threading.Thread.Sleep(Convert.ToInt32(intervalTime * 1000));
                    }
                    else
                    {
                        //控制源输出
                        PROTestProgramViewModel.AutoControlSourceOutput(this.UUTInfo, new CalibrationPointInfo(switchIntervalUpper, switchPointInfo.Unit));

                        //下行按分辨率步进
                        switchIntervalUpper -= resolution;

                        //暂停间隔时间
                        System.Threading.Thread.Sleep(Convert.ToInt32(intervalTime * 1000));
                    }
                }

                #endregion

                #region 判断开关是否动作。如果动作则初始电压进行步进电压，否则继续步进调整电压

                double currentValue = (PROTestProgramViewModel.WorkingMultimeter.CommInstance as IMultimeter).GetMeasurementValue().Value;

                PROTestProgramViewModel.IsSwitchOn = (currentValue == 1);

                // A change counts only against the baseline taken before the sweep, not against
                // the previous step.
                IsSwitchOccurred = (currentValue != previousValue);
                if (IsSwitchOccurred) //如果动作,则检查5次开关通断状态
                {
                    // To confirm a change, the meter is read up to four more times, with counter
                    // running from 1 to 5. Any read that matches the baseline stops the check with
                    // counter below 5, and the sweep goes on.
                    int counter = 1;
                    int cycle = 5;
                    do
                    {
                        currentValue = (PROTestProgramViewModel.WorkingMultimeter.CommInstance as IMultimeter).GetMeasurementValue().Value;

                        PROTestProgramViewModel.IsSwitchOn = (currentValue == 1);

                        IsSwitchOccurred = (currentValue != previousValue);
                        if (!IsSwitchOccurred)
                        {
                            break;
                        }

                        counter++;
                    }
                    while (counter < cycle);

                    // counter reaches 5 only if all four confirming reads still differed from the
                    // baseline.
                    if (counter == cycle)
                        break;
                }

                // True once the moving bound has passed the other bound by at least one step. For
                // example, with lower 1.0, upper 2.0 and resolution 0.5, the upward stroke outputs
                // 1.0, 1.5 and 2.0. Lower then becomes 2.5, and 2.5 - 2.0 >= 0.5 opens the dialog.
                if ((switchIntervalLower - switchIntervalUpper) >= resolution)
                {
                    bool? result = null;
                    // The dialog is pre-filled from the profile's stored bounds, not from the
                    // local values the sweep has moved.
                    var vm = new AdjustSwitchSectionViewModel()
                    {
                        Resolution = resolution,
                        IntervalTime = intervalTime,

                        SwitchIntervalLower = switchPointInfo.SwitchIntervalLower,
                        SwitchIntervalUpper = switchPointInfo.SwitchIntervalUpper,

                        SetPoint = switchPointInfo.SetPoint,
                        Unit = switchPointInfo.Unit
                    };

                    // The dialog is shown on the UI thread while this worker waits for its result.
                    DispatcherInvoke(new Action(() =>
                        {
                            result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_App_ProNew_AdjustSwitchSectionView", vm, PROTestProgramViewModel.View);
                        })
                        );

                    // If the dialog is accepted, the new values go into both the profile and the
                    // locals, and the sweep restarts from the new bounds.
                    if (result != null && (bool)result == true)
                    {
                        switchPointInfo.SwitchIntervalLower = switchIntervalLower = vm.SwitchIntervalLower;
                        switchPointInfo.SwitchIntervalUpper = switchIntervalUpper = vm.SwitchIntervalUpper;

                        switchPointInfo.Resolution = resolution = vm.Resolution;
                        switchPointInfo.IntervalTime = intervalTime = vm.IntervalTime;
                    }
                    else
                    {
                        // If the dialog is cancelled, PointIndex is moved forward to tell
                        // AutoCalibration to abandon this switch point. IsSwitchOccurred is false
                        // here, so no reference value is recorded.
                        PointIndex++;
                        break;
                    }
                }

                #endregion
            }

            #endregion

            #region 外部电源接点时记录参考开关电压值

            //存在待测件无自动外部电源设备
            if (IsSwitchOccurred)
            {
                // With a real source, the reference switch value is the source's actual output
                // plus the EMF of its cold-junction temperature. For example, an output of 4.0
                // plus a CJC EMF of 1.0 stores 5.0, and the CJC itself is stored for the stroke.
                // Otherwise the operator enters the value manually, and NextCalPoint parses it.
                if (PROTestProgramViewModel.WorkingCheckSource != null && (!PROTestProgramViewModel.WorkingCheckSource.CommInstance.IsVirtualed))
                {
                    double refSwitchEMFValue = uutInfo.TemperatureToEMF(PROTestProgramViewModel.RealOutputSourceCJC);
                    if (isAsc)
                    {
                        switchData.AscRefSwitchEMFValue = PROTestProgramViewModel.RealElectricOutputSource.Value + refSwitchEMFValue;
                        switchData.AscCJCValue = PROTestProgramViewModel.RealOutputSourceCJC;
                    }
                    else
                    {
                        switchData.DescRefSwitchEMFValue = PROTestProgramViewModel.RealElectricOutputSource.Value + refSwitchEMFValue;
                        switchData.DescCJCValue = PROTestProgramViewModel.RealOutputSourceCJC;
                    }
                }
                else
                {
                    WaitForManualDataCollection();
                }
            }

            #endregion

            #region 保存采集值

            // Switch mode is turned off and the collecting flags are cleared whether or not a
            // switch action was found.
            PROTestProgramViewModel.IsSwitchCalibration = false;
            RaisePropertyChanged("UUTTestData");
            switchData.IsAscCollecting = switchData.IsDescCollecting = false;
            IsOnceCollectionFinished = false;

            #endregion
        }

        /// <summary>
        /// 自动压力校准数据采集
        /// </summary>
        public override void AutoCollectData()
        {
            Pro_MovingCoil_IndicatorCalibrationProfile profile = PROTestProgramViewModel.CalibrationProfile as Pro_MovingCoil_IndicatorCalibrationProfile;

            // Uses the current point and the 0-based cycle set by AutoCalibration.
            var spdata = (UUTTestData as Pro_JJG186_1997_TestData).SourceProcessData[PointIndex].GetSetPointData(CycleIndex - 1) as Pro_MovingCoilIndicator_SingleCyclePointData;

            var uutInfo = this.UUTInfo as Pro_MovingCoilIndicatorGaugeInfo;

            bool isAsc = (CurrentTestStroke == TestStroke.Asc);

            double pointValue = PROTestProgramViewModel.CurrentSetPoint.SetPoint;

            //自动控制源输出到设定点
            PROTestProgramViewModel.AutoControlSourceOutput(this.UUTInfo, PROTestProgramViewModel.CurrentSetPoint);

            //反向校准
            if (profile.IsConverselyCalibration)
            {
                PROTestProgramViewModel.IsShowOpenDataInputPanelButton = true;
                PROTestProgramViewModel.ManualControlProcessValue = pointValue;
            }
            else
            {
                // On the way down, the display is preset to the upward reading of the same cycle
                // if one exists (it is not NaN), and otherwise to the set point.
                if (isAsc)
                    UUTDisplayValue = pointValue;
                else
                    UUTDisplayValue = double.IsNaN(spdata.AscUUTValue) ? pointValue : spdata.AscUUTValue;

                UUTDisplayUnit = uutInfo.InputSignalUnit.ToString();
            }

            spdata.IsAscCollecting = isAsc;
            spdata.IsDescCollecting = !isAsc;

            // The reference values below are computed only after this wait returns, from the
            // display or manual value left at that time.
            WaitForManualDataCollection();

            double refEMFValue = 0d;
            if (profile.IsConverselyCalibration)
            {
                // The operator's offset from the set point is mirrored. For example, a set point
                // of 100 adjusted by hand to 102 gives a bias of 2, so the reference is taken at
                // 98.
                double bias = PROTestProgramViewModel.ManualControlProcessValue - pointValue;
                pointValue -= bias;

                refEMFValue = uutInfo.TemperatureToEMF(pointValue);
            }
            else
            {
                refEMFValue = uutInfo.TemperatureToEMF(UUTDisplayValue);
            }

            // The data entry is updated on the UI thread. In test mode the reference always comes
            // from the set point after any reverse-calibration correction, ignoring the display
            // reading.
            DispatcherInvoke(new Action(() =>
            {
                if (CurrentTestStroke == TestStroke.Asc)
                {
                    if (SystemTestDevice.IsTestMode)
                        spdata.AscRefEMFValue = uutInfo.TemperatureToEMF(pointValue);
                    else
                        spdata.AscRefEMFValue = refEMFValue;
                }
                else
                {
                    if (SystemTestDevice.IsTestMode)
                        spdata.DescRefEMFValue = uutInfo.TemperatureToEMF(pointValue);
                    else
                        spdata.DescRefEMFValue = refEMFValue;
                }
            }));

            RaisePropertyChanged("UUTTestData");

            // The flags are cleared only after the values are stored.
            spdata.IsAscCollecting = spdata.IsDescCollecting = false;
            IsOnceCollectionFinished = false;
        }

        /// <summary>
        /// 初始化计量数据值
        /// </summary>
        public override void InitializeTestData()
        {
            // Without a calibration profile the existing test data is left unchanged.
            if (PROTestProgramViewModel.CalibrationProfile == null)
                return;

            var uutBaseInfo = this.UUTInfo as Pro_MovingCoilIndicatorGaugeInfo;

            UUTTestData = new Pro_JJG186_1997_TestData(this.UUTInfo as Pro_MovingCoilIndicatorGaugeInfo, PROTestProgramViewModel.CalibrationProfile as Pro_MovingCoil_IndicatorCalibrationProfile, GlobalParam.Instance.PressureTransmitter.Accuracy);
            // Only calibration items whose service condition matches the UUT are loaded.
            UUTTestData.InitialCalibrationItems(new ObservableCollection<CalibrationItem>(
                PROTestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList.Where(
                    t => t.ServiceCondition == uutBaseInfo.ServiceCondition)));
        }

        /// <summary>
        /// 初始化其它项计量数据值，目的为不影响校准信息
        /// </summary>
        public override void InitializeOtherItemTestData()
        {
            var uutBaseInfo = this.UUTInfo as Pro_MovingCoilIndicatorGaugeInfo;

            // && binds tighter than ||, so fresh data is created when there is no record or the
            // record has neither as-left nor as-found data.
            if (CalRecord == null || CalRecord.AsLeftData == null && CalRecord.AsFoundData == null)
            {
                OtherItemTestData = new Pro_JJG186_1997_TestData(uutBaseInfo, PROTestProgramViewModel.CalibrationProfile as ProcessCalibrationProfile, GlobalParam.Instance.PressureTransmitter.Accuracy);
            }
            else
            {
                // As-left data is used before as-found data when both exist.
                if (CalRecord.AsLeftData != null)
                    OtherItemTestData = CalRecord.AsLeftData;
                else
                    OtherItemTestData = CalRecord.AsFoundData;
            }
            // The current UUTInfo is attached even to data taken from an earlier record.
            OtherItemTestData.UUTInfo = uutBaseInfo;
            OtherItemTestData.InitialCalibrationItems(new ObservableCollection<CalibrationItem>(
                    PROTestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList.Where(
                        t => t.ServiceCondition == uutBaseInfo.ServiceCondition)));
        }

        /// <summary>
        /// 编辑UUT信息
        /// </summary>
        public override void EditUUTInfo(ref bool dialogResult)
        {
            // The dialog edits a UUT converted from info rebuilt by BuildInfo/LoadUUTInfo. UUTInfo
            // itself is replaced only after the dialog returns true.
            var uutInfo = UUTBaseInfo.LoadUUTInfo(UUTInfo.BuildInfo()) as Pro_MovingCoilIndicatorGaugeInfo;

            _tempUUTBaseInfo = UUTBaseInfo.LoadUUTInfo(uutInfo.BuildInfo());

            Cal2.DomainModel.UUT uut = (_tempUUTBaseInfo as Pro_MovingCoilIndicatorGaugeInfo).ConvertToUUT();
            // Carries over the calibration profile data of the current UUT so the edited UUT keeps
            // it.
            if (UUTInfo.UUT != null)
                uut.CalProfileData = UUTInfo.UUT.CalProfileData;

            EditUUTViewModel vm = new EditUUTViewModel(uut, null, TestConfiguration.Configuration, false)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT"),
                IsShowOKBtn = true,
                IsEnableEditUUTType = false,
                IsTestProgramEntry = true,
                IsShowEditBatchButton = false,
            };

            bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", vm,
                PROTestProgramViewModel.View, PROTestProgramViewModel.MyWindow);

            // dialogResult is set only on OK; on cancel it keeps the value the caller passed in.
            if (result.HasValue && result.Value)
            {
                dialogResult = true;

                // If the edited UUT does not convert to Pro_MovingCoilIndicatorGaugeInfo, UUTInfo
                // stays unchanged even though dialogResult is already true.
                uutInfo = UUTBaseInfo.CreateInstance(uut) as Pro_MovingCoilIndicatorGaugeInfo;
                if (uutInfo != null)
                {
                    UUTInfo = uutInfo;
                    SetUUTInputElectricUnit(UUTInfo);
                }
            }
        }

        public override void NextCalPoint()
        {
            // In switch mode the typed reference switch value for the current stroke is stored.
            // Otherwise the typed reference EMF value is stored.
            if (PROTestProgramViewModel.IsSwitchCalibration)
            {
                var switchData = (UUTTestData as Pro_JJG186_1997_TestData).SwitchProcessData[PointIndex].GetSetPointData(CycleIndex - 1) as ProSwitch_MovingCoilIndicator_SingleCyclePointData;

                double value;
                if (CurrentTestStroke == TestStroke.Asc)
                {
                    // If the text does not parse, the method returns early, so
                    // IsClickSaveValueCommand stays unset and nothing is saved.
                    if (!double.TryParse(switchData.AscRefSwitchEMFValueStr, out value))
                        return;

                    switchData.AscRefSwitchEMFValue = value;
                }
                else
                {
                    if (!double.TryParse(switchData.DescRefSwitchEMFValueStr, out value))
                        return;

                    switchData.DescRefSwitchEMFValue = value;
                }
            }
            else
            {
                var spdata = (UUTTestData as Pro_JJG186_1997_TestData).SourceProcessData[PointIndex].GetSetPointData(CycleIndex - 1) as Pro_MovingCoilIndicator_SingleCyclePointData;
                double value;
                if (CurrentTestStroke == TestStroke.Asc)
                {
                    if (!double.TryParse(spdata.AscRefEMFValueStr, out value))
                        return;

                    spdata.AscRefEMFValue = value;
                }
                else
                {
                    if (!double.TryParse(spdata.DescRefEMFValueStr, out value))
                        return;

                    spdata.DescRefEMFValue = value;
                }

                // The stored EMF is converted back to a temperature for the display.
                UUTDisplayValue = (UUTTestData.UUTInfo as Pro_TemperatureGaugeInfoBase).EMFToTemperautre(value);
            }
            IsClickSaveValueCommand = true;
        }

        /// <summary>
        /// 设置默认值
        /// </summary>
        public override void SetDefaultValue()
        {
            if (UUTTestData == null)
                return;

            // Default values are filled in only when the data is a Pro_JJG186_1997_TestData.
            Pro_JJG186_1997_TestData data = UUTTestData as Pro_JJG186_1997_TestData;
            if (data != null)
            {
                data.PaddingTestData();
            }
        }

        public override void SetUUTDataFormat()
        {
            Pro_MovingCoilIndicatorGaugeInfo uutInfo = UUTInfo as Pro_MovingCoilIndicatorGaugeInfo;

            // TC-type gauges take input to one decimal place with a step of .1, for example 25.3.
            // All others use two places with a step of .01, for example 25.34.
            if (uutInfo.IsTCType)
            {
                UUTDataInputInterval = ".1";
                UUTDataInputFormat = "0.0";
            }
            else
            {
                UUTDataInputInterval = ".01";
                UUTDataInputFormat = "0.00";
            }
        }

        #endregion
    }
}
