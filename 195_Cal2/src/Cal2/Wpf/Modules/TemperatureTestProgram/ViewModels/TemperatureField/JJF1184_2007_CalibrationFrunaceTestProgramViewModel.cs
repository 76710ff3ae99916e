/*
 * Runs the uniformity test of a calibration furnace at one temperature set point. For each enabled
 * axial position, and for five fixed radial positions, it waits for the furnace to settle and then
 * takes alternating readings from a fixed reference channel and a moving reference channel.
 * InitCollectData builds the ascending point lists, plus descending ones for round-trip settings,
 * and InitTestData reloads readings already saved for the set point and marks those points
 * complete. JJF1184_CalibrationFurnaceCollectDataProcess loops on InquireNextTestPoint, which
 * picks the next incomplete point and blocks until the operator closes a modal dialog;
 * CalibrationCurrentUniformityTestPoint then collects that point's readings. IsAscCalibration,
 * IsCalibrateAxialPoint and IsSelectedCalibrateAxialPoint are shared by these methods and the
 * dialog, so the axis and direction one step leaves behind decide which lists the next step reads.
 */
namespace Cal2.Wpf.Modules.TemperatureTestProgram.ViewModels.TemperatureField
{
    using Cal2.DomainModel.Calibration.CalibrationPoint;
    using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
    using Cal2.DomainModel.Calibration.TCalSettings;
    using Cal2.DomainModel.Calibration.TestData.Temperatures;
    using Cal2.DomainModel.Calibration.TestData;
    using Cal2.MetrologyBase;
    using Cal2.Util;
    using Cal2.Windows.Mvvm;
    using Cal2.Wpf.ModuleBase.Localization;
    using Cal2.Wpf.Modules.TemperatureCalBase;
    using Cal2.Wpf.Modules.TemperatureCalBase.CollectionData;
    using Cal2.Wpf.Modules.TemperatureCalBase.Controls.TemperatureFieldTest.CalibratingFurnace;
    using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Threading;
    using System.Windows;

    /// <summary>
    /// Each import gets its own instance because of the NonShared policy, so per-run state such as
    /// the radial first-entry flag and the point lists belongs to one test program only; it is
    /// exported under the given view model key.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared), ExportViewModel("Cal2Temperature_CalibrationFurnace_JJF1184_2007_TestProgramVM")]
    public class JJF1184_2007_CalibrationFrunaceTestProgramViewModel : TemperatureFieldTestProgramViewModelBase
    {
        /// <summary>
        /// 校准处理程序方法名称：采集数据 JJF1184校准炉
        /// </summary>
        public const string CALIBRATION_FURNACE_COLLECT_DATA_PROCESS = "JJF1184_CalibrationFurnaceCollectDataProcess";

        #region 界面绑定属性
        private CalibratingFurnaceTestPointList _CalibratingFurnaceTestPointList;
        private string _CalibratingFurnaceTestDescription;
        private string _AxialAscTestPointsStr;
        private string _AxialDescTestPointsStr;
        private string _RadialAscTestPointsStr;
        private string _RadialDescTestPointsStr;
        /// <summary>
        /// Set by BeforeCalibratingSetPoint when every point of the set point is already complete
        /// and the operator agrees to repeat; while it is true, InitTestData clears all completion
        /// flags after loading saved readings.
        /// </summary>
        private bool _IsRetest = false;
        /// <summary>
        /// Axis of the point under test: true is axial, false is radial. After each dialog closes
        /// it is copied from the dialog's choice in IsSelectedCalibrateAxialPoint.
        /// </summary>
        private bool _IsCalibrateAxialPoint = true;
        /// <summary>
        /// Axis that the point search and the open dialog currently work on; InquireNextTestPoint
        /// starts it from IsCalibrateAxialPoint and flips it when one axis has no points left.
        /// </summary>
        private bool _IsSelectedCalibrateAxialPoint = true;
        private ObservableCollection<CalibrationFurnaceUniformityTestData> _AxialUniformityTestData_Asc;
        private ObservableCollection<CalibrationFurnaceUniformityTestData> _AxialUniformityTestData_Desc;
        private ObservableCollection<CalibrationFurnaceUniformityTestData> _RadialUniformityTestData_Asc;
        private ObservableCollection<CalibrationFurnaceUniformityTestData> _RadialUniformityTestData_Desc;
        private CalibrationFurnaceUniformityTestData _CurrentUniformityTestPoint;
        private CalibrationFurnaceUniformityTestData _NextAxialUniformityTestPoint;
        private CalibrationFurnaceUniformityTestData _NextRadialUniformityTestPoint;
        private CalibrationFurnaceRadialSectionTestData _NextRadialSectionTestData;
        /// <summary>
        /// Its value carries no meaning; each flip is a change notice that tells the bound dialog
        /// to redraw after the next points were recomputed.
        /// </summary>
        private bool _RefreshTestModalDialog;
        /// <summary>
        /// Read after the dialog closes to end the set point with a normal stop; this class never
        /// assigns it, so it is set through the public property.
        /// </summary>
        private bool _IsStopCurrentCalibration = false;
        private CollectionDataBase _FixedReferenceData;
        private CollectionDataBase _MoveReferenceData;
        private Visibility _ShowCurrentFluctuation = Visibility.Collapsed;
        /// <summary>
        /// Number of extra holding periods started because the controller was still unstable when
        /// the hold time ran out; any value above zero turns on the live fluctuation display.
        /// </summary>
        private int _TimeCount;
        /// <summary>
        /// Cleared on the first radial search of this instance and assigned nowhere else in the
        /// class, so only that first radial entry forces the ascending radial run.
        /// </summary>
        private bool isFirstTimeIntoRadial = true;
        #endregion

        /// <summary>
        /// 界面模版路径
        /// </summary>
        public override string View
        {
            get { return "Cal2UI_TemperatureTestProgram_JJF1184CalibrationFurnace_TestProgramUserControl"; }
        }

        /// <summary>
        /// 表的界面模版
        /// </summary>
        public override string ListView
        {
            get { return "Cal2UI_TemperatureTestProgram_JJF1184CalibrationFurnace_TestProgramUserControl_ListView"; }
        }

        /// <summary>
        /// 数据类型
        /// </summary>
        public override Type TestDataReflectionType
        {
            // InitTestData and WriteCurrentSetPointDataToTestData cast the DUT panel's test data
            // to this type.
            get { return typeof(JJF1184_2007_TestData); }
        }

        /// <summary>
        /// 采集数据处理方法名称
        /// </summary>
        public override string SinglePointCollectProcessMethodOfIndicator
        {
            get
            {
                // The string equals the name of the collect method
                // JJF1184_CalibrationFurnaceCollectDataProcess below, and StopAddChartPoint
                // compares this property against the same constant.
                return CALIBRATION_FURNACE_COLLECT_DATA_PROCESS;
            }
        }

        #region 界面绑定属性
        public CalibratingFurnaceTestPointList CalibratingFurnaceTestPointList
        {
            get
            {
                return _CalibratingFurnaceTestPointList;
            }
            set
            {
                this.SetPropertyValue(ref _CalibratingFurnaceTestPointList, value, () => CalibratingFurnaceTestPointList);
            }
        }

        public string CalibratingFurnaceTestDescription
        {
            get
            {
                return _CalibratingFurnaceTestDescription;
            }
            set
            {
                this.SetPropertyValue(ref _CalibratingFurnaceTestDescription, value, () => CalibratingFurnaceTestDescription);
            }
        }

        public string AxialAscTestPointsStr
        {
            get
            {
                return _AxialAscTestPointsStr;
            }
            set
            {
                this.SetPropertyValue(ref _AxialAscTestPointsStr, value, () => AxialAscTestPointsStr);
            }
        }

        public string AxialDescTestPointsStr
        {
            get
            {
                return _AxialDescTestPointsStr;
            }
            set
            {
                this.SetPropertyValue(ref _AxialDescTestPointsStr, value, () => AxialDescTestPointsStr);
            }
        }

        public string RadialAscTestPointsStr
        {
            get
            {
                return _RadialAscTestPointsStr;
            }
            set
            {
                this.SetPropertyValue(ref _RadialAscTestPointsStr, value, () => RadialAscTestPointsStr);
            }
        }

        public string RadialDescTestPointsStr
        {
            get
            {
                return _RadialDescTestPointsStr;
            }
            set
            {
                this.SetPropertyValue(ref _RadialDescTestPointsStr, value, () => RadialDescTestPointsStr);
            }
        }

        public bool IsRetest
        {
            get
            {
                return _IsRetest;
            }
            set
            {
                this.SetPropertyValue(ref _IsRetest, value, () => IsRetest);
            }
        }

