/*
 * Calibrates a digital indicating instrument: the source is driven to each profile point on an
 * ascending and then a descending stroke, and the instrument's reading is stored in per-cycle
 * slots of a Pro_DigitalIndicator_TestData object. Readings come from user entry, live device data
 * or a camera reader, and the data is then assigned and calculated. When the profile enables
 * switch checking, a second phase sweeps the source through each switch interval while a
 * multimeter watches for the switch to change state. AutoCalibration and Calibrate run the loops
 * and set PointIndex, CycleIndex and CurrentTestStroke, which every collection method reads to
 * pick its slot. NextCalPoint and IsClickSaveValueCommand connect user entry to the waiting loops.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.CalibrationPointProfile;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.Profiles.ProcessNew;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.UUTInfo.ProcessNew;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Device.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Wpf.Modules.ProcessTestProgram.Views;
using Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.Entities;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.Modules.UUT.Views;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Converters;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DataAccess;
using Cal2.Metro;
using Timer = System.Timers.Timer;
using UserPlugsBase;

namespace Cal2.Wpf.Modules.ProcessTestProgram.ViewModels
{
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    /// 数字式指示仪表校准试验面板视图模型
    /// </summary>
    public class DigitalIndicatorTestPanelViewModel : ProcessUUTTestPanelViewModelBase
    {
        /// <summary>
        /// 当前开关SetPoint数据
        /// </summary>
        private ProSwitch_SetPointData_Base _SelectedSwitchProcessData;
        /// <summary>
        /// 是否开关切换标识
        /// </summary>
        private bool _IsSwitchOccurred;
        /// <summary>
        /// 点数
        /// </summary>
        private int _PointsCount;
        #region 属性
        /// <summary>
        /// 当前开关SetPoint数据
        /// </summary>
        public ProSwitch_SetPointData_Base SelectedSwitchProcessData
        {
            // Switch point record currently being collected; both switch loops set it to the
            // SwitchProcessData entry for the current point before calling AutoSwitchCollectData.
            get { return _SelectedSwitchProcessData; }
            set { SetPropertyValue(ref _SelectedSwitchProcessData, value, () => SelectedSwitchProcessData); }
        }
        /// <summary>
        /// 是否开关切换标识
        /// </summary>
        public bool IsSwitchOccurred
        {
            // True once a multimeter reading differs from the one taken when the switch sweep
            // began. NextCalPoint ignores entries while it is false, and AutoSwitchCollectData
            // stores values only when it ends true.
            get { return _IsSwitchOccurred; }
            set { SetPropertyValue(ref _IsSwitchOccurred, value, () => IsSwitchOccurred); }
        }

        /// <summary>
        /// Number of profile points; Calibrate sets it from the DUT profile and uses it as the
        /// bound of both stroke loops.
        /// </summary>
        public int PointsCount
        {
            get { return _PointsCount; }
            set { SetPropertyValue(ref _PointsCount, value, () => this.PointsCount); }
        }
        #endregion
        #region 构造函数
        /// <summary>
        /// 数字式指示仪表校准试验面板视图模型构造函数
        /// </summary>
        /// <param name="uutInfo">被检表信息</param>
        /// <param name="testConfig">试验配置信息</param>
        /// <param name="ptpViewModel">压力试验程序主视图</param>
        public DigitalIndicatorTestPanelViewModel(UUTBaseInfo uutInfo, TestProgramConfiguration testConfig, ProcessTestProgramBaseViewModel ptpViewModel)
            : base(uutInfo, testConfig, ptpViewModel)
        {
            // A temperature indicator with no input signal type takes the type from its attached
            // UUT object, if there is one; other info types pass unchanged.
            if (UUTInfo is Pro_TemperatureIndicatorGaugeInfo)
            {
                Pro_TemperatureIndicatorGaugeInfo info = UUTInfo as Pro_TemperatureIndicatorGaugeInfo;
                if (info.InputSignalType == null && info.UUT != null)
                    info.InputSignalType = info.UUT.Pro_InputSignalTypeObject;
            }
            // Channel configuration is hidden for this panel type.
            IsShowChannelConfig = false;
        }
        #endregion
        #region 方法
        /// <summary>
        /// Aborts the worker thread unless it is already stopped, clears the panel flags, then
        /// unmarks each set point flagged as in collection. Any exception is swallowed, so this
        /// method never throws.
        /// </summary>
        public override void OnStoppingCalibration()
        {
            try
            {
                //终止校准线程
                if (autoCalibrationThread != null && autoCalibrationThread.ThreadState != ThreadState.Stopped)
                    autoCalibrationThread.Abort();
                //终止开始测试按钮
                CanStartAutoCalibration = false;
                // The chained assignment sets all four flags to false.
                IsCalibrating = IsShowDisplayValueCollentionPanel = IsCollecting = IsOnceCollectionFinished = false;

                // With no test data, or data of another type, only the flags above are cleared.
                if (this.UUTTestData == null)
                    return;

                Pro_DigitalIndicator_TestData utd = this.UUTTestData as Pro_DigitalIndicator_TestData;
                if (utd == null)
                    return;

                if (utd.SourceProcessData != null)
                {
                    foreach (var item in utd.SourceProcessData)
                    {
                        if (item.SetPointDataList == null)
                            continue;
                        // ToList copies the list before ForEach runs; both the ascending and the
                        // descending collecting flag of each point are cleared.
                        item.SetPointDataList.ToList().ForEach(t => t.IsAscCollecting = t.IsDescCollecting = false);
                    }
                }

                if (utd.SwitchProcessData != null)
                {
                    foreach (var item in utd.SwitchProcessData)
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
        /// 手动录入数据
        /// </summary>
        public override void ManualCollectData()
        {
            // A manual read is refused while a collection is already running.
            if (IsCollecting)
                return;
            // The wait and averaging in ReadDutElectricy run on a new thread so the caller returns
            // at once. If the multimeter collection is empty, Average throws, and the catch resets
            // IsCollecting and logs the exception.
            Thread thread = new Thread(() =>
            {
                try
                {
                    //读取表头电压值
                    PhysicalQuantity value = ReadDutElectricy();
                }
                catch (Exception ex)
                {
                    IsCollecting = false;
                    Cal2Logger.Instance.Exception(ex);
                }
            });
            // As a background thread it does not keep the process alive on exit.
            thread.IsBackground = true;
            thread.Start();
        }
        /// <summary>
        /// 自动校准
        /// </summary>
        public override void AutoCalibration()
        {
            // Runs on the caller's thread and blocks until all cycles and the switch phase are
            // done.
            IsCalibrating = true;
            IsCalibrationFinished = false;
            PROTestProgramViewModel.IsSwitchCalibration = false;
            // All is used only to visit each panel; its lambda always returns true, so the walk
            // reaches every panel and disables its start.
            PROTestProgramViewModel.UUTTestPanels.All(t => { ((ProcessUUTTestPanelViewModelBase)t).CanStartAutoCalibration = false; return true; });
            // The cast result is used without a null check, so the program profile must be a
            // Pro_Digital_IndicatorCalibrationProfile here.
            Pro_Digital_IndicatorCalibrationProfile profile = this.PROTestProgramViewModel.CalibrationProfile as Pro_Digital_IndicatorCalibrationProfile;
            PROTestProgramViewModel.IsShowOpenDataInputPanelButton = false;  //隐藏数据输入文本框
            // Multimeter use follows whether switch checking is enabled.
            PROTestProgramViewModel.IsUseMultimeter = profile.IsCheckSwitchValue;
            IsShowDisplayValueCollentionPanel = true;
            // For TDAP devices a 100 ms timer is created once and reused by later runs. Its
            // Elapsed handler is attached only on creation, and AutoCollectData starts and stops
            // it around each point.
            if (IsTDAPDevice)
            {
                if (updateUUTLiveDataValidityTimerThread == null)
                {
                    updateUUTLiveDataValidityTimerThread = new System.Timers.Timer(100) { };
                    updateUUTLiveDataValidityTimerThread.Elapsed += UpdateUUTLiveDataValidityTimerThread_Elapsed;
                }
            }
            // CycleIndex is one-based; the collection methods subtract one to pick the cycle slot.
            for (int cycle = 0; cycle < profile.Cycles; cycle++)
            {
                PROTestProgramViewModel.ButtonEvent();
                PROTestProgramViewModel.CycleIndex = CycleIndex = cycle + 1;
                PointIndex = -1;

                TestStroke[] testStrokes = new TestStroke[] { TestStroke.Asc, TestStroke.Desc };
                foreach (TestStroke ts in testStrokes)
                {
                    CurrentTestStroke = ts;
                    int i = 0;
                    int pointIndex = -1;
                    if (ts == TestStroke.Desc)
                    {
                        pointIndex = profile.Points.Count;
                    }
                    // Each stroke counts i from 1 to the point count while pointIndex moves up
                    // from -1 or down from the count, skipping one end. With 3 points, ascending
                    // skips 0 and collects 1 and 2, and descending skips 2 and collects 1 and 0.
                    // AutoCollectData fills the skipped ends by copying the top point's ascending
                    // reading into its descending slot and the bottom point's descending reading
                    // into its ascending slot.
                    while (true)
                    {
                        if ((++i) > profile.Points.Count)
                            break;

                        if (ts == TestStroke.Asc)
                        {
                            if ((++pointIndex) == 0)
                                continue;
                        }
                        else
                        {
                            if ((--pointIndex) == profile.Points.Count - 1)
                                continue;
                        }
                        PROTestProgramViewModel.CurrentSetPoint = profile.Points[pointIndex];
                        // SourceProcessData is indexed with the same index as profile.Points, so
                        // the two lists must have matching counts.
                        SelectedSourceProcessData = ((this.UUTTestData as Pro_DigitalIndicator_TestData)).SourceProcessData[pointIndex];
                        PointIndex = pointIndex;
                        PROTestProgramViewModel.ProgramStatus = TestProgramStatus.CollectingData;
                        AutoCollectData();
                        GlobalDAO.GetEnvironmentRealInfo(profile); //取实时环境信息
                        PROTestProgramViewModel.ButtonEvent();
                    }
                }
            }
            // Main point results are assigned and calculated once, after all cycles and strokes.
            UUTTestData.AssignmentData();
            UUTTestData.Calculate();

            #region 开关校准
            if (profile.IsCheckSwitchValue)
            {
                // The switch phase runs only if the switch gear can be set; otherwise it is
                // skipped and the run ends normally.
                if (PROTestProgramViewModel.SetSwitchGear())
                {
                    PROTestProgramViewModel.IsSwitchCalibration = true;
                    // Points form the outer loop here: each switch point gets one prompt, then
                    // SwitchCycle cycles of an ascending and a descending sweep.
                    for (int pointIndex = 0; pointIndex < profile.SwitchPoints.Count; pointIndex++)
                    {
                        PROTestProgramViewModel.ButtonEvent();
                        PointIndex = pointIndex;
                        DispatcherInvoke(() => ACalMessageBox.ShowInfo(
                        string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_PRONEW_SWITCHCALBRATIONTIPS"), profile.SwitchPoints[pointIndex].ToString())));

                        TestStroke[] testStrokes = new TestStroke[] { TestStroke.Asc, TestStroke.Desc };
                        for (int cycle = 0; cycle < profile.SwitchCycle; cycle++)
                        {
                            PROTestProgramViewModel.CycleCount = profile.SwitchCycle;
                            PROTestProgramViewModel.CycleIndex = CycleIndex = cycle + 1;
                            foreach (TestStroke ts in testStrokes)
                            {
                                CurrentTestStroke = ts;
                                PROTestProgramViewModel.CurrentSetPoint = profile.SwitchPoints[pointIndex];
                                // The selected record also receives its reference values: the set
                                // point, and its electrical equivalent from TemperatureToEMF, for
                                // which UUTInfo is cast to Pro_TemperatureGaugeInfoBase.
                                SelectedSwitchProcessData = (this.UUTTestData as Pro_DigitalIndicator_TestData).SwitchProcessData[pointIndex];
                                (this.UUTTestData as Pro_DigitalIndicator_TestData).SwitchProcessData[pointIndex].UUTRefValue = PROTestProgramViewModel.CurrentSetPoint.SetPoint;
                                (this.UUTTestData as Pro_DigitalIndicator_TestData).SwitchProcessData[pointIndex].UUTRefElectricValue = (UUTInfo as Pro_TemperatureGaugeInfoBase).TemperatureToEMF(PROTestProgramViewModel.CurrentSetPoint.SetPoint);
                                PROTestProgramViewModel.ProgramStatus = TestProgramStatus.CollectingData;

                                AutoSwitchCollectData();
                                GlobalDAO.GetEnvironmentRealInfo(profile); //取实时环境信息
                                PROTestProgramViewModel.ButtonEvent();
                                // AutoSwitchCollectData increments PointIndex when the user
                                // cancels the interval dialog. The mismatch leaves the stroke loop
                                // here and the cycle loop below.
                                if (PointIndex != pointIndex)
                                    break;
                            }
                            if (PointIndex != pointIndex)
                                break;
                        }
                        // For a point left this way, every cycle's set-point data is flagged as
                        // collected on both strokes.
                        if (PointIndex != pointIndex)
                        {
                            foreach (var item in (this.UUTTestData as Pro_DigitalIndicator_TestData).SwitchProcessData[pointIndex].SetPointDataList)
                            {
                                item.IsAscCollected = item.IsDescCollected = true;
                            }
                        }
                    }
                }
            }
            #endregion

            // Restores the program status and panel flags once both phases are finished.
            PROTestProgramViewModel.ProgramStatus = TestProgramStatus.Calibrating;
            IsShowDisplayValueCollentionPanel = false;
            IsCalibrating = false;
            PROTestProgramViewModel.IsSwitchCalibration = false;
            IsCalibrationFinished = true;
            // Start is enabled again on every panel; the lambda returns true so All visits them
            // all.
            PROTestProgramViewModel.UUTTestPanels.All(t => { ProcessUUTTestPanelViewModelBase UT = ((ProcessUUTTestPanelViewModelBase)t); UT.CanStartAutoCalibration = true; return true; });
        }

        /// <summary>
        /// Finds one switch transition for the current switch point, stroke and cycle. It steps the
        /// check source through the switch interval, reads the multimeter after each step, and once
        /// a state change holds, stores the source value that caused it.
        /// </summary>
        public void AutoSwitchCollectData()
        {
            // The slot comes from PointIndex and the zero-based cycle CycleIndex - 1, so the
            // caller must set both first.
            var spdata = (this.UUTTestData as Pro_DigitalIndicator_TestData).SwitchProcessData[PointIndex].GetSetPointData(CycleIndex - 1);
            bool isUp = CurrentTestStroke == TestStroke.Asc;
            Pro_TemperatureIndicatorGaugeInfo gaugeInfo = UUTInfo as Pro_TemperatureIndicatorGaugeInfo;
            spdata.IsAscCollecting = isUp;
            spdata.IsDescCollecting = !isUp;
            //开关序列
            Pro_Digital_IndicatorCalibrationProfile profile = this.PROTestProgramViewModel.CalibrationProfile as Pro_Digital_IndicatorCalibrationProfile;
            // Falls back to the DUT profile when the program profile is not of this type.
            if ((profile == null) && UUTInfo.DUTProfile != null)
                profile = UUTInfo.DUTProfile as Pro_Digital_IndicatorCalibrationProfile;
            // The cast is not checked, so each switch point must be a
            // ProNew_SwitchCalibrationPointInfo.
            ProNew_SwitchCalibrationPointInfo point = profile.SwitchPoints[PointIndex] as ProNew_SwitchCalibrationPointInfo;
            // lower and upper are working copies that the sweep moves; the point keeps its
            // configured bounds unless the user edits them in the dialog below.
            double lower = point.SwitchIntervalLower;
            double upper = point.SwitchIntervalUpper;
            double rosetion = point.Resolution;
            double intervalTime = point.IntervalTime;

            // The reading before any step is the reference state. Any later reading that differs
            // from it counts as a switch, and only a reading of exactly 1 is shown as on.
            double initVolt = (PROTestProgramViewModel.WorkingMultimeter.CommInstance as IMultimeter).GetMeasurementValue().Value;//开关初始状态
            PROTestProgramViewModel.IsSwitchOn = (initVolt == 1); //当前开关状态

            IsSwitchOccurred = false;

            // The sweep ends on a confirmed change, on a stop request, or when the user cancels
            // the interval dialog.
            while (true)
            {
                if (!IsContinueRunning())
                {
                    break;
                }

                PROTestProgramViewModel.ButtonEvent();
                // With a virtual check source nothing is driven and no delay is taken; the loop
                // only keeps reading the multimeter.
                if (!PROTestProgramViewModel.WorkingCheckSource.CommInstance.IsVirtualed)
                {
                    // Ascending moves up from the lower bound and descending moves down from the
                    // upper bound, one resolution per step. It waits IntervalTime seconds after
                    // each output, so 0.5 gives a 500 ms sleep.
                    if (isUp)
                    {
                        //输入和当前界面相关的开关最低点值到开关开启
                        PROTestProgramViewModel.AutoControlSwitchOutput(UUTInfo, new CalibrationPointInfo(lower, point.Unit));
                        lower += rosetion;
                        Thread.Sleep(Convert.ToInt32(intervalTime * 1000));
                    }
                    else
                    {
                        //输入和当前界面相关的开关最大值到开关关闭
                        PROTestProgramViewModel.AutoControlSwitchOutput(UUTInfo, new CalibrationPointInfo(upper, point.Unit));
                        upper -= rosetion;
                        Thread.Sleep(Convert.ToInt32(intervalTime * 1000));
                    }
                }

                double voltage = (PROTestProgramViewModel.WorkingMultimeter.CommInstance as IMultimeter).GetMeasurementValue().Value;//万用表电压
                PROTestProgramViewModel.IsSwitchOn = (voltage == 1); //开启状态
                IsSwitchOccurred = (voltage != initVolt);//是否开关状态发生切换
                // A change must hold over repeated reads. i starts at 1 and the do loop reads
                // again until i reaches 5, so up to four more reads follow. If any of them matches
                // the initial state, IsSwitchOccurred goes false and the sweep goes on. If all
                // four still differ, i equals 5 and the sweep ends with IsSwitchOccurred true.
                if (IsSwitchOccurred)
                {
                    int i = 1; //开关切换次数
                    int j = 5; //设定切换尝试最多切换5次
                    do
                    {
                        voltage = (PROTestProgramViewModel.WorkingMultimeter.CommInstance as IMultimeter).GetMeasurementValue().Value;//万用表电压
                        PROTestProgramViewModel.IsSwitchOn = (voltage == 1); //开启状态
                        IsSwitchOccurred = (voltage != initVolt);
                        if (!IsSwitchOccurred)
                            break;
                        i++;
                    } while (i < j);
                    if (i == j)
                        break;
                }

                // The interval is used up once a moving bound has passed the other by a full step.
                // With lower 10, upper 20 and resolution 1, the upward sweep stops at lower 21 (21
                // - 20 = 1), and the downward sweep at upper 9 (10 - 9 = 1). The user then gets
                // the interval dialog.
                if ((lower - upper) >= rosetion)
                {
                    // The dialog starts from the point's configured bounds, not the moved working
                    // copies.
                    AdjustSwitchSectionViewModel vm = new AdjustSwitchSectionViewModel
                    {
                        Resolution = rosetion,
                        IntervalTime = intervalTime, //间隔时间
                        SwitchIntervalLower = point.SwitchIntervalLower, //开关最低点
                        SwitchIntervalUpper = point.SwitchIntervalUpper, //开关最高点
                        SetPoint = point.SetPoint, //开关点
                        Unit = point.Unit,//开关单位
                    };

                    bool? result = null;
                    // The dialog is shown on the UI thread, and its result is read after
                    // DispatcherInvoke returns.
                    DispatcherInvoke(() => result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_App_ProNew_AdjustSwitchSectionView", vm, PROTestProgramViewModel.View));
                    // On OK the edited values are written into the point and the working copies
                    // restart from them, so the next pass sweeps the new interval. On cancel
                    // PointIndex is incremented; callers compare it with their own index and
                    // abandon this point.
                    if (result.HasValue && result.Value)
                    {
                        point.SwitchIntervalLower = lower = vm.SwitchIntervalLower;
                        point.SwitchIntervalUpper = upper = vm.SwitchIntervalUpper;
                        point.Resolution = rosetion = vm.Resolution;
                        point.IntervalTime = intervalTime = vm.IntervalTime;
                    }
                    else
                    {
                        PointIndex++;
                        break;
                    }
                }
            }

            // On a stop request it returns without storing a value or clearing the collecting
            // flags.
            if (!IsContinueRunning())
            {

                return;
            }

            // Values are stored only when a confirmed change ended the sweep; a cancelled point
            // stores nothing.
            if (IsSwitchOccurred)
            {
                // With a real check source the value comes from the source. With a virtual one,
                // WaitForManualDataCollection waits for the user, and NextCalPoint parses the
                // entry.
                if (PROTestProgramViewModel.WorkingCheckSource != null && !PROTestProgramViewModel.WorkingCheckSource.CommInstance.IsVirtualed)
                {
                    if (isUp)
                    {
                        // SwitchCalType E records electrical values: the source's own reading when
                        // SourceInfo has one, otherwise the program's electric output and CJC
                        // temperature. For thermocouple types the UUT value adds the EMF of the
                        // CJC temperature to the measured value; other types store the measured
                        // value as it is.
                        if (profile != null && profile.SwitchCalType == Pro_SwitchCalType.E)
                        {
                            if (this.SourceInfo != null && !this.SourceInfo.Electric.IsEmpty())
                            {
                                spdata.AscUUTActualValue = this.SourceInfo.Electric.Value;
                                spdata.AscCJCValue = this.SourceInfo.CJCTemperatureValue;
                            }
                            else
                            {
                                spdata.AscUUTActualValue = PROTestProgramViewModel.RealElectricOutputSource.Value;
                                spdata.AscCJCValue = PROTestProgramViewModel.RealOutputSourceCJC;
                            }
                            if (gaugeInfo.IsTCType)
                                spdata.AscUUTValue = spdata.AscUUTActualValue + gaugeInfo.TemperatureToEMF(spdata.AscCJCValue);
                            else
                                spdata.AscUUTValue = spdata.AscUUTActualValue;
                        }
                        else
                        {
                            // Other switch types record a temperature, from SourceInfo when it has
                            // one and otherwise from the program's output, plus a text copy
                            // rounded to the test data's decimal digits.
                            if (this.SourceInfo != null && !this.SourceInfo.Temperature.IsEmpty())
                            {
                                spdata.AscUUTValue = this.SourceInfo.Temperature.Value;
                            }
                            else
                            {
                                spdata.AscUUTValue = PROTestProgramViewModel.RealOutputSource.Value;
                            }
                            spdata.AscUUTValueStr = DecimalDigitsRound.Round(spdata.AscUUTValue, this.UUTTestData.UUTDecimalDigits);
                        }
                    }
                    else
                    {
                        // The descending stroke fills the Desc fields by the same rules as the
                        // ascending branch.
                        if (profile != null && profile.SwitchCalType == Pro_SwitchCalType.E)
                        {
                            if (this.SourceInfo != null && !this.SourceInfo.Electric.IsEmpty())
                            {
                                spdata.DescUUTActualValue = this.SourceInfo.Electric.Value;
                                spdata.DescCJCValue = this.SourceInfo.CJCTemperatureValue;
                            }
                            else
                            {
                                spdata.DescUUTActualValue = PROTestProgramViewModel.RealElectricOutputSource.Value;
                                spdata.DescCJCValue = PROTestProgramViewModel.RealOutputSourceCJC;
                            }
                            if (gaugeInfo.IsTCType)
                                spdata.DescUUTValue = spdata.DescUUTActualValue + gaugeInfo.TemperatureToEMF(spdata.DescCJCValue);
                            else
                                spdata.DescUUTValue = spdata.DescUUTActualValue;
                        }
                        else
                        {
                            if (this.SourceInfo != null && !this.SourceInfo.Temperature.IsEmpty())
                            {
                                spdata.DescUUTValue = this.SourceInfo.Temperature.Value;
                            }
                            else
                            {
                                spdata.DescUUTValue = PROTestProgramViewModel.RealOutputSource.Value;
                            }
                            spdata.DescUUTValueStr = DecimalDigitsRound.Round(spdata.DescUUTValue, this.UUTTestData.UUTDecimalDigits);
                        }
                    }
                }
                else
                    WaitForManualDataCollection();
            }

            // Views are notified and the collecting flags cleared on every path that reaches here,
            // including a cancelled interval.
            RaisePropertyChanged("UUTTestData");
            spdata.IsAscCollecting = spdata.IsDescCollecting = false;
            IsOnceCollectionFinished = false;
        }
        /// <summary>
        /// 自动采点
        /// </summary>
        public override void AutoCollectData()
        {
            // The program profile is cast without a null check; its Points and converse flag are
            // used below.
            Pro_Digital_IndicatorCalibrationProfile profile = this.PROTestProgramViewModel.CalibrationProfile as Pro_Digital_IndicatorCalibrationProfile;
            // The slot is chosen by PointIndex and the zero-based cycle CycleIndex - 1.
            Pro_DigitalIndicator_SingleCyclePointData spdata = (((this.UUTTestData as Pro_DigitalIndicator_TestData)).SourceProcessData)[PointIndex].GetSetPointData(CycleIndex - 1) as Pro_DigitalIndicator_SingleCyclePointData;
            Pro_TemperatureIndicatorGaugeInfo gaugeInfo = UUTInfo as Pro_TemperatureIndicatorGaugeInfo;
            bool isUp = CurrentTestStroke == TestStroke.Asc;
            double setPoint = PROTestProgramViewModel.CurrentSetPoint.SetPoint;
            // In converse calibration the source is driven to the set point in that point's unit,
            // the data-entry button is shown and the manual process value is preset. Otherwise the
            // source follows CurrentSetPoint, and the display value is prefilled with the set
            // point in the gauge's input signal unit.
            if (profile.IsConverselyCalibration)
            {
                PROTestProgramViewModel.IsShowOpenDataInputPanelButton = true;
                PROTestProgramViewModel.AutoControlSourceOutput(UUTInfo, new CalibrationPointInfo(setPoint, PROTestProgramViewModel.CurrentSetPoint.Unit));
                PROTestProgramViewModel.ManualControlProcessValue = setPoint;
            }
            else
            {
                PROTestProgramViewModel.AutoControlSourceOutput(UUTInfo, PROTestProgramViewModel.CurrentSetPoint);
                UUTDisplayValue = setPoint;
                UUTDisplayUnit = gaugeInfo.InputSignalUnit.ToString();
            }
            spdata.IsAscCollecting = isUp;
            spdata.IsDescCollecting = !isUp;
            // For TDAP devices the limit time is reset and the validity timer started. The loop
            // then calls WaitForManualDataCollection and sleeps 100 ms between checks until
            // IsLiveDataValid is true, which needs the timer created in AutoCalibration.
            if (IsTDAPDevice)
            {
                liveDataLimitTime = DateTime.Now;
                updateUUTLiveDataValidityTimerThread.Start();
                while (true)
                {
                    if (IsLiveDataValid)
                    {
                        break;
                    }
                    else
                    {
                        WaitForManualDataCollection();
                        Thread.Sleep(100);
                    }
                }
            }
            else
            {
                // Other devices wait once for the manual reading.
                WaitForManualDataCollection();
            }
            // Values are written on the UI thread: the display value for ordinary devices, the
            // live value for TDAP devices. These copies fill the end slots that the
            // AutoCalibration stroke loops skip.
            DispatcherInvoke(() =>
            {
                if (!IsTDAPDevice)
                {
                    if (CurrentTestStroke == TestStroke.Asc)
                    {
                        spdata.AscUUTValue = UUTDisplayValue;
                        if (PointIndex == profile.Points.Count - 1)
                            spdata.DescUUTValue = spdata.AscUUTValue;
                    }
                    else
                    {
                        spdata.DescUUTValue = UUTDisplayValue;
                        if (PointIndex == 0)
                            spdata.AscUUTValue = spdata.DescUUTValue;
                    }
                }
                else
                {
                    if (CurrentTestStroke == TestStroke.Asc)
                    {
                        spdata.AscUUTValue = UUTLiveData;
                        if (PointIndex == profile.Points.Count - 1)
                            spdata.DescUUTValue = spdata.AscUUTValue;
                    }
                    else
                    {
                        spdata.DescUUTValue = UUTLiveData;
                        if (PointIndex == 0)
                            spdata.AscUUTValue = spdata.DescUUTValue;
                    }
                }
            });
            // Stopping the timer and resetting validity makes the next point wait for fresh live
            // data.
            if (updateUUTLiveDataValidityTimerThread != null)
            {
                updateUUTLiveDataValidityTimerThread.Stop();
                IsLiveDataValid = false;
            }
            RaisePropertyChanged("UUTTestData");
            spdata.IsAscCollecting = spdata.IsDescCollecting = false;
            IsOnceCollectionFinished = false;
        }

        /// <summary>
        /// Waits CollectionTimes × 500 ms (4 gives 2 s), then averages all values in the multimeter
        /// collection and takes the unit of the first one. An empty collection makes Average throw
        /// and leaves IsCollecting true for the caller to reset. The profile here comes from
        /// TestConfiguration, not from the program view model.
        /// </summary>
        public PhysicalQuantity ReadDutElectricy()
        {
            IsOnceCollectionFinished = false;
            IsCollecting = true;
            Pro_Digital_IndicatorCalibrationProfile profile = this.TestConfiguration.Profile as Pro_Digital_IndicatorCalibrationProfile;
            Thread.Sleep(profile.CollectionTimes * 500);  //等待数据线程执行2次
            ObservableCollection<PhysicalQuantity> collections = this.PROTestProgramViewModel.MultimeterValueCollection;
            PhysicalQuantity value = PhysicalQuantity.CreateRightInstance(collections.Select(t => t.Value).Average(), collections.FirstOrDefault().Unit);
            IsCollecting = false;
            IsOnceCollectionFinished = true;
            return value;
        }

        /// <summary>
        /// 初始化试验数据
        /// </summary>
        public override void InitializeTestData()
        {
            // Through ?. a null TestConfiguration gives null, which is not equal to false, so it
            // takes the traditional branch below.
            if (TestConfiguration?.UsingTraditionalModel == false)
            {
                // The new model needs a DUT profile; without one, no test data is built.
                if (UUTInfo.DUTProfile == null)
                    return;
                var profile = UUTInfo.DUTProfile as Pro_Digital_IndicatorCalibrationProfile;
                if (profile != null)
                {
                    // The switch configuration is shown only when the profile enables switch
                    // checking.
                    IsShowSwitchConfig = profile.IsCheckSwitchValue;  //是否开启开关量校准，是否显示开关量配置界面
                }

                //初始化试验数据
                UUTTestData = new Pro_DigitalIndicator_TestData(UUTInfo as Pro_TemperatureIndicatorGaugeInfo, UUTInfo.DUTProfile, null);

                Pro_DigitalIndicator_TestData utd = this.UUTTestData as Pro_DigitalIndicator_TestData;
                if (utd != null)
                {
                    // In JJG mode the calibration items are those matching the UUT's service
                    // condition; otherwise no item list is passed.
                    if (utd.IsJJGMode)
                    {
                        UUTTestData.InitialCalibrationItems(new ObservableCollection<CalibrationItem>(TestConfiguration.Configuration.CalibrationItemList.Where(t => t.ServiceCondition == UUTInfo.ServiceCondition)));
                    }
                    else
                    {
                        UUTTestData.InitialCalibrationItems(null);
                    }
                }
            }
            else
            {
                // Traditional model: data is built from the program profile and the pressure
                // transmitter accuracy in the global parameters. With no program profile,
                // UUTTestData keeps its previous value.
                Pro_TemperatureIndicatorGaugeInfo pGaugeInfo = UUTInfo as Pro_TemperatureIndicatorGaugeInfo;
                if (PROTestProgramViewModel.CalibrationProfile != null)
                {
                    UUTTestData =UUTTestData = new Pro_DigitalIndicator_TestData(pGaugeInfo, PROTestProgramViewModel.CalibrationProfile as Pro_Digital_IndicatorCalibrationProfile, GlobalParam.Instance.PressureTransmitter.Accuracy);
                    // Stability data is padded only when an item list exists.
                    if (PROTestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList != null)
                    {
                        UUTTestData.InitialCalibrationItems(new ObservableCollection<CalibrationItem>(PROTestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList.Where(t => t.ServiceCondition == pGaugeInfo.ServiceCondition)));
                        (this.UUTTestData as Pro_DigitalIndicator_TestData).PaddingStabilityData();
                    }
                }

            }
        }

        /// <summary>
        /// 初始化累计试验和返修试验数据
        /// </summary>
        public override void InitializeOtherItemTestData()
        {
            Pro_TemperatureIndicatorGaugeInfo pGaugeInfo = UUTInfo as Pro_TemperatureIndicatorGaugeInfo;
            // A saved record is reused, with as-left data preferred over as-found data. With no
            // record, or neither data set, fresh test data is built from the program profile.
            if (CalRecord == null || (CalRecord.AsLeftData == null && CalRecord.AsFoundData == null))
            {
                OtherItemTestData = new Pro_DigitalIndicator_TestData(pGaugeInfo, PROTestProgramViewModel.CalibrationProfile as ProcessCalibrationProfile, GlobalParam.Instance.PressureTransmitter.Accuracy);
            }
            else
            {
                if (CalRecord.AsLeftData != null)
                {
                    OtherItemTestData = CalRecord.AsLeftData;
                }
                else
                {
                    OtherItemTestData = CalRecord.AsFoundData;
                }
            }
            // UUT info is reassigned in every case, so reused data refers to the current gauge.
            OtherItemTestData.UUTInfo = pGaugeInfo;
            // Items are filtered by the gauge's service condition and applied only when the list
            // exists.
            if (PROTestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList != null)
                OtherItemTestData.InitialCalibrationItems(new ObservableCollection<CalibrationItem>(PROTestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList.Where(t => t.ServiceCondition == pGaugeInfo.ServiceCondition)));
        }

        /// <summary>
        /// 编辑UUTInfo
        /// </summary>
        /// <param name="dialogResult"></param>
        public override void EditUUTInfo(ref bool dialogResult)
        {
            // UUTInfo is rebuilt from its BuildInfo output, that result is rebuilt again into
            // _tempUUTBaseInfo, and this is converted to the UUT object edited in the dialog.
            Pro_TemperatureIndicatorGaugeInfo gaugeInfo = UUTBaseInfo.LoadUUTInfo(UUTInfo.BuildInfo()) as Pro_TemperatureIndicatorGaugeInfo;
            _tempUUTBaseInfo = UUTBaseInfo.LoadUUTInfo(gaugeInfo.BuildInfo());
            UUT uut = (_tempUUTBaseInfo as Pro_TemperatureIndicatorGaugeInfo).ConvertToUUT();
            // The existing calibration profile data is carried over to the edited UUT.
            if (UUTInfo.UUT != null)
                uut.CalProfileData = UUTInfo.UUT.CalProfileData;
            EditUUTViewModel vm = new EditUUTViewModel(uut, null, TestConfiguration.Configuration, false)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT"),
                IsShowOKBtn = true,
                IsEnableEditUUTType = false,
                IsTestProgramEntry = true,
                IsShowEditBatchButton = false
            };

            bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", vm, PROTestProgramViewModel.View, PROTestProgramViewModel.MyWindow);
            // dialogResult is only ever set to true; on cancel the caller's value and UUTInfo stay
            // as they were.
            if (result.HasValue && result.Value)
            {
                dialogResult = true;
                gaugeInfo = UUTBaseInfo.CreateInstance(uut) as Pro_TemperatureIndicatorGaugeInfo;
                // If the edited UUT does not yield a temperature indicator info, UUTInfo keeps its
                // old value.
                if (gaugeInfo != null)
                {
                    UUTInfo = gaugeInfo;
                    SetUUTInputElectricUnit(UUTInfo);
                }
            }
        }

        /// <summary>
        ///显示下一个要输入的参考值
        /// </summary>
        public override void NextCalPoint()
        {
            // In the switch phase an entry is accepted only after a switch has been detected.
            if (PROTestProgramViewModel.IsSwitchCalibration)
            {
                if (!IsSwitchOccurred)
                    return;
                ProSwitch_SingleCyclePointData_Base spdata = ((this.UUTTestData as Pro_DigitalIndicator_TestData).SwitchProcessData[PointIndex]).GetSetPointData(CycleIndex - 1);
                double value;
                if (CurrentTestStroke == TestStroke.Asc)
                {
                    // Text that does not parse returns without setting IsClickSaveValueCommand, so
                    // a loop waiting on that flag keeps waiting.
                    if (!double.TryParse(spdata.AscUUTValueStr, out value))
                        return;
                    spdata.AscUUTValue = value;
                }
                else
                {
                    if (!double.TryParse(spdata.DescUUTValueStr, out value))
                        return;
                    spdata.DescUUTValue = value;
                }
            }
            else
            {
                // For main points the parsed value is also shown as the display value.
                Pro_SingleCyclePointData_Base spdata = ((this.UUTTestData as Pro_DigitalIndicator_TestData).SourceProcessData[PointIndex]).GetSetPointData(CycleIndex - 1) as Pro_SingleCyclePointData_Base;
                double value;
                if (CurrentTestStroke == TestStroke.Asc)
                {
                    if (!double.TryParse(spdata.AscUUTValueStr, out value))
                        return;
                    spdata.AscUUTValue = value;
                }
                else
                {
                    if (!double.TryParse(spdata.DescUUTValueStr, out value))
                        return;
                    spdata.DescUUTValue = value;
                }
                UUTDisplayValue = value;
            }
            // Setting this ends the manual wait loop in AutoStationCalibration.
            IsClickSaveValueCommand = true;
        }
        /// <summary>
        /// 设置默认值
        /// </summary>
        public override void SetDefaultValue()
        {
            // Padding is delegated to the test data, and only when it is of the digital indicator
            // type.
            if (this.UUTTestData != null)
            {
                Pro_DigitalIndicator_TestData Pro_DigitalIndicator_TestData = this.UUTTestData as Pro_DigitalIndicator_TestData;
                if (Pro_DigitalIndicator_TestData != null)
                {
                    Pro_DigitalIndicator_TestData.PaddingTestData();
                }
            }
        }

        public override CalibrationProfileBase CreateCalibrationProfile(UUT uut, CalibrationProfileBase profile)
        {
            // The configuration is cloned and its UUT list narrowed to this UUT alone.
            TestProgramConfiguration config = Cal2.Core.Extensions.ObjectCloner.Clone<TestProgramConfiguration>(TestConfiguration);
            config.UUTObjects.Clear();
            config.UUTObjects.Add(UUTInfo);
            // An existing DUT profile is reused unless the gauge says it needs updating. That
            // branch writes only to the clone and returns the same profile.
            if (UUTInfo.DUTProfile != null && !(UUTInfo as Pro_TemperatureIndicatorGaugeInfo).IsNeedUpdateProfile())
                config.Profile = UUTInfo.DUTProfile;
            else
            {
                // Otherwise a profile is built through the profile window view model, and its
                // point list is copied onto it. If none is built, the existing DUTProfile,
                // possibly null, is returned.
                ProcessProfileWindowViewModel profileData = new ProcessProfileWindowViewModel(config);
                if (profileData.ProfileData != null && profileData.ProfileData.Profile != null)
                {
                    profileData.ProfileData.Profile.Points = profileData.ProfileData.PointProfileVM.PointProfile.Points;
                    UUTInfo.DUTProfile = profileData.ProfileData.Profile;
                }
            }
            return UUTInfo.DUTProfile;
        }

        /// <summary>
        /// Runs the main points and optional switch points on the caller's thread. If a stop
        /// request arrives before results are calculated, it returns without calling
        /// StopCalibration.
        /// </summary>
        public override void Calibrate()
        {
            try
            {
                Cal2Logger.Instance.Debug(LanguageHelper.Instance.GetString("LANG_LOGS_VERIFICATEANDINITIALIZATIONTESTDEVICE"));
                // Offline devices end the station run before any state is touched.
                if (!ValidTestSolutionDeviceOnlineStatus())
                {
                    StopStationCalibration();
                    return;
                }
                Cal2Logger.Instance.Debug(LanguageHelper.Instance.GetString("LANG_LOGS_INITIALIZATIONTESTSTATUS"));
                // InitializeCalibration runs on the UI thread, followed by a 1 s sleep inside the
                // same call.
                DispatcherInvoke(() =>
                                     {
                                         InitializeCalibration();
                                         Thread.Sleep(1000);
                                     });
                Cal2Logger.Instance.Debug(LanguageHelper.Instance.GetString("LANG_LOGS_STARTREADREFERANCELIVEDATATHREAD"));
                ProgramStatus = TestProgramStatus.Calibrating;

                // The DUT profile is cast without a null check and supplies the point and cycle
                // counts.
                Pro_Digital_IndicatorCalibrationProfile profile = UUTInfo.DUTProfile as Pro_Digital_IndicatorCalibrationProfile;
                PointsCount = profile.Points.Count;
                IsCalibrating = true;
                IsCalibrationFinished = false;
                CycleCount = profile.Cycles;
                PROTestProgramViewModel.ChannelCount = ChannelCount;
                // A real multiplexer switches to this panel's channel; a virtual one only shows a
                // message asking for the wiring to be changed by hand.
                if (MultiplexChannelDevice != null && MultiplexChannelDevice.CommInstance != null)
                {
                    if (!MultiplexChannelDevice.CommInstance.IsVirtualed)
                    {
                        (MultiplexChannelDevice.CommInstance as IMultiplexChannelSwitch).SwitchChannel(ChannelInfo);
                    }
                    else
                    {
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_DONOTASKMEAGAIN"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_PRONEW_MANUALWIRECHANGETIP"), PanelName));
                    }
                }
                ButtonEvent();
                ProgramStatus = TestProgramStatus.Calibrating;

                // Unlike AutoCalibration, both strokes visit every point: with 3 points, ascending
                // collects 0, 1, 2 and descending 2, 1, 0.
                for (int cycle = 0; cycle < profile.Cycles; cycle++)
                {
                    CycleIndex = cycle + 1;
                    this.PointIndex = 0;
                    TestStroke[] testStrokes = new TestStroke[] { TestStroke.Asc, TestStroke.Desc };
                    foreach (TestStroke ts in testStrokes)
                    {
                        CurrentTestStroke = ts;
                        int i = 0;
                        int pointIndex = -1;
                        if (ts == TestStroke.Desc)
                        {
                            pointIndex = PointsCount;
                        }
                        while (true)
                        {
                            if ((++i) > PointsCount)
                                break;

                            if (ts == TestStroke.Asc)
                                pointIndex++;
                            else
                                pointIndex--;
                            CurrentSetPoint = profile.Points[pointIndex];
                            PointIndex = pointIndex;
                            // This break leaves only the while loop. The descending stroke then
                            // stops at its first point, and the check below ends the cycle loop.
                            if (!IsContinueRunning())
                            {
                                break;
                            }
                            AutoStationCalibration();
                            GlobalDAO.GetEnvironmentRealInfo(profile); //取实时环境信息
                            ButtonEvent();
                        }
                    }
                    if (!IsContinueRunning())
                    {
                        break;
                    }
                }

                if (!IsContinueRunning())
                {
                    return;
                }
                // Main results are calculated before the switch phase, which recalculates again at
                // its end.
                UUTTestData.AssignmentData();
                UUTTestData.Calculate();

                #region 开关校准
                if (profile.IsCheckSwitchValue)
                {
                    if (PROTestProgramViewModel.SetSwitchGear())
                    {
                        PROTestProgramViewModel.IsSwitchCalibration = true;
                        // The save flag is cleared so no entry from the main phase counts as a
                        // switch entry.
                        IsClickSaveValueCommand = false;
                        TestStroke[] testStrokes = new TestStroke[] { TestStroke.Asc, TestStroke.Desc };
                        // Here cycles are the outer loop and points the inner one, so each cycle
                        // prompts for every switch point again.
                        for (int cycle = 0; cycle < profile.SwitchCycle; cycle++)
                        {
                            PROTestProgramViewModel.CycleCount = profile.SwitchCycle;
                            PROTestProgramViewModel.CycleIndex = CycleIndex = cycle + 1;
                            if (!IsContinueRunning())
                            {
                                break;
                            }
                            for (int pointIndex = 0; pointIndex < profile.SwitchPoints.Count; pointIndex++)
                            {
                                PROTestProgramViewModel.ButtonEvent();
                                PointIndex = pointIndex;
                                if (!IsContinueRunning())
                                {
                                    break;
                                }
                                DispatcherInvoke(() => ACalMessageBox.ShowInfo(
                                string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_PRONEW_SWITCHCALBRATIONTIPS"), profile.SwitchPoints[pointIndex].ToString())));

                                foreach (TestStroke ts in testStrokes)
                                {
                                    CurrentTestStroke = ts;
                                    PROTestProgramViewModel.CurrentSetPoint = profile.SwitchPoints[pointIndex];
                                    SelectedSwitchProcessData = (this.UUTTestData as Pro_DigitalIndicator_TestData).SwitchProcessData[pointIndex];
                                    if (!IsContinueRunning())
                                    {
                                        break;
                                    }
                                    AutoSwitchCollectData();
                                    GlobalDAO.GetEnvironmentRealInfo(profile); //取实时环境信息
                                    PROTestProgramViewModel.ButtonEvent();
                                    // A cancelled interval skips the remaining points of this
                                    // cycle; the next cycle starts again from point 0.
                                    if (PointIndex != pointIndex)
                                        break;
                                }
                                if (PointIndex != pointIndex)
                                    break;
                            }
                        }
                        // Recalculation includes the switch results.
                        UUTTestData.AssignmentData();
                        UUTTestData.Calculate();
                    }
                }
                #endregion

                StopCalibration(true);
            }
            catch (MachineException)
            {
                StopCalibration(false);
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                StopCalibration(false);
            }
            finally
            {
                // The switch flag is reset on every exit path.
                PROTestProgramViewModel.IsSwitchCalibration = false;
            }
        }

        /// <summary>
        /// Station (client/server) collection of the current point: drives the source to the set
        /// point, then takes the reading typed by the user or, with a camera reader, the first
        /// stable reading within the allowed deviation, and stores it with its image in the
        /// ascending or descending slot of this cycle.
        /// </summary>
        public void AutoStationCalibration()
        {
            ProgramStatus = TestProgramStatus.SettingSource;
            // If the source cannot be set, the user is asked; Yes stops the run, and any other
            // answer goes on with this point.
            if (!AutoControlSourceOutput(UUTInfo, CurrentSetPoint, true))
            {
                string message = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_PRONEW_AUTOCONTROLPROCESSOUTPUTERROR_MESSAGE");
                if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"), message) == MessageBoxResult.Yes)
                {
                    StopCalibration(false);
                    return;
                }
            }
            Thread.Sleep(100);

            // NaN means no reading yet; it stays NaN if the reader is not reading.
            UUTDisplayValue = double.NaN;
            SelectedSourceProcessData = (UUTTestData as Pro_DigitalIndicator_TestData).SourceProcessData[PointIndex];
            var uutInfo = UUTInfo as Pro_TemperatureIndicatorGaugeInfo;
            var spdata = (SelectedSourceProcessData as Pro_SetPointData_Base).GetSetPointData(CycleIndex - 1);
            var setPoint = CurrentSetPoint.SetPoint;

            // The allowed deviation is a percentage of the input span: 5 with a span from 0 to 100
            // gives 5.
            var allowDeviation = PROTestProgramViewModel.StationSetting.AllowDeviationParameter;
            allowDeviation = allowDeviation * Math.Abs(uutInfo.InputSignalURV - uutInfo.InputSignalLRV) / 100;
            // A zero set point uses 1 as the center so the band is not zero. With
            // StabilityParameter 0.5 and set point 200 the band is 1.0. It is floored at the gauge
            // resolution, which also replaces any negative band from a negative set point.
            var center = setPoint == 0 ? 1 : setPoint;
            var stability = (PROTestProgramViewModel.StationSetting.StabilityParameter / 100 * center);
            if (stability < uutInfo.Resolution)
            {
                stability = uutInfo.Resolution;
            }

            // The collector gets the stability band, the sample limit and a 1-second span.
            dataCollector = new Cal2.MetrologyBase.DataCollector(stability, PROTestProgramViewModel.StationSetting.LimitDataSize, new TimeSpan(0, 0, 1));
            var maxDelayTime = PROTestProgramViewModel.StationSetting.LimitCollectionTime;
            // Without a valid multifunction source, the manual-control delay becomes the time
            // limit, in whole seconds.
            if (!IsMultifunctionSourceValid)
                maxDelayTime = PROTestProgramViewModel.StationSetting.MaxDelayTimeOfManualControl;
            CountdownTSpan = new TimeSpan(0, 0, maxDelayTime);
            maxDelayTimeSpan = new TimeSpan(0, 0, maxDelayTime);
            // Without a reader, collection is manual. The loop polls every 10 ms and pumps events
            // until NextCalPoint stores the parsed entry and sets IsClickSaveValueCommand, or
            // until a stop request.
            if (AutoReader == null)
            {
                spdata.IsAscCollecting = CurrentTestStroke == TestStroke.Asc;
                spdata.IsDescCollecting = CurrentTestStroke == TestStroke.Desc;
                ProgramStatus = TestProgramStatus.WaitForManualCollectingData;
                IsClickSaveValueCommand = false;
                do
                {
                    ButtonEvent();
                    Thread.Sleep(10);
                    DispatcherHelper.DoEvents();
                    if (!IsContinueRunning())
                    {
                        break;
                    }
                } while (!IsClickSaveValueCommand);
            }
            else
            {
                // An offline reader pauses the run before reading starts.
                if (!IsAutoReaderOnLine())
                {
                    PauseStationCalibration();
                }
                ButtonEvent();

                Cal2.Device.Interfaces.Pressure.IInstrumentRecognizer recognizer = null;
                if (AutoReader != null && AutoReader.Reader != null)
                {
                    recognizer = AutoReader.Reader;
                }
                if (recognizer != null)
                {
                    if (recognizer.IsStartReading)
                    {
                        StartCountdown = DateTime.Now;
                        while (true)
                        {
                            ButtonEvent();
                            if (!IsContinueRunning())
                            {
                                break;
                            }
                            ProgramStatus = TestProgramStatus.WaitForStable;
                            double v = recognizer.ReadValue(Cal2.Device.Base.InstrumentRecognizer.ReadingModeOfIntelligentRecognizer.Analysis,
                                TestConfiguration.IntegratedTapperProfile.CollectCount);
                            if (!double.IsNaN(v))
                            {
                                // Only readings within the allowed deviation feed the stability
                                // check; NaN readings are skipped.
                                if (Math.Abs(v - setPoint) <= allowDeviation)
                                {
                                    dataCollector.Add(v);
                                }
                                if (dataCollector.IsStable)
                                {
                                    UUTDisplayValue = v;
                                    break;
                                }
                            }
                            // On timeout with the reader online, the last reading is taken even if
                            // it is unstable, outside the deviation or NaN. With the reader
                            // offline, the run pauses and the loop continues.
                            if (CountdownTSpan.TotalSeconds <= 0)
                            {
                                if (!IsAutoReaderOnLine())
                                {
                                    PauseStationCalibration();
                                }
                                else
                                {
                                    UUTDisplayValue = v;
                                    break;
                                }
                            }
                            else
                            {
                                if (!IsAutoReaderOnLine())
                                {
                                    PauseStationCalibration();
                                }
                            }
                        }
                        ButtonEvent();
                        // The camera image is saved after the loop ends, including when it ended
                        // on a stop request.
                        NotTappedUUTValueImageFileID = SaveCameraImage(recognizer);
                    }
                }
                if (!IsContinueRunning())
                {
                    return;
                }
                ProgramStatus = TestProgramStatus.CollectingData;
                Thread.Sleep(200);
                // The value and image id go into the slot for the current stroke.
                if (CurrentTestStroke == TestStroke.Asc)
                {
                    spdata.AscUUTValue = UUTDisplayValue;
                    spdata.AscImageFileID = NotTappedUUTValueImageFileID;
                }
                else
                {
                    spdata.DescUUTValue = UUTDisplayValue;
                    spdata.DescImageFileID = NotTappedUUTValueImageFileID;
                }
            }
            spdata.IsAscCollecting = spdata.IsDescCollecting = false;
            RaisePropertyChanged("UUTTestData");
        }

        /// <summary>
        /// 判断读表值是否处于同一个误差范围之内
        /// </summary>
        /// <param name="value"></param>
        /// <param name="setPoint"></param>
        /// <param name="toleranceMultiple"></param>
        /// <returns></returns>
        public override bool IsRecognizerValueWithinTolerance(ref double value, double setPoint, int toleranceMultiple = 1)
        {
            // A NaN value or set point counts as within tolerance.
            bool isWithinTolerance = true;
            if (!(double.IsNaN(value) || double.IsNaN(setPoint)))
            {
                Pro_TemperatureIndicatorGaugeInfo info = UUTInfo as Pro_TemperatureIndicatorGaugeInfo;
                if (info != null)
                {
                    double singleValue = 0;
                    // FullSpan gives the accuracy as a percent of the input span: 0.5 over 0 to
                    // 100 gives 0.5. FixedValue uses its absolute value, and any other type uses
                    // the raw accuracy.
                    if (info.Accuracy.Type == AccuracyType.FullSpan)
                        singleValue = Math.Abs(info.FullScaleAccuracy * (info.InputSignalURV - info.InputSignalLRV) / 100);
                    else if (info.Accuracy.Type == AccuracyType.FixedValue)
                        singleValue = Math.Abs(info.FullScaleAccuracy);
                    else
                        singleValue = info.FullScaleAccuracy;
                    isWithinTolerance = IsWithinTolerance(value, setPoint, singleValue);
                }
                else
                {
                    // Info of other types falls back to the base check.
                    isWithinTolerance = base.IsRecognizerValueWithinTolerance(ref value, setPoint);
                }
            }
            return isWithinTolerance;
        }
        /// <summary>
        /// 清除隐藏字段的数据
        /// </summary>
        public override void ClearDataWhenFieldHidden()
        {
            // Numbering fields are blanked when hidden or when their numbering setting is not in
            // use; the other fields only when hidden. A hidden customer also clears the customer
            // object.
            if (!DUTFiledSetting.Instance.ConsignationNoVisibility || !GlobalParam.Instance.ConsignationNoSetting.IsUsing)
            {
                Station.UUT.ConsignationNo = string.Empty;
            }
            if (!DUTFiledSetting.Instance.SampleNoVisibility || !GlobalParam.Instance.SampleNoSetting.IsUsing)
            {
                Station.UUT.SampleNo = string.Empty;
            }
            if (!DUTFiledSetting.Instance.DUTNoVisibility || !GlobalParam.Instance.DUTNoSetting.IsUsing)
            {
                Station.UUT.DUTNo = string.Empty;
            }
            if (!DUTFiledSetting.Instance.ReserveNoOneVisibility || !GlobalParam.Instance.ReserveNoOneSetting.IsUsing)
            {
                Station.UUT.ReserveNoOne = string.Empty;
            }
            if (!DUTFiledSetting.Instance.ReserveNoTwoVisibility || !GlobalParam.Instance.ReserveNoTwoSetting.IsUsing)
            {
                Station.UUT.ReserveNoTwo = string.Empty;
            }
            if (!DUTFiledSetting.Instance.CustomerVisibility)
            {
                Station.UUT.CustomerText = string.Empty;
                Station.UUT.Customer = null;
            }
            if (!DUTFiledSetting.Instance.DUTNameVisibility)
            {
                Station.UUT.Name = string.Empty;
            }
            if (!DUTFiledSetting.Instance.ManufacturerVisibility)
            {
                Station.UUT.ManufacturerName = string.Empty;
            }
            if (!DUTFiledSetting.Instance.DUTModelVisibility)
            {
                Station.UUT.Model = string.Empty;
            }
            if (!DUTFiledSetting.Instance.CalFeeVisibility)
            {
                Station.UUT.CalFee = string.Empty;
            }
            if (!DUTFiledSetting.Instance.DUTInstallLocationVisibility)
            {
                Station.UUT.InstallLocation = string.Empty;
            }
            if (!DUTFiledSetting.Instance.DUTInstallModeVisibility)
            {
                Station.UUT.InstallMode = string.Empty;
            }
            if (!DUTFiledSetting.Instance.ConnectionTypeVisibility)
            {
                Station.UUT.ConnectionType = string.Empty;
            }
            if (!DUTFiledSetting.Instance.OtherInformationVisibility)
            {
                Station.UUT.OtherInformation = string.Empty;
            }
        }
        #endregion
    }
}
