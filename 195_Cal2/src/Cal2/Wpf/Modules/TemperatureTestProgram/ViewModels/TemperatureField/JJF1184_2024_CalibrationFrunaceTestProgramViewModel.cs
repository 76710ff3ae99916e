/*
 * Runs the furnace temperature-uniformity part of a calibration program. For each set point it
 * builds lists of axial and radial test positions from the task settings and reloads any readings
 * already stored in the device-under-test data. It then walks those positions in ascending and
 * descending strokes. InquireNextTestPoint picks the next pending position and blocks the calling
 * thread while a modal dialog lets the operator confirm or change it.
 * CalibrationCurrentUniformityTestPoint waits out a hold time, reads the fixed and moving
 * reference sensors and tags each reading with its stroke, and WriteCurrentSetPointDataToTestData
 * copies the readings into the stored test data. Shared state such as IsAscCalibration, the
 * selected direction and the current and next points ties these steps together, so InitCollectData
 * must run before the collection loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;

using Microsoft.Win32;

using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Threading;
using System.Text;

using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

using Cal2.Wpf.Modules.TemperatureCalBase;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;

using Cal2.Util;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Device.Base;
using Cal2.Device.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Helpers;
using System.Windows.Controls;

using Cal2.Wpf.Modules.TemperatureCalBase.Controls;
using Cal2.Wpf.Modules.TemperatureCalBase.Controls.TemperatureFieldTest.CalibratingFurnace;
using Cal2.MetrologyBase;

using Cal2.DomainModel;
using Cal2.DataAccess;
using Cal2.Wpf.Modules.TemperatureCalBase.CollectionData;
using Selbera.Domain;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.ViewModels.TemperatureField {
    /// <summary>
    /// MEF creates a new instance of this view model for each import (NonShared) and exports it
    /// under the given key.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2Temperature_CalibrationFurnace_JJF1184_2024_TestProgramVM")]
    public class JJF1184_2024_CalibrationFrunaceTestProgramViewModel : TemperatureFieldTestProgramViewModelBase {

        #region 构造
        #endregion

        #region 属性
        /// <summary>
        /// The value is the name of the collection method defined below.
        /// SinglePointCollectProcessMethodOfIndicator hands it out and StopAddChartPoint compares
        /// against it.
        /// </summary>
        public const string CALIBRATION_FURNACE_COLLECT_DATA_PROCESS = "JJF1184_CalibrationFurnaceCollectDataProcess";

        /// <summary>
        /// Direction committed for the point being measured (true means axial). It changes only
        /// when InitCollectData picks the first direction, or when the operator's choice in the
        /// dialog is accepted at the end of InquireNextTestPoint.
        /// </summary>
        private bool _IsCalibrateAxialPoint = true;

        /// <summary>
        /// Set true only here and cleared the first time InquireNextTestPoint enters the radial
        /// branch, so the forced start on the ascending stroke happens once per instance.
        /// </summary>
        private bool isFirstTimeIntoRadial = true;

        /// <summary>
        /// Name keys of the main view and the list view used with this view model.
        /// </summary>
        public override string View {
            get { return "Cal2UI_TemperatureTestProgram_JJF1184_2024CalibrationFurnace_TestProgramUserControl"; }
        }
        public override string ListView {
            get { return "Cal2UI_TemperatureTestProgram_JJF1184_2024CalibrationFurnace_TestProgramUserControl_ListView"; }
        }

        /// <summary>
        /// Test data type that the DUT panels carry; WriteCurrentSetPointDataToTestData and
        /// InitTestData cast the panel data to it.
        /// </summary>
        public override Type TestDataReflectionType {
            get { return typeof(JJF1184_2024_TestData); }
        }

        public override string SinglePointCollectProcessMethodOfIndicator {
            get { return CALIBRATION_FURNACE_COLLECT_DATA_PROCESS; }
        }

        /// <summary>
        /// True only while a run or a channel verification is active and the program status is the
        /// channel-verifying status; a null status gives false.
        /// </summary>
        public bool IsProgramCollectingDataStatus {
            get {
                return (IsRunning || IsVerifyingChannel) &&
                ProgramStatus != null && ProgramStatus.ID == TemperatureTestProgramStatus.ChannelVerifing.ID;
            }
        }

        /// <summary>
        /// Position list built once in InitCollectData. SetTestPoint marks the position under test,
        /// and Reset clears it when collection ends, is aborted or the calibration stops.
        /// </summary>
        private CalibratingFurnaceTestPointList _CalibratingFurnaceTestPointList;
        public CalibratingFurnaceTestPointList CalibratingFurnaceTestPointList {
            get {
                return this._CalibratingFurnaceTestPointList;
            }
            set {
                SetPropertyValue(ref this._CalibratingFurnaceTestPointList, value, () => CalibratingFurnaceTestPointList);
            }
        }

        /// <summary>
        /// Route text such as "A &gt;&gt; B &gt;&gt; C", rebuilt by
        /// SetCalibratingFurnaceTestDescription each time a point is accepted.
        /// </summary>
        private string _CalibratingFurnaceTestDescription;
        public string CalibratingFurnaceTestDescription {
            get {
                return this._CalibratingFurnaceTestDescription;
            }
            set {
                SetPropertyValue(ref this._CalibratingFurnaceTestDescription, value, () => CalibratingFurnaceTestDescription);
            }
        }

        /// <summary>
        /// Stroke summaries filled by SetStrokeTestPointsStr from the first and last display names
        /// of each list; the Desc strings hold the same two names in reverse order.
        /// </summary>
        private string _AxialAscTestPointsStr;
        public string AxialAscTestPointsStr {
            get {
                return this._AxialAscTestPointsStr;
            }
            set {
                SetPropertyValue(ref this._AxialAscTestPointsStr, value, () => AxialAscTestPointsStr);
            }
        }

        private string _AxialDescTestPointsStr;
        public string AxialDescTestPointsStr {
            get {
                return this._AxialDescTestPointsStr;
            }
            set {
                SetPropertyValue(ref this._AxialDescTestPointsStr, value, () => AxialDescTestPointsStr);
            }
        }

        private string _RadialAscTestPointsStr;
        public string RadialAscTestPointsStr {
            get {
                return this._RadialAscTestPointsStr;
            }
            set {
                SetPropertyValue(ref this._RadialAscTestPointsStr, value, () => RadialAscTestPointsStr);
            }
        }

        private string _RadialDescTestPointsStr;
        public string RadialDescTestPointsStr {
            get {
                return this._RadialDescTestPointsStr;
            }
            set {
                SetPropertyValue(ref this._RadialDescTestPointsStr, value, () => RadialDescTestPointsStr);
            }
        }

        /// <summary>
        /// Set when the operator agrees to measure a set point whose points all already have data.
        /// While it is set, InitTestData clears every IsCompleted flag so the points are measured
        /// again.
        /// </summary>
        private bool _IsRetest = false;
        public bool IsRetest {
            get {
                return this._IsRetest;
            }
            set {
                SetPropertyValue(ref this._IsRetest, value, () => IsRetest);
            }
        }

        public bool IsCalibrateAxialPoint {
            get {
                return this._IsCalibrateAxialPoint;
            }
            set {
                SetPropertyValue(ref this._IsCalibrateAxialPoint, value, () => IsCalibrateAxialPoint);
            }
        }

        private bool _IsSelectedCalibrateAxialPoint = true;
        /// <summary>
        /// Direction the operator has chosen in the uniformity dialog; it can differ from
        /// IsCalibrateAxialPoint until InquireNextTestPoint accepts it. While the dialog is open, a
        /// change recomputes the proposed next point for the new direction and refreshes the
        /// dialog; with the dialog closed the setter only stores the value.
        /// </summary>
        public bool IsSelectedCalibrateAxialPoint {
            get {
                return this._IsSelectedCalibrateAxialPoint;
            }
            set {
                SetPropertyValue(ref this._IsSelectedCalibrateAxialPoint, value, () => IsSelectedCalibrateAxialPoint);
                if(IsOpenUniformityTestModalDialog) {
                    if(value) {
                        // The ascending stroke is kept while the direction still has incomplete
                        // points. When all are complete the stroke becomes descending and the
                        // first point is proposed as a fallback. Otherwise the lowest incomplete
                        // AxialPoint is proposed: positions 0, 20, 40 with 0 done give 20.
                        var axialPoints = AxialUniformityTestData_Asc.Where(t => !t.IsCompleted);
                        if(axialPoints == null || axialPoints.Count() == 0)
                            IsAscCalibration = false;
                        else
                            IsAscCalibration = true;
                        if(axialPoints != null)
                            NextAxialUniformityTestPoint = axialPoints.OrderBy(t => t.AxialPoint).FirstOrDefault();
                        else {
                            NextAxialUniformityTestPoint = null;
                        }
                        if(NextAxialUniformityTestPoint == null) {
                            NextAxialUniformityTestPoint = AxialUniformityTestData_Asc.FirstOrDefault();
                        }
                    }
                    else {
                        var radialPoints = RadialUniformityTestData_Asc.Where(t => !t.IsCompleted);
                        if(radialPoints == null || radialPoints.Count() == 0)
                            IsAscCalibration = false;
                        else
                            IsAscCalibration = true;
                        // Radial points are all created with axial position 0, so ordering by
                        // AxialPoint ties every entry. Because OrderBy is stable, this leaves list
                        // order, and the first incomplete radial point in list order is proposed.
                        if(radialPoints != null)
                            NextRadialUniformityTestPoint = radialPoints.OrderBy(t => t.AxialPoint).FirstOrDefault();
                        else {
                            NextRadialUniformityTestPoint = null;
                        }
                        if(NextRadialUniformityTestPoint == null) {
                            NextRadialUniformityTestPoint = RadialUniformityTestData_Asc.FirstOrDefault();
                        }
                        // Rebinds the dialog's radial section to the full radial list so its
                        // points match the proposal.
                        NextRadialSectionTestData.UniformityTestData = RadialUniformityTestData_Asc;
                    }
                    // RadialUniformityTestData builds a new collection on every read, so these
                    // notifications make bindings fetch the current contents.
                    RaisePropertyChanged("AxialUniformityTestData");
                    RaisePropertyChanged("RadialUniformityTestData");
                    // Flipping the flag raises a change notification on every call, whatever its
                    // current value.
                    this.RefreshTestModalDialog = !this.RefreshTestModalDialog;
                }
            }
        }

        private ObservableCollection<CalibrationFurnaceUniformityTestData> _AxialUniformityTestData_Asc;
        /// <summary>
        /// Alias of AxialUniformityTestData_Asc with no notification of its own, so code that
        /// changes the list raises "AxialUniformityTestData" by hand.
        /// </summary>
        public ObservableCollection<CalibrationFurnaceUniformityTestData> AxialUniformityTestData {
            get {
                return AxialUniformityTestData_Asc;
            }
        }

        /// <summary>
        /// Returns a new one-element collection around NextRadialSectionTestData on every read; if
        /// that section is null, the collection holds a single null.
        /// </summary>
        public ObservableCollection<CalibrationFurnaceRadialSectionTestData> RadialUniformityTestData {
            get {
                return new ObservableCollection<CalibrationFurnaceRadialSectionTestData>() { NextRadialSectionTestData };
            }
        }

        /// <summary>
        /// Axial points built by InitCollectData. Both strokes are tracked on these same objects
        /// through AscCompleted and DescCompleted, so this one list is the working set for both
        /// directions.
        /// </summary>
        public ObservableCollection<CalibrationFurnaceUniformityTestData> AxialUniformityTestData_Asc {
            get {
                return this._AxialUniformityTestData_Asc;
            }
            set {
                SetPropertyValue(ref this._AxialUniformityTestData_Asc, value, () => AxialUniformityTestData_Asc);
            }
        }

        private ObservableCollection<CalibrationFurnaceUniformityTestData> _AxialUniformityTestData_Desc;
        public ObservableCollection<CalibrationFurnaceUniformityTestData> AxialUniformityTestData_Desc {
            get {
                return this._AxialUniformityTestData_Desc;
            }
            set {
                SetPropertyValue(ref this._AxialUniformityTestData_Desc, value, () => AxialUniformityTestData_Desc);
            }
        }

        /// <summary>
        /// Radial points built from the enabled radial settings; each has axial position 0 and is
        /// told apart by RadialPoint.
        /// </summary>
        private ObservableCollection<CalibrationFurnaceUniformityTestData> _RadialUniformityTestData_Asc;
        public ObservableCollection<CalibrationFurnaceUniformityTestData> RadialUniformityTestData_Asc {
            get {
                return this._RadialUniformityTestData_Asc;
            }
            set {
                SetPropertyValue(ref this._RadialUniformityTestData_Asc, value, () => RadialUniformityTestData_Asc);
            }
        }

        /// <summary>
        /// InitTestData reads this list to reload descending radial readings when the round-trip
        /// setting is on, and clears it with the others on a retest.
        /// </summary>
        private ObservableCollection<CalibrationFurnaceUniformityTestData> _RadialUniformityTestData_Desc;
        public ObservableCollection<CalibrationFurnaceUniformityTestData> RadialUniformityTestData_Desc {
            get {
                return this._RadialUniformityTestData_Desc;
            }
            set {
                SetPropertyValue(ref this._RadialUniformityTestData_Desc, value, () => RadialUniformityTestData_Desc);
            }
        }

        /// <summary>
        /// Point being measured, set at the end of InquireNextTestPoint.
        /// CalibrationCurrentUniformityTestPoint and WriteCurrentSetPointDataToTestData both act on
        /// it and return at once when it is null.
        /// </summary>
        private CalibrationFurnaceUniformityTestData _CurrentUniformityTestPoint;
        public CalibrationFurnaceUniformityTestData CurrentUniformityTestPoint {
            get {
                return this._CurrentUniformityTestPoint;
            }
            set {
                SetPropertyValue(ref this._CurrentUniformityTestPoint, value, () => CurrentUniformityTestPoint);
            }
        }

        /// <summary>
        /// Proposed next axial point shown in the dialog. Only one of the two proposals becomes
        /// CurrentUniformityTestPoint, according to the accepted direction.
        /// </summary>
        private CalibrationFurnaceUniformityTestData _NextAxialUniformityTestPoint;
        public CalibrationFurnaceUniformityTestData NextAxialUniformityTestPoint {
            get {
                return this._NextAxialUniformityTestPoint;
            }
            set {
                SetPropertyValue(ref this._NextAxialUniformityTestPoint, value, () => NextAxialUniformityTestPoint);
            }
        }
        private CalibrationFurnaceUniformityTestData _NextRadialUniformityTestPoint;
        public CalibrationFurnaceUniformityTestData NextRadialUniformityTestPoint {
            get {
                return this._NextRadialUniformityTestPoint;
            }
            set {
                SetPropertyValue(ref this._NextRadialUniformityTestPoint, value, () => NextRadialUniformityTestPoint);
            }
        }

        private CalibrationFurnaceRadialSectionTestData _NextRadialSectionTestData;
        public CalibrationFurnaceRadialSectionTestData NextRadialSectionTestData {
            get {
                return this._NextRadialSectionTestData;
            }
            set {
                SetPropertyValue(ref this._NextRadialSectionTestData, value, () => NextRadialSectionTestData);
                // While the dialog is open, choosing a section proposes its lowest RadialPoint
                // that is still incomplete. If the section is complete, or no point is pending,
                // its first point is proposed instead.
                if(IsOpenUniformityTestModalDialog && value != null) {
                    if(!value.IsCompleted) {
                        var points = value.UniformityTestData.Where(t => !t.IsCompleted);
                        if(points != null) {
                            NextRadialUniformityTestPoint = points.OrderBy(t => t.RadialPoint).FirstOrDefault();
                        }
                        else {
                            NextRadialUniformityTestPoint = null;
                        }
                        if(NextRadialUniformityTestPoint == null) {
                            NextRadialUniformityTestPoint = value.UniformityTestData.FirstOrDefault();
                        }
                    }
                    else {
                        NextRadialUniformityTestPoint = value.UniformityTestData.FirstOrDefault();
                    }
                }
            }
        }

        /// <summary>
        /// The value has no meaning on its own; SwitchTestSequence and the direction setter flip it
        /// to send a refresh notification.
        /// </summary>
        private bool _RefreshTestModalDialog;
        public bool RefreshTestModalDialog {
            get {
                return this._RefreshTestModalDialog;
            }
            set {
                SetPropertyValue(ref this._RefreshTestModalDialog, value, () => RefreshTestModalDialog);
            }
        }
        /// <summary>
        /// Read after the dialog closes. When it is set, InquireNextTestPoint ends the point with
        /// HealingErrorDatum instead of measuring it; this class only reads it.
        /// </summary>
        private bool _IsStopCurrentCalibration = false;
        public bool IsStopCurrentCalibration {
            get {
                return this._IsStopCurrentCalibration;
            }
            set {
                SetPropertyValue(ref this._IsStopCurrentCalibration, value, () => IsStopCurrentCalibration);
            }
        }

        /// <summary>
        /// Last reading of standard sensor 1, the fixed reference. A reading with an empty
        /// electrical value is not stored on the current point.
        /// </summary>
        private CollectionDataBase _FixedReferenceData;
        public CollectionDataBase FixedReferenceData {
            get {
                return this._FixedReferenceData;
            }
            set {
                SetPropertyValue(ref this._FixedReferenceData, value, () => FixedReferenceData);
            }
        }

        /// <summary>
        /// Last reading of standard sensor 2, the moving reference; it is kept on the current point
        /// under the same rule as the fixed reading.
        /// </summary>
        private CollectionDataBase _MoveReferenceData;
        public CollectionDataBase MoveReferenceData {
            get {
                return this._MoveReferenceData;
            }
            set {
                SetPropertyValue(ref this._MoveReferenceData, value, () => MoveReferenceData);
            }
        }

        /// <summary>
        /// Visible only while the hold time is being extended because the controller was unstable
        /// (TimeCount &gt; 0). It is collapsed again when a point's collection ends.
        /// </summary>
        private Visibility _ShowCurrentFluctuation = Visibility.Collapsed;
        public Visibility ShowCurrentFluctuation {
            get {
                return this._ShowCurrentFluctuation;
            }
            set {
                SetPropertyValue(ref this._ShowCurrentFluctuation, value, () => ShowCurrentFluctuation);
            }
        }

        /// <summary>
        /// Number of times the hold timer was restarted because the controller was not stable; zero
        /// means there has been no extension.
        /// </summary>
        private int _TimeCount;
        public int TimeCount {
            get {
                return this._TimeCount;
            }
            set {
                SetPropertyValue(ref this._TimeCount, value, () => TimeCount);
            }
        }
        #endregion

        #region 方法
        #region 重写

        /// <summary>
        /// Builds the point lists for a new set point on the UI thread and then reloads the stored
        /// readings. Axial points come from the enabled axial settings by position, and radial
        /// points from the enabled radial settings by name.
        /// </summary>
        public override void InitCollectData(GeneralTemperatureTaskCalPointInfo point) {
            DispatcherInvoke(new Action(() => {
                this.TemperatureFieldTestStatus = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_WAIT_FOR_TEMP_CONTROL");
                this.TemperatureFieldTestTimeSpan = TimeSpan.Zero;
                this.TemperatureFieldTestDuration = TimeSpan.Zero;
                var maxDecimalDigits = StdTestPanelList.Max(t => t.DecimalDigits);
                var maxDecimalDigits_T = StdTestPanelList.Max(t => t.DecimalDigits_T);
                // Every set point starts on the ascending stroke.
                IsAscCalibration = true;
                // A list is rebuilt only when its test type is enabled; otherwise the previous
                // list stays as it was.
                if(CalibrationTask.CalSetting.IsEnableAxialTemperatureFieldTest) {
                    AxialUniformityTestData_Asc = new ObservableCollection<CalibrationFurnaceUniformityTestData>();
                    foreach(var item in this.CalibrationTask.CalSetting.AxialTemperatureFieldTestPoints) {
                        if(!item.IsEnable) continue;
                        AxialUniformityTestData_Asc.Add(new CalibrationFurnaceUniformityTestData(item.Position, default(RadialTestPoint), this) {
                            IsJJF1184_2024 = true
                        });
                    }
                }
                if(CalibrationTask.CalSetting.IsEnableRadialTemperatureFieldTest) {
                    // Section index 0 holds every radial point, so there is a single radial
                    // section per set point.
                    NextRadialSectionTestData = new CalibrationFurnaceRadialSectionTestData(0, this);
                    RadialUniformityTestData_Asc = new ObservableCollection<CalibrationFurnaceUniformityTestData>();
                    foreach(var item in this.CalibrationTask.CalSetting.RadialTemperatureFieldTestPoints) {
                        if(!item.IsEnable) continue;
                        // Each enabled radial setting's Name must match a RadialTestPoint member
                        // name, or Enum.Parse throws.
                        RadialUniformityTestData_Asc.Add(new CalibrationFurnaceUniformityTestData(0, (RadialTestPoint)Enum.Parse(typeof(RadialTestPoint), item.Name), this) {
                            IsJJF1184_2024 = true
                        });
                    }
                    NextRadialSectionTestData.UniformityTestData = RadialUniformityTestData_Asc;
                }
                // Axial goes first whenever it has an enabled point; radial is chosen only when
                // axial has none. If neither has one, both direction flags keep their earlier
                // values.
                if(CalibrationTask.CalSetting.IsEnableAxialTemperatureFieldTest && CalibrationTask.CalSetting.AxialTemperatureFieldTestPoints != null && CalibrationTask.CalSetting.AxialTemperatureFieldTestPoints.Any(t => t.IsEnable)) {
                    IsSelectedCalibrateAxialPoint = IsCalibrateAxialPoint = true;
                } else if(CalibrationTask.CalSetting.IsEnableRadialTemperatureFieldTest && CalibrationTask.CalSetting.RadialTemperatureFieldTestPoints != null && CalibrationTask.CalSetting.RadialTemperatureFieldTestPoints.Any(t => t.IsEnable)) {
                    IsSelectedCalibrateAxialPoint = IsCalibrateAxialPoint = false;
                }
                // Built only once per instance, and only from the radial settings, so later set
                // points reuse the same list.
                if(this.CalibratingFurnaceTestPointList == null) {
                    CalibratingFurnaceTestPointList = new CalibratingFurnaceTestPointList();
                    CalibratingFurnaceTestPointList.CalibratingFurnacePoints.Clear();
                    foreach(var item in this.CalibrationTask.CalSetting.RadialTemperatureFieldTestPoints) {
                        if(!item.IsEnable) continue;
                        var v = new CalibratingFurnacePoint((RadialTestPoint)Enum.Parse(typeof(RadialTestPoint), item.Name));
                        CalibratingFurnaceTestPointList.CalibratingFurnacePoints.Add(v);
                    }
                    RaisePropertyChanged("CalibratingFurnaceTestPointList");
                }
                // Runs last so the stored readings land on the newly built point objects.
                InitTestData();
            }));
        }

        /// <summary>
        /// Returns true to stop plotting chart points: during error recovery or a manual-reset
        /// prompt, and, for this collection method, once the hold timer has run out during either
        /// stroke-collect process.
        /// </summary>
        public override bool StopAddChartPoint() {
            if(this.CurrentPointCalibrateProcess == SetPointCalibrateProcess.HealingErrorDatum ||
                this.CurrentPointCalibrateProcess == SetPointCalibrateProcess.ShowInfoForManualReset)
                return true;
            else if(SinglePointCollectProcessMethodOfIndicator == CALIBRATION_FURNACE_COLLECT_DATA_PROCESS &&
                IsTemperatureFieldTestTimerFull &&
                (CurrentPointCalibrateProcess == SetPointCalibrateProcess.Stroke1Adjust2Collect ||
                CurrentPointCalibrateProcess == SetPointCalibrateProcess.Stroke2Adjust3Collect))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Delegates to IndicatorPointCalibrationProcess with the same point.
        /// </summary>
        public SetPointCalibrationReturnType ThermostaticBathCalibrationProcess(GeneralTemperatureTaskCalPointInfo point) {
            return IndicatorPointCalibrationProcess(point);
        }

        /// <summary>
        /// Prepares a set point before calibration and returns false to skip it. When stored data
        /// already completes every axial and radial point, the operator is asked whether to measure
        /// again.
        /// </summary>
        public override bool BeforeCalibratingSetPoint() {
            // A retest applies to one set point only; data already loaded with it is loaded again.
            if(IsRetest) {
                IsRetest = false;
                InitTestData();
            }
            // If the base check fails, the set point is skipped before any data is loaded.
            if(!base.BeforeCalibratingSetPoint())
                return false;
            // Both checks return true for a disabled test type, so with axial and radial both
            // disabled this question is asked for every set point.
            if(IsAxialCompleted() && IsRadialCompleted()) {
                var result = MessageBoxResult.OK;
                DispatcherInvoke(new Action(() => {
                    result = ShowModalQuestion(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_AXIAL_RADIALTEMPERATUREFIELD_TEST"));
                }));
                // No or Cancel skip the point through HealingErrorDatum; any other answer marks
                // the point for a retest.
                if(result == MessageBoxResult.No || result == MessageBoxResult.Cancel) {
                    this.CurrentPointCalibrateProcess = SetPointCalibrateProcess.HealingErrorDatum;
                    return false;
                }
                else {
                    IsRetest = true;
                }
            }
            // With IsRetest set, this reload also clears IsCompleted on every point, so all of
            // them are measured again.
            InitTestData();
            // Marks the position of the point measured last, if there is one, before collection
            // starts.
            if(CurrentUniformityTestPoint != null)
                CalibratingFurnaceTestPointList.SetTestPoint(CurrentUniformityTestPoint.AxialPoint, CurrentUniformityTestPoint.RadialPoint);
            return true;
        }

        /// <summary>
        /// Collection method named by CALIBRATION_FURNACE_COLLECT_DATA_PROCESS. It loops: ask for
        /// the next point, measure it, and save it unless the task stopped or the operator switched
        /// points. The loop ends when InquireNextTestPoint returns false. point.IsFinished is then
        /// set whichever way that happened, including a stopped task.
        /// </summary>
        public void JJF1184_CalibrationFurnaceCollectDataProcess(GeneralTemperatureTaskCalPointInfo point) {
            try {
                CollectDataButtonVisibility = System.Windows.Visibility.Collapsed;
                TemperatureFieldTestButtonVisibility = System.Windows.Visibility.Visible;

                SetCurrentCalibrationItemText(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_UNIFORMITY_TEST"));
                // Starts the data collector with the control fluctuation limit and a fluctuation
                // window given in minutes. Its actual fluctuation is displayed while the hold is
                // being extended.
                BeginDataCollector(this.CurrentCalibrationParameter.ControlFluctuationLimits.Value, TimeSpan.FromMinutes(this.CurrentCalibrationParameter.FluctuateMinutes));
                while(true) {
                    if(!InquireNextTestPoint())
                        break;
                    CalibrationCurrentUniformityTestPoint();
                    #region 判断继续执行任务程序
                    // A switched point is not saved; the loop goes back to InquireNextTestPoint,
                    // which offers a point again.
                    if(IsContinueRunningTask() &&
                        !IsSwitchTetsPoint) {
                        SaveCurrentPointData();
                        RefreshCalTaskStatus();
                    }
                    #endregion
                }
                // Clean-up leaves the next set point on the ascending stroke with the test button
                // hidden.
                CalibratingFurnaceTestPointList.Reset();
                this.IsAscCalibration = true;
                this.TemperatureFieldTestButtonVisibility = System.Windows.Visibility.Collapsed;
                this.TemperatureFieldTestStatus = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TEST_COMPLETION");
                point.IsFinished = true;
            }
            catch(ThreadAbortException ex) {
                // On a thread abort the position marker is cleared before the exception is passed
                // on.
                CalibratingFurnaceTestPointList.Reset();
                throw ex;
            }
        }
        /// <summary>
        /// Chooses the next point and waits for the operator to confirm it. It returns true with
        /// CurrentUniformityTestPoint set. It returns false when the task stops, when all points
        /// are complete (the set point is then marked finished), or when the operator stops the
        /// point.
        /// </summary>
        public bool InquireNextTestPoint() {
            // Starts from the committed direction and clears any earlier switch request.
            IsSelectedCalibrateAxialPoint = IsCalibrateAxialPoint;
            IsSwitchTetsPoint = false;
            while(true) {
                // Stop and full completion are checked again on every pass of this loop.
                if(!IsContinueRunningTask()) return false;
                else if(IsAxialCompleted() && IsRadialCompleted()) {
                    this.CurrentSetPoint.IsFinished = true;
                    CurrentPointCalibrateProcess = SetPointCalibrateProcess.HealingErrorDatum;
                    return false;
                }
                else if(IsSelectedCalibrateAxialPoint) {
                    // Ascending stroke: the lowest AxialPoint whose ascending reading is missing,
                    // so positions 0, 20, 40 with 0 done give 20. When none remain, the stroke
                    // flips to descending in the same pass, and the direction moves to radial if
                    // all axial points are complete.
                    if(IsAscCalibration) {
                        var axialPoints = AxialUniformityTestData_Asc.Where(t => !t.AscCompleted);
                        if(axialPoints != null && axialPoints.Count() > 0) {
                            NextAxialUniformityTestPoint = axialPoints.OrderBy(t => t.AxialPoint).FirstOrDefault();
                        }
                        else {
                            NextAxialUniformityTestPoint = null;
                            if(IsAxialCompleted())
                                IsSelectedCalibrateAxialPoint = false;
                            IsAscCalibration = false;
                        }
                    }
                    // Descending stroke: the highest AxialPoint whose descending reading is
                    // missing, so with 40 done this gives 20. When none remain, the stroke flips
                    // back to ascending for the next pass.
                    if(!IsAscCalibration) {
                        var axialPoints = AxialUniformityTestData_Asc.Where(t => !t.DescCompleted);
                        if(axialPoints != null && axialPoints.Count() > 0) {
                            NextAxialUniformityTestPoint = axialPoints.OrderByDescending(t => t.AxialPoint).FirstOrDefault();
                        }
                        else {
                            NextAxialUniformityTestPoint = null;
                            if(IsAxialCompleted())
                                IsSelectedCalibrateAxialPoint = false;
                            IsAscCalibration = true;
                        }
                    }
                    // If no point was found, ReopenIncompleteStrokes clears the stroke flags of
                    // incomplete points, but only when each of them has both strokes. Either way
                    // the loop runs again with the flipped stroke.
                    if(NextAxialUniformityTestPoint != null) {
                        break;
                    }
                    else {
                        ReopenIncompleteStrokes(AxialUniformityTestData_Asc);
                    }
                }
                else {
                    // With radial testing disabled, the direction goes back to axial and the
                    // search ends with whatever axial proposal is set.
                    if(!CalibrationTask.CalSetting.IsEnableRadialTemperatureFieldTest) {
                        IsSelectedCalibrateAxialPoint = true;
                        break;
                    }
                    // The first entry into radial begins on the ascending stroke, whatever stroke
                    // axial ended on.
                    if(isFirstTimeIntoRadial) {
                        isFirstTimeIntoRadial = false;
                        this.IsAscCalibration = true;
                    }
                    // Radial strokes mirror the axial ones, ordered by RadialPoint, and rebind the
                    // radial section to the full radial list for display.
                    if(IsAscCalibration) {
                        var radialPoints = RadialUniformityTestData_Asc.Where(t => !t.AscCompleted);
                        if(radialPoints != null && radialPoints.Count() > 0) {
                            NextRadialUniformityTestPoint = radialPoints.OrderBy(t => t.RadialPoint).FirstOrDefault();
                            NextRadialSectionTestData.UniformityTestData = RadialUniformityTestData_Asc;
                        }
                        else {
                            NextRadialUniformityTestPoint = null;
                            IsAscCalibration = false;
                        }
                    }
                    if(!IsAscCalibration) {
                        var radialPoints = RadialUniformityTestData_Asc.Where(t => !t.DescCompleted);
                        if(radialPoints != null && radialPoints.Count() > 0) {
                            NextRadialUniformityTestPoint = radialPoints.OrderByDescending(t => t.RadialPoint).FirstOrDefault();
                            NextRadialSectionTestData.UniformityTestData = RadialUniformityTestData_Asc;
                        }
                        else {
                            NextRadialUniformityTestPoint = null;
                            IsAscCalibration = true;
                        }
                    }
                    if(NextRadialUniformityTestPoint != null) {
                        break;
                    }
                    else {
                        // Reopens radial strokes where possible. Once every radial point is
                        // complete, the direction moves to axial only while axial still has
                        // incomplete points; otherwise the completion check at the top ends the
                        // loop.
                        ReopenIncompleteStrokes(RadialUniformityTestData_Asc);
                        if(IsRadialCompleted())
                            IsSelectedCalibrateAxialPoint = !IsAxialCompleted();
                    }
                }
            }
            // Notifies bindings so the dialog shows the current completion state before it opens.
            RaisePropertyChanged("AxialUniformityTestData");
            RaisePropertyChanged("RadialUniformityTestData");
            if(NextAxialUniformityTestPoint == null && NextRadialUniformityTestPoint == null)
                return false;
            else {
                // Blocks this thread while the dialog is open, polling every 200 ms. The flag is
                // cleared elsewhere, for example in OnStoppingCalibration, or here when the task
                // stops.
                IsOpenUniformityTestModalDialog = true;
                while(IsOpenUniformityTestModalDialog) {
                    System.Threading.Thread.Sleep(200);
                    if(!IsContinueRunningTask())
                        IsOpenUniformityTestModalDialog = false;
                }
                if(IsStopCurrentCalibration) {
                    CurrentPointCalibrateProcess = SetPointCalibrateProcess.HealingErrorDatum;
                    return false;
                }
                else {
                    // Accepts the operator's direction and takes the matching proposal as the
                    // point to measure.
                    IsCalibrateAxialPoint = IsSelectedCalibrateAxialPoint;
                    CurrentUniformityTestPoint = IsCalibrateAxialPoint ? NextAxialUniformityTestPoint : NextRadialUniformityTestPoint;
                    SetCalibratingFurnaceTestDescription();
                    return true;
                }
            }
        }

        /// <summary>
        /// Returns true when axial testing is disabled. Otherwise it returns true only if every
        /// axial point is complete, which All also reports for an empty list.
        /// </summary>
        public bool IsAxialCompleted() {
            var result = true;
            if(CalibrationTask.CalSetting.IsEnableAxialTemperatureFieldTest) {
                result = AxialUniformityTestData_Asc.All(t => t.IsCompleted);
            }
            return result;
        }
        /// <summary>
        /// Same rule for radial points: true when radial testing is disabled or every radial point
        /// is complete.
        /// </summary>
        public bool IsRadialCompleted() {
            var result = true;
            if(CalibrationTask.CalSetting.IsEnableRadialTemperatureFieldTest) {
                result = RadialUniformityTestData_Asc.All(t => t.IsCompleted);
            }
            return result;
        }

        private void ReopenIncompleteStrokes(ObservableCollection<CalibrationFurnaceUniformityTestData> points) {
            // When every incomplete point has used both strokes, its strokes are offered again.
            if(points == null || !points.All(t => t.IsCompleted || (t.AscCompleted && t.DescCompleted)))
                return;
            // Only incomplete points are touched; completed points keep their stroke flags. For
            // example, with A complete and B having both strokes but invalid data, B's flags are
            // cleared so both strokes pick it again.
            foreach(var item in points.Where(t => !t.IsCompleted)) {
                item.AscCompleted = false;
                item.DescCompleted = false;
            }
        }

        /// <summary>
        /// Measures CurrentUniformityTestPoint in the current stroke. It waits a hold time after
        /// the displacement, extends it while the controller is unstable, then reads both reference
        /// sensors once and decides whether the point is complete. The last point of its list is
        /// read again at once for the descending stroke when its ascending data is not yet valid.
        /// </summary>
        public void CalibrationCurrentUniformityTestPoint() {
            if(CurrentUniformityTestPoint == null) return;
            CalibratingFurnaceTestPointList.SetTestPoint(CurrentUniformityTestPoint.AxialPoint, CurrentUniformityTestPoint.RadialPoint);

            CurrentUniformityTestPoint.IsAxial = IsCalibrateAxialPoint;
            TemperatureFieldTestStatus = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_POST_MOVING_THERMOSTATIC_BATH_BALANCE");
            if(!CurrentUniformityTestPoint.IsInitialized) CurrentUniformityTestPoint.Initialize();
            // Starts one day in the past so the first collection reads the external cold-junction
            // temperature at once; after that, reads are at least 30 s apart.
            var dt = DateTime.Now.AddDays(-1);
            TimeCount = 0;
            // Hold time in minutes after the displacement; a setting of 15 gives a 15-minute timer
            // before the first reading.
            TemperatureFieldTestDuration = TimeSpan.FromMinutes(this.CurrentCalibrationParameter.HoldingTimeAfterTheDisplacement);
            StartTemperatureFieldTestTimer();
            // Readings are tagged 1 for the ascending stroke and 2 for the descending one, so both
            // strokes share the point's data collections.
            var collectionIndex = IsAscCalibration ? 1 : 2;
            try {
                // The flag stays set for the whole collection and is cleared in finally, even when
                // the thread is aborted.
                this.isAppliedChannelReadingDelay = true;
                while(true) {
                    if(!IsContinueRunningTask() ||
                        IsSwitchTetsPoint) {
                        break;
                    }
                    // When the timer runs out outside developer mode and outside
                    // Stroke2Adjust3Collect, an unstable controller restarts the timer and counts
                    // the extension, and a stable one clears the count.
                    if(IsTemperatureFieldTestTimerFull) {
                        if(TemperatureCalTaskManager.Instance.IsDeveloperMode ||
                            this.CurrentPointCalibrateProcess == SetPointCalibrateProcess.Stroke2Adjust3Collect) {
                        }
                        else {
                            if(!IsStableOfTemperatureController) {
                                StartTemperatureFieldTestTimer();
                                TimeCount++;
                            }
                            else {
                                if(TimeCount != 0)
                                    TimeCount = 0;
                            }
                        }
                    }
                    // While the hold is extended and the controller is unstable, the collector's
                    // actual fluctuation, rounded to three places, is shown with the set point
                    // unit.
                    if(TimeCount > 0) {
                        if(!IsStableOfTemperatureController) {
                            if(ShowCurrentFluctuation != Visibility.Visible)
                                ShowCurrentFluctuation = Visibility.Visible;
                            CurrentFluctuation = dataCollector.ActualFluctuateValue.Round(3) + CurrentSetPoint.Unit;
                        }
                        else {
                            if(ShowCurrentFluctuation != Visibility.Collapsed)
                                ShowCurrentFluctuation = Visibility.Collapsed;
                        }
                    }
                    // Collection step: waits until no standard reading is in progress, then reads
                    // sensor 1 and sensor 2 in turn.
                    if(IsTemperatureFieldTestTimerFull) {
                        TemperatureFieldTestStatus = LanguageHelper.Instance.GetString("LANG_DOMAIN_TESTPROGRAMSTATUS_COLLECTINGDATA");
                        do {
                            Thread.Sleep(10);
                        } while(isReadingStandardTemperature);
                        if(CoolTestDataPanel.IsNeedConfigChannel)
                            if((DateTime.Now - dt).TotalSeconds > 30) {
                                ReadExternalCJCTemperature();
                                dt = DateTime.Now;
                            }
                        // An existing entry for this stroke is flagged as collecting during the
                        // read. If the read returns no electrical value, the flag is cleared again
                        // and nothing is added.
                        var fixedPointData = CurrentUniformityTestPoint.FixedPointData.FirstOrDefault(t => t.CollectionIndex == collectionIndex);
                        if(fixedPointData != null) fixedPointData.IsCollecting = true;
                        FixedReferenceData = ReadStandardTemperatureSensor(1);
                        // The point's collection is changed through DispatcherInvoke, not on this
                        // thread.
                        DispatcherInvoke(new Action(() => {
                            if(FixedReferenceData != null && FixedReferenceData.ElectricalValue != null &&
                                !FixedReferenceData.ElectricalValue.IsEmpty()) {
                                FixedReferenceData.CollectionIndex = collectionIndex;
                                CurrentUniformityTestPoint.FixedPointData.Add(FixedReferenceData);
                            }
                            else if(fixedPointData != null) {
                                fixedPointData.IsCollecting = false;
                            }
                        }));
                        var movePointData = CurrentUniformityTestPoint.MovePointData.FirstOrDefault(t => t.CollectionIndex == collectionIndex);
                        if(movePointData != null) movePointData.IsCollecting = true;
                        MoveReferenceData = ReadStandardTemperatureSensor(2);
                        DispatcherInvoke(new Action(() => {
                            if(MoveReferenceData != null && MoveReferenceData.ElectricalValue != null &&
                                !MoveReferenceData.ElectricalValue.IsEmpty()) {
                                MoveReferenceData.CollectionIndex = collectionIndex;
                                CurrentUniformityTestPoint.MovePointData.Add(MoveReferenceData);
                            }
                            else if(movePointData != null) {
                                movePointData.IsCollecting = false;
                            }
                        }));
                        // The stroke counts as done after one read even if a sensor returned
                        // nothing; validity is judged next.
                        if(IsAscCalibration)
                            CurrentUniformityTestPoint.AscCompleted = true;
                        else
                            CurrentUniformityTestPoint.DescCompleted = true;
                        // The point is complete only when IsValidData accepts the collected data;
                        // Calculate then runs and this point ends.
                        CurrentUniformityTestPoint.IsCompleted = CurrentUniformityTestPoint.IsValidData();
                        if(CurrentUniformityTestPoint.IsCompleted) {
                            CurrentUniformityTestPoint.Calculate();
                            break;
                        }
                        else {
                            // Ascending and still incomplete: if this is the last point of the
                            // active list, it is read again for the descending stroke on the next
                            // pass, with index 2 and no timer restart here. Any other point ends
                            // now and is offered again later.
                            if(IsAscCalibration) {
                                var IsThisTime = false;
                                if(IsCalibrateAxialPoint)
                                    IsThisTime = CurrentUniformityTestPoint == AxialUniformityTestData_Asc.Last();
                                else
                                    IsThisTime = CurrentUniformityTestPoint == RadialUniformityTestData_Asc.Last();
                                if(IsThisTime) {
                                    collectionIndex = 2;
                                    IsAscCalibration = false;
                                    continue;
                                }
                            }
                            break;
                        }
                    }
                    // Between checks it sleeps 2 s in 200 ms steps, leaving early on stop or
                    // switch; the outer check then ends the loop.
                    for(int i = 0; i < 10; i++) {
                        Thread.Sleep(200);
                        if(!IsContinueRunningTask() ||
                            IsSwitchTetsPoint) {
                            break;
                        }
                    }
                }
            }
            finally {
                // Restores the display state whichever way the loop ended.
                this.isAppliedChannelReadingDelay = false;
                this.TimeCount = 0;
                this.ShowCurrentFluctuation = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// 设置当前炉温均匀性测试点的提示文本
        /// </summary>
        public void SetCalibratingFurnaceTestDescription() {
            // Names follow list order, not position order, and the descending stroke reverses
            // them: A, B, C gives "A >> B >> C" ascending and "C >> B >> A" descending.
            List<string> testPointDisplays = new List<string>();
            if(IsCalibrateAxialPoint)
                AxialUniformityTestData_Asc.ToList().ForEach(t => {
                    testPointDisplays.Add(t.DisplayName);
                });
            else
                RadialUniformityTestData_Asc.ToList().ForEach(t => {
                    testPointDisplays.Add(t.DisplayName);
                });
            if(!IsAscCalibration) testPointDisplays.Reverse();
            CalibratingFurnaceTestDescription = string.Join(" >> ", testPointDisplays);
        }
        /// <summary>
        /// 设置往返测试点字符串
        /// </summary>
        public void SetStrokeTestPointsStr() {
            // Only the first and last names are used, and swapped format indexes produce the
            // reverse text: A..C gives "A >> C" and "C >> A". A one-point list gives "A >> A", and
            // a null or empty list leaves the old strings.
            if(AxialUniformityTestData_Asc != null && AxialUniformityTestData_Asc.Count > 0) {
                var firstPoint = AxialUniformityTestData_Asc.First().DisplayName;
                var lastPoint = AxialUniformityTestData_Asc.Last().DisplayName;
                AxialAscTestPointsStr = string.Format("{0} >> {1}", firstPoint, lastPoint);
                AxialDescTestPointsStr = string.Format("{1} >> {0}", firstPoint, lastPoint);
            }
            if(RadialUniformityTestData_Asc != null && RadialUniformityTestData_Asc.Count > 0) {
                var firstPoint = RadialUniformityTestData_Asc.First().DisplayName;
                var lastPoint = RadialUniformityTestData_Asc.Last().DisplayName;
                RadialAscTestPointsStr = string.Format("{0} >> {1}", firstPoint, lastPoint);
                RadialDescTestPointsStr = string.Format("{1} >> {0}", firstPoint, lastPoint);
            }
        }

        /// <summary>
        /// Stores the current point's readings in the DUT test data for the current set point, then
        /// updates the record. Nothing is written during error recovery, without a current point,
        /// or when the data is not JJF1184_2024_TestData.
        /// </summary>
        public override void WriteCurrentSetPointDataToTestData(TemperatureDUTTestPanel dutPanel, TestDataType dataType) {
            if(CurrentPointCalibrateProcess == SetPointCalibrateProcess.HealingErrorDatum ||
                CurrentUniformityTestPoint == null)
                return;
            var currentData = dutPanel.TestData as JJF1184_2024_TestData;
            if(currentData == null) return;
            var spData = currentData.TestItemOfCalibrationFurnace.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
            // A missing set point entry is created by syncing the item with the task profile and
            // then looked up once more; if it is still missing, nothing is written.
            if(spData == null) {
                currentData.TestItemOfCalibrationFurnace.SyncCalibrationItemProfile(dutPanel.CalTask.CalProfile);
                spData = currentData.TestItemOfCalibrationFurnace.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
            }
            if(spData == null)
                return;
            // The first two standard panels supply Reference and Reference2; a missing panel
            // leaves its field unchanged.
            if(StdTestPanelList != null) {
                if(StdTestPanelList.Count > 0)
                    spData.Reference = StdTestPanelList[0].Reference;
                if(StdTestPanelList.Count > 1)
                    spData.Reference2 = StdTestPanelList[1].Reference;
            }
            spData.EReference = ElectricalReference;
            // Axial entries are matched by AxialTestPoint and radial ones by RadialTestPoint.
            // Either way the data goes into AscSetPointData, since both strokes' readings sit in
            // the same point collections, told apart by collection index.
            if(IsCalibrateAxialPoint) {
                if(spData.AxialSetPointDatas == null) return;
                var axialPointData = spData.AxialSetPointDatas.FirstOrDefault(t => t.AxialTestPoint == CurrentUniformityTestPoint.AxialPoint);
                if(axialPointData == null) return;
                WriteCurrentTestPointDataToSetPointData(axialPointData.AscSetPointData);
            }
            else {
                if(spData.RadialSetPointDatas == null) return;
                var radialSetPointData = spData.RadialSetPointDatas.FirstOrDefault(t => t.RadialTestPoint == CurrentUniformityTestPoint.RadialPoint);
                if(radialSetPointData == null) return;
                WriteCurrentTestPointDataToSetPointData(radialSetPointData.AscSetPointData);
            }
            // Reached only when the matching entry was found and written.
            dutPanel.SetCalRecordData(dataType);
        }

        /// <summary>
        /// Copies readings index by index into Ref1 (fixed) and Ref2 (moving); the target arrays
        /// must be at least DataCount long. Thermocouple readings also carry their original
        /// electrical value and cold-end temperature.
        /// </summary>
        private void WriteCurrentTestPointDataToSetPointData(JJF1184_2024_CalibrationFurnacePositionSetPointData spData) {
            if(CurrentUniformityTestPoint == null || spData == null) return;
            if(CurrentUniformityTestPoint.FixedPointData != null && spData.Ref1 != null) {
                for(int i = 0; i < CurrentUniformityTestPoint.FixedPointData.DataCount; i++) {
                    spData.Ref1.RefData[i].Value = CurrentUniformityTestPoint.FixedPointData[i].ElectricalValue.Value;
                    spData.Ref1.RefData_T[i].Value = CurrentUniformityTestPoint.FixedPointData[i].TemperatureValue.Value;
                    var t = CurrentUniformityTestPoint.FixedPointData[i] as CollectionDataTC;
                    if(t == null) continue;
                    spData.Ref1.ElectricityData[i].Value = t.OriginalElectricalValue.Value;
                    spData.Ref1.CoolEndData[i].Value = t.CoolTempValue.Value;
                }
            }
            if(CurrentUniformityTestPoint.MovePointData != null && spData.Ref2 != null) {
                for(int i = 0; i < CurrentUniformityTestPoint.MovePointData.DataCount; i++) {
                    spData.Ref2.RefData[i].Value = CurrentUniformityTestPoint.MovePointData[i].ElectricalValue.Value;
                    spData.Ref2.RefData_T[i].Value = CurrentUniformityTestPoint.MovePointData[i].TemperatureValue.Value;
                    var t = CurrentUniformityTestPoint.MovePointData[i] as CollectionDataTC;
                    if(t == null) continue;
                    spData.Ref2.ElectricityData[i].Value = t.OriginalElectricalValue.Value;
                    spData.Ref2.CoolEndData[i].Value = t.CoolTempValue.Value;
                }
            }
        }
        /// <summary>
        /// 从测试数据中提取数据到页面
        /// </summary>
        public void InitTestData() {
            // Loads the stored readings for the current set point into the point objects and
            // recomputes completion. It needs CurrentSetPoint and the point lists built by
            // InitCollectData.
            var unit = CurrentSetPoint.Unit;
            var dutPanel = DUTTestPanelList.FirstOrDefault();
            if(dutPanel == null) return;
            var data = dutPanel.TestData as JJF1184_2024_TestData;
            var outputUnit = CalibrationTask.OutputSingalUnit;
            var spData = data.TestItemOfCalibrationFurnace.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
            if(spData == null) return;
            var axialIsCompleted = false;
            var radialIsCompleted = false;
            if(CalibrationTask.CalSetting.IsEnableAxialTemperatureFieldTest && spData.AxialSetPointDatas != null) {
                foreach(var item in spData.AxialSetPointDatas) {
                    // Axial entries are matched by display name and radial ones by RadialPoint.
                    // Entries with no matching point, or with invalid ascending data, are skipped.
                    var axialData = AxialUniformityTestData_Asc.FirstOrDefault(t => t.DisplayName == item.AxialTestPointDisplay);
                    if(axialData == null) continue;
                    if(!item.AscSetPointData.ValidData()) {
                        continue;
                    }
                    // Digit counts come from Ref1 and apply to both sensors.
                    SetDataDecimalDigits(axialData, item.AscSetPointData.Ref1.DecimalDigits, item.AscSetPointData.Ref1.DecimalDigits_T);
                    // Loops over FixedPointData.Count, so the stored arrays must hold at least
                    // that many entries. Electrical values use the task's output unit;
                    // temperatures use the set point unit and are loaded only when both sensors
                    // have them.
                    for(int i = 0; i < axialData.FixedPointData.Count; i++) {
                        var value1 = PhysicalQuantity.CreateRightInstance(item.AscSetPointData.Ref1.RefData[i].Value, outputUnit.Display);
                        var value2 = PhysicalQuantity.CreateRightInstance(item.AscSetPointData.Ref2.RefData[i].Value, outputUnit.Display);
                        axialData.FixedPointData[i].ElectricalValue = value1;
                        axialData.MovePointData[i].ElectricalValue = value2;

                        if(item.AscSetPointData.Ref1.RefData_T != null &&
                            item.AscSetPointData.Ref2.RefData_T != null) {
                            value1 = PhysicalQuantity.CreateRightInstance(item.AscSetPointData.Ref1.RefData_T[i].Value, CurrentSetPoint.Unit);
                            value2 = PhysicalQuantity.CreateRightInstance(item.AscSetPointData.Ref2.RefData_T[i].Value, CurrentSetPoint.Unit);
                            axialData.FixedPointData[i].TemperatureValue = value1;
                            axialData.MovePointData[i].TemperatureValue = value2;
                        }
                    }
                    // && stops early, so Calculate runs only on valid data, and a false result
                    // from it leaves the point incomplete.
                    axialData.IsCompleted = axialData.IsValidData() && axialData.Calculate();
                }
                axialIsCompleted  = AxialUniformityTestData_Asc.All(t => t.IsCompleted);
            }
            else {
                axialIsCompleted = true;
            }
            if(CalibrationTask.CalSetting.IsEnableRadialTemperatureFieldTest && spData.RadialSetPointDatas != null) {
                foreach(var item in spData.RadialSetPointDatas) {
                    var radialData = RadialUniformityTestData_Asc.FirstOrDefault(t => t.RadialPoint == item.RadialTestPoint);
                    if(radialData == null) continue;
                    if(!item.AscSetPointData.ValidData()) {
                        continue;
                    }
                    SetDataDecimalDigits(radialData, item.AscSetPointData.Ref1.DecimalDigits, item.AscSetPointData.Ref1.DecimalDigits_T);
                    for(int i = 0; i < radialData.FixedPointData.Count; i++) {
                        var value1 = PhysicalQuantity.CreateRightInstance(item.AscSetPointData.Ref1.RefData[i].Value, outputUnit.Display);
                        var value2 = PhysicalQuantity.CreateRightInstance(item.AscSetPointData.Ref2.RefData[i].Value, outputUnit.Display);
                        radialData.FixedPointData[i].ElectricalValue = value1;
                        radialData.MovePointData[i].ElectricalValue = value2;

                        if(item.AscSetPointData.Ref1.RefData_T != null &&
                            item.AscSetPointData.Ref2.RefData_T != null) {
                            value1 = PhysicalQuantity.CreateRightInstance(item.AscSetPointData.Ref1.RefData_T[i].Value, CurrentSetPoint.Unit);
                            value2 = PhysicalQuantity.CreateRightInstance(item.AscSetPointData.Ref2.RefData_T[i].Value, CurrentSetPoint.Unit);
                            radialData.FixedPointData[i].TemperatureValue = value1;
                            radialData.MovePointData[i].TemperatureValue = value2;
                        }
                    }
                    radialData.IsCompleted = radialData.IsValidData() && radialData.Calculate();
                    // With the round-trip setting on, descending radial readings are loaded the
                    // same way into RadialUniformityTestData_Desc; the continue statements only
                    // skip this tail.
                    if(CalibrationTask.CalSetting.IsRoundTripAxialTemperatureFieldTest) {
                        var descData = RadialUniformityTestData_Desc == null ? null : RadialUniformityTestData_Desc.FirstOrDefault(t => t.RadialPoint == item.RadialTestPoint);
                        if(descData == null) continue;
                        if(!item.DescSetPointData.ValidData()) {
                            continue;
                        }
                        SetDataDecimalDigits(descData, item.DescSetPointData.Ref1.DecimalDigits, item.DescSetPointData.Ref1.DecimalDigits_T);
                        for(int i = 0; i < descData.FixedPointData.Count; i++) {
                            var value1 = PhysicalQuantity.CreateRightInstance(item.DescSetPointData.Ref1.RefData[i].Value, outputUnit.Display);
                            var value2 = PhysicalQuantity.CreateRightInstance(item.DescSetPointData.Ref2.RefData[i].Value, outputUnit.Display);
                            descData.FixedPointData[i].ElectricalValue = value1;
                            descData.MovePointData[i].ElectricalValue = value2;

                            if(item.DescSetPointData.Ref1.RefData_T != null &&
                                item.DescSetPointData.Ref2.RefData_T != null) {
                                value1 = PhysicalQuantity.CreateRightInstance(item.DescSetPointData.Ref1.RefData_T[i].Value, CurrentSetPoint.Unit);
                                value2 = PhysicalQuantity.CreateRightInstance(item.DescSetPointData.Ref2.RefData_T[i].Value, CurrentSetPoint.Unit);
                                descData.FixedPointData[i].TemperatureValue = value1;
                                descData.MovePointData[i].TemperatureValue = value2;
                            }
                        }
                        descData.IsCompleted = descData.IsValidData() && descData.Calculate();
                    }
                }
                radialIsCompleted = RadialUniformityTestData_Asc.All(t => t.IsCompleted);
            }
            else {
                radialIsCompleted = true;
            }
            // The stroke strings are refreshed after every reload.
            SetStrokeTestPointsStr();
            // A retest clears only IsCompleted; the loaded readings and the stroke flags stay as
            // they are.
            if(IsRetest) {
                if(AxialUniformityTestData_Asc != null)
                    AxialUniformityTestData_Asc.ToList().ForEach(t => {
                        t.IsCompleted = false;
                    });
                if(AxialUniformityTestData_Desc != null)
                    AxialUniformityTestData_Desc.ToList().ForEach(t => {
                        t.IsCompleted = false;
                    });
                if(RadialUniformityTestData_Asc != null)
                    RadialUniformityTestData_Asc.ToList().ForEach(t => {
                        t.IsCompleted = false;
                    });
                if(RadialUniformityTestData_Desc != null)
                    RadialUniformityTestData_Desc.ToList().ForEach(t => {
                        t.IsCompleted = false;
                    });
            }
        }

        /// <summary>
        /// Clearing the dialog flag first releases InquireNextTestPoint from its polling wait
        /// before the base stop runs.
        /// </summary>
        public override void OnStoppingCalibration() {
            IsOpenUniformityTestModalDialog = false;
            CalibratingFurnaceTestPointList.Reset();
            base.OnStoppingCalibration();
        }

        /// <summary>
        /// Applies the same digit counts to the fixed and moving readings at each index;
        /// MovePointData must be at least as long as FixedPointData.
        /// </summary>
        private void SetDataDecimalDigits(CalibrationFurnaceUniformityTestData axialData, int decimalDigits, int decimalDigits_T) {
            for(int i = 0; i < axialData.FixedPointData.Count; i++) {
                axialData.FixedPointData[i].DecimalDigits = decimalDigits;
                axialData.FixedPointData[i].DecimalDigits_T = decimalDigits_T;
                axialData.MovePointData[i].DecimalDigits = decimalDigits;
                axialData.MovePointData[i].DecimalDigits_T = decimalDigits_T;
            }
        }
        #endregion

        /// <summary>
        /// Recomputes the proposal for the selected direction and current stroke, taking the lowest
        /// position when ascending and the highest when descending. It falls back to the first
        /// point when nothing is pending, then refreshes the dialog.
        /// </summary>
        protected override void SwitchTestSequence() {
            if(IsSelectedCalibrateAxialPoint) {
                var axialPoints = AxialUniformityTestData_Asc.Where(t => !t.AscCompleted);
                if(!IsAscCalibration) axialPoints = AxialUniformityTestData_Asc.Where(t => !t.DescCompleted);
                if(axialPoints != null && axialPoints.Count() > 0) {
                    NextAxialUniformityTestPoint = IsAscCalibration ? axialPoints.OrderBy(t => t.AxialPoint).FirstOrDefault() : axialPoints.OrderByDescending(t => t.AxialPoint).FirstOrDefault();
                }
                else {
                    NextAxialUniformityTestPoint = AxialUniformityTestData_Asc.FirstOrDefault();
                }
            }
            else {
                var radialPoints = RadialUniformityTestData_Asc.Where(t => !t.AscCompleted);
                if(!IsAscCalibration) radialPoints = RadialUniformityTestData_Asc.Where(t => !t.DescCompleted);
                if(radialPoints != null && radialPoints.Count() > 0) {
                    NextRadialUniformityTestPoint = IsAscCalibration ? radialPoints.OrderBy(t => t.RadialPoint).FirstOrDefault() : radialPoints.OrderByDescending(t => t.RadialPoint).FirstOrDefault();
                }
                else {
                    NextRadialUniformityTestPoint = RadialUniformityTestData_Asc.FirstOrDefault();
                }
                // The radial section is rebound to the full radial list.
                NextRadialSectionTestData.UniformityTestData = RadialUniformityTestData_Asc;
            }

            RaisePropertyChanged("AxialUniformityTestData");
            RaisePropertyChanged("RadialUniformityTestData");
            this.RefreshTestModalDialog = !this.RefreshTestModalDialog;
        }
        #endregion
    }
}