        public bool IsCalibrateAxialPoint
        {
            get
            {
                return _IsCalibrateAxialPoint;
            }
            set
            {
                this.SetPropertyValue(ref _IsCalibrateAxialPoint, value, () => IsCalibrateAxialPoint);
            }
        }

        public bool IsSelectedCalibrateAxialPoint
        {
            get
            {
                return _IsSelectedCalibrateAxialPoint;
            }
            set
            {
                this.SetPropertyValue(ref _IsSelectedCalibrateAxialPoint, value, () => IsSelectedCalibrateAxialPoint);

                // Only while the dialog is open, switching axis recomputes the direction and the
                // next point for the newly chosen axis, so the dialog shows where that axis would
                // continue.
                if (IsOpenUniformityTestModalDialog)
                {
                    if (value)
                    {
                        // Ascending stays selected while any ascending point of the axis is
                        // incomplete; with a null list the count is null and the lifted comparison
                        // null > 0 is false, so the direction becomes descending.
                        this.IsAscCalibration = AxialUniformityTestData_Asc?.Where(t => !t.IsCompleted)?.Count() > 0;

                        // Picks the incomplete point with the smallest AxialPoint in the chosen
                        // direction's list; when every point is complete, the fallback below shows
                        // that list's first point.
                        if (!this.IsAscCalibration) NextAxialUniformityTestPoint = AxialUniformityTestData_Desc?.Where(t => !t.IsCompleted)?.OrderBy(t => t.AxialPoint)?.FirstOrDefault();
                        else NextAxialUniformityTestPoint = AxialUniformityTestData_Asc?.Where(t => !t.IsCompleted)?.OrderBy(t => t.AxialPoint)?.FirstOrDefault();

                        if (NextAxialUniformityTestPoint == null)
                        {
                            if (this.IsAscCalibration)
                                NextAxialUniformityTestPoint = AxialUniformityTestData_Asc.FirstOrDefault();
                            else
                                NextAxialUniformityTestPoint = AxialUniformityTestData_Desc.FirstOrDefault();
                        }
                    }
                    else
                    {
                        this.IsAscCalibration = RadialUniformityTestData_Asc?.Where(t => !t.IsCompleted)?.Count() > 0;

                        // OrderBy is stable, so entries with equal AxialPoint keep their input
                        // order; reversing the descending list first makes its later positions
                        // come ahead among equals.
                        if (!this.IsAscCalibration) NextRadialUniformityTestPoint = RadialUniformityTestData_Desc?.Where(t => !t.IsCompleted)?.Reverse()?.OrderBy(t => t.AxialPoint)?.FirstOrDefault();
                        else NextRadialUniformityTestPoint = RadialUniformityTestData_Asc?.Where(t => !t.IsCompleted)?.OrderBy(t => t.AxialPoint)?.FirstOrDefault();

                        if (NextRadialUniformityTestPoint == null)
                        {
                            if (IsAscCalibration)
                                NextRadialUniformityTestPoint = RadialUniformityTestData_Asc.FirstOrDefault();
                            else
                                NextRadialUniformityTestPoint = RadialUniformityTestData_Desc.Reverse().FirstOrDefault();
                        }

                        // The section shown in the dialog wraps the list of the chosen direction,
                        // so the dialog lists the radial points the coming run will visit.
                        if (IsAscCalibration)
                            NextRadialSectionTestData.UniformityTestData = RadialUniformityTestData_Asc;
                        else
                            NextRadialSectionTestData.UniformityTestData = RadialUniformityTestData_Desc;
                    }

                    // These two collections are computed and have no backing field, so their
                    // change is raised by name after direction or section changed.
                    RaisePropertyChanged("AxialUniformityTestData");
                    RaisePropertyChanged("RadialUniformityTestData");

                    // Flipping the flag guarantees a changed value, so the dialog is told to
                    // redraw even when no other bound property changed.
                    RefreshTestModalDialog = !RefreshTestModalDialog;
                }
            }
        }

        public ObservableCollection<CalibrationFurnaceUniformityTestData> AxialUniformityTestData
        {
            get
            {
                // Returns the list of the current direction; since there is no setter, code that
                // changes IsAscCalibration raises this property's change by name.
                if (IsAscCalibration)
                    return AxialUniformityTestData_Asc;
                else
                    return AxialUniformityTestData_Desc;
            }
        }

        public ObservableCollection<CalibrationFurnaceRadialSectionTestData> RadialUniformityTestData
        {
            get
            {
                // A new one-item collection is built on every read, so the dialog sees the current
                // radial section as a table of one row.
                return new ObservableCollection<CalibrationFurnaceRadialSectionTestData> { NextRadialSectionTestData };
            }
        }

        public ObservableCollection<CalibrationFurnaceUniformityTestData> AxialUniformityTestData_Asc
        {
            get
            {
                return _AxialUniformityTestData_Asc;
            }
            set
            {
                this.SetPropertyValue(ref _AxialUniformityTestData_Asc, value, () => AxialUniformityTestData_Asc);
            }
        }

        public ObservableCollection<CalibrationFurnaceUniformityTestData> AxialUniformityTestData_Desc
        {
            get
            {
                return _AxialUniformityTestData_Desc;
            }
            set
            {
                this.SetPropertyValue(ref _AxialUniformityTestData_Desc, value, () => AxialUniformityTestData_Desc);
            }
        }

        public ObservableCollection<CalibrationFurnaceUniformityTestData> RadialUniformityTestData_Asc
        {
            get
            {
                return _RadialUniformityTestData_Asc;
            }
            set
            {
                this.SetPropertyValue(ref _RadialUniformityTestData_Asc, value, () => RadialUniformityTestData_Asc);
            }
        }

        public ObservableCollection<CalibrationFurnaceUniformityTestData> RadialUniformityTestData_Desc
        {
            get
            {
                return _RadialUniformityTestData_Desc;
            }
            set
            {
                this.SetPropertyValue(ref _RadialUniformityTestData_Desc, value, () => RadialUniformityTestData_Desc);
            }
        }

        /// <summary>
        /// Point under test, set by InquireNextTestPoint after the dialog closes and read by
        /// collection, by WriteCurrentSetPointDataToTestData and by BeforeCalibratingSetPoint.
        /// </summary>
        public CalibrationFurnaceUniformityTestData CurrentUniformityTestPoint
        {
            get
            {
                return _CurrentUniformityTestPoint;
            }
            set
            {
                this.SetPropertyValue(ref _CurrentUniformityTestPoint, value, () => CurrentUniformityTestPoint);
            }
        }

        /// <summary>
        /// Candidate axial point offered in the dialog; recomputed by the point search, by the axis
        /// setter above and by SwitchTestSequence.
        /// </summary>
        public CalibrationFurnaceUniformityTestData NextAxialUniformityTestPoint
        {
            get
            {
                return _NextAxialUniformityTestPoint;
            }
            set
            {
                this.SetPropertyValue(ref _NextAxialUniformityTestPoint, value, () => NextAxialUniformityTestPoint);
            }
        }

        /// <summary>
        /// Candidate radial point offered in the dialog; besides the point search it is also
        /// recomputed when NextRadialSectionTestData is assigned while the dialog is open.
        /// </summary>
        public CalibrationFurnaceUniformityTestData NextRadialUniformityTestPoint
        {
            get
            {
                return _NextRadialUniformityTestPoint;
            }
            set
            {
                this.SetPropertyValue(ref _NextRadialUniformityTestPoint, value, () => NextRadialUniformityTestPoint);
            }
        }

        public CalibrationFurnaceRadialSectionTestData NextRadialSectionTestData
        {
            get
            {
                return _NextRadialSectionTestData;
            }
            set
            {
                this.SetPropertyValue(ref _NextRadialSectionTestData, value, () => NextRadialSectionTestData);
                // While the dialog is open, a new section makes the next radial point its
                // incomplete entry with the lowest RadialPoint; a completed section, or one with
                // no incomplete entry, falls back to its first entry.
                if (IsOpenUniformityTestModalDialog && value != null)
                {
                    if (!value.IsCompleted)
                    {
                        var selectData = value.UniformityTestData.Where(t => !t.IsCompleted);
                        if (selectData != null)
                            NextRadialUniformityTestPoint = selectData.OrderBy(t => t.RadialPoint)?.FirstOrDefault();
                        else
                            NextRadialUniformityTestPoint = null;
                        if (NextRadialUniformityTestPoint == null)
                        {
                            NextRadialUniformityTestPoint = value.UniformityTestData.FirstOrDefault();
                        }
                    }
                    else
                    {
                        NextRadialUniformityTestPoint = value.UniformityTestData.FirstOrDefault();
                    }
                }
            }
        }

        public bool RefreshTestModalDialog
        {
            get
            {
                return _RefreshTestModalDialog;
            }
            set
            {
                this.SetPropertyValue(ref _RefreshTestModalDialog, value, () => RefreshTestModalDialog);
            }
        }

