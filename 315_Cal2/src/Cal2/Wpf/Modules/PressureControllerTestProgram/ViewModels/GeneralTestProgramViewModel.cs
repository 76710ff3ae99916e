/*
 * Holds the bindable state behind a pressure-controller test program screen: the live DUT
 * controller reading, its run, control and stable flags, elapsed-time displays, stability minimum
 * and maximum, and whether calibration-point navigation is allowed. Most setters do more than
 * store a value, because they derive dependent display values. The control and stable setters
 * recompute three button-enable flags, the elapsed-time setters produce hh:mm:ss text, and the
 * min/max setters append the DUT range unit name. The class is exported through MEF with a
 * NonShared creation policy, so each import receives its own instance rather than a shared one.
 */
using System;
using System.Linq;
using System.ComponentModel.Composition;
using System.Collections.Generic;
using System.Windows;

using Cal2.Util;

using Cal2.MetrologyBase;
using Cal2.MetrologyBase.MeasureValue;
using Cal2.Device.Interfaces;

using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;

using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;

using Cal2.Wpf.Helpers;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.PressureTestConfiguration.Views;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT;

using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
namespace Cal2.Wpf.Modules.PressureControllerTestProgram.ViewModels
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2JJG11072015PControllerTestProgramVM")]
    public partial class GeneralTestProgramViewModel : PressureTestProgramBaseViewModel
    {
        /// <summary>
        /// Key of the view this view model drives; it is returned unchanged by the read-only View
        /// override.
        /// </summary>
        private string _View = "Cal2UI_PressureTestProgram_PressureControllerTestProgramView";
        #region View
        public override string View
        {
            get { return _View; }
        }
        #endregion

        private bool _IsShowDUTTestPanel;
        private ConfigurableDevice _DUTPressureController;
        private PressureControllerTestPanelViewModel _DUTTestPanel;


        private PressureControllerMeasureValue _DUTRealControllerValue;

        private bool _DUTPressureControllerRunState;
        private bool _DUTPressureControllerControlState;
        private bool _DUTPressureControllerStableState;
        /// <summary>
        /// Starts at -1 and is only stored and notified here; nothing in these members reads it.
        /// </summary>
        private int _DUTPressureControllerDigitDecimals = -1;

        #region Functions Operation
        public IDelegateCommand SetDUTControlPressureCommand { get; private set; }
        public IDelegateCommand SetDUTPressureControllerStabilityCommand { get; private set; }
        public IDelegateCommand ExitDUTPressureControllerStabilityCommand { get; private set; }

        private bool _EnableEnterDUTControlStatus = false;
        private bool _EnableEnterDUTStableStatus;
        private bool _EnableExitDUTStableStatus;

        private DateTime _DUTControlStartTime;
        private TimeSpan _DUTControlElapsedTime;
        private string _DUTControlElapsedTimeString;
        private DateTime _DUTStableStartTime;
        private TimeSpan _DUTStableElapsedTime;
        private string _DUTStableElapsedTimeString;
        private DateTime _DelayCollectStartTime;
        private TimeSpan _DelayCollectElapsedTime;
        #endregion

        #region Control Data Chart
        /// <summary>
        /// The two stable-status visibilities start opposite each other: the exit control starts
        /// collapsed and the enter control starts visible.
        /// </summary>
        private System.Windows.Visibility _ExitDUTStableStatusVisibility = System.Windows.Visibility.Collapsed;
        private System.Windows.Visibility _EnterDUTStableStatusVisibility = System.Windows.Visibility.Visible;
        private TestItemCalibrationPointSettings _CurrentControlTestItem;        

        private Cal2.Wpf.Modules.TestProgramBase.UcChart chartInstance = null;
        private DateTime? _ChartStartTime;
        #endregion

        private bool _IsCalibrationControlFunction = false;

        private bool _StartCheckStability = false;
        private bool _StartControlStabilityReadingData = false;


        private bool _IsHideTestSystemPanel = false;

        #region Pressure Stability
        
        private DataCollector balanceInstance = null;
        private TimeSpanDataCollector controlStabilityCollector = null;

        /// <summary>
        /// NaN marks that no reading has been taken yet; the property setters turn NaN into an
        /// empty display string instead of a number.
        /// </summary>
        private double _MinPressureValue = double.NaN;
        private string _MinPressureValueString = "";

        private double _MaxPressureValue = double.NaN;
        private string _MaxPressureValueString = "";
        #endregion


        private string _StabilityMinPressureValueString = "";
        private string _StabilityMaxPressureValueString = "";
        private string _StabilityAveragePressureValueString = "";

        private bool _CanCalPreviousPoint = false;
        private bool _CanCalNextPoint = false;
        private TestStroke _CurrStroke = TestStroke.Asc;

        /// <summary>
        /// Defaults to 20 and can be changed through the DelayCollectSeconds property.
        /// </summary>
        private int _DelayCollectSeconds = 20;
        private bool _IsReachedSetpoint = false;
        private int _PointCount = 0;

        private int _FunctionTabIndex =0;

        private System.Windows.Visibility _MeasureDataVisibility;
        private System.Windows.Visibility _ControlDataVisibility;
        private string _MeasureHeader =null;
        private string _ControlHeader = null;

        private bool _IsFastReadingMode = false;
        private bool _IsShowExportProccessData;

        /// <summary>
        /// The lock object is paired with the list; any code that reads or writes the list from
        /// more than one thread should hold this lock while doing so.
        /// </summary>
        List<Pressure> tmpReferencePressureList = new List<Pressure>();
        object fastReadingLock = new object();

        #region Property
        public bool IsShowDUTTestPanel
        {
            get { return _IsShowDUTTestPanel; }
            set { SetPropertyValue(ref _IsShowDUTTestPanel, value, () => this.IsShowDUTTestPanel); }
        }

        public ConfigurableDevice DUTPressureController
        {
            get { return _DUTPressureController; }
            set { SetPropertyValue(ref _DUTPressureController, value, () => this.DUTPressureController); }
        }

        public PressureControllerTestPanelViewModel DUTTestPanel
        {
            get { return _DUTTestPanel; }
            set { SetPropertyValue(ref _DUTTestPanel, value, () => this.DUTTestPanel); }
        }

        public PressureControllerMeasureValue DUTRealControllerValue
        {
            get { return _DUTRealControllerValue; }
            set
            {
                // Change notification is raised before the display strings below are filled in, so
                // a binding that reads PressureStringValue as soon as it is notified can still see
                // the old text. The strings are written into the object that was passed in, not
                // into a copy.
                SetPropertyValue(ref _DUTRealControllerValue, value, () => this.DUTRealControllerValue);
                if (_DUTRealControllerValue != null)
                {
                    // A NaN target or current pressure becomes an empty string; any other value is
                    // formatted by RoundDUTPressureControllerData.
                    if (double.IsNaN(_DUTRealControllerValue.TargetPressure.P))
                        _DUTRealControllerValue.TargetPressure.PressureStringValue = "";
                    else
                        _DUTRealControllerValue.TargetPressure.PressureStringValue = RoundDUTPressureControllerData(_DUTRealControllerValue.TargetPressure.P);

                    if ( double.IsNaN(_DUTRealControllerValue.CurrentPressure.P))
                        _DUTRealControllerValue.CurrentPressure.PressureStringValue = "";
                    else
                        _DUTRealControllerValue.CurrentPressure.PressureStringValue = RoundDUTPressureControllerData(_DUTRealControllerValue.CurrentPressure.P);

                }
            }
        }
        public bool DUTPressureControllerRunState
        {
            get { return _DUTPressureControllerRunState; }
            set
            {
                SetPropertyValue(ref _DUTPressureControllerRunState, value, () => this.DUTPressureControllerRunState);

            }
        }
        public bool DUTPressureControllerControlState
        {
            get { return _DUTPressureControllerControlState; }
            set
            {
                // The enable flags are recomputed only when SetPropertyValue reports a change, so
                // assigning the same state twice does nothing.
                if (SetPropertyValue(ref _DUTPressureControllerControlState, value, () => this.DUTPressureControllerControlState))
                {
                    // When the DUT panel can communicate automatically, all three manual buttons
                    // are disabled, whatever the control and stable states are.
                    if (null != DUTTestPanel
                        && DUTTestPanel.CanAutoCommunication)
                    {
                        EnableEnterDUTControlStatus = EnableEnterDUTStableStatus = EnableExitDUTStableStatus = false;
                    }
                    else
                    {
                        // Manual mode rules: entering control is allowed only while not
                        // controlling, and the stable buttons need control to be active. Example:
                        // control=true and stable=false gives EnterControl=false, EnterStable=true
                        // and ExitStable=false.
                        EnableEnterDUTControlStatus = !_DUTPressureControllerControlState;
                        EnableEnterDUTStableStatus = _DUTPressureControllerControlState && !_DUTPressureControllerStableState;
                        EnableExitDUTStableStatus = _DUTPressureControllerControlState && _DUTPressureControllerStableState;
                    }

                }

            }
        }
        public bool DUTPressureControllerStableState
        {
            get { return _DUTPressureControllerStableState; }
            set
            {
                // Uses the same rules as the control-state setter. Both setters must apply
                // identical logic so that the three flags stay consistent whichever state changes
                // last.
                if (SetPropertyValue(ref _DUTPressureControllerStableState, value, () => this.DUTPressureControllerStableState))
                {
                    if (null != DUTTestPanel
                         && DUTTestPanel.CanAutoCommunication)
                    {
                        // Auto-communication mode again turns off every manual entry and exit
                        // button.
                        EnableEnterDUTStableStatus = EnableExitDUTStableStatus = false;
                        EnableEnterDUTControlStatus = false;
                    }
                    else
                    {
                        // Reads the current control state together with the new stable state.
                        // Example: control=true and stable=true gives ExitStable=true and both
                        // enter buttons false.
                        EnableEnterDUTControlStatus = !_DUTPressureControllerControlState;
                        EnableEnterDUTStableStatus = _DUTPressureControllerControlState && !_DUTPressureControllerStableState;
                        EnableExitDUTStableStatus = _DUTPressureControllerControlState && _DUTPressureControllerStableState;
                    }

                }

            }
        }
        public int DUTPressureControllerDigitDecimals
        {
            get { return _DUTPressureControllerDigitDecimals; }
            set
            {
                SetPropertyValue(ref _DUTPressureControllerDigitDecimals, value, () => this.DUTPressureControllerDigitDecimals);
            }
        }
        public bool EnableEnterDUTControlStatus
        {
            get { return _EnableEnterDUTControlStatus; }
            set { SetPropertyValue(ref _EnableEnterDUTControlStatus, value, () => this.EnableEnterDUTControlStatus); }
        }

        public bool EnableEnterDUTStableStatus
        {
            get { return _EnableEnterDUTStableStatus; }
            set { SetPropertyValue(ref _EnableEnterDUTStableStatus, value, () => this.EnableEnterDUTStableStatus); }
        }

        public bool EnableExitDUTStableStatus
        {
            get { return _EnableExitDUTStableStatus; }
            set { SetPropertyValue(ref _EnableExitDUTStableStatus, value, () => this.EnableExitDUTStableStatus); }
        }

        public System.Windows.Visibility ExitDUTStableStatusVisibility
        {
            get { return _ExitDUTStableStatusVisibility; }
            set { SetPropertyValue(ref _ExitDUTStableStatusVisibility, value, () => this.ExitDUTStableStatusVisibility); }
        }

        public System.Windows.Visibility EnterDUTStableStatusVisibility
        {
            get { return _EnterDUTStableStatusVisibility; }
            set { SetPropertyValue(ref _EnterDUTStableStatusVisibility, value, () => this.EnterDUTStableStatusVisibility); }
        }


        /// <summary>
        /// Falls back to the literal "Pressure" while no test item is selected; otherwise the chart
        /// line takes the selected item's TestItemID. This getter raises no change notification of
        /// its own.
        /// </summary>
        public string ChartLineName
        {
            get
            {
                string res = "Pressure";
                if (CurrentControlTestItem != null)
                    res = CurrentControlTestItem.TestItemID;
                return res;
            }
        }
        public DateTime? ChartStartTime
        {
            get { return _ChartStartTime; }
            set { SetPropertyValue(ref _ChartStartTime, value, () => this.ChartStartTime); }
        }

        public DateTime DUTControlStartTime
        {
            get { return _DUTControlStartTime; }
            set { SetPropertyValue(ref _DUTControlStartTime, value, () => this.DUTControlStartTime); }
        }

        public TimeSpan DUTControlElapsedTime
        {
            get { return _DUTControlElapsedTime; }
            set
            {
                // The string is updated only when the TimeSpan actually changes.
                if (SetPropertyValue(ref _DUTControlElapsedTime, value, () => this.DUTControlElapsedTime))
                {
                    // A zero span shows as blank. Any other span uses the hh\:mm\:ss custom
                    // format, where hh is the hours component (0–23) and days are dropped.
                    // Example: 1 day, 2 h, 3 min shows as "02:03:00".
                    if (value == TimeSpan.Zero)
                        DUTControlElapsedTimeString = "";
                    else
                        DUTControlElapsedTimeString = value.ToString(@"hh\:mm\:ss");
                }
            }
        }

        public string DUTControlElapsedTimeString
        {
            get { return _DUTControlElapsedTimeString; }
            set { SetPropertyValue(ref _DUTControlElapsedTimeString, value, () => this.DUTControlElapsedTimeString); }
        }

        public DateTime DUTStableStartTime
        {
            get { return _DUTStableStartTime; }
            set { SetPropertyValue(ref _DUTStableStartTime, value, () => this.DUTStableStartTime); }
        }

        public TimeSpan DUTStableElapsedTime
        {
            get { return _DUTStableElapsedTime; }
            set
            {
                // Same formatting rules as the control elapsed time: blank for zero, hh:mm:ss
                // otherwise, and whole days are not shown.
                if (SetPropertyValue(ref _DUTStableElapsedTime, value, () => this.DUTStableElapsedTime))
                {
                    if (value == TimeSpan.Zero)
                        DUTStableElapsedTimeString = "";
                    else
                        DUTStableElapsedTimeString = value.ToString(@"hh\:mm\:ss");
                }
            }
        }

        public string DUTStableElapsedTimeString
        {
            get { return _DUTStableElapsedTimeString; }
            set { SetPropertyValue(ref _DUTStableElapsedTimeString, value, () => this.DUTStableElapsedTimeString); }
        }


        public bool IsCalibrationControlFunction
        {
            get { return _IsCalibrationControlFunction; }
            set { SetPropertyValue(ref _IsCalibrationControlFunction, value, () => this.IsCalibrationControlFunction); }
        }

        public bool StartCheckStability
        {
            get { return _StartCheckStability; }
            set
            {
                // Any change to this flag, on or off, resets min and max to NaN, which in turn
                // clears both display strings. Each new stability check therefore starts with no
                // extremes.
                if (SetPropertyValue(ref _StartCheckStability, value, () => this.StartCheckStability))
                {
                    MinPressureValue = MaxPressureValue = double.NaN;
                }
            }
        }

        public bool StartControlStabilityReadingData
        {
            get { return _StartControlStabilityReadingData; }
            set { SetPropertyValue(ref _StartControlStabilityReadingData, value, () => this.StartControlStabilityReadingData); }
        }

        public bool IsHideTestSystemPanel
        {
            get { return _IsHideTestSystemPanel; }
            set { SetPropertyValue(ref _IsHideTestSystemPanel, value, () => this.IsHideTestSystemPanel); }
        }

        public double MinPressureValue
        {
            get { return _MinPressureValue; }
            set
            {
                // For a non-NaN value, DUTTestPanel must be set and its UUTInfo must be a
                // PressureControllerInfo. If either fails, the "as" cast or the member access
                // yields null and the unit lookup throws.
                if (SetPropertyValue(ref _MinPressureValue, value, () => this.MinPressureValue))
                {
                    // Example: a value of 100.5 in a range whose unit name is kPa becomes the
                    // rounded reference text followed directly by "kPa", with no separating space.
                    if (double.IsNaN(value))
                        MinPressureValueString = "";
                    else
                        MinPressureValueString = RoundPressureReferenceData(value) + (DUTTestPanel.UUTInfo as PressureControllerInfo).Range.Unit.Name;
                }
            }
        }

        public string MinPressureValueString
        {
            get { return _MinPressureValueString; }
            set { SetPropertyValue(ref _MinPressureValueString, value, () => this.MinPressureValueString); }

        }

        public double MaxPressureValue
        {
            get { return _MaxPressureValue; }
            set
            {
                // Has the same precondition as MinPressureValue: a non-NaN value requires
                // DUTTestPanel.UUTInfo to be a PressureControllerInfo.
                if (SetPropertyValue(ref _MaxPressureValue, value, () => this.MaxPressureValue))
                {
                    if (double.IsNaN(value))
                        MaxPressureValueString = "";
                    else
                        MaxPressureValueString = RoundPressureReferenceData(value) + (DUTTestPanel.UUTInfo as PressureControllerInfo).Range.Unit.Name;
                }
            }
        }

        public string MaxPressureValueString
        {
            get { return _MaxPressureValueString; }
            set { SetPropertyValue(ref _MaxPressureValueString, value, () => this.MaxPressureValueString); }

        }

        public string StabilityMinPressureValueString
        {
            get { return _StabilityMinPressureValueString; }
            set { SetPropertyValue(ref _StabilityMinPressureValueString, value, () => this.StabilityMinPressureValueString); }

        }

        public string StabilityMaxPressureValueString
        {
            get { return _StabilityMaxPressureValueString; }
            set { SetPropertyValue(ref _StabilityMaxPressureValueString, value, () => this.StabilityMaxPressureValueString); }

        }

        public string StabilityAveragePressureValueString
        {
            get { return _StabilityAveragePressureValueString; }
            set { SetPropertyValue(ref _StabilityAveragePressureValueString, value, () => this.StabilityAveragePressureValueString); }

        }

        public override bool CanCalPreviousPoint
        {
            get
            {
                // Navigation is reported as possible only during Calibrating, OverPressure or
                // CollectingData; in every other program status it returns false no matter what
                // the backing field holds.
                if (ProgramStatus == TestProgramStatus.Calibrating
                    || ProgramStatus == TestProgramStatus.OverPressure
                    || ProgramStatus == TestProgramStatus.CollectingData)
                    return _CanCalPreviousPoint;
                else
                    return false;
            }
        }

        public override bool CanCalNextPoint
        {
            get
            {
                // Uses the same status gate as CanCalPreviousPoint.
                if (ProgramStatus == TestProgramStatus.Calibrating
                    || ProgramStatus == TestProgramStatus.OverPressure
                    || ProgramStatus == TestProgramStatus.CollectingData)
                {
                    // Moving to a next point also requires a profile holding at least two points.
                    // A missing profile, a null point list, or a single point returns false before
                    // the backing field is consulted.
                    if (CalibrationProfile == null
                        || CalibrationProfile.Points == null
                        || CalibrationProfile.Points.Count < 2)
                        return false;
                    return _CanCalNextPoint;
                }
                else
                    return false;
            }
        }

        public TestStroke CurrStroke
        {
            get { return _CurrStroke; }
            set { SetPropertyValue(ref _CurrStroke, value, () => this.CurrStroke); }
        }

        public int DelayCollectSeconds
        {
            get { return _DelayCollectSeconds; }
            set { SetPropertyValue(ref _DelayCollectSeconds, value, () => this.DelayCollectSeconds); }
        }

        public DateTime DelayCollectStartTime
        {
            get { return _DelayCollectStartTime; }
            set { SetPropertyValue(ref _DelayCollectStartTime, value, () => this.DelayCollectStartTime); }
        }

        public TimeSpan DelayCollectElapsedTime
        {
            get { return _DelayCollectElapsedTime; }
            set { SetPropertyValue(ref _DelayCollectElapsedTime, value, () => this.DelayCollectElapsedTime); }
        }

        /// <summary>
        /// 压力已达到设定值
        /// </summary>
        public bool IsReachedSetpoint
        {
            get { return _IsReachedSetpoint; }
            set { SetPropertyValue(ref _IsReachedSetpoint, value, () => this.IsReachedSetpoint); }
        }

        /// <summary>
        /// 当前已校准点数
        /// </summary>
        public int PointCount
        {
            get { return _PointCount; }
            set
            {
                // The two navigation properties are computed, so they are re-announced here
                // whenever the point count changes; without this, bound buttons would not
                // re-evaluate.
                if (SetPropertyValue(ref _PointCount, value, () => this.PointCount))
                {
                    RaisePropertyChanged("CanCalPreviousPoint");
                    RaisePropertyChanged("CanCalNextPoint");
                }
            }
        }

        public TestItemCalibrationPointSettings CurrentControlTestItem
        {
            get { return _CurrentControlTestItem; }
            // The current test item text is refreshed only when the selected item actually
            // changes.
            set { if (SetPropertyValue(ref _CurrentControlTestItem, value, () => this.CurrentControlTestItem)) { SetCurrentTestItemText(); } }
        }



        public int FunctionTabIndex
        {
            get { return _FunctionTabIndex; }
            set { SetPropertyValue(ref _FunctionTabIndex, value, () => this.FunctionTabIndex); }
        }

        public System.Windows.Visibility MeasureDataVisibility
        {
            get { return _MeasureDataVisibility; }
            set
            {
                // The headers are cross-linked: this setter controls ControlHeader, and
                // ControlDataVisibility controls MeasureHeader. The header is applied on every
                // assignment, not only when the value changes.
                SetPropertyValue(ref _MeasureDataVisibility, value, () => this.MeasureDataVisibility);
                if (_MeasureDataVisibility != System.Windows.Visibility.Visible)
                {
                    // While the measure data is anything other than Visible, the control tab
                    // header is null.
                    ControlHeader = null;
                }
                else
                {
                    // While the measure data is Visible, the control tab header gets its localized
                    // text.
                    ControlHeader = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CONTROLDATATABPAGE");


                }
            }
        }

        public System.Windows.Visibility ControlDataVisibility
        {
            get { return _ControlDataVisibility; }
            set
            {
                SetPropertyValue(ref _ControlDataVisibility, value, () => this.ControlDataVisibility);

                // Mirrors MeasureDataVisibility: any visibility other than Visible clears
                // MeasureHeader, and Visible loads its localized text.
                if (_ControlDataVisibility != System.Windows.Visibility.Visible)
                {
                    MeasureHeader = null;
                }
                else
                {
                    MeasureHeader = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_MEASUREDATATABPAGE");
                }
            }
        }

        public string MeasureHeader
        {
            get { return _MeasureHeader; }
            set { SetPropertyValue(ref _MeasureHeader, value, () => this.MeasureHeader); }
        }

        public string ControlHeader
        {
            get { return _ControlHeader; }
            set { SetPropertyValue(ref _ControlHeader, value, () => this.ControlHeader); }
        }

        /// <summary>
        /// 快速读取模式
        /// </summary>
        public bool IsFastReadingMode
        {
            get { return _IsFastReadingMode; }
            set { SetPropertyValue(ref _IsFastReadingMode, value, () => this.IsFastReadingMode); }
        }

        #endregion


        #region Fast Reading Data Operation
        /// <summary>
        /// NaN until a target pressure is assigned; it starts unset together with the two flags
        /// below.
        /// </summary>
        private double targetPressureValue = double.NaN;
        private bool IsControlResponseTimeTestItemControlling = false;
        private bool IsFastReadingConfiging = false;
        #endregion

        public bool IsShowExportProccessData
        {
            get { return _IsShowExportProccessData; }
            set { SetPropertyValue(ref _IsShowExportProccessData, value, () => this.IsShowExportProccessData); }
        }

        public IDelegateCommand ExportProcessDataCommand { get; private set; }

        public GeneralTestProgramViewModel()
            : base()
        {
            // The scan-UUT button is shown by default for this program, on top of whatever the
            // base constructor sets.
            IsShowScanUUTButton = true;
        }
        /// <summary>
        /// Both strings start empty rather than null, so they can be concatenated or compared
        /// without a null check before they are assigned.
        /// </summary>
        private String ProcessDataFolderPath = String.Empty;
        private string DUTUnit = string.Empty;

        /// <summary>
        /// Both flags start true, so the first profile handling assumes a refresh is needed and
        /// that the profile comes from the UUT.
        /// </summary>
        bool _IsNeedRefreshProfile = true;
        bool _IsProfileFromUUT = true;
    }
}
