/*
 * Runs dial pressure gauge calibration: CalibrationProcess loops over the profile cycles and hands
 * one or two index segments to CalibratePointsForCurrentCycle, which walks an ascending stroke
 * and, for two-way profiles, a descending one. Each point is filled either by
 * ExecuteTestPointControlAndDataCollection, which drives the controller to the set point and waits
 * until every panel confirms a reading, or by ExecuteGen2RecognizerDUTTargetingProcess, which
 * moves the controller target through TryExecuteReverseControl until the recognized gauge reading
 * sits on the set point. ProgramStatus is polled throughout, and pause, redo, previous and next
 * requests shift the shared pointIndex and pointCount through ref parameters. Readings go into
 * PressureDataFinalResult[PointIndex][CycleIndex - 1], and the timestamped process log is saved
 * after the calibration data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Threading;
using System.Threading;
using System.Threading.Tasks;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.MetrologyBase;
using Cal2.Wpf.Business;
using Cal2.Wpf.Business.Base;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.UserPlugin;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Util;
using Cal2.Exceptions;
using Cal2.Device.Base;
using Cal2.Device.Base.AutoCamera;
using Cal2.Device.Base.InstrumentRecognizer;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Core.Extensions;
using Cal2.MetrologyBase.MeasureValue;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Device.Interfaces.InstrumentRecognizer;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels;
using Cal2.Wpf.Modules.BaseData.ViewModels;
using Cal2.Wpf.Modules.UUT.Entities;

namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.ViewModels
{
    /// <summary>
    /// Exported for composition under the view model key shown. NonShared creation gives every
    /// import its own instance, so the per-run state held in the fields below (stroke, point count,
    /// logs, re-entry flag) is not shared between importers.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("ISO17025_Cal2DialPressureTestProgramVM")]
    public class ISO17025_GeneralTestProgramViewModel : PressureTestProgramBaseViewModel
    {
        /// <summary>
        /// Name of the view this model is shown in. The constructor sets the traditional view name,
        /// and InitialInstrumentReader replaces it with the station view name when the traditional
        /// model is not used, so View is only final after reader initialization.
        /// </summary>
        private string _View;
        public override string View
        {
            get
            {
                return this._View;
            }
        }

        #region Properties

        /// <summary>
        /// Stroke currently being walked. CalibratePointsForCurrentCycle assigns it at the start of
        /// each stroke, and the row-flag logic reads it back to decide which rows count as already
        /// done in the current direction.
        /// </summary>
        private TestStroke _CurrStroke = TestStroke.Asc;
        public TestStroke CurrStroke
        {
            get
            {
                return _CurrStroke;
            }
            set
            {
                SetPropertyValue(ref this._CurrStroke, value, "CurrStroke");
            }
        }

        /// <summary>
        /// Total number of profile points, set once per run from profile.Points.Count in
        /// CalibrationProcess. GetInitialReverseControlDeviation and
        /// GetInitialReverseControlTargetPressure use it as the upper bound when looking up the
        /// neighbouring point.
        /// </summary>
        private int _PointCount = 0;
        public int PointCount
        {
            get
            {
                return _PointCount;
            }
            set
            {
                // A changed value re-raises the two navigation properties so bindings re-read
                // them; an unchanged value raises nothing.
                if (SetPropertyValue(ref this._PointCount, value, "PointCount"))
                {
                    RaisePropertyChanged("CanCalPreviousPoint");
                    RaisePropertyChanged("CanCalNextPoint");
                }
            }
        }

        /// <summary>
        /// Written directly (without change notification) by CalibratePointsForCurrentCycle for
        /// every point, so the UI only sees a new value when CanCalPreviousPoint is re-read, for
        /// example after a ProgramStatus or PointCount change.
        /// </summary>
        private bool _CanCalPreviousPoint = false;
        /// <summary>
        /// Exposes the stored flag only while a point is being driven, is in overpressure, or is
        /// collecting data; in every other status stepping back is not offered.
        /// </summary>
        public override bool CanCalPreviousPoint
        {
            get
            {
                if (ProgramStatus == TestProgramStatus.Calibrating || ProgramStatus == TestProgramStatus.OverPressure || ProgramStatus == TestProgramStatus.CollectingData)
                    return _CanCalPreviousPoint;
                else
                    return false;
            }
        }

        private bool _CanCalNextPoint = false;
        /// <summary>
        /// Same status gate as CanCalPreviousPoint, plus at least two profile points: with a
        /// missing profile, a missing point list or a single point, next-point navigation is always
        /// disabled.
        /// </summary>
        public override bool CanCalNextPoint
        {
            get
            {
                if (ProgramStatus == TestProgramStatus.Calibrating || ProgramStatus == TestProgramStatus.OverPressure || ProgramStatus == TestProgramStatus.CollectingData)
                {
                    if (CalibrationProfile == null || CalibrationProfile.Points == null || CalibrationProfile.Points.Count < 2)
                        return false;
                    else
                        return _CanCalNextPoint;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// Timestamped trace of the Gen2 DUT targeting steps. Entries are added only through
        /// AddCardinalPointProcessLog on the dispatcher, the list is cleared at the start of
        /// CalibrationProcess, and AfterSaveCalibrationData persists it for the saved panels.
        /// </summary>
        private ObservableCollection<string> _CardinalPointProcessLogs = new ObservableCollection<string>();
        public ObservableCollection<string> CardinalPointProcessLogs
        {
            get
            {
                return _CardinalPointProcessLogs;
            }
            set
            {
                SetPropertyValue(ref _CardinalPointProcessLogs, value, "CardinalPointProcessLogs");
            }
        }

        /// <summary>
        /// Re-entry guard for ExecuteGen2RecognizerDUTTargetingProcess: 0 means idle, 1 means
        /// running. It is switched with Interlocked so two threads cannot both enter, and it is
        /// reset in a finally block.
        /// </summary>
        private int _IsExecutingCardinalPoint = 0;

        #endregion

        #region Ctors
        public ISO17025_GeneralTestProgramViewModel()
        {
            // Traditional single-window view; InitialInstrumentReader may later swap it for the
            // station view.
            this._View = "Cal2UI_PressureTestProgram_ISO17025_DialPressureGaugeTestProgramView";
        }
        #endregion

        #region Override Methods
        /// <summary>
        /// 初始化测试程序
        /// </summary>
        public override void InitializeTestProgram()
        {
            // No extra setup here; all initialization comes from the base program.
            base.InitializeTestProgram();
        }

        /// <summary>
        /// Runs after the base reader setup because it reads IsGen2Recognizer, which that setup is
        /// expected to determine, and then decides between the traditional view and the station
        /// view.
        /// </summary>
        public override void InitialInstrumentReader()
        {
            base.InitialInstrumentReader();

            // A Gen2 recognizer forces station mode: the configuration flag is cleared, so the
            // following check always takes the station branch for Gen2 devices.
            if (base.IsGen2Recognizer && base.TestConfiguration?.UsingTraditionalModel == true)
            {
                base.TestConfiguration.UsingTraditionalModel = false;
            }
            if (!base.TestConfiguration.UsingTraditionalModel)
            {
                // Station mode: switches to the station view, turns on IsSupportStation, which
                // AdditionalVerificationBeforeTest uses to check readers per station, and builds
                // the station settings model with the same recognizer kind and configuration.
                _View = "Cal2UI_PressureTestProgram_ISO17025_DialPressureGaugeTestProgramStationView";
                IsSupportStation = true;
                StationSetting = new DialPressureGaugeStationModeConfigViewModel(IsGen2Recognizer, TestConfiguration);
            }
        }

        /// <summary>
        /// 打开数据中心
        /// </summary>
        public override void OpenDataCenter()
        {
            //进入数据中心
            Cal2.Wpf.Modules.DataCenter.ViewModels.SpecifyUUTDataCenterViewModel vm = new Cal2.Wpf.Modules.DataCenter.ViewModels.SpecifyUUTDataCenterViewModel(TestConfiguration.UUTType);
            // Opens the data center filtered to the configured UUT type, owned by this view and
            // window.
            ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_DataProgram_SpecifyUUTDataCenterView", vm, this.View, MyWindow);
        }

        /// <summary>
        /// 获取UUT填写信息界面的可见性
        /// </summary>
        /// <returns>可见性</returns>
        public override Cal2.Wpf.Modules.BaseData.ViewModels.StationSelectionDUTFieldVisibilityState GetDUTFieldVisibility()
        {
            // Each field is visible only when the field display setting allows it; fields with a
            // numbering setting (consignation, sample, DUT, factory and the two reserve numbers)
            // also need that setting's IsUsing flag. Customer, name, manufacturer and model follow
            // the display setting alone.
            Cal2.Wpf.Modules.BaseData.ViewModels.StationSelectionDUTFieldVisibilityState dutFieldVisibility = new Cal2.Wpf.Modules.BaseData.ViewModels.StationSelectionDUTFieldVisibilityState();
            dutFieldVisibility.ConsignationNoVisibility = DUTFiledSetting.Instance.ConsignationNoVisibility && GlobalParam.Instance.ConsignationNoSetting.IsUsing;
            dutFieldVisibility.SampleNoVisibility = DUTFiledSetting.Instance.SampleNoVisibility && GlobalParam.Instance.SampleNoSetting.IsUsing;
            dutFieldVisibility.DUTNoVisibility = DUTFiledSetting.Instance.DUTNoVisibility && GlobalParam.Instance.DUTNoSetting.IsUsing;
            dutFieldVisibility.CustomerVisibility = DUTFiledSetting.Instance.CustomerVisibility;
            dutFieldVisibility.DUTNameVisibility = DUTFiledSetting.Instance.DUTNameVisibility;
            dutFieldVisibility.FactoryNoVisibility = DUTFiledSetting.Instance.FactoryNoVisibility && GlobalParam.Instance.FactoryNoSetting.IsUsing;
            dutFieldVisibility.ManufacturerVisibility = DUTFiledSetting.Instance.ManufacturerVisibility;
            dutFieldVisibility.DUTModelVisibility = DUTFiledSetting.Instance.DUTModelVisibility;
            dutFieldVisibility.ReserveNoOneVisibility = DUTFiledSetting.Instance.ReserveNoOneVisibility && GlobalParam.Instance.ReserveNoOneSetting.IsUsing;
            dutFieldVisibility.ReserveNoTwoVisibility = DUTFiledSetting.Instance.ReserveNoTwoVisibility && GlobalParam.Instance.ReserveNoTwoSetting.IsUsing;

            return dutFieldVisibility;
        }

        protected override BusinessType GetBusinessType()
        {
            // The business type is persisted in the dial gauge INI file. Only a non-empty,
            // parsable, non-zero integer is accepted: "3" gives BusinessType.Parse(3), while "",
            // "abc" or "0" fall back to the base choice.
            string typeID = INIFile.ReadINIValue(Cal2FileSystem.Instance.DialPressureGaugeCalibrationConfig, "BusinessType", "Type");
            int typeIDValue;
            if (!string.IsNullOrEmpty(typeID) && int.TryParse(typeID, out typeIDValue) && typeIDValue != 0)
            {
                return BusinessType.Parse(typeIDValue);
            }
            return base.GetBusinessType();
        }

        /// <summary>
        /// Stores the checked business type and writes its ID back to the same INI key that
        /// GetBusinessType reads, so the choice is restored next time. A parameter of any other
        /// type is ignored.
        /// </summary>
        protected override void OnBusinessTypeChecked(object param)
        {
            if (param is BusinessType)
            {
                BusinessType businessType = (BusinessType)param;
                BusinessType = businessType;
                INIFile.WriteINIValue(Cal2FileSystem.Instance.DialPressureGaugeCalibrationConfig, "BusinessType", "Type", BusinessType.TypeID.ToString());
            }
        }

        /// <summary>
        /// Copies tapping and calibration method from the dial gauge station settings into the
        /// profile before the base save runs. Without a profile, or with station settings of
        /// another type, nothing is copied and only the base save happens.
        /// </summary>
        protected override void SaveStationConfig()
        {
            if (CalibrationProfile != null)
            {
                var dialPressureGuagePressureStation = StationSetting as DialPressureGaugeStationModeConfigViewModel;
                if (dialPressureGuagePressureStation != null)
                {
                    CalibrationProfile.IsTapping = dialPressureGuagePressureStation.IsTapping;
                    CalibrationProfile.CalibrationMethod = dialPressureGuagePressureStation.CalibrationMethod;
                }
            }
            base.SaveStationConfig();
        }

        /// <summary>
        /// Supplies the dial gauge station settings model whenever the base needs a fresh one.
        /// </summary>
        protected override PressureStationModeConfigBaseViewModel CreatePressureStationModeConfigVm()
        {
            return new DialPressureGaugeStationModeConfigViewModel(IsGen2Recognizer, TestConfiguration);
        }

        /// <summary>
        /// Builds a station bound to this program; the reader is passed only when one exists, so
        /// stations without a recognizer use the constructor without it.
        /// </summary>
        protected override PressureTestProgramStationViewModel CreateStation(AutoReaderViewModel autoReader)
        {
            if (autoReader == null)
            {
                return new DialPressureGaugeStationViewModel(this);
            }
            else
            {
                return new DialPressureGaugeStationViewModel(this, autoReader);
            }
        }

        /// <summary>
        /// Before a test, checks that each Gen2 recognizer's panel range matches its recognition
        /// range. Non-Gen2 setups pass immediately. Mismatching panel or station names are
        /// collected and shown in one yes/no question; the test proceeds unless the user explicitly
        /// answers No.
        /// </summary>
        public override bool AdditionalVerificationBeforeTest()
        {
            if (!IsGen2Recognizer)
                return true;

            List<string> notMeetNames = new List<string>();

            // Traditional or non-station mode checks every UUT panel through its reader; station
            // mode checks only enabled stations that have an auto reader.
            if (TestConfiguration.UsingTraditionalModel || !IsSupportStation)
            {
                //旧模式-使用窗口UUT判断读写器范围
                if (UUTTestPanels?.Count > 0)
                {
                    foreach (var panel in UUTTestPanels)
                    {
                        // Panels without a matching reader are skipped rather than counted as
                        // mismatches.
                        var reader = QueryAutoReaderByUUTPanel(panel);
                        if (reader == null)
                            continue;
                        if (!reader.PanelRangeMatchesRecogRange())
                            notMeetNames.Add(panel.PanelName);
                    }
                }
            }
            else
            {
                //使用工位模式-使用工位UUT判断读写器范围
                if (TestProgramStations?.Count > 0)
                {
                    foreach (var station in TestProgramStations)
                    {
                        if (!station.Enabled)
                            continue;
                        if (station.AutoReader == null)
                            continue;
                        if (!station.AutoReader.PanelRangeMatchesRecogRange())
                            notMeetNames.Add(station.Name);
                    }
                }
            }
            // No mismatches means no question is shown at all.
            if (notMeetNames.Count == 0)
                return true;

            // Names are listed one per line below the localized question text.
            string message = string.Join(System.Environment.NewLine, notMeetNames);
            var buttons = new List<ACalMessageBoxButton>{
                                                            new ACalMessageBoxButton { Content=LanguageHelper.Instance.GetString("LANG_UICOMMAND_YES"),ClickResult=MessageBoxResult.Yes},
                                                            new ACalMessageBoxButton { Content=LanguageHelper.Instance.GetString("LANG_UICOMMAND_NO"),ClickResult=MessageBoxResult.No}
                                                        };
            // The last arguments make No the default button.
            var msgResult = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION")
                , LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DIFFERENTRANGWITHWRITEANDREC") + System.Environment.NewLine + message, buttons, MessageBoxResult.No, 0);

            // Any result other than an explicit No (including a closed dialog) lets the test
            // continue.
            return msgResult != MessageBoxResult.No; //提示为是就继续
        }

        #endregion

        #region Commands
        /// <summary>
        /// 校准过程
        /// </summary>
        public override void CalibrationProcess()
        {
            // Top-level run loop. A UserException ends the run silently; any other exception is
            // logged unless the run has already finished or is stopping or stopped, so failures
            // caused by a stop request do not produce log entries.
            try
            {
                // The log collection is bound to the UI, so it is cleared through the dispatcher
                // rather than from this worker thread.
                DispatcherInvoke(() =>
                   {
                       CardinalPointProcessLogs.Clear();
                   });
                ProgramStatus = TestProgramStatus.Calibrating;
                // Resets timing on every panel's test data: a new start date, no finish date, and
                // cleared per-set-point dates and elapsed times. The cast expects ISO 17025 dial
                // gauge data on every panel.
                for (int i = 0; i < UUTTestPanels.Count; i++)
                {
                    ISO17025_DialPressureGauge_TestData td = UUTTestPanels[i].UUTTestData as ISO17025_DialPressureGauge_TestData;
                    td.StartTestDate = DateTime.Now;
                    td.FinishTestDate = null;
                    // All() serves as a for-each here: each lambda returns true, so every final
                    // result row and every cell in it is visited. The chained assignment clears
                    // both the row's FinishTestDate and the cell's StartTestDate.
                    td.PressureDataFinalResult.All(spFinalResult => { spFinalResult.SetPointDataList.All(spData => { spFinalResult.FinishTestDate = spData.StartTestDate = null; spData.TestElapsedTime = ""; return true; }); return true; });
                }
                Cal2.DomainModel.Calibration.Profiles.PressureCalibrationProfile profile = CalibrationProfile;
                // Cycle count and point count come from the profile captured once, so profile
                // changes during the run do not alter these loop bounds.
                this.CycleCount = profile.Cycles;
                PointCount = profile.Points.Count;
                for (int selectCycle = 0; selectCycle < CycleCount; selectCycle++)
                {
                    // Pausing is handed to SetPauseStatus first; a Stopping status then returns
                    // without marking the run finished or stamping finish dates.
                    if (ProgramStatus == TestProgramStatus.Pausing)
                    {
                        SetPauseStatus();
                    }
                    if (ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return;
                    }
                    //begin cycel
                    CycleIndex = selectCycle + 1;
                    // -1 marks that no point of the new cycle has been selected yet.
                    PointIndex = -1;
                    //Clear all calibration state at current cycle
                    for (int selecctUUTIndex = 0; selecctUUTIndex < UUTTestPanels.Count; selecctUUTIndex++)
                    {
                        ISO17025_DialPressureGauge_TestData testData = UUTTestPanels[selecctUUTIndex].UUTTestData as ISO17025_DialPressureGauge_TestData;
                        if (testData != null)
                        {
                            for (int selectedPoint = 0; selectedPoint < testData.PressureDataFinalResult.Count; selectedPoint++)
                            {
                                testData.PressureDataFinalResult[selectedPoint].IsCalibrating = false;
                                testData.PressureDataFinalResult[selectedPoint].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                            }
                        }
                    }
                    // One-way profiles run a single ascending segment over the whole point list.
                    if (profile.DivisionMethod == Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay)
                    {
                        CalibratePointsForCurrentCycle(0, profile.Points.Count - 1);
                    }
                    else
                    {
                        // A compound range with sorted points and more than one negative point is
                        // done in two parts. The negative points run from the one next to zero
                        // outwards, then the rest run upwards from the last negative point. For
                        // example, NegativeSetPointNumber 3 gives segments 1..0 and 2..end.
                        if (profile.Range.RangeType == PressureRangeType.Compound && profile.isPointsInAscOrder() && profile.NegativeSetPointNumber > 1)
                        {
                            // Passing a start index greater than the end index marks a segment
                            // walked from the higher to the lower profile index;
                            // CalibratePointsForCurrentCycle maps its local position back with
                            // start minus local index.
                            CalibratePointsForCurrentCycle(profile.NegativeSetPointNumber - 2, 0, true);
                            CalibratePointsForCurrentCycle(profile.NegativeSetPointNumber - 1, profile.Points.Count - 1);
                        }
                        else
                            CalibratePointsForCurrentCycle(0, profile.Points.Count - 1);
                    }
                    // Same pause and stop handling after each cycle, so a stop requested during
                    // the last segment skips the finish stamping below.
                    if (ProgramStatus == TestProgramStatus.Pausing)
                    {
                        SetPauseStatus();
                    }
                    if (ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return;
                    }
                }
                //EndFacilityTest
                for (int selectedPanel = 0; selectedPanel < UUTTestPanels.Count; selectedPanel++)
                {
                    ISO17025_DialPressureGauge_TestData testData = UUTTestPanels[selectedPanel].UUTTestData as ISO17025_DialPressureGauge_TestData;
                    testData.FinishTestDate = DateTime.Now;
                }
                ProgramStatus = TestProgramStatus.Finished;
            }
            catch (UserException)
            {
            }
            catch (Exception ex)
            {
                // Exceptions raised once the run is finished, stopped or stopping are dropped
                // without logging.
                if (this.ProgramStatus != TestProgramStatus.Finished && this.ProgramStatus != TestProgramStatus.Stopped && this.ProgramStatus != TestProgramStatus.Stopping)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
            }
        }

        /// <summary>
        /// 校准当前循环的校准点
        /// </summary>
        /// <param name="startPointIndex">起始点索引</param>
        /// <param name="endpointIndex">结束点索引</param>
        /// <param name="isNegative">是否为负压段</param>
        private void CalibratePointsForCurrentCycle(int startPointIndex, int endpointIndex, bool isNegative = false)
        {
            // Walks one segment of profile points for the current cycle: one ascending stroke, or
            // ascending then descending. A local pointIndex and counter pointCount drive the loop;
            // the per-point handlers rewind or advance them to redo a point or step back. A
            // Stopping status at entry skips the whole segment.
            if (ProgramStatus == TestProgramStatus.Pausing)
            {
                SetPauseStatus();
            }
            if (ProgramStatus == TestProgramStatus.Stopping)
            {
            }
            else
            {
                Cal2.DomainModel.Calibration.Profiles.PressureCalibrationProfile profile = CalibrationProfile;
                // GetPoints returns the segment's points in walk order; a null result ends the
                // segment without touching any data.
                ObservableCollection<CalibrationPointInfo> currentCalPoints = profile.GetPoints(startPointIndex, endpointIndex);
                if (currentCalPoints == null)
                    return;

                // One-way profiles walk only the ascending stroke; others walk ascending and then
                // descending over the same segment.
                TestStroke[] testStrokes = null;
                if (profile.DivisionMethod == Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay)
                {
                    testStrokes = new TestStroke[] { TestStroke.Asc };
                }
                else
                    testStrokes = new TestStroke[] { TestStroke.Asc, TestStroke.Desc };
                foreach (TestStroke currStroke in testStrokes)
                {
                    CurrStroke = currStroke;
                    int pointCount = 0; // 记录点的个数
                    int pointIndex = -1; //记录点的索引
                    // Starting the descending stroke at Count makes the first decrement land on
                    // the last point of the segment.
                    if (currStroke == TestStroke.Desc)
                    {
                        pointIndex = currentCalPoints.Count;
                    }
                    // Pre-increment bounds the loop at Count iterations unless a handler lowers
                    // pointCount. With 5 points, ascending pointIndex runs 0 to 4 and descending
                    // runs 4 to 0.
                    while (++pointCount <= currentCalPoints.Count)
                    {
                        if (currStroke == TestStroke.Asc)// 升序
                        {
                            pointIndex++;

                            // Backing fields are set without notification; the UI picks them up
                            // when the navigation properties are next re-read.
                            _CanCalPreviousPoint = pointIndex > 0 ? true : false;
                            _CanCalNextPoint = pointIndex < currentCalPoints.Count ? true : false;
                            // On a negative segment ascending moves away from zero towards more
                            // negative pressure, so the left arrow is shown; the descending stroke
                            // reverses both arrows.
                            if (isNegative)
                            {
                                IsShowLeftDirectionArrow = true;
                                IsShowRightDirectionArrow = false;
                            }
                            else
                            {
                                IsShowLeftDirectionArrow = false;
                                IsShowRightDirectionArrow = true;
                            }
                        }
                        else
                        {
                            // With descending defaulting to ascending, the descending stroke is
                            // skipped entirely; the ascending recording block has already copied
                            // its values into the descending fields.
                            if (DefaultDescEqualAsc)
                            {
                                break;
                            }
                            pointIndex--;
                            _CanCalPreviousPoint = pointIndex < currentCalPoints.Count - 1 ? true : false;
                            _CanCalNextPoint = pointIndex >= 0 ? true : false;
                            if (isNegative)
                            {
                                IsShowLeftDirectionArrow = false;
                                IsShowRightDirectionArrow = true;
                            }
                            else
                            {
                                IsShowLeftDirectionArrow = true;
                                IsShowRightDirectionArrow = false;
                            }
                        }
                        // Maps the local index to the profile index. For a segment from 1 down to
                        // 0, local 0 gives 1 and local 1 gives 0; for a segment starting at 2,
                        // local 3 gives 5.
                        PointIndex = startPointIndex > endpointIndex ? startPointIndex - pointIndex : pointIndex + startPointIndex;

                        // The first descending point is the turning point just reached at the end
                        // of the ascending stroke. When no overpressure was applied there
                        // (compound ranges check IsOverPressure2 for the negative segment and
                        // IsOverPressure for the positive one), its descending values are copied
                        // from the ascending ones instead of being measured, unless the user is
                        // stepping back onto it.
                        if (currStroke == TestStroke.Desc && pointCount == 1 &&
                            ((!profile.IsOverPressure && !profile.IsComRange) ||
                             (profile.IsComRange && ((!profile.IsOverPressure2 && isNegative) || (!profile.IsOverPressure && !isNegative))))
                            && ProgramStatus != TestProgramStatus.CalPreviousPoint)
                        {
                            for (int selecctUUTIndex = 0; selecctUUTIndex < UUTTestPanels.Count; selecctUUTIndex++)
                            {
                                // Result cells are addressed as [profile point index][cycle index
                                // - 1].
                                RoundTripDialPressureGaugeSetPointData testData = (UUTTestPanels[selecctUUTIndex].UUTTestData as ISO17025_DialPressureGauge_TestData).PressureDataFinalResult[PointIndex][CycleIndex - 1];
                                testData.DescRefValue = testData.AscRefValue;
                                testData.DescNotTappedRefValue = testData.AscNotTappedRefValue;
                                // With tapping, both descending readings take the ascending tapped
                                // reading and image; without tapping, all four reading fields and
                                // image IDs collapse to the ascending tapped values.
                                if (base.CalibrationProfile.IsTapping)
                                {
                                    testData.DescNotTappedValue = testData.AscTappedValue;
                                    testData.DescTappedValue = testData.AscTappedValue;
                                    testData.DescNotTappedImageFileID = testData.AscTappedImageFileID;
                                    testData.DescTappedImageFileID = testData.AscTappedImageFileID;
                                }
                                else
                                {
                                    testData.DescTappedValue = testData.DescNotTappedValue = testData.AscNotTappedValue = testData.AscTappedValue;
                                    testData.DescTappedImageFileID = testData.DescNotTappedImageFileID = testData.AscNotTappedImageFileID = testData.AscTappedImageFileID;
                                }
                                // Values are assigned first, then derived results computed, then
                                // the panel graph refreshed, the same order as the normal
                                // recording block.
                                testData.AssignmentData();
                                testData.Calculate();
                                UUTTestPanels[selecctUUTIndex].RefreshGraph();

                                testData.FinishTestDate = DateTime.Now;
                            }
                            // Skips pressure control and collection for the turning point.
                            continue;
                        }

                        // When a real, non-virtual device judges stability (the controller
                        // normally, the reference when the profile says reference-judged), the
                        // manual input panel is closed until stability opens it again.
                        if (!base.CalibrationProfile.IsReferenceJudgeStable)
                        {
                            if (this.WorkingPressureController != null && this.WorkingPressureController.CommInstance != null && !this.WorkingPressureController.CommInstance.IsVirtualed)
                            {
                                IsOpenDataInputPanel = false;
                            }
                        }
                        else
                        {
                            if (this.WorkingReference != null && this.WorkingReference.CommInstance != null && !this.WorkingReference.CommInstance.IsVirtualed)
                            {
                                IsOpenDataInputPanel = false;
                            }
                        }

                        // Pause and stop requests are honoured before the controller is driven to
                        // the new point.
                        if (ProgramStatus == TestProgramStatus.Pausing)
                        {
                            SetPauseStatus();
                        }
                        if (ProgramStatus == TestProgramStatus.Stopping)
                        {
                            return;
                        }
                        // Resets the control and stable indicators and returns to Calibrating for
                        // this point, replacing CollectingData or any navigation status left from
                        // the previous point.
                        this.PressureControllerControlState = false;
                        this.PressureControllerStableState = false;
                        this.ProgramStatus = TestProgramStatus.Calibrating;

                        #region 压力遥控器
                        // The set point is taken by local index from the segment list.
                        // ManualControlPressureDiff holds the offset that
                        // TrySetReverseControlTargetPressure last applied, so, for example, a 0.02
                        // offset found at 0.4 starts manual control for 0.6 at 0.62.
                        this.CurrentSetPoint = currentCalPoints[pointIndex];
                        this.ManualControlPressureValue = CurrentSetPoint.SetPoint + ManualControlPressureDiff;
                        this.IsShowManualControlPressurePanel = false;
                        testPointCount = 0;

                        
                        #endregion

                        #region 设定标准压力表目标控制值
                        // Unless the reference is virtual, each panel's readings are preset to the
                        // set point rounded by the gauge resolution, display strings are cleared,
                        // and the confirmation flag is reset so the collection loop waits for a
                        // fresh confirmation.
                        this.DialControlSetPoint = CurrentSetPoint.SetPoint;
                        if (!(this.WorkingReference != null && this.WorkingReference.CommInstance != null && this.WorkingReference.CommInstance.IsVirtualed))
                        {
                            for (int selecctUUTIndex = 0; selecctUUTIndex < UUTTestPanels.Count; selecctUUTIndex++)
                            {
                                UUTTestPanels[selecctUUTIndex].IsConfirmUUTValue = false;
                                var dialPressureGaugeInfo = UUTTestPanels[selecctUUTIndex].UUTInfo as DialPressureGaugeInfo;
                                double rUUTValue = DecimalDigitsRound.RoundDoubleDataByResolution(CurrentSetPoint.SetPoint, dialPressureGaugeInfo.Resolution, GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy);
                                (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).UUTValue = rUUTValue;
                                (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).NotTappedUUTValue = rUUTValue;
                                (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).TappedUUTValue = rUUTValue;

                                (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).NotTappedUUTValueString = "";
                                (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).TappedUUTValueString = "";

                                (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).NotTappedRefValue = rUUTValue;
                                (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).TappedRefValue = rUUTValue;
                                (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).NotTappedRefValueString = "";
                                (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).TappedRefValueString = "";
                            }
                        }
                        // Updates row highlighting for rows whose set point belongs to the
                        // segment: the current row is marked calibrating and rows already passed
                        // in the current stroke are marked completed.
                        for (int selecctUUTIndex = 0; selecctUUTIndex < UUTTestPanels.Count; selecctUUTIndex++)
                        {
                            ISO17025_DialPressureGauge_TestData td = UUTTestPanels[selecctUUTIndex].UUTTestData as ISO17025_DialPressureGauge_TestData;
                            if (td != null)
                            {
                                if (isNegative)
                                {
                                    // On a negative segment ascending runs towards lower profile
                                    // indices, so rows above PointIndex are already done; for
                                    // example at PointIndex 0 of segment 1..0, row 1 is completed.
                                    for (int i = td.PressureDataFinalResult.Count - 1; i >= 0; i--)
                                    {
                                        // Rows are matched to the segment by equal set point
                                        // value, so two rows sharing a set point are treated
                                        // alike.
                                        if (currentCalPoints.FirstOrDefault(t => t.SetPoint == td.PressureDataFinalResult[i].SetPoint) != null)
                                        {
                                            if (i == PointIndex)
                                            {
                                                td.PressureDataFinalResult[i].IsCalibrating = true;
                                            }
                                            else
                                            {
                                                td.PressureDataFinalResult[i].IsCalibrating = false;
                                            }

                                            if (CurrStroke == TestStroke.Asc)
                                            {
                                                if (i > PointIndex)
                                                {
                                                    td.PressureDataFinalResult[i].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = true;
                                                }
                                                else
                                                {
                                                    td.PressureDataFinalResult[i].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                                                }
                                            }
                                            else if (CurrStroke == TestStroke.Desc)
                                            {
                                                if (i < PointIndex)
                                                {
                                                    td.PressureDataFinalResult[i].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = true;
                                                }
                                                else
                                                {
                                                    td.PressureDataFinalResult[i].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                                                }
                                            }
                                            else
                                            {
                                                td.PressureDataFinalResult[i].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    for (int i = 0; i < td.PressureDataFinalResult.Count; i++)
                                    {
                                        if (currentCalPoints.FirstOrDefault(t => t.SetPoint == td.PressureDataFinalResult[i].SetPoint) != null)
                                        {
                                            if (i == PointIndex)
                                            {
                                                td.PressureDataFinalResult[i].IsCalibrating = true;
                                            }
                                            else
                                            {
                                                td.PressureDataFinalResult[i].IsCalibrating = false;
                                            }

                                            if (CurrStroke == TestStroke.Asc)
                                            {
                                                // On a positive segment ascending runs upwards, so
                                                // rows below PointIndex are done; descending
                                                // reverses this.
                                                if (i < PointIndex)
                                                {
                                                    td.PressureDataFinalResult[i].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = true;
                                                }
                                                else
                                                {
                                                    td.PressureDataFinalResult[i].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                                                }
                                            }
                                            else if (CurrStroke == TestStroke.Desc)
                                            {
                                                if (i > PointIndex)
                                                {
                                                    td.PressureDataFinalResult[i].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = true;
                                                }
                                                else
                                                {
                                                    td.PressureDataFinalResult[i].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                                                }
                                            }
                                            else
                                            {
                                                td.PressureDataFinalResult[i].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                                            }
                                        }
                                        else
                                        {
                                            // Rows outside the positive segment are shown as
                                            // completed when they are negative points, and the
                                            // zero row is shown completed when zero-point
                                            // calibration is skipped.
                                            if ((td.PressureDataFinalResult[i].SetPoint < 0))
                                            {
                                                td.PressureDataFinalResult[i].IsCalibrating = false;
                                                td.PressureDataFinalResult[i].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = true;
                                            }
                                            else if (td.PressureDataFinalResult[i].SetPoint == 0 && profile.IsZeroPointCalSkipped)
                                            {
                                                td.PressureDataFinalResult[i].IsCalibrating = false;
                                                td.PressureDataFinalResult[i].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = true;
                                            }
                                        }
                                    }
                                }
                            }
                            // Points each panel at the current result cell. Only the ascending
                            // stroke stamps a new start date and clears the finish date, so a
                            // descending pass keeps the ascending start time.
                            UUTTestPanels[selecctUUTIndex].SelectedPressureSetPointData = td.PressureDataFinalResult[PointIndex][CycleIndex - 1];
                            if (currStroke == TestStroke.Asc)
                            {
                                UUTTestPanels[selecctUUTIndex].SelectedPressureSetPointData.StartTestDate = DateTime.Now;
                                UUTTestPanels[selecctUUTIndex].SelectedPressureSetPointData.FinishTestDate = null;
                            }
                        }
                        #endregion
                        // A skipped zero point is written without any pressure control: always on
                        // the ascending stroke, and on the descending stroke unless zero is set to
                        // take part in it. Readings and references are the set point itself and
                        // image IDs are empty.
                        if (profile.IsZeroPointCalSkipped && (currStroke == TestStroke.Asc || !profile.IsZeroPointParticipateDESCCal) && CurrentSetPoint.SetPoint == 0)
                        {
                            //点为0且跳过零点
                            for (int selecctUUTIndex = 0; selecctUUTIndex < UUTTestPanels.Count; selecctUUTIndex++)
                            {
                                RoundTripDialPressureGaugeSetPointData testData = (UUTTestPanels[selecctUUTIndex].UUTTestData as ISO17025_DialPressureGauge_TestData).PressureDataFinalResult[PointIndex][CycleIndex - 1];
                                if (currStroke == TestStroke.Asc)
                                {
                                    testData.AscRefValue = CurrentSetPoint.SetPoint;
                                    testData.AscNotTappedRefValue = CurrentSetPoint.SetPoint;
                                    if (base.CalibrationProfile.IsTapping)
                                    {
                                        testData.AscNotTappedValue = CurrentSetPoint.SetPoint;
                                        testData.AscTappedValue = CurrentSetPoint.SetPoint;
                                        testData.AscNotTappedImageFileID = String.Empty;
                                        testData.AscTappedImageFileID = String.Empty;
                                    }
                                    else
                                    {
                                        testData.AscTappedValue = testData.AscNotTappedValue = CurrentSetPoint.SetPoint;
                                        testData.AscTappedImageFileID = testData.AscNotTappedImageFileID = String.Empty;
                                    }
                                    // Fills the descending fields now because the descending
                                    // stroke will be skipped entirely.
                                    if (DefaultDescEqualAsc)
                                    {
                                        testData.DescRefValue = testData.AscRefValue;
                                        testData.DescNotTappedRefValue = testData.AscNotTappedRefValue;
                                        if (base.CalibrationProfile.IsTapping)
                                        {
                                            testData.DescNotTappedValue = testData.AscNotTappedValue;
                                            testData.DescTappedValue = testData.AscTappedValue;
                                        }
                                        else
                                            testData.DescTappedValue = testData.DescNotTappedValue = testData.AscTappedValue;
                                    }
                                }
                                else
                                {
                                    testData.DescRefValue = CurrentSetPoint.SetPoint;
                                    testData.DescNotTappedRefValue = CurrentSetPoint.SetPoint;
                                    if (base.CalibrationProfile.IsTapping)
                                    {
                                        testData.DescNotTappedValue = CurrentSetPoint.SetPoint;
                                        testData.DescTappedValue = CurrentSetPoint.SetPoint;
                                        testData.DescNotTappedImageFileID = String.Empty;
                                        testData.DescTappedImageFileID = String.Empty;
                                    }
                                    else
                                    {
                                        testData.DescTappedValue = testData.DescNotTappedValue = CurrentSetPoint.SetPoint;
                                        testData.DescTappedImageFileID = testData.DescNotTappedImageFileID = String.Empty;
                                    }
                                }
                                testData.AssignmentData();
                                testData.Calculate();
                                testData.FinishTestDate = DateTime.Now;
                            }
                        }
                        else
                        {
                            // Chooses the working devices for this set point before any control or
                            // collection starts.
                            GetWorkingSolutionDevice(CurrentSetPoint);

                            #region (自动模式)采集标准表数据
                            // With a virtual reference the reference reading is taken as the set
                            // point itself.
                            if (this.WorkingReference != null && this.WorkingReference.CommInstance != null && this.WorkingReference.CommInstance.IsVirtualed)
                            {
                                RealReferencePressure = new Pressure(CurrentSetPoint.SetPoint, CurrentSetPoint.Unit);
                            }
                            #endregion

                            // A pause at this stage steps pointIndex and pointCount back by one,
                            // so the next loop pass lands on the same point again. Ascending from
                            // pointIndex 2 and pointCount 3 gives 1 and 2, and the increments
                            // return both to the same point.
                            if (ProgramStatus == TestProgramStatus.Pausing)
                            {
                                if (currStroke == TestStroke.Asc)
                                    --pointIndex;
                                else
                                    ++pointIndex;
                                --pointCount;
                                continue;
                            }

                            if (ProgramStatus == TestProgramStatus.Stopping)
                            {
                                return;
                            }

                            // Marks the Gen2 targeting path, whose readings are already collected
                            // by the time a next-point request arrives, so
                            // GoNextPointConfirmDataInput is skipped for it.
                            bool resultType = false;
                            if (IsGen2Recognizer && (CalibrationProfile.CalibrationMethod == PressureCalibrationMethod.DUTTargetingWithFix || CalibrationProfile.CalibrationMethod == PressureCalibrationMethod.DUTTargeting))
                            {
                                resultType = true;
                                // Both collection paths share the same contract: false returns
                                // from this segment, true continues the loop with the indexes
                                // already adjusted, and null means readings are ready and flow on
                                // to recording.
                                bool? executeResult = ExecuteGen2RecognizerDUTTargetingProcess(ref pointIndex, ref pointCount, currStroke, currentCalPoints);
                                switch (executeResult)
                                {
                                    case false: return;
                                    case true: continue;
                                    default: break;
                                }
                            }
                            else
                            {
                                bool? executeResult = ExecuteTestPointControlAndDataCollection(ref pointIndex, ref pointCount, currStroke, currentCalPoints);
                                switch (executeResult)
                                {
                                    case false: return;
                                    case true: continue;
                                    default: break;
                                }
                            }

                            //获取环境信息
                            Cal2.DataAccess.GlobalDAO.GetEnvironmentRealInfo(CalibrationProfile);
                            // A pause or redo request steps back one position so the same point is
                            // collected again.
                            if (this.ProgramStatus == TestProgramStatus.Pausing || this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                            {
                                //往回走一个点，并设置校准点
                                if (currStroke == TestStroke.Asc)
                                    --pointIndex;
                                else
                                    ++pointIndex;
                                --pointCount;
                                continue;
                            }
                            else if (this.ProgramStatus == TestProgramStatus.CalNextPoint)
                            {
                                if (resultType == false)
                                    GoNextPointConfirmDataInput(currStroke);
                            }
                            else if (this.ProgramStatus == TestProgramStatus.CalPreviousPoint)//单向或者双向（首先计算正常校准正行要点，跳过逆程要点）
                            {
                                if (currStroke == TestStroke.Asc)//升序
                                {
                                    if (pointIndex > 0)// 0,1,2,3,4
                                    {
                                        pointIndex -= 2;
                                        pointCount -= 2;
                                        continue;
                                    }
                                }
                                else
                                {
                                    // Descending mirrors this: from pointIndex 1 of 5 the index
                                    // becomes 3 and the next decrement lands on 2, the previous
                                    // point in descending order.
                                    if (pointIndex < currentCalPoints.Count - 1)//4，0，1，2，3
                                    {
                                        pointIndex += 2;
                                        pointCount -= 2;
                                        continue;
                                    }
                                }
                            }

                            #region 记录校准数据
                            // Records the reference by calibration method: DUT targeting takes the
                            // panel's reference readings, targeting with a fixed value takes the
                            // set point, and other methods take the live reference pressure. Gauge
                            // readings then come from the panel, tapped and untapped separately
                            // only when tapping is on.
                            for (int selecctUUTIndex = 0; selecctUUTIndex < UUTTestPanels.Count; selecctUUTIndex++)
                            {
                                RoundTripDialPressureGaugeSetPointData testData = (UUTTestPanels[selecctUUTIndex].UUTTestData as ISO17025_DialPressureGauge_TestData).PressureDataFinalResult[PointIndex][CycleIndex - 1];
                                if (currStroke == TestStroke.Asc)
                                {
                                    if (profile.CalibrationMethod == PressureCalibrationMethod.DUTTargeting)
                                    {
                                        testData.AscRefValue = (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).TappedRefValue;
                                        if (base.CalibrationProfile.IsTapping)
                                        {
                                            testData.AscNotTappedRefValue = (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).NotTappedRefValue;
                                        }
                                        else
                                        {
                                            testData.AscNotTappedRefValue = testData.AscRefValue;
                                        }
                                    }
                                    else if (profile.CalibrationMethod == PressureCalibrationMethod.DUTTargetingWithFix)
                                    {
                                        testData.AscRefValue = this.CurrentSetPoint.SetPoint;
                                        testData.AscNotTappedRefValue = testData.AscRefValue;
                                    }
                                    else
                                    {

                                        testData.AscRefValue = RealReferencePressure.P;
                                        testData.AscNotTappedRefValue = testData.AscRefValue;
                                    }

                                    if (base.CalibrationProfile.IsTapping)
                                    {
                                        testData.AscNotTappedValue = (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).NotTappedUUTValue;
                                        testData.AscTappedValue = (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).TappedUUTValue;
                                        testData.AscNotTappedImageFileID = (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).NotTappedUUTValueImageFileID;
                                        testData.AscTappedImageFileID = (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).TappedUUTValueImageFileID;
                                    }
                                    else
                                    {
                                        testData.AscTappedValue = (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).UUTValue;
                                        testData.AscNotTappedValue = testData.AscTappedValue;
                                        // Without tapping, the untapped image ID serves for both
                                        // image fields.
                                        testData.AscTappedImageFileID = testData.AscNotTappedImageFileID = (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).NotTappedUUTValueImageFileID;
                                    }
                                    // Copies ascending values into the descending fields when the
                                    // descending stroke will be skipped.
                                    if (DefaultDescEqualAsc)
                                    {
                                        testData.DescRefValue = testData.AscRefValue;
                                        testData.DescNotTappedRefValue = testData.AscNotTappedRefValue;
                                        if (base.CalibrationProfile.IsTapping)
                                        {
                                            testData.DescNotTappedValue = testData.AscNotTappedValue;
                                            testData.DescTappedValue = testData.AscTappedValue;
                                            testData.DescNotTappedImageFileID = testData.AscNotTappedImageFileID;
                                            testData.DescTappedImageFileID = testData.AscTappedImageFileID;
                                        }
                                        else
                                        {
                                            testData.DescTappedValue = testData.DescNotTappedValue = testData.AscTappedValue;
                                            testData.DescTappedImageFileID = testData.DescNotTappedImageFileID = testData.AscTappedImageFileID;
                                        }
                                    }
                                }
                                else
                                {
                                    if (profile.CalibrationMethod == PressureCalibrationMethod.DUTTargeting)
                                    {
                                        testData.DescRefValue = (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).TappedRefValue;
                                        if (base.CalibrationProfile.IsTapping)
                                        {
                                            testData.DescNotTappedRefValue = (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).NotTappedRefValue;
                                        }
                                        else
                                        {
                                            testData.DescNotTappedRefValue = testData.DescRefValue;
                                        }
                                    }
                                    else if (profile.CalibrationMethod == PressureCalibrationMethod.DUTTargetingWithFix)
                                    {
                                        testData.DescRefValue = this.CurrentSetPoint.SetPoint;
                                        testData.DescNotTappedRefValue = testData.DescRefValue;
                                    }
                                    else
                                    {
                                        testData.DescRefValue = RealReferencePressure.P;
                                        testData.DescNotTappedRefValue = testData.DescRefValue;
                                    }

                                    if (base.CalibrationProfile.IsTapping)
                                    {
                                        testData.DescNotTappedValue = (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).NotTappedUUTValue;
                                        testData.DescTappedValue = (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).TappedUUTValue;
                                        testData.DescNotTappedImageFileID = (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).NotTappedUUTValueImageFileID;
                                        testData.DescTappedImageFileID = (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).TappedUUTValueImageFileID;
                                    }
                                    else
                                    {
                                        testData.DescTappedValue = (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).UUTValue;
                                        testData.DescNotTappedValue = testData.DescTappedValue;
                                        testData.DescTappedImageFileID = testData.DescNotTappedImageFileID = (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).NotTappedUUTValueImageFileID;
                                    }
                                }
                                testData.AssignmentData();
                                testData.Calculate();
                                UUTTestPanels[selecctUUTIndex].RefreshGraph();

                                testData.FinishTestDate = DateTime.Now;
                            }
                            // After an ascending point on a two-way profile the profile decides
                            // whether this point index needs an overpressure step before the walk
                            // continues.
                            if (currStroke == TestStroke.Asc && profile.DivisionMethod != Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay)
                            {
                                if (base.CalibrationProfile.RequiredExecuteOverPressureOfJJG(PointIndex))
                                {
                                    ExecuteOverPressure();
                                }
                            }
                            #endregion
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 执行校准点控制和数据采集
        /// </summary>
        private bool? ExecuteTestPointControlAndDataCollection(ref int pointIndex, ref int pointCount, TestStroke currStroke, ObservableCollection<CalibrationPointInfo> currentCalPoints)
        {
            // Standard collection for one point: drives a real controller to the set point, waits
            // for stability judged by the controller or the reference, prefills panels, starts
            // manual or automatic reading, and waits until every panel confirms. Returns false to
            // stop the segment, true to continue the loop with indexes already adjusted, and null
            // when readings are ready to record.
            PressureCalibrationProfile profile = this.CalibrationProfile;
            #region 设定压力控制器目标控制值

            // Only a real controller is driven; the target is given in the profile range unit. An
            // out-of-range set point asks the user whether to skip it: Yes returns true without
            // rewinding, so the loop moves on to the next point; No returns false and ends the
            // segment. Other exceptions propagate to the top-level run loop.
            if (this.WorkingPressureController != null && !this.WorkingPressureController.CommInstance.IsVirtualed)
            {
                Pressure targetPressure = new Pressure(CurrentSetPoint.SetPoint, CalibrationProfile.Range.Unit.Name);
                try
                {
                    this.SetTargetPressure(targetPressure);
                }
                catch (PressureControllerSetPressureException ex)
                {
                    if (ex.ExceptionType == PressureControllerSetPressureException.ControlExceptionType.BeyondSetPointRange)
                    {
                        MessageBoxResult msgResult = MessageBoxResult.None;
                        base.DispatcherInvoke(new Action(() =>
                        {
                            string msg = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SETPOINTFLOWOUTSKIP");
                            msgResult = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), msg);
                        }));

                        if (msgResult == MessageBoxResult.Yes)
                            return true; //continue
                        else
                            return false; //break
                    }
                    else
                        throw ex;
                }

                // Waits one second after setting the target, then reads the controller's live data
                // and converts its pressure into the profile range unit before publishing it.
                Thread.Sleep(1000);

                var pressureControllerLiveData = (this.WorkingPressureController.CommInstance as IPressureController).GetPressureControllerLiveData();
                pressureControllerLiveData.CurrentPressure = new Pressure(UnitConverter.TransferUnit(pressureControllerLiveData.CurrentPressure.P, pressureControllerLiveData.CurrentPressure.Unit, CalibrationProfile.Range.Unit), CalibrationProfile.Range.Unit.Name);
                RealControllerValue = pressureControllerLiveData;
            }

            #endregion

            #region 计算Tolerance
            // Finds the smallest and largest gauge tolerance at this set point across all panels;
            // the smallest feeds the stability test and the largest the closeness test. The range
            // kept is the last panel's and sizes the stability band.
            double minTolerance = double.NaN;
            double maxTolerance = double.NaN;
            PressureRange range = PressureRange.Empty;
            for (int selecctUUTIndex = 0; selecctUUTIndex < UUTTestPanels.Count; selecctUUTIndex++)
            {
                DialPressureGaugeInfo dialPressureGaugeInfo = UUTTestPanels[selecctUUTIndex].UUTInfo as DialPressureGaugeInfo;
                range = dialPressureGaugeInfo.Range;
                double tolerance = dialPressureGaugeInfo.GetTolerance(CurrentSetPoint.SetPoint, Double.NaN);
                if (Double.IsNaN(minTolerance) || minTolerance > tolerance)
                    minTolerance = tolerance;
                if (Double.IsNaN(maxTolerance) || maxTolerance < tolerance)
                    maxTolerance = tolerance;
            }
            #endregion

            // Repeats the stability wait whenever the controller loses stability during the hold
            // delay after it first became stable.
            bool hasBalancing = false;
            do
            {
                #region 判断流量控制器工作在稳定状态
                // Controller-judged stability: samples every 0.1 s and needs three consecutive
                // stable samples, resetting the count on any unstable one. A stop returns false;
                // pause, redo, navigation or collecting requests break out early.
                if (!base.CalibrationProfile.IsReferenceJudgeStable)
                {
                    if (this.WorkingPressureController != null && this.WorkingPressureController.CommInstance != null && !this.WorkingPressureController.CommInstance.IsVirtualed)
                    {
                        int i = 0;
                        do
                        {
                            if (ProgramStatus == TestProgramStatus.Stopping)
                            {
                                return false;
                            }
                            if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint || ProgramStatus == TestProgramStatus.CalPreviousPoint || ProgramStatus == TestProgramStatus.CalNextPoint || ProgramStatus == TestProgramStatus.CollectingData)
                            {
                                break;
                            }
                            DispatcherSleeper.Sleep(0.1);
                            if (RealControllerValue != null && !RealControllerValue.IsFault)
                            {
                                if (RealControllerValue.ControlMode == PressureControlMode.Control
                                    || RealControllerValue.ControlMode == PressureControlMode.Control)
                                {
                                    this.PressureControllerControlState = true;
                                }
                                if (!RealControllerValue.StableState)
                                    i = 0;
                                else
                                    i++;
                                this.PressureControllerStableState = RealControllerValue.StableState;
                            }
                        } while (!(RealControllerValue != null && RealControllerValue.StableState && i >= 3));
                    }
                }
                else
                {
                    //判断标准表工作在稳定状态
                    if (this.WorkingReference != null && this.WorkingReference.CommInstance != null && !this.WorkingReference.CommInstance.IsVirtualed)
                    {
                        // Reference-judged stability: the band is the gauge span times the
                        // stability parameter as a percentage, for example 1.6 × 0.1 % = 0.0016.
                        // The loop ends when the reference is stable and close enough to the set
                        // point.
                        double d = range.GetSpan() * (CalibrationProfile.StabilityParameter * 0.01);
                        BalanceInstance = new DataCollector(d, CalibrationProfile.LimitDataSize, new TimeSpan(0, 0, CalibrationProfile.LimitCollectionTime));
                        do
                        {
                            if (ProgramStatus == TestProgramStatus.Stopping)
                            {
                                return false;
                            }
                            if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint || ProgramStatus == TestProgramStatus.CalPreviousPoint || ProgramStatus == TestProgramStatus.CalNextPoint || ProgramStatus == TestProgramStatus.CollectingData)
                            {
                                break;
                            }
                            DispatcherSleeper.Sleep(0.1);
                            if (RealControllerValue != null && !RealControllerValue.IsFault)
                            {
                                if (RealControllerValue.ControlMode == PressureControlMode.Control
                                     || RealControllerValue.ControlMode == PressureControlMode.Control)
                                {
                                    this.PressureControllerControlState = true;
                                }
                                this.PressureControllerStableState = IsStableByReferenceJudge(minTolerance);
                            }
                        } while (!(RealControllerValue != null && PressureControllerStableState && RealControllerValue != null && IsReferencePressureCloseToCurrentSetPoint(maxTolerance)));
                    }
                }
                // Cleared before each hold so the outer loop only repeats when the hold below
                // detects lost stability.
                hasBalancing = false;
                if (PressureControllerStableState)
                {
                    if (!base.CalibrationProfile.IsReferenceJudgeStable)
                    {
                        // Controller-judged runs hold for DelayAfterStablity seconds after
                        // stability; if stability drops during the hold, the flag is set and the
                        // outer loop restarts the stability wait.
                        if (GlobalParam.Instance.DelayAfterStablity > 0)
                        {
                            DateTime currTime = DateTime.Now;
                            do
                            {
                                if (ProgramStatus == TestProgramStatus.Stopping)
                                {
                                    return false;
                                }
                                if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint || ProgramStatus == TestProgramStatus.CalPreviousPoint || ProgramStatus == TestProgramStatus.CalNextPoint || ProgramStatus == TestProgramStatus.CollectingData)
                                {
                                    break;
                                }
                                // Short sleeps plus DoEvents keep the dispatcher pumping while
                                // this thread waits.
                                Thread.Sleep(0);
                                Thread.Sleep(30);
                                Dispatcher.CurrentDispatcher.DoEvents();
                                if (!this.RealControllerValue.StableState)
                                {
                                    hasBalancing = true;
                                    PressureControllerStableState = this.RealControllerValue.StableState;
                                    break;
                                }
                            } while ((DateTime.Now - currTime).TotalSeconds < GlobalParam.Instance.DelayAfterStablity);
                        }
                        else
                        {
                            Thread.Sleep(0);
                            Dispatcher.CurrentDispatcher.DoEvents();
                        }
                    }
                }
                else
                {
                    // Not stable here means the wait above was left early or no real device judged
                    // stability. The loop then waits for a status change in 200 ms steps, except
                    // in manual reading mode without a real judging device, where it exits at once
                    // so the operator can enter values.
                    while (true)
                    {
                        if (ProgramStatus == TestProgramStatus.Stopping ||
                            ProgramStatus == TestProgramStatus.Pausing ||
                            ProgramStatus == TestProgramStatus.RedoCalCurrentPoint ||
                            ProgramStatus == TestProgramStatus.CalPreviousPoint ||
                            ProgramStatus == TestProgramStatus.CalNextPoint ||
                            ProgramStatus == TestProgramStatus.CollectingData)
                        {
                            break;
                        }
                        if (!EnabledInstrumentReconginer)
                        {
                            //在手动采集读值时退出循环
                            if (!base.CalibrationProfile.IsReferenceJudgeStable)
                            {
                                if (this.WorkingPressureController == null || this.WorkingPressureController.CommInstance == null || this.WorkingPressureController.CommInstance.IsVirtualed)
                                    break;
                            }
                            else
                            {
                                if (this.WorkingReference == null || this.WorkingReference.CommInstance == null || this.WorkingReference.CommInstance.IsVirtualed)
                                    break;
                            }
                        }
                        Thread.Sleep(200);
                    }
                }
                #endregion
            }
            while (hasBalancing);

            // Same stop, pause, redo and navigation handling as the caller; a next-point request
            // falls through to collection.
            if (ProgramStatus == TestProgramStatus.Stopping)
            {
                return false;
            }
            else if (this.ProgramStatus == TestProgramStatus.Pausing || this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
            {
                //往回走一个点，并设置校准点
                if (currStroke == TestStroke.Asc) --pointIndex;
                else ++pointIndex;
                --pointCount;
                return true; //continue
            }
            else if (this.ProgramStatus == TestProgramStatus.CalNextPoint)
            {
                //下一点
            }
            else if (this.ProgramStatus == TestProgramStatus.CalPreviousPoint)//单向或者双向（首先计算正常校准正行要点，跳过逆程要点）
            {
                if (currStroke == TestStroke.Asc)//升序
                {
                    if (pointIndex > 0)// 0,1,2,3,4
                    {
                        pointIndex -= 2;
                        pointCount -= 2;
                        return true; //continue
                    }
                }
                else
                {
                    if (pointIndex < currentCalPoints.Count - 1)//4，0，1，2，3
                    {
                        pointIndex += 2;
                        pointCount -= 2;
                        return true; //continue
                    }
                }
            }

            // Confirmations are cleared only when this point is entering collection fresh, not
            // when the status was already CollectingData.
            if (!(ProgramStatus == TestProgramStatus.CollectingData))
            {
                for (int selecctUUTIndex = 0; selecctUUTIndex < UUTTestPanels.Count; selecctUUTIndex++)
                {
                    UUTTestPanels[selecctUUTIndex].IsConfirmUUTValue = false;
                }
            }
            this.ProgramStatus = TestProgramStatus.CollectingData;

            ShowManualControlPressurePanelForReverseCalibration();

            #region clear value
            // Prefills each panel with the rounded set point, then overrides it with readings
            // already stored in this cell, so a redone point shows its earlier values. A
            // descending cell with no descending readings falls back to the ascending ones.
            for (int selecctUUTIndex = 0; selecctUUTIndex < UUTTestPanels.Count; selecctUUTIndex++)
            {
                DialPressureGaugeInfo dialPressureGaugeInfo = UUTTestPanels[selecctUUTIndex].UUTInfo as DialPressureGaugeInfo;
                double rUUTValue = DecimalDigitsRound.RoundDoubleDataByResolution(CurrentSetPoint.SetPoint, dialPressureGaugeInfo.Resolution, GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy);
                (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).UUTValue = rUUTValue;
                (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).NotTappedUUTValue = rUUTValue;
                (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).TappedUUTValue = rUUTValue;

                RoundTripDialPressureGaugeSetPointData testData = (UUTTestPanels[selecctUUTIndex].UUTTestData as ISO17025_DialPressureGauge_TestData).PressureDataFinalResult[PointIndex][CycleIndex - 1];
                if (currStroke == TestStroke.Asc)
                {
                    // With a virtual reference, the first panel's stored reference (or the set
                    // point when none is stored) becomes the reference pressure shown.
                    if (this.WorkingReference != null && this.WorkingReference.CommInstance != null && this.WorkingReference.CommInstance.IsVirtualed)
                    {
                        if (selecctUUTIndex == 0)
                        {
                            RealReferencePressure = double.IsNaN(testData.AscRefValue) ? new Pressure(CurrentSetPoint.SetPoint, CurrentSetPoint.Unit) : new Pressure(testData.AscRefValue, CurrentSetPoint.Unit);
                        }
                    }
                    if (base.CalibrationProfile.IsTapping)
                    {
                        if (!double.IsNaN(testData.AscNotTappedValue))
                            (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).NotTappedUUTValue = testData.AscNotTappedValue;
                        if (!double.IsNaN(testData.AscTappedValue))
                            (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).TappedUUTValue = testData.AscTappedValue;
                    }
                    else
                    {
                        if (!double.IsNaN(testData.AscTappedValue))
                            (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).UUTValue = testData.AscTappedValue;
                    }
                }
                else
                {
                    if (this.WorkingReference != null && this.WorkingReference.CommInstance != null && this.WorkingReference.CommInstance.IsVirtualed)
                    {
                        if (selecctUUTIndex == 0)
                        {
                            RealReferencePressure = double.IsNaN(testData.DescRefValue) ? new Pressure(CurrentSetPoint.SetPoint, CurrentSetPoint.Unit) : new Pressure(testData.DescRefValue, CurrentSetPoint.Unit);
                        }
                    }
                    if (base.CalibrationProfile.IsTapping)
                    {
                        if (!double.IsNaN(testData.DescNotTappedValue))
                            (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).NotTappedUUTValue = testData.DescNotTappedValue;
                        else if (!double.IsNaN(testData.AscNotTappedValue))
                            (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).NotTappedUUTValue = testData.AscNotTappedValue;

                        if (!double.IsNaN(testData.DescTappedValue))
                            (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).TappedUUTValue = testData.DescTappedValue;
                        else if (!double.IsNaN(testData.AscTappedValue))
                            (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).TappedUUTValue = testData.AscTappedValue;
                    }
                    else
                    {
                        if (!double.IsNaN(testData.DescTappedValue))
                            (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).UUTValue = testData.DescTappedValue;
                        else if (!double.IsNaN(testData.AscTappedValue))
                            (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).UUTValue = testData.AscTappedValue;
                    }
                }
                // Non-Gen2 targeting with a virtual reference prepares display strings: targeting
                // with a fixed value formats gauge readings, while DUT targeting sets the
                // reference readings to the rounded set point and formats them with the reference
                // decimal digits.
                if ((CalibrationProfile.CalibrationMethod == PressureCalibrationMethod.DUTTargetingWithFix || CalibrationProfile.CalibrationMethod == PressureCalibrationMethod.DUTTargeting) && !IsGen2Recognizer)
                {
                    if (this.WorkingReference != null && this.WorkingReference.CommInstance != null && this.WorkingReference.CommInstance.IsVirtualed)
                    {
                        if (CalibrationProfile.CalibrationMethod == PressureCalibrationMethod.DUTTargetingWithFix)
                        {
                            if (base.CalibrationProfile.IsTapping)
                            {
                                (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).NotTappedUUTValueString = DecimalDigitsRound.Round((UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).NotTappedUUTValue, UUTTestPanels[selecctUUTIndex].UUTTestData.UUTDecimalDigits);
                                (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).TappedUUTValueString = DecimalDigitsRound.Round((UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).TappedUUTValue, UUTTestPanels[selecctUUTIndex].UUTTestData.UUTDecimalDigits);
                            }
                            else
                                (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).TappedUUTValueString = DecimalDigitsRound.Round((UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).UUTValue, UUTTestPanels[selecctUUTIndex].UUTTestData.UUTDecimalDigits);
                        }
                        if (CalibrationProfile.CalibrationMethod == PressureCalibrationMethod.DUTTargeting)
                        {
                            (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).RefValue = rUUTValue;
                            (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).NotTappedRefValue = rUUTValue;
                            (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).TappedRefValue = rUUTValue;
                            if (base.CalibrationProfile.IsTapping)
                            {
                                (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).NotTappedRefValueString = DecimalDigitsRound.Round((UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).NotTappedRefValue, UUTTestPanels[selecctUUTIndex].UUTTestData.ReferenceDecimalDigits);
                                (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).TappedRefValueString = DecimalDigitsRound.Round((UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).TappedRefValue, UUTTestPanels[selecctUUTIndex].UUTTestData.ReferenceDecimalDigits);
                            }
                            else
                                (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).TappedRefValueString = DecimalDigitsRound.Round((UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).RefValue, UUTTestPanels[selecctUUTIndex].UUTTestData.ReferenceDecimalDigits);
                        }
                    }
                }
            }
            #endregion

            // Manual reading opens the dial control and the input panel; automatic reading starts
            // recognition when the reader is online, otherwise the run is paused.
            if (!EnabledInstrumentReconginer)
            {
                InitDialControl();
                IsOpenDataInputPanel = true;
            }
            else
            {
                if (IsAutoReaderOnLine())
                {
                    AutoReadUUTValue();
                }
                else
                {
                    PauseCalibration();
                }
            }
            // Waits in 0.2 s steps until every panel confirms its reading, refreshing the control
            // and stable indicators and reopening the manual input panel while stable. A stop
            // returns false; pause, redo and navigation requests leave the loop.
            bool allCompleted = true;
            do
            {
                if (ProgramStatus == TestProgramStatus.Stopping)
                {
                    return false;
                }
                if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint || ProgramStatus == TestProgramStatus.CalPreviousPoint || ProgramStatus == TestProgramStatus.CalNextPoint)
                {
                    break;
                }
                if (this.WorkingPressureController != null && !this.WorkingPressureController.CommInstance.IsVirtualed)
                {
                    if (RealControllerValue != null && !RealControllerValue.IsFault)
                    {
                        if (RealControllerValue.ControlMode == PressureControlMode.Control)
                        {
                            this.PressureControllerControlState = true;
                        }
                    }
                }
                if (!base.CalibrationProfile.IsReferenceJudgeStable)
                {
                    if (RealControllerValue != null)
                        PressureControllerStableState = RealControllerValue.StableState;
                }
                else
                {
                    if (BalanceInstance != null)
                        PressureControllerStableState = IsStableByReferenceJudge(minTolerance);
                }
                if (PressureControllerStableState && !EnabledInstrumentReconginer)
                {
                    IsOpenDataInputPanel = true;
                }
                DispatcherSleeper.Sleep(0.2);
                allCompleted = true;
                for (int selecctUUTIndex = 0; selecctUUTIndex < UUTTestPanels.Count; selecctUUTIndex++)
                {
                    if (!UUTTestPanels[selecctUUTIndex].IsConfirmUUTValue)
                    {
                        allCompleted = false;
                        break;
                    }
                }
            } while (!allCompleted);
            // Null also covers leaving the wait loop for pause, redo or navigation; the caller's
            // status checks after collection act on those requests.
            return null;
        }

        /// <summary>
        /// 执行Gen2设备DUT Targeting过程
        /// </summary>
        private bool? ExecuteGen2RecognizerDUTTargetingProcess(ref int pointIndex, ref int pointCount, TestStroke currStroke, ObservableCollection<CalibrationPointInfo> currentCalPoints)
        {
            // Rejects a second concurrent entry with false, which ends the caller's segment.
            if (Interlocked.CompareExchange(ref _IsExecutingCardinalPoint, 1, 0) != 0)
            {
                return false;
            }

            try
            {
                // With the auto reader offline the run is paused and the indexes step back, so the
                // same point is retried after resuming.
                if (!this.IsAutoReaderOnLine())
                {
                    this.PauseCalibration();
                    if (currStroke == TestStroke.Asc)
                        --pointIndex;
                    else
                        ++pointIndex;
                    --pointCount;
                    return true; //continue
                }

                PressureCalibrationProfile profile = this.CalibrationProfile;

                // Chooses the control parameter set from the gap to the neighbouring point and
                // logs a header for this point and cycle.
                var adsorptivityType = GetPressureControlledAdsorptivityType(currStroke);
                AddCardinalPointProcessLog("****************************************************************************************************");
                AddCardinalPointProcessLog($"Cycle={CycleIndex},Stroke={currStroke},Point={CurrentSetPoint.SetPoint} {CurrentSetPoint.Unit},Type={adsorptivityType.TypeName}");

                PressureControllerControlState = false;
                PressureControllerStableState = false;
                // Clears every panel's confirmation before any panel is targeted.
                for (int i = 0; i < UUTTestPanels.Count; i++)
                {
                    UUTTestPanels[i].IsConfirmUUTValue = false;
                }

                for (int i = 0; i < UUTTestPanels.Count; i++)
                {
                    ISO17025_DialPressureGaugeTestPanelViewModel testPanel = UUTTestPanels[i] as ISO17025_DialPressureGaugeTestPanelViewModel;
                    if (testPanel == null)
                        continue;

                    // Each panel's reader is found by matching the panel reference in the auto
                    // reader list.
                    AutoReaderViewModel autoReader = AutoReaderVmList.FirstOrDefault(t => t.UUTPanel == testPanel);
                    IInstrumentRecognizer recognizer = autoReader?.Reader;
                    // With no reader, or a reader not yet reading, only a pending status can keep
                    // the run going: pause or redo rewinds, a next-point request collects both
                    // readings through AutoReadUUTValueOnNextPoint, and a step-back request moves
                    // two positions. Anything else returns false.
                    if (recognizer == null || !recognizer.IsStartReading)
                    {
                        if (ProgramStatus == TestProgramStatus.Stopping)
                        {
                            return false;
                        }
                        if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                        {
                            if (currStroke == TestStroke.Asc)
                                --pointIndex;
                            else
                                ++pointIndex;
                            --pointCount;
                            return true; //continue
                        }
                        if (ProgramStatus == TestProgramStatus.CalNextPoint)
                        {
                            AutoReadUUTValueOnNextPoint(true);
                            return null;
                        }
                        if (ProgramStatus == TestProgramStatus.CalPreviousPoint)
                        {
                            if (currStroke == TestStroke.Asc)
                            {
                                if (pointIndex > 0)
                                {
                                    pointIndex -= 2;
                                    pointCount -= 2;
                                    return true; //continue
                                }
                            }
                            else
                            {
                                if (pointIndex < currentCalPoints.Count - 1)
                                {
                                    pointIndex += 2;
                                    pointCount -= 2;
                                    return true; //continue
                                }
                            }
                        }
                        return false;
                    }

                    AddCardinalPointProcessLog("==============================================================");
                    AddCardinalPointProcessLog($"{testPanel.PanelName} begins testing");

                    AddCardinalPointProcessLog("--------------------------------------------------------------");
                    AddCardinalPointProcessLog($"{testPanel.PanelName} begins not tapped testing");

                    bool isAdjustmentLimitCollected;
                    // Untapped phase: reverse control moves the target until the gauge reads the
                    // set point; the out flag tells whether the result was accepted only because
                    // the adjustment limit was reached.
                    bool initialReverseControlSuccess = TryExecuteReverseControl(testPanel, recognizer, currStroke, false, adsorptivityType, false, out DUTStableResult notTappedCurrentDUTStableResult, out isAdjustmentLimitCollected);
                    if (ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return false;
                    }
                    if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                    {
                        if (currStroke == TestStroke.Asc)
                            --pointIndex;
                        else
                            ++pointIndex;
                        --pointCount;
                        return true; //continue
                    }
                    // The untapped reading is not stored yet at this point, so a next-point
                    // request collects both readings.
                    if (ProgramStatus == TestProgramStatus.CalNextPoint)
                    {
                        AutoReadUUTValueOnNextPoint(true);
                        return null;
                    }
                    if (ProgramStatus == TestProgramStatus.CalPreviousPoint)
                    {
                        if (currStroke == TestStroke.Asc)
                        {
                            if (pointIndex > 0)
                            {
                                pointIndex -= 2;
                                pointCount -= 2;
                                return true; //continue
                            }
                        }
                        else
                        {
                            if (pointIndex < currentCalPoints.Count - 1)
                            {
                                pointIndex += 2;
                                pointCount -= 2;
                                return true; //continue
                            }
                        }
                    }
                    // A failed untapped phase stops the segment; the reason is logged here or
                    // inside the reverse control.
                    if (!initialReverseControlSuccess)
                    {
                        AddCardinalPointProcessLog($"Not tapped execution failed, test stopped.");
                        return false;
                    }
                    // Stores the untapped reading and image on the panel.
                    testPanel.CollectValueOnStable(notTappedCurrentDUTStableResult.Value, notTappedCurrentDUTStableResult.ImageData, profile.IsTapping, false);
                    AddCardinalPointProcessLog($"Collecting completed of not tapped. Ref={testPanel.NotTappedRefValue}，DUT={testPanel.NotTappedUUTValue}");

                    AddCardinalPointProcessLog("--------------------------------------------------------------");
                    AddCardinalPointProcessLog($"{testPanel.PanelName} begins tapped testing");
                    // Tapping runs only when enabled and the untapped phase did not end at the
                    // adjustment limit. The gauge is tapped, the configured reading delay in
                    // seconds is waited, and the reading is checked against the stable limit.
                    if (profile.IsTapping && !isAdjustmentLimitCollected)
                    {
                        testPanel.AutoTapping();
                        Thread.Sleep(TestConfiguration.IntegratedTapperProfile.ReadingDelay * 1000);

                        //自动触发敲击后，采集并验证值：如果值是NaN或偏差超出稳定限值，则在此基础上重新执行逆向控制。
                        bool tryReadDUTAfterTapping = TryReadStableUUTValue(testPanel, recognizer, out DUTStableResult tryReadDUTAfterTappingResult);
                        if (ProgramStatus == TestProgramStatus.Stopping)
                        {
                            return false;
                        }
                        if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                        {
                            if (currStroke == TestStroke.Asc)
                                --pointIndex;
                            else
                                ++pointIndex;
                            --pointCount;
                            return true; //continue
                        }
                        // The untapped reading is already stored, so a next-point request collects
                        // only the tapped reading.
                        if (ProgramStatus == TestProgramStatus.CalNextPoint)
                        {
                            AutoReadUUTValueOnNextPoint(false);
                            return null;
                        }
                        if (ProgramStatus == TestProgramStatus.CalPreviousPoint)
                        {
                            if (currStroke == TestStroke.Asc)
                            {
                                if (pointIndex > 0)
                                {
                                    pointIndex -= 2;
                                    pointCount -= 2;
                                    return true; //continue
                                }
                            }
                            else
                            {
                                if (pointIndex < currentCalPoints.Count - 1)
                                {
                                    pointIndex += 2;
                                    pointCount -= 2;
                                    return true; //continue
                                }
                            }
                        }
                        // A failed, NaN or out-of-limit reading after tapping restarts reverse
                        // control in tapped mode, which begins from the last target actually set
                        // (ManualControlPressureValue) instead of recomputing it.
                        if (!tryReadDUTAfterTapping || tryReadDUTAfterTappingResult == null || double.IsNaN(tryReadDUTAfterTappingResult.Value) || !IsUUTDeviationWithinStableLimit(testPanel, Math.Abs(tryReadDUTAfterTappingResult.Value - CurrentSetPoint.SetPoint)))
                        {
                            AddCardinalPointProcessLog($"DUT value not match set point after tapping,continue testing, Target={ManualControlPressureValue} {profile.Range.Unit.Name}。");
                            bool tappedReverseControlSuccess = TryExecuteReverseControl(testPanel, recognizer, currStroke, true, adsorptivityType, false, out DUTStableResult tappedCurrentDUTStableResult, out bool _);
                            if (ProgramStatus == TestProgramStatus.Stopping)
                            {
                                return false;
                            }
                            if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                            {
                                if (currStroke == TestStroke.Asc)
                                    --pointIndex;
                                else
                                    ++pointIndex;
                                --pointCount;
                                return true; //continue
                            }
                            if (ProgramStatus == TestProgramStatus.CalNextPoint)
                            {
                                AutoReadUUTValueOnNextPoint(false);
                                return null;
                            }
                            if (ProgramStatus == TestProgramStatus.CalPreviousPoint)
                            {
                                if (currStroke == TestStroke.Asc)
                                {
                                    if (pointIndex > 0)
                                    {
                                        pointIndex -= 2;
                                        pointCount -= 2;
                                        return true; //continue
                                    }
                                }
                                else
                                {
                                    if (pointIndex < currentCalPoints.Count - 1)
                                    {
                                        pointIndex += 2;
                                        pointCount -= 2;
                                        return true; //continue
                                    }
                                }
                            }

                            if (!tappedReverseControlSuccess)
                            {
                                AddCardinalPointProcessLog($"Tapped execution failed, test stopped.");
                                return false;
                            }

                            testPanel.CollectValueOnStable(tappedCurrentDUTStableResult.Value, tappedCurrentDUTStableResult.ImageData, profile.IsTapping, true);
                        }
                        else
                        {
                            // The reading after tapping is already within the stable limit and is
                            // used as the tapped value directly.
                            testPanel.CollectValueOnStable(tryReadDUTAfterTappingResult.Value, tryReadDUTAfterTappingResult.ImageData, profile.IsTapping, true);
                        }
                    }
                    else
                    {
                        // Without tapping, or after the adjustment limit was hit, the untapped
                        // reading also becomes the tapped value.
                        testPanel.CollectValueOnStable(notTappedCurrentDUTStableResult.Value, notTappedCurrentDUTStableResult.ImageData, profile.IsTapping, true);
                    }
                    AddCardinalPointProcessLog($"Collecting completed of tapped. Ref={testPanel.TappedRefValue}，DUT={testPanel.TappedUUTValue}");
                    // Marks the panel confirmed and moves to the next panel.
                    // BeforeCalibrationProcess rejects more than one panel under the same Gen2 DUT
                    // targeting conditions.
                    testPanel.IsConfirmUUTValue = true;
                    continue;
                }
                return null;
            }
            finally
            {
                // Releases the re-entry flag on every exit path, including the early returns
                // above.
                Interlocked.Exchange(ref _IsExecutingCardinalPoint, 0);
            }
        }

        /// <summary>
        /// Adjusts the controller target until the recognized gauge reading lies within the stable
        /// limit of the set point. A zero set point takes the vent path. Normal mode allows six
        /// adjustments and escalates to one exception pass with type D; the exception pass allows
        /// one adjustment and then accepts the current reading. Returns false on any status
        /// interruption or failure, leaving the caller to act on ProgramStatus.
        /// </summary>
        private bool TryExecuteReverseControl(ISO17025_DialPressureGaugeTestPanelViewModel testPanel, IInstrumentRecognizer recognizer, TestStroke currStroke, bool isTapped, PressureControlledAdsorptivityType adsorptivityType, bool isExceptionReverseControl, out DUTStableResult result, out bool isAdjustmentLimitCollected)
        {
            result = null;
            isAdjustmentLimitCollected = false;

            if (CurrentSetPoint != null && CurrentSetPoint.SetPoint == 0)
            {
                return TryExecuteZeroSetPointReverseControl(testPanel, recognizer, out result);
            }

            // The three-minute budget counts from the start of this call, so the escalated
            // exception pass gets a fresh budget of its own.
            int maxAdjustCount = isExceptionReverseControl ? 1 : 6;
            TimeSpan reverseControlTimeout = TimeSpan.FromMinutes(3);
            double reverseControlTargetPressureValue = double.NaN;
            // Untapped and exception passes compute a target from the neighbouring point; the
            // tapped pass reuses the last target actually set.
            if (!isTapped || isExceptionReverseControl)
                reverseControlTargetPressureValue = GetInitialReverseControlTargetPressure(testPanel, currStroke, adsorptivityType);
            else
                reverseControlTargetPressureValue = ManualControlPressureValue;
            AddCardinalPointProcessLog($"Initial target pressure={reverseControlTargetPressureValue}");

            var profile = CalibrationProfile;
            var dialPressureGaugeInfo = testPanel?.UUTInfo as DialPressureGaugeInfo;
            DateTime reverseControlStartTime = DateTime.Now;
            double currentReverseControlTargetPressureValue = reverseControlTargetPressureValue;
            // Seeds the filter with the expected jump from the neighbouring point, so the first
            // correction already carries that step.
            double lastAdjustmentAmount = GetInitialReverseControlDeviation(testPanel, currStroke, isTapped, adsorptivityType);

            //安全范围计算：仅执行首次逆向控制点时检查压力超范围
            if (!IsTargetPressureInSafeRange(currentReverseControlTargetPressureValue))
            {
                AddCardinalPointProcessLog($"Target pressure exceeds the safe range. Target={currentReverseControlTargetPressureValue} {profile.Range.Unit.Name}。");
                DispatcherInvoke(() =>
                {
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_TARGETPRESSURE_OUTOFSAFERANGE_STOP"));
                });
                return false;
            }

            //合理范围计算：仅执行首次逆向控制点时检查压力超范围
            if (!IsTargetPressureInReasonableRange(currentReverseControlTargetPressureValue, dialPressureGaugeInfo))
            {
                AddCardinalPointProcessLog($"Target pressure exceeds the reasonable range. Target={currentReverseControlTargetPressureValue} {profile.Range.Unit.Name}");
                DispatcherInvoke(() =>
                {
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_TARGETPRESSURE_OUTOFREASONABLERANGE_STOP"));
                });
                return false;
            }

            if (!TrySetReverseControlTargetPressure(currentReverseControlTargetPressureValue))
            {
                AddCardinalPointProcessLog($"Failed to set the target pressure. Target={currentReverseControlTargetPressureValue} {profile.Range.Unit.Name}。");
                return false;
            }

            int adjustAttemptCount = 0;
            while (true)
            {
                // Waits for three consecutive stable controller samples, bounded by the overall
                // deadline.
                bool reverseControlStable = WaitPressureControllerStable(reverseControlStartTime + reverseControlTimeout);
                if (ProgramStatus == TestProgramStatus.Stopping)
                    return false;
                else if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint || ProgramStatus == TestProgramStatus.CalPreviousPoint || ProgramStatus == TestProgramStatus.CalNextPoint)
                    return false;
                if (!reverseControlStable)
                {
                    AddCardinalPointProcessLog($"Reference unstable, test stopped.");
                    return false;
                }

                bool tryReadDUTResult = TryReadStableUUTValue(testPanel, recognizer, out DUTStableResult currentDUTStableValue);

                if (ProgramStatus == TestProgramStatus.Stopping)
                    return false;
                else if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint || ProgramStatus == TestProgramStatus.CalPreviousPoint || ProgramStatus == TestProgramStatus.CalNextPoint)
                    return false;
                if (!tryReadDUTResult || currentDUTStableValue == null || double.IsNaN(currentDUTStableValue.Value))
                {
                    AddCardinalPointProcessLog("DUT stability anomaly, test stopped.");
                    return false;
                }

                // Positive when the gauge reads low, so the filter raises the target.
                double currentDeviation = CurrentSetPoint.SetPoint - currentDUTStableValue.Value;
                if (IsUUTDeviationWithinStableLimit(testPanel, Math.Abs(currentDeviation)))
                {
                    result = currentDUTStableValue;
                    AddCardinalPointProcessLog($"The DUT value meets the data acquisition requirements. DUT={currentDUTStableValue.Value}, Deviation={currentDeviation}");
                    return true;
                }

                // On reaching the limit, normal mode restarts as an exception pass with type D;
                // the exception pass accepts the current reading with a warning and sets the out
                // flag so the caller skips tapping.
                if (adjustAttemptCount >= maxAdjustCount)
                {
                    AddCardinalPointProcessLog($"Too many adjustments were made, entering exception reverse control flow. Count={adjustAttemptCount}");

                    if (!isExceptionReverseControl)
                    {
                        return TryExecuteReverseControl(testPanel, recognizer, currStroke, isTapped, PressureControlledAdsorptivityType.D, true, out result, out isAdjustmentLimitCollected);
                    }
                    else
                    {
                        AddCardinalPointProcessLog($"Adjustment timed out, direct collection. Count={adjustAttemptCount}，Duration={(DateTime.Now - reverseControlStartTime).TotalSeconds:F1}s");

                        DispatcherInvoke(() =>
                        {
                            ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_REVERSECONTROL_ADJUSTMENTLIMIT_COLLECTCURRENT"));
                        });

                        result = currentDUTStableValue;
                        isAdjustmentLimitCollected = true;
                        return true;
                    }
                }

                // Running out of time accepts the current reading with a warning but leaves the
                // adjustment-limit flag unset, so tapping still follows.
                if (DateTime.Now - reverseControlStartTime >= reverseControlTimeout)
                {
                    AddCardinalPointProcessLog($"Adjustment timed out, direct collection. Count={adjustAttemptCount}，Duration={(DateTime.Now - reverseControlStartTime).TotalSeconds:F1}s");

                    DispatcherInvoke(() =>
                    {
                        ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_REVERSECONTROL_ADJUSTMENTLIMIT_COLLECTCURRENT"));
                    });

                    result = currentDUTStableValue;
                    return true;
                }

                // First-order filter: new step = λ × previous step + Kp × deviation. With λ = 0.5,
                // Kp = 1, a 0.02 seed, target 1.02 and reading 0.995 at set point 1.0, the step is
                // 0.01 + 0.005 = 0.015 and the next target is 1.035.
                lastAdjustmentAmount = (adsorptivityType.Param_Lambda * lastAdjustmentAmount) + (adsorptivityType.Param_Kp * currentDeviation);
                double nextReverseControlTargetPressureValue = currentReverseControlTargetPressureValue + lastAdjustmentAmount;

                //安全范围计算：每次调整后重新检查目标压力是否超安全范围
                if (!IsTargetPressureInSafeRange(nextReverseControlTargetPressureValue))
                {
                    AddCardinalPointProcessLog($"Target pressure exceeds the safe range. Target={nextReverseControlTargetPressureValue} {profile.Range.Unit.Name}, DUT={currentDUTStableValue.Value}, Deviation={currentDeviation}");
                    DispatcherInvoke(() =>
                    {
                        ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_TARGETPRESSURE_OUTOFSAFERANGE_STOP"));
                    });
                    return false;
                }

                //合理范围计算：每次调整后重新检查目标压力是否超合理范围
                if (!IsTargetPressureInReasonableRange(nextReverseControlTargetPressureValue, dialPressureGaugeInfo))
                {
                    AddCardinalPointProcessLog($"Target pressure exceeds the reasonable range. Target={nextReverseControlTargetPressureValue} {profile.Range.Unit.Name}, DUT={currentDUTStableValue.Value}, Deviation={currentDeviation}");
                    DispatcherInvoke(() =>
                    {
                        ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_TARGETPRESSURE_OUTOFREASONABLERANGE_STOP"));
                    });
                    return false;
                }

                currentReverseControlTargetPressureValue = nextReverseControlTargetPressureValue;
                if (!TrySetReverseControlTargetPressure(currentReverseControlTargetPressureValue))
                {
                    AddCardinalPointProcessLog($"Target pressure setting failed (Attempt {adjustAttemptCount + 1}). Target={currentReverseControlTargetPressureValue} {profile.Range.Unit.Name}。");
                    return false;
                }

                // The count grows only after a target was set successfully.
                adjustAttemptCount++;
                AddCardinalPointProcessLog($"Adjustment {adjustAttemptCount} completed. DUT={currentDUTStableValue.Value}, Deviation={currentDeviation}, Filter adjustment amount={lastAdjustmentAmount}, Next target={currentReverseControlTargetPressureValue} {profile.Range.Unit.Name}");
            }
        }

        /// <summary>
        /// Seed for the reverse control filter: the set point gap to the neighbouring point in the
        /// stroke direction, times Kp. Tapped passes, missing data or no neighbour give 0. With
        /// points 0.4 then 0.6 and Kp 1, the seed is 0.2.
        /// </summary>
        private double GetInitialReverseControlDeviation(ISO17025_DialPressureGaugeTestPanelViewModel testPanel, TestStroke currStroke, bool isAfterTapping, PressureControlledAdsorptivityType adsorptivityType)
        {
            if (isAfterTapping || CurrentSetPoint == null || testPanel == null || CycleIndex <= 0)
                return 0;

            // The neighbour is the previous profile point when ascending and the next one when
            // descending.
            int previousPointIndex = currStroke == TestStroke.Asc ? PointIndex - 1 : PointIndex + 1;
            if (previousPointIndex < 0 || previousPointIndex >= PointCount)
                return 0;

            ISO17025_DialPressureGauge_TestData testData = testPanel.UUTTestData as ISO17025_DialPressureGauge_TestData;
            if (testData == null)
                return 0;

            RoundTripDialPressureGaugeSetPointData previousPointData = testData.PressureDataFinalResult[previousPointIndex][CycleIndex - 1];

            return (CurrentSetPoint.SetPoint - previousPointData.SetPoint) * adsorptivityType.Param_Kp;
        }

        /// <summary>
        /// Zero set point: vents, waits up to three minutes for stability, and accepts any non-NaN
        /// stable reading without checking it against the stable limit.
        /// </summary>
        private bool TryExecuteZeroSetPointReverseControl(ISO17025_DialPressureGaugeTestPanelViewModel testPanel, IInstrumentRecognizer recognizer, out DUTStableResult result)
        {
            result = null;

            DateTime reverseControlStartTime = DateTime.Now;
            TimeSpan reverseControlTimeout = TimeSpan.FromMinutes(3);
            //放空零点
            if (!TrySetReverseControlTargetPressure(0))
            {
                AddCardinalPointProcessLog($"Zero-point vent failed.");
                return false;
            }
            bool reverseControlStable = WaitPressureControllerStable(reverseControlStartTime + reverseControlTimeout);
            if (ProgramStatus == TestProgramStatus.Stopping)
                return false;
            else if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint || ProgramStatus == TestProgramStatus.CalPreviousPoint || ProgramStatus == TestProgramStatus.CalNextPoint)
                return false;
            if (!reverseControlStable)
            {
                AddCardinalPointProcessLog($"Reference unstable; test stopped.");
                return false;
            }

            bool tryReadDUTResult = TryReadStableUUTValue(testPanel, recognizer, out DUTStableResult currentDUTStableValue);
            if (ProgramStatus == TestProgramStatus.Stopping)
                return false;
            else if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint || ProgramStatus == TestProgramStatus.CalPreviousPoint || ProgramStatus == TestProgramStatus.CalNextPoint)
                return false;
            if (!tryReadDUTResult || currentDUTStableValue == null || double.IsNaN(currentDUTStableValue.Value))
            {
                AddCardinalPointProcessLog("DUT stability anomaly, test stopped.");
                return false;
            }

            result = currentDUTStableValue;
            AddCardinalPointProcessLog($"Zero-point vent success. DUT={currentDUTStableValue.Value},Deviation={CurrentSetPoint.SetPoint - currentDUTStableValue.Value}");
            return true;
        }

        /// <summary>
        /// 获取初始逆向控制目标压力
        /// </summary>
        /// <param name="testPanel">当前面板</param>
        /// <param name="currStroke">当前行程</param>
        /// <param name="adsorptivityType">压力吸附特性类型</param>
        /// <returns>初始逆向控制目标压力值</returns>
        private double GetInitialReverseControlTargetPressure(ISO17025_DialPressureGaugeTestPanelViewModel testPanel, TestStroke currStroke, PressureControlledAdsorptivityType adsorptivityType)
        {
            // Starting target for reverse control. Zero stays zero. Without a neighbour, or when
            // the neighbour has no reference reading for this stroke and cycle, the set point is
            // scaled by Kp.
            if (CurrentSetPoint.SetPoint == 0)
                return CurrentSetPoint.SetPoint;

            int previousPointIndex = currStroke == TestStroke.Asc ? PointIndex - 1 : PointIndex + 1;
            if (previousPointIndex < 0 || previousPointIndex >= PointCount)
            {
                return CurrentSetPoint.SetPoint * adsorptivityType.Param_Kp;
            }

            // The cell is read from the same cycle and the reference from the same stroke, so a
            // neighbour collected in this cycle provides the correction.
            ISO17025_DialPressureGauge_TestData testData = testPanel.UUTTestData as ISO17025_DialPressureGauge_TestData;
            RoundTripDialPressureGaugeSetPointData previousPointData = testData.PressureDataFinalResult[previousPointIndex][CycleIndex - 1];
            double previousStandardPressureValue = currStroke == TestStroke.Asc ? previousPointData.AscRefValue : previousPointData.DescRefValue;

            //DUT Targeting 校验还是需要标准压力
            if (double.IsNaN(previousStandardPressureValue))
            {
                return CurrentSetPoint.SetPoint * adsorptivityType.Param_Kp;
            }

            //由于采用参点修正方式，进入逆向控制时，目标压力应以参考点的目标点为中心，加上当前目标点与前一个校准点的压力差值，并应用调节系数
            return previousStandardPressureValue + ((CurrentSetPoint.SetPoint - previousPointData.SetPoint) * adsorptivityType.Param_Kp);
        }

        /// <summary>
        /// 获取当前校准点的压力吸附特性类型（A/B/C类型）
        /// 根据当前校准点，往前或往后判断最近的校准点
        /// </summary>
        /// <returns>压力吸附特性类型</returns>
        private PressureControlledAdsorptivityType GetPressureControlledAdsorptivityType(TestStroke currStroke)
        {
            // Classifies the gap to the neighbouring point as a fraction of the profile span:
            // above 0.15 gives A, 0.075 to 0.15 gives B, below gives C. With span 1.6, a 0.4 to
            // 0.6 gap is 0.125 and gives B, a 0.1 gap is 0.0625 and gives C. Zero set points and
            // out-of-range indexes give A.
            if (CurrentSetPoint.SetPoint == 0)
                return PressureControlledAdsorptivityType.A;

            PressureCalibrationProfile profile = CalibrationProfile;
            if (PointIndex < 0 || PointIndex >= profile.Points.Count)
                return PressureControlledAdsorptivityType.A;

            // With no neighbour the gap is measured from 0, so the first point's own value sets
            // the class.
            double previousCalibrationPointSetPoint = 0;
            int previousCalibrationPointIndex = currStroke == TestStroke.Asc ? PointIndex - 1 : PointIndex + 1;
            if (previousCalibrationPointIndex >= 0 && previousCalibrationPointIndex < profile.Points.Count)
            {
                previousCalibrationPointSetPoint = profile.Points[previousCalibrationPointIndex].SetPoint;
            }

            double rangeSpan = Math.Abs(profile.Range.GetSpan());
            double adjacentPointSpan = Math.Abs(previousCalibrationPointSetPoint - profile.Points[PointIndex].SetPoint);

            double ratio = adjacentPointSpan / rangeSpan;
            if (ratio > 0.15)
                return PressureControlledAdsorptivityType.A;
            else if (ratio >= 0.075 && ratio <= 0.15)
                return PressureControlledAdsorptivityType.B;
            else if (ratio < 0.075)
                return PressureControlledAdsorptivityType.C;
            else
                return PressureControlledAdsorptivityType.A;
        }

        /// <summary>
        /// 设置逆向控制目标压力
        /// </summary>
        /// <param name="targetPressureValue">目标压力值</param>
        /// <returns>是否设置成功</returns>
        private bool TrySetReverseControlTargetPressure(double targetPressureValue)
        {
            // Sends a reverse-control target. Without a profile, range, unit or current set point
            // it fails. On success it records the target as ManualControlPressureValue and its
            // offset from the set point as ManualControlPressureDiff, which the next point's
            // manual control starts from.
            PressureCalibrationProfile profile = CalibrationProfile;
            if (profile == null || profile.Range == null || profile.Range.Unit == null || CurrentSetPoint == null)
                return false;

            // At a zero set point any target at or below zero vents instead of controlling.
            if (CurrentSetPoint.SetPoint == 0 && targetPressureValue <= 0)
            {
                bool vented = Vent();
                if (vented)
                {
                    ManualControlPressureValue = 0;
                    ManualControlPressureDiff = 0 - CurrentSetPoint.SetPoint;
                }
                // Waits one second whether or not venting succeeded.
                System.Threading.Thread.Sleep(1000);
                return vented;
            }

            try
            {
                Pressure targetPressure = new Pressure(targetPressureValue, profile.Range.Unit.Name);
                bool flag = SetTargetPressure(targetPressure);
                if (flag)
                {
                    ManualControlPressureValue = targetPressureValue;
                    // Example: target 1.02 for set point 1.0 stores an offset of 0.02.
                    ManualControlPressureDiff = targetPressureValue - CurrentSetPoint.SetPoint;
                }
                System.Threading.Thread.Sleep(1000);//延迟一定时间，让输出的压力更新
                return flag;
            }
            catch (PressureControllerSetPressureException ex)
            {
                // An out-of-range target asks the user; answering Yes returns true although no new
                // target was applied. Other controller exceptions propagate.
                if (ex.ExceptionType == PressureControllerSetPressureException.ControlExceptionType.BeyondSetPointRange)
                {
                    MessageBoxResult msgResult = MessageBoxResult.None;
                    DispatcherInvoke(new Action(() =>
                    {
                        string msg = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SETPOINTFLOWOUTSKIP");
                        msgResult = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), msg);
                    }));

                    return msgResult == MessageBoxResult.Yes;
                }
                else
                    throw;
            }
        }

        /// <summary>
        /// Polls the controller every 0.1 s and returns true after three consecutive stable
        /// samples. A missing live value resets the count; navigation or stop requests and the
        /// deadline return false and clear the stable indicator.
        /// </summary>
        private bool WaitPressureControllerStable(DateTime timeoutAt)
        {
            int stableCount = 0;
            do
            {
                if (ProgramStatus == TestProgramStatus.Stopping ||
                    ProgramStatus == TestProgramStatus.Pausing ||
                    ProgramStatus == TestProgramStatus.RedoCalCurrentPoint ||
                    ProgramStatus == TestProgramStatus.CalPreviousPoint ||
                    ProgramStatus == TestProgramStatus.CalNextPoint)
                {
                    PressureControllerStableState = false;
                    return false;
                }

                if (DateTime.Now >= timeoutAt)
                {
                    PressureControllerStableState = false;
                    return false;
                }

                DispatcherSleeper.Sleep(0.1);
                if (RealControllerValue == null)
                {
                    PressureControllerStableState = false;
                    stableCount = 0;
                    continue;
                }
                if (RealControllerValue.ControlMode == PressureControlMode.Control
                    || RealControllerValue.ControlMode == PressureControlMode.Control)
                {
                    PressureControllerControlState = true;
                }

                PressureControllerStableState = RealControllerValue.StableState;
                if (RealControllerValue.StableState) stableCount++;
                else stableCount = 0;
            } while (stableCount < 3);

            return true;
        }

        private void AddCardinalPointProcessLog(string message)
        {
            // The timestamp is taken on the calling thread at call time; only adding the entry to
            // the bound list runs on the dispatcher.
            string log = $"{DateTime.Now:HH:mm:ss.fff} {message}";
            DispatcherInvoke(() =>
            {
                CardinalPointProcessLogs.Add(log);
            });
        }

        private bool IsUUTDeviationWithinStableLimit(ISO17025_DialPressureGaugeTestPanelViewModel testPanel, double deviation)
        {
            double stableLimit = GetUUTValueStableLimit(testPanel);
            // A NaN limit (missing gauge info or range) never counts as within the limit, so
            // reverse control keeps adjusting.
            return !double.IsNaN(stableLimit) && deviation <= stableLimit;
        }

        private double GetUUTValueStableLimit(ISO17025_DialPressureGaugeTestPanelViewModel testPanel)
        {
            DialPressureGaugeInfo dialPressureGaugeInfo = testPanel?.UUTInfo as DialPressureGaugeInfo;
            if (dialPressureGaugeInfo == null || dialPressureGaugeInfo.Range == null)
                return double.NaN;

            // The limit is the tighter of a tenth of the resolution and 0.3 % of the span. With
            // resolution 0.02 and span 1.6, that is min(0.002, 0.0048) = 0.002.
            double resolutionLimit = dialPressureGaugeInfo.Resolution * 0.1;
            double rangeLimit = dialPressureGaugeInfo.Range.GetSpan() * 0.003;
            return Math.Min(resolutionLimit, rangeLimit);
        }

        /// <summary>
        /// Reads the recognizer for up to 10 seconds until three readings agree within the stable
        /// limit. Only results with a new timestamp are added, so the same frame is never counted
        /// twice. After a timeout the collector's result is still used if it is not NaN. The
        /// returned image is the one closest to that result, the newest on ties.
        /// </summary>
        private bool TryReadStableUUTValue(ISO17025_DialPressureGaugeTestPanelViewModel testPanel, IInstrumentRecognizer recognizer, out DUTStableResult result)
        {
            result = null;
            if (!recognizer.IsStartReading)
                return false;

            double stableLimit = GetUUTValueStableLimit(testPanel);
            DateTime readStartedAt = DateTime.Now;
            TimeSpan readTimeout = TimeSpan.FromSeconds(10);
            CountDataCollector dutCollector = new CountDataCollector(stableLimit, 3);
            List<DUTStableResult> readingResults = new List<DUTStableResult>();
            DateTime? selectedResultTimeStamp = null;
            do
            {
                if (ProgramStatus == TestProgramStatus.Stopping ||
                    ProgramStatus == TestProgramStatus.Pausing ||
                    ProgramStatus == TestProgramStatus.RedoCalCurrentPoint ||
                    ProgramStatus == TestProgramStatus.CalPreviousPoint ||
                    ProgramStatus == TestProgramStatus.CalNextPoint)
                {
                    return false;
                }

                RecognizeResult recognizeResult = AutoReaderValueOptimizer.GetRecognizeResult(
                    recognizer,
                    testPanel?.UUTInfo,
                    MeterType.DialPressureGauge,
                    true,
                    ReadingModeOfIntelligentRecognizer.Analysis,
                    TestConfiguration.IntegratedTapperProfile.CollectCount,
                    CurrentSetPoint.SetPoint);

                //零点与量程采用相同的不确定度作为稳定采集条件
                //内置敲击器等自动化场景整百整千的参考压力需要采集OCR的原始值进行稳定判断
                double barrier = double.NaN;
                bool isNewResult = false;
                if (recognizeResult != null)
                {
                    if (CurrentSetPoint != null && CurrentSetPoint.SetPoint == 0)
                        barrier = recognizeResult.Value;
                    else
                        barrier = double.IsNaN(recognizeResult.RawValue) ? recognizeResult.Value : recognizeResult.RawValue;
                    DateTime? resultTimeStamp = recognizeResult.TimeStamp;
                    // A result counts as new only when its timestamp is set, not MinValue, and
                    // later than the last accepted one.
                    if (resultTimeStamp.HasValue && resultTimeStamp.Value != DateTime.MinValue && (!selectedResultTimeStamp.HasValue || recognizeResult.TimeStamp > selectedResultTimeStamp.Value))
                    {
                        isNewResult = true;
                        selectedResultTimeStamp = recognizeResult.TimeStamp;
                    }
                }
                if (isNewResult)
                {
                    dutCollector.Add(barrier);
                    readingResults.Add(new DUTStableResult(barrier, recognizeResult.ImageData, recognizeResult.TimeStamp, false));
                    // Drops the oldest readings so this list holds no more entries than the
                    // collector's own window.
                    while (readingResults.Count > dutCollector.DataList.Count)
                        readingResults.RemoveAt(0);
                    AddCardinalPointProcessLog($"DUT={barrier},Collector count={dutCollector.CurrentCountCapacity},Fluctuate={dutCollector.ActualFluctuateValue},Stable={dutCollector.IsStable}");
                }
                if (dutCollector.IsStable)
                {
                    break;
                }
            } while (DateTime.Now - readStartedAt <= readTimeout);

            // No usable result after the wait means the read failed.
            if (double.IsNaN(dutCollector.Result))
                return false;

            //超时未满足稳定条件时,仍采用当前数据进行判断
            if (!dutCollector.IsStable)
            {
                AddCardinalPointProcessLog($"DUT stable check timed out, proceeding to the next data acquisition step!");
            }

            //优先选择包含图片且与结果一致的值
            DUTStableResult selectedResult = readingResults.Where(t => t.ImageData != null && t.ImageData.Length > 0).OrderBy(t => Math.Abs(t.Value - dutCollector.Result)).ThenByDescending(t => t.TimeStamp).FirstOrDefault();
            result = new DUTStableResult(dutCollector.Result, selectedResult?.ImageData, selectedResult?.TimeStamp ?? DateTime.Now, dutCollector.IsStable);
            return true;
        }

        /// <summary>
        /// Checks a target against the absolute limits of the profile range; a vent at a zero set
        /// point always passes. Positive ranges use exactly Down to Up. Compound ranges allow -20
        /// kPa up to 110 % of the upper end. Negative ranges allow down to 110 % of the lower end,
        /// but no further than -95 kPa, and up to 0.
        /// </summary>
        private bool IsTargetPressureInSafeRange(double targetPressureValue)
        {
            PressureCalibrationProfile profile = CalibrationProfile;
            if (CurrentSetPoint != null && CurrentSetPoint.SetPoint == 0 && targetPressureValue <= 0)
                return true;

            Pressure targetPressure = new Pressure(targetPressureValue, profile.Range.Unit.Name);
            Pressure lowerLimit = new Pressure(profile.Range.Down.P, profile.Range.Unit.Name);
            Pressure upperLimit = new Pressure(profile.Range.Up.P, profile.Range.Unit.Name);

            if (profile.Range.RangeType == PressureRangeType.Compound)
            {
                lowerLimit = new Pressure(-20, "kPa");
                upperLimit = new Pressure(profile.Range.Up.P * 1.1, profile.Range.Unit.Name);
            }
            else if (profile.Range.RangeType == PressureRangeType.Negative)
            {
                Pressure negativeLowerLimit = new Pressure(profile.Range.Down.P * 1.1, profile.Range.Unit.Name);
                Pressure minNegativeLowerLimit = new Pressure(-95, "kPa");
                // The larger of the two values is kept, so -100 kPa gives -95 kPa while -60 kPa
                // gives -66 kPa.
                lowerLimit = negativeLowerLimit > minNegativeLowerLimit ? negativeLowerLimit : minNegativeLowerLimit;
                upperLimit = new Pressure(0, profile.Range.Unit.Name);
            }
            else if (profile.Range.RangeType == PressureRangeType.Compound)
            {
                // For a compound range, the floor is 110% of the lower end, capped at -95 kPa. A
                // range starting at 0 therefore gets floor 0 and ceiling at 110% of full scale,
                // for example 1.76 for 0 to 1.6. Comparisons rely on Pressure comparing across the
                // kPa and profile units.
                Pressure standardLowerLimit = new Pressure(profile.Range.Down.P * 1.1, profile.Range.Unit.Name);
                Pressure minStandardLowerLimit = new Pressure(-95, "kPa");
                lowerLimit = standardLowerLimit > minStandardLowerLimit ? standardLowerLimit : minStandardLowerLimit;
                upperLimit = new Pressure(profile.Range.Up.P * 1.1, profile.Range.Unit.Name);
            }

            return targetPressure >= lowerLimit && targetPressure <= upperLimit;
        }

        /// <summary>
        /// Accepts a target within 10 % of the gauge span around the current set point, so reverse
        /// control cannot drift far from the point. With span 1.6 and set point 1.0, targets from
        /// 0.84 to 1.16 pass. Missing gauge info fails; a vent at a zero set point passes.
        /// </summary>
        private bool IsTargetPressureInReasonableRange(double targetPressureValue, DialPressureGaugeInfo dpgInfo)
        {
            if (dpgInfo == null || dpgInfo.Range == null)
                return false;
            if (CurrentSetPoint != null && CurrentSetPoint.SetPoint == 0 && targetPressureValue <= 0)
                return true;

            double rangeSpan = dpgInfo.Range.GetSpan();
            double limit = rangeSpan * 0.1;

            return Math.Abs(targetPressureValue - CurrentSetPoint.SetPoint) <= limit;
        }

        /// <summary>
        /// 下一个校准点时自动值读取
        /// </summary>
        public void AutoReadUUTValueOnNextPoint(bool isCollectNotTapped)
        {
            List<UUTTestPanelViewModelBase> uutTestPanelVMs;
            if (IsGen2Recognizer)
                uutTestPanelVMs = AutoReaderVmList.Select(t => t.UUTPanel).Where(t => t != null).ToList();
            else
                uutTestPanelVMs = UUTTestPanels.ToList();

            // Collecting both readings runs one task per panel: untapped reading, then tap and
            // delay when tapping is on, then tapped reading. It waits until all panels finish.
            // Otherwise only the tapped reading is collected, one panel after another.
            if (isCollectNotTapped)
            {
                List<Task> taskList = new List<Task>();
                for (int i = 0; i < uutTestPanelVMs.Count; i++)
                {
                    UUTTestPanelViewModelBase uutTestPanelVM = uutTestPanelVMs[i];
                    ISO17025_DialPressureGaugeTestPanelViewModel testPanelVM = uutTestPanelVM as ISO17025_DialPressureGaugeTestPanelViewModel;
                    if (testPanelVM != null)
                    {
                        //采集未敲击读值
                        taskList.Add(Task.Factory.StartNew(() => { testPanelVM.CollectValueOnNextPoint(CalibrationProfile.IsTapping, false); if (CalibrationProfile.IsTapping) { testPanelVM.AutoTapping(); Thread.Sleep(TestConfiguration.IntegratedTapperProfile.ReadingDelay * 1000); } testPanelVM.CollectValueOnNextPoint(CalibrationProfile.IsTapping, true); }));
                    }
                }
                Task.WaitAll(taskList.ToArray());
            }
            else
            {
                for (int i = 0; i < uutTestPanelVMs.Count; i++)
                {
                    (UUTTestPanels[i] as ISO17025_DialPressureGaugeTestPanelViewModel).CollectValueOnNextPoint(CalibrationProfile.IsTapping, true);
                }
            }
        }

        /// <summary>
        /// Prepares panels for a next-point confirmation: rounded set point first, then stored
        /// readings override it, and the data input is confirmed as a next-point request.
        /// </summary>
        private void GoNextPointConfirmDataInput(TestStroke currStroke)
        {
            for (int selecctUUTIndex = 0; selecctUUTIndex < UUTTestPanels.Count; selecctUUTIndex++)
            {
                DialPressureGaugeInfo dialPressureGaugeInfo = UUTTestPanels[selecctUUTIndex].UUTInfo as DialPressureGaugeInfo;
                double rUUTValue = DecimalDigitsRound.RoundDoubleDataByResolution(CurrentSetPoint.SetPoint, dialPressureGaugeInfo.Resolution, GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy);
                (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).UUTValue = rUUTValue;
                (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).NotTappedUUTValue = rUUTValue;
                (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).TappedUUTValue = rUUTValue;

                RoundTripDialPressureGaugeSetPointData testData = (UUTTestPanels[selecctUUTIndex].UUTTestData as ISO17025_DialPressureGauge_TestData).PressureDataFinalResult[PointIndex][CycleIndex - 1];
                // Whenever a reference with a connection exists, the reference pressure shown
                // becomes the set point itself.
                if ((WorkingReference != null && WorkingReference.CommInstance != null))
                    RealReferencePressure = new Pressure(CurrentSetPoint.SetPoint, CurrentSetPoint.Unit);
                if (base.CalibrationProfile.IsTapping)
                {
                    if (!double.IsNaN(testData.AscNotTappedValue))
                        (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).NotTappedUUTValue = testData.AscNotTappedValue;
                    if (!double.IsNaN(testData.AscTappedValue))
                        (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).TappedUUTValue = testData.AscTappedValue;
                }
                else
                {
                    if (!double.IsNaN(testData.AscTappedValue))
                        (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).UUTValue = testData.AscTappedValue;
                    if (!double.IsNaN(testData.AscTappedValue))
                        (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).TappedUUTValue = testData.AscTappedValue;
                }

                // Descending readings override ascending ones unless descending defaults to
                // ascending; on the descending stroke, missing descending readings fall back to
                // the ascending ones.
                if (!DefaultDescEqualAsc)
                {
                    if (base.CalibrationProfile.IsTapping)
                    {
                        if (!double.IsNaN(testData.DescNotTappedValue))
                            (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).NotTappedUUTValue = testData.DescNotTappedValue;
                        else if (currStroke == TestStroke.Desc && !double.IsNaN(testData.AscNotTappedValue))
                            (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).NotTappedUUTValue = testData.AscNotTappedValue;

                        if (!double.IsNaN(testData.DescTappedValue))
                            (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).TappedUUTValue = testData.DescTappedValue;
                        else if (currStroke == TestStroke.Desc && !double.IsNaN(testData.AscTappedValue))
                            (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).TappedUUTValue = testData.AscTappedValue;
                    }
                    else
                    {
                        if (!double.IsNaN(testData.DescTappedValue))
                            (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).UUTValue = testData.DescTappedValue;
                        else if (currStroke == TestStroke.Desc && !double.IsNaN(testData.AscTappedValue))
                            (UUTTestPanels[selecctUUTIndex] as ISO17025_DialPressureGaugeTestPanelViewModel).UUTValue = testData.AscTappedValue;
                    }
                }
            }

            base.ConfirmDataInput(true);
        }

        /// <summary>
        /// 判断标准表的值是否在公差之内
        /// </summary>
        public override bool IsReferencePressureCloseToCurrentSetPoint(double maxTolerance)
        {
            // The range is taken from the first panel, so at least one panel with pressure gauge
            // info is expected.
            PressureRange range = (this.UUTTestPanels[0].UUTInfo as PressureGaugeInfo).Range;

            if (CurrentSetPoint != null && RealReferencePressure != null)
            {
                Pressure setPoint = new Pressure(CurrentSetPoint.SetPoint, CalibrationProfile.Range.Unit.Name);
                // Allowed deviation is a percentage of the span; for example, 0.5 % of 1.6 allows
                // 0.008. Negative set points use their own percentage when enabled. Missing set
                // point or reference returns false.
                double maxAllowDeviation = CalibrationProfile.AllowDeviationParameter * 0.01 * range.GetSpan();

                if (CalibrationProfile.IsEnableNegativeAllowDeviationParameter && CurrentSetPoint.SetPoint < 0)
                {
                    maxAllowDeviation = CalibrationProfile.NegativeAllowDeviationParameter * 0.01 * range.GetSpan();
                }
                return Math.Abs((setPoint - RealReferencePressure).P) <= maxAllowDeviation;
            }
            return false;
        }

        /// <summary>
        /// 校准之前进行尝试代的判断是否可以进入校准过程
        /// </summary>
        protected override bool BeforeCalibrationProcess()
        {
            // Gen2 DUT targeting requires a real controller, exactly one panel, and a recognizer
            // that supports the targeting process. Any failure warns, stops calibration and
            // returns false before the base checks run.
            if (IsGen2Recognizer && CalibrationProfile != null && (CalibrationProfile.CalibrationMethod == PressureCalibrationMethod.DUTTargetingWithFix || CalibrationProfile.CalibrationMethod == PressureCalibrationMethod.DUTTargeting))
            {
                if (this.WorkingPressureController == null || this.WorkingPressureController.CommInstance == null || this.WorkingPressureController.CommInstance.IsVirtualed)
                {
                    DispatcherInvoke(() =>
                    {
                        ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_REFERENCEDEVICE_NOTSUITABLE"));
                    });
                    StopCalibration(false);
                    return false;
                }

                if (this.UUTTestPanels.Count > 1)
                {
                    DispatcherInvoke(() =>
                    {
                        ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_DUTTARGETING_ONLYSUPPORTONEPANEL"));
                    });

                    StopCalibration(false);
                    return false;
                }

                for (int selectedPanel = 0; selectedPanel < UUTTestPanels.Count; selectedPanel++)
                {
                    ISO17025_DialPressureGaugeTestPanelViewModel testPanel = UUTTestPanels[selectedPanel] as ISO17025_DialPressureGaugeTestPanelViewModel;
                    if (testPanel == null)
                        continue;
                    IInstrumentRecognizer recognizer = AutoReaderVmList?.FirstOrDefault(t => t.UUTPanel == testPanel)?.Reader;
                    var supportRecognizer = recognizer as ISupportDutTargetingProcess;
                    if (supportRecognizer == null || !supportRecognizer.IsSupportDutTargetingProcess)
                    {
                        DispatcherInvoke(() =>
                        {
                            ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_DUTTARGETING_RECOGNIZER_VERSION_NOTSUPPORT"), System.Environment.NewLine, testPanel.PanelName));
                        });
                        StopCalibration(false);
                        return false;
                    }
                }
            }
            return base.BeforeCalibrationProcess();
        }

        /// <summary>
        /// Manual reading opens the input panel after the base handling; recognizer mode leaves it
        /// as the base set it.
        /// </summary>
        protected override void OpenDataInputPanel()
        {
            base.OpenDataInputPanel();
            if (!EnabledInstrumentReconginer)
            {
                IsOpenDataInputPanel = true;
            }
        }

        public override UUTTestPanelViewModelBase CreateUUTTestPanel(Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo uutInfo)
        {
            // Every panel in this program is the ISO 17025 dial gauge panel, which the casts
            // elsewhere in this class expect.
            ISO17025_DialPressureGaugeTestPanelViewModel vm = new ISO17025_DialPressureGaugeTestPanelViewModel(uutInfo, TestConfiguration, this);
            return vm;
        }

        /// <summary>
        /// Shows the add-UUT dialog and processes its list only on an OK result; errors go to the
        /// shared exception handler instead of propagating.
        /// </summary>
        protected override void BatchNewUUT()
        {
            try
            {
                Cal2.Wpf.Modules.UUT.ViewModels.AddUUTViewModel vm = new Cal2.Wpf.Modules.UUT.ViewModels.AddUUTViewModel(TestConfiguration);
                bool? result = this._uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", vm);
                if (result.HasValue && result.Value)
                {
                    ProcessAddingUUTList(vm.UUTList);
                }
            }
            catch (Exception ex)
            {
                Cal2.Wpf.ModuleBase.ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Same dialog, prefilled with the given UUT list.
        /// </summary>
        protected override void BatchNewUUT(ObservableCollection<DomainModel.UUT> uutList)
        {
            try
            {
                Cal2.Wpf.Modules.UUT.ViewModels.AddUUTViewModel vm = new Cal2.Wpf.Modules.UUT.ViewModels.AddUUTViewModel(uutList);
                bool? result = this._uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", vm);
                if (result.HasValue && result.Value)
                {
                    ProcessAddingUUTList(vm.UUTList);
                }
            }
            catch (Exception ex)
            {
                Cal2.Wpf.ModuleBase.ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 通过UUT查询用户代码过来的信息，展示界面，让用户确认信息后再走后面的保存流程
        /// </summary>
        /// <param name="uutMsg"></param>
        protected override void UserPluginDUTInfoSupplement(UUTResponseMsg uutMsg)
        {
            // Shows DUT information supplied by the user plugin for confirmation before adding the
            // panels.
            try
            {
                Cal2.Wpf.Modules.UUT.ViewModels.AddUUTViewModel vm = new Cal2.Wpf.Modules.UUT.ViewModels.AddUUTViewModel(uutMsg.UUTList, uutMsg.UniqueNoList, true);
                bool? result = this._uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", vm);
                if (result.HasValue && result.Value)
                {
                    ProcessAddingUUTList(vm.UUTList);
                }
            }
            catch (Exception ex)
            {
                Cal2.Wpf.ModuleBase.ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Opens the edit dialog for a new UUT. On OK, a missing resolution only triggers a warning
        /// and the UUT is still added, singly or as every batch entry. Returns true only when the
        /// dialog was confirmed.
        /// </summary>
        public override bool AddUUT(DomainModel.UUT uut)
        {
            Cal2.Wpf.Modules.UUT.ViewModels.RefreshUUTHandler refreshHandler = new Cal2.Wpf.Modules.UUT.ViewModels.RefreshUUTHandler(this.AddUUTPanel);
            Cal2.Wpf.Modules.UUT.ViewModels.EditUUTViewModel edutUUT = new Cal2.Wpf.Modules.UUT.ViewModels.EditUUTViewModel(uut, refreshHandler, TestConfiguration.Configuration, IsRecognizedDutInfo)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_NEWUUT"),
                IsShowOnlyAddBtn = true,
                IsTestProgramEntry = true,
                IsEnableEditUUTType = false,
                IsShowEditBatchButton = !IsGen2Recognizer, //Gen2设备不允许来自UUT界面按钮的批量扫描录入
                IsSaveToDatabase = !IsGen2Recognizer || !IsRecognizingMultipleDutInfo//Gen2设备多条DUT信息不保存，只开启编辑窗口修改
            };

            bool? result = Cal2.Wpf.ModuleBase.ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", edutUUT, View, MyWindow);//EditUUTView
            if (result.HasValue && result.Value)
            {
                if (!edutUUT.UUT.Resolution.HasValue)
                {
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_RESOULATIONISNULL"));
                }
                if (!edutUUT.IsBatchMode)
                {
                    AddUUTPanel(edutUUT.UUT);
                }
                else
                {
                    if (edutUUT.BatchUUTList != null && edutUUT.BatchUUTList.Count > 0)
                    {
                        foreach (DomainModel.UUT batchUUT in edutUUT.BatchUUTList)
                        {
                            AddUUTPanel(batchUUT);
                        }
                    }
                }

                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Overrides with an empty body, so no base pre-save step runs for this program.
        /// </summary>
        protected override void BeforeSaveCalibrationData()
        {
        }

        /// <summary>
        /// After the base save, stores the process log against the records of panels marked for
        /// saving; an empty or missing log skips this, and a save failure is logged without
        /// propagating.
        /// </summary>
        protected override void AfterSaveCalibrationData(bool isNormalFinish)
        {
            base.AfterSaveCalibrationData(isNormalFinish);

            if (CardinalPointProcessLogs == null || CardinalPointProcessLogs.Count == 0)
                return;

            try
            {
                ProcessDataManage.SaveCardinalPointProcessLogs(UUTTestPanels.Where(t => t?.IsCheckedSave ?? false).Select(t => t.CalRecord), CardinalPointProcessLogs);
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// Hides profile options this program does not use: the zero-skip option always, and
        /// several calibration options for Gen2.
        /// </summary>
        protected override void ShowingPressureProfile(PressureProfileWindowViewModel profileViewModel)
        {
            var dialPressureGaugeProfileViewModel = profileViewModel.ProfileData as DialPressureGaugeProfileViewModel;
            if (dialPressureGaugeProfileViewModel != null)
            {
                if (IsGen2Recognizer)
                {
                    dialPressureGaugeProfileViewModel.IsShowCalibration = false;
                    dialPressureGaugeProfileViewModel.IsShowDefaultDescEqualAsc = false;
                    dialPressureGaugeProfileViewModel.IsShowAutoAudgmentIndicatorSmothnessConfig = false;
                }
                
                dialPressureGaugeProfileViewModel.IsShowSkipZeroPointConfig = false;
            }
        }

        protected override bool IsProfileChangeHasInfluenceToData(PressureCalibrationProfile profile)
        {
            if (profile == null)
                return false;

            // A change in tapping also counts as influencing recorded data, since tapping decides
            // which reading fields are filled.
            bool isHasInfluence = base.IsProfileChangeHasInfluenceToData(profile) || !(profile.IsTapping == CalibrationProfile.IsTapping);
            return isHasInfluence;
        }

        protected override void AddUUTPanel(Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo uut)
        {
            ISO17025_DialPressureGaugeTestPanelViewModel uutTestPanel = new ISO17025_DialPressureGaugeTestPanelViewModel(uut, TestConfiguration, this);
            UUTTestPanels.Add(uutTestPanel);
        }

        /// <summary>
        /// Collects readings for reverse calibration by method: both gauge readings when targeting
        /// with a fixed value, the tapped reference reading for DUT targeting; other methods
        /// collect nothing.
        /// </summary>
        public override void ReverseCalDataInput()
        {
            for (int i = 0; i < UUTTestPanels.Count; i++)
            {
                ISO17025_DialPressureGaugeTestPanelViewModel item = UUTTestPanels[i] as ISO17025_DialPressureGaugeTestPanelViewModel;
                if (CalibrationProfile.CalibrationMethod == PressureCalibrationMethod.DUTTargetingWithFix)
                {
                    item.CollectNotTappedUUTValue();
                    item.CollectTappedUUTValue();
                }
                else if (CalibrationProfile.CalibrationMethod == PressureCalibrationMethod.DUTTargeting)
                {
                    item.CollectTappedRefValue();
                }
            }
        }

        /// <summary>
        /// Polls every 100 ms while the run is active and marks whether each panel's indication
        /// lies within tolerance. It returns when the run ends or when no real reference exists;
        /// thread abort and user exceptions also return, while other exceptions are logged and
        /// polling continues.
        /// </summary>
        public override void ReadUUTLiveData()
        {
            while (true)
            {
                if (IsTestProgramFinishedOrStoppingOrStopped) return;

                Thread.Sleep(100);
                try
                {
                    if (CurrentSetPoint != null)
                    {
                        //清空指示误差
                        if (!(WorkingReference != null && WorkingReference.CommInstance != null) || WorkingReference.CommInstance.IsVirtualed)
                            return;
                        foreach (UUTTestPanelViewModelBase panel in UUTTestPanels)
                        {
                            DialPressureGaugeInfo dialPressureGaugeInfo = panel.UUTInfo as DialPressureGaugeInfo;
                            double tolerance = Math.Abs(dialPressureGaugeInfo.GetTolerance(CurrentSetPoint.SetPoint, Double.NaN));
                            // The deviation is reference minus set point; for example reference
                            // 1.003 at set point 1.0 and tolerance 0.016 marks the indication
                            // within tolerance.
                            double ascDeviation = RealReferencePressure.P - CurrentSetPoint.SetPoint;
                            double ascNotTappedUUTValue = CurrentSetPoint.SetPoint - ascDeviation;
                            double descDeviation = RealReferencePressure.P - CurrentSetPoint.SetPoint;
                            double descNotTappedUUTValue = CurrentSetPoint.SetPoint - descDeviation;
                            if (CalibrationProfile.IsTapping)
                            {
                                (panel as ISO17025_DialPressureGaugeTestPanelViewModel).IsNotTappedIndicationWithinTolerance = Math.Abs(ascDeviation) <= tolerance ? true : false;
                                (panel as ISO17025_DialPressureGaugeTestPanelViewModel).IsTappedIndicationWithinTolerance = Math.Abs(descDeviation) <= tolerance ? true : false;
                            }
                            else
                            {
                                (panel as ISO17025_DialPressureGaugeTestPanelViewModel).IsTappedIndicationWithinTolerance = Math.Abs(descDeviation) <= tolerance ? true : false;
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
                catch (Exception ex)
                {
                    if (ProgramStatus != TestProgramStatus.Finished && ProgramStatus != TestProgramStatus.Stopped && ProgramStatus != TestProgramStatus.Stopping)
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                }
            }
        }

        /// <summary>
        /// 自动识别仪表读数
        /// </summary>
        public void AutoReadUUTValue()
        {
            IsDisplayCameraPlayer = false;
            List<IInstrumentRecognizer> recognizers;
            List<UUTTestPanelViewModelBase> uutTestPanelVMs;
            if (IsGen2Recognizer)
            {
                recognizers = AutoReaderVmList.Select(t => t.Reader).ToList();
                uutTestPanelVMs = AutoReaderVmList.Select(t => t.UUTPanel).Where(t => t != null).ToList();
            }
            else
            {
                recognizers = UUTTestPanels.Select(t => t.ScanedCamera.CameraInstance).ToList();
                uutTestPanelVMs = UUTTestPanels.ToList();
                IsDisplayCameraPlayer = true;
            }

            // With tapping, each panel reads, taps and reads again on its own task, and the method
            // waits for all of them; without tapping, panels are read one after another as tapped
            // values.
            if (CalibrationProfile.IsTapping)
            {
                List<Task> taskList = new List<Task>();
                for (int i = 0; i < uutTestPanelVMs.Count; i++)
                {
                    UUTTestPanelViewModelBase uutTestPanelVM = uutTestPanelVMs[i];
                    ISO17025_DialPressureGaugeTestPanelViewModel testPanelVM = uutTestPanelVM as ISO17025_DialPressureGaugeTestPanelViewModel;
                    if (testPanelVM != null)
                    {
                        //敲击前后分别读取一个读数后计算平均数得到最终结果
                        taskList.Add(Task.Factory.StartNew(() => ReadingAndTapping(testPanelVM)));
                    }
                }
                Task.WaitAll(taskList.ToArray());
            }
            else
            {
                for (int i = 0; i < uutTestPanelVMs.Count; i++)
                {
                    (uutTestPanelVMs[i] as ISO17025_DialPressureGaugeTestPanelViewModel).AutoReadValue(CalibrationProfile.IsTapping, true);
                }
            }
        }

        /// <summary>
        /// Runs on a worker task per panel: the untapped reading must finish before tapping, and
        /// the configured delay in seconds separates the tap from the tapped reading.
        /// </summary>
        private void ReadingAndTapping(ISO17025_DialPressureGaugeTestPanelViewModel dialPressureGaugeTestPanelViewModel)
        {
            //读取未敲击值稳定
            dialPressureGaugeTestPanelViewModel.AutoReadValue(CalibrationProfile.IsTapping, false);
            //自动敲击
            dialPressureGaugeTestPanelViewModel.AutoTapping();
            //敲击后延时
            Thread.Sleep(TestConfiguration.IntegratedTapperProfile.ReadingDelay * 1000);
            //读取敲击值稳定
            dialPressureGaugeTestPanelViewModel.AutoReadValue(CalibrationProfile.IsTapping, true);
        }

        public override bool IsSupportAutoReader()
        {
            // This program always supports automatic reading.
            return true;
        }
        #endregion
    }
}