        /// <summary>
        /// When true after the dialog closes, InquireNextTestPoint ends the set point with a normal
        /// stop instead of collecting.
        /// </summary>
        public bool IsStopCurrentCalibration
        {
            get
            {
                return _IsStopCurrentCalibration;
            }
            set
            {
                this.SetPropertyValue(ref _IsStopCurrentCalibration, value, () => IsStopCurrentCalibration);
            }
        }

        /// <summary>
        /// Last reading of standard channel 1, the fixed reference; it is replaced on each
        /// fixed-channel read and stored on the point only when its electrical value is not empty.
        /// </summary>
        public CollectionDataBase FixedReferenceData
        {
            get
            {
                return _FixedReferenceData;
            }
            set
            {
                this.SetPropertyValue(ref _FixedReferenceData, value, () => FixedReferenceData);
            }
        }

        /// <summary>
        /// Last reading of standard channel 2, the moving reference, with the same store-or-discard
        /// handling as the fixed channel.
        /// </summary>
        public CollectionDataBase MoveReferenceData
        {
            get
            {
                return _MoveReferenceData;
            }
            set
            {
                this.SetPropertyValue(ref _MoveReferenceData, value, () => MoveReferenceData);
            }
        }

        /// <summary>
        /// Visible only after at least one extra hold period and only while the controller is still
        /// unstable.
        /// </summary>
        public Visibility ShowCurrentFluctuation
        {
            get
            {
                return _ShowCurrentFluctuation;
            }
            set
            {
                this.SetPropertyValue(ref _ShowCurrentFluctuation, value, () => ShowCurrentFluctuation);
            }
        }

        public int TimeCount
        {
            get
            {
                return _TimeCount;
            }
            set
            {
                this.SetPropertyValue(ref _TimeCount, value, () => TimeCount);
            }
        }
        #endregion

        /// <summary>
        /// 初始化采集数据
        /// </summary>
        public override void InitCollectData(GeneralTemperatureTaskCalPointInfo point)
        {
            // All setup runs through DispatcherInvoke, as it replaces collections the view binds
            // to; the status is reset to waiting for temperature control and both timer spans are
            // zeroed.
            DispatcherInvoke(() =>
            {
                TemperatureFieldTestStatus = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_WAIT_FOR_TEMP_CONTROL");
                TemperatureFieldTestTimeSpan = TimeSpan.Zero;
                TemperatureFieldTestDuration = TimeSpan.Zero;

                var decimalDigits = base.StdTestPanelList.Max(t => t.DecimalDigits);
                var decimalDigits_T = base.StdTestPanelList.Max(t => t.DecimalDigits_T);

                // IsJJF1184 is set on the view model here and on every point created below.
                this.IsJJF1184 = true;

                // Initilize the axial uniformity test points
                if (CalibrationTask.CalSetting.IsEnableAxialTemperatureFieldTest)
                {
                    // The ascending axial list has one entry per enabled test point, in the order
                    // the settings give them; disabled points are left out.
                    AxialUniformityTestData_Asc = new ObservableCollection<CalibrationFurnaceUniformityTestData>();
                    foreach (CalibrationFurnaceTestPoint item in CalibrationTask.CalSetting.AxialTemperatureFieldTestPoints)
                    {
                        if (!item.IsEnable)
                        {
                            continue;
                        }
                        AxialUniformityTestData_Asc.Add(new CalibrationFurnaceUniformityTestData(item.Position, 0, this) { IsJJF1184 = true });
                    }

                    // The descending list is always created, empty without round trip, so readers
                    // find a list instead of null; with round trip it holds the same points in the
                    // same order, and the descending visiting order comes from the selection code.
                    AxialUniformityTestData_Desc = new ObservableCollection<CalibrationFurnaceUniformityTestData>();
                    if (CalibrationTask.CalSetting.IsRoundTripAxialTemperatureFieldTest)
                    {
                        foreach (CalibrationFurnaceTestPoint item in CalibrationTask.CalSetting.AxialTemperatureFieldTestPoints)
                        {
                            if (!item.IsEnable)
                            {
                                continue;
                            }
                            AxialUniformityTestData_Desc.Add(new CalibrationFurnaceUniformityTestData(item.Position, 0, this) { IsJJF1184 = true });
                        }
                    }
                }

                if (CalibrationTask.CalSetting.IsEnableRadialTemperatureFieldTest)
                {
                    // The section object is created before its lists and receives the ascending
                    // radial list at the end of this block.
                    NextRadialSectionTestData = new CalibrationFurnaceRadialSectionTestData(0, this);

                    RadialUniformityTestData_Asc = new ObservableCollection<CalibrationFurnaceUniformityTestData>();
                    // The radial lists always use these five positions in this order, whichever
                    // radial points the settings enable; this order is the ascending radial route.
                    List<RadialTestPoint> radialPoints = new List<RadialTestPoint>() { RadialTestPoint.Upper, RadialTestPoint.Right, RadialTestPoint.Lower, RadialTestPoint.Left, RadialTestPoint.Center };
                    foreach (var item in radialPoints)
                    {
                        // Radial entries get 0 as the first constructor argument, where axial
                        // entries get their position, and their radial position as the second.
                        RadialUniformityTestData_Asc.Add(new CalibrationFurnaceUniformityTestData(0, item, this) { IsJJF1184 = true });
                    }

                    RadialUniformityTestData_Desc = new ObservableCollection<CalibrationFurnaceUniformityTestData>();
                    if (CalibrationTask.CalSetting.IsRoundTripRadialTemperatureFieldTest)
                    {
                        foreach (var item in radialPoints)
                        {
                            RadialUniformityTestData_Desc.Add(new CalibrationFurnaceUniformityTestData(0, item, this) { IsJJF1184 = true });
                        }
                    }

                    NextRadialSectionTestData.UniformityTestData = RadialUniformityTestData_Asc;
                }

                #region Handle isEnable
                // Axial goes first when it is enabled and has an enabled point, otherwise radial
                // when that has an enabled point; if neither holds, both axis flags keep their
                // earlier values.
                if (CalibrationTask.CalSetting.IsEnableAxialTemperatureFieldTest && CalibrationTask.CalSetting.AxialTemperatureFieldTestPoints != null && CalibrationTask.CalSetting.AxialTemperatureFieldTestPoints.Any(t => t.IsEnable))
                {
                    IsCalibrateAxialPoint = IsSelectedCalibrateAxialPoint = true;
                }
                else if (CalibrationTask.CalSetting.IsEnableRadialTemperatureFieldTest && CalibrationTask.CalSetting.RadialTemperatureFieldTestPoints != null && CalibrationTask.CalSetting.RadialTemperatureFieldTestPoints.Any(t => t.IsEnable))
                {
                    IsCalibrateAxialPoint = IsSelectedCalibrateAxialPoint = false;
                }
                #endregion

                // The furnace marker list is created once and reused by later set points.
                if (CalibratingFurnaceTestPointList == null)
                    CalibratingFurnaceTestPointList = new CalibratingFurnaceTestPointList();

                // Loads readings already saved for the current set point, so points finished
                // earlier are marked complete and not collected again.
                InitTestData();
            });
        }

        public override bool StopAddChartPoint()
        {
            // Chart points stop once the set point has stopped, or during a DUT or standard
            // collect phase after the hold timer ran out; this class's method-name property
            // returns the same constant, so that comparison holds unless a subclass overrides it.
            if (CurrentPointCalibrateProcess == SetPointCalibrateProcess.UserStop || CurrentPointCalibrateProcess == SetPointCalibrateProcess.NormalStop)
            {
                return true;
            }
            else if (SinglePointCollectProcessMethodOfIndicator == CALIBRATION_FURNACE_COLLECT_DATA_PROCESS && IsTemperatureFieldTestTimerFull && (CurrentPointCalibrateProcess == SetPointCalibrateProcess.DutCollectDataActive || CurrentPointCalibrateProcess == SetPointCalibrateProcess.StdCollectDataActive))
            {
                return true;
            }

            return false;
        }

        public SetPointCalibrationReturnType ThermostaticBathCalibrationProcess(GeneralTemperatureTaskCalPointInfo point)
        {
            // Thermostatic bath set points reuse the base indicator calibration flow unchanged.
            return IndicatorPointCalibrationProcess(point);
        }

