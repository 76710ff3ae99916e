/*
 * Drives calibration of one or more digital pressure gauges against a pressure controller and a
 * reference. For each profile cycle it walks the set points up and, for round-trip profiles, back
 * down. At each point it waits until the controller or the reference judges the pressure stable,
 * collects each gauge's reading from the device, an auto reader or the operator, and stores
 * reference and gauge values in the panel's round-trip set-point data; an optional single-point
 * barometer check follows the point loop. A separate adjustment mode opens user-calibration
 * sessions on the gauges, gathers actual values at adjustment points on background threads and
 * writes them back to the devices. The long loops coordinate with UI commands only through the
 * shared ProgramStatus value, which they poll to pause, stop, redo, skip forward or step back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Cal2.Core.Extensions;
using Cal2.DataAccess;
using Cal2.Device.Base;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces.Pressure;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.MeasureValue;
using Cal2.UserPlugin;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.BaseData.ViewModels;
using Cal2.Wpf.Modules.DataCenter.ViewModels;
using Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.TestSolutions.ViewModels;
using Cal2.Wpf.Modules.UUT.Entities;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;

namespace Cal2.Wpf.Modules.DigitalPressureGaugeTestProgram.ViewModels
{
    /// <summary>
    /// 通用数字压力表（包括数字注射器 数字气压表 数字负压表 湿度大气压计 温度大气压计 等）校准程序视图模型。
    /// </summary>
    /// 
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("ISO17025_Cal2DigitalPressureGaugeTestProgramVM")]
    public class ISO17025_GeneralTestProgramViewModel : PressureTestProgramBaseViewModel
    {
        /// <summary>
        /// Starts with the traditional-mode view name, which InitialInstrumentReader may later
        /// switch to the station view. The three commands call methods of this class directly, and
        /// the scan button and automatic adjustment are turned on for every instance.
        /// </summary>
        public ISO17025_GeneralTestProgramViewModel()
        {
            this._View = "Cal2UI_PressureTestProgram_ISO17025_DigitalPressureGaugeTestProgramView";
            this.RestoreAdjustmentDataCommand = new DelegateCommand<UUTTestPanelViewModelBase>(this.RestoreAdjustmentData);
            this.CancelClearCommand = new DelegateCommand<UUTTestPanelViewModelBase>(this.CancelClear);
            this.ConfirmBarometerDataInputCommand = new DelegateCommand(ConfirmBarometerDataInput);

            this.IsShowScanUUTButton = true;
            this.AutoAdjustmentEnabled = true;
        }

        /// <summary>
        /// Returned by View. It holds either the traditional layout name set in the constructor or
        /// the station layout name chosen in InitialInstrumentReader, so View changes only after
        /// that method runs for a non-traditional configuration.
        /// </summary>
        private string _View;
        public override string View
        {
            get { return _View; }
        }

        #region Commands

        /// <summary>
        /// Its parameter is the panel whose device should have its stored user-calibration data
        /// restored; RestoreAdjustmentData ignores null and panels of other types.
        /// </summary>
        public IDelegateCommand RestoreAdjustmentDataCommand { get; private set; }

        /// <summary>
        /// Asks the given panel's device to cancel its zero through CancelClear; only panels taking
        /// part in adjustment are acted on.
        /// </summary>
        public IDelegateCommand CancelClearCommand { get; private set; }

        /// <summary>
        /// Sets IsConfirmRefAtmValue through ConfirmBarometerDataInput. That flag is what lets the
        /// wait loop in CalibrateAtmModule end when the reference barometer value is entered by
        /// hand.
        /// </summary>
        public IDelegateCommand ConfirmBarometerDataInputCommand { get; private set; }

        #endregion

        #region Initialization

        public override void InitializeTestProgram()
        {
            base.InitializeTestProgram();
        }

        /// <summary>
        /// Runs the base reader setup, then picks the layout. With a Gen2 recognizer the
        /// configuration is forced out of traditional mode by clearing its flag. Whenever the
        /// configuration is not traditional, this sets up the station view, station support and a
        /// station config view model, and whether adjustment is performed follows that station
        /// config.
        /// </summary>
        public override void InitialInstrumentReader()
        {
            base.InitialInstrumentReader();

            if (this.IsGen2Recognizer && this.TestConfiguration != null && this.TestConfiguration.UsingTraditionalModel)
            {
                this.TestConfiguration.UsingTraditionalModel = false;
            }

            if (!this.TestConfiguration.UsingTraditionalModel)
            {
                // Switching View here changes which layout is shown for this view model. View is
                // also the parent view name that this class passes when it opens dialogs.
                this._View = "Cal2UI_PressureTestProgram_ISO17025_DigitalPressureGaugeTestProgramStationView";
                this.IsSupportStation = true;
                this.StationSetting = new DigitalPressureGaugeStationModeConfigViewModel(this.IsGen2Recognizer, this.TestConfiguration);
                this.IsPerformAdjustmentBuiness = this.StationSetting.IsPerformAdjustment;
            }
        }

        /// <summary>
        /// A null reader gives a station without automatic reading; otherwise the station is bound
        /// to the given reader.
        /// </summary>
        protected override PressureTestProgramStationViewModel CreateStation(AutoReaderViewModel autoReader)
        {
            if (autoReader == null)
            {
                return new DigitalPressureGaugeStationViewModel(this);
            }
            return new DigitalPressureGaugeStationViewModel(this, autoReader);
        }

        /// <summary>
        /// Built from the same inputs as the station setting in InitialInstrumentReader, so both
        /// reflect the current recognizer type and configuration.
        /// </summary>
        protected override PressureStationModeConfigBaseViewModel CreatePressureStationModeConfigVm()
        {
            return new DigitalPressureGaugeStationModeConfigViewModel(this.IsGen2Recognizer, this.TestConfiguration);
        }

        /// <summary>
        /// Opens the data center filtered to this configuration's UUT type, with this view as the
        /// parent.
        /// </summary>
        public override void OpenDataCenter()
        {
            SpecifyUUTDataCenterViewModel vm = new SpecifyUUTDataCenterViewModel(this.TestConfiguration.UUTType);
            ModuleManager.Instance.ShowView(this._uiVisualizer, "Cal2UI_DataProgram_SpecifyUUTDataCenterView", vm, this.View, this.MyWindow);
        }

        /// <summary>
        /// Numbered identifier fields (consignation, sample, DUT, factory and the two reserve
        /// numbers) are shown only when both the per-field display setting and the matching global
        /// numbering setting are on. Customer, name, manufacturer and model depend on the display
        /// setting alone.
        /// </summary>
        public override StationSelectionDUTFieldVisibilityState GetDUTFieldVisibility()
        {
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
        /// Runs after the base opens the input panel. With no instrument recognizer, a gauge on a
        /// real (non-virtual) communication instance is marked confirmed, because its value is read
        /// from the device. Every other gauge is prefilled with the set point, then with the value
        /// already stored for this point and stroke if there is one, so reopening the panel shows
        /// earlier entries. The panel stays open only if at least one gauge needs typing.
        /// </summary>
        protected override void OpenDataInputPanel()
        {
            base.OpenDataInputPanel();

            if (!this.EnabledInstrumentReconginer)
            {
                bool allAutoRead = true;
                for (int i = 0; i < this.UUTTestPanels.Count; i++)
                {
                    ISO17025_DigitalPressureGaugeTestPanelViewModel uutPanelVM = this.UUTTestPanels[i] as ISO17025_DigitalPressureGaugeTestPanelViewModel;
                    if (uutPanelVM.WorkingDigitalPressureGauge != null &&
                        uutPanelVM.WorkingDigitalPressureGauge.CommInstance != null &&
                        !uutPanelVM.WorkingDigitalPressureGauge.CommInstance.IsVirtualed)
                    {
                        uutPanelVM.IsConfirmUUTValue = true;
                    }
                    else
                    {
                        uutPanelVM.UUTValue = this.CurrentSetPoint.SetPoint;
                        ISO17025_DigitalPressureGauge_TestData td = this.UUTTestPanels[i].UUTTestData as ISO17025_DigitalPressureGauge_TestData;
                        // PressureData holds CycleCount consecutive entries per point, so the
                        // entry for a 0-based PointIndex and a 1-based CycleIndex is PointIndex *
                        // CycleCount + CycleIndex - 1. For example, 3 cycles, point 2 and cycle 1
                        // give entry 6. Every place in this class that reads or writes a point's
                        // data uses this index.
                        RoundTripDigitalPressureGaugeSetPointData pd = td.PressureData[PointIndex * this.CycleCount + this.CycleIndex - 1];

                        // In the ascending stroke only the ascending value is reused. In the
                        // descending stroke the descending value wins and the ascending one is the
                        // fallback. NaN marks a value not yet recorded.
                        if (this.CurrStroke == TestStroke.Asc)
                        {
                            if (!double.IsNaN(pd.AscUUTValue))
                                uutPanelVM.UUTValue = pd.AscUUTValue;
                        }
                        else
                        {
                            if (!double.IsNaN(pd.DescUUTValue))
                                uutPanelVM.UUTValue = pd.DescUUTValue;
                            else if (!double.IsNaN(pd.AscUUTValue))
                                uutPanelVM.UUTValue = pd.AscUUTValue;
                        }
                        allAutoRead = false;
                    }
                }
                // If every gauge reads from a real device there is nothing to type, so the panel
                // is closed.
                this.IsOpenDataInputPanel = !allAutoRead;
            }
        }

        #endregion

        #region Calibration

        /// <summary>
        /// 当前测试压力状态（升压测试或降压测试）
        /// </summary>
        private TestStroke _CurrStroke = TestStroke.Asc;
        /// <summary>
        /// Set by CalibratePointsForCurrentCycle at the start of each stroke. OpenDataInputPanel
        /// and the row-flag reset read it to decide which stored value and which completion
        /// direction apply.
        /// </summary>
        public TestStroke CurrStroke
        {
            get { return this._CurrStroke; }
            set { SetPropertyValue(ref this._CurrStroke, value, () => this.CurrStroke); }
        }

        private int _PointCount = 0;
        /// <summary>
        /// Only a change reported by SetPropertyValue raises notifications for the two navigation
        /// properties. Those properties depend on calibration state and have no setters of their
        /// own.
        /// </summary>
        public int PointCount
        {
            get
            {
                return this._PointCount;
            }
            set
            {
                if (SetPropertyValue(ref this._PointCount, value, () => this.PointCount))
                {
                    this.RaisePropertyChanged(() => this.CanCalPreviousPoint);
                    this.RaisePropertyChanged(() => this.CanCalNextPoint);
                }
            }
        }

        private bool _CanCalPreviousPoint = false;
        /// <summary>
        /// The status test passes for Calibrating, OverPressure or CollectingData; in any other
        /// status stepping back is disabled. The flag it returns is written directly by the point
        /// loop, without a change notification of its own.
        /// </summary>
        public override bool CanCalPreviousPoint
        {
            get
            {
                if (!(this.ProgramStatus != TestProgramStatus.Calibrating && this.ProgramStatus != TestProgramStatus.OverPressure) || this.ProgramStatus == TestProgramStatus.CollectingData)
                {
                    return this._CanCalPreviousPoint;
                }
                return false;
            }
        }

        private bool _CanCalNextPoint = false;
        /// <summary>
        /// Uses the same status test as CanCalPreviousPoint. A profile with fewer than two points
        /// never allows moving forward.
        /// </summary>
        public override bool CanCalNextPoint
        {
            get
            {
                if (!(this.ProgramStatus != TestProgramStatus.Calibrating && this.ProgramStatus != TestProgramStatus.OverPressure) || this.ProgramStatus == TestProgramStatus.CollectingData)
                {
                    if (this.CalibrationProfile == null || this.CalibrationProfile.Points == null || this.CalibrationProfile.Points.Count < 2) return false;
                    return this._CanCalNextPoint;
                }
                return false;
            }
        }

        /// <summary>
        /// Stays NaN until StartAdjustment sets it to a tenth of the gauge range span, for example
        /// 100 for a span of 1000. While it is NaN, ValidateUserCalibrationData rejects every point
        /// and live adjustment readings are never shown as within tolerance.
        /// </summary>
        private double AdjustmentPointMaxTolerance = double.NaN;

        /// <summary>
        /// 开始调校程序
        /// </summary>
        public override void CalibrationProcess()
        {
            // Runs the whole calibration. It clears per-point timestamps, repeats the point
            // sequence for each profile cycle and checks for pause and stop before and after each
            // cycle. It then runs the barometer step if requested and stamps finish dates. A stop
            // returns early without the Finished status or finish dates. UserException ends the
            // run silently, and any other exception is logged only while the program is not
            // already finishing or stopping.
            try
            {
                this.ProgramStatus = TestProgramStatus.Calibrating;
                this.IsShowSetPointControlToolbar = true;

                #region 清空数据

                // Every panel's test data gets a fresh start date and loses its finish date.
                // Enumerable.All stops at the first false, so the lambda returns true to make it
                // visit every set-point entry and clear its dates and elapsed time.
                for (int i = 0; i < this.UUTTestPanels.Count; i++)
                {
                    ISO17025_DigitalPressureGauge_TestData td = this.UUTTestPanels[i].UUTTestData as ISO17025_DigitalPressureGauge_TestData;
                    td.StartTestDate = DateTime.Now;
                    td.FinishTestDate = null;
                    td.PressureData.All(spData =>
                    {
                        spData.FinishTestDate = null;
                        spData.StartTestDate = null;
                        spData.TestElapsedTime = "";
                        return true;
                    });
                }

                #endregion

                var profile = this.CalibrationProfile;
                // CycleCount must be set before any point data is addressed, because the index
                // into PressureData multiplies by it.
                this.CycleCount = profile.Cycles;
                this.PointCount = profile.Points.Count;

                for (int cycle = 0; cycle < this.CycleCount; cycle++)
                {
                    // A pause requested between cycles is handled here through SetPauseStatus
                    // before the next cycle starts; a stop request leaves the method immediately.
                    if (this.ProgramStatus == TestProgramStatus.Pausing)
                    {
                        this.SetPauseStatus();
                    }

                    if (this.ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return;
                    }

                    // CycleIndex is 1-based, which matches the minus one in the data index.
                    // PointIndex -1 means no point of the new cycle has been reached.
                    this.CycleIndex = cycle + 1;
                    this.PointIndex = -1;

                    // Each final-result row loses its in-progress and completed marks, so the new
                    // cycle starts with none shown as done.
                    for (int p = 0; p < this.UUTTestPanels.Count; p++)
                    {
                        ISO17025_DigitalPressureGauge_TestData td = this.UUTTestPanels[p].UUTTestData as ISO17025_DigitalPressureGauge_TestData;
                        if (td != null)
                        {
                            for (int k = 0; k < td.PressureDataFinalResult.Count; k++)
                            {
                                td.PressureDataFinalResult[k].IsCalibrating = false;
                                td.PressureDataFinalResult[k].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                            }
                        }
                    }

                    #region 按顺序校准压力点

                    // One-way profiles run every point once, ascending. Round-trip compound ranges
                    // whose points are in ascending order and have more than one negative point
                    // run in two segments. The first covers indices NegativeSetPointNumber-2 down
                    // to 0 as the negative segment, and the second covers NegativeSetPointNumber-1
                    // up to the last point. For 7 points with NegativeSetPointNumber 3, the calls
                    // cover (1, 0) and then (2, 6). All other round-trip profiles run the full
                    // range once.
                    if (profile.DivisionMethod == CalibrationPointDivisionMethod.OneWay)
                    {
                        this.CalibratePointsForCurrentCycle(0, profile.Points.Count - 1);
                    }
                    else
                    {
                        if (profile.Range.RangeType == PressureRangeType.Compound && profile.isPointsInAscOrder() && profile.NegativeSetPointNumber > 1)
                        {
                            this.CalibratePointsForCurrentCycle(profile.NegativeSetPointNumber - 2, 0, isNegative: true);
                            this.CalibratePointsForCurrentCycle(profile.NegativeSetPointNumber - 1, profile.Points.Count - 1);
                        }
                        else
                        {
                            this.CalibratePointsForCurrentCycle(0, profile.Points.Count - 1);
                        }
                    }

                    #endregion

                    if (this.ProgramStatus == TestProgramStatus.Pausing)
                    {
                        this.SetPauseStatus();
                    }

                    if (this.ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return;
                    }
                }

                // Runs once after all cycles. The set-point toolbar is hidden because the
                // barometer step has no pressure points to step through.
                if (this.IsCalATM)
                {
                    this.IsShowSetPointControlToolbar = false;
                    this.CalibrateAtmModule();
                }

                // Finish dates are set only when every cycle completed without a stop request.
                for (int i = 0; i < this.UUTTestPanels.Count; i++)
                {
                    ISO17025_DigitalPressureGauge_TestData td = this.UUTTestPanels[i].UUTTestData as ISO17025_DigitalPressureGauge_TestData;
                    td.FinishTestDate = DateTime.Now;
                }

                this.ProgramStatus = TestProgramStatus.Finished;
            }
            catch (UserException)
            {
            }
            catch (System.Exception ex)
            {
                // Errors raised while the program is finishing or being stopped are not logged.
                if (this.ProgramStatus != TestProgramStatus.Finished && this.ProgramStatus != TestProgramStatus.Stopped && this.ProgramStatus != TestProgramStatus.Stopping)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
            }
        }


        /// <summary>
        /// 校准当前循环下的压力点
        /// </summary>
        /// <param name="startPointIndex"></param>
        /// <param name="endpointIndex"></param>
        /// <param name="isNegative">是否为负压段</param>
        private void CalibratePointsForCurrentCycle(int startPointIndex, int endpointIndex, bool isNegative = false)
        {
            // Calibrates one segment of profile points for the current cycle. Every point runs in
            // the ascending stroke and, for round-trip profiles, again in the descending stroke.
            // For each point it sets the controller target, waits for stability, collects readings
            // and saves them into each panel's set-point data. Operator navigation arrives as
            // ProgramStatus values and is applied by adjusting the loop counters, so one method
            // handles redo, skip forward and step back.
            if (this.ProgramStatus == TestProgramStatus.Pausing)
            {
                this.SetPauseStatus();
            }

            if (this.ProgramStatus == TestProgramStatus.Stopping)
                return;

            // True only when every panel has a real connected gauge. The stability wait later uses
            // it to decide whether opening the data input panel ends the wait.
            bool showMeasuredUUT = true;
            for (int i = 0; i < this.UUTTestPanels.Count; i++)
            {
                ISO17025_DigitalPressureGaugeTestPanelViewModel uutPanelVM = this.UUTTestPanels[i] as ISO17025_DigitalPressureGaugeTestPanelViewModel;
                if (uutPanelVM.WorkingDigitalPressureGauge == null || uutPanelVM.WorkingDigitalPressureGauge.CommInstance == null || uutPanelVM.WorkingDigitalPressureGauge.CommInstance.IsVirtualed)
                {
                    showMeasuredUUT = false;
                }
            }

            var profile = this.CalibrationProfile;
            // GetPoints returns the profile points between the two indices; a null result leaves
            // the segment uncalibrated.
            var points = profile.GetPoints(startPointIndex, endpointIndex);

            if (points == null)
                return;

            #region 按照设定点校准

            TestStroke[] strokes = null;
            if (profile.DivisionMethod == CalibrationPointDivisionMethod.OneWay)
            {
                strokes = new TestStroke[] { TestStroke.Asc };
            }
            else
            {
                strokes = new TestStroke[] { TestStroke.Asc, TestStroke.Desc };
            }

            for (int j = 0; j < strokes.Length; j++)
            {
                TestStroke currStroke = strokes[j];
                CurrStroke = currStroke;
                // i counts passes from 1 to points.Count, and pointIndex is the position within
                // the segment. Ascending starts at -1 and pre-increments, so the first point is 0;
                // descending starts at Count and pre-decrements, so the first point is Count-1.
                // Navigation edits both counters together. Undoing one step of each repeats a
                // point, and moving both back two lands on the previous point after the next
                // pre-step.
                int i = 0;
                int pointIndex = -1;
                if (currStroke == TestStroke.Desc)
                {
                    pointIndex = points.Count;
                }

                while ((i = i + 1) <= points.Count)
                {
                    if (currStroke == TestStroke.Asc)
                    {
                        #region 升压测试

                        pointIndex++;

                        // Stepping back is allowed from the second point of the ascending stroke
                        // on.
                        this._CanCalPreviousPoint = pointIndex > 0;
                        this._CanCalNextPoint = pointIndex < points.Count;

                        // The arrows show which way pressure moves on screen. In the negative
                        // segment the ascending stroke goes left, and the descending stroke
                        // reverses both cases.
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

                        #endregion
                    }
                    else
                    {
                        #region 降压测试

                        // When descending values default to the ascending ones, the save step has
                        // already copied every ascending value into the descending fields. The
                        // whole descending stroke is therefore skipped.
                        if (DefaultDescEqualAsc)
                        {
                            break;
                        }

                        pointIndex--;

                        this._CanCalPreviousPoint = pointIndex < points.Count - 1;
                        this._CanCalNextPoint = pointIndex >= 0;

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

                        #endregion
                    }

                    // Maps the segment position to the profile point index. A forward segment adds
                    // its start, and a reversed segment (start greater than end, as in the
                    // negative part) subtracts from its start. For the segment (1, 0), position 0
                    // is point 1 and position 1 is point 0.
                    PointIndex = startPointIndex > endpointIndex ? startPointIndex - pointIndex : pointIndex + startPointIndex;

                    /**
                     * 下降过程的第一个压力点即上升过程的最后一个压力点，
                     * 则下降过程使用上升过程的基准数据和被检表示值
                    */
                    if (currStroke == TestStroke.Desc && i == 1 &&
                        ((!profile.IsOverPressure && !profile.IsComRange) ||
                         (profile.IsComRange && ((!profile.IsOverPressure2 && isNegative) || (!profile.IsOverPressure && !isNegative)))) &&
                        this.ProgramStatus != TestProgramStatus.CalPreviousPoint)
                    {
                        // The first descending point is the same as the last ascending one. When
                        // the profile's over-pressure flag for this part of the range is off
                        // (IsOverPressure for the positive part, IsOverPressure2 for a negative
                        // compound segment) and the operator is not stepping back, the ascending
                        // reference, reading and image are copied instead of measured again.
                        // Results are then recalculated and the graph refreshed, just as after a
                        // real measurement.
                        for (int p = 0; p < this.UUTTestPanels.Count; p++)
                        {
                            ISO17025_DigitalPressureGauge_TestData td = this.UUTTestPanels[p].UUTTestData as
                                ISO17025_DigitalPressureGauge_TestData;
                            RoundTripDigitalPressureGaugeSetPointData pd = td.PressureData[PointIndex * this.CycleCount + this.CycleIndex - 1];
                            pd.DescRefValue = pd.AscRefValue;
                            pd.DescUUTValue = pd.AscUUTValue;
                            pd.DescImageFileID = pd.AscImageFileID;

                            pd.AssignmentData();
                            pd.Calculate();

                            //下测试点之前刷新图形数据
                            this.UUTTestPanels[p].RefreshGraph();

                            pd.FinishTestDate = DateTime.Now;
                        }
                    }
                    else
                    {

                        // Decides whether the data input panel is closed before control starts.
                        // Without reference-judged stability it closes when a real controller is
                        // present, or when a real reference is present and every gauge is a real
                        // device. With reference-judged stability a real reference alone closes
                        // it. In all other cases the panel keeps its current state.
                        if (!(this.CalibrationProfile.IsReferenceJudgeStable))
                        {
                            if (this.WorkingPressureController != null && this.WorkingPressureController.CommInstance != null && !this.WorkingPressureController.CommInstance.IsVirtualed)
                            {
                                this.IsOpenDataInputPanel = false;
                            }
                            else if (this.WorkingReference != null && this.WorkingReference.CommInstance != null && !this.WorkingReference.CommInstance.IsVirtualed)
                            {
                                bool flag = true;
                                for (int k = 0; k < this.UUTTestPanels.Count; k++)
                                {
                                    ISO17025_DigitalPressureGaugeTestPanelViewModel uutPanelVM = this.UUTTestPanels[k] as ISO17025_DigitalPressureGaugeTestPanelViewModel;
                                    if (uutPanelVM.WorkingDigitalPressureGauge == null ||
                                        uutPanelVM.WorkingDigitalPressureGauge.CommInstance == null ||
                                        uutPanelVM.WorkingDigitalPressureGauge.CommInstance.IsVirtualed)
                                    {
                                        flag = false;
                                        break;
                                    }
                                }
                                if (flag)
                                    this.IsOpenDataInputPanel = false;
                            }
                        }
                        else
                        {
                            if ((this.WorkingReference != null && this.WorkingReference.CommInstance != null && !this.WorkingReference.CommInstance.IsVirtualed))
                            {
                                this.IsOpenDataInputPanel = false;
                            }
                        }

                        #region 设置设定点，控制压力 2014/11/21

                        // Both flags start false for every new set point, so the waits below and
                        // the UI do not carry over the previous point's stable state.
                        this.PressureControllerControlState = false;
                        this.PressureControllerStableState = false;

                        if (this.ProgramStatus == TestProgramStatus.Pausing)
                        {
                            this.SetPauseStatus();
                        }

                        if (this.ProgramStatus == TestProgramStatus.Stopping)
                        {
                            return;
                        }

                        // Clears any navigation status left from the previous point before the new
                        // set point is applied.
                        this.ProgramStatus = TestProgramStatus.Calibrating;

                        this.CurrentSetPoint = points[pointIndex];
                        // Manual control targets the set point plus ManualControlPressureDiff, and
                        // the manual panel is hidden until asked for again.
                        this.ManualControlPressureValue = this.CurrentSetPoint.SetPoint + ManualControlPressureDiff;
                        this.IsShowManualControlPressurePanel = false;

                        testPointCount = 0;
                        // Every gauge starts unconfirmed, with the set point as its provisional
                        // reading.
                        for (int uutPanelIndex = 0; uutPanelIndex < UUTTestPanels.Count; uutPanelIndex++)
                        {
                            UUTTestPanels[uutPanelIndex].IsConfirmUUTValue = false;
                            ISO17025_DigitalPressureGaugeTestPanelViewModel uutPanelVM = this.UUTTestPanels[uutPanelIndex] as ISO17025_DigitalPressureGaugeTestPanelViewModel;
                            uutPanelVM.UUTValue = this.CurrentSetPoint.SetPoint;

                            Cal2Logger.Instance.Debug(string.Format("{0}={1}", uutPanelIndex, UUTTestPanels[uutPanelIndex].UUTValue));
                        }

                        #region 重置校准数据

                        // Rebuilds the in-progress and completed marks on each final-result row,
                        // comparing a row's position in the list with the profile point index.
                        // Rows whose set point is not in this segment are skipped, and the row at
                        // PointIndex is marked in progress. In the positive segment, ascending
                        // marks rows below PointIndex as done and descending marks rows above it.
                        // The negative segment runs toward lower indices, so the directions swap.
                        for (int uutPanelIndex = 0; uutPanelIndex < this.UUTTestPanels.Count; uutPanelIndex++)
                        {
                            ISO17025_DigitalPressureGauge_TestData td = this.UUTTestPanels[uutPanelIndex].UUTTestData as ISO17025_DigitalPressureGauge_TestData;
                            if (td != null)
                            {
                                if (isNegative)
                                {
                                    // The negative segment is scanned from the last row down,
                                    // matching its order of travel.
                                    int i2 = td.PressureDataFinalResult.Count - 1;
                                    while (i2 >= 0)
                                    {
                                        // Rows are matched to segment points by exact set-point
                                        // equality.
                                        if (points.FirstOrDefault(t => t.SetPoint == td.PressureDataFinalResult[i2].SetPoint) == null)
                                        {
                                            i2 -= 1;
                                            continue;
                                        }

                                        if (i2 == this.PointIndex)
                                        {
                                            td.PressureDataFinalResult[i2].IsCalibrating = true;
                                        }
                                        else
                                        {
                                            td.PressureDataFinalResult[i2].IsCalibrating = false;
                                        }
                                        if (this.CurrStroke == TestStroke.Asc)
                                        {
                                            if (i2 > this.PointIndex)
                                            {
                                                td.PressureDataFinalResult[i2].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = true;
                                            }
                                            else
                                            {
                                                td.PressureDataFinalResult[i2].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                                            }
                                        }
                                        else if (this.CurrStroke == TestStroke.Desc)
                                        {
                                            if (i2 < this.PointIndex)
                                            {
                                                td.PressureDataFinalResult[i2].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = true;
                                            }
                                            else
                                            {
                                                td.PressureDataFinalResult[i2].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                                            }
                                        }
                                        else
                                        {
                                            td.PressureDataFinalResult[i2].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                                        }

                                        i2 -= 1;
                                    }
                                }
                                else
                                {
                                    for (int i2 = 0; i2 < td.PressureDataFinalResult.Count; i2++)
                                    {
                                        if (points.FirstOrDefault(t => t.SetPoint == td.PressureDataFinalResult[i2].SetPoint) == null)
                                        {
                                            // While the positive segment is calibrated, rows with
                                            // negative set points are shown as completed and not
                                            // in progress. So is the zero row when zero
                                            // calibration is skipped.
                                            if (td.PressureDataFinalResult[i2].SetPoint < 0.0d
                                                 ||
                                               (td.PressureDataFinalResult[i2].SetPoint == 0.0d && profile.IsZeroPointCalSkipped))
                                            {
                                                td.PressureDataFinalResult[i2].IsCalibrating = false;
                                                td.PressureDataFinalResult[i2].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = true;
                                            }
                                            continue;
                                        }

                                        if (i2 == PointIndex)
                                        {
                                            td.PressureDataFinalResult[i2].IsCalibrating = true;
                                        }
                                        else
                                        {
                                            td.PressureDataFinalResult[i2].IsCalibrating = false;
                                        }
                                        if (this.CurrStroke == TestStroke.Asc)
                                        {
                                            if (i2 < this.PointIndex)
                                            {
                                                td.PressureDataFinalResult[i2].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = true;
                                            }
                                            else
                                            {
                                                td.PressureDataFinalResult[i2].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                                            }
                                        }
                                        else if (this.CurrStroke == TestStroke.Desc)
                                        {
                                            if (i2 > this.PointIndex)
                                            {
                                                td.PressureDataFinalResult[i2].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = true;
                                            }
                                            else
                                            {
                                                td.PressureDataFinalResult[i2].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                                            }
                                        }
                                        else
                                        {
                                            td.PressureDataFinalResult[i2].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                                        }
                                    }
                                }
                            }

                            // The selected entry is the one for this point and cycle. Only the
                            // ascending stroke stamps a start date and clears the finish date, so
                            // a point's start date remains the time it was first reached in the
                            // ascending stroke.
                            this.UUTTestPanels[uutPanelIndex].SelectedPressureSetPointData = td.PressureData[PointIndex * this.CycleCount + this.CycleIndex - 1];
                            if (currStroke == TestStroke.Asc)
                            {
                                this.UUTTestPanels[uutPanelIndex].SelectedPressureSetPointData.StartTestDate = DateTime.Now;
                                this.UUTTestPanels[uutPanelIndex].SelectedPressureSetPointData.FinishTestDate = null;
                            }
                        }

                        #endregion

                        #endregion

                        // Chooses devices for this set point. With a virtual reference, the
                        // reference pressure is simply taken to be the set point.
                        this.GetWorkingSolutionDevice(this.CurrentSetPoint);
                        if (this.WorkingReference != null && this.WorkingReference.CommInstance != null && this.WorkingReference.CommInstance.IsVirtualed)
                        {
                            this.RealReferencePressure = new Pressure(this.CurrentSetPoint.SetPoint, this.CurrentSetPoint.Unit);
                        }

                        // A pause here undoes this pass: pointIndex goes back one step in the
                        // stroke direction and i drops by one, so the next pass reaches the same
                        // point again. For example, ascending at position 2 on pass 3 becomes 1
                        // and 2, and the pre-steps bring it back to 2 and 3.
                        if (this.ProgramStatus == TestProgramStatus.Pausing)
                        {
                            if (currStroke == TestStroke.Asc) pointIndex--;
                            else pointIndex++;
                            i--;
                            continue;
                        }

                        if (this.ProgramStatus == TestProgramStatus.Stopping)
                        {
                            return;
                        }

                        #region 让控制器控制

                        // A real controller is sent the set point in the profile range's unit. A
                        // BeyondSetPointRange exception asks the operator: Yes moves on to the
                        // next point without collecting data, and any other answer ends the
                        // segment. Other controller exceptions are rethrown to CalibrationProcess.
                        if (this.WorkingPressureController != null && !this.WorkingPressureController.CommInstance.IsVirtualed)
                        {
                            Pressure targetPressure = new Pressure(this.CurrentSetPoint.SetPoint, this.CalibrationProfile.Range.Unit.Name);

                            try
                            {
                                this.SetTargetPressure(targetPressure);
                            }
                            catch (PressureControllerSetPressureException ex)
                            {
                                if (ex.ExceptionType == PressureControllerSetPressureException.ControlExceptionType.BeyondSetPointRange)
                                {
                                    MessageBoxResult result = MessageBoxResult.None;

                                    DispatcherInvoke(new Action(
                                        () =>
                                        {
                                            string message = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SETPOINTFLOWOUTSKIP");
                                            result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), message);
                                        }
                                    ));

                                    if (result == MessageBoxResult.Yes)
                                    {
                                        continue;
                                    }
                                    return;
                                }

                                throw ex;
                            }

                            // After a one-second pause, a fresh controller sample is read and its
                            // current pressure converted to the profile unit. This way
                            // RealControllerValue holds a reading for this set point before the
                            // waits begin.
                            System.Threading.Thread.Sleep(1000);

                            PressureControllerMeasureValue controllerValue = (this.WorkingPressureController.CommInstance as IPressureController).GetPressureControllerLiveData();
                            controllerValue.CurrentPressure = new Pressure(
                                                                    UnitConverter.TransferUnit(controllerValue.CurrentPressure.P,
                                                                                               controllerValue.CurrentPressure.Unit,
                                                                                               this.CalibrationProfile.Range.Unit)
                                                                        , this.CalibrationProfile.Range.Unit.Name);
                            this.RealControllerValue = controllerValue;
                        }

                        #endregion

                        // tolerance is the smallest gauge tolerance at this set point and drives
                        // the stability test. maxTolerance is the largest and sets how close the
                        // reference must come before stability is judged; for tolerances 0.05 and
                        // 0.2 they are 0.05 and 0.2. A NaN from one gauge is passed over once any
                        // number has been taken, because comparisons with NaN are false.
                        double tolerance = double.NaN;
                        double maxTolerance = double.NaN;
                        for (int p = 0; p < this.UUTTestPanels.Count; p++)
                        {
                            DigitalPressureGaugeInfo uutInfo = this.UUTTestPanels[p].UUTInfo as DigitalPressureGaugeInfo;
                            double tole = uutInfo.GetTolerance(this.CurrentSetPoint.SetPoint, double.NaN);
                            if (double.IsNaN(tolerance) || tolerance > tole)
                                tolerance = tole;
                            if (double.IsNaN(maxTolerance) || maxTolerance < tole)
                                maxTolerance = tole;
                        }

                        // Set when stability is lost during the hold after stabilizing; the outer
                        // loop then repeats the whole stabilization.
                        bool leakageTest = false;

                        do
                        {
                            #region INS+RstJudge step 1:仪表控压到可以读数为止

                            // Controller-judged stability polls every 0.1 s, skips samples flagged
                            // IsFault, and counts consecutive stable samples, resetting to 0 on an
                            // unstable one. The wait ends once the latest sample is stable and the
                            // count has reached 3, for example after stable, stable, unstable,
                            // stable, stable, stable. Navigation statuses leave the wait early,
                            // and a stop leaves the method.
                            if (!(this.CalibrationProfile.IsReferenceJudgeStable))
                            {
                                if (this.WorkingPressureController != null && this.WorkingPressureController.CommInstance != null && !this.WorkingPressureController.CommInstance.IsVirtualed)
                                {
                                    int times = 0;
                                    do
                                    {
                                        if (this.ProgramStatus == TestProgramStatus.Stopping)
                                        {
                                            return;
                                        }

                                        if (this.ProgramStatus == TestProgramStatus.Pausing ||
                                            this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint ||
                                            this.ProgramStatus == TestProgramStatus.CalPreviousPoint ||
                                            this.ProgramStatus == TestProgramStatus.CalNextPoint ||
                                            this.ProgramStatus == TestProgramStatus.CollectingData)
                                        {
                                            break;
                                        }

                                        DispatcherSleeper.Sleep(0.1);
                                        if (this.RealControllerValue != null)
                                        {
                                            if (this.RealControllerValue.IsFault)
                                            {
                                                continue;
                                            }

                                            if (this.RealControllerValue.ControlMode == PressureControlMode.Control || this.RealControllerValue.ControlMode == PressureControlMode.Control)
                                            {
                                                this.PressureControllerControlState = true;
                                            }

                                            if (!this.RealControllerValue.StableState)
                                                times = 0;
                                            else
                                                times += 1;

                                            this.PressureControllerStableState = this.RealControllerValue.StableState;
                                        }
                                    } while (this.RealControllerValue == null || !this.RealControllerValue.StableState || times < 3);
                                }
                            }
                            else
                            {
                                // Reference-judged stability is used only with a real reference.
                                // It first waits until the reference is within maxTolerance of the
                                // set point, with the stable flag held false during the approach.
                                // It then starts a fresh DataCollector and waits until
                                // IsStableByReferenceJudge(tolerance) succeeds.
                                if ((this.WorkingReference != null && this.WorkingReference.CommInstance != null && !this.WorkingReference.CommInstance.IsVirtualed))
                                {
                                    do
                                    {
                                        if (this.ProgramStatus == TestProgramStatus.Stopping)
                                        {
                                            return;
                                        }

                                        if (this.ProgramStatus == TestProgramStatus.Pausing ||
                                            this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint ||
                                            this.ProgramStatus == TestProgramStatus.CalPreviousPoint ||
                                            this.ProgramStatus == TestProgramStatus.CalNextPoint ||
                                            this.ProgramStatus == TestProgramStatus.CollectingData)
                                        {
                                            break;
                                        }

                                        DispatcherSleeper.Sleep(0.1);
                                        if (this.RealControllerValue != null)
                                        {
                                            if (this.RealControllerValue.IsFault)
                                            {
                                                continue;
                                            }

                                            if (this.RealControllerValue.ControlMode == PressureControlMode.Control || this.RealControllerValue.ControlMode == PressureControlMode.Control)
                                            {
                                                this.PressureControllerControlState = true;
                                            }

                                            this.PressureControllerStableState = false;
                                        }
                                    } while (this.RealControllerValue == null || !IsReferencePressureCloseToCurrentSetPoint(maxTolerance));

                                    // The collector's threshold is tolerance divided by the
                                    // profile's Stability value, for example 0.05 / 5 = 0.01. It
                                    // also takes the profile's count limit and a time limit in
                                    // seconds. Because it is created after the approach, the new
                                    // collector holds no readings from the approach itself.
                                    this.BalanceInstance = new DataCollector(tolerance / this.CalibrationProfile.Stability, this.CalibrationProfile.LimitCountCapacity, new TimeSpan(0, 0, this.CalibrationProfile.LimitTimeCapacity));

                                    do
                                    {
                                        if (this.ProgramStatus == TestProgramStatus.Stopping)
                                        {
                                            return;
                                        }

                                        if (this.ProgramStatus == TestProgramStatus.Pausing ||
                                            this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint ||
                                            this.ProgramStatus == TestProgramStatus.CalPreviousPoint ||
                                            this.ProgramStatus == TestProgramStatus.CalNextPoint ||
                                            this.ProgramStatus == TestProgramStatus.CollectingData)
                                        {
                                            break;
                                        }

                                        DispatcherSleeper.Sleep(0.1);
                                        if (this.RealControllerValue != null)
                                        {
                                            if (this.RealControllerValue.IsFault)
                                            {
                                                continue;
                                            }

                                            if (this.RealControllerValue.ControlMode == PressureControlMode.Control || this.RealControllerValue.ControlMode == PressureControlMode.Control)
                                            {
                                                this.PressureControllerControlState = true;
                                            }

                                            this.PressureControllerStableState = this.IsStableByReferenceJudge(tolerance);
                                        }
                                    } while (this.RealControllerValue == null || !this.PressureControllerStableState);
                                }
                            }

                            #endregion

                            #region INS+RstJudge step 2:控制稳定后检查是否泄漏，未稳定则等待操作人员读数

                            // Once stable, controller-judged mode may hold the pressure for
                            // DelayAfterStablity seconds. A zero or negative delay only pumps the
                            // dispatcher once.
                            leakageTest = false;
                            if (this.PressureControllerStableState)
                            {
                                if (this.CalibrationProfile.IsReferenceJudgeStable == false)
                                {
                                    if (!(GlobalParam.Instance.DelayAfterStablity > 0))
                                    {
                                        Thread.Sleep(0);
                                        System.Windows.Threading.Dispatcher.CurrentDispatcher.DoEvents();
                                    }
                                    else
                                    {
                                        // During the hold the controller is polled about every 30
                                        // ms. An unstable report sets leakageTest and clears the
                                        // stable flag, so stabilization starts again; with a
                                        // 5-second delay, stability lost at 2 s restarts the wait.
                                        DateTime time = DateTime.Now;
                                        do
                                        {
                                            if (this.ProgramStatus == TestProgramStatus.Stopping)
                                            {
                                                return;
                                            }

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
                                            System.Windows.Threading.Dispatcher.CurrentDispatcher.DoEvents();
                                            if (this.RealControllerValue.StableState == false)
                                            {
                                                leakageTest = true;
                                                this.PressureControllerStableState = this.RealControllerValue.StableState;
                                                break;
                                            }
                                        } while ((DateTime.Now - time).TotalSeconds < GlobalParam.Instance.DelayAfterStablity);
                                    }
                                }
                            }
                            else
                            {
                                // Reached when stability was not reached, either after a
                                // navigation status or with no real judging device. The loop waits
                                // in 0.2 s steps until a navigation or stop status appears. If
                                // every gauge is real, it also ends when the data input panel
                                // opens. Otherwise, with no recognizer, it ends at once when the
                                // device that judges stability in the chosen mode is missing or
                                // virtual, so manual setups go straight to data entry.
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

                                    if (showMeasuredUUT)
                                    {
                                        if (this.IsOpenDataInputPanel == true)
                                        {
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        if (this.EnabledInstrumentReconginer == false)
                                        {
                                            if (this.CalibrationProfile.IsReferenceJudgeStable == false)
                                            {
                                                if (!(this.WorkingPressureController != null && this.WorkingPressureController.CommInstance != null && !this.WorkingPressureController.CommInstance.IsVirtualed))
                                                {
                                                    break;
                                                }
                                            }
                                            else
                                            {
                                                if (!(this.WorkingReference != null && this.WorkingReference.CommInstance != null && !this.WorkingReference.CommInstance.IsVirtualed))
                                                {
                                                    break;
                                                }
                                            }
                                        }
                                    }

                                    DispatcherSleeper.Sleep(0.2);
                                }
                            }

                            #endregion

                        } while (leakageTest);

                        // After stabilization the status decides what happens. A stop ends the
                        // method, pause or redo repeats the point as in the earlier pause check,
                        // and CalNextPoint falls through to data collection. CalPreviousPoint
                        // moves both counters back two, so the next pre-step lands on the previous
                        // point; ascending at position 3 on pass 4 becomes 1 and 2, then 2 and 3.
                        // At the first point of a stroke, stepping back falls through and collects
                        // the current point.
                        if (this.ProgramStatus == TestProgramStatus.Stopping)
                        {
                            return;
                        }
                        else if (this.ProgramStatus == TestProgramStatus.Pausing || this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                        {
                            if (currStroke == TestStroke.Asc) pointIndex--;
                            else pointIndex++;
                            i--;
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
                                    i -= 2;
                                    continue;
                                }
                            }
                            else
                            {
                                if (pointIndex < points.Count - 1)
                                {
                                    pointIndex += 2;
                                    i -= 2;
                                    continue;
                                }
                            }
                        }

                        // If collection was started by the operator, the confirmations already
                        // made are kept; otherwise every gauge starts unconfirmed.
                        if (this.ProgramStatus != TestProgramStatus.CollectingData)
                        {
                            for (int k = 0; k < this.UUTTestPanels.Count; k++)
                            {
                                this.UUTTestPanels[k].IsConfirmUUTValue = false;
                            }
                        }

                        this.ProgramStatus = TestProgramStatus.CollectingData;

                        #region 设置数据

                        // At a zero set point in the descending stroke, without a recognizer,
                        // IsZero may wait for the reference to settle near zero before readings
                        // are taken.
                        if (currStroke == TestStroke.Desc &&
                            (this.CurrentSetPoint == null ? false : (this.CurrentSetPoint.SetPoint == 0)))
                        {
                            if (!this.EnabledInstrumentReconginer)
                            {
                                IsZero();
                            }
                        }

                        // Prefills each gauge the same way OpenDataInputPanel does. With a virtual
                        // reference, the shared reference pressure is set once from the first
                        // panel's stored reference value for this stroke, or from the set point
                        // when none is stored. showUUtPanelInputBox ends up false when any gauge
                        // needs manual entry.
                        bool showUUtPanelInputBox = true;
                        for (int k = 0; k < this.UUTTestPanels.Count; k++)
                        {
                            ISO17025_DigitalPressureGaugeTestPanelViewModel uutPanelVM = this.UUTTestPanels[k] as ISO17025_DigitalPressureGaugeTestPanelViewModel;
                            if (uutPanelVM.WorkingDigitalPressureGauge != null &&
                                uutPanelVM.WorkingDigitalPressureGauge.CommInstance != null &&
                                !uutPanelVM.WorkingDigitalPressureGauge.CommInstance.IsVirtualed)
                            {
                                uutPanelVM.IsConfirmUUTValue = true;
                            }
                            else
                            {
                                uutPanelVM.UUTValue = this.CurrentSetPoint.SetPoint;
                                showUUtPanelInputBox = false;
                            }

                            ISO17025_DigitalPressureGauge_TestData td = this.UUTTestPanels[k].UUTTestData as ISO17025_DigitalPressureGauge_TestData;
                            RoundTripDigitalPressureGaugeSetPointData pd = td.PressureData[PointIndex * this.CycleCount + this.CycleIndex - 1];

                            if (currStroke == TestStroke.Asc)
                            {
                                if (this.WorkingReference != null && this.WorkingReference.CommInstance != null && this.WorkingReference.CommInstance.IsVirtualed)
                                {
                                    if (k == 0)
                                    {
                                        this.RealReferencePressure = double.IsNaN(pd.AscRefValue) ? new Pressure(this.CurrentSetPoint.SetPoint, this.CurrentSetPoint.Unit) : new Pressure((double)pd.AscRefValue, this.CurrentSetPoint.Unit);
                                    }
                                }

                                if (!double.IsNaN(pd.AscUUTValue))
                                    uutPanelVM.UUTValue = pd.AscUUTValue;
                            }
                            else
                            {
                                if (this.WorkingReference != null && this.WorkingReference.CommInstance != null && this.WorkingReference.CommInstance.IsVirtualed)
                                {
                                    if (k == 0)
                                    {
                                        this.RealReferencePressure = double.IsNaN(pd.DescRefValue) ? new Pressure(this.CurrentSetPoint.SetPoint, this.CurrentSetPoint.Unit) : new Pressure((double)pd.DescRefValue, this.CurrentSetPoint.Unit);
                                    }
                                }

                                if (!double.IsNaN(pd.DescUUTValue))
                                    uutPanelVM.UUTValue = pd.DescUUTValue;
                                else
                                {
                                    if (!double.IsNaN(pd.AscUUTValue))
                                        uutPanelVM.UUTValue = pd.AscUUTValue;
                                }
                            }
                        }
                        #endregion

                        #region 弹出被检表输入窗口

                        // Without a recognizer, the input panel is initialized and opened only if
                        // some gauge needs manual entry. With a recognizer, an online auto reader
                        // reads the gauges (after IsZero at a descending zero point), and an
                        // offline reader pauses the calibration.
                        if (!this.EnabledInstrumentReconginer)
                        {
                            if (showUUtPanelInputBox == false)
                            {
                                InitDataInputPanel();
                                IsOpenDataInputPanel = true;
                            }
                        }
                        else
                        {
                            if (this.IsAutoReaderOnLine())
                            {
                                if (currStroke == TestStroke.Desc && (this.CurrentSetPoint == null ? false : (this.CurrentSetPoint.SetPoint == 0)))
                                {
                                    IsZero();
                                }

                                AutoReadUUTValue();
                            }
                            else
                            {
                                this.PauseCalibration();
                            }
                        }

                        #endregion

                        // Waits in 0.2 s steps until every gauge is confirmed, keeping the control
                        // and stable indicators current from the controller or the reference
                        // collector. A navigation status ends the wait, and a stop ends the
                        // method.
                        showUUtPanelInputBox = true;
                        do
                        {
                            if (this.ProgramStatus == TestProgramStatus.Stopping)
                            {
                                return;
                            }

                            if (this.ProgramStatus == TestProgramStatus.Pausing ||
                                this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint ||
                                this.ProgramStatus == TestProgramStatus.CalPreviousPoint ||
                                this.ProgramStatus == TestProgramStatus.CalNextPoint)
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

                            if (this.CalibrationProfile.IsReferenceJudgeStable == false)
                            {
                                if (this.RealControllerValue != null)
                                    this.PressureControllerStableState = this.RealControllerValue.StableState;
                            }
                            else
                            {
                                if (this.BalanceInstance != null)
                                    this.PressureControllerStableState = this.IsStableByReferenceJudge(tolerance);
                            }

                            DispatcherSleeper.Sleep(0.2);
                            showUUtPanelInputBox = true;
                            for (int k = 0; k < this.UUTTestPanels.Count; k++)
                            {
                                if (!this.UUTTestPanels[k].IsConfirmUUTValue)
                                {
                                    showUUtPanelInputBox = false;
                                    break;
                                }
                            }

                        } while (showUUtPanelInputBox == false);

                        #region 获取环境温湿度数据

                        // Environment data is fetched for the profile at each point, after
                        // readings are confirmed and before they are saved.
                        GlobalDAO.GetEnvironmentRealInfo(this.CalibrationProfile);

                        #endregion

                        #region 处理暂停、重测及跳点

                        // Navigation is checked again because the operator may act during data
                        // entry. Pause and redo repeat the point, and step back moves to the
                        // previous point as before. CalNextPoint first confirms the prefilled
                        // values through GoNextPointConfirmDataInput and then saves them.
                        if (this.ProgramStatus == TestProgramStatus.Pausing || this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                        {
                            if (currStroke == TestStroke.Asc)
                                pointIndex--;
                            else
                                pointIndex++;
                            i--;
                            continue;
                        }
                        else if (this.ProgramStatus == TestProgramStatus.CalNextPoint)
                        {
                            GoNextPointConfirmDataInput(currStroke);
                        }
                        else if (this.ProgramStatus == TestProgramStatus.CalPreviousPoint)
                        {
                            if (currStroke == TestStroke.Asc)
                            {
                                if (pointIndex > 0)
                                {
                                    pointIndex = pointIndex - 2;
                                    i = i - 2;
                                    continue;
                                }
                            }
                            else
                            {
                                if (pointIndex < points.Count - 1)
                                {
                                    pointIndex = pointIndex + 2;
                                    i = i - 2;
                                    continue;
                                }
                            }
                        }

                        #endregion

                        #region 保存数据

                        // Saves the point for each gauge into the ascending or descending fields:
                        // the reference pressure, the confirmed reading, the device's original
                        // value when available and the image ID. With DefaultDescEqualAsc the
                        // ascending values are also copied into the descending fields.
                        // AssignmentData and Calculate update the derived results before the graph
                        // refresh and the finish date.
                        for (int p = 0; p < this.UUTTestPanels.Count; p++)
                        {
                            // Read before the values are written. A NaN result, returned when the
                            // device cannot supply the value, leaves the stored original value
                            // unchanged.
                            double origianlValue = GetDigitalPressureGaugeOriginalValue(this.UUTTestPanels[p], currStroke);

                            ISO17025_DigitalPressureGauge_TestData td = this.UUTTestPanels[p].UUTTestData as ISO17025_DigitalPressureGauge_TestData;
                            RoundTripDigitalPressureGaugeSetPointData pd = td.PressureData[PointIndex * this.CycleCount + this.CycleIndex - 1];

                            if (currStroke == TestStroke.Asc)
                            {
                                pd.AscRefValue = this.RealReferencePressure.P;
                                pd.AscUUTValue = (this.UUTTestPanels[p] as ISO17025_DigitalPressureGaugeTestPanelViewModel).UUTValue;
                                if (!double.IsNaN(origianlValue))
                                    pd.AscUUTOriginalValue = origianlValue;
                                pd.AscImageFileID = (this.UUTTestPanels[p] as ISO17025_DigitalPressureGaugeTestPanelViewModel).NotTappedUUTValueImageFileID;

                                if (this.DefaultDescEqualAsc)
                                {
                                    pd.DescRefValue = pd.AscRefValue;
                                    pd.DescUUTValue = pd.AscUUTValue;
                                    pd.DescUUTOriginalValue = pd.AscUUTOriginalValue;
                                    pd.DescImageFileID = pd.AscImageFileID;
                                }
                            }
                            else
                            {
                                pd.DescRefValue = this.RealReferencePressure.P;
                                pd.DescUUTValue = (this.UUTTestPanels[p] as ISO17025_DigitalPressureGaugeTestPanelViewModel).UUTValue;
                                if (!double.IsNaN(origianlValue))
                                    pd.DescUUTOriginalValue = origianlValue;
                                pd.DescImageFileID = (this.UUTTestPanels[p] as ISO17025_DigitalPressureGaugeTestPanelViewModel).NotTappedUUTValueImageFileID;
                            }

                            pd.AssignmentData();
                            pd.Calculate();

                            //下测试点之前刷新图形数据
                            this.UUTTestPanels[p].RefreshGraph();

                            pd.FinishTestDate = DateTime.Now;
                        }

                        #endregion
                    }

                    #region 过压检查

                    // Over-pressure runs only after an ascending point of a round-trip profile,
                    // and only where the profile requires it for that PointIndex.
                    if (currStroke == TestStroke.Asc && profile.DivisionMethod != CalibrationPointDivisionMethod.OneWay)
                    {
                        if (this.CalibrationProfile.RequiredExecuteOverPressureOfJJG(this.PointIndex))
                        {
                            this.ExecuteOverPressure();
                        }
                    }

                    #endregion
                }
            }

            #endregion
        }

        /// <summary>
        /// Used when the operator skips forward during data entry. Real devices are confirmed and
        /// manual gauges get the same prefill as in OpenDataInputPanel; then ConfirmDataInput(true)
        /// is called with those values in place.
        /// </summary>
        private void GoNextPointConfirmDataInput(TestStroke currStroke)
        {
            for (int p = 0; p < this.UUTTestPanels.Count; p++)
            {
                ISO17025_DigitalPressureGaugeTestPanelViewModel uutPanelVM = this.UUTTestPanels[p] as ISO17025_DigitalPressureGaugeTestPanelViewModel;
                if (uutPanelVM.WorkingDigitalPressureGauge != null &&
                    uutPanelVM.WorkingDigitalPressureGauge.CommInstance != null &&
                    !uutPanelVM.WorkingDigitalPressureGauge.CommInstance.IsVirtualed)
                {
                    uutPanelVM.IsConfirmUUTValue = true;
                }
                else
                {
                    uutPanelVM.UUTValue = this.CurrentSetPoint.SetPoint;
                    ISO17025_DigitalPressureGauge_TestData td = this.UUTTestPanels[p].UUTTestData as ISO17025_DigitalPressureGauge_TestData;
                    RoundTripDigitalPressureGaugeSetPointData pd = td.PressureData[PointIndex * this.CycleCount + this.CycleIndex - 1];

                    if (currStroke == TestStroke.Asc)
                    {
                        if (!double.IsNaN(pd.AscUUTValue))
                            uutPanelVM.UUTValue = pd.AscUUTValue;
                    }
                    else
                    {
                        if (!double.IsNaN(pd.DescUUTValue))
                            uutPanelVM.UUTValue = pd.DescUUTValue;
                        else
                        {
                            if (!double.IsNaN(pd.AscUUTValue))
                                uutPanelVM.UUTValue = pd.AscUUTValue;
                        }
                    }
                }
            }

            this.ConfirmDataInput(true);
        }

        #endregion

        #region Calibrate ATM

        /// <summary>
        /// Set by InitializeUUTReadingDevice when any panel's test data asks for the single-point
        /// barometer check. It gates CalibrateAtmModule and the barometer reading in
        /// ReadReferenceMoreLiveData.
        /// </summary>
        private bool _IsCalATM = false;
        /// <summary>
        /// 是否校准大气压
        /// </summary>
        public bool IsCalATM
        {
            get { return this._IsCalATM; }
            set { SetPropertyValue(ref this._IsCalATM, value, () => this.IsCalATM); }
        }

        /// <summary>
        /// 是否支持大气压校准
        /// </summary>
        public bool IsSupportAtmCal
        {
            get
            {
                // Barometer calibration is offered only in traditional mode or without station
                // support, and only when it is enabled in the global digital gauge settings.
                return (this.TestConfiguration.UsingTraditionalModel || !this.IsSupportStation) && GlobalParam.Instance.DigitalPressureGauge.DigitalEnableBarometerCalibrationAndAdjustment;
            }
        }

        /// <summary>
        /// Opened by CalibrateAtmModule when no device can read the barometer. It is closed either
        /// by ConfirmBarometerDataInput or when that method finishes.
        /// </summary>
        private bool _IsOpenBarometerDataInputPanel;
        /// <summary>
        /// 是否弹出大气压数据输入面板
        /// </summary>
        public bool IsOpenBarometerDataInputPanel
        {
            get { return _IsOpenBarometerDataInputPanel; }
            set
            {
                SetPropertyValue(ref this._IsOpenBarometerDataInputPanel, value, () => this.IsOpenBarometerDataInputPanel);
            }
        }

        /// <summary>
        /// Cleared when manual entry is needed and set by ConfirmBarometerDataInput; the barometer
        /// wait loop ends once it is true.
        /// </summary>
        private bool _IsConfirmRefAtmValue;
        /// <summary>
        /// 是否已确认参考大气压值
        /// </summary>
        public bool IsConfirmRefAtmValue
        {
            get { return this._IsConfirmRefAtmValue; }
            set { SetPropertyValue(ref this._IsConfirmRefAtmValue, value, () => this.IsConfirmRefAtmValue); }
        }

        /// <summary>
        /// Held in RefAtmUnit and converted into each gauge's barometer unit when results are
        /// stored.
        /// </summary>
        private double _RefAtmValue;
        /// <summary>
        /// 参考大气压值
        /// </summary>
        public double RefAtmValue
        {
            get { return this._RefAtmValue; }
            set { SetPropertyValue(ref this._RefAtmValue, value, () => this.RefAtmValue); }
        }

        /// <summary>
        /// Text form of RefAtmValue, rounded to one digit more than GetDataDigits gives for the
        /// barometer resolution.
        /// </summary>
        private string _RefAtmValueString;
        public string RefAtmValueString
        {
            get { return this._RefAtmValueString; }
            set { SetPropertyValue(ref this._RefAtmValueString, value, () => this.RefAtmValueString); }
        }

        private Unit _RefAtmUnit;
        /// <summary>
        /// 参考大气压单位
        /// </summary>
        public Unit RefAtmUnit
        {
            get { return this._RefAtmUnit; }
            set { SetPropertyValue(ref this._RefAtmUnit, value, () => this.RefAtmUnit); }
        }

        /// <summary>
        /// 控制器或标准器是否可自动读取大气压值
        /// </summary>
        public bool IsSupportAutoReadingBarometerValue
        {
            // True when either the controller or a separate reference can report barometric
            // pressure, in which case no manual entry is asked for.
            get { return IsWorkingReferenceSupportReadingBarometerValue || IsWorkingControllerSupportReadingBarometerValue; }
        }

        /// <summary>
        /// Set by InitializeWorkingPressureController: true only for a real controller implementing
        /// IDigitalBarometer whose IsExist reports a barometer.
        /// </summary>
        private bool _IsWorkingControllerSupportReadingBarometerValue;
        public bool IsWorkingControllerSupportReadingBarometerValue
        {
            get { return this._IsWorkingControllerSupportReadingBarometerValue; }
            set { SetPropertyValue(ref this._IsWorkingControllerSupportReadingBarometerValue, value, () => this.IsWorkingControllerSupportReadingBarometerValue); }
        }

        /// <summary>
        /// Set by InitializeWorkingReference. When the reference is the controller, it copies the
        /// controller flag.
        /// </summary>
        private bool _IsWorkingReferenceSupportReadingBarometerValue;
        public bool IsWorkingReferenceSupportReadingBarometerValue
        {
            get { return this._IsWorkingReferenceSupportReadingBarometerValue; }
            set { SetPropertyValue(ref this._IsWorkingReferenceSupportReadingBarometerValue, value, () => this.IsWorkingReferenceSupportReadingBarometerValue); }
        }

        /// <summary>
        /// Runs the barometer check after the pressure points, with the status set to
        /// CollectingData and the pause button hidden. Without automatic reading, the reference
        /// field is prefilled with standard atmosphere (101.325 kPa) in the first barometer-testing
        /// gauge's unit and the input panel opens. The method then waits for confirmation and
        /// copies the reference and each gauge's barometer readings into its test data.
        /// </summary>
        private void CalibrateAtmModule()
        {
            this.ProgramStatus = TestProgramStatus.CollectingData;
            this.PauseButtonVisibility = System.Windows.Visibility.Collapsed;

            if (!IsSupportAutoReadingBarometerValue)
            {
                this.IsConfirmRefAtmValue = false;
                var uutPanelVM = this.UUTTestPanels.OfType<ISO17025_DigitalPressureGaugeTestPanelViewModel>().FirstOrDefault(i => i.AtmInfo != null && i.AtmInfo.IsExist && i.AtmInfo.IsTest);
                int dcPrec = DecimalDigitsRound.GetDataDigits(uutPanelVM.AtmInfo.Resolution);
                this.RefAtmUnit = uutPanelVM.AtmInfo.PressureRange.Unit;
                // The prefill is rounded to one digit more than GetDataDigits gives for the
                // resolution; with 2 digits, 101.325 kPa stays 101.325.
                double pressure = UnitConverter.TransferUnit(101.325, PressureUnit.kPa, this.RefAtmUnit);
                RefAtmValue = DecimalDigitsRound.RoundDouble(pressure, (dcPrec + 1));
                if (!double.IsNaN(RefAtmValue))
                    RefAtmValueString = DecimalDigitsRound.Round(RefAtmValue, (dcPrec + 1));
            }
            else
            {
                this.IsConfirmRefAtmValue = true;
            }

            if (!IsSupportAutoReadingBarometerValue)
            {
                this.IsOpenBarometerDataInputPanel = true;
            }

            // Polls every 0.2 s until no gauge that checks the barometer is still waiting for a
            // manual reference value; with automatic reading it ends after the first poll. A stop
            // returns, and navigation statuses end the wait.
            bool findFlag = true;
            do
            {
                if (this.ProgramStatus == TestProgramStatus.Stopping)
                    return;

                if (this.ProgramStatus == TestProgramStatus.Pausing ||
                   this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint ||
                   this.ProgramStatus == TestProgramStatus.CalPreviousPoint ||
                   this.ProgramStatus == TestProgramStatus.CalNextPoint)
                    break;

                DispatcherSleeper.Sleep(0.2);
                findFlag = true;
                for (int p = 0; p < this.UUTTestPanels.Count; p++)
                {
                    var uutPanelVM = this.UUTTestPanels[p] as ISO17025_DigitalPressureGaugeTestPanelViewModel;
                    var td = uutPanelVM.UUTTestData as ISO17025_DigitalPressureGauge_TestData;
                    if (td.IsCheckAtmSinglePoint && this.IsConfirmRefAtmValue == false && !this.IsSupportAutoReadingBarometerValue)
                    {
                        findFlag = false;
                        break;
                    }
                }
            } while (findFlag == false);

            //确认大气压
            for (int p = 0; p < this.UUTTestPanels.Count; p++)
            {
                // Each gauge that checks the barometer gets the reference converted from
                // RefAtmUnit into its own unit and rounded. It also receives its live barometer
                // reading, that reading's text and its original value, as last read by
                // ReadUUTLiveData.
                var uutPanelVM = this.UUTTestPanels[p] as ISO17025_DigitalPressureGaugeTestPanelViewModel;
                var td = this.UUTTestPanels[p].UUTTestData as ISO17025_DigitalPressureGauge_TestData;
                if (td.IsCheckAtmSinglePoint)
                {
                    int dcPrec = DecimalDigitsRound.GetDataDigits(uutPanelVM.AtmInfo.Resolution);
                    Unit unit = uutPanelVM.AtmInfo.PressureRange.Unit;
                    double tempValue = UnitConverter.TransferUnit(RefAtmValue, RefAtmUnit, unit);
                    if (!double.IsNaN(tempValue))
                    {
                        td.RefAtmValue = DecimalDigitsRound.RoundDouble(tempValue, (dcPrec + 1));
                        td.RefAtmValueString = DecimalDigitsRound.Round(tempValue, (dcPrec + 1));
                    }
                    td.UUTAtmValue = uutPanelVM.UUTAtmValue;
                    td.UUTAtmValueString = uutPanelVM.UUTAtmValueString;
                    td.UUTAtmOriginalValue = uutPanelVM.UUTAtmOriginalValue;
                }
            }

            // Closes the panel even when automatic reading made it unnecessary.
            this.IsOpenBarometerDataInputPanel = false;
        }

        /// <summary>
        /// 确认大气压数据输入
        /// </summary>
        private void ConfirmBarometerDataInput()
        {
            // Acts only while data is being collected with the barometer panel open, so a stray
            // command at any other time has no effect.
            if (this.ProgramStatus == TestProgramStatus.CollectingData && IsOpenBarometerDataInputPanel)
            {
                this.IsConfirmRefAtmValue = true;
                this.IsOpenBarometerDataInputPanel = false;
            }
        }

        #endregion

        #region Scan UUT

        /// <summary>
        /// 扫描UUT
        /// </summary>
        public override void ScanUUT()
        {
            // Station mode needs a non-traditional configuration and station support; in that mode
            // the scan dialog is offered the enabled station names. After a confirmed scan,
            // station mode hands each scanned device to the station whose name it carries.
            // Traditional mode instead replaces matching panels with new ones built from the scan
            // results.
            bool isStationMode = (TestConfiguration==null? false:!TestConfiguration.UsingTraditionalModel) && this.IsSupportStation;
            ScanDigitalPressureGaugeViewModel vm = new ScanDigitalPressureGaugeViewModel(this.UsingSolutionDevices, this.TestConfiguration.Configuration, IsSupportAtmCal);
            if (isStationMode)
            {
                vm.Stations = new ObservableCollection<string>(
                    this.TestProgramStations.Where(t => t.Enabled).Select(t => t.Name));
                vm.IsShowSelectStation = true;
                vm.IsStationMode = true;
            }
            bool? dialogResult = ModuleManager.Instance.ShowView(this._uiVisualizer, "Cal2UI_TestProgram_ScanDigitalPressureGaugeView", vm, this.View, this.MyWindow);
            if (dialogResult != null && dialogResult.Value == true)
            {
                if (isStationMode)
                {
                    #region  站场模式
                    int count = 0;
                    foreach (var station in this.TestProgramStations)
                    {
                        if (station.Enabled)
                        {
                            // A station receives at most the first scanned device carrying its
                            // name. For ZigBee devices the MAC address is passed only if it
                            // appears in the wireless instance's device address list; otherwise an
                            // empty address is passed.
                            DigitalPressureGaugeScanedDevice scanDevice = vm.ScanedDeviceList.FirstOrDefault(t => t.StationName == station.Name);
                            DigitalPressureGaugeStationViewModel stationVm = station as DigitalPressureGaugeStationViewModel;
                            if (scanDevice != null && stationVm != null)
                            {
                                string macAddress = string.Empty;
                                if (scanDevice.CommConfig.CommunicationMode == CommunicationMode.ZIGBEE)
                                {
                                    if (!string.IsNullOrEmpty(scanDevice.ZigbeeMacAddress))
                                    {
                                        string mactemp = ((scanDevice.DeviceInfo.CommInstance.DeviceCommInstance as DPGW_Wireless).DeviceAddressList.Keys.FirstOrDefault(k => k == (scanDevice.ZigbeeMacAddress)));
                                        if (!string.IsNullOrEmpty(mactemp))
                                        {
                                            macAddress = mactemp;
                                        }
                                    }
                                    count++;
                                }
                                stationVm.SetScanUUTToStation(scanDevice, macAddress);
                            }
                        }
                    }
                    #endregion
                }
                else
                {
                    #region 传统模式
                    // Runs backwards so RemoveAt does not shift panels still to be checked. A
                    // panel with a device is removed when IsSameDevice matches any scanned device.
                    // A panel without one is removed when its UUT ID is non-empty and equals a
                    // scanned device's UUT ID.
                    for (int i = this.UUTTestPanels.Count - 1; i >= 0; i--)
                    {
                        ISO17025_DigitalPressureGaugeTestPanelViewModel deletedPanel = this.UUTTestPanels[i] as ISO17025_DigitalPressureGaugeTestPanelViewModel;
                        foreach (DigitalPressureGaugeScanedDevice sdev in vm.AvailableList)
                        {
                            if (deletedPanel != null && deletedPanel.WorkingDigitalPressureGauge != null)
                            {
                                if (IsSameDevice(deletedPanel, sdev))
                                {
                                    this.UUTTestPanels.RemoveAt(i); //删除当前选择的压力头
                                    break;
                                }
                            }
                            else if (!string.IsNullOrEmpty(deletedPanel.UUTInfo.UUTID) && sdev.UUTInfo.UUTID.Equals(deletedPanel.UUTInfo.UUTID))
                            {
                                this.UUTTestPanels.RemoveAt(i); //删除当前选择的压力头
                                break;
                            }
                        }
                    }

                    // Gauges whose accuracy type is known but not accepted by the configuration
                    // are collected and skipped, with each type listed once. They are reported
                    // together by ShowCannotAddingUUTList after all devices are processed.
                    var acceptedAccuracyTypes = this.TestConfiguration.Configuration.GetAccuracyTypeList();
                    List<PressureGaugeInfo> cannotAddingUUTInfoList = new List<PressureGaugeInfo>();
                    List<AccuracyType> cannotAddingUUTAccuracyTypeList = new List<AccuracyType>();
                    int macExist = 0;
                    foreach (DigitalPressureGaugeScanedDevice sd in vm.AvailableList)
                    {
                        if (sd.UUTInfo is PressureGaugeInfo)
                        {
                            PressureGaugeInfo gaugeInfo = sd.UUTInfo as PressureGaugeInfo;
                            if ((gaugeInfo.Accuracy != null) && !(gaugeInfo.Accuracy.Type.IsUnknown()) && (!acceptedAccuracyTypes.Contains(gaugeInfo.Accuracy.Type)))
                            {
                                if (!cannotAddingUUTAccuracyTypeList.Contains(gaugeInfo.Accuracy.Type))
                                    cannotAddingUUTAccuracyTypeList.Add(gaugeInfo.Accuracy.Type);
                                cannotAddingUUTInfoList.Add(gaugeInfo);
                                continue;
                            }
                        }

                        #region 获取校准程序

                        // Each scanned device that carries a profile replaces CalibrationProfile,
                        // so the last such device decides the profile used.
                        if (sd.UUTInfo != null && sd.UUTInfo.DUTProfile != null)
                        {
                            this.CalibrationProfile = sd.UUTInfo.DUTProfile as PressureCalibrationProfile;
                        }

                        #endregion

                        #region 生产UUT面板列表

                        var newUUTTestPanel = CreateUUTTestPanel(sd.UUTInfo) as ISO17025_DigitalPressureGaugeTestPanelViewModel;
                        #endregion

                        #region 获取关联到被检表的设备
                        // The panel keeps the scanned device and the communication settings found
                        // by the scan; IsSameDevice compares against these settings on the next
                        // scan.
                        newUUTTestPanel.WorkingDigitalPressureGauge = sd.DeviceInfo;
                        newUUTTestPanel.WorkingDigitalPressureGauge.CurrentCommunicationConfig = sd.CommConfig;
                        #endregion

                        #region 获取被检表支持的操作，如用户校准


                        newUUTTestPanel.IsUserCalibrationSupported = sd.IsSupportUserCalibration;
                        newUUTTestPanel.IsSupportsDirectWriteDataCalibration = sd.IsSupportDirectWriteCalibrationData;
                        // Barometer details are copied only when barometer calibration is
                        // supported, and a missing AtmInfo is created first.
                        if (IsSupportAtmCal)
                        {
                            if (newUUTTestPanel.AtmInfo == null)
                            {
                                newUUTTestPanel.AtmInfo = new AtmInfoOfDigitalPressureGauge();
                            }
                            newUUTTestPanel.AtmInfo.IsExist = sd.IsAtmExist;
                            newUUTTestPanel.AtmInfo.PressureRange = sd.AtmPressureRange;
                            newUUTTestPanel.AtmInfo.PressureAccuracy = sd.AtmPressureAccuracy;
                            newUUTTestPanel.AtmInfo.Resolution = sd.AtmResolution;
                            newUUTTestPanel.AtmInfo.Tolerance = sd.AtmTolerance;
                        }
                        #endregion

                        // Stored so InitializeUUTReadingDevice can set this address on the device
                        // before initializing it.
                        newUUTTestPanel.address = sd.DeviceInfo.CommInstance.DeviceAddress;

                        #region 获取Zigbee Mac地址
                        // The MAC is stored only when the scanned one is in the wireless
                        // instance's address list. ReadUUTLiveData and the adjustment setup put it
                        // back on that instance before talking to this gauge.
                        if (sd.CommConfig.CommunicationMode == CommunicationMode.ZIGBEE)
                        {
                            if (!string.IsNullOrEmpty(sd.ZigbeeMacAddress))
                            {
                                string mactemp = ((sd.DeviceInfo.CommInstance.DeviceCommInstance as DPGW_Wireless).DeviceAddressList.Keys.FirstOrDefault(t => t == sd.ZigbeeMacAddress));
                                if (!string.IsNullOrEmpty(mactemp))
                                {
                                    newUUTTestPanel.MAC = mactemp;
                                }
                            }
                            macExist++;
                        }
                        #endregion

                        this.UUTTestPanels.Add(newUUTTestPanel);
                    }
                    #endregion

                    base.ShowCannotAddingUUTList(acceptedAccuracyTypes, cannotAddingUUTAccuracyTypeList, cannotAddingUUTInfoList);
                }
            }
        }
        #endregion

        #region 检验UUT信息是否合法与完整

        /// <summary>
        /// 检验UUT信息是否合法与完整
        /// </summary>
        /// <returns>返回True表示成功,返回False表示失败</returns>
        public override bool ValidUUTInfo()
        {
            // Base checks run first. When barometer calibration is supported, every gauge that has
            // and tests a barometer must pass ValidAtmInfo. All failing panel names are shown in
            // one warning, and false is returned.
            if (!base.ValidUUTInfo())
            {
                return false;
            }

            if (this.IsSupportAtmCal)
            {
                bool allValid = true;
                List<String> errorNames = new List<string>();
                for (int i = 0; i < UUTTestPanels.Count; i++)
                {
                    var item = this.UUTTestPanels[i] as ISO17025_DigitalPressureGaugeTestPanelViewModel;
                    if (item.AtmInfo != null && item.AtmInfo.IsExist && item.AtmInfo.IsTest)
                    {
                        if (!item.ValidAtmInfo())
                        {
                            errorNames.Add(item.PanelName);
                            allValid = false;
                        }
                    }
                }
                if (!allValid && errorNames.Count > 0)
                {
                    string names = string.Join(System.Environment.NewLine, errorNames);
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_DIGITALGAUGEATMINFOERROR") + System.Environment.NewLine + names);
                    return false;
                }
            }

            return true;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Applies after a normal finish in calibration mode with the barometer feature on. Each
        /// gauge that has only as-found data, passes the hysteresis and reading error checks and
        /// supports user calibration gets its calibration date and computed due date written to the
        /// device, opening it first if offline. Successful panels are reported, and a single-panel
        /// run gets a message without the list. Afterwards every real device is closed unless
        /// adjustment mode is active.
        /// </summary>
        protected override void AfterSaveCalibrationData(bool isNormalFinish)
        {
            base.AfterSaveCalibrationData(isNormalFinish);

            if (isNormalFinish == true && this.IsCalibrationMode == true && GlobalParam.Instance.DigitalPressureGauge.DigitalEnableBarometerCalibrationAndAdjustment)
            {
                try
                {
                    List<string> successfulUUTList = new List<string>();
                    for (int i = 0; i < UUTTestPanels.Count; i++)
                    {
                        ISO17025_DigitalPressureGaugeTestPanelViewModel uutPanel = this.UUTTestPanels[i] as ISO17025_DigitalPressureGaugeTestPanelViewModel;
                        if (uutPanel.CalRecord != null && uutPanel.CalRecord.AsLeftData == null && uutPanel.CalRecord.AsFoundData != null)
                        {
                            ISO17025_DigitalPressureGauge_TestData td = uutPanel.CalRecord.AsFoundData as ISO17025_DigitalPressureGauge_TestData;
                            if (td != null && td.IsHysteresisErrorPass && td.IsReadingErrorPass && uutPanel.WorkingDigitalPressureGauge.CommInstance is IPressureModuleUserCalibration)
                            {
                                if (!uutPanel.WorkingDigitalPressureGauge.CommInstance.Online)
                                    uutPanel.WorkingDigitalPressureGauge.CommInstance.Open();

                                PressureGaugeInfo uutInfo = uutPanel.UUTInfo as PressureGaugeInfo;
                                DateTime calDate = DateTime.Now;
                                var newCalibrationDueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calDate, (int)uutInfo.CalInterval, uutInfo.CalIntervalDateType);
                                bool bResult = (uutPanel.WorkingDigitalPressureGauge.CommInstance as Cal2.Device.Interfaces.Pressure.IPressureModuleUserCalibration).SetCalibrationDate(calDate, newCalibrationDueDate);
                                if (bResult)
                                {
                                    successfulUUTList.Add(uutPanel.PanelName);
                                }
                            }
                        }
                    }
                    if (successfulUUTList.Count > 0)
                    {
                        if (successfulUUTList.Count == 1 && UUTTestPanels.Count == 1)
                        {
                            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_ONEDUTADJUSTMENTDATEUPDATED"));
                        }
                        else
                        {
                            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DUTADJUSTMENTDATEUPDATED") + System.Environment.NewLine + string.Join(",", successfulUUTList));
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
                finally
                {
                    for (int i = 0; i < UUTTestPanels.Count; i++)
                    {
                        ISO17025_DigitalPressureGaugeTestPanelViewModel uutPanel = this.UUTTestPanels[i] as ISO17025_DigitalPressureGaugeTestPanelViewModel;
                        if (uutPanel.WorkingDigitalPressureGauge != null && uutPanel.WorkingDigitalPressureGauge.CommInstance != null && !(uutPanel.WorkingDigitalPressureGauge.CommInstance.IsVirtualed))
                            if(!this.IsInAdjustmentMode)
                            uutPanel.WorkingDigitalPressureGauge.CommInstance.Close();
                    }
                }
            }
        }

        /// <summary>
        /// The barometer flag depends on the controller chosen by the base method, so it is set
        /// after that call.
        /// </summary>
        protected override bool InitializeWorkingPressureController()
        {
            bool returnValue = base.InitializeWorkingPressureController();

            if (this.WorkingPressureController != null && this.WorkingPressureController.CommInstance != null && !this.WorkingPressureController.CommInstance.IsVirtualed && this.WorkingPressureController.CommInstance is IDigitalBarometer && (this.WorkingPressureController.CommInstance as IDigitalBarometer).IsExist())
            {
                IsWorkingControllerSupportReadingBarometerValue = true;
            }
            else
            {
                IsWorkingControllerSupportReadingBarometerValue = false;
            }

            return returnValue;
        }

        /// <summary>
        /// When the reference is the same device as the controller, it reuses the controller's
        /// flag. InitializeWorkingPressureController must therefore run first for that case to be
        /// right.
        /// </summary>
        protected override bool InitializeWorkingReference()
        {
            bool returnValue = base.InitializeWorkingReference();

            if (this.WorkingReference != this.WorkingPressureController)
            {
                if (this.WorkingReference != null && this.WorkingReference.CommInstance != null && !this.WorkingReference.CommInstance.IsVirtualed && this.WorkingReference.CommInstance is IDigitalBarometer && (this.WorkingReference.CommInstance as IDigitalBarometer).IsExist())
                {
                    IsWorkingReferenceSupportReadingBarometerValue = true;
                }
                else
                {
                    IsWorkingReferenceSupportReadingBarometerValue = false;

                }
            }
            else
            {
                IsWorkingReferenceSupportReadingBarometerValue = IsWorkingControllerSupportReadingBarometerValue;
            }

            return returnValue;
        }

        #endregion

        #region 判断是否是相同的设备

        /// <summary>
        /// 判断是否是同一个设备
        /// </summary>
        /// <param name="panelVm"></param>
        /// <param name="sdev"></param>
        /// <returns></returns>
        public bool IsSameDevice(ISO17025_DigitalPressureGaugeTestPanelViewModel panelVm, ScanedDevice sdev)
        {
            // Treats devices as the same when their factory numbers are equal. They also match
            // when both use the same communication mode with the same serial port, the same IP
            // address and port, or the same USB location. A panel without a device never matches,
            // and any exception during comparison, such as from a null factory number, gives
            // false.
            try
            {
                if (panelVm.WorkingDigitalPressureGauge == null)
                {
                    return false;
                }
                if (sdev.UUTInfo.FactoryNo.Equals(panelVm.UUTInfo.FactoryNo))
                {
                    return true;
                }
                if (panelVm.WorkingDigitalPressureGauge.CurrentCommunicationConfig != null && sdev.CommConfig != null)
                {
                    if (panelVm.WorkingDigitalPressureGauge.CurrentCommunicationConfig.CommunicationMode == CommunicationMode.SerialPort
                        && panelVm.WorkingDigitalPressureGauge.CurrentCommunicationConfig.CommunicationMode == sdev.CommConfig.CommunicationMode)
                    {
                        if (panelVm.WorkingDigitalPressureGauge.CurrentCommunicationConfig.SerialPort == sdev.CommConfig.SerialPort)
                        {
                            return true;
                        }
                    }
                    else if (panelVm.WorkingDigitalPressureGauge.CurrentCommunicationConfig.CommunicationMode == CommunicationMode.Network
                             && panelVm.WorkingDigitalPressureGauge.CurrentCommunicationConfig.CommunicationMode == sdev.CommConfig.CommunicationMode)
                    {
                        if (panelVm.WorkingDigitalPressureGauge.CurrentCommunicationConfig.IPAddress == sdev.CommConfig.IPAddress
                           && panelVm.WorkingDigitalPressureGauge.CurrentCommunicationConfig.Port == sdev.CommConfig.Port)
                        {
                            return true;
                        }
                    }
                    else if (panelVm.WorkingDigitalPressureGauge.CurrentCommunicationConfig.CommunicationMode == CommunicationMode.USB
                             && panelVm.WorkingDigitalPressureGauge.CurrentCommunicationConfig.CommunicationMode == sdev.CommConfig.CommunicationMode)
                    {
                        if (panelVm.WorkingDigitalPressureGauge.CurrentCommunicationConfig.Location == sdev.CommConfig.Location)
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

        #endregion

        #region 读取被检表读数值

        /// <summary>
        /// 读取被检表的测量读数值并显示
        /// </summary>
        public override void ReadUUTLiveData()
        {
            // Runs on its own thread and polls every 100 ms until the program finishes or stops.
            // For each gauge that communicates automatically, it reads the pressure and refreshes
            // the reference display. It also reads barometer values for gauges testing the
            // barometer. ThreadAbortException and UserException end the loop, while other errors
            // are logged unless the program is finishing, and the loop continues.
            while (true)
            {
                if (this.ProgramStatus == TestProgramStatus.Finished ||
                    this.ProgramStatus == TestProgramStatus.Stopping ||
                    this.ProgramStatus == TestProgramStatus.Stopped)
                    return;

                Thread.Sleep(100);

                try
                {
                    if (this.CurrentSetPoint != null)
                    {
                        foreach (ISO17025_DigitalPressureGaugeTestPanelViewModel uutPanelVM in this.UUTTestPanels)
                        {
                            if (uutPanelVM.CanAutoCommunication)
                            {
                                if (SystemTestDevice.IsTestMode == true)
                                {
                                    #region TEST MODE

                                    // Test mode simulates a reading just above the set point: set
                                    // point 100 gives a value from 100 up to 100.01, rounded to 4
                                    // places.
                                    Random r = new Random(DateTime.Now.Millisecond);
                                    double value = Math.Round(this.CurrentSetPoint.SetPoint + r.NextDouble() * 0.01, 4);
                                    uutPanelVM.UUTValue = value;
                                    uutPanelVM.UUTValueString = uutPanelVM.RoundUUTValue(value);

                                    #endregion
                                }
                                else
                                {
                                    #region 读取数字压力表的示值


                                    IPressureGauge pressGaugeInstruement = uutPanelVM.WorkingDigitalPressureGauge.CommInstance as IPressureGauge;

                                    // For ZigBee gauges the panel's MAC is put on the wireless
                                    // instance before each read, so the read is addressed to this
                                    // panel's gauge.
                                    if (uutPanelVM.WorkingDigitalPressureGauge.CurrentCommunicationConfig.CommunicationMode.Equals(CommunicationMode.ZIGBEE))
                                    {
                                        (pressGaugeInstruement.DeviceCommInstance as DPGW_Wireless).MAC = uutPanelVM.MAC;
                                    }

                                    Pressure p = pressGaugeInstruement.GetPressure();
                                    // The reference display is rounded to one digit more than the
                                    // gauge resolution. The gauge reading is converted into the
                                    // set point's unit, and that unit becomes the panel's
                                    // displayed unit.
                                    int dcPrec = DecimalDigitsRound.GetDataDigits((uutPanelVM.UUTInfo as PressureGaugeInfo).Resolution);
                                    uutPanelVM.RefValue = DecimalDigitsRound.RoundDouble(this.RealReferencePressure.P, dcPrec + 1);
                                    if (!double.IsNaN(uutPanelVM.RefValue))
                                        uutPanelVM.RefValueString = uutPanelVM.RefValue.ToString(string.Format("F{0}", dcPrec + 1));
                                    uutPanelVM.UUTValue = UnitConverter.TransferUnit(p.P, p.Unit, PressureUnit.Parse(this.CurrentSetPoint.Unit));
                                    uutPanelVM.UUTValueString = uutPanelVM.RoundUUTValue(uutPanelVM.UUTValue);
                                    uutPanelVM.UUTUnitString = this.CurrentSetPoint.Unit;

                                    if (uutPanelVM.AtmInfo != null && uutPanelVM.AtmInfo.IsExist
                                        && uutPanelVM.AtmInfo.IsTest
                                        && uutPanelVM.WorkingDigitalPressureGauge.CommInstance is IDigitalBarometer)
                                    {
                                        // The barometer reading is converted into the barometer
                                        // range unit and rounded to the barometer resolution
                                        // digits. So is the device's original barometer value,
                                        // when the device supports barometer user calibration.
                                        // CalibrateAtmModule later stores these values.
                                        IDigitalBarometer atmUUtInstrument = uutPanelVM.WorkingDigitalPressureGauge.CommInstance as IDigitalBarometer;
                                        var atmPrec = DecimalDigitsRound.GetDataDigits(uutPanelVM.AtmInfo.Resolution);
                                        Pressure atmValue = atmUUtInstrument.GetBarometerPressure();
                                        double tempValue = UnitConverter.TransferUnit(atmValue.P, atmValue.Unit, uutPanelVM.AtmInfo.PressureRange.Unit);
                                        uutPanelVM.UUTAtmValue = DecimalDigitsRound.RoundDouble(tempValue, atmPrec);
                                        uutPanelVM.UUTAtmValueString = uutPanelVM.RoundAtmUUTValue(tempValue);

                                        var atmUUTCalInstrument = uutPanelVM.WorkingDigitalPressureGauge.CommInstance as IATMUserCalibration;
                                        if (atmUUTCalInstrument != null)
                                        {
                                            Pressure originalAtmValue = atmUUTCalInstrument.GetOriginalValue(ATMCalibrationType.SinglePoint);
                                            double tempOrgValue = UnitConverter.TransferUnit(originalAtmValue.P, originalAtmValue.Unit, uutPanelVM.AtmInfo.PressureRange.Unit);
                                            uutPanelVM.UUTAtmOriginalValue = DecimalDigitsRound.RoundDouble(tempOrgValue, atmPrec);
                                        }
                                    }
                                    #endregion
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
                catch (System.Exception ex)
                {
                    if (this.ProgramStatus != TestProgramStatus.Finished && this.ProgramStatus != TestProgramStatus.Stopped && this.ProgramStatus != TestProgramStatus.Stopping)
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Applies when the barometer check is active and automatic reading is possible, preferring
        /// the controller over the reference as the source. The reading is converted into the first
        /// barometer-testing gauge's unit and rounded to one digit more than that gauge's
        /// resolution, so RefAtmValue is updated on every call.
        /// </summary>
        public override void ReadReferenceMoreLiveData()
        {
            if (this.IsCalATM && this.UUTTestPanels.Count>0 && IsSupportAutoReadingBarometerValue)
            {
                IDigitalBarometer detector = null;
                if (IsWorkingControllerSupportReadingBarometerValue)
                {
                     detector = this.WorkingPressureController.CommInstance as IDigitalBarometer;
                }
                else if (IsWorkingReferenceSupportReadingBarometerValue)
                {
                     detector = this.WorkingReference.CommInstance as IDigitalBarometer;
                }
                if (detector == null)
                {
                    return;
                }
                var p = detector.GetBarometerPressure();
                var uutPanelVM = this.UUTTestPanels.OfType<ISO17025_DigitalPressureGaugeTestPanelViewModel>().FirstOrDefault(i => i.AtmInfo != null && i.AtmInfo.IsExist && i.AtmInfo.IsTest);
                int dcPrec = DecimalDigitsRound.GetDataDigits(uutPanelVM.AtmInfo.Resolution);
                this.RefAtmUnit = uutPanelVM.AtmInfo.PressureRange.Unit;
                double tempValue = UnitConverter.TransferUnit(p.P, p.Unit, this.RefAtmUnit);
                RefAtmValue = DecimalDigitsRound.RoundDouble(tempValue, (dcPrec+1));
                if (!double.IsNaN(RefAtmValue))
                    RefAtmValueString =  DecimalDigitsRound.Round(RefAtmValue,(dcPrec + 1));
            }
        }

        #endregion

        #region 初始计量器具

        protected override bool InitializeUUTReadingDevice()
        {
            return InitializeUUTReadingDevice(this.UUTTestPanels);
        }
        /// <summary>
        /// Resets IsCalATM and sets it again if any panel's test data asks for the barometer check.
        /// Each gauge that communicates automatically is opened, given its stored address and
        /// initialized as a pressure gauge. Before adjustment starts, and with a profile, the
        /// profile range is used; otherwise the gauge's own range. A failed Open skips that gauge
        /// without error, other gauges get the no-auto-reading prompt, and any exception is logged
        /// and returns false.
        /// </summary>
        protected bool InitializeUUTReadingDevice(ObservableCollection<UUTTestPanelViewModelBase> uutTestPanels)
        {
            try
            {
                this.IsCalATM = false;
                int count = 0;
                foreach (var panelVm in uutTestPanels)
                {
                    ISO17025_DigitalPressureGaugeTestPanelViewModel uutPanel = panelVm as ISO17025_DigitalPressureGaugeTestPanelViewModel;
                    ISO17025_DigitalPressureGauge_TestData td = uutPanel.UUTTestData as ISO17025_DigitalPressureGauge_TestData;
                    if (td.IsCheckAtmSinglePoint)
                    {
                        IsCalATM = true;
                    }

                    //复位
                    uutPanel.NoSupportMultimeterPrompt = "";
                    if (uutPanel.CanAutoCommunication)
                    {
                        //打开被检表
                        if (uutPanel.WorkingDigitalPressureGauge.CommInstance.Open())
                        {
                            uutPanel.WorkingDigitalPressureGauge.CommInstance.SetDeviceAddress(uutPanel.address);
                            ++count;

                            DigitalPressureGaugeInfo uutInfo = panelVm.UUTInfo as DigitalPressureGaugeInfo;
                            DeviceInitializationArgument arg = new DeviceInitializationArgument()
                            {
                                UUTPressureRange = !(this.IsStartAdjustment) && (base.CalibrationProfile != null) ?
                                     base.CalibrationProfile.Range : uutInfo.Range,
                                UUTType = this.TestConfiguration.UUTType,
                                InterfaceTypes = new List<Type>()
                                    {
                                        typeof(IPressureGauge)
                                    },
                                WorkMode = GlobalParam.Instance.WorkMode,
                            };

                            IPressureGauge digitalPressureGaugeInstrument = uutPanel.WorkingDigitalPressureGauge.CommInstance as IPressureGauge;

                            digitalPressureGaugeInstrument.InitializeDevice(arg);
                        }
                    }
                    else
                    {
                        uutPanel.NoSupportMultimeterPrompt = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOSUPPORTAUTOREADING");
                    }
                }
                return true;
            }
            catch (System.Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }

        #endregion

        /// <summary>
        /// 创建UUT面板
        /// </summary>
        /// <param name="uutInfo"></param>
        /// <returns></returns>
        public override UUTTestPanelViewModelBase CreateUUTTestPanel(UUTBaseInfo uutInfo)
        {
            // Panels created here are of the gauge panel type that the rest of this class casts
            // to.
            ISO17025_DigitalPressureGaugeTestPanelViewModel newUUTTestPanel = new ISO17025_DigitalPressureGaugeTestPanelViewModel(uutInfo, this.TestConfiguration, this);
            return newUUTTestPanel;
        }

        /// <summary>
        /// 批量添加
        /// </summary>
        protected override void BatchNewUUT()
        {
            // Shows the add dialog for the configuration. Only a confirmed dialog passes its list
            // to ProcessAddingUUTList, and errors go to ExceptionHelper.
            try
            {
                AddUUTViewModel vm = new AddUUTViewModel(this.TestConfiguration);
                bool? result = this._uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", vm);
                if (result != null && result.Value)
                {
                    base.ProcessAddingUUTList(vm.UUTList);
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
                // Same as the other overload, but starts from a given UUT list.
                AddUUTViewModel vm = new AddUUTViewModel(uutList);
                bool? result = this._uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", vm);
                if (result != null && result.Value)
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
        /// 用户插件补充信息
        /// </summary>
        protected override void UserPluginDUTInfoSupplement(UUTResponseMsg uutMsg)
        {
            try
            {
                // Lets the operator complete plugin-supplied UUTs and unique numbers before they
                // are added.
                AddUUTViewModel vm = new AddUUTViewModel(uutMsg.UUTList, uutMsg.UniqueNoList, true);
                bool? result = this._uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", vm);
                if (result != null && result.Value)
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
        /// 添加
        /// </summary>
        /// <returns></returns>
        public override bool AddUUT(Cal2.DomainModel.UUT uut)
        {
            // Edits a single UUT, or a batch when the dialog is in batch mode, and adds a panel
            // for each confirmed entry. A missing resolution only raises a warning, and the UUT is
            // still added. Batch editing is hidden with a Gen2 recognizer.
            RefreshUUTHandler handler = new RefreshUUTHandler(this.AddUUTPanel);
            #region 编辑被检表型号信息
            EditUUTViewModel vm = new EditUUTViewModel(uut, handler, this.TestConfiguration.Configuration, false)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_NEWUUT"),
                IsShowOnlyAddBtn = true,
                IsTestProgramEntry = true,
                IsEnableEditUUTType = false,
                IsShowEditBatchButton = !this.IsGen2Recognizer//不支持Gen2识别器
            };
            #endregion

            bool? result = ModuleManager.Instance.ShowView(this._uiVisualizer, "EditUUTView", vm, this.View, this.MyWindow);

            if (result != null && result.Value)
            {
                #region 添加被检表型号信息

                if (!vm.UUT.Resolution.HasValue)
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_RESOULATIONISNULL"));

                if (!vm.IsBatchMode)
                {
                    AddUUTPanel(vm.UUT);
                }
                else
                {
                    if (vm.BatchUUTList != null && vm.BatchUUTList.Count > 0)
                    {
                        foreach (var item in vm.BatchUUTList)
                        {
                            AddUUTPanel(item);
                        }
                    }
                }

                return true;

                #endregion
            }
            return false;
        }

        /// <summary>
        /// 扫描后添加扫描到的信息
        /// </summary>
        /// <param name="uut"></param>
        protected override void AddUUTPanel(UUTBaseInfo uut)
        {
            // Adds the panel directly, without the scan-time device binding done in ScanUUT.
            ISO17025_DigitalPressureGaugeTestPanelViewModel newUUTTestPanel = new ISO17025_DigitalPressureGaugeTestPanelViewModel(uut, this.TestConfiguration, this);
            this.UUTTestPanels.Add(newUUTTestPanel);
        }

        /// <summary>
        /// Only Gen2 recognizers are checked. Panels (in traditional mode) or enabled stations
        /// whose auto reader resolution does not match the recognized one are listed, and the
        /// operator decides. An answer of No, which is also the default, returns false; any other
        /// answer returns true.
        /// </summary>
        public override bool AdditionalVerificationBeforeTest()
        {
            if (!IsGen2Recognizer)
                return true;

            List<string> invalidPanelNames = new List<string>();

            if (TestConfiguration.UsingTraditionalModel || !this.IsSupportStation)
            {
                if (this.UUTTestPanels?.Count > 0)
                {
                    foreach (UUTTestPanelViewModelBase uutPanelVM in this.UUTTestPanels)
                    {
                        var avReader = this.QueryAutoReaderByUUTPanel(uutPanelVM);
                        if (avReader != null && !avReader.PanelResolutionMatchesRecogResolution())
                            invalidPanelNames.Add(uutPanelVM.PanelName);
                    }
                }
            }
            else
            {
                if (this.TestProgramStations?.Count > 0)
                {
                    foreach (PressureTestProgramStationViewModel stationVM in this.TestProgramStations)
                    {
                        if (stationVM.Enabled && stationVM.AutoReader != null && !stationVM.AutoReader.PanelResolutionMatchesRecogResolution())
                            invalidPanelNames.Add(stationVM.Name);
                    }
                }
            }

            if (invalidPanelNames.Count == 0)
                return true;

            string names = string.Join(System.Environment.NewLine, invalidPanelNames);
            List<ACalMessageBoxButton> btns = new List<ACalMessageBoxButton>() 
                    {
                        new ACalMessageBoxButton()
                        {
                             Content=LanguageHelper.Instance.GetString("LANG_UICOMMAND_YES"),
                             ClickResult= System.Windows.MessageBoxResult.Yes
                        },
                        new ACalMessageBoxButton()
                        {
                             Content=LanguageHelper.Instance.GetString("LANG_UICOMMAND_NO"),
                             ClickResult= System.Windows.MessageBoxResult.No
                        }

                    };
            MessageBoxResult result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DIFFERENTRESOLUTIONWITHWRITEANDREC") + System.Environment.NewLine + names, btns,MessageBoxResult.No, 0);
            return !(result == MessageBoxResult.No);
        }


        public override void ReverseCalDataInput()
        {
            this.ConfirmDataInput(true);
        }


        /// <summary>
        /// After a 200 ms pause, collects the recognizers and the panels they serve. Gen2 takes
        /// them from AutoReaderVmList, skipping readers without a panel, while the camera path uses
        /// every panel and shows the camera player. Each panel then reads its own value through
        /// AutoReadValue.
        /// </summary>
        public void AutoReadUUTValue()
        {
            Thread.Sleep(200);

            this.IsDisplayCameraPlayer = false;

            List<IInstrumentRecognizer> scanners;
            List<UUTTestPanelViewModelBase> uutPanelVMs;
            if (this.IsGen2Recognizer)
            {
                scanners = this.AutoReaderVmList.Select(t => t.Reader).ToList();
                uutPanelVMs = (from t in this.AutoReaderVmList select t.UUTPanel).Where(t => t != null).ToList();
            }
            else
            {
                scanners = (from t in this.UUTTestPanels select t.ScanedCamera.CameraInstance).ToList();
                uutPanelVMs = (from t in this.UUTTestPanels select t).ToList();
                this.IsDisplayCameraPlayer = true;
            }

            for (int i = 0; i < uutPanelVMs.Count; i++)
            {
                (uutPanelVMs[i] as ISO17025_DigitalPressureGaugeTestPanelViewModel).AutoReadValue();
            }
        }
        public override bool IsSupportAutoReader()
        {
            return true;
        }

        /// <summary>
        /// Gen2 recognizers hide the option that makes descending values default to ascending ones.
        /// </summary>
        protected override void ShowingPressureProfile(PressureProfileWindowViewModel profileViewModel)
        {
            if (IsGen2Recognizer && profileViewModel.ProfileData is DigitalPressureGaugeProfileViewModel)
            {
                var profile = profileViewModel.ProfileData as DigitalPressureGaugeProfileViewModel;
                profile.IsShowDefaultDescEqualAsc = false;
            }
        }

        #region 调校

        /// <summary>
        /// The panels of the current adjustment session: either every panel or those chosen on the
        /// finishing window. All adjustment methods work on this list rather than on UUTTestPanels.
        /// </summary>
        private ObservableCollection<UUTTestPanelViewModelBase> _AdjustmentUUTTestPanels;
        /// <summary>
        /// 参与调校的被检表面板
        /// </summary>
        public ObservableCollection<UUTTestPanelViewModelBase> AdjustmentUUTTestPanels
        {
            get { return this._AdjustmentUUTTestPanels; }
            set { SetPropertyValue(ref this._AdjustmentUUTTestPanels, value, () => this.AdjustmentUUTTestPanels); }
        }

        /// <summary>
        /// When set, ExitAdjustmentMode reopens the finishing options window in traditional mode.
        /// </summary>
        private bool _IsEnterAdjustmentModelFromCalFinishedWindow = false;
        /// <summary>
        /// 是否从校准完成窗口进入调校模式
        /// </summary>
        public bool IsEnterAdjustmentModelFromCalFinishedWindow
        {
            get { return this._IsEnterAdjustmentModelFromCalFinishedWindow; }
            set { SetPropertyValue(ref this._IsEnterAdjustmentModelFromCalFinishedWindow, value, () => this.IsEnterAdjustmentModelFromCalFinishedWindow); }
        }

        /// <summary>
        /// Saved on entry to adjustment and restored on exit, so calibration returns to its
        /// previous status.
        /// </summary>
        private TestProgramStatus _StateBeforEnterAdjustmentMode = TestProgramStatus.NoStartup;

        /// <summary>
        /// Adjusts every panel and does not return to the finishing window on exit.
        /// </summary>
        public override void EnterAdjustmentMode()
        {
            this.IsEnterAdjustmentModelFromCalFinishedWindow = false;
            EnterAdjustmentModeMethod(this.UUTTestPanels);
        }

        /// <summary>
        /// Adjusts only the chosen panels and returns to the finishing window on exit.
        /// </summary>
        public override void EnterAdjustmentModeForSelectedUUT(ObservableCollection<UUTTestPanelViewModelBase> uutPanelVMList)
        {
            this.IsEnterAdjustmentModelFromCalFinishedWindow = true;
            EnterAdjustmentModeMethod(uutPanelVMList);
        }

        /// <summary>
        /// Saves the status, validates UUT information, enters base adjustment mode and opens the
        /// chosen gauges. Each gauge defaults its input unit to the range unit and tries
        /// UserCalibraionInitialize. Success marks it as taking part and copies the device's
        /// capabilities; failure resets those flags. Stored adjustment data is then read on a
        /// background thread, and errors are logged and end the method.
        /// </summary>
        public void EnterAdjustmentModeMethod(ObservableCollection<UUTTestPanelViewModelBase> uutTestPanels)
        {
            try
            {
                _StateBeforEnterAdjustmentMode = ProgramStatus;
                ProgramStatus = TestProgramStatus.NoStartup;

                //验证被检表信息
                if (!ValidUUTInfo())
                    return;

                base.EnterAdjustmentMode();

                this.AdjustmentUUTTestPanels = uutTestPanels;
                //初始化被检表和参考标准表读数
                if (!InitializeUUTReadingDevice(this.AdjustmentUUTTestPanels))
                    return;


                if (this.AdjustmentUUTTestPanels != null && this.AdjustmentUUTTestPanels.Count > 0)
                {
                    for (int i = 0; i < this.AdjustmentUUTTestPanels.Count; i++)
                    {
                        ISO17025_DigitalPressureGaugeTestPanelViewModel panelVM = this.AdjustmentUUTTestPanels[i] as ISO17025_DigitalPressureGaugeTestPanelViewModel;
                        if (panelVM != null)
                        {
                            panelVM.UUTUnitString = (panelVM.UUTInfo as PressureGaugeInfo).Range.Unit.Name;//输入框默认为仪表主单位

                            bool isUserCalibrationInitialized = false;
                            if (panelVM.WorkingDigitalPressureGauge != null)
                            {
                                IPressureGauge commInstance = panelVM.WorkingDigitalPressureGauge.CommInstance as IPressureGauge;

                                if (panelVM.WorkingDigitalPressureGauge.CurrentCommunicationConfig.CommunicationMode.Equals(CommunicationMode.ZIGBEE))
                                {
                                    if (commInstance.DeviceCommInstance is DPGW_Wireless)
                                        (commInstance.DeviceCommInstance as DPGW_Wireless).MAC = panelVM.MAC;
                                }

                                if (panelVM.CanAutoCommunication && panelVM.WorkingDigitalPressureGauge.CommInstance is IPressureModuleUserCalibration)
                                {
                                    IPressureModuleUserCalibration userCalInstrument = panelVM.WorkingDigitalPressureGauge.CommInstance as IPressureModuleUserCalibration;
                                    if (userCalInstrument.UserCalibraionInitialize())
                                    {
                                        panelVM.IsUserCalibrationSupported = true;
                                        panelVM.IsParticipateCalibration = true;
                                        panelVM.IsSupportCancelZero = userCalInstrument.IsSupportCancelZero;
                                        panelVM.IsSupportGetHistoryCalibrationData = userCalInstrument.IsSupportGetHistoryCalibraionData;
                                        panelVM.IsSupportsDirectWriteDataCalibration = userCalInstrument.IsSupportWriteDirect;
                                        isUserCalibrationInitialized = true;
                                    }
                                }
                            }

                            // The flags are reset explicitly because a panel may still carry
                            // values from an earlier session.
                            if (!isUserCalibrationInitialized)
                            {
                                /**
                                 * 不支持用户校准时
                                 * 其它属性也要重新初始化，
                                 * 避免从校准页面跳转到调校页面时被检表不支持用户校准，
                                 * 属性与原来一样的问题
                                */
                                panelVM.IsUserCalibrationSupported = false;
                                panelVM.IsParticipateCalibration = false;
                                panelVM.IsSupportCancelZero = false;
                                panelVM.IsSupportGetHistoryCalibrationData = true;
                            }
                        }
                    }
                }

                RefreshHsitoryAdjustmentData();

            }
            catch (System.Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return;
            }
        }

        /// <summary>
        /// Cancels calibration and closes the device for each gauge taking part, then clears its
        /// adjustment data. The finally block restores the saved status and leaves base adjustment
        /// mode even after an error. It then reopens the finishing options window when adjustment
        /// was entered from there in traditional mode.
        /// </summary>
        public override void ExitAdjustmentMode()
        {
            try
            {
                this.CurrentAdjustmentPoint = null;
                this.AdjustmentPointIndex = -1;
                for (int i = 0; i < AdjustmentUUTTestPanels.Count; i++)
                {
                    var panelVm = AdjustmentUUTTestPanels[i] as ISO17025_DigitalPressureGaugeTestPanelViewModel;
                    if (panelVm != null)
                    {
                        if (panelVm.IsParticipateCalibration)
                        {
                            var userCalInstrument = panelVm.WorkingDigitalPressureGauge.CommInstance as IPressureModuleUserCalibration;
                            userCalInstrument.CancelCalibration();
                            if (panelVm.WorkingDigitalPressureGauge.CommInstance != null)
                            {
                                panelVm.WorkingDigitalPressureGauge.CommInstance.Close();

                            }
                        }

                        panelVm.UserCalibrationData = null;
                        panelVm.IsExistHistoryUserCalibrationData = false;
                    }
                }
            }
            catch (System.Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            finally
            {
                ProgramStatus = _StateBeforEnterAdjustmentMode;
                base.ExitAdjustmentMode();
                if (TestConfiguration.UsingTraditionalModel || !this.IsSupportStation)
                {
                    if (IsEnterAdjustmentModelFromCalFinishedWindow)
                    {
                        OperationOptionsOnFinishingTestViewModel vm = new OperationOptionsOnFinishingTestViewModel(this, this.UUTTestPanels);
                        bool? result = ModuleManager.Instance.ShowView(this._uiVisualizer, "OperationOptionsOnFinishingTestView", vm, this.View, this.MyWindow);
                    }
                }
            }
        }

        /// <summary>
        /// Reads each participating gauge's stored user-calibration data on a background thread. It
        /// first clears every participant's data, then opens offline devices and loads the records.
        /// Actual values are converted into the gauge's range unit and rounded to its resolution
        /// digits, and reference values to one digit more; for example, 1234.5 kPa with an MPa
        /// range becomes 1.2345 MPa before rounding. IsLoadingAdjustmentData is true while the
        /// thread runs.
        /// </summary>
        private void RefreshHsitoryAdjustmentData()
        {
            Thread readHistoryAdjustmentDataThread = new Thread(new ThreadStart(
                () =>
                {
                    try
                    {
                        this.IsLoadingAdjustmentData = true;
                        if (this.AdjustmentUUTTestPanels != null && this.AdjustmentUUTTestPanels.Count > 0)
                        {
                            for (int i = 0; i < this.AdjustmentUUTTestPanels.Count; i++)
                            {
                                ISO17025_DigitalPressureGaugeTestPanelViewModel panelVM = this.AdjustmentUUTTestPanels[i] as ISO17025_DigitalPressureGaugeTestPanelViewModel;
                                if (panelVM != null && panelVM.IsParticipateCalibration)
                                {
                                    panelVM.UserCalibrationData = null;
                                    panelVM.IsExistHistoryUserCalibrationData = false;
                                }
                            }

                            for (int i = 0; i < AdjustmentUUTTestPanels.Count; i++)
                            {
                                ISO17025_DigitalPressureGaugeTestPanelViewModel panelVM = this.AdjustmentUUTTestPanels[i] as ISO17025_DigitalPressureGaugeTestPanelViewModel;
                                if (panelVM != null && panelVM.IsParticipateCalibration)
                                {
                                    PressureGaugeInfo uutInfo = panelVM.UUTInfo as PressureGaugeInfo;
                                    var userCalInstrument = panelVM.WorkingDigitalPressureGauge.CommInstance as IPressureModuleUserCalibration;
                                        if (!panelVM.WorkingDigitalPressureGauge.CommInstance.Online)
                                            panelVM.WorkingDigitalPressureGauge.CommInstance.Open();

                                        PressureCalibrationData data = userCalInstrument.GetCalibraionData();
                                        if (data != null && data.Datas != null && data.Datas.Count > 0)
                                        {
                                            string expectedUnit = uutInfo.Range.Unit.Name;
                                            int instrumentResolutionDigit = Cal2.Util.DecimalDigitsRound.GetDataDigits(uutInfo.Resolution);
                                            foreach (var item in data.Datas)
                                            {
                                                item.ActualValue = Math.Round(UnitConverter.TransferUnit(item.ActualValue.Value, Unit.GetUnit(item.StrUnit), Unit.GetUnit(expectedUnit)), instrumentResolutionDigit);
                                                item.ReferenceValue = Math.Round(UnitConverter.TransferUnit(item.ReferenceValue.Value, Unit.GetUnit(item.StrUnit), Unit.GetUnit(expectedUnit)), instrumentResolutionDigit + 1);
                                                item.StrUnit = expectedUnit;
                                            }
                                            panelVM.UserCalibrationData = data;
                                            panelVM.IsExistHistoryUserCalibrationData = true;
                                        }
                                        else
                                        {
                                            panelVM.UserCalibrationData = null;
                                            panelVM.IsExistHistoryUserCalibrationData = false;
                                        }
                                }
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        ExceptionHelper.HandleException(ex);
                    }
                    finally
                    {
                        this.IsLoadingAdjustmentData = false;
                    }
                }));
            // The worker thread is given the UI language for any messages it produces.
            LanguageHelper.Instance.SetNonUIThreadCulture(readHistoryAdjustmentDataThread);
            readHistoryAdjustmentDataThread.IsBackground = true;
            readHistoryAdjustmentDataThread.Start();
        }

        /// <summary>
        /// Asks once, then restores stored calibration data on every participating gauge. Panels
        /// that failed are listed together; otherwise a success message is shown. Without any
        /// participant, the operator is told there is nothing to adjust.
        /// </summary>
        public override void BatchRestoreAdjustmentData()
        {
            try
            {
                var tempUutPanels = this.AdjustmentUUTTestPanels.FirstOrDefault(uutTestPanel => (uutTestPanel as ISO17025_DigitalPressureGaugeTestPanelViewModel).IsParticipateCalibration);
                if (tempUutPanels != null)
                {
                    if (MessageBoxResult.Yes == ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION", "LANG_MODULE_TESTPROGRAME_RESETALLADJUSTMENTDATAPROMPT"))
                    {
                        List<string> errorUUutPanelNames = new List<string>();
                        for (int i = 0; i < this.AdjustmentUUTTestPanels.Count; i++)
                        {
                            ISO17025_DigitalPressureGaugeTestPanelViewModel panelVM = this.AdjustmentUUTTestPanels[i] as ISO17025_DigitalPressureGaugeTestPanelViewModel;
                            if (panelVM.IsParticipateCalibration)
                            {
                                var userCalInstrument = panelVM.WorkingDigitalPressureGauge.CommInstance as IPressureModuleUserCalibration;
                                bool returnVal = userCalInstrument.RestoreCalibrationData();
                                if (!returnVal)
                                {
                                    errorUUutPanelNames.Add(panelVM.PanelName);
                                }
                                else
                                {
                                    panelVM.UserCalibrationData = null;
                                    panelVM.IsExistHistoryUserCalibrationData = false;
                                }
                            }
                        }

                        if (errorUUutPanelNames.Count > 0)
                        {
                            string names = string.Join("\r\n", errorUUutPanelNames);
                            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format("{0}\r\n{1}", LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_RESETADJUSTMENTDATAFAILEDPROMPT"), names));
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
            catch (System.Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// Restores one panel's device data after confirmation and clears its shown history on
        /// success.
        /// </summary>
        public void RestoreAdjustmentData(UUTTestPanelViewModelBase uutPanel)
        {
            try
            {
                if (uutPanel != null && uutPanel is ISO17025_DigitalPressureGaugeTestPanelViewModel)
                {
                    if (MessageBoxResult.Yes == ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION", "LANG_MODULE_TESTPROGRAME_RESETADJUSTMENTDATAPROMPT"))
                    {
                        ISO17025_DigitalPressureGaugeTestPanelViewModel panelVM = uutPanel as ISO17025_DigitalPressureGaugeTestPanelViewModel;
                        if (panelVM.IsParticipateCalibration)
                        {
                            var userCalInstrument = panelVM.WorkingDigitalPressureGauge.CommInstance as IPressureModuleUserCalibration;
                            bool returnVal = userCalInstrument.RestoreCalibrationData();
                            if (returnVal)
                            {
                                panelVM.UserCalibrationData = null;
                                panelVM.IsExistHistoryUserCalibrationData = false;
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
            catch (System.Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// Requires the panel to take part in adjustment; the result of CancleZero picks the
        /// success or failure message.
        /// </summary>
        public void CancelClear(UUTTestPanelViewModelBase uutPanel)
        {
            try
            {
                if (uutPanel != null && uutPanel is ISO17025_DigitalPressureGaugeTestPanelViewModel)
                {
                    ISO17025_DigitalPressureGaugeTestPanelViewModel panelVM = uutPanel as ISO17025_DigitalPressureGaugeTestPanelViewModel;
                    if (panelVM.IsParticipateCalibration)
                    {
                        var userCalInstrument = panelVM.WorkingDigitalPressureGauge.CommInstance as IPressureModuleUserCalibration;
                        bool returnVal = userCalInstrument.CancleZero();
                        if (returnVal)
                        {
                            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CANCELZEROSUCCESSPROMPT"));
                        }
                        else
                        {
                            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CANCELZEROFAILEDPROMPT"));
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// isAllUUTSupportDirectWriteCalData is true only when every participating gauge supports
        /// direct writing, with non-participants counting as true. The first participant supplies
        /// the supported modes, range and resolution for the config dialog.
        /// </summary>
        protected override void StartAdjustment()
        {
            try
            {
                bool isAllUUTSupportDirectWriteCalData = this.AdjustmentUUTTestPanels.All(uutTestPanel => (uutTestPanel as ISO17025_DigitalPressureGaugeTestPanelViewModel).IsParticipateCalibration ? ((uutTestPanel as ISO17025_DigitalPressureGaugeTestPanelViewModel).WorkingDigitalPressureGauge.CommInstance as IPressureModuleUserCalibration).IsSupportWriteDirect : true);
                var tempUutPanels = this.AdjustmentUUTTestPanels.FirstOrDefault(uutTestPanel => (uutTestPanel as ISO17025_DigitalPressureGaugeTestPanelViewModel).IsParticipateCalibration);
                if (tempUutPanels != null)
                {
                    ISO17025_DigitalPressureGaugeTestPanelViewModel firstPanelVM = tempUutPanels as ISO17025_DigitalPressureGaugeTestPanelViewModel;
                    var userCalInstrument = firstPanelVM.WorkingDigitalPressureGauge.CommInstance as IPressureModuleUserCalibration;
                    PressureGaugeInfo uutInfo = tempUutPanels.UUTInfo as PressureGaugeInfo;
                    var modeTypes = userCalInstrument.GetSupportedCalibrationType();
                    DigitalPressureGaugeAdjustmentConfigViewModel vm = new DigitalPressureGaugeAdjustmentConfigViewModel(modeTypes, userCalInstrument, uutInfo.Range, uutInfo.Resolution, isAllUUTSupportDirectWriteCalData);
                    if (this._uiVisualizer.ShowDialog("Cal2UI_TestProgram_DigitalPressureGaugeAdjustmentConfigView", vm) == true)
                    {
                        // Sets the adjustment tolerance, a tenth of the range span, which
                        // validation and live highlighting use.
                        AdjustmentPointMaxTolerance = uutInfo.Range.GetSpan() * 0.1;
                        if (vm.SelectedCalibrationWay == CalibrationWay.PressureCalibration || vm.SelectedCalibrationWay == CalibrationWay.EnterCalibrationData)
                        {
                            this.AdjustmentPointList = vm.DefaultCalibrationPoints;
                            // Devices start a calibration session only when there is more than one
                            // point; a single point is later saved through AbsModuleZero. One
                            // failed start stops the whole setup with a message.
                            if (this.AdjustmentPointList.Count > 1)
                            {
                                for (int i = 0; i < this.AdjustmentUUTTestPanels.Count; i++)
                                {
                                    ISO17025_DigitalPressureGaugeTestPanelViewModel panelVM = this.AdjustmentUUTTestPanels[i] as ISO17025_DigitalPressureGaugeTestPanelViewModel;
                                    if (panelVM.IsParticipateCalibration)
                                    {
                                        var userCalInstrument1 = panelVM.WorkingDigitalPressureGauge.CommInstance as IPressureModuleUserCalibration;
                                        if (!userCalInstrument1.StartCalibration(this.AdjustmentPointList.Count))
                                        {
                                            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_ADJUSTMENTDUTINITFAILED"));
                                            return;
                                        }
                                    }
                                }
                            }

                            for (int i = 0; i < this.AdjustmentUUTTestPanels.Count; i++)
                            {
                                ISO17025_DigitalPressureGaugeTestPanelViewModel panelVM = this.AdjustmentUUTTestPanels[i] as ISO17025_DigitalPressureGaugeTestPanelViewModel;
                                if (panelVM.IsParticipateCalibration)
                                {
                                    panelVM.UserCalibrationData = new PressureCalibrationData();
                                    if (vm.DefaultCalibrationPoints.Count > 0)
                                    {
                                        // Each participant gets its own cloned point list, so
                                        // actual values collected for one gauge are not shared
                                        // with another.
                                        panelVM.UserCalibrationData.Datas = new ObservableCollection<PressureCalibrationPointData>(vm.DefaultCalibrationPoints.Select(point => ObjectCloner.Clone(point)));
                                    }
                                }
                            }
                        }

                        // Pressure calibration runs Adjustment on a background thread with the UI
                        // culture. Entering data by hand skips control and goes straight to
                        // Adjusting, with saving enabled.
                        if (vm.SelectedCalibrationWay == CalibrationWay.PressureCalibration)
                        {
                            this.UsingAdjustmentWay = CalibrationWay.PressureCalibration;
                            this.adjustmentMainThread = new Thread(new ThreadStart(this.Adjustment));
                            this.adjustmentMainThread.IsBackground = true;
                            this.adjustmentMainThread.Name = "adjustmentMainThread";
                            LanguageHelper.Instance.SetNonUIThreadCulture(adjustmentMainThread);
                            this.adjustmentMainThread.Start();
                            this.IsStartAdjustment = true;
                        }
                        else if (vm.SelectedCalibrationWay == CalibrationWay.EnterCalibrationData)
                        {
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
            catch (System.Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// Runs on the adjustment main thread. It initializes calibration, validates the test
        /// solution and starts the reference and gauge reading threads. It then runs
        /// AdjustmentProcess on its own thread and waits for it in 100 ms steps. A Finished status
        /// ends with StopAdjustment(true), and any status other than Stopping ends with
        /// StopAdjustment(false); a failed validation, a MachineException or another error also
        /// stops it unsuccessfully.
        /// </summary>
        public override void Adjustment()
        {
            try
            {
                IsShowTestFlow = false;
                PressureControllerRunState = true;
                Cal2Logger.Instance.Debug(LanguageHelper.Instance.GetString("LANG_LOGS_INITIALIZATIONTESTSTATUS"));
                this.InitializeCalibration();

                Cal2Logger.Instance.Debug(LanguageHelper.Instance.GetString("LANG_LOGS_VERIFICATEANDINITIALIZATIONTESTDEVICE"));
                if (!this.ValidateAndInitializeTestSolution())
                {
                    this.StopAdjustment(false);
                    return;
                }

                Cal2Logger.Instance.Debug(LanguageHelper.Instance.GetString("LANG_LOGS_STARTREADREFERANCELIVEDATATHREAD"));
                this.readLiveDataThread = new Thread(new ThreadStart(this.ReadReferenceLiveData));
                this.readLiveDataThread.IsBackground = true;
                this.readLiveDataThread.Name = "ReferenceReadLiveDataThread";
                LanguageHelper.Instance.SetNonUIThreadCulture(readLiveDataThread);
                readLiveDataThread.Start();

                this.uutLiveDataThread = new Thread(new ThreadStart(ReadUUTLiveData_Adjustment));
                this.uutLiveDataThread.IsBackground = true;
                this.uutLiveDataThread.Name = "UUTReadLiveDataThread";
                LanguageHelper.Instance.SetNonUIThreadCulture(uutLiveDataThread);
                uutLiveDataThread.Start();

                if (!this.BeforeCalibrationProcess())
                    return;

                this.adjustmentProcedureThread = new Thread(new ThreadStart(this.AdjustmentProcess));
                this.adjustmentProcedureThread.IsBackground = true;
                this.adjustmentProcedureThread.Name = "AdjustmentProcedureThread";
                LanguageHelper.Instance.SetNonUIThreadCulture(adjustmentProcedureThread);
                adjustmentProcedureThread.Start();

                RaiseSetFocusRequest();
                Thread.Sleep(100);
                if (this.EnabledInstrumentReconginer) //自动调校
                {
                    while (this.adjustmentProcedureThread.IsAlive && this.adjustmentProcedureThread.ThreadState != System.Threading.ThreadState.Stopped)
                    {
                        try
                        {
                            Thread.Sleep(100);
                            if (this.ProgramStatus == TestProgramStatus.Stopping)
                                break;
                        }
                        catch (System.Exception ex)
                        {
                            Cal2Logger.Instance.Exception(ex);
                        }
                    }
                }
                else //手动调校
                {
                    while (this.adjustmentProcedureThread.IsAlive && this.adjustmentProcedureThread.ThreadState != System.Threading.ThreadState.Stopped)
                    {
                        Thread.Sleep(100);
                        if (this.ProgramStatus == TestProgramStatus.Stopping)
                            break;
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
                StopAdjustment(false);
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                StopAdjustment(false);
            }
        }

        /// <summary>
        /// Steps through the adjustment points with i as the pass count and j as the point index,
        /// like the calibration point loop. Each point is selected and, with a real controller,
        /// driven to. The inner loop then waits for navigation. CalNextPoint moves on;
        /// CalPreviousPoint moves both counters back two so the next step reaches the previous
        /// point (j 2 and i 3 become 0 and 1, then 1 and 2); CollectingData stores readings and
        /// returns to Adjusting.
        /// </summary>
        public override void AdjustmentProcess()
        {
            int i = 0;
            int j = -1;
            while ((i = i + 1) <= this.AdjustmentPointList.Count)
            {
                j = j + 1;

                if (this.ProgramStatus == TestProgramStatus.Stopping)
                    return;

                if (this.ProgramStatus == TestProgramStatus.Finished)
                    return;

                this.ProgramStatus = TestProgramStatus.Adjusting;
                this.AdjustmentPointIndex = j;
                this.CurrentAdjustmentPoint = this.AdjustmentPointList[this.AdjustmentPointIndex];

                for (int k = 0; k < this.AdjustmentPointList.Count; k++)
                {
                    if (k == this.AdjustmentPointIndex)
                        this.AdjustmentPointList[k].IsSelected = true;
                    else
                        this.AdjustmentPointList[k].IsSelected = false;
                }

                //编辑校准数据初始化时可以不用控制，反馈未初始化为NaN
                if (this.WorkingPressureController != null && !this.WorkingPressureController.CommInstance.IsVirtualed)
                {
                    SetControllerControl();
                }

                while (true)
                {
                    Thread.Sleep(100);

                    if (this.ProgramStatus == TestProgramStatus.Stopping)
                        break;

                    if (this.ProgramStatus == TestProgramStatus.Finished)
                        break;

                    this.PressureControllerControlState = this.RealControllerValue.ControlMode == PressureControlMode.Control || this.RealControllerValue.ControlMode == PressureControlMode.Control;
                    this.PressureControllerStableState = this.RealControllerValue.StableState;

                    if (this.ProgramStatus == TestProgramStatus.CalNextPoint)
                    {
                        break;
                    }
                    else if (this.ProgramStatus == TestProgramStatus.CalPreviousPoint)
                    {
                        if (j > 0)
                        {
                            i -= 2;
                            j -= 2;
                        }
                        break;
                    }
                    else if (this.ProgramStatus == TestProgramStatus.CollectingData)
                    {
                        // Stores each participant's reading, rounded as displayed, as the actual
                        // value at the current point. Devices without direct-write support receive
                        // that point at once, while direct-write devices are written in bulk by
                        // SaveAdjustmentData. A NaN reading shows a collection-failed message for
                        // that panel.
                        for (int uutPanelIndex = 0; uutPanelIndex < this.AdjustmentUUTTestPanels.Count; uutPanelIndex++)
                        {
                            ISO17025_DigitalPressureGaugeTestPanelViewModel uutPanel = this.AdjustmentUUTTestPanels[uutPanelIndex] as ISO17025_DigitalPressureGaugeTestPanelViewModel;
                            if (uutPanel.IsParticipateCalibration && uutPanel.UserCalibrationData != null && uutPanel.UserCalibrationData.Datas != null)
                            {
                                if (!double.IsNaN(uutPanel.UUTValue))
                                {
                                    uutPanel.UserCalibrationData.Datas[this.AdjustmentPointIndex].ActualValue = double.Parse(uutPanel.RoundUUTValue(uutPanel.UUTValue));
                                    IPressureModuleUserCalibration userCalInstrument = uutPanel.WorkingDigitalPressureGauge.CommInstance as IPressureModuleUserCalibration;
                                    if (!userCalInstrument.IsSupportWriteDirect)
                                    {
                                        var data = uutPanel.UserCalibrationData.Datas[this.AdjustmentPointIndex];
                                        userCalInstrument.SetCalibrationData(data, uutPanel.UserCalibrationData.Datas.Count);
                                    }
                                }
                                else
                                {
                                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_ADJUSTMENTDATACOLLECTIONFAILED"));
                                }
                            }
                        }

                        // Returning to Adjusting lets the operator collect the same point again.
                        this.ProgramStatus = TestProgramStatus.Adjusting;
                    }
                }

            }
        }

        /// <summary>
        /// Drives a real controller to the current adjustment point when the point has a set point
        /// value. An out-of-range exception shows the skip question and returns, and other
        /// controller exceptions are rethrown. After one second, a fresh sample is stored with its
        /// pressure converted into the point's unit.
        /// </summary>
        private void SetControllerControl()
        {
            this.PressureControllerControlState = false;
            this.PressureControllerStableState = false;

            if (this.WorkingPressureController != null && !this.WorkingPressureController.CommInstance.IsVirtualed && this.CurrentAdjustmentPoint.SetPointValue.HasValue)
            {
                Pressure refP = new Pressure(this.CurrentAdjustmentPoint.SetPointValue.Value, this.CurrentAdjustmentPoint.StrUnit);

                try
                {
                    this.SetTargetPressure(refP);
                }
                catch (PressureControllerSetPressureException ex)
                {
                    if (ex.ExceptionType == PressureControllerSetPressureException.ControlExceptionType.BeyondSetPointRange)
                    {
                        MessageBoxResult result = MessageBoxResult.None;

                        DispatcherInvoke(new Action(
                            () =>
                            {
                                string message = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SETPOINTFLOWOUTSKIP");
                                result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), message);
                            }
                        ));
                        return;
                    }
                    else
                    {
                        throw ex;
                    }
                }

                System.Threading.Thread.Sleep(1000);

                PressureControllerMeasureValue controllerValue = (this.WorkingPressureController.CommInstance as IPressureController).GetPressureControllerLiveData();
                controllerValue.CurrentPressure = new Pressure(
                                                        UnitConverter.TransferUnit(controllerValue.CurrentPressure.P,
                                                                                   controllerValue.CurrentPressure.Unit,
                                                                                   Unit.GetUnit(this.CurrentAdjustmentPoint.StrUnit))
                                                            , this.CurrentAdjustmentPoint.StrUnit);
                this.RealControllerValue = controllerValue;
            }
        }

        /// <summary>
        /// The current point's actual value is cleared for each participant before stepping back,
        /// so that point must be collected again.
        /// </summary>
        public override void PreviousAdjustmentPoint()
        {
            for (int i = 0; i < AdjustmentUUTTestPanels.Count; i++)
            {
                ISO17025_DigitalPressureGaugeTestPanelViewModel panelVM = this.AdjustmentUUTTestPanels[i] as ISO17025_DigitalPressureGaugeTestPanelViewModel;
                if (panelVM.IsParticipateCalibration && panelVM.UserCalibrationData != null && panelVM.UserCalibrationData.Datas != null)
                {
                    panelVM.UserCalibrationData.Datas[this.AdjustmentPointIndex].ActualValue = null;
                }
            }

            ProgramStatus = TestProgramStatus.CalPreviousPoint;
        }

        /// <summary>
        /// Refuses to move on while a participant has no actual value at the current point, listing
        /// those panels; otherwise it signals AdjustmentProcess to continue.
        /// </summary>
        public override void NextAdjustmentPoint()
        {
            List<string> adjustmentDataIsNullPanelNames = new List<string>();
            for (int i = 0; i < this.AdjustmentUUTTestPanels.Count; i++)
            {
                ISO17025_DigitalPressureGaugeTestPanelViewModel panelVM = this.AdjustmentUUTTestPanels[i] as ISO17025_DigitalPressureGaugeTestPanelViewModel;
                if (panelVM.IsParticipateCalibration && panelVM.UserCalibrationData != null && panelVM.UserCalibrationData.Datas != null && panelVM.UserCalibrationData.Datas[this.AdjustmentPointIndex].ActualValue == null)
                {
                    adjustmentDataIsNullPanelNames.Add(panelVM.PanelName);
                }

                if (adjustmentDataIsNullPanelNames.Count > 0)
                {
                    string names = string.Join("\r\n", adjustmentDataIsNullPanelNames);
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format("{0}\r\n{1}",LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CURRENTPOINTADJUSTMENTDATAISNULL"),names));
                    return;
                }
            }

            this.ProgramStatus = TestProgramStatus.CalNextPoint;
        }

        /// <summary>
        /// AdjustmentProcess picks this up on its next 100 ms poll and stores the current readings.
        /// </summary>
        public override void CollectionAdjustmentData()
        {
            this.ProgramStatus = TestProgramStatus.CollectingData;
        }

        /// <summary>
        /// Pressure calibration is stopped through the base class, while manual entry only resets
        /// its flags. In both cases every participant's device session is cancelled and its history
        /// reloaded.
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

                for (int i = 0; i < AdjustmentUUTTestPanels.Count; i++)
                {
                    ISO17025_DigitalPressureGaugeTestPanelViewModel panelVM = this.AdjustmentUUTTestPanels[i] as ISO17025_DigitalPressureGaugeTestPanelViewModel;
                    if (panelVM != null && panelVM.IsParticipateCalibration)
                    {
                        var userCalInstrument = panelVM.WorkingDigitalPressureGauge.CommInstance as IPressureModuleUserCalibration;
                        userCalInstrument.CancelCalibration();
                    }
                }
                RefreshHsitoryAdjustmentData();
            }
            catch (System.Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// Clears the current point before the base stop, so ReadUUTLiveData_Adjustment stops
        /// reading gauges.
        /// </summary>
        protected override void StopAdjustment(bool normalFinished)
        {
            this.AdjustmentPointIndex = -1;
            this.CurrentAdjustmentPoint = null;

            base.StopAdjustment(normalFinished);
            this.IsShowTestFlow = false;
        }

        /// <summary>
        /// Validates all participants first, and nothing is written unless every one passes.
        /// Multi-point gauges with direct-write support get every point written, then
        /// SaveAndCancelCalibraion stores them with today's date and the computed due date; because
        /// of the short-circuit, the save is not attempted when a direct write failed. Single-point
        /// gauges are zeroed through AbsModuleZero. Any failure stops pressure calibration and
        /// lists the panels, success sets Finished, and history is reloaded after each validated
        /// save.
        /// </summary>
        public override void SaveAdjustmentData()
        {
            try
            {
                List<string> errorUUTNames = new List<string>();
                if (this.ValidateUserCalibrationData(ref errorUUTNames))
                {
                    errorUUTNames = new List<string>();
                    for (int i = 0; i < this.AdjustmentUUTTestPanels.Count; i++)
                    {
                        ISO17025_DigitalPressureGaugeTestPanelViewModel panelVM = this.AdjustmentUUTTestPanels[i] as ISO17025_DigitalPressureGaugeTestPanelViewModel;
                        if (panelVM.IsParticipateCalibration && panelVM.UserCalibrationData != null)
                        {
                            PressureGaugeInfo uutInfo = panelVM.UUTInfo as PressureGaugeInfo;
                            var userCalInstrument = panelVM.WorkingDigitalPressureGauge.CommInstance as IPressureModuleUserCalibration;

                            if (panelVM.UserCalibrationData.Datas.Count > 1)
                            {
                                bool writeDirectSuccessFlag = true;
                                if (userCalInstrument.IsSupportWriteDirect)
                                {
                                    foreach (var data in panelVM.UserCalibrationData.Datas)
                                    {
                                        if (!userCalInstrument.SetCalibrationData(data, panelVM.UserCalibrationData.Datas.Count))
                                            writeDirectSuccessFlag = false;
                                    }
                                }

                                DateTime calDate = DateTime.Now;
                                var newCalibrationDueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calDate, (int)uutInfo.CalInterval, uutInfo.CalIntervalDateType);
                                if (!writeDirectSuccessFlag || !userCalInstrument.SaveAndCancelCalibraion(calDate, newCalibrationDueDate))
                                {
                                    errorUUTNames.Add(panelVM.PanelName);
                                }
                            }
                            else
                            {
                                if (!userCalInstrument.AbsModuleZero(panelVM.UserCalibrationData.Datas.FirstOrDefault()))  //abs模块调零
                                {
                                    errorUUTNames.Add(panelVM.PanelName);
                                }
                            }
                        }
                    }
                    if (errorUUTNames.Count > 0)
                    {
                        if (this.UsingAdjustmentWay == CalibrationWay.PressureCalibration)
                            this.StopAdjustment(false);

                        string names = string.Join("\r\n", errorUUTNames);
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format("{0}\r\n{1}",LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_ADJUSTMENTDATASAVEFAILED"),names));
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
                    }

                    RefreshHsitoryAdjustmentData();
                }
                else
                {
                    if (errorUUTNames.Count > 0)
                    {
                        string names = string.Join("\r\n", errorUUTNames);
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format("{0}\r\n{1}",LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_ADJUSTMENTDATANOTVALID"),names));
                    }
                }
            }
            catch (System.Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// Works like ReadUUTLiveData, but only for participating gauges while an adjustment point
        /// with a set point value is active. It reads the device's original value through the
        /// user-calibration interface and converts it to the point's unit. The reading is
        /// highlighted when it lies within AdjustmentPointMaxTolerance of the point's reference
        /// value, for example reference 50 and reading 55 with a tolerance of 10.
        /// </summary>
        private void ReadUUTLiveData_Adjustment()
        {
            while (true)
            {
                if (this.ProgramStatus == TestProgramStatus.Finished ||
                    this.ProgramStatus == TestProgramStatus.Stopping ||
                    this.ProgramStatus == TestProgramStatus.Stopped)
                    return;

                Thread.Sleep(100);
                try
                {
                    if (this.CurrentAdjustmentPoint != null && this.CurrentAdjustmentPoint.SetPointValue.HasValue)
                    {
                        foreach (ISO17025_DigitalPressureGaugeTestPanelViewModel uutPanelVM in this.AdjustmentUUTTestPanels)
                        {
                            if (uutPanelVM.CanAutoCommunication && uutPanelVM.IsParticipateCalibration)
                            {
                                if (SystemTestDevice.IsTestMode == true)
                                {
                                    #region TEST MODE

                                    Random r = new Random(DateTime.Now.Millisecond);
                                    double value = Math.Round(this.CurrentAdjustmentPoint.SetPointValue.Value + r.NextDouble() * 0.01, 4);
                                    uutPanelVM.UUTValue = value;
                                    uutPanelVM.UUTValueString = uutPanelVM.RoundUUTValue(value);

                                    #endregion
                                }
                                else
                                {
                                    #region 读取数字压力表的示值

                                    var userCalInstrument = uutPanelVM.WorkingDigitalPressureGauge.CommInstance as IPressureModuleUserCalibration;
                                    if (userCalInstrument != null)
                                    {
                                        Pressure value = userCalInstrument.GetOriginalValue();
                                        int dcPrec = DecimalDigitsRound.GetDataDigits(((uutPanelVM.UUTInfo as DigitalPressureGaugeInfo).Resolution));
                                        uutPanelVM.RefValue = DecimalDigitsRound.RoundDouble(this.RealReferencePressure.P, dcPrec + 1);
                                        if (!double.IsNaN(uutPanelVM.RefValue))
                                            uutPanelVM.RefValueString = uutPanelVM.RefValue.ToString(string.Format("F{0}", dcPrec + 1));
                                        uutPanelVM.UUTValue = UnitConverter.TransferUnit(value.P, value.Unit, PressureUnit.Parse(this.CurrentAdjustmentPoint.StrUnit));
                                        uutPanelVM.UUTValueString = uutPanelVM.RoundUUTValue(uutPanelVM.UUTValue);
                                        if (this.CurrentAdjustmentPoint.ReferenceValue.HasValue && !double.IsNaN(AdjustmentPointMaxTolerance) && Math.Abs(this.CurrentAdjustmentPoint.ReferenceValue.Value - uutPanelVM.UUTValue) <= AdjustmentPointMaxTolerance)
                                            AdjustmentUUTValueForegroundString = "#FF008000";
                                        else
                                            AdjustmentUUTValueForegroundString = "#FF000000";
                                        uutPanelVM.UUTUnitString = this.CurrentAdjustmentPoint.StrUnit;
                                    }
                                    #endregion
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
                catch (System.Exception ex)
                {
                    if (this.ProgramStatus != TestProgramStatus.Finished && this.ProgramStatus != TestProgramStatus.Stopped && this.ProgramStatus != TestProgramStatus.Stopping)
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Every participant needs at least one point, and each point needs both values, within
        /// AdjustmentPointMaxTolerance of each other; a NaN tolerance fails them all. A failing
        /// panel is listed once, non-participants are ignored, and the list passed in is replaced.
        /// </summary>
        private bool ValidateUserCalibrationData(ref List<string> errorUUTNames)
        {
            errorUUTNames = new List<string>();
            for (int i = 0; i < AdjustmentUUTTestPanels.Count; i++)
            {
                ISO17025_DigitalPressureGaugeTestPanelViewModel panelVM = this.AdjustmentUUTTestPanels[i] as ISO17025_DigitalPressureGaugeTestPanelViewModel;
                if (panelVM.IsParticipateCalibration)
                {
                    if (panelVM.UserCalibrationData == null || panelVM.UserCalibrationData.Datas == null || panelVM.UserCalibrationData.Datas.Count <= 0)
                    {
                        errorUUTNames.Add(panelVM.PanelName);
                    }
                    else
                    {
                        for (int j = 0; j < panelVM.UserCalibrationData.Datas.Count; j++)
                        {
                            PressureCalibrationPointData dataPoint = panelVM.UserCalibrationData.Datas[j];
                            if (dataPoint == null || dataPoint.ReferenceValue == null || dataPoint.ActualValue == null || double.IsNaN(AdjustmentPointMaxTolerance) || Math.Abs(dataPoint.ReferenceValue.Value - dataPoint.ActualValue.Value) > AdjustmentPointMaxTolerance)
                            {
                                errorUUTNames.Add(panelVM.PanelName);
                                break;
                            }
                        }
                    }
                }
            }
            if (errorUUTNames.Count > 0)
                return false;

            return true;
        }

        /// <summary>
        /// Opens quick adjustment for a gauge that supports user calibration and has a calibration
        /// record. Valid as-found data is required, with the error message depending on calibration
        /// mode, and valid as-left data is used in preference. Gauges testing the barometer whose
        /// device also supports barometer calibration get a one-point barometer entry built from
        /// the stored original and reference values. Errors are logged, and the operator is asked
        /// to retry.
        /// </summary>
        public override void AutoAdjustmentByCalData(UUTTestPanelViewModelBase uutPanelVM)
        {
            try
            {
                var panelVm = uutPanelVM as ISO17025_DigitalPressureGaugeTestPanelViewModel;
                if (panelVm != null && panelVm.WorkingDigitalPressureGauge != null && panelVm.WorkingDigitalPressureGauge.CommInstance != null && panelVm.WorkingDigitalPressureGauge.CommInstance is IPressureModuleUserCalibration
                    && panelVm.CalRecord != null)
                {
                    if (panelVm.CalRecord.AsFoundData == null || !panelVm.CalRecord.AsFoundData.IsValidData())
                    {
                        string message = base.IsCalibrationMode ? "LANG_MODULE_TESTPROGRAME_ASFOUNDCALDATAEMPTY_CANNOTADJUSTMENT" : "LANG_MODULE_TESTPROGRAME_CALDATAEMPTY_CANNOTADJUSTMENT";
                        ACalMessageBox.ShowResxError(message);
                        return;
                    }

                    TestDataBase data = panelVm.CalRecord.AsFoundData;
                    if (panelVm.CalRecord.AsLeftData != null && panelVm.CalRecord.AsLeftData.IsValidData())
                        data = panelVm.CalRecord.AsLeftData;


                    var valuesByCalibration = (data as ISO17025_DigitalPressureGauge_TestData).PressureData;
                    var conclusionValues = (data as ISO17025_DigitalPressureGauge_TestData).PressureDataFinalResult;


                    bool isCBVersion = false;
                    var atmCalData = new PressureCalibrationPointData();

                    if (panelVm.AtmInfo != null && panelVm.AtmInfo.IsExist && panelVm.AtmInfo.IsTest
                        && panelVm.WorkingDigitalPressureGauge.CommInstance is IDigitalBarometer
                        && panelVm.WorkingDigitalPressureGauge.CommInstance is IATMUserCalibration)
                    {
                        isCBVersion = true;
                        atmCalData = new PressureCalibrationPointData() { Index = 1, ActualValue = (data as ISO17025_DigitalPressureGauge_TestData).UUTAtmOriginalValue, ReferenceValue = (data as ISO17025_DigitalPressureGauge_TestData).RefAtmValue, StrUnit = panelVm.AtmInfo.PressureRange.Unit.Name };
                    }


                    QuickAdjustmentViewModel vm = new QuickAdjustmentViewModel(panelVm, panelVm.WorkingDigitalPressureGauge, valuesByCalibration, conclusionValues, isCBVersion, panelVm.AtmInfo, atmCalData);
                    _uiVisualizer.ShowDialog("Cal2UI_TestProgram_AutoAdjustmentView", vm);
                }
            }
            catch (System.Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                ACalMessageBox.ShowResxError("LANG_MODULE_TESTPROGRAME_ADJUSTMENTFAILEDRETRY");
            }
        }

        #endregion

        #region Instrument+RstJudge method

        /// <summary>
        /// 获取被检表的原始读数值（支持直接写入校准数据的被检表）
        /// </summary>
        /// <returns></returns>
        private double GetDigitalPressureGaugeOriginalValue(UUTTestPanelViewModelBase uutPanel, TestStroke currStroke)
        {
            // Returns the device's original reading in the set point's unit. It returns NaN unless
            // the gauge communicates automatically, supports user calibration and direct writing,
            // and implements the user-calibration interface. Errors are handled by ExceptionHelper
            // and also yield NaN.
            double returnValue = double.NaN;
            try
            {
                var panelVM = uutPanel as ISO17025_DigitalPressureGaugeTestPanelViewModel;
                if (panelVM.CanAutoCommunication && panelVM.IsUserCalibrationSupported && panelVM.IsSupportsDirectWriteDataCalibration && panelVM.WorkingDigitalPressureGauge.CommInstance is IPressureModuleUserCalibration)
                {
                    IPressureModuleUserCalibration commInstance = panelVM.WorkingDigitalPressureGauge.CommInstance as IPressureModuleUserCalibration;
                    if (commInstance != null)
                    {
                        if (panelVM.WorkingDigitalPressureGauge.CurrentCommunicationConfig.CommunicationMode.Equals(CommunicationMode.ZIGBEE))
                        {
                            (panelVM.WorkingDigitalPressureGauge.CommInstance.DeviceCommInstance as DPGW_Wireless).MAC = panelVM.MAC;
                        }

                        Pressure temp = commInstance.GetOriginalValue();
                        returnValue = UnitConverter.TransferUnit(temp.P, temp.Unit, PressureUnit.Parse(this.CurrentSetPoint.Unit));
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
            return returnValue;
        }

        /// <summary>
        /// 检验到零方式
        /// </summary>
        /// <returns></returns>
        protected override bool IsZero()
        {
            // Waits for the reference to settle at zero when the controller implements IWaitZero,
            // the reference has a reading and at least one gauge communicates automatically. It
            // polls every 100 ms for at most 60 s, counting consecutive samples where reference
            // minus set point is within the smallest gauge tolerance, and stops after more than 5,
            // that is 6 samples. A NaN tolerance skips the wait. Every path returns true except an
            // exception, which is logged and returns false.
            try
            {
                if (this.WorkingPressureController != null
                    && this.WorkingPressureController.CommInstance is IWaitZero
                    && this.RealReferencePressure != null && !this.RealReferencePressure.IsEmpty())
                {
                    if (this.UUTTestPanels.FirstOrDefault(uutTestPanel => (uutTestPanel as ISO17025_DigitalPressureGaugeTestPanelViewModel).CanAutoCommunication) != null)
                    {
                        double tolerance = double.NaN;
                        for (int i = 0; i < this.UUTTestPanels.Count; i++)
                        {
                            DigitalPressureGaugeInfo uutInfo = this.UUTTestPanels[i].UUTInfo as DigitalPressureGaugeInfo;
                            double tole = uutInfo.GetTolerance(this.CurrentSetPoint.SetPoint, double.NaN);

                            if (double.IsNaN(tolerance) || tolerance > tole)
                                tolerance = tole;
                        }

                        if (double.IsNaN(tolerance))
                        {
                            return true;
                        }

                        DateTime stopTime = DateTime.Now.AddSeconds(60);
                        bool stable = false;
                        int times = 0;
                        while (true)
                        {
                            Thread.Sleep(100);
                            stable = this.RealReferencePressure.P - this.CurrentSetPoint.SetPoint <= tolerance;
                            if (stable)
                                times += 1;
                            else
                                times = 0;

                            if (DateTime.Now > stopTime || times > 5)
                                break;
                        }
                    }

                    return true;
                }

                return true;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }

        #endregion
    }
}
