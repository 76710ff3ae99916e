using Cal2.Core.Extensions;
using Cal2.DataAccess;
using Cal2.Device.Base;
using Cal2.Device.Base.InstrumentRecognizer;
using Cal2.Device.Interfaces.InstrumentRecognizer;
using Cal2.Device.Interfaces.Pressure;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.MeasureValue;
using Cal2.UserPlugin;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business;
using Cal2.Wpf.Modules.BaseData.ViewModels;
using Cal2.Wpf.Modules.DataCenter.ViewModels;
using Cal2.Wpf.Modules.DialPressureGaugeTestProgram;
using Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using UUTTestData = Cal2.DomainModel.Calibration.TestData;
using DPG = Cal2.DomainModel.Calibration.UUTInfo;

namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.ViewModels
{
    /// <summary>
    /// Exported to the view-model catalog under the key Cal2DialPressureTestProgramVM. With
    /// CreationPolicy.NonShared each import receives its own instance, so the fields below (current
    /// stroke, counters, process log, the reverse-control gate) belong to that one instance.
    /// </summary>
    [ExportViewModel("Cal2DialPressureTestProgramVM")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class GeneralTestProgramViewModel : PressureTestProgramBaseViewModel
    {

        #region 字段/构造

        /// <summary>
        /// Name of the view this model is shown in. The constructor sets the classic test program
        /// view, and InitializeTestProgram swaps it for the station view when the configuration
        /// does not use the traditional model; nothing else in this class writes it.
        /// </summary>
        private string _View;
        public override string View { get { return _View; } }

        /// <summary>
        /// 当前行程0上行（升程），1下行（降程）
        /// </summary>
        private TestStroke _CurrStroke = TestStroke.Asc;

        /// <summary>当前的检定行程</summary>
        public TestStroke CurrStroke { get { return _CurrStroke; } set { SetPropertyValue(ref _CurrStroke, value, "CurrStroke"); } }

        /// <summary>当前测量点的个数</summary>
        private int _PointCount = 0;

        /// <summary>当前测量点的个数</summary>
        public int PointCount
        {
            get { return _PointCount; }
            set
            {
                // The two dependent notifications are raised only when SetPropertyValue returns
                // true, so repeated assignments of the same count do not make the UI re-query the
                // navigation buttons.
                if (SetPropertyValue(ref _PointCount, value, "PointCount"))
                {
                    // The navigation properties are computed getters, so bindings must be told to
                    // read them again; CalibrationProcess sets PointCount from the profile at the
                    // start of each run.
                    RaisePropertyChanged("CanCalPreviousPoint");
                    RaisePropertyChanged("CanCalNextPoint");
                }
            }
        }

        /// <summary>
        /// 是否可以进入上一个定点
        /// </summary>
        private bool _CanCalPreviousPoint = false;

        /// <summary>
        /// 是否可以进入上一个定点
        /// </summary>
        public override bool CanCalPreviousPoint
        {
            get
            {
                // Previous-point navigation is offered only while a point is being worked on
                // (Calibrating, OverPressure or CollectingData). In any other status, such as
                // paused or finished, the getter reports false whatever the backing flag holds;
                // CalibratePointsForCurrentCycle refreshes that flag for each point it enters.
                if ((this.ProgramStatus == TestProgramStatus.Calibrating || this.ProgramStatus == TestProgramStatus.OverPressure)
                    || this.ProgramStatus == TestProgramStatus.CollectingData)
                {
                    return this._CanCalPreviousPoint;
                }
                return false;
            }
        }

        /// <summary>
        /// 是否可以进入下一个定点
        /// </summary>
        private bool _CanCalNextPoint = true;

        /// <summary>
        /// 是否可以进入下一个定点
        /// </summary>
        public override bool CanCalNextPoint
        {
            get
            {
                if ((this.ProgramStatus == TestProgramStatus.Calibrating || this.ProgramStatus == TestProgramStatus.OverPressure)
                    || this.ProgramStatus == TestProgramStatus.CollectingData)
                {
                    // A profile with no points or a single point does not allow stepping forward,
                    // because there is no other point to move to.
                    if (this.CalibrationProfile == null || this.CalibrationProfile.Points == null || CalibrationProfile.Points.Count < 2)
                        return false;
                    else
                        return this._CanCalNextPoint;
                }
                return false;
            }
        }

        /// <summary>
        /// Re-entry gate for ExecuteGen2RecognizerDUTTargetingProcess: 0 means idle, 1 means a
        /// reverse-control run is in progress. It is claimed with Interlocked.CompareExchange and
        /// released in that method's finally block, so a second concurrent call returns false
        /// instead of driving the pressure controller in parallel.
        /// </summary>
        private int _IsExecutingCardinalPoint = 0;

        /// <summary>
        /// True while the vacuum direction check panel is shown in place of the normal data input
        /// panel. OpenManualDataInputPanel opens it at a flagged point; ConfirmVacuumDirectionCheck
        /// and StopCalibration close it.
        /// </summary>
        private bool _IsOpenVacuumDirectionCheckPanel = false;
        public bool IsOpenVacuumDirectionCheckPanel
        {
            get => _IsOpenVacuumDirectionCheckPanel;
            set => SetPropertyValue(ref _IsOpenVacuumDirectionCheckPanel, value, nameof(IsOpenVacuumDirectionCheckPanel));
        }

        /// <summary>
        /// Bound to the confirm button of the vacuum direction check panel; created in the
        /// constructor and runs ConfirmVacuumDirectionCheck.
        /// </summary>
        public IDelegateCommand ConfirmVacuumDirectionCheckCommand { get; private set; }

        /// <summary>
        /// Time-stamped lines written by the reverse-control routines. The collection is bound to
        /// the view, so every change goes through DispatcherInvoke: CalibrationProcess clears it at
        /// the start of a run, AddCardinalPointProcessLog appends, and AfterSaveCalibrationData
        /// stores it with the saved records.
        /// </summary>
        private ObservableCollection<string> _CardinalPointProcessLogs = new ObservableCollection<string>();

        /// <summary>反控检定过程日志</summary>
        public ObservableCollection<string> CardinalPointProcessLogs
        {
            get { return _CardinalPointProcessLogs; }
            set { SetPropertyValue(ref _CardinalPointProcessLogs, value, "CardinalPointProcessLogs"); }
        }

        /// <summary>是否为同量程不同单位</summary>
        public bool IsSameRangeDifferentUnit = false;

        /// <summary>
        /// Builds the model with the classic view name, copies the global one-way round-trip flag
        /// into IsOneWayReverseCalRoundTrip and wires the vacuum-check confirm command.
        /// Station-mode settings are decided later, in InitializeTestProgram.
        /// </summary>
        public GeneralTestProgramViewModel()
        {
            this._View = "Cal2UI_PressureTestProgram_DialPressureGaugeTestProgramView";
            this.IsOneWayReverseCalRoundTrip = GlobalParam.Instance.IsOneWayCalRoundTrip;
            ConfirmVacuumDirectionCheckCommand = new DelegateCommand(ConfirmVacuumDirectionCheck);
        }

        #endregion

        /// <summary>
        /// 检定程序初始化
        /// </summary>
        public override void InitializeTestProgram()
        {
            // The null-conditional makes a missing TestConfiguration compare as not equal to
            // false, so only a configuration that explicitly turns the traditional model off
            // switches to the station view and creates the dial-gauge station settings. These are
            // set before base.InitializeTestProgram runs.
            if (TestConfiguration?.UsingTraditionalModel == false)
            {
                _View = "Cal2UI_PressureTestProgram_DialPressureGaugeTestProgramStationView";
                IsSupportStation = true;
                StationSetting = new DialPressureGaugeStationModeConfigViewModel(IsGen2Recognizer, TestConfiguration);
            }
            base.InitializeTestProgram();
        }

        /// <summary>
        /// 压力表检定流程
        /// </summary>
        public override void CalibrationProcess()
        {
            try
            {
                // Clears the reverse-control log of the previous run on the UI thread, since the
                // collection is bound to the view.
                DispatcherInvoke(new Action(() => { CardinalPointProcessLogs.Clear(); }));
                #region 初始化(清空实测值，重新赋值SetPoint)

                // 设置标志
                ProgramStatus = TestProgramStatus.Calibrating;

                // 遍历测试数据清空实测值
                foreach (var item in UUTTestPanels)
                {
                    // The start time is stamped and the finish times cleared, so a re-run does not
                    // keep the timing of an earlier attempt. Enumerable.All is used as a for-each:
                    // each lambda returns true, so All does not stop early and visits every
                    // element.
                    UUTTestData.JJG52_2013_TestIemData testData = item.UUTTestData as UUTTestData.JJG52_2013_TestIemData;
                    testData.StartTestDate = DateTime.Now;
                    testData.FinishTestDate = null;
                    testData.PressureDataFinalResult.All((spFinalResult) =>
                    {
                        spFinalResult.SetPointDataList.All((spData) =>
                        {
                            spFinalResult.FinishTestDate = null;
                            spData.StartTestDate = null;
                            spData.TestElapsedTime = "";
                            return true;
                        });
                        return true;
                    });
                }

                // 检定配置和界面绑定
                var calibrationProfile = this.CalibrationProfile;

                // 检定周期
                this.CycleCount = calibrationProfile.Cycles;

                // 检定测量点
                this.PointCount = calibrationProfile.Points.Count;

                // Shows the toolbar with the set point navigation buttons for the whole run.
                this.IsShowSetPointControlToolbar = true;

                #endregion

                #region 按周期/行程/定点检定
                // 周期
                for (var cycleIndex = 0; cycleIndex < this.CycleCount; cycleIndex++)
                {
                    // 需要判断是否在检定过程中点击暂停按钮，暂停全部程序流程为
                    if (this.ProgramStatus == TestProgramStatus.Pausing)
                    {
                        // Checked at the top of every cycle: a pending pause is handed to
                        // SetPauseStatus, and then a stop request leaves the method immediately,
                        // without stamping finish dates or setting Finished.
                        this.SetPauseStatus();
                    }
                    // 需要判断是否在检定过程中点击停止按钮，停止全部程序流程为
                    if (this.ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return;
                    }
                    // 周期索引需要和界面显示保持联系，界面显示编号基于1开始
                    this.CycleIndex = cycleIndex + 1;

                    // 点索引需要和界面显示保持联系，界面显示编号基于1开始,点索引负，设置点为零。点索引从0开始
                    this.PointIndex = -1;

                    // A compound range whose points the profile reports in ascending order and
                    // which contains negative points is split into two sweeps around zero.
                    // Example: points [-0.1, -0.05, 0, 0.5, 1.0] have two leading negatives, so
                    // index is 1; the first call visits profile indices 1 then 0 as the negative
                    // sweep, the second visits indices 2 to 4. Each sweep runs its own ascending
                    // and descending strokes within the same cycle.
                    if (calibrationProfile.Range.RangeType == PressureRangeType.Compound &&
                        calibrationProfile.isPointsInAscOrder() &&
                        calibrationProfile.Points.Any(t => t.SetPoint < 0))
                    {
                        // Before the split, every row of every panel is reset to neither
                        // calibrating nor completed, clearing the markers from the previous cycle;
                        // the marking loop inside CalibratePointsForCurrentCycle rebuilds them
                        // point by point.
                        for (int i = 0; i < UUTTestPanels.Count; i++)
                        {
                            UUTTestData.JJG52_2013_TestIemData testData = UUTTestPanels[i].UUTTestData as UUTTestData.JJG52_2013_TestIemData;
                            if (testData != null)
                            {
                                for (int k = 0; k < testData.PressureDataFinalResult.Count; k++)
                                {
                                    testData.PressureDataFinalResult[k].IsCalibrating = false;
                                    testData.PressureDataFinalResult[k].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                                }
                            }
                        }
                        // TakeWhile stops at the first non-negative set point, so the count is the
                        // number of leading negative points and index is the last of them, the one
                        // nearest zero in an ascending list.
                        var index = calibrationProfile.Points.TakeWhile(t => t.SetPoint < 0).Count() - 1;
                        // Passing a start greater than the end marks the reversed sweep;
                        // isNegative also swaps the direction arrows, selects the negative-side
                        // overpressure flag and reverses the row marking order.
                        CalibratePointsForCurrentCycle(index, 0, true);
                        // Then the remaining points, from the first non-negative one to the last,
                        // as an ordinary forward sweep.
                        CalibratePointsForCurrentCycle(index + 1, calibrationProfile.Points.Count - 1);
                    }
                    else
                    {
                        // Any other range is one forward sweep over all points.
                        CalibratePointsForCurrentCycle(0, calibrationProfile.Points.Count - 1);
                    }

                    // The pause and stop checks repeat after the cycle's sweeps, because a stop
                    // seen inside CalibratePointsForCurrentCycle only returns from that method.
                    if (this.ProgramStatus == TestProgramStatus.Pausing)
                    {
                        this.SetPauseStatus();
                    }
                    // 需要判断是否在检定过程中点击停止按钮，停止全部程序流程为
                    if (this.ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return;
                    }

                }
                #endregion

                #region 检定完成 保存数据 通知界面
                // Reached only when every cycle ran without a stop; each panel's finish date is
                // stamped before Finished is published.
                foreach (var item in UUTTestPanels)
                {
                    UUTTestData.JJG52_2013_TestIemData testData = item.UUTTestData as UUTTestData.JJG52_2013_TestIemData;
                    testData.FinishTestDate = DateTime.Now;
                }
                // 检定完成
                this.ProgramStatus = TestProgramStatus.Finished;
                #endregion
            }
            catch (UserException)
            {
                // 目前处理用户检定提示消息
            }
            catch (Exception ex)
            {
                // UserException is swallowed without logging. Other exceptions are logged only if
                // the run was not already finished or being stopped, so exceptions that surface
                // after a stop request do not reach the log.
                if (this.ProgramStatus != TestProgramStatus.Finished && this.ProgramStatus != TestProgramStatus.Stopped && this.ProgramStatus != TestProgramStatus.Stopping)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
            }
        }

        /// <summary>
        /// Runs the ascending and then the descending stroke over the profile points from
        /// startPointIndex to endpointIndex. pointIndex is the position inside this sub-list and
        /// strokeIndex counts passes; PointIndex maps the position back to the profile index used
        /// for the data rows. Moving pointIndex back one step and strokeIndex down one repeats a
        /// point; two steps back move to the previous point. Returns early on a stop.
        /// </summary>
        private void CalibratePointsForCurrentCycle(int startPointIndex, int endpointIndex, bool isNegative = false)
        {
            // 需要判断是否在检定过程中点击暂停按钮，暂停全部程序流程为
            if (this.ProgramStatus == TestProgramStatus.Pausing)
            {
                this.SetPauseStatus();
            }
            // 需要判断是否在检定过程中点击停止按钮，停止全部程序流程为
            if (this.ProgramStatus == TestProgramStatus.Stopping)
            {
                return;
            }

            var calibrationProfile = this.CalibrationProfile;

            // GetPoints supplies the points of this sweep; a null result ends the sweep with
            // nothing done.
            var currentCalPoints = calibrationProfile.GetPoints(startPointIndex, endpointIndex);
            if (currentCalPoints == null)
                return;

            // Ascending is run before descending for each sweep.
            var strokes = new TestStroke[] { TestStroke.Asc, TestStroke.Desc };
            for (int i = 0; i < strokes.Length; i++)
            {
                var currStroke = strokes[i];

                #region 按当前检定行升、行降, 按设定检定点数判定如何读取压力设定值

                // CurrStroke is published so bindings and the row-marking loop below see the
                // stroke being run.
                this.CurrStroke = currStroke;

                // strokeIndex counts how many passes of this stroke have been entered; the while
                // condition pre-increments it, so a stroke of N points ends after the N-th pass
                // unless a rewind lowers it.
                var strokeIndex = 0; //行程索引

                var pointIndex = -1; //检定点索引并初始化

                // Ascending starts one before the first position and steps up; descending starts
                // one past the last and steps down, so with 5 points the descending order is 4, 3,
                // 2, 1, 0.
                if (currStroke == TestStroke.Desc)
                {
                    pointIndex = currentCalPoints.Count;
                }

                #endregion

                // Example with 3 points ascending: passes see strokeIndex 1, 2, 3 with pointIndex
                // 0, 1, 2. A pause at position 1 sets pointIndex back to 0 and strokeIndex to 1,
                // so the next pass enters position 1 again with strokeIndex 2.
                while ((strokeIndex = strokeIndex + 1) <= currentCalPoints.Count)
                {
                    // 当前索引比较  根据检测方向判断
                    if (currStroke == TestStroke.Asc)
                    {
                        pointIndex += 1;
                        // Going up, a previous point exists from the second position on, and next
                        // is reported for every position inside the sub-list.
                        _CanCalPreviousPoint = (pointIndex > 0);
                        _CanCalNextPoint = (pointIndex < currentCalPoints.Count);

                        // The negative sweep shows the opposite arrows to the positive sweep for
                        // the same stroke, since its ascending stroke moves towards more negative
                        // set points.
                        if (isNegative)
                        {
                            this.IsShowLeftDirectionArrow = true;
                            this.IsShowRightDirectionArrow = false;
                        }
                        else
                        {
                            this.IsShowLeftDirectionArrow = false;
                            this.IsShowRightDirectionArrow = true;
                        }
                    }
                    else if (currStroke == TestStroke.Desc)
                    {
                        // When descending readings are taken as equal to ascending ones, the
                        // ascending pass has already written both, so the whole descending stroke
                        // is skipped.
                        if (this.DefaultDescEqualAsc)
                        {
                            break;
                        }
                        pointIndex -= 1;
                        // Going down, a previous point exists until the top position is reached
                        // again; next is reported while the position is zero or more, which holds
                        // for each position the loop visits.
                        _CanCalPreviousPoint = (pointIndex < currentCalPoints.Count - 1);
                        _CanCalNextPoint = (pointIndex >= 0);

                        if (isNegative)
                        {
                            this.IsShowLeftDirectionArrow = false;
                            this.IsShowRightDirectionArrow = true;
                        }
                        else
                        {
                            this.IsShowLeftDirectionArrow = true;
                            this.IsShowRightDirectionArrow = false;
                        }
                    }

                    // 根据方向获取列表实际的点索引( 负方向 定点从检定定点最大值开始到检定定点最小值  负方向根据正负定点分开判断 , 正方向 从0 开始)
                    this.PointIndex = startPointIndex > endpointIndex ? startPointIndex - pointIndex : pointIndex + startPointIndex;
                    // 如果在降程时检定点与升程相同且在读取端正在读取的话不用控制
                    if (currStroke == TestStroke.Desc && strokeIndex == 1
                        && (!calibrationProfile.IsOverPressure && !calibrationProfile.IsComRange
                        || calibrationProfile.IsComRange && ((!calibrationProfile.IsOverPressure2 && isNegative)
                        || (!calibrationProfile.IsOverPressure && !isNegative)))
                        && this.ProgramStatus != TestProgramStatus.CalPreviousPoint)
                    {
                        // The first descending pass is the turning point just measured at the end
                        // of the ascending stroke, so its ascending results are copied instead of
                        // measuring again. This copy is not used when an overpressure step applies
                        // to that side (IsOverPressure for the non-negative side, IsOverPressure2
                        // for the negative sweep of a compound range), or when a previous-point
                        // request is pending, in which case the point is measured.
                        for (int j = 0; j < this.UUTTestPanels.Count; j++)
                        {
                            // Rows are indexed by profile point and then by zero-based cycle,
                            // which is why CycleIndex, kept one-based for display, is reduced by
                            // one.
                            var finalResult = (this.UUTTestPanels[j].UUTTestData as UUTTestData.JJG52_2013_TestIemData).PressureDataFinalResult[this.PointIndex][this.CycleIndex - 1];
                            finalResult.DescRefValue = finalResult.AscRefValue;
                            finalResult.DescNotTappedRefValue = finalResult.AscNotTappedRefValue;
                            // With tapping, both descending readings and images are taken from the
                            // ascending tapped reading and image; without tapping the one
                            // ascending reading and image fill every slot.
                            if (this.CalibrationProfile.IsTapping) //敲击
                            {
                                finalResult.DescNotTappedValue = finalResult.AscTappedValue;
                                finalResult.DescTappedValue = finalResult.AscTappedValue;
                                finalResult.DescNotTappedImageFileID = finalResult.AscTappedImageFileID;
                                finalResult.DescTappedImageFileID = finalResult.AscTappedImageFileID;
                            }
                            else
                            {
                                finalResult.DescTappedValue = finalResult.AscTappedValue;
                                finalResult.DescNotTappedValue = finalResult.DescTappedValue = finalResult.AscTappedValue;
                                finalResult.DescNotTappedImageFileID = finalResult.DescTappedImageFileID = finalResult.AscNotTappedImageFileID = finalResult.AscTappedImageFileID;
                            }

                            // AssignmentData and Calculate are run on the copied row as for any
                            // measured row, and the row is stamped finished.
                            finalResult.AssignmentData();
                            finalResult.Calculate();

                            finalResult.FinishTestDate = DateTime.Now;
                        }
                        // Goes straight to the next descending pass; no pressure control or
                        // reading takes place for the turning point.
                        continue;
                    }
                    // 如果基表读取稳定值采用基表，否则采用传递器
                    if (!this.CalibrationProfile.IsReferenceJudgeStable)
                    {
                        if (this.WorkingPressureController != null && this.WorkingPressureController.CommInstance != null && !this.WorkingPressureController.CommInstance.IsVirtualed)
                        {
                           this.IsOpenDataInputPanel = false;
                        }
                    }
                    else
                    {
                        if (this.WorkingReference != null && this.WorkingReference.CommInstance != null && !this.WorkingReference.CommInstance.IsVirtualed)
                        {
                            this.IsOpenDataInputPanel = false;
                        }
                    }
                    // 需要判断是否在检定过程中点击暂停按钮，暂停全部程序流程为
                    if (this.ProgramStatus == TestProgramStatus.Pausing)
                    {
                        this.SetPauseStatus();
                    }
                    // 需要判断是否在检定过程中点击停止按钮，停止全部程序流程为
                    if (this.ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return;
                    }
                    // 设置通讯错误
                    this.PressureControllerControlState = false;
                    // 设置控制状态
                    this.PressureControllerStableState = false;
                    // 设置标志
                    this.ProgramStatus = TestProgramStatus.Calibrating;
                    // 开始检定压力点，检定点根据检定周期和行程依次获取
                    this.CurrentSetPoint = currentCalPoints[pointIndex];                  
                    // 手动控压值需要更新
                    this.ManualControlPressureValue = this.CurrentSetPoint.SetPoint + this.ManualControlPressureDiff;
                    // 设置手动显示板初始值 = 压力点
                    this.IsShowManualControlPressurePanel = false;
                    // By here the status has been reset to Calibrating, which clears any step
                    // request consumed on the previous pass. CurrentSetPoint comes from the
                    // sub-list position while data rows use PointIndex. ManualControlPressureValue
                    // keeps the offset left by the last reverse-control target: a final target of
                    // 1.02 for set point 1.0 leaves a difference of 0.02, so set point 1.6 starts
                    // at 1.62.
                    testPointCount = 0;
                    this.DialControlSetPoint = this.CurrentSetPoint.SetPoint;
                    // With a real reference, the text shown for the previous point's readings and
                    // references is cleared on every panel before the new point is approached.
                    if (this.WorkingReference != null && this.WorkingReference.CommInstance != null && !this.WorkingReference.CommInstance.IsVirtualed)
                    {
                        for (int k = 0; k < UUTTestPanels.Count; k++)
                        {
                            (this.UUTTestPanels[k] as DialPressureGaugeTestPanelViewModel).NotTappedUUTValueString = string.Empty;
                            (this.UUTTestPanels[k] as DialPressureGaugeTestPanelViewModel).TappedUUTValueString = string.Empty;
                            (this.UUTTestPanels[k] as DialPressureGaugeTestPanelViewModel).NotTappedRefValueString = string.Empty;
                            (this.UUTTestPanels[k] as DialPressureGaugeTestPanelViewModel).TappedRefValueString = string.Empty;
                        }
                    }
                    // Marks each panel's rows for the progress display. A row's set point is
                    // converted into the profile unit so it can be matched against this sweep's
                    // points. Example for a forward sweep over profile indices 2 to 4, ascending
                    // at PointIndex 3: row 2 is completed, row 3 is calibrating and row 4 is
                    // pending.
                    for (int j = 0; j < UUTTestPanels.Count; j++)
                    {
                        var testData = this.UUTTestPanels[j].UUTTestData as UUTTestData.JJG52_2013_TestIemData;
                        var currentUut = (UUTTestPanels[j].UUTInfo as DialPressureGaugeInfo)?.Range?.Unit;
                        if (testData != null)
                        {
                            if (isNegative)
                            {
                                // In the negative sweep rows are visited from the end and
                                // completion is mirrored: on the ascending stroke rows with a
                                // higher index than PointIndex are completed, on the descending
                                // stroke rows with a lower index.
                                for (int p = testData.PressureDataFinalResult.Count - 1; p >= 0; p--)
                                {
                                    var setPoint = PointUnitTransfer(testData.PressureDataFinalResult[p].SetPoint, currentUut, CalibrationProfile.Range.Unit, out _);
                                    // Matching uses exact double equality, so a row belongs to the
                                    // sweep only when its converted set point equals a sweep point
                                    // exactly; other rows keep their markers.
                                    if (currentCalPoints.FirstOrDefault(t => t.SetPoint == setPoint) == null)
                                    {
                                        continue;
                                    }

                                    if (p == this.PointIndex)
                                    {
                                        testData.PressureDataFinalResult[p].IsCalibrating = true;
                                    }
                                    else
                                    {
                                        testData.PressureDataFinalResult[p].IsCalibrating = false;
                                    }
                                    if (CurrStroke == TestStroke.Asc)
                                    {
                                        if (p > this.PointIndex)
                                        {
                                            testData.PressureDataFinalResult[p].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = true;
                                        }
                                        else
                                        {
                                            testData.PressureDataFinalResult[p].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                                        }
                                    }
                                    else if (CurrStroke == TestStroke.Desc)
                                    {
                                        if (p < this.PointIndex)
                                        {
                                            testData.PressureDataFinalResult[p].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = true;
                                        }
                                        else
                                        {
                                            testData.PressureDataFinalResult[p].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                                        }

                                    }
                                    else
                                    {
                                        testData.PressureDataFinalResult[p].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                                    }
                                }
                            }
                            else
                            {
                                // Forward sweep: the ascending stroke completes rows below
                                // PointIndex, the descending stroke rows above it; the row at
                                // PointIndex is the only one flagged as calibrating.
                                for (int p = 0; p < testData.PressureDataFinalResult.Count; p++)
                                {
                                    var setPoint = PointUnitTransfer(testData.PressureDataFinalResult[p].SetPoint, currentUut, CalibrationProfile.Range.Unit, out _);
                                    if (currentCalPoints.FirstOrDefault(t => t.SetPoint == setPoint) == null)
                                    {
                                        // Rows outside the forward sweep that are negative, or the
                                        // zero row when zero calibration is skipped, are shown as
                                        // completed and not calibrating.
                                        if (setPoint < 0 || (setPoint == 0 && calibrationProfile.IsZeroPointCalSkipped))
                                        {
                                            testData.PressureDataFinalResult[p].IsCalibrating = false;
                                            testData.PressureDataFinalResult[p].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = true;
                                        }
                                        continue;
                                    }
                                    if (p == this.PointIndex)
                                    {
                                        testData.PressureDataFinalResult[p].IsCalibrating = true;
                                    }
                                    else
                                    {
                                        testData.PressureDataFinalResult[p].IsCalibrating = false;
                                    }
                                    if (CurrStroke == TestStroke.Asc)
                                    {
                                        if (p < this.PointIndex)
                                        {
                                            testData.PressureDataFinalResult[p].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = true;
                                        }
                                        else
                                        {
                                            testData.PressureDataFinalResult[p].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                                        }
                                    }
                                    else if (CurrStroke == TestStroke.Desc)
                                    {
                                        if (p > this.PointIndex)
                                        {
                                            testData.PressureDataFinalResult[p].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = true;
                                        }
                                        else
                                        {
                                            testData.PressureDataFinalResult[p].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                                        }
                                    }
                                    else
                                    {
                                        testData.PressureDataFinalResult[p].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                                    }
                                }
                            }
                        }
                        // Points each panel at the row for this point and cycle, so its editor
                        // binds to the value being worked on.
                        this.UUTTestPanels[j].SelectedPressureSetPointData = testData.PressureDataFinalResult[this.PointIndex][this.CycleIndex - 1];
                        if (currStroke == TestStroke.Asc)
                        {
                            // The start time is stamped only on the ascending stroke, so a row
                            // keeps its ascending start when the descending reading is taken; the
                            // finish time is cleared so an interrupted earlier attempt does not
                            // look complete.
                            this.UUTTestPanels[j].SelectedPressureSetPointData.StartTestDate = DateTime.Now; // 如果上一次检定没完成，这里应该需要重置下
                            this.UUTTestPanels[j].SelectedPressureSetPointData.FinishTestDate = null;
                        }
                    }
                    // 跳过零点检定状态判断 自动检定程序自动计算零点检定结果记录
                    if (calibrationProfile.IsZeroPointCalSkipped && (CurrStroke == TestStroke.Asc || !calibrationProfile.IsZeroPointParticipateDESCCal) && CurrentSetPoint.SetPoint == 0)
                    {
                        // With zero calibration skipped, the zero point is filled without control
                        // or reading, on ascending, or on descending when zero takes no part in
                        // descending. The set point converted to the panel's unit becomes both
                        // reference and reading with image IDs cleared, then the row is calculated
                        // and the zero check annotated; passing false to
                        // ZeroCalibrationAutomaticAnnotation records only a failure.
                        for (int j = 0; j < UUTTestPanels.Count; j++)
                        {
                            var testData = this.UUTTestPanels[j].UUTTestData as UUTTestData.JJG52_2013_TestIemData;
                            var uutData = testData.PressureDataFinalResult[this.PointIndex][this.CycleIndex - 1];
                            var currentUut = (UUTTestPanels[j].UUTInfo as DialPressureGaugeInfo)?.Range?.Unit;
                            bool _;
                            // Direction here is from the profile unit to the panel's unit, the
                            // reverse of the row matching above.
                            var value = PointUnitTransfer(CurrentSetPoint.SetPoint, CalibrationProfile.Range.Unit, currentUut, out _);
                            if (currStroke == TestStroke.Asc)
                            {
                                uutData.AscRefValue = value;
                                uutData.AscNotTappedRefValue = value;
                                if (this.CalibrationProfile.IsTapping) //敲击
                                {
                                    uutData.AscNotTappedValue = value;
                                    uutData.AscTappedValue = value;
                                    uutData.AscNotTappedImageFileID = string.Empty;
                                    uutData.AscTappedImageFileID = string.Empty;
                                }
                                else
                                {
                                    // Without tapping the ascending pass also writes the
                                    // descending readings; descending references are written only
                                    // in the DefaultDescEqualAsc branch below.
                                    uutData.AscTappedValue = uutData.DescTappedValue = value;
                                    uutData.AscNotTappedValue = uutData.DescNotTappedValue = value;
                                    uutData.DescTappedImageFileID = uutData.DescNotTappedImageFileID = uutData.AscNotTappedImageFileID = string.Empty;
                                }

                                // Mirrors the ascending values into descending, because the
                                // descending stroke will be skipped in this mode.
                                if (this.DefaultDescEqualAsc)
                                {
                                    uutData.DescRefValue = uutData.AscRefValue;
                                    uutData.DescNotTappedRefValue = uutData.AscNotTappedRefValue;
                                    if (this.CalibrationProfile.IsTapping) //敲击
                                    {
                                        uutData.DescNotTappedValue = uutData.AscNotTappedValue;
                                        uutData.DescTappedValue = uutData.AscTappedValue;
                                    }
                                    else
                                    {
                                        uutData.DescTappedValue = uutData.DescNotTappedValue = uutData.AscTappedValue;
                                    }
                                }
                            }
                            else
                            {
                                uutData.DescRefValue = value;
                                uutData.DescNotTappedRefValue = value;
                                if (this.CalibrationProfile.IsTapping) //敲击
                                {
                                    uutData.DescNotTappedValue = value;
                                    uutData.DescTappedValue = value;
                                    uutData.DescNotTappedImageFileID = string.Empty;
                                    uutData.DescTappedImageFileID = string.Empty;
                                }
                                else
                                {
                                    uutData.DescTappedValue = uutData.DescNotTappedValue = value;
                                    uutData.DescNotTappedImageFileID = uutData.DescTappedImageFileID = string.Empty;
                                }
                            }
                            uutData.AssignmentData();
                            uutData.Calculate();

                            ZeroCalibrationAutomaticAnnotation(UUTTestPanels[j], uutData, false);
                            uutData.FinishTestDate = DateTime.Now; //跳过零点完成
                        }
                    }
                    else
                    {
                        // 获取获取定点压力对应的当前参考标准
                        GetWorkingSolutionDevice(this.CurrentSetPoint);

                        // 如果参考源是虚拟的设备，测试支持时不断读取当前参考标准对应的压力值
                        if (this.WorkingReference != null && this.WorkingReference.CommInstance != null && this.WorkingReference.CommInstance.IsVirtualed)
                        {
                            // With a virtual reference, the displayed reference reading is the set
                            // point. GetWorkingSolutionDevice has just run for this set point, so
                            // this check and the ones below see the devices chosen for it.
                            this.RealReferencePressure = new MetrologyBase.Pressure(this.CurrentSetPoint.SetPoint, this.CurrentSetPoint.Unit);
                        }
                        // 需要判断是否在检定过程中点击暂停按钮，暂停全部程序流程为
                        if (this.ProgramStatus == TestProgramStatus.Pausing)
                        {
                            // 检定点索引保持不变
                            if (currStroke == TestStroke.Asc)
                                pointIndex -= 1;
                            else
                                pointIndex += 1;
                            // A pause seen here undoes this pass: the position moves one step back
                            // against the stroke direction and strokeIndex drops by one, so the
                            // loop header returns to the same point, where the earlier pause check
                            // hands the pause to SetPauseStatus.
                            strokeIndex -= 1;
                            continue;
                        }
                        // 需要判断是否在检定过程中点击停止按钮，停止全部程序流程为
                        if (this.ProgramStatus == TestProgramStatus.Stopping)
                        {
                            return;
                        }

                        // Chooses the collection routine. Gen2 recognizers with a DUT-targeting
                        // method use closed-loop reverse control; all other cases set the
                        // controller to the set point and wait for readings. Both return false to
                        // end this sweep, true after adjusting the indices so the loop is
                        // re-entered, and null when the readings for the point are ready to store.
                        bool isExecuteByDutTargetingCalibrationMethod = false;
                        if (IsGen2Recognizer && (CalibrationProfile.CalibrationMethod == PressureCalibrationMethod.DUTTargetingWithFix || CalibrationProfile.CalibrationMethod == PressureCalibrationMethod.DUTTargeting))
                        {
                            isExecuteByDutTargetingCalibrationMethod = true;
                            var isCollectCurPoint = ExecuteGen2RecognizerDUTTargetingProcess(ref pointIndex, ref strokeIndex, currStroke, currentCalPoints);
                            if (isCollectCurPoint == false) return;
                            if (isCollectCurPoint == true) continue;
                        }
                        else
                        {
                            var isCollectCurPoint = ExecuteTestPointControlAndDataCollection(ref pointIndex, ref strokeIndex, currStroke, currentCalPoints);
                            if (isCollectCurPoint == false) return;
                            if (isCollectCurPoint == true) continue;
                        }
                        
                        // 更新压力表环境参数
                        GlobalDAO.GetEnvironmentRealInfo(this.CalibrationProfile);

                        //需要判断是否在检定过程中点击暂停按钮，暂停全部程序流程为
                        if (this.ProgramStatus == TestProgramStatus.Pausing || this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                        {
                            // A pause or redo request that arrives during collection rewinds one
                            // pass, so the same point is entered again and no readings are stored
                            // for this pass.
                            if (currStroke == TestStroke.Asc)
                                pointIndex -= 1;
                            else
                                pointIndex += 1;
                            strokeIndex -= 1;
                            continue;
                        }
                        // For a forward step the classic routine seeds defaults or earlier
                        // readings and confirms them. The reverse-control routine already
                        // collected through AutoReadUUTValueOnNextPoint before returning null, so
                        // it is not seeded again. Both paths then store the readings below.
                        if (this.ProgramStatus == TestProgramStatus.CalNextPoint)
                        {
                            if (!isExecuteByDutTargetingCalibrationMethod)
                                GoNextPointConfirmDataInput(currStroke);
                        }
                        else if (this.ProgramStatus == TestProgramStatus.CalPreviousPoint)
                        {
                            // Going back on the ascending stroke: two steps back plus the header's
                            // one step forward lands on the previous position. Example: at
                            // position 3 with strokeIndex 4 the values become 1 and 2, and the
                            // next pass enters position 2 with strokeIndex 3. At the first
                            // position the request falls through and the current readings are
                            // stored.
                            if (currStroke == TestStroke.Asc)
                            {
                                if (pointIndex > 0)
                                {
                                    pointIndex -= 2;
                                    strokeIndex -= 2;
                                    continue;
                                }
                            }
                            else
                            {
                                // Descending mirrors this: the previous point is the position
                                // above, available until the top one.
                                if (pointIndex < currentCalPoints.Count - 1)
                                {
                                    pointIndex += 2;
                                    strokeIndex -= 2;
                                    continue;
                                }
                            }
                        }

                        //大量程数据处理
                        for (int j = 0; j < UUTTestPanels.Count; j++)
                        {
                            var testData = this.UUTTestPanels[j].UUTTestData as UUTTestData.JJG52_2013_TestIemData;
                            var uutData = testData.PressureDataFinalResult[this.PointIndex][this.CycleIndex - 1];
                            var currentUut = (UUTTestPanels[j].UUTInfo as DialPressureGaugeInfo)?.Range?.Unit;
                            var panel = (UUTTestPanels[j] as DialPressureGaugeTestPanelViewModel);
                            if (currStroke == TestStroke.Asc)
                            {
                                // 当前表头值
                                if (calibrationProfile.CalibrationMethod == PressureCalibrationMethod.DUTTargeting)
                                {
                                    // Reference value by method: DUTTargeting takes the reference
                                    // values held on the panel, the ordinary methods take the live
                                    // reference pressure, and DUTTargetingWithFix takes the set
                                    // point itself.
                                    uutData.AscRefValue = panel.TappedRefValue;
                                    if (this.CalibrationProfile.IsTapping) //敲击
                                        uutData.AscNotTappedRefValue = panel.NotTappedRefValue;
                                    else
                                        uutData.AscNotTappedRefValue = uutData.AscRefValue;
                                }
                                else if(calibrationProfile.CalibrationMethod != PressureCalibrationMethod.DUTTargetingWithFix)
                                {
                                    // The live reference is converted from its own unit to the
                                    // panel's unit only in the same-range-different-unit mode;
                                    // otherwise the value passes through.
                                    var value = PointUnitTransfer(this.RealReferencePressure.P, this.RealReferencePressure.Unit, currentUut, out _);
                                    uutData.AscRefValue = value;
                                    uutData.AscNotTappedRefValue = uutData.AscRefValue;
                                }
                                else
                                {
                                    var value = PointUnitTransfer(this.CurrentSetPoint.SetPoint, CalibrationProfile.Range.Unit, currentUut, out _);
                                    uutData.AscRefValue = value;
                                    uutData.AscNotTappedRefValue = uutData.AscRefValue;
                                }

                                // 当前压力表指示值
                                if (this.CalibrationProfile.IsTapping) //敲击
                                {
                                    // Tapping keeps separate readings and images before and after
                                    // the tap; without tapping the panel's single UUTValue fills
                                    // both slots, with the not-tapped image for both.
                                    uutData.AscNotTappedValue = panel.NotTappedUUTValue;
                                    uutData.AscTappedValue = panel.TappedUUTValue;

                                    uutData.AscNotTappedImageFileID = panel.NotTappedUUTValueImageFileID;
                                    uutData.AscTappedImageFileID = panel.TappedUUTValueImageFileID;
                                }
                                else
                                {
                                    uutData.AscTappedValue = uutData.AscNotTappedValue = panel.UUTValue;
                                    uutData.AscNotTappedImageFileID = uutData.AscTappedImageFileID = panel.NotTappedUUTValueImageFileID;
                                }

                                // 默认降程和升程一致时为同一值
                                if (this.DefaultDescEqualAsc)
                                {
                                    // Copies the ascending values into the descending slots, since
                                    // the descending stroke is skipped in this mode.
                                    uutData.DescRefValue = uutData.AscRefValue;
                                    uutData.DescNotTappedRefValue = uutData.AscNotTappedRefValue;

                                    // 当前压力表指示值
                                    if (this.CalibrationProfile.IsTapping) //敲击
                                    {
                                        uutData.DescNotTappedValue = uutData.AscNotTappedValue;
                                        uutData.DescTappedValue = uutData.AscTappedValue;

                                        uutData.DescNotTappedImageFileID = uutData.AscNotTappedImageFileID;
                                        uutData.DescTappedImageFileID = uutData.AscTappedImageFileID;
                                    }
                                    else
                                    {
                                        uutData.DescNotTappedValue = uutData.DescTappedValue = uutData.AscNotTappedValue;
                                        uutData.DescNotTappedImageFileID = uutData.DescTappedImageFileID = uutData.AscNotTappedImageFileID;
                                    }
                                }

                            }
                            else if (currStroke == TestStroke.Desc)
                            {
                                // 当前表头值
                                if (calibrationProfile.CalibrationMethod == PressureCalibrationMethod.DUTTargeting)
                                {
                                    // Descending storage follows the same rules as ascending,
                                    // without any copy into the other stroke.
                                    uutData.DescRefValue = panel.TappedRefValue;
                                    if (this.CalibrationProfile.IsTapping) //敲击
                                        uutData.DescNotTappedRefValue = panel.NotTappedRefValue;
                                    else
                                        uutData.DescNotTappedRefValue = uutData.DescRefValue;
                                }
                                else if (calibrationProfile.CalibrationMethod != PressureCalibrationMethod.DUTTargetingWithFix)
                                {
                                    var value = PointUnitTransfer(this.RealReferencePressure.P, this.RealReferencePressure.Unit, currentUut, out _);
                                    uutData.DescRefValue = value;
                                    uutData.DescNotTappedRefValue = uutData.DescRefValue;
                                }
                                else
                                {
                                    var value = PointUnitTransfer(this.CurrentSetPoint.SetPoint, CalibrationProfile.Range.Unit, currentUut, out _);
                                    uutData.DescRefValue = value;
                                    uutData.DescNotTappedRefValue = uutData.DescRefValue;
                                }

                                // 当前压力表指示值
                                if (this.CalibrationProfile.IsTapping) //敲击
                                {
                                    uutData.DescNotTappedValue = panel.NotTappedUUTValue;
                                    uutData.DescTappedValue = panel.TappedUUTValue;

                                    uutData.DescNotTappedImageFileID = panel.NotTappedUUTValueImageFileID;
                                    uutData.DescTappedImageFileID = panel.TappedUUTValueImageFileID;
                                }
                                else
                                {
                                    uutData.DescTappedValue = uutData.DescNotTappedValue = panel.UUTValue;
                                    uutData.DescNotTappedImageFileID = uutData.DescTappedImageFileID = panel.NotTappedUUTValueImageFileID;
                                }
                            }

                            // The row is calculated and stamped finished each time readings are
                            // stored, including repeated passes of the same point.
                            uutData.AssignmentData();
                            uutData.Calculate();

                            uutData.FinishTestDate = DateTime.Now;

                            // Runs the indicator smoothness check against neighbouring rows after
                            // this row is calculated, then the zero check, which again records
                            // only a failure here.
                            this.AutoAudgmentTestItemOfIndicatorSmothness(j, currStroke, uutData, calibrationProfile);
                            ZeroCalibrationAutomaticAnnotation(UUTTestPanels[j], uutData, false);
                        }

                        //超压控制
                        if (currStroke == TestStroke.Asc
                            && calibrationProfile.RequiredExecuteOverPressureOfJJG(this.PointIndex))
                        {
                            // Overpressure runs only on the ascending stroke and only at profile
                            // indices where the profile requires it. The same pause, redo and step
                            // handling follows it because ProgramStatus can change while it runs.
                            var overPressureInfo = ExecuteOverPressure();
                            if (this.ProgramStatus == TestProgramStatus.Pausing || this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                            {
                                if (currStroke == TestStroke.Asc)
                                    pointIndex -= 1;
                                else
                                    pointIndex += 1;
                                strokeIndex -= 1;
                                continue;
                            }
                            // A forward-step request after overpressure seeds and confirms the
                            // panels in both collection modes, unlike the check after collection
                            // above.
                            if (this.ProgramStatus == TestProgramStatus.CalNextPoint)
                            {
                                GoNextPointConfirmDataInput(currStroke);
                            }
                            else if (this.ProgramStatus == TestProgramStatus.CalPreviousPoint)
                            {
                                if (currStroke == TestStroke.Asc)
                                {
                                    if (pointIndex > 0)
                                    {
                                        pointIndex -= 2;
                                        strokeIndex -= 2;
                                        continue;
                                    }
                                }
                                else
                                {
                                    if (pointIndex < currentCalPoints.Count - 1)
                                    {
                                        pointIndex += 2;
                                        strokeIndex -= 2;
                                        continue;
                                    }
                                }
                            }

                            // Only automatic overpressure results are recorded; the same info
                            // object is added to every panel's list, which is created on first
                            // use.
                            if (overPressureInfo != null && overPressureInfo.IsAutoOverPressure)
                            {
                                for (int j = 0; j < UUTTestPanels.Count; j++)
                                {
                                    UUTTestData.JJG52_2013_TestIemData data = UUTTestPanels[j].UUTTestData as UUTTestData.JJG52_2013_TestIemData;
                                    if (data.OverPressureRecord is null) data.OverPressureRecord = new List<OverPressureInfo>(); //第一次超压，列表创建
                                    data.OverPressureRecord.Add(overPressureInfo);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 参考压力是否接近现在压力点的值
        /// </summary>
        /// <param name="maxTolerance">只考虑参考标准量程的情况</param>
        public override bool IsReferencePressureCloseToCurrentSetPoint(double maxTolerance)
        {
            // The allowed deviation is a percentage of the first panel's span. Example:
            // AllowDeviationParameter 0.5 with a span of 1.6 gives 0.008, so a reference of 0.995
            // at set point 1.0 is close enough. Negative set points use
            // NegativeAllowDeviationParameter when that option is enabled. Returns false while no
            // set point or reference reading exists.
            var range = (UUTTestPanels[0].UUTInfo as PressureGaugeInfo).Range;
            if (this.CurrentSetPoint != null && this.RealReferencePressure != null)
            {
                var setPointPressure = new Pressure(this.CurrentSetPoint.SetPoint, this.CalibrationProfile.Range.Unit.Name);
                double allowDeviation = this.CalibrationProfile.AllowDeviationParameter * 0.01 * range.GetSpan();
                if (CalibrationProfile.IsEnableNegativeAllowDeviationParameter && CurrentSetPoint.SetPoint < 0)
                {
                    allowDeviation = CalibrationProfile.NegativeAllowDeviationParameter * 0.01 * range.GetSpan();
                }
                return Math.Abs((setPointPressure - this.RealReferencePressure).P) <= allowDeviation;
            }
            return false;
        }

        /// <summary>
        /// 检定测试点控制和等待数据采集
        /// </summary>
        /// <param name="pointIndex"></param>
        /// <param name="pointCount"></param>
        /// <param name="currStroke"></param>
        /// <param name="currentCalPoints"></param>
        /// <returns></returns>
        private bool? ExecuteTestPointControlAndDataCollection(ref int pointIndex, ref int pointCount, TestStroke currStroke, ObservableCollection<CalibrationPointInfo> currentCalPoints)
        {
            // Only a real controller is commanded; with a virtual or absent controller the method
            // goes straight to the stability and collection stages.
            if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed) // 真实压控才控制
            {
                // 设置压力源压力给压力控制器
                var targetPressure = new Pressure(CurrentSetPoint.SetPoint, CalibrationProfile.Range.Unit.Name);
                try
                {
                    // The target is sent in the profile unit.
                    SetTargetPressure(targetPressure);
                }
                catch (PressureControllerSetPressureException ex)
                {
                    // A set point outside the controller's range asks the operator a localized
                    // question. Yes returns true without changing the indices, so the caller's
                    // continue moves on to the next point and this point gets no reading; No
                    // returns false and ends the sweep. Other controller errors propagate to
                    // CalibrationProcess.
                    if (ex.ExceptionType == PressureControllerSetPressureException.ControlExceptionType.BeyondSetPointRange)
                    {
                        var result = System.Windows.MessageBoxResult.None;
                        DispatcherInvoke(new System.Action(() =>
                        {
                            string msg = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SETPOINTFLOWOUTSKIP");
                            result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), msg);
                        }));
                        if (result == System.Windows.MessageBoxResult.Yes)
                            return true;
                        else
                            return false;
                    }
                    else
                        throw ex;
                }

                // 等待1秒
                Thread.Sleep(1000);

                // 更新实时实际值
                var data = (WorkingPressureController.CommInstance as IPressureController).GetPressureControllerLiveData();
                // After a one-second pause the live data is read once. With IsUseSetPointValue the
                // current pressure is replaced by the set point; otherwise it is converted to the
                // profile unit so later comparisons use one unit.
                if (IsUseSetPointValue)
                    data.CurrentPressure = new Pressure(CurrentSetPoint.SetPoint, CalibrationProfile.Range.Unit.Name);
                else
                    data.CurrentPressure = new Pressure(UnitConverter.TransferUnit(data.CurrentPressure.P,
                        data.CurrentPressure.Unit, CalibrationProfile.Range.Unit), CalibrationProfile.Range.Unit.Name);
                RealControllerValue = data;
            }

            // 计算稳定值区间\计算参考源稳定参考值稳定判定对象
            double allowMaxFluctuateValue = double.NaN;
            // Bounds over all panels in the profile unit: allowMaxFluctuateValue ends at the
            // smallest tolerance and allowMinFluctuateValue at the largest, so tolerances 0.016
            // and 0.025 give 0.016 and 0.025. NaN marks a value not yet set, so the first panel
            // initialises both.
            double allowMinFluctuateValue = double.NaN;
            // pressureRange takes each qualifying panel's range in turn, so the last one wins; in
            // the same-range-different-unit mode only panels in the profile's unit qualify. If
            // none qualifies it stays Empty.
            PressureRange pressureRange = PressureRange.Empty;

            for (int j = 0; j < UUTTestPanels.Count; j++)
            {
                DPG.DialPressureGaugeInfo uutInfo = UUTTestPanels[j].UUTInfo as DPG.DialPressureGaugeInfo;
                var setPoint = PointUnitTransfer(CurrentSetPoint.SetPoint, CalibrationProfile.Range.Unit, uutInfo?.Range?.Unit, out var isUnitTransfer);
                if (!IsSameRangeDifferentUnit || (uutInfo?.Range?.Unit != null && uutInfo.Range.Unit.Equals(CalibrationProfile.Range.Unit)))
                    pressureRange = uutInfo.Range;
                // The tolerance is computed in the panel's unit at the converted set point and
                // converted back into the profile unit when a unit change took place, rounded to 7
                // decimals like the set point.
                var fluctuateValue = uutInfo.GetTolerance(setPoint, setPoint);
                if (isUnitTransfer)
                {
                    fluctuateValue = Math.Round(UnitConverter.TransferUnit(fluctuateValue, uutInfo?.Range?.Unit, CalibrationProfile.Range.Unit), 7);
                }
                if (double.IsNaN(allowMaxFluctuateValue) || allowMaxFluctuateValue > fluctuateValue)
                    allowMaxFluctuateValue = fluctuateValue;
                if (double.IsNaN(allowMinFluctuateValue) || allowMinFluctuateValue < fluctuateValue)
                    allowMinFluctuateValue = fluctuateValue;
            }

            bool isAdjustmentSuccess;
            // The outer loop repeats the whole stability wait only when stability is lost during
            // the post-stable delay, which sets isAdjustmentSuccess below; every other path leaves
            // after one pass.
            do
            {
                isAdjustmentSuccess = false;
                // Controller-judged mode: a real controller must report stable on three polls in a
                // row; any unstable poll resets the count to zero, so a brief flicker of the
                // stable flag is not accepted.
                if (!CalibrationProfile.IsReferenceJudgeStable) // 压力源读数的稳定性--参考源读数存在不稳定时采用压力源退出条件
                {
                    if (WorkingPressureController != null && WorkingPressureController.CommInstance != null && !WorkingPressureController.CommInstance.IsVirtualed)
                    {
                        //连续3次读取压控稳定值，防止频闪，提高稳定性
                        int cnt = 0;
                        do
                        {
                            // A stop returns false at once; the other listed states only break
                            // out, so the status handling after the outer loop can rewind or step.
                            if (this.ProgramStatus == TestProgramStatus.Stopping)
                            {
                                return false;
                            }
                            // 需要判断是否在检定过程中点击暂停按钮，暂停全部程序流程为
                            if (this.ProgramStatus == TestProgramStatus.Pausing ||
                                this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint ||
                                this.ProgramStatus == TestProgramStatus.CalPreviousPoint ||
                                this.ProgramStatus == TestProgramStatus.CalNextPoint ||
                                this.ProgramStatus == TestProgramStatus.CollectingData)
                            {
                                break;
                            }
                            DispatcherSleeper.Sleep(0.1);
                            // A missing live reading or a controller fault skips the poll without
                            // touching the counter.
                            if (RealControllerValue == null)
                                continue;
                            if (RealControllerValue.IsFault)
                                continue;
                            if (RealControllerValue.ControlMode == PressureControlMode.Control ||
                                RealControllerValue.ControlMode == PressureControlMode.Control)
                            {
                                this.PressureControllerControlState = true;
                            }
                            if (!RealControllerValue.StableState)
                                cnt = 0;
                            else
                                cnt++;
                            this.PressureControllerStableState = RealControllerValue.StableState;
                        } while (RealControllerValue == null || !RealControllerValue.StableState || cnt < 3);
                    }
                }
                else // 参考源读数的稳定性--同时满足压力源稳定读数判定和参考稳定读数判定
                {
                    if (WorkingReference != null && WorkingReference.CommInstance != null && !WorkingReference.CommInstance.IsVirtualed)
                    {
                        // Reference-judged mode: a collector is built with a window of
                        // StabilityParameter percent of the span, a sample limit and a time limit
                        // in seconds. Example: span 1.6 and StabilityParameter 0.1 give a window
                        // of 0.0016. The loop waits until the reference judge reports stable and
                        // the reference is near the set point.
                        double span = pressureRange.GetSpan() * (CalibrationProfile.StabilityParameter * 0.01);
                        this.BalanceInstance = new DataCollector(span, CalibrationProfile.LimitDataSize,
                            new TimeSpan(0, 0, CalibrationProfile.LimitCollectionTime));
                        do // 参考源读数的稳定性:基表/数字压力计
                        {
                            if (this.ProgramStatus == TestProgramStatus.Stopping)
                            {
                                return false;
                            }
                            // 需要判断是否在检定过程中点击暂停按钮，暂停全部程序流程为
                            if (this.ProgramStatus == TestProgramStatus.Pausing ||
                                this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint ||
                                this.ProgramStatus == TestProgramStatus.CalPreviousPoint ||
                                this.ProgramStatus == TestProgramStatus.CalNextPoint ||
                                this.ProgramStatus == TestProgramStatus.CollectingData)
                            {
                                break;
                            }
                            DispatcherSleeper.Sleep(0.1);
                            if (RealControllerValue == null)
                                continue;
                            if (RealControllerValue.IsFault)
                                continue;
                            if (RealControllerValue.ControlMode == PressureControlMode.Control ||
                                RealControllerValue.ControlMode == PressureControlMode.Control)
                            {
                                this.PressureControllerControlState = true;
                            }
                            // The judge is given allowMaxFluctuateValue, the smallest tolerance
                            // over the panels.
                            this.PressureControllerStableState = IsStableByReferenceJudge(allowMaxFluctuateValue);
                        } while (RealControllerValue == null || !this.PressureControllerStableState || !IsReferencePressureCloseToCurrentSetPoint(allowMinFluctuateValue));
                    }
                }

                isAdjustmentSuccess = false;

                // The settle delay applies only after controller-judged stability. With
                // DelayAfterStablity at 0 or less, queued dispatcher work is processed once and
                // collection follows at once.
                if (this.PressureControllerStableState) // 等待压力源稳定，以压力源为退出条件
                {                    
                    if (!CalibrationProfile.IsReferenceJudgeStable) // 压力源读数的稳定性
                    {
                        if (!(GlobalParam.Instance.DelayAfterStablity > 0))
                        {
                            Thread.Sleep(0);
                            DispatcherExtensions.DoEvents(Dispatcher.CurrentDispatcher);
                        }
                        else
                        {
                            // 保证稳定后的压力点时间足够后再进行读取(关闭排气阀)
                            var start = DateTime.Now;
                            // During the delay the stable flag is polled about every 30 ms; if
                            // stability is lost, isAdjustmentSuccess sends the outer loop back to
                            // wait again. Example: with DelayAfterStablity 5 and stability lost
                            // after 2 s, the three stable polls are needed again and the 5 s
                            // restart from then.
                            do
                            {
                                if (this.ProgramStatus == TestProgramStatus.Stopping)
                                {
                                    return false;
                                }
                                // 需要判断是否在检定过程中点击暂停按钮，暂停全部程序流程为
                                if (this.ProgramStatus == TestProgramStatus.Pausing ||
                                    this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint ||
                                    this.ProgramStatus == TestProgramStatus.CalPreviousPoint ||
                                    this.ProgramStatus == TestProgramStatus.CalNextPoint ||
                                    this.ProgramStatus == TestProgramStatus.CollectingData)
                                {
                                    break;
                                }
                                Thread.Sleep(0);
                                Thread.Sleep(30);
                                DispatcherExtensions.DoEvents(Dispatcher.CurrentDispatcher);
                                if (!RealControllerValue.StableState)
                                {
                                    isAdjustmentSuccess = true;
                                    this.PressureControllerStableState = RealControllerValue.StableState;
                                    break;
                                }
                            } while ((DateTime.Now - start).TotalSeconds < GlobalParam.Instance.DelayAfterStablity);
                        }
                    }
                }
                else // 不等待稳定
                {
                    // Reached when stability was not reported, for instance after a step request
                    // broke the waits or when no real device was polled. It loops in 200 ms steps
                    // until ProgramStatus reaches one of the listed states; with the recognizer
                    // disabled and the deciding device absent or virtual it leaves at once, and
                    // the point goes to manual entry.
                    while (true)
                    {
                        if (this.ProgramStatus == TestProgramStatus.Stopping ||
                           this.ProgramStatus == TestProgramStatus.Pausing ||
                           this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint ||
                           this.ProgramStatus == TestProgramStatus.CalPreviousPoint ||
                           this.ProgramStatus == TestProgramStatus.CalNextPoint ||
                           this.ProgramStatus == TestProgramStatus.CollectingData)
                        {
                            break;
                        }
                        if (!this.EnabledInstrumentReconginer)
                        {
                            if (!CalibrationProfile.IsReferenceJudgeStable)
                            {
                                if (WorkingPressureController == null || WorkingPressureController.CommInstance == null || WorkingPressureController.CommInstance.IsVirtualed)
                                {
                                    break;
                                }
                            }
                            else
                            {
                                if (WorkingReference == null || WorkingReference.CommInstance == null || WorkingReference.CommInstance.IsVirtualed)
                                {
                                    break;
                                }
                            }
                        }
                        Thread.Sleep(200);
                    }
                }
            }
            while (isAdjustmentSuccess);
            // The status after waiting decides the outcome: stop ends the sweep, pause or redo
            // rewind one pass, previous rewinds two passes when a previous position exists, and
            // next or any other status falls through to collection.
            if (this.ProgramStatus == TestProgramStatus.Stopping)
            {
                return false;
            }
            else if (this.ProgramStatus == TestProgramStatus.Pausing || this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
            {
                if (currStroke == TestStroke.Asc)
                    pointIndex -= 1;
                else
                    pointIndex += 1;
                // pointCount is the caller's strokeIndex passed by reference, so these adjustments
                // rewind the caller's loop directly.
                pointCount -= 1;
                return true;
            }
            else if (this.ProgramStatus == TestProgramStatus.CalNextPoint)
            {

            }
            else if (this.ProgramStatus == TestProgramStatus.CalPreviousPoint)
            {
                if (currStroke == TestStroke.Asc)
                {
                    if (pointIndex > 0)
                    {
                        pointIndex -= 2;
                        pointCount -= 2;
                        return true;
                    }
                }
                else
                {
                    if (pointIndex < currentCalPoints.Count - 1)
                    {
                        pointIndex += 2;
                        pointCount -= 2;
                        return true;
                    }
                }
            }

            //采集数据前重置界面确认数据按钮状态
            if (this.ProgramStatus != TestProgramStatus.CollectingData)
            {
                // Confirmations are reset unless collection was already requested, so each panel
                // must be confirmed again for this point.
                for (int j = 0; j < UUTTestPanels.Count; j++)
                {
                    this.UUTTestPanels[j].IsConfirmUUTValue = false;
                }
            }
            // 设置压力检定流程控制状态为数据采集
            this.ProgramStatus = TestProgramStatus.CollectingData;
            //弹出虚拟源定压和手动定压界面
            base.ShowManualControlPressurePanelForReverseCalibration();            
            // 获得当前检定点默认值
            for (int j = 0; j < UUTTestPanels.Count; j++)
            {
                // Seeds each panel's editors. The default is the set point in the panel's unit,
                // rounded by the panel resolution and DefaultEstimatedAccuracy; readings already
                // stored in the row for this stroke replace it, and on descending a missing
                // descending reading falls back to the ascending one.
                var uutData = this.UUTTestPanels[j].UUTTestData as UUTTestData.JJG52_2013_TestIemData;
                var uutInfo = this.UUTTestPanels[j].UUTInfo as DPG.DialPressureGaugeInfo;
                double setPointIn = PointUnitTransfer(CurrentSetPoint.SetPoint, CalibrationProfile.Range.Unit, uutInfo?.Range?.Unit, out bool isTransfer);
                double UUtDefualtValue = DecimalDigitsRound.RoundDoubleDataByResolution(setPointIn, uutInfo.Resolution, GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy);
                var finalResult = uutData.PressureDataFinalResult[this.PointIndex][this.CycleIndex - 1];
                (this.UUTTestPanels[j] as DialPressureGaugeTestPanelViewModel).UUTValue = UUtDefualtValue;
                (this.UUTTestPanels[j] as DialPressureGaugeTestPanelViewModel).NotTappedUUTValue = UUtDefualtValue;
                (this.UUTTestPanels[j] as DialPressureGaugeTestPanelViewModel).TappedUUTValue = UUtDefualtValue;
                if (currStroke == TestStroke.Asc)
                {
                    if (this.WorkingReference != null && this.WorkingReference.CommInstance != null && this.WorkingReference.CommInstance.IsVirtualed)
                    {
                        // With a virtual reference the displayed reference is the stored reference
                        // for this stroke, or the set point when that is NaN.
                        if (j == 0)//由于虚拟表该数值是根据数字压力计更新，为同一个值，取其中一个值
                            this.RealReferencePressure = double.IsNaN(finalResult.AscRefValue) ? new Pressure(this.CurrentSetPoint.SetPoint, this.CurrentSetPoint.Unit) : new Pressure(finalResult.AscRefValue, this.CurrentSetPoint.Unit);//兼容nPPP方式
                    }
                    if (this.CalibrationProfile.IsTapping)
                    {
                        if (!double.IsNaN(finalResult.AscNotTappedValue))
                            (this.UUTTestPanels[j] as DialPressureGaugeTestPanelViewModel).NotTappedUUTValue = finalResult.AscNotTappedValue;
                        if (!double.IsNaN(finalResult.AscTappedValue))
                            (this.UUTTestPanels[j] as DialPressureGaugeTestPanelViewModel).TappedUUTValue = finalResult.AscTappedValue;
                    }
                    else
                    {
                        if (!double.IsNaN(finalResult.AscTappedValue))
                            (this.UUTTestPanels[j] as DialPressureGaugeTestPanelViewModel).UUTValue = finalResult.AscTappedValue;

                    }
                }
                else
                {
                    if (this.WorkingReference != null && this.WorkingReference.CommInstance != null && this.WorkingReference.CommInstance.IsVirtualed)
                    {
                        if (j == 0)//由于虚拟表该数值是根据数字压力计更新，为同一个值，取其中一个值
                            this.RealReferencePressure = double.IsNaN(finalResult.DescRefValue) ? new Pressure(this.CurrentSetPoint.SetPoint, this.CurrentSetPoint.Unit) : new Pressure(finalResult.DescRefValue, this.CurrentSetPoint.Unit);//兼容nPPP方式
                    }
                    if (this.CalibrationProfile.IsTapping)
                    {
                        if (!double.IsNaN(finalResult.DescNotTappedValue))
                            (this.UUTTestPanels[j] as DialPressureGaugeTestPanelViewModel).NotTappedUUTValue = finalResult.DescNotTappedValue;
                        else if (!double.IsNaN(finalResult.AscNotTappedValue))
                            (this.UUTTestPanels[j] as DialPressureGaugeTestPanelViewModel).NotTappedUUTValue = finalResult.AscNotTappedValue;
                        if (!double.IsNaN(finalResult.DescTappedValue))
                            (this.UUTTestPanels[j] as DialPressureGaugeTestPanelViewModel).TappedUUTValue = finalResult.DescTappedValue;
                        else if (!double.IsNaN(finalResult.AscTappedValue))
                            (this.UUTTestPanels[j] as DialPressureGaugeTestPanelViewModel).TappedUUTValue = finalResult.AscTappedValue;
                    }
                    else
                    {
                        if (!double.IsNaN(finalResult.DescTappedValue))
                            (this.UUTTestPanels[j] as DialPressureGaugeTestPanelViewModel).UUTValue = finalResult.DescTappedValue;
                        else if (!double.IsNaN(finalResult.AscTappedValue))
                            (this.UUTTestPanels[j] as DialPressureGaugeTestPanelViewModel).UUTValue = finalResult.AscTappedValue;
                    }                  
                }
                // Non-Gen2 DUT targeting with a virtual reference pre-fills the text fields:
                // DUTTargetingWithFix shows the seeded gauge readings with the UUT digits,
                // DUTTargeting sets the reference values to the seeded default and shows them with
                // the reference digits.
                if ((CalibrationProfile.CalibrationMethod == PressureCalibrationMethod.DUTTargetingWithFix || CalibrationProfile.CalibrationMethod == PressureCalibrationMethod.DUTTargeting) && !IsGen2Recognizer)
                {
                    if (this.WorkingReference != null && this.WorkingReference.CommInstance != null && this.WorkingReference.CommInstance.IsVirtualed)
                    {
                        var panel = (this.UUTTestPanels[j] as DialPressureGaugeTestPanelViewModel);
                        if (CalibrationProfile.CalibrationMethod == PressureCalibrationMethod.DUTTargetingWithFix)
                        {
                            if (this.CalibrationProfile.IsTapping) //敲击
                            {
                                panel.NotTappedUUTValueString = DecimalDigitsRound.Round(panel.NotTappedUUTValue, UUTTestPanels[j].UUTTestData.UUTDecimalDigits);
                                panel.TappedUUTValueString = DecimalDigitsRound.Round(panel.TappedUUTValue, UUTTestPanels[j].UUTTestData.UUTDecimalDigits);
                            }
                            else
                                panel.TappedUUTValueString = DecimalDigitsRound.Round(panel.UUTValue, UUTTestPanels[j].UUTTestData.UUTDecimalDigits);
                        }
                        if (CalibrationProfile.CalibrationMethod == PressureCalibrationMethod.DUTTargeting)
                        {
                            panel.RefValue = UUtDefualtValue;
                            panel.NotTappedRefValue = UUtDefualtValue;
                            panel.TappedRefValue = UUtDefualtValue;
                            if (this.CalibrationProfile.IsTapping) //敲击
                            {
                                panel.NotTappedRefValueString = DecimalDigitsRound.Round(panel.NotTappedRefValue, UUTTestPanels[j].UUTTestData.ReferenceDecimalDigits);
                                panel.TappedRefValueString = DecimalDigitsRound.Round(panel.TappedRefValue, UUTTestPanels[j].UUTTestData.ReferenceDecimalDigits);
                            }

                            else
                                panel.TappedRefValueString = DecimalDigitsRound.Round(panel.RefValue, UUTTestPanels[j].UUTTestData.ReferenceDecimalDigits);
                        }
                    }                   
                }
            }
            // Without the recognizer the operator enters readings, or the vacuum check panel
            // opens; with it, readings are taken automatically when the reader is online, and an
            // offline reader pauses the run.
            if (!EnabledInstrumentReconginer)
            {
                OpenManualDataInputPanel();
            }
            else
            {
                if (IsAutoReaderOnLine())  //采集准备
                {
                    if (currStroke == TestStroke.Desc && CurrentSetPoint?.SetPoint == 0 )
                    {
                        IsZero();
                    }
                    AutoReadUUTValue();
                }
                else
                {
                    PauseCalibration();
                }
            }
            //需要判断是否在检定过程中点击暂停按钮，暂停全部程序流程为
            bool isComplete;
            // Waits in 0.2 s steps until every panel is confirmed, refreshing the control and
            // stable indicators from live data meanwhile. A stop returns false; pause, redo and
            // step requests break out and null is still returned, so the caller inspects
            // ProgramStatus itself.
            do
            {
                if (this.ProgramStatus == TestProgramStatus.Stopping)
                {
                    return false;
                }
                // 需要判断是否在检定过程中点击暂停按钮，暂停全部程序流程为
                if (this.ProgramStatus == TestProgramStatus.Pausing ||
                    this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint ||
                    this.ProgramStatus == TestProgramStatus.CalPreviousPoint ||
                    this.ProgramStatus == TestProgramStatus.CalNextPoint)
                {
                    break;
                }
                if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed)
                {
                    // 更新压控控制和稳定标志
                    if (RealControllerValue != null && !RealControllerValue.IsFault)
                    {
                        // 设置压控控制标志
                        if (RealControllerValue.ControlMode == PressureControlMode.Control)
                        {
                            this.PressureControllerControlState = true;
                        }
                    }
                }

                // 更新参考源控制和稳定标志
                if (!CalibrationProfile.IsReferenceJudgeStable)//判断值参考源读数的稳定性
                {
                    // The stable indicator follows the same source as the wait above: the
                    // controller's flag, or the reference judge once a collector exists.
                    if (RealControllerValue != null)
                        this.PressureControllerStableState = RealControllerValue.StableState;
                }
                else
                {
                    if (BalanceInstance != null)
                        this.PressureControllerStableState = IsStableByReferenceJudge(allowMaxFluctuateValue);
                }

                // 等待0.2秒
                DispatcherSleeper.Sleep(0.2);

                // 判断界面是否填写参考压力表值
                isComplete = true;
                for (int j = 0; j < UUTTestPanels.Count; j++)
                {
                    if (!UUTTestPanels[j].IsConfirmUUTValue)
                    {
                        isComplete = false;
                        break;
                    }
                }
            }
            while (!isComplete);
            // Null tells CalibratePointsForCurrentCycle that collection for this point has ended
            // and the readings can be stored.
            return null;
        }

        /// <summary>
        /// UUT DutTargeting流程
        /// </summary>
        /// <param name="pointIndex"></param>
        /// <param name="pointCount"></param>
        /// <param name="currStroke"></param>
        /// <param name="currentCalPoints"></param>
        /// <returns>
        /// false : 采集失败，已终止
        /// true : 检定点索引已调整，重新进入循环
        /// null : 采集完成
        /// </returns>
        private bool? ExecuteGen2RecognizerDUTTargetingProcess(ref int pointIndex, ref int pointCount, TestStroke currStroke, ObservableCollection<CalibrationPointInfo> currentCalPoints)
        {
            // Claims the gate atomically; if another run holds it, false is returned and the
            // caller ends the sweep.
            if (Interlocked.CompareExchange(ref _IsExecutingCardinalPoint, 1, 0) != 0)
            {
                return false;
            }

            try
            {
                // An offline reader pauses the run and rewinds one pass, so the point is tried
                // again after resuming.
                if (!this.IsAutoReaderOnLine())
                {
                    this.PauseCalibration();
                    if (currStroke == TestStroke.Asc)
                        pointIndex -= 1;
                    else
                        pointIndex += 1;
                    pointCount -= 1;
                    return true;
                }

                var calibrationProfile = CalibrationProfile;
                // Chosen once per point from the distance to the neighbouring set point; its
                // Param_Kp and Param_Lambda drive every adjustment below.
                var pressureControlledadsorptivityType = GetPressureControlledAdsorptivityType(currStroke);

                // Each point opens a block in the process log with cycle, stroke, set point and
                // parameter type.
                AddCardinalPointProcessLog("****************************************************************************************************");
                AddCardinalPointProcessLog(string.Format("Cycle={0},Stroke={1},Point={2} {3},Type={4}", CycleIndex, currStroke, CurrentSetPoint.SetPoint, CurrentSetPoint.Unit, pressureControlledadsorptivityType.TypeName));

                // Indicators and confirmations are reset; each panel is confirmed only at the end
                // of its own pass.
                this.PressureControllerControlState = false;
                this.PressureControllerStableState = false;
                for(int i = 0; i < UUTTestPanels.Count; i++)
                {
                    this.UUTTestPanels[i].IsConfirmUUTValue = false;
                }

                // Panels are handled one after another; BeforeCalibrationProcess allows at most
                // one panel in this mode, so the loop body runs for that panel.
                for (int uutIndex = 0; uutIndex < UUTTestPanels.Count; uutIndex++)
                {
                    var testPanel = UUTTestPanels[uutIndex] as DialPressureGaugeTestPanelViewModel;
                    if (testPanel == null)
                    {
                        continue;
                    }

                    // A panel whose reader is missing or not reading cannot be targeted, and the
                    // status decides what follows: stop ends, pause or redo rewinds one pass, next
                    // collects through AutoReadUUTValueOnNextPoint, previous rewinds two passes;
                    // otherwise false ends the sweep.
                    var autoReader = AutoReaderVmList?.FirstOrDefault(t => t.UUTPanel == testPanel);
                    var recognizer = autoReader?.Reader;
                    if (recognizer == null || !recognizer.IsStartReading)
                    {
                        if (this.ProgramStatus == TestProgramStatus.Stopping)
                        {
                            return false;
                        }
                        if (this.ProgramStatus == TestProgramStatus.Pausing || this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                        {
                            if (currStroke == TestStroke.Asc)
                                pointIndex -= 1;
                            else
                                pointIndex += 1;
                            pointCount -= 1;
                            return true;
                        }
                        if (this.ProgramStatus == TestProgramStatus.CalNextPoint)
                        {
                            AutoReadUUTValueOnNextPoint(true);
                            return null;
                        }
                        else if (this.ProgramStatus == TestProgramStatus.CalPreviousPoint)
                        {
                            if (currStroke == TestStroke.Asc)
                            {
                                if (pointIndex > 0)
                                {
                                    pointIndex -= 2;
                                    pointCount -= 2;
                                    return true;
                                }
                            }
                            else
                            {
                                if (pointIndex < currentCalPoints.Count - 1)
                                {
                                    pointIndex += 2;
                                    pointCount -= 2;
                                    return true;
                                }
                            }
                        }

                        return false;
                    }
                    AddCardinalPointProcessLog("==============================================================");
                    AddCardinalPointProcessLog(string.Format("{0} begins testing", testPanel.PanelName));

                    #region 未敲击

                    AddCardinalPointProcessLog("--------------------------------------------------------------");
                    AddCardinalPointProcessLog(string.Format("{0} begins not tapped testing", testPanel.PanelName));

                    // Not-tapped pass: reverse control moves the pressure until the gauge reads
                    // the set point and returns the stable reading. collectOnAdjustmentsLimit
                    // reports that the reading was accepted at the adjustment limit of the
                    // exception flow.
                    var result = TryExecuteReverseControl(testPanel, recognizer, currStroke, false, pressureControlledadsorptivityType, false, out var notTappedResult, out var collectOnAdjustmentsLimit);
                    // The same status checks follow every blocking step, because requests can
                    // arrive while it waits.
                    if (this.ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return false;
                    }
                    if (this.ProgramStatus == TestProgramStatus.Pausing || this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                    {
                        if (currStroke == TestStroke.Asc)
                            pointIndex -= 1;
                        else
                            pointIndex += 1;
                        pointCount -= 1;
                        return true;
                    }
                    // A next-point request collects the readings as they stand; true includes the
                    // not-tapped reading. Null is returned so the caller stores them.
                    if (this.ProgramStatus == TestProgramStatus.CalNextPoint)
                    {
                        AutoReadUUTValueOnNextPoint(true);
                        return null;
                    }
                    else if (this.ProgramStatus == TestProgramStatus.CalPreviousPoint)
                    {
                        if (currStroke == TestStroke.Asc)
                        {
                            if (pointIndex > 0)
                            {
                                pointIndex -= 2;
                                pointCount -= 2;
                                return true;
                            }
                        }
                        else
                        {
                            if (pointIndex < currentCalPoints.Count - 1)
                            {
                                pointIndex += 2;
                                pointCount -= 2;
                                return true;
                            }
                        }
                    }

                    if (!result)
                    {
                        AddCardinalPointProcessLog(string.Format("Not tapped execution failed, test stopped."));
                        return false;
                    }

                    // Stores the not-tapped reading and its image on the panel; the last argument
                    // selects the tapped slot, false here.
                    testPanel.CollectValueOnStable(notTappedResult.Value, notTappedResult.ImageData, calibrationProfile.IsTapping, false);
                    AddCardinalPointProcessLog(string.Format("Collecting completed of not tapped. Ref={0}，DUT={1}", testPanel.NotTappedRefValue, testPanel.NotTappedUUTValue));

                    #endregion

                    #region 敲击

                    AddCardinalPointProcessLog("--------------------------------------------------------------");
                    AddCardinalPointProcessLog(string.Format("{0} begins tapped testing", testPanel.PanelName));

                    // Tapping is skipped when the exception flow accepted a reading at its
                    // adjustment limit; the not-tapped reading then also fills the tapped slot.
                    if (calibrationProfile.IsTapping && !collectOnAdjustmentsLimit)
                    {
                        testPanel.AutoTapping();
                        // ReadingDelay is in seconds, so the wait after the tap is ReadingDelay ×
                        // 1000 ms.
                        Thread.Sleep(TestConfiguration.IntegratedTapperProfile.ReadingDelay * 1000);
                        
                        // Reads the gauge again after the tap, with the same stability rules as
                        // before.
                        var tappedResult = TryReadStableUUTValue(testPanel, recognizer, out var sr);
                        if (this.ProgramStatus == TestProgramStatus.Stopping)
                        {
                            return false;
                        }
                        if (this.ProgramStatus == TestProgramStatus.Pausing || this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                        {
                            if (currStroke == TestStroke.Asc)
                                pointIndex -= 1;
                            else
                                pointIndex += 1;
                            pointCount -= 1;
                            return true;
                        }
                        if (this.ProgramStatus == TestProgramStatus.CalNextPoint)
                        {
                            // At this stage only the tapped reading is missing, so false asks
                            // AutoReadUUTValueOnNextPoint to collect just that.
                            AutoReadUUTValueOnNextPoint(false);
                            return null;
                        }
                        else if (this.ProgramStatus == TestProgramStatus.CalPreviousPoint)
                        {
                            if (currStroke == TestStroke.Asc)
                            {
                                if (pointIndex > 0)
                                {
                                    pointIndex -= 2;
                                    pointCount -= 2;
                                    return true;
                                }
                            }
                            else
                            {
                                if (pointIndex < currentCalPoints.Count - 1)
                                {
                                    pointIndex += 2;
                                    pointCount -= 2;
                                    return true;
                                }
                            }
                        }

                        // If no stable reading arrived, or the tap moved the needle outside the
                        // stable limit, control resumes from the current target. Example: set
                        // point 1.0, stable limit 0.002 and a tapped reading of 1.004 give a
                        // deviation of 0.004, so reverse control runs again with isTapped true.
                        if (!tappedResult || sr == null || double.IsNaN(sr.Value) || !IsUUTDeviationWithinStableLimit(testPanel, Math.Abs(sr.Value - CurrentSetPoint.SetPoint)))
                        {
                            AddCardinalPointProcessLog(string.Format("DUT value not match set point after tapping,continue testing, Target={0} {1}。", ManualControlPressureValue, calibrationProfile.Range.Unit.Name));

                            result = TryExecuteReverseControl(testPanel, recognizer, currStroke, true, pressureControlledadsorptivityType, false, out var returnResult, out _);
                            if (this.ProgramStatus == TestProgramStatus.Stopping)
                            {
                                return false;
                            }
                            if (this.ProgramStatus == TestProgramStatus.Pausing || this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                            {
                                if (currStroke == TestStroke.Asc)
                                    pointIndex -= 1;
                                else
                                    pointIndex += 1;
                                pointCount -= 1;
                                return true;
                            }
                            if (this.ProgramStatus == TestProgramStatus.CalNextPoint)
                            {
                                AutoReadUUTValueOnNextPoint(false);
                                return null;
                            }
                            else if (this.ProgramStatus == TestProgramStatus.CalPreviousPoint)
                            {
                                if (currStroke == TestStroke.Asc)
                                {
                                    if (pointIndex > 0)
                                    {
                                        pointIndex -= 2;
                                        pointCount -= 2;
                                        return true;
                                    }
                                }
                                else
                                {
                                    if (pointIndex < currentCalPoints.Count - 1)
                                    {
                                        pointIndex += 2;
                                        pointCount -= 2;
                                        return true;
                                    }
                                }
                            }

                            if (!result)
                            {
                                AddCardinalPointProcessLog(string.Format("Tapped execution failed, test stopped."));
                                return false;
                            }
                            testPanel.CollectValueOnStable(returnResult.Value, returnResult.ImageData, calibrationProfile.IsTapping, true);
                        }
                        else
                        {
                            testPanel.CollectValueOnStable(sr.Value, sr.ImageData, calibrationProfile.IsTapping, true);
                        }
                    }
                    else
                    {
                        // Without tapping, or after a limit-accepted reading, the not-tapped
                        // reading is stored in the tapped slot too.
                        testPanel.CollectValueOnStable(notTappedResult.Value, notTappedResult.ImageData, calibrationProfile.IsTapping, true);
                    }

                    #endregion

                    AddCardinalPointProcessLog(string.Format("Collecting completed of tapped. Ref={0}，DUT={1}", testPanel.TappedRefValue, testPanel.TappedUUTValue));
                    // Confirmation is set only after both readings are stored on the panel.
                    testPanel.IsConfirmUUTValue = true;
                }

                return null;
            }
            finally
            {
                // Released in finally, so an exception or early return does not leave the gate
                // closed.
                Interlocked.Exchange(ref _IsExecutingCardinalPoint, 0);
            }
        }

        /// <summary>
        /// 反控
        /// </summary>
        /// <param name="testPanel"></param>
        /// <param name="recognizer"></param>
        /// <param name="currStroke"></param>
        /// <param name="isTapped"></param>
        /// <param name="adsorptivityType">吸附性校准参数类型</param>
        /// <param name="isExceptionReverseControl"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        private bool TryExecuteReverseControl(DialPressureGaugeTestPanelViewModel testPanel, IInstrumentRecognizer recognizer, TestStroke currStroke, bool isTapped, PressureControlledAdsorptivityType adsorptivityType, bool isExceptionReverseControl, out DUTStableResult result, out bool isAdjustmentLimitCollected)
        {
            // Out values start empty, so a failing pass hands back no reading and no limit flag.
            result = null;
            isAdjustmentLimitCollected = false;
            // Zero is handled by venting instead of the closed loop.
            if (CurrentSetPoint != null && CurrentSetPoint.SetPoint == 0)
            {
                return TryExecuteZeroSetPointReverseControl(testPanel, recognizer, out result);
            }

            // The normal flow allows 6 corrections; the exception flow, entered when those are
            // used up, allows 1. Each call has its own three-minute limit counted from its own
            // start.
            var maxAutoAdjustmentCount = isExceptionReverseControl ? 1 : 6;
            var timeOut = TimeSpan.FromMinutes(3);

            var targetPressureValue = double.NaN;
            // Not-tapped and exception runs compute a fresh starting target from the neighbouring
            // point; after a tap, control resumes from the target where the not-tapped run ended.
            if (!isTapped || isExceptionReverseControl)//未敲击、异常反控
                targetPressureValue = GetInitialReverseControlTargetPressure(testPanel, currStroke, adsorptivityType);
            else//敲击后
                targetPressureValue = ManualControlPressureValue;
            AddCardinalPointProcessLog(string.Format("Initial target pressure={0}", targetPressureValue));

            var calibrationProfile = CalibrationProfile;
            var dpgInfo = (testPanel?.UUTInfo) as DialPressureGaugeInfo;
            var startAt = DateTime.Now;

            double localTargetPressureValue = targetPressureValue;
            // The filter state starts from the expected step to this point, zero after a tap, so
            // the first correction already includes Param_Lambda times that step.
            double filteredAdjustment = GetInitialReverseControlDeviation(testPanel, currStroke, isTapped, adsorptivityType);

            #region Safety Checks and Initial Setting
            // Targets pass two checks before any command: a safe window derived from the profile
            // range, then a window of 10 % of the gauge span around the set point. A failure logs,
            // warns the operator and returns false.
            if (!IsTargetPressureInSafeRange(localTargetPressureValue))
            {
                AddCardinalPointProcessLog(string.Format("Target pressure exceeds the safe range. Target={0} {1}。", localTargetPressureValue, calibrationProfile.Range.Unit.Name));
                DispatcherInvoke(() =>
                {
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"),
                            LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_TARGETPRESSURE_OUTOFSAFERANGE_STOP"));
                });
                return false;
            }

            if (!IsTargetPressureInReasonableRange(localTargetPressureValue, dpgInfo))
            {
                AddCardinalPointProcessLog(string.Format("Target pressure exceeds the reasonable range. Target={0} {1}", localTargetPressureValue, calibrationProfile.Range.Unit.Name));
                DispatcherInvoke(() =>
                {
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"),
                            LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_TARGETPRESSURE_OUTOFREASONABLERANGE_STOP"));
                });
                return false;
            }

            // The first target is sent only after both checks pass.
            if (!TrySetReverseControlTargetPressure(localTargetPressureValue))
            {
                AddCardinalPointProcessLog(string.Format("Failed to set the target pressure. Target={0} {1}。", localTargetPressureValue, calibrationProfile.Range.Unit.Name));
                return false;
            }
            #endregion

            int adjustmentCount = 0;

            // Each pass waits for the controller, reads the gauge, and either accepts the reading
            // or computes a new target. All waits share the deadline startAt + three minutes, so
            // later passes get less time.
            while (true)
            {
                // Wait for the controller to be stable within the timeout
                bool pressureSourceIsStable = WaitPressureControllerStable(startAt + timeOut);

                // Any stop, pause, redo or step request ends with false; the caller tells these
                // apart by reading ProgramStatus.
                if (this.ProgramStatus == TestProgramStatus.Stopping
                    || this.ProgramStatus == TestProgramStatus.Pausing
                    || this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint
                    || this.ProgramStatus == TestProgramStatus.CalPreviousPoint
                    || this.ProgramStatus == TestProgramStatus.CalNextPoint)
                {
                    return false;
                }

               
                // A controller that does not settle before the deadline fails the pass, and the
                // log records reference instability.
                if (!pressureSourceIsStable)
                {
                    AddCardinalPointProcessLog(string.Format("Reference unstable, test stopped."));
                    return false;
                }

                // Read DUT value
                var success = TryReadStableUUTValue(testPanel, recognizer, out var sr);
                if (this.ProgramStatus == TestProgramStatus.Stopping
                    || this.ProgramStatus == TestProgramStatus.Pausing
                    || this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint
                    || this.ProgramStatus == TestProgramStatus.CalPreviousPoint
                    || this.ProgramStatus == TestProgramStatus.CalNextPoint)
                {
                    return false;
                }

                // A missing or NaN reading fails the pass.
                if (!success || sr == null || double.IsNaN(sr.Value))
                {
                    AddCardinalPointProcessLog("DUT stability anomaly, test stopped.");
                    return false;
                }

                // Deviation is set point minus gauge reading, positive when the gauge reads low,
                // which raises the next target.
                var deviation = CurrentSetPoint.SetPoint - sr.Value;
                
                // Check if the deviation exceeds the stable threshold
                if (IsUUTDeviationWithinStableLimit(testPanel, Math.Abs(deviation)))
                {
                    result = sr;
                    AddCardinalPointProcessLog(string.Format("The DUT value meets the data acquisition requirements. DUT={0}, Deviation={1}", sr.Value, deviation));
                    return true; // Success
                }
                else
                {
                   

                    // Check adjustment count limit
                    if (adjustmentCount >= maxAutoAdjustmentCount)
                    {
                        // After the allowed corrections the normal flow restarts once in exception
                        // mode with type D and a fresh three-minute window. If that single
                        // correction also misses, the current reading is accepted with a warning
                        // and the limit flag set, so no tapping follows.
                        AddCardinalPointProcessLog(string.Format("Too many adjustments were made, entering exception reverse control flow. Count={0}", adjustmentCount));
                        if (!isExceptionReverseControl)
                            return TryExecuteReverseControl(testPanel, recognizer, currStroke, isTapped, PressureControlledAdsorptivityType.D, true, out result, out isAdjustmentLimitCollected);
                        else
                        {
                            AddCardinalPointProcessLog(string.Format("Adjustment timed out, direct collection. Count={0}，Duration={1:F1}s", adjustmentCount, (DateTime.Now - startAt).TotalSeconds));
                            DispatcherInvoke(() =>
                            {
                                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_REVERSECONTROL_ADJUSTMENTLIMIT_COLLECTCURRENT"));                                
                            });
                            result = sr;
                            isAdjustmentLimitCollected = true;
                            return true;
                        }
                    }

                    // The timeout also accepts the current reading with a warning, but without the
                    // limit flag, so after a not-tapped pass tapping still follows.
                    if ((DateTime.Now - startAt) >= timeOut)
                    {
                        AddCardinalPointProcessLog(string.Format("Adjustment timed out, direct collection. Count={0}，Duration={1:F1}s", adjustmentCount, (DateTime.Now - startAt).TotalSeconds));
                        DispatcherInvoke(() =>
                        {
                            ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_REVERSECONTROL_ADJUSTMENTLIMIT_COLLECTCURRENT"));
                        });
                        result = sr;
                        return true;
                    }
                    // Filtered correction: f = Param_Lambda × f + Param_Kp × deviation, added to
                    // the last target. Example with Param_Lambda 0.5, Param_Kp 0.8, f 0 and target
                    // 1.000: a reading of 0.990 gives deviation 0.010, f 0.008 and target 1.008; a
                    // next reading of 0.998 gives f = 0.5 × 0.008 + 0.8 × 0.002 = 0.0056 and
                    // target 1.0136.
                    filteredAdjustment = adsorptivityType.Param_Lambda * filteredAdjustment + adsorptivityType.Param_Kp * deviation;
                    var newTargetPressure = localTargetPressureValue + filteredAdjustment;

                    // Proactive safety check before setting the new target
                    if (!IsTargetPressureInSafeRange(newTargetPressure))
                    {
                        AddCardinalPointProcessLog(string.Format("Target pressure exceeds the safe range. Target={0} {1}, DUT={2}, Deviation={3}", newTargetPressure, calibrationProfile.Range.Unit.Name, sr.Value, deviation));
                        DispatcherInvoke(() =>
                        {
                            ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"),
                                LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_TARGETPRESSURE_OUTOFSAFERANGE_STOP"));
                        });
                        return false;
                    }

                    // The same two windows guard every new target; a correction that would leave
                    // either one ends the pass with false.
                    if (!IsTargetPressureInReasonableRange(newTargetPressure, dpgInfo))
                    {
                        AddCardinalPointProcessLog(string.Format("Target pressure exceeds the reasonable range. Target={0} {1}, DUT={2}, Deviation={3}", newTargetPressure, calibrationProfile.Range.Unit.Name, sr.Value, deviation));
                        DispatcherInvoke(() =>
                        {
                            ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"),
                                LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_TARGETPRESSURE_OUTOFREASONABLERANGE_STOP"));
                        });
                        return false;
                    }

                    localTargetPressureValue = newTargetPressure;

                    if (!TrySetReverseControlTargetPressure(localTargetPressureValue))
                    {
                        AddCardinalPointProcessLog(string.Format("Target pressure setting failed (Attempt {0}). Target={1} {2}。", adjustmentCount + 1, localTargetPressureValue, calibrationProfile.Range.Unit.Name));
                        return false;
                    }

                    // Counted only after the controller accepted the new target.
                    adjustmentCount++;
                    AddCardinalPointProcessLog(string.Format("Adjustment {0} completed. DUT={1}, Deviation={2}, Filter adjustment amount={3}, Next target={4} {5}", adjustmentCount, sr.Value, deviation, filteredAdjustment, localTargetPressureValue, calibrationProfile.Range.Unit.Name));
                }

            }
        }

        /// <summary>
        /// 获取反控初始控压偏差值
        /// </summary>
        private double GetInitialReverseControlDeviation(
       DialPressureGaugeTestPanelViewModel testPanel,
       TestStroke currStroke,
       bool isAfterTapping,
       PressureControlledAdsorptivityType adsorptivityType)
        {
            // 敲击后、无当前检定点、无测试面板或周期无效时不计算偏差
            if (isAfterTapping || CurrentSetPoint == null || testPanel == null || CycleIndex <= 0)
            {
                return 0;
            }

            // 根据检定方向选择相邻点：
            // 升程(Ascending)取前一个检定点
            // 降程(Descending)取后一个检定点
            int adjacentPointIndex = (currStroke == TestStroke.Asc)
                ? PointIndex - 1
                : PointIndex + 1;

            // 确保相邻点索引在有效范围内(>=0 且 < 检定点总数)
            if (adjacentPointIndex < 0 || adjacentPointIndex >= PointCount)
            {
                return 0;
            }

            // 按周期获取相邻检定点的实测数
            var uutData = testPanel.UUTTestData as UUTTestData.JJG52_2013_TestIemData;
            if (uutData == null)
            {
                return 0;
            }

            // Example: set point 1.0, ascending neighbour 0.6 and Param_Kp 0.8 give 0.32. The
            // neighbour index uses PointIndex and PointCount, so it refers to the whole profile,
            // not the current sweep.
            var adjacentResult = uutData.PressureDataFinalResult[adjacentPointIndex][CycleIndex - 1];

            // 公式：(当前设定点 - 相邻点设定点) × 比例系数
            return ((CurrentSetPoint.SetPoint - adjacentResult.SetPoint) * adsorptivityType.Param_Kp);
        }

        /// <summary>
        /// Execute reverse control zero point
        /// </summary>
        /// <param name="uutPanel"></param>
        /// <param name="recognizer"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        private bool TryExecuteZeroSetPointReverseControl(DialPressureGaugeTestPanelViewModel uutPanel, IInstrumentRecognizer recognizer, out DUTStableResult result)
        {
            result = null;
            var startAt = DateTime.Now;
            var timeout = TimeSpan.FromMinutes(3);

            // Zero is reached by venting through TrySetReverseControlTargetPressure(0); afterwards
            // any stable reading is accepted and its deviation is only logged.
            if (!TrySetReverseControlTargetPressure(0))
            {
                AddCardinalPointProcessLog(string.Format("Zero-point vent failed."));
                return false;
            }

            var isStable = WaitPressureControllerStable(startAt + timeout);
            if (this.ProgramStatus == TestProgramStatus.Stopping
                || this.ProgramStatus == TestProgramStatus.Pausing
                || this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint
                || this.ProgramStatus == TestProgramStatus.CalPreviousPoint
                || this.ProgramStatus == TestProgramStatus.CalNextPoint)
            {
                return false;
            }

            if (!isStable)
            {
                AddCardinalPointProcessLog(string.Format("Reference unstable; test stopped."));
                return false;
            }

            var success = TryReadStableUUTValue(uutPanel, recognizer, out var sr);
            if (this.ProgramStatus == TestProgramStatus.Stopping
                || this.ProgramStatus == TestProgramStatus.Pausing
                || this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint
                || this.ProgramStatus == TestProgramStatus.CalPreviousPoint
                || this.ProgramStatus == TestProgramStatus.CalNextPoint)
            {
                return false;
            }

            if (!success || sr == null || double.IsNaN(sr.Value))
            {
                AddCardinalPointProcessLog("DUT stability anomaly, test stopped.");
                return false;
            }

            result = sr;
            AddCardinalPointProcessLog(string.Format("Zero-point vent success. DUT={0},Deviation={1}", sr.Value, CurrentSetPoint.SetPoint - sr.Value));
            return true;
        }

        /// <summary>
        /// 按反控计算公式得到结果的新目标值Y=X+(x–Y′)k
        /// </summary>
        /// <param name="uutPanel"></param>
        /// <param name="currStroke"></param>
        /// <returns></returns>
        private double GetInitialReverseControlTargetPressure(DialPressureGaugeTestPanelViewModel uutPanel, TestStroke currStroke, PressureControlledAdsorptivityType adsorptivityType)
        {
            // Zero is targeted as it is.
            if (CurrentSetPoint.SetPoint == 0)
                return CurrentSetPoint.SetPoint;

            // 获取前一个点的控制点
            var adjacentPointIndex = currStroke == TestStroke.Asc ? PointIndex - 1 : PointIndex + 1;
            // Without a neighbour in the profile, the start is the set point scaled by Param_Kp.
            if (adjacentPointIndex < 0 || adjacentPointIndex >= PointCount)
            {
                return CurrentSetPoint.SetPoint * adsorptivityType.Param_Kp;
            }

            var uutData = uutPanel.UUTTestData as UUTTestData.JJG52_2013_TestIemData;
            var adjacentResult = uutData.PressureDataFinalResult[adjacentPointIndex][CycleIndex - 1];

            // The neighbour's reference is taken from the same stroke, so descending uses the
            // descending reference of the row above.
            var adjacentRefValue = currStroke == TestStroke.Asc ? adjacentResult.AscRefValue : adjacentResult.DescRefValue;
            if (double.IsNaN(adjacentRefValue))
            {
                // 没有参考值则按设定值估算
                return CurrentSetPoint.SetPoint * adsorptivityType.Param_Kp;
            }
            // Otherwise the start is the neighbour's reference plus the scaled step. Example:
            // neighbour set point 0.6 with reference 0.605, set point 1.0 and Param_Kp 0.95 give
            // 0.605 + 0.4 × 0.95 = 0.985.
            return adjacentRefValue + (CurrentSetPoint.SetPoint - adjacentResult.SetPoint) * adsorptivityType.Param_Kp;
        }

        /// <summary>
        /// 获取压力控制吸附性校准参数类型
        /// </summary>
        /// <returns></returns>
        private PressureControlledAdsorptivityType GetPressureControlledAdsorptivityType(TestStroke currStroke)
        {
            // Zero set points and indices outside the profile use type A.
            if (CurrentSetPoint.SetPoint == 0)
            {
                return PressureControlledAdsorptivityType.A;
            }

            var calibrationProfile = CalibrationProfile;
            if (PointIndex < 0 || PointIndex >= calibrationProfile.Points.Count)
            {
                return PressureControlledAdsorptivityType.A;
            }

            // adjacentSetPoint stays 0 at the first point of a stroke, so the step is then
            // measured from zero.
            double adjacentSetPoint = 0;
            var adjacentPointIndex = currStroke == TestStroke.Asc ? PointIndex - 1 : PointIndex + 1;
            if (adjacentPointIndex >= 0 && adjacentPointIndex < calibrationProfile.Points.Count)
            {
                adjacentSetPoint = calibrationProfile.Points[adjacentPointIndex].SetPoint;
            }

            var fullScale = Math.Abs(calibrationProfile.Range.GetSpan());
            var pressureDifferential = Math.Abs(adjacentSetPoint - calibrationProfile.Points[PointIndex].SetPoint);
            // The type follows the step size relative to the span. On a span of 1.6: 0.4 to 0.8
            // gives 0.25 (A), 1.4 to 1.6 gives 0.125 (B), 1.5 to 1.6 gives 0.0625 (C). A zero span
            // makes the ratio infinite or NaN; infinity is above 0.15 and NaN fails every test, so
            // both give A.
            var ratio = pressureDifferential / fullScale;

            if (ratio > 0.15)
                return PressureControlledAdsorptivityType.A;
            if (ratio >= 0.075 && ratio <= 0.15)
                return PressureControlledAdsorptivityType.B;
            if (ratio < 0.075)
                return PressureControlledAdsorptivityType.C;
            return PressureControlledAdsorptivityType.A;
        }

        /// <summary>
        /// Set the pressure value of the pressure source
        /// </summary>
        /// <param name="targetPressureValue"></param>
        /// <returns></returns>
        private bool TrySetReverseControlTargetPressure(double targetPressureValue)
        {
            var calibrationProfile = CalibrationProfile;
            bool success;
            // A missing profile, range, unit or set point makes the call fail without touching the
            // controller.
            if (calibrationProfile == null || calibrationProfile.Range == null || calibrationProfile.Range.Unit == null || CurrentSetPoint == null)
            {
                return false;
            }

            // At zero any target at or below zero vents instead of commanding a pressure, and on
            // success the manual value and its difference are reset.
            if (CurrentSetPoint.SetPoint == 0 && targetPressureValue <= 0)
            {
                success = Vent();
                if (success)
                {
                    ManualControlPressureValue = 0;
                    ManualControlPressureDiff = 0 - CurrentSetPoint.SetPoint;
                }
                Thread.Sleep(1000);
                return success;
            }

            try
            {
                var targetPressure = new Pressure(targetPressureValue, calibrationProfile.Range.Unit.Name);
                // On success the target and its offset from the set point are kept, and
                // CalibratePointsForCurrentCycle starts the next point with the same offset.
                // Example: target 1.008 for set point 1.0 stores a difference of 0.008.
                success = SetTargetPressure(targetPressure);
                if (success)
                {
                    ManualControlPressureValue = targetPressureValue;
                    ManualControlPressureDiff = targetPressureValue - CurrentSetPoint.SetPoint;
                }
                // A one-second pause follows every attempt, successful or not, before stability is
                // polled.
                Thread.Sleep(1000);
                return success;
            }
            catch (PressureControllerSetPressureException ex)
            {
                // Only the out-of-range error asks the operator, whose Yes returns true and No
                // false; other error types are rethrown with their original stack.
                if (ex.ExceptionType != PressureControllerSetPressureException.ControlExceptionType.BeyondSetPointRange)
                    throw;
                MessageBoxResult msgResult = MessageBoxResult.None;
                DispatcherInvoke(() =>
                {
                    string msg = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SETPOINTFLOWOUTSKIP");
                    msgResult = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), msg);
                });
                return msgResult == MessageBoxResult.Yes;
            }
        }

        /// <summary>
        /// 等待压力源压控数据稳定
        /// </summary>
        /// <param name="timeoutAt"></param>
        /// <returns></returns>
        private bool WaitPressureControllerStable(DateTime timeoutAt)
        {
            // Returns true after three stable polls in a row, and false on a stop, pause, redo or
            // step request or once timeoutAt passes; both false paths also clear the stable
            // indicator. Example: stable, stable, unstable, stable, stable, stable returns true
            // after the sixth poll.
            int stableCount = 0;
            do
            {
                if (this.ProgramStatus == TestProgramStatus.Stopping
                   || this.ProgramStatus == TestProgramStatus.Pausing
                   || this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint
                   || this.ProgramStatus == TestProgramStatus.CalPreviousPoint
                   || this.ProgramStatus == TestProgramStatus.CalNextPoint)
                {
                    this.PressureControllerStableState = false;
                    return false;
                }

                if (DateTime.Now >= timeoutAt)
                {
                    this.PressureControllerStableState = false;
                    return false;
                }

                DispatcherSleeper.Sleep(0.1);
                // Missing live data counts as unstable and resets the run of stable polls.
                if (RealControllerValue == null)
                {
                    this.PressureControllerStableState = false;
                    stableCount = 0;
                    continue;
                }

                if (RealControllerValue.ControlMode == PressureControlMode.Control || RealControllerValue.ControlMode == PressureControlMode.Control)
                    this.PressureControllerControlState = true;
                this.PressureControllerStableState = RealControllerValue.StableState;

                if (RealControllerValue.StableState)
                    stableCount++;
                else
                    stableCount = 0;
            } while (stableCount < 3);

            return true;
        }

        private void AddCardinalPointProcessLog(string message)
        {
            // The timestamp is taken on the calling thread before marshaling, so it records when
            // the event happened rather than when the UI thread runs the append.
            var logMessage = $"{DateTime.Now:HH:mm:ss.fff} {message}";
            DispatcherInvoke(() =>
            {
                CardinalPointProcessLogs.Add(logMessage);
            });
        }

        private bool IsUUTDeviationWithinStableLimit(DialPressureGaugeTestPanelViewModel testPanel, double deviation)
        {
            // A NaN limit, from a panel without gauge info or range, does not pass.
            var limit = GetUUTValueStableLimit(testPanel);
            return !double.IsNaN(limit) && deviation <= limit;
        }

        private double GetUUTValueStableLimit(DialPressureGaugeTestPanelViewModel testPanel)
        {
            var dpgInfo = testPanel?.UUTInfo as DialPressureGaugeInfo;
            if (dpgInfo == null || dpgInfo.Range == null)
                return double.NaN;

            // The limit is the smaller of a tenth of the resolution and 0.3 % of the span.
            // Example: resolution 0.02 gives 0.002 and span 1.6 gives 0.0048, so the limit is
            // 0.002.
            var resolutionLimit = dpgInfo.Resolution * 0.1;
            var rangeLimit = dpgInfo.Range.GetSpan() * 0.003;
            return Math.Min(resolutionLimit, rangeLimit);
        }

        private bool TryReadStableUUTValue(DialPressureGaugeTestPanelViewModel testPanel, IInstrumentRecognizer recognizer, out DUTStableResult result)
        {
            result = null;
            // Fails at once when the recognizer is not reading.
            if (!recognizer.IsStartReading)
                return false;

            var stableLimit = GetUUTValueStableLimit(testPanel);
            var startAt = DateTime.Now;
            var timeout = TimeSpan.FromSeconds(10);
            // The collector receives the stable limit and a count of 3 and decides IsStable and
            // Result; the poll loop gives up after 10 s.
            var dutCollector = new CountDataCollector(stableLimit, 3);
            var candidates = new List<DUTStableResult>();
            DateTime? lastTimeStamp = null;
            DUTStableResult dutResult;

            do
            {
                if (this.ProgramStatus == TestProgramStatus.Stopping
                    || this.ProgramStatus == TestProgramStatus.Pausing
                    || this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint
                    || this.ProgramStatus == TestProgramStatus.CalPreviousPoint
                    || this.ProgramStatus == TestProgramStatus.CalNextPoint)
                {
                    return false;
                }

                // Each poll asks the recognizer for a dial gauge reading near the current set
                // point, using the collect count from the tapper profile.
                var recognizeResult = AutoReaderValueOptimizer.GetRecognizeResult(recognizer, testPanel?.UUTInfo,
                    Cal2.Device.Base.AutoCamera.MeterType.DialPressureGauge,
                    true, ReadingModeOfIntelligentRecognizer.Analysis, TestConfiguration.IntegratedTapperProfile.CollectCount, CurrentSetPoint?.SetPoint);
                double value = double.NaN;
                var isNewTimeStamp = false;
                if (recognizeResult != null)
                {
                    // At zero the processed Value is used; elsewhere RawValue is preferred, with
                    // Value as the fallback when RawValue is NaN.
                    value = CurrentSetPoint != null && CurrentSetPoint.SetPoint == 0 ? recognizeResult.Value : (double.IsNaN(recognizeResult.RawValue) ? recognizeResult.Value : recognizeResult.RawValue);
                    // Only results with a newer timestamp than the last accepted one count, so
                    // polling the same frame twice does not add two readings.
                    if (recognizeResult.TimeStamp != null && recognizeResult.TimeStamp != DateTime.MinValue &&
                        (lastTimeStamp == null || recognizeResult.TimeStamp > lastTimeStamp.Value))
                    {
                        isNewTimeStamp = true;
                        lastTimeStamp = recognizeResult.TimeStamp;
                    }
                }

                if (isNewTimeStamp)
                {
                    dutCollector.Add(value);
                    candidates.Add(new DUTStableResult(value, recognizeResult.ImageData, recognizeResult.TimeStamp));
                    // candidates is trimmed from the front to no more entries than the collector
                    // holds.
                    while (candidates.Count > dutCollector.DataList.Count)
                        candidates.RemoveAt(0);
                    AddCardinalPointProcessLog($"DUT={value},Collector count={dutCollector.CurrentCountCapacity},Fluctuate={dutCollector.ActualFluctuateValue},Stable={dutCollector.IsStable}");
                }

                if (dutCollector.IsStable)
                    break;
            }
            while (DateTime.Now - startAt <= timeout);

            // A NaN result means nothing usable was collected. An unstable result after 10 s is
            // still returned, logged and marked by IsStable false.
            if (double.IsNaN(dutCollector.Result))
                return false;

            if (!dutCollector.IsStable)
            {
                AddCardinalPointProcessLog("DUT stable check timed out, proceeding to the next data acquisition step!");
            }

            // The image kept is the one whose reading is closest to the collector's result, newest
            // first on ties; readings without image data are ignored, and when none has an image
            // the timestamp defaults to now.
            dutResult = candidates
                  .Where(t => t.ImageData != null && t.ImageData.Length > 0)
                  .OrderBy(t => Math.Abs(t.Value - dutCollector.Result))
                  .ThenByDescending(t => t.TimeStamp)
                  .FirstOrDefault();

            result = new DUTStableResult(dutCollector.Result, dutResult?.ImageData, dutResult?.TimeStamp ?? DateTime.Now, dutCollector.IsStable);
            return true;
        }

        /// <summary>
        /// 保证目标值在安全范围内
        /// </summary>
        /// <param name="targetPressureValue"></param>
        /// <returns></returns>
        private bool IsTargetPressureInSafeRange(double targetPressureValue)
        {
            var calibrationProfile = CalibrationProfile;
            // Venting at a zero set point passes this check.
            if (CurrentSetPoint != null && CurrentSetPoint.SetPoint == 0 && targetPressureValue <= 0)
                return true;

            var targetPressure = new Pressure(targetPressureValue, calibrationProfile.Range.Unit.Name);
            var minPressure = new Pressure(calibrationProfile.Range.Down.P, calibrationProfile.Range.Unit.Name);
            var maxPressure = new Pressure(calibrationProfile.Range.Up.P, calibrationProfile.Range.Unit.Name);

            // Windows by range type. Positive: -20 kPa up to Up × 1.1, so Up 1.6 gives 1.76.
            // Negative and compound floors are the higher of Down × 1.1 and -95 kPa: Down -0.1 MPa
            // gives -0.11 MPa, lower than -95 kPa, so -95 kPa applies. Negative ceilings are 0,
            // compound ceilings Up × 1.1; other types keep Down to Up. Pressures in kPa and in the
            // profile unit are compared through Pressure's operators.
            if (calibrationProfile.Range.RangeType == PressureRangeType.Positive)
            {
                // For positive ranges the floor is fixed at -20 kPa and the ceiling is Up x 1.1.
                minPressure = new Pressure(-20, "kPa");
                maxPressure = new Pressure(calibrationProfile.Range.Up.P * 1.1, calibrationProfile.Range.Unit.Name);
            }
            else if (calibrationProfile.Range.RangeType == PressureRangeType.Negative)
            {
                var adjustedMin = new Pressure(calibrationProfile.Range.Down.P * 1.1, calibrationProfile.Range.Unit.Name);
                var safeFloor = new Pressure(-95, "kPa");
                minPressure = adjustedMin > safeFloor ? adjustedMin : safeFloor;
                maxPressure = new Pressure(0, calibrationProfile.Range.Unit.Name);
            }
            else if (calibrationProfile.Range.RangeType == PressureRangeType.Compound)
            {
                var adjustedMin = new Pressure(calibrationProfile.Range.Down.P * 1.1, calibrationProfile.Range.Unit.Name);
                var safeFloor = new Pressure(-95, "kPa");
                minPressure = adjustedMin > safeFloor ? adjustedMin : safeFloor;
                maxPressure = new Pressure(calibrationProfile.Range.Up.P * 1.1, calibrationProfile.Range.Unit.Name);
            }

            return targetPressure >= minPressure && targetPressure <= maxPressure;
        }

        /// <summary>
        /// 保证目标值在合理范围内
        /// </summary>
        /// <param name="targetPressureValue"></param>
        /// <param name="dpgInfo"></param>
        /// <returns></returns>
        private bool IsTargetPressureInReasonableRange(double targetPressureValue, DialPressureGaugeInfo dpgInfo)
        {
            if (dpgInfo == null || dpgInfo.Range == null)
                return false;
            if (CurrentSetPoint != null && CurrentSetPoint.SetPoint == 0 && targetPressureValue <= 0)
                return true;
            // The target must stay within 10 % of the gauge span of the set point: a span of 1.6
            // allows 0.84 to 1.16 around 1.0. Missing gauge info fails; venting at zero passes.
            var limit = dpgInfo.Range.GetSpan() * 0.1;
            return Math.Abs(targetPressureValue - CurrentSetPoint.SetPoint) <= limit;
        }

        /// <summary>
        /// 检定之前执行
        /// </summary>
        protected override bool BeforeCalibrationProcess()
        {
            // Gen2 DUT targeting has three preconditions, checked in order: a real pressure
            // controller, no more than one panel, and a reader on each panel that reports
            // DUT-targeting support. The first failure warns, stops the run as not normally
            // finished and returns false; otherwise the base checks run.
            if (IsGen2Recognizer && CalibrationProfile != null
                && (CalibrationProfile.CalibrationMethod == PressureCalibrationMethod.DUTTargetingWithFix || CalibrationProfile.CalibrationMethod == PressureCalibrationMethod.DUTTargeting))
            {
                if (WorkingPressureController == null || WorkingPressureController.CommInstance == null || WorkingPressureController.CommInstance.IsVirtualed)
                {
                    DispatcherInvoke(() =>
                    {
                        ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"),
                            LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_REFERENCEDEVICE_NOTSUITABLE"));
                    });
                    StopCalibration(false);
                    return false;
                }

                if (UUTTestPanels.Count > 1)
                {
                    DispatcherInvoke(() =>
                    {
                        ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"),
                            LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_DUTTARGETING_ONLYSUPPORTONEPANEL"));
                    });
                    StopCalibration(false);
                    return false;
                }

                for (int uutIndex = 0; uutIndex < UUTTestPanels.Count; uutIndex++)
                {
                    var testPanel = UUTTestPanels[uutIndex] as DialPressureGaugeTestPanelViewModel;
                    if (testPanel == null)
                    {
                        continue;
                    }

                    var autoReader = AutoReaderVmList?.FirstOrDefault(t => t.UUTPanel == testPanel);
                    var recognizer = autoReader?.Reader;
                    // Readers that do not implement ISupportDutTargetingProcess, or report no
                    // support, stop the run with the panel's name in the warning.
                    if (!(recognizer is ISupportDutTargetingProcess dtProcess) || !dtProcess.IsSupportDutTargetingProcess)
                    {
                        DispatcherInvoke(() =>
                        {
                            ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"),
                                string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_DUTTARGETING_RECOGNIZER_VERSION_NOTSUPPORT"), System.Environment.NewLine, testPanel.PanelName));
                        });
                        StopCalibration(false);
                        return false;
                    }
                }
            }
            return base.BeforeCalibrationProcess();
        }

        /// <summary>
        /// 自动读取下一个压力点实际数 扩展一下 跟 读取被测件实际数合并
        /// </summary>
        public void AutoReadUUTValueOnNextPoint(bool isCollectNotTapped)
        {
            //实际压力值自动读取
            var uutPanelList = IsGen2Recognizer ? AutoReaderVmList.Select(t => t.UUTPanel).Where(t => t != null).ToList() : UUTTestPanels.ToList();
            // When the not-tapped reading is wanted, each panel reads on its own task (not tapped,
            // then tap and delay when tapping is on, then tapped) and the call blocks until all
            // finish; otherwise only the tapped reading is collected, panel by panel.
            if (isCollectNotTapped) //敲击
            {
                //每个检定装置单独线程，分别启动数据采集，等待所有检定装置都返回数据之后，再进行下一步操作
                var taskList = new List<System.Threading.Tasks.Task>();
                for (int uutIndex = 0; uutIndex < uutPanelList.Count; uutIndex++)
                {
                    var t = uutPanelList[uutIndex];
                    // The pattern variable is declared inside the loop, so each task captures its
                    // own panel.
                    if (t is DialPressureGaugeTestPanelViewModel dialDialPressureGaugeTestPanelViewModel)
                    {
                        taskList.Add(System.Threading.Tasks.Task.Factory.StartNew(
                            () => {
                                dialDialPressureGaugeTestPanelViewModel.CollectValueOnNextPoint(CalibrationProfile.IsTapping, false);
                                if (CalibrationProfile.IsTapping) //敲击
                                {
                                    dialDialPressureGaugeTestPanelViewModel.AutoTapping();
                                    Thread.Sleep(TestConfiguration.IntegratedTapperProfile.ReadingDelay * 1000);
                                }                                    
                                dialDialPressureGaugeTestPanelViewModel.CollectValueOnNextPoint(CalibrationProfile.IsTapping, true);
                            }));
                    }
                }
                // Blocks the calling thread until every panel task ends; an exception from any
                // task surfaces here as an AggregateException.
                System.Threading.Tasks.Task.WaitAll(taskList.ToArray());
            }
            else
            {
                for (int uutIndex = 0; uutIndex < uutPanelList.Count; uutIndex++)
                {
                    (uutPanelList[uutIndex] as DialPressureGaugeTestPanelViewModel)?.CollectValueOnNextPoint(CalibrationProfile.IsTapping, true);
                }
            }
        }

        /// <summary>
        /// Fails the indicator smoothness item when the current tapped reading and a neighbouring
        /// row's tapped reading lie on the same side of that neighbour's reference. Example: lower
        /// neighbour with reference 0.600 and tapped 0.598, current tapped 0.595: both are below
        /// 0.600, so the item fails with its note. Runs only with a Gen2 recognizer, the profile
        /// option on, and the item status neither NotCalibration nor UnPass.
        /// </summary>
        public void AutoAudgmentTestItemOfIndicatorSmothness(int uutIndex, TestStroke currStroke, RoundTripDialPressureGaugeSetPointData dpgData, PressureCalibrationProfile profile)
        {
            if (IsGen2Recognizer && profile.AutoAudgmentIndicatorSmothness
                && (UUTTestPanels[uutIndex].OtherItemTestData as UUTTestData.JJG52_2013_TestIemData).TestItemOfIndicatorSmothness != CalibrationRecordTestItemStatus.NotCalibration
                && (UUTTestPanels[uutIndex].OtherItemTestData as UUTTestData.JJG52_2013_TestIemData).TestItemOfIndicatorSmothness != CalibrationRecordTestItemStatus.UnPass)
            {
                var currTapped = currStroke == TestStroke.Asc ? dpgData.AscTappedValue : dpgData.DescTappedValue;
                RoundTripDialPressureGaugeSetPointData beforeData = null, afterData = null;
                if (PointIndex > 0)
                    beforeData = (UUTTestPanels[uutIndex].UUTTestData as UUTTestData.JJG52_2013_TestIemData).PressureDataFinalResult[PointIndex - 1][CycleIndex - 1];
                if (PointIndex < PointCount - 1)
                    afterData = (UUTTestPanels[uutIndex].UUTTestData as UUTTestData.JJG52_2013_TestIemData).PressureDataFinalResult[PointIndex + 1][CycleIndex - 1];

                // A failure against the lower-index neighbour returns immediately; the
                // higher-index neighbour is checked only when the first check did not fail.
                if (beforeData != null)
                {
                    var beforeRef = currStroke == TestStroke.Asc ? beforeData.AscRefValue : beforeData.DescRefValue;
                    var beforeTapped = currStroke == TestStroke.Asc ? beforeData.AscTappedValue : beforeData.DescTappedValue;
                    if (!double.IsNaN(beforeRef) && !double.IsNaN(beforeTapped) && !double.IsNaN(currTapped))
                    {
                        // Which inequality applies depends on whether the neighbour's set point
                        // lies above or below the current one, not on the stroke; equal set points
                        // are not checked.
                        if (dpgData.SetPoint < beforeData.SetPoint)// 基于降程
                        {
                            if ((beforeTapped > beforeRef) && (currTapped > beforeRef))
                            {
                                (UUTTestPanels[uutIndex].OtherItemTestData as UUTTestData.JJG52_2013_TestIemData).TestItemOfIndicatorSmothnessWithCode.IsPass = false;
                                (UUTTestPanels[uutIndex].OtherItemTestData as UUTTestData.JJG52_2013_TestIemData).TestItemOfIndicatorSmothnessWithCode.Note = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEEDLEPHENOMENON");
                                return;                                
                            }
                        }
                        else if (dpgData.SetPoint > beforeData.SetPoint) //基于升程
                        {
                            if ((beforeTapped < beforeRef) && (currTapped < beforeRef))
                            {
                                (UUTTestPanels[uutIndex].OtherItemTestData as UUTTestData.JJG52_2013_TestIemData).TestItemOfIndicatorSmothnessWithCode.IsPass = false;
                                (UUTTestPanels[uutIndex].OtherItemTestData as UUTTestData.JJG52_2013_TestIemData).TestItemOfIndicatorSmothnessWithCode.Note = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEEDLEPHENOMENON");
                                return;
                            }
                        }
                    }
                }
                if (afterData != null)
                {
                    var afterRef = currStroke == TestStroke.Asc ? afterData.AscRefValue : afterData.DescRefValue;
                    var afterTapped = currStroke == TestStroke.Asc ? afterData.AscTappedValue : afterData.DescTappedValue;
                    if (!double.IsNaN(afterRef) && !double.IsNaN(afterTapped) && !double.IsNaN(currTapped))
                    {
                        if (dpgData.SetPoint < afterData.SetPoint)// 基于降程
                        {
                            if ((afterTapped > afterRef) && (currTapped > afterRef))
                            {
                                (UUTTestPanels[uutIndex].OtherItemTestData as UUTTestData.JJG52_2013_TestIemData).TestItemOfIndicatorSmothnessWithCode.IsPass = false;
                                (UUTTestPanels[uutIndex].OtherItemTestData as UUTTestData.JJG52_2013_TestIemData).TestItemOfIndicatorSmothnessWithCode.Note = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEEDLEPHENOMENON");
                            }
                        }
                        else if (dpgData.SetPoint > afterData.SetPoint) //基于升程
                        {
                            if ((afterTapped < afterRef) && (currTapped < afterRef))
                            {
                                (UUTTestPanels[uutIndex].OtherItemTestData as UUTTestData.JJG52_2013_TestIemData).TestItemOfIndicatorSmothnessWithCode.IsPass = false;
                                (UUTTestPanels[uutIndex].OtherItemTestData as UUTTestData.JJG52_2013_TestIemData).TestItemOfIndicatorSmothnessWithCode.Note = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEEDLEPHENOMENON");
                            }
                        }
                    }
                }
            }
        }

        #region 零点自动标注
        /// <summary>零点结果自动标注</summary>
        /// <param name="panel">压力表检定面板</param>
        /// <param name="dpgData">压力表检定值</param>
        /// <param name="isPassCalculate">是否标注合格结果</param>
        public void ZeroCalibrationAutomaticAnnotation(UUTTestPanelViewModelBase panel, RoundTripDialPressureGaugeSetPointData dpgData, bool isPassCalculate = true)
        {
            // Only the zero row is annotated.
            if (dpgData.SetPoint != 0) return;
            // Fails when the absolute reading error exceeds the allowed reading tolerance: an
            // error of -0.012 against a tolerance of 0.01 fails. With isPassCalculate false a
            // passing zero leaves the item as it was.
            if (Math.Abs(dpgData.ReadingError) > dpgData.ToleranceOfReading)
            {
                (panel.OtherItemTestData as UUTTestData.JJG52_2013_TestIemData).TestItemOfIsPassZeroErrorWithCode.IsPass = false;
                // A gauge without a shotpin value is treated as having none when the note is
                // chosen.
                if (panel.UUTInfo.UUT.Shotpin.HasValue && panel.UUTInfo.UUT.Shotpin.Value)
                {
                    (panel.OtherItemTestData as UUTTestData.JJG52_2013_TestIemData).TestItemOfIsPassZeroErrorWithCode.Note = GlobalParam.Instance.DialPressureGauge.HasShotpinZeroPointFailRemark;
                }
                else
                {
                    (panel.OtherItemTestData as UUTTestData.JJG52_2013_TestIemData).TestItemOfIsPassZeroErrorWithCode.Note = GlobalParam.Instance.DialPressureGauge.NoShotpinZeroPointFailRemark;
                }
            }
            else
            {
                if (isPassCalculate)
                {
                    (panel.OtherItemTestData as UUTTestData.JJG52_2013_TestIemData).TestItemOfIsPassZeroErrorWithCode.IsPass = true;
                    if (panel.UUTInfo.UUT.Shotpin.HasValue && panel.UUTInfo.UUT.Shotpin.Value)
                    {
                        (panel.OtherItemTestData as UUTTestData.JJG52_2013_TestIemData).TestItemOfIsPassZeroErrorWithCode.Note = GlobalParam.Instance.DialPressureGauge.HasShotpinZeroPointPassRemark;
                    }
                    else
                    {
                        (panel.OtherItemTestData as UUTTestData.JJG52_2013_TestIemData).TestItemOfIsPassZeroErrorWithCode.Note = GlobalParam.Instance.DialPressureGauge.NoShotpinZeroPointPassRemark;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// 打开真空方向检查校准输入面板
        /// </summary>
        private void OpenManualDataInputPanel()
        {
            // At the vacuum direction check point every panel is preset to pass and the check
            // panel replaces the data input panel; any other point opens the data input panel and
            // initialises the dial control.
            if (IsVacuumDirectionCheckPoint(CalibrationProfile, PointIndex))
            {
                for (int i = 0; i < UUTTestPanels.Count; i++)
                {
                    if (UUTTestPanels[i] is DialPressureGaugeTestPanelViewModel panel)
                    {
                        panel.IsVacuumDirectionCheckPass = true;
                    }
                }
                IsOpenDataInputPanel = false;
                IsOpenVacuumDirectionCheckPanel = true;
            }
            else
            {
                IsOpenVacuumDirectionCheckPanel = false;
                IsOpenDataInputPanel = true;
                InitDialControl();
            }
        }

        protected override void OpenDataInputPanel()
        {
            // After the base opens its panel, manual mode chooses between the vacuum check panel
            // and the data input panel for the current point.
            base.OpenDataInputPanel();
            if (!EnabledInstrumentReconginer)
                OpenManualDataInputPanel();
        }

        public override bool IsValidCalibrationProfile()
        {
            // Checks in order: at least one panel, a non-empty profile range, then agreement with
            // the first panel's range, comparing only Down and Up in the same-range-different-unit
            // mode and the whole range otherwise. Each failure shows an error on the UI thread and
            // returns false.
            if (UUTTestPanels == null || UUTTestPanels.Count == 0)
            {
                DispatcherInvoke(() =>
                {
                    ACalMessageBox.ShowResxError("LANG_MODULE_TESTPROGRAME_DUTISNULL");
                });
                return false;
            }

            var range = (UUTTestPanels[0].UUTInfo as PressureGaugeInfo).Range;
            if (CalibrationProfile?.Range == null || CalibrationProfile.Range.IsEmpty())
            {
                DispatcherInvoke(() =>
                {
                    ACalMessageBox.ShowResxError("LANG_MODULE_TESTPROGRAME_CALIBRATIONPROFILEISNULL");
                });
                return false;
            }

            if (IsSameRangeDifferentUnit)
            {
                if (range.IsEmpty() || CalibrationProfile.Range.Down != range.Down || CalibrationProfile.Range.Up != range.Up)
                {
                    DispatcherInvoke(() =>
                    {
                        ACalMessageBox.ShowResxError("LANG_MODULE_TESTPROGRAME_CALIBRATIONPROFILEISNULL");
                    });
                    return false;
                }
            }
            else if (CalibrationProfile.Range != range)
            {
                DispatcherInvoke(() =>
                {
                    ACalMessageBox.ShowResxError("LANG_MODULE_TESTPROGRAME_CALIBRATIONPROFILEISNULL");
                });
                return false;
            }

            return true;
        }

        public override UUTTestPanelViewModelBase CreateUUTTestPanel(UUTBaseInfo uutInfo)
        {
            return new DialPressureGaugeTestPanelViewModel(uutInfo, TestConfiguration, this);
        }

        protected override void BatchNewUUT()
        {
            try
            {
                // Opens the add dialog; only an OK result adds the entered gauges, and any
                // exception is handed to ExceptionHelper instead of propagating.
                var vm = new AddUUTViewModel(TestConfiguration);
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", vm);
                if (result.HasValue && result.Value)
                {
                    ProcessAddingUUTList(vm.UUTList);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        protected override void BatchNewUUT(ObservableCollection<Cal2.DomainModel.UUT> uutList)
        {
            try
            {
                // Same flow, with the dialog built from the given list.
                var vm = new AddUUTViewModel(uutList);
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", vm);
                if (result.HasValue && result.Value)
                {
                    ProcessAddingUUTList(vm.UUTList);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        protected override void UserPluginDUTInfoSupplement(UUTResponseMsg uutMsg)
        {
            try
            {
                // Same flow for gauges supplied by a user plugin, with their unique numbers passed
                // to the dialog.
                var vm = new AddUUTViewModel(uutMsg.UUTList, uutMsg.UniqueNoList, true);
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", vm);
                if (result.HasValue && result.Value)
                {
                    ProcessAddingUUTList(vm.UUTList);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        public override bool AddUUT(Cal2.DomainModel.UUT uut)
        {
            // Opens the editor with adding-only options; batch editing is offered only without a
            // Gen2 recognizer, and saving to the database is turned off when a Gen2 recognizer
            // identifies several gauges.
            var refreshHandler = new RefreshUUTHandler(this.AddUUTPanel);
            var vm = new EditUUTViewModel(uut, refreshHandler, TestConfiguration.Configuration, IsRecognizedDutInfo)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_NEWUUT"),
                IsShowOnlyAddBtn = true,
                IsTestProgramEntry = true,
                IsEnableEditUUTType = false,
                IsShowEditBatchButton = !IsGen2Recognizer,
                IsSaveToDatabase = !IsGen2Recognizer || !IsRecognizingMultipleDutInfo
            };
            bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", vm, View, MyWindow);
            // A cancelled editor returns false and nothing is added.
            if (!(result.HasValue && result.Value))
                return false;

            var accuracyTypeList = TestConfiguration.Configuration.GetAccuracyTypeList();
            var cannotAddingUUTList = new List<PressureGaugeInfo>();
            var cannotAddingAccuracyList = new List<AccuracyType>();
            // A missing resolution only warns; the gauge is still added.
            if (!vm.UUT.Resolution.HasValue)
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"),
                    LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_RESOULATIONISNULL"));
            }
            if (!vm.IsBatchMode)
            {
                // Only pressure gauge infos are added in single mode.
                var uutInfo = UUTBaseInfo.CreateInstance(vm.UUT);
                if (uutInfo is PressureGaugeInfo pressureGaugeInfo)
                {
                    // A gauge whose known accuracy class is not in the configuration is collected
                    // for the rejection list instead of added; gauges with no or unknown accuracy
                    // are added.
                    if (pressureGaugeInfo.Accuracy != null && !pressureGaugeInfo.Accuracy.Type.IsUnknown())
                    {
                        if (!accuracyTypeList.Contains(pressureGaugeInfo.Accuracy.Type))
                        {
                            cannotAddingAccuracyList.Add(pressureGaugeInfo.Accuracy.Type);
                            cannotAddingUUTList.Add(pressureGaugeInfo);
                        }
                        else
                        {
                            AddUUTPanel(vm.UUT);
                        }
                    }
                    else
                    {
                        AddUUTPanel(vm.UUT);
                    }
                }
            }
            else
            {
                if (vm.BatchUUTList != null && vm.BatchUUTList.Count > 0)
                {
                    foreach (var batchUUT in vm.BatchUUTList)
                    {
                        var batchUUTInfo = UUTBaseInfo.CreateInstance(batchUUT);
                        if (batchUUTInfo is PressureGaugeInfo gaugeInfo
                            && gaugeInfo.Accuracy != null && !gaugeInfo.Accuracy.Type.IsUnknown()
                            && !accuracyTypeList.Contains(gaugeInfo.Accuracy.Type))
                        {
                            // In batch mode each rejected class is listed once, while every
                            // rejected gauge is listed.
                            if (!cannotAddingAccuracyList.Contains(gaugeInfo.Accuracy.Type))
                                cannotAddingAccuracyList.Add(gaugeInfo.Accuracy.Type);
                            cannotAddingUUTList.Add(gaugeInfo);
                            continue;
                        }
                        AddUUTPanel(batchUUT);
                    }
                }
            }
            // Returns true once the editor was accepted, even when some gauges were rejected.
            ShowCannotAddingUUTList(accuracyTypeList, cannotAddingAccuracyList, cannotAddingUUTList);
            return true;
        }

        /// <summary>
        /// Empty override: nothing runs before saving and the base version is not called.
        /// </summary>
        protected override void BeforeSaveCalibrationData()
        {
        }

        protected override void AfterSaveCalibrationData(bool isNormalFinish)
        {
            // The base save runs first; the process log is then stored with the records of panels
            // marked for saving. An empty log is skipped, and a failure here is logged and not
            // rethrown.
            base.AfterSaveCalibrationData(isNormalFinish);
            if (CardinalPointProcessLogs == null || CardinalPointProcessLogs.Count == 0)
                return;
            try
            {
                // Null panels count as not marked for saving.
                ProcessDataManage.SaveCardinalPointProcessLogs(
                    UUTTestPanels.Where(t => t?.IsCheckedSave ?? false).Select(t => t.CalRecord),
                    CardinalPointProcessLogs);
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        protected override void ShowingPressureProfile(PressureProfileWindowViewModel profileViewModel)
        {
            // With a Gen2 recognizer the calibration and descending-equals-ascending options are
            // hidden and the automatic smoothness option shown; the skip-zero option is shown in
            // either case.
            if (profileViewModel.ProfileData is DialPressureGaugeProfileViewModel dialProfileViewModel)
            {
                if (IsGen2Recognizer)
                {
                    dialProfileViewModel.IsShowCalibration = false;
                    dialProfileViewModel.IsShowDefaultDescEqualAsc = false;
                    dialProfileViewModel.IsShowAutoAudgmentIndicatorSmothnessConfig = true;
                }
                dialProfileViewModel.IsShowSkipZeroPointConfig = true;
            }
        }

        protected override bool IsProfileChangeHasInfluenceToData(PressureCalibrationProfile profile)
        {
            if (profile == null)
                return false;
            // A change of the tapping setting also counts as affecting existing data, in addition
            // to the base checks.
            return base.IsProfileChangeHasInfluenceToData(profile) || profile.IsTapping != CalibrationProfile.IsTapping;
        }

        protected override PressureCalibrationProfile InitializePressureCalibrationProfile()
        {
            // Wraps a generic profile in the dial gauge profile type; null or an existing dial
            // profile is returned as it is.
            var profile = base.InitializePressureCalibrationProfile();
            if (profile == null || profile is DialPressureGaugeCalibrationProfile)
                return profile;
            return new DialPressureGaugeCalibrationProfile(profile);
        }

        protected override void AddUUTPanel(UUTBaseInfo uut)
        {
            var panel = new DialPressureGaugeTestPanelViewModel(uut, TestConfiguration, this);
            UUTTestPanels.Add(panel);
        }

        public override void ReverseCalDataInput()
        {
            // Collects the value that varies under each method: the tapped gauge reading with
            // DUTTargetingWithFix, the tapped reference with DUTTargeting; other methods collect
            // nothing here.
            for (int i = 0; i < UUTTestPanels.Count; i++)
            {
                var panel = UUTTestPanels[i] as DialPressureGaugeTestPanelViewModel;
                if (CalibrationProfile.CalibrationMethod == PressureCalibrationMethod.DUTTargetingWithFix)
                {
                    panel.CollectTappedUUTValue();
                }
                else if (CalibrationProfile.CalibrationMethod == PressureCalibrationMethod.DUTTargeting)
                {
                    panel.CollectTappedRefValue();
                }
            }
        }

        /// <summary>
        /// 进入下一个定点前按默认值确认数据
        /// </summary>
        public void GoNextPointConfirmDataInput(TestStroke currStroke)
        {
            // Seeds each panel before confirming a forced step: the default from the set point,
            // then stored ascending readings, then, unless descending equals ascending, stored
            // descending readings, which win whenever present. The ascending fallback for a
            // missing descending reading applies only on the descending stroke.
            for (int j = 0; j < UUTTestPanels.Count; j++)
            {
                var uutInfo = UUTTestPanels[j].UUTInfo as DialPressureGaugeInfo;
                var setPoint = PointUnitTransfer(CurrentSetPoint.SetPoint, CalibrationProfile.Range.Unit, uutInfo?.Range?.Unit, out _);
                double defaultValue = DecimalDigitsRound.RoundDoubleDataByResolution(setPoint, uutInfo.Resolution, GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy);
                var finalResult = (UUTTestPanels[j].UUTTestData as UUTTestData.JJG52_2013_TestIemData).PressureDataFinalResult[PointIndex][CycleIndex - 1];
                var panel = UUTTestPanels[j] as DialPressureGaugeTestPanelViewModel;
                panel.UUTValue = defaultValue;
                panel.NotTappedUUTValue = defaultValue;
                panel.TappedUUTValue = defaultValue;
                // Whenever a reference device is assigned, real or virtual, the displayed
                // reference is reset to the set point.
                if (WorkingReference != null && WorkingReference.CommInstance != null)
                    RealReferencePressure = new Pressure(CurrentSetPoint.SetPoint, CurrentSetPoint.Unit);
                if (CalibrationProfile.IsTapping)
                {
                    if (!double.IsNaN(finalResult.AscNotTappedValue))
                        panel.NotTappedUUTValue = finalResult.AscNotTappedValue;
                    if (!double.IsNaN(finalResult.AscTappedValue))
                        panel.TappedUUTValue = finalResult.AscTappedValue;
                }
                else
                {
                    if (!double.IsNaN(finalResult.AscTappedValue))
                        panel.UUTValue = finalResult.AscTappedValue;
                    if (!double.IsNaN(finalResult.AscTappedValue))
                        panel.TappedUUTValue = finalResult.AscTappedValue;
                }
                if (!DefaultDescEqualAsc)
                {
                    if (CalibrationProfile.IsTapping)
                    {
                        if (!double.IsNaN(finalResult.DescNotTappedValue))
                            panel.NotTappedUUTValue = finalResult.DescNotTappedValue;
                        else if (!double.IsNaN(finalResult.AscNotTappedValue) && currStroke == TestStroke.Desc)
                            panel.NotTappedUUTValue = finalResult.AscNotTappedValue;
                        if (!double.IsNaN(finalResult.DescTappedValue))
                            panel.TappedUUTValue = finalResult.DescTappedValue;
                        else if (!double.IsNaN(finalResult.AscTappedValue) && currStroke == TestStroke.Desc)
                            panel.TappedUUTValue = finalResult.AscTappedValue;
                    }
                    else
                    {
                        if (!double.IsNaN(finalResult.DescTappedValue))
                            panel.UUTValue = finalResult.DescTappedValue;
                        else if (!double.IsNaN(finalResult.AscTappedValue) && currStroke == TestStroke.Desc)
                            panel.UUTValue = finalResult.AscTappedValue;
                    }
                }
            }
            // The seeded values are then committed through ConfirmDataInput(true).
            ConfirmDataInput(true);
        }

        #region 自动校准

        /// <summary>
        /// 录入所有被测件检定值完成时，及时终止线程
        /// </summary>
        public void IsCalibratUUtFinshed()
        {
            // Returns at the first row, in any cycle and panel, that ValidSingleSetPoint rejects;
            // only when every row of every cycle passes does it end the run.
            var calibrationProfile = this.CalibrationProfile;
            this.CycleCount = calibrationProfile.Cycles;
            this.PointCount = calibrationProfile.Points.Count;
            for (int cycleIndex = 0; cycleIndex < this.CycleCount; cycleIndex++)
            {
                // 遍历所有的UUT
                for (int j = 0; j < UUTTestPanels.Count; j++)
                {
                    for (int k = 0; k < this.PointCount; k++)
                    {
                        var data = (UUTTestPanels[j].UUTTestData as UUTTestData.JJG52_2013_TestIemData).PressureDataFinalResult[k][cycleIndex];
                        if (!(UUTTestPanels[j].UUTTestData as UUTTestData.JJG52_2013_TestIemData).ValidSingleSetPoint(data))
                        {
                            return;
                        }
                    }
                }
            }
            // Aborts the live-data and procedure threads that are still running, then stamps
            // finish dates and sets Finished.
            if (readLiveDataThread != null && readLiveDataThread.ThreadState != ThreadState.Stopped)
            {
                readLiveDataThread.Abort();
            }
            if (uutLiveDataThread != null && uutLiveDataThread.ThreadState != ThreadState.Stopped)
            {
                uutLiveDataThread.Abort();
            }
            if (calibrationProcedureThread != null && calibrationProcedureThread.ThreadState != ThreadState.Stopped)
            {
                calibrationProcedureThread.Abort();
            }

            // 遍历测试数据设置完成时间
            foreach (var item in UUTTestPanels)
            {
                UUTTestData.JJG52_2013_TestIemData testData = item.UUTTestData as UUTTestData.JJG52_2013_TestIemData;
                testData.FinishTestDate = DateTime.Now;
            }

            // 检定完成
            this.ProgramStatus = TestProgramStatus.Finished;
        }

        public override void ReadUUTLiveData()
        {
            // Polls every 100 ms until the program is finished, stopping or stopped. While a set
            // point exists a real reference is required; with a missing or virtual one the method
            // returns and polling ends.
            while (true)
            {
                if (IsTestProgramFinishedOrStoppingOrStopped)
                    break;

                Thread.Sleep(100);
                try
                {
                    if (CurrentSetPoint != null)
                    {
                        if (WorkingReference == null || WorkingReference.CommInstance == null || WorkingReference.CommInstance.IsVirtualed)
                            return;
                        foreach (var item in UUTTestPanels)
                        {
                            var uutInfo = item.UUTInfo as DPG.DialPressureGaugeInfo;
                            var setPoint = PointUnitTransfer(CurrentSetPoint.SetPoint, CalibrationProfile.Range.Unit, uutInfo?.Range?.Unit, out var isUnitTransfer);
                            // The limit is the gauge tolerance at the set point, in the profile
                            // unit, compared with reference minus set point. Example: tolerance
                            // 0.016 with a reference of 1.012 at set point 1.0 gives 0.012, within
                            // the limit. Both indicators use the same difference, so with tapping
                            // they agree.
                            var limit = Math.Abs(uutInfo.GetTolerance(setPoint, setPoint));
                            if (isUnitTransfer)
                            {
                                limit = Math.Round(UnitConverter.TransferUnit(limit, uutInfo?.Range?.Unit, CalibrationProfile.Range.Unit), 7);
                            }
                            var noTappedUUTCloseRefMeter = RealReferencePressure.P - CurrentSetPoint.SetPoint;
                            var tappedUUTCloseRefMeter = RealReferencePressure.P - CurrentSetPoint.SetPoint;
                            if (CalibrationProfile.IsTapping)
                            {
                                (item as DialPressureGaugeTestPanelViewModel).IsNotTappedIndicationWithinTolerance = Math.Abs(noTappedUUTCloseRefMeter) <= limit ? true : false;
                                (item as DialPressureGaugeTestPanelViewModel).IsTappedIndicationWithinTolerance = Math.Abs(tappedUUTCloseRefMeter) <= limit ? true : false;
                            }
                            else
                            {
                                (item as DialPressureGaugeTestPanelViewModel).IsTappedIndicationWithinTolerance = Math.Abs(tappedUUTCloseRefMeter) <= limit ? true : false;
                            }
                        }
                    }
                }
                catch (ThreadAbortException)
                {
                    // Thread abort and user exceptions end polling; other errors are logged unless
                    // the run is already ending, and polling continues.
                    return;
                }
                catch (UserException)
                {
                    return;
                }
                catch (Exception ex)
                {
                    if (this.ProgramStatus != TestProgramStatus.Finished && this.ProgramStatus != TestProgramStatus.Stopped && this.ProgramStatus != TestProgramStatus.Stopping)
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                }
            }
        }

        /// <summary>
        /// 各个面板自动读取实际数
        /// </summary>
        public void AutoReadUUTValue()
        {
            // The camera player is hidden for Gen2 recognizers and shown otherwise. Panels come
            // from the auto readers that have a panel (Gen2) or from all panels.
            IsDisplayCameraPlayer = false;
            var readers = IsGen2Recognizer ? AutoReaderVmList.Select(t => t.Reader).ToList() : UUTTestPanels.Select(t => t.ScanedCamera.CameraInstance).ToList();
            var uutPanelList = IsGen2Recognizer ? AutoReaderVmList.Where(t=>t.UUTPanel != null).Select(t => t.UUTPanel).ToList() : UUTTestPanels.ToList();
            if (!IsGen2Recognizer) IsDisplayCameraPlayer = true;
            // With tapping each panel runs ReadingAndTapping on its own task and the call blocks
            // until all finish; without tapping the panels read one after another.
            if (CalibrationProfile.IsTapping) //敲击
            {
                var taskList = new List<Task>();
                for (int uutIndex = 0; uutIndex < uutPanelList.Count; uutIndex++)
                {
                    var t = uutPanelList[uutIndex];
                    if (t is DialPressureGaugeTestPanelViewModel dialDialPressureGaugeTestPanelViewModel)
                    {
                        taskList.Add(Task.Factory.StartNew(() => ReadingAndTapping(dialDialPressureGaugeTestPanelViewModel)));
                    }
                }
                Task.WaitAll(taskList.ToArray());
            }
            else
            {
                for (int uutIndex = 0; uutIndex < uutPanelList.Count; uutIndex++)
                {
                    (uutPanelList[uutIndex] as DialPressureGaugeTestPanelViewModel).AutoReadValue(CalibrationProfile.IsTapping, true);
                }
            }
        }
        #endregion

        private void ReadingAndTapping(DialPressureGaugeTestPanelViewModel dialPressureGaugeTestPanelViewModel)
        {
            // Reads the not-tapped value, taps, waits ReadingDelay seconds, then reads the tapped
            // value.
            dialPressureGaugeTestPanelViewModel.AutoReadValue(CalibrationProfile.IsTapping,false);
            dialPressureGaugeTestPanelViewModel.AutoTapping();
            Thread.Sleep(TestConfiguration.IntegratedTapperProfile.ReadingDelay * 1000);
            dialPressureGaugeTestPanelViewModel.AutoReadValue(CalibrationProfile.IsTapping, true);
        }

        protected override bool IsUUTValid(Cal2.DomainModel.UUT uut, out string messageresxName, out ObservableCollection<string> unValidString)
        {
            if (base.IsUUTValid(uut, out  messageresxName, out  unValidString))
            {
                // After the base checks pass, the gauge's accuracy class must be one listed in the
                // dial gauge settings; otherwise the supported classes are added to unValidString.
                // The result is decided by whether unValidString is empty.
                if (!(GlobalParam.Instance.DialPressureGauge?.Accuracy?.AccuracyList?.Contains(uut.ToleranceLevelSelectedItem) == true))
                {
                    messageresxName = "LANG_AUTOMATICCOLLECTION_SUPPORTEDACCURACY";
                    unValidString.AddRange(GlobalParam.Instance.DialPressureGauge.Accuracy.AccuracyList.Select(t => DataConverter.DoubleToICString(t)));
                }

            }
            return unValidString.Count == 0;
        }

        public override bool IsSupportAutoReader()
        {
            // Automatic reading is offered for every dial gauge program.
            return true;
        }
        #region 支持同量程不同单位跨单位处理
        public override bool IsAllSameRange(List<PressureRange> uutRangeList, out string errorMsg)
        {
            // The flag is cleared first and set only when the test below succeeds.
            IsSameRangeDifferentUnit = false;
            errorMsg = string.Empty;
            if (base.IsAllSameRange(uutRangeList, out errorMsg))
                return true;
            // A single range counts as the same; an empty list does not.
            if (uutRangeList?.Count <= 1)
                return uutRangeList?.Count == 1;

            var firstRange = uutRangeList[0];
            var firstRangeSpan = firstRange.GetSpan();
            // Every other range must share Down and Up with the first and differ in span by a
            // power of ten. Example: 0–1.6 MPa against 0–1600 kPa gives a span ratio of 0.001,
            // log10 -3, accepted.
            bool result = uutRangeList.Skip(1).All(range =>
            {
                var rangeSpan = range.GetSpan();
                var multiple = Math.Round(firstRangeSpan / rangeSpan, 7);
                return range.Down == firstRange.Down && range.Up == firstRange.Up && GetRangeMultiples(multiple) != null;
            });
            if (result)
            {
                // Without a Gen2 recognizer the DUT-targeting methods are refused with mixed
                // units, so an error message is returned instead of setting the flag.
                if (!IsGen2Recognizer && CalibrationProfile != null
                && (CalibrationProfile.CalibrationMethod == PressureCalibrationMethod.DUTTargetingWithFix || CalibrationProfile.CalibrationMethod == PressureCalibrationMethod.DUTTargeting))
                {
                    errorMsg = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DIFFERENTUNITSAMERANGEERROR");
                    return false;
                }
                else
                    IsSameRangeDifferentUnit = true;
            }
            return result;
        }

        public static int? GetRangeMultiples(double x)
        {
            if (x <= 0 || double.IsNaN(x) || double.IsInfinity(x))
                return null;
            // Returns n when x is 10^n within 1e-10 in log10: 1000 gives 3, 0.01 gives -2, 2.5
            // gives null. Non-positive, NaN or infinite input gives null.
            double log10X = Math.Log10(x);
            int result = (int)Math.Round(log10X);
            if (Math.Abs(log10X - result) < 1e-10)
                return result;
            return default(int?);
        }

        public override void SetUUTTestPanelReferenceDecimalDigits()
        {
            // The base rule runs only for single-unit setups, but the loop below runs in both
            // cases.
            if (!IsSameRangeDifferentUnit)
                base.SetUUTTestPanelReferenceDecimalDigits();
            if (UUTTestPanels.Count == 0)
                return;

            int firstReferenceDigitDecimals = default(int);
            double firstRangeSpan = default(double);
            // Panels without test data are skipped, and an invalid range counts as span 0. Under
            // the match-reference rounding method the first panel takes
            // PressureReferenceDigitDecimals, panels with the same span copy it, and panels whose
            // span differs by a power of ten shift it. Example: first span 1.6 with 4 digits,
            // other span 1600: 1.6 / 1600 = 0.001, multiple -3, so 1 digit.
            for (int i = 0; i < this.UUTTestPanels.Count; i++)
            {
                UUTTestPanelViewModelBase uutTestPanel = this.UUTTestPanels[i];
                if (uutTestPanel.UUTTestData == null)
                    continue;
                var currentPanelRangeSpan = (uutTestPanel.UUTInfo is PressureGaugeInfo uutInfo && (uutInfo.Range?.IsValidRange() ?? false))
                    ? uutInfo.Range.GetSpan() : 0;
                if (i == 0)
                {
                    firstRangeSpan = currentPanelRangeSpan;
                    if (GlobalParam.Instance.DialPressureGauge.ReferenceValueRoundMehtod == ReferenceValueRoundingMethod.MatchTheDigitCountOfTheReference)
                    {
                        uutTestPanel.UUTTestData.ReferenceDecimalDigits = this.PressureReferenceDigitDecimals;
                    }
                    firstReferenceDigitDecimals = uutTestPanel.UUTTestData.ReferenceDecimalDigits;
                }
                else
                {
                    if (GlobalParam.Instance.DialPressureGauge.ReferenceValueRoundMehtod == ReferenceValueRoundingMethod.MatchTheDigitCountOfTheReference)
                    {
                        if (currentPanelRangeSpan == firstRangeSpan)
                        {
                            uutTestPanel.UUTTestData.ReferenceDecimalDigits = firstReferenceDigitDecimals;
                        }
                        else
                        {
                            double multiple = firstRangeSpan / currentPanelRangeSpan;
                            var multiples = GetRangeMultiples(multiple);
                            if (multiples != null)
                            {
                                uutTestPanel.UUTTestData.ReferenceDecimalDigits = firstReferenceDigitDecimals + multiples.Value;
                            }
                        }
                    }
                }
            }
        }

        public double PointUnitTransfer(double currentSetPointUnit, Unit currentUnit, Unit targetUnit, out bool isUnitTransfer)
        {
            // Converts only in the same-range-different-unit mode when both units exist and
            // differ, rounded to 7 decimals, so 1.6 MPa becomes 1600 kPa; otherwise the value is
            // returned as it is and isUnitTransfer is false.
            if (IsSameRangeDifferentUnit && targetUnit != null && currentUnit != null && !targetUnit.Equals(currentUnit))
            {
                isUnitTransfer = true;
                return Math.Round(UnitConverter.TransferUnit(currentSetPointUnit, currentUnit, targetUnit), 7);
            }
            isUnitTransfer = false;
            return currentSetPointUnit;
        }

        public override void UpdateCalibrationProfileSetPoint()
        {
            // The clone keeps the previous range for comparison. With single-unit panels the
            // profile takes the first panel's range and re-divides its points only when that range
            // changed; in mixed-unit mode the profile is left as it is; with no panels the range
            // is cleared.
            PressureCalibrationProfile backup = CalibrationProfile.Clone() as PressureCalibrationProfile;
            if (UUTTestPanels != null && UUTTestPanels.Count > 0)
            {
                if (!IsSameRangeDifferentUnit)
                {
                    CalibrationProfile.Range = (UUTTestPanels[0].UUTInfo as PressureGaugeInfo).Range;
                    if (backup != null && backup.Range != CalibrationProfile.Range)
                    {
                        CalibrationProfile.Points = CalibrationProfile.AutoDivideSetPoints(TestConfiguration.Configuration);
                    }
                }
            }
            else
            {
                CalibrationProfile.Range = PressureRange.Empty;
            }
        }

        public override bool ValidateAfterUpdateCalibrationProfile(bool isRunCalibraion, PressureCalibrationProfile profile)
        {
            // Refuses to start DUT targeting with mixed units unless a Gen2 recognizer is used,
            // matching IsAllSameRange; otherwise the base validation applies.
            if (IsSameRangeDifferentUnit && !IsGen2Recognizer && profile != null
                && (profile.CalibrationMethod == PressureCalibrationMethod.DUTTargetingWithFix || profile.CalibrationMethod == PressureCalibrationMethod.DUTTargeting) && isRunCalibraion)
            {
                ACalMessageBox.ShowResxError("LANG_MODULE_TESTPROGRAME_DIFFERENTUNITSAMERANGEERROR");
                return false;
            }
            return base.ValidateAfterUpdateCalibrationProfile(isRunCalibraion, profile);
        }

        public override CalibrationProfileBase UpdateUUTProfilePoints(CalibrationProfileBase profile, Cal2.DomainModel.UUT uut)
        {
            if (!(profile is PressureCalibrationProfile pressureCalibrationProfile))
                return profile;
            // When the gauge's range differs from the profile's, a clone gets that range and its
            // points converted; otherwise the same instance is returned.
            if (pressureCalibrationProfile.Range != null
                && uut.PressureRange != null && pressureCalibrationProfile.Range != uut.PressureRange)
            {
                PressureCalibrationProfile profileNew = pressureCalibrationProfile.Clone() as PressureCalibrationProfile;
                profileNew.Range = uut.PressureRange;
                profileNew.PointsUnitTransfer();
                return profileNew;
            }
            return profile;
        }

        public override bool ValidDUTProfile()
        {
            var isPass = false;
            // A single panel passes at once.
            if (UUTTestPanels.Count == 1)
            {
                isPass = true;
                return isPass;
            }
            var profile = UUTTestPanels[0].UUTInfo.DUTProfile;
            var pointCount = profile.Points.Count;
            // Point counts must match first, then each index must carry the same set point. In
            // mixed-unit mode each point is converted into the first panel's unit, rounded to 7
            // decimals, so 1600 kPa against 1.6 MPa matches. Points with a missing or unknown unit
            // are not treated as different.
            var isDifferent = UUTTestPanels.Any(t => t.UUTInfo.DUTProfile.Points.Count != pointCount);
            if (!isDifferent)
            {
                for (int i = 0; i < pointCount; i++)
                {
                    isDifferent = UUTTestPanels.Any(t =>
                    {
                        if (!IsSameRangeDifferentUnit)
                        {
                            return t.UUTInfo.DUTProfile.Points[i].SetPoint != profile.Points[i].SetPoint;
                        }
                        if (!string.IsNullOrEmpty(t.UUTInfo.DUTProfile.Points[i].Unit) && !string.IsNullOrEmpty(profile.Points[i].Unit))
                        {
                            var currentUnit = Unit.GetUnit(t.UUTInfo.DUTProfile.Points[i].Unit);
                            var otherUnit = Unit.GetUnit(profile.Points[i].Unit);
                            if (!Unit.IsEmpty(currentUnit) && !Unit.IsEmpty(otherUnit))
                            {
                                var value = Math.Round(UnitConverter.TransferUnit(t.UUTInfo.DUTProfile.Points[i].SetPoint, currentUnit, otherUnit), 7);
                                return value != profile.Points[i].SetPoint;
                            }
                        }
                        return false;
                    });
                    if (isDifferent)
                    {
                        break;
                    }
                }

                if (!isDifferent) isPass = true;
            }

            return isPass;
        }
        #endregion

        /// <summary>
        /// 打开数据中心 
        /// </summary>
        public override void OpenDataCenter()
        {
            // Opens the data center view for this configuration's UUT type, owned by this
            // program's window.
            var vm = new SpecifyUUTDataCenterViewModel(TestConfiguration.UUTType);
            ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_DataProgram_SpecifyUUTDataCenterView", vm,
                View, MyWindow);
        }

        /// <summary>
        /// 获取抽象DUT字段显示状态（1：可见，2：不可见 3：只读）
        /// </summary>
        /// <returns></returns>
        public override StationSelectionDUTFieldVisibilityState GetDUTFieldVisibility()
        {
            // Numbered fields are visible only when both the field setting and the matching global
            // numbering setting are on; customer, name, manufacturer and model follow the field
            // setting alone.
            return new StationSelectionDUTFieldVisibilityState
            {
                ConsignationNoVisibility = Cal2.Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.ConsignationNoVisibility && GlobalParam.Instance.ConsignationNoSetting.IsUsing,
                SampleNoVisibility = Cal2.Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.SampleNoVisibility && GlobalParam.Instance.SampleNoSetting.IsUsing,
                DUTNoVisibility = Cal2.Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.DUTNoVisibility && GlobalParam.Instance.DUTNoSetting.IsUsing,
                CustomerVisibility = Cal2.Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.CustomerVisibility,
                DUTNameVisibility = Cal2.Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.DUTNameVisibility,
                FactoryNoVisibility = Cal2.Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.FactoryNoVisibility && GlobalParam.Instance.FactoryNoSetting.IsUsing,
                ManufacturerVisibility = Cal2.Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.ManufacturerVisibility,
                DUTModelVisibility = Cal2.Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.DUTModelVisibility,
                ReserveNoOneVisibility = Cal2.Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.ReserveNoOneVisibility && GlobalParam.Instance.ReserveNoOneSetting.IsUsing,
                ReserveNoTwoVisibility = Cal2.Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.ReserveNoTwoVisibility && GlobalParam.Instance.ReserveNoTwoSetting.IsUsing,
            };
        }

        protected override BusinessType GetBusinessType()
        {
            // Reads the stored business type from the dial gauge configuration file; an empty,
            // non-numeric or zero value falls back to the base type.
            string value = INIFile.ReadINIValue(Cal2FileSystem.Instance.DialPressureGaugeCalibrationConfig, "BusinessType", "Type");
            if (!string.IsNullOrEmpty(value) && int.TryParse(value, out int businessType) && businessType != 0)
                return BusinessType.Parse(businessType);
            return base.GetBusinessType();
        }


        protected override void OnBusinessTypeChecked(object param)
        {
            if (param is BusinessType businessType1)
            {
                // The chosen type is kept in the property, written back to the same file entry
                // that GetBusinessType reads, and passed on to the station settings.
                BusinessType = businessType1;
                INIFile.WriteINIValue(Cal2FileSystem.Instance.DialPressureGaugeCalibrationConfig,
                    "BusinessType", "Type", BusinessType.TypeID.ToString());
                StationSetting.BusinessType = businessType1;
            }
        }

        protected override void SaveStationConfig()
        {
            // Copies the station's tapping and method choices into the profile before the base
            // saves the station configuration.
            if (this.CalibrationProfile != null && StationSetting is DialPressureGaugeStationModeConfigViewModel dialPressureGaugeStationModeConfigVM)
            {
                CalibrationProfile.IsTapping = dialPressureGaugeStationModeConfigVM.IsTapping;
                CalibrationProfile.CalibrationMethod = dialPressureGaugeStationModeConfigVM.CalibrationMethod;
            }
            base.SaveStationConfig();
        }
        protected override PressureStationModeConfigBaseViewModel CreatePressureStationModeConfigVm()
        {
            return new DialPressureGaugeStationModeConfigViewModel(IsGen2Recognizer, TestConfiguration);
        }

        protected override PressureTestProgramStationViewModel CreateStation(AutoReaderViewModel autoReader)
        {
            // A station without an auto reader is built from this program alone.
            return autoReader == null ? new DialPressureGaugeStationViewModel(this) : new DialPressureGaugeStationViewModel(this, autoReader);
        }

        public override bool AdditionalVerificationBeforeTest()
        {
            // Only Gen2 recognizers are checked.
            if (!IsGen2Recognizer)
                return true;
            List<string> ls = new List<string>();
            // Classic mode checks each panel's reader, station mode each enabled station with a
            // reader; names whose configured range differs from the recognizer's range are
            // collected.
            if (TestConfiguration.UsingTraditionalModel || !IsSupportStation)
            {
                if (UUTTestPanels?.Count > 0)
                {
                    foreach (var panel in UUTTestPanels)
                    {
                        var autoReaderVM = QueryAutoReaderByUUTPanel(panel);
                        if (autoReaderVM != null && !autoReaderVM.PanelRangeMatchesRecogRange())
                            ls.Add(panel.PanelName);
                    }
                }
            }
            else
            {
                if (TestProgramStations?.Count > 0)
                {
                    foreach (var station in TestProgramStations)
                    {
                        if (station.Enabled && station.AutoReader != null && !station.AutoReader.PanelRangeMatchesRecogRange())
                            ls.Add(station.Name);
                    }
                }
            }
            if (ls.Count == 0)
                return true;
            string content = string.Join(System.Environment.NewLine, ls);
            var buttons = new List<ACalMessageBoxButton>()
            {
                new ACalMessageBoxButton(){Content = LanguageHelper.Instance.GetString("LANG_UICOMMAND_YES"),ClickResult = MessageBoxResult.Yes},
                new ACalMessageBoxButton(){Content = LanguageHelper.Instance.GetString("LANG_UICOMMAND_NO"),ClickResult = MessageBoxResult.No},
            };
            // Lists the mismatches and asks whether to continue, with No as the default; any
            // answer other than No lets the test start.
            MessageBoxResult result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"),
                LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DIFFERENTRANGWITHWRITEANDREC") + System.Environment.NewLine + content, buttons, MessageBoxResult.No, 0);
            return result != MessageBoxResult.No;
        }

        protected override void StopCalibration(bool normalFinished)
        {
            try
            {
                // Closes the vacuum check panel before the base stop logic runs.
                IsOpenVacuumDirectionCheckPanel = false;
                base.StopCalibration(normalFinished);
            }
            finally
            {
            }
        }

        #region 真空方向检查

        private bool IsVacuumDirectionCheckPoint(PressureCalibrationProfile profile, int pointIndex)
        {
            // pointIndex is a profile index. A point qualifies only when the global vacuum check
            // option is on and its InnerID equals the literal vacuum-direction identifier.
            if (profile == null || pointIndex < 0)
                return false;

            CalibrationPointInfo pointInfo = null;
            if (pointInfo == null && profile.Points != null && pointIndex < profile.Points.Count)
                pointInfo = profile.Points[pointIndex];
            return pointInfo != null && GlobalParam.Instance.DialPressureGauge.IsEnableVacuumDirectionCheck && pointInfo.InnerID == "JJG52_2013_VacuumDirectionCheckPoint";
        }

        private void ConfirmVacuumDirectionCheck()
        {
            // Closes the panel, writes the check result into every panel, then confirms the input.
            IsOpenVacuumDirectionCheckPanel = false;
            CollectManualVacuumDirectionCheckValue();
            ConfirmDataInput(true);
        }

        private void CollectManualVacuumDirectionCheckValue()
        {
            if (CurrentSetPoint == null)
                return;
            for (int i = 0; i < UUTTestPanels.Count; i++)
            {
                if (!(UUTTestPanels[i] is DialPressureGaugeTestPanelViewModel panel))
                {
                    continue;
                }
                var dpgInfo = panel.UUTInfo as DialPressureGaugeInfo;
                // References take the set point in the panel's unit; readings take the same value
                // when the check passed and 0 when it failed. Example: set point -0.06 gives
                // readings of -0.06 on pass and 0 on fail. Each panel is then marked confirmed.
                var setPoint = PointUnitTransfer(CurrentSetPoint.SetPoint, CalibrationProfile.Range.Unit, dpgInfo.Range?.Unit, out _);
                var value = (panel != null && panel.IsVacuumDirectionCheckPass) ? setPoint : 0;
                panel.RefValue = setPoint;
                panel.NotTappedRefValue = setPoint;
                panel.TappedRefValue = setPoint;
                panel.UUTValue = value;
                panel.NotTappedUUTValue = value;
                panel.TappedUUTValue = value;
                panel.IsConfirmUUTValue = true;
            }
        }
        #endregion
    }
}
