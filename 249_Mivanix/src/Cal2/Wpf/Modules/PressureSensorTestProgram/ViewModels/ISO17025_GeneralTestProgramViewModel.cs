/*
 * Drives an ISO17025 pressure-sensor calibration run: it walks the profile's cycles and set
 * points, brings pressure to each point, waits for the controller or reference to settle, collects
 * each unit-under-test reading and stores ascending or descending results in each panel's test
 * data. CalibrationProcess resets the test data, loops over cycles and calls
 * CalibratePointsForCurrentCycle for one or two index ranges, then recalculates every panel. While
 * a run is active, ReadUUTLiveData runs as a polling loop that fills panel values from multimeters
 * or a parallel collector. TDAP readings arrive through TDAPDevice_LiveDatasChanged, and a timer
 * checks them for freshness against liveDataLimitTime. ProgramStatus is the shared signal:
 * Pausing, Stopping, RedoCalCurrentPoint, CalPreviousPoint and CalNextPoint are polled by the
 * waiting loops of the calibration path to break, step back or return, and panels report a usable
 * reading through IsConfirmUUTValue.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using Cal2.DataAccess;

using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;

using Cal2.Wpf.Modules.UUT.ViewModels;

using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;

using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.Profiles;

using Cal2.Device.Base;
using Cal2.Device.Base.Multimeters;

using Cal2.MetrologyBase;
using Cal2.MetrologyBase.MeasureValue;

using Cal2.Device.Interfaces.Electrics;

using System.Collections.Specialized;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.TestProgramBase.Controls;
using System.Threading;
using System.Windows;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.UserPlugin;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Exceptions;
using System.Windows.Threading;
using Cal2.Core.Extensions;

using Cal2.Device.Interfaces.Base;

using Cal2.Util;

using System.Text;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Device.Interfaces.Pressure.Transmitter;
using System.Windows.Documents;

using Cal2.Device.TDAPDevice;


namespace Cal2.Wpf.Modules.PressureSensorTestProgram.ViewModels
{
    /// <summary>
    /// Exported under a view-model key and created with the NonShared policy, so each import
    /// receives its own instance with its own run state, timer and panel list.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Cal2.Windows.Mvvm.ExportViewModel("ISO17025_Cal2PressureSensorTestProgramVM")]
    public class ISO17025_GeneralTestProgramViewModel : PressureTestProgramBaseViewModel
    {
        /// <summary>
        /// Backing field for View, set once in the constructor; the getter only returns it.
        /// </summary>
        private string _View;
        public override string View
        {
            get
            {
                return _View;
            }
        }
        /// <summary>
        /// Sets the view key that the base resolves to the pressure-sensor view, then loads the
        /// TDAP component so scanned TDAP devices and their live-data events are available to this
        /// program.
        /// </summary>
        public ISO17025_GeneralTestProgramViewModel()
        {
            _View = "Cal2UI_PressureTestProgram_ISO17025_PressureSensorTestProgramView";
            LoadTDAPComponent(100600);
            
        }
        /// <summary>
        /// Runs after the base has opened the data input panel and decides whether it stays open:
        /// it is closed only when no panel needs manual entry. Panels with a real (non-virtual)
        /// multimeter are marked as confirmed. A panel that has neither a real multimeter nor TDAP
        /// reads clears allCanCommunicate, which keeps the panel open.
        /// </summary>
        protected override void OpenDataInputPanel()
        {
            base.OpenDataInputPanel();
            // Starts true and only turns false. An empty panel list therefore closes the input
            // panel.
            bool allCanCommunicate = true;
            for (int i = 0; i < UUTTestPanels.Count; i++)
            {
                // The cast assumes every panel in UUTTestPanels was created by CreateUUTTestPanel
                // or AddUUTPanel as this panel type.
                var panel = UUTTestPanels[i] as ISO17025_PressureSensorTestPanelViewModel;
                if (panel.WorkingMultimeter != null && panel.WorkingMultimeter.CommInstance != null && !panel.WorkingMultimeter.CommInstance.IsVirtualed)
                {
                    panel.IsConfirmUUTValue = true;
                }
                else if (!panel.IsTDAPDevice)
                {
                    allCanCommunicate = false;
                }

                // A TDAP panel counts as confirmed only if its last live data arrived after
                // liveDataLimitTime, the moment set when the current point's data collection
                // began. For example, with a limit of 10:00:05 and data time 10:00:04 it stays
                // unconfirmed until a newer reading arrives.
                if (panel.IsTDAPDevice)
                {
                    panel.IsConfirmUUTValue = panel.LiveDataTime > liveDataLimitTime;
                    continue;
                }
            }
            // The panel stays open only when at least one non-TDAP panel lacks a real multimeter
            // and so needs manual readings.
            IsOpenDataInputPanel = !allCanCommunicate;
        }

        /// <summary>
        /// Reports whether every panel can be read automatically through a real, non-virtual
        /// multimeter. Returns false for a null or empty panel list and at the first panel without
        /// one. TDAP panels have no multimeter, so a single TDAP panel makes the result false. The
        /// data-wait loop in CalibratePointsForCurrentCycle uses this to decide whether an open
        /// input panel ends the wait.
        /// </summary>
        private bool IsAllCanCommunicate()
        {
            if (UUTTestPanels == null || UUTTestPanels.Count == 0)
                return false;

            for (int i = 0; i < UUTTestPanels.Count; i++)
            {
                var panel = UUTTestPanels[i] as ISO17025_PressureSensorTestPanelViewModel;
                if (panel.WorkingMultimeter == null || panel.WorkingMultimeter.CommInstance == null || panel.WorkingMultimeter.CommInstance.IsVirtualed)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Called when the start button launches a run. It calls the base for its preparation but
        /// always returns true, so the run goes ahead whatever the base reported.
        /// </summary>
        protected override bool BeforeCalibrationProcess()
        {
            base.BeforeCalibrationProcess();

            //由开始按键触发
            
            if (this.WorkingPressureMultiplexSwitch != null && !this.WorkingPressureMultiplexSwitch.CommInstance.IsVirtualed)
            {
                // With a real multiplex switch, each panel's collecting flag is cleared so no
                // panel starts the run marked as busy reading through the switch.
                foreach (ISO17025_PressureSensorTestPanelViewModel panel in UUTTestPanels)
                {
                    panel.IsCollectingData = false;
                }
            }

            return true;
        }
        /// <summary>
        /// Stroke of the pass being measured, Asc or Desc; set by CalibratePointsForCurrentCycle
        /// and raised for bindings.
        /// </summary>
        public Cal2.MetrologyBase.TestStroke CurrStroke
        {
            get
            {
                return _CurrStroke;
            }
            set
            {
                SetPropertyValue(ref _CurrStroke, value, "CurrStroke");
            }
        }
        /// <summary>
        /// Number of points in the current profile. A change also raises CanCalPreviousPoint and
        /// CanCalNextPoint, because the UI's step buttons depend on the point count.
        /// </summary>
        public int PointCount
        {
            get { return _PointCount; }
            set
            {
                if (SetPropertyValue(ref _PointCount, value, "PointCount"))
                {
                    RaisePropertyChanged("CanCalPreviousPoint");
                    RaisePropertyChanged("CanCalNextPoint");
                }
            }
        }
        /// <summary>
        /// A run starts on the ascending stroke until CalibratePointsForCurrentCycle sets the
        /// stroke for each pass.
        /// </summary>
        private Cal2.MetrologyBase.TestStroke _CurrStroke = Cal2.MetrologyBase.TestStroke.Asc;
        private int _PointCount = 0;
        #region 用于跳点
        /// <summary>
        /// Updated inside the point loop as each point is entered; the property below only exposes
        /// it while a run is active.
        /// </summary>
        private bool _CanCalPreviousPoint = false;
        /// <summary>
        /// Enables the "previous point" command only while calibrating, over-pressuring or
        /// collecting data; in any other status it is false whatever the stored flag says.
        /// </summary>
        public override bool CanCalPreviousPoint
        {
            get
            {
                if (ProgramStatus == TestProgramStatus.Calibrating || ProgramStatus == TestProgramStatus.OverPressure || ProgramStatus == TestProgramStatus.CollectingData)
                    return _CanCalPreviousPoint;

                return false;
            }
        }

        /// <summary>
        /// Set per point in the point loop. For the ascending stroke it is true whenever setIndex
        /// is below the point count.
        /// </summary>
        private bool _CanCalNextPoint;
        
        /// <summary>
        /// Besides the active-status check, the "next point" command needs a profile holding at
        /// least two points, since with a single point there is nothing to step to.
        /// </summary>
        public override bool CanCalNextPoint
        {
            get
            {
                if (ProgramStatus == TestProgramStatus.Calibrating || ProgramStatus == TestProgramStatus.OverPressure || ProgramStatus == TestProgramStatus.CollectingData)
                {
                    if (CalibrationProfile == null || CalibrationProfile.Points == null || CalibrationProfile.Points.Count < 2)
                        return false;
                    return _CanCalNextPoint;
                }
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Created in CalibrationProcess only when TDAP scanning is supported. It is started when a
        /// point's data collection begins and stopped after the point is saved, so it is null when
        /// TDAP is off.
        /// </summary>
        protected System.Timers.Timer updateUUTLiveDataValidityTimerThread = null;
        /// <summary>
        /// Moment from which TDAP live data counts as fresh. It is reset to the current time at the
        /// start of each point's collection, so readings received before that point started are
        /// ignored.
        /// </summary>
        private DateTime liveDataLimitTime;

        /// <summary>
        /// 校准流程
        /// </summary>
        public override void CalibrationProcess()
        {
            // Any exception ends the run. It is logged only if the run had not already reached
            // Finished, Stopped or Stopping, and the finally block always clears the input panel
            // and the controller state.
            try
            {
                // Set before the loops so the status checks and the CanCal properties see an
                // active run from the start.
                ProgramStatus = TestProgramStatus.Calibrating;

                // The timer fires every 100 ms once started. Only the Elapsed handler is attached
                // here; starting waits until a point enters data collection.
                if (IsSupportScanTDAPDevice)
                {
                    updateUUTLiveDataValidityTimerThread = new System.Timers.Timer(100);
                    updateUUTLiveDataValidityTimerThread.Elapsed += UpdateUUTLiveDataValidityTimerThread_Elapsed; ;
                }

                // Clears the timing of every panel's test data so a restarted run does not show
                // dates or elapsed times from an earlier run.
                for (int i = 0; i < UUTTestPanels.Count; i++)
                {
                    ISO17025_PressureSensor_TestData td = this.UUTTestPanels[i].UUTTestData as ISO17025_PressureSensor_TestData;
                    td.StartTestDate = DateTime.Now;
                    td.FinishTestDate = null;

                    // All is used only to visit each element: both lambdas return true, so every
                    // set-point result and every per-cycle entry is reached.
                    td.SetPointResult.All(spFinalResult =>
                    {
                        spFinalResult.SetPointDataList.All(spData =>
                        {
                            // Clears the finish date of the set-point result (once per cycle
                            // entry) and the start date and elapsed-time text of each cycle entry.
                            spFinalResult.FinishTestDate = null;
                            spData.StartTestDate = null;

                            spData.TestElapsedTime = "";
                            return true;
                        });
                        return true;
                    });
                }

                var profile = CalibrationProfile;

                // Copied into CycleCount and PointCount so the UI and the step commands see the
                // profile's size before the first point is set.
                CycleCount = profile.Cycles;
                PointCount = profile.Points.Count;
                
                // One pass per cycle. The pause and stop checks before and after each cycle let a
                // pause hold between cycles and a stop end the run without calculating results.
                for (int cycleIdx = 0; cycleIdx < CycleCount; cycleIdx++)
                {
                    if (ProgramStatus == TestProgramStatus.Pausing)
                    {
                        SetPauseStatus();
                    }
                    if (ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return;
                    }

                    // CycleIndex is 1-based for display. Data lookups use CycleIndex - 1; for
                    // example, cycle 2 reads entry [1] of each set-point result.
                    CycleIndex = cycleIdx + 1;
                    // No point is active until the point loop computes PointIndex for its first
                    // point.
                    PointIndex = -1;

                    // One-way profiles measure every point in a single ascending range;
                    // CalibratePointsForCurrentCycle then also uses only the Asc stroke.
                    if (profile.DivisionMethod == CalibrationPointDivisionMethod.OneWay)
                    {
                        CalibratePointsForCurrentCycle(0, profile.Points.Count - 1);
                    }
                    else //全程
                    {
                        //负压部分
                        if (profile.Range.RangeType == PressureRangeType.Negative && profile.isPointsInAscOrder() && profile.NegativeSetPointNumber > 1)
                        {
                            // Negative ranges with ascending points and more than one negative
                            // point are split into two calls. With NegativeSetPointNumber = 3 and
                            // 7 points, the first call covers indexes 1 down to 0 with isNegative
                            // set, and the second covers indexes 2 up to 6. Each call runs its own
                            // Asc and Desc strokes.
                            CalibratePointsForCurrentCycle(profile.NegativeSetPointNumber - 2, 0, true); //跳过0
                            CalibratePointsForCurrentCycle(profile.NegativeSetPointNumber - 1, profile.Points.Count - 1);
                        }
                        else
                        {
                            //正常 0->100%
                            CalibratePointsForCurrentCycle(0, profile.Points.Count - 1);
                        }
                    }

                    if (ProgramStatus == TestProgramStatus.Pausing)
                    {
                        SetPauseStatus();
                    }
                    if (ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return;
                    }
                }

                // Computes each panel's overall results once every cycle has finished.
                foreach (var panel in this.UUTTestPanels)
                {
                    ISO17025_PressureSensor_TestData td = panel.UUTTestData as ISO17025_PressureSensor_TestData;
                    td.Calculate();
                }

                // A second pass picks the calculation that fits the data: full Calculate when
                // IsValidData holds, otherwise CalculateSensorError when only the sensor data is
                // valid, with a fresh StringBuilder whose content is not used here. In both cases
                // the finish date is stamped, which marks the data for saving.
                for (int panelIndex = 0; panelIndex < UUTTestPanels.Count; panelIndex++)
                {
                    ISO17025_PressureSensor_TestData testData = this.UUTTestPanels[panelIndex].UUTTestData as ISO17025_PressureSensor_TestData;
                    if (testData.IsValidData())
                        testData.Calculate();
                    else if (testData.IsValidSensorData())
                        testData.CalculateSensorError(new StringBuilder());

                    testData.FinishTestDate = DateTime.Now; //保存
                }

                // Reached only when no stop interrupted the loops; a stop returns earlier and
                // leaves the status to the stop handling.
                ProgramStatus = TestProgramStatus.Finished;

            }
            catch (Exception e)
            {
                // Exceptions raised while the run is finishing or being stopped are expected and
                // are not logged.
                if (ProgramStatus != TestProgramStatus.Finished && ProgramStatus != TestProgramStatus.Stopped
                        && ProgramStatus != TestProgramStatus.Stopping
                        )
                {
                    Cal2Logger.Instance.Exception(e);
                }
            }
            finally
            {
                // Runs on every exit path, including return on stop, so the input panel is closed,
                // the cached controller reading is dropped and both controller indicators read
                // false.
                this.IsOpenDataInputPanel = false;
                this.RealControllerValue = null;
                PressureControllerControlState = PressureControllerStableState = false;
            }
        }

        //跳过同时复测
        private void CalibratePointsForCurrentCycle(int startPointIndex, int endpointIndex, bool isNegative = false)
        {
            // Measures the points from startPointIndex to endpointIndex for the current cycle,
            // once per stroke (Asc only for one-way profiles, Asc then Desc otherwise). For each
            // point it sets pressure, waits for stability, collects every panel's reading and
            // stores it into the matching ascending or descending field. The index bookkeeping
            // below lets Pausing and RedoCalCurrentPoint repeat a point and CalPreviousPoint step
            // back one point. isNegative selects which over-pressure flag applies to the first
            // descending point.
            if (ProgramStatus == TestProgramStatus.Pausing)
            {
                SetPauseStatus();
            }
            if (ProgramStatus == TestProgramStatus.Stopping)
            {
                return;
            }
            var profile = this.CalibrationProfile;
            // GetPoints takes the index range in either direction; a null result ends this call
            // without measuring anything.
            var points = profile.GetPoints(startPointIndex, endpointIndex); //最好是获得原始压力点
            if (points == null)
                return;

            // Round-trip profiles measure ascending then descending. The descending pass walks the
            // same list from its last entry back to its first.
            TestStroke[] strokes;
            if (profile.DivisionMethod == CalibrationPointDivisionMethod.OneWay)
            {
                strokes = new TestStroke[] { TestStroke.Asc };
            }
            else
            {
                strokes = new TestStroke[] { TestStroke.Asc, TestStroke.Desc };
            }


            for (int strokeIdx = 0; strokeIdx < strokes.Length; strokeIdx++)
            {
                TestStroke currStroke = strokes[strokeIdx];
                CurrStroke = currStroke;

                // setCountIndex counts how many points of this stroke have been entered, while
                // setIndex is the position in points. Asc starts at -1 and Desc at points.Count so
                // the first increment or decrement lands on the first or last entry.
                int setCountIndex = 0;
                int setIndex = -1;
                if (currStroke == TestStroke.Desc)
                {
                    setIndex = points.Count;
                }

                // Pre-increments the counter and runs while it is at most points.Count. With 5
                // points, setCountIndex takes the values 1 to 5. The redo and back-step branches
                // lower it again to add extra passes.
                while (!((++setCountIndex) > points.Count))
                {
                    if (currStroke == TestStroke.Asc)
                    {
                        setIndex++;

                        // For ascending, a previous point exists once past index 0; the next-point
                        // flag is true for every valid index.
                        _CanCalPreviousPoint = (setIndex) > 0;
                        _CanCalNextPoint = (setIndex) < (points.Count);
                    }
                    else
                    {
                        // When descending data is defined to equal ascending, the whole descending
                        // pass is skipped; the ascending save below already copied values into the
                        // descending fields.
                        if (DefaultDescEqualAsc)
                        {
                            //未设定跳过下行标志，下行同上行数据
                            break;
                        }
                        else
                        {
                            // For descending, index 0 is the last point, so "previous" means a
                            // higher index. At setIndex = Count - 1 there is no previous point.
                            setIndex--;
                            _CanCalPreviousPoint = (setIndex) < (points.Count - 1);
                            _CanCalNextPoint = (setIndex) >= 0;
                        }
                    }
                    // Maps the position in points to the profile's point index. For a reversed
                    // range 1 to 0, setIndex 0 gives PointIndex 1 and setIndex 1 gives 0. For the
                    // range 2 to 6, setIndex 0 gives PointIndex 2.
                    PointIndex = (startPointIndex > endpointIndex) ? (startPointIndex - setIndex) : (setIndex + startPointIndex);

                    //设定跳过下行标志，复制其上行数据,判断完全程循环的标志是否正常
                    if (currStroke == TestStroke.Desc && setCountIndex == 1 && (!profile.IsOverPressure && !profile.IsComRange || (profile.IsComRange && (!profile.IsOverPressure2 && isNegative || !profile.IsOverPressure && !isNegative))) && !(ProgramStatus == TestProgramStatus.CalPreviousPoint))
                    {
                        // The first descending point (the top of the range) is not measured again
                        // when no over-pressure step applies: a plain range without over-pressure,
                        // or a compound range whose negative part lacks IsOverPressure2 or whose
                        // positive part lacks IsOverPressure. Its ascending reference and UUT
                        // values are copied into the descending fields and recalculated. A
                        // CalPreviousPoint request forces a real measurement instead.
                        foreach (var panel in UUTTestPanels)
                        {
                            
                            // GetSetPointData(CycleIndex - 1) returns the entry of the current
                            // cycle for this point, the same entry the ascending pass filled.
                            RoundTripPressureSensorSetPointData spgData = (panel.UUTTestData as ISO17025_PressureSensor_TestData).SetPointResult[PointIndex].GetSetPointData(CycleIndex - 1);//下行数据
                            
                            //将上行检定信息复制一份到下行，切确保下行不需要进行压力点分配
                            //参考数据
                            spgData.DescRefValue = spgData.AscRefValue;
                            // The copied values are re-rounded with the test data's reference and
                            // UUT digit counts so the descending strings match their display
                            // format.
                            spgData.DescRefValueString = DecimalDigitsRound.Round(spgData.DescRefValue, spgData.TestData.ReferenceDecimalDigits);

                            //DUT
                            spgData.DescUUTValue = spgData.AscUUTValue;
                            spgData.DescUUTValueString = DecimalDigitsRound.Round(spgData.DescUUTValue, spgData.TestData.UUTDecimalDigits);

                            // AssignmentData runs before Calculate so the calculation works on the
                            // values just copied; RefreshGraph then draws the updated point.
                            spgData.AssignmentData();
                            spgData.Calculate();

                            panel.RefreshGraph();
                            spgData.FinishTestDate = DateTime.Now;
                        }
                    }
                    else
                    {

                        //反映停止条件
                        if (ProgramStatus == TestProgramStatus.Pausing)
                        {
                            // A pause holds here before the next point starts; a stop returns from
                            // this method, and CalibrationProcess then ends at its next stop
                            // check.
                            SetPauseStatus();
                        }
                        if (ProgramStatus == TestProgramStatus.Stopping)
                        {
                            return;//对应for循环所在的方法
                        }

                        //准备检定压力点
                        if (!CalibrationProfile.IsReferenceJudgeStable)
                        {
                            // Decides whether the input panel can close before measuring. With
                            // stability judged by the controller, a real controller is enough.
                            // Without one, a real reference closes it only if every panel also has
                            // a real multimeter, so no value would need typing.
                            if (this.WorkingPressureController != null && this.WorkingPressureController.CommInstance != null
                                && !this.WorkingPressureController.CommInstance.IsVirtualed)
                            {
                                IsOpenDataInputPanel = false;
                            }
                            else if (WorkingReference != null && WorkingReference.CommInstance != null
                                && !WorkingReference.CommInstance.IsVirtualed)
                            {
                                //如果是检定则不需要输入标称压力值
                                bool isCommNormal = true;
                                // Stops at the first panel without a real multimeter; that panel
                                // still needs manual entry, so the input panel stays as it is.
                                for (int i = 0; i < UUTTestPanels.Count; i++)
                                {
                                    var panel = UUTTestPanels[i] as ISO17025_PressureSensorTestPanelViewModel;
                                    if (panel.WorkingMultimeter == null || panel.WorkingMultimeter.CommInstance == null || panel.WorkingMultimeter.CommInstance.IsVirtualed)
                                    {
                                        isCommNormal = false;
                                        break;
                                    }
                                }
                                if (isCommNormal)
                                    IsOpenDataInputPanel = false;
                            }
                        }
                        else
                        {
                            if (WorkingReference != null && WorkingReference.CommInstance != null
                                && !WorkingReference.CommInstance.IsVirtualed)
                            {
                                // With stability judged by the reference, a real reference device
                                // is enough to close the input panel.
                                IsOpenDataInputPanel = false;
                            }
                        }

                        //进入稳定计算状态
                        //stage 1
                        ProgramStatus = TestProgramStatus.Calibrating;

                        // set point
                        this.CurrentSetPoint = points[setIndex];
                        // The manual control target is the set point plus
                        // ManualControlPressureDiff; for example a set point of 10 and a
                        // difference of 0.5 give 10.5.
                        this.ManualControlPressureValue = this.CurrentSetPoint.SetPoint + ManualControlPressureDiff;
                        IsShowManualControlPressurePanel = false;

                        testPointCount = 0;
                        //手动调节压力控制器
                        for (int i = 0; i < this.UUTTestPanels.Count; i++)
                        {
                            // Every panel starts the point unconfirmed. Non-TDAP panels are seeded
                            // with the nominal set point as their UUT value; TDAP panels keep what
                            // their live-data events wrote.
                            UUTTestPanels[i].IsConfirmUUTValue = false;
                            if (UUTTestPanels[i].IsTDAPDevice) continue; //tdap设备属性无需设置
                            UUTTestPanels[i].UUTValue = this.CurrentSetPoint.SetPoint;
                            Cal2Logger.Instance.Debug(string.Format("{0}={1}", i, UUTTestPanels[i].UUTValue));
                        }

                        #region 多路转换器
                        for (int i = 0; i < UUTTestPanels.Count; i++)
                        {
                            ISO17025_PressureSensor_TestData td = (this.UUTTestPanels[i].UUTTestData as ISO17025_PressureSensor_TestData);

                            // Binds each panel to the entry of this point and cycle, indexed
                            // [PointIndex][CycleIndex - 1].
                            this.UUTTestPanels[i].SelectedPressureSetPointData = td.SetPointResult[PointIndex][CycleIndex - 1];
                            // Only the ascending stroke stamps a new start time and clears the
                            // finish time, so the descending stroke keeps the ascending start time
                            // of the same entry.
                            if (currStroke == TestStroke.Asc)//每个压力点开始点记录时间
                            {
                                this.UUTTestPanels[i].SelectedPressureSetPointData.StartTestDate = DateTime.Now;
                                this.UUTTestPanels[i].SelectedPressureSetPointData.FinishTestDate = null;

                            }

                        }

                        #endregion
                        // Picks the devices that serve this set point before the pressure is set.
                        GetWorkingSolutionDevice(CurrentSetPoint);

                        // With a virtual reference nothing is read, so the nominal set point
                        // becomes the reference pressure.
                        if (WorkingReference != null && WorkingReference.CommInstance != null
                           && WorkingReference.CommInstance.IsVirtualed)
                        {
                            RealReferencePressure = new Pressure(this.CurrentSetPoint.SetPoint, this.CurrentSetPoint.Unit);
                        }

                        // The set point is built in the profile range's unit. A Skip result moves
                        // on to the next point without measuring this one; an Error result ends
                        // the whole stroke loop by returning.
                        var p = new Pressure(CurrentSetPoint.SetPoint, CalibrationProfile.Range.Unit.Name);
                        var controlState = ExecuteControlPressure(p, 200);
                        if (controlState == ControlPressureStatus.Skip)//当前压力点跳过
                            continue;
                        else if (controlState == ControlPressureStatus.Error)
                            return;
                        //计算公差范围，对上下限进行比较，取较小范围为检定判断依据
                        double toleranceAbsLower = double.NaN;
                        double toleranceAbsUpper = double.NaN;
                        // Collects the smallest and largest tolerance of all panels at this set
                        // point. For tolerances 0.02 and 0.05, the lower bound is 0.02 and the
                        // upper bound is 0.05. The upper one decides when the reference is close
                        // enough to the set point; the lower one sets the stability threshold.
                        // With no panels both stay NaN.
                        for (int i = 0; i < UUTTestPanels.Count; i++)
                        {
                            PressureSensorInfo spInfo = UUTTestPanels[i].UUTInfo as PressureSensorInfo;
                            double v = spInfo.GetTolerance(CurrentSetPoint.SetPoint, CurrentSetPoint.SetPoint);
                            if (double.IsNaN(toleranceAbsLower) || toleranceAbsLower > v)
                                toleranceAbsLower = v;
                            if (double.IsNaN(toleranceAbsUpper) || toleranceAbsUpper < v)
                                toleranceAbsUpper = v;
                        }
                        // Set when stability is lost during the settling delay; the enclosing
                        // do-while then repeats the whole stability wait.
                        bool isWaitRepaired = false;
                        //A - 检定判断检测装置或标准器的稳定度
                        //检定判断基准器数据点再判断被检表数据点
                        do
                        {
                            // Controller-judged mode: wait until the real controller reports
                            // stable on at least three checks in a row. Any unstable reading
                            // resets the count, so stable, stable, unstable, stable, stable,
                            // stable needs six checks. A virtual controller skips this wait
                            // entirely.
                            if (!CalibrationProfile.IsReferenceJudgeStable)//将被检表的稳定性判断作为参考依据
                            {
                                if (this.WorkingPressureController != null && this.WorkingPressureController.CommInstance != null
                                   && !this.WorkingPressureController.CommInstance.IsVirtualed)
                                {
                                    int stableCount = 0;
                                    do
                                    {
                                        if (ProgramStatus == TestProgramStatus.Stopping)
                                        {
                                            return;
                                        }
                                        // These statuses leave the wait so that the code after the
                                        // loop can handle pause, redo, back-step, collection or
                                        // next-point requests.
                                        if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint || ProgramStatus == TestProgramStatus.CalPreviousPoint || ProgramStatus == TestProgramStatus.CollectingData || ProgramStatus == TestProgramStatus.CalNextPoint)
                                            break;

                                        DispatcherSleeper.Sleep(0.1);
                                        //1判断当前压力控制器测量结果的稳定性
                                        if (RealControllerValue != null
                                            && !RealControllerValue.IsFault)
                                        {
                                            // Entering control mode sets the control indicator;
                                            // the stable indicator follows the controller reading
                                            // on every check.
                                            if (RealControllerValue.ControlMode == PressureControlMode.Control
                                                || RealControllerValue.ControlMode == PressureControlMode.Control)
                                            {
                                                this.PressureControllerControlState = true;
                                            }

                                            if (!RealControllerValue.StableState)
                                                stableCount = 0;
                                            else
                                                stableCount++;
                                            this.PressureControllerStableState = RealControllerValue.StableState;
                                        }

                                    } while (RealControllerValue == null || !RealControllerValue.StableState || stableCount < 3);
                                }
                            }
                            else
                            {
                                // Reference-judged mode runs in two stages: first wait until the
                                // reference pressure is within the largest tolerance of the set
                                // point, then feed a DataCollector until IsStableByReferenceJudge
                                // reports stable. Only a real reference enters this path.
                                if (WorkingReference != null && WorkingReference.CommInstance != null
                                    && !WorkingReference.CommInstance.IsVirtualed)
                                {
                                    while (true)
                                    {
                                        if (ProgramStatus == TestProgramStatus.Stopping)
                                        {
                                            return;
                                        }
                                        if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint || ProgramStatus == TestProgramStatus.CalPreviousPoint || ProgramStatus == TestProgramStatus.CollectingData || ProgramStatus == TestProgramStatus.CalNextPoint)
                                            break;

                                        DispatcherSleeper.Sleep(0.1);
                                        if (RealControllerValue != null
                                            && !RealControllerValue.IsFault)
                                        {
                                            if (RealControllerValue.ControlMode == PressureControlMode.Control
                                                || RealControllerValue.ControlMode == PressureControlMode.Control)
                                            {
                                                this.PressureControllerControlState = true;
                                            }
                                            this.PressureControllerStableState = false; //当判断条件不足时置false。那么自动退出整个判断，将稳定性判断交由基准器来实现
                                        }
                                        //1判断当前基准压力值测量结果的稳定性
                                        if (RealControllerValue != null && IsReferencePressureCloseToCurrentSetPoint(toleranceAbsUpper))
                                            break;

                                    }

                                    // The stability threshold is the smallest tolerance divided by
                                    // the profile's Stability factor, bounded by the profile's
                                    // count and time capacities. For example, tolerance 0.02 with
                                    // Stability 4 gives 0.005, and LimitTimeCapacity 30 gives a
                                    // 30-second window.
                                    BalanceInstance = new DataCollector(toleranceAbsLower / CalibrationProfile.Stability, CalibrationProfile.LimitCountCapacity, new TimeSpan(0, 0, CalibrationProfile.LimitTimeCapacity));
                                    while (true)
                                    {
                                        if (ProgramStatus == TestProgramStatus.Stopping)
                                        {
                                            return;
                                        }
                                        if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint || ProgramStatus == TestProgramStatus.CalPreviousPoint || ProgramStatus == TestProgramStatus.CollectingData || ProgramStatus == TestProgramStatus.CalNextPoint)
                                            break;
                                        DispatcherSleeper.Sleep(0.1);
                                        if (RealControllerValue != null
                                            && !RealControllerValue.IsFault)
                                        {
                                            if (RealControllerValue.ControlMode == PressureControlMode.Control
                                                || RealControllerValue.ControlMode == PressureControlMode.Control)
                                            {
                                                this.PressureControllerControlState = true;
                                            }
                                            // The stable indicator comes from the reference judge
                                            // here, not from the controller's own flag.
                                            this.PressureControllerStableState = IsStableByReferenceJudge(toleranceAbsLower);
                                        }
                                        if (RealControllerValue != null && PressureControllerStableState)
                                            break;

                                    }
                                }
                            }
                            //2B - 采集数据采用自身稳定性计算（已集成）

                            isWaitRepaired = false;
                            // Controller-judged mode also waits DelayAfterStablity seconds after
                            // stability. If the controller loses stability during that delay,
                            // isWaitRepaired restarts the stability wait. A zero or negative delay
                            // only yields and pumps the dispatcher once.
                            if (this.PressureControllerStableState)
                            {
                                if (!CalibrationProfile.IsReferenceJudgeStable)
                                {
                                    if (GlobalParam.Instance.DelayAfterStablity <= 0)
                                    {
                                        Thread.Sleep(0);
                                        Dispatcher.CurrentDispatcher.DoEvents();
                                    }
                                    else
                                    {
                                        // Counts the elapsed time from when the delay started. For
                                        // DelayAfterStablity = 2, the loop runs in roughly 30 ms
                                        // steps until 2 seconds have passed.
                                        DateTime prevReadingTime = DateTime.Now;
                                        TimeSpan readingInterval;
                                        do
                                        {
                                            if (ProgramStatus == TestProgramStatus.Stopping)
                                                return;
                                            if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint || ProgramStatus == TestProgramStatus.CalPreviousPoint || ProgramStatus == TestProgramStatus.CollectingData || ProgramStatus == TestProgramStatus.CalNextPoint)
                                                break;

                                            Thread.Sleep(0);
                                            Thread.Sleep(30);
                                            Dispatcher.CurrentDispatcher.DoEvents();
                                            if (!RealControllerValue.StableState)//重新判稳
                                            {
                                                isWaitRepaired = true;
                                                PressureControllerStableState = RealControllerValue.StableState;
                                                break;
                                            }

                                            // 计算读取时间间隔.
                                            readingInterval = DateTime.Now - prevReadingTime;
                                        } while (readingInterval.TotalSeconds < GlobalParam.Instance.DelayAfterStablity); //如果检定后压力还没稳定则重检当前点
                                    }
                                }
                            }
                            else
                            {
                                // When stability was not reached, this loop waits until manual
                                // entry can take over: the input panel is open while every panel
                                // is readable, or the judging device (controller or reference) is
                                // absent or virtual. It re-checks about every 0.2 dispatcher-sleep
                                // units.
                                while (true)
                                {
                                    if (ProgramStatus == TestProgramStatus.Stopping)
                                        return;

                                    if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint || ProgramStatus == TestProgramStatus.CalPreviousPoint || ProgramStatus == TestProgramStatus.CollectingData || ProgramStatus == TestProgramStatus.CalNextPoint)
                                        break;

                                    if (IsAllCanCommunicate())
                                    {
                                        if (IsOpenDataInputPanel)
                                            break;
                                    }
                                    else if (!CalibrationProfile.IsReferenceJudgeStable)
                                    {
                                        if (WorkingPressureController == null || WorkingPressureController.CommInstance == null || WorkingPressureController.CommInstance.IsVirtualed)
                                            break;
                                    }
                                    else
                                    {
                                        if (WorkingReference == null || WorkingReference.CommInstance == null || WorkingReference.CommInstance.IsVirtualed)
                                            break;

                                    }
                                    DispatcherSleeper.Sleep(0.2);
                                }
                            }
                        } while (isWaitRepaired);
                        if (ProgramStatus == TestProgramStatus.Stopping)
                        {
                            return;
                        }

                        // Pausing or redo repeats this point. Undoing setIndex and setCountIndex
                        // makes the loop's next step land on the same point again; for example,
                        // ascending setIndex 2 becomes 1 and is incremented back to 2.
                        if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)   //当前压力点的复测
                        {
                            if (currStroke == TestStroke.Asc)
                                setIndex--;
                            else
                                setIndex++;

                            setCountIndex--;
                        }
                        else
                        {
                            // Stepping back before collection: ascending setIndex 3 drops to 1 and
                            // the next increment lands on 2. setCountIndex also drops by 2 and
                            // then gains 1, giving one extra pass. At the first point of the
                            // stroke nothing moves and the current point is measured.
                            if (ProgramStatus == TestProgramStatus.CalPreviousPoint)
                            {
                                if (currStroke == TestStroke.Asc)
                                {
                                    if (setIndex > 0)
                                    {
                                        setIndex -= 2;
                                        setCountIndex -= 2;
                                        continue;
                                    }
                                }
                                else
                                {
                                    if (setIndex < points.Count - 1)
                                    {
                                        setIndex += 2;
                                        setCountIndex -= 2;
                                        continue;
                                    }
                                }
                            }

                            // The confirmations are cleared unless collection was already under
                            // way, so readings confirmed before a collection request are kept.
                            if (ProgramStatus != TestProgramStatus.CollectingData)
                            {
                                for (int i = 0; i < this.UUTTestPanels.Count; i++)
                                {
                                    UUTTestPanels[i].IsConfirmUUTValue = false;
                                }
                            }
                            // The next-point request is captured before the status is overwritten
                            // with CollectingData, so the multiplex branch below can confirm
                            // readings instead of reading through the switch.
                            bool isGoNextPoint = ProgramStatus == TestProgramStatus.CalNextPoint;
                            ProgramStatus = TestProgramStatus.CollectingData;

                            //下行零点进行清零
                            if (currStroke == TestStroke.Desc && CurrentSetPoint != null && CurrentSetPoint.SetPoint == 0d)
                            {
                                // At a descending zero set point, the zero wait runs before
                                // readings are taken.
                                IsZero();
                            }

                            //读取数据
                            bool isCollectDataFinish = true;
                            // Prepares each non-TDAP panel for collection. A multiplex switch
                            // reads the panel through its channel here. Panels with a valid
                            // multimeter are confirmed; the others get the expected EMF for the
                            // set point and leave the round unfinished so the input panel opens.
                            for (int panelIndex = 0; panelIndex < this.UUTTestPanels.Count; panelIndex++)
                            {
                                ISO17025_PressureSensorTestPanelViewModel panel = this.UUTTestPanels[panelIndex] as ISO17025_PressureSensorTestPanelViewModel;
                                RoundTripPressureSensorSetPointData spgData = (this.UUTTestPanels[panelIndex].UUTTestData as ISO17025_PressureSensor_TestData).SetPointResult[PointIndex][CycleIndex - 1];
                                // TDAP panels get their values from live-data events and are
                                // confirmed by the validity timer.
                                if (this.UUTTestPanels[panelIndex].IsTDAPDevice)
                                    continue;

                                //多路转换器下需要使用多路选择模型去选择被检表的通道
                                if (EnabledPressureMultiplexSwitch_MoreThenOneUUT || IsShowPressureMultiplexSwitchPanel)
                                {
                                    if (!isGoNextPoint)
                                        ReadPressureMultiplexSwitchUUTData(panel, spgData, currStroke);
                                    else
                                        GoNextPointConfirmDataInput(currStroke);
                                }

                                if (panel.IsValidMultimeter)
                                {
                                    panel.IsConfirmUUTValue = true;
                                }
                                else
                                {
                                    // The expected output for the nominal set point is placed as a
                                    // starting value for manual entry.
                                    panel.UUTValue = (panel.UUTInfo as PressureSensorInfo).PressureToEMF(CurrentSetPoint.SetPoint);
                                    panel.IsConfirmUUTValue = false;
                                    isCollectDataFinish = false;
                                }
                                // With a virtual reference, the first panel sets the shared
                                // reference pressure from the stored reference value of this
                                // stroke, or from the nominal set point if none is stored yet, so
                                // a repeated point shows the earlier reference.
                                if (currStroke == TestStroke.Asc)
                                {
                                    if (WorkingReference != null && WorkingReference.CommInstance != null && WorkingReference.CommInstance.IsVirtualed)
                                    {
                                        if (panelIndex == 0)
                                        {
                                            RealReferencePressure = double.IsNaN(spgData.AscRefValue) ? new Pressure(CurrentSetPoint.SetPoint, CurrentSetPoint.Unit) : new Pressure(spgData.AscRefValue, CurrentSetPoint.Unit);
                                        }
                                    }
                                    // A UUT value already stored for this stroke replaces the
                                    // seeded value; NaN means nothing is stored yet.
                                    if (!double.IsNaN(spgData.AscUUTValue))
                                        panel.UUTValue = (spgData.AscUUTValue);

                                }
                                else
                                {
                                    if (WorkingReference != null && WorkingReference.CommInstance != null && WorkingReference.CommInstance.IsVirtualed)
                                    {
                                        if (panelIndex == 0)
                                        {
                                            RealReferencePressure = double.IsNaN(spgData.DescRefValue) ? new Pressure(CurrentSetPoint.SetPoint, CurrentSetPoint.Unit) : new Pressure(spgData.DescRefValue, CurrentSetPoint.Unit);
                                        }
                                    }
                                    if (!double.IsNaN(spgData.DescUUTValue))
                                        panel.UUTValue = (spgData.DescUUTValue);
                                }
                            }

                            // Opens the manual input panel when any panel could not be read
                            // automatically.
                            if (!isCollectDataFinish)
                            {
                                InitDataInputPanel();
                                IsOpenDataInputPanel = true;
                            }

                            // Each TDAP panel starts invalid with a zero wait, and the freshness
                            // limit moves to now, so only live data received after collection
                            // starts can confirm a panel. The timer then re-checks them.
                            if (IsSupportScanTDAPDevice)
                            {
                                this.UUTTestPanels.Where(t => t.IsTDAPDevice).ForEach(t =>
                                {
                                    t.IsLiveDataValid = false; //初始化UUT有效性
                                    t.WaiteForTime = System.TimeSpan.Zero;
                                });
                                liveDataLimitTime = DateTime.Now; //初始化当前时间为上次进入校准流程时间
                                VerifyingLiveDataValidity = true; //开启检查数据有效性定时器
                                updateUUTLiveDataValidityTimerThread.Start();
                            }

                            // Waits until every panel is confirmed. CollectingData is absent from
                            // the break list, since it is the status set just before this loop.
                            // The stable indicator keeps updating from the controller or the
                            // reference judge while waiting.
                            while (true)
                            {
                                if (ProgramStatus == TestProgramStatus.Stopping)
                                    return;
                                if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint || ProgramStatus == TestProgramStatus.CalPreviousPoint || ProgramStatus == TestProgramStatus.CalNextPoint)
                                    break;

                                if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed)
                                {
                                    if (RealControllerValue != null && !RealControllerValue.IsFault)
                                    {
                                        if (RealControllerValue.ControlMode == PressureControlMode.Control)
                                        {
                                            PressureControllerControlState = true;
                                        }
                                    }
                                }

                                if (!CalibrationProfile.IsReferenceJudgeStable)
                                {
                                    if (RealControllerValue != null)
                                        PressureControllerStableState = RealControllerValue.StableState;
                                }
                                else
                                {
                                    if (BalanceInstance != null)
                                        PressureControllerStableState = IsStableByReferenceJudge(toleranceAbsLower);
                                }

                                DispatcherSleeper.Sleep(0.2);
                                // Each pass re-checks all panels and stops at the first
                                // unconfirmed one; with an empty panel list the wait ends at once.
                                isCollectDataFinish = true;
                                for (int i = 0; i < this.UUTTestPanels.Count; i++)
                                {
                                    if (!UUTTestPanels[i].IsConfirmUUTValue)
                                    {
                                        isCollectDataFinish = false;
                                        break;
                                    }
                                }
                                if (isCollectDataFinish)
                                    break;
                            }

                            //读取环境温湿度
                            GlobalDAO.GetEnvironmentRealInfo(CalibrationProfile);

                            // A pause or redo during collection repeats this point without saving,
                            // using the same index rollback as before the wait.
                            if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)   //当前压力点的复测,跳过数据的读取及保存
                            {
                                if (currStroke == TestStroke.Asc)
                                    setIndex--;
                                else
                                    setIndex++;

                                setCountIndex--;
                            }
                            else
                            {
                                // A next-point request confirms the current inputs through
                                // GoNextPointConfirmDataInput and then falls through to save this
                                // point.
                                if (ProgramStatus == TestProgramStatus.CalNextPoint)
                                {
                                    GoNextPointConfirmDataInput(currStroke);
                                }
                                else if (ProgramStatus == TestProgramStatus.CalPreviousPoint)
                                {
                                    if (currStroke == TestStroke.Asc)
                                    {
                                        if (setIndex > 0)
                                        {
                                            setIndex -= 2;
                                            setCountIndex -= 2;
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        // A back-step during collection steps back exactly as
                                        // before the wait and skips saving this point's data.
                                        if (setIndex < points.Count - 1)
                                        {
                                            setIndex += 2;
                                            setCountIndex -= 2;
                                            continue;
                                        }
                                    }
                                }

                                // Saves the current reference pressure and each panel's UUT value
                                // into the fields of this stroke, rounded to the test data's digit
                                // counts, then recalculates, redraws and stamps the finish time.
                                for (int panelIndex = 0; panelIndex < this.UUTTestPanels.Count; panelIndex++)
                                {

                                    RoundTripPressureSensorSetPointData spgData = (this.UUTTestPanels[panelIndex].UUTTestData as ISO17025_PressureSensor_TestData).SetPointResult[PointIndex][CycleIndex - 1];

                                    if (currStroke == TestStroke.Asc)
                                    {
                                        spgData.AscRefValue = RealReferencePressure.P;
                                        spgData.AscRefValueString = DecimalDigitsRound.Round(spgData.AscRefValue, spgData.TestData.ReferenceDecimalDigits);

                                        //被检表实测值
                                        spgData.AscUUTValue = this.UUTTestPanels[panelIndex].UUTValue;
                                        //设定数据有效位数
                                        spgData.AscUUTValueString = DecimalDigitsRound.Round(spgData.AscUUTValue, spgData.TestData.UUTDecimalDigits);
                                        // When descending equals ascending, the ascending values
                                        // and strings are also copied into the descending fields,
                                        // since the descending stroke will be skipped.
                                        if (DefaultDescEqualAsc)
                                        {
                                            //参考数据
                                            spgData.DescRefValue = spgData.AscRefValue;
                                            spgData.DescRefValueString = spgData.AscRefValueString;

                                            //被检表实测值
                                            spgData.DescUUTValue = spgData.AscUUTValue;
                                            //设定数据有效位数
                                            spgData.DescUUTValueString = spgData.AscUUTValueString;
                                        }


                                    }
                                    else
                                    {
                                        //参考数据
                                        spgData.DescRefValue = RealReferencePressure.P;
                                        spgData.DescRefValueString = DecimalDigitsRound.Round(spgData.DescRefValue, spgData.TestData.ReferenceDecimalDigits);

                                        //被检表实测值
                                        spgData.DescUUTValue = this.UUTTestPanels[panelIndex].UUTValue;
                                        //设定数据有效位数
                                        spgData.DescUUTValueString = DecimalDigitsRound.Round(spgData.DescUUTValue, spgData.TestData.UUTDecimalDigits);
                                    }

                                    // AssignmentData has to run before Calculate, which works on
                                    // the assigned values.
                                    spgData.AssignmentData();

                                    spgData.Calculate();

                                    this.UUTTestPanels[panelIndex].RefreshGraph();

                                    //更新本次结束时间
                                    spgData.FinishTestDate = DateTime.Now;

                                }

                                // The TDAP check ends once the point is saved; the next point
                                // restarts it with a new limit time.
                                if (updateUUTLiveDataValidityTimerThread != null)
                                {
                                    //停止更新UUT数据有效性
                                    updateUUTLiveDataValidityTimerThread.Stop();
                                    VerifyingLiveDataValidity = false;
                                }

                                // In round-trip profiles the profile can require an over-pressure
                                // step after an ascending point, decided by
                                // RequiredExecuteOverPressureOfJJG for the current PointIndex.
                                if (currStroke == TestStroke.Asc && profile.DivisionMethod != CalibrationPointDivisionMethod.OneWay)
                                {
                                    if (profile.RequiredExecuteOverPressureOfJJG(this.PointIndex))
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
        /// Confirms the current readings for the user's next-point request. With a multi-UUT
        /// multiplex switch, each panel gets the nominal reference and its expected EMF and is
        /// confirmed only if its multimeter is valid. Other panels with a valid multimeter are
        /// confirmed, and non-TDAP panels without one get the expected EMF. ConfirmDataInput(true)
        /// then applies the inputs.
        /// </summary>
        private void GoNextPointConfirmDataInput(TestStroke currStroke)
        {
            for (int i = 0; i < UUTTestPanels.Count; i++)
            {
                var panel = UUTTestPanels[i] as ISO17025_PressureSensorTestPanelViewModel;

                if (EnabledPressureMultiplexSwitch_MoreThenOneUUT)
                {
                    if (panel.IsValidMultimeter)
                    {
                        panel.RefValue = CurrentSetPoint.SetPoint;
                        panel.UUTValue = (panel.UUTInfo as PressureSensorInfo).PressureToEMF(CurrentSetPoint.SetPoint);
                        panel.IsConfirmUUTValue = true;
                    }
                    else
                    {
                        panel.RefValue = CurrentSetPoint.SetPoint;
                        panel.UUTValue = (panel.UUTInfo as PressureSensorInfo).PressureToEMF(CurrentSetPoint.SetPoint);
                    }
                }
                else if (panel.UUTInfo.IsTDAPDevice)
                {
                    if (panel.IsValidMultimeter)
                        panel.IsConfirmUUTValue = true;
                }
                else
                {
                    if (panel.IsValidMultimeter)
                        panel.IsConfirmUUTValue = true;
                    else
                        panel.UUTValue = (panel.UUTInfo as PressureSensorInfo).PressureToEMF(CurrentSetPoint.SetPoint);
                }
            }
            ConfirmDataInput(true);
        }

        /// <summary>
        /// 设置当前工作通道号
        /// </summary>
        /// <param name="number">通道号:通道从1开始</param>
        /// <returns>设置本次多路的通道号是否成功</returns>
        private bool SetCurrentChannelNum(int number)
        {
            // Channels are numbered from 1. With 8 channels, 0 and 9 are rejected before any
            // device call. In test mode every in-range channel succeeds without touching the
            // switch; otherwise the switch's SetChannel result is returned.
            if (1 > number || number > PressureMultiplexSwitchChannelNums){
                return false;
            }
            if (SystemTestDevice.IsTestMode)
                return true;

            return (WorkingPressureMultiplexSwitch.CommInstance as IPressureSwitchOfSetChannel).SetChannel(number, 0);

        }

        /// <summary>
        /// 读取被检表的实时数据
        /// </summary>
        public override void ReadUUTLiveData()
        {
            // A configured parallel collector takes precedence; without one, panels are read
            // through their multimeters.
            if (WorkingParallelCollector != null)
            {
                ReadParallelCollectorUUTLiveData();
            }
            else
            {
                ReadMultimeterUUTLiveData();
            }
        }

        /// <summary>
        /// 读取被检表的实时数据
        /// </summary>
        public override void ReadParallelCollectorUUTLiveData()
        {
            // Polling loop that updates panels from the parallel collector about every 100 ms. It
            // returns once the status is Finished, Stopping or Stopped, or on a thread abort or
            // UserException; other exceptions are logged unless the run is ending and the loop
            // continues.
            while (true)
            {
                if (
                    !(ProgramStatus != TestProgramStatus.Finished && ProgramStatus != TestProgramStatus.Stopping)
                    || ProgramStatus == TestProgramStatus.Stopped)
                    return;
                Thread.Sleep(100);
                try
                {
                    // Readings are taken only when there is a target to compare against: manual
                    // adjustment, an active set point, or an exercise set point while exercising.
                    if (
                        (IsStartAdjustment || CurrentSetPoint != null) || (ProgramStatus == TestProgramStatus.Exercising && CurrentExerciseSetPoint != null)
                    )
                    {
                        {
                            if (WorkingParallelCollector.CommInstance != null && !WorkingParallelCollector.CommInstance.IsVirtualed)
                            {
                                IParallelCollector Device = WorkingParallelCollector.CommInstance as IParallelCollector;
                                List<ParallelCollectorBoardInfo> infoList = new List<ParallelCollectorBoardInfo>();
                                // All boards are read in one call per cycle; in test mode the list
                                // stays empty and simulated values are used instead.
                                if (!SystemTestDevice.IsTestMode)
                                {
                                    infoList = (WorkingParallelCollector.CommInstance as IParallelCollector).GetAllBoardInfo();
                                }
                                foreach (ISO17025_PressureSensorTestPanelViewModel panel in UUTTestPanels)
                                {
                                    if (panel.IsTDAPDevice) continue;
                                    if (SystemTestDevice.IsTestMode)
                                    {
                                        //测试模式产生一些模拟数据 --- 允许最大的偏差0.01
                                        Random r = new Random(DateTime.Now.Millisecond);
                                        double val = 0;
                                        if (IsStartAdjustment)
                                            val = Math.Round(ManualControlPressureValue + r.NextDouble() * 0.01, 4);
                                        else if (CurrentSetPoint != null)
                                            val = Math.Round(CurrentSetPoint.SetPoint + r.NextDouble() * 0.01, 4);
                                        else if (ProgramStatus == TestProgramStatus.Exercising && CurrentExerciseSetPoint != null)
                                            val = Math.Round(CurrentExerciseSetPoint.SetPoint + r.NextDouble() * 0.01, 4);

                                        PressureSensorInfo uut = panel.UUTInfo as PressureSensorInfo;
                                        panel.RefValue = RealReferencePressure.P;
                                        panel.UUTValue = val;
                                        panel.UUTValueString = panel.UUTValue.ToString();
                                        continue;
                                    }

                                    PressureSensorInfo info = panel.UUTInfo as PressureSensorInfo;
                                    // The digit count comes from the UUT resolution. The reference
                                    // is formatted with one more digit than the UUT; if it returns
                                    // 2, the reference uses F3 and the UUT F2.
                                    int decimalLength = DecimalDigitsRound.GetDataDigits(info.Resolution);

                                    try
                                    {
                                        panel.RefValue = RealReferencePressure.P;
                                        if (!double.IsNaN(panel.RefValue))
                                            panel.RefValueString = panel.RefValue.ToString(string.Format("F{0}", decimalLength + 1));
                                        // For these four measure-type IDs, a panel whose unit is
                                        // "V" receives the channel value divided by 1000, so 4500
                                        // becomes 4.5. Every other case takes the channel value
                                        // unchanged.
                                        if (panel.SelectedParallelCollectorBoardParameterInfo.MeasureType.ID == 20
                                            || panel.SelectedParallelCollectorBoardParameterInfo.MeasureType.ID == 30
                                            || panel.SelectedParallelCollectorBoardParameterInfo.MeasureType.ID == 40
                                            || panel.SelectedParallelCollectorBoardParameterInfo.MeasureType.ID == 50)
                                        {
                                            if (panel.UUTUnitString == "V")
                                            {
                                                // First throws when the board or channel position is
                                                // missing from the read list; the empty catch then
                                                // leaves the panel's previous value in place.
                                                panel.UUTValue = infoList.First(t => t.Position == panel.SelectedParallelCollectorBoardParameterInfo.Positioin).ChannelInfoList.First(p => p.Positioin == panel.SelectedParallelCollectorChannelParameterInfo.Positioin).Value / 1000d;
                                            }
                                            else
                                            {
                                                panel.UUTValue = infoList.First(t => t.Position == panel.SelectedParallelCollectorBoardParameterInfo.Positioin).ChannelInfoList.First(p => p.Positioin == panel.SelectedParallelCollectorChannelParameterInfo.Positioin).Value;
                                            }
                                        }
                                        else
                                        {
                                            panel.UUTValue = infoList.First(t => t.Position == panel.SelectedParallelCollectorBoardParameterInfo.Positioin).ChannelInfoList.First(p => p.Positioin == panel.SelectedParallelCollectorChannelParameterInfo.Positioin).Value;
                                        }
                                        panel.UUTValueString =
                                            panel.UUTValue.ToString(string.Format("F{0}", decimalLength));
                                    }
                                    catch { }
                                }
                            }
                        }
                    }

                }
                catch (ThreadAbortException)
                {
                    return;
                }
                catch (UserException)
                {
                    return;
                }
                catch (Exception e)
                {

                    if (ProgramStatus != TestProgramStatus.Finished && ProgramStatus != TestProgramStatus.Stopped
                        && ProgramStatus != TestProgramStatus.Stopping
                        )
                    {
                        Cal2Logger.Instance.Exception(e);
                    }
                }
            }
        }



        /// <summary>
        /// 读取被检表的实时数据
        /// </summary>
        public override void ReadMultimeterUUTLiveData()
        {
            // Polling loop that reads each panel's multimeter about every 100 ms. It checks the
            // stop condition again before each panel, so an ending run stops between panels. A
            // thread abort or UserException ends the loop, and other errors are logged unless the
            // run is ending.
            while (true)
            {

                if (!(ProgramStatus != TestProgramStatus.Finished && ProgramStatus != TestProgramStatus.Stopping)
                    || ProgramStatus == TestProgramStatus.Stopped)
                    return;
                Thread.Sleep(100);
                try
                {
                    if (
                            (IsStartAdjustment || CurrentSetPoint != null) || (ProgramStatus == TestProgramStatus.Exercising && CurrentExerciseSetPoint != null)
                    )
                    {
                        foreach (ISO17025_PressureSensorTestPanelViewModel panel in UUTTestPanels)
                        {
                            if (!(ProgramStatus != TestProgramStatus.Finished && ProgramStatus != TestProgramStatus.Stopping)
                                || ProgramStatus == TestProgramStatus.Stopped)
                                break;

                            PressureSensorInfo info = panel.UUTInfo as PressureSensorInfo;
                            int decimalLength = DecimalDigitsRound.GetDataDigits(info.Resolution);

                            // TDAP panels only receive the reference here; their UUT value comes
                            // from TDAPDevice_LiveDatasChanged.
                            if (panel.IsTDAPDevice)
                            {
                                panel.RefValue = RealReferencePressure.P;
                                if (!double.IsNaN(panel.RefValue))
                                    panel.RefValueString = panel.RefValue.ToString(string.Format("F{0}", decimalLength + 1));
                            }
                            else if (panel.IsValidMultimeter)
                            {

                                if (SystemTestDevice.IsTestMode)
                                {
                                    //测试模式产生一些模拟数据 --- 允许最大的偏差0.01
                                    Random r = new Random(DateTime.Now.Millisecond);
                                    double val = 0;
                                    if (IsStartAdjustment)
                                        val = Math.Round(ManualControlPressureValue + r.NextDouble() * 0.01, 4);
                                    else if (CurrentSetPoint != null)
                                        val = Math.Round(CurrentSetPoint.SetPoint + r.NextDouble() * 0.01, 4);
                                    else if (ProgramStatus == TestProgramStatus.Exercising && CurrentExerciseSetPoint != null)
                                        val = Math.Round(CurrentExerciseSetPoint.SetPoint + r.NextDouble() * 0.01, 4);
                                    // With a multi-UUT multiplex switch, only the reference of
                                    // unconfirmed panels is updated; their UUT values come from
                                    // ReadPressureMultiplexSwitchUUTData when the channel is
                                    // selected.
                                    if (EnabledPressureMultiplexSwitch_MoreThenOneUUT)
                                    {
                                        if (!panel.IsConfirmUUTValue)
                                        {
                                            panel.RefValue = RealReferencePressure.P;
                                        }
                                    }
                                    else
                                    {
                                        panel.RefValueString = RealReferencePressure.PressureStringValue; //参考值测试模式不需要考虑多路转换器
                                        panel.UUTValue = val;
                                        panel.UUTValueString = panel.UUTValue.ToString(string.Format("F{0}", decimalLength));
                                    }
                                }
                                else
                                {
                                    if (EnabledPressureMultiplexSwitch_MoreThenOneUUT)
                                    {
                                        if (!panel.IsConfirmUUTValue)
                                        {
                                            panel.RefValue = RealReferencePressure.P;
                                        }
                                    }
                                    else
                                    {
                                        IMultimeter multimeter = panel.WorkingMultimeter.CommInstance as IMultimeter;
                                        panel.RefValue = RealReferencePressure.P;
                                        // An empty measurement leaves the UUT value unchanged and
                                        // only refreshes the reference text.
                                        var v = multimeter.GetMeasurementValue();
                                        if (!v.IsEmpty())
                                        {
                                            panel.UUTValue = v.Value;
                                            panel.UUTValueString = panel.UUTValue.ToString(string.Format("F{0}", decimalLength));
                                        }
                                        else
                                        {
                                            panel.RefValueString = RealReferencePressure.PressureStringValue;
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
                catch (ThreadAbortException)
                {
                    break;
                }
                catch (UserException)
                {
                    break;
                }
                catch (Exception e)
                {
                    if (ProgramStatus != TestProgramStatus.Finished && ProgramStatus != TestProgramStatus.Stopped
                            && ProgramStatus != TestProgramStatus.Stopping
                            )
                    {
                        Cal2Logger.Instance.Exception(e);
                    }
                }
            }
        }
        /// <summary>
        /// Builds the panels through the base, then gives the new panels their multimeters.
        /// </summary>
        public override void InitializeUUTTestPanel()
        {
            base.InitializeUUTTestPanel();

            SetUUTMultimeters();
        }
        /// <summary>
        /// Gives each non-TDAP panel without a multimeter one from AllMultimeters. With the
        /// multiplex panel shown, the inner loop assigns each multimeter in turn, so the panel ends
        /// up with the last one and all panels share it. Otherwise a panel takes the first
        /// multimeter not used by any panel (same ID and InnerConfigID); with 2 multimeters and 3
        /// panels, the third panel gets none. An empty list leaves all panels unchanged.
        /// </summary>
        public override void SetUUTMultimeters()
        {
            if (this.AllMultimeters == null || this.AllMultimeters.Count == 0)
                return;

            for (int i = 0; i < UUTTestPanels.Count; i++)
            {
                if ((UUTTestPanels[i] as ISO17025_PressureSensorTestPanelViewModel).WorkingMultimeter != null)
                    continue;
                //由于压力接口为Tdap设备的Panel控件不显示万用表对应的信息
                if (UUTTestPanels[i].IsTDAPDevice)
                    continue;

                foreach (ConfigurableDevice multimeter in this.AllMultimeters)
                 {
                     if (IsShowPressureMultiplexSwitchPanel)
                     {
                         (UUTTestPanels[i] as ISO17025_PressureSensorTestPanelViewModel).WorkingMultimeter = multimeter;
                     }
                     else
                     {
                         if (UUTTestPanels.FirstOrDefault((t) => (t as ISO17025_PressureSensorTestPanelViewModel).WorkingMultimeter != null && (t as ISO17025_PressureSensorTestPanelViewModel).WorkingMultimeter.ID == multimeter.ID && (t as ISO17025_PressureSensorTestPanelViewModel).WorkingMultimeter.InnerConfigID == multimeter.InnerConfigID) == null)
                         {
                             (UUTTestPanels[i] as ISO17025_PressureSensorTestPanelViewModel).WorkingMultimeter = multimeter;
                             break;
                         }
                     }
                 }
            }
        }

        /// <summary>
        /// 读取压力多路转换器被检表的实时数据
        /// </summary>
        private void ReadPressureMultiplexSwitchUUTData(ISO17025_PressureSensorTestPanelViewModel panel, RoundTripPressureSensorSetPointData dpgData, TestStroke currStroke)
        {
            //TDAP设备
            if (panel.IsTDAPDevice)
                return;

            // Reads one panel through the multiplex switch: it selects the panel's channel, waits
            // PJBCHCollectDelayTime, reads the multimeter and stores the reference and UUT values
            // into the given entry for the stroke, then assigns and calculates. TDAP panels,
            // panels without a real multimeter and channel-selection failures return without data.
            // A pause holds inside the wait, a stop returns, and a next-point request confirms the
            // inputs and returns.
            var uutResponseInfo = panel.UUTInfo as PressureSensorInfo;
            if (panel.WorkingMultimeter != null && panel.WorkingMultimeter.CommInstance != null && !panel.WorkingMultimeter.CommInstance.IsVirtualed)
            {
                PressureSensorInfo spInfo = panel.UUTInfo as PressureSensorInfo;
                int decimalLength = DecimalDigitsRound.GetDataDigits(spInfo.Resolution);

                IMultimeter multimeter = panel.WorkingMultimeter.CommInstance as IMultimeter;

                if (multimeter != null)
                {
                    double realReferenceUUTValue = double.NaN;
                    if (SystemTestDevice.IsTestMode)
                    {
                        if (!SetPressureMultiplexSwitchChannel(panel))
                        {
                            return;
                        }

                        #region 多路转换器采用PJBCH采集周期的时间模式
                        // Marks the panel busy while its channel is being read; StopCalibration
                        // clears the flag to end a stop quickly.
                        panel.IsCollectingData = true;
                        // The delay is counted in 100 ms ticks; the cast applies to
                        // PJBCHCollectDelayTime before the multiplication. A delay of 3 gives 3 *
                        // 1000 / 100 = 30 ticks, about 3 seconds.
                        int collectDataTickCount = (int)this.PJBCHCollectDelayTime * 1000 / 100;
                        while (collectDataTickCount > 0)
                        {
                            collectDataTickCount--;
                            Thread.Sleep(100);
                            if (ProgramStatus == TestProgramStatus.Pausing)
                            {
                                SetPauseStatus();
                            }
                            if (ProgramStatus == TestProgramStatus.Stopping)
                                return;
                            if (ProgramStatus == TestProgramStatus.CalNextPoint)
                            {
                                GoNextPointConfirmDataInput(currStroke);
                                return;
                            }
                        }
                        #endregion

                        //测试模式产生一些模拟数据 --- 允许最大的偏差0.01
                        Random r = new Random(DateTime.Now.Millisecond);
                        double val = 0;
                        if (IsStartAdjustment)
                            val = Math.Round(ManualControlPressureValue + r.NextDouble() * 0.01, 4);
                        else if (CurrentSetPoint != null)
                            val = Math.Round(CurrentSetPoint.SetPoint + r.NextDouble() * 0.01, 4);
                        else if (ProgramStatus == TestProgramStatus.Exercising && CurrentExerciseSetPoint != null)
                            val = Math.Round(CurrentExerciseSetPoint.SetPoint + r.NextDouble() * 0.01, 4);

                        realReferenceUUTValue = RealReferencePressure.P;
                        panel.IsConfirmUUTValue = true;
                        panel.RefValue = realReferenceUUTValue;
                        panel.UUTValue = val;
                        panel.UUTValueString = val.ToString();
                        // In test mode the simulated values are written straight into the entry
                        // without rounding the strings; descending fields are filled too when
                        // descending equals ascending.
                        if (currStroke == TestStroke.Asc)
                        {
                            dpgData.AscRefValue = realReferenceUUTValue;
                            dpgData.AscUUTValue = panel.UUTValue;
                            if (DefaultDescEqualAsc)
                            {
                                dpgData.DescRefValue = dpgData.AscRefValue;
                                dpgData.DescRefEMF = dpgData.AscRefEMF;
                                dpgData.DescUUTValue = dpgData.AscUUTValue;
                            }
                        }
                        else
                        {
                            dpgData.DescRefValue = realReferenceUUTValue;
                            dpgData.DescUUTValue = panel.UUTValue;
                        }

                        //验证数据准备好
                        dpgData.AssignmentData();
                        //合格性判断及误差计算
                        dpgData.Calculate();
                        dpgData.FinishTestDate = DateTime.Now;
                    }
                    else
                    {
                        if (!SetPressureMultiplexSwitchChannel(panel))
                        {
                            return;
                        }

                        #region 多路转换器采用PJBCH采集周期的时间模式
                        panel.IsCollectingData = true;
                        var measurDeviceValue = uutResponseInfo.OutputSignalUnit;
                        // The measuring gear is changed when it is neither current nor voltage,
                        // when it is a current gear but the output unit contains "V", or when it
                        // is a voltage gear but the unit is "mA" in any case. For example, a "mA"
                        // sensor on a voltage gear triggers the change.
                        if (!(multimeter.PresentMeasuringGear is CurrentMeasuringGear || multimeter.PresentMeasuringGear is VoltageMeasuringGear)
                            || ((multimeter.PresentMeasuringGear is CurrentMeasuringGear) && measurDeviceValue.ToUpper().Contains("V"))
                            || ((multimeter.PresentMeasuringGear is VoltageMeasuringGear) && measurDeviceValue.ToUpper() == "MA"))
                        {
                            bool rResult = false;
                            if (multimeter is IMultimeterWithLoopPower)
                            {
                                // Loop-powered meters supply loop power only without a multiplex
                                // switch. With a switch, loop power is off and any additional
                                // power supply is set to 0.
                                if (!this.EnabledPressureMultiplexSwitch)
                                {
                                    rResult = (multimeter as IMultimeterWithLoopPower).SetMeasureGear(MeasuringGearBase.ParseByUnit(measurDeviceValue), true);
                                }
                                else
                                {
                                    rResult = (multimeter as IMultimeterWithLoopPower).SetMeasureGear(MeasuringGearBase.ParseByUnit(measurDeviceValue), false);
                                    //多路转换器模式下关闭外部辅助电源
                                    IPressureTransmitterAdditionalPowerSupply additionalPowerSupply = multimeter as IPressureTransmitterAdditionalPowerSupply;
                                    if (additionalPowerSupply != null)
                                    {
                                        additionalPowerSupply.SetAdditionalPowersupply(0);
                                    }
                                }

                            }
                            else
                                rResult = multimeter.SetMeasureGear(MeasuringGearBase.ParseByUnit(measurDeviceValue));
                            // A refused gear change sets the panel prompt, shows the error on the
                            // UI dispatcher and returns without reading.
                            if (!rResult)
                            {
                                panel.NoSupportMultimeterPrompt = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SETMEASUREMENTTYPEFAILED");
                                this.DispatcherBeginInvoke(() =>
                                {
                                    ACalMessageBox.ShowError(panel.NoSupportMultimeterPrompt);
                                });
                                return;
                            }
                        }
                        int collectDataTickCount = (int)this.PJBCHCollectDelayTime * 1000 / 100;
                        while (collectDataTickCount > 0 && collectDataTickCount-- > 0)
                        {
                            Thread.Sleep(100);
                            if (ProgramStatus == TestProgramStatus.Pausing)
                            {
                                SetPauseStatus();
                            }
                            if (ProgramStatus == TestProgramStatus.Stopping)
                                return;
                            if (ProgramStatus == TestProgramStatus.CalNextPoint)
                            {
                                GoNextPointConfirmDataInput(currStroke);
                                return;
                            }
                        }
                        #endregion

                        // The panel is confirmed before the reading. If the reading is empty, the
                        // panel keeps its previous UUT value, and that value is stored below.
                        realReferenceUUTValue = RealReferencePressure.P;
                        panel.IsConfirmUUTValue = true;

                        PhysicalQuantity mv = multimeter.GetMeasurementValue();

                        if (!mv.IsEmpty())
                        {
                            panel.RefValue = realReferenceUUTValue;
                            panel.UUTValue = mv.Value;
                            panel.UUTValueString = panel.UUTValue.ToString(string.Format("F{0}", decimalLength));
                        }
                    }

                    // The reference EMF is derived from the reference pressure through the
                    // sensor's PressureToEMF, so the entry holds both the pressure and the
                    // expected output for that stroke.
                    if (currStroke == TestStroke.Asc)
                    {
                        dpgData.AscRefValue = realReferenceUUTValue;
                        dpgData.AscRefEMF = uutResponseInfo.PressureToEMF(dpgData.AscRefValue);
                        dpgData.AscUUTValue = panel.UUTValue;

                        //验证设定数据的有效位数
                        dpgData.AscUUTValueString = DecimalDigitsRound.Round(dpgData.AscUUTValue, dpgData.TestData.UUTDecimalDigits);
                        if (DefaultDescEqualAsc)
                        {
                            dpgData.DescRefValue = dpgData.AscRefValue;
                            dpgData.DescRefEMF = dpgData.AscRefEMF;
                            dpgData.DescUUTValue = dpgData.AscUUTValue;
                            dpgData.DescUUTValueString = dpgData.AscUUTValueString;
                        }
                    }
                    else
                    {
                        dpgData.DescRefValue = realReferenceUUTValue;
                        dpgData.DescRefEMF = uutResponseInfo.PressureToEMF(dpgData.DescRefValue);
                        dpgData.DescUUTValue = panel.UUTValue;
                        dpgData.DescUUTValueString = DecimalDigitsRound.Round(dpgData.DescUUTValue, dpgData.TestData.UUTDecimalDigits);
                    }
                    dpgData.AssignmentData();
                    dpgData.Calculate();
                    dpgData.FinishTestDate = DateTime.Now;
                    // Clears the busy flag once this panel's data is stored, before the next panel
                    // is read.
                    panel.IsCollectingData = false;
                }
            }
        }

        /// <summary>
        /// Every panel is built with this configuration and view model as its parent; other methods
        /// here cast panels to this type.
        /// </summary>
        public override UUTTestPanelViewModelBase CreateUUTTestPanel(UUTBaseInfo uutInfo)
        {
            ISO17025_PressureSensorTestPanelViewModel viewModel = new ISO17025_PressureSensorTestPanelViewModel(uutInfo, base.TestConfiguration, this);
            return viewModel;
        }

        /// <summary>
        /// 新建被检表
        /// </summary>
        protected override void BatchNewUUT()
        {
            // Shows the add-UUT dialog for the current configuration and only adds the entered
            // UUTs when the dialog returns true; a cancelled or closed dialog (false or null) adds
            // nothing. Errors go to the shared exception handler.
            try
            {
                AddUUTViewModel viewModel = new AddUUTViewModel(TestConfiguration);
                bool? rResult = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", viewModel);
                if (rResult.HasValue && rResult.Value)
                {
                    ProcessAddingUUTList(viewModel.UUTList);
                }


            }
            catch (Exception e)
            {
                Cal2.Wpf.ModuleBase.ExceptionHelper.HandleException(e);
            }
        }

        /// <summary>
        /// Same as the parameterless overload, but the dialog starts from the given UUT list.
        /// </summary>
        protected override void BatchNewUUT(ObservableCollection<Cal2.DomainModel.UUT> uutList)
        {
            try
            {
                AddUUTViewModel viewModel = new AddUUTViewModel(uutList);
                bool? rResult = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", viewModel);
                if (rResult.HasValue && rResult.Value)
                {
                    ProcessAddingUUTList(viewModel.UUTList);
                }
            }
            catch (Exception e)
            {
                Cal2.Wpf.ModuleBase.ExceptionHelper.HandleException(e);
            }
        }

        /// <summary>
        /// Shows the same dialog prefilled with the UUTs and unique numbers from a user-plugin
        /// response, with the extra flag set, and adds the list only on a true result.
        /// </summary>
        protected override void UserPluginDUTInfoSupplement(UUTResponseMsg uutMsg)
        {
            try
            {
                AddUUTViewModel addUUTViewModel = new AddUUTViewModel(uutMsg.UUTList, uutMsg.UniqueNoList, true);
                bool? force = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", addUUTViewModel);
                if (force.HasValue && force.Value)
                {
                    ProcessAddingUUTList(addUUTViewModel.UUTList);
                }
            }
            catch (Exception ex)
            {
                Cal2.Wpf.ModuleBase.ExceptionHelper.HandleException(ex);
            }
        }
        /// <summary>
        /// Opens the edit view in add-only mode for one UUT, with the UUT type fixed. On
        /// confirmation it warns when no resolution was entered and still adds either the single
        /// UUT or every UUT of the batch list. It returns true only when the view confirmed.
        /// </summary>
        public override bool AddUUT(Cal2.DomainModel.UUT uut)
        {
            RefreshUUTHandler refreshUUTHandler = new RefreshUUTHandler(this.AddUUTPanel);
            EditUUTViewModel ac = new EditUUTViewModel(uut, refreshUUTHandler, base.TestConfiguration.Configuration, false)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_NEWUUT"),
                IsShowOnlyAddBtn = true,
                IsTestProgramEntry = true,
                IsEnableEditUUTType = false
            };
            bool? result = ModuleManager.Instance.ShowView(this._uiVisualizer, "EditUUTView", ac, this.View, base.MyWindow);
            // result is nullable; a null result counts as not confirmed.
            if (result == true)
            {
                //判断resolution是否为空。如果为空则直接提示用户
                if (!ac.UUT.Resolution.HasValue)
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_RESOULATIONISNULL"));
                if (!ac.IsBatchMode)
                {
                    AddUUTPanel(ac.UUT);
                }
                else
                {
                    if ((ac.BatchUUTList != null) && ac.BatchUUTList.Count > 0)
                    {
                        foreach (var uutInfo in ac.BatchUUTList)
                        {
                            AddUUTPanel(uutInfo);
                        }
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Creates the panel and adds it to the collection; the collection-changed handler of the
        /// base reacts to the addition.
        /// </summary>
        protected override void AddUUTPanel(UUTBaseInfo uut)
        {
            ISO17025_PressureSensorTestPanelViewModel viewModel = new ISO17025_PressureSensorTestPanelViewModel(uut, base.TestConfiguration, this);
            base.UUTTestPanels.Add(viewModel);
        }

        /// <summary>
        /// Checks and configures each panel's reading device before a run and returns false to stop
        /// the start. With a parallel collector, every panel is valid at once. Otherwise each
        /// non-TDAP panel with a real multimeter is tested against the UUT range and type and has
        /// its gear set. Then the multiplex switch's per-channel gears are set if the switch needs
        /// them. Any exception is logged and returns false.
        /// </summary>
        protected override bool InitializeUUTReadingDevice()
        {
            ISO17025_PressureSensorTestPanelViewModel panel;
            try
            {
                if (base.EnabledParallelCollector)
                {
                    foreach (var itemPanel in UUTTestPanels)
                    {
                        panel = itemPanel as ISO17025_PressureSensorTestPanelViewModel;
                        panel.IsValidMultimeter = true;
                    }
                    return true;
                }

                foreach (var itemPanel in this.UUTTestPanels)
                {
                    panel = itemPanel as ISO17025_PressureSensorTestPanelViewModel;
                    // The prompt is cleared first, so it only shows a problem found in this call.
                    panel.NoSupportMultimeterPrompt = "";
                    //由于压力接口为Tdap设备的Panel控件不显示万用表对应的信息
                    if (itemPanel.IsTDAPDevice)
                        continue;

                    if (panel.WorkingMultimeter != null && panel.WorkingMultimeter.CommInstance != null && !panel.WorkingMultimeter.CommInstance.IsVirtualed)
                    {
                        PressureSensorInfo uutInfo = itemPanel.UUTInfo as PressureSensorInfo;

                        DeviceInitializationArgument configuration = new DeviceInitializationArgument();
                        // Manual adjustment or a missing profile uses the UUT's own range;
                        // otherwise the profile range sets what the multimeter must cover.
                        configuration.UUTPressureRange = (IsStartAdjustment || CalibrationProfile == null) ? uutInfo.Range : CalibrationProfile.Range;   //量程
                        configuration.UUTType = TestConfiguration.UUTType;//被检源表类型
                        DeviceInitializationArgument conf = configuration;
                        IMultimeter pSource;
                        conf.InterfaceTypes = new List<Type> { typeof(IMultimeter) };
                        configuration.WorkMode = GlobalParam.Instance.WorkMode;
                        
                        panel.IsValidMultimeter = false;
                        pSource = panel.WorkingMultimeter.CommInstance as IMultimeter;
                        panel.IsValidMultimeter = pSource.IsMeetTestRequirements(configuration);
                        
                        // In multiplex mode a panel still on channel 0 has no channel assigned and
                        // cannot be read, so it is marked invalid.
                        if (IsShowPressureMultiplexSwitchPanel)
                        {
                            //多路转换器模式下需要考虑通道依然为0的问题
                            panel.IsValidMultimeter &= (panel.ChannelNum != 0);
                        }

                        if (panel.IsValidMultimeter)
                        {
                            if (!SystemTestDevice.IsTestMode)
                            {

                                bool musResult = false;
                                // When the multiplex switch gets its channel count automatically,
                                // no gear is set here and the step counts as success.
                                if ((CurrentWorkingPressureMultiplexSwitch?.CommInstance as IPressureSwitchOfChannelCount)?.IsAutoGetChannelCount == true)
                                {
                                    musResult = true;
                                }
                                else if (pSource is IMultimeterWithLoopPower)
                                {
                                    if (!this.EnabledPressureMultiplexSwitch)
                                    {
                                        musResult = (pSource as IMultimeterWithLoopPower).SetMeasureGear(MeasuringGearBase.ParseByUnit(uutInfo.OutputSignalUnit), true);
                                    }
                                    else
                                    {
                                        //多路转换器模式下的环路的电池关闭
                                        musResult = (pSource as IMultimeterWithLoopPower).SetMeasureGear(MeasuringGearBase.ParseByUnit(uutInfo.OutputSignalUnit), false);
                                        //多路转换器模式下关闭外部辅助电源
                                        IPressureTransmitterAdditionalPowerSupply additionalPowerSupply = panel.WorkingMultimeter.CommInstance as IPressureTransmitterAdditionalPowerSupply;
                                        if (additionalPowerSupply != null)
                                        {
                                            additionalPowerSupply.SetAdditionalPowersupply(0);
                                        }
                                    }
                                }
                                else
                                    musResult = pSource.SetMeasureGear(MeasuringGearBase.ParseByUnit(uutInfo.OutputSignalUnit));
                                // The first panel whose gear cannot be set stops the check with an
                                // error on the UI dispatcher; later panels are not configured.
                                if (!musResult)
                                {
                                    panel.NoSupportMultimeterPrompt = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SETMEASUREMENTTYPEFAILED");
                                    this.DispatcherBeginInvoke(() =>
                                    {
                                        ACalMessageBox.ShowError(panel.NoSupportMultimeterPrompt);
                                    });
                                    return false;
                                }
                            }
                        }
                        else
                        {
                            panel.NoSupportMultimeterPrompt = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOSUPPORTAUTOREADING");
                        }
                    }
                    else
                    {
                        panel.NoSupportMultimeterPrompt = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOSUPPORTAUTOREADING");
                    }
                }

                #region 设置多路转换器的设置源的档位
                // Some switches set the measuring gear per channel: one entry per panel with its
                // channel, board and the gear parsed from its output unit, sent in a single call.
                if ((WorkingPressureMultiplexSwitch?.CommInstance as IMultiSwitchOfMeasuringGear)?.IsNeedSetMeasuringGear == true)
                {
                    List<MeasuringGearConfig> measuringGearConfigList = new List<MeasuringGearConfig>();
                    foreach (var uutPanel in UUTTestPanels)
                    {
                        var pressureSensorInfo = uutPanel.UUTInfo as PressureSensorInfo;
                        MeasuringGearConfig measuringGearConfig = new MeasuringGearConfig();
                        measuringGearConfig.ChannelNum = uutPanel.ChannelNum;
                        measuringGearConfig.BoardNum = uutPanel.BoardNum;
                        measuringGearConfig.MeasuringGear = MeasuringGearBase.ParseByUnit(pressureSensorInfo.OutputSignalUnit);
                        measuringGearConfigList.Add(measuringGearConfig);
                    }
                    var rResult = (WorkingPressureMultiplexSwitch?.CommInstance as IMultiSwitchOfMeasuringGear)
                                    .SetMeasuringGear(measuringGearConfigList);
                    if (!rResult)
                    {
                        this.DispatcherBeginInvoke(() =>
                        {
                            ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SETMEASUREMENTTYPEFAILED"));
                        });
                        return false;
                    }
                }
                #endregion
                return true;
            }
            catch (Exception e)
            {
                Cal2Logger.Instance.Exception(e);
                return false;
            }
        }

        /// <summary>
        /// After the base handling, removing a panel frees the parallel-collector channel that
        /// panel was bound to by clearing its control. Only the first removed item is handled, and
        /// a missing board or channel throws into the empty catch.
        /// </summary>
        protected override void UUTTestPanels_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            base.UUTTestPanels_CollectionChanged(sender, e);
            try
            {
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Remove:
                        {
                            ISO17025_PressureSensorTestPanelViewModel panelBase = (e.OldItems.SyncRoot as object[])[0] as ISO17025_PressureSensorTestPanelViewModel;
                            if (panelBase.SelectedParallelCollectorBoardParameterInfo != null)
                            {
                                int boardPosition = panelBase.SelectedParallelCollectorBoardParameterInfo.Positioin;
                                int channelPosition = panelBase.SelectedParallelCollectorChannelParameterInfo.Positioin;
                                (ParallelCollectorBoardParameters.First(t => t.Positioin == boardPosition).ChannelInfoList.First(t => t.Positioin == channelPosition) as Cal2.Wpf.Modules.TestProgramBase.ParallelCollectorChannelParameterViewModel).ChannelControl = null;
                            }
                            break;
                        }
                }
            }
            catch { }
        }

        protected override void BeforeSaveCalibrationData()
        {
            try
            {
                if (EnabledParallelCollector)
                {
                }
            }
            catch 
            { 

            }
        }
        /// <summary>
        /// Clears every panel's collecting flag first so channel reads can end quickly, then lets
        /// the base stop the run.
        /// </summary>
        protected override void StopCalibration()
        {
            foreach (ISO17025_PressureSensorTestPanelViewModel panel in this.UUTTestPanels)
            {
                panel.IsCollectingData = false; //快速停止
            }
            base.StopCalibration();
        }

        /// <summary>
        /// 清零工作
        /// </summary>
        /// <returns></returns>
        protected override bool IsZero()
        {
            // Waits for the reference to come back to the current set point before a zero reading.
            // It runs only when the controller supports zero waiting, a reference reading exists
            // and at least one panel has a valid multimeter. It polls every 100 ms until the
            // reading is within tolerance on 6 polls in a row or 60 seconds pass, and returns true
            // either way unless an exception occurs.
            try
            {
                //参考值为实测值
                if (this.WorkingPressureController != null
                    && (this.WorkingPressureController.CommInstance as Cal2.Device.Interfaces.Pressure.IWaitZero) != null
                    && this.RealReferencePressure != null && !this.RealReferencePressure.IsEmpty())
                {
                    if (this.UUTTestPanels.FirstOrDefault(uutTestPanel => (uutTestPanel as ISO17025_PressureSensorTestPanelViewModel).IsValidMultimeter) != null)
                    {
                        // Uses the smallest tolerance of all panels at the set point. With no
                        // panels it stays NaN, and the method returns true without waiting.
                        double tolerance = double.NaN;//计算误差范围
                        for (int i = 0; i < UUTTestPanels.Count; i++)
                        {
                            PressureSensorInfo spInfo = UUTTestPanels[i].UUTInfo as PressureSensorInfo;
                            double v = spInfo.GetTolerance(CurrentSetPoint.SetPoint, CurrentSetPoint.SetPoint);
                            if (double.IsNaN(tolerance) || tolerance > v)
                                tolerance = v;
                        }
                        if (double.IsNaN(tolerance))
                            return true;

                        //接收参考数据
                        DateTime endTime = DateTime.Now.AddSeconds(60);
                        bool isResult = false;
                        int stableCounter = 0;

                        do
                        {
                            Thread.Sleep(100);
                            // Within tolerance means the reference minus the set point is at most
                            // the tolerance. Any miss resets the counter, so the 6 hits must be
                            // consecutive.
                            isResult = this.RealReferencePressure.P - this.CurrentSetPoint.SetPoint <= tolerance;
                            if (isResult)
                                stableCounter++;
                            else
                                stableCounter = 0;
                        }
                        while (DateTime.Now <= endTime && stableCounter <= 5);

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
        /// 查找TDAP扫描设备
        /// </summary>
        public override void ScanUUT()
        {
            // Shows the TDAP scan dialog. On confirmation it replaces all panels with one panel
            // per checked device; a cancelled dialog leaves the panels unchanged.
            ScanTDAPDevicesViewModel viewModel = new ScanTDAPDevicesViewModel(TestConfiguration.Configuration, TDAPComponentHelper);
            bool? result = this._uiVisualizer.ShowDialog(ScanTDAPDevicesViewModel.View, viewModel, this.MyWindow);
            if (result.HasValue && result.GetValueOrDefault() == true)
            {
                base.UUTTestPanels?.Clear();
                foreach (ScanedDevice item in viewModel.AvailableList)
                {
                    if (item.IsChecked == false)
                    {
                        continue;
                    }
                    AddUUTPanel(item.UUTInfo);
                }
            }
        }

        /// <summary>
        /// TDAP设备数据更新事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void TDAPDevice_LiveDatasChanged(object sender, LiveDataChangedEventArgs e)
        {
            // Fills a TDAP panel from a device live-data event. The panel is matched by serial
            // number, but a non-empty device address overrides that match. The channel type is
            // chosen from the output unit, and the matching channel's value and time are stored.
            // Errors are swallowed so a bad event does not reach the device component.
            try
            {
                if ((e == null || e.DUT == null) || e.DUT.LiveData == null) return;
                ISO17025_PressureSensorTestPanelViewModel panel = (ISO17025_PressureSensorTestPanelViewModel)UUTTestPanels.Where(t => t.IsTDAPDevice && t.UUTInfo.FactoryNo == e.DUT.SerialNumber).FirstOrDefault();
                if (!string.IsNullOrEmpty(e.DUT.DeviceAdress))
                    panel = (ISO17025_PressureSensorTestPanelViewModel)UUTTestPanels.Where(t => t.IsTDAPDevice && t.UUTInfo.DeviceAddress == e.DUT.DeviceAdress).FirstOrDefault();
                if (panel == null) return;

                var uutInfo = panel.UUTInfo as PressureSensorInfo;
                int decimalLength = DecimalDigitsRound.GetDataDigits(uutInfo.Resolution);
                // Unit mapping, case-insensitive: "V" and "mV" give Voltage, "mA" Current, "Hz"
                // Frequency, "OHM" and "Ω" Resistance. Any other unit stays Current.
                TdapDataType tdapDataType = TdapDataType.Current;
                if (uutInfo.OutputSignalUnit.ToUpper() == "V" || uutInfo.OutputSignalUnit.ToUpper() == "MV")
                    tdapDataType = TdapDataType.Voltage;
                else if (uutInfo.OutputSignalUnit.ToUpper() == "MA")
                    tdapDataType = TdapDataType.Current;
                else if (uutInfo.OutputSignalUnit.ToUpper() == "HZ")
                    tdapDataType = TdapDataType.Frequency;
                else if (uutInfo.OutputSignalUnit.ToUpper() == "OHM" || uutInfo.OutputSignalUnit.ToUpper() == "Ω")
                    tdapDataType = TdapDataType.Resistance;

                // Events without a channel of the chosen type change nothing, so the panel keeps
                // its previous value and time.
                var channel = e.DUT.LiveData.Channels.Where(t => t.Type == tdapDataType).FirstOrDefault();
                if (channel != null)
                {
                    panel.UUTValue = channel.Value;
                    panel.UUTValueString = panel.UUTValue.ToString(string.Format("F{0}", decimalLength));
                    // LiveDataTime is compared with liveDataLimitTime by the validity timer and by
                    // OpenDataInputPanel to decide whether this reading counts for the current
                    // point.
                    panel.LiveDataTime = e.DUT.LiveDataTime;
                }
            }
            catch { }
        }

        /// <summary>
        /// 检查UUT数据是否有效定时器触发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UpdateUUTLiveDataValidityTimerThread_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            //标识当前UUT校准时间与UUT没有数据返回的时间--解决UUT异常直接进入数据保存的异常错误
            foreach (var panel in UUTTestPanels)
            {
                // Runs on each timer tick for TDAP panels only. A panel is valid when its last
                // data is newer than the collection start; valid panels are confirmed unless the
                // pressure controller is virtual. Invalid panels are unconfirmed and show how long
                // they have waited, for example 4 seconds after the limit time.
                if (panel.IsTDAPDevice)
                {
                    panel.IsLiveDataValid = panel.LiveDataTime > liveDataLimitTime ? true : false;

                    if (panel.IsLiveDataValid)
                    {
                        if(!IsVirtualPressureController)
                            panel.IsConfirmUUTValue = true;
                    }
                    else
                    {
                        panel.IsConfirmUUTValue = false;
                        panel.WaiteForTime = DateTime.Now - liveDataLimitTime; //正数表示等待时间
                    }
                }
            }
        }
    }
}
