/*
 * Runs a multi-gauge pressure calibration and records the results for each gauge.
 * CalibrationProcess resets each panel's test data, then, for every cycle, passes point ranges to
 * CalibratePointsForCurrentCycle. That method walks an ascending and then a descending stroke,
 * setting the controller target, waiting for stability, collecting readings by hand or by
 * recognizer, and saving them into SetPointResult[point][cycle]. ProgramStatus is the shared state
 * that steers it: pause, stop, redo, previous-point and next-point requests set from outside
 * redirect the loop through the local indices pointIndex and pointNum. ReadUUTLiveData polls
 * tolerance flags while the status is active, and GoNextDataInputItem moves dial-control focus
 * across panels and input fields.
 */
using Cal2.Core;
using Cal2.Core.Extensions;
using Cal2.DataAccess;
using Cal2.Device.Interfaces.Pressure;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Exceptions;
using Cal2.Metro;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.MeasureValue;
using Cal2.Util;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.BaseData.ViewModels;
using Cal2.Wpf.Modules.DataCenter.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.Entities;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace Cal2.Wpf.Modules.LocomotivePressureGaugeTestProgram.ViewModels
{
    /// <summary>
    /// LocomotivePressureGauge检测程序的主界面ViewModel
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2LocomotivePressureGaugeTestProgramVM")]
    public class GeneralTestProgramViewModel : PressureTestProgramBaseViewModel
    {
        /// <summary>
        /// Holds the default view name; InitializeTestProgram swaps in the station view name, so
        /// View returns the default until then.
        /// </summary>
        private string _View = "Cal2UI_PressureTestProgram_LocomotivePressureGaugeTestProgramView";

        /// <summary>
        /// 视图名称
        /// </summary>
        public override string View
        {
            get
            {
                return this._View;
            }
        }               

        /// <summary>
        /// 构造
        /// </summary>
        public GeneralTestProgramViewModel()
            : base()
        {
            // Copies the global one-way round-trip setting once per instance; later changes to the
            // global value are not picked up.
            this.IsOneWayReverseCalRoundTrip = GlobalParam.Instance.IsOneWayCalRoundTrip;
        }

        /// <summary>
        /// The view name, station flag and station settings are set before the base call, so
        /// anything the base initialization reads already sees the station mode.
        /// </summary>
        public override void InitializeTestProgram()
        {
            // With a null TestConfiguration the null-conditional gives null, which is not equal to
            // false, so the traditional view stays in place.
            if (this.TestConfiguration?.UsingTraditionalModel == false)
            {
                this._View = "Cal2UI_PressureTestProgram_LocomotivePressureGaugeTestProgramStationView";
                this.IsSupportStation = true;
                this.StationSetting = new LocomotivePressureGaugeStationModeConfigViewModel(this.IsGen2Recognizer, this.TestConfiguration);
            }
            base.InitializeTestProgram();
        }

        #region Public

        #region 属性
        /// <summary>
        /// Updated once per stroke by CalibratePointsForCurrentCycle before any point of that
        /// stroke is handled, so bound UI and the status-flag loop read the stroke in progress.
        /// </summary>
        private TestStroke _CurrStroke = TestStroke.Asc;
        public TestStroke CurrStroke
        {
            get
            {
                return this._CurrStroke;
            }
            set
            {
                this.SetPropertyValue<TestStroke>(ref this._CurrStroke, value, () => this.CurrStroke);
            }
        }

        /// <summary>
        /// Filled from the profile's point count by CalibrationProcess and IsCalibratUUtFinshed;
        /// AutoAudgmentTestItemOfIndicatorSmothness uses it as the upper bound for the
        /// next-neighbour lookup.
        /// </summary>
        private int _PointCount = 0;
        public int PointCount
        {
            get
            {
                return this._PointCount;
            }
            set
            {
                // SetPropertyValue returns true only when the value actually changed, so the two
                // navigation properties are re-announced just then and bindings re-query their
                // getters.
                if (this.SetPropertyValue<int>(ref this._PointCount, value, () => this.PointCount))
                {
                    this.RaisePropertyChanged(() => this.CanCalPreviousPoint);
                    this.RaisePropertyChanged(() => this.CanCalNextPoint);
                }
            }
        }

        /// <summary>
        /// Backing flag written by the point loop as it steps; the getter below only exposes it
        /// while calibration is active.
        /// </summary>
        private bool _CanCalPreviousPoint = false;
        public override bool CanCalPreviousPoint
        {
            get
            {
                // The negated condition reduces to: status is Calibrating, OverPressure or
                // CollectingData. In those three states the flag set by the point loop is
                // returned; in any other state, such as Pausing or Finished, the answer is false.
                if (!(this.ProgramStatus != TestProgramStatus.Calibrating &&
                    this.ProgramStatus != TestProgramStatus.OverPressure) ||
                    this.ProgramStatus == TestProgramStatus.CollectingData)
                    return this._CanCalPreviousPoint;
                else
                    return false;
            }
        }

        /// <summary>
        /// Backing flag written by the point loop; for ascending strokes it is always true, for
        /// descending strokes it is true while pointIndex is 0 or more.
        /// </summary>
        private bool _CanCalNextPoint = false;
        public override bool CanCalNextPoint
        {
            get
            {
                if (!(this.ProgramStatus != TestProgramStatus.Calibrating &&
                    this.ProgramStatus != TestProgramStatus.OverPressure) ||
                    this.ProgramStatus == TestProgramStatus.CollectingData)
                {
                    // Same active-state gate as CanCalPreviousPoint, plus a profile check: with no
                    // profile, no point list or fewer than two points, moving to the next point is
                    // refused even if the loop set the flag.
                    if (this.CalibrationProfile == null || this.CalibrationProfile.Points == null ||
                    this.CalibrationProfile.Points.Count < 2)
                        return false;
                    return this._CanCalNextPoint;
                }
                else
                    return false;
            }
        }
        #endregion

        /// <summary>
        /// 自动读取压力
        /// </summary>
        public void AutoReadUUTValue()
        {
            // Gathers the panels to read and triggers automatic reading; with tapping enabled it
            // blocks until every panel's read-tap-read sequence has finished.
            this.IsDisplayCameraPlayer = true;
            List<IInstrumentRecognizer> autoReaderList;
            List<UUTTestPanelViewModelBase> uutTestPanelViewModelBaseList;
            // In Gen2 mode the panels come from the auto-reader view models, skipping readers with
            // no panel attached; otherwise every test panel is used directly.
            if (this.IsGen2Recognizer)
            {
                autoReaderList = this.AutoReaderVmList.Select(t => t.Reader).ToList();
                uutTestPanelViewModelBaseList = this.AutoReaderVmList.Where(t => t.UUTPanel != null).Select(t => t.UUTPanel).ToList();
            }
            else
            {
                autoReaderList = this.UUTTestPanels.Select(t => t.ScanedCamera.CameraInstance).ToList();
                uutTestPanelViewModelBaseList = this.UUTTestPanels.ToList();
                this.IsDisplayCameraPlayer = true;
            }


            // Tapping needs a read before and after tapping with a delay in between, so each panel
            // gets its own task and the panels run in parallel. Panels that are not
            // LocomotivePressureGaugeTestPanelViewModel are skipped.
            if (this.CalibrationProfile.IsTapping)
            {
                List<Task> taskList = new List<Task>();
                for (int i = 0; i < uutTestPanelViewModelBaseList.Count; i++) 
                {
                    UUTTestPanelViewModelBase panel = uutTestPanelViewModelBaseList[i];
                    LocomotivePressureGaugeTestPanelViewModel vm = panel as LocomotivePressureGaugeTestPanelViewModel;
                
                    if (vm != null) 
                    {
                        taskList.Add(Task.Factory.StartNew(() => ReadingAndTapping(vm)));
                    }
                }
                // Waits for all tasks; if any task faulted, Task.WaitAll rethrows as an
                // AggregateException to the caller.
                Task.WaitAll(taskList.ToArray());
            }
            else
            {
                // Without tapping, every panel in UUTTestPanels is read one after another on the
                // calling thread. This branch always uses UUTTestPanels, not the Gen2-filtered
                // list, and the IsTapping argument passed is always false here.
                for (int i = 0; i < this.UUTTestPanels.Count; i++)
                {
                    (this.UUTTestPanels[i] as LocomotivePressureGaugeTestPanelViewModel).AutoReadValue(this.CalibrationProfile.IsTapping, true);
                }
            }
        }

        /// <summary>
        /// Runs on a worker task for one panel: reads the not-tapped value, taps, waits
        /// ReadingDelay seconds (for example 2 becomes 2000 ms of sleep), then reads the tapped
        /// value.
        /// </summary>
        private void ReadingAndTapping(LocomotivePressureGaugeTestPanelViewModel locomotivePressureGaugeTestPanelViewModel) 
        {
            locomotivePressureGaugeTestPanelViewModel.AutoReadValue(this.CalibrationProfile.IsTapping, isTappedValue:false);
            locomotivePressureGaugeTestPanelViewModel.AutoTapping();
            Thread.Sleep(base.TestConfiguration.IntegratedTapperProfile.ReadingDelay * 1000);
            locomotivePressureGaugeTestPanelViewModel.AutoReadValue(this.CalibrationProfile.IsTapping, true);
        }

        /// <summary>
        /// Returns at the first set-point datum that fails ValidSingleSetPoint; only when every
        /// panel, point and cycle is valid does it stop the worker threads, stamp finish dates and
        /// mark the program Finished.
        /// </summary>
        internal void IsCalibratUUtFinshed()
        {
            // Counts are refreshed from the profile first, so the loops below cover exactly the
            // profile's cycles and points.
            base.CycleCount = this.CalibrationProfile.Cycles;
            this.PointCount = this.CalibrationProfile.Points.Count;

            for (int cycles = 0; cycles < base.CycleCount; cycles++)
            {
                for (int p = 0; p < this.UUTTestPanels.Count; p++)
                {
                    for (int no = 0; no < this.PointCount; no++)
                    {
                        // SetPointResult is indexed point first, then cycle, the same layout the
                        // calibration loop writes with [PointIndex][CycleIndex - 1].
                        RoundTripLocomotivePressureGaugeSetPointData sp = (this.UUTTestPanels[p].UUTTestData as JJG193_2007_TestData).SetPointResult[no][cycles];
                        if (!(this.UUTTestPanels[p].UUTTestData as JJG193_2007_TestData).ValidSingleSetPoint(sp))
                        {
                            return;
                        }
                    }

                }
            }

            //关闭所有工作线程
            if (readLiveDataThread != null && readLiveDataThread.ThreadState != ThreadState.Stopped) 
            {
                // Each worker thread is aborted only if it exists and is not already Stopped; this
                // point is reached only after every datum was found valid.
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

            // Finish dates are stamped on every panel before the status changes, so anything
            // reacting to Finished sees completed dates.
            for (int p = 0; p < this.UUTTestPanels.Count; p++)
            {
                JJG193_2007_TestData testData = this.UUTTestPanels[p].UUTTestData as JJG193_2007_TestData;
                testData.FinishTestDate = DateTime.Now;
            }
            // Setting Finished also ends the ReadUUTLiveData polling loop, which exits once the
            // status is Finished.
            this.ProgramStatus = TestProgramStatus.Finished;
        }

        /// <summary>
        /// 执行校准
        /// </summary>
        public override void CalibrationProcess()
        {
            // Runs the whole calibration: resets timing on every panel's data, loops over the
            // profile's cycles calling CalibratePointsForCurrentCycle, then stamps finish dates
            // and sets Finished. A Stopping status returns early without marking Finished.
            try
            {
                this.ProgramStatus = TestProgramStatus.Calibrating;
                PressureCalibrationProfile profile = base.CalibrationProfile;

                // Clears previous run timing: test start is now, finish is null, and each
                // set-point result's finish date plus each cycle datum's start date and elapsed
                // time are wiped.
                for (int p = 0; p < this.UUTTestPanels.Count; p++)
                {
                    JJG193_2007_TestData testData = this.UUTTestPanels[p].UUTTestData as JJG193_2007_TestData;
                    testData.StartTestDate = DateTime.Now;
                    testData.FinishTestDate = null;
                    // All is used as a loop: it stops at the first false, so each lambda returns
                    // true to make sure every element is visited.
                    testData.SetPointResult.All(spFinalResult =>
                    {
                        spFinalResult.SetPointDataList.All(spData =>
                        {
                            RoundTripLocomotivePressureGaugeSetPointData curSpData = spData;
                            spFinalResult.FinishTestDate = null;
                            curSpData.StartTestDate = null;
                            curSpData.TestElapsedTime = "";  
                            return true;
                        });
                        return true;
                    });
                }

                // CycleCount and PointCount are refreshed from the profile so that loop bounds and
                // navigation flags match the current profile.
                this.CycleCount = this.CalibrationProfile.Cycles;
                this.PointCount = this.CalibrationProfile.Points.Count;
                for (int cycles = 0; cycles < base.CycleCount; cycles++)
                {
                    // Status is checked at the top and bottom of each cycle, so a pause or stop
                    // request made between cycles is honoured before the next cycle starts.
                    if (this.ProgramStatus == TestProgramStatus.Pausing)
                    {
                        base.SetPauseStatus();
                    }
                    if (this.ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return;
                    }

                    // CycleIndex is one-based (cycle 0 shows as 1); data lookups therefore use
                    // CycleIndex - 1. PointIndex is -1 until the first point is reached.
                    this.CycleIndex = cycles + 1;
                    this.PointIndex = -1;
                    // For compound ranges with ascending points and more than one negative set
                    // point, the negative part runs first from index NegativeSetPointNumber-2 down
                    // to 0, then the rest from NegativeSetPointNumber-1 to the end. Example: 7
                    // points, NegativeSetPointNumber 3 gives ranges (1,0) then (2,6).
                    if (profile.Range.RangeType == PressureRangeType.Compound && profile.isPointsInAscOrder() &&
                        profile.NegativeSetPointNumber > 1)
                    {
                        // Status flags on every set-point result are cleared first because each of
                        // the two calls below only updates flags for the points in its own range.
                        for (int p = 0; p < this.UUTTestPanels.Count; p++)
                        {
                            var testData = this.UUTTestPanels[p].UUTTestData as JJG193_2007_TestData;
                            if (testData != null)
                            {
                                for (int i = 0; i < testData.SetPointResult.Count; i++)
                                {
                                    testData.SetPointResult[i].IsCalibrating = false;
                                    testData.SetPointResult[i].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                                }
                            }
                        }
                        // Start index greater than end index makes the point loop map local
                        // indices backwards onto global ones; isNegative flips the arrow
                        // directions and status-flag rules.
                        this.CalibratePointsForCurrentCycle(profile.NegativeSetPointNumber - 2, 0, isNegative: true);
                        this.CalibratePointsForCurrentCycle(profile.NegativeSetPointNumber - 1, profile.Points.Count - 1);
                    }
                    else
                    {
                        // All other profiles calibrate every point in one pass, from index 0 to
                        // the last point.
                        this.CalibratePointsForCurrentCycle(0, profile.Points.Count - 1);
                    }

                    if (this.ProgramStatus == TestProgramStatus.Pausing)
                    {
                        base.SetPauseStatus();                       
                    }
                    if (this.ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return;
                    }
                }

                // Reached only when every cycle completed without a stop request or exception;
                // finish dates are stamped before Finished is set.
                for (int p = 0; p < this.UUTTestPanels.Count; p++)
                {
                    JJG193_2007_TestData testData = this.UUTTestPanels[p].UUTTestData as JJG193_2007_TestData;
                    testData.FinishTestDate = DateTime.Now;
                }
                this.ProgramStatus = TestProgramStatus.Finished;
            }
            catch (UserException)
            {
                //NOTE 在暂停时会抛出异常
            }
            catch (Exception ex)
            {
                // Exceptions raised while the program is already finishing or stopping are dropped
                // silently; any other exception is logged and the calibration simply ends without
                // reaching Finished.
                if (this.ProgramStatus != TestProgramStatus.Finished &&
                    this.ProgramStatus != TestProgramStatus.Stopped &&
                    this.ProgramStatus != TestProgramStatus.Stopping)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
            }
        }

        /// <summary>
        /// Calibrates the points between two indices for the current cycle: an ascending stroke,
        /// then a descending one. Each point goes through target setting, a stability wait, reading
        /// collection, confirmation by every panel and saving. The local pointIndex and pointNum
        /// are wound back to repeat or revisit points when the status asks for it.
        /// </summary>
        private void CalibratePointsForCurrentCycle(int startPointIndex,
                                                    int endpointIndex,
                                                    bool isNegative = false)
        {
            // Honours a pending pause or stop before any work, which matters for the second call
            // of a compound split run.
            if (this.ProgramStatus == TestProgramStatus.Pausing)
            {
                base.SetPauseStatus();                
            }
            if (this.ProgramStatus == TestProgramStatus.Stopping)
            {
                return;
            }

            PressureCalibrationProfile profile = this.CalibrationProfile;

            // GetPoints receives start and end in the caller's order; a null result means there is
            // nothing to calibrate, and the method returns without changing any state.
            ObservableCollection<CalibrationPointInfo> points = profile.GetPoints(startPointIndex, endpointIndex);

            if (points == null) return;

            //NOTE 两个循环，一个是ASC一个是DESC
            TestStroke[] strokeList = new TestStroke[] { TestStroke.Asc, TestStroke.Desc };
            // Strokes run in a fixed order, ascending first, because the first descending point
            // reuses the ascending data of the same point.
            for (int stroke = 0; stroke < strokeList.Length; stroke++)
            {
                TestStroke currStroke = strokeList[stroke];
                this.CurrStroke = currStroke;

                // pointNum counts loop passes from 1 to points.Count, and pointIndex is the local
                // index into points. Ascending starts at -1 and is pre-incremented, descending
                // starts at Count and is pre-decremented. With 4 points: ascending visits 0,1,2,3
                // and descending visits 3,2,1,0.
                int pointNum = 0, pointIndex = -1;
                if (currStroke == TestStroke.Desc)
                {
                    pointIndex = points.Count;
                }

                //NOTE 点循环
                while (++pointNum <= points.Count)
                {
                    #region 向前指点
                    // Ascending: going back is possible from index 1 onward; pointIndex < Count
                    // always holds here, so next is always allowed. In the negative segment the
                    // arrows are reversed because pressure moves away from zero the other way.
                    if (currStroke == TestStroke.Asc)
                    {
                        ++pointIndex;
                        this._CanCalPreviousPoint = pointIndex > 0 ? true : false;
                        this._CanCalNextPoint = pointIndex < points.Count ? true : false;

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
                    else
                    {
                        // When descending data mirrors ascending, the whole descending stroke is
                        // skipped; the ascending save path copies values into the Desc fields
                        // instead.
                        if (this.DefaultDescEqualAsc)
                        {
                            break;
                        }

                        // Descending walks toward lower indices, so "previous" means a higher
                        // index: it is allowed until the last point, and "next" is allowed while
                        // the index is 0 or more.
                        --pointIndex;
                        this._CanCalPreviousPoint = pointIndex < points.Count - 1 ? true : false;
                        this._CanCalNextPoint = pointIndex >= 0 ? true : false;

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

                    // Maps the local index to the index into SetPointResult. When start > end the
                    // range runs backwards: start 1, end 0 maps local 0 to 1 and local 1 to 0.
                    // Otherwise it is an offset: start 2 maps local 0 to 2.
                    this.PointIndex = startPointIndex > endpointIndex ? startPointIndex - pointIndex : pointIndex + startPointIndex;
                    #endregion

                    #region 判断是不是到校准点数的最后台阶
                    // The first descending point is the point the ascending stroke just finished,
                    // so it is not measured again: its Asc values are copied into Desc. This does
                    // not happen when overpressure is on and the set point is not negative, or
                    // when the user navigated back with CalPreviousPoint.
                    if (currStroke == TestStroke.Desc && pointNum == 1 &&
                       (!profile.IsOverPressure || points[pointIndex].SetPoint < 0) &&
                       this.ProgramStatus != TestProgramStatus.CalPreviousPoint)
                    {
                        for (int p = 0; p < this.UUTTestPanels.Count; p++)
                        {
                            RoundTripLocomotivePressureGaugeSetPointData sp = (this.UUTTestPanels[p].UUTTestData as JJG193_2007_TestData).SetPointResult[this.PointIndex][this.CycleIndex - 1];
                            sp.DescRefValue = sp.AscRefValue;
                            // With tapping, both Desc readings take the Asc tapped value, image ID
                            // and black value, because the gauge was last read after tapping at
                            // that pressure.
                            if (base.CalibrationProfile.IsTapping)
                            {
                                sp.DescNotTappedValue = sp.AscTappedValue;
                                sp.DescTappedValue = sp.AscTappedValue;
                                sp.DescNotTappedImageFileID = sp.AscTappedImageFileID;
                                sp.DescTappedImageFileID = sp.AscTappedImageFileID;
                                sp.DescNotTappedBlackValue = sp.AscTappedBlackValue;
                                sp.DescTappedBlackValue = sp.AscTappedBlackValue;
                            }
                            else
                            {
                                // Chained assignment runs right to left: AscTappedValue is written
                                // into DescTappedValue, AscNotTappedValue and DescNotTappedValue
                                // in turn, so all four end up equal. The next two lines do the
                                // same for image IDs and black values.
                                sp.DescNotTappedValue = sp.AscNotTappedValue = sp.DescTappedValue = sp.AscTappedValue;
                                sp.DescNotTappedImageFileID = sp.DescTappedImageFileID = sp.AscNotTappedImageFileID = sp.AscTappedImageFileID;
                                sp.DescNotTappedBlackValue = sp.AscNotTappedBlackValue = sp.DescTappedBlackValue = sp.AscTappedBlackValue;
                            }
                            // AssignmentData runs before Calculate, so Calculate sees the copied
                            // values; the finish date is stamped last.
                            sp.AssignmentData();

                            sp.Calculate();
                            sp.FinishTestDate = DateTime.Now;
                        }
                        continue;
                    }
                    #endregion

                    // Before pressure changes, the manual input panel is closed only when the
                    // device that judges stability is real. That device is the controller or the
                    // reference, chosen by IsReferenceJudgeStable. With a virtual device the panel
                    // is left as it is.
                    if (!profile.IsReferenceJudgeStable)
                    {
                        //NOTE 当压力控制器的通信实例为非虚拟通信时，采用压力控制器的稳定性进行判定
                        if (this.WorkingPressureController != null &&
                            this.WorkingPressureController.CommInstance != null &&
                            !this.WorkingPressureController.CommInstance.IsVirtualed)
                        {
                            this.IsOpenDataInputPanel = false;
                        }
                    }
                    else
                    {
                        if (this.WorkingReference != null &&
                            this.WorkingReference.CommInstance != null &&
                            !this.WorkingReference.CommInstance.IsVirtualed)
                        {
                            this.IsOpenDataInputPanel = false;
                        }
                    }

                    // Indicators are reset so the UI does not show the previous point's control or
                    // stable state while the new target is approached.
                    this.PressureControllerControlState = false;
                    this.PressureControllerStableState = false;

                    if (this.ProgramStatus == TestProgramStatus.Pausing)
                    {
                        base.SetPauseStatus();
                    }
                    if (this.ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return;
                    }

                    // Overwrites any navigation request such as CalNextPoint or
                    // RedoCalCurrentPoint that the previous point left behind.
                    this.ProgramStatus = TestProgramStatus.Calibrating;

                    this.CurrentSetPoint = points[pointIndex];
                    // The manual control target is the set point plus a user-defined offset; for
                    // example, set point 1.0 and offset 0.02 gives 1.02.
                    this.ManualControlPressureValue = this.CurrentSetPoint.SetPoint + this.ManualControlPressureDiff;
                    //NOTE 设置窗口关闭
                    this.IsShowManualControlPressurePanel = false;

                    this.testPointCount = 0;

                    this.DialControlSetPoint = this.CurrentSetPoint.SetPoint;

                    #region 初始化仪表示值
                    // Every panel's displayed values start at the set point rounded to that
                    // gauge's resolution, and the text fields are cleared, so unread values
                    // default to the nominal pressure.
                    for (int p = 0; p < this.UUTTestPanels.Count; p++)
                    {
                        this.UUTTestPanels[p].IsConfirmUUTValue = false;
                        LocomotivePressureGaugeInfo uutInfo = this.UUTTestPanels[p].UUTInfo as LocomotivePressureGaugeInfo;
                        var realSetPointValue = Cal2.Util.DecimalDigitsRound.RoundDoubleDataByResolution(this.CurrentSetPoint.SetPoint, uutInfo.Resolution, GlobalParam.Instance.LocomotivePressureGauge.DefaultEstimatedAccuracy);
                        LocomotivePressureGaugeTestPanelViewModel gaugePanel = this.UUTTestPanels[p] as LocomotivePressureGaugeTestPanelViewModel;
                        gaugePanel.NotTappedUUTValue = realSetPointValue;
                        gaugePanel.TappedUUTValue = realSetPointValue;
                        gaugePanel.UUTValue = realSetPointValue;
                        gaugePanel.NotTappedUUTValueString = "";
                        gaugePanel.TappedUUTValueString = "";
                        gaugePanel.UUTValueString = "";
                        gaugePanel.NotTappedUUTValueBlack = realSetPointValue;
                        gaugePanel.UUTValueBlack = realSetPointValue;
                        gaugePanel.NotTappedUUTValueBlackString = "";
                        gaugePanel.UUTValueBlackString = "";
                    }
                    #endregion

                    #region 设置校准点状态
                    // Drives the per-point progress display: marks the point being calibrated and
                    // the points already done in this cycle and stroke. Points are matched to the
                    // current range by set-point value.
                    for (int p = 0; p < this.UUTTestPanels.Count; p++)
                    {
                        JJG193_2007_TestData testData = this.UUTTestPanels[p].UUTTestData as JJG193_2007_TestData;
                        if (testData != null)
                        {
                            if (isNegative)
                            {
                                // Negative segment: the ascending stroke moves toward lower
                                // indices, so points above PointIndex count as done when ascending
                                // and points below it when descending, the mirror of the positive
                                // rule.
                                for (int i = testData.SetPointResult.Count - 1; i >= 0; i--)
                                {
                                    LocomotivePressureGaugeSetPointFinalResult finalResult = testData.SetPointResult[i];
                                    if (points.FirstOrDefault(t => t.SetPoint == finalResult.SetPoint) != null)
                                    {
                                        finalResult.IsCalibrating = i == this.PointIndex;
                                        if (this.CurrStroke == TestStroke.Asc)
                                            finalResult.IsCompletedCalibrationInCurrentCycleAndCurrentStroke = i > this.PointIndex;
                                        else if (this.CurrStroke == TestStroke.Desc)
                                            finalResult.IsCompletedCalibrationInCurrentCycleAndCurrentStroke = i < this.PointIndex;
                                        else
                                            finalResult.IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                                    }
                                }
                            }
                            else
                            {
                                for (int i = 0; i < testData.SetPointResult.Count; i++)
                                {
                                    LocomotivePressureGaugeSetPointFinalResult finalResult = testData.SetPointResult[i];
                                    // Points outside the current range count as done if they are
                                    // negative (already handled in the negative segment) or if
                                    // they are zero with zero-point calibration skipped; any other
                                    // point outside the range keeps its flags.
                                    if (points.FirstOrDefault(t => t.SetPoint == finalResult.SetPoint) == null)
                                    {
                                        if (finalResult.SetPoint < 0 || finalResult.SetPoint == 0 && profile.IsZeroPointCalSkipped)
                                        {
                                            finalResult.IsCalibrating = false;
                                            finalResult.IsCompletedCalibrationInCurrentCycleAndCurrentStroke = true;
                                        }
                                    }
                                    else
                                    {
                                        // Inside the range: the point at PointIndex is in
                                        // progress. When ascending, lower indices are done; when
                                        // descending, higher ones. Example: PointIndex 3 ascending
                                        // marks 0 to 2 done.
                                        finalResult.IsCalibrating = i == this.PointIndex;
                                        if (this.CurrStroke == TestStroke.Asc)
                                            finalResult.IsCompletedCalibrationInCurrentCycleAndCurrentStroke = i < this.PointIndex;
                                        else if (this.CurrStroke == TestStroke.Desc)
                                            finalResult.IsCompletedCalibrationInCurrentCycleAndCurrentStroke = i > this.PointIndex;
                                        else
                                            finalResult.IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                                    }
                                }
                            }
                        }
                        // Points the panel at the datum of the current point and cycle; only the
                        // ascending stroke starts its timer, so the test time of a datum spans
                        // both strokes.
                        this.UUTTestPanels[p].SelectedPressureSetPointData = testData.SetPointResult[this.PointIndex][this.CycleIndex - 1];
                        if (currStroke == TestStroke.Asc)
                        {
                            this.UUTTestPanels[p].SelectedPressureSetPointData.StartTestDate = DateTime.Now;
                            this.UUTTestPanels[p].SelectedPressureSetPointData.FinishTestDate = null;
                        }
                    }
                    #endregion

                    //NOTE 跳过零点校准时，直接以设定值记录
                    if (profile.IsZeroPointCalSkipped &&
                        (this.CurrStroke == TestStroke.Asc || !profile.IsZeroPointParticipateDESCCal) &&
                        this.CurrentSetPoint.SetPoint == 0)
                    {
                        // For a skipped zero point nothing is measured: the panel values, just set
                        // to the rounded set point, are stored as readings with the set point as
                        // reference, then the loop continues. The descending stroke also skips
                        // when zero is excluded from descending calibration.
                        for (int p = 0; p < this.UUTTestPanels.Count; p++)
                        {
                            RoundTripLocomotivePressureGaugeSetPointData sp = (this.UUTTestPanels[p].UUTTestData as JJG193_2007_TestData).SetPointResult[this.PointIndex][this.CycleIndex - 1];
                            LocomotivePressureGaugeTestPanelViewModel gaugePanel = this.UUTTestPanels[p] as LocomotivePressureGaugeTestPanelViewModel;
                            if (currStroke == TestStroke.Asc)
                            {
                                sp.AscRefValue = this.CurrentSetPoint.SetPoint;
                                if (base.CalibrationProfile.IsTapping)
                                {
                                    sp.AscNotTappedValue = gaugePanel.NotTappedUUTValue;
                                    sp.AscTappedValue = gaugePanel.UUTValue;
                                    sp.AscNotTappedImageFileID = gaugePanel.NotTappedUUTValueImageFileID;
                                    sp.AscTappedImageFileID = gaugePanel.TappedUUTValueImageFileID;
                                    sp.AscNotTappedBlackValue = gaugePanel.NotTappedUUTValueBlack;
                                    sp.AscTappedBlackValue = gaugePanel.UUTValueBlack;
                                }
                                else
                                {
                                    // Without tapping, both Asc readings come from UUTValue, and
                                    // both image IDs come from the not-tapped image field.
                                    sp.AscNotTappedValue = sp.AscTappedValue = gaugePanel.UUTValue;
                                    sp.AscNotTappedImageFileID = sp.AscTappedImageFileID = gaugePanel.NotTappedUUTValueImageFileID;
                                    sp.AscNotTappedBlackValue = sp.AscTappedBlackValue = gaugePanel.UUTValueBlack;
                                }

                                // The descending stroke will be skipped, so the Desc fields are
                                // filled now from the Asc values just stored.
                                if (this.DefaultDescEqualAsc)
                                {
                                    sp.DescRefValue = sp.AscRefValue;
                                    if (base.CalibrationProfile.IsTapping)
                                    {
                                        sp.DescNotTappedValue = sp.AscNotTappedValue;
                                        sp.DescTappedValue = sp.AscTappedValue;
                                        sp.DescNotTappedBlackValue = sp.AscNotTappedBlackValue;
                                        sp.DescTappedBlackValue = sp.AscTappedBlackValue;
                                    }
                                    else
                                    {
                                        sp.DescNotTappedValue = sp.DescTappedValue = sp.AscTappedValue;
                                        sp.DescNotTappedBlackValue = sp.DescTappedBlackValue = sp.AscTappedBlackValue;
                                    }
                                }
                            }
                            else
                            {
                                sp.DescRefValue = this.CurrentSetPoint.SetPoint;
                                if (base.CalibrationProfile.IsTapping)
                                {
                                    sp.DescNotTappedValue = gaugePanel.NotTappedUUTValue;
                                    sp.DescTappedValue = gaugePanel.UUTValue;
                                    sp.DescNotTappedImageFileID = gaugePanel.NotTappedUUTValueImageFileID;
                                    sp.DescTappedImageFileID = gaugePanel.TappedUUTValueImageFileID;
                                    sp.DescNotTappedBlackValue = gaugePanel.NotTappedUUTValueBlack;
                                    sp.DescTappedBlackValue = gaugePanel.UUTValueBlack;
                                }
                                else
                                {
                                    sp.DescNotTappedValue = sp.DescTappedValue = gaugePanel.UUTValue;
                                    sp.DescNotTappedImageFileID = sp.DescTappedImageFileID = gaugePanel.NotTappedUUTValueImageFileID;
                                    sp.DescNotTappedBlackValue = sp.DescTappedBlackValue = gaugePanel.UUTValueBlack;
                                }
                            }
                            sp.AssignmentData();
                            sp.Calculate();
                            sp.FinishTestDate = DateTime.Now;
                        }
                        continue;
                    }

                    // Called with the current set point before WorkingReference is inspected. With
                    // a virtual reference the reference pressure is simulated as exactly the set
                    // point.
                    this.GetWorkingSolutionDevice(this.CurrentSetPoint);
                    if (this.WorkingReference != null &&
                        this.WorkingReference.CommInstance != null &&
                        this.WorkingReference.CommInstance.IsVirtualed)
                    {
                        this.RealReferencePressure = new Pressure(this.CurrentSetPoint.SetPoint, this.CurrentSetPoint.Unit);
                    }

                    // Resumes the same point on the next pass by undoing the index step and the
                    // loop counter.
                    if (this.ProgramStatus == TestProgramStatus.Pausing)
                    {
                        if (currStroke == TestStroke.Asc) --pointIndex;
                        else ++pointIndex;
                        --pointNum;
                        continue;
                    }

                    if (this.ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return;
                    }

                    #region 设置压力控制器目标压力
                    // The controller target is set only for a real controller; its unit is the
                    // profile range unit, not the set point's own unit.
                    if (this.WorkingPressureController != null && !this.WorkingPressureController.CommInstance.IsVirtualed)
                    {
                        Pressure targetPressure = new Pressure(this.CurrentSetPoint.SetPoint, profile.Range.Unit.Name);
                        try
                        {
                            this.SetTargetPressure(targetPressure);
                        }
                        catch (PressureControllerSetPressureException ex)
                        {
                            // A set point outside the controller's range leads to a question on
                            // the UI thread: Yes skips this point with no data saved, No ends the
                            // method. Any other controller error is rethrown to
                            // CalibrationProcess.
                            if (ex.ExceptionType == PressureControllerSetPressureException.ControlExceptionType.BeyondSetPointRange)
                            {
                                MessageBoxResult result = MessageBoxResult.None;
                                this.DispatcherInvoke(() =>
                                {
                                    string message = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SETPOINTFLOWOUTSKIP");
                                    result = ACalMessageBox.ShowQuestion(Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), message);
                                });
                                if (result == MessageBoxResult.Yes)
                                {
                                    continue;
                                }
                                return;
                            }
                            throw;
                        }
                        // After a one-second wait, one live reading is taken and its pressure
                        // converted into the profile range unit, so later comparisons use a single
                        // unit.
                        Thread.Sleep(1000);
                        PressureControllerMeasureValue liveData = (this.WorkingPressureController.CommInstance as IPressureController).GetPressureControllerLiveData();
                        liveData.CurrentPressure = new Pressure(UnitConverter.TransferUnit(liveData.CurrentPressure.P, liveData.CurrentPressure.Unit, profile.Range.Unit), profile.Range.Unit.Name);
                        this.RealControllerValue = liveData;
                    }
                    #endregion

                    #region 计算公共容差
                    // The shared tolerance band is the minimum and maximum of the gauges'
                    // tolerances at this set point; NaN seeds are replaced by the first value.
                    // Example: tolerances 0.4, 0.25, 0.6 give tolMin 0.25 and tolMax 0.6.
                    double tolMin = double.NaN, tolMax = double.NaN;
                    PressureRange currRange = PressureRange.Empty;
                    for (int p = 0; p < this.UUTTestPanels.Count; p++)
                    {
                        LocomotivePressureGaugeInfo uutInfo = this.UUTTestPanels[p].UUTInfo as LocomotivePressureGaugeInfo;
                        // currRange ends up as the last panel's range; it sizes the reference
                        // stability band below.
                        currRange = uutInfo.Range;
                        double tol = uutInfo.GetTolerance(this.CurrentSetPoint.SetPoint, this.CurrentSetPoint.SetPoint);
                        if (double.IsNaN(tolMin) || tolMin > tol)
                            tolMin = tol;
                        if (double.IsNaN(tolMax) || tolMax < tol)
                            tolMax = tol;
                    }
                    #endregion

                    // The stability wait repeats when the controller loses stability during the
                    // post-stability delay.
                    bool redoReadGaugeValueCollect = false;
                    do
                    {
                        #region 压力控制器稳定性判定
                        if (!profile.IsReferenceJudgeStable)
                        {
                            //NOTE 当压力控制器的通信实例为非虚拟通信时，采用压力控制器的稳定性进行判定
                            if (this.WorkingPressureController != null &&
                                this.WorkingPressureController.CommInstance != null &&
                                !this.WorkingPressureController.CommInstance.IsVirtualed)
                            {
                                // Counts consecutive stable samples and leaves once at least 3 in
                                // a row are seen. Example: stable, stable, unstable, stable,
                                // stable, stable resets at the third sample and exits after the
                                // sixth. This loop only reads RealControllerValue, so it ends only
                                // when the value is refreshed from elsewhere or the status
                                // changes.
                                int count = 0;
                                do
                                {
                                    if (this.ProgramStatus == TestProgramStatus.Stopping)
                                    {
                                        return;
                                    }
                                    else if (this.ProgramStatus == TestProgramStatus.Pausing ||
                                        this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint ||
                                        this.ProgramStatus == TestProgramStatus.CalPreviousPoint ||
                                        this.ProgramStatus == TestProgramStatus.CalNextPoint ||
                                        this.ProgramStatus == TestProgramStatus.CollectingData)
                                    {
                                        break;
                                    }

                                    DispatcherSleeper.Sleep(0.1);

                                    if (this.RealControllerValue != null && !this.RealControllerValue.IsFault)
                                    {
                                        if (this.RealControllerValue.ControlMode == PressureControlMode.Control ||
                                            this.RealControllerValue.ControlMode == PressureControlMode.Control)
                                        {
                                            this.PressureControllerControlState = true;
                                        }

                                        // A single unstable sample resets the run, so the three
                                        // samples must be consecutive.
                                        if (!this.RealControllerValue.StableState)
                                            count = 0;
                                        else
                                            ++count;
                                        this.PressureControllerStableState = this.RealControllerValue.StableState;
                                    }
                                } while (this.RealControllerValue == null || !this.RealControllerValue.StableState || count < 3);
                            }
                        }
                        //NOTE 当压力控制器使用的参考作为稳定性判定方式时，采用指定参考的稳定性进行判定
                        else
                        {
                            if (this.WorkingReference != null &&
                            this.WorkingReference.CommInstance != null &&
                            !this.WorkingReference.CommInstance.IsVirtualed)
                            {
                                // The stability band is StabilityParameter percent of the range
                                // span: span 1.6 with parameter 0.5 gives delta 0.008. The
                                // collector is rebuilt for every point with the profile's size
                                // limit and a limit given in whole seconds.
                                double delta = currRange.GetSpan() * (profile.StabilityParameter * 0.01);
                                base.BalanceInstance = new DataCollector(delta, profile.LimitDataSize,
                                    new TimeSpan(0, 0, profile.LimitCollectionTime));

                                // Waits until the reference is judged stable against tolMin and
                                // its pressure is close enough to the set point; status changes
                                // break or return as in the controller branch.
                                do
                                {
                                    if (this.ProgramStatus == TestProgramStatus.Stopping)
                                    {
                                        return;
                                    }
                                    else if (this.ProgramStatus == TestProgramStatus.Pausing ||
                                        this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint ||
                                        this.ProgramStatus == TestProgramStatus.CalPreviousPoint ||
                                        this.ProgramStatus == TestProgramStatus.CalNextPoint ||
                                        this.ProgramStatus == TestProgramStatus.CollectingData)
                                    {
                                        break;
                                    }

                                    DispatcherSleeper.Sleep(0.1);

                                    if (this.RealControllerValue != null && !this.RealControllerValue.IsFault)
                                    {
                                        if (this.RealControllerValue.ControlMode == PressureControlMode.Control ||
                                            this.RealControllerValue.ControlMode == PressureControlMode.Control)
                                        {
                                            this.PressureControllerControlState = true;
                                        }

                                        this.PressureControllerStableState = this.IsStableByReferenceJudge(tolMin);
                                    }
                                } while (!(this.RealControllerValue != null && this.PressureControllerStableState &&
                                    this.RealControllerValue != null && this.IsReferencePressureCloseToCurrentSetPoint(tolMax)));
                            }
                        }

                        // Cleared before the delay phase so that only a stability loss during this
                        // pass triggers another pass.
                        redoReadGaugeValueCollect = false;

                        //NOTE 执行延时
                        if (this.PressureControllerStableState)
                        {
                            // The post-stability delay applies only when the controller judges
                            // stability. A delay of zero or less just yields and pumps the
                            // dispatcher once.
                            if (!profile.IsReferenceJudgeStable)
                            {
                                if (GlobalParam.Instance.DelayAfterStablity <= 0)
                                {
                                    Thread.Sleep(0);
                                    Dispatcher.CurrentDispatcher.DoEvents();
                                }
                                else
                                {
                                    // Waits DelayAfterStablity seconds in roughly 30 ms steps. If
                                    // the controller turns unstable meanwhile, redo is set and
                                    // stability is awaited again. Example: a 5 s delay with
                                    // instability at 2 s restarts the wait.
                                    DateTime begDate = DateTime.Now;
                                    while (true)
                                    {
                                        if (this.ProgramStatus == TestProgramStatus.Stopping)
                                        {
                                            return;
                                        }
                                        else if (this.ProgramStatus == TestProgramStatus.Pausing ||
                                            this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint ||
                                            this.ProgramStatus == TestProgramStatus.CalPreviousPoint ||
                                            this.ProgramStatus == TestProgramStatus.CalNextPoint ||
                                            this.ProgramStatus == TestProgramStatus.CollectingData)
                                        {
                                            break;
                                        }

                                        Thread.Sleep(0);
                                        Thread.Sleep(30);
                                        Dispatcher.CurrentDispatcher.DoEvents();

                                        if (this.RealControllerValue.StableState == false)
                                        {
                                            redoReadGaugeValueCollect = true;

                                            this.PressureControllerStableState = this.RealControllerValue.StableState;

                                            break;
                                        }

                                        TimeSpan timeSpan = DateTime.Now - begDate;
                                        if (timeSpan.TotalSeconds >= GlobalParam.Instance.DelayAfterStablity)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Entered when stability was not reached. Polls every 200 ms until a
                            // status change arrives, or, with no recognizer, until the stability
                            // device is found missing or virtual; with a recognizer enabled only a
                            // status change ends the wait.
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
                                else if (!this.EnabledInstrumentReconginer)
                                {
                                    if (!profile.IsReferenceJudgeStable)
                                    {
                                        if (this.WorkingPressureController == null ||
                                            this.WorkingPressureController.CommInstance == null ||
                                            this.WorkingPressureController.CommInstance.IsVirtualed)
                                            break;
                                    }
                                    else
                                    {
                                        if (this.WorkingReference == null ||
                                            this.WorkingReference.CommInstance == null ||
                                            this.WorkingReference.CommInstance.IsVirtualed)
                                            break;
                                    }
                                }
                                Thread.Sleep(200);
                            }
                        }

                        #endregion


                    } while (redoReadGaugeValueCollect);

                    //NOTE 结束测量
                    if (this.ProgramStatus == TestProgramStatus.Stopping)
                    {
                        // Stop ends the method; pause or redo winds both counters back so the next
                        // pass repeats this point; CalNextPoint falls through to collection
                        // unchanged.
                        return;
                    }
                    else if (this.ProgramStatus == TestProgramStatus.Pausing ||
                        this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                    {
                        if (currStroke == TestStroke.Asc) --pointIndex;
                        else ++pointIndex;
                        --pointNum;
                        continue;
                    }
                    else if (this.ProgramStatus == TestProgramStatus.CalNextPoint)
                    {

                    }
                    else if (this.ProgramStatus == TestProgramStatus.CalPreviousPoint)
                    {
                        // Going back two steps makes the next pre-increment land on the previous
                        // point: ascending index 3 becomes 1 and then 2 after ++. pointNum drops
                        // by two, so the pass count loses one. At the first point the request is
                        // ignored and the current point is collected.
                        if (currStroke == TestStroke.Asc)
                        {
                            if (pointIndex > 0)
                            {
                                pointIndex -= 2;
                                pointNum -= 2;
                                continue;
                            }
                        }
                        else
                        {
                            if (pointIndex < points.Count - 1)
                            {
                                pointIndex += 2;
                                pointNum -= 2;
                                continue;
                            }
                        }
                    }

                    #region 设置仪表确认状态
                    // Confirmations are cleared unless collection was already requested, in which
                    // case confirmations already given are kept.
                    if (this.ProgramStatus != TestProgramStatus.CollectingData)
                    {
                        for (int p = 0; p < this.UUTTestPanels.Count; p++)
                        {
                            this.UUTTestPanels[p].IsConfirmUUTValue = false;
                        }
                    }
                    #endregion

                    this.ProgramStatus = TestProgramStatus.CollectingData;

                    // Panel values restart at the rounded set point, then any values already
                    // stored for this stroke (non-NaN) overwrite them, so revisiting a point shows
                    // earlier readings.
                    for (int p = 0; p < this.UUTTestPanels.Count; p++)
                    {
                        LocomotivePressureGaugeInfo uutInfo = this.UUTTestPanels[p].UUTInfo as LocomotivePressureGaugeInfo;
                        var realSetPointValue = Cal2.Util.DecimalDigitsRound.RoundDoubleDataByResolution(this.CurrentSetPoint.SetPoint, uutInfo.Resolution, GlobalParam.Instance.LocomotivePressureGauge.DefaultEstimatedAccuracy);
                        RoundTripLocomotivePressureGaugeSetPointData data = (this.UUTTestPanels[p].UUTTestData as JJG193_2007_TestData).SetPointResult[this.PointIndex][this.CycleIndex - 1];
                        LocomotivePressureGaugeTestPanelViewModel gaugePanel = this.UUTTestPanels[p] as LocomotivePressureGaugeTestPanelViewModel;
                        gaugePanel.NotTappedUUTValue = realSetPointValue;
                        gaugePanel.UUTValue = realSetPointValue;
                        gaugePanel.NotTappedUUTValueBlack = realSetPointValue;
                        gaugePanel.UUTValueBlack = realSetPointValue;

                        //NOTE 将已录入的仪表示值再次显示
                        if (currStroke == TestStroke.Asc)
                        {
                            if (this.WorkingReference != null && this.WorkingReference.CommInstance != null && this.WorkingReference.CommInstance.IsVirtualed)
                            {
                                // The reference pressure is shared by all panels, so with a
                                // virtual reference it is taken only from the first panel's stored
                                // value, falling back to the set point when nothing is stored.
                                if (p == 0)
                                {
                                    this.RealReferencePressure = double.IsNaN(data.AscRefValue)
                                        ? new Pressure(this.CurrentSetPoint.SetPoint, this.CurrentSetPoint.Unit)
                                        : new Pressure(data.AscRefValue, this.CurrentSetPoint.Unit);
                                }
                            }
                            if (base.CalibrationProfile.IsTapping)
                            {
                                if (!double.IsNaN(data.AscNotTappedValue)) gaugePanel.NotTappedUUTValue = data.AscNotTappedValue;
                                if (!double.IsNaN(data.AscTappedValue)) gaugePanel.TappedUUTValue = data.AscTappedValue;
                                if (!double.IsNaN(data.AscNotTappedBlackValue)) gaugePanel.NotTappedUUTValueBlack = data.AscNotTappedBlackValue;
                                if (!double.IsNaN(data.AscTappedBlackValue)) gaugePanel.UUTValueBlack = data.AscTappedBlackValue;
                            }
                            else
                            {
                                if (!double.IsNaN(data.AscTappedValue)) gaugePanel.UUTValue = data.AscTappedValue;
                                if (!double.IsNaN(data.AscTappedBlackValue)) gaugePanel.UUTValueBlack = data.AscTappedBlackValue;
                            }
                        }
                        else
                        {
                            if (this.WorkingReference != null && this.WorkingReference.CommInstance != null && this.WorkingReference.CommInstance.IsVirtualed)
                            {
                                if (p == 0)
                                {
                                    this.RealReferencePressure = double.IsNaN(data.DescRefValue)
                                        ? new Pressure(this.CurrentSetPoint.SetPoint, this.CurrentSetPoint.Unit)
                                        : new Pressure(data.DescRefValue, this.CurrentSetPoint.Unit);
                                }
                            }
                            if (base.CalibrationProfile.IsTapping)
                            {
                                if (!double.IsNaN(data.DescNotTappedValue)) gaugePanel.NotTappedUUTValue = data.DescNotTappedValue;
                                if (!double.IsNaN(data.DescTappedValue)) gaugePanel.TappedUUTValue = data.DescTappedValue;
                                if (!double.IsNaN(data.DescNotTappedBlackValue)) gaugePanel.NotTappedUUTValueBlack = data.DescNotTappedBlackValue;
                                if (!double.IsNaN(data.DescTappedBlackValue)) gaugePanel.UUTValueBlack = data.DescTappedBlackValue;
                            }
                            else
                            {
                                if (!double.IsNaN(data.DescTappedValue)) gaugePanel.UUTValue = data.DescTappedValue;
                                if (!double.IsNaN(data.DescTappedBlackValue)) gaugePanel.UUTValueBlack = data.DescTappedBlackValue;
                            }
                        }

                        // For converse calibration without Gen2 and with a virtual reference, the
                        // text fields are filled from the numeric values, rounded to the gauge's
                        // decimal digits.
                        if (profile.IsConverselyCalibration && this.IsGen2Recognizer == false)
                        {
                            if (this.WorkingReference != null && this.WorkingReference.CommInstance != null && this.WorkingReference.CommInstance.IsVirtualed == true)
                            {
                                if (profile.IsTapping == true)
                                {
                                    gaugePanel.NotTappedUUTValueString = Cal2.Util.DecimalDigitsRound.Round(gaugePanel.NotTappedUUTValue, this.UUTTestPanels[p].UUTTestData.UUTDecimalDigits);
                                    gaugePanel.TappedUUTValueString = Cal2.Util.DecimalDigitsRound.Round(gaugePanel.TappedUUTValue, this.UUTTestPanels[p].UUTTestData.UUTDecimalDigits);
                                }
                                else
                                    gaugePanel.TappedUUTValueString = Cal2.Util.DecimalDigitsRound.Round(gaugePanel.UUTValue, this.UUTTestPanels[p].UUTTestData.UUTDecimalDigits);
                            }
                        }
                    }

                    // Without a recognizer, data is entered by hand through the dial control and
                    // input panel. With one, the readers are used when online and the calibration
                    // pauses when they are not.
                    if (!this.EnabledInstrumentReconginer)
                    {
                        this.InitDialControl();
                        this.IsOpenDataInputPanel = true;
                    }
                    else
                    {
                        if (this.IsAutoReaderOnLine())
                        {
                            //校0
                            if (currStroke == TestStroke.Desc && this.CurrentSetPoint?.SetPoint == 0)
                            {
                                // Called only on the descending stroke at a zero set point, before
                                // the automatic reading.
                                this.IsZero();
                            }
                            this.AutoReadUUTValue();
                        }
                        else
                        {
                            this.PauseCalibration();
                        }
                    }
                    #region 判断确认按钮状态
                    // Blocks until every panel has confirmed its value, refreshing the control and
                    // stable indicators every 0.2 s. Navigation or pause requests leave early, and
                    // a stop returns.
                    bool allConfirmFlag = true;
                    do
                    {
                        if (this.ProgramStatus == TestProgramStatus.Stopping)
                        {
                            return;
                        }
                        else if (this.ProgramStatus == TestProgramStatus.Pausing ||
                            this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint ||
                            this.ProgramStatus == TestProgramStatus.CalPreviousPoint ||
                            this.ProgramStatus == TestProgramStatus.CalNextPoint)
                        {
                            break;
                        }
                        else
                        {
                            // Reads the controller mode only for a real controller with a healthy
                            // live value; the indicator is set to true here and never cleared
                            // inside this loop.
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
                        }

                        if (!profile.IsReferenceJudgeStable)
                        {
                            if (this.RealControllerValue != null)
                                this.PressureControllerStableState = this.RealControllerValue.StableState;
                        }
                        else
                        {
                            if (this.BalanceInstance != null)
                                this.PressureControllerStableState = this.IsStableByReferenceJudge(tolMin);
                        }

                        DispatcherSleeper.Sleep(0.2);

                        allConfirmFlag = true;
                        for (int i = 0; i < this.UUTTestPanels.Count; i++)
                        {
                            if (this.UUTTestPanels[i].IsConfirmUUTValue == false)
                            {
                                allConfirmFlag = false;
                                break;
                            }
                        }

                    } while (!allConfirmFlag);
                    #endregion
                    // Environment readings are taken for the profile after confirmation and before
                    // the navigation checks and saving.
                    Cal2.DataAccess.GlobalDAO.GetEnvironmentRealInfo(this.CalibrationProfile);
                    //NOTE 结束
                    if (this.ProgramStatus == TestProgramStatus.Pausing ||
                        this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                    {
                        // Same rewinding as before collection: a pause or redo repeats this point
                        // without saving anything.
                        if (currStroke == TestStroke.Asc) --pointIndex;
                        else ++pointIndex;
                        --pointNum;
                        continue;
                    }
                    else if (this.ProgramStatus == TestProgramStatus.CalNextPoint)
                    {
                        // CalNextPoint reloads stored values, confirms input and then falls
                        // through, so this point is saved before moving on.
                        this.GoNextPointConfirmDataInput(currStroke);
                    }
                    else if (this.ProgramStatus == TestProgramStatus.CalPreviousPoint)
                    {
                        if (currStroke == TestStroke.Asc)
                        {
                            if (pointIndex > 0)
                            {
                                pointIndex -= 2;
                                pointNum -= 2;
                                continue;
                            }
                        }
                        else
                        {
                            if (pointIndex < points.Count - 1)
                            {
                                pointIndex += 2;
                                pointNum -= 2;
                                continue;
                            }
                        }
                    }

                    #region 数据保存
                    // Saves every panel's confirmed values into the datum for this point and
                    // cycle, then recalculates it and runs the smoothness check.
                    for (int p = 0; p < this.UUTTestPanels.Count; p++)
                    {
                        RoundTripLocomotivePressureGaugeSetPointData sp = (this.UUTTestPanels[p].UUTTestData as JJG193_2007_TestData).SetPointResult[this.PointIndex][this.CycleIndex - 1];
                        if (currStroke == TestStroke.Asc)
                        {
                            // The reference is the measured reference pressure, except in converse
                            // calibration without Gen2, where the set point itself is the
                            // reference.
                            if (!profile.IsConverselyCalibration || this.IsGen2Recognizer)
                                sp.AscRefValue = this.RealReferencePressure.P;
                            else
                                sp.AscRefValue = this.CurrentSetPoint.SetPoint;
                            if (base.CalibrationProfile.IsTapping)
                            {
                                sp.AscNotTappedValue = ((LocomotivePressureGaugeTestPanelViewModel)this.UUTTestPanels[p]).NotTappedUUTValue;
                                sp.AscTappedValue = ((LocomotivePressureGaugeTestPanelViewModel)this.UUTTestPanels[p]).UUTValue;
                                sp.AscNotTappedImageFileID = ((LocomotivePressureGaugeTestPanelViewModel)this.UUTTestPanels[p]).NotTappedUUTValueImageFileID;
                                sp.AscTappedImageFileID = ((LocomotivePressureGaugeTestPanelViewModel)this.UUTTestPanels[p]).TappedUUTValueImageFileID;
                                sp.AscNotTappedBlackValue = ((LocomotivePressureGaugeTestPanelViewModel)this.UUTTestPanels[p]).NotTappedUUTValueBlack;
                                sp.AscTappedBlackValue = ((LocomotivePressureGaugeTestPanelViewModel)this.UUTTestPanels[p]).UUTValueBlack;
                            }
                            else
                            {
                                // Without tapping, one panel value fills both Asc readings; the
                                // not-tapped image ID fills both image fields.
                                sp.AscNotTappedValue = sp.AscTappedValue =
                                ((LocomotivePressureGaugeTestPanelViewModel)this.UUTTestPanels[p]).UUTValue;
                                sp.AscNotTappedImageFileID = sp.AscTappedImageFileID =
                                ((LocomotivePressureGaugeTestPanelViewModel)this.UUTTestPanels[p]).NotTappedUUTValueImageFileID;
                                sp.AscNotTappedBlackValue = sp.AscTappedBlackValue =
                                ((LocomotivePressureGaugeTestPanelViewModel)this.UUTTestPanels[p]).UUTValueBlack;
                            }

                            // Because the descending stroke will be skipped, Desc fields receive
                            // the Asc values now.
                            if (this.DefaultDescEqualAsc)
                            {
                                sp.DescRefValue = sp.AscRefValue;
                                if (base.CalibrationProfile.IsTapping)
                                {
                                    sp.DescNotTappedValue = sp.AscNotTappedValue;
                                    sp.DescTappedValue = sp.AscTappedValue;
                                    sp.DescNotTappedBlackValue = sp.AscNotTappedBlackValue;
                                    sp.DescTappedBlackValue = sp.AscTappedBlackValue;
                                }
                                else
                                {
                                    sp.DescNotTappedValue = sp.DescTappedValue = sp.AscTappedValue;
                                    sp.DescNotTappedBlackValue = sp.DescTappedBlackValue = sp.AscTappedBlackValue;
                                }

                            }
                        }
                        else
                        {
                            if (!profile.IsConverselyCalibration || this.IsGen2Recognizer)
                            {
                                sp.DescRefValue = this.RealReferencePressure.P;
                            }
                            else
                            {
                                sp.DescRefValue = this.CurrentSetPoint.SetPoint;
                            }

                            if (base.CalibrationProfile.IsTapping)
                            {
                                sp.DescNotTappedValue = ((LocomotivePressureGaugeTestPanelViewModel)this.UUTTestPanels[p]).NotTappedUUTValue;
                                sp.DescTappedValue = ((LocomotivePressureGaugeTestPanelViewModel)this.UUTTestPanels[p]).UUTValue;
                                sp.DescNotTappedImageFileID = ((LocomotivePressureGaugeTestPanelViewModel)this.UUTTestPanels[p]).NotTappedUUTValueImageFileID;
                                sp.DescTappedImageFileID = ((LocomotivePressureGaugeTestPanelViewModel)this.UUTTestPanels[p]).TappedUUTValueImageFileID;
                                sp.DescNotTappedBlackValue = ((LocomotivePressureGaugeTestPanelViewModel)this.UUTTestPanels[p]).NotTappedUUTValueBlack;
                                sp.DescTappedBlackValue = ((LocomotivePressureGaugeTestPanelViewModel)this.UUTTestPanels[p]).UUTValueBlack;
                            }
                            else
                            {
                                sp.DescNotTappedValue = sp.DescTappedValue = ((LocomotivePressureGaugeTestPanelViewModel)this.UUTTestPanels[p]).UUTValue;
                                sp.DescNotTappedImageFileID = sp.DescTappedImageFileID = ((LocomotivePressureGaugeTestPanelViewModel)this.UUTTestPanels[p]).NotTappedUUTValueImageFileID;
                                sp.DescNotTappedBlackValue = sp.DescTappedBlackValue = ((LocomotivePressureGaugeTestPanelViewModel)this.UUTTestPanels[p]).UUTValueBlack;
                            }
                        }
                        // Order matters: AssignmentData before Calculate so results use the new
                        // readings, finish date after, and the smoothness judgment last because it
                        // reads the stored tapped values.
                        sp.AssignmentData();
                        sp.Calculate();
                        sp.FinishTestDate = DateTime.Now;
                        //NOTE 自动非技术要求判定
                        this.AutoAudgmentTestItemOfIndicatorSmothness(p, currStroke, sp, profile);
                    }
                    #endregion

                    //NOTE 执行过载保护
                    if (currStroke == TestStroke.Asc && profile.RequiredExecuteOverPressureOfJJG(this.PointIndex))
                    {
                        // Overpressure runs only after an ascending save, when the profile
                        // requires it at this point; afterwards the same navigation handling
                        // applies as after collection.
                        OverPressureInfo record = this.ExecuteOverPressure();
                        if (this.ProgramStatus == TestProgramStatus.Pausing ||
                        this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                        {
                            if (currStroke == TestStroke.Asc) --pointIndex;
                            else ++pointIndex;
                            --pointNum;
                            continue;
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
                                    pointNum -= 2;
                                    continue;
                                }
                            }
                            else
                            {
                                if (pointIndex < points.Count - 1)
                                {
                                    pointIndex += 2;
                                    pointNum -= 2;
                                    continue;
                                }
                            }
                        }

                        // Only automatic overpressure is recorded; the same record instance is
                        // appended to every panel's list, which is created on first use.
                        if (record != null && record.IsAutoOverPressure)
                        {
                            for (int p = 0; p < this.UUTTestPanels.Count; p++)
                            {
                                JJG193_2007_TestData testData = this.UUTTestPanels[p].UUTTestData as JJG193_2007_TestData;
                                if (testData.OverPressureRecord == null)
                                    testData.OverPressureRecord = new List<OverPressureInfo>();

                                #region 录入过载保护
                                testData.OverPressureRecord.Add(record);

                                #endregion
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reloads stored readings into the panels and confirms them, so the point can be saved
        /// without new input.
        /// </summary>
        private void GoNextPointConfirmDataInput(TestStroke currStroke)
        {
            #region 设置仪表确认状态
            for (int p = 0; p < this.UUTTestPanels.Count; p++)
            {
                this.UUTTestPanels[p].IsConfirmUUTValue = false;

                LocomotivePressureGaugeInfo uutInfo = this.UUTTestPanels[p].UUTInfo as LocomotivePressureGaugeInfo;
                // Panels start at the rounded set point; stored Asc values then overwrite it, and
                // unless descending mirrors ascending (outside Gen2), stored Desc values overwrite
                // those. This happens whichever stroke is in progress.
                var realSetPointValue = Cal2.Util.DecimalDigitsRound.RoundDoubleDataByResolution(this.CurrentSetPoint.SetPoint, uutInfo.Resolution, GlobalParam.Instance.LocomotivePressureGauge.DefaultEstimatedAccuracy);
                RoundTripLocomotivePressureGaugeSetPointData sp = (this.UUTTestPanels[p].UUTTestData as JJG193_2007_TestData).SetPointResult[this.PointIndex][this.CycleIndex - 1];
                // ReSharper disable once PossibleInvalidCastException
                ((LocomotivePressureGaugeTestPanelViewModel)this.UUTTestPanels[p]).UUTValue = realSetPointValue;
                // ReSharper disable once PossibleInvalidCastException
                ((LocomotivePressureGaugeTestPanelViewModel)this.UUTTestPanels[p]).NotTappedUUTValue = realSetPointValue;
                // ReSharper disable once PossibleInvalidCastException
                ((LocomotivePressureGaugeTestPanelViewModel)this.UUTTestPanels[p]).TappedUUTValue = realSetPointValue;

                // Any reference with a communication instance, virtual or not, gets its pressure
                // reset to exactly the set point for the save that follows.
                if (this.WorkingReference != null && this.WorkingReference.CommInstance != null)
                {
                    this.RealReferencePressure = new Pressure(this.CurrentSetPoint.SetPoint, this.CurrentSetPoint.Unit);
                }

                //NOTE 确认数据采集
                if (base.CalibrationProfile.IsTapping)
                {
                    if (!double.IsNaN(sp.AscNotTappedValue)) ((LocomotivePressureGaugeTestPanelViewModel)this.UUTTestPanels[p]).NotTappedUUTValue = sp.AscNotTappedValue;
                    if (!double.IsNaN(sp.AscTappedValue)) ((LocomotivePressureGaugeTestPanelViewModel)this.UUTTestPanels[p]).TappedUUTValue = sp.AscTappedValue;
                    if (!double.IsNaN(sp.AscNotTappedBlackValue)) ((LocomotivePressureGaugeTestPanelViewModel)this.UUTTestPanels[p]).NotTappedUUTValueBlack = sp.AscNotTappedBlackValue;
                    if (!double.IsNaN(sp.AscTappedBlackValue)) ((LocomotivePressureGaugeTestPanelViewModel)this.UUTTestPanels[p]).UUTValueBlack = sp.AscTappedBlackValue;
                }
                else
                {
                    if (!double.IsNaN(sp.AscTappedValue)) ((LocomotivePressureGaugeTestPanelViewModel)this.UUTTestPanels[p]).UUTValue = sp.AscTappedValue;
                    if (!double.IsNaN(sp.AscTappedValue)) ((LocomotivePressureGaugeTestPanelViewModel)this.UUTTestPanels[p]).TappedUUTValue = sp.AscTappedValue;
                }

                if (!this.DefaultDescEqualAsc || this.IsGen2Recognizer)
                {
                    if (base.CalibrationProfile.IsTapping)
                    {
                        if (!double.IsNaN(sp.DescNotTappedValue)) ((LocomotivePressureGaugeTestPanelViewModel)this.UUTTestPanels[p]).NotTappedUUTValue = sp.DescNotTappedValue;
                        if (!double.IsNaN(sp.DescTappedValue)) ((LocomotivePressureGaugeTestPanelViewModel)this.UUTTestPanels[p]).TappedUUTValue = sp.DescTappedValue;
                    }
                    else
                    {
                        // ReSharper disable once PossibleInvalidCastException
                        if (!double.IsNaN(sp.DescTappedValue)) ((LocomotivePressureGaugeTestPanelViewModel)this.UUTTestPanels[p]).UUTValue = sp.DescTappedValue;
                    }
                }
            }
            #endregion

            // Confirms the reloaded values for all panels before control returns to the save step.
            this.ConfirmDataInput(true);
        }
        
        /// <summary>
        /// Tells whether the reference pressure is within the allowed deviation of the set point;
        /// false when either value is missing.
        /// </summary>
        public override bool IsReferencePressureCloseToCurrentSetPoint(double maxTolerance)
        {
            PressureRange range = (this.UUTTestPanels[0].UUTInfo as PressureGaugeInfo).Range;
            if (this.CurrentSetPoint != null && this.RealReferencePressure != null)
            {
                var setPoint = new Pressure(this.CurrentSetPoint.SetPoint, this.CalibrationProfile.Range.Unit.Name);
                // The allowed deviation is a percentage of the first panel's range span: span 1.6
                // with parameter 1 gives 0.016, so set point 0.8 and reference 0.79 differ by 0.01
                // and pass.
                var allowDeviation = this.CalibrationProfile.AllowDeviationParameter * 0.01 * range.GetSpan();
                // Negative set points use their own percentage only when the profile enables it;
                // otherwise the positive one applies.
                if (this.CalibrationProfile.IsEnableNegativeAllowDeviationParameter && this.CurrentSetPoint.SetPoint < 0d)
                {
                    allowDeviation = this.CalibrationProfile.NegativeAllowDeviationParameter * 0.01 * range.GetSpan();
                }
                return System.Math.Abs((setPoint - this.RealReferencePressure).P) <= allowDeviation;
            }
            else
                return false;
        }

        /// <summary>
        /// 自动添加指针顺滑技术要求项结果
        /// </summary>
        /// <param name="uutIndex"></param>
        /// <param name="currStroke"></param>
        /// <param name="dpgData"></param>
        /// <param name="profile"></param>
        public void AutoAudgmentTestItemOfIndicatorSmothness(int uutIndex, TestStroke currStroke, RoundTripLocomotivePressureGaugeSetPointData dpgData,
            PressureCalibrationProfile profile)
        {
            // Judges pointer smoothness by comparing the current tapped reading with the
            // neighbouring points in the same cycle; it runs only in Gen2 mode with automatic
            // judgment on. It is skipped when the item is already UnPass or marked NotCalibration.
            if (this.IsGen2Recognizer && profile.AutoAudgmentIndicatorSmothness)
            {
                if ((this.UUTTestPanels[uutIndex].OtherItemTestData as JJG193_2007_TestData).TestItemOfIndicatorSmothness
                    != CalibrationRecordTestItemStatus.NotCalibration &&
                    (this.UUTTestPanels[uutIndex].OtherItemTestData as JJG193_2007_TestData).TestItemOfIndicatorSmothness
                    != CalibrationRecordTestItemStatus.UnPass)
                {
                    double value = currStroke == TestStroke.Asc ? dpgData.AscTappedValue : dpgData.DescTappedValue;
                    RoundTripLocomotivePressureGaugeSetPointData previousFinalResult = null;
                    RoundTripLocomotivePressureGaugeSetPointData nextFinalResult = null;
                    // Neighbours exist only inside the point list: no previous one at index 0 and
                    // no next one at the last index.
                    if (this.PointIndex > 0)
                        previousFinalResult = (this.UUTTestPanels[uutIndex].UUTTestData as JJG193_2007_TestData).SetPointResult[this.PointIndex - 1][base.CycleIndex - 1];
                    if (this.PointIndex < this.PointCount - 1)
                        nextFinalResult = (this.UUTTestPanels[uutIndex].UUTTestData as JJG193_2007_TestData).SetPointResult[this.PointIndex + 1][base.CycleIndex - 1];

                    if (previousFinalResult != null)
                    {
                        double ppv = currStroke == TestStroke.Asc ? previousFinalResult.AscRefValue : previousFinalResult.DescRefValue;
                        double ppvValue = currStroke == TestStroke.Asc ? previousFinalResult.AscTappedValue : previousFinalResult.DescTappedValue;
                        if (!double.IsNaN(ppv) && !double.IsNaN(ppvValue) && !double.IsNaN(value))
                        {
                            // A fault is flagged when the current and the neighbouring reading
                            // both lie on the far side of the neighbour's reference. Example:
                            // current set point 0.6 below a neighbour at 0.8 with reference 0.8,
                            // neighbour reading 0.81 and current reading 0.82 both exceed 0.8, so
                            // the check fails.
                            if (dpgData.SetPoint < previousFinalResult.SetPoint)
                            {
                                if (ppvValue > ppv && value > ppv)
                                {
                                    (this.UUTTestPanels[uutIndex].OtherItemTestData as JJG193_2007_TestData).TestItemOfIndicatorSmothnessWithCode.IsPass = false;
                                    (this.UUTTestPanels[uutIndex].OtherItemTestData as JJG193_2007_TestData).TestItemOfIndicatorSmothnessWithCode.Note = Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEEDLEPHENOMENON");
                                    return;
                                }
                            }
                            else if (dpgData.SetPoint > previousFinalResult.SetPoint)
                            {
                                if (ppvValue < ppv && value < ppv)
                                {
                                    (this.UUTTestPanels[uutIndex].OtherItemTestData as JJG193_2007_TestData).TestItemOfIndicatorSmothnessWithCode.IsPass = false;
                                    (this.UUTTestPanels[uutIndex].OtherItemTestData as JJG193_2007_TestData).TestItemOfIndicatorSmothnessWithCode.Note = Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEEDLEPHENOMENON");
                                    return;
                                }
                            }
                        }
                    }
                    // The next neighbour is checked the same way; any NaN among the three values
                    // skips the comparison.
                    if (nextFinalResult != null)
                    {
                        double pnv = currStroke == TestStroke.Asc ? nextFinalResult.AscRefValue : nextFinalResult.DescRefValue;
                        double pnvValue = currStroke == TestStroke.Asc ? nextFinalResult.AscTappedValue : nextFinalResult.DescTappedValue;
                        if (!double.IsNaN(pnv) && !double.IsNaN(pnvValue) && !double.IsNaN(value))
                        {
                            if (dpgData.SetPoint < nextFinalResult.SetPoint)
                            {
                                if (pnvValue > pnv && value > pnv)
                                {
                                    (this.UUTTestPanels[uutIndex].OtherItemTestData as JJG193_2007_TestData).TestItemOfIndicatorSmothnessWithCode.IsPass = false;
                                    (this.UUTTestPanels[uutIndex].OtherItemTestData as JJG193_2007_TestData).TestItemOfIndicatorSmothnessWithCode.Note = Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEEDLEPHENOMENON");
                                }
                            }
                            else if (dpgData.SetPoint > nextFinalResult.SetPoint)
                            {
                                if (pnvValue < pnv && value < pnv)
                                {
                                    (this.UUTTestPanels[uutIndex].OtherItemTestData as JJG193_2007_TestData).TestItemOfIndicatorSmothnessWithCode.IsPass = false;
                                    (this.UUTTestPanels[uutIndex].OtherItemTestData as JJG193_2007_TestData).TestItemOfIndicatorSmothnessWithCode.Note = Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEEDLEPHENOMENON");
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 自动填写零点结果
        /// </summary>
        /// <param name="panel"></param>
        /// <param name="dpgData"></param>
        public void ZeroCalibrationAutomaticAnnotation(UUTTestPanelViewModelBase panel, RoundTripLocomotivePressureGaugeSetPointData dpgData)
        {
            // Only zero set points get an automatic zero-error verdict. The verdict fails when the
            // reading error's magnitude exceeds the tolerance: error -0.03 against tolerance 0.025
            // fails, and an exact equality passes.
            if (dpgData.SetPoint != 0)
                return;

            if (Math.Abs(dpgData.ReadingError) > dpgData.ToleranceOfReading)
            {
                (panel.OtherItemTestData as JJG193_2007_TestData).TestItemOfIsPassZeroErrorWithCode.IsPass = false;
                // The remark text depends on the stop-pin flag: only an explicit true selects the
                // stop-pin remark, and null counts as no stop pin.
                if (panel.UUTInfo.UUT.Shotpin != null && panel.UUTInfo.UUT.Shotpin.Value)
                {
                    (panel.OtherItemTestData as JJG193_2007_TestData).TestItemOfIsPassZeroErrorWithCode.Note = GlobalParam.Instance.DialPressureGauge.HasShotpinZeroPointFailRemark;
                }
                else
                {
                    (panel.OtherItemTestData as JJG193_2007_TestData).TestItemOfIsPassZeroErrorWithCode.Note = GlobalParam.Instance.DialPressureGauge.NoShotpinZeroPointFailRemark;
                }
            }
            else
            {
                (panel.OtherItemTestData as JJG193_2007_TestData).TestItemOfIsPassZeroErrorWithCode.IsPass = true;
                if (panel.UUTInfo.UUT.Shotpin != null && panel.UUTInfo.UUT.Shotpin.Value)
                {
                    (panel.OtherItemTestData as JJG193_2007_TestData).TestItemOfIsPassZeroErrorWithCode.Note = GlobalParam.Instance.DialPressureGauge.HasShotpinZeroPointPassRemark;
                }
                else
                {
                    (panel.OtherItemTestData as JJG193_2007_TestData).TestItemOfIsPassZeroErrorWithCode.Note = GlobalParam.Instance.DialPressureGauge.NoShotpinZeroPointPassRemark;
                }
            }
        }

        /// <summary>
        /// 打开数据录入面板
        /// </summary>
        protected override void OpenDataInputPanel()
        {
            // The panel is opened here only for manual entry; with a recognizer the base behaviour
            // alone applies.
            base.OpenDataInputPanel();
            if (!this.EnabledInstrumentReconginer)
            {
                this.IsOpenDataInputPanel = true;
            }
        }

        #endregion

        #region 重载方法
        /// <summary>
        /// 创建试验点面板
        /// </summary>
        /// <param name="uutInfo"></param>
        /// <returns></returns>
        public override UUTTestPanelViewModelBase CreateUUTTestPanel(UUTBaseInfo uutInfo)
        {
            // Builds a panel bound to this program but does not add it to UUTTestPanels, unlike
            // AddUUTPanel.
            LocomotivePressureGaugeTestPanelViewModel panel = new LocomotivePressureGaugeTestPanelViewModel(
                uutInfo, this.TestConfiguration, this);

            return panel;
        }
        /// <summary>
        /// Panels are added only when the dialog returns true; cancel or null leaves the list
        /// unchanged, and exceptions go to the shared handler.
        /// </summary>
        protected override void BatchNewUUT()
        {
            try
            {
                AddUUTViewModel vm = new AddUUTViewModel(this.TestConfiguration);
                bool? dialogResult = this._uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", vm);
                if (dialogResult.HasValue && dialogResult.Value)
                {
                    this.ProcessAddingUUTList(vm.UUTList);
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
                AddUUTViewModel vm = new AddUUTViewModel(uutList);
                bool? dialogResult = this._uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", vm);
                if (dialogResult.HasValue && dialogResult.Value)
                {
                    this.ProcessAddingUUTList(vm.UUTList);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Same dialog flow as batch adding, fed with the plugin's gauge and unique-number lists.
        /// </summary>
        protected override void UserPluginDUTInfoSupplement(Cal2.UserPlugin.UUTResponseMsg uutMsg)
        {
            try
            {
                AddUUTViewModel vm = new AddUUTViewModel(uutMsg.UUTList, uutMsg.UniqueNoList, isTestProgramEntry: true);
                bool? dialogResult = this._uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", vm);
                if (dialogResult.HasValue && dialogResult.Value)
                {
                    this.ProcessAddingUUTList(vm.UUTList);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 添加UUT
        /// </summary>
        /// <param name="uut"></param>
        /// <returns></returns>
        public override bool AddUUT(Cal2.DomainModel.UUT uut)
        {
            // Opens the gauge editor with AddUUTPanel as its refresh callback. On acceptance it
            // adds one panel, or each one in batch mode, and returns true even when the batch list
            // is empty.
            RefreshUUTHandler refreshUUTHandler = new RefreshUUTHandler(AddUUTPanel);
            EditUUTViewModel vm = new EditUUTViewModel(uut, refreshUUTHandler, base.TestConfiguration.Configuration, false)
            {
                Title = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_UUT_NEWUUT"),
                IsShowOnlyAddBtn = true,
                IsTestProgramEntry = true,
                IsEnableEditUUTType = false
            };

            bool? dialogResult = ModuleManager.Instance.ShowView(this._uiVisualizer, "EditUUTView", vm, this.View, this.MyWindow);
            if (dialogResult.HasValue && dialogResult.Value)
            {
                // A missing resolution only triggers a warning; the gauge is still added.
                if (!vm.UUT.Resolution.HasValue)
                    ACalMessageBox.ShowWarning(Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"), Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_RESOULATIONISNULL"));
                if (!vm.IsBatchMode)
                {
                    this.AddUUTPanel(vm.UUT);
                }
                else
                {
                    if (vm.BatchUUTList != null && vm.BatchUUTList.Count > 0)
                    {
                        foreach (Cal2.DomainModel.UUT uutItem in vm.BatchUUTList)
                        {
                            this.AddUUTPanel(uutItem);
                        }
                    }
                }
                return true;
            }
            return false;
        }

        protected override void BeforeSaveCalibrationData()
        {
        }

        /// <summary>
        /// A null profile is treated as no change; otherwise a change counts when the base finds
        /// one or when tapping is switched on or off, since tapping alters which readings exist.
        /// </summary>
        protected override bool IsProfileChangeHasInfluenceToData(PressureCalibrationProfile profile)
        {
            if (profile == null)
                return false;

            bool isChange = base.IsProfileChangeHasInfluenceToData(profile);
            // 判定是否工艺规程影响数据的改变
            isChange = isChange || profile.IsTapping != this.CalibrationProfile.IsTapping;
            return isChange;
        }

        /// <summary>
        /// 添加试验面板
        /// </summary>
        /// <param name="uut"></param>
        protected override void AddUUTPanel(UUTBaseInfo uut)
        {
            // Adds the panel straight to UUTTestPanels, so it takes part in every later loop over
            // panels.
            LocomotivePressureGaugeTestPanelViewModel testPanel = new LocomotivePressureGaugeTestPanelViewModel(
                uut, this.TestConfiguration, this);
            this.UUTTestPanels.Add(testPanel);   
        }
        /// <summary>
        /// 校准工艺规程的有效性
        /// </summary>
        /// <returns></returns>
        public override bool IsValidCalibrationProfile()
        {
            // Base validation runs first; in converse calibration any panel whose sub-type ID
            // matches the fixed value makes the profile invalid, after an error shown on the UI
            // thread.
            if (!base.IsValidCalibrationProfile())
            {
                return false;
            }

            if (this.CalibrationProfile.IsConverselyCalibration)
            {
                for (int i = 0; i < this.UUTTestPanels.Count; i++)
                {
                    UUTTestPanelViewModelBase panel = this.UUTTestPanels[i];
                    LocomotivePressureGaugeInfo info = panel.UUTInfo as LocomotivePressureGaugeInfo;
                    if (info.SubUUTType.UUTTypeID == 100100020)
                    // NOTE 双针压力表不能用反向比较器校准
                    {
                        this.DispatcherInvoke(() =>
                        {
                            ACalMessageBox.ShowResxError("LANG_MODULE_TESTPROGRAME_CONVERSELYCALIBRATIONNOTAPPLYTODOUBLEPIPEPRESSUREGAUGE");
                        });
                        return false;
                    }
                }
            }
            
            return true;
        }

        /// <summary>
        /// 读取UUT实时数据
        /// </summary>
        public override void ReadUUTLiveData()
        {
            // Polls every 100 ms while the program is active and updates each panel's
            // within-tolerance flags. It does nothing until a set point exists, and ends entirely
            // once the reference is missing or virtual.
            while (true)
            {
                if (this.ProgramStatus != TestProgramStatus.Finished &&
                    this.ProgramStatus != TestProgramStatus.Stopping &&
                    this.ProgramStatus != TestProgramStatus.Stopped)
                {
                    Thread.Sleep(100);
                    try
                    {
                        if (base.CurrentSetPoint != null) // 校准的流程开始后才读取
                        {
                            if (this.WorkingReference == null ||
                                this.WorkingReference.CommInstance == null ||
                                this.WorkingReference.CommInstance.IsVirtualed)
                                break;

                            foreach (UUTTestPanelViewModelBase panel in this.UUTTestPanels)
                            {

                                // ReSharper disable once PossibleInvalidCastException
                                LocomotivePressureGaugeInfo info = panel.UUTInfo as LocomotivePressureGaugeInfo;
                                // The error is the reference minus the set point, compared with
                                // the absolute tolerance: set point 1.0, reference 1.02 and
                                // tolerance 0.016 give error 0.02, which is outside tolerance.
                                double tolerance = Math.Abs(info.GetTolerance(base.CurrentSetPoint.SetPoint, base.CurrentSetPoint.SetPoint));
                                double realErrorValue = base.RealReferencePressure.P - base.CurrentSetPoint.SetPoint;
                                double indicationValue = base.CurrentSetPoint.SetPoint - realErrorValue;

                                double realTappedErrorValue = base.RealReferencePressure.P - base.CurrentSetPoint.SetPoint;
                                double tappedIndicationValue = base.CurrentSetPoint.SetPoint - realTappedErrorValue;


                                // Tapped and not-tapped errors come from the same reference value,
                                // so both flags agree when tapping is on.
                                if (this.CalibrationProfile.IsTapping)
                                {
                                    (panel as LocomotivePressureGaugeTestPanelViewModel).IsNotTappedIndicationWithinTolerance = (Math.Abs(realErrorValue) <= tolerance);
                                    (panel as LocomotivePressureGaugeTestPanelViewModel).IsTappedIndicationWithinTolerance = (Math.Abs(realTappedErrorValue) <= tolerance);
                                }
                                else
                                {
                                    (panel as LocomotivePressureGaugeTestPanelViewModel).IsTappedIndicationWithinTolerance = (Math.Abs(realTappedErrorValue) <= tolerance);
                                }
                            }
                        }
                    }
                    catch (ThreadAbortException)
                    {
                        // Thread aborts and UserException end the polling; other errors are logged
                        // unless the program is finishing or stopping, and polling then continues.
                        break;
                    }
                    catch (UserException)
                    {
                        //NOTE 在暂停时会抛出异常
                        break;
                    }
                    catch (Exception ex)
                    {
                        if (this.ProgramStatus != TestProgramStatus.Finished &&
                            this.ProgramStatus != TestProgramStatus.Stopped &&
                            this.ProgramStatus != TestProgramStatus.Stopping)
                        {
                            Cal2Logger.Instance.Exception(ex);
                        }
                    }
                }
                else
                    break;
            }
        }

        /// <summary>
        /// 反向数据录入 
        /// </summary>
        public override void ReverseCalDataInput()
        {
            // Collects the not-tapped value and then the tapped value on every panel, in panel
            // order.
            for (int i = 0; i < this.UUTTestPanels.Count; i++)
            {
                LocomotivePressureGaugeTestPanelViewModel vm = this.UUTTestPanels[i] as LocomotivePressureGaugeTestPanelViewModel;
                vm.CollectNotTappedUUTValue();
                vm.CollectTappedUUTValue();
            }
        }

        /// <summary>
        /// Runs on the UI thread: focuses the first panel and picks its starting field from gauge
        /// type and tapping (general 0 or 2, other 3 or 7), then starts the dial control.
        /// </summary>
        public override void InitDialControl()
        {
            this.DispatcherInvoke(() =>
            {
                this.DialControlFocusUUTPanel = this.UUTTestPanels[0];
                LocomotivePressureGaugeTestPanelViewModel firstUUTPanel = this.DialControlFocusUUTPanel as LocomotivePressureGaugeTestPanelViewModel;
                if (firstUUTPanel.IsGeneralGaugeType)
                {
                    this.CurrentNumericUpDownIndex = this.CalibrationProfile.IsTapping ? 0 : 2;
                }
                else
                {
                    this.CurrentNumericUpDownIndex = this.CalibrationProfile.IsTapping ? 3 : 7;
                }
                this.DialControlInstance.Focus();
                this.DialControlInstance.StartDialControl();
            });
        }

        /// <summary>
        /// 带6个测量点录入(含变形)
        /// </summary>
        public override void GoNextDataInputItem()
        {
            // Moves dial focus through (panel, field index) pairs. Example with two general panels
            // and tapping: (A,0) → (B,0) → (A,1) → (B,1) → (null,-1), where -1 ends entry. The
            // finally block refreshes the field backgrounds on every path, early returns included.
            try
            {
                LocomotivePressureGaugeTestPanelViewModel panel = this.DialControlFocusUUTPanel as LocomotivePressureGaugeTestPanelViewModel;

                if (base.CalibrationProfile.IsTapping)
                {
                    if (panel.IsGeneralGaugeType)
                    {
                        // The first tapping pass runs field 0 across panels and then wraps to the
                        // first panel for the second pass (1 for general, 5 for other); the second
                        // pass ends after the last panel.
                        if (this.CurrentNumericUpDownIndex == 0)
                        {
                            for (int i = 0; i < this.UUTTestPanels.Count; i++)
                            {
                                if (this.UUTTestPanels[i] == this.DialControlFocusUUTPanel)
                                {
                                    if (i + 1 < this.UUTTestPanels.Count)
                                    {
                                        this.DialControlFocusUUTPanel = this.UUTTestPanels[i + 1];
                                        LocomotivePressureGaugeTestPanelViewModel tempPanel = this.DialControlFocusUUTPanel as LocomotivePressureGaugeTestPanelViewModel;
                                        if (tempPanel.IsGeneralGaugeType)
                                        {
                                            this.CurrentNumericUpDownIndex = 0;
                                        }
                                        else
                                        {
                                            this.CurrentNumericUpDownIndex = 3;
                                        }
                                    }
                                    else
                                    {
                                        this.DialControlFocusUUTPanel = this.UUTTestPanels[0];
                                        LocomotivePressureGaugeTestPanelViewModel tempPanel = this.DialControlFocusUUTPanel as LocomotivePressureGaugeTestPanelViewModel;
                                        if (tempPanel.IsGeneralGaugeType)
                                        {
                                            this.CurrentNumericUpDownIndex = 1;
                                        }
                                        else
                                        {
                                            this.CurrentNumericUpDownIndex = 5;
                                        }
                                    }
                                    return;
                                }
                            }
                        }
                        else if (this.CurrentNumericUpDownIndex == 1)
                        {
                            for (int i = 0; i < this.UUTTestPanels.Count; i++)
                            {
                                if (this.UUTTestPanels[i] == this.DialControlFocusUUTPanel)
                                {
                                    if (i + 1 < this.UUTTestPanels.Count)
                                    {
                                        this.DialControlFocusUUTPanel = this.UUTTestPanels[i + 1];
                                        LocomotivePressureGaugeTestPanelViewModel tempPanel = this.DialControlFocusUUTPanel as LocomotivePressureGaugeTestPanelViewModel;
                                        if (tempPanel.IsGeneralGaugeType)
                                        {
                                            this.CurrentNumericUpDownIndex = 1;
                                        }
                                        else
                                        {
                                            this.CurrentNumericUpDownIndex = 5;
                                        }
                                    }
                                    else
                                    {
                                        this.DialControlFocusUUTPanel = null;
                                        this.CurrentNumericUpDownIndex = -1;
                                    }
                                    return;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Non-general gauges with tapping step 3 → 4 and 5 → 6 within a panel,
                        // loading the black value into CurrentPressureValue. From 4 the focus
                        // moves on to the next panel's first field, or wraps to pass two; from 6
                        // it moves on or ends.
                        if (this.CurrentNumericUpDownIndex == 3)
                        {
                            panel.CurrentPressureValue = panel.UUTValueBlack;
                            this.CurrentNumericUpDownIndex = 4;
                            return;
                        }
                        else if (this.CurrentNumericUpDownIndex == 4)
                        {
                            for (int i = 0; i < this.UUTTestPanels.Count; i++)
                            {
                                if (this.UUTTestPanels[i] == this.DialControlFocusUUTPanel)
                                {
                                    if (i + 1 < this.UUTTestPanels.Count)
                                    {
                                        this.DialControlFocusUUTPanel = this.UUTTestPanels[i + 1];
                                        LocomotivePressureGaugeTestPanelViewModel tempPanel = this.DialControlFocusUUTPanel as LocomotivePressureGaugeTestPanelViewModel;
                                        if (tempPanel.IsGeneralGaugeType)
                                        {
                                            tempPanel.CurrentPressureValue = tempPanel.NotTappedUUTValue;
                                            this.CurrentNumericUpDownIndex = 0;
                                        }
                                        else
                                        {
                                            tempPanel.CurrentPressureValue = tempPanel.NotTappedUUTValue;
                                            this.CurrentNumericUpDownIndex = 3;
                                        }
                                    }
                                    else
                                    {
                                        this.DialControlFocusUUTPanel = this.UUTTestPanels[0];
                                        LocomotivePressureGaugeTestPanelViewModel tempPanel = this.DialControlFocusUUTPanel as LocomotivePressureGaugeTestPanelViewModel;
                                        if (tempPanel.IsGeneralGaugeType)
                                        {
                                            tempPanel.CurrentPressureValue = tempPanel.UUTValue;
                                            this.CurrentNumericUpDownIndex = 1;
                                        }
                                        else
                                        {
                                            tempPanel.CurrentPressureValue = tempPanel.UUTValue;
                                            this.CurrentNumericUpDownIndex = 5;
                                        }
                                    }
                                    return;
                                }
                            }
                        }
                        else if (this.CurrentNumericUpDownIndex == 5)
                        {
                            panel.CurrentPressureValue = panel.UUTValueBlack;
                            this.CurrentNumericUpDownIndex = 6;
                            return;
                        }
                        else if (this.CurrentNumericUpDownIndex == 6)
                        {
                            for (int i = 0; i < this.UUTTestPanels.Count; i++)
                            {
                                if (this.UUTTestPanels[i] == this.DialControlFocusUUTPanel)
                                {
                                    if (i + 1 < this.UUTTestPanels.Count)
                                    {
                                        this.DialControlFocusUUTPanel = this.UUTTestPanels[i + 1];
                                        LocomotivePressureGaugeTestPanelViewModel tempPanel = this.DialControlFocusUUTPanel as LocomotivePressureGaugeTestPanelViewModel;
                                        if (tempPanel.IsGeneralGaugeType)
                                        {
                                            tempPanel.CurrentPressureValue = tempPanel.UUTValue;
                                            this.CurrentNumericUpDownIndex = 1;
                                        }
                                        else
                                        {
                                            tempPanel.CurrentPressureValue = tempPanel.UUTValue;
                                            this.CurrentNumericUpDownIndex = 5;
                                        }
                                    }
                                    else
                                    {
                                        this.DialControlFocusUUTPanel = null;
                                        this.CurrentNumericUpDownIndex = -1;
                                    }
                                    return;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Without tapping there is one pass: a general panel hands focus to the next
                    // panel (2 or 7) or ends, while other gauges step 7 → 8 within a panel before
                    // moving on.
                    if (panel.IsGeneralGaugeType)
                    {
                        for (int i = 0; i < this.UUTTestPanels.Count; i++)
                        {
                            if (this.UUTTestPanels[i] == this.DialControlFocusUUTPanel)
                            {
                                if (i + 1 < this.UUTTestPanels.Count)
                                {
                                    this.DialControlFocusUUTPanel = this.UUTTestPanels[i + 1];
                                    LocomotivePressureGaugeTestPanelViewModel tempPanel = this.DialControlFocusUUTPanel as LocomotivePressureGaugeTestPanelViewModel;
                                    if (tempPanel.IsGeneralGaugeType)
                                    {
                                        this.CurrentNumericUpDownIndex = 2;
                                    }
                                    else
                                    {
                                        this.CurrentNumericUpDownIndex = 7;
                                    }
                                }
                                else
                                {
                                    this.DialControlFocusUUTPanel = null;
                                    this.CurrentNumericUpDownIndex = -1;
                                }
                                return;
                            }
                        }
                    }
                    else
                    {
                        if (this.CurrentNumericUpDownIndex == 7)
                        {
                            panel.CurrentPressureValue = panel.UUTValueBlack;
                            this.CurrentNumericUpDownIndex = 8;
                            return;
                        }
                        else if (this.CurrentNumericUpDownIndex == 8)
                        {
                            for (int i = 0; i < this.UUTTestPanels.Count; i++)
                            {
                                if (this.UUTTestPanels[i] == this.DialControlFocusUUTPanel)
                                {
                                    if (i + 1 < this.UUTTestPanels.Count)
                                    {
                                        this.DialControlFocusUUTPanel = this.UUTTestPanels[i + 1];
                                        LocomotivePressureGaugeTestPanelViewModel tempPanel = this.DialControlFocusUUTPanel as LocomotivePressureGaugeTestPanelViewModel;
                                        if (tempPanel.IsGeneralGaugeType)
                                        {
                                            tempPanel.CurrentPressureValue = tempPanel.UUTValue;
                                            this.CurrentNumericUpDownIndex = 2;
                                        }
                                        else
                                        {
                                            tempPanel.CurrentPressureValue = tempPanel.UUTValue;
                                            this.CurrentNumericUpDownIndex = 7;
                                        }
                                    }
                                    else
                                    {
                                        this.DialControlFocusUUTPanel = null;
                                        this.CurrentNumericUpDownIndex = -1;
                                    }
                                    return;
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                this.SetCurrentNumericUpDownBackground();
            }
        }

        /// <summary>
        /// 打开数据中心
        /// </summary>
        public override void OpenDataCenter()
        {
            // Opens the data centre filtered to the gauge type of this test configuration.
            SpecifyUUTDataCenterViewModel viewmodel = new SpecifyUUTDataCenterViewModel(base.TestConfiguration.UUTType);
            ModuleManager.Instance.ShowView(this._uiVisualizer, "Cal2UI_DataProgram_SpecifyUUTDataCenterView", viewmodel, this.View, this.MyWindow);
        }

        public override StationSelectionDUTFieldVisibilityState GetDUTFieldVisibility()
        {
            // A field is shown only when its display setting is on and, for the numbered fields,
            // the matching global setting is in use.
            var visibility = new StationSelectionDUTFieldVisibilityState
            {
                ConsignationNoVisibility = Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.ConsignationNoVisibility && GlobalParam.Instance.ConsignationNoSetting.IsUsing,
                SampleNoVisibility = Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.SampleNoVisibility && GlobalParam.Instance.SampleNoSetting.IsUsing,
                DUTNoVisibility = Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.DUTNoVisibility && GlobalParam.Instance.DUTNoSetting.IsUsing,
                CustomerVisibility = Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.CustomerVisibility,
                DUTNameVisibility = Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.DUTNameVisibility,
                FactoryNoVisibility = Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.FactoryNoVisibility && GlobalParam.Instance.FactoryNoSetting.IsUsing,
                ManufacturerVisibility = Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.ManufacturerVisibility,
                DUTModelVisibility = Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.DUTModelVisibility,
                ReserveNoOneVisibility = Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.ReserveNoOneVisibility && GlobalParam.Instance.ReserveNoOneSetting.IsUsing,
                ReserveNoTwoVisibility = Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.ReserveNoTwoVisibility && GlobalParam.Instance.ReserveNoTwoSetting.IsUsing,
            };
            return visibility;
        }

        protected override BusinessType GetBusinessType()
        {
            // Reads the stored business type from the INI file; an empty, unparsable or zero value
            // falls back to the base choice. For example, "0" or "abc" uses the base type.
            var businessTypeId = INIFile.ReadINIValue(
                Path.Combine(Cal2FileSystem.Instance.CalibrationConfigPath, "LocomotivePressureGaugeCalibrationConfig.ini"),
                "BusinessType", "Type");

            if (!string.IsNullOrEmpty(businessTypeId) && (int.TryParse(businessTypeId, out var typeID)) && typeID != 0)
            {
                return BusinessType.Parse(typeID);
            }
            else
                return base.GetBusinessType();
        }

        protected override void OnBusinessTypeChecked(object param)
        {
            // Only a BusinessType argument is accepted; it is stored and written to the INI file
            // so GetBusinessType returns it next time.
            if (param is BusinessType businessTyps)
            {
                this.BusinessType = businessTyps;
                INIFile.WriteINIValue(
                    Path.Combine(Cal2FileSystem.Instance.CalibrationConfigPath, "LocomotivePressureGaugeCalibrationConfig.ini"),
                    "BusinessType", "Type", this.BusinessType.TypeID.ToString());
            }
        }

        protected override void SaveStationConfig()
        {
            // Copies the station's tapping choice into the profile before the base save, so the
            // saved configuration includes it.
            if (this.CalibrationProfile != null && this.StationSetting is LocomotivePressureGaugeStationModeConfigViewModel locomotivePressureGaugeStationModeConfigVm)
            {
                this.CalibrationProfile.IsTapping = locomotivePressureGaugeStationModeConfigVm.IsTapping;
            }

            base.SaveStationConfig();
        }

        protected override PressureStationModeConfigBaseViewModel CreatePressureStationModeConfigVm()
        {
            return new LocomotivePressureGaugeStationModeConfigViewModel(this.IsGen2Recognizer, this.TestConfiguration);
        }

        protected override PressureTestProgramStationViewModel CreateStation(AutoReaderViewModel autoReader)
        {
            // A station without an auto reader gets the reader-less constructor.
            if (autoReader == null)
            {
                return new LocomotivePressureGaugeStationViewModel(this);
            }
            return new LocomotivePressureGaugeStationViewModel(this, autoReader);
        }

        public override bool AdditionalVerificationBeforeTest()
        {
            // Only Gen2 recognizers are checked: each panel or enabled station whose panel range
            // does not match the recognized range is listed, and the user decides whether to
            // continue.
            if (!IsGen2Recognizer)
                return true;

            List<string> abnormalNames = new List<string>();
            if (this.TestConfiguration.UsingTraditionalModel || !this.IsSupportStation)
            {
                if (this.UUTTestPanels?.Count > 0)
                {
                    foreach (var uutTestPanel in UUTTestPanels)
                    {
                        var autoReaderViewModel = this.QueryAutoReaderByUUTPanel(uutTestPanel);
                        // The null-conditional makes a missing reader yield null, and !null ==
                        // true is false, so only an explicit false mismatch adds the panel.
                        if (!autoReaderViewModel?.PanelRangeMatchesRecogRange() == true)
                            abnormalNames.Add(uutTestPanel.PanelName);
                    }
                }
            }
            else if (this.TestProgramStations?.Count > 0)
            {
                foreach (var station in this.TestProgramStations)
                {
                    if (station.Enabled && station.AutoReader?.PanelRangeMatchesRecogRange() == false)
                        abnormalNames.Add(station.Name);
                }
            }

            if (abnormalNames.Count == 0)
                return true;

            var namesString = string.Join(System.Environment.NewLine, abnormalNames);
            var buttons = new List<ACalMessageBoxButton> {new ACalMessageBoxButton
            {
                Content = LanguageHelper.Instance.GetString("LANG_UICOMMAND_YES"),
                ClickResult = MessageBoxResult.Yes,
            }, new ACalMessageBoxButton
            {
                Content = LanguageHelper.Instance.GetString("LANG_UICOMMAND_NO"),
                ClickResult = MessageBoxResult.No,
            } };
            var ret = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"),
                LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DIFFERENTRANGWITHWRITEANDREC") + System.Environment.NewLine + namesString, buttons, MessageBoxResult.No, 0);
            // The question defaults to No; any result other than No, including closing the box,
            // counts as permission to continue.
            return ret != MessageBoxResult.No;
        }
       
        #endregion
    }
}