        /// <summary>
        /// 校准前预置处理
        /// </summary>
        /// <returns>返回预置处理是否执行</returns>
        public override bool BeforeCalibratingSetPoint()
        {
            // A retest applies to one set point only; data already loaded with it is loaded again.
            if (IsRetest)
            {
                IsRetest = false;
                InitTestData();
            }
            // Base preparation runs after the retest reset; if it declines, nothing else is
            // prepared for this set point.
            if (!base.BeforeCalibratingSetPoint())
                return false;

            // Both axes complete means the saved data already covers every point, so the operator
            // decides whether the whole set point is measured again.
            if (IsAxialCompleted() && IsRadialCompleted())
            {
                MessageBoxResult result = MessageBoxResult.OK;
                // The question is shown through DispatcherInvoke; only No or Cancel end the set
                // point, and any other answer starts a retest.
                DispatcherInvoke(() =>
                {
                    result = ShowModalQuestion(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_AXIAL_RADIALTEMPERATUREFIELD_TEST"));
                });
                if (result == MessageBoxResult.No || result == MessageBoxResult.Cancel)
                {
                    CurrentPointCalibrateProcess = SetPointCalibrateProcess.NormalStop;
                    return false;
                }

                // With IsRetest set, the InitTestData call below clears every completion flag
                // after loading, so each point is measured again.
                IsRetest = true;
            }

            // Reloads the point lists from saved data, which also refreshes the stroke strings.
            InitTestData();

            // Marks the position of a current point left from an earlier run in the furnace marker
            // list.
            if (CurrentUniformityTestPoint != null)
                CalibratingFurnaceTestPointList.SetTestPoint(CurrentUniformityTestPoint.AxialPoint, CurrentUniformityTestPoint.RadialPoint);

            return true;
        }

        /// <summary>
        /// 采集数据 JJF1184校准炉
        /// </summary>
        public void JJF1184_CalibrationFurnaceCollectDataProcess(GeneralTemperatureTaskCalPointInfo point)
        {
            try
            {
                // Swaps the ordinary collect button for the field test button while the uniformity
                // run lasts; the field test button is hidden again once the loop ends.
                base.CollectDataButtonVisibility = Visibility.Collapsed;
                base.TemperatureFieldTestButtonVisibility = Visibility.Visible;
                SetCurrentCalibrationItemText(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_UNIFORMITY_TEST"));

                // Starts the base data collector with the control fluctuation limit and a window
                // of FluctuateMinutes; its ActualFluctuateValue feeds the live fluctuation shown
                // during extra hold periods.
                this.BeginDataCollector(this.CurrentCalibrationParameter.ControlFluctuationLimits.Value, TimeSpan.FromMinutes(this.CurrentCalibrationParameter.FluctuateMinutes));

                // Each pass: InquireNextTestPoint picks a point and waits for the dialog, the
                // point is cleared, its readings are collected, and the result is stored if the
                // task is still running and no switch was requested.
                while (InquireNextTestPoint())
                {
                    CurrentUniformityTestPoint.Initialize();

                    CalibrationCurrentUniformityTestPoint();

                    // A point cut short by a stop or by IsSwitchTetsPoint is not saved; the next
                    // InquireNextTestPoint call resets the switch flag and offers a point again.
                    if (IsContinueRunningTask() && !IsSwitchTetsPoint)
                    {
                        SaveCurrentPointData();

                        RefreshCalTaskStatus();
                    }
                }

                // Markers are cleared and the direction set back to ascending, so the next set
                // point starts its run ascending.
                CalibratingFurnaceTestPointList.Reset();
                this.IsAscCalibration = true;

                base.TemperatureFieldTestButtonVisibility = Visibility.Collapsed;
                TemperatureFieldTestStatus = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TEST_COMPLETION");

                // The set point is marked finished whenever the loop ends without an exception,
                // whether every point is done or the run was stopped.
                point.IsFinished = true;
            }
            catch (ThreadAbortException tex)
            {
                // On a thread abort the furnace markers are cleared before the exception continues
                // up the stack.
                CalibratingFurnaceTestPointList.Reset();
                throw tex;
            }
        }

        /// <summary>
        /// 检查下一个测试点是否存在，否则结束测试。
        /// </summary>
        public bool InquireNextTestPoint()
        {
            // The search starts on the axis tested last; the flag flips below when that axis has
            // no point left.
            IsSelectedCalibrateAxialPoint = IsCalibrateAxialPoint;
            // A pending switch request is consumed here, so it only affected the point that was
            // running.
            IsSwitchTetsPoint = false;
            // Repeats until a point is found, the task stops or both axes are complete; each pass
            // may change axis or direction, and the next pass works with the changed state.
            while (true)
            {
                if (!IsContinueRunningTask())
                    return false;

                // Every point of both axes complete finishes the set point with a normal stop, and
                // no dialog is opened.
                if (IsAxialCompleted() && IsRadialCompleted())
                {
                    CurrentSetPoint.IsFinished = true;
                    CurrentPointCalibrateProcess = SetPointCalibrateProcess.NormalStop;
                    return false;
                }

                if (IsSelectedCalibrateAxialPoint)
                {
                    if (IsAscCalibration)
                    {
                        // Ascending axial takes the incomplete point with the smallest AxialPoint.
                        // Example with positions 10, 20, 30 where 10 is done: 20 is chosen.
                        var selectTestPoints = AxialUniformityTestData_Asc?.Where(t => !t.IsCompleted);
                        if (selectTestPoints != null && selectTestPoints.Count() > 0)
                        {
                            NextAxialUniformityTestPoint = selectTestPoints.OrderBy(t => t.AxialPoint)?.FirstOrDefault();
                        }
                        else
                        {
                            NextAxialUniformityTestPoint = null;

                            // With no ascending point left, the search leaves the axial axis if
                            // the whole axis, any descending run included, is complete; with round
                            // trip it turns to the descending run, which the block below serves in
                            // the same pass.
                            if (IsAxialCompleted())
                                IsSelectedCalibrateAxialPoint = false;

                            if (CalibrationTask.CalSetting.IsRoundTripAxialTemperatureFieldTest)
                                IsAscCalibration = false;
                        }
                    }
                    if (!IsAscCalibration)
                    {
                        // Descending axial starts from the largest incomplete position. Example
                        // with positions 10, 20, 30 where 30 is done: 20 is chosen.
                        var selectTestPoints = AxialUniformityTestData_Desc?.Where(t => !t.IsCompleted);
                        if (selectTestPoints != null && selectTestPoints.Count() > 0)
                        {
                            NextAxialUniformityTestPoint = selectTestPoints.OrderByDescending(t => t.AxialPoint)?.FirstOrDefault();
                        }
                        else
                        {
                            NextAxialUniformityTestPoint = null;

                            if (IsAxialCompleted())
                                IsSelectedCalibrateAxialPoint = false;
                            // The descending run is exhausted, so the direction goes back to
                            // ascending for whatever run comes next.
                            IsAscCalibration = true;
                        }
                    }

                    // A point was found; otherwise the next pass retries with the changed axis or
                    // direction.
                    if (NextAxialUniformityTestPoint != null)
                    {
                        break;
                    }
                }
                else
                {
                    // With the radial test disabled the search returns to the axial axis and
                    // leaves the loop; the null checks after the loop decide whether a point was
                    // found.
                    if (!CalibrationTask.CalSetting.IsEnableRadialTemperatureFieldTest)
                    {
                        IsSelectedCalibrateAxialPoint = true;
                        break;
                    }

                    // The first radial entry of this instance always starts on the ascending run,
                    // whatever direction the axial run left behind.
                    if (isFirstTimeIntoRadial)
                    {
                        isFirstTimeIntoRadial = false;
                        IsAscCalibration = true;
                    }

                    if (IsAscCalibration)
                    {
                        // Ascending radial takes the first incomplete entry by AxialPoint, ties
                        // kept in list order as OrderBy is stable; IsAsc records the run on the
                        // point, and the dialog section switches to the ascending list.
                        var selectTestPoints = RadialUniformityTestData_Asc?.Where(t => !t.IsCompleted);
                        if (selectTestPoints != null && selectTestPoints.Count() > 0)
                        {
                            NextRadialUniformityTestPoint = selectTestPoints.OrderBy(t => t.AxialPoint)?.FirstOrDefault();
                            NextRadialUniformityTestPoint.IsAsc = true;

                            NextRadialSectionTestData.UniformityTestData = RadialUniformityTestData_Asc;

                            // Reaching the Center position on the ascending run shows a modal
                            // information message before the point is offered.
                            if (NextRadialUniformityTestPoint.RadialPoint == RadialTestPoint.Center)
                                ShowModalInfo(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_OTATETHESLIDER"));
                        }
                        else
                        {
                            NextRadialUniformityTestPoint = null;

                            // With round trip the descending radial run follows, served by the
                            // block below in the same pass; otherwise the direction stays
                            // ascending.
                            if (CalibrationTask.CalSetting.IsRoundTripRadialTemperatureFieldTest)
                            {
                                IsAscCalibration = false;
                            }
                        }
                    }
                    if (!IsAscCalibration)
                    {
                        // Without round trip there is no descending radial run, so the loop is
                        // left here.
                        if (!CalibrationTask.CalSetting.IsRoundTripRadialTemperatureFieldTest)
                        {
                            break;
                        }
                        // Reversing the incomplete descending entries puts later positions first,
                        // and the stable OrderBy below keeps that order among equal AxialPoint.
                        // Example with all five incomplete and equal AxialPoint: Center first,
                        // then Left.
                        var selectTestPoints = RadialUniformityTestData_Desc?.Where(t => !t.IsCompleted).Reverse();
                        if (selectTestPoints != null && selectTestPoints.Count() > 0)
                        {
                            // The previous pick is checked before it is replaced, so leaving
                            // Center on the descending run shows the same message as arriving at
                            // Center on the ascending run. Example: Center just finished
                            // descending, so the message appears before Left is offered.
                            if (NextRadialUniformityTestPoint != null && NextRadialUniformityTestPoint.RadialPoint == RadialTestPoint.Center && !NextRadialUniformityTestPoint.IsAsc)
                                ShowModalInfo(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_OTATETHESLIDER"));

                            NextRadialUniformityTestPoint = selectTestPoints.OrderBy(t => t.AxialPoint)?.FirstOrDefault();
                            NextRadialUniformityTestPoint.IsAsc = false;

                            NextRadialSectionTestData.UniformityTestData = RadialUniformityTestData_Desc;
                        }
                        else
                        {
                            NextRadialUniformityTestPoint = null;

                            // The descending radial run is exhausted, so the direction returns to
                            // ascending.
                            IsAscCalibration = true;
                        }
                    }

                    if (NextRadialUniformityTestPoint != null)
                    {
                        break;
                    }
                }
            }

            // Tells the view that both computed point collections may now refer to other lists.
            RaisePropertyChanged("AxialUniformityTestData");
            RaisePropertyChanged("RadialUniformityTestData");


            // No point on either axis means there is nothing to offer, so the dialog is not
            // opened.
            if (NextAxialUniformityTestPoint == null && NextRadialUniformityTestPoint == null)
                return false;

            // The worker blocks here, polling every 200 ms, until the dialog clears
            // IsOpenUniformityTestModalDialog or the task stops; while the flag is set, the axis
            // and section setters recompute the next points for the operator's choices.
            IsOpenUniformityTestModalDialog = true;
            while (IsOpenUniformityTestModalDialog)
            {
                Thread.Sleep(200);

                if (!IsContinueRunningTask())
                    IsOpenUniformityTestModalDialog = false;
            }

            // The operator stopped from the dialog: the set point ends with a normal stop and no
            // point is collected.
            if (IsStopCurrentCalibration)
            {
                CurrentPointCalibrateProcess = SetPointCalibrateProcess.NormalStop;
                return false;
            }

            // The axis chosen in the dialog becomes the axis under test, and that axis's next
            // point becomes the current point.
            IsCalibrateAxialPoint = IsSelectedCalibrateAxialPoint;
            CurrentUniformityTestPoint = IsCalibrateAxialPoint ? NextAxialUniformityTestPoint : NextRadialUniformityTestPoint;

            // Rebuilds the route text for the axis and direction just chosen.
            SetCalibratingFurnaceTestDescription();

            return true;
        }

        public bool IsAxialCompleted()
        {
            // A disabled axis counts as complete. When enabled, every ascending point, and with
            // round trip every descending point, must be complete; All on an empty list is true,
            // so an axis with no enabled point counts as complete.
            bool result = true;
            if (CalibrationTask.CalSetting.IsEnableAxialTemperatureFieldTest)
            {
                if(CalibrationTask.CalSetting.IsRoundTripAxialTemperatureFieldTest)
                {
                    result = AxialUniformityTestData_Asc.All(t => t.IsCompleted) && AxialUniformityTestData_Desc.All(t => t.IsCompleted);
                }
                else
                {
                    result = AxialUniformityTestData_Asc.All(t => t.IsCompleted);
                }
            }
            return result;
        }

        public bool IsRadialCompleted()
        {
            // Same rule as IsAxialCompleted, applied to the radial lists and the radial round-trip
            // setting.
            bool result = true;
            if (CalibrationTask.CalSetting.IsEnableRadialTemperatureFieldTest)
            {
                if (CalibrationTask.CalSetting.IsRoundTripRadialTemperatureFieldTest)
                {
                    result = RadialUniformityTestData_Asc.All(t => t.IsCompleted) && RadialUniformityTestData_Desc.All(t => t.IsCompleted);
                }
                else
                {
                    result = RadialUniformityTestData_Asc.All(t => t.IsCompleted);
                }
            }
            return result;
        }

        /// <summary>
        /// 重测指定的均匀性测试点
        /// </summary>
        public void CalibrationCurrentUniformityTestPoint()
        {
            // With no current point there is nothing to collect and no marker is set.
            if (CurrentUniformityTestPoint == null)
                return;

            CalibratingFurnaceTestPointList.SetTestPoint(CurrentUniformityTestPoint.AxialPoint, CurrentUniformityTestPoint.RadialPoint);

            // Starts one day in the past so the 30 s check below reads the external temperature on
            // the first collection.
            var timeSpan = DateTime.Now.AddDays(-1);
            CurrentUniformityTestPoint.Initialize();

            // The direction and the axis are recorded on the point itself when its collection
            // starts.
            CurrentUniformityTestPoint.IsAsc = IsAscCalibration;
            CurrentUniformityTestPoint.IsAxial = IsCalibrateAxialPoint;
            TemperatureFieldTestStatus = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_POST_MOVING_THERMOSTATIC_BATH_BALANCE");
            TimeCount = 0;
            // The hold time after the displacement, in minutes, must run out on the field test
            // timer before any reading is taken.
            TemperatureFieldTestDuration = TimeSpan.FromMinutes(this.CurrentCalibrationParameter.HoldingTimeAfterTheDisplacement);
            StartTemperatureFieldTestTimer();

            // The first pair reads the fixed channel first and the next pair the moving channel
            // first; the order flips after each pair.
            bool curIsFixedChl = true;
            // collectionIndex numbers the reading pairs from 1 and tags every stored reading.
            int collectionIndex = 1;
            try
            {
                // The channel reading delay stays on during collection and is switched off in
                // finally, even when an exception leaves the loop.
                isAppliedChannelReadingDelay = true;
                while (true)
                {
                    if (!IsContinueRunningTask() || IsSwitchTetsPoint)
                    {
                        break;
                    }

                    // When the hold time has run out outside developer mode and outside the
                    // standard collect phase, an unstable controller restarts the timer for
                    // another hold period and counts it in TimeCount; a stable one resets the
                    // count.
                    if (IsTemperatureFieldTestTimerFull)
                    {
                        if (TemperatureCalTaskManager.Instance.IsDeveloperMode || CurrentPointCalibrateProcess == SetPointCalibrateProcess.StdCollectDataActive)
                        {

                        }
                        else
                        {
                            if (!IsStableOfTemperatureController)
                            {
                                StartTemperatureFieldTestTimer();

                                TimeCount++;
                            }
                            else
                            {
                                if (TimeCount != 0)
                                    TimeCount = 0;

                            }
                        }
                    }

                    // After at least one extra period the live fluctuation, rounded to three
                    // decimals with the set point unit, is shown while the controller stays
                    // unstable and hidden once it is stable.
                    if (TimeCount > 0)
                    {
                        if (!IsStableOfTemperatureController)
                        {
                            if (ShowCurrentFluctuation != Visibility.Visible)
                                ShowCurrentFluctuation = Visibility.Visible;
                            CurrentFluctuation = DecimalDigitsRound.Round(dataCollector.ActualFluctuateValue, 3) + CurrentSetPoint.Unit;
                        }
                        else
                        {
                            if (ShowCurrentFluctuation != Visibility.Collapsed)
                                ShowCurrentFluctuation = Visibility.Collapsed;
                        }
                    }

                    // Readings are taken only on passes where the timer reports full at this
                    // point.
                    if (IsTemperatureFieldTestTimerFull)
                    {
                        TemperatureFieldTestStatus = LanguageHelper.Instance.GetString("LANG_DOMAIN_TESTPROGRAMSTATUS_COLLECTINGDATA");
                        // Waits in 10 ms steps while another standard reading is in progress
                        // before this pair starts.
                        do
                        {
                            Thread.Sleep(10);
                        }
                        while (isReadingStandardTemperature);

                        // The external reading is only needed when the channels need
                        // configuration, and it is taken only if more than 30 s have passed since
                        // the previous one.
                        if (CoolTestDataPanel.IsNeedConfigChannel)
                        {
                            if ((DateTime.Now - timeSpan).TotalSeconds > 30)
                            {
                                base.ReadExternalCJCTemperature();// 30s读取一次环境温度用于计算冷端温度
                                timeSpan = DateTime.Now;
                            }
                        }
                        if (curIsFixedChl)
                        {
                            // An entry already tagged with this index is flagged as collecting
                            // while the channel is read; if the new reading is missing or its
                            // electrical value empty, the flag is cleared and nothing is added.
                            CollectionDataBase fixedPointData = CurrentUniformityTestPoint.FixedPointData.FirstOrDefault(t => t.CollectionIndex == collectionIndex);
                            if (fixedPointData != null)
                                fixedPointData.IsCollecting = true;

                            FixedReferenceData = ReadStandardTemperatureSensor(1);// 固定通道
                            DispatcherInvoke(() =>
                            {
                                // Only a reading with a non-empty electrical value is tagged with
                                // the pair index and appended to the point's fixed-channel list,
                                // through DispatcherInvoke.
                                if (FixedReferenceData != null && FixedReferenceData.ElectricalValue != null && !FixedReferenceData.ElectricalValue.IsEmpty())
                                {
                                    FixedReferenceData.CollectionIndex = collectionIndex;
                                    CurrentUniformityTestPoint.FixedPointData.Add(FixedReferenceData);
                                }
                                else if (fixedPointData != null)
                                {
                                    fixedPointData.IsCollecting = false;
                                }
                            });

                            CollectionDataBase movePointData = CurrentUniformityTestPoint.MovePointData.FirstOrDefault(t => t.CollectionIndex == collectionIndex);
                            if (movePointData != null)
                                movePointData.IsCollecting = true;

                            MoveReferenceData = ReadStandardTemperatureSensor(2);// 移动通道
                            DispatcherInvoke(() =>
                            {
                                if (MoveReferenceData != null && MoveReferenceData.ElectricalValue != null && !MoveReferenceData.ElectricalValue.IsEmpty())
                                {
                                    MoveReferenceData.CollectionIndex = collectionIndex;
                                    CurrentUniformityTestPoint.MovePointData.Add(MoveReferenceData);
                                }
                                else if (movePointData != null)
                                {
                                    movePointData.IsCollecting = false;
                                }
                            });
                        }
                        else
                        {
                            // The other pairs read the moving channel first and then the fixed
                            // channel, with the same store-or-clear handling.
                            CollectionDataBase movePointData = CurrentUniformityTestPoint.MovePointData.FirstOrDefault(t => t.CollectionIndex == collectionIndex);
                            if (movePointData != null)
                                movePointData.IsCollecting = true;

                            MoveReferenceData = ReadStandardTemperatureSensor(2);// 移动通道
                            DispatcherInvoke(() =>
                            {
                                if (MoveReferenceData != null && MoveReferenceData.ElectricalValue != null && !MoveReferenceData.ElectricalValue.IsEmpty())
                                {
                                    MoveReferenceData.CollectionIndex = collectionIndex;
                                    CurrentUniformityTestPoint.MovePointData.Add(MoveReferenceData);
                                }
                                else if (movePointData != null)
                                {
                                    movePointData.IsCollecting = false;
                                }
                            });

                            CollectionDataBase fixedPointData = CurrentUniformityTestPoint.FixedPointData.FirstOrDefault(t => t.CollectionIndex == collectionIndex);
                            if (fixedPointData != null)
                                fixedPointData.IsCollecting = true;

                            FixedReferenceData = ReadStandardTemperatureSensor(1); // 固定通道
                            DispatcherInvoke(() =>
                            {
                                if (FixedReferenceData != null && FixedReferenceData.ElectricalValue != null && !FixedReferenceData.ElectricalValue.IsEmpty())
                                {
                                    FixedReferenceData.CollectionIndex = collectionIndex;
                                    CurrentUniformityTestPoint.FixedPointData.Add(FixedReferenceData);
                                }
                                else if (fixedPointData != null)
                                {
                                    fixedPointData.IsCollecting = false;
                                }
                            });
                        }
                        // The pair counter advances whether or not the readings were stored.
                        // Example with Cycles = 4: after the fourth pair it becomes 5, which is
                        // greater than 4, so the point is marked complete, calculated and the loop
                        // ends.
                        collectionIndex++;
                        curIsFixedChl = !curIsFixedChl;
                        CurrentUniformityTestPoint.IsCompleted = collectionIndex > CurrentCalibrationItem.Cycles;
                        if (CurrentUniformityTestPoint.IsCompleted)
                        {
                            CurrentUniformityTestPoint.Calculate();

                            break; //采集完数据后退出
                        }
                    }
                    else
                    {
                        // While holding, the loop rechecks stop and switch every 200 ms for up to
                        // 2 s before its next pass.
                        for (int i = 0; i < 10; i++)
                        {
                            Thread.Sleep(200);

                            if (!IsContinueRunningTask() || IsSwitchTetsPoint)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            finally
            {
                // Resets the channel delay, the extra-period count and the fluctuation display
                // however the loop was left.
                isAppliedChannelReadingDelay = false;

                TimeCount = 0;
                ShowCurrentFluctuation = Visibility.Collapsed;
            }
        }

        public void SetCalibratingFurnaceTestDescription()
        {
            List<string> testPath = new List<string>();

            // The route always lists the ascending list of the current axis, so a descending run
            // shows the same names with reversed arrows. Example with points A, B, C descending:
            // "A <- B <- C".
            if (IsCalibrateAxialPoint)
                AxialUniformityTestData_Asc.ToList().ForEach(t =>
                {
                    testPath.Add(t.DisplayName);
                });
            else
                RadialUniformityTestData_Asc.ToList().ForEach(t =>
                {
                    testPath.Add(t.DisplayName);
                });

            if (IsAscCalibration)
                CalibratingFurnaceTestDescription = String.Join(" -> ", testPath);
            else
                CalibratingFurnaceTestDescription = String.Join(" <- ", testPath);
        }

        public void SetStrokeTestPointsStr()
        {
            string start, end;
            // Both stroke strings come from the first and last names of the ascending list; a
            // missing or empty list leaves the earlier strings in place. Example with first A and
            // last C: "A → C" and "A ← C".
            if (AxialUniformityTestData_Asc != null && AxialUniformityTestData_Asc.Count > 0)
            {
                start = AxialUniformityTestData_Asc.First().DisplayName;
                end = AxialUniformityTestData_Asc.Last().DisplayName;

                AxialAscTestPointsStr = String.Format("{0} → {1}", start, end);
                AxialDescTestPointsStr = String.Format("{0} ← {1}", start, end);
            }

            if (RadialUniformityTestData_Asc != null && RadialUniformityTestData_Asc.Count > 0)
            {
                start = RadialUniformityTestData_Asc.First().DisplayName;
                end = RadialUniformityTestData_Asc.Last().DisplayName;

                RadialAscTestPointsStr = String.Format("{0} → {1}", start, end);
                RadialDescTestPointsStr = String.Format("{0} ← {1}", start, end);
            }
        }

        /// <summary>
        /// 将采集的数据设置到测试数据中
        /// </summary>
        public override void WriteCurrentSetPointDataToTestData(TemperatureDUTTestPanel dutPanel, TestDataType dataType)
        {
            // Nothing is written after a normal stop or when there is no current point.
            if (CurrentPointCalibrateProcess == SetPointCalibrateProcess.NormalStop || CurrentUniformityTestPoint == null)
                return;

            // Panels whose test data is not JJF1184_2007_TestData are skipped.
            var testData = dutPanel.TestData as JJF1184_2007_TestData;
            if (testData == null)
            {
                return;
            }

            var spData = testData.TestItemOfCalibrationFurnace.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
            if (spData == null)
            {
                // When the set point has no entry yet, the item is synced with the task's
                // calibration profile and the lookup repeated; if the entry is still missing,
                // nothing is written.
                testData.TestItemOfCalibrationFurnace.SyncCalibrationItemProfile(dutPanel.CalTask.CalProfile);
                spData = testData.TestItemOfCalibrationFurnace.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
            }

            if (spData == null)
            {
                return;
            }

            // The first two standard panels supply Reference and Reference2; with a single panel
            // only Reference is set.
            if (base.StdTestPanelList != null)
            {
                if (base.StdTestPanelList.Count > 0)
                    spData.Reference = base.StdTestPanelList[0].Reference;
                if (base.StdTestPanelList.Count > 1)
                    spData.Reference2 = base.StdTestPanelList[1].Reference;
            }

            spData.EReference = base.ElectricalReference;

            if (IsCalibrateAxialPoint)
            {
                if (spData.AxialSetPointDatas == null)
                    return;
                // The point's AxialPoint selects the axial entry and the run direction its
                // ascending or descending slot; an unknown position writes nothing and skips the
                // record update.
                var data = spData.AxialSetPointDatas.FirstOrDefault(t => t.AxialTestPoint == CurrentUniformityTestPoint.AxialPoint);
                if (data == null)
                {
                    return;
                }

                if (IsAscCalibration)
                    WriteCurrentTestPointDataToSetPointData(data.AscSetPointData);
                else
                    WriteCurrentTestPointDataToSetPointData(data.DescSetPointData);
            }
            else
            {
                if (spData.RadialSetPointDatas == null)
                    return;
                // Radial entries are matched by RadialPoint, with the same slot choice by
                // direction.
                var data = spData.RadialSetPointDatas.FirstOrDefault(t => t.RadialTestPoint == CurrentUniformityTestPoint.RadialPoint);
                if (data == null)
                {
                    return;
                }
                if (IsAscCalibration)
                    WriteCurrentTestPointDataToSetPointData(data.AscSetPointData);
                else
                    WriteCurrentTestPointDataToSetPointData(data.DescSetPointData);
            }

            // The record update runs only after the readings were written into a slot.
            dutPanel.SetCalRecordData(dataType);
        }

        private void WriteCurrentTestPointDataToSetPointData(JJF1184_CalibrationFurnacePositionSetPointData spData)
        {
            // Fixed-channel readings go to Ref1 and moving-channel readings to Ref2, index by
            // index; the Ref arrays need at least DataCount entries.
            if (CurrentUniformityTestPoint == null || spData == null)
                return;

            if (CurrentUniformityTestPoint.FixedPointData != null && spData.Ref1 != null)
            {
                for (int i = 0; i < CurrentUniformityTestPoint.FixedPointData.DataCount; i++)
                {
                    spData.Ref1.RefData[i].Value = CurrentUniformityTestPoint.FixedPointData[i].ElectricalValue.Value;
                    spData.Ref1.RefData_T[i].Value = CurrentUniformityTestPoint.FixedPointData[i].TemperatureValue.Value;
                    // Thermocouple readings also carry their original electrical value and
                    // cold-end temperature; other readings leave those arrays as they are.
                    if (!(CurrentUniformityTestPoint.FixedPointData[i] is CollectionDataTC vals))
                    {
                        continue;
                    }
                    spData.Ref1.ElectricityData[i].Value = vals.OriginalElectricalValue.Value;
                    spData.Ref1.CoolEndData[i].Value = vals.CoolTempValue.Value;
                }
            }
            if (CurrentUniformityTestPoint.MovePointData != null && spData.Ref2 != null)
            {
                for (int j = 0; j < CurrentUniformityTestPoint.MovePointData.DataCount; j++)
                {
                    spData.Ref2.RefData[j].Value = CurrentUniformityTestPoint.MovePointData[j].ElectricalValue.Value;
                    spData.Ref2.RefData_T[j].Value = CurrentUniformityTestPoint.MovePointData[j].TemperatureValue.Value;
                    if (!(CurrentUniformityTestPoint.MovePointData[j] is CollectionDataTC val))
                    {
                        continue;
                    }
                    spData.Ref2.ElectricityData[j].Value = val.OriginalElectricalValue.Value;
                    spData.Ref2.CoolEndData[j].Value = val.CoolTempValue.Value;
                }
            }
        }

        /// <summary>
        /// 初始化考核数据
        /// </summary>
        public void InitTestData()
        {
            // Only the first DUT panel is used; without a panel, or without a saved entry for the
            // current set point (matched by InnerID), the lists keep their present state.
            var unit = CurrentSetPoint.Unit;
            var dutDataPanel = DUTTestPanelList.FirstOrDefault();
            if (dutDataPanel == null)
            {
                return;
            }

            var testData = dutDataPanel.TestData as JJF1184_2007_TestData;
            var settings = CalibrationTask.OutputSingalUnit;

            var spData = testData.TestItemOfCalibrationFurnace.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
            if (spData == null)
                return;
            bool isAxialCompleted, isRadialCompleted, isAxialRetestCompleted, isRadialRetestCompleted;
            isAxialCompleted = isRadialCompleted = isAxialRetestCompleted = isRadialRetestCompleted = false;

            if (CalibrationTask.CalSetting.IsEnableAxialTemperatureFieldTest && spData.AxialSetPointDatas != null)
            {
                foreach (var data in spData.AxialSetPointDatas)
                {
                    // Saved axial entries are matched to list points by display name; positions
                    // not in the list and saved data failing ValidData are skipped, so those
                    // points stay incomplete.
                    var dataTest = AxialUniformityTestData_Asc.FirstOrDefault(t => t.DisplayName == data.AxialTestPointDisplay);
                    if (dataTest == null)
                        continue;
                    if (!data.AscSetPointData.ValidData())
                    {
                        continue;
                    }

                    // Decimal digits for both channels come from the saved fixed-channel (Ref1)
                    // data.
                    SetDataDecimalDigits(dataTest, data.AscSetPointData.Ref1.DecimalDigits, data.AscSetPointData.Ref1.DecimalDigits_T);

                    // Fills the entries the point already holds: electrical values use the task's
                    // output signal display unit, and temperatures the set point unit, the latter
                    // only when both channels saved temperatures.
                    for (int i = 0; i < dataTest.FixedPointData.Count; i++)
                    {
                        PhysicalQuantity fixedRef = PhysicalQuantity.CreateRightInstance(data.AscSetPointData.Ref1.RefData[i].Value, settings.Display);
                        PhysicalQuantity moveRef = PhysicalQuantity.CreateRightInstance(data.AscSetPointData.Ref2.RefData[i].Value, settings.Display);
                        dataTest.FixedPointData[i].ElectricalValue = fixedRef;
                        dataTest.MovePointData[i].ElectricalValue = moveRef;

                        if (data.AscSetPointData.Ref1.RefData_T != null && data.AscSetPointData.Ref2.RefData_T != null)
                        {
                            fixedRef = PhysicalQuantity.CreateRightInstance(data.AscSetPointData.Ref1.RefData_T[i].Value, CurrentSetPoint.Unit);
                            moveRef = PhysicalQuantity.CreateRightInstance(data.AscSetPointData.Ref2.RefData_T[i].Value, CurrentSetPoint.Unit);
                            dataTest.FixedPointData[i].TemperatureValue = fixedRef;
                            dataTest.MovePointData[i].TemperatureValue = moveRef;
                        }
                    }

                    // Calculate runs only on valid data, and the point counts as complete only if
                    // both checks succeed.
                    dataTest.IsCompleted = dataTest.IsValidData() && dataTest.Calculate();

                    if (CalibrationTask.CalSetting.IsRoundTripAxialTemperatureFieldTest)
                    {
                        // Descending data comes from the same saved entry; an unmatched or invalid
                        // descending slot skips only the descending point, as it is the last step
                        // for this entry.
                        var dataTest2 = AxialUniformityTestData_Desc.FirstOrDefault(t => t.DisplayName == data.AxialTestPointDisplay);
                        if (dataTest2 == null)
                            continue;
                        if (!data.DescSetPointData.ValidData())
                        {
                            continue;
                        }

                        SetDataDecimalDigits(dataTest2, data.DescSetPointData.Ref1.DecimalDigits, data.DescSetPointData.Ref1.DecimalDigits_T);

                        for (int i = 0; i < dataTest2.FixedPointData.Count; i++)
                        {
                            PhysicalQuantity fixedRef = PhysicalQuantity.CreateRightInstance(data.DescSetPointData.Ref1.RefData[i].Value, settings.Display);
                            PhysicalQuantity moveRef = PhysicalQuantity.CreateRightInstance(data.DescSetPointData.Ref2.RefData[i].Value, settings.Display);
                            dataTest2.FixedPointData[i].ElectricalValue = fixedRef;
                            dataTest2.MovePointData[i].ElectricalValue = moveRef;

                            if (data.DescSetPointData.Ref1.RefData_T != null && data.DescSetPointData.Ref2.RefData_T != null)
                            {
                                fixedRef = PhysicalQuantity.CreateRightInstance(data.DescSetPointData.Ref1.RefData_T[i].Value, CurrentSetPoint.Unit);
                                moveRef = PhysicalQuantity.CreateRightInstance(data.DescSetPointData.Ref2.RefData_T[i].Value, CurrentSetPoint.Unit);
                                dataTest2.FixedPointData[i].TemperatureValue = fixedRef;
                                dataTest2.MovePointData[i].TemperatureValue = moveRef;
                            }
                        }

                        dataTest2.IsCompleted = dataTest2.IsValidData() && dataTest2.Calculate();
                    }
                }

                isAxialCompleted = AxialUniformityTestData_Asc.All(t => t.IsCompleted);
                isAxialRetestCompleted = !CalibrationTask.CalSetting.IsRoundTripAxialTemperatureFieldTest || AxialUniformityTestData_Desc.All(t => t.IsCompleted);
            }
            else
            {
                isAxialCompleted = isAxialRetestCompleted = true;
            }

            if (CalibrationTask.CalSetting.IsEnableRadialTemperatureFieldTest && spData.RadialSetPointDatas != null)
            {
                foreach (var data in spData.RadialSetPointDatas)
                {
                    // Radial entries are matched by RadialPoint instead of display name, with the
                    // same loading and completion rules as the axial ones.
                    var dataTest = RadialUniformityTestData_Asc.FirstOrDefault(t => t.RadialPoint == data.RadialTestPoint);
                    if (dataTest == null)
                    {
                        continue;
                    }
                    if (!data.AscSetPointData.ValidData())
                    {
                        continue;
                    }
                    SetDataDecimalDigits(dataTest, data.AscSetPointData.Ref1.DecimalDigits, data.AscSetPointData.Ref1.DecimalDigits_T);

                    for (int i = 0; i < dataTest.FixedPointData.Count; i++)
                    {
                        PhysicalQuantity fixedRef = PhysicalQuantity.CreateRightInstance(data.AscSetPointData.Ref1.RefData[i].Value, settings.Display);
                        PhysicalQuantity moveRef = PhysicalQuantity.CreateRightInstance(data.AscSetPointData.Ref2.RefData[i].Value, settings.Display);
                        dataTest.FixedPointData[i].ElectricalValue = fixedRef;
                        dataTest.MovePointData[i].ElectricalValue = moveRef;

                        if (data.AscSetPointData.Ref1.RefData_T != null && data.AscSetPointData.Ref2.RefData_T != null)
                        {
                            fixedRef = PhysicalQuantity.CreateRightInstance(data.AscSetPointData.Ref1.RefData_T[i].Value, CurrentSetPoint.Unit);
                            moveRef = PhysicalQuantity.CreateRightInstance(data.AscSetPointData.Ref2.RefData_T[i].Value, CurrentSetPoint.Unit);
                            dataTest.FixedPointData[i].TemperatureValue = fixedRef;
                            dataTest.MovePointData[i].TemperatureValue = moveRef;
                        }
                    }

                    dataTest.IsCompleted = dataTest.IsValidData() && dataTest.Calculate();

                    if (CalibrationTask.CalSetting.IsRoundTripRadialTemperatureFieldTest)
                    {
                        var dataTest2 = RadialUniformityTestData_Desc.FirstOrDefault(t => t.RadialPoint == data.RadialTestPoint);
                        if (dataTest2 == null)
                        {
                            continue;
                        }
                        if (!data.DescSetPointData.ValidData())
                        {
                            continue;
                        }

                        SetDataDecimalDigits(dataTest2, data.DescSetPointData.Ref1.DecimalDigits, data.DescSetPointData.Ref1.DecimalDigits_T);

                        for (int i = 0; i < dataTest2.FixedPointData.Count; i++)
                        {
                            PhysicalQuantity fixedRef = PhysicalQuantity.CreateRightInstance(data.DescSetPointData.Ref1.RefData[i].Value, settings.Display);
                            PhysicalQuantity moveRef = PhysicalQuantity.CreateRightInstance(data.DescSetPointData.Ref2.RefData[i].Value, settings.Display);
                            dataTest2.FixedPointData[i].ElectricalValue = fixedRef;
                            dataTest2.MovePointData[i].ElectricalValue = moveRef;

                            if (data.DescSetPointData.Ref1.RefData_T != null && data.DescSetPointData.Ref2.RefData_T != null)
                            {
                                fixedRef = PhysicalQuantity.CreateRightInstance(data.DescSetPointData.Ref1.RefData_T[i].Value, CurrentSetPoint.Unit);
                                moveRef = PhysicalQuantity.CreateRightInstance(data.DescSetPointData.Ref2.RefData_T[i].Value, CurrentSetPoint.Unit);
                                dataTest2.FixedPointData[i].TemperatureValue = fixedRef;
                                dataTest2.MovePointData[i].TemperatureValue = moveRef;
                            }
                        }

                        dataTest2.IsCompleted = dataTest2.IsValidData() && dataTest2.Calculate();
                    }
                }

                isRadialCompleted = RadialUniformityTestData_Asc.All(t => t.IsCompleted);
                isRadialRetestCompleted = !CalibrationTask.CalSetting.IsRoundTripRadialTemperatureFieldTest || RadialUniformityTestData_Desc.All(t => t.IsCompleted);
            }
            else
            {
                isRadialCompleted = isRadialRetestCompleted = true;
            }

            // Refreshes the stroke strings from the reloaded lists.
            SetStrokeTestPointsStr();

            // For a retest every completion flag is cleared after loading, so loaded readings stay
            // visible but every point is offered again.
            if (IsRetest)
            {
                if (AxialUniformityTestData_Asc != null)
                    AxialUniformityTestData_Asc.ToList().ForEach(t =>
                    {
                        t.IsCompleted = false;
                    });

                if (AxialUniformityTestData_Desc != null)
                    AxialUniformityTestData_Desc.ToList().ForEach(t =>
                    {
                        t.IsCompleted = false;
                    });

                if (RadialUniformityTestData_Asc != null)
                    RadialUniformityTestData_Asc.ToList().ForEach(t =>
                    {
                        t.IsCompleted = false;
                    });

                if (RadialUniformityTestData_Desc != null)
                    RadialUniformityTestData_Desc.ToList().ForEach(t =>
                    {
                        t.IsCompleted = false;
                    });
            }
        }

        public override void OnStoppingCalibration()
        {
            // Clearing the dialog flag releases the polling wait in InquireNextTestPoint before
            // the base stop runs.
            IsOpenUniformityTestModalDialog = false;
            CalibratingFurnaceTestPointList.Reset();
            base.OnStoppingCalibration();
        }

        private void SetDataDecimalDigits(CalibrationFurnaceUniformityTestData axialData, int decimalDigits, int decimalDigits_T)
        {
            // Applies both digit counts to each fixed reading and to the moving reading at the
            // same index, so the moving list must be at least as long as the fixed one.
            for (int i = 0; i < axialData.FixedPointData.Count; i++)
            {
                axialData.FixedPointData[i].DecimalDigits = decimalDigits;
                axialData.FixedPointData[i].DecimalDigits_T = decimalDigits_T;

                axialData.MovePointData[i].DecimalDigits = decimalDigits;
                axialData.MovePointData[i].DecimalDigits_T = decimalDigits_T;
            }
        }

        protected override void SwitchTestSequence()
        {
            // Recomputes the next point of the selected axis for the current direction and then
            // asks the dialog to redraw.
            var isAsc = IsAscCalibration;
            if (IsSelectedCalibrateAxialPoint)
            {
                var selectTestPoints = AxialUniformityTestData_Asc?.Where(t => !t.IsCompleted);
                // Ascending takes the first incomplete point in list order; descending reverses
                // the incomplete points, so it takes the last one. Unlike InquireNextTestPoint, no
                // sort by position is applied.
                if (!isAsc)
                    selectTestPoints = AxialUniformityTestData_Desc?.Where(t => !t.IsCompleted).Reverse();

                if (selectTestPoints != null && selectTestPoints.Count() > 0)
                    NextAxialUniformityTestPoint = selectTestPoints.First();
                else
                {
                    // With nothing incomplete it falls back to the first ascending axial point or
                    // the first descending axial point.
                    if (isAsc)
                        NextAxialUniformityTestPoint = AxialUniformityTestData_Asc.FirstOrDefault();
                    else
                        NextAxialUniformityTestPoint = AxialUniformityTestData_Desc.FirstOrDefault();
                }
            }
            else
            {
                var selectTestPoints = RadialUniformityTestData_Asc?.Where(t => !t.IsCompleted);
                if (!isAsc)
                    selectTestPoints = RadialUniformityTestData_Desc?.Where(t => !t.IsCompleted).Reverse();

                if (selectTestPoints != null && selectTestPoints.Count() > 0)
                {
                    NextRadialUniformityTestPoint = selectTestPoints.First();
                }
                else
                {
                    // With nothing incomplete the radial fallback is the first ascending entry, or
                    // for descending the last entry of the list.
                    if (isAsc)
                        NextRadialUniformityTestPoint = RadialUniformityTestData_Asc.FirstOrDefault();
                    else
                        NextRadialUniformityTestPoint = RadialUniformityTestData_Desc.Reverse().FirstOrDefault();
                }

                // The dialog's radial section follows the current direction's list.
                if (isAsc)
                    NextRadialSectionTestData.UniformityTestData = RadialUniformityTestData_Asc;
                else
                    NextRadialSectionTestData.UniformityTestData = RadialUniformityTestData_Desc;
            }

            RaisePropertyChanged("AxialUniformityTestData");
            RaisePropertyChanged("RadialUniformityTestData");


            // Flipping the flag makes the dialog redraw with the recomputed next points.
            RefreshTestModalDialog = !RefreshTestModalDialog;
        }
    }
}
